/*
 * Builds INSERT and UPDATE text from an entity's public readable properties. Values walks the
 * properties of T, and Literal turns each value into SQL literal text or null. A null leaves the
 * property out of both the column list and SET. GetUpdateSql then takes the key column out for
 * WHERE and filters the rest through the exclude and include lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Libraries
{
    /// <summary>
    /// 由实体拼 INSERT / UPDATE 语句 (调用者以文字执行): 属性即列, 值为 null 的属性与未赋值的日期 (DateTime.MinValue) 不写;
    /// 值都写成 SQL 常量 (文字 N'..' 单引号成对, 日期 'yyyy-MM-dd HH:mm:ss.fff', 数按不变区域)
    /// </summary>
    public static class SqlBuilderHelper
    {
        public static string GetInsertSql<T>(T model, string table)
        {
            table = TableName<T>(table);
            List<KeyValuePair<string, string>> v = Values(model).ToList();
            // For Id 5, Name O'B and an unset date, the result is INSERT INTO T([Id],[Name])
            // VALUES(5,N'O''B');. Columns follow reflection order, and the table name is inserted
            // as given.
            return "INSERT INTO " + table + "(" + string.Join(",", v.Select(x => "[" + x.Key + "]")) + ") VALUES(" + string.Join(",", v.Select(x => x.Value)) + ");";
        }

        /// <summary>
        /// keyField 为条件; excludeFields (逗号分隔) 不改; includeFields 不为空时只改这些列
        /// </summary>
        public static string GetUpdateSql<T>(T model, string table, string keyField, string excludeFields, string includeFields)
        {
            table = TableName<T>(table);
            string[] exclude = Split(excludeFields), include = Split(includeFields);
            List<KeyValuePair<string, string>> all = Values(model).ToList();
            // Matching the key ignores case. A key property that is null or absent gives the text
            // NULL in WHERE.
            string key = all.Where(x => x.Key.Equals(keyField, StringComparison.OrdinalIgnoreCase)).Select(x => x.Value).FirstOrDefault() ?? "NULL";
            // The key column never appears in SET, and an excluded name stays out even when
            // include lists it.
            IEnumerable<string> sets = all.Where(x => !x.Key.Equals(keyField, StringComparison.OrdinalIgnoreCase)
                    && !exclude.Contains(x.Key, StringComparer.OrdinalIgnoreCase)
                    && (include.Length == 0 || include.Contains(x.Key, StringComparer.OrdinalIgnoreCase)))
                .Select(x => "[" + x.Key + "]=" + x.Value);
            return "UPDATE " + table + " SET " + string.Join(",", sets) + " WHERE [" + keyField + "]=" + key + ";";
        }

        /// <summary>表名为空时用实体类名 (实体类与表同名)</summary>
        private static string TableName<T>(string table)
        {
            return string.IsNullOrEmpty(table) ? typeof(T).Name : table;
        }

        private static string[] Split(string s)
        {
            // Blank entries are dropped, and null gives an empty array, which for include means
            // every column.
            return (s ?? "").Split(',').Select(x => x.Trim()).Where(x => x != "").ToArray();
        }

        private static IEnumerable<KeyValuePair<string, string>> Values<T>(T model)
        {
            foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (!p.CanRead || p.GetIndexParameters().Length > 0)
                    continue;
                // A nullable property boxes to its value or to null, so an int? is written like an
                // int or skipped.
                string literal = Literal(p.GetValue(model, null));
                if (literal != null)
                    yield return new KeyValuePair<string, string>(p.Name, literal);
            }
        }

        private static string Literal(object v)
        {
            if (v == null || v == DBNull.Value || v is DateTime && (DateTime)v == DateTime.MinValue) // 未赋值的日期不写
                return null;
            if (v is Enum)
                return Convert.ToInt64(v, CultureInfo.InvariantCulture).ToString(CultureInfo.InvariantCulture);
            if (v is string || v is Guid || v is char)
                return "N'" + v.ToString().Replace("'", "''") + "'";
            if (v is DateTime)
                return "'" + ((DateTime)v).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
            if (v is bool)
                return (bool)v ? "1" : "0";
            // Primitive numbers use the invariant culture, so 1.5 is never written with a comma.
            // Types such as TimeSpan fall through to null and are left out.
            if (v is IConvertible && v.GetType().IsPrimitive || v is decimal)
                return Convert.ToString(v, CultureInfo.InvariantCulture);
            return null; // 其他类型 (集合、实体) 不是列
        }
    }
}
