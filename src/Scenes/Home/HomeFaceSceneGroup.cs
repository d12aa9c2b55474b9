/*
 * Shows a main NPC and an optional sub NPC on the home screen, one at a time, and persists which
 * one the player last chose in SavableSingleton<HomeNpc>. Each face scene loads only once, on
 * first show, and the hidden face is scaled to zero rather than destroyed. A click shows a random
 * touch line, and showing a face for the first time shows the login line. Each message sets the
 * text, plays a motion and, when the voice asset is loaded, plays its voice. A timer then hides
 * the message. Initialize must run before the click handlers, because it fills the voice lists
 * they read.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using Jalriren.Extensions;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Home {
	public class HomeFaceSceneGroup : MonoBehaviour {
		[SerializeField]
		GameObject _messageContainer;

		[SerializeField]
		Text _messageText;

		[SerializeField]
		LookFaceSceneController _mainFaceSceneController;

		[SerializeField]
		LookFaceSceneController _subFaceSceneController;

		[SerializeField]
		GameObject _changeButtonGO;

		const string SORTING_ORDER_NAME = "Default";
		const int SORTING_ORDER = -1;

		NpcMasterVO _npcMasterVO;
		NpcMasterVO _subNpcMasterVO;

		/// <summary>
		/// Holds the pending auto-hide call. It is disposed before a new message starts or when the
		/// object is destroyed, so an old timer cannot hide a newer message.
		/// </summary>
		IDisposable _showMessageTimer;
		IDisposable _faceSceneLoader;

		VoiceMasterVO _loginVoiceMasterVO;
		List< VoiceMasterVO > _touchNpcVoiceMasterVOs;
		List< VoiceMasterVO > _touchSubNpcVoiceMasterVOs;

		bool _showMain;

		void OnDestroy() {
			CancelShowingMessage();
		}

		void CancelShowingMessage() {
			if ( _showMessageTimer == null ) {
				return;
			}

			_showMessageTimer.Dispose();
			_showMessageTimer = null;
		}

		public void Initialize( NpcMasterVO npcMasterVO, NpcMasterVO subNpcMasterVO, VoiceMasterVO loginVoiceMaster ) {
			var lastSelectedNpcVO = SavableSingleton<HomeNpc>.Instance.npc_code;

			_npcMasterVO = npcMasterVO;
			_subNpcMasterVO = subNpcMasterVO;
			_loginVoiceMasterVO = loginVoiceMaster;

			// Keeps only entries whose kind_code matches the NPC's code and whose kind is 2.
			// ShowMessage picks touch lines from this list.
			_touchNpcVoiceMasterVOs = MasterVO.Instance.voice_masters
				.Where( a => a.kind_code == _npcMasterVO.code && a.kind == 2 ).ToList();

			// The sub list is built only when a sub NPC exists and stays null otherwise.
			if ( subNpcMasterVO != null ) {
				_touchSubNpcVoiceMasterVOs = MasterVO.Instance.voice_masters
					.Where( a => a.kind_code == _subNpcMasterVO.code && a.kind == 2 ).ToList();
			}

			// Example: if the saved code equals the sub NPC's code, _showMain is false and the sub
			// face opens. With no sub NPC, or any other saved code, the main face shows.
			_showMain = _subNpcMasterVO == null || _subNpcMasterVO.code != lastSelectedNpcVO;

			UpdateShowFaceScene();

			_changeButtonGO.SetActive( _subNpcMasterVO != null );

			// Passing true makes the first load show the login line rather than a random touch
			// line.
			ShowFaceScene( true );
		}

		public void OnClickChangeButton() {
			HideMessage();

			_showMain = !_showMain;

			UpdateShowFaceScene();
			ShowFaceScene( false );

			// The newly visible NPC's code is stored and saved, so the next Initialize opens on
			// the same face.
			if ( _showMain ) {
				SavableSingleton<HomeNpc>.Instance.npc_code = _npcMasterVO.code;
			} else if ( _subNpcMasterVO != null ) {
				SavableSingleton<HomeNpc>.Instance.npc_code = _subNpcMasterVO.code;
			}

			SavableSingleton<HomeNpc>.Instance.Save();
		}

		void ShowFaceScene( bool login ) {
			CancelLoading();

			if ( _showMain ) {
				if ( !_mainFaceSceneController.created ) {
					// The load callback shows a message and reapplies the scales once loading
					// finishes. An already created face just has its scale updated.
					_mainFaceSceneController.LoadNpcFaceScene( _npcMasterVO.FaceScenePath( SORTING_ORDER ), () => {
						ShowMessage( !login );
						UpdateShowFaceScene();
					}, SORTING_ORDER_NAME, SORTING_ORDER );
				} else {
					UpdateShowFaceScene();
				}
			} else {
				if ( !_subFaceSceneController.created ) {
					_subFaceSceneController.LoadNpcFaceScene( _subNpcMasterVO.FaceScenePath( SORTING_ORDER ), () => {
						ShowMessage( !login );
						UpdateShowFaceScene();
					}, SORTING_ORDER_NAME, SORTING_ORDER );
				} else {
					UpdateShowFaceScene();
				}
			}
		}

		void UpdateShowFaceScene() {
			// Hiding by zero scale keeps a loaded face scene alive for the next switch. The two
			// faces use different visible scales, 0.65 and 1.25.
			_mainFaceSceneController.transform.localScale = ( _showMain ) ? Vector3.one * 0.65f : Vector3.zero;
			_subFaceSceneController.transform.localScale = ( !_showMain ) ? Vector3.one * 1.25f : Vector3.zero;
		}


		void ShowMessage( bool isTouch ) {
			var voiceMasterVOs = _showMain ? _touchNpcVoiceMasterVOs :_touchSubNpcVoiceMasterVOs;
			// If the login entry is null, nothing is shown.
			var randomElement = isTouch ? voiceMasterVOs.Random() : _loginVoiceMasterVO;

			if ( randomElement == null ) {
				return;
			}

			// Any earlier timer is cancelled, so it cannot hide this message early.
			CancelShowingMessage();
			_messageText.text = randomElement.message;
			_messageContainer.SetActive( true );

			if ( _showMain ) {
				_mainFaceSceneController.PlayMotion( randomElement.motion_name );
			} else {
				_subFaceSceneController.PlayMotion( randomElement.motion_name );
			}

			float wait = 0f;

			// With the voice asset loaded, the message lasts one second past the clip but never
			// under 3 seconds: a 1.5 s clip gives 3 s and a 4 s clip gives 5 s. Without the asset,
			// it lasts 4 s.
			if ( SceneLoader.Instance.assetBundleNameToAssetMap.ContainsKey( randomElement.voice_path ) ) {
				var voiceData = ( (GameObject)SceneLoader.Instance.assetBundleNameToAssetMap[ randomElement.voice_path ] ).GetComponent< VoiceData >();
				SoundManager.Instance.PlayVoice( voiceData );
				wait = Mathf.Clamp( voiceData.audioClip.length + 1, 3f, float.PositiveInfinity );
			} else {
				wait = 4f;
			}

			_showMessageTimer = Utils.DelayCall( wait, HideMessage );
		}

		public void OnClick() {
			ShowMessage( true );
		}

		/// <summary>
		/// Also used as the timer callback. In that case CancelShowingMessage disposes the timer
		/// that just fired and clears the field.
		/// </summary>
		void HideMessage() {
			CancelShowingMessage();
			_messageContainer.SetActive( false );
		}

		void CancelLoading() {
			if ( _faceSceneLoader != null ) {
				_faceSceneLoader.Dispose();
				_faceSceneLoader = null;
			}
		}
	}
}
