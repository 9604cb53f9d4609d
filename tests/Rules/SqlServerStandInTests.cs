using System;
using System.Data;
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
                var db = Site.Db();
                db.ExecuteSql("INSERT INTO Tb_Incident_Reception (ReceCode, ReceState) VALUES (@c, @s)", new SqlParameter("@c", "Rk24R"), new SqlParameter("@s", "x"));
                db.ExecuteSql("INSERT INTO Tb_Incident_Task (TaskCode, ReceCode, TaskState) VALUES (@t, @c, @s)",
                    new SqlParameter("@t", "Rk24T"), new SqlParameter("@c", "Rk24R"), new SqlParameter("@s", "已登记未提交"));
            });
            string[] sql;
            Assert.Equal("1", Site.Call("Class=Reception&Command=CancelReception&ReceCode=Rk24R", out sql));
            Site.Sql(() => state = Site.Db()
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

        // IF NOT EXISTS (..) BEGIN .. END: the supplier whose last cooperation period goes is back to State 1, no dates
        [Fact]
        public void IfExistsRunsItsBlockWhenTrue()
        {
            string supplier = null, period = null;
            DataRow row = null;
            Assert.Equal("true", Site.Call("Class=MaterialSupplierInfo&Command=SaveSupplierInfo&HidOpType=add&Id=&SupplierName=r29Acme&State=1"));
            Site.Sql(() => supplier = Site.Db().GetSingle("SELECT Id FROM Tb_Mt_Supplier WHERE SupplierName=@n", new SqlParameter("@n", "r29Acme")).ToString());
            Assert.Equal("true", Site.Call("Class=MaterialSupplierInfo&Command=AddSupplierCooperationPeriod&HidOpType=add&Id=&SupplierId=" + supplier + "&StartDate=2024-01-01&EndDate=2024-12-31"));
            Site.Sql(() => period = Site.Db().GetSingle("SELECT Id FROM Tb_Mt_CooperationPeriod WHERE SupplierId=@s", new SqlParameter("@s", supplier)).ToString());
            string[] sql;
            Assert.Equal("true", Site.Call("Class=MaterialSupplierInfo&Command=DeleteSupplierCooperationPeriod&Id=" + period, out sql));
            Site.Sql(() => row = Site.Db().Query("SELECT State, CooperateStartDate, CooperateEndDate FROM Tb_Mt_Supplier WHERE Id=@s", new SqlParameter("@s", supplier)).Tables[0].Rows[0]);
            Assert.Equal(new object[] { "1", DBNull.Value, DBNull.Value }, row.ItemArray);
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }

        // WHERE 1=1INSERT INTO ..: the number, then a new statement (the vacant-room save for all objects)
        [Fact]
        public void NumberFollowedByAWordEndsThere()
        {
            long rows = 0;
            Assert.Contains("\"result\":true", Site.Call("Class=CpComPatrols&Command=SaveProjectPoint_VacantRoom&ID=&CommID=3&BuildSnum=1,2&SysObjId=&CommType=&TaskTypeName="));
            Site.Sql(() => rows = Convert.ToInt64(Site.Db().GetSingle("SELECT COUNT(DISTINCT BuildSnum) FROM Tb_CP_Point_VacantRoom WHERE CommID=3 AND BuildSnum IN ('1','2')")));
            Assert.Equal(2, rows);
        }

        // the ideographic space between two words outside strings is a space
        [Fact]
        public void IdeographicSpaceIsWhitespace()
        {
            string[] sql;
            Site.Call("Class=CsEquipment&Command=GetEquipmentParameterSetting&Id=E1", out sql);
            Assert.Contains(sql, l => l.Contains("AND\u3000ep.EquipmentId"));
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }

        // a scalar function the stand-in doesn't hold is the database's own: logged, answers NULL, the rest comes back
        [Fact]
        public void UnknownFunctionAnswersNull()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Sys_Role (RoleCode, RoleName, DepCode) VALUES (@c, @n, '01')", new SqlParameter("@c", "r29R"), new SqlParameter("@n", "r29Guard")));
            string[] sql;
            string answer = Site.Call("Class=Visit&Command=GetRoleList&RoleName=Guard&page=1&rows=10", out sql);
            Assert.Contains("\"RoleName\":\"r29Guard\"", answer);
            Assert.Contains("FUNCTION funGetDepNames answers NULL", sql);
            Assert.DoesNotContain(sql, l => l.StartsWith("NOT RUN"));
        }
    }
}
