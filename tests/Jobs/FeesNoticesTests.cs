/*
 * Checks the daily collection reports of FeesNotices. DailyCommiss1 with hiIsSQLData=1 first runs
 * a build procedure for the signed-in community, user and date range, then pages the filter view;
 * hiIsSQLData=-1 only pages or prints. The printed reports write a text file under ApplicationPath
 * and return its name in the JSON answer. The last test reads that file back to check the text
 * placed from seeded rows.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;

namespace Libraries.Tests
{
    public class FeesNoticesTests
    {
        [Fact]
        public void DailyCommiss1BuildsTheDailyReportForTheDatesThenPagesIt()
        {
            string[] sql;
            string answer = Site.Call("Class=FeesNotices&Command=DailyCommiss1&hiIsSQLData=1&EditBeginDate=2020-01-01&EditEndDate=2020-01-31&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            // The build call passes the community and the requesting user, then the two request
            // dates as @StartDate and @EndDate.
            string build = Assert.Single(sql, l => l.StartsWith("RPC Proc_HSPR_FeesDailyCommiss_CreItem "));
            Assert.Contains("@CommID=3, @SearchUserCode=N'admin'", build);
            Assert.Contains("@StartDate=N'2020-01-01', @EndDate=N'2020-01-31'", build);
            // The page that follows is limited to the same requesting user.
            string page = Assert.Single(sql, l => l.Contains("view_HSPR_FeesDailyCommiss_Filter"));
            Assert.Contains("SearchUserCode = ''admin''", page);
        }

        [Fact]
        public void GetListPagesTheDailyReportOnTheChargeDatabase()
        {
            // the signed-in database is put out of reach (in the class's own BasePage field, which hides PubInfo.Bp):
            // the page must come from the charge database all the same
            string[] sql;
            string answer = Site.Run(() =>
            {
                FeesNotices f = new FeesNotices();
                // GetField with these flags finds the private Bp declared on FeesNotices, and if
                // that field is missing it returns null and GetValue throws.
                BasePage bp = (BasePage)typeof(FeesNotices).GetField("Bp", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                bp.LoginSQLConnStr = "Data Source=127.0.0.1,1;Initial Catalog=HM_Main;User ID=sa;Password=stand-in;Connect Timeout=2";
                DataTable t = new DataTable();
                foreach (string c in new[] { "hiIsSQLData", "page", "rows" })
                    t.Columns.Add(c);
                // The single request row gives hiIsSQLData=-1, page 3 and 15 rows, which the
                // expected call shows as @PageIndex=3 and @PageSize=15.
                t.Rows.Add("-1", "3", "15");
                return f.Operate("DailyCommiss3", t);
            }, out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            // The whole statement is matched. The filter query is passed as @StrCondition with its
            // quotes doubled, sorted by IID, and limited to community 3 and user admin from the
            // sign-in.
            Assert.Equal("RPC Proc_System_TurnPage @FldName=N'*', @PageSize=15, @PageIndex=3, @FldSort=N'IID', @Sort=0, @StrCondition=N'SELECT * FROM view_HSPR_FeesDailyCommiss_Bill_Filter"
                + " WHERE 1=1  and CommID = 3 and SearchUserCode = ''admin'' ', @Id=N'IID', @PageCount=NULL OUTPUT, @Counts=NULL OUTPUT", Assert.Single(sql));
        }

        // the printed daily reports pick their sections by DailyType (the summary's header and cost rows, the items')
        [Fact]
        public void PrintedDailyReportsSelectTheirRowsByDailyType()
        {
            string[] summary, items;
            // ApplicationPath is the temp folder, escaped for the query string, and the printed
            // file is written under it.
            string folder = "&ApplicationPath=" + Uri.EscapeDataString(Path.GetTempPath());
            // Each print command must answer with its expected FileName in the JSON.
            Assert.Contains("\"FileName\":\"收款报表.txt\"", Site.Call("Class=FeesNotices&Command=PrintDailyCommiss1&hiIsSQLData=-1" + folder, out summary));
            Assert.Contains("\"FileName\":\"收款日报(费用项目).txt\"", Site.Call("Class=FeesNotices&Command=PrintDailyCommiss2&hiIsSQLData=-1&hiIsDetail=0" + folder, out items));
            // The summary reads rows with DailyType below 10 through the section procedure, and
            // the items report reads rows with DailyType above 0 through the daily procedure.
            Assert.Contains(summary, l => l.StartsWith("RPC Proc_HSPR_FeesDailyCommissSec_Filter") && l.Contains("and DailyType < 10"));
            Assert.Contains(items, l => l.StartsWith("RPC Proc_HSPR_FeesDailyCommiss_Filter") && l.Contains("and DailyType > 0"));
            Assert.DoesNotContain(summary.Concat(items), l => l.StartsWith("NOT RUN"));
        }

        // the printed summary titles itself from its header row and prints each cost row's bill count; the detail list
        // takes its user, type and cost from the daily row it names
        [Fact]
        public void DailyReportsReadTheirTitleAndConditionsFromTheirRows()
        {
            // The seeded rows below carry this user's community 9201 and code t9201, which the
            // reports filter by.
            const string user = "LoginUserCode=t9201;LoginUserName=T;LoginCommID=9201;LoginCorpID=1;LoginOrganCode=01";
            // Seeds a DailyType 1 header row with the names used in the title and a DailyType 10
            // cost row with bill count 9. It also seeds a daily row with DailyID 9201, DailyType 9
            // and cost 77, plus a detail row with that same type and cost.
            Site.Sql(() => Site.Db().ExecuteSql(
                "INSERT INTO view_HSPR_FeesDailyCommissSec_Filter (CommID, SearchUserCode, DailyType, CustTypeName, ChargeTypeName, RegionName, BuildName) VALUES (9201, 't9201', 1, 'CT9201', 'CH9201', 'R9201', 'B9201'); "
                + "INSERT INTO view_HSPR_FeesDailyCommissSec_Filter (CommID, SearchUserCode, DailyType, CostName, BillNum) VALUES (9201, 't9201', 10, 'Water', 9); "
                + "INSERT INTO view_HSPR_FeesDailyCommiss_Filter (CommID, SearchUserCode, DailyID, DailyType, CostID) VALUES (9201, 't9201', 9201, 9, 77); "
                + "INSERT INTO view_HSPR_FeesDailyCommissDetail_Filter (IID, CommID, SearchUserCode, DailyType, FlagType, CostID) VALUES (9201, 9201, 't9201', 9, 4, 77)"));
            string[] print, detail;
            string answer = Site.Call("Class=FeesNotices&Command=PrintDailyCommiss1&hiIsSQLData=-1&ApplicationPath=" + Uri.EscapeDataString(Path.GetTempPath()), out print, user);
            // EtFileName in the answer names the written file inside the temp folder, and the
            // file's whole text is read back.
            string file = File.ReadAllText(Path.Combine(Path.GetTempPath(), System.Text.RegularExpressions.Regex.Match(answer, "\"EtFileName\":\"([^\"]+)\"").Groups[1].Value));
            Assert.Contains(" 组团区域:R9201 楼宇:B9201 客户类别:CT9201 收费类型:CH9201", file);
            // Cell lines are tab-separated, and row 7, column 3 holds the cost name. Carriage
            // returns are dropped so that the match works with either line-ending style.
            Assert.Contains("Cell\t7\t3\tWater\n", file.Replace("\r", ""));
            // Row 7, column 29 holds that cost row's BillNum, which is 9.
            Assert.Contains("Cell\t7\t29\t9\n", file.Replace("\r", ""));
            // hiDailyID=9201 names the seeded daily row, and the page must count exactly one row:
            // the detail with DailyType 9 and CostID 77.
            Assert.StartsWith("{\"total\":1,", Site.Call("Class=FeesNotices&Command=DailyCommissDetail&hiIsSQLData=-1&hiDailyID=9201&page=1&rows=10", out detail, user));
            Assert.DoesNotContain(print.Concat(detail), l => l.StartsWith("NOT RUN"));
        }
    }
}
