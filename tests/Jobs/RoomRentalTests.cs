using Xunit;

namespace Libraries.Tests
{
    public class RoomRentalTests
    {
        [Fact]
        public void LeaseRoomListPagesTheRentableRoomsOfTheBuilding()
        {
            string[] sql;
            string answer = Site.Call("Class=RoomRental&Command=LeaseRoomList&BuildSNum=4&RoomSign=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_Room_LeaseFilter"));
            Assert.Contains("(IsRental = 1 or  IsRental = 3)", line);
            Assert.Contains("BuildSNum = ''4''", line);
        }

        [Fact]
        public void GetRenoKeysListPagesTheRenovationKeysWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=RoomRental&Command=GetRenoKeysList&KeyType=门&CustID=55&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_Tb_HSPR_RenoKeys_Filter"));
            Assert.Contains("CommID = 3", line);
            Assert.Contains("CustID = ''55''", line);
            Assert.Contains("KeyType = ''门''", line);
        }
    }
}
