using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.ObjectModel;
using UnityStandardAssets.ImageEffects;

/// <summary>
/// Drives the gameplay screen for both single-player and team matches. The mode is set by which of
/// additionalTeamGraphic and additionalSingleGraphic is assigned, and many branches test them. It
/// passes itself to the GameplayLogic it builds in Awake. Turn start, witness release, recap,
/// defeat and victory each run as a chain of coroutines. Most of these sequences wait on fixed
/// delays, so they must not overlap.
/// </summary>
public class GameplayGraphicInterface : MonoBehaviour {
	public GameplayTeamAdditionalGraphic additionalTeamGraphic;
	public GameplaySingleAdditionalGraphic additionalSingleGraphic;

	public GridLayoutManager gManager;

	public RectTransform feedbackObject;
	public RectTransform okFeedbackObject;
	public RectTransform koFeedbackObject;
	public RectTransform[] zooms;
	/// <summary>
	/// Maps a character id to an index into zooms through its aiValues array. SelectedTile reads it
	/// to choose which zoom panel to open for the tapped character.
	/// </summary>
	public SerializedByteArray zoomsMap;

	public Feedback allInOneFeedback;
	public GameObject endTurnButton;
	public Button[] allButtons;
	public GameObject[] allButtonGO;
	public Button pauseButton;

	public GameObject coverObject;
	public Image assassinImage;
	public GameObject options;
	public GameObject exitConfirmAlert;

	public Button newClueButton;
	public Button replayButton;
	public Button victoryReplayButton;
	public Button detailButton;

	public Animator coverAnimator;
	public Text coverTeamTurnLabel;
	public LocalizedText coverQuestion;
	public Text coverAnswer;
	public Image coverBackground;
	public Image coverNotes;

	public Button openNotesButton;
	public Button resumeButton;
	public Animator notesButtonAnimator;
	public Animator notesAnimator;
	public Text notesTurnLabel;
	public Text[] otherTurnLabels;
	public LocalizedText notesQuestionLabel;
	public UnityEngine.UI.Image notesButtonImage;
	public Text notesWinnerScore;
	public Button nextClueButton;
	public Button prevClueButton;
	public Button closeNotesButton;

	public GameObject arrestScreen;
	public Image[] arrestImages;
	public Button arrestButton;
	public GameObject happyEnding;
	public Animator happyEndingAnimator;
	public Image happyEndingAssassinImage;
	public Text happyEndingWinnerScore;

	public MotionBlur blur;

	public Animator timeOverAnimator;

	public GameplayTutorialManager tutorial;
	public GameObject tutorialArrow;
	public GameObject tutorialArrowDone;
	public GameObject tutorialArrowNext;

	public GameplayAudioManagerEntry audioEntry;

	public Image successfulShareIcon;
	public Button shareButton;
	public GameObject[] shareGO;

	/// <summary>
	/// Set by SelectedTile to the tapped grid element, and selected again by ReselectLastButton.
	/// </summary>
	GameObject lastSelectedButton;

    GameplayLogic gameplayLogic;
	/// <summary>
	/// Grid indexes of witnesses freed successfully in the current turn. freeWitnessSequence adds
	/// to it, checkRacistsAcheivements counts it, and blackOut animates and then clears it. Nothing
	/// may add to it while blackOut is iterating, because a foreach over a List throws if the list
	/// changes between yields.
	/// </summary>
	List<int> blackOutAnimationElements;
	/// <summary>
	/// Set by showRecap and cleared by CloseRecap, so that repeated close taps start
	/// closeRecapSequence, and with it the next turn, only once per recap.
	/// </summary>
	bool recapVisible;
	/// <summary>
	/// False only on the first OpenDetails call of a scene. It is passed to
	/// ShowVictoryDetailAnimation, so later openings can behave differently.
	/// </summary>
	bool detailsAlreadyOpened;
	/// <summary>
	/// Position in gameplayLogic.ClueHistory shown in the notes. ShowPreviousClue and ShowNextClue
	/// keep it within 0..ClueHistoryCount-1, and setLastClue and startTurnSequence jump it to the
	/// newest clue.
	/// </summary>
	int actualClueIndex;
	/// <summary>
	/// Zoom panel opened by the last SelectedTile. ZoomTap, FreeWitness, freeWitnessSequence,
	/// OpenNotebook and CloseNotebook all act on this same panel.
	/// </summary>
	int activeZoomIndex;

	bool _userInteractions;
	/// <summary>
	/// Only grid buttons whose index IsGridIndexInPlay are switched, so removed tiles stay disabled
	/// when interactions come back on. Writing the current value does nothing. Awake sets the
	/// backing field directly before gameplayLogic exists, because the setter dereferences
	/// gameplayLogic.
	/// </summary>
	public bool UserInteractionsEnabled {
		get { return _userInteractions; }
		set {
			if (value != _userInteractions) {
				_userInteractions = value;
				for (int i = 0; i < gManager.gridElements.Length; i++) {
					Button b = gManager.gridElements[i].GetComponent<Button>();
					if (b != null && gameplayLogic.IsGridIndexInPlay(i)) {
						b.interactable = value;
					}
				}
			}
		}
	}

	DateTime analyticsGameDuration;
	/// <summary>
	/// Root folder under Resources. Sprites are loaded from its thumbs, zoom, guilty and news
	/// subfolders, named by the character id as two digits: for example, id 7 loads "Graphic
	/// Assets/play/00_chars/thumbs/07_thumb".
	/// </summary>
	readonly string characterResourceRootPath = "Graphic Assets/play/00_chars";
	/// <summary>
	/// Set by StartGame and cleared at the start of startGameSequence. Only the first StartTurn
	/// after StartGame plays the power-up sequence; later calls go straight to startTurnSequence.
	/// </summary>
	bool startingGame;
	/// <summary>
	/// A match still running when the app quits is reported as abandoned with zero winner score and
	/// winner team 0; a match already won or lost is not.
	/// </summary>
	void OnApplicationQuit() {
		// ANALYTICS
		if (!gameplayLogic.IsGameOver) {
			AnalyticsManager.MatchEnd(additionalTeamGraphic == null, "ABANDONED", 0, gameplayLogic.TurnCounter, gameplayLogic.ScoreSingleplayerOrTeam1, gameplayLogic.ScoreTeam2, 0);
		}
		// ANALYTICS
	}

	public Camera sceneCamera;
	public Button tutorialButton;
	Navigation endTurnNavigation;

	/// <summary>
	/// Builds the logic object before any other method can use it, then disables every grid button
	/// and hides one descendant of each tile.
	/// </summary>
	void Awake () {
		_userInteractions = true;
		blackOutAnimationElements = new List<int>();
		// The second argument is true when no team graphic is assigned, the same flag later sent
		// to AnalyticsManager.MatchEnd.
		gameplayLogic = new GameplayLogic(this, additionalTeamGraphic == null);
		// The name comes from the configured AI index: for example, AIIndex 2 gives "AI_2".
		gameplayLogic.aiName = "AI_" + ISMatchConfiguration.SharedInstance.AIIndex;
		Debug.Log("gameplayLogic.aiName " +gameplayLogic.aiName);
		audioEntry.logic = gameplayLogic;
		for (int i = 0; i < gManager.gridElements.Length; i++) {
			Button b = gManager.gridElements[i].GetComponent<Button>();
			if (b != null) {
				b.interactable = false;
            }
			// GetComponentsInChildren includes the tile's own Transform at position 0, so
			// children[3] is the third descendant in hierarchy order.
			Transform[] children = b.GetComponentsInChildren<Transform>();
			children[3].gameObject.SetActive(false);
		}

		// The viewport starts 0.0894909 of the screen height from the bottom and spans 0.821018 of
		// it. The top edge is therefore at 0.9105089, leaving nearly equal bands above and below.
		// The canvas scaler then weights height slightly more than width.
		if (DataManager.IsIphoneX) {
			sceneCamera.rect = new Rect(0f, 0.0894909f, 1f, 0.821018f);
			GetComponent<CanvasScaler>().matchWidthOrHeight = 0.6f;
		}
	}
		
