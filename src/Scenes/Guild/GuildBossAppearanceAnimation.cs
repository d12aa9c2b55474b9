/*
 * Plays a one-shot boss appearance effect as a GoKit tween chain. The blackout fades to half
 * opacity over 1s, then a line widens to 682 over 0.5s while keeping its height, then there is a
 * 2s pause. Next the blackout fades to full over 0.7s, with the callback from StartEffect attached
 * to that tween, followed by a 0.3s pause, about 4.5s in all. When the chain completes, the modal
 * canvas is hidden and the object destroys itself.
 */
using System;
using DG.Tweening;
using Scenes.Shared;
using UnityEngine;
using UnityEngine.Rendering;

namespace Scenes.Guild
{
    public class GuildBossAppearanceAnimation : MonoBehaviour
    {
        [SerializeField]
        private CanvasGroup _blackOut;
        [SerializeField]
        private RectTransform _purpleLine;

        private GoTweenConfig _halfFadeInConfig = new GoTweenConfig().addTweenProperty(new FloatTweenProperty("alpha", 0.5f));
        private GoTweenConfig _fadeInConfig = new GoTweenConfig().addTweenProperty(new FloatTweenProperty("alpha", 1.0f));
        
        private Action _blackOutCallback;
        private GoTweenChain _chain;
        
        public void StartEffect(Action blackOutCallback)
        {
            _blackOutCallback = blackOutCallback;
            
            CanvasModal.Instance.Hide();
            StartAnimation();
        }

        private void StartAnimation()
        {
            var lineT = _purpleLine.sizeDeltaTo(0.5f, new Vector2(682f, _purpleLine.sizeDelta.y));
            
            _chain = new GoTweenChain()
                .append(new GoTween(_blackOut, 1f, _halfFadeInConfig))
                .append(lineT)
                .appendDelay(2f)
                .append(new GoTween(_blackOut, 0.7f, _fadeInConfig, t => _blackOutCallback()))
                .appendDelay(0.3f);

            _chain.setOnCompleteHandler(t =>
            {
                CanvasModal.Instance.Hide();
                Destroy(gameObject);
            });
            
            _chain.play();
        }

        /// <summary>
        /// Destroys the chain if the object goes away before the chain finishes, so no tween keeps
        /// running on destroyed targets.
        /// </summary>
        private void OnDestroy()
        {
            if (_chain != null)
            {
                _chain.destroy();
            }
        }
    }
}
