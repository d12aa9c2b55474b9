/*
 * Base behaviour for a battle unit, stepped once per frame by onEnterFrame through a MODE state
 * machine. The entry states lead to LOOP. Actions play a chip animation and wait, damage and death
 * have their own states, and a win ends in FINISH. Action stores each action's per-target results
 * and a callback. Both are released when the animation raises its "effect" user-data event, or
 * flushed at once by ForceInvolkeActionEffect before a new action, a special skill or death.
 * SyncUnit applies incoming unit data unless its timestamp is older, and feeds each buff to
 * BuffNotify, which keeps buffList, mirrors status flags onto unitVOBase and refreshes the UI.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;

using Jalriren.Core;
using Jalriren.Util;
using Jalriren.Battle.UI;
using Jalriren.Battle.BattleInfo;
using Jalriren.VO;

namespace Jalriren.Battle.Unit
{
    public abstract class BattleUnitBase : MonoBehaviour
    {
        /// <summary>
        /// States stepped by onEnterFrame. From NONE a unit passes BATTLE_IN, BATTLE_IN_WAIT and
        /// BATTLE_START on successive frames before reaching LOOP, the idle state in which it
        /// checks for death. The action, jump, damage, dead and win states run their work once and
        /// move to a _LOOP or _WAIT state. That state holds until a callback or a later call
        /// changes the mode.
        /// </summary>
        protected enum MODE
        {
            NONE = 0,

            LOOP,

            BATTLE_IN,
            BATTLE_IN_WAIT,

            BATTLE_START,

            ATTACK,
            ATTACK_LOOP,
            ABILITY,
            ABILITY_LOOP,
            MAGIC,
            MAGIC_LOOP,

            BATTLE_DEAD,
            BATTLE_DEAD_WAIT,
            BATTLE_DEAD_END,
            BATTLE_DEAD_SUBSCRIPTION,
            BATTLE_WIN,
            BATTLE_WIN_WAIT,

            JUMP,
            JUMP_LOOP,

            STONE_LOOP,

            DAMAGE,
            DAMAGE_LOOP,

            FINISH
        }

        /// <summary>
        /// Values handed to the chip's sorting group by InitializeUnitChip and to effects by
        /// ShowEffect, spaced by 10 so each group has its own value; for example, MAINPARTY gives
        /// 40.
        /// </summary>
        public enum SORTINGPRIORITY
        {
			SUBPARTY_01 = 10,
			SUBPARTY_02 = 20,
			BOSS_02 = 30,
			MAINPARTY = 40,
			BOSS_01 = 50,
            NONE = 60
        }

        /// <summary>
        /// Pair of a position and a scale returned through posAndScale; nothing in this class
        /// assigns _posAndScale, so it stays null until a subclass sets it.
        /// </summary>
        public class PosAndScaleSet
        {
            public Vector3 pos;

            public float scale;

            public PosAndScaleSet(Vector3 pos, float scale)
            {
                this.pos = pos;
                this.scale = scale;
            }
        }

        protected PosAndScaleSet _posAndScale;
        public virtual PosAndScaleSet posAndScale
        {
            get { return _posAndScale; }
        }

        /// <summary>
        /// Set from SORTINGPRIORITY in InitializeUnitChip; ShowEffect passes it on so effects sort
        /// together with the unit.
        /// </summary>
        public int sortPriority { get; set; }

        /// <summary>
        /// One-shot callback from the latest Action. Whichever runs first, the animation's "effect"
        /// event or ForceInvolkeActionEffect, calls it and nulls it, so it fires at most once.
        /// </summary>
        private System.Action actionEffect { get; set; }

        /// <summary>
        /// Results of the current action waiting to be shown; Action fills it, and it is emptied
        /// when the results are shown or when SetInBattle drops them.
        /// </summary>
        private List<ActionResultVO> _actionResults = new List<ActionResultVO>();

        /// <summary>
        /// Current state, assigned only through SetMode and acted on by the next onEnterFrame call,
        /// so a mode set from a callback takes effect on the following frame.
        /// </summary>
        private MODE mode;
        public string modeName { get { return mode.ToString(); } }

        #region Value
        public UnitVOBase unitVOBase { get; protected set; }

        /// <summary>
        /// Player units use unitVO.name and enemy units enemyUnitVO.name; any other subclass falls
        /// back to the GameObject name.
        /// </summary>
        public string unitName
        {
            get
            {
                if (this is PlayerBattleUnit)
                {
                    PlayerBattleUnit unit = (PlayerBattleUnit)this;
                    return unit.unitVO.name;
                }
                else if (this is EnemyBattleUnit)
                {
                    EnemyBattleUnit unit = (EnemyBattleUnit)this;
                    return unit.enemyUnitVO.name;
                }

                return this.name;
            }
        }

        /// <summary>
        /// Created on first access by the getter and replaced with an empty list in Awake, so reads
        /// through buffList never see null.
        /// </summary>
        private List<Buff> x_buffList;
        public List<Buff> buffList
        {
            get
            {
                if (x_buffList == null)
                {
                    x_buffList = new List<Buff>();
                }
                return x_buffList;
            }
            private set { x_buffList = value; }
        }

        #endregion

        private bool _stance;
        /// <summary>
        /// Count of pending attack waits, moved by SetAttackWaitCount; while it is above zero,
        /// CheckDead defers death to BATTLE_DEAD_SUBSCRIPTION.
        /// </summary>
        private int _attackWaitcount;
        protected string _abilityName;

        protected void SetMode(MODE a_mode)
        {
            mode = a_mode;
        }

        #region Attack
        protected bool _self;

        #endregion

        protected BattleUnitManager unitManager
        {
            get { return App.core.currentBattle.unitManager; }
        }

        protected BattleUIManager uiManager
        {
            get { return App.core.currentBattle.uiManager; }
        }

        /// <summary>
        /// Moves the wait count by one and passes true to StopUpdate unless the count is exactly
        /// zero. Example: two plus calls give 2 and pass true; two minus calls bring it back to 0
        /// and pass false. A count below zero still passes true.
        /// </summary>
        public void SetAttackWaitCount(bool isPlus)
        {
            if (isPlus == true)
            {
                this._attackWaitcount += 1;
            }
            else
            {
                this._attackWaitcount -= 1;
            }
            if (this._attackWaitcount == 0)
            {
                this.uiManager.upperUnitInfoManager.StopUpdate(this, false);
                return;
            }
            this.uiManager.upperUnitInfoManager.StopUpdate(this, true);
        }

        protected GameObject _parentGO;

        protected ColorEffect _colorEffect;
        protected ChipController _chipController;

        // 整合性チェック用変数.
        // 自分が今まで最後に受け取ったSyncActionInfoのunixTime.
        private double latestSyncUnixTime;


        /// <summary>
        /// Multiplier from the first FastSpecial buff: its value is a percent added to 100, so
        /// value 50 gives (50 + 100) * 0.01 = 1.5 and value -20 gives 0.8; with no such buff the
        /// ratio is 1.
        /// </summary>
        public float specialUpRatio
        {
            get
            {
                if (this.buffList != null)
                {
                    var buff = this.buffList.FirstOrDefault(a => a.kind == (int)ActiveAbilityEffectMasterVO.BuffKinds.FastSpecial);
                    if (buff != null)
                    {
                        return (buff.value + 100) * 0.01f;
                    }
                }
                return 1f;
            }
        }
        /// <summary>
        /// Same rule for the first Maximize buff, so value 25 gives 1.25 and no buff gives 1.
        /// </summary>
        public float mpUpRatio
        {
            get
            {
                if (this.buffList != null)
                {
                    var buff = this.buffList.FirstOrDefault(a => a.kind == (int)ActiveAbilityEffectMasterVO.BuffKinds.Maximize);
                    if (buff != null)
                    {
                        return (buff.value + 100) * 0.01f;
                    }
                }
                return 1f;
            }
        }

        #region MonoBehaviour
        protected virtual void Awake()
        {
            this.buffList = new List<Buff>();
        }

        protected virtual void Update()
        {
        }
        #endregion

        #region Life cycle
        /// <summary>
        /// Called at the top of every onEnterFrame before the mode step, so each subclass's HP sync
        /// runs once per frame.
        /// </summary>
        protected abstract void SyncRealHpWithBattleRealHp ();


        public virtual void Destructor()
        {
        }

        /// <summary>
        /// End of a one-shot motion: back to LOOP with the looping "wait" animation. It is passed
        /// as the finish callback by Attack, Magic and Ability, and called by DamageLoop once the
        /// damage time is up.
        /// </summary>
        public void OnMotionFinish()
        {
            this.SetMode(MODE.LOOP);
            this._chipController.Play("wait", true);
        }
        #endregion

        #region Action
        /// <summary>
        /// "attack" sets ATTACK; "ability" sets MAGIC when magic_flg is set and ABILITY otherwise.
        /// Any other action string, such as "item", leaves the mode unchanged. The next
        /// onEnterFrame plays the motion for the new mode.
        /// </summary>
        public virtual void Action(ActionInfo a_info, System.Action a_actionEffect)
        {
            switch (a_info.action.action)
            {
                case "attack":
                    this.SetMode(MODE.ATTACK);
                    break;

                case "ability":
                    if (a_info.action.magic_flg) { this.SetMode(MODE.MAGIC); }
                    else { this.SetMode(MODE.ABILITY); }
                    break;
            }

            // Flushes the previous action's pending results and callback first, so they are shown
            // on their own and are not merged with or replaced by this action's.
            this.ForceInvolkeActionEffect();

            foreach (var unit in a_info.targets)
            {
                // A target can yield several results; the last argument is true when the action
                // has a name.
                var actionResults = ActionResultVO.BuildFor(unit, a_info.action.code, !string.IsNullOrEmpty(a_info.action.name));
                _actionResults.AddRange(actionResults);
            }

            // A stance action clears the stance effect shown since PrepareStance, using the
            // non-break variant.
            _stance = a_info.action.stance;
            if (_stance)
            {
                this.DeleteStanceEffect(false);
            }

            // Kept for the "effect" event of the motion started on the next frame, which calls
            // this callback and then shows _actionResults.
            this.actionEffect = a_actionEffect;
            this._abilityName = a_info.action.name;

            ActionDebugPrint(a_info);
        }

        /// <summary>
        /// Shows a special skill at once. Its results go into a local list and straight to
        /// ShowSkillEffects with both flags true, so a queued action's results and callback are
        /// only flushed beforehand, not reused.
        /// </summary>
        public void ShowSpecialSkillEffects(ActionInfo a_info)
        {
            this.ForceInvolkeActionEffect();

            var results = new List<ActionResultVO>();
            foreach (var unit in a_info.targets)
            {
                var actionResults = ActionResultVO.BuildFor(unit, a_info.action.code, true);
                results.AddRange(actionResults);
            }

            _stance = a_info.action.stance;
            if (_stance)
            {
                this.DeleteStanceEffect(false);
            }

            this.unitManager.ShowSkillEffects(results, true, true);
        }

        /// <summary>
        /// Shows any queued results first, with the second argument true for player units, then
        /// runs and clears the stored callback. Both are cleared, so a second call does nothing
        /// until Action queues more. It runs before a new action, a special skill and death, so
        /// queued effects still show when the motion is replaced before its event.
        /// </summary>
        private void ForceInvolkeActionEffect()
        {
            if (_actionResults.Count > 0)
            {
                unitManager.ShowSkillEffects(_actionResults, this is PlayerBattleUnit);
                _actionResults.Clear();
            }

            if (actionEffect != null)
            {
                actionEffect();
                actionEffect = null;
            }
        }

        /// <summary>
        /// Logs one line per queued result, naming both units with their battle_index. For "attack"
        /// the hp_value entries are joined with spaces, so [120, 30] logs "120 30 ダメージ". The loop
        /// ends at the first result whose target unit is not found.
        /// </summary>
        private void ActionDebugPrint(ActionInfo a_info)
        {
            foreach (var result in _actionResults)
            {
                string actionStr;
                var targetUnit = unitManager.GetBattleUnit(result.unit_type, result.battle_index);
                if (targetUnit == null)
                {
                    return;
                }

                string unitName = this.unitVOBase.name +
                    "(battle_index:" + this.unitVOBase.battle_index + ")";
                string targetName = targetUnit.unitVOBase.name +
                    "(battle_index:" + targetUnit.unitVOBase.battle_index + ")";

                switch (a_info.action.action)
                {
                    case "attack":
                        actionStr = string.Empty;
                        result.hp_value.ForEach(i => { actionStr += i.ToString() + " "; });
                        actionStr += "ダメージ";
                        break;
                    case "item":
                        actionStr = a_info.action.name + "使用";
                        break;
                    case "ability":
                        actionStr = a_info.action.name + "発動";
                        break;
                    default:
                        actionStr = string.Empty;
                        break;
                }

                Debug.unityLogger.Log(
                    unitName + "が" + targetName + "に" + actionStr
                );
            }
        }
        /// <summary>
        /// Builds the chip under this transform, with 0.015 as ChipController.Create's third
        /// argument, and puts it in the "Default" sorting layer at the given priority. The motion,
        /// shake and damage code all work through _chipController.
        /// </summary>
        protected void InitializeUnitChip(GameObject prefab, SORTINGPRIORITY priority)
        {
            _chipController = ChipController.Create(prefab, this.transform, 0.015f);
            sortPriority = (int)priority;
            _chipController.SetSortingGroup("Default", sortPriority);
        }
		#endregion

		#region Sync
		/// <summary>
		/// Each buff goes through BuffNotify. Then alive is derived from battle_real_hp, where 0 or
		/// below means dead, and a unit in LOOP picks that up through CheckDead on the next frame.
		/// </summary>
		public virtual void SyncUnit(BattleInfo.Unit a_unit)
        {
            if (this.ValiantSyncUnit(a_unit.unixTime))
            {
                return;
            }

            if (a_unit.buffs != null)
            {
                foreach (var buff in a_unit.buffs)
                {
                    this.BuffNotify(buff);
                }
            }

            this.unitVOBase.alive = this.unitVOBase.battle_real_hp > 0;
        }

        /// <summary>
        /// SyncUnitに、過去のデータが送られてきたときに上書きしない整合性チェック.
        /// </summary>
        /// <returns><c>true</c>, 処理してはならないデータなら, <c>false</c> それ以外.</returns>
        /// <param name="unixTime">Unix time.</param>
        protected bool ValiantSyncUnit(double unixTime)
        {
            // Only strictly older data is rejected; an equal time passes. Example: after 100 was
            // applied, 99 returns true and is skipped, while 100 or 101 returns false and becomes
            // the new latest. The field starts at 0, so the first data with a non-negative time is
            // accepted.
            if (this.latestSyncUnixTime > unixTime)
            {
                return true;
            }

            this.latestSyncUnixTime = unixTime;
            return false;
        }
        #endregion

        #region Buff

        /// <summary>
        /// The order matters: the list is changed first, then BuffCheck copies the status flags
        /// from it, then the buff UI is refreshed from the updated unit.
        /// </summary>
        public virtual void BuffNotify(Buff a_info)
        {
            if (a_info.start)
            {
                this.StartBuff(a_info);
            }
            else
            {
                this.EndBuff(a_info);
            }
            this.BuffCheck();
            this.uiManager.buffEffectManager.UpdateBuffInfo(this);
        }

        /// <summary>
        /// Only one entry is kept per kind. Resist adds another entry only when no buff of
        /// any kind has the same attr. Other repeats record the new attr in exAttrList of the first
        /// entry of that kind, with no duplicates.
        /// </summary>
        private void StartBuff(Buff a_info)
        {
            var kind = (ActiveAbilityEffectMasterVO.BuffKinds)a_info.kind;
            if (!this.buffList.Exists(a => a.kind == (int)kind))
            {
                this.buffList.Add(a_info);
            }
            //状態異常系は一つ持っているだけでいい。弱体強化系は属性ごとに分けることも考慮している。
            else if (a_info.kind == (int)ActiveAbilityEffectMasterVO.BuffKinds.Resist
                && !this.buffList.Exists(a => a.attr == a_info.attr))
            {
                this.buffList.Add(a_info);
            }
            else
            {
                // Repeats land here. Example: a Resist of attr 1 is held and a new Resist of attr
                // 2 arrives while a Poison also has attr 2, so 2 is appended to the Resist entry's
                // exAttrList instead of being added as a second entry.
                var buff = buffList.Find(a => a.kind == (int)kind);
                if (buff.attr != a_info.attr && !buff.exAttrList.Contains(a_info.attr))
                {
                    buff.exAttrList.Add(a_info.attr);
                }
            }

            // The visual side runs on every start, including a repeat that changed nothing in the
            // list.
            switch (kind)
            {
                case ActiveAbilityEffectMasterVO.BuffKinds.Poison:
                    if (this._colorEffect != null) { this._colorEffect.StartPoison(); }
                    break;

                case ActiveAbilityEffectMasterVO.BuffKinds.Stun:
                    this.StartStone();
                    break;

                case ActiveAbilityEffectMasterVO.BuffKinds.Invisible:
					// Enters JUMP only when not already jumping, so a repeated Invisible does not
					// restart the jump.
					if (this.mode != MODE.JUMP && this.mode != MODE.JUMP_LOOP)
					{
						this.SetMode(MODE.JUMP);
					}
					break;

                case ActiveAbilityEffectMasterVO.BuffKinds.SwitchAbilityMode:
                    break;
                case ActiveAbilityEffectMasterVO.BuffKinds.FastSpecial:
                    // FastSpecial and Maximize only tell the UI; specialUpRatio and mpUpRatio read
                    // the list, which already holds the entry at this point.
                    this.uiManager.OnUIUpdateBuff(a_info);
                    break;
                case ActiveAbilityEffectMasterVO.BuffKinds.Maximize:
                    this.uiManager.OnUIUpdateBuff(a_info);
                    break;
                case ActiveAbilityEffectMasterVO.BuffKinds.HealAll:
                    this.uiManager.panelManager.OnStartOrEndHealAllBuff(this);
                    break;
                case ActiveAbilityEffectMasterVO.BuffKinds.AttackAll:
                    this.uiManager.panelManager.OnStartOrEndBuffAttackAll(this);
                    break;
            }
        }

        /// <summary>
        /// Removes only the first entry whose kind and attr both match. An attr recorded only in
        /// exAttrList matches no entry, so the list is left unchanged. The switch below runs
        /// whether or not an entry was removed.
        /// </summary>
        private void EndBuff(Buff a_info)
        {
            var kind =(ActiveAbilityEffectMasterVO.BuffKinds)a_info.kind;
            var tmp = this.buffList.FirstOrDefault(a => a.kind == (int)kind && a.attr == a_info.attr);
            if (tmp != null)
            {
                this.buffList.Remove(tmp);
            }
            switch (kind)
            {
                case ActiveAbilityEffectMasterVO.BuffKinds.Poison:
                    if (this._colorEffect != null) { this._colorEffect.StopPoison(); }
                    break;

                case ActiveAbilityEffectMasterVO.BuffKinds.Stun:
                    this.StopStone();

                    // After the stone state ends, the poison tint is restarted if a Poison entry
                    // is still listed, so a unit that is still poisoned shows it again.
                    if (this.buffList.Exists(a => a.kind == (int)ActiveAbilityEffectMasterVO.BuffKinds.Poison)
                        && this._colorEffect != null)
                    {
                        this._colorEffect.StartPoison();
                    }
                    break;

                case ActiveAbilityEffectMasterVO.BuffKinds.SwitchAbilityMode:
                    break;
                case ActiveAbilityEffectMasterVO.BuffKinds.FastSpecial:
                    this.uiManager.OnUIUpdateBuff(a_info);
                    break;
                case ActiveAbilityEffectMasterVO.BuffKinds.Maximize:
                    this.uiManager.OnUIUpdateBuff(a_info);
                    break;
                case ActiveAbilityEffectMasterVO.BuffKinds.HealAll:
                    this.uiManager.panelManager.OnStartOrEndHealAllBuff(this);
                    break;
                case ActiveAbilityEffectMasterVO.BuffKinds.AttackAll:
                    this.uiManager.panelManager.OnStartOrEndBuffAttackAll(this);
                    break;
            }
        }
        protected virtual void StartStone() { }
        protected virtual void StopStone() { }

        /// <summary>
        /// Recomputes seven status flags on unitVOBase from the list on each call, so a flag stays
        /// set while any entry of its kind remains.
        /// </summary>
        public virtual void BuffCheck()
        {
            this.SyncStink();
            this.SyncStun();
            this.SyncBerserker();
            this.SyncPoison();
            this.SyncSilence();
            this.SyncBind();
            this.SyncFog();
        }

        /// <summary>
        /// True when any entry has that kind, whatever its attr or exAttrList.
        /// </summary>
        public bool HasBuff(ActiveAbilityEffectMasterVO.BuffKinds a_buff)
        {
            return this.buffList.Exists(a => a.kind == (int)a_buff);
        }

        /// <summary>
        /// Each Sync method below sets one flag to HasBuff of its kind, so the flag turns false
        /// once the last entry of that kind is removed.
        /// </summary>
        private void SyncStink()
        {
            if (this.HasBuff(ActiveAbilityEffectMasterVO.BuffKinds.Stink))
            {
                this.unitVOBase.hasStink = true;
            }
            else
            {
                this.unitVOBase.hasStink = false;
            }
        }

        private void SyncStun()
        {
            if (this.HasBuff(ActiveAbilityEffectMasterVO.BuffKinds.Stun))
            {
                this.unitVOBase.hasStun = true;
            }
            else
            {
                this.unitVOBase.hasStun = false;
            }
        }

        private void SyncBerserker()
        {
            if (this.HasBuff(ActiveAbilityEffectMasterVO.BuffKinds.Berserker))
            {
                this.unitVOBase.hasBerserker = true;
            }
            else
            {
                this.unitVOBase.hasBerserker = false;
            }
        }

        private void SyncPoison()
        {
            if (this.HasBuff(ActiveAbilityEffectMasterVO.BuffKinds.Poison))
            {
                this.unitVOBase.hasPoison = true;
            }
            else
            {
                this.unitVOBase.hasPoison = false;
            }
        }

        private void SyncSilence()
        {
            if (this.HasBuff(ActiveAbilityEffectMasterVO.BuffKinds.Silence))
            {
                this.unitVOBase.hasSilence = true;
            }
            else
            {
                this.unitVOBase.hasSilence = false;
            }
        }

        private void SyncBind()
        {
            if (this.HasBuff(ActiveAbilityEffectMasterVO.BuffKinds.Bind))
            {
                this.unitVOBase.hasBind = true;
            }
            else
            {
                this.unitVOBase.hasBind = false;
            }
        }

        private void SyncFog()
        {
            if (this.HasBuff(ActiveAbilityEffectMasterVO.BuffKinds.Fog))
            {
                this.unitVOBase.hasFog = true;
            }
            else
            {
                this.unitVOBase.hasFog = false;
            }
        }
        #endregion

        #region Stance
        /// <summary>
        /// Shows the stance effect and the stance name as a skill word, with the second argument
        /// true, and logs the call.
        /// </summary>
        public virtual void PrepareStance(StancePrepareInfo a_info)
        {
            this.ShowStanceEffect();
            this.uiManager.upperUnitInfoManager.ShowSkillWord(a_info.name, true, this);
            Utils.Log("[BattleUnitChar.PrepareStance] name=" + a_info.name + " by " + name, Utils.LogLevel.INFO);
        }

        public virtual void PreventStance(StancePreventInfo a_info = null)
        {
            // With no info, or with break_flg false, the stance effect is removed with isBreak
            // false; break_flg true passes isBreak true.
            this.DeleteStanceEffect(a_info != null && a_info.break_flg);
            this.uiManager.upperUnitInfoManager.HideSkillWord(this);
            Utils.Log("[BattleUnitChar.PreventStance] by " + name, Utils.LogLevel.INFO);
        }
        #endregion

        #region Appear Effect
        public void ShowEffect(string a_name)
        {
            // Plays the named effect at the unit's world position with the unit's sort priority.
            this.uiManager.battleEffectManager.PlayEffect(a_name, transform.position, this.sortPriority);
        }

        public virtual void ShowStanceEffect()
        {
        }

        public virtual void DeleteStanceEffect(bool isBreak = false)
        {
        }

        public virtual void Reraise(int real_hp)
        {
            // BATTLE_IN makes onEnterFrame walk through BATTLE_IN_WAIT and BATTLE_START back to
            // LOOP over the next frames, while the unit fades in and the UI is told.
            this.SetMode(MODE.BATTLE_IN);
            this._colorEffect.StartFadeIn();
            this.uiManager.OnReraise(this);
        }
        #endregion

        #region Do action
        /// <summary>
        /// Registers the "effect" user-data callback before playing the one-shot "attack" motion.
        /// When the motion reaches that event, the stored callback runs and then the queued results
        /// are shown. When the motion ends, OnMotionFinish returns the unit to LOOP.
        /// </summary>
        protected virtual void Attack()
        {
            _chipController.AddUserDataCallback("effect", () =>
            {
                if (actionEffect != null)
                {
                    actionEffect();
                    actionEffect = null;
                }

                if (_actionResults.Count > 0)
                {
                    unitManager.ShowSkillEffects(_actionResults, this is PlayerBattleUnit);
                    _actionResults.Clear();
                }
            });
            this._chipController.Play("attack", false, this.OnMotionFinish);
        }

        /// <summary>
        /// Same flow as Attack, using the "magic" motion.
        /// </summary>
        public virtual void Magic()
        {
            _chipController.AddUserDataCallback("effect", () =>
            {
                if (actionEffect != null)
                {
                    actionEffect();
                    actionEffect = null;
                }
                if (_actionResults.Count > 0)
                {
                    unitManager.ShowSkillEffects(_actionResults, this is PlayerBattleUnit);
                    _actionResults.Clear();
                }
            });
            this._chipController.Play("magic", false, this.OnMotionFinish);
        }

        /// <summary>
        /// Same flow as Attack; the ability also plays the "attack" motion.
        /// </summary>
        public virtual void Ability()
        {
            _chipController.AddUserDataCallback("effect", () =>
            {
                if (actionEffect != null)
                {
                    actionEffect();
                    actionEffect = null;
                }
                if (_actionResults.Count > 0)
                {
                    unitManager.ShowSkillEffects(_actionResults, this is PlayerBattleUnit);
                    _actionResults.Clear();
                }
            });
            this._chipController.Play("attack", false, this.OnMotionFinish); // ability
        }

        public virtual void Jump()
        {
        }

        public virtual void CancelJump()
        {
        }

        /// <summary>
        /// The base class has no win motion and calls onFinish at once; until onFinish is called,
        /// the unit stays in BATTLE_WIN_WAIT, which does nothing per frame.
        /// </summary>
        public virtual void WinMotion(System.Action onFinish)
        {
            onFinish();
        }

        public bool ReadyCheck()
        {
            if(this._chipController != null)
            {
                return true;
            }
            return true;
        }

        public void AutoRecoveryHPEffect()
        {

        }

        public void AutoRecoveryMPEffect()
        {

        }

        public void PlayMissEffect()
        {
        }

        public void PlusHPEffect()
        {
        }

        /// <summary>
        /// Shakes the chip, but switches to the damage motion only from LOOP, so an action, death
        /// or win already in progress is not replaced by DAMAGE.
        /// </summary>
        public virtual void MinusHPEffect()
        {
            this.StartShake();

            if (this.mode == MODE.LOOP)
            {
                this.SetMode(MODE.DAMAGE);
            }
        }

        public void PlusMPEffect()
        {
        }

        public void MinusMPEffect()
        {
        }

        public void SetTargetButtonDisable(bool a_disable)
        {
        }

        public void SetTargetButtonSelect(bool a_select)
        {
        }

        /// <summary>
        /// Does nothing while the unit is alive. When it is dead with no pending attack waits,
        /// queued effects are flushed and the unit enters BATTLE_DEAD. With waits pending, it
        /// flushes once and parks in BATTLE_DEAD_SUBSCRIPTION; the mode check keeps the flush from
        /// repeating.
        /// </summary>
        public void CheckDead()
        {
            if (!this.unitVOBase.alive)
            {
                if (this._attackWaitcount <= 0)
                {
                    this.ForceInvolkeActionEffect();
                    this.SetMode(MODE.BATTLE_DEAD);
                }
                else
                {
                    if (this.mode != MODE.BATTLE_DEAD_SUBSCRIPTION)
                    {
                        this.ForceInvolkeActionEffect();
                        this.SetMode(MODE.BATTLE_DEAD_SUBSCRIPTION);
                    }
                }
            }
        }

		/// <summary>
		/// Current shake tween, kept so a new hit can stop the previous shake before starting
		/// another.
		/// </summary>
		private GoTween _shakeTween;
		/// <summary>
		/// Shakes the chip along x for 0.2 s with a Go tween. The old tween is disposed first, so
		/// repeated hits restart from the rest position instead of stacking offsets.
		/// </summary>
		private void StartShake()
		{
			this.DisposeShakeTween();

			GoTweenConfig conf = new GoTweenConfig();
			{
				conf.shake(Vector3.right, GoShakeType.Position, 1, false);

			}

			_shakeTween = Go.to(_chipController.transform, 0.2f, conf);

			_shakeTween.setOnCompleteHandler((AbstractGoTween t) =>
			{
				this.DisposeShakeTween();
			});
			_shakeTween.play();
		}

		/// <summary>
		/// Puts the chip back at local zero before destroying the tween, so an interrupted shake
		/// leaves no offset; it is called both on start and on completion.
		/// </summary>
		private void DisposeShakeTween()
		{
			this._chipController.
			transform.localPosition = Vector3.zero;
			
			if (_shakeTween != null)
			{
				_shakeTween.destroy();
				_shakeTween = null;
			}
		}

		/// <summary>
		/// The base class tells the UI of the defeat; the callback passed by onEnterFrame sets
		/// BATTLE_DEAD_END when invoked.
		/// </summary>
		protected virtual void DeadFadeOut(System.Action callback)
        {
            this.uiManager.OnDefeat(this);
        }

        public void FadeIn()
        {
            // The GameObject is activated before the fade starts, so the fade is visible.
            this.gameObject.SetActive(true);

            this._colorEffect.StartFadeIn();
        }

        public void FadeOut()
        {
            this._colorEffect.StartFadeOut(() =>
            {
                this.gameObject.SetActive(true);
            });
        }

        /// <summary>
        /// Ignored before the unit has started (NONE) and after its death has ended
        /// (BATTLE_DEAD_END); otherwise the next frame starts the win motion.
        /// </summary>
        public virtual void Won()
        {
            if (this.mode == MODE.NONE)
            {
                return;
            }

            if (this.mode == MODE.BATTLE_DEAD_END)
            {
                return;
            }

            this.SetMode(MODE.BATTLE_WIN);
        }

        /// <summary>
        /// True when the unit is idle (NONE, LOOP) or finished (BATTLE_DEAD_END, FINISH); any
        /// motion, damage, jump, dead or win wait returns false.
        /// </summary>
        public virtual bool IsFinish()
        {
            switch (this.mode)
            {
                case MODE.NONE:
                case MODE.LOOP:
				case MODE.BATTLE_DEAD_END:
				case MODE.FINISH:
					return true;
                default:
                    return false;
            }
        }

        /// <summary>
        /// JUMP_LOOP has no exit in onEnterFrame, so a jumping unit is handed to CancelJump here.
        /// </summary>
        public void PrepareToFinish()
        {
            if (this.mode == MODE.JUMP_LOOP)
            {
                this.CancelJump();
            }
        }

        /// <summary>
        /// Per-frame driver: it syncs HP first, then performs at most one mode step. Entry from
        /// NONE takes four calls to reach LOOP.
        /// </summary>
        public void onEnterFrame()
        {
            this.SyncRealHpWithBattleRealHp();

            switch (this.mode)
            {
                case MODE.NONE:
                    this.SetMode(MODE.BATTLE_IN);
                    break;

                case MODE.BATTLE_IN:
                    this.SetMode(MODE.BATTLE_IN_WAIT);
                    break;
                case MODE.BATTLE_IN_WAIT:
                    this.SetMode(MODE.BATTLE_START);
                    break;

                case MODE.BATTLE_START:
                    this.SetMode(MODE.LOOP);
                    break;

                case MODE.LOOP:
                    this.CheckDead();
                    break;

                // Starts the motion once and waits in ATTACK_LOOP, still checking for death each
                // frame, until OnMotionFinish sets LOOP.
                case MODE.ATTACK:
                    this.Attack();
                    this.SetMode(MODE.ATTACK_LOOP);
                    break;

                case MODE.ATTACK_LOOP:
                    this.CheckDead();
                    break;

                case MODE.MAGIC:
				    // The skill name is shown only when it is not empty, with false as the second
				    // argument, unlike the stance name.
				    if (this._abilityName != string.Empty) { this.uiManager.upperUnitInfoManager.ShowSkillWord(this._abilityName, false, this); }
				    this.Magic();
                    this.SetMode(MODE.MAGIC_LOOP);
                    break;

                case MODE.MAGIC_LOOP:
                    this.CheckDead();
                    break;

                case MODE.ABILITY:
                    if (this._abilityName != string.Empty) { this.uiManager.upperUnitInfoManager.ShowSkillWord(this._abilityName, false, this); }
                    this.Ability();
                    this.SetMode(MODE.ABILITY_LOOP);
                    break;

                case MODE.ABILITY_LOOP:
                    this.CheckDead();
                    break;

                // A unit revived while waiting returns to LOOP. A dead one checks again and moves
                // to BATTLE_DEAD once the wait count reaches 0.
                case MODE.BATTLE_DEAD_SUBSCRIPTION:
                    if(this.unitVOBase.alive)
                    {
                        this.SetMode(MODE.LOOP);
                    }
                    this.CheckDead();
                    break;

                case MODE.BATTLE_DEAD:
					// Stops the chip if present, starts the fade-out with a callback that sets
					// BATTLE_DEAD_END, and waits in BATTLE_DEAD_WAIT, which does nothing per
					// frame.
					if (this._chipController != null)
					{
						this._chipController.Stop();
					}
                    this.DeadFadeOut(() => this.SetMode(MODE.BATTLE_DEAD_END));
                    this.SetMode(MODE.BATTLE_DEAD_WAIT);
                    break;

                case MODE.BATTLE_WIN:
                    // BATTLE_WIN_WAIT is set first, so an onFinish called at once (as by the base
                    // WinMotion) leaves the unit in FINISH.
                    this.SetMode(MODE.BATTLE_WIN_WAIT);
                    this.WinMotion(() => this.SetMode(MODE.FINISH));
                    break;

                case MODE.BATTLE_WIN_WAIT:
                    break;

                case MODE.BATTLE_DEAD_WAIT:
                    break;

                case MODE.BATTLE_DEAD_END:
                    break;

                case MODE.JUMP:
                    this.Jump();
                    this.SetMode(MODE.JUMP_LOOP);
                    break;

                case MODE.JUMP_LOOP:
                    break;

                case MODE.DAMAGE:
                    // Starts the looping damage motion and moves to DAMAGE_LOOP, which counts time
                    // until it returns to LOOP.
                    this.StartDamageMotion();
                    break;

                case MODE.DAMAGE_LOOP:
                    this.DamageLoop();
                    break;

                case MODE.STONE_LOOP:
                    break;

                case MODE.FINISH:
                    break;
            }
        }

        /// <summary>
        /// バトル画面で制御可能になった時に、基本状態に戻す.
        /// 大戦のアイテム使用後に強制的に呼ばれ、モード(ダメージを受けている状態)をジャンプさせる必要がある
        /// </summary>
        protected void SetInBattle()
        {
            this.SetMode(MODE.LOOP);
            // Queued results are dropped without being shown, so they cannot appear after the
            // forced return to LOOP.
            if (_actionResults.Count > 0) { _actionResults.Clear(); }
        }

        /// <summary>
        /// Seconds spent in DAMAGE_LOOP since the damage motion started; StartDamageMotion resets
        /// it to 0.
        /// </summary>
        private float _damageSec;
        private void StartDamageMotion()
        {
            _damageSec = 0;
            if (this._chipController != null)
            {
                this._chipController.Play("damage", true);
            }
            this.SetMode(MODE.DAMAGE_LOOP);
        }

        /// <summary>
        /// Adds each frame's time and ends once more than 0.5 s has passed. At a steady 60 fps that
        /// takes about 31 frames, because 30 frames only reach 0.5, which is not greater.
        /// </summary>
        private void DamageLoop()
        {
            _damageSec += Time.deltaTime;
			if (_damageSec > 0.5f)
			{
				this.OnMotionFinish();
			}
        }
        #endregion

    }
}
