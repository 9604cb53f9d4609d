// DBComTables.Corp 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
using System;

namespace DBComTables.Corp
{
    /// <summary>
    /// AdvsID is a long key while CorpID is an int, the same int type every Corp class here uses
    /// for CorpID; both start at 0 on a new instance.
    /// </summary>
    [Table("Tb_Corp_Advertisement")]
    public class TbCorpAdvertisement
    {
        public long AdvsID { get; set; }
        public string AdvsName { get; set; }
        public string AdvsType { get; set; }
        public int CorpID { get; set; }
    }

    /// <summary>
    /// Holds only the two int keys and has no SQLEx, so a query through this entity cannot carry an
    /// extra where condition the way TbCorpCooperate can.
    /// </summary>
    [Table("Tb_Corp_Contact")]
    public class TbCorpContact
    {
        public int ContractID { get; set; }
        public int CorpID { get; set; }
    }

    /// <summary>
    /// IID is long here but string in TbCorpJobCandidate and TbCorpJobPublished, so an IID value
    /// cannot be copied between these classes without conversion.
    /// </summary>
    [Table("Tb_Corp_Cooperate")]
    public class TbCorpCooperate
    {
        public string CooperateName { get; set; }
        public int CorpID { get; set; }
        public long IID { get; set; }
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// IssueDate is DateTime? and stays null until set, while HitCount and Recommended are int and
    /// start at 0, so an unset Recommended cannot be told apart from an explicit 0.
    /// </summary>
    [Table("Tb_Corp_InfoDynamic")]
    public class TbCorpInfoDynamic
    {
        public int CorpID { get; set; }
        public string Heading { get; set; }
        public int HitCount { get; set; }
        public long InfoID { get; set; }
        public string InfoSource { get; set; }
        public DateTime? IssueDate { get; set; }
        public int Recommended { get; set; }
        public string SQLEx { get; set; }
        public string TypeCode { get; set; }
    }

    /// <summary>
    /// Has the same CorpID, Heading, InfoID, IssueDate, Recommended and SQLEx members as
    /// TbCorpInfoDynamic, but no HitCount, InfoSource or TypeCode.
    /// </summary>
    [Table("Tb_Corp_InfoDynamicVedio")]
    public class TbCorpInfoDynamicVedio
    {
        public int CorpID { get; set; }
        public string Heading { get; set; }
        public long InfoID { get; set; }
        public DateTime? IssueDate { get; set; }
        public int Recommended { get; set; }
        public string SQLEx { get; set; }
    }

    [Table("Tb_Corp_Introduction")]
    public class TbCorpIntroduction
    {
        public int CorpID { get; set; }
        public string InfoContent { get; set; }
        public long InfoID { get; set; }
    }

    [Table("Tb_Corp_JobCandidate")]
    public class TbCorpJobCandidate
    {
        public int CorpID { get; set; }
        public string IID { get; set; }
        public string SQLEx { get; set; }
        public string zwgw { get; set; }
    }

    [Table("Tb_Corp_JobPublished")]
    public class TbCorpJobPublished
    {
        public int CorpID { get; set; }
        public string IID { get; set; }
        public string JobsName { get; set; }
        public string SQLEx { get; set; }
    }

    [Table("Tb_Corp_MagazineType")]
    public class TbCorpMagazineType
    {
        public int CorpID { get; set; }
        public string TypeCode { get; set; }
        public string TypeName { get; set; }
    }

    [Table("Tb_Corp_RelationConnect")]
    public class TbCorpRelationConnect
    {
        public int CorpID { get; set; }
        public long IID { get; set; }
        public string SQLEx { get; set; }
        public string WebName { get; set; }
    }

    /// <summary>
    /// IsDelete, RegType, CommNum and MobileSnum are int and default to 0 on a new instance;
    /// SysVersion is a plain string with no format checked here.
    /// </summary>
    [Table("Tb_System_Corp")]
    public class TbSystemCorp
    {
        public int CommNum { get; set; }
        public int CorpID { get; set; }
        public int IsDelete { get; set; }
        public string LoginCode { get; set; }
        public string LoginPassWD { get; set; }
        public int MobileSnum { get; set; }
        public int RegType { get; set; }
        public string SQLEx { get; set; }
        public string SysVersion { get; set; }
    }
}
