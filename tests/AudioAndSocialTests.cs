using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;
using Xunit;

namespace Tests
{
	public class AudioAndSocialTests
	{
		/// <summary>Signed out, as after a sign-in that failed at start (the stand-in's never fails).</summary>
		static void SignOut()
		{
			typeof(SocialManager).GetProperty("Authenticated").SetValue(SocialManager.Instance, false);
		}

		/// <summary>
		/// The service as a device reaches it: loads hand out copies, the leaderboard leads with
		/// another player, and reports stop answering after ten.
		/// </summary>
		class RemotePlatform : Local, ISocialPlatform
		{
			public int Reports;

			public new void LoadAchievements(Action<IAchievement[]> callback)
			{
				base.LoadAchievements(all => callback(Array.ConvertAll(all, a => (IAchievement)new Achievement(a.id, a.percentCompleted, a.completed, a.hidden, a.lastReportedDate))));
			}

			public new void LoadScores(string board, Action<IScore[]> callback)
			{
				base.LoadScores(board, mine => callback(new IScore[] { new Score(board, 9000, "7", DateTime.Now, "9000", 1) }.Concat(mine).ToArray()));
			}

			public new void ReportProgress(string id, double progress, Action<bool> callback)
			{
				if (++Reports <= 10) base.ReportProgress(id, progress, callback);
			}
		}

		// The cues start on their channel; with the sound off only the music cues play.
		[Fact]
		public void CuesPlayOnTheirChannelAndNoneOnAMutedOne()
		{
			using (var game = new TestGame())
			{
				Assert.Contains("audio main_theme on AudioManager", game.TakeOutput());
				new MatchDriver(game, true).Hunt();
				Assert.Contains("audio game_theme on AudioManager", game.TakeOutput());
				game.Click("tile0");
				game.Wait(1);
				string on = game.TakeOutput();
				Assert.Contains("audio zoomIn on AudioManager", on);
				Assert.Contains("audio m_zoomIn_0 on AudioManager", on);
				game.Click("zoom_close");
				game.Click("pause");
				game.Click("sound");
				game.TakeOutput();
				game.Click("resume");
				game.Click("tile0");
				game.Wait(1);
				game.Click("release");
				game.Wait(2);
				string off = game.TakeOutput();
				Assert.Contains("audio m_zoomIn_1 on AudioManager", off);
				Assert.Contains("audio m_release_0 on AudioManager", off);
				Assert.DoesNotContain("audio zoomIn", off);
				Assert.DoesNotContain("audio release_", off);
				Assert.DoesNotContain("audio select", off);
				// The menu is gone, and its credits music with it.
				AudioSource credits;
				Assert.False(AudioManager.Instance.TryGetStandaloneAudioSource("Credits", out credits));
			}
		}

		// Progress kept with its date across runs, reported once; complete all; reset.
		[Fact]
		public void AchievementsAreKeptCompletedAndReset()
		{
			using (var first = new TestGame())
			{
				first.Click("credits");
				first.Wait(2);
				first.Click("credits_close");
				Assert.Contains("game center achievement ACHI_ROLLCREDITS: 100% (banner)", first.TakeOutput());
				using (var game = first.Restart())
				{
					DataManager data = DataManager.Instance;
					Assert.Equal(100, data.GetAchievement("ACHI_ROLLCREDITS").percentCompleted);
					Assert.NotEmpty(PlayerPrefs.GetString("ACHI_ROLLCREDITS_LRD"));
					game.Click("credits");
					game.Wait(2);
					game.Click("credits_close");
					Assert.DoesNotContain("game center achievement", game.TakeOutput());

					string[] keys = Enum.GetNames(typeof(AchievementsKeyEnum));
					game.Click("options");
					game.Click("complete");
					Assert.All(keys, k => Assert.Equal(100, data.GetAchievement(k).percentCompleted));
					Assert.True(data.PlayerUsedAllCharacters);
					game.Click("achievements");
					Assert.Contains("achievement ACHI_TUTORIAL: 100% completed", game.TakeOutput());

					game.Click("reset");
					Assert.All(keys, k => Assert.Equal(0, data.GetAchievement(k).percentCompleted));
					Assert.Equal(DateTime.MinValue, data.GetLastReportDateForStoredAchievement("ACHI_ROLLCREDITS"));
					Assert.False(data.PlayerUsedAllCharacters);

					// A finished match adds 0.1f: from 99.9 that completes the achievement.
					data.SaveAchievement(new Achievement("ACHI_PLAYALOT", 99.9, false, false, DateTime.MinValue));
					game.TakeOutput();
					SocialManager.Instance.UpdateAchievementProgressRelative(AchievementsKeyEnum.ACHI_PLAYALOT, 0.1f);
					Assert.Single(game.TakeOutput().Split('\n'), l => l.StartsWith("analytics got_achievement achievement=ACHI_PLAYALOT"));
					// A victory adds 10: from 95 that passes 100 and completes it too.
					data.SaveAchievement(new Achievement("ACHI_VICTORY1", 95, false, false, DateTime.MinValue));
					SocialManager.Instance.UpdateAchievementProgressRelative(AchievementsKeyEnum.ACHI_VICTORY1, 10f);
					Assert.Contains("analytics got_achievement achievement=ACHI_VICTORY1", game.TakeOutput());
				}
			}
		}

