// Scene 1, the menu: Menu on its canvas, the two menu levels, options, credits, the sign-in alert
// and the web page panel.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    public static void BuildMenu()
    {
        GameObject root = Make("Menu");
        root.AddComponent<Canvas>();
        root.AddComponent<CanvasScaler>();
        Animator anim = Anim(root);
        Menu menu = root.AddComponent<Menu>();
        Begin(root.AddComponent<AudioManagerEntry>());
        Transform t = root.transform;
        menu.sceneCamera = Add<Camera>("MenuCamera", t);
        // The intro animation's event starts the menu music.
        root.AddComponent<StartEvent>().onStart = menu.TryStartBackgroundMusic;

        GameObject main = Make("main", t);
        GameObject second = Make("play", t, false);
        GameObject options = Make("options_menu", t, false);
        GameObject credits = Make("credits_panel", t, false);
        GameObject alert = Make("signin_wait", t, false);
        GameObject web = Make("web_panel", t, false);
        menu.menuFirstLevelRef = main;
        menu.menuSecondLevelRef = second;
        menu.optionsMenu = options;
        menu.waitAuthenticationAlert = alert;
        Transform m = main.transform, s = second.transform;
        // Left null here so the play lambda can capture it; it is assigned at the ai_random button
        // below, and both buttons exist before any click can run play.
        Button aiRandom = null;

        // First level: the two modes and the rest of the main menu.
        Image title = Pic("title", m);
        // Shared by both mode buttons: it records the mode and the button used, swaps the first
        // level for the second, fires the "play" trigger and moves navigation and the default
        // selection to ai_random.
        Action<Button, bool> play = (b, single) =>
        {
            menu.Play(single);
            menu.LastMainButton(b.gameObject);
            menu.SetMainMenu(false);
            main.SetActive(false);
            second.SetActive(true);
            anim.SetTrigger("play");
            menu.ChangeNavigation(aiRandom);
            menu.SetDefaultButton(aiRandom.gameObject);
        };
        // Declared before assignment so each lambda can pass its own button to play, which stores
        // it with LastMainButton.
        Button single = null, team = null;
        single = Btn("single", m, () => play(single, true));
        team = Btn("team", m, () => play(team, false));
        menu.mainMenuButton = single.gameObject;
        Btn("options", m, () => { menu.SetOptionMenuVisibility(true); menu.SetDefaultButton(options.transform.GetChild(0).gameObject); });
        Btn("leaderboards", m, menu.SocialShowLeaderboards);
        Btn("achievements", m, menu.SocialShowAchievements);
        Button hub = null;
        // hub is captured by its own click handler, so it is declared on the line before.
        hub = Btn("hub", m, () => menu.SocialShowGameCenterHub(hub));
        Pic("hub_icon", hub.transform);
        menu.gcButton = hub;
        Animator creditsAnim = Anim(credits);
        // The handler reads menu.creditsButton, which this assignment has set by the time a click
        // can run it.
        menu.creditsButton = Btn("credits", m, () =>
        {
            credits.SetActive(true);
            creditsAnim.SetTrigger("credits_in");
            menu.ShowCredits(1);
            menu.ChangeNavigation(menu.creditsButton);
        });
        // menu.webView is assigned further down, before any click can reach this handler.
        menu.alvetixButton = Btn("other_games", m, () => { menu.OpenAlvetixLink(); menu.webView.StoreLink(); });
        Btn("web", m, () => web.SetActive(true));
        Btn("privacy", m, menu.OpenPrivacyLink);
        menu.versionLabel = Label("version", m, "1.0");

        // Second level: the opponent AI and the tutorial switch of the chosen mode.
        Image title2 = Pic("title_ai", s);
        // The three AI buttons pass -1, 0 and 1 to StartPlay; ai_random's -1 is the one play
        // selects by default.
        aiRandom = Btn("ai_random", s, () => menu.StartPlay(-1));
        Btn("ai_first", s, () => menu.StartPlay(0));
        Btn("ai_second", s, () => menu.StartPlay(1));
        Image tutorialIcon = null;
        // tutorialIcon is set on the next line, after this button exists, and the handler reads it
        // only when clicked.
        Button tutorial = Btn("tutorial", s, () => menu.SetIsTutorial(tutorialIcon.gameObject), false);
        tutorialIcon = menu.tutorialIcon = Pic("tutorial_icon", tutorial.transform);
        // Undoes play: the second level hides, the first returns, and navigation goes back to the
        // single button as the main menu button.
        menu.backButton = Btn("back", s, () =>
        {
            second.SetActive(false);
            main.SetActive(true);
            menu.SetMainMenu(true);
            menu.AdjustBackButton(menu.mainMenuButton.GetComponent<Button>());
            menu.SetLastClicked();
        });
        // Holds the title of each level, first level first.
        menu.titleImages = new[] { title, title2 };

        // Options: music and sound switches, achievements reset and complete.
        AudioSwitches(options);
        Btn("reset", options.transform, menu.SocialResetAchievements);
        Btn("complete", options.transform, menu.SocialCompleteAllAchievements);
        Btn("options_close", options.transform, () => menu.SetOptionMenuVisibility(false));

        // Credits: the roll; its opening animation ends with CreditsOpened.
        Label("credits_text", credits.transform, "Credits");
        Btn("credits_close", credits.transform, () => { menu.ShowCredits(0); credits.SetActive(false); });
        // Once credits_in is set, the animator's Update runs CreditsOpened after 1.5 seconds of
        // game time, and only while the credits animator is still active and enabled.
        creditsAnim.AddEvent("credits_in", 1.5f, menu.CreditsOpened);
        GameObject creditsMusic = Make("Credits", t);
        AudioSource source = creditsMusic.AddComponent<AudioSource>();
        source.clip = Resources.Load<AudioClip>("Audio/credits");
        source.loop = true;
        // The clip loads disabled and looping; the standalone source below reaches it through the
        // "Credits" key.
        source.enabled = false;
        AudioManagerStandaloneSource standalone = creditsMusic.AddComponent<AudioManagerStandaloneSource>();
        standalone.source = source;
        standalone.sourceKey = "Credits";

        // Waiting for sign-in before leaderboards or achievements.
        Label("signin_text", alert.transform, "Signing in...");
        // Authentication is cancelled before the alert hides, so the wait ends even though the
        // panel closes.
        Btn("signin_cancel", alert.transform, () => { menu.CancelAuthentication(); alert.SetActive(false); });

        // The web page panel: WebViewManager checks the connection each time it opens.
        WebViewManager view = menu.webView = web.AddComponent<WebViewManager>();
        view.mainPanel = web;
        view.maxTime = 10f;
        view.Url = "http://www.studio.example/products/";
        view.loadingImage = Pic("spinner", web.transform);
        view.loadingError = Pic("sad_face", web.transform, "Graphic Assets/icons/sadface", false);
        view.loadingSprite = Resources.Load<Sprite>("Graphic Assets/icons/loading");
        Btn("store", web.transform, view.StoreLink);
        Btn("web_close", web.transform, view.DisableHandler);

        // The old in-menu loading panel (the loading scene replaced it).
        GameObject loading = Make("menu_loading", t, false);
        menu.menuLoadGameplayRef = loading;
        menu.loadingAnimator = Anim(loading);
        Btn("menu_continue", loading.transform, menu.PlayerReady);

        // This follows every Btn call above, so the array holds whatever those calls added to
        // made.
        menu.allButtons = made.ToArray();
    }
}
