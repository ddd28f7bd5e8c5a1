/*
 * Runs the church station inside the static Play game: sick villagers check in, then check out by
 * their returned slot, and their disease masks show who was cured, both right away and after play
 * has advanced.
 */
using System.Linq;
using Xunit;

namespace Tests
{
    public class StationTests
    {
        [Fact]
        public void ChurchCuresASickVisitorThenSkipsTheNextAtCureIntervalTwo()
        {
            new Play();
            var church = Play.Find<AgentChurchStation>();
            var first = Play.Villagers[0];
            var second = Play.Villagers[1];
            first.Afflict(1);
            second.Afflict(1);

            int a = church.CheckIn(first);
            int b = church.CheckIn(second);
            // Freezing is set while a visitor is checked in and is cleared again on check-out.
            Assert.True(first.freezeDiseases);
            church.CheckOut(a);
            church.CheckOut(b);

            Assert.Equal(0, first.DiseaseIdMask);
            Assert.Equal(1, second.DiseaseIdMask);
            Assert.False(first.freezeDiseases);
        }
    
        [Fact]
        public void ChurchCuresMoreOftenOnceItsIntervalHasGrown()
        {
            var play = new Play();
            // Scripted commands advance the game before any visit.
            play.Run("click newGameButton", "wait 181");
            var church = Play.Find<AgentChurchStation>();
            var visitors = Play.Villagers.Take(3).ToArray();
            foreach (var a in visitors)
            {
                a.freezeDiseases = false;
                a.Afflict(1);
            }

            foreach (var slot in visitors.Select(church.CheckIn).ToArray())
                church.CheckOut(slot);

            // Two of three visitors are cured here, against one of two in the first test.
            Assert.Equal(new[] { 0, 0, 1 }, visitors.Select(a => a.DiseaseIdMask));
            Assert.True(church.GetComponent<UnityEngine.AudioSource>().isPlaying);
        }
    }
}
