/*
 * Wraps one battle unit and exposes read-only views of its unit data, buff list and ratios, plus a
 * buff callback that callers may assign. Every property reads live through the wrapped unit rather
 * than caching values. Dispose drops both the unit and the callback, while DisposeAction drops
 * only the callback.
 */
using System;
using Jalriren.Battle.BattleInfo;
using Jalriren.VO;
using UnityEngine;

namespace Jalriren.Battle.Unit
{
    /// <summary>
    /// バトルユニット管理クラス
    /// </summary>
    public class BattleUnitInfo
    {
        /// <summary>
        /// Every property reads through this reference, so all of them except alive require it to
        /// be non-null.
        /// </summary>
        private BattleUnitBase _battleUnitBase;
        public Action<Buff> OnBuffNotify;
        
        public BattleUnitInfo(BattleUnitBase battleUnitBase)
        {
            this._battleUnitBase = battleUnitBase;
        }

        public virtual void Dispose()
        {
            _battleUnitBase = null;
            OnBuffNotify = null;
        }

        public int id
        {
            get { return this._battleUnitBase.unitVOBase.id; }
        }
        public int battle_index
        {
            get
            {
                // Enemy units report their battle_index, and any other unit VO reports its id, so
                // for non-enemies this equals id.
                if (_battleUnitBase.unitVOBase is EnemyUnitVO)
                {
                    //バトル中敵インデックス
                    return _battleUnitBase.unitVOBase.battle_index;
                }
                else
                {
                    //ユーザのユニークID
                    return _battleUnitBase.unitVOBase.id;
                }
            }
        }

        /// <summary>
        /// 現在のHP
        /// </summary>
        public int battle_real_hp
        {
            get { return _battleUnitBase.unitVOBase.battle_real_hp; }
        }
        
        /// <summary>
        /// 生存しているか
        /// </summary>
        public bool alive
        {
            get {
                // A disposed info or a missing VO yields false here instead of dereferencing null.
                if(_battleUnitBase == null) return false;
                if(_battleUnitBase.unitVOBase == null) return false;
                return _battleUnitBase.unitVOBase.alive;
            }
        }
        
        /// <summary>
        /// Debufスタン
        /// </summary>
        public bool hasStun
        {
            get { return _battleUnitBase.unitVOBase.hasStun; }
        }
        
        /// <summary>
        /// デバフ毒か？
        /// </summary>
        public bool hasPoision
        {
            get { return _battleUnitBase.unitVOBase.hasPoison; }
        }
        
        public bool hasHealAll
        {
            // True when at least one buff in the list has this kind code; an empty list gives
            // false.
            get { return _battleUnitBase.buffList.Exists(a => a.kind == 42); }
        }
        public bool hasAttackAll
        {
            // Same check as hasHealAll, matching a different kind code.
            get { return _battleUnitBase.buffList.Exists(a => a.kind == 52); }
        }

        public bool hasCollapse
        {
            get { return _battleUnitBase.buffList.Exists(a => a.kind == 53); }
        }

        public float mpUpRatio
        {
            get { return _battleUnitBase.mpUpRatio; }
        }

        public float specialUpRatio
        {
            get { return _battleUnitBase.specialUpRatio; }
        }

        /// <summary>
        /// Unlike Dispose, this keeps the unit reference, so the properties stay readable
        /// afterwards.
        /// </summary>
        public void DisposeAction()
        {
            OnBuffNotify = null;
        }
    }
}
