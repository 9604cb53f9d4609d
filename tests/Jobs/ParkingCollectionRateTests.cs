/*
 * Checks that StartCorpTask on the parking collection rate report answers true and queues a
 * background job through Proc_Job_Begin. The community list is first narrowed by a query on the
 * community table, using the chosen ids, the developer, the price span Pjdj and the age span Jgsc.
 * Only the ids that query keeps are handed to the job.
 */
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
            // StartDate reaches the job as @StaticDate. The job arguments sit in a quoted string,
            // hence the doubled quotes.
            Assert.Contains("@StaticDate=''2021-01-01''", line);
            Assert.Contains("@EndMonth=''9''", line);
            Assert.Contains(sql, l => l.Contains("FROM Tb_HSPR_Community") && l.Contains("a.CommID in(3,4)") && l.Contains("b.DevelopmentSubject  = 'Dev1'"));
        }

        // the price and age spans narrow the communities the job covers
        [Fact]
        public void StartCorpTaskNarrowsTheCommunitiesByPriceAndAge()
        {
            // Two communities priced 5000 and 20000 let the span 4000-6000 keep only 9601.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_Community (CommID, CommName) VALUES (9601, 'Rk9601'), (9602, 'Rk9602');"
                + "INSERT INTO Tb_HSPR_BasicInfo (CommID, HousePrice) VALUES (9601, 5000), (9602, 20000)"));
            string[] sql;
            string query = "Class=ParkingCollectionRate&Command=StartCorpTask&CorpCostIDs=&EndMonth=9&Wyyt=&KfMain=&CommStatu=&SfType=&ServiesType=&CommIDs=9601,9602&CorpStanIDs=&StartDate=2021-01-01";
            Site.Call(query + "&Pjdj=4000-6000&Jgsc=", out sql);
            Assert.Contains("@CommIDs=''9601''", Assert.Single(sql, l => l.Contains("RPC Proc_Job_Begin")));
            Site.Call(query + "&Pjdj=&Jgsc=3-5", out sql);
            // An age span of 3-5 shows as a DATEDIFF in years from ActualProperty to today, with
            // the lower bound 3 compared as a quoted value.
            Assert.Contains(sql, l => l.Contains("FROM Tb_HSPR_Community") && l.Contains("DATEDIFF(year,ActualProperty,getdate())  >= '3'"));
        }
    }
}
