/*
 * Shows a dialog whose category tabs switch between achievement lists and bounty panels, and
 * lights tab badges when rewards can be claimed. Initialize reads the achievement list from
 * AchievementMasterVO.notBookAchievements and the player's displayable bounties, stores them
 * through UpdateVOLists, and opens the beginner tab or the daily tab. Tab clicks and completion
 * callbacks record the current tab in _menu and go through UpdateAchievementListItem, which builds
 * an achievement list for the first four menu values and a bounty panel for the rest. Achievement
 * claims go through the achievement proxy, and their callbacks rebuild the list, show a reward
 * dialog and refresh the global badges.
 */
#pragma warning disable 649

namespace Scenes.Home.Achievement
{

	using Jalriren.Core;

	using Jalriren.SceneController;

	using Jalriren.VO;

	using System;

	using System.Collections.Generic;

	using System.Linq;

	using UnityEngine;

	using UnityEngine.UI;



	public class MainAchievementWindow : DialogBase
	{
	    //クエスト画面から遷移するため
		public static Dictionary<MENU, int> menuToAchievementCategory = new Dictionary<MENU, int>()
		{
			{ MENU.ACHIEVE_BEGINNER, 4 },
			{ MENU.ACHIEVE_DAILY, 0 },
			{ MENU.ACHIEVE_WEEKLY, 1 },
			{ MENU.ACHIEVE_TOTAL, 2 },
		};

		/// <summary>
		/// Maps bounty tabs to BountyVO.master.category values; CreateBountyList indexes it with
		/// _menu, so only bounty tabs may reach that method.
		/// </summary>
		public static Dictionary<MENU, int> menuToBountyCategory = new Dictionary<MENU, int>()
		{
			{ MENU.BOUNTY_SOLO, 1 },
			{ MENU.BOUNTY_RAID, 2 },
			{ MENU.BOUNTY_LIMIT_BREAK, 3 },
		};

		/// <summary>
		/// UpdateAchievementListItem treats values below 4 as achievement tabs, so the four
		/// ACHIEVE_ entries must stay first.
		/// </summary>
		public enum MENU
		{
			ACHIEVE_BEGINNER,
			ACHIEVE_DAILY,
			ACHIEVE_WEEKLY,
			ACHIEVE_TOTAL,
	        BOUNTY_SOLO,
	        BOUNTY_RAID,
	        BOUNTY_LIMIT_BREAK,
			// The achievement tab shown to beginners.
			ACHIEVE = ACHIEVE_BEGINNER,
		}

		/// <summary>
		/// Tab currently shown; set only in UpdateAchievementListItem and reused by the completion
		/// callbacks to rebuild the same tab.
		/// </summary>
		private MENU _menu;

	    [SerializeField]
	    private List<AchievementCategoryButton> _categoryTabList;

	    [SerializeField]
	    private Button _allReceiveButton;

		[SerializeField]
		private GameObject _achievementTitleGO;

	    [SerializeField]
	    private GameObject _achievementUI;

	    [SerializeField]
	    private AchievementListScrollView _achievementListScrollView;

	    [SerializeField]
	    private BountyGroup _bountyGroup;

	    [SerializeField]
	    private GameObject _raidQuestInfoScreeenPrefab;

	    [SerializeField]
	    private GameObject _skillInfoPrefab;

	    // 実績用
	    private List<AchievementMasterVO> _achievementVOs;

	    // バウンティ用
	    private List<BountyVO> _bountyVOs;

	    /// <summary>
	    /// True while any beginner (category 4) achievement has a status other than 3; reads
	    /// _achievementVOs, so it only works after Initialize assigns that field.
	    /// </summary>
	    private bool IsBeginner
		{
			get
			{
				return _achievementVOs.Exists(a => a.category == 4 && a.status != 3);
			}
		}

