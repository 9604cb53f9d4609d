/*
 * Checks the supplier, order and management-type commands, mostly as round trips: data saved
 * through one command is looked up through another. Site.Sql is used where a test must read the
 * database directly. Each round trip uses its own CommID or names so its rows can be found again.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Libraries.Tests
{
    public class CSManagementTests
    {
        [Fact]
        public void GetSupplierListPagesTheSuppliersWithTheRequestFilters()
        {
            string[] sql;
            // The supplier list is scoped to the signed-in user, admin. Empty request fields add
            // no condition, and BussName is matched with LIKE.
            string answer = Site.Call("Class=CSManagement&Command=GetSupplierList&OrganName=&CommName=&BussName=clean&ContactPhone=&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("View_Management_Supplier_Filter"));
            Assert.Contains("BussName like ''%clean%''", line);
            Assert.Contains("WHERE UserCode=''admin''", line);
        }

        // the one name field is matched against the organisation's or the community's name
        [Fact]
        public void GetSupplierListMatchesTheOrganNameAgainstBothNames()
        {
            string[] sql;
            // Only OrganName is filled, yet the condition also tests CommName; the brackets keep
            // that OR from loosening the other conditions.
            Site.Call("Class=CSManagement&Command=GetSupplierList&OrganName=North&CommName=&BussName=&ContactPhone=&page=1&rows=10", out sql);
            string line = Assert.Single(sql, l => l.Contains("View_Management_Supplier_Filter"));
            Assert.Contains("(OrganName like ''%North%'' OR CommName LIKE ''%North%'')", line);
        }

        // an order sent without a number gets the community's next one
        [Fact]
        public void SaveOrderWithoutANumberGivesEachOrderItsOwn()
        {
            // The order code goes last in the shared query so each call appends its own. OrderNum
            // is left empty, so the number is assigned by the save.
            const string save = "Class=CSManagement&Command=SaveOrder&OpType=insert&OrderNum=&OrderCommID=9106&RoomID=1&StartDate=&EndDate=&TotalAmount=10&CorpStanID=&CorpCostID=&OrderCode=";
            Assert.Equal("true", Site.Call(save + "codes-order-1"));
            Assert.Equal("true", Site.Call(save + "codes-order-2"));
            // Two saves for community 9106 give OrderNum 1 and then 2.
            Assert.Contains("\"OrderNum\":\"1\"", Site.Call("Class=CSManagement&Command=SearchOrder&OrderCode=codes-order-1"));
            Assert.Contains("\"OrderNum\":\"2\"", Site.Call("Class=CSManagement&Command=SearchOrder&OrderCode=codes-order-2"));
        }

        // SearchSupplier, the edit and the delete name the supplier by its SupplierCode (Proc_Management_SupplierFilter, _SupplierUpdate, _SupplierDelete)
        [Fact]
        public void SaveSupplierAddsAndEditsTheSupplierThatSearchSupplierShowsAndDelSupplierRemoves()
        {
            // An empty SupplierCode adds a new supplier, and its generated code is then read
            // straight from the table by its CommID, 9362.
            Site.Call("Class=CSManagement&Command=SaveSupplier&SupplierCode=&BussName=AcmeClean&ContactPhone=555&OrganCode=01&CommID=9362");
            string code = null;
            Site.Sql(() => code = Site.Db().GetSingle("SELECT SupplierCode FROM Tb_Management_Supplier WHERE CommID=9362").ToString());
            string search = "Class=CSManagement&Command=SearchSupplier&SupplierCode=" + code;
            Assert.Contains("\"BussName\":\"AcmeClean\"", Site.Call(search));
            // Saving again with that code edits the same supplier rather than adding another.
            Site.Call("Class=CSManagement&Command=SaveSupplier&SupplierCode=" + code + "&BussName=AcmeClean2&ContactPhone=555&OrganCode=01&CommID=9362");
            Assert.Contains("\"BussName\":\"AcmeClean2\"", Site.Call(search));
            Site.Call("Class=CSManagement&Command=DelSupplier&SupplierCode=" + code);
            // After the delete, the search answers an empty array.
            Assert.Equal("[]", Site.Call(search));
        }

        // a type added under another shows under it in the type tree; deleting the first takes both out
        [Fact]
        public void ManagementTypesShowUnderTheirParentUntilTheParentIsDeleted()
        {
            // Type fields shared by both adds; the name goes last.
            const string fields = "&TypeCode=T&Memo=&Sort=1&TypeName=";
            // Each add answers the whole type tree as JSON. The new root is found by its text, and
            // its id becomes the SortCode that places the next type under it.
            JToken root = JArray.Parse(Site.Call("Class=CSManagement&Command=AddManagementType&IsRoot=1" + fields + "MtClean")).Single(t => (string)t["text"] == "MtClean");
            JToken tree = JArray.Parse(Site.Call("Class=CSManagement&Command=AddManagementType&SortCode=" + root["id"] + fields + "MtWindows")).Single(t => (string)t["text"] == "MtClean");
            // The new type must be the root's only child.
            Assert.Equal("MtWindows", (string)tree["children"].Single()["text"]);
            // The delete also answers the tree, which must now contain neither name.
            string left = Site.Call("Class=CSManagement&Command=DelManagementType&SortCode=" + root["id"]);
            Assert.DoesNotContain("MtClean", left);
            Assert.DoesNotContain("MtWindows", left);
        }
    }
}
