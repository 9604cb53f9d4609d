// DBComTables.ScanName 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.ScanName
{
    [Table("Tb_HSPR_BankNoPay")]
    public class TbHSPRBankNoPay
    {
        public int CommID { get; set; }
        public long CostID { get; set; }
        public long CustID { get; set; }
        public int IID { get; set; }
    }

    [Table("Tb_System_BankData")]
    public class TbSystemBankData
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_System_BankInfo")]
    public class TbSystemBankInfo
    {
        public string SQLEx { get; set; }
    }
}
