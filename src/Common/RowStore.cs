/*
 * Maps row objects to SQL through Dapper. Insert and Update build their column lists from Props,
 * and Execute runs the statement with the model as the parameter source. List reads rows back into
 * T.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using Dapper;

namespace Common
{
    /// <summary>
    /// 行类与表之间的读写 (Dapper, 值为参数): 属性名即列名
    /// </summary>
    internal static class RowStore
    {
        /// <summary>
        /// INSERT: 值不为 null 的属性
        /// </summary>
        public static void Insert(string connStr, string table, object model)
        {
            // Non-nullable value-type properties are never null, so they are always written; a
            // model with Name "a" and a null Id gives INSERT INTO T ([Name]) VALUES (@Name).
            string[] cols = Props(model).Where(p => p.GetValue(model, null) != null).Select(p => p.Name).ToArray();
            Execute(connStr, "INSERT INTO " + table + " (" + string.Join(",", cols.Select(c => "[" + c + "]"))
                + ") VALUES (" + string.Join(",", cols.Select(c => "@" + c)) + ")", model);
        }

        /// <summary>
        /// UPDATE 主键以外的所有属性, WHERE 主键
        /// </summary>
        public static void Update(string connStr, string table, string key, object model)
        {
            // The key is matched ignoring case, and null properties set their columns to NULL.
            string[] cols = Props(model).Select(p => p.Name).Where(c => !string.Equals(c, key, StringComparison.OrdinalIgnoreCase)).ToArray();
            Execute(connStr, "UPDATE " + table + " SET " + string.Join(",", cols.Select(c => "[" + c + "] = @" + c))
                + " WHERE [" + key + "] = @" + key, model);
        }

        public static int Execute(string connStr, string sql, object param)
        {
            using (SqlConnection conn = new SqlConnection(connStr))
                return conn.Execute(sql, param);
        }

        /// <summary>
        /// SELECT * FROM table [WHERE where]: where 为调用方给的条件
        /// </summary>
        public static List<T> List<T>(string connStr, string table, string where, object param = null)
        {
            using (SqlConnection conn = new SqlConnection(connStr))
                return conn.Query<T>("SELECT * FROM " + table + (string.IsNullOrWhiteSpace(where) ? "" : " WHERE " + where), param).ToList();
        }

        private static IEnumerable<PropertyInfo> Props(object model)
        {
            // Only readable public instance properties that are not indexers are used.
            return model.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0);
        }
    }
}
