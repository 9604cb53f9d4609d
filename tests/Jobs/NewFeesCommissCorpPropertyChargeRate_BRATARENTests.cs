/*
 * Drives three commands of NewFeesCommissCorpPropertyChargeRate_BRATAREN through Site.Call and
 * checks both the JSON page each one answers and the SQL it issues. LoadCorpData and
 * LoadCorpDataDetail run with the default sign-in, whose user code is admin. LoadDataDetail signs
 * in as rd2 and first inserts one detail row for that user, so its page has a row to count.
 */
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
            // The report filter travels as a quoted string inside the statement, so its own quotes
            // show doubled.
            string line = Assert.Single(sql, l => l.Contains("Tb_HSPR_FeesCommissCorpPropertyChargeRate_New_BRATAREN"));
            Assert.Contains("ViewType = ''Organ''", line);
            Assert.Contains("StatMonth <= 6 ", line);
            Assert.Contains("UserCode=''admin''", line);
            // Besides the paging query, the call also has to end the job with a procedure call
            // keyed on the signed-in user.
            Assert.Contains(sql, l => l.StartsWith("RPC Proc_HSPR_FeesCommissCorpPropertyChargeRate_New_Brataren_End @UserCode=N'admin'"));
        }

        [Fact]
        public void LoadDataDetailPagesTheDetailRowsTheInitWrote()
        {
            string signIn = Site.SignIn.Replace("LoginUserCode=admin", "LoginUserCode=rd2");
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_FeesCommissCorpPropertyChargeRateDetail_New_BRATAREN (UserCode, DealAmount, FeesDueDate) VALUES ('rd2', 7.25, '2024-01-31')"));
            string answer = Site.Call("Class=NewFeesCommissCorpPropertyChargeRate_BRATAREN&Command=LoadDataDetail&IID=1&DataType=1&IsActualSub=0&CorpCostIDs=5&hiIsSQLData=0&page=1&rows=10", signIn);
            Assert.StartsWith("{\"total\":1,", answer);
            Assert.Contains("7.25", answer);
        }

        [Fact]
        public void LoadCorpDataDetailPagesTheSignedInUsersRows()
        {
            string[] sql;
            Site.Call("Class=NewFeesCommissCorpPropertyChargeRate_BRATAREN&Command=LoadCorpDataDetail&UserCode=other&OrganCode=01&Year=2024&Month=3&page=1&rows=10", out sql);
            // UserCode=other in the request is ignored: the filter holds admin, the signed-in
            // user, and OrganCode 01 becomes a prefix match.
            Assert.Contains("UserCode=''admin'' and OrganCode like ''01%''", Assert.Single(sql, l => l.Contains("View_HSPR_FeesCommissCorpChargeRateDetail_BRATAREN_Filter")));
        }
    }
}
