/*
 * Shows one party slot: the unit on its chip, a gauge or badge picked by the current filter, and a
 * combined cost and power for a battle unit paired with a support unit. SetMetaData must run
 * first, because it stores the state callback that SetState calls. The SetData overloads then fill
 * or clear the chip, set the gauges and end in SetState, which ends in ChangeFilter. Slots can
 * reference each other through the _battleUnit and _supportUnit fields, so cost and power are read
 * from the paired slot's chip.
 */
using System;
using System.Linq;

using UnityEngine;
using UnityEngine.UI;

using Jalriren.Core;
using Jalriren.VO;
using Jalriren.UI;
using Jalriren.SceneController;
using Scenes.Shared.Icon;
using Scenes.Matching;

namespace Scenes.Shared.UnitList
{
	public class PartyEditUnitInfo : MonoBehaviour
	{
		[SerializeField]
		private PartyEditChipParent _charChipParent;
		[SerializeField]
		private GameObject _charChipParentGO;

		[SerializeField]
		private GameObject _limitIconGO;
		[SerializeField]
		private GameObject _unitHpMpParent;

		[SerializeField]
		private Image _unitHpGaugeImage;

		[SerializeField]
		private Image _unitMpGaugeImage;
		[SerializeField]
		private GameObject _unitCostParent;
		[SerializeField]
		private ImageNum _unitCostNum;

		[SerializeField]
		private GameObject _unitExpParent;

		[SerializeField]
		private Text _unitLevelNumText;

		[SerializeField]
		private Image _unitExpGaugeImage;

		[SerializeField]
		private SimpleUnitIcon _unitSupportIcon;

		[SerializeField]
		private ForceIcon _forceIcon;

		[SerializeField]
		private GameObject _addBalloonGO;

		[SerializeField]
		private Text _addBalloonText;

		[SerializeField]
		private RawImage _addBalloonIcon;

		[SerializeField]
		private GameObject _plusIconGO;

		[SerializeField]
		private GameObject _circleFlashEffectGO;

		[SerializeField]
		private GameObject _unitSpecialIconGO;

		[SerializeField]
		private GameObject _weaponSpecialIconGO;

        [SerializeField]
        private UnderChipRankBase _underChipRankBase;

        [Header("-----Null OK-----")]
		[SerializeField]
		private PartyEditUnitInfo _battleUnit;
		[SerializeField]
		private PartyEditUnitInfo _supportUnit;

		/// <summary>
		/// Given the chip's party index and unit index, returns a state code. SetState shows the
		/// add balloon for 1, and the plus icon and flash effect for 2.
		/// </summary>
		private Func<int, int, int> _checkState;
		/// <summary>
		/// Defaults to true, but each SetData call ends in SetState(false), so IsAbleSet passes
		/// every unit until SetState(true) is called again.
		/// </summary>
		private bool _isEditBattleParty = true;
		private bool _isSpecial;
        /// <summary>
        /// Cached from isHaveLimit in SetData and not reset when the chip is cleared;
        /// ChangeFilterBase hides the limit icon for an empty slot anyway.
        /// </summary>
        private bool isDispLimitIcon = false;

		//互換性維持のために差し込んだ奇怪なプロパティ達
		private UnitVO unitVO { get { return _charChipParent.unitVO; } }
		public bool isNull { get { return (unitVO == null) ? true : false; } }
		public UnitMasterVO unitMaster { get { return unitVO == null ? null : unitVO.unitMaster; } }
		public int unitId { get { return unitVO == null ? default(int) : unitVO.id; } }
		/// <summary>
		/// An empty slot reports "0" here and in unitKind, and 0 in the numeric properties, so
		/// callers can read them without a null check.
		/// </summary>
		public string unitCode { get { return unitVO == null ? "0" : unitVO.unit_code; } }
		public int unitRarity { get { return unitVO == null ? default(int) : unitVO.rarity; } }

