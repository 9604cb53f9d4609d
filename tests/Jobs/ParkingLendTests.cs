using Xunit;

namespace Libraries.Tests
{
    public class ParkingLendTests
    {
        [Fact]
        public void SearchParkingLeadPagesTheLeaseFees()
        {
            string[] sql;
            string answer = Site.Call("Class=ParkingLend&Command=searchparkinglead&HandID=44&CustID=55&RoomID=66&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_HandFees_Filter"));
            Assert.Contains("CommID = 3", line);
            Assert.Contains("HandID=44", line);
            Assert.Contains("CustID=55", line);
            Assert.Contains("RoomID=66", line);
        }
    }
}
