/*
 * Checks that ParkingLend's lease search is scoped to the signed-in community and to the requested
 * hand, customer and room IDs. It also checks that editing a lease moves it to the new customer,
 * reading the lists through Choose's ChooseParkingHand command, which filters by customer.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Libraries.Tests
{
    public class ParkingLendTests
    {
        [Fact]
        public void SearchParkingLeadPagesTheLeaseFees()
        {
            string[] sql;
            string answer = Site.Call("Class=ParkingLend&Command=searchparkinglead&HandID=44&CustID=55&RoomID=66&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("view_HSPR_HandFees_Filter"));
            Assert.Contains("CommID = 3", line);
            Assert.Contains("HandID=44", line);
            Assert.Contains("CustID=55", line);
            Assert.Contains("RoomID=66", line);
        }

        [Fact]
        public void EditParkingLendChangesTheLeaseOfItsHandID()
        {
            Assert.Equal("true", Site.Call("Class=ParkingLend&Command=insertparkinglend&ParkID=7401&CustID=7402&RoomID=7403"));
            // The new lease's HandID is taken as the first number after "HandID" in customer
            // 7402's list.
            string id = Regex.Match(Site.Call("Class=Choose&Command=ChooseParkingHand&CustID=7402"), "\"HandID\":(\\d+)").Groups[1].Value;
            // Only CustID changes, from 7402 to 7404; the space and room stay the same.
            Assert.Equal("true", Site.Call("Class=ParkingLend&Command=editparkinglend&HandID=" + id + "&ParkID=7401&CustID=7404&RoomID=7403"));
            Assert.Contains("\"HandID\":" + id + ",", Site.Call("Class=Choose&Command=ChooseParkingHand&CustID=7404"));
            // An empty array for 7402 shows the row was changed in place rather than copied to the
            // new customer.
            Assert.Equal("[]", Site.Call("Class=Choose&Command=ChooseParkingHand&CustID=7402"));
        }
    }
}