	public void SetSelectedGO(GameObject go){
		StartCoroutine(SetSelectedGODelay(go));
	}

	/// <summary>
	/// Selection moves to options at once and to go only after 0.6 s, so input during that time
	/// acts on options. Passing null, which GridSkimming can return, clears the selection.
	/// </summary>
	IEnumerator SetSelectedGODelay(GameObject go) {
		EventSystem.current.SetSelectedGameObject(options);
		// let time to update button
		yield return new WaitForSeconds(0.6f);

		EventSystem.current.SetSelectedGameObject(go);
	}

	void Start () {
		
	}

	/// <summary>
	/// Order matters. The grid is refreshed first, then the tutorial is either destroyed or wired
	/// up, then the logic is reset. startingGame is raised before gameplayLogic.StartTurn, so the
	/// next StartTurn takes the startGameSequence path.
	/// </summary>
	void StartGame() {
		gManager.ForceRefresh();
		int forcedAssassinIndex = -1;
		if(!ISMatchConfiguration.SharedInstance.IsTutorial) {
			// The field is not nulled here. Unity's overloaded equality makes a destroyed
			// component compare equal to null, so from the next frame every tutorial != null check
			// treats the match as non-tutorial.
			Destroy(tutorial.gameObject);
		}
		else {
			tutorial.SetButtonGroupInteractivity(0, false);
			// tutorialPhaseEnded then drives the rest of the tutorial, one case per finished
			// phase.
			tutorial.PhaseEndedCallback += tutorialPhaseEnded;
			System.Random rand = new System.Random();
			// Random.Next(11) + 1 puts the assassin at a grid index in 1..11, so index 0 is never
			// the assassin in the tutorial; forcedAssassinIndex stays -1 otherwise.
			forcedAssassinIndex = rand.Next(11) + 1; // del tutorial, escludo il primo
		}

		gameplayLogic.Reset(forcedAssassinIndex);
		startingGame = true;
		gameplayLogic.StartTurn();
	}

	/// <summary>
	/// Loads each tile's thumbnail from the character id at the same position in
	/// MatchCharacterList, so that list needs at least as many entries as gridElements. Each tile's
	/// button is disabled and its first FSMElement image is restored to full opacity. Any feedback
	/// sign left from an earlier match is destroyed.
	/// </summary>
	public void ResetGraphic() {
		actualClueIndex = 0;
		updateClueHstoryButtons();
		arrestScreen.gameObject.SetActive(false);
		ReadOnlyCollection<int> charactedIndexesList = gameplayLogic.MatchCharacterList;
		for (int i = 0; i < gManager.gridElements.Length; i++) {
			Image img = gManager.gridElements[i].GetComponent<Image>();
			if(img!=null){
				img.sprite = Resources.Load<Sprite>(characterResourceRootPath + "/thumbs/" + string.Format("{0:D2}",charactedIndexesList[i]) + "_thumb");
				img.GetComponent<Button>().interactable = false;

				// The true argument includes inactive children, and [0] takes the first FSMElement
				// in hierarchy order. A tile with none throws here.
				FSMElement imgChar = img.GetComponentsInChildren<FSMElement>(true)[0];
				UnityEngine.UI.Image offImg = imgChar.GetComponent<Image>();
				Color c2 = offImg.color;
				c2.a = 1.0f;
				offImg.color = c2;

				FSMElement[] elements = imgChar.GetComponentsInChildren<FSMElement>();
				foreach(FSMElement elem in elements) {
					// Index 100 marks the feedback sign that freeWitnessSequence parents under
					// this image. The same marker is searched for in blackOut.
					if(elem.index==100) {
						Debug.Log("Destroying feedback");
						Destroy(elem.gameObject);
						break;
					}
				}
				imgChar.gameObject.SetActive(true);
			}
		}
		// Until every character has been used, each match's set of characters is saved, and the
		// all-suspects achievement is set to the stored percentage.
		if (!DataManager.Instance.PlayerUsedAllCharacters) {
			DataManager.Instance.SaveUsedCharacterSet(new HashSet<int>(charactedIndexesList));
			SocialManager.Instance.UpdateAchievementProgressAbsolute(AchievementsKeyEnum.ACHI_ALL_SUSPECTS, DataManager.Instance.AllCharactersPercentage);
		}

        blackOutAnimationElements = new List<int>();
        if (additionalTeamGraphic != null) {
			additionalTeamGraphic.ResetGraphic();
		}
		if (additionalSingleGraphic != null) {
			additionalSingleGraphic.ResetGraphic();
        }
    }

    /// <summary>
    /// Disables the grid, then fires the "accendi" trigger on tiles in grid order, 0.1 s apart: 12
    /// tiles take 1.2 s. It does not re-enable interactions; startHuntSequence or the tutorial does
    /// that.
    /// </summary>
    IEnumerator powerUp() {
		UserInteractionsEnabled = false;
        for(int i=0;i<gManager.gridElements.Length;i++) {
			yield return new WaitForSeconds(0.10f);

			FSMElement imgChar = gManager.gridElements[i].GetComponentsInChildren<FSMElement>(true)[0];
			UnityEngine.UI.Image offImg = imgChar.GetComponent<Image>();
			gManager.gridElements[i].gameObject.GetComponent<Animator>().SetTrigger(Animator.StringToHash("accendi"));
		}
    }


	/// <summary>
	/// GO PUBLIC
	/// </summary>
	/// <param name="teamId">Team identifier.</param>
	/// <param name="turn">Turn.</param>
	/// <param name="question">Question.</param>
	public void StartTurn (int teamId, int turn, string question) {
		if(startingGame) {
			StartCoroutine(startGameSequence(teamId, turn, question));
		}
		else {
			StartCoroutine(startTurnSequence(teamId, turn, question));
		}
	}

	/// <summary>
	/// The flag is cleared before any yield, so a StartTurn arriving during the power-up uses
	/// startTurnSequence. In the tutorial, tutorial.Next replaces the turn sequence, which
	/// tutorialPhaseEnded case 0 starts later.
	/// </summary>
	IEnumerator startGameSequence(int teamId, int turn, string question) {
		startingGame = false;
		audioEntry.TryStartBackgroundMusic();
		yield return StartCoroutine(powerUp());
		if(tutorial != null) {
			tutorial.Next();
		}
        else { 
			// Random.Next(2) picks either "m_new_clue_0" or "m_new_clue_1".
			AudioManager.PlayParallel("m_new_clue_" + new System.Random().Next(2), "Music");
			yield return StartCoroutine(startTurnSequence(teamId, turn, question));
		}
		yield break;
	}

