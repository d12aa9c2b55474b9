/*
 * Offers to spend the player's power to restore AP. Build instantiates the prefab and runs
 * Initialize, which wires both buttons and fills the texts from App.core's player and game-info
 * data. The decide button calls the payment proxy's BuyAP; on success it opens a confirmation
 * dialog and closes this one.
 */
using System;
using Jalriren.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    public class ApHealDialog : DialogBase
    {
        [SerializeField]
        private Button _decideButton;
        [SerializeField]
        private Button _backButton;
        [SerializeField]
        private Text _currentGemText;
        [SerializeField]
        private Text _paidGemText;
        [SerializeField]
        private Text _apText;

        /// <summary>
        /// The modal callback closes the dialog without buying anything.
        /// </summary>
        public override Action onClickModal
        {
            get
            {
                return () =>
                {
                    Close();
                };
            }
        }

        public static ApHealDialog Build()
        {
            var instance = Instantiate(DialogManager.apHeadDialogPrefab).GetComponent<ApHealDialog>();
            instance.Initialize();
            return instance;
        }

        public void Initialize()
        {
            AddButtonEventHandler();
            // Purchase is disabled when power is below the price; for example, power 4 against a
            // paid_ap_power of 5 leaves the button off.
            _decideButton.interactable = App.core.playerVO.power >= App.core.gameInfoVO.paid_ap_power;
            _currentGemText.text = App.core.playerVO.power.ToString();
            _paidGemText.text = App.core.gameInfoVO.paid_ap_power.ToString();
            _apText.text = App.core.playerVO.ap + "→<color=#ff0000>" + GetHealedAp() + "</color>";
        }

        private void AddButtonEventHandler()
        {
            _decideButton.onClick.AddListener(() =>
            {
                // Clicks are dropped unless the dialog's mode is Opened, so a press while it is
                // opening or closing does nothing.
                if (mode != Mode.Opened)
                {
                    return;
                }

                App.proxy.paymentShopProxy.BuyAP(
                    () =>
                    {
                        ConfirmDialog confirmDialog = ConfirmDialog.Build("確認", "APを回復しました。", null, "決定");
                        DialogManager.Open(confirmDialog, true, false);
                        Close();
                    }, null);
            });

            _backButton.onClick.AddListener(() =>
            {
                if (mode != Mode.Opened)
                {
                    return;
                }

                Close();
            });
        }

        private int GetHealedAp()
        {
            // AP after healing, clamped to 0..max_ap: an ap of 30 plus a paid_ap of 50, with a
            // max_ap of 60, shows 60.
            return Mathf.Clamp(App.core.playerVO.ap + App.core.gameInfoVO.paid_ap, 0, App.core.gameInfoVO.max_ap);
        }
    }
}
