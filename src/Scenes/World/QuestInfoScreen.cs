/*
 * Shows the details of one quest or one tower step before battle: title, AP cost, enemy icons,
 * drop item icons, party group limits and, for quests, a first-clear reward and a story replay
 * button. One of the two Initialize overloads fills these views, then InitializeCommonObjects sets
 * up scrolling from the number of icons just created. Which overload ran decides the mode:
 * _questMasterVO set means quest mode, otherwise _towerVO drives the tower path in
 * OnClickBattleButton, AutoRepeat and GetEnemyNum. The battle button opens a party edit screen
 * whose callbacks start a battle, use speed tickets or start auto-repeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using Jalriren.Sound;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared;
using Scenes.Shared.Icon;
using Scenes.Shared.UnitList;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.World
{
	public class QuestInfoScreen : ScreenBase
	{
		[SerializeField]
		private Text _titleText;

		[SerializeField]
		private GameObject _enemyIconPrefab;

		[SerializeField]
		private ScrollRect _enemyListScrollRect;

		[SerializeField]
		private GameObject _enemyLeftArrow;

		[SerializeField]
		private GameObject _enemyRightArrow;

		[SerializeField]
		private GameObject _dropItemIconPrefab;

		[SerializeField]
		private ScrollRect _dropItemListScrollRect;

		[SerializeField]
		private GameObject _dropItemLeftArrow;

		[SerializeField]
		private GameObject _dropItemRightArrow;

		[SerializeField]
		private GameObject _nonItemTextGO;

		[SerializeField]
		private Button _battleButton;

		[SerializeField]
		private GameObject _playStoryButtonGO;

		[SerializeField]
		private Text _requiredAPText;

		[SerializeField]
		private GameObject _partyEditScreenPrefab;

		[SerializeField]
		private GameObject _battleSkipEffectScreenPrefab;

		[SerializeField]
		private GameObject _battleSkipDialogPrefab;

		[SerializeField]
		private GameObject _sallyLimitBalloonGO;

		[SerializeField]
		private GameObject _satLimitGO;

		[SerializeField]
		private GameObject _belLimitGO;

		[SerializeField]
		private GameObject _samLimitGO;

		[SerializeField]
		private GameObject _azaLimitGO;


		/// <summary>
		/// Fields between the two headers may be left unassigned in a prefab; the code reaches them
		/// only behind null checks on _recommendedRankGO or _firstClearRewardItemIconParent.
		/// </summary>
		[Header("-----↓Null Ok-----")]
		[SerializeField]
		private GameObject _recommendedRankGO;

		[SerializeField]
		private Text _recommendedRankText;

		[SerializeField]
		private Transform _firstClearRewardItemIconParent;

		[SerializeField]
		private GameObject _itemIconPrefab;

		[SerializeField]
		private SimpleUnitIcon _simpleUnitIcon;

		[Header("-----↑Null Ok-----")]
		protected QuestMasterVO _questMasterVO;

		private TowerVO _towerVO;

		private Action _onCloseCallback;

		private Action _onUseSpeedTicket;

		protected const int DISP_ARROR_NUM = 6;

		protected float FIRST_REWARD_ITEM_ICON_SIZE = 91.44f;

		protected float DROP_ITEM_ICON_SIZE = 91.44f;

		/// <summary>
		/// Runs the base return behaviour first and then the close callback given to Initialize, if
		/// one was given.
		/// </summary>
		public override Action onReturnClick
		{
			get
			{
				return delegate
				{
					base.onReturnClick();
					Action onCloseCallback = this._onCloseCallback;
					if (onCloseCallback != null)
					{
						onCloseCallback();
					}
				};
			}
		}

		protected string questName
		{
			get
			{
				return this._questMasterVO.name;
			}
		}

		protected int requiredAp
		{
			get
			{
				return this._questMasterVO.required_ap;
			}
		}

		/// <summary>
		/// Stores the callbacks before InitializeObjectsByQuestMasterVO and calls
		/// InitializeCommonObjects last, because the common step counts the icons the list builders
		/// have just added.
		/// </summary>
		public virtual void Initialize(QuestMasterVO questMasterVO, Action onCloseCallback, Action onUseSpeedTicket)
		{
			this._questMasterVO = questMasterVO;

			// The replay button is shown only for quest kinds 2 and 6 that are already cleared and
			// have at least one nonzero story code.
			_playStoryButtonGO.SetActive((questMasterVO.kind == 2 ||
										 questMasterVO.kind == 6)
										 && (questMasterVO.isCleared &&
											(_questMasterVO.before_story_code != 0 ||
											 _questMasterVO.after_story_code != 0)));
			if (this._questMasterVO.target_kind == 2 && this._recommendedRankGO != null && this._requiredAPText != null)
			{
				this._recommendedRankGO.SetActive(true);
				this._recommendedRankText.text = questMasterVO.recommended_rank.ToString();
			}
			// Item rewards get a new icon under the reward parent; any other reward kind reuses
			// the serialized unit icon, grayed out once the quest is cleared. Both open a detail
			// view when tapped.
			if (this._firstClearRewardItemIconParent != null && !string.IsNullOrEmpty(questMasterVO.reward_code))
			{
				if (questMasterVO.reward_kind == 1)
				{
					RewardItemIcon rewardItemIcon = UnityEngine.Object.Instantiate<GameObject>(this._itemIconPrefab).GetComponent<RewardItemIcon>();
					rewardItemIcon.GetRectTransform().anchoredPosition = Vector2.zero;
					rewardItemIcon.transform.SetParent(this._firstClearRewardItemIconParent, false);
					rewardItemIcon.Initialize(questMasterVO.reward_code, DROP_ITEM_ICON_SIZE, questMasterVO.isCleared, questMasterVO.reward_amount);
					rewardItemIcon.gameObject.AddComponent<MyButton>().onClick.AddListener(delegate ()
					{
						SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.DECIDE);
						DialogManager.OpenItemDetailDialog(questMasterVO.reward_code);
					});
				}
				else
				{
					this._simpleUnitIcon.gameObject.SetActive(true);
					this._simpleUnitIcon.Set(questMasterVO.reward_code);
					this._simpleUnitIcon.SetImageColor(questMasterVO.isCleared ? Color.gray : Color.white);
					this._simpleUnitIcon.gameObject.AddComponent<MyButton>().onClick.AddListener(delegate ()
					{
						SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.DECIDE);
						UnitInfoDialog unitInfoDialog = UnityEngine.Object.Instantiate<GameObject>(DialogManager.unitInfoDialogPrefab).GetComponent<UnitInfoDialog>();
						unitInfoDialog.Initialize(MasterVO.Instance.UnitMasterDic[questMasterVO.reward_code], true, null);
						DialogManager.Open(unitInfoDialog, true, false);
					});
				}
			}
			this.SetSallyBallon(questMasterVO.allowed_groups);

			// For this one quest code, the modal is set on a tutorial target while the
			// arena-button tutorial is still locked.
			if (!App.core.playerVO.IsUnlockTutorial(TutorialDatas.KIND.ONLINE_ARENA_BUTTON) && questMasterVO.code == "21801")
			{
				TutorialPlayer.instance.modal.Set(TutorialDatas.targetName[TutorialDatas.KIND.COST][0], null);
			}

			this._onCloseCallback = onCloseCallback;
			this._onUseSpeedTicket = onUseSpeedTicket;
			this.InitializeObjectsByQuestMasterVO();
			this.InitializeCommonObjects();
		}

		/// <summary>
		/// Tower mode leaves _questMasterVO unset, which later routes the battle button and
		/// auto-repeat to the tower path. The battle button's interactable state is not tied to AP
		/// here.
		/// </summary>
		public void Initialize(TowerVO towerVO, Action onCloseCallback)
		{
			this._towerVO = towerVO;
			this._onCloseCallback = onCloseCallback;
			this.InitializeObjectsByTowerStepMasterVO();
			TowerGroupMasterVO currentTowerGroupMaster = towerVO.masterVO.currentTowerGroupMaster;
			// A tower with no current group master passes null, which hides the whole limit
			// balloon.
			this.SetSallyBallon((currentTowerGroupMaster == null) ? null : currentTowerGroupMaster.groups);
			this.InitializeCommonObjects();
		}

		/// <summary>
		/// Lists scroll only with 6 or more icons: 5 enemies leave scrolling and both arrows off, 6
		/// turn them on, after which Update keeps the arrows matched to the scroll position.
		/// </summary>
		private void InitializeCommonObjects()
		{
			this._enemyListScrollRect.horizontal = (this._enemyListScrollRect.content.childCount >= 6);
			this._enemyLeftArrow.SetActive(this._enemyListScrollRect.horizontal);
			this._enemyRightArrow.SetActive(this._enemyListScrollRect.horizontal);
			this._dropItemListScrollRect.horizontal = (this._dropItemListScrollRect.content.childCount >= 6);
			this._dropItemLeftArrow.SetActive(this._dropItemListScrollRect.horizontal);
			this._dropItemRightArrow.SetActive(this._dropItemListScrollRect.horizontal);
		}

		private void InitializeObjectsByQuestMasterVO()
		{
			// The title joins the area name and quest name with a slash.
			this._titleText.text = this._questMasterVO.areaMaster.name + "/" + this.questName;
			this._requiredAPText.text = this.requiredAp.ToString();
			// Drops are built from enemy groups, enemies from the quest's own enemy unit list.
			this.CreateDropItemList(this._questMasterVO.enemyGroupMasters);
			this.CreateEnemyList(this._questMasterVO.enemyUnitMasters);
			this.UpdateBattleButtonStatus();
		}

		/// <summary>
		/// Sets the button once from current AP, then follows every AP change each frame until this
		/// screen is destroyed. Each call adds one more subscription.
		/// </summary>
		private void UpdateBattleButtonStatus()
		{
			this._battleButton.interactable = (this.requiredAp <= App.core.playerVO.ap);
			App.core.playerVO.ObserveEveryValueChanged((PlayerVO a) => a.ap, FrameCountType.Update, false).TakeUntilDestroy(this).Subscribe(delegate (int _)
			{
				this._battleButton.interactable = (this.requiredAp <= App.core.playerVO.ap);
			});
		}

		private void InitializeObjectsByTowerStepMasterVO()
		{
			TowerStepMasterVO currentTowerStepMasterVO = this._towerVO.currentTowerStepMasterVO;
			this._titleText.text = this._towerVO.masterVO.name + "：" + currentTowerStepMasterVO.position;
			this._requiredAPText.text = currentTowerStepMasterVO.required_ap.ToString();
			this.CreateDropItemList(currentTowerStepMasterVO.enemyGroupMasterVOs);
			// Enemies of all groups in the step are flattened into one list; Distinct removes only
			// repeats that are equal by the type's equality, so the same enemy listed in two
			// groups shows once.
			this.CreateEnemyList(currentTowerStepMasterVO.enemyGroupMasterVOs.SelectMany(a => a.enemyUnitMasterVOs).Distinct<EnemyUnitMasterVO>().ToList<EnemyUnitMasterVO>());
		}

		/// <summary>
		/// At 0 the left arrow hides and the right shows; at 0.5 both show; at 1 only the left
		/// shows. The 0.01 and 0.99 margins stop the arrows flickering at the ends.
		/// </summary>
		private void Update()
		{
			if (this._enemyListScrollRect.horizontal)
			{
				this._enemyLeftArrow.SetActive(this._enemyListScrollRect.normalizedPosition.x > 0.01f);
				this._enemyRightArrow.SetActive(this._enemyListScrollRect.normalizedPosition.x < 0.99f);
			}
			if (this._dropItemListScrollRect.horizontal)
			{
				this._dropItemLeftArrow.SetActive(this._dropItemListScrollRect.normalizedPosition.x > 0.01f);
				this._dropItemRightArrow.SetActive(this._dropItemListScrollRect.normalizedPosition.x < 0.99f);
			}
		}

		public void OnClickBattleButton()
		{
			// The party edit screen is created in both modes; only its initializer and the battle
			// callbacks differ.
			PartyEditScreen partyEditScreen = UnityEngine.Object.Instantiate<GameObject>(this._partyEditScreenPrefab).GetComponent<PartyEditScreen>();
			QuestMasterVO questMasterVO = this._questMasterVO;
			if (questMasterVO != null)
			{
				// Speed ticket and auto-repeat options are offered only for repeatable quests that
				// are already cleared; a null action leaves that option out of the party screen.
				Action<int, List<int>, List<int>> onStartRaidOnceWithNum = (questMasterVO.only_once || questMasterVO.kind == 1 || questMasterVO.kind == 7 || !questMasterVO.isCleared) ? null : new Action<int, List<int>, List<int>>(this.UseTicket);
				Action<int, List<int>, List<int>> onAutoRepeat = (questMasterVO.only_once || questMasterVO.kind == 1 || questMasterVO.kind == 7 || !questMasterVO.isCleared) ? null : new Action<int, List<int>, List<int>>(this.AutoRepeat);
				partyEditScreen.Initialize(this._questMasterVO.code, 0, this._questMasterVO.party_count_limit, delegate (List<int> unitIds, List<int> supportUnitIds)
				{
					// The quest is looked up again by code in the master dictionary rather than
					// reusing the stored object.
					QuestPlayer.Instance.PlayQuest(MasterVO.Instance.QuestMasterDic[this._questMasterVO.code], unitIds, supportUnitIds, null, false);
				}, onStartRaidOnceWithNum, onAutoRepeat, null);
			}
			else
			{
				// Tower steps always get auto-repeat and start with the current step's code.
				partyEditScreen.InitializeAsTower(this._towerVO, delegate (List<int> unitIds, List<int> supportUnitIds)
				{
					SoloBattleScene.LoadAsTower(this._towerVO.currentTowerStepMasterVO.code, 1, unitIds, supportUnitIds, 0, 0, this._towerVO);
				}, new Action<int, List<int>, List<int>>(this.AutoRepeat), null);
			}
			ScreenManager.Open(partyEditScreen, false, true, true);
		}

		public void OnClickDisableBattleButton()
		{
			ShortMessage.Show("APが足りません");
		}

		/// <summary>
		/// enemyUnitMaster is declared inside the loop, so each button's closure keeps its own
		/// enemy rather than the last one.
		/// </summary>
		private void CreateEnemyList(List<EnemyUnitMasterVO> enemyUnitMasters)
		{
			using (List<EnemyUnitMasterVO>.Enumerator enumerator = enemyUnitMasters.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					EnemyUnitMasterVO enemyUnitMaster = enumerator.Current;
					GameObject obj = UnityEngine.Object.Instantiate<GameObject>(this._enemyIconPrefab, this._enemyListScrollRect.content);
					EnemyIcon enemyIcon = obj.GetComponent<EnemyIcon>();
					// The count beside each icon comes from GetEnemyNum, which asks the quest or
					// tower depending on mode.
					enemyIcon.Set(enemyUnitMaster, this.GetEnemyNum(enemyUnitMaster.code));
					obj.gameObject.AddComponent<MyButton>().onClick.AddListener(delegate ()
					{
						SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.DECIDE);
						this.OnClickEnemyIcon(enemyUnitMaster);
					});
				}
			}
		}

		/// <summary>
		/// Money from all groups becomes a single gold icon, shown only when some group has nonzero
		/// money; groups with zero money add nothing.
		/// </summary>
		private void CreateDropItemList(List<EnemyGroupMasterVO> enemyGroupVOs)
		{
			List<int> moneys = enemyGroupVOs.Select(a => a.money).Where(a => a != 0).ToList<int>();
			ItemMasterVO itemMaster = MasterVO.Instance.item_masters.Find(a => a.kind == 6);
			DropItemIcon goldItemIcon = null;
			// The gold icon is created before any drop icon, so it starts first in the list until
			// the loop below moves it.
			if (moneys.Count != 0)
			{
				goldItemIcon = UnityEngine.Object.Instantiate<GameObject>(this._dropItemIconPrefab).GetComponent<DropItemIcon>();
				goldItemIcon.transform.SetParent(this._dropItemListScrollRect.content, false);
				goldItemIcon.GetRectTransform().anchoredPosition = Vector2.zero;
				goldItemIcon.Initialize(itemMaster.code, 1, 1000, this.DROP_ITEM_ICON_SIZE, false, false);
				goldItemIcon.gameObject.AddComponent<MyButton>().onClick.AddListener(delegate ()
				{
					SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.DECIDE);
					DialogManager.OpenItemDetailDialog(itemMaster.code);
				});
			}
			// Drops with drop_type 2 come first, then drop_type 3, then the rest. Distinct only
			// removes equal DropItem instances, so the distinctDrops check below also drops entries that
			// match on ratio, item code and type.
			List<DropItem> dropItems = enemyGroupVOs.SelectMany(a => a.currentDropItemMasters).OrderByDescending((DropItem a) => a.drop_type == 2).ThenByDescending((DropItem a) => a.drop_type == 3).Distinct<DropItem>().ToList<DropItem>();
			List<DropItem> distinctDrops = new List<DropItem>();
			foreach (DropItem dropItem in dropItems)
			{
				// Skips any drop whose ratio, item code and type match one already shown, even if
				// it is a different instance.
				if (distinctDrops.Find(a => a.drop_ratio == dropItem.drop_ratio && a.item_code == dropItem.item_code && a.drop_type == dropItem.drop_type) == null)
				{
					DropItemIcon dropItemIcon = UnityEngine.Object.Instantiate<GameObject>(this._dropItemIconPrefab).GetComponent<DropItemIcon>();
					dropItemIcon.transform.SetParent(this._dropItemListScrollRect.content, false);
					dropItemIcon.GetRectTransform().anchoredPosition = Vector2.zero;
					dropItemIcon.Initialize(dropItem, false, DROP_ITEM_ICON_SIZE);
					dropItemIcon.gameObject.AddComponent<MyButton>().onClick.AddListener(delegate ()
					{
						SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.DECIDE);
						DialogManager.OpenItemDetailDialog(dropItem.item_code);
					});
					distinctDrops.Add(dropItem);
					// Each time a type 2 or 3 drop is added, gold moves to the end. With sorted
					// drops A (type 2), B (type 3), C (other), the order becomes A, B, gold, C.
					if (goldItemIcon != null && (dropItem.drop_type == 2 || dropItem.drop_type == 3))
					{
						goldItemIcon.transform.SetAsLastSibling();
					}
				}
			}
			// The empty-list text uses the count after Distinct, not the filtered distinctDrops
			// list, together with the money list.
			this._nonItemTextGO.SetActive(dropItems.Count == 0 && moneys.Count == 0);
		}

		/// <summary>
		/// All flags are reset first so a second call never keeps an earlier group's flag. Null or
		/// empty groups leave the balloon hidden; otherwise the balloon shows and each listed group
		/// number from 1 to 4 turns on its flag. Other numbers show the balloon alone, and repeats
		/// are harmless.
		/// </summary>
		private void SetSallyBallon(List<int> groups)
		{
			this._sallyLimitBalloonGO.SetActive(false);
			this._satLimitGO.SetActive(false);
			this._belLimitGO.SetActive(false);
			this._samLimitGO.SetActive(false);
			this._azaLimitGO.SetActive(false);
			if (groups == null || groups.Count == 0)
			{
				return;
			}
			this._sallyLimitBalloonGO.SetActive(true);
			foreach (int num in groups)
			{
				switch (num)
				{
				case 1:
					this._samLimitGO.SetActive(true);
					break;
				case 2:
					this._belLimitGO.SetActive(true);
					break;
				case 3:
					this._azaLimitGO.SetActive(true);
					break;
				case 4:
					this._satLimitGO.SetActive(true);
					break;
				}
			}
		}

		private void UseTicket(int num, List<int> unitIds, List<int> supportUnitIds)
		{
			// The steps run in order once the server responds: close the party screen, play the
			// effect screen for the first party unit with a nonzero id, then on its end open the
			// result dialog.
			App.proxy.battleProxy.UseSpeedTicket(unitIds, supportUnitIds, this._questMasterVO.code, num, delegate (List<BattleRewardVO> battleRewards)
			{
				ScreenManager.Return();
				SpeedTicketEffectScreen speedTicketEffectScreen = UnityEngine.Object.Instantiate<GameObject>(this._battleSkipEffectScreenPrefab).GetComponent<SpeedTicketEffectScreen>();
				speedTicketEffectScreen.Initialize(App.core.unitVOs.Find((UnitVO a) => a.id == unitIds.FirstOrDefault((int id) => id != 0)).unitMaster.code, delegate
				{
					SpeedTicketResultDialog speedTicketResultDialog = UnityEngine.Object.Instantiate<GameObject>(this._battleSkipDialogPrefab).GetComponent<SpeedTicketResultDialog>();
					speedTicketResultDialog.Iniailize(battleRewards, delegate
					{
						// After the result dialog closes, the AP check is re-armed and the owner's
						// ticket callback runs.
						this.UpdateBattleButtonStatus();
						Action onUseSpeedTicket = this._onUseSpeedTicket;
						if (onUseSpeedTicket != null)
						{
							onUseSpeedTicket();
						}
					});
					DialogManager.Open(speedTicketResultDialog, true, false);
				});
				ScreenManager.Open(speedTicketEffectScreen, false, true, true);
			});
		}

		/// <summary>
		/// The mode is picked by _towerVO, and num is passed through to the battle scene load.
		/// </summary>
		private void AutoRepeat(int num, List<int> unitIds, List<int> supportUnitIds)
		{
			if (this._towerVO == null)
			{
				SoloBattleScene.Load(this._questMasterVO.code, 0, unitIds, supportUnitIds, num, 0);
				return;
			}
			SoloBattleScene.LoadAsTower(this._towerVO.currentTowerStepMasterVO.code, 1, unitIds, supportUnitIds, num, 0, this._towerVO);
		}

		/// <summary>
		/// Quest mode wins if both are set; with neither set the count is 0.
		/// </summary>
		private int GetEnemyNum(string enemyCode)
		{
			if (this._questMasterVO != null)
			{
				return this._questMasterVO.GetEnemyNum(enemyCode);
			}
			if (this._towerVO != null)
			{
				return this._towerVO.GetEnemyNum(enemyCode);
			}
			return 0;
		}

		public void OnClickDisableSkipButton()
		{
			ShortMessage.Show("初回クリアすることで開放されます");
		}

		/// <summary>
		/// Asks for confirmation before replaying the cleared story; with no story codes it only
		/// shows a short message.
		/// </summary>
		public void OnClickPlayStoryButton()
		{
			if (_questMasterVO.before_story_code != 0 || _questMasterVO.after_story_code != 0)
			{
				var dialog = YesNoDialog.Build("確認", "ストーリーを再生しますか？",
						() => { App.proxy.storyProxy.PlayClearedStory(_questMasterVO); },
						null, "決定", "戻る");
				DialogManager.Open(dialog, true, false);
			}
			else
			{
				ShortMessage.Show("ストーリーが存在しません。");
			}
		}

		/// <summary>
		/// Opens a fresh enemy info dialog for the tapped enemy each time.
		/// </summary>
		public void OnClickEnemyIcon(EnemyUnitMasterVO enemyUnitMaster)
		{
			EnemyInfoDialog enemyInfoDialog = UnityEngine.Object.Instantiate<GameObject>(DialogManager.enemyInfoDialogPrefab).GetComponent<EnemyInfoDialog>();
			enemyInfoDialog.Initialize(enemyUnitMaster);
			DialogManager.Open(enemyInfoDialog, true, false);
		}
	}
}
