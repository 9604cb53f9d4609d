// DBComTables.Sys 的表类: 每个类代表 [Table] 所写的表, 属性是调用方用到的列 (SQLEx 不是列, 是查询时附加的 where 条件)。
namespace DBComTables.Sys
{
    /// <summary>
    /// All four code-like columns here are strings, DictionarySort included, so their values keep
    /// their text form instead of being parsed as numbers.
    /// </summary>
    [Table("Tb_Dictionary_Sort")]
    public class TbDictionarySort
    {
        public string DictionaryCode { get; set; }
        public string DictionaryName { get; set; }
        public string DictionarySign { get; set; }
        public string DictionarySort { get; set; }
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// Carries both CommID and CorpID, while other classes in this namespace hold only one of them:
    /// TbSysInfoDesktop has CorpID, and TbSysKnowledge and TbSysKnowledgeType have CommID.
    /// </summary>
    [Table("Tb_HSPR_Community")]
    public class TbHSPRCommunity
    {
        public string Borough { get; set; }
        public string City { get; set; }
        public int CommID { get; set; }
        public string CommName { get; set; }
        public string CommSpell { get; set; }
        public string CommSynchCode { get; set; }
        public int CorpID { get; set; }
        public string CRMCode { get; set; }
        public int IsDelete { get; set; }
        public int Num { get; set; }
        public string OrganCode { get; set; }
        public string Province { get; set; }
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// InfoID is a long and IssueDate a string; with no SQLEx, queries through this class take no
    /// extra where condition.
    /// </summary>
    [Table("Tb_Sys_InfoDesktop")]
    public class TbSysInfoDesktop
    {
        public int CorpID { get; set; }
        public string Heading { get; set; }
        public string InfoContent { get; set; }
        public long InfoID { get; set; }
        public string InfoSource { get; set; }
        public string InfoType { get; set; }
        public string IssueDate { get; set; }
    }

    /// <summary>
    /// KnowTypeCode and KnowTypeName repeat the columns of TbSysKnowledgeType under the same names,
    /// beside the row's own KnowID and KnowCode.
    /// </summary>
    [Table("Tb_Sys_Knowledge")]
    public class TbSysKnowledge
    {
        public int CommID { get; set; }
        public int IsNew { get; set; }
        public string KnowCode { get; set; }
        public string KnowContent { get; set; }
        public string KnowDate { get; set; }
        public long KnowID { get; set; }
        public string KnowName { get; set; }
        public string KnowTypeCode { get; set; }
        public string KnowTypeName { get; set; }
        public string KnowVersion { get; set; }
        public string OrganCode { get; set; }
        /// <summary>
        /// TypeCode here is a long, while TbSysKnowledgeType.TypeCode is an int, so copying it
        /// across needs an explicit cast, and values above 2147483647 do not fit.
        /// </summary>
        public long TypeCode { get; set; }
        public string UserCode { get; set; }
    }

    [Table("Tb_Sys_KnowledgeType")]
    public class TbSysKnowledgeType
    {
        public int CommID { get; set; }
        public string KnowTypeCode { get; set; }
        public string KnowTypeName { get; set; }
        public string OrganCode { get; set; }
        public string PrentKnowTypeCode { get; set; }
        public string SQLEx { get; set; }
        public int TypeCode { get; set; }
    }

    /// <summary>
    /// MsgState and MsgType are ints and SendTime is a string; UserCode uses the same column name
    /// as TbSysUser and TbSysUserRole.
    /// </summary>
    [Table("Tb_Sys_Message")]
    public class TbSysMessage
    {
        public string Content { get; set; }
        public string MessageCode { get; set; }
        public int MsgState { get; set; }
        public string MsgTitle { get; set; }
        public int MsgType { get; set; }
        public string SendMan { get; set; }
        public string SendTime { get; set; }
        public string UserCode { get; set; }
    }

    /// <summary>
    /// OrganCode is the same column name used by TbHSPRCommunity, TbSysKnowledge and
    /// TbSysKnowledgeType; IsComp is an int, not a bool.
    /// </summary>
    [Table("Tb_Sys_Organ")]
    public class TbSysOrgan
    {
        public int IsComp { get; set; }
        public int Num { get; set; }
        public string OrganCode { get; set; }
        public string OrganName { get; set; }
        public string SQLEx { get; set; }
    }

    /// <summary>
    /// RoleCode also appears in TbSysRolePope and TbSysUserRole, and SysRoleCode sits beside it as
    /// a separate string column.
    /// </summary>
    [Table("Tb_Sys_Role")]
    public class TbSysRole
    {
        public string DepCode { get; set; }
        public string DepName { get; set; }
        public string RoleCode { get; set; }
        public string RoleName { get; set; }
        public string SortDepCode { get; set; }
        public string SQLEx { get; set; }
        public string SysRoleCode { get; set; }
    }

    /// <summary>
    /// Holds no SQLEx, unlike TbSysRole and TbSysUserRole around it.
    /// </summary>
    [Table("Tb_Sys_RolePope")]
    public class TbSysRolePope
    {
        public string Functions { get; set; }
        public string PNodeCode { get; set; }
        public string RoleCode { get; set; }
    }

    /// <summary>
    /// Only UserCode and SQLEx are mapped, so callers of this class see no other user column.
    /// </summary>
    [Table("Tb_Sys_User")]
    public class TbSysUser
    {
        public string SQLEx { get; set; }
        public string UserCode { get; set; }
    }

    /// <summary>
    /// UserRoleCode is a column of its own, next to the UserCode and RoleCode pair.
    /// </summary>
    [Table("Tb_Sys_UserRole")]
    public class TbSysUserRole
    {
        public string RoleCode { get; set; }
        public string SQLEx { get; set; }
        public string UserCode { get; set; }
        public string UserRoleCode { get; set; }
    }
}
