/*
 * Describes one item definition from master data and derives from its kind and kind_code what
 * screens need: icon and garden image paths, the linked weapon, garden object or ability master,
 * how many the player holds, and which quests drop it. Most lookups go through MasterVO.Instance
 * or App.core, so both must be loaded before any derived property is read. The garden object and
 * the quest drop ratios are cached in private fields after their first read, while the other
 * properties are worked out again on each access. The static kind tests take a raw kind, so
 * callers can classify an item without an ItemMasterVO.
 */
using System;
using System.Collections.Generic;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using UnityEntity = UnityEngine.Object;
using UniLinq;

namespace Jalriren.VO
{
    [Serializable]
    public class ItemMasterVO
    {
        /// <summary>
        /// Values stored in the kind field. They are neither contiguous nor declared in numeric
        /// order, so compare by member name; KEYRING is the only negative value.
        /// </summary>
        public enum ITEM_KIND
        {
            WEAPON                = 1,
            SPEED_TICKET          = 2,
            POWER                 = 3,
            AP                    = 4,
			PLAYER_EXP            = 5,
            MONEY                 = 6,
            GARDEN_OBJECT         = 7,
            ROOM_STONE_PLATE      = 8,
            SKILL_BOOK            = 9,
			AVATAR				  = 130,
			PAID_POWER			  = 10,
			SMALL_GOLD_COIN       = 15,
			SOUL 				  = 20,
			TRIGGER               = 22,  //トリガー
			ROOM_MEDAL            = 30,  //ばーるむフレーム
			COIN                  = 31,  //ゴールドコイン
			GACHA_TICKET          = 40,  //ガチャの抽選チケット
			CLAN_REWARD_POINT	  = 60,  //クランランキング報酬ポイント
			CLAN_POINT		      = 61,  //クランポイント
			PRESENT               = 90,  //プレゼント一括受取
			PLAYER_TITLE          = 100, //プレイヤータイトル
			GOLD_TICKET           = 110, //ゴールドチケット(ドメインイベント用)
			ABILITY_UNLOCK_TICKET = 120, //奥義解放チケット

            /// <summary>
            /// プレイヤーの強化
            /// </summary>
            ENHANCEMENT           = 999, //強化(このIDで来たら強化のホーム画面へ飛ぶ) 


           /// <summary>
            /// キーリング関係
            /// </summary>
            KEYRING               = -1,  //キーリング(item_codeが指すキーリングを持っているかを判定する等に使う)
			SHIKIHIME_SOUL        = 11,  //式姫の魂
			KEYRING_SOUL          = 12,  //キーリングの魂
			GUILD_SOUL            = 13,  //ギルドの魂
			LARGE_GOLD_COIN       = 14,  //gold_large_coin(ゴールド)
			YOMI_SOUL             = 16,  //ヨミの魂
			RANKING_MEDAL         = 18,  //ランキングメダル

            KEY_RING_TICKET_1     = 51,  //アを召喚できるキーリングガチャチケット
			KEY_RING_TICKET_2     = 52,  //カを召喚できるキーリングガチャチケット
			KEY_RING_TICKET_3     = 53,  //サを召喚できるキーリングガチャチケット
			KEY_RING_TICKET_4     = 54,  //タを召喚できるキーリングガチャチケット
            KEY_RING_TICKET_5     = 55,  //スを召喚できるキーリングガチャチケット
            KEY_RING_TICKET_6     = 56,   //ハ

            /// <summary>
            /// 館素材
            /// </summary>

            //一括防御
            OBJECT_SOUL_1           = 305, //save_material_defence_1
            OBJECT_SOUL_2           = 304, //save_material_defence_2　※edit

            //一括回復
            OBJECT_SOUL_3         　= 306, //save_material_heal_1

            //一括回避
            OBJECT_SOUL_4           = 303, //save_material_enhancement_1
              
		    //一括攻撃
            OBJECT_SOUL_5           = 301, //save_material_attack_1
            OBJECT_SOUL_6           = 302, //save_material_attack_2
        }

