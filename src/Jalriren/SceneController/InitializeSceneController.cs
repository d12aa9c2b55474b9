/*
 * On Start it clears the global menu, registers for local notifications, cancels and clears
 * pending ones, applies the FPS setting, then loads the tap-start scene. Quit raises onBeforeQuit
 * if anyone subscribed, then raises onQuitComplete.
 */
using System;
using UnityEngine;
using Jalriren.Core;
using DG.Tweening;
using Jalriren.Util;

namespace Jalriren.SceneController
{
	public class InitializeSceneController : SceneControllerBase {
		public override string sceneName { get { return "Initialize"; } }
		public override event Action onBeforeQuit;
		public override event Action onQuitComplete;

		protected override void Start ()
		{
			// シーン遷移の際に残ってるとゲーム続行できないので破棄
			SceneLoader.Instance.QuitGlobalMenu(false);
			
			LocalNotificationManager.GetiOSRegist();
			
			// ローカル通知を初期化
			LocalNotificationManager.CancelNotify();
			LocalNotificationManager.ClearNotify();
			
			
			Settings.Instance.UpdateFPS();

			TapStartSceneController.Load();
		}

		public override void Enter(){}
		public override void Quit() {
			if (onBeforeQuit != null) {
				onBeforeQuit ();
			}
			onQuitComplete();
		}
	}
}
