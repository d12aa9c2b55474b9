/*
 * Shows an NPC face model on the home screen, turns its gaze toward where the player touches, and
 * plays voice lines with a text bubble. Initialize stores the NPC and an optional login line,
 * keeps that NPC's touch-home voice lines, and starts loading the face asset bundle. The load
 * callback builds the face, a look target and a look controller, takes the model's Animator, and
 * plays the login line. After each touch, a timer later tweens the gaze target back to a default
 * spot. Clicks play a random touch line. Pending work is held in fields so it can be cancelled
 * before it is replaced.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Extensions;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using DG.Tweening;
using Live2D.Cubism.Framework.LookAt;
using Live2D.Cubism.Rendering;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Home
{
	public class HomeFaceSceneController : FaceSceneController
	{
        #region Construction

        [SerializeField]
        private Transform _targetContainer;
        [SerializeField]
        private GameObject _messageContainer;
        [SerializeField]
        private Text _messageText;
        [SerializeField]
        private string _sortingLayerName = "Default";
        [SerializeField]
        private int _sortingOrder = 50;
        /// <summary>
        /// Anchored position that the gaze target returns to after the timeout.
        /// </summary>
        [SerializeField]
        private Vector2 _defaultTargetPosition = new Vector2(238.2f, 384.5f);
        /// <summary>
        /// Also the minimum time a message bubble stays visible.
        /// </summary>
        [SerializeField]
        private float _targetTimeoutSeconds = 3f;
        [SerializeField]
        private float _targetTweeningSeconds = 0.5f;

        #endregion Construction

        #region Functions

        #region private func

        /// <summary>
        /// True on every frame while a touch is held, but for the mouse only on the frame the left
        /// button goes down.
        /// </summary>
        private bool IsTouched {
            get {
                return Input.touchCount > 0 || Input.GetMouseButtonDown (0);
            }
        }

		void OnDestroy()
		{
			DestroyMaterials();
            CancelShowingMessage();
		}

        public void OnClick()
        {
            ShowMessage(true);
        }

        #endregion private func


        #region public func

        public void Initialize(NpcMasterVO npcMasterVO, VoiceMasterVO loginVoiceMaster)
        {
            this._npcMasterVO = npcMasterVO;
            _loginVoiceMasterVO = loginVoiceMaster;
            _touchVoiceMasterVOs = MasterVO.Instance.voice_masters
                .Where(a => a.npc_code == npcMasterVO.code && a.kind == (int)VoiceMasterVO.KIND_ENUM.TOUCH_HOME_SCENE)
                .ToList();

            LoadNpcFaceScene();
        }

        /// <summary>
        /// Declared with new, so the pending load is cancelled only when Dispose is called through
        /// this type.
        /// </summary>
        public new void Dispose()
        {
            CancelFaceSceneLoading();
            base.Dispose();
        }

        void Update()
        {
            if (IsTouched)
            {
                OnTouch();
            }
            base.Update();
        }

        void OnTouch()
        {
            // The target and look controller only exist after the load callback, so touches before
            // then are ignored.
            if (cubismRenderController == null)
            {
                return;
            }

            Vector3 mouthPosition = Input.mousePosition;
            Debug.Log("OnTouch: " + mouthPosition);

            // A position at or above this value on either axis leaves the target unchanged.
            if (mouthPosition.x >= 1.7014117e+38f ||
                mouthPosition.y >= 1.7014117e+38f)
            {
                return;
            }
            // Screen pixels are used directly as the anchored offset from the container's
            // bottom-left corner, and z is dropped.
            _targetTransform.anchoredPosition = mouthPosition;
            _cubismLookController.Target = _targetTransform.gameObject;
            // Each touch restarts the countdown, so the gaze holds until the timeout passes after
            // the last touch.
            SetTimerToResetTargetPosition();
        }

        #endregion public func

        RectTransform CreateTargetTransform()
        {
            var target = new GameObject();
            target.AddComponent<CubismLookTargetBehaviour>();
            var rectTransform = target.AddComponent<RectTransform>();
            // Both anchors at zero make anchoredPosition measure from the parent's bottom-left
            // corner; the false argument keeps these local values when parenting.
            rectTransform.anchorMin = Vector2.zero;
            rectTransform.anchorMax = Vector2.zero;
            rectTransform.SetParent(_targetContainer, false);
            return rectTransform;
        }

        CubismLookController AddCubismLookController()
        {
            var cubismModel = cubismRenderController.gameObject;
            var cubismLookController = cubismModel.AddComponent<CubismLookController>();
            cubismLookController.Refresh();
            return cubismLookController;
        }

        void LoadNpcFaceScene()
        {
            _faceSceneLoader = SceneLoader.Instance.LoadAssetBundleAsync(
                _npcMasterVO.FaceScenePath(),
                asset =>
                {
                    // Clears the loader handle now that the asset has arrived, so a later Dispose
                    // has nothing to cancel.
                    CancelFaceSceneLoading();
                    base.CreateFaceScene((GameObject)asset, _sortingLayerName, _sortingOrder);
                    _targetTransform = CreateTargetTransform();
                    _cubismLookController = AddCubismLookController();
                    _animator = cubismRenderController.GetComponent<Animator>();
                    // The login line plays only when Initialize was given one.
                    if (_loginVoiceMasterVO != null)
                    {
                        ShowMessage(false);
                    }
                });
        }

        void CancelFaceSceneLoading()
        {
            if (_faceSceneLoader == null) {
                return;
            }
            _faceSceneLoader.Dispose();
            _faceSceneLoader = null;
        }

        void SetTimerToResetTargetPosition()
        {
            // Stops any earlier timer or return tween first. For example, touches at 0 s and 2 s
            // start the return at 5 s, and it ends at 5.5 s.
            CancelTimerToResetTargetPosition();
            _targetPositionTimer = Utils.DelayCall(_targetTimeoutSeconds, () =>
            {
                CancelTimerToResetTargetPosition();
                _targetPositionTweener = _targetTransform.DOAnchorPos(_defaultTargetPosition, _targetTweeningSeconds);
            });
        }

        void CancelTimerToResetTargetPosition()
        {
            if (_targetPositionTweener != null)
            {
                // The false argument stops the tween where it is instead of jumping to its end
                // position.
                _targetPositionTweener.Kill(false);
                _targetPositionTweener = null;
            }
            if (_targetPositionTimer != null)
            {
                _targetPositionTimer.Dispose();
                _targetPositionTimer = null;
            }
        }

        void ShowMessage(bool isTouch)
        {
            // A null choice shows nothing and leaves the current bubble and its timer untouched.
            VoiceMasterVO voiceMasterVO = isTouch ? _touchVoiceMasterVOs.Random() : _loginVoiceMasterVO;
            if (voiceMasterVO == null)
            {
                return;
            }

            // Cancelling first stops the previous line's timer from hiding this message early.
            CancelShowingMessage();
            _messageText.text = voiceMasterVO.message;
            _messageContainer.SetActive(true);

            AnimatorExtensions.Play(_animator, voiceMasterVO.motion_name);

            // If the voice asset isn't in the loaded map, no voice plays and the hide timer is set
            // with zero delay.
            var displayTime = 0f;
            if (SceneLoader.Instance.assetBundleNameToAssetMap.ContainsKey(voiceMasterVO.voice_path))
            {
                var voiceData = ((GameObject)SceneLoader.Instance.assetBundleNameToAssetMap[voiceMasterVO.voice_path]).GetComponent<VoiceData>();
                SoundManager.Instance.PlayVoice(voiceData);
                // Clip length plus one second, but never less than the timeout: a 1.2 s clip gives
                // 3 s and a 4.5 s clip gives 5.5 s.
                displayTime = Mathf.Clamp(voiceData.audioClip.length + 1f, _targetTimeoutSeconds, float.PositiveInfinity);
            }

            _showMessageTimer = Utils.DelayCall(displayTime, () =>
            {
                CancelShowingMessage();
                _messageContainer.SetActive(false);
            });

        }

        void CancelShowingMessage()
        {
            if (_showMessageTimer == null)
            {
                return;
            }
            _showMessageTimer.Dispose();
            _showMessageTimer = null;
        }

        #endregion Functions

        #region Definitions

        /// <summary>
        /// Non-null only while the face bundle is still loading.
        /// </summary>
        IDisposable _faceSceneLoader;
        NpcMasterVO _npcMasterVO;
        /// <summary>
        /// Null until the load callback runs.
        /// </summary>
        RectTransform _targetTransform;
        CubismLookController _cubismLookController;
        IDisposable _targetPositionTimer;
        Tweener _targetPositionTweener;
        VoiceMasterVO _loginVoiceMasterVO;
        List<VoiceMasterVO> _touchVoiceMasterVOs;
        IDisposable _showMessageTimer;
        Animator _animator;

        #endregion Definitions
    }
}
