/*
 * One selectable group toggle. The check mark's active state is the selection. Set flips it and
 * colours the name white when selected or the disable colour when not. OnClick forwards to the
 * action given in Initialize.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Shared.UnitList
{
	public class AutoDeployGroupItem : MonoBehaviour
	{
		[SerializeField]
		private GameObject _checkMarkGO;

		[SerializeField]
		private Image _groupIconImage;

		[SerializeField]
		private Text _groupNameText;

		[SerializeField]
		private Color _disableColor;

		private Action _onClick;

		public bool isSelected
		{
			get
			{
				// Reads activeSelf, so the selection holds even while a parent object is inactive.
				return this._checkMarkGO.activeSelf;
			}
		}

		public void Initialize(Action onClick, bool isAbleSelect)
		{
			this._onClick = onClick;
			// Each Initialize resets the item to unselected with the disabled colour.
			this._groupNameText.color = this._disableColor;
			this._checkMarkGO.SetActive(false);
		}

		public void Set()
		{
			this._checkMarkGO.SetActive(!this._checkMarkGO.activeSelf);
			this._groupNameText.color = ((!this._checkMarkGO.activeSelf) ? this._disableColor : Color.white);
		}

		public void OnClick()
		{
			this._onClick();
		}
	}
}
