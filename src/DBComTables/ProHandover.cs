// DBComTables.ProHandover 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.ProHandover
{
    [Table("Tb_HSPR_HandoverType")]
    public class TbHSPRHandoverType
    {
        public int CommID { get; set; }
        public string HandTypeCode { get; set; }
        public string HandTypeName { get; set; }
        public string SQLEx { get; set; }
    }
}
