/*
 * Holds the connection parts of one burst database and runs Proc_HSPR_FeesPayment_Create to build
 * a payment report. The caller fills the input fields and calls dowork. It then reads State, and
 * reads PayID on success or ErrMsg on failure. Every exception is caught, so dowork itself never
 * throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;

namespace Ms.BusinessRule.PublicFunctions
{
    /// <summary>
    /// 分库 (Tb_System_Burst 的一行) 的数据库连接信息
    /// </summary>
    public class BurstModel
    {
        public string DataBaseIp { get; set; }
        public string DataBaseName { get; set; }
        public string DataBaseUser { get; set; }
        public string DataBasePwd { get; set; }
    }

    /// <summary>
    /// 生成交款报表 (存储过程 Proc_HSPR_FeesPayment_Create): State 0 未开始, 1 进行中, 2 完成, 3 出错 (ErrMsg)
    /// </summary>
    public class workFeesPayment
    {
        public string SQLConnStr;
        public int CommID;
        public string UserCode;
        public string BeginDate;
        public string EndDate;
        public string PayMemo;
        public bool bIsAuditing;

        public long PayID;
        /// <summary>
        /// Goes 1 while the procedure runs, then 2 on success or 3 on failure.
        /// </summary>
        public int State;
        public string ErrMsg;

        public void dowork()
        {
            State = 1;
            try
            {
                // Receives the new report id from the procedure.
                SqlParameter payId = new SqlParameter("@PayID", SqlDbType.BigInt) { Direction = ParameterDirection.Output };
                IDataParameter[] parameters =
                {
                    new SqlParameter("@CommID", CommID),
                    new SqlParameter("@UserCode", UserCode ?? ""),
                    new SqlParameter("@BeginDate", BeginDate ?? ""),
                    new SqlParameter("@EndDate", EndDate ?? ""),
                    new SqlParameter("@PayMemo", PayMemo ?? ""),
                    new SqlParameter("@IsAuditing", bIsAuditing ? 1 : 0),
                    payId
                };
                int rows;
                new DbHelperSQLP(SQLConnStr).RunProcedure("Proc_HSPR_FeesPayment_Create", parameters, out rows);
                // A BIGINT output comes back as a boxed long. When the procedure leaves it null or
                // DBNull, the type test fails and PayID becomes 0.
                PayID = payId.Value is long ? (long)payId.Value : 0;
                // Set even when PayID is 0, because success here only means the procedure raised
                // no exception.
                State = 2;
            }
            catch (Exception ex)
            {
                // Any exception, not only a database one, ends in State 3 with its message.
                ErrMsg = ex.Message;
                State = 3;
            }
        }
    }
}
