/*
 * Feeds the fund-handling screens: audited payment details, loans and repayments waiting to be
 * handled, and the handling records in view_CM_Handle_Filter. One table holds handling records of
 * several kinds, told apart by an integer Statue: 3 for payments and 1 for loans in these methods.
 * HandleRecords returns every record of one business Id and kind in HandlingTime order, and the
 * per-business methods only choose the kind.
 */
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 成本管理: 资金管理 (付款、借款、还款的待办与办理记录 Tb_CM_Handle)
    /// </summary>
    public partial class CsCost : PubInfo
    {
        #region 资金管理
        /// <summary>
        /// 待办理的付款明细 (已审核的付款审批)
        /// </summary>
        public string GetFundManagement(DataRow Row)
        {
            // Only approvals with Statue 已审核 reach this backlog; HandleState and the PayMonth
            // range narrow it further, and DepPower limits it by department.
            string where = " AND Statue='已审核'" + Like(Row, "PayNo", "CostName", "DepName", "SupplierName", "CsName")
                + Eq(Row, "HandleState") + Range(Row, "PayMonth") + DepPower();
            return Grid(Row, where, "PayMonth", 1, "view_CM_FundManagement_Filter", "PayDetailId");
        }

        /// <summary>
        /// 付款办理记录 (Statue=3)
        /// </summary>
        public string GetPaymentDetails(DataRow Row)
        {
            // Lists payment handlings across all businesses, searchable by voucher, cashier and
            // person, with Mode as an exact filter.
            string where = " AND Statue=3" + Like(Row, "VoucherNo", "Cashier", "SinglePerson") + Eq(Row, "Mode") + Range(Row, "HandlingTime");
            return Grid(Row, where, "HandlingTime", 1, "view_CM_Handle_Filter", "HandleId");
        }

        /// <summary>
        /// 一笔业务的付款办理记录
        /// </summary>
        public string GetPaymentDetailsID(DataRow Row)
        {
            return HandleRecords(Row, 3);
        }

        /// <summary>
        /// 待办理的借款
        /// </summary>
        public string GetCostLoanBacklog(DataRow Row)
        {
            string where = Like(Row, "LoanNo", "LoanManName", "DepName", "CostName") + Eq(Row, "HandleState") + Range(Row, "LoanTime") + DepPower();
            return Grid(Row, where, "LoanTime", 1, "view_CM_LoanBacklog_Filter", "Id");
        }

        /// <summary>
        /// 一笔借款的办理记录 (Statue=1)
        /// </summary>
        public string CostLoanBacklogID(DataRow Row)
        {
            return HandleRecords(Row, 1);
        }

        /// <summary>
        /// 待办理的还款
        /// </summary>
        public string GetCostRepaymentBacklog(DataRow Row)
        {
            string where = Like(Row, "LoanNo", "LoanManName", "DepName", "CostName") + Eq(Row, "RepaymentState") + Range(Row, "RepaymentTime") + DepPower();
            return Grid(Row, where, "RepaymentTime", 1, "view_CM_RepaymentBacklog_Filter", "Id");
        }

        /// <summary>
        /// 一笔业务 (Id) 某类 (Statue) 的办理记录
        /// </summary>
        private string HandleRecords(DataRow Row, int statue)
        {
            // statue is an int from the callers here, so concatenating it adds only digits. The
            // business key is read from the row's Id field with Str.
            return QueryJson("SELECT * FROM view_CM_Handle_Filter WHERE HandleBusinessId=@Id AND Statue=" + statue + " ORDER BY HandlingTime", P("@Id", Str(Row, "Id")));
        }
        #endregion
    }
}
