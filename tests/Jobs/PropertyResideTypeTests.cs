/*
 * Checks that PropertyResideType's List pages Tb_HSPR_PropertyResideType with ResideName as a
 * contains-match on the bracketed column, and answers an empty page when nothing matches.
 */
using Xunit;

namespace Libraries.Tests
{
    public class PropertyResideTypeTests
    {
        [Fact]
        public void ListPagesTheTableWithTheRequestFilter()
        {
            string[] sql;
            string answer = Site.Call("Class=PropertyResideType&Command=List&ResideName=Villa&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("Tb_HSPR_PropertyResideType"));
            Assert.Contains("[ResideName] LIKE ''%Villa%''", line);
        }
    }
}
