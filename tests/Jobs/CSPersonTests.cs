using System.Linq;
using Xunit;

namespace Libraries.Tests
{
    public class CSPersonTests
    {
        // the salary import reads the uploaded sheet (工资年/工资月 as numbers) and looks up each row's person by ID
        // number; people it can't find are named in its answer
        [Fact]
        public void SalaryImportLooksUpEachPersonOfTheSheet()
        {
            string path = Workbook.Write("salary.xlsx", new[] { "人员姓名", "身份证号", "工资年", "工资月", "工资账套", "基本工资", "岗位工资" },
                new object[] { "张三", "110101199001011234", 2024, 5, "A", 3000, 500 },
                new object[] { "李四", "110101199202022345", 2024, 5, "A", 3200, 600 });
            string[] sql;
            string answer = Site.Call("Class=CSPerson&Command=StartImportSalaryData&TableName=Sheet1$&FilePath=" + path, out sql);
            Assert.Equal("未找到 张三 110101199001011234 导入失败未找到 李四 110101199202022345 导入失败", answer);
            string[] people = sql.Where(l => l.Contains("from tb_pm_personlist")).ToArray();
            Assert.Equal(2, people.Length);
            Assert.Contains("DimissionDate >='2024-5-01'", people[0]);
            Assert.EndsWith("@PaperCode=N'110101199001011234'", people[0]);
            Assert.EndsWith("@PaperCode=N'110101199202022345'", people[1]);
        }
    }
}
