/*
 * Row class for Tb_Sys_Department with plain auto-properties. Sort and IsHide are int?, so a
 * department with neither set reads null for both rather than 0.
 */
namespace ELBELIA.Model.Sys
{
    /// <summary>表 Tb_Sys_Department 的行</summary>
    public class Tb_Sys_Department
    {
        public string DepCode { get; set; }
        public string DepName { get; set; }
        public string DepNum { get; set; }
        public string DepType { get; set; }
        public int? IsHide { get; set; }
        public string Memo { get; set; }
        public string OrganType { get; set; }
        public string Principal { get; set; }
        public int? Sort { get; set; }
        public string SortDepCode { get; set; }
    }
}
