/*
 * Serves one request, SearchCarProperty, which turns the filled-in values of the first request row
 * into a SQL condition and returns one page of parking spaces from view_HSPR_Parking_Filter as
 * EasyUI grid JSON. Operate reads the first row and dispatches on OpType. SearchCarProperty
 * appends one fragment per supplied column, then passes the condition, page and rows to
 * BaseGetData.GetList and formats the resulting DataSet with JSONHelper.ToEasyUiGrid.
 */
using System;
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
using DBComTables.Customer;
using BaseInfo;
using System.Transactions;

namespace Libraries
{
    /// <summary>
    /// 物业资料>物业类型定义
    /// </summary>
    public class CarPropertyResideType : PubInfo
    {
        /// <summary>
        /// 操作函数
        /// </summary>
        /// <param name="OpType">操作类型</param>
        /// <param name="Data">参数</param>
        /// <returns>0-处理信息字符串；1-处理错误代码</returns>
        public override string Operate(string OpType, DataTable Data)
        {
            string rereinfo = "";
            DataSet ds = new DataSet();
            // Reading row 0 here means an empty table throws before any dispatch; an OpType other
            // than SearchCarProperty falls through and returns the empty string.
            DataRow dr = Data.Rows[0];

            switch (OpType)
            {
                case "SearchCarProperty":
                    rereinfo = SearchCarProperty(Data);
                    break;
            }
            return rereinfo;
        }

        /// <summary>
        /// 车位筛选 
        /// </summary>
        /// <param name="Data">数据表</param>
        /// <returns></returns>
        private string SearchCarProperty(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            StringBuilder sbSql = new StringBuilder();
            string strRes = string.Empty;
            // A blank CommID returns an empty grid without touching the database, so every query
            // is tied to one community; this indexer also needs a CommID column to exist.
            if (string.IsNullOrEmpty(dr["CommID"].ToString().Trim()))
            {
                strRes = "{\"total\":0, \"rows\":[]}";
                return strRes;
            }
            // Deleted spaces are always excluded, and every fragment begins with " and", so
            // fragments can be appended in any order.
            sbSql.Append(" and isnull(IsDelete,0) = 0");

            if (Data.Columns.Contains("CommID") && !string.IsNullOrEmpty(dr["CommID"].ToString().Trim()))
            {
                // Numeric filters are rebuilt from the converted number rather than the raw text:
                // a CommID of " 12 " is trimmed and, when StrToLong yields 12, appended as " and
                // CommID=12".
                sbSql.Append(" and CommID=" + AppGlobal.StrToLong(dr["CommID"].ToString().Trim()).ToString());
            }
            if (Data.Columns.Contains("CarparkID") && !string.IsNullOrEmpty(dr["CarparkID"].ToString().Trim()))
            {
                sbSql.Append(" and CarparkID=" + AppGlobal.StrToLong(dr["CarparkID"].ToString().Trim()).ToString());
            }
            if (Data.Columns.Contains("ParkName") && !string.IsNullOrEmpty(dr["ParkName"].ToString().Trim()))
            {
                sbSql.Append(" and ParkName like '%" + AppGlobal.ChkStr(dr["ParkName"].ToString().Trim()) + "%'");
            }
            if (Data.Columns.Contains("CustName") && !string.IsNullOrEmpty(dr["CustName"].ToString().Trim()))
            {
                sbSql.Append(" and CustName like '%" + AppGlobal.ChkStr(dr["CustName"].ToString().Trim()) + "%'");
            }
            if (Data.Columns.Contains("RoomSign") && !string.IsNullOrEmpty(dr["RoomSign"].ToString().Trim()))
            {
                sbSql.Append(" and RoomSign like '%" + AppGlobal.ChkStr(dr["RoomSign"].ToString().Trim()) + "%'");
            }
            if (Data.Columns.Contains("StanAmount") && !string.IsNullOrEmpty(dr["StanAmount"].ToString().Trim()))
            {
                sbSql.Append(" and StanAmount =" + AppGlobal.StrToDec(dr["StanAmount"].ToString().Trim()).ToString());
            }
            // Input names differ from view columns here: SelUseState filters UseState, and drUse
            // filters UseName.
            if (Data.Columns.Contains("SelUseState") && !string.IsNullOrEmpty(dr["SelUseState"].ToString().Trim()))
            {
                sbSql.Append(" and UseState= '" + AppGlobal.ChkStr(dr["SelUseState"].ToString()) + "'");
            }
            if (Data.Columns.Contains("drUse") && !string.IsNullOrEmpty(dr["drUse"].ToString().Trim()))
            {
                sbSql.Append(" and UseName= '" + AppGlobal.ChkStr(dr["drUse"].ToString()) + "'");
            }

            // 专用车位 专用 专用自用/公共区域/停用
            if (Data.Columns.Contains("ParkCategory") && !string.IsNullOrEmpty(dr["ParkCategory"].ToString().Trim()) &&
               dr["ParkCategory"].ToString() != "全部")
            {
                // Choosing 全部 skips this filter, so all categories are returned;
                // isnull(ParkCategory,0) makes spaces with a null category compare as 0.
                sbSql.Append(" and isnull(ParkCategory,0)= '" + AppGlobal.ChkStr(dr["ParkCategory"].ToString()) + "'");
            }
            if (Data.Columns.Contains("ParkType") && !string.IsNullOrEmpty(dr["ParkType"].ToString().Trim()))
            {
                sbSql.Append(" and ParkType= '" + AppGlobal.ChkStr(dr["ParkType"].ToString()) + "'");
            }
            if (Data.Columns.Contains("ResideType") && !string.IsNullOrEmpty(dr["ResideType"].ToString().Trim()))
            {
                sbSql.Append(" and ResideType= '" + AppGlobal.ChkStr(dr["ResideType"].ToString()) + "'");
            }
            int pageCount, totalCount;
            string strTable = "view_HSPR_Parking_Filter";
            // The page and rows values go through StrToInt. ParkID is passed both before the flag
            // of 1 and as the last argument, and the pageCount and totalCount outputs are not read
            // afterwards.
            DataSet gdt = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out totalCount, sbSql.ToString(),
                AppGlobal.StrToInt(dr["page"].ToString()), AppGlobal.StrToInt(dr["rows"].ToString()), "ParkID", 1,
                strTable, "ParkID");
            strRes = JSONHelper.ToEasyUiGrid(gdt);
            return strRes;
        }
    }
}
