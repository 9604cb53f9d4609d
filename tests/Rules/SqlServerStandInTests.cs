using System.Data.SqlClient;
using System.Text.RegularExpressions;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// The T-SQL forms the jobs rest on, as SQL Server's stand-in runs them on its tables: the answers carry the
    /// rows and the rows changed, so what one job writes the next one finds.
    /// </summary>
    public class SqlServerStandInTests
    {
        [Fact]
        public void JobsFindWhatTheyWrote()
        {
            string[] sql;
            // ISNULL(MAX(Sort),0)+1 answers one int row where no plan is
            Assert.Equal("1", Site.Call("Class=CsEquipment&Command=GetPlanMaxSort_Inspection&CommId=61"));

            // N'..' strings and a date in an INSERT: one row written; the UPDATE with GETDATE() then finds it
            Assert.Contains("\"result\":true", Site.Call("Class=Key_Area&Command=Save&OpType=Add&CommID=61&RoleName=Guard", out sql));
            string id = Regex.Match(sql[0], @"VALUES \(N'([^']+)'").Groups[1].Value;
            Assert.Contains("\"result\":true", Site.Call("Class=Key_Area&Command=Del&idList=" + id, out sql));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }

        [Fact]
        public void VariableScriptsCarryTheirValuesToLaterStatements()
        {
            // CancelReception: DECLARE @n; UPDATE ..; SET @n=@@ROWCOUNT; IF @n>0 UPDATE ..; SELECT @n
            string state = null;
            Site.Sql(() =>
            {
                var db = new ELBELIA.DBUtility.DbHelperSQLP(new BasePage().LoginSQLConnStr);
                db.ExecuteSql("INSERT INTO Tb_Incident_Reception (ReceCode, ReceState) VALUES (@c, @s)", new SqlParameter("@c", "Rk24R"), new SqlParameter("@s", "x"));
                db.ExecuteSql("INSERT INTO Tb_Incident_Task (TaskCode, ReceCode, TaskState) VALUES (@t, @c, @s)",
                    new SqlParameter("@t", "Rk24T"), new SqlParameter("@c", "Rk24R"), new SqlParameter("@s", "已登记未提交"));
            });
            string[] sql;
            Assert.Equal("1", Site.Call("Class=Reception&Command=CancelReception&ReceCode=Rk24R", out sql));
            Site.Sql(() => state = new ELBELIA.DBUtility.DbHelperSQLP(new BasePage().LoginSQLConnStr)
                .GetSingle("SELECT TaskState FROM Tb_Incident_Task WHERE TaskCode=@t", new SqlParameter("@t", "Rk24T")).ToString());
            Assert.Equal("已撤销", state);
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }

        [Fact]
        public void EachWriteSetsANewRowVersion()
        {
            string[] sql;
            Site.Call("Class=Key_Area&Command=Save&OpType=Add&CommID=62&RoleName=Rk24Guard", out sql);
            string id = Regex.Match(sql[0], @"VALUES \(N'([^']+)'").Groups[1].Value;
            string stamp = Regex.Match(Site.Call("Class=Key_Area&Command=GetModel&ID=" + id), "\"LongTimeStamp\":(\\d+)").Groups[1].Value;
            string edit = "Class=Key_Area&Command=Save&OpType=Edit&ID=" + id + "&CommID=62&RoleName=Rk24Gate&LongTimeStamp=" + stamp;
            Assert.Contains("\"result\":true", Site.Call(edit));
            Assert.Contains("当前数据已被其他用户修改!", Site.Call(edit));      // the edit moved the row version on
        }
    }
}
