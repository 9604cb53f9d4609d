// DBComTables.BasicInfo 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.BasicInfo
{
    /// <summary>
    /// CommID and the other ids are long here, while most Charges table classes type CommID as int.
    /// Moving a value from here into those classes needs an explicit cast.
    /// </summary>
    [Table("Tb_HSPR_CommunityServiceMatching")]
    public class TbHSPRCommunityServiceMatching
    {
        public long CommID { get; set; }
        public long ScID { get; set; }
        public string ScLinkMan { get; set; }
        public string ScLinkPhone { get; set; }
        public string ScName { get; set; }
        public long ScTyCode { get; set; }
        public long ScType { get; set; }
    }

    [Table("Tb_HSPR_ServPerson")]
    public class TbHSPRServPerson
    {
        public long CommID { get; set; }
        public long PersonID { get; set; }
        public string PersonName { get; set; }
        public string PersonSign { get; set; }
        public string Tel { get; set; }
    }
}
