/*
 * Holds the UnitVO for the normal attack button and classifies why the unit cannot act. Initialize
 * sets the unit and Dispose clears it; with no unit, the button is classified as Disable.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Battle.Unit;
using Jalriren.VO;
using Jalriren.Core;
using UnityEngine.EventSystems;

namespace Jalriren.Battle.UI
{
    public class NormalAttackButton : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
    {
		protected enum NoUseReason
		{
			Enable,
			AlreadySelected,
			TargetStatus,
			HasStun,
			HasBerserker,
            Dead,
            Disable
		}

		private UnitVO _unitVO;
		public UnitVO unitVO { get { return _unitVO; }}
		public BattleUIManager uiManager { get { return App.core.currentBattle.uiManager; }}

		public void Initialize(UnitVO unitVO)
		{
			_unitVO = unitVO;
		}

		public void Dispose()
		{
			_unitVO = null;
		}
		
		void Update()
		{
		}

		/// <summary>
		/// The checks run in order and the first match wins. For example, a stunned unit with 0 HP
		/// reports Dead, and a living stunned unit whose action is already selected reports
		/// AlreadySelected.
		/// </summary>
		private NoUseReason ConfirmInteractable()
		{
            if(_unitVO == null)
                return NoUseReason.Disable;

			if(_unitVO.real_hp <= 0)
				return NoUseReason.Dead;

            if(_unitVO.action_inquiry)
                return NoUseReason.AlreadySelected;

            if(_unitVO.hasStun)
                return NoUseReason.HasStun;

			if(_unitVO.hasBerserker)
				return NoUseReason.HasBerserker;

			return NoUseReason.Enable;
		}

        public void OnPointerDown(PointerEventData eventData)
        {
        }

        public void OnPointerUp(PointerEventData eventData)
        {
        }
    }
}
