// DBComTables.OAWorkFlow 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.OAWorkFlow
{
    /// <summary>
    /// InfoId is long, while DepCode, UserCode and OprLevelCode are strings.
    /// </summary>
    [Table("Tb_WorkFlow_DepartUserOprLevel")]
    public class TbWorkFlowDepartUserOprLevel
    {
        public string DepCode { get; set; }
        public long InfoId { get; set; }
        public string OprLevelCode { get; set; }
        public string SQLEx { get; set; }
        public string UserCode { get; set; }
    }

    /// <summary>
    /// Pid, Sort, IsDelete and SystemSign are int and start at 0 on a new instance, while InfoId is
    /// long.
    /// </summary>
    [Table("Tb_WorkFlow_FlowSort")]
    public class TbWorkFlowFlowSort
    {
        public string DocumentUrl { get; set; }
        public string FlowSortName { get; set; }
        public long InfoId { get; set; }
        public int IsDelete { get; set; }
        public int Pid { get; set; }
        public int Sort { get; set; }
        public string SQLEx { get; set; }
        public int SystemSign { get; set; }
    }

    /// <summary>
    /// Exposes only SQLEx, so an instance carries no column values.
    /// </summary>
    [Table("Tb_WorkFlow_Instance")]
    public class TbWorkFlowInstance
    {
        public string SQLEx { get; set; }
    }
}
