/*
 * Holds one period tab's merged range, title, image name and callback, and drives that tab's
 * label, date text, current-period mark and toggle. Switching the tab on calls the callback with
 * its data and plays the select sound.
 */
using System;
using Jalriren.Core;
using Jalriren.Sound;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Home.ClanAchievement
{
    public class ClanPeriodTabData
    {
        public DateTime beginningDateTime;
        public DateTime endDateTime;
        public string image_name;
        public string title;
        public Action<ClanPeriodTabData> onClick;
    }

    public class ClanPeriodTab : MonoBehaviour
    {
        [SerializeField]
        private Text _titleText;
        [SerializeField]
        private Text _periodText;
        [SerializeField]
        private GameObject _nowIconGO;
        [SerializeField]
        private Toggle _toggle;

        private Action<ClanPeriodTabData> _onClick;

        private ClanPeriodTabData _data;

        public void Initialize(ClanPeriodTabData data, ToggleGroup toggleGroup)
        {
            _data = data;

            _titleText.text = data.title;
            _toggle.group = toggleGroup;
            _onClick = data.onClick;

            _toggle.onValueChanged.AddListener(OnToggleValueChanged);

            // Ranges that end on the same or the next calendar day show only the start date.
            // Longer ones show the start and then the end, repeating the month only when it
            // differs. For example, Jan 30 to Feb 2 gives 1月30日〜2月2日, and Mar 3 to Mar 9 gives
            // 3月3日〜9日.
            if ((data.endDateTime.Date - data.beginningDateTime.Date).TotalDays <= 1)
            {
                _periodText.text = data.beginningDateTime.Month + "月" + data.beginningDateTime.Day + "日";
            }
            else
            {
                string text = data.beginningDateTime.Month + "月" + data.beginningDateTime.Day + "日〜";
                if (data.beginningDateTime.Month != data.endDateTime.Month)
                {
                    text += data.endDateTime.Month + "月" + data.endDateTime.Day + "日";
                }
                else
                {
                    text += data.endDateTime.Day + "日";
                }
                _periodText.text = text;
            }

            // Both bounds are inclusive, matching the test the screen uses to pick the tab that
            // starts selected.
            if (data.beginningDateTime <= App.Now && App.Now <= data.endDateTime)
            {
                _nowIconGO.SetActive(true);
            }
            else
            {
                _nowIconGO.SetActive(false);
            }
        }

        private void OnToggleValueChanged(bool isOn)
        {
            // Only switching on triggers the callback; the off event a tab receives when a sibling
            // in the group is chosen is ignored.
            if (isOn)
            {
                _onClick(_data);
                SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
            }
        }
    }
}
