/*
 * Row classes for contract changes, contract stops and pay approvals. Each is a plain set of
 * properties, and the nullable DateTime? and int? types let a property stay empty where a column
 * holds no value.
 */
using System;

namespace HM.Model.Cost
{
    /// <summary>表 Tb_CM_ContractChange 的行（合同变更）</summary>
    public class Tb_CM_ContractChange
    {
        public string ChangeId { get; set; }
        public string CId { get; set; }
        public string ChangeReason { get; set; }
        public DateTime? ChangeTime { get; set; }
        public string Statue { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_CM_ContractStop 的行（合同终止）</summary>
    public class Tb_CM_ContractStop
    {
        public string CStopId { get; set; }
        public string Statue { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_CM_PayApproval 的行（付款审批）</summary>
    public class Tb_CM_PayApproval
    {
        public string PayId { get; set; }
        public string Statue { get; set; }
        public string Transactor { get; set; }
    }
}
