/*
 * Checks department reads and the code tree: a lookup by sort code finds the seeded department,
 * adding gives codes by level, and deleting a root takes its branch out of the tree.
 */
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

        // a root gets the next 4-digit code, a department under it 4 digits more; a deleted one leaves the tree with those under it
        [Fact]
        public void AddDepartmentGivesTheNextCodeAndDelDepartmentTakesTheBranchOut()
        {
            // These empty or default fields go with the name on both AddDepartment calls.
            const string fields = "&Principal=&Sort=1&Memo=&IsHide=0&OrganType=&DepNum=&DepType=";
            string root = Site.Call("Class=Department&Command=AddDepartment&IsRoot=1&DepName=CodesRoot" + fields);
            Assert.Matches("^[0-9]{4}$", root);
            string child = Site.Call("Class=Department&Command=AddDepartment&SortDepCode=" + root + "&DepName=CodesChild" + fields);
            Assert.Matches("^" + root + "[0-9]{4}$", child);
            // The tree is read level by level: an empty LoadPid gives the top level and the root's
            // code gives its children, so the two calls together show both new departments.
            System.Func<string> tree = () => Site.Call("Class=Department&Command=GetDepartmentTree&LoadPid=") + Site.Call("Class=Department&Command=GetDepartmentTree&LoadPid=" + root);
            Assert.Contains("CodesChild", tree());
            Site.Call("Class=Department&Command=DelDepartment&SortDepCode=" + root);
            Assert.DoesNotContain("CodesRoot", tree());
            Assert.DoesNotContain("CodesChild", tree());
        }
    }
}
