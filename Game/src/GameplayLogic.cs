using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

// NOT MonoBehaviour.
// This is pure gameplay logic, no graphics custom logic. Engine specific.
public class GameplayLogic {
	public GameplayGraphicInterface gameplayGraphic;

	public string aiName;
	
	// won't change for a match
	private bool isSingleplayer;

	/// MONSTER SCOPE
	private LocalizationMap question;

	// keys
	private string[] positiveQuestion;
	private string[] negativeQuestion;

	// question not usable anymore
	private HashSet<int> exaustedQuestions;
	private HashSet<int> discardedQuestions;

	// artificial intelligence to answer questions
	private IndagoBasicAI basicAI;

	// Turns played. Team1 falls. Team2 falls. Team1 falls. Team2 falls. This value = 2.
	// Starts with 0, 1st turn of team1 should be done with value 0 too
	private int turnCounter;

	private List<int> turnReleasedWitness;
	private int releasedCount;
	// no witness can be set free twice
	private HashSet<int> overallReleasedWitness;

	// 0 to 11
	private int assasinIndex;

	// index = grid position, value = images index
	private List<int> characterList;
	// 121=assassin, 0 to 120 are questions. 25 questions -> 26 values
	private List<string> clueList;

	// singleplayer = 0, multi = 0 => team1, multi = 1 => team2
	private int teamTurn;

	// total singleplayer or team 1
	private int totalScore;
	private int scoreValueTeam1;
	private int scoreValueTeam2;
	/// MONSTER SCOPE

	// not a singleplayer win or single player litteraly
	private bool isGameover;
	
	private HashSet<int> oldExaustedQuestions;
	private HashSet<int> oldDiscardedQuestions;

	// CONSTRUCTORS, PROPERTIES, METHOD_CALLBACKS
	public GameplayLogic(GameplayGraphicInterface gg, bool singleplayer = true) {
		gameplayGraphic = gg;
		isSingleplayer = singleplayer;

		// Positive and negative keys are paired by array index, so both roots need the same number
		// of keys in matching order.
		positiveQuestion = LocalizationManager.GetKeysWithRoot("QNA_YES_");
		negativeQuestion = LocalizationManager.GetKeysWithRoot("QNA_NO_");

		isGameover = false;
	}

	public bool IsGameOver {
		get { return isGameover; }
		set { isGameover = value; }
	}
	public int TeamTurn {
		get { return teamTurn; }
	}
	public int NextTeamTurn {
		get { return (teamTurn + 1) % 2; }
	}
	public int TurnCounter {
		get { return turnCounter; }
	}
	public int TurnReleasedCount {
		get { return turnReleasedWitness.Count; }
	}
	public int OverallReleasedCount {
		get { return overallReleasedWitness.Count; }
	}
	public ReadOnlyCollection<int> MatchCharacterList {
		get { return characterList.AsReadOnly(); }
	}
	public IEnumerator<int> OverallReleasedCharacters {
		get { return overallReleasedWitness.GetEnumerator(); }
	}
	public int AssassinGridIndex {
		get { return assasinIndex; }
	}
	public int AssassinImageIndex {
		get { return characterList[assasinIndex]; }
	}
	public int ScoreSingleplayerOrTeam1 {
		get { return scoreValueTeam1; }
	}
	public int ScoreTeam2 {
		get { return scoreValueTeam2; }
	}
	public string Clue { get; private set; }
	public string OldCLue { get; private set; }
	public ReadOnlyCollection<string> ClueHistory {
		get { return clueList.AsReadOnly(); }
	}
	public int ClueHistoryCount {
		get { return clueList.Count; }
	}
	public int LastSelectedQuestion { get; private set; }
	public bool LastWitnessAnswer { get; private set; }

