/*
 * Covers the explosion spell, death effects and both win screens, using point, press and wait
 * commands. A villager counts as dead when its GameObject is inactive.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SpellTests
    {
        static bool Dead(AgentBehaviour a)
        {
            return !a.gameObject.activeSelf;
        }

        [Fact]
        public void ExplosionKillsThePickedSickVillagerThenChainsToTheTwoNearest()
        {
            var play = PlagueTests.Started();
            // Everyone stands on z 60 except the healthy villager: first is 3 from the source,
            // second 4, third 5, and healthy 6 away along z. All but the healthy one are infected.
            var source = PlagueTests.Still(0, 60);
            var first = PlagueTests.Still(1, 63);
            var second = PlagueTests.Still(2, 56);
            var third = PlagueTests.Still(3, 65);
            var healthy = PlagueTests.Still(4, 60, 66);
            foreach (var a in new[] { source, first, second, third })
                a.Afflict(1);

            // With the explosion selected, pointing at a sick villager tints it red, and pointing
            // away or at another villager moves or clears the tint. Pressing on the healthy
            // villager clears the tint and kills no one.
            play.Run("click newPlagueButton1", "click explosionButton", "point " + source.name, "wait 0");
            Assert.Equal(Color.red.ToString(), source.agentRenderer.material.color.ToString());
            play.Run("mouse 10 10", "wait 0");
            Assert.Equal(Color.white.ToString(), source.agentRenderer.material.color.ToString());
            play.Run("point " + source.name, "wait 0", "point " + first.name, "wait 0");
            Assert.Equal(Color.white.ToString(), source.agentRenderer.material.color.ToString());
            Assert.Equal(Color.red.ToString(), first.agentRenderer.material.color.ToString());
            play.Run("point " + healthy.name, "press 0", "wait 1");
            Assert.Equal(Color.white.ToString(), first.agentRenderer.material.color.ToString());
            Assert.False(Dead(healthy));

            play.Run("point " + source.name);
            int currency = GameController.Current.Currency;
            // The press on the source costs 5 and counts one use at once. The source dies only
            // between 0.4 and 0.6 s, when the text reads "Used 1 time(s)", and by then the healthy
            // villager has mask 1.
            play.Run("press 0");
            Assert.Equal(currency - 5, GameController.Current.Currency);
            Assert.Equal(1, DiseaseManager.Instance.GetDisease(0).explosionsUsed);
            play.Run("wait 0.4");
            Assert.False(Dead(source));
            Assert.Contains("text level \"Used 1 time(s)\"", play.Run("wait 0.2", "look"));
            Assert.True(Dead(source));
            Assert.Equal(1, healthy.DiseaseIdMask);

            // Half a second later the two nearest, at 3 and 4, are dead but the third, at 5, is
            // not. It dies within another second.
            play.Run("wait 0.5");
            Assert.True(Dead(first) && Dead(second));
            Assert.False(Dead(third));
            play.Run("wait 1");
            Assert.True(Dead(third));
        }

        [Fact]
        public void DeadVillagerLeavesPlayingParticlesAndCountsDead()
        {
            var play = new Play();
            // The killed villager leaves a playing DeathParticles clone, is counted dead in the
            // HUD and shows mask 0. The particles are destroyed within two seconds.
            Play.Villagers[0].Kill();

            var particles = Object.FindObjectsOfType<ParticleSystem>().Single(p => p.name == "DeathParticles(Clone)");
            Assert.True(particles.isPlaying);
            Assert.Contains("Dead: 1", play.Run("click newGameButton", "look"));
            Assert.Contains(" dead mask 0", play.Run("look"));
            play.Run("wait 2");
            Assert.False(particles);
        }

        [Fact]
        public void SuperWinShowsWhenAnExplosionBringsTheDeadToTheWinShare()
        {
            var play = PlagueTests.Started();
            // All 30 villagers are infected and 23 killed, leaving 7. Waiting 30 s alone shows no
            // super win, but an explosion on the source does, reporting the time as "0 min 30 s"
            // and hiding the HUD.
            foreach (var a in Play.Villagers)
                a.Afflict(1);
            foreach (var a in Play.Villagers.Skip(7))
                a.Kill();
            var source = PlagueTests.Still(0, 60);
            play.Run("wait 30");
            Assert.DoesNotContain("[SuperWinScreenCanvas]", play.Run("look"));

            var won = play.Run("click newPlagueButton1", "click explosionButton", "point " + source.name, "press 0", "wait 1", "look");
            Assert.Contains("[SuperWinScreenCanvas]\n  text timeText \"The plague took the village in 0 min 30 s\"", won);
            Assert.DoesNotContain("[HUDCanvas]", won);

            Assert.DoesNotContain("[SuperWinScreenCanvas]", play.Run("click continueButton", "look"));
            // Continue closes the screen. After a further WinCheck, clicking quitButton makes
            // game.Run return false.
            GameController.Current.WinCheck(1);
            Assert.False(play.game.Run("click quitButton"));
        }

        [Fact]
        public void WinShowsOnceAllThreePlaguesHaveBurntOut()
        {
            var play = new Play();
            play.Run("click newGameButton", "click newPlagueButton1", "click farmLocationButton", "click newPlagueButton2", "click mineLocationButton",
                "click newPlagueButton3", "click forestLocationButton");
            // Each of the three sites is fed leavers until it self-destructs, so their countdowns
            // start at about the same time.
            foreach (var site in new[] { "Farm", "Quarry", "Forest" }.Select(Play.Find<AgentSlotStation>))
            {
                for (int i = 0; !site.IsSelfDestructing; i++)
                    site.CheckOut(site.CheckIn(Play.Villagers[i % 30]));
            }
            Play.Villagers[0].Kill();
            Play.Villagers[1].Kill();
            Play.Villagers[2].Kill();
            // At 115 s no win shows. Ten seconds later every living villager is cured, and after
            // 10 s more the win screen appears with a time past 2 minutes.
            play.Run("wait 115");
            Assert.DoesNotContain("[WinScreenCanvas]", play.Run("look"));

            play.Run("wait 10");
            foreach (var a in Play.Villagers.Where(a => !Dead(a)))
                a.Cure();
            var won = play.Run("wait 10", "look");
            Assert.Contains("[WinScreenCanvas]\n  text killText \"You killed 10", won);
            Assert.Contains("text timeText \"Time: 2 min ", won);
            Assert.DoesNotContain("[HUDCanvas]", won);

            Assert.DoesNotContain("[WinScreenCanvas]", play.Run("click continueButton", "look"));
        }
    }
}
