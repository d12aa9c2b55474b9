/*
 * Shows how many of item "11" the player holds and how many they will hold after gaining
 * soulAmount, with the result in red rich text.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Extensions;
using Jalriren.SceneController;
using Jalriren.Core;

namespace Scenes.Shop
{
	public class ExchangeSoulsDialog : DialogBase
	{
		[SerializeField]
		Text _text;

		public void Initialize(int soulAmount)
		{
			var playerItem = App.core.items.FirstOrDefault((a) => a.item_code == "11");
			// A missing entry counts as 0; for example, 1200 held plus 300 displays 1200 and then
			// 1500, both formatted by NumberWithDelimiter.
			int haveSoulNum = (playerItem == null) ? 0:  playerItem.num;
			int finalSoulNum = haveSoulNum + soulAmount;

			string first = haveSoulNum.NumberWithDelimiter ();
			string second = finalSoulNum.NumberWithDelimiter ();
            _text.text = first + "→<color=#d9153a>" + second + "</color>";
		}
	}
}
