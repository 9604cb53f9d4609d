/*
 * Lists fund plans and their declared charge lines, and checks those lines. Each list method
 * appends SQL condition fragments, built from fields of the request row, to a where string. It
 * then passes that string to Grid with a sort column, a 0/1 flag, a filter view and a key column.
 * CheckIsApprove returns the text "true" or "false" rather than a bool.
 */
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 成本管理: 资金计划、计划申报明细及其审批
    /// </summary>
    public partial class CsCost : PubInfo
    {
        #region 资金计划
        public string GetPlanList(DataRow Row)
        {
            // A NULL IsDelete counts as 0, so only rows never flagged as deleted are listed.
            // GetPayPlanList takes the same filters, except that it fixes Statue to 已审核 instead of
            // reading it from the request, and it sorts by PayMonth rather than StartTime.
            string where = " AND ISNULL(IsDelete,0)=0" + Like(Row, "PlanName", "CostName", "DepName") + Eq(Row, "Statue", "CostId") + Range(Row, "PayMonth") + DepPower();
            return Grid(Row, where, "StartTime", 1, "view_CM_Plan_Filter", "PlanId");
        }

        /// <summary>
        /// 可付款的计划 (已审核)
        /// </summary>
        public string GetPayPlanList(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0 AND Statue='已审核'" + Like(Row, "PlanName", "CostName", "DepName") + Eq(Row, "CostId") + Range(Row, "PayMonth") + DepPower();
            return Grid(Row, where, "PayMonth", 1, "view_CM_Plan_Filter", "PlanId");
        }

        /// <summary>
        /// 合同选择的计划: 已审核的计划, 有 CId 时为该合同关联的计划 (Tb_Plan_Relation)
        /// </summary>
        public string GetPlanList_Contract(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0 AND Statue='已审核'" + Like(Row, "PlanName") + Eq(Row, "CostId");
            // The relation filter is added only when CId is non-empty. With an empty CId, every
            // approved, non-deleted plan that matches the name and CostId filters is listed.
            if (Str(Row, "CId") != "")
                where += " AND PlanId IN (SELECT PlanId FROM Tb_Plan_Relation WHERE RelationId='" + AppGlobal.ChkStr(Str(Row, "CId")) + "')";
            return Grid(Row, where, "PayMonth", 1, "view_CM_Plan_Filter", "PlanId");
        }

        /// <summary>
        /// 计划的申报明细
        /// </summary>
        public string GetPlanChargeList(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Eq(Row, "PlanId", "CostId", "CsId") + Like(Row, "CsName", "DepName") + Range(Row, "PayMonth");
            return Grid(Row, where, "PayMonth", 0, "view_CM_PlanCharge_Filter", "PcId");
        }

        /// <summary>
        /// 申报明细的审批
        /// </summary>
        public string GetPlanChargeApproveList(DataRow Row)
        {
            // This where string has no IsDelete condition. Approval rows are filtered only by the
            // request fields and DepPower.
            string where = Eq(Row, "PlanId", "PcId", "Statue") + Like(Row, "CsName", "DepName") + Range(Row, "PayMonth") + DepPower();
            return Grid(Row, where, "PayMonth", 1, "view_CM_PlanCharge_Approve_Filter", "PcId");
        }

        /// <summary>
        /// 申报明细 PcId 是否已有审批
        /// </summary>
        public string CheckIsApprove(string PcId)
        {
            // Any count above zero gives "true". For example, a PcId with two approval rows counts
            // 2 and returns "true", and a PcId with none returns "false".
            return Num("SELECT COUNT(1) FROM Tb_CM_PlanCharge_Approve WHERE PcId=@PcId", P("@PcId", PcId)) > 0 ? "true" : "false";
        }

        /// <summary>
        /// 申报金额检查: 计划已申报 (不含本条 PcId) 加本次 DeclareMoney 不超过计划金额时 true
        /// </summary>
        public string InspectDeclareMoney(DataRow Row)
        {
            return WithinLimit(Row, "Tb_CM_Plan", "PlanId", "PlanMoney", "Tb_CM_PlanCharge", "PcId", "DeclareMoney");
        }

        /// <summary>
        /// 部门树 (单选)
        /// </summary>
        public string SelDepartmentSingle(DataRow Row)
        {
            // Departments are read non-deleted and ordered by SortDepCode. The tree builder
            // receives, in order, SortDepCode, DepName, ParentDepCode, an empty string and
            // DepCode.
            DataTable dt = new HM.BLL.Sys.Bll_Tb_Sys_Department().GetList("ISNULL(IsDelete,0)=0 Order by SortDepCode ASC").Tables[0];
            return new EasyUiTree().GetTreeJsonByTable(dt, "SortDepCode", "DepName", "ParentDepCode", "", "DepCode");
        }
        #endregion
    }
}
