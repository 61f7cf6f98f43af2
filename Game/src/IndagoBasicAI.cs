using UnityEngine;

/// <summary>
/// Answers the yes/no questions for the 50 characters from a table loaded from Resources: character
/// c answers question q yes when aiValues[c * questionCount + q] is not zero. StartGame fixes the
/// culprit, whose answers make the clues.
/// </summary>
public class IndagoBasicAI {
    private readonly byte[] aiValues;
    private readonly int questionCount;
    private int culpritCharacter;

    public IndagoBasicAI (string resourcePath, int questionCount) {
        this.questionCount = questionCount;

        aiValues = Resources.Load<SerializedByteArray> (resourcePath).aiValues;
        Debug.Log ("AI loaded: " + resourcePath);
    }

    public void StartGame (int culpritCharacter) {
        this.culpritCharacter = culpritCharacter;
    }

    /// <summary>
    /// The culprit's answers, one per question.
    /// </summary>
    public bool[] GetCharacterAnswers () {
        bool[] answers = new bool[questionCount];
        for (int q = 0; q < questionCount; q++) {
            answers[q] = GetQuestionAnswerWithCharacter (culpritCharacter, q);
        }

        return answers;
    }

    public bool GetQuestionAnswerWithCharacter (int character, int question) {
        return aiValues[character * questionCount + question] != 0;
    }
}
