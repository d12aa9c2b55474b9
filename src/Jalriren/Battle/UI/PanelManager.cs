/*
 * Drives the command UI for the selected player unit: the action panel, the skill description and
 * the target cursor manager. Init must run first so that action-button clicks and the two
 * target-cursor callbacks are wired. UpdateSelectedUnit resets all three parts and refills the
 * action panel. Update shows the raid-only "not in battle" panel when the battle state changes and
 * advances ability charge timers through UpdateRestMSec. The remaining public methods forward
 * battle events to the target cursor manager or the action panel.
 */
using Jalriren.Battle.BattleInfo;
using Jalriren.Battle.Unit;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.Battle.UI
{
    public class PanelManager : MonoBehaviour
    {
        private BattleUIManager uiManager
        {
            // Read through App.core on every access, so it can be null between battles; Update
            // checks it.
            get { return App.core.currentBattle.uiManager; }
        }
        public ActionPanel actionPanel;
        public GameObject notInBattlePanel;
        [SerializeField] private SkillDescription _skillDescription;
        [SerializeField] private TargetCursorManager _targetCursorManager;
        public TargetCursorManager targetCursorManager { get { return this._targetCursorManager; } }
        private PlayerBattleUnitInfo _unitInfo;
        /// <summary>
        /// While true, UpdateRestMSec advances no charge timers.
        /// </summary>
        public bool stop { get; set; }

        public void Init()
        {
            this.actionPanel.Init(OnClickActionButton);
            this._targetCursorManager.Init(
                () =>
                {
                    // First callback: brings the action panel back and hides the skill
                    // description, undoing the layout OnClickActionButton sets up.
                    this.actionPanel.gameObject.SetActive(true);
                    this._skillDescription.gameObject.SetActive(false);
                },
                () =>
                {
                    // Second callback: turns off the manual command for the selected unit and
                    // hides its action panel, using the _unitInfo stored at call time.
                    App.core.currentBattle.SetManualCmd(_unitInfo.battle_index, false);
                    uiManager.HideActionPanel(_unitInfo.id);
                }
            );
        }

        public void UpdateSelectedUnit(PlayerBattleUnitInfo unitInfo)
        {
            this._skillDescription.gameObject.SetActive(false);
            this._targetCursorManager.Hide();
            _unitInfo = unitInfo;

            actionPanel.gameObject.SetActive(false);

            // A null unitInfo leaves every part hidden.
            if (_unitInfo != null)
            {
                actionPanel.UpdateUnitInfo(_unitInfo);
                actionPanel.gameObject.SetActive(true);
            }
        }

        void Update()
        {
            if (uiManager != null && notInBattlePanel != null)
            {
                // The return skips frames where the panel already shows the current state, and
                // every non-raid battle. It leaves Update, so UpdateRestMSec is reached only when
                // uiManager or notInBattlePanel is null or the panel's state changes this frame.
                if (notInBattlePanel.activeSelf == !uiManager.inBattle || App.core.currentBattleVO == null ||
                    App.core.currentBattleVO.battleType != BattleVO.BattleType.RAID)
                {
                    return;
                }

                notInBattlePanel.SetActive(!uiManager.inBattle);
                if (!uiManager.inBattle)
                {
                    // Leaving battle without isDestruction shows the "Escape" child; with it, the
                    // "Dead" child. Both are found by name under the panel.
                    if (!uiManager.isDestruction)
                    {
                        // 敵を倒せず終了
                        notInBattlePanel.transform.Find("Escape").gameObject.SetActive(true);
                    }
                    else
                    {
                        notInBattlePanel.transform.Find("Dead").gameObject.SetActive(true);
                    }
                }
                else
                {
                    // Re-entering battle hides both result children.
                    notInBattlePanel.transform.Find("Escape").gameObject.SetActive(false);
                    notInBattlePanel.transform.Find("Dead").gameObject.SetActive(false);
                }
            }

            UpdateRestMSec();
        }

        public void UpdateRestMSec()
        {
            var pbpVO = App.core.playerBattlePartyVO;
            if (pbpVO == null)
            {
                return;
            }

            if (this.stop)
            {
                return;
            }

            // In battle, only Normal and InBattle charge types count down; out of battle, only
            // Normal and Waiting do. Other charge types never count down here.
            App.core.playerBattlePartyVO.unitVOs.ForEach(unit =>
            {
                unit.settedActiveAbilityVOs.ForEach(ability =>
                {
                    if (pbpVO.inBattle)
                    {
                        switch ((ActiveAbilityMasterVO.ChargeTypes) ability.charge_type)
                        {
                            case ActiveAbilityMasterVO.ChargeTypes.Normal:
                            case ActiveAbilityMasterVO.ChargeTypes.InBattle:
                                ability.UpdateLeftMSec();
                                break;
                        }
                    }
                    else
                    {
                        switch ((ActiveAbilityMasterVO.ChargeTypes) ability.charge_type)
                        {
                            case ActiveAbilityMasterVO.ChargeTypes.Normal:
                            case ActiveAbilityMasterVO.ChargeTypes.Waiting:
                                ability.UpdateLeftMSec();
                                break;
                        }
                    }
                });
            });
        }

        public void OnDefeat(BattleUnitBase unit)
        {
            _targetCursorManager.OnDefeat(unit);
        }

        public void OnGush(BattleUnitBase unit)
        {
            _targetCursorManager.OnGush(unit);
        }

        public void OnReraise(BattleUnitBase unit)
        {
            _targetCursorManager.OnReraise(unit);
        }

        public void OnStartOrEndHealAllBuff(BattleUnitBase unit)
        {
            // Non-player units are ignored; the manager receives the unit's info, not the unit.
            if (!(unit is PlayerBattleUnit)) return;

            _targetCursorManager.OnStartOrEndBuffHealAll((unit as PlayerBattleUnit).info);
        }

        public void OnStartOrEndBuffAttackAll(BattleUnitBase unit)
        {
            if (!(unit is PlayerBattleUnit)) return;

            _targetCursorManager.OnStartOrEndBuffAttackAll((unit as PlayerBattleUnit).info);
        }

        public void ChangeToSpecialSkill()
        {
            actionPanel.ChangeToSpecialSkill();
        }

        public void ReturnToNormalSkill()
        {
            actionPanel.ReturnToNormalSkill();
        }

        private void OnClickActionButton(ActiveAbilityMasterVO abilityMaster)
        {
            // A special ability skips the description and the cursor choice: it shows the cursors
            // and clicks them at once with a null target.
            if (abilityMaster.special)
            {
                _targetCursorManager.Show(_unitInfo, abilityMaster);
                _targetCursorManager.OnClickCursor(null, true);
                return;
            }

            // A normal ability swaps the action panel for the description and the target cursors;
            // the first Init callback swaps them back.
            this.actionPanel.gameObject.SetActive(false);
            this._skillDescription.Show(_unitInfo, abilityMaster);
            this._targetCursorManager.Show(_unitInfo, abilityMaster);
        }

        public void OnUIUpdateBuff(Buff buff)
        {
            // Only buffs whose actor has the battle_index of the unit now in the action panel
            // refresh its buttons.
            if (actionPanel.unitVO == null || actionPanel.unitVO.battle_index != buff.actor.battle_index)
                return;

            actionPanel.RefreshActionButtons();
        }

        public void CreateDebugCursor(ActiveAbilityEffectMasterVO.CmdType cmdType)
        {
            _targetCursorManager.CreateDebugCursors(_unitInfo, cmdType);
        }
    }
}
