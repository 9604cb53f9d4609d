/*
 * Checks that GetIncidentType reads the type and its assigned and process posts through three
 * procedures keyed by CorpTypeID. It answers "[]" when they find nothing.
 */
using Xunit;

namespace Libraries.Tests
{
    public class IncidentTypeTests
    {
        [Fact]
        public void GetIncidentTypeReadsTheTypeAndItsPosts()
        {
            string[] sql;
            string answer = Site.Call("Class=IncidentType&Command=GetIncidentType&CorpTypeID=17", out sql);
            Assert.Equal("[]", answer);
            Assert.Contains(sql, l => l.StartsWith("RPC Proc_HSPR_CorpIncidentType_Filter") && l.Contains("@CorpTypeID=17"));
            Assert.Contains(sql, l => l.StartsWith("RPC Proc_HSPR_IncidentTypeAssignedPost_Filter @CorpTypeID=17"));
            Assert.Contains(sql, l => l.StartsWith("RPC Proc_HSPR_IncidentTypeProcessPost_Filter @CorpTypeID=17"));
        }
    }
}
