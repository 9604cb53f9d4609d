// DBComTables.Common 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
using System;

namespace DBComTables.Common
{
    /// <summary>
    /// AdvsID is a long key. CorpID, IsDelete and Sort are ints that are 0 when not set.
    /// </summary>
    [Table("Tb_Common_Advertisement")]
    public class TbCommonAdvertisement
    {
        public long AdvsID { get; set; }
        public string AdvsName { get; set; }
        public string AdvsType { get; set; }
        public int CorpID { get; set; }
        public int IsDelete { get; set; }
        public int Sort { get; set; }
    }

    /// <summary>
    /// Alongside Content, Title, IssueDate and the reader fields, this class adds OrganCode, Type
    /// and TypeName next to TypeCode. Those are the same fields TbCommonCommonInfoType carries.
    /// </summary>
    [Table("Tb_Common_CommonInfo")]
    public class TbCommonCommonInfo
    {
        public string Content { get; set; }
        public string DepCode { get; set; }
        public long IID { get; set; }
        /// <summary>
        /// IssueDate is a string here, while TbCommonCommunityService types it as a nullable
        /// DateTime.
        /// </summary>
        public string IssueDate { get; set; }
        public string OrganCode { get; set; }
        /// <summary>
        /// Readers are held as paired code and name strings, ReadDepartCode with ReadDepartName and
        /// ReadUserCode with ReadUserName. Nothing in the class keeps each pair in step.
        /// </summary>
        public string ReadDepartCode { get; set; }
        public string ReadDepartName { get; set; }
        public string ReadUserCode { get; set; }
        public string ReadUserName { get; set; }
        public string Title { get; set; }
        public string Type { get; set; }
        public string TypeCode { get; set; }
        public string TypeName { get; set; }
        public string UserName { get; set; }
    }

    [Table("Tb_Common_CommonInfoType")]
    public class TbCommonCommonInfoType
    {
        public string OrganCode { get; set; }
        public string Type { get; set; }
        public string TypeCode { get; set; }
        public string TypeName { get; set; }
    }

    /// <summary>
    /// IssueDate is DateTime? here, so a missing date is null rather than a string as in the other
    /// document classes. InfoId is the long key.
    /// </summary>
    [Table("Tb_Common_CommunityService")]
    public class TbCommonCommunityService
    {
        public string Content { get; set; }
        public string DepCode { get; set; }
        public long InfoId { get; set; }
        public string InfoTypeName { get; set; }
        public int IsDelete { get; set; }
        public DateTime? IssueDate { get; set; }
        public string OrganCode { get; set; }
        public string Title { get; set; }
        public string UserCode { get; set; }
    }

    [Table("Tb_Common_FilesAdjunct")]
    public class TbCommonFilesAdjunct
    {
        /// <summary>
        /// IID is int here, while every other class in this file with an IID types it long. FilPath
        /// is used as the column name stands.
        /// </summary>
        public string AdjunctName { get; set; }
        public string FileExName { get; set; }
        public string FilPath { get; set; }
        public int IID { get; set; }
        public string TypeCode { get; set; }
        public string UserFilesCode { get; set; }
    }

    /// <summary>
    /// FileSharing, Flow and ManageSystem have the same eleven properties. Each has a matching Type
    /// class that holds TypeCode and TypeName.
    /// </summary>
    [Table("Tb_Common_FileSharing")]
    public class TbCommonFileSharing
    {
        public string Content { get; set; }
        public string DepCode { get; set; }
        public long IID { get; set; }
        public string IssueDate { get; set; }
        public string ReadDepartCode { get; set; }
        public string ReadDepartName { get; set; }
        public string ReadUserCode { get; set; }
        public string ReadUserName { get; set; }
        public string Title { get; set; }
        public string TypeCode { get; set; }
        public string UserName { get; set; }
    }

    [Table("Tb_Common_FileSharingType")]
    public class TbCommonFileSharingType
    {
        public string TypeCode { get; set; }
        public string TypeName { get; set; }
    }

    [Table("Tb_Common_Flow")]
    public class TbCommonFlow
    {
        public string Content { get; set; }
        public string DepCode { get; set; }
        public long IID { get; set; }
        public string IssueDate { get; set; }
        public string ReadDepartCode { get; set; }
        public string ReadDepartName { get; set; }
        public string ReadUserCode { get; set; }
        public string ReadUserName { get; set; }
        public string Title { get; set; }
        public string TypeCode { get; set; }
        public string UserName { get; set; }
    }

    [Table("Tb_Common_FlowType")]
    public class TbCommonFlowType
    {
        public string TypeCode { get; set; }
        public string TypeName { get; set; }
    }

    [Table("Tb_Common_ManageSystem")]
    public class TbCommonManageSystem
    {
        public string Content { get; set; }
        public string DepCode { get; set; }
        public long IID { get; set; }
        public string IssueDate { get; set; }
        public string ReadDepartCode { get; set; }
        public string ReadDepartName { get; set; }
        public string ReadUserCode { get; set; }
        public string ReadUserName { get; set; }
        public string Title { get; set; }
        public string TypeCode { get; set; }
        public string UserName { get; set; }
    }

    [Table("Tb_Common_ManageSystemType")]
    public class TbCommonManageSystemType
    {
        public string TypeCode { get; set; }
        public string TypeName { get; set; }
    }

    /// <summary>
    /// Organization and TrustTask hold only a long IID and Content.
    /// </summary>
    [Table("Tb_Common_Organization")]
    public class TbCommonOrganization
    {
        public string Content { get; set; }
        public long IID { get; set; }
    }

    /// <summary>
    /// Paper has none of the reader fields that FileSharing, Flow and ManageSystem carry. It keeps
    /// UserName, DepCode, IssueDate, Title, Content and TypeCode.
    /// </summary>
    [Table("Tb_Common_Paper")]
    public class TbCommonPaper
    {
        public string Content { get; set; }
        public string DepCode { get; set; }
        public long IID { get; set; }
        public string IssueDate { get; set; }
        public string Title { get; set; }
        public string TypeCode { get; set; }
        public string UserName { get; set; }
    }

    [Table("Tb_Common_PaperType")]
    public class TbCommonPaperType
    {
        public string TypeCode { get; set; }
        public string TypeName { get; set; }
    }

    /// <summary>
    /// There are two separate int sort keys, CommNameSort and Sort. Both are 0 when not set, so
    /// rows without them tie.
    /// </summary>
    [Table("Tb_Common_TelList")]
    public class TbCommonTelList
    {
        public string CommName { get; set; }
        public int CommNameSort { get; set; }
        public string CompanyName { get; set; }
        public string Duty { get; set; }
        public long IID { get; set; }
        public string Mark { get; set; }
        public string OprName { get; set; }
        public string Phone { get; set; }
        public int Sort { get; set; }
        public string TelNum { get; set; }
    }

    [Table("Tb_Common_TrustTask")]
    public class TbCommonTrustTask
    {
        public string Content { get; set; }
        public long IID { get; set; }
    }
}
