/*
 * Manages goods category records. Operate reads IID from the first request row, then dispatches
 * "List", "delete" or "add"; each builds a TWBusinRule on Bp.ContionString_Burst_Charge_Main for
 * its database call. Listing pages view_UFVoucher_GoodsType_Filter under an organ and community
 * scope with an optional name match and returns EasyUI grid JSON. Delete and add return
 * "true"/"false" strings, and any other OpType returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Dapper;
using BusinessRule;
namespace Libraries
{
    public class UFGoodsType : PubInfo
    {
        /// <summary>
        /// 商品分类数据操作
        /// </summary>
        BasePage Bp = new BasePage();
        public override string Operate(string OpType, DataTable Data)
        {
            string strMsg = "";
            EasyUiTree Tree = new EasyUiTree();
            DataSet ds = new DataSet();
            // With no rows in the request table, Data.Rows[0] throws before OpType is examined.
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

                    // A parsed IID must be positive for UFVoucher_GoodsType_Delete to run;
                    // otherwise the reply says there is nothing to delete.
                    if (ll_Id > 0)
                    {
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_GoodsType_Delete(ll_Id);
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
                        // A zero CommID from the request, including a missing column, is replaced
                        // by the parsed Bp.LoginCommID.
                        if (commID == 0)
                        {
                            commID = AppGlobal.StrToInt(Bp.LoginCommID);
                        }

                        string sGoodsTypeCode = "";
                        if (Data.Columns.Contains("GoodsTypeCode")) { sGoodsTypeCode = drow["GoodsTypeCode"].ToString(); }
                        string sGoodsTypeName = "";
                        if (Data.Columns.Contains("GoodsTypeName")) { sGoodsTypeName = drow["GoodsTypeName"].ToString(); }
                        string sGoodsTypeID = "";
                        if (Data.Columns.Contains("GoodsTypeID")) { sGoodsTypeID = drow["GoodsTypeID"].ToString(); }

                        // The insert gets the posted IID, the organ code from Bp.LoginOrganCode,
                        // the resolved community, and the code, name and GoodsTypeID, with missing
                        // columns as empty strings.
                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).UFVoucher_GoodsType_Insert(ll_Id
                            , comOrgancorp
                            , commID
                            , sGoodsTypeCode
                            , sGoodsTypeName
                            , sGoodsTypeID
                            );

                        strMsg = "true";
                    }
                    catch
                    {
                        // Any failure in reading or inserting collapses into a bare "false" with
                        // no detail.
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
            //分类名称
            string sGoodsTypeName = "";
            if (Data.Columns.Contains("GoodsTypeName")) { sGoodsTypeName = drow["GoodsTypeName"].ToString(); }



            string sWhere = " ";
            string comOrgancorp = Bp.LoginOrganCorp;
            // Listing scopes by Bp.LoginCommID and Bp.LoginOrganCorp and ignores any CommID in the
            // request.
            int commid = AppGlobal.StrToInt(Bp.LoginCommID);
            if (commid > 0)
            {
                // Example: Bp.LoginCommID "12" gives " and isnull(CommID,0) = 12 and
                // isnull(OrganCode,'') = '<organ>' ". Otherwise CommID must equal 0 exactly, so
                // NULL CommID rows are excluded.
                sWhere += " and isnull(CommID,0) = " + commid.ToString() + " and isnull(OrganCode,'') = '" + comOrgancorp + "' ";
            }
            else
            {
                sWhere += " and CommID = 0 and isnull(OrganCode,'') = '" + comOrgancorp + "' ";
            }
            #region
            if (sGoodsTypeName.ToString().Trim() != "")
            {
                // GoodsTypeName is the only list filter. It is trimmed, passed through ToWildcard,
                // has its single quotes doubled and is matched anywhere in the name.
                sWhere = sWhere + " And GoodsTypeName like '%" + AppGlobal.ToWildcard(sGoodsTypeName.ToString().Trim()).Replace("'", "''") + "%'";
            }
            #endregion

            // IID is used for sorting and as the key; page and rows must be present and
            // convertible to Int32.
            DataSet dts = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out allPage, out allCount, sWhere.ToString()
                , Convert.ToInt32(drow["page"])
                , Convert.ToInt32(drow["rows"].ToString())
                , "IID", 0, "view_UFVoucher_GoodsType_Filter", "IID");
            string sJson = JSONHelper.ToEasyUiGrid(dts);
            return sJson;
        }
    }
}
