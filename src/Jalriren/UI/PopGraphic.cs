/*
 * Gives a UI element a quick grow-and-return pop. PopUp builds a chain that enlarges the
 * RectTransform's size by POP_UP_RATE, pauses, and then tweens back to the size that was read when
 * the call began.
 */
using UnityEngine;

namespace Jalriren.UI
{
    /// <summary>
    /// 少し大きなサイズなった後に戻る演出（リズムが良くなる）
    /// </summary>
    public class PopGraphic : MonoBehaviour
    {
        const float UP_SPEED = 0.5f;
        const float DOWN_SPEED = 0.1f;
        const float POP_UP_RATE = 1.1f;

        RectTransform _rectTransform;

        void Awake()
        {
            _rectTransform = transform.GetComponent<RectTransform>();
        }

        public void PopUp()
        {
            var conf = new GoTweenConfig();
            // For a 100×40 rect, the enlarged target is 110×44.
            conf.sizeDelta(new Vector2(_rectTransform.rect.width * POP_UP_RATE, _rectTransform.rect.height * POP_UP_RATE));
            var goUp = Go.to(transform, UP_SPEED, conf);

            conf = new GoTweenConfig();
            conf.sizeDelta(new Vector2(_rectTransform.rect.width, _rectTransform.rect.height));
            var goDown = Go.to(transform, DOWN_SPEED, conf);

            var tweenCollConfig = new GoTweenCollectionConfig();
            var goTweenChain = new GoTweenChain(tweenCollConfig);
            goTweenChain.append(goUp);
            goTweenChain.appendDelay(DOWN_SPEED);
            goTweenChain.append(goDown);
            // Playback starts 0.2 seconds into the chain, not at its beginning.
            goTweenChain.goToAndPlay(0.2f);
        }
    }
}
