/*
 * Checks that QualificationInfo's GetList pages Tb_HSPR_QualificationInfo for one organ, comparing
 * OrganCode 0102 exactly as a quoted string, so its leading zero is kept.
 */
using Xunit;

namespace Libraries.Tests
{
    public class QualificationInfoTests
    {
        [Fact]
        public void GetListPagesTheTableForTheRequestedOrgan()
        {
            string[] sql;
            string answer = Site.Call("Class=QualificationInfo&Command=GetList&OrganCode=0102&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("Tb_HSPR_QualificationInfo"));
            Assert.Contains("OrganCode = ''0102''", line);
        }
    }
}
