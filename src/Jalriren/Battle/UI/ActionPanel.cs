/*
 * Holds a unit's row of action buttons in battle. Binding a unit decides how many buttons are
 * visible from its ability slot count, and fills each visible button with the ability set at that
 * slot or marks it empty. Special-skill switches and refreshes are forwarded to every visible
 * button. Each frame it also reads the unit's berserker, stun and silence state and toggles the
 * matching overlays. Init hands the click handler to the buttons visible at that moment, and the
 * visible set is cached until the next unit is bound.
 */
using Jalriren.VO;
using UnityEngine;
using System;
using Jalriren.Battle.Unit;
using System.Linq;

/**
 * どの行動を取るか選ぶボタン
 */
namespace Jalriren.Battle.UI
{
    public class ActionPanel : MonoBehaviour
    {
        private PlayerBattleUnitInfo _unitInfo;

        private PlayerBattleUnitInfo unitInfo
        {
            get
            {
                return _unitInfo;
            }
            set
            {
                // Dropping the cache makes the next access recompute the visible buttons for the
                // new unit's slot count.
                _actionButtonList2 = null;
                _unitInfo = value;
            }
        }
        
        [SerializeField]
        private GameObject berserkerGO;
        
        [SerializeField]
        private GameObject stunGO;
        
        [SerializeField]
        private ActionButton[] _actionButtonList;
        
        /// <summary>
        /// Cached subset of the serialized buttons that are active, in serialized order.
        /// </summary>
        private ActionButton[] _actionButtonList2;
        
        private ActionButton[] actionButtonList
        {
            get
            {
                if (_actionButtonList2 == null)
                {
                    // Without a unit, every serialized button stays visible.
                    var max = unitVO != null ? unitVO.unitMaster.max_active_ability_count : _actionButtonList.Length;

                    // The last max buttons are shown: with 4 buttons and max 2, indices 2 and 3
                    // pass (2 >= 2, 2 >= 1) while indices 0 and 1 are hidden.
                    for (var i = 0;  i < _actionButtonList.Length; i++)
                        if (max >= (_actionButtonList.Length - i))
                            _actionButtonList[i].gameObject.SetActive(true);
                        else
                            _actionButtonList[i].gameObject.SetActive(false);
                    
                    // Built after the SetActive calls so the filter sees the new state; index 0 of
                    // the cache is the first visible button.
                    _actionButtonList2 = _actionButtonList.Where(a => a.gameObject.activeSelf).ToArray();
                }

                return _actionButtonList2;
            }
        }

        public UnitVO unitVO
        {
            get
            {
                return unitInfo != null ? unitInfo.unit_vo : null;
            }
        }

        /// <summary>
        /// Only buttons visible at call time get the handler, since the call goes through the
        /// cached list.
        /// </summary>
        public void Init(Action<ActiveAbilityMasterVO> onClick)
        {
            actionButtonList.ForEach(a => a.Init(onClick));
        }

        public void UpdateUnitInfo(PlayerBattleUnitInfo a_unitInfo)
        {
            unitInfo = a_unitInfo;

            // With no abilities set, the loop is skipped, so the buttons keep whatever they showed
            // before.
            if (unitVO.settedActiveAbilityVOs == null)
            {
                return;
            }

            for (int i = 0; i < unitVO.unitMaster.max_active_ability_count; i++)
            {
                // Slot positions are 1-based while button indices are 0-based, so position 1 maps
                // to the first visible button.
                var activeAbilityVO = unitInfo.unit_vo.settedActiveAbilityVOs.Find(a => a.position == i + 1);

                if (activeAbilityVO != null)
                {
                    UpdateActionButton(activeAbilityVO, i);
                }
                else
                {
                    // A slot with no ability becomes an empty button.
                    UpdateActionButtonAsEmpty(i);
                }
            }
        }

        void Update()
        {
            if (unitInfo == null || unitVO == null)
                return;

            // Berserker outranks stun and stun outranks silence, so only the highest state's
            // overlays are set; silence marks show only when silence is the top state.
            if (unitVO.hasBerserker)
            {
                SetActiveGO(berserkerGO, true);
                SetSilenceActive(false);
                SetActiveGO(stunGO, false);
            }
            else if (unitVO.hasStun)
            {
                SetActiveGO(berserkerGO, false);
                SetSilenceActive(false);
                SetStoneActive(true);
            }
            else if (unitVO.hasSilence)
            {
                SetActiveGO(berserkerGO, false);
                SetSilenceActive(true);
                SetStoneActive(false);
            }
            else
            {
                SetActiveGO(berserkerGO, false);
                SetSilenceActive(false);
                SetStoneActive(false);
            }
        }

        void SetActiveGO(GameObject go, bool flag)
        {
            // Skips SetActive when the state already matches, since this runs every frame.
            if (go.activeSelf != flag)
                go.SetActive(flag);
        }

        void SetSilenceActive(bool flag)
        {
            foreach (ActionButton button in actionButtonList)
                button.SetSilenceActive(flag);
        }

        void SetStoneActive(bool flag)
        {
            foreach (ActionButton button in actionButtonList)
                button.SetStoneActive(flag);
        }

        private void UpdateActionButtonAsEmpty(int index)
        {
            actionButtonList[index].UpdateUnitInfo(unitInfo, null);
        }

        private void UpdateActionButton(ActiveAbilityVO activeAbilityVO, int index)
        {
            actionButtonList[index].UpdateUnitInfo(unitInfo, activeAbilityVO);
        }
        
        public void ChangeToSpecialSkill()
        {
            // Broadcast to every visible button; the buttons' return values are ignored.
            actionButtonList.ForEach(a => a.ChangeToSpecialSkill());
        }
        
        public void ReturnToNormalSkill()
        {
            actionButtonList.ForEach(a => a.ReturnToNormalSkill());
        }

        public void RefreshActionButtons()
        {
            actionButtonList.ForEach(a => a.Refresh());
        }
    }
}
