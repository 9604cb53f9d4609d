/*
 * Checks that the type search calls the parking-space filter procedure, restricted to the caller's
 * project, non-deleted rows and a name substring.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CarparkTypeTests
    {
        [Fact]
        public void SearchFiltersTheTypesByName()
        {
            string[] sql;
            string answer = Site.Call("Class=CarparkType&Command=search&TypeName=Big", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("RPC Proc_HSPR_ParkingSpaces_Filter"));
            // isnull treats a missing IsDelete as 0, so rows with a null flag still count as not
            // deleted.
            Assert.Contains("and CommID = 3 and isnull(IsDelete,0) = 0", line);
            Assert.Contains("And TypeName like ''%Big%''", line);
        }
    }
}
