// Stand-in for the unity-webview plugin's WebViewObject (a native web view over the game): there is
// no browser here. LoadURL reports the page loaded on the next frame, EvaluateJS prints the script,
// and the host's `link URL` command (TapLink) delivers a tapped link to the page callback.
using System;
using System.Collections;
using System.Text.RegularExpressions;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
	Action<string> onMessage, onError, onLoaded;
	string url;
	bool visible;
	int left, top, right, bottom;

	public void Init (Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null,
		Action<string> ld = null, bool enableWKWebView = false) {
		onMessage = cb;
		onError = err;
		onLoaded = ld;
	}

	public void SetMargins (int left, int top, int right, int bottom) {
		this.left = left; this.top = top; this.right = right; this.bottom = bottom;
	}

	public void LoadURL (string url) {
		this.url = url;
		StartCoroutine (Loaded (url));
	}

	IEnumerator Loaded (string loadedUrl) {
		yield return null;
		if (onLoaded != null) onLoaded (loadedUrl);
	}

	/// <summary>No script engine: the script is printed on one line.</summary>
	public void EvaluateJS (string js) {
		Host.Print ("web view script: " + Regex.Replace (js, @"\s+", " ").Trim ());
	}

	public void SetVisibility (bool v) { visible = v; }
	public bool GetVisibility () { return visible; }

	internal override string Describe () {
		return visible ? "web view " + name + ": " + url + " (margins " + left + " " + top + " " + right + " " + bottom + ")" : null;
	}

	/// <summary>
	/// A tapped link on the open page: the url goes as a message to the page callback of the last
	/// created active, visible web view.
	/// </summary>
	public static void TapLink (string url) {
		WebViewObject[] views = FindObjectsOfType<WebViewObject> ();
		for (int i = views.Length - 1; i >= 0; i--) {
			WebViewObject v = views[i];
			if (v.isActiveAndEnabled && v.visible && v.onMessage != null) {
				v.onMessage (url);
				return;
			}
		}
		Host.Print ("no web page is open");
	}
}
