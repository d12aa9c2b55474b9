/*
 * Drives the MageWars screen. Initialize selects monthly mode and calls UpdateInfo, which finds
 * the player's ranking category, fills the player panel, decides whether the random-target tab or
 * the under-attack tab is available, and re-sorts the four force tabs. Each toggle handler maps
 * its tab to a number from 1 to 8, and OpenList uses that number to fetch and show one panel.
 * prevNum remembers the last list opened so that SetMonthly and SetWeekly can reload it after the
 * period changes. isMonthly is static and keeps its value until Initialize resets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared.UnitList;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.MageWars
{
	public class MageWarsManager : MonoBehaviour
	{
		public static bool isMonthly { get; private set; }

		[SerializeField]
		private MageWarsPlayerInfo _myPlayerInfo;

		[SerializeField]
		private GameObject _remainingTimeParentGO;

		[SerializeField]
		private Text _remainingTimeText;

		[SerializeField]
		private MageWarsRankingListScrollView _rankingListScrollView;

		[SerializeField]
		private MageWarsLogListScrollView _offenceListScrollView;

		[SerializeField]
		private MageWarsLogListScrollView _defenceListScrollView;

		[SerializeField]
		private MageWarsRandomList _randomList;

		[SerializeField]
		private MageWarsAttackInfo _attackInfo;

		/// <summary>
		/// These four force tabs are reordered in the hierarchy by RefleshForceList according to
		/// each force's ranking value.
		/// </summary>
		[SerializeField]
		private MageWarsForceRankingListItem _samaelTab;

		[SerializeField]
		private MageWarsForceRankingListItem _beelzebubTab;

		[SerializeField]
		private MageWarsForceRankingListItem _azazelTab;

		[SerializeField]
		private MageWarsForceRankingListItem _satanaelTab;

		[SerializeField]
		private Toggle _randomTab;

		[SerializeField]
		private Toggle _underAttackTab;

		[SerializeField]
		private Text _monthlyTabText;

		[SerializeField]
		private Text _weeklyTabText;

		[SerializeField]
		private RawImage _classIcon;

		[SerializeField]
		private Text _classText;

		[SerializeField]
		private GameObject _partyEditScreenPrefab;

		[SerializeField]
		private GameObject _mageWarsPartyEditScreenPrefab;

		[SerializeField]
		private List<Texture> _classIconList;

		/// <summary>
		/// Holds the category that the player's rank falls into for the current period. UpdateInfo
		/// sets it, and its code is sent with every ranking request.
		/// </summary>
		private RankingCategoryMasterVO _currentRankingCategoryMaster;

		/// <summary>
		/// Holds the last list number that OpenList opened, from 1 to 8. It stays 0 until a list
		/// has been opened, and ReloadList treats 0 as nothing to reload.
		/// </summary>
		private int prevNum;

		public void Initialize()
		{
			isMonthly = true;
			// The tab labels show the monthly reset day and the weekly reset weekday, both taken
			// from the player's ranking data.
			_monthlyTabText.text = string.Concat("毎月", App.core.playerVO.mage_ranking.monthly.beggining_at_date_time.Day, "日更新");
			_weeklyTabText.text = "毎週" + App.core.playerVO.mage_ranking.weekly.beggining_at_week + "曜更新";
			UpdateInfo();
			// UpdateInfo has just activated exactly one of these two tabs, so this turns on
			// whichever of them is visible.
			if (_randomTab.gameObject.activeSelf)
			{
				_randomTab.isOn = true;
			}
			else
			{
				_underAttackTab.isOn = true;
			}
		}

		private void UpdateInfo()
		{
			// Kind 4 is used in monthly mode and kind 3 in weekly mode. A category must cover the
			// player's rank, because Find returns null when none matches and the next line reads
			// its fields.
			_currentRankingCategoryMaster = MasterVO.Instance.ranking_category_masters.Find((RankingCategoryMasterVO a) => App.core.playerVO.rank >= a.first_rank && App.core.playerVO.rank <= a.last_rank && a.kind == ((!isMonthly) ? 3 : 4));
			_classText.text = "Rank" + _currentRankingCategoryMaster.first_rank + "〜" + _currentRankingCategoryMaster.last_rank;
			// The icon index is the category's position among categories of the same kind, sorted
			// by last_rank in descending order. With last ranks 300, 200 and 100, a player in the
			// 1–100 category gets icon 2, so _classIconList must be ordered to match.
			_classIcon.texture = _classIconList[Enumerable.ToList(MasterVO.Instance.ranking_category_masters.FindAll((RankingCategoryMasterVO a) => a.kind == _currentRankingCategoryMaster.kind).OrderByDescending((RankingCategoryMasterVO a) => a.last_rank)).IndexOf(_currentRankingCategoryMaster)];
			_myPlayerInfo.Iniaitlize(App.core.playerVO);
			// While a guardian battle is in progress, only the under-attack tab is shown and the
			// cooldown timer is hidden. Otherwise the random-target tab and the timer are shown.
			bool noGuardianBattle = !App.core.playerVO.battling_guardian.hasBattlingPlayer;
			_randomTab.gameObject.SetActive(noGuardianBattle);
			_remainingTimeParentGO.SetActive(noGuardianBattle);
			Debug.Log(noGuardianBattle);
			_underAttackTab.gameObject.SetActive(!_randomTab.gameObject.activeSelf);
			RefleshForceList();
			// If the under-attack tab was selected but the battle has since ended, the selection
			// moves to the random tab.
			if (_underAttackTab.isOn && noGuardianBattle)
			{
				_randomTab.isOn = true;
			}
		}

		private void RefleshForceList()
		{
			// Forces are grouped by ranking value so that forces with equal values share one rank.
			Dictionary<int, List<MageWarsForceRankingListItem>> dictionary = new Dictionary<int, List<MageWarsForceRankingListItem>>();
			MageBattleRankingResultVO ranking = App.core.playerVO.mage_ranking.ranking;
			dictionary.Add(ranking.samael, new List<MageWarsForceRankingListItem> { _samaelTab });
			if (dictionary.ContainsKey(ranking.beelzebub))
			{
				dictionary[ranking.beelzebub].Add(_beelzebubTab);
			}
			else
			{
				dictionary.Add(ranking.beelzebub, new List<MageWarsForceRankingListItem> { _beelzebubTab });
			}
			if (dictionary.ContainsKey(ranking.azazel))
			{
				dictionary[ranking.azazel].Add(_azazelTab);
			}
			else
			{
				dictionary.Add(ranking.azazel, new List<MageWarsForceRankingListItem> { _azazelTab });
			}
			if (dictionary.ContainsKey(ranking.satanael))
			{
				dictionary[ranking.satanael].Add(_satanaelTab);
			}
			else
			{
				dictionary.Add(ranking.satanael, new List<MageWarsForceRankingListItem> { _satanaelTab });
			}
			// Ranks are assigned so that ties share a rank and the next rank is skipped: values
			// 50, 50, 30 and 10 give ranks 1, 1, 3 and 4. This works because rank is fixed per
			// group while nextRank advances once per tab.
			int nextRank = 1;
			foreach (KeyValuePair<int, List<MageWarsForceRankingListItem>> item in Enumerable.OrderByDescending(dictionary, (KeyValuePair<int, List<MageWarsForceRankingListItem>> a) => a.Key))
			{
				int rank = nextRank;
				foreach (MageWarsForceRankingListItem tab in item.Value)
				{
					// Moving each tab to the end in processing order leaves the siblings sorted
					// from the highest value to the lowest.
					tab.transform.SetAsLastSibling();
					tab.SetData(rank, item.Key, delegate
					{
						ShortMessage.Show(item.Key.ToString());
					});
					nextRank++;
				}
			}
		}

		private void OpenList(int num)
		{
			// prevNum is recorded before the asynchronous request, so it names the requested list
			// even before that list's data has arrived.
			prevNum = num;
			// All panels are hidden first, and only the panel for num is shown again once its data
			// arrives.
			_rankingListScrollView.gameObject.SetActive(false);
			_attackInfo.gameObject.SetActive(false);
			_offenceListScrollView.gameObject.SetActive(false);
			_defenceListScrollView.gameObject.SetActive(false);
			_randomList.gameObject.SetActive(false);
			switch (num)
			{
			// Numbers 1 to 4 are the four forces. num serves both as the force passed to the
			// ranking request and as the key into unitGroupDic for the list title.
			case 1:
			case 2:
			case 3:
			case 4:
				App.proxy.mageWarsProxy.LoadMageWarsRanking(num, isMonthly, _currentRankingCategoryMaster.code, delegate(List<RankingVO> rankings)
				{
					_rankingListScrollView.Init(MageWarsForceSelectScreen.unitGroupDic[num], CreateRankingListItemData(rankings, num));
					// The animator is rebound before the panel is activated so that its animation
					// starts from the beginning.
					_rankingListScrollView.animator.Rebind();
					_rankingListScrollView.gameObject.SetActive(true);
				});
				break;
			// Numbers 5 and 6 load the offence and defence history logs; the boolean passed to
			// History selects which one.
			case 5:
				App.proxy.mageWarsProxy.History(true, delegate(List<GuardianBattleLogVO> logs)
				{
					_offenceListScrollView.Init(logs, true);
					_offenceListScrollView.animator.Rebind();
					_offenceListScrollView.gameObject.SetActive(true);
				});
				break;
			case 6:
				App.proxy.mageWarsProxy.History(false, delegate(List<GuardianBattleLogVO> logs)
				{
					_defenceListScrollView.Init(logs, true);
					_defenceListScrollView.animator.Rebind();
					_defenceListScrollView.gameObject.SetActive(true);
				});
				break;
			// Number 7 fetches sample opponents. Choosing one of them still goes through all of
			// OpenPartyEditScreen's checks.
			case 7:
				App.proxy.mageWarsProxy.SampleTargets(delegate(List<RankingVO> rankings)
				{
					_randomList.animator.Rebind();
					_randomList.gameObject.SetActive(true);
					_randomList.Initialize(rankings, delegate(string str, int group)
					{
						OpenPartyEditScreen(str, group);
					});
				});
				break;
			// Number 8 sends no request and shows the opponent of the current guardian battle from
			// player data. Its first callback opens the battle party editor, and its second
			// reloads the ranking and then runs UpdateInfo.
			case 8:
			{
				PlayerVO pVo = App.core.playerVO.battling_guardian.owner_info;
				_attackInfo.animator.Rebind();
				_attackInfo.gameObject.SetActive(true);
				_attackInfo.Initialize(pVo, delegate
				{
					// display_id is a string here, so it must parse as an integer.
					OpenBattleingPartyEditScreen(int.Parse(pVo.display_id), pVo.name);
				}, delegate
				{
					App.proxy.mageWarsProxy.ReloadMageRanking(UpdateInfo, AppLoader.MODAL_TYPE.NORMAL);
				});
				break;
			}
			}
		}

		/// <summary>
		/// Wraps each ranking entry together with its force number and a click action that starts
		/// the attack flow against that ranker.
		/// </summary>
		private List<MageWarsRankingListItemData> CreateRankingListItemData(List<RankingVO> rankings, int force)
		{
			List<MageWarsRankingListItemData> list = new List<MageWarsRankingListItemData>();
			foreach (RankingVO ranking in rankings)
			{
				MageWarsRankingListItemData mageWarsRankingListItemData = new MageWarsRankingListItemData();
				mageWarsRankingListItemData.ranking = ranking;
				mageWarsRankingListItemData.force = force;
				mageWarsRankingListItemData.onClick = delegate
				{
					OpenPartyEditScreen(ranking.ranker_display_id, ranking.ranker_group);
				};
				MageWarsRankingListItemData item = mageWarsRankingListItemData;
				list.Add(item);
			}
			return list;
		}

		private void ReloadList()
		{
			if (prevNum != 0)
			{
				OpenList(prevNum);
			}
		}

		/// <summary>
		/// When bound to a toggle, this acts only when the toggle turns on; when called with no
		/// toggle, it always applies. Nothing happens if monthly mode is already set, so the open
		/// list is not fetched again for nothing.
		/// </summary>
		public void SetMonthly(Toggle toggle = null)
		{
			if (!(toggle != null) || toggle.isOn)
			{
				if (!isMonthly)
				{
					isMonthly = true;
					UpdateInfo();
					ReloadList();
				}
			}
		}

		/// <summary>
		/// Mirrors SetMonthly for weekly mode. UpdateInfo then picks the kind 3 category, and
		/// ReloadList fetches the open list again for the new period.
		/// </summary>
		public void SetWeekly(Toggle toggle = null)
		{
			if (!(toggle != null) || toggle.isOn)
			{
				if (isMonthly)
				{
					isMonthly = false;
					UpdateInfo();
					ReloadList();
				}
			}
		}

		/// <summary>
		/// The checks run in order, and the first one that fails shows its message and stops. They
		/// reject a target who is the player, a target in the player's own group, an attack while a
		/// guardian battle is already in progress, and an attack before the cooldown has ended.
		/// Only after all checks pass is a party edit screen created; confirming a party then loads
		/// the solo battle against playerId.
		/// </summary>
		public void OpenPartyEditScreen(string playerId, int group)
		{
			if (App.core.playerVO.display_id == playerId)
			{
				ShortMessage.Show("自分自身には攻撃できません");
				return;
			}
			if (App.core.playerVO.group == group)
			{
				ShortMessage.Show("自分と同じ勢力のプレイヤーには攻撃できません");
				return;
			}
			GuardianVO battling_guardian = App.core.playerVO.battling_guardian;
			if (battling_guardian.hasBattlingPlayer)
			{
				ShortMessage.Show("攻撃中のプレイヤーがいます");
				return;
			}
			// A positive time remaining until guardian_battle_possible_at means the cooldown is
			// still running.
			if (!battling_guardian.hasBattlingPlayer && App.core.playerVO.guardian_battle_possible_at_as_date_time - App.Now > TimeSpan.Zero)
			{
				ShortMessage.Show("攻撃可能時間になっていません");
				return;
			}
			PartyEditScreen screen = UnityEngine.Object.Instantiate(_partyEditScreenPrefab).GetComponent<PartyEditScreen>();
			screen.Initialize(playerId, 4, 1, delegate(List<int> unitIds, List<int> supportUnitIds)
			{
				SoloBattleScene.Load(playerId.ToString(), 4, unitIds, supportUnitIds);
			});
			ScreenManager.Open(screen);
		}

		/// <summary>
		/// If the current battle's time has run out, the player surrenders and the screen is
		/// refreshed instead of the editor being opened.
		/// </summary>
		public void OpenBattleingPartyEditScreen(int playerId, string playerName)
		{
			if (App.core.playerVO.battling_guardian.hasBattlingPlayer && App.core.playerVO.battling_guardian.expired_at_as_date_time - App.Now < TimeSpan.Zero)
			{
				App.proxy.mageWarsProxy.Surrender(UpdateInfo);
				ShortMessage.Show("時間切れです");
				return;
			}
			MageWarsPartyEditScreen screen = UnityEngine.Object.Instantiate(_mageWarsPartyEditScreenPrefab).GetComponent<MageWarsPartyEditScreen>();
			// UpdateInfo is passed in as the reload callback, which the editor runs after a
			// surrender or a time-out.
			screen.InitializeAsMageWars(playerId.ToString(), playerName, UpdateInfo, delegate(List<int> unitIds, List<int> supportUnitIds)
			{
				SoloBattleScene.Load(playerId.ToString(), 4, unitIds, supportUnitIds);
			});
			ScreenManager.Open(screen);
		}

		/// <summary>
		/// Each frame, this counts down the cooldown while its panel is visible; 1 h 2 min 3 s
		/// remaining reads 01:02:03. Once the time has passed, the panel is hidden until UpdateInfo
		/// shows it again.
		/// </summary>
		private void Update()
		{
			if (_remainingTimeParentGO.activeSelf)
			{
				TimeSpan timeSpan = App.core.playerVO.guardian_battle_possible_at_as_date_time - App.Now;
				if (timeSpan > TimeSpan.Zero)
				{
					_remainingTimeText.text = timeSpan.Hours.ToString("00") + ":" + timeSpan.Minutes.ToString("00") + ":" + timeSpan.Seconds.ToString("00");
				}
				else
				{
					_remainingTimeParentGO.SetActive(false);
				}
			}
		}

		/// <summary>
		/// Each toggle handler opens its list only when its toggle turns on and that list is not
		/// the one last opened, so selecting the same tab again does not fetch its data again.
		/// </summary>
		public void OnClickSamaelToggle(Toggle toggle)
		{
			int num = 1;
			if (toggle.isOn && prevNum != num)
			{
				OpenList(num);
			}
		}

		public void OnClickBeelzebubToggle(Toggle toggle)
		{
			int num = 2;
			if (toggle.isOn && prevNum != num)
			{
				OpenList(num);
			}
		}

		public void OnClickAzazelToggle(Toggle toggle)
		{
			int num = 3;
			if (toggle.isOn && prevNum != num)
			{
				OpenList(num);
			}
		}

		public void OnClickSatanaelToggle(Toggle toggle)
		{
			int num = 4;
			if (toggle.isOn && prevNum != num)
			{
				OpenList(num);
			}
		}

		public void OnClickOffenceLogToggle(Toggle toggle)
		{
			int num = 5;
			if (toggle.isOn && prevNum != num)
			{
				OpenList(num);
			}
		}

		public void OnClickDefenceLogToggle(Toggle toggle)
		{
			int num = 6;
			if (toggle.isOn && prevNum != num)
			{
				OpenList(num);
			}
		}

		public void OnClickRandomToggle(Toggle toggle)
		{
			int num = 7;
			if (toggle.isOn && prevNum != num)
			{
				OpenList(num);
			}
		}

		public void OnClickAttackingToggle(Toggle toggle)
		{
			int num = 8;
			if (toggle.isOn && prevNum != num)
			{
				OpenList(num);
			}
		}
	}
}