        /// <summary>
        /// The item's key: drop entries, held ItemVO entries, key ring masters and weapon icons are
        /// all matched against it.
        /// </summary>
        public string   code;
        public int      sort_order;
        public string   name;
        /// <summary>
        /// Kept as an int and cast to ITEM_KIND in the switches below; a value with no enum member
        /// falls into the default branches.
        /// </summary>
        public int      kind;
        /// <summary>
        /// Code of the linked record. It is parsed as an int for weapons, avatars and skill books,
        /// and used as a string key for garden objects.
        /// </summary>
        public string   kind_code;
        public string   image_name;
        public bool     marketable;
        public string   description;

        /// <summary>
        /// Cache behind quest_code_to_drop_ratio; null means it has not been built yet.
        /// </summary>
        private Dictionary<string, int> _quest_code_to_drop_ratio;

        public string asset_bundle_icon_path
        {
            get
            {
                switch ((ITEM_KIND)kind)
                {
                    // Garden objects read gardenObjectMaster, so kind_code must resolve in
                    // GardenObjectMasterDic before this path is asked for.
                    case ITEM_KIND.GARDEN_OBJECT:
                       
                        // Crystal garden objects use the plain object path with an "_004"
                        // suffix instead of the category rule below.
                        if (gardenObjectMaster.kind == (int)GardenObjectMasterVO.KIND.CRYSTAL)
                        {
                            return AssetBundlePaths.garden_object_path + image_name + "_004";
                        }
                        else
                        {
                            // Floor and wallpaper items use a "th_" thumbnail, and every other
                            // category uses the object image. For example, a FLOOR item with
                            // image_name "f01" gives garden_thumbnail_path + "th_f01".
                            switch ((GardenObjectMasterVO.CATEGORY)gardenObjectMaster.category)
                            {
                                case GardenObjectMasterVO.CATEGORY.FLOOR:
                                    return AssetBundlePaths.garden_thumbnail_path + "th_" + image_name;
                                case GardenObjectMasterVO.CATEGORY.WALL_PAPER:
                                    return AssetBundlePaths.garden_thumbnail_path + "th_" + image_name;
                                default:
                                    return AssetBundlePaths.garden_object_path + image_name;
                            }

                        }

                    case ITEM_KIND.WEAPON:
                        // Weapon icons are keyed by the item code, not by image_name.
                        return AssetBundlePaths.weapon_icon_path + code;

                    default:
                        return AssetBundlePaths.item_icon_path + image_name;
                }
            }
        }

        /// <summary>
        /// Maps each quest code to this item's drop ratio. It is built once on the first read from
        /// the enemy groups that drop the item and the world quests that target those groups.
        /// App.Now is sampled only at that moment, and later reads return the same dictionary.
        /// </summary>
        public Dictionary<string, int> quest_code_to_drop_ratio
        {
            get
            {
                //まだ作られてなければ、まず経緯地マスターから、ドロップ率、経緯地のCDを作る
                if ( _quest_code_to_drop_ratio == null)
                {
                    _quest_code_to_drop_ratio = new Dictionary<string, int>();

                    var time = App.Now;
                    // Keeps only the enemy groups whose current drop list contains this item's
                    // code.
                    List<EnemyGroupMasterVO> enemy_groups = MasterVO.Instance.enemy_group_masters.Where(eGroup => eGroup.currentDropItemMasters.Exists(dropItem => dropItem.item_code == code)).ToList();

                    enemy_groups.ForEach(enemyGroup =>
                    {
                        // Takes the first drop entry for this item in the group; the Exists filter
                        // above guarantees there is one.
                        var ratio = enemyGroup.currentDropItemMasters.Where(a => a.item_code == code).FirstOrDefault().drop_ratio;
                        var enemyGroupCode = enemyGroup.code.ToString();
                        // A quest qualifies if it is repeatable, listed in the world quest list,
                        // has enemy units, lies in an area that is available now and shown on the
                        // world, and has this group's code among its target_codes.
                        List<QuestMasterVO> quests = MasterVO.Instance.quest_masters.Where(a =>
                               !a.only_once
                            && a.isDispInWorldQuestList
                            && a.enemyUnitMasters != null
                            && a.areaMaster.IsAvailable(time)
                            && a.areaMaster.isDispOnWorld
                            && a.target_codes.Contains(enemyGroupCode)
                        ).ToList();

                        // When several groups lead to the same quest, the first group processed
                        // supplies the ratio. Later groups are skipped by the ContainsKey test, so
                        // Add never sees a duplicate key.
                        quests
                            .Where(quest => quest.IsAvailable(time) && !_quest_code_to_drop_ratio.ContainsKey(quest.code))
                            .ForEach(quest => _quest_code_to_drop_ratio.Add(quest.code, ratio));
                    });
                }

                return _quest_code_to_drop_ratio;
            }
        }

