/*
 * Tests the room rental handler in two ways. Request commands run through Site.Call and are
 * checked by their answers and logged SQL. Private fee helpers of RoomRental are called by
 * reflection inside a request through Run. The helper tests pin the arithmetic: fixed versus
 * compounded price rises, division dates, the fee insert's numbering and parameter types, and
 * reading per-contract settings. The other tests cover lease lists, batch fee calculation, ending
 * stays and decoration groups, where each change is parameterized and scoped to community 3.
 */
using System;
using System.Reflection;
using Xunit;

namespace Libraries.Tests
{
    public class RoomRentalTests
    {
        [Fact]
        public void LeaseRoomListPagesTheRentableRoomsOfTheBuilding()
        {
            string[] sql;
            string answer = Site.Call("Class=RoomRental&Command=LeaseRoomList&BuildSNum=4&RoomSign=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_Room_LeaseFilter"));
            // Only rooms with IsRental 1 or 3 are listed, and BuildSNum 4 is compared as a quoted
            // string.
            Assert.Contains("(IsRental = 1 or  IsRental = 3)", line);
            Assert.Contains("BuildSNum = ''4''", line);
        }

        [Fact]
        public void GetRenoKeysListPagesTheRenovationKeysWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=RoomRental&Command=GetRenoKeysList&KeyType=门&CustID=55&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_Tb_HSPR_RenoKeys_Filter"));
            Assert.Contains("CommID = 3", line);
            Assert.Contains("CustID = ''55''", line);
            Assert.Contains("KeyType = ''门''", line);
        }

        [Fact]
        public void LeaseContractNewFilterListFindsTheContractByTheCustomersMobilePhone()
        {
            // The mobile number is matched by substring: 0009364 sits inside 13900093641.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_Customer (CustID, CommID, CustName, MobilePhone, PaperCode) VALUES (93641, 3, 'r6Renter', '13900093641', '')"));
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_LeaseContract (ContID, CommID, CustID, IsDelete) VALUES (93641, 3, 93641, 0)"));
            Assert.Contains("\"CustName\":\"r6Renter\"", Site.Call("Class=RoomRental&Command=LeaseContractNewFilterList&MobilePhone=0009364&page=1&rows=10"));
        }

        [Fact]
        public void LeaseCustomerLiveGivesTheTotalOfAllPagesNotOfThisPage()
        {
            // Three stays on contract 9361, with two rows per page, must still report a total of
            // 3, the count over all pages.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_CustomerLive (LiveID, CustID, RoomID, LeaseContID, LiveType, IsDelLive) VALUES (93611, 21, 31, 9361, 2, 0), (93612, 22, 32, 9361, 2, 0), (93613, 23, 33, 9361, 2, 0)"));
            Assert.StartsWith("{\"total\":3,", Site.Call("Class=RoomRental&Command=LeaseCustomerLive&ContID=9361&page=1&rows=2"));
        }

        // The lease-fee helpers are private and the fee calculation reaches them only with a contract and its
        // settings on file, which the stand-in starts without; so they are called here directly, inside a request.
        static string Run(Func<Func<string, object[], object>, object> body, out string[] sql)
        {
            // One RoomRental is built inside Site.Run, so its helper calls share that request and
            // its SQL log. The call delegate finds a private instance method by name and invokes
            // it.
            return Site.Run(() =>
            {
                RoomRental r = new RoomRental();
                // Invoke writes by-reference results back into the args array, which the GetPeriod
                // and GetPrice test reads afterwards.
                return body((name, args) => typeof(RoomRental).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(r, args));
            }, out sql);
        }

        [Fact]
        public void GetIncrePriceAddsAFixedAmountForTypeOneElseCompoundsThePercent()
        {
            string[] sql;
            string answer = Run(call =>
            {
                // twice applies the rise two times. Type 1 adds 5 each time (100 → 105 → 110),
                // while type 0 compounds 5 percent (100 → 105 → 110.25). The format drops trailing
                // zeros.
                Func<int, decimal, string> twice = (type, price) =>
                    ((decimal)call("GetIncrePrice", new object[] { type, (decimal)call("GetIncrePrice", new object[] { type, price, 5m }), 5m })).ToString("0.######");
                return twice(1, 100m) + " " + twice(0, 100m);
            }, out sql);
            Assert.Equal("110 110.25", answer);
        }

        [Fact]
        public void GetDivDateGivesTheMonthEndForDayZeroElseTheNextDivisionDay()
        {
            string[] sql;
            string answer = Run(call =>
            {
                // Day 0 gives the end of the date's month, leap years included: 2024-02-10 gives
                // 02-29, and 2023-02-28 stays. Day n gives the nth of this month unless it has
                // passed, else the nth of the next: 03-20 and 03-25 give 03-25, and 03-26 gives
                // 04-25. A day beyond the month's end clamps, so 31 in April gives 04-30.
                Func<string, int, string> div = (date, day) => ((DateTime)call("GetDivDate", new object[] { DateTime.Parse(date), day })).ToString("yyyy-MM-dd");
                return string.Join(" ", div("2024-02-10", 0), div("2023-02-28", 0), div("2024-12-31", 0),
                    div("2024-03-20", 25), div("2024-03-25", 25), div("2024-03-26", 25), div("2024-04-10", 31));
            }, out sql);
            Assert.Equal("2024-02-29 2023-02-28 2024-12-31 2024-03-25 2024-03-25 2024-04-25 2024-04-30", answer);
        }

        [Fact]
        public void InsertFeeWritesAnUnauditedFeeNumberedPerCommunityWithDatesAsDates()
        {
            string[] sql;
            // The due date goes in as text made from a DateTime and comes out as a date parameter,
            // keeping its one second. The end date "no date" becomes NULL instead of failing. The
            // bool true is bound as @IsAuditing=1.
            Run(call => call("InsertFee", new object[] { true, 7L, 3, 100L, 21L, 31L, new DateTime(2024, 1, 5, 0, 0, 1).ToString(),
                "2024-01-01", "no date", 123.45m, "r", "admin", "c", 9L }), out sql);
            string line = Assert.Single(sql);
            Assert.Contains("INSERT INTO Tb_HSPR_AuditingLeaseConFees (IID, CommID, ContID, SetID, CustID, RoomID, CostID,", line);
            // The new IID is the community's highest IID plus one, or for its first row CommID ×
            // 100000000 + 1 (300000001 here). The bigint CAST keeps that product from overflowing
            // int once CommID passes 21.
            Assert.Contains("SELECT ISNULL(MAX(IID) + 1, @CommID * CAST(100000000 AS bigint) + 1), @CommID,", line);
            // An aggregate SELECT without GROUP BY still yields one row when the community has no
            // fees yet, so the first insert is not skipped. MAX is read in the same statement as
            // the insert.
            Assert.Contains("@IsAuditing, 0, 0 FROM Tb_HSPR_AuditingLeaseConFees WHERE CommID = @CommID", line);
            Assert.EndsWith("| @CommID=3, @ContID=7, @SetID=9, @CustID=21, @RoomID=31, @CostID=100, @FeesDueDate=2024-01-05T00:00:01, @FeesStateDate=2024-01-01T00:00:00,"
                + " @FeesEndDate=NULL, @DueAmount=123.45, @Remark=N'r', @Comment=N'c', @UserCode=N'admin', @IsAuditing=1", line);
        }

        [Fact]
        public void GetPeriodAndGetPriceReadTheSettingsOfOneCustomerRoomAndCostAndKeepThePriceWithoutOne()
        {
            string[] sql;
            string answer = Run(call =>
            {
                // With no matching setting, GetPeriod empties its three by-reference text slots.
                // GetPrice empties its text slot but keeps the numbers it was given: 1, 2, 30 and
                // 5.
                object[] period = { 7L, 21L, 31L, 100L, "x", "x", "x" };
                call("GetPeriod", period);
                object[] price = { 7L, 21L, 31L, 100L, "2024-01-01", false, "x", 1, 2m, 30m, 5m };
                call("GetPrice", price);
                return "[" + period[4] + period[5] + period[6] + "] " + price[6] + "," + price[7] + "," + price[8] + "," + price[9] + "," + price[10];
            }, out sql);
            Assert.Equal("[] ,1,2,30,5", answer);
            // Each helper runs one settings query for the same contract, customer, room and cost,
            // ordered by BeginDate.
            Assert.Equal(2, sql.Length);
            Assert.All(sql, l => Assert.EndsWith("FROM Tb_HSPR_LeaseContractSetting WHERE ContID = @ContID AND CustID = @CustID AND RoomID = @RoomID AND CostID = @CostID"
                + " ORDER BY BeginDate | @ContID=7, @CustID=21, @RoomID=31, @CostID=100", l));
        }

        [Fact]
        public void BatchLeaseConFeesCalcCalculatesEachContractAndReportsEachFailure()
        {
            string[] sql;
            // An empty ContIDs is refused at once, before any SQL.
            Assert.Equal("false|没有选择合同", Site.Call("Class=RoomRental&Command=BatchLeaseConFeesCalc&ContIDs=", out sql));
            Assert.Empty(sql);
            // Each contract id is checked on its own. Every failure is listed after a <br>, and
            // the lead text gives the success count, 0 here.
            string answer = Site.Call("Class=RoomRental&Command=BatchLeaseConFeesCalc&ContIDs=7,8", out sql);
            Assert.Equal("false|合同费用计算成功 0 份<br>合同 7：没有有效合同，请输入新合同后再计算！<br>合同 8：没有有效合同，请输入新合同后再计算！", answer);
            Assert.Contains("RPC Proc_HSPR_LeaseContract_Base_Filter @SQLEx=N' and IsDelete = 0 and ContID = 7 '", sql);
            Assert.Contains("RPC Proc_HSPR_LeaseContract_Base_Filter @SQLEx=N' and IsDelete = 0 and ContID = 8 '", sql);
        }

        [Fact]
        public void CustomerLeaseExpireEndsEachSelectedStayAndRewritesTheRoomSigns()
        {
            string[] sql;
            // An empty AllData array is refused before any SQL.
            Assert.Equal("false|没有可退租的记录", Site.Call("Class=RoomRental&Command=CustomerLeaseExpire&AllData=[]", out sql));
            Assert.Empty(sql);
            string answer = Site.Call("Class=RoomRental&Command=CustomerLeaseExpire&AllData=[{\"LiveID\":\"11\",\"CustID\":\"21\",\"LeaseContID\":\"31\"},"
                + "{\"LiveID\":\"12\",\"CustID\":\"22\",\"LeaseContID\":\"32\"}]", out sql);
            Assert.Equal("true|退租成功", answer);
            // The stays are ended first, one UPDATE per LiveID in the order given, before any room
            // signs are recomputed.
            Assert.Equal("EXEC UPDATE Tb_HSPR_CustomerLive SET IsActive = 0, IsDelLive = 1 WHERE LiveID = @LiveID | @LiveID=11", sql[0]);
            Assert.Equal("EXEC UPDATE Tb_HSPR_CustomerLive SET IsActive = 0, IsDelLive = 1 WHERE LiveID = @LiveID | @LiveID=12", sql[1]);
            Assert.Contains("RPC Proc_HSPR_CustomerRoomSigns_Seach @CustID=22, @IsDelLive=0", sql);
            // With a LeaseContID present, the contract's room signs are rewritten as well, here to
            // empty with a room count of 0.
            Assert.Contains("RPC Proc_HSPR_LeaseContract_UpdateRoomSigns @CommID=3, @ContID=31, @RoomSigns=N'', @RoomCount=0", sql);
        }

        [Fact]
        public void CustomerLeaseExpireClearsTheRoomSignsOfACustomerLeftWithoutRooms()
        {
            string[] sql;
            Assert.Equal("true|退租成功", Site.Call("Class=RoomRental&Command=CustomerLeaseExpire&AllData=[{\"LiveID\":\"13\",\"CustID\":\"23\"}]", out sql));
            // Without a LeaseContID, only the customer's room signs are rewritten. Customer 23 has
            // no rooms left, so they become empty with a count of 0.
            Assert.Contains("RPC Proc_HSPR_Customer_UpdateRoomSigns @CommID=3, @CustID=23, @RoomSigns=N'', @RoomCount=0", sql);
        }

        [Fact]
        public void EditSingleDecorationInsertsWithANewIdElseUpdatesTheCommunitysRow()
        {
            string[] added, edited;
            string answer = Site.Call("Class=RoomRental&Command=EditSingleDecoration&ID=&TeamName=T1&Principal=", out added);
            // An empty ID makes an insert with a new 36-character id, read from the tenth
            // quote-split field of the answer. The empty Principal is bound as NULL.
            string id = answer.Split('"')[9];
            Assert.Equal(36, id.Length);
            Assert.Equal("EXEC INSERT INTO Tb_Single_Decoration (ID, CommID, AddUserID, AddDate, TeamName, Principal) VALUES (@ID, @CommID, @UserCode, GETDATE(), @TeamName, @Principal)"
                + " | @TeamName=N'T1', @Principal=NULL, @ID=N'" + id + "', @CommID=3, @UserCode=N'admin'", Assert.Single(added));
            // A given ID updates only the fields sent, here TeamName, and only on the row of the
            // request's community.
            Site.Call("Class=RoomRental&Command=EditSingleDecoration&ID=abc&TeamName=T2", out edited);
            Assert.Equal("EXEC UPDATE Tb_Single_Decoration SET EditUserID = @UserCode, EditDate = GETDATE(), TeamName = @TeamName WHERE ID = @ID AND CommID = @CommID"
                + " | @TeamName=N'T2', @ID=N'abc', @CommID=3, @UserCode=N'admin'", Assert.Single(edited));
        }

        [Fact]
        public void DelSingleDecorationDeletesTheGroupWithItsStaffAndSuppliers()
        {
            string[] sql;
            Site.Call("Class=RoomRental&Command=DelSingleDecoration&ID=abc", out sql);
            // Staff and material rows are removed by DecorationID before the group itself, in one
            // batch. Only the group delete checks the community.
            Assert.Equal("EXEC DELETE Tb_Single_DecorationStaff WHERE DecorationID = @ID; DELETE Tb_Single_DecorationMaterial WHERE DecorationID = @ID;"
                + " DELETE Tb_Single_Decoration WHERE ID = @ID AND CommID = @CommID | @ID=N'abc', @CommID=3", Assert.Single(sql));
        }
    }
}
