/*
 * Asks the player to spend one item to raise a garden's maximum cost by one. Initialize fills the
 * icon, name and owned count from the first item master whose kind is 8. The increase button is
 * interactable only while that count is above zero. Confirming calls the garden proxy, and on
 * success the dialog runs the caller's callback, shows a message and closes.
 */
using System;
using System.Linq;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Garden
{
    public class RoomCostIncreaseDialog : DialogBase
    {
		[SerializeField]
		private ItemIconBase _itemIcon;
		[SerializeField]
		private Text _itemName;
        [SerializeField]
        private Text _haveNum;
        [SerializeField]
        private Text _increaseNum;
        [SerializeField]
        private Button _increaseButton;
        
        private GardenVO _gardenVO;
        private Action _onExpand;
        
        public void Initialize(GardenVO gardenVO, Action onExpand)
        {
            _gardenVO = gardenVO;
            _onExpand = onExpand;

            var itemMasterVO = MasterVO.Instance.item_masters.FirstOrDefault(a => a.kind == 8);
            _itemIcon.InitializeBase(itemMasterVO.code);
            _itemName.text = itemMasterVO.name;
            _haveNum.text = itemMasterVO.have_num.ToString();
            // Shows the current and the raised cost, for example 5→6 with the 6 in color.
            _increaseNum.text = gardenVO.max_cost + "→<color=#d9153a>" + (gardenVO.max_cost + 1) + "</color>";

            _increaseButton.interactable = itemMasterVO.have_num > 0;
        }

        /// <summary>
        /// Handler for taps on the disabled increase button; the message names the item the player
        /// does not have.
        /// </summary>
        public void OnClickDisableIncreaseButton()
        {
            ShortMessage.Show(_itemName.text + "を所持していません");
        }
        
        public void OnClickIncreaseButton()
        {
            // Requests an increase of 1. The callback, message and Close all run inside the
            // success callback, so the dialog stays open until the proxy responds.
            App.proxy.gardenProxy.ExpandCost(_gardenVO, 1, () =>
            {
                if (_onExpand != null)
                {
                    _onExpand();
                }
                ShortMessage.Show("ルームのコストが上昇しました");
                Close();
            });
        }
        
        public void OnClickCloseButton()
        {
            Close();
        }
    }
}
