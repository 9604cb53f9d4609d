/*
 * Stores the cost-management settings: the budget-control row, the approval workflow per cost unit
 * and flow type, the cost-unit tree, and the links from cost units to departments and to projects.
 * Every save returns "true" except SaveCompany, which returns the unit's id. Department links and
 * project links share LinkCostUnit, which adds one row per comma-separated value unless an
 * undeleted link already exists.
 */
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
            // Deleting every row before the insert keeps the table at one row. For example,
            // BudgetState "1", PeriodState "2" and ProjectState "3" store (1, 2, 3), which is a
            // quarterly control period. All three values pass through AppGlobal.StrToInt before
            // binding.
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
            // The lambda sets Id to a new GUID string. Whether and when it is applied, for example
            // only on insert, is decided inside Save.
            Save(Row, M_CostWorkFlow, B_CostWorkFlow, m => m.Id = Guid.NewGuid().ToString());
            return "true";
        }

        /// <summary>
        /// 流程设置: 有 Id 时为这一条, 否则为列表
        /// </summary>
        public string GetCostWorkFlow(DataRow Row)
        {
            // A non-empty Id returns that single record from the view and bypasses Grid. Otherwise
            // the list is filtered by exact CostId and FlowType plus Like on CostName and
            // FlowName, and sorted by CostId.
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
            // The query has no ORDER BY. If several rows share the same CostId and FlowType, SQL
            // does not define which row's WorkFlowId comes first.
            return dt.Rows.Count > 0 ? dt.Rows[0]["WorkFlowId"].ToString() : "";
        }
        #endregion

        #region 公司分类
        public string GetCompanyTree()
        {
            return CostTree("Tb_CM_CostUnit", "CostId", "CostName", "CostId,CostCode,CostName,ParentId");
        }

        public string GetCompany(DataRow Row)
        {
            return Detail(Row, "Tb_CM_CostUnit", "CostId");
        }

        /// <summary>
        /// 保存公司: 新增时生成 CostId; 返回 CostId
        /// </summary>
        public string SaveCompany(DataRow Row)
        {
            SqlParameter[] parameters = Params(Row, "CostId", "CostCode", "CostName", "ParentId", "Sort", "Remark");
            if (IsInsert(Row))
            {
                // Params keeps the listed order, so index 0 is CostId. On insert, the CostId sent
                // by the client is replaced by a new GUID, and that GUID is returned. On update,
                // the sent CostId is both the WHERE key and the return value.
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
            return LinkCostUnit(Row, "Tb_CM_CostUnitToDep", "UdId", "DepCode", dep => dep);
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
            return LinkCostUnit(Row, "Tb_CM_CostUnitToComm", "UcId", "CommID", comm => AppGlobal.StrToInt(comm));
        }

        /// <summary>
        /// 公司 CostId 加上请求列 col 中 (逗号分隔) 的各值 (value 转为列值), 已有的不重复加; table 的主键为 key
        /// </summary>
        private string LinkCostUnit(DataRow Row, string table, string key, string col, Func<string, object> value)
        {
            // Empty entries are dropped, but values are not trimmed. "D1,,D2," yields D1 and D2,
            // while "D1, D2" yields "D1" and " D2" with a leading space.
            foreach (string v in Str(Row, col).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                // Each value runs its own check-then-insert with a fresh GUID key. A value
                // repeated in the list, such as "D1,D1", is therefore inserted once. A link whose
                // only existing row is marked deleted gets a new row.
                Exec("IF NOT EXISTS (SELECT 1 FROM " + table + " WHERE ISNULL(IsDelete,0)=0 AND CostId=@CostId AND " + col + "=@" + col + ")"
                    + " INSERT INTO " + table + " (" + key + ",CostId," + col + ",IsDelete) VALUES (@" + key + ",@CostId,@" + col + ",0)",
                    P("@" + key, Guid.NewGuid().ToString()), P("@CostId", Str(Row, "CostId")), P("@" + col, value(v)));
            }
            return "true";
        }

        /// <summary>
        /// 部门所属的公司 (无 DepCode 时为登录用户的部门)
        /// </summary>
        public string GetCostUnitByDepCode(DataRow Row)
        {
            // An empty DepCode falls back to Bp.LoginDepCode. The query is not limited to one row,
            // so a department linked to several cost units returns several rows.
            string dep = Str(Row, "DepCode") != "" ? Str(Row, "DepCode") : Bp.LoginDepCode;
            return QueryJson("SELECT * FROM view_CM_CostUnitToDep_Filter WHERE ISNULL(IsDelete,0)=0 AND DepCode=@DepCode", P("@DepCode", dep));
        }
        #endregion
    }
}
