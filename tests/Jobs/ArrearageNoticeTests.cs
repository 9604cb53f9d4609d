/*
 * Checks two ArrearageNotice commands: each must answer with a "true|" prefix and pass the
 * customer condition built from the request to the customer filter procedure.
 */
using Xunit;

namespace Libraries.Tests
{
    public class ArrearageNoticeTests
    {
        [Fact]
        public void ArrearagetOneWithoutRoomTakesTheCustomerInAShortCommunityNumber()
        {
            string[] sql;
            string answer = Site.Call("Class=ArrearageNotice&Command=ArrearagetOne&CustID=5", out sql);
            Assert.StartsWith("true|", answer);
            Assert.Contains(sql, l => l.StartsWith("RPC Proc_HSPR_Customer_Base_Filter") && l.Contains("and CustID = 5"));
        }

        [Fact]
        public void ArrearageCustAllGathersOnlyTheCustomersOfTheExtraCondition()
        {
            string[] sql;
            // The extra condition is URL-escaped, and the expected text shows it joined inside a
            // 1<0 group, so only the customers it names are gathered.
            string answer = Site.Call("Class=ArrearageNotice&Command=ArrearageCustAll&tmpSQL1=" + System.Uri.EscapeDataString(" or CustID = 5"), out sql);
            Assert.StartsWith("true|", answer);
            Assert.Contains(sql, l => l.StartsWith("RPC Proc_HSPR_Customer_Base_Filter") && l.Contains("and (1<0  or CustID = 5)"));
        }
    }
}
