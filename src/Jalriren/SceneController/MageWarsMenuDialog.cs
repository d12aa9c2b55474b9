/*
 * Builds a menu dialog whose state depends on the clan battle master that is currently shown. With
 * no such master, the ranking button is disabled and the unclaimed-reward marker stays hidden.
 * Initialize must run before the dialog is shown, because it sets the button and marker state. The
 * click handlers then either show a short message, or close the dialog and load the clan scene.
 */
using Jalriren.Core;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    /// <summary>
    /// レルムオブスターズ画面メニュー
    /// </summary>
    public class MageWarsMenuDialog : DialogBase
    {
        /// <summary>
        /// ガーディアン戦ボタン
        /// </summary>
        [SerializeField] Button _guardianButton;

        /// <summary>
        /// クランランキングボタン
        /// </summary>
        [SerializeField] Button _clanRankingButton;

        /// <summary>
        /// クランランキング未受け取りメンション
        /// </summary>
        [SerializeField] GameObject _clanRankingMentionGO;


        public void Initialize()
        {
            ClanBattleMasterVO clanMaster = ClanBattleMasterVO.GetShowClanMaster();
            string clanCode = clanMaster == null ? string.Empty : clanMaster.code;

            // The guardian button is disabled whatever the master data says.
            _guardianButton.interactable = false;
            _clanRankingButton.interactable = !string.IsNullOrEmpty(clanCode);
            _clanRankingMentionGO.SetActive(AbleToReceiveClanPt());
        }

        /// <summary>
        /// ガーディアン戦ボタン
        /// </summary>
        public void OnClickGuardianButton()
        {
            ShortMessage.Show("ガーディアン戦はまだ開催されていません");
        }

        /// <summary>
        /// ガーディアン戦ボタン
        /// </summary> hidden boxにより非アクティブ
        public void OnClickGuardianButtonWhenInactive()
        {
            ShortMessage.Show("ガーディアン戦はまだ開催されていません");
        }

        /// <summary>
        /// クランランキングボタン
        /// </summary>
        public void OnClickClanRankingButton()
        {
            Close();
            ClanSceneController.Load(true);
        }

        /// <summary>
        /// クランランキングボタン
        /// </summary> hidden boxにより非アクティブ
        public void OnClickClanRankingButtonWhenInactive()
        {
            ShortMessage.Show("クランランキングは現在開催されていません");
        }

        /// <summary>
        /// クランランキング報酬受取可能か
        /// </summary>
        /// <returns></returns>
        private bool AbleToReceiveClanPt()
        {
            ClanBattleMasterVO clanMaster = ClanBattleMasterVO.GetShowClanMaster();

            if (clanMaster == null)
            {
                return false;
            }

            // Looks up the next reward tier from the point total the player last claimed.
            ClanRewardMasterVO nextReward = ClanRewardMasterVO.GetNextClanRewardMaster(clanMaster.code, App.core.playerVO.clan_last_received_point);
            if(nextReward != null)
            {
                int needPoint = 0;
                if (nextReward.repeat_point > 0)
                {
                    // A repeating reward needs repeat_point more than the last claimed total. For
                    // example, last claimed 300 and repeat_point 100 give needPoint 400, so a
                    // clan_point of 450 returns true. A repeat_point of 0 or less falls back to
                    // the fixed total_point threshold.
                    needPoint = App.core.playerVO.clan_last_received_point + nextReward.repeat_point;
                }
                else
                {
                    needPoint = nextReward.total_point;
                }
                return App.core.playerVO.clan_point >= needPoint;
            }
            // With no next reward tier there is nothing left to claim.
            return false;
        }
    } 
}
