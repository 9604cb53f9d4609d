// DBComTables.CostBudget 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.CostBudget
{
    /// <summary>
    /// SortCode is a string here, while TbCostBudgetCostChangeType orders by an int Sort that
    /// starts at 0; each class also carries its own string Code.
    /// </summary>
    [Table("Tb_CostBudget_ContractType")]
    public class TbCostBudgetContractType
    {
        public string Code { get; set; }
        public string SortCode { get; set; }
        public string SQLEx { get; set; }
        public string TypeCode { get; set; }
        public string TypeName { get; set; }
    }

    [Table("Tb_CostBudget_CostChangeType")]
    public class TbCostBudgetCostChangeType
    {
        public string Code { get; set; }
        public string CostChangeTypeCode { get; set; }
        public string CostChangeTypeName { get; set; }
        public int Sort { get; set; }
    }
}
