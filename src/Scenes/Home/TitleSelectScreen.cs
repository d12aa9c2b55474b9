/*
 * Screen for choosing the title shown as the profile frame, including the option of no title. It
 * opens with the player's current title selected and previews each click through onSelect. Submit
 * saves the choice through playerProxy, marks it seen and calls onDecide before closing.
 */
using System;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.Home
{
    public class TitleSelectScreen : ScreenBase
    {
        [SerializeField] private TitleSelectScrollView _titleScrollView;

        private Action _onReturn;
        private Action<TitleMasterVO> _onSelect;
        private Action _onDecide;
        private TitleMasterVO _currentTitle;

        public override Action onReturnClick
        {
            get
            {
                return () =>
                {
                    _onReturn();
                    base.onReturnClick();
                };
            }
        }

        public void OnClickSubmitButton()
        {
            // Choosing no title sends an empty code.
            var titleCode = _currentTitle == null ? string.Empty : _currentTitle.code;
            App.proxy.playerProxy.UpdateSelectedTitle(titleCode, () =>
            {
                // Marking the title seen in ShownData changes the badge that ProfileDialog derives
                // from HasNotShownTitle.
                if (_currentTitle != null && !string.IsNullOrEmpty(_currentTitle.code))
                {
                    ShownData.Instance.ShownSeenTitle(_currentTitle.code);
                } 
                _onDecide();
                base.onReturnClick();
            });
        }

        public void Initialize(Action onReturn, Action<TitleMasterVO> onSelect, Action onDecide)
        {
            _onReturn = onReturn;
            _onSelect = onSelect;
            _onDecide = onDecide;

            var currentSelectedTitleCode = App.core.playerVO.selected_title_code;
            if (!string.IsNullOrEmpty(currentSelectedTitleCode))
            {
                // A code missing from TitleMasterDic leaves _currentTitle null, so the no-title
                // entry appears selected.
                MasterVO.Instance.TitleMasterDic.TryGetValue(currentSelectedTitleCode, out _currentTitle);
            }
            _titleScrollView.Initialize(_currentTitle, OnClickUnitItem);
            _titleScrollView.Show();
        }

        private void OnClickUnitItem(ProfileTitleItemData data)
        {
            _currentTitle = data.title;
            _onSelect(data.title);
        }

        public void OnClickReturnButton()
        {
            onReturnClick();
        }
    }
}
