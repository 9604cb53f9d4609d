namespace Libraries
{
    /// <summary>
    /// 页面上传的附件 (JSON 反序列化而来)
    /// </summary>
    public class UpLoadFileInfo
    {
        public string AdjunctCode { get; set; }
        public string AdjunctName { get; set; }
        public string FilPath { get; set; }
    }
}
