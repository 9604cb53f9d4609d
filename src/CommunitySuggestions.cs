/*
 * Serves grid requests for community suggestion records. Operate reads the first row of the
 * request table and branches on OpType to either a paged listing or a delete by ID. Listings build
 * a WHERE fragment that always starts with the login community's CommID and may add optional
 * filters. The fragment goes to a paging procedure, and the resulting DataSet is turned into
 * EasyUI grid JSON. Deletes go through TWBusinRule on the login connection string and answer with
 * the text "true" or "false".
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using HM.Model;
using BusinessRule;
using System.Web;


namespace Libraries
{
    public class CommunitySuggestions : PubInfo
    {
        /// <summary>
        /// Supplies the login community ID and the connection string that every branch reads; it is
        /// created once per instance.
        /// </summary>
        private BasePage Bp = new BasePage();

        /// <summary>
        /// Returns an empty string for an unknown OpType. Data needs at least one row because
        /// Rows[0] throws on an empty table, and the list case also needs page and rows columns.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            DataRow r = Data.Rows[0];
            string myString = "";
            // Scopes every query here to the login community; the fragment begins with " and"
            // because GetList places it after WHERE 1=1.
            string strWhere = " and CommID = " + Bp.LoginCommID;
            int rcount;
            int pcount;
            DataSet Ds;
            switch (OpType)
            {
                case "SelectCommunitySuggestionsList":
                    // Passes Sort 0, ascending by IssueDate according to GetList's parameter
                    // comment; the page and record counts come back through the out arguments, but
                    // only the DataSet reaches the JSON.
                    Ds = GetList(out pcount, out rcount, strWhere, Convert.ToInt32(r["page"]), Convert.ToInt32(r["rows"].ToString()), "IssueDate", 0, "Tb_HSPR_CommunitySuggestions", "SuggestionsID");
                    myString = JSONHelper.ToEasyUiGrid(Ds);
                    break;
                // Reads the key from the Id column and has no try/catch, so a failed delete throws
                // here, while delCommunitySuggestions returns "false".
                case "DelCommunitySuggestionsList":
                    TWBusinRule TWBusinRule = new TWBusinRule(Bp.LoginSQLConnStr);
                    TWBusinRule.HSPR_CommunitySuggestions_Delete(r["Id"].ToString());
                    myString = "true";
                    break;
                case "getCommunitySuggestionsList":
                    myString = GetCommunitySuggestionsList(Data);
                    break;
                case "delCommunitySuggestions":
                    myString = DelCommunitySuggestions(Data);
                    break;
                default:
                    break;
            }
            return myString;
        }

        /// <summary>
        /// 获取业主投诉列表（分页）
        /// </summary>
        public string GetCommunitySuggestionsList(DataTable Data)
        {
            DataRow r = Data.Rows[0];
            // A filter is skipped when its column is missing or its value is empty; a DBNull cell
            // counts as empty because its ToString() is "", and the != null test never excludes a
            // DataRow cell.
            string strWhere = " and CommID = " + Bp.LoginCommID;
            //客户
            if (Data.Columns.Contains("CustID") && r["CustID"] != null && r["CustID"].ToString() != "")
            {
                strWhere += " and CustID  =" + AppGlobal.StrToLong(r["CustID"].ToString());
            }
            //房号
            if (Data.Columns.Contains("RoomID") && r["RoomID"] != null && r["RoomID"].ToString() != "")
            {
                strWhere += " AND RoomID=" + AppGlobal.StrToLong(r["RoomID"].ToString());
            }
            //投诉类型
            if (Data.Columns.Contains("hiSuggestionsType") && r["hiSuggestionsType"] != null && r["hiSuggestionsType"].ToString() != "")
            {
                // Doubles every single quote so the value stays inside its quoted SQL literal; for
                // example, O'Neil becomes 'O''Neil'.
                strWhere += " AND SuggestionsType='" + r["hiSuggestionsType"].ToString().Replace("'", "''") + "'";
            }
            //开始时间
            if (Data.Columns.Contains("StartDate") && r["StartDate"] != null && r["StartDate"].ToString() != "")
            {
                // StartDate and EndDate are both inclusive bounds on IssueDate and are sent as
                // quoted text for the database to compare.
                strWhere += " and IssueDate>='" + r["StartDate"].ToString().Replace("'", "''") + "'";
            }
            //结束时间
            if (Data.Columns.Contains("EndDate") && r["EndDate"] != null && r["EndDate"].ToString() != "")
            {
                strWhere += " and IssueDate<= '" + r["EndDate"].ToString().Replace("'", "''") + "'";
            }
            //投诉状态
            if (Data.Columns.Contains("ReplyStats") && r["ReplyStats"] != null && r["ReplyStats"].ToString() != "")
            {
                strWhere += " and ReplyStats='" + r["ReplyStats"].ToString().Replace("'", "''") + "'";
            }
            //客服评价
            if (Data.Columns.Contains("CustEvaluation") && r["CustEvaluation"] != null && r["CustEvaluation"].ToString() != "")
            {
                strWhere += " and CustEvaluation='" + r["CustEvaluation"].ToString().Replace("'", "''") + "'";
            }
            int rcount;
            int pcount;
            string myString;
            // Uses BaseGetData.GetList with the login connection string and passes 1 as the sort
            // argument where the Operate list case passes 0; the counts are discarded.
            DataSet Ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out rcount, out pcount, strWhere.ToString(), Convert.ToInt32(r["page"]), Convert.ToInt32(r["rows"].ToString()), "IssueDate", 1, "Tb_HSPR_CommunitySuggestions", "SuggestionsID");

            myString = JSONHelper.ToEasyUiGrid(Ds);
            return myString;
        }

        /// <summary>
        /// 删除投诉信息
        /// </summary>
        public string DelCommunitySuggestions(DataTable Data)
        {
            DataRow r = Data.Rows[0];
            // Stays "false" when the delete throws; the exception is swallowed, so callers see
            // only the flag.
            string flag = "false";
            try
            {
                TWBusinRule TWBusinRule = new TWBusinRule(Bp.LoginSQLConnStr);
                TWBusinRule.HSPR_CommunitySuggestions_Delete(r["SuggestionsID"].ToString());
                flag = "true";
            }
            catch 
            {
                flag = "false";
            }
            return flag;
        }
        //获取数据
        public DataSet GetList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string SQLView, string SQLParaKey)
        {
            DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            SqlParameter[] parameters = { 
                                 //定义返回Sql字段
                                 new SqlParameter("@FldName", SqlDbType.VarChar, 255), 
                                 //每页几条数据  
                                 new SqlParameter("@PageSize", SqlDbType.Int),  
                                 //定义第几页
                                 new SqlParameter("@PageIndex", SqlDbType.Int), 
                                 //排序，如f1,f2
                                 new SqlParameter("@FldSort", SqlDbType.VarChar,1000),
                                 //排序方案 0升序 1降序
                                 new SqlParameter("@Sort", SqlDbType.Int), 
                                 //定义from语句及查询约束
                                 new SqlParameter("@StrCondition", SqlDbType.VarChar,8000), 
                                 //数据表键字
                                 new SqlParameter("@Id", SqlDbType.VarChar,50),
                                 //定义总页数
                                 new SqlParameter("@PageCount", SqlDbType.Int,4, ParameterDirection.Output,false, 0, 0, string.Empty, DataRowVersion.Default, null),
                                 //定义总记录条数
                                 new SqlParameter("@Counts", SqlDbType.Int,4, ParameterDirection.Output,false, 0, 0, string.Empty, DataRowVersion.Default, null) };

            parameters[0].Value = "*";
            parameters[1].Value = PageSize;
            parameters[2].Value = PageIndex;
            parameters[3].Value = SortField;
            parameters[4].Value = Sort;
            // Builds the statement handed to the procedure; with a CommID of 12 it reads SELECT *
            // FROM Tb_HSPR_CommunitySuggestions WHERE 1=1  and CommID = 12, and any optional
            // filters follow it.
            parameters[5].Value = "SELECT * FROM " + SQLView + " WHERE 1=1 " + StrCondition;
            //防止多条视图出现字段冲突
            parameters[6].Value = SQLParaKey;
            // The procedure itself runs through a DbHelperSQLP constructed on
            // PubConstant.PrivateConnectionString.
            HM.DBUtility.DbHelperSQLP MyDebHelper = new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString);

            DataSet MyDataSet;
            MyDataSet = MyDebHelper.RunProcedure("Proc_System_TurnPage", (IDataParameter[])parameters, "RetDataSet");
            // Reads the output values only after RunProcedure has executed; Convert.ToInt32 turns
            // a null Value into 0 but throws on DBNull.
            PageCount = Convert.ToInt32(parameters[7].Value);
            Counts = Convert.ToInt32(parameters[8].Value);
            return MyDataSet;
        }
    }
}
