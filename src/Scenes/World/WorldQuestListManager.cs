/*
 * Shows the quest list panel for one world-map area, switching between a free-quest list and up to
 * two sub-story views, one for each sub-story unit. Initialize must run before Open: it stores the
 * callbacks that the list items, the area reward panel and the close button later invoke. Open
 * reads the area's master data, sets up the toggles, builds the selected list and then slides the
 * panels in. The toggle listeners, the area record and the cached map transform are shared state
 * that Clear and StartFadeOut undo on close. Update refreshes the return button and the area's
 * remaining-time text every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared;
using Scenes.Shared.Icon;

namespace Scenes.World
{
	public class WorldQuestListManager : MonoBehaviour
	{
		[SerializeField] private AreaReward _areaReward;
		[SerializeField] private RectTransform _questListRT;
		[SerializeField] private RectTransform _mapRT;
		[SerializeField] private GameObject _questListItemPrefab;

		[SerializeField] private Toggle _freeToggle;
		[SerializeField] private Toggle _subToggle1;
		[SerializeField] private Toggle _subToggle2;
		[SerializeField] private GameObject _subToggleClearIcon1GO;
		[SerializeField] private GameObject _subToggleClearIcon2GO;

		[SerializeField] private GameObject _toggleParent;

		[SerializeField] private WorldQuestScrollView _questView;
		private AreaMasterVO _areaMasters;

		[SerializeField] private Text _eventTimeText;

		[SerializeField] private GameObject _freeQuestListParent;
		[SerializeField] private GameObject _subStoryParent;
		[SerializeField] private WorldSubStoryManager _worldSubStory;

		[SerializeField] private GameObject _returnButton;

		/// <summary>
		/// Rebuilt from scratch by CreateFreeStoryList and emptied by Clear; it is the data source
		/// handed to the scroll view.
		/// </summary>
		private List<WorldQuestListItemData> _worldQuestListItems = new List<WorldQuestListItemData>();

		private Action _onCloseCallback;
		private Action<string, bool> _openQuestInfoAction;
		private Action<string> _onClickAreaReward;

		private GoTweenFlow _currentTweenFlow;
		/// <summary>
		/// Map-space point where the selected area should end up; the map is offset by this minus
		/// the area position.
		/// </summary>
		private Vector2 focusPos = new Vector2(-278, 0);

		private const float QUEST_REWARD_POS_X = 91f;
		private const float MAP_SCALE_IN_QUEST_LIST = 1f;

		private Vector3 _mapSizeCache;
		private Vector3 _mapPositionCache;
		/// <summary>
		/// One-shot flag: only the first list built after Initialize sees it, because both list
		/// builders reset it to false.
		/// </summary>
		private bool _isWin;

		public void Initialize (Action<string, bool> openQuestInfoAction, Action onCloseCallback, Action<string> receiveAreaReward, bool isWin)
		{
			_isWin = isWin;

			_onCloseCallback = onCloseCallback;
			_openQuestInfoAction = openQuestInfoAction;
			_onClickAreaReward = receiveAreaReward;
			_areaReward.Initialize (OnClickRewardReceiveButton);

			_returnButton.SetActive(true);
		}

		public void Open (string area_code, bool quickFadeIn, int unitCode)
		{
			_areaMasters = MasterVO.Instance.AreaMasterDic [area_code];

			_subToggleClearIcon1GO.SetActive(false);

			// The time label's parent is shown only for areas with an end time; Update fills in
			// the text.
			_eventTimeText.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(_areaMasters.end_at));

			_toggleParent.gameObject.SetActive(false);

			// Distinct unit codes of sub-story quests (kind 4, per the check in
			// OnClearDeliveryQuest) that can be entered or are cleared, in first-seen order; at
			// most the first two get a toggle.
			var subStoryKeyUnitCodes = _areaMasters.questMasterVOs.Where(a => a.kind == 4 && (a.ableToEnter || a.isCleared)).Select(a => a.unit_code).Distinct().ToList();
			if(subStoryKeyUnitCodes.Count != 0)
			{

				int subStoryUnitCode1 = subStoryKeyUnitCodes[0];
				int subStoryUnitCode2 = -1;
				if(subStoryKeyUnitCodes.Count >= 2)
				{
					subStoryUnitCode2 = subStoryKeyUnitCodes[1];
				}

				// The clear icon shows only when no kind-4 quest of this unit is uncleared.
				_subToggleClearIcon1GO.SetActive(_areaMasters.questMasterVOs.Count(a => a.kind == 4 && a.unit_code == subStoryUnitCode1 && !a.isCleared) == 0);
				_subToggle1.GetComponent<SimpleUnitIcon>().Set(subStoryUnitCode1.ToString());
				_subToggle1.isOn = unitCode == subStoryUnitCode1;

				if (subStoryUnitCode2 != -1)
				{
					_subToggleClearIcon2GO.SetActive(_areaMasters.questMasterVOs.Count(a => a.kind == 4 && a.unit_code == subStoryUnitCode2 && !a.isCleared) == 0);
					_subToggle2.gameObject.SetActive(_areaMasters.questMasterVOs.Count(a => a.kind == 4 && a.unit_code == subStoryUnitCode2 && (a.ableToEnter || a.isCleared)) != 0);
					_subToggle2.GetComponent<SimpleUnitIcon>().Set(subStoryUnitCode2.ToString());
					_subToggle2.isOn = unitCode == subStoryUnitCode2;

				}
				else
				{
					_subToggle2.gameObject.SetActive(false);
				}

				// isOn is set before SetToggleChangeCallBack adds listeners, so these assignments
				// do not rebuild the list; the explicit OnChangeOnToggle call below builds it
				// once. For example, unitCode 0 selects the free list, and a unitCode matching the
				// first sub-story unit selects index 1.
				_freeToggle.isOn = (unitCode == 0);
				if(unitCode == subStoryUnitCode1)
				{
					OnChangeOnToggle(1);	
				}
				else if(unitCode == subStoryUnitCode2)
				{
					OnChangeOnToggle(2);	
				}
				else
				{
					OnChangeOnToggle(0);	
				}

				// The toggle group is revealed one frame later, after the toggle states and list
				// have been set.
				Utils.NextFrameCall(() => {
					_toggleParent.gameObject.SetActive(true);
				});
			}
			else
			{
				OnChangeOnToggle(0);	
			}

			SetToggleChangeCallBack();

			UpdateAreaReward ();

			// The map's transform is cached before any fade-in moves it, so StartFadeOut can tween
			// back to it.
			_mapPositionCache = _mapRT.localPosition;
			_mapSizeCache = _mapRT.localScale;

			// While tutorial 9 is still locked, the panels snap into place, and QuickFadeIn also
			// shows the tutorial modal.
			if(quickFadeIn || !App.core.playerVO.IsUnlockTutorial(9))
				QuickFadeIn();
			else
				StartFadeIn ();
		}

		/// <summary>
		/// Adds a fresh set of listeners on each Open; Clear removes them all, so they are not
		/// stacked across opens. Only a toggle turning on rebuilds the list.
		/// </summary>
		void SetToggleChangeCallBack()
		{
			_freeToggle.onValueChanged.AddListener(delegate(bool isOn) {
				if(isOn)
				{
					OnChangeOnToggle(0);
				}

			});

			_subToggle1.onValueChanged.AddListener(delegate(bool isOn) {
				if(isOn)
				{
					OnChangeOnToggle(1);
				}
			});

			_subToggle2.onValueChanged.AddListener(delegate(bool isOn) {
				if(isOn)
				{
					OnChangeOnToggle(2);
				}
			});
		}

		void ClearToggleChangeCallBack()
		{
			_freeToggle.onValueChanged.RemoveAllListeners();
			_subToggle1.onValueChanged.RemoveAllListeners();
			_subToggle2.onValueChanged.RemoveAllListeners();
		}

		public void UpdateAreaReward ()
		{
			if (_areaMasters == null)
				return;
			_areaReward.SetData (_areaMasters);
		}

		/// <summary>
		/// Index 0 is the free-quest list; 1 or 2 selects the matching sub-story unit of the area.
		/// </summary>
		public void CreateQuestList(int index)
		{
			if(index == 0)
			{
				_freeQuestListParent.SetActive(true);
				_subStoryParent.SetActive(false);

				CreateFreeStoryList();
			}
			else
			{
				_freeQuestListParent.SetActive(false);
				_subStoryParent.SetActive(true);

				CreateSubStoryList(index);
			}
		}

		private void OnChangeOnToggle (int index)
		{
			CreateQuestList(index);
		}

		void CreateFreeStoryList ()
		{
			_worldQuestListItems.Clear ();

			// Keeps quests of this area that are shown in the world list, have their required
			// quests cleared and can be entered this week, then drops those not available at the
			// current time.
			var questMasters = MasterVO.Instance.quest_masters.FindAll (a => a.area_code.Equals (_areaMasters.code) && a.isDispInWorldQuestList && a.isCleardRequredQuest && a.ableToEnterWeekly);

			var now = App.Now;
			questMasters = questMasters.FindAll (a => a.IsAvailable (now));

			// Enterable quests are sorted ahead of locked ones, and each item opens quest info
			// with false.
			questMasters.OrderByDescending(aa => aa.ableToEnter).ForEach( questMasterVO =>{
				var itemData = new WorldQuestListItemData (questMasterVO, () => {
					_openQuestInfoAction.Invoke (questMasterVO.code, false);
				});
				_worldQuestListItems.Add (itemData);
			});


			_questView.Initialize (_worldQuestListItems, true);

			_isWin = false;
		}

		void CreateSubStoryList(int index)
		{

			// The sub-story unit code for this index is turned into a string and used to look up
			// that unit's current chapter.
			ChapterMasterVO chapterMaster = ChapterMasterVO.GetCurrentChapter(999, false, _areaMasters.GetSubStoryUnitCode (index).ToString ());
			_worldSubStory.Initialize(chapterMaster, _openQuestInfoAction, _isWin);

			_isWin = false;
		}

		public void OnClearDeliveryQuest(string deliveryQuestCode)
		{
			var deliveryQuestMaster = MasterVO.Instance.QuestMasterDic[deliveryQuestCode];

			//サブストーリーのクリア時
			if(deliveryQuestMaster.kind == 4)
			{
				_worldSubStory.UpdateTowerList();
			}
			else
			{
				CanvasModal.Instance.Show(null);

				// Scans the on-screen list for enterable, uncleared quests that required the
				// delivered quest, and drops their lock icons.
				var items = _questView.itemList.FindAll(a => a.questMaster.ableToEnter && !a.questMaster.isCleared && a.questMaster.required_quest_codes.Contains(deliveryQuestCode));
				items.ForEach(a => a.ReleaseLockIcon());

				//次のクエストが表示されるものがあったら
				if(items.Count > 0)
				{
					// When something was unlocked, the rebuild and the modal hide wait 1.1
					// seconds. Only a sub-story toggle that is on triggers a rebuild; with the
					// free list showing, just the modal is hidden.
					Utils.DelayCall(1.1f, () => { 
						if(_subToggle1.isOn)
						{
							CreateQuestList(1);
						}
						else if(_subToggle2.isOn)
						{
							CreateQuestList(2);
						}
							
						CanvasModal.Instance.Hide();
					}, false);
				}
				else
				{

					if(_subToggle1.isOn)
					{
						CreateQuestList(1);
					}
					else if(_subToggle2.isOn)
					{
						CreateQuestList(2);
					}
						
					CanvasModal.Instance.Hide();
				}
			}
		}

		void StartFadeIn ()
		{
			_currentTweenFlow = new GoTweenFlow ();

			_currentTweenFlow.insert (0, _areaReward.transform.GetRectTransform ().anchoredPositionTo (
				0.2f, new Vector2 (QUEST_REWARD_POS_X, _areaReward.transform.GetRectTransform ().anchoredPosition.y), GoEaseType.Linear));
			_currentTweenFlow.insert (0, _questListRT.anchoredPositionTo (
				0.2f, new Vector2 (0, _questListRT.anchoredPosition.y), GoEaseType.Linear));
			// The map slides so the area lands on focusPos. For example, an area pos of (100, 50)
			// gives an anchoredPosition of (-378, -50).
			_currentTweenFlow.insert (0, _mapRT.anchoredPositionTo(0.3f, this.focusPos - _areaMasters.pos, GoEaseType.ExpoOut));

			var mapScaleTweenConfig = new GoTweenConfig ();
			mapScaleTweenConfig.easeType = GoEaseType.ExpoOut;
			mapScaleTweenConfig.addTweenProperty (new Vector3TweenProperty ("localScale", Vector3.one, false));
			_currentTweenFlow.insert (0, new GoTween (_mapRT, 0.3f, mapScaleTweenConfig));
			_currentTweenFlow.play ();
		}

		/// <summary>
		/// Tweens the map back to the scale and position cached in Open.
		/// </summary>
		void StartFadeOut()
		{
			_currentTweenFlow = new GoTweenFlow ();

			var mapScaleTweenConfig = new GoTweenConfig ();
			mapScaleTweenConfig.easeType = GoEaseType.ExpoOut;
			mapScaleTweenConfig.addTweenProperty (new Vector3TweenProperty ("localScale", _mapSizeCache, false));
			mapScaleTweenConfig.addTweenProperty (new Vector3TweenProperty ("localPosition", _mapPositionCache, false));
			_currentTweenFlow.insert (0, new GoTween (_mapRT, 0.3f, mapScaleTweenConfig));
			_currentTweenFlow.play ();
		}

		/// <summary>
		/// Same end state as StartFadeIn, applied at once without tweens.
		/// </summary>
		void QuickFadeIn()
		{
			_currentTweenFlow = new GoTweenFlow ();

			_areaReward.transform.GetRectTransform().anchoredPosition = new Vector2(QUEST_REWARD_POS_X, _areaReward.transform.GetRectTransform().anchoredPosition.y);
			_questListRT.anchoredPosition = new Vector2(0, _questListRT.anchoredPosition.y);
			if(!App.core.playerVO.IsUnlockTutorial(9))
				TutorialPlayer.instance.modal.Set(TutorialDatas.targetName[TutorialDatas.KIND.WORLD_MAP][3], null);

			_mapRT.anchoredPosition = this.focusPos - _areaMasters.pos;
			_mapRT.localScale = Vector3.one;
		}

		/// <summary>
		/// Clear runs first so the running tween flow is destroyed before StartFadeOut replaces it.
		/// </summary>
		public void OnClickCloseButton ()
		{
			Clear();
			StartFadeOut ();

			if(_onCloseCallback != null)
				_onCloseCallback.Invoke ();
		}

		void Clear()
		{
			DestroyTweens();

			ClearToggleChangeCallBack();

			_worldQuestListItems.Clear ();

			// Pushes the reward panel left by its own width and the quest list right by its own
			// width, which are the positions StartFadeIn slides them back from.
			_areaReward.transform.GetRectTransform ().anchoredPosition = new Vector2(_areaReward.transform.GetRectTransform().sizeDelta.x * -1f, _areaReward.transform.GetRectTransform().anchoredPosition.y);
			_questListRT.anchoredPosition = new Vector2(_questListRT.sizeDelta.x, _questListRT.anchoredPosition.y);
		}

		public void OnClickRewardReceiveButton ()
		{
			if (_onClickAreaReward != null)
				_onClickAreaReward.Invoke (_areaMasters.code);
		}

		void DestroyTweens ()
		{
			if (_currentTweenFlow != null)
				_currentTweenFlow.destroy ();
		}

		/// <summary>
		/// SetActive is called only when the return button's state differs from the opposite of
		/// ScreenManager.isOpenAnyScreen.
		/// </summary>
		void Update ()
		{
			if( ScreenManager.isOpenAnyScreen && _returnButton.activeSelf )
				_returnButton.SetActive(false);
			else if( !ScreenManager.isOpenAnyScreen && !_returnButton.activeSelf )
				_returnButton.SetActive(true);
			
			if(_areaMasters != null && !string.IsNullOrEmpty(_areaMasters.end_at))
			{
				var timespan = _areaMasters.endAt - App.Now;

				if(timespan.TotalSeconds <= 0)
				{
					_eventTimeText.text = "-";
					return;
				}

				var nextResetTimeText = string.Empty;

				// More than one day left shows whole days, so 2 days 3 h becomes "2日". Otherwise
				// the time shows as h:m:s, so 5 h 4 m 3 s becomes "05:04:03".
				if(timespan.TotalDays > 1)
				{
					nextResetTimeText += string.Format("{0}日", timespan.Days);
				}
				else
				{
					nextResetTimeText += string.Format("{0:D2}:{1:D2}:{2:D2}", timespan.Hours, timespan.Minutes, timespan.Seconds);
				}

				_eventTimeText.text = nextResetTimeText;
			}
		}

		void OnDispose ()
		{
			DestroyTweens ();
		}
	}

}

public class WorldQuestScrollView : TableViewController<Scenes.World.WorldQuestListItemData>
{
	/// <summary>
	/// Builds a new list on each access from the item components currently under this view, so it
	/// covers only cells that exist and are active.
	/// </summary>
	public List<Scenes.World.WorldQuestListItem> itemList { get { return new List<Scenes.World.WorldQuestListItem>(GetComponentsInChildren<Scenes.World.WorldQuestListItem>()); }}
}
