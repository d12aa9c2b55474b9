/*
 * Fills one row of the world quest list from a quest master record and the player's matching quest
 * record, and decides what a tap on the row does. UpdateContent sets the shared visuals, then
 * SetAsSolo, SetAsDelivery or SetAsRaid, chosen by target kind, finishes the badges and cost.
 * OnClick reads back the active state of the lock icon and the cleared cover, so these objects
 * also hold the row's lock and cleared state. After ReleaseLockIcon hides the lock with an
 * animation, taps can reach the stored callback.
 */
using System;
using UnityEngine;
using Scenes.Shared.Icon;
using Jalriren.Sound;
using Jalriren.VO;
using Jalriren.SceneController;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.Util;

namespace Scenes.World
{
	/// <summary>
	/// Carries the quest master and the tap callback handed to UpdateContent for one row.
	/// </summary>
	public class WorldQuestListItemData
	{
		public QuestMasterVO _questMaster;
		public Action _onClickAction;

		public WorldQuestListItemData(QuestMasterVO questMaster, Action onClickAction)
		{
			_questMaster = questMaster;
			_onClickAction = onClickAction;
		}
	}

	public class WorldQuestListItem : TableViewCell<WorldQuestListItemData>
	{
		[SerializeField]
		private Sprite _freeQuestBgSprite;
		[SerializeField]
		private Sprite _challangeQuestBgSprite;
		[SerializeField]
		private Sprite _deliveryQuestBgSprite;
		[SerializeField]
		private Sprite _raidQuestBgSprite;
		[SerializeField]
		private Sprite _subQuestBgSprite;
		
		[SerializeField]
		private Image _questBgImage;
		[SerializeField]
		private Text _titleText;
		[SerializeField]
		private RewardItemIcon _questRewardIcon;
		[SerializeField]
		private SimpleUnitIcon _simpleUnitIcon;
		[SerializeField]
		private GameObject _unitRewardCheckGO;
		[SerializeField]
		private ItemIcon _requiredCostIcon;
		[SerializeField]
		private Text _requiredCostNumText;
		[SerializeField]
		private Text _requiredRankNumText;
		[SerializeField]
		private GameObject _soloTargetGO;
		[SerializeField]
		private GameObject _raidTargetGO;
		[SerializeField]
		private GameObject _missionListGO;
		[SerializeField]
		private GameObject _missonCheckOneGO;
		[SerializeField]
		private GameObject _missonCheckTwoGO;
		[SerializeField]
		private GameObject _missonCheckThreeGO;
		[SerializeField]
		private GameObject _completeGO;
		[SerializeField]
		private GameObject _onceGO;
		[SerializeField]
		private Text _dailyCountText;
		[SerializeField]
		private GameObject _onceClearedDisableCover;
		[SerializeField]
		private GameObject _storyGO;
		[SerializeField]
		private GameObject _lockIcon;
		[SerializeField]
		private Animator _releaseLockAnim;
		[SerializeField]
		private GameObject _nextIconGO;
		[SerializeField]
		private SEData _lockBreakSE;

		/// <summary>
		/// The player's progress record for the quest. It is null when the player has none, which
		/// the reward and mission display read as not received and no missions done.
		/// </summary>
		private QuestVO _quest;
		private QuestMasterVO _questMaster;
		private Action _onClick;

		private const float COST_ICON_SIZE = 41;
		private const float REWARD_ICON_SIZE = 87;

		public QuestMasterVO questMaster
		{
			get
			{
				return _questMaster;
			}
		}

		public override void UpdateContent(WorldQuestListItemData data)
		{
			_questMaster = data._questMaster;
			_onClick = data._onClickAction;
			_quest = App.core.playerVO.quests.Find((a) => a.quest_code == questMaster.code);

			// One specific quest code gets the Tutorial tag; other codes leave the tag untouched.
			if (questMaster.code == "21801")
			{
				gameObject.tag = "Tutorial";
			}

			_titleText.text = questMaster.name;
			_requiredRankNumText.text = questMaster.recommended_rank.ToString();
			SetRewardIcon();
			// The daily counter block shows only for quests with a positive daily limit.
			_dailyCountText.transform.parent.gameObject.SetActive((_questMaster.daily_count_limit > 0));
			_dailyCountText.text = _questMaster.RestDailyCountText();
			// The once-only badge is shown until the quest is cleared.
			_onceGO.SetActive(questMaster.only_once && !questMaster.isCleared);
			_storyGO.SetActive(questMaster.after_story_code != 0 || questMaster.before_story_code != 0);
			// The cover marks the row as unplayable: a cleared once-only quest, or no daily tries
			// left. OnClick checks this cover to show a message instead of calling the callback.
			_onceClearedDisableCover.SetActive((questMaster.isCleared && questMaster.only_once) || !(_questMaster.RestDailyCount() > 0));
			_lockIcon.SetActive(!questMaster.isCleardRequredQuest);

			// Target kinds outside these three leave the target, mission, complete and next
			// objects as they were last set.
			switch ((QuestMasterVO.TARGET_KIND)questMaster.target_kind)
			{
				case QuestMasterVO.TARGET_KIND.SOLO:
					SetAsSolo();
					break;

				case QuestMasterVO.TARGET_KIND.DELIVERY:
					SetAsDelivery();
					break;

				case QuestMasterVO.TARGET_KIND.RAID:
					SetAsRaid();
					break;
			}
		}


