/*
 * Drives the world story screen for one chapter. It writes the chapter title and summary, loads
 * the first quest's area background, moves the world map onto that area, builds the area symbols
 * once, and hands the chapter code and click handlers to WorldStoryLineManager, where the prev and
 * next buttons re-run Initialize on neighbouring chapters. A quest or tower click either lists the
 * locked prerequisites, offers to replay a cleared story, plays an unseen pre-story, opens the
 * quest info panel, or opens party edit for a battle. The episode is fixed by the first Initialize
 * call, and the pending background load is tracked so that a new chapter disposes the old load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Scenes.Shared.UnitList;
using Scenes.World;

namespace Scenes.WorldStory
{
	public class WorldStoryManager : MonoBehaviour
	{
		[SerializeField] private QuestInfoScreenContainer _questInfoScreenContainer;

		[SerializeField] private WorldStoryLineManager _worldStoryLineManager;

		[SerializeField] private GameObject _chapterInfoParentGO;
		[SerializeField] private Text _chapterTitleText;
		[SerializeField] private Text _chapterInfoText;
		[SerializeField] private RectTransform _worldMapRT;
		[SerializeField] private Transform _worldStoryAreaSymbolParent;
		[SerializeField] private GameObject _worldStoryAreaSymbolPrefab;
		[SerializeField] private GameObject _partyEditScreen;
		[SerializeField] private RawImage _storyLineBgRawImage;

		private GoTween _goTween;
		/// <summary>
		/// Handle of the background bundle load in progress. The completion callback clears it, and
		/// Dispose disposes it before a new load starts.
		/// </summary>
		private IDisposable _currentLoad;

		/// <summary>
		/// -1 marks the value as not yet set. The first Initialize fixes it, and every later prev
		/// or next chapter lookup uses it.
		/// </summary>
		private int episode = -1;

		/// <summary>
		/// Screen point the current area is brought to, since the map is offset by focusPos minus
		/// the area's map coordinates. For example, an area at (100, 20) gives an anchoredPosition
		/// of (-414, 40).
		/// </summary>
		private Vector2 focusPos = new Vector2 (-314, 60);

		// VIEW を初期化
		public void Initialize (ChapterMasterVO chapterMaster, int option)
		{
			// Only DEFEAT_ANDMOVE sets the bool overload's flag; every other option passes false.
			Initialize (chapterMaster, option == (int)WorldStorySceneController.RELOAD_OPTION.DEFEAT_ANDMOVE);
			// This runs after the story line has been initialized for the chapter, so
			// currentQuestCode is read afterwards. The panel opens only for delivery quests.
			if ((int)WorldStorySceneController.RELOAD_OPTION.OPEN_DELIVERY_INFO == option) {
				var questMaster = MasterVO.Instance.QuestMasterDic [_worldStoryLineManager.currentQuestCode];
				if (questMaster.target_kind == (int)QuestMasterVO.TARGET_KIND.DELIVERY) {
					OpenQuestInfo (questMaster.code);
				}
			}
		}

		// VIEW を初期化
		public void Initialize (ChapterMasterVO chapterMaster, bool isDefeatAndMove = false)
		{ 
			// 中断していた章を再生する事で指定章のEpisodeに切り替わることを防ぐためEpisodeは一度だけ設定できるようにする
			if (episode == -1) {
				episode = chapterMaster.episode;
			}

			_chapterInfoParentGO.gameObject.SetActive (true);
			_worldStoryAreaSymbolParent.gameObject.SetActive (true);

			_chapterTitleText.text = "第" + chapterMaster.part + "部 " + " " + chapterMaster.chapter + "章  " + chapterMaster.title;
			_chapterInfoText.text = chapterMaster.summary;

			// エリア（ワールドマップ上では背景画像で表現）
			Vector2 shiftPos = new Vector2 (chapterMaster.questMasters [0].areaMaster.x, chapterMaster.questMasters [0].areaMaster.y);

			// Disposes any background load still running from an earlier Initialize before
			// starting a new one.
			Dispose ();
			_currentLoad = SceneLoader.Instance.LoadAssetBundleAsync (chapterMaster.questMasters [0].areaMaster.bg_image_path, (UnityEngine.Object bgImage) => {
					_currentLoad = null;
					_storyLineBgRawImage.texture = (Texture2D)bgImage;
				}
			);

			// エリアのシンボル
			if (_worldStoryAreaSymbolParent.transform.childCount == 0) {
				_worldMapRT.anchoredPosition = focusPos - shiftPos;

				List<AreaMasterVO> areaMasters = App.core.playerVO.areas
					.Where (a => {
						return a.master.isOpen;
					})
					.Select (a => a.master)
					.ToList ();
				// The chapter's own area is added even if it is not open for the player. Distinct
				// then drops a repeat under AreaMasterVO's equality.
				areaMasters.Add (MasterVO.Instance.AreaMasterDic [chapterMaster.questMasters [0].area_code]);
				areaMasters = areaMasters.Distinct ().ToList ();

				foreach (AreaMasterVO areaMaster in areaMasters) {
					var worldStoryAreaSymbol = Instantiate (_worldStoryAreaSymbolPrefab).GetComponent<WorldStoryAreaSymbol> ();
					worldStoryAreaSymbol.transform.SetParent (_worldStoryAreaSymbolParent, false);

					worldStoryAreaSymbol.Initialize (areaMaster);
				}
			} else {
				// Destroys an unfinished earlier tween so that two tweens never drive
				// anchoredPosition at once.
				if (_goTween != null) {
					_goTween.destroy ();
				}
				_goTween = _worldMapRT.anchoredPositionTo (0.5f, focusPos - shiftPos, GoEaseType.ExpoOut); 
				_goTween.play ();
			}

			// クエストライン
			var prevChapter = ChapterMasterVO.GetChapter (chapterMaster.part, chapterMaster.chapter - 1, episode);
			var nextChapter = ChapterMasterVO.GetChapter (chapterMaster.part, chapterMaster.chapter + 1, episode);

			Action onClickPrevButton = null;
			// When there is no previous chapter, a null action is passed.
			if (prevChapter != null) {
				onClickPrevButton = () => Initialize (prevChapter, false);
			}

			Action onClickNextButton = null;
			// Next is offered only once this chapter is cleared and a following chapter exists.
			if (chapterMaster.IsClear () && nextChapter != null) {
				onClickNextButton = () => Initialize (nextChapter, false);
			}

			_worldStoryLineManager.Initialize (chapterMaster.code, OnClickQuestInfoButton, OnClickTower, onClickPrevButton, onClickNextButton, isDefeatAndMove);
		}

		// クエスト情報を表示
		public void OnClickQuestInfoButton (string questCode)
		{
			// A cleared quest asks whether to replay its story. Any other quest goes through
			// OpenQuestInfo, which does its own lock check.
			var questMaster = MasterVO.Instance.QuestMasterDic [questCode];
			if (questMaster.isCleared) {
				var dialog = YesNoDialog.Build (questMaster.name, "このストーリーを再生しますか？", () => { 
					App.proxy.storyProxy.PlayClearedStory (questMaster);
				});
				DialogManager.Open (dialog);
			} else {
				OpenQuestInfo (questMaster.code);
			}

		
		}

		/// <summary>
		/// クエスト情報を表示します
		/// </summary>
		/// <param name="questCode">クエストコード</param>
		private void OpenQuestInfo (string questCode)
		{
			var questMaster = MasterVO.Instance.QuestMasterDic [questCode];
			// ストーリーの前提エリアがクリア出来ていない
			if (!questMaster.isCleared && !questMaster.ableToEnter) {
				string str = "以下のクエストをクリア後に解放されます。\n\n";
				questMaster.required_quest_codes
					.ForEach (async => {
						str += "・" + MasterVO.Instance.QuestMasterDic [async].areaMaster.name + "/" + MasterVO.Instance.QuestMasterDic [async].name + "\n";
				});

				ConfirmDialog dialog = ConfirmDialog.Build ("確認", str);
				DialogManager.Open (dialog);
				return;
			}

			// エリアシンボル
			_chapterInfoParentGO.gameObject.SetActive (false);
			// Chapter info and area symbols stay hidden while the panel is open; the close
			// callbacks passed below turn them back on.
			_worldStoryAreaSymbolParent.gameObject.SetActive (false);

			// Delivery panels also get the tower list refresh and callbacks that hide and show the
			// story line.
			if (questMaster.target_kind == (int)QuestMasterVO.TARGET_KIND.DELIVERY) {
				// 配達
				_questInfoScreenContainer.OpenDelivery (
					questMaster.code,
					() => {
						_chapterInfoParentGO.gameObject.SetActive (true);
						_worldStoryAreaSymbolParent.gameObject.SetActive (true);
					},
					_worldStoryLineManager.UpdateTowerList,
					() => _worldStoryLineManager.gameObject.SetActive (false),
					() => _worldStoryLineManager.gameObject.SetActive (true)
				);
			} else {
				// 通常ストーリ
				_questInfoScreenContainer.Open (
					questMaster.code,
					() => {
						_chapterInfoParentGO.gameObject.SetActive (true);
						_worldStoryAreaSymbolParent.gameObject.SetActive (true);
					});
			}
		}

		/// <summary>
		///	タンザク（クエストや回廊バトル）クリック
		/// </summary>
		/// <param name="questCode">クエストコード</param>
		private void OnClickTower (string questCode)
		{
			var questMaster = MasterVO.Instance.QuestMasterDic [questCode];

			// エリアが未解放
			if (!questMaster.isCleared && !questMaster.ableToEnter) {
				string str = "以下のクエストをクリア後に解放されます。\n\n";
				questMaster.required_quest_codes
					.ForEach (async => {
						str += "・" + MasterVO.Instance.QuestMasterDic [async].areaMaster.name + "/" + MasterVO.Instance.QuestMasterDic [async].name + "\n";
				});

				ConfirmDialog dialog = ConfirmDialog.Build ("確認", str);
				DialogManager.Open (dialog);
				return;
			}

			// A before_story_code or after_story_code of 0 means that story is absent. A cleared
			// quest with neither only shows a message; otherwise the player is offered a replay.
			if (questMaster.isCleared) {
				if (questMaster.before_story_code == 0 && questMaster.after_story_code == 0) {
					// 事前、事後ストーリが無い
					ShortMessage.Show ("このエリアにはストーリーがありません");
					return;
				}
				var dialog = YesNoDialog.Build (questMaster.name, "このストーリーを再生しますか？", () => { 
					App.proxy.storyProxy.PlayClearedStory (questMaster);
				});
				DialogManager.Open (dialog);
				return;
			}


			// For a delivery quest, a before-story not yet seen is recorded as seen, played, and
			// then the info panel opens. If there is none, or it has been seen, the panel opens at
			// once.
			if (questMaster.target_kind == (int)QuestMasterVO.TARGET_KIND.DELIVERY) {
				// 配達
				if (questMaster.before_story_code != 0
					&& !App.core.playerVO.seen_story_codes.Contains (questMaster.before_story_code)) {
					// The code is added before the story request is made, so it counts as seen
					// even if playback never completes.
					App.core.playerVO.seen_story_codes.Add (questMaster.before_story_code);
					App.proxy.storyProxy.StoryScenes (questMaster.before_story_code, storyVO => {
						StoryManager.Instance.StoryPlay (storyVO, StoryManager.AfterBgmType.SCENE, () => {
							OpenQuestInfo (questCode);
						});
					});
				} else {
					OpenQuestInfo (questCode);
				}
			} else {
				// 戦闘
				if (MasterVO.Instance.QuestMasterDic [questCode].required_ap > App.core.playerVO.ap) {
					ShortMessage.Show ("APが足りません");
					return;
				}

				// Reached only when AP covers required_ap. Party edit then starts the quest with
				// the chosen party and support party index lists.
				Action showPartyEditScreen = () => {
					PartyEditScreen partyEditScreen = Instantiate (_partyEditScreen)
						.GetComponent<PartyEditScreen> ();

					partyEditScreen.Initialize (
						questCode,
						SupportBattleEditScreen.KIND.PARTY_SELECTION,
						questMaster.party_count_limit,
						(partyIndexList, supportPartyIndexList) => QuestPlayer.Instance.PlayQuest (MasterVO.Instance.QuestMasterDic [questCode], 
							partyIndexList, supportPartyIndexList)
					);

					ScreenManager.Open (partyEditScreen, false, true, true);
					return;
				};

				showPartyEditScreen.Invoke ();
			}
		}

		// 破棄
		private void Dispose ()
		{
			// Clearing the handle after disposing makes a second call do nothing.
			if (_currentLoad != null) {
				_currentLoad.Dispose ();
				_currentLoad = null;
			}
		}
	}
}
