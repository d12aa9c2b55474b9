/*
 * Shows, edits and clears one saved raid recruitment comment in a speech balloon. Initialize loads
 * the text persisted in the RaidCommentText singleton, the comment button replaces it through an
 * input dialog, and the delete button empties it. Both edit paths save the singleton and then run
 * the optional callback given to Initialize.
 */
using System;
using Jalriren.Core;
using Jalriren.SceneController;
using UnityEngine;
using UnityEngine.UI;

namespace Scenes.Matching
{
	public class RaidComment : MonoBehaviour {

		[SerializeField] private GameObject _commentBalloon;
		[SerializeField] private Text _commentBalloonText;
		[SerializeField] private GameObject _deleteButtonGO;
		[SerializeField] private GameObject _inputCommentDialog;

		/// <summary>
		/// Set by Initialize; while null, edits are still saved but nobody is notified.
		/// </summary>
		private Action _callback = null;

		public void Initialize( Action callback=null ) {
			_callback=callback;
			gameObject.SetActive( true );

			var commentText = SavableSingleton<RaidCommentText>.Instance.commentText;
			_commentBalloonText.text=commentText;
			var hasRaidComment = !string.IsNullOrEmpty( commentText );
			_commentBalloon.SetActive( hasRaidComment );
			_deleteButtonGO.SetActive( hasRaidComment );
		}

		/// コメントボタンが押された
		public void OnClickCommentButton() {
			var dialog = Instantiate( _inputCommentDialog ).GetComponent<InputCommentDialog>();
			dialog.Initialize( ( commentText ) => {
				dialog.Close();
				_commentBalloonText.text=commentText;
				// An empty result hides the balloon and the delete button, so submitting empty
				// text acts like deleting, apart from the message shown.
				var hasComment = commentText.Length>0;
				_commentBalloon.SetActive( hasComment );
				_deleteButtonGO.SetActive( hasComment );
				SavableSingleton<RaidCommentText>.Instance.commentText=commentText;
				SavableSingleton<RaidCommentText>.Instance.Save();
				ShortMessage.Show( "募集コメントを設定しました" );

				if( _callback!=null ) {
					_callback();
				}
			} );
			DialogManager.Open( dialog );
		}

		public void OnClickDeleteButton() {
			_commentBalloonText.text=string.Empty;
			_commentBalloon.SetActive( false );
			_deleteButtonGO.SetActive( false );
			SavableSingleton<RaidCommentText>.Instance.commentText=string.Empty;
			SavableSingleton<RaidCommentText>.Instance.Save();
			if( _callback!=null ) {
				_callback();
			}
		}
	}
}
