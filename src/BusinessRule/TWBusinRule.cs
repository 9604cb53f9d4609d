/*
 * Wraps stored procedure calls for one database chosen at construction: the constructors resolve a
 * connection string and hand it to ProcRule, and each method passes its own name and its arguments
 * to the inherited Exec or Text. Methods with out or ref scalars first pack the row or values into
 * an object array. After the call they read the output back from a slot of that same array, so
 * they rely on Exec and Text writing output values into the array they were given.
 */
using System;
using System.Configuration;

namespace BusinessRule
{
    /// <summary>
    /// 业务规则：每个方法执行存储过程 "Proc_" + 方法名（方法名已以 "Proc_" 开头时原样），
    /// 标量参数为同名 @参数，行对象参数的每个公开属性为同名 @参数（见 ProcRule）。
    /// 方法按名称前缀分在 TWBusinRule.Common.cs、.HSPR.cs、.HSPRFees.cs、.Sys.cs、.Voucher.cs 中；
    /// 本文件是构造函数与几个带 out/ref 标量参数或不访问数据库的方法。
    /// </summary>
    public partial class TWBusinRule : ProcRule
    {
        /// <summary>主库（connectionStrings "ContionString_Main"）</summary>
        public TWBusinRule() : this(ConnectionType.Main)
        {
        }

        /// <summary>
        /// The string is used as the connection string itself, with no configuration lookup.
        /// </summary>
        public TWBusinRule(string connStr) : base(connStr)
        {
        }

        /// <summary>按库类别取 connectionStrings "ContionString_" + 类别名</summary>
        public TWBusinRule(ConnectionType type) : base(ConnStrOf(type))
        {
        }

        /// <summary>
        /// Any int can be cast to the enum, even one with no named member: 3 gives BackSys, but 5
        /// gives a value whose name is "5", so the lookup key becomes "ContionString_5".
        /// </summary>
        public TWBusinRule(int type) : this((ConnectionType)type)
        {
        }

        private static string ConnStrOf(ConnectionType type)
        {
            // The key uses the enum member's name, not its number: BackSys looks up
            // "ContionString_BackSys".
            ConnectionStringSettings s = ConfigurationManager.ConnectionStrings["ContionString_" + type];
            // A missing entry yields an empty connection string instead of throwing here.
            return s == null ? "" : s.ConnectionString;
        }

        /// <summary>
        /// One instance is shared by all callers, and Random is not thread-safe, hence the lock
        /// below.
        /// </summary>
        private static readonly Random Rnd = new Random();

        /// <summary>按日期时间自动编号：yyyyMMddHHmmss 加 n 位随机数字</summary>
        public string BulidAutoDateCode(int n)
        {
            string s = DateTime.Now.ToString("yyyyMMddHHmmss");
            lock (Rnd)
            {
                // With n of 3 the result is the 14 timestamp digits plus 3 random digits, 17
                // characters in all; with n of zero or less only the timestamp is returned.
                for (int i = 0; i < n; i++)
                    s += Rnd.Next(10).ToString();
            }
            return s;
        }

        public string GetConnStr(string CommID) { return Text(nameof(GetConnStr), CommID); }

        public void HSPR_CommunitySuggestions_Delete(string SuggestionsID) { Exec(nameof(HSPR_CommunitySuggestions_Delete), SuggestionsID); }

        public void HSPR_Community_Base_Insert(ref DBComTables.Sys.TbHSPRCommunity row, out int CommID)
        {
            object[] a = { row, 0 };
            Exec(nameof(HSPR_Community_Base_Insert), a);
            // Slot 1 was seeded with 0; a null there after the call also becomes 0.
            CommID = a[1] == null ? 0 : Convert.ToInt32(a[1]);
        }

        public void Sys_Organ_Base_Insert(ref DBComTables.Sys.TbSysOrgan row, out string OrganCode)
        {
            object[] a = { row, "" };
            Exec(nameof(Sys_Organ_Base_Insert), a);
            // A null output becomes an empty code rather than null.
            OrganCode = a[1] == null ? "" : a[1].ToString();
        }

        /// <summary>能删除时返回 1；不能删除时存储过程在 @ErrMsg 中给出原因，返回 0</summary>
        public int HSPR_Fees_CheckIsDel(long FeesID, ref string ErrMsg)
        {
            object[] a = { FeesID, ErrMsg ?? "" };
            Exec(nameof(HSPR_Fees_CheckIsDel), a);
            ErrMsg = a[1] == null ? "" : a[1].ToString();
            // Deletability is judged only by an empty message, so a null output also counts as
            // deletable and returns 1.
            return ErrMsg == "" ? 1 : 0;
        }

        public string HSPR_AuditingFeesDetail_InsUpdate(long AuditID, int CommID, long CustID, long RoomID, long CostID, long StanID, long HandID, string MeterSign, int CycleStartYear, int CycleStartMonth, int ChargeCycle, int StanCalcType, out int DetailID)
        {
            object[] a = { AuditID, CommID, CustID, RoomID, CostID, StanID, HandID, MeterSign, CycleStartYear, CycleStartMonth, ChargeCycle, StanCalcType, 0 };
            string s = Text(nameof(HSPR_AuditingFeesDetail_InsUpdate), a);
            // Slot 12 is the last of the 13 values and was seeded with 0 to carry the output.
            DetailID = a[12] == null ? 0 : Convert.ToInt32(a[12]);
            return s;
        }
    }

    /// <summary>TWBusinRule(ConnectionType) 的库类别</summary>
    public enum ConnectionType
    {
        Main = 0,
        BackSys = 3,
        CallTl = 10,
        /// <summary>
        /// Numbering continues from CallTl, so Yjf is 11, Zgb 12, Yzf 13 and Ncc 14.
        /// </summary>
        Yjf,
        Zgb,
        Yzf,
        Ncc
    }
}
