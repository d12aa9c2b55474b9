/*
 * Shows one weapon's details, level and exp in a panel that also serves an upgrade flow and a
 * unit-stat view. A host calls Initialize with callbacks, then calls either Set for plain viewing
 * or SetAsProduce with the exp that chosen materials would add. The action buttons only forward
 * the held WeaponVO to those callbacks. SetAsProduce previews the result by running the added exp
 * through the weapon's level table, tinting any level-up, stat gain and new exp. The handlers and
 * update methods read _newWeaponVO, so Set or SetAsProduce must run before them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Scenes.Shared.Icon;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Util;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared {
	public class WeaponInfoModule : MonoBehaviour {
		/// <summary>
		/// OnClickSwitchMode flips only between WEAPON and UNIT; nothing else in the base class
		/// reads _mode.
		/// </summary>
		protected enum MODE {
			WEAPON = 1,
			UNIT = 2,
			WEAPON_POWER_UP = 3
		}
		
		[SerializeField] GameObject _weaponGO;
		[SerializeField] DetailWeaponInfo _info;
		[SerializeField] GameObject _produceEffectGO;
		[SerializeField] Text _expText;
		[SerializeField] Image _expGauge;
		[SerializeField] Text _levelText;
		[SerializeField] Image _bookMarkImage;
		[SerializeField] GameObject _unitGO;
		[SerializeField] UnitIcon _unitIcon;
		[SerializeField] Text _unitName;
		[SerializeField] ImageNum _powImage;
		[SerializeField] protected StatusDisplay _statusDisplay;
		[SerializeField] protected DiffStatusDisplay _statusDiffDisplay;
		[SerializeField] protected AttrRegistDisplay _attrRegistDisplay;
		[SerializeField] protected DiffAttrRegistDisplay _attrRegistDiffDisplay;
		[SerializeField] protected GameObject _switchButtonGO;
		[SerializeField] Text _switchButtonText;
		[SerializeField] Button _toProduceButton;
		[SerializeField] Button _produceButton;
		[SerializeField] Button _autoSelectButtton;
		[SerializeField] GameObject _specialWeaponIcon;

		protected MODE _mode = MODE.WEAPON;
		protected WeaponVO _newWeaponVO;
		Action<WeaponVO> _onClickToProduceButton;
		Action<WeaponVO> _onClickProduceButton;
		Action<WeaponVO> _onClickAutoSelectButton;
		Action _onUpdate;
		/// <summary>
		/// A default-constructed StatusVO used as the baseline for diffs; it is created lazily by
		/// zeroStatus.
		/// </summary>
		StatusVO _zeroStatus;

		public void Initialize(Action<WeaponVO> onClickToProduceButton, Action<WeaponVO> onClickProduceButton, Action<WeaponVO> onClickAutoSelectButton,
				Action onUpdate) {
			_onClickToProduceButton = onClickToProduceButton;
			_onClickProduceButton = onClickProduceButton;
			_onClickAutoSelectButton = onClickAutoSelectButton;
			_onUpdate = onUpdate;
		}

		/// <summary>
		/// Puts the panel in viewing mode, showing only the to-produce button and the mode switch.
		/// The to-produce button stays visible but is non-interactable for a max-level weapon or
		/// for one whose master is produce-only.
		/// </summary>
		public virtual void Set(WeaponVO newWeaponVO) {
			_newWeaponVO = newWeaponVO;
			_toProduceButton.interactable = !newWeaponVO.isMaxLevel && !newWeaponVO.master.isOnlyProduceItem;
			_toProduceButton.gameObject.SetActive(true);
			_produceButton.gameObject.SetActive(false);
			_autoSelectButtton.gameObject.SetActive(false);
			_switchButtonGO.SetActive(true);
		}
		
		/// <summary>
		/// Sets up the upgrade preview, where addExp is the total material exp. Produce is enabled
		/// only when addExp &gt; 0. Auto-select is disabled when the base weapon alone, checked
		/// with zero added exp, is already at max level.
		/// </summary>
		public virtual void SetAsProduce(WeaponVO newWeaponVO, int addExp) {
			_newWeaponVO = newWeaponVO;
			UpdateWeaponUI(addExp);
			_toProduceButton.gameObject.SetActive(false);
			_produceButton.interactable = addExp > 0;
			_produceButton.gameObject.SetActive(true);
			_autoSelectButtton.gameObject.SetActive(true);
			_autoSelectButtton.interactable = !IsLevelMaxAfterProduce(0);
			_switchButtonGO.SetActive(false);
		}

		/// <summary>
		/// Max level is the largest key in the level table for the weapon's rarity, and index 0 of
		/// GetLevelAndFractionExpHash is the level reached after adding addExp. For example, with
		/// keys 1 to 50 and an addExp that lands on level 50 or beyond, this returns true.
		/// </summary>
		public bool IsLevelMaxAfterProduce(int addExp) {
			int maxLevel = MasterVO.Instance.WeaponLevelMasterDic[_newWeaponVO.master.rarity].Keys.Max();
			int levelAfterAddExp = _newWeaponVO.GetLevelAndFractionExpHash(addExp)[0];
			return levelAfterAddExp >= maxLevel;
		}

		protected void UpdateWeaponUI(int addExp = 0) {
			// Weapon view: relabels the switch button and hides the unit panel before drawing the
			// weapon parts.
			_switchButtonText.text = "ユニット";
			_weaponGO.SetActive(true);
			_unitGO.SetActive(false);
			SetDetailInfo(addExp);
			UpdateLevelAndExp(addExp);
			UpdateFavoriteIcon();
			UpdateSpecialIcon();
		}

		/// <summary>
		/// Stat diffs go to the detail view only when the added exp crosses at least one level. In
		/// that case the attribute rows for the current level and the resulting level, taken from
		/// the weapon's attribute group, are diffed. Zero exp, or exp that stays within the current
		/// level, shows plain stats.
		/// </summary>
		protected void SetDetailInfo(int addExp) {
			if (addExp == 0) {
				_info.Set(_newWeaponVO.master, false, null, _newWeaponVO.level);
			}
			else {
				List<int> levelAndFractionExp = _newWeaponVO.GetLevelAndFractionExpHash(addExp);
				if (levelAndFractionExp[0] > _newWeaponVO.level) {
					WeaponAttributeMasterVO addedVo = MasterVO.Instance.WeaponAttributeMasterDic[_newWeaponVO.master.weapon_attribute_group_code][levelAndFractionExp[0]];
					WeaponAttributeMasterVO originalVo = MasterVO.Instance.WeaponAttributeMasterDic[_newWeaponVO.master.weapon_attribute_group_code][_newWeaponVO.level];
					StatusVO diffStatus = StatusVO.GetDiffStatusVO(originalVo, addedVo);
					_info.Set(_newWeaponVO.master, false, diffStatus, _newWeaponVO.level);
				}
				else {
					_info.Set(_newWeaponVO.master, false, null, _newWeaponVO.level);
				}
			}
		}

		/// <summary>
		/// Index 0 is the resulting level and index 1 is the exp left inside that level. The level
		/// is tinted when it rises, and the exp is tinted whenever any exp is added.
		/// </summary>
		protected void UpdateLevelAndExp(int addExp) {
			List<int> levelAndFractionExp = _newWeaponVO.GetLevelAndFractionExpHash(addExp);
			bool hasAdditionExp = addExp > 0;
			bool hasLevelUp = levelAndFractionExp[0] > _newWeaponVO.level;

			if (hasLevelUp) {
				_levelText.text = "Lv.<color=#fce14e>" + levelAndFractionExp[0] + "</color>/" + MasterVO.Instance.WeaponLevelMasterDic[_newWeaponVO.master.rarity].Keys.Max();
			}
			else {
				_levelText.text = "Lv." + levelAndFractionExp[0] + "/" + MasterVO.Instance.WeaponLevelMasterDic[_newWeaponVO.master.rarity].Keys.Max();
			}
			
			// If there is no row for the next level, the resulting level is the top one, so the
			// gauge is filled and the exp text becomes Max!.
			if (!MasterVO.Instance.WeaponLevelMasterDic[_newWeaponVO.master.rarity].ContainsKey(levelAndFractionExp[0] + 1)) {
				_expGauge.fillAmount = 1;
				_expText.text = "Max!";
			}
			else {
				// Fill is the leftover exp divided by the current level's required_quantity; for
				// example, 30 of 120 gives 0.25.
				_expGauge.fillAmount = (float)levelAndFractionExp[1] / MasterVO.Instance.WeaponLevelMasterDic[_newWeaponVO.master.rarity][levelAndFractionExp[0]].required_quantity;
				if (hasAdditionExp) {
					_expText.text = "Exp.<color=#fce14e>" + levelAndFractionExp[1] + "</color>/" + MasterVO.Instance.WeaponLevelMasterDic[_newWeaponVO.master.rarity][levelAndFractionExp[0]].required_quantity;
				}
				else {
					_expText.text = "Exp." + levelAndFractionExp[1] + "/" + MasterVO.Instance.WeaponLevelMasterDic[_newWeaponVO.master.rarity][levelAndFractionExp[0]].required_quantity;
				}
			}
		}

		/// <summary>
		/// Creates the baseline once; later reads return the same instance.
		/// </summary>
		protected StatusVO zeroStatus {
			get { return _zeroStatus = _zeroStatus ?? new StatusVO(); }
		}

		/// <summary>
		/// Unit view: shows the unit's own status with all diff text hidden. The weapon's stats are
		/// then added as diffs only when the unit can equip the weapon and does not already hold
		/// it.
		/// </summary>
		protected void UpdateAfterEquipUnitStatusUI(UnitVO unitVO) {
			_switchButtonText.text = "装備";
			_unitGO.SetActive(true);
			_weaponGO.SetActive(false);
			_unitName.text = unitVO.unitMaster.name;
			_unitIcon.Initialize(unitVO, 2);
			_powImage.CreateNum(unitVO.power, ImageNum.ALIGNMENT.RIGHT);
			_statusDisplay.SetData(unitVO.statusVO);
			_attrRegistDisplay.SetData(unitVO.statusVO);
			_statusDiffDisplay.InactiveAllDiffText();
			_attrRegistDiffDisplay.InactiveAllDiffText();

			if (!unitVO.AbleToEquipWeapon(_newWeaponVO) || _newWeaponVO.unit_id == unitVO.id) return;

			SetStatusDif();
		}

		/// <summary>
		/// The weapon's stats are diffed against the baseline, so each diff is the weapon's own
		/// value. Each diff is added onto the displayed unit totals and its marker is shown, and
		/// resistances follow the same pattern.
		/// </summary>
		protected virtual void SetStatusDif() {
			_statusDiffDisplay.SetData(zeroStatus, _newWeaponVO.statusVO);
			_statusDiffDisplay.statusKindToDiffValue.ForEach(dic => {
				_statusDisplay.AddStatus(dic.Key, dic.Value);
				_statusDiffDisplay.ShowObject(dic.Key);
			});

			_attrRegistDiffDisplay.SetData(zeroStatus, _newWeaponVO.statusVO);
			_attrRegistDiffDisplay.GetAttrRegistKindToDiffValue().ForEach(dic => {
				_attrRegistDisplay.AddAttrRegist(dic.Key, dic.Value);
				_attrRegistDiffDisplay.ShowObject(dic.Key);
			});
		}

		void UpdateFavoriteIcon() {
			// An unfavorited weapon gets a grey bookmark (equal RGB components); a favorited one
			// gets white.
			_bookMarkImage.color = !_newWeaponVO.favorited ? new Color(0.5137255f, 0.5137255f, 0.5137255f, 1) : Color.white;
		}

		void UpdateSpecialIcon() {
			_specialWeaponIcon.SetActive(_newWeaponVO.isHaveDropBonus);
		}
		
		/// <summary>
		/// Toggles the favorite through the weapon proxy and updates the UI only in its success
		/// callback. _onUpdate runs only while the to-produce button is active, which is during
		/// viewing rather than during upgrade selection.
		/// </summary>
		public void OnClickBoolkMarkIcon() {
			if (_newWeaponVO.favorited) {
				App.proxy.weaponProxy.UnFavorite(
					_newWeaponVO,
					() => {
						UpdateFavoriteIcon();
						if (_toProduceButton.IsActive()) {
							_onUpdate();
						}

						ShortMessage.Show("お気に入り解除しました");
					}
				);
			}
			else {
				App.proxy.weaponProxy.Favorite(
					_newWeaponVO,
					() => {
						UpdateFavoriteIcon();
						if (_toProduceButton.IsActive()) {
							_onUpdate();
						}
						
						ShortMessage.Show("お気に入り設定しました");
					}
				);
			}
		}

		public void OnClickToProduceButton() {
			if (_onClickToProduceButton != null) {
				_onClickToProduceButton(_newWeaponVO);
			}
		}

		/// <summary>
		/// Explains the block using the same two conditions that make the to-produce button
		/// non-interactable in Set.
		/// </summary>
		public void OnClickDisableToProduceButton() {
			if (_newWeaponVO.master.isOnlyProduceItem) {
				ShortMessage.Show(_newWeaponVO.master.name + "は強化できません");
			}
			else {
				ShortMessage.Show(_newWeaponVO.master.name + "はこれ以上強化できません");
			}
		}
		
		/// <summary>
		/// The upgrade callback runs only after the player confirms the dialog.
		/// </summary>
		public void OnClickProduceButton() {
			YesNoDialog dialog = YesNoDialog.Build(
				"装備強化",
				"装備を強化してよろしいですか？\n※素材にしたアイテムは無くなります。",
				() => {
				if (_onClickProduceButton != null) {
					_onClickProduceButton(_newWeaponVO);
				}
			}
			);
			DialogManager.Open(dialog, true, false);
		}
		
		public void OnClickDisableProduceButton() {
			ShortMessage.Show("強化素材を選択してください");
		}
		
		public void OnClickAutoSelectButton() {
			if (_onClickAutoSelectButton != null) {
				_onClickAutoSelectButton(_newWeaponVO);
			}
		}
		
		public void OnClickDisableAutoSelectButton() {
			ShortMessage.Show("これ以上強化できません");
		}
		
		/// <summary>
		/// Turning the effect on also schedules it to turn off after 2.4 seconds; calling with
		/// false hides it at once.
		/// </summary>
		public void SetProduceEffectActive(bool active) {
			_produceEffectGO.SetActive(active);
			if (active) {
				Utils.DelayCall(2.4f, () => _produceEffectGO.SetActive(false), false);
			}
		}

		/// <summary>
		/// WEAPON and UNIT swap; WEAPON_POWER_UP stays as it is, but Reset still redraws.
		/// </summary>
		public void OnClickSwitchMode() {
			if (_mode == MODE.WEAPON) {
				_mode = MODE.UNIT;
			}
			else if (_mode == MODE.UNIT) {
				_mode = MODE.WEAPON;
			}

			Reset();
		}

		/// <summary>
		/// Redraws by passing the held weapon back through Set; it is virtual, so a derived panel
		/// can change this.
		/// </summary>
		protected virtual void Reset() {
			Set(_newWeaponVO);
		}
	}
}
