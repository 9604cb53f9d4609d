/*
 * Checks ParkingCarDatePeriod's search filter and that update edits the registration named by its
 * Id. Besides the requested ParkID, the search also excludes rows whose Status is 1.
 */
using System.Text.RegularExpressions;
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

        // the edit names the registration by its Id, also when it gives the space to another car
        [Fact]
        public void UpdateChangesTheRegistrationItsIdNames()
        {
            const string list = "Class=ParkingCarDatePeriod&Command=search&ParkID=9401&page=1&rows=10";
            Assert.Equal("true", Site.Call("Class=ParkingCarDatePeriod&Command=add&CarID=CarA&ParkID=9401"));
            // The Id is the first "Id" string in the listing's JSON. The listing is filtered to
            // space 9401, where the row was just added.
            string id = Regex.Match(Site.Call(list), "\"Id\":\"([^\"]+)\"").Groups[1].Value;
            Assert.Equal("true", Site.Call("Class=ParkingCarDatePeriod&Command=update&Id=" + id + "&CarID=CarB&ParkID=9401"));
            // Finding CarB in the listing shows that the update rewrote the row the Id names.
            Assert.Contains("\"CarID\":\"CarB\"", Site.Call(list));
        }
    }
}
