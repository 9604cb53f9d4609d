/*
 * Cleans a value that is meant to be spliced into quoted SQL text.
 */
using System.Text.RegularExpressions;

namespace Common
{
    /// <summary>
    /// 拼进 SQL 字符串常量的值的过滤
    /// </summary>
    public static class DataSecurity
    {
        private static readonly Regex Dangerous = new Regex(
            @"--|/\*|\*/|;|\b(exec|execute|insert|delete|update|drop|alter|create|truncate|declare|xp_\w*|sp_\w*)\b",
            RegexOptions.IgnoreCase);

        /// <summary>
        /// 去掉注释符、语句分隔符与 SQL 关键字, 单引号成对
        /// </summary>
        public static string FilteSQLStr(string str)
        {
            if (string.IsNullOrEmpty(str))
                return "";
            // Removal runs before the quotes are doubled: a';drop x becomes a' x, then a'' x. The
            // \b word boundaries leave a word like updated intact.
            return Dangerous.Replace(str, "").Replace("'", "''");
        }
    }
}
