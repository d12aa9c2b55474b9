/*
 * Shows a web page in a UniWebView placed below a header bar sized to the canvas. The webView
 * property creates the view on first use and sets its insets. Show loads a URL behind a connection
 * modal, and the load-complete handler hides the modal and, on success, reveals the container and
 * the view. Hide, and an application pause, hide the view and destroy it, so the next access
 * builds a new one.
 */
using UnityEngine;
using UnityEngine.UI;

using Jalriren.Extensions;
using Jalriren.Core;

namespace Shared
{
    public class WebViewManager : MonoBehaviour
    {
        [SerializeField] private RectTransform canvasTransform;
        [SerializeField] private GameObject container;
        [SerializeField] private Text headerText;

        /// <summary>
        /// Header height in canvas units, scaled to screen pixels for the top inset.
        /// </summary>
        private const float HEADER_HEIGHT = 80;

        private UniWebView _webView;
        private bool _webViewReady = false;

        private UniWebView webView {
            get {
                if (_webView == null)
                {
                    _webView = CreateWebView();
                    // Must come after the assignment, because SetInsetsClicked writes to _webView
                    // directly.
                    SetInsetsClicked();
                }
                return _webView;
            }
        }

        void Start()
        {
            container.SetActive(false);
        }

        public void Show(string url, string subject = "")
        {
            headerText.text = subject;
            webView.Load(url);
            // The modal stays up until OnLoadComplete hides it, on success or failure.
            App.sceneLoader.ShowHTTPConnectionModal();
        }

        public void Hide()
        {
            webView.Hide();
            container.SetActive(false);
            Dispose();
        }

        private void Load(string url)
        {
            container.SetActive(true);
            webView.Load(url);
        }

        public void SetInsetsClicked()
        {
            int uwvWidth = UniWebViewHelper.screenWidth;
            int uwvHeight = UniWebViewHelper.screenHeight;
            Debug.Log("Screen width: " + uwvWidth + ", height:" + uwvHeight);

            float canvasWidth = canvasTransform.rect.width;
            float canvasHeight = canvasTransform.rect.height;
            Debug.Log("Canvas width: " + canvasWidth + ", height:" + canvasHeight);

            // Scale is matched on height, and the int height divided by a float gives float
            // division. E.g. a 2436x1125 screen and a 1334x750 canvas give 1.5, side (2436 -
            // 2001)/2 = 217, and top 80*1.5 = 120.
            float screenScale = uwvHeight / canvasHeight;
            int side = (int)((uwvWidth - (canvasWidth * screenScale)) / 2);
            Debug.Log("Screen scale: " + screenScale);

            int top = (int)(HEADER_HEIGHT * screenScale);
            int left = side;
            int bottom = 0;
            int right = side;
            _webView.insets = new UniWebViewEdgeInsets(top, left, bottom, right);
        }

        private UniWebView CreateWebView()
        {
            // Reuses any object named WebView in the scene before making one, and reparents it
            // here while keeping its local transform.
            GameObject obj = GameObject.Find("WebView") ?? new GameObject("WebView");
            obj.transform.SetParent(this.transform, false);

            UniWebView webView = obj.AddComponent<UniWebView>();

            webView.OnLoadComplete += delegate (UniWebView view, bool success, string errorMessage)
            {
                App.sceneLoader.HideHTTPConnectionModal();
                if (success)
                {
                    this.container.SetActive(true);
                    _webView.Show();
                }
                else
                {
                    Debug.unityLogger.LogError("Error", "Loading failed: " + errorMessage);
                }
            };

            webView.OnWebViewShouldClose += delegate (UniWebView view)
            {
                webView.Hide();
                this.container.SetActive(false);
                // Returning false keeps the view alive; it is hidden and the container closed
                // instead.
                return false;
            };

            return webView;
        }

        void OnApplicationPause(bool status)
        {
            if (status && webView != null)
            {
                Hide();
            }
        }

        private void Dispose()
        {
            if (_webView == null)
            {
                return;
            }
            // Removes only the UniWebView component, so the WebView object stays and CreateWebView
            // finds it again.
            DestroyObject(_webView);
            // Cleared so the webView property creates a fresh view on next access.
            _webView = null;
        }
    }
}
