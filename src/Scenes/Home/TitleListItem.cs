/*
 * Renders one reusable title cell. A null title shows the empty button. Otherwise the frame image
 * loads asynchronously and stays hidden until the texture arrives, and a new icon appears the
 * first time a title code is drawn.
 */
using System;
using System.Linq;
using Jalriren.UI;
using Jalriren.VO;
using Jalriren.Core;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Home
{
	public class TitleListItem : TableViewCell<TitleItemData> {
		[SerializeField] GameObject _currentSelectedCursorGO;
		[SerializeField] RawImage _frameImage;
		[SerializeField] GameObject _content;
		[SerializeField] GameObject _emptyButton;
		[SerializeField] GameObject _newIconGO;

		IDisposable _loadingFrame;
		TitleItemData _data;

		public override void UpdateContent (TitleItemData data)
		{
			_data = data;
			base.UpdateContent (data);

			// The cell may be reused for another title, so the previous load handle is disposed
			// before a new one starts.
			DisposeLoading();
			
			_currentSelectedCursorGO.SetActive(data.selected);
			_frameImage.enabled = false;

			if (data.titleMasterVO !=null) {
				_emptyButton.SetActive (false);
				_content.SetActive (true);
				_loadingFrame = SceneLoader.Instance.LoadAssetBundleAsync(data.titleMasterVO.imagePath, (asset)=>{
					_frameImage.texture = (Texture2D)asset;
					_frameImage.enabled = true;
				});
				
				if(!ShownData.Instance.title_codes.Contains(data.titleMasterVO.code))
				{
					_newIconGO.SetActive(true);
					// The code is recorded at once, so the icon shows only on the first draw;
					// TitleSelectScreen saves ShownData on return or submit.
					ShownData.Instance.title_codes.Add(data.titleMasterVO.code);
				}
				else
				{
					_newIconGO.SetActive(false);
				}
			} else {
				_emptyButton.SetActive (true);
				_content.SetActive (false);
				_newIconGO.SetActive(false);
			}
			gameObject.SetActive (true);
		}

		void DisposeLoading(){
			if(_loadingFrame != null)
			{
				_loadingFrame.Dispose();
				_loadingFrame = null;
			}
		}

		public void OnClick(){
			_data.onClick (_data.titleMasterVO);
		}
	}
}
