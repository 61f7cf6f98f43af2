using System;

using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Team-mode score board. Index 0 is team 1 (blue) and index 1 is team 2 (red).
/// </summary>
public class GameplayTeamAdditionalGraphic : MonoBehaviour {
	// WITCH GRAPHIC OBJ
	// name of team -> "TEAM 1" or "TEAM 2":
	public Image uiTeamColorTop;
	public Image uiTeamColorBottom;
    public Text totalScoreTeam1;
    public Text totalScoreTeam2;
	public Text[] scoreLabelsTeam1;
	public Text[] scoreLabelsTeam2;
	public Color partialScoreColor;
	
	// notes: hide, show, make visible for new team
	public Image coverBackground;
	public Image coverNotes;
	public Image notesButtonImage;
	public Image nextTeamButtonImage;
	
	// notes animations. hide and show, FIRST STEP THEN UI ELEMNTS
	// NOTES PHASE ONE
	public Animator notesAnimator;
	public Text notesWinnerLabel;
	public Text happyEndingWinnerLabel;
	public Text happyEndingNewsBodyLabel;
	public Image successfulShareIcon;
	public Button shareButton;
	
	private int scoreIndexTeam1;
	private int scoreIndexTeam2;

	public void SetTeamTurnPreparation(int nextTeamId) {
		// notes are outside
		// prepare UI for new turn
		// NEXT TEAM ARROW AND TEAM COLOR change
		string teamColor = nextTeamId == 0 ? "Blue" : "Red";
		// The folder here is "icons" and the colour is capitalised, unlike the other sprite paths.
		nextTeamButtonImage.sprite = Resources.Load<Sprite>("Graphic Assets/icons/button_pass" + teamColor);
	}

	public void SetTeamTurnBefore(int teamId) {
		// prepare notes for new turn
		string teamColor = teamId == 0 ? "blue" : "red";
		coverBackground.sprite = Resources.Load<Sprite>("Graphic Assets/play/cover_top_" + teamColor);
		coverNotes.sprite = Resources.Load<Sprite>("Graphic Assets/play/cover_" + teamColor + "_notes");
		notesButtonImage.sprite = Resources.Load<Sprite>("Graphic Assets/play/UI_notes_" + teamColor);
	}

	public void SetTeamTurnAfter(int teamId) {
		// notes are inside
		// prepare UI for new turn
		string teamColor = teamId == 0 ? "blue" : "red";
		uiTeamColorTop.sprite = Resources.Load<Sprite>("Graphic Assets/play/bg_top_" + teamColor);
		uiTeamColorBottom.sprite = Resources.Load<Sprite>("Graphic Assets/play/bg_bottom_" + teamColor);
	}

	public void ResetGraphic() {
		 scoreIndexTeam1 = 0;
		 scoreIndexTeam2 = 0;
		
		foreach (Text t in scoreLabelsTeam1) {
			t.text = string.Empty;
		}
		foreach (Text t in scoreLabelsTeam2) {
			t.text = string.Empty;
		}
		
		totalScoreTeam1.text = "0";
		totalScoreTeam2.text = "0";
	}

	// winner is determined by main logic
	public IEnumerator GameOver(int loserTeam, int winnerScore) {
		// Turns the 0-based loser into the 1-based winner. For example, loser 0 gives winner 2.
		setEndGameLabels((loserTeam + 1) % 2 + 1);

		// Trigger names use 1-based team numbers.
		notesAnimator.SetTrigger("Notes_2pl_defeat_team" + (loserTeam + 1));

		yield return new WaitForSeconds(1.5f);
	}

	// winner is determined by main logic
	public IEnumerator Victory(int teamTrigger) {
		setEndGameLabels(teamTrigger);

		yield return new WaitForSeconds(1.5f);
	}

	public void ShowVictoryDetailAnimation(int teamTrigger, bool alreadyOpened) {
		if (alreadyOpened) {
			notesAnimator.SetTrigger("Notes_in_2pl_victory" + teamTrigger);
		} else {
			notesAnimator.SetTrigger("Notes_2pl_victory_team" + teamTrigger);
		}
	}

	private void setEndGameLabels(int winnerTeam) {
		notesWinnerLabel.text = string.Format(LocalizationManager.LocalizedString(winnerTeam == 1 ? "ENDING_LABEL_TEAM1_WINNER" : "ENDING_LABEL_TEAM2_WINNER"));

        System.Random r = new System.Random();

        // Picks one of 11 body items, 0 to 10.
        int randomItem = r.Next(11);

		happyEndingNewsBodyLabel.text = LocalizationManager.LocalizedString("ENDING_NEWSPAPER_BODY_ITEM" + randomItem) + '\n' + LocalizationManager.LocalizedString("ENDING_NEWSPAPER_BODY0");
		happyEndingWinnerLabel.text = string.Format(LocalizationManager.LocalizedString("ENDING_TP_LABEL_RESOLVED_TITLE"), winnerTeam);
	}

	// roundScore is the visualized number
	// for rounds UP TO THE 4th
	// turn 0 -> 3
	// turn 1 -> 7
	// turn 2 -> 11
	// turn 3 -> 15
	// totalScore is the value
	public void UpdateScore(int team, int roundScore, int totalScore, bool isPartial = false) {
		// reset colors
		if (team == 0) {
			scoreLabelsTeam1[scoreIndexTeam1].color = isPartial ? partialScoreColor : Color.black;
			totalScoreTeam1.color = isPartial ? partialScoreColor : Color.black;
		} else {
			scoreLabelsTeam2[scoreIndexTeam2].color = isPartial ? partialScoreColor : Color.black;
			totalScoreTeam2.color = isPartial ? partialScoreColor : Color.black;
		}

		if (team == 0) {
            scoreLabelsTeam1[scoreIndexTeam1].text = "" + roundScore; // partial scores are not stored!!
			
			totalScoreTeam1.text = "" + totalScore;

            if (!isPartial) {
                scoreIndexTeam1++;
            }
		} else {
            scoreLabelsTeam2[scoreIndexTeam2].text = "" + roundScore; // partial scores are not stored!!
			
			totalScoreTeam2.text = "" + totalScore;

            if (!isPartial) {
                scoreIndexTeam2++;
            }
		}
	}

	/// <summary>
	/// Two pages make one round: page 2r is team 1's turn of round r, page 2r + 1 team 2's.
	/// </summary>
	public void ShowScoreUpToTurn(int turn) {
		for (int i = 0; i < scoreLabelsTeam1.Length; i++) {
			scoreLabelsTeam1[i].gameObject.SetActive(2 * i <= turn);
		}
		for (int i = 0; i < scoreLabelsTeam2.Length; i++) {
			scoreLabelsTeam2[i].gameObject.SetActive(2 * i + 1 <= turn);
		}
	}

	public void SetSuccessfulSharing() {
		shareButton.interactable = false;
		successfulShareIcon.gameObject.SetActive(true);
	}
}
