/*
 * Dialog listing the owned units whose next enhancement step needs a given item, along with that
 * item's name, held count and icon. For each owned unit it finds the enhancement master at the
 * unit's current level and checks the required items of the level just above it.
 */
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Scenes.Shared.Icon;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.VO;

namespace Scenes.Shop
{
	public class SoulDetailDialog : DialogBase
	{
		[SerializeField] private ItemIcon _itemIcon;
		[SerializeField] private Text _itemNameText;
		[SerializeField] private Text _haveNumText;
		[SerializeField] private UnitIcon _unitIconBase;
		[SerializeField] private Transform _unitIconContent;
		[SerializeField] private GameObject _nothingText;

		// MARK: - Initialize

		/// <summary>
		/// 初期化
		/// </summary>
		public void Initialize(string itemCode)
		{
			var itemVO = MasterVO.Instance.ItemMasterDic[itemCode];
			_itemNameText.text = itemVO.name;
			_haveNumText.text = itemVO.have_num.ToString("N0");
			_itemIcon.Initialize(itemCode, 128);

			CreateEnhancementUnitList(itemCode);
		}

		private void CreateEnhancementUnitList(string itemCode)
		{
			foreach (var unitVO in App.core.unitVOs) {
				var enhancementMasters = App.core.enhancementMasterDic.Values.Where(vo => vo.unit_code == unitVO.unit_code).ToList();
				// The current level comes from the master whose code matches the unit's
				// enhancement_code.
				var currentEnhanceLevel = enhancementMasters.FirstOrDefault(vo => vo.code == unitVO.enhancement_code).level;
				// enhanceCount is 1 when a higher level exists and 0 otherwise, so the next list
				// holds levels above the current one up to current plus enhanceCount. For current
				// level 3 with levels 1 to 5, it holds only level 4; at the top level it is empty
				// and the unit is skipped.
				var enhanceCount = enhancementMasters.Exists(vo => vo.level > currentEnhanceLevel) ? 1 : 0;
				var upperEnhancementMasters = enhancementMasters.Where(vo => vo.level > currentEnhanceLevel && vo.level <= currentEnhanceLevel + enhanceCount).ToList();
				var useItemFlag = false;
				foreach (var vo in upperEnhancementMasters) {
					foreach (var enhanceItemMasterVO in vo.required_item_masters) {
						if (enhanceItemMasterVO.item_code == itemCode) {
							useItemFlag = true;
							break;
						}
					}
					if (useItemFlag) {
						break;
					}
				}
				if (useItemFlag) {
					// アイコンの生成
					var icon = Instantiate(_unitIconBase).GetComponent<UnitIcon>();
					icon.Initialize(unitVO, 0);
					icon.transform.SetParent(_unitIconContent, false);
				}
			}

			// Icons are parented as they are made, so zero children means no unit matched and the
			// placeholder text is shown.
			if (_unitIconContent.childCount == 0) {
				_nothingText.SetActive(true);
			}
		}

		// MARK: - BUTTON

		public void OnClickConfirmButton()
		{
			Close();
		}
	}
}
