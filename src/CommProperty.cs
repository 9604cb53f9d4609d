/*
 * Handles list, save, delete and audit-shield requests for community info records. Operate routes
 * on OpType to a private handler, and every handler reads only the first row of the DataTable.
 * List builds a WHERE fragment from that row and pages view_Tb_HSPR_CommunityInfo_filter through
 * BaseGetData.GetList, returning grid JSON. Save picks Edit or Insert from the row's own OpType
 * column. Edit, Insert, Del and IsAudit each create a TWBusinRule on Bp.LoginSQLConnStr and reply
 * with "true", "false" or "false:" plus a message.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Runtime.Serialization.Json;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using DBComTables.HSPR;
using BusinessRule;
using DBComTables.BasicInfo;

namespace Libraries
{
    /// <summary>
    /// 小区配套基本信息管理
    /// </summary>
    public class CommProperty : PubInfo
    {
        /// <summary>
        /// 登记入口
        /// </summary>
        /// <param name="OpType">操作类型,List：数据列表/Dele：删除/Save:保存</param>
        /// <param name="Data">操作数据</param>
        /// <returns>result</returns>
        public override string Operate(string OpType, DataTable Data)
        {
            // Stays empty when OpType matches no case, so an unknown operation returns an empty
            // string rather than an error.
            string result = string.Empty;
            // Keys are compared exactly and case-sensitively, and the delete key is "Del".
            switch (OpType)
            {
                case "List":
                    result = List(Data);
                    break;
                case "Save":
                    result = Save(Data);
                    break;
                case "Del":
                    result = Del(Data);
                    break;
                case "IsAudit":
                    result = IsAudit(Data);
                    break;
            }
            return result;
        }

        /// <summary>
        /// 信息搜索
        /// </summary>
        /// <param name="Data"></param>
        private string List(DataTable Data)
        {
            // Only Rows[0] is read, so an empty table throws before any filtering.
            DataRow dr_Read = Data.Rows[0];
            string wheresql = string.Empty;

            // A DBNull CommID also lands here, because DBNull.Value.ToString() returns an empty
            // string, and the caller gets "false" instead of grid data.
            if (dr_Read["CommID"].ToString().Equals(""))
            {
                return "false";
            }
            else
            {
                // Each fragment begins with " AND ", so fragments can be appended one after
                // another, and the CommID condition always comes first.
                wheresql += " AND CommID=" + AppGlobal.StrToLong(dr_Read["CommID"].ToString());

                // An empty or "-1" InfoType means no single type was chosen, so the else branch
                // limits rows to the fixed set of types instead.
                if (dr_Read["InfoType"] != null && dr_Read["InfoType"].ToString() != "" && dr_Read["InfoType"].ToString() != "-1")
                {
                    wheresql += " AND InfoType='" + AppGlobal.ChkStr(dr_Read["InfoType"].ToString()) + "'";
                }
                else
                {
                    wheresql += " and (InfoType = 'fwzn' or InfoType = 'tyfw' or InfoType = 'fwdh' or InfoType = 'fwdh')";
                }

                if (dr_Read["Heading"] != null && dr_Read["Heading"].ToString() != "")
                {
                    // Heading and InfoSource match as substrings; for example "park" becomes
                    // Heading like '%park%'.
                    wheresql += " AND Heading like '%" + AppGlobal.ChkStr(dr_Read["Heading"].ToString()) + "%'";
                }
                if (dr_Read["InfoSource"] != null && dr_Read["InfoSource"].ToString() != "")
                {
                    wheresql += " AND InfoSource like '%" + AppGlobal.ChkStr(dr_Read["InfoSource"].ToString()) + "%'";
                }
                string sqlstartdate = "";
                if (dr_Read["IssueDate"] != null && dr_Read["IssueDate"].ToString() != "")
                {
                    sqlstartdate = AppGlobal.ChkStr(dr_Read["IssueDate"].ToString());
                    sqlstartdate = string.Format("convert(datetime, '{0}')", sqlstartdate);
                    // A value d adds IssueDate >= convert(datetime, 'd'), keeping rows issued on
                    // or after that date.
                    wheresql += " AND IssueDate >= " + sqlstartdate;
                }
                // Rows with no ShowEndDate are always kept, and the others must end on or before
                // the given date.
                if (dr_Read["ShowEndDate"] != null && dr_Read["ShowEndDate"].ToString() != "")
                {
                    sqlstartdate = AppGlobal.ChkStr(dr_Read["ShowEndDate"].ToString());
                    sqlstartdate = string.Format("convert(datetime, '{0}')", sqlstartdate);
                    wheresql += " AND (ShowEndDate is null or ShowEndDate <= " + sqlstartdate + ")";
                }
                // "-1" skips the audit filter. There is no empty-string test, so an empty value
                // falls to the else branch like any value other than "0".
                if (dr_Read["IsAudit"] != null && dr_Read["IsAudit"].ToString() != "-1")
                {
                    sqlstartdate = AppGlobal.ChkStr(dr_Read["IsAudit"].ToString());
                    if (sqlstartdate == "0")
                    {
                        // "0" also matches NULL, so records never audited count as unaudited.
                        wheresql += " AND (IsAudit=0 or IsAudit is null)";
                    }
                    else
                    {
                        wheresql += " And IsAudit=1";
                    }
                }
                int count, recordCount;
                // page and rows must hold integers or Convert.ToInt32 throws; results are sorted
                // on IssueDate and keyed on InfoID.
                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out count, out recordCount, wheresql.ToString(), Convert.ToInt32(dr_Read["page"]), Convert.ToInt32(dr_Read["rows"].ToString()), "IssueDate", 1, "view_Tb_HSPR_CommunityInfo_filter", "InfoID");
                string sData = JSONHelper.ToEasyUiGrid(ds);
                return sData;
            }
        }

        /// <summary>
        /// 信息保存
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Save(DataTable Data)
        {
            DataRow dr_Read = Data.Rows[0];
            string bResult = string.Empty;
            // A missing OpType column throws from the DataRow indexer, and a value other than
            // "edit" or "insert" leaves bResult empty.
            if (dr_Read["OpType"] != null)
            {
                string OpType = dr_Read["OpType"].ToString();
                switch (OpType)
                {
                    case "edit":
                        bResult = Edit(Data);
                        break;
                    case "insert":
                        bResult = Insert(Data);
                        break;
                }
            }
            return bResult;
        }
        /// <summary>
        /// 编辑信息&保存
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Edit(DataTable Data)
        {
            DataRow dr_Read = Data.Rows[0];
            TbHSPRCommunityInfo model = new TbHSPRCommunityInfo();

            // Mapping runs outside the try, so a row that cannot be mapped throws to the caller
            // instead of returning the failure message.
            model = BaseModel<TbHSPRCommunityInfo>.ToModel(dr_Read);
            try
            {
                ////调用规则层方法并传参数
                TWBusinRule twRule = new TWBusinRule(Bp.LoginSQLConnStr);
                // Any exception from the rule layer is turned into the message string and not
                // rethrown.
                twRule.HSPR_CommunityInfo_Update(ref model);
                return "true";
            }
            catch (Exception)
            {
                return "false:保存信息失败";
            }
        }

        /// <summary>
        /// 新增信息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Insert(DataTable Data)
        {
            DataRow dr_Read = Data.Rows[0];
            TbHSPRCommunityInfo model = new TbHSPRCommunityInfo();

            model = BaseModel<TbHSPRCommunityInfo>.ToModel(dr_Read);
            try
            {
                TWBusinRule twRule = new TWBusinRule(Bp.LoginSQLConnStr);
                // Same mapped model as Edit; only the rule method and the failure message differ.
                twRule.HSPR_CommunityInfo_Insert(ref model);
                return "true";
            }
            catch (Exception)
            {
                return "false:新增信息失败";
            }
        }
        /// <summary>
        /// 删除信息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Del(DataTable Data)
        {
            DataRow dr_Read = Data.Rows[0];
            TWBusinRule twRule = new TWBusinRule(Bp.LoginSQLConnStr);
            // InfoID is passed as text. There is no try/catch here, so a failed delete reaches the
            // caller as an exception rather than "false".
            twRule.HSPR_CommunityInfo_Delete(dr_Read["InfoID"].ToString());
            return "true";
        }
        /// <summary>
        /// 小区动态屏蔽
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string IsAudit(DataTable Data)
        {
            DataRow dr_Read = Data.Rows[0];
            TWBusinRule twRule = new TWBusinRule(Bp.LoginSQLConnStr);
            // The raw IsAudit column value goes straight to the rule layer, and "true" is returned
            // whenever the call does not throw.
            twRule.HSPR_CommActivities_Shield(dr_Read["IsAudit"].ToString());
            return "true";
        }
    }
}
