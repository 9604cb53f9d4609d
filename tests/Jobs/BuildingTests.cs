/*
 * Checks the building search filters, then a full add, search and delete round trip through the
 * request commands.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Libraries.Tests
{
    public class BuildingTests
    {
        [Fact]
        public void SearchPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Building&Command=search&BuildName=Tower&RegionSNum=R1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_Building_Filter WHERE"));
            // The session's CommID and IsDelete = 0 lead the condition; BuildName is matched with
            // LIKE and RegionSNum exactly.
            Assert.Contains("and CommID = 3 and IsDelete = 0", line);
            Assert.Contains("And BuildName like ''%Tower%''", line);
            Assert.Contains("And RegionSNum  =  ''R1''", line);
        }

        [Fact]
        public void AddedBuildingIsFoundUntilDeleted()
        {
            Assert.Equal("true", Site.Call("Class=Building&Command=add&BuildName=ProcsA1&BuildSNum=1"));
            string search = "Class=Building&Command=search&BuildName=ProcsA1&page=1&rows=10";
            string found = Site.Call(search);
            // After the add, the search must report a total of 1 and carry the name back.
            Assert.StartsWith("{\"total\":1,", found);
            Assert.Contains("\"BuildName\":\"ProcsA1\"", found);
            // The found row's BuildID is read from the JSON answer with a regex and used for the
            // delete; afterwards the same search finds nothing.
            string id = Regex.Match(found, "\"BuildID\":(\\d+)").Groups[1].Value;
            Assert.Equal("true", Site.Call("Class=Building&Command=delete&BuildID=" + id));
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call(search));
        }
    }
}
