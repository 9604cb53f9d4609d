/*
 * Backs the personal-centre pages: paged lists of the user's outing registrations and work plans,
 * plus deletion of each. Queries are scoped to the logged-in user, except a work-plan search whose
 * Rb value is neither missing, "1" nor "2". Each delete first re-reads the target through GetList
 * under an ownership condition; a record that is missing or owned by someone else yields "false"
 * and is left untouched. GetList wraps the shared paging procedure and returns full view rows
 * along with page and row counts. DataTableTotalSize builds a one-row table holding "0".
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BusinessRule;

namespace Libraries
{
    /// <summary>
    /// 个人中心
    /// </summary>
    public class PersonalWork : PubInfo
    {
        /// <summary>
        /// 初始化信息
        /// </summary>
        BasePage Bp = new BasePage();

        /// <summary>
        /// 函数入口
        /// </summary>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {

            string strResult = "";
            // Only the first row of Data is read. Every optional filter is checked for both column
            // presence and a non-empty value.
            DataRow Row = Data.Rows[0];
            EasyUiTree easyUiTree = new EasyUiTree();
            DataSet ds = new DataSet();
            string strWhere = "";
            int PageCount = 0;
            int Counts = 0;
            string id = "";

            switch (OpType)
            {
                #region 获取外出登记数据列表
                case "SelectPersonalWorkSeach":
                    // The outing list is always limited to the logged-in user's rows.
                    strWhere = " AND UserCode='" + Bp.LoginUserCode.ToString() + "'";
                    if (Data.Columns.Contains("EditBeginDate") && !string.IsNullOrEmpty(Row["EditBeginDate"].ToString()))
                    {
                        // A bare date D becomes "D 00:00:00" for the start bound and "D 23:59:59"
                        // for the end bound, so both bound days are included in full.
                        strWhere += " AND OutDate >= '" + AppGlobal.ChkStr(Row["EditBeginDate"].ToString()) + " 00:00:00'";
                    }
                    if (Data.Columns.Contains("EditEndDate") && !string.IsNullOrEmpty(Row["EditEndDate"].ToString()))
                    {
                        strWhere += " AND OutDate <= '" + AppGlobal.ChkStr(Row["EditEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (Data.Columns.Contains("OutNote") && !string.IsNullOrEmpty(Row["OutNote"].ToString()))
                    {
                        strWhere += " AND OutThing like '%" + AppGlobal.ChkStr(Row["OutNote"].ToString()) + "%'";
                    }
                    if (Data.Columns.Contains("IsReturn") && !string.IsNullOrEmpty(Row["IsReturn"].ToString()))
                    {
                        // IsReturn is compared as a quoted literal, so the value must match the
                        // stored text exactly.
                        strWhere += " AND IsReturn = '" + AppGlobal.ChkStr(Row["IsReturn"].ToString()) + "'";
                    }
                    // Sorted on infoID with Sort = 0, using the page and rows values sent by the
                    // grid.
                    ds = GetList(out PageCount, out Counts, strWhere, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "infoID", 0, "view_OAPublicWork_PeopleOutWork_Filter", "infoID");
                    strResult = JSONHelper.ToEasyUiGrid(ds);
                    break;
                #endregion

                #region 删除外出登记
                case "DelWorkLeaveBrowse":
                    id = Row["Id"].ToString();
                    // The ID is parsed as an int, and a one-row page restricted to the user serves
                    // as an ownership check.
                    ds = GetList(out PageCount, out Counts, " AND infoID=" + AppGlobal.StrToInt(AppGlobal.ChkStr(id)) + " AND UserCode='" + Bp.LoginUserCode.ToString() + "'", 1, 1, "infoID", 0, "view_OAPublicWork_PeopleOutWork_Filter", "infoID");
                    // No table or no row means the record does not exist or is not the user's, so
                    // nothing is deleted.
                    if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                    {
                        strResult = "false";
                        break;
                    }
                    TWOAWorkFlow Tw=new TWOAWorkFlow(Bp.LoginSQLConnStr);
                    // Deletes with the same parsed int that passed the check.
                    Tw.OAPublicWork_PeopleOutWork_Delete(AppGlobal.StrToInt(AppGlobal.ChkStr(id)));
                    strResult = "true";
                    break;
                #endregion

                #region 获取计划体系
                case "SelectWorkPlanSeach":
                    // Reset because strWhere is shared across the cases.
                    strWhere = string.Empty;
                    if (Data.Columns.Contains("WorkPlanUserName") && !string.IsNullOrEmpty(Row["WorkPlanUserName"].ToString()))
                    {
                        strWhere += " AND UserName LIKE '%" + AppGlobal.ChkStr(Row["WorkPlanUserName"].ToString()) + "%' ";
                    }
                    if (Data.Columns.Contains("WorkPlanName") && !string.IsNullOrEmpty(Row["WorkPlanName"].ToString()))
                    {
                        strWhere += " AND ISNULL(WorkPlanName,'') LIKE '%" + AppGlobal.ChkStr(Row["WorkPlanName"].ToString()) + "%' ";
                    }
                    if (Data.Columns.Contains("OrganName") && !string.IsNullOrEmpty(Row["OrganName"].ToString()))
                    {
                        strWhere += " AND DepName LIKE '%" + AppGlobal.ChkStr(Row["OrganName"].ToString()) + "%'";
                    }
                    if (Data.Columns.Contains("WorkStartDate") && !string.IsNullOrEmpty(Row["WorkStartDate"].ToString()))
                    {
                        strWhere += " AND WorkStartDate >= '" + AppGlobal.ChkStr(Row["WorkStartDate"].ToString()) + "'";
                    }
                    if (Data.Columns.Contains("WorkEndDate") && !string.IsNullOrEmpty(Row["WorkEndDate"].ToString()))
                    {
                        strWhere += " AND WorkEndDate <= '" + AppGlobal.ChkStr(Row["WorkEndDate"].ToString()) + "'";
                    }
                    // Rb "2" shows plans where the user is a listed participant, or where any
                    // detail's LiabilityManCode contains the user code. That is a substring match:
                    // code "12" matches "A123". A missing Rb or Rb "1" limits results to plans the
                    // user owns. Any other Rb value, including an empty one, adds no user
                    // restriction.
                    if (Data.Columns.Contains("Rb") && !string.IsNullOrEmpty(Row["Rb"].ToString()) && Row["Rb"].ToString() == "2")
                    {
                        strWhere += " AND (";
                        // The correlated subqueries name View_WorkPlan_WorkPlanList_Filter
                        // directly, so they depend on that view being the SQLView passed to
                        // GetList below.
                        strWhere += "'" + Bp.LoginUserCode.ToString() + "' IN (SELECT UserCode FROM Tb_WorkPlan_WOrkPlanListUser A WHERE A.WorkPlanInfoId=View_WorkPlan_WorkPlanList_Filter.InfoId)";
                        strWhere += " OR InfoId IN (SELECT PlanInfoId FROM Tb_WorkPlan_WorkPlanListDetail A WHERE A.PlanInfoId=View_WorkPlan_WorkPlanList_Filter.InfoId AND LiabilityManCode LIKE '%" + Bp.LoginUserCode.ToString() + "%')";
                        strWhere += ")";
                    }
                    else if (!Data.Columns.Contains("Rb") || Row["Rb"].ToString() == "1")
                    {
                        strWhere += " AND WorkPlanUser='" + Bp.LoginUserCode.ToString() + "'";
                    }
                    if (Data.Columns.Contains("WorkPlanStartMonth") && !string.IsNullOrEmpty(Row["WorkPlanStartMonth"].ToString()))
                    {
                        // Month bounds are compared as strings and are inclusive.
                        strWhere += " AND WorkPlanMonth >= '" + AppGlobal.ChkStr(Row["WorkPlanStartMonth"].ToString()) + "'";
                    }
                    if (Data.Columns.Contains("WorkPlanEndMonth") && !string.IsNullOrEmpty(Row["WorkPlanEndMonth"].ToString()))
                    {
                        strWhere += " AND WorkPlanMonth <= '" + AppGlobal.ChkStr(Row["WorkPlanEndMonth"].ToString()) + "'";
                    }
                    // Sorted on WorkPlanMonth, with InfoId as the paging key.
                    ds = GetList(out PageCount, out Counts, strWhere, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "WorkPlanMonth", 0, "View_WorkPlan_WorkPlanList_Filter", "InfoId");
                    strResult = JSONHelper.ToEasyUiGrid(ds);
                    break;
                #endregion

                #region 删除计划体系
                case "DelWorkPlan":
                    // Ownership is checked against WorkPlanUser only. A plan visible through Rb
                    // "2" participation therefore cannot be deleted by a non-owner.
                    ds = GetList(out PageCount, out Counts, " AND InfoId=" + AppGlobal.StrToInt(AppGlobal.ChkStr(Row["Id"].ToString())) + " AND WorkPlanUser='" + Bp.LoginUserCode.ToString() + "'", 1, 1, "InfoId", 0, "View_WorkPlan_WorkPlanList_Filter", "InfoId");
                    if (ds.Tables.Count == 0 || ds.Tables[0].Rows.Count == 0)
                    {
                        strResult = "false";
                        break;
                    }
                    TWOAWorkFlow tw = new TWOAWorkFlow(Bp.LoginSQLConnStr);
                    // Deletes the plan by the same parsed InfoId.
                    tw.WorkPlan_WorkPlanList_Delete(AppGlobal.StrToInt(AppGlobal.ChkStr(Row["Id"].ToString())));
                    strResult = "true";
                    break;
                #endregion
            }
            return strResult;
        }

        /// <summary>
        /// 获取列表
        /// </summary>
        /// <param name="StrCondition">查询条件</param>
        /// <param name="PageIndex">查询当前分页</param>
        /// <param name="PageSize">查询分页大小</param>
        /// <param name="SortField">排序字段</param>
        /// <param name="Sort">是否倒序</param>
        /// <param name="SQLView">查询视图</param>
        /// <param name="SQLParaKey">主键字段</param>
        /// <returns></returns>
        public DataSet GetList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string SQLView, string SQLParaKey)
        {
            BusinessRule.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            SqlParameter[] Parameters ={
                                            new SqlParameter("@FldName", SqlDbType.VarChar, 255),
                                            new SqlParameter("@PageSize", SqlDbType.Int),
                                            new SqlParameter("@PageIndex", SqlDbType.Int),
                                            new SqlParameter("@FldSort", SqlDbType.VarChar, 1000),
                                            new SqlParameter("@Sort", SqlDbType.Int),
                                            new SqlParameter("@StrCondition", SqlDbType.VarChar, 8000),
                                            new SqlParameter("@Id", SqlDbType.VarChar, 50),
                                            new SqlParameter("@PageCount", SqlDbType.Int,4,ParameterDirection.Output,false,0,0,string.Empty,DataRowVersion.Default,null),
                                            new SqlParameter("@Counts", SqlDbType.Int,4,ParameterDirection.Output,false,0,0,string.Empty,DataRowVersion.Default,null)
                                       };
            Parameters[0].Value = "*";
            Parameters[1].Value = PageSize;
            Parameters[2].Value = PageIndex;
            Parameters[3].Value = SortField;
            Parameters[4].Value = Sort;
            // The full SELECT is passed as @StrCondition; SQLView and StrCondition are inserted
            // into it as they are.
            Parameters[5].Value = "SELECT * FROM " + SQLView + " WHERE 1=1 " + StrCondition;
            Parameters[6].Value = SQLParaKey;
            HM.DBUtility.DbHelperSQLP db = new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString);
            string proc = "Proc_System_TurnPage";
            IDataParameter[] para = Parameters;
            DataSet DS = db.RunProcedure(proc, para, "RetDataSet");
            // Output values are available only after RunProcedure has returned.
            PageCount = Convert.ToInt32(Parameters[7].Value);
            Counts = Convert.ToInt32(Parameters[8].Value);
            return DS;
        }


        #region 表体
        /// <summary>
        /// 表体
        /// </summary>
        /// <returns></returns>
        DataTable DataTableTotalSize()
        {
            // Builds a single string column TotalSize with one row whose value is "0".
            DataTable dt = new DataTable();
            dt.Columns.Add("TotalSize", typeof(string));

            DataRow NewRow = dt.NewRow();
            NewRow["TotalSize"] = "0";
            dt.Rows.Add(NewRow);
            return dt;
        }
        #endregion
    }
}
