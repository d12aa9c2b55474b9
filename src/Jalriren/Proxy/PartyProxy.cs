/*
 * Sends party edits and recommendation requests to the server and applies a cost expansion
 * locally. UpdateParty posts a party keyed by its index. Recommend and SupportRecommend send a
 * kind, kind code and groups and turn the response into PartyVOs or support unit ids for the
 * callback. ExpandCost updates the player's cached expansion time and deducts items, but only
 * after the server accepts.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using Jalriren.VO;
using Jalriren.Util;
using Jalriren.Core;

namespace Jalriren.Proxy
{
    public class PartyProxy : BaseProxy
    {
        public PartyProxy()
        { }

        public void UpdateParty(PartyVO partyVO, Action callback, AppLoader.ErrorCallback errorCallBack = null)
        {
            JsonData postData = new JsonData();
            postData["kind"] = partyVO.kind;
            postData["index"] = partyVO.index;
            postData["unit_ids"] = partyVO.unitIds.ToJsonData();

            // The index appears both in the URL and in the body. For example, index 2 posts to
            // /api/parties/2.json. The response body is discarded.
            loader.PostJSON("/api/parties/" + partyVO.index + ".json", postData, (JsonData json) => { if (callback != null) callback(); }, errorCallBack);
        }

        public void Recommend(int kind, string kind_code, List<int> groups, Action<List<PartyVO>> callback, AppLoader.ErrorCallback errorCallBack = null)
        {
            JsonData postData = new JsonData();
            postData["kind"] = kind;
            postData["kind_code"] = kind_code;

            // groups is sent only when it is non-empty, so an empty list leaves out the key
            // instead of sending an empty array. A null list throws at Count.
            if(groups.Count > 0) {
                postData["groups"] = new JsonData();
                foreach(int group in groups) {
                    postData["groups"].Add(group);
                }
            }

            loader.PostJSON("/api/parties/recommend.json", postData, (JsonData jsons) =>
            {
                List<PartyVO> recoomendPartyVOs = new List<PartyVO>();

                foreach (JsonData json in jsons)
                {
                    // Each element is turned back into JSON text and parsed by JsonUtility, so
                    // PartyVO fields must be ones JsonUtility can map.
                    recoomendPartyVOs.Add(JsonUtility.FromJson<PartyVO>(json.ToJson()));
                }

                if (callback != null)
                {
                    callback(recoomendPartyVOs);
                }

            }, errorCallBack);
        }

        public void SupportRecommend(List<int> unit_ids, int kind, string kind_code, List<int> groups, Action<List<int>> callback, AppLoader.ErrorCallback errorCallBack = null)
        {
            JsonData postData = new JsonData();
            postData["kind"] = kind;
            postData["kind_code"] = kind_code;
            postData["unit_ids"] = unit_ids.ToJsonData();
            // Unlike Recommend, groups is always sent here, even when the list is empty.
            postData["groups"] = groups.ToJsonData();

            loader.PostJSON("/api/parties/support_recommend.json", postData, (JsonData json) =>
            {
                List<int> support_unit_ids = new List<int>();
                // Null entries become 0, so the result keeps one slot per position. For example,
                // [12, null, 30] becomes [12, 0, 30].
                foreach (JsonData unit_id in json["support_unit_ids"])
                {
                    if(unit_id != null)
                    {
                        support_unit_ids.Add((int)unit_id);
                    }else
                    {
                        support_unit_ids.Add(0);
                    }
                }
                if (callback != null)
                {
                    callback(support_unit_ids);
                }
            }, errorCallBack);
        }

        public void ExpandCost(int payNum, Action callback, AppLoader.ErrorCallback errorCallBack = null)
        {
            loader.PostJSON(url: "/api/parties/expand_cost.json", callback: (JsonData json) =>
            {
                // The deduction happens only after the server succeeds. The item whose kind is
                // POWER is looked up in master data, and payNum of it is removed through the
                // inventory proxy. Such an item must exist, or costItemVO.code throws.
                var costItemVO = MasterVO.Instance.item_masters.Find(a => a.kind == (int)ItemMasterVO.ITEM_KIND.POWER);
                App.proxy.inventoryProxy.ReduceItem(costItemVO.code, payNum);
                // The server's cost_expanded_until value is kept as its string form on the cached
                // player.
                App.core.playerVO.cost_expanded_until = json["cost_expanded_until"].ToString();
                App.core.playerVO.cost_expanded_until_as_date_time = DateTime.MaxValue;
                if (callback != null)
                {
                    callback();
                }
            }, error_callback: errorCallBack);
        }
    }
}
