/*
 * Exercises the company news handler through its filter text, its paging total and a delete across
 * companies. Rows are added and searched through the same handler, so the checks rest on what the
 * handler itself stores and reads back.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Libraries.Tests
{
    public class CorpInfoDynamicTests
    {
        [Fact]
        public void SearchPagesTheCorpsNewsWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpInfoDynamic&Command=search&CorpID=1&TypeCode=news&Heading=Award&page=1&rows=10", out sql);
            // The filter values match no news, so the answer is an empty grid.
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            // The filter text travels inside a quoted string in the logged call, so its single
            // quotes appear doubled.
            string line = Assert.Single(sql, l => l.Contains("FROM View_Corp_InfoDynamic_Filter WHERE"));
            Assert.Contains("AND CorpID = 1", line);
            Assert.Contains("AND TypeCode = ''news''", line);
            Assert.Contains("AND Heading like ''%Award%''", line);
        }

        // three news on pages of two: the grid's total is the 3 matching news, not the page's rows nor the 2 pages
        [Fact]
        public void SearchTotalCountsAllMatchingNews()
        {
            string[] sql;
            // A type code used only here keeps the count to these three rows.
            for (int i = 1; i <= 3; i++)
                Site.Call("Class=CorpInfoDynamic&Command=add&Heading=News" + i + "&TypeCode=r2p&IssueDate=2024-01-0" + i, out sql);
            // With rows=2 the first page holds two rows, yet the total must read 3.
            Assert.StartsWith("{\"total\":3,", Site.Call("Class=CorpInfoDynamic&Command=search&TypeCode=r2p&page=1&rows=2", out sql));
        }

        // a user of one company deleting another company's news leaves it in place
        [Fact]
        public void DeleteLeavesAnotherCompanysNews()
        {
            string[] sql;
            // A session for company 2; calls without it run as the default session of company 1.
            const string other = "LoginUserCode=admin;LoginCommID=3;LoginCorpID=2";
            Site.Call("Class=CorpInfoDynamic&Command=add&Heading=r2Other&TypeCode=r2o&IssueDate=2024-01-01", out sql, other);
            string search = "Class=CorpInfoDynamic&Command=search&TypeCode=r2o&page=1&rows=10";
            // The id is taken from company 2's own search answer, where it appears as a quoted
            // number.
            string id = Regex.Match(Site.Call(search, out sql, other), "\"InfoID\":\"(\\d+)\"").Groups[1].Value;
            // The delete runs as company 1, and its "false" shows the row was refused.
            Assert.Equal("false", Site.Call("Class=CorpInfoDynamic&Command=delete&InfoID=" + id, out sql));
            // A second search as company 2 proves the row is still there.
            Assert.Contains("\"Heading\":\"r2Other\"", Site.Call(search, out sql, other));
        }
    }
}
