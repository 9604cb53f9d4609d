// The T-SQL forms this project sends, rewritten for SQLite: a batch split into statements, a short table of
// rewrites, and the few functions SQLite lacks registered as user functions; an EXEC statement read as a procedure
// call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using Mono.Data.Sqlite;

namespace SqlServer
{
    /// <summary>Splits a T-SQL batch into statements and rewrites each for SQLite.</summary>
    internal static class TSql
    {
        const RegexOptions Options = RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
        const string Operand = @"[\w.@\[\]\x01\x02]+(\s*\([^()]*\))?";

        /// <summary>Rewrites of whole words, run on the text with its strings masked.</summary>
        static readonly KeyValuePair<Regex, string>[] Rules =
        {
            Rule(@"(\b\w+|\[\w+\])\.(\[?dbo\]?)?\.|(\[dbo\]|\bdbo)\.", ""),                  // Db.dbo.X, Db..X, dbo.X
            Rule(@"(\bWITH\s*)?\(\s*NOLOCK\s*\)", ""),
            Rule(@"^\s*DELETE\s+(?!FROM\b)", "DELETE FROM "),
            Rule(@"^\s*INSERT\s+(?!INTO\b)", "INSERT INTO "),
            Rule(@"^\s*TRUNCATE\s+TABLE\s+", "DELETE FROM "),
            Rule(@"@@IDENTITY|\bSCOPE_IDENTITY\s*\(\s*\)|\bIDENT_CURRENT\s*\([^)]*\)", "last_insert_rowid()"),
            Rule(@"@@ROWCOUNT", "changes()"),
            Rule(@"([<>])\s+=", "$1="),                                                        // > = and < =
            Rule(@"\bsys\.columns\s+WHERE\s+object_id\s*=\s*OBJECT_ID\s*\(([^()]*)\)",
                "(SELECT '' || name AS name, cid + 0 AS column_id FROM pragma_table_info($1)) WHERE 1=1"),   // a table's columns
            Rule(@"(?s)^\s*SELECT\s+(.+?)\s+FROM\s+(.+?)\s+FOR\s+XML\s+PATH\s*\(\s*(\x01\d+\x02)\s*\)\s*$",
                "SELECT group_concat(v, $3) FROM (SELECT $1 AS v FROM $2)"),                          // .. FOR XML PATH('')
            Rule(@"^\s*SET\s+(\w+\s+(ON|OFF)|TRANSACTION\s+ISOLATION\s+LEVEL\s.*)\s*$", ""),  // session options
            Rule(@"(\x01\d+\x02)\s*\+", "$1 ||"),                                             // 'a' + x
            Rule(@"\+\s*(\x01\d+\x02)", "|| $1"),                                             // x + 'a'
        };

        /// <summary>'a' || x + y and x + y || 'a': the rest of a chain joined to a string joins strings too.</summary>
        static readonly Regex[] Chains =
        {
            new Regex(@"(\|\|\s*" + Operand + @")\s*\+", Options),
            new Regex(@"\+(\s*" + Operand + @"\s*\|\|)", Options),
        };

