/*
 * Forwards condition building from a data row and a field table to the shared library helper
 * unchanged.
 */
using System.Data;

namespace ELBELIA.Common
{
    /// <summary>查询条件拼接（同 Libraries.Help）</summary>
    public static class Help
    {
        public static string GetSqlParamSplicing(DataRow dr, string[,] fields)
        {
            return Libraries.Help.GetSqlParamSplicing(dr, fields);
        }
    }
}
