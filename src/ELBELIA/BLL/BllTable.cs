/*
 * Supplies the SQL for the single-table business classes. BllTable builds key lookups, deletes and
 * lists from the table and key names given to its constructor. BllTable<T> adds insert, update and
 * load by mapping T's read-write public properties to columns of the same name. Key and entity
 * values are sent as SqlParameters, while table, key and column names and the where text are
 * joined into the SQL string. The BllRefPaged classes only wrap the paged GetList in a ref form.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using ELBELIA.DBUtility;

namespace ELBELIA.BLL
{
    /// <summary>
    /// 单表业务类的基类：表名、主键列（及分页查询用的表别名），
    /// 在当前连接（PubConstant.PrivateConnectionString）上经 DbHelperSQLP 执行。
    /// </summary>
    public class BllTable
    {
        protected readonly string Table;
        protected readonly string Key;
        private readonly string alias;

        public BllTable(string table, string key, string alias = null)
        {
            Table = table;
            Key = key;
            this.alias = alias;
        }

        /// <summary>
        /// A new helper is created on every access, and the connection string is read at that
        /// moment.
        /// </summary>
        protected static DbHelperSQLP Db
        {
            get { return new DbHelperSQLP(PubConstant.PrivateConnectionString); }
        }

        /// <summary>主键为 id 的行是否存在</summary>
        public bool Exists(object id)
        {
            object n = Db.GetSingle("SELECT COUNT(1) FROM " + Table + " WHERE " + Key + "=@Key", KeyParameter(id));
            return n != null && Convert.ToInt32(n) > 0;
        }

        /// <summary>删除主键为 id 的行</summary>
        public int Delete(object id)
        {
            return Db.ExecuteSql("DELETE FROM " + Table + " WHERE " + Key + "=@Key", KeyParameter(id));
        }

        /// <summary>SELECT * FROM 表 [WHERE strWhere]</summary>
        public DataSet GetList(string strWhere)
        {
            // A null, empty or whitespace strWhere selects every row; any other text is appended
            // after WHERE as given.
            return Db.Query("SELECT * FROM " + Table + (string.IsNullOrWhiteSpace(strWhere) ? "" : " WHERE " + strWhere));
        }

        /// <summary>分页：StrCondition 为 " and ..." 形式的条件（可用表别名）</summary>
        public DataSet GetList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort)
        {
            // The view argument is the table name plus the alias when one was given, e.g.
            // "Tb_CM_Plan p", so StrCondition may say " and p.PlanId>0"; Key goes in as
            // SQLParaKey.
            return Libraries.BaseGetData.GetList(PubConstant.PrivateConnectionString, out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort, Table + (alias == null ? "" : " " + alias), Key);
        }

        protected static SqlParameter KeyParameter(object id)
        {
            // A null id becomes DBNull.Value, because ADO.NET treats a parameter whose Value is
            // null as not supplied.
            return new SqlParameter("@Key", id ?? DBNull.Value);
        }

        protected int DeleteWhere(string column, object value)
        {
            return Db.ExecuteSql("DELETE FROM " + Table + " WHERE " + column + "=@Key", KeyParameter(value));
        }
    }

    /// <summary>分页 GetList 以 ref 取页数、行数的业务类</summary>
    public class BllRefPaged : BllTable
    {
        /// <summary>
        /// No alias reaches the base constructor, so the paged view is the bare table name.
        /// </summary>
        public BllRefPaged(string table, string key) : base(table, key) { }

        /// <summary>
        /// The incoming ref values are ignored: C# lets ref variables be passed as out arguments,
        /// so the base method simply overwrites them.
        /// </summary>
        public DataSet GetList(ref int PageCount, ref int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort)
        {
            return GetList(out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort);
        }
    }

    /// <summary>分页 GetList 以 ref 取页数、行数的带实体业务类</summary>
    public class BllRefPaged<T> : BllTable<T> where T : class, new()
    {
        public BllRefPaged(string table, string key) : base(table, key) { }

        public DataSet GetList(ref int PageCount, ref int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort)
        {
            return GetList(out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort);
        }
    }

    /// <summary>
    /// 带实体的单表业务类：列即 T 的公共属性（同名）。
    /// </summary>
    public class BllTable<T> : BllTable where T : class, new()
    {
        /// <summary>
        /// Built once per closed type T; a property lacking either a getter or a setter is never
        /// mapped.
        /// </summary>
        private static readonly PropertyInfo[] Props = typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.CanRead && p.CanWrite).ToArray();

        public BllTable(string table, string key, string alias = null) : base(table, key, alias) { }

        /// <summary>插入一行：值为 null 的列不写（取库中默认值）</summary>
        public int Add(T model)
        {
            // Null properties and DateTime.MinValue are left out so the database default applies,
            // but value types are never null, so a 0 is still written: with Id=0 and Name=null the
            // SQL is INSERT INTO t (Id) VALUES (@Id).
            var cols = Props.Where(p => DbValue(p.GetValue(model, null)) != DBNull.Value).ToList();
            string sql = "INSERT INTO " + Table + " (" + string.Join(",", cols.Select(p => p.Name)) + ") VALUES (" + string.Join(",", cols.Select(p => "@" + p.Name)) + ")";
            return Db.ExecuteSql(sql, Parameters(model, cols));
        }

        /// <summary>按主键更新实体的全部列</summary>
        public int Update(T model)
        {
            // Unlike Add, Update skips nothing: every non-key property is set, and null ones are
            // set to NULL.
            var cols = Props.Where(p => !p.Name.Equals(Key, StringComparison.OrdinalIgnoreCase)).ToList();
            // The key property is matched in any letter case; First throws
            // InvalidOperationException when T has no property named like Key.
            PropertyInfo key = Props.First(p => p.Name.Equals(Key, StringComparison.OrdinalIgnoreCase));
            string sql = "UPDATE " + Table + " SET " + string.Join(",", cols.Select(p => p.Name + "=@" + p.Name)) + " WHERE " + Key + "=@" + key.Name;
            // The key is added after the SQL is built, so it is bound as the WHERE parameter but
            // never appears in SET.
            cols.Add(key);
            return Db.ExecuteSql(sql, Parameters(model, cols));
        }

        /// <summary>主键为 id 的实体；没有时为 null</summary>
        public T GetModel(object id)
        {
            DataTable dt = Db.Query("SELECT TOP 1 * FROM " + Table + " WHERE " + Key + "=@Key", KeyParameter(id)).Tables[0];
            return dt.Rows.Count == 0 ? null : ToModel(dt.Rows[0]);
        }

        /// <summary>行转实体：同名列按属性类型转换，DBNull 为默认值</summary>
        public static T ToModel(DataRow row)
        {
            var model = new T();
            foreach (PropertyInfo p in Props)
            {
                // A column missing from the row, or one holding DBNull, leaves the property at its
                // default.
                if (!row.Table.Columns.Contains(p.Name) || row[p.Name] == DBNull.Value)
                    continue;
                p.SetValue(model, Convert(row[p.Name], p.PropertyType), null);
            }
            return model;
        }

        private static object Convert(object value, Type type)
        {
            Type t = Nullable.GetUnderlyingType(type) ?? type;
            if (t.IsInstanceOfType(value))
                return value;
            if (t == typeof(string))
                return value.ToString();
            if (t == typeof(Guid))
                return new Guid(value.ToString());
            // Every other pairing goes through Convert.ChangeType: decimal 2.5 into an int
            // property gives 2 by rounding to even, and a bigint above int.MaxValue into an int
            // throws OverflowException.
            return System.Convert.ChangeType(value, t);
        }

        private static object DbValue(object value)
        {
            if (value == null || (value is DateTime && (DateTime)value == DateTime.MinValue))
                return DBNull.Value;
            return value;
        }

        private static SqlParameter[] Parameters(T model, IEnumerable<PropertyInfo> props)
        {
            return props.Select(p => new SqlParameter("@" + p.Name, DbValue(p.GetValue(model, null)))).ToArray();
        }
    }
}
