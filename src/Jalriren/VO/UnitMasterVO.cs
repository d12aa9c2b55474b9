/*
 * Holds one playable unit's master record and derives from it what screens and team setup need:
 * allowed positions, rarity sort order, drop bonus, present items, skill eligibility and asset
 * paths. Several views are computed on first read and cached in private fields, so they reflect
 * game info and master data as they stood at that moment. Asset paths are built from the unit code
 * through FaceName and ImageName, so changing either of those shifts every path at once.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Jalriren.Core;
using System.Linq;
using Jalriren.Core.AssetBundle;

namespace Jalriren.VO
{
    [Serializable]
    public class UnitMasterVO
    {
        /// <summary>
        /// Display labels keyed by GROUP value as int, matching the int group field.
        /// </summary>
        static public readonly Dictionary<int, string> groupLabelDic = new Dictionary<int, string>()
        {
            {(int)GROUP.NONE,        "なし"},
            {(int)GROUP.SAMAEL,      "サマエル"},
            {(int)GROUP.BEELZEBUB,      "ベルゼブブ"},
            {(int)GROUP.AZAZEL,      "アザゼル"},
            {(int)GROUP.SATURNAEL, "サタナエル"},
        };
        /// <summary>
        /// Values of the int group field; EnemyUnitMasterVO also casts guardian owner groups to
        /// this enum.
        /// </summary>
        public enum GROUP
        {
            NONE = 0,
            SAMAEL = 1,      //サマエル
            BEELZEBUB = 2,      //ベルゼブブ
            AZAZEL = 3,      //アザゼル
            SATURNAEL = 4    //サタナエル
        }

        /// <summary>
        /// ポジション種別
        /// </summary>
        public enum POSITION_TYPE
        {
            /// <summary>
            /// ableToSetPosList never adds ALL from the kind lists; it can appear only through
            /// additional_roles.
            /// </summary>
            ALL = 0,    // 前衛・中衛・後衛
            FRONT = 1,  // 前衛
            MIDDLE = 2, // 中衛
            REAR = 3,   // 後衛

        };

        /// <summary>
        /// Two-character kind codes compared with the kind field, the game info position lists and
        /// ability equipment types.
        /// </summary>
        public const string KIND_SHIELD = "01";
        public const string KIND_SWORD = "02";
        public const string KIND_SPEAR = "03";
        public const string KIND_TWIN_SWORD = "11";
        public const string KIND_FIST = "12";
        public const string KIND_BOW = "13";
        public const string KIND_MALLET = "21";
        public const string KIND_LARGE_SWORD = "22";
        public const string KIND_SICKLE = "23";
        public const string KIND_MAGE = "31";
        public const string KIND_GEM = "32";
        public const string KIND_CANE = "41";
        public const string KIND_SPIRIT = "42";
        /// <summary>
        /// Rarity values; rarityForSort swaps SUPER_RARE and SUPER_RARE_MU when ordering.
        /// </summary>
        public const int RARE_NORMAL = 1; // N
        public const int RARE_RARE = 2; // R
        public const int RARE_SUPER_RARE = 3; // SR
        public const int RARE_SUPER_RARE_MU = 4; // MU
        public const int RARE_LEGEND_RARE = 5; // LR

        public string code;

        public string unit_attribute_code;

        public string unit_level_attribute_group_code;

        public string unit_grade_attribute_group_code;

        public string enhancement_attribute_group_code;

        public string name;
        public string kind;
        public int rarity;
        public string garden_message;
        public string levelup_message;
        public string gradeup_message;
        public string gacha_message;
        public int gacha_story_code;
        public int group;
        public int cost;
        public string drop_bonus_code;
        public int max_active_ability_count;
        public List<int> initial_active_ability_codes = new List<int>();
        public bool displayable;

        private List<string> _present_item_codes;

        /// <summary>
        /// NonSerialized keeps the cached position list out of serialized data, so a loaded copy
        /// rebuilds it on first read.
        /// </summary>
        [NonSerialized]
        private List<POSITION_TYPE> x_ableToSetPosList = null;

        /// <summary>
        /// Extra POSITION_TYPE values, stored as ints and appended after the kind-based position.
        /// </summary>
        public List<int> additional_roles = new List<int>();

        /* 
         * Extension properties
         */
        public List<string> present_item_codes
        {
            get
            {
                // Filters unit_present_masters by this unit's code on first read; an empty result
                // is cached too, so the query runs only once.
                return _present_item_codes ?? (_present_item_codes = MasterVO.Instance.unit_present_masters.Where(a => a.unit_code == this.code).Select(a => a.item_code).ToList());
            }
        }

        private DropBonusMasterVO x_dropBonusMaster;

        /// <summary>
        /// 1 gives the front label, 2 the middle label, and any other value, including 0 and 3, the
        /// rear label.
        /// </summary>
        public static string GetPositionLabel(int a_pos)
        {
            switch (a_pos)
            {
                case 1:
                    return "前衛";
                case 2:
                    return "中衛";
            }
            return "後衛";
        }

        /// <summary>
        /// 設置可能ポジションのリストを返す
        /// </summary>
        /// <value>The able to set position list.</value>
        public List<POSITION_TYPE> ableToSetPosList
        {
            get
            {
                // Built once, so later changes to game info or additional_roles are not reflected.
                if (x_ableToSetPosList == null)
                {
                    x_ableToSetPosList = new List<POSITION_TYPE>();

                    // The else-if chain adds at most one kind-based position, checked front,
                    // middle, then rear; a kind in none of the lists adds nothing.
                    if (App.core.gameInfoVO.front_unit_kinds.Contains(this.kind))
                    {
                        x_ableToSetPosList.Add(POSITION_TYPE.FRONT);
                    }
                    else if (App.core.gameInfoVO.middle_unit_kinds.Contains(this.kind))
                    {
                        x_ableToSetPosList.Add(POSITION_TYPE.MIDDLE);
                    }
                    else if (App.core.gameInfoVO.back_unit_kinds.Contains(this.kind))
                    {
                        x_ableToSetPosList.Add(POSITION_TYPE.REAR);
                    }

                    this.additional_roles.ForEach(a =>
                    {
                        x_ableToSetPosList.Add((POSITION_TYPE)a);
                    });

                    // Distinct keeps first occurrences in order; e.g. a front kind with
                    // additional_roles 1 and 3 gives FRONT, FRONT, REAR, then FRONT, REAR.
                    x_ableToSetPosList = x_ableToSetPosList.Distinct().ToList();
                }

                return x_ableToSetPosList;
            }
        }

        public int rarityForSort
        {
            get
            {
                // Sort key that swaps SR and MU so MU ranks just below SR: SR (3) returns 4, MU
                // (4) returns 3, the others keep their value, and unknown rarities return 0.
                switch (this.rarity)
                {
                    case RARE_NORMAL:
                    case RARE_RARE:
                    case RARE_LEGEND_RARE:
                        return this.rarity;
                    case RARE_SUPER_RARE:
                        return RARE_SUPER_RARE_MU;
                    case RARE_SUPER_RARE_MU:
                        return RARE_SUPER_RARE;
                    default:
                        return 0;
                }
            }
        }

        public DropBonusMasterVO dropBonusMaster
        {
            get
            {
                // Only a found master is cached; a code with no match is searched again on each
                // read, and an empty code skips the search.
                if (this.x_dropBonusMaster == null && !string.IsNullOrEmpty(this.drop_bonus_code))
                {
                    this.x_dropBonusMaster = MasterVO.Instance.drop_bonus_masters.Find(a => a.code == this.drop_bonus_code);
                }	

                // The cached master is re-checked with IsAvailable on every read, and null is
                // returned while it is unavailable.
                return (this.x_dropBonusMaster != null && this.x_dropBonusMaster.IsAvailable()) ? this.x_dropBonusMaster : null;
            }
        }

        public bool isHaveDropBonus
        {
            get
            {
                return this.dropBonusMaster != null;
            }
        }

        public string face_name
        {
            get {
                return FaceName(this.code);
            }
        }

        /// <summary>
        /// The face name is the unit code unchanged; ImageName and every path below build on it.
        /// </summary>
        public static string FaceName(string unitCode)
        {
            return unitCode;
        }

        public string image_name
        {
            get {
                return ImageName(this.code);
            }
        }

        public static string ImageName(string unitCode)
        {
            // e.g. code 101 becomes c_101.
            return "c_" + FaceName(unitCode);
        }

        public string chip_path
        {
            get
            {
                return ChipPath(this.code);
            }
        }

        public static string ChipPath(string unitCode)
        {
            string img = ImageName(unitCode);
            // e.g. c_101 gives char_chip_path + c_101/c_101_control.
            return AssetBundlePaths.char_chip_path + img + "/" + img + "_control";
        }

        public string face_icon_path
        {
            get
            {
                return FaceIconImagePath(this.code);
            }
        }

        /// <summary>
        /// Uses only the argument, not this unit's code; face_icon_path passes the code.
        /// </summary>
        public string FaceIconImagePath(string unitCode)
        {
            string img = ImageName(unitCode);
            return AssetBundlePaths.face_icon_path + img;
        }

        public string battle_face_path
        {
            get
            {
                return BattleFacePath(this.code);
            }
        }

        public string BattleFacePath(string unitCode)
        {
            string img = ImageName(unitCode);
            return AssetBundlePaths.battle_face_path + img;
        }

        public string face_scene_image_path
        {
            get
            {
                return FaceSceneImagePath(this.code);
            }
        }

        public string FaceSceneImagePath(string unitCode)
        {
            string img = ImageName(unitCode);
            // The image name serves as both the folder name and the asset name.
            return AssetBundlePaths.face_scene_path + img + "/" + img;
        }

        public bool AbleToLearnSkill(ActiveAbilityMasterVO abilityMaster)
        {
            // An ability with no equipment types can be learned by any kind; otherwise this unit's
            // kind must be listed.
            if (abilityMaster.equipment_type.Count == 0)
            {
                return true;
            }

            return abilityMaster.equipment_type.Contains(this.kind);
        }

        public bool AbleToSetSupport
        {
            get
            {
                // N and R cannot be supporters; SR, MU, LR and any unlisted rarity can.
                switch (this.rarity)
                {
                    case RARE_SUPER_RARE:
                    case RARE_SUPER_RARE_MU:
                    case RARE_LEGEND_RARE:
                        /* レア度がSR、SRM、LR */
                        return true;
                    case RARE_NORMAL:
                    case RARE_RARE:
                        /* レア度がN、R */
                        return false;
                    default:
                        /* その他 */
                        return true;
                }
            }
        }
    }
}
