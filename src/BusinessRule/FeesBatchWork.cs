/*
 * Two worker classes each pass their properties to one stored procedure: the calc class fills the
 * batch input rows, and the insert class turns them into fees for the same CommID and
 * SearchUserCode. All properties must be set before dowork, and null strings are sent as empty
 * strings. Only the insert class catches errors and reports them through State and ErrMsg; a
 * failure in the calc class reaches the caller as an exception.
 */
using System;
using System.Data.SqlClient;
using ELBELIA.DBUtility;

namespace BusinessRule
{
    /// <summary>
    /// 费用批量生成的计算：按所选费项、日期与房屋条件算出待新增的费用，
    /// 由存储过程 Proc_HSPR_FeesBatchInput_Calc 写入批量输入表（按 SearchUserCode、CommID 读出）。
    /// </summary>
    public class workInputFeesBatchCalc
    {
        public string SQLConnStr { get; set; }
        public string SearchUserCode { get; set; }
        public int iCommID { get; set; }
        public long iSelCostID { get; set; }
        public long iCustTypeID { get; set; }
        public string inFeesStateDate { get; set; }
        public string inFeesEndDate { get; set; }
        public string inFeesDueDate { get; set; }
        public string inAccountsDueDate { get; set; }
        public int iIsFeesDate { get; set; }
        public int iIsAccDate { get; set; }
        public string RoomSQLEx { get; set; }

        public void dowork()
        {
            // The returned DataSet is discarded, so the only result is what the procedure writes.
            // "ds" is merely the table name for that discarded set.
            new DbHelperSQLP(SQLConnStr).RunProcedure("Proc_HSPR_FeesBatchInput_Calc", new[]
            {
                new SqlParameter("@CommID", iCommID),
                new SqlParameter("@SearchUserCode", SearchUserCode ?? ""),
                new SqlParameter("@CostID", iSelCostID),
                new SqlParameter("@CustTypeID", iCustTypeID),
                new SqlParameter("@FeesStateDate", inFeesStateDate ?? ""),
                new SqlParameter("@FeesEndDate", inFeesEndDate ?? ""),
                new SqlParameter("@FeesDueDate", inFeesDueDate ?? ""),
                new SqlParameter("@AccountsDueDate", inAccountsDueDate ?? ""),
                new SqlParameter("@IsFeesDate", iIsFeesDate),
                new SqlParameter("@IsAccDate", iIsAccDate),
                new SqlParameter("@RoomSQLEx", RoomSQLEx ?? "")
            }, "ds");
        }
    }

    /// <summary>
    /// 费用批量新增：把批量输入表中本用户算出的费用写为正式费用（Proc_HSPR_FeesBatchInput_Ins）。
    /// State：2 成功，3 失败（ErrMsg 为原因）。
    /// </summary>
    public class workInputFeesBatchIns
    {
        public string SQLConnStr { get; set; }
        public string SearchUserCode { get; set; }
        public int iCommID { get; set; }
        public int iIsSplit { get; set; }
        public int State { get; set; }
        public string ErrMsg { get; set; }

        public void dowork()
        {
            // State and ErrMsg are reset on every call, so a reused instance never shows the
            // previous outcome. State is 1 from the start of the call until the procedure finishes
            // or fails.
            State = 1;
            ErrMsg = "";
            try
            {
                new DbHelperSQLP(SQLConnStr).RunProcedure("Proc_HSPR_FeesBatchInput_Ins", new[]
                {
                    new SqlParameter("@CommID", iCommID),
                    new SqlParameter("@SearchUserCode", SearchUserCode ?? ""),
                    new SqlParameter("@IsSplit", iIsSplit)
                }, "ds");
                // This is reached only when the procedure returns without throwing.
                State = 2;
            }
            catch (Exception ex)
            {
                State = 3;
                // Only the message is kept, and nothing is rethrown, so callers learn of a failure
                // solely by checking State.
                ErrMsg = ex.Message;
            }
        }
    }
}
