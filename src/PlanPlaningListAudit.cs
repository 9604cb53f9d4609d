/*
 * Workflow callback for a Tb_Plan_PlanJhbzspApplication record that covers several plans. Each
 * state method finds the application by ApplicationCode, then splits its PlanIDList. It sets
 * AuditingState first on every listed plan in Tb_Plan_PlanList and then on the application,
 * through DbHelperSQLP with PubConstant.PrivateConnectionString. The four methods differ only in
 * the state text. Nothing is written when no application matches or its PlanIDList is empty.
 * CheckPass returns an empty string, and the others return "true".
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BusinessRule;
using HM.Model.Plan;
using HM.BLL.Plan;
using HM.DBUtility;
using System.Text;
namespace Libraries
{
    public class PlanPlaningListAudit : OACallBack
    {
        //属性
        private BasePage Bp = new BasePage();
        private HM.Model.Plan.Tb_Plan_PlanList M_Plan = new Tb_Plan_PlanList();
        private HM.BLL.Plan.Bll_Tb_Plan_PlanList B_Plan = new Bll_Tb_Plan_PlanList();
        //方法
        /// <summary>
        /// 驳回
        /// </summary> 
        ///  <param name="Id">流程Id</param>
        /// <returns>true</returns>
        public override string CheckNoPass(string Id)
        {
            // Id is escaped with SqlEscape before it is placed in the quoted literal.
            string strSql1 = string.Format(" select * from Tb_Plan_PlanJhbzspApplication where ApplicationCode='{0}' ", SqlEscape(Id));
            DataTable dt1 = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strSql1).Tables[0];
            // Only the first matching application row is used.
            if (dt1.Rows.Count > 0)
            {
                StringBuilder Ids = new StringBuilder();
                // An empty PlanIDList skips both updates, including the one on the application
                // row.
                if (!string.IsNullOrEmpty(dt1.Rows[0]["PlanIDList"].ToString()))
                {
                    string[] CheckDefectList = dt1.Rows[0]["PlanIDList"].ToString().Split(',');
                    foreach (string item in CheckDefectList)
                    {
                        // Each id is quoted and escaped with a leading comma. "P1,P2" builds
                        // ",'P1','P2'".
                        Ids.Append(",'" + SqlEscape(item) + "'");
                    }
                    // Ids.Remove(0, 1) drops the first comma, so the IN list becomes 'P1','P2'.
                    // The plan rows are updated before the application row.
                    string strSql2 = string.Format(" update  Tb_Plan_PlanList  set \r\n                                                            AuditingState='{0}'\r\n                                                            where 1 = 1  and PlanId in ({1})", "审批不通过", Ids.Remove(0, 1));
                    // The returned row counts are not inspected, so a run that updates zero rows
                    // still returns "true".
                    int i = new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql2);
                    string strSql4 = string.Format(" update Tb_Plan_PlanJhbzspApplication set AuditingState='{0}' where ApplicationCode='{1}'", "审批不通过", SqlEscape(Id));
                    int i2 = new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql4);
                }
            }
            return "true";
        }

        public override string CheckPass(string Id)
        {
            // Returns an empty string and writes nothing.
            return "";
        }
        /// <summary>
        /// 审核完成
        /// </summary>
        /// <param name="Id">model ID</param>
        /// <returns>true</returns>
        public override string Complete(string Id)
        {
            string strSql1 = string.Format(" select * from Tb_Plan_PlanJhbzspApplication where ApplicationCode='{0}' ", SqlEscape(Id));
            DataTable dt1 = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strSql1).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                StringBuilder Ids = new StringBuilder();
                if (!string.IsNullOrEmpty(dt1.Rows[0]["PlanIDList"].ToString()))
                {
                    string[] CheckDefectList = dt1.Rows[0]["PlanIDList"].ToString().Split(',');
                    foreach (string item in CheckDefectList)
                    {
                        Ids.Append(",'" + SqlEscape(item) + "'");
                    }
                    // The plans and the application both get "已审核".
                    string strSql2 = string.Format(" update  Tb_Plan_PlanList  set \r\n                                                            AuditingState='{0}'\r\n                                                            where 1 = 1  and PlanId in ({1})", "已审核", Ids.Remove(0, 1));
                    int i = new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql2);
                    string strSql4 = string.Format(" update Tb_Plan_PlanJhbzspApplication set AuditingState='{0}' where ApplicationCode='{1}'", "已审核", SqlEscape(Id));
                    int i2 = new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql4);
                }
            }
            return "true";
        }
        /// <summary>
        /// 未通过
        /// </summary>
        /// <param name="Id">model ID</param>
        /// <returns>true</returns>
        public override string Reject(string Id)
        {
            string strSql1 = string.Format(" select * from Tb_Plan_PlanJhbzspApplication where ApplicationCode='{0}' ", SqlEscape(Id));
            DataTable dt1 = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strSql1).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                StringBuilder Ids = new StringBuilder();
                if (!string.IsNullOrEmpty(dt1.Rows[0]["PlanIDList"].ToString()))
                {
                    string[] CheckDefectList = dt1.Rows[0]["PlanIDList"].ToString().Split(',');
                    foreach (string item in CheckDefectList)
                    {
                        Ids.Append(",'" + SqlEscape(item) + "'");
                    }
                    // The state written here is "驳回".
                    string strSql2 = string.Format(" update  Tb_Plan_PlanList  set \r\n                                                            AuditingState='{0}'\r\n                                                            where 1 = 1  and PlanId in ({1})", "驳回", Ids.Remove(0, 1));
                    int i = new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql2);
                    string strSql4 = string.Format(" update Tb_Plan_PlanJhbzspApplication set AuditingState='{0}' where ApplicationCode='{1}'", "驳回", SqlEscape(Id));
                    int i2 = new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql4);
                }
            }
            return "true";
        }
        /// <summary>
        /// 审核中
        /// </summary>
        /// <param name="Id">model ID</param>
        /// <returns>true</returns>
        public override string Start(string Id)
        {
            string strSql1 = string.Format(" select * from Tb_Plan_PlanJhbzspApplication where ApplicationCode='{0}' ", SqlEscape(Id));
            DataTable dt1 = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strSql1).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                StringBuilder Ids = new StringBuilder();
                if (!string.IsNullOrEmpty(dt1.Rows[0]["PlanIDList"].ToString()))
                {
                    string[] CheckDefectList = dt1.Rows[0]["PlanIDList"].ToString().Split(',');
                    foreach (string item in CheckDefectList)
                    {
                        Ids.Append(",'" + SqlEscape(item) + "'");
                    }
                    // The plans and the application both get "审核中".
                    string strSql2 = string.Format(" update  Tb_Plan_PlanList  set \r\n                                                            AuditingState='{0}'\r\n                                                            where 1 = 1  and PlanId in ({1})", "审核中", Ids.Remove(0, 1));
                    int i = new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql2);
                    string strSql4 = string.Format(" update Tb_Plan_PlanJhbzspApplication set AuditingState='{0}' where ApplicationCode='{1}'", "审核中", SqlEscape(Id));
                    int i2 = new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql4);
                }
            }
            return "true";
        }

        /// <summary>
        /// Doubles single quotes so a value stays inside a quoted SQL literal: "A'B" becomes
        /// "A''B". Null is returned as null, which string.Format inserts as empty text.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? null : value.Replace("'", "''");
        }
    }
}
