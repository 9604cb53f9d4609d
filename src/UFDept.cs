using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BusinessRule;
using System.Web;
using Model;

namespace Libraries
{
    public class UFDept : PubInfo
    {
        BasePage Bp = new BasePage();

        /// <summary>
        /// Any OpType outside "List", "delete" and "add" returns an empty string, since the switch
        /// has no default.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string strJsonData = "";
            EasyUiTree TempTree = new EasyUiTree();
            DataSet ds = new DataSet();
            // Only the first row is used; an empty table throws.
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
                    // Delete needs an IID that parses above zero; otherwise the "false|" message
                    // is returned.
                    if (NID > 0)
                    {
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_Dept_Delete(NID);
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
                        // A CommID that parses to 0 falls back to the logged-in CommID.
                        if (TempCommID == 0) { TempCommID = AppGlobal.StrToInt(Bp.LoginCommID); }
                        string DepCode = "";
                        if (Data.Columns.Contains("DepCode")) { DepCode = Row["DepCode"].ToString(); }
                        string DepName = "";
                        if (Data.Columns.Contains("DepName")) { DepName = Row["DepName"].ToString(); }
                        // Only the code and name are stored with the organ code and CommID. The
                        // organ code is LoginOrganCode, while List compares against
                        // LoginOrganCorp.
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_Dept_Insert(NID, TempOrganCode, TempCommID, DepCode, DepName);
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
            // "page" and "rows" must be present and numeric in the first row, or Convert.ToInt32
            // throws.
            DataRow Row = Data.Rows[0];
            string DepName = "";
            if (Data.Columns.Contains("DepName")) { DepName = Row["DepName"].ToString(); }
            string StrWhere = " ";
            string TempOrganCode = Bp.LoginOrganCorp;
            int TempCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            // Example: LoginCommID "3" adds " and isnull(CommID,0) = 3 …"; 0 adds " and CommID = 0
            // …", which leaves out rows whose CommID is NULL.
            if (TempCommID > 0)
            {
                StrWhere += " and isnull(CommID,0) = " + TempCommID.ToString() + " and isnull(OrganCode,'') = '" + TempOrganCode + "' ";
            }
            else
            {
                StrWhere += " and CommID = 0 and isnull(OrganCode,'') = '" + TempOrganCode + "' ";
            }
            if (DepName.ToString().Trim() != "")
            {
                // Trimmed, passed through ToWildcard, with quotes doubled, so d'e becomes d''e.
                StrWhere += " And DepName like '%" + AppGlobal.ToWildcard(DepName.ToString().Trim()).Replace("'", "''") + "%'";
            }
            DataSet mydat = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out TotalCount, out TempIndex, StrWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "IID", 0, "view_UFVoucher_Dept_Filter", "IID");
            string strJsonData = JSONHelper.ToEasyUiGrid(mydat);
            return strJsonData;
        }
    }
}
