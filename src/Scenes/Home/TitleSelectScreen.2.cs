/*
 * Lets the player pick a title. The list is built from owned title items available now, with a
 * null entry first that stands for no title. Clicking a cell stores the choice, reports it through
 * onSelect, and rebuilds the list and description. Submitting sets or removes the title through
 * the proxy, then calls onDecide and returns. Both return and submit save ShownData first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Jalriren.VO;
using Jalriren.Core;
using Jalriren.SceneController;
using Jalriren.UI;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Home
{
	public class TitleSelectScreen : ScreenBase {

		[SerializeField] TitleListScrollView _titleScrollView;
		[SerializeField] Text _description;

		Action _onReturn;
		Action<TitleMasterVO> _onSelect;
		Action _onDecide;

		TitleMasterVO _currentTitleMasterVO;

		public void Initialize (Action onReturn, Action<TitleMasterVO> onSelect, Action onDecide) {
			_onReturn = onReturn;
			_onSelect = onSelect;
			_onDecide = onDecide;

			// A title code missing from the master data is treated as no title.
			if (MasterVO.Instance.TitleMasterDic.ContainsKey(App.core.playerVO.title_code))
			{
				_currentTitleMasterVO = MasterVO.Instance.TitleMasterDic[App.core.playerVO.title_code];
			}
			else
			{
				_currentTitleMasterVO = null;
			}
			UpdateScrollView ();
			UpdateDescriptionText ();
		}

		public override Action onReturnClick
		{
			get { return ()=>{
				ShownData.Instance.Save();
				_onReturn();
				base.onReturnClick();
			}; }
		}
		public void OnClickSubmitButton(){
			ShownData.Instance.Save();
			if (_currentTitleMasterVO != null) {
				// onDecide and the return run only inside the proxy callback.
				App.proxy.titleProxy.Set(_currentTitleMasterVO.code, ()=>{
					_onDecide();
					base.onReturnClick();
				});
			} else {
				App.proxy.titleProxy.Remove(()=>{
					_onDecide();
					base.onReturnClick();
				});
			}
		}

		void UpdateScrollView(){
			
			var now = App.Now;
			var titleVOs = App.core.items

				.Where(a => a.master.kind == 100)
				.Select(a => MasterVO.Instance.TitleMasterDic[a.master.kind_code])
				.Where(a => a.IsAvailable(now))
				.ToList();

			// The null entry at index 0 is the no-title slot; it is never marked selected.
			titleVOs.Insert(0, null);

			List<TitleItemData> dataList = new List<TitleItemData>();
			foreach(var titleVO in titleVOs)
			{
				TitleItemData data = new TitleItemData();
				data.titleMasterVO = titleVO;
				if (titleVO != null) {
					data.selected = (_currentTitleMasterVO != null && _currentTitleMasterVO.code == titleVO.code);
				}
				data.onClick = OnClickTitleItem;
				dataList.Add(data);
			}
			_titleScrollView.Initialize (dataList, true);
		}

		void OnClickTitleItem(TitleMasterVO titleMaster){
			_currentTitleMasterVO = titleMaster;
			_onSelect (titleMaster);
			UpdateScrollView ();
			UpdateDescriptionText();
		}

		void UpdateDescriptionText(){
			_description.text = _currentTitleMasterVO != null ? _currentTitleMasterVO.description : string.Empty;
		}

		public void OnClickReturnButton()
		{
			onReturnClick();
		}
	}
}
