/*
 * Checks that HouseKeeperList pages the keeper evaluation view through Proc_System_TurnPage,
 * grouped per keeper within the signed-in community. It also checks that AddRoom writes the
 * keeper's user code only on the rooms that it lists.
 */
using Xunit;

namespace Libraries.Tests
{
    public class HouseKeeperTests
    {
        [Fact]
        public void HouseKeeperListPagesTheKeepersEvaluationsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=HouseKeeper&Command=HouseKeeperList&KeeperName=Li&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_Tb_HSPR_KeeperEvaluation tk"));
            Assert.Contains("RPC Proc_System_TurnPage", line);
            Assert.Contains("KeeperName like ''%Li%''", line);
            // The community condition comes from the sign-in and sits just before GROUP BY
            // KeeperCode.
            Assert.Contains("AND CommId =3 GROUP BY KeeperCode", line);
        }

        // a room is matched by its whole id in the list: room 9241 stays out of a list that names 92411
        [Fact]
        public void AddRoomSetsTheKeeperOnlyOnTheListedRooms()
        {
            // Both rooms start with an empty UserCode, and 9241 is a prefix of 92411.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_Room (RoomID, UserCode) VALUES (9241, ''); INSERT INTO Tb_HSPR_Room (RoomID, UserCode) VALUES (92411, '')"));
            Assert.Equal("true|设置成功!", Site.Call("Class=HouseKeeper&Command=AddRoom&RoomIDs=92411&UserCode=k9241"));
            string other = null, listed = null;
            // Reads each room's UserCode back inside Site.Sql, the same way the seed rows were
            // written.
            Site.Sql(() => { other = Site.Db().GetSingle("SELECT UserCode FROM Tb_HSPR_Room WHERE RoomID=9241").ToString(); listed = Site.Db().GetSingle("SELECT UserCode FROM Tb_HSPR_Room WHERE RoomID=92411").ToString(); });
            Assert.Equal("", other);
            Assert.Equal("k9241", listed);
        }
    }
}
