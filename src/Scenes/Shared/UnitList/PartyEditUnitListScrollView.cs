/*
 * Builds the scrolling unit picker for party editing: per-row data with delegates, the cell that
 * draws it, and a table view with fixed cell sizes. The data delegates are read each time a cell
 * is refreshed, so cursor, label and filter always reflect the screen's current state. All
 * delegates except filterType are called without a null check.
 */
using System;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Jalriren.UI;

namespace Scenes.Shared.UnitList
{
	
	public class PartyEditUnitListItemData : UnitListItemData
	{
		public System.Action<Jalriren.VO.UnitVO> onClick; // 選択ニコチャン
		public bool isSpecial = false; // 強化ドロップ対象か
		public Func<bool> isDispSelectedCursor = null; // カーソル表示
		public Func<bool> isEditBattleParty = null; // 戦闘パーティー編成か
		public Func<string> getSelectedInfoText = null; // 対象矢印のテキスト

		public Func<PartyEditScreen.FILTER_TYPE> filterType = null; // フィルタータイプ

		public float getCurrentExpFillRate()
		{
			// The exp ratio within the current job level, for example exp 150 with 600 required
			// gives 0.25.
			return 1f * unitVO.exp / Jalriren.VO.MasterVO.Instance.UnitLevelMasterDic[unitVO.job_level].required_exp;
		}
	}
	
	public class PartyEditUnitListItem : UnitListItem<PartyEditUnitListItemData>
	{
		[SerializeField]
		private GameObject _currentSelectedCursorGO = null;
		[SerializeField]
		private Text _selectedInfoText = null;
		[SerializeField]
		private GameObject _unitSpecialIconGO = null;
		[SerializeField]
		private GameObject _weaponSpecialIconGO = null;
		[SerializeField]
		private GameObject _expGaugeGO = null;
		[SerializeField]
		private Image _expGaugeImage = null;
		[Header("-----Null Ok-----")]
		[SerializeField]
		private GameObject _hpMpGaugeContainer = null;
		[SerializeField]
		private Image _hpGaugeImage = null;
		[SerializeField]
		private Image _mpGaugeImage = null;

		[SerializeField]
		Sprite _iconMentionRed;
		[SerializeField]
		Sprite _iconMentionBlue;

		bool hpMpContainerIsActive
		{
			set
			{
				// The HP and MP container is optional on the prefab, so writes are ignored when it
				// is not assigned.
				if (_hpMpGaugeContainer != null)
				{
					_hpMpGaugeContainer.gameObject.SetActive(value);
				}
			}
		}

		public override void UpdateContent(PartyEditUnitListItemData data)
		{
			_currentSelectedCursorGO.SetActive(data.isDispSelectedCursor());
			var info = data.getSelectedInfoText();
			// The label's parent holds the marker, and it is hidden when the text is null or
			// empty.
			_selectedInfoText.transform.parent.gameObject.SetActive(!string.IsNullOrEmpty(info));
			_selectedInfoText.text = info;
			// The "支" label always gets the blue marker; any other label gets the red marker only
			// during battle party editing.
			if (data.isEditBattleParty() && info != "支")
			{
				_selectedInfoText.GetComponentInParent<Image>().sprite = _iconMentionRed;
			}
			else
			{
				_selectedInfoText.GetComponentInParent<Image>().sprite = _iconMentionBlue;
			}

			_unitSpecialIconGO.SetActive(data.isSpecial && data.unitVO.unitMaster.isHaveDropBonus);
			_weaponSpecialIconGO.SetActive(data.isSpecial && data.unitVO.is_equip_special_weapon);
			if (data.filterType != null)
			{
				switch (data.filterType())
				{
					// The COST, EXP and GROUP filters all show the exp gauge; only HP switches to
					// the HP and MP gauges.
					case PartyEditScreen.FILTER_TYPE.COST:
						_expGaugeGO.SetActive(true);
						hpMpContainerIsActive = false;
						_expGaugeImage.fillAmount = data.getCurrentExpFillRate();
						break;
					case PartyEditScreen.FILTER_TYPE.EXP:
						_expGaugeGO.SetActive(true);
						hpMpContainerIsActive = false;
						_expGaugeImage.fillAmount = data.getCurrentExpFillRate();
						break;
					case PartyEditScreen.FILTER_TYPE.GROUP:
						_expGaugeGO.SetActive(true);
						hpMpContainerIsActive = false;
						_expGaugeImage.fillAmount = data.getCurrentExpFillRate();
						break;
					case PartyEditScreen.FILTER_TYPE.HP:
						// Without the optional container, the HP filter changes nothing and the
						// gauges keep their previous state.
						if (_hpMpGaugeContainer == null)
						{
							break;
						}
						_expGaugeGO.SetActive(false);
						hpMpContainerIsActive = true;
						_hpGaugeImage.fillAmount = 1f * data.hp / data.unitVO.statusVO.hp;
						_mpGaugeImage.fillAmount = 1f * data.mp / data.unitVO.statusVO.mp;
						break;
				}
			}

			// The base update runs after the gauges, and the cost display is adjusted for the
			// support list after that.
			base.UpdateContent(data);
			unitIcon.SetCostForSupportList(data.isEditBattleParty());
		}

		public void OnClick()
		{
            // Disabled rows ignore clicks, as do rows with no handler.
            if (this._data.enabled && this._data.onClick != null)
			{
				this._data.onClick (this._data.unitVO);
			}
		}
	}
	
	public class PartyEditUnitListScrollView : TableViewController<PartyEditUnitListItemData>
	{
		public void Init (List<PartyEditUnitListItemData> vos, bool fixPos)
		{
			tableData = vos;
			UpdateContents (fixPos);
		}
		
		/// <summary>
		/// Cells are a fixed 138 by 137 whatever the index, so the table needs no per-row
		/// measurement.
		/// </summary>
		protected override float CellWidthAtIndex (int index)
		{
			return 138f;
		}
		
		protected override float CellHeightAtIndex (int index)
		{
			return 137f;
		}
	}
}
