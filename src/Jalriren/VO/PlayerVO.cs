using UnityEngine;
using System.Collections.Generic;
using Jalriren.Extensions;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Jalriren.Core.Tutorial;
using System;
using System.Linq;

namespace Jalriren.VO
{
	/// <summary>
	/// プレイヤー
	/// </summary>
	[System.Serializable]
	public class PlayerVO : PlayerVOBase, ISerializationCallbackReceiver
	{
		public static int STATUS_PROLOGUE = 1;
		public string player_ch;
		public string player_battle_ch; // NOTE: バトル画面専用チャンネル
		public string player_private_chat_ch; // NOTE: プライベートチャットチャンネル
		public int ap;
		public string next_ap_recovery_at;
		public int money;
		public int free_power;
		public int paid_power;
		public int clan_last_received_point;
		public int rank_exp; // NOTE: ボーダー角のみならず、次のレベルまでの残りexpの計算にも使う
		public int max_weapon_count;
		public int current_area_code;
		public string current_common_chapter_code;
		public string current_saturnael_chapter_code;
		public string current_beelzebub_chapter_code;
		public string current_azazel_chapter_code;
		public string current_samael_chapter_code;
		public AchievementVO next_challenge_achievement; // NOTE: 次受けれるチャレンジクエ
		public int max_market_item_count;
		public BadgeVO badge;
		public List<PartyVO> all_parties = new List<PartyVO>(); // NOTE: パーティの数や中身が変化したときvoごと上書きされる
		public List<TowerVO> towers = new List<TowerVO>();
		public List<WeaponVO> weapons; // NOTE: 作成可能な武器は、未作成武器
		public GuardianBaseVO guardian_base; // NOTE: ゲット可能な守護獣は、未作成守護獣、未ゲット彼女たちは、未ゲット守護獣
		public List<EventVO> events = new List<EventVO>();
		public List<AreaVO> areas = new List<AreaVO>();
		public List<QuestVO> quests = new List<QuestVO>();
		public List<GachaVO> gachas = new List<GachaVO>();
		public List<AvatarVO> avatars = new List<AvatarVO>(); // NOTE: ゲットできるフェイスグッズは、未攻略エリアを除く全エリアのアバター
		public MageBattleRankingsResultVO mage_ranking;
		public GuardianVO battling_guardian;
		public string guardian_battle_possible_at;
		public bool clan_result_flg;
		public int clan_buff_ratio;
		public string cost_expanded_until;
		public List<BlockVO> blocked_players = new List<BlockVO>();
		public List<int> unlocked_tutorials = new List<int>();

		public List<int> seen_story_codes = new List<int>();

		public List<BountyVO> displayable_bounties = new List<BountyVO>();
		public List<AchievementVO> achievements = new List<AchievementVO>();

		// チュートリアル種別一覧
		public const int TOWER_UNLOCK_RANK = 10;
		public const int SPEED_RUN_UNLOCK_RANK = 30;

		public const int TUTORIAL_FIRST_STEP = 100; // 初回誘導
		public const int TUTORIAL_UNIT = 101;
		public const int TUTORIAL_SHOP = 102;
		public const int TUTORIAL_WORKSHOP = 103;
		public const int TUTORIAL_SHIKIHIME_AREA = 104;
		public const int TUTORIAL_MAX_PARTIES = 105;
		public const int TUTORIAL_TOWER = 106;
		public const int TUTORIAL_TOWER_SIXTH = 116;
		public const int TUTORIAL_GACHA = 107;
		public const int TUTORIAL_RAID = 108;
		public const int TUTORIAL_HYAKKI = 109;
		public const int TUTORIAL_REGION = 201;
		public const int TUTORIAL_HOME = 202;
		public const int TUTORIAL_XMAS = 901;

		public bool unlocked_xmas_tutorial; // クリスマス誘導済み
		public bool isFirst;

		private DateTime guardianBattlepossibleAsDate = DateTime.MaxValue;
		/// <summary>
		/// 守護森獣戦アマ開始可能な時間
		/// </summary>
		/// <value>The date time.</value>
		public DateTime guardian_battle_possible_at_as_date_time
		{
			get {
				if (guardianBattlepossibleAsDate == DateTime.MaxValue)
				{
					if (!DateTime.TryParse(guardian_battle_possible_at, out guardianBattlepossibleAsDate))
					{
						guardianBattlepossibleAsDate = DateTime.MinValue;
					}
				}
				return guardianBattlepossibleAsDate;
			}
			set{ guardianBattlepossibleAsDate = value; }
		}

		private DateTime costExpandedUntilAsDateTime = DateTime.MaxValue;
		public DateTime cost_expanded_until_as_date_time
		{
			get
			{
				if (costExpandedUntilAsDateTime == DateTime.MaxValue)
				{
					if (!DateTime.TryParse(cost_expanded_until, out costExpandedUntilAsDateTime))
					{
						costExpandedUntilAsDateTime = DateTime.MinValue;
					}
				}
				return costExpandedUntilAsDateTime;
			}
			set { costExpandedUntilAsDateTime = value; }
		}

		public bool isExpandedCost { get { return App.Now.CompareTo(cost_expanded_until_as_date_time) <= 0; } }
		public bool isUsedFirstExpand { get { return cost_expanded_until_as_date_time != DateTime.MinValue; } }
		public override int max_unit_cost { get { return isExpandedCost ? App.core.gameInfoVO.expanded_cost + base.max_unit_cost : base.max_unit_cost; } }

		public List<KeyRingVO> key_rings = new List<KeyRingVO>();

		public string clan_chat_ch
		{
			get
			{
				if (!belongToClan) return string.Empty;
				return "/chat/clan/" + clan_code;
			}
		}

