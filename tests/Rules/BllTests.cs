/*
 * Drives the single-table business classes either as a job request through Site.Call (Class and
 * Command) or directly inside Site.Sql, and compares the logged statements as exact text. EXEC
 * lines carry their parameter values after the bar, BATCH lines are plain SQL text, and RPC lines
 * name a procedure. A quote in a key comes out doubled only inside the logged parameter value, so
 * keys travel as parameters and are not pasted into the SQL.
 */
using System.Collections.Generic;
using System.Data;
using Xunit;

namespace Libraries.Tests
{
    /// <summary>
    /// The single-table business classes of src/ELBELIA/BLL/ and src/HM/BLL/ (BllTable and BllTable&lt;T&gt;): the
    /// statements they send for a table and its key, as the SQL Server stand-in's log shows them.
    /// </summary>
    public class BllTests
    {
        [Fact]
        public void AddInsertsTheModelsSetPropertiesThroughAJob()
        {
            string[] sql;
            // The check stops at the start of the QualificationID value because the request gives
            // no key, so that value is not fixed by the test.
            Assert.Equal("true|保存成功", Site.Call("Class=QualificationInfo&Command=Insert", out sql));
            string insert = Assert.Single(sql);
            Assert.StartsWith("EXEC INSERT INTO Tb_HSPR_QualificationInfo (CommID,QualificationID) VALUES (@CommID,@QualificationID) | @CommID=3, @QualificationID=N'", insert);
        }

        [Fact]
        public void UpdateWritesEveryColumnForTheKeysRowThroughAJob()
        {
            string[] sql;
            // An Insert command that carries a QualificationID becomes an UPDATE of that row.
            // Columns not in the request are still written (CommID as 0 here), and the key's quote
            // is doubled only in the parameter.
            Site.Call("Class=QualificationInfo&Command=Insert&QualificationID=Q'1&OrganCode=0102", out sql);
            Assert.Equal("EXEC UPDATE Tb_HSPR_QualificationInfo SET CommID=@CommID,OrganCode=@OrganCode WHERE QualificationID=@QualificationID | @CommID=0, @OrganCode=N'0102', @QualificationID=N'Q''1'", Assert.Single(sql));
        }

        [Fact]
        public void DeleteGoesByTheKeyThroughAJob()
        {
            string[] sql;
            Assert.Equal("true", Site.Call("Class=QualificationInfo&Command=Delete&QualificationID=Q1", out sql));
            // Delete names its parameter @Key rather than the column, and its answer is a bare
            // "true" with no message.
            Assert.Equal("EXEC DELETE FROM Tb_HSPR_QualificationInfo WHERE QualificationID=@Key | @Key=N'Q1'", Assert.Single(sql));
        }

        [Fact]
        public void GetModelAndExistsReadTheKeysRow()
        {
            var bll = new ELBELIA.BLL.HSPR.Bll_Tb_HSPR_PlanInfo();
            object model = "not read";
            bool exists = true;
            // Both reads run inside one Site.Sql, so the log holds them in call order. With no row
            // on file, GetModel gives null and Exists gives false.
            string[] sql = Site.Sql(() => { model = bll.GetModel("p'1"); exists = bll.Exists("p2"); });
            Assert.Null(model);
            Assert.False(exists);
            Assert.Equal(new[] { "EXEC SELECT TOP 1 * FROM Tb_HSPR_PlanInfo WHERE PlanID=@Key | @Key=N'p''1'", "EXEC SELECT COUNT(1) FROM Tb_HSPR_PlanInfo WHERE PlanID=@Key | @Key=N'p2'" }, sql);
        }

        [Fact]
        public void PagedListNamesTheTableWithItsAliasAndKey()
        {
            int pageCount, counts;
            DataSet ds = null;
            // This asks for page 2 of 15 rows sorted by PlanID with sort flag 1. The caller's
            // condition follows WHERE 1=1 and the table carries the alias P, so callers can
            // qualify columns as P.CommID.
            string[] sql = Site.Sql(() => ds = new ELBELIA.BLL.HSPR.Bll_Tb_HSPR_PlanInfo().GetList(out pageCount, out counts, " and P.CommID = 13", 2, 15, "PlanID", 1));
            Assert.Equal("RPC Proc_System_TurnPage @FldName=N'*', @PageSize=15, @PageIndex=2, @FldSort=N'PlanID', @Sort=1, @StrCondition=N'SELECT * FROM Tb_HSPR_PlanInfo P WHERE 1=1  and P.CommID = 13', @Id=N'PlanID', @PageCount=NULL OUTPUT, @Counts=NULL OUTPUT", Assert.Single(sql));
            // An empty answer still serializes to a grid with total 0.
            Assert.Equal("{\"total\":0,\"rows\":[]}", JSONHelper.ToEasyUiGrid(ds));
        }

        [Fact]
        public void WhereListsSelectTheTableWithTheCallersCondition()
        {
            var hm = new HM.BLL.HSPR.Bll_Tb_HSPR_CustVATSetting();
            List<HM.Model.HSPR.Tb_HSPR_CustVATSetting> models = null;
            string[] sql = Site.Sql(() =>
            {
                // GetList inserts the condition after WHERE as given, so GetModelList's leading
                // space shows as a double space. GetAllList adds no WHERE at all.
                new ELBELIA.BLL.HSPR.Bll_Tb_HSPR_PlanInfo().GetList("CommID=3");
                models = hm.GetModelList(" VATCustID = 5");
                hm.GetAllList();
            });
            Assert.Empty(models);
            Assert.Equal(new[] { "BATCH SELECT * FROM Tb_HSPR_PlanInfo WHERE CommID=3", "BATCH SELECT * FROM Tb_HSPR_CustVATSetting WHERE  VATCustID = 5", "BATCH SELECT * FROM Tb_HSPR_CustVATSetting" }, sql);
        }
    }
}
