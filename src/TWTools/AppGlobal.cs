using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;

namespace TWTools
{
    /// <summary>
    /// TWTools.AppGlobal.X 这样写的调用方用: StrToInt / StrToLong 即 Libraries.AppGlobal 的
    /// </summary>
    public static class AppGlobal
    {
        public static int StrToInt(string s)
        {
            return Libraries.AppGlobal.StrToInt(s);
        }

        public static long StrToLong(string s)
        {
            return Libraries.AppGlobal.StrToLong(s);
        }

        /// <summary>
        /// 是否要审核: Tb_HSPR_AuditingSet 中有该类 (auditType) 未删除的设置; where 为调用方给的条件 (" and CommID = ...")
        /// </summary>
        public static bool GetIsAuditing(string where, int auditType, string connStr)
        {
            DataTable dt = new DbHelperSQLP(connStr).Query(
                "SELECT COUNT(1) FROM Tb_HSPR_AuditingSet WHERE AuditType = @AuditType AND ISNULL(IsDelete,0) = 0 " + where,
                new SqlParameter("@AuditType", auditType)).Tables[0];
            return dt.Rows.Count > 0 && Libraries.AppGlobal.StrToInt(dt.Rows[0][0].ToString()) > 0;
        }
    }
}

namespace TWTools.TypeRule
{
    /// <summary>
    /// 即 TypeRule.TWSysNodeCode
    /// </summary>
    public class TWSysNodeCode : global::TypeRule.TWSysNodeCode { }
}
