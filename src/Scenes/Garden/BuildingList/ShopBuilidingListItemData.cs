using System;
using Scenes.Shared.BuildingList;

namespace Scenes.Garden.BuildingList
{
    /// <summary>
    /// 部屋編集で購入する家具のリスト項目データ
    /// </summary>
    public class ShopBuilidingListItemData : BuildingListData
    {
        /// <summary>
        /// クリックした時のデリゲート
        /// </summary>
        public Action<string> onClick;
        /// <summary>
        /// 通貨のアイテムコード
        /// </summary>
        public string currencyCode;
    }
}
