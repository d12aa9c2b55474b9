/*
 * Keeps App.core's receivable and received present lists in step with the present box endpoints.
 * Fetching a page and receiving all both replace the two lists wholesale from the server's
 * PresentResultVO and report max_page. A single receive instead patches the lists locally through
 * UpdatePresentVOsBy and adds that one reward to the player.
 */
using System;
using System.Linq;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.Proxy {
    public class PresentBoxProxy : BaseProxy {
        public PresentBoxProxy() {
        }

        public void UpdatePresentBox(Action<int> callback, int page = 1) {
            var param = new Param();
            param["page"] = page;

            loader.GetJson<PresentResultVO>("/api/present_boxes.json", param, presentResultVO => {
                App.core.presentVOs = presentResultVO.receivable_present_boxes;
                App.core.receivedPresentVOs = presentResultVO.received_present_boxes;

                // max_page lets the caller bound its paging.
                callback(presentResultVO.max_page);
            });
        }

        public void ReceivePresent(PresentVO vo, Action callback) {
            // The present id is embedded in the path.
            loader.PostJson<RewardItemVO>("/api/present_boxes/" + vo.id + "/receive.json", null, rewardItemVO => {
                UpdatePresentVOsBy(vo);

                rewardItemVO.AddToPlayer();
                callback ();
            });
        }

        public void ReceiveAllPresent(Action<int, int> callback, int page) {
            var param = new Param();
            param["page"] = page;

            loader.PostJson<PresentResultVO>("/api/present_boxes/receive_all.json", param, presentResultVO => {
                App.core.presentVOs = presentResultVO.receivable_present_boxes;
                App.core.receivedPresentVOs = presentResultVO.received_present_boxes;

                presentResultVO.AddToPlayer();

                // total is the number of reward items granted by this call.
                int total = presentResultVO.reward_items.Count();
                int maxPage = presentResultVO.max_page;
                callback (total, maxPage);
            });
        }

        /// <summary>
        /// New receipts go to the front and the list is cut back to 50, so at 50 entries the insert
        /// makes 51 and RemoveRange(50, 1) drops the oldest at the end. Remove then uses List
        /// equality to find presentVO.
        /// </summary>
        void UpdatePresentVOsBy(PresentVO presentVO) {
            presentVO.Receive();                           // 受取済みに更新

            // 受取済みに追加（最大50件）
            App.core.receivedPresentVOs.Insert(0, presentVO);
            int len = 50;
            int count = App.core.receivedPresentVOs.Count;
            if (count > len) {
                App.core.receivedPresentVOs.RemoveRange(len, count - len);
            }

            // 受け取り可能リストから削除
            App.core.presentVOs.Remove(presentVO);
        }
    }
}
