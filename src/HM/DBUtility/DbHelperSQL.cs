/*
 * Static database helpers that share one connection string with ELBELIA.DBUtility.DbHelperSQL:
 * setting ConnectionString here changes it there too, and each method reads it at call time.
 * Single statements and stored procedures are handed to the ELBELIA helpers, while ExecuteSqlTran
 * opens its own connection and runs a batch inside one SqlTransaction.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;

namespace HM.DBUtility
{
    /// <summary>
    /// 静态数据访问：在当前连接字符串（与 ELBELIA.DBUtility.DbHelperSQL 同一个，本请求内有效）上执行。
    /// </summary>
    public static class DbHelperSQL
    {
        public static string ConnectionString
        {
            get { return ELBELIA.DBUtility.DbHelperSQL.ConnectionString; }
            set { ELBELIA.DBUtility.DbHelperSQL.ConnectionString = value; }
        }

        /// <summary>执行 SQL，返回受影响的行数。</summary>
        public static int ExecuteSql(string sql)
        {
            // A new DbHelperSQLP is built on each call, so the call uses the connection string in
            // force at that moment.
            return new DbHelperSQLP(ConnectionString).ExecuteSql(sql);
        }

        /// <summary>在一个事务中依次执行多条 SQL（空串跳过），出错时回滚并抛出；返回受影响的行数合计。</summary>
        public static int ExecuteSqlTran(List<string> sqlList)
        {
            using (SqlConnection conn = new SqlConnection(ConnectionString))
            {
                conn.Open();
                using (SqlTransaction tx = conn.BeginTransaction())
                {
                    int rows = 0;
                    try
                    {
                        foreach (string sql in sqlList)
                        {
                            // Null, empty and blank entries are skipped and add nothing to the row
                            // count.
                            if (string.IsNullOrWhiteSpace(sql))
                                continue;
                            // ExecuteNonQuery returns -1 for statements that report no affected
                            // rows, and Math.Max turns that into 0. For example, an UPDATE
                            // touching 3 rows, a blank entry and a statement returning -1 total 3.
                            using (SqlCommand cmd = new SqlCommand(sql, conn, tx))
                                rows += System.Math.Max(cmd.ExecuteNonQuery(), 0);
                        }
                        tx.Commit();
                    }
                    catch
                    {
                        // Any failure, including a null list, undoes every statement already run
                        // in the batch, and the exception is then rethrown unchanged.
                        tx.Rollback();
                        throw;
                    }
                    return rows;
                }
            }
        }

        /// <summary>执行存储过程（不取结果集），rowsAffected 为受影响行数，返回存储过程的返回值。</summary>
        public static int RunProcedure(string storedProcName, IDataParameter[] parameters, out int rowsAffected)
        {
            return ELBELIA.DBUtility.DbHelperSQL.RunProcedure(storedProcName, parameters, out rowsAffected);
        }
    }
}
