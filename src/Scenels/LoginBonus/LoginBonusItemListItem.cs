/*
 * Draws one calendar cell: replaces its reward icon, shows it as received or not, and can later
 * switch on the stamp effect.
 */
using Jalriren.VO;
using Scenes.Shared.Icon;
using UnityEngine;
using UnityEngine.UI;
namespace Scenels.LoginBonus
{
	
	public class LoginBonusItemListItem : MonoBehaviour {

		[SerializeField] RewardItemIcon _itemIconPrefab;
		[SerializeField] Transform _itemIconParent;
		[SerializeField] GameObject _baseGO;
		[SerializeField] GameObject _getEffect;
		[SerializeField] Text _dayText;

		public void Set (LoginBonusItemMasterVO vo, bool receied,int day) {
			// A cell can be set again on each list build, so old icons are destroyed before the
			// new one is added.
			foreach (Transform tf in _itemIconParent)
			{
				Destroy (tf.gameObject);
			}
			
			var iconComponent = Instantiate (_itemIconPrefab, _itemIconParent).GetComponent<RewardItemIcon> ();
			iconComponent.Initialize (vo.item_code,128,receied,vo.amount);
			
			if (receied) {
				RectTransform checkRect = iconComponent.FindDeep("check").GetRectTransform();
				checkRect.anchoredPosition = Vector2.down * 2;
				checkRect.sizeDelta = Vector2.one * 63;
			}
			
			// The stamp effect starts hidden; ShowClearEffect turns it on.
			_getEffect.SetActive (false);
			_baseGO.SetActive (!receied);
			_dayText.text = day +  "日目";
		}

		public void ShowClearEffect () {
			_getEffect.gameObject.SetActive (true);
		}
	}
}
