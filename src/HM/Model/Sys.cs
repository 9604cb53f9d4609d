/*
 * Plain row classes for four system tables: report road settings, users, user-role links and work
 * entrusts. They carry no logic, and their nullable int columns such as IsDelete load a database
 * NULL as null. The role and entrust rows refer to users through UserCode strings, the same kind
 * of key as Tb_Sys_User.UserCode.
 */
namespace HM.Model.Sys
{
    /// <summary>表 Tb_Sys_ReportRoadSetting 的行（报表路数设置）</summary>
    public class Tb_Sys_ReportRoadSetting
    {
        public string InfoId { get; set; }
        /// <summary>
        /// RoadXh, StartNo, EndNo and IsMax are all nullable ints, so a row may carry any of them
        /// unset.
        /// </summary>
        public int? RoadXh { get; set; }
        public int? StartNo { get; set; }
        public int? EndNo { get; set; }
        public int? IsMax { get; set; }
        public string Remarks { get; set; }
        public string Note { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_Sys_User 的行（用户）</summary>
    public class Tb_Sys_User
    {
        public string UserCode { get; set; }
        public string UserName { get; set; }
        public string LoginCode { get; set; }
        public string EmployeeCode { get; set; }
        public string DepCode { get; set; }
        public string PassWord { get; set; }
        public string MobileTel { get; set; }
        public string HeadImg { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_Sys_UserRole 的行（用户角色）</summary>
    public class Tb_Sys_UserRole
    {
        public string UserRoleCode { get; set; }
        public string UserCode { get; set; }
        public string RoleCode { get; set; }
    }

    /// <summary>表 Tb_Sys_WorkEntrust 的行（工作委托）</summary>
    public class Tb_Sys_WorkEntrust
    {
        public string EntrustCode { get; set; }
        public string UserCode { get; set; }
        /// <summary>
        /// ToUserCode holds a second user code next to UserCode, so one entrust row links two
        /// users.
        /// </summary>
        public string ToUserCode { get; set; }
        public string HisRoleCode { get; set; }
        public string HisLeaderInfoId { get; set; }
        public int? IsDelete { get; set; }
    }
}
