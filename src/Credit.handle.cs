/*
 * Credit handles credit grade queries: Operate picks a query by operation name, and each query
 * builds a SQL filter of " and ..." clauses from the first row of the input table. The filter goes
 * with the page and rows values to a TWBusinRule paging method, which uses Bp's login connection
 * string. The returned page is turned into EasyUI JSON.
 */
using System;
using System.Linq;
using System.Text;
using BusinessRule;
using System.Data;
using DBComTables.Sys;
using DBComTables.GeoCharge;
using DBComTables.iHSPRNtw;
using System.Data.SqlClient;
using System.Web;
using DBComTables.HSPR;

namespace Libraries
{
    /// <summary>
    ///信用等级
    /// </summary>
    public class Credit : PubInfo
    {
        /// <summary>
        /// 处理入口
        /// </summary>
        /// <param name="OpType">操作类型</param>
        /// <param name="Data">数据表</param>
        /// <returns></returns>
        override public string Operate(string OpType, DataTable Data)
        {
            // An OpType that matches neither case leaves Ret empty, so an empty string is
            // returned.
            string Ret = "";
            DataSet ds = new DataSet();
            DataRow Row = Data.Rows[0];
            switch (OpType)
            {
                case "SearchCreditGrade"://查询信用等级记录
                    Ret = SearchCreditGrade(Data);
                    break;

                case "SearchCreditGradeSet"://查询等级设置
                    Ret = SearchCreditGradeSet(Data);
                    break;
            }
            return Ret;
        }

        #region 信用等级

        /// <summary>
        /// 查询信用
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchCreditGrade(DataTable Data)
        {
            // Only the first row holds the filter values, and an empty table fails here.
            DataRow Row = Data.Rows[0];
            StringBuilder strsql = new StringBuilder();
            string reStr = string.Empty;

            // A clause is added only when its column exists and its value is not blank, and each
            // clause starts with " and " so any mix of clauses joins correctly.
            if (Data.Columns.Contains("CommID") && !string.IsNullOrEmpty(Row["CommID"].ToString().Trim()))
            {
                // Passing CommID through StrToLong means only a number is put into the SQL text.
                strsql.Append(" and CommID = " + AppGlobal.StrToLong(Row["CommID"].ToString()));
            }
            // CreMonth must exist as a column, but only CreYear is checked for a blank value.
            if (Data.Columns.Contains("CreYear") && Data.Columns.Contains("CreMonth") && !string.IsNullOrEmpty(Row["CreYear"].ToString().Trim()))
            {
                int year = AppGlobal.StrToInt(Row["CreYear"].ToString());
                int month = AppGlobal.StrToInt(Row["CreMonth"].ToString());
                // The month takes the last two digits, so year 2000 and month 7 give 200007 to
                // match MonthDate.
                int datemonth = year * 100 + month;
                strsql.Append(" and MonthDate = " + datemonth + " ");
            }
            if (Data.Columns.Contains("CustID") && !string.IsNullOrEmpty(Row["CustID"].ToString().Trim()))
            {
                long CustID = AppGlobal.StrToLong(Row["CustID"].ToString());
                // A CustID of 0 adds no clause, so the query is not limited by customer.
                if (CustID != 0)
                {
                    strsql.Append(" and CustID = " + CustID);
                }
            }
            //选择等级
            if (Data.Columns.Contains("GradeSign") && !string.IsNullOrEmpty(Row["GradeSign"].ToString().Trim()))
            {
                // Single quotes are doubled so the value cannot end the SQL string literal early.
                strsql.Append(" and GradeSign = '" + Row["GradeSign"].ToString().Replace("'", "''") + "'");
            }

            new BasePage().LoginExcelSQL = strsql.ToString();

            int intRecordCount = 0, intPageCount = 0;
            // The page and rows columns are read without a check, so the input must include them.
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CreditGrade_CutPage(out intRecordCount, out intPageCount,
                        strsql.ToString(), AppGlobal.StrToInt(Row["page"].ToString()), AppGlobal.StrToInt(Row["rows"].ToString()));
            reStr = JSONHelper.DataTableToEasyUiJson(intPageCount, dt);
            dt.Dispose();

            strsql = null;
            return reStr;
        }

        /// <summary>
        /// 查询设置
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchCreditGradeSet(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            StringBuilder strsql = new StringBuilder();
            string reStr = string.Empty;

            // Rows are limited to the logged-in organization, and isnull makes a null OrganCode
            // compare as an empty string.
            strsql.Append(" and isnull(OrganCode,'') = '" + Bp.LoginOrganCorp + "' ");

            int intRecordCount = 0, intPageCount = 0;
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CreditGradeSet_CutPage(out intRecordCount, out intPageCount,
                        strsql.ToString(), AppGlobal.StrToInt(Row["page"].ToString()), AppGlobal.StrToInt(Row["rows"].ToString()));
            reStr = JSONHelper.DataTableToEasyUiJson(intPageCount, dt);
            dt.Dispose();

            strsql = null;
            return reStr;
        }
        #endregion
    }
}
