/*
 * Checks the fee searches and fee-producing commands of the Fees handler through their answers and
 * captured SQL. The searches add the signed-in community and the request filters to their filter
 * views. FeesMeterAdd seeds two rooms of one building and expects both in one insert. batchcrefees
 * runs after a cost standard has been attached through CostStanSetting.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FeesTests
    {
        [Fact]
        public void FeesSearchPagesTheUnpaidFeesOfTheCustomer()
        {
            string[] sql;
            string answer = Site.Call("Class=Fees&Command=feessearch&CustID=3000123&CostID=7&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_Fees_SearchFilter"));
            Assert.Contains("CommID = 3", line);
            Assert.Contains("And CustID = 3000123", line);
            Assert.Contains("And CostID = 7", line);
            // IsCharge = 0 is added without any request field asking for it.
            Assert.Contains("And IsCharge = 0", line);
        }

        [Fact]
        public void FeesAreaSearchTakesTheSelectedBuildings()
        {
            string[] sql;
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=Fees&Command=FeesAreaSearch&BuildSNums=1,2&CreYear1=2024&CreMonth1=1&CreDay1=1&CreYear2=2024&CreMonth2=12&CreDay2=31&page=1&rows=10", out sql));
            // BuildSNums=1,2 is placed unquoted into an in list.
            Assert.Contains("And BuildSNum in (1,2)", Assert.Single(sql, l => l.Contains("view_HSPR_Fees_SearchFeesAreaFilter")));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }

        [Fact]
        public void FeesMeterAddTakesEachRoomOfTheBuildingNotYetSelected()
        {
            // Rooms 93123 and 9312 share building 931 in community 3, and neither is deleted.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_Room (RoomID, BuildSNum, CommID, IsDelete) VALUES (93123, 931, 3, 0), (9312, 931, 3, 0)"));
            string[] sql;
            // SelRoomIDs begins with a bar and names 93123, and the answer is True with a capital
            // T.
            Assert.Equal("True", Site.Call("Class=Fees&Command=FeesMeterAdd&SelRoomIDs=|93123&BuildSNum=931&CostID=5&CreYear1=2024&CreMonth1=3", out sql));
            // The single Tb_HSPR_RoomOpt insert lists both rooms of building 931, as @i0=93123 and
            // @i1=9312.
            Assert.Contains("@i0=93123, @i1=9312", Assert.Single(sql, l => l.StartsWith("EXEC INSERT INTO Tb_HSPR_RoomOpt")));
        }

        [Fact]
        public void BatchCreFeesRunsPastTheStandardsColumns()
        {
            // Attaches standard 25025 to customer and room 25025 with charge cycle 1, so the batch
            // run has at least this standard to process.
            Assert.Equal("true", Site.Call("Class=CostStanSetting&Command=addone&StanID=25025&CustID=25025&RoomID=25025&ChargeCycle=1"));
            string[] sql;
            // Only the leading true and bar of the answer are checked.
            Assert.StartsWith("true|", Site.Call("Class=Fees&Command=batchcrefees&CreYear1=2030&CreMonth1=1", out sql));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }
    }
}
