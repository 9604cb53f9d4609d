/*
 * Exposes Libraries.BaseModel<T>.ToModel under the BaseInfo namespace. The row is passed straight
 * through and the result is returned unchanged.
 */
using System.Data;

namespace BaseInfo
{
    /// <summary>
    /// 即 Libraries.BaseModel&lt;T&gt; (BaseInfo.BaseModel&lt;T&gt;.ToModel 这样写的调用方用)
    /// </summary>
    public static class BaseModel<T> where T : new()
    {
        public static T ToModel(DataRow dr)
        {
            return Libraries.BaseModel<T>.ToModel(dr);
        }
    }
}
