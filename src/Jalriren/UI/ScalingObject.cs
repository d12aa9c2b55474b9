/*
 * Animates the object's scale between _fromScale and _toScale. _sinCurve picks, each frame,
 * between a smooth sine swing and a constant-rate ramp that reverses at each end. Both modes share
 * _elapsedTime.
 */
using UnityEngine;

namespace Jalriren.UI
{
    /// <summary>
    /// OBjectのスケーリングをスクリプトで指定できる
    /// </summary>
    public class ScalingObject : MonoBehaviour
    {
        private float _elapsedTime = 0f;
        private bool _isScaleDown = false;

        // 最初の大きさ.
        [SerializeField]
        Vector2 _fromScale = Vector2.zero;

        // 最後の大きさ.
        [SerializeField]
        Vector2 _toScale = Vector2.one;

        // 最初から最後まで変化する時間.
        [SerializeField]
        private float _cycleTime = 1f;

         // サインカーブで制御するかフラグ
        [SerializeField]
        private bool _sinCurve = true;

        void Update()
        {
            if (_sinCurve)
            {
                ScalingForSinCurve();
            }
            else
            {
                ScalingForConstant();
            }
        }

        /// <summary>
        /// サインカーブでスケーリング
        /// </summary>
        void ScalingForSinCurve()
        {
            _elapsedTime += Time.deltaTime;
            var rad = _elapsedTime * Mathf.PI / _cycleTime;
            var sin = Mathf.Sin(rad);
            // t is half the span, so the scale swings about the midpoint. Since rad reaches π
            // after one _cycleTime, a full swing (midpoint, _toScale, _fromScale and back) takes
            // twice _cycleTime. For example, from 0 to 1 gives 0.5 + 0.5·sin.
            var t = (_toScale - _fromScale) * 0.5f;
            var lerp = _fromScale + t + t * sin;
            transform.localScale = new Vector3(lerp.x,lerp.y,1);
        }

        /// <summary>
        /// 一定の速度でスケーリング
        /// </summary>
        void ScalingForConstant()
        {
            if ( ! _isScaleDown ) {
                _elapsedTime += Time.deltaTime;
            } else {
                _elapsedTime -= Time.deltaTime;
            }

            // t goes from 0 to 1 over half of _cycleTime, so one rise and fall take a whole
            // _cycleTime. Lerp clamps the small overshoot at either end.
            var t = _elapsedTime / (_cycleTime / 2);
            this.transform.localScale = Vector2.Lerp(_fromScale, _toScale, t );
            if ( _elapsedTime > _cycleTime / 2 ) {
                _isScaleDown = true;
            }

            if ( _elapsedTime < 0 ) {
                _isScaleDown = false;
            }
        }
    }
}
