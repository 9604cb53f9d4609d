/*
 * Runs workFees directly, outside a request, on a one-room data set. With auditing on, it must
 * insert the month's audit base row and one fee detail for that room, ending in State 2.
 */
using System.Data;
using Xunit;

namespace Libraries.Tests
{
    public class workFeesTests
    {
        [Fact]
        public void DoworkAuditsTheMonthAndCalculatesEachRoomsFees()
        {
            DataTable rooms = new DataTable();
            foreach (string c in "StanID,RoomID,CustID,CostID,HandID,MeterSign,StanFormula,CalcBeginDate,CustName,RoomSign,CostName,StanName,ChargeCycle".Split(','))
                rooms.Columns.Add(c);
            rooms.Rows.Add("21", "88", "7", "11", "", "", "", "", "Lee", "A-101", "Water", "Std", "1");
            DataSet ds = new DataSet();
            ds.Tables.Add(rooms);
            // As Fees does: the rooms and standards to calculate, the month, the user.
            workFees w = new workFees { myDataSet = ds, SQLConnStr = new BasePage().LoginSQLConnStr, iCommID = 3, iCreYear1 = 2024, iCreMonth1 = 5, UserCode = "admin", UserRoles = "", BuildNames = "", CustTypeName = "", CostIDs = "11", CostNames = "Water", bIsAuditing = true };
            string[] sql;
            // Site.Run records the SQL the job issues while it runs; State 2 is what the test
            // expects of a finished run.
            Assert.Equal("2", Site.Run(() => { w.dowork(); return w.State; }, out sql));
            Assert.Contains("@CommID=3, @CostID=11, @CreateType=0, @CreMonth=5", Assert.Single(sql, l => l.StartsWith("RPC Proc_HSPR_AuditingFees_Base_Insert ")));
            // The detail's IDs come from the single room row: StanID 21, RoomID 88, CustID 7,
            // CostID 11.
            Assert.Contains("@CommID=3, @CustID=7, @RoomID=88, @CostID=11, @StanID=21", Assert.Single(sql, l => l.StartsWith("RPC Proc_HSPR_AuditingFeesDetail_InsUpdate ")));
        }
    }
}
