/*
 * Tests refund handling. The detail list passes the request's customer, room, cost ids, date range
 * and business type to one procedure for community 3. Deleting the application of a prepayment
 * refund removes its prepayment audit instead of an ordinary refund. Adding an application from a
 * JSON row stores a prepayment audit, with the prepayment id taken from RecdID.
 */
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
            // The request's CustID and RoomID arrive as @RateCustID and @RateRoomID. CostIDs stays
            // one comma string, 7,8, and the dates go as text.
            string line = Assert.Single(sql, l => l.Contains("Proc_HSPR_RefundFeesDetail_Cre"));
            Assert.Contains("@CommID=3", line);
            Assert.Contains("@RateCustID=501", line);
            Assert.Contains("@RateRoomID=601", line);
            Assert.Contains("@BeginDate=N'2021-01-01'", line);
            Assert.Contains("@EndDate=N'2021-06-30'", line);
            Assert.Contains("@CostIDsID=N'7,8'", line);
            Assert.Contains("@BusinessType=1", line);
        }

        [Fact]
        public void DeleRefundFeesApplyDeletesThePrepaymentAuditOfAPrepaymentRefund()
        {
            string[] sql;
            // BusinessType 2 marks this detail as a prepayment refund. Its RefundID, 93631, is
            // what the audit delete must receive.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_RefundFeesApplyDetail (ID, RFAID, RefundID, BusinessType) VALUES ('r6Apply', 'r6Apply', 93631, 2)"));
            Assert.Equal("true", Site.Call("Class=RefundFees&Command=DeleRefundFeesApply&ID=r6Apply", out sql));
            Assert.Contains(sql, l => l.Contains("Proc_HSPR_PrecRefundAudit_Delete") && l.Contains("93631"));
            Assert.DoesNotContain(sql, l => l.Contains("Proc_HSPR_RefundFees_Base_Delete"));
        }

        // a prepayment refund row (type 2) carries its prepayment id in RecdID: the audit record keeps that id
        [Fact]
        public void AddRefundFeesApplyStoresThePrepaymentIdCarriedInRecdID()
        {
            string[] sql;
            string row = "[{\"ID\":\"r28Apply\",\"ReceID\":\"0\",\"PrecID\":\"0\",\"RecdID\":\"93641\",\"BusinessType\":\"2\",\"CanRefundAllAmount\":\"20\",\"ChargeAmount\":\"20\",\"isCanRefundAmount\":\"20\","
                + "\"LateFeeAmount\":\"0\",\"CostType\":\"1\",\"CanRefundLateFeeAmount\":\"0\",\"CostID\":\"7\",\"CustID\":\"501\",\"RoomID\":\"601\",\"FeesID\":\"93642\"}]";
            Assert.StartsWith("true|", Site.Call("Class=RefundFees&Command=AddRefundFeesApply&ID=r28Apply&AllData=" + System.Uri.EscapeDataString(row), out sql));
            object precID = null;
            Site.Sql(() => precID = Site.Db().GetSingle("SELECT PrecID FROM Tb_HSPR_PrecRefundAudit WHERE FeesID=93642"));
            // PrecID in the sent row is 0, so the stored 93641 can only have come from RecdID.
            Assert.Equal("93641", precID.ToString());
        }
    }
}
