/*
 * Drives one skill button in the battle action panel. It is bound to a player unit and an ability,
 * and then each frame it re-checks whether that ability can be used, dims the icon when it cannot,
 * and fills the recast gauge. The button shows either the unit's normal ability or a special
 * version built from the ability master's special code. ChangeToSpecialSkill and
 * ReturnToNormalSkill switch between the two, and a remembered gauge flag makes later rebinds keep
 * that mode. Usability checks and the gauge always read the ability currently shown, while a null
 * ability turns the button into an empty slot.
 */
using System.Linq;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.StaticValue;
using Scenes.Shared;
using Jalriren.Battle.Unit;

/**
 * どの行動を取るか選ぶボタン
 */
namespace Jalriren.Battle.UI
{
	public class ActionIcon : MonoBehaviour 
	{
		/// <summary>
		/// Outcome of ConfirmInteractable; only Enable lets the button be used, and any other value
		/// darkens the icon.
		/// </summary>
		protected enum NoUseReason
		{
			Enable = 0,			// 使用可能
			AlreadySelected,	// 選択済み
			TargetStatus,		// ターゲットの状態
			HasSilence,			// 沈黙状態
			HasStun,			// 行動不能状態
			HasBerserker,		// 狂戦士状態
			NotEnoughMp,		// MP不足
			WaitRecast,			// リキャスト待ち
			WaitUnitAtbRecast,	// 使用キャラのATB待ち
			Dead,				// このスキルの使用者がすでに死んでいた
			InvalidSkill,		// 空振りスキル
			Disable,			// 現在使用不可能
		}

        [SerializeField]
		protected SkillInfo _skillInfo;

		public ActiveAbilityVO activeAbilityVO
		{
			get
			{
				return _activeAbilityVO;
			}
		}
		
        [SerializeField]
        private GameObject _emptyIcon;

        [SerializeField]
        private GameObject _stoneIcon;
        
        [SerializeField]
        private GameObject _silenceGO;

		[SerializeField]
		protected Image _recastImage;

        [SerializeField]
        protected RawImage _skillIconImage;
        
        /// <summary>
        /// Normal ability bound to this slot; null marks the slot as empty and stops the per-frame
        /// update.
        /// </summary>
        private ActiveAbilityVO _activeAbilityVO;

        /// <summary>
        /// Special version of the ability, created only when the master dictionary holds the
        /// master's special code, otherwise null.
        /// </summary>
        private ActiveAbilityVO _specialAbilityVO;
        
        /// <summary>
        /// Whichever of the normal or special ability is displayed; usability checks and the recast
        /// gauge read this one.
        /// </summary>
        protected ActiveAbilityVO _currentShowAbilityVO;

        private PlayerBattleUnitInfo _unitInfo;

        public UnitVO unitVO
        {
            get { return _unitInfo.unit_vo; }
        }

        /// <summary>
        /// Set by ChangeToSpecialSkill and cleared by ReturnToNormalSkill, so a rebind through
        /// UpdateActiveAbilityVO re-enters special mode.
        /// </summary>
        private bool _isMaxSpecialGauge;

        protected bool _ableToUse;
        protected virtual bool ableToUse
        {
            get { return _ableToUse; }
            set
            {
                _ableToUse = value;
                // Dims the icon to the dark UI colour whenever the ability is not usable;
                // UpdateFrame assigns this every frame.
                _skillIconImage.GetComponent<RawImage>().color = value ? Color.white : UIStaticValues.DARK_COLOR;
            }
        }

		protected bool isEmpty
		{
			get
			{
				// True until UpdateUnitInfo binds a unit and a non-null ability, and true again
				// after Dispose.
				return _unitInfo == null || _activeAbilityVO == null;
			}
		}

		void Update()
		{
			if (isEmpty)
				return;

			UpdateFrame();
		}

        protected virtual void UpdateFrame()
        {
            if (isEmpty)
                return;

            var useReason = ConfirmInteractable();
            ableToUse = (useReason == NoUseReason.Enable);

			// The gauge fills as recast time runs out: 3000 ms left on a 10 s recast gives 1 -
			// 3000/1000/10 = 0.7.
			_recastImage.fillAmount = 1 - (_currentShowAbilityVO.left_msec / 1000f / _currentShowAbilityVO.recast_sec);
        }