		private void SetRewardIcon()
		{
			// The quest counts as cleared only once its reward was received; this greys the unit
			// icon or marks the item icon.
			var questCleared = _quest != null && _quest.is_received_reward;

			if (_questMaster.reward_kind == (int)QuestMasterVO.REWARD_KIND.ITEM)
			{
				_questRewardIcon.Initialize(questMaster.reward_code, REWARD_ICON_SIZE, questCleared , questMaster.reward_amount);
                

                _questRewardIcon.transform.parent.gameObject.SetActive(true);
				_simpleUnitIcon.gameObject.SetActive(false);
			}
			else
			{
				// units
				_simpleUnitIcon.Set(questMaster.reward_code);
                

                _questRewardIcon.transform.parent.gameObject.SetActive(false);
				_simpleUnitIcon.gameObject.SetActive(true);
				_simpleUnitIcon.SetImageColor(!questCleared ? Color.white : Color.gray);
				_unitRewardCheckGO.SetActive(questCleared);
			}
		}

		private void SetAsSolo()
		{
			// Solo cost shows the AP item icon, found as the first item master of AP kind, next to
			// the quest's required AP.
			_requiredCostIcon.Initialize(
                MasterVO.Instance.item_masters.Find((a) => a.kind == (int)ItemMasterVO.ITEM_KIND.AP).code,
                COST_ICON_SIZE);
			_requiredCostNumText.text = _questMaster.required_ap.ToString();
			_soloTargetGO.SetActive(
				_questMaster.enemyUnitMasters.Exists((a) => App.core.playerVO.IsBountyTargetEnemy(a, BountyMasterVO.CATEGORY.ENEMY))
			);
			_raidTargetGO.SetActive(false);

			// The quest is a challenge quest when its first mission code is a known mission. Three
			// check marks then show which missions are done, or a complete badge replaces them
			// once all are done.
			if (MasterVO.Instance.MissionMasterDic.ContainsKey(_questMaster.first_mission_code))
			{
				_questBgImage.sprite = _challangeQuestBgSprite;
				if (_quest == null)
				{
					_completeGO.SetActive(false);
					_missionListGO.SetActive(true);
					_missonCheckOneGO.SetActive(false);
					_missonCheckTwoGO.SetActive(false);
					_missonCheckThreeGO.SetActive(false);
				}
				else if (_quest.IsFinishedAllMission())
				{
					_completeGO.SetActive(true);
					_missionListGO.SetActive(false);
				}
				else
				{
					_completeGO.SetActive(false);
					_missionListGO.SetActive(true);
					_missonCheckOneGO.SetActive(_quest.is_finished_first_mission);
					_missonCheckTwoGO.SetActive(_quest.is_finished_second_mission);
					_missonCheckThreeGO.SetActive(_quest.is_finished_third_mission);
				}
				_nextIconGO.SetActive(false);
			}
			else
			{
				// Sub quests show the next icon while enterable and not yet cleared; other
				// non-challenge quests never show it.
				if (_questMaster.kind == (int)QuestMasterVO.KIND.SUB)
				{
					_questBgImage.sprite = _subQuestBgSprite;
					_nextIconGO.SetActive(_questMaster.ableToEnter && !_questMaster.isCleared);
				}
				else
				{
					_questBgImage.sprite = _freeQuestBgSprite;
					_nextIconGO.SetActive(false);
				}
				_completeGO.SetActive(false);
				_missionListGO.SetActive(false);
			}
		}

		private void SetAsDelivery()
		{
			_questBgImage.sprite = _deliveryQuestBgSprite;
			_completeGO.SetActive(false);
			_soloTargetGO.SetActive(false);
			_raidTargetGO.SetActive(false);
			_missionListGO.SetActive(false);
			if (_questMaster.kind == (int)QuestMasterVO.KIND.SUB)
			{
				_nextIconGO.SetActive(_questMaster.ableToEnter && !_questMaster.isCleared);
			}
			else
			{
				_nextIconGO.SetActive(false);
			}
		}

