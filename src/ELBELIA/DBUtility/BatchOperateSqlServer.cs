/*
 * Builds a query that orders chosen columns by their position in a table. It also updates a
 * DataTable's rows one by one, matching on key columns, inside a single transaction.
 */
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace ELBELIA.DBUtility
{
    /// <summary>按表批量操作</summary>
    public static class BatchOperateSqlServer
    {
        /// <summary>列出表 tableName 中 columns 各列（Name 列，按列序）的 SQL</summary>
        public static string GetColumnSortSql(string tableName, string[] columns)
        {
            // Single quotes are doubled so names stay SQL literals. Only columns that exist come
            // back, in table order: columns {"B","A"} with A defined first return A, then B.
            return "SELECT name AS Name FROM sys.columns WHERE object_id = OBJECT_ID('" + tableName.Replace("'", "''") + "') AND name IN ("
                + string.Join(",", columns.Select(c => "'" + c.Replace("'", "''") + "'")) + ") ORDER BY column_id";
        }

        /// <summary>逐行更新表 tableName：按 keyColumns 找行，写 updateColumns（一个事务）</summary>
        public static void UpdateSingleTable(string connectionString, DataTable data, DataTable columns, string tableName, string[] updateColumns, string[] keyColumns)
        {
            // Names are inserted as given, and each value becomes a parameter named after its
            // column, e.g. SET Amt=@Amt WHERE Id=@Id.
            string sql = "UPDATE " + tableName + " SET " + string.Join(",", updateColumns.Select(c => c + "=@" + c))
                + " WHERE " + string.Join(" AND ", keyColumns.Select(c => c + "=@" + c));
            using (var conn = new SqlConnection(connectionString))
            {
                conn.Open();
                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    // If any row throws, Commit is never reached and disposing the transaction
                    // rolls back every earlier row.
                    foreach (DataRow row in data.Rows)
                    {
                        using (var cmd = new SqlCommand(sql, conn, tran))
                        {
                            // Each data row must contain every update and key column, or row[c]
                            // throws and the batch rolls back.
                            foreach (string c in updateColumns.Concat(keyColumns))
                                cmd.Parameters.AddWithValue("@" + c, row[c]);
                            cmd.ExecuteNonQuery();
                        }
                    }
                    tran.Commit();
                }
            }
        }
    }
}
