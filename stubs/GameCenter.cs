// Stand-in for the Game Center achievement reporter (UnityEngine.SocialPlatforms.GameCenter):
// there is no Game Center here, so a report is printed. Not Unity: only what the scripts call.
namespace UnityEngine.SocialPlatforms.GameCenter
{
	public static class GKAchievementReporter
	{
		public static void ReportAchievement (string identifier, float percent, bool showsCompletionBanner) {
			Host.Print ("game center achievement " + identifier + ": "
				+ percent.ToString ("0.##", System.Globalization.CultureInfo.InvariantCulture) + "%"
				+ (showsCompletionBanner ? " (banner)" : ""));
		}
	}
}
