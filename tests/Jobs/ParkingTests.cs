/*
 * Checks the filters that Parking's search puts on view_HSPR_Parking_Filter. The query is limited
 * to the signed-in community and to spaces not marked deleted, with a null IsDelete counted as 0,
 * and the names become contains-matches.
 */
using Xunit;

namespace Libraries.Tests
{
    public class ParkingTests
    {
        [Fact]
        public void SearchPagesTheParkingSpacesWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Parking&Command=search&ParkName=A1&CustName=Zhao&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_Parking_Filter"));
            Assert.Contains("CommID = 3 and isnull(IsDelete,0) = 0", line);
            Assert.Contains("ParkName like ''%A1%''", line);
            Assert.Contains("CustName like ''%Zhao%''", line);
        }

        // the sale filter is read from IsSale, the field the request carries
        [Fact]
        public void SearchFiltersTheSpacesReservedForSale()
        {
            string[] sql;
            Assert.Equal("{\"total\":0,\"rows\":[]}", Site.Call("Class=Parking&Command=search&IsSale=1&page=1&rows=10", out sql));
            // IsSale=1 becomes a test on ReserveSale, with null read as 0, so spaces where it is
            // unset count as not reserved.
            Assert.Contains("ISNULL(ReserveSale,0)=1", Assert.Single(sql, l => l.Contains("view_HSPR_Parking_Filter")));
        }
    }
}
