using System;

using UnityEngine;

using UniRx;

using Jalriren.Core;

namespace Jalriren.VO
{
    [Serializable]
    public class MarketItemVO
    {
        public static string BAZAAR_MANA_CODE = "1";
        public static string BAZAAR_COIN_CODE   = "12";

        public int id;
        public string item_code;
        public int count;
        public int price;
        public string seller_name;

        public MarketItemVO()
        {

        }

        public DateTime display_at;

        public int totalPrice
        {
            get
            {
                // Can overflow int for large price and count.
                return price * count;
            }
        }

        public int priceWithMargin
        {
            get
            {
                return GetPriceWithMargin(count);
            }
        }

        public int GetPriceWithMargin(int num)
        {
            // The tax is rounded up. E.g. price 10, num 3, tax 5: 30 + 1.5 = 32.
            return Mathf.CeilToInt(price * num + price * num * App.core.gameInfoVO.market_tax / 100f);
        }

        private ItemMasterVO _currencyMaster;

        public ItemMasterVO currencyMaster
        {
            get
            {
                return _currencyMaster ?? (_currencyMaster = GetCurrencyMaster(item_code));
            }
        }

        public static ItemMasterVO GetCurrencyMaster(string itemCode)
        {
            // Weapons are traded for BAZAAR_COIN_CODE; everything else uses BAZAAR_MANA_CODE.
            string resultCode =
                (MasterVO.Instance.ItemMasterDic[itemCode].kind == (int)ItemMasterVO.ITEM_KIND.WEAPON)
                ? BAZAAR_COIN_CODE
                : BAZAAR_MANA_CODE;
            return MasterVO.Instance.ItemMasterDic[resultCode];
        }
    }

    [Serializable]
    public class MarketLogVO
    {
        public string       item_code;
        public int          count;
        public int          price;
        public string       seller_name;
        public string       buyer_name;
        public string       sold_at;

        public MarketLogVO()
        {

        }
    }

    /// <summary>
    /// Sort types offered for weapon listings only, after the common ones. The bazaar sort
    /// managers look each up in their Labels and sort only by their own TYPE values, so there is
    /// none at present.
    /// </summary>
    public enum WEAPONTYPE
    {
    }
}