		private void SetAsRaid()
		{
			_questBgImage.sprite = _raidQuestBgSprite;
			// The first target code is parsed as the raid code, whose master names the item and
			// amount needed to enter.
			var raidMaster = MasterVO.Instance.RaidMasterDic[int.Parse(_questMaster.target_codes[0])];
			var itemMaster = MasterVO.Instance.ItemMasterDic[raidMaster.required_item_code];

            _requiredCostIcon.Initialize(itemMaster.code, COST_ICON_SIZE);
            // Cost text reads owned/required. When the player is short, the owned count is wrapped
            // in a colour tag, so 3 owned of 5 gives a coloured 3 followed by /5.
            if (itemMaster.have_num >= raidMaster.required_item_num)
            {
                _requiredCostNumText.text = itemMaster.have_num + "/" + raidMaster.required_item_num;
            }
            else
            {
                _requiredCostNumText.text = "<color=#7A8BFFFF>" + itemMaster.have_num + "</color>/" + raidMaster.required_item_num;
            }
			_raidTargetGO.SetActive(
				_questMaster.enemyUnitMasters.Exists((a) => App.core.playerVO.IsBountyTargetEnemy(a, BountyMasterVO.CATEGORY.RAID))
			);
			_soloTargetGO.SetActive(false);
			_completeGO.SetActive(false);
			_missionListGO.SetActive(false);
			_nextIconGO.SetActive(false);
		}

		/// <summary>
		/// Handle of the pending animation shutdown, kept so OnDestroy can dispose it.
		/// </summary>
		IDisposable _waitOp;

		public void ReleaseLockIcon()
		{
			_lockIcon.gameObject.SetActive(false);
			_releaseLockAnim.gameObject.SetActive(true);
			SoundManager.Instance.PlaySE(_lockBreakSE);

			// Restarts LockBreak from its first frame; after 1.1 seconds the animator is disabled
			// and its object hidden.
			_releaseLockAnim.Play("LockBreak", -1, 0f, string.Empty);

			_waitOp = Utils.DelayCall(1.1f, () =>
			{
				_releaseLockAnim.enabled = false;
				_releaseLockAnim.gameObject.SetActive(false);
			});
		}

		public void OnClick()
		{
			// The lock check comes first. While locked, a dialog lists each required quest as area
			// name / quest name on its own line.
			if (_lockIcon.gameObject.activeSelf)
			{
				string message = "以下のクエストをクリア後に解放されます。\n\n";
				_questMaster.required_quest_codes.ForEach((a) =>
				{
					message += "・" + MasterVO.Instance.QuestMasterDic[a].areaMaster.name + "/" + MasterVO.Instance.QuestMasterDic[a].name + "\n";
				});
				var dialog = ConfirmDialog.Build("確認", message);
				DialogManager.Open(dialog, true);
				return;
			}

			if (_onceClearedDisableCover.activeSelf)
			{
				// The daily limit check comes before the story check, so an exhausted quest with a
				// story shows the limit message rather than offering a replay.
				if (_questMaster.RestDailyCount() <= 0)
				{
					ShortMessage.Show("本日はもう挑戦できません");
				}
				else if (_questMaster.before_story_code != 0 || _questMaster.after_story_code != 0)
				{
					// A story replay is offered only for a finished quest with a story before or
					// after it.
					var dialog = YesNoDialog.Build(_questMaster.areaMaster.name + "/" + _questMaster.name, "このクエストは完了しました。\nストーリーを再生しますか？", () =>
					{
						App.proxy.storyProxy.PlayClearedStory(_questMaster);
					});
					DialogManager.Open(dialog, true);
				}
				else
				{
					ShortMessage.Show("このクエストは完了しました。");
				}
				return;
			}
			// Only an unlocked, uncovered row reaches the callback from its data.
			if (_onClick != null)
			{
				_onClick();
			}
		}

		void OnDestroy()
		{
			// Each ReleaseLockIcon call overwrites _waitOp, so only the most recent handle is
			// disposed here.
			if (_waitOp != null)
			{
				_waitOp.Dispose();
				_waitOp = null;
			}
		}

		#region IconDialog

		public void OnClickItemIcon()
		{
			// Item and unit icon taps both open an info dialog built from a fresh prefab instance
			// for the quest's reward code.
			ItemInfoDialog dialog = Instantiate(DialogManager.itemInfoDialogPrefab).GetComponent<ItemInfoDialog>();
            dialog.Initialize(_questMaster.reward_code);
			DialogManager.Open(dialog);
		}

		public void OnClickUnitIcon()
		{
			UnitMasterVO unitMasterVO = MasterVO.Instance.UnitMasterDic[_questMaster.reward_code];
			UnitInfoDialog dialog = Instantiate(DialogManager.unitInfoDialogPrefab).GetComponent<UnitInfoDialog>();
			dialog.Initialize(unitMasterVO, true);
			DialogManager.Open(dialog);
		}

		#endregion IconDialog
	}
}
