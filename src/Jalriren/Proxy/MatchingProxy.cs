/*
 * Wraps the server's matching endpoints: each method builds a request body, sends it through the
 * inherited loader, and hands the result to a callback supplied by the caller. Create and Join
 * store the returned MatchingVO in App.core.currentMatchingVO and open its Faye channel. Quit and
 * a failed Inspect close that channel and clear the field, so this shared value decides which
 * matching channel is open. Poll, poll and CallGhost read currentMatchingVO.id, so a Create or
 * Join must come first; the two poll methods simply return when it is null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using Jalriren.VO;
using Jalriren.Util;
using Jalriren.Core;
using Jalriren.SceneController;

namespace Jalriren.Proxy
{
    public class MatchingProxy : BaseProxy
    {
        public MatchingProxy()
        { }

        /// <summary>
        /// Posts drop_type 0. Each element of the returned JSON array is serialized back to a
        /// string and parsed by Unity's JsonUtility into a RaidMasterVO, so only the fields
        /// JsonUtility can map get filled. callback is invoked without a null check, so it must be
        /// supplied.
        /// </summary>
        public void LoadOpenPossibleEnemyList(Action<List<RaidMasterVO>> callback, AppLoader.ErrorCallback errorCallback = null)
        {
            JsonData postData = new JsonData();
            postData["drop_type"] = 0;
            loader.PostJSON("/api/matchings/open_possible_enemy_list.json", postData, (JsonData jsons) => {
                List<RaidMasterVO> raidMasterVOList = new List<RaidMasterVO>();

                foreach (JsonData json in jsons)
                {
                    raidMasterVOList.Add(JsonUtility.FromJson<RaidMasterVO>(json.ToJson()));
                }

                callback(raidMasterVOList);
            }, errorCallback);
        }

        /// <summary>
        /// Sends the quest code, party unit ids, support unit ids, comment and clan code. No error
        /// callback is passed to the loader, so failures are not reported back through this method.
        /// </summary>
        public void Create(string questCode, List<int> unitIds, List<int> supportUnitIds, string secretKey, string comment, string clanCode, Action<MatchingVO> callback)
        {
            Param postData = new Param();
            postData["code"] = questCode;
            postData["unit_ids"] = unitIds.ToJsonData();
            postData["support_unit_ids"] = supportUnitIds.ToJsonData();
            postData["comment"] = comment;
            postData["clan_code"] = clanCode;

            // secret_key is added only when it is non-empty, so a null or empty key leaves the
            // field out of the request entirely.
            if (!string.IsNullOrEmpty(secretKey))
            {
                postData["secret_key"] = secretKey;
            }

            loader.PostJson(url: "/api/matchings.json", data: postData, callback: (MatchingVO matching) =>
            {
                // The matching is stored before its channel is opened, and the callback receives
                // the stored instance rather than the raw lambda argument.
                App.core.currentMatchingVO = matching;
                App.proxy.fayeProxy.OpenMatchingCh(matching.id);

                if(callback != null)
                {
                    callback(App.core.currentMatchingVO);
                }
            });
        }


        /// <summary>
        /// errorCallBack is passed to the loader and runs when the join fails.
        /// </summary>
        public void Join(int matchingId, List<int> unitIds, List<int> supportUnitIds, Action<MatchingVO> callback, AppLoader.ErrorCallback errorCallBack = null)
        {
            // The matching id goes into the URL path, not the body. For example, id 42 posts to
            // /api/matchings/42/join.json with the caller's unit and support unit ids.
            Param postData = new Param();
            postData["unit_ids"] = unitIds.ToJsonData();
            postData["support_unit_ids"] = supportUnitIds.ToJsonData();

            loader.PostJson("/api/matchings/" + matchingId + "/join.json", postData, (MatchingVO newMatchingVO) => {
                // The channel is opened for the id that comes back in the response, and that
                // response then replaces App.core.currentMatchingVO.
                App.proxy.fayeProxy.OpenMatchingCh(newMatchingVO.id);
                App.core.currentMatchingVO = newMatchingVO;

                if(callback != null)
                {
                    callback(App.core.currentMatchingVO);
                }
            }, errorCallBack);
        }

        /// <summary>
        /// Uses a GET with the key as its only parameter and does not touch currentMatchingVO or
        /// any Faye channel, so the caller decides what to do with the matching it finds.
        /// </summary>
        public void SearchSecretRoom(string secretKey, Action<MatchingVO> callback, AppLoader.ErrorCallback errorCallBack = null)
        {
            Param postData = new Param();
            postData["secret_key"] = secretKey;

            loader.GetJson("/api/matchings/secret.json", postData, (MatchingVO matching) =>
            {
                if (callback != null)
                {
                    callback(matching);
                }
            }, errorCallBack);
        }


        /// <summary>
        /// Posts with no body and only forwards success to the callback. Unlike Quit, it leaves
        /// currentMatchingVO and the open channel as they are.
        /// </summary>
        public void Cancel(Action callback, AppLoader.ErrorCallback error_callback = null)
        {
            loader.PostJSON(url: "/api/matchings/cancel.json", callback: (JsonData json) =>
            {
                if (callback != null)
                {
                    callback();
                }
            }, error_callback: error_callback);
        }

        public void Quit(Action callback, AppLoader.ErrorCallback error_callback = null)
        {
            loader.PostJSON(url: "/api/matchings/quit.json", callback: (JsonData json) =>
            {
                // Local teardown happens only after the server succeeds: the current matching's
                // channel is closed and the field is cleared. When there is no current matching,
                // the callback still runs.
                if (App.core.currentMatchingVO != null)
                {
                    App.proxy.fayeProxy.CloseMatchingCh(App.core.currentMatchingVO.id);

                    App.core.currentMatchingVO = null;
                }

                if(callback != null)
                {
                    callback();
                }
            }, error_callback: error_callback);
        }

        /// <summary>
        /// Sends the stamp name with no loading indicator and no error callback, and ignores the
        /// response body.
        /// </summary>
        public void Stamp(string stampName, Action callback)
        {
            JsonData postData = new JsonData();

            postData["stamp_name"] = stampName;

            loader.PostJSON(url: "/api/matchings/stamp.json", data: postData, callback: (JsonData json) =>
            {
                if (callback != null)
                {
                    callback();
                }
            }, throbber:AppLoader.MODAL_TYPE.NONE);
        }

        public void poll(Action callback = null, AppLoader.ErrorCallback error_callback = null)
        {
            // With no current matching it returns at once, and neither callback nor error_callback
            // is ever called.
            if (App.core.currentMatchingVO == null) return;
            JsonData postData = new JsonData();

            postData["matching_id"] = App.core.currentMatchingVO.id;

            // The response body is discarded, so the call only signals completion, and
            // MODAL_TYPE.NONE keeps it from showing a throbber.
            loader.PostJSON(url: "/api/matchings/poll.json", data: postData, callback: (JsonData json) =>
            {
                if (callback != null)
                {
                    callback();
                }
            }, error_callback: error_callback, throbber:AppLoader.MODAL_TYPE.NONE);
        }

        public void CallGhost(MatchingVO matchingVO, Action callback)
        {
            // The body takes its id from App.core.currentMatchingVO, which is read without a null
            // check, while the URL uses matchingVO.id. A current matching must already be set.
            JsonData postData = new JsonData();

            postData["matching_id"] = App.core.currentMatchingVO.id;

            loader.PostJSON(url: "/api/matchings/" + matchingVO.id + "/ghost_join.json", data: postData, callback: (JsonData json) =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void Poll(Action callback = null, AppLoader.ErrorCallback error_callback = null)
        {
            // Returns silently when there is no current matching, so a caller waiting on callback
            // gets no signal in that case.
            if (App.core.currentMatchingVO == null) return;

            JsonData postData = new JsonData();

            postData["matching_id"] = App.core.currentMatchingVO.id;

            loader.PostJSON(url: "/api/matchings/poll.json", data: postData, callback: (JsonData json) =>
            {
                if(callback != null)
                {
                    callback();
                }
            }, error_callback: error_callback, throbber: AppLoader.MODAL_TYPE.NONE);
        }

        /// <summary>
        /// ready is always posted as true, so this method can only mark the player ready. The party
        /// kind and unit lists are sent along with it.
        /// </summary>
        public void SetReady(int partyKind, List<int> unitIds, List<int> supportUnitIds, MatchingVO matchingVO, Action callback)
        {
            JsonData postData = new JsonData();

            postData["ready"] = true;
            postData["party_kind"] = partyKind;
            postData["unit_ids"] = unitIds.ToJsonData();
            postData["support_unit_ids"] = supportUnitIds.ToJsonData();

            loader.PostJSON(url: "/api/matchings/set_ready.json", data: postData, callback: (JsonData json) =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        /// <summary>
        /// Only the server copy is changed. No local MatchingVO field is written, and the response
        /// is ignored apart from the callback.
        /// </summary>
        public void SetComment(string comment, Action callback)
        {
            JsonData postData = new JsonData();

            postData["comment"] = comment;

            loader.PostJSON(url: "/api/matchings/update_comment.json", data: postData, callback: (JsonData json) =>
            {
                if (callback != null)
                {
                    callback();
                }
            });
        }

        public void AllReady(MatchingVO matchingVO, Action callback)
        {
            // Expects the GET response to hold a boolean ready field. When it is true, the
            // callback runs at once; otherwise a yes/no dialog opens and the callback runs only if
            // the player presses Yes. No does nothing.
            loader.GetJSON(url: "/api/matchings/all_ready.json", data: null, callback: (JsonData json) =>
            {
                if (!(bool)json["ready"])
                {
                    var yesnoDialog = YesNoDialog.Build(titleStr: "確認", mainStr: "全員準備完了できていません\nこのままはじめてもよろしいですか？", onYesClick: () =>
                    {
                        callback?.Invoke();
                    }, onNoClick: null, yesButtonLabel: "決定", noButtonLabel: "戻る");

                    DialogManager.Open(yesnoDialog, true);
                }
                else
                {
                    callback?.Invoke();
                }
            });
        }

        public void Inspect(MatchingVO newMatchingVO, Action callback, Action<string> errorCallback)
        {
            // On success it only invokes the callback. The error is handled here rather than
            // forwarded as-is: the WWW failure is turned into a string for errorCallback.
            loader.PostJSON(url: "/api/matchings/inspect.json", data: null, callback: (JsonData json) =>
            {
                callback?.Invoke();
            }, error_callback: (WWW error) =>
            {
                // Failure drops the current matching and closes its channel before reporting, so
                // the client is left with no current matching.
                if (App.core.currentMatchingVO != null)
                {
                    App.proxy.fayeProxy.CloseMatchingCh(App.core.currentMatchingVO.id);
                    App.core.currentMatchingVO = null;
                }

                // Uses the App-Message response header, decoded with Base64Decode, when the server
                // sends one; otherwise a fixed fallback text is used.
                string msg = error.responseHeaders.ContainsKey("App-Message") ? Base64Decode(error.responseHeaders["App-Message"]) : "レイドへの参加に失敗しました";
                errorCallback?.Invoke(msg);
            });
        }
    }
}
