/*
 * Covers the service-matching list: the request filters in the WHERE clause, and that empty type
 * fields add no condition.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommServiceMatchTests
    {
        [Fact]
        public void ListPagesTheServicesWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CommServiceMatch&Command=List&CommID=3&ScType=2&ScTyCode=-1&ScName=Clean&ScLinkMan=&ScLinkPhone=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_CommunityServiceMatching_Filter WHERE"));
            Assert.Contains("AND CommID=3", line);
            Assert.Contains("AND ScType=2", line);
            Assert.Contains("AND ScName like ''%Clean%''", line);
        }

        // a type code left empty filters on none
        [Fact]
        public void ListWithAnEmptyTypeCodeFindsTheCommunitysServices()
        {
            // A single service in project 9354 is seeded, with type code 7 and type 1.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_CommunityServiceMatching (CommID, ScName, ScTyCode, ScType) VALUES (9354, 'Laundry', 7, 1)"));
            // ScType and ScTyCode are sent empty; finding the row with type code 7 shows that no
            // type condition was applied.
            string answer = Site.Call("Class=CommServiceMatch&Command=List&CommID=9354&ScType=&ScTyCode=&ScName=&ScLinkMan=&ScLinkPhone=&page=1&rows=10");
            Assert.StartsWith("{\"total\":1,", answer);
            Assert.Contains("\"ScName\":\"Laundry\"", answer);
        }
    }
}
