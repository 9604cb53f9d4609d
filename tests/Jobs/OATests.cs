/*
 * Checks that OA's ReimbursementSearch pages with List_1_CurrPage and List_1_PageSize rather than
 * page and rows, and answers a two-part data set that carries a total size. It also checks that it
 * filters view_OAPublicWork_ReimbursementDetail_Filter by start date, department name and a fixed
 * completion state.
 */
using Xunit;

namespace Libraries.Tests
{
    public class OATests
    {
        [Fact]
        public void ReimbursementSearchPagesFinishedReimbursementsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=OA&Command=ReimbursementSearch&StartDate=2021-01-01&EndDate=&OrganName=Fin&List_1_CurrPage=1&List_1_PageSize=10", out sql);
            Assert.Equal("{\"RetDataSet\":[],\"RetDataSet1\":[{\"TotalSize\":0}]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_OAPublicWork_ReimbursementDetail_Filter"));
            Assert.Contains("WorkStartDate>= ''2021-01-01''", line);
            // OrganName is matched against DepName.
            Assert.Contains("DepName LIKE  ''%Fin%''", line);
            Assert.Contains("CompleteName=''已完结''", line);
        }
    }
}
