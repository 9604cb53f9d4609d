/*
 * Runs one dictionary type through save, list and delete, reading the list's total and the row's
 * ID from the answer JSON between steps.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Libraries.Tests
{
    public class Key_DictionaryTests
    {
        // a saved type is listed by its DType until it is deleted
        [Fact]
        public void SavedTypeIsListedUntilDeleted()
        {
            Assert.Contains("\"result\":true", Site.Call("Class=Key_Dictionary&Command=Save&OpType=Add&DType=R3KeyType&Name=R3Gate&Sort=1"));
            string list = Site.Call("Class=Key_Dictionary&Command=GetList&DType=R3KeyType&page=1&rows=10");
            Assert.StartsWith("{\"total\":1,", list);
            Assert.Contains("\"Name\":\"R3Gate\"", list);
            // The ID is captured as text of any form and sent back as the idList of the delete.
            string id = Regex.Match(list, "\"ID\":\"([^\"]+)\"").Groups[1].Value;
            Assert.Contains("\"result\":true", Site.Call("Class=Key_Dictionary&Command=Del&idList=" + id));
            // Total 0 after the delete shows the DType filter now finds nothing.
            Assert.StartsWith("{\"total\":0,", Site.Call("Class=Key_Dictionary&Command=GetList&DType=R3KeyType&page=1&rows=10"));
        }
    }
}
