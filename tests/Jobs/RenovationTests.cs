/*
 * Checks Renovation's list filters, then saving a fee and listing it under its renovation, then
 * the audit path. Each write test first saves a renovation with OpType=add, its own ID and its own
 * room, and checks only that the answer contains true.
 */
using Xunit;

namespace Libraries.Tests
{
    public class RenovationTests
    {
        [Fact]
        public void GetListRenovationPagesTheRenovationsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=Renovation&Command=GetListRenovation&CustName=Zhou&RenovationState=施工&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_Tb_Reno_Renovation"));
            Assert.Contains("[CustName] LIKE ''%Zhou%''", line);
            // The customer name is a contains-match, but the state must equal the given text
            // exactly. Rows with a null CommID count as 0 and so fall outside community 3.
            Assert.Contains("[RenovationState] = ''施工''", line);
            Assert.Contains("ISNULL(CommID,0)=3", line);
        }

        // SaveFees writes the screen's fee fields into Tb_Reno_Fees; the fees of the renovation list it
        [Fact]
        public void SavedFeeIsListedByItsRenovation()
        {
            Assert.Contains("true", Site.Call("Class=Renovation&Command=SaveRenovation&OpType=add&ID=H23aReno&RoomID=H23aRoom&RenovationState=施工&ApplicationPath="));
            // RID ties the fee to renovation H23aReno, the ID saved just above.
            Assert.Contains("true", Site.Call("Class=Renovation&Command=SaveFees&RID=H23aReno&FeesID=9023&CostName=H23aCost&AccountsDueDate=2024-01-31"));
            string list = Site.Call("Class=Renovation&Command=GetListFees&RID=H23aReno&page=1&rows=10");
            Assert.Contains("\"total\":1", list);
            Assert.Contains("\"CostName\":\"H23aCost\"", list);
        }

        // With no audit roles set, a renovation sent for audit is audited at once and stays so
        [Fact]
        public void SentForAuditWithoutAuditRolesIsAudited()
        {
            Assert.Contains("true", Site.Call("Class=Renovation&Command=SaveRenovation&OpType=add&ID=r6Reno&RoomID=r6Room&RenovationState=施工&ApplicationPath="));
            // An attached file is inserted directly for the renovation before it is sent for
            // audit.
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Reno_AttachedFile (ID, RID, FileName) VALUES ('r6File', 'r6Reno', 'plan.pdf')"));
            // The audit save uses OpType=edit on the same ID, so it changes the renovation added
            // above.
            Assert.Contains("true", Site.Call("Class=Renovation&Command=SaveRenovationAuditing&OpType=edit&ID=r6Reno&RoomID=r6Room&RenovationState=施工&ApplicationPath="));
            // GetModelRenovation reads the renovation back by ID to show its audit state.
            Assert.Contains("\"AuditState\":\"已审核\"", Site.Call("Class=Renovation&Command=GetModelRenovation&ID=r6Reno"));
        }
    }
}
