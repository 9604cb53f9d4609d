/*
 * Checks that Search turns the request's dates and heading into conditions on the bulletin table.
 */
using Xunit;

namespace Libraries.Tests
{
    public class AfficheTests
    {
        [Fact]
        public void SearchPagesTheBulletinsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Affiche&Command=Search&BeginDate=2020-01-01&EndDate=2020-02-01&Heading=rent&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("Tb_Service_Affiche"));
            Assert.Contains("[BeginDate] >= ''2020-01-01 00:00:00''", line);
            // The end date is turned into an exclusive bound on the next day: EndDate 2020-02-01
            // becomes < 2020-02-02, so all of February 1 stays in.
            Assert.Contains("[EndDate] < ''2020-02-02''", line);
            Assert.Contains("[Heading] LIKE ''%rent%''", line);
        }
    }
}
