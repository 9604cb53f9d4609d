using Xunit;

namespace Libraries.Tests
{
    public class FeesTests
    {
        [Fact]
        public void FeesSearchPagesTheUnpaidFeesOfTheCustomer()
        {
            string[] sql;
            string answer = Site.Call("Class=Fees&Command=feessearch&CustID=3000123&CostID=7&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_Fees_SearchFilter"));
            Assert.Contains("CommID = 3", line);
            Assert.Contains("And CustID = 3000123", line);
            Assert.Contains("And CostID = 7", line);
            Assert.Contains("And IsCharge = 0", line);
        }

        [Fact]
        public void BatchCreFeesRunsPastTheStandardsColumns()
        {
            Assert.Equal("true", Site.Call("Class=CostStanSetting&Command=addone&StanID=25025&CustID=25025&RoomID=25025&ChargeCycle=1"));
            string[] sql;
            Assert.StartsWith("true|", Site.Call("Class=Fees&Command=batchcrefees&CreYear1=2030&CreMonth1=1", out sql));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }
    }
}
