// The stand-in's tables: one in-memory SQLite database (Mono.Data.Sqlite over libsqlite3), made at start from
// schema.sql and seed.sql beside SqlServer.exe; it lives as long as the stand-in runs. An EXEC statement runs as
// the RPC call of its procedure does; a scalar function it doesn't hold is logged and answers NULL. A table's
// LongTimeStamp is SQL Server's row version: each insert and update sets it, from one counter of the whole database.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServer
{
    /// <summary>The stand-in's data: one in-memory SQLite database made from schema.sql and seed.sql.</summary>
    internal sealed class Database
    {
        static readonly Regex Tran = new Regex(@"^(BEGIN|COMMIT|ROLLBACK)(\s+TRAN(SACTION)?)?(\s+\w+)?$", RegexOptions.IgnoreCase);
        static readonly Regex TryCatch = new Regex(@"\bBEGIN\s+TRY\b(.*)\bEND\s+TRY\s+BEGIN\s+CATCH\b.*?\bEND\s+CATCH\b", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex Declare = new Regex(@"^DECLARE\s", RegexOptions.IgnoreCase);
        static readonly Regex Variable = new Regex(@"(@\w+)\s+\w+(\s*\([^()]*\))?(\s*=\s*(?<value>[^,]+))?");
        static readonly Regex Block = new Regex(@"^BEGIN\b(.*)\bEND$", RegexOptions.IgnoreCase | RegexOptions.Singleline);
        static readonly Regex NoFunction = new Regex(@"no such function: (\w+)");
        static readonly Regex Assign = new Regex(@"^(SELECT|SET)\s+(?<name>@\w+)\s*(?<add>\+)?=(?<expr>.*)$", RegexOptions.IgnoreCase | RegexOptions.Singleline);

        /// <summary>Declared column types (as T-SQL writes them) and the CLR type of their values.</summary>
        static readonly KeyValuePair<Regex, Type>[] Types =
        {
            Map(@"^INTEGER|^(?i:bigint)", typeof(long)),               // INTEGER PRIMARY KEY in capitals: bigint identity
            Map(@"(?i)^(int|integer|smallint|tinyint)\b", typeof(int)),
            Map(@"(?i)^(decimal|numeric|money|smallmoney)\b", typeof(decimal)),
            Map(@"(?i)^(float|real|double)\b", typeof(double)),
            Map(@"(?i)^bit\b", typeof(bool)),
            Map(@"(?i)^(datetime|date|smalldatetime|datetime2)\b", typeof(DateTime)),
            Map(@"(?i)^uniqueidentifier\b", typeof(Guid)),
            Map(@"(?i)^(varbinary|binary|image)\b", typeof(byte[])),
        };

        readonly object gate = new object();
        readonly SqliteConnection connection;
        readonly Action<string> log;                                   // the stand-in's log
        readonly Dictionary<string, List<string[]>> tables = new Dictionary<string, List<string[]>>(StringComparer.OrdinalIgnoreCase);
        int transactions;                                              // BEGIN TRAN nesting

        static KeyValuePair<Regex, Type> Map(string pattern, Type type)
        {
            return new KeyValuePair<Regex, Type>(new Regex(pattern), type);
        }

        public Database(string folder, Action<string> log)
        {
            this.log = log;
            TSql.Register();
            SqliteFunction.RegisterFunction(typeof(RowVersion));
            SqliteFunction.RegisterFunction(typeof(NullFunction));
            connection = new SqliteConnection("Data Source=:memory:");
            connection.Open();
            foreach (string file in new[] { "schema.sql", "seed.sql" })
                RunSqlite(File.ReadAllText(Path.Combine(folder, file)), null);
            foreach (DataRow t in Execute("SELECT m.name FROM sqlite_master m, pragma_table_info(m.name) c WHERE m.type = 'table' AND c.name = 'LongTimeStamp'", null).Table.Rows)
                foreach (string write in new[] { "INSERT", "UPDATE" })       // LongTimeStamp: the row version each write sets
                    Execute("CREATE TRIGGER [" + t[0] + "_" + write + "] AFTER " + write + " ON [" + t[0] + "] BEGIN UPDATE [" + t[0]
                        + "] SET LongTimeStamp = rowversion() WHERE rowid = NEW.rowid; END", null);
        }

        /// <summary>Runs T-SQL text (one statement or a batch of several) after TSql's rewrites, with @name
        /// parameters (names with the '@'); one Result per statement run. Throws Mono.Data.Sqlite.SqliteException
        /// (or the rewrite's NotSupportedException) when it can't run. The batch's variables are values beside the
        /// parameters (see Variables); BEGIN TRY .. END TRY BEGIN CATCH .. END CATCH runs the TRY part, and when that
        /// fails rolls back and throws, as the CATCH parts the code sends do; BEGIN .. END (after an IF) its statements.</summary>
        public List<Result> Run(string tsql, IList<KeyValuePair<string, object>> parameters)
        {
            lock (gate)
            {
                var block = TryCatch.Match(tsql);
                if (block.Success)                  // the CATCH the code sends rolls back and raises the error again
                {
                    var before = Run(tsql.Substring(0, block.Index), parameters);
                    try { before.AddRange(Run(block.Groups[1].Value, parameters)); }
                    catch
                    {
                        if (transactions > 0) Transaction("ROLLBACK");
                        throw;
                    }
                    before.AddRange(Run(tsql.Substring(block.Index + block.Length), parameters));
                    return before;
                }
                var results = new List<Result>();
                var values = new List<KeyValuePair<string, object>>(parameters ?? new KeyValuePair<string, object>[0]);   // and the batch's variables
                foreach (string each in TSql.Split(tsql, true))
                {
                    string statement = each;
                    if (Transaction(statement))
                    {
                        results.Add(new Result());
                        continue;
                    }
                    if (Variables(statement, values))
                        continue;
                    string[] branches = TSql.If(statement);
                    if (branches != null)
                    {
                        var test = Execute(TSql.Rewrite(branches[0]), values);
                        statement = Convert.ToInt64(test.Table.Rows[0][0]) == 1 ? branches[1] : branches[2] ?? "";
                    }
                    var body = Block.Match(statement);
                    if (body.Success)                                   // BEGIN .. END: its statements
                    {
                        results.AddRange(Run(body.Groups[1].Value, values));
                        continue;
                    }
                    List<KeyValuePair<string, object>> args;
                    string proc = TSql.Procedure(statement, parameters, out args);
                    if (proc != null)
                    {
                        results.AddRange(Procedure(proc, args));
                        continue;
                    }
                    string sql = TSql.Rewrite(statement);
                    results.Add(sql.Length == 0 ? new Result() : Execute(sql, values));
                }
                return results;
            }
        }

        /// <summary>Runs a statement on the batch's variables (kept in values): DECLARE @x type [= value], ...; SELECT or
        /// SET @x = expression (its value on the last row; kept when there is none), @x += expression; false for others.</summary>
        bool Variables(string statement, List<KeyValuePair<string, object>> values)
        {
            var assign = Assign.Match(statement);
            var names = new List<KeyValuePair<string, string>>();         // variable, the query of its new value
            if (Declare.IsMatch(statement))
                foreach (Match v in Variable.Matches(statement))
                    names.Add(new KeyValuePair<string, string>(v.Groups[1].Value, "SELECT " + (v.Groups["value"].Success ? v.Groups["value"].Value : "NULL")));
            else if (assign.Success)
                names.Add(new KeyValuePair<string, string>(assign.Groups["name"].Value,
                    "SELECT " + (assign.Groups["add"].Success ? assign.Groups["name"].Value + " +" : "") + assign.Groups["expr"].Value));
            else return false;
            foreach (var n in names)
            {
                var rows = Execute(TSql.Rewrite(n.Value), values).Table.Rows;
                if (rows.Count == 0) continue;
                values.RemoveAll(p => string.Equals(p.Key, n.Key, StringComparison.OrdinalIgnoreCase));
                values.Add(new KeyValuePair<string, object>(n.Key, rows[rows.Count - 1][0]));
            }
            return true;
        }

        /// <summary>rowversion(): SQL Server's row version, a counter of the whole database that each write moves on.</summary>
        [SqliteFunction(Name = "rowversion", Arguments = 0, FuncType = FunctionType.Scalar)]
        sealed class RowVersion : SqliteFunction
        {
            static long last;

            public override object Invoke(object[] args)
            {
                return ++last;
            }
        }

        /// <summary>nullfunction(..): a scalar function the stand-in doesn't hold, the database's own logic: NULL.</summary>
        [SqliteFunction(Name = "nullfunction", Arguments = -1, FuncType = FunctionType.Scalar)]
        sealed class NullFunction : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return null;
            }
        }

        /// <summary>Runs plain SQLite text (no rewrites) the same way.</summary>
        public List<Result> RunSqlite(string sql, IList<KeyValuePair<string, object>> parameters)
        {
            lock (gate)
                return TSql.Split(sql, false).ConvertAll(statement => Execute(statement, parameters));
        }

        /// <summary>The columns of a table or view (case-insensitive name, "dbo." and [] allowed), in order;
        /// an empty list when there is no such table or view.</summary>
        public IList<string> Columns(string tableOrView)
        {
            lock (gate)
                return Table(tableOrView).ConvertAll(c => c[0]);
        }

        /// <summary>The primary key column of a table, or null.</summary>
        public string Key(string table)
        {
            lock (gate)
            {
                var key = Table(table).Find(c => c[2] != "0");
                return key == null ? null : key[0];
            }
        }

        /// <summary>A procedure's result sets as Procedures runs it; for the database's own logic one empty NVARCHAR
        /// column, as its RPC call is answered.</summary>
        List<Result> Procedure(string proc, List<KeyValuePair<string, object>> args)
        {
            ProcAnswer answer = Procedures.Run(this, proc, args);
            if (answer == null)
            {
                var empty = new DataTable();
                empty.Columns.Add("Value", typeof(string));
                return new List<Result> { new Result { Table = empty } };
            }
            var results = answer.Tables.ConvertAll(t => new Result { Table = t, RowsAffected = t.Rows.Count });
            if (results.Count == 0) results.Add(new Result { RowsAffected = answer.RowsAffected });
            return results;
        }

        /// <summary>BEGIN/COMMIT/ROLLBACK TRAN on SQLite's one transaction: a nesting count, as SQL Server's.</summary>
        bool Transaction(string statement)
        {
            var m = Tran.Match(statement);
            if (!m.Success || m.Groups[1].Value.ToUpperInvariant() == "BEGIN" && !m.Groups[2].Success) return false;
            string word = m.Groups[1].Value.ToUpperInvariant();
            if (word == "BEGIN" && transactions++ == 0) Execute("BEGIN", null);
            else if (word == "ROLLBACK" && transactions > 0)
            {
                transactions = 0;
                Execute("ROLLBACK", null);
            }
            else if (word == "COMMIT" && transactions > 0 && --transactions == 0) Execute("COMMIT", null);
            return true;
        }

        Result Execute(string sql, IList<KeyValuePair<string, object>> parameters)
        {
            if (Regex.IsMatch(sql, @"^\s*(CREATE|DROP|ALTER)\b", RegexOptions.IgnoreCase)) tables.Clear();
            try
            {
                using (var command = new SqliteCommand(sql, connection))
                {
                    foreach (var p in parameters ?? new KeyValuePair<string, object>[0])
                        if (sql.IndexOf(p.Key, StringComparison.OrdinalIgnoreCase) >= 0) command.Parameters.AddWithValue(p.Key, Bind(p.Value));
                    using (var reader = command.ExecuteReader())
                    {
                        var result = new Result();
                        if (reader.FieldCount > 0) result.Table = Read(reader);
                        reader.Close();
                        result.RowsAffected = result.Table != null ? result.Table.Rows.Count : Math.Max(reader.RecordsAffected, 0);
                        return result;
                    }
                }
            }
            catch (Exception e)
            {
                var missing = NoFunction.Match(e.Message);          // a function of the database's own: logged, NULL
                string again = missing.Success ? Regex.Replace(sql, @"\[?\b" + missing.Groups[1].Value + @"\]?(?=\s*\()", "nullfunction", RegexOptions.IgnoreCase) : sql;
                if (again != sql)
                {
                    log("FUNCTION " + missing.Groups[1].Value + " answers NULL");
                    return Execute(again, parameters);
                }
                e.Data["Sql"] = sql;
                throw;
            }
        }

        /// <summary>The rows, each column typed from its declared column, else from its values.</summary>
        DataTable Read(SqliteDataReader reader)
        {
            var schema = reader.GetSchemaTable();
            var types = new Type[reader.FieldCount];
            var scales = new int[reader.FieldCount];
            for (int i = 0; i < types.Length; i++)
            {
                var column = Table(schema.Rows[i]["BaseTableName"] as string ?? "").Find(c => c[0].Equals(schema.Rows[i]["BaseColumnName"] as string, StringComparison.OrdinalIgnoreCase));
                if (column == null) continue;
                types[i] = typeof(string);
                foreach (var t in Types)
                    if (t.Key.IsMatch(column[1])) { types[i] = t.Value; break; }
                var scale = Regex.Match(column[1], @",\s*(\d+)\s*\)");
                scales[i] = scale.Success ? int.Parse(scale.Groups[1].Value) : column[1].StartsWith("money", StringComparison.OrdinalIgnoreCase) ? 4 : 0;
            }
            var rows = new List<object[]>();
            while (reader.Read())
            {
                var row = new object[types.Length];
                for (int i = 0; i < row.Length; i++) row[i] = Value(reader, i, types[i]);
                rows.Add(row);
            }
            var table = new DataTable();
            for (int i = 0; i < types.Length; i++)
            {
                string name = Regex.IsMatch(reader.GetName(i), @"^[\w#$@]+$") ? reader.GetName(i) : "";   // SQL Server names no expression
                var column = table.Columns.Add(table.Columns.Contains(name) ? name + i : name, types[i] ?? TypeOf(rows, i));
                column.Caption = name;                                  // the name answered, also when two columns share it
                if (types[i] == typeof(decimal)) column.ExtendedProperties["Scale"] = scales[i];
            }
            foreach (var row in rows)
            {
                for (int i = 0; i < row.Length; i++)
                    if (types[i] == null && row[i] != DBNull.Value) row[i] = Convert.ChangeType(row[i], table.Columns[i].DataType, CultureInfo.InvariantCulture);
                table.Rows.Add(row);
            }
            return table;
        }

        /// <summary>A declared column's value as its type; NULL when SQLite holds what that type can't read.</summary>
        static object Value(SqliteDataReader reader, int i, Type type)
        {
            if (reader.IsDBNull(i)) return DBNull.Value;
            try
            {
                object value = reader.GetValue(i);
                if (type == null || value.GetType() == type) return value;
                if (type == typeof(string)) return value is byte[] ? BitConverter.ToString((byte[])value) : Convert.ToString(value, CultureInfo.InvariantCulture);
                return Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (FormatException) { return DBNull.Value; }
            catch (InvalidCastException) { return DBNull.Value; }
            catch (OverflowException) { return DBNull.Value; }
        }

        /// <summary>An expression column's type from its values: int (bigint when one exceeds it), float, binary, else nvarchar.</summary>
        static Type TypeOf(List<object[]> rows, int i)
        {
            var values = rows.ConvertAll(r => r[i]).FindAll(v => v != DBNull.Value);
            if (values.Count > 0 && values.TrueForAll(v => v is long))
                return values.TrueForAll(v => (long)v >= int.MinValue && (long)v <= int.MaxValue) ? typeof(int) : typeof(long);
            if (values.Count > 0 && values.TrueForAll(v => v is long || v is double)) return typeof(double);
            if (values.Count > 0 && values.TrueForAll(v => v is byte[])) return typeof(byte[]);
            return typeof(string);
        }

        /// <summary>name, declared type, pk of each column of a table or view (PRAGMA table_info), kept until DDL runs.</summary>
        List<string[]> Table(string name)
        {
            name = Bare(name);
            List<string[]> columns;
            if (tables.TryGetValue(name, out columns)) return columns;
            columns = new List<string[]>();
            using (var command = new SqliteCommand("SELECT name, type, pk FROM pragma_table_info(@name)", connection))
            {
                command.Parameters.AddWithValue("@name", name);
                using (var reader = command.ExecuteReader())
                    while (reader.Read()) columns.Add(new[] { reader.GetString(0), reader.GetString(1), reader.GetValue(2).ToString() });
            }
            return tables[name] = columns;
        }

        /// <summary>A table's or procedure's own name, without its database or schema and brackets: "dbo.[X]" is X.</summary>
        internal static string Bare(string name)
        {
            name = Regex.Replace(name, @"[\[\]]", "");
            return name.Substring(name.LastIndexOf('.') + 1);
        }

        /// <summary>A parameter value as SQLite keeps it: dates and Guids as text, decimals as real, bools as 0/1.</summary>
        static object Bind(object value)
        {
            if (value is DateTime) return Text((DateTime)value);
            if (value is Guid || value is DateTimeOffset || value is TimeSpan) return value.ToString();
            if (value is decimal) return (double)(decimal)value;
            if (value is bool) return (bool)value ? 1L : 0L;
            return value ?? DBNull.Value;
        }

        /// <summary>A date as the database keeps it: yyyy-MM-dd HH:mm:ss, with milliseconds when it has them.</summary>
        internal static string Text(DateTime value)
        {
            return value.ToString("yyyy-MM-dd HH:mm:ss.FFF", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>What one statement answered: its rows (null when it answers none) and the rows it changed.</summary>
    internal sealed class Result
    {
        public DataTable Table;          // column DataType from the declared type (mapping above); else from the values
        public int RowsAffected;
    }
}
