/*
 * Tracks menu notification badges as ReactiveProperty fields that UI code can subscribe to.
 * Update(kind) recomputes one badge from App.core, MasterVO, the chapter, achievement and clan
 * master lookups, and LoginID state, and UpdateAll runs it for every Kinds value. The present
 * count does not come from Update: UpdateBy reads it from server JSON and then calls
 * OnAfterDeserialize, which copies it into presentProperty, just as it does after Unity
 * deserialization. The constructor must have created every property before any Update call,
 * because each case writes straight to .Value.
 */
using System;
using Jalriren.Core;
using System.Linq;
using LitJson;
using UnityEngine;
using UniRx;

namespace Jalriren.VO
{
    [Serializable]
    public class BadgeVO : ISerializationCallbackReceiver
    {
        /// <summary>
        /// Each value selects one case in Update, and its numeric order (Unit through ClanPT) is
        /// the order UpdateAll refreshes badges in.
        /// </summary>
        public enum Kinds
        {
            Unit = 1,
            Gacha                    = 2,
            Bounty                   = 3,
            Achievement              = 4,
            Present                  = 5,
            Tower                    = 6,
            Information              = 7,
            MainQuest                = 8,
            World                    = 9,
            Garden                   = 10,
            MageWar                  = 11,
            Achievement_And_Bounty   = 12,
            Book_Achievement         = 13,
            Shop                     = 14,
            ClanPT                   = 15,
        }

        /// <summary>
        /// Raw present count set by UpdateBy; observers see it only through presentProperty once
        /// OnAfterDeserialize has copied it.
        /// </summary>
        public int present;
        /// <summary>
        /// Stored from JSON only; no reactive property mirrors this value.
        /// </summary>
        public int guild_invitation;
        public ReactiveProperty<bool> unit;
        public ReactiveProperty<bool> gacha;
        public ReactiveProperty<int> bounty;
        public ReactiveProperty<int> achievement;
        public ReactiveProperty<int> tower;
        public ReactiveProperty<bool> information;
        public ReactiveProperty<bool> mainQuest;
        public ReactiveProperty<bool> world;
        public ReactiveProperty<bool> garden;
        public ReactiveProperty<bool> mageWar;
        public ReactiveProperty<int> achievementAndBounty;
        public ReactiveProperty<int> achievementInBook;
        public ReactiveProperty<bool> shop;
        public ReactiveProperty<bool> clanPt;
        public ReactiveProperty<int> presentProperty;

        /// <summary>
        /// Creates every ReactiveProperty with its default value (false or 0), so Update and
        /// OnAfterDeserialize can write .Value from the start.
        /// </summary>
        public BadgeVO()
        {
            unit = new ReactiveProperty<bool>();
            gacha = new ReactiveProperty<bool>();
            bounty = new ReactiveProperty<int>();
            achievement = new ReactiveProperty<int>();
            tower = new ReactiveProperty<int>();
            information = new ReactiveProperty<bool>();
            mainQuest = new ReactiveProperty<bool>();
            world = new ReactiveProperty<bool>();            
            garden = new ReactiveProperty<bool>();
            mageWar = new ReactiveProperty<bool>();
            achievementAndBounty = new ReactiveProperty<int>();
            achievementInBook = new ReactiveProperty<int>();
            shop = new ReactiveProperty<bool>();
            clanPt = new ReactiveProperty<bool>();

            presentProperty = new ReactiveProperty<int>();
        }

        public void UpdateAll()
        {
            // Enum.GetValues gives the values in ascending numeric order, so Unit is refreshed
            // first and ClanPT last.
            foreach (var kind in (Kinds[])Enum.GetValues(typeof(Kinds)))
            {
                Update(kind);
            }
        }

