/*
 * Data-access classes for departments, report road settings, users, user roles and work
 * delegation. Each only passes its table name and key column to the base class. Those with a
 * Model.Sys row class use BllTable<T>, while departments use the untyped BllTable.
 */
using HM.Model.Sys;

namespace HM.BLL.Sys
{
    /// <summary>部门</summary>
    public class Bll_Tb_Sys_Department : BllTable
    {
        public Bll_Tb_Sys_Department() : base("Tb_Sys_Department", "DepCode") { }
    }

    /// <summary>报表路数设置</summary>
    public class Bll_Tb_Sys_ReportRoadSetting : BllTable<Tb_Sys_ReportRoadSetting>
    {
        public Bll_Tb_Sys_ReportRoadSetting() : base("Tb_Sys_ReportRoadSetting", "InfoId") { }
    }

    /// <summary>用户</summary>
    public class Bll_Tb_Sys_User : BllTable<Tb_Sys_User>
    {
        public Bll_Tb_Sys_User() : base("Tb_Sys_User", "UserCode") { }
    }

    /// <summary>用户角色</summary>
    public class Bll_Tb_Sys_UserRole : BllTable<Tb_Sys_UserRole>
    {
        public Bll_Tb_Sys_UserRole() : base("Tb_Sys_UserRole", "UserRoleCode") { }
    }

    /// <summary>工作委托</summary>
    public class Bll_Tb_Sys_WorkEntrust : BllTable<Tb_Sys_WorkEntrust>
    {
        public Bll_Tb_Sys_WorkEntrust() : base("Tb_Sys_WorkEntrust", "EntrustCode") { }
    }
}
