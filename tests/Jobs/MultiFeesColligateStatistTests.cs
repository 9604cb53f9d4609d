/*
 * Covers two paths of the fees statistic. The detail list is scoped by community, user, statistic
 * and detail type. A company run first stages the cost lines for each community and cost pair,
 * plus the chosen rooms, and then reads the communities it covers.
 */
using System.Linq;
using Xunit;

namespace Libraries.Tests
{
    public class MultiFeesColligateStatistTests
    {
        [Fact]
        public void MultiFeesColligateDetailPagesTheRequestedDetailOfTheStatistic()
        {
            // The detail list of a statistic.
            string[] sql;
            // hiIsSQLData=0 takes the detail path, and the date range travels with it.
            string answer = Site.Call("Class=MultiFeesColligateStatist&Command=MultiFeesColligateDetail&hiIsSQLData=0&hiStatID=42&hiDetailType=Fa_PaidAmount&EditBeginDate=2020-01-01&EditEndDate=2020-01-31&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_FeesCommissColligateStatistDetail_MergeFilter"));
            // The detail rows are limited to community 3 and the logged-in user.
            Assert.Contains("CommID = 3 and UserCode = ''admin''", line);
            Assert.Contains("StatID = 42", line);
            Assert.Contains("DetailType = ''Fa_PaidAmount''", line);
        }

        // A company run updates the progress rows it wrote and answers its page of the statistic (which the statistic's
        // procedure, the database's own logic, leaves empty); what it sent shows the request's parameters.
        static string[] CorpRun(string fields)
        {
            string[] sql;
            // hiIsSQLData=1 takes the company path. The caller's fields are appended after the
            // fixed dates and paging values.
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=MultiFeesColligateStatist&Command=MultiFeesCorpColligateSec&hiIsSQLData=1"
                + "&EditBeginDate=2020-01-01&EditEndDate=2020-01-31&page=1&rows=10" + fields, out sql));
            Assert.Contains(sql, l => l.StartsWith("EXEC UPDATE Tb_Sys_StaticProgress SET"));
            return sql;
        }

        // "@CommID=.., @CorpCostID=.." of a staged cost line
        static string Pair(string line)
        {
            // 37 is the length of "RPC Proc_HSPR_CostItemOpt_CorpInsert " (4 + 32 + 1), so the cut
            // starts at "@CommID" and ends before ", @OptUserCode".
            return line.Substring(37, line.IndexOf(", @OptUserCode") - 37);
        }

        [Fact]
        public void CompanyStatisticStagesEachCommunityAndCostPairAndReadsTheChosenCommunities()
        {
            // The quotes and encoded space in CommIDs are stripped and the non-numeric x is
            // dropped, leaving 3 and 5.
            string[] sql = CorpRun("&CommIDs='3',%20'5',x&CorpCostIDs=100,200&RoomIDs=9");
            string[] pairs = sql.Where(l => l.StartsWith("RPC Proc_HSPR_CostItemOpt_CorpInsert ")).Select(Pair).ToArray();
            // Two communities times two costs give four calls, ordered by community first and then
            // by cost.
            Assert.Equal(new[] { "@CommID=3, @CorpCostID=100", "@CommID=3, @CorpCostID=200", "@CommID=5, @CorpCostID=100", "@CommID=5, @CorpCostID=200" }, pairs);
            Assert.Contains("RPC Proc_HSPR_CostItemOpt_DeleteMain @OptUserCode=N'admin'", sql);
            // The room id is sent as a parameter, @i0=9.
            Assert.Contains(sql, l => l.StartsWith("EXEC INSERT INTO Tb_HSPR_RoomOpt(OptUserCode, OptCode, RoomID)") && l.EndsWith("@i0=9"));
            // The community read is limited to the surviving ids, in (3,5).
            Assert.Contains(sql, l => l.StartsWith("RPC Proc_HSPR_Community_Base_Filter ") && l.EndsWith("@SQLEx=N' and IsDelete = 0  and CommID in (3,5) '"));
        }

        [Fact]
        public void CompanyStatisticWithoutCommunitiesStagesTheCostsUnderCommunityZeroForAllCommunities()
        {
            // With no CommIDs the costs are staged under community 0, and the non-numeric x in
            // CorpCostIDs is dropped.
            string[] sql = CorpRun("&CorpCostIDs=100,x");
            Assert.Equal("@CommID=0, @CorpCostID=100", Pair(Assert.Single(sql, l => l.StartsWith("RPC Proc_HSPR_CostItemOpt_CorpInsert "))));
            // The community read then has no CommID condition, so it covers every community that
            // is not deleted.
            Assert.Contains(sql, l => l.StartsWith("RPC Proc_HSPR_Community_Base_Filter ") && l.EndsWith("@SQLEx=N' and IsDelete = 0 '"));
        }
    }
}
