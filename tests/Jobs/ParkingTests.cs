using Xunit;

namespace Libraries.Tests
{
    public class ParkingTests
    {
        [Fact]
        public void SearchPagesTheParkingSpacesWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Parking&Command=search&ParkName=A1&CustName=Zhao&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_Parking_Filter"));
            Assert.Contains("CommID = 3 and isnull(IsDelete,0) = 0", line);
            Assert.Contains("ParkName like ''%A1%''", line);
            Assert.Contains("CustName like ''%Zhao%''", line);
        }
    }
}
