/*
 * Handles payment-channel settings and payment-order requests that each arrive as a one-row
 * DataTable plus an operation name: Operate switches on the name, and each handler reads its
 * inputs from Data.Rows[0] and returns a string. The settings handlers page, insert, update and
 * delete agent records through TWBusinRule or a BLL class, returning JSON from
 * DataTableToEasyUiJson for listings and "true" or "false" for writes. Before saving, most edit
 * handlers store a hash of a pipe-joined set of key fields on the record. Order handlers either
 * query local order tables or send a MAC-signed command to the pay interface service at the
 * configured base URL and hand its reply back. The JiaoTong handlers use a second connection
 * string: collecting an order replays it as a prepayment through ReceivePrecFeesPay and the
 * stored-procedure wrappers at the end of the class, and refunding cancels the order at the
 * gateway before writing and auditing refund records for each fee.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
using System.Text.RegularExpressions;
using System.Data.SqlClient;


using Model;
using BLL;
using ELBELIA.DBUtility;
using DBComTables;
using Dapper;
using BusinessRule;

namespace Libraries
{
    /// <summary>
    /// Declares no instance fields of its own; every handler builds its own TWBusinRule, BLL
    /// object, DbHelperSQLP or SqlConnection per call, with connection strings taken from Bp or
    /// from the SQLContionString_WeChat setting, so calls share no state except what Bp carries
    /// between them.
    /// </summary>
    public class BankAgentSet : PubInfo
    {
        /// <summary>支付接口的基地址 (appSettings PayInterfaceBaseUrl)</summary>
        private static string PayInterfaceBaseUrl { get { return System.Configuration.ConfigurationManager.AppSettings["PayInterfaceBaseUrl"]; } }

        /// <summary>
        /// 操作权限
        /// </summary>
        /// <param name="OpType">操作状态</param>
        /// <param name="Data">操作数据</param>        
        /// <returns></returns>
        public override string Operate(string OpType, System.Data.DataTable Data)
        {
            // Row 0 is read before the switch, so every OpType, even one that no case handles,
            // needs Data to hold at least one row or this line throws; an OpType that matches no
            // case returns the empty string set just below.
            DataRow MyRow = Data.Rows[0];
            string Result = string.Empty;
            // Each OpType string names exactly one handler; a new operation needs its own case
            // here, since nothing else maps names to methods.
            switch (OpType)
            {
                case "BankAgentSetBrowse":
                    Result = BankAgentSetBrowse(Data);
                    break;
                // Every delete case converts IID with AppGlobal.StrToLong and reports only "true"
                // or "false"; any exception, whether from a missing IID column or from the
                // database, is swallowed into "false", so the caller never sees the cause.
                case "BankAgentSetDelete":
                    try
                    {
                        TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                        MyDal.HSPR_BankAgentSet_Base_Delete(AppGlobal.StrToLong(MyRow["IID"].ToString()));
                        Result = "true";
                    }
                    catch
                    {
                        Result = "false";
                    }
                    break;
                // Insert and update share one edit method, which switches on OpType again to pick
                // the insert or update call; the same pairing repeats for every channel below.
                case "BankAgentSetInsert":
                case "BankAgentSetUpdate":
                    Result = BankAgentSetEdit(Data, OpType);
                    break;
                case "BankTLAgentSetBrowse":
                    Result = BankTLAgentSetBrowse(Data);
                    break;
                case "BankTLAgentSetDelete":
                    try
                    {
                        TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                        MyDal.HSPR_BankTLAgentSet_Base_Delete(AppGlobal.StrToLong(MyRow["IID"].ToString()));
                        Result = "true";
                    }
                    catch
                    {
                        Result = "false";
                    }
                    break;
                case "BankTLAgentSetInsert":
                case "BankTLAgentSetUpdate":
                    Result = BankTLAgentSetEdit(Data, OpType);
                    break;
                case "BankYZFAgentSetBrowse":
                    Result = BankYZFAgentSetBrowse(Data);
                    break;
                case "BankYZFAgentSetDelete":
                    try
                    {
                        TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                        MyDal.HSPR_BankYZFAgentSet_Base_Delete(AppGlobal.StrToLong(MyRow["IID"].ToString()));
                        Result = "true";
                    }
                    catch
                    {
                        Result = "false";
                    }
                    break;
                case "BankYZFAgentSetInsert":
                case "BankYZFAgentSetUpdate":
                    Result = BankYZFAgentSetEdit(Data, OpType);
                    break;
                case "BankZGBAgentSetBrowse":
                    Result = BankZGBAgentSetBrowse(Data);
                    break;
                case "BankZGBAgentSetDelete":
                    try
                    {
                        TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                        MyDal.HSPR_BankZGBAgentSet_Base_Delete(AppGlobal.StrToLong(MyRow["IID"].ToString()));
                        Result = "true";
                    }
                    catch
                    {
                        Result = "false";
                    }
                    break;
                case "BankZGBAgentSetInsert":
                case "BankZGBAgentSetUpdate":
                    Result = BankZGBAgentSetEdit(Data, OpType);
                    break;
                case "BankGSBAgentSetBrowse":
                    Result = BankGSBAgentSetBrowse(Data);
                    break;
                case "BankGSBAgentSetDelete":
                    try
                    {
                        TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                        MyDal.HSPR_BankGSBAgentSet_Base_Delete(AppGlobal.StrToLong(MyRow["IID"].ToString()));
                        Result = "true";
                    }
                    catch
                    {
                        Result = "false";
                    }
                    break;
                case "BankGSBAgentSetInsert":
                case "BankGSBAgentSetUpdate":
                    Result = BankGSBAgentSetEdit(Data, OpType);
                    break;
                case "BankJSBAgentSetBrowse":
                    Result = BankJSBAgentSetBrowse(Data);
                    break;
                case "BankJSBAgentSetDelete":
                    try
                    {
                        TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                        MyDal.HSPR_BankJSBAgentSet_Base_Delete(AppGlobal.StrToLong(MyRow["IID"].ToString()));
                        Result = "true";
                    }
                    catch
                    {
                        Result = "false";
                    }
                    break;
                case "BankJSBAgentSetInsert":
                case "BankJSBAgentSetUpdate":
                    Result = BankJSBAgentSetEdit(Data, OpType);
                    break;
                case "BankNCCAgentSetBrowse":
                    Result = BankNCCAgentSetBrowse(Data);
                    break;
                case "BankNCCAgentSetDelete":
                    try
                    {
                        TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                        MyDal.HSPR_BankNCCAgentSet_Base_Delete(AppGlobal.StrToLong(MyRow["IID"].ToString()));
                        Result = "true";
                    }
                    catch
                    {
                        Result = "false";
                    }
                    break;
                case "BankNCCAgentSetInsert":
                case "BankNCCAgentSetUpdate":
                    Result = BankNCCAgentSetEdit(Data, OpType);
                    break;
                case "BankECOAgentSetBrowse":
                    Result = BankECOAgentSetBrowse(Data);
                    break;
                case "BankECOAgentSetDelete":
                    try
                    {
                        TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                        MyDal.HSPR_BankECOAgentSet_Base_Delete(AppGlobal.StrToLong(MyRow["IID"].ToString()));
                        Result = "true";
                    }
                    catch
                    {
                        Result = "false";
                    }
                    break;
                case "BankECOAgentSetInsert":
                case "BankECOAgentSetUpdate":
                    Result = BankECOAgentSetEdit(Data, OpType);
                    break;
                case "BankKFTAgentSetBrowse"://查询快付通设置
                    Result = BankKFTAgentSetBrowse(Data);
                    break;
                // Unlike the other deletes, the IID text is passed on as a string, because KFT
                // rows are keyed by the GUID text that BankKFTAgentSetEdit assigns on insert and
                // reads back from IID on update.
                case "BankKFTAgentSetDelete"://删除快付通设置
                    {
                        try
                        {
                            string _Id = MyRow["IID"].ToString();
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankKFTAgentSetBrowseDelete(_Id);
                            Result = "true";
                        }
                        catch
                        {
                            Result = "false";
                        }
                    }
                    break;
                case "BankKFTAgentSetInsert"://插入快付通参数
                case "BankKFTAgentSetUpdate"://更新快付通参数
                    Result = BankKFTAgentSetEdit(Data, OpType);
                    break;
                // The cases from here on are read-only searches or order actions; they return
                // JSON, the pay service's reply text, or the status codes each method sets, and
                // none of them is wrapped in a try at this level.
                case "SearchBankCustSurr":
                    Result = SearchBankCustSurr(Data);
                    break;
                case "SearchBankCustDetail":
                    Result = SearchBankCustDetail(Data);
                    break;
                case "SearchFeesDetail":
                    Result = SearchFeesDetail(Data);
                    break;
                case "SearchBankUnionPay":
                    Result = SearchBankUnionPay(Data);
                    break;
                case "SearchBankUnionPayDetail":
                    Result = SearchBankUnionPayDetail(Data);
                    break;
                case "RefreshOrder":
                    Result = RefreshOrder(Data);
                    break;
                case "UnderAccount":
                    Result = UnderAccount(Data);
                    break;
                case "CancelOrder":
                    Result = CancelOrder(Data);
                    break;
                case "SearchBankAliPay":
                    Result = SearchBankAliPay(Data);
                    break;
                case "SearchBankAliPayDetail":
                    Result = SearchBankAliPayDetail(Data);
                    break;
                case "SearchBankAliPayDetail_Prec":
                    Result = SearchBankAliPayDetail_Prec(Data);
                    break;
                case "AliRefreshOrder":
                    Result = AliRefreshOrder(Data);
                    break;
                case "AliUnderAccount":
                    Result = AliUnderAccount(Data);
                    break;
                case "AliCancelOrder":
                    Result = AliCancelOrder(Data);
                    break;
                case "SearchBankWeiXinPay":
                    Result = SearchBankWeiXinPay(Data);
                    break;
                case "SearchBankWeiXinPayDetail":
                    Result = SearchBankWeiXinPayDetail(Data);
                    break;
                case "WeiXinRefreshOrder":
                    Result = WeiXinRefreshOrder(Data);
                    break;
                case "WeiXinUnderAccount":
                    Result = WeiXinUnderAccount(Data);
                    break;
                case "WeiXinCancelOrder":
                    Result = WeiXinCancelOrder(Data);
                    break;
                // The JiaoTong cases return different codes: JiaoTongUnderAccount returns "true"
                // or "false", while the two WeiXin-order cases return "0", "1" or "-1".
                case "SearchBankJiaoTongPay":
                    Result = SearchBankJiaoTongPay(Data);
                    break;
                case "JiaoTongUnderAccount":
                    Result = JiaoTongUnderAccount(Data);
                    break;
                case "NoReceWeiXinOrderJiaoTong":
                    Result = NoReceWeiXinOrderJiaoTong(Data);
                    break;
                case "RefundWeiXinOrderJiaoTong":
                    Result = RefundWeiXinOrderJiaoTong(Data);
                    break;
            }
            return Result;
        }

        /// <summary>
        /// 查询代理商设置
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string BankAgentSetBrowse(DataTable Data)
        {
            // This is the only browse that is limited to the login organisation. Because the test
            // wraps OrganCode in isnull, rows whose OrganCode is NULL match when LoginOrganCorp is
            // empty.
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;
            SbSql.Append(string.Format(" and isnull(OrganCode,'') = '{0}' ", AppGlobal.ChkStr(this.Bp.LoginOrganCorp)));//查询二期结果加上公司限制
            // A filter is added only when the column exists and its trimmed value is non-empty.
            // The trimmed text goes through ChkStr, then ToWildcard, and is wrapped in % signs, so
            // the match is a substring match.
            if (Data.Columns.Contains("UnitCode") && !string.IsNullOrEmpty(MyRow["UnitCode"].ToString().Trim()))
            {
                SbSql.Append(string.Format(" And UnitCode like '%{0}%'", AppGlobal.ToWildcard(AppGlobal.ChkStr(MyRow["UnitCode"].ToString().Trim()))));
            }
            int Total;
            int Pages;
            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
            // page and rows are required columns: StrToInt turns them into the page number and
            // page size for the paged procedure. The JSON gets Total, the count of all matching
            // rows, together with only the rows of the requested page.
            using (DataTable MyTable = MyDal.HSPR_BankAgentSet_CutPage(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString())))
            {
                // The using block disposes the page table once it has been serialized; only the
                // JSON string leaves the method.
                Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            }
            return Result;
        }
        /// <summary>
        /// 查询通联代理商
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string BankTLAgentSetBrowse(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;
            // There is no organisation filter here; when TLUserName is absent or blank, the paged
            // procedure gets an empty filter and pages over every TL agent row.
            if (Data.Columns.Contains("TLUserName") && !string.IsNullOrEmpty(MyRow["TLUserName"].ToString().Trim()))
            {
                SbSql.Append(string.Format(" And TLUserName like '%{0}%'", AppGlobal.ToWildcard(AppGlobal.ChkStr(MyRow["TLUserName"].ToString().Trim()))));
            }
            int Total;
            int Pages;
            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
            // Same paging contract as the generic browse: page and rows must be present, and Total
            // drives the grid's total count.
            using (DataTable MyTable = MyDal.HSPR_BankTLAgentSet_CutPage(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString())))
            {
                Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            }
            return Result;
        }
        /// <summary>
        /// 查询云之付代理商
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string BankYZFAgentSetBrowse(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;
            // Same pattern as the TL browse: an optional substring match on YZFUserName, and with
            // no name every row is paged.
            if (Data.Columns.Contains("YZFUserName") && !string.IsNullOrEmpty(MyRow["YZFUserName"].ToString().Trim()))
            {
                SbSql.Append(string.Format(" And YZFUserName like '%{0}%'", AppGlobal.ToWildcard(AppGlobal.ChkStr(MyRow["YZFUserName"].ToString().Trim()))));
            }
            int Total;
            int Pages;
            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
            using (DataTable MyTable = MyDal.HSPR_BankYZFAgentSet_CutPage(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString())))
            {
                Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            }
            return Result;
        }
        /// <summary>
        /// 查询中国银行代理商
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string BankZGBAgentSetBrowse(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;
            // Substring match on ZGBUserName only when a non-blank value is supplied; otherwise
            // the filter is empty.
            if (Data.Columns.Contains("ZGBUserName") && !string.IsNullOrEmpty(MyRow["ZGBUserName"].ToString().Trim()))
            {
                SbSql.Append(string.Format(" And ZGBUserName like '%{0}%'", AppGlobal.ToWildcard(AppGlobal.ChkStr(MyRow["ZGBUserName"].ToString().Trim()))));
            }
            int Total;
            int Pages;
            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
            using (DataTable MyTable = MyDal.HSPR_BankZGBAgentSet_CutPage(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString())))
            {
                Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            }
            return Result;
        }
        /// <summary>
        /// 查询工商银行代理商
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string BankGSBAgentSetBrowse(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;
            // Substring match on GSBUserName only when a non-blank value is supplied; otherwise
            // the filter is empty.
            if (Data.Columns.Contains("GSBUserName") && !string.IsNullOrEmpty(MyRow["GSBUserName"].ToString().Trim()))
            {
                SbSql.Append(string.Format(" And GSBUserName like '%{0}%'", AppGlobal.ToWildcard(AppGlobal.ChkStr(MyRow["GSBUserName"].ToString().Trim()))));
            }
            int Total;
            int Pages;
            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
            using (DataTable MyTable = MyDal.HSPR_BankGSBAgentSet_CutPage(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString())))
            {
                Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            }
            return Result;
        }
        /// <summary>
        /// 查询建设银行代理商
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string BankJSBAgentSetBrowse(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;
            // Substring match on JSBUserName only when a non-blank value is supplied; otherwise
            // the filter is empty.
            if (Data.Columns.Contains("JSBUserName") && !string.IsNullOrEmpty(MyRow["JSBUserName"].ToString().Trim()))
            {
                SbSql.Append(string.Format(" And JSBUserName like '%{0}%'", AppGlobal.ToWildcard(AppGlobal.ChkStr(MyRow["JSBUserName"].ToString().Trim()))));
            }
            int Total;
            int Pages;
            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
            using (DataTable MyTable = MyDal.HSPR_BankJSBAgentSet_CutPage(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString())))
            {
                Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            }
            return Result;
        }
        /// <summary>
        /// 查询鑫享付代理商
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string BankNCCAgentSetBrowse(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;
            // Substring match on NCCUserName only when a non-blank value is supplied; otherwise
            // the filter is empty.
            if (Data.Columns.Contains("NCCUserName") && !string.IsNullOrEmpty(MyRow["NCCUserName"].ToString().Trim()))
            {
                SbSql.Append(string.Format(" And NCCUserName like '%{0}%'", AppGlobal.ToWildcard(AppGlobal.ChkStr(MyRow["NCCUserName"].ToString().Trim()))));
            }
            int Total;
            int Pages;
            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
            using (DataTable MyTable = MyDal.HSPR_BankNCCAgentSet_CutPage(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString())))
            {
                Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            }
            return Result;
        }
        /// <summary>
        /// 查询汇元银行代理商
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string BankECOAgentSetBrowse(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;
            // Substring match on ECOUserName only when a non-blank value is supplied; otherwise
            // the filter is empty.
            if (Data.Columns.Contains("ECOUserName") && !string.IsNullOrEmpty(MyRow["ECOUserName"].ToString().Trim()))
            {
                SbSql.Append(string.Format(" And ECOUserName like '%{0}%'", AppGlobal.ToWildcard(AppGlobal.ChkStr(MyRow["ECOUserName"].ToString().Trim()))));
            }
            int Total;
            int Pages;
            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
            using (DataTable MyTable = MyDal.HSPR_BankECOAgentSet_CutPage(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString())))
            {
                Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            }
            return Result;
        }
        /// <summary>
        /// 查询快付通设置
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string BankKFTAgentSetBrowse(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;
            // The soft-delete condition is always present, so rows flagged in IsDelete stay out of
            // the list; BankKFTAgentSetEdit writes IsDelete = 0 on every save, so saved rows show
            // here.
            SbSql.Append(" AND ISNULL(IsDelete,0) = 0 ");
            if (Data.Columns.Contains("MerchantID") && !string.IsNullOrEmpty(MyRow["MerchantID"].ToString().Trim()))
            {
                SbSql.Append(string.Format(" And MerchantID like '%{0}%'", AppGlobal.ToWildcard(AppGlobal.ChkStr(MyRow["MerchantID"].ToString().Trim()))));
            }
            int Total = default(int);
            int Pages = default(int);
            ELBELIA.BLL.HSPR.Bll_Tb_HSPR_BankKFTAgentSet u = new ELBELIA.BLL.HSPR.Bll_Tb_HSPR_BankKFTAgentSet();
            // The KFT list goes through the BLL GetList instead of TWBusinRule. It takes Pages and
            // Total by ref, passes CommID as the sort field with flag 0, and returns a DataSet
            // whose first table holds the page.
            using (DataTable MyTable = u.GetList(ref Pages, ref Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString()), "CommID", 0).Tables[0])
            {
                Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            }
            return Result;
        }
        #region 修改新增开始
        /// <summary>
        /// 新增修改代理商设置
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="Opration"></param>
        /// <returns></returns>
        private string BankAgentSetEdit(DataTable Data, string Opration)
        {
            string Result = string.Empty;
            DataRow MyRow = Data.Rows[0];
            try
            {
                switch (Opration)
                {
                    case "BankAgentSetInsert":
                        {
                            // CommIDs is a comma list of community ids, and one record is inserted
                            // for each entry. Each record is mapped fresh from the same row, so
                            // only CommID and OrganCode differ; for example, "101,102" gives two
                            // inserts with CommID 101 and 102.
                            string strCommIDs = string.Empty;
                            if (Data.Columns.Contains("CommIDs"))
                            {
                                strCommIDs = MyRow["CommIDs"].ToString();
                            }

                            if (!string.IsNullOrEmpty(strCommIDs))
                            {
                                string[] aryCommIDs = strCommIDs.Split(',');
                                foreach (string strCommID in aryCommIDs)
                                {
                                    // ToModel is called inside the loop, so each insert gets its
                                    // own model instance; the insert takes it by ref, and reusing
                                    // one instance would carry anything the insert writes back
                                    // into the next iteration.
                                    DBComTables.Charges.TbHSPRBankAgentSet MyModel = BaseModel<DBComTables.Charges.TbHSPRBankAgentSet>.ToModel(MyRow);
                                    // Convert.ToInt32 throws on an entry that is not a number,
                                    // including the empty piece a trailing comma leaves ("101,"
                                    // splits into "101" and ""). The catch then returns "false",
                                    // but the inserts already done for earlier entries stay, since
                                    // nothing here undoes them.
                                    MyModel.CommID = Convert.ToInt32(strCommID);
                                    MyModel.OrganCode = this.Bp.LoginOrganCorp;
                                    TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                                    MyDal.HSPR_BankAgentSet_Base_Insert(ref MyModel);
                                }
                            }
                        }
                        break;
                    case "BankAgentSetUpdate":
                        {

                        }
                        break;
                }
                // Also reached when CommIDs is absent or empty, so a request that inserts nothing
                // still reports "true".
                Result = "true";
            }
            catch
            {
                Result = "false";
            }
            return Result;
        }

        /// <summary>
        /// 新增修改通联代理商参数
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="Opration"></param>
        /// <returns></returns>
        private string BankTLAgentSetEdit(DataTable Data, string Opration)
        {
            string Result = string.Empty;
            DataRow MyRow = Data.Rows[0];
            try
            {
                // ToModel maps the row's columns onto the model; the hash below is built
                // separately from the raw, trimmed row values, not from the model's properties.
                DBComTables.Charges.TbHSPRBankTLAgentSet MyModel = BaseModel<DBComTables.Charges.TbHSPRBankTLAgentSet>.ToModel(MyRow);
                // The hash input joins seven fields in fixed order with "|" separators. A missing
                // column adds nothing, but its separator is still appended, so positions never
                // shift; for example, CommID 101 and TLUserName "abc" with the other five columns
                // absent give "101|abc|||||".
                System.Text.StringBuilder HashBuilder = new System.Text.StringBuilder();
                if (Data.Columns.Contains("CommID"))
                {
                    HashBuilder.Append(MyRow["CommID"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("TLUserName"))
                {
                    HashBuilder.Append(MyRow["TLUserName"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("TLUserPass"))
                {
                    HashBuilder.Append(MyRow["TLUserPass"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("MerchantID"))
                {
                    HashBuilder.Append(MyRow["MerchantID"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("CertiFilePwd"))
                {
                    HashBuilder.Append(MyRow["CertiFilePwd"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("CertiFileName"))
                {
                    HashBuilder.Append(MyRow["CertiFileName"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("PublicCertiFileName"))
                {
                    HashBuilder.Append(MyRow["PublicCertiFileName"].ToString().Trim());
                }
                // HashEncrypt is saved with the record, so changing the field list, their order or
                // the separator gives a different value for the same data. Anything that checks
                // stored rows against this hash must build the input the same way.
                MyModel.HashEncrypt = AppGlobal.Hash(HashBuilder.ToString());
                // Both calls take the model by ref; Operate passes only the two TL names here, and
                // an OpType other than these two saves nothing yet still returns "true".
                switch (Opration)
                {
                    case "BankTLAgentSetInsert":
                        {
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankTLAgentSet_Base_Insert(ref MyModel);
                        }
                        break;
                    case "BankTLAgentSetUpdate":
                        {
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankTLAgentSet_Base_Update(ref MyModel);
                        }
                        break;
                }
                Result = "true";
            }
            catch
            {
                Result = "false";
            }
            return Result;
        }
        /// <summary>
        /// 新增修改云之付代理商参数
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="Opration"></param>
        /// <returns></returns>
        private string BankYZFAgentSetEdit(DataTable Data, string Opration)
        {
            string Result = string.Empty;
            DataRow MyRow = Data.Rows[0];
            try
            {
                DBComTables.Charges.TbHSPRBankYZFAgentSet MyModel = BaseModel<DBComTables.Charges.TbHSPRBankYZFAgentSet>.ToModel(MyRow);
                System.Text.StringBuilder HashBuilder = new System.Text.StringBuilder();
                // The password comes from the hidden hiYZFUserPass column by default and is
                // replaced by YZFUserPass only when that value is non-empty, so a form submitted
                // with a blank password keeps the existing one. Example: YZFUserPass "" with
                // hiYZFUserPass "abc" keeps "abc"; YZFUserPass "xyz" replaces it.
                string _YZFUserPass = Data.Columns.Contains("hiYZFUserPass") ? MyRow["hiYZFUserPass"].ToString().Trim() : string.Empty;
                if (Data.Columns.Contains("YZFUserPass") && !string.IsNullOrEmpty(MyRow["YZFUserPass"].ToString()))
                {
                    _YZFUserPass = MyRow["YZFUserPass"].ToString().Trim();
                }
                if (Data.Columns.Contains("CommID"))
                {
                    HashBuilder.Append(MyRow["CommID"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("YZFUserName"))
                {
                    HashBuilder.Append(MyRow["YZFUserName"].ToString().Trim());
                }
                HashBuilder.Append("|");
                // The chosen password is hashed, not the raw YZFUserPass column, so a blank
                // password field still hashes the kept value; no column-exists test is needed
                // because the variable is always set.
                HashBuilder.Append(_YZFUserPass);
                HashBuilder.Append("|");
                if (Data.Columns.Contains("MerchantID"))
                {
                    HashBuilder.Append(MyRow["MerchantID"].ToString().Trim());
                }

                MyModel.HashEncrypt = AppGlobal.Hash(HashBuilder.ToString());
                // The chosen password is written back to the model after hashing, so the stored
                // password is the same value that was hashed; without this line the model keeps
                // whatever ToModel mapped from the row.
                MyModel.YZFUserPass = _YZFUserPass;
                switch (Opration)
                {
                    case "BankYZFAgentSetInsert":
                        {
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankYZFAgentSet_Base_Insert(ref MyModel);
                        }
                        break;
                    case "BankYZFAgentSetUpdate":
                        {
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankYZFAgentSet_Base_Update(ref MyModel);
                        }
                        break;
                }
                Result = "true";
            }
            catch
            {
                Result = "false";
            }
            return Result;
        }
        /// <summary>
        /// 新增修改工商银行代理商参数
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="Opration"></param>
        /// <returns></returns>
        private string BankGSBAgentSetEdit(DataTable Data, string Opration)
        {
            string Result = string.Empty;
            DataRow MyRow = Data.Rows[0];
            try
            {
                // The GSB hash covers CommID, GSBUserName, GSBAccount and MerchantID in that
                // order, for example "101|user|acct|m01"; no password field takes part.
                DBComTables.Charges.TbHSPRBankGSBAgentSet MyModel = BaseModel<DBComTables.Charges.TbHSPRBankGSBAgentSet>.ToModel(MyRow);
                System.Text.StringBuilder HashBuilder = new System.Text.StringBuilder();
                if (Data.Columns.Contains("CommID"))
                {
                    HashBuilder.Append(MyRow["CommID"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("GSBUserName"))
                {
                    HashBuilder.Append(MyRow["GSBUserName"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("GSBAccount"))
                {
                    HashBuilder.Append(MyRow["GSBAccount"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("MerchantID"))
                {
                    HashBuilder.Append(MyRow["MerchantID"].ToString().Trim());
                }
                MyModel.HashEncrypt = AppGlobal.Hash(HashBuilder.ToString());
                switch (Opration)
                {
                    case "BankGSBAgentSetInsert":
                        {
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankGSBAgentSet_Base_Insert(ref MyModel);
                        }
                        break;
                    case "BankGSBAgentSetUpdate":
                        {
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankGSBAgentSet_Base_Update(ref MyModel);
                        }
                        break;
                }
                Result = "true";
            }
            catch
            {
                Result = "false";
            }
            return Result;
        }
        /// <summary>
        /// 新增修改中国银行代理商参数
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="Opration"></param>
        /// <returns></returns>
        private string BankZGBAgentSetEdit(DataTable Data, string Opration)
        {
            string Result = string.Empty;
            DataRow MyRow = Data.Rows[0];
            try
            {
                // The ZGB hash covers CommID, ZGBUserName, ZGBAccount and MerchantID with the same
                // fixed separators as the other channels; an absent column leaves an empty slot
                // between pipes.
                DBComTables.Charges.TbHSPRBankZGBAgentSet MyModel = BaseModel<DBComTables.Charges.TbHSPRBankZGBAgentSet>.ToModel(MyRow);
                System.Text.StringBuilder HashBuilder = new System.Text.StringBuilder();
                if (Data.Columns.Contains("CommID"))
                {
                    HashBuilder.Append(MyRow["CommID"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("ZGBUserName"))
                {
                    HashBuilder.Append(MyRow["ZGBUserName"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("ZGBAccount"))
                {
                    HashBuilder.Append(MyRow["ZGBAccount"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("MerchantID"))
                {
                    HashBuilder.Append(MyRow["MerchantID"].ToString().Trim());
                }
                MyModel.HashEncrypt = AppGlobal.Hash(HashBuilder.ToString());
                switch (Opration)
                {
                    case "BankZGBAgentSetInsert":
                        {
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankZGBAgentSet_Base_Insert(ref MyModel);
                        }
                        break;
                    case "BankZGBAgentSetUpdate":
                        {
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankZGBAgentSet_Base_Update(ref MyModel);
                        }
                        break;
                }
                Result = "true";
            }
            catch
            {
                Result = "false";
            }
            return Result;
        }
        /// <summary>
        /// 新增修改建设银行代理商参数
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="Opration"></param>
        /// <returns></returns>
        private string BankJSBAgentSetEdit(DataTable Data, string Opration)
        {
            string Result = string.Empty;
            DataRow MyRow = Data.Rows[0];
            try
            {
                // The JSB hash covers CommID, JSBUserName, JSBAccount and MerchantID; a record
                // saved with JSBAccount absent hashes as "101|user||m01".
                DBComTables.Charges.TbHSPRBankJSBAgentSet MyModel = BaseModel<DBComTables.Charges.TbHSPRBankJSBAgentSet>.ToModel(MyRow);
                System.Text.StringBuilder HashBuilder = new System.Text.StringBuilder();
                if (Data.Columns.Contains("CommID"))
                {
                    HashBuilder.Append(MyRow["CommID"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("JSBUserName"))
                {
                    HashBuilder.Append(MyRow["JSBUserName"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("JSBAccount"))
                {
                    HashBuilder.Append(MyRow["JSBAccount"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("MerchantID"))
                {
                    HashBuilder.Append(MyRow["MerchantID"].ToString().Trim());
                }
                MyModel.HashEncrypt = AppGlobal.Hash(HashBuilder.ToString());
                switch (Opration)
                {
                    case "BankJSBAgentSetInsert":
                        {
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankJSBAgentSet_Base_Insert(ref MyModel);
                        }
                        break;
                    case "BankJSBAgentSetUpdate":
                        {
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankJSBAgentSet_Base_Update(ref MyModel);
                        }
                        break;
                }
                Result = "true";
            }
            catch
            {
                Result = "false";
            }
            return Result;
        }
        /// <summary>
        /// 新增修改鑫享付代理商参数
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="Opration"></param>
        /// <returns></returns>
        private string BankNCCAgentSetEdit(DataTable Data, string Opration)
        {
            string Result = string.Empty;
            DataRow MyRow = Data.Rows[0];
            try
            {
                DBComTables.Charges.TbHSPRBankNCCAgentSet MyModel = BaseModel<DBComTables.Charges.TbHSPRBankNCCAgentSet>.ToModel(MyRow);
                System.Text.StringBuilder HashBuilder = new System.Text.StringBuilder();
                // MerchantKey keeps its new value only when non-empty; otherwise the hidden
                // hiMerchantKey value is used. In that case hiMerchantKey must exist as a column,
                // or the indexer throws and the catch returns "false". The key does not take part
                // in the hash.
                if (Data.Columns.Contains("MerchantKey") && !string.IsNullOrEmpty(MyRow["MerchantKey"].ToString()))
                {
                    MyModel.MerchantKey = MyRow["MerchantKey"].ToString();
                }
                else
                {
                    MyModel.MerchantKey = MyRow["hiMerchantKey"].ToString();
                }
                if (Data.Columns.Contains("CommID"))
                {
                    HashBuilder.Append(MyRow["CommID"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("NCCUserName"))
                {
                    HashBuilder.Append(MyRow["NCCUserName"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("NCCAccount"))
                {
                    HashBuilder.Append(MyRow["NCCAccount"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("MerchantID"))
                {
                    HashBuilder.Append(MyRow["MerchantID"].ToString().Trim());
                }
                MyModel.HashEncrypt = AppGlobal.Hash(HashBuilder.ToString());
                switch (Opration)
                {
                    case "BankNCCAgentSetInsert":
                        {
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankNCCAgentSet_Base_Insert(ref MyModel);
                        }
                        break;
                    case "BankNCCAgentSetUpdate":
                        {
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankNCCAgentSet_Base_Update(ref MyModel);
                        }
                        break;
                }
                Result = "true";
            }
            catch
            {
                Result = "false";
            }
            return Result;
        }
        /// <summary>
        /// 新增修改汇元代理商参数
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="Opration"></param>
        /// <returns></returns>
        private string BankECOAgentSetEdit(DataTable Data, string Opration)
        {
            string Result = string.Empty;
            DataRow MyRow = Data.Rows[0];
            try
            {
                DBComTables.Charges.TbHSPRBankECOAgentSet MyModel = BaseModel<DBComTables.Charges.TbHSPRBankECOAgentSet>.ToModel(MyRow);
                System.Text.StringBuilder HashBuilder = new System.Text.StringBuilder();
                // When ECOUserPass is absent or empty, the model takes the hidden hiECOUserPass
                // value, so a blank password field on the form keeps the existing password. When
                // ECOUserPass has a value, the model keeps what ToModel mapped.
                if (!Data.Columns.Contains("ECOUserPass") || string.IsNullOrEmpty(MyRow["ECOUserPass"].ToString()))
                {
                    MyModel.ECOUserPass = MyRow["hiECOUserPass"].ToString();
                }

                if (Data.Columns.Contains("CommID"))
                {
                    HashBuilder.Append(MyRow["CommID"].ToString().Trim());
                }
                HashBuilder.Append("|");
                if (Data.Columns.Contains("ECOUserName"))
                {
                    HashBuilder.Append(MyRow["ECOUserName"].ToString().Trim());
                }
                HashBuilder.Append("|");
                // The hash reads the password from the model, after the fallback above, so the
                // hashed value and the stored value always match.
                HashBuilder.Append(MyModel.ECOUserPass);
                HashBuilder.Append("|");
                if (Data.Columns.Contains("MerchantID"))
                {
                    HashBuilder.Append(MyRow["MerchantID"].ToString().Trim());
                }
                MyModel.HashEncrypt = AppGlobal.Hash(HashBuilder.ToString());
                switch (Opration)
                {
                    case "BankECOAgentSetInsert":
                        {
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankECOAgentSet_Base_Insert(ref MyModel);
                        }
                        break;
                    case "BankECOAgentSetUpdate":
                        {
                            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                            MyDal.HSPR_BankECOAgentSet_Base_Update(ref MyModel);
                        }
                        break;
                }
                Result = "true";
            }
            catch
            {
                Result = "false";
            }
            return Result;
        }
        /// <summary>
        /// 新增修改快付通设置
        /// </summary>
        /// <param name="Data"></param>
        /// <param name="Opration"></param>
        /// <returns></returns>
        private string BankKFTAgentSetEdit(DataTable Data, string Opration)
        {
            string Result = string.Empty;
            DataRow MyRow = Data.Rows[0];
            // ToModel and the IID read run before the try, so a missing IID column or a mapping
            // failure throws to the caller instead of returning "false" as the other edit methods
            // do.
            ELBELIA.Model.HSPR.Tb_HSPR_BankKFTAgentSet MyModel = BaseModel<ELBELIA.Model.HSPR.Tb_HSPR_BankKFTAgentSet>.ToModel(MyRow);
            MyModel.Id = MyRow["IID"].ToString();
            // IsDelete is forced to 0 on every save, so an update also brings a soft-deleted row
            // back into the filtered KFT browse.
            MyModel.IsDelete = 0;
            try
            {
                ELBELIA.BLL.HSPR.Bll_Tb_HSPR_BankKFTAgentSet u = new ELBELIA.BLL.HSPR.Bll_Tb_HSPR_BankKFTAgentSet();
                switch (Opration)
                {
                    case "BankKFTAgentSetInsert":
                        {
                            // Insert ignores any IID from the form and keys the new row with a
                            // fresh GUID string; the KFT delete case later passes this same text
                            // back unconverted.
                            MyModel.Id = Guid.NewGuid().ToString();
                            u.Add(MyModel);
                            break;
                        }
                    case "BankKFTAgentSetUpdate":
                        {
                            // Update keeps the Id taken from IID above, so the form must send the
                            // GUID of the row being edited.
                            u.Update(MyModel);
                            break;
                        }
                }
                Result = "true";
            }
            catch
            {
                Result = "false";
            }
            return Result;
        }
        #endregion 修改新增共用结束
        private string SearchBankCustSurr(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;
            // Every bank customer search is limited to the login community. LoginCommID is placed
            // unquoted, so it must be a plain number for the clause to be valid SQL.
            SbSql.Append("  and CommID = " + AppGlobal.ChkStr(this.Bp.LoginCommID) + " ");
            if (Data.Columns.Contains("IsSucc") && !string.IsNullOrEmpty(MyRow["IsSucc"].ToString().Trim()))
            {
                // isnull makes NULL IsSucc count as 0, so the filter value 0 also matches rows
                // whose flag was never set; IsDelete below works the same way.
                SbSql.Append(" and isnull(IsSucc,0) = " + AppGlobal.ChkStr(MyRow["IsSucc"].ToString().Trim()) + " ");
            }
            if (Data.Columns.Contains("IsDelete") && !string.IsNullOrEmpty(MyRow["IsDelete"].ToString().Trim()))
            {
                SbSql.Append(" and isnull(IsDelete,0) = " + AppGlobal.ChkStr(MyRow["IsDelete"].ToString().Trim()) + " ");
            }
            if (Data.Columns.Contains("BeginDate1") && !string.IsNullOrEmpty(MyRow["BeginDate1"].ToString().Trim()))
            {
                // datediff(day, given, BeginDate) >= 0 keeps rows whose BeginDate falls on or
                // after the given day, whatever the time of day, and the <= 0 form below keeps
                // rows on or before it. Both bounds are inclusive: a row dated on day D itself
                // gives 0 and passes either test.
                SbSql.Append(" and datediff(day,'" + AppGlobal.ChkStr(AppGlobal.StrDateToDate(MyRow["BeginDate1"].ToString())) + "',BeginDate) >= 0 ");
            }
            if (Data.Columns.Contains("BeginDate2") && !string.IsNullOrEmpty(MyRow["BeginDate2"].ToString().Trim()))
            {
                SbSql.Append(" and datediff(day,'" + AppGlobal.ChkStr(AppGlobal.StrDateToDate(MyRow["BeginDate2"].ToString())) + "',BeginDate) <= 0 ");
            }
            if (Data.Columns.Contains("ChargeDate1") && !string.IsNullOrEmpty(MyRow["ChargeDate1"].ToString().Trim()))
            {
                SbSql.Append(" and datediff(day,'" + AppGlobal.ChkStr(AppGlobal.StrDateToDate(MyRow["ChargeDate1"].ToString())) + "',ChargeDate) >= 0 ");
            }
            if (Data.Columns.Contains("ChargeDate2") && !string.IsNullOrEmpty(MyRow["ChargeDate2"].ToString().Trim()))
            {
                SbSql.Append(" and datediff(day,'" + AppGlobal.ChkStr(AppGlobal.StrDateToDate(MyRow["ChargeDate2"].ToString())) + "',ChargeDate) <= 0 ");
            }
            int Total;
            int Pages;
            // This search runs on ContionString_Burst_Charge_Main, not on the login connection
            // that the other TWBusinRule calls here use.
            TWBusinRule MyDal = new TWBusinRule(this.Bp.ContionString_Burst_Charge_Main);


            using (DataTable MyTable = MyDal.HSPR_BankCustSurr_CutPage(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString())))
            {
                Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            }
            return Result;
        }
        private string SearchBankCustDetail(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;

            // SurrID is required and placed unquoted, so a row without that column throws here and
            // a non-numeric value makes the clause invalid.
            SbSql.Append("  and SurrID = " + AppGlobal.ChkStr(MyRow["SurrID"].ToString().Trim()) + " ");

            int Total;
            int Pages;
            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
            using (DataTable MyTable = MyDal.HSPR_BankCustDetail_CutPage(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString())))
            {
                Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            }
            return Result;
        }
        private string SearchFeesDetail(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;


            SbSql.Append("  and CommID = " + AppGlobal.ChkStr(this.Bp.LoginCommID) + " ");

            if (Data.Columns.Contains("BeginDate1") && !string.IsNullOrEmpty(MyRow["BeginDate1"].ToString().Trim()))
            {
                // These date bounds test ChargeDate even though the inputs are named BeginDate1
                // and BeginDate2; like the search above, they are inclusive day comparisons
                // through datediff.
                SbSql.Append(" and datediff(day,'" + AppGlobal.ChkStr(AppGlobal.StrDateToDate(MyRow["BeginDate1"].ToString())) + "',ChargeDate) >= 0 ");
            }
            if (Data.Columns.Contains("BeginDate2") && !string.IsNullOrEmpty(MyRow["BeginDate2"].ToString().Trim()))
            {
                SbSql.Append(" and datediff(day,'" + AppGlobal.ChkStr(AppGlobal.StrDateToDate(MyRow["BeginDate2"].ToString())) + "',ChargeDate) <= 0 ");
            }
            if (Data.Columns.Contains("IsChange") && !string.IsNullOrEmpty(MyRow["IsChange"].ToString().Trim()))
            {
                // IsChange "1" keeps rows that have a ChargeDate, and any other non-blank value
                // keeps rows with none; a blank or absent value adds no condition.
                if (MyRow["IsChange"].ToString() == "1")
                {
                    SbSql.Append(" and not ChargeDate is null ");
                }
                else
                {
                    SbSql.Append(" and ChargeDate is null ");
                }
            }
            if (Data.Columns.Contains("IsPay") && !string.IsNullOrEmpty(MyRow["IsPay"].ToString().Trim()))
            {
                // IsPay works the same way on SerialNum: "1" needs a serial number, and any other
                // non-blank value needs none.
                if (MyRow["IsPay"].ToString() == "1")
                {
                    SbSql.Append(" and not SerialNum is null ");
                }
                else
                {
                    SbSql.Append(" and SerialNum is null ");
                }
            }

            BasePage BasePages = new BasePage();
            BasePages.LoginExcelSQL = SbSql.ToString();

            int Total;
            int Pages;
            TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
            // The fees-detail page comes from the login database through the reconciliation
            // procedure named here, with Total again as the grid count.
            using (DataTable MyTable = MyDal.HSPR_FeesDetail_ZGYH_Recon_CutPage(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString())))
            {
                Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            }
            return Result;
        }

        private string SearchBankUnionPay(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;

            // UnionPay orders are limited to the login community, and the flags use the same
            // isnull-as-0 rule as the customer search.
            SbSql.Append("  and CommID = " + AppGlobal.ChkStr(this.Bp.LoginCommID) + " ");

            if (Data.Columns.Contains("IsSucc") && !string.IsNullOrEmpty(MyRow["IsSucc"].ToString().Trim()))
            {
                SbSql.Append(" and isnull(IsSucc,0) = " + AppGlobal.ChkStr(MyRow["IsSucc"].ToString().Trim()) + " ");
            }
            if (Data.Columns.Contains("IsDelete") && !string.IsNullOrEmpty(MyRow["IsDelete"].ToString().Trim()))
            {
                SbSql.Append(" and isnull(IsDelete,0) = " + AppGlobal.ChkStr(MyRow["IsDelete"].ToString().Trim()) + " ");
            }
            if (Data.Columns.Contains("BeginDate1") && !string.IsNullOrEmpty(MyRow["BeginDate1"].ToString().Trim()))
            {
                // Unlike the datediff filters, these compare OrderDate directly with the converted
                // text, so a time part on OrderDate matters: if the converted upper bound has no
                // time part, orders later on that last day fall outside the range.
                SbSql.Append(" and OrderDate>='" + AppGlobal.ChkStr(AppGlobal.StrDateToDate(MyRow["BeginDate1"].ToString())) + "'");
            }
            if (Data.Columns.Contains("BeginDate2") && !string.IsNullOrEmpty(MyRow["BeginDate2"].ToString().Trim()))
            {
                SbSql.Append(" and OrderDate<='" + AppGlobal.ChkStr(AppGlobal.StrDateToDate(MyRow["BeginDate2"].ToString())) + "'");
            }

            int Total = default(int);
            int Pages = default(int);
            ELBELIA.BLL.HSPR.Bll_Tb_OL_UnionPayOrder u = new ELBELIA.BLL.HSPR.Bll_Tb_OL_UnionPayOrder();
            // GetList passes txnTime as the sort field with flag 1, the same arguments the AliPay
            // search passes; the first table of the returned DataSet is serialized without a using
            // block.
            DataTable MyTable = u.GetList(ref Pages, ref Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString()), "txnTime", 1).Tables[0];
            Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            return Result;
        }

        private string SearchBankUnionPayDetail(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;

            // The detail list is keyed by the grid's orderId column, quoted as text in PayOrderId;
            // the column is required.
            SbSql.Append("  and PayOrderId = '" + AppGlobal.ChkStr(MyRow["orderId"].ToString().Trim()) + "'  ");

            int Total;
            int Pages = default(int);
            ELBELIA.BLL.HSPR.Bll_Tb_OL_UnionPayDetail u = new ELBELIA.BLL.HSPR.Bll_Tb_OL_UnionPayDetail();
            // This BLL GetList overload takes Pages and Total as out parameters, unlike the order
            // list's ref form, and passes FeesId as the sort field.
            DataTable MyTable = u.GetList(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString()), "FeesId", 1).Tables[0];
            Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            return Result;
        }
        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CancelOrder(DataTable Data)
        {
            string Result = "";
            try
            {
                DataRow MyRow = Data.Rows[0];
                // Column lookups on a DataTable fall back to a case-insensitive match, so the test
                // for "Id" and the read of "ID" reach the same column. Both ID and Comid must be
                // present and non-empty, or the fixed error text is returned with no request sent.
                if (MyRow.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(MyRow["ID"].ToString()) && MyRow.Table.Columns.Contains("Comid") && !string.IsNullOrEmpty(MyRow["Comid"].ToString()))
                {
                    // The MAC is the MD5 of the attribute XML, the current date as yyyyMMdd and
                    // the channel's fixed key string, concatenated. It therefore depends on the
                    // calendar day of this server's clock. For Comid 101 and ID 5, the XML is
                    // <attributes><CommunityId>101</CommunityId><OrderId>5</OrderId></attributes>.
                    string timestamp = DateTime.Now.ToString("yyyyMMdd");
                    string key = "UNIONPAY_MAC_KEY";
                    string atts = "<attributes>" + "<CommunityId>" + MyRow["Comid"].ToString() + "</CommunityId>" + "<OrderId>" + MyRow["ID"].ToString() + "</OrderId>" + "</attributes>";
                    string mac = AppGlobal.GetMd5Hash(atts + timestamp + key);
                    // The XML is appended to the query string as it is, after Attribute=, and the
                    // MAC follows as its own parameter; Class selects the channel and Command the
                    // action.
                    string url = "Class=UnionPay&Command=CancelOrder&Attribute=" + atts + "&Mac=" + mac;

                    string url1 = PayInterfaceBaseUrl + "/TWInterface/Service/Service.ashx?" + url + "";
                    // The service's reply text is passed back to the caller unchanged. Any
                    // exception, from the request or earlier, is caught below and its message
                    // returned in its place, so the caller cannot tell a reply from an error by
                    // type.
                    Result = AppGlobal.SendHttp(url1, "");
                }
                else
                {
                    Result = "参数错误";
                }
            }
            catch (Exception ex)
            {
                Result = ex.Message;
            }
            return Result;
        }
        /// <summary>
        /// 刷新订单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string RefreshOrder(DataTable Data)
        {
            string Result = "";
            try
            {
                DataRow MyRow = Data.Rows[0];
                if (MyRow.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(MyRow["ID"].ToString()) && MyRow.Table.Columns.Contains("Comid") && !string.IsNullOrEmpty(MyRow["Comid"].ToString()))
                {
                    string timestamp = DateTime.Now.ToString("yyyyMMdd");
                    string key = "UNIONPAY_MAC_KEY";
                    string atts = "<attributes>" + "<CommunityId>" + MyRow["Comid"].ToString() + "</CommunityId>" + "<OrderId>" + MyRow["ID"].ToString() + "</OrderId>" + "</attributes>";
                    string mac = AppGlobal.GetMd5Hash(atts + timestamp + key);
                    // Same shape as CancelOrder; only the Command differs.
                    string url = "Class=UnionPay&Command=RefreshOrder&Attribute=" + atts + "&Mac=" + mac;

                    string url1 = PayInterfaceBaseUrl + "/TWInterface/Service/Service.ashx?" + url + "";
                    Result = AppGlobal.SendHttp(url1, "");
                }
                else
                {
                    Result = "参数错误";
                }
            }
            catch (Exception ex)
            {
                Result = ex.Message;
            }
            return Result;
        }
        /// <summary>
        /// 收款入账
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string UnderAccount(DataTable Data)
        {
            string Result = "";
            try
            {
                DataRow MyRow = Data.Rows[0];
                if (MyRow.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(MyRow["ID"].ToString()) && MyRow.Table.Columns.Contains("Comid") && !string.IsNullOrEmpty(MyRow["Comid"].ToString()))
                {
                    string timestamp = DateTime.Now.ToString("yyyyMMdd");
                    string key = "UNIONPAY_MAC_KEY";
                    string atts = "<attributes>" + "<CommunityId>" + MyRow["Comid"].ToString() + "</CommunityId>" + "<OrderId>" + MyRow["ID"].ToString() + "</OrderId>" + "</attributes>";
                    string mac = AppGlobal.GetMd5Hash(atts + timestamp + key);
                    // UnionPay collection sends Command ReceProperyOrder with the same key,
                    // attributes and MAC recipe as the other UnionPay commands.
                    string url = "Class=UnionPay&Command=ReceProperyOrder&Attribute=" + atts + "&Mac=" + mac;

                    string url1 = PayInterfaceBaseUrl + "/TWInterface/Service/Service.ashx?" + url + "";
                    Result = AppGlobal.SendHttp(url1, "");
                }
                else
                {
                    Result = "参数错误";
                }
            }
            catch (Exception ex)
            {
                Result = ex.Message;
            }
            return Result;
        }

        private string SearchBankAliPay(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;

            // The AliPay order search is limited to the login community, with the same isnull-as-0
            // handling of IsSucc and IsDelete.
            SbSql.Append("  and CommID = " + AppGlobal.ChkStr(this.Bp.LoginCommID) + " ");

            if (Data.Columns.Contains("IsSucc") && !string.IsNullOrEmpty(MyRow["IsSucc"].ToString().Trim()))
            {
                SbSql.Append(" and isnull(IsSucc,0) = " + AppGlobal.ChkStr(MyRow["IsSucc"].ToString().Trim()) + " ");
            }
            if (Data.Columns.Contains("IsDelete") && !string.IsNullOrEmpty(MyRow["IsDelete"].ToString().Trim()))
            {
                SbSql.Append(" and isnull(IsDelete,0) = " + AppGlobal.ChkStr(MyRow["IsDelete"].ToString().Trim()) + " ");
            }
            if (Data.Columns.Contains("AmountType") && !string.IsNullOrEmpty(MyRow["AmountType"].ToString().Trim()))
            {
                // AmountType 0 keeps orders with no prepaid amount and 1 keeps orders with a
                // positive PrecAmount; any other value, once StrToInt converts it, adds no
                // condition.
                if (AppGlobal.StrToInt(MyRow["AmountType"].ToString().Trim()) == 0)
                {
                    SbSql.Append(" and PrecAmount=0 ");
                }
                if (AppGlobal.StrToInt(MyRow["AmountType"].ToString().Trim()) == 1)
                {
                    SbSql.Append(" and PrecAmount>0 ");
                }
            }
            if (Data.Columns.Contains("BeginDate1") && !string.IsNullOrEmpty(MyRow["BeginDate1"].ToString().Trim()))
            {
                // The AliPay bounds compare txnTime directly with the converted text, so as with
                // UnionPay the time part counts at the upper bound.
                SbSql.Append(" and txnTime>='" + AppGlobal.ChkStr(AppGlobal.StrDateToDate(MyRow["BeginDate1"].ToString())) + "'");
            }
            if (Data.Columns.Contains("BeginDate2") && !string.IsNullOrEmpty(MyRow["BeginDate2"].ToString().Trim()))
            {
                SbSql.Append(" and txnTime<='" + AppGlobal.ChkStr(AppGlobal.StrDateToDate(MyRow["BeginDate2"].ToString())) + "'");
            }
            if (Data.Columns.Contains("trade_status") && !string.IsNullOrEmpty(MyRow["trade_status"].ToString().Trim()))
            {
                // trade_status is a substring match on the status text, with no ToWildcard step,
                // unlike the agent browses.
                SbSql.Append(" and trade_status like '%" + AppGlobal.ChkStr(MyRow["trade_status"].ToString().Trim()) + "%' ");
            }
            

            int Total = default(int);
            int Pages = default(int);
            ELBELIA.BLL.HSPR.Bll_Tb_OL_AlipayOrder u = new ELBELIA.BLL.HSPR.Bll_Tb_OL_AlipayOrder();
            DataTable MyTable = u.GetList(ref Pages, ref Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString()), "txnTime", 1).Tables[0];
            Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            return Result;
        }

        private string SearchBankAliPayDetail(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;

            SbSql.Append("  and PayOrderId = '" + AppGlobal.ChkStr(MyRow["orderId"].ToString().Trim()) + "'  ");

            int Total;
            int Pages = default(int);
            ELBELIA.BLL.HSPR.Bll_Tb_OL_AlipayDetail u = new ELBELIA.BLL.HSPR.Bll_Tb_OL_AlipayDetail();
            DataTable MyTable = u.GetList(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString()), "FeesId", 1).Tables[0];
            Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            return Result;
        }

        private string SearchBankAliPayDetail_Prec(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;

            // The prepaid detail uses the same PayOrderId filter, but goes through GetList_Prec
            // and passes Id as the sort field, because prepaid lines have no FeesId.
            SbSql.Append("  and PayOrderId = '" + AppGlobal.ChkStr(MyRow["orderId"].ToString().Trim()) + "'  ");

            int Total;
            int Pages = default(int);
            ELBELIA.BLL.HSPR.Bll_Tb_OL_AlipayDetail u = new ELBELIA.BLL.HSPR.Bll_Tb_OL_AlipayDetail();
            DataTable MyTable = u.GetList_Prec(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString()), "Id", 1).Tables[0];
            Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            return Result;
        }
        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string AliCancelOrder(DataTable Data)
        {
            string Result = "";
            try
            {
                DataRow MyRow = Data.Rows[0];
                if (MyRow.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(MyRow["ID"].ToString()) && MyRow.Table.Columns.Contains("Comid") && !string.IsNullOrEmpty(MyRow["Comid"].ToString()))
                {
                    string timestamp = DateTime.Now.ToString("yyyyMMdd");
                    // Same request recipe as the UnionPay commands, with Class=Alipay and the
                    // AliPay key string mixed into the MAC.
                    string key = "ALIPAY_MAC_KEY";
                    string atts = "<attributes>" + "<CommunityId>" + MyRow["Comid"].ToString() + "</CommunityId>" + "<OrderId>" + MyRow["ID"].ToString() + "</OrderId>" + "</attributes>";
                    string mac = AppGlobal.GetMd5Hash(atts + timestamp + key);
                    string url = "Class=Alipay&Command=CancelOrder&Attribute=" + atts + "&Mac=" + mac;

                    string url1 = PayInterfaceBaseUrl + "/TWInterface/Service/Service.ashx?" + url + "";
                    Result = AppGlobal.SendHttp(url1, "");
                }
                else
                {
                    Result = "参数错误";
                }
            }
            catch (Exception ex)
            {
                Result = ex.Message;
            }
            return Result;
        }
        /// <summary>
        /// 刷新订单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string AliRefreshOrder(DataTable Data)
        {
            string Result = "";
            try
            {
                DataRow MyRow = Data.Rows[0];
                // Besides Id and Comid, refresh needs trade_status and trade_msg columns to exist,
                // though they may be empty. Their values are sent as respCode and respMsg inside
                // the signed XML, so they also change the MAC.
                if (MyRow.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(MyRow["Id"].ToString()) &&
                        MyRow.Table.Columns.Contains("Comid") && !string.IsNullOrEmpty(MyRow["Comid"].ToString())
                        &&  MyRow.Table.Columns.Contains("trade_status")
                        && MyRow.Table.Columns.Contains("trade_msg")  )
                {
                    string timestamp = DateTime.Now.ToString("yyyyMMdd");
                    string key = "ALIPAY_MAC_KEY";
                    string atts = "<attributes>"
                    + "<CommunityId>" + MyRow["Comid"].ToString() + "</CommunityId>"
                    + "<OrderId>" + MyRow["ID"].ToString() + "</OrderId>"
                    + "<respCode>" + MyRow["trade_status"].ToString() + "</respCode>"
                    + "<respMsg>" + MyRow["trade_msg"].ToString() + "</respMsg>"
                    + "</attributes>";
                    string mac = AppGlobal.GetMd5Hash(atts + timestamp + key);
                    // Refresh sends Command UpdateProperyOrder, passing the status the caller
                    // supplied, instead of the RefreshOrder command the UnionPay path uses.
                    string url = "Class=Alipay&Command=UpdateProperyOrder&Attribute=" + atts + "&Mac=" + mac;

                    string url1 = PayInterfaceBaseUrl + "/TWInterface/Service/Service.ashx?" + url + "";
                    Result = AppGlobal.SendHttp(url1, "");
                }
                else
                {
                    Result = "参数错误";
                }
            }
            catch (Exception ex)
            {
                Result = ex.Message;
            }
            return Result;
        }
        /// <summary>
        /// 收款入账
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string AliUnderAccount(DataTable Data)
        {
            string Result = "";
            try
            {
                DataRow MyRow = Data.Rows[0];
                if (MyRow.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(MyRow["ID"].ToString()) && MyRow.Table.Columns.Contains("Comid") && !string.IsNullOrEmpty(MyRow["Comid"].ToString()))
                {
                    // operationType is read without a column check; if it is missing, the indexer
                    // throws and the catch below returns the exception message.
                    string operationType = MyRow["operationType"].ToString();
                    string timestamp = DateTime.Now.ToString("yyyyMMdd");
                    string key = "";
                    // "receipts" selects the standard AliPay key and "prestore" selects the
                    // prepaid key. Any other value leaves both the key and the query empty, and
                    // the request then goes to the service path with nothing after the question
                    // mark.
                    if (operationType == "receipts")
                    {
                        key = "ALIPAY_MAC_KEY";
                    }
                    if (operationType == "prestore")
                    {
                        key = "ALIPAY_PREC_MAC_KEY";
                    }
                    string atts = "<attributes>" + "<CommunityId>" + MyRow["Comid"].ToString() + "</CommunityId>" + "<OrderId>" + MyRow["ID"].ToString() + "</OrderId>" + "</attributes>";
                    string mac = AppGlobal.GetMd5Hash(atts + timestamp + key);
                    string atturl = "";
                    if (operationType == "receipts")
                    {
                        atturl = "Class=Alipay&Command=ReceProperyOrder&Attribute=" + atts + "&Mac=" + mac;
                    }
                    if (operationType == "prestore")
                    {
                        // Prepaid collection goes to Class AlipayPrec with the prepaid key, so
                        // both the MAC and the receiving class differ from the receipts path.
                        atturl = "Class=AlipayPrec&Command=ReceProperyOrder&Attribute=" + atts + "&Mac=" + mac;
                    }
                    string url1 = PayInterfaceBaseUrl + "/TWInterface/Service/Service.ashx?" + atturl + "";
                    Result = AppGlobal.SendHttp(url1, "");
                }
                else
                {
                    Result = "参数错误";
                }
            }
            catch (Exception ex)
            {
                Result = ex.Message;
            }
            return Result;
        }

        //微信支付扫码
        private string SearchBankWeiXinPay(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;

            // The WeiXin order search is limited to the login community; its date bounds use
            // time_start, and it sorts on the same field.
            SbSql.Append("  and CommID = " + AppGlobal.ChkStr(this.Bp.LoginCommID) + " ");

            if (Data.Columns.Contains("IsSucc") && !string.IsNullOrEmpty(MyRow["IsSucc"].ToString().Trim()))
            {
                SbSql.Append(" and isnull(IsSucc,0) = " + AppGlobal.ChkStr(MyRow["IsSucc"].ToString().Trim()) + " ");
            }
            if (Data.Columns.Contains("IsDelete") && !string.IsNullOrEmpty(MyRow["IsDelete"].ToString().Trim()))
            {
                SbSql.Append(" and isnull(IsDelete,0) = " + AppGlobal.ChkStr(MyRow["IsDelete"].ToString().Trim()) + " ");
            }
            if (Data.Columns.Contains("BeginDate1") && !string.IsNullOrEmpty(MyRow["BeginDate1"].ToString().Trim()))
            {
                SbSql.Append(" and time_start>='" + AppGlobal.ChkStr(AppGlobal.StrDateToDate(MyRow["BeginDate1"].ToString())) + "'");
            }
            if (Data.Columns.Contains("BeginDate2") && !string.IsNullOrEmpty(MyRow["BeginDate2"].ToString().Trim()))
            {
                SbSql.Append(" and time_start<='" + AppGlobal.ChkStr(AppGlobal.StrDateToDate(MyRow["BeginDate2"].ToString())) + "'");
            }


            int Total = default(int);
            int Pages = default(int);
            ELBELIA.BLL.HSPR.Bll_Tb_OL_WeiXinPayOrder u = new ELBELIA.BLL.HSPR.Bll_Tb_OL_WeiXinPayOrder();
            DataTable MyTable = u.GetList(ref Pages, ref Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString()), "time_start", 1).Tables[0];
            Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            return Result;
        }

        private string SearchBankWeiXinPayDetail(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            System.Text.StringBuilder SbSql = new System.Text.StringBuilder();
            string Result = string.Empty;

            SbSql.Append("  and PayOrderId = '" + AppGlobal.ChkStr(MyRow["orderId"].ToString().Trim()) + "'  ");

            int Total;
            int Pages = default(int);
            ELBELIA.BLL.HSPR.Bll_Tb_OL_WeiXinPayDetail u = new ELBELIA.BLL.HSPR.Bll_Tb_OL_WeiXinPayDetail();
            DataTable MyTable = u.GetList(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString()), "FeesId", 1).Tables[0];
            Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            return Result;
        }
        /// <summary>
        /// 取消订单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string WeiXinCancelOrder(DataTable Data)
        {
            string Result = "";
            try
            {
                DataRow MyRow = Data.Rows[0];
                // Same recipe as the other cancel commands, with Class=WeiXinPay and the WeiXin
                // key string in the MAC.
                if (MyRow.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(MyRow["ID"].ToString()) && MyRow.Table.Columns.Contains("Comid") && !string.IsNullOrEmpty(MyRow["Comid"].ToString()))
                {
                    string timestamp = DateTime.Now.ToString("yyyyMMdd");
                    string key = "WEIXINPAY_MAC_KEY";
                    string atts = "<attributes>" + "<CommunityId>" + MyRow["Comid"].ToString() + "</CommunityId>" + "<OrderId>" + MyRow["ID"].ToString() + "</OrderId>" + "</attributes>";
                    string mac = AppGlobal.GetMd5Hash(atts + timestamp + key);
                    string url = "Class=WeiXinPay&Command=CancelOrder&Attribute=" + atts + "&Mac=" + mac;

                    string url1 = PayInterfaceBaseUrl + "/TWInterface/Service/Service.ashx?" + url + "";
                    Result = AppGlobal.SendHttp(url1, "");
                }
                else
                {
                    Result = "参数错误";
                }
            }
            catch (Exception ex)
            {
                Result = ex.Message;
            }
            return Result;
        }
        /// <summary>
        /// 刷新订单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string WeiXinRefreshOrder(DataTable Data)
        {
            string Result = "";
            try
            {
                DataRow MyRow = Data.Rows[0];
                // WeiXin refresh reads respCode and respMsg columns directly, where the AliPay
                // refresh reads trade_status and trade_msg; both columns must exist but may be
                // empty.
                if (MyRow.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(MyRow["ID"].ToString()) &&
                        MyRow.Table.Columns.Contains("Comid") && !string.IsNullOrEmpty(MyRow["Comid"].ToString())
                        && MyRow.Table.Columns.Contains("respCode")
                        && MyRow.Table.Columns.Contains("respMsg"))
                {
                    string timestamp = DateTime.Now.ToString("yyyyMMdd");
                    string key = "WEIXINPAY_MAC_KEY";
                    string atts = "<attributes>"
                    + "<CommunityId>" + MyRow["Comid"].ToString() + "</CommunityId>"
                    + "<OrderId>" + MyRow["ID"].ToString() + "</OrderId>"
                    + "<respCode>" + MyRow["respCode"].ToString() + "</respCode>"
                    + "<respMsg>" + MyRow["respMsg"].ToString() + "</respMsg>"
                    + "</attributes>";
                    string mac = AppGlobal.GetMd5Hash(atts + timestamp + key);
                    string url = "Class=WeiXinPay&Command=UpdateProperyOrder&Attribute=" + atts + "&Mac=" + mac;

                    string url1 = PayInterfaceBaseUrl + "/TWInterface/Service/Service.ashx?" + url + "";
                    Result = AppGlobal.SendHttp(url1, "");
                }
                else
                {
                    Result = "参数错误";
                }
            }
            catch (Exception ex)
            {
                Result = ex.Message;
            }
            return Result;
        }
        /// <summary>
        /// 收款入账
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string WeiXinUnderAccount(DataTable Data)
        {
            string Result = "";
            try
            {
                DataRow MyRow = Data.Rows[0];
                if (MyRow.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(MyRow["ID"].ToString()) && MyRow.Table.Columns.Contains("Comid") && !string.IsNullOrEmpty(MyRow["Comid"].ToString()))
                {
                    string timestamp = DateTime.Now.ToString("yyyyMMdd");
                    string key = "WEIXINPAY_MAC_KEY";
                    string atts = "<attributes>" + "<CommunityId>" + MyRow["Comid"].ToString() + "</CommunityId>" + "<OrderId>" + MyRow["ID"].ToString() + "</OrderId>" + "</attributes>";
                    string mac = AppGlobal.GetMd5Hash(atts + timestamp + key);
                    // WeiXin collection always uses the single WeiXin key and Class, with no
                    // prepaid branch like the AliPay one.
                    string url = "Class=WeiXinPay&Command=ReceProperyOrder&Attribute=" + atts + "&Mac=" + mac;

                    string url1 = PayInterfaceBaseUrl + "/TWInterface/Service/Service.ashx?" + url + "";
                    Result = AppGlobal.SendHttp(url1, "");
                }
                else
                {
                    Result = "参数错误";
                }
            }
            catch (Exception ex)
            {
                Result = ex.Message;
            }
            return Result;
        }
        /// <summary>
        /// 交通银行扫码记录查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchBankJiaoTongPay(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            // The filter is built as a plain string starting with the community test. Here
            // LoginCommID is quoted and does not pass through ChkStr, while the other searches
            // leave it bare.
            string SbSql = " and commid='" + Bp.LoginCommID + "' ";
            string Result = string.Empty;

            if (Data.Columns.Contains("CustomerName") && !string.IsNullOrEmpty(MyRow["CustomerName"].ToString()))
            {
                // CustomerName is matched against the UserName column as a substring.
                SbSql = SbSql + "and UserName like '%" + AppGlobal.ChkStr(MyRow["CustomerName"].ToString()) + "%'";
            }
            if (Data.Columns.Contains("PayChannel") && !string.IsNullOrEmpty(MyRow["PayChannel"].ToString()))
            {
                // PayChannel "0" keeps channel 0 only; any other non-empty value keeps channels 1
                // and 2 together.
                if (MyRow["PayChannel"].ToString() == "0")
                    SbSql += " and PayChannel = 0";
                else
                    SbSql += " and (PayChannel = 1 OR PayChannel = 2)";
             }
            



            if (Data.Columns.Contains("IsSucc") && !string.IsNullOrEmpty(MyRow["IsSucc"].ToString()))
            {
                // IsSucc maps to the Success column and trade_status to PaySuccess, both compared
                // as quoted text for equality, not substring.
                SbSql = SbSql + " and Success = '" + AppGlobal.ChkStr(MyRow["IsSucc"].ToString()) + "'";
            }
            if (Data.Columns.Contains("trade_status") && !string.IsNullOrEmpty(MyRow["trade_status"].ToString()))
            {
                SbSql = SbSql + " and PaySuccess = '" + AppGlobal.ChkStr(MyRow["trade_status"].ToString()) + "'";
            }
            
            if (Data.Columns.Contains("AmountType") && !string.IsNullOrEmpty(MyRow["AmountType"].ToString()))
            {
                // An AmountType equal to the prestore marker keeps memos that start with it. Any
                // other non-empty value keeps memos that do not contain it anywhere, matching the
                // memo format JiaoTongUnderAccount and the refund method split on.
                if (MyRow["AmountType"].ToString() == "预存")
                {
                    SbSql = SbSql + " and Memo like '" + AppGlobal.ChkStr(MyRow["AmountType"].ToString()) + "%'";
                }
                else
                {
                    SbSql += " and Memo not like '%预存%'";
                }
            }

            if (Data.Columns.Contains("BeginDate1") && !string.IsNullOrEmpty(MyRow["BeginDate1"].ToString()))
            {
               // These bounds use the raw input text against PaySuccessDate, without
               // StrDateToDate, so the comparison follows whatever format the caller sends.
               SbSql = SbSql + " and PaySuccessDate >= '" + AppGlobal.ChkStr(MyRow["BeginDate1"].ToString()) + "'";
            }
            if (Data.Columns.Contains("BeginDate2") && !string.IsNullOrEmpty(MyRow["BeginDate2"].ToString()))
            {
                SbSql = SbSql + " and PaySuccessDate <= '" + AppGlobal.ChkStr(MyRow["BeginDate2"].ToString()) + "'";
            }

            // The finished filter is stored on Bp.LoginExcelSQL, so it stays on Bp after this call
            // returns.
            Bp.LoginExcelSQL = SbSql;
            int Total;
            int Pages = default(int);

            // The JiaoTong order tables are read through the SQLContionString_WeChat setting, not
            // the login connection.
            string SContionString = PubConstant.AppWebSettings("SQLContionString_WeChat");
            BusinessRule.TWBusinRule u = new TWBusinRule(SContionString);
            DataTable MyTable = u.HSPR_Bank_JiaoTongPay(out Pages, out Total, SbSql.ToString(), AppGlobal.StrToInt(MyRow["page"].ToString()), AppGlobal.StrToInt(MyRow["rows"].ToString()));

            Result = Model.JSONHelper.DataTableToEasyUiJson(Total, MyTable);
            return Result;
        }

        /// <summary>
        /// 交通银行平台收款
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string JiaoTongUnderAccount(DataTable Data)
        {
            string msg = "";
            DataRow MyRow = Data.Rows[0];
            // isReal is read without a column check, and this method has no try, so a missing
            // column or any database failure propagates to Operate's caller.
            string isReal = MyRow["isReal"].ToString();
            if(isReal == "1")
            {
                string MerOrderNo = MyRow["MerOrderNo"].ToString();
                DynamicParameters p = new DynamicParameters();
                p.Add("@MerOrderNo", MerOrderNo);
                // @out is an Int32 output parameter that the stored procedure sets; its value is
                // read after the query has run.
                p.Add("@out", 0, DbType.Int32, ParameterDirection.Output);
                SqlConnection mycon = new SqlConnection(this.Bp.LoginSQLConnStr);
                mycon.Open();
                // The query uses the connection opened just above, buffered results, no
                // transaction and a 600-second command timeout, and calls
                // Proc_JiaoTongUnderAccount as a stored procedure with the order number.
                var dt = SqlMapper.Query(mycon, "Proc_JiaoTongUnderAccount", p, null, true, 600, CommandType.StoredProcedure);
                string hitRes = p.Get<int>("@out").ToString();
                // An output of 0 means success and yields "true"; any other value yields "false".
                if (hitRes == "0")
                {
                    msg = "true";
                }
                else
                {
                    msg = "false";
                }
                mycon.Close();
            }
            else
            {
                // CommID is taken as the first six characters of CustID, so this path only works
                // where customer ids begin with their community id; for example, CustID
                // 101234000001 gives CommID 101234.
                string sqlgetOneInfo = "select LEFT(CustID,6) as CommID,CustID , RoomID,Memo,PayAmt from WeChat_ElmeRia..Tb_Payment_Order  where MerOrderNo = @MerOrderNo";
                string payMemo = MyRow["MerOrderNo"].ToString();
                var paramSearch = new { MerOrderNo = payMemo};
                SqlConnection payConn = new SqlConnection(this.Bp.LoginSQLConnStr);
                DataTable myOneInfo = SqlMapper.ExecuteReader(payConn, sqlgetOneInfo, paramSearch).ToDataSet().Tables[0];
                payConn.Close();
                // The order must exist: with no matching row, Rows[0] throws and the exception
                // leaves the method.
                DataRow dr = myOneInfo.Rows[0];
                String strFeesNames = dr["Memo"].ToString();
                // PayAmt is divided by 100 only when positive, so 12345 becomes 123.45, while zero
                // or a negative amount passes unchanged and ReceivePrecFeesPay later records it as
                // 0.
                Decimal realPrec = Convert.ToDecimal(dr["PayAmt"]);
                if (realPrec > 0)
                {
                    realPrec = realPrec / 100;
                }
                // The memo must contain the prestore marker followed by the id list: splitting
                // "预存55" gives "" and "55", and index 1 is the text after the first marker. A memo
                // without the marker leaves a single element, and index 1 then throws.
                string[] aryFeesNames = System.Text.RegularExpressions.Regex.Split(strFeesNames, "预存", RegexOptions.IgnoreCase);
                string sqlgetPayInfo = "select  top 1 CommID,CustID , RoomID from tb_HSPR_Fees where feesid in (@strCostIDs)";
                var paramSearch2 = new { strCostIDs = aryFeesNames[1] };
                SqlConnection preconnection = new SqlConnection(this.Bp.LoginSQLConnStr);
                DataTable BaseInfo = SqlMapper.ExecuteReader(preconnection, sqlgetPayInfo, paramSearch2).ToDataSet().Tables[0];
                preconnection.Close();
                // The ids for the prepayment come from the order row read first, not from the fee
                // lookup result, and Convert throws if any of them is not numeric.
                int CommID = Convert.ToInt32(dr["CommID"]);
                long CustID = Convert.ToInt64(dr["CustID"]);
                long RoomID = Convert.ToInt64(dr["RoomID"]);
                string strCostIDs = aryFeesNames[1];
                string strChargeMode = "自助缴费"; //函数里读取的变量
                string HitResult = "";
                string ErrMsg = "";
                long iReceID = 0;

                // HitResult, ErrMsg and iReceID are filled by ReceivePrecFeesPay but not used
                // afterwards; only its 1 or 0 result decides the outcome.
                int ResurceReceivePrecFeesPay = ReceivePrecFeesPay(CommID, CustID, RoomID, strCostIDs, strChargeMode, realPrec, this.Bp.LoginUserCode, ref HitResult, ref ErrMsg, ref iReceID);
                if (ResurceReceivePrecFeesPay == 1)
                {
                    // Only after a successful prepayment is the order marked Success = 1, with
                    // SuccessDate written as yyyy-mm-dd hh:mi:ss text by CONVERT style 120; a
                    // failed prepayment leaves the order unchanged.
                    string sqlupdateBank = "update WeChat_ElmeRia..Tb_Payment_Order set WeChat_ElmeRia..Tb_Payment_Order.Success = 1,WeChat_ElmeRia..Tb_Payment_Order.SuccessDate = CONVERT(varchar,GETDATE(),120)   where MerOrderNo = @MerOrderNo";
                    var paramUpdate = new { MerOrderNo = payMemo };
                    SqlConnection payConn2 = new SqlConnection(this.Bp.LoginSQLConnStr);
                    int updateResult = SqlMapper.Execute(payConn2, sqlupdateBank, paramUpdate);
                    payConn2.Close();
                    msg = "true";
                }
                else
                {
                    msg = "false";
                }
            }
            return msg;
        }

        /// <summary>
        /// 未到账微信订单撤销
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string NoReceWeiXinOrderJiaoTong(DataTable Data)
        {
            DataRow MyRow = Data.Rows[0];
            string Result = "";
            // Both ID and Comid must be present and non-empty, or "-1" is returned without
            // touching the database.
            if (MyRow.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(MyRow["ID"].ToString()) && MyRow.Table.Columns.Contains("Comid") && !string.IsNullOrEmpty(MyRow["Comid"].ToString()))
            {
                string LoginOrderID = MyRow["ID"].ToString();
                string LoginCommID = MyRow["Comid"].ToString();

                string sContionString = PubConstant.AppWebSettings("SQLContionString_WeChat");
                System.Data.IDbConnection Conn = new SqlConnection(sContionString);

                //查询交通订单
                StringBuilder SbSql = new StringBuilder();
                SbSql.Append(" select * from Tb_Payment_Order where PaymentCommId=@PaymentCommId and Id=@Id");

                // The order is looked up by both PaymentCommId and Id, so an order id from another
                // community is not found and yields "-1".
                DataSet ds = Conn.ExecuteReader(SbSql.ToString(), new { PaymentCommId = LoginCommID, Id = LoginOrderID }).ToDataSet();
                SbSql.Clear();
                Conn.Dispose();
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    Conn = new SqlConnection(sContionString);
                    // The found order has its Success flag reset to 0 through a new connection;
                    // the earlier one was already disposed, and SbSql was cleared so this
                    // statement does not follow the select text.
                    SbSql.Append(" update Tb_Payment_Order set Success = 0 ");
                    SbSql.Append(" where ");
                    SbSql.Append("  PaymentCommId=@PaymentCommId and Id=@Id");
                    Conn.Execute(SbSql.ToString(), new { PaymentCommId = LoginCommID, Id = LoginOrderID });
                    SbSql.Clear();
                    Conn.Dispose();

                    // "0" means the order was found and reset and "-1" that nothing matched;
                    // unlike the other JiaoTong paths, the result codes are numeric strings.
                    Result = "0";
                }
                else
                {
                    Result = "-1";
                }
                ds.Dispose();
            }
            else
            {
                Result = "-1";
            }



            return Result;
        }

        /// <summary>
        /// 退款微信订单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string RefundWeiXinOrderJiaoTong(DataTable Data)
        {
            // The BOCOM object is created before input is checked, so it exists even on the "-1"
            // paths.
            BOCOMSDK.BOCOM Pcom = new BOCOMSDK.BOCOM(false);

            DataRow MyRow = Data.Rows[0];
            string Result = "";
            // MerOrderNo and CommID are checked, but RoomID, Memo and PaySuccess are read without
            // a column test just below, and with no try here, a missing one throws to the caller.
            if (MyRow.Table.Columns.Contains("MerOrderNo") && !string.IsNullOrEmpty(MyRow["MerOrderNo"].ToString()) && MyRow.Table.Columns.Contains("CommID") && !string.IsNullOrEmpty(MyRow["CommID"].ToString()))
            {
                string jjOrderID = MyRow["MerOrderNo"].ToString();
                string CommID = MyRow["CommID"].ToString();
                string RoomID = MyRow["RoomID"].ToString();
                string Memo = MyRow["Memo"].ToString();
                string PaySuccess = MyRow["PaySuccess"].ToString();


                string sContionString = PubConstant.AppWebSettings("SQLContionString_WeChat");
                System.Data.IDbConnection Conn = new SqlConnection(sContionString);
                //查询商户号
                StringBuilder SbSql = new StringBuilder();
                // The merchant number, sub-merchant number and key for the gateway come from
                // Tb_Payment_Comm for the community; with no matching row the result is "-1" and
                // no gateway call is made.
                SbSql.Append(" select * from Tb_Payment_Comm where CommID=@CommID");
                DataSet ds = Conn.ExecuteReader(SbSql.ToString(), new { CommID = CommID }).ToDataSet();
                SbSql.Clear();
                Conn.Dispose();
                if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
                {
                    string MerNo = ds.Tables[0].Rows[0]["MerNo"].ToString();
                    string SubMerNo = ds.Tables[0].Rows[0]["SubMerNo"].ToString();
                    string Key = ds.Tables[0].Rows[0]["Key"].ToString();

                    //N 微信退款接口
                    bool reback = Pcom.CancelOrder(MerNo, SubMerNo, Key, jjOrderID, DateTime.Now.ToString("yyyyMMddHHmmss"), "203.0.113.20");
                    // The gateway cancel gets the merchant number, sub-merchant number, key, order
                    // number and a yyyyMMddHHmmss timestamp. A false result returns "-1" at once,
                    // and local refund records are written only after the gateway reports success.
                    if (!reback)
                    {
                        ds.Dispose();
                        return "-1";
                    }

                    bool refund = true;

                    // A memo that starts with the prestore marker returns "1" after the gateway
                    // cancel and writes no refund record. Convert.ToInt64 still runs on the rest
                    // of the memo, so a non-numeric remainder throws out of the method.
                    if (Memo.StartsWith("预存"))
                    {
                        Int64 fid = Convert.ToInt64(Memo.Replace("预存", ""));
                        //预存退款暂时不做处理

                        Result = "1";
                    }
                    else
                    {
                        // A memo with commas holds several fee ids, each refunded in turn below; a
                        // memo without a comma is treated as a single fee id in the else branch.
                        if (Memo.Contains(","))
                        {
                            string[] arrFeesIDS = Memo.Split(',');
                            foreach (string fid in arrFeesIDS)
                            {
                                #region
                                Conn = new SqlConnection(this.Bp.LoginSQLConnStr);
                                // SbSql is shared across the loop and cleared right after each
                                // query; without the Clear the next fee's select would be appended
                                // to the previous text.
                                SbSql.Append("select * from Tb_HSPR_FeesDetail  where FeesID=@FeesID");

                                DataSet dr = Conn.ExecuteReader(SbSql.ToString(), new { FeesID = fid }).ToDataSet();

                                SbSql.Clear();
                                Conn.Dispose();

                                // A fee id with no detail row is skipped silently, and the loop
                                // goes on to the next id.
                                if (dr != null && dr.Tables.Count > 0 && dr.Tables[0].Rows.Count > 0)
                                {


                                    string RecdID = dr.Tables[0].Rows[0]["RecdID"].ToString();
                                    // CommID and RoomID are overwritten with the fee detail's
                                    // values, so later fees and the bill lookup use the community
                                    // of the fee, not the one passed in.
                                    CommID = dr.Tables[0].Rows[0]["CommID"].ToString();
                                    string CostID = dr.Tables[0].Rows[0]["CostID"].ToString();
                                    string CustID = dr.Tables[0].Rows[0]["CustID"].ToString();
                                    RoomID = dr.Tables[0].Rows[0]["RoomID"].ToString();



                                    // Each refund record is created already audited (IsAudit 1)
                                    // and not yet refunded, with the full ChargeAmount as the
                                    // refundable amount and no late fee.
                                    DBComTables.Charges.TbHSPRRefundFees MyModel = new DBComTables.Charges.TbHSPRRefundFees();
                                    MyModel.CommID = AppGlobal.StrToInt(CommID);
                                    MyModel.RecdID = AppGlobal.StrToLong(RecdID);
                                    MyModel.CostID = AppGlobal.StrToLong(CostID);
                                    MyModel.CustID = AppGlobal.StrToLong(CustID);
                                    MyModel.RoomID = AppGlobal.StrToLong(RoomID);
                                    MyModel.FeesID = AppGlobal.StrToLong(fid);
                                    MyModel.OffsetIID = 0;
                                    MyModel.IsRefund = 0;
                                    MyModel.IsDelete = 0;
                                    MyModel.IsAudit = 1;
                                    MyModel.SubDatatime = System.DateTime.Now.ToString();
                                    MyModel.SubUserCode = this.Bp.LoginUserCode;
                                    MyModel.RefundMemo = "";
                                    MyModel.CanRefundAmount = dr.Tables[0].Rows[0]["ChargeAmount"].ToString();
                                    MyModel.CanRefundLateFeeAmount = "0";

                                    TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                                    // The insert returns the new refund id; 0 means no record was
                                    // created, and the audit step is then skipped, though the bill
                                    // lookup and receipt step below still run.
                                    Int64 Iid = MyDal.HSPR_RefundFees_Base_Insert(ref MyModel);

                                    if (Iid != 0)
                                    {
                                        TWBusinRule MyDal1 = new TWBusinRule(this.Bp.LoginSQLConnStr);
                                        // The audit call gets the user's roles with single quotes
                                        // stripped from the role list.
                                        MyDal1.HSPR_RefundFees_UpdateAudit(AppGlobal.StrToInt(CommID), Iid, this.Bp.LoginUserCode, this.Bp.LoginRoles.Replace("'", ""), 1);
                                    }




                                    string BillsSign = "";
                                    // The first bill sign is fetched for the fixed bill type id
                                    // that is also passed to the receipt worker below; without a
                                    // sign no refund receipt is produced for this fee.
                                    System.Data.DataTable dtr = new TWBusinRule(this.Bp.LoginSQLConnStr).HSPR_BillUse_GetFirstBillsSign(AppGlobal.StrToInt(CommID), 1000000000002, BillsSign, this.Bp.LoginUserCode);
                                    if (dtr.Rows.Count > 0)
                                    {
                                        System.Data.DataRow dr1 = dtr.Rows[0];
                                        BillsSign = dr1["BillsSign"].ToString();


                                        // workRefundReceipts gets the refund id and the bill sign
                                        // and is run with dowork. Its strRefundIDS holds only this
                                        // one refund id, so one receipt is made per fee.
                                        workRefundReceipts Refo = new workRefundReceipts();
                                        Refo.SQLConnStr = this.Bp.LoginSQLConnStr;
                                        Refo.iCommID = AppGlobal.StrToInt(CommID);
                                        Refo.strRefundIDS = Iid.ToString();
                                        Refo.strRefundMode = "微信收款";
                                        Refo.iBillTypeID = AppGlobal.StrToLong("1000000000002");
                                        Refo.strUserCode = this.Bp.LoginUserCode;
                                        Refo.strBillsSign = BillsSign;
                                        Refo.strDrawMoneyMan = "";
                                        Refo.strDrawIdentityCard = "";
                                        Refo.strHandleMan = "";
                                        Refo.strAcceptMan = "";
                                        Refo.strMemo = Memo;
                                        Refo.iBusinessType = 1;
                                        Refo.dowork();

                                    }
                                }
                                dr.Dispose();
                                #endregion
                            }
                            // "0" is returned once every id has been visited, whether or not each
                            // fee was found or refunded.
                            Result = "0";
                        }
                        else
                        {
                            #region  
                            Conn = new SqlConnection(this.Bp.LoginSQLConnStr);
                            SbSql.Append("select * from Tb_HSPR_FeesDetail  where FeesID=@FeesID");

                            // For a single fee, the whole memo is used as the FeesID, and the same
                            // refund, audit and receipt steps run once.
                            DataSet dr = Conn.ExecuteReader(SbSql.ToString(), new { FeesID = Memo }).ToDataSet();

                            SbSql.Clear();
                            Conn.Dispose();

                            if (dr != null && dr.Tables.Count > 0 && dr.Tables[0].Rows.Count > 0)
                            {


                                string RecdID = dr.Tables[0].Rows[0]["RecdID"].ToString();
                                CommID = dr.Tables[0].Rows[0]["CommID"].ToString();
                                string CostID = dr.Tables[0].Rows[0]["CostID"].ToString();
                                string CustID = dr.Tables[0].Rows[0]["CustID"].ToString();
                                RoomID = dr.Tables[0].Rows[0]["RoomID"].ToString();



                                DBComTables.Charges.TbHSPRRefundFees MyModel = new DBComTables.Charges.TbHSPRRefundFees();
                                MyModel.CommID = AppGlobal.StrToInt(CommID);
                                MyModel.RecdID = AppGlobal.StrToLong(RecdID);
                                MyModel.CostID = AppGlobal.StrToLong(CostID);
                                MyModel.CustID = AppGlobal.StrToLong(CustID);
                                MyModel.RoomID = AppGlobal.StrToLong(RoomID);
                                MyModel.FeesID = AppGlobal.StrToLong(Memo);
                                MyModel.OffsetIID = 0;
                                MyModel.IsRefund = 0;
                                MyModel.IsDelete = 0;
                                MyModel.IsAudit = 1;
                                MyModel.SubDatatime = System.DateTime.Now.ToString();
                                MyModel.SubUserCode = this.Bp.LoginUserCode;
                                MyModel.RefundMemo = "";
                                MyModel.CanRefundAmount = dr.Tables[0].Rows[0]["ChargeAmount"].ToString();
                                MyModel.CanRefundLateFeeAmount = "0";

                                TWBusinRule MyDal = new TWBusinRule(this.Bp.LoginSQLConnStr);
                                Int64 Iid = MyDal.HSPR_RefundFees_Base_Insert(ref MyModel);

                                if (Iid != 0)
                                {
                                    TWBusinRule MyDal1 = new TWBusinRule(this.Bp.LoginSQLConnStr);
                                    MyDal1.HSPR_RefundFees_UpdateAudit(AppGlobal.StrToInt(CommID), Iid, this.Bp.LoginUserCode, this.Bp.LoginRoles.Replace("'", ""), 1);
                                }




                                string BillsSign = "";
                                System.Data.DataTable dtr = new TWBusinRule(this.Bp.LoginSQLConnStr).HSPR_BillUse_GetFirstBillsSign(AppGlobal.StrToInt(CommID), 1000000000002, BillsSign, this.Bp.LoginUserCode);
                                if (dtr.Rows.Count > 0)
                                {
                                    System.Data.DataRow dr1 = dtr.Rows[0];
                                    BillsSign = dr1["BillsSign"].ToString();


                                    workRefundReceipts Refo = new workRefundReceipts();
                                    Refo.SQLConnStr = this.Bp.LoginSQLConnStr;
                                    Refo.iCommID = AppGlobal.StrToInt(CommID);
                                    Refo.strRefundIDS = Iid.ToString();
                                    Refo.strRefundMode = "微信收款";
                                    Refo.iBillTypeID = AppGlobal.StrToLong("1000000000002");
                                    Refo.strUserCode = this.Bp.LoginUserCode;
                                    Refo.strBillsSign = BillsSign;
                                    Refo.strDrawMoneyMan = "";
                                    Refo.strDrawIdentityCard = "";
                                    Refo.strHandleMan = "";
                                    Refo.strAcceptMan = "";
                                    Refo.strMemo = Memo;
                                    Refo.iBusinessType = 1;
                                    Refo.dowork();

                                }
                            }
                            dr.Dispose();
                            Result = "0";
                            #endregion
                        }

                        
                    }
                }
                else
                {
                    Result = "-1";
                }
                ds.Dispose();
            }
            else
            {
                Result = "-1";
            }

            return Result;
        }

        /// <summary>
        /// 平台预存
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="iCustID"></param>
        /// <param name="iRoomID"></param>
        /// <param name="strCostIDs"></param>
        /// <param name="strChargeMode"></param>
        /// <param name="iPrecAmount"></param>
        /// <param name="strUserCode"></param>
        /// <param name="HitResult"></param>
        /// <param name="ErrMsg"></param>
        /// <param name="iReceID"></param>
        /// <returns></returns>
        public int ReceivePrecFeesPay(int iCommID, Int64 iCustID, Int64 iRoomID, string strCostIDs, string strChargeMode, decimal iPrecAmount, string strUserCode
            , ref string HitResult, ref string ErrMsg, ref Int64 iReceID)
        {
            // Records a platform prepayment for one customer and room: it builds one prepayment
            // row, turns it into a stored-procedure call string, and inserts a receipt that
            // carries that string. It returns 1 only when a receipt id comes back, else 0.
            // HitResult gets a message for the failures it recognises, and ErrMsg gets the
            // exception text.
            int Result = 0;
            bool Flag = true;
            int btnTV_Progress = 0;
            // The ref outputs are reset first, so a caller never sees values from an earlier call
            // when this one fails.
            iReceID = 0;
            HitResult = "";

            string BillsSign = "";  //账单标识
            int PrintTimes = 0;
            DateTime MyDateTime = System.DateTime.Now;
            string BillsDate = MyDateTime.ToString();    //账单日期
            int AccountWay = TypeRule.TWAccountWay.PreCosts;    //记账方式 1：应收 2：实收 3：预存(待收）
            int IsDelete = 0;   //是否删除已作废
            string InvoiceBill = "";   //发票号
            string InvoiceUnit = "";   //发票抬头
            string RemitterUnit = "";   //汇款单位
            string BankName = "";   //银行名称
            string BankAccount = "";   //银行账号
            string ChequeBill = "";   //支票号码
            long BillTypeID = 0; //票据类型 初始化

            try
            {

                // The filter asks for CustID -1 and RoomID -1 in the community. The returned table
                // is used for its columns: the one row added below becomes the only input,
                // whatever the filter matched.
                string SQLEx = "  and CommID = " + iCommID.ToString() + "  ";
                SQLEx += " and CustID = -1 and RoomID = -1 ";
                DataTable DataTable1 = HSPR_PreCostsDetail_FilterPay(SQLEx);


                if (DataTable1 != null)
                {
                    DataRow xrow = DataTable1.NewRow();
                    xrow["RecdID"] = 0;
                    xrow["PrecID"] = 0;
                    xrow["CommID"] = iCommID;
                    // strCostIDs goes through StrToLong as a single cost id, while the full text
                    // is also kept in CostIDs; a list like "55,56" would not convert to one id.
                    xrow["CostID"] = AppGlobal.StrToLong(strCostIDs);
                    xrow["CustID"] = iCustID;
                    xrow["RoomID"] = iRoomID;
                    // A zero or negative amount is stored as 0, and the loop below then builds no
                    // statement, so the call ends with Flag false and returns 0.
                    if (iPrecAmount <= 0)
                    {
                        xrow["PrecAmount"] = 0;
                    }
                    else
                    {
                        xrow["PrecAmount"] = iPrecAmount;
                    }
                    string CostMemo = "";
                    if (CostMemo == "请点击费用备注生成费用期间")
                    {
                        CostMemo = "";
                    }
                    xrow["PrecMemo"] = CostMemo;
                    xrow["BillsSign"] = BillsSign;
                    xrow["PrecDate"] = System.DateTime.Now.ToString();
                    xrow["UserCode"] = strUserCode;

                    xrow["CostIDs"] = strCostIDs;
                    xrow["RoomSign"] = "";
                    xrow["CostNames"] = "";
                    xrow["UserName"] = "";
                    xrow["ChargeMode"] = strChargeMode;
                    xrow["AccountWay"] = TypeRule.TWAccountWay.PreCosts;
                    xrow["HandID"] = 0;
                    xrow["HandIDs"] = "";
                    xrow["ParkNames"] = "";
                    xrow["IsDelete"] = 0;

                    DataTable1.Rows.Add(xrow);
                    // AcceptChanges marks the added row as unchanged; the table is only read from
                    // here on, so its row state does not affect the loop.
                    DataTable1.AcceptChanges();


                }

                HitResult = "";
                // Flag starts false for the batch stage, so the result is 1 only when a receipt id
                // is set further down.
                Flag = false;
                decimal Amounts = 0;
                int iRowCounts = 0;
                string ProcedureName = "Proc_HSPR_PreCosts_InsertAuto";
                string ProcedureStr = "";
                // The statements are spread over ten slots of up to maxZ (10) statements each,
                // which match the ten SQLEx parameters of the receipt procedure; together the
                // slots hold at most 100 statements.
                string[] RunSql = new string[10];
                int C = 0;//总存储长度循环
                int Ki1 = 0;
                int maxZ = 10;//每次存储的行数
                int k = 0;
                decimal dds = 1;


                if (DataTable1 != null)
                {
                    if ((DataTable1.Rows.Count > 0))
                    {

                        dds = Convert.ToDecimal(DataTable1.Rows.Count + 1);

                        foreach (DataRow dr in DataTable1.Rows)
                        {

                            k++;

                            btnTV_Progress = Convert.ToInt32(k / dds * 100);



                            int iCommID1 = AppGlobal.StrToInt(dr["CommID"].ToString());
                            Int64 iCustID1 = AppGlobal.StrToLong(dr["CustID"].ToString());
                            Int64 iRoomID1 = AppGlobal.StrToLong(dr["RoomID"].ToString());
                            Int64 iCostID = AppGlobal.StrToLong(dr["CostID"].ToString());
                            decimal iPrecAmount1 = AppGlobal.StrToDec(dr["PrecAmount"].ToString());
                            string sPrecMemo = dr["PrecMemo"].ToString();
                            Int64 iHandID = AppGlobal.StrToLong(dr["HandID"].ToString());
                            string sCostIDs1 = dr["CostIDs"].ToString();
                            string sHandIDs = dr["HandIDs"].ToString();



                            // Amounts sums every row's amount, and iRowCounts counts only the
                            // positive rows that produce a statement.
                            Amounts = Amounts + iPrecAmount1;
                            if (iPrecAmount1 > 0)
                            {
                                iRowCounts = iRowCounts + 1;
                            }

                            if (iPrecAmount1 > 0)
                            {
                                // Each positive row becomes one exec line. For example, CommID
                                // 101, CustID 7, RoomID 9, CostID 55 and 123.45 give " exec
                                // Proc_HSPR_PreCosts_InsertAuto
                                // 101,7,9,55,123.45,$ReceID$,N'',0,N'55',N''". The receipt id does
                                // not exist yet, so the text carries the literal $ReceID$ token in
                                // its place.
                                ProcedureStr = " exec " + ProcedureName + " " + iCommID1.ToString() + "," + iCustID1.ToString() + "," + iRoomID1.ToString() + "," + iCostID.ToString() + "," + iPrecAmount1.ToString() + ",$ReceID$,N'" + AppGlobal.ChkStr(sPrecMemo) + "'," + iHandID.ToString() + ",N'" + AppGlobal.ChkStr(sCostIDs1) + "',N'" + AppGlobal.ChkStr(sHandIDs) + "'\r\n";

                                // C counts the statements and Ki1 is the current slot: statements
                                // 0 to 9 go to RunSql[0]; when C reaches 10, Ki1 moves to 1 and
                                // statement 10 goes to RunSql[1], and so on.
                                if ((C < (maxZ * (Ki1 + 1))) && (C >= (maxZ * Ki1)))
                                {
                                    RunSql[Ki1] = RunSql[Ki1] + ProcedureStr;
                                }
                                C = C + 1;


                                if (C >= (maxZ * (Ki1 + 1)))
                                {
                                    Ki1++;
                                }

                            }
                        }

                        // The receipt is inserted only when at least one statement was built; with
                        // no positive row, Flag stays false.
                        if (iRowCounts > 0)
                        {
                            string BillsSignOld = "";
                            // The bill sign is looked up with an empty user code and the fixed
                            // use-range text; if nothing comes back, BillsSign stays empty and
                            // BillTypeID stays 0, and the receipt is still inserted without a
                            // bill.
                            DataTable DataTableUse1 = HSPR_BillUse_GetBillsSignUseRangePay(iCommID, BillsSignOld, "手机端");
                            if (DataTableUse1.Rows.Count > 0)
                            {
                                DataRow dr = DataTableUse1.Rows[0];
                                BillTypeID = AppGlobal.StrToLong(dr["BillTypeID"].ToString());
                                BillsSign = dr["BillsSign"].ToString();
                            }





                            DataTableUse1.Dispose();


                            // The receipt insert receives the total and all ten statement slots,
                            // with empty invoice and bank fields; its output is the new receipt
                            // id, and 0 means no receipt was created.
                            iReceID = HSPR_PreCostsReceipts_InsertAuto(iCommID, iCustID, iRoomID, BillsSign, PrintTimes, BillsDate, strUserCode
                                    , strChargeMode, AccountWay, ""
                                    , Amounts, IsDelete, InvoiceBill, InvoiceUnit, RemitterUnit, BankName, BankAccount
                                    , ChequeBill, BillTypeID, RunSql[0], RunSql[1], RunSql[2], RunSql[3], RunSql[4], RunSql[5], RunSql[6], RunSql[7], RunSql[8], RunSql[9]);


                            // Bill bookkeeping needs a bill sign. Use is recorded against the
                            // receipt only when a receipt id exists, and the bill is marked used
                            // only when a bill type was also found.
                            if (BillsSign != "")
                            {


                                if (iReceID != 0)  //_________应收资料已生成
                                {
                                    int SourceType = 2;//1收据;2预存单
                                    HSPR_BillUseInstead_InsUpdatePay(iCommID, BillTypeID, BillsSign, strUserCode, iReceID, SourceType, TypeRule.TWBillUseCase.PreCosts);
                                }

                                if (BillTypeID != 0 && BillsSign != "")
                                {
                                    HSPR_BillUse_UpdateDataPay(iCommID, BillTypeID, BillsSign);
                                }
                            }


                            // Success is decided by the receipt id alone, so a failed bill update
                            // above still returns 1 as long as the receipt exists.
                            if (iReceID != 0)
                            {
                                Flag = true;
                            }
                            else
                            {
                                HitResult = "预存费用失败！";
                                Flag = false;
                            }
                        }
                    }
                    else
                    {
                        HitResult = "请添加需要预交的费用！";
                        Flag = false;
                    }



                }

            }
            catch (Exception ex)
            {
                // Any exception from the database calls lands here: ErrMsg gets its message and
                // the result is 0, and HitResult keeps whatever was set before the failure.
                ErrMsg = ex.Message;
                Flag = false;
            }
            finally
            {

            }

            if (Flag)
            {
                Result = 1;
            }
            else
            {
                Result = 0;
            }
            return Result;
        }


        /// <summary>
        /// //用户(费用)预存 后台
        /// </summary>
        /// <param name="SQLEx"></param>
        /// <returns></returns>
        public DataTable HSPR_PreCostsDetail_FilterPay(string SQLEx)
        {
            // The filter text is passed as one VarChar parameter to the filter procedure, and the
            // first table of the result is returned.
            SqlParameter[] parameters = {
					new SqlParameter("@SQLEx", SqlDbType.VarChar)			};
            parameters[0].Value = SQLEx;

            DbHelperSQLP MyHelper = new DbHelperSQLP(this.Bp.LoginSQLConnStr);
            DataSet ds = MyHelper.RunProcedure("Proc_HSPR_PreCostsDetail_Filter", parameters, "Ds");

            return ds.Tables[0];
        }
        /// <summary>
        /// 新增用户(费用)预交
        /// </summary>
        /// <param name="CommID"></param>
        /// <param name="CustID"></param>
        /// <param name="RoomID"></param>
        /// <param name="BillsSign"></param>
        /// <param name="PrintTimes"></param>
        /// <param name="BillsDate"></param>
        /// <param name="UserCode"></param>
        /// <param name="ChargeMode"></param>
        /// <param name="AccountWay"></param>
        /// <param name="ReceMemo"></param>
        /// <param name="PrecAmount"></param>
        /// <param name="IsDelete"></param>
        /// <param name="InvoiceBill"></param>
        /// <param name="InvoiceUnit"></param>
        /// <param name="RemitterUnit"></param>
        /// <param name="BankName"></param>
        /// <param name="BankAccount"></param>
        /// <param name="ChequeBill"></param>
        /// <param name="BillTypeID"></param>
        /// <param name="SQLEx1"></param>
        /// <param name="SQLEx2"></param>
        /// <param name="SQLEx3"></param>
        /// <param name="SQLEx4"></param>
        /// <param name="SQLEx5"></param>
        /// <param name="SQLEx6"></param>
        /// <param name="SQLEx7"></param>
        /// <param name="SQLEx8"></param>
        /// <param name="SQLEx9"></param>
        /// <param name="SQLEx10"></param>
        /// <returns></returns>
        public long HSPR_PreCostsReceipts_InsertAuto(int CommID, Int64 CustID, Int64 RoomID, string BillsSign, int PrintTimes, string BillsDate, string UserCode
            , string ChargeMode, int AccountWay, string ReceMemo
            , decimal PrecAmount, int IsDelete, string InvoiceBill, string InvoiceUnit, string RemitterUnit, string BankName, string BankAccount
            , string ChequeBill, Int64 BillTypeID, string SQLEx1, string SQLEx2, string SQLEx3, string SQLEx4, string SQLEx5, string SQLEx6, string SQLEx7, string SQLEx8, string SQLEx9, string SQLEx10)
        {
            Int64 V_Return = 0;
            // Thirty parameters map one to one, in position, onto the procedure's arguments. Most
            // are typed VarChar even when they carry numbers, so their values go through as text,
            // and the last one, @ReceID, is the BigInt output.
            SqlParameter[] parameters = {
					new SqlParameter("@CommID", SqlDbType.Int),
					new SqlParameter("@CustID", SqlDbType.VarChar),
					new SqlParameter("@RoomID", SqlDbType.VarChar),
					new SqlParameter("@BillsSign", SqlDbType.VarChar),
					new SqlParameter("@PrintTimes", SqlDbType.VarChar),
					new SqlParameter("@BillsDate", SqlDbType.VarChar),
					new SqlParameter("@UserCode", SqlDbType.VarChar),
					new SqlParameter("@ChargeMode", SqlDbType.VarChar),
					new SqlParameter("@AccountWay", SqlDbType.VarChar),
					new SqlParameter("@ReceMemo", SqlDbType.VarChar),
					new SqlParameter("@PrecAmount", SqlDbType.VarChar),
					new SqlParameter("@IsDelete", SqlDbType.VarChar),
					new SqlParameter("@InvoiceBill", SqlDbType.VarChar),
					new SqlParameter("@InvoiceUnit", SqlDbType.VarChar),
					new SqlParameter("@RemitterUnit", SqlDbType.VarChar),
					new SqlParameter("@BankName", SqlDbType.VarChar),
					new SqlParameter("@BankAccount", SqlDbType.VarChar),
					new SqlParameter("@ChequeBill", SqlDbType.VarChar),
					new SqlParameter("@BillTypeID", SqlDbType.VarChar),
					new SqlParameter("@SQLEx1", SqlDbType.VarChar),
					new SqlParameter("@SQLEx2", SqlDbType.VarChar),
					new SqlParameter("@SQLEx3", SqlDbType.VarChar),
					new SqlParameter("@SQLEx4", SqlDbType.VarChar),
					new SqlParameter("@SQLEx5", SqlDbType.VarChar),
					new SqlParameter("@SQLEx6", SqlDbType.VarChar),
					new SqlParameter("@SQLEx7", SqlDbType.VarChar),
					new SqlParameter("@SQLEx8", SqlDbType.VarChar),
					new SqlParameter("@SQLEx9", SqlDbType.VarChar),
					new SqlParameter("@SQLEx10", SqlDbType.VarChar),
					new SqlParameter("@ReceID", SqlDbType.BigInt)};
            parameters[0].Value = CommID;
            parameters[1].Value = CustID;
            parameters[2].Value = RoomID;
            parameters[3].Value = BillsSign;
            parameters[4].Value = PrintTimes;
            parameters[5].Value = BillsDate;
            parameters[6].Value = UserCode;
            parameters[7].Value = ChargeMode;
            parameters[8].Value = AccountWay;
            parameters[9].Value = ReceMemo;
            parameters[10].Value = PrecAmount;
            parameters[11].Value = IsDelete;
            parameters[12].Value = InvoiceBill;
            parameters[13].Value = InvoiceUnit;
            parameters[14].Value = RemitterUnit;
            parameters[15].Value = BankName;
            parameters[16].Value = BankAccount;
            parameters[17].Value = ChequeBill;
            parameters[18].Value = BillTypeID;
            parameters[19].Value = SQLEx1;
            parameters[20].Value = SQLEx2;
            parameters[21].Value = SQLEx3;
            parameters[22].Value = SQLEx4;
            parameters[23].Value = SQLEx5;
            parameters[24].Value = SQLEx6;
            parameters[25].Value = SQLEx7;
            parameters[26].Value = SQLEx8;
            parameters[27].Value = SQLEx9;
            parameters[28].Value = SQLEx10;

            // Only @ReceID is marked Output, so the procedure must set it for a receipt id to come
            // back.
            parameters[29].Direction = ParameterDirection.Output;
            DbHelperSQLP MyHelper = new DbHelperSQLP(this.Bp.LoginSQLConnStr);
            DataSet ds = MyHelper.RunProcedure("Proc_HSPR_PreCostsReceipts_InsertAuto", parameters, "Ds");
            // The output is read after RunProcedure has run. If the procedure leaves it NULL,
            // Convert.ToInt64 throws on DBNull; in ReceivePrecFeesPay that lands in the catch as a
            // failure.
            V_Return = Convert.ToInt64(parameters[29].Value);
            return V_Return;
        }
        /// <summary>
        /// 新增用户发票号票据使用情况
        /// </summary>
        /// <param name="CommID"></param>
        /// <param name="BillTypeID"></param>
        /// <param name="BillsSign"></param>
        /// <param name="UserCode"></param>
        /// <param name="SourceID"></param>
        /// <param name="SourceType"></param>
        /// <param name="BillUseCase"></param>
        public void HSPR_BillUseInstead_InsUpdatePay(int CommID, Int64 BillTypeID, string BillsSign, string UserCode, Int64 SourceID, int SourceType, int BillUseCase)
        {
            // Records that a bill sign was used for a source record; ReceivePrecFeesPay passes the
            // receipt id as SourceID, 2 as SourceType and the PreCosts use case.
            SqlParameter[] parameters = {
					new SqlParameter("@CommID", SqlDbType.Int),
					new SqlParameter("@BillTypeID", SqlDbType.VarChar),
					new SqlParameter("@BillsSign", SqlDbType.VarChar),
					new SqlParameter("@UserCode", SqlDbType.VarChar),
					new SqlParameter("@SourceID", SqlDbType.VarChar),
					new SqlParameter("@SourceType", SqlDbType.VarChar),
					new SqlParameter("@BillUseCase", SqlDbType.VarChar)};
            parameters[0].Value = CommID;
            parameters[1].Value = BillTypeID;
            parameters[2].Value = BillsSign;
            parameters[3].Value = UserCode;
            parameters[4].Value = SourceID;
            parameters[5].Value = SourceType;
            parameters[6].Value = BillUseCase;

            DbHelperSQLP MyHelper = new DbHelperSQLP(this.Bp.LoginSQLConnStr);
            DataSet ds = MyHelper.RunProcedure("Proc_HSPR_BillUseInstead_InsUpdate", parameters, "Ds");

        }
        /// <summary>
        /// 更新票据系统使用标志
        /// </summary>
        /// <param name="CommID"></param>
        /// <param name="BillTypeID"></param>
        /// <param name="BillsSign"></param>
        public void HSPR_BillUse_UpdateDataPay(int CommID, Int64 BillTypeID, string BillsSign)
        {
            // Updates the bill use data for a community, bill type and sign; ReceivePrecFeesPay
            // calls it only after a bill type and sign were found.
            SqlParameter[] parameters = {
					new SqlParameter("@CommID", SqlDbType.Int),
					new SqlParameter("@BillTypeID", SqlDbType.VarChar),
					new SqlParameter("@BillsSign", SqlDbType.VarChar)};
            parameters[0].Value = CommID;
            parameters[1].Value = BillTypeID;
            parameters[2].Value = BillsSign;

            DbHelperSQLP MyHelper = new DbHelperSQLP(this.Bp.LoginSQLConnStr);
            DataSet ds = MyHelper.RunProcedure("Proc_HSPR_BillUse_UpdateData", parameters, "Ds");

        }
        /// <summary>
        /// 查询,获取 票据使用区域票据号
        /// </summary>
        /// <param name="CommID"></param>
        /// <param name="UserCode"></param>
        /// <param name="UseRange"></param>
        /// <returns></returns>
        public DataTable HSPR_BillUse_GetBillsSignUseRangePay(int CommID, string UserCode, string UseRange)
        {
            // Returns the first table from the bill-use-range procedure; ReceivePrecFeesPay reads
            // only the first row's BillTypeID and BillsSign and treats an empty table as no bill.
            SqlParameter[] parameters = {
					new SqlParameter("@CommID", SqlDbType.Int),
					new SqlParameter("@UserCode", SqlDbType.VarChar),
					new SqlParameter("@UseRange", SqlDbType.VarChar)};
            parameters[0].Value = CommID;
            parameters[1].Value = UserCode;
            parameters[2].Value = UseRange;

            DbHelperSQLP MyHelper = new DbHelperSQLP(this.Bp.LoginSQLConnStr);
            DataSet ds = MyHelper.RunProcedure("Proc_HSPR_BillUse_GetBillsSignUseRange", parameters, "Ds");

            return ds.Tables[0];
        }
    }
}
