/*
 * Runs long stored-procedure jobs for lease calculation, lease fees, room statistics, fee searches
 * and payment notices. Each job class takes its inputs as properties, then dowork hands a lambda
 * to WorkBase.Run. Run opens a connection, runs the lambda and records the outcome in State and
 * ErrorMsg instead of throwing. Row-driven jobs walk the first table of myDataSet through Rows,
 * read ids with Long and call Proc once per row on the same open connection. Callers must read
 * State after dowork to learn whether the job failed.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Dapper;

namespace DBComTables
{
    /// <summary>
    /// 后台计算类的共同部分: 在 connStr 上执行存储过程, 成功 State = 2, 出错 State = 3 并记下 ErrorMsg (及错误日志)
    /// </summary>
    public abstract class WorkBase
    {
        /// <summary>
        /// State stays 0 until Run ends, then becomes 2 or 3; it is not reset when a run starts, so
        /// a second run shows the previous value until it finishes.
        /// </summary>
        public int State { get; set; }
        public string ErrorMsg { get; set; }

        /// <summary>
        /// No transaction is opened here, so if the lambda fails midway, the procedure calls it
        /// already made are not undone by this code; State becomes 2 only after the connection is
        /// disposed without error.
        /// </summary>
        protected void Run(string connStr, Action<IDbConnection> work)
        {
            try
            {
                using (IDbConnection conn = new SqlConnection(connStr))
                {
                    conn.Open();
                    work(conn);
                }
                State = 2;
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so dowork returns normally on failure;
                // ErrorMsg is never cleared on success and can still hold an earlier message.
                State = 3;
                ErrorMsg = ex.Message;
                Libraries.AppGlobal.LogError(ex, GetType().Name);
            }
        }

        /// <summary>
        /// Dapper turns each property of args into a parameter of the same name, and commandTimeout
        /// is in seconds, allowing each call up to 600 s.
        /// </summary>
        protected static void Proc(IDbConnection conn, string name, object args)
        {
            conn.Execute(name, args, commandTimeout: 600, commandType: CommandType.StoredProcedure);
        }

        /// <summary>数据集第一张表的行 (没有表时为空)</summary>
        protected static DataRowCollection Rows(DataSet ds)
        {
            // A null DataSet, or one with no tables, yields the rows of a new empty table, so the
            // job loops run zero times instead of throwing.
            return (ds != null && ds.Tables.Count > 0 ? ds.Tables[0] : new DataTable()).Rows;
        }

        /// <summary>行中列 col 的整数值 (没有该列或为空时 0)</summary>
        protected static long Long(DataRow r, string col)
        {
            long v;
            // A missing column, or a DBNull value whose text is empty, gives 0, as does any text
            // that is not a whole number: "123" gives 123, "12.50" gives 0.
            return r.Table.Columns.Contains(col) && long.TryParse(r[col].ToString(), out v) ? v : 0;
        }
    }
}

namespace DBComTables.Customer
{
    /// <summary>租金计算: myDataSet 为期间内的租赁合同, 逐个合同执行 Proc_HSPR_LeaseEngage_Calculate</summary>
    public class workLeaseEngageCalculate : WorkBase
    {
        public DataSet myDataSet { get; set; }
        public string SQLConnStr { get; set; }
        public int iCommID { get; set; }
        public string UserCode { get; set; }
        public int iCreYear { get; set; }
        public int iCreMonth { get; set; }

        public void dowork()
        {
            Run(SQLConnStr, conn =>
            {
                // Each contract row gets its own call with that row's ContID; every other value is
                // the same for all rows, and a row without a ContID column sends 0.
                foreach (DataRow r in Rows(myDataSet))
                    Proc(conn, "Proc_HSPR_LeaseEngage_Calculate", new { CommID = iCommID, ContID = Long(r, "ContID"), CreYear = iCreYear, CreMonth = iCreMonth, UserCode });
            });
        }
    }

    /// <summary>租金入账: 有本用户的计算结果 (myDataSet) 时执行 Proc_HSPR_LeaseEngageCalculate_Fees 生成费用</summary>
    public class workLeaseEngageFees : WorkBase
    {
        public DataSet myDataSet { get; set; }
        public string SQLConnStr { get; set; }
        public int iCommID { get; set; }
        public string strUserCode { get; set; }

        public void dowork()
        {
            Run(SQLConnStr, conn =>
            {
                // myDataSet only decides whether the call happens; its rows are not passed, and
                // with no rows State still becomes 2 without the procedure running.
                if (Rows(myDataSet).Count > 0)
                    Proc(conn, "Proc_HSPR_LeaseEngageCalculate_Fees", new { CommID = iCommID, UserCode = strUserCode });
            });
        }
    }

    /// <summary>租赁房屋统计: Proc_HSPR_LeaseRoom_Statist 为本用户写入统计行</summary>
    public class workLeaseRoomStatist : WorkBase
    {
        public string SQLConnStr { get; set; }
        public int iCommID { get; set; }
        public string CommIDs { get; set; }
        public string strUserCode { get; set; }
        public string PropertyUses { get; set; }
        public string RegionSNums { get; set; }
        public string BuildSNums { get; set; }
        public int StatistKind { get; set; }

        public void dowork()
        {
            // Makes one call; CommID and UserCode are renamed from iCommID and strUserCode, and
            // the other properties keep their names as parameters.
            Run(SQLConnStr, conn => Proc(conn, "Proc_HSPR_LeaseRoom_Statist", new
            {
                CommID = iCommID, CommIDs, UserCode = strUserCode, PropertyUses, RegionSNums, BuildSNums, StatistKind
            }));
        }
    }
}

namespace DBComTables.House
{
    /// <summary>租赁费用查询: Proc_HSPR_LeaseFeeDue_Search 为本用户写入 view_HSPR_LeaseFeeSearch_Filter 所读的行</summary>
    public class workLeaseFeeDueSearch : WorkBase
    {
        public string SQLConnStr { get; set; }
        public int CorpID { get; set; }
        public int CommID { get; set; }
        public string CommIDs { get; set; }
        public string UserCode { get; set; }
        public string FeeDueDate1 { get; set; }
        public string FeeDueDate2 { get; set; }
        public int FeesDateType { get; set; }
        public string strRegionSNums { get; set; }
        public string strCustTypeID { get; set; }
        public string strChargeTypeID { get; set; }
        public string strRoomState { get; set; }
        public string strRoomID { get; set; }
        public string strCustID { get; set; }
        public string strStanIDs { get; set; }
        public string strCarparkIDs { get; set; }
        public string strIsFreeze { get; set; }
        public string strContSign { get; set; }
        public string strIsDebts { get; set; }
        public string strOptCode { get; set; }
        public string strOptUserCode { get; set; }

        public void dowork()
        {
            // Each str-prefixed property is sent under its name without the prefix, e.g. strRoomID
            // as @RoomID; the others keep their names.
            Run(SQLConnStr, conn => Proc(conn, "Proc_HSPR_LeaseFeeDue_Search", new
            {
                CorpID, CommID, CommIDs, UserCode, FeeDueDate1, FeeDueDate2, FeesDateType,
                RegionSNums = strRegionSNums, CustTypeID = strCustTypeID, ChargeTypeID = strChargeTypeID, RoomState = strRoomState,
                RoomID = strRoomID, CustID = strCustID, StanIDs = strStanIDs, CarparkIDs = strCarparkIDs, IsFreeze = strIsFreeze,
                ContSign = strContSign, IsDebts = strIsDebts, OptCode = strOptCode, OptUserCode = strOptUserCode
            }));
        }
    }

    /// <summary>
    /// 缴费通知单: myDataSet 每行 (CommID, RoomID, CustID) 执行一次 Proc_Report_Payment_Create (主库),
    /// iCreat 为 2 (按客户) 时房屋为 0
    /// </summary>
    public class workNewPayment : WorkBase
    {
        public DataSet myDataSet { get; set; }
        public string SQLConnStr_Main { get; set; }
        public string SQLConnStr_Read { get; set; }
        public string SQLConnStr_Base { get; set; }
        public int iCommID { get; set; }
        public int iCorpID { get; set; }
        public string dFeesStateDate { get; set; }
        public string dFeesEndDate { get; set; }
        public string PrintContent { get; set; }
        public string strCostIDs { get; set; }
        public string InscribeName { get; set; }
        public string CorpName { get; set; }
        public string CommName { get; set; }
        public string UserCode { get; set; }
        public int iLiveType { get; set; }
        public int iIsProperty { get; set; }
        public int iCreat { get; set; }
        public string strImage { get; set; }
        public string LoginReportWebServiceUrl { get; set; }
        public string strRepName { get; set; }
        public int iFeesDueDateType { get; set; }
        public long iUseRepID { get; set; }
        public string CompSymbol { get; set; }
        public decimal dAmount { get; set; }
        public string strIsComb { get; set; }
        public string strRoomState { get; set; }

        public void dowork()
        {
            Run(SQLConnStr_Main, conn =>
            {
                // CustID and RoomID come from each row, but CommID and CorpID come from iCommID
                // and iCorpID for every row; with iCreat = 2, a row with RoomID 57 still sends 0.
                foreach (DataRow r in Rows(myDataSet))
                    Proc(conn, "Proc_Report_Payment_Create", new
                    {
                        CommID = iCommID, CorpID = iCorpID, CustID = Long(r, "CustID"), RoomID = iCreat == 2 ? 0 : Long(r, "RoomID"),
                        FeesStateDate = dFeesStateDate, FeesEndDate = dFeesEndDate, CostIDs = strCostIDs, LiveType = iLiveType,
                        IsProperty = iIsProperty, FeesDueDateType = iFeesDueDateType, UseRepID = iUseRepID, RepName = strRepName,
                        IsComb = strIsComb, RoomState = strRoomState, CompSymbol, Amount = dAmount, PrintContent, InscribeName,
                        CorpName, CommName, Image = strImage, UserCode
                    });
            });
        }
    }
}
