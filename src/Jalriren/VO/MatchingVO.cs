/*
 * Describes one raid matching room and rebuilds its per-player view after Unity deserialization.
 * Serialized fields carry the owner, raid code, status, and flat lists of players and party units.
 * OnAfterDeserialize stamps the receive time and turns these lists into reactive properties and a
 * collection of RaidPlayerVO, each holding that player's party slots. Raid, enemy group and enemy
 * unit master data are looked up through MasterVO.Instance on first read and cached. MessageVO and
 * UnitKindCounts are separate data holders kept alongside it.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UniLinq;
using Jalriren.Core;
using UniRx;

namespace Jalriren.VO
{
    [Serializable]
    public class MatchingVO : ISerializationCallbackReceiver
    {
        /// <summary>
        /// Values carried by the integer status field and copied into reactiveStatus.
        /// </summary>
        public const int STATUS_MATCHING = 1;
        public const int STATUS_READY = 2;
        public const int STATUS_IN_BATTLE = 3;
        public const int STATUS_AFTER_BATTLE = 4;
        public const int STATUS_QUITED = 5;
        public const int STATUS_KICKED = 6;
        public const int STATUS_AFTER_EXPIRED = 10;

        public const int MAX_MEMBER_NUM = 3;
        public const int MIN_MEMBER_NUM = 1;

        public int id;
        public int owner_id;
        public string owner_name;
        public int owner_rank;
        public int owner_group;
        public int raid_code;
        public string clan_code;
        public int left_sec;
        public int member_count;
        public float published_time;
        public string comment;
        /// <summary>
        /// Flat list of party units for all players. OnAfterDeserialize reads it in blocks of four
        /// per player, and tolerates null entries and a null list.
        /// </summary>
        public List<RaidUnitVO> party_units_json;
        public int status;
        /// <summary>
        /// Each entry becomes one RaidPlayerVO, in the same order.
        /// </summary>
        public List<PlayerVOBase> players_json;
        public UnitKindCounts unit_kind_counts = new UnitKindCounts();

        /// <summary>
        /// Built only in OnAfterDeserialize from the current status value. Later writes to status
        /// do not reach it.
        /// </summary>
        [NonSerialized]
        public ReactiveProperty<int> reactiveStatus;
        [NonSerialized]
        public ReactiveCollection<RaidPlayerVO> reactiveRaidPlayerVOs = new ReactiveCollection<RaidPlayerVO>();
        [NonSerialized]
        public ReactiveProperty<bool> isJoinRoomSceneLoaded = new ReactiveProperty<bool>();
        [NonSerialized]
        public DateTime receiveDate;

        private string _enemy_unit_code;
        private EnemyUnitMasterVO _enemyUnitMasterVO;
        private RaidMasterVO _raidMasterVO;

        /// <summary>
        /// Cached after the first read: the last enemy unit code of the raid's enemy group. If the
        /// group has no codes the result stays null and is recomputed on each read.
        /// </summary>
        public string enemy_unit_code { get { return _enemy_unit_code = _enemy_unit_code ?? enemyGroupMasterVO.enemy_unit_codes.LastOrDefault(); } }

        /// <summary>
        /// Looks up enemy_unit_code once and keeps the result.
        /// </summary>
        public EnemyUnitMasterVO enemyUnitMasterVO { get { return _enemyUnitMasterVO = _enemyUnitMasterVO ?? MasterVO.Instance.EnemyUnitMasterDic[enemy_unit_code]; } }

        public EnemyGroupMasterVO enemyGroupMasterVO { get { return raidMasterVO.enemyGroupMaster; } }

        /// <summary>
        /// Resolved from raid_code on first read and cached, so changing raid_code later does not
        /// change the cached master.
        /// </summary>
        public RaidMasterVO raidMasterVO { get { return _raidMasterVO = _raidMasterVO ?? MasterVO.Instance.RaidMasterDic[raid_code]; } }

        public int difficulty { get { return 1; } }

        public int required_rank { get { return raidMasterVO.required_rank; } }

        /// <summary>
        /// True when the current player's id equals owner_id.
        /// </summary>
        public bool isOwner { get { return owner_id == App.core.playerVO.id; } }

        /// <summary>
        /// Replaces only isJoinRoomSceneLoaded with a new instance. Existing subscribers stay on
        /// the old instance.
        /// </summary>
        public void InitReactiveProperty()
        {
            isJoinRoomSceneLoaded = new ReactiveProperty<bool>();
        }

        public enum ErrorReason
        {
            none,
            member_full,
            battle_started,
            no_room,
            owner_timeout,
            kicked,
            passworded,
        }

        public void OnBeforeSerialize()
        {

        }

        public void OnAfterDeserialize()
        {
            // Returns before App.Now is read when the app is not initialized, which leaves the
            // reactive members as they were.
            if (!App.Inisialized) { return; }

            receiveDate = App.Now;
            reactiveStatus = new ReactiveProperty<int>(status);
            isJoinRoomSceneLoaded = new ReactiveProperty<bool>();
            // New instances on every deserialization, so subscribers of earlier instances do not
            // see the rebuilt data.
            reactiveRaidPlayerVOs = new ReactiveCollection<RaidPlayerVO>();

            foreach (PlayerVOBase player in players_json)
            {
                var raidPlayerVO = new RaidPlayerVO();
                raidPlayerVO.playerVO = player;

                if (party_units_json != null)
                {
                    for (int i = 0; i < party_units_json.Count; i++)
                    {
                        // Finds the first unit entry owned by this player.
                        if (
                                party_units_json[i] != null &&
                                party_units_json[i].player_id == raidPlayerVO.playerVO.id
                            )
                        {
                            // Each player owns a block of four slots, and i % 4 is the slot of the
                            // first unit found, so nulls pad the slots before it. Example: a first
                            // match at i = 5 gives one null, then entries 5, 6 and 7 fill slots 1
                            // to 3.
                            for (int j = 0; j < i % 4; j++)
                            {
                                raidPlayerVO.partyUnitVOs.Add(null);
                            }

                            // Takes the rest of that four-slot block starting at i. Skip and Take
                            // stop early without throwing if the list ends first.
                            raidPlayerVO.partyUnitVOs.AddRange(party_units_json.Skip(i).Take(4 - (i % 4)));
                            // Only the first matching entry starts the copy.
                            break;
                        }
                    }
                }

                reactiveRaidPlayerVOs.Add(raidPlayerVO);
            }
        }
    }

    /// <summary>
    /// One counter per weapon kind, each defaulting to 0.
    /// </summary>
    [Serializable]
    public class UnitKindCounts
    {
        public int shield;       //盾
        public int sword;        //片手剣
        public int spear;        //両手槍
        public int dagger;       //短剣
        public int knuckle;      //拳
        public int bow;          //弓
        public int hammer;       //ハンマー
        public int great_sword;  //大剣
        public int sickle;       //薙刀
        public int book;         //魔導書
        public int orb;          //宝玉
        public int stick;        //魔杖
        public int spirit;       //精霊
    }

    public class MessageVO
    {
        /// <summary>
        /// Values start at 1 and jump to 10 at Personal, so Private is 11 and System is 12.
        /// </summary>
        public enum Kinds
        {
            World = 1,
            Guild,
            Group,
            Clan,
            Beginner,
            Personal = 10,
            Private,
            System,
        }

        public int id;
        public int message_type;
        public int guild_id;
        public int group;
        public string clan_code;
        public int receive_player_id;
        public string content;
        public string time;
        public string stamp_name;
        public PlayerVOBase playerVOBase;

        public bool IsStamp { get { return !string.IsNullOrEmpty(stamp_name); } }
        /// <summary>
        /// Looked up on every read, so stamp_name must be a key of StampMasterDic.
        /// </summary>
        public StampMasterVO stampMasterVO { get { return MasterVO.Instance.StampMasterDic[stamp_name]; } }
        public string stampDisplayName { get { return "[ " + stampMasterVO.display_name + " ]"; } }
        public string display_time
        {
            get
            {
                if (time == null)
                {
                    return string.Empty;
                }
                // Returns the last space-separated token, so a time in the form "yyyy/MM/dd HH:mm"
                // shows only its HH:mm part. A string without spaces is returned whole.
                var timeSplit = time.Split(' ');
                return timeSplit[timeSplit.Length - 1];
            }
        }
        public DateTime parsed_time
        {
            get
            {
                // A null time counts as now. Any other value must match the exact format below, or
                // ParseExact throws FormatException.
                if (time == null)
                {
                    return App.Now;
                }
                return DateTime.ParseExact(time,
                                           "yyyy/MM/dd HH:mm",
                                           System.Globalization.CultureInfo.InvariantCulture);
            }
        }
    }
}
