/*
 * Serves payment approvals: their list and payment lines, deletion of unaudited ones, recording a
 * payment handling, and the checks that forms run before they submit. SavePaymentApprovalHandle
 * links fund handling to approvals by writing a Tb_CM_Handle row with HandleBusinessId set to the
 * PayId and Statue 3. GetPaymentDetailsID reads back records of that kind. The validators turn
 * COUNT queries into the strings "true" or "false".
 */
using System;
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 成本管理: 付款审批 (Tb_CM_PayApproval) 与其办理
    /// </summary>
    public partial class CsCost : PubInfo
    {
        #region 付款审批
        public string GetPayList(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Like(Row, "PayNo", "ContractName", "CostName", "DepName", "SupplierName")
                + Eq(Row, "Statue", "CostId") + Range(Row, "StartTime") + DepPower();
            return Grid(Row, where, "StartTime", 1, "view_CM_PayApproval_Filter", "PayId");
        }

        /// <summary>
        /// 付款审批的付款明细 (合同收费标准或科目)
        /// </summary>
        public string GetPayChargeList(DataRow Row)
        {
            string where = Eq(Row, "PayId", "CId", "CostId", "CsId") + Range(Row, "PayMonth");
            return Grid(Row, where, "PayMonth", 0, "view_CM_PayCharge_Filter", "Id");
        }

        /// <summary>
        /// 删除付款审批: 审核中、已审核的不能删除
        /// </summary>
        public string DelPaymenApproval(DataRow Row)
        {
            return DelUnaudited(Row, "Tb_CM_PayApproval", "PayId");
        }

        /// <summary>
        /// 付款办理: 记办理记录 (Statue=3), 付款审批记办理人
        /// </summary>
        public string SavePaymentApprovalHandle(DataRow Row)
        {
            string payId = Key(Row, "PayId");
            // The approval is loaded first, so an unknown PayId returns "false" before any
            // handling record is written.
            M_PayApproval = B_PayApproval.GetModel(payId);
            if (M_PayApproval == null)
                return "false";
            AppGlobal.FillModel(Row, M_Handle);
            // These three fields are set after FillModel, so the row cannot override the new key,
            // the link to the approval or the payment kind.
            M_Handle.HandleId = Guid.NewGuid().ToString();
            M_Handle.HandleBusinessId = payId;
            M_Handle.Statue = 3;
            B_Handle.Add(M_Handle);
            // The transactor stored on the approval is the logged-in user, not a value from the
            // row.
            M_PayApproval.Transactor = bp.LoginUserCode;
            B_PayApproval.Update(M_PayApproval);
            return "true";
        }

        /// <summary>
        /// 部门的该科目是否有在执行的合同 (有则走合同付款): true / false
        /// </summary>
        public string ValidatePayDepartmentIsContractFees(DataRow Row)
        {
            // Closed contracts (IsEnd 1, as set by CloseContract) and unaudited ones are not
            // counted, while a NULL IsEnd counts as open.
            decimal n = Num("SELECT COUNT(1) FROM Tb_CM_Contract WHERE ISNULL(IsDelete,0)=0 AND ISNULL(IsEnd,0)=0 AND Statue='已审核' AND DepCode=@DepCode AND CsId=@CsId",
                P("@DepCode", Str(Row, "DepCode")), P("@CsId", Str(Row, "CsId")));
            return n > 0 ? "true" : "false";
        }

        /// <summary>
        /// 凭证号未用过 (其他办理记录) 时 true
        /// </summary>
        public string ValidateVoucherCode(DataRow Row)
        {
            // Records of the same business are excluded, so one payment may reuse its voucher
            // number across several handlings.
            decimal n = Num("SELECT COUNT(1) FROM Tb_CM_Handle WHERE VoucherNo=@VoucherNo AND HandleBusinessId<>@Id",
                P("@VoucherNo", Str(Row, "VoucherNo")), P("@Id", Str(Row, "Id")));
            return n > 0 ? "false" : "true";
        }

        /// <summary>
        /// 登录用户的角色可见的部门
        /// </summary>
        public string getCostPower(DataRow Row)
        {
            // A role matches when its code occurs anywhere within the LoginRoles string, and
            // DISTINCT returns each DepCode once.
            return QueryJson("SELECT DISTINCT DepCode FROM Tb_Sys_DepartmentRolePope WHERE CHARINDEX(RoleCode,@Roles)>0", P("@Roles", Bp.LoginRoles));
        }
        #endregion
    }
}
