using Xunit;

namespace Libraries.Tests
{
    public class IncidentUnitTests
    {
        [Fact]
        public void IncidentContentAddInsertsThePhraseForTheCommunity()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentUnit&Command=IncidentContentAdd&PhrasesCom=Call+back+tomorrow", out sql);
            Assert.Equal("true", answer);
            Assert.Contains("RPC Proc_HSPR_IncidentPhrases_Insert @CommID=3, @PhrasesCom=N'Call back tomorrow'", sql);
        }
    }
}
