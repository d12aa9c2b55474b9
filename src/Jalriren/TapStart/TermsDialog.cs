/*
 * Terms-of-service dialog: Initialize stores the agree action, the agree button closes the dialog
 * and then runs that action, and the terms button opens the terms page in the in-app web view.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Jalriren.SceneController;
using Jalriren.Core;
using Jalriren.Util;
using Jalriren;

namespace Jalriren.TapStart
{
    /// <summary>
    /// 利用規約画面（タイトル画面用の遷移前ダイアログ）
    /// </summary>
    public class TermsDialog : DialogBase
    {
        /// <summary>
        /// 同意ボタンを押下した時の処理
        /// </summary>
        public Action _onClickAgree;

        /// <summary>
        /// 利用規約画面初期化処理
        /// </summary>
        public void Initialize(Action onClickAgree)
        {
            _onClickAgree = onClickAgree;
        }

        /// <summary>
        /// 同意ボタンを押下した際の処理
        /// </summary>
        public void OnClickAgreeButton()
        {
            Close();
            // Initialize must have been called first, or _onClickAgree is null and Invoke throws.
            _onClickAgree.Invoke();
        }

        /// <summary>
        /// 利用規約を開く処理
        /// </summary>
        public void OnClickTermsButton()
        {
            string url = ServerConfig.Instance.siteHost + "/terms";
            App.webView.Show(url, "利用規約");
        }

        protected override void Dispose()
        {
            // Releases the callback so the dialog no longer holds the controller's method.
            _onClickAgree = null;
            base.Dispose();
        }
    }
}
