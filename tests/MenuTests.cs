using System;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
	public class MenuTests
	{
		static AudioSource MainTheme()
		{
			return Array.Find(AudioManager.Instance.GetComponents<AudioSource>(), s => s.clip != null && s.clip.name == "main_theme");
		}

		// The music fades out and back; the roll-credits achievement needs 1 s open.
		[Fact]
		public void CreditsFadeTheMusicAndGrantTheAchievementAfterOneSecond()
		{
			using (var game = new TestGame())
			{
				game.Click("credits");
				Assert.Contains("audio credits on Credits", game.TakeOutput());
				game.Wait(0.8f);
				Assert.Equal(0f, MainTheme().volume);
				Assert.True(MainTheme().isPlaying);
				game.Click("credits_close");
				game.Wait(1);
				Assert.Equal(1f, MainTheme().volume);
				Assert.DoesNotContain("ACHI_ROLLCREDITS", game.TakeOutput());
				game.Click("credits");
				game.Wait(2);
				string output = game.TakeOutput();
				Assert.Contains("game center achievement ACHI_ROLLCREDITS: 100%", output);
				Assert.Contains("analytics credits_opened", output);

				// With the music off the credits leave the theme at volume 0; switching the music on brings it back.
				game.Click("credits_close");
				game.Click("options");
				game.Click("music");
				game.Click("credits");
				game.Wait(1);
				game.Click("credits_close");
				game.Click("music");
				Assert.Equal(1f, MainTheme().volume);
			}
		}

		// Offline the spinner ends on the sad face; a page shown hands http(s) links outside;
		// Escape closes the panel, then quits.
		[Fact]
		public void WebPanelChecksTheConnectionAndEscapeClosesItOrQuits()
		{
			using (var game = new TestGame())
			{
				game.Click("web");
				Assert.Contains("image spinner: loading", game.Show());
				for (int i = 0; i < 250 && !game.Show().Contains("spinner: sadface"); i++)
				{
					Thread.Sleep(50);
					Host.Step();
				}
				Assert.True(Time.time < 10f, "the check did not fail before the spinner's time out");
				Assert.Contains("image spinner: sadface", game.Show());
				var view = game.Find<WebViewManager>();
				view.StartCoroutine(view.Starting());
				game.Wait(0.1f);
				Assert.True(view.IsLoaded);
				Assert.Contains("web view WebViewObject: http://www.studio.example/products/ (margins 32 192 32 96)", game.Show());
				game.TakeOutput();
				Host.Link("unity:unity:https://shop.example/a");
				Host.Link("unity:mailto:a@b.example");
				Host.Link("page.html");
				Assert.Equal("open url https://shop.example/a\n", game.TakeOutput().Replace("\r", ""));
				Host.Key(KeyCode.Escape);
				Assert.DoesNotContain("web_close", game.Show());
				Assert.DoesNotContain("web view", game.Show());
				Assert.False(Host.Quitting);
				Host.Key(KeyCode.Escape);
				Assert.True(Host.Quitting);
			}
		}

		// A page kept with the app: it and its picture are copied to the data folder, then loaded.
		[Fact]
		public void WebPanelLoadsALocalPageWithItsPicture()
		{
			string html = Path.Combine(Application.streamingAssetsPath, "help page.html"), jpg = Path.ChangeExtension(html, ".jpg");
			Directory.CreateDirectory(Application.streamingAssetsPath);
			File.WriteAllText(html, "<p>help</p>");
			File.WriteAllText(jpg, "picture");
			string notes = Path.Combine(Application.streamingAssetsPath, "notes.html");
			File.WriteAllText(notes, "<p>notes</p>");
			try
			{
				using (var game = new TestGame())
				{
					game.Click("web");
					var view = game.Find<WebViewManager>();
					view.Url = "help page.html";
					view.StartCoroutine(view.Starting());
					game.Wait(0.1f);
					string page = Path.Combine(game.DataPath, "help page.html");
					Assert.Contains("web view WebViewObject: file://" + page.Replace(" ", "%20") + " ", game.Show());
					Assert.Equal("<p>help</p>", File.ReadAllText(page));
					Assert.Equal("picture", File.ReadAllText(Path.ChangeExtension(page, ".jpg")));

					// A page without a picture of its name is loaded all the same.
					view.Url = "notes.html";
					view.StartCoroutine(view.Starting());
					game.Wait(0.1f);
					Assert.Contains("web view WebViewObject: file://" + Path.Combine(game.DataPath, "notes.html") + " ", game.Show());
				}
			}
			finally
			{
				File.Delete(html);
				File.Delete(jpg);
				File.Delete(notes);
			}
		}

		// Each outside link opens its address; the other games link also sends its event.
		[Fact]
		public void OutsideLinksOpenTheirAddress()
		{
			using (var game = new TestGame())
			{
				game.TakeOutput();
				game.Click("privacy");
				Assert.Contains("open url http://publisher.example/privacy-policy-unusual/", game.TakeOutput());
				game.Click("other_games");
				string output = game.TakeOutput();
				Assert.Contains("analytics alvetix_link_opened", output);
				Assert.Contains("open url https://play.google.com/store/apps/developer?id=Alvetix+Creations", output);
				game.Click("web");
				game.Click("store");
				Assert.Contains("open url https://play.google.com/store/apps/developer?id=Alvetix+Creations", game.TakeOutput());
			}
		}

		// The system language's texts and banner, English for a language the map lacks or
		// an unknown one; a missing key shows itself.
		[Theory]
		[InlineData("it_IT.UTF-8", "ITA", "main_logo_ITA", "Giocatore singolo")]
		[InlineData("en_GB.UTF-8", "ENG", "main_logo_ENG", "Single player")]
		[InlineData("de_DE.UTF-8", "DEU", "main_logo_ENG", "Single player")]
		[InlineData("C", "ENG", "main_logo_ENG", "Single player")]
		public void TextsFollowTheSystemLanguage(string lang, string id, string logo, string text)
		{
			string oldLang = Environment.GetEnvironmentVariable("LANG"), oldAll = Environment.GetEnvironmentVariable("LC_ALL");
			Environment.SetEnvironmentVariable("LANG", lang);
			Environment.SetEnvironmentVariable("LC_ALL", null);
			try
			{
				using (var game = new TestGame())
				{
					Assert.Equal(id, LocalizationManager.LocalizationID);
					Assert.Contains("image title: " + logo, game.Show());
					Assert.Equal("NO_SUCH_KEY", LocalizationManager.LocalizedString("NO_SUCH_KEY"));
					game.Click("single");
					game.Click("ai_first");
					game.Wait(2.5f);
					Assert.Contains("text loading_text1: " + text, game.Show());
				}
			}
			finally
			{
				Environment.SetEnvironmentVariable("LANG", oldLang);
				Environment.SetEnvironmentVariable("LC_ALL", oldAll);
			}
		}

		// The match grid takes the layout of the screen's shape; the tall screen is letterboxed.
		[Theory]
		[InlineData(1080, 1920, "16:9", false)]
		[InlineData(1280, 1920, "3:2", false)]
		[InlineData(1536, 2048, "4:3", false)]
		[InlineData(1125, 2436, "16:9", true)]
		public void GridTakesTheLayoutOfTheScreenShape(int width, int height, string layout, bool tall)
		{
			using (var game = new TestGame(width: width, height: height, dpi: 460))
			{
				game.Click("single");
				Assert.Equal(tall ? 0.821018f : 1f, game.Find<Menu>().sceneCamera.rect.height, 4);
				game.Click("ai_first");
				game.Wait(3);
				game.Click("continue");
				game.Wait(1);
				var grid = game.Find<GridLayoutManager>();
				Assert.Equal(layout, grid.Is916 ? "16:9" : grid.Is23 ? "3:2" : "4:3");
				bool wide = layout == "4:3";
				Assert.Equal(wide ? 600f : 530f, grid.grid.cellSize.y);
				Assert.Equal(tall ? new Vector2(10f, -30f) : wide ? new Vector2(16f, 16f) : new Vector2(16f, -50f), grid.grid.spacing);
				string screen = game.Show();
				Assert.Equal(wide, screen.Contains("image column2"));
				Assert.Equal(!wide, screen.Contains("image row2"));
				Assert.Equal(tall, screen.Contains("image letterbox_top"));
				Assert.Equal(tall ? 0.821018f : 1f, game.Find<GameplayGraphicInterface>().sceneCamera.rect.height, 4);
			}
		}

		// On a TV the selection moves to the asked-for button after its delay and the
		// navigation links are set, in the menu and in a match.
		[Fact]
		public void FocusFollowsTheMenuOnTv()
		{
			using (var game = new TestGame(tv: true))
			{
				Action<string> focus = name => { game.Wait(0.7f); Assert.EndsWith("\nselected " + name + "\n", game.Show()); };
				Assert.True(DataManager.Instance.IsAndroidTV);
				game.Click("team");
				Assert.Contains("selected options_menu", game.Show());
				game.Wait(0.5f);
				Assert.Contains("selected ai_random", game.Show());
				var menu = game.Find<Menu>();
				Selectable random = menu.menuSecondLevelRef.transform.GetChild(1).GetComponent<Button>();
				Navigation credits = menu.creditsButton.navigation, hub = menu.gcButton.navigation, other = menu.alvetixButton.navigation;
				Assert.Equal(Navigation.Mode.Explicit, credits.mode);
				Assert.Same(random, credits.selectOnUp);
				Assert.Same(menu.gcButton, credits.selectOnLeft);
				Assert.Same(menu.creditsButton, hub.selectOnRight);
				Assert.Same(menu.alvetixButton, hub.selectOnLeft);
				Assert.Same(menu.gcButton, other.selectOnRight);
				Assert.Same(random, other.selectOnUp);
				game.Click("back");
				Assert.Same(menu.mainMenuButton.GetComponent<Button>(), menu.backButton.navigation.selectOnUp);
				focus("team");
				game.Click("credits");
				Assert.Null(menu.creditsButton.navigation.selectOnUp);
				Assert.Null(menu.backButton.navigation.selectOnUp);
				game.Click("credits_close");

				// A suspect in play after the cover and after the notebook; the zoomed one after its zoom.
				var m = new MatchDriver(game, true);
				m.Hunt();
				focus("tile0");
				game.Click("tile5");
				game.Click("zoom_close");
				focus("tile5");
				m.Release(m.Innocents[0]);
				int first = Enumerable.Range(0, 12).First(m.Logic.IsGridIndexInPlay);
				game.Click("Button_notes_blu");
				Assert.Same(m.Ggi.gManager.gridElements[first].GetComponent<Button>(), m.Ggi.openNotesButton.navigation.selectOnDown);
				game.Click("notes_close");
				focus("tile" + first);
			}
		}
	}
}
