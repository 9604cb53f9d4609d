/*
 * Holds the budget-control checks. VerificationCostBudgetIsTesting tells whether a control mode is
 * configured. GetMonth builds the SQL sum of monthly budget columns up to a month.
 * CheckBudgetSubjectMoneyBatch merges the selected lines by company, subject and month before
 * handing them to CheckBudgetSubjectMoney. CheckActualPayment applies the shared WithinLimit rule
 * to contract payments.
 */
using System.Data;
using System.Linq;

namespace Libraries
{
    /// <summary>
    /// 成本管理: 预算控制的检查
    /// </summary>
    public partial class CsCost : PubInfo
    {
        #region 预算控制
        /// <summary>
        /// 是否做预算检查: 设了预算控制方式 (Tb_Budget_ControlModel 一行) 时
        /// </summary>
        private bool VerificationCostBudgetIsTesting()
        {
            // The result is true only when exactly one row exists. Zero rows or several rows both
            // give false.
            return Query("SELECT * FROM Tb_Budget_ControlModel").Rows.Count == 1;
        }

        /// <summary>
        /// 预算列: 1 月到 month 月的预算之和 (季度控制按月份累计, 年度控制传 12)
        /// </summary>
        private string GetMonth(string month)
        {
            // The month is clamped to 1..12, so "0" gives 1 and "15" gives 12. With "3", three
            // ISNULL(C.<month column>,0) terms are joined with "+" inside parentheses. The column
            // names come from AppGlobal.GetMonthStr.
            int m = System.Math.Max(1, System.Math.Min(12, AppGlobal.StrToInt(month)));
            return "(" + string.Join("+", Enumerable.Range(1, m).Select(i => "ISNULL(C." + AppGlobal.GetMonthStr(i.ToString()) + ",0)")) + ")";
        }

        /// <summary>
        /// 批量检查: 同一公司、科目、月份的明细金额相加后, 同 CheckBudgetSubjectMoney
        /// </summary>
        public string CheckBudgetSubjectMoneyBatch(DataRow Row)
        {
            DataTable lines = JSONHelper.JsonToDataTable(Str(Row, "selected"));
            // An empty selection returns "D" without running any budget check.
            if (lines.Rows.Count == 0)
                return "D";
            DataTable sum = lines.Clone();
            foreach (DataRow line in lines.Rows)
            {
                // This is a linear search over the rows merged so far. The key is CostId, CsId and
                // PayMonth, each compared as a string.
                DataRow same = sum.Rows.Cast<DataRow>().FirstOrDefault(r => r["CostId"].ToString() == line["CostId"].ToString()
                    && r["CsId"].ToString() == line["CsId"].ToString() && r["PayMonth"].ToString() == line["PayMonth"].ToString());
                if (same == null)
                    sum.ImportRow(line);
                else
                    same["PayMoney"] = (AppGlobal.StrToDec(same["PayMoney"].ToString()) + AppGlobal.StrToDec(line["PayMoney"].ToString())).ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            // The request row is copied into a cloned table, so replacing "selected" does not
            // change the caller's Row.
            DataTable one = Row.Table.Clone();
            DataRow batch = one.Rows.Add(Row.ItemArray);
            batch["selected"] = JSONHelper.FromDataTable(sum);
            // The result is whatever CheckBudgetSubjectMoney returns for the merged lines.
            return CheckBudgetSubjectMoney(batch);
        }

        /// <summary>
        /// 实付检查: 合同 CId 已付 (不含本条 ChId) 加本次 PayMoney 不超过合同金额时 true
        /// </summary>
        public string CheckActualPayment(DataRow Row)
        {
            // Contract CId caps the total at ContractMoney. The total is the other non-deleted
            // Tb_CM_ContractCharge PayMoney values, excluding this ChId, plus this PayMoney.
            return WithinLimit(Row, "Tb_CM_Contract", "CId", "ContractMoney", "Tb_CM_ContractCharge", "ChId", "PayMoney");
        }
        #endregion
    }
}
