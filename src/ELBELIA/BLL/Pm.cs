/*
 * Declares the personnel data-access classes, each passing a table name and key column to
 * BllTable; those with a model type use the generic base. Bll_Tb_Pm_Change and
 * Bll_Tb_Pm_PersonList are partial, and their other parts add methods for the _1824 tables and
 * user updates.
 */
using ELBELIA.Model.Pm;

namespace ELBELIA.BLL.Pm
{
    public class Bll_Tb_Pm_Blacklist : BllTable<Tb_Pm_Blacklist>
    {
        public Bll_Tb_Pm_Blacklist() : base("Tb_Pm_Blacklist", "BlacklistId") { }
    }

    public partial class Bll_Tb_Pm_Change : BllTable<Tb_Pm_Change>
    {
        /// <summary>
        /// The _1824 methods of this class go through their own static table object, not through
        /// this Tb_Pm_Change binding.
        /// </summary>
        public Bll_Tb_Pm_Change() : base("Tb_Pm_Change", "Id") { }
    }

    public class Bll_Tb_Pm_DepartSalarySubmit : BllTable
    {
        public Bll_Tb_Pm_DepartSalarySubmit() : base("Tb_Pm_DepartSalarySubmit", "Id") { }
    }

    public partial class Bll_Tb_Pm_PersonList : BllTable<Tb_Pm_PersonList>
    {
        public Bll_Tb_Pm_PersonList() : base("Tb_Pm_PersonList", "Id") { }
    }

    public class Bll_Tb_Pm_PersonListExtend : BllTable<Tb_Pm_PersonListExtend>
    {
        public Bll_Tb_Pm_PersonListExtend() : base("Tb_Pm_PersonListExtend", "PpId") { }
    }

    public class Bll_Tb_Pm_PersonRole : BllTable<Tb_Pm_PersonRole>
    {
        /// <summary>
        /// Keyed by Code rather than an Id column.
        /// </summary>
        public Bll_Tb_Pm_PersonRole() : base("Tb_Pm_PersonRole", "Code") { }
    }

    /// <summary>
    /// The salary classes have no model type and use the untyped base.
    /// </summary>
    public class Bll_Tb_Pm_SalaryData : BllTable
    {
        public Bll_Tb_Pm_SalaryData() : base("Tb_Pm_SalaryData", "Id") { }
    }

    public class Bll_Tb_Pm_SalaryInputData : BllTable
    {
        public Bll_Tb_Pm_SalaryInputData() : base("Tb_Pm_SalaryInputData", "Id") { }
    }

    public class Bll_Tb_Pm_SalaryItem : BllTable
    {
        public Bll_Tb_Pm_SalaryItem() : base("Tb_Pm_SalaryItem", "Id") { }
    }

    public class Bll_Tb_Pm_SalaryTemplateItem : BllTable
    {
        public Bll_Tb_Pm_SalaryTemplateItem() : base("Tb_Pm_SalaryTemplateItem", "Id") { }
    }
}
