/*
 * Toggles automatic battle commands. Init restores the saved auto setting. Each command applies
 * the setting to the current raid or solo battle, shows one of two button objects, and saves the
 * flag through BattleAuto.
 */
using UnityEngine;
using Jalriren.Core;
using Jalriren.Battle;

namespace Jalriren.Battle.UI
{
    public	class SetAI : MonoBehaviour
    {
        public GameObject	setAI;
        public GameObject	unSetAI;

        public void Init()
        {
            // The stored flag is replayed through the normal commands, so the buttons and the
            // battle match it, and each command saves it back again.
            var is_auto = BattleAuto.Instance.is_auto;
            if(is_auto)
            {
                SetAICmd();
            }
            else
            {
                UnsetAICmd();
            }
        }

        public void	SetAICmd()
        {
            Debug.Log("pressed SetAI Button");
            var	battle	=	GetBattle();
            // With no current battle the method returns before touching the buttons, the battle or
            // the saved flag, so the toggle is ignored.
            if(battle == null) return;
            setAI.SetActive(true);
            unSetAI.SetActive(false);
            battle.SetAICmd	(true);

            BattleAuto.Instance.is_auto = true;
            BattleAuto.Instance.Save();
        }

        public void	UnsetAICmd()
        {
            Debug.Log("pressed UnsetAI Button");
            var	battle	=	GetBattle();
            if(battle == null) return;
            setAI.SetActive(false);
            unSetAI.SetActive(true);
            battle.SetAICmd	(false);

            BattleAuto.Instance.is_auto = false;
            BattleAuto.Instance.Save();
        }

        /// <summary>
        /// The raid battle is used only when the current battle VO's type is RAID, and every other
        /// type falls back to the solo battle; callers check the result for null.
        /// </summary>
        private BaseBattle GetBattle()
        {
            if(App.core.currentBattleVO.battleType == VO.BattleVO.BattleType.RAID)
            {
                return App.core.currentRaidBattle;
            }
            else
            {
                return App.core.currentSoloBattle;
            }
        }
    }
}
