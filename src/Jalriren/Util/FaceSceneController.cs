/*
 * Holds one face scene instantiated from a prefab under this object and treats it differently when
 * its root has a Live2D Cubism render controller. CreateFaceScene destroys any previous scene,
 * creates the new one and sets its sorting; for Live2D it also scales the model up and parks it
 * far away. Update then copies this object's CanvasGroup alpha into the model's opacity each frame
 * and moves the model back to the origin a few frames later. Renderer materials are destroyed when
 * this object is destroyed.
 */
using System;
using UnityEngine;
using Live2D.Cubism.Rendering;

namespace Jalriren.Util
{
    public class FaceSceneController : MonoBehaviour
    {
        private const float LIVE_2D_SCALE = 1000f;
        private GameObject _createdObject;
        private CubismRenderController _cubismRenderController;
        private CanvasGroup _canvasGroup;
        /// <summary>
        /// Counts Update calls since the last Dispose; it sets the frame on which a parked Live2D
        /// model is moved back.
        /// </summary>
        private int _live2dFrame;

        public CubismRenderController cubismRenderController
        {
            get
            {
                // Null while nothing is created, so every Live2D check is false then.
                if (_createdObject == null) return null;

                if (this._cubismRenderController == null)
                {
                    // Looked up on the created root only, not on its children, and cached until
                    // Dispose.
                    this._cubismRenderController = _createdObject.GetComponent<CubismRenderController>();
                }
                return this._cubismRenderController;
            }
        }

        public bool madeByLive2D
        {
            get { return this.cubismRenderController != null; }
        }

        public bool created
        {
            get { return this._createdObject != null; }
        }

        public void CreateFaceScene(GameObject prefab, String sortingLayerName = "Default", int orderInLayer = 0)
        {
            Dispose();

            _createdObject = GameObject.Instantiate(prefab, transform);

            SetSortingOrder(sortingLayerName, orderInLayer);

            if (madeByLive2D)
            {
                _createdObject.transform.localScale = LIVE_2D_SCALE * Vector3.one;
                _createdObject.transform.position = 100000 * Vector2.one;
            }

            _canvasGroup = transform.GetComponent<CanvasGroup>();

            // Runs the first step at once, so the opacity matches the canvas group before the
            // first frame.
            Update();
        }

        protected void Update()
        {
            if (!madeByLive2D) return;

            if (_canvasGroup != null)
            {
                cubismRenderController.Opacity = _canvasGroup.alpha;
            }
            // Trace: Dispose sets the count to 0 and CreateFaceScene's own Update call raises it
            // to 1. The next frame raises it to 2, and the frame after that sees 2 and sets
            // localPosition to zero.
            if (_live2dFrame == 2)
            {
                _createdObject.transform.localPosition = Vector2.zero;
            }

            this._live2dFrame++;
        }

        public void SetSortingOrder(String sortingLayerName = "Default", int orderInLayer = 0)
        {
            // Non-Live2D scenes keep the sorting from their prefab.
            if (cubismRenderController != null)
            {
                cubismRenderController.SortingLayer = sortingLayerName;
                cubismRenderController.SortingOrder = orderInLayer;
            }
        }

        /// <summary>
        /// Can be called when nothing has been created. It also resets the frame count, so the
        /// return to the origin is timed afresh for the next scene.
        /// </summary>
        public void Dispose()
        {
            _live2dFrame = 0;
            if (_createdObject != null)
            {
                Destroy(_createdObject);
                _createdObject = null;
            }
            _cubismRenderController = null;
            _canvasGroup = null;
        }

        #region しゃーなしだ
        // マテリアルを破棄しないとメモリリークする。
        // マテリアルの破棄は DestroyMaterials()

        private void OnDestroy() { DestroyMaterials(); }

        public void DestroyMaterials()
        {
            // Searches all children, so it finds a model that is still present at destruction, and
            // destroys each renderer's material at once.
            var renderController = transform.GetComponentInChildren<CubismRenderController>();
            if (renderController != null)
            {
                foreach (var renderer in renderController.Renderers)
                {
                    GameObject.DestroyImmediate(renderer.Material);
                }
            }
        }

        #endregion
    }
}
