/*
 * Manages trade type records. Operate parses IID from the first request row and handles "List",
 * "delete" and "add", each through a new TWBusinRule on Bp.ContionString_Burst_Charge_Main. List
 * narrows view_UFVoucher_TradeType_Filter to the organ and community, optionally matches part of
 * the name, and returns one page as EasyUI grid JSON. Delete and add report success or failure as
 * short strings, and an unrecognised OpType yields an empty string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Dapper;
using BusinessRule;
namespace Libraries
{
    public class UFTradeType : PubInfo
    {
        /// <summary>
        /// 交易类型数据操作
        /// </summary>
        BasePage Bp = new BasePage();
        public override string Operate(string OpType, DataTable Data)
        {
            string strMsg = "";
            EasyUiTree Tree = new EasyUiTree();
            DataSet ds = new DataSet();
            // Data.Rows[0] throws on an empty table, so callers must always send at least one row.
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

                    // UFVoucher_TradeType_Delete is called only for a parsed IID above zero;
                    // otherwise the failure text is returned and nothing is touched.
                    if (ll_Id > 0)
                    {
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_TradeType_Delete(ll_Id);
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
                        // If the request CommID parses to 0, for example because the column is
                        // missing, the parsed Bp.LoginCommID is used instead.
                        if (commID == 0)
                        {
                            commID = AppGlobal.StrToInt(Bp.LoginCommID);
                        }

                        string sTradeTypeCode = "";
                        if (Data.Columns.Contains("TradeTypeCode")) { sTradeTypeCode = drow["TradeTypeCode"].ToString(); }
                        string sTradeTypeName = "";
                        if (Data.Columns.Contains("TradeTypeName")) { sTradeTypeName = drow["TradeTypeName"].ToString(); }
                        string sTradeTypeID = "";
                        if (Data.Columns.Contains("TradeTypeID")) { sTradeTypeID = drow["TradeTypeID"].ToString(); }

                        // The insert takes the posted IID, Bp.LoginOrganCode, the resolved
                        // community, and the code, name and TradeTypeID, with absent columns as
                        // empty strings.
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_TradeType_Insert(ll_Id
                            , comOrgancorp
                            , commID
                            , sTradeTypeCode
                            , sTradeTypeName
                            , sTradeTypeID
                            );

                        strMsg = "true";
                    }
                    catch
                    {
                        // Whatever throws in this branch, the caller sees only "false".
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
            //类型名称
            string sTradeTypeName = "";
            if (Data.Columns.Contains("TradeTypeName")) { sTradeTypeName = drow["TradeTypeName"].ToString(); }



            string sWhere = " ";
            string comOrgancorp = Bp.LoginOrganCorp;
            // Listing is scoped by Bp.LoginCommID and Bp.LoginOrganCorp; a CommID in the request
            // has no effect here.
            int commid = AppGlobal.StrToInt(Bp.LoginCommID);
            if (commid > 0)
            {
                // Example: Bp.LoginCommID "12" appends " and isnull(CommID,0) = 12 and
                // isnull(OrganCode,'') = '<organ>' ". A non-positive value uses the exact CommID =
                // 0 form instead, which leaves out NULL CommID rows.
                sWhere += " and isnull(CommID,0) = " + commid.ToString() + " and isnull(OrganCode,'') = '" + comOrgancorp + "' ";
            }
            else
            {
                sWhere += " and CommID = 0 and isnull(OrganCode,'') = '" + comOrgancorp + "' ";
            }
            #region
            if (sTradeTypeName.ToString().Trim() != "")
            {
                // The name is the only list filter. It is trimmed, passed through ToWildcard, has
                // its single quotes doubled and is wrapped in '%...%' for a contains match.
                sWhere = sWhere + " And TradeTypeName like '%" + AppGlobal.ToWildcard(sTradeTypeName.ToString().Trim()).Replace("'", "''") + "%'";
            }
            #endregion

            // Rows are sorted and keyed on IID; page and rows must be in the row and convertible
            // to Int32.
            DataSet dts = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out allPage, out allCount, sWhere.ToString()
                , Convert.ToInt32(drow["page"])
                , Convert.ToInt32(drow["rows"].ToString())
                , "IID", 0, "view_UFVoucher_TradeType_Filter", "IID");
            string sJson = JSONHelper.ToEasyUiGrid(dts);
            return sJson;
        }
    }
}