		public void Initialize(Action a_onBeforeClose = null)
		{
			this.onBeforeClose = a_onBeforeClose;

			// Must be assigned before IsBeginner is read on the next line, because IsBeginner
			// queries this field.
			_achievementVOs = AchievementMasterVO.notBookAchievements;

			_categoryTabList.ForEach(a => a.InitAction(this.OnClickCategoryButton, IsBeginner));

			_bountyGroup.Initialize(this.OnCompleteBounty, this.OpenRaidEnemyUnitScreen, this.OpenLimitBreakInfo, this.onUseSpeedTicket);

			// UpdateBadge reads _bountyVOs for the bounty tabs, so the bounty list has to be
			// stored together with the first badge update.
			this.UpdateVOLists(_achievementVOs, App.core.playerVO.displayable_bounties);

			// The list is sorted again here, because UpdateAchievementDatas also passes through
			// UpdateVOLists.
			this.UpdateAchievementDatas(_achievementVOs, IsBeginner ? MENU.ACHIEVE_BEGINNER : MENU.ACHIEVE_DAILY);

			// 最初にクリックしたようにさせる
			_categoryTabList.Find(a => a.isOn).AnimationOnValueChange(true);
		}

		/// <summary>
		/// 値がnull以外のものだけアップデート
		/// リストの中身はundisplayがあるので複製禁止（見た目を更新する意図がなく処理を省略してよい箇所があるため）
		/// </summary>
		private void UpdateVOLists(List<AchievementMasterVO> achievementVOs = null, List<BountyVO> bountyVOs = null)
		{
			if (achievementVOs != null)
			{
				// ToList builds a new sorted list that holds the same elements, ordered by
				// position and then kind_amount.
				this._achievementVOs = achievementVOs.OrderBy(achieve => achieve.position).ThenBy(achieve => achieve.kind_amount).ToList();
			}

			if (bountyVOs != null)
			{
				this._bountyVOs = bountyVOs;
			}

			// Badges are recomputed on every update, even when only one of the two lists changed.
			UpdateBadge();
		}

		/// <summary>
		/// Lights a tab's badge when its category has an entry with status 2, the same test that
		/// complete-all and the receive-all button use for claimable entries; tabs with any other
		/// menu value are left unchanged.
		/// </summary>
		public void UpdateBadge()
		{
			foreach (var categoryButton in _categoryTabList)
			{
				switch (categoryButton.menu)
				{
				case MENU.ACHIEVE_BEGINNER:
				    categoryButton.SetBadgeActive(_achievementVOs.Exists(a => (a.category == 4 && a.status == 2)));
					break;
				case MENU.ACHIEVE_DAILY:
				    categoryButton.SetBadgeActive(_achievementVOs.Exists(a => (a.category == 0 && a.status == 2)));
					break;
				case MENU.ACHIEVE_WEEKLY:
                    categoryButton.SetBadgeActive(_achievementVOs.Exists(a => (a.category == 1 && a.status == 2)));
					break;
				case MENU.ACHIEVE_TOTAL:
                    categoryButton.SetBadgeActive(_achievementVOs.Exists(a => (a.category == 2 && a.status == 2)));
					break;
				case MENU.BOUNTY_SOLO:
					categoryButton.SetBadgeActive(_bountyVOs.Exists(a => (a.master.category == 1 && a.status == 2)));
					break;
				case MENU.BOUNTY_RAID:
                    categoryButton.SetBadgeActive(_bountyVOs.Exists(a => (a.master.category == 2 && a.status == 2)));
					break;
				case MENU.BOUNTY_LIMIT_BREAK:
                    categoryButton.SetBadgeActive(_bountyVOs.Exists(a => (a.master.category == 3 && a.status == 2)));
					break;
				default:
					break;
				}
			}
		}

		/// <summary>
		/// 実績情報の更新
		/// </summary>
		/// <param name="achievementVOs"></param>
		/// <param name="menu"></param>
		private void UpdateAchievementDatas(List<AchievementMasterVO> achievementVOs, MENU menu)
		{
			UpdateVOLists(achievementVOs: achievementVOs);

			UpdateAchievementListItem(menu);
		}

		/// <summary>
		/// バウンティ情報の更新
		/// </summary>
		/// <param name="bountyVOs"></param>
		/// <param name="menu"></param>
		private void UpdateBountyDatas(List<BountyVO> bountyVOs, MENU menu)
		{
			UpdateVOLists(bountyVOs: bountyVOs);

			UpdateAchievementListItem(menu);
		}

		public void UpdateAchievementListItem(MENU menu)
		{
			// Set first, because CreateAchievementList and CreateBountyList read _menu instead of
			// taking a parameter.
			_menu = menu;

			if ((int)menu < 4)
			{
				CreateAchievementList();
			}
			else
			{
				// With no bounty list stored, the proxy is asked to load and the bounty panel is
				// built in its callback.
				if (_bountyVOs == null)
				{
                    App.proxy.achievementProxy.LoadAchievements(CreateBountyList);
				}
				else
				{
					CreateBountyList();
				}
			}
		}

