/*
 * Shows a unit's portrait, name and a voiced line that a Messager tells after a one-second delay.
 * Without a prefab it uses the lobby voice entry and signals the caller through toNext. With a
 * prefab it uses the draw voice entry and, when the message ends, hides itself and runs
 * onEndAnimation. While the delayed line is pending, neither toNext nor Hide takes effect.
 */
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared;
using System;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.GachaResult
{
	/// <summary>
	/// ガチャで表示するユニットメッセージのクラスです。
	/// </summary>
	public class UnitMessage : MonoBehaviour
	{
		[SerializeField]
		private FaceSceneController _faceScene = null;

		[SerializeField]
		private Text _unitName = null;

		[SerializeField]
		private Messager _messager = null;

		private bool _toNext;
		public bool toNext { get { return this._toNext; } }

		private IDisposable _waitTellSub;

		/// <summary>
		/// 初期化します。
		/// </summary>
		public void Initialize()
		{
			// Sets toNext only when no delayed line is waiting, so an end event that arrives
			// before the line starts is ignored.
			this._messager.Initialize(() =>
			{
				if (this._waitTellSub == null)
				this._toNext = true;
			});
		}

		/// <summary>
		/// ユニットメッセージを表示します。
		/// </summary>
		public void Show(UnitMasterVO unitMaster, GameObject prefab = null, Action onEndAnimation = null)
		{
			this.gameObject.SetActive(true);
			this._toNext = false;

			if (prefab == null)
			{
				this._faceScene.CreateFaceScene(SceneLoader.Instance.assetBundleNameToAssetMap[unitMaster.face_scene_image_path] as GameObject, "Default", 1);
			}
			else
			{
				this._faceScene.CreateFaceScene(prefab, "Overlay", 0);

				// With a prefab, the message end hides this view instead of setting toNext.
				this._messager.Initialize(
					() => { Hide(onEndAnimation); }
				);
			}

			// Picks this unit's voice entry: kind lobby without a prefab, kind draw with one.
			VoiceMasterVO voiceMaster = prefab == null ? MasterVO.Instance.voice_masters.FirstOrDefault(a => a.kind == (int)VoiceMasterTableManager.KIND.lobby && a.kind_code == unitMaster.code) :
				MasterVO.Instance.voice_masters.FirstOrDefault(a => a.kind == (int)VoiceMasterTableManager.KIND.draw && a.kind_code == unitMaster.code);

			// An empty label skips voice playback; the text message is still shown.
			if (!string.IsNullOrEmpty(voiceMaster.label))
			{
				var voiceData = (SceneLoader.Instance.assetBundleNameToAssetMap[voiceMaster.voice_path] as GameObject).GetComponent<VoiceData>();

				SoundManager.Instance.PlayVoice(voiceData);
			}

			this._unitName.text = unitMaster.name;

			this._messager.ClearMessage();

			string message = voiceMaster.message.Replace(GameInfoVO.PLAYER_NAME_REPLACEMENT, App.core.playerVO.name);

			// Cancels any earlier pending line, so repeated Show calls tell only the latest
			// message.
			this.DisposeWaitTellSubscribe();
			this._waitTellSub = Utils.DelayCall(1.0f, () =>
			{
				this._messager.Tell(message);
				// Clears the handle after telling, so the end callbacks can act.
				this.DisposeWaitTellSubscribe();
			});
		}

		private void Hide(Action onEndAnimation)
		{
			if (this._waitTellSub == null)
			{
				this.gameObject.SetActive(false);
				this._faceScene.Dispose();
				if (onEndAnimation != null) { onEndAnimation.Invoke(); }
			}
		}

		private void DisposeWaitTellSubscribe()
		{
			if (this._waitTellSub != null)
			{
				this._waitTellSub.Dispose();
				this._waitTellSub = null;
			}
		}

		private void OnDestroy()
		{
			this.DisposeWaitTellSubscribe();
		}
	}
}
