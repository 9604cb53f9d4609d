/*
 * Serves read-only grid queries about corporate cost standards: undeleted rows of the standard
 * edit history, standards that are deleted or past their end date, and a log of standard changes
 * filtered by time, community, cost item and user. Operate dispatches List, StanHistoryList and
 * CommCostStardChange. Each of these builds a condition string, pages a view through
 * BaseGetData.GetList and returns EasyUI grid JSON.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ELBELIA.DBUtility;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using System.Web.SessionState;
using Libraries;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BusinessRule;
using System.Data.SqlClient;
using System.Data.Common;
using Dapper;
using DapperExtensions;
using ICSharpCode.SharpZipLib.Zip;
using System.Linq.Expressions;
using DBComTables.CommittedCharges;
using ELBELIA.WebServiceForWindows;
namespace Libraries
{
    public class CorpCostStandardHistory : PubInfo
    {

        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private BasePage Bp = new BasePage();
        public override string Operate(string OpType, DataTable Data)
        {
            string rereinfo = "";
            EasyUiTree euUiTree = new EasyUiTree();
            DataSet ds = new DataSet();
            // An empty table throws here before dispatch; an OpType other than the three listed
            // returns the empty string.
            DataRow dr = Data.Rows[0];
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            switch (OpType)
            {
                case "List":
                    rereinfo = List(Data);
                    break;
                case "StanHistoryList":
                    rereinfo = StanHistoryList(Data);
                    break;
                case "CommCostStardChange":
                    rereinfo = CommCostStardChange(Data);
                    break;
            }
            return rereinfo;
        }

        private string StanHistoryList(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // A standard counts as history when it is flagged deleted or its StanEndDate is before
            // today. An end date of yesterday gives datediff 1 and is included; an end date of
            // today gives 0 and is not.
            string sqlRight = " and ( isnull(IsDelete,0) = 1 or (datediff(day,StanEndDate,getdate()) >0)) ";
            // Each pair names a column of the request row and a type tag that
            // BaseFun.ConvertSearchSql uses when it adds that column's condition.
            string[,] searchFormInfo ={ 
            { "StanName", "string" }, { "SysCostSign", "string" } };
            sqlRight = sqlRight + BaseFun.ConvertSearchSql(dr, searchFormInfo);
            int bpc, totalCount;
            DataSet gdt = BaseGetData.GetList(Bp.LoginSQLConnStr, out bpc, out totalCount, sqlRight.ToString(), Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "CostCode,StanSign,CorpStanID", 0,
                "view_HSPR_CorpCostStandard_Filter", "HisID");
            string Rerinfo = JSONHelper.ToEasyUiGrid(gdt);
            return Rerinfo;
        }

        private string Del(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            TWBusinRule twb = new TWBusinRule(Bp.LoginSQLConnStr);
            twb.HSPR_FeesArrearsType_Base_Delete(dr["ArrearsTypeCode"].ToString());
            return "true";
        }
        private string List(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // Unlike StanHistoryList, this list keeps only undeleted rows and reads the edit
            // history view, keyed by HisID.
            string sqlRight = "  and isnull(IsDelete,0) = 0 ";
            string[,] searchFormInfo = { { "SysCostSign", "string" }, { "CostCode", "string" }, { "StanName", "string" } };

            sqlRight = sqlRight + BaseFun.ConvertSearchSql(dr, searchFormInfo);

            int bpc, totalCount;
            DataSet gdt = BaseGetData.GetList(Bp.LoginSQLConnStr, out bpc, out totalCount, sqlRight.ToString(), Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "HisID", 0,
                "view_HSPR_CorpCostStandardEditHis_Filter", "HisID");

            string Rerinfo = JSONHelper.ToEasyUiGrid(gdt);
            return Rerinfo;
        }
        private string CommCostStardChange(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string CorpCostID = "";
            string CommIDs = "";
            string UserName = "";
            string ChangeBeginDate = "";
            string ChangeEndDate = "";
            // Each filter column is optional. A missing column leaves its variable as the empty
            // string, and an empty CommIDs, CorpCostID or UserName adds no condition.
            if (Data.Columns.Contains("CorpCostID"))
            {
                CorpCostID = dr["CorpCostID"].ToString();
            }
            if (Data.Columns.Contains("CommIDs"))
            {
                CommIDs = dr["CommIDs"].ToString();
            }
            if (Data.Columns.Contains("UserName"))
            {
                UserName = dr["UserName"].ToString();
            }
            if (Data.Columns.Contains("ChangeBeginDate"))
            {
                ChangeBeginDate = dr["ChangeBeginDate"].ToString();
            }
            if (Data.Columns.Contains("ChangeEndDate"))
            {
                ChangeEndDate = dr["ChangeEndDate"].ToString();
            }
            // The ChangeTime range is added whether or not the dates were supplied. The later
            // fragments begin with "and" and are appended directly after it.
            string sqlRight = " and ChangeTime between '" + AppGlobal.ChkStr(ChangeBeginDate) + "' and  '" + AppGlobal.ChkStr(ChangeEndDate) + "'";
            if (CommIDs != "")
            {
                // As with the other id lists, "3, 7" becomes "and CommID  in (3,7) " when
                // StrToLong converts the pieces to 3 and 7.
                sqlRight = sqlRight + "and CommID  in (" + string.Join(",", CommIDs.Split(',').Select(x => AppGlobal.StrToLong(x.Trim()).ToString())) + ") ";
            }
            if (CorpCostID != "")
            {
                sqlRight = sqlRight + "and CorpCostID =" + AppGlobal.StrToLong(CorpCostID).ToString();
            }
            if (UserName != "")
            {
                sqlRight = sqlRight + "and UserName  like '%" + AppGlobal.ChkStr(UserName) + "%'";
            }
            int bpc, totalCount;
            // ChangeTime is passed with a flag of 1, where the other two lists in this class pass
            // 0, and StanChangeCode is the final argument.
            DataSet gdt = BaseGetData.GetList(Bp.LoginSQLConnStr, out bpc, out totalCount, sqlRight.ToString(), Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "ChangeTime", 1,
                "view_HSPR_CostStandardChange_Filter", "StanChangeCode");
            string Rerinfo = JSONHelper.ToEasyUiGrid(gdt);
            return Rerinfo;
        }
        public CorpCostStandardHistory()
        { }
    }
}
