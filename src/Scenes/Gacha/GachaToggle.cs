/*
 * One selectable gacha entry. Set fills the currency icon, currency amount, name, remaining days
 * and new badge from a GachaMasterVO. Initialize wires the toggle so that switching it on reports
 * that gacha. Every click also runs the sound callback passed to Initialize.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Jalriren.Core;
using Scenes.Shared.Icon;
using UnityEngine.UI;
using System;
using Jalriren.VO;
using Jalriren.Util;

namespace Scenes.Gacha
{
    public class GachaToggle : MonoBehaviour, IPointerClickHandler
    {
        [SerializeField]
        private Toggle _toggle;
        [SerializeField]
        private ItemIconBase _moneyIcon;
        [SerializeField]
        private Text _moneyValue;
        [SerializeField]
        private Text _gachaName;
        [SerializeField]
        private Text _remainingText;
        [SerializeField]
        private GameObject _newGO;

        GachaMasterVO _gachaMaster;

        private Action _playSE;

        public void Initialize(Action<GachaMasterVO> onSelected, Action playSE)
        {
            _playSE = playSE;

            // The listener reads _gachaMaster when it fires, so it reports whatever Set stored
            // last. Only switching on triggers it, and each Initialize call adds one more
            // listener.
            _toggle.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                    onSelected(_gachaMaster);
            });
        }

        public void Set(GachaMasterVO gachaMaster)
        {
            _gachaMaster = gachaMaster;
            _moneyIcon.InitializeBase(gachaMaster.currency_item_code);
            _moneyValue.text = Utils.ConvertIntegerToCommaString(gachaMaster.price);
            // This overwrites the price text set just above, so the label ends up showing the
            // currency item's have_num.
            _moneyValue.text = Utils.ConvertIntegerToCommaString(MasterVO.Instance.ItemMasterDic[gachaMaster.currency_item_code].have_num);
            _gachaName.text = gachaMaster.name;

            // A remaining_days of -1 hides the countdown. Any other value shows it, so 5 gives
            // 残り5日.
            if (gachaMaster.remaining_days == -1)
                _remainingText.gameObject.SetActive(false);
            else
            {
                _remainingText.text = "残り" + gachaMaster.remaining_days + "日";
                _remainingText.gameObject.SetActive(true);
            }

            // The new badge shows only the first time a code is seen, because the code is added to
            // ShownData.Instance.gacha_codes right away.
            if (ShownData.Instance.gacha_codes.Contains(_gachaMaster.code))
                _newGO.SetActive(false);
            else
            {
                _newGO.SetActive(true);
                ShownData.Instance.gacha_codes.Add(_gachaMaster.code);
            }           
        }

        /// <summary>
        /// Runs the sound callback on every click, including a click on a toggle that is already
        /// on.
        /// </summary>
        public void OnPointerClick(PointerEventData e)
        {
            if (_playSE != null)
                _playSE();
        }
    }
}
