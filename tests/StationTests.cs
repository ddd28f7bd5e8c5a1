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
            Assert.True(first.freezeDiseases);
            church.CheckOut(a);
            church.CheckOut(b);

            Assert.Equal(0, first.DiseaseIdMask);
            Assert.Equal(1, second.DiseaseIdMask);
            Assert.False(first.freezeDiseases);
        }
    }
}
