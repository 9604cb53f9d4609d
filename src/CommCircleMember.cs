/*
 * Lists and deletes circle members, reading the first row of the request as the circle handler
 * does. Operate dispatches on "List" or "Del", and any other name returns an empty string. List
 * needs a CircleID, filters the scope view by it and optionally by customer name, and returns
 * paged grid JSON ordered and keyed by ScopeCode. Del removes one record by ScopeCode.
 */
using System;
using System.Collections.Generic;
using Libraries;
using System.Data;
using DBComTables.Common;
using System.Web;

namespace Libraries
{
    /// <summary>
    /// 圈子成员管理
    /// </summary>
    public class CommCircleMember : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string iResult = string.Empty;
            switch (OpType)
            {
                case "List":    //加载列表
                    iResult = List(Data);
                    break;
                case "Del":     //删除
                    iResult = Del(Data);
                    break;
            }
            return iResult;
        }

        /// <summary>
        /// 列表
        /// </summary>
        private string List(DataTable Data)
        {
            DataRow dataRow0 = Data.Rows[0];
            String sFilter = " AND IsDelete = 0";

            // With no CircleID, no query runs and "false" is returned.
            if (dataRow0["CircleID"].ToString() == "")
                return "false";

            // CircleID is text, so unlike the numeric CommID in the circle list it is quoted in
            // the clause.
            sFilter += " AND CircleID='" + AppGlobal.ChkStr(dataRow0["CircleID"].ToString()) + "' ";

            if (dataRow0["CustName"].ToString() != "")
                sFilter += " AND CustName like '%" + AppGlobal.ChkStr(dataRow0["CustName"].ToString()) + "%' ";

            int totalc, totalp;
            DataSet ds_Result = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalc, out totalp, sFilter.ToString(), Convert.ToInt32(dataRow0["page"]), Convert.ToInt32(dataRow0["rows"].ToString()), "ScopeCode", 1, "View_HSPR_CommSocialScope_Filter", "ScopeCode");
            String jsonOutput = JSONHelper.ToEasyUiGrid(ds_Result);
            return jsonOutput;
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        private string Del(DataTable Data)
        {
            DataRow dataRow0 = Data.Rows[0];
            BusinessRule.TWBusinRule h1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
            // The delete uses ScopeCode, the same key the list is keyed on, and has no exception
            // handling, so errors reach the caller.
            h1.HSPR_CommSocialScope_Delete(dataRow0["ScopeCode"].ToString());
            return "true";
        }
    }
}