        public void UpdateUnitInfo(PlayerBattleUnitInfo unitInfo, ActiveAbilityVO a_activeAbilityVO)
        {
            // The unit must be stored first because UpdateActionButton reads its ratios and unit.
            this._unitInfo = unitInfo;
            UpdateActiveAbilityVO(a_activeAbilityVO);
        }

        public virtual void UpdateActiveAbilityVO(ActiveAbilityVO a_activeAbilityVO)
        {
            this._activeAbilityVO = a_activeAbilityVO;

            if (_activeAbilityVO == null)
            {
                InitEmptyButton();
                return;
            }

            // Re-shows the skill info that InitEmptyButton hides when an earlier binding was
            // empty.
            _skillInfo.gameObject.SetActive(true);
            
            if (MasterVO.Instance.ActiveAbilityMasterDic.ContainsKey(_activeAbilityVO.master.special_ability_code))
            {
                // Only the ability code is filled in on the new VO.
                _specialAbilityVO = new ActiveAbilityVO();
                _specialAbilityVO.active_ability_code = _activeAbilityVO.master.special_ability_code;
            }
            else
            {
                _specialAbilityVO = null;
            }

            // When the special gauge is already full, try the special skill and fall back to the
            // normal one if there is none or it was already used this battle.
            if (_isMaxSpecialGauge)
            {
                if (!ChangeToSpecialSkill())
                    UpdateActionButton(_activeAbilityVO);
            }
            else
                UpdateActionButton(_activeAbilityVO);
        }

        public bool ChangeToSpecialSkill()
        {
            // The flag is set even when the switch fails, so the mode persists for later rebinds.
            _isMaxSpecialGauge = true;
            
            if (_specialAbilityVO == null)
                return false;
            
            // A special ability whose code is listed as used in the current battle is not shown
            // again.
            if (App.core.currentBattle.usedLimitAbilityCode.Contains(_specialAbilityVO.active_ability_code))
                return false;
            
            UpdateActionButton(_specialAbilityVO);

            return true;
        }

        public void ReturnToNormalSkill()
        {
            _isMaxSpecialGauge = false;
            
            // The reference check skips a redundant redraw when the normal ability is already
            // shown.
            if (_activeAbilityVO == _currentShowAbilityVO)
                return;
            
            UpdateActionButton(_activeAbilityVO);
        }
        
        private void InitEmptyButton()
        {
            _currentShowAbilityVO = _specialAbilityVO = null;
            // Hides the recast gauge's parent so the whole gauge disappears, and zeroes the fill
            // for the next binding.
            _recastImage.transform.parent.gameObject.SetActive(false);
            _skillIconImage.gameObject.SetActive(false);
            _skillInfo.gameObject.SetActive(false);
            _emptyIcon.SetActive(true);
            _recastImage.fillAmount = 0;
        }

        protected virtual void UpdateActionButton(ActiveAbilityVO abilityVO)
        {
            this._currentShowAbilityVO = abilityVO;
            gameObject.SetActive(true);
            _skillIconImage.gameObject.SetActive(true);
            _emptyIcon.SetActive(false);
            _recastImage.transform.parent.gameObject.SetActive(true);

            // MP and special ratios come from the bound unit, so UpdateUnitInfo must have set it
            // before this runs.
            _skillInfo.Set(abilityVO.master, _unitInfo.mpUpRatio, _unitInfo.specialUpRatio, unit:_unitInfo.unit_vo);

            // Special skills hide the recast image, matching ConfirmInteractable, which skips the
            // recast and ATB waits for them.
            _recastImage.gameObject.SetActive(!abilityVO.master.special);
        }
        
        public void SetSilenceActive(bool flag)
        {
            if (isEmpty)
                return;

            // The silence mark appears only on magic abilities, judged by the normal ability
            // rather than the one currently shown.
            _silenceGO.SetActive(activeAbilityVO.magic_flg && flag);
        }

        public void SetStoneActive(bool flag)
        {
            if (isEmpty)
                return;

            _stoneIcon.SetActive(flag);
        }
        
        public void Refresh()
        {
            // Re-applies the current ability to redraw the skill info with the unit's current
            // ratios; an empty slot is left untouched.
            if (_currentShowAbilityVO != null)
                UpdateActionButton(_currentShowAbilityVO);
        }