        public void Update(Kinds kind)
        {
            switch (kind)
            {
                case Kinds.Unit:
                    this.unit.Value = this.HasAbleToEnhanceUnit();
                    break;
                case Kinds.Gacha:
                    this.gacha.Value = this.GachaCount();
                    break;
                case Kinds.Bounty:
                    this.bounty.Value = this.BountyRewardCount();
                    break;
                case Kinds.Achievement:
                    this.achievement.Value = this.AchievementRewardCount();
                    break;
                case Kinds.Present:
                    // サーバーから
                    break;
                case Kinds.Tower:
                    this.tower.Value = this.TowerChestCount();
                    break;
                // Called with no argument, so the badge lights only when the information has never
                // been seen (see UpdateInformation).
                case Kinds.Information:
                    this.UpdateInformation();
                    break;
                case Kinds.MainQuest:
                    this.mainQuest.Value = HasNewMainQuest();
                    break;
                case Kinds.World:
                    this.world.Value = HasRewardsInWorld();
                    break;
                case Kinds.Garden:
                    this.garden.Value = this.HasNewGuardianSlot();
                    break;
                case Kinds.MageWar:
                    this.mageWar.Value = this.HasMageWars();
                    break;
                // The combined badge sums both counts, e.g. 3 claimable achievements and 2
                // achieved bounties give 5.
                case Kinds.Achievement_And_Bounty:
                    var achievement = AchievementRewardCount();
                    var bounty = BountyRewardCount();
                    this.achievementAndBounty.Value = achievement + bounty;
                    break;
                case Kinds.Book_Achievement:
                    this.achievementInBook.Value = BookAchievementRewardCount();
                    break;
                case Kinds.Shop:
                    this.shop.Value = this.IsOpenBazaar();
                    break;
                case Kinds.ClanPT:
                    this.clanPt.Value = AbleToReceiveClanPt();
                    break;
            }
        }

        /// <summary>
        /// A null json is ignored, and a key that is missing or null keeps its previous value.
        /// </summary>
        public void UpdateBy(JsonData json)
        {
            if (json == null) return;

            var keys = json.Keys;
            if (keys.Contains("present") && json["present"] != null)
            {
                this.present = (int)json["present"];
            }

            if (keys.Contains("guild_invitation") && json["guild_invitation"] != null)
            {
                this.guild_invitation = (int)json["guild_invitation"];
            }
            // Pushes the new present count into presentProperty so subscribers are notified.
            this.OnAfterDeserialize();
        }

        /// <summary>
        /// True when lastSeenInformationAt was never set; otherwise true only if it is earlier than
        /// the argument, so with the default argument the result is false because no DateTime is
        /// earlier than default(DateTime).
        /// </summary>
        public void UpdateInformation(DateTime lastUpdatedInformationAt = default(DateTime))
        {
            var lastSeenInformationAt = LoginID.Instance.lastSeenInformationAt;
            var hasNew = lastSeenInformationAt == default(DateTime) || lastSeenInformationAt < lastUpdatedInformationAt;
            information.Value = hasNew;
        }

        /// <summary>
        /// ユニット強化可能
        /// or
        /// ユニットグレードアップ可能
        /// </summary>
        private bool HasAbleToEnhanceUnit()
        {
            // True as soon as any owned unit can be enhanced or graded up.
            return App.core.unitVOs.Exists(a => (a.ableToEnhance || a.ableToGradeUp));
        }

        private bool IsOpenBazaar()
        {
            // Both checks must pass: IsUnlockTutorial(17) must return false and the player's rank
            // must be at least market_useable_rank.
            var isFinishTutorial = !App.core.playerVO.IsUnlockTutorial(17);
            var isShowRank = App.core.playerVO.rank >= App.core.gameInfoVO.market_useable_rank;
            return isFinishTutorial && isShowRank;
        }

        /// <summary>
        /// 通貨が足りてたらお知らせ
        /// </summary>
        private bool GachaCount()
        {
            var count = 0;

            // Only gachas whose master is open are checked, and each adds the number of pulls its
            // currency item can pay for.
            foreach (var gachaMaster in MasterVO.Instance.gacha_masters.FindAll(a => a.isOpen))
            {
                var item = MasterVO.Instance.ItemMasterDic[gachaMaster.currency_item_code];
                // 石(無料・有料)ならスルー
                if (item.kind == (int)ItemMasterVO.ITEM_KIND.POWER || item.kind == (int)ItemMasterVO.ITEM_KIND.PAID_POWER) continue;

                var gachaVO = App.core.playerVO.gachas.FirstOrDefault(a => a.master.code == gachaMaster.code);
                // A gacha with a player record that is closed is skipped; one with no player
                // record is still counted.
                if (gachaVO != null && !gachaVO.isOpen) continue;

                // Kind 2 is priced per five-shot, stepable or countable gachas per ten-shot, and
                // the rest per single pull; e.g. 25 items at a price of 10 add 2 by integer
                // division, while 9 items add 0.
                var price = gachaMaster.kind == 2
                    ? gachaMaster.five_shot_price
                    : (gachaMaster.stepable || gachaMaster.countable) ? gachaMaster.ten_shot_price : gachaMaster.price;

                count += item.have_num / price;
            }

            // The badge shows whether at least one pull is affordable across all checked gachas.
            return count != 0;
        }

