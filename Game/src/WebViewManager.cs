/*
 * Shows a web page in a native web view with a loading indicator. On enable it animates the
 * indicator, checks the connection with a web request and, only if that succeeds, creates the view
 * and loads Url, directly when it starts with http, otherwise after copying files from streaming
 * assets to persistent data. When the page reports loaded, a script prefixes every link with
 * unity:, and messages from the page are stripped of that prefix and opened in the system browser
 * when they are http or https addresses. isLoaded ends the indicator and shows the view;
 * DisableHandler resets it and destroys the view.
 */
using UnityEngine;
using System.Collections;
using System;
using UnityEngine.UI;

public class WebViewManager : MonoBehaviour
{
	/// <summary>
	/// Seconds the indicator runs before it gives up and shows the error icon.
	/// </summary>
	[Range(1,30)]
	public float maxTime;
	public string Url;
	public Image loadingImage;
	public Image loadingError;
	public GameObject mainPanel;
	public Sprite loadingSprite;
	private bool isLoaded;
	public bool IsLoaded {
		get {
			return isLoaded;
		}
	}

	WebViewObject webViewObject;
	private bool isInternetAlive= true;


	IEnumerator CheckInternet(){
		isInternetAlive = true;

		WWW checkInternet = new WWW ("www.google.com");

		yield return checkInternet;

		// Any error on the request marks the connection as down.
		if(checkInternet.error != null){
			isInternetAlive = false;
		}

	}

	void OnEnable(){
		StartCoroutine (StartSequence ());

	}


	IEnumerator StartSequence(){

		StartCoroutine (Loading ());

		yield return StartCoroutine (CheckInternet ());



		// Without a connection the view is never created; the indicator sees the flag and shows
		// the error icon.
		if (isInternetAlive) {
			StartCoroutine (Starting ());
		}


	}

	IEnumerator Loading(){

		loadingImage.sprite = loadingSprite;
		loadingImage.fillAmount = 0;
		loadingImage.fillClockwise = true;

		float filler = 0;
		bool switchClock = false;
		float timePassed = 0;
		// Fill moves one unit per second and reverses at 0 and 1: after 1.2 s it has risen to 1
		// and fallen back to about 0.8.
		while (!isLoaded) {

			if (!switchClock) {
				filler += Time.deltaTime;

			} else {
				filler -= Time.deltaTime;

			}
			if (filler >= 1) {
				loadingImage.fillClockwise = false;
				switchClock = true;
			}
			if (filler <= 0) {
				switchClock = false;
				loadingImage.fillClockwise = true;

			}



			loadingImage.fillAmount = filler;
			timePassed += Time.deltaTime;

			// Ends on a failed check or after maxTime, leaving a full error icon; a page that
			// loads later does not restart it.
			if(!isInternetAlive || timePassed>maxTime)
			{
				loadingImage.sprite = Resources.Load<Sprite>("Graphic Assets/icons/sadface");
				loadingImage.fillAmount = 1;
				yield break;
			}


			yield return null;

		}
		Debug.Log ("loading complete");






	}



	public string StringCleaner(string s){
		while(s.StartsWith("unity:")){
			s = s.Remove(0,6);
		}
		return s;
	}

	private static bool IsWebUrl(string s){
		Uri uri;
		// Only absolute http or https addresses pass; anything else is logged and ignored.
		return !string.IsNullOrEmpty(s)
			&& Uri.TryCreate(s, UriKind.Absolute, out uri)
			&& (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
	}

	public IEnumerator Starting(){

		webViewObject = (new GameObject("WebViewObject")).AddComponent<WebViewObject>();
		webViewObject.Init(
			(msg) => {

				Debug.Log(msg);

				Debug.Log(string.Format("CallFromJS[{0}]", msg));
				msg =StringCleaner(msg);
				Debug.Log("new msg : "+msg);
				if (IsWebUrl(msg)) {
					Application.OpenURL(msg);
				} else {
					Debug.Log("ignored msg : "+msg);
				}
			},
			true,
			string.Empty,
			(msg) => {
			},
			(msg) => {
				Debug.Log(string.Format("CallOnLoaded[{0}]", msg));

				// Ends the indicator loop and the wait at the end of Starting.
				isLoaded = true;

                // Prefixes every link's href with unity:, which the message callback strips again
                // before opening the address.
                webViewObject.EvaluateJS(@"
                    (function() {
                        var links = document.links;
                        for (var i = 0; i < links.length; i++) {  
                        var l = links[i];
                            l.href =  'unity:' + l.href
                        
                        }
                    })();
                    ");
			webViewObject.EvaluateJS(@"Unity.call()");
},
			true
		);
	

		// Margins are 3%, 10%, 3% and 5% of screen width or height, in SetMargins argument order.
		webViewObject.SetMargins((int) (Screen.width * 0.03f) , (int) (Screen.height *0.1f), (int)(Screen.width * 0.03f), (int)(Screen.height * 0.05f));

		if (Url.StartsWith("http")) {



			// Only spaces are encoded, as %20; other characters pass unchanged.
			webViewObject.LoadURL(Url.Replace(" ", "%20"));
		} else {
			// .html must be last: the loop loads the page and breaks on it, so the picture of the
			// same name is copied first.
			string[] exts = {
				".jpg",
				".html"  // should be last
			};
			foreach (var ext in exts) {
				// For Url help.html the loop copies help.jpg, then help.html.
				var url = Url.Replace(".html", ext);


				var src = System.IO.Path.Combine(Application.streamingAssetsPath, url);


				var dst = System.IO.Path.Combine(Application.persistentDataPath, url);
				byte[] result = null;
				// Paths with a scheme, as inside an Android package, are read with WWW; plain
				// paths only when the file exists.
				if (src.Contains("://")) {  // for Android
					var www = new WWW(src);
					yield return www;
					result = www.bytes;
				} else if (System.IO.File.Exists(src)) {
					result = System.IO.File.ReadAllBytes(src);
				}
				// A page without a picture of its name has nothing to copy for it.
				if (result != null) {
					System.IO.File.WriteAllBytes(dst, result);
				}
				if (ext == ".html") {
					webViewObject.LoadURL("file://" + dst.Replace(" ", "%20"));
					break;
				}


			}
		}

		while (!isLoaded) yield return null;

		// Shown only after the load callback has set isLoaded.
		webViewObject.SetVisibility(true);
	}

public void DisableHandler(){
		// Reset so that a later enable waits for a new load.
		isLoaded = false;
		mainPanel.SetActive (false);
		if (webViewObject) { 

			Destroy (webViewObject.gameObject);

		}


	}

	public void StoreLink(){
		Application.OpenURL ("https://play.google.com/store/apps/developer?id=Alvetix+Creations");
	}




}
