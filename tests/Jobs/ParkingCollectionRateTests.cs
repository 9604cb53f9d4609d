using Xunit;

namespace Libraries.Tests
{
    public class ParkingCollectionRateTests
    {
        [Fact]
        public void StartCorpTaskQueuesTheReportForTheChosenCommunities()
        {
            string[] sql;
            string answer = Site.Call("Class=ParkingCollectionRate&Command=StartCorpTask&CorpCostIDs=&EndMonth=9&Wyyt=&KfMain=Dev1&CommStatu=&SfType=&ServiesType=&Pjdj=&Jgsc=&CommIDs=3,4&CorpStanIDs=&StartDate=2021-01-01", out sql);
            Assert.Equal("true", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_Job_Begin"));
            Assert.Contains("Proc_HSPR_ParkingCollectionRate_Brataren_ForJob", line);
            // StartDate is passed on as @StaticDate.
            Assert.Contains("@StaticDate=''2021-01-01''", line);
            Assert.Contains("@EndMonth=''9''", line);
            // Communities are chosen by a separate query: CommIDs become an in list and KfMain
            // filters DevelopmentSubject.
            Assert.Contains(sql, l => l.Contains("FROM Tb_HSPR_Community") && l.Contains("a.CommID in(3,4)") && l.Contains("b.DevelopmentSubject  = 'Dev1'"));
        }
    }
}
