/*
 * Shows a guide message in a dialog whose modal background alpha is 0, and runs the caller's
 * action just before the dialog closes.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.Sound;

namespace Jalriren.SceneController
{
    /// <summary>
    /// チュートリアルナビダイアログ ガイドNPCの吹き出しが表示されているエリアに被らないように表示する
    /// </summary>
    public class NavigationMessageDialog : DialogBase
    {
        /// <summary>
        /// アラートメッセージテキスト
        /// </summary>
        [SerializeField] Text _messageText;

        public override float modalAlpha
        {
            get { return 0f; }
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="message">GuideNPCのメッセージ</param>
        /// <param name="callback">本ダイアログを閉じた時のコールバック</param>
        public void Initialize(string message, Action callback)
        {
            // Uses +=, so each Initialize call adds another handler, and calling it twice runs
            // both on close.
            onBeforeClose += callback;
            _messageText.text = message;
        }
    } 
}
