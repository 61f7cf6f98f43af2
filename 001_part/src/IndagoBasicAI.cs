using System;
using UnityEngine;

/// <summary>
/// Answers the yes/no questions for the 50 characters from a table loaded from Resources: character
/// c answers question q yes when aiValues[c * questionCount + q] is not zero. StartGame fixes the
/// culprit, whose answers make the clues.
/// </summary>
public class IndagoBasicAI {
    private const int characterCount = 50;

    private readonly byte[] aiValues;
    private readonly int questionCount;
    private int culpritCharacter = -1;

    public IndagoBasicAI (string resourcePath, int questionCount) {
        this.questionCount = questionCount;

        SerializedByteArray table = Resources.Load<SerializedByteArray> (resourcePath);
        if (table == null || table.aiValues == null) {
            throw new ArgumentException ("No AI table at Resources/" + resourcePath);
        }

        // A short table would answer only for the first characters; it is reported, not padded.
        if (table.aiValues.Length < characterCount * questionCount) {
            Debug.LogWarning (string.Format ("AI table {0} has {1} values, {2} expected", resourcePath, table.aiValues.Length, characterCount * questionCount));
        }

        aiValues = table.aiValues;
        Debug.Log ("AI loaded: " + resourcePath);
    }

    public void StartGame (int culpritCharacter) {
        this.culpritCharacter = culpritCharacter;
    }

    /// <summary>
    /// The culprit's answers, one per question.
    /// </summary>
    public bool[] GetCharacterAnswers () {
        if (culpritCharacter < 0) {
            throw new InvalidOperationException ("StartGame was not called");
        }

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
