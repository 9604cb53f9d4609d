/*
 * Declares a data-access class for table Tb_CP_Point with key column PointId.
 */
using ELBELIA.Model.Cp;

namespace ELBELIA.BLL.Fault
{
    public class Bll_Tb_CP_Point : BllTable<Tb_CP_Point>
    {
        public Bll_Tb_CP_Point() : base("Tb_CP_Point", "PointId") { }
    }
}
