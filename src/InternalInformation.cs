/*
 * Lists and deletes internal information records for an EasyUI grid. In the list case, Operate
 * builds a WHERE fragment from an optional type name and title plus a scope chosen by the login's
 * entry type, then pages it through Proc_System_TurnPage in GetList. In the delete case, it
 * removes one record by numeric ID. The BasePage field supplies the login scope values and the
 * connection string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using BusinessRule;
using HM.Model;
using TypeRule;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Libraries
{
    public class InternalInformation : PubInfo
    {
        private BasePage Bp = new BasePage();

        public override string Operate(string OpType, DataTable Data)
        {
            // Assumes at least one request row; SelectPersonList reads InfoTypeName, Title, page
            // and rows without checking that the columns exist, so a missing column throws.
            DataRow r = Data.Rows[0];
            string myString = "";
            // Starts as a single space, so with no filters the statement is WHERE 1=1 and matches
            // every row of the view.
            string strWhere = " ";
            int rcount;
            int pcount;
            DataSet Ds;
            switch (OpType)
            {
                case "SelectPersonList":
                    if (r["InfoTypeName"].ToString() != "")
                    {
                        strWhere = strWhere + " and InfoTypeName = '" + r["InfoTypeName"].ToString().Replace("'", "''") + "' ";
                    }
                    if (r["Title"].ToString() != "")
                    {
                        // Puts % on both sides, so the title matches anywhere in the text; for
                        // example, Notice finds both "Water Notice" and "Notice 2".
                        strWhere = strWhere + " and Title LIKE '%" + r["Title"].ToString().Replace("'", "''") + "%' ";
                    }
                    if (Bp.LoginFunType == TWEntryType.ParentCompany || Bp.LoginFunType == TWEntryType.FilialeCompany)
                    {
                        // Parent and branch companies see every record whose OrganCode starts with
                        // their own code; for example, login code 01 matches 01, 0101 and 0102.
                        strWhere = strWhere + " and (OrganCode LIKE '" + Bp.LoginOrganCode + "%')";
                    }
                   
                    //物管处
                    if (Bp.LoginFunType == TWEntryType.ManagementOffice)
                    {
                        // Limits a management office to the DepCode equal to its project ID; any
                        // other entry type gets no scope clause.
                        strWhere = strWhere + " and (DepCode='" + Bp.LoginProjectID + "')";
                    }
                   
                    // Sorts by InfoId and then Title with Sort 0, which is ascending according to
                    // GetList's parameter comment.
                    Ds = GetList(out pcount, out rcount, strWhere, Convert.ToInt32(r["page"]), Convert.ToInt32(r["rows"].ToString()), "InfoId,Title", 0, "view_Common_CommunityService_Filter", "InfoId");
                    myString = JSONHelper.ToEasyUiGrid(Ds);
                    break;
                case "DelPersonList":
                    TWBusinRule TWBusinRule = new TWBusinRule(Bp.LoginSQLConnStr);
                    // Converts the ID through AppGlobal.StrToLong before the delete and returns
                    // "true" without checking the outcome; an exception from the delete reaches
                    // the caller.
                    TWBusinRule.Common_CommunityService_Delete(AppGlobal.StrToLong(r["Id"].ToString()));
                    myString = "true";
                    break;
                default:
                    break;
            }
            return myString;
        }

        /// <summary>
        /// 获取数据
        /// </summary>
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
            // Joins the view name and the condition into one statement, so SQLView must name a
            // view or table and StrCondition must start with " and" or be blank.
            parameters[5].Value = "SELECT * FROM " + SQLView + " WHERE 1=1 " + StrCondition;
            //防止多条视图出现字段冲突
            parameters[6].Value = SQLParaKey;
            HM.DBUtility.DbHelperSQLP MyDebHelper = new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString);

            DataSet MyDataSet;
            MyDataSet = MyDebHelper.RunProcedure("Proc_System_TurnPage", (IDataParameter[])parameters, "RetDataSet");
            // Convert.ToInt32 gives 0 for a null output value and throws for DBNull; Operate
            // discards both counts.
            PageCount = Convert.ToInt32(parameters[7].Value);
            Counts = Convert.ToInt32(parameters[8].Value);
            return MyDataSet;
        }
    }
}
