/*
 * Checks that getRoomList, given one community and a room sign, pages
 * view_HSPR_EstateCognizance_RoomFilter with an exact CommID match and a LIKE on the sign. The
 * community arrives as CommIds but is matched as CommID.
 */
using Xunit;

namespace Libraries.Tests
{
    public class EstateCognizanceTests
    {
        [Fact]
        public void GetRoomListPagesTheRoomsByCommunityAndSign()
        {
            string[] sql;
            string answer = Site.Call("Class=EstateCognizance&Command=getRoomList&CommIds=5&RoomSign=A-101&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_EstateCognizance_RoomFilter WHERE"));
            Assert.Contains("And CommID = ''5''", line);
            Assert.Contains("And RoomSign like ''%A-101%''", line);
        }
    }
}
