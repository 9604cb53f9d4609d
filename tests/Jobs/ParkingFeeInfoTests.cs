/*
 * Checks GetList's filters on Tb_HSPR_ParkingFeeInfo and that an inserted certificate is found
 * again. CommIds becomes an exact community test, and CertificateName becomes a contains-match.
 */
using Xunit;

namespace Libraries.Tests
{
    public class ParkingFeeInfoTests
    {
        [Fact]
        public void GetListPagesTheTableWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=ParkingFeeInfo&Command=GetList&CommIds=12&CertificateName=Green&IssueDate=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("Tb_HSPR_ParkingFeeInfo"));
            Assert.Contains("CommID = 12", line);
            Assert.Contains("CertificateName like ''%Green%''", line);
        }

        [Fact]
        public void InsertedFeeInfoIsFoundByItsCertificate()
        {
            // Insert names no community, yet the later search under CommIds=3, the signed-in
            // community, finds the row. The space in H23a Licence is sent unencoded in the query
            // string.
            Assert.Equal("true", Site.Call("Class=ParkingFeeInfo&Command=Insert&CertificateName=H23a Licence&IssueDate=2024-03-01"));
            Assert.Contains("\"total\":1", Site.Call("Class=ParkingFeeInfo&Command=GetList&CommIds=3&CertificateName=H23a Licence&page=1&rows=10"));
        }
    }
}
