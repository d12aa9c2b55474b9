/*
 * Shows a full-screen loading modal that can carry an image or text tip and fades in and out. Show
 * and Hide both animate a ReactiveProperty with a GoKit tween, and the subscription made in Awake
 * copies each value into the CanvasGroup alpha. Hide can delay the fade with a coroutine, and Show
 * cancels that pending coroutine. Each new fade destroys the previous tween, so only one tween
 * drives the alpha.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UniRx;
using Jalriren.Core;
using Jalriren.VO;

namespace Jalriren.SceneController
{
	public class HTTPConnectionModal : MonoBehaviour
	{
		[SerializeField] private GameObject _textTips;
		[SerializeField] private Text _textTipsText;
		[SerializeField] private GameObject _imageTips;
		[SerializeField] private GameObject _loadingIcon;
		[SerializeField] private RawImage _backgroundImage;
		[SerializeField] private CanvasGroup _canvasGroup;
		private GoTween _canvasAlphaTween;
		private ReactiveProperty<float> _canvasAlpha = new ReactiveProperty<float>(0);
		private IEnumerator _currentEnumerator;


		private void Awake()
		{
			this._canvasAlpha.Subscribe(alpha =>
			{
				this._canvasGroup.alpha = alpha;
			});
		}


		/// <summary>
		/// モーダル表示
		/// </summary>
		/// <param name="tipsMasterVO">表示するTips</param>
		/// <param name="showLoadingIcon">ローディングアイコンを表示するかどうか</param>
		public void Show(TipsMasterVO tipsMasterVO = null, bool showLoadingIcon = true)
		{
			DisposeEnumerator();
			this.TweenCanvasAlpha(1f, 0.2f);

			// When the modal is already visible, the fade back to full alpha is the only effect;
			// the tips and loading icon keep what the first Show set.
			if (this.gameObject.activeSelf)
			{
				return;
			}

			this._textTips.SetActive(false);
			this._imageTips.SetActive(false);
			this._backgroundImage.color = Color.black;
			if (tipsMasterVO != null)
			{
				if (tipsMasterVO.HasImage)
				{
					// An image tip is used only if its asset is already in
					// assetBundleNameToAssetMap. Otherwise a text tip from App.core.tips is tried,
					// and if that has no text either, the background turns transparent.
					if (SceneLoader.Instance.assetBundleNameToAssetMap.ContainsKey(tipsMasterVO.image_path))
					{
						this._imageTips.SetActive(true);
						this._imageTips.GetComponent<RawImage>()
							.texture = (Texture2D) SceneLoader.Instance.assetBundleNameToAssetMap[tipsMasterVO.image_path];
					}
					else
					{
						var textTips = App.core.tips.GetTextTips();
						if (!string.IsNullOrEmpty(textTips.content))
						{
							this._textTips.SetActive(true);
							this._textTipsText.text = textTips.content;
						}
						else
						{
							this._backgroundImage.color = new Color(0, 0, 0, 0);
						}
					}
				}
				else if (!string.IsNullOrEmpty(tipsMasterVO.content))
				{
					this._textTips.SetActive(true);
					this._textTipsText.text = tipsMasterVO.content;
				}
				else
				{
					this._backgroundImage.color = new Color(0, 0, 0, 0);
				}
			}
			else
			{
				this._backgroundImage.color = new Color(0, 0, 0, 0);
			}

			this._loadingIcon.SetActive(showLoadingIcon);

			this.gameObject.SetActive(true);
		}


		public void Hide(bool wait = false)
		{
			DisposeEnumerator();


			// With wait, the modal stays up for 0.4 seconds before a 0.2 second fade. When it is
			// inactive or wait is false, it fades at once. In both cases the object is deactivated
			// when the fade ends.
			if (wait && this.gameObject.activeSelf)
			{
				this._currentEnumerator = this.HideModalEnumerator();
				this.StartCoroutine(this._currentEnumerator);
			}
			else
			{
				this.TweenCanvasAlpha(0, 0.2f, () =>
				{
					this.gameObject.SetActive(false);
				});
			}
		}


		private IEnumerator HideModalEnumerator()
		{
			yield return new WaitForSeconds(0.4f);
			this.TweenCanvasAlpha(0, 0.2f, () =>
			{
				this.gameObject.SetActive(false);
			});
		}


		private void DisposeEnumerator()
		{
			if (this._currentEnumerator != null)
			{
				this.StopCoroutine(this._currentEnumerator);
				this._currentEnumerator = null;
			}
		}


		private void DisposeTween()
		{
			if (this._canvasAlphaTween != null)
			{
				this._canvasAlphaTween.destroy();
				this._canvasAlphaTween = null;
			}
		}


		private void TweenCanvasAlpha(float alpha, float duration, Action onEnd = null)
		{
			this.DisposeTween();
			var config = new GoTweenConfig();
			// The tween animates the "Value" property of _canvasAlpha, found by name.
			config.floatProp("Value", alpha);
			this._canvasAlphaTween = Go.to(this._canvasAlpha, duration, config);
			this._canvasAlphaTween.setOnCompleteHandler(t =>
			{
				if (onEnd != null)
				{
					onEnd();
				}

				this._canvasAlphaTween.destroy();
				this._canvasAlphaTween = null;
			});
			this._canvasAlphaTween.play();
		}
	}
}
