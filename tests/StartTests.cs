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
				Assert.NotNull(DataManager.Instance);
				Assert.NotNull(AudioManager.Instance);
				Assert.NotNull(game.Find<SocialManager>());
				Assert.NotNull(game.Find<Menu>());
				Assert.Contains("button single", game.Show());
			}
		}
	}
}