        /// <summary>Calls rewritten from their arguments (already rewritten).</summary>
        static readonly Dictionary<string, Func<string[], string>> Calls = new Dictionary<string, Func<string[], string>>(StringComparer.OrdinalIgnoreCase)
        {
            { "ISNULL", a => "ifnull(" + string.Join(", ", a) + ")" },
            { "LEN", a => "length(" + a[0] + ")" },
            { "LEFT", a => "substr(" + a[0] + ", 1, " + a[1] + ")" },
            { "ISNUMERIC", a => "(" + a[0] + " GLOB '*[0-9]*' AND " + a[0] + " NOT GLOB '*[^0-9.+-]*')" },
            { "CHARINDEX", a => "instr(" + a[1] + ", " + a[0] + ")" },
            { "GETDATE", a => "datetime('now', 'localtime')" },
            { "NEWID", a => "newid()" },
            { "YEAR", a => "CAST(strftime('%Y', " + a[0] + ") AS INTEGER)" },
            { "MONTH", a => "CAST(strftime('%m', " + a[0] + ") AS INTEGER)" },
            { "DAY", a => "CAST(strftime('%d', " + a[0] + ") AS INTEGER)" },
            { "DATEDIFF", a => "datediff('" + a[0] + "', " + a[1] + ", " + a[2] + ")" },
            { "DATEADD", a => "dateadd('" + a[0] + "', " + a[1] + ", " + a[2] + ")" },
            { "CONVERT", a => To(a[0], a[1], a.Length > 2 ? a[2] : null) },
            { "CAST", a => Cast(a[0]) },
            { "STUFF", a => Joined(a[0]) },
            { "funSplit", a => Split(a, "value") },
            { "F_Split", a => Split(a, "value") },
            { "Fun_Eq_StrSplitToTab", a => Split(a, "col") },
        };

        /// <summary>The date styles of CONVERT that the code uses.</summary>
        static readonly Dictionary<string, string> Styles = new Dictionary<string, string>
        {
            { "23", "%Y-%m-%d" },
            { "120", "%Y-%m-%d %H:%M:%S" },
        };

        static readonly Regex Call = new Regex(@"\b(" + string.Join("|", Calls.Keys) + @")\s*\(", Options);
        static readonly Regex Top = new Regex(@"\bSELECT(\s+DISTINCT)?\s+TOP\s*(\(\s*([^()]+?)\s*\)|(\d+|@\w+))(\s+PERCENT)?", Options);
        static readonly Regex StatementStart = new Regex(@"\G(INSERT|UPDATE|DELETE|SELECT|EXEC|EXECUTE|COMMIT|ROLLBACK|BEGIN\s+TRAN)\b", Options);
        static readonly Regex Word = new Regex(@"\G\w+");
        static readonly Regex Spacing = new Regex(@"'([^']|'')*'|\[[^\]]*\]|""[^""]*""|--[^\n]*|/\*.*?\*/|\u3000|(?<![\w@$#])(?!0x)\d+(?!e[-+]?\d)(?=[a-z])", Options | RegexOptions.Singleline);
        static readonly Regex IfExists = new Regex(@"^IF\s+(NOT\s+)?EXISTS\s*\(", Options);
        static readonly Regex IfVariable = new Regex(@"^IF\s+(@\w+\s*[<>=!]+\s*[-\w.@]+)\s+(?=\w)", Options);
        static readonly Regex Exec = new Regex(@"^EXEC(UTE)?\s+(?<proc>[\w.\[\]]+)\s*(?<args>.*?)\s*;?\s*$", Options | RegexOptions.Singleline);
        static readonly Regex Arg = new Regex(@"\G\s*((?<name>@\w+)\s*=\s*)?(N?'(?<text>([^']|'')*)'|(?<number>[-+]?\d+(\.\d+)?)|(?<null>NULL)|(?<param>@\w+))(\s+OUT(PUT)?)?\s*(,|$)", Options);

        static KeyValuePair<Regex, string> Rule(string pattern, string replacement)
        {
            return new KeyValuePair<Regex, string>(new Regex(pattern, Options), replacement);
        }

        /// <summary>The functions SQLite lacks; registered before the database opens.</summary>
        public static void Register()
        {
            SqliteFunction.RegisterFunction(typeof(NewId));
            SqliteFunction.RegisterFunction(typeof(DateDiff));
            SqliteFunction.RegisterFunction(typeof(DateAdd));
        }

