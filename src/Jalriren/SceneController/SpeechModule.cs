/*
 * Holds the references for a character speech box and manages the single face instance shown in
 * it. Assigning storyFace replaces the previous copy, and SetStoryFaceInverse mirrors the face.
 * Reset clears the texts, the animation, the arrow, the rotation and the face, then hides the box.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
	/// <summary>
	/// キャラクター台詞
	/// </summary>
	public class SpeechModule : MonoBehaviour
	{
		[SerializeField]
		private Transform _characterStoryFaceParent;
		[SerializeField]
		private Text      _nameText;
		[SerializeField]
		private Text      _serifText;
		[SerializeField]
		private GameObject _arrow;
		[SerializeField]
		private Animator _animator;

		/// <summary>
		/// Set from outside this class; Reset clears it to null.
		/// </summary>
		private string _prevSpeakerKind;

		public Text nameText
		{
			get
			{
				return _nameText;
			}
		}

		public Text serifText
		{
			get
			{
				return _serifText;
			}
		}

		public GameObject arrow
		{
			get
			{
				return _arrow;
			}
		}

		public Animator animator
		{
			get
			{
				return _animator;
			}
		}

		public string prevSpeakerKind
		{
			get
			{
				return _prevSpeakerKind;
			}
			set
			{
				_prevSpeakerKind = value;
			}
		}

		private GameObject _storyFaceGO = null;
		public GameObject storyFace
		{
			set
			{
				// The old copy is destroyed first, so at most one face instance exists; assigning
				// null only clears it.
				if (_storyFaceGO != null)
				{
					Destroy(_storyFaceGO);
				}

				if (value != null)
				{
					_storyFaceGO = Instantiate(value);
					// worldPositionStays is false and the anchored position is then zeroed, so the
					// copy sits exactly at the parent's anchor.
					_storyFaceGO.transform.SetParent(_characterStoryFaceParent, false);
				
					var rt = _storyFaceGO.GetRectTransform();
					rt.anchoredPosition = Vector2.zero;
				}
			}
		}

		/// <summary>
		/// キャラクター（顔）を反転させる。
		/// </summary>
		/// <param name="code">反転させる方向</param>
		public void SetStoryFaceInverse(int code)
		{
			if (_storyFaceGO == null)
			{
				Debug.LogWarning("Storyface not found");
				return;
			}

			// Rotates the parent, not the face: 1 turns it 180 degrees about Y to mirror it and 2
			// restores it, while 0 and any other code change nothing.
			switch(code){
				case 0:
					break;
				case 1:
					_characterStoryFaceParent.GetRectTransform().rotation = Quaternion.Euler(0, 180, 0);
					break;
				case 2:
					_characterStoryFaceParent.GetRectTransform().rotation = Quaternion.Euler(0, 0, 0);
					break;
				default:
					break;
			}
		 }

        /// <summary>
        /// リセット
        /// </summary>
        public void Reset()
        {
			if (nameText != null)
			{
				nameText.text = string.Empty;
			}
			if (serifText != null)
			{
				serifText.text = string.Empty;
			}
			if (animator != null)
			{
				animator.Rebind();
			}
			if (arrow != null)
			{
				arrow.SetActive(false);
			}

			// 台詞表示部分の回転をリセット
			_characterStoryFaceParent.GetRectTransform().rotation = Quaternion.Euler(0, 0, 0);

			Destroy(_storyFaceGO);

			gameObject.SetActive(false);

			prevSpeakerKind = null;
        }
    }
}
