/*
 * Handles OA requests dispatched by OpType. One case is a paged search of completed reimbursement
 * records. Another returns the logged-in user's pending work that has related items. Three cases
 * list, add and delete workflow entries that were linked manually to a business ID. The
 * reimbursement search runs through Reimbursement_CutPage, which feeds a SELECT over the
 * reimbursement view to the shared paging procedure. The relation-workflow helpers each create
 * their own BLL object. The add and delete cases set no result, so Operate returns "" for them.
 */
#region Using

using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data;
using System.Data.SqlClient;
using KernelDev.DataAccess;
using BusinessRule;
using DBComTables.OA;

#endregion

namespace Libraries
{
    /// <summary>
    /// OA相关操作
    /// </summary>
    public class OA : PubInfo
    {
        #region 初始化信息
        /// <summary>
        /// Login context: connection string and user code.
        /// </summary>
        BasePage Bp = new BasePage();
        #endregion

        #region  函数入口
        public override string Operate(string OpType, DataTable Data)
        {
            string strResult = "";
            // Only the first row of Data is read, so Data must contain at least one row.
            DataRow Row = Data.Rows[0];
            System.Data.DataSet ds = new System.Data.DataSet();
            string strWhere = "";
            int PageCount = 0;
            int Counts = 0;

            //连接字符串
            string ConnStr = Bp.LoginSQLConnStr.ToString();

            switch (OpType)
            {
                #region 合同报销选择
                case "ReimbursementSearch":
                    // Unlike other handlers, this case reads StartDate, EndDate and OrganName
                    // without checking that the columns exist, so all three must be present. Empty
                    // values simply skip their filter.
                    if (Row["StartDate"].ToString() != "")
                    {
                        // Both date bounds are applied to WorkStartDate and are inclusive.
                        strWhere += " AND WorkStartDate>= '" + AppGlobal.ChkStr(Row["StartDate"].ToString()) + "'";
                    }
                    if (Row["EndDate"].ToString() != "")
                    {
                        strWhere += " AND WorkStartDate<= '" + AppGlobal.ChkStr(Row["EndDate"].ToString()) + "'";
                    }
                    if (Row["OrganName"].ToString() != "")
                    {
                        strWhere += " AND DepName LIKE  '%" + AppGlobal.ChkStr(Row["OrganName"].ToString()) + "%'";
                    }
                    // Always restricts results to records whose CompleteName is '已完结'.
                    strWhere += " AND CompleteName='已完结'";
                    // Paging comes from List_1_CurrPage and List_1_PageSize. Results are sorted on
                    // ReimbursementDate with Sort = 0, and all columns are selected.
                    ds = Reimbursement_CutPage(out PageCount, out Counts, strWhere, Convert.ToInt32(Row["List_1_CurrPage"]), Convert.ToInt32(Row["List_1_PageSize"].ToString()), "ReimbursementDate", 0, "*");
                    // This case serialises with JSONHelper.FromDataSet, while the other list cases
                    // use the EasyUI table format.
                    strResult = JSONHelper.FromDataSet(ds);
                    break;
                #endregion
                #region OA待办联动列表
                case "OAHavaWorkList":
                    // Title and date bounds are passed as strings after ChkStr; the filtering
                    // itself happens inside TWOAWorkFlow for the logged-in user.
                    DataTable dt = new TWOAWorkFlow(ConnStr).OAPublicWork_GetWaitWorkListHaveRelation_Filter(Bp.LoginUserCode, AppGlobal.ChkStr(Row["Title"].ToString()), AppGlobal.ChkStr(Row["StartDate"].ToString()), AppGlobal.ChkStr(Row["EndDate"].ToString()));

                    strResult = JSONHelper.DataTableToEasyUiJson(dt);
                    break;
                #endregion

                #region 移动端获取手动发起的待办
                case "GetRelationWorkFlowList":
                    // Returns the live linked entries for the row's BussId.
                    strResult = GetRelationWorkFlowList(Row);

                    break;
                #endregion
                #region 移动端删除手动发起的待办
                case "DelRelationWorkFlow":
                    // Deletes by the row's Id column and leaves strResult as "".
                    DelRelationWorkFlow(Row);
                    break;
                #endregion

                #region 移动端手动发起的待办
                case "AddRelationWorkFlow":
                    // Each call adds a new entry; no check for an existing link is made.
                    SaveRelationWorkFlow(Row);
                    break;
                #endregion
            }
            return strResult;
        }

