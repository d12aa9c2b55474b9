/*
 * Wraps the market endpoints. Query calls turn the JSON lists into view objects. Selling,
 * cancelling, buying and expanding change the player's local inventory, weapons or slot limit only
 * in the success callback, to match what the server did. Whether a listing is a weapon or a
 * stackable item depends on its item master's kind: weapons are rebuilt from the response, other
 * items are added by code and count.
 */
namespace Jalriren.Proxy {
  using System.Collections.Generic;
  using Jalriren.Core;
  using Jalriren.VO;
  using UnityEngine;
  using LitJson;

  public class BazaarProxy : BaseProxy {
    public BazaarProxy() {}

    public void GetIndex(string itemCode, System.Action<List<MarketItemVO>> callback) {
      var param = new Param();
      param["item_code"] = itemCode;
      loader.GetJSON("/api/markets.json", param, (JsonData jsons) => {
        var marketItemVOs = new List<MarketItemVO>();
        foreach (JsonData json in jsons) {
          marketItemVOs.Add(BuildMarketItemVO(json));
        }
        callback(marketItemVOs);
      });
    }

    public void GetBazaarList(System.Action<JsonData> callback) {
      loader.GetJSON("/api/markets/count.json", null, (json) => {
        callback(json);
      });
    }

    public void GetMinimumuPrice(string itemCode, System.Action<MarketItemVO> callback) {
      var param = new Param();
      param["item_code"] = itemCode;
      loader.GetJson<MarketItemVO>("/api/markets/minimum.json", param, (marketItem) => {
        callback(marketItem);
      });
    }

    public void GetSellList(System.Action<List<MarketItemVO>> callback) {
      loader.GetJSON("/api/markets/sell_list.json", null, (jsons) => {
        var marketItemVOs = new List<MarketItemVO>();
        foreach (JsonData json in jsons) {
          marketItemVOs.Add(BuildMarketItemVO(json));
        }
        callback(marketItemVOs);
      });
    }

    public void SellItem(string itemCode, int count, int price, System.Action callback) {
      JsonData param = new JsonData();
      param["item_code"] = itemCode;
      param["count"] = count;
      param["price"] = price;
      loader.PostJSON("/api/markets/sell_item.json", param, (json) => {
        // Items leave the local inventory only after the server accepts the listing.
        App.proxy.inventoryProxy.ReduceItem(itemCode, count);
        callback();
      });
    }

    public void SellWeapon(int weaponId, int price, System.Action callback) {
      JsonData param = new JsonData();
      param["weapon_id"] = weaponId;
      param["price"] = price;
      loader.PostJSON("/api/markets/sell_weapon.json", param, (json) => {
        // The weapon with this id is removed from the player's local weapon list.
        App.core.playerVO.weapons.Remove(App.core.playerVO.weapons.Find(a => a.id == weaponId));
        callback();
      });
    }

    public void Cancel(MarketItemVO marketItem, System.Action callback) {
      loader.PostJSON("/api/markets/" + marketItem.id + "/cancel.json", null, (json) => {
        // A cancelled weapon comes back as a new object built from the response; other items
        // return in the full listed count.
        if (MasterVO.Instance.ItemMasterDic[marketItem.item_code].kind == (int)ItemMasterVO.ITEM_KIND.WEAPON) {
          WeaponVO weaponVO = new WeaponVO();
          json2vo(weaponVO, json);
          App.core.playerVO.weapons.Add(weaponVO);
        } else {
          App.proxy.inventoryProxy.AddItemVO(marketItem.item_code, marketItem.count);
        }
        callback();
      });
    }

    public void Buy(MarketItemVO marketItem, int count, System.Action callback, System.Action errorCallback) {
      var param = new JsonData();
      param["count"] = count;
      loader.PostJSON("/api/markets/" + marketItem.id + "/buy.json", param, (json) => {
        // The amount deducted is computed on the client as the price with margin for count, in the
        // listing's currency item.
        App.proxy.inventoryProxy.ReduceItem(marketItem.currencyMaster.code, marketItem.GetPriceWithMargin(count));
        if (MasterVO.Instance.ItemMasterDic[marketItem.item_code].kind == (int)ItemMasterVO.ITEM_KIND.WEAPON) {
          WeaponVO weaponVO = new WeaponVO();
          json2vo(weaponVO, json);
          App.core.playerVO.weapons.Add(weaponVO);
        } else {
          App.proxy.inventoryProxy.AddItemVO(marketItem.item_code, count);
        }
        callback();
      }, error => {
        // If the server sent an App-Message header, its Base64Decode result is shown; otherwise a
        // fixed fallback text is shown, and errorCallback runs in both cases.
        string message = error.responseHeaders.ContainsKey("App-Message") ? Base64Decode(error.responseHeaders["App-Message"]) : "購入に失敗しました";
        SceneController.ShortMessage.Show(message);
        errorCallback();
      });
    }

    public void Expand(System.Action callback) {
      loader.PostJSON("/api/markets/expand.json", null, (json) => {
        // The expansion cost is taken from the first item master with kind 3, and the slot limit
        // goes up by market_item_count_to_be_expanded per call.
        string pointCode = MasterVO.Instance.item_masters.Find(a => a.kind == (int)ItemMasterVO.ITEM_KIND.POWER).code;
        App.proxy.inventoryProxy.ReduceItem(pointCode, App.core.gameInfoVO.point_to_expand_market_item_count);
        App.core.playerVO.max_market_item_count += App.core.gameInfoVO.market_item_count_to_be_expanded;
        callback();
      });
    }

    public void GetLog(string itemCode, System.Action<List<MarketLogVO>> callback) {
      var param = new Param();
      param["item_code"] = itemCode;
      loader.GetJSON("/api/markets/history.json", param, (jsons) => {
        var marketLogVOs = new List<MarketLogVO>();
        foreach (JsonData json in jsons) {
          // History entries are parsed with Unity's JsonUtility instead of json2vo.
          marketLogVOs.Add(JsonUtility.FromJson<MarketLogVO>(json.ToJson()));
        }
        callback(marketLogVOs);
      });
    }
  }
}
