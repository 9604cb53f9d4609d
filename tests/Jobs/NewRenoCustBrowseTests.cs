/*
 * Checks that NewRenoCustBrowse's SearchList pages view_HSPR_RenoCust_Filter, turning txtUserName
 * into a contains-match on CustName and txtRoomSign into one on RoomSign, and answers an empty
 * page when nothing matches.
 */
using Xunit;

namespace Libraries.Tests
{
    public class NewRenoCustBrowseTests
    {
        [Fact]
        public void SearchListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=NewRenoCustBrowse&Command=SearchList&txtUserName=Li&txtRoomSign=A-101&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_RenoCust_Filter"));
            Assert.Contains("CustName like ''%Li%''", line);
            Assert.Contains("RoomSign like ''%A-101%''", line);
        }
    }
}
