/*
 * Switches between the guild tab and the guild-hunt tab. Initialize marks the current tab with its
 * frame, re-enables both buttons, and wires only the other tab's button to its callback. SetActive
 * and SetInActive enable or grey out both buttons together.
 */
namespace Scenes.Guild
{
	using System;
	using UnityEngine;
	using UnityEngine.UI;
	using Jalriren.UI;
	using Jalriren.SceneController;

	/// <summary>
	/// ギルドタブ.
	/// </summary>
	public class GuildTab : MonoBehaviour
	{
		#region Inspector
		[SerializeField] private ShadingButton		_guildButton;
		[SerializeField] private GameObject			_guildButtonFrame;
		[SerializeField] private ShadingButton		_guildHuntButton;
		[SerializeField] private GameObject			_guildHuntButtonFrame;
		#endregion
        
	    public void Initialize(bool isGuildScreen, Action onClickGuildButton = null,  Action onClickGuildHuntButton = null)
		{
			_guildButtonFrame.SetActive(isGuildScreen);
			_guildHuntButtonFrame.SetActive(!isGuildScreen);
            
			this._guildButton.interactable = true;
			this._guildHuntButton.interactable = true;
			SetActive();
            
			// After clearing, the current tab's button gets no listener, so pressing it does
			// nothing. A null callback likewise leaves the other button without a listener.
			_guildButton.onClick.RemoveAllListeners ();
			_guildHuntButton.onClick.RemoveAllListeners ();

			if (isGuildScreen) {
				if (onClickGuildHuntButton != null) {
					_guildHuntButton.onClick.AddListener (() => {
						onClickGuildHuntButton ();
					});
				}
			} else {
				if (onClickGuildButton != null) {
					_guildButton.onClick.AddListener (() => {
						onClickGuildButton ();
					});
				}
			}

		}
		/// <summary>
		/// Both buttons change together. The child named Image is tinted white here and gray in
		/// SetInActive to show the state.
		/// </summary>
		public void SetActive()
		{
			this._guildButton.enabled = true;
			this._guildButton.FindDeep("Image", true).GetComponent<Image>().color = Color.white;
			this._guildHuntButton.enabled = true;
			this._guildHuntButton.FindDeep("Image", true).GetComponent<Image>().color = Color.white;
		}

		public void SetInActive()
		{
			this._guildButton.enabled = false;
			this._guildButton.FindDeep("Image", true).GetComponent<Image>().color = Color.gray;
			this._guildHuntButton.enabled = false;
			this._guildHuntButton.FindDeep("Image", true).GetComponent<Image>().color = Color.gray;
		}
	}
}
