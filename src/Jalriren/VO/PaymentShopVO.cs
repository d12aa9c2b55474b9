/*
 * One shop product: per-store product ids, price, granted points, purchase counts and limits,
 * campaign and subscription state, and bundled items.
 */
using System.Collections.Generic;
using System;
using Jalriren.Core;

namespace Jalriren.VO
{ 
    public class PaymentShopVO
    {
        /// <summary>
        /// Payment method codes, with no constant defined for 2.
        /// </summary>
        public const int PAYMENT_METHODS_MONEY = 1;
        public const int PAYMENT_METHODS_POINT = 3;
        public const int PAYMENT_METHODS_CURRENCY_POINT = 4;

        public int id;
        public int code;
        public string image_name;
        public string android_product_id;
        public string apple_product_id;
        public string name;
        public int price;
        public int add_charge_point;
        public int add_free_point;
        public int maximum_count;
        public int current_count;
        public DateTime end_at;
        public bool campaign;
        public int subscribable_days;
        public bool purchasable;
        public int remain_days;
        public List<ItemVO> pack_items;

        /// <summary>
        /// pack_icon_path followed by image_name as given, with no extension added.
        /// </summary>
        public string icon_path { get { return Core.AssetBundle.AssetBundlePaths.pack_icon_path + image_name; } }
    }
}
