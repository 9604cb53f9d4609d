/*
 * Checks that FeesPaymentSearch pages only submitted payments, with the requested account flag and
 * a pay-date range built from the two edit dates. It also checks that delete and audit run their
 * procedures for the given payment when the request names no community.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FeesPaymentTests
    {
        [Fact]
        public void FeesPaymentSearchPagesTheSubmittedPaymentsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=FeesPayment&Command=FeesPaymentSearch&EditBeginDate=2020-01-01&EditEndDate=2020-01-31&IsAccount=1&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_FeesPayment_Filter"));
            // IsRefer is not in the request, yet the submitted-only condition is added, and a null
            // flag counts as 0.
            Assert.Contains("isnull(IsRefer,0) = 1", line);
            Assert.Contains("isnull(IsAccount,0) = 1", line);
            // EditBeginDate and EditEndDate become the two ends of BETWEEN on PayDate.
            Assert.Contains("PayDate BETWEEN ''2020-01-01'' AND ''2020-01-31''", line);
        }

        // without a community in the request, delete and audit work on the signed-in community's database
        [Fact]
        public void DeleteAndAuditWithoutACommunityUseTheSignedInOne()
        {
            string[] delete, audit;
            Assert.Equal("true|删除成功", Site.Call("Class=FeesPayment&Command=FeesPaymentDelete&PayID=9251", out delete));
            Assert.Contains(delete, l => l.StartsWith("RPC Proc_HSPR_FeesPayment_Delete") && l.Contains("9251"));
            // CommID is sent empty here, while the delete call above leaves it out entirely. Both
            // calls must reach their procedure and answer with their success text.
            Assert.Equal("true|审核成功", Site.Call("Class=FeesPayment&Command=FeesPaymentAudit&PayID=9251&CommID=", out audit));
            Assert.Contains(audit, l => l.StartsWith("RPC Proc_HSPR_FeesPayment_Audit") && l.Contains("9251"));
        }
    }
}
