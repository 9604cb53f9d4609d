// DBComTables.Customer 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.Customer
{
    /// <summary>
    /// Holds only a code and a name and has no CommID, unlike TbHSPRFeesOffSet and
    /// TbHSPRPropertyRightTaxSet, which both carry an int CommID.
    /// </summary>
    [Table("Tb_HSPR_FeesArrearsType")]
    public class TbHSPRFeesArrearsType
    {
        public string ArrearsTypeCode { get; set; }
        public string ArrearsTypeName { get; set; }
    }

    [Table("Tb_HSPR_FeesOffSet")]
    public class TbHSPRFeesOffSet
    {
        public int CommID { get; set; }
        public long IID { get; set; }
        public string OrganCode { get; set; }
    }

    /// <summary>
    /// Like TbHSPRLeaseEngageCalculate, this class exposes nothing but SQLEx, so an instance
    /// carries a where condition and no column values.
    /// </summary>
    [Table("Tb_HSPR_LeaseDeductSettingCondition")]
    public class TbHSPRLeaseDeductSettingCondition
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_LeaseEngageCalculate")]
    public class TbHSPRLeaseEngageCalculate
    {
        public string SQLEx { get; set; }
    }

    [Table("Tb_HSPR_PropertyRightTaxSet")]
    public class TbHSPRPropertyRightTaxSet
    {
        public int CommID { get; set; }
        public int ResideType { get; set; }
        public int SetID { get; set; }
    }
}
