/*
 * Checks StartCorpTask through its captured SQL. It reads the chosen communities from
 * Tb_HSPR_BasicInfo filtered by property form, stores the parameters in Tb_Sys_LineUpParameter,
 * and registers one Tb_Task row whose command runs the job procedure. LoadCorpDataDetail is
 * checked to filter by the signed-in user, whatever UserCode the request sends.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FeesCommissCorpPropertyChargeRate_BRATARENTests
    {
        [Fact]
        public void StartCorpTaskKeepsTheParametersAndRegistersTheJob()
        {
            string[] sql;
            string answer = Site.Call("Class=FeesCommissCorpPropertyChargeRate_BRATAREN&Command=StartCorpTask&CommIDs=3,4&CorpCostIDs=5&CorpStanIDs=8&StartDate=2024-01&EndMonth=6&ResultType=1&BuildType=2&SelResult=0&hCommID=&Wyyt=Home&PropertyType=&KfMain=&CommStatu=&SfType=&ServiesType=&Pjdj=&Jgsc=", out sql);
            Assert.Equal("true", answer);
            // CommIDs=3,4 reaches the community query as in(3,4), and Wyyt=Home reaches it as
            // b.PropertyForm = 'Home'.
            Assert.Contains(sql, l => l.Contains("Tb_HSPR_BasicInfo") && l.Contains("a.CommID in(3,4) and b.PropertyForm  = 'Home'"));
            Assert.Contains(sql, l => l.Contains("insert into Tb_Sys_LineUpParameter") && l.Contains("@KeyName=N'CorpStanIDs', @ValueStr=N'8'"));
            string task = Assert.Single(sql, l => l.StartsWith("EXEC INSERT INTO [Tb_Task]"));
            Assert.Contains("Proc_HSPR_FeesCommissCorpPropertyChargeRate_Brataren_ForJob", task);
            // Inside the task text each value sits between *9* markers, so CorpCostIDs=5 appears
            // as *9*5*9*.
            Assert.Contains("@CorpCostIDs=*9*5*9*,@CorpStanIDs=*9*8*9*,@StaticDate=*9*2024-01*9*", task);
        }

        [Fact]
        public void LoadCorpDataDetailPagesTheSignedInUsersRows()
        {
            string[] sql;
            Site.Call("Class=FeesCommissCorpPropertyChargeRate_BRATAREN&Command=LoadCorpDataDetail&UserCode=other&OrganCode=01&Year=2024&Month=3&page=1&rows=10", out sql);
            // The request asks for UserCode=other, yet the filter holds admin, and OrganCode=01
            // becomes a prefix match on 01%.
            Assert.Contains("UserCode=''admin'' and OrganCode like ''01%''", Assert.Single(sql, l => l.Contains("View_HSPR_FeesCommissCorpChargeRateDetail_BRATAREN_Filter")));
        }
    }
}
