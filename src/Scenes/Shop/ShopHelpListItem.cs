/*
 * Shows one reusable row of the shop help list from a ShopHelpListItemData, which pairs a help
 * master record with a tap callback. UpdateContent may run many times on the same cell, so it
 * cancels any icon load still pending for earlier data before starting a new one.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.UI;
using Jalriren.VO;
using Scenes.Shared.Icon;

namespace Scenes.Shop
{
	public class ShopHelpListItemData
	{
		public ShopHelpMasterVO shopHelpMasterVO;
		public Action onClick;
	}

	public class ShopHelpListItem : TableViewCell<ShopHelpListItemData>
	{
		[SerializeField] private RawImage _itemIconRawImage;
		[SerializeField] private Text _haveNumText;
		[SerializeField] private Text _itemNameText;
		[SerializeField] private Text _itemDescriptionText;
		[SerializeField] private Text _buttonLabelText;

		private IDisposable _loadSub;
		private ShopHelpListItemData _data;

		public override void UpdateContent(ShopHelpListItemData data)
		{
			_data = data;
			// The icon stays hidden until the new texture arrives, so the previous row's image is
			// not shown in the meantime.
			_itemIconRawImage.enabled = false;
			DisposeLoadSubscription();
			_loadSub = SceneLoader.Instance.LoadAssetBundleAsync (data.shopHelpMasterVO.full_icon_path, (asset) => {
				_itemIconRawImage.enabled = true;
				_itemIconRawImage.texture = (Texture2D)asset;
				// The subscription disposes itself once it has delivered, leaving _loadSub null
				// for the next UpdateContent.
				DisposeLoadSubscription();
			});
			_haveNumText.text = data.shopHelpMasterVO.have_num.ToString("N0");
			_itemNameText.text = data.shopHelpMasterVO.item_name;
			_itemDescriptionText.text = data.shopHelpMasterVO.description;
			_buttonLabelText.text = data.shopHelpMasterVO.button_name;
		}

		public void OnClick()
		{
			// Taps that come before the first UpdateContent are ignored.
			if (_data != null) {
				_data.onClick();
			}
		}

		private void DisposeLoadSubscription()
		{
			if (_loadSub != null) {
				_loadSub.Dispose ();
				_loadSub = null;
			}
		}
	}
}
