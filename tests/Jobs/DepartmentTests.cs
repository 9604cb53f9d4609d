using Xunit;

namespace Libraries.Tests
{
    public class DepartmentTests
    {
        [Fact]
        public void SelDepartmentReadsTheDepartmentBySortCode()
        {
            string[] sql;
            string answer = Site.Call("Class=Department&Command=SelDepartment&SortDepCode=0001", out sql);
            Assert.StartsWith("[{\"DepCode\":\"01\",\"DepName\":\"Department 01\"", answer);     // the seeded department
            Assert.Contains("BATCH SELECT * FROM Tb_Sys_Department WHERE SortDepCode = '0001'", sql);
        }
    }
}
