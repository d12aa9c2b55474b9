/*
 * Holds one owned key ring: its id, master code, level, experience, wearer, stats and passive
 * ability codes. Master data comes from App.core.keyRingMasterDic and MasterVO.Instance, so both
 * must be loaded before master, GetStatus or the experience helpers are used. The experience
 * helpers take optional overrides for experience, level, rarity and max level so other values can
 * be evaluated; -1 means use this ring's own value.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Jalriren.Core;

namespace Jalriren.VO
{
    [Serializable]
    public class KeyRingVO
    {
        /// <summary>
        /// プレイヤー内での一意キー
        /// </summary>
        public int                 id;

        /// <summary>
        /// マスターに結び付けるキー
        /// </summary>
        public int                 key_ring_code;

        public int                 exp;
        public int                 level;

        /// <summary>
        /// 装着者のユニットID
        /// </summary>
        public int                 unit_id;

        public int                 position;

        public int                 power;
        public int                 physical_offence;   //力
        public int                 physical_defence;   //頑丈
        public int                 magical_offence;    //魔力
        public int                 magical_defence;    //魔防
        public int                 hp;
        public int                 mp;
        public int                 mind;               //精神
        public int                 agility;            //敏捷

        /// <summary>
        /// レベルアップに必要な値
        /// キーリングのレベルアップ経験値＝0かつ、最大レベルではない場合のみ入る
        /// </summary>
		public int                 required_quantity;

        /// <summary>
        /// 獲得経験値にかかる倍率(%)
        /// デフォルトは１００
        /// </summary>
        public int double_ratio;



        public bool  favorited;   // お気に入り
        public List<int> passiveAbilityCodes;

        public KeyRingVO()
        {

        }

        public KeyRingMasterVO master
        {
            get
            {
                // Looked up in App.core.keyRingMasterDic on every read, with no caching.
                return App.core.keyRingMasterDic[key_ring_code];
            }
        }

        /// <summary>
        /// パラメータ名指定の取得
        /// キーリング自身の植えてるものと、パッシブアビリティから取得を行う
        /// </summary>
        public int GetStatus(string statusName)
        {
            // The name is matched through reflection against public instance fields. If a field
            // matches, its own value is returned and the passive abilities are not consulted. The
            // int cast throws for a non-int field such as favorited.
            FieldInfo field = typeof(KeyRingVO).GetField(statusName);
            if (field != null){
                return (int)field.GetValue(this);
            }
            else
            {
                int statusSum = 0;
                // Reached only when no field has that name. It sums each passive ability's value,
                // so passiveAbilityCodes must not be null here.
                foreach (int passiveAbilityCode in passiveAbilityCodes)
                {
                    statusSum += MasterVO.Instance.PassiveAbilityMasterDic[passiveAbilityCode].GetStatus(statusName);
                }
                return statusSum;
            }
        }

        /// <summary>
        /// Treats exp as total experience earned since level 1 and returns what is still needed to
        /// reach the next level. It returns -1 at or above max level, or when a level table row for
        /// this rarity is missing.
        /// </summary>
        public int GetRemainingEXP(int a_exp = -1,  int a_rarity = -1, int a_keyRing_level = -1, int a_max_level = -1)
        {
            if(a_exp == -1){
                a_exp = exp;
            }
            if(a_rarity == -1){
                a_rarity = master.rarity;
            }
            if(a_keyRing_level == -1){
                a_keyRing_level = level;
            }
            if(a_max_level == -1){
                a_max_level = master.max_level;
            }

            // Removes the cost of each level below the current one, which leaves the experience
            // gained inside the current level. Example: level 3, exp 250, levels 1 and 2 cost 100
            // each, so 50 is left after the loop.
            var levelCount = 1;
            while(levelCount < a_max_level)
            {
                if (levelCount >= a_keyRing_level) break;

                KeyRingLevelMasterVO levelMaster = MasterVO.Instance.key_ring_level_masters.Find(a => a.level == levelCount && a.rarity == a_rarity);
                if (levelMaster == null) return -1;

                a_exp -= levelMaster.required_quantity;
                levelCount++;
            }
            // When level is at or above max, the loop runs until levelCount equals the max, and
            // this returns -1.
            if (levelCount >= a_max_level) return -1;

            KeyRingLevelMasterVO currentLevelMaster = MasterVO.Instance.key_ring_level_masters.Find(a => a.level == a_keyRing_level && a.rarity == a_rarity);
            if (currentLevelMaster == null) return -1;

            // Continuing the example, if level 3 costs 150, then 150 - 50 = 100 is still needed.
            return currentLevelMaster.required_quantity - a_exp;
        }

        /// <summary>
        /// Returns the experience needed to leave a_level, or 0 when a_level is at or above the max
        /// or there is no table row. Unlike GetRemainingEXP, it returns 0 rather than -1 in these
        /// cases.
        /// </summary>
        public int GetNextExp(int a_level = -1,  int a_rarity = -1, int a_max_level = -1)
        {
            if(a_level == -1){
                a_level = level;
            }
            if(a_rarity == -1){
                a_rarity = master.rarity;
            }
            if(a_max_level == -1){
                a_max_level = master.max_level;
            }

            KeyRingLevelMasterVO levelMaster = MasterVO.Instance.key_ring_level_masters.Find(a => a.level == a_level && a.rarity == a_rarity);
            return (levelMaster == null || a_level >= a_max_level) ? 0 : levelMaster.required_quantity;
        }

        /// <summary>
        /// Copies every field. passiveAbilityCodes is rebuilt as a new list, so the two objects
        /// never share it; the source list must not be null.
        /// </summary>
        public void CopyFrom(KeyRingVO vo){
            this.id = vo.id;
            this.key_ring_code = vo.key_ring_code;
            this.exp = vo.exp;
            this.level = vo.level;
            this.unit_id = vo.unit_id;
            this.position = vo.position;
            this.power = vo.power;
            this.physical_offence = vo.physical_offence;
            this.physical_defence = vo.physical_defence;
            this.magical_offence = vo.magical_offence;
            this.magical_defence = vo.magical_defence;
            this.hp = vo.hp;
            this.mp = vo.mp;
            this.mind = vo.mind;
            this.agility = vo.agility;
            this.required_quantity = vo.required_quantity;
            this.double_ratio = vo.double_ratio;
            this.favorited = vo.favorited;
            this.passiveAbilityCodes = new List<int>();
            foreach(int code in vo.passiveAbilityCodes){
                this.passiveAbilityCodes.Add(code);
            }
        }
    }
}
