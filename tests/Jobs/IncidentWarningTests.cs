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
            // A comma list in TypeName becomes an IN list of quoted ids, so 5,6 yields ('5','6')
            // with doubled quotes.
            Assert.Contains("CorpTypeID IN (''5'',''6'')", line);
            Assert.Contains("RuleID LIKE ''%R1%''", line);
        }
    }
}
