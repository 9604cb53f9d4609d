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
    }
}
