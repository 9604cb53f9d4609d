/*
 * Builds complete SQL statement text with every value written inline as a literal. Values walks a
 * model's public readable properties; GetInsertSql and GetUpdateSql filter those name/value pairs,
 * bracket the names as columns, format the values through Literal and use the generic type's name
 * as the table. Search conditions and row-to-model filling are handed straight to
 * Libraries.SearchSql and Libraries.AppGlobal.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;

namespace Common
{
    /// <summary>
    /// 由行类与页面字段拼 SQL 文本 (调用方执行的是整段 SQL, 值在文本中: 字符串单引号成对)。
    /// 行类的类名即表名, 主键为 ID。
    /// </summary>
    public static class SqlHelper
    {
        /// <summary>
        /// 查询条件 " AND ...": 即 BaseFun.ConvertSearchSql 的条件 (Libraries.SearchSql)
        /// </summary>
        public static string GetSearchSql(DataRow dr, string[,] fields)
        {
            return Libraries.SearchSql.Build(dr, fields);
        }

        /// <summary>
        /// INSERT: 值不为 null 的属性
        /// </summary>
        public static string GetInsertSql<T>(T model)
        {
            List<KeyValuePair<string, object>> values = Values(model, null).Where(v => v.Value != null).ToList();
            // The table name comes from the compile-time T, while the columns come from the
            // runtime type of model, so a derived instance passed as its base type is written to
            // the base type's table with the derived type's columns.
            return "INSERT INTO " + typeof(T).Name + " (" + string.Join(",", values.Select(v => "[" + v.Key + "]"))
                + ") VALUES (" + string.Join(",", values.Select(v => Literal(v.Value))) + ");";
        }

        /// <summary>
        /// UPDATE ... WHERE ID = 模型的 ID: 值不为 null 的属性; 给了 fields 时只更新这些列 (null 写 NULL)
        /// </summary>
        public static string GetUpdateSql<T>(T model, string[] fields = null)
        {
            // With fields given, Values yields only the named properties, null values included;
            // without it, it yields every readable property. ToList keeps the reflection from
            // running again when the list is read twice below.
            List<KeyValuePair<string, object>> values = Values(model, fields).ToList();
            // The key is first looked for among the selected values; if ID was not in fields or is
            // null there, it is read again from the model's own ID property, so a fields list does
            // not have to name ID.
            object id = values.Where(v => IsKey(v.Key)).Select(v => v.Value).FirstOrDefault()
                ?? Values(model, new[] { "ID" }).Select(v => v.Value).FirstOrDefault();
            // ID never goes into SET. Example: fields {"Name","Note"} with Note null gives SET
            // [Name] = N'x',[Note] = NULL; called without fields, Note would simply be left out.
            IEnumerable<string> sets = values.Where(v => !IsKey(v.Key) && (fields != null || v.Value != null))
                .Select(v => "[" + v.Key + "] = " + Literal(v.Value));
            return "UPDATE " + typeof(T).Name + " SET " + string.Join(",", sets) + " WHERE [ID] = " + Literal(id) + ";";
        }

        private static bool IsKey(string name)
        {
            return string.Equals(name, "ID", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// 模型的 (属性名, 值); fields 不为 null 时只取这些属性 (不分大小写)
        /// </summary>
        private static IEnumerable<KeyValuePair<string, object>> Values(object model, string[] fields)
        {
            // A lazy iterator: properties are read only as the caller enumerates the result.
            foreach (PropertyInfo p in model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                // Indexers are skipped because GetValue with no index arguments cannot read them.
                // The LongTimeStamp comparison is case-sensitive, unlike the fields filter below.
                if (!p.CanRead || p.GetIndexParameters().Length > 0 || p.Name == "LongTimeStamp") // 时间戳只在视图上, 不写回表
                    continue;
                if (fields != null && !fields.Any(f => string.Equals(f, p.Name, StringComparison.OrdinalIgnoreCase)))
                    continue;
                yield return new KeyValuePair<string, object>(p.Name, p.GetValue(model, null));
            }
        }

        /// <summary>
        /// SQL 常量
        /// </summary>
        internal static string Literal(object value)
        {
            if (value == null || value is DBNull)
                return "NULL";
            if (value is bool)
                return (bool)value ? "1" : "0";
            if (value is DateTime)
                return "'" + ((DateTime)value).ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture) + "'";
            // Bytes become a hexadecimal binary literal, e.g. {0x0A, 0xFF} gives 0x0AFF.
            if (value is byte[])
                return "0x" + BitConverter.ToString((byte[])value).Replace("-", "");
            // Enums are written as their numeric value, not their name.
            if (value is Enum)
                return Convert.ToInt64(value).ToString(CultureInfo.InvariantCulture);
            // DateTime and enums are IFormattable too, which is why their branches come first.
            // Other numbers use the invariant culture, so 3.5 stays 3.5 instead of taking a comma
            // decimal. Guid is excluded so that it reaches the quoted branch.
            if (value is IFormattable && !(value is Guid))
                return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
            // Everything else, Guid and char included, becomes a Unicode string with each single
            // quote doubled: O'Neil gives N'O''Neil'.
            return "N'" + value.ToString().Replace("'", "''") + "'";
        }
    }

    /// <summary>
    /// 行与模型
    /// </summary>
    public static class Helper
    {
        /// <summary>
        /// 即 Libraries.AppGlobal.FillModel: 行中与属性同名的列写入模型
        /// </summary>
        public static void DataRowToModel<T>(T model, DataRow dr)
        {
            // FillModel takes the row first, the reverse of this method's parameter order.
            Libraries.AppGlobal.FillModel(dr, model);
        }
    }
}
