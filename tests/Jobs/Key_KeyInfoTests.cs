using Xunit;

namespace Libraries.Tests
{
    public class Key_KeyInfoTests
    {
        [Fact]
        public void GetListShowsTheAddedKeyWithItsTimeStampColumn()
        {
            Assert.Contains("\"result\":true", Site.Call("Class=Key_KeyInfo&Command=Save&OpType=Add&CommID=3&DataType=Public&KeyCode=KiCode1&KeyName=Gate&KeyCount=2&State=Registered"));
            string list = Site.Call("Class=Key_KeyInfo&Command=GetList&KeyCode=KiCode1&page=1&rows=10");
            Assert.StartsWith("{\"total\":1,", list);
            Assert.Contains("\"KeyName\":\"Gate\"", list);
            Assert.Contains("\"LongTimeStamp\":", list);
        }
    }
}
