/*
 * Checks that Organ's GetComm splits the comma-separated organ codes into OR-ed equality tests on
 * community.OrganCode and matches the community name anywhere. Here the quotes appear single, not
 * doubled.
 */
using Xunit;

namespace Libraries.Tests
{
    public class OrganTests
    {
        [Fact]
        public void GetCommListsTheCommunitiesOfTheChosenOrgans()
        {
            string[] sql;
            string answer = Site.Call("Class=Organ&Command=GetComm&hiSearchOrganCode=0102,0103&searchCommname=Park", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_HSPR_Community community"));
            Assert.Contains("community.OrganCode = '0102' or community.OrganCode = '0103'", line);
            Assert.Contains("community.CommName like '%Park%'", line);
        }
    }
}
