// The plain work of the stored procedures whose name shows what they do, on the stand-in's tables: Proc_System_TurnPage
// (a page of a query) and the families Proc_<X>_Insert (also <X>Insert, <X>Filter, <X>Update and <X>Delete, without
// the underscore, and <X>_ADD), _Update, _Delete, _Filter, _SQLFilter (also <X>By<Col>_SQLFilter), _CutPage (each also
// with _Base before it; <X> may begin with Tb_; OAWorkFlow_<Y> is WorkFlow_<Y>; <A>_<A><Y> is <A>_<Y> where the schema
// holds neither table nor view of the first) on table Tb_<X>, the filters and pages on view_<X>_Filter when the schema
// has it, the inserts and deletes too when it holds no Tb_<X>; and Proc_<Area>_Tb_<Y>_Add (AddNew, AddSuccession; a
// new key when none is given), _Update and _Delete on Tb_<Y>, answering the rows written as result. A delete given
// @DelUserId marks the row IsDelete. The procedures that give or check a code are in Codes.cs. Any other procedure is
// the database's own logic, which nothing in this project shows: Run answers null for it.
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;

namespace SqlServer
{
    /// <summary>Runs the procedures whose work shows in their name.</summary>
    internal static class Procedures
    {
        static readonly Regex Family = new Regex(@"^Proc_(Tb_)?(?<x>\w+?)(_Base)?(_|(?=(Insert|Filter|Update|Delete)$))(?<op>Insert|ADD|Update|Delete|Filter|SQLFilter|CutPage)$");
        static readonly Regex TbFamily = new Regex(@"^Proc_[A-Za-z]+_Tb_(?<x>\w+?)_(?<op>Add|AddNew|AddSuccession|Update|Delete)$");
        static readonly KeyValuePair<string, object>[] NoValues = new KeyValuePair<string, object>[0];

        /// <summary>The plain work of a procedure the stand-in runs (Proc_System_TurnPage, the table families);
        /// null for any other procedure (the TDS part then logs it and answers as before).
        /// proc is the name as sent, possibly "dbo.Proc_X" or "[dbo].[Proc_X]"; args the named parameters in order
        /// (names with the '@'). Throws when it can't run (the TDS part logs the error and answers as before).</summary>
        public static ProcAnswer Run(Database db, string proc, IList<KeyValuePair<string, object>> args)
        {
            string name = Database.Bare(proc);
            ProcAnswer code = Codes.Run(db, name, args);
            if (code != null)
                return code;
            if (name == "Proc_System_TurnPage")
                return Page(db, Text(args, "@StrCondition"), args, Text(args, "@FldSort"), Number(args, "@Sort"));
            Match tb = TbFamily.Match(name);
            if (tb.Success && db.Columns("Tb_" + tb.Groups["x"].Value).Count > 0)
            {
                string tbOp = tb.Groups["op"].Value, tbTable = "Tb_" + tb.Groups["x"].Value, tbKey = db.Key(tbTable);
                if (tbOp.StartsWith("Add") && tbKey != null && Text(args, "@" + tbKey) == "")          // the procedure makes the new row's key
                    args = args.Where(a => !string.Equals(a.Key, "@" + tbKey, StringComparison.OrdinalIgnoreCase)).Concat(new[] { new KeyValuePair<string, object>("@" + tbKey, Guid.NewGuid().ToString()) }).ToList();
                ProcAnswer done = tbOp == "Update" ? Update(db, tbTable, args) : tbOp == "Delete" ? Delete(db, tbTable, args) : Insert(db, tbTable, args);
                var result = new DataTable();
                result.Columns.Add("result", typeof(int));
                result.Rows.Add(done.RowsAffected);
                return new ProcAnswer { RowsAffected = done.RowsAffected, Tables = { result } };
            }
            Match m = Family.Match(name);
            if (!m.Success)
                return null;
            string op = m.Groups["op"].Value;
            string x = Regex.Replace(m.Groups["x"].Value, "^OAWorkFlow_", "WorkFlow_");   // TWOAWorkFlow's: Tb_WorkFlow_<Y>
            if (db.Columns("Tb_" + x).Count == 0 && db.Columns("view_" + x + "_Filter").Count == 0)
                x = Regex.Replace(x, @"^(\w+?)_\1(?=[A-Z])", "$1_");                      // Management_ManagementType: Tb_Management_Type
            if (op == "SQLFilter")
                x = Regex.Replace(x, "By[A-Z]\\w*$", "");                                  // <X>By<Col>: <X>'s rows by that column
            string table = "Tb_" + x;
            if ((op == "Filter" || op == "CutPage" || op != "Update" && db.Columns(table).Count == 0) && db.Columns("view_" + x + "_Filter").Count > 0)
                table = "view_" + x + "_Filter";
            if (db.Columns(table).Count == 0)
                return null;
            switch (op)
            {
                case "Insert":
                case "ADD": return Insert(db, table, args);
                case "Update": return Update(db, table, args);
                case "Delete": return Delete(db, table, args);
                case "Filter": return Filter(db, table, args);
                case "SQLFilter":                                                                    // @Load<Col> is <Col>
                    return Filter(db, table, args.Select(a => new KeyValuePair<string, object>(Regex.Replace(a.Key, "^@Load", "@"), a.Value)).ToList());
                default: return Page(db, "SELECT * FROM " + table + " WHERE 1=1 " + Text(args, "@StrCondition"), args, "", 0);
            }
        }