	/// <summary>
	/// Fills the cover and notes labels for the new turn, points the notes at the newest clue, then
	/// plays the cover's turn_in animation. After 0.5 s the team graphic gets SetTeamTurnAfter.
	/// </summary>
	public IEnumerator startTurnSequence (int teamId, int turn, string question) {
		Debug.Log("TURN " + gameplayLogic.TurnCounter);
		if (additionalTeamGraphic != null) {
			coverTeamTurnLabel.gameObject.SetActive(true);
			// Waits one frame after activating the team label before setting its text. teamId is
			// shown one-based, so team 0 reads as 1.
			yield return null;
			coverTeamTurnLabel.text = string.Format(LocalizationManager.LocalizedString("GAMEPLAY_LABEL_TP_NEWTURN"), teamId + 1);
			additionalTeamGraphic.SetTeamTurnBefore(teamId);
		}
		else {
			coverTeamTurnLabel.text = LocalizationManager.LocalizedString("GAMEPLAY_LABEL_SP_NEWTURN");
		}

		notesTurnLabel.text = string.Empty + (turn+1) + ":"; 
		foreach (Text otherTurnLabel in otherTurnLabels) {
			// Turn numbers are shown one-based. A label keeps its trailing colon only if it
			// already had one: for turn 2, "1:" becomes "3:" and "1" becomes "3".
			otherTurnLabel.text = string.Empty + (turn+1) + (otherTurnLabel.text.EndsWith(":") ? ":" : string.Empty);
		}
		notesQuestionLabel.UpdateLocalizationKey(question);
		coverQuestion.UpdateLocalizationKey(question);

		actualClueIndex = gameplayLogic.ClueHistoryCount - 1;
		updateClueHstoryButtons();
		
		coverObject.gameObject.SetActive(true);
		coverAnimator.SetTrigger(Animator.StringToHash("turn_in"));
		yield return new WaitForSeconds(0.5f);
		if (additionalTeamGraphic != null) {
			additionalTeamGraphic.SetTeamTurnAfter(teamId);
		}
	}

	/// <summary>
	/// In the tutorial nothing happens here; tutorialPhase6 fires the same "Notes_start" trigger
	/// itself.
	/// </summary>
	public void TrySetNotesStartTrigger() {
		if(tutorial != null) {
			return;
		}
		else {
			notesButtonAnimator.SetTrigger("Notes_start");
		}
	}

	public void StartHunt () {
		StartCoroutine(startHuntSequence());
	}

	/// <summary>
	/// Returns the first grid element whose index is still in play, scanning from index 0, or null
	/// when no index is in play.
	/// </summary>
	GameObject GridSkimming()
	{
		bool firstInitialized = false;
		GameObject firstGridSelection = null;
		for (int i = 0; !firstInitialized && i < gManager.gridElements.Length; i++) {
			if (gameplayLogic.IsGridIndexInPlay(i)) {
				firstGridSelection = gManager.gridElements[i].gameObject;
				firstInitialized = true;
			}
		}
		return firstGridSelection;
	}

	public void ReselectLastButton()
	{
		SetSelectedGO(lastSelectedButton);
	}

	public void SelectFaceAfterNote()
	{
		SetSelectedGO(GridSkimming());
	}


	/// <summary>
	/// After 0.4 s the cover is hidden. Outside the tutorial the grid is enabled for tapping; in
	/// the tutorial it stays disabled until the tutorial phases allow it.
	/// </summary>
	private IEnumerator startHuntSequence () {
		yield return new WaitForSeconds(0.4f);
		if (tutorial != null) {
			UserInteractionsEnabled = false;
			tutorial.Next();
		}
		else {
			UserInteractionsEnabled = true;
		}
		coverObject.gameObject.SetActive(false);
	}

	/// <summary>
	/// Chains grid index to character id, then character id to zoom panel. The tutorial's phase 2
	/// is handled by tutorialZoom instead of enabling the panel's buttons.
	/// </summary>
	public void SelectedTile(int index) {
		int charId = gameplayLogic.MatchCharacterList[index];
		lastSelectedButton = gManager.gridElements[index].gameObject;
		activeZoomIndex = zoomsMap.aiValues[charId];
		Button freeButton = null;
		if (tutorial != null && tutorial.Phase == 2) {
			StartCoroutine(tutorialZoom());
		}
		else {
			zooms[activeZoomIndex].GetComponent<Button>().interactable = true;
            // GetComponentsInChildren includes the panel's own Button at position 0, so buttons[1]
            // and buttons[2] are the first two descendant buttons.
            Button[] buttons = zooms[activeZoomIndex].GetComponentsInChildren<Button>();
			buttons[1].interactable = true;
			freeButton = buttons[2];
		}
		zooms[activeZoomIndex].gameObject.SetActive(true);
		audioEntry.PlayZoomIn();

		FSMElement zoomImage = zooms[activeZoomIndex].GetComponentInChildren<FSMElement>();
		if(zoomImage!=null) {
			// Stores the grid index on the zoom image. FreeWitness receives this FSMElement and
			// reads the index back to know which tile to release.
			zoomImage.index = index;
			zoomImage.GetComponent<Image>().sprite = Resources.Load<Sprite>(characterResourceRootPath + "/zoom/" + string.Format ("{0:D2}",charId) + "_zoom");
		}		
	}

	/// <summary>
	/// Keeps button group 2 disabled while the tutorial phase started by Next is running. InPhase
	/// is polled once per frame, and the group is re-enabled when it ends.
	/// </summary>
	IEnumerator tutorialZoom() {
		tutorial.SetButtonGroupInteractivity(2, false);
		yield return new WaitForSeconds(0.25f);
		tutorial.Next();
		while(tutorial.InPhase) {
			yield return null;
		}
		tutorial.SetButtonGroupInteractivity(2, true);
	}

	public void ZoomTap() {
		AudioManager.PlayOneShootAudio("zoomOut");
		zooms[activeZoomIndex].gameObject.SetActive(false);
	}


	/// <summary>
	/// Navigation is a struct, so it is copied, changed and assigned back. Pressing down from the
	/// notes button then goes to the first tile still in play.
	/// </summary>
	public void ReloadNavigationNoteButton()
	{
		Navigation noteNavigation = openNotesButton.GetComponent<Button>().navigation;
		noteNavigation.selectOnDown = GridSkimming().GetComponent<Button>();
		openNotesButton.navigation = noteNavigation;
	}

	/// <summary>
	/// Returns the tile's Navigation as it is. The tile's name must parse as an integer, or
	/// Int32.Parse throws.
	/// </summary>
	public Navigation ReloadSelectedNavigation(GameObject tileSelected)
	{
		Navigation tileSelectedNav = tileSelected.GetComponent<Button>().navigation;

		int posInList = Int32.Parse(tileSelected.name);

		return tileSelectedNav;
	}

	private void ReloadNavigation(int index){
	}

	/// <summary>
	/// The panel's button is disabled at once, so a second tap cannot release the same witness
	/// twice. The notes also jump to the newest clue. A result of -1 from gameplayLogic.FreeWitness
	/// takes the failure path here and in freeWitnessSequence; any other value takes the success
	/// path. The OK or KO sound plays immediately, and the tile changes 1.5 s later.
	/// </summary>
	public void FreeWitness(FSMElement zoomImage) {
		Button freeButton = zooms[activeZoomIndex].GetComponent<Button>();
		freeButton.interactable = false;
		setLastClue();
		int releasedCount = gameplayLogic.FreeWitness(zoomImage.index);
		if (releasedCount != -1) {
			notesButtonAnimator.SetTrigger(Animator.StringToHash("Notes_release"));
			allInOneFeedback.PlayOK();
		}
		else {
			allInOneFeedback.PlayKO();
		}
		StartCoroutine (freeWitnessSequence(zoomImage.index, releasedCount));
	}

