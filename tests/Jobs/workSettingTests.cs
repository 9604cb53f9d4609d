/*
 * Runs workSetting on a one-room data set and checks that it sets standard 21 for room 88 through
 * the base insert, then ends with a meter-standard update for the community.
 */
using System.Data;
using System.Linq;
using Xunit;

namespace Libraries.Tests
{
    public class workSettingTests
    {
        [Fact]
        public void DoworkSetsTheStandardForEachRoom()
        {
            DataTable rooms = new DataTable();
            foreach (string c in "CustID,RoomID,HandID".Split(','))
                rooms.Columns.Add(c);
            rooms.Rows.Add("7", "88", "0");
            DataSet ds = new DataSet();
            ds.Tables.Add(rooms);
            // As CostStanSetting does: the rooms, the community and the standard to set.
            workSetting w = new workSetting { myDataSet = ds, SQLConnStr = new BasePage().ContionString_Burst_Charge_Main, iCommID = 3, iStanID = 21, iIsInherit = 1, iChargeCycle = 1, strMeterSign = "", iPayType = 0 };
            string[] sql;
            Assert.Equal("2", Site.Run(() => { w.dowork(); return w.State; }, out sql));
            string insert = Assert.Single(sql, l => l.StartsWith("RPC Proc_HSPR_CostStanSetting_Base_Insert "));
            // Values that neither the data set nor the properties give, such as CorpCostID,
            // CustName and RoomSign, go as 0 or NULL; the expected parameters appear in name
            // order.
            Assert.Contains("@CommID=3, @CorpCostID=0, @CostID=0, @CustID=7, @CustName=NULL, @CustTypeID=0, @HandID=0, @IID=0, @IsDelete=0, @IsInherit=1", insert);
            Assert.Contains("@RoomID=88, @RoomSign=NULL, @StanID=21", insert);
            // sql.Last() pins this update as the final statement, after the room's insert.
            Assert.Equal("RPC Proc_HSPR_CustomerMeter_StanUpdate @CommID=3, @RoomID=0", sql.Last());
        }
    }
}