        /// <summary>
        /// 保存查询待办数据
        /// </summary>
        /// <param name="Row"></param>
        private void SaveRelationWorkFlow(DataRow Row)
        {
            // Builds a relation-workflow record from the request row and inserts it.
            HM.BLL.WorkFlow.Bll_Tb_WorkFlow_RelationWorkFlowList bWorkFlow = new HM.BLL.WorkFlow.Bll_Tb_WorkFlow_RelationWorkFlowList();
            HM.Model.WorkFlow.Tb_WorkFlow_RelationWorkFlowList modelWorkFlow = new HM.Model.WorkFlow.Tb_WorkFlow_RelationWorkFlowList();
            // ToModel first fills the model from matching columns. The lines below then overwrite
            // the fields whose source columns have different names.
            modelWorkFlow = BaseModel<HM.Model.WorkFlow.Tb_WorkFlow_RelationWorkFlowList>.ToModel(Row);
            // A fresh GUID per call means the same link saved twice produces two rows.
            modelWorkFlow.Id = Guid.NewGuid().ToString();
            modelWorkFlow.RelationId = Row["BussId"].ToString();
            modelWorkFlow.UrlTitle = Row["RelationWorkFlowUrlTitle"].ToString();
            modelWorkFlow.WorkStartDate = Row["RelationWorkFlowDate"].ToString();
            modelWorkFlow.LoginName = Row["RelationWorkFlowLoginName"].ToString();
            // IsDelete = 0 keeps the row visible to GetRelationWorkFlowList, which filters on
            // ISNULL(IsDelete,0)=0.
            modelWorkFlow.IsDelete = 0;
            
            bWorkFlow.Add(modelWorkFlow);
        }
        /// <summary>
        /// 获取查询的待办数据
        /// </summary>
        /// <param name="Row"></param>
        private string GetRelationWorkFlowList(DataRow Row)
        {
            HM.BLL.WorkFlow.Bll_Tb_WorkFlow_RelationWorkFlowList bWorkFlow = new HM.BLL.WorkFlow.Bll_Tb_WorkFlow_RelationWorkFlowList();
            // Only the first table of the result is used. The BussId value is passed through
            // ChkStr before it is embedded in the condition.
            DataTable dt = bWorkFlow.GetList("RelationId='" + AppGlobal.ChkStr(Row["BussId"].ToString()) + "' AND ISNULL(IsDelete,0)=0").Tables[0];
            return JSONHelper.DataTableToEasyUiJson(dt);
        }
        /// <summary>
        /// 删除查询的待办数据
        /// </summary>
        /// <param name="Row"></param>
        private void DelRelationWorkFlow(DataRow Row)
        {
            HM.BLL.WorkFlow.Bll_Tb_WorkFlow_RelationWorkFlowList bWorkFlow = new HM.BLL.WorkFlow.Bll_Tb_WorkFlow_RelationWorkFlowList();
            // Passes the raw Id string to the BLL Delete.
            bWorkFlow.Delete(Row["Id"].ToString());
        }
        #endregion
        /// <summary>
        /// 获取合同报销日常列表
        /// </summary>
        public DataSet Reimbursement_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string Fields)
        {
            // Same paging pattern as the other list helpers. The Fields string is placed into the
            // SELECT over view_OAPublicWork_ReimbursementDetail_Filter. The key parameter is the
            // expression ISNULL(InfoId,0), so rows with a null InfoId page as 0.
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
            Parameters[5].Value = "SELECT " + Fields + " FROM view_OAPublicWork_ReimbursementDetail_Filter WHERE 1=1 " + StrCondition;
            Parameters[6].Value = "ISNULL(InfoId,0)";
            HM.DBUtility.DbHelperSQLP db = new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString);
            string proc = "Proc_System_TurnPage";
            IDataParameter[] para = Parameters;
            DataSet DS = db.RunProcedure(proc, para, "RetDataSet");
            // Output parameters hold their values only after RunProcedure has returned.
            PageCount = Convert.ToInt32(Parameters[7].Value);
            Counts = Convert.ToInt32(Parameters[8].Value);
            return DS;
        }
    }
}
