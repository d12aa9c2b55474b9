/*
 * Displays a unit face texture loaded asynchronously from an asset bundle, either by unit code
 * looked up in master data or by a direct path. Only one load subscription is held at a time; it
 * is disposed when a new load starts, when the load callback finishes, and in OnDestroy.
 */
using System;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.Icon {
    /// <summary>
    /// シンプルなユニットアイコン
    /// </summary>
    public class SimpleUnitIcon : MonoBehaviour {
        //-------------------------------------------------------
        // Variables
        //-------------------------------------------------------
        [SerializeField]
        private RawImage _unitIconRawImage = null;

        private IDisposable _loadSubscription = null;

        public void Set(string unitCode) {
            SetByPath(MasterVO.Instance.UnitMasterDic[unitCode].face_icon_path);
        }

        public void SetByPath(string path) {
            if(_unitIconRawImage != null) {
                // The image stays hidden from the start of a load until its texture arrives, so an
                // earlier texture is not shown in between.
                _unitIconRawImage.enabled = false;
                // A previous subscription is disposed here, so calling this again before the
                // first load completes cancels the older load.
                DisposeLoadSubscription();
                _loadSubscription = SceneLoader.Instance.LoadAssetBundleAsync(path, (asset) => {
                    // The image is checked again because the callback can run after the image or
                    // component has been destroyed.
                    if(_unitIconRawImage != null) {
                        _unitIconRawImage.texture = (Texture2D)asset;
                        DisposeLoadSubscription();
                        _unitIconRawImage.enabled = true;
                    }
                });
            }
        }

        public void SetImageColor(Color color) {
            if(_unitIconRawImage != null) {
                _unitIconRawImage.color = color;
            }
        }

        private void DisposeLoadSubscription() {
            if(_loadSubscription != null) {
                _loadSubscription.Dispose();
                _loadSubscription = null;
            }
        }

        void OnDestroy() {
            DisposeLoadSubscription();
        }
    }
}
