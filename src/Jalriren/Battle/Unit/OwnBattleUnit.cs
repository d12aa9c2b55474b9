/*
 * The player's own battle unit. It marks itself as self before the shared player initialisation,
 * owns a BattleATB gauge, and blocks action inquiries after an escape buff starts.
 */
using Jalriren.Core;
using Jalriren.Core.AssetBundle;
using Scenes.ExpeditionMenu.Battle;
using Jalriren.Util;
using Jalriren.VO;
using UnityEngine;

namespace Jalriren.Battle.Unit
{
    public class OwnBattleUnit : PlayerBattleUnit
    {
        #region オーバーライド
        public override void Initialize(GameObject a_parentGO, UnitVO a_unitVO, BattlePartyVO battlePartyVO)
        {
            // Set before base.Initialize so the base class sees this unit as self.
            this._self = true;
            base.Initialize(a_parentGO, a_unitVO, battlePartyVO);

            // Created only if the base did not already provide one.
            if (this.battleATB == null) battleATB = new BattleATB(this._unitVO);
        }

        public override void Destructor()
        {
            base.Destructor();
            if (this.battleATB != null)
            {
                battleATB.Dispose();
                // Nulled after Dispose, so a second Destructor call skips it.
                battleATB = null;
            }
        }

        public override void BuffNotify(BattleInfo.Buff a_info)
        {
            base.BuffNotify(a_info);
            // 逃げて戻ってきた時に行動不能になる
            if (a_info.start && a_info.kind == (int)BuffParam.Escape)
            {
                // The escape buff's start prevents this unit from queuing another action.
                this._unitVO.action_inquiry = false; // 行動を重複できないようにする
            }
        }
        #endregion
    }
}
