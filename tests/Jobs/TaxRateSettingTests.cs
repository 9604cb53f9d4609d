/*
 * List takes CorpCostID as a comma list placed unquoted in an IN clause, and AuditStatus as an
 * exact quoted match. The single query on the tax-rate view must carry both, and the answer is an
 * empty page.
 */
using Xunit;

namespace Libraries.Tests
{
    public class TaxRateSettingTests
    {
        [Fact]
        public void ListPagesTheTaxRatesWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=TaxRateSetting&Command=List&CorpCostID=8,9&AuditStatus=已审核&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_HSPR_TaxRateSetting_Filter"));
            Assert.Contains("CorpCostID in(8,9)", line);
            Assert.Contains("AuditStatus =''已审核''", line);
        }
    }
}
