/*
 * Extends the upper enemy info panel for bosses with a barrier gauge. While the enemy has a
 * barrier, the panel shows the gauge and the barrier attribute icon and refreshes the fill on
 * every UpdateInfo. Once barrier hp reaches zero or below, it hides both and shows the broken
 * barrier marker.
 */
using Jalriren.Battle.Unit;
using Jalriren.Constant;
using Jalriren.Core;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared.Icon;

namespace Jalriren.Battle.UI
{
	public class UpperBossUnitInfo : UpperEnemyUnitInfo
	{
		[SerializeField] private Image _barrierGauge;
		[SerializeField] private GameObject _brokenBarrierGO;
		[SerializeField] private AttrIcon _barrirAttrIcon;

		public override void Init(EnemyBattleUnit unit)
		{
			// The buff frame type is chosen before base.Init receives the unit.
			InitBuffFrame(BuffFrameType.Len6);
			base.Init(unit);
            if(enemyBattleUnit.enemyUnitVO.hasBarrier)
            {
                 _barrierGauge.gameObject.SetActive(true);
                _brokenBarrierGO.gameObject.SetActive(false);
                _barrirAttrIcon.gameObject.SetActive(true);
                _barrirAttrIcon.Set(enemyBattleUnit.enemyUnitVO.barrirAttr);
            }else{
                DisactiveBarrier();
            }
		}

		protected override void UpdateInfo()
		{
			base.UpdateInfo();
            // Enemies without a barrier skip the gauge entirely, since Init has already hidden
            // their barrier UI.
            if(!enemyBattleUnit.enemyUnitVO.hasBarrier) return;
            // The float cast makes this a floating-point division, so 300 of 1200 barrier hp gives
            // a fill of 0.25.
            _barrierGauge.fillAmount = (float)(enemyBattleUnit.enemyUnitVO.real_barrier_hp) / enemyBattleUnit.enemyUnitVO.max_barrier_hp;
            if(enemyBattleUnit.enemyUnitVO.real_barrier_hp <= 0)
            {
                DisactiveBarrier();
            }
		}

        private void DisactiveBarrier()
        {
            _barrierGauge.gameObject.SetActive(false);
            _brokenBarrierGO.gameObject.SetActive(true);    
            _barrirAttrIcon.gameObject.SetActive(false);            
        }
	}
}
