/*
 * Loads the "WorldStory" scene through SceneLoader and, once the loader returns the scene's
 * controller, runs the caller's callback and then initializes the scene's WorldStoryManager with
 * the current chapter for the requested episode kind and a reload option. The episode kind is
 * stored in a static field so that ReLoad can repeat the last Load without the caller passing it
 * again.
 */
using System;
using Jalriren.Core;
using Jalriren.UI;
using UnityEngine;
using Jalriren.VO;
using Scenes.WorldStory;

namespace Jalriren.SceneController
{
	public class WorldStorySceneController : SceneControllerBase
	{
		[SerializeField] private WorldStoryManager _worldStoryManager;

		/// <summary>
		/// Static, so it outlives the scene; every Load call sets it and ReLoad reads it. Before
		/// any Load it holds the int default, 0.
		/// </summary>
		private static int preEpisodeKind;

		public enum RELOAD_OPTION
		{
			NONE,
			OPEN_DELIVERY_INFO,
			DEFEAT_ANDMOVE,
		}

		public override string sceneName {
			get {
				return "WorldStory";
			}
		}

		public static void ReLoad(Action callback = null, int option = (int)RELOAD_OPTION.NONE) { 
			Load (preEpisodeKind, callback, option);
		}

		public override string headerTitle { 
			get {
				return "ストーリー";
			}
		}

		public override string headerSubTitle { 
			get {
				return "Story";
			}
		}


		/// <summary>
		/// 指定シーンをロードします
		/// </summary>
		/// <param name="callback">実行後の処理</param>
		public static void Load (int episodeKind = (int)ChapterMasterVO.EPISODE_KIND.COMMON, Action callback = null, int option = (int)RELOAD_OPTION.NONE)
		{
			preEpisodeKind = episodeKind;
			SceneLoader.Instance.LoadSceneAsync (
				"WorldStory",
				(SceneControllerBase controller) => {
				},
				(SceneControllerBase controller) => {
					if(callback != null) {
						callback();
					}
					// The cast assumes the loaded scene's controller is this class; the chapter is
					// looked up only after the scene has finished loading.
					var worldStorySceneController = controller as WorldStorySceneController;
					var chapterMaster = ChapterMasterVO.GetCurrentChapter (episodeKind, false);
					worldStorySceneController._worldStoryManager.Initialize (chapterMaster, option);
				});
		}

		public override bool ableToReturnButton { 
			get {
				return true;
			}
		}
	}
}
