// DBComTables.BackSys 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.BackSys
{
    [Table("Tb_System_Community")]
    public class TbSystemCommunity
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_System_SmsAccount")]
    public class TbSystemSmsAccount
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_System_Street")]
    public class TbSystemStreet
    {
        public string SQLEx { get; set; }
    }
}