        /// <summary>The statements of a batch: split at ';' outside strings, brackets, comments and parentheses, and
        /// for T-SQL also before a statement's first word that follows a whole statement without ';'. T-SQL's
        /// tokenizer reads outside strings the ideographic space as a space, and a number ends before a word (1=1INSERT).</summary>
        public static List<string> Split(string batch, bool tsql)
        {
            if (tsql) batch = Spacing.Replace(batch, m => m.Value == "\u3000" ? " " : char.IsDigit(m.Value[0]) ? m.Value + " " : m.Value);
            var statements = new List<string>();
            int start = 0, depth = 0;
            string first = null;                    // the first word of the statement being read
            bool plain = false;                     // it starts with a word above (not IF, DECLARE, WITH, CREATE ...)
            bool values = false;                    // an INSERT that has its VALUES or SELECT
            for (int i = 0; i < batch.Length; i++)
            {
                char c = batch[i];
                int end = Skip(batch, i);
                if (end > i) { i = end - 1; continue; }
                if (c == '(') depth++;
                else if (c == ')') depth--;
                else if (c == ';' && depth == 0)
                {
                    Add(statements, batch.Substring(start, i - start));
                    start = i + 1;
                    first = null;
                }
                else if (char.IsLetter(c) && (i == 0 || !char.IsLetterOrDigit(batch[i - 1]) && batch[i - 1] != '_' && batch[i - 1] != '@'))
                {
                    string word = Word.Match(batch, i).Value.ToUpperInvariant();
                    bool starts = StatementStart.IsMatch(batch, i);
                    if (tsql && depth == 0 && plain && starts && New(first, word, values, batch, i))
                    {
                        Add(statements, batch.Substring(start, i - start));
                        start = i;
                        first = null;
                    }
                    if (first == null) { first = word; plain = starts; values = false; }
                    else if (first == "INSERT" && (word == "VALUES" || word == "SELECT")) values = true;
                    i += word.Length - 1;
                }
            }
            Add(statements, batch.Substring(start));
            return statements;
        }

        /// <summary>IF [NOT] EXISTS (query) statement [ELSE statement]: a query answering 1 when the first statement
        /// runs, the first and the second statement (null when none); null when the statement is not one. Also
        /// IF @variable op value statement (no ELSE).</summary>
        public static string[] If(string statement)
        {
            var v = IfVariable.Match(statement);
            if (v.Success) return new[] { "SELECT CASE WHEN " + v.Groups[1].Value + " THEN 1 ELSE 0 END", statement.Substring(v.Length), null };
            var m = IfExists.Match(statement);
            if (!m.Success) return null;
            var parts = new List<string>();
            int depth = 0, start = m.Index + m.Length;
            for (int i = start; i < statement.Length; i++)
            {
                int end = Skip(statement, i);
                if (end > i) { i = end - 1; continue; }
                if (statement[i] == '(') depth++;
                else if (statement[i] == ')' && depth-- == 0 && parts.Count == 0)
                {
                    parts.Add("SELECT " + m.Groups[1].Value + "EXISTS(" + statement.Substring(start, i - start) + ")");
                    start = i + 1;
                    depth = 0;
                }
                else if (depth == 0 && parts.Count == 1 && Regex.IsMatch(statement.Substring(i, Math.Min(5, statement.Length - i)), @"^ELSE\b", Options)
                    && !char.IsLetterOrDigit(statement[i - 1]))
                {
                    parts.Add(statement.Substring(start, i - start).Trim());
                    start = i + 4;
                }
            }
            parts.Add(statement.Substring(start).Trim());
            if (parts.Count == 2) parts.Add(null);
            return parts.ToArray();
        }

        /// <summary>EXEC proc args: the procedure's name, and its arguments in order (args), each a literal ('x', N'x', a
        /// number, NULL) or a parameter of the statement, named @a=value or positional (name ""); null when the statement
        /// is no such call.</summary>
        public static string Procedure(string statement, IList<KeyValuePair<string, object>> parameters, out List<KeyValuePair<string, object>> args)
        {
            args = new List<KeyValuePair<string, object>>();
            var m = Exec.Match(statement);
            if (!m.Success) return null;
            string text = m.Groups["args"].Value;
            for (int at = 0; at < text.Length; )
            {
                var a = Arg.Match(text, at);
                if (!a.Success) return null;
                object value = null;
                if (a.Groups["text"].Success) value = a.Groups["text"].Value.Replace("''", "'");
                else if (a.Groups["number"].Success) value = Number(a.Groups["number"].Value);
                else if (a.Groups["param"].Success)
                    foreach (var p in parameters ?? new KeyValuePair<string, object>[0])
                        if (string.Equals(p.Key, a.Groups["param"].Value, StringComparison.OrdinalIgnoreCase)) value = p.Value;
                args.Add(new KeyValuePair<string, object>(a.Groups["name"].Value, value));
                at = a.Index + a.Length;
            }
            return m.Groups["proc"].Value;
        }

