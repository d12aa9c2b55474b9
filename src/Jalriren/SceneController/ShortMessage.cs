/*
 * Shows a brief animated text notice through a single ShortMessage found in the scene. Show
 * replays the animator object with the new text and schedules it to hide after the current
 * animation state's length. A new Show or Hide cancels any pending hide first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Core;
using Jalriren.Sound;
using Jalriren.Util;

namespace Jalriren.SceneController
{
    public class ShortMessage : MonoBehaviour
    {
        private const string AnimName = "short_message";

        /// <summary>
        /// Looked up lazily with FindObjectOfType and cached after the first hit.
        /// </summary>
        public static ShortMessage instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = FindObjectOfType<ShortMessage>();
                }

                return _instance;
            }
        }
        private static ShortMessage _instance;

        [SerializeField] private Animator _animator = null;
        [SerializeField] private Text _text = null;
        [SerializeField] private SEData _se = null;

        private IDisposable _delay;
        /// <summary>
        /// Length of the animator's current state on layer 0, read right after reactivation to time
        /// the hide.
        /// </summary>
        float animSec { get { return _animator.GetCurrentAnimatorStateInfo(0).length; } }

        public static void Show(string message)
        {
            instance.ShowOperation(message);
        }

        public void ShowOperation(string message)
        {
            SoundManager.Instance.PlaySE(_se);
            if (_delay != null)
            {
                _delay.Dispose();
                _delay = null;
            }
            // Turning the object off and on restarts the animation, even if a previous message is
            // still showing.
            _animator.gameObject.SetActive(false);
            _text.text = message;
            _animator.gameObject.SetActive(true);

            // Animatorで通知アニメを終了
            _delay = Utils.DelayCall(animSec, () =>
             {
                 _animator.gameObject.SetActive(false);
                 _delay.Dispose();
             }, false);
        }

        public static void Hide()
        {
            instance.HideOperation();
        }

        public void HideOperation()
        {
            // With no hide pending, the call leaves the object as it is.
            if (_delay != null)
            {
                _delay.Dispose();
                _delay = null; _animator.gameObject.SetActive(false);
            }
        }
    }

}
