/*
 * Static helpers shared by pages. They parse request text into numbers and dates, falling back to
 * 0 or MinDate, and escape values for SQL text. They also fill entities from DataRows, do date
 * arithmetic clamped to valid calendar days, step bill numbers, take pinyin initials, hash, and
 * handle files and HTTP. Parsing uses the invariant culture, and dates get a second try under
 * zh-CN. Each data helper opens its own connection, and InsIDs wraps its delete and batched
 * inserts in one transaction. Several helpers read the login connection string from a new
 * BasePage.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Web;

namespace Libraries
{
    /// <summary>
    /// 公用函数: 转换、检查、日期计算, 以及几个读写数据的小操作
    /// </summary>
    public class AppGlobal
    {
        /// <summary>
        /// All members are static, and the protected constructor still allows subclassing.
        /// </summary>
        protected AppGlobal() { }

        /// <summary>
        /// Invariant culture keeps parsing and formatting independent of the server's regional
        /// settings, so "1.5" always means one and a half.
        /// </summary>
        private static readonly CultureInfo Inv = CultureInfo.InvariantCulture;
        /// <summary>
        /// Fallback for unparseable text in StrToDate and GetPeriodDate.
        /// </summary>
        private static readonly DateTime MinDate = new DateTime(1900, 1, 1);

        #region 设置值

        /// <summary>
        /// 下拉框 "全部" 选项的值
        /// </summary>
        public const string KeyAll = "全部";

        /// <summary>
        /// 附件的存放目录 (appSettings RoomFilePath), 调用者在后面接 yyyyMM\
        /// </summary>
        public static string RoomFilePath { get { return Setting("RoomFilePath", "UploadFiles\\"); } }

        /// <summary>
        /// 系统标题中打印时去掉的尾部 (appSettings TailTitle)
        /// </summary>
        public static string TailTitle { get { return Setting("TailTitle", ""); } }

        private static string Setting(string name, string def)
        {
            // A missing key returns def. A key present with an empty value returns the empty
            // string, not def.
            return ConfigurationManager.AppSettings[name] ?? def;
        }

        #endregion

        #region 转换与检查

        /// <summary>
        /// 转为整数, 不是数字时为 0
        /// </summary>
        public static int StrToInt(string s)
        {
            int v;
            // Example: "  12 " gives 12 and "-3" gives -3. "12.5", "" and values beyond the int
            // range give 0.
            return int.TryParse((s ?? "").Trim(), NumberStyles.Integer, Inv, out v) ? v : 0;
        }

        /// <summary>
        /// 转为长整数, 不是数字时为 0
        /// </summary>
        public static long StrToLong(string s)
        {
            long v;
            // Same rules over the long range, so ids too large for an int still parse.
            return long.TryParse((s ?? "").Trim(), NumberStyles.Integer, Inv, out v) ? v : 0;
        }

        /// <summary>
        /// 转为小数, 不是数字时为 0
        /// </summary>
        public static decimal StrToDec(string s)
        {
            decimal v;
            // NumberStyles.Number accepts a decimal point and thousands separators in invariant
            // form, so "1,234.5" gives 1234.5. An exponent such as "1e3" gives 0.
            return decimal.TryParse((s ?? "").Trim(), NumberStyles.Number, Inv, out v) ? v : 0;
        }

        /// <summary>
        /// 放在 SQL 单引号之间的值: 单引号成对
        /// </summary>
        public static string ChkStr(string s)
        {
            // Only single quotes are doubled, so O'Neil becomes O''Neil. The caller still supplies
            // the surrounding quotes.
            return (s ?? "").Replace("'", "''");
        }

        /// <summary>
        /// 放在 SQL 单引号之间的值, 去掉两端空白
        /// </summary>
        public static string StrToStr(string s)
        {
            return ChkStr((s ?? "").Trim());
        }

        /// <summary>
        /// 查询值去掉 SQL 的引号与注释、语句分隔符 (' ; -- /* */), 去两端空白
        /// </summary>
        public static string CutSqlStr(string s)
        {
            // Removes these sequences rather than escaping them, so O'Neil becomes ONeil.
            return (s ?? "").Replace("'", "").Replace(";", "").Replace("--", "").Replace("/*", "").Replace("*/", "").Trim();
        }

        /// <summary>
        /// 放在 SQL 中的数: 不是数字时为 0
        /// </summary>
        public static string ChkNum(string s)
        {
            decimal v;
            // Goes through decimal and back, so only a plain number reaches SQL. " 3.50 " gives
            // "3.50" because decimal keeps its scale, and "1e3" gives "0".
            return decimal.TryParse((s ?? "").Trim(), NumberStyles.Number, Inv, out v) ? v.ToString(Inv) : "0";
        }

        /// <summary>
        /// LIKE 中的通配符 [ % _ 作为普通字符 (单引号不在此处理, 见 ChkStr)
        /// </summary>
        public static string ToWildcard(string s)
        {
            StringBuilder sb = new StringBuilder();
            foreach (char c in s ?? "")
            {
                // Brackets make SQL Server's LIKE match the character itself: "50%_a" becomes
                // "50[%][_]a".
                if (c == '[' || c == '%' || c == '_')
                    sb.Append('[').Append(c).Append(']');
                else
                    sb.Append(c);
            }
            return sb.ToString();
        }

        /// <summary>
        /// 逗号分隔的值转为 IN 列表: a,b → 'a','b'
        /// </summary>
        public static string replaceStr(string s)
        {
            // Each item is trimmed and quote-escaped, so "a, b" gives 'a','b'. Empty or null input
            // is one empty item, giving ''.
            return string.Join(",", (s ?? "").Split(',').Select(x => "'" + ChkStr(x.Trim()) + "'"));
        }

        /// <summary>
        /// 四舍五入到 2 位 (或 digits 位)
        /// </summary>
        public static decimal Round(decimal d, int digits = 2)
        {
            // AwayFromZero rounds 2.345 to 2.35 and -2.345 to -2.35, where the default banker's
            // rounding would give 2.34.
            return Math.Round(d, digits, MidpointRounding.AwayFromZero);
        }

        /// <summary>
        /// 行中一列的值; 没有该列、为空或转换不了时为 def
        /// </summary>
        public static T GetCellValue<T>(DataRow dr, string column, T def)
        {
            object v;
            // A successful conversion to null, such as DBNull into string or int?, also returns
            // def.
            if (dr == null || !dr.Table.Columns.Contains(column) || !TryConvert(dr[column], typeof(T), out v) || v == null)
                return def;
            return (T)v;
        }

        /// <summary>
        /// 把行中与属性同名 (不分大小写) 的列赋给实体; 转换不了的列跳过
        /// </summary>
        public static void FillModel<T>(DataRow dr, T model)
        {
            foreach (PropertyInfo p in typeof(T).GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                object v;
                // Indexers and read-only properties are skipped. Column lookup ignores case
                // because DataColumnCollection.Contains does. A non-nullable int property keeps
                // its current value when the cell is DBNull, because TryConvert fails for it.
                if (p.CanWrite && p.GetIndexParameters().Length == 0 && dr.Table.Columns.Contains(p.Name)
                    && TryConvert(dr[p.Name], p.PropertyType, out v))
                    p.SetValue(model, v, null);
            }
        }

        /// <summary>
        /// 值转为类型 t: DBNull 与空串对可空类型为 null, 对其他值类型为转换失败
        /// </summary>
        internal static bool TryConvert(object value, Type t, out object result)
        {
            result = null;
            // u is the underlying type for Nullable<T> and t itself otherwise. nullable is true
            // for reference types and Nullable<T>.
            Type u = Nullable.GetUnderlyingType(t) ?? t;
            bool nullable = !t.IsValueType || u != t;
            if (value == null || value == DBNull.Value)
                return nullable;
            // A value already of the target type passes through unconverted, for example a
            // DateTime cell into a DateTime? property.
            if (u.IsInstanceOfType(value))
            {
                result = value;
                return true;
            }
            // s is trimmed for parsing, but string targets get the untrimmed text below, so " A "
            // stays " A ".
            string s = Convert.ToString(value, Inv).Trim();
            if (u == typeof(string))
            {
                result = Convert.ToString(value, Inv);
                return true;
            }
            // Blank text gives null for nullable targets and a failure for int, decimal and other
            // value types, so FillModel leaves those properties untouched.
            if (s == "")
                return nullable;
            try
            {
                // Only "1", "true" and "on" in any case are true. Any other non-blank text becomes
                // false rather than a failure.
                if (u == typeof(bool))
                    result = s == "1" || s.Equals("true", StringComparison.OrdinalIgnoreCase) || s.Equals("on", StringComparison.OrdinalIgnoreCase);
                else if (u == typeof(Guid))
                    result = new Guid(s);
                else if (u.IsEnum)
                    result = Enum.Parse(u, s, true);
                else if (u == typeof(DateTime))
                {
                    DateTime d;
                    if (!TryDate(s, out d))
                        return false;
                    result = d;
                }
                else
                    result = Convert.ChangeType(s, u, Inv);
                // Convert.ChangeType parses with the invariant culture, so "12.5" into int throws
                // FormatException, which the catch turns into false.
                return true;
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }

        #endregion

        #region 日期

        private static bool TryDate(string s, out DateTime d)
        {
            s = (s ?? "").Trim();
            // The invariant culture is tried first, so text that both cultures accept takes the
            // invariant reading. zh-CN is tried only when that fails.
            return DateTime.TryParse(s, Inv, DateTimeStyles.AllowWhiteSpaces, out d)
                || DateTime.TryParse(s, CultureInfo.GetCultureInfo("zh-CN"), DateTimeStyles.AllowWhiteSpaces, out d);
        }

        /// <summary>
        /// 转为日期, 不是日期时为 1900-01-01
        /// </summary>
        public static DateTime StrToDate(string s)
        {
            DateTime d;
            // Null, blank or unparseable text gives MinDate rather than an exception.
            return TryDate(s, out d) ? d : MinDate;
        }

        /// <summary>
        /// 日期文字 yyyy-MM-dd (不是日期时为 1900-01-01), 可放在 SQL 单引号之间
        /// </summary>
        public static string StrDateToDate(string s)
        {
            // Any time part is dropped, so text with a time of day yields only the date.
            return StrToDate(s).ToString("yyyy-MM-dd", Inv);
        }

        /// <summary>
        /// 日期时间文字 yyyy-MM-dd HH:mm:ss (不是日期时为 1900-01-01 00:00:00)
        /// </summary>
        public static string StrDateToDateHMS(string s)
        {
            return StrToDate(s).ToString("yyyy-MM-dd HH:mm:ss", Inv);
        }

        /// <summary>
        /// 组成日期: 月限于 1-12, 日大于月末时为月末 (如 31 即月末)
        /// </summary>
        public static DateTime CheckDate(int year, int month, int day)
        {
            return CheckDateTime(year, month, day, 0, 0, 0);
        }

        public static string CheckDate(string year, string month, string day)
        {
            // Non-numeric parts become 0 and are then clamped to 1, so ("x","x","x") gives the
            // first day of year 1.
            return CheckDate(StrToInt(year), StrToInt(month), StrToInt(day)).ToString("yyyy-MM-dd", Inv);
        }

        public static DateTime CheckDateTime(int year, int month, int day, int hour, int minute, int second)
        {
            year = Math.Min(Math.Max(year, 1), 9999);
            month = Math.Min(Math.Max(month, 1), 12);
            // Clamping runs in order year, month, day. So day 31 in month 2 becomes 28 or 29,
            // month 13 becomes 12, zero or negative parts become 1, and hour 25 becomes 23.
            day = Math.Min(Math.Max(day, 1), DateTime.DaysInMonth(year, month));
            return new DateTime(year, month, day, Math.Min(Math.Max(hour, 0), 23), Math.Min(Math.Max(minute, 0), 59), Math.Min(Math.Max(second, 0), 59));
        }

        public static string CheckDateTime(string year, string month, string day, string hour, string minute, string second)
        {
            return CheckDateTime(StrToInt(year), StrToInt(month), StrToInt(day), StrToInt(hour), StrToInt(minute), StrToInt(second)).ToString("yyyy-MM-dd HH:mm:ss", Inv);
        }

        /// <summary>
        /// 加 months 个月后, 日取 splitDay (大于月末时为月末), 时刻不变
        /// </summary>
        public static DateTime AddMonth(DateTime date, int splitDay, int months)
        {
            // The month is moved from the 1st so that AddMonths never shortens the day. For
            // example, a date on the 31st with splitDay 31 and months 1 lands on the last day of
            // the next month, which is the 30th if that month has 30 days.
            DateTime m = new DateTime(date.Year, date.Month, 1).AddMonths(months);
            // The date is built at midnight and the original time of day is added back.
            return CheckDateTime(m.Year, m.Month, splitDay, 0, 0, 0).Add(date.TimeOfDay);
        }

        /// <summary>
        /// 当月天数
        /// </summary>
        public static int GetMaxDay(DateTime date)
        {
            return DateTime.DaysInMonth(date.Year, date.Month);
        }

        /// <summary>
        /// 从 d1 到 d2 的天数 (d2 在后为正)
        /// </summary>
        public static int CompDateDay(DateTime d1, DateTime d2)
        {
            // .Date drops the times, so 23:59 on one day to 00:01 the next counts as 1.
            return (d2.Date - d1.Date).Days;
        }

        public static int CompDateDay(string d1, string d2)
        {
            return CompDateDay(StrToDate(d1), StrToDate(d2));
        }

        /// <summary>
        /// 从 d1 到 d2 相差的月数 (只看年月)
        /// </summary>
        public static int CompDateMonth(DateTime d1, DateTime d2)
        {
            // Days are ignored, so the 31st of one month to the 1st of the next counts as 1.
            return (d2.Year - d1.Year) * 12 + d2.Month - d1.Month;
        }

        /// <summary>
        /// 从 d1 到 d2 的整月数与余下天数
        /// </summary>
        public static void CompDateMonthDay(DateTime d1, DateTime d2, ref int months, ref int days)
        {
            months = CompDateMonth(d1, d2);
            // Steps back one month when adding the month difference overshoots d2. Example: from
            // the 31st of a month to the 15th two months on, a difference of 2 overshoots, so
            // months is 1. days then counts from the day AddMonths clamped to in the middle month.
            if (d1.Date.AddMonths(months) > d2.Date)
                months--;
            days = (d2.Date - d1.Date.AddMonths(months)).Days;
        }

        /// <summary>
        /// 期间 (yyyyMM、yyyy-MM 或日期) 所在月的 1 日
        /// </summary>
        public static DateTime GetPeriodDate(string period)
        {
            string s = (period ?? "").Trim();
            DateTime d;
            // Six digits are read as yyyyMM with the month clamped, so a month part of 13 becomes
            // 12. A "yyyy-MM" text that fails as a date is retried with "-1" appended, and
            // anything else falls back to MinDate.
            if (s.Length == 6 && s.All(char.IsDigit))
                d = CheckDate(StrToInt(s.Substring(0, 4)), StrToInt(s.Substring(4)), 1);
            else if (!TryDate(s, out d) && !TryDate(s + "-1", out d))
                d = MinDate;
            // The result is always the 1st of the month, whatever day was parsed.
            return new DateTime(d.Year, d.Month, 1);
        }

        /// <summary>
        /// The invariant culture gives English names, with January at index 0.
        /// </summary>
        private static readonly string[] MonthNames = CultureInfo.InvariantCulture.DateTimeFormat.MonthNames;

        /// <summary>
        /// 月份的英文名 (预算表的月列), 月份限于 1-12
        /// </summary>
        public static string GetMonthStr(string month)
        {
            // The month is clamped, so "0" or junk gives January and "13" gives December.
            return MonthNames[Math.Min(Math.Max(StrToInt(month), 1), 12) - 1];
        }

        #endregion

        #region 文字

        /// <summary>
        /// 下一个票据号: 末尾的数字加 1, 位数不变 (进位时加一位); 没有数字时原样
        /// </summary>
        public static string GetAddBillsSign(string sign)
        {
            sign = sign ?? "";
            int i = sign.Length;
            // i ends at the start of the trailing digit run, so "FP0099" leaves i at 2.
            while (i > 0 && char.IsDigit(sign[i - 1]))
                i--;
            if (i == sign.Length)
                return sign;
            char[] digits = sign.Substring(i).ToCharArray();
            int k = digits.Length - 1;
            // Carries through trailing 9s: "FP0099" gives digits "0100" and so "FP0100". For "A99"
            // every digit becomes 0 and k ends at -1, so a "1" is put in front, giving "A100".
            while (k >= 0 && digits[k] == '9')
                digits[k--] = '0';
            if (k >= 0)
                digits[k]++;
            return sign.Substring(0, i) + (k < 0 ? "1" : "") + new string(digits);
        }

        /// <summary>
        /// Ascending thresholds matched by index to SpellLetters. FindLastIndex picks the last
        /// threshold that is not above the character's code.
        /// </summary>
        private static readonly int[] SpellCodes = { 45217, 45253, 45761, 46318, 46826, 47010, 47297, 47614, 48119, 49062, 49324, 49896, 50371, 50614, 50622, 50906, 51387, 51446, 52218, 52698, 52980, 53689, 54481, 55290 };
        private const string SpellLetters = "ABCDEFGHJKLMNOPQRSTWXYZ";

        /// <summary>
        /// 汉字的拼音首字母 (GB2312 一级汉字), 其他字符原样 (字母大写)
        /// </summary>
        public static string getSpells(string text)
        {
            Encoding gb = Encoding.GetEncoding("gb2312");
            StringBuilder sb = new StringBuilder();
            foreach (char c in text ?? "")
            {
                // ASCII characters are skipped, and a character that does not encode to two bytes
                // gets code 0. Code 0 is below every threshold, so that character is kept,
                // upper-cased.
                byte[] b = c < 128 ? null : gb.GetBytes(c.ToString());
                int code = b != null && b.Length == 2 ? b[0] * 256 + b[1] : 0;
                int n = Array.FindLastIndex(SpellCodes, x => x <= code);
                sb.Append(n >= 0 && n < SpellLetters.Length ? SpellLetters[n] : char.ToUpperInvariant(c));
            }
            return sb.ToString();
        }

        /// <summary>
        /// 统计 (报表) 用的 ID 列表的标记: 费用、房屋、车位三个列表各一位, 有值为 1
        /// </summary>
        public static string GetViewSearchFlag(string costIDs, string roomIDs, string parkIDs)
        {
            // Commas are removed before the blank test, so ",," counts as empty. For example,
            // ("1,2", "", null) gives "100".
            return new[] { costIDs, roomIDs, parkIDs }.Aggregate("", (f, s) => f + (string.IsNullOrWhiteSpace((s ?? "").Replace(",", "")) ? "0" : "1"));
        }

        /// <summary>
        /// 报表的随机串 (防缓存)
        /// </summary>
        public static string ReportRnd()
        {
            // 32 hex digits without hyphens, new on every call.
            return Guid.NewGuid().ToString("N");
        }

        /// <summary>
        /// 表转为 JSON 数组; columns 为 null 时取全部列
        /// </summary>
        public static string FromDataTable(DataTable dt, string[] columns)
        {
            // ToTable(false, columns) keeps only the named columns in that order, duplicate rows
            // included. An unknown column name throws.
            return JSONHelper.FromDataTable(columns == null ? dt : dt.DefaultView.ToTable(false, columns));
        }

        #endregion

        #region 散列与编码

        /// <summary>
        /// MD5 (UTF-8), 小写十六进制
        /// </summary>
        public static string GetMd5Hash(string s)
        {
            using (MD5 md5 = MD5.Create())
                return Hex(md5.ComputeHash(Encoding.UTF8.GetBytes(s ?? "")));
        }

        /// <summary>
        /// SHA-256 (UTF-8), 小写十六进制
        /// </summary>
        public static string Hash(string s)
        {
            using (SHA256 sha = SHA256.Create())
                return Hex(sha.ComputeHash(Encoding.UTF8.GetBytes(s ?? "")));
        }

        private static string Hex(byte[] b)
        {
            // "x2" gives two lowercase hex digits per byte, so MD5 yields 32 characters and
            // SHA-256 yields 64.
            return string.Concat(b.Select(x => x.ToString("x2")));
        }

        /// <summary>
        /// 邮箱登录用的密码 (UTF-8 的 Base64)
        /// </summary>
        public static string GetWebMailPwd(string pwd)
        {
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(pwd ?? ""));
        }

        #endregion

        #region 文件与外部服务

        /// <summary>
        /// Excel 文件的 OleDb 连接串: .xls 用 Jet 4.0, 其余用 ACE 12.0; 相对路径按站点目录
        /// </summary>
        public static string GetExcelVersionConnection(string path)
        {
            string file = path ?? "";
            // Relative paths are mapped against the site only during a web request. Without
            // HttpContext the path is used as given.
            if (!Path.IsPathRooted(file) && HttpContext.Current != null)
                file = HttpContext.Current.Server.MapPath(file);
            // Only a ".xls" ending selects Jet, so .xlsx and any other name get ACE. HDR=Yes reads
            // the first row as headers, and IMEX=1 reads mixed-type columns as text.
            return file.EndsWith(".xls", StringComparison.OrdinalIgnoreCase)
                ? "Provider=Microsoft.Jet.OLEDB.4.0;Data Source=" + file + ";Extended Properties='Excel 8.0;HDR=Yes;IMEX=1'"
                : "Provider=Microsoft.ACE.OLEDB.12.0;Data Source=" + file + ";Extended Properties='Excel 12.0;HDR=Yes;IMEX=1'";
        }

        /// <summary>
        /// 保存上传的文件到 appSettings UploadPath (默认站点下 UploadFiles) 的 folder\yyyyMM\ 下;
        /// Data 为相对地址 folder/yyyyMM/fileName
        /// </summary>
        public static ELBELIA.Model.Reno.FileUploadResult FileUpload(byte[] data, string fileName, string folder)
        {
            ELBELIA.Model.Reno.FileUploadResult r = new ELBELIA.Model.Reno.FileUploadResult();
            // GetFileName keeps only the last segment of both the name and the folder, so
            // "a\b\c.txt" is stored as "c.txt".
            string name = Path.GetFileName(fileName ?? "");
            string sub = Path.GetFileName(folder ?? "") + "/" + DateTime.Now.ToString("yyyyMM");
            // With no data or no file name, the default result comes back and nothing is written.
            if (data == null || name == "")
                return r;
            // The relative address uses '/', which is turned into the OS separator for the
            // physical path.
            string dir = Path.Combine(Setting("UploadPath", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "UploadFiles")), sub.Replace('/', Path.DirectorySeparatorChar));
            Directory.CreateDirectory(dir);
            // A file with the same name in that month's folder is overwritten.
            File.WriteAllBytes(Path.Combine(dir, name), data);
            r.Result = true;
            r.Data = sub + "/" + name;
            return r;
        }

        /// <summary>
        /// 错误日志: 站点目录 Log\Error_yyyyMMdd.log (path 是出错的页面, 记在日志中)
        /// </summary>
        public static void LogError(Exception ex, string path)
        {
            // IO and permission errors while writing are swallowed, so logging does not throw
            // those. Any other exception still propagates.
            try
            {
                string dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Log");
                Directory.CreateDirectory(dir);
                // One file per day. Each entry is a timestamp, the page path, then the exception's
                // full text including its stack trace.
                File.AppendAllText(Path.Combine(dir, "Error_" + DateTime.Now.ToString("yyyyMMdd") + ".log"),
                    DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + " " + path + Environment.NewLine + ex + Environment.NewLine, Encoding.UTF8);
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
        }

        /// <summary>
        /// HTTP 请求: data 为空时 GET, 否则 POST (表单); 答复的文字 (UTF-8)
        /// </summary>
        public static string SendHttp(string url, string data)
        {
            using (WebClient wc = new WebClient { Encoding = Encoding.UTF8 })
            {
                // Null or empty data means GET. Any other text, even a single space, means POST.
                if (string.IsNullOrEmpty(data))
                    return wc.DownloadString(url);
                wc.Headers[HttpRequestHeader.ContentType] = "application/x-www-form-urlencoded";
                // The body is sent as given, so callers pass data that is already form-encoded.
                return wc.UploadString(url, data);
            }
        }

        /// <summary>
        /// 通知 OA 系统待办已办 (appSettings LanlingOAToDoneUrl; 未设置时不发)
        /// </summary>
        public static void SendLanlingOAToDone(string title, string time, string loginName, string content)
        {
            // With no URL setting the call returns quietly and sends nothing.
            string url = Setting("LanlingOAToDoneUrl", "");
            if (url == "")
                return;
            // Each value is URL-encoded separately, and time is sent as the caller's text.
            SendHttp(url, "subject=" + HttpUtility.UrlEncode(title) + "&createTime=" + HttpUtility.UrlEncode(time)
                + "&loginName=" + HttpUtility.UrlEncode(loginName) + "&content=" + HttpUtility.UrlEncode(content));
        }

        #endregion

        #region 读写数据 (SQL Server, 参数化)

        private static object Scalar(string connStr, string sql, params SqlParameter[] ps)
        {
            using (SqlConnection conn = new SqlConnection(connStr))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(ps);
                conn.Open();
                // ExecuteScalar returns null when there is no row and DBNull for a NULL value.
                // Convert.ToString turns both into "" for the string readers below.
                return cmd.ExecuteScalar();
            }
        }

        private static void Exec(string connStr, string sql, params SqlParameter[] ps)
        {
            using (SqlConnection conn = new SqlConnection(connStr))
            using (SqlCommand cmd = new SqlCommand(sql, conn))
            {
                cmd.Parameters.AddRange(ps);
                conn.Open();
                cmd.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// A new BasePage is made on every access to get the login connection string, so nothing is
        /// cached here.
        /// </summary>
        private static string LoginConn { get { return new BasePage().LoginSQLConnStr; } }

        /// <summary>
        /// 小区名称 (Tb_HSPR_Community)
        /// </summary>
        public static string GetCommName(int commID, string connStr)
        {
            return Convert.ToString(Scalar(connStr, "SELECT CommName FROM Tb_HSPR_Community WHERE CommID = @CommID", new SqlParameter("@CommID", commID)));
        }

        /// <summary>
        /// 公司区域的名称 (Tb_System_CorpRegion)
        /// </summary>
        public static string GetCorpRegionCode(string regionCode, string connStr)
        {
            return Convert.ToString(Scalar(connStr, "SELECT RegionName FROM Tb_System_CorpRegion WHERE RegionCode = @RegionCode", new SqlParameter("@RegionCode", regionCode ?? "")));
        }

        /// <summary>
        /// 公司的系统版本 (Tb_System_Corp.SysVersion), 没有时为空串
        /// </summary>
        public static string GetSysVersion(int corpID)
        {
            return Convert.ToString(Scalar(LoginConn, "SELECT SysVersion FROM Tb_System_Corp WHERE CorpID = @CorpID", new SqlParameter("@CorpID", corpID)));
        }

        /// <summary>
        /// 公司的数据库名 (登录连接串的数据库)
        /// </summary>
        public static string GetDBName(string corpID)
        {
            return new SqlConnectionStringBuilder(LoginConn).InitialCatalog;
        }

        /// <summary>
        /// 小区的该类业务是否要审核: Tb_HSPR_AuditingSet 中有未删除的设置
        /// </summary>
        public static bool GetIsAuditing(object commID, int auditType, string connStr)
        {
            object n = Scalar(connStr, "SELECT COUNT(1) FROM Tb_HSPR_AuditingSet WHERE CommID = @CommID AND AuditType = @AuditType AND ISNULL(IsDelete,0) = 0",
                new SqlParameter("@CommID", StrToInt(Convert.ToString(commID))), new SqlParameter("@AuditType", auditType));
            // COUNT(1) always returns one row, so Convert.ToInt32 gets a number.
            return Convert.ToInt32(n) > 0;
        }

        /// <summary>
        /// 客户的房号串 RoomSigns 按其未删除的入住房屋重写
        /// </summary>
        public static void UpdateCust_RoomSign(int commID, long custID, string connStr)
        {
            // FOR XML PATH joins ",RoomSign" for each live room, STUFF removes the leading comma,
            // and ISNULL turns no rooms into "". For example, rooms A1 and B2 give "A1,B2".
            Exec(connStr, "UPDATE Tb_HSPR_Customer SET RoomSigns = ISNULL(STUFF((SELECT ',' + r.RoomSign FROM Tb_HSPR_CustomerLive l INNER JOIN Tb_HSPR_Room r ON r.RoomID = l.RoomID"
                + " WHERE l.CustID = @CustID AND ISNULL(l.IsDelLive,0) = 0 FOR XML PATH('')), 1, 1, ''), '') WHERE CommID = @CommID AND CustID = @CustID",
                new SqlParameter("@CommID", commID), new SqlParameter("@CustID", custID));
        }

        /// <summary>
        /// 开始一项统计 (Tb_HSPR_Statist), 结束时 Statist_Del
        /// </summary>
        public static void Statist_Insert(string statID, int corpID, int commID, string userCode, string statName)
        {
            // StatDate comes from the database server's GETDATE, not the web server's clock.
            Exec(LoginConn, "INSERT INTO Tb_HSPR_Statist(StatID, CorpID, CommID, UserCode, StatName, StatDate) VALUES(@StatID, @CorpID, @CommID, @UserCode, @StatName, GETDATE())",
                new SqlParameter("@StatID", statID ?? ""), new SqlParameter("@CorpID", corpID), new SqlParameter("@CommID", commID),
                new SqlParameter("@UserCode", userCode ?? ""), new SqlParameter("@StatName", statName ?? ""));
        }

        public static void Statist_Del(string statID)
        {
            // Deletes every row with that StatID.
            Exec(LoginConn, "DELETE FROM Tb_HSPR_Statist WHERE StatID = @StatID", new SqlParameter("@StatID", statID ?? ""));
        }

        /// <summary>
        /// 统计用的费用项目: 先删该操作人的, 再每个费用一行 (Tb_HSPR_CostItemOpt), 标准列表记在每行
        /// </summary>
        public static void InsCostID(string costIDs, string optUserCode, string optCode, string connStr)
        {
            // Passes an empty stanIDs, so the StanIDs column is still written, as an empty string.
            InsCostID(costIDs, "", optUserCode, optCode, connStr);
        }

        public static void InsCostID(string costIDs, string stanIDs, string optUserCode, string optCode, string connStr)
        {
            InsIDs("Tb_HSPR_CostItemOpt", "CostID", costIDs, optUserCode, optCode, connStr, stanIDs ?? "");
        }

        /// <summary>
        /// 统计用的房屋 (Tb_HSPR_RoomOpt)
        /// </summary>
        public static void InsRoomID(string roomIDs, string optUserCode, string optCode, string connStr)
        {
            // A null stanIDs leaves the StanIDs column out of the insert.
            InsIDs("Tb_HSPR_RoomOpt", "RoomID", roomIDs, optUserCode, optCode, connStr, null);
        }

        /// <summary>
        /// 统计用的车位 (Tb_HSPR_ParkOpt)
        /// </summary>
        public static void InsParkID(string parkIDs, string optUserCode, string optCode, string connStr)
        {
            InsIDs("Tb_HSPR_ParkOpt", "ParkID", parkIDs, optUserCode, optCode, connStr, null);
        }

        /// <summary>
        /// 删去 optUserCode 的旧行, 再插入列表中不为 0 的每个 ID (每条语句至多 1000 行)
        /// </summary>
        private static void InsIDs(string table, string column, string ids, string optUserCode, string optCode, string connStr, string stanIDs)
        {
            // Ids are parsed to long, and zeros and duplicates are dropped, so "5,x,5,,7" gives 5
            // and 7 in order of first appearance.
            List<long> list = (ids ?? "").Split(',').Select(StrToLong).Where(x => x != 0).Distinct().ToList();
            string cols = "OptUserCode, OptCode, " + column + (stanIDs == null ? "" : ", StanIDs");
            // {0} is filled per row with @i0, @i1 and so on, so the ids reach SQL only as
            // parameters.
            string fixedValues = "@OptUserCode, @OptCode, " + (stanIDs == null ? "{0}" : "{0}, @StanIDs");
            using (SqlConnection conn = new SqlConnection(connStr))
            {
                conn.Open();
                using (SqlTransaction tran = conn.BeginTransaction())
                {
                    // The delete runs even when the list is empty, so empty ids clear the user's
                    // rows. It matches on OptUserCode only, not OptCode.
                    Run(conn, tran, "DELETE FROM " + table + " WHERE OptUserCode = @OptUserCode", optUserCode, optCode, stanIDs, new long[0]);
                    // Batches of 1000 stay within SQL Server's limit of 1000 rows per VALUES
                    // clause and its 2100-parameter limit. 2500 ids make three inserts of 1000,
                    // 1000 and 500.
                    for (int i = 0; i < list.Count; i += 1000)
                    {
                        List<long> part = list.Skip(i).Take(1000).ToList();
                        // k restarts at 0 in each batch, so parameter names repeat across commands
                        // but never within one.
                        string rows = string.Join(", ", part.Select((x, k) => "(" + string.Format(fixedValues, "@i" + k) + ")"));
                        Run(conn, tran, "INSERT INTO " + table + "(" + cols + ") VALUES " + rows, optUserCode, optCode, stanIDs, part);
                    }
                    // Commit happens after all batches. An exception before this point leaves the
                    // transaction uncommitted, disposing it rolls back, and the old rows stay.
                    tran.Commit();
                }
            }
        }

        private static void Run(SqlConnection conn, SqlTransaction tran, string sql, string optUserCode, string optCode, string stanIDs, IList<long> ids)
        {
            using (SqlCommand cmd = new SqlCommand(sql, conn, tran))
            {
                // Every command gets @OptUserCode and @OptCode, even the delete, whose SQL uses
                // only the first. SQL Server accepts parameters the text does not use.
                cmd.Parameters.AddWithValue("@OptUserCode", optUserCode ?? "");
                cmd.Parameters.AddWithValue("@OptCode", optCode ?? "");
                if (stanIDs != null)
                    cmd.Parameters.AddWithValue("@StanIDs", stanIDs);
                // Each id is added with AddWithValue, which infers bigint from long.
                for (int k = 0; k < ids.Count; k++)
                    cmd.Parameters.AddWithValue("@i" + k, ids[k]);
                cmd.ExecuteNonQuery();
            }
        }

        #endregion
    }
}