        /// <summary>A number literal as T-SQL types it: int, bigint beyond int, decimal with a point.</summary>
        static object Number(string text)
        {
            if (text.Contains(".")) return decimal.Parse(text, CultureInfo.InvariantCulture);
            long n = long.Parse(text, CultureInfo.InvariantCulture);
            return n >= int.MinValue && n <= int.MaxValue ? (object)(int)n : n;
        }

        /// <summary>Whether word starts a new statement after one that began with first.</summary>
        static bool New(string first, string word, bool values, string batch, int at)
        {
            if (word != "SELECT") return true;
            if (first == "INSERT" && !values) return false;
            var before = Regex.Match(batch.Substring(0, at), @"(\w+)\s*$");
            return !Regex.IsMatch(before.Groups[1].Value, "^(UNION|ALL|EXCEPT|INTERSECT)$", Options);
        }

        static void Add(List<string> statements, string statement)
        {
            if (statement.Trim().Length > 0) statements.Add(statement.Trim());
        }

        /// <summary>The end of the string, bracketed name or comment starting at i; i when none starts there.</summary>
        static int Skip(string text, int i)
        {
            char c = text[i];
            string close = c == '\'' ? "'" : c == '[' ? "]" : c == '"' ? "\"" : null;
            if (c == '-' && i + 1 < text.Length && text[i + 1] == '-') close = "\n";
            if (c == '/' && i + 1 < text.Length && text[i + 1] == '*') close = "*/";
            if (close == null) return i;
            int from = i + (close.Length == 2 || close == "\n" ? 2 : 1);
            while (true)
            {
                int end = text.IndexOf(close, from, StringComparison.Ordinal);
                if (end < 0) return text.Length;
                end += close.Length;
                if (close.Length == 1 && close != "\n" && end < text.Length && text[end] == close[0]) { from = end + 1; continue; }   // '' inside
                return end;
            }
        }

        /// <summary>One T-SQL statement as SQLite runs it; "" for a session option that has nothing to run.</summary>
        public static string Rewrite(string statement)
        {
            var literals = new List<string>();
            string code = Mask(statement, literals);
            code = Rewrite(code, 0);
            code = Limit(code);
            foreach (var rule in Rules) code = rule.Key.Replace(code, rule.Value);
            var update = Regex.Match(code, @"^\s*UPDATE\s+(\w+)\s+SET\b", Options);
            if (update.Success) code = Regex.Replace(code, @"(?<![\w.])" + update.Groups[1].Value + @"\.(?=\w)", "", Options);   // SET T.Col = ..
            for (string before = null; before != code; )
            {
                before = code;
                foreach (var chain in Chains) code = chain.Replace(code, m => m.Value.Replace("+", "||"));
            }
            return Regex.Replace(code, @"\x01(\d+)\x02", m => literals[int.Parse(m.Groups[1].Value)]).Trim();
        }

        /// <summary>The text with each string as \x01n\x02 (N'..' as '..') and comments dropped.</summary>
        static string Mask(string text, List<string> literals)
        {
            var code = new StringBuilder();
            for (int i = 0; i < text.Length; i++)
            {
                int end = Skip(text, i);
                if (end == i) code.Append(text[i]);
                else if (text[i] == '\'')
                {
                    if (code.Length > 0 && (code[code.Length - 1] == 'N' || code[code.Length - 1] == 'n')
                        && (code.Length == 1 || !char.IsLetterOrDigit(code[code.Length - 2]) && code[code.Length - 2] != '_'))
                        code.Length--;
                    code.Append('\x01').Append(literals.Count).Append('\x02');
                    literals.Add(text.Substring(i, end - i));
                }
                else if (text[i] == '-' || text[i] == '/') code.Append(' ');
                else code.Append(text, i, end - i);
                if (end > i) i = end - 1;
            }
            return code.ToString();
        }

