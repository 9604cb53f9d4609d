/*
 * Checks that IncidentContentAdd inserts a phrase for community 3. The "+" signs in the query
 * decode to spaces, and IncidentContentID is sent as 0.
 */
using Xunit;

namespace Libraries.Tests
{
    public class IncidentUnitTests
    {
        [Fact]
        public void IncidentContentAddInsertsThePhraseForTheCommunity()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentUnit&Command=IncidentContentAdd&PhrasesCom=Call+back+tomorrow&PhType=2", out sql);
            Assert.Equal("true", answer);
            Assert.Contains("RPC Proc_HSPR_IncidentPhrases_Insert @CommID=3, @IncidentContentID=0, @PhrasesCom=N'Call back tomorrow', @PhType=2", sql);
        }
    }
}
