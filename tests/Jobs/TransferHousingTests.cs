/*
 * Covers the housing-project list and inspection records. The project list passes page and rows
 * straight through as @PageIndex and @PageSize, so page 2 of size 5 reaches the procedure
 * unchanged, along with CommID 3 and a substring match on HS_Projects. An inspection added with
 * OpType add is then read back by its RoomID, with its fields in the JSON rows.
 */
using Xunit;

namespace Libraries.Tests
{
    public class TransferHousingTests
    {
        [Fact]
        public void HousingProjectListPagesTheCommunityProjectsByName()
        {
            string[] sql;
            string answer = Site.Call("Class=TransferHousing&Command=getHousingProjBrowse&HS_Projects=Tower&page=2&rows=5", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string call = Assert.Single(sql, l => l.StartsWith("RPC Proc_HSPR_HousingProj_CutPage "));
            Assert.Contains("and CommID = 3 And HS_Projects like ''%Tower%''", call);
            Assert.Contains("@PageIndex=2, @PageSize=5", call);
        }

        [Fact]
        public void SavedInspectionIsListedForItsRoom()
        {
            Assert.Equal("true", Site.Call("Class=TransferHousing&Command=SaveHousingInspBrowse&OpType=add&RoomID=92321&CustID=92322&CustName=H23cInsp&RectificationState=Done"));
            string answer = Site.Call("Class=TransferHousing&Command=getHousingInspBrowse&RoomID=92321&page=1&rows=10");
            Assert.Contains("\"CustName\":\"H23cInsp\"", answer);
            Assert.Contains("\"RectificationState\":\"Done\"", answer);
        }
    }
}
