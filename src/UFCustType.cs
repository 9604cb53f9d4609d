using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BusinessRule;
using System.Web;
using Model;

namespace Libraries
{
    public class UFCustType : PubInfo
    {
        BasePage Bp = new BasePage();

        public override string Operate(string OpType, DataTable Data)
        {
            string strJsonData = "";
            EasyUiTree TempTree = new EasyUiTree();
            DataSet ds = new DataSet();
            // An empty table throws here, before OpType is checked.
            DataRow Row = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();
            string ID = "";
            // The key is CustTypeID, not IID; if that column is missing, delete is rejected and
            // add receives whatever StrToLong makes of an empty string.
            if (Data.Columns.Contains("CustTypeID")) { ID = Row["CustTypeID"].ToString(); }
            long NID = AppGlobal.StrToLong(ID);
            switch (OpType)
            {
                case "List":
                    strJsonData = List(Data);
                    break;
                case "delete":
                    if (NID > 0)
                    {
                        // This call is reached only when the key is above zero; any other value
                        // yields the "false|" message.
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_CustType_Delete(NID);
                        strJsonData = "true|删除成功";
                        break;
                    }
                    else { strJsonData = "false|没有要删除的数据!"; break; }
                case "add":
                    try
                    {
                        string CustTypeCode = "";
                        if (Data.Columns.Contains("CustTypeCode")) { CustTypeCode = Row["CustTypeCode"].ToString(); }
                        string CustTypeName = "";
                        if (Data.Columns.Contains("CustTypeName")) { CustTypeName = Row["CustTypeName"].ToString(); }
                        string CustTypePID = "";
                        if (Data.Columns.Contains("CustTypePID")) { CustTypePID = Row["CustTypePID"].ToString(); }
                        // Only the code, name and parent ID are stored; no login context is
                        // passed.
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_CustType_Insert(NID, CustTypeCode, CustTypeName, CustTypePID);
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
            DataRow Row = Data.Rows[0];
            string CustTypeName = "";
            if (Data.Columns.Contains("CustTypeName")) { CustTypeName = Row["CustTypeName"].ToString(); }
            string StrWhere = " ";
            // Without a name, StrWhere stays a single space, so the full view is paged.
            if (CustTypeName.ToString().Trim() != "")
            {
                // Quotes are doubled after ToWildcard, for example p'q becomes p''q.
                StrWhere += " And CustTypeName like '%" + AppGlobal.ToWildcard(CustTypeName.ToString().Trim()).Replace("'", "''") + "%'";
            }
            // The "page" and "rows" columns of the first row must convert to int.
            DataSet mydat = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out TotalCount, out TempIndex, StrWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CustTypeID", 0, "view_UFVoucher_CustType_Filter", "CustTypeID");
            string strJsonData = JSONHelper.ToEasyUiGrid(mydat);
            return strJsonData;
        }
    }
}
