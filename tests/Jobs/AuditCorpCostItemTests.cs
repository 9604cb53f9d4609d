/*
 * Checks List and Save for cost-item audits. List filters the audit view using the request, and an
 * edit Save hands the request's columns to the update procedure.
 */
using Xunit;

namespace Libraries.Tests
{
    public class AuditCorpCostItemTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=AuditCorpCostItem&Command=List&RoleName=Cashier&AuditType=2&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_AuditCorpCostItem_Filter WHERE"));
            Assert.Contains("And RoleName like ''%Cashier%''", line);
            // AuditType is compared as quoted text, ''2'', not as a number.
            Assert.Contains("and AuditType=''2''", line);
        }

        [Fact]
        public void SaveSendsTheRequestColumnsToTheUpdate()
        {
            string[] sql;
            // RoleName is absent from the request, so the procedure gets NULL for it. Numeric
            // fields go in unquoted and RoleCode as text, and a successful save answers true.
            string answer = Site.Call("Class=AuditCorpCostItem&Command=Save&OpType=edit&AuditID=7&AuditType=2&CorpCostID=15&OrderId=1&RoleCode=R01", out sql);
            Assert.Equal("true", answer);
            Assert.Contains("RPC Proc_HSPR_AuditCorpCostItem_Base_Update @AuditID=7, @AuditType=2, @CorpCostID=15, @OrderId=1, @RoleCode=N'R01', @RoleName=NULL", sql);
        }
    }
}
