/*
 * Shows a stamp icon in a balloon that animates itself and then removes itself. Initialize sets
 * the icon, mirrors the background for balloons from the right, and starts a coroutine. After 0.01
 * s the coroutine slides the balloon in through CutInOut, and 1 s later it fades it out. FadeOut
 * moves the balloon up 200 over 2 s while a tween drives _canvasAlpha to 0, then destroys the
 * GameObject. The canvas alpha is routed through a ReactiveProperty subscribed in Awake, so the
 * tween animates the property's Value and each change reaches the CanvasGroup.
 */
using System.Collections;
using System;
using UnityEngine;
using UnityEngine.UI;
using Scenes.Shared.Icon;
using Jalriren.VO;
using Jalriren.UI;
using UniRx;

namespace Scenes.Matching
{
    public class StampBalloon : MonoBehaviour
    {
        [SerializeField] StampIcon _stampIcon;
        [SerializeField] CanvasGroup _canvasGroup;
        [SerializeField] RawImage _bgImage;
        [SerializeField] CutInOut _cutInOut;

        ReactiveProperty<float> _canvasAlpha = new ReactiveProperty<float>(1f);

        private void Awake()
        {
            _canvasAlpha.Subscribe(a => { if (_canvasGroup != null){ _canvasGroup.alpha = a; } });
        }

        public void Initialize(StampMasterVO vo, int partyOrder, bool isFromRight, bool isSenter)
        {
            // A negative partyOrder returns before any setup, so this code neither animates nor
            // destroys the balloon.
            if (partyOrder < 0) return;

            _stampIcon.Initialize(vo);
            if (isFromRight) _bgImage.transform.localScale = new Vector3(-1, 1, 1);
            StartCoroutine(StartAnimation(isFromRight, isSenter));
        }

        IEnumerator StartAnimation(bool isFromRight, bool isSenter)
        {
            yield return new WaitForSeconds(0.01f);
            Cutin(isFromRight, isSenter);
            yield return new WaitForSeconds(1f);
            FadeOut();
        }

        public void Cutin(bool isFromRight, bool isSenter)
        {
            Vector2 targetPos = (transform as RectTransform).anchoredPosition;
            bool isBattle = Jalriren.Core.App.core.currentRaidBattle != null;

            Vector2 startPos = new Vector2(0, 0);
            // A centred balloon starts 20 above its target during a raid battle, or at y -60
            // otherwise. A side balloon starts 350 off to its side at the target's height. For
            // example, a target of (10, 40) from the right starts at (350, 40).
            if (isSenter)
            {
                if (isBattle)
                {
                    startPos = new Vector2(targetPos.x, targetPos.y + 20);
                }
                else
                {
                    startPos = new Vector2(targetPos.x, -60);
                }
            }
            else
            {
                startPos = !isFromRight ? new Vector2(-350, targetPos.y) : new Vector2(350, targetPos.y);
            }
            _cutInOut.StartFadeIn(0.25f, startPos);
        }

        public void FadeOut()
        {
            RectTransform rect = transform as RectTransform;
            Vector2 targetPos = (transform as RectTransform).anchoredPosition;
            GoTweenFlow _tween = new GoTweenFlow();
            var moveTween = rect.anchoredPositionTo(2.0f, new Vector2(targetPos.x, targetPos.y + 200), GoEaseType.Linear);
            var alphaTween = AlphaTween();

            // The move starts at 0 s and lasts 2 s. The alpha tween starts at 1 s and lasts 1 s,
            // so both finish together before the completion handler destroys the balloon.
            _tween.insert(0, moveTween);
            _tween.insert(1, alphaTween);

            _tween.setOnCompleteHandler(t =>
            {
                t.destroy();
                Destroy(this.gameObject);
            });
            _tween.play();
        }

        public GoTween AlphaTween()
        {
            var config = new GoTweenConfig();
            config.floatProp("Value", 0, false);

            return new GoTween(_canvasAlpha, 1f, config);
        }

        enum STATE
        {
            CREATED = 1,
            INFLATING,
            RELEASED
        }
    }
}