		public int unitIndex { get { return _charChipParent.unitIndex; } }

		public int unitPower { get { return unitVO == null ? default(int) : unitVO.power; } }
		public int unitSupportPower(int agility, int double_ratio) { return unitVO == null ? default(int) : unitVO.supportPower(agility, double_ratio); }
		public int unitCost { get { return unitVO == null ? default(int) : unitVO.cost; } }
		public string unitKind { get { return unitVO == null ? "0" : unitVO.kind; } }
		public bool isSpecial { get { return unitVO != null && _isSpecial && unitVO.unitMaster.isHaveDropBonus; } }
		public bool isEquipSpecialWeapon { get { return unitVO != null && _isSpecial && unitVO.is_equip_special_weapon; } }

		public bool isHaveLimit {
			get {
				// True when at least one set active ability has a nonzero special ability code.
				return unitVO != null && unitVO.settedActiveAbilityVOs.FindAll(a => (a.master.special_ability_code != 0)).Count != 0;
			}
		}

		public int hp {
			// -1 is a sentinel meaning "use the unit's full status value", so an untouched slot
			// shows full gauges. A tower unit stores its current value here instead.
			get { return _hp != -1 ? _hp : unitVO.statusVO.hp; }
			set { _hp = value; }
		}
		private int _hp = -1;
		public int mp {
			get { return _mp != -1 ? _mp : unitVO.statusVO.mp; }
			set { _mp = value; }
		}
		private int _mp = -1;

		public void SetMetaData(Action onClick, Action<int, int, int, int> swapCallback, Func<int, int, int> checkState, 
			int partyIndex, int unitIndex, bool isSpecial)
		{
			_checkState = checkState;
			_charChipParent.SetEventAndIndex(onClick, swapCallback, partyIndex, unitIndex);
			_isSpecial = isSpecial;
		}

		public void SetData(UnitVO a_unitVO, bool isHavetowerVO = false, bool isSupportParty = false)
		{
			// An empty slot has unitId 0, so placing the unit that is already shown clears the
			// slot instead of setting it again.
			if (a_unitVO == null || unitId == a_unitVO.id)
			{
				_charChipParent.ClearChip();
				ChangeFilter();
                _underChipRankBase.SetEmpty();
			}
			else
			{
                if (!IsAbleSet(a_unitVO.unitMaster.code) && !isSupportParty)
                {
                    ShortMessage.Show("このユニットはこの位置には配置出来ません");
                }
				_charChipParent.Initialize(a_unitVO);

				// Outside tower mode, the values are reset to -1 so that values left from an
				// earlier tower unit are not shown.
				if (!isHavetowerVO)
				{
					hp = -1;
					mp = -1;
				}

				isDispLimitIcon = isHaveLimit;
                _unitLevelNumText.text = "Lv" + a_unitVO.job_level;
				// The fill is the exp within the current job level divided by that level's
				// required exp; for example, 150 of 600 gives 0.25.
				_unitExpGaugeImage.fillAmount = (float) a_unitVO.exp / MasterVO.Instance.UnitLevelMasterDic [a_unitVO.job_level].required_exp;
                // With hp and mp at -1, the gauges read the status values and fill to 1. A tower
                // unit at 300 of 600 hp gives 0.5.
                _unitHpGaugeImage.fillAmount = (float)hp / (float)a_unitVO.statusVO.hp;
                _unitMpGaugeImage.fillAmount = (float)mp / (float)a_unitVO.statusVO.mp;

                _forceIcon.SetIcon(a_unitVO.unitMaster.group);
                _underChipRankBase.Set(a_unitVO);

                ChangeFilter();
			}

			SetState(false);
		}
		public void SetData()
		{
			SetData((UnitVO)null);
		}

