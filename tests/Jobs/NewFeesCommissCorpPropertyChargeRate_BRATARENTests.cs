using Xunit;

namespace Libraries.Tests
{
    public class NewFeesCommissCorpPropertyChargeRate_BRATARENTests
    {
        [Fact]
        public void LoadCorpDataClosesTheJobAndPagesTheReportTable()
        {
            string[] sql;
            string answer = Site.Call("Class=NewFeesCommissCorpPropertyChargeRate_BRATAREN&Command=LoadCorpData&hiIsSQLData=0&ViewType=Organ&EndMonth=6&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("Tb_HSPR_FeesCommissCorpPropertyChargeRate_New_BRATAREN"));
            Assert.Contains("ViewType = ''Organ''", line);
            Assert.Contains("StatMonth <= 6 ", line);
            Assert.Contains("UserCode=''admin''", line);
            Assert.Contains(sql, l => l.StartsWith("RPC Proc_HSPR_FeesCommissCorpPropertyChargeRate_New_Brataren_End @UserCode=N'admin'"));
        }
    }
}
