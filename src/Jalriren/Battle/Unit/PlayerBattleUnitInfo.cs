/*
 * Exposes a player unit's HP, MP, ability and ATB values by reading them live from the unit's
 * UnitVO and BattleATB on every access, so it never holds copies. The ATB properties need the unit
 * to have a BattleATB. Dispose releases the unit reference, after which the properties can no
 * longer be read.
 */
using System.Collections.Generic;
using Jalriren.VO;

namespace Jalriren.Battle.Unit
{
    public class PlayerBattleUnitInfo : BattleUnitInfo
    {
        PlayerBattleUnit _playerBattleUnit;

        public PlayerBattleUnitInfo(PlayerBattleUnit playerBattleUnit) : base(playerBattleUnit)
        {
            _playerBattleUnit = playerBattleUnit;
        }

        public int max_hp
        {
            get
            {
                return _playerBattleUnit.unitVO.statusVO.hp;
            }
        }

        public int max_mp
        {
            get
            {
                return _playerBattleUnit.unitVO.statusVO.mp;
            }
        }

        public int real_hp
        {
            get
            {
                return _playerBattleUnit.unitVO.real_hp;
            }
        }

        public int real_mp
        {
            get
            {
                return _playerBattleUnit.unitVO.real_mp;
            }
        }
        public List<ActiveAbilityVO> activeAbilityVOList
        {
            get
            {
                return _playerBattleUnit.unitVO.settedActiveAbilityVOs;
            }
        }

        public float leftATBPercent
        {
            get
            {
                // The fraction of the ATB gauge still to fill, for example 1 - 0.3 = 0.7.
                return 1.0f - _playerBattleUnit.battleATB.nowPer;
            }
        }

        public float nowATBPercent
        {
            get
            {
                return _playerBattleUnit.battleATB.nowPer;
            }
        }

        public bool isAtbMax
        {
            get
            {
                // Treats the gauge as full above 0.9999, so a float that stops just short of 1
                // still counts as full.
                return _playerBattleUnit.battleATB.nowPer > 0.9999f;
            }
        }

        public float leftATBSec
        {
            get
            {
                // Converts the total from milliseconds and subtracts the elapsed seconds. For
                // example, 3000 ms with 1.2 s elapsed leaves 1.8 s.
                return (_playerBattleUnit.unitVO.atb_total_msec / 1000f) - _playerBattleUnit.battleATB.nowSec;
            }
        }

        public float nowATBSec
        {
            get
            {
                return _playerBattleUnit.battleATB.nowSec;
            }
        }

        public UnitVO unit_vo
        {
            get
            {
                return _playerBattleUnit.unitVO;
            }
        }

        public override void Dispose()
        {
            base.Dispose();
            _playerBattleUnit = null;
        }
    }
}
