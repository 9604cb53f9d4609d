/*
 * Runs the List command with audit-type and role-name filters through the test site. It expects an
 * empty page back and a single query on the filter view that carries both filters. Each filter's
 * quotes are doubled because the condition sits inside a SQL string literal.
 */
using Xunit;

namespace Libraries.Tests
{
    public class ReportMatterAuditSetTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=ReportMatterAuditSet&Command=List&AuditType=2&RoleName=boss&TypeName=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_ncidentAuditingSet_Filter"));
            Assert.Contains("AuditType = ''2''", line);
            Assert.Contains("RoleName like ''%boss%''", line);
        }
    }
}
