namespace Common
{
    /// <summary>
    /// 即 Libraries.JSONHelper (Common.JSONHelper.X 这样写的调用方用)
    /// </summary>
    public class JSONHelper : Libraries.JSONHelper
    {
        protected JSONHelper() { }
    }
}
