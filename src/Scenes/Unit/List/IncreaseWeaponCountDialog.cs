/*
 * Dialog for raising the weapon holding limit. Initialize uses the first item master of kind 3 as
 * the cost item and shows its held count, the cost from game info, and the limit before and after.
 * The button is enabled only when the held count covers the cost. Expanding shows a message, runs
 * the callback and closes the dialog from within the Expand callback.
 */
using System;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;

namespace Scenes.Unit.List {
    public class IncreaseWeaponCountDialog : DialogBase {
        [SerializeField] private ItemIconBase _icon;
        [SerializeField] private Text _name;
        [SerializeField] private Text _haveItemNum;
        [SerializeField] private Text _useItemNum;
        [SerializeField] private Text _maxNumText;
        [SerializeField] private Button _expandButton;
        private Action _onExpand;

        public void Initialize(Action onExpand) {
            _onExpand = onExpand;

            var masterVO = MasterVO.Instance.item_masters.FirstOrDefault(a => a.kind == 3);
            _icon.InitializeBase(masterVO.code);
            _name.text        = masterVO.name;
            _haveItemNum.text = Utils.ConvertIntegerToCommaString(masterVO.have_num);
            _useItemNum.text  = Utils.ConvertIntegerToCommaString(App.core.gameInfoVO.point_to_expand_weapon_count);
            _maxNumText.text = App.core.playerVO.max_weapon_count + "→<color=#d9153a>"
                               + (App.core.playerVO.max_weapon_count + App.core.gameInfoVO.weapon_count_to_be_expanded) + "</color>";
            // Example: holding 5 against a cost of 10 disables the button.
            _expandButton.interactable = App.core.gameInfoVO.point_to_expand_weapon_count <= masterVO.have_num;
        }
        public void OnClickIncreaseButton() {
            App.proxy.weaponProxy.Expand(() => {
                ShortMessage.Show("所持上限を拡張しました");
                _onExpand();
                Close();
            });
        }
        public void OnClickDisableIncreaseButton() {
            // The shortage message reuses the item name shown in the dialog.
            ShortMessage.Show(_name.text + "が不足しています");
        }
        public void OnClickCloseButton() {
            Close();
        }
    }
}
