/*
 * Drives the single-player score panel and the clock. The clock shows 60 minus totalScore, clamped
 * at zero, as "MM:00". UpdateScore writes one row, selected by scoreIndex, across the round
 * labels. Partial updates recolor and overwrite that row without advancing, so the next final
 * update replaces them. The end-of-game coroutines fill in victory or defeat text and then wait
 * 1.5 seconds.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

// keep time
// animate time change
// show current turn score
// update total score
// DOES NOT STORE TURN SCORE

public class GameplaySingleAdditionalGraphic : MonoBehaviour {
	public Text clockTime;
	public Text clockTitle;
	// turn score after ended, can be updated
	public Text[] roundScoreLabels;
	public Text[] roundReleasedWitnessLabels;
	public Text totalScoreLabel;
	public Color partialScoreColor;
	
	public Animator notesAnimator;
	public Text happyEndingTitleLabel;
	public Text happyEndingNewsBodyLabel;

	public LocalizedText failLabel;

	public Color normalClockColor;
	public Color warningClockColor;

	/// <summary>
	/// Row written by UpdateScore; ResetGraphic sets it to 0, and only non-partial updates advance
	/// it.
	/// </summary>
	private int scoreIndex;

	public void ResetGraphic() {
		scoreIndex = 0;
		foreach (Text t in roundScoreLabels) {
			t.text = string.Empty;
		}
		foreach (Text t in roundReleasedWitnessLabels) {
			t.text = string.Empty;
		}
		
		totalScoreLabel.text = "00";
		clockTime.color = normalClockColor;
		clockTitle.color = normalClockColor;
	}

	public IEnumerator AnimateClock(int totalScore) {
		// D2 pads to two digits: totalScore 55 gives "05:00", and any total of 60 or more gives
		// "00:00".
		clockTime.text = string.Format("{0:D2}:00", Mathf.Max(60 - totalScore, 0));
		yield return null;
	}

	public IEnumerator FinalAnimateClock(int totalScore, bool victory = false, bool timeover = false) {
		int graphicTotal = Mathf.Max(60 - totalScore, 0);
		clockTime.text = string.Format("{0:D2}:00", graphicTotal);

		// A clock of zero switches the fail label to the time-over text.
		if (graphicTotal == 0) {
			failLabel.UpdateLocalizationKey("ENDING_SP_LABEL_TIMEOVER");
		}

		if (victory) {
            System.Random r = new System.Random();
            // 0 to 10, appended to the body item key.
            int randomItem = r.Next(11);

            happyEndingTitleLabel.text = LocalizationManager.LocalizedString("ENDING_NEWSPAPER_TITLE");
			happyEndingNewsBodyLabel.text = LocalizationManager.LocalizedString("ENDING_NEWSPAPER_BODY_ITEM" + randomItem) + '\n' + LocalizationManager.LocalizedString("ENDING_NEWSPAPER_BODY0");

		} else if (!timeover) {
			// The defeat animation plays only when the game was neither won nor timed out.
			notesAnimator.SetTrigger("Notes_single_defeat");
		}

		yield return new WaitForSeconds(1.5f);
	}

	public void ShowVictoryDetailAnimation(bool alreadyOpened) {
		if (alreadyOpened) {
			notesAnimator.SetTrigger("Notes_in_victory");
		} else {
			notesAnimator.SetTrigger("Notes_single_victory");
		}
	}

	public void UpdateScore(int releasedCount, int roundScore, int totalScore, bool isPartial = false, bool isRed = false) {
		if (isPartial) {
			roundReleasedWitnessLabels[scoreIndex].color = partialScoreColor;
			roundScoreLabels[scoreIndex].color = partialScoreColor;
			totalScoreLabel.color = partialScoreColor;
		} else {
			roundReleasedWitnessLabels[scoreIndex].color = Color.black;
			roundScoreLabels[scoreIndex].color = Color.black;
			totalScoreLabel.color = Color.black;
		}
		roundReleasedWitnessLabels[scoreIndex].text = "" + releasedCount;
		roundScoreLabels[scoreIndex].text = "-" + roundScore; // partial scores are not stored!!
		// Example: a totalScore of 45 shows "1500".
		totalScoreLabel.text = "" + ((60 - totalScore) * 100);
		
		int clockValue = Mathf.Max(60 - totalScore, 0);

		// This only sets the warning color; ResetGraphic is what restores the normal color.
		if (isRed) {
			clockTime.color = warningClockColor;
			clockTitle.color = warningClockColor;
		}

		clockTime.text = string.Format("{0:D2}:00", clockValue);

		if (!isPartial) {
			scoreIndex++;
		}
	}

	public string ClockText() {
		return clockTime.text;
	}

	public void ShowScoreUpToTurn(int turn) {
		for (int i = 0; i < roundScoreLabels.Length; i++) {
			// Rows 0 through turn stay visible; both arrays need at least roundScoreLabels.Length
			// entries.
			roundScoreLabels[i].gameObject.SetActive(i <= turn);
			roundReleasedWitnessLabels[i].gameObject.SetActive(i <= turn);
		}
	}
}
