/*
 * Handles list, save and delete requests for commission standard records, with Operate dispatching
 * on OpType. List builds a condition that keeps only undeleted rows under the login organization
 * code, then pages view_HSPR_CommissionStan_Filter. Save first checks that both cost items exist
 * in the community and asks TWBusinRule.CommissionStan_Check for conflicts, then inserts or
 * updates the record with audit fields. Del removes one record by CSID. List returns EasyUI grid
 * JSON, and the other two return "true" or a "false|message" string.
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
using System.Transactions;

namespace Libraries
{
    /// <summary>
    /// 物业收入>佣金标准定义
    /// </summary>
    public class CommissionStan : PubInfo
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
            // An empty table throws here before dispatch; an unknown OpType returns the empty
            // string.
            DataRow dr = Data.Rows[0];
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            switch (OpType)
            {
                case "List":
                    rereinfo = List(Data);
                    break;
                case "Save":
                    rereinfo = Save(Data);
                    break;
                case "Del":
                    rereinfo = Del(Data);
                    break;
            }
            return rereinfo;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Del(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            TWBusinRule twb = new TWBusinRule(Bp.LoginSQLConnStr);
            // The delete uses whatever CSID the row carries and reports "true" whenever the call
            // returns without an exception.
            twb.HSPR_CommissionStan_Delete(AppGlobal.StrToLong(dr["CSID"].ToString()));
            return "true";
        }
        private string List(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string sqlRight = " AND IsDelete = 0";
            // Only standards whose OrganCode starts with the login organization code are listed;
            // for example, a login code of 01 matches 0105 but not 0201.
            sqlRight = sqlRight + " AND OrganCode like '" + Bp.LoginOrganCode + "%' ";

            if (dr["CommIDs"].ToString() != "")
            {
                // Each comma-separated id is trimmed and passed through StrToLong. So "3, 7"
                // splits into "3" and " 7" and, when these convert to 3 and 7, becomes " AND
                // CommID in (3,7)".
                sqlRight = sqlRight + " AND CommID in (" + string.Join(",", dr["CommIDs"].ToString().Split(',').Select(x => AppGlobal.StrToLong(x.Trim()).ToString())) + ")";
            }

            if (dr["ExtractWay"].ToString() != "")
            {
                // ExtractWay is compared as a number after StrToInt, so the appended text is the
                // converted integer.
                sqlRight = sqlRight + " AND ExtractWay = " + AppGlobal.StrToInt(dr["ExtractWay"].ToString()).ToString();
            }

            if (dr["BeginDate"].ToString() != "")
            {
                // BeginDate bounds ExtractBeginDate from below and EndDate bounds ExtractEndDate
                // from above. When both are given, a standard is listed only if its whole
                // extraction period lies inside that range.
                sqlRight = sqlRight + " AND ExtractBeginDate >= '" + AppGlobal.StrDateToDate(dr["BeginDate"].ToString()) + "'";
            }
            if (dr["EndDate"].ToString() != "")
            {
                sqlRight = sqlRight + " AND ExtractEndDate <= '" + AppGlobal.StrDateToDate(dr["EndDate"].ToString()) + "'";
            }
            if (dr["StanName"].ToString() != "")
            {
                sqlRight = sqlRight + " AND StanName LIKE '%" + AppGlobal.ChkStr(dr["StanName"].ToString()) + "%'";
            }
            if (dr["CostName"].ToString() != "")
            {
                sqlRight = sqlRight + " AND CostName like '%" + AppGlobal.ChkStr(dr["CostName"].ToString()) + "%'";
            }
            Bp.LoginExcelSQL = sqlRight.ToString();
            int bpc, totalCount;
            DataSet gdt = BaseGetData.GetList(Bp.LoginSQLConnStr, out bpc, out totalCount, sqlRight.ToString(), Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "CorpCostID,CorpStanID", 0,
                "view_HSPR_CommissionStan_Filter", "CSID");

            string Rerinfo = JSONHelper.ToEasyUiGrid(gdt);
            return Rerinfo;
        }
        /// <summary>
        /// Validates that both cost items are issued to the project, checks for conflicts on
        /// insert and edit, then saves with audit fields. Errors come back as "false|message".
        /// </summary>
        private string Save(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            long CSID = AppGlobal.StrToLong(dr["CSID"].ToString());
            int CommID = AppGlobal.StrToInt(dr["CommID"].ToString());
            long CorpCostID = AppGlobal.StrToLong(dr["CorpCostID"].ToString());
            // 针对原佣金提取费用项目 视为提取原佣金的费用项目
            long CorpStanID = AppGlobal.StrToLong(dr["CorpStanID"].ToString());
            long oldCorpCostID = AppGlobal.StrToLong(dr["OldCorpCostID"].ToString());
            string ExtractBeginDate = AppGlobal.StrDateToDate(dr["ExtractBeginDate"].ToString());
            string ExtractEndDate = AppGlobal.StrDateToDate(dr["ExtractEndDate"].ToString());

            // The UNION ALL yields two counts for this community. Row 0 counts undeleted items
            // matching OldCorpCostID (the source item), and row 1 counts those matching CorpCostID
            // (the extraction item).
            string sql = "select COUNT(1) as HaveCount from Tb_HSPR_CostItem where ISNULL(IsDelete, 0) = 0 and CommID =" + CommID.ToString() +
                " and CorpCostID =" + oldCorpCostID.ToString() +
                " union all" +
                " select COUNT(1) as HaveCount from Tb_HSPR_CostItem where ISNULL(IsDelete, 0) = 0 and CommID =" + CommID.ToString() + " and CorpCostID = " + CorpCostID.ToString();
            // This lookup runs on PubConstant.PrivateConnectionString, while every other call in
            // this class uses Bp.LoginSQLConnStr.
            DataTable dt = new ELBELIA.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sql).Tables[0];
            if (dt.Rows.Count > 0 && dt != null)
            {
                // HaveCount is compared as text, so only an exact count of zero rejects. For
                // example, counts of 2 and 0 pass the source check and fail the extraction check.
                if (dt.Rows[0]["HaveCount"].ToString() == "0")
                {
                    return "false|原费用科目在该项目不存在,先发放科目才能设置收入提取 ！";
                }
                if (dt.Rows[1]["HaveCount"].ToString() == "0")
                {
                    return "false|提取费用科目在该项目不存在,先发放科目才能设置收入提取 ！";
                }
            }
            // Conflict checking runs on insert and edit, passing CSID for the standard being saved.
            // The codes are 1 for the item already set, 2 for a bad period and 3 for
            // an overlap with an existing standard. Any other result continues to save.
            if (dr["OpType"].ToString() == "insert" || dr["OpType"].ToString() == "edit")
            {
                // The date strings passed here are the StrDateToDate results from above, and the
                // same text is echoed in the code 2 and 3 messages.
                string rs = new TWBusinRule(Bp.LoginSQLConnStr).CommissionStan_Check(CSID, CommID, CorpCostID, CorpStanID, ExtractBeginDate, ExtractEndDate, oldCorpCostID);
                if (rs == "1")
                {
                    return "false|该项目费项已经设置收入提取！";
                }
                if (rs == "2")
                {
                    return "false|" + ExtractBeginDate + "到" + ExtractEndDate + "期间错误！";
                }
                if (rs == "3")
                {
                    return "false|" + ExtractBeginDate + "到" + ExtractEndDate + "期间费项标准已存在收入提取！";
                }
            }
            DBComTables.Charges.TbHSPRCommissionStan dtCommissionStan = new DBComTables.Charges.TbHSPRCommissionStan();
            // ToModel replaces the empty instance from the previous line with one filled from the
            // request row. An OpType other than insert or edit skips the conflict check and still
            // reaches the insert branch.
            dtCommissionStan = BaseModel<DBComTables.Charges.TbHSPRCommissionStan>.ToModel(dr);
            // 本月1日
            DateTime Real_Now = DateTime.Now;
            DateTime Mouth_First = new DateTime(Real_Now.Year, Real_Now.Month, 1);
            if (dr["OpType"].ToString() == "edit")
            {
                // An edit stamps only the update fields; AddTime and AddUser keep whatever the row
                // mapped into the model.
                dtCommissionStan.UpdateTime = DateTime.Now.ToString();
                dtCommissionStan.UpdateUser = Bp.LoginUserCode;
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommissionStan_Update(ref dtCommissionStan);
            }
            else
            {
                dtCommissionStan.AddTime = DateTime.Now.ToString();
                dtCommissionStan.AddUser = Bp.LoginUserCode;
                // On insert, UpdateTime copies AddTime, so both stamps hold identical text for a
                // new record.
                dtCommissionStan.UpdateTime = dtCommissionStan.AddTime;
                dtCommissionStan.UpdateUser = Bp.LoginUserCode;
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommissionStan_Insert(ref dtCommissionStan);
            }
            return "true";
        }
        public CommissionStan()
        { }
    }
}
