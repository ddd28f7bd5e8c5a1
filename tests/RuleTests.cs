/*
 * Checks the rules under the simulation directly: station slots, path choice at nodes, disease
 * masks, the station store and the game-over condition.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The rules that the villagers' day and the plagues rest on.</summary>
    public class RuleTests
    {
        [Fact]
        public void FullSlotStationTurnsAwayAndItsCheckinReleasesNothing()
        {
            new Play();
            var tavern = Play.Find<AgentSlotStation>("Tavern");
            // The tavern hands out slots 0 to 11 in order, and the 13th villager gets -1 and keeps
            // its navigation on.
            var slots = Play.Villagers.Take(12).Select(tavern.CheckIn).ToArray();
            Assert.Equal(Enumerable.Range(0, 12), slots);
            var late = Play.Villagers[12];
            Assert.Equal(-1, tavern.CheckIn(late));
            Assert.True(late.navAgent.enabled);

            // Entering and leaving a check-in state for the turned-away villager must release no
            // one, so villager 0 stays seated with its navigation off.
            var checkin = new StationCheckinState(late, tavern);
            checkin.OnEnter();
            checkin.OnLeave();
            Assert.False(Play.Villagers[0].navAgent.enabled);

            // Checking out slot 0 puts that villager at the tavern's entrance with navigation on,
            // and the freed slot 0 then goes to the late villager.
            tavern.CheckOut(0);
            Assert.True(Play.Villagers[0].navAgent.enabled);
            Assert.Equal(tavern.transform.Find("Enterance").position.ToString(), Play.Villagers[0].transform.position.ToString());
            Assert.Equal(0, tavern.CheckIn(late));
        }

        [Fact]
        public void PathnodeNeverTurnsBackButAtADeadEnd()
        {
            var play = new Play();
            var nodes = GameObject.Find("City").GetComponentsInChildren<Pathnode>();
            // Twenty calls arriving from nodes[1] all give nodes[3], so the choice never returns
            // to the node it came from. nodes[4] is a dead end, where the call returns nodes[1]
            // and prints a message.
            var next = Enumerable.Range(0, 20).Select(i => nodes[0].GetNextNode(nodes[1])).Distinct();
            Assert.Equal(new[] { nodes[3] }, next);

            var output = new System.IO.StringWriter();
            System.Console.SetOut(output);
            Assert.Same(nodes[1], nodes[4].GetNextNode(nodes[1]));
            Assert.Contains("could not find an adjacent node", output.ToString());
        }

        [Fact]
        public void AfflictAddsDiseasesReportsTheNewOnesAndSkipsTheFrozen()
        {
            new Play();
            var agent = Play.Villagers[0];
            // Afflict reports only the newly added bits: 0b0101 is all new, then 0b0110 adds only
            // 0b0010, leaving 0b0111.
            Assert.Equal(0b0101, agent.Afflict(0b0101));
            Assert.Equal(0b0010, agent.Afflict(0b0110));
            Assert.Equal(0b0111, agent.DiseaseIdMask);
            Assert.True(agent.diseaseParticle.isPlaying);

            var frozen = Play.Villagers[1];
            // A frozen villager gains no disease, and Afflict reports 0.
            frozen.freezeDiseases = true;
            Assert.Equal(0, frozen.Afflict(1));
            Assert.Equal(0, frozen.DiseaseIdMask);
        }

        [Fact]
        public void StationsAreFoundByIdOnlyWhileEnabled()
        {
            new Play();
            // The store groups stations by id, and six of them are "Home". Disabling the church
            // removes its id from lookup, so GetRandom throws KeyNotFoundException.
            var homes = MonoSingleton<StationStore>.Instance.stations["Home"];
            Assert.Equal(6, homes.Count);
            Assert.Contains(MonoSingleton<StationStore>.Instance.GetRandom("Home"), homes);

            Play.Find<AgentChurchStation>().enabled = false;
            Assert.Throws<KeyNotFoundException>(() => MonoSingleton<StationStore>.Instance.GetRandom("Church"));
        }

        [Fact]
        public void GameIsOverOnlyWithThreePlaguesAndNoSiteHoldingOne()
        {
            var play = new Play();
            play.Run("click newGameButton", "click newPlagueButton1", "click farmLocationButton", "click newPlagueButton2", "click mineLocationButton");
            // Clearing two sites by hand does not end the game while only two plagues exist. It
            // ends only when the third plague's forest site is cleared as well.
            Play.Find<AgentSlotStation>("Farm").diseaseId = -1;
            Play.Find<AgentSlotStation>("Quarry").diseaseId = -1;
            Assert.False(DiseaseManager.Instance.IsGameOver());

            play.Run("click newPlagueButton3", "click forestLocationButton");
            Assert.False(DiseaseManager.Instance.IsGameOver());
            Play.Find<AgentSlotStation>("Forest").diseaseId = -1;
            Assert.True(DiseaseManager.Instance.IsGameOver());
        }
    }
}
