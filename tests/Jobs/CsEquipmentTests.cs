using Xunit;

namespace Libraries.Tests
{
    public class CsEquipmentTests
    {
        [Fact]
        public void GetEquipmentListPagesTheLiveEquipmentByCommunityAndName()
        {
            string[] sql;
            string answer = Site.Call("Class=CsEquipment&Command=GetEquipmentList&CommID=5&EquipmentName=Pump&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM View_Tb_Eq_EquipmentFilter WHERE"));
            Assert.Contains("ISNULL(IsDelete,0) = 0", line);
            Assert.Contains("[CommID] = ''5''", line);
            Assert.Contains("[EquipmentName] LIKE ''%Pump%''", line);
        }

        [Fact]
        public void SavedSpaceShowsInTheSpaceGrid()
        {
            Assert.Contains("true", Site.Call("Class=CsEquipment&Command=SaveSpace&ID=&CommID=3&SpaceName=EqPumpRoom&SpaceNo=EqSP01&Sort=41"));
            string list = Site.Call("Class=CsEquipment&Command=GetListToDataGridSpace&SpaceName=EqPumpRoom&page=1&rows=10");
            Assert.StartsWith("{\"total\":1,", list);
            Assert.Contains("\"SpaceNo\":\"EqSP01\"", list);
        }
    }
}
