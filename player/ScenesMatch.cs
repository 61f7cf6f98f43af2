// Scenes 2 (single player) and 3 (team match): a CanvasProxy pointing at the match canvas and camera,
// both off until the loading scene hands over; the canvas holds GameplayGraphicInterface and the
// mode's additional graphic. Panels that Unity animates in and out are shown and hidden by the
// animation events of the triggers the scripts set.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityStandardAssets.ImageEffects;

public static partial class Scenes
{
    public static void BuildSingleMatch() { BuildMatch(false); }

    public static void BuildTeamMatch() { BuildMatch(true); }

    /// <summary>
    /// Builds either match scene and stores every reference in GameplayGraphicInterface g and in
    /// the mode's additional graphic. Exactly one of sg and tg is non-null, and later steps branch
    /// on team to use only that one. Begin(audio) runs before the first Btn, so every button made
    /// here can play the click and ends up in g.allButtons.
    /// </summary>
    static void BuildMatch(bool team)
    {
        CanvasProxy proxy = Make("Match").AddComponent<CanvasProxy>();
        GameObject camera = Make("MatchCamera", null, false);
        Camera cam = camera.AddComponent<Camera>();
        // The camera and its blur start disabled, not just on an inactive object.
        cam.enabled = false;
        MotionBlur blur = camera.AddComponent<MotionBlur>();
        blur.enabled = false;
        GameObject canvas = Make("MatchCanvas", null, false);
        proxy.canvas = canvas.AddComponent<Canvas>();
        proxy.sceneCamera = cam;
        canvas.AddComponent<CanvasScaler>();
        GameplayGraphicInterface g = canvas.AddComponent<GameplayGraphicInterface>();
        canvas.AddComponent<GetAllButton>();
        GameplaySingleAdditionalGraphic sg = team ? null : canvas.AddComponent<GameplaySingleAdditionalGraphic>();
        GameplayTeamAdditionalGraphic tg = team ? canvas.AddComponent<GameplayTeamAdditionalGraphic>() : null;
        g.additionalSingleGraphic = sg;
        g.additionalTeamGraphic = tg;
        g.sceneCamera = cam;
        g.blur = blur;
        Transform c = canvas.transform;
        GameplayAudioManagerEntry audio = g.audioEntry = Add<GameplayAudioManagerEntry>("audio", c);
        // When the asset is missing, LoadMap logs it and returns a zeroed 50-byte table.
        audio.genderMap = LoadMap("ScriptableObjects/GenderMap");
        Begin(audio);

        // Top bar: pause, notebook button, end turn, the OK/KO word and (single player) the clock.
        Transform hud = Make("hud", c).transform;
        if (team)
        {
            tg.uiTeamColorTop = Pic("team_top", hud, "Graphic Assets/play/bg_top_blue");
            tg.uiTeamColorBottom = Pic("team_bottom", hud, "Graphic Assets/play/bg_bottom_blue");
        }
        // This listener opens the alert. A second listener added later moves the focus to resume
        // after it.
        g.pauseButton = Btn("pause", hud, () => g.BackToMenuAlertVisibility(true));
        // The three steps run in this order on each tap, after the click sound.
        Button notes = g.openNotesButton = Btn("Button_notes_blu", hud, () =>
        {
            g.OpenNotebook();
            g.notesAnimator.SetTrigger("Notes_open");
            g.ReloadNavigationNoteButton();
        });
        g.notesButtonImage = notes.gameObject.AddComponent<Image>();
        g.notesButtonImage.sprite = Resources.Load<Sprite>("Graphic Assets/play/UI_notes_blue");
        g.notesButtonAnimator = Anim(notes.gameObject);
        Button endTurn = Btn("end_turn", hud, () => { g.EndTurn(); audio.PlayEndTurn(); });
        endTurn.gameObject.AddComponent<Animation>().AddClip("EndTurn_in");
        endTurn.gameObject.SetActive(false);
        g.endTurnButton = endTurn.gameObject;

        Feedback fb = g.allInOneFeedback = Add<Feedback>("feedback", hud);
        g.feedbackObject = (RectTransform)fb.transform;
        Animator fa = Anim(fb.gameObject);
        if (!team)
        {
            // The OK animation turns the clock to the time after the release.
            fb.clockTitleLabel = Label("clock_title", fb.transform);
            fb.clockLabel = Label("clock", fb.transform, "60:00");
            // At 0.6 s into play_OK the clock label is updated.
            fa.AddEvent("play_OK", 0.6f, fb.UpdateTime);
        }
        GameObject word = Make("word", fb.transform, false);
        // Nine labels, letter0 to letter8, hold the feedback word's characters.
        fb.feedbackChars = Enumerable.Range(0, 9).Select(i => Label("letter" + i, word.transform)).ToArray();
        // The word is shown at the start of play_OK or play_KO and hidden at 1.5 s by the two
        // events below.
        ShowOn(fa, word, true, "play_OK", "play_KO");
        fa.AddEvent("play_OK", 1.5f, () => word.SetActive(false));
        fa.AddEvent("play_KO", 1.5f, () => word.SetActive(false));

        // The 12 suspects. Child order of a tile: the character overlay (its first FSMElement), a
        // frame, the highlight (transform 3, counting the tile as 0).
        GameObject grid = Make("grid", c);
        GridLayoutManager gm = g.gManager = grid.AddComponent<GridLayoutManager>();
        gm.grid = grid.AddComponent<GridLayoutGroup>();
        gm.gridElements = new Transform[12];
        gm.newColumn = new List<RectTransform>();
        for (int i = 0; i < 12; i++)
        {
            // A for loop shares one variable across its iterations, so each tile copies it.
            // Without the copy, every tile would call SelectedTile(12).
            int index = i;
            // Tiles pass click false, so they make no click sound.
            Button tile = Btn("tile" + i, grid.transform, () => g.SelectedTile(index), false);
            tile.gameObject.AddComponent<Image>();
            Anim(tile.gameObject);
            tile.gameObject.AddComponent<SelectHandler>();
            Pic("face", tile.transform).gameObject.AddComponent<FSMElement>();
            Make("frame", tile.transform);
            Pic("highlight", tile.transform);
            gm.gridElements[i] = tile.transform;
        }
        Transform lines = Make("grid_lines", c).transform;
        // Three column lines, three row lines, two side paddings and four edge paddings.
        gm.columns = Enumerable.Range(0, 3).Select(i => Pic("column" + i, lines).rectTransform).ToArray();
        gm.rows = Enumerable.Range(0, 3).Select(i => Pic("row" + i, lines).rectTransform).ToArray();
        gm.lateralPadding = Enumerable.Range(0, 2).Select(i => (RectTransform)Make("pad_side" + i, lines).transform).ToArray();
        gm.verticalPadding = Enumerable.Range(0, 4).Select(i => (RectTransform)Make("pad_edge" + i, lines).transform).ToArray();

        // Zoom panels, one per value of the zoom map. The panel's own Button releases the suspect;
        // its children: the picture (first FSMElement), close, and the back button (FSMElement 99).
        g.zoomsMap = LoadMap("ScriptableObjects/ZoomsMap");
        // There is one panel per value from 0 to the map's largest. For example, values up to 4
        // give 5 panels, and the zeroed fallback table gives one.
        int zoomCount = g.zoomsMap.aiValues.Max() + 1;
        g.zooms = new RectTransform[zoomCount];
        var releases = new List<Button>();
        var zoomCloses = new List<Button>();
        for (int z = 0; z < zoomCount; z++)
        {
            // picture is still null when the lambda is created. The lambda reads it only on a
            // click, by which time it holds the panel's FSMElement.
            FSMElement picture = null;
            Button release = Btn("release", c, () => { g.FreeWitness(picture); audio.PlayRelease(picture); }, false);
            release.gameObject.SetActive(false);
            picture = Pic("zoom_picture", release.transform).gameObject.AddComponent<FSMElement>();
            // Close and back do the same thing. Both go into zoomCloses, so tutorial group 0 can
            // lock them.
            zoomCloses.Add(Btn("zoom_close", release.transform, () => { g.ZoomTap(); g.ReselectLastButton(); }, false));
            Button back = Btn("zoom_back", release.transform, () => { g.ZoomTap(); g.ReselectLastButton(); }, false);
            back.gameObject.AddComponent<FSMElement>().index = 99;
            zoomCloses.Add(back);
            releases.Add(release);
            // A zoom panel is the release button's own transform, so the picture, close and back
            // move with it.
            g.zooms[z] = (RectTransform)release.transform;
        }
        g.okFeedbackObject = Badge("ok_badge", c);
        g.koFeedbackObject = Badge("ko_badge", c);

        // The cover with the turn's clue; its intro animation ends with TrySetNotesStartTrigger.
        // It is the clue note: closing it puts the focus on a suspect, as closing the notebook does.
        Button cover = Btn("cover", c, () => { g.StartHunt(); g.SelectFaceAfterNote(); });
        cover.gameObject.SetActive(false);
        g.coverObject = cover.gameObject;
        g.coverAnimator = Anim(cover.gameObject);
        // At 0.5 s into turn_in the notes start trigger is tried.
        g.coverAnimator.AddEvent("turn_in", 0.5f, g.TrySetNotesStartTrigger);
        Transform cv = cover.transform;
        g.coverBackground = Pic("cover_bg", cv, "Graphic Assets/play/cover_top_blue");
        g.coverTeamTurnLabel = Label("cover_team", cv);
        Text coverTurn = Label("cover_turn", cv, "1:");
        g.coverQuestion = Loc("cover_question", cv, "");
        g.coverAnswer = Label("cover_answer", cv);
        g.coverNotes = Pic("cover_notes", cv, "Graphic Assets/play/cover_blue_notes");

        // The notebook: turn and clue, score rows, browsing, the recap and the end of the match.
        GameObject notebook = Make("notebook", c);
        Animator na = g.notesAnimator = Anim(notebook);
        GameObject page = Make("notes_page", notebook.transform, false);
        Transform p = page.transform;
        g.notesTurnLabel = Label("notes_turn", p, "1:");
        g.notesQuestionLabel = Loc("notes_question", p, "");
        if (team)
        {
            // A team has six round labels, while single player has eleven, one per innocent
            // released.
            tg.scoreLabelsTeam1 = Enumerable.Range(0, 6).Select(i => Label("team1_round" + i, p)).ToArray();
            tg.scoreLabelsTeam2 = Enumerable.Range(0, 6).Select(i => Label("team2_round" + i, p)).ToArray();
            tg.totalScoreTeam1 = Label("team1_total", p, "0");
            tg.totalScoreTeam2 = Label("team2_total", p, "0");
        }
        else
        {
            sg.clockTitle = Label("notes_clock_title", p);
            sg.clockTime = Label("notes_clock", p, "60:00");
            sg.roundReleasedWitnessLabels = new Text[11];
            sg.roundScoreLabels = new Text[11];
            for (int i = 0; i < 11; i++)
            {
                sg.roundReleasedWitnessLabels[i] = Label("released" + i, p);
                sg.roundScoreLabels[i] = Label("round" + i, p);
            }
            sg.totalScoreLabel = Label("notes_total", p, "00");
        }
        g.prevClueButton = Btn("prev", p, g.ShowPreviousClue, false);
        g.prevClueButton.gameObject.AddComponent<CanvasGroup>();
        g.nextClueButton = Btn("next", p, g.ShowNextClue, false);
        g.nextClueButton.gameObject.AddComponent<CanvasGroup>();
        // Closing runs CloseNotebook, then the Notes_out trigger that hides the page, then the
        // face selection.
        g.closeNotesButton = Btn("notes_close", p, () => { g.CloseNotebook(); na.SetTrigger("Notes_out"); g.SelectFaceAfterNote(); });
        g.closeNotesButton.gameObject.AddComponent<FSMElement>().index = 99;
        // The close button starts with blocksRaycasts off on its CanvasGroup.
        g.closeNotesButton.gameObject.AddComponent<CanvasGroup>().blocksRaycasts = false;
        GameObject recap = Make("recap", p, false);
        Text recapTurn = Label("recap_turn", recap.transform, "1");
        // CloseRecap runs before Notes_next, which hides both the recap and the page.
        Button recapNext = g.newClueButton = Btn("recap_next", recap.transform, () => { g.CloseRecap(); na.SetTrigger("Notes_next"); });
        // The cover's and the recap's turn labels are the other places the turn number is shown.
        g.otherTurnLabels = new[] { coverTurn, recapTurn };
        GameObject end = Make("notes_end", p, false);
        Transform e = end.transform;
        g.assassinImage = Pic("guilty", e);
        g.notesWinnerScore = Label("notes_winner", e);
        g.replayButton = Btn("replay", e, g.Replay);
        Button share = g.shareButton = Btn("share", e, g.ShareMatchResult);
        g.successfulShareIcon = Pic("share_done", e, null, false);
        g.shareGO = new[] { share.gameObject, g.successfulShareIcon.gameObject };
        string[] defeats = team ? new[] { "Notes_2pl_defeat_team1", "Notes_2pl_defeat_team2" }
            : new[] { "Notes_single_defeat", "Notes_defeat_timeOut" };
        string[] victories = team ? new[] { "Notes_2pl_victory_team1", "Notes_2pl_victory_team2", "Notes_in_2pl_victory1", "Notes_in_2pl_victory2" }
            : new[] { "Notes_single_victory", "Notes_in_victory" };
        // Notes_in and Notes_open show the page, and so does every end trigger. For example,
        // Notes_in shows both the page and the recap, while Notes_single_victory shows the page
        // and the end section.
        ShowOn(na, page, true, new[] { "Notes_in", "Notes_open" }.Concat(defeats).Concat(victories).ToArray());
        ShowOn(na, page, false, "Notes_out", "Notes_next");
        ShowOn(na, recap, true, "Notes_in");
        ShowOn(na, recap, false, "Notes_next");
        ShowOn(na, end, true, defeats.Concat(victories).ToArray());
        if (team)
        {
            tg.nextTeamButtonImage = recapNext.gameObject.AddComponent<Image>();
            tg.nextTeamButtonImage.sprite = Resources.Load<Sprite>("Graphic Assets/icons/button_passBlue");
            tg.notesWinnerLabel = Label("notes_winner_label", e);
        }
        else
        {
            sg.failLabel = Loc("fail_label", e, "ENDING_SP_LABEL_FAIL");
            sg.failLabel.gameObject.SetActive(false);
            // In single player the fail label appears only on the two defeat triggers, the
            // time-out included.
            ShowOn(na, sg.failLabel.gameObject, true, defeats);
        }

        // The arrest once the 11 innocents are out, then the newspaper of the happy ending.
        GameObject arrest = g.arrestScreen = Make("arrest_screen", c, false);
        Animator aa = Anim(arrest);
        g.arrestImages = new[] { Pic("arrest_picture", arrest.transform) };
        Button arrestButton = g.arrestButton = Btn("arrest", arrest.transform, g.ArrestAssassin);
        // The arrest trigger disables the button at once and hides the screen at 1.5 s.
        aa.AddEvent("arrest", 0f, () => arrestButton.interactable = false);
        aa.AddEvent("arrest", 1.5f, () => arrest.SetActive(false));
        GameObject happy = g.happyEnding = Make("happy_ending", c);
        Animator ha = g.happyEndingAnimator = Anim(happy);
        ha.AddState("happy_ending", "BaseLayer.Ending");
        GameObject ending = Make("ending", happy.transform, false);
        ShowOn(ha, ending, true, "happy_ending");
        Transform h = ending.transform;
        // The two news labels go to whichever mode's graphic exists, at the branch below.
        Text newsTitle = Label("news_title", h);
        Text newsBody = Label("news_body", h);
        g.happyEndingAssassinImage = Pic("news_picture", h);
        g.happyEndingWinnerScore = Label("ending_score", h);
        g.detailButton = Btn("details", h, g.OpenDetails);
        g.detailButton.gameObject.AddComponent<FSMElement>().index = 99;
        g.victoryReplayButton = Btn("replay", h, g.Replay);
        if (team)
        {
            tg.happyEndingWinnerLabel = newsTitle;
            tg.happyEndingNewsBodyLabel = newsBody;
        }
        else
        {
            sg.happyEndingTitleLabel = newsTitle;
            sg.happyEndingNewsBodyLabel = newsBody;
        }

        GameObject timeOver = Make("time_over", c, false);
        // This Animator accepts only the two TimeOut parameters.
        g.timeOverAnimator = Anim(timeOver, "TimeOut_ENG", "TimeOut_ITA");
        Loc("time_over_label", timeOver.transform, "ENDING_SP_LABEL_TIMEOVER");

        // Pause menu (with the audio switches) and the exit alert.
        // The focus (TV remote, gamepad) moves to the alert's buttons as they open.
        GameObject pause = g.options = Make("options", c, false);
        GameObject exit = g.exitConfirmAlert = Make("exit_alert", c, false);
        Button resume = g.resumeButton = Btn("resume", pause.transform, () => g.BackToMenuAlertVisibility(false));
        // Added after the listener Btn gave it, so the alert opens before the focus moves to
        // resume.
        g.pauseButton.onClick.AddListener(() => g.SetSelectedGO(resume.gameObject));
        AudioSwitches(pause);
        // cancel is assigned below, before any click can run this lambda.
        Button cancel = null;
        Btn("exit", pause.transform, () => { g.ExitConfirmAlertVisibility(true); g.SetSelectedGO(cancel.gameObject); });
        Btn("exit_confirm", exit.transform, g.BackToMenu);
        cancel = Btn("exit_cancel", exit.transform, () => { g.ExitConfirmAlertVisibility(false); g.SetSelectedGO(resume.gameObject); });

        // The tutorial: arrows, the popup with its OK, the steps of each phase as localisation keys
        // and the button groups it locks (0 the bar and zoom closing, 2 release, 3 end turn, 4 recap).
        GameObject arrow = g.tutorialArrow = Pic("tutorial_arrow", c, null, false).gameObject;
        // The arrow hides itself 0.3 s into arrow_popOut.
        Anim(arrow).AddEvent("arrow_popOut", 0.3f, () => arrow.SetActive(false));
        g.tutorialArrowDone = Pic("tutorial_arrow_done", c, null, false).gameObject;
        g.tutorialArrowNext = Pic("tutorial_arrow_next", c, null, false).gameObject;
        GameplayTutorialManager tut = g.tutorial = Add<GameplayTutorialManager>("tutorial", c);
        GameObject popup = tut.tutorialPopup = Make("tutorial_popup", tut.transform, false);
        Anim(popup);
        tut.popupTitle = Label("tutorial_title", popup.transform);
        tut.popupMessage = popup.AddComponent<TutorialPopup>().tutorialMessage = Label("tutorial_message", popup.transform);
        tut.tutorialButton = g.tutorialButton = Btn("tutorial_ok", popup.transform, tut.PlayerAckActualStep);
        tut.notesButtonAnimator = g.notesButtonAnimator;
        // The tutorial points at the first zoom panel's release button.
        tut.releaseButtonPhaseTwo = releases[0];
        // The team tutorial has one phase of three steps. Single player has eight phases, whose
        // counts 2, 3, 1, 1, 1, 2, 1, 2 give keys from TUTORIAL_SINGLE_0_0 to TUTORIAL_SINGLE_7_1.
        tut.steps = team ? Steps("TUTORIAL_TEAM_", 3) : Steps("TUTORIAL_SINGLE_", 2, 3, 1, 1, 1, 2, 1, 2);
        // Group 1 has no buttons.
        tut.buttonGroups = new List<ButtonGroup> {
            Group(0, new[] { g.pauseButton, notes }.Concat(zoomCloses)),
            Group(1),
            Group(2, releases),
            Group(3, new[] { endTurn }),
            Group(4, new[] { recapNext }),
        };

        // Taken last so it covers every Btn since Begin(audio), the tutorial OK and the audio
        // switches included.
        g.allButtons = made.ToArray();
        g.allButtonGO = made.Select(b => b.gameObject).ToArray();
        if (team)
        {
            tg.partialScoreColor = Color.gray;
            tg.coverBackground = g.coverBackground;
            tg.coverNotes = g.coverNotes;
            tg.notesButtonImage = g.notesButtonImage;
            tg.notesAnimator = na;
            tg.successfulShareIcon = g.successfulShareIcon;
            tg.shareButton = g.shareButton;
        }
        else
        {
            sg.partialScoreColor = Color.gray;
            sg.normalClockColor = Color.black;
            sg.warningClockColor = Color.red;
            sg.notesAnimator = na;
        }
    }

