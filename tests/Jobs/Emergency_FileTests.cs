/*
 * Saves one file record under a key and type, then expects GetList, filtered by the same key and
 * by the type name, to report exactly one row.
 */
using Xunit;

namespace Libraries.Tests
{
    public class Emergency_FileTests
    {
        [Fact]
        public void GetListByKeyAndTypeShowsTheSavedFile()
        {
            Assert.Contains("\"result\":true", Site.Call("Class=Emergency_File&Command=Save&KeyID=FileKey1&Type=Plan"));
            Assert.StartsWith("{\"total\":1,", Site.Call("Class=Emergency_File&Command=GetList&KeyID=FileKey1&Type_Name=Plan&page=1&rows=10"));
        }
    }
}
