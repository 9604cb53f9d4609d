/*
 * Checks that Save with push enabled looks up the signed-in corp through the corp filter
 * procedure, and refuses when that corp lacks the app service.
 */
using Xunit;

namespace Libraries.Tests
{
    public class AppPushSetupTests
    {
        [Fact]
        public void SaveLooksUpTheSignedInCorpAndRefusesWithoutIt()
        {
            string[] sql;
            string answer = Site.Call("Class=AppPushSetup&Command=Save&IID=&IsAppPushMsg=1&PropertyAppKey=k&PropertyAppSecret=s&CustAppKey=&CustAppSecret=", out sql);
            Assert.Equal("false|保存失败，公司未开通物业APP服务，不能启用消息推送", answer);     // the seeded corp 1 has no app service (MobileSnum)
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_System_Corp_Base_Filter"));
            // The corp is chosen by the session's CorpID 1, not by anything in the request.
            Assert.Contains("@SQLEx=N' and CorpID = 1 '", line);
        }
    }
}