	/// <summary>
	/// Only successful releases are queued for blackOut. A result of -1 plays "culpritReleased"
	/// with the KO sign; any other result dims the tile and adds the OK sign.
	/// </summary>
	IEnumerator freeWitnessSequence(int index, int releasedCount) {
		yield return new WaitForSeconds(1.5f);
		if(tutorial != null && tutorial.Phase == 3) {
			tutorial.SetButtonGroupInteractivity(3, false);
			turnOffHighlight(index);
			UserInteractionsEnabled = false;
			tutorial.Next();
		}
		if (releasedCount != -1) {
			blackOutAnimationElements.Add (index);
		}

		gManager.gridElements [index].GetComponent<Button>().interactable = false;

		FSMElement imgChar = gManager.gridElements[index].GetComponentsInChildren<FSMElement>(true)[0];
		UnityEngine.UI.Image offImg = imgChar.GetComponent<Image>();
		RectTransform feedbackInstance = null;
		if (releasedCount == -1) {
			gManager.gridElements[index].gameObject.GetComponent<Animator>().SetTrigger(Animator.StringToHash("culpritReleased"));
			feedbackInstance = Instantiate(koFeedbackObject);	
		}
		else {
			feedbackInstance = Instantiate(okFeedbackObject);
			gManager.gridElements[index].gameObject.GetComponent<Animator>().SetTrigger(Animator.StringToHash("dimmedOn"));
		}	

		feedbackInstance.SetParent(offImg.rectTransform);
		feedbackInstance.localScale = Vector3.one;		
		// The sign sits 70 units in from the tile's top-left corner. For a 200×200 cell, x = -100
		// + 70 = -30 and y = 100 - 70 = 30.
		feedbackInstance.localPosition = new Vector3(-gManager.usedCellSize.x/2+70f, gManager.usedCellSize.y/2-70f);
		feedbackInstance.localScale = Vector3.one;
		feedbackInstance.gameObject.SetActive(true);
		zooms[activeZoomIndex].gameObject.SetActive(false);

		if (releasedCount == -1) {
			// nota: game over qui
			endTurnButton.SetActive(false);
			AnalyticsManager.ClueInfo(gameplayLogic.Clue, gameplayLogic.TurnReleasedCount, true);
			StartCoroutine (GameOver());
		}
		else if (releasedCount == 11) {
			StartCoroutine (freeLastWitness(offImg, feedbackInstance));
		}
		else if(!endTurnButton.activeSelf) {
			endTurnButton.SetActive(true);
		}
	}

	/// <summary>
	/// Blacks out the tiles freed this turn, then branches. In single-player, when WillTimeOver is
	/// true, it ends the turn, shows the time-over animation and runs GameOver(true). Otherwise it
	/// shows the arrest screen with the assassin's zoom sprite.
	/// </summary>
	IEnumerator freeLastWitness(UnityEngine.UI.Image offImg, RectTransform feedbackInstance) {
		notesButtonAnimator.SetTrigger(Animator.StringToHash("cond_show_recap"));
		yield return StartCoroutine (blackOut());
		endTurnButton.SetActive(false);
		if (additionalSingleGraphic != null && gameplayLogic.WillTimeOver()) {
			gameplayLogic.EndTurn();
			timeOverAnimator.gameObject.SetActive(true);
			// The English trigger is always set. The localized one is set as well, but only if the
			// animator declares a parameter with that exact name.
			timeOverAnimator.SetTrigger(Animator.StringToHash("TimeOut_ENG"));
			foreach(AnimatorControllerParameter param in timeOverAnimator.parameters) {
				if(param.name == ("TimeOut_" + LocalizationManager.LocalizationID)) {
					timeOverAnimator.SetTrigger(Animator.StringToHash("TimeOut_" + LocalizationManager.LocalizationID));
				}
			}
			yield return new WaitForSeconds(1.0f);
			yield return StartCoroutine(GameOver(true));
			yield break;
		}
		arrestImages [0].sprite = Resources.Load<Sprite>(characterResourceRootPath + "/zoom/" + string.Format ("{0:D2}",gameplayLogic.AssassinImageIndex) + "_zoom");
		arrestScreen.SetActive (true);
		arrestScreen.GetComponent<Animator> ().SetTrigger (Animator.StringToHash ("arrest_in"));
		AudioManager.PlayParallel("m_arrest", "Music");
		yield return new WaitForSeconds (0.2f);
	}

	/// <summary>
	/// Restores full opacity on each tile's first FSMElement image, the same step ResetGraphic
	/// performs.
	/// </summary>
	void powerDown() {
		for(int i=0;i<gManager.gridElements.Length;i++) {
			FSMElement imgChar = gManager.gridElements[i].GetComponentsInChildren<FSMElement>(true)[0];
			UnityEngine.UI.Image offImg = imgChar.GetComponent<Image>();
            Color c = offImg.color;
			c.a = 1.0f;
			offImg.color = c;
		}
	}


	/// <summary>
	/// For each freed index it waits 0.2 s, plays the feedback sign's exit, destroys the sign 0.4 s
	/// later and fires "spegni". It then empties the list and waits 1.2 s, so three entries take 3
	/// × 0.2 + 1.2 = 1.8 s.
	/// </summary>
	IEnumerator blackOut() {
		endTurnButton.SetActive(false);
		foreach (int witnessIndex in blackOutAnimationElements) {
			yield return new WaitForSeconds(0.2f);
			FSMElement imgChar = gManager.gridElements[witnessIndex].GetComponentsInChildren<FSMElement>(true)[0];
			UnityEngine.UI.Image offImg = imgChar.GetComponent<Image>();

			FSMElement[] elements = offImg.GetComponentsInChildren<FSMElement>();
			foreach(FSMElement elem in elements) {
				if(elem.index==100) {
					Animation feedbackAnimation = elem.GetComponent<Animation>();
					feedbackAnimation.Play("Feedback_sign_out");
					StartCoroutine(destroyAfterDelay(0.4f, elem.gameObject));
					break;
				}
			}

			gManager.gridElements[witnessIndex].gameObject.GetComponent<Animator>().SetTrigger(Animator.StringToHash("spegni"));
		}
		blackOutAnimationElements.Clear();
		yield return new WaitForSeconds(1.2f);
	}

	IEnumerator destroyAfterDelay(float delay, GameObject obj) {
		yield return new WaitForSeconds(delay);
		Destroy(obj);
	}

	public void EndTurn () {
		StartCoroutine (EndTurnSequence());
	}

	/// <summary>
	/// Clue analytics and the jump to the newest clue happen before the logic ends the turn. In the
	/// tutorial, the turn ends only after the current tutorial phase finishes.
	/// </summary>
	IEnumerator EndTurnSequence () {
		notesButtonAnimator.SetTrigger(Animator.StringToHash("cond_show_recap"));
		AnalyticsManager.ClueInfo(gameplayLogic.Clue, gameplayLogic.TurnReleasedCount, false);
		setLastClue();
		if (tutorial != null) {
			endTurnButton.SetActive(false);
			tutorialArrowDone.SetActive(false);
			tutorial.Next();
			while(tutorial.InPhase) {
				yield return null;
			}
		}
		bool lost = gameplayLogic.EndTurn();
		UserInteractionsEnabled = false;

		// Must run before blackOut, because blackOut clears the list of released indexes this
		// check counts.
		checkRacistsAcheivements();

		yield return StartCoroutine(blackOut());
		if (!lost) {
			StartCoroutine(showRecap());
		} else {
			EventSystem.current.SetSelectedGameObject(coverObject);
			yield return StartCoroutine(GameOver());
		}
	}

	/// <summary>
	/// Hides clue navigation while the recap notes animate in. In single-player it waits for the
	/// clock animation; in team mode it waits a fixed 1 s. recapVisible is set before either wait,
	/// so CloseRecap works during the animation.
	/// </summary>
	IEnumerator showRecap() {
		if (additionalTeamGraphic != null) {
			additionalTeamGraphic.SetTeamTurnPreparation(gameplayLogic.TeamTurn);
		}
		prevClueButton.gameObject.SetActive(false);
		nextClueButton.gameObject.SetActive(false);
		notesAnimator.SetTrigger(Animator.StringToHash("Notes_in"));
		notesButtonAnimator.SetTrigger(Animator.StringToHash("Notes_in_turn"));
		recapVisible = true;

		if (additionalSingleGraphic != null) {
			yield return StartCoroutine(additionalSingleGraphic.AnimateClock(gameplayLogic.ScoreSingleplayerOrTeam1));
		} else {
			yield return new WaitForSeconds(1.0f);
		}
		// In tutorial automatically chiudo il recap
		if (tutorial != null) {
			tutorial.Next();
		}
	}