		public string clan_raid_ch
		{
			get
			{
				if (!belongToClan) return string.Empty;
				return "/matching/list/" + clan_code;
			}
		}
		/// <summary>
		/// 取得失効日込みのパワー
		/// </summary>
		/// <value>The power.</value>
		public int power
		{
			get
			{
				return free_power + paid_power;
			}
			set
			{
				if (value > paid_power)
				{
					free_power = value - paid_power;
				}
				else
				{
					free_power = 0;
					paid_power = value;
				}
			}
		}

		public int current_rank_exp
		{
			get
			{
				if (rank > PlayerRankMasterVO.MaximumRank) return 0; //最大ランク超えたらゲージ固定
				return rank_exp - PlayerRankMasterVO.RequiredRankExpFor(rank);
			}
		}

		public int GetWillRank { get { return MasterVO.Instance.player_rank_masters.Last(a => a.total_required_exp <= rank_exp).rank; } }

		/// <summary>
		/// 次回AP回復日時
		/// </summary>
		private DateTime? _nextApRecoveryAt;
		public DateTime? nextApRecoveryAt
		{
			get { return _nextApRecoveryAt = _nextApRecoveryAt ?? next_ap_recovery_at.ToDateTime(); }
			set { _nextApRecoveryAt = value; }
		}

		public List<GardenMasterVO> ableToUseGardenList { get { return MasterVO.Instance.garden_masters.Where(a => a.area_code <= current_area_code).ToList(); } }

		public static string osTypeKey { get { return osType.ToString(); } }

		public enum OS_TYPE
		{
			EDITOR,
			IOS,
			ANDROID
		}

#if UNITY_ANDROID
		public static OS_TYPE osType { get { return OS_TYPE.ANDROID; } }
#else
		public static OS_TYPE osType { get { return OS_TYPE.IOS; } }
#endif
		public bool IsBountyTargetEnemy(EnemyUnitMasterVO targetEnemy, BountyMasterVO.CATEGORY targetKind)
		{
			return displayable_bounties.Exists(a => a.status == (int)BountyVO.STATUS.ORDERED && a.master.category == (int)targetKind && a.master.bountyKindDatas.Exists(kindData => { return kindData.code == targetEnemy.code; }));
		}

		public int current_event_area_code(int eventCode)
		{
			EventVO eventVo = App.core.playerVO.events.FirstOrDefault(a => a.event_code == eventCode);
			if (eventVo != null)
			{
				return eventVo.current_area_code;
			}
			return -1;
		}

		public void UnlockTutorial(int kind)
		{
			if (unlocked_tutorials.Contains(kind)) return;
			unlocked_tutorials.Add(kind);
		}

		public bool IsUnlockTutorial(int kind)
		{
			return unlocked_tutorials.Contains(kind);
		}

		public bool IsUnlockTutorial(TutorialDatas.KIND kind)
		{
			return IsUnlockTutorial((int)kind);
		}

		/// <summary>
		///     引き数の画面(Typeのname)で表示される可能性がある誘導のどれか１つが開放されているか
		/// </summary>
		/// <param name="sceneName"></param>
		/// <returns>The any shown tutorial.</returns>
		public bool HasAnyShownTutorial(string sceneName)
		{
			return TutorialDatas.sceneNameToTutorialKind.ContainsKey(sceneName) && TutorialDatas.sceneNameToTutorialKind[sceneName].Exists(a => unlocked_tutorials.Contains((int) a));
		}

		public bool clearTutorialStory
		{
			get
			{
				QuestMasterVO quest = MasterVO.Instance.QuestMasterDic["11019"];
				return quest.isCleared;
			}
		}

		public bool unlockPartyEdit { get { return App.core.playerVO.unlocked_tutorials.Contains (3); } }

		/// <summary>
		/// 正規化します
		/// </summary>
		public void Normalize()
		{
			if (ap > App.core.gameInfoVO.max_ap) ap = App.core.gameInfoVO.max_ap;
			if (money > App.core.gameInfoVO.limit_money) money = App.core.gameInfoVO.limit_money;
		}

		/// <summary>
		/// ａｐがMAXか
		/// </summary>
		/// <returns><c>true</c>, if max was ised, <c>false</c> otherwise.</returns>
		public bool IsMaxAp()
		{
			return ap >= max_ap;
		}

		/// <summary>
		/// ａｐを回復する
		/// </summary>
		public void UpdateAp()
		{
			if (IsMaxAp()) return;
			if (nextApRecoveryAt != null && App.Now < nextApRecoveryAt.Value) return;
			++ap;
			if (IsMaxAp()) return;
			DateTime nextRecoveryAt = nextApRecoveryAt ?? App.Now;
			nextApRecoveryAt = nextRecoveryAt.AddSeconds(App.core.gameInfoVO.recover_ap_interval_seconds);
		}

		/// <summary>
		/// AP全回復までの時間を秒で返す
		/// </summary>
		public int GetRecoveryAPSeconds()
		{
			int point = max_ap - ap;
			if (point <= 0) return 0;
			return point * App.core.gameInfoVO.recover_ap_interval_seconds;
		}

		public new void OnAfterDeserialize()
		{
			base.OnAfterDeserialize();

			if (!App.Inisialized || (App.core.playerVO.IsPersisted && id != App.core.playerVO.id)) return;
			App.core.partyVOs = all_parties;
			App.core.badgeVO = badge;
	
			// NOTE: ログイン画面では、player.idをセットできないので、display_idをapp.core.loginIDにセットする
			if (SavableSingleton<LoginID>.Instance.display_id != display_id)
			{
				SavableSingleton<LoginID>.Instance.display_id = display_id;
				SavableSingleton<LoginID>.Instance.Save();
			}
		}
	}
}
