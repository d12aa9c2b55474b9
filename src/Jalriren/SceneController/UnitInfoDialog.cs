/*
 * Shows a unit's details in a popup, built either from master data alone or from a unit the player
 * owns. Each Initialize overload stores its source, fills the header widgets, and calls
 * UpdateUnitInfo, which takes the master path when _unitMaster is set and the owned path
 * otherwise. For master data, the switch button flips between obtained-time values and maximum
 * values and recomputes the stats. The skill tab builds its list only once, on the first toggle.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniLinq;
using Jalriren.Sound;
using Jalriren.Core;
using Jalriren.VO;
	
namespace Jalriren.SceneController {
	/// <summary>
	/// ユニット情報ポップアップ。
	/// </summary>
	public class UnitInfoDialog : DialogBase {
		[SerializeField] Scenes.Shared.UnitInfo _unitInfo;
		[SerializeField] Text _levelText;
		[SerializeField] Scenes.Shared.Icon.SimpleUnitIcon _faceIcon;
		[SerializeField] Scenes.Shared.ImageNum _cost;
		[SerializeField] Scenes.Shared.StatusDisplay _statusDisplay;
		[SerializeField] Scenes.Shared.AttrRegistDisplay _attrRegistDisplay;
		[SerializeField] Scenes.Unit.Enhancement.SoulRank _soulRank;
		[SerializeField] Scenes.Shared.Icon.LoveIcon _loveIcon;

		[Header("-----Null Ok-----")]
		[SerializeField] GameObject _changeButtonGO;
		[SerializeField] Text _changeButtonText;
		[SerializeField] Scenes.Gacha.GachaSkillsDetailInfo _skillInfo;
		
		
		Jalriren.VO.UnitMasterVO _unitMaster;
		Jalriren.VO.UnitVO _unitVO;
		
		/// <summary>
		/// When set, a master-data popup gives the skill tab a null list instead of the unit's
		/// initial active abilities.
		/// </summary>
		bool _notLearnInitSkill;
		/// <summary>
		/// When true, master data shows the largest level, rank and enhancement; when false, it
		/// shows level 1, rank 1 and the first enhancement entry.
		/// </summary>
		bool _showMax;

		bool _noEquip;
		
		/// <summary>
		/// Set on the first OnToggleActive so the skill list is built only once for this dialog.
		/// </summary>
		bool _skillInited;
		
		/// <summary>
		/// マスターを表示
		/// </summary>
		/// <param name="unitMaster">Unit master.</param>
		public void Initialize(Jalriren.VO.UnitMasterVO unitMaster, bool notLearnInitSkill = false, System.Action onCloseCallback = null) {
			_notLearnInitSkill = notLearnInitSkill;
			// Reset so that each master-data Initialize starts at the obtained-time values.
			_showMax = false;
			onBeforeClose = onCloseCallback;
			_unitMaster = unitMaster;
			// The max/min switch only applies to master data, so it is shown here and hidden in
			// the owned-unit overload.
			if (_changeButtonGO != null) {
				_changeButtonGO.SetActive(true);
			}
			_unitInfo.Set(unitMaster);
			_faceIcon.Set(unitMaster.code);
			UpdateUnitInfo();
		}

		/// <summary>
		/// 所持しているユニットを表示
		/// </summary>
		/// <param name="unitVO">Unit VO</param>
		public void Initialize(Jalriren.VO.UnitVO unitVO, bool noEquip = false) {
			_unitVO = unitVO;
			_noEquip = noEquip;
			if (_changeButtonGO != null) {
				_changeButtonGO.SetActive(false);
			}

			_unitInfo.Set(unitVO);
			_faceIcon.Set(unitVO.unitMaster.code);
			UpdateUnitInfo();
		}

		public void OnToggleActive(bool isUnit) {
			_unitInfo.gameObject.SetActive(isUnit);
			_skillInfo.gameObject.SetActive(!isUnit);
			SoundManager.Instance.PlaySharedSE(SharedSEContainer.KIND.SELECT);
			// Master data uses the initial active ability codes unless _notLearnInitSkill is set;
			// an owned unit uses the master codes of its set active abilities.
			if(!_skillInited) {
				List<int> skillList = null;
				if (_unitMaster != null) {
					if(!_notLearnInitSkill) {
						skillList = _unitMaster.initial_active_ability_codes;
					}
				}else {
					skillList = _unitVO.settedActiveAbilityVOs.Select(a=>a.master.code).ToList();
				}
				_skillInfo.Set(skillList);
				_skillInited = true;
			}
		}


		void UpdateUnitInfo() {
			if (_unitMaster != null) {
				UpdateUnitMasterInfo();
			} else {
				UpdateHaveUnitInfo();
			}
		}

		void UpdateHaveUnitInfo() {
			_cost.CreateNum(_unitVO.cost, Scenes.Shared.ImageNum.ALIGNMENT.LEFT, 0);
			_loveIcon.SetIcon(_unitVO.grade);
			_levelText.text = "Lv." + _unitVO.job_level;
			// The level text is white below the unit's max level and switches to a fixed highlight
			// color once job_level equals max_level.
			_levelText.color = (_unitVO.job_level != _unitVO.max_level) ? Color.white : new Color(252f / 255f, 225f / 255f, 78f / 255f);
			
			_soulRank.SetData(_unitVO.enhancement_code);
			
			// Both status widgets show the same status, with equipment left out when _noEquip is
			// set.
			_statusDisplay.SetData(_unitVO.GetStatusVO(_noEquip));
			_attrRegistDisplay.SetData(_unitVO.GetStatusVO(_noEquip));
		}

		public void OnClickSwitchMaxMinButton () {
			_showMax = !_showMax;
			UpdateUnitInfo();
			// The label names the mode the next click switches to, so after switching to max it
			// reads ▶入手時.
			_changeButtonText.text = _showMax ? "▶入手時" : "▶最大";
		}

		void UpdateUnitMasterInfo() {
			// The maximum level and rank are the largest keys in the level and grade master
			// tables; the minimum for each is 1.
			int level = _showMax ? VO.MasterVO.Instance.UnitLevelMasterDic.Keys.Max() : 1;
			int rank = _showMax ? VO.MasterVO.Instance.UnitGradeMasterDic.Keys.Max() : 1;
			int enhancementCode;
			// Enhancement masters for this unit are taken in stored order, the last for max and
			// the first for min. At least one entry must exist, because First and Last throw on an
			// empty sequence.
			if (_showMax) {
				EnhancementMasterVO masterVO = Jalriren.VO.MasterVO.Instance.enhancement_masters.Where(a => a.unit_code == _unitMaster.code).Last();
				enhancementCode = masterVO.code;
			}else {
				EnhancementMasterVO masterVO = Jalriren.VO.MasterVO.Instance.enhancement_masters.Where(a => a.unit_code == _unitMaster.code).First();
				enhancementCode = masterVO.code;
			}

			_cost.CreateNum(VO.UnitVO.CalcCost( _unitMaster.code, rank), Scenes.Shared.ImageNum.ALIGNMENT.LEFT, 0);
			_loveIcon.SetIcon(rank);
			_levelText.text = "Lv." + level;
			_soulRank.SetData(enhancementCode);

			//パラメータ設定
			VO.StatusVO statusVO = new VO.StatusVO();
			statusVO.Sum(VO.MasterVO.Instance.UnitAttributeMasterDic[_unitMaster.unit_attribute_code]);
			statusVO.Sum(MasterVO.Instance.UnitLevelAttributeMasterDic[_unitMaster.unit_level_attribute_group_code][level]);
			statusVO.Sum(MasterVO.Instance.UnitGradeAttributeMasterDic[_unitMaster.unit_grade_attribute_group_code][rank]);
			int enhanceLevel = EnhancementMasterVO.GetEnhanceLevel(enhancementCode);
			statusVO.Sum(MasterVO.Instance.EnhancementAttributeMasterDic[_unitMaster.enhancement_attribute_group_code][enhanceLevel]);
			_statusDisplay.SetData(statusVO);
			_attrRegistDisplay.SetData(statusVO);
		}
	}
}
