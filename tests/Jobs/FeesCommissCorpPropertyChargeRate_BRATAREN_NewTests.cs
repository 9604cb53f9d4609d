/*
 * Checks the newer charge-rate report. StartCorpTask stores its parameters as plain insert rows
 * and reads the communities with an in(...) property-form filter. It then starts the report
 * through one Proc_Job_Begin call instead of a task row. LoadDataDetail is checked against a
 * detail row that is written straight into the table for a separate user.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FeesCommissCorpPropertyChargeRate_BRATAREN_NewTests
    {
        [Fact]
        public void StartCorpTaskKeepsTheParametersAndQueuesTheReport()
        {
            string[] sql;
            string answer = Site.Call("Class=FeesCommissCorpPropertyChargeRate_BRATAREN_New&Command=StartCorpTask&CommIDs=3,4&CorpCostIDs=5&CorpStanIDs=8&StartDate=2024-01&EndMonth=6&ResultType=1&BuildType=2&SelResult=0&hCommID=&Wyyt=Home&PropertyType=&KfMain=&CommStatu=&SfType=&ServiesType=&Pjdj=&Jgsc=", out sql);
            Assert.Equal("true", answer);
            // The parameter row ends with a values list of user, key and value instead of the
            // named procedure arguments that the older class uses.
            Assert.Contains(sql, l => l.Contains("insert into Tb_Sys_LineUpParameter") && l.EndsWith("'admin','StartDate','2024-01')"));
            Assert.Contains(sql, l => l.Contains("Tb_HSPR_BasicInfo") && l.Contains("a.CommID in(3,4) and b.PropertyForm  in('Home')"));
            string job = Assert.Single(sql, l => l.StartsWith("RPC Proc_Job_Begin"));
            Assert.Contains("exec Proc_HSPR_FeesCommissCorpPropertyChargeRate_BRATAREN_New", job);
            // Values in the queued command are wrapped in doubled single quotes, because the
            // command itself is a string argument.
            Assert.Contains("@CorpCostIDs=''5'',@CorpStanIDs=''8'',@StaticDate=''2024-01''", job);
        }

        [Fact]
        public void LoadDataDetailPagesTheDetailRowsTheInitWrote()
        {
            // Signing in as rd1 limits the page to that user's detail rows, and the row inserted
            // below carries that user code.
            string signIn = Site.SignIn.Replace("LoginUserCode=admin", "LoginUserCode=rd1");
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_FeesCommissCorpPropertyChargeRateDetail_New_BRATAREN (UserCode, DealAmount, FeesDueDate) VALUES ('rd1', 12.5, '2024-01-31')"));
            // The answer must count the one inserted row and include its amount of 12.5.
            string answer = Site.Call("Class=FeesCommissCorpPropertyChargeRate_BRATAREN_New&Command=LoadDataDetail&IID=1&DataType=1&IsActualSub=0&CorpCostIDs=5&hiIsSQLData=0&page=1&rows=10", signIn);
            Assert.StartsWith("{\"total\":1,", answer);
            Assert.Contains("12.5", answer);
        }
    }
}
