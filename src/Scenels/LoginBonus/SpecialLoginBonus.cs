/*
 * Shows an event login bonus with a background image taken from the preloaded asset map and an
 * optional period label. Unlike the normal bonus, the callback comes in through Initialize and the
 * bonus data through Create. The click flow is the same: clicks are ignored until the item list
 * finishes, then one click opens the item dialog, whose close plays the out animation and runs the
 * callback.
 */
using System;
using System.Collections.Generic;
using Jalriren.VO;
using Jalriren.Util;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Sound;
using Jalriren.Core;
using Jalriren.SceneController;

namespace Scenels.LoginBonus
{
	public class SpecialLoginBonus : MonoBehaviour
	{
		const int END_DAY = 10;

		[SerializeField]
		private RawImage _bg;
		[SerializeField]
		private Animator _anim;
		[SerializeField]
		private LoginBonusItemList _itemList;
		[SerializeField]
		private Text _termText;

		private LoginBonusVO _loginBonus;
		private bool _ableToNext;
		private System.Action _onClickAfterDialogShowed;

		public void Initialize(System.Action onClickAfterDialogShowed) 
		{
			_onClickAfterDialogShowed = onClickAfterDialogShowed;
		}
			

		public void Create(LoginBonusVO loginBonus) 
		{
			gameObject.Refresh();

			_bg.texture = (Texture2D)SceneLoader.Instance.assetBundleNameToAssetMap[loginBonus.master.image_path];
			_ableToNext = false;
			_loginBonus = loginBonus;
			_itemList.CreateItemList(_loginBonus, ()=>
			{
				_ableToNext = true;
			});

			var beginAt = loginBonus.master.beginningAt;
			var endDate = loginBonus.master.endAt;
			// DateTime.MinValue or MaxValue marks an open-ended period, so the whole label
			// container is hidden. Otherwise, a begin of 3/1 and an end of 3/15 09:05 render as
			// 3月1日〜3月15日 09:05まで.
			if(beginAt == DateTime.MinValue || endDate == DateTime.MaxValue)
			{
				_termText.transform.parent.gameObject.SetActive(false);
			}else{
				_termText.text = beginAt.Month + "月" + beginAt.Day + "日〜" +
					endDate.Month + "月" + endDate.Day + "日 " + endDate.Hour.ToString("00") + ":" + endDate.Minute.ToString("00") + "まで";
				_termText.transform.parent.gameObject.SetActive(true);
			}
		}

		public void OnClick()
		{
			if(!_ableToNext) return;
			_ableToNext = false;

			ItemVO itemVO = _itemList.getItemVO;
			List<ItemVO> itemVOs = new List<ItemVO>(){ itemVO };

			var dialog = GetItemDialog.Build(itemVOs, _loginBonus.master.name + "として以下のアイテムを入手しました", ()=> 
			{
				_anim.Play("LoginBonus_out");
				_onClickAfterDialogShowed();
			});
			DialogManager.Open(dialog, true);
		}
	}
}
