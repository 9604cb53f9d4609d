/*
 * Exercises the bank agent settings: a KFT setting inserted for a merchant is browsed back, and
 * the WeiXin refund command runs against seeded payment-community and fee rows to show which
 * refund records it writes. The refund tests set BOCOMSDK.BOCOM.CancelOrderAnswer, a static flag
 * whose value outlasts the test, so it is set back in a finally block.
 */
using Xunit;

namespace Libraries.Tests
{
    public class BankAgentSetTests
    {
        [Fact]
        public void InsertedKFTSettingIsFoundByItsMerchant()
        {
            // IID is empty, so the insert creates a new row, and the browse must then find exactly
            // one setting for this merchant name.
            Assert.Equal("true", Site.Call("Class=BankAgentSet&Command=BankKFTAgentSetInsert&IID=&MerchantID=H23aMerchant&CommID=3"));
            Assert.Contains("\"total\":1", Site.Call("Class=BankAgentSet&Command=BankKFTAgentSetBrowse&MerchantID=H23aMerchant&page=1&rows=10"));
        }

        // the bank refuses the refund (its stand-in refuses unless told): no refund record is written for the fee
        [Fact]
        public void RefundTheBankRefusesWritesNoRefund()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Payment_Comm (CommID, MerNo, SubMerNo, [Key]) VALUES (9352, 'M1', 'S1', 'K1')"));
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_FeesDetail (FeesID, RecdID, CommID, CostID, CustID, RoomID) VALUES (93521, 1, 9352, 2, 3, 4)"));
            // Memo carries the order's fee ids, and with the bank refusing, the command answers -1
            // and no refund row exists for fee 93521.
            Assert.Equal("-1", Site.Call("Class=BankAgentSet&Command=RefundWeiXinOrderJiaoTong&MerOrderNo=O9352&CommID=9352&RoomID=4&Memo=93521&PaySuccess=10"));
            object refunds = null;
            Site.Sql(() => refunds = Site.Db().GetSingle("SELECT count(*) FROM Tb_HSPR_RefundFees WHERE FeesID=93521"));
            Assert.Equal("0", refunds.ToString());
        }

        // the bank takes back an order of two fees, then one of a single fee: each refund record holds what was paid for its own fee
        [Fact]
        public void RefundOfAFeeOrderRecordsEachFeesPaidAmount()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Payment_Comm (CommID, MerNo, SubMerNo, [Key]) VALUES (9362, 'M1', 'S1', 'K1')"));
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_FeesDetail (FeesID, RecdID, CommID, CostID, CustID, RoomID, ChargeAmount) VALUES (93621, 1, 9362, 2, 3, 4, 30)"));
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_FeesDetail (FeesID, RecdID, CommID, CostID, CustID, RoomID, ChargeAmount) VALUES (93622, 1, 9362, 2, 3, 4, 45)"));
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_FeesDetail (FeesID, RecdID, CommID, CostID, CustID, RoomID, ChargeAmount) VALUES (93623, 1, 9362, 2, 3, 4, 12)"));
            // Setting the flag makes the bank accept the cancel, and the finally block restores it
            // so the refusal case still holds for other tests.
            BOCOMSDK.BOCOM.CancelOrderAnswer = true;
            try
            {
                // Memo lists two fee ids joined by a comma, and each gets its own refund row with
                // that fee's ChargeAmount, 30 and 45, while the second order's single fee gets 12.
                Assert.Equal("0", Site.Call("Class=BankAgentSet&Command=RefundWeiXinOrderJiaoTong&MerOrderNo=O9362&CommID=9362&RoomID=4&Memo=93621,93622&PaySuccess=1"));
                Assert.Equal("0", Site.Call("Class=BankAgentSet&Command=RefundWeiXinOrderJiaoTong&MerOrderNo=O9363&CommID=9362&RoomID=4&Memo=93623&PaySuccess=1"));
            }
            finally
            {
                BOCOMSDK.BOCOM.CancelOrderAnswer = false;
            }
            object first = null, second = null, single = null;
            Site.Sql(() => first = Site.Db().GetSingle("SELECT CanRefundAmount FROM Tb_HSPR_RefundFees WHERE FeesID=93621"));
            Site.Sql(() => second = Site.Db().GetSingle("SELECT CanRefundAmount FROM Tb_HSPR_RefundFees WHERE FeesID=93622"));
            Site.Sql(() => single = Site.Db().GetSingle("SELECT CanRefundAmount FROM Tb_HSPR_RefundFees WHERE FeesID=93623"));
            Assert.Equal(30m, decimal.Parse(first.ToString()));
            Assert.Equal(45m, decimal.Parse(second.ToString()));
            Assert.Equal(12m, decimal.Parse(single.ToString()));
        }
    }
}
