/*
 * Checks customer searches and access cards: the owner and room searches build their filters from
 * the request, and a card saved for a household is then found by that household's card list.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CustomerTests
    {
        [Fact]
        public void SearchCustomerPagesTheOwnersWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Customer&Command=searchcustomer&CustName=Wang&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_Customer_LiveFilter"));
            // Community 3 is not in the request, so it comes from the call's context rather than
            // from the query string.
            Assert.Contains("CommID = 3 and IsDelete = 0", line);
            Assert.Contains("LiveType1 = 1", line);
            Assert.Contains("CustName  like ''%Wang%''", line);
        }

        [Fact]
        public void SavedAccessCardShowsInTheHouseholdsCardList()
        {
            // The save answers a non-empty string; the list below reads the card back by the same
            // customer, holding and company.
            Assert.NotEqual("", Site.Call("Class=Customer&Command=SaveCustCard&OpType=Add&CustId=9231&HoldId=CcHold1&CardNum=CcNum1&AddCompany=CcCompany&RelationshipsName=Tenant"));
            string list = Site.Call("Class=Customer&Command=SearchAccessCardList&CustID=9231&HoldID=CcHold1&AddCompany=CcCompany&page=1&rows=10");
            Assert.StartsWith("{\"total\":1,", list);
            Assert.Contains("\"CardNum\":\"CcNum1\"", list);
        }

        [Fact]
        public void SearchRoomContainFiltersTheAreaFromItsStart()
        {
            string[] sql;
            Assert.StartsWith("{\"total\":", Site.Call("Class=Customer&Command=searchroomcontain&PropertyStartArea=50&page=1&rows=10", out sql));
            // Only the start area is given, so a single lower bound of 50 is asserted, matched
            // exactly as the query writes it.
            Assert.Contains("and PropertyArea > = 50", Assert.Single(sql));
        }
    }
}
