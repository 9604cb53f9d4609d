/*
 * Wrappers over the ELBELIA paged table classes that add whole-table reads and an entity list,
 * plus the Sql helper for hand-written SQL with DBNull handling and a fallback connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using HM.DBUtility;

namespace HM.BLL
{
    /// <summary>
    /// 单表业务类（不带实体）：ELBELIA 的 BllRefPaged（删除、条件查询、分页），另加全表查询。
    /// </summary>
    public class BllTable : ELBELIA.BLL.BllRefPaged
    {
        public BllTable(string table, string key) : base(table, key)
        {
        }

        /// <summary>SELECT * FROM 表</summary>
        public DataSet GetAllList()
        {
            // An empty condition asks the base GetList for every row of the table.
            return GetList("");
        }
    }

    /// <summary>
    /// 带实体的单表业务类：ELBELIA 的 BllRefPaged&lt;T&gt;（增、改、取实体、删除、查询、分页），另加全表与实体列表。
    /// </summary>
    public class BllTable<T> : ELBELIA.BLL.BllRefPaged<T> where T : class, new()
    {
        public BllTable(string table, string key) : base(table, key)
        {
        }

        /// <summary>SELECT * FROM 表</summary>
        public DataSet GetAllList()
        {
            return GetList("");
        }

        /// <summary>满足条件 strWhere 的全部实体</summary>
        public List<T> GetModelList(string strWhere)
        {
            // Only the first table of the result is read. Each row goes through the inherited
            // ToModel, and a result with no rows gives an empty list.
            return GetList(strWhere).Tables[0].Rows.Cast<DataRow>().Select(ToModel).ToList();
        }
    }

    /// <summary>业务类自写 SQL 用的小工具：值一律为参数，连接缺省为当前私有库。</summary>
    internal static class Sql
    {
        public static SqlParameter P(string name, object value)
        {
            // A SqlParameter with a null Value is not sent at all, so null is replaced by
            // DBNull.Value to send SQL NULL.
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>" WHERE strWhere"（strWhere 为调用方给的 SQL 条件），空时为 ""</summary>
        public static string Where(string strWhere)
        {
            // For example, "IsDelete=0" gives " WHERE IsDelete=0", and null or "   " gives "", so
            // callers can append the result after the FROM clause directly.
            return string.IsNullOrWhiteSpace(strWhere) ? "" : " WHERE " + strWhere;
        }

        public static int Execute(string connStr, string sql, params SqlParameter[] parameters)
        {
            // A null connStr falls back to PubConstant.PrivateConnectionString, while an empty
            // string is passed through as is.
            return new DbHelperSQLP(connStr ?? PubConstant.PrivateConnectionString).ExecuteSql(sql, parameters);
        }

        public static DataSet Query(string connStr, string sql, params SqlParameter[] parameters)
        {
            return new DbHelperSQLP(connStr ?? PubConstant.PrivateConnectionString).Query(sql, parameters);
        }
    }
}
