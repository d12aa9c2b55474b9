/*
 * A world-map marker for one area that shows indicator icons for it and sends taps to the right
 * callback. Initialize stores the area and callbacks. It collects the area's quests and their
 * distinct enemy units, shows how many of those quests are still open, and then refreshes the
 * icons. UpdateDispIcon relies on that enemy list, so Initialize must run first. The list is
 * matched against the player's bounties, and the same method also sets the sub-story portraits,
 * the tower mention and the event icon. OnClick reads the reward icon's active state, so whatever
 * UpdateRewardIcon last set decides which callback a tap fires.
 */
using System;
using System.Collections.Generic;
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.WorldStory;
using Scenes.Shared.Icon;
using UnityEngine;
using Jalriren.Core;
using UnityEngine.UI;
using UniLinq;

namespace Scenes.World
{
	public class WorldAreaSymbol : WorldStoryAreaSymbol
	{
		/// <summary>
		/// Its parent object is the badge, which is shown only when the count of open, uncleared
		/// quests is above zero.
		/// </summary>
		[SerializeField] private Text _notClearNumText;
		[SerializeField] private GameObject _rewardIconGO;
		[SerializeField] private GameObject _eventIconGO;
		[SerializeField] private GameObject _normalBountyIconGO;
		[SerializeField] private GameObject _raidBountyIconGO;
		[SerializeField] private GameObject _subStory1GO;
		[SerializeField] private GameObject _subStory2GO;
		[SerializeField] private GameObject _iconsParentGO;
		/// <summary>
		/// This field may be null. Initialize also nulls it for any area whose kind is not 2, which
		/// turns off the tower block in UpdateDispIcon.
		/// </summary>
		[Header("↓NULL OK")]
		[SerializeField] private GameObject _towerMentionGO;

		private List<QuestMasterVO> _questMasterVOs;
		/// <summary>
		/// Holds the distinct enemy units of the area's quests. UpdateDispIcon compares their codes
		/// with each bounty's kind data.
		/// </summary>
		private List<EnemyUnitMasterVO> _enemyUnitMasterVOs = new List<EnemyUnitMasterVO>();
		private AreaVO _areaVO;
		private Action _onClick;
		private Action<string> _onClickWhenReward;

		public AreaMasterVO areaMasterVO => _areaVO.master;

		public void Initialize(AreaVO areaVO, Action onClick, Action<string> onClickWhenReward)
		{
			Initialize(areaVO.master);
			_onClick = onClick;
			_onClickWhenReward = onClickWhenReward;
			_areaVO = areaVO;
			if (areaVO.master.kind != 2) _towerMentionGO = null;
			if (areaVO.area_code == "area18")
			{
				gameObject.tag = "Tutorial";
			}
			// Quests of kind 1 or target_kind 2 are left out of both the badge count and the enemy
			// list.
			_questMasterVOs = MasterVO.Instance.quest_masters.FindAll(a => (a.area_code == _areaVO.area_code) && (a.kind != 1) && (a.target_kind != 2));
			_enemyUnitMasterVOs = _questMasterVOs.SelectMany(a => a.enemyUnitMasters).Distinct().ToList();
			// A quest counts only when all five checks pass. For example, four such quests with
			// one already cleared give a badge of 3.
			int num = _questMasterVOs.Count(a => {
				return a.isDispInWorldQuestList && a.isCleardRequredQuest && !a.isCleared && a.ableToEnterWeekly && a.IsAvailable();
			});
			if (num > 0)
			{
				_notClearNumText.text = num.ToString();
				_notClearNumText.transform.parent.gameObject.SetActive(true);
			}
			else
			{
				_notClearNumText.transform.parent.gameObject.SetActive(false);
			}

			// ここから下は専用物
			UpdateRewardIcon();

			UpdateDispIcon();
		}

		public void UpdateRewardIcon()
		{
			_rewardIconGO.SetActive(_areaVO.CanReceiveReward());
		}

