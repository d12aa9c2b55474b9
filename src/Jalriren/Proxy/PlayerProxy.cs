/*
 * Wraps the player endpoints and turns their JSON replies into player, party, key ring, gacha,
 * achievement and block value objects. Each request method builds a JsonData body or a Param and
 * hands it, with a path, to the inherited loader. In the reply callback it either passes the JSON
 * on unchanged or writes the returned fields into App.core.playerVO before calling the caller's
 * callback. BuildPlayerVO copies plain fields with json2vo, then rebuilds each nested list only
 * when the reply carries its key, so a partial reply leaves the other lists as they were.
 */
using System;
using System.Collections.Generic;
using LitJson;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.Proxy {
    public class PlayerProxy : BaseProxy {
        public PlayerProxy() {
        }

        public void Create(string name, Action<JsonData> callback, AppLoader.ErrorCallback errorCallback = null) {
            JsonData body = new JsonData();
            body["name"] = name;
            // The static PlayerVO.osType is sent as its integer value.
            body["os_type"] = (int)PlayerVO.osType;

            // The reply JSON goes to the caller untouched, and errorCallback, which may be null,
            // goes straight to the loader.
            loader.PostJSON("/api/players.json", body, json => {
                callback(json);
            }, errorCallback);
        }

        public void CheckPlayerCreated(Action<bool> callback, AppLoader.ErrorCallback errorCallback = null) {
            loader.GetJSON("/api/players/check_player_created.json", null, json => {
                // client_id is stored on the shared App.loader before the callback runs, so code
                // inside the callback already sees it.
                App.loader.client_id = (string)json["client_id"];
                var createdValue = (bool)json["player_created"];
                callback(createdValue);
            }, errorCallback);
        }

        public void UpdateName(string name, Action callback, AppLoader.ErrorCallback error_callback = null) {

            JsonData body = new JsonData();
            body["name"] = name;

            loader.PostJSON("/api/players/update_name.json", body, json => {
                // The stored name is the one the server returns, not the argument; callback is
                // optional here.
                App.core.playerVO.name = (string)json["name"];
                if (callback != null) callback();
            }, error_callback);                                     // return:今はnameのみ
        }

        public void UpdateFavoriteUnit(string unitCode, Action callback) {
            var param = new Param();
            param["unit_code"] = unitCode;

            // No reply data is read: on success the requested unitCode is written locally, and
            // with no error callback passed, failures never reach the caller.
            loader.PostJson<Nothing>("/api/players/favorite_unit.json", param, _ => {
                App.core.playerVO.favorite_unit_code = unitCode;
                callback();
            });
        }

        public void SetGroup(Action callback) {
            loader.PostJSON("/api/players/set_group.json", null, json => {
                // The group number is assigned by the server and read back from the reply.
                App.core.playerVO.group = (int)json["group"];
                callback();
            });
        }

        /// <summary>
        /// A passed-in vo is updated in place and returned; with null a fresh PlayerVO is built.
        /// </summary>
        public PlayerVO BuildPlayerVO(JsonData json, PlayerVO vo = null) {
            if(vo == null) vo = new PlayerVO();

            json2vo(vo, json);

            var keys = json.Keys;

            // パーティリストを取得
            if(keys.Contains("all_parties")) {
                // Parties are not stored on vo but replace the global App.core.partyVOs.
                App.core.partyVOs = BuildPartyVOs(json["all_parties"]);
            }

            // キーリストを取得（start_area時、取得）
            if(keys.Contains("key_rings")) {
                vo.key_rings.Clear();
                for(int i=0; i<json["key_rings"].Count; i++) {
                    var key_ring = BuildKeyRingVO(json["key_rings"][i]);
                    vo.key_rings.Add(key_ring);
                }
            }

            // ガシャリストを取得
            if(keys.Contains("gachas")) {
                vo.gachas.Clear();
                for (int i = 0; i < json["gachas"].Count; i++) {
                    GachaVO gacha_vo = BuildGachaVO(json["gachas"][i]);
                    vo.gachas.Add(gacha_vo);
                }
            }

            // challenge時の次のトロフィーを取得
            if(keys.Contains("next_challenge_achievement")) {
                // A present but null value leaves the previously stored achievement in place.
                if(json["next_challenge_achievement"] != null) {
                    vo.next_challenge_achievement = App.proxy.achievementProxy.BuildAchievementVO(json["next_challenge_achievement"]);
                }
            }

            if (keys.Contains("blocked_players")) {
                // A null value leaves the existing block list untouched rather than emptying it.
                if (json["blocked_players"] != null) {
                    vo.blocked_players.Clear();
                    for (int i = 0; i < json["blocked_players"].Count; i++) {
                        var block_vo = BuildVO<BlockVO>(json["blocked_players"][i]);
                        // This list is cleared before filling, so passing the same VO twice with
                        // blocked_players does not append duplicates.
                        vo.blocked_players.Add(block_vo);
                    }
                }
            }

            return vo;
        }

        /// <summary>
        /// Expects a JSON array in which every party carries a party_units array.
        /// </summary>
        public List<PartyVO> BuildPartyVOs(JsonData json) {
            var list = new List<PartyVO>();
            for(var i=0; i<json.Count; i++) {
                var party_json = json[i];

                var vo = new PartyVO();
                json2vo(vo, party_json);

                vo.party_units = BuildPartyUnitVOs(party_json["party_units"]);
                list.Add(vo);
            }

            return list;
        }

        /// <summary>
        /// Entries with unit_id 0 are dropped, so unit_ids 5, 0 and 7 yield a list of two.
        /// </summary>
        public List<PartyUnitVO> BuildPartyUnitVOs(JsonData json) {
            var list = new List<PartyUnitVO>();
            for(var i=0; i<json.Count; i++) {
                var vo = new PartyUnitVO();
                json2vo(vo, json[i]);

                // unit_idが0のものを除外する
                if (vo.unit_id == 0) continue;

                list.Add(vo);
            }

            return list;
        }
    }
}
