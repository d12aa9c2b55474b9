/*
 * Calls the shop endpoints through the inherited loader. Load fetches the items for a shop code
 * and maps each array element to a ShopItemVO with json2vo. Buy posts the item id, adds the
 * returned reward to the player, then deducts the price from the local inventory before calling
 * back. The two exchange methods post with no body and only call back.
 */
using System.Collections.Generic;
using UnityEngine;
using Jalriren.Core;
using Jalriren.VO;
using LitJson;

namespace Jalriren.Proxy
{
  public class ShopProxy : BaseProxy
  {
    public ShopProxy()
    {
    }

    public void Load(int shopCode, System.Action<List<ShopItemVO>> callback)
    {
      Param param = new Param();
      param["shop_code"] = shopCode;

      loader.GetJSON("/api/shops.json", param, delegate (JsonData json)
      {
        List<ShopItemVO> shopItemVOs = BuildShopItemVOs(json);
        callback(shopItemVOs);
      });
    }

    public void Buy(ShopItemVO shopItemVO, string currencyCode, System.Action callback)
    {
      JsonData param = new JsonData();
      // Only shop_item_id is sent; currencyCode is used solely for the local deduction below.
      param["shop_item_id"] = shopItemVO.id;

      loader.PostJSON("/api/shops.json", param, delegate (JsonData json) {
        // The response is re-serialized and parsed with Unity's JsonUtility. The reward is added
        // before the price is deducted, so the callback sees both changes.
        JsonUtility.FromJson<RewardItemVO>(json.ToJson()).AddToPlayer();
        App.proxy.inventoryProxy.ReduceItem(currencyCode, shopItemVO.price);
        callback();
      });
    }

    public void ExchangeSouls(System.Action callback)
    {
      loader.PostJson<Nothing>("/api/shops/exchange_souls.json", null, delegate (Nothing _)
      {
        callback();
      });
    }

    public void ExchangeGoldCoins(System.Action callback)
    {
      loader.PostJSON("/api/shops/exchange_gold_coins.json", null, delegate (JsonData json) {
        callback();
      });
    }

    private List<ShopItemVO> BuildShopItemVOs(JsonData json)
    {
      List<ShopItemVO> shopItemVOs = new List<ShopItemVO>();

      // The response must be a JSON array; an empty array gives an empty list.
      for (int i = 0; i < json.Count; i++)
      {
        ShopItemVO shopItemVO = new ShopItemVO();
        json2vo(shopItemVO, json[i]);
        shopItemVOs.Add(shopItemVO);
      }
      return shopItemVOs;
    }
  }
}
