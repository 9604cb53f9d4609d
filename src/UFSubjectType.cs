using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using BusinessRule;
using System.Web;
using Model;

namespace Libraries
{
    public class UFSubjectType : PubInfo
    {
        BasePage Bp = new BasePage();

        public override string Operate(string OpType, DataTable Data)
        {
            string strJsonData = "";
            DataSet ds = new DataSet();
            // Throws on an empty table, since only the first row is read.
            DataRow Row = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();
            string ID = "";
            // With no SubjectTypeID column, ID stays empty, so delete is rejected and add receives
            // what StrToLong makes of "".
            if (Data.Columns.Contains("SubjectTypeID")) { ID = Row["SubjectTypeID"].ToString(); }
            long NID = AppGlobal.StrToLong(ID);
            switch (OpType)
            {
                case "List":
                    strJsonData = List(Data);
                    break;
                case "delete":
                    // Delete runs only for a key above zero; otherwise the "false|" message is
                    // returned.
                    if (NID > 0)
                    {
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_SubjectType_Delete(NID);
                        strJsonData = "true|删除成功"; 
                        break;
                    }
                    else { strJsonData = "false|没有要删除的数据!"; break; }
                case "add":
                    try
                    {
                        string SubjectTypeCode = "";
                        if (Data.Columns.Contains("SubjectTypeCode")) { SubjectTypeCode = Row["SubjectTypeCode"].ToString(); }
                        string SubjectTypeName = "";
                        if (Data.Columns.Contains("SubjectTypeName")) { SubjectTypeName = Row["SubjectTypeName"].ToString(); }
                        string SubjectTypePID = "";
                        if (Data.Columns.Contains("SubjectTypePID")) { SubjectTypePID = Row["SubjectTypePID"].ToString(); }
                        // Stores only the code, name and parent ID, with no login context.
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_SubjectType_Insert(NID, SubjectTypeCode, SubjectTypeName, SubjectTypePID);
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
            string SubjectTypeName = "";
            if (Data.Columns.Contains("SubjectTypeName")) { SubjectTypeName = Row["SubjectTypeName"].ToString(); }
            string StrWhere = " ";
            // An empty or blank name leaves StrWhere as a single space, so no name condition is
            // added.
            if (SubjectTypeName.ToString().Trim() != "")
            {
                // Quotes are doubled after ToWildcard, for example s't becomes s''t.
                StrWhere += " And SubjectTypeName like '%" + AppGlobal.ToWildcard(SubjectTypeName.ToString().Trim()).Replace("'", "''") + "%'";
            }
            // The first row's "page" and "rows" values must convert to int, or this call throws.
            DataSet mydat = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out TotalCount, out TempIndex, StrWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "SubjectTypeID", 0, "view_UFVoucher_SubjectType_Filter", "SubjectTypeID");
            string strJsonData = JSONHelper.ToEasyUiGrid(mydat);
            return strJsonData;
        }
    }
}
