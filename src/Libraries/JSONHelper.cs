/*
 * Converts objects, tables, rows and data sets to JSON with one shared date format, and turns page
 * JSON back into objects or string-column tables. The EasyUI grid and tree-grid methods wrap
 * FromDataTable output, or ready tree text, in total and rows. RowToDictionary is the shared row
 * form, which EasyUiTree also uses for node fields.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Libraries
{
    /// <summary>
    /// JSON 转换 (Newtonsoft.Json); 日期写成 yyyy-MM-dd HH:mm:ss
    /// </summary>
    public class JSONHelper
    {
        /// <summary>
        /// The members are static, so instances exist only through subclasses.
        /// </summary>
        protected JSONHelper() { }

        private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings { DateFormatString = "yyyy-MM-dd HH:mm:ss" };

        /// <summary>
        /// 转换失败的属性保持默认值 (页面送来的空串等)
        /// </summary>
        private static readonly JsonSerializerSettings Lenient = new JsonSerializerSettings
        {
            DateFormatString = "yyyy-MM-dd HH:mm:ss",
            Error = (s, e) => e.ErrorContext.Handled = true
        };

        public static string FromObject(object obj)
        {
            return JsonConvert.SerializeObject(obj, Settings);
        }

        public static string EntityToJson<T>(List<T> list)
        {
            return FromObject(list);
        }

        /// <summary>
        /// With Lenient, a value that cannot convert leaves that property at its default:
        /// {"Age":""} into an int Age gives 0 instead of throwing.
        /// </summary>
        public static T JsonToObject<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, Lenient);
        }

        /// <summary>
        /// 表的行: [{"列":值,...},...]
        /// </summary>
        public static string FromDataTable(DataTable dt)
        {
            // A null table serializes as an empty table, giving [].
            return FromObject(dt ?? new DataTable());
        }

        public static string FromDataTableJson(DataTable dt)
        {
            return FromDataTable(dt);
        }

        /// <summary>
        /// 各表: {"表名":[...],...}
        /// </summary>
        public static string FromDataSet(DataSet ds)
        {
            return FromObject(ds);
        }

        /// <summary>
        /// 一行: {"列":值,...}
        /// </summary>
        public static string FromDataRow(DataRow dr)
        {
            return FromObject(RowToDictionary(dr, null));
        }

        public static string ToJsonRow(DataRow dr)
        {
            return FromDataRow(dr);
        }

        /// <summary>
        /// A null columns means every column, in table order. Names absent from the table are
        /// skipped, and DBNull becomes null so it serializes as JSON null.
        /// </summary>
        internal static Dictionary<string, object> RowToDictionary(DataRow dr, IEnumerable<string> columns)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            foreach (string c in columns ?? dr.Table.Columns.Cast<DataColumn>().Select(x => x.ColumnName))
                if (dr.Table.Columns.Contains(c))
                    d[c] = dr[c] == DBNull.Value ? null : dr[c];
            return d;
        }

        /// <summary>
        /// EasyUI 表格: {"total":总数,"rows":[...]}; 总数取 BaseGetData 的第二张表 (TotalSize), 没有时为行数
        /// </summary>
        public static string ToEasyUiGrid(DataSet ds)
        {
            if (ds == null || ds.Tables.Count == 0)
                return DataTableToEasyUiJson(0, new DataTable());
            DataTable rows = ds.Tables[0];
            int total = rows.Rows.Count;
            // The total comes from the second table only when it has a TotalSize column and at
            // least one row. For example, 20 page rows with TotalSize 135 give total 135.
            if (ds.Tables.Count > 1 && ds.Tables[1].Columns.Contains("TotalSize") && ds.Tables[1].Rows.Count > 0)
                total = AppGlobal.StrToInt(ds.Tables[1].Rows[0]["TotalSize"].ToString());
            return DataTableToEasyUiJson(total, rows);
        }

        public static string DataTableToEasyUiJson(DataTable dt)
        {
            // A null table gives total 0 and rows [].
            return DataTableToEasyUiJson(dt == null ? 0 : dt.Rows.Count, dt);
        }

        public static string DataTableToEasyUiJson(int total, DataTable dt)
        {
            return "{\"total\":" + total + ",\"rows\":" + FromDataTable(dt) + "}";
        }

        /// <summary>
        /// EasyUI 树表格: {"total":总数,"rows":树的 JSON}
        /// </summary>
        public static string TreeGridStrToEasyUiJson(int total, string treeJson)
        {
            // Blank tree text falls back to [] so the result stays valid JSON.
            return "{\"total\":" + total + ",\"rows\":" + (string.IsNullOrWhiteSpace(treeJson) ? "[]" : treeJson) + "}";
        }

        /// <summary>
        /// 页面送来的 JSON 数组 (或一个对象) 转为表, 列都是字符串
        /// </summary>
        public static DataTable JsonToDataTable(string json)
        {
            DataTable dt = new DataTable();
            if (string.IsNullOrWhiteSpace(json))
                return dt;
            JToken token = JToken.Parse(json);
            // A single object is treated as a one-item array. Items that are not objects, such as
            // bare numbers, are skipped.
            IEnumerable<JToken> items = token is JArray ? (IEnumerable<JToken>)token : new[] { token };
            foreach (JObject item in items.OfType<JObject>())
            {
                DataRow dr = dt.NewRow();
                foreach (JProperty p in item.Properties())
                {
                    // Columns are added as properties first appear, so a later object can add a
                    // column that earlier rows leave as DBNull.
                    if (!dt.Columns.Contains(p.Name))
                        dt.Columns.Add(p.Name, typeof(string));
                    // JSON null leaves the cell as DBNull. Scalars become invariant-culture text,
                    // so 1.5 stays "1.5", and nested objects or arrays are stored as compact JSON
                    // text.
                    if (p.Value.Type != JTokenType.Null && p.Value.Type != JTokenType.Undefined)
                        dr[p.Name] = p.Value is JValue ? Convert.ToString(((JValue)p.Value).Value, System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString(Formatting.None);
                }
                dt.Rows.Add(dr);
            }
            return dt;
        }

        /// <summary>
        /// 去掉拼成的 JSON 中的回车、换行与制表符
        /// </summary>
        public static string FilterJson(string json)
        {
            // Null becomes an empty string. Only CR, LF and tab are removed; spaces stay.
            return (json ?? "").Replace("\r", "").Replace("\n", "").Replace("\t", "");
        }

        /// <summary>
        /// 放进 JSON 双引号之间的文字 (不含两边的引号)
        /// </summary>
        public static string FilterJsonComplete2(string s)
        {
            // JsonConvert.ToString returns the escaped text inside double quotes, and Substring
            // strips those quotes: a"b gives a\"b.
            string quoted = JsonConvert.ToString(s ?? "");
            return quoted.Substring(1, quoted.Length - 2);
        }
    }
}
