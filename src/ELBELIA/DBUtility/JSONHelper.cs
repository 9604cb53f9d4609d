/*
 * Forwards DataTable and DataSet serialization to Libraries.JSONHelper unchanged, so the output
 * format is decided there.
 */
using System.Data;

namespace ELBELIA.DBUtility
{
    /// <summary>JSON 输出（同 Libraries.JSONHelper）</summary>
    public static class JSONHelper
    {
        public static string FromDataTable(DataTable dt)
        {
            return Libraries.JSONHelper.FromDataTable(dt);
        }

        public static string ToEasyUiGrid(DataSet ds)
        {
            return Libraries.JSONHelper.ToEasyUiGrid(ds);
        }
    }
}
