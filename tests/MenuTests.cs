using Xunit;

namespace Tests
{
    public class MenuTests
    {
        [Fact]
        public void NewGameShowsTheHudWithTheTallyAndHidesTheMenu()
        {
            var play = new Play();
            Assert.Contains("[MainMenuCanvas]", play.Run("look"));

            var shown = play.Run("click newGameButton", "look");

            Assert.Contains("SHOW!", shown);
            Assert.Contains("[HUDCanvas]", shown);
            Assert.Contains("healthyText \"Healthy: 30\"", shown);
            Assert.Contains("infectedText \"Infected: 0\"", shown);
            Assert.Contains("deadText \"Dead: 0\"", shown);
            Assert.DoesNotContain("[MainMenuCanvas]", shown);
        }
    }
}
