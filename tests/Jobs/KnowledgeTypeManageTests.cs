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
            // The filter reaches the procedure as SQLEx text, with a null TypeCode counted as 0.
            Assert.Contains("@SQLEx=N' And isnull(TypeCode,0) = 4'", line);
        }
    }
}
