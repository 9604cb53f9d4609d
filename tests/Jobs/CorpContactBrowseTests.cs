/*
 * Checks that a delete answers "true" and hands the request's ContractID to the contact delete
 * procedure.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CorpContactBrowseTests
    {
        [Fact]
        public void DeleteRemovesTheContactOfTheRequest()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpContactBrowse&Command=delete&ContractID=12", out sql);
            Assert.Equal("true", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_Corp_Contact_Delete"));
            // The id appears unquoted because it is passed as a number.
            Assert.Contains("@ContractID=12", line);
        }
    }
}