        /// <summary>
        /// バウンティ報酬取れる
        /// </summary>
        private int BountyRewardCount()
        {
            // Counts only displayable bounties whose status is ACHIEVED.
            var count = App.core.playerVO.displayable_bounties.Count(a => a.status == (int)BountyVO.STATUS.ACHIEVED);
            return count;
        }

        /// <summary>
        /// 実績（通常）報酬取れる
        /// </summary>
        private int AchievementRewardCount()
        {
            // Non-book achievements only; book achievements are counted separately by
            // BookAchievementRewardCount.
            var count = AchievementMasterVO.notBookAchievements.Count(a => a.status == (int)AchievementVO.STATUS.ACHIEVED);
            return count;
        }

        /// <summary>
        /// 実績（図鑑）報酬取れる
        /// </summary>
        private int BookAchievementRewardCount()
        {
            var count = AchievementMasterVO.bookAchievements.Count(a => a.status == (int)AchievementVO.STATUS.ACHIEVED);
            return count;
        }

        private int TowerChestCount()
        {
            return 0;
        }

        /// <summary>
        /// メインミッション開放されたバッジ
        /// </summary>
        private bool HasNewMainQuest()
        {
            foreach (var episode in Enum.GetValues(typeof(ChapterMasterVO.EPISODE_KIND)))
            {
                // Stops at the first episode kind that has a current chapter; false only when no
                // episode kind has one.
                var currentChapter = ChapterMasterVO.GetCurrentChapter((int)episode, true, string.Empty);
                if (currentChapter != null)
                {
                    return true;
                }
            }

            return false;
        }

        private bool HasRewardsInWorld()
        {
            // The world badge lights if any of the four checks below holds: an open area with a
            // receivable reward, or an available tower with a receivable chest.
            var isAreaNotZero = App.core.playerVO.areas.Exists(a => a.master.isOpen && a.CanReceiveReward());
            var isTowerNotZero = App.core.playerVO.towers.Exists(a => a.masterVO.IsAvailable() && a.chests.Exists(__ => __.CanReceive()));
            // Needs IsUnlockTutorial(19) to be false and at least one quest master of kind 4 that
            // can be entered.
            var isQuestNotZero = !App.core.playerVO.IsUnlockTutorial(19) && MasterVO.Instance.quest_masters.Count(a => a.kind == 4 && a.ableToEnter) > 0;

            // True when tutorial 20 is unlocked but tutorial 21 is not, independent of the other
            // checks.
            var isNotTimerQuestNotZero = !App.core.playerVO.IsUnlockTutorial(21) && App.core.playerVO.IsUnlockTutorial(20);

            return isAreaNotZero || isTowerNotZero || isQuestNotZero || isNotTimerQuestNotZero;
        }

        private bool HasNewGuardianSlot()
        {
            return false;
        }

        private bool HasMageWars()
        {
            return false;
        }

        private bool AbleToReceiveClanPt()
        {
            var clanBattleMasterVO = ClanBattleMasterVO.GetShowClanMaster();
            // Without a clan battle master to show there is no clan point badge.
            if (clanBattleMasterVO == null) return false;

            var clanRewardMasterVO = ClanRewardMasterVO.GetNextClanRewardMaster(clanBattleMasterVO.code, App.core.playerVO.clan_last_received_point);
            if (clanRewardMasterVO != null)
            {
                var need_point = 0;
                // A repeating reward needs repeat_point more than the last received point, e.g.
                // last 300 and repeat 100 need 400, so a clan_point of 450 lights the badge; a
                // one-time reward needs total_point.
                if (clanRewardMasterVO.repeat_point > 0)
                {
                    need_point = App.core.playerVO.clan_last_received_point + clanRewardMasterVO.repeat_point;
                }
                else
                {
                    need_point = clanRewardMasterVO.total_point;
                }

                var canReceive = App.core.playerVO.clan_point >= need_point;

                return canReceive;
            }
            return false;
        }
        #region ISerializationCallbackReceiver

        public void OnBeforeSerialize()
        {
        }

        /// <summary>
        /// Runs after Unity deserialization and at the end of UpdateBy, keeping presentProperty in
        /// step with present.
        /// </summary>
        public void OnAfterDeserialize()
        {
            this.presentProperty.Value = this.present;
        }

        #endregion
    }
}
