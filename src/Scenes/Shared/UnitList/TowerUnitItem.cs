/*
 * Draws one cell of a tower unit list: a selection cursor, an info label whose panel shows only
 * when TextForSelected is non-empty, HP and MP gauges, and a unit icon that turns gray when the
 * item is disabled. A tap runs the data's onClick and then redraws the cell from that same data,
 * so changes the callback makes, such as to IsSelected, appear at once.
 */
using Jalriren.Core;
using Jalriren.Extensions;
using Jalriren.SceneController;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.UnitList
{
	public class TowerUnitItemData : UnitListItemData
	{
		public System.Action onClick;
		public bool IsSelected { get; set; }

		public string TextForSelected
		{
			get
			{
				return null;
			}
		}
	}

	public class TowerUnitItem : UnitListItem<TowerUnitItemData>
	{
		[SerializeField]
		private GameObject _currentSelectedCursorGO;
		[SerializeField]
		private Text _selectedInfoText;
		[SerializeField]
		private Image _hpGaugeImage;
		[SerializeField]
		private Image _mpGaugeImage;

		public override void UpdateContent(TowerUnitItemData data)
		{
			_currentSelectedCursorGO.SetActive(data.IsSelected);
			_selectedInfoText.transform.parent.gameObject.SetActive(!data.TextForSelected.IsNullOrEmpty());
			_selectedInfoText.text = data.TextForSelected;
			// Multiplying by 1f makes the division floating-point; for example, 30 current HP of
			// 120 maximum gives a fill of 0.25.
			_hpGaugeImage.fillAmount = (1f * data.hp) / data.unitVO.GetStatusVO(true).hp;
			_mpGaugeImage.fillAmount = (1f * data.mp) / data.unitVO.GetStatusVO(true).mp;

			base.UpdateContent(data);

			unitIcon.SetIconColor(data.enabled ? Color.white : Color.gray);		// 攻略不可能なユニットをグレーアウト
			unitIcon.Initialize(data.unitVO, data.status, data.hp, data.mp, true);
			unitIcon.transform.localScale = Vector3.one * 0.9f;
		}

		public void OnClick()
		{
			// Disabled items and items without a callback ignore taps.
			if (_data.enabled == false || _data.onClick == null)
				return;

			_data.onClick();

			// Redraws the cell because the callback may have changed the data it shows.
			UpdateContent(_data);
		}

		public override void OnLongClick()
		{
			// A long press opens a unit info dialog for this unit, built from the DialogManager
			// prefab.
			var dialog = UnityEngine.Object.Instantiate(DialogManager.unitInfoDialogPrefab).GetComponent<UnitInfoDialog>();
			dialog.Initialize(_data.unitVO);
			DialogManager.Open(dialog, true);
		}
	}
}
