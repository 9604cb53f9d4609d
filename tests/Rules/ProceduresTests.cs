using System.Data;
using System.Data.SqlClient;
using BusinessRule;
using DBComTables.House;
using DBComTables.HSPR;
using DBComTables.Incident;
using DBComTables.KernelDev;
using DBComTables.Management;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// The procedures whose name shows their work, as SQL Server's stand-in runs them on its tables: Proc_System_TurnPage
    /// pages a query, Proc_X_[Base_]Insert/Update/Delete/Filter and Proc_X_CutPage work on Tb_X (view_X_Filter for the
    /// lists). Each test writes rows of its own (its own community or names).
    /// </summary>
    public class ProceduresTests
    {
        /// <summary>
        /// A new BasePage is built on each read, so the connection string comes from whichever
        /// configuration is current at that moment.
        /// </summary>
        static string Conn { get { return new BasePage().LoginSQLConnStr; } }   // read inside Site.Sql, where the tests' configuration is in place

        [Fact]
        public void TurnPageAnswersThePageInItsOrderWithTheCounts()
        {
            // These are declared outside the action because the action fills them, and the
            // assertions run only after Site.Sql has returned.
            DataSet ds = null;
            int pageCount = 0, counts = 0;
            Site.Sql(() =>
            {
                // This writes three buildings in community 9101, with BuildSNum 1, 2 and 3 and
                // names Paged1 to Paged3.
                for (int i = 1; i <= 3; i++)
                {
                    var row = new TbHSPRBuilding { CommID = 9101, BuildSNum = i, BuildName = "Paged" + i };
                    new TWBusinRule(Conn).HSPR_Building_Base_Insert(ref row);
                }
                // The page size and page number are both 2. Three rows at two a page make two
                // pages, and page 2 holds only the last row in the chosen order. That row is
                // Paged1, so the order flag 1 sorts BuildSNum from high to low.
                ds = BaseGetData.GetList(Conn, out pageCount, out counts, " and CommID = 9101", 2, 2, "BuildSNum", 1, "view_HSPR_Building_Filter", "BuildID");
            });
            Assert.Equal(2, pageCount);
            Assert.Equal(3, counts);
            // Tables[0] holds the requested page, and Tables[1] holds the total under TotalSize,
            // the same 3 the counts output gives.
            Assert.Equal("Paged1", ((DataRow)Assert.Single(ds.Tables[0].Rows))["BuildName"]);
            Assert.Equal(3, ds.Tables[1].Rows[0]["TotalSize"]);
        }

        [Fact]
        public void EachFamilyWorksOnTheTableItsNameShows()
        {
            Site.Sql(() =>
            {
                var rule = new TWBusinRule(Conn);
                var added = new TbHSPRCarpark { CommID = 9102, CarparkName = "North" };
                rule.HSPR_Carpark_Base_Insert(ref added);                        // Tb_HSPR_Carpark; the new key comes back
                Assert.NotEqual(0, added.CarparkID);
                // The update gets a fresh object carrying only the key, the community and the new
                // name, so the key alone picks the row to change.
                var renamed = new TbHSPRCarpark { CarparkID = added.CarparkID, CommID = 9102, CarparkName = "South" };
                rule.HSPR_Carpark_Base_Update(ref renamed);
                // SQLEx carries a condition that starts with " and", to be appended to the
                // filter's own WHERE. It is used here in place of a key.
                var byCondition = new TbHSPRCarpark { SQLEx = " and CommID = 9102" };
                Assert.Equal("South", ((DataRow)Assert.Single(rule.HSPR_Carpark_Base_Filter(ref byCondition).Rows))["CarparkName"]);
                var byKey = new TbHSPRCarpark { CarparkID = added.CarparkID };
                // A filter on the key alone finds the same single row.
                Assert.Single(rule.HSPR_Carpark_Base_Filter(ref byKey).Rows);
                int pageCount, counts;
                // CutPage takes the same kind of condition, here with page 1 and 10 rows a page,
                // and reports the total count through its out parameter.
                Assert.Single(rule.HSPR_Carpark_CutPage(out pageCount, out counts, " and CommID = 9102", 1, 10).Rows);
                Assert.Equal(1, counts);
                rule.HSPR_Carpark_Base_Delete(added.CarparkID);
                // The same byKey object is passed again after the delete, and now it finds no
                // rows.
                Assert.Empty(rule.HSPR_Carpark_Base_Filter(ref byKey).Rows);

                var parking = new TbHSPRParking { CommID = 9102, ParkName = "P1" };
                long parkID = rule.HSPR_Parking_Base_Insert(ref parking);       // a method that returns the key gets it
                Assert.Equal(parking.ParkID, parkID);
                Assert.NotEqual(0, parkID);
                Assert.False(rule.HSPR_Building_CheckSNum(9102, 0, 1));          // not of a family: answered empty
            });
        }

        [Fact]
        public void FilterJobFindsWhatItsAddWrote()
        {
            // This runs through the handler rather than calling the rule directly, so the add's
            // answer is the literal text "true".
            Assert.Equal("true", Site.Call("Class=CarparkType&Command=add&TypeName=ProcsWide&TypeMemo=m"));
            string answer = Site.Call("Class=CarparkType&Command=search&TypeName=ProcsWide");
            // The search answers JSON whose total counts the matching rows; exactly one ProcsWide
            // type is expected.
            Assert.StartsWith("{\"total\":1,", answer);
            Assert.Contains("\"TypeName\":\"ProcsWide\"", answer);
        }

        // a _Filter's condition under the name its caller gives it (here @CustWhere): only the rows it names
        [Fact]
        public void FilterTakesTheConditionUnderItsCallersName()
        {
            Site.Sql(() =>
            {
                Site.Db().ExecuteSql("INSERT INTO view_UFJDVoucher_ConfigCust_Filter (CommID, CustID, SynchCode) VALUES (9103, 1, 'S1'), (9103, 2, 'S2')");
                DataRow row = (DataRow)Assert.Single(new TWBusinRule(Conn).UFJDVoucher_ConfigCust_Filter(" and SynchCode = 'S2' and isnull(IsSynch,0) = 0 ").Rows);
                // The two rows differ only in SynchCode, so CustID 2 comes back, read as a long.
                Assert.Equal(2L, row["CustID"]);
            });
        }

        // a tree's next 4-digit level under a code, and the branch leaving the lists; one above the largest number (an
        // order's in its community, an incident's of its kind); a row when another user who isn't deleted holds the code
        [Fact]
        public void CodeProceduresGiveTheNextFreeCodeAndCheckTakenOnes()
        {
            Site.Sql(() =>
            {
                var db = Site.Db();
                var rule = new TWBusinRule(Conn);
                System.Func<string, string> next = code => db.RunProcedure("Proc_CostBudget_GetContractCode", new IDataParameter[] { new SqlParameter("@Code", code) }, "t").Tables[0].Rows[0]["SortCode"].ToString();
                // Under root 9104 sit children 0001 and 0002, and 0002 has one child of its own.
                db.ExecuteSql("INSERT INTO Tb_CostBudget_ContractType (SortCode) VALUES ('9104'), ('91040001'), ('91040002'), ('910400020001')");
                // The largest child of 9104 is 91040002, so the next code is 91040003.
                Assert.Equal("91040003", next("9104"));
                // 91040001 has no children yet, so its first child level starts at 0001.
                Assert.Equal("910400010001", next("91040001"));
                db.RunProcedure("Proc_CostBudget_DelContractCode", new IDataParameter[] { new SqlParameter("@Code", "91040002") });
                // Deleting 91040002 also marks its child 910400020001, so two rows under 9104 are
                // flagged IsDelete = 1.
                Assert.Equal(2, System.Convert.ToInt32(db.GetSingle("SELECT COUNT(*) FROM Tb_CostBudget_ContractType WHERE SortCode LIKE '9104%' AND IsDelete = 1")));

                int state = rule.HSPR_RoomState_GetMaxNum();
                // The state number GetMaxNum answered is stored, so the next call must move one
                // above it.
                db.ExecuteSql("INSERT INTO Tb_HSPR_RoomState (RoomState, StateName) VALUES (@s, 'Codes')", new SqlParameter("@s", state));
                Assert.Equal(state + 1, rule.HSPR_RoomState_GetMaxNum());
                // Community 9104 has no orders yet, so the sign starts at "1".
                Assert.Equal("1", Order.GetOrderSign(9104));
                db.ExecuteSql("INSERT INTO Tb_Management_Order (CommID, OrderNum) VALUES ('9104', '7'), ('9105', '20')");
                // Community 9105's larger 20 is ignored: only 9104's largest number, 7, counts,
                // giving 8.
                Assert.Equal("8", Order.GetOrderSign(9104));
                var reception = new Reception();
                Assert.Equal("1", reception.GetReceptionSign("0001", 9104));
                // The second call answers 2 with no insert in between, so the first call's number
                // counts toward the next one.
                Assert.Equal("2", reception.GetReceptionSign("0001", 9104));
                // Kind 0002 keeps its own sequence and starts again at 1.
                Assert.Equal("1", reception.GetReceptionSign("0002", 9104));

                System.Func<string> user = () => db.RunProcedure("Proc_Sys_User_GetMaxNum", new IDataParameter[0], "t").Tables[0].Rows[0][0].ToString();
                string code9104 = user();
                // One live user takes the code just handed out. A deleted user with login gone9104
                // is added for the check below.
                db.ExecuteSql("INSERT INTO Tb_Sys_User (UserCode, LoginCode, EmployeeCode, IsDelete) VALUES (@u, 'codes9104', 'E9104', 0), ('x9104', 'gone9104', '', 1)", new SqlParameter("@u", code9104));
                // Once the handed-out code is held, the next one is that number plus one.
                Assert.Equal((long.Parse(code9104) + 1).ToString(), user());
                Assert.True(rule.Sys_User_CheckLoginCode("codes9104", ""));
                Assert.False(rule.Sys_User_CheckLoginCode("codes9104", "codes9104"));     // the user's own
                Assert.False(rule.Sys_User_CheckLoginCode("gone9104", ""));               // a deleted user's
                // Employee codes are checked the same way against other users.
                Assert.True(rule.Sys_User_CheckEmployeeCode("E9104", ""));
            });
        }

        // a family whose Tb_X the schema doesn't hold works on view_X_Filter, where the rows its list shows live
        [Fact]
        public void AFamilyWithoutItsTableWorksOnItsListsTable()
        {
            Site.Sql(() =>
            {
                var db = Site.Db();
                var rule = new TWBusinRule(Conn);
                // The new department is looked up through view_UFVoucher_Dept_Filter by its organ
                // code and community.
                rule.UFVoucher_Dept_Insert(0, "oauf", 93203, "D1", "oaufSales");              // the new row takes the table's next IID
                DataRow dept = (DataRow)Assert.Single(db.Query("SELECT * FROM view_UFVoucher_Dept_Filter WHERE OrganCode = 'oauf' AND CommID = 93203").Tables[0].Rows);
                Assert.Equal("oaufSales", dept["DepName"]);
                // The IID comes back as a long and identifies the row to delete.
                rule.UFVoucher_Dept_Delete((long)dept["IID"]);
                Assert.Empty(db.Query("SELECT * FROM view_UFVoucher_Dept_Filter WHERE CommID = 93203").Tables[0].Rows);

                // Both rows share RenoID 93203, so the result shows whether the delete goes by IID
                // or by RenoID.
                db.ExecuteSql("INSERT INTO View_HSPR_RenoCustAccept_Filter (IID, RenoID) VALUES (93203, 93203), (93204, 93203)");
                rule.HSPR_RenoCustAccept_Base_Delete(93203);                                   // the row whose IID it names
                Assert.Equal(93204L, db.GetSingle("SELECT IID FROM View_HSPR_RenoCustAccept_Filter WHERE RenoID = 93203"));
            });
        }

        // <X>Filter, <X>Update and <X>Delete without the underscore, as <X>Insert; Proc_Management_ManagementType<Op>
        // on Tb_Management_Type, whose filter answers SortParentCode (SortCode less its last level)
        [Fact]
        public void FamiliesWithoutTheUnderscoreAndWithTheAreaTwiceWorkOnTheirTable()
        {
            Site.Sql(() =>
            {
                var incident = new TWIncident(Conn);
                var reception = new TbIncidentReception { ReceCode = "Pr32R", ReceMemo = "First" };
                // The same reception object goes on to the update, so whatever the insert left on
                // it identifies the row.
                incident.ReceptionInsert(ref reception);
                reception.ReceMemo = "Second";
                incident.ReceptionUpdate(ref reception);
                var byReceCode = new TbIncidentReception { SQLEx = " AND ReceCode='Pr32R'" };
                Assert.Equal("Second", ((DataRow)Assert.Single(incident.ReceptionFilter(ref byReceCode).Rows))["ReceMemo"]);
                var company = new TbIncidentThreeCompany { ThreeCompanyCode = "Pr32C", Name = "Builder" };
                incident.ThreeCompanyInsert(ref company);
                // ThreeCompanyDelete takes the company code, not a numeric key.
                incident.ThreeCompanyDelete("Pr32C");
                int pageCount, counts;
                Assert.Empty(incident.ThreeCompany_CutPage(out pageCount, out counts, " and ThreeCompanyCode='Pr32C'", 1, 10).Rows);

                var management = new TWManagement(Conn);
                var type = new TbManagementType { Code = "Pr32T", SortCode = "93620001", TypeName = "Cleaning" };
                management.ManagementTypeInsert(ref type);
                type.TypeName = "Washing";
                management.ManagementTypeUpdate(ref type);
                // Rows marked deleted are excluded, along with every code other than Pr32T.
                var byCode = new TbManagementType { SQLEx = " AND ISNULL(IsDelete,0)=0 AND Code='Pr32T'" };
                DataRow row = (DataRow)Assert.Single(management.ManagementTypeFilter(ref byCode).Rows);
                Assert.Equal("Washing", row["TypeName"]);
                // 93620001 less its last four-digit level is 9362.
                Assert.Equal("9362", row["SortParentCode"]);
            });
        }

        // Proc_<Area>_Tb_<Y>_<Op> on Tb_<Y>: one row whose result is the rows written; a delete given its user marks the row
        [Fact]
        public void TbFamilyAnswersTheRowsWrittenAndADeleteWithItsUserMarksTheRow()
        {
            Site.Sql(() =>
            {
                var db = Site.Db();
                // RunProcedureEQ names the result table "dataset", and its result column holds the
                // number of rows written.
                DataTable added = db.RunProcedureEQ("Proc_Duty_Tb_Duty_Record_AddNew", new[] { new SqlParameter("@ID", "RuleRec32"),
                    new SqlParameter("@CommID", "9323"), new SqlParameter("@DutyShifts", "Night"), new SqlParameter("@AddUserID", "admin") }, "dataset").Tables[0];
                Assert.Equal(1, System.Convert.ToInt32(added.Rows[0]["result"]));
                DataTable deleted = db.RunProcedureEQ("Proc_Duty_Tb_Duty_Record_Delete", new[] { new SqlParameter("@ID", "RuleRec32"),
                    new SqlParameter("@DelUserId", "admin"), new SqlParameter("@DelTime", System.DateTime.Now) }, "dataset").Tables[0];
                Assert.Equal(1, System.Convert.ToInt32(deleted.Rows[0]["result"]));
                // The row is still readable after the delete, with its DutyShifts unchanged; only
                // IsDelete tells that it went.
                DataRow row = db.Query("SELECT DutyShifts, IsDelete FROM Tb_Duty_Record WHERE ID = 'RuleRec32'").Tables[0].Rows[0];
                Assert.Equal("Night", row["DutyShifts"]);
                Assert.Equal(1, System.Convert.ToInt32(row["IsDelete"]));
            });
        }
    }
}
