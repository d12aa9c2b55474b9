/*
 * Screen for choosing the favorite unit whose face icon the profile uses. Each click records the
 * unit and previews it through onSelect. Submit saves the unit through playerProxy and, on
 * success, calls onDecide before closing.
 */
using System;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.Home
{
    public class ProfileUnitScreen : ScreenBase
    {
        [SerializeField] private ProfileUnitScrollView _unitScrollView;

        private Action _onReturn;
        private Action<UnitVO> _onSelect;
        private Action _onDecide;
        private UnitVO _currentUnitVO;

        public override Action onReturnClick
        {
            get {
                // Returning runs the owner's onReturn before the base return behavior.
                return () =>
                {
                    _onReturn();
                    base.onReturnClick();
                };
            }
        }

        public void OnClickSubmitButton()
        {
            if (_currentUnitVO == null) return;
            // On success the base return is used directly and onReturn is skipped, since
            // ProfileDialog's onDecide already calls ReturnFromScreenAction.
            App.proxy.playerProxy.UpdateFavoriteUnit(_currentUnitVO.unit_code, () =>
            {
                _onDecide();
                base.onReturnClick();
            });
        }

        public void Initialize(Action onReturn, Action<UnitVO> onSelect, Action onDecide)
        {
            _onReturn = onReturn;
            _onSelect = onSelect;
            _onDecide = onDecide;

            // Without a matching favorite nothing is selected, and submit does nothing until a
            // unit is clicked.
            _currentUnitVO = App.core.unitVOs.Find(a => a.unit_code == App.core.playerVO.favorite_unit_code);
            _unitScrollView.Initialize(_currentUnitVO, OnClickUnitItem);
            _unitScrollView.Show();
        }

        private void OnClickUnitItem(ProfileUnitItemData data)
        {
            _currentUnitVO = data.unitVO;
            _onSelect(data.unitVO);
        }

        public void OnClickReturnButton()
        {
            onReturnClick();
        }
    }
}
