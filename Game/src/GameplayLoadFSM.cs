/*
 * Shows a newspaper-style loading screen, then loads the gameplay scene additively and hands
 * control to it. Start fills randomized labels, plays an animation and a sound, waits two seconds
 * and requests the load. loadCallback records the loaded scene in loadingReady. PlayerReady does
 * nothing until that value is nonzero; it then switches cameras, sends StartGame to the loaded
 * scene's canvas and destroys this loader.
 */
using UnityEngine;
using System.Collections;

using UnityStandardAssets.ImageEffects;
using UnityEngine.UI;
using System.IO;

public class GameplayLoadFSM : SceneRoot {
	public Animator loadingAnimator;
	public Text loadingTitle;
	public LocalizedText loadingText1;
	public LocalizedText loadingText2;

	/// <summary>
	/// Zero until loadCallback stores the loaded scene index (2 or 3); PlayerReady relies on this
	/// to ignore calls made before loading finishes.
	/// </summary>
	private int loadingReady;

	private void Awake() {
		if (DataManager.IsIphoneX) {
			sceneCamera.rect = new Rect(0, 0.0894909f, 1, .821018f);
			GetComponent<CanvasScaler>().matchWidthOrHeight = .6f;
		}
	}

	private IEnumerator Start() {
		loadingReady = 0;

		// single player - 2, two players - 3
		int nextScene = ISMatchConfiguration.SharedInstance.Type == ISMatchConfiguration.MatchType.singleplayer ? 2 : 3;

        System.Random rand = new System.Random();
        // Next(30) yields 0 to 29, which is appended to the title item key.
        int randomItem = rand.Next(30);

        loadingTitle.text = string.Format(LocalizationManager.LocalizedString("LOADING_NEWSPAPER_TITLE"), LocalizationManager.LocalizedString("LOADING_NEWSPAPER_TITLE_ITEM" + randomItem));

		loadingText1.UpdateLocalizationKey(nextScene == 2 ? "LOADING_SP_LABEL0" : "LOADING_TP_LABEL0");
		loadingText2.UpdateLocalizationKey(nextScene == 2 ? "LOADING_SP_LABEL1" : "LOADING_TP_LABEL1");
		
		loadingAnimator.SetTrigger("loadLevel");
        string[] loadSounds = { "loading_news_0", "loading_news_1" };        
        randomItem = rand.Next(2);
        AudioManager.PlayParallel(loadSounds[randomItem], "Sound");

        // The scene load is requested only after this two-second delay.
        yield return new WaitForSeconds(2.0f);
			
		AdditiveSceneLoader.Instance.LoadScene(this, nextScene, loadCallback);
	}

	private void loadCallback(int loadedScene) {
		sceneCamera.GetComponent<MotionBlur>().enabled = false;
		var previousCanvas = FindObjectOfType(typeof(CanvasProxy)) as CanvasProxy;
		
		previousCanvas.canvas.gameObject.SetActive(true);
		
		loadingAnimator.SetTrigger("loadContinue");
		// A nonzero value unlocks PlayerReady.
		loadingReady = loadedScene;
		Debug.Log("loadingReady -> " + loadingReady);
	}

	public void PlayerReady() {
		Debug.Log("PlayerReady");
		if (loadingReady != 0) {
			var previousCanvas = FindObjectOfType(typeof(CanvasProxy)) as CanvasProxy;
			
			previousCanvas.sceneCamera.gameObject.SetActive(true);
			
			this.sceneCamera.gameObject.SetActive(false);
			previousCanvas.sceneCamera.enabled = true;
			
			previousCanvas.canvas.SendMessage("StartGame");
			
			// Cleared before Destroy, so a repeated call in the same frame does nothing.
			loadingReady = 0;
			Destroy(gameObject);
		}
	}
}
