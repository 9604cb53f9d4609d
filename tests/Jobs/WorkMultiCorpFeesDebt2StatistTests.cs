using Xunit;

namespace Libraries.Tests
{
    public class WorkMultiCorpFeesDebt2StatistTests
    {
        [Fact]
        public void DoworkRegistersTheRunAndFiltersTheChosenCommunities()
        {
            WorkMultiCorpFeesDebt2Statist w = new WorkMultiCorpFeesDebt2Statist { SQLConnStr = new BasePage().ContionString_Burst_Charge_Main, strUserCode = "admin", iCorpID = 1, strCommIDs = "3,x,5", strCorpCostIDs = "11", strRoomStates = "", FeeDueDate1 = "2023-01-01", FeeDueDate2 = "2024-06-30", CutEndDate = "2024-06-30", FeesDateType = 1 };
            string[] sql;
            // BaseRunProcProcess.UpdateProcess reads back the progress row it wrote and updates it as the run goes.
            Assert.Equal("done", Site.Run(() => { w.Dowork(); return "done"; }, out sql));
            Assert.Contains(sql, l => l.StartsWith("EXEC UPDATE Tb_Pm_BuildProgressCount SET "));
            Assert.Contains("@CorpID=1, @CommID=0, @UserCode=N'admin', @StatName=N'账龄统计'", Assert.Single(sql, l => l.StartsWith("EXEC INSERT INTO Tb_HSPR_Statist")));
            Assert.Contains("@SQLEx=N' and IsDelete = 0  and CommID in (3,5) '", Assert.Single(sql, l => l.StartsWith("RPC Proc_HSPR_Community_Base_Filter ")));
            // the seeded community 3 is the one found: 15 steps for each of the 2 years and 6 for the community, then 1
            Assert.Contains("@PersonId=N'admin', @NowCount=0, @TotalCount=37", Assert.Single(sql, l => l.StartsWith("EXEC INSERT INTO Tb_Pm_BuildProgressCount ")));
        }
    }
}
