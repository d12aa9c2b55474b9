/*
 * Shows a player unit's HP and MP gauges and buff icons, read each frame from the unit info passed
 * to Init. Units flagged in_first_order_party have their general info object hidden and their
 * gauges never refreshed.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Battle.UI
{
    public class UpperPlayerUnitInfo : UpperUnitInfo
    {
        private Unit.PlayerBattleUnitInfo unitInfo { get; set; }
        /// <summary>
        /// Cached once in Init and not re-read.
        /// </summary>
        private bool _inFirstOrderParty;

        [SerializeField]
        private Image _mpGauge;
        [SerializeField]
        private GameObject _notShowInFirstPartyGO;

        public void Init(Unit.PlayerBattleUnitInfo info)
        {
            InitBuffFrame(3);
            info.OnBuffNotify += _buffFrame.BuffNotify;

            unitInfo = info;
            _inFirstOrderParty = info.unit_vo.in_first_order_party;
            if (_inFirstOrderParty)
            {
                //汎用情報を表示しない
                _notShowInFirstPartyGO.SetActive(false);
            }
        }

        private void Update()
        {
            if (_buffFrame == null || _ignoreFlag)
            {
                return;
            }
            // For such units neither the gauges nor the buff icons are refreshed.
            if (_inFirstOrderParty)
            {
                return;
            }

            // battle_real_hp is divided by a float max_hp; for example, 40 of 160 gives 0.25.
            _hpGauge.fillAmount = unitInfo.battle_real_hp / (float)unitInfo.max_hp;
            _mpGauge.fillAmount = unitInfo.real_mp / (float)unitInfo.max_mp;
            _buffFrame.Update();
        }

        public void Dispose()
        {
            // Clearing the event removes every handler, including the buff frame handler added in
            // Init, before the frame is disposed.
            unitInfo.OnBuffNotify = null;

            _buffFrame.Dispose();
            _buffFrame = null;
        }
    }
}
