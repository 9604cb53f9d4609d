using System.Data;
using BusinessRule;
using DBComTables.House;
using DBComTables.HSPR;
using DBComTables.KernelDev;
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
        static string Conn { get { return new BasePage().LoginSQLConnStr; } }   // read inside Site.Sql, where the tests' configuration is in place

        [Fact]
        public void TurnPageAnswersThePageInItsOrderWithTheCounts()
        {
            DataSet ds = null;
            int pageCount = 0, counts = 0;
            Site.Sql(() =>
            {
                for (int i = 1; i <= 3; i++)
                {
                    var row = new TbHSPRBuilding { CommID = 9101, BuildSNum = i, BuildName = "Paged" + i };
                    new TWBusinRule(Conn).HSPR_Building_Base_Insert(ref row);
                }
                ds = BaseGetData.GetList(Conn, out pageCount, out counts, " and CommID = 9101", 2, 2, "BuildSNum", 1, "view_HSPR_Building_Filter", "BuildID");
            });
            Assert.Equal(2, pageCount);
            Assert.Equal(3, counts);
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
                var renamed = new TbHSPRCarpark { CarparkID = added.CarparkID, CommID = 9102, CarparkName = "South" };
                rule.HSPR_Carpark_Base_Update(ref renamed);
                var byCondition = new TbHSPRCarpark { SQLEx = " and CommID = 9102" };
                Assert.Equal("South", ((DataRow)Assert.Single(rule.HSPR_Carpark_Base_Filter(ref byCondition).Rows))["CarparkName"]);
                var byKey = new TbHSPRCarpark { CarparkID = added.CarparkID };
                Assert.Single(rule.HSPR_Carpark_Base_Filter(ref byKey).Rows);
                int pageCount, counts;
                Assert.Single(rule.HSPR_Carpark_CutPage(out pageCount, out counts, " and CommID = 9102", 1, 10).Rows);
                Assert.Equal(1, counts);
                rule.HSPR_Carpark_Base_Delete(added.CarparkID);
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
            Assert.Equal("true", Site.Call("Class=CarparkType&Command=add&TypeName=ProcsWide&TypeMemo=m"));
            string answer = Site.Call("Class=CarparkType&Command=search&TypeName=ProcsWide");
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
                Assert.Equal(2L, row["CustID"]);
            });
        }
    }
}
