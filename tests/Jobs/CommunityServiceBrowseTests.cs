/*
 * Covers the community-service browse: the search filters, a record added and then found, and an
 * update that replaces attachments.
 */
using Xunit;

namespace Libraries.Tests
{
    public class CommunityServiceBrowseTests
    {
        [Fact]
        public void SearchPagesTheServicesWithTheRequestFilters()
        {
            string[] sql;
            string answer = Site.Call("Class=CommunityServiceBrowse&Command=search&InfoTypeName=Laundry&Title=Wash&page=1&rows=10", out sql);
            Assert.Equal("{\"total\":0,\"rows\":[]}", answer);
            string line = Assert.Single(sql, l => l.Contains("FROM view_Common_CommunityService_Filter WHERE"));
            // The type name must match exactly; only the title is matched as a substring.
            Assert.Contains("And InfoTypeName = ''Laundry''", line);
            Assert.Contains("And Title like ''%Wash%''", line);
        }

        [Fact]
        public void AddedServiceIsListedWithItsTitleAndType()
        {
            // The add uses a title and type that no other test uses, so the search below expects
            // exactly one result.
            Assert.Equal("true", Site.Call("Class=CommunityServiceBrowse&Command=add&Title=H23cWash&InfoTypeName=H23cLaundry&xxgg=text"));
            string answer = Site.Call("Class=CommunityServiceBrowse&Command=search&InfoTypeName=H23cLaundry&Title=H23cWash&page=1&rows=10");
            Assert.StartsWith("{\"total\":1,", answer);
            Assert.Contains("\"Title\":\"H23cWash\"", answer);
        }

        // an update with attachments first removes the service's own attachments, the type it saves them under
        [Fact]
        public void UpdateReplacesTheServicesOwnAttachments()
        {
            string[] sql;
            // FileURL is a comma-led list of JSON file entries, URL-escaped so that it survives
            // the query string.
            Assert.Equal("true", Site.Call("Class=CommunityServiceBrowse&Command=update&InfoId=7&Title=r2Wash&xxgg=text&FileURL=" +
                System.Uri.EscapeDataString(",{\"AdjunctName\":\"a.jpg\",\"FilPath\":\"a.jpg\"}"), out sql));
            // The delete and the insert use the same type code, 0002, so the old attachments of
            // this service are removed before the new ones are saved.
            Assert.Contains("@TypeCode=N'0002'", Assert.Single(sql, l => l.Contains("Proc_OAPublicWork_FilesAdjunct_DeleteFilter")));
            Assert.Contains("@TypeCode=N'0002'", Assert.Single(sql, l => l.Contains("Proc_Common_FilesAdjunct_Base_Insert")));
        }
    }
}