        public string asset_bundle_floor_image_path
        {
            get
            {
                // Because && short-circuits, gardenObjectMaster is only read for garden objects;
                // every other item gets string.Empty.
                if (kind == (int)ITEM_KIND.GARDEN_OBJECT && gardenObjectMaster.category == (int)GardenObjectMasterVO.CATEGORY.FLOOR)
                {
                    return AssetBundlePaths.garden_floor_path + image_name;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Null for any item that is not a weapon. For weapons, int.Parse throws if kind_code is
        /// not an integer.
        /// </summary>
        public WeaponMasterVO weaponMaster
        {
            get
            {
                if (kind != (int)ITEM_KIND.WEAPON) { return null; }

                return MasterVO.Instance.WeaponMasterDic[int.Parse(kind_code)];
            }
        }

        public string asset_bundle_wall_image_path
        {
            get
            {
                // Same rule as the floor path, but for the WALL_PAPER category and the wall image
                // directory.
                if (kind == (int)ITEM_KIND.GARDEN_OBJECT && gardenObjectMaster.category == (int)GardenObjectMasterVO.CATEGORY.WALL_PAPER)
                {
                    return AssetBundlePaths.garden_wall_path + image_name;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// 所持数
        /// </summary>
        public int have_num
        {
            // Currencies and points are read straight from the player. Key rings count the owned
            // rings whose master points back to this item, and avatars give 0 or 1. Every other
            // kind falls back to the held item list.
            get
            {
                if (kind == (int)ITEM_KIND.MONEY) //Money
                {
                    return App.core.playerVO.money;
                }
                else if (kind == (int)ITEM_KIND.POWER) // Power
                {
                    return App.core.playerVO.power;
                }
				else if (kind == (int)ITEM_KIND.CLAN_REWARD_POINT) // ClanReward
				{
					return App.core.playerVO.clan_point;
				}
				else if (kind == (int)ITEM_KIND.CLAN_POINT) // clanpoint
				{
					return App.core.playerVO.clan_contribution_point;
				}
                else if (kind == (int)ITEM_KIND.PAID_POWER) // paid_power
				{
					return App.core.playerVO.paid_power;
				}
                else if (kind == (int)ITEM_KIND.AP) // AP
                {
                    return App.core.playerVO.ap;
                }
                else if (kind == (int)ITEM_KIND.KEYRING) // 所持者持っている場合のみequip_itemに入るため、それと比較
                {
                    // Each owned ring of this master is counted, so duplicates add up.
                    return App.core.playerVO.key_rings.Count(a => a.master.item_master.code == code);
                }
                else if (kind == (int)ITEM_KIND.AVATAR) // 所持者持っている場合のみequip_itemに入るため、それと比較
                {
                    AvatarMasterVO masterUnit = MasterVO.Instance.AvatarMasterDic[int.Parse(kind_code)];
                    // Ownership is matched by appearance_code, and the result is capped at 1
                    // however many avatars match.
                    return (App.core.playerVO.avatars.Find(a => a.master.appearance_code == masterUnit.appearance_code) == null) ? 0 : 1;
                }
                else
                {
                    // Only the first ItemVO with this code is read; if there is none, the count is
                    // 0.
                    var itemVO = App.core.items.FirstOrDefault(vo => vo.item_code == code);

                    return itemVO == null ? 0 : itemVO.num;
                }
            }
        }

        /// <summary>
        /// For weapons, counts only the weapons whose weapon_code equals kind_code, whose level is
        /// 1 and whose unit_id is 0 or less. Every other kind uses have_num.
        /// </summary>
        public int have_num_in_bazaar
        {
            get
            {
                if (kind == (int)ITEM_KIND.WEAPON) //今は武器のみ対応
                {
                    return  App.core.playerVO.weapons.FindAll(a => a.weapon_code == kind_code.ToString() && a.level == 1 && a.unit_id <= 0).Count;
                }
                else
                {
                    return have_num;
                }
            }
        }

        public bool isPowerCoin
        {
            get { return IsPowerCoin(kind, kind_code); }
        }

        /// <summary>
        /// Static so raw kind values can be tested. True only for the COIN kind with kind_code
        /// exactly "6".
        /// </summary>
        public static bool IsPowerCoin(int a_kind, string a_kind_code)
        {
            return a_kind == (int)ITEM_KIND.COIN && a_kind_code == "6";
        }

        public bool is_key_ring_ticket
        {
            get { return isKeyRingTicket(kind); }
        }

        /// <summary>
        /// True for the six KEY_RING_TICKET kinds, values 51 to 56.
        /// </summary>
        public static bool isKeyRingTicket(int a_kind)
        {
            switch ((ITEM_KIND)a_kind)
            {
                case ITEM_KIND.KEY_RING_TICKET_1:
                case ITEM_KIND.KEY_RING_TICKET_2:
                case ITEM_KIND.KEY_RING_TICKET_3:
                case ITEM_KIND.KEY_RING_TICKET_4:
                case ITEM_KIND.KEY_RING_TICKET_5:
                case ITEM_KIND.KEY_RING_TICKET_6:
                    return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// True for the six OBJECT_SOUL kinds, values 301 to 306, whatever order they are listed
        /// in.
        /// </summary>
        public static bool IsObjectSoul(int a_kind)
        {
            switch ((ITEM_KIND)a_kind)
            {
                case ITEM_KIND.OBJECT_SOUL_3:
                case ITEM_KIND.OBJECT_SOUL_5:
                case ITEM_KIND.OBJECT_SOUL_6:
                case ITEM_KIND.OBJECT_SOUL_4:
                case ITEM_KIND.OBJECT_SOUL_2:
                case ITEM_KIND.OBJECT_SOUL_1:
                    return true;
                default:
                    return false;
            }          
        }

        /// <summary>
        /// 庭アイテムマスター
        /// </summary>
        [NonSerialized] 
        private GardenObjectMasterVO _gardenObjectMaster;

        /// <summary>
        /// Looked up by kind_code and cached. Non-garden kinds return null before any lookup. A
        /// missing key leaves the cache null, because TryGetValue writes the default, so the lookup
        /// runs again on the next read.
        /// </summary>
        public GardenObjectMasterVO gardenObjectMaster
        {
            get
            {
                if (null == _gardenObjectMaster)
                {
                    if (kind != (int)ITEM_KIND.GARDEN_OBJECT) { return null; }

                    MasterVO.Instance.GardenObjectMasterDic.TryGetValue(kind_code.ToString(), out _gardenObjectMaster);

                }

                return _gardenObjectMaster;
            }
        }

        /// <summary>
        /// スキル
        /// </summary>
        public ActiveAbilityMasterVO activeAbilityMaster
        {
            get
            {
                if (kind != (int)ITEM_KIND.SKILL_BOOK) { return null; }

                // Searches the ability list on every read and parses kind_code for each element it
                // checks; gives null when no code matches.
                ActiveAbilityMasterVO mVO = MasterVO.Instance.active_ability_masters.FirstOrDefault(a => a.code == int.Parse(kind_code));

                return mVO;
            }
        }
    }
}
