/*
 * Plays whole village days through Play, checking that villagers hide at home at night and walk
 * out by day, and that a patrol state entered by hand still moves its agent.
 */
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DayTests
    {
        /// <summary>
        /// A villager counts as at home only if its renderer, navigation and disease changes are
        /// all off and it stands within 5 units of its home.
        /// </summary>
        static bool AtHome(AgentBehaviour a)
        {
            return !a.agentRenderer.enabled && a.freezeDiseases && !a.navAgent.enabled
                && (a.transform.position - a.home.transform.position).magnitude < 5;
        }

        [Fact]
        public void VillagersSleepAtHomeAtNightAndGoOutByDay()
        {
            var play = new Play();
            play.Run("click newGameButton", "wait 24");
            Assert.All(Play.Villagers, a => Assert.True(AtHome(a), a.name));

            // Villager 0 is inactive for 30 seconds of the night and must still come out with the
            // others once it is reactivated.
            Play.Villagers[0].gameObject.SetActive(false);
            play.Run("wait 30");
            Play.Villagers[0].gameObject.SetActive(true);
            play.Run("wait 36");
            Assert.All(Play.Villagers, a => Assert.True(a.agentRenderer.enabled, a.name));
            // More than 20 of the 30 villagers having z above -20 shows that the day has drawn
            // them away from their homes.
            Assert.True(Play.Villagers.Count(a => a.transform.position.z > -20) > 20);

            play.Run("wait 105");
            Assert.All(Play.Villagers, a => Assert.True(AtHome(a), a.name));
        }

        [Fact]
        public void PatrolEnteredAfterAnotherTaskWalks()
        {
            var play = new Play();
            var agent = Play.Villagers[0];
            // With the behaviour disabled, only the patrol state drives the agent. A stopped agent
            // with no path is how it arrives from a previous task.
            agent.enabled = false;
            var patrol = ScriptableObject.CreateInstance<PatrollTask>();
            Village.Set(patrol, "m_Path", "City");
            var state = patrol.CreateState(agent);
            agent.navAgent.isStopped = true;
            agent.navAgent.ResetPath();

            state.OnEnter();
            var start = agent.transform.position;
            for (int i = 0; i < 90; i++)
            {
                // Update must return true on all 90 steps, so the state stays active. The game
                // steps between updates so that the agent can move more than 5 units.
                Assert.True(state.Update());
                play.game.Frames(0);
            }

            Assert.True((agent.transform.position - start).magnitude > 5);
        }
    }
}
