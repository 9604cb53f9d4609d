/*
 * Binds each Tb_CP table to its key column through the BllTable base classes without adding
 * members; all but one class also map a model type, and none passes an alias for paging.
 */
using ELBELIA.Model.Cp;

namespace ELBELIA.BLL.Cp
{
    public class Bll_Tb_CP_Dictionary : BllTable<Tb_CP_Dictionary>
    {
        public Bll_Tb_CP_Dictionary() : base("Tb_CP_Dictionary", "Id") { }
    }

    public class Bll_Tb_CP_Plan : BllTable<Tb_CP_Plan>
    {
        public Bll_Tb_CP_Plan() : base("Tb_CP_Plan", "PlanId") { }
    }

    public class Bll_Tb_CP_Plan_Ambient : BllTable<Tb_CP_Plan_Ambient>
    {
        /// <summary>
        /// The Ambient, Patrol and Safe plan tables use the same key name PlanId as Tb_CP_Plan, so
        /// one id value can be passed to the Exists or GetModel of each class.
        /// </summary>
        public Bll_Tb_CP_Plan_Ambient() : base("Tb_CP_Plan_Ambient", "PlanId") { }
    }

    public class Bll_Tb_CP_Plan_Patrol : BllTable<Tb_CP_Plan_Patrol>
    {
        public Bll_Tb_CP_Plan_Patrol() : base("Tb_CP_Plan_Patrol", "PlanId") { }
    }

    public class Bll_Tb_CP_Plan_Safe : BllTable<Tb_CP_Plan_Safe>
    {
        public Bll_Tb_CP_Plan_Safe() : base("Tb_CP_Plan_Safe", "PlanId") { }
    }

    /// <summary>
    /// No model type, so this class has no Add, Update or GetModel.
    /// </summary>
    public class Bll_Tb_CP_PointObject : BllTable
    {
        public Bll_Tb_CP_PointObject() : base("Tb_CP_PointObject", "ObjId") { }
    }

    public class Bll_Tb_CP_SysPoint : BllTable<Tb_CP_SysPoint>
    {
        public Bll_Tb_CP_SysPoint() : base("Tb_CP_SysPoint", "SysPointId") { }
    }

    public class Bll_Tb_CP_SysPointObject : BllTable<Tb_CP_SysPointObject>
    {
        public Bll_Tb_CP_SysPointObject() : base("Tb_CP_SysPointObject", "SysObjId") { }
    }

    public class Bll_Tb_CP_SysStandard : BllTable<Tb_CP_SysStandard>
    {
        public Bll_Tb_CP_SysStandard() : base("Tb_CP_SysStandard", "SysStandId") { }
    }

    public class Bll_Tb_CP_SysStandardRule : BllTable<Tb_CP_SysStandardRule>
    {
        public Bll_Tb_CP_SysStandardRule() : base("Tb_CP_SysStandardRule", "Id") { }
    }

    public class Bll_Tb_CP_TaskLevel : BllTable<Tb_CP_TaskLevel>
    {
        public Bll_Tb_CP_TaskLevel() : base("Tb_CP_TaskLevel", "LevelId") { }
    }
}
