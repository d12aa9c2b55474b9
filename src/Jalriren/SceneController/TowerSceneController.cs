/*
 * Loads the "Tower" scene and, once the scene controller exists, passes the chosen tower master
 * record to its TowerManager. Load treats a null record as a return from battle and reuses the
 * statically remembered record from the last Initialize. That case therefore relies on an earlier
 * Initialize having run. Awake hooks a tutorial check onto scene entry.
 */
using System;
using Jalriren.Core;
using Jalriren.Core.Tutorial;
using Jalriren.VO;
using Scenes.Shared;
using Scenes.World;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	public class TowerSceneController : SceneControllerBase
	{
		[SerializeField]
		private TowerManager _towerManager;

		/// <summary>
		/// Static so it outlives this scene instance; Load falls back to it when called with no
		/// record.
		/// </summary>
		private static TowerMasterVO _currentTowerMasterVO;

		private TowerMasterVO _towerMasterVO;

		public override string sceneName => "Tower";

		public override string bgmName => "bgm_tsuioku";

		/// <summary>
		/// Reloads with this instance's own record, so returning here is not flagged as a return
		/// from battle.
		/// </summary>
		public override Action returnThisScene => delegate
		{
			Load(_towerMasterVO);
		};

		public override bool ableToReturnButton => true;

		protected override void Awake()
		{
			base.Awake();
			onEnterComplete += CheckAndPlayTutorial;
		}

		public override string headerTitle => "塔";

		public override string headerSubTitle => "Tower";

		public static void Load(TowerMasterVO towerMasterVO = null, bool returningFromAutoRepeat = false, Action callback = null)
		{
			// Decided before the fallback below overwrites the argument; only a null argument
			// counts as a return from battle.
			bool returningFromBattle = towerMasterVO == null;
			towerMasterVO = (towerMasterVO ?? _currentTowerMasterVO);
			SceneLoader.Instance.LoadSceneAsync("Tower", delegate
			{
			}, delegate(SceneControllerBase controller)
			{
				TowerSceneController towerSceneController = (TowerSceneController)controller;
				towerSceneController.Initialize(towerMasterVO, returningFromBattle, returningFromAutoRepeat);
				if (callback != null)
				{
					callback();
				}
			});
		}

		public void Initialize(TowerMasterVO towerMasterVO, bool returningFromBattle, bool returningFromAutoRepeat)
		{
			_currentTowerMasterVO = towerMasterVO;
			_towerMasterVO = towerMasterVO;
			_towerManager.Initialize(towerMasterVO, returningFromBattle, returningFromAutoRepeat);
		}

		private void CheckAndPlayTutorial()
		{
			// While tutorial flag 22 is not unlocked, the modal blocks input until the tutorial's
			// completion callback hides it.
			if (!App.core.playerVO.IsUnlockTutorial(22))
			{
				CanvasModal.Instance.Show();
				TutorialPlayer.instance.Play(TutorialDatas.KIND.TOWER, firstTrigger: true, CanvasModal.Instance.Hide);
			}
		}
	}
}
