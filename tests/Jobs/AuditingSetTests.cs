/*
 * Checks that Save with an empty SetID still answers true and passes SurplusGame and RoundingNum
 * to the rounding-setting procedure.
 */
using Xunit;

namespace Libraries.Tests
{
    public class AuditingSetTests
    {
        [Fact]
        public void SaveInsertsTheSettingAndTheRoundingSetting()
        {
            string[] sql;
            string answer = Site.Call("Class=AuditingSet&Command=Save&SetID=&SurplusGame=2&RoundingNum=1", out sql);
            Assert.Equal("true", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_HSPR_FeesSurplusSetting_InsUpdate"));
            Assert.Contains("@RoundingNum=1", line);
            Assert.Contains("@SurplusGame=2", line);
        }
    }
}
