/*
 * Supplies the pieces a lease contract fee calculation needs: the customer/room/fee combinations
 * of a contract, the period and price of each combination from its dated settings, price
 * increases, monthly split dates, and the insert of each computed fee. GetComputeCust gives the
 * combinations. GetPeriod and GetPrice each reread one combination's settings through
 * LeaseSettings, ordered by BeginDate, and report back through ref parameters. Dates pass between
 * methods as yyyy-MM-dd HH:mm:ss text and are parsed with StrToDate. When a fee is written,
 * FeeDate turns any date in 1900 or earlier into NULL.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using HM.DBUtility;

namespace Libraries
{
    /// <summary>
    /// 租赁合同费用计算（CaluFee）用到的单价、分段、期间与写费用
    /// </summary>
    public partial class RoomRental : PubInfo
    {
        /// <summary>
        /// 递增一次后的单价：IncreType 1（累计型）每次加 IncreRate 元；
        /// 其他（连续型）在当前单价上递增 IncreRate%，如 100 递增 5 得 105，再递增得 110.25
        /// </summary>
        private decimal GetIncrePrice(int IncreType, decimal ContPrice, decimal IncreRate)
        {
            // With IncreType 1 the rate is an amount, not a percent, so repeated calls grow
            // linearly: 100, 105, 110 for IncreRate 5. No rounding is applied to either result.
            if (IncreType == 1)
                return ContPrice + IncreRate;
            return ContPrice * (1 + IncreRate / 100m);
        }

        /// <summary>
        /// 分段截止日：DivDay 为 0 时是 Date 所在月的月末；否则是 Date 当天或之后的第一个 DivDay 日
        /// （大于月末时取月末），如 3 月 20 日、DivDay 25 得 3 月 25 日，3 月 26 日得 4 月 25 日
        /// </summary>
        private DateTime GetDivDate(DateTime Date, int DivDay)
        {
            // DivDay 0 or below gives month end: 10 February in a leap year yields the 29th.
            DateTime month = new DateTime(Date.Year, Date.Month, 1);
            if (DivDay <= 0)
                return month.AddMonths(1).AddDays(-1);
            DateTime div = AppGlobal.AddMonth(month, DivDay, 0);
            // Only the date part is compared. On DivDay itself the same day is returned; once it
            // has passed, next month's DivDay is used.
            return div.Date >= Date.Date ? div : AppGlobal.AddMonth(month, DivDay, 1);
        }

        /// <summary>
        /// 合同计费设置中的 客户、房屋、费项 组合（CustID、RoomID、CostID 各一列，不重复）
        /// </summary>
        private DataTable GetComputeCust(long ContID)
        {
            // DISTINCT gives one row per combination however many dated segments it has.
            return new DbHelperSQLP(Bp.LoginSQLConnStr).Query("SELECT DISTINCT CustID, RoomID, CostID FROM Tb_HSPR_LeaseContractSetting WHERE ContID = @ContID ORDER BY CustID, RoomID, CostID",
                new SqlParameter("@ContID", ContID)).Tables[0];
        }

        /// <summary>
        /// 一个 客户、房屋、费项 的计费期间：各段设置中最早的开始日、最晚的结束日、最早的应收日
        /// （yyyy-MM-dd HH:mm:ss）；没有设置时三者都为空串
        /// </summary>
        private void GetPeriod(long ContID, long CustID, long RoomID, long CostID, ref string CaluStartDate, ref string CaluEndDate, ref string CaluDueDate)
        {
            // A missing or NULL date is skipped for that column only, so a segment without EndDate
            // still counts toward the start.
            DateTime? begin = null, end = null, due = null;
            foreach (DataRow dr in LeaseSettings(ContID, CustID, RoomID, CostID).Rows)
            {
                DateTime? b = SettingDate(dr, "BeginDate"), e = SettingDate(dr, "EndDate"), d = SettingDate(dr, "DueDate");
                if (b != null && (begin == null || b < begin)) begin = b;
                if (e != null && (end == null || e > end)) end = e;
                if (d != null && (due == null || d < due)) due = d;
            }
            // Segments from 1 January to 30 June and from 1 July to 31 December give start 1
            // January and end 31 December.
            CaluStartDate = begin == null ? "" : begin.Value.ToString("yyyy-MM-dd HH:mm:ss");
            CaluEndDate = end == null ? "" : end.Value.ToString("yyyy-MM-dd HH:mm:ss");
            CaluDueDate = due == null ? "" : due.Value.ToString("yyyy-MM-dd HH:mm:ss");
        }

        /// <summary>
        /// 一个 客户、房屋、费项 在 Date 的计费单价。IsBegin 为真：取 Date 时生效的一段（开始日不晚于 Date 的最后一段），
        /// PriceDate 为该段开始日。IsBegin 为假（Date 为月初）：该月内（Date 之后、一个月之内）有新一段开始时取新一段，
        /// PriceDate 为其开始日（调价日）；否则取 Date 时生效的一段，PriceDate 为空串。
        /// 没有可取的一段时各值不变。
        /// </summary>
        private void GetPrice(long ContID, long CustID, long RoomID, long CostID, string Date, bool IsBegin, ref string PriceDate, ref int IncreType, ref decimal ContNum, ref decimal ContPrice, ref decimal IncreRate)
        {
            DateTime date = AppGlobal.StrToDate(Date);
            DataRow use = null;
            DateTime? useBegin = null;
            bool change = false;
            foreach (DataRow dr in LeaseSettings(ContID, CustID, RoomID, CostID).Rows)
            {
                DateTime? begin = SettingDate(dr, "BeginDate");
                if (begin == null)
                    continue;
                // Each segment that has begun by date qualifies; when IsBegin is false, so does
                // one beginning within the month after date. A later qualifying segment overwrites
                // an earlier one.
                if (begin <= date || (!IsBegin && begin < date.AddMonths(1)))
                {
                    use = dr;
                    useBegin = begin;
                    change = begin > date;
                }
                // The loop stops at the first segment beginning on or after date. With segments
                // from 1 Jan, 15 Mar and 20 Mar, date 1 Mar and IsBegin false, Jan is taken, then
                // 15 Mar replaces it and ends the loop. PriceDate is 15 Mar, and the 20 Mar change
                // is not seen.
                if (begin >= date)
                    break;
            }
            // PriceDate is reset even when nothing qualifies, while the other ref values keep what
            // the caller passed in.
            PriceDate = use != null && (IsBegin || change) ? useBegin.Value.ToString("yyyy-MM-dd HH:mm:ss") : "";
            if (use == null)
                return;
            IncreType = AppGlobal.StrToInt(use["IncreType"].ToString());
            ContNum = AppGlobal.StrToDec(use["ContNum"].ToString());
            ContPrice = AppGlobal.StrToDec(use["ContPrice"].ToString());
            IncreRate = AppGlobal.StrToDec(use["IncreRate"].ToString());
        }

        /// <summary>
        /// 写一笔计算出的合同费用：Tb_HSPR_AuditingLeaseConFees 的一行，未审核（IsAudit 0），
        /// 由合同审核（或不需审核时 LeaseConFeesCalc 直接审核）转为费用；IsAuditing 记合同是否须审核。
        /// IID 按小区编号：该小区最大 IID 加 1，第一行为 CommID × 100000000 + 1
        /// </summary>
        private void InsertFee(bool bIsAuditing, long ContID, int CommID, long CostID, long CustID, long RoomID, string FeesDueDate, string FeesStateDate, string FeesEndDate, decimal DueAmount, string Remark, string UserCode, string Comment, long SetID)
        {
            // IID is computed inside the same INSERT … SELECT. An aggregate without GROUP BY
            // returns one row even when nothing matches, so the first fee of a community still
            // inserts with CommID × 100000000 + 1. The CAST to bigint matters: CommID 22 gives
            // 2200000001, beyond int range.
            string sql = "INSERT INTO Tb_HSPR_AuditingLeaseConFees (IID, CommID, ContID, SetID, CustID, RoomID, CostID, FeesDueDate, FeesStateDate, FeesEndDate, DueAmount, Remark, Comment, UserCode, AddDate, IsAuditing, IsAudit, IsDelete)"
                + " SELECT ISNULL(MAX(IID) + 1, @CommID * CAST(100000000 AS bigint) + 1), @CommID, @ContID, @SetID, @CustID, @RoomID, @CostID, @FeesDueDate, @FeesStateDate, @FeesEndDate, @DueAmount, @Remark, @Comment, @UserCode, GETDATE(), @IsAuditing, 0, 0"
                + " FROM Tb_HSPR_AuditingLeaseConFees WHERE CommID = @CommID";
            // Null Remark, Comment and UserCode are stored as empty strings, and the three dates
            // go through FeeDate.
            new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql,
                new SqlParameter("@CommID", CommID), new SqlParameter("@ContID", ContID), new SqlParameter("@SetID", SetID),
                new SqlParameter("@CustID", CustID), new SqlParameter("@RoomID", RoomID), new SqlParameter("@CostID", CostID),
                new SqlParameter("@FeesDueDate", FeeDate(FeesDueDate)), new SqlParameter("@FeesStateDate", FeeDate(FeesStateDate)),
                new SqlParameter("@FeesEndDate", FeeDate(FeesEndDate)), new SqlParameter("@DueAmount", DueAmount),
                new SqlParameter("@Remark", Remark ?? ""), new SqlParameter("@Comment", Comment ?? ""),
                new SqlParameter("@UserCode", UserCode ?? ""), new SqlParameter("@IsAuditing", bIsAuditing ? 1 : 0));
        }

        /// <summary>
        /// 一个 客户、房屋、费项 的各段计费设置，按开始日排序
        /// </summary>
        private DataTable LeaseSettings(long ContID, long CustID, long RoomID, long CostID)
        {
            // Each call runs a fresh query, so GetPeriod and GetPrice read the settings
            // separately.
            return new DbHelperSQLP(Bp.LoginSQLConnStr).Query("SELECT BeginDate, EndDate, DueDate, ContNum, ContPrice, IncreType, IncreRate FROM Tb_HSPR_LeaseContractSetting"
                + " WHERE ContID = @ContID AND CustID = @CustID AND RoomID = @RoomID AND CostID = @CostID ORDER BY BeginDate",
                new SqlParameter("@ContID", ContID), new SqlParameter("@CustID", CustID), new SqlParameter("@RoomID", RoomID), new SqlParameter("@CostID", CostID)).Tables[0];
        }

        private static DateTime? SettingDate(DataRow dr, string column)
        {
            // A missing column or a DBNull value gives null, which the callers treat as no date.
            object v = dr.Table.Columns.Contains(column) ? dr[column] : null;
            return v is DateTime ? (DateTime?)v : null;
        }

        /// <summary>
        /// 费用日期文字（CaluFee 中有按当前区域写的）转为日期参数，不是日期时为 NULL
        /// </summary>
        private static object FeeDate(string value)
        {
            // A result dated 1900 or earlier is written as NULL instead of a date.
            DateTime d = AppGlobal.StrToDate(value);
            return d.Year <= 1900 ? (object)DBNull.Value : d;
        }
    }
}