        /// <summary>Page @PageIndex (from 1) of @PageSize rows of a T-SQL query, ordered by fields (columns or
        /// expressions, as SQL's ORDER BY; each ascending, or descending when sort is 1, unless it says its own);
        /// @Counts and @PageCount, and a table of one TotalSize.</summary>
        static ProcAnswer Page(Database db, string query, IList<KeyValuePair<string, object>> args, string fields, int sort)
        {
            int index = Number(args, "@PageIndex"), size = Number(args, "@PageSize");
            var order = new List<string>();
            foreach (string field in Regex.Split(fields, @",(?![^()]*\))"))                  // the commas outside parentheses
            {
                string f = field.Trim();
                if (f.Length > 0)
                    order.Add((Regex.IsMatch(f, @"^\w+$") ? "[" + f + "]" : f) + (Regex.IsMatch(f, @"\s(ASC|DESC)$", RegexOptions.IgnoreCase) ? "" : sort == 1 ? " DESC" : " ASC"));
            }
            List<string> statements = TSql.Split(query, true);
            if (order.Count > 0)                                                                 // the query's rows in SQL's order
                statements[statements.Count - 1] = "SELECT * FROM (" + statements[statements.Count - 1] + ") t ORDER BY " + string.Join(", ", order);
            List<Result> results = db.Run(string.Join(";\n", statements), NoValues);
            DataTable all = results[results.Count - 1].Table;
            DataTable page = all.Clone();
            foreach (DataRow row in all.Rows.Cast<DataRow>().Skip((index - 1) * size).Take(size))
                page.ImportRow(row);
            var total = new DataTable();
            total.Columns.Add("TotalSize", typeof(int));
            total.Rows.Add(all.Rows.Count);
            var answer = new ProcAnswer();
            answer.Tables.Add(page);
            answer.Tables.Add(total);
            answer.Outputs["@Counts"] = all.Rows.Count;
            answer.Outputs["@PageCount"] = (all.Rows.Count + size - 1) / size;
            return answer;
        }

        /// <summary>Inserts the parameters that are columns (the key only when given) and answers the new row, key
        /// first; the key goes out in a parameter of its name too.</summary>
        static ProcAnswer Insert(Database db, string table, IList<KeyValuePair<string, object>> args)
        {
            IList<string> columns = db.Columns(table);
            string key = db.Key(table);
            var values = Values(columns, args).Where(v => v.Key != "@" + key || Given(v.Value) && !"0".Equals(Convert.ToString(v.Value, CultureInfo.InvariantCulture))).ToList();
            string select = key == null ? "*" : string.Join(", ", new[] { key }.Concat(columns.Where(c => c != key)).Select(c => "[" + c + "]"));
            string insert = values.Count == 0 ? " DEFAULT VALUES" : " (" + string.Join(", ", values.Select(v => "[" + v.Key.Substring(1) + "]"))
                + ") VALUES (" + string.Join(", ", values.Select(v => v.Key)) + ")";
            List<Result> results = db.RunSqlite("INSERT INTO [" + table + "]" + insert + "; SELECT " + select + " FROM [" + table + "] WHERE rowid = last_insert_rowid();", values);
            DataTable row = results[results.Count - 1].Table;
            var answer = new ProcAnswer { RowsAffected = results[0].RowsAffected };
            answer.Tables.Add(row);
            if (key != null && row.Rows.Count > 0)
                answer.Outputs["@" + key] = row.Rows[0][key];
            return answer;
        }

        /// <summary>Sets the columns that are parameters in the row whose key is a parameter.</summary>
        static ProcAnswer Update(Database db, string table, IList<KeyValuePair<string, object>> args)
        {
            string key = Key(db, table);
            List<KeyValuePair<string, object>> values = Values(db.Columns(table), args);
            if (!values.Any(v => v.Key == "@" + key))
                throw new InvalidOperationException(table + ": the parameters carry no " + key);
            string sets = string.Join(", ", values.Where(v => v.Key != "@" + key).Select(v => "[" + v.Key.Substring(1) + "] = " + v.Key));
            return new ProcAnswer { RowsAffected = db.RunSqlite("UPDATE [" + table + "] SET " + sets + " WHERE [" + key + "] = @" + key, values)[0].RowsAffected };
        }

