/*
 * Shows one hunting message as its content followed by its publish time in parentheses, with that
 * time computed against App.Now.
 */
namespace Scenes.Guild
{
	using UnityEngine;
	using UnityEngine.UI;
	using Jalriren.Core;
	using Jalriren.VO;
	using Jalriren.SceneController;
	using Scenes.Shared;

	public class HuntingMessageListItem : MonoBehaviour
	{
		#region Inspector
		[SerializeField] private Text _messageText;
		#endregion

		#region プロパティー
		private HuntingMessageVO _huntingMessageVO;
		#endregion

		#region API
		public void Initialize(HuntingMessageVO huntingMessageVO) {
			_huntingMessageVO = huntingMessageVO;
			_messageText.text = _huntingMessageVO.content + "(" + huntingMessageVO.GetWhenPublished(App.Now) + ")";
		}
		/// <summary>
		/// Recomputes only the time part. Initialize must have run first, or the stored VO is null.
		/// </summary>
		public void UpdateTime() {
			_messageText.text = _huntingMessageVO.content + "(" + _huntingMessageVO.GetWhenPublished(App.Now) + ")";
		}
		#endregion
	}
}
