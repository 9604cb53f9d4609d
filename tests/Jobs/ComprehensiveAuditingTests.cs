/*
 * Checks that a decoration record created through RoomRental can be approved through
 * ComprehensiveAuditing and then reads back the approved state.
 */
using Xunit;

namespace Libraries.Tests
{
    public class ComprehensiveAuditingTests
    {
        [Fact]
        public void EditSingleDecorationApprovedReadsBackItsState()
        {
            // Splitting the answer on double quotes and taking piece 9 relies on the new ID being
            // at that position in the answer.
            string id = Site.Call("Class=RoomRental&Command=EditSingleDecoration&ID=&TeamName=h25team").Split('"')[9];
            Assert.Contains("\"result\":true", Site.Call("Class=ComprehensiveAuditing&Command=EditSingleDecoration&ID=" + id + "&State=审核通过&Reason=&EndDate=&AuditingID=h25audit"));
            // The state read back must be exactly the value sent in the edit.
            Assert.Contains("\"State\":\"审核通过\"", Site.Call("Class=ComprehensiveAuditing&Command=GetModelSingleDecoration&ID=" + id));
        }
    }
}