		// The screens show at once when signed in, after sign-in otherwise; the sync then
		// takes the platform's newer progress and higher total.
		[Fact]
		public void SocialScreensWaitForSignInAndSync()
		{
			using (var game = new TestGame())
			{
				UnityEngine.Social.ReportProgress("ACHI_SOCLOSE", 50, null);
				UnityEngine.Social.ReportScore(500, "TOTAL_SCORE", null);
				game.Click("hub");
				game.Click("achievements");
				string shown = game.TakeOutput();
				Assert.Equal(2, shown.Split("achievement ACHI_SOCLOSE: 50%").Length - 1);

				SignOut();
				game.Click("leaderboards");
				Assert.Contains("leaderboard TOTAL_SCORE: 1. Local Player 500", game.TakeOutput());
				Assert.True(SocialManager.Instance.Authenticated);
				Assert.Equal(500, DataManager.Instance.TotalScore);
				Assert.Equal(50, DataManager.Instance.GetAchievement("ACHI_SOCLOSE").percentCompleted);
			}
		}

		// Sync rules: the newer side's progress wins both ways, the local total goes up when
		// higher than the platform's.
		[Fact]
		public void SyncKeepsTheNewerProgressAndTheHigherTotal()
		{
			using (var game = new TestGame())
			{
				DataManager data = DataManager.Instance;
				DateTime now = DateTime.Now;
				UnityEngine.Social.ReportProgress("ACHI_SOCLOSE", 30, null);
				UnityEngine.Social.ReportProgress("ACHI_TUTORIAL", 40, null);
				UnityEngine.Social.ReportScore(300, "TOTAL_SCORE", null);
				UnityEngine.Social.LoadAchievements(all =>
				{
					foreach (IAchievement a in all)
						if (a.id == "ACHI_SOCLOSE") ((Achievement)a).SetLastReportedDate(now.AddDays(-2));
				});
				data.SaveAchievement(new Achievement("ACHI_SOCLOSE", 80, false, false, now.AddDays(-1)));
				data.SaveAchievement(new Achievement("ACHI_TUTORIAL", 90, false, false, now.AddDays(-1)));
				data.TotalScore = 800;
				RemotePlatform remote = new RemotePlatform();
				UnityEngine.Social.Active = remote;

				SignOut();
				SocialManager.Instance.StartAuthenticate(null);
				Assert.Equal(1, remote.Reports);
				game.Click("achievements");
				game.Click("leaderboards");
				string shown = game.TakeOutput();
				Assert.Contains("achievement ACHI_SOCLOSE: 80%", shown);
				Assert.Contains("achievement ACHI_TUTORIAL: 40%", shown);
				Assert.Contains("leaderboard TOTAL_SCORE: 1. Local Player 800", shown);
				Assert.Equal(40, data.GetAchievement("ACHI_TUTORIAL").percentCompleted);
				Assert.Equal(800, data.TotalScore);
			}
		}

		// Audio rules: nothing starts on a switched-off channel (the switch kept across runs), the
		// other channel plays, and switching back on resumes what was asked for.
		[Theory]
		[InlineData("Sound", "select", "main_theme")]
		[InlineData("Music", "main_theme", "select")]
		public void MutedChannelPlaysNothingAndResumes(string channel, string muted, string playing)
		{
			string button = channel.ToLowerInvariant();
			using (var first = new TestGame())
			{
				first.Click("options");
				first.Click(button);
				using (var game = first.Restart())
				{
					game.Click("options");
					AudioManager.PlayParallel("zoomOut", channel);
					AudioManager.PlayLoop("clock_update", channel);
					game.Wait(1);
					string start = game.TakeOutput();
					Assert.DoesNotContain("audio " + muted, start);
					Assert.Contains("audio " + playing, start);
					Assert.DoesNotContain("zoomOut", start);
					Assert.DoesNotContain("clock_update", start);

					game.Click(button);
					string on = game.TakeOutput();
					Assert.Contains("audio clock_update", on);
					Assert.Equal(channel == "Music", on.Contains("audio main_theme"));
				}
			}
		}

		// Audio rule: a fade to 0 stops the background music only if StopOnFadeOut holds when the
		// fade ends; the menu then starts it again.
		[Theory]
		[InlineData(true, true)]
		[InlineData(false, false)]
		[InlineData(false, true)]
		public void FadeToZeroStopsOnlyWithStopOnFadeOut(bool stopAtStart, bool stopAtEnd)
		{
			using (var game = new TestGame())
			{
				AudioManager audio = AudioManager.Instance;
				audio.StopOnFadeOut = stopAtStart;
				audio.BackgroundMusicVolume = 0f;
				Host.Step();
				audio.StopOnFadeOut = stopAtEnd;
				game.Wait(1);
				Assert.Equal(!stopAtEnd, audio.BackgroundMusicPlay);
				game.TakeOutput();
				game.Find<Menu>().TryStartBackgroundMusic();
				Assert.Equal(stopAtEnd, game.TakeOutput().Contains("audio main_theme"));
			}
		}

		// The script deregisters its key when destroyed, even while its source lives.
		[Fact]
		public void StandaloneSourceDeregistersWhenDestroyed()
		{
			using (var game = new TestGame())
			{
				AudioSource source;
				Assert.True(AudioManager.Instance.TryGetStandaloneAudioSource("Credits", out source));
				UnityEngine.Object.Destroy(game.Find<AudioManagerStandaloneSource>());
				Host.Step();
				Assert.True(source != null);
				Assert.False(AudioManager.Instance.TryGetStandaloneAudioSource("Credits", out source));

				// A key left blank, as the inspector keeps it, falls back to the object's name.
				GameObject jingle = new GameObject("Jingle");
				jingle.AddComponent<AudioSource>();
				jingle.AddComponent<AudioManagerStandaloneSource>().sourceKey = "";
				Host.Step();
				Assert.True(AudioManager.Instance.TryGetStandaloneAudioSource("Jingle", out source));
			}
		}
	}
}
