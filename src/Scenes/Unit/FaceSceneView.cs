/*
 * Shows a zoomable, rotatable copy of a face-scene object. Initialize sets up the pinch handler
 * and stores the close callback, and it is needed before the first Show. Show clones the given
 * object under the view's parent. It tunes the pinch limits depending on whether the clone is a
 * Live2D Cubism model or a plain image, then slides the content into place. The rotate button
 * toggles the clone between 0 and 90 degrees around Z. Close destroys the clone and any running
 * tween, resets the rotation flag and calls the callback.
 */
using Jalriren.Core;
using Live2D.Cubism.Rendering;
using Scenes.Shared;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Unit
{
    public class FaceSceneView : MonoBehaviour
    {
        private System.Action _onClose;
        /// <summary>
        /// Holds only the running rotation tween. It is cleared when the tween completes or when a
        /// new rotation or a close starts.
        /// </summary>
        private GoTween _rotationTween;
        private GameObject _clonedFaceSceneGO;
        private bool _rotated;
        [SerializeField] private PinchEventHandler _pointerEvent;
        [SerializeField] private Transform _faceSceneParent;

        public void Initialize(System.Action onClose)
        {
            _pointerEvent.Initialize();
            _onClose = onClose;
        }

        public void Show(GameObject faceSceneGO)
        {
            _clonedFaceSceneGO = Instantiate(faceSceneGO, _faceSceneParent);
            // When AddComponent yields null, the RectTransform the clone already has is fetched
            // instead.
            var imageRectTrans = _clonedFaceSceneGO.AddComponent<RectTransform>();

            if(imageRectTrans == null)
                imageRectTrans = _clonedFaceSceneGO.GetRectTransform();
             
            RectTransform imageBGRectTrans = null;

            // A Cubism model is sized in its own small units, so its pinch limits and rate are
            // about 1000 times those used for the 1024-sized image.
            if(_clonedFaceSceneGO.GetComponent<CubismRenderController>() != null)
            {
                imageRectTrans.sizeDelta = Vector2.one * 1.5f;
                _pointerEvent.maxScale = 3000f;
                _pointerEvent.minScale = 500f;
                _pointerEvent.multiPinchRate = 1000f;
            }
            else
            {
                imageRectTrans.sizeDelta = Vector2.one * 1024f;
                // Only the image branch has a background: the child named "Image" under the clone.
                imageBGRectTrans = imageRectTrans.FindDeep("Image", false).GetRectTransform();
                _pointerEvent.maxScale = 3f;
                _pointerEvent.minScale = 0.5f;
                _pointerEvent.multiPinchRate = 1f;
            }
            _pointerEvent.content = imageRectTrans;

            if(imageBGRectTrans != null)
            {
                // The image slides to x 0 while keeping the background's current y, and the
                // background slides to the origin. Both tweens take 0.25 s.
                imageRectTrans.anchoredPositionTo(0.25f, new Vector2(0f, imageBGRectTrans.anchoredPosition.y), GoEaseType.CubicOut);
                imageBGRectTrans.anchoredPositionTo(0.25f, Vector2.zero, GoEaseType.CubicOut);
            }
            else
            {
                imageRectTrans.anchoredPositionTo(0.25f, Vector2.zero, GoEaseType.CubicOut);
            }
            gameObject.SetActive(true);
        }

        public void OnClickRotateButton()
        {
            // Any tween still running is destroyed first. A tap during a turn therefore starts a
            // fresh tween from the current angle toward the other target.
            DisposeTween();

            if(!_rotated)
            {
                _rotationTween = _clonedFaceSceneGO.transform.localRotationTo(0.25f, Vector3.forward * 90, GoEaseType.CubicOut);
            }
            else
            {
                _rotationTween = _clonedFaceSceneGO.transform.localRotationTo(0.25f, Vector3.zero, GoEaseType.CubicOut);
            }
            _rotationTween.setOnCompleteHandler(_ =>
            {
                DisposeTween();
            });
            _rotationTween.play();
            // The flag flips as soon as the tween starts, so the next tap always heads for the
            // opposite angle.
            _rotated = !_rotated;
        }

        public void OnClickCloseButton()
        {
            DisposeTween();
            if(_clonedFaceSceneGO != null)
            {
                Destroy(_clonedFaceSceneGO);
                _clonedFaceSceneGO = null;
            }
            // The flag is reset so that the next clone, which starts at zero rotation, rotates to
            // 90 degrees first.
            _rotated = false;
            gameObject.SetActive(false);
            if(_onClose != null)
                _onClose();
        }

        private void DisposeTween()
        {
            if(_rotationTween != null)
            {
                _rotationTween.destroy();
                _rotationTween = null;
            }
        }
    }
}
