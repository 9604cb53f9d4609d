/*
 * Covers payment notice generation. Each command gathers fees from Tb_HSPR_Fees for the rooms or
 * customers the request picks, then answers true followed by a message. PaymentRoomAll also clears
 * the user's earlier report rows through a delete procedure, filtered on UserCode admin.
 */
using Xunit;

namespace Libraries.Tests
{
    public class PaymentNoticeTests
    {
        [Fact]
        public void PaymentRoomAllGathersTheRoomsOfTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=PaymentNotice&Command=PaymentRoomAll&ChargeTypeID=5&RoomState=2", out sql);
            Assert.Equal("true|生成成功", answer);
            string line = Assert.Single(sql, l => l.Contains("from Tb_HSPR_Fees with(nolock)"));
            Assert.Contains("view_HSPR_Room_AllFilter", line);
            Assert.Contains("ChargeTypeID = 5", line);
            Assert.Contains("RoomState = 2", line);
            Assert.Contains(sql, l => l.StartsWith("RPC Proc_Report_Payment_Base_DeleteMain") && l.Contains("UserCode = ''admin''"));
        }

        [Fact]
        public void PaymentCustAllGathersOnlyTheCustomersOfTheExtraCondition()
        {
            string[] sql;
            string answer = Site.Call("Class=PaymentNotice&Command=PaymentCustAll&tmpSQL1=" + System.Uri.EscapeDataString(" or CustID = 93731"), out sql);
            Assert.Equal("true|生成成功", answer);
            string line = Assert.Single(sql, l => l.Contains("from Tb_HSPR_Fees with(nolock)"));
            // tmpSQL1 is appended after a false 1<0 seed, so only rows matching the extra
            // condition are gathered. An empty tmpSQL1 would gather none.
            Assert.Contains("and (1<0  or CustID = 93731)", line);
        }

        [Fact]
        public void PaymentOneWithoutRoomTakesTheCustomerInAShortCommunityNumber()
        {
            string[] sql;
            string answer = Site.Call("Class=PaymentNotice&Command=PaymentOne&CustID=5", out sql);
            Assert.StartsWith("true|", answer);
            // Without a RoomID, the customer is found through the customer filter procedure by
            // CustID alone.
            Assert.Contains(sql, l => l.StartsWith("RPC Proc_HSPR_Customer_Base_Filter") && l.Contains("and CustID = 5"));
        }
    }
}