	public void CloseRecap() {
		if (recapVisible) {
			recapVisible = false;
			setLastClue();
			StartCoroutine (closeRecapSequence ());
		}
	}

	/// <summary>
	/// Waits 0.45 s for the notes to close, restores clue navigation and asks the logic to start
	/// the next turn.
	/// </summary>
	IEnumerator closeRecapSequence() {
		if (tutorial != null && tutorial.Phase == 6) {
			tutorialArrowNext.SetActive(false);
		}
		yield return new WaitForSeconds (0.45f);
		prevClueButton.gameObject.SetActive(true);
		nextClueButton.gameObject.SetActive(true);
		gameplayLogic.StartTurn();
	}

	/// <summary>
	/// Interactions are disabled. The end-turn button's animation is played backwards by setting
	/// every state's speed to -1. Back buttons marked 99 are hidden on the open zoom panel and on
	/// the happy ending, but on the happy ending only while its base layer is in the Ending state.
	/// The notes' own back button then gets raycasts. The open counter goes to analytics.
	/// </summary>
	public void OpenNotebook () {
		UserInteractionsEnabled = false;
		if (endTurnButton.activeSelf) {
			Animation buttonAnimation = endTurnButton.GetComponent<Animation> ();
			foreach (AnimationState state in buttonAnimation) {
				state.speed = -1f;
			}
			buttonAnimation.Play ();
		}

		if (zooms[activeZoomIndex].gameObject.activeSelf) {
			FSMElement[] zoomElements = zooms[activeZoomIndex].gameObject.GetComponentsInChildren<FSMElement>();
			foreach (FSMElement zoomElement in zoomElements) {
				if (zoomElement.index == 99) {
					zoomElement.gameObject.SetActive(false);
					break;
				}
			}
		}
		if (happyEndingAnimator.GetCurrentAnimatorStateInfo (0).fullPathHash == Animator.StringToHash ("BaseLayer.Ending")) {
			FSMElement[] endElements = happyEndingAnimator.gameObject.GetComponentsInChildren<FSMElement>();
			foreach (FSMElement endElement in endElements) {
				if (endElement.index == 99) {
					endElement.gameObject.SetActive(false);
				}
			}
		}

		// ANALYTICS
		ISMatchConfiguration.SharedInstance.NotesOpened++;
		// nota l'indice 99 serve a distingure bottone indietro delle note rispetto altro bottone indietro ovunque
		FSMElement[] elements = notesAnimator.GetComponentsInChildren<FSMElement>(true);
		foreach(FSMElement notebookElement in elements) {
			if(notebookElement.index==99) {
				CanvasGroup group = notebookElement.GetComponent<CanvasGroup>();
				group.blocksRaycasts = true;
				break;
			}
		}
		// ANALYTICS
	}

	/// <summary>
	/// Mirrors OpenNotebook. The true argument to GetComponentsInChildren is needed because the
	/// back buttons it re-shows were deactivated, and the default search skips inactive objects.
	/// Interactions are re-enabled last.
	/// </summary>
	public void CloseNotebook () {
		if (endTurnButton.activeSelf) {
			Animation buttonAnimation = endTurnButton.GetComponent<Animation> ();
			foreach (AnimationState state in buttonAnimation) {
				state.speed = 1f;
			}
			buttonAnimation.Play ();
		}

		if (zooms[activeZoomIndex].gameObject.activeSelf) {
			FSMElement[] zoomElements = zooms[activeZoomIndex].gameObject.GetComponentsInChildren<FSMElement>(true);
			foreach (FSMElement zoomElement in zoomElements) {
				if (zoomElement.index == 99) {
					zoomElement.gameObject.SetActive(true);
					break;
				}
			}
		}
		if (happyEndingAnimator.GetCurrentAnimatorStateInfo (0).fullPathHash == Animator.StringToHash ("BaseLayer.Ending")) {
			FSMElement[] endElements = happyEndingAnimator.gameObject.GetComponentsInChildren<FSMElement>(true);
			foreach (FSMElement endElement in endElements) {
				if (endElement.index == 99) {
					endElement.gameObject.SetActive(true);
				}
			}
		}

		FSMElement[] elements = notesAnimator.GetComponentsInChildren<FSMElement>(true);
		foreach(FSMElement notebookElement in elements) {
			if(notebookElement.index==99) {
				CanvasGroup group = notebookElement.GetComponent<CanvasGroup>();
				group.blocksRaycasts = false;
				break;
			}
		}
        UserInteractionsEnabled = true;
	}

	void setLastClue() {
		actualClueIndex = gameplayLogic.ClueHistoryCount - 1;
		updateNotesToActualClueIndex();
		updateClueHstoryButtons();
	}

	/// <summary>
	/// In team mode two history entries share one turn number, index / 2 + 1: indexes 0 and 1 show
	/// 1, and 2 and 3 show 2. In single-player the turn is index + 1. The matching scores are shown
	/// up to the same index.
	/// </summary>
	void updateNotesToActualClueIndex() {
		if (additionalTeamGraphic != null) {
			notesTurnLabel.text = string.Empty + (actualClueIndex / 2 + 1) + ":";
		}
		else {
			notesTurnLabel.text = string.Empty + (actualClueIndex + 1) + ":";
		}

		notesQuestionLabel.UpdateLocalizationKey(gameplayLogic.ClueHistory[actualClueIndex]);

		if (additionalSingleGraphic != null) {
			additionalSingleGraphic.ShowScoreUpToTurn(actualClueIndex);
		}
		else if (additionalTeamGraphic != null) {
			additionalTeamGraphic.ShowScoreUpToTurn(actualClueIndex);
		}
	}

	/// <summary>
	/// Previous is enabled above index 0, and next below the last history entry. Disabled buttons
	/// are drawn at alpha 0.3, so with a single clue both are dimmed.
	/// </summary>
	void updateClueHstoryButtons() {
		if (actualClueIndex > 0) {
			prevClueButton.interactable = true;
			prevClueButton.GetComponent<CanvasGroup>().alpha = 1;
		} else {
			prevClueButton.interactable = false;
			prevClueButton.GetComponent<CanvasGroup>().alpha = 0.3f;
		}

		if (actualClueIndex < gameplayLogic.ClueHistoryCount - 1) {
			nextClueButton.interactable = true;
			nextClueButton.GetComponent<CanvasGroup>().alpha = 1;
		} else {
			nextClueButton.interactable = false;
			nextClueButton.GetComponent<CanvasGroup>().alpha = 0.3f;
		}
	}

	/// <summary>
	/// At index 0 the index stays put, but the sound still plays and the labels are refreshed.
	/// </summary>
	public void ShowPreviousClue() {
		if (actualClueIndex > 0) {
			actualClueIndex--;
		}
		System.Random rand = new System.Random();
		string[] soundFile = new string[4];
		soundFile [0] = "notes_nav_0";
		soundFile [1] = "notes_nav_1";
		soundFile [2] = "notes_nav_2";
		soundFile [3] = "notes_nav_3";
		// rand.Next(4) picks one of the four sounds, 0 to 3.
		AudioManager.PlayParallel(soundFile[rand.Next(soundFile.Length)], "Sound");
		updateClueHstoryButtons();
		updateNotesToActualClueIndex();
	}

