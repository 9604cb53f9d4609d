/*
 * Defines row classes for the contract and cost management tables as plain property bags without
 * behaviour. Rows of several contract-related tables carry a contract CId, and contract types and
 * cost subjects each carry a ParentId. Twelve of the eighteen classes have an int IsDelete. The
 * Sort columns are strings, so ordering them as text puts "10" before "2".
 */
using System;

namespace ELBELIA.Model.Cost
{
    /// <summary>表 Tb_CM_BorrowManager 的行</summary>
    public class Tb_CM_BorrowManager
    {
        public string Account { get; set; }
        public int? AccountNum { get; set; }
        public string BankName { get; set; }
        public string ID { get; set; }
        public string PayType { get; set; }
        /// <summary>
        /// RefundIs and TransactionIs are typed string rather than bool, and their matching times
        /// are nullable DateTime.
        /// </summary>
        public string RefundIs { get; set; }
        public DateTime? RefundTime { get; set; }
        public string RefundType { get; set; }
        public string State { get; set; }
        public string TransactionIs { get; set; }
        public string TransactionMan { get; set; }
        public DateTime? TransactionTime { get; set; }
    }

    /// <summary>表 Tb_CM_Contract 的行</summary>
    public class Tb_CM_Contract
    {
        /// <summary>
        /// Statue is a string here and in Tb_CM_Plan, but an int in Tb_CM_Handle.
        /// </summary>
        public string Statue { get; set; }
        public string CId { get; set; }
        public int IsDelete { get; set; }
        public string ContractNo { get; set; }
        public string StartPerson { get; set; }
        /// <summary>
        /// Not nullable, so an unset StartTime is DateTime.MinValue rather than null, unlike
        /// SignDate.
        /// </summary>
        public DateTime StartTime { get; set; }
        public string ContractName { get; set; }
        /// <summary>
        /// Nullable, so totals over contracts must handle null; lifted addition with a null operand
        /// gives null.
        /// </summary>
        public decimal? ContractMoney { get; set; }
        public string ContractTypeId { get; set; }
        public string DepCode { get; set; }
        /// <summary>
        /// CsId and CostId appear here and on charge rows; CsId shares its name with the key of
        /// Tb_CM_CostSubject.
        /// </summary>
        public string CsId { get; set; }
        public string CostId { get; set; }
        public DateTime? SignDate { get; set; }
    }

    /// <summary>表 Tb_CM_ContractCharge 的行</summary>
    public class Tb_CM_ContractCharge
    {
        public string ChId { get; set; }
        public int IsDelete { get; set; }
        public string CId { get; set; }
        public string CostId { get; set; }
        public string CsId { get; set; }
        /// <summary>
        /// PayMonth is held as text, so month arithmetic needs parsing first.
        /// </summary>
        public string PayMonth { get; set; }
        public decimal? PayMoney { get; set; }
    }

    /// <summary>表 Tb_CM_ContractContent 的行</summary>
    public class Tb_CM_ContractContent
    {
        public string CcId { get; set; }
        public int IsDelete { get; set; }
        public string CId { get; set; }
        public string Content { get; set; }
    }

    /// <summary>表 Tb_CM_ContractEquipment 的行</summary>
    public class Tb_CM_ContractEquipment
    {
        public string CeId { get; set; }
        public int IsDelete { get; set; }
        public string CId { get; set; }
        public string EquipmentName { get; set; }
    }

    /// <summary>表 Tb_CM_ContractExecute 的行</summary>
    public class Tb_CM_ContractExecute
    {
        /// <summary>
        /// CeId is also the key name of the equipment table; the two are separate columns in
        /// different tables.
        /// </summary>
        public string CeId { get; set; }
        public string CId { get; set; }
        public DateTime? ExecuteTime { get; set; }
    }

    /// <summary>表 Tb_CM_ContractFiles 的行</summary>
    public class Tb_CM_ContractFiles
    {
        public string CFilesId { get; set; }
        public int IsDelete { get; set; }
        public string CId { get; set; }
        public string FileName { get; set; }
        public DateTime? UploadTime { get; set; }
    }

