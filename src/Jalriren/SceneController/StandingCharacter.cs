/*
 * Shows one standing character. Initialize makes it transparent, then loads a face scene prefab,
 * an optional effect texture and a mirror setting into it. FadeIn, FadeOut and Shake animate the
 * character. The fade and shake tweens are built paused in Awake, and their callbacks keep
 * _currentTween and the mode property in step, so FinishCurrentAnimation can complete a tracked
 * tween before the next one starts. Brighten and Darken tint the images of the current face scene
 * white or gray.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Jalriren.SceneController
{
    /// <summary>
    /// スタンディングキャラクター
    /// </summary>
    [RequireComponent(typeof(CanvasGroup))]
    public class StandingCharacter : MonoBehaviour
	{
        /// <summary>
        /// シェイカー
        /// </summary>
        private class Shaker
        {
            /// <summary>
            /// Flips between 1 and -1 on every read of shakedSin.
            /// </summary>
            private int sign = 1;

            public Shaker(float angle = 0f)
            {
                this.angle = angle;
            }

			/// <summary>
			/// シェイクの量。
			/// </summary>
            public float angle { get; set; }
            /// <summary>
            /// シェイクの算出用角度を取得
            /// </summary>
            public float sin
            {
                get
                {
                    // Converts the angle from degrees to radians before taking the sine; for
                    // example, 90 gives 1 and 180 gives about 0.
                    return (float)Math.Sin(Math.PI * angle / 180);
                }
            }
            /// <summary>
            /// 現在のシェイク量を取得
            /// </summary>
            public float shakedSin
            {
                get
                {
                    // Every read flips the sign and changes state, so two reads in the same frame
                    // return opposite values.
                    sign *= -1;
                    return sin * sign;
                }
            }
        }
        /// <summary>
        /// 更新モード
        /// </summary>
        /// <value>更新モード</value>
        public enum Mode
        {
            None,
            /// <summary>
            /// フェードイン：開始
            /// </summary>
            FadeInStart,
            /// <summary>
            /// フェードイン：実施中
            /// </summary>
            FadingIn,
            /// <summary>
            /// フェードイン：終了
            /// </summary>
            FadeInFinish,
            /// <summary>
            /// フェードアウト：開始
            /// </summary>
            FadeOutStart,
            /// <summary>
            /// フェードアウト：実施中
            /// </summary>
            FadingOut,
            /// <summary>
            /// フェードアウト：終了
            /// </summary>
            FadeOutFinish,
            /// <summary>
            /// シェイク：開始
            /// </summary>
            ShakeStart,
            /// <summary>
            /// シェイク：実施中
            /// </summary>
            Shaking,
            /// <summary>
            /// シェイク：終了
            /// </summary>
            ShakeFinish,
        }
        /// <summary>
        /// フェード時間
        /// </summary>
        private const float FADE_DURATION = 1.0f;
        /// <summary>
        /// シェイク時間
        /// </summary>
        private const float SHAKE_DURATION = 0.5f;
        /// <summary>
        /// 更新モード
        /// </summary>
        private Mode _mode = Mode.None;
        public Mode mode
        {
            get
            {
                return _mode;
            }
            private set
            {
                // Logs only when the mode actually changes, not on every repeated onUpdate
                // assignment.
                if (_mode != value)
                {
                    Debug.Log(_mode.ToString() + " -> " + value.ToString());
                }
                _mode = value;
            }
        }

		/// <summary>
		/// スタンディングキャラクターの情報
		/// </summary>
		[SerializeField]
        private CanvasGroup _canvasGroup;
        /// <summary>
        /// キャラクター画像
        /// </summary>
        [SerializeField]
        private Image _characterImage;
        /// <summary>
        /// エフェクト画像
        /// </summary>
        [SerializeField]
        private RawImage _effectImage;
        /// <summary>
        /// フェイスシーンの表示用ゲームオブジェクト。
        /// </summary>
        private GameObject _faceScene = null;

        /// <summary>
        /// フェードインのトゥイーン
        /// </summary>
        private GoTween _fadeInTween;
        /// <summary>
        /// フェードアウトのトゥイーン
        /// </summary>
        private GoTween _fadeOutTween;
        /// <summary>
        /// シェイクのトゥイーン
        /// </summary>
        private GoTween _shakeTween;
        /// <summary>
        /// シェイカー
        /// </summary>
        private Shaker _shaker;
        /// <summary>
        /// 再生中のトゥイーン
        /// </summary>
        private GoTween _currentTween;
        /// <summary>
        /// Unity calls this in the editor when the component is added or reset; it fills the
        /// CanvasGroup and CharacterImage references but not the effect image.
        /// </summary>
        void Reset()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _characterImage = this.FindDeep("CharacterImage").GetComponent<Image>();
        }

        void Awake()
        {
            // The shaker must exist before CreateShakeTween runs, because that tween animates the
            // shaker's angle property.
            _shaker = new Shaker();

            _fadeInTween = CreateFadeInTween();
            _fadeOutTween = CreateFadeOutTween();
            _shakeTween = CreateShakeTween(_shaker);
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="name">名前</param>
        /// <param name="faceSceneGO">フェイスシーン</param>
        /// <param name="inverseKind">反転の種類</param>
        /// <param name="symbolTexture">エフェクトのテクスチャ</param>
        public void Initialize(string name,GameObject faceSceneGO,int inverseKind, Texture2D symbolTexture = null)
        {
            // The character starts fully transparent, so FadeIn is needed to make it visible.
            _canvasGroup.alpha = 0;
            UpdateNameAndGameObject(name, faceSceneGO, inverseKind, symbolTexture);
        }

        /// <summary>
        /// 反転、フェイスシーン、エフェクトを更新する
        /// </summary>
        public void UpdateNameAndGameObject(string name,GameObject faceSceneGO, int inverseKind, Texture2D symbolTexture = null)
        {
            var faceSceneRect = _characterImage.GetComponent<RectTransform>();
			var symbolRect = _effectImage.GetComponent<RectTransform>();

			// A kind of 0 keeps the current mirroring; 1 sets the x scale to -1, and any other
			// value sets it to 1.
			if (inverseKind != 0)
            {
				var newScale = faceSceneRect.localScale;
                newScale.x = inverseKind == 1 ? -1 : 1;
                faceSceneRect.localScale = newScale;

                // This is read from the character scale updated just above, so the effect image
                // also takes the character's y and z scale.
                var newScaleSymbol = faceSceneRect.localScale;
                newScaleSymbol.x = inverseKind == 1 ? -1 : 1;
                symbolRect.localScale = newScaleSymbol;

                Debug.Log(_characterImage.name + ": " + inverseKind);
            }

            if (faceSceneGO != null)
            {
                // The flag stays true only when no existing child has the prefab's name. A
                // matching child is kept and every other child is destroyed, so an unchanged face
                // is not rebuilt.
                var hasThisTexture = true;

                // 同名のテクスチャがあるかどうかを判定
                foreach (Transform child in _characterImage.transform)
                {
                    if (child.name != faceSceneGO.name)
                    {
                        Destroy(child.gameObject);
                    } else {
                        hasThisTexture = false;
                    }
                }

                // 同名のものが無ければ新しいフェイスシーンを生成
                if(hasThisTexture)
                {
                    // The copy is renamed to the prefab name, replacing the default "(Clone)"
                    // name, so the name check above matches it on the next update.
                    _faceScene = Instantiate(faceSceneGO);
                    _faceScene.name = faceSceneGO.name;
                    _faceScene.transform.SetParent(_characterImage.transform, false);

                    foreach(Transform t in _faceScene.transform)
                    {
                        // Each direct child must have an Image component; all of them are reset to
                        // white, the same state that Brighten sets.
                        t.GetComponent<Image>().color = Color.white;
                    }
                }

            }

            // A null texture hides the effect image; otherwise the image is shown with the new
            // texture.
            if (symbolTexture != null)
            {
                _effectImage.gameObject.SetActive(true);
                _effectImage.texture = symbolTexture;
            }
            else
            {
                _effectImage.gameObject.SetActive(false);
            }

        }

        /// <summary>
        /// 更新
        /// </summary>
        void Update()
        {
            switch (mode)
            {
                case Mode.FadeInStart:
                    break;
                case Mode.FadingIn:
                    break;
                case Mode.FadeInFinish:
                    break;
                case Mode.FadeOutStart:
                    break;
                case Mode.FadingOut:
                    break;
                case Mode.FadeOutFinish:
                    break;
                case Mode.ShakeStart:
                    break;
                case Mode.Shaking:
                    break;
                case Mode.ShakeFinish:
                    break;
            }
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public void Dispose()
        {
            // Clears the sprite and parks every tween at its start, paused; the tweens stay alive
            // so they can be reused.
            _characterImage.sprite = null;
            _fadeInTween.goTo(0);
            _fadeInTween.pause();
            _fadeOutTween.goTo(0);
            _fadeOutTween.pause();
            _shakeTween.goTo(0);
            _shakeTween.pause();
            _currentTween = null;
        }

        /// <summary>
        /// フェードインのトゥイーンを作成
        /// </summary>
        /// <returns>フェードインのトゥイーン</returns>
        private GoTween CreateFadeInTween()
        {
            var config = new GoTweenConfig();
            // Tweens the CanvasGroup alpha to 1 over FADE_DURATION, which is one second.
            config.floatProp("alpha", 1.0f);
            config.onBegin((_tween) =>
            {
                // Alpha is forced to 0 at the start and set to 1 on completion, so the fade always
                // covers the full 0-to-1 range and ends exactly opaque.
                _canvasGroup.alpha = 0.0f;
                _currentTween = _fadeInTween;
                mode = Mode.FadeInStart;
            });
            config.onUpdate((_tween) =>
            {
                mode = Mode.FadingIn;
            });
            config.onComplete((_tween) =>
            {
                _canvasGroup.alpha = 1.0f;
                _currentTween = null;
                mode = Mode.FadeInFinish;
            });

            GoTween tween = Go.to(_canvasGroup, FADE_DURATION, config);
            tween.autoRemoveOnComplete = false;
            tween.goTo(0f);
            tween.pause();

            return tween;
        }

        /// <summary>
        /// フェードアウトのトゥイーンを作成
        /// </summary>
        /// <returns>フェードアウトのトゥイーン</returns>
        private GoTween CreateFadeOutTween()
        {
            var config = new GoTweenConfig();
            config.floatProp("alpha", 0.0f);
            config.onBegin((_tween) =>
            {
                // Mirrors the fade-in: alpha is forced to 1 at the start, tweened to 0, and set to
                // exactly 0 on completion.
                _canvasGroup.alpha = 1.0f;
                _currentTween = _fadeOutTween;
                mode = Mode.FadeOutStart;
            });
            config.onUpdate((_tween) =>
            {
                mode = Mode.FadingOut;
            });
            config.onComplete((_tween) =>
            {
                _canvasGroup.alpha = 0.0f;
                _currentTween = null;
                mode = Mode.FadeOutFinish;
            });

            GoTween tween = Go.to(_canvasGroup, FADE_DURATION, config);
            tween.autoRemoveOnComplete = false;
            tween.goTo(0f);
            tween.pause();

            return tween;
        }

        /// <summary>
        /// シェイクのトゥイーンを作成
        /// </summary>
        /// <param name="shaker">シェイカー</param>
        /// <returns>シェイクのトゥイーン</returns>
        private GoTween CreateShakeTween(Shaker shaker)
        {
            var config = new GoTweenConfig();
            // Tweens the shaker's angle to 180 over SHAKE_DURATION, which is half a second;
            // onBegin first resets the angle to 0.
            config.floatProp("angle", 180.0f);
            config.onBegin((_tween) =>
            {
                shaker.angle = 0.0f;
                _currentTween = _shakeTween;
                mode = Mode.ShakeStart;
            });
            config.onUpdate((_tween) =>
            {
                var localPosition = _characterImage.rectTransform.localPosition;
                // Sets x to plus or minus 25 times sin(angle), with the sign alternating on each
                // update. The swing grows to 25 units at 90 degrees and falls back toward 0 at
                // 180; for example, 30 degrees gives ±12.5.
                localPosition.x = shaker.shakedSin * 25;
                _characterImage.rectTransform.localPosition = localPosition;
                mode = Mode.Shaking;
            });
            config.onComplete((_tween) =>
            {
                _currentTween = null;
                mode = Mode.ShakeFinish;
            });

            GoTween tween = Go.to(shaker, SHAKE_DURATION, config);
            tween.autoRemoveOnComplete = false;
            tween.goTo(0f);
            tween.pause();

            return tween;
        }

        /// <summary>
        /// フェードイン
        /// </summary>
        public void FadeIn()
        {
            FinishCurrentAnimation();
            // The old tween is destroyed and a new one is built before playing, so each fade-in
            // runs on a freshly configured tween.
            _fadeInTween.destroy();
            _fadeInTween = CreateFadeInTween();
            _fadeInTween.goToAndPlay(0f);
        }

        /// <summary>
        /// フェードアウト
        /// </summary>
        public void FadeOut()
        {
            FinishCurrentAnimation();
            // Rebuilds the fade-out tween in the same way before playing it.
            _fadeOutTween.destroy();
            _fadeOutTween = CreateFadeOutTween();
            _fadeOutTween.goToAndPlay(0f);
        }

        /// <summary>
        /// 横に振動させる。
        /// </summary>
        public void Shake()
        {
            FinishCurrentAnimation();
            // Uses the shake extension on the CanvasGroup transform for 0.4 seconds with a
            // position magnitude of 0.15 on x only. This shake is not stored in _currentTween, so
            // FinishCurrentAnimation does not end it.
            _canvasGroup.transform.shake(0.4f, new Vector3(0.15f, 0f, 0f), GoShakeType.Position, 1, false);
        }

        /// <summary>
        /// 現在のアニメーションを終わらせる
        /// </summary>
        public void FinishCurrentAnimation()
        {
            if (_currentTween != null)
            {
                Debug.Log("FinishCurrentAnimation");
                // complete() jumps the tween to its end; the reference is also cleared here, so a
                // second call does nothing.
                _currentTween.complete();
                _currentTween = null;
            }
        }

        /// <summary>
        /// フェイスシーンを明るくする。
        /// </summary>
        public void Brighten()
        {
            // Only the direct children of the current face scene are tinted; nothing happens
            // before a face scene has been created.
            if(_faceScene != null)
            {
            	foreach(Transform t in _faceScene.transform)
            	{
                	t.GetComponent<Image>().color = Color.white;
            	}
            }        	
        }

        /// <summary>
        /// フェイスシーンを暗くする。
        /// </summary>
        public void Darken()
        {
            if(_faceScene != null)
            {
            	foreach(Transform t in _faceScene.transform)
            	{
                	// Gray dims every direct child image, and Brighten sets them back to white.
                	t.GetComponent<Image>().color = Color.gray;
            	}
            }  
        }
    }
}
