/*
 * Controls the MageWars scene and supplies its fixed scene name and header texts. Load first
 * reloads the mage ranking, then loads the scene asynchronously, then initializes the scene's
 * manager and finally runs the optional callback. This order means Initialize reads ranking data
 * that has just been refreshed.
 */
using System;
using Jalriren.Core;
using Jalriren.SceneController;
using Scenes.MageWars;
using UnityEngine;

namespace Jalriren.SceneController
{
	public class MageWarsSceneController : SceneControllerBase
	{
		[SerializeField]
		private MageWarsManager _mageWarsManager;

		public override string sceneName
		{
			get
			{
				return "MageWars";
			}
		}

		public override Action returnThisScene
		{
			get
			{
				// Returning to this scene runs the full Load again, so the ranking data is fetched
				// anew each time.
				return delegate
				{
					Load();
				};
			}
		}

		public override string headerTitle
		{
			get
			{
				return "魔導戦";
			}
		}

		public override string headerSubTitle
		{
			get
			{
				return "Mage Wars";
			}
		}

		public static void Load(Action callback = null)
		{
			App.proxy.mageWarsProxy.ReloadMageRanking(delegate
			{
				SceneLoader.Instance.LoadSceneAsync("MageWars", delegate
				{
				}, delegate(SceneControllerBase controller)
				{
					MageWarsSceneController mageWarsSceneController = controller as MageWarsSceneController;
					mageWarsSceneController._mageWarsManager.Initialize();
					if (callback != null)
					{
						callback();
					}
				});
			}, AppLoader.MODAL_TYPE.TIPS);
		}

		public override bool ableToReturnButton
		{
			get
			{
				return true;
			}
		}
	}
}
