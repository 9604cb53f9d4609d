/*
 * Tests the knowledge type handler. List passes a TypeCode filter to the list procedure as an
 * extra SQL fragment. Save with OpType add writes a row, which is read straight back from the
 * table.
 */
using Xunit;

namespace Libraries.Tests
{
    public class KnowledgeTypeManageTests
    {
        [Fact]
        public void ListFiltersTheTypesByTypeCode()
        {
            string[] sql;
            string answer = Site.Call("Class=KnowledgeTypeManage&Command=List&TypeCode=4", out sql);
            Assert.Equal("[]", answer);
            string line = Assert.Single(sql, l => l.Contains("Proc_Sys_KnowledgeType_Base_ListFilter"));
            // The isnull in the fragment treats a type with no TypeCode as 0.
            Assert.Contains("@SQLEx=N' And isnull(TypeCode,0) = 4'", line);
        }

        [Fact]
        public void SaveAddsAKnowledgeType()
        {
            Assert.Equal("true", Site.Call("Class=KnowledgeTypeManage&Command=Save&OpType=add&KnowTypeCode=K19&KnowTypeName=Rules19&PrentKnowTypeCode=&TypeCode=7"));
            object name = null;
            // Site.Sql runs the read with database access; the lambda hands the result out through
            // name.
            Site.Sql(() => name = Site.Db().GetSingle("SELECT KnowTypeName FROM Tb_Sys_KnowledgeType WHERE KnowTypeCode='K19'"));
            Assert.Equal("Rules19", name);
        }
    }
}
