/*
 * Drives the sub-story view for one unit's chapter and the banner cells used for tower lists.
 * WorldSubStoryManager fills in the chapter header and background, wires previous and next chapter
 * navigation, and passes quest clicks to the story-line manager. Clicks are routed by quest state:
 * a dialog listing required quests, a replay prompt, a story played before the quest, an AP check,
 * or the quest-info callback. WorldTowerListItem shows a tower's progress, its banner and its
 * countdown from the data given to it by WorldTowerListItemData.
 */
using System;
using System.Linq;
using Scenes.WorldStory;
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.World
{
	public class WorldSubStoryManager : MonoBehaviour
	{
		[SerializeField] private QuestInfoScreenContainer _questInfoScreenContainer;
		[SerializeField] private WorldStoryLineManager _worldStoryLineManager;

		[SerializeField] private GameObject _chapterInfoParentGO;
		[SerializeField] private Text _chapterTitleText;
		[SerializeField] private Text _chapterInfoText;

		[SerializeField] private GameObject _partyEditScreen;

		[SerializeField] private RawImage _storyLineBgRawImage;

		GoTween _goTween;

		private Action<string, bool> _openQuestInfoAction;

		private IDisposable _currentLoad;

		/// <summary>
		/// A non-null openQuestInfoAction replaces the stored one. The chapter navigation closures
		/// call back in without it, so the stored action is kept, and isDefeatAndMove is false for
		/// them.
		/// </summary>
		public void Initialize(ChapterMasterVO chapterMaster, Action<string, bool> openQuestInfoAction = null, bool isDefeatAndMove = false)
		{
			_chapterInfoParentGO.gameObject.SetActive(true);

			if(openQuestInfoAction != null)
				_openQuestInfoAction = openQuestInfoAction;

			UnitMasterVO unitMaster = MasterVO.Instance.UnitMasterDic[chapterMaster.sub_story_unit_code];

			_chapterTitleText.text = unitMaster.name + "編  " + chapterMaster.chapter + "章  " + chapterMaster.title;
			_chapterInfoText.text = chapterMaster.summary;

			// Any pending background load is cancelled before a new one starts, so a slower
			// earlier load cannot overwrite the new chapter's image.
			Dispose();
			// The background comes from the area of the chapter's first quest, so the chapter
			// needs at least one quest.
			_currentLoad = SceneLoader.Instance.LoadAssetBundleAsync(chapterMaster.questMasters[0].areaMaster.bg_image_path, (UnityEngine.Object bgImage) =>
			{
				_currentLoad = null;
				_storyLineBgRawImage.texture = (Texture2D)bgImage;
			});

			ChapterMasterVO prevChapter = ChapterMasterVO.GetChapter(chapterMaster.part, chapterMaster.chapter - 1, chapterMaster.episode, chapterMaster.sub_story_unit_code);
			ChapterMasterVO nextChapter = ChapterMasterVO.GetChapter(chapterMaster.part, chapterMaster.chapter + 1, chapterMaster.episode, chapterMaster.sub_story_unit_code);
			Action prevAction = null;
			if(prevChapter != null)
			{
				prevAction = () => { Initialize(prevChapter); };
			}

			Action nextAction = null;
			// Going back is allowed whenever an earlier chapter exists, but going forward needs
			// this chapter to be cleared.
			if(chapterMaster.IsClear() && nextChapter != null)
			{
				nextAction = () => { Initialize(nextChapter); };
			}

			_worldStoryLineManager.Initialize (chapterMaster.code, OnClickQuestInfoButton, OnClickTower, prevAction, nextAction, isDefeatAndMove);
		}

		public void OnClickQuestInfoButton(string questCode)
		{
			// Clicks are ignored while the story line is animating.
			if(_worldStoryLineManager.isPlayingAnim)
				return;

			var questMaster = MasterVO.Instance.QuestMasterDic [questCode];

			// A quest that is neither cleared nor enterable shows a dialog that lists each
			// required quest as area name / quest name, one per line.
			if (!questMaster.isCleared && !questMaster.ableToEnter) {
				string label = "以下のクエストをクリア後に解放されます。\n\n";
				questMaster.required_quest_codes.ForEach ((a) => {
					label += "・" + MasterVO.Instance.QuestMasterDic [a].areaMaster.name + "/" + MasterVO.Instance.QuestMasterDic [a].name + "\n";
				});
				var dialog = ConfirmDialog.Build ("確認", label, null, "決定");
				DialogManager.Open (dialog, true);
				return;
			}

			if(questMaster.isCleared)
			{
				var dialog = YesNoDialog.Build(questMaster.name, "このストーリーを再生しますか？", () => {
					// 決定
					App.proxy.storyProxy.PlayClearedStory(questMaster);
				},null,"決定","戻る");
				DialogManager.Open(dialog,true);
			}
			else
			{
				// An enterable, uncleared quest opens quest info with false, unlike the tower
				// path, which passes true.
				_openQuestInfoAction.Invoke (questCode, false);
			}
		}

		private void OnClickTower (string questCode)
		{
			if (_worldStoryLineManager.isPlayingAnim)
				return;

			var questMaster = MasterVO.Instance.QuestMasterDic[questCode];
			if (!questMaster.isCleared && !questMaster.ableToEnter) {
				string label = "以下のクエストをクリア後に解放されます。\n\n";
				questMaster.required_quest_codes.ForEach ((a) => {
					label += "・" + MasterVO.Instance.QuestMasterDic [a].areaMaster.name + "/" + MasterVO.Instance.QuestMasterDic [a].name + "\n";
				});
				var dialog = ConfirmDialog.Build ("確認", label, null, "決定");
				DialogManager.Open (dialog, true);
				return;
			}

			if(questMaster.isCleared)
			{
				// A cleared quest with no before-story and no after-story has nothing to replay.
				if(questMaster.before_story_code == 0 && questMaster.after_story_code == 0)
				{
					ShortMessage.Show("このエリアにはストーリーがありません");
					return;
				}
			
				var dialog = YesNoDialog.Build(questMaster.name, "このストーリーを再生しますか？", () => {
					// 決定
					App.proxy.storyProxy.PlayClearedStory(questMaster);
				},null,"決定","戻る");
				DialogManager.Open(dialog,true);
			}
			else if (questMaster.target_kind == 2)
			{
				if(questMaster.before_story_code != 0 && !App.core.playerVO.seen_story_codes.Contains(questMaster.before_story_code))
				{
					App.core.playerVO.seen_story_codes.Add(questMaster.before_story_code);
					App.proxy.storyProxy.StoryScenes(questMaster.before_story_code, (StoryVO storyVO) => {
						StoryManager.Instance.StoryPlay (storyVO, StoryManager.AfterBgmType.SCENE, () => {
							_openQuestInfoAction.Invoke (questCode, true);
						}, true);
					});
				}
				else
				{
					_openQuestInfoAction.Invoke (questCode, true);
				}
			}
			else
			{
				// Other uncleared quests need enough AP before quest info opens.
				if(MasterVO.Instance.QuestMasterDic[questCode].required_ap > App.core.playerVO.ap)
				{
					ShortMessage.Show("APが足りません");
					return;
				}

				_openQuestInfoAction.Invoke (questCode, true);
			}
		}

		public void UpdateTowerList()
		{
			_worldStoryLineManager.UpdateTowerList();
		}

		private void Dispose()
		{
			if(_currentLoad != null)
			{
				_currentLoad.Dispose();
				_currentLoad = null;
			}
		}


	}

	public class WorldTowerListItem : TableViewCell<WorldTowerListItemData>
	{
		[SerializeField]
		private RawImage _bgRawImage;
		[SerializeField]
		private Text _nextResetTimeText;
		[SerializeField]
		private Text _currentStepText;

		[SerializeField]
		private GameObject _groupGO;

		[SerializeField]
		private GameObject _mentionGO;
		[SerializeField]
		private GameObject _nextResetTimeObject;

		private TowerVO _tower;
		private TowerMasterVO _towerMaster;
		private Action _onClick;

		public TowerMasterVO towerMaster{
			get {
				return _towerMaster;
			}
		}

		/// <summary>
		/// The cell reads everything from the data object, and the player's progress comes from the
		/// tower record with the matching code.
		/// </summary>
		public override void UpdateContent (WorldTowerListItemData data)
		{
			_towerMaster = data._towerMaster;
			_onClick = data._onClickAction;

			_tower = App.core.playerVO.towers.Find(a => a.tower_code == _towerMaster.code);
			_groupGO.SetActive(_towerMaster.groups.Count != 0);

			//新規
			if (_tower == null) {
				// With no record for this tower yet, the first floor and step is shown.
				_currentStepText.text = "1-1";
			}
			else
			{
				// Floor and step are shown as one-based positions, so floor index 2 and step index
				// 0 show as "3-1".
				_currentStepText.text = (_tower.masterVO.floors.IndexOf (_tower.currentTowerFloorMasterVO) + 1) + "-" + (_tower.currentTowerFloorMasterVO.steps.IndexOf(_tower.currentTowerStepMasterVO) + 1);
			}

			_bgRawImage.gameObject.SetActive (false);
			// A banner that is already loaded is applied at once. Otherwise it loads
			// asynchronously, and the image stays hidden until it arrives.
			if (SceneLoader.Instance.assetBundleNameToAssetMap.ContainsKey (_towerMaster.bannerPath)) {
				_bgRawImage.gameObject.SetActive (true);
				_bgRawImage.texture = (Texture2D)SceneLoader.Instance.assetBundleNameToAssetMap [_towerMaster.bannerPath];
			} else {
				var loadingTowerMaster = _towerMaster;
				SceneLoader.Instance.LoadAssetBundleAsync (_towerMaster.bannerPath, (UnityEngine.Object img) => {
					// The cell may have been reused for another tower while the load was running,
					// so a stale image is dropped.
					if (_towerMaster != loadingTowerMaster)
						return;
					_bgRawImage.gameObject.SetActive (true);
					_bgRawImage.texture = (Texture2D)img;
				});
			}
		}

		public void OnClick()
		{
			// Taps are refused once the tower's next reset time has passed.
			if (_towerMaster.nextResetAt.CompareTo (App.Now) <= 0) {
				ShortMessage.Show ("時間切れです");
				return;
			}
			if (_onClick != null)
				_onClick ();
		}

		void Update ()
		{
			// The mention marker shows while any chest of the player's tower can be received.
			_mentionGO.SetActive (_tower != null && _tower.chests.Count(a => a.CanReceive()) != 0);

			var timespan = _towerMaster.endAt - App.Now;

			// Once endAt has passed, the text becomes "-" and _nextResetTimeObject is left as it
			// was.
			if(timespan.TotalSeconds <= 0)
			{
				_nextResetTimeText.text = "-";
				return;
			}

			var nextResetTimeText = string.Empty;
			// DateTime.MaxValue means the tower has no end time, so the countdown object is
			// hidden.
			if(_towerMaster.endAt == DateTime.MaxValue)
			{
				_nextResetTimeObject.SetActive(false);
			}
			else
			{
				_nextResetTimeObject.SetActive(true);

				if(timespan.TotalDays > 1)
				{
					nextResetTimeText += string.Format("{0}日", timespan.Days);
				}
				else
				{
					nextResetTimeText += string.Format("{0:D2}:{1:D2}:{2:D2}", timespan.Hours, timespan.Minutes, timespan.Seconds);
				}
			}

			_nextResetTimeText.text = nextResetTimeText;
		}
	}

	/// <summary>
	/// Carries one cell's tower master and click action into UpdateContent.
	/// </summary>
	public class WorldTowerListItemData
	{
		public TowerMasterVO _towerMaster;
		public Action _onClickAction;

		public WorldTowerListItemData (TowerMasterVO towerMaster, Action onClickAction)
		{
			_towerMaster = towerMaster;
			_onClickAction = onClickAction;
		}
	}
}
