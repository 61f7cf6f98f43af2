/*
 * Drives the main menu scene. It picks a title image for the current language, starts Facebook and
 * platform sign-in, sets up the match configuration, then hides the menu and loads the gameplay
 * scene asynchronously. Opening credits fades the music, enables a standalone audio source, and
 * sends rolling-credits achievement progress after one second open. Leaderboard or achievement
 * requests made while signed out are held in flags and replayed by socialAuthenticationCallback.
 * Several coroutines and ChangeNavigation control which UI element the EventSystem selects for
 * controller navigation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class Menu : SceneRoot {

	public Image[] titleImages;
	public UnityEngine.GameObject menuFirstLevelRef;
    public UnityEngine.GameObject menuSecondLevelRef;
    public UnityEngine.GameObject menuLoadGameplayRef;
    public Animator loadingAnimator;
	public UnityEngine.GameObject optionsMenu;
    public Image tutorialIcon;
    public UnityEngine.GameObject waitAuthenticationAlert;
    public Text versionLabel;

    /// <summary>
    /// creditsOpen is read every frame by creditsAchievements, so closing credits within the first
    /// second cancels the achievement update.
    /// </summary>
    bool creditsOpen = false;
    bool singleplayer = false;
    /// <summary>
    /// Zero means no scene is ready. loadCallback stores the loaded scene number, and PlayerReady
    /// acts only while it is nonzero.
    /// </summary>
    int loadingReady = 0;
    Button gameCenterButton;

	public Button[] allButtons;
	public WebViewManager webView;
	WebViewManager webManager;

    /// <summary>
    /// These flags hold requests while authentication runs. socialAuthenticationCallback handles at
    /// most one per call, leaderboards first.
    /// </summary>
    bool leaderboardsReqOnHold = false;
    bool achievementsReqOnHold = false;

	public Button creditsButton;
	public Button alvetixButton;
	public Button gcButton;

	public Button backButton;

	public GameObject lastButtonClicked;
	bool isMainMenu = true;

	public GameObject mainMenuButton;

    void Awake () {
		gcButton.GetComponentInChildren<Image>().sprite = UnityEngine.Resources.Load<Sprite>("Graphic Assets/icons/button_playcenter");

		webManager = FindObjectOfType<WebViewManager>();

		// On this device, the camera viewport is narrowed and the canvas scaler is rebalanced.
		if (DataManager.IsIphoneX)
        {
			sceneCamera.rect = new Rect(0f, 0.0894909f, 1f, 0.821018f);
			GetComponent<CanvasScaler>().matchWidthOrHeight = 0.6f;
		}
    }

    void Start () {
        loadingReady = 0;

		// set the translated image for title banner
        foreach (Image t in titleImages)
        {
            // Loads a language-specific logo named with the LocalizationID suffix, such as
            // main_logo_DEU. If Resources.Load returns null, the ENG logo is used instead.
            t.sprite = UnityEngine.Resources.Load<Sprite>("Graphic Assets/main/main_logo_" + LocalizationManager.LocalizationID);
            if (t.sprite == null)
            {
                t.sprite = UnityEngine.Resources.Load<Sprite>("Graphic Assets/main/main_logo_" + "ENG");
            }
        }

        SocialManager.Facebook.Init();
        SocialManager.Instance.SignIn();
	}

	void Update () {
		if ( Input.GetKeyDown(KeyCode.Escape) )
		{
			// Escape quits the app only while the web view panel is hidden; otherwise it closes
			// the web view.
			if(!webView.mainPanel.gameObject.activeSelf)
				Application.Quit();
			else
				webView.DisableHandler();
		}
	}

    public void Play(bool isSinglePlayer){
        singleplayer = isSinglePlayer;

        // Reads the stored tutorial preference for this mode so that the icon shows it before the
        // match starts.
        ISMatchConfiguration.SharedInstance.IsTutorial = DataManager.Instance.GetTutorialEnabled(isSinglePlayer);
        updateTutorialButtonIcon();

        ISMatchConfiguration.SharedInstance.Type = isSinglePlayer ? ISMatchConfiguration.MatchType.singleplayer : ISMatchConfiguration.MatchType.multiplayer;
    }

	public void StartPlay(int aiindex)
    {
        StartCoroutine(startPlaySequence(aiindex));
    }

    IEnumerator startPlaySequence(int aiIndex){
        // An index of -1 asks for a random opponent, and System.Random.Next(0, 2) returns 0 or 1.
        if(aiIndex == -1){
            ISMatchConfiguration.SharedInstance.IsRandomAI = true;
            ISMatchConfiguration.SharedInstance.AIIndex = new System.Random().Next(0, 2);
        }else{
            ISMatchConfiguration.SharedInstance.IsRandomAI = false;
            ISMatchConfiguration.SharedInstance.AIIndex = aiIndex;
        }

        ISMatchConfiguration.SharedInstance.IsStartMenu = true;

        menuSecondLevelRef.SetActive (false);
        menuFirstLevelRef.SetActive (false);
        // Waits one frame so the hidden menus take effect before the music stops and the scene
        // load begins.
        yield return null;

        AudioManager.Instance.BackgroundMusicPlay = false;

        SceneManager.LoadSceneAsync(4);
    }

	public void ShowCredits(int open)
    {
        // Convert.ToBoolean turns any nonzero int into open and zero into close.
        creditsOpen = Convert.ToBoolean(open);
        if(creditsOpen)
        {
            // music fading out
            AudioManager.Instance.StopOnFadeOut = false;
            // StopOnFadeOut is cleared before the volume drops. Closing sets it again and restores
            // full volume only when MusicOn is true.
            AudioManager.Instance.BackgroundMusicVolume = 0.0f;

            AudioSource creditsSource = null;
            // The credits track is enabled only when sound is on and the source exists.
            if (AudioManager.Instance.SoundOn && AudioManager.Instance.TryGetStandaloneAudioSource("Credits", out creditsSource))
                creditsSource.enabled = true;

            StartCoroutine(creditsAchievements());
        }
        else
        {
            AudioManager.Instance.StopOnFadeOut = true;

            if (AudioManager.Instance.MusicOn)
                AudioManager.Instance.BackgroundMusicVolume = 1f;

            AudioSource creditsSource = null;
            if (AudioManager.Instance.TryGetStandaloneAudioSource("Credits", out creditsSource))
                creditsSource.enabled = false;
        }
    }

	public void CreditsOpened()
	{
		AudioSource creditsSource = null;
        if (AudioManager.Instance.TryGetStandaloneAudioSource("Credits", out creditsSource))
            creditsSource.enabled = false;

		AnalyticsManager.CreditsOpened();
	}

    IEnumerator creditsAchievements()
    {
        float delta = 0.0f;
        // Adds up frame time until it reaches one second. If credits close earlier, the loop ends
        // and no achievement progress is sent.
        while(creditsOpen && delta < 1.0f)
        {
            delta += Time.deltaTime;
            yield return null;
        }

        if(creditsOpen)
            SocialManager.Instance.UpdateAchievementProgressAbsolute(AchievementsKeyEnum.ACHI_ROLLCREDITS, 100.0f);
    }

    public void SetOptionMenuVisibility(bool isVisible){
        optionsMenu.SetActive(isVisible);
    }

    public void SetIsTutorial(GameObject iconGameObject){
        // The inverted flag is saved before the shared configuration flips, so the stored
        // preference and the match setting end up equal.
        DataManager.Instance.SetTutorialEnabled(singleplayer, !ISMatchConfiguration.SharedInstance.IsTutorial);
        ISMatchConfiguration.SharedInstance.IsTutorial = !ISMatchConfiguration.SharedInstance.IsTutorial;

        updateTutorialButtonIcon();

        if(ISMatchConfiguration.SharedInstance.IsTutorial)
            AudioManager.PlayOneShootAudio("toggleOn");
        else
            AudioManager.PlayOneShootAudio("toggleOff");
    }

    void updateTutorialButtonIcon(){
        if(ISMatchConfiguration.SharedInstance.IsTutorial){
            tutorialIcon.sprite = UnityEngine.Resources.Load<Sprite>("Graphic Assets/icons/button_ok"); 
        }else{
            tutorialIcon.sprite = UnityEngine.Resources.Load<Sprite>("Graphic Assets/icons/button_no"); 
        }
    }

	void loadCallback(int loadedScene)
	{
        loadingAnimator.SetTrigger (Animator.StringToHash ("loadContinue"));
        // Storing a nonzero scene number is what lets PlayerReady hand over to the gameplay view.
        loadingReady = loadedScene;
	}

    public void PlayerReady()
    {
        Debug.Log("PlayerReady");
        // Hands the display over to the CanvasProxy camera and canvas, then destroys this menu.
        // Calls made before loadCallback sets loadingReady do nothing.
        if (loadingReady != 0)
        {
            var mainViewManager = FindObjectOfType (typeof(CanvasProxy)) as CanvasProxy;
            mainViewManager.sceneCamera.enabled = true;
            mainViewManager.canvas.gameObject.SetActive(true);
            sceneCamera.enabled = false;

            loadingReady = 0;
            Destroy (this.gameObject);
        }
    }

	public void TryStartBackgroundMusic()
	{
		// The guard stops repeated calls from restarting the theme.
		if (!AudioManager.Instance.BackgroundMusicPlay)
		{
			AudioManager.Instance.BackgroundMusicPlay = true;
            AudioManager.PlayMainMusic("main_theme");
		}
	}

    void socialAuthenticationCallback(bool authResult){
        // Re-enables the button stored by SocialShowGameCenterHub and releases it.
        if(gameCenterButton != null){
            gameCenterButton.interactable = true;
            gameCenterButton = null;
        }

        if(leaderboardsReqOnHold){
            leaderboardsReqOnHold = false;
            SocialManager.Instance.ShowLeaderboards();
        }else
        if(achievementsReqOnHold){
            achievementsReqOnHold = false;
            SocialManager.Instance.ShowAchievements();
        }
    }

    public void SocialShowLeaderboards(){
        if(SocialManager.Instance.Authenticated){
            SocialManager.Instance.ShowLeaderboards();
        }else{
            leaderboardsReqOnHold = true;
            waitAuthenticationAlert.gameObject.SetActive(true);

			// Only one authentication is started; a run already in progress picks up the flag set
			// above when it ends. SocialManager calls this callback only on success, so after a
			// failure the flags stay set until CancelAuthentication clears them.
			if (!SocialManager.Instance.IsAuthenticating)
			{
				SocialManager.Instance.StartAuthenticate(socialAuthenticationCallback);
			}
        }
    }

    public void SocialShowAchievements(){
        if(SocialManager.Instance.Authenticated){
            SocialManager.Instance.ShowAchievements();
        }else{
            achievementsReqOnHold = true;
            waitAuthenticationAlert.gameObject.SetActive(true);
			
			if (!SocialManager.Instance.IsAuthenticating)
			{
			    SocialManager.Instance.StartAuthenticate(socialAuthenticationCallback);
			}
        }
    }

	public void SocialShowGameCenterHub(Button button){
        gameCenterButton = null;
        if(SocialManager.Instance.Authenticated){
            // A signed-in user goes straight to the platform achievements UI.
            UnityEngine.Social.ShowAchievementsUI();
        }else{
            gameCenterButton = button;
            gameCenterButton.interactable = false;
            SocialManager.Instance.SignIn();
            gameCenterButton.interactable = true;
        }
	}

	public void SocialResetAchievements()
	{
		SocialManager.Instance.ResetAchievements();
	}

	public void SocialCompleteAllAchievements()
	{
		SocialManager.Instance.CompleteAllAchievements();
	}

    public void CancelAuthentication(){
        // Drops both held requests and restores the hub button if one is held.
        leaderboardsReqOnHold = false;
        achievementsReqOnHold = false;
        if(gameCenterButton != null){
            gameCenterButton.interactable = true;
            gameCenterButton = null;
        }
    }

	public void OpenAlvetixLink(){
		AnalyticsManager.AlvetixLinkOpened ();
	}

	public void OpenPrivacyLink(){        
        Application.OpenURL("http://publisher.example/privacy-policy-unusual/");
	}

	public void LastMainButton(GameObject lastButton)
	{
		mainMenuButton = lastButton;
	}

	public void SetMainMenu(bool isMain)
	{
		isMainMenu = isMain;
	}

	public void SetDefaultButton(GameObject choosedButton)
	{
		StartCoroutine(SetDefaultButtonDelay(choosedButton));
	}

	IEnumerator SetDefaultButtonDelay(GameObject choosedButton)
	{
        // Records the current selection, puts focus on the options menu object for half a second,
        // then selects the chosen button.
        lastButtonClicked = EventSystem.current.currentSelectedGameObject;

		EventSystem.current.SetSelectedGameObject(optionsMenu);
        yield return new WaitForSeconds(0.5f);
		EventSystem.current.SetSelectedGameObject(choosedButton);
	}

	public void SetLastClicked()
	{
		StartCoroutine(SetLastClickedCO());
	}

	IEnumerator SetLastClickedCO()
	{
		EventSystem.current.SetSelectedGameObject(menuFirstLevelRef);

		Animator myAnim = GetComponent<Animator>();
		// Waits while the Animator's back flag is true, then half a second more, before selecting
		// the button saved by LastMainButton.
		while (myAnim.GetBool("back"))
			yield return null;

        yield return new WaitForSeconds(0.5f);
		EventSystem.current.SetSelectedGameObject(mainMenuButton);
	}

	public void ChangeNavigation(Button b)
	{
        Navigation newNav = new Navigation() { mode = Navigation.Mode.Explicit };

		// For any button other than credits, the bottom row (alvetix, game center, credits) is
		// linked left to right, and up leads to the back button on the main menu or to the given
		// button elsewhere.
		if (b != creditsButton)
		{
			newNav.selectOnLeft = gcButton;
			newNav.selectOnUp = isMainMenu ? backButton : b;

			Navigation otherNav = new Navigation() { mode = Navigation.Mode.Explicit };
			otherNav.selectOnUp = isMainMenu ? backButton : b;
			otherNav.selectOnRight = creditsButton;
			otherNav.selectOnLeft = alvetixButton;

			Navigation thirdNav = new Navigation() { mode = Navigation.Mode.Explicit };
			thirdNav.selectOnRight = gcButton;
			thirdNav.selectOnUp = isMainMenu ? backButton : b;

			creditsButton.navigation = newNav;
			gcButton.navigation = otherNav;
			alvetixButton.navigation = thirdNav;
		}
		else
		{
			// When b is the credits button, these three buttons share one explicit Navigation with
			// no targets set, so directional input does not move off them.
			backButton.navigation = newNav;
			creditsButton.navigation = newNav;
			alvetixButton.navigation = newNav;
		}
	}

	public void AdjustBackButton(Button b)
	{
		// Up leads to b. Down leads to whatever gameCenterButton holds at this moment, which is
		// null unless SocialShowGameCenterHub stored a button that has not been released.
		Navigation newNav = new Navigation() { mode = Navigation.Mode.Explicit };
		newNav.selectOnUp = b;
		newNav.selectOnDown = gameCenterButton;
		backButton.navigation = newNav;
	}
}
