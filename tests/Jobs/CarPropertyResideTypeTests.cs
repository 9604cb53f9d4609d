/*
 * Checks that the parking search pages its filter view and carries the request's project and park
 * name into the WHERE clause.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CarPropertyResideTypeTests
    {
        [Fact]
        public void SearchCarPropertyPagesTheParkingViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CarPropertyResideType&Command=SearchCarProperty&CommID=3&ParkName=P1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_Parking_Filter WHERE"));
            Assert.Contains("and CommID=3", line);
            // Doubled quotes show that the condition travels inside a quoted string argument; the
            // name is matched as a substring.
            Assert.Contains("and ParkName like ''%P1%''", line);
        }
    }
}
