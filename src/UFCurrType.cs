/*
 * Manages currency type records. Operate reads IID from the first request row, then lists, deletes
 * or inserts by OpType, each through a new TWBusinRule on Bp.ContionString_Burst_Charge_Main. List
 * builds a condition tail scoped to the organ and community, adds an optional name match and pages
 * view_UFVoucher_CurrType_Filter into EasyUI grid JSON. Delete and add answer with "true"/"false"
 * strings, and an unknown OpType returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Dapper;
using BusinessRule;
namespace Libraries
{
    public class UFCurrType : PubInfo
    {
        /// <summary>
        /// 币种数据操作
        /// </summary>
        BasePage Bp = new BasePage();
        public override string Operate(string OpType, DataTable Data)
        {
            string strMsg = "";
            EasyUiTree Tree = new EasyUiTree();
            DataSet ds = new DataSet();
            // Data.Rows[0] requires at least one row; an empty table throws here for every OpType.
            DataRow drow = Data.Rows[0];
            System.Text.StringBuilder strB = new StringBuilder();

            string id = "";
            if (Data.Columns.Contains("IID")) { id = drow["IID"].ToString(); }
            long ll_Id = AppGlobal.StrToLong(id);

            switch (OpType)
            {
                case "List"://列表数据

                    strMsg = List(Data);
                    break;
                case "delete":

                    // Only a parsed IID greater than zero triggers UFVoucher_CurrType_Delete;
                    // anything else returns the failure text.
                    if (ll_Id > 0)
                    {
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_CurrType_Delete(ll_Id);
                        strMsg = "true|删除成功";
                    }
                    else
                    {
                        strMsg = "false|没有要删除的数据!";
                    }
                    break;
                case "add":

                    try
                    {
                        string comOrgancorp = Bp.LoginOrganCode;

                        string sCommId = "";
                        if (Data.Columns.Contains("CommID")) { sCommId = drow["CommID"].ToString(); }
                        int commID = AppGlobal.StrToInt(sCommId);
                        // When the request CommID parses to 0, which is also the case for a
                        // missing column, the community is taken from Bp.LoginCommID instead.
                        if (commID == 0)
                        {
                            commID = AppGlobal.StrToInt(Bp.LoginCommID);
                        }

                        string sCurrTypeCode = "";
                        if (Data.Columns.Contains("CurrTypeCode")) { sCurrTypeCode = drow["CurrTypeCode"].ToString(); }
                        string sCurrTypeName = "";
                        if (Data.Columns.Contains("CurrTypeName")) { sCurrTypeName = drow["CurrTypeName"].ToString(); }
                        string sCurrTypeID = "";
                        if (Data.Columns.Contains("CurrTypeID")) { sCurrTypeID = drow["CurrTypeID"].ToString(); }

                        // The insert receives the posted IID, the organ code, the community, and
                        // CurrTypeCode, CurrTypeName and CurrTypeID, each empty when its column is
                        // absent.
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_CurrType_Insert(ll_Id
                            , comOrgancorp
                            , commID
                            , sCurrTypeCode
                            , sCurrTypeName
                            , sCurrTypeID
                            );

                        strMsg = "true";
                    }
                    catch
                    {
                        // Every exception in the add branch ends here and is reported as a bare
                        // "false".
                        strMsg = "false";
                    }
                    break;
            }
            return strMsg;
        }


        private string List(DataTable Data)
        {
            int allPage;
            int allCount;
            DataRow drow = Data.Rows[0];
            //币种名称
            string sCurrTypeName = "";
            if (Data.Columns.Contains("CurrTypeName")) { sCurrTypeName = drow["CurrTypeName"].ToString(); }



            string sWhere = " ";
            string comOrgancorp = Bp.LoginOrganCorp;
            // The community used for listing comes from Bp.LoginCommID, not from the request, and
            // the organ comes from Bp.LoginOrganCorp.
            int commid = AppGlobal.StrToInt(Bp.LoginCommID);
            if (commid > 0)
            {
                // Example: Bp.LoginCommID "12" yields " and isnull(CommID,0) = 12 and
                // isnull(OrganCode,'') = '<organ>' ". A non-positive value switches to the exact
                // CommID = 0 form below, which skips NULL CommID rows.
                sWhere += " and isnull(CommID,0) = " + commid.ToString() + " and isnull(OrganCode,'') = '" + comOrgancorp + "' ";
            }
            else
            {
                sWhere += " and CommID = 0 and isnull(OrganCode,'') = '" + comOrgancorp + "' ";
            }
            #region
            if (sCurrTypeName.ToString().Trim() != "")
            {
                // Only the name is filterable here, even though add accepts CurrTypeCode. The
                // trimmed name goes through ToWildcard and has its single quotes doubled inside a
                // contains pattern.
                sWhere = sWhere + " And CurrTypeName like '%" + AppGlobal.ToWildcard(sCurrTypeName.ToString().Trim()).Replace("'", "''") + "%'";
            }
            #endregion

            // Rows are ordered by IID; page and rows must be present and numeric for
            // Convert.ToInt32.
            DataSet dts = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out allPage, out allCount, sWhere.ToString()
                , Convert.ToInt32(drow["page"])
                , Convert.ToInt32(drow["rows"].ToString())
                , "IID", 0, "view_UFVoucher_CurrType_Filter", "IID");
            string sJson = JSONHelper.ToEasyUiGrid(dts);
            return sJson;
        }
    }
}
