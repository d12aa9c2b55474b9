/*
 * Fetches rankings and ranking rewards for a category and turns the JSON replies into value
 * objects. The load methods build a Param from the category master's kind and code plus kind_code,
 * then pass the reply to a builder and hand the result to an optional callback.
 * BuildRankingResultVO builds each entry through BuildRankingVO, threading the same kind through,
 * and turns the date strings into DateTime.
 */
using System;
using LitJson;
using Jalriren.Core;
using Jalriren.VO;
using System.Collections.Generic;

namespace Jalriren.Proxy {
    public class RankingProxy : BaseProxy {
        public RankingProxy() {
        }

        public void LoadRanking(RankingCategoryMasterVO categoryMasterVO, string kind_code, int count = 0, Action<RankingResultVO> callback = null) {

            var param = new Param();
            param["kind"] = categoryMasterVO.kind;
            param["kind_code"] = kind_code;
            // A count of zero or less omits the parameter, leaving the amount to the server.
            if (count > 0) {
                param ["count"] = count;
            }

            param["category"] = categoryMasterVO.code;
                
            loader.GetJSON("/api/rankings.json", param, json => {
                // kind comes from the category master, not the reply, and is stamped onto every
                // RankingVO built.
                var vo = BuildRankingResultVO(json, categoryMasterVO.kind);
                if(callback != null) callback(vo);
            });
        }

        public void LoadRankingRewards(RankingCategoryMasterVO categoryMasterVO, string kind_code, Action<List<RankingRewardMasterVO>> callback = null) {
            
            var param = new Param();
            param["kind"] = categoryMasterVO.kind;
            param["kind_code"] = kind_code;
            param["category"] = categoryMasterVO.code;

            loader.GetJSON("/api/rankings/reward.json", param, json => {
                List<RankingRewardMasterVO> vo = BuildRankingRewardVOs(json);
                if(callback != null) callback(vo);
            });
        }

        public RankingResultVO BuildRankingResultVO(JsonData json, int kind) {
            var vo = new RankingResultVO();

            // A null self_ranking, for a player who is not ranked, stays null.
            vo.self_ranking = json["self_ranking"] == null ? null : BuildRankingVO(json["self_ranking"], kind);
            vo.count = (int)json["count"];

            JsonData jsons = json["rankings"];
            vo.rankings = new List<RankingVO>();
            for(var i=0; i<jsons.Count; i++) {
                var ranking_vo = BuildRankingVO(jsons[i], kind);
                vo.rankings.Add(ranking_vo);
            }

            // A missing key leaves the default DateTime; a null start becomes MaxValue and a null
            // end MinValue. DateTime.Parse uses the current culture.
            if (json.Keys.Contains("beginning_at")) {
                JsonData data = json["beginning_at"];
                vo.beginning_at = data == null ? DateTime.MaxValue : DateTime.Parse(data.ToString());
            }
            if (json.Keys.Contains("end_at")) {
                JsonData data = json ["end_at"];
                vo.end_at = data == null ? DateTime.MinValue : DateTime.Parse(data.ToString());
            }

            // 今回はないので
            vo.rewards = new List<RankingRewardMasterVO>();

            return vo;
        }

        public RankingVO BuildRankingVO(JsonData json, int kind) {
            var vo = new RankingVO();
            json2vo(vo, json);
            // kind is set after json2vo so it overrides any value copied from the JSON.
            vo.kind = kind;

            // ranked_atはInitilaizeの都合上Buildのみ、型の変換を行う
            if(json.Keys.Contains("ranked_at")) {
                JsonData data = json["ranked_at"];
                vo.ranked_at = data == null ? DateTime.MaxValue : DateTime.Parse (data.ToString ());
            }

            return vo;
        }

        /// <summary>
        /// Expects a JSON array, and each reward's items list starts empty, so a reward without an
        /// items key ends up with an empty list rather than null.
        /// </summary>
        public List<RankingRewardMasterVO> BuildRankingRewardVOs(JsonData jsons) {
            List<RankingRewardMasterVO> vos = new List<RankingRewardMasterVO>();

            foreach(JsonData json in jsons) {
                RankingRewardMasterVO vo = new RankingRewardMasterVO();
                json2vo(vo, json);

                vo.items = new List<RankingRewardItemMasterVO>();
                // もしアイテムが入っていたら
                if(json.Keys.Contains("items")) {
                    foreach(JsonData json2 in json["items"]) {
                        RankingRewardItemMasterVO itemVO = new RankingRewardItemMasterVO();
                        json2vo(itemVO, json2);
                        vo.items.Add(itemVO);
                    }
                }
                vos.Add(vo);
            }
            return vos;
        }
    }
}
