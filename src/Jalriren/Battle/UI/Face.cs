/*
 * One party member's battle panel, showing HP and MP gauges and numbers, the ATB gauge, buff
 * icons, skill icons and a selection cursor. Initialize clears the slot, binds a
 * PlayerBattleUnitInfo, chooses which action icons to show from the unit's ability count, and
 * reparents the texts, the face and the skill icons under shared areas. Update then polls the unit
 * info every frame. It handles the alive and stun tint, the ATB gauge, cached HP and MP redraws,
 * and hiding the action panel on death. After 4 s with a full ATB gauge it also closes the panel
 * and turns manual command off.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using Jalriren.VO;
using Jalriren.Battle.Unit;
using Jalriren.StaticValue;
using Scenes.ExpeditionMenu.Battle;
using Scenes.Shared;
using Scenes.Shared.Icon;
using Jalriren.Core;

namespace Jalriren.Battle.UI
{
	public class Face : MonoBehaviour
	{
		[SerializeField] private UnitIcon unitIcon;
		[SerializeField] private Transform unitIconBaseGO;
		[SerializeField] private Image hpGauge;
		[SerializeField] private ImageNum hpText;
		[SerializeField] private Image mpGauge;
		[SerializeField] private ImageNum mpText;
		[SerializeField] private GameObject buffIconParentGO;
		[SerializeField] private Image _atbGauge;
		[SerializeField] private GameObject _selectedCursor;
		[SerializeField] private GameObject _specialEffectGO;
		[SerializeField] private GameObject _actionIconGroup;
		[SerializeField] private ActionIcon[] _actionIcons;
		[SerializeField] private GameObject[] _skillIconGOs;
        /// <summary>
        /// These arrays hold only the icons left active by SetActionIcons. Other methods iterate
        /// them instead of the serialized arrays.
        /// </summary>
        ActionIcon[] actionIcons;
        GameObject[] skillIconGOs;
        [SerializeField] private GameObject _skillIconGOParent;
        /// <summary>
        /// With no initializer this is 0. Layouts with four visible skill icons move the parent to
        /// y -12, and all others to y 0.
        /// </summary>
        static int NORMAL_SKILL_ICON_POS;
        static int FOUR_SKILL_ICON_POS = -12;

		[SerializeField] private Transform _batchesHpMpTextArea;
		[SerializeField] private Transform _bachesFaceArea;
		[SerializeField] private Transform _batchesSmallActionIconArea;

		public PlayerBattleUnitInfo unitInfo { get; private set; }

		private BattleBuffFrame _buffFrame;
		
		/// <summary>
		/// These fields hold the last drawn values, so number images are rebuilt only when a value
		/// changes.
		/// </summary>
		private int _cachedRealHp = 0;	
		private int _cachedMaxHp = 0;	
		private int _cachedRealMp = 0;	
		/// <summary>
		/// Seconds of unscaled time that the ATB gauge has stayed full.
		/// </summary>
		private float _timeCount = 0f;

		public void Initialize(PlayerBattleUnitInfo a_unitInfo)
		{
			// Clearing first means a null argument leaves the face blank, with both gauges at
			// zero.
			ClearSlot();

			if(a_unitInfo == null)
				return;

            // This must run before UpdateActionIcon and the reparenting loop, because both use the
            // actionIcons array it builds.
            SetActionIcons(a_unitInfo);
			
            unitInfo = a_unitInfo;
			_buffFrame = new BattleBuffFrame(buffIconParentGO, 3, false);

			unitIcon.Initialize(a_unitInfo.unit_vo, 0, -1,-1,false);
			UpdateHpMpDisplay();
			if (unitInfo.alive)
			{
				unitIcon.SetFaceIconImage(Color.white);
			}
			else
			{
				unitIcon.SetFaceIconImage(UIStaticValues.FROM_ENEMY_DAMAGE_COLOR);
			}

			UpdateActionIcon();

			unitInfo.OnBuffNotify += _buffFrame.BuffNotify;
			
			// With worldPositionStays true, each object keeps its on-screen position after moving
			// under the shared areas.
			hpText.transform.SetParent(_batchesHpMpTextArea,true);
			mpText.transform.SetParent(_batchesHpMpTextArea,true);
			unitIcon.FindDeep("FaceBase").transform.SetParent(_bachesFaceArea,true);

			actionIcons.ForEach(a =>
			                    {
									a.FindDeep("SkillIcon",true).transform.SetParent(_batchesSmallActionIconArea,true);
							return;
							});
		}

		private void UpdateActionIcon()
		{
			if(unitInfo.unit_vo.settedActiveAbilityVOs == null)
				return;

			// Ability positions are 1-based: slot i gets the ability whose position is i + 1, or
			// null if there is none. This requires max_active_ability_count to be no larger than
			// the number of icons that SetActionIcons kept.
			for (int i = 0; i < unitInfo.unit_vo.unitMaster.max_active_ability_count; i++)
			{
				ActiveAbilityVO settedAbility = null;
				settedAbility = unitInfo.unit_vo.settedActiveAbilityVOs.Find (a => a.position == i + 1);

				actionIcons[i].UpdateUnitInfo(unitInfo,settedAbility);
			}
		}
		
		/// <summary>
		/// Unlike Dispose, this also clears the number images and zeroes both gauges.
		/// </summary>
		private void ClearSlot()
		{			
			// オブジェクトを参照しないように
			if (_buffFrame != null)
			{
				_buffFrame.Dispose();
				_buffFrame = null;
			}
			
			hpText.Dispose();
			mpText.Dispose();
			hpGauge.fillAmount = 0;
			mpGauge.fillAmount = 0;
			_cachedRealHp = _cachedMaxHp = _cachedRealMp = 0;
			unitInfo = null;
		}

		public void Dispose()
		{
			// オブジェクトを参照しないように
			if (_buffFrame != null)
			{
				_buffFrame.Dispose();
				_buffFrame = null;
			}
			_cachedRealHp = _cachedMaxHp = _cachedRealMp = 0;
			unitInfo = null;
		}
		
		void Update()
		{
			// 表示オブジェクトが更新されている
			if (unitInfo == null)
				return;

			if (_buffFrame != null)
			{
				// Dead units have their buff icons cleared every frame. Living stunned units get
				// the grayscale face material.
				if(unitInfo.alive)
				{
					_buffFrame.Update();
					
					if (unitInfo.hasStun)
					{
						unitIcon.SetFaceIconMaterial(App.materials.grayScele);
					}
					else
					{
						unitIcon.SetFaceIconMaterial(null);
					}
				}
				else
				{
					_buffFrame.Clear();
				}
			}
			
			if (unitInfo.alive)
			{
				unitIcon.SetFaceIconImage(Color.white);
			}
			else
			{
				unitIcon.SetFaceIconImage(UIStaticValues.FROM_ENEMY_DAMAGE_COLOR);
			}

			// The ATB gauge shows the remaining share; for example, nowATBPercent 0.25 gives a
			// fill of 0.75.
			_atbGauge.fillAmount = 1f - unitInfo.nowATBPercent;

			// A nonzero cached HP with zero current HP means the unit died since the last redraw.
			// This must run before UpdateHpMpDisplay refreshes the cache, so it fires once.
			if(_cachedRealHp != 0 && unitInfo.real_hp == 0)
			{
                App.core.currentBattle.uiManager.HideActionPanel(unitInfo.id);
			}
			
			UpdateHpMpDisplay();
			
			WaitOnChengeManual();
		}

		private void UpdateHpMpDisplay()
		{
			// HP表示のリフレッシュ
			// キャッシュと追加された値が違った時のみ数値更新
			if (unitInfo.real_hp != _cachedRealHp || unitInfo.max_hp != _cachedMaxHp)
			{
				// For example, 300 / 1200 gives a fill of 0.25, which colours the text yellow
				// unless the unit has collapse.
				hpGauge.fillAmount = (float)unitInfo.real_hp / (float)unitInfo.max_hp;
				hpText.CreateNum(unitInfo.real_hp, ImageNum.ALIGNMENT.RIGHT, 0);
				_cachedRealHp = unitInfo.real_hp;
				_cachedMaxHp = unitInfo.max_hp;
			}

			// The colour is re-evaluated on every call, in priority order: zero HP, collapse,
			// below half, then white.
			if (unitInfo.real_hp == 0)
			{
				hpText.SetColor(UIStaticValues.FROM_ENEMY_DAMAGE_COLOR);
			}
			else if (unitInfo.hasCollapse)
			{
				hpText.SetColor(ColorEffect.CollapseColor);
			}
			else if (hpGauge.fillAmount < 0.5f)
			{
				hpText.SetColor(Color.yellow);
			}
			else
			{
				hpText.SetColor(Color.white);
			}


			// Only a change in real MP triggers a redraw, not a change in max MP. For example, 10
			// / 100 = 0.1 is below 0.15 and turns red, and 40 / 100 turns yellow.
			if (unitInfo.real_mp != _cachedRealMp)
			{
				mpGauge.fillAmount = (float)unitInfo.real_mp / (float)unitInfo.max_mp;
				mpText.CreateNum(unitInfo.real_mp, ImageNum.ALIGNMENT.RIGHT, 0);
				if (mpGauge.fillAmount < 0.15f)
				{
					mpText.SetColor(UIStaticValues.FROM_ENEMY_DAMAGE_COLOR);
				}
				else if (mpGauge.fillAmount < 0.5f)
				{
					mpText.SetColor(Color.yellow);
				}
				else
				{
					mpText.SetColor(Color.white);
				}
				_cachedRealMp = unitInfo.real_mp;
			}
		}

		public void OnMaxSpecialPoint()
		{
            if(!unitInfo.alive)
                return;
			var abilities = unitInfo.activeAbilityVOList;

            // The effect shows only when some ability's special code exists in the master
            // dictionary and has not yet been used this battle. The icons switch to special skills
            // either way.
            bool hasSpecialAbility = abilities.Exists(a => MasterVO.Instance.ActiveAbilityMasterDic.ContainsKey(a.master.special_ability_code) && !App.core.currentBattle.usedLimitAbilityCode.Contains(a.master.special_ability_code));

            if (hasSpecialAbility)
            {
                _specialEffectGO.SetActive(true);
            }

			actionIcons.ForEach(a => a.ChangeToSpecialSkill());
		}

		public void OnUseSpecialSkill()
		{
			_specialEffectGO.SetActive(false);
			actionIcons.ForEach(a => a.ReturnToNormalSkill());
		}

		public void RefreshActionButtons()
		{
			actionIcons.ForEach(a => a.Refresh());
		}

		public void OnClickFaceIcon()
		{
			SoundManager.Instance.PlaySE(BattleSEAsset.Instance.skillSelect);

            var cursorManager = App.core.currentBattle.uiManager.panelManager.targetCursorManager;

           	// If this unit already has a solo target cursor, the click is treated as a click on
           	// that cursor.
           	if(cursorManager.createdSoloCursorDic != null && cursorManager.createdSoloCursorDic.Count(a => a.Key.unitVOBase.id == unitInfo.id) > 0)
			{
				//見つかったらtrue,見つからなかった場合はnull
				var targetUnit = cursorManager.createdSoloCursorDic.FirstOrDefault(a => a.Key.unitVOBase.id == unitInfo.id).Key;

				//カーソル位置の上で押されたとき
				cursorManager.OnClickCursor(targetUnit,true);
			}
			else
			{
                cursorManager.Hide();

				// An open panel closes, and a closed panel opens only for a living unit. The
				// manual flag then takes the cursor's state as read after the panel call.
				if(_selectedCursor.activeSelf)
				{
                    App.core.currentBattle.uiManager.HideActionPanel(unitInfo.id);
				}
				else if(unitInfo.alive)
				{
                    App.core.currentBattle.uiManager.ShowActionPanel(unitInfo.id,true);
				}
                App.core.currentBattle.SetManualCmd(unitInfo.battle_index, _selectedCursor.activeSelf);
			}

			// Any click restarts the full-ATB idle timer.
			_timeCount = 0f;
		}

		private void WaitOnChengeManual()
		{
			if(unitInfo.nowATBPercent >= 1f)
			{
				// Unscaled time keeps the timer running even when the game's time scale is slowed
				// or zero.
				_timeCount += Time.unscaledDeltaTime;
			}
			else
			{
				_timeCount = 0f;
			}

			// After more than 4 s with a full gauge, the panel is closed. Manual command is turned
			// off only while the battle server has not finished.
			if(_timeCount > 4f)
			{
                App.core.currentBattle.uiManager.HideActionPanel(unitInfo.id);
                if (!App.core.currentBattle.IsBattleServerFinished)
                {
                    App.core.currentBattle.SetManualCmd(unitInfo.battle_index, false);
                }
				_timeCount = 0f;
			}
		}

		public void UpdateSelected(bool selected)
		{
			// Offsets below are applied relatively, by ±20. This early return keeps repeated calls
			// with the same value from stacking them.
			if (_selectedCursor.activeSelf == selected)
				return;

			_selectedCursor.SetActive(selected);
			_actionIconGroup.SetActive(!selected);
			
			var posY = selected ? -92f : -112f;
			transform.GetRectTransform().anchoredPosition = new Vector2 (transform.GetRectTransform().anchoredPosition.x,posY);
			hpText.transform.GetRectTransform().anchoredPosition += selected ? Vector2.up * 20f : Vector2.down * 20f;
			mpText.transform.GetRectTransform().anchoredPosition += selected ? Vector2.up * 20f : Vector2.down * 20f;
			unitIconBaseGO.GetRectTransform().anchoredPosition += selected ? Vector2.up * 20f : Vector2.down * 20f;


			skillIconGOs.ForEach(a => 
			                     {
				// Only skill icons that have a texture are hidden while the unit is selected.
				if(a.GetComponent<RawImage>().texture != null)
				{
					a.gameObject.SetActive(!selected);
				}
							
							} );

		}

        void SetActionIcons(PlayerBattleUnitInfo a_unitInfo)
        {
			int activeAbilityCount = a_unitInfo.unit_vo.unitMaster.max_active_ability_count;

            for (int i = 0; i < _actionIcons.Length && i < _skillIconGOs.Length; i++)
            {
				// Visible icons are the last activeAbilityCount entries. For example, with 4 icons
				// and a count of 3, indices 1 to 3 are shown and index 0 is hidden.
				if(activeAbilityCount >= _actionIcons.Length - i)
				{
                    _actionIcons[i].gameObject.SetActive(true);
                    _skillIconGOs[i].gameObject.SetActive(true);
				}
				else
				{
                    _actionIcons[i].gameObject.SetActive(false);
                    _skillIconGOs[i].gameObject.SetActive(false);
				}
            }

            actionIcons = _actionIcons.Where(a => a.gameObject.activeSelf).ToArray();
			skillIconGOs = _skillIconGOs.Where(a => a.gameObject.activeSelf).ToArray();

            _skillIconGOParent.GetRectTransform().anchoredPosition = new Vector2(0f, skillIconGOs.Length == 4 ? FOUR_SKILL_ICON_POS : NORMAL_SKILL_ICON_POS);
        }
	}
}
