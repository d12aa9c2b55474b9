/*
 * Drives a unit's weapon-slot screen in two states: picking a weapon to equip from the owned list,
 * and picking materials to upgrade a chosen weapon. Initialize hands the info panel callbacks for
 * equip, go-to-upgrade, upgrade and auto-select, and the two list-selection handlers feed that
 * panel. _weaponVO is the weapon in the slot and _produceWeaponVO is the one being upgraded; after
 * an upgrade both can be repointed to the returned weapon. The return button steps back from
 * material selection to the list, or hides the screen.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Scenes.Unit.List.MaterialWeapon;
using Scenes.Unit.List.HaveWeapon;
using Scenes.Shared;


namespace Scenes.Unit.List {
	public class WeaponBuildGroup: MonoBehaviour {
		enum STATE {
			SET_WEAPON,
			SELECT_PRODUCE_MATERIAL,
		}
		
		[SerializeField] HaveWeaponListGroup _haveWeaponListGroup;
		[SerializeField] MaterialWeaponListGroup _materialWeaponListGroup;
		[SerializeField] UnitWeaponInfo _unitWeaponInfo;
		[SerializeField] Text _headerText;
		[SerializeField] Text _haveWeaponNumText;
		[SerializeField] GameObject _expandWeaponMaxNumDialogprefab;
		[SerializeField] GameObject _unsetEquipDialog;
		[SerializeField] GameObject _equipOtherWeaponDialog;
		[SerializeField] SEData _equipSE;
		[SerializeField] SEData _unEquipSE;


		Action		_onHide;
		
		UnitVO		_unitVO;
		WeaponVO	_weaponVO;
		WeaponVO	_produceWeaponVO;
		int			_weaponPosition;

		STATE _state;
		IEnumerator _produceEffectOp;

		public void Initialize(Action onHide) {
			_onHide = onHide;
			_unitWeaponInfo.Initialize(OnClickEquipButton, OnClickToProduceButton, OnClickProduceButton, OnClickAutoSelectButton, _haveWeaponListGroup.UpdateDatas);
			_haveWeaponListGroup.Initialize(OnSelectedHaveWeaponListItem);
			_materialWeaponListGroup.Initialize(OnSelectedMaterialWeaponSkillListItem);
		}
		
		/// <summary>
		/// A null weaponVO keeps the previous _weaponVO, so returning from upgrade keeps the slot's
		/// weapon. The list preselects the given weapon, or else the one last being upgraded, and
		/// is told whether the slot is occupied.
		/// </summary>
		public void Show(UnitVO unitVO, WeaponVO weaponVO, int position) {
			_unitVO = unitVO;
			
			if (weaponVO != null) {
				_weaponVO = weaponVO;
			}
			
			_weaponPosition = position;
			
			SetState(STATE.SET_WEAPON);

			List<WeaponVO> weapons = App.core.playerVO.weapons.ToList();
			_haveWeaponListGroup.InitListData(weaponVO ?? _produceWeaponVO, weapons, unitVO, _weaponVO != null);
			_haveWeaponListGroup.gameObject.SetActive(true);
			gameObject.Refresh();
			UpdateWeaponHaveNumText();
		}
		
		void UpdateWeaponHaveNumText() {
			_haveWeaponNumText.text = App.core.playerVO.weapons.Count.ConvertIntegerToCommaString() + "/" + App.core.playerVO.max_weapon_count.ConvertIntegerToCommaString();
		}
		
		void OnSelectedHaveWeaponListItem(WeaponVO weaponVO) {
			if (weaponVO != null) {
				_unitWeaponInfo.Set(weaponVO, _weaponVO, _unitVO);
				_unitWeaponInfo.gameObject.SetActive(true);
			}
			else {
				_unitWeaponInfo.gameObject.SetActive(false);
			}
		}
		
		void OnClickEquipButton(WeaponVO weaponVO) {
			// A positive unit_id means another unit wears the weapon, so the swap asks for
			// confirmation first. Both paths call the same Equip and hide the screen on success.
			if (weaponVO.unit_id > 0) {
				YesNoDialog equipDialog = YesNoDialog.Build("確認",
				                                       "既にこのアイテムを装着しているユニットがいます。\n外してこのユニットに付け替えますか？",
				                                       () => App.proxy.weaponProxy.Equip(
					weaponVO,
					_weaponVO,
					_unitVO,
					_weaponPosition,
					() => {
						ShortMessage.Show(weaponVO.master.name + "を装着しました");
						SoundManager.Instance.PlaySE(_equipSE);
						Hide();
					}
				)
				);
				DialogManager.Open(equipDialog, true, false);
			}
			else {
				App.proxy.weaponProxy.Equip(
					weaponVO,
					_weaponVO,
					_unitVO,
					_weaponPosition,
					() => {
					ShortMessage.Show(weaponVO.master.name + "を装着しました");
					SoundManager.Instance.PlaySE(_equipSE);
					Hide();
				}
				);
			}
		}
		
		public void OnClickUnSetListItem() {
			// An empty slot has nothing to unequip, so this does nothing.
			if (_weaponVO != null) {
				App.proxy.weaponProxy.UnEquip(
					_weaponVO,
					_unitVO,
					_weaponPosition,
					() => {
					ShortMessage.Show("装備を外しました");
					SoundManager.Instance.PlaySE(_unEquipSE);
					Hide();
				}
				);
			}
		}

		public void OnClickExpandWeaponMaxNum() {
			IncreaseWeaponCountDialog dialog = Instantiate(_expandWeaponMaxNumDialogprefab).GetComponent<IncreaseWeaponCountDialog>();
			dialog.Initialize(UpdateWeaponHaveNumText);
			DialogManager.Open(dialog, true, false);
		}
		
		public void OnClickToProduceButton(WeaponVO weaponVO) {
			_materialWeaponListGroup.gameObject.SetActive(true);
			_haveWeaponListGroup.gameObject.SetActive(false);
			
			_produceWeaponVO = weaponVO;
			_materialWeaponListGroup.InitListData(weaponVO);
			gameObject.Refresh();

			SetState(STATE.SELECT_PRODUCE_MATERIAL);
		}
		
		void OnSelectedMaterialWeaponSkillListItem(WeaponVO baseWeaponVO, List<WeaponVO> materialWeaponVOs) {
			// Previewed exp is the sum of materialGetExp over the selection, or zero for a null
			// selection. The material list is then told whether that total reaches max level.
			int addExp = materialWeaponVOs != null ? materialWeaponVOs.Sum(a => a.materialGetExp) : 0;
			
			_unitWeaponInfo.SetAsProduce(baseWeaponVO, addExp);
			_materialWeaponListGroup.UpdateWeaponLevelStatus(_unitWeaponInfo.IsLevelMaxAfterProduce(addExp));
		}

		/// <summary>
		/// After Compose succeeds, the effect coroutine and a modal both start. Either the
		/// coroutine's completion callback or the modal's callback calls OnEndProdceEffect.
		/// </summary>
		void OnClickProduceButton(WeaponVO weaponVO) {
			List<WeaponVO> materials = _materialWeaponListGroup.SelectedWeaponCodes();
			App.proxy.weaponProxy.Compose(weaponVO,
			                              materials,
			                              newWeaponVO => {
				CanvasModal.Instance.Show(() => {
					_unitWeaponInfo.SetProduceEffectActive(false);
					OnEndProdceEffect(newWeaponVO);
				});
				_produceEffectOp = _materialWeaponListGroup.ShowProduceEffects(() => OnEndProdceEffect(newWeaponVO));
				_unitWeaponInfo.SetProduceEffectActive(true);
				StartCoroutine(_produceEffectOp);
			});
		}
		
		void OnEndProdceEffect(WeaponVO newWeapon) {
			// Stopping and clearing _produceEffectOp first means a second call skips the stop. If
			// the slot held the upgraded weapon, the slot reference moves to the new VO as well.
			// The material list and preview are then rebuilt around that VO with zero added exp.
			if (_produceEffectOp != null) {
				StopCoroutine(_produceEffectOp);
				_produceEffectOp = null;
			}
			if (_weaponVO != null && _weaponVO == _produceWeaponVO) {
				_weaponVO = newWeapon;
			}
			_produceWeaponVO = newWeapon;
			_materialWeaponListGroup.InitListData(_produceWeaponVO);
			_unitWeaponInfo.SetAsProduce(_produceWeaponVO, 0);
			UpdateWeaponHaveNumText();
			ShortMessage.Show("装備を強化しました");
			CanvasModal.Instance.Hide();
		}

		public void OnClickAutoSelectButton(WeaponVO baseWeaponVO) {
			// Candidates are untouched weapons in sorted-list order: not favorited, level 1, zero
			// exp and not equipped.
			List<WeaponVO> materials = _materialWeaponListGroup.SortedWeaponList()
				.Where(a => !a.favorited && a.level == 1 && a.exp == 0 && a.unit_id <= 0).ToList();
			// Keeps the shortest prefix whose exp reaches max level, or all candidates if none
			// does. For example, with exps 100, 200 and 300, if a total of 300 reaches max level,
			// the first two are kept.
			for (int i = 0; i < materials.Count; i++) {
				int addExp = materials.Take(i + 1).Sum(a => a.materialGetExp);
				if (_unitWeaponInfo.IsLevelMaxAfterProduce(addExp)) {
					materials = materials.Take(i + 1).ToList();
					break;
				}
			}

			_materialWeaponListGroup.OnClickAutoSelectButton(materials);
			OnSelectedMaterialWeaponSkillListItem(baseWeaponVO, materials);
			ShortMessage.Show("おまかせ選択を行いました");
		}
		
		void SetState(STATE state) {
			_state = state;
			
			switch (_state) {
			case STATE.SET_WEAPON:
				_headerText.text = "装備一覧";
				break;
			case STATE.SELECT_PRODUCE_MATERIAL:
				_headerText.text = "強化素材選択";
				break;
			}
		}
		
		public void OnClickReturnButton() {
			switch (_state) {
			case STATE.SET_WEAPON:
				Hide();
				break;
			// From material selection, Show runs with null so that it still reads _produceWeaponVO
			// for the preselection; only after that is it cleared.
			case STATE.SELECT_PRODUCE_MATERIAL:
				_materialWeaponListGroup.gameObject.SetActive(false);
				Show(_unitVO, null, _weaponPosition);
				_produceWeaponVO = null;
				break;
			}
		}
		
		void Hide() {
			// The hide callback runs before the unit and slot references are cleared.
			if (_onHide != null) {
				_onHide();
			}
			
			_unitVO = null;
			_weaponVO = null;
			gameObject.SetActive(false);
		}
	}
}