	public void ShowNextClue() {
		if (actualClueIndex < gameplayLogic.ClueHistoryCount - 1) {
			actualClueIndex++;
		}
		System.Random rand = new System.Random();
		string[] soundFile = new string[4];
		soundFile [0] = "notes_nav_0";
		soundFile [1] = "notes_nav_1";
		soundFile [2] = "notes_nav_2";
		soundFile [3] = "notes_nav_3";
		AudioManager.PlayParallel(soundFile[rand.Next(soundFile.Length)], "Sound");
		updateClueHstoryButtons();
		updateNotesToActualClueIndex();
	}

	public void ArrestAssassin () {
		gameplayLogic.ArrestAssassin();
		StartCoroutine(Victory());
	}

	/// <summary>
	/// IsGameOver is raised first, so OnApplicationQuit and BackToMenu stop reporting the match as
	/// abandoned. Achievements are updated, and every tile is switched off except the assassin's.
	/// The assassin's images are loaded and the scores and defeat animations are shown. Analytics
	/// are reported last.
	/// </summary>
	public IEnumerator GameOver(bool timeover = false) {
		gameplayLogic.IsGameOver = true;
		UserInteractionsEnabled = false;
		options.SetActive (false);
		SocialManager.Instance.UpdateAchievementProgressRelative(AchievementsKeyEnum.ACHI_PLAYALOT, 0.1f);
		Social.ReportProgress("YOUR_ACHIEVEMENT_ID", 1000d, (bool progress) => { });

		// Failing with no turn counted and nothing released this turn grants the
		// first-turn-failure achievement.
		if (gameplayLogic.TurnCounter == 0 && gameplayLogic.TurnReleasedCount == 0) {
			SocialManager.Instance.UpdateAchievementProgressAbsolute(AchievementsKeyEnum.ACHI_FAIL_FIRSTTURN, 100);
		}

		if (gameplayLogic.OverallReleasedCount == 10) {
			SocialManager.Instance.UpdateAchievementProgressAbsolute(AchievementsKeyEnum.ACHI_SOCLOSE, 100);
		}

		// A team match decided by exactly one point grants this achievement here and in Victory.
		if ((additionalTeamGraphic != null) && (Mathf.Abs(gameplayLogic.ScoreTeam2 - gameplayLogic.ScoreSingleplayerOrTeam1) == 1)) {
			SocialManager.Instance.UpdateAchievementProgressAbsolute(AchievementsKeyEnum.ACHI_TP_UNCERTAIN, 100);
		}

		yield return StartCoroutine (turnOffOthers(gameplayLogic.AssassinGridIndex));
		yield return new WaitForSeconds(0.5f);

		AudioManager.Instance.BackgroundMusicPlay = false;
		assassinImage.sprite = Resources.Load<Sprite>(characterResourceRootPath + "/guilty/" + string.Format ("{0:D2}",gameplayLogic.AssassinImageIndex) + "_guilty");
		happyEndingAssassinImage.sprite = Resources.Load<Sprite>(characterResourceRootPath + "/news/" + string.Format ("{0:D2}",gameplayLogic.AssassinImageIndex) + "_news");
		// In a team match the team whose turn it is lost, so the other team's score is shown.
		int winnerScore = gameplayLogic.TeamTurn == 0 && additionalTeamGraphic != null ? gameplayLogic.ScoreTeam2 : gameplayLogic.ScoreSingleplayerOrTeam1;
        if (additionalSingleGraphic != null)
        {
            // In single-player the shown score is 60 minus the logic score: a score of 45 is shown
            // as 15.
            winnerScore = 60 - winnerScore;
        }
        notesWinnerScore.text = string.Empty + winnerScore;
		happyEndingWinnerScore.text = string.Empty + winnerScore + " " + LocalizationManager.LocalizedString("ENDING_LABEL_POINTS");
		if (timeover) {
			notesAnimator.SetTrigger(Animator.StringToHash("Notes_defeat_timeOut"));
		}
		notesButtonAnimator.SetTrigger(Animator.StringToHash("defeat"));

		if (additionalTeamGraphic != null) {
			yield return StartCoroutine(additionalTeamGraphic.GameOver(gameplayLogic.TeamTurn, winnerScore));
		}
		if (additionalSingleGraphic != null) {
			// From here on, in single-player, winnerScore is the raw logic score, and that raw
			// value goes to analytics.
			winnerScore = gameplayLogic.ScoreSingleplayerOrTeam1;
			yield return StartCoroutine(additionalSingleGraphic.FinalAnimateClock(gameplayLogic.ScoreSingleplayerOrTeam1, false, timeover));
		}

		// TeamTurn 0 gives winner team 2, and TeamTurn 1 gives winner team 1.
		int winnerTeam = ((gameplayLogic.TeamTurn + 1) % 2)+1;
		AnalyticsManager.MatchEnd(additionalTeamGraphic == null, "LOSE", winnerScore, gameplayLogic.TurnCounter, gameplayLogic.ScoreSingleplayerOrTeam1, gameplayLogic.ScoreTeam2, winnerTeam);
	}

	/// <summary>
	/// After the arrest animation, achievements are updated and the winner is worked out. Winner
	/// images and scores are shown, and the happy ending runs with motion blur, which is switched
	/// off once the mode's final animation ends. Single-player also submits its score to the
	/// leaderboard.
	/// </summary>
	public IEnumerator Victory () {
		gameplayLogic.IsGameOver = true;
		UserInteractionsEnabled = false;
		options.SetActive(false);
		arrestScreen.GetComponent<Animator>().SetTrigger(Animator.StringToHash("arrest"));
		yield return new WaitForSeconds(1.5f);

		SocialManager.Instance.UpdateAchievementProgressAbsolute(AchievementsKeyEnum.ACHI_VICTORY0, 100f);
		SocialManager.Instance.UpdateAchievementProgressRelative(AchievementsKeyEnum.ACHI_VICTORY1, 10f);
		SocialManager.Instance.UpdateAchievementProgressRelative(AchievementsKeyEnum.ACHI_VICTORY2, 2f);
		SocialManager.Instance.UpdateAchievementProgressRelative(AchievementsKeyEnum.ACHI_VICTORY3, 1f);
		SocialManager.Instance.UpdateAchievementProgressRelative(AchievementsKeyEnum.ACHI_PLAYALOT, 0.1f);
		if (gameplayLogic.TurnCounter == 0) {
			SocialManager.Instance.UpdateAchievementProgressAbsolute(AchievementsKeyEnum.ACHI_VICTORY_FIRSTTURN, 100f);
		}
        
		if ((additionalTeamGraphic != null) && (Mathf.Abs(gameplayLogic.ScoreTeam2 - gameplayLogic.ScoreSingleplayerOrTeam1) == 1)) {
			SocialManager.Instance.UpdateAchievementProgressAbsolute(AchievementsKeyEnum.ACHI_TP_UNCERTAIN, 100);
		}


		assassinImage.sprite = Resources.Load<Sprite> (characterResourceRootPath + "/guilty/" + string.Format ("{0:D2}",gameplayLogic.AssassinImageIndex) + "_guilty");
		happyEndingAssassinImage.sprite = Resources.Load<Sprite> (characterResourceRootPath + "/news/" + string.Format ("{0:D2}",gameplayLogic.AssassinImageIndex) + "_news");

		// Convert.ToInt32 of the comparison gives 0 or 1. Team 2 wins only with a strictly higher
		// score; a tie gives trigger 1. Single-player always uses 1.
		int trigger = additionalTeamGraphic==null? 1:Convert.ToInt32(gameplayLogic.ScoreTeam2 > gameplayLogic.ScoreSingleplayerOrTeam1)+1;
		int winnerScore = trigger == 2 ? gameplayLogic.ScoreTeam2 : gameplayLogic.ScoreSingleplayerOrTeam1;
		if (additionalSingleGraphic != null) {
			// In single-player both the labels and the leaderboard receive 60 minus the logic
			// score.
			winnerScore = 60 - winnerScore;
		}
		notesWinnerScore.text = string.Empty + winnerScore;
		happyEndingWinnerScore.text = string.Empty + winnerScore + " " + LocalizationManager.LocalizedString("ENDING_LABEL_POINTS");

		notesButtonAnimator.SetTrigger(Animator.StringToHash("go_idle"));
		happyEndingAnimator.SetTrigger(Animator.StringToHash("happy_ending"));
		blur.enabled = true;

		System.Random rand = new System.Random();
		AudioManager.PlayParallel("happy_ending_" + rand.Next(3), "Sound");
		AudioManager.Instance.BackgroundMusicPlay = false;

		prevClueButton.gameObject.SetActive(false);
		nextClueButton.gameObject.SetActive(false);

		if (additionalTeamGraphic != null) {
			yield return StartCoroutine(additionalTeamGraphic.Victory(trigger));
		}

		if (additionalSingleGraphic != null) {
			yield return StartCoroutine(additionalSingleGraphic.FinalAnimateClock(gameplayLogic.ScoreSingleplayerOrTeam1, true));
		}

		blur.enabled = false;
		if(additionalSingleGraphic != null) {
			SocialManager.Instance.UpdateTotalScoreLeaderboard(winnerScore);
		}

		AnalyticsManager.ClueInfo(gameplayLogic.Clue, gameplayLogic.TurnReleasedCount, false);
		AnalyticsManager.MatchEnd(additionalTeamGraphic == null, "VICTORY", winnerScore, gameplayLogic.TurnCounter, gameplayLogic.ScoreSingleplayerOrTeam1, gameplayLogic.ScoreTeam2, trigger);
	}

