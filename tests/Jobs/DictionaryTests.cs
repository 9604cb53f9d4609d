/*
 * Checks that the dictionary list pages the table picked by DListDictionarySort, here Color giving
 * Tb_Dictionary_Color, filtered to names containing the request's DictionaryName.
 */
using Xunit;

namespace Libraries.Tests
{
    public class DictionaryTests
    {
        [Fact]
        public void DictionaryListPagesTheRequestedDictionaryByName()
        {
            string[] sql;
            string answer = Site.Call("Class=Dictionary&Command=DictionaryList&DictionaryName=Red&DListDictionarySort=Color&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_System_TurnPage"));
            Assert.Contains("FROM Tb_Dictionary_Color WHERE", line);
            Assert.Contains("And DictionaryName like ''%Red%''", line);
        }
    }
}