	/// <summary>
	/// Starts a new match. Pass a grid index from 0 to 11 to fix the assassin, or -1 to pick one at
	/// random.
	/// </summary>
	public void Reset(int forcedAssassinIndex = -1) {
		/// NEW match
		turnCounter = 0;
		teamTurn = 0;
		scoreValueTeam1 = 0;
		scoreValueTeam2 = 0;
		
		/// GENERATE MATCH STATE
		// witness
		var r = new System.Random();
		var characterIndexHashList = new HashSet<int>();
		
		// randomize a list
		while(characterIndexHashList.Count < 12) {
			characterIndexHashList.Add(r.Next(50));
		}
		
		characterList = new List<int>(characterIndexHashList);
		clueList = new List<string>();
		
		basicAI = new IndagoBasicAI("ScriptableObjects/AI/" + aiName, positiveQuestion.Length);

		turnReleasedWitness = new List<int>();
		overallReleasedWitness = new HashSet<int>();
		discardedQuestions = new HashSet<int>();
		exaustedQuestions = new HashSet<int>();
		
		oldDiscardedQuestions = new HashSet<int>();
		oldExaustedQuestions = new HashSet<int>();
		
		foreach (string q in positiveQuestion) {
			// Keys ending in "**" are marked as used from the start, so they are never picked as
			// clues.
			if (q.EndsWith("**")) {
				// negative question not needed
				exaustedQuestions.Add(Array.FindIndex(positiveQuestion, (s) => s.Equals(q)));
			}
		}

		// assassin
		if (forcedAssassinIndex != -1) {
			assasinIndex = forcedAssassinIndex;
		} else {
			assasinIndex = r.Next(12);
		}

		Debug.Log("Assassin is number " + assasinIndex);

				
		// AI takes note of assassin and witness
		// - Questions answer's analisys for the assassin.
		// - discard questions... max-min, also discard questions at start of game like
		// in the game first release of Indago where all witness are an "it"
		basicAI.StartGame(characterList[assasinIndex]);
		// - "vocale", unique, should start true. "consonante", no answer given
		var assassinAnswers = basicAI.GetCharacterAnswers();
		
		releasedCount = 0;
		totalScore = 0;

		gameplayGraphic.ResetGraphic();
	}

	/// <summary>
	/// Picks a clue that splits the remaining suspects, then shows the assassin's yes or no answer
	/// to it.
	/// </summary>
	public void StartTurn() {
		// new clue
		int questionIndex = setNewQuestion();

		// visual clue
		var witnessAnswers = basicAI.GetCharacterAnswers();
		LastWitnessAnswer = witnessAnswers[questionIndex];
		LastSelectedQuestion = questionIndex;

		Clue = witnessAnswers[questionIndex] ? positiveQuestion[questionIndex] : negativeQuestion[questionIndex];
		Debug.Log(Clue);
		clueList.Add(Clue);
		
		gameplayGraphic.StartTurn(teamTurn, turnCounter, Clue);
	}

	/// <summary>
	/// Returns a question index not yet used. A question whose answer is the same for every suspect
	/// still in play is moved to discarded, since it tells the players nothing.
	/// </summary>
	private int setNewQuestion() {
		int newQuestionIndex = -1;
		var r = new System.Random();
		HashSet<int> notReleasedCharactersIndex = new HashSet<int>(characterList);
		var releasedImgIndexes = new HashSet<int>();
		
		foreach (int releasedGridIndex in overallReleasedWitness) {
			releasedImgIndexes.Add(CharactedIndexForGridIndex(releasedGridIndex));
		}

		notReleasedCharactersIndex.ExceptWith(releasedImgIndexes);

		// select a new question, discard before if necessary
		while (newQuestionIndex == -1) {
			newQuestionIndex = r.Next(positiveQuestion.Length);

			if (exaustedQuestions.Contains(newQuestionIndex) || discardedQuestions.Contains(newQuestionIndex)) {
				newQuestionIndex = -1;
			} else {
				// check if all witness are in the same condition: all artificial! all natural! only 1 artificial or natural! :(
				int vocalitySum = 0;

				foreach (int charImgIndex in notReleasedCharactersIndex) {
					Boolean res = basicAI.GetQuestionAnswerWithCharacter(charImgIndex, newQuestionIndex);
					vocalitySum += Convert.ToInt32(res);
				}

				// For example, with 5 suspects left a sum of 0 or 5 means every one answers alike.
				if (vocalitySum == 0 || vocalitySum == notReleasedCharactersIndex.Count) {
					Debug.Log(string.Format("Discarded {0}", positiveQuestion[newQuestionIndex]));

					discardedQuestions.Add(newQuestionIndex);
					newQuestionIndex = -1;
				} else {
					exaustedQuestions.Add(newQuestionIndex);
				}
			}

			// all exaust, copy one from discarded

			if (newQuestionIndex == -1 && exaustedQuestions.Count + discardedQuestions.Count >= positiveQuestion.Length) {
				IEnumerator<int> e = discardedQuestions.GetEnumerator();
				e.MoveNext();
				newQuestionIndex = e.Current;
				
				discardedQuestions.Remove(newQuestionIndex);
			}
		}
		
		return newQuestionIndex;
	}
	