        /// <summary>Deletes the rows where the parameters that are columns have their values (the key alone when one is
        /// the key); the row whose key is the first parameter when none is a column. Given @DelUserId, marks the row
        /// IsDelete instead (with the other parameters that are columns).</summary>
        static ProcAnswer Delete(Database db, string table, IList<KeyValuePair<string, object>> args)
        {
            if (args.Any(a => string.Equals(a.Key, "@DelUserId", StringComparison.OrdinalIgnoreCase)))   // taken out of the lists
                return Update(db, table, args.Concat(new[] { new KeyValuePair<string, object>("@IsDelete", 1) }).ToList());
            string key = db.Key(table);
            List<KeyValuePair<string, object>> values = Values(db.Columns(table), args);
            if (values.Any(v => v.Key == "@" + key))
                values.RemoveAll(v => v.Key != "@" + key);
            if (values.Count == 0)
                values.Add(new KeyValuePair<string, object>("@" + Key(db, table), args[0].Value));
            string where = string.Join(" AND ", values.Select(v => "[" + v.Key.Substring(1) + "] = " + v.Key));
            return new ProcAnswer { RowsAffected = db.RunSqlite("DELETE FROM [" + table + "] WHERE " + where, values)[0].RowsAffected };
        }

        /// <summary>The rows of the view where 1=1 plus @SQLEx (T-SQL; some callers name it @SQL, @Filter, @WhereVid,
        /// @WhereSql, @Where, @CustWhere, @Query, @Oaadd or @Oausersql) when given, else plus the given values that are
        /// its columns (the callers that give @SQLEx repeat there what they ask, "like" conditions too).</summary>
        static ProcAnswer Filter(Database db, string view, IList<KeyValuePair<string, object>> args)
        {
            string where = string.Concat(new[] { "@SQLEx", "@SQL", "@Filter", "@WhereVid", "@WhereSql", "@Where", "@CustWhere", "@Query", "@Oaadd", "@Oausersql" }.Select(c => Text(args, c)));   // the one given
            List<KeyValuePair<string, object>> values = Values(db.Columns(view), args).Where(v => where == "" && Given(v.Value)).ToList();
            string sql = "SELECT * FROM " + view + " WHERE 1=1 " + where + string.Concat(values.Select(v => " AND [" + v.Key.Substring(1) + "] = " + v.Key));
            Result result = db.Run(sql, values)[0];
            var answer = new ProcAnswer { RowsAffected = result.RowsAffected };
            answer.Tables.Add(result.Table);
            return answer;
        }

        /// <summary>The parameters that are columns, each named "@" + the column as the schema writes it.</summary>
        static List<KeyValuePair<string, object>> Values(IList<string> columns, IList<KeyValuePair<string, object>> args)
        {
            var values = new List<KeyValuePair<string, object>>();
            foreach (KeyValuePair<string, object> a in args)
            {
                string column = columns.FirstOrDefault(c => string.Equals("@" + c, a.Key, StringComparison.OrdinalIgnoreCase));
                if (column != null)
                    values.Add(new KeyValuePair<string, object>("@" + column, a.Value));
            }
            return values;
        }

        /// <summary>Not null nor an empty string.</summary>
        static bool Given(object value)
        {
            return value != null && !"".Equals(value);
        }

        static string Key(Database db, string table)
        {
            string key = db.Key(table);
            if (key == null)
                throw new InvalidOperationException(table + " has no key");
            return key;
        }

        internal static string Text(IList<KeyValuePair<string, object>> args, string name)
        {
            return Convert.ToString(args.FirstOrDefault(a => string.Equals(a.Key, name, StringComparison.OrdinalIgnoreCase)).Value, CultureInfo.InvariantCulture);
        }

        static int Number(IList<KeyValuePair<string, object>> args, string name)
        {
            return Convert.ToInt32(args.FirstOrDefault(a => string.Equals(a.Key, name, StringComparison.OrdinalIgnoreCase)).Value, CultureInfo.InvariantCulture);
        }
    }

    /// <summary>What a procedure answered: its result sets, output parameter values and rows affected.</summary>
    internal sealed class ProcAnswer
    {
        public readonly List<DataTable> Tables = new List<DataTable>();
        public readonly Dictionary<string, object> Outputs = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
        public int RowsAffected;
    }
}
