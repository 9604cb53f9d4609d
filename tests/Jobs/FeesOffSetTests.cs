/*
 * Checks the FeesOffSet handler. List limits offsets to the signed-in organisation code prefix and
 * the requested community. Save stores the organisation code, so a later List returns the row. Del
 * compares a row's organisation with the sign-in before it calls the delete procedure.
 */
using Xunit;

namespace Libraries.Tests
{
    public class FeesOffSetTests
    {
        [Fact]
        public void ListPagesTheOrgansOffsetsByCommunity()
        {
            string[] sql;
            string answer = Site.Call("Class=FeesOffSet&Command=List&CommID=5&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_HSPR_FeesOffSet_Filter WHERE"));
            // A null OrganCode counts as empty, and an empty string never matches 01%, so such
            // rows stay out of the list.
            Assert.Contains("isnull(OrganCode,'''') like ''01%''", line);
            Assert.Contains("[CommID] = ''5''", line);
        }

        [Fact]
        public void SaveKeepsTheOrganSoTheListShowsTheOffset()
        {
            // Save answers with the bare text true rather than JSON.
            Assert.Equal("true", Site.Call("Class=FeesOffSet&Command=Save&OpType=insert&CommID=92301&OrganCode=01"));
            Assert.Contains("\"OrganCode\":\"01\"", Site.Call("Class=FeesOffSet&Command=List&CommID=92301&page=1&rows=10"));
        }

        // an offset of another organisation stays; the organisation's own one is deleted
        [Fact]
        public void DelDeletesOnlyTheOrgansOwnOffsets()
        {
            // Seeds two offsets in community 92302: IID 92302 under organisation 02, and IID 92303
            // under 01, which is the signed-in organisation.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_HSPR_FeesOffSet (CommID, IID, OrganCode) VALUES (92302, 92302, '02'); INSERT INTO Tb_HSPR_FeesOffSet (CommID, IID, OrganCode) VALUES (92302, 92303, '01')"));
            string[] other, own;
            // Deleting the other organisation's row answers false and runs no delete procedure at
            // all.
            Assert.Equal("false", Site.Call("Class=FeesOffSet&Command=Del&IID=92302", out other));
            Assert.DoesNotContain(other, l => l.Contains("Proc_HSPR_FeesOffSet_Delete"));
            Assert.Equal("true", Site.Call("Class=FeesOffSet&Command=Del&IID=92303", out own));
            Assert.Contains(own, l => l.StartsWith("RPC Proc_HSPR_FeesOffSet_Delete") && l.Contains("92303"));
        }
    }
}
