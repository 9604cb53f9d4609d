// Stand-in for OLE DB's Excel provider (Jet 4.0 / ACE 12.0 through System.Data.OleDb), a Windows component that Mono
// lacks: Mono's System.Data.OleDb throws NotImplementedException, even from a connection's finalizer, which ends the
// process. Only the members the imports call, in a namespace of their own (the importing files name it in their using
// line). "SELECT [TOP n] * FROM [sheet$]" reads that sheet of the .xls or .xlsx at the connection string's Data Source
// with NPOI: the first row names the columns (every caller says HDR=YES), the other rows are the rows, each cell as
// text (a formula as its cached value, a date as yyyy-MM-dd [HH:mm:ss]); an empty cell is DBNull. Nothing here has a
// finalizer.
using System;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using NPOI.SS.UserModel;

namespace ExcelOleDb
{
    public class OleDbConnectionStringBuilder : DbConnectionStringBuilder
    {
        public string Provider
        {
            get { return Value("Provider"); }
            set { this["Provider"] = value; }
        }

        public string DataSource
        {
            get { return Value("Data Source"); }
            set { this["Data Source"] = value; }
        }

        string Value(string key)
        {
            object value;
            return TryGetValue(key, out value) ? value.ToString() : "";
        }
    }

    /// <summary>Holds the connection string; the workbook is read by the adapter's Fill.</summary>
    public class OleDbConnection : IDisposable
    {
        public OleDbConnection(string connectionString)
        {
            ConnectionString = connectionString;
        }

        public string ConnectionString { get; set; }

        public void Dispose()
        {
        }
    }

    public class OleDbDataAdapter
    {
        static readonly Regex Select = new Regex(@"^\s*SELECT\s+(?:TOP\s+(\d+)\s+)?\*\s+FROM\s+\[(.+)\]\s*$", RegexOptions.IgnoreCase);
        readonly string command;
        readonly OleDbConnection connection;

        public OleDbDataAdapter(string selectCommandText, OleDbConnection selectConnection)
        {
            command = selectCommandText;
            connection = selectConnection;
        }

        /// <summary>Adds the sheet's columns and rows to the table; answers the number of rows added.</summary>
        public int Fill(DataTable dataTable)
        {
            Match select = Select.Match(command);
            if (!select.Success)
                throw new NotSupportedException("The Excel stand-in reads only SELECT [TOP n] * FROM [sheet$]: " + command);
            string path = new OleDbConnectionStringBuilder { ConnectionString = connection.ConnectionString }.DataSource;
            if (!File.Exists(path))
                throw new FileNotFoundException("Could not find file '" + path + "'.", path);
            int top = select.Groups[1].Success ? int.Parse(select.Groups[1].Value) : int.MaxValue;
            string sheetName = select.Groups[2].Value.TrimEnd('$');

            IWorkbook book;
            using (FileStream file = File.OpenRead(path))
                book = WorkbookFactory.Create(file);
            ISheet sheet = book.GetSheet(sheetName);
            if (sheet == null)
                throw new InvalidOperationException("The workbook '" + path + "' has no sheet '" + sheetName + "'.");
            IRow header = sheet.GetRow(sheet.FirstRowNum);
            if (header == null)
                return 0;
            for (int c = 0; c < header.LastCellNum; c++)
            {
                string name = Text(header.GetCell(c));
                dataTable.Columns.Add(name ?? "F" + (c + 1), typeof(string));
            }
            int added = 0;
            for (int r = sheet.FirstRowNum + 1; r <= sheet.LastRowNum && added < top; r++)
            {
                IRow row = sheet.GetRow(r);
                if (row == null)
                    continue;
                DataRow dr = dataTable.NewRow();
                for (int c = 0; c < header.LastCellNum; c++)
                {
                    string text = Text(row.GetCell(c));
                    if (text != null)
                        dr[c] = text;
                }
                dataTable.Rows.Add(dr);
                added++;
            }
            return added;
        }

        /// <summary>A cell's value as text, null when empty.</summary>
        static string Text(ICell cell)
        {
            if (cell == null)
                return null;
            CellType type = cell.CellType == CellType.Formula ? cell.CachedFormulaResultType : cell.CellType;
            switch (type)
            {
                case CellType.String:
                    return cell.StringCellValue == "" ? null : cell.StringCellValue;
                case CellType.Numeric:
                    if (DateUtil.IsCellDateFormatted(cell))
                    {
                        DateTime date = cell.DateCellValue.Value;
                        return date.ToString(date.TimeOfDay == TimeSpan.Zero ? "yyyy-MM-dd" : "yyyy-MM-dd HH:mm:ss");
                    }
                    return cell.NumericCellValue.ToString(CultureInfo.InvariantCulture);
                case CellType.Boolean:
                    return cell.BooleanCellValue ? "TRUE" : "FALSE";
                default:
                    return null;
            }
        }
    }
}
