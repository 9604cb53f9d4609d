/*
 * Prices an order through the trial-price command and checks both the computed amounts and the
 * hand-fee query it issues.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CalTests
    {
        [Fact]
        public void CalFeesPricesTheOrderAndAddsItsHandFees()
        {
            // The program reaches Cal.CalFees through CSManagement's GetOrderAmount (试算总价款).
            string[] sql;
            string answer = Site.Call("Class=CSManagement&Command=GetOrderAmount&OrderCode=ORD-7&StanAmount=12.5&OrderCount=3&StanFormulaName=按数量*单价计算", out sql);
            // 12.5 × 3 = 37.5 under the quantity-times-price formula; the total shows two
            // decimals, 37.50, so the hand fees add nothing in this run.
            Assert.Contains("\"OrderAmount\":\"37.5\"", answer);
            Assert.Contains("\"TotalAmount\":\"37.50\"", answer);
            // Exactly one hand-fee procedure call; the order code sits in doubled quotes inside
            // it.
            string line = Assert.Single(sql, l => l.Contains("Proc_HSPR_HandFees_Base_CutPage"));
            Assert.Contains("OrderCode=''ORD-7''", line);
        }
    }
}
