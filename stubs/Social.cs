// Stand-in for Unity's Social API (UnityEngine.Social, UnityEngine.SocialPlatforms and its Impl
// classes) and for the sign-in and achievements service behind it: a local in-memory platform.
// Sign-in succeeds; reported achievements and scores are kept and returned by the Load calls.
// Not Unity: only what the scripts call. Local.Reset() empties the service (for tests).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine.SocialPlatforms;
using UnityEngine.SocialPlatforms.Impl;

namespace UnityEngine
{
	public static class Social
	{
		static ISocialPlatform active;

		/// <summary>The platform the calls go to; the local platform until another is activated.</summary>
		public static ISocialPlatform Active {
			get { if (active == null) active = new Local (); return active; }
			set { active = value; }
		}

		public static ILocalUser localUser { get { return Active.localUser; } }
		public static void ReportProgress (string achievementID, double progress, Action<bool> callback) { Active.ReportProgress (achievementID, progress, callback); }
		public static void ReportScore (long score, string board, Action<bool> callback) { Active.ReportScore (score, board, callback); }
		public static void LoadAchievementDescriptions (Action<IAchievementDescription[]> callback) { Active.LoadAchievementDescriptions (callback); }
		public static void LoadAchievements (Action<IAchievement[]> callback) { Active.LoadAchievements (callback); }
		public static void LoadScores (string leaderboardID, Action<IScore[]> callback) { Active.LoadScores (leaderboardID, callback); }
		public static IAchievement CreateAchievement () { return Active.CreateAchievement (); }
		public static void ShowAchievementsUI () { Active.ShowAchievementsUI (); }
		public static void ShowLeaderboardUI () { Active.ShowLeaderboardUI (); }
	}
}

namespace UnityEngine.SocialPlatforms
{
	public interface ISocialPlatform
	{
		ILocalUser localUser { get; }
		void ReportProgress (string achievementID, double progress, Action<bool> callback);
		void ReportScore (long score, string board, Action<bool> callback);
		void LoadAchievementDescriptions (Action<IAchievementDescription[]> callback);
		void LoadAchievements (Action<IAchievement[]> callback);
		void LoadScores (string leaderboardID, Action<IScore[]> callback);
		IAchievement CreateAchievement ();
		void ShowAchievementsUI ();
		void ShowLeaderboardUI ();
	}

	public interface IUserProfile
	{
		string userName { get; }
		string id { get; }
	}

	public interface ILocalUser : IUserProfile
	{
		void Authenticate (Action<bool> callback);
		bool authenticated { get; }
	}

	public interface IAchievement
	{
		string id { get; set; }
		double percentCompleted { get; set; }
		bool completed { get; }
		bool hidden { get; }
		DateTime lastReportedDate { get; }
		void ReportProgress (Action<bool> callback);
	}

	public interface IAchievementDescription
	{
		string id { get; set; }
		string title { get; }
		string achievedDescription { get; }
		string unachievedDescription { get; }
		bool hidden { get; }
		int points { get; }
	}

	public interface IScore
	{
		string leaderboardID { get; set; }
		long value { get; set; }
		DateTime date { get; }
		string formattedValue { get; }
		string userID { get; }
		int rank { get; }
		void ReportScore (Action<bool> callback);
	}

	/// <summary>
	/// The local in-memory platform (the sign-in and achievements service stand-in). Its state is
	/// static, so every instance (and GooglePlayGames.PlayGamesPlatform, which derives from it) shares it.
	/// Reporting needs a signed-in user; otherwise the callback gets false and the Load calls get nothing.
	/// </summary>
	public class Local : ISocialPlatform
	{
		static LocalUser user = new LocalUser ();
		static readonly List<Achievement> achievements = new List<Achievement> ();
		static readonly Dictionary<string, Score> scores = new Dictionary<string, Score> ();
		static readonly List<string> boards = new List<string> ();

		/// <summary>Signs out and forgets every achievement and score; Social.Active goes back to the local platform.</summary>
		public static void Reset () {
			user = new LocalUser ();
			achievements.Clear ();
			scores.Clear ();
			boards.Clear ();
			Social.Active = null;
		}

		internal static void SignIn (LocalUser who, Action<bool> callback) {
			if (!who.authenticated) {
				who.authenticated = true;
				Host.Print ("signed in as " + who.userName);
			}
			if (callback != null) callback (true);
		}

		public ILocalUser localUser { get { return user; } }

		/// <summary>Keeps the reported percent (completed from 100 on) with the report time as lastReportedDate.</summary>
		public void ReportProgress (string achievementID, double progress, Action<bool> callback) {
			if (!user.authenticated) { if (callback != null) callback (false); return; }
			Achievement kept = achievements.Find (a => a.id == achievementID);
			if (kept == null) {
				kept = new Achievement (achievementID, progress, false, false, DateTime.MinValue);
				achievements.Add (kept);
			}
			// The kept object is updated in place: arrays handed out by LoadAchievements see the report.
			kept.percentCompleted = progress;
			kept.SetCompleted (kept.completed || progress >= 100.0);
			kept.SetLastReportedDate (DateTime.Now);
			if (callback != null) callback (true);
		}

