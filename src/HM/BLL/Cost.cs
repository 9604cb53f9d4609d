/*
 * Entity table classes for three contract tables. Each one fixes its table name and key column, so
 * callers construct it without arguments and use the inherited BllTable<T> members.
 */
using HM.Model.Cost;

namespace HM.BLL.Cost
{
    /// <summary>合同变更</summary>
    public class Bll_Tb_CM_ContractChange : BllTable<Tb_CM_ContractChange>
    {
        public Bll_Tb_CM_ContractChange() : base("Tb_CM_ContractChange", "ChangeId") { }
    }

    /// <summary>合同终止</summary>
    public class Bll_Tb_CM_ContractStop : BllTable<Tb_CM_ContractStop>
    {
        public Bll_Tb_CM_ContractStop() : base("Tb_CM_ContractStop", "CStopId") { }
    }

    /// <summary>付款审批</summary>
    public class Bll_Tb_CM_PayApproval : BllTable<Tb_CM_PayApproval>
    {
        public Bll_Tb_CM_PayApproval() : base("Tb_CM_PayApproval", "PayId") { }
    }
}
