/*
 * Shows an image downloaded from a URL on this object's Image, keeping one sprite per URL so a
 * repeated URL shows at once. SetTexture hides the image, then either uses the cached sprite or
 * starts a UniRx web request. That request's result becomes a sprite that is cached and shown only
 * if its URL is still the latest one asked for. Dispose destroys each cached sprite with its
 * texture and cancels the stored requests.
 */
using System;
using System.Collections.Generic;
using UniLinq;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.UI
{
    public class WWWTexture : MonoBehaviour
    {
        private Image _image;

        /// <summary>
        /// Latest URL passed to SetTexture; a reply for an older URL is still cached but not shown,
        /// so the last request wins even when replies arrive out of order.
        /// </summary>
        private string _currentUrl;

        private Image image
        {
            get
            {
                return this._image = this._image ?? GetComponent<Image>();
            }
        }

        private Dictionary<string, Sprite> _cachedSpriteDic = new Dictionary<string, Sprite>();

        /// <summary>
        /// Recreated empty after Dispose has set the field to null, so the component can be used
        /// again.
        /// </summary>
        private Dictionary<string, Sprite> cachedSpriteDic
        {
            get
            {
                if (this._cachedSpriteDic == null)
                {
                    this._cachedSpriteDic = new Dictionary<string, Sprite>();
                }
                return this._cachedSpriteDic;
            }
        }

        private List<IDisposable> _wwwGetters;
        private List<IDisposable> wwwGetters
        {
            get
            {
                if (this._wwwGetters == null)
                {
                    this._wwwGetters = new List<IDisposable>();
                }
                return this._wwwGetters;
            }
        }

        public void SetTexture(string url)
        {
            var stream = new ScheduledNotifier<float>();
            this._currentUrl = url;
            // Cleared to transparent so the previous sprite is not seen while a new one loads; a
            // failed request leaves it hidden.
            this.image.color = Color.clear;
            if (this.cachedSpriteDic.Keys.Contains(url))
            {
                this.image.color = Color.white;
                this.image.sprite = this.cachedSpriteDic[url];
            }
            else
            {
                var getter = ObservableWWW.GetWWW(url, progress: stream).Subscribe(
                    www =>
                    {
                        var texture = www.texture;
                        var sprite
                            = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
                        this.cachedSpriteDic.Add(url, sprite);
                        if (this._currentUrl == url)
                        {
                            this.image.color = Color.white;
                            this.image.sprite = sprite;
                        }
                    },
                    WWWErrorException =>
                    {
                        if (this._currentUrl == url)
                        {
                            this.image.color = Color.clear;
                        }
                        Debug.unityLogger.Log(WWWErrorException);
                    }
                );
                // Kept so Dispose can cancel requests that are still in flight.
                this.wwwGetters.Add(getter);
            }

            // Each call subscribes to this object's destruction, so Dispose releases the sprites
            // and requests when the object goes away.
            this.OnDestroyAsObservable().Subscribe(_ => this.Dispose());
        }

        public void Dispose()
        {
            if (this._cachedSpriteDic != null)
            {
                foreach (var sprite in this._cachedSpriteDic.Values)
                {
                    Destroy(sprite.texture);
                    Destroy(sprite);
                }
                this._cachedSpriteDic.Clear();
                this._cachedSpriteDic = null;
            }

            if (this._wwwGetters != null)
            {
                foreach (var getter in this._wwwGetters)
                {
                    getter.Dispose();
                }
                this._wwwGetters.Clear();
                this._wwwGetters = null;
            }
        }
    }
}
