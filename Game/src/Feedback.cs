/*
 * Drives the turn feedback display. UpdateClock stages a new clock value that UpdateTime applies
 * later, and PlayOK and PlayKO fill a row of one-character Text slots with a random localized
 * success or failure message before firing the matching Animator trigger. Start must run first,
 * because it sets up the animator and both key banks.
 */
using UnityEngine;
using UnityEngine.UI;

public class Feedback : MonoBehaviour {
    public Text clockLabel;
    public Text clockTitleLabel;
    public Text[] feedbackChars;

    private string nextClockValue;

    private Animator anima;

    private string[] okKeys;
    private string[] koKeys;

    private bool turnRed;

    // Start is called before the first frame update
    void Start () {
        anima = GetComponent<Animator> ();

        if (anima == null) {
            Debug.LogError ("Feedback has no animator");
        }

        okKeys = LocalizationManager.GetKeysWithRoot ("GAMEPLAY_RELEASE_OK");
        koKeys = LocalizationManager.GetKeysWithRoot ("GAMEPLAY_RELEASE_FAIL");
    }

    /// <summary>
    /// Shows the start value now and keeps the updated value and the red flag for UpdateTime;
    /// nothing is staged when clockLabel is null.
    /// </summary>
    public void UpdateClock (string startClockValue, string updatedClockValue, bool red = false) {
        if (clockLabel != null) {
            clockLabel.text = startClockValue;
            nextClockValue = updatedClockValue;
            turnRed = red;
        }
    }

    /// <summary>
    /// Picks a random key from the chosen bank and centres its localized text in nine slots. There
    /// are 9 minus length blanks, with half of them, rounded down, on the left. For example, a
    /// 4-letter word leaves 5 blanks and leftBlank 2, so it fills slots 2 to 5 and every other slot
    /// is emptied.
    /// </summary>
    private void prepareFeedback (bool success) {
        System.Random rand = new System.Random ();
        string[] chosenBank = success ? okKeys : koKeys;
        int chosenIndex = rand.Next (chosenBank.Length);

        string chosenString = LocalizationManager.LocalizedString (chosenBank[chosenIndex]);

        int blankSize = 9 - chosenString.Length;
        int leftBlank = blankSize / 2;

        for (int i = 0; i < feedbackChars.Length; i++) {
            if (i - leftBlank >= 0 && i - leftBlank < chosenString.Length) {
                feedbackChars[i].text = string.Empty + chosenString[i - leftBlank];
            } else {
                feedbackChars[i].text = string.Empty;
            }
        }
    }

    public void PlayOK () {
        prepareFeedback(true);
        anima.SetTrigger (Animator.StringToHash ("play_OK"));
    }

    public void PlayKO () {
        prepareFeedback(false);
        anima.SetTrigger (Animator.StringToHash ("play_KO"));
        AudioManager.PlayParallel ("guilty_released", "Sound"); 
    }

    /// <summary>
    /// Applies the staged value and colours both labels red if requested; nothing here turns them
    /// back. The clock sound plays even when there is no clockLabel.
    /// </summary>
    public void UpdateTime () {
        if (clockLabel != null) {
            clockLabel.text = nextClockValue;
            if (turnRed) {
                clockLabel.color = Color.red;
                clockTitleLabel.color = Color.red;
            }
        }

        AudioManager.PlayParallel ("clock_update", "Sound");
    }
}
