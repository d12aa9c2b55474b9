/*
 * A result dialog for one bonus item. Initialize writes the title, item name and amount. Closing,
 * either by the button or by a tap on the modal background, closes the dialog and then runs the
 * stored callback. Dispose destroys the game object after the base cleanup.
 */
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.VO;


namespace Jalriren.SceneController {
	public class LoginBonusResultWindow : DialogBase {

        #pragma warning disable 0649
        [SerializeField] private Text _nameText;
        [SerializeField] private Text _getNumText;
        [SerializeField] private Text _titleNameText;
        #pragma warning restore 0649

        /// <summary>
        /// Routes a tap on the modal background through the same path as the close button,
        /// including the callback.
        /// </summary>
        override public System.Action onClickModal {
            get {
                return () => {
                    OnClickCloseButton();
                };
            }
        }

        private System.Action _callback; 

        public void Initialize(string title, LoginBonusItemMasterVO loginBonusItemMasterVO, System.Action callback) {
            _callback = callback;

            _nameText.text = loginBonusItemMasterVO.item_master.name;
            _getNumText.text = loginBonusItemMasterVO.amount.ToString();
            _titleNameText.text = title;
        }

        /*
            按下關閉按鈕
        */
        public void OnClickCloseButton() {
            Close();
            if(_callback != null) {
                _callback();
            }
        }
        protected override void Dispose() {
            base.Dispose();
            Destroy(gameObject);
        }
    }
}
