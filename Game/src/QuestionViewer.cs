/*
 * Steps a Text label through a question list loaded from Resources, wrapping at both ends.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuestionViewer : MonoBehaviour {
    StringListData questions;

    public Text questionLabel;

    /// <summary>
    /// Next and Previous need LoadQuestions to have run, since questions stays null until then.
    /// </summary>
    private int internalIndex;

    public int QuestionCount {
        get {
            if (questions != null) {
                return questions.Length;
            } else {
                return 0;
            }
        }
    }

    public bool Loaded {
        get {
            return questions != null;
        }
    }

    [ContextMenu("LOAD")]
    public void LoadQuestions() {
        questions = Resources.Load<StringListData>("ScriptableObjects/Questions");
        internalIndex = 0;
    }

    /// <summary>
    /// With 5 questions, Next from index 4 wraps to 0. Loading resets the index without touching
    /// the label, so the first Next shows question 1, not 0.
    /// </summary>
    public void Next() {
        internalIndex = (internalIndex + 1) % questions.Length;
        questionLabel.text = questions[internalIndex];
    }

    /// <summary>
    /// With 5 questions, Previous from index 0 wraps to 4.
    /// </summary>
    public void Previous() {
        internalIndex--;
        if (internalIndex < 0) {
            internalIndex = questions.Length - 1;
        }

        questionLabel.text = questions[internalIndex];
        questionLabel.SetAllDirty();
    }
}
