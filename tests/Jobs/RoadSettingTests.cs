/*
 * Calls getList with a road number and expects an empty page. The single query on the road table
 * must skip rows flagged deleted, with a null flag counting as 0, and must match RoadXh by
 * substring.
 */
using Xunit;

namespace Libraries.Tests
{
    public class RoadSettingTests
    {
        [Fact]
        public void GetListPagesTheTableWithTheRequestFilter()
        {
            string[] sql;
            string answer = Site.Call("Class=RoadSetting&Command=getList&RoadXh=12&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("Tb_Sys_ReportRoadSetting"));
            Assert.Contains("isnull(isdelete,0)=0", line);
            Assert.Contains("RoadXh like ''%12%''", line);
        }
    }
}
