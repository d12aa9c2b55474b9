/*
 * Shows the clan ranking screen: the clan ranking, the player's in-clan contribution ranking, the
 * player's clan point totals and progress toward the next clan point reward. Load first checks
 * that a clan battle is shown and, if none is, only opens a notice dialog. Otherwise it fetches
 * the rankings, loads the "Clan" scene and hands the results to Initialize, which stores the
 * battle code, the sorted ranking list and the chosen tab. The onBeforeEnter callback registered
 * in Awake then calls SetUIs and switches the tower group to the chosen tab. SetUIs looks up
 * _clanBattleCode in the master dictionary, so Initialize has to run before that callback does.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.Clan;
using Jalriren.Util;
using UniLinq;
using Scenes.Shared;

namespace Jalriren.SceneController {
	/// <summary>
	/// クランランキングシーンコントローラー
	/// </summary>

	public class ClanSceneController : SceneControllerBase {

		//プレイヤー情報
		[SerializeField]
		PlayerInfoAssignment _playerInfo;
		//　プレイヤーのパーソナル順位
		[SerializeField]
		ImageNum _ranknum;
		//　クラン貢献度表示用のアイコン
		[SerializeField]
		Scenes.Shared.Icon.ItemIconBase _myClanPtIcon;
		//　クラン貢献度数値
		[SerializeField]
		ImageNum _myClanPt;
		//　クランポイントアイコン
		[SerializeField]
		Scenes.Shared.Icon.ItemIconBase _clanPtIcon;
		//　クランポイント数値
		[SerializeField]
		ImageNum _clanPt;
		//　所属クラン情報
		[SerializeField]
		ClanInfo _clanInfo;

		[SerializeField]
		ClanRankingTowerGroup _clanRankingTowerGroup;

		// クランPtスライドダイアログ
		[SerializeField]
		GameObject _ptRewardDialogPrefab;

		// クランランキングの報酬ダイアログ
		[SerializeField]
		GameObject _clanRankingRewardDialogPrefab;

		//　クランランキングタブ、貢献度ランキングタブ
		[SerializeField]
		Toggle _clanRankToggle;

		[SerializeField]
		Toggle _personalRankToggle;
		//　クランバトル期間表示
		[SerializeField]
		Text _termText;

		[SerializeField]
		Text _personalRankText;
		//　順位報酬ボタン
		[SerializeField]
		Button _clanRankRewardButton;

		//　交換中のアイテム
		[SerializeField]
		Transform _nextRewardIconParent;

		//　次アイテムを交換できるの数
		[SerializeField]
		Image _nextGauge;

		//　次アイテムを交換できるの数
		[SerializeField]
		Text _nextPt;

		//　部分開放クランの開放時間
		[SerializeField]
		GameObject _updateTimingTextGO;
		//　報酬ダイヤログ
		[SerializeField]
		Button _ptTreasureButton;
		//　現在クランバトルコード
		string _clanBattleCode;

		/// <summary>
		/// クランランキングリスト
		/// </summary>
		List<ClanRankingVO> _clanRankingList;

		/// <summary>
		/// クランランキングにいるかどうか
		/// </summary>
		bool _showClanRank;

		public override string sceneName {
			get{ return "Clan"; }
		}

		public override System.Action returnThisScene {
			get {
				// Coming back to this scene always reloads with the clan ranking tab selected.
				return () => Load (true);
			}
		}

		public override bool ableToReturnButton {
			get{ return false;}
		}

		public override string headerTitle {
			get { return "クランランキング";}
		}

		public override string headerSubTitle {
			get { return "Clan Ranking";} 
		}

		protected override void Awake () {
			base.Awake ();

			onBeforeEnter += () => {
				SetUIs ();
				OnClanToggleValueChanged(_showClanRank);
			};


		}

		/// <summary>
		/// クランランキング情報を取得して、シーンを読み込む
		/// -クランランキングは貢献度ランキング
		/// -開催していない場合：ダイアログで通知
		/// </summary>
		public static void Load(bool showClanRank) {
			// -クランバトル開催中かどうか
			var showClanBattleVO = ClanBattleMasterVO.GetShowClanMaster ();
			string currentClanBattleCode = showClanBattleVO != null ? showClanBattleVO.code : string.Empty;
			// An empty code means GetShowClanMaster returned null or a master with no code; either
			// way only the notice dialog opens and no request is sent.
			if (string.IsNullOrEmpty (currentClanBattleCode)) {
				ConfirmDialog confirmDialog = ConfirmDialog.Build ("確認", "クランランキングは現在開催されていません", null, "決定");
				DialogManager.Open (confirmDialog);
				return;
			}

			// -クランランキング情報を取得
			App.proxy.clanProxy.GetRanking((personalRank, rankings) => {
				// -取得した情報を引数にして、シーンを読み込む
				SceneLoader.Instance.LoadSceneAsync("Clan", s => {
					// The loaded scene's controller is expected to be this class so that the
					// fetched rankings can be passed on.
					var controller = s as ClanSceneController;
					controller.Initialize(currentClanBattleCode, showClanRank, personalRank, rankings);
				});
			}, AppLoader.MODAL_TYPE.TIPS, null);
				
				
		}

		/// <summary>
		/// シーン初期化
		/// </summary>
		/// <param name="clanBattleCode">Clan battle code.</param>
		/// <param name="personalRank">Personal rank.</param>
		/// <param name="clanRankingVOs">Clan ranking v os.</param>
		public void Initialize(string clanBattleCode, bool showClanRank, int personalRank, List<ClanRankingVO> clanRankingVOs) {
			_clanBattleCode = clanBattleCode;
			// Sorted by ascending ranking. The tower group shows clans in this order, and
			// OnClickPersonalRankingDialog reads a clan's position in this list as its rank.
			_clanRankingList = clanRankingVOs.OrderBy (a => a.ranking).ToList ();
			_showClanRank = showClanRank;
			// クランポイント表示用
			var clanPtMaterVO = MasterVO.Instance.item_masters.Find (a => a.kind == (int)ItemMasterVO.ITEM_KIND.CLAN_POINT);
			// クラン貢献度表示用
			var myClanPtMaterVO = MasterVO.Instance.item_masters.Find (a => a.kind == (int)ItemMasterVO.ITEM_KIND.CLAN_REWARD_POINT);

			// クランポイント表示Icon設定
			_clanPtIcon.InitializeBase (clanPtMaterVO.code);
			// クラン貢献度表示Icon設定
			_myClanPtIcon.InitializeBase (myClanPtMaterVO.code);

			//　順位変動タブ初期値
			_personalRankToggle.isOn = !_showClanRank;

			// Only the clan tab has a listener. Its isOn value picks the view: true shows the clan
			// towers and false shows the personal ranking.
			_clanRankToggle.onValueChanged.AddListener ((isOn) => {
				SoundManager.Instance.PlaySharedSE (Sound.SharedSEContainer.KIND.SELECT);
				OnClanToggleValueChanged(isOn);

			});
			// personalRank is captured as it was when Initialize ran and is passed to the reward
			// dialog on each click.
			_clanRankRewardButton.onClick.AddListener (() => {
				OnClickPersonalRankingDialog(personalRank);
			});
				

			// 個人順位設定
			if (personalRank > 0) {
				// A positive rank gets a smaller "#" prefix, so 12 shows as "<size=22>#</size>12";
				// a rank of 0 or below shows "--".
				_personalRankText.text = "<size=22>#</size>" + personalRank;
			} else {
				_personalRankText.text = "--";
			}
		}

		/// <summary>
		/// UIの反映
		/// </summary>
		public void SetUIs() {
			// プレイヤー情報・リング数反映
			_playerInfo.SetData (App.core.playerVO);
			// リング数設定
			_ranknum.CreateNum (App.core.playerVO.rank, ImageNum.ALIGNMENT.RIGHT);

			// クラン貢献度設定
			_myClanPt.CreateNum (App.core.playerVO.clan_point, ImageNum.ALIGNMENT.RIGHT);
			// クランポイント設定
			_clanPt.CreateNum (App.core.playerVO.clan_contribution_point, ImageNum.ALIGNMENT.RIGHT);

			// 所属クラン情報設定
			_clanInfo.Set (App.core.playerVO.clan_code);

			// The indexer throws KeyNotFoundException if the code is missing, so _clanBattleCode
			// must be a key of ClanBattleMasterDic.
			var clanBattleMaster = MasterVO.Instance.ClanBattleMasterDic [_clanBattleCode];
			DateTime beginningAt = clanBattleMaster.beginningAt;
			DateTime endAt = clanBattleMaster.endAt;
			// For a term from 3/1 to 3/7 21:05 this builds "3月1日〜3月7日 21:05まで", with the hour and
			// minute padded to two digits.
			_termText.text = beginningAt.Month + "月" + beginningAt.Day + "日〜" + endAt.Month + "月" + endAt.Day + "日 " + endAt.Hour.ToString("00") + ":" +  endAt.Minute.ToString("00") + "まで";


			// Only the date parts are compared, so the update timing text is hidden for the whole
			// of the last day.
			bool isLastDate = App.Now.Date == endAt.Date;
			_updateTimingTextGO.SetActive (!isLastDate);

			SetNextPtRewardInfo ();

		}

		private void SetNextPtRewardInfo() {
			// 更新毎の交換物情報
			ClanRewardMasterVO nextRewardMaster = ClanRewardMasterVO.GetNextClanRewardMaster(_clanBattleCode, App.core.playerVO.clan_last_received_point);
			// The button is hidden and its listeners are cleared first, so repeated calls never
			// stack claim listeners or leave an old reward code attached.
			_ptTreasureButton.gameObject.SetActive (false);
			_ptTreasureButton.onClick.RemoveAllListeners ();
			if (nextRewardMaster != null) {
				int nextCanGetPt = 0;
				// A repeating reward is due repeat_point after the last claim (last claim 300,
				// repeat 100, target 400); any other reward is due at its fixed total_point.
				if (nextRewardMaster.repeat_point > 0)
					nextCanGetPt = App.core.playerVO.clan_last_received_point + nextRewardMaster.repeat_point;
				else
					nextCanGetPt = nextRewardMaster.total_point;
				
				// 次の交換物報酬ポイント数
				_nextPt.text = " Next: " + Utils.ConvertIntegerToCommaString(nextCanGetPt) + "Pt";

				// The gauge shows progress since the last claim: with 350 points, last claim 300
				// and target 400 it is (350-300)/(400-300) = 0.5.
				_nextGauge.fillAmount = (float)(App.core.playerVO.clan_point - App.core.playerVO.clan_last_received_point) / (float)(nextCanGetPt - App.core.playerVO.clan_last_received_point);
				bool hasPt = App.core.playerVO.clan_point >= nextCanGetPt;

				// Once the target is reached, the preview icon is removed and the treasure button
				// is shown to claim this reward's code.
				if (hasPt) {
					_nextRewardIconParent.DestroyAllChild ();
					_ptTreasureButton.gameObject.SetActive (true);

					_ptTreasureButton.onClick.AddListener(() => {
						OnClickPtRewardTreasure(nextRewardMaster.code);
					});
				} else {
					// Until then, the first reward item of the next reward is shown as a preview
					// icon with its amount.
					var icon = Instantiate (App.prefabs.itemIcon, _nextRewardIconParent).GetComponent<Scenes.Shared.Icon.ItemIcon> ();
					var clanRewardItem = nextRewardMaster.clanRewardItemMasterVOs.First ();
					icon.Initialize (clanRewardItem.item_code, 60.9f, clanRewardItem.amount, false, false);
					icon.SetNumTextScale (1.25f);
				}
			} else {
				// 次の交換物報酬ポイント数
				_nextPt.text = " Next: " + 0 + "Pt";
				// With no next reward, the gauge is empty, the target reads 0 and no preview icon
				// remains.
				_nextGauge.fillAmount = 0;
				_nextRewardIconParent.DestroyAllChild ();
			}
		}

		public void OnClickPtRewardTreasure(string rewardCode) {
			// After the claim, the next reward display is rebuilt from the player data as it is
			// when the callback runs. Items come from each reward's non-null GetItemVO, and units
			// from all rewards are flattened into one list, which is passed as null when empty.
			App.proxy.clanProxy.ReceiveReward (rewardCode, (rewardVOs) => {
				// 次の交換物情報を再取得する
				SetNextPtRewardInfo();
				var itemVOs = rewardVOs.Select(a => a.GetItemVO()).Where(a => a != null).ToList();
				var unitVOs = rewardVOs.Where(a => a.units.Count > 0).SelectMany(a => a.units).ToList();

				var dialog = GetItemDialog.Build(itemVOs, "個人報酬として以下のアイテムを入手しました", unitVOs: unitVOs.Count == 0 ? null : unitVOs);
				DialogManager.Open(dialog);
			});
		}

		/// <summary>
		/// 左上の順位報酬ボタンを押して生成する、ランキング報酬ダイアログ
		/// </summary>
		/// <param name="personalRank">Personal rank.</param>
		public void OnClickPersonalRankingDialog(int personalRank) {
			var clanBattleMasterVO = MasterVO.Instance.ClanBattleMasterDic [_clanBattleCode];
			// ranking_category_code is held as a string; int.Parse throws if it is not numeric.
			var rankingCategoryMasterVO = MasterVO.Instance.RankingCategoryMasterDic[int.Parse(clanBattleMasterVO.ranking_category_code)];
			ClanRankingVO currentClanRanking = _clanRankingList.FirstOrDefault (a => a.code == App.core.playerVO.clan_code);
			// The clan rank is the 1-based position in the sorted list (third entry gives 3), or
			// -1 when the player's clan is not listed.
			int clanRank = currentClanRanking != null ? _clanRankingList.IndexOf (currentClanRanking) + 1 : -1;				
			App.proxy.rankingProxy.LoadRankingRewards(rankingCategoryMasterVO, _clanBattleCode, rewards => {
				var dialog = Instantiate(_clanRankingRewardDialogPrefab).GetComponent<ClanRankingRewardDialog>();
				dialog.Init(personalRank, clanRank, _clanBattleCode, rewards);
				DialogManager.Open(dialog);
			});


		}

		/// <summary>
		/// 右上「クランpt」ボタンを押して生成する、クランPt報酬ダイアログ
		/// </summary>
		public void OnClickPtRewardButton() {
			// While a reward can be claimed, the treasure button is visible and this button opens
			// nothing, so the claim goes through the treasure button.
			if (_ptTreasureButton.gameObject.activeSelf) {
				return;
			}
			var dialog = Instantiate (_ptRewardDialogPrefab).GetComponent<ClanPtRewardDialog> ();
			dialog.Initialize (_clanBattleCode);
			DialogManager.Open (dialog);
		}
			
		/// <summary>
		/// ランキング変動はクランかどうかの切り替えトグル
		/// </summary>
		/// <param name="isOn">If set to <c>true</c> is on.</param>
		public void OnClanToggleValueChanged(bool isOn) {
			if (isOn) {
				_clanRankingTowerGroup.ShowClanRanking (_clanRankingList);
			} else {
				_clanRankingTowerGroup.ShowPersonalRanking ();
			}
		}
			
	}
}
