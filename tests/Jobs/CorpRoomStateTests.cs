/*
 * Checks that the room state list skips soft-deleted rows and matches the state name with a LIKE.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CorpRoomStateTests
    {
        [Fact]
        public void ListPagesTheLiveRoomStatesByName()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpRoomState&Command=List&StateName=Vacant&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_HSPR_RoomState WHERE"));
            // Rows with a null IsDelete count as not deleted.
            Assert.Contains("isnull(IsDelete,0) = 0", line);
            Assert.Contains("[StateName] LIKE ''%Vacant%''", line);
        }
    }
}
