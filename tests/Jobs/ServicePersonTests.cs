/*
 * List is called with a person name and with empty sign and phone filters. The single query on the
 * view must carry the requested CommID and a substring match on PersonName, and the answer is an
 * empty page.
 */
using Xunit;

namespace Libraries.Tests
{
    public class ServicePersonTests
    {
        [Fact]
        public void ListPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=ServicePerson&Command=List&CommID=9&PersonSign=&PersonName=Zhao&Tel=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_ServPerson_Filter"));
            Assert.Contains("CommID=9", line);
            Assert.Contains("PersonName like ''%Zhao%''", line);
        }
    }
}
