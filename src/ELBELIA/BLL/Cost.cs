/*
 * Binds each cost-management table to its key column through the BllTable base classes, and no
 * class adds members of its own. The classes built on BllTable<T> also map a model type, while the
 * two built on plain BllTable offer only key checks, deletes and lists. No alias is passed, so the
 * paged view is always the bare table name.
 */
using ELBELIA.Model.Cost;

namespace ELBELIA.BLL.Cost
{
    public class Bll_Tb_CM_BorrowManager : BllTable<Tb_CM_BorrowManager>
    {
        public Bll_Tb_CM_BorrowManager() : base("Tb_CM_BorrowManager", "ID") { }
    }

    public class Bll_Tb_CM_Contract : BllTable<Tb_CM_Contract>
    {
        /// <summary>
        /// Key names go into the SQL text exactly as written, here "CId"; only Update's property
        /// lookup ignores letter case.
        /// </summary>
        public Bll_Tb_CM_Contract() : base("Tb_CM_Contract", "CId") { }
    }

    /// <summary>
    /// Plain BllTable, so inserts, updates and model loads are not available through this class.
    /// </summary>
    public class Bll_Tb_CM_CostUnit : BllTable
    {
        public Bll_Tb_CM_CostUnit() : base("Tb_CM_CostUnit", "CostId") { }
    }

    public class Bll_Tb_CM_CostUnitToComm : BllTable<Tb_CM_CostUnitToComm>
    {
        public Bll_Tb_CM_CostUnitToComm() : base("Tb_CM_CostUnitToComm", "UcId") { }
    }

    public class Bll_Tb_CM_CostUnitToDep : BllTable<Tb_CM_CostUnitToDep>
    {
        public Bll_Tb_CM_CostUnitToDep() : base("Tb_CM_CostUnitToDep", "UdId") { }
    }

    public class Bll_Tb_CM_Plan : BllTable<Tb_CM_Plan>
    {
        public Bll_Tb_CM_Plan() : base("Tb_CM_Plan", "PlanId") { }
    }

    /// <summary>
    /// Like Bll_Tb_CM_CostUnit, this class has no model type, so only Exists, Delete and the two
    /// GetList overloads apply.
    /// </summary>
    public class Bll_Tb_CM_PlanCharge_Approve : BllTable
    {
        public Bll_Tb_CM_PlanCharge_Approve() : base("Tb_CM_PlanCharge_Approve", "PcId") { }
    }

    public class Bll_Tb_CM_Handle : BllTable<Tb_CM_Handle>
    {
        public Bll_Tb_CM_Handle() : base("Tb_CM_Handle", "HandleId") { }
    }

    public class Bll_Tb_CM_Dictionary : BllTable<Tb_CM_Dictionary>
    {
        /// <summary>
        /// The key column is Id, so Update needs the model type to have a property named Id in some
        /// letter case, or it throws.
        /// </summary>
        public Bll_Tb_CM_Dictionary() : base("Tb_CM_Dictionary", "Id") { }
    }

    public class Bll_Tb_CM_CostSubject : BllTable<Tb_CM_CostSubject>
    {
        public Bll_Tb_CM_CostSubject() : base("Tb_CM_CostSubject", "CsId") { }
    }

    public class Bll_Tb_CM_ContractType : BllTable<Tb_CM_ContractType>
    {
        public Bll_Tb_CM_ContractType() : base("Tb_CM_ContractType", "ContractTypeId") { }
    }

    public class Bll_Tb_CM_ContractContent : BllTable<Tb_CM_ContractContent>
    {
        public Bll_Tb_CM_ContractContent() : base("Tb_CM_ContractContent", "CcId") { }
    }

    public class Bll_Tb_CM_CostWorkFlow : BllTable<Tb_CM_CostWorkFlow>
    {
        public Bll_Tb_CM_CostWorkFlow() : base("Tb_CM_CostWorkFlow", "Id") { }
    }

    public class Bll_Tb_CM_ContractTender : BllTable<Tb_CM_ContractTender>
    {
        public Bll_Tb_CM_ContractTender() : base("Tb_CM_ContractTender", "CtId") { }
    }

    public class Bll_Tb_CM_ContractCharge : BllTable<Tb_CM_ContractCharge>
    {
        public Bll_Tb_CM_ContractCharge() : base("Tb_CM_ContractCharge", "ChId") { }
    }

    public class Bll_Tb_CM_ContractEquipment : BllTable<Tb_CM_ContractEquipment>
    {
        public Bll_Tb_CM_ContractEquipment() : base("Tb_CM_ContractEquipment", "CeId") { }
    }

    public class Bll_Tb_CM_ContractJoinContract : BllTable<Tb_CM_ContractJoinContract>
    {
        public Bll_Tb_CM_ContractJoinContract() : base("Tb_CM_ContractJoinContract", "JcId") { }
    }

    public class Bll_Tb_CM_ContractFiles : BllTable<Tb_CM_ContractFiles>
    {
        public Bll_Tb_CM_ContractFiles() : base("Tb_CM_ContractFiles", "CFilesId") { }
    }

    public class Bll_Tb_CM_ContractPerform : BllTable<Tb_CM_ContractPerform>
    {
        public Bll_Tb_CM_ContractPerform() : base("Tb_CM_ContractPerform", "CpId") { }
    }

    public class Bll_Tb_CM_ContractExecute : BllTable<Tb_CM_ContractExecute>
    {
        /// <summary>
        /// Shares the key name CeId with Bll_Tb_CM_ContractEquipment, but each class queries only
        /// its own table.
        /// </summary>
        public Bll_Tb_CM_ContractExecute() : base("Tb_CM_ContractExecute", "CeId") { }
    }
}
