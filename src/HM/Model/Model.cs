/*
 * Column-name constants for Tb_Sys_Department; FieldPid holds the parent column exactly as the
 * table names it, PrentDepCode.
 */
namespace HM.Model
{
    /// <summary>部门表 Tb_Sys_Department 的列名（树形显示用）。</summary>
    public static class Tb_Sys_Department
    {
        public const string FieldDepCode = "DepCode";
        public const string FieldDepName = "DepName";
        public const string FieldPid = "PrentDepCode";
    }
}
