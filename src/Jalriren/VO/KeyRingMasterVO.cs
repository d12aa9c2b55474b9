/*
 * Describes one key ring in master data and derives two cached views of it: the matching item
 * master entry and the equip-restriction label. The label follows a priority order: special
 * shikihime codes first, then any other shikihime code, then tribe kind, then attribute kind. Both
 * values are computed on first access and then reused, so later field changes do not update them.
 */
using System;
using System.Linq;
using UniRx;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;

namespace Jalriren.VO
{
    [Serializable]
    public class KeyRingMasterVO
    {
        /// <summary>
        /// equipmentRequired treats these values of required_shikihime_code as not equippable.
        /// </summary>
        public const int MATERIAL_ONLY_KEY_RING_CODE = 999;
        public const int SELL_ONLY_KEY_RING_CODE = 1000;
        public static int MATERIAL_ONLY_REQUIRED_CODE = 999;
        public static int SELL_ONLY_REQUIRED_CODE = 1000;

        public int code;
        public string name;
        public int rarity;
        /// <summary>
        /// Nullable restrictions; null means no restriction of that kind in equipmentRequired.
        /// </summary>
        public int? required_shikihime_code;
        public int? required_tribe_kind;
        public int? required_attribute_kind;
        public int first_passive_ability_code;
        public int second_passive_ability_code;
        public int selling_item_code;
        public int selling_item_num;
        public int max_level;

        /*
         * Extension Property
         */
        public static int KEYRING_KIND = 1;
        public string asset_bundle_keyring_path
        {
            get
            {
                return string.Empty;
            }
        }

        public string asset_bundle_keyring_icon_path
        {
            get
            {
                return string.Empty;
            }
        }

        private ItemMasterVO _item_master;
        private string _equipmentRequired;

        /// <summary>
        /// 鍵環ItemMasterVOを返す
        /// </summary>
        /// <value>The item.</value>
        public ItemMasterVO item_master
        {
            get
            {
                if (_item_master == null)
                {
                    // int.Parse runs before the kind check, so every item scanned before a match
                    // must have a numeric kind_code; First throws if no key ring item matches this
                    // code. Only a found item is cached.
                    _item_master = MasterVO.Instance.item_masters.First(a => int.Parse(a.kind_code) == this.code && a.kind == KEYRING_KIND);
                }

                return _item_master;
            }
        }

        /*
         * 鍵環のみ
         */
        public string equipmentRequired
        {
            get
            {
                // null means not yet computed; an empty string is a valid cached result.
                if(_equipmentRequired != null)
                {
                    return _equipmentRequired;
                }

                _equipmentRequired = string.Empty;
                // A lifted comparison with a null code is false, so these checks fire only for a
                // real sentinel value.
                if (required_shikihime_code == KeyRingMasterVO.MATERIAL_ONLY_KEY_RING_CODE
                    && this.required_shikihime_code.HasValue)
                {
                    _equipmentRequired = "装備不可";
                    return _equipmentRequired;
                }

                if (required_shikihime_code == KeyRingMasterVO.SELL_ONLY_KEY_RING_CODE
                    && this.required_shikihime_code.HasValue)
                {
                    _equipmentRequired = "装備不可";
                    return _equipmentRequired;
                }

                // Any other shikihime code caches an empty label and skips the tribe and attribute
                // checks.
                if (this.required_shikihime_code.HasValue)
                {
                    return _equipmentRequired;
                }

                // Tribe kind wins when both are set; attribute kind is used only when tribe kind
                // is null.
                int? train_or_attribute_key = this.required_tribe_kind ?? this.required_attribute_kind;

                if (train_or_attribute_key.HasValue)
                {
                    // TRAIN and ATTR values share this switch, so their numeric values must stay
                    // distinct or the duplicate case labels will not compile; an unmatched value
                    // yields ERROR.
                    switch (train_or_attribute_key.Value)
                    {
                        case (int)GameInfoVO.TRAIN.SHIELD:
                            _equipmentRequired = "刀系のみ";
                            break;

                        case (int)GameInfoVO.TRAIN.SPEAR:
                            _equipmentRequired = "槍系のみ";
                            break;

                        case (int)GameInfoVO.TRAIN.MALLET:
                            _equipmentRequired = "斧系のみ";
                            break;

                        case (int)GameInfoVO.TRAIN.BOW:
                            _equipmentRequired = "弓系のみ";
                            break;

                        case (int)GameInfoVO.TRAIN.MAGE:
                            _equipmentRequired = "術系のみ";
                            break;

                        case (int)GameInfoVO.TRAIN.MEDIC:
                            _equipmentRequired = "回復系のみ";
                            break;

                        case (int)GameInfoVO.ATTR.NON:
                            _equipmentRequired = "無属性のみ";
                            break;

                        case (int)GameInfoVO.ATTR.FIRE:
                            _equipmentRequired = "火属性のみ";
                            break;

                        case (int)GameInfoVO.ATTR.WATER:
                            _equipmentRequired = "水属性のみ";
                            break;

                        case (int)GameInfoVO.ATTR.WIND:
                            _equipmentRequired = "風属性のみ";
                            break;

                        case (int)GameInfoVO.ATTR.HOLY:
                            _equipmentRequired = "光属性のみ";
                            break;

                        case (int)GameInfoVO.ATTR.CURSE:
                            _equipmentRequired = "闇属性のみ";
                            break;

                        default:
                            _equipmentRequired = "ERROR";
                            break;
                    }
                }
                else
                {
                    // Reached only when shikihime, tribe and attribute are all null.
                    _equipmentRequired = "なし";
                }

                return _equipmentRequired;
            }
        }
    }
}
