/*
 * Checks CsEquipment commands against their logged SQL and seeded rows: the equipment and
 * plan-audit lists, the space grid, whole-id matching of company filters, dictionary name
 * uniqueness per type, deletion of one status record, the answer of a file delete that cannot
 * reach the database, and the sort check for inspection plans. Several tests read a new row's GUID
 * out of the logged INSERT with a regular expression and then pass it as the Id of the next
 * command.
 */
using System.Data;
using System.Reflection;
using System.Text.RegularExpressions;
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
            // The name is matched with LIKE, and deleted rows are left out by treating a null
            // IsDelete as 0.
            string line = Assert.Single(sql, l => l.Contains("FROM View_Tb_Eq_EquipmentFilter WHERE"));
            Assert.Contains("ISNULL(IsDelete,0) = 0", line);
            Assert.Contains("[CommID] = ''5''", line);
            Assert.Contains("[EquipmentName] LIKE ''%Pump%''", line);
        }

        [Fact]
        public void SavedSpaceShowsInTheSpaceGrid()
        {
            // An empty ID makes SaveSpace add a space, and the grid filtered by that name must
            // then hold one row with its number.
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
                // Both kinds take the same filters and must run through the turn-page procedure on
                // their matching filter view.
                Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=CsEquipment&Command=GetPlan_Audit_" + kind
                    + "&CommId=3&SystemId=S1&SpaceId=SP1&PlanName=Pump&Content=Oil&TaskRoleName=Eng&IsAuditing=2&IsFireControl=0&page=1&rows=10", out sql));
                Assert.Contains(sql, l => l.StartsWith("RPC Proc_System_TurnPage") && l.Contains("FROM View_Tb_Eq_Plan_Audit_" + kind + "_Filter WHERE"));
                Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
            }
        }

        // a company id filter lists the plans of the companies named, not of one whose id is part of a named id
        [Fact]
        public void PlanGenerationListsMatchWholeCompanyIds()
        {
            string[] sql;
            const string user = "LoginUserCode=r2user;LoginCommID=3";
            // The user r2user holds data rights in communities 3 and 13, and both plans are
            // audited, enabled and in community 3.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO view_Sys_User_RoleData_Filter (UserCode, CommID) VALUES ('r2user', 3), ('r2user', 13);"
                + " INSERT INTO Tb_Eq_Plan_Inspection (Id, CommID, PlanName, IsAuditing, IsEnable) VALUES ('r2PI', 3, 'r2Plan', 1, 1);"
                + " INSERT INTO Tb_Eq_Plan_Maintenance (Id, CommID, PlanName, IsAuditing, IsEnable) VALUES ('r2PM', 3, 'r2Plan', 1, 1)"));
            foreach (string kind in new[] { "Inspection", "Maintenance" })
            {
                string list = "Class=CsEquipment&Command=GenerationGetPlan_" + kind + "&PlanName=r2Plan&page=1&rows=10&CommId=";
                // With 13,3 the plan of community 3 is listed, and with 13 alone none is, so id 3
                // must not match as part of 13.
                Assert.StartsWith("{\"total\":1,", Site.Call(list + "13,3", out sql, user));
                Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call(list + "13", out sql, user));
            }
        }

        // renaming a dictionary entry to the name of another live entry of its type is refused
        [Fact]
        public void DictionaryRenameToAnotherEntrysNameIsRefused()
        {
            string[] sql;
            Assert.Equal("", Site.Call("Class=CsEquipment&Command=SaveDictionary&OpType=insert&Id=&Name=r2A&DType=r2Type", out sql));
            Assert.Equal("", Site.Call("Class=CsEquipment&Command=SaveDictionary&OpType=insert&Id=&Name=r2B&DType=r2Type", out sql));
            // sql holds only the second call, so the GUID is that of r2B, and renaming it to r2A
            // within the same type is refused with a message.
            string id = Regex.Match(Assert.Single(sql, l => l.Contains("INSERT INTO Tb_Eq_Dictionary")), "[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}").Value;
            Assert.Equal("同类型的字典名称不能重复！", Site.Call("Class=CsEquipment&Command=SaveDictionary&OpType=update&Id=" + id + "&Name=r2A&DType=r2Type", out sql));
        }

        // deleting an equipment status record deletes that record, not the equipment's others
        [Fact]
        public void DelEquipmentStatusDeletesTheGivenRecord()
        {
            string[] sql;
            Assert.Equal("true", Site.Call("Class=CsEquipment&Command=SaveEquipmentStatus&OpType=insert&Id=&EquipmentId=r2Eq&BeginTime=2024-01-01", out sql));
            Assert.Equal("true", Site.Call("Class=CsEquipment&Command=SaveEquipmentStatus&OpType=insert&Id=&EquipmentId=r2Eq&BeginTime=2024-02-01", out sql));
            // Only the second insert is in sql, so id names the February record, and after the
            // delete the list keeps one record without that id.
            string id = Regex.Match(Assert.Single(sql, l => l.Contains("INSERT INTO Tb_Eq_EquipmentStatus")), "[0-9a-f]{8}(-[0-9a-f]{4}){3}-[0-9a-f]{12}").Value;
            Assert.Equal("true", Site.Call("Class=CsEquipment&Command=DelEquipmentStatus&Id=" + id + "&EquipmentId=r2Eq", out sql));
            string list = Site.Call("Class=CsEquipment&Command=GetEquipmentStatusList&EquipmentId=r2Eq&page=1&rows=10", out sql);
            Assert.StartsWith("{\"total\":1,", list);
            Assert.DoesNotContain(id, list);
        }

        // with the database out of reach (the class's own BasePage field) the file delete fails and must not answer "true"
        [Fact]
        public void DelEquipmentFileDoesNotAnswerSuccessWhenTheUpdateFails()
        {
            string[] sql;
            string answer = Site.Run(() =>
            {
                CsEquipment c = new CsEquipment();
                // The private bp field is read by reflection so its connection string can point at
                // an unreachable port with a two-second timeout, which makes the update fail.
                BasePage bp = (BasePage)typeof(CsEquipment).GetField("bp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c);
                bp.LoginSQLConnStr = "Data Source=127.0.0.1,1;Initial Catalog=HM_Main;User ID=sa;Password=stand-in;Connect Timeout=2";
                DataTable t = new DataTable();
                t.Columns.Add("Id");
                t.Rows.Add("f1");
                // A one-row table with an Id column is the input Operate takes for the delete, and
                // the answer must be neither true nor empty.
                return c.Operate("DelEquipmentFile", t);
            }, out sql);
            Assert.NotEqual("true", answer);
            Assert.NotEqual("", answer);
        }

        // a deleted inspection plan no longer holds its sort number, as the next-sort suggestion already leaves it out
        [Fact]
        public void CheckPollingPlanSortInspectionLeavesOutDeletedPlans()
        {
            // The seeded plan holds sort 9377 but is deleted, so a new plan asking for 9377 gets
            // True back.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Eq_Plan_Inspection (Id, CommID, Sort, IsDelete) VALUES ('r37Del', 3, 9377, 1)"));
            string[] sql;
            Assert.Equal("True", Site.Run(() => new CsEquipment().CheckPollingPlanSort_Inspection("r37New", "9377"), out sql));
        }
    }
}
