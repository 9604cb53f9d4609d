/*
 * Checks GetList's filters on Tb_HSPR_PlanInfo and that an inserted plan is found by part of its
 * area. Unlike the other Insert commands tested here, this one answers true followed by a pipe and
 * a message.
 */
using Xunit;

namespace Libraries.Tests
{
    public class PlanInfoTests
    {
        [Fact]
        public void GetListPagesTheTableWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=PlanInfo&Command=GetList&CommIds=12&PlanArea=East&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("Tb_HSPR_PlanInfo"));
            Assert.Contains("P.CommID = 12", line);
            Assert.Contains("P.PlanArea like ''%East%''", line);
        }

        [Fact]
        public void InsertedPlanIsFoundByItsArea()
        {
            Assert.Equal("true|保存成功", Site.Call("Class=PlanInfo&Command=Insert&PlanArea=H23a East Lot"));
            // Searching for H23a East still finds H23a East Lot, because PlanArea is a
            // contains-match.
            Assert.Contains("\"total\":1", Site.Call("Class=PlanInfo&Command=GetList&CommIds=3&PlanArea=H23a East&page=1&rows=10"));
        }
    }
}
