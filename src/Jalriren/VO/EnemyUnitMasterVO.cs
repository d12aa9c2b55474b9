/*
 * Holds one enemy's master record and turns it into a battle-ready EnemyUnitVO.
 * GetReplacedGraphicCode can swap one graphic code for a group-specific one while the player's
 * guardian battle has a battling player. icon_path, chip_path and replaced_graphic all go through
 * it, so asset paths follow that battle state at the moment they are read. BuildEnemyUnitVO copies
 * the master values, fills starting HP, barrier and MP, and then calls BuildEffects on the new
 * unit.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Jalriren.Core;
using Jalriren.Core.AssetBundle;

namespace Jalriren.VO
{
    [Serializable]
    public class EnemyUnitMasterVO
    {
        public string code;
        public string graphic;
        public string size;
        public string name;
        public string description;
        public int resistance_attr1;
        public int resistance_attr2;
        public int resistance_attr3;
        public int resistance_attr10;
        public int resistance_attr11;
        public int resistance_attr12;
        public int resistance_attr20;
        public int resistance_attr21;
        public int max_hp;
        public List<int> active_ability_codes;
        public int attribute_barrier_kind;
        public int attribute_barrier_hp;
        public int tribe_kind;

        /// <summary>
        /// Initialized to true, so it stays true unless something assigns it.
        /// </summary>
        public bool displayable = true;

        //[GURADIAN-FESTIVAL] 守護者イベント用の処置
        //サマエル（1063）のみ、現在コンピュータと戦っているプレイヤーのGROUPによってグラフィックが変わる
        private const string guardian_graphic = "1063";  //サマエル
        private const string beelzebub_guardian_graphic = "1063";
        private const string satanael_guardian_graphic = "1064";  //サタナエル
        private const string azazel_guardian_graphic = "1065";  //アザゼル
        private const string samael_guardian_graphic = "1066";
        
        /// <summary>
        /// Only guardian_graphic is replaced, and only when battling_guardian reports a battling
        /// player; the owner's group then picks the code, and BEELZEBUB keeps guardian_graphic
        /// itself. Any other graphic, no battling player, or a group outside the four cases (such
        /// as NONE) returns the input unchanged. Example: guardian_graphic with an AZAZEL owner
        /// returns azazel_guardian_graphic.
        /// </summary>
        public static string GetReplacedGraphicCode(string a_graphic)
        {
            if (a_graphic == guardian_graphic && App.core.playerVO.battling_guardian.hasBattlingPlayer)
            {
                switch ((UnitMasterVO.GROUP)App.core.playerVO.battling_guardian.owner_info.group)
                {
                    case UnitMasterVO.GROUP.BEELZEBUB:
                        return guardian_graphic;
                    case UnitMasterVO.GROUP.SATURNAEL:
                        return satanael_guardian_graphic;
                    case UnitMasterVO.GROUP.AZAZEL:
                        return azazel_guardian_graphic;
                    case UnitMasterVO.GROUP.SAMAEL:
                        return samael_guardian_graphic;
                }
            }

            return a_graphic;
        }

        /*
         * Extension properties
         */ 
        public string icon_path
        {
            get
            {
                return AssetBundlePaths.enemy_icon + "e_" + replaced_graphic;
            }
        }

        public string chip_path
        {
            get
            {
                //[GURADIAN-FESTIVAL] 守護者イベント用の処置
                return AssetBundlePaths.enemy_chip_path + "chip_" + replaced_graphic + "/chip_" + replaced_graphic + "_control";
            }
        }

        public string replaced_graphic
        {
            get
            {
                return GetReplacedGraphicCode(graphic);
            }
        }

        public EnemyUnitVO BuildEnemyUnitVO(int enemyGroupCode)
        {
            EnemyUnitVO enemyUnitVO = new EnemyUnitVO();
            // code is assigned before the barrier read below, because EnemyUnitVO.master resolves
            // its record from enemyUnitMasterDic by code and caches it.
            enemyUnitVO.enemy_group_code = enemyGroupCode;
            enemyUnitVO.name = this.name;
            enemyUnitVO.code = this.code;
            // chip_path is resolved once here, so the graphic replacement is fixed by the guardian
            // battle state at build time.
            enemyUnitVO.chip_path = this.chip_path;
            enemyUnitVO.size = this.size;
            enemyUnitVO.max_hp = enemyUnitVO.real_hp = this.max_hp;
            // Reads barrier HP through the new unit's master, which needs code set above; current
            // and max barrier both start full.
            enemyUnitVO.real_barrier_hp = enemyUnitVO.max_barrier_hp = enemyUnitVO.master.attribute_barrier_hp;
            enemyUnitVO.max_mp = enemyUnitVO.real_mp = 0;
            enemyUnitVO.BuildEffects();
            return enemyUnitVO;
        }
    }
}
