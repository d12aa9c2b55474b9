/*
 * Shared modal layer, found once under the app object by name. Show turns on its invisible graphic
 * and stores a click action, which OnClick runs until Hide turns the graphic off and clears the
 * action.
 */
using Jalriren.Core;
using Jalriren.UI;
using System;
using UnityEngine;

namespace Scenes.Shared
{
	public class CanvasModal : MonoBehaviour
	{
		private Action _onClick;
		private static CanvasModal _instance;
		[SerializeField] private InvisibleGraphic _invisibleGraphic;

		public static CanvasModal Instance
		{
			get
			{
				if(_instance == null)
				{
					_instance = App.Instance.gameObject.FindDeep("CanvasModal").GetComponent<CanvasModal>();
				}
				return _instance;
			}
		}

		public void Show(Action onClick = null)
		{
			_invisibleGraphic.enabled = true;
			_onClick = onClick;
		}

		public void Hide()
		{
			_invisibleGraphic.enabled = false;
			_onClick = null;
		}

		public void OnClick()
		{
			if(_onClick != null)
			{
				_onClick();
			}
		}
	}
}
