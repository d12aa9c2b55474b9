/*
 * Fills one gacha button from an item code, a required count, a step number and a counter, hiding
 * the step or counter badge when it does not apply. The button is clickable only when the player
 * holds at least the required number of that item, and ClickWhenDisable uses the stored code to
 * name the item that is short.
 */
using Jalriren.Sound;
using Jalriren.SceneController;
using Jalriren.VO;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Util;
using Scenes.Shared.Icon;

namespace Scenes.Gacha
{
	public class GachaButton : MonoBehaviour
	{
		// ガチャ券コード
		private string _itemCode;

		// ガチャボタン
		[SerializeField] private Button _button;
		// 　ガチャ券アイコン
		[SerializeField] private ItemIconBase _itemIcon;
		// 　ガチャ券数 
		[SerializeField] private Text _itemNum;
		// ステップ
		[SerializeField] private Text _stepNum;
		// カウンター
		[SerializeField] private Text _counterNum;

		/// <summary>
		/// ボタンを設定
		/// </summary>
		public void Set (string itemCode, int requireNum, int stepCnt, int cnt)
		{
			_itemCode = itemCode;

			_itemIcon.InitializeBase (itemCode);
			_itemNum.text = Utils.ConvertIntegerToCommaString (requireNum);

			// -1 means no step. The badge's parent object is toggled rather than the text, so its
			// whole container shows or hides with it.
			if (stepCnt != -1) {
				_stepNum.text = "Step " + stepCnt;
				_stepNum.transform.parent.gameObject.SetActive (true);
			} else {
				_stepNum.transform.parent.gameObject.SetActive (false);
			}

			if (cnt > 0) {
				_counterNum.text = cnt.ToString ();
				_counterNum.transform.parent.gameObject.SetActive (true);
			} else {
				_counterNum.transform.parent.gameObject.SetActive (false);
			}
			// For example, have_num 3 with requireNum 5 leaves the button non-interactable.
			_button.interactable = MasterVO.Instance.ItemMasterDic [itemCode].have_num >= requireNum;
		}

		// ガチャを引くことができないボタンをクリック
		public void ClickWhenDisable ()
		{
			ShortMessage.Show (MasterVO.Instance.ItemMasterDic [_itemCode].name + "が足りません");
		}
	}
}
