// DBComTables.CommittedCharges 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.CommittedCharges
{
    [Table("Tb_HSPR_PropertyResideType")]
    public class TbHSPRPropertyResideType
    {
        public string ResideName { get; set; }
        public int ResideType { get; set; }
    }
}