        public void Dispose()
        {
            // Clearing these makes isEmpty true, which stops Update; the shown ability reference
            // is kept.
            _activeAbilityVO = null;
            _unitInfo = null;
        }

        /// <summary>
        /// Returns the first failing check in priority order, so a unit that is both dead and
        /// silenced reports Dead; the target check also comes before the already-selected check.
        /// </summary>
        protected NoUseReason ConfirmInteractable()
        {
            //プレイヤーキャラのみ
            if (_unitInfo == null || unitVO == null || _currentShowAbilityVO == null)
                return NoUseReason.Disable;

            // Zero or negative HP counts as dead.
            if (unitVO.real_hp <= 0)
                return NoUseReason.Dead;

            //ターゲットの状態
            if (!EnableTargetKind())
                return NoUseReason.TargetStatus;

            //選択済み
            if (unitVO.action_inquiry)
                return NoUseReason.AlreadySelected;

            //沈黙状態
            if (unitVO.hasSilence
                && _currentShowAbilityVO.magic_flg)
                return NoUseReason.HasSilence;
                    
            //行動不能状態
            if (unitVO.hasStun)
                return NoUseReason.HasStun;

            // Berserker blocks every skill. After it, the MP cost is the master cost times the
            // unit's ratio, truncated to int (15 MP at ratio 1.5 needs 22), and special skills
            // skip both the recast wait and the ATB wait.
            if (unitVO.hasBerserker)
                return NoUseReason.HasBerserker;

            //MP不足
            if (unitVO.real_mp < (int)(_currentShowAbilityVO.master.mp * _unitInfo.mpUpRatio))
                return NoUseReason.NotEnoughMp;
                    
            //リキャスト待ち
            if (_currentShowAbilityVO.left_msec > 0 && !_currentShowAbilityVO.master.special)
                return NoUseReason.WaitRecast;

            //ゲージ待ち
            if (!_unitInfo.isAtbMax && !_currentShowAbilityVO.master.special)
                return NoUseReason.WaitUnitAtbRecast;


            return NoUseReason.Enable;
        }

		/// <summary>
		/// Judges from the first effect's target kind whether any valid target exists; effects must
		/// be non-empty, since First throws otherwise.
		/// </summary>
		private bool EnableTargetKind()
		{
			if (_currentShowAbilityVO == null)
			{
				if (App.core.currentBattleVO.enemy_unitVOs.Count > 0)
					return true;
				else
					return false;
			}

			var effect = _currentShowAbilityVO.effects.First();
            switch ((ActiveAbilityEffectMasterVO.TargetKinds)effect.target_kind)
			{
				// Enemy-targeting kinds need at least one enemy unit in the battle.
				case ActiveAbilityEffectMasterVO.TargetKinds.EnemyAll:
				case ActiveAbilityEffectMasterVO.TargetKinds.EnemyOne:
                case ActiveAbilityEffectMasterVO.TargetKinds.EnemyRandom:
				case ActiveAbilityEffectMasterVO.TargetKinds.EnemyParty:
					if (App.core.currentBattleVO.enemy_unitVOs.Count > 0)
						return true;
					else
						return false;

				// Dead-ally kinds need at least one active ally with zero or negative HP.
				case ActiveAbilityEffectMasterVO.TargetKinds.AllyDead:
				case ActiveAbilityEffectMasterVO.TargetKinds.AllyPartyDead:
				case ActiveAbilityEffectMasterVO.TargetKinds.AllyAllDead:
					if (App.core.currentBattleVO.active_unitVOs.Any(a => a.real_hp <= 0))
						return true;
					else
						return false;

				// Other ally kinds only need some active ally unit.
				case ActiveAbilityEffectMasterVO.TargetKinds.AllyOne:
				case ActiveAbilityEffectMasterVO.TargetKinds.AllyParty:
				case ActiveAbilityEffectMasterVO.TargetKinds.AllyAll:
				case ActiveAbilityEffectMasterVO.TargetKinds.AllySelf:
					if (App.core.currentBattleVO.active_unitVOs.Count > 0)
						return true;
					else
						return false;

				// Unknown kinds log an error and block the skill.
				default:
					Debug.LogError("存在しないターゲットタイプです。");
					return false;
			}
		}
	}
}
