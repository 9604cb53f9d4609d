using Xunit;

namespace Libraries.Tests
{
    public class BankAgentSetTests
    {
        [Fact]
        public void InsertedKFTSettingIsFoundByItsMerchant()
        {
            // An empty IID makes this call an insert, so the browse must then find exactly that
            // one setting by its MerchantID.
            Assert.Equal("true", Site.Call("Class=BankAgentSet&Command=BankKFTAgentSetInsert&IID=&MerchantID=H23aMerchant&CommID=3"));
            Assert.Contains("\"total\":1", Site.Call("Class=BankAgentSet&Command=BankKFTAgentSetBrowse&MerchantID=H23aMerchant&page=1&rows=10"));
        }

        // the bank refuses the refund (its stand-in refuses unless told): no refund record is written for the fee
        [Fact]
        public void RefundTheBankRefusesWritesNoRefund()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Payment_Comm (CommID, MerNo, SubMerNo, [Key]) VALUES (9352, 'M1', 'S1', 'K1')"));
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_FeesDetail (FeesID, RecdID, CommID, CostID, CustID, RoomID) VALUES (93521, 1, 9352, 2, 3, 4)"));
            // Memo carries the FeesID 93521 seeded above; the bank's refusal is answered as -1 and
            // must leave Tb_HSPR_RefundFees without a row for that fee.
            Assert.Equal("-1", Site.Call("Class=BankAgentSet&Command=RefundWeiXinOrderJiaoTong&MerOrderNo=O9352&CommID=9352&RoomID=4&Memo=93521&PaySuccess=10"));
            object refunds = null;
            Site.Sql(() => refunds = Site.Db().GetSingle("SELECT count(*) FROM Tb_HSPR_RefundFees WHERE FeesID=93521"));
            Assert.Equal("0", refunds.ToString());
        }
    }
}
