// Stand-in for the UniWebView plugin (UniWebView, UniWebViewEdgeInsets, UniWebViewHelper): a web
// view that shows nothing. It keeps the URL loaded, the insets and whether it is shown. A load of
// an absolute http(s) URL completes (successfully) at the next Update, raising OnLoadComplete; any
// other URL fails there. While shown, the device's back key asks OnWebViewShouldClose, and the
// view closes (the component goes) when it answers true.
using System;
using UnityEngine;

public class UniWebView : MonoBehaviour
{
	public delegate void LoadCompleteDelegate(UniWebView webView, bool success, string errorMessage);
	public delegate bool WebViewShouldCloseDelegate(UniWebView webView);

	public event LoadCompleteDelegate OnLoadComplete;
	public event WebViewShouldCloseDelegate OnWebViewShouldClose;

	public string url { get; private set; }
	public UniWebViewEdgeInsets insets { get; set; } = new UniWebViewEdgeInsets(0, 0, 0, 0);
	public bool shown { get; private set; }

	bool loading;

	public void Load(string url) {
		this.url = url;
		loading = true;
	}

	public void Show() {
		shown = true;
	}

	public void Hide() {
		shown = false;
	}

	void Update() {
		if (loading) {
			loading = false;
			Uri uri;
			bool valid = Uri.TryCreate(url, UriKind.Absolute, out uri) && (uri.Scheme == "http" || uri.Scheme == "https");
			if (OnLoadComplete != null) OnLoadComplete(this, valid, valid ? null : "Invalid URL: " + url);
		}
		if (shown && Input.GetKeyDown(KeyCode.Escape) && OnWebViewShouldClose != null && OnWebViewShouldClose(this)) {
			shown = false;
			Destroy(this);
		}
	}
}

/// The margins between the screen's edges and the web view, in screen pixels.
public class UniWebViewEdgeInsets
{
	public readonly int top, left, bottom, right;

	public UniWebViewEdgeInsets(int top, int left, int bottom, int right) {
		this.top = top;
		this.left = left;
		this.bottom = bottom;
		this.right = right;
	}
}

public static class UniWebViewHelper
{
	public static int screenWidth { get { return Screen.width; } }
	public static int screenHeight { get { return Screen.height; } }
}
