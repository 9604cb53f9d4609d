using System;
using System.Data;
using System.Data.SqlClient;

namespace Libraries
{
    /// <summary>
    /// 成本管理: 成本控制设置、成本流程设置、公司 (成本单位) 及其部门、项目
    /// </summary>
    public partial class CsCost : PubInfo
    {
        #region 成本调整设置
        /// <summary>
        /// 预算控制方式 (Tb_Budget_ControlModel 只有一行): 含税与否、控制期间 (1 月 2 季 3 年)、控制科目级次
        /// </summary>
        public string SaveCostControlSettings(DataRow Row)
        {
            Exec("DELETE FROM Tb_Budget_ControlModel; INSERT INTO Tb_Budget_ControlModel (BudgetState,PeriodState,ProjectState) VALUES (@BudgetState,@PeriodState,@ProjectState)",
                P("@BudgetState", AppGlobal.StrToInt(Str(Row, "BudgetState"))), P("@PeriodState", AppGlobal.StrToInt(Str(Row, "PeriodState"))), P("@ProjectState", AppGlobal.StrToInt(Str(Row, "ProjectState"))));
            return "true";
        }

        public string GetCostControlSettings(DataRow Row)
        {
            return QueryJson("SELECT * FROM Tb_Budget_ControlModel");
        }
        #endregion

        #region 成本流程设置
        public string SaveCostWorkFlow(DataRow Row)
        {
            AppGlobal.FillModel(Row, M_CostWorkFlow);
            if (IsInsert(Row))
            {
                M_CostWorkFlow.Id = Guid.NewGuid().ToString();
                B_CostWorkFlow.Add(M_CostWorkFlow);
            }
            else
            {
                B_CostWorkFlow.Update(M_CostWorkFlow);
            }
            return "true";
        }

        /// <summary>
        /// 流程设置: 有 Id 时为这一条, 否则为列表
        /// </summary>
        public string GetCostWorkFlow(DataRow Row)
        {
            if (Str(Row, "Id") != "")
                return QueryJson("SELECT * FROM view_CM_CostWorkFlow_Filter WHERE Id=@Id", P("@Id", Str(Row, "Id")));
            return Grid(Row, Eq(Row, "CostId", "FlowType") + Like(Row, "CostName", "FlowName"), "CostId", 0, "view_CM_CostWorkFlow_Filter", "Id");
        }

        /// <summary>
        /// 公司、业务类型所用的审批流程, 没有时为空串
        /// </summary>
        public string GetWorkFlowId(DataRow Row)
        {
            DataTable dt = Query("SELECT WorkFlowId FROM Tb_CM_CostWorkFlow WHERE CostId=@CostId AND FlowType=@FlowType",
                P("@CostId", Str(Row, "CostId")), P("@FlowType", Str(Row, "FlowType")));
            return dt.Rows.Count > 0 ? dt.Rows[0]["WorkFlowId"].ToString() : "";
        }
        #endregion

        #region 公司分类
        public string GetCompanyTree()
        {
            DataTable dt = Query("SELECT * FROM Tb_CM_CostUnit ORDER BY Sort");
            return new EasyUiTree().GetTreeJsonByTable_Cost(dt, "CostId", "CostName", "ParentId", "0", "CostId,CostCode,CostName,ParentId");
        }

        public string GetCompany(DataRow Row)
        {
            return QueryJson("SELECT * FROM Tb_CM_CostUnit WHERE CostId=@CostId", P("@CostId", Key(Row, "CostId")));
        }

        /// <summary>
        /// 保存公司: 新增时生成 CostId; 返回 CostId
        /// </summary>
        public string SaveCompany(DataRow Row)
        {
            SqlParameter[] parameters = Params(Row, "CostId", "CostCode", "CostName", "ParentId", "Sort", "Remark");
            if (IsInsert(Row))
            {
                parameters[0].Value = Guid.NewGuid().ToString();
                Exec("INSERT INTO Tb_CM_CostUnit (CostId,CostCode,CostName,ParentId,Sort,Remark) VALUES (@CostId,@CostCode,@CostName,@ParentId,@Sort,@Remark)", parameters);
            }
            else
            {
                Exec("UPDATE Tb_CM_CostUnit SET CostCode=@CostCode,CostName=@CostName,ParentId=@ParentId,Sort=@Sort,Remark=@Remark WHERE CostId=@CostId", parameters);
            }
            return parameters[0].Value.ToString();
        }

        public string GetCompanyToDep(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Eq(Row, "CostId") + Like(Row, "DepName");
            return Grid(Row, where, "DepCode", 0, "view_CM_CostUnitToDep_Filter", "UdId");
        }

        /// <summary>
        /// 公司 CostId 加上部门 DepCode (逗号分隔), 已有的不重复加
        /// </summary>
        public string SaveCompanyToDep(DataRow Row)
        {
            foreach (string dep in Str(Row, "DepCode").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Exec("IF NOT EXISTS (SELECT 1 FROM Tb_CM_CostUnitToDep WHERE ISNULL(IsDelete,0)=0 AND CostId=@CostId AND DepCode=@DepCode)"
                    + " INSERT INTO Tb_CM_CostUnitToDep (UdId,CostId,DepCode,IsDelete) VALUES (@UdId,@CostId,@DepCode,0)",
                    P("@UdId", Guid.NewGuid().ToString()), P("@CostId", Str(Row, "CostId")), P("@DepCode", dep));
            }
            return "true";
        }

        public string GetCompanyToComm(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Eq(Row, "CostId") + Like(Row, "CommName");
            return Grid(Row, where, "CommID", 0, "view_CM_CostUnitToComm_Filter", "UcId");
        }

        /// <summary>
        /// 公司 CostId 加上项目 CommID (逗号分隔), 已有的不重复加
        /// </summary>
        public string SaveCompanyToComm(DataRow Row)
        {
            foreach (string comm in Str(Row, "CommID").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                Exec("IF NOT EXISTS (SELECT 1 FROM Tb_CM_CostUnitToComm WHERE ISNULL(IsDelete,0)=0 AND CostId=@CostId AND CommID=@CommID)"
                    + " INSERT INTO Tb_CM_CostUnitToComm (UcId,CostId,CommID,IsDelete) VALUES (@UcId,@CostId,@CommID,0)",
                    P("@UcId", Guid.NewGuid().ToString()), P("@CostId", Str(Row, "CostId")), P("@CommID", AppGlobal.StrToInt(comm)));
            }
            return "true";
        }

        /// <summary>
        /// 部门所属的公司 (无 DepCode 时为登录用户的部门)
        /// </summary>
        public string GetCostUnitByDepCode(DataRow Row)
        {
            string dep = Str(Row, "DepCode") != "" ? Str(Row, "DepCode") : Bp.LoginDepCode;
            return QueryJson("SELECT * FROM view_CM_CostUnitToDep_Filter WHERE ISNULL(IsDelete,0)=0 AND DepCode=@DepCode", P("@DepCode", dep));
        }
        #endregion
    }
}
