/*
 * Shows the detail for one skill. It finds the level-1 ability master for the given special
 * ability code and passes that skill's entry to DetailSkillInfo. The switch-limit button opens a
 * dialog that lists normal skills for the same ability. The arrow buttons are shown only when
 * SetEvent supplied a cursor callback. Closing is delegated to the close callback, which
 * BookManager uses to hide this panel.
 */
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.SceneController;
using Jalriren.VO;
using System;
using UnityEngine;
using UnityEngine.UI;

using Scenes.Shared;

namespace Scenes.Book
{
    public class BookSkillDetailInfo : MonoBehaviour
    {
        [SerializeField] private DetailSkillInfo _skillDetailInfo;
        [SerializeField] private Text _limitToggleLabelText = null;
        [SerializeField] private GameObject _normalSkillDialog;
        [SerializeField] private GameObject _rightArrowGO = null;
        [SerializeField] private GameObject _leftArrowGO = null;

        //アビリティの詳細
        private ActiveAbilityMasterVO _activeAbilityMaster;

        /// <summary>
        /// Both callbacks stay null until SetEvent runs, and the click handlers check for that.
        /// </summary>
        private Action<int> _onClickCursor = null;
        private Action _onClickClose = null;

        public void SetEvent(Action<int> onClickCursor, Action onClickClose)
        {
            _onClickCursor = onClickCursor;
            _onClickClose = onClickClose;
        }

        /// <summary>
        /// SetData must run before SetSkillData or the limit dialog, because both read
        /// _activeAbilityMaster.
        /// </summary>
        public void SetData(int code)
        {
            gameObject.SetActive(true);
            //開放されているスキルの最初のlevel
            _activeAbilityMaster = MasterVO.Instance.active_ability_masters.Find(a => a.special_ability_code == code && a.level == 1);
            SetSkillData();
            // Both arrows are shown or hidden together, depending on whether a cursor callback
            // exists.
            _rightArrowGO.SetActive(_onClickCursor != null);
            _leftArrowGO.SetActive(_onClickCursor != null);
        }

        private void SetSkillData()
        {
            // The dictionary is keyed by the special_ability_code of the level-1 master found in
            // SetData.
            _skillDetailInfo.Set(MasterVO.Instance.ActiveAbilityMasterDic[_activeAbilityMaster.special_ability_code]);
        }

        public void OnClickSwitchLimitButton()
        {
            SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
            // A new dialog is built from the prefab on every click.
            NormalSkillListDialog dialog = GameObject.Instantiate(_normalSkillDialog).GetComponent<NormalSkillListDialog>();
            dialog.Initialize(MasterVO.Instance.ActiveAbilityMasterDic[_activeAbilityMaster.special_ability_code]);
            DialogManager.Open(dialog);
        }

        public void OnClickArrowButton(int num)
        {
            // If no cursor callback was set, an arrow click does nothing.
            if (_onClickCursor != null)
            {
                _onClickCursor(num);
            }
        }

        public void OnClickCloseButton()
        {
            // If no close callback was set, the close button does nothing, and this panel does not
            // hide itself.
            if (_onClickClose != null)
            {
                _onClickClose();
            }
        }


    }
}
