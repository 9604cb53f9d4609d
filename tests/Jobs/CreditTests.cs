/*
 * Checks that a credit-grade search turns the request's community, year, month, grade and page
 * into one call of the paging procedure and answers an empty grid.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CreditTests
    {
        [Fact]
        public void SearchCreditGradePagesTheGradesOfTheMonth()
        {
            string[] sql;
            string answer = Site.Call("Class=Credit&Command=SearchCreditGrade&CommID=7&CreYear=2024&CreMonth=5&GradeSign=A&page=2&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_HSPR_CreditGrade_CutPage"));
            Assert.Contains("and CommID = 7", line);
            // CreYear 2024 and CreMonth 5 join into MonthDate 202405, with the month padded to two
            // digits.
            Assert.Contains("and MonthDate = 202405", line);
            Assert.Contains("and GradeSign = ''A''", line);
            Assert.Contains("@PageIndex=2, @PageSize=10", line);
        }
    }
}
