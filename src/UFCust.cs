using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BusinessRule;
using System.Web;
using Model;

namespace Libraries
{
    public class UFCust : PubInfo
    {
        BasePage Bp = new BasePage();

        /// <summary>
        /// The result is "true|" or "false|" with a message for delete, "true" or "false" for add,
        /// grid JSON for List, or an empty string for an unknown OpType.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string strJsonData = "";
            EasyUiTree TempTree = new EasyUiTree();
            DataSet ds = new DataSet();
            // Throws on an empty table; only the first row is ever read.
            DataRow Row = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();
            string ID = "";
            if (Data.Columns.Contains("IID")) { ID = Row["IID"].ToString(); }
            long NID = AppGlobal.StrToLong(ID);
            switch (OpType)
            {
                case "List":
                    strJsonData = List(Data);
                    break;
                case "delete":
                    // Delete runs only when IID parses above zero.
                    if (NID > 0)
                    {
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_Cust_Delete(NID);
                        strJsonData = "true|删除成功";
                        break;
                    }
                    else { strJsonData = "false|没有要删除的数据!"; break; }
                case "add":
                    try
                    {
                        string TempOrganCode = Bp.LoginOrganCode;
                        string CommID = "";
                        if (Data.Columns.Contains("CommID")) { CommID = Row["CommID"].ToString(); }
                        int TempCommID = AppGlobal.StrToInt(CommID);
                        // A CommID that parses to 0 is replaced by the logged-in user's CommID.
                        if (TempCommID == 0) { TempCommID = AppGlobal.StrToInt(Bp.LoginCommID); }
                        string CustID = "";
                        if (Data.Columns.Contains("CustID")) { CustID = Row["CustID"].ToString(); }
                        string CustTypeID = "";
                        if (Data.Columns.Contains("CustTypeID")) { CustTypeID = Row["CustTypeID"].ToString(); }
                        string AreaCode = "";
                        if (Data.Columns.Contains("AreaCode")) { AreaCode = Row["AreaCode"].ToString(); }
                        string AreaName = "";
                        if (Data.Columns.Contains("AreaName")) { AreaName = Row["AreaName"].ToString(); }
                        string CustCode = "";
                        if (Data.Columns.Contains("CustCode")) { CustCode = Row["CustCode"].ToString(); }
                        string CustName = "";
                        if (Data.Columns.Contains("CustName")) { CustName = Row["CustName"].ToString(); }
                        string CustShortName = "";
                        if (Data.Columns.Contains("CustShortName")) { CustShortName = Row["CustShortName"].ToString(); }
                        string UFCorpID = "";
                        if (Data.Columns.Contains("UFCorpID")) { UFCorpID = Row["UFCorpID"].ToString(); }
                        // Arguments are positional and their order differs from the order the
                        // fields are read, with CommID after CustShortName and CustID last. A new
                        // field must follow the insert's signature, not the read order. Missing
                        // columns arrive as empty strings.
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_Cust_Insert(NID, TempOrganCode, AreaCode, AreaName, CustCode, CustName, CustShortName, TempCommID, UFCorpID, CustTypeID, CustID);
                        strJsonData = "true";
                    }
                    catch { strJsonData = "false"; }
                    break;
            }
            return strJsonData;
        }

        private string List(DataTable Data)
        {
            int TotalCount = 0;
            int TempIndex = 0;
            // The row must supply numeric "page" and "rows" values, or Convert.ToInt32 throws.
            DataRow Row = Data.Rows[0];
            string CustName = "";
            if (Data.Columns.Contains("CustName")) { CustName = Row["CustName"].ToString(); }
            string StrWhere = " ";
            string TempOrganCode = Bp.LoginOrganCorp;
            int TempCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            // A CommID above zero matches isnull(CommID,0) against it; otherwise CommID = 0 is
            // compared directly, so NULL CommIDs are not listed. In both cases OrganCode is
            // compared with LoginOrganCorp, not the LoginOrganCode used by add.
            if (TempCommID > 0)
            {
                StrWhere += " and isnull(CommID,0) = " + TempCommID.ToString() + " and isnull(OrganCode,'') = '" + TempOrganCode + "' ";
            }
            else
            {
                StrWhere += " and CommID = 0 and isnull(OrganCode,'') = '" + TempOrganCode + "' ";
            }
            if (CustName.ToString().Trim() != "")
            {
                // Trimmed, passed through ToWildcard, then quotes doubled, so x'y is sent as x''y.
                StrWhere += " And CustName like '%" + AppGlobal.ToWildcard(CustName.ToString().Trim()).Replace("'", "''") + "%'";
            }
            DataSet mydat = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out TotalCount, out TempIndex, StrWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "IID", 0, "view_UFVoucher_Cust_Filter", "IID");
            string strJsonData = JSONHelper.ToEasyUiGrid(mydat);
            return strJsonData;
        }
    }
}