	/// <summary>
	/// Returns the running release count, or -1 if the assassin was released. Releasing the
	/// assassin also settles the score right away.
	/// </summary>
	public int FreeWitness(int gridIndex) {
		int releasedCountAssassin = ++releasedCount;

		// is assassin
		if (gridIndex == assasinIndex) {
			releasedCountAssassin = -1;
			updateScore();
		} else {
			// witness
			turnReleasedWitness.Add(gridIndex);
			overallReleasedWitness.Add(gridIndex);

			// 0... 3 release -> 3
			int displayedReleasedFalls = isSingleplayer ? turnReleasedWitness.Count : teamTurn;

			// 1 fall * (first turn 0 + 1) = 1
			// 1 fall * (second turn 1 + 1) = 2
			// 1 fall * (third turn 2 + 1) = 3
			// displayed Fall of the turn
			int displayedScoreFall =
                    isSingleplayer ? displayedReleasedFalls * (turnCounter + 1) : turnReleasedWitness.Count;


            // update already confimerd score
            int displayedTotalScore = 
					isSingleplayer ? totalScore : (teamTurn == 0 ? scoreValueTeam1 : scoreValueTeam2);

			// A preview only. The stored scores change only in updateScore.
			displayedTotalScore += displayedScoreFall;

			// signle stat of round
			// score for turn
			// score for turn
			gameplayGraphic.UpdatePartialScore(displayedReleasedFalls, displayedScoreFall, displayedTotalScore);
		}

		return releasedCountAssassin;
	}
	
	/// <summary>
	/// Adds this turn's score to the active side. totalScore tracks single player and team 1 only,
	/// and team 2 is kept apart.
	/// </summary>
	private void updateScore() {
		// 0... 3 release -> 3
		int displayedReleasedFalls = isSingleplayer ? turnReleasedWitness.Count : teamTurn;

		// 1 fall * (first turn 0 + 1) = 1
		// 1 fall * (second turn 1 + 1) = 2
		// 1 fall * (third turn 2 + 1) = 3
		// displayed Fall of the turn
		int displayedScoreFall =
                isSingleplayer ? displayedReleasedFalls * (turnCounter + 1) : turnReleasedWitness.Count;
		// current value,
		if (teamTurn == 0 || isSingleplayer) {
			scoreValueTeam1 += displayedScoreFall;
			totalScore += displayedScoreFall;
		} else {
			scoreValueTeam2 += displayedScoreFall;
		}
		
		// in case the assassin was release, the count stop
		// displayed total
		int displayedTotalScore = 
				isSingleplayer ? totalScore : (teamTurn == 0 ? scoreValueTeam1 : scoreValueTeam2);
		
		// signle stat of round
		// score for turn
		// score for turn
		gameplayGraphic.UpdateScore(displayedReleasedFalls, displayedScoreFall, displayedTotalScore);
	}

	public bool IsFreeNowOrGoTimeOver() {
		// NO COUNTDONW anymore
		return false;
	}

	public bool ShouldRedTimer() {
		// NO COUNTDONW anymore
		return false;
	}

	/// <summary>
	/// Single player only: it is already over if the assassin was freed this turn or the preview
	/// total reaches 60.
	/// </summary>
	public bool WillTimeOver() {
		if (!isSingleplayer) {
			return false;
		}

		// Only non-assassin grid indexes are ever added, so in the shown flow this is false and
		// only the score check matters.
		bool r = turnReleasedWitness.Contains(assasinIndex);

		int displayedReleasedFalls = turnReleasedWitness.Count;
		int displayedScoreFall = displayedReleasedFalls * (turnCounter + 1);
		int displayedTotalScore = totalScore + displayedScoreFall;

		r = r || (displayedTotalScore >= 60);

		return r;
	}

	public bool EndTurn() {
		bool isAssassinFreed = turnReleasedWitness.Contains(assasinIndex);

		updateScore();

		// end ROUND
		turnReleasedWitness.Clear();
		
		// Single-player time runs out at 60, as in WillTimeOver.
		isAssassinFreed = isAssassinFreed || (isSingleplayer && (totalScore >= 60));
		
		// if gameover, stay with this trun, no more increment
		if (!isAssassinFreed) {
			// -- player are two, for each turn in one, for each 2 in multi: per team
			teamTurn = (teamTurn + 1) % 2;
			// - total number of tunr for multiplier, increased at first of every team
			if ((teamTurn == 0) || isSingleplayer) {
				++turnCounter;
			}
		} else {
			GameOver();
		}

		return isAssassinFreed;
	}

	public void ArrestAssassin() {
		updateScore();
	}

	public void GameOver() {
	}

	public void Victory() {
	}


	public bool IsGridIndexInPlay (int gridIndex) {
		return !overallReleasedWitness.Contains (gridIndex);
	}

	public int CharactedIndexForGridIndex(int gIndex) {
		return characterList[gIndex];
	}
}
