using UnityEngine;
using UnityEngine.UI;

using System;
using System.Collections.Generic;
using System.Collections;

/// <summary>
/// Popup tutorial made of phases, where each phase is a list of localisation keys shown one per
/// step.
/// </summary>
public class GameplayTutorialManager : MonoBehaviour {
	// object that holds all popup object
	public GameObject tutorialPopup;

	// UI button that triggers the open of the popup
	public Button tutorialButton;
	public Text popupTitle;
	public Text popupMessage;

	// texts list
	public List<ListWrapper> steps;

	public List<ButtonGroup> buttonGroups;
	
	public Animator notesButtonAnimator;

	// dedicated button for singlePlayer and multilayer
	public Button releaseButtonPhaseTwo;

	public bool InPhase { get; private set; }

	public int Phase { get { return phase; } }

	private int phase; // index of the conteiner
	private int step;  // index of the list inside the conteiner

	// callback
	public Action<int> PhaseEndedCallback;

	private bool poppingOut;

	private void Start() {
		phase = 0;
		// -1 so that the first Next shows step 0.
		step = -1;
		poppingOut = false;
	}

	/// <summary>
	/// Moves forward one step. It returns false, with no popup shown, when the phase or the whole
	/// tutorial has ended.
	/// </summary>
	public bool Next() {
		++step;

		Debug.Log("Tutorial - NEXT - " + (step + 1));

		if (phase >= steps.Count) {
			// no more
			return false;
		} 
		
		// no more steps in the phases
		if (step >= steps[phase].list.Count) {
			// Going past the last step closes the popup and moves to the next phase, and the
			// callback receives the phase that just ended.
			++phase;
			
			// reset counter for new phase
			step = -1;
			
			Debug.Log("phase end");
			StartCoroutine(popout());

			return false;
		}
		
		InPhase = true;
		popupMessage.text = LocalizationManager.LocalizedString(steps[phase].list[step]);
		tutorialPopup.SetActive(true);
		return true;
	}

	public void PlayerAckActualStep() {
		// Acknowledgements are ignored while the pop-out animation runs, so a step can't be
		// skipped twice.
		if (!poppingOut) {
			if (!Next()) {
				if (PhaseEndedCallback != null) {
				}
			}
		}
	}

	private IEnumerator popout() {
		if (poppingOut) {
			yield break;
		}

		poppingOut = true;
		
		tutorialPopup.GetComponent<Animator>().SetTrigger("popOut");
		// Waits for the pop-out animation before the popup is hidden.
		yield return new WaitForSeconds(.5f);

		InPhase = false;
		
		// NO QUIT BUTTON, END
		tutorialPopup.SetActive(false);

		poppingOut = false;
		if (PhaseEndedCallback != null) {
			// phase was already increased in Next, so phase-1 is the phase that ended.
			PhaseEndedCallback.Invoke(phase-1);
		}
	}

	public ButtonGroup TryGetButtonGroup(int groupTag) {
		foreach (ButtonGroup bt in buttonGroups) {
			if (bt.groupTag == groupTag) {
				return bt;
			}
		}

		// An unknown tag returns a new, empty group, so callers never get null.
		return new ButtonGroup();
	}

	public void SetButtonGroupInteractivity(int groupTag, bool interactable) {
		ButtonGroup buttonGroup = TryGetButtonGroup(groupTag);
		buttonGroup.Interactable = interactable;

		// disable notes'd blue clock
		if (buttonGroup.Includes("Button_notes_blu")) {
			notesButtonAnimator.SetTrigger(interactable ? "notes_button_interactable" : "notes_button_no_interaction");
		}
	}


}
