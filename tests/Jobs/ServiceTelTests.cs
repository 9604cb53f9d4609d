/*
 * List pages the service numbers of the community named by CommID. The single query on the
 * community-info view must append AND CommID=9, and with no rows the answer is an empty page.
 */
using Xunit;

namespace Libraries.Tests
{
    public class ServiceTelTests
    {
        [Fact]
        public void ListPagesTheCommunitysServiceNumbers()
        {
            string[] sql;
            string answer = Site.Call("Class=ServiceTel&Command=List&CommID=9&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_Tb_HSPR_CommunityInfo_filter_CommServiceTel"));
            Assert.Contains("AND CommID=9", line);
        }
    }
}
