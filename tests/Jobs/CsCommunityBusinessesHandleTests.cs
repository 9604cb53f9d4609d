/*
 * Checks the community business screens: the browse query for the signed-in community, an add then
 * an edit of one business, the choice page, and the list of other communities' orders.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CsCommunityBusinessesHandleTests
    {
        [Fact]
        public void GetCommunityBusinessesBrowsePagesTheCommunitysBusinessesByName()
        {
            string[] sql;
            string answer = Site.Call("Class=CsCommunityBusinessesHandle&Command=GetCommunityBusinessesBrowse&BussName=Cafe&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            // CommID 3 does not come from the request but from the default sign-in.
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_HSPR_CommunityBuss_CutPage"));
            Assert.Contains("and CommID = 3", line);
            Assert.Contains("AND BussName like ''%Cafe%''", line);
        }

        [Fact]
        public void EditRenamesTheSavedBusiness()
        {
            Assert.Equal("true", Site.Call("Class=CsCommunityBusinessesHandle&Command=SaveCommunityBusinessesBrowse&OpType=add&Id=RkBuss1&BussName=RkShopA"));
            // The same Id is saved twice, first with add and then with edit, so a browse by the
            // shared prefix RkShop finds one row carrying the second name.
            Assert.Equal("true", Site.Call("Class=CsCommunityBusinessesHandle&Command=SaveCommunityBusinessesBrowse&OpType=edit&Id=RkBuss1&BussName=RkShopB"));
            string list = Site.Call("Class=CsCommunityBusinessesHandle&Command=GetCommunityBusinessesBrowse&BussName=RkShop&page=1&rows=10");
            Assert.StartsWith("{\"total\":1,", list);
            Assert.Contains("\"BussName\":\"RkShopB\"", list);
        }

        [Fact]
        public void ChocieCommunityBussAnswersAPageWithoutTheHiddenColumns()
        {
            string[] sql;
            string answer = Site.Call("Class=CsCommunityBusinessesHandle&Command=ChocieCommunityBuss&BussName=h25&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            // The name filter reaches the paging procedure, and no line is marked NOT RUN.
            Assert.Contains(sql, l => l.Contains("Proc_HSPR_NTW_Buss_CutPage") && l.Contains("BussName like ''%h25%''"));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }

        // a community with no businesses of its own excludes none from the other communities' orders
        [Fact]
        public void BrowseOtherListsOtherOrdersWhenTheCommunityHasNoBusinesses()
        {
            // The order belongs to community 9504 with BussId 17, and signed in as 9503, which
            // owns no businesses, the list must still show that order.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_NTW_Order (BussId, BussName, CommID, ProcessingStatus) VALUES (17, 'Rk9504Shop', 9504, '已确认')"));
            string answer = Site.Call("Class=CsCommunityBusinessesHandle&Command=GetCommunityBusinessesBrowseOther&BussName=Rk9504Shop&page=1&rows=10", Site.SignIn.Replace("LoginCommID=3", "LoginCommID=9503"));
            Assert.StartsWith("{\"total\":1,", answer);
        }
    }
}