    /// <summary>The music and sound switches of an Options menu, each with its icon.</summary>
    static void AudioSwitches(GameObject menu)
    {
        Options opt = menu.AddComponent<Options>();
        Image music = null, sound = null;
        // music and sound are read only on a click, after the chained assignment has set each to
        // the icon that Pic returned.
        music = opt.musicIcon = Pic("music_icon", Btn("music", menu.transform, () => opt.SwitchMusicState(music), false).transform);
        sound = opt.soundIcon = Pic("sound_icon", Btn("sound", menu.transform, () => opt.SwitchAudioState(sound), false).transform);
    }

    /// <summary>An OK/KO badge template (FSMElement 100), copied onto a released suspect.</summary>
    static RectTransform Badge(string name, Transform parent)
    {
        // The badge starts inactive, as a template with index 100 and its in and out clips.
        Image badge = Pic(name, parent, null, false);
        badge.gameObject.AddComponent<FSMElement>().index = 100;
        Animation anim = badge.gameObject.AddComponent<Animation>();
        anim.AddClip("Feedback_sign_in");
        anim.AddClip("Feedback_sign_out");
        return badge.rectTransform;
    }

    /// <summary>Tutorial phases: phase n has counts[n] steps, keys PREFIX + n + "_" + step.</summary>
    static List<ListWrapper> Steps(string prefix, params int[] counts)
    {
        // Select's index is the phase. For example, Steps("TUTORIAL_TEAM_", 3) gives one list:
        // TUTORIAL_TEAM_0_0, TUTORIAL_TEAM_0_1 and TUTORIAL_TEAM_0_2.
        return counts.Select((count, phase) => new ListWrapper {
            list = Enumerable.Range(0, count).Select(step => prefix + phase + "_" + step).ToList()
        }).ToList();
    }

    static ButtonGroup Group(int tag, IEnumerable<Button> buttons = null)
    {
        // A null button set becomes an empty list, never a null one.
        return new ButtonGroup { groupTag = tag, buttons = buttons == null ? new List<Button>() : buttons.ToList() };
    }
}
