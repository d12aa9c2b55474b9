/*
 * Holds the client's shared runtime state: player, units, parties, items, messages, presents,
 * matching and battle data sit in mutable public fields. Master data is not stored here; each
 * master property reads the matching member of the MasterVO singleton on every access. The current
 * battle object is picked between the raid and solo instances by the battle type of
 * currentBattleVO. UpdateExistenceMatchingList recomputes a reactive flag from the matching list
 * and the RaidFilterStatus filters, and within this class that flag only changes when the method
 * runs.
 */
using Jalriren.SceneController;
using Jalriren.VO;
using Scenes.Guild;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using Jalriren.Battle;

namespace Jalriren.Core
{
    public class AppCore
    {
        public List<StoryVO> functionStoryVOs = new List<StoryVO>();
        public StoryVO gameStartStoryVO;
        public PlayerVO playerVO = new PlayerVO();
        public List<UnitVO> unitVOs = new List<UnitVO>();
        public List<PartyVO> partyVOs = new List<PartyVO>();
        public int selectedPartyKind;
        public List<HomeBannerVO> homeBannerVOs = new List<HomeBannerVO>();
        public List<ItemVO> items = new List<ItemVO>();
        public List<PartyVO> selectedPartyVOs = new List<PartyVO>();
        public List<int> selectedSupporterIds = new List<int>();
        public ConfigVO configVO = new ConfigVO();
        public Tips tips = new Tips();
        public int battle_message_id;
        public ReactiveCollection<MatchingVO> currentMatchingList = new ReactiveCollection<MatchingVO>();
        public MatchingVO currentMatchingVO;
        public List<MessageVO> messageVOList = new List<MessageVO>();
        public List<MessageVO> personalMessageVOList = new List<MessageVO>();
        public List<GardenVO> gardenVOs = new List<GardenVO>();

        /// <summary>
        /// Like the master properties below, this keeps no copy of its own and returns whatever
        /// MasterVO.Instance exposes at the moment of the call.
        /// </summary>
        public Dictionary<int, EnhancementMasterVO> enhancementMasterDic
        {
            get { return MasterVO.Instance.EnhancementMasterDic; }
        }

        public Dictionary<int, KeyRingMasterVO> keyRingMasterDic
        {
            get { return MasterVO.Instance.KeyRingMasterDic; }
        }

        public Dictionary<int, VoiceMasterVO> voiceMasterDic
        {
            get { return MasterVO.Instance.VoiceMasterDic; }
        }

        public Dictionary<string, NpcMasterVO> npcMasterDic
        {
            get { return MasterVO.Instance.NpcMasterDic; }
        }

        public Dictionary<string, AchievementMasterVO> achievementMasters
        {
            get { return MasterVO.Instance.AchievementMasterDic; }
        }

        public Dictionary<int, EnemyGroupMasterVO> enemyGroupMasterVOs
        {
            get { return MasterVO.Instance.EnemyGroupMasterDic; }
        }

        public Dictionary<string, EnemyUnitMasterVO> enemyUnitMasterDic
        {
            get { return MasterVO.Instance.EnemyUnitMasterDic; }
        }

        public Dictionary<int, GachaMasterVO> gachaMasterDic
        {
            get { return MasterVO.Instance.GachaMasterDic; }
        }

        public Dictionary<int, ShopHelpMasterVO> shopHelpMasterDic
        {
            get { return MasterVO.Instance.ShopHelpMasterDic; }
        }

        public Dictionary<int, ActiveAbilityMasterVO> activeAbilityMasterDic
        {
            get { return MasterVO.Instance.ActiveAbilityMasterDic; }
        }

        public Dictionary<int, PassiveAbilityMasterVO> passiveAbilityMasterDic
        {
            get { return MasterVO.Instance.PassiveAbilityMasterDic; }
        }

        public Dictionary<int, EnhancementGradeMasterVO> enhancemetnGradeMasterDic
        {
            get { return MasterVO.Instance.EnhancementGradeMasterDic; }
        }

        public Dictionary<int, EventMasterVO> eventMasterDic
        {
            get { return MasterVO.Instance.EventMasterDic; }
        }

