/*
 * Checks the salary-sheet import end to end: a workbook is written to disk, and its path goes to
 * StartImportSalaryData through Site.Call. The first test captures the SQL and checks the per-row
 * person lookups and the text listing the people that were not found. The second test seeds a
 * person, the department and role links, a salary row and an approved department submission, then
 * expects the import to refuse the row.
 */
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
            // Two rows, both for 2024/5, so the import must make two person lookups in sheet
            // order.
            string path = Workbook.Write("salary.xlsx", new[] { "人员姓名", "身份证号", "工资年", "工资月", "工资账套", "基本工资", "岗位工资" },
                new object[] { "张三", "110101199001011234", 2024, 5, "A", 3000, 500 },
                new object[] { "李四", "110101199202022345", 2024, 5, "A", 3200, 600 });
            string[] sql;
            string answer = Site.Call("Class=CSPerson&Command=StartImportSalaryData&TableName=Sheet1$&FilePath=" + path, out sql);
            // One message per unmatched row, joined with no separator, in the same order as the
            // sheet.
            Assert.Equal("未找到 张三 110101199001011234 导入失败未找到 李四 110101199202022345 导入失败", answer);
            // Exactly one person query per sheet row; people[0] belongs to the first row and
            // people[1] to the second.
            string[] people = sql.Where(l => l.Contains("from tb_pm_personlist")).ToArray();
            Assert.Equal(2, people.Length);
            // The leave-date bound is built from year 2024 and month 5 as '2024-5-01': the month
            // is not zero-padded and the day is fixed at 01.
            Assert.Contains("DimissionDate >='2024-5-01'", people[0]);
            Assert.EndsWith("@PaperCode=N'110101199001011234'", people[0]);
            Assert.EndsWith("@PaperCode=N'110101199202022345'", people[1]);
        }

        // a person whose department's salary of that month is already approved: the import refuses the row
        [Fact]
        public void SalaryImportRefusesAPersonWhoseDepartmentsSalaryIsApproved()
        {
            Site.Sql(() => Site.Db().ExecuteSql("INSERT INTO Tb_Pm_PersonList (Id, Name, PaperCode, DepCode, RoleCode, IsSalary, EntryDate, IsDelete) VALUES ('P9355', '王五', '110101199303033456', 'D9355', 'R9355', '是', '2020-01-01', 0);"
                + "INSERT INTO Tb_Sys_DepartmentRolePope (DepCode, RoleCode) VALUES ('D9355', 'R9355');"
                + "INSERT INTO Tb_Sys_RoleRolePope (CRoleCode, RoleCode) VALUES ('R9355', 'R9355');"
                + "INSERT INTO Tb_Pm_SalaryData (Id, PersonId, SalaryYear, SalaryMonth, SalaryTemplateId) VALUES ('SD9355', 'P9355', '2024', '6', 'T9355');"
                + "INSERT INTO Tb_Pm_DepartSalarySubmit (Id, DepCodeList, CheckState, SalaryYear, SalaryMonth, SalaryTemplateId) VALUES ('DS9355', 'D9355', '已审核', '2024', '6', 'T9355')"));
            // The sheet carries a SalaryTemplateId column of T9355, which matches the seeded
            // salary row and submission.
            string path = Workbook.Write("salary9355.xlsx", new[] { "人员姓名", "身份证号", "工资年", "工资月", "工资账套", "SalaryTemplateId", "基本工资" },
                new object[] { "王五", "110101199303033456", 2024, 6, "A", "T9355", 3000 });
            // The role is added to the sign-in because the department check depends on the
            // caller's role.
            string answer = Site.Call("Class=CSPerson&Command=StartImportSalaryData&TableName=Sheet1$&FilePath=" + path, Site.SignIn + ";LoginRoles=R9355");
            // Year and month appear run together as 20246 (2024 then 6), followed by the set name
            // A.
            Assert.Equal("王五 110101199303033456 20246账套：A 新增工资项目已提交审核,无法新增。", answer);
        }
    }
}
