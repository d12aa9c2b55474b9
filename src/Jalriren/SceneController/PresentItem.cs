/*
 * Defines one gift row. PresentItemData pairs a gift with the receive callback supplied by the
 * dialog, and PresentItem renders it. UpdateContent fills in name, amount, subject and expiry
 * text. Depending on CanReceive, it shows either the receive button or the received timestamp. It
 * also replaces the item icon with a freshly instantiated prefab. OnReceive hands the stored gift
 * back through the callback, so it relies on UpdateContent having run first.
 */
using Jalriren.Core;
using Jalriren.Extensions;
using Jalriren.SceneController;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Jalriren.UI;
using Scenes.Shared.Icon;

namespace Jalriren.SceneController
{
    public class PresentItemData
    {
        public PresentVO presentVO;
        /// <summary>
        /// Invoked with presentVO when the row's receive button is pressed.
        /// </summary>
        public System.Action<PresentVO> onReceive;
    }
    
    public class PresentItem : TableViewCell<PresentItemData>
    {

        [SerializeField]
        private Text _nameText;

          [SerializeField]
        private Text _amountText;

    
        [SerializeField]
        private Text _subjectText;


        [SerializeField]
        private Text _expiredAtText;

        [SerializeField]
        private GameObject _itemIconContainer;  // アイテムのアイコンを持ってるGameObject

        [SerializeField]
        private GameObject _itemIconPrefab;

        // 受取
        [SerializeField]
        private GameObject _acceptContainer;    //受取ボタンのGameObject

        // 受取済み
        [SerializeField]
        private GameObject _receivedContainer;

        [SerializeField]
        private Text _receivedAtText;


        private PresentItemData _data;
        private ItemIcon _itemIconComponent;


        //受取ボタンが押された時
        public void OnReceive() 
        {
            // Uses the data from the last UpdateContent call; before any such call _data is null.
            _data.onReceive(_data.presentVO);
        }

        public override void UpdateContent(PresentItemData data)
        {
            // Stored before the null check below, so OnReceive always refers to this row's latest
            // data.
            _data = data;

            base.UpdateContent(data);
            var presentVO = data.presentVO;
            if (presentVO == null) { return; }

             // 共通情報
            _nameText.text = presentVO.itemMasterVO.name;
            // The amount is prefixed with a multiplication sign, and its digits are converted by
            // ToFullWidth.
            _amountText.text = "×" + presentVO.attach_num.ToString().ToFullWidth();
            _subjectText.text = presentVO.subject;
            _expiredAtText.text = presentVO.time_limit_words;

            // 受取ボタンか受取済みか
            if (presentVO.CanReceive())
            {
                _acceptContainer.SetActive(true);
                _receivedContainer.gameObject.SetActive(false);
            }
            else
            {
                _acceptContainer.SetActive(false);
                _receivedContainer.gameObject.SetActive(true);
                // Format is year/month/day and hour:minute on a 24-hour clock.
                _receivedAtText.text = presentVO.receivedAt.ToString("yyyy/MM/dd HH:mm");
            }

            // アイテムのアイコン表示
            foreach (Transform child in _itemIconContainer.transform) {
                Destroy(child.gameObject);
            }
            var itemIcon = Instantiate(_itemIconPrefab, _itemIconContainer.transform);
			// The icon is sized from the container's current width.
			var parentSize = _itemIconContainer.GetComponent<RectTransform>().rect.width;
            _itemIconComponent = itemIcon.GetComponent<ItemIcon>();
            _itemIconComponent.Initialize(presentVO.attach_code,parentSize);
        }
    }
}