        /// <summary>The calls of the table rewritten, from the innermost out.</summary>
        static string Rewrite(string code, int from)
        {
            var m = Call.Match(code, from);
            if (!m.Success) return code;
            var args = new List<string>();
            int depth = 0, start = m.Index + m.Length, i = start;
            for (; i < code.Length; i++)
            {
                if (code[i] == '(') depth++;
                else if (code[i] == ')' && depth-- == 0) break;
                else if (code[i] == ',' && depth == 0)
                {
                    args.Add(code.Substring(start, i - start).Trim());
                    start = i + 1;
                }
            }
            if (i == code.Length) throw new NotSupportedException("unclosed " + m.Groups[1].Value + "(");
            args.Add(code.Substring(start, i - start).Trim());
            if (args.Count == 1 && args[0].Length == 0) args.Clear();
            string call = Calls[m.Groups[1].Value](args.ConvertAll(a => Rewrite(a, 0)).ToArray());
            return Rewrite(code.Substring(0, m.Index) + call + code.Substring(i + 1), m.Index + call.Length);
        }

        /// <summary>CONVERT(type, x[, style]) and CAST(x AS type).</summary>
        static string To(string type, string x, string style)
        {
            string t = Regex.Replace(type, @"\s", "").ToLowerInvariant();
            var size = Regex.Match(t, @"\((\d+)(,(\d+))?\)");
            if (Regex.IsMatch(t, "^(datetime|smalldatetime|datetime2)")) return "datetime(" + x + ")";
            if (t == "date") return "date(" + x + ")";
            if (Regex.IsMatch(t, "^(int|bigint|smallint|tinyint|bit)$")) return "CAST(" + x + " AS INTEGER)";
            if (Regex.IsMatch(t, "^(float|real|money)$")) return "CAST(" + x + " AS REAL)";
            if (Regex.IsMatch(t, "^(decimal|numeric)")) return "round(CAST(" + x + " AS REAL), " + (size.Groups[3].Success ? size.Groups[3].Value : "0") + ")";
            if (!Regex.IsMatch(t, "^n?(var)?char")) throw new NotSupportedException("CONVERT to " + type);
            string text = style != null && Styles.ContainsKey(style) ? "strftime('" + Styles[style] + "', " + x + ")" : "CAST(" + x + " AS TEXT)";
            return size.Success ? "substr(" + text + ", 1, " + size.Groups[1].Value + ")" : text;
        }

        /// <summary>STUFF((SELECT ',' + x FROM ... FOR XML PATH('')),1,1,''): the values joined by the separator.</summary>
        static string Joined(string query)
        {
            var m = Regex.Match(query, @"^\(\s*SELECT\s+(\x01\d+\x02)\s*\+\s*(.+?)\s+FROM\s+(.+?)\s+FOR\s+XML\s+PATH\s*\(\s*\x01\d+\x02\s*\)\s*\)$", Options | RegexOptions.Singleline);
            if (!m.Success) throw new NotSupportedException("STUFF(" + query);
            return "(SELECT group_concat(v, " + m.Groups[1].Value + ") FROM (SELECT " + m.Groups[2].Value + " AS v FROM " + m.Groups[3].Value + "))";
        }

        /// <summary>A table-valued split function (a text and its separator): the parts as rows of one column (an
        /// expression: SQLite's column metadata has no table-valued function for a column's origin).</summary>
        static string Split(string[] a, string column)
        {
            return "(SELECT '' || value AS " + column + " FROM json_each(char(91, 34) || replace(" + a[0] + ", " + a[1] + ", char(34, 44, 34)) || char(34, 93)))";
        }

