/*
 * GetUnitOrFloorList with SelType 1 counts rooms per floor: the single query groups on FloorSNum
 * and FloorName within community 3, which comes from the sign-in. Each comma list, such as
 * RegionSNum 1,2, becomes a quoted IN list.
 */
using Xunit;

namespace Libraries.Tests
{
    public class RoomTests
    {
        [Fact]
        public void GetUnitOrFloorListCountsTheRoomsPerFloorOfTheChosenBuildings()
        {
            string[] sql;
            string answer = Site.Call("Class=Room&Command=GetUnitOrFloorList&SelType=1&RegionSNum=1,2&BuildSNum=5&UnitSNum=3", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_Room_Filter"));
            Assert.Contains("SELECT FloorSNum,FloorName,COUNT(1) AS RoomCount", line);
            Assert.Contains("WHERE CommID='3'  AND RegionSNum IN ('1','2')  AND BuildSNum IN('5')  AND UnitSNum IN('3')", line);
        }
    }
}
