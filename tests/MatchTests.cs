/*
 * Plays whole matches through TestGame and MatchDriver: menu clicks, waits on the game clock, then
 * checks of on-screen labels and buttons, output lines and GameplayLogic state. Each test owns a
 * TestGame in a using block so it is disposed at the end. Several messages are drawn from a group
 * of localized keys, so those checks test membership in Words rather than one string. Some tests
 * reach past the screen: the clue test calls GameplayLogic directly and fills its private question
 * sets by reflection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
	public class MatchTests
	{
		static string L(string key) { return MatchDriver.L(key); }

		/// <summary>
		/// Localizes every key under a root, for messages picked from a group.
		/// </summary>
		static string[] Words(string root) { return LocalizationManager.GetKeysWithRoot(root).Select(L).ToArray(); }

		[Fact]
		public void SinglePlayerMatchIsWonByReleasingTheElevenInnocents()
		{
			using (var game = new TestGame())
			{
				var m = new MatchDriver(game, true);
				// The cover shows the localized clue before the hunt begins.
				Assert.Equal(L(m.Logic.Clue), m.Seen("cover_question"));
				m.Hunt();
				m.Tap(m.Innocents[0]);
				Assert.Contains(m.Word(), Words("GAMEPLAY_RELEASE_OK"));
				game.Wait(1.6f);
				// After one release the clock shows 59:00. Later, with ten more releases, it
				// reaches 39:00, and the ending score is that same 39.
				Assert.Equal("59:00", m.Seen("clock"));
				m.EndTurn();
				Assert.Equal("1", m.Seen("released0"));
				Assert.Equal("-1", m.Seen("round0"));
				m.NextTurn();
				Assert.Equal("2:", m.Seen("cover_turn"));
				Assert.Equal(L(m.Logic.Clue), m.Seen("cover_question"));
				m.Play(10);
				Assert.Equal("39:00", m.Seen("clock"));
				game.Wait(4);
				game.Click("arrest");
				game.Wait(4);
				Assert.Equal("39 " + L("ENDING_LABEL_POINTS"), m.Seen("ending_score"));
				Assert.Contains("result=VICTORY, winner_score=39", game.TakeOutput());
				// A match already won is not reported again as abandoned when the app quits.
				Application.Quit();
				Assert.DoesNotContain("ABANDONED", game.TakeOutput());
			}
		}

		[Fact]
		public void SinglePlayerMatchIsLostByReleasingTheCulprit()
		{
			// One innocent is released first, so the lost match still records 59 on the notes
			// clock and as the winner score.
			using (var game = new TestGame())
			{
				var m = new MatchDriver(game, true);
				m.Hunt();
				m.Release(m.Innocents[0]);
				m.Tap(m.Culprit);
				Assert.Contains(m.Word(), Words("GAMEPLAY_RELEASE_FAIL"));
				game.Wait(8);
				Assert.Equal(L("ENDING_SP_LABEL_FAIL"), m.Seen("fail_label"));
				Assert.Equal("59:00", m.Seen("notes_clock"));
				Assert.Equal("59", m.Seen("notes_winner"));
				string output = game.TakeOutput();
				Assert.Contains("audio guilty_released", output);
				Assert.Contains("result=LOSE", output);
			}
		}

		/// <summary>One release a turn for ten turns, two on turn extra + 1: time used 56 + extra.</summary>
		[Theory]
		[InlineData(3, false)]
		[InlineData(4, true)]
		public void TimeIsOverWhenTheLastReleaseReachesSixty(int extra, bool timeOver)
		{
			using (var game = new TestGame())
			{
				var m = new MatchDriver(game, true);
				// Ten turns of one release each, with index extra raised to two. With extra 3 the
				// last release ends at 59 and arrest stays available. With extra 4 it reaches 60:
				// the time-over label shows, the TimeOut triggers fire in English and the current
				// language, and the output reports turns=9.
				int[] counts = Enumerable.Repeat(1, 10).ToArray();
				counts[extra] = 2;
				m.Play(counts);
				game.Wait(8);
				Assert.Equal(!timeOver, m.On("arrest"));
				Assert.Equal(timeOver ? L("ENDING_SP_LABEL_TIMEOVER") : null, m.Seen("time_over_label"));
				Assert.Equal(timeOver ? new[] { "TimeOut_ENG", "TimeOut_" + LocalizationManager.LocalizationID } : new string[0], m.Ggi.timeOverAnimator.Triggers);
				Assert.Equal(timeOver, game.TakeOutput().Contains("result=LOSE, winner_score=60, turns=9,"));
			}
		}

		[Fact]
		public void TeamMatchAlternatesTheTeamsAndNamesTheWinner()
		{
			using (var game = new TestGame())
			{
				var m = new MatchDriver(game, false);
				string team = L("GAMEPLAY_LABEL_TP_NEWTURN");
				int[] counts = { 1, 6, 4 };
				for (int t = 0; t < 3; t++)
				{
					// Turn t belongs to team t%2+1 with a blue cover on even turns and red on odd
					// ones. Counts 1, 6 and 4 give team 1 1+4 = 5 and team 2 6, so team 2 wins
					// with 6.
					Assert.Equal(string.Format(team, t % 2 + 1), m.Seen("cover_team"));
					Assert.Contains("cover_bg: cover_top_" + (t % 2 == 0 ? "blue" : "red"), game.Show());
					m.Play(counts[t]);
					if (t < 2) { m.EndTurn(); m.NextTurn(); }
				}
				game.Wait(3);
				game.Click("arrest");
				game.Wait(4);
				Assert.Equal(string.Format(L("ENDING_TP_LABEL_RESOLVED_TITLE"), 2), m.Seen("news_title"));
				Assert.Contains("result=VICTORY, winner_score=6, turns=1, score_team1=5, score_team2=6, winner_team=2", game.TakeOutput());
				game.Click("details");
				game.Wait(1);
				Assert.Equal(L("ENDING_LABEL_TEAM2_WINNER"), m.Seen("notes_winner_label"));
				Assert.Equal("6", m.Seen("notes_winner"));
				Assert.Equal(new[] { "1", "4", "5", "6", "6" },
					new[] { "team1_round0", "team1_round1", "team1_total", "team2_round0", "team2_total" }.Select(m.Seen));
			}
		}

		/// <summary>Taps OK on each tutorial popup shown, keeping its message.</summary>
		static void Acknowledge(MatchDriver m, List<string> seen)
		{
			// The one-second wait after each OK lets the next popup appear before the loop checks
			// again.
			while (m.On("tutorial_ok"))
			{
				seen.Add(m.Seen("tutorial_message"));
				m.Game.Click("tutorial_ok");
				m.Game.Wait(1);
			}
		}

		[Fact]
		public void SinglePlayerTutorialLeadsThroughItsPhasesAndSwitchesItselfOff()
		{
			using (var game = new TestGame())
			{
				var m = new MatchDriver(game, true, true);
				// Messages from all phases, in order, must match what was acknowledged one by one.
				var steps = m.Ggi.tutorial.steps.SelectMany(s => s.list).Select(L).ToList();
				var seen = new List<string>();
				Assert.False(m.On("pause"));
				Acknowledge(m, seen);
				m.Hunt();
				Acknowledge(m, seen);
				// During the tutorial the pause button is hidden and only tile 0 can be tapped.
				// end_turn and recap_next stay hidden until their popups are acknowledged.
				Assert.Equal(new[] { true, false }, new[] { 0, 1 }.Select(i => m.On("tile" + i)));
				game.Click("tile0");
				game.Wait(0.5f);
				Acknowledge(m, seen);
				m.Release(0);
				Assert.False(m.On("end_turn"));
				Acknowledge(m, seen);
				game.Click("end_turn");
				Acknowledge(m, seen);
				game.Wait(3);
				Assert.False(m.On("recap_next"));
				Acknowledge(m, seen);
				m.NextTurn();
				m.Hunt();
				Acknowledge(m, seen);
				Assert.Equal(steps, seen);
				Assert.True(m.On("pause"));
				Assert.True(m.On("tile" + m.Innocents[0]));
				// Finishing turns off the single-player tutorial only and reports the tutorial
				// achievement at 100%.
				Assert.False(DataManager.Instance.GetTutorialEnabled(true));
				Assert.True(DataManager.Instance.GetTutorialEnabled(false));
				Assert.Contains("ACHI_TUTORIAL: 100%", game.TakeOutput());
			}
		}

		[Fact]
		public void TeamTutorialShowsOnlyItsFirstPhase()
		{
			using (var game = new TestGame())
			{
				var m = new MatchDriver(game, false, true);
				// Only the first phase's messages are shown. Afterwards pause and the tiles are
				// available, and only the team tutorial is switched off.
				var steps = m.Ggi.tutorial.steps[0].list.Select(L).ToList();
				var seen = new List<string>();
				Acknowledge(m, seen);
				Assert.Equal(steps, seen);
				m.Hunt();
				Assert.True(m.On("pause"));
				Assert.True(m.On("tile0"));
				Assert.False(DataManager.Instance.GetTutorialEnabled(false));
				Assert.True(DataManager.Instance.GetTutorialEnabled(true));
			}
		}

		[Theory]
		[InlineData(true, "3:", "2:", "round1", "round2")]
		[InlineData(false, "2:", "1:", "team2_round0", "team1_round1")]
		public void NotebookBrowsesTheCluesWithTheScoresUpToThatPage(bool single, string last, string middle, string shown, string hidden)
		{
			using (var game = new TestGame())
			{
				var m = new MatchDriver(game, single);
				// The last turn is not ended, so the notebook holds three clues and opens on index
				// 2. In team play its turn numbers count each team's rounds, giving 2: and 1:
				// where single play shows 3: and 2:. Each page shows only the scores up to its
				// round, so the hidden field disappears on the earlier page.
				m.Play(1, 1, 1);
				game.Click("Button_notes_blu");
				Assert.Equal(last, m.Seen("notes_turn"));
				Assert.Equal(L(m.Logic.ClueHistory[2]), m.Seen("notes_question"));
				Assert.NotNull(m.Seen(hidden));
				game.Click("prev");
				Assert.Equal(middle, m.Seen("notes_turn"));
				Assert.Equal(L(m.Logic.ClueHistory[1]), m.Seen("notes_question"));
				Assert.NotNull(m.Seen(shown));
				Assert.Null(m.Seen(hidden));
				game.Click("prev");
				Assert.False(m.On("prev"));
				game.Click("next");
				Assert.Equal(middle, m.Seen("notes_turn"));
				game.Click("notes_close");
				Assert.Null(m.Seen("notes_turn"));
				// After the notebook is closed it stays closed into the next turn, whose cover
				// shows the fourth clue.
				m.EndTurn();
				m.NextTurn();
				Assert.Null(m.Seen("notes_turn"));
				Assert.Equal(L(m.Logic.ClueHistory[3]), m.Seen("cover_question"));
			}
		}

		[Fact]
		public void PauseExitsToTheMenuAndReplayOpensANewLoadingScreen()
		{
			using (var game = new TestGame())
			{
				var m = new MatchDriver(game, true);
				m.Hunt();
				// Releasing the culprit ends the match. Replay returns to the loading screen
				// without an ABANDONED report, since the match had ended.
				m.Release(m.Culprit);
				game.Wait(5);
				game.Click("replay");
				game.Wait(3);
				Assert.True(m.On("continue"));
				game.Click("continue");
				game.Wait(2.5f);
				Assert.DoesNotContain("ABANDONED", game.TakeOutput());
				m.Hunt();
				// Pausing hides the tiles. Exit asks for confirmation first, and confirming
				// reports ABANDONED and returns to the menu.
				game.Click("pause");
				Assert.False(m.On("tile0"));
				game.Click("exit");
				Assert.True(m.On("exit_cancel"));
				game.Click("exit_confirm");
				game.Wait(1);
				Assert.Contains("result=ABANDONED", game.TakeOutput());
				Assert.True(m.On("single"));
			}
		}

		[Fact]
		public void ShareSendsTheScoreOnceAndSwitchesOff()
		{
			using (var game = new TestGame())
			{
				var m = new MatchDriver(game, true);
				m.Hunt();
				m.Release(m.Innocents[0]);
				m.Release(m.Culprit);
				game.Wait(5);
				// The caption carries the score 59, left after one innocent and then the culprit.
				// After one share the button is off and share_done is shown.
				game.Click("share");
				string output = game.TakeOutput();
				Assert.Contains("facebook share", output);
				Assert.Contains(string.Format(L("SHARE_SP_LINK_CAPTION"), 59), output);
				Assert.Contains("analytics facebook_share", output);
				Assert.Contains("button share off", game.Show());
				Assert.Contains("image share_done", game.Show());
			}
		}

		/// <summary>
		/// Each clue is the culprit's answer (read from the AI table) and, while an unshown
		/// question still splits the suspects in play, never one they all answer alike.
		/// </summary>
		[Fact]
		public void ClueIsTheCulpritsAnswerAndSplitsTheSuspectsInPlay()
		{
			using (var game = new TestGame())
			{
				GameplayLogic logic = new MatchDriver(game, true).Logic;
				string[] yes = LocalizationManager.GetKeysWithRoot("QNA_YES_"), no = LocalizationManager.GetKeysWithRoot("QNA_NO_");
				byte[] table = Resources.Load<SerializedByteArray>("ScriptableObjects/AI/" + logic.aiName).aiValues;
				// The table holds one row per character with one byte per question; nonzero means
				// a yes answer.
				Func<int, int, bool> says = (c, q) => table[c * yes.Length + q] != 0;
				for (int match = 0; match < 30; match++)
				{
					logic.Reset();
					for (int turn = 0; turn < 11; turn++)
					{
						// Over 30 matches of 11 turns, each clue must match the culprit's answer
						// to the chosen question. That question must split the suspects in play,
						// unless no clue not yet shown would split them. Each turn but the last
						// frees the first innocent still in play.
						logic.StartTurn();
						int k = logic.LastSelectedQuestion;
						Assert.Equal(says(logic.AssassinImageIndex, k) ? yes[k] : no[k], logic.Clue);
						int[] inPlay = Enumerable.Range(0, 12).Where(logic.IsGridIndexInPlay).Select(logic.CharactedIndexForGridIndex).ToArray();
						Func<int, bool> splits = q => inPlay.Select(c => says(c, q)).Distinct().Count() == 2;
						var shown = logic.ClueHistory.Take(turn);
						Assert.True(splits(k) || !Enumerable.Range(0, yes.Length).Any(q => splits(q) && !shown.Contains(yes[q]) && !shown.Contains(no[q])));
						if (turn < 10)
						{
							logic.FreeWitness(Enumerable.Range(0, 12).First(i => i != logic.AssassinGridIndex && logic.IsGridIndexInPlay(i)));
							logic.EndTurn();
						}
					}
				}
				// The last unused question, one that splits the suspects, is the clue and not a discarded one.
				logic.Reset();
				// Every question except the first that splits all twelve suspects is marked used,
				// even ones in the exhausted set and odd ones in the discarded set. StartTurn must
				// then pick that remaining one.
				int[] all = Enumerable.Range(0, 12).Select(logic.CharactedIndexForGridIndex).ToArray();
				int last = Enumerable.Range(0, yes.Length).First(q => all.Select(c => says(c, q)).Distinct().Count() == 2);
				var used = new[] { "exaustedQuestions", "discardedQuestions" }.Select(f => (HashSet<int>)typeof(GameplayLogic)
					.GetField(f, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(logic)).ToArray();
				for (int q = 0; q < yes.Length; q++)
					if (q != last) used[q % 2].Add(q);
				logic.StartTurn();
				Assert.Equal(last, logic.LastSelectedQuestion);
			}
		}

		/// <summary>
		/// A tile's highlight follows the focus (kept while it moves to the notes), and SetSelectedGO moves it after its
		/// delay.</summary>
		[Fact]
		public void FocusLightsTheTileAndMovesAfterTheDelay()
		{
			using (var game = new TestGame())
			{
				var m = new MatchDriver(game, true);
				m.Hunt();
				// Counts the highlight images on the screen. One tile is lit after the hunt, and
				// it stays lit when focus moves to another tile or to the notes button. It goes
				// out once focus reaches pause.
				Func<int> lit = () => game.Show().Split('\n').Count(l => l.StartsWith("image highlight"));
				game.Wait(0.2f);
				Assert.Equal(1, lit());
				EventSystem.current.SetSelectedGameObject(m.Ggi.gManager.gridElements[3].gameObject);
				Assert.Equal(1, lit());
				EventSystem.current.SetSelectedGameObject(m.Ggi.openNotesButton.gameObject);
				Assert.Equal(1, lit());
				EventSystem.current.SetSelectedGameObject(m.Ggi.gManager.gridElements[3].gameObject);
				EventSystem.current.SetSelectedGameObject(m.Ggi.pauseButton.gameObject);
				Assert.Equal(0, lit());
				// When pause opens, options is selected first and resume only after the further
				// 0.1 second wait.
				game.Click("pause");
				game.Wait(0.5f);
				Assert.Contains("selected options", game.Show());
				game.Wait(0.1f);
				Assert.Contains("selected resume", game.Show());
			}
		}
	}
}