		public void OnClickCategoryButton(MENU menu)
		{
			// Clicking the tab that is already open does nothing, so the list is not rebuilt.
			if (menu == _menu)
				return;

			UpdateAchievementListItem(menu);
		}

		/// <summary>
		/// Complete実績報告
		/// </summary>
		/// <param name="achievementVO"></param>
		void OnClickCompleteButton(AchievementMasterVO achievementVO)
		{
            // Finds the player's achievement record whose achievement_code matches this master's
            // code and sends the completion; on response the list is rebuilt and only this
            // achievement's rewards are shown.
            App.proxy.achievementProxy.Complete(App.core.playerVO.achievements.Find(a => a.achievement_code == achievementVO.code), rankWill => {
				UpdateAchievementDatas(_achievementVOs, _menu);

                List<ItemVO> itemVOs = new List<ItemVO>();

                foreach (var rewardMaster in achievementVO.reward_item_masters)
                {
                    itemVOs.Add(new ItemVO(rewardMaster.item_code, rewardMaster.amount));
                }

                // The dialog's close callback rebuilds the list a second time.
                GetItemDialog getItemDialog = GetItemDialog.Build(itemVOs, "任務報酬", () => UpdateAchievementDatas(_achievementVOs, _menu));
                DialogManager.Open(getItemDialog);

                App.core.badgeVO.UpdateAll();
			});
		}

		public void OnCompleteAllButton()
		{
			// Bounty tabs have no entry in the map, so the button does nothing there.
			if (!menuToAchievementCategory.ContainsKey(this._menu))
				return;

			int category = menuToAchievementCategory[this._menu];

			// Taken before the request, so the reward summary covers exactly the entries that were
			// claimable when the button was pressed.
			var targetAchievements = _achievementVOs.FindAll(a => a.status == 2 && a.category == category);

            App.proxy.achievementProxy.CompleteAll(category, rankWill =>
			{
				UpdateAchievementDatas(_achievementVOs, _menu);

                List<ItemVO> itemVOs = new List<ItemVO>();

                foreach (var achievement in targetAchievements)
                {
                    foreach (var rewardMaster in achievement.reward_item_masters)
                    {
                        // Merges rewards by item code: two achievements that each give 100 of the
                        // same item produce one entry with num 200.
                        var itemVO = itemVOs.FirstOrDefault(a => a.item_code == rewardMaster.item_code);

                        if (itemVO != null)
                        {
                            itemVO.num += rewardMaster.amount;
                        }
                        else
                        {
                            itemVOs.Add(new ItemVO(rewardMaster.item_code, rewardMaster.amount));
                        }
                    }
                }

				GetItemDialog getItemDialog = GetItemDialog.Build(itemVOs, "任務報酬");
                DialogManager.Open(getItemDialog);

                App.core.badgeVO.UpdateAll();
			});
		}

		/// <summary>
		/// Complete報酬の受け取り
		/// </summary>
		/// <param name="bountyVO"></param>
		void OnCompleteBounty(BountyVO bountyVO)
		{
            // Makes no server call; it rebuilds the current bounty tab from the stored list and
            // shows the bounty's single reward item.
            var itemVOs = new List<ItemVO>();

			UpdateBountyDatas(_bountyVOs, _menu);

			itemVOs.Add(new ItemVO(bountyVO.master.reward_item_code, bountyVO.master.reward_item_count));

			GetItemDialog getItemDialog = GetItemDialog.Build(itemVOs, "任務報酬");
            DialogManager.Open(getItemDialog);

			App.core.badgeVO.UpdateAll();
		}

		void onUseSpeedTicket(List<BountyVO> bountyVOs)
		{
			// The bounty group supplies the new list, which replaces the stored one before the tab
			// is redrawn.
			UpdateBountyDatas(bountyVOs, _menu);

			App.core.badgeVO.UpdateAll();
		}

