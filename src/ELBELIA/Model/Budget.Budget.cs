/*
 * Runs the stored procedures that follow budget approvals, each through one private helper on the
 * current private connection.
 */
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;

namespace ELBELIA.Model.Budget
{
    /// <summary>预算审批通过后的数据处理（存储过程）</summary>
    public class Budget
    {
        /// <summary>预算调整 changeId 审核通过：把调整写入预算（Proc_Budget_ChangeUpdate）</summary>
        public void BudgetChangeUpdate(string changeId)
        {
            // A null changeId reaches the procedure as DBNull, since the helper converts null
            // input values.
            Run("Proc_Budget_ChangeUpdate", new SqlParameter("@ChangeID", changeId));
        }

        /// <summary>预算编制审核通过：重算该公司该年度的执行数（Proc_Budget_UpdateImplementData）</summary>
        public void Budget_UpdateImplementData(string budgetCompany, string budgetYear)
        {
            Run("Proc_Budget_UpdateImplementData", new SqlParameter("@BudgetCompany", budgetCompany), new SqlParameter("@BudgetYear", budgetYear));
        }

        /// <summary>
        /// Builds a helper on the connection string current at call time and discards the row count
        /// and return value, so only exceptions report failure.
        /// </summary>
        private static void Run(string procedure, params SqlParameter[] parameters)
        {
            int rows;
            new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure(procedure, parameters, out rows);
        }
    }
}
