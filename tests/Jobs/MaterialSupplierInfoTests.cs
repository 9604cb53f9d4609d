/*
 * Checks three things about the supplier handler. Its list search uses contains-matches. Its
 * import sends one add-procedure call per sheet row and answers with a fixed message plus the file
 * error when the file is missing. A cooperation period saved against a new supplier's Id is listed
 * for that supplier.
 */
using Xunit;

namespace Libraries.Tests
{
    public class MaterialSupplierInfoTests
    {
        [Fact]
        public void SelSupplierInfoPagesTheViewWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=MaterialSupplierInfo&Command=SelSupplierInfo&OrganCode=0102&SupplierName=Acme&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_SupplierInfoList"));
            Assert.Contains("OrganCode like ''%0102%''", line);
            Assert.Contains("SupplierName like ''%Acme%''", line);
        }

        // the supplier import adds each row of the uploaded sheet through the procedure; a file that isn't there
        // answers the handler's own message
        [Fact]
        public void SupplierImportAddsEachRowOfTheSheet()
        {
            // The second row's phone is given as a number; the expected call shows it arrives as
            // the same digits in text.
            string path = Workbook.Write("suppliers.xlsx", new[] { "供方名称", "供方类别", "管理单位", "企业类型", "联系人", "联系电话", "供方编号" },
                new object[] { "Acme", "材料", "总部", "民营", "王五", "13800000000", "S01" },
                new object[] { "Bolt", "设备", "总部", "国企", "赵六", 13900000000, "S02" });
            string[] sql;
            // TableName names the sheet to read, and FilePath names the workbook that was just
            // written.
            Assert.Equal("true", Site.Call("Class=MaterialSupplierInfo&Command=SupplierImport&TableName=Sheet1$&FilePath=" + path, out sql));
            // Comparing the whole array means exactly these two calls, in row order, with nothing
            // else recorded.
            Assert.Equal(new[]
            {
                "RPC Proc_Mt_SupplierInfoExcel_Add @Name=N'Acme', @TypeName=N'材料', @Org=N'总部', @CorpType=N'民营', @Contract=N'王五', @Phone=N'13800000000', @SupNO=N'S01'",
                "RPC Proc_Mt_SupplierInfoExcel_Add @Name=N'Bolt', @TypeName=N'设备', @Org=N'总部', @CorpType=N'国企', @Contract=N'赵六', @Phone=N'13900000000', @SupNO=N'S02'"
            }, sql);
            // The answer is a fixed text followed by the file error's own message.
            Assert.Equal("绑定上传的Excel错误.Could not find file '/tmp/none.xlsx'.", Site.Call("Class=MaterialSupplierInfo&Command=SupplierImport&TableName=Sheet1$&FilePath=/tmp/none.xlsx", out sql));
            // A failed read sends no statement at all.
            Assert.Empty(sql);
        }

        // a cooperation period added for a supplier is listed for that supplier
        [Fact]
        public void AddedCooperationPeriodIsListedForItsSupplier()
        {
            string[] sql;
            // An empty Id with HidOpType=add creates the supplier.
            Assert.Equal("true", Site.Call("Class=MaterialSupplierInfo&Command=SaveSupplierInfo&HidOpType=add&Id=&SupplierName=PeriodCo&State=1", out sql));
            // The new supplier's Id is read from the @Id parameter of its recorded INSERT.
            string supplier = System.Text.RegularExpressions.Regex.Match(Assert.Single(sql, l => l.Contains("INSERT INTO Tb_Mt_Supplier")), "@Id=N'([^']+)'").Groups[1].Value;
            Assert.Equal("true", Site.Call("Class=MaterialSupplierInfo&Command=AddSupplierCooperationPeriod&HidOpType=add&Id=&SupplierId=" + supplier + "&StartDate=2024-01-01&EndDate=2024-12-31"));
            string list = Site.Call("Class=MaterialSupplierInfo&Command=SelSupplierCooperationPeriod&SupplierId=" + supplier + "&page=1&rows=10");
            Assert.StartsWith("{\"total\":1,", list);
            Assert.Contains("\"SupplierId\":\"" + supplier + "\"", list);
        }
    }
}
