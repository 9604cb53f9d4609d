/*
 * Checks that LoadList turns CommIDs=4,5 into CommID IN(4,5) and adds an OrganCode prefix
 * condition that the request does not send.
 */
using Xunit;

namespace Libraries.Tests
{
    public class BusinessObjectiveTests
    {
        [Fact]
        public void LoadListPagesTheObjectivesOfTheChosenCommunities()
        {
            string[] sql;
            string answer = Site.Call("Class=BusinessObjective&Command=LoadList&CommIDs=4,5&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM View_HSPR_BusinessObjectives_Filter WHERE"));
            Assert.Contains("AND OrganCode LIKE ''01%''", line);
            Assert.Contains("AND CommID IN(4,5)", line);
        }
    }
}
