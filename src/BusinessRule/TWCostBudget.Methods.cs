/*
 * Thin cost-budget wrappers: each method passes its own name via nameof, along with a row object
 * or a scalar code. The one filter goes to the inherited Table and returns a DataTable; the writes
 * go to Exec.
 */
using System;
using System.Data;

namespace BusinessRule
{
    // TWCostBudget：成本预算各方法（存储过程名见 ProcRule）
    public partial class TWCostBudget
    {
        public DataTable ContractTypeFilter(ref DBComTables.CostBudget.TbCostBudgetContractType row)
            => Table(nameof(ContractTypeFilter), row);

        public void ContractTypeInsert(ref DBComTables.CostBudget.TbCostBudgetContractType row)
            => Exec(nameof(ContractTypeInsert), row);

        public void ContractTypeUpdate(ref DBComTables.CostBudget.TbCostBudgetContractType row)
            => Exec(nameof(ContractTypeUpdate), row);

        /// <summary>
        /// Deletes by the string code alone, while the insert and update take a whole row.
        /// </summary>
        public void CostChangeTypeDelete(string Code)
            => Exec(nameof(CostChangeTypeDelete), Code);

        public void CostChangeTypeInsert(ref DBComTables.CostBudget.TbCostBudgetCostChangeType row)
            => Exec(nameof(CostChangeTypeInsert), row);

        public void CostChangeTypeUpdate(ref DBComTables.CostBudget.TbCostBudgetCostChangeType row)
            => Exec(nameof(CostChangeTypeUpdate), row);
    }
}
