using Xunit;

namespace Libraries.Tests
{
    public class ParkingCarDatePeriodTests
    {
        [Fact]
        public void SearchPagesTheViewForTheRequestedSpace()
        {
            string[] sql;
            string answer = Site.Call("Class=ParkingCarDatePeriod&Command=search&ParkID=321&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_ParkingCarDatePeriod_Filter"));
            Assert.Contains("ParkID = 321", line);
            Assert.Contains("[Status] != 1", line);
        }
    }
}
