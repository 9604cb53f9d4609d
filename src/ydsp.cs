/*
 * Implements a BussFlowForm whose flow hooks return fixed replies. View returns a fixed page path;
 * Save, Del, Complete, Cancel and Reject return "true"; Edit, Select, DataRequest and
 * GetChangeList return an empty string. Only DelEqChange and GetList reach the database, each
 * through a stored procedure on the private connection string. GetList is a generic pager: it
 * wraps a view name and condition into a query, passes it to a paging procedure, and reads the
 * page count and total back from output parameters.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;
using ELBELIA.Model.Eq;
using ELBELIA.BLL.Eq;
using BusinessRule;
using System.Transactions;
using Common;


namespace Libraries
{
	/// <summary>
	/// 变更管理
	/// </summary>
    public class ydsp : BussFlowForm
    {
        //登录用户信息
        private BasePage Bp = new BasePage();

        #region 应用实现虚方法

        /// <summary>
        /// 生成网页相对路径
        /// </summary>
        /// <returns>返回网页相对路径</returns>
        public override string View()
        {
            return "../EquipmentNew/FormView/ydsp.htm";
        }
        /// <summary>
        /// 保存动作处理
        /// </summary>
        /// <param name="Row">需要保存的记录</param>
        /// <returns>若为"true",则视为保存成功</returns>
        public override string Save(DataRow Row)
        {
            // The row is never read, so nothing is stored, yet success is reported.
            return "true";
            
        }
        /// <summary>
        /// 编辑动作处理
        /// </summary>
        /// <param name="Id">需要编辑的记录编号</param>
        /// <returns></returns>
        public override string Edit(string Id)
        {
            return "";
        }

        /// <summary>
        /// 删除动作处理
        /// </summary>
        /// <param name="Id">需要删除的记录</param>
        /// <returns>若为"true",则视为删除成功</returns>
        public override string Del(string Id)
        {
            return "true";
           
        }

        /// <summary>
        /// 查询动作处理
        /// </summary>
        /// <param name="Row">接受查询参数</param>
        /// <returns></returns>
        public override string Select(DataRow Row)
        {
            return "";
        }

        /// <summary>
        /// 请求动作处理
        /// </summary>
        /// <param name="Row">请求时附加参数</param>
        /// <returns>返回json字符串</returns>
        public override string DataRequest(DataRow Row)
        {
            string SumStr = "";
            
            return SumStr;
        }
       
        /// <summary>
        /// 审核通过
        /// </summary>
        /// <param name="Id">需要审核动作的记录编号</param>
        /// <returns>"true"： 视为审核操作成功</returns>
        public override string Complete(string Id)
        {
            return "true";
           
        }
        /// <summary>
        /// 审核时退回
        /// </summary>
        /// <param name="Id">需要审核的记录编号</param>
        /// <returns>"true"： 视为审核操作成功</returns>
        public override string Cancel(string Id)
        {
            return "true";
            
        }
        /// <summary>
        /// 审核时驳回
        /// </summary>
        /// <param name="Id">需要审核的记录编号</param>
        /// <returns>"true"： 视为审核操作成功</returns>
        public override string Reject(string Id)
        {
            return "true";
            
        }
        /// <summary>
        /// 获取变更申请列表
        /// </summary>
        /// <returns></returns>
        public string GetChangeList(DataRow Row)
        {
            return "";
        }

        /// <summary>
        /// 删除变更申请
        /// </summary>
        public void DelEqChange(string Id)
        {
            // Assigns the static connection string on BusinessRule.DbHelperSQL, which affects
            // every later user of that class. The procedure call below goes through DbHelperSQLP
            // with the private connection string instead.
            BusinessRule.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();

            // VarChar(36) fits a GUID in text form; a longer Id is cut to 36 characters when sent.
            SqlParameter[] paras = {												  
							   new SqlParameter("@Id",SqlDbType.VarChar,36)
							  };
            paras[0].Value = Id;

            new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Eq_Change_DelChange", paras);
        }

        public DataSet GetList(out int PageCount, out int Counts, string StrCondition,
                          int PageIndex, int PageSize,string ViewName, string SortField, string KeyId, int Sort)
        {
            BusinessRule.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();

            // The last two parameters are outputs that the paging procedure fills with the page
            // count and the total row count.
            SqlParameter[] paras = {
							   new SqlParameter("@FldName",SqlDbType.VarChar,255),
							   new SqlParameter("@PageSize",SqlDbType.Int),
							   new SqlParameter("@PageIndex", SqlDbType.Int),
							   new SqlParameter("@FldSort", SqlDbType.VarChar,1000),
							   new SqlParameter("@Sort", SqlDbType.Int),
							   new SqlParameter("@StrCondition", SqlDbType.VarChar,8000),
							   new SqlParameter("@Id", SqlDbType.VarChar,50),
							   new SqlParameter("@PageCount", SqlDbType.Int,4,ParameterDirection.Output, false, 0, 0, string.Empty, DataRowVersion.Default, null),
							   new SqlParameter("@Counts", SqlDbType.Int, 4, ParameterDirection.Output, false, 0, 0, string.Empty, DataRowVersion.Default, null)};

            // Requests every column of the view.
            paras[0].Value = "*"; 
            paras[1].Value = PageSize;
            paras[2].Value = PageIndex;
            paras[3].Value = SortField;
            paras[4].Value = Sort;
            // StrCondition is pasted after WHERE 1=1, so it must be empty or begin with AND. For
            // example, " AND Flag=1" on view V gives SELECT * FROM V WHERE 1=1  AND Flag=1. Query
            // text beyond 8000 characters is cut off by the parameter size.
            paras[5].Value = "SELECT * FROM " + ViewName + " WHERE 1=1 " + StrCondition;
            paras[6].Value = KeyId;
            
            DataSet Ds = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_System_TurnPage", paras, "RetDataSet");
            // Output values are available only after the procedure has run, so they are read back
            // from the parameter array at this point.
            PageCount = Convert.ToInt32(paras[7].Value);
            Counts = Convert.ToInt32(paras[8].Value);

            return Ds;
        }
        #endregion
    }

}
