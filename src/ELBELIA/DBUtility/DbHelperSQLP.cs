/*
 * Wraps ADO.NET SQL Server calls around one private Execute method. Each call builds a command of
 * the given text and type, attaches the caller's parameters, opens a new connection, runs a
 * callback and disposes everything. Query and the DataSet overloads of RunProcedure go through
 * Fill, which makes sure a table of the requested name exists. ExecuteSql, GetSingle and the
 * row-count RunProcedure pass their own callbacks. Static members read the connection string from
 * PubConstant at call time, while an instance keeps the string it was built with.
 */
using System.Data;
using System.Data.SqlClient;

namespace ELBELIA.DBUtility
{
    /// <summary>
    /// ADO.NET 数据访问（System.Data.SqlClient），一个实例对应一个连接字符串。
    /// </summary>
    public class DbHelperSQLP
    {
        /// <summary>
        /// Set once; every call opens and closes its own connection with this string, so an
        /// instance never holds an open connection.
        /// </summary>
        private readonly string connectionString;

        public DbHelperSQLP(string connectionString)
        {
            this.connectionString = connectionString;
        }

        /// <summary>当前（请求内）的私有库连接字符串，同 PubConstant.PrivateConnectionString。</summary>
        public static string ConnectionString
        {
            get { return PubConstant.PrivateConnectionString; }
            set { PubConstant.PrivateConnectionString = value; }
        }

        /// <summary>在当前连接字符串上执行存储过程，结果表名为 tableName。</summary>
        public static DataSet RunProcedure(string storedProcName, SqlParameter[] parameters, string tableName)
        {
            // Reads the connection string at call time; the cast selects the IDataParameter[]
            // overload that names the result table.
            return new DbHelperSQLP(ConnectionString).RunProcedure(storedProcName, (IDataParameter[])parameters, tableName);
        }

        /// <summary>执行 SQL，返回受影响的行数。</summary>
        public int ExecuteSql(string sql, params SqlParameter[] parameters)
        {
            // ExecuteNonQuery gives -1 when the statement reports no count, e.g. under SET NOCOUNT
            // ON.
            return Execute(sql, CommandType.Text, parameters, 0, cmd => cmd.ExecuteNonQuery());
        }

        /// <summary>执行查询，返回第一行第一列（无值或 DBNull 时为 null）。</summary>
        public object GetSingle(string sql, params SqlParameter[] parameters)
        {
            return Execute(sql, CommandType.Text, parameters, 0, cmd =>
            {
                object obj = cmd.ExecuteScalar();
                return obj == null || obj == System.DBNull.Value ? null : obj;
            });
        }

        /// <summary>执行查询，返回 DataSet（表名 ds）。</summary>
        public DataSet Query(string sql, params SqlParameter[] parameters)
        {
            return Fill(sql, CommandType.Text, parameters, "ds", 0);
        }

        /// <summary>执行查询，times 为命令超时秒数。</summary>
        public DataSet Query(string sql, int times)
        {
            // This overload takes no parameters; times of 0 or less keeps the default timeout.
            return Fill(sql, CommandType.Text, null, "ds", times);
        }

        /// <summary>执行存储过程，返回 DataSet。</summary>
        public DataSet RunProcedure(string storedProcName, IDataParameter[] parameters)
        {
            return RunProcedure(storedProcName, parameters, "ds");
        }

        /// <summary>执行存储过程，返回 DataSet，其结果表名为 tableName。</summary>
        public DataSet RunProcedure(string storedProcName, IDataParameter[] parameters, string tableName)
        {
            return Fill(storedProcName, CommandType.StoredProcedure, parameters, tableName, 0);
        }

        /// <summary>执行存储过程（不取结果集），rowsAffected 为受影响行数，返回存储过程的返回值。</summary>
        public int RunProcedure(string storedProcName, IDataParameter[] parameters, out int rowsAffected)
        {
            // Added inside the callback, after the caller's parameters; the final Clear detaches
            // it, but its Value stays readable below.
            var returnValue = new SqlParameter("ReturnValue", SqlDbType.Int) { Direction = ParameterDirection.ReturnValue };
            int rows = 0;
            Execute(storedProcName, CommandType.StoredProcedure, parameters, 0, cmd =>
            {
                cmd.Parameters.Add(returnValue);
                rows = cmd.ExecuteNonQuery();
                return 0;
            });
            rowsAffected = rows;
            // Yields 0 whenever Value is not an int, such as DBNull when nothing was set.
            return returnValue.Value is int ? (int)returnValue.Value : 0;
        }

        /// <summary>执行存储过程并返回 DataSet（同 RunProcedure(name, parameters, tableName)）。</summary>
        public DataSet RunProcedureEQ(string storedProcName, IDataParameter[] parameters, string tableName)
        {
            return RunProcedure(storedProcName, parameters, tableName);
        }

        private DataSet Fill(string text, CommandType type, IDataParameter[] parameters, string tableName, int timeout)
        {
            return Execute(text, type, parameters, timeout, cmd =>
            {
                var ds = new DataSet();
                // Several result sets become tables named tableName, tableName1 and so on; none at
                // all adds no table.
                new SqlDataAdapter(cmd).Fill(ds, tableName);
                // Adding an empty table here means Tables[0] exists after any successful fill,
                // even for a procedure that returns no rows.
                if (ds.Tables.Count == 0)
                    ds.Tables.Add(tableName);
                return ds;
            });
        }

        /// <summary>
        /// Runner behind every call: the using blocks close the connection and dispose the command
        /// even when run throws, and run's result is returned unchanged.
        /// </summary>
        private T Execute<T>(string text, CommandType type, IDataParameter[] parameters, int timeout, System.Func<SqlCommand, T> run)
        {
            using (var conn = new SqlConnection(connectionString))
            using (var cmd = new SqlCommand(text, conn) { CommandType = type })
            {
                // Zero or less keeps the command's default timeout of 30 seconds.
                if (timeout > 0)
                    cmd.CommandTimeout = timeout;
                // A null array means no parameters, and null entries inside it are skipped.
                if (parameters != null)
                {
                    foreach (IDataParameter p in parameters)
                    {
                        if (p == null)
                            continue;
                        // A null Value would leave the parameter out of the call, so Input and
                        // InputOutput nulls become DBNull while Output and ReturnValue stay as
                        // they are; the change is made on the caller's object and remains after
                        // the call.
                        if ((p.Direction == ParameterDirection.Input || p.Direction == ParameterDirection.InputOutput) && p.Value == null)
                            p.Value = System.DBNull.Value;
                        cmd.Parameters.Add(p);
                    }
                }
                // ExecuteScalar and ExecuteNonQuery need an open connection, and Fill leaves an
                // already open connection open.
                conn.Open();
                try
                {
                    return run(cmd);
                }
                finally
                {
                    // 参数对象交还调用方（可读输出值，也可再次使用）
                    cmd.Parameters.Clear();
                }
            }
        }
    }
}
