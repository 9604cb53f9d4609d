/*
 * Checks two parts of the cost budget handler: the change-type page, which answers with RetDataSet
 * and a TotalSize row, and the contract type tree. Tree commands answer the whole list as a JSON
 * array, so each step reads its results from that answer.
 */
using System.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Libraries.Tests
{
    public class CostBudgetTests
    {
        [Fact]
        public void SelChangeTypePagesTheChangeTypesByName()
        {
            string[] sql;
            // This handler pages with List_1_CurrPage and List_1_PageSize, not page and rows.
            string answer = Site.Call("Class=CostBudget&Command=SelChangeType&CostChangeTypeName=design&CostChangeTypeCode=&List_1_CurrPage=1&List_1_PageSize=10", out sql);
            // With no matches the answer is an empty RetDataSet and a TotalSize of 0.
            Assert.Equal("{\"RetDataSet\":[],\"RetDataSet1\":[{\"TotalSize\":0}]}", answer);
            string line = Assert.Single(sql, l => l.Contains("Tb_CostBudget_CostChangeType"));
            Assert.Contains("RPC Proc_System_TurnPage", line);
            Assert.Contains("CostChangeTypeName LIKE ''%design%''", line);
            // An empty code adds no condition at all, not an empty LIKE.
            Assert.DoesNotContain("CostChangeTypeCode LIKE", line);
        }

        // a type added under another takes its code and a level more; a rename shows; deleting the first takes both out
        [Fact]
        public void ContractTypesAddUnderTheirParentRenameAndLeaveWithTheirBranch()
        {
            // An empty SortCode adds the type at the top of the tree.
            JArray list = JArray.Parse(Site.Call("Class=CostBudget&Command=AddContractType&SortCode=&TypeName=CbWorks&TypeCode=W1"));
            string root = (string)list.Single(t => (string)t["TypeName"] == "CbWorks")["SortCode"];
            list = JArray.Parse(Site.Call("Class=CostBudget&Command=AddContractType&SortCode=" + root + "&TypeName=CbPaint&TypeCode=W2"));
            JToken child = list.Single(t => (string)t["TypeName"] == "CbPaint");
            // The child's sort code is the parent's followed by exactly four digits, which ties it
            // to its branch.
            Assert.Matches("^" + root + "[0-9]{4}$", (string)child["SortCode"]);
            // A save is keyed by the child's Code and SortCode and changes only its name.
            list = JArray.Parse(Site.Call("Class=CostBudget&Command=SaveContractType&Code=" + child["Code"] + "&SortCode=" + child["SortCode"] + "&TypeName=CbPainting&TypeCode=W2"));
            Assert.Contains(list, t => (string)t["TypeName"] == "CbPainting");
            // Deleting by the root's sort code also removes the renamed child.
            string left = Site.Call("Class=CostBudget&Command=DelContractType&SortCode=" + root);
            Assert.DoesNotContain("CbWorks", left);
            Assert.DoesNotContain("CbPainting", left);
        }
    }
}
