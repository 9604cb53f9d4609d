/*
 * Pins the INSERT and UPDATE text that Common.SqlHelper builds for a Tb_Key_Area row, and two
 * KernelDev job commands by their logged statements. The shared row mixes a quoted name, a date
 * and a LongTimeStamp, so the builders show their quoting, their date format and which properties
 * they skip.
 */
using System;
using Common;
using Model;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// Common.SqlHelper's SQL text from a row class (its search conditions are Libraries.SearchSql's, see
    /// LibrariesHelpersTests), and KernelDev's commands as the SQL Server stand-in's log shows them.
    /// </summary>
    public class CommonTests
    {
        static readonly Tb_Key_Area Area = new Tb_Key_Area { ID = "k1", LongTimeStamp = 5, CommID = 3, RoleName = "O'B", AddTime = new DateTime(2024, 1, 2, 3, 4, 5) };

        [Fact]
        public void InsertSqlWritesTheSetPropertiesButTheTimeStamp()
        {
            // LongTimeStamp is set but left out. Strings are N-prefixed with their quotes doubled,
            // and dates are written to the millisecond.
            Assert.Equal("INSERT INTO Tb_Key_Area ([ID],[CommID],[RoleName],[AddTime]) VALUES (N'k1',3,N'O''B','2024-01-02 03:04:05.000');", SqlHelper.GetInsertSql(Area));
        }

        [Fact]
        public void UpdateSqlSetsTheSetPropertiesOrTheNamedOnesForTheID()
        {
            Assert.Equal("UPDATE Tb_Key_Area SET [CommID] = 3,[RoleName] = N'O''B',[AddTime] = '2024-01-02 03:04:05.000' WHERE [ID] = N'k1';", SqlHelper.GetUpdateSql(Area));
            // Given a list of names, only those columns are set, matched regardless of case and
            // not in the list's order. An unset Remark is then written as NULL.
            Assert.Equal("UPDATE Tb_Key_Area SET [RoleName] = N'O''B',[Remark] = NULL WHERE [ID] = N'k1';", SqlHelper.GetUpdateSql(Area, new[] { "remark", "RoleName" }));
        }

        [Fact]
        public void KernelDevProcedureGoesWithItsParametersThroughAJob()
        {
            string[] sql;
            Site.Call("Class=Reception&Command=PaySubmit&CompensateCode=C'1", out sql);
            Assert.Equal("RPC Proc_Incident_CompensateSubmit @CompensateCode=N'C''1'", Assert.Single(sql));
        }

        [Fact]
        public void KernelDevQueryGoesWithItsParametersThroughAJob()
        {
            string[] sql;
            // The reason list stays a single parameter, and the command itself adds @TypeCode.
            Assert.Equal("[]", Site.Call("Class=Reception&Command=GetAssignUserList&ReasonCodeList=R1,R2&RoomState=已交付&CommID=3", out sql));
            string query = Assert.Single(sql);
            Assert.StartsWith("EXEC SELECT DISTINCT A.UserCode,A.UserName,A.DepName FROM view_Sys_User_Filter AS A ", query);
            Assert.EndsWith("AND C.CommID=@CommID ORDER BY A.DepName | @TypeCode=N'bf', @ReasonCodeList=N'R1,R2', @CommID=3", query);
        }
    }
}
