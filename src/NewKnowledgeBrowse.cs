/*
 * Serves knowledge-base list queries and single deletes for a browsing page. SearchList and
 * SearchVersionList each build a condition string, which GetList wraps into a full SELECT over
 * view_Sys_Knowledge_Filter and passes to the stored procedure Proc_System_TurnPage for paging;
 * the page is then converted to EasyUI grid JSON. The class keeps its own BasePage instance for
 * login-derived values such as the connection string, organization and community ID.
 */
using BusinessRule;
using DapperExtensions;
using DBComTables;
using HM.DBUtility;
using Model;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Libraries
{
    /// <summary>
    /// 知识库浏览控制器
    /// </summary>
    public class NewKnowledgeBrowse : PubInfo
    {
        /// <summary>
        /// Declaring Bp here hides the inherited member of the same name, so this class reads login
        /// values from its own instance.
        /// </summary>
        BasePage Bp = new BasePage();
        public override string Operate(string OpType, DataTable Data)
        {
            string result = "";            
            EasyUiTree myTree = new EasyUiTree();
            DataSet myds = new DataSet();
            int PageCount, Counts;
            DataRow dr = Data.Rows[0];
            StringBuilder sql = new StringBuilder();
            int PageNum, TotalNum;
            string Type, Where;

            switch (OpType)
            {
                case "SearchList":
                    sql = new StringBuilder();
                    // Defaults of page 1 and 5 rows apply when the request omits the paging
                    // columns.
                    PageNum = 1;
                    TotalNum = 5;
                    if (Data.Columns.Contains("page"))
                    {
                        PageNum = System.Convert.ToInt32(dr["page"]);
                    }
                    if (Data.Columns.Contains("rows"))
                    {
                        TotalNum = System.Convert.ToInt32(dr["rows"].ToString());
                    }
                    // Only rows flagged IsNew = 1 are listed.
                    sql.Append(" and IsNew = 1 ");
                    if (Data.Columns.Contains("hidKnowTypeCode"))
                    {
                        // The type code matches as a substring; when the column is present but
                        // empty the pattern becomes '%%', which matches any non-null value.
                        sql.Append(" And KnowTypeCode like '%" + AppGlobal.ChkStr(dr["hidKnowTypeCode"].ToString().Trim()) + "%'");
                    }
                    if (Data.Columns.Contains("txtTitle"))
                    {
                        sql.Append(" And KnowName like '%" + AppGlobal.ChkStr(dr["txtTitle"].ToString().Trim()) + "%'");
                    }

                    myds = GetList(out PageCount, out Counts, sql.ToString(), PageNum, TotalNum, "KnowDate", 1, "view_Sys_Knowledge_Filter", "KnowID");
                    result = JSONHelper.ToEasyUiGrid(myds);
                    break;
                case "SearchVersionList":
                    Type = "1";
                    Where = ""; 
                    if (Data.Columns.Contains("Type"))
                    {
                        Type = dr["Type"].ToString().Trim();
                    }

                    // Type selects the scope: "1" (the default) keeps rows with no organization
                    // and CommID 0, "2" keeps the login organization with CommID 0, and any other
                    // value keeps the login organization and the login community.
                    if (Type == "1")
                    {
                        Where = " and isnull(OrganCode,'') = '' and CommID = 0  ";
                    }
                    else if (Type == "2")
                    {
                        Where = " and isnull(OrganCode,'') = '" + Bp.LoginOrganCorp + "' and CommID = 0  ";
                    }
                    else
                    {
                        Where = " and isnull(OrganCode,'') = '" + Bp.LoginOrganCorp + "' and CommID = " + Bp.LoginCommID + "  ";
                    }

                    if (Data.Columns.Contains("hidKnowID") && dr["hidKnowID"].ToString().Trim().Length > 0)
                    {
                        // KnowID passes through AppGlobal.ChkNum and is compared unquoted, while
                        // KnowCode passes through ChkStr and is quoted; blank values add no
                        // clause.
                        Where += " And KnowID =" + AppGlobal.ChkNum(dr["hidKnowID"].ToString().Trim());
                    }
                    if (Data.Columns.Contains("hidKnowCode") && dr["hidKnowCode"].ToString().Trim().Length > 0)
                    {
                        Where += " And KnowCode ='" + AppGlobal.ChkStr(dr["hidKnowCode"].ToString().Trim()) + "'";
                    }
                    // Without a page column the first page of 5 rows is returned; with it, a rows
                    // column must also be present.
                    if (!Data.Columns.Contains("page"))
                    {
                        myds = GetList(out PageCount, out Counts, Where, 1, 5, "KnowDate", 1, "view_Sys_Knowledge_Filter", "KnowID");
                    }
                    else
                    {
                        myds = GetList(out PageCount, out Counts, Where, System.Convert.ToInt32(dr["page"]), System.Convert.ToInt32(dr["rows"].ToString()), "KnowDate", 1, "view_Sys_Knowledge_Filter", "KnowID");
                    }
                    result = JSONHelper.ToEasyUiGrid(myds); 
                    break;
                case "DelList":
                    if (Data.Columns.Contains("idList"))
                    {
                        
                    }
                    break;
                case "Del":
                    // Deletes one record identified by ids converted with StrToLong; without that
                    // column result stays empty.
                    if (Data.Columns.Contains("ids"))
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Sys_Knowledge_Base_Delete(AppGlobal.StrToLong(dr["ids"].ToString()));
                        result = "true";
                    }
                    break;
            }
            return result;
        }
        /// <summary>
        /// Returns one page of knowledge rows and, through the out parameters, the page count and
        /// row count reported by the procedure.
        /// </summary>
        public DataSet GetList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string SQLView, string SQLParaKey)
        {
            DbHelperSQLP _DbHelperSQLP;
            // Assigns the login connection string to the shared BusinessRule.DbHelperSQL setting;
            // the procedure call itself uses a helper built from
            // PubConstant.PrivateConnectionString.
            BusinessRule.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            SqlParameter[] myparams = new SqlParameter[]
                {

                    new SqlParameter("@FldName",SqlDbType.VarChar,255),
                    new SqlParameter("@PageSize",SqlDbType.Int),
                    new SqlParameter("@PageIndex",SqlDbType.Int),
                    new SqlParameter("@FldSort",SqlDbType.VarChar,1000),
                    new SqlParameter("@Sort",SqlDbType.Int),
                    new SqlParameter("@StrCondition",SqlDbType.VarChar,8000),
                    new SqlParameter("@Id",SqlDbType.VarChar,50),
                    new SqlParameter("@PageCount", SqlDbType.Int,4,ParameterDirection.Output,false,0,0,string.Empty,DataRowVersion.Default,null),
                    new SqlParameter("@Counts", SqlDbType.Int,4,ParameterDirection.Output,false,0,0,string.Empty,DataRowVersion.Default,null),
                };
            // Values are assigned by index, so indices 0 to 8 must match the order of the array
            // above, with 7 and 8 as the output parameters.
            myparams[0].Value = "KnowTypeCode,KnowID,KnowCode,KnowTypeName,KnowName,KnowDate,KnowVersion";
            myparams[1].Value = PageSize;
            myparams[2].Value = PageIndex;
            myparams[3].Value = SortField;
            myparams[4].Value = Sort;
            // The caller's condition is appended after WHERE 1=1, so it must start with a
            // conjunction such as " and "; the column list matches the @FldName value.
            myparams[5].Value = "SELECT KnowTypeCode,KnowID,KnowCode,KnowTypeName,KnowName,KnowDate,KnowVersion FROM " + SQLView + " WHERE 1=1 " + StrCondition;
            myparams[6].Value = SQLParaKey;
            _DbHelperSQLP = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            DataSet dataSet = _DbHelperSQLP.RunProcedure("Proc_System_TurnPage", myparams, "RetDataSet");
            // Output parameter values are only available after RunProcedure has returned.
            PageCount = System.Convert.ToInt32(myparams[7].Value);
            Counts = System.Convert.ToInt32(myparams[8].Value);
            return dataSet;
        }

         
    }
}
