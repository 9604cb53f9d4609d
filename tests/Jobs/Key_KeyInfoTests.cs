/*
 * Adds a key, finds it by KeyCode, then edits it. The edit sends back the ID and the LongTimeStamp
 * that the list answered, and GetModel is used to read the changed name.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Libraries.Tests
{
    public class Key_KeyInfoTests
    {
        // an edit carries the row version its list answered
        [Fact]
        public void AddedKeyIsListedAndEditedWithItsTimeStamp()
        {
            Assert.Contains("\"result\":true", Site.Call("Class=Key_KeyInfo&Command=Save&OpType=Add&CommID=3&DataType=Public&KeyCode=KiCode1&KeyName=Gate&KeyCount=2&State=Registered"));
            string list = Site.Call("Class=Key_KeyInfo&Command=GetList&KeyCode=KiCode1&page=1&rows=10");
            Assert.StartsWith("{\"total\":1,", list);
            Assert.Contains("\"KeyName\":\"Gate\"", list);
            // The ID is taken as any quoted text and the stamp as a run of digits. The edit must
            // send both back.
            string id = Regex.Match(list, "\"ID\":\"([^\"]+)\"").Groups[1].Value, stamp = Regex.Match(list, "\"LongTimeStamp\":(\\d+)").Groups[1].Value;
            // KeyCount is left out of the edit; only the name change is checked afterwards.
            Assert.Contains("\"result\":true", Site.Call("Class=Key_KeyInfo&Command=Save&OpType=Edit&ID=" + id + "&LongTimeStamp=" + stamp + "&CommID=3&DataType=Public&KeyCode=KiCode1&KeyName=Gate2&State=Registered"));
            Assert.Contains("\"KeyName\":\"Gate2\"", Site.Call("Class=Key_KeyInfo&Command=GetModel&ID=" + id));
        }
    }
}