    /// <summary>表 Tb_CM_ContractJoinContract 的行</summary>
    public class Tb_CM_ContractJoinContract
    {
        public string JcId { get; set; }
        public int IsDelete { get; set; }
        /// <summary>
        /// Apart from its key and delete flag, only CId is mapped.
        /// </summary>
        public string CId { get; set; }
    }

    /// <summary>表 Tb_CM_ContractPerform 的行</summary>
    public class Tb_CM_ContractPerform
    {
        public string CpId { get; set; }
        public string CId { get; set; }
        /// <summary>
        /// Same shape as the execute rows: key, CId and a nullable time.
        /// </summary>
        public DateTime? PerformTime { get; set; }
    }

    /// <summary>表 Tb_CM_ContractTender 的行</summary>
    public class Tb_CM_ContractTender
    {
        public string CtId { get; set; }
        public int IsDelete { get; set; }
        public string CId { get; set; }
        public string TenderName { get; set; }
        public DateTime? TenderDate { get; set; }
    }

    /// <summary>表 Tb_CM_ContractType 的行</summary>
    public class Tb_CM_ContractType
    {
        public string ContractTypeId { get; set; }
        public int IsDelete { get; set; }
        public string ContractTypeName { get; set; }
        public string ParentId { get; set; }
        public string Sort { get; set; }
    }

    /// <summary>表 Tb_CM_CostSubject 的行</summary>
    public class Tb_CM_CostSubject
    {
        public string CsId { get; set; }
        public int IsDelete { get; set; }
        public string CsCode { get; set; }
        public string CsName { get; set; }
        public string ParentId { get; set; }
        public string LevelCode { get; set; }
        public string Sort { get; set; }
    }

    /// <summary>表 Tb_CM_CostUnitToComm 的行</summary>
    public class Tb_CM_CostUnitToComm
    {
        /// <summary>
        /// Only a delete flag and a key are mapped for each of the two cost-unit link tables.
        /// </summary>
        public int IsDelete { get; set; }
        public string UcId { get; set; }
    }

    /// <summary>表 Tb_CM_CostUnitToDep 的行</summary>
    public class Tb_CM_CostUnitToDep
    {
        public int IsDelete { get; set; }
        public string UdId { get; set; }
    }

    /// <summary>表 Tb_CM_CostWorkFlow 的行</summary>
    public class Tb_CM_CostWorkFlow
    {
        public string Id { get; set; }
        public string CostId { get; set; }
        public string FlowType { get; set; }
        public string WorkFlowId { get; set; }
    }

    /// <summary>表 Tb_CM_Dictionary 的行</summary>
    public class Tb_CM_Dictionary
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string DType { get; set; }
        public string Sort { get; set; }
    }

    /// <summary>表 Tb_CM_Handle 的行</summary>
    public class Tb_CM_Handle
    {
        public string HandleId { get; set; }
        public string HandleBusinessId { get; set; }
        public string VoucherNo { get; set; }
        public string ReceivablesType { get; set; }
        public string OpeningBank { get; set; }
        public string AccountNumber { get; set; }
        public string Mode { get; set; }
        public string SinglePerson { get; set; }
        public string Cashier { get; set; }
        /// <summary>
        /// HandlingTime and PayMoney are not nullable, so unset values read as DateTime.MinValue
        /// and 0.
        /// </summary>
        public DateTime HandlingTime { get; set; }
        public decimal PayMoney { get; set; }
        public string PayDetailId { get; set; }
        public int Statue { get; set; }
        public string Payee { get; set; }
    }

    /// <summary>表 Tb_CM_Plan 的行</summary>
    public class Tb_CM_Plan
    {
        /// <summary>
        /// IsFinal is an int, like IsDelete, rather than a bool.
        /// </summary>
        public int IsFinal { get; set; }
        public string Statue { get; set; }
        public string PlanId { get; set; }
        public int IsDelete { get; set; }
    }
}
