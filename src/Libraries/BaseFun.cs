/*
 * Static helpers for list and permission code. They turn a request row into a search condition,
 * ask the database whether any of a user's roles may use a function, and build an empty grid table
 * from a model type.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Reflection;

namespace Libraries
{
    /// <summary>
    /// 查询条件、权限检查等公用函数
    /// </summary>
    public class BaseFun
    {
        protected BaseFun() { }

        /// <summary>
        /// 请求行的查询条件 " AND ..." (见 SearchSql)
        /// </summary>
        public static string ConvertSearchSql(DataRow dr, string[,] fields)
        {
            return SearchSql.Build(dr, fields);
        }

        /// <summary>
        /// 角色 (逗号分隔) 中是否有角色有该功能的权限 (Tb_Sys_FunctionPope): "true" / "false"
        /// </summary>
        public static string CheckIsCanOperate(string roles, string funCode)
        {
            // Both strings are wrapped in commas before CHARINDEX, so role code R1 matches the
            // list "R2,R1" but not "R10". A fresh BasePage supplies the connection string.
            using (SqlConnection conn = new SqlConnection(new BasePage().LoginSQLConnStr))
            using (SqlCommand cmd = new SqlCommand("SELECT COUNT(1) FROM Tb_Sys_FunctionPope WHERE FunCode = @FunCode AND CHARINDEX(',' + RoleCode + ',', ',' + @Roles + ',') > 0", conn))
            {
                cmd.Parameters.AddWithValue("@FunCode", funCode ?? "");
                cmd.Parameters.AddWithValue("@Roles", roles ?? "");
                conn.Open();
                return Convert.ToInt32(cmd.ExecuteScalar()) > 0 ? "true" : "false";
            }
        }

        /// <summary>
        /// 没有数据时给表格的空表: 列为 T 的属性
        /// </summary>
        public static void GetEasyUiDs<T>(T model, ref DataSet ds)
        {
            DataTable dt = new DataTable(typeof(T).Name);
            foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
                dt.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? p.PropertyType);
            ds = new DataSet();
            ds.Tables.Add(dt);
        }
    }
}
