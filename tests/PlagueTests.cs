/*
 * Starts plagues at sites and checks how they spread: site infection and self-destruction, cough
 * and vomit reaching neighbours, the HUD tally and screen markers. Started opens a game with
 * plague 1 on the farm. Still fixes a villager at a chosen x and z, so that tests can set up
 * spreading by distance exactly.
 */
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class PlagueTests
    {
        public static Play Started()
        {
            var play = new Play();
            play.Run("click newGameButton", "click newPlagueButton1", "click farmLocationButton");
            return play;
        }

        /// <summary>
        /// Behaviour and navigation are both off so nothing moves the agent from (x, 0, z). z
        /// defaults to 60, putting villagers on one line where x alone sets their distance.
        /// </summary>
        public static AgentBehaviour Still(int index, float x, float z = 60)
        {
            var agent = Play.Villagers[index];
            agent.enabled = false;
            agent.navAgent.enabled = false;
            agent.transform.position = new Vector3(x, 0, z);
            return agent;
        }

        [Fact]
        public void PlagueButtonPicksAFreeSiteThenTogglesItsWindow()
        {
            var play = new Play();
            play.Run("click newGameButton");
            // The first plague click lists the free sites, and a second click closes the list.
            Assert.Contains("farmLocationButton", play.Run("click newPlagueButton1", "look"));
            Assert.DoesNotContain("farmLocationButton", play.Run("click newPlagueButton1", "look"));

            // Choosing the farm marks it infected with disease 0, turns the plague button red and
            // starts the farm's particles in red.
            var started = play.Run("click newPlagueButton1", "click farmLocationButton", "look");
            Assert.Contains("Infected Farm (AgentSlotStation)", started);
            Assert.Contains("button newPlagueButton1 RGBA(1.00, 0.00, 0.00, 1.00)", started);
            Assert.Contains("station Farm disease 0", started);
            var particles = Play.Find<AgentSlotStation>("Farm").GetComponentInChildren<ParticleSystem>();
            Assert.True(particles.isPlaying);
            Assert.Equal(1, particles.main.startColor.color.r);
            Assert.Equal(0, particles.main.startColor.color.g);

            // For plague 2 the farm button is disabled and cannot be clicked, while the mine is
            // still offered.
            var taken = play.Run("click newPlagueButton2", "look", "click farmLocationButton");
            Assert.Contains("farmLocationButton (not interactable)", taken);
            Assert.Contains("no clickable farmLocationButton", taken);
            Assert.Contains("button mineLocationButton\n", taken);

            // Switching from plague 2 to plague 1 shows plague 1's window with coughButton, and
            // clicking plague 1 again closes it.
            Assert.Contains("coughButton", play.Run("click newPlagueButton2", "click newPlagueButton1", "look"));
            Assert.DoesNotContain("coughButton", play.Run("click newPlagueButton1", "look"));
        }

        [Fact]
        public void SiteInfectsItsFirstLeaverThenCountsDownAndClears()
        {
            var play = Started();
            var farm = Play.Find<AgentSlotStation>("Farm");
            var first = Play.Villagers[0];
            farm.CheckOut(farm.CheckIn(first));
            // Disease 0 appears as bit 1 in the mask, so the first leaver's mask is 1.
            Assert.Equal(1, first.DiseaseIdMask);

            int leavers = 1;
            // leavers counts check-outs until the farm starts self-destructing, cycling through
            // the 30 villagers. More than five shows that the site serves several leavers first.
            for (; !farm.IsSelfDestructing; leavers++)
                farm.CheckOut(farm.CheckIn(Play.Villagers[leavers % 30]));
            Assert.True(leavers > 5);
            Assert.Contains("station Farm disease 0 self-destructing 120s", play.Run("look"));

            // At 60 s about half of the 120 s remains. After 121 s the farm holds no disease and
            // is offered again for plague 2.
            play.Run("wait 60");
            Assert.InRange(farm.SelfDestructTimeLeft / farm.SelfDestructTime, 0.45f, 0.55f);
            Assert.Contains("station Farm disease -1", play.Run("wait 61", "look"));
            Assert.Contains("button farmLocationButton\n", play.Run("click newPlagueButton2", "look"));
        }

        [Fact]
        public void CoughInfectsNeighboursOnTheVillagerLayerButNotTheFrozen()
        {
            Started();
            // Disease 0 gets cough level 5, and the villagers stand at x 50 (sick), 51, 49
            // (frozen) and 55, all at z 60.
            DiseaseManager.Instance.UpdateDisease(0, (ref DiseaseManager.Disease d) => d.coughLevel = 5, true);
            var sick = Still(0, 50);
            var near = Still(1, 51);
            var frozen = Still(2, 49);
            var far = Still(3, 55);
            sick.Afflict(1);
            frozen.freezeDiseases = true;

            // Up to 200 cough ticks run and stop once the neighbour one unit away is infected. The
            // frozen villager, just as close, stays clean, and the one five units away is not
            // infected.
            for (int i = 0; i < 200 && near.DiseaseIdMask == 0; i++)
                DiseaseManager.Instance.TickCough(sick);

            Assert.Equal(1, near.DiseaseIdMask);
            Assert.Equal(0, frozen.DiseaseIdMask);
            Assert.Equal(0, far.DiseaseIdMask);
            Assert.Equal("Cough", sick.GetComponent<AudioSource>().lastOneShot.name);
        }

        [Fact]
        public void VomitLeavesAPuddleThatInfectsWhoWalksInUntilItDries()
        {
            var play = Started();
            DiseaseManager.Instance.UpdateDisease(0, (ref DiseaseManager.Disease d) => d.vomitLevel = 10, true);
            var sick = Still(0, 50);
            var walker = Still(1, 60);
            sick.Afflict(1);

            // Vomit ticks run until a trigger sphere collider appears, which is the puddle. The
            // puddle carries mask 1.
            for (int i = 0; i < 200 && Object.FindObjectsOfType<SphereCollider>().All(c => !c.isTrigger); i++)
                DiseaseManager.Instance.TickVomit(sick);
            Assert.Equal("Vomit", sick.GetComponent<AudioSource>().lastOneShot.name);
            var puddle = Object.FindObjectsOfType<Vomit>().Single();
            Assert.Equal(1, puddle.diseaseMaskId);

            for (int i = 0; i < 60 && walker.DiseaseIdMask == 0; i++)
            {
                // The walker alternates between x 50.5, inside the puddle, and x 60, outside it,
                // so it enters the trigger again every other frame for up to 60 frames.
                walker.transform.position = new Vector3(i % 2 == 0 ? 50.5f : 60, 0, 60);
                play.game.Frames(0);
            }
            Assert.Equal(1, walker.DiseaseIdMask);

            // Nine seconds later no trigger collider remains.
            play.Run("wait 9");
            Assert.DoesNotContain(Object.FindObjectsOfType<SphereCollider>(), c => c.isTrigger);
        }

        [Fact]
        public void HudTallyCountsInfectedHealthyAndDead()
        {
            var play = Started();
            foreach (var a in Play.Villagers.Take(3))
                a.Afflict(1);
            // With three infected and one of them killed, the text shows 2 infected, 27 healthy
            // and 1 dead. The infected bar's 0.10 is 3 of 30, the same three the plague tooltip
            // counts, and the dead bar's 0.03 is 1 of 30.
            Play.Villagers[0].Kill();

            var seen = play.Run("hover newPlagueButton1", "look");

            Assert.Contains("infectedText \"Infected: 2\"", seen);
            Assert.Contains("healthyText \"Healthy: 27\"", seen);
            Assert.Contains("deadText \"Dead: 1\"", seen);
            Assert.Contains("image infectedbar fill 0.10", seen);
            Assert.Contains("image deadBar fill 0.03", seen);
            Assert.Contains("tooltipText \"This plague currently infects 3 inhabitants.\"", seen);
        }

        [Fact]
        public void TrackerMarksInfectedVillagersInViewOnly()
        {
            var play = Started();
            var shown = Play.Villagers[0];
            var hidden = Play.Villagers[1];
            shown.Afflict(1);
            hidden.Afflict(1);
            // The villager checked into the church is expected to get no marker.
            Play.Find<AgentChurchStation>().CheckIn(hidden);

            // The pattern captures each marker's x, y and colour. The single marker's x must lie
            // within 20 pixels of the screen point 2 units above the visible villager.
            var markers = Regex.Matches(play.Run("wait 0", "look"), @"marker tracker\S* \((\d+), (\d+)\) (.*)");

            Assert.Single(markers);
            var at = Camera.main.WorldToScreenPoint(shown.transform.position + Vector3.up * 2);
            Assert.InRange(int.Parse(markers[0].Groups[1].Value), at.x - 20, at.x + 20);
            Assert.Equal(Color.red.ToString(), markers[0].Groups[3].Value);
        }
    }
}