		private void CreateAchievementList()
		{
			// Indexes the map with _menu, so this method must only run on achievement tabs.
			var achievementCategory = menuToAchievementCategory[_menu];

			// Entries with status 3 are dropped from the list.
			var targetAchievements = this._achievementVOs.Where(v => v.category == achievementCategory && v.status < 3);

			// グループコードごとに含まれる達成率順に表示する
			var sortedAchievements = targetAchievements.OrderByDescending(x => x.status == 2 ).ToList();
			var showedAchievements = new List<AchievementMasterVO>();
			// Keeps the first entry for each group_code; a group holding one entry with status 1
			// and one with status 2 shows the status 2 entry.
			foreach (var achievement in sortedAchievements)
			{
			    if (showedAchievements.Count(vo => vo.group_code == achievement.group_code) == 0)
			    {
			        showedAchievements.Add(achievement);
			    }
			}

			_achievementTitleGO.SetActive(true);

		    List<AchievementListItemData> dataList = new List<AchievementListItemData>();

            foreach (AchievementMasterVO achievement in showedAchievements)
            {
                AchievementListItemData achievementListItemData = new AchievementListItemData();
                achievementListItemData.achievementVO = achievement;
                achievementListItemData.onClick = OnClickCompleteButton;
                dataList.Add(achievementListItemData);
            }

		    _bountyGroup.gameObject.SetActive(false);
            _achievementUI.SetActive(true);

		    _achievementListScrollView.Init(dataList);

		    // Receive-all is enabled only when a shown entry is claimable.
		    _allReceiveButton.interactable = showedAchievements.Exists(vo => vo.status == 2);
		}

		private void CreateBountyList()
		{
		    var bountyCategory = menuToBountyCategory[this._menu];
            // Only the first bounty of the tab's category is shown; FirstOrDefault yields null
            // when none matches, and that null is passed to Set.
            var targetBounty = this._bountyVOs.FirstOrDefault(bountyVO => {return bountyVO.master.category == bountyCategory; });

            _achievementTitleGO.SetActive(true);
            _bountyGroup.gameObject.SetActive(true);
            _achievementUI.SetActive(false);

            _bountyGroup.Set(targetBounty);
		}

	    private void OpenLimitBreakInfo(int code)
	    {
	        // The detail view is created under this dialog's parent, and its second event destroys
	        // it.
	        Scenes.Book.BookSkillDetailInfo info = Instantiate(_skillInfoPrefab, transform.parent).GetComponent<Scenes.Book.BookSkillDetailInfo>();

	        info.SetEvent(null, () => Destroy(info.gameObject));

	        info.SetData(code);
	    }

	    private void OpenRaidEnemyUnitScreen(string enemyUnitCode)
	    {
	        // Resolves the enemy code to its raid master, then to the quest with target_kind 3
	        // whose first enemy matches; First throws if either lookup finds nothing.
	        EnemyUnitMasterVO enemyMaster = MasterVO.Instance.EnemyUnitMasterDic[enemyUnitCode];
	        RaidMasterVO raidMaster = MasterVO.Instance.raid_masters.First(a => a.enemyUnitMaster.code == enemyMaster.code);
	        QuestMasterVO questMaster = MasterVO.Instance.quest_masters.First((QuestMasterVO a) => a.target_kind == 3 && a.enemyUnitMasters[0].code == raidMaster.enemyUnitMaster.code);

	        // When the quest can be entered, the dialog's children are hidden and the raid screen
	        // opens, and its callback shows them again.
	        if (questMaster.ableToEnter)
	        {
	            DialogManager.SetChildObjectsActive(false);
	            Scenes.Matching.RaidQuestInfoScreen raidQuestInfoScreen =  Instantiate(_raidQuestInfoScreeenPrefab).GetComponent<Scenes.Matching.RaidQuestInfoScreen>();
	            raidQuestInfoScreen.Initialize(questMaster, () => DialogManager.SetChildObjectsActive(true));
	            ScreenManager.Open(raidQuestInfoScreen);
	            return;
	        }

	        // Otherwise a message says the quest unlocks after the listed quests are cleared, with
	        // one "area/quest" line for each required quest.
	        string label = "以下のクエストをクリア後に解放されます。\n\n";

	        questMaster.required_quest_codes.ForEach(a => label += "・" + MasterVO.Instance.QuestMasterDic[a].areaMaster.name + "/" + MasterVO.Instance.QuestMasterDic[a].name + "\n");

	        ConfirmDialog confirmDialog_1 = ConfirmDialog.Build("確認", label, confirmButtonLabel: "決定");

	        DialogManager.Open(confirmDialog_1, true);
	    }

		public void CreateClanAchievementList()
		{

		}
	}
}
