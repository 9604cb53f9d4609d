/*
 * Turns a one-row request table and a two-column field table into a string of " AND ..."
 * conditions for a WHERE clause. Build walks the field table in order and skips blank values.
 * Column reduces each key to a column name, and Condition picks the SQL form by mode, with Number
 * and Date gating numeric and date values. A null result from Condition adds nothing.
 */
using System;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text;

namespace Libraries
{
    /// <summary>
    /// 由请求行与 {字段, 方式} 表拼出查询条件 " AND ..." (BaseFun.ConvertSearchSql, Help.GetSqlParamSplicing, Help.QuerySplitSql)。
    /// 行中没有该字段、值为空或为 "全部" 时不加条件 (Must 开头的方式除外)。字段名去掉 _后缀,
    /// 范围方式再去掉 Start/End 前缀或后缀 (StartAddTime、AddTimeEnd → AddTime; BeginDate、EndDate 不变)。
    /// 方式 (不分大小写): = string= muststring= repeatstring= int int= num=: 等于;
    /// like string stringnotnull repeatlike: 包含; stringin: 在 'a','b' 中; intin: 在数字列表中;
    /// charindex mustcharindex: 字段值在逗号列表中; mindate date>= datetime>=: 不早于;
    /// maxdate date&lt;=: 不晚于当天; datetime&lt;=: 不晚于; date=: 当天; minint num>=: 不小于; maxint num&lt;=: 不大于。
    /// 值都经过检查: 文字单引号成对、LIKE 通配符转义, 数与日期先转换, 转换不了时不加条件。
    /// </summary>
    internal static class SearchSql
    {
        public static string Build(DataRow dr, string[,] fields)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; fields != null && i < fields.GetLength(0); i++)
            {
                // The mode is trimmed and lower-cased, so "MinDate" matches mindate; the key is
                // used as given.
                string key = fields[i, 0], mode = (fields[i, 1] ?? "").Trim().ToLowerInvariant();
                bool must = mode.StartsWith("must");
                string value = dr != null && dr.Table.Columns.Contains(key) ? dr[key].ToString().Trim() : "";
                // Must modes go on even with an empty value, so muststring= still compares the
                // column with empty text.
                if (!must && (value == "" || value == AppGlobal.KeyAll))
                    continue;
                // Condition returns null for an unknown mode or a value that does not parse, so
                // that field is skipped silently.
                string cond = Condition(Column(key, mode), mode, value);
                if (cond != null)
                    sb.Append(" AND ").Append(cond);
            }
            return sb.ToString();
        }

        private static string Column(string key, string mode)
        {
            // Text from the first underscore on is dropped: Name_2 gives Name. An underscore at
            // position 0 is kept.
            string col = key.IndexOf('_') > 0 ? key.Substring(0, key.IndexOf('_')) : key;
            // Must modes also drop a Must prefix or suffix: MustCode gives Code.
            if (mode.StartsWith("must") && col.StartsWith("Must"))
                col = col.Substring(4);
            else if (mode.StartsWith("must") && col.EndsWith("Must"))
                col = col.Substring(0, col.Length - 4);
            bool range = mode.StartsWith("min") || mode.StartsWith("max") || mode.EndsWith(">=") || mode.EndsWith("<=");
            if (range)
            {
                // Start is tried before End, and the suffix before the prefix. StartAddTime gives
                // AddTime and WeekEnd gives Week. EndDate, Starttime and Start stay as they are,
                // because the rest would be Date, would start lower-case or would be empty.
                foreach (string s in new[] { "Start", "End" })
                {
                    if (col.Length > s.Length && col.EndsWith(s))
                        return col.Substring(0, col.Length - s.Length);
                    string rest = col.Length > s.Length && col.StartsWith(s) ? col.Substring(s.Length) : "";
                    if (rest != "" && char.IsUpper(rest[0]) && rest != "Date" && rest != "Time")
                        return rest;
                }
            }
            return col;
        }

        private static string Condition(string col, string mode, string value)
        {
            // The column name is bracketed with ] doubled, so a]b becomes [a]]b].
            string c = "[" + col.Replace("]", "]]") + "]";
            DateTime d;
            decimal n;
            switch (mode)
            {
                case "=": case "string=": case "muststring=": case "repeatstring=":
                    return c + " = '" + AppGlobal.ChkStr(value) + "'";
                case "like": case "string": case "stringnotnull": case "repeatlike":
                    return c + " LIKE '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(value)) + "%'";
                case "stringin":
                    return c + " IN (" + AppGlobal.replaceStr(value) + ")";
                case "intin":
                    // Keeps only the trimmed items that parse as numbers: "1, x,3" gives IN (1,3).
                    // With none left, the field is skipped.
                    string list = string.Join(",", value.Split(',').Where(x => decimal.TryParse(x.Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out n)).Select(x => x.Trim()));
                    return list == "" ? null : c + " IN (" + list + ")";
                case "charindex": case "mustcharindex":
                    // Commas wrap both the column text and the list, so a column value 12 matches
                    // the list 3,12 but not 123.
                    return "CHARINDEX(',' + CONVERT(nvarchar(max), ISNULL(" + c + ",'')) + ',', ',' + '" + AppGlobal.ChkStr(value) + "' + ',') > 0";
                case "int": case "int=": case "num=":
                    // The number is written from the parsed decimal, so "1,000", with thousands
                    // separators allowed, becomes 1000.
                    return Number(value, out n) ? c + " = " + n.ToString(CultureInfo.InvariantCulture) : null;
                case "minint": case "num>=":
                    return Number(value, out n) ? c + " >= " + n.ToString(CultureInfo.InvariantCulture) : null;
                case "maxint": case "num<=":
                    return Number(value, out n) ? c + " <= " + n.ToString(CultureInfo.InvariantCulture) : null;
                case "mindate": case "date>=": case "datetime>=":
                    return Date(value, out d) ? c + " >= '" + d.ToString("yyyy-MM-dd HH:mm:ss") + "'" : null;
                case "datetime<=":
                    return Date(value, out d) ? c + " <= '" + d.ToString("yyyy-MM-dd HH:mm:ss") + "'" : null;
                case "maxdate": case "date<=":
                    // The bound is midnight of the next day with <, so every time on the given day
                    // passes.
                    return Date(value, out d) ? c + " < '" + d.Date.AddDays(1).ToString("yyyy-MM-dd") + "'" : null;
                case "date=":
                    return Date(value, out d) ? c + " >= '" + d.ToString("yyyy-MM-dd") + "' AND " + c + " < '" + d.Date.AddDays(1).ToString("yyyy-MM-dd") + "'" : null;
                default:
                    return null;
            }
        }

        private static bool Number(string s, out decimal n)
        {
            return decimal.TryParse(s, NumberStyles.Number, CultureInfo.InvariantCulture, out n);
        }

        private static bool Date(string s, out DateTime d)
        {
            d = AppGlobal.StrToDate(s);
            // A parsed year of 1900 or earlier counts as failure, unless the input text itself
            // starts with 1900.
            return d.Year > 1900 || s.StartsWith("1900");
        }
    }
}
