using System;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

namespace Libraries.Tests
{
    /// <summary>Writes a small workbook for an import to read, as a user would upload it.</summary>
    public static class Workbook
    {
        /// <summary>
        /// Writes sheet Sheet1 (first row the column names, a number as a numeric cell) to a new temp folder as
        /// fileName (.xls or .xlsx) and answers its path.
        /// </summary>
        public static string Write(string fileName, string[] columns, params object[][] rows)
        {
            IWorkbook book = fileName.EndsWith(".xls") ? (IWorkbook)new HSSFWorkbook() : new XSSFWorkbook();
            ISheet sheet = book.CreateSheet("Sheet1");
            IRow header = sheet.CreateRow(0);
            for (int c = 0; c < columns.Length; c++)
                header.CreateCell(c).SetCellValue(columns[c]);
            for (int r = 0; r < rows.Length; r++)
            {
                IRow row = sheet.CreateRow(r + 1);
                for (int c = 0; c < rows[r].Length; c++)
                {
                    if (rows[r][c] is string)
                        row.CreateCell(c).SetCellValue((string)rows[r][c]);
                    else
                        row.CreateCell(c).SetCellValue(Convert.ToDouble(rows[r][c]));
                }
            }
            string path = Path.Combine(Path.GetTempPath(), "libraries-tests-" + Guid.NewGuid().ToString("N"), fileName);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream file = File.Create(path))
                book.Write(file);
            return path;
        }
    }
}
