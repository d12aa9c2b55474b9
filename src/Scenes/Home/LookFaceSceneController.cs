/*
 * Adds gaze tracking to a Live2D face scene. After LoadNpcFaceScene builds the face, it creates an
 * invisible target RectTransform and a CubismLookController aimed at it. Each frame with touch
 * input moves the target to the pointer position. Three seconds after the last touch, a DOTween
 * tween eases the target back to its default position. Only the newest face load and the newest
 * reset timer are kept, because earlier ones are disposed first.
 */
using Jalriren.SceneController;
using Jalriren.Util;
using System;
using DG.Tweening;
using Live2D.Cubism.Framework.LookAt;
using UnityEngine;
using Object = UnityEngine.Object;
using Jalriren.Core;

namespace Scenes.Home
{
    /// <summary>
    /// 目線が動くFaceSceneを表示する
    /// </summary>
    public class LookFaceSceneController : FaceSceneController
    {
        [SerializeField] private Transform _targetContainer;
        [SerializeField] private Vector2 _defaultTargetPosition = new Vector2(238.2f, 384.5f);
        [SerializeField] private float _targetTweeningSeconds = 0.5f;

        private IDisposable _faceSceneLoader;

        /// <summary>
        /// A held finger counts on every frame, but the mouse counts only on the frame its button
        /// goes down. Holding a touch therefore keeps restarting the reset timer.
        /// </summary>
        private bool IsTouched
        {
            get { return Input.touchCount > 0 || Input.GetMouseButtonDown(0); }
        }

        private RectTransform _targetTransform;
        private CubismLookController _cubismLookController;

        private IDisposable _targetPositionTimer;
        private Tweener _targetPositionTweener;

        private Animator _animator;

        private void OnDestroy()
        {
            DestroyMaterials();
        }

        public void Dispose()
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

        private void OnTouch()
        {
            // Touches before a face scene is loaded are ignored.
            if (cubismRenderController == null) return;

            var pos = Input.mousePosition;
            Debug.Log("OnTouch: " + pos);

            // Positions at or above half of float.MaxValue are treated as invalid and dropped.
            const float invalidValue = float.MaxValue / 2;
            if (pos.x >= invalidValue || pos.y >= invalidValue) return;

            _targetTransform.anchoredPosition = pos;
            _cubismLookController.Target = _targetTransform.gameObject;

            SetTimerToResetTargetPosition();
        }

        private RectTransform CreateTargetTransform()
        {
            var go = new GameObject();
            go.AddComponent<CubismLookTargetBehaviour>();
            var rt = go.AddComponent<RectTransform>();
            // Zero anchors make anchoredPosition an offset from the container's bottom-left
            // corner, which is the same origin Input.mousePosition uses.
            rt.anchorMin = Vector2.zero;
            rt.anchorMax = Vector2.zero;
            rt.SetParent(_targetContainer, false);

            return rt;
        }

        private CubismLookController AddCubismLookController()
        {
            var go = cubismRenderController.gameObject;
            var cubismLookController = go.AddComponent<CubismLookController>();
            cubismLookController.Refresh();

            return cubismLookController;
        }

        public void LoadNpcFaceScene(string path, Action onLoadEnd, string sortingLayerName, int sortingOrder)
        {
            // A pending load is disposed, so only the latest request's callback builds a face.
            CancelFaceSceneLoading();
            _faceSceneLoader = SceneLoader.Instance.LoadAssetBundleAsync(path, (asset) =>
            {
                CancelFaceSceneLoading();

                // The look controller and animator are taken from cubismRenderController, so these
                // steps come after CreateFaceScene, and onLoadEnd runs last.
                CreateFaceScene((GameObject)asset, sortingLayerName, sortingOrder);
                _targetTransform = CreateTargetTransform();
                _cubismLookController = AddCubismLookController();
                _animator = cubismRenderController.GetComponent<Animator>();
                onLoadEnd();
            });
        }

        private void CancelFaceSceneLoading()
        {
            if (_faceSceneLoader == null) return;

            _faceSceneLoader.Dispose();
            _faceSceneLoader = null;
        }

        private void SetTimerToResetTargetPosition()
        {
            CancelTimerToResetTargetPosition();
            // For example, a touch followed by none for 3 seconds starts a tween back to
            // _defaultTargetPosition lasting _targetTweeningSeconds, 0.5 by default.
            _targetPositionTimer = Utils.DelayCall(3f, () =>
            {
                CancelTimerToResetTargetPosition();
                _targetPositionTweener = _targetTransform.DOAnchorPos(_defaultTargetPosition, _targetTweeningSeconds);
            });
        }

        private void CancelTimerToResetTargetPosition()
        {
            // A running return tween is killed as well, so an old tween cannot pull the target
            // away from a new touch.
            if (_targetPositionTweener != null)
            {
                _targetPositionTweener.Kill();
                _targetPositionTweener = null;
            }

            if (_targetPositionTimer != null)
            {
                _targetPositionTimer.Dispose();
                _targetPositionTimer = null;
            }
        }

        /// <param name="motionName">モーション名</param>
        public void PlayMotion(string motionName)
        {
            AnimatorExtensions.Play(_animator, motionName, -1, 0f, string.Empty);
        }
    }
}
