/*
 * Extension methods for object and string. AsString is computed here, while each of the others
 * passes its argument straight to the AppGlobal function of the same name and returns its result
 * unchanged.
 */
using Libraries;

namespace BusinessRule
{
    /// <summary>
    /// 字符串的扩展方法 (与 AppGlobal 的同名函数相同)
    /// </summary>
    public static class StringExtensions
    {
        /// <summary>
        /// null 与 DBNull 为空串, 其余为 ToString()
        /// </summary>
        public static string AsString(this object value)
        {
            // DBNull.Value is a single shared instance, so a reference comparison catches it. For
            // example, 5 gives "5" and DBNull gives "".
            return value == null || value == System.DBNull.Value ? "" : value.ToString();
        }

        public static string ChkStr(this string s)
        {
            return AppGlobal.ChkStr(s);
        }

        public static string ToWildcard(this string s)
        {
            return AppGlobal.ToWildcard(s);
        }

        public static int StrToInt(this string s)
        {
            return AppGlobal.StrToInt(s);
        }

        public static long StrToLong(this string s)
        {
            return AppGlobal.StrToLong(s);
        }

        public static string StrDateToDate(this string s)
        {
            return AppGlobal.StrDateToDate(s);
        }
    }
}
