/*
 * Internal structs hold a cell's row, column, text and IsFoot flag, a command string with IsFoot,
 * and a column's sign, format and value.
 */
using System;
using System.Data.SqlClient;
using System.Web;

namespace Libraries
{
    internal struct stCell
    {
        public int row;//line
        public int col;
        public string val;
        public Boolean IsFoot;
    }
    internal struct stCommand
    {
        public string val;
        public Boolean IsFoot;
    }
    internal struct stNewCol
    {
        public string colsign;//列标记
        public string colformat;//列格式字符串0标题1正常
        public string colval;//列标题或

    }
}
