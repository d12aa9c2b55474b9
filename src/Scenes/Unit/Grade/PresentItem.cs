/*
 * One present slot. SetData looks up an item code in the item master and shows its icon with a
 * held/required count. When stock is short it greys the icon, adds a plus icon and reports this
 * through lack. A click forwards the item master to the handler given to Initiazize.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.VO;
using Scenes.Shared.Icon;

namespace Scenes.Unit.Grade {
    public class PresentItem : MonoBehaviour {
        /// <summary>
        /// Required count per slot; GradeGroup also passes it to the material info dialog.
        /// </summary>
        public static int REQUIRED_PRESENT_NUM = 1;

        [SerializeField] private ItemIconBase _itemIcon;
        [SerializeField] private GameObject _emptyIconGO;
        [SerializeField] private Text       _requireNumText;
        [SerializeField] private GameObject _frameGO;
        [SerializeField] private GameObject _plusIconGO;
        [SerializeField] private RawImage _iconImage;

        private string _itemCode;
        /// <summary>
        /// Starts true and is only rewritten for a code found in the item master; an empty or
        /// unknown code keeps the previous value.
        /// </summary>
        private bool   _lack = true;
        private Action<ItemMasterVO> _onClick;

        public string itemCode {
            get { return _itemCode; }
        }

        public bool lack {
            get { return _lack; }
        }

        public void Initiazize(Action<ItemMasterVO> onClick) {
            _onClick = onClick;
        }

        public void SetData(string itemCode) {
            _itemCode = itemCode;
            if (!string.IsNullOrEmpty(itemCode)
                && MasterVO.Instance.ItemMasterDic.ContainsKey(_itemCode)) {
                var itemVO = MasterVO.Instance.ItemMasterDic[itemCode];
                _itemIcon.InitializeBase(itemCode);
                _itemIcon.gameObject.SetActive(true);
                _emptyIconGO.SetActive(false);
                var requireNum = REQUIRED_PRESENT_NUM;
                var haveNum = itemVO.have_num;
                // With have_num 0 and requireNum 1 the slot lacks. The text becomes 0/1 with the
                // held count coloured, the frame is hidden and the icon is darkened.
                _lack = haveNum < requireNum;
                _requireNumText.text = !_lack
                    ? haveNum + "/" + requireNum
                    : "<color=#3793ce>" + haveNum + "</color>/" + requireNum;
                _frameGO.SetActive(!_lack);
                _iconImage.color = _lack
                    ? new Color(99 / 255f, 99 / 255f, 99 / 255f, 1)
                    : Color.white;
                _plusIconGO.SetActive(_lack);
            } else {
                _itemIcon.gameObject.SetActive(false);
                _emptyIconGO.SetActive(true);
                _requireNumText.text = string.Empty;
                _frameGO.SetActive(false);
                _plusIconGO.SetActive(false);
            }
        }

        public void OnClick() {
            // Only codes found in the item master reach the handler.
            if (MasterVO.Instance.ItemMasterDic.ContainsKey(_itemCode)) {
                _onClick(MasterVO.Instance.ItemMasterDic[_itemCode]);
            }
        }
    }
}
