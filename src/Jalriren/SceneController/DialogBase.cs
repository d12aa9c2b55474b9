/*
 * Base class for animated dialogs. Open activates the object, makes sure a CanvasGroup exists and
 * plays the in clip, while mode moves through Opening, Opened, Closing and Closed. Close blocks
 * input and starts CloseOperation. CloseOperation rejects a close that comes before Opened, then
 * plays the out clip or the in clip backwards. It fires onBeforeClose, waits the clip length and
 * destroys the object. The Animator runs on unscaled time and the waits use
 * WaitForSecondsRealtime, so dialogs still animate while Time.timeScale is zero.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Jalriren.SceneController
{
	public abstract class DialogBase : MonoBehaviour
	{
		public enum Mode
		{
			None,
			Closed,
			Opening,
			Opened,
			Closing
		}

		public Mode mode
		{
			get;
			protected set;
		}

		/// <summary>
		/// Runs when a destroying close begins. DialogManager appends modal teardown and chained
		/// opens to it, and Dispose clears it.
		/// </summary>
		public Action onBeforeClose;

		private Animator _animator;

		private CanvasGroup _canvasGroup;

		public virtual Action onClickModal
		{
			get
			{
				return new Action(this.Close);
			}
		}

		protected virtual string InAnimName
		{
			get
			{
				return "dialog_in";
			}
		}

		/// <summary>
		/// An empty name means there is no separate out clip, and CloseOperation then plays the in
		/// clip in reverse.
		/// </summary>
		protected virtual string OutAnimName
		{
			get
			{
				return string.Empty;
			}
		}

		public virtual float modalAlpha
		{
			get
			{
				return 0.5f;
			}
		}

		protected Animator animator
		{
			get
			{
				this._animator = this._animator ?? base.GetComponent<Animator>();
				return this._animator;
			}
		}

		private float animSec
		{
			get
			{
				// Length of the state now on layer 0, used as the time to wait for open and close.
				return this.animator.GetCurrentAnimatorStateInfo(0).length;
			}
		}

		public virtual void Open()
		{
			base.gameObject.SetActive(true);
			this._canvasGroup = base.GetComponent<CanvasGroup>();
			if (this._canvasGroup == null)
			{
				this._canvasGroup = base.gameObject.AddComponent<CanvasGroup>();
			}
			base.StartCoroutine(this.OpenOperation());
		}

		/// <summary>
		/// Protected so subclasses can replay the open sequence without reactivating the object, as
		/// GetItemDialog does when it changes pages.
		/// </summary>
		protected IEnumerator OpenOperation()
		{
			this.mode = Mode.Opening;
			this.animator.updateMode = AnimatorUpdateMode.UnscaledTime;
			this.animator.Play(Animator.StringToHash(this.InAnimName), 0, 0f);
			yield return new WaitForSecondsRealtime(this.animSec);
			this.mode = DialogBase.Mode.Opened;
			yield return null;
		}

		public void Close()
		{
			// Blocks input at once, before the coroutine checks the mode. A rejected close turns
			// it back on.
			if (this._canvasGroup != null)
			{
				this._canvasGroup.interactable = false;
			}
			base.StartCoroutine(this.CloseOperation(true));
		}

		protected virtual IEnumerator CloseOperation(bool destroy)
		{
			// A close that arrives before the open finishes is dropped. Interaction is turned back
			// on so the user can try again once the dialog is Opened.
			if (this.mode != DialogBase.Mode.Opened)
			{
				Debug.unityLogger.LogWarning("Warning", "ダイアログが開き終わる前です");
				if (this._canvasGroup != null)
				{
					this._canvasGroup.interactable = true;
				}
			}
			else
			{
				this.mode = DialogBase.Mode.Closing;
				if (string.IsNullOrEmpty(this.OutAnimName))
				{
					// Sets the Animator float Speed to -1 and starts the in clip at normalized
					// time 1, so the open animation runs from its end.
					this.animator.SetFloat("Speed", -1f);
					this.animator.Play(Animator.StringToHash(this.InAnimName), 0, 1f);
				}
				else
				{
					this.animator.Play(Animator.StringToHash(this.OutAnimName), 0, 0f);
				}
				if (this.onBeforeClose != null)
				{
					// Only destroying closes fire the callback, so a close used for paging leaves
					// the modal and any chained dialogs alone.
					if (destroy)
					{
						this.onBeforeClose();
					}
				}
				yield return new WaitForSecondsRealtime(this.animator.GetCurrentAnimatorStateInfo(0).length);
				this.mode = DialogBase.Mode.Closed;
				// Waits one more frame after Closed before the object is destroyed.
				yield return null;
				if (destroy)
				{
					this.Dispose();
				}
			}
			yield break;
		}

		protected virtual void Dispose()
		{
			this.onBeforeClose = null;
			UnityEngine.Object.Destroy(base.gameObject);
		}
	}
}
