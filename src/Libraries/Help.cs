/*
 * Helpers for handlers that read a one-row request table. They build WHERE fragments through
 * SearchSql, read trimmed cell text, test blank rows, screen values against a SQL keyword pattern,
 * and turn an entity into stored-procedure parameters. The methods share no state, and the regex
 * is built once and reused.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;

namespace Libraries
{
    /// <summary>
    /// 请求行与实体的公用函数
    /// </summary>
    public static class Help
    {
        /// <summary>
        /// 请求行的查询条件 " AND ..." (见 SearchSql)
        /// </summary>
        public static string GetSqlParamSplicing(DataRow dr, string[,] fields)
        {
            // Both query helpers return exactly what SearchSql.Build returns.
            return SearchSql.Build(dr, fields);
        }

        public static string QuerySplitSql(DataRow dr, string[,] fields)
        {
            return SearchSql.Build(dr, fields);
        }

        /// <summary>
        /// 行中一列的文字 (去两端空白, 单引号成对); 没有该列时为空串
        /// </summary>
        public static string GetFormatString(DataRow dr, string column)
        {
            return dr.Table.Columns.Contains(column) ? AppGlobal.StrToStr(dr[column].ToString()) : "";
        }

        /// <summary>
        /// 行的前 count 列是否都为空
        /// </summary>
        public static bool GetIsRowEmpty(DataTable dt, DataRow dr, int count)
        {
            // Math.Min keeps a count larger than the column total in range. A count of 0 returns
            // true, and DBNull cells read as empty.
            for (int i = 0; i < Math.Min(count, dt.Columns.Count); i++)
                if (dr[i].ToString().Trim() != "")
                    return false;
            return true;
        }

        /// <summary>
        /// Matches, ignoring case, comment markers, semicolons, xp_ names, the listed keywords
        /// followed by whitespace, and shapes such as delete from. "drop table" matches but
        /// "dropdown" does not.
        /// </summary>
        private static readonly Regex Sensitive = new Regex(@"--|;|/\*|\bxp_|\b(exec|execute|drop|truncate|alter|declare|shutdown)\b\s|\binsert\s+into\b|\bdelete\s+from\b|\bunion\s+(all\s+)?select\b|\bupdate\s+\S+\s+set\b", RegexOptions.IgnoreCase);

        /// <summary>
        /// 请求行中是否有像 SQL 注入的值: 有时为提示, 没有时为空串
        /// </summary>
        public static string CheckParamSensitiveSqlFilter(DataRow dr)
        {
            // Only the first matching column, in column order, is reported.
            foreach (DataColumn c in dr.Table.Columns)
                if (Sensitive.IsMatch(dr[c].ToString()))
                    return "参数 " + c.ColumnName + " 含有不允许的字符或语句!";
            return "";
        }

        /// <summary>
        /// 存储过程的参数: 实体的每个属性一个 @属性名, null 为 DBNull
        /// </summary>
        public static SqlParameter[] GetParameter<T>(T model)
        {
            // Properties come from the static type T, not from the runtime type of model.
            return typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0)
                .Select(p => new SqlParameter("@" + p.Name, p.GetValue(model, null) ?? DBNull.Value)).ToArray();
        }
    }
}
