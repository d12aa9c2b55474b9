/*
 * Master row of a passive ability's stat bonuses, readable by field name through GetStatus.
 * resistance_magic is derived from the five magic resistances and matched by name before
 * reflection, because it is a property and GetField would not find it. The static variantList maps
 * short stat labels to full display labels.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using System.Reflection;

namespace Jalriren.VO
{
    [Serializable]
    public class PassiveAbilityMasterVO
    {
        public int code;
        public int hp;
        public int mp;
        public int agility;                   //素早さ
        public int mind;                      //知力
        public int resistance_attr1;          //物理に対する抵抗力
        public int resistance_attr2;          //銃に対する抵抗力
        public int resistance_attr3;          //ブレスに対する抵抗力
        public int resistance_attr10;         //火魔法に対する抵抗力
        public int resistance_attr11;         //水魔法に対する抵抗力
        public int resistance_attr12;         //風魔法に対する抵抗力
        public int resistance_attr20;         //光魔法に対する抵抗力
        public int resistance_attr21;         //闇魔法に対する抵抗力
        public int atb_adjust_ratio;          // ATB抵抗
        public int hate_inc_ratio;
        public int hate_dec_ratio;
        public int critical_ratio;
        public int double_ratio;
        public int counter_ratio;
        public int stun_resistance_ratio;
        public int poison_resistance_ratio;
        public string description;

        public int resistance_magic
        {
            get
            {
                // Any zero among the fire, water, wind, light and dark resistances gives 0;
                // otherwise the fire value stands for all of them. Example: all five at 10 gives
                // 10, but 10, 10, 10, 10, 0 gives 0.
                return resistance_attr10 == 0 || resistance_attr11 == 0 || resistance_attr12 == 0 || resistance_attr20 == 0 || resistance_attr21 == 0
                    ? 0
                    : resistance_attr10; // 全魔法抵抗(弱)
            }
        }

        /// <summary>
        /// Caches the last looked-up FieldInfo, so repeated calls with the same name skip
        /// reflection. A name with no field leaves it null, so that name is looked up again on the
        /// next call.
        /// </summary>
        private FieldInfo field = null;
        public int GetStatus(string fieldName)
        {
            if (fieldName.Equals("resistance_magic"))
            {
                return resistance_magic;
            }
            if(field == null || !field.Name.Equals(fieldName))
            {
                field = typeof(PassiveAbilityMasterVO).GetField(fieldName);
            }
            // fieldName must be the exact, case-sensitive name of a public int field. Unknown
            // names give 0, and description, being a string, would make the cast throw
            // InvalidCastException.
            return field != null ? (int)field.GetValue(this) : 0;
        }

        // 必殺技上昇ステータス時表示用リスト
        public static Dictionary<string, string> variantList = new Dictionary<string, string>
        {
            { "物攻+", "物理攻撃力+" },
            { "物防+", "物理防御力+" },
            { "魔攻+", "魔法攻撃力+" },
            { "魔防+", "魔法防御力+" },
            { "火魔攻+", "火魔法攻撃力+" },
            { "火魔防+", "火魔法防御力+" },
            { "水魔攻+", "水魔法攻撃力+" },
            { "水魔防+", "水魔法防御力+" },
            { "風魔攻+", "風魔法攻撃力+" },
            { "風魔防+", "風魔法防御力+" },
            { "光魔攻+", "光魔法攻撃力+" },
            { "光魔防+", "光魔法防御力+" },
            { "闇魔攻+", "闇魔法攻撃力+" },
            { "闇魔防+", "闇魔法防御力+" },
        };
    }
}
