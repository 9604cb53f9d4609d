/*
 * Checks that a city search reads the Tb_City rows whose province name equals the request's
 * Province, and answers an empty JSON array when none match.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CsCityConfigurationTests
    {
        [Fact]
        public void SearchListsTheCitiesOfTheProvince()
        {
            string[] sql;
            string answer = Site.Call("Class=CsCityConfiguration&Command=Search&Province=Hubei", out sql);
            Assert.Equal("[]", answer);
            Assert.Contains("BATCH SELECT * FROM Tb_City WHERE ProName='Hubei'", sql);
        }
    }
}
