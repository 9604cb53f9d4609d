using System.Text.RegularExpressions;
using Xunit;

namespace Libraries.Tests
{
    public class EmergencyTests
    {
        [Fact]
        public void GetEmergencyReservePlanListPagesTheLivePlansByTypeAndCommunity()
        {
            string[] sql;
            string answer = Site.Call("Class=Emergency&Command=GetEmergencyReservePlanList&EmergencyTypeName=Fire&CommID=5&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM View_Tb_Emergency_ReservePlanFilter WHERE"));
            Assert.Contains("[EmergencyTypeName] LIKE ''%Fire%''", line);
            Assert.Contains("[CommID] = ''5''", line);
            Assert.Contains("ISNULL(IsDelete,0)=0", line);
        }

        // the type's own fields reach the table; its tree shows the name
        [Fact]
        public void SavedTypeIsShownByTheTypeTree()
        {
            string[] sql;
            Assert.Contains("\"result\":true", Site.Call("Class=Emergency&Command=SaveEmergencyType&OpType=insert&EmergencyTypeName=H23aFire&Sort=1&Remark=Kitchen", out sql));
            Assert.Contains("[EmergencyTypeName],[Remark]", Assert.Single(sql, l => l.Contains("INSERT INTO Tb_Emergency_Type")));
            Assert.Contains("\"text\":\"H23aFire\"", Site.Call("Class=Emergency&Command=GetEmergencyTypeList"));
        }

        [Fact]
        public void DelEmergencyTypeDeletesATypeNothingUses()
        {
            string[] sql;
            Site.Call("Class=Emergency&Command=SaveEmergencyType&OpType=insert&EmergencyTypeName=Rk24Fire", out sql);
            string id = Regex.Match(sql[0], @"N'([0-9a-f-]{36})'").Groups[1].Value;
            Assert.Contains("\"result\":true", Site.Call("Class=Emergency&Command=DelEmergencyType&idList=" + id, out sql));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }

        [Fact]
        public void SaveGetEmergencyAuditSetAddsTheSettingsItsListShows()
        {
            string[] sql;
            Assert.Contains("\"result\":true", Site.Call("Class=Emergency&Command=SaveGetEmergencyAuditSet&OpType=insert&IDList=Rk24T,Rk24L&WorkFlowId=Rk24W", out sql));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
            Assert.Contains("\"EmergencyTypeID\":\"Rk24T\"", Site.Call("Class=Emergency&Command=GetEmergencyAuditSetList&page=1&rows=100"));
        }
    }
}
