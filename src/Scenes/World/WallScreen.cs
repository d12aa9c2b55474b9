/*
 * Screen where the player picks up to MAX_UNIT_COUNT units to damage a tower wall. Initialize
 * shows the wall's name, HP and totals. It also swaps the saved unit sort for a key chosen by wall
 * kind, which Dispose puts back, and opens the unit list. Each list click toggles a unit, adds or
 * removes its chip, and recomputes the totals and the projected wall HP. The decide button sends
 * the chosen unit ids through the tower proxy, then plays the attack effect with the first chosen
 * unit before returning from the screen.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.Extensions;
using Jalriren.SceneController;
using Jalriren.Sound;
using Jalriren.Util;
using Jalriren.VO;
using static Scenes.Shared.ImageNum;
using Scenes.Shared.UnitList;
using UnityEngine;
using UnityEngine.UI;
using Rect = UnityEngine.Rect;

namespace Scenes.World
{
	/// <summary>
	/// タワーに出現する城壁を選択する画面です。
	/// </summary>
	public class WallScreen : ScreenBase
	{
		/// <summary>
		/// The limit is also shown in the selected count text as "n/6".
		/// </summary>
		private static readonly int MAX_UNIT_COUNT = 6;

		[SerializeField]
		private TowerUnitScrollView _unitScrollView;
		[SerializeField]
		private Transform _unitChipContainer;
		[SerializeField]
		private GameObject _unitChipPrefab;
		[SerializeField]
		private Image _hpGauge;
		[SerializeField]
		private Transform _hpContainer;
		[SerializeField]
		private Text _nameText;
		[SerializeField]
		private Text _discriptionText;
		[SerializeField]
		private Text _totalSubjectText;
		[SerializeField]
		private Transform _totalValueContainer;
		[SerializeField]
		private GameObject _totalDamageValue;
		[SerializeField]
		private Transform _damageValueContainer;
		[SerializeField]
		private Transform _selectedUnitCountContainer;
		[SerializeField]
		private WallAttackEffector _wallAttackEffector;

		private TowerVO _towerVO;
		private TowerStepMasterVO _towerStepMasterVO;
		private WallMasterVO _wallMasterVO;

		private System.Action _onClose;
		private System.Action _onOpen;

		private List<TowerUnitChip> _towerUnitChips;
		private int _sortingCache;

		protected override void Dispose()
		{
			// Puts back the sort type that Initialize cached, then calls _onClose unless the
			// decide button cleared it.
			SavableSingleton<SortStatus>.Instance.unit_sort_type = _sortingCache;

			_onClose?.Invoke();
			base.Dispose();
		}

		public void Initialize(TowerVO towerVO, System.Action onClose, System.Action onOpen)
		{
			_towerVO = towerVO;
			_towerStepMasterVO = towerVO.currentTowerStepMasterVO;
			_wallMasterVO = _towerStepMasterVO.wall_master;
			_onClose = onClose;
			_onOpen = onOpen;

			_towerUnitChips = new List<TowerUnitChip>();

			SetNumberTextTo(_hpContainer, $"{_towerVO.current_wall_hp}/{_wallMasterVO.hp}");
			_nameText.text = _wallMasterVO.name;
			_discriptionText.text = _wallMasterVO.description;
			_hpGauge.fillAmount = (1f * _towerVO.current_wall_hp) / _wallMasterVO.hp;
			SetTotalInfomation();

			// The key depends on the wall kind, and unlisted kinds use 0. The old value is cached
			// and the new one is set before _unitScrollView.Initialize; sorting is also set to
			// descending.
			var sortingType = 0;
			switch ((WallMasterVO.KIND)_wallMasterVO.kind)
			{
				case WallMasterVO.KIND.HP:
					sortingType = 6;
					break;
				case WallMasterVO.KIND.PHYSICAL:
					sortingType = 8;
					break;
				case WallMasterVO.KIND.MAGICAL:
					sortingType = 9;
					break;
			}

			_sortingCache = SavableSingleton<SortStatus>.Instance.unit_sort_type;
			SavableSingleton<SortStatus>.Instance.unit_sort_type = sortingType;
			SavableSingleton<SortStatus>.Instance.unit_sort_is_ascending = false;

			_unitScrollView.Initialize(towerVO.masterVO, BuildTowerUnitVOs(), OnClickUnitItem);
			_unitScrollView.Show();
		}

		private void OnClickUnitItem(TowerUnitItemData data)
		{
			// At the limit only deselecting works; with 6 chips, a click on an unselected unit
			// shows a message and changes nothing.
			if (_towerUnitChips.Count == MAX_UNIT_COUNT && data.IsSelected == false)
			{
				ShortMessage.Show("これ以上選択できません");
				return;
			}

			// The toggle is made here; TowerUnitScrollView records it through OnSelect after this
			// method returns.
			data.IsSelected = !data.IsSelected;
			var unitVO = data.unitVO;
			if (data.IsSelected)
			{
				AddUnit(unitVO);
			}
			else
			{
				RemoveUnit(unitVO);
			}

			SetTotalInfomation();
			SetDamageInfomation();
		}

		public void OnClickDecideButton()
		{
			if (_towerUnitChips.Count == 0)
			{
				ShortMessage.Show("ユニットを選択してください");
				return;
			}

			var manageNumbers = _towerUnitChips.Select(a => a.unitVO.id).ToList();
			// Uses the same damage rule as the preview in SetDamageInfomation.
			var totalDamage = _towerUnitChips.Select(a => a.unitVO).Sum(a => DamageValueBy(a));

			var onFinish = new System.Action(ScreenManager.Return);

			// If the wall keeps HP above zero, for example 500 HP minus 300 damage leaving 200,
			// onFinish also runs _onOpen and _onClose is cleared so Dispose skips it. Otherwise
			// _onClose stays set.
			if (_towerVO.current_wall_hp - totalDamage > 0)
			{
				onFinish += _onOpen;
				_onClose = null;
			}

			// The response's towerVO is not used. The effect uses the first selected chip, which
			// exists because of the empty check above.
			App.proxy.towerProxy.AttackWall(_towerStepMasterVO.code, manageNumbers, towerVO =>
			{
				var unit = _towerUnitChips.First();
				_wallAttackEffector.Initialize(unit.unitVO, onFinish);
			});
		}

		private void AddUnit(UnitVO unitVO)
		{
			var chipGO = Instantiate(_unitChipPrefab, _unitChipContainer);
			var chip = chipGO.GetComponent<TowerUnitChip>();
			chip.Initialize(unitVO);
			_towerUnitChips.Add(chip);
		}

		private void RemoveUnit(UnitVO unitVO)
		{
			// Finds the chip by its unitVO and then destroys its GameObject and removes it from
			// the list.
			var chip = _towerUnitChips.Find(a => a.unitVO == unitVO);
			Destroy(chip.gameObject);
			_towerUnitChips.Remove(chip);
		}

		/// <summary>
		/// Rebuilds parent as one Image per character. '/' uses the slash sprite, and every other
		/// character is parsed as a digit that indexes the sprite and width tables, so any other
		/// character makes int.Parse throw.
		/// </summary>
		private void SetNumberTextTo(Transform parent, string text)
		{
			parent.DestroyAllChild();

			foreach (var c in text)
			{
				var go = new GameObject();
				go.transform.SetParent(parent, false);
				var image = go.AddComponent<Image>();
				var rect = new Rect();

				if (c == '/')
				{
					image.sprite = App.uiAssets.defaultSlash;
					rect.width = ImageNumSize.defaultSlashWidth;
				}
				else
				{
					var number = int.Parse(c.ToString());
					image.sprite = App.uiAssets.defaultNums[number];
					rect.width = ImageNumSize.defaultFontWidth[number];
				}

				// Every glyph shares one height, while width varies by glyph.
				rect.height = ImageNumSize.defaultFontHeight;

				var rTransform = (RectTransform)image.transform;
				rTransform.sizeDelta = new Vector2(rect.width, rect.height);
			}
		}

		private void SetTotalInfomation()
		{
			_totalSubjectText.text = $"Total {_wallMasterVO.kindName}";

			var targetUnitVOs = _towerUnitChips.Select(a => a.unitVO);
			// Sums each selected unit's stat for the wall kind, as given by TargetValueBy.
			SetNumberTextTo(_totalValueContainer, targetUnitVOs.Sum(a => TargetValueBy(a)).ToString());
			SetNumberTextTo(_selectedUnitCountContainer, $"{targetUnitVOs.Count()}/{MAX_UNIT_COUNT}");
		}

		private void SetDamageInfomation()
		{
			// The damage row is hidden while no unit is selected.
			_totalDamageValue.SetActive(_towerUnitChips.Count > 0);

			var unitVOs = _towerUnitChips.Select(a => a.unitVO);
			var totalDamage = unitVOs.Sum(a => DamageValueBy(a));
			SetNumberTextTo(_damageValueContainer, totalDamage.ToString());

			// Projected HP is clamped at 0; for example, 500 HP minus 650 damage shows "0/max" and
			// an empty gauge.
			var hp = _towerVO.current_wall_hp - totalDamage;
			if (hp < 0)
				hp = 0;
			_hpGauge.fillAmount = (1f * hp) / _wallMasterVO.hp;
			SetNumberTextTo(_hpContainer, $"{hp}/{_wallMasterVO.hp}");
		}

		private int TargetValueBy(UnitVO unitVO)
		{
			var targetProperty = (WallMasterVO.KIND)_wallMasterVO.kind;
			switch (targetProperty)
			{
				case WallMasterVO.KIND.HP:
					var towerUnit = _towerVO.units.Find(a => a.unitVO == unitVO);
					// For HP walls, uses the unit's tower HP if it has a tower entry, otherwise
					// its full no-equip HP, clamped between 0 and that maximum.
					return Mathf.Clamp(towerUnit == null ? unitVO.noEquipstatusVO.hp : towerUnit.hp, 0, unitVO.noEquipstatusVO.hp);
				case WallMasterVO.KIND.PHYSICAL:
					// Offence values are clamped so they are never below zero.
					return (int)Mathf.Clamp(unitVO.noEquipstatusVO.physical_offence, 0, float.PositiveInfinity);
				case WallMasterVO.KIND.MAGICAL:
					return (int)Mathf.Clamp(unitVO.noEquipstatusVO.magical_offence, 0, float.PositiveInfinity);
			}
			return 0;
		}

		private int DamageValueBy(UnitVO unitVO)
		{
			// Damage is the wall kind's stat minus required_power, floored at zero; for example,
			// 1200 physical offence against 1000 required gives 200, and 900 gives 0.
			var damageValue = 0;
			var targetProperty = (WallMasterVO.KIND)_wallMasterVO.kind;
			switch (targetProperty)
			{
				case WallMasterVO.KIND.HP:
					var towerUnit = _towerVO.units.Find(a => a.unitVO == unitVO);
					damageValue = (towerUnit == null ? unitVO.noEquipstatusVO.hp : towerUnit.hp) - _wallMasterVO.required_power;
					break;
				case WallMasterVO.KIND.PHYSICAL:
					damageValue = unitVO.noEquipstatusVO.physical_offence - _wallMasterVO.required_power;
					break;
				case WallMasterVO.KIND.MAGICAL:
					damageValue = unitVO.noEquipstatusVO.magical_offence - _wallMasterVO.required_power;
					break;
			}
			return damageValue <= 0 ? 0 : damageValue;
		}

		private List<TowerUnitVO> BuildTowerUnitVOs()
		{
			// Builds one entry per unit in App.core.unitVOs, reusing its tower state where one
			// exists and otherwise converting the unit.
			var towerUnitVOs = new List<TowerUnitVO>();
			foreach (var unitVO in App.core.unitVOs)
			{
				var towerUnitVO = _towerVO.units.Find(a => a.unitVO == unitVO) ?? TowerUnitVO.ConvertFromUnitVO(unitVO);
				towerUnitVOs.Add(towerUnitVO);
			}
			return towerUnitVOs;
		}
	}
}
