/*
 * Checks the currency paid each tick and the upgrade shop: costs, levels, affordability, the cap
 * of 10, and the weights the upgrades give DiseaseManager.
 */
using Xunit;

namespace Tests
{
    public class EconomyTests
    {
        [Fact]
        public void EachTickPaysTheCurveForInfectionsAmongTheLiving()
        {
            var play = PlagueTests.Started();
            // Six villagers are infected and two of them killed, so four living infections pay.
            // From the 100 that Started leaves (the next test reads 95 after a purchase costing
            // 5), three seconds bring the currency to 106.
            for (int i = 0; i < 6; i++)
                Play.Villagers[i].Afflict(1);
            Play.Villagers[0].Kill();
            Play.Villagers[1].Kill();

            Assert.Contains("currencyScore \"106\"", play.Run("wait 3", "look"));
        }

        [Fact]
        public void UpgradesShowLevelAndCostAndSellOnlyBelowMaxWhileAffordable()
        {
            var play = PlagueTests.Started();
            var window = play.Run("click newPlagueButton1", "look");
            Assert.Contains("button greedButton\n  text level \"0/10\"\n  text cost \"5\"", window);

            var bought = play.Run("click greedButton", "look");
            Assert.Contains("currencyScore \"95\"", bought);
            Assert.Contains("button greedButton\n  text level \"1/10\"\n  text cost \"10\"", bought);
            Assert.Contains("button vomitButton\n", bought);

            // Greed at 10 leaves 85, and three vomit levels bring it to 25, so those levels cost
            // 60 together. The last vomit click fails because 25 is below the shown cost of 31.
            var broke = play.Run("click greedButton", "click vomitButton", "click vomitButton", "click vomitButton", "look", "click vomitButton");
            Assert.Contains("currencyScore \"25\"", broke);
            Assert.Contains("button vomitButton (not interactable)\n  text level \"3/10\"\n  text cost \"31\"", broke);
            Assert.Contains("button vomitButton (not interactable)", broke);
            Assert.Contains("no clickable vomitButton", broke);
            // Two greed levels give a Greedy weight of 0.2 when read with 1, while read with 0 the
            // weight stays 0.
            Assert.Equal(0.2f, DiseaseManager.Instance.WeightFromCategory(1, AgentTask.Task.Category.Greedy), 3);
            Assert.Equal(0f, DiseaseManager.Instance.WeightFromCategory(0, AgentTask.Task.Category.Greedy));

            GameController.Current.Currency = 100000;
            // Twelve clicks with ample currency still stop at 10/10, with the button disabled. Ten
            // atheism levels read -0.5.
            for (int i = 0; i < 12; i++)
                play.Run("click atheismButton");
            var maxed = play.Run("look");
            Assert.Contains("button atheismButton (not interactable)\n  text level \"10/10\"", maxed);
            Assert.Equal(-0.5f, DiseaseManager.Instance.WeightFromCategory(1, AgentTask.Task.Category.Atheist), 3);
        }
    }
}