        public Dictionary<string, StampMasterVO> stampMasters
        {
            get { return MasterVO.Instance.StampMasterDic; }
        }

        public Dictionary<string, DropBonusMasterVO> dropBonusMasters
        {
            get { return MasterVO.Instance.DropBonusMasterDic; }
        }

        public Dictionary<int, DropBonusLevelMasterVO> dropBonusLevelMasters
        {
            get { return MasterVO.Instance.DropBonusLevelMasterDic; }
        }

        public Dictionary<int, LoginBonusMasterVO> loginBonusMasters
        {
            get { return MasterVO.Instance.LoginBonusMasterDic; }
        }

        public GameInfoVO gameInfoVO
        {
            get { return MasterVO.Instance.application_config; }
        }

        public List<PresentVO> presentVOs = new List<PresentVO>();
        public List<PresentVO> receivedPresentVOs = new List<PresentVO>();
        public List<GroupChatVO> currentGroupChatVOs = new List<GroupChatVO>();
        /// <summary>
        /// Unassigned here, so it is null until set.
        /// </summary>
        public BadgeVO badgeVO;
        /// <summary>
        /// Has no initializer, unlike the lists above, so it is null until assigned.
        /// </summary>
        public List<LoginBonusVO> loginBonusVOs;

        public BattlePartyVO playerBattlePartyVO
        {
            // Returns null when no battle is current; otherwise looks up the party by the player's
            // id.
            get { return currentBattleVO == null ? null : currentBattleVO.GetBattlePartyVO(playerVO.id); }
        }

        public BattleVO currentBattleVO;
        public RaidBattle currentRaidBattle;
        public SoloBattle currentSoloBattle;
        public bool isCancelLoadAssetBundle;
        public GuildHuntScreen currentGuildHuntScreen;

        public BaseBattle currentBattle
        {
            get
            {
                // Reads battleType without a null check, so currentBattleVO must be set before
                // this property is used. Every type other than RAID yields the solo battle, even
                // when currentSoloBattle is null.
                if (currentBattleVO.battleType == BattleVO.BattleType.RAID)
                {
                    return currentRaidBattle;
                }
                else
                {
                    return currentSoloBattle;
                }
            }
        }

        public ReactiveProperty<bool> isExistenceMatchingList =
            new ReactiveProperty<bool>(initialValue: false);
        /// <summary>
        /// Starts empty rather than null.
        /// </summary>
        public string returnUnitCodeFromBattle = string.Empty;
        public int huntingStatus;
        public bool isFromEnhance;
        public void UpdateExistenceMatchingList()
        {
            // Reads the list and clan code through App.core rather than this instance. An entry is
            // eligible when its clan_code equals the player's or is null or empty. Any returns
            // true on the first eligible entry that passes the filter check, and returns false for
            // an empty list.
            this.isExistenceMatchingList.Value = App.core.currentMatchingList.Where(a => a.clan_code == App.core.playerVO.clan_code || string.IsNullOrEmpty(a.clan_code)).Any(vo =>
            {
                // With both filters empty, every eligible entry passes.
                if (RaidFilterStatus.Instance.raidBattleFilter.Count == 0 &&
                    RaidFilterStatus.Instance.raidDifficultFilter.Count == 0)
                {
                    return true;
                }

                // Both keys must be present. If only one filter has entries, the empty one
                // contains no key, so every entry is rejected. Example: battle filter {"X": true}
                // and difficulty filter {2: false}, for an entry named X with difficulty 2, gives
                // true && false, which is false.
                if (RaidFilterStatus.Instance.raidBattleFilter.ContainsKey(vo.enemyUnitMasterVO.name) &&
                    RaidFilterStatus.Instance.raidDifficultFilter.ContainsKey(vo.difficulty))
                {
                    var isBattle = RaidFilterStatus.Instance.raidBattleFilter[vo.enemyUnitMasterVO.name];
                    isBattle = isBattle && RaidFilterStatus.Instance.raidDifficultFilter[vo.difficulty];
                    return isBattle;
                }

                // Entries whose name or difficulty is missing from a non-empty filter are
                // excluded.
                return false;
            });
        }
    }

    /// <summary>
    /// Declares no members and carries no data.
    /// </summary>
    public class Nothing
    {
    }
}
