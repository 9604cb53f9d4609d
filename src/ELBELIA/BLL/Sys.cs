/*
 * Declares the department data-access class, keyed by DepCode.
 */
using ELBELIA.Model.Sys;

namespace ELBELIA.BLL.Sys
{
    public class Bll_Tb_Sys_Department : BllTable<Tb_Sys_Department>
    {
        public Bll_Tb_Sys_Department() : base("Tb_Sys_Department", "DepCode") { }
    }
}