	public void OpenDetails() {
		if (additionalSingleGraphic != null) {
			additionalSingleGraphic.ShowVictoryDetailAnimation(detailsAlreadyOpened);
		}
		else if (additionalTeamGraphic != null) {
			// nota: va bene anche per pareggio perche' e' al contrario
			int winnerTeam = Convert.ToInt32(gameplayLogic.ScoreTeam2 > gameplayLogic.ScoreSingleplayerOrTeam1)+1;
			additionalTeamGraphic.ShowVictoryDetailAnimation(winnerTeam, detailsAlreadyOpened);
		}
		detailsAlreadyOpened = true;
	}

	/// <summary>
	/// Loads the scene at build index 4 asynchronously; BackToMenu loads build index 1 the same
	/// way.
	/// </summary>
	public void Replay () {
		UserInteractionsEnabled = false;
		ISMatchConfiguration.SharedInstance.IsStartMenu = false;
		AudioManager.Instance.BackgroundMusicPlay = false;
		SceneManager.LoadSceneAsync(4);
	}

	/// <summary>
	/// The options object serves as the back-to-menu alert. While it is visible, the grid and the
	/// pause button are disabled.
	/// </summary>
	public void BackToMenuAlertVisibility(bool visible) {
		UserInteractionsEnabled = !visible;
		pauseButton.interactable = !visible;
		options.SetActive(visible);
	}

	public void ExitConfirmAlertVisibility(bool visible) {
		Debug.Log("ExitConfirmAlertVisibility");
		exitConfirmAlert.SetActive(visible);
	}

	public void BackToMenu() {
		int winnerTeam = additionalTeamGraphic==null? 1:Convert.ToInt32(gameplayLogic.ScoreTeam2 > gameplayLogic.ScoreSingleplayerOrTeam1)+1;
		int winnerScore = winnerTeam == 2 ? gameplayLogic.ScoreTeam2 : gameplayLogic.ScoreSingleplayerOrTeam1;
		if (additionalSingleGraphic != null) {
			winnerScore = 60 - winnerScore;
		}
		
		// A match that has not ended yet is reported as abandoned, with zero score and team 0.
		if (!gameplayLogic.IsGameOver) {
			AnalyticsManager.MatchEnd(additionalTeamGraphic == null, "ABANDONED", 0, gameplayLogic.TurnCounter, gameplayLogic.ScoreSingleplayerOrTeam1, gameplayLogic.ScoreTeam2, 0);
		}
		AudioManager.Instance.BackgroundMusicPlay = false;
		SceneManager.LoadSceneAsync(1);
	}

	/// <summary>
	/// Team mode clears the clock and forwards the partial score. Single-player shows the minutes
	/// left as "MM:00", floored at zero: total 45 gives "15:00", and total 70 gives "00:00". The
	/// same IsFreeNowOrGoTimeOver result goes to the clock and to the score.
	/// </summary>
	public void UpdatePartialScore(int teamOrReleased, int round, int total) {
		if (additionalTeamGraphic != null) {
			allInOneFeedback.UpdateClock(string.Empty, string.Empty, false);
			additionalTeamGraphic.UpdateScore(teamOrReleased, round, total, true);
		}

		if (additionalSingleGraphic != null) {
			int minutesLeft = Mathf.Max(60 - total, 0);
			// nota la variazione si attiva su total
			allInOneFeedback.UpdateClock(additionalSingleGraphic.ClockText(), string.Format("{0:D2}:00", minutesLeft), gameplayLogic.IsFreeNowOrGoTimeOver());
			additionalSingleGraphic.UpdateScore(teamOrReleased, round, total, true, gameplayLogic.IsFreeNowOrGoTimeOver());
		}
	}

	/// <summary>
	/// Same forwarding as UpdatePartialScore, with the partial flags false and no clock update.
	/// </summary>
	public void UpdateScore(int teamOrReleased, int round, int total) {
		if (additionalTeamGraphic != null) {
			additionalTeamGraphic.UpdateScore(teamOrReleased, round, total, false);
		}

		if (additionalSingleGraphic != null) {
			additionalSingleGraphic.UpdateScore(teamOrReleased, round, total, false, false);
		}
	}

