// A plain stand-in for SQL Server for this project's tests and start. It listens on 127.0.0.1 and speaks enough
// TDS for System.Data.SqlClient (prelogin without encryption, login, SQL batches, RPC calls, transaction requests,
// SqlBulkCopy's bulk loads), logs each statement with its parameter values, one line each, and runs it on its tables
// (Database: in-memory SQLite from schema.sql and seed.sql, kept while it runs), answering the rows and the rows
// affected. Procedures, called or named by EXEC in a statement, run by Procedures; a statement or procedure it can't
// run is logged as NOT RUN and answered as an empty result set (one NVARCHAR column) to queries and procedures, no
// rows to the rest.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace SqlServer
{
    /// <summary>The listener: a thread accepts connections, a thread serves each one.</summary>
    public sealed class SqlServerStandIn : IDisposable
    {
        static readonly object LogLock = new object();
        static readonly Regex LineBreaks = new Regex(@"\s*[\r\n\t]\s*");
        static readonly Encoding Utf8 = new UTF8Encoding(false);
        readonly TcpListener listener;
        readonly string logPath;
        readonly List<TcpClient> clients = new List<TcpClient>();
        long transactions;

        /// <summary>The port listened on (the one asked for, or a free one when 0 was asked).</summary>
        public int Port { get; }

        /// <summary>The tables the statements run on.</summary>
        internal Database Database { get; }

        /// <summary>Starts listening on 127.0.0.1:port, appending to logPath; Dispose stops it.</summary>
        public static SqlServerStandIn Start(int port, string logPath)
        {
            return new SqlServerStandIn(port, logPath);
        }

        SqlServerStandIn(int port, string logPath)
        {
            this.logPath = Path.GetFullPath(logPath);
            // CodeBase: the assembly's own folder, also when a test runner loads a shadow copy
            Database = new Database(Path.GetDirectoryName(new Uri(typeof(SqlServerStandIn).Assembly.CodeBase).LocalPath), Log);
            listener = new TcpListener(IPAddress.Loopback, port);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true }.Start();
        }

        /// <summary>mono SqlServer.exe [--port N] [--log FILE]</summary>
        public static int Main(string[] args)
        {
            int port = 1433;
            string log = "sqlserver.log";
            for (int i = 0; i < args.Length; i += 2)
            {
                if (i + 1 < args.Length && args[i] == "--port") port = int.Parse(args[i + 1]);
                else if (i + 1 < args.Length && args[i] == "--log") log = args[i + 1];
                else
                {
                    Console.Error.WriteLine("usage: SqlServer.exe [--port N] [--log FILE]");
                    return 2;
                }
            }
            var server = Start(port, log);
            Console.WriteLine("listening on 127.0.0.1:" + server.Port);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public void Dispose()
        {
            listener.Stop();
            lock (clients) foreach (var client in clients) client.Close();
        }

        void Accept()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    lock (clients) clients.Add(client);
                    new Thread(() => Serve(client)) { IsBackground = true }.Start();
                }
            }
            catch (SocketException) { }          // stopped
            catch (ObjectDisposedException) { }
        }

        void Serve(TcpClient client)
        {
            try
            {
                client.NoDelay = true;
                new Connection(this, client.GetStream()).Run();
            }
            catch (IOException) { }              // the client went away
            catch (ObjectDisposedException) { }
            catch (Exception e) { Console.Error.WriteLine(e); }
            finally
            {
                lock (clients) clients.Remove(client);
                client.Close();
            }
        }

        internal void Log(string line)
        {
            line = LineBreaks.Replace(line, " ").Trim() + "\n";
            lock (LogLock) File.AppendAllText(logPath, line, Utf8);
        }

        internal byte[] NewTransaction()
        {
            return BitConverter.GetBytes(Interlocked.Increment(ref transactions));
        }
    }

    /// <summary>One client connection: reads a message, logs it, answers it.</summary>
    sealed class Connection
    {
        // Chinese_PRC_CI_AS: varchar values come in code page 936.
        static readonly byte[] Collation = { 0x04, 0x08, 0xD0, 0x00, 0x00 };
        static readonly Encoding Ansi = Encoding.GetEncoding(936);
        static readonly Regex Query = new Regex(@"\b(SELECT|EXEC|EXECUTE)\b", RegexOptions.IgnoreCase);
        static readonly Regex BulkQuery = new Regex(@"^select @@trancount; SET FMTONLY ON select \* from (.+?) SET FMTONLY OFF exec ", RegexOptions.IgnoreCase);
        static readonly Regex InsertBulk = new Regex(@"^insert bulk (.+?) \(", RegexOptions.IgnoreCase);
        static readonly string[] ProcIds = { "", "sp_cursor", "sp_cursoropen", "sp_cursorprepare", "sp_cursorexecute",
            "sp_cursorprepexec", "sp_cursorunprepare", "sp_cursorfetch", "sp_cursoroption", "sp_cursorclose",
            "sp_executesql", "sp_prepare", "sp_execute", "sp_prepexec", "sp_prepexecrpc", "sp_unprepare" };
        /// <summary>
        /// Replies are cut at this fixed size whatever packet size the login asks for, and no
        /// packet-size ENVCHANGE is sent; SQL Server confirms the negotiated size and uses it.
        /// </summary>
        const int PacketSize = 4096;

        readonly SqlServerStandIn server;
        readonly Stream stream;
        readonly MemoryStream reply = new MemoryStream();
        byte[] msg;                 // the message being read
        int pos;
        byte[] transaction;         // descriptor of the open transaction
        string bulkTable;           // the table of the last "insert bulk"

        sealed class Param
        {
            public string Name;
            public bool Output;
            public int TypeStart, TypeEnd;
            public TypeInfo Type;
            public object Value;
        }

        public Connection(SqlServerStandIn server, Stream stream)
        {
            this.server = server;
            this.stream = stream;
        }

        public void Run()
        {
            while (true)
            {
                int type = ReadMessage();
                if (type == 0x12) PreLogin();
                else if (type == 0x10) Login();
                else if (type == 0x01) Batch();
                else if (type == 0x03) Rpc();
                else if (type == 0x0E) Transaction();
                else if (type == 0x07) BulkLoad();
                else if (type == 0x06) Done(0xFD, 0x20, 0);          // attention: acknowledged
                else throw new InvalidDataException("TDS message type " + type);
                Send();
            }
        }

        // ---- messages ----

        void PreLogin()
        {
            // option table (VERSION, ENCRYPTION, MARS), then their data; encryption 2 = not supported
            Write(0x00, 0x00, 16, 0x00, 6, 0x01, 0x00, 22, 0x00, 1, 0x04, 0x00, 23, 0x00, 1, 0xFF);
            // Encryption is answered as not supported, so the login and everything after it travel
            // unencrypted; SQL Server answers that it is off or on, and then encrypts at least the
            // login.
            Write(16, 0, 0, 0, 0, 0, 0x02, 0x00);
        }

        void Login()
        {
            // Only the database name is read from the login, so any user name and password are
            // accepted and a database that does not exist is not refused; SQL Server checks the
            // login and answers an error token when it fails.
            string database = Encoding.Unicode.GetString(msg, U16(68), U16(70) * 2);
            // Every session and every string column is given the one fixed collation, whereas SQL
            // Server reports the database's and each column's own collation.
            EnvChange(7, Collation, new byte[0]);
            if (database.Length > 0) EnvChange(1, Encoding.Unicode.GetBytes(database), new byte[0], database.Length);
            const string name = "SQL Server stand-in";
            Write(0xAD);
            Write16(1 + 4 + 1 + name.Length * 2 + 4);
            Write(0x01, 0x74, 0x00, 0x00, 0x04);                        // TDS 7.4
            WriteBVarChar(name);
            Write(16, 0, 0, 0);
            Done(0xFD, 0, 0);
        }

        void Batch()
        {
            SkipHeaders();
            string sql = Encoding.Unicode.GetString(msg, pos, msg.Length - pos).Trim();
            server.Log("BATCH " + sql);
            Match bulk = BulkQuery.Match(sql), insert = InsertBulk.Match(sql);
            if (bulk.Success) BulkColumns(bulk.Groups[1].Value);
            else if (insert.Success)
            {
                bulkTable = insert.Groups[1].Value;
                Done(0xFD, 0, 0);
            }
            else Answer(sql, null, 0xFD, false);
        }

        /// <summary>SqlBulkCopy's first batch: the transaction count, the table's columns with no rows, and each
        /// column's collation as sp_tablecollations_100 answers it (colid, name, tds_collation, collation_name).</summary>
        void BulkColumns(string table)
        {
            DataTable columns;
            try { columns = server.Database.Run("SELECT * FROM " + table + " WHERE 1=0", null)[0].Table; }
            catch (Exception e)
            {
                server.Log("NOT RUN " + e.Message + " | " + (e.Data["Sql"] ?? table));
                Empty(true, 0xFD, false);
                return;
            }
            var count = new DataTable();
            count.Columns.Add("", typeof(int));
            // The transaction count here is only 1 or 0, depending on whether a transaction
            // descriptor is open, whereas SQL Server's @@TRANCOUNT counts nested BEGINs.
            count.Rows.Add(transaction != null ? 1 : 0);
            var collations = new DataTable();
            collations.Columns.Add("colid", typeof(int));
            collations.Columns.Add("name", typeof(string));
            collations.Columns.Add("tds_collation", typeof(byte[]));
            collations.Columns.Add("collation_name", typeof(string));
            foreach (DataColumn c in columns.Columns)
            {
                bool text = c.DataType == typeof(string);
                collations.Rows.Add(c.Ordinal + 1, c.ColumnName, text ? Collation : null, text ? "Chinese_PRC_CI_AS" : null);
            }
            foreach (var answer in new[] { count, columns, collations })
            {
                Table(answer);
                Done(0xFD, answer == collations ? 0x10 : 0x11, 0xC1, answer.Rows.Count);
            }
        }

        /// <summary>A bulk load into the table of the "insert bulk" before it: COLMETADATA in the client's types, a ROW
        /// per row, DONE. Logs the rows, inserts them in one statement and answers DONE with their count.</summary>
        void BulkLoad()
        {
            var names = new List<string>();
            var types = new List<TypeInfo>();
            pos++;                                                         // COLMETADATA
            for (int i = 0, count = Read16(); i < count; i++)
            {
                pos += 6;                                                  // user type, flags
                types.Add(ReadTypeInfo());
                names.Add(ReadString(msg[pos++]));
            }
            var rows = new List<object[]>();
            while (msg[pos] == 0xD1)
            {
                pos++;
                rows.Add(types.ConvertAll(ReadValue).ToArray());
            }
            server.Log("BULK " + bulkTable + " (" + string.Join(", ", names) + ") " + rows.Count + " rows"
                + (rows.Count > 0 ? " | " + string.Join(", ", rows.ConvertAll(r => "(" + string.Join(", ", Array.ConvertAll(r, Format)) + ")")) : ""));
            var values = new List<KeyValuePair<string, object>>();
            var tuples = new List<string>();
            for (int r = 0; r < rows.Count; r++)
            {
                var row = new List<string>();
                for (int i = 0; i < names.Count; i++)
                {
                    row.Add("@r" + r + "c" + i);
                    values.Add(new KeyValuePair<string, object>("@r" + r + "c" + i, rows[r][i]));
                }
                tuples.Add("(" + string.Join(", ", row) + ")");
            }
            string sql = "INSERT INTO " + bulkTable + " ([" + string.Join("], [", names) + "]) VALUES " + string.Join(", ", tuples);
            int inserted = 0;
            try { if (rows.Count > 0) inserted = server.Database.Run(sql, values)[0].RowsAffected; }
            catch (Exception e) { server.Log("NOT RUN " + e.Message + " | " + (e.Data["Sql"] ?? sql)); }
            Done(0xFD, 0x10, 0, inserted);
        }

        void Rpc()
        {
            SkipHeaders();
            while (true)
            {
                int length = Read16();
                string proc = length == 0xFFFF ? ProcName(Read16()) : ReadString(length);
                pos += 2;                                                  // option flags
                var args = new List<Param>();
                while (pos < msg.Length && msg[pos] != 0x80 && msg[pos] != 0xFF && msg[pos] != 0xFE)
                    args.Add(ReadParam());
                bool more = pos++ < msg.Length;                           // another RPC follows its separator
                var named = args.FindAll(p => p.Name.Length > 0);
                string values = string.Join(", ", named.ConvertAll(p => p.Name + "=" + Format(p.Value) + (p.Output ? " OUTPUT" : "")));
                var parameters = named.ConvertAll(p => new KeyValuePair<string, object>(p.Name, p.Value));
                ProcAnswer answer = null;
                if (proc == "sp_executesql" && args.Count > 0 && args[0].Value is string)
                {
                    string sql = ((string)args[0].Value).Trim();
                    server.Log("EXEC " + sql + (named.Count > 0 ? " | " + values : ""));
                    Answer(sql, parameters, 0xFF, true);
                }
                else
                {
                    server.Log("RPC " + proc + (values.Length > 0 ? " " + values : ""));
                    try { answer = Procedures.Run(server.Database, proc, parameters); }
                    catch (Exception e) { server.Log("NOT RUN " + e.Message + " | " + (e.Data["Sql"] ?? proc)); }
                    if (answer == null) Empty(true, 0xFF, true);
                    foreach (var table in answer != null ? answer.Tables : new List<DataTable>())
                    {
                        Table(table);
                        Done(0xFF, 0x11, 0xC1, table.Rows.Count);
                    }
                }
                Write(0x79);
                // The return status is always 0, whatever the procedure did; SQL Server returns
                // the procedure's own RETURN value.
                Write32(0);                                                // RETURNSTATUS 0
                for (int i = 0; i < args.Count; i++)
                    if (args[i].Output)
                    {
                        object value = null;
                        if (answer != null) answer.Outputs.TryGetValue(args[i].Name, out value);
                        ReturnValue(i, args[i], value);
                    }
                Done(0xFE, (more ? 1 : 0) | (answer != null ? 0x10 : 0), 0xE0, answer != null ? answer.RowsAffected : 0);
                if (!more) return;
            }
        }

        static string ProcName(int id)
        {
            return id > 0 && id < ProcIds.Length ? ProcIds[id] : "procid " + id;
        }

        void Transaction()
        {
            SkipHeaders();
            int request = Read16();
            if (request == 5) pos++;                                       // isolation level
            string name = pos < msg.Length ? ReadString(msg[pos++]) : "";
            string what = request == 5 ? "BEGIN" : request == 7 ? "COMMIT" : request == 8 ? "ROLLBACK" : request == 9 ? "SAVE" : "REQUEST " + request;
            server.Log("TRAN " + what + (name.Length > 0 ? " " + name : ""));
            // Only BEGIN, COMMIT and ROLLBACK are run on the database; SAVE and any other request
            // are only logged, so a savepoint is never set. A named COMMIT or ROLLBACK leaves the
            // descriptor open, unlike SQL Server.
            try { if (request == 5 || request == 7 || request == 8) server.Database.Run(what + " TRAN", null); }
            catch (Exception e) { server.Log("NOT RUN " + e.Message + " | " + what); }
            if (request == 5)
                EnvChange(8, transaction = server.NewTransaction(), new byte[0]);
            else if ((request == 7 || request == 8) && name.Length == 0 && transaction != null)
            {
                EnvChange(request == 7 ? 9 : 10, new byte[0], transaction);
                transaction = null;
            }
            Done(0xFD, 0, 0);
        }

        // ---- answers ----

        /// <summary>Runs the statements and answers each one's rows and count, DONE or DONEINPROC each; when they
        /// can't run, logs why and answers as empty.</summary>
        void Answer(string sql, IList<KeyValuePair<string, object>> parameters, byte doneToken, bool more)
        {
            List<Result> results;
            try { results = server.Database.Run(sql, parameters); }
            catch (Exception e)
            {
                server.Log("NOT RUN " + e.Message + " | " + (e.Data["Sql"] ?? sql));
                // A statement that cannot run is answered as an empty result set or a plain DONE,
                // with no error token, so the client sees success. SQL Server sends an ERROR
                // token, and SqlClient raises a SqlException.
                Empty(Query.IsMatch(sql), doneToken, more);
                return;
            }
            for (int i = 0; i < results.Count; i++)
            {
                if (results[i].Table != null) Table(results[i].Table);
                int status = 0x10 | (more || i < results.Count - 1 ? 1 : 0);
                Done(doneToken, status, results[i].Table != null ? 0xC1 : 0xC3, results[i].RowsAffected);
            }
            if (results.Count == 0) Done(doneToken, more ? 1 : 0, 0, 0);
        }

        /// <summary>An empty result set with one NVARCHAR column for a query, else no rows; DONE or DONEINPROC.</summary>
        void Empty(bool query, byte doneToken, bool more)
        {
            if (query)
            {
                Write(0x81, 1, 0, 0, 0, 0, 0, 0x09, 0x00, 0xE7);           // COLMETADATA: 1 column, nullable
                Write16(8000);
                Write(Collation);
                WriteBVarChar("Value");
            }
            Done(doneToken, 0x10 | (more ? 1 : 0), query ? 0xC1 : 0);
        }

        /// <summary>COLMETADATA and a ROW per row: each column in the TDS type of its DataType.</summary>
        void Table(DataTable table)
        {
            var types = new TypeInfo[table.Columns.Count];
            Write(0x81);
            Write16(types.Length);
            for (int i = 0; i < types.Length; i++)
            {
                types[i] = TypeOf(table.Columns[i]);
                Write(0, 0, 0, 0, 0x09, 0x00, types[i].Type);                 // user type, flags nullable
                if (types[i].Type == 0xE7 || types[i].Type == 0xA5) Write16(types[i].Length);
                else Write((byte)types[i].Length);
                if (types[i].Type == 0x6C) Write(38, (byte)types[i].Scale);
                if (types[i].Type == 0xE7) Write(Collation);
                WriteBVarChar(table.Columns[i].Caption);
            }
            foreach (DataRow row in table.Rows)
            {
                Write(0xD1);
                for (int i = 0; i < types.Length; i++) WriteValue(types[i], row[i]);
            }
        }

        static TypeInfo TypeOf(DataColumn column)
        {
            var type = column.DataType;
            // Smaller integer columns are widened to 4-byte INTN, and floats to 8-byte FLTN, so
            // clients get int and double where SQL Server would keep the column's own type.
            if (type == typeof(int) || type == typeof(short) || type == typeof(byte)) return new TypeInfo { Type = 0x26, Length = 4 };
            if (type == typeof(long)) return new TypeInfo { Type = 0x26, Length = 8 };
            if (type == typeof(double) || type == typeof(float)) return new TypeInfo { Type = 0x6D, Length = 8 };
            if (type == typeof(bool)) return new TypeInfo { Type = 0x68, Length = 1 };
            if (type == typeof(DateTime)) return new TypeInfo { Type = 0x6F, Length = 8 };
            if (type == typeof(Guid)) return new TypeInfo { Type = 0x24, Length = 16 };
            if (type == typeof(decimal))
            {
                int scale = column.ExtendedProperties["Scale"] as int? ?? 0;
                if (!column.ExtendedProperties.ContainsKey("Scale"))
                    foreach (DataRow row in column.Table.Rows)
                        if (row[column] is decimal) scale = Math.Max(scale, decimal.GetBits((decimal)row[column])[3] >> 16 & 0xFF);
                return new TypeInfo { Type = 0x6C, Length = 17, Scale = scale };
            }
            bool binary = type == typeof(byte[]);
            int longest = 0;
            foreach (DataRow row in column.Table.Rows)
                if (row[column] != DBNull.Value) longest = Math.Max(longest, binary ? ((byte[])row[column]).Length : Convert.ToString(row[column], CultureInfo.InvariantCulture).Length * 2);
            return new TypeInfo { Type = (byte)(binary ? 0xA5 : 0xE7), Length = longest > 8000 ? 0xFFFF : 8000 };
        }

        /// <summary>A value in a TYPE_INFO: INTN, BITN, FLTN, DATETIMN, GUID, NUMERICN/DECIMALN, (N)VARCHAR, VARBINARY
        /// (PLP when the type is MAX); false for any other type.</summary>
        bool WriteValue(TypeInfo t, object value)
        {
            bool isNull = value == null || value == DBNull.Value;
            bool plp = t.Length == 0xFFFF && IsUShortLength(t.Type);
            if (isNull && plp) Write(0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF);
            else if (isNull && IsUShortLength(t.Type)) Write(0xFF, 0xFF);
            else if (isNull) Write(0);
            else if (t.Type == 0x26)
            {
                long n = Convert.ToInt64(value, CultureInfo.InvariantCulture);
                Write((byte)t.Length);
                for (int i = 0; i < t.Length; i++) Write((byte)(n >> 8 * i));
            }
            else if (t.Type == 0x68) Write(1, (byte)(Convert.ToBoolean(value, CultureInfo.InvariantCulture) ? 1 : 0));
            else if (t.Type == 0x6D)
            {
                double d = Convert.ToDouble(value, CultureInfo.InvariantCulture);
                Write((byte)t.Length);
                Write(t.Length == 4 ? BitConverter.GetBytes((float)d) : BitConverter.GetBytes(d));
            }
            else if (t.Type == 0x6F)
            {
                var d = value is DateTime ? (DateTime)value : DateTime.Parse(value.ToString(), CultureInfo.InvariantCulture);
                var since = d - new DateTime(1900, 1, 1);
                Write((byte)t.Length);
                if (t.Length == 4)
                {
                    Write16(since.Days);
                    Write16((int)(since.TotalMinutes - since.Days * 1440));
                }
                else
                {
                    Write32((int)Math.Floor(since.TotalDays));
                    Write32((int)Math.Round((d - d.Date).Ticks / (TimeSpan.TicksPerSecond / 300.0)));
                }
            }
            else if (t.Type == 0x24)
            {
                Write(16);
                Write((value is Guid ? (Guid)value : new Guid(value.ToString())).ToByteArray());
            }
            else if (t.Type == 0x6A || t.Type == 0x6C)
            {
                decimal d = Math.Round(Convert.ToDecimal(value, CultureInfo.InvariantCulture), t.Scale, MidpointRounding.AwayFromZero);
                for (int i = 0; i < t.Scale; i++) d *= 10;
                var bits = decimal.GetBits(decimal.Truncate(Math.Abs(d)));
                Write((byte)t.Length, (byte)(d < 0 ? 0 : 1));
                for (int i = 0; i < t.Length - 1; i++) Write((byte)(i < 12 ? bits[i / 4] >> 8 * (i % 4) : 0));
            }
            else if (t.Type == 0xE7 || t.Type == 0xA7 || t.Type == 0xA5)
            {
                var bytes = value as byte[] ?? (t.Type == 0xA7 ? Ansi : Encoding.Unicode).GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                if (plp)
                {
                    Write32(bytes.Length);
                    Write32(0);                                            // total length, u64
                    if (bytes.Length > 0) Write32(bytes.Length);
                    Write(bytes);
                    Write32(0);                                            // last chunk
                }
                else
                {
                    Write16(bytes.Length);
                    Write(bytes);
                }
            }
            else return false;
            return true;
        }

        void Done(byte token, int status, int command, long count = 0)
        {
            Write(token);
            Write16(status);
            Write16(command);
            Write32((int)count);
            Write32((int)(count >> 32));                                   // row count
        }

        void EnvChange(int type, byte[] newValue, byte[] oldValue, int newLength = -1)
        {
            Write(0xE3);
            Write16(3 + newValue.Length + oldValue.Length);
            Write((byte)type, (byte)(newLength < 0 ? newValue.Length : newLength));
            Write(newValue);
            Write((byte)oldValue.Length);
            Write(oldValue);
        }

        /// <summary>RETURNVALUE for an output parameter: its own TYPE_INFO, the value a procedure answered, else 0
        /// for numbers, NULL for the rest.</summary>
        void ReturnValue(int ordinal, Param p, object value)
        {
            Write(0xAC);
            Write16(ordinal);
            WriteBVarChar(p.Name);
            Write(0x01, 0, 0, 0, 0, 0x01, 0x00);                           // status output, user type, flags
            reply.Write(msg, p.TypeStart, p.TypeEnd - p.TypeStart);
            // A procedure that sets no output value leaves 0 for numbers and NULL for the rest,
            // not the value the client passed in; SQL Server returns whatever the parameter holds
            // when the procedure ends.
            if (value != null && WriteValue(p.Type, value)) return;
            byte type = msg[p.TypeStart];
            int size = FixedSize(type);
            if (size >= 0) Write(new byte[size]);
            else if (type == 0x26 || type == 0x68 || type == 0x6D || type == 0x6E)
            {
                Write(msg[p.TypeStart + 1]);
                Write(new byte[msg[p.TypeStart + 1]]);
            }
            else if (type == 0x6A || type == 0x6C) Write(5, 1, 0, 0, 0, 0);
            else if (type == 0xF1 || IsUShortLength(type) && msg[p.TypeStart + 1] == 0xFF && msg[p.TypeStart + 2] == 0xFF)
                Write(0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF, 0xFF);      // PLP NULL
            else if (IsUShortLength(type)) Write(0xFF, 0xFF);
            else if (type == 0x62) Write32(0);
            else Write(0);                                                 // length 0: NULL
        }

        // ---- parameters ----

        Param ReadParam()
        {
            var p = new Param { Name = ReadString(msg[pos++]) };
            p.Output = (msg[pos++] & 1) != 0;
            p.TypeStart = pos;
            p.Type = ReadTypeInfo();
            p.TypeEnd = pos;
            p.Value = ReadValue(p.Type);
            return p;
        }

        sealed class TypeInfo
        {
            public byte Type;
            public int Length, Scale;
            public List<TypeInfo> Columns;          // a table-valued parameter's
        }

        TypeInfo ReadTypeInfo()
        {
            var t = new TypeInfo { Type = msg[pos++] };
            byte type = t.Type;
            if (FixedSize(type) >= 0 || type == 0x28) { }
            else if (type == 0x24 || type == 0x26 || type == 0x68 || type == 0x6D || type == 0x6E || type == 0x6F) t.Length = msg[pos++];
            else if (type == 0x6A || type == 0x6C) { t.Length = msg[pos]; t.Scale = msg[pos + 2]; pos += 3; }
            else if (type == 0x29 || type == 0x2A || type == 0x2B) t.Scale = msg[pos++];
            else if (IsUShortLength(type))
            {
                t.Length = Read16();
                if (type == 0xA7 || type == 0xAF || type == 0xE7 || type == 0xEF) pos += 5;
            }
            else if (type == 0x22 || type == 0x23 || type == 0x63 || type == 0x62)
            {
                pos += 4;
                if (type == 0x23 || type == 0x63) pos += 5;
            }
            else if (type == 0xF1)
            {
                if (msg[pos++] != 0)
                {
                    pos += 1 + msg[pos] * 2;
                    pos += 1 + msg[pos] * 2;
                    pos += 2 + U16(pos) * 2;
                }
            }
            else if (type == 0xF3)
            {
                for (int i = 0; i < 3; i++) pos += 1 + msg[pos] * 2;      // database, schema, type name
                int count = Read16();
                t.Columns = new List<TypeInfo>();
                for (int i = 0; count != 0xFFFF && i < count; i++)
                {
                    pos += 4;
                    bool serverDefault = (Read16() & 0x200) != 0;
                    var column = ReadTypeInfo();
                    pos += 1 + msg[pos] * 2;                                // column name
                    t.Columns.Add(serverDefault ? null : column);
                }
                while (msg[pos] != 0) pos += 3 + U16(pos + 1) * (msg[pos] == 0x10 ? 3 : 2);   // ordering tokens
                pos++;
            }
            else throw new InvalidDataException("TDS type " + type);
            return t;
        }

        object ReadValue(TypeInfo t)
        {
            byte type = t.Type;
            if (type == 0xF3)
            {
                var rows = new List<string>();
                while (msg[pos++] == 0x01)
                    rows.Add("(" + string.Join(", ", t.Columns.FindAll(c => c != null).ConvertAll(c => Format(ReadValue(c)))) + ")");
                return new Literal("TABLE" + (rows.Count > 0 ? " " : "") + string.Join(", ", rows));
            }
            int length;
            if (FixedSize(type) >= 0) length = FixedSize(type);
            else if (IsUShortLength(type) && t.Length == 0xFFFF || type == 0xF1) return ReadPlp(type);
            else if (IsUShortLength(type)) length = Read16() == 0xFFFF ? -1 : U16(pos - 2);
            else if (type == 0x22 || type == 0x23 || type == 0x63 || type == 0x62) { length = BitConverter.ToInt32(msg, pos); pos += 4; }
            else length = msg[pos++];
            if (length < 0 || length == 0 && !IsUShortLength(type) && type != 0x22 && type != 0x23 && type != 0x63) return null;
            int at = pos;
            pos += length;
            return Decode(type, t.Scale, at, length);
        }

        object ReadPlp(byte type)
        {
            ulong total = BitConverter.ToUInt64(msg, pos);
            pos += 8;
            if (total == ulong.MaxValue) return null;
            var data = new MemoryStream();
            for (int chunk; (chunk = BitConverter.ToInt32(msg, pos)) != 0; pos += chunk)
            {
                pos += 4;
                data.Write(msg, pos, chunk);
            }
            pos += 4;
            var bytes = data.ToArray();
            return Decode(type, 0, 0, bytes.Length, bytes);
        }

        object Decode(byte type, int scale, int at, int length, byte[] data = null)
        {
            data = data ?? msg;
            switch (type)
            {
                case 0xE7: case 0xEF: case 0x63: case 0xF1:
                    return Encoding.Unicode.GetString(data, at, length);
                case 0xA7: case 0xAF: case 0x23:
                    return Ansi.GetString(data, at, length);
                case 0x24:
                    var guid = new byte[16];
                    Array.Copy(data, at, guid, 0, 16);
                    return new Guid(guid);
                case 0x30: case 0x32: case 0x34: case 0x38: case 0x7F: case 0x26: case 0x68:
                    long n = 0;
                    for (int i = length - 1; i >= 0; i--) n = n << 8 | data[at + i];
                    return length == 2 ? (short)n : length == 4 ? (int)n : n;
                case 0x3B: return BitConverter.ToSingle(data, at);
                case 0x3E: return BitConverter.ToDouble(data, at);
                case 0x6D: return length == 4 ? BitConverter.ToSingle(data, at) : BitConverter.ToDouble(data, at);
                case 0x7A: return BitConverter.ToInt32(data, at) / 10000m;
                case 0x3C: case 0x6E:
                    if (length == 4) return BitConverter.ToInt32(data, at) / 10000m;
                    return ((long)BitConverter.ToInt32(data, at) << 32 | BitConverter.ToUInt32(data, at + 4)) / 10000m;
                case 0x6A: case 0x6C:
                    int[] bits = new int[3];
                    for (int i = 0; i < 3 && 1 + 4 * i < length; i++) bits[i] = BitConverter.ToInt32(data, at + 1 + 4 * i);
                    return new decimal(bits[0], bits[1], bits[2], data[at] == 0, (byte)scale);
                case 0x3A: return new DateTime(1900, 1, 1).AddDays(BitConverter.ToUInt16(data, at)).AddMinutes(BitConverter.ToUInt16(data, at + 2));
                case 0x3D: case 0x6F:
                    if (length == 4) goto case 0x3A;
                    return new DateTime(1900, 1, 1).AddDays(BitConverter.ToInt32(data, at)).AddMilliseconds(Math.Round(BitConverter.ToUInt32(data, at + 4) * 10 / 3.0));
                case 0x28: return Date(data, at);
                case 0x29: return new TimeSpan(Time(data, at, length, scale));
                case 0x2A: return Date(data, at + length - 3).AddTicks(Time(data, at, length - 3, scale));
                case 0x2B:
                    var utc = Date(data, at + length - 5).AddTicks(Time(data, at, length - 5, scale));
                    var offset = TimeSpan.FromMinutes(BitConverter.ToInt16(data, at + length - 2));
                    return new DateTimeOffset(utc + offset, offset);
                default:                                                   // binary, image, variant
                    var bytes = new byte[length];
                    Array.Copy(data, at, bytes, 0, length);
                    return bytes;
            }
        }

        static DateTime Date(byte[] data, int at)
        {
            return DateTime.MinValue.AddDays(data[at] | data[at + 1] << 8 | data[at + 2] << 16);
        }

        static long Time(byte[] data, int at, int length, int scale)
        {
            long n = 0;
            for (int i = length - 1; i >= 0; i--) n = n << 8 | data[at + i];
            for (int i = scale; i < 7; i++) n *= 10;
            return n;
        }

        sealed class Literal
        {
            readonly string text;
            public Literal(string text) { this.text = text; }
            public override string ToString() { return text; }
        }

        /// <summary>A value as the log writes it: numbers plain, strings N'...', NULL, dates ISO, binary 0x...</summary>
        static string Format(object value)
        {
            if (value == null) return "NULL";
            if (value is string) return "N'" + ((string)value).Replace("'", "''") + "'";
            if (value is byte[]) return "0x" + BitConverter.ToString((byte[])value).Replace("-", "");
            if (value is DateTime) return ((DateTime)value).ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFF", CultureInfo.InvariantCulture);
            if (value is DateTimeOffset) return ((DateTimeOffset)value).ToString("yyyy-MM-dd'T'HH:mm:ss.FFFFFFFzzz", CultureInfo.InvariantCulture);
            if (value is double || value is float) return ((IFormattable)value).ToString("R", CultureInfo.InvariantCulture);
            var formattable = value as IFormattable;
            return formattable != null ? formattable.ToString(null, CultureInfo.InvariantCulture) : value.ToString();
        }

        static int FixedSize(byte type)
        {
            switch (type)
            {
                case 0x1F: return 0;
                case 0x30: case 0x32: return 1;
                case 0x34: return 2;
                case 0x38: case 0x3A: case 0x3B: case 0x7A: return 4;
                case 0x3C: case 0x3D: case 0x3E: case 0x7F: return 8;
                default: return -1;
            }
        }

        static bool IsUShortLength(byte type)
        {
            return type == 0xA5 || type == 0xA7 || type == 0xAD || type == 0xAF || type == 0xE7 || type == 0xEF;
        }

        // ---- packets ----

        int ReadMessage()
        {
            var body = new MemoryStream();
            var header = new byte[8];
            do
            {
                ReadFully(header);
                var data = new byte[(header[2] << 8 | header[3]) - 8];
                ReadFully(data);
                body.Write(data, 0, data.Length);
            }
            while ((header[1] & 0x01) == 0);                               // until end of message
            msg = body.ToArray();
            pos = 0;
            return header[0];
        }

        void ReadFully(byte[] buffer)
        {
            for (int read = 0, n; read < buffer.Length; read += n)
                if ((n = stream.Read(buffer, read, buffer.Length - read)) == 0) throw new EndOfStreamException();
        }

        /// <summary>Sends the reply as tabular-result packets of PacketSize bytes at most.</summary>
        void Send()
        {
            var data = reply.ToArray();
            reply.SetLength(0);
            int offset = 0;
            byte id = 1;
            do
            {
                int n = Math.Min(PacketSize - 8, data.Length - offset);
                var packet = new byte[n + 8];
                packet[0] = 0x04;
                packet[1] = (byte)(offset + n == data.Length ? 0x01 : 0x00);
                packet[2] = (byte)((n + 8) >> 8);
                packet[3] = (byte)(n + 8);
                // Every connection reports the same SPID, whereas SQL Server gives each session
                // its own.
                packet[5] = 51;                                            // SPID
                packet[6] = id++;
                Buffer.BlockCopy(data, offset, packet, 8, n);
                stream.Write(packet, 0, packet.Length);
                offset += n;
            }
            while (offset < data.Length);
        }

        void SkipHeaders()
        {
            pos += BitConverter.ToInt32(msg, pos);                         // ALL_HEADERS
        }

        int U16(int at) { return msg[at] | msg[at + 1] << 8; }
        int Read16() { pos += 2; return U16(pos - 2); }
        string ReadString(int chars) { pos += chars * 2; return Encoding.Unicode.GetString(msg, pos - chars * 2, chars * 2); }

        void Write(params byte[] bytes) { reply.Write(bytes, 0, bytes.Length); }
        void Write16(int value) { Write((byte)value, (byte)(value >> 8)); }
        void Write32(int value) { Write16(value); Write16(value >> 16); }
        void WriteBVarChar(string s) { Write((byte)s.Length); Write(Encoding.Unicode.GetBytes(s)); }
    }
}
