/*
 * Exercises the static helpers of AppGlobal, BaseModel, BaseFun, BaseGetData, JSONHelper,
 * EasyUiTree and SqlBuilderHelper on small in-memory rows and tables, and checks the statements
 * logged by the few that reach the database. Bad input falls back to 0, 1900-01-01 or the given
 * default instead of throwing. Text meant for SQL has its quotes doubled and its wildcards
 * bracketed. Search conditions are built from a row of request values paired with a kind per
 * field.
 */
using System;
using System.Data;
using Model;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// The helpers of src/Libraries/ that many jobs rest on: conversions, SQL text values, dates, search conditions,
    /// the paging procedure and the EasyUI answers.
    /// </summary>
    public class LibrariesHelpersTests
    {
        /// <summary>
        /// Builds a one-row table from alternating name and value pairs, with every column
        /// string-typed.
        /// </summary>
        static DataRow Row(params string[] namesAndValues)
        {
            DataTable dt = new DataTable();
            DataRow dr = dt.NewRow();
            for (int i = 0; i < namesAndValues.Length; i += 2)
            {
                dt.Columns.Add(namesAndValues[i]);
                dr[namesAndValues[i]] = namesAndValues[i + 1];
            }
            dt.Rows.Add(dr);
            return dr;
        }

        [Fact]
        public void NumberConversionsGiveZeroOnBadInput()
        {
            // StrToInt trims spaces. A value past int range gives 0 rather than wrapping, while
            // StrToLong reads it.
            Assert.Equal(new[] { 7, 0, 0, 0 }, new[] { AppGlobal.StrToInt(" 7 "), AppGlobal.StrToInt("12a"), AppGlobal.StrToInt(null), AppGlobal.StrToInt("99999999999") });
            Assert.Equal(99999999999L, AppGlobal.StrToLong("99999999999"));
            // StrToDec accepts thousands separators, but a second decimal point makes the whole
            // value 0. ChkNum passes a signed decimal and turns anything that is not a number into
            // "0".
            Assert.Equal(new[] { 1234.5m, 0m }, new[] { AppGlobal.StrToDec("1,234.50"), AppGlobal.StrToDec("1.2.3") });
            Assert.Equal(new[] { "-2.5", "0" }, new[] { AppGlobal.ChkNum("-2.5"), AppGlobal.ChkNum("1 or 1=1") });
        }

        [Fact]
        public void DateConversionsGive1900OnBadInput()
        {
            // Month 13 is not rolled into the next year; it gives the fallback date.
            Assert.Equal(new DateTime(1900, 1, 1), AppGlobal.StrToDate("2024-13-01"));
            Assert.Equal(new[] { "2024-02-05", "1900-01-01" }, new[] { AppGlobal.StrDateToDate("2024/2/5"), AppGlobal.StrDateToDate("") });
            // Single-digit parts are padded, and missing seconds become 00.
            Assert.Equal("2024-02-05 07:08:00", AppGlobal.StrDateToDateHMS("2024-2-5 7:08"));
        }

        [Fact]
        public void RequestRowFillsTheModelAndBadValuesKeepTheDefault()
        {
            DataRow dr = Row("CommId", "x", "CustId", "", "IsCharge", "1", "ActivitiesEndDate", "2024-05-06", "ActivitiesTheme", "t");
            // A bad number leaves the int default 0, an empty cell leaves a nullable at null, and
            // a date with no time is read as midnight.
            Tb_HSPR_CommActivities_New m = BaseModel<Tb_HSPR_CommActivities_New>.ToModel(dr);
            Assert.Equal(0, m.CommId);
            Assert.Null(m.CustId);
            Assert.Equal(1, m.IsCharge);
            Assert.Equal(new DateTime(2024, 5, 6), m.ActivitiesEndDate);
            Assert.Equal("t", m.ActivitiesTheme);
            // GetCellValue falls back to 5 both for a missing column and for a value that does not
            // parse, and reads 1 from IsCharge.
            Assert.Equal(new[] { 5, 5, 1 }, new[] { AppGlobal.GetCellValue(dr, "Missing", 5), AppGlobal.GetCellValue(dr, "CommId", 5), AppGlobal.GetCellValue(dr, "IsCharge", 5) });
        }

        [Fact]
        public void QuotesAreDoubledAndLikeWildcardsBracketed()
        {
            Assert.Equal(new[] { "O''Brien", "" }, new[] { AppGlobal.ChkStr("O'Brien"), AppGlobal.ChkStr(null) });
            // Each of %, _ and [ is wrapped in brackets so LIKE matches it literally. A closing ]
            // is left alone, since only an opening bracket starts a set.
            Assert.Equal("5[%][_][[]x]'", AppGlobal.ToWildcard("5%_[x]'"));   // quotes are ChkStr's
            // The text is split on commas, and each item is trimmed, quoted and has its inner
            // quote doubled, so " b'" becomes 'b'''.
            Assert.Equal("'a','b'''", AppGlobal.replaceStr("a, b'"));
            // Quotes, comment markers, semicolons and spaces are all removed, leaving only the
            // letters.
            Assert.Equal("xy", AppGlobal.CutSqlStr(" x';--/*y*/ "));
        }

        [Fact]
        public void AddMonthKeepsTheSplitDayWithinTheMonth()
        {
            // The second argument is a split day and the third a month count. The result takes the
            // split day, not the start date's day, held to the target month's last day, and keeps
            // the time of day. A 31st moved one month lands on the 29th of a leap February; a 20th
            // with split 15 moved two months gives the 15th; a 5th with split 31 moved back two
            // months gives the 30th.
            Assert.Equal(new DateTime(2024, 2, 29, 10, 30, 0), AppGlobal.AddMonth(new DateTime(2024, 1, 31, 10, 30, 0), 31, 1));
            Assert.Equal(new DateTime(2024, 2, 15), AppGlobal.AddMonth(new DateTime(2023, 12, 20), 15, 2));
            Assert.Equal(new DateTime(2023, 11, 30), AppGlobal.AddMonth(new DateTime(2024, 1, 5), 31, -2));
        }

        [Fact]
        public void CompDateDayCountsCalendarDays()
        {
            // Only the date parts count. From a leap-year 28 February to 1 March is 2 days, a
            // later first date gives a negative count, and two hours across midnight still count
            // as one day.
            Assert.Equal(2, AppGlobal.CompDateDay("2024-02-28", "2024-03-01"));
            Assert.Equal(-1, AppGlobal.CompDateDay(new DateTime(2023, 3, 1), new DateTime(2023, 2, 28)));
            Assert.Equal(1, AppGlobal.CompDateDay(new DateTime(2024, 1, 1, 23, 0, 0), new DateTime(2024, 1, 2, 1, 0, 0)));
        }

        [Fact]
        public void CheckDateAndGetMaxDayKeepTheDayWithinTheMonth()
        {
            Assert.Equal(new[] { 28, 29 }, new[] { AppGlobal.GetMaxDay(new DateTime(2023, 2, 10)), AppGlobal.GetMaxDay(new DateTime(2024, 2, 10)) });
            // A day past the month's end is pulled back to the last day. An out-of-range month is
            // held to 12 and day 0 is raised to 1.
            Assert.Equal(new DateTime(2023, 2, 28), AppGlobal.CheckDate(2023, 2, 31));
            Assert.Equal(new DateTime(2023, 12, 1), AppGlobal.CheckDate(2023, 13, 0));
            // The string overload clamps the same way but answers text, so day 30 of a leap
            // February gives the 29th.
            Assert.Equal("2024-02-29", AppGlobal.CheckDate("2024", "2", "30"));
        }

        [Fact]
        public void SearchConditionsOfTextAndNumbers()
        {
            DataRow dr = Row("Name", "O'B%", "CommID", "3", "FrequencyTitle", "全部", "CloseReason", "", "Type_Name", "A", "PlanState", "2", "IsClose", "x");
            // Each pair names a row column and a kind. like wraps the quote-doubled value in % and
            // brackets its own %. = and string= compare as quoted text, and int as a bare number.
            // An empty value, a non-number for int, a column missing from the row, and the
            // FrequencyTitle value here each add nothing. repeatstring= turns Type_Name into
            // [Type].
            string where = BaseFun.ConvertSearchSql(dr, new[,] { { "Name", "like" }, { "CommID", "=" }, { "FrequencyTitle", "string=" }, { "CloseReason", "string=" },
                { "Type_Name", "repeatstring=" }, { "PlanState", "int" }, { "IsClose", "int" }, { "Missing", "string" } });
            Assert.Equal(" AND [Name] LIKE '%O''B[%]%' AND [CommID] = '3' AND [Type] = 'A' AND [PlanState] = 2", where);
        }

        [Fact]
        public void SearchConditionsOfDateRanges()
        {
            DataRow dr = Row("BeginTimeStart", "2024-01-05", "BeginTimeEnd", "2024-01-31", "StartDidBeginTime", "2024-1-1 8:30", "EndDidBeginTime", "bad");
            // The column comes from the field name with its Start or End part removed. A mindate
            // adds >= with its time, or midnight if none is given. A maxdate adds < the next day,
            // so an end of 31 January gives < 1 February and the whole last day is included. An
            // unparsable date adds nothing.
            string where = BaseFun.ConvertSearchSql(dr, new[,] { { "BeginTimeStart", "mindate" }, { "BeginTimeEnd", "maxdate" }, { "StartDidBeginTime", "mindate" }, { "EndDidBeginTime", "maxdate" } });
            Assert.Equal(" AND [BeginTime] >= '2024-01-05 00:00:00' AND [BeginTime] < '2024-02-01' AND [DidBeginTime] >= '2024-01-01 08:30:00'", where);
        }

        [Fact]
        public void GetListPagesTheViewThroughTheTurnPageProcedure()
        {
            int pageCount = 9, counts = 9;
            DataSet ds = null;
            // The view name goes into the SELECT passed as @StrCondition, with the caller's
            // condition after WHERE 1=1. The OUTPUT counts come back as 0, and the empty set still
            // serializes as total 0.
            string[] sql = Site.Sql(() => ds = BaseGetData.GetList(new BasePage().LoginSQLConnStr, out pageCount, out counts, " AND CommID = 9103", 2, 20, "CustID", 1, "view_HSPR_Customer_Filter", "CustID"));
            Assert.Equal("RPC Proc_System_TurnPage @FldName=N'*', @PageSize=20, @PageIndex=2, @FldSort=N'CustID', @Sort=1, @StrCondition=N'SELECT * FROM view_HSPR_Customer_Filter WHERE 1=1  AND CommID = 9103', @Id=N'CustID', @PageCount=NULL OUTPUT, @Counts=NULL OUTPUT", Assert.Single(sql));
            Assert.Equal(new[] { 0, 0 }, new[] { pageCount, counts });
            Assert.Equal("{\"total\":0,\"rows\":[]}", JSONHelper.ToEasyUiGrid(ds));

            // GetDefinitionList sends the caller's SELECT unchanged and adds no WHERE.
            sql = Site.Sql(() => BaseGetData.GetDefinitionList(new BasePage().LoginSQLConnStr, out pageCount, out counts, 1, 10, "CommID", 0, "SELECT CommID FROM Tb_HSPR_Community", "CommID"));
            Assert.Contains("@StrCondition=N'SELECT CommID FROM Tb_HSPR_Community', ", Assert.Single(sql));
        }

        [Fact]
        public void EasyUiGridTakesTheTotalFromTheSecondTable()
        {
            DataSet ds = new DataSet();
            DataTable rows = ds.Tables.Add("T");
            rows.Columns.Add("Name");
            rows.Columns.Add("D", typeof(DateTime));
            rows.Columns.Add("N", typeof(int));
            rows.Rows.Add("a", new DateTime(2024, 1, 2, 3, 4, 5), DBNull.Value);
            // With a single table the total is its row count. Dates are written to the second, and
            // DBNull becomes JSON null.
            Assert.Equal("{\"total\":1,\"rows\":[{\"Name\":\"a\",\"D\":\"2024-01-02 03:04:05\",\"N\":null}]}", JSONHelper.ToEasyUiGrid(ds));
            // When a second table is present, its first cell (TotalSize 57 here) replaces the row
            // count. A null DataSet still answers an empty grid.
            ds.Tables.Add("RetTotal").Columns.Add("TotalSize", typeof(int));
            ds.Tables[1].Rows.Add(57);
            Assert.StartsWith("{\"total\":57,\"rows\":[{\"Name\":\"a\",", JSONHelper.ToEasyUiGrid(ds));
            Assert.Equal("{\"total\":0,\"rows\":[]}", JSONHelper.ToEasyUiGrid(null));
        }

        [Fact]
        public void TreeNestsChildrenUnderTheirParentsAndOrphansAreRoots()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("Id");
            dt.Columns.Add("Name");
            dt.Columns.Add("Pid");
            dt.Columns.Add("Code");
            dt.Rows.Add("1", "Root", "0", "c1");
            dt.Rows.Add("2", "Child", "1", "c2");
            dt.Rows.Add("3", "Orphan", "9", "c3");
            // A Pid of 0 marks a root, and a row whose parent is absent also becomes a root. The
            // extra Code column is copied both onto the node and into attributes, and a node with
            // no children has no children key.
            Assert.Equal("[{\"Code\":\"c1\",\"id\":\"1\",\"text\":\"Root\",\"attributes\":{\"Code\":\"c1\"},\"children\":[{\"Code\":\"c2\",\"id\":\"2\",\"text\":\"Child\",\"attributes\":{\"Code\":\"c2\"}}]},"
                + "{\"Code\":\"c3\",\"id\":\"3\",\"text\":\"Orphan\",\"attributes\":{\"Code\":\"c3\"}}]",
                new EasyUiTree().GetTreeJsonByTable(dt, "Id", "Name", "Pid", "0", "Code"));
        }

        [Fact]
        public void NextBillNumberAddsOneKeepingTheWidth()
        {
            // The last run of digits is increased by one and padded to its old width, growing only
            // on overflow: 99 becomes 100, and NO.12-09 becomes NO.12-10. Text with no digits
            // comes back unchanged.
            Assert.Equal(new[] { "A0100", "100", "NO.12-10", "A" }, new[] { AppGlobal.GetAddBillsSign("A0099"), AppGlobal.GetAddBillsSign("99"), AppGlobal.GetAddBillsSign("NO.12-09"), AppGlobal.GetAddBillsSign("A") });
        }

        [Fact]
        public void JsonRowsBecomeStringColumnsAndNullsStayEmpty()
        {
            // Columns are the keys of all rows in first-seen order. Numbers are stored as their
            // text. A JSON null and a key absent from a row both give DBNull, and a nested object
            // is kept as its JSON text.
            DataTable dt = JSONHelper.JsonToDataTable("[{\"a\":1.5,\"b\":null},{\"a\":\"x\",\"c\":{\"d\":1}}]");
            Assert.Equal(new[] { "a", "b", "c" }, new[] { dt.Columns[0].ColumnName, dt.Columns[1].ColumnName, dt.Columns[2].ColumnName });
            Assert.Equal(new object[] { "1.5", DBNull.Value, DBNull.Value }, dt.Rows[0].ItemArray);
            Assert.Equal(new object[] { "x", DBNull.Value, "{\"d\":1}" }, dt.Rows[1].ItemArray);
        }

        [Fact]
        public void ChosenIDsReplaceTheUsersOldOnesInOneTransaction()
        {
            // Only positive numbers are kept and repeats are dropped, so 7,0,x,8,7 gives 7 and 8,
            // each as its own @i parameter in one multi-row INSERT. The DELETE of the user's old
            // rows and that INSERT run between a single BEGIN and COMMIT.
            string[] sql = Site.Sql(() => AppGlobal.InsCostID("7,0,x,8,7", "S1", "admin", "Opt", new BasePage().LoginSQLConnStr));
            Assert.Equal(new[] { "TRAN BEGIN", "EXEC DELETE FROM Tb_HSPR_CostItemOpt WHERE OptUserCode = @OptUserCode | @OptUserCode=N'admin', @OptCode=N'Opt', @StanIDs=N'S1'",
                "EXEC INSERT INTO Tb_HSPR_CostItemOpt(OptUserCode, OptCode, CostID, StanIDs) VALUES (@OptUserCode, @OptCode, @i0, @StanIDs), (@OptUserCode, @OptCode, @i1, @StanIDs) | @OptUserCode=N'admin', @OptCode=N'Opt', @StanIDs=N'S1', @i0=7, @i1=8",
                "TRAN COMMIT" }, sql);
        }

        [Fact]
        public void BuiltInsertNamesTheClassesTableAndLeavesUnsetValuesOutThroughAJob()
        {
            string[] sql;
            // The columns come in name order. AddUserId is filled by the job rather than the
            // request, and because the ID and AddTime vary between runs, only the text around them
            // is checked.
            Site.Call("Class=Emergency&Command=SaveEmergencyType&OpType=insert&IsDelete=0", out sql);
            string insert = Assert.Single(sql);
            Assert.StartsWith("BATCH INSERT INTO Tb_Emergency_Type([AddTime],[AddUserId],[ID],[IsDelete]) VALUES('", insert);   // UpdateTime unset, DelTime null
            Assert.Contains("',N'admin',N'", insert);
            Assert.EndsWith("',0);", insert);
        }

        [Fact]
        public void BuiltUpdateSetsAllButTheKeyAndExcludedOrOnlyTheIncluded()
        {
            var m = new ELBELIA.Model.Cp.Tb_CP_RiskLevel { ID = "r1", AddUserId = "u'1", AddTime = new DateTime(2024, 1, 2), OperationTime = new DateTime(2024, 1, 3, 4, 5, 6) };
            // The fourth argument excludes the columns it names. The fifth, when not empty, keeps
            // only the columns it names, matched regardless of case. Either way the key goes into
            // WHERE only, and an unset property such as DelTime is dropped even when it is listed.
            Assert.Equal("UPDATE Tb_CP_RiskLevel SET [OperationTime]='2024-01-03 04:05:06.000' WHERE [ID]=N'r1';", SqlBuilderHelper.GetUpdateSql(m, "Tb_CP_RiskLevel", "ID", "AddTime,AddUserId", ""));
            Assert.Equal("UPDATE Tb_CP_RiskLevel SET [AddUserId]=N'u''1' WHERE [ID]=N'r1';", SqlBuilderHelper.GetUpdateSql(m, "Tb_CP_RiskLevel", "ID", "", "adduserid,DelTime"));
        }
    }
}
