/*
 * Turns the shared unit list window into a picker for one party slot or support kind. Before each
 * refresh it writes the target position or kind into the saved filter status, then lets a
 * caller-supplied hook fill in each item's party-specific data. SetEvents must be called before
 * items are built or the window is closed, because both callbacks are invoked without a null
 * check.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.UnitList {
	public class PartyEditUnitListWindow : UnitListWindow<PartyEditUnitListItemData> {
		#region コールバック
		System.Action _onClose = null;
		System.Action<PartyEditUnitListItemData> _beforeBuildItemData = null;
		#endregion

		[SerializeField]
		PartyEditUnitListScrollView _scrollView = null;
		[SerializeField]
		Text _selectedPosNameText = null;
		[SerializeField]
		Text _selectedPosTargerRateText = null;

		public override bool ableEditPosition { get { return false; } }

		#region 初期化
		public void SetEvents(System.Action onClose, System.Action<PartyEditUnitListItemData> beforeBuildItemData) {
			_onClose = onClose;
			_beforeBuildItemData = beforeBuildItemData;
		}
		/// <summary>
		/// -1 until SetTargetIndex is called; OnClickFilterButton treats it like the back position.
		/// </summary>
		int _index = -1;
		
		public void Initialize(List<Jalriren.VO.UnitVO> unitVOs, List<int> groups = null) {
			ableEditGroupList = groups;
			base.Initialize(unitVOs);
		}
		
		public override List<PartyEditUnitListItemData> CreateUnitListItemData() {
			// Each item built by the base list passes through the hook so the screen can attach
			// its delegates and flags.
			List<PartyEditUnitListItemData> datas = base.CreateUnitListItemData();
			foreach (var data in datas) {
				_beforeBuildItemData(data);
			}
			return datas;
		}

		#endregion
		
		protected override void UpdateScrollView(List<PartyEditUnitListItemData> datas, bool fixPos = false) {
			_scrollView.Init(datas, fixPos);
		}
		
		public void UpdateDatas(int unitIndex, bool fixPos = false) {
			SetTargetIndex(unitIndex);
			base.UpdateDatas(fixPos);
		}
		
		public void UpdateSupportDatas(string unitKind, bool fixPos = false) {
			SetTargetKind(unitKind);
			base.UpdateDatas(fixPos);
		}
		
		public void SetTargetIndex(int index) {
			_index = index;
			// Uses the same slot-to-position mapping as PartyEditUnitInfo.IsAbleSet: 0 to 1, 1 and
			// 2 to 2, otherwise 3.
			Jalriren.Core.SavableSingleton<Jalriren.Core.FilterStatus>.Instance.unit_position = index == 0 ? 1 : (index == 1 || index == 2 ? 2 : 3);
			// Indexes above 3 get an empty area name, and GetTargetBaseRate returns 0 for them.
			var applicationArea = index == 0 ? "前衛" : (index == 1 || index == 2 ? "中衛" : (index == 3 ? "後衛" : string.Empty));
			var targetRate = GetTargetBaseRate(index);
			_selectedPosNameText.text = "【" + applicationArea + "】標的率";
			// The ratio is in tenths of a percent and the integer division drops the remainder;
			// for example, 255 shows 25％.
			_selectedPosTargerRateText.text = (targetRate / 10) + "％";
		}
		
		public void SetTargetKind(string kind) {
			Jalriren.Core.SavableSingleton<Jalriren.Core.FilterStatus>.Instance.unit_kind = kind;
		}
		
		int GetTargetBaseRate(int index) {
			switch (index) {
			case 0:
				return Jalriren.Core.App.core.gameInfoVO.front_target_ratio;
			case 1:
			case 2:
				return Jalriren.Core.App.core.gameInfoVO.middle_target_ratio;
			case 3:
				return Jalriren.Core.App.core.gameInfoVO.back_target_ratio;
			default:
				return default(int);
			}
		}
		
		public void OnClickFilterButton() {
			Jalriren.SceneController.ShortMessage.Show("この位置には武器種が" + (_index == 0 ? "前衛" : (_index == 1 || _index == 2 ? "中衛" : "後衛")) + "のユニットのみ配置可能です");
		}
		
		public override void Close() {
			base.Close();
			_onClose();
		}
	}
}
