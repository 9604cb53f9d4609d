// DBComTables.Management 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.Management
{
    [Table("Tb_HSPR_CostStandard")]
    public class TbHSPRCostStandard
    {
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// StanAmount is the only decimal amount. OrderAmount, TotalAmount and CommID are strings, so
    /// sums or comparisons over them need conversion first.
    /// </summary>
    [Table("Tb_Management_Order")]
    public class TbManagementOrder
    {
        public string CommID { get; set; }
        public string OrderAmount { get; set; }
        public string OrderCode { get; set; }
        public int OrderCount { get; set; }
        public string OrderNum { get; set; }
        public string SQLEx { get; set; }
        public decimal StanAmount { get; set; }
        public string StanFormulaName { get; set; }
        public string TotalAmount { get; set; }
    }

    /// <summary>
    /// Besides the int CommID, CommIDs and CommNames are separate strings that are not kept in step
    /// with it here; IsPublish and ServiceState are strings, while IsDelete is int.
    /// </summary>
    [Table("Tb_Management_Service")]
    public class TbManagementService
    {
        public int CommID { get; set; }
        public string CommIDs { get; set; }
        public string CommNames { get; set; }
        public int IsDelete { get; set; }
        public string IsPublish { get; set; }
        public string OrganCode { get; set; }
        public string ServiceCode { get; set; }
        public string ServiceName { get; set; }
        public string ServiceState { get; set; }
        public string ServiceTel { get; set; }
        public int Sort { get; set; }
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// CommID is an int, matching TbManagementService but not the string CommID of
    /// TbManagementOrder.
    /// </summary>
    [Table("Tb_Management_Supplier")]
    public class TbManagementSupplier
    {
        public string BussName { get; set; }
        public int CommID { get; set; }
        public string ContactPhone { get; set; }
        public string OrganCode { get; set; }
        public string SQLEx { get; set; }
        public string SupplierCode { get; set; }
    }

    /// <summary>
    /// Sort is a string here, unlike the int Sort in TbManagementService, so "10" orders before "9"
    /// when sorted as text.
    /// </summary>
    [Table("Tb_Management_Type")]
    public class TbManagementType
    {
        public string Code { get; set; }
        public string Memo { get; set; }
        public string Sort { get; set; }
        public string SortCode { get; set; }
        public string SQLEx { get; set; }
        public string TypeCode { get; set; }
        public string TypeName { get; set; }
    }
}
