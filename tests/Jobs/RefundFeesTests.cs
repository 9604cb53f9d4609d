using Xunit;

namespace Libraries.Tests
{
    public class RefundFeesTests
    {
        [Fact]
        public void RefundFeesDetailListsTheRefundableFeesOfTheRequest()
        {
            string[] sql;
            string answer = Site.Call("Class=RefundFees&Command=RefundFeesDetail&CustID=501&RoomID=601&CostIDs=7,8&EditBeginDate=2021-01-01&EditEndDate=2021-06-30&BusinessType=1", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            // The filter values reach the procedure as named parameters, not as one filter string.
            string line = Assert.Single(sql, l => l.Contains("Proc_HSPR_RefundFeesDetail_Cre"));
            // CommID is not in the request; it comes from the signed-in community.
            Assert.Contains("@CommID=3", line);
            Assert.Contains("@RateCustID=501", line);
            Assert.Contains("@RateRoomID=601", line);
            Assert.Contains("@BeginDate=N'2021-01-01'", line);
            Assert.Contains("@EndDate=N'2021-06-30'", line);
            // The comma list is passed as one string, not split.
            Assert.Contains("@CostIDsID=N'7,8'", line);
            Assert.Contains("@BusinessType=1", line);
        }

        [Fact]
        public void DeleRefundFeesApplyDeletesThePrepaymentAuditOfAPrepaymentRefund()
        {
            string[] sql;
            // BusinessType 2 marks the prepayment refund; its RefundID must reach the audit
            // delete, and the base delete must not run.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_RefundFeesApplyDetail (ID, RFAID, RefundID, BusinessType) VALUES ('r6Apply', 'r6Apply', 93631, 2)"));
            Assert.Equal("true", Site.Call("Class=RefundFees&Command=DeleRefundFeesApply&ID=r6Apply", out sql));
            Assert.Contains(sql, l => l.Contains("Proc_HSPR_PrecRefundAudit_Delete") && l.Contains("93631"));
            Assert.DoesNotContain(sql, l => l.Contains("Proc_HSPR_RefundFees_Base_Delete"));
        }
    }
}