		public void SetData(TowerUnitVO towerUnitVO, bool isSupport = false)
		{
			// These must be stored before the delegated call, which passes isHavetowerVO true so
			// they are kept rather than reset.
			hp = towerUnitVO.hp;
			mp = towerUnitVO.mp;
			SetData(towerUnitVO.unitVO, true, isSupport);
		}

        public void SetState(bool isEditBattleParty)
        {
            _isEditBattleParty = isEditBattleParty;

			// Read from the chip again here so the field matches the component that the show and
			// hide calls below act on.
			_charChipParentGO = _charChipParent.gameObject;
			int state = _checkState(_charChipParent.partyIndex, _charChipParent.unitIndex);

            // An empty balloon text hides the balloon, the rank base and the chip itself; state 1
            // and 2 are only applied when a kind text was set through SetAddBalloonData.
            if (_addBalloonText.text == string.Empty)
            {
                 _addBalloonGO.SetActive(false);
                _underChipRankBase.gameObject.SetActive(false);
                _charChipParentGO.SetActive(false);
            }
            else
            {
                 _underChipRankBase.gameObject.SetActive(true);
                _charChipParentGO.SetActive(true);

			    _addBalloonGO.SetActive(state == 1);
			    _plusIconGO.SetActive(state == 2);
			    _circleFlashEffectGO.SetActive(state == 2);
            }

            ChangeFilter();
        }

		public void ChangeFilter()
		{
			ChangeFilterBase((int)PartyEditScreen.currentFilterType);
		}

		public void RaidChangeFilter()
		{
			ChangeFilterBase((int)RaidLobbyScreen.currentFilterType);
		}

		/// <summary>
		/// filterType selects one info block: 0 shows cost and the support icon, 1 exp, 2 the force
		/// icon, and 3 HP and MP. An empty slot is forced to -1, which hides all of them and the
		/// special icons.
		/// </summary>
		private void ChangeFilterBase(int filterType)
		{
			if (unitVO == null)
			{
				filterType = -1;
			}

			_unitSpecialIconGO.SetActive(filterType != -1 && isSpecial && _isEditBattleParty);
			_weaponSpecialIconGO.SetActive(filterType != -1 && isEquipSpecialWeapon && _isEditBattleParty);
			_limitIconGO.SetActive(filterType != -1 && isDispLimitIcon && _isEditBattleParty);

			_unitCostParent.SetActive(filterType == 0);
			_unitSupportIcon.gameObject.SetActive(filterType == 0);

			_unitExpParent.SetActive(filterType == 1);

			_unitHpMpParent.SetActive(filterType == 3);

			_forceIcon.gameObject.SetActive(filterType == 2);

			Color costNumColor;
			int allUnitCost = unitCost;
			ColorUtility.TryParseHtmlString("#FFE162FF", out costNumColor);
			// A slot with its own support partner adds that partner's cost scaled by the per-mille
			// ratio. With a ratio of 500, a support cost of 15 adds floor(7.5) = 7 to this unit's
			// own 20, giving 27.
			if ((_supportUnit != null) && (!_supportUnit.isNull))
			{
				// 支援ユニットがセットされていたら合計値に足す
				allUnitCost += (int)(Math.Floor((_supportUnit.unitCost * (MasterVO.Instance.application_config.support_unit_cost_ratio / 1000d))));
				_unitSupportIcon.Set(_supportUnit.unitCode);
			}
			else if ((_battleUnit != null) && (!_battleUnit.isNull))
			{
				// 支援ユニットに同キャラの場合を考慮
				allUnitCost = (int)(Math.Floor((unitCost * (MasterVO.Instance.application_config.support_unit_cost_ratio / 1000d))));
				_unitSupportIcon.Set(_battleUnit.unitCode);
			}
			else
			{
				_unitSupportIcon.gameObject.SetActive(false);
				// Without a pair, the cost is shown in a second color and the support icon is
				// hidden again after filter 0 showed it.
				ColorUtility.TryParseHtmlString("#FFFFFFFF", out costNumColor);
			}
			_unitCostNum.CreateNum(allUnitCost, ImageNum.ALIGNMENT.RIGHT);
			_unitCostNum.SetColor(costNumColor);
		}

