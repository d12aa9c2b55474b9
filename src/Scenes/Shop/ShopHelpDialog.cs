/*
 * Help list for the shop. Each row comes from one shop_help_masters entry, and tapping a row
 * passes its button_function to OnClickListItem. That method closes this dialog and then runs the
 * matching action. The two actions given to Initialize are kept for later use: one for going to
 * the bazaar and one passed on to the blacksmith dialog.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Jalriren.Core;
using Jalriren.VO;
using Scenes.Home.BlackSmith;

namespace Scenes.Shop
{
	public class ShopHelpDialog : DialogBase
	{
		[SerializeField]
		ShopHelpListScrollView _scrollView;
		[SerializeField]
		GameObject _towerInfoScreenPrefab;
		[SerializeField]
		GameObject _blackSmithDialogPrefab;

		Action _onClickGoBazaar;
		Action _updateCurrency;

		public void Initialize(Action updateCurrency, Action onClickGoBazaar)
		{
			_updateCurrency = updateCurrency;
			_onClickGoBazaar = onClickGoBazaar;
			// The list is built from master data every time Initialize runs.
			_scrollView.Init(CreateShopHelpListItemDatas(), true);
		}
		
		List<ShopHelpListItemData> CreateShopHelpListItemDatas()
		{
			List<ShopHelpListItemData> list = new List<ShopHelpListItemData>();
			foreach (ShopHelpMasterVO vo in MasterVO.Instance.shop_help_masters)
			{
				ShopHelpListItemData data = new ShopHelpListItemData();
				data.shopHelpMasterVO = vo;
				// data is declared inside the loop, so each delegate captures its own row and
				// passes that row's button_function.
				data.onClick = delegate () {
                    OnClickListItem(data.shopHelpMasterVO.button_function);
				};
				list.Add(data);
			}
			return list;
		}
				
		public void OnClickListItem(int function)
		{
			// Closes before acting, so the dialog closes even when function matches no case.
			Close();
			switch (function)
			{
                case 1:
                	WorldSceneController.LoadWithOpenQuest();
                	break;
                case 2:
                	SceneLoader.Instance.globalMenu.OnClickPaymentShopButton();
                	break;
                case 3:
                	GachaSceneController.Load();
                	break;
                case 4:
                	WorldSceneController.LoadWithOpenTower();
                	break;
                case 5:
                	// Uses the action supplied by the caller in Initialize.
                	_onClickGoBazaar();
                	break;
                case 6:
                	UnitSceneController.Load();
					break;
				case 7:
					SceneLoader.Instance.globalMenu.OnClickRaidHelpButton();
                    break;
				case 8:
					ShortMessage.Show("魔導戦は未実装です");
					break;
				case 9:
					// Opens the blacksmith dialog and passes it the updateCurrency action received
					// by Initialize.
					var dialog = Instantiate(_blackSmithDialogPrefab).GetComponent<BlackSmithDialog>();
					DialogManager.Open(dialog, true);
					dialog.Initialize(_updateCurrency);
                    break;
            }
		}
	}
}
