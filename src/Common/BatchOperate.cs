/*
 * Inserts all rows of a DataTable into a named table. The first overload opens a connection and a
 * transaction, delegates to the second overload, and commits only after every row has gone in. The
 * second overload runs inside the caller's transaction and leaves committing to the caller.
 */
using System.Data;
using System.Data.SqlClient;
using System.Linq;

namespace Common
{
    /// <summary>
    /// 成批写入
    /// </summary>
    public static class BatchOperate
    {
        /// <summary>
        /// 把表中所有行插入 tableName (列名即字段名), 一个事务内逐行 INSERT, 值为参数
        /// </summary>
        public static void InsertSingleTable(string connStr, DataTable dt, string tableName)
        {
            // A null or empty table returns before any connection is opened.
            if (dt == null || dt.Rows.Count == 0)
                return;
            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();
                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    InsertSingleTable(conn, tran, dt, tableName);
                    // If any insert throws, Commit is skipped, and disposing the transaction rolls
                    // back every row.
                    tran.Commit();
                }
            }
        }

        /// <summary>
        /// 同上, 在调用方已开的连接和事务内 (与同一事务内的其他语句一起提交)
        /// </summary>
        public static void InsertSingleTable(SqlConnection conn, SqlTransaction tran, DataTable dt, string tableName)
        {
            DataColumn[] cols = dt.Columns.Cast<DataColumn>().ToArray();
            // The statement is built once: columns A and B give INSERT INTO T ([A],[B]) VALUES
            // (@p0,@p1).
            string sql = "INSERT INTO " + tableName + " (" + string.Join(",", cols.Select(c => "[" + c.ColumnName + "]"))
                + ") VALUES (" + string.Join(",", cols.Select((c, i) => "@p" + i)) + ")";
            foreach (DataRow row in dt.Rows)
            {
                // Deleted rows are skipped because reading their values throws.
                if (row.RowState == DataRowState.Deleted)
                    continue;
                using (SqlCommand cmd = new SqlCommand(sql, conn, tran))
                {
                    for (int i = 0; i < cols.Length; i++)
                        cmd.Parameters.AddWithValue("@p" + i, row[i]);
                    cmd.ExecuteNonQuery();
                }
            }
        }
    }
}
