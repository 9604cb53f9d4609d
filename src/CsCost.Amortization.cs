/*
 * Lists prepaid expenses, their amortization, amortization approvals and allocations. Each list
 * starts from the not-deleted condition and adds filters from the shared CsCost helpers. Those
 * filters are LIKE matches, equality matches, a Start/End range, and the department-power
 * condition for the logged-in roles. Grid then pages over a filter view. Deleting an approval goes
 * through DelUnaudited, and allocations are read with a parameterised query.
 */
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 成本管理: 待摊 (预付) 费用的摊销、摊销审批与分摊
    /// </summary>
    public partial class CsCost : PubInfo
    {
        #region 摊销
        /// <summary>
        /// 摊销明细
        /// </summary>
        public string GetAmortizationList(DataRow Row)
        {
            // Range(Row, "PayMonth") reads the request fields StartPayMonth and EndPayMonth.
            // Request fields that are empty add no condition.
            string where = " AND ISNULL(IsDelete,0)=0" + Like(Row, "CostName", "CsName", "DepName") + Eq(Row, "Statue", "CostId", "CsId") + Range(Row, "PayMonth") + DepPower();
            return Grid(Row, where, "PayMonth", 1, "view_CM_Amortization_Filter", "Id");
        }

        /// <summary>
        /// 待摊 (预付) 费用
        /// </summary>
        public string GetPrepaidList(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Like(Row, "PayNo", "CostName", "CsName", "DepName", "SupplierName") + Eq(Row, "Statue") + Range(Row, "PayMonth") + DepPower();
            return Grid(Row, where, "PayMonth", 1, "view_CM_Prepaid_Filter", "Id");
        }

        /// <summary>
        /// 摊销审批
        /// </summary>
        public string GetAmortizationAuditList(DataRow Row)
        {
            // Approvals are filtered and sorted by StartTime, read from StartStartTime and
            // EndStartTime.
            string where = " AND ISNULL(IsDelete,0)=0" + Like(Row, "AuditNo", "CostName", "DepName") + Eq(Row, "Statue") + Range(Row, "StartTime") + DepPower();
            return Grid(Row, where, "StartTime", 1, "view_CM_AmortizationAudit_Filter", "Id");
        }

        /// <summary>
        /// 删除摊销审批: 审核中、已审核的不能删除
        /// </summary>
        public string DelAmortizationAudit(DataRow Row)
        {
            return DelUnaudited(Row, "Tb_CM_AmortizationAudit", "Id");
        }

        /// <summary>
        /// 可摊销的付款审批 (已审核的待摊费用付款)
        /// </summary>
        public string GetAmortizationPaymentApprovalList(DataRow Row)
        {
            // Statue is fixed to '已审核', so a Statue value in the request has no effect here. The
            // grid is keyed by PayId rather than Id.
            string where = " AND ISNULL(IsDelete,0)=0 AND Statue='已审核'" + Like(Row, "PayNo", "CostName", "CsName", "DepName") + Range(Row, "PayMonth") + DepPower();
            return Grid(Row, where, "PayMonth", 1, "view_CM_AmortizationPayApproval_Filter", "PayId");
        }

        /// <summary>
        /// 一笔摊销的分摊 (各月)
        /// </summary>
        public string GetAmortizationSelectAllocation(DataRow Row)
        {
            // Id is read with Str, not Key, so there is no fallback column. Rows come back in
            // month order.
            return QueryJson("SELECT * FROM view_CM_AmortizationAllocation WHERE AmortizationId=@Id ORDER BY PayMonth", P("@Id", Str(Row, "Id")));
        }
        #endregion
    }
}
