/*
 * Shows one unit's detail panel: its info, flavor text, face scene and a voice button, plus
 * optional arrows that step to other units. Initialize stores the cursor and close callbacks, and
 * SetData then fills the panel for a unit code and starts an async face-scene load. Two load
 * subscriptions are kept, one for the face scene and one for voice. Each is disposed before a new
 * load starts, when the arrows move on, or on close. The view button swaps the info panel for the
 * face-scene view, and closing that view brings the info panel back.
 */
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared;
using UniLinq;
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

namespace Scenes.Book
{
	public class UnitDetailInfo : MonoBehaviour
	{
		//情報画面
		[SerializeField] private GameObject _infoModeParentGO;
		[SerializeField] private UnitInfo _unitInfo;
		[SerializeField] private Text _flavorText;
		[SerializeField] private FaceSceneController _faceSceneController;
		[SerializeField] private GameObject _voiceButtonGO;
		[SerializeField] private GameObject _leftArrowGO;
		[SerializeField] private GameObject _rightArrowGO;
		private int _voiceIndex = 0;
		private List<VoiceMasterVO> _voiceMasters = new List<VoiceMasterVO>();

		//フェイスシーン
		[SerializeField] private Unit.FaceSceneView _faceSceneView;
		private IDisposable _faceSceneLoadSub;
		private IDisposable _voiceLoadSub;
		private Action<int> _onClickCursor;
		private Action _onClose;

		/// <summary>
		/// Voice kind whose entry for this unit supplies the flavor text.
		/// </summary>
		private const int descriptionVoiceKind = 501;

		public void Initialize(Action<int> onClickCursor, Action onClickClose = null)
		{
			_onClickCursor = onClickCursor;
			_onClose = onClickClose;
			_faceSceneView.Initialize(() =>
			{
				_infoModeParentGO.SetActive(true);
				return;
			});
		}

		public void SetData(string unitCode)
		{
			gameObject.SetActive(true);

			_infoModeParentGO.SetActive(true);
			_faceSceneView.gameObject.SetActive(false);
			// The arrows are shown only when a cursor callback was given, so OnClickArrowButton is
			// not reached without one.
			_leftArrowGO.SetActive(_onClickCursor != null);
			_rightArrowGO.SetActive(_onClickCursor != null);

			// Disposes any face-scene load still pending for the previous unit before a new one
			// starts.
			DisposeFaceSceneLoadCallBack();
			var masterVO = MasterVO.Instance.UnitMasterDic[unitCode];
			_faceSceneLoadSub = SceneLoader.Instance.LoadAssetBundleAsync(masterVO.face_scene_image_path,
				                    asset =>
				{
					_faceSceneController.CreateFaceScene((GameObject)asset);
					_faceSceneController.SetSortingOrder("GlobalMenu", 2);
					DisposeFaceSceneLoadCallBack();
				});
			_unitInfo.Set(masterVO);
			// Find returns null when no kind 501 entry exists for this unit, so the text is then
			// left empty.
			var descriptionVoice = MasterVO.Instance.voice_masters.Find(a => a.kind == descriptionVoiceKind &&
				unitCode == a.kind_code);
			_flavorText.text = descriptionVoice != null ? descriptionVoice.message : string.Empty;

			// Voices are gathered in kind order summon, room, battle start, battle win, keeping
			// only labeled entries for this unit; the button is hidden when none are found.
			_voiceMasters.Clear();
			_voiceMasters.AddRange(MasterVO.Instance.voice_masters.Where(a => a.kind == (int)VoiceMasterVO.KIND_ENUM.SUMMON &&
			!string.IsNullOrEmpty(a.label) && a.kind_code == unitCode));
			_voiceMasters.AddRange(MasterVO.Instance.voice_masters.Where(a => a.kind == (int)VoiceMasterVO.KIND_ENUM.ROOM &&
			!string.IsNullOrEmpty(a.label) && a.kind_code == unitCode));
			_voiceMasters.AddRange(MasterVO.Instance.voice_masters.Where(a => a.kind == (int)VoiceMasterVO.KIND_ENUM.START_BATTLE &&
			!string.IsNullOrEmpty(a.label) && a.kind_code == unitCode));
			_voiceMasters.AddRange(MasterVO.Instance.voice_masters.Where(a => a.kind == (int)VoiceMasterVO.KIND_ENUM.WIN_BATTLE &&
			!string.IsNullOrEmpty(a.label) && a.kind_code == unitCode));
			_voiceIndex = 0;
			_voiceButtonGO.SetActive(_voiceMasters.Count > 0);
		}

		public void OnClickVoiceButton()
		{
			DisposeVoiceLoadCallBack();
			//ボイス再生
			_voiceLoadSub = SceneLoader.Instance.LoadAssetBundleAsync(_voiceMasters[_voiceIndex].voice_path,
				                asset =>
				{
					SoundManager.Instance.PlayVoice(((GameObject)asset).GetComponent<VoiceData>());
					DisposeVoiceLoadCallBack();
					// The index advances only after a load finishes, so with 3 voices the clicks
					// play 0, 1, 2, 0; a click before the load completes loads the same voice
					// again.
					_voiceIndex = (_voiceIndex + 1) % _voiceMasters.Count;
				});
		}

		public void OnClickViewButton()
		{
			// Does nothing until the load started in SetData has created the face scene.
			if(!_faceSceneController.created)
			{
				return;
			}

			_infoModeParentGO.SetActive(false);
			_faceSceneView.gameObject.SetActive(true);
			_faceSceneView.Show(_faceSceneController.transform.GetChild(0).gameObject);
		}

		private void DisposeFaceSceneLoadCallBack()
		{
			if(_faceSceneLoadSub != null)
			{
				_faceSceneLoadSub.Dispose();
				_faceSceneLoadSub = null;
			}
		}

		private void DisposeVoiceLoadCallBack()
		{
			if(_voiceLoadSub != null)
			{
				_voiceLoadSub.Dispose();
				_voiceLoadSub = null;
			}
		}

		public void OnClickArrowButton(int num)
		{
			DisposeFaceSceneLoadCallBack();
			DisposeVoiceLoadCallBack();
			_onClickCursor(num);
		}

		public void OnClickCloseButton()
		{
			DisposeFaceSceneLoadCallBack();
			DisposeVoiceLoadCallBack();
			_faceSceneController.Dispose();
			if(_onClose != null)
			{
				_onClose();
			}
			gameObject.SetActive(false);
		}
	}
}
