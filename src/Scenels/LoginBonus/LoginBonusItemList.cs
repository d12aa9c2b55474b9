/*
 * Fills the login bonus calendar from a bonus's item list, marks earlier days as received and
 * records the stamped day's reward as an ItemVO. It plays the entry sound after 0.1 s and shows
 * the stamp effect once the current animator state's length has passed. Half a second after that
 * it plays the stamp sound and calls onEndAnim.
 */
using Jalriren.Util;
using Jalriren.VO;
using Scenes.Shared.Icon;
using UnityEngine;
using Jalriren.Core;


namespace Scenels.LoginBonus {
	public class LoginBonusItemList : MonoBehaviour {
		[SerializeField] private LoginBonusItemListItem[] _bonusListItems;
		[SerializeField] private Animator _inAnim;
		[SerializeField] private Jalriren.Sound.SEData _inSE;
		[SerializeField] private Jalriren.Sound.SEData _stampSE;

		private ItemVO _getItemVO;
		public ItemVO getItemVO{ get{ return _getItemVO;} }
		
		public void CreateItemList (LoginBonusVO loginBonusVO,System.Action onEndAnim) {
			int itemMax = loginBonusVO.master.items.Count;
			// The stamped item is day-1, except day 1 maps to the last item: day 3 stamps item 2
			// and shows item 1 received; day 1 with seven items stamps item 7.
			int getBonusDay = loginBonusVO.day-1;
			
			if(loginBonusVO.day == 1)
			{
				getBonusDay = itemMax;
			}
			
			// アイテムリスト作成
			for (int listCount = 0; listCount < _bonusListItems.Length && listCount < loginBonusVO.master.items.Count; listCount++) {
				int itemCount = (listCount + 1);
				_bonusListItems [listCount].Set (loginBonusVO.master.items[listCount],(itemCount < getBonusDay),itemCount);
			}
			
			// 受け取ったアイテムの情報更新
			_getItemVO = new ItemVO ();
			_getItemVO.item_code = loginBonusVO.master.items [getBonusDay-1].item_code;
			_getItemVO.num = loginBonusVO.master.items [getBonusDay-1].amount;
			
			// アニメーション処理
			float inAnimTime = _inAnim.GetCurrentAnimatorStateInfo (0).length;
			
			Utils.DelayCall(0.1f,()=>{
				SoundManager.Instance.PlaySE(_inSE);
			});
			
			Utils.DelayCall (inAnimTime, () => {
				_bonusListItems [getBonusDay - 1].ShowClearEffect ();
				Utils.DelayCall(0.5f,()=>{
					SoundManager.Instance.PlaySE(_stampSE);
					onEndAnim();
				});
			});
		}
	}
}
