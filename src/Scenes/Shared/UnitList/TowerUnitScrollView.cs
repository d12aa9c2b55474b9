/*
 * Feeds tower unit states into the shared unit list window and tracks which units are selected.
 * Initialize stores the tower units and the click callback, then passes their unit objects to the
 * base Initialize. CreateUnitListItemData copies each unit's tower HP and MP, wires its click,
 * restores its selection and filters the list. In revive mode only units that can be revived are
 * listed; otherwise dead units are listed but disabled. UpdateScrollView hands the finished rows
 * to the table view controller.
 */
using System.Collections.Generic;
using System.Linq;
using Jalriren.Core;
using Jalriren.UI;
using Jalriren.VO;
using UnityEngine;

namespace Scenes.Shared.UnitList
{
	public class TowerUnitScrollView : UnitListWindow<TowerUnitItemData>
	{
		[SerializeField]
		private TowerUnitTableViewController _scrollView;

		private List<TowerUnitVO> _towerUnitVOs;
		protected override bool isNoEquip { get { return true; } }
		private System.Action<TowerUnitItemData> _onClickUnitItem;
		private bool _forRevive;

		private List<TowerUnitVO> _selectedUnit;

		public void Initialize(TowerMasterVO towerMaster, List<TowerUnitVO> towerUnitVOs, System.Action<TowerUnitItemData> onClickUnitItem, bool forRevive = false)
		{
			// The edit group list is null in revive mode or when the tower has no current group
			// master.
			ableEditGroupList = forRevive || towerMaster.currentTowerGroupMaster == null ? null : towerMaster.currentTowerGroupMaster.groups;

			_selectedUnit = new List<TowerUnitVO>();
			_towerUnitVOs = towerUnitVOs;
			_onClickUnitItem = onClickUnitItem;
			_forRevive = forRevive;
			var unitVOs = _towerUnitVOs.Select(a => a.unitVO).ToList();
			Initialize(unitVOs);
		}

		public override List<TowerUnitItemData> CreateUnitListItemData()
		{
			var listItemData = base.CreateUnitListItemData();

			var filteredListItemData = new List<TowerUnitItemData>();
			foreach (var data in listItemData)
			{
				// Assumes every listed unit has an entry in _towerUnitVOs, because towerUnit is
				// dereferenced with no null check.
				var towerUnit = _towerUnitVOs.Find(a => a.unitVO == data.unitVO);
				data.hp = towerUnit.hp;
				data.mp = towerUnit.mp;
				// The screen callback runs first and may toggle IsSelected; OnSelect then records
				// the new state in _selectedUnit.
				data.onClick = () =>
				{
					_onClickUnitItem(data);
					OnSelect(data);
				};
				// Rows that are rebuilt take their selection back from _selectedUnit.
				data.IsSelected = _selectedUnit.Find(a => a.unitVO == data.unitVO) != null;
				if (_forRevive)
				{
					if (towerUnit.CanRevive == false)
					{
						continue;
					}
				}
				else
				{
					data.enabled = towerUnit.IsDead == false;
				}
				filteredListItemData.Add(data);
			}
			return filteredListItemData;
		}

		public void OnSelect(TowerUnitItemData towerUnitItemData)
		{
			var towerUnitVO = _towerUnitVOs.Find(a => a.unitVO == towerUnitItemData.unitVO);
			if (towerUnitVO != null)
			{
				if (towerUnitItemData.IsSelected)
				{
					_selectedUnit.Add(towerUnitVO);
				}
				else
				{
					_selectedUnit.Remove(towerUnitVO);
				}
			}
		}

		protected override void UpdateScrollView(List<TowerUnitItemData> data, bool fixPos = false)
		{
			_scrollView.Initialize(data, fixPos);
		}
	}
}