	/// <summary>
	/// Counts the characters released this turn in each of three fixed id sets. Two or more hits in
	/// one set grant that set's achievement. A character in several sets counts in each; id 11, for
	/// example, is in all three.
	/// </summary>
	private void checkRacistsAcheivements() {
		HashSet<int> women = new HashSet<int>(new int[]{0, 4, 6, 11, 13, 15, 27, 28, 29, 31, 34, 35, 36, 37, 38, 40, 44, 45});
		int womenCounter = 0;
		HashSet<int> blackPeople = new HashSet<int>(new int[]{4, 11, 20, 21, 22, 23, 24, 28, 39, 43});
		int blackPeopleCounter = 0;
		HashSet<int> nerds = new HashSet<int>(new int[]{7, 8, 9, 11, 12, 17, 23, 32, 35, 37, 41, 45});
		int nerdsCounter = 0;

		foreach(int index in blackOutAnimationElements) {
			int charId = gameplayLogic.CharactedIndexForGridIndex(index);
			if(women.Contains(charId)) {
				womenCounter++;
			}
			if(blackPeople.Contains(charId)) {
				blackPeopleCounter++;
			}
			if(nerds.Contains(charId)) {
				nerdsCounter++;
			}
		}

		if(womenCounter>=2) {
			SocialManager.Instance.UpdateAchievementProgressAbsolute(AchievementsKeyEnum.ACHI_RACIST_WOMEN, 100f);
		}
		if(blackPeopleCounter>=2) {
			SocialManager.Instance.UpdateAchievementProgressAbsolute(AchievementsKeyEnum.ACHI_RACIST_BLACK, 100f);
		}
		if(nerdsCounter>=2) {
			SocialManager.Instance.UpdateAchievementProgressAbsolute(AchievementsKeyEnum.ACHI_RACIST_NERD, 100f);
		}
	}


/*

	Tutorial implementation
 
*/
	void tutorialPhaseEnded(int phaseId) {
		Debug.Log("tutorialPhaseEnded " + phaseId);
		switch(phaseId) {
			case 0:
				audioEntry.PlayNewClue();
				// In team mode the tutorial is torn down here, right after phase 0. Both modes
				// then start the first turn's sequence.
				if (additionalTeamGraphic != null) {
					tutorial.SetButtonGroupInteractivity(0, true);
					Destroy(tutorial.gameObject);
					ISMatchConfiguration.SharedInstance.IsTutorial = false;
					DataManager.Instance.SetTutorialEnabled(false, false);
				}
				StartCoroutine(startTurnSequence(gameplayLogic.TeamTurn, gameplayLogic.TurnCounter, gameplayLogic.Clue));
				break;
			case 1:
				StartCoroutine(tutorialPhase2());
				break;
			case 2:
				tutorial.SetButtonGroupInteractivity(phaseId, false);
				break;
			case 3:
				tutorial.SetButtonGroupInteractivity(phaseId, true);
				tutorialArrowDone.SetActive(true);
				break;
			case 4:
				tutorial.SetButtonGroupInteractivity(phaseId, false);
				break;
			case 5:
				tutorial.SetButtonGroupInteractivity(phaseId-1, true);
				tutorialArrowNext.SetActive(true);
				break;
			case 6:
				StartCoroutine(tutorialPhase6());
				break;
			case 7:
				Debug.Log("TUTORIAL DONE");
				tutorialArrowNext.SetActive(false);
				tutorial.SetButtonGroupInteractivity(0, true);
				Destroy(tutorial.gameObject);
				// Nulling the field makes every tutorial != null check false at once, not only
				// after the deferred Destroy at the end of the frame.
				tutorial = null;
				SocialManager.Instance.UpdateAchievementProgressAbsolute(AchievementsKeyEnum.ACHI_TUTORIAL, 100f);
				ISMatchConfiguration.SharedInstance.IsTutorial = false;
				// The first argument is true here, where phase 7 completes the tutorial, and false
				// in case 0's team-mode teardown.
				DataManager.Instance.SetTutorialEnabled(true, false);
				UserInteractionsEnabled = true;
				break;
		}
	}

	/// <summary>
	/// highlightInnocentWitness disables every tile button. One frame later only the highlighted
	/// witness is enabled and selected for controller input.
	/// </summary>
	IEnumerator tutorialPhase2() {
		Button witnessButton = highlightInnocentWitness();
		yield return null;
		witnessButton.interactable = true;
		EventSystem.current.SetSelectedGameObject(witnessButton.gameObject);
	}

	IEnumerator tutorialPhase6() {
		notesButtonAnimator.SetTrigger("Notes_start");
		yield return new WaitForSeconds(0.4f);
		tutorial.Next();
	}

	Button highlightInnocentWitness() {
		// The tutorial always uses grid index 0, which StartGame never makes the assassin.
		return highlightWitness(0, true);
	}

	/// <summary>
	/// Disables every tile's button and dims every tile except witnessGridIndex. It returns that
	/// tile's button, still disabled, or null if the tile has no Image.
	/// </summary>
	Button highlightWitness(int witnessGridIndex, bool showArrow=false) {
		Button innocentWitness = null;
		for (int i = 0; i < gManager.gridElements.Length; i++) {
			Image img = gManager.gridElements[i].GetComponent<Image>();
			if(img!=null){
				img.GetComponent<Button>().interactable = false;
				if(i!=witnessGridIndex) {
					FSMElement imgChar = gManager.gridElements[i].GetComponentsInChildren<FSMElement>(true)[0];
					gManager.gridElements[i].gameObject.GetComponent<Animator>().SetTrigger(Animator.StringToHash("dimmedOn"));
				}
				else {
					innocentWitness = img.GetComponent<Button>();
				}
			}
		}
		if(showArrow) {
			tutorialArrow.SetActive(true);
		}
		return innocentWitness;
    }
	/// <summary>
	/// First blacks out this turn's released tiles. It then switches off the tiles still in play in
	/// a random order, 0.2 s apart, keeping witnessGridIndex lit; GameOver passes the assassin's
	/// index. Drawing a random remaining entry and removing it yields each order with equal chance:
	/// five tiles in play take 1.0 s.
	/// </summary>
	IEnumerator turnOffOthers(int witnessGridIndex) {
		yield return StartCoroutine(blackOut());
		List<int> all = new List<int>();
		for (int i = 0; i < gManager.gridElements.Length; i++) {
			if(gameplayLogic.IsGridIndexInPlay(i)) {
				all.Add(i);
			}
		}
		System.Random rand = new System.Random();
		List<int> turnOffOrder = new List<int>();
		while(all.Count > 0) {
			int index = rand.Next(all.Count);
			turnOffOrder.Add(all[index]);
			all.RemoveAt(index);
		}
		foreach(int gridIndex in turnOffOrder) {
			yield return new WaitForSeconds(0.2f);
			Image img = gManager.gridElements[gridIndex].GetComponent<Image>();
			if(img!=null){
				img.GetComponent<Button>().interactable = false;
				if(gridIndex!=witnessGridIndex) {
					gManager.gridElements[gridIndex].GetComponent<Animator>().SetTrigger(Animator.StringToHash("spegni"));
				}
			}
		}
	}

	/// <summary>
	/// Undoes highlightWitness by firing "dimmedOff" on every other tile. All tile buttons stay
	/// disabled, and the tutorial arrow is popped out.
	/// </summary>
	void turnOffHighlight(int witnessGridIndex) {
		for (int i = 0; i < gManager.gridElements.Length; i++) {
			Image img = gManager.gridElements[i].GetComponent<Image>();
			if(img!=null){
				img.GetComponent<Button>().interactable = false;
				if(i!=witnessGridIndex) {
					FSMElement imgChar = gManager.gridElements[i].GetComponentsInChildren<FSMElement>(true)[0];
					gManager.gridElements[i].gameObject.GetComponent<Animator>().SetTrigger(Animator.StringToHash("dimmedOff"));
				}
			}
		}
		tutorialArrow.GetComponent<Animator>().SetTrigger(Animator.StringToHash("arrow_popOut"));
	}

/*
 
	Sharing implementation

*/
	public void ShareMatchResult() {
		Debug.Log("ShareMatchResult");
		int winnerTeam = additionalTeamGraphic==null? 1:Convert.ToInt32(gameplayLogic.ScoreTeam2 > gameplayLogic.ScoreSingleplayerOrTeam1)+1;
		int winnerScore = winnerTeam == 2 ? gameplayLogic.ScoreTeam2 : gameplayLogic.ScoreSingleplayerOrTeam1;
		if (additionalSingleGraphic != null) {
			winnerScore = 60 - winnerScore;
		}
		string content = additionalTeamGraphic != null ? LocalizationManager.LocalizedString("SHARE_TP_LINK_CAPTION") : string.Format(LocalizationManager.LocalizedString("SHARE_SP_LINK_CAPTION"), winnerScore);
		SocialManager.Facebook.ShareMatchResult(content, shareMatchCallback);
	}

	/// <summary>
	/// Only a successful share disables the share button and shows the success icon. In team mode
	/// the team graphic is told as well; a failed share leaves everything as it was.
	/// </summary>
	void shareMatchCallback(bool shareSuccessful) {
		Debug.Log("Share was " + shareSuccessful);
		if(shareSuccessful) {
			shareButton.interactable = false;
			successfulShareIcon.gameObject.SetActive(true);
			if (additionalTeamGraphic != null)  {
				additionalTeamGraphic.SetSuccessfulSharing();
			}
        }
	}
}
