/*
 * Serves paged lists of customer types. Operate reads the first row of the request table. For
 * OpType "List" it builds a SQL condition tail from CommID and an optional CustTypeName, then
 * returns one page of view_HSPR_CustType_Filter as EasyUI grid JSON. Any other OpType returns an
 * empty string.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Dapper;
using BusinessRule;

namespace Libraries
{
    public class CustType : PubInfo
    {
        /// <summary>
        /// 客户类型操作
        /// </summary>
        BasePage Bp = new BasePage();
        public override string Operate(string OpType, DataTable Data)
        {
            string strMsg = "";
            EasyUiTree Tree = new EasyUiTree();
            DataSet ds = new DataSet();
            // Data.Rows[0] throws when the table has no rows, so every call needs at least one row
            // even before OpType is checked.
            DataRow drow = Data.Rows[0];
            System.Text.StringBuilder strB = new StringBuilder();

            string id = "";
            if (Data.Columns.Contains("CustTypeID")) { id = drow["CustTypeID"].ToString(); }
            long ll_Id = AppGlobal.StrToLong(id);

            switch (OpType)
            {
                case "List"://列表数据

                    strMsg = List(Data);
                    break;

            }
            return strMsg;
        }


        private string List(DataTable Data)
        {
            int allPage;
            int allCount;
            DataRow drow = Data.Rows[0];
            string scommid = "";
            if (Data.Columns.Contains("CommID")) { scommid = drow["CommID"].ToString(); }

            string stypename = "";
            if (Data.Columns.Contains("CustTypeName")) { stypename = drow["CustTypeName"].ToString(); }



            string sWhere = " ";
            string comOrgancorp = Bp.LoginOrganCorp;
            int commid = AppGlobal.StrToInt(scommid);
            // The CommID clause is appended on every list call. A request without a CommID column
            // passes an empty string to StrToInt, and the clause compares against whatever that
            // returns.
            sWhere += " and isnull(CommID,0) = " + commid.ToString() + " ";
            #region
            if (stypename.ToString().Trim() != "")
            {
                // The typed name is trimmed and run through ToWildcard, then each single quote is
                // doubled so it stays inside the '%...%' literal, which gives a contains match.
                sWhere = sWhere + " And CustTypeName like '%" + AppGlobal.ToWildcard(stypename.ToString().Trim()).Replace("'", "''") + "%'";
            }
            #endregion

            // The row must carry page and rows columns convertible to Int32, or the indexer or
            // Convert.ToInt32 throws.
            DataSet dts = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out allPage, out allCount, sWhere.ToString()
                , Convert.ToInt32(drow["page"])
                , Convert.ToInt32(drow["rows"].ToString())
                , "CustTypeID", 0, "view_HSPR_CustType_Filter", "CustTypeID");
            string sJson = JSONHelper.ToEasyUiGrid(dts);
            return sJson;
        }

    }
}
