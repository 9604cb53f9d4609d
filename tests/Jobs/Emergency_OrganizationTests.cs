/*
 * Saves one organization role under set RkSet1 in community 97, then expects GetTreeList for that
 * community to report level count 0 and one row, and to name the set.
 */
using Xunit;

namespace Libraries.Tests
{
    public class Emergency_OrganizationTests
    {
        [Fact]
        public void GetTreeListShowsTheSavedOrganizationsSet()
        {
            Assert.Contains("\"result\":true", Site.Call("Class=Emergency_Organization&Command=Save&OpType=Add&CommID=97&SetID=RkSet1&RoleName=Lead"));
            string tree = Site.Call("Class=Emergency_Organization&Command=GetTreeList&CommID=97");
            Assert.StartsWith("{\"LevelCount\":\"0\",\"RowsCount\":\"1\",", tree);
            Assert.Contains("RkSet1", tree);
        }
    }
}
