/*
 * Builds the cost statistics reports. Each method forwards the request row unchanged to Report
 * along with one fixed stored-procedure name, and returns Report's result. No method adds
 * filtering or checks of its own, so any change to the conditions or output belongs in Report or
 * in the procedures.
 */
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 成本管理: 统计报表 (存储过程, 条件 StartDate、EndDate、CostId、DepCode、CsId)
    /// </summary>
    public partial class CsCost : PubInfo
    {
        #region 统计
        public string GetDeclareDepartmentSummary(DataRow Row)
        {
            return Report("Proc_CM_DeclareDepartmentSummary", Row);
        }

        public string GetDeclareDepartmentDetailed(DataRow Row)
        {
            return Report("Proc_CM_DeclareDepartmentDetailed", Row);
        }

        public string GetExecutiveDirectorDepartmentSummaryTable(DataRow Row)
        {
            return Report("Proc_CM_ExecutiveDirectorDepartmentSummary", Row);
        }

        public string GetExecutiveDirectorDepartmentDetailedTable(DataRow Row)
        {
            return Report("Proc_CM_ExecutiveDirectorDepartmentDetailed", Row);
        }

        public string GetCostUnitSummaryTable(DataRow Row)
        {
            return Report("Proc_CM_CostUnitSummary", Row);
        }

        public string GetCostUnitDetailedTable(DataRow Row)
        {
            return Report("Proc_CM_CostUnitDetailed", Row);
        }

        public string GetCostSubjectSummaryTable(DataRow Row)
        {
            return Report("Proc_CM_CostSubjectSummary", Row);
        }

        /// <summary>
        /// The method name PaymenApprovalStatistics and the procedure name
        /// Proc_CM_PayApprovalStatistics differ. Callers use the former, and Report receives only
        /// the latter.
        /// </summary>
        public string PaymenApprovalStatistics(DataRow Row)
        {
            return Report("Proc_CM_PayApprovalStatistics", Row);
        }

        public string GetContractManageStatistics(DataRow Row)
        {
            return Report("Proc_CM_ContractManageStatistics", Row);
        }

        public string GetContractChargeStatistics(DataRow Row)
        {
            return Report("Proc_CM_ContractChargeStatistics", Row);
        }

        public string PaymentPlanStatistics(DataRow Row)
        {
            return Report("Proc_CM_PaymentPlanStatistics", Row);
        }
        #endregion
    }
}
