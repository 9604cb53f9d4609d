using System.Linq;
using Xunit;

namespace Libraries.Tests
{
    public class OrderTests
    {
        [Fact]
        public void CancelOrderDeletesAnOrderThatHasNoFees()
        {
            // The program calls Order through CSManagement (SaveOrder, CancelOrder).
            string[] sql;
            Assert.Equal("true", Site.Call("Class=CSManagement&Command=CancelOrder&OrderCode=ORD-9", out sql));
            Assert.Contains("@SQLEx=N' AND OrderCode=''ORD-9'''", Assert.Single(sql, l => l.StartsWith("RPC Proc_HSPR_Fees_Base_Filter ")));
            Assert.Equal("RPC Proc_Management_OrderDelete @OrderCode=N'ORD-9'", sql.Last());
        }
    }
}
