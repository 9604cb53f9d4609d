/*
 * Serialises only the first row of a DataTable as a JSON object, giving {} for a null or empty
 * table.
 */
using System.Data;

namespace Common
{
    public static class UtilsExtend
    {
        /// <summary>
        /// 表的第一行: {"列":值,...}; 没有行时为 {}
        /// </summary>
        public static string ToJsonModel(DataTable dt)
        {
            return dt != null && dt.Rows.Count > 0 ? Libraries.JSONHelper.FromDataRow(dt.Rows[0]) : "{}";
        }
    }
}
