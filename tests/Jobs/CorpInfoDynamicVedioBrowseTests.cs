/*
 * Exercises the company video handler: a search filtered by company and heading, and a delete by
 * another company that must leave the video in place.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Libraries.Tests
{
    public class CorpInfoDynamicVedioBrowseTests
    {
        [Fact]
        public void SearchPagesTheCorpsVideosByHeading()
        {
            string[] sql;
            string answer = Site.Call("Class=CorpInfoDynamicVedioBrowse&Command=search&CorpID=1&Heading=Clip&page=1&rows=10", out sql);
            // Nothing matches, so only the query text is under test.
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM Tb_Corp_InfoDynamicVedio WHERE"));
            Assert.Contains("AND CorpID = 1", line);
            Assert.Contains("AND Heading like ''%Clip%''", line);
        }

        // a user of one company deleting another company's video leaves it in place
        [Fact]
        public void DeleteLeavesAnotherCompanysVideo()
        {
            string[] sql;
            // Company 2's session adds and reads the video; the delete runs without it, as company
            // 1.
            const string other = "LoginUserCode=admin;LoginCommID=3;LoginCorpID=2";
            Site.Call("Class=CorpInfoDynamicVedioBrowse&Command=add&Heading=r2Other&IssueDate=2024-01-01", out sql, other);
            string search = "Class=CorpInfoDynamicVedioBrowse&Command=search&Heading=r2Other&page=1&rows=10";
            // The optional quote lets the id be read whether it is written as a number or as a
            // string.
            string id = Regex.Match(Site.Call(search, out sql, other), "\"InfoID\":\"?(\\d+)").Groups[1].Value;
            // The delete is refused with "false" because the video belongs to another company.
            Assert.Equal("false", Site.Call("Class=CorpInfoDynamicVedioBrowse&Command=delete&InfoID=" + id, out sql));
            // Searching again as its owner shows the heading still present.
            Assert.Contains("\"Heading\":\"r2Other\"", Site.Call(search, out sql, other));
        }
    }
}
