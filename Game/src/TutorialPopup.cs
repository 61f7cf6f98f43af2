/*
 * Holds the UI Text component that displays a tutorial message.
 */
using UnityEngine;
using UnityEngine.UI;

public class TutorialPopup : MonoBehaviour
{
	public Text tutorialMessage;
}
