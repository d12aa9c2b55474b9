/*
 * Shows one shop row for a plain gem bundle. SetData activates the row, fills its labels from a
 * PaymentShopVO and keeps the click handler. OnClick forwards to that handler.
 */
using System;
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using Scenes.Shared.Icon;
using Jalriren.SceneController;

namespace Scenes.ChargeShop
{
    public class ChargeGemItem : MonoBehaviour
    {
        [SerializeField] private Text _totalGemNumText;
        [SerializeField] private Text _gemNumText;
        [SerializeField] private Text _omakeGemNumText;
        [SerializeField] private Text _priceText;

        private Action _onClick;

        public void SetData(PaymentShopVO paymentShopVO, Action onClick)
        {
            gameObject.SetActive(true);
            _onClick = onClick;

            // The headline total adds paid and bonus gems after casting each to int, so 100 paid
            // plus 20 bonus shows "×120".
            _totalGemNumText.text = "×" + ((int)paymentShopVO.add_charge_point + (int)paymentShopVO.add_free_point);
            _gemNumText.text = "ジェム×" + paymentShopVO.add_charge_point;

            // With no bonus, the bonus label is set to an empty string instead of being hidden, so
            // the text is blank.
            if (paymentShopVO.add_free_point != 0)
            {
                _omakeGemNumText.text = "＋ボーナス" + paymentShopVO.add_free_point;
            }
            else
            {
                _omakeGemNumText.text = string.Empty;
            }

            _priceText.text = "￥<color=#ffffffff>" + paymentShopVO.price + "</color>";
        }

        public void OnClick()
        {
            _onClick();
        }
    }
}
