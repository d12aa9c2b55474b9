/*
 * Holds inspector references to a button, its label and image, and two sprites; no behaviour is
 * defined on it here.
 */
namespace Scenes.Guild
{
	using UnityEngine;
	using UnityEngine.UI;
	using Jalriren.UI;

	/// <summary>
	/// パーティの募集エリア表示コンポーネント
	/// </summary>
	public class HuntDropAreaListItem : MonoBehaviour
	{
		#region Inspector
		[SerializeField] private Button _button;
		[SerializeField] private Text   _text;
		[SerializeField] private Image  _buttonImage;
		[SerializeField] private Sprite _areaSprite;
		[SerializeField] private Sprite _raidSprite;
		#endregion
	}
}
