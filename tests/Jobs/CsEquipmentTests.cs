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

        // the plans awaiting audit, inspection and maintenance: views over the plan tables, with every filter a screen sends
        [Fact]
        public void PlanAuditListsRunWithEveryFilter()
        {
            string[] sql;
            foreach (string kind in new[] { "Inspection", "Maintenance" })
            {
                Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=CsEquipment&Command=GetPlan_Audit_" + kind
                    + "&CommId=3&SystemId=S1&SpaceId=SP1&PlanName=Pump&Content=Oil&TaskRoleName=Eng&IsAuditing=2&IsFireControl=0&page=1&rows=10", out sql));
                Assert.Contains(sql, l => l.StartsWith("RPC Proc_System_TurnPage") && l.Contains("FROM View_Tb_Eq_Plan_Audit_" + kind + "_Filter WHERE"));
                Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
            }
        }
    }
}
