/*
 * Drives the garden scene. A static entry point first loads garden data if none is cached. It then
 * asks SceneLoader to load the "Garden" scene with two callbacks: one queues asset bundle paths
 * for unit chips and garden objects, and the other initializes GardenManager, the guardian deploy
 * panel and the active UI root. Button handlers go back home, reload the player's own garden
 * through DummySceneController, or swap the garden view for the deploy panel over a screenshot
 * backdrop. The view is restored when the panel reports back, and a tutorial check runs once scene
 * entry completes.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Garden;
using Scenes.Garden.GardianDeploy;
using Scenes.Shared;
using UnityEngine;
using UniLinq;

namespace Jalriren.SceneController
{
	/// <summary>
	/// ガーデンコントローラー.
	/// </summary>
	public class GardenSceneController : SceneControllerBase
	{
		/// <summary>
		/// Background object, hidden while the guardian deploy panel is open and reactivated when
		/// the panel closes.
		/// </summary>
		[SerializeField]
		private GameObject _bgGO;

		[SerializeField]
		private GardenManager _gardenManager;

		[SerializeField]
		private GameObject _myGardenUIGO;

		[SerializeField]
		private GameObject _otherGardenUIGO;

		[SerializeField]
		private PlayerInfoAssignment _otherPlayerInfo;

		[SerializeField]
		private GardianDeployControl _guardianDeployControl;

		private bool _isMyGarden;

		/// <summary>
		/// シーン名.
		/// </summary>
		/// <value>The name of the scene.</value>
		public override string sceneName { get { return "Garden"; } }

		public override Action returnThisScene
		{
			get
			{ 
				// Returning to this scene reloads the player's own garden, which falls back to the
				// first cached garden.
				return () =>
				{
					LoadMyGarden();
				};
			}
		}

		public override bool ableToReturnButton
		{
			get{ return false;}
		}

		public override string bgmName { get { return "bgm_room"; } }

		protected override void Awake()
		{
			base.Awake();

			// The global menu is closed before the scene is entered, and the tutorial check runs
			// only after entry completes.
			onBeforeEnter += () =>
			{
				SceneLoader.Instance.QuitGlobalMenu();
			};

			onEnterComplete += CheckAndPlayTutorial;
		}

		/// <summary>
		/// ガーデン画面を読み込み.
		/// </summary>
		/// <param name="gardenVO">Garden vo.</param>
		public static void LoadMyGarden(GardenVO gardenVO = null)
		{
			// The body is deferred so it can run either at once or after garden data arrives. A
			// null argument is resolved to the first cached garden only here, so data fetched by
			// the proxy is the data used.
			Action apiCallBack = () =>
			{
				if (gardenVO == null)
				{
					gardenVO = App.core.gardenVOs.First();
				}

				SceneLoader.Instance.LoadSceneAsync(
					"Garden",
					(c) =>
					{
						// The first callback fills the loader's asset bundle name list. The second
						// initializes the garden with the same GardenVO. Both casts expect the
						// scene's controller to be a GardenSceneController.
						GardenSceneController controller = c as GardenSceneController;
						controller.BuildLoadAsseBundleNameList(gardenVO);
					},
					(c) =>
					{
						GardenSceneController controller = c as GardenSceneController;
						controller.InitializeMyGarden(gardenVO);
					});
			};
			
			// Garden data is fetched only when the cache is null or empty; the flag passed to the
			// proxy callback is ignored.
			if (App.core.gardenVOs == null || App.core.gardenVOs.Count == 0)
			{
				App.proxy.gardenProxy.Load((haveAp) =>
				{
					apiCallBack();
				});
			}
			else
			{
				apiCallBack();
			}
		}

		/// <summary>
		/// 別プレイヤーのガーデン画面を読み込み.
		/// </summary>
		public static void LoadOtherGarden(int player_id = -1)
		{
		}

		private void BuildLoadAsseBundleNameList(GardenVO gardenVO)
		{
			// Each guardian base unit queues its chip_path. GardenUnit2d.Initialize later reads
			// the chip back from assetBundleNameToAssetMap under that same key.
			App.core.playerVO.guardian_base.gardenUnitVOs.ForEach(
				(a) =>
				{
					SceneLoader.Instance.loadAssetBundleNameList.Add(a.chip_path);
				});
			
			gardenVO.objects.ForEach(
				(GardenObjectVO gardenObjectVO) =>
				{
					// Floors queue their floor image, wallpapers queue their wall image, and any
					// other kind queues its icon, so each object adds exactly one name.
					if (gardenObjectVO.masterVO.kind == (int)GardenObjectMasterVO.KIND.FLOOR)
					{
						//床
						SceneLoader.Instance.loadAssetBundleNameList.Add(gardenObjectVO.itemMaster.asset_bundle_floor_image_path);
					}
					else if (gardenObjectVO.masterVO.kind == (int)GardenObjectMasterVO.KIND.WALL_PAPER)
					{
						//壁
						SceneLoader.Instance.loadAssetBundleNameList.Add(gardenObjectVO.itemMaster.asset_bundle_wall_image_path);
					}
					else
					{
						//その他
						SceneLoader.Instance.loadAssetBundleNameList.Add(gardenObjectVO.itemMaster.asset_bundle_icon_path);
					}
				});
		}

		private void InitializeMyGarden(GardenVO gardenVO)
		{
			// The true flag marks the player's own garden; InitializeOtherGarden passes false.
			_gardenManager.Initialize(gardenVO, true);

			// The deploy panel reports back through OnHideGuardianDeployControl when it closes.
			_guardianDeployControl.Initialize(gardenVO, OnHideGuardianDeployControl);

			_isMyGarden = true;
			InitiazlieUIVisible(_isMyGarden);
		}

		private void InitializeOtherGarden(GardenVO gardenVO, PlayerVOBase playerVO)
		{
			_gardenManager.Initialize(gardenVO, false);

			_isMyGarden = false;
			InitiazlieUIVisible(_isMyGarden);

			// プレイヤー情報
			_otherPlayerInfo.SetData(playerVO);
		}

		/// <summary>
		/// Exactly one UI root is active: the own-garden UI when myGarden is true, and the
		/// other-garden UI otherwise.
		/// </summary>
		private void InitiazlieUIVisible(bool myGarden)
		{
			_myGardenUIGO.SetActive(myGarden);
			_otherGardenUIGO.SetActive(!myGarden);
		}

		public void OnClickReturnButton()
		{
			HomeSceneController.Load();
		}

		/// <summary>
		///  募金を取る.
		/// </summary>
		public void OnClickAllReceiveButton()
		{
			ShortMessage.Show("取得できるものがありません");
		}

		/// <summary>
		///  他のプレイヤーのガーデンへ.
		/// </summary>
		public void OnClickOtherGardenButton()
		{
		}

		/// <summary>
		///  自分のガーデンへ.
		/// </summary>
		public void OnClickReturnMyGardenButton()
		{
			// The global menu is hidden in the first DummySceneController callback, and the own
			// garden is reloaded in the second.
			DummySceneController.Load(() =>
			{
				SceneLoader.Instance.globalMenuGO.SetActive(false);
			}, () => 
			{
				LoadMyGarden();
			});
		}

		public void OnClickShowGuardianDeployControl()
		{
			// Input is blocked by the modal, and the units and any short message are hidden before
			// the capture.
			CanvasModal.Instance.Show();
			_gardenManager.SetActiveAllUnit(false);
			ShortMessage.Hide();
			// The screenshot is taken a frame later, after the hidden state has been rendered. The
			// texture becomes the panel's backdrop, and the live background and garden are then
			// deactivated.
			Utils.NextFrameCall(() =>
			{
				StartCoroutine(ScreenShot.Take((texture) =>
				{
					CanvasModal.Instance.Hide();
					_guardianDeployControl.Show(texture, App.core.playerVO.guardian_base);
					_bgGO.SetActive(false);
					_gardenManager.gameObject.SetActive(false);
				}));
			});
		}

		private void OnHideGuardianDeployControl(List<UnitVO> newUnitVOs)
		{
			// With a null list no units are created. In either case the garden and background
			// hidden when the panel opened are reactivated.
			if (newUnitVOs != null)
			{
				_gardenManager.CreateUnits(newUnitVOs);
			}

			_gardenManager.OnHideGuardianDeployControl();
			_gardenManager.gameObject.SetActive(true);
			_bgGO.SetActive(true);
		}

		/// <summary>
		/// チュートリアル再生。
		/// </summary>
		private void CheckAndPlayTutorial()
		{
			// If the player has not unlocked GARDEN, the ROOM tutorial plays with the modal shown,
			// and the modal's Hide is passed as the completion callback.
			if (!App.core.playerVO.IsUnlockTutorial((int)TutorialDatas.USEABLE_UNLOCK.GARDEN))
			{
				CanvasModal.Instance.Show();
				TutorialPlayer.instance.Play(TutorialDatas.KIND.ROOM, true, CanvasModal.Instance.Hide);
			}
		}

		public override void Dispose()
		{
			// GardenManager cleanup runs after the base disposal.
			base.Dispose();
			_gardenManager.OnQuitCompleteLocal();
		}
	}
}