		/// <summary>A leaderboard keeps the local user's best score.</summary>
		public void ReportScore (long score, string board, Action<bool> callback) {
			if (!user.authenticated) { if (callback != null) callback (false); return; }
			Score kept;
			if (!scores.TryGetValue (board, out kept)) {
				// The rank is fixed at 1 because only the local user's score is kept, so
				// LoadScores never returns other players' scores as a real leaderboard would.
				kept = new Score (board, score, user.id, DateTime.Now, score.ToString (CultureInfo.InvariantCulture), 1);
				scores[board] = kept;
				boards.Add (board);
			} else if (score > kept.value) {
				kept.value = score;
				kept.SetDate (DateTime.Now);
				kept.SetFormattedValue (score.ToString (CultureInfo.InvariantCulture));
			}
			if (callback != null) callback (true);
		}

		/// <summary>One description for each achievement the service holds.</summary>
		public void LoadAchievementDescriptions (Action<IAchievementDescription[]> callback) {
			var list = new List<IAchievementDescription> ();
			if (user.authenticated)
				foreach (Achievement a in achievements)
					list.Add (new AchievementDescription (a.id, a.id, a.id + " achieved", a.id, false, 0));
			if (callback != null) callback (list.ToArray ());
		}

		public void LoadAchievements (Action<IAchievement[]> callback) {
			IAchievement[] result = user.authenticated ? achievements.ToArray () : new IAchievement[0];
			if (callback != null) callback (result);
		}

		public void LoadScores (string leaderboardID, Action<IScore[]> callback) {
			Score kept;
			IScore[] result = user.authenticated && scores.TryGetValue (leaderboardID, out kept) ? new IScore[] { kept } : new IScore[0];
			if (callback != null) callback (result);
		}

		public IAchievement CreateAchievement () { return new Achievement (); }

		/// <summary>
		/// Prints a text list instead of opening the platform's achievements screen.
		/// </summary>
		public void ShowAchievementsUI () {
			Host.Print ("achievements: " + achievements.Count);
			foreach (Achievement a in achievements)
				Host.Print ("achievement " + a.id + ": " + a.percentCompleted.ToString ("0.##", CultureInfo.InvariantCulture) + "%" + (a.completed ? " completed" : ""));
		}

		/// <summary>
		/// Prints a text list instead of opening the platform's leaderboard screen.
		/// </summary>
		public void ShowLeaderboardUI () {
			Host.Print ("leaderboards: " + boards.Count);
			foreach (string b in boards)
				Host.Print ("leaderboard " + b + ": " + scores[b].rank + ". " + user.userName + " " + scores[b].formattedValue);
		}
	}
}

namespace UnityEngine.SocialPlatforms.Impl
{
	public class UserProfile : IUserProfile
	{
		public string userName { get; internal set; }
		public string id { get; internal set; }
		public UserProfile () { userName = "Local Player"; id = "0"; }
	}

	public class LocalUser : UserProfile, ILocalUser
	{
		public bool authenticated { get; internal set; }
		public void Authenticate (Action<bool> callback) { Local.SignIn (this, callback); }
	}

	public class Achievement : IAchievement
	{
		bool isCompleted, isHidden;
		DateTime reportDate;

		public Achievement () : this (string.Empty, 0.0, false, false, DateTime.MinValue) { }
		public Achievement (string id, double percentCompleted, bool completed, bool hidden, DateTime lastReportedDate) {
			this.id = id;
			this.percentCompleted = percentCompleted;
			isCompleted = completed;
			isHidden = hidden;
			reportDate = lastReportedDate;
		}

		public string id { get; set; }
		public double percentCompleted { get; set; }
		public bool completed { get { return isCompleted; } }
		public bool hidden { get { return isHidden; } }
		public DateTime lastReportedDate { get { return reportDate; } }
		public void SetCompleted (bool value) { isCompleted = value; }
		public void SetLastReportedDate (DateTime date) { reportDate = date; }

		/// <summary>Reports this id and percent to the active platform.</summary>
		public void ReportProgress (Action<bool> callback) { Social.Active.ReportProgress (id, percentCompleted, callback); }
	}

	public class AchievementDescription : IAchievementDescription
	{
		public AchievementDescription (string id, string title, string achievedDescription, string unachievedDescription, bool hidden, int points) {
			this.id = id;
			this.title = title;
			this.achievedDescription = achievedDescription;
			this.unachievedDescription = unachievedDescription;
			this.hidden = hidden;
			this.points = points;
		}

		public string id { get; set; }
		public string title { get; private set; }
		public string achievedDescription { get; private set; }
		public string unachievedDescription { get; private set; }
		public bool hidden { get; private set; }
		public int points { get; private set; }
	}

	public class Score : IScore
	{
		DateTime scoreDate;
		string formatted;
		string user;
		int scoreRank;

		public Score (string leaderboardID, long value, string userID, DateTime date, string formattedValue, int rank) {
			this.leaderboardID = leaderboardID;
			this.value = value;
			user = userID;
			scoreDate = date;
			formatted = formattedValue;
			scoreRank = rank;
		}

		public string leaderboardID { get; set; }
		public long value { get; set; }
		public DateTime date { get { return scoreDate; } }
		public string formattedValue { get { return formatted; } }
		public string userID { get { return user; } }
		public int rank { get { return scoreRank; } }
		public void SetDate (DateTime date) { scoreDate = date; }
		public void SetFormattedValue (string value) { formatted = value; }

		public void ReportScore (Action<bool> callback) { Social.Active.ReportScore (value, leaderboardID, callback); }
	}
}
