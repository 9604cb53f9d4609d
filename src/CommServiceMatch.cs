/*
 * Serves list, save and delete requests for community service-matching records, dispatching on
 * OpType to private handlers that each read Rows[0] of the incoming table. List requires CommID,
 * adds optional filters and pages view_HSPR_CommunityServiceMatching_Filter, sorted and keyed on
 * ScID, into grid JSON. Save routes by the row's OpType column to Edit or Insert, which map the
 * row to TbHSPRCommunityServiceMatching and call TWBusinRule. Del removes a record by ScID.
 * Replies are "true", "false", a "false:" message, or an empty string for an unrecognised
 * operation.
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
    /// 小区配套管理
    /// </summary>
    public class CommServiceMatch : PubInfo
    {
        /// <summary>
        /// 登记入口
        /// </summary>
        /// <param name="OpType">操作类型,List：数据列表/Dele：删除/Save:保存</param>
        /// <param name="Data">操作数据</param>
        /// <returns>result</returns>
        public override string Operate(string OpType, DataTable Data)
        {
            string result = string.Empty;
            // There is no "IsAudit" case here, so that key returns an empty string.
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
            }
            return result;
        }


        /// <summary>
        /// 信息列表
        /// </summary>
        /// <param name="Data"></param>
        private string List(DataTable Data)
        {
            DataRow dr_Read = Data.Rows[0];
            string wheresql = string.Empty;

            // A DBNull CommID also prints as an empty string, so both cases return "false".
            if (dr_Read["CommID"].ToString().Equals(""))
            {
                return "false";
            }
            else
            {
                wheresql += " AND CommID=" + AppGlobal.StrToLong(dr_Read["CommID"].ToString());
                // Empty and "-1" both mean all types and add no condition. ScType and ScTyCode are
                // appended unquoted after AppGlobal.StrToLong, so they are compared as numbers.
                if (dr_Read["ScType"] != null && dr_Read["ScType"].ToString() != "" && dr_Read["ScType"].ToString() != "-1")
                {
                    wheresql += " AND ScType=" + AppGlobal.StrToLong(dr_Read["ScType"].ToString());
                }
                if (dr_Read["ScTyCode"] != null && dr_Read["ScTyCode"].ToString() != "" && dr_Read["ScTyCode"].ToString() != "-1")
                {
                    wheresql += " AND ScTyCode=" + AppGlobal.StrToLong(dr_Read["ScTyCode"].ToString());
                }
                // Name, contact and phone filters are substring matches joined with AND, so a row
                // must match every non-empty one.
                if (dr_Read["ScName"] != null && dr_Read["ScName"].ToString() != "")
                {
                    wheresql += " AND ScName like '%" + AppGlobal.ChkStr(dr_Read["ScName"].ToString()) + "%'";
                }
                if (dr_Read["ScLinkMan"] != null && dr_Read["ScLinkMan"].ToString() != "")
                {
                    wheresql += " AND ScLinkMan like '%" + AppGlobal.ChkStr(dr_Read["ScLinkMan"].ToString()) + "%'";
                }
                if (dr_Read["ScLinkPhone"] != null && dr_Read["ScLinkPhone"].ToString() != "")
                {
                    wheresql += " AND ScLinkPhone like '%" + AppGlobal.ChkStr(dr_Read["ScLinkPhone"].ToString()) + "%'";
                }
                int count, recordCount;
                // page and rows must parse as integers, or Convert.ToInt32 throws before the query
                // runs.
                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out count, out recordCount, wheresql.ToString(), Convert.ToInt32(dr_Read["page"]), Convert.ToInt32(dr_Read["rows"].ToString()), "ScID", 1, "view_HSPR_CommunityServiceMatching_Filter", "ScID");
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
            // A value other than "edit" or "insert" returns an empty string, and a missing OpType
            // column throws.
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
            TbHSPRCommunityServiceMatching model = new TbHSPRCommunityServiceMatching();

            // Row-to-model mapping happens before the try, so mapping errors are not turned into
            // the failure message.
            model = BaseModel<TbHSPRCommunityServiceMatching>.ToModel(dr_Read);
            try
            {
                ////调用规则层方法并传参数
                TWBusinRule twRule = new TWBusinRule(Bp.LoginSQLConnStr);
                // Rule-layer exceptions are swallowed and reported as the message below.
                twRule.HSPR_CommunityServiceMatching_Update(ref model);
                return "true";
            }
            catch (Exception)
            {
                return "false:保存配套信息失败";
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
            TbHSPRCommunityServiceMatching model = new TbHSPRCommunityServiceMatching();

            model = BaseModel<TbHSPRCommunityServiceMatching>.ToModel(dr_Read);
            try
            {
                TWBusinRule twRule = new TWBusinRule(Bp.LoginSQLConnStr);
                // Same flow as Edit, but through the insert rule and with its own failure text.
                twRule.HSPR_CommunityServiceMatching_Insert(ref model);
                return "true";
            }
            catch (Exception)
            {
                return "false:新增配套失败";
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
            // Convert.ToInt64 on the raw ScID value throws for DBNull or non-numeric text. There
            // is no try/catch here, so that error and any rule failure reach the caller as
            // exceptions.
            twRule.HSPR_CommunityServiceMatching_Delete(Convert.ToInt64(dr_Read["ScID"]));
            return "true";
        }
    }
}
