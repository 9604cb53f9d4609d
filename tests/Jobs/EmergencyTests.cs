/*
 * Drives the Emergency command handler through Site.Call and checks both the JSON answer and the
 * SQL lines that the call captured. Filtered lists are checked by finding the single paging line
 * that selects from the filter view and looking for each request value as a condition. The quotes
 * in those conditions are doubled because the query travels inside a string parameter. Save
 * commands are paired with the list or delete command that must then see the saved row, so each of
 * those tests needs its save to run first.
 */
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
            // An empty result still produces the paging statement, and the assertions below
            // inspect that statement.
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

        // each Del* counts the rows that use it (a variable script) before deleting
        [Fact]
        public void DelJobsDeleteARowNothingUses()
        {
            string[] sql;
            // Each entry is a command suffix plus its request fields, and the material entry
            // carries a new Guid as its own ID on each run.
            foreach (string job in new[] { "EmergencyType&OpType=insert&EmergencyTypeName=Rk24Fire", "EmergencyOrganizationSet&ID=&OrganizationName=R2Org",
                "EmergencyTypeLevel&OpType=insert&LevelName=R2Level", "EmergencyMaterial&OpType=insert&ID=" + System.Guid.NewGuid() })
            {
                Site.Call("Class=Emergency&Command=Save" + job, out sql);
                // The saved row's key is read from the first captured statement, as the first
                // 36-character hex-and-dash value quoted as N'...', so the insert has to be the
                // first line.
                string id = Regex.Match(sql[0], @"N'([0-9a-f-]{36})'").Groups[1].Value;
                // job.Split('&')[0] turns, for example,
                // EmergencyOrganizationSet&ID=&OrganizationName=R2Org into
                // EmergencyOrganizationSet, so each Save command and its Del command share one
                // suffix.
                Assert.Contains("\"result\":true", Site.Call("Class=Emergency&Command=Del" + job.Split('&')[0] + "&idList=" + id, out sql));
                Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
            }
        }

        // the details of a check are the check history of each material
        [Fact]
        public void SavedMaterialCheckIsListedForItsMaterial()
        {
            // ListStr is a JSON array of materials, and the lookup on the next line finds the
            // check by material and community rather than by the check's ID.
            Assert.Contains("\"result\":true", Site.Call("Class=Emergency&Command=SaveEmergencyMaterialCheck&OpType=insert&ID=R2Chk&CommID=3&InspectTime=2024-01-01&ListStr=[{\"MaterialID\":\"R2Mat\"}]"));
            Assert.Contains("\"ID\":\"R2Chk\"", Site.Call("Class=Emergency&Command=GetEmergencyMateriaChecklListForMateria&MaterialID=R2Mat&CommID=3"));
        }

        [Fact]
        public void SaveGetEmergencyAuditSetAddsTheSettingsItsListShows()
        {
            string[] sql;
            // IDList carries two values separated by a comma, and the list check below looks only
            // for the first one as EmergencyTypeID.
            Assert.Contains("\"result\":true", Site.Call("Class=Emergency&Command=SaveGetEmergencyAuditSet&OpType=insert&IDList=Rk24T,Rk24L&WorkFlowId=Rk24W", out sql));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
            Assert.Contains("\"EmergencyTypeID\":\"Rk24T\"", Site.Call("Class=Emergency&Command=GetEmergencyAuditSetList&page=1&rows=100"));
        }
    }
}
