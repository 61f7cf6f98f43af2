// Stand-in for the Google Play Games plugin (GooglePlayGames, GooglePlayGames.BasicApi): the
// platform behaves as the local in-memory social platform of Social.cs. Only what the scripts call.
using UnityEngine;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames.BasicApi
{
	public struct PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build () { return new PlayGamesClientConfiguration (); }
		}
	}
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform : Local
	{
		static PlayGamesPlatform instance;

		public PlayGamesClientConfiguration Configuration { get; private set; }

		public static PlayGamesPlatform Instance {
			get { if (instance == null) InitializeInstance (new PlayGamesClientConfiguration ()); return instance; }
		}

		public static void InitializeInstance (PlayGamesClientConfiguration configuration) {
			instance = new PlayGamesPlatform ();
			instance.Configuration = configuration;
		}

		/// <summary>Makes this platform Social.Active.</summary>
		public static PlayGamesPlatform Activate () {
			Social.Active = Instance;
			return Instance;
		}
	}
}
