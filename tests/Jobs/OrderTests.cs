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

        // the order's fee carries its OrderCode: an edit adds no second fee, and the cancel finds the fee and deletes it
        [Fact]
        public void CancelOrderDeletesTheOneFeeOfTheSavedAndEditedOrder()
        {
            const string save = "Class=CSManagement&Command=SaveOrder&OrderNum=7&OrderCommID=9107&RoomID=1&StartDate=&EndDate=&TotalAmount=10&CorpStanID=&CorpCostID=&OrderCode=ORD-FEE-1&OpType=";
            string[] sql;
            Assert.Equal("true", Site.Call(save + "insert"));
            Assert.Equal("true", Site.Call(save + "update", out sql));
            Assert.DoesNotContain(sql, l => l.StartsWith("RPC Proc_HSPR_Fees_Base_Insert "));
            Assert.Equal("true", Site.Call("Class=CSManagement&Command=CancelOrder&OrderCode=ORD-FEE-1", out sql));
            Assert.Contains(sql, l => l.StartsWith("RPC Proc_HSPR_Fees_DeleteReasons "));
        }
    }
}
