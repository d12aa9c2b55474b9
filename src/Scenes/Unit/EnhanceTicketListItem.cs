/*
 * Renders one enhancement-ticket cell of a table view from an EnhanceTicketListItemData record and
 * sends clicks back through a callback held in that record. The record carries behaviour as well
 * as data: isSelected is queried on every refresh to decide whether the cursor shows, and onClick
 * runs on click. The list's owner therefore keeps the selection state, and the cell keeps only its
 * last record.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using Jalriren.Extensions;
using Jalriren.VO;
using Jalriren.UI;
using Scenes.Shared.Icon;

namespace Scenes.Unit
{
    public class EnhanceTicketListItem : TableViewCell<EnhanceTicketListItemData>
    {
        /// <summary>
        /// 強化チケットアイコン
        /// </summary>
        [SerializeField]
        ItemIconBase _itemIcon;

        /// <summary>
        /// 強化チケットアイコンのイメージ（背景黒のシルエット画像）
        /// </summary>
        [SerializeField]
        RawImage _iconImage;
        /// <summary>
        /// チケットの名前Text
        /// </summary>
        [SerializeField]
        Text _itemName;
        /// <summary>
        /// カーソルのゲームオブジェクト
        /// </summary>
        [SerializeField]
        GameObject _cursorGO;

        private EnhanceTicketListItemData _listItemData;

        /// <summary>
        /// Selection is re-read on each call, so calling UpdateContent again after the owner
        /// changes selection moves the cursor; isGrayOut false gives a gray tint and true gives
        /// white.
        /// </summary>
        public override void UpdateContent(EnhanceTicketListItemData data)
        {
            _listItemData = data;
            _itemName.text = data.itemMaster.name.ToMinistry(8);
            _itemIcon.InitializeBase(data.itemMaster.code);
            _iconImage.color = (!data.isGrayOut) ? new Color(0.5137255f, 0.5137255f, 0.5137255f, 1) : Color.white;
            _cursorGO.SetActive(_listItemData.isSelected());
        }

        public void OnClick()
        {
            // Uses the record stored by the last UpdateContent, so a click before any refresh has
            // no record to call.
            _listItemData.onClick();
        }
    }

    public class EnhanceTicketListItemData
    {
        /// <summary>
        /// セルのindex
        /// </summary>
        public int index;
        /// <summary>
        /// 種類
        /// </summary>
        public ItemMasterVO itemMaster;
        /// <summary>
        /// 選択中かどうかのチェック
        /// </summary>
        public Func<bool> isSelected;
        /// <summary>
        /// グレーアウトかどうかの判定用
        /// </summary>
        public bool isGrayOut;
        /// <summary>
        /// 強化チケットをクリックしたときの呼び出すメソッド
        /// </summary>
        public Action onClick;
    }
}