		public void UpdateDispIcon()
		{
			// Only bounties with status 1 are used. Category 1 drives the normal icon and category
			// 2 the raid icon, and each icon shows if any such bounty lists a kind code equal to
			// any enemy unit code in this area.
			var normalBountyList = App.core.playerVO.displayable_bounties.Where(a => a.status == 1 && a.master.category == 1).ToList();
			bool normalBountyExsist = normalBountyList.Exists(_ => _enemyUnitMasterVOs.Any(enemyUnit => _.master.bountyKindDatas.Exists(kindData => kindData.code == enemyUnit.code)));
			_normalBountyIconGO.SetActive(normalBountyExsist);
			var raidBounty = App.core.playerVO.displayable_bounties.Where(a => a.status == 1 && a.master.category == 2).ToList();
			bool raidBountyExist = raidBounty.Exists(_ => _enemyUnitMasterVOs.Any(enemyUnit => _.master.bountyKindDatas.Exists(kindData => kindData.code == enemyUnit.code)));
			_raidBountyIconGO.SetActive(raidBountyExist);
			// Takes the kind 4 quests the player can enter in this area and reduces them to
			// distinct unit codes. Only the first two codes get portraits.
			var subStoryUnitCodes =
				MasterVO.Instance.quest_masters.Where(a =>
					a.area_code == _areaVO.area_code && a.kind == 4 && a.ableToEnter).Select(a => a.unit_code).Distinct().ToList();
			if (subStoryUnitCodes.Count >= 2)
			{
				_subStory1GO.SetActive(true);
				_subStory1GO.GetComponent<SimpleUnitIcon>().Set(subStoryUnitCodes[0].ToString());
				_subStory2GO.SetActive(true);
				_subStory2GO.GetComponent<SimpleUnitIcon>().Set(subStoryUnitCodes[1].ToString());
			}
			else if (subStoryUnitCodes.Count == 1)
			{
				_subStory1GO.SetActive(true);
				_subStory1GO.GetComponent<SimpleUnitIcon>().Set(subStoryUnitCodes[0].ToString());
			}
			else
			{
				_subStory1GO.SetActive(false);
				_subStory2GO.SetActive(false);
			}
			if(_towerMentionGO != null)
			{
				var towerMasterVO = _areaVO.master.towerMasterVOs.FirstOrDefault(a => a.IsAvailable());
				bool towerRedDot = App.core.playerVO.towers.Any(a => a.chests.Any(__ => __.CanReceive()));
				
				// The ?: applies to the whole && expression. With an available tower, either
				// branch of the condition makes the mention true. With no available tower, or when
				// neither branch holds, the result falls back to whether any tower of the player
				// has a chest it can receive.
				_towerMentionGO.SetActive(
					towerMasterVO != null &&
					(
						(App.core.playerVO.rank >= App.core.gameInfoVO.tower_useable_rank && !App.core.playerVO.IsUnlockTutorial(22))       ||   // タワー解放済み
						(App.core.playerVO.IsUnlockTutorial(22) && App.core.playerVO.towers.Find(a => a.tower_code == towerMasterVO.code) == null)  // チュートリアル未完で開催中のタワーに挑戦していない
					) ? true : towerRedDot);
			}
			// Only areas of kind 3 show the event icon.
			_eventIconGO.SetActive(_areaVO.master.kind == 3);
		}

		public void OnClick()
		{
			// The reward check comes before the period check, so an area outside its period that
			// still has a reward to collect fires the reward callback with its area code.
			if (_rewardIconGO.activeSelf)
			{
				_onClickWhenReward?.Invoke(_areaVO.area_code);
			}
			else if (!_areaVO.master.isOpen)
			{
				ShortMessage.Show("開催期間外のエリアです");
			}
			else
			{
				_onClick?.Invoke();
			}
		}

		public void SetDispIcons(bool isDisp)
		{
			_iconsParentGO.SetActive(isDisp);
		}

		/// <summary>
		/// Returns the event icon alone when it is active; otherwise the active bounty icons in
		/// normal-then-raid order. The list is empty when none are active.
		/// </summary>
		public List<GameObject> GetMentionIconGOList()
		{
			var iconList = new List<GameObject>();
			if (_eventIconGO.activeSelf)
			{
				iconList.Add(_eventIconGO);
			}
			else
			{
				if (_normalBountyIconGO.activeSelf)
				{
					iconList.Add(_normalBountyIconGO);
				}
				if (_raidBountyIconGO.activeSelf)
				{
					iconList.Add(_raidBountyIconGO);
				}
			}
			return iconList;
		}
	}
}
