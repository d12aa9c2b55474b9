/*
 * Runtime state of one enemy in battle, with current and maximum HP, MP, barrier and break values,
 * resolved lazily back to its master record by code.
 */
using UniRx;
using Jalriren.Core;

namespace Jalriren.VO
{
    public class EnemyUnitVO : UnitVOBase
    {
        public int pos = 1;
        private EnemyUnitMasterVO _master;
        public string code;
        public string chip_path;
        public string thumb_small_path;
        public string thumb_large_path;
        public string graphic;
        public string size;
        public int real_hp;
        public int real_mp;
        public int max_hp;
        public int max_mp;
        public int real_barrier_hp;
        public int max_barrier_hp;
        public int enemy_group_code;
        public int hate_unit_id;
        public int break_hp;
        public int max_break_hp;

        /*
         * Extension Properties
         */ 

        public EnemyUnitMasterVO master
        {
            get
            {
                // Looks up and caches the master on first read; code must be set first, a code
                // missing from the dictionary throws, and changing code afterwards keeps the old
                // master.
                return _master = _master ?? App.core.enemyUnitMasterDic[this.code];
            }
        }

        public bool hasBarrier
        {
            get
            {
                // Needs both a positive barrier HP and a barrier kind other than NON.
                return master.attribute_barrier_hp > 0 
                    && master.attribute_barrier_kind != (int)GameInfoVO.ATTR.NON;
            }
        }

        public GameInfoVO.ATTR barrirAttr
        {
            get
            {
                return (GameInfoVO.ATTR)master.attribute_barrier_kind;
            }
        }
        
    }
}
