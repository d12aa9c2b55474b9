/*
 * A battle skill button built on ActionIcon. Each frame it recomputes usability, fills the recast
 * image from the ability's remaining milliseconds, and tints the MP cost red while the unit cannot
 * afford it. Pressing shrinks the icon. Releasing restores its size and, when the button is usable
 * and holds an ability, calls the callback given to Init with the ability's master data, then
 * plays the select sound. Without Init, a release still plays the sound but calls nothing.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.Core;
using System;
using Jalriren.Battle.Unit;
using Scenes.Shared.Icon;
using Scenes.Shared;
using Jalriren.StaticValue;
using Scenes.ExpeditionMenu.Battle;
using UnityEngine.EventSystems;

namespace Jalriren.Battle.UI
{
	public class ActionButton : ActionIcon, IPointerDownHandler, IPointerUpHandler
	{
        [SerializeField] private ImageNum _mpText;
        [SerializeField] private GameObject _recastMaxGO;
        [SerializeField] private GameObject _specialEffectGO;
		/// <summary>
		/// Set only by Init. It stays null until then, and the release handler checks for that.
		/// </summary>
		private Action<ActiveAbilityMasterVO> _onClick;

		public void Init(Action<ActiveAbilityMasterVO> onClick)
		{
			_onClick = onClick;
		}

        public override void UpdateActiveAbilityVO(ActiveAbilityVO a_activeAbilityVO)
        {

            base.UpdateActiveAbilityVO (a_activeAbilityVO);

            if(a_activeAbilityVO == null)
                return;
            // The special-effect object follows the master's special flag. A null ability returns
            // earlier and leaves the effect as it was.
            _specialEffectGO.SetActive(a_activeAbilityVO.master.special);
            
        }

        protected override void UpdateFrame ()
        {
			if(isEmpty)
				return;

			var previousFillAmount = _recastImage.fillAmount;

			var reason = ConfirmInteractable();
			ableToUse = reason == NoUseReason.Enable;

			// 硬直値から加算表示
			_recastImage.fillAmount = 1f - (float)_currentShowAbilityVO.left_msec / 1000f / (float)_currentShowAbilityVO.recast_sec;

			// The charge sound plays only on the frame the fill crosses to full. For example,
			// left_msec 1500 with recast_sec 3 gives 1 - 1.5/3 = 0.5, and left_msec 0 gives 1.0,
			// which triggers it once.
			if(previousFillAmount < 1f && _recastImage.fillAmount >= 1f)
			{
				SoundManager.Instance.PlaySE(BattleSEAsset.Instance.skillCharge);
			}

            UpdateMpStatus(reason);

		    _recastMaxGO.SetActive(ableToUse);

        }

		private void UpdateMpStatus(NoUseReason reason)
		{
			// The unit's current MP is compared with the number currently shown by _mpText, the
			// displayed cost.
			if(unitVO.real_mp < _mpText.num)
			{
			    _mpText.SetColor( UIStaticValues.FROM_ENEMY_DAMAGE_COLOR);
			}
            else
			{
                _mpText.SetColor(Color.white);
			}
		}
		
		public void ShurinkBtnSize()
		{
            _skillIconImage.transform.localScale = new Vector3(0.9f, 0.9f, 1f) * 0.75f;
		}
		
		public void ExpandBtnSize()
		{
            _skillIconImage.transform.localScale = new Vector3(1f, 1f, 1f) * 0.75f;
		}

        public void OnPointerDown(PointerEventData eventData)
        {
            // Only a usable, non-empty button shrinks on press.
            if(isEmpty || !ableToUse)
			    return;
            ShurinkBtnSize();
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            // Size is restored on every release, so a button that became unusable while held does
            // not stay shrunk.
            ExpandBtnSize();

			if(ableToUse && !isEmpty)
			{
				if(_onClick != null)
				{
					_onClick(_currentShowAbilityVO.master);
				}

				SoundManager.Instance.PlaySE(BattleSEAsset.Instance.skillSelect);
			}
        }
	}
}
