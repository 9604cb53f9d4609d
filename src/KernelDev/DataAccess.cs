/*
 * Packs one SQL text or stored procedure call with its parameters into DbParamters, then runs it
 * through ELBELIA's DbHelperSQLP on a connection string fixed per DataAccess. Callers set
 * CommandText, switch CommandType for procedures and add parameters by bare name. DataAccess then
 * picks RunProcedure, or Query or ExecuteSql, from CommandType.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;

namespace KernelDev.DataAccess
{
    /// <summary>
    /// 一条命令 (SQL 或存储过程) 与它的参数; 参数名不带 @
    /// </summary>
    public class DbParamters
    {
        /// <summary>
        /// Internal, so callers fill it through Add while DataAccess reads it directly.
        /// </summary>
        internal readonly List<SqlParameter> Items = new List<SqlParameter>();

        public string CommandText { get; set; }

        /// <summary>
        /// Defaults to Text, so a procedure call must set StoredProcedure or its name is sent as
        /// SQL text.
        /// </summary>
        public CommandType CommandType { get; set; } = CommandType.Text;

        /// <summary>
        /// 存储过程的参数表 (如 "@ProcessCode,@ReplayContent"), 只作说明
        /// </summary>
        public string ProcParamters { get; set; }

        public void Add(string name, object value)
        {
            // Adds the '@' itself, so Add("Code", x) makes @Code. A null value is sent as
            // DBNull.Value.
            Items.Add(new SqlParameter("@" + name, value ?? System.DBNull.Value));
        }

        public void Add(string name, object value, DbType type)
        {
            Items.Add(new SqlParameter("@" + name, value ?? System.DBNull.Value) { DbType = type });
        }

        /// <summary>
        /// size: 字符串参数的长度
        /// </summary>
        public void Add(string name, object value, int size)
        {
            // Size matters for string and binary values; other types get it set as given.
            Items.Add(new SqlParameter("@" + name, value ?? System.DBNull.Value) { Size = size });
        }
    }

    /// <summary>
    /// 在一个连接串上执行 DbParamters (经 ELBELIA.DBUtility.DbHelperSQLP)
    /// </summary>
    public class DataAccess
    {
        private readonly DbHelperSQLP db;

        public DataAccess(string connStr)
        {
            db = new DbHelperSQLP(connStr);
        }

        /// <summary>
        /// 第一个结果集
        /// </summary>
        public DataTable DataTable(DbParamters p)
        {
            // Procedures go through RunProcedure with the table name "ds". Both branches return
            // only Tables[0], so any later result set is discarded.
            DataSet ds = p.CommandType == CommandType.StoredProcedure
                ? db.RunProcedure(p.CommandText, p.Items.ToArray(), "ds")
                : db.Query(p.CommandText, p.Items.ToArray());
            return ds.Tables[0];
        }

        public void Excute(DbParamters p)
        {
            if (p.CommandType == CommandType.StoredProcedure)
            {
                int rows;
                // The affected-row count lands in rows and is not passed back to the caller.
                db.RunProcedure(p.CommandText, p.Items.ToArray(), out rows);
            }
            else
            {
                db.ExecuteSql(p.CommandText, p.Items.ToArray());
            }
        }
    }
}
