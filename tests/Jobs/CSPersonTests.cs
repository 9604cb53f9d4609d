using Xunit;

namespace Libraries.Tests
{
    public class CSPersonTests
    {
        [Fact]
        public void SalaryImportReadsTheUploadedWorkbookBeforeAnySql()
        {
            // The import opens the workbook through OLE DB (Excel's ACE provider), which Mono lacks: the handler
            // answers its own "binding the uploaded Excel failed" message and nothing reaches SQL Server.
            string[] sql;
            string answer = Site.Call("Class=CSPerson&Command=StartImportSalaryData&TableName=Sheet1$&FilePath=/tmp/none.xls", out sql);
            Assert.StartsWith("绑定上传的Excel错误.", answer);
            Assert.Empty(sql);
        }
    }
}
