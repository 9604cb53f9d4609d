/*
 * Binds four budget model types to their tables and key columns through BllTable<T>, so each class
 * has the inherited key lookup, delete, list, paging, insert, update and load, with no alias for
 * paged conditions.
 */
using ELBELIA.Model.Budget;

namespace ELBELIA.BLL.Budget
{
    public class Bll_Tb_Budget_Change : BllTable<Tb_Budget_Change>
    {
        public Bll_Tb_Budget_Change() : base("Tb_Budget_Change", "ChangeID") { }
    }

    public class Bll_Tb_Budget_ChangeDetail : BllTable<Tb_Budget_ChangeDetail>
    {
        public Bll_Tb_Budget_ChangeDetail() : base("Tb_Budget_ChangeDetail", "ChangeDetailID") { }
    }

    public class Bll_Tb_Budget_Implement : BllTable<Tb_Budget_Implement>
    {
        public Bll_Tb_Budget_Implement() : base("Tb_Budget_Implement", "ImplementID") { }
    }

    public class Bll_Tb_Budget_Plan : BllTable<Tb_Budget_Plan>
    {
        public Bll_Tb_Budget_Plan() : base("Tb_Budget_Plan", "PlanID") { }
    }
}
