/*
 * Reads and removes entries in the application-wide HttpRuntime cache, which every request shares.
 */
using System.Web;

namespace Common
{
    /// <summary>
    /// 站点缓存 (HttpRuntime.Cache) 中的值
    /// </summary>
    public static class CacheManager
    {
        /// <summary>
        /// 缓存中的字符串, 没有时为空串
        /// </summary>
        public static string GetStr(string key)
        {
            object value = HttpRuntime.Cache.Get(key);
            // A value that is not a string is returned through its ToString.
            return value == null ? "" : value.ToString();
        }

        public static void Remove(string key)
        {
            HttpRuntime.Cache.Remove(key);
        }
    }
}
