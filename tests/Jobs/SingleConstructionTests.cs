/*
 * GetList pages the single-construction table for one renovation. RenoID is matched exactly, as a
 * quoted literal with doubled quotes because it sits inside a SQL string.
 */
using Xunit;

namespace Libraries.Tests
{
    public class SingleConstructionTests
    {
        [Fact]
        public void GetListPagesTheTableForTheRequestedRenovation()
        {
            string[] sql;
            string answer = Site.Call("Class=SingleConstruction&Command=GetList&RenoID=R77&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("Tb_HSPR_SingleConstruction"));
            Assert.Contains("RenoID = ''R77''", line);
        }
    }
}
