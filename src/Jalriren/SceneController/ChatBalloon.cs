/*
 * Shows a chat message in a balloon that fades in through its CanvasGroup and fades out after a
 * delay. The sender name, or the stamp name when the message is a stamp, is joined to the text.
 * Each new notification replaces any pending fade-out timer, so only the latest message's timer
 * triggers FadeOut. FadeIn and FadeOut share one tween field and kill the running tween first.
 * Awake must run before Notify because it caches the CanvasGroup and starts it transparent.
 */
using DG.Tweening;
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Extensions;

namespace Jalriren.SceneController
{
    [RequireComponent(typeof(CanvasGroup))]
    public class ChatBalloon : MonoBehaviour
    {
        [SerializeField] private GameObject _container;
        [SerializeField] private Text _textField;
        [SerializeField] private GameObject _badge;

        private static readonly int MAX_MESSAGE_LENGTH = 25;
        private static readonly int NOTIFICATION_SECONDS = 5;
        private static readonly float FADING_SECONDS = 0.5f;

        private CanvasGroup _canvasGroup;
        private IDisposable _subscription;
        private Tweener _tweenner;

        private void Awake()
        {
            _canvasGroup = GetComponent<CanvasGroup>();
            _canvasGroup.alpha = 0;
        }

        public void Notify(Jalriren.VO.MessageVO messageVO)
        {
            var playerVO = messageVO.playerVOBase;
            var name = playerVO != null ? playerVO.name + "：" : string.Empty;
            var content = messageVO.IsStamp ? messageVO.stampDisplayName : messageVO.content;
            var message = name + content;
            _textField.text = message.ToMinistry(MAX_MESSAGE_LENGTH);
            _textField.color = messageVO.message_type == 4
                ? new Color(1, 0.78039217f, 0.54509807f)
                : Color.white;

            // Only Close turns the badge off, so once a type-10 message shows it, later
            // notifications keep it visible.
            if (messageVO.message_type == 10)
            {
                _badge.SetActive(true);
            }

            FadeIn();

            if (_subscription != null)
            {
                _subscription.Dispose();
            }
            _subscription = Jalriren.Util.Utils.DelayCall(NOTIFICATION_SECONDS, FadeOut);
        }

        /// <summary>
        /// Hides the balloon at once without killing the tween or the timer, so a pending FadeOut
        /// can still run afterwards.
        /// </summary>
        public void Close()
        {
            _container.SetActive(false);
            _badge.SetActive(false);
        }

        private void FadeIn()
        {
            CancelFading();
            _container.SetActive(true);
            _tweenner = _canvasGroup.DOFade(1, FADING_SECONDS);
        }

        private void FadeOut()
        {
            CancelFading();
            // DOTween's Kill does not fire OnComplete, so a FadeIn that cuts this fade short
            // leaves the container active.
            _tweenner = _canvasGroup.DOFade(0, FADING_SECONDS)
                .OnComplete(() => _container.SetActive(false));
        }

        private void CancelFading()
        {
            if (_tweenner == null) return;
            _tweenner.Kill();
            _tweenner = null;
        }
    }
}