        static string Cast(string arg)
        {
            var m = Regex.Match(arg, @"^(.*)\sAS\s+(\w+(\s*\([^()]*\))?)\s*$", Options | RegexOptions.Singleline);
            if (!m.Success) throw new NotSupportedException("CAST(" + arg + ")");
            return To(m.Groups[2].Value, m.Groups[1].Value.Trim(), null);
        }

        /// <summary>SELECT TOP n ... as SELECT ... LIMIT n, the LIMIT at the end of that SELECT.</summary>
        static string Limit(string code)
        {
            for (var m = Top.Match(code); m.Success; m = Top.Match(code))
            {
                int end = m.Index + m.Length, depth = 0;
                for (; end < code.Length; end++)
                {
                    if (code[end] == '(') depth++;
                    else if (code[end] == ')' && depth-- == 0) break;
                }
                string n = m.Groups[3].Success ? m.Groups[3].Value : m.Groups[4].Value;
                string limit = m.Groups[5].Success ? "" : " LIMIT " + n;
                code = code.Substring(0, m.Index) + "SELECT" + m.Groups[1].Value + code.Substring(m.Index + m.Length, end - m.Index - m.Length).TrimEnd()
                    + limit + code.Substring(end);
            }
            return code;
        }

        static DateTime Date(object value)
        {
            return DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        static string Unit(object unit)
        {
            switch (unit.ToString().ToLowerInvariant())
            {
                case "year": case "yy": case "yyyy": return "year";
                case "month": case "mm": case "m": return "month";
                case "day": case "dd": case "d": return "day";
                case "hour": case "hh": return "hour";
                case "minute": case "mi": case "n": return "minute";
                case "second": case "ss": case "s": return "second";
                default: throw new NotSupportedException("date part " + unit);
            }
        }

        [SqliteFunction(Name = "newid", Arguments = 0, FuncType = FunctionType.Scalar)]
        sealed class NewId : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return Guid.NewGuid().ToString().ToUpperInvariant();
            }
        }

        /// <summary>DATEDIFF: the boundaries of the unit crossed from the first date to the second.</summary>
        [SqliteFunction(Name = "datediff", Arguments = 3, FuncType = FunctionType.Scalar)]
        sealed class DateDiff : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[1] is DBNull || args[2] is DBNull) return null;
                DateTime a = Date(args[1]), b = Date(args[2]);
                switch (Unit(args[0]))
                {
                    case "year": return (long)(b.Year - a.Year);
                    case "month": return (long)((b.Year - a.Year) * 12 + b.Month - a.Month);
                    case "day": return (long)(b.Date - a.Date).TotalDays;
                    case "hour": return (b.Ticks / TimeSpan.TicksPerHour) - (a.Ticks / TimeSpan.TicksPerHour);
                    case "minute": return (b.Ticks / TimeSpan.TicksPerMinute) - (a.Ticks / TimeSpan.TicksPerMinute);
                    default: return (b.Ticks / TimeSpan.TicksPerSecond) - (a.Ticks / TimeSpan.TicksPerSecond);
                }
            }
        }

        /// <summary>DATEADD: the date moved by n of the unit, as the database keeps dates.</summary>
        [SqliteFunction(Name = "dateadd", Arguments = 3, FuncType = FunctionType.Scalar)]
        sealed class DateAdd : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[1] is DBNull || args[2] is DBNull) return null;
                int n = Convert.ToInt32(args[1], CultureInfo.InvariantCulture);
                DateTime d = Date(args[2]);
                switch (Unit(args[0]))
                {
                    case "year": d = d.AddYears(n); break;
                    case "month": d = d.AddMonths(n); break;
                    case "day": d = d.AddDays(n); break;
                    case "hour": d = d.AddHours(n); break;
                    case "minute": d = d.AddMinutes(n); break;
                    default: d = d.AddSeconds(n); break;
                }
                return Database.Text(d);
            }
        }
    }
}
