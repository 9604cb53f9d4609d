/*
 * Collects cell and command lines in two buffers. Print then writes them around the table's column
 * and row lines into one tab-separated UTF-8 file with a BOM. SetCell, SetCommand and SetRowHeight
 * must be called before Print for their lines to appear. Their afterData flag decides whether a
 * line goes ahead of the data or behind it. Print also sets PrintFileName and PrintEtFileName, so
 * both stay null until the first call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;

namespace BusinessRule
{
    /// <summary>
    /// 报表打印：把报表名（模板）、单元格、排版命令与数据表写成一个制表符分隔的 UTF-8 文本文件，
    /// 放在 ApplicationPath 目录下。文件各行：
    /// "Report 报表名"、"CommID 项目"、"User 用户代码 用户名"、"Printed 时间"，
    /// 然后 "Command 命令"（填数据前）、"Cell 行 列 值"、"Columns 列名..."、"Row 值..."，
    /// 最后 "Command 命令"（SetCommand/SetCell 第二参数为 true 的，填数据后）。
    /// </summary>
    public class AppPrint
    {
        /// <summary>
        /// Lines written after the header lines and before the data. SetRowHeight always adds here.
        /// Print never clears this buffer, so a second Print repeats every earlier line.
        /// </summary>
        private readonly List<string> before = new List<string>();
        /// <summary>
        /// Lines written after the last Row line. They are only added when afterData is true, and
        /// Print never clears them either.
        /// </summary>
        private readonly List<string> after = new List<string>();

        public string UserCode { get; set; }
        public string UserName { get; set; }
        /// <summary>文件名中的随机部分</summary>
        public string Rnd { get; set; }
        /// <summary>报表文件所在目录</summary>
        public string ApplicationPath { get; set; }
        /// <summary>日期只印年月日</summary>
        public bool IsFormatDate { get; set; }
        /// <summary>写出的报表文件名（不含目录）</summary>
        public string PrintEtFileName { get; private set; }
        /// <summary>报表的显示文件名（报表名 + 扩展名）</summary>
        public string PrintFileName { get; private set; }

        public void SetCell(int row, int col, object value, bool afterData = false)
        {
            (afterData ? after : before).Add(Line("Cell", row, col, value));
        }

        public void SetCommand(string command, bool afterData = false)
        {
            (afterData ? after : before).Add(Line("Command", (command ?? "").Trim()));
        }

        public void SetRowHeight(int row, int height)
        {
            // The row and height join with a comma into a single command argument. For example,
            // row 3 and height 20 give "Command\tSetRowHeight 3,20".
            before.Add(Line("Command", "SetRowHeight " + row + "," + height));
        }

        /// <summary>写出报表文件，返回其文件名（同 PrintEtFileName）</summary>
        public string Print(ref DataTable table, int commId, string reportName)
        {
            // Without a Rnd, the current time down to milliseconds keeps two prints by the same
            // user from reusing one file name unless they fall in the same millisecond.
            string rnd = string.IsNullOrEmpty(Rnd) ? DateTime.Now.ToString("yyyyMMddHHmmssfff") : Rnd;
            PrintFileName = reportName + ".txt";
            // Characters that are invalid in a file name become underscores in each part. For
            // example, report "A/B", user "u1" and rnd "42" give "A_B_u1_42.txt".
            PrintEtFileName = string.Join("_", Safe(reportName), Safe(UserCode ?? ""), Safe(rnd)) + ".txt";

            var lines = new List<string>
            {
                Line("Report", reportName),
                Line("CommID", commId),
                Line("User", UserCode, UserName),
                Line("Printed", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"))
            };
            lines.AddRange(before);
            // A null table writes no Columns or Row lines, but the before and after lines are
            // still written.
            if (table != null)
            {
                lines.Add(Line(new object[] { "Columns" }.Concat(table.Columns.Cast<DataColumn>().Select(c => c.ColumnName)).ToArray()));
                // Each value goes through Format, so dates follow IsFormatDate. Every other value
                // is printed by Line through ToString.
                foreach (DataRow r in table.Rows)
                    lines.Add(Line(new object[] { "Row" }.Concat(r.ItemArray.Select(Format)).ToArray()));
            }
            lines.AddRange(after);

            // Directory.CreateDirectory does nothing when the folder already exists, so the write
            // below never fails just because the folder is missing.
            string dir = string.IsNullOrEmpty(ApplicationPath) ? AppDomain.CurrentDomain.BaseDirectory : ApplicationPath;
            Directory.CreateDirectory(dir);
            // WriteAllLines replaces any existing file of the same name. The true argument makes
            // the encoding emit a UTF-8 byte-order mark.
            File.WriteAllLines(Path.Combine(dir, PrintEtFileName), lines, new UTF8Encoding(true));
            return PrintEtFileName;
        }

        private object Format(object v)
        {
            if (v is DateTime)
                return ((DateTime)v).ToString(IsFormatDate ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss");
            return v;
        }

        private static string Line(params object[] items)
        {
            // Null and DBNull become empty fields. Tabs and line breaks inside a value become
            // spaces, so no value can split a field or start a new line.
            return string.Join("\t", items.Select(i => i == null || i == DBNull.Value ? "" : i.ToString().Replace("\t", " ").Replace("\r", " ").Replace("\n", " ")));
        }

        private static string Safe(string s)
        {
            // Each character is checked against the platform's invalid file-name set. A null
            // string throws here, which is why the user code is replaced by "" before the call.
            return new string(s.Select(c => Path.GetInvalidFileNameChars().Contains(c) ? '_' : c).ToArray());
        }
    }
}
