/*
 * Scrolls a RawImage's texture by shifting its uvRect each frame at _moveUPerSec and _moveVPerSec
 * while keeping width and height at 1. StartMove resets the offset and subscribes to this object's
 * Update stream through UniRx; EndMove resets the offset and disposes that subscription.
 */
using System;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
    /// <summary>
    /// マテリアルのテクスチャ移動させる
    /// </summary>
    [RequireComponent(typeof(RawImage))]
    public class UVLinearMove : MonoBehaviour
    {
        [SerializeField] float _moveUPerSec;
        [SerializeField] float _moveVPerSec;

        RawImage _rawImage;
        IDisposable _moveSubscription;

        RawImage rawImage
        {
            get
            {
                if (_rawImage == null)
                {
                    _rawImage = GetComponent<RawImage>();
                }
                return _rawImage;
            }
        }

        public void StartMove()
        {
            rawImage.uvRect = new Rect(0, 0, 1, 1);
            _moveSubscription = this.transform.UpdateAsObservable().Subscribe(_ =>
            {
                // The offset accumulates from the current uvRect and scales with deltaTime, so
                // speed is in UV units per second regardless of frame rate.
                rawImage.uvRect =
                  new Rect(rawImage.uvRect.x + _moveUPerSec * Time.deltaTime,
                           rawImage.uvRect.y + _moveVPerSec * Time.deltaTime,
                           1, 1);
            });
        }

        public void EndMove()
        {
            rawImage.uvRect = new Rect(0, 0, 1, 1);
            _moveSubscription?.Dispose();
            _moveSubscription = null;
        }
    }
}
