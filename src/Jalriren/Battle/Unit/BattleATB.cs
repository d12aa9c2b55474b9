/*
 * Tracks how full a unit's turn gauge is, both as a fraction and in seconds, from the server
 * values in the unit VO. SyncATBTimer sets a base from the server's elapsed time plus the time
 * since the unit's last action. UpdateATBTimer then adds frame time on top each frame until
 * stopped or synced again.
 */
using UnityEngine;

namespace Jalriren.Battle.Unit
{
    public class BattleATB
    {
        private VO.UnitVO _unitVO;
        /// <summary>
        /// Milliseconds of the turn already elapsed at the last sync.
        /// </summary>
        private int _leftMsecOnServer;
        /// <summary>
        /// Frame milliseconds added since the last sync.
        /// </summary>
        private int _totalDeltaTime;
        private float _nowSec;
        private float _nowPer;

        public float nowPer
        {
            get
            {
                return _nowPer;
            }
        }

        public float nowSec
        {
            get
            {
                return _nowSec;
            }
        }

        public bool stop { get; set; }

        public BattleATB(VO.UnitVO a_unitVO)
        {
            _unitVO = a_unitVO;
        }

        public void Dispose()
        {
            _unitVO = null;
        }

        //攻撃モーションから戻ってきた時にサーバーとの時間を合わせる
        public void SyncATBTimer()
        {
            double nowUnixTime = Util.Utils.UnixTime();
            double lastActUnixTime = _unitVO.unixTime;

            // Seconds since the unit's last action, corrected by the current battle's
            // unixTimeOffset.
            double time = nowUnixTime - lastActUnixTime - Core.App.core.currentBattle.unixTimeOffset;

            // Scaled by Time.timeScale; for example, 1.5 s at timeScale 2 gives 3000 ms.
            int callDeltaTime = (int)(time * 1000d * Time.timeScale);
            // Total minus until_next_turn is the time already elapsed; for example, 5000 − 3000 +
            // 500 gives 2500.
            _leftMsecOnServer = _unitVO.atb_total_msec - _unitVO.until_next_turn + callDeltaTime;

            _totalDeltaTime = 0;
        }

        public void UpdateATBTimer()
        {
            if (stop)
            {
                return;
            }

            // Truncated per frame, so 16.7 ms counts as 16. Continuing the example, one second
            // later the time left is 5000 − 2500 − 1000 = 1500.
            _totalDeltaTime += (int)(Time.deltaTime * 1000f);

            //現在のATB残り時間
            var leftMsec = _unitVO.atb_total_msec - _leftMsecOnServer - _totalDeltaTime;

            //0以下の場合は0
            if (leftMsec < 0)
            {
                leftMsec = 0;
            }

            // Zero means the turn is due, so the gauge is full.
            if (_unitVO.until_next_turn == 0)
            {
                leftMsec = 0;
            }

            // Stun overrides both cases above and shows an empty gauge.
            if (_unitVO.hasStun)
            {
                //スタンの場合はゲージを溜める演出をしない
                leftMsec = _unitVO.atb_total_msec;
            }

            //ATBがない時はならない
            if (_unitVO.until_next_turn < 0)
            {
                // nowSec keeps its last value in this case.
                _nowPer = 0;
                return;
            }

            // For example, a total of 5000 with 1500 left gives 0.7 and nowSec 3.5.
            _nowPer = (float)(_unitVO.atb_total_msec - leftMsec) / (float)_unitVO.atb_total_msec;
            _nowSec = _unitVO.atb_total_msec * _nowPer / 1000;
        }
    }
}