		public Texture2D GetGroupIconTexture(int unitGroup)
		{
			var uiAssets = App.uiAssets;
			// Groups 1 to 4 map to icons; any other value returns null.
			switch (unitGroup)
			{
				case 1:
					return uiAssets.samaelIcon;
				case 2:
					return uiAssets.beelzebubIcon;
				case 3:
					return uiAssets.azazelIcon;
				case 4:
					return uiAssets.saturnaelIcon;
			}
			return null;
		}

		public Texture2D GetKindIconTexture(string unitKind)
		{
			var uiAssets = App.uiAssets;
			// Uses the same kind codes as GetKindText, and returns null for an unlisted kind.
			switch (unitKind)
			{
				case "01":
					return uiAssets.shieldIcon;
				case "02":
					return uiAssets.swordIcon;
				case "03":
					return uiAssets.spearIcon;
				case "11":
					return uiAssets.twinSwordIcon;
				case "12":
					return uiAssets.fistIcon;
				case "13":
					return uiAssets.bowIcon;
				case "21":
					return uiAssets.malletIcon;
				case "22":
					return uiAssets.largeSwordIcon;
				case "23":
					return uiAssets.sickleIcon;
				case "31":
					return uiAssets.mageIcon;
				case "32":
					return uiAssets.gemIcon;
				case "41":
					return uiAssets.caneIcon;
				case "42":
					return uiAssets.spilitIcon;
			}
			return null;
		}

		public string GetKindText(string unitKind)
		{
			switch (unitKind)
			{
				case "01":
					return "盾";
				case "02":
					return "剣";
				case "03":
					return "槍";
				case "11":
					return "双剣";
				case "12":
					return "拳";
				case "13":
					return "弓銃";
				case "21":
					return "大槌";
				case "22":
					return "大剣";
				case "23":
					return "大鎌";
				case "31":
					return "魔導書";
				case "32":
					return "宝珠";
				case "41":
					return "魔杖";
				case "42":
					return "精霊";
			}
			return null;
		}

		public bool IsAbleSet(string unitCode)
		{
            // Outside battle party editing, every unit fits every slot.
            if (!_isEditBattleParty)
            {
                return true;
            }

            var unitMaster = MasterVO.Instance.UnitMasterDic[unitCode];
            // Slot 0 maps to position 1, slots 1 and 2 to position 2, and any other index to 3.
            // The window's SetTargetIndex uses the same mapping.
            var position = (UnitMasterVO.POSITION_TYPE)(unitIndex == 0 ? 1 : (unitIndex == 1 || unitIndex == 2 ? 2 : 3));
            return unitMaster.ableToSetPosList.Contains(position);
		}

		public void SetAddBalloonData(string unitKind)
		{
			_addBalloonText.text = GetKindText(unitKind);
			_addBalloonIcon.texture = GetKindIconTexture(unitKind);
		}

		/**
		 * セットしているユニットキャラの総合力を合算したものを返す
		 */
		public int SumUnitPower()
		{
			// This slot is a battle unit when it has a support reference. The support's
			// contribution is computed from the battle unit's agility and double ratio, and it is
			// 0 when the support slot is empty.
			if(_supportUnit != null && unitVO != null)
			{
				// セットされているユニットが支援キャラ
				return unitPower + _supportUnit.unitSupportPower(unitVO.statusVO.agility, unitVO.statusVO.double_ratio);
			}
			else if(_battleUnit != null && _battleUnit.unitVO != null)
			{
				// セットされているユニットが戦闘キャラ
				return _battleUnit.unitPower + unitSupportPower(_battleUnit.unitVO.statusVO.agility, _battleUnit.unitVO.statusVO.double_ratio);
			}
			else
			{
				return unitPower;
			}
		}
	}

}
