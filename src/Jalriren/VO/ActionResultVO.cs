/*
 * Turns a battle target and the effects it received into flat result records, one per effect,
 * through BuildFor. Each record copies the target's unit type and battle index, the HP, MP and
 * barrier value lists and the hit flags, plus the effect name when asked, and looks up the
 * ability's bonus attributes in MasterVO.
 */
using System.Collections.Generic;
using Jalriren.Battle;
using BattleInfo = Jalriren.Battle.BattleInfo;

namespace Jalriren.VO
{
    /// <summary>
    /// アクション(アビリティによって効果が出た結果)の情報
    /// </summary>
    public class ActionResultVO
    {
        /// <summary>
        /// アクションの対象となるユニットの情報
        /// </summary>
        /// <param name="target">戦闘の対象となるユニットの情報</param>
        /// <param name="effect">戦闘の対象となってユニットに発生した効果</param>
        /// <param name="ability_code">戦闘の対象となったアビリティのコード</param>
        public ActionResultVO( BattleInfo.Unit target, BattleInfo.Effect effect , int ability_code , bool show_effect )
        {
            this.unit_type = target.unit_type;
            this.battle_index = target.battle_index;
            this.ability_code = ability_code;

            // Values are copied into this record's own lists, so later changes to the effect's
            // lists do not reach it.
            foreach( int hp_value in effect.hp_value ){
                this.hp_value.Add(hp_value);
            }

            foreach( int mp_value in effect.mp_value ){
                this.mp_value.Add( mp_value );
            }

            foreach( int barrier_hp_value in effect.barrier_hp_value ){
                this.barrier_hp_value.Add( barrier_hp_value );
            }

            this.hp_type = effect.hp_type;

            this.mp_type = effect.mp_type;

            //　エフェクト
            this.critical = effect.critical;
            this.double_flag = effect.double_flg;
            this.counter_flag = effect.counter_flg;
			this.cover_flg = effect.cover_flg;

            
            this.miss = effect.miss;

            // Attributes come from the first effect of the active ability master. An ability code
            // missing from the dictionary leaves ability_attributes null, and an ability with no
            // effects makes First throw.
            if (MasterVO.Instance.ActiveAbilityMasterDic.ContainsKey(ability_code)){
                var a = MasterVO.Instance.ActiveAbilityMasterDic[ability_code];
                var f = System.Linq.Enumerable.First(a.effects);
                this.ability_attributes = f.main_bonus_attrs;
            }

            // Without show_effect, effectName stays null.
            if(show_effect){
                this.effectName = effect.effect_name;
            }            
        }
  
        public int unit_type;
        public int battle_index;
        public string effectName;
        public int hp_type;
        public int mp_type;
        public int ability_code;
        public List<int> hp_value = new List<int>();
        public List<int> mp_value = new List<int>();
        public List<int> barrier_hp_value = new List<int>(); // ダメージを肩代わりしたバリアのHP(減少値)

        public List<int> ability_attributes;


        // 回避したか？
        public bool miss;
        // クリティカルヒットしたか？
        public bool critical;
        // ダブルアタックしたか？
        public bool double_flag;
        // 敵が反撃したか？対象ユニットにfalseをセットする
        public bool counter_flag;
        // かばうした？
        public bool cover_flg;

        /// <summary>
        /// 現時点では、耐性計算が入っているバフしか耐性計算をしないため、ひとまず無効（バフの耐性を記録するプロパティも存在しない）として扱う
        /// </summary>
        public int resist_attributes = -1;

        /// <summary>
        /// Returns one record per entry in target.effect_infos, in the same order; a target with no
        /// effect infos gives an empty list.
        /// </summary>
        public static List<ActionResultVO> BuildFor(BattleInfo.Unit target, int ability_code, bool show_effect)
        {
            var ret = new List<ActionResultVO>();

            foreach (var i in target.effect_infos)
            {
                var r = new ActionResultVO(target, i, ability_code, show_effect);
                ret.Add(r);
            }
            return ret;
        }
    }
}
