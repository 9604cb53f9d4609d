/*
 * Exercises the incident warning handler. Search turns the request's filters into conditions on
 * one filtered view. An Edit that fails leaves the stored warning as it was. The second test cuts
 * the new warning's id from the first WarningID in the search answer, edits it, and searches
 * again.
 */
using Xunit;

namespace Libraries.Tests
{
    public class IncidentWarningTests
    {
        [Fact]
        public void SearchPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentWarning&Command=Search&AssignmentState=1&TypeName=5,6&RuleID=R1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_IncidentTypeWarning_Filter"));
            Assert.Contains("AssignmentState = 1", line);
            // TypeName 5,6 is split on commas into a quoted IN list against CorpTypeID, while
            // RuleID becomes a substring match.
            Assert.Contains("CorpTypeID IN (''5'',''6'')", line);
            Assert.Contains("RuleID LIKE ''%R1%''", line);
        }

        // an edit that fails part way keeps the warning it was to replace
        [Fact]
        public void FailedEditKeepsTheWarning()
        {
            Assert.Equal("true", Site.Call("Class=IncidentWarning&Command=Insert&WarningType=Overdue&WarningHour=2&Assignment=&AssignmentState=93&Duty=&WarningUnit=hour&RuleID=R1"));
            string id = Site.Call("Class=IncidentWarning&Command=Search&AssignmentState=93&page=1&rows=10").Split(new[] { "\"WarningID\":" }, System.StringSplitOptions.None)[1].Split(',')[0];
            // Sending TypeID 5,6 with TypeName Water makes this edit answer false.
            Assert.Equal("false", Site.Call("Class=IncidentWarning&Command=Edit&WarningID=" + id + "&TypeID=5,6&TypeName=Water&WarningType=Overdue&WarningHour=3&Assignment=&AssignmentState=93&Duty=&WarningUnit=hour&RuleID=R1"));
            // The hour reads back as stored, 2.00, not the 3 the failed edit sent, so the old row
            // survived the failure.
            Assert.Contains("\"WarningHour\":2.00", Site.Call("Class=IncidentWarning&Command=Search&AssignmentState=93&page=1&rows=10"));
        }
    }
}
