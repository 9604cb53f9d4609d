/*
 * Turns a calling method's own signature into a stored-procedure call by reflection. Run finds the
 * public method by name and argument count, and turns its scalar arguments and the scalar members
 * of row objects into SqlParameters. It then executes the procedure and copies ref/out values back
 * into the args array. Table, Exec, Key, Text, Exists and Page each shape the resulting DataSet
 * differently, and Answer copies the first result row back into the row objects. Callers must pass
 * args in the exact order of their own parameters, because values are paired with parameter names
 * by position. Parameter and column lists are cached per type in static dictionaries shared by all
 * instances.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using ELBELIA.DBUtility;

namespace BusinessRule
{
    /// <summary>
    /// 业务规则类（TWBusinRule、TWIncident、TWCostBudget、TWOAWorkFlow、CsPlan）的共同基类：
    /// 每个公开方法执行与其同名的存储过程，一两行调用这里的帮助方法。
    /// - 存储过程名："Proc_" + Area + 方法名（方法名已以 Area 开头时不再重复；已以 "Proc_" 开头时原样）。
    /// - 参数：方法的每个标量参数成为同名的 @参数（ref/out 参数为输入输出参数，执行后交回调用方）；
    ///   行对象参数（DBComTables 的表类）的每个公开标量属性或字段成为同名的 @参数（同名只传一次）；
///   查询（…Filter）只传有值的列（通常只有 SQLEx），其他过程不传 SQLEx。
    /// - 结果：第一张结果表。修改类方法（无返回或返回主键）把结果首行的各列写回行对象的同名属性
    ///   （例如新增时存储过程 SELECT 出的新主键）；没有结果行时行对象不变。
    /// </summary>
    public abstract class ProcRule
    {
        /// <summary>
        /// The key combines type, method name and argument count, so overloads with different
        /// counts get separate entries. Overloads with the same count share whichever method First
        /// finds.
        /// </summary>
        private static readonly ConcurrentDictionary<string, ParameterInfo[]> Signatures = new ConcurrentDictionary<string, ParameterInfo[]>();

        protected ProcRule(string connStr)
        {
            ConnStr = connStr ?? "";
        }

        /// <summary>连接字符串</summary>
        public string ConnStr { get; private set; }

        /// <summary>本类存储过程名在 "Proc_" 之后的前缀</summary>
        protected virtual string Area
        {
            get { return ""; }
        }

        private string ProcName(string method)
        {
            // A name that already starts with "Proc_" skips the Area prefix completely.
            if (method.StartsWith("Proc_"))
                return method;
            // For example, with Area "Incident_", both "Add" and "Incident_Add" become
            // "Proc_Incident_Add". With an empty Area, every name simply gets "Proc_" in front.
            return "Proc_" + (method.StartsWith(Area) ? "" : Area) + method;
        }

        /// <summary>执行 method 对应的存储过程，args 为该方法的全部实参（依次）；ref/out 实参的新值写回 args。</summary>
        protected DataSet Run(string method, object[] args)
        {
            // The method must be public for GetMethods to find it, and args.Length must equal its
            // parameter count; otherwise First throws InvalidOperationException.
            ParameterInfo[] ps = Signatures.GetOrAdd(GetType().FullName + "." + method + "/" + args.Length,
                k => GetType().GetMethods().First(m => m.Name == method && m.GetParameters().Length == args.Length).GetParameters());
            var list = new List<SqlParameter>();
            var outs = new Dictionary<int, SqlParameter>();
            for (int i = 0; i < ps.Length; i++)
            {
                // A ref or out parameter has a by-reference type, so its element type is taken to
                // decide whether it is scalar.
                Type t = ps[i].ParameterType.IsByRef ? ps[i].ParameterType.GetElementType() : ps[i].ParameterType;
                if (IsScalar(t))
                {
                    SqlParameter p = Add(list, ps[i].Name, args[i]);
                    if (ps[i].ParameterType.IsByRef)
                    {
                        p.Direction = ParameterDirection.InputOutput;
                        // A fixed size lets the returned text exceed the length of the value sent
                        // in.
                        if (t == typeof(string))
                            p.Size = 4000;
                        // The parameter is keyed by argument position, so its new value goes back
                        // into the same args slot.
                        outs[i] = p;
                    }
                }
                else if (args[i] != null)
                {
                    // 查询(…Filter)只传调用方给了值的列 (通常只有 SQLEx); 其他过程传各列, SQLEx 除外
                    bool filter = method.Contains("Filter");
                    foreach (Column c in Columns(args[i].GetType()))
                    {
                        object v = c.Get(args[i]);
                        // For a method whose name contains "Filter", null members and value types
                        // equal to their default (0, false, DateTime.MinValue) are skipped, so a
                        // filter cannot ask for a zero. For any other method every member except
                        // SQLEx is sent, and nulls go as DBNull.
                        if (filter ? v != null && !(v is ValueType && v.Equals(Activator.CreateInstance(v.GetType()))) : c.Name != "SQLEx")
                            Add(list, c.Name, v);
                    }
                }
            }
            DataSet ds = new DbHelperSQLP(ConnStr).RunProcedure(ProcName(method), list.ToArray(), "ds");
            foreach (KeyValuePair<int, SqlParameter> o in outs)
                args[o.Key] = o.Value.Value == DBNull.Value ? null : o.Value.Value;
            return ds;
        }

        /// <summary>查询：第一张结果表（没有时为空表）</summary>
        protected DataTable Table(string method, params object[] args)
        {
            DataSet ds = Run(method, args);
            // A procedure that returns no result set gives an empty table, so callers can read
            // Rows without a null check.
            return ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable();
        }

        /// <summary>修改：执行并把结果首行写回行对象</summary>
        protected void Exec(string method, params object[] args)
        {
            Answer(method, args);
        }

        /// <summary>新增：执行并写回行对象，返回结果首行首列（新主键），没有时为 0</summary>
        protected long Key(string method, params object[] args)
        {
            DataRow r = Answer(method, args);
            // For example, a first cell of 123 returns 123, while DBNull or no row at all returns
            // 0. Text that is not a number makes Convert.ToInt64 throw.
            return r == null || r[0] == DBNull.Value ? 0 : Convert.ToInt64(r[0]);
        }

        /// <summary>结果首行首列的文字，没有时为空串</summary>
        protected string Text(string method, params object[] args)
        {
            DataTable t = Table(method, args);
            // A NULL first cell also yields "", because DBNull prints as an empty string.
            return t.Rows.Count == 0 ? "" : t.Rows[0][0].ToString();
        }

        /// <summary>结果有行（查到了重复、占用、已结账等）</summary>
        protected bool Exists(string method, params object[] args)
        {
            return Table(method, args).Rows.Count > 0;
        }

        /// <summary>分页查询：前两个参数为输出参数 @PageCount、@Counts</summary>
        protected DataTable Page(string method, out int pageCount, out int counts, params object[] rest)
        {
            object[] args = new object[rest.Length + 2];
            // The two leading slots stand in for the out values. The real method must declare
            // pageCount and counts first, by ref or out, so that Run treats them as InputOutput
            // and writes them back into args[0] and args[1].
            args[0] = 0;
            args[1] = 0;
            rest.CopyTo(args, 2);
            DataTable t = Table(method, args);
            // A slot holds null when the database returned NULL, and that reads as 0.
            pageCount = args[0] == null ? 0 : Convert.ToInt32(args[0]);
            counts = args[1] == null ? 0 : Convert.ToInt32(args[1]);
            return t;
        }

        private DataRow Answer(string method, object[] args)
        {
            DataSet ds = Run(method, args);
            DataRow r = ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0 ? ds.Tables[0].Rows[0] : null;
            if (r != null)
            {
                // Every non-scalar argument receives the result, so a method with two row objects
                // gets the same columns written into both.
                foreach (object row in args.Where(a => a != null && !IsScalar(a.GetType())))
                {
                    foreach (Column c in Columns(row.GetType()))
                    {
                        // Only settable members whose names match a result column are written, and
                        // NULL cells are skipped, so a NULL in the result leaves the member's
                        // existing value.
                        if (c.CanSet && r.Table.Columns.Contains(c.Name) && r[c.Name] != DBNull.Value)
                            c.Set(row, r[c.Name]);
                    }
                }
            }
            return r;
        }

        private static SqlParameter Add(List<SqlParameter> list, string name, object value)
        {
            name = "@" + name;
            // Duplicates are found case-insensitively and the first value wins. A later argument
            // or column with the same name is dropped, and a ref scalar that matches an earlier
            // column turns that earlier parameter into InputOutput.
            SqlParameter same = list.FirstOrDefault(p => string.Equals(p.ParameterName, name, StringComparison.OrdinalIgnoreCase));
            if (same != null)
                return same;
            // Dates before 1753-01-01, the lower bound of SQL Server datetime, including the
            // default DateTime.MinValue, are sent as NULL.
            if (value == null || (value is DateTime && (DateTime)value < new DateTime(1753, 1, 1)))
                value = DBNull.Value;
            var sp = new SqlParameter(name, value);
            list.Add(sp);
            return sp;
        }

        private static bool IsScalar(Type t)
        {
            // Nullable types are unwrapped first, so int? counts as scalar just like int.
            t = Nullable.GetUnderlyingType(t) ?? t;
            // Object counts as scalar, so an argument declared as object is always sent as a
            // single parameter, whatever its runtime type.
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)
                || t == typeof(Guid) || t == typeof(byte[]) || t == typeof(object);
        }

        private static readonly ConcurrentDictionary<Type, Column[]> ColumnCache = new ConcurrentDictionary<Type, Column[]>();

        private static Column[] Columns(Type t)
        {
            // Readable, non-indexer scalar properties come first and public scalar fields follow.
            // Read-only properties and readonly fields get no setter, so Answer never writes them.
            return ColumnCache.GetOrAdd(t, k =>
                k.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                    .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && IsScalar(p.PropertyType))
                    .Select(p => new Column(p.Name, p.PropertyType, p.GetValue, p.CanWrite ? (Action<object, object>)p.SetValue : null))
                    .Concat(k.GetFields(BindingFlags.Public | BindingFlags.Instance).Where(f => IsScalar(f.FieldType))
                    .Select(f => new Column(f.Name, f.FieldType, f.GetValue, f.IsInitOnly ? null : (Action<object, object>)f.SetValue)))
                    .ToArray());
        }

        /// <summary>行对象的一个属性或字段</summary>
        private sealed class Column
        {
            private readonly Type type;
            private readonly Action<object, object> setter;

            public Column(string name, Type type, Func<object, object> getter, Action<object, object> setter)
            {
                Name = name;
                // The underlying type is stored because Convert.ChangeType cannot target
                // Nullable<T>. An int? member therefore converts to int.
                this.type = Nullable.GetUnderlyingType(type) ?? type;
                Get = getter;
                this.setter = setter;
            }

            public string Name { get; private set; }
            public Func<object, object> Get { get; private set; }
            public bool CanSet { get { return setter != null; } }

            public void Set(object row, object value)
            {
                // For example, a long 5 read into an int member becomes 5 through ChangeType,
                // while a value too big for int throws OverflowException. An enum member takes its
                // number through Enum.ToObject.
                if (type == typeof(string))
                    value = value.ToString();
                else if (type.IsEnum)
                    value = Enum.ToObject(type, value);
                else if (type != typeof(object) && !type.IsInstanceOfType(value))
                    value = Convert.ChangeType(value, type);
                setter(row, value);
            }
        }
    }
}
