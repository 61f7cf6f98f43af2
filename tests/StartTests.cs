/*
 * Each test starts the game through TestGame, taps buttons by name, waits simulated time and
 * checks the screen dump from Show or the text gathered by TakeOutput. Two tests call Restart,
 * which quits and starts again on the same data folder, so only settings the game saved carry over
 * to the second run.
 */
using System.Linq;
using Xunit;

namespace Tests
{
	public class StartTests
	{
		[Fact]
		public void StartKeepsTheManagersAndOpensTheMenu()
		{
			using (var game = new TestGame())
			{
				Assert.NotNull(game.Find<DataManager>());
				Assert.NotNull(game.Find<AudioManager>());
				Assert.NotNull(game.Find<SocialManager>());
				Assert.NotNull(game.Find<LocalizationManager>());
				Assert.False(DataManager.Instance.IsAndroidTV);
				// TestGame's constructor has already run five frames, so the theme has started by
				// now.
				Assert.Contains("audio main_theme on AudioManager", game.TakeOutput());
				Assert.Contains("button single", game.Show());
			}
		}

		// Each mode has its own tutorial switch, saved for the next run.
		[Fact]
		public void TutorialSwitchIsKeptPerModeAcrossRuns()
		{
			using (var game = new TestGame())
			{
				game.Click("single");
				Assert.Contains("tutorial_icon: button_ok", game.Show());
				game.Click("tutorial");
				Assert.Contains("tutorial_icon: button_no", game.Show());
				Assert.Contains("audio toggleOff", game.TakeOutput());
				game.Click("back");
				game.Click("team");
				Assert.Contains("tutorial_icon: button_ok", game.Show());
				// Two taps leave team's switch back on, so after the restart single must be off
				// while team stays on.
				game.Click("tutorial");
				game.Click("tutorial");
				using (var again = game.Restart())
				{
					again.Click("single");
					Assert.Contains("tutorial_icon: button_no", again.Show());
					// The shared configuration follows single's saved switch once that mode is
					// picked in the new run.
					Assert.False(ISMatchConfiguration.SharedInstance.IsTutorial);
					again.Click("back");
					again.Click("team");
					Assert.Contains("tutorial_icon: button_ok", again.Show());
				}
			}
		}

		// The AI picked (or a random one), the headline, then the match with its first clue.
		[Theory]
		[InlineData("single", "ai_random", -1, "LOADING_SP_LABEL0")]
		[InlineData("team", "ai_second", 1, "LOADING_TP_LABEL0")]
		public void MatchAgainstAnAiStartsThroughTheLoadingScreen(string mode, string ai, int index, string label)
		{
			using (var game = new TestGame())
			{
				game.Click(mode);
				game.Click("tutorial");
				game.Click(ai);
				game.Wait(3);
				var config = ISMatchConfiguration.SharedInstance;
				Assert.Equal(index < 0, config.IsRandomAI);
				// A random pick must land on AI 0 or 1; picking the second AI gives exactly index
				// 1.
				Assert.Contains(config.AIIndex, index < 0 ? new[] { 0, 1 } : new[] { index });
				string screen = game.Show();
				Assert.Contains("text loading_text1: " + LocalizationManager.LocalizedString(label), screen);
				// Single throws unless exactly one title line exists.
				string title = screen.Split('\n').Single(l => l.StartsWith("text loading_title: "));
				Assert.DoesNotContain("LOADING_NEWSPAPER", title);
				Assert.DoesNotContain("button cover", screen);
				game.Click("continue");
				game.Wait(3);
				screen = game.Show();
				Assert.DoesNotContain("loading_title", screen);
				// Substring(21) drops the prefix "text cover_question: ", which is 5 + 14 + 2 = 21
				// characters long.
				string clue = screen.Split('\n').Single(l => l.StartsWith("text cover_question: ")).Substring(21);
				// The clue must be the localized text of some key under QNA_.
				Assert.Contains(clue, LocalizationManager.GetKeysWithRoot("QNA_").Select(LocalizationManager.LocalizedString));
				Assert.Contains("button cover", screen);
			}
		}

		// The switches mute what plays and are kept for the next run.
		[Fact]
		public void MusicAndSoundSwitchesAreKeptAcrossRuns()
		{
			using (var game = new TestGame())
			{
				game.Click("options");
				game.Click("music");
				game.Click("sound");
				// Clearing the output here leaves only what closing the panel prints for the check
				// below.
				game.TakeOutput();
				game.Click("options_close");
				Assert.DoesNotContain("audio", game.TakeOutput());
				using (var again = game.Restart())
				{
					// Both switches were saved off, so the new run plays nothing at start.
					Assert.DoesNotContain("audio", again.TakeOutput());
					again.Click("options");
					string screen = again.Show();
					Assert.Contains("music_icon: button_no", screen);
					Assert.Contains("sound_icon: button_no", screen);
					again.Click("music");
					Assert.Contains("music_icon: button_ok", again.Show());
					Assert.Contains("audio main_theme", again.TakeOutput());
				}
			}
		}
	}
}
