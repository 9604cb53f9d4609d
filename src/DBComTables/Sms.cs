// DBComTables.Sms 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.Sms
{
    /// <summary>
    /// TbSmsInfo has no SQLEx property, so a query built from it cannot carry the extra where
    /// condition that other classes here allow.
    /// </summary>
    [Table("Tb_Sms_Info")]
    public class TbSmsInfo
    {
        public int CommID { get; set; }
        public long IID { get; set; }
        public string InfoTitle { get; set; }
        public string OrganCode { get; set; }
    }

    /// <summary>
    /// StartDate and EndDate are strings, so any date parsing is left to the callers.
    /// </summary>
    [Table("Tb_Sms_Limit")]
    public class TbSmsLimit
    {
        public int CommID { get; set; }
        public int Counts { get; set; }
        public string EndDate { get; set; }
        public long IID { get; set; }
        public string OrganCode { get; set; }
        public string StartDate { get; set; }
    }
}
