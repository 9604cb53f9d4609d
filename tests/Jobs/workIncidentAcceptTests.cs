/*
 * Runs workIncidentAccept on its own with an insert request and checks that it reaches State 2 and
 * calls the incident insert procedure once with the community, content and room it was given.
 */
using Xunit;

namespace Libraries.Tests
{
    public class workIncidentAcceptTests
    {
        [Fact]
        public void DoworkInsertsTheIncident()
        {
            // Filled the way a caller would: an incident to insert for room 88 of customer 7.
            workIncidentAccept w = new workIncidentAccept { SQLConnStr = new BasePage().LoginSQLConnStr, iCommID = 3, strTypeID = "4", strIncidentContent = "Leak", strOPType = "insert", iRoomID = 88, iCustID = 7, strIncidentMan = "Lee", strIncidentDate = "2024-05-01" };
            string[] sql;
            Assert.Equal("2", Site.Run(() => { w.dowork(); return w.State; }, out sql));
            // Assert.Single also fails if the insert ran more than once.
            string insert = Assert.Single(sql, l => l.StartsWith("RPC Proc_HSPR_IncidentAccept_Insert "));
            Assert.Contains("@CommID=3", insert);
            Assert.Contains("@IncidentContent=N'Leak'", insert);
            Assert.Contains("@RoomID=88", insert);
        }
    }
}
