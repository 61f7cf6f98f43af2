using System.Linq;
using System.Text.RegularExpressions;

namespace Tests
{
	/// <summary>
	/// Plays a match from the menu through the loading screen, reading the culprit and the clue
	/// from the scripts' public state (GameplayLogic through GameplayGraphicInterface.audioEntry).
	/// </summary>
	sealed class MatchDriver
	{
		public readonly TestGame Game;

		public MatchDriver(TestGame game, bool single, bool tutorial = false)
		{
			Game = game;
			game.Click(single ? "single" : "team");
			if (ISMatchConfiguration.SharedInstance.IsTutorial != tutorial) game.Click("tutorial");
			game.Click("ai_first");
			game.Wait(3);
			game.Click("continue");
			game.Wait(2.5f);
		}

		public GameplayGraphicInterface Ggi { get { return Game.Find<GameplayGraphicInterface>(); } }
		public GameplayLogic Logic { get { return Ggi.audioEntry.logic; } }
		public int Culprit { get { return Logic.AssassinGridIndex; } }
		public int[] Innocents
		{
			get { return Enumerable.Range(0, 12).Where(i => i != Culprit && Logic.IsGridIndexInPlay(i)).ToArray(); }
		}

		public static string L(string key) { return LocalizationManager.LocalizedString(key); }

		/// <summary>The text a person sees on the label of that name (null when not shown).</summary>
		public string Seen(string label)
		{
			Match m = Regex.Match(Game.Show(), "^text " + label + ": (.*?)\r?$", RegexOptions.Multiline);
			return m.Success ? m.Groups[1].Value : null;
		}

		/// <summary>Whether that button is on the screen and can be tapped.</summary>
		public bool On(string button) { return Regex.IsMatch(Game.Show(), "^button " + button + "\r?$", RegexOptions.Multiline); }

		/// <summary>The OK/KO word laid out one letter a label.</summary>
		public string Word() { return string.Concat(Enumerable.Range(0, 9).Select(i => Seen("letter" + i))); }

		public void Hunt() { Game.Click("cover"); Game.Wait(0.5f); }

		public void Tap(int tile) { Game.Click("tile" + tile); Game.Click("release"); }

		public void Release(int tile) { Tap(tile); Game.Wait(1.6f); }

		public void EndTurn() { Game.Click("end_turn"); Game.Wait(3.5f); }

		public void NextTurn() { Game.Click("recap_next"); Game.Wait(1); }

		/// <summary>Releases counts[t] innocents on turn t from its cover on; all turns but the last are ended.</summary>
		public void Play(params int[] counts)
		{
			for (int t = 0; t < counts.Length; t++)
			{
				Hunt();
				foreach (int tile in Innocents.Take(counts[t])) Release(tile);
				if (t < counts.Length - 1) { EndTurn(); NextTurn(); }
			}
		}
	}
}
