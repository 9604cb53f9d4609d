/*
 * Maintains fee offset records scoped to the login organization. List pages
 * view_HSPR_FeesOffSet_Filter for rows whose OrganCode starts with the login organization code,
 * optionally narrowed by CommID. Del deletes an IID only after a parameterized count finds it
 * under that same prefix. Save inserts or updates a model built from the request row. Operate
 * dispatches on OpType and returns grid JSON or the strings "true" and "false".
 */
using System;
using System.Collections.Generic;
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
using DBComTables.Charges;

namespace Libraries
{
    public class FeesOffSet : PubInfo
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
        private string Del(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            TWBusinRule twb = new TWBusinRule(Bp.LoginSQLConnStr);
            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
            {
                // The count applies the same OrganCode prefix rule as List, with both values bound
                // as parameters. A login code of 0102 matches 010203 but not 0201, and a null
                // OrganCode is treated as the empty string.
                int owned = conn.ExecuteScalar<int>("SELECT COUNT(1) FROM view_HSPR_FeesOffSet_Filter WHERE IID=@IID AND isnull(OrganCode,'') like @OrganCode",
                    new { IID = AppGlobal.StrToLong(dr["IID"].ToString()), OrganCode = Bp.LoginOrganCode + "%" });
                // A zero count returns "false" and nothing is deleted. The using block disposes
                // this connection before the delete runs through TWBusinRule.
                if (owned == 0)
                {
                    return "false";
                }
            }
            twb.HSPR_FeesOffSet_Delete(AppGlobal.StrToLong(dr["IID"].ToString()));

            return "true";
        }
        private string List(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string sqlRight = "";

            // Rows are limited to OrganCode values that begin with the login organization code,
            // the same prefix Del checks.
            sqlRight = sqlRight + " and isnull(OrganCode,'') like '" + AppGlobal.ChkStr(Bp.LoginOrganCode) + "%' ";
            // CommID is the only user filter, tagged "string=" for ConvertSearchSql.
            string[,] searchFormInfo = { { "CommID", "string=" } };

            sqlRight = sqlRight + BaseFun.ConvertSearchSql(dr, searchFormInfo);

            int bpc, totalCount;
            DataSet gdt = BaseGetData.GetList(Bp.LoginSQLConnStr, out bpc, out totalCount, sqlRight.ToString(), Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "CommID", 0,
                "view_HSPR_FeesOffSet_Filter", "IID");

            string Rerinfo = JSONHelper.ToEasyUiGrid(gdt);
            return Rerinfo;
        }
        private string Save(DataTable Data)
        {

            DataRow dr = Data.Rows[0];
            TbHSPRFeesOffSet ol = new TbHSPRFeesOffSet();
            ol = BaseModel<TbHSPRFeesOffSet>.ToModel(dr);
            // Only an OpType of exactly "edit" updates; every other value inserts a new offset
            // from the mapped row.
            if (dr["OpType"].ToString() == "edit")
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_FeesOffSet_Update(ref ol);
            }
            else
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_FeesOffSet_Insert(ref ol);
            }
            return "true";
        }
        public FeesOffSet()
        { }
    }
}
