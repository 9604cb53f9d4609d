/*
 * Drives the electronic-invoice workflow for the logged-in community: it lists billable fees,
 * creates invoice records through stored procedures, posts issue and red-flush requests to an HTTP
 * platform, and keeps customer billing titles and room links. Operate is the single entry point;
 * it routes the first row of the incoming table by operation name to one private handler, and most
 * handlers return a JSON string or the text "true". Login context (community, corporation, user
 * code, connection strings) comes from Bp. ApplyBill and EinvoiceFlush follow one sequence: read
 * the community's AppKey, write a pending state, call the platform, then record the outcome in a
 * state column and a history table. SqlText, SqlId and SqlIdList shape request values before they
 * are spliced into SQL text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using Common;
using Newtonsoft.Json;
using Dapper;
using System.Configuration;
using Newtonsoft.Json.Linq;
using System.IO;
using ELBELIA.DBUtility;

namespace Libraries
{
    /// <summary>
    /// No per-request data is held in fields; the static lock objects are the only members shared
    /// between requests in one process, and everything else lives in the database.
    /// </summary>
    public class EInvoiceManage : PubInfo
    {
        //批量开票使用的锁
        private static readonly object _BillLock = new object();
        private static readonly object _BatchLock = new object();
        private static readonly object _FlushLock = new object();

        /// <summary>
        /// Only Data.Rows[0] is read, so an empty table throws before dispatch. An OpType that
        /// matches no case falls to the default, and the caller receives an empty string rather
        /// than an error.
        /// </summary>
        public override String Operate(String OpType, DataTable Data)
        {
            String Result = "";
            DataRow row = Data.Rows[0];
            switch (OpType)
            {
                case "FeesList":
                    Result = FeesList(row);
                    break;
                case "ApplyBill":
                    Result = ApplyBill(row);
                    break;
                case "CanBillingAmount":
                    Result = CanBillingAmount(row);
                    break;
                case "GetBillsInfo":
                    Result = GetBillsInfo(row);
                    break;
                case "UpdateBillsInfo":
                    Result = UpdateBillsInfo(row);
                    break;
                case "GetCanBillFees":
                    Result = GetCanBillFees(row);
                    break;
                case "EinvoiceList":
                    Result = EinvoiceList(row);
                    break;
                case "EinvoiceFlush":
                    Result = EinvoiceFlush(row);
                    break;
                case "GetCustBillRoom":
                    Result = GetCustBillRoom(row);
                    break;
                case "AddCustBillRoom":
                    Result = AddCustBillRoom(row);
                    break;
                case "DelCustBillRoom":
                    Result = DelCustBillRoom(row);
                    break;
                case "CleanEinvoice":
                    Result = CleanEinvoice(row);
                    break;
                case "BatchEinvoice":
                    Result = BatchEinvoice(row);
                    break;
                case "RevokeBatch":
                    Result = RevokeBatch(row);
                    break;
                case "GetReceFees":
                    Result = GetReceFees(row);
                    break;
                case "CheckNoSetTaxCost":
                    Result = CheckNoSetTaxCost(row);
                    break;
                case "LeftNumQuery":
                    Result = LeftNumQuery(row);
                    break;
                default:
                    break;
            }
            return Result;
        }
        #region 余量查询
        /// <summary>
        /// Looks up the community's billing configuration. If one exists, it posts the taxpayer
        /// number to the EInvoice_Query endpoint and returns the platform reply wrapped as Message.
        /// AppKey is read only to decide whether configuration exists; it is not sent.
        /// </summary>
        private string LeftNumQuery(DataRow row)
        {
            // When several undeleted configuration rows exist for the community, only the first is
            // used.
            DataTable dttaxpayx = new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).Query("select AppKey,TaxpayerNumber from PMS_Base..Tb_HSPR_BillsInfo where IsDelete = 0 and CommID=" + Bp.LoginCommID).Tables[0];
            string AppKey = null;
            string taxpayx = "";
            if (dttaxpayx.Rows.Count > 0)
            {
                // A SQL NULL arrives as DBNull, not null, so this test turns a NULL AppKey into an
                // empty string. AppKey stays null only when no row was returned, and that is the
                // case the check below catches.
                AppKey = dttaxpayx.Rows[0]["AppKey"] == null ? null : dttaxpayx.Rows[0]["AppKey"].ToString();
                taxpayx = dttaxpayx.Rows[0]["TaxpayerNumber"] == null ? null : dttaxpayx.Rows[0]["TaxpayerNumber"].ToString();
            }
            if (AppKey == null)
            {
                var JsonResult = new { Result = "false", Message = "项目未配置开票信息" };
                return JsonConvert.SerializeObject(JsonResult);
            }
            // Serializes to {"taxpayx":["<number>"]}. The anonymous property name becomes the JSON
            // key the endpoint receives, so renaming it changes the wire format.
            var EinvoiceNos = new { taxpayx = new string[] { taxpayx } };
            string EinvoiceNoJson = JsonConvert.SerializeObject(EinvoiceNos);
            String Result = HttpUtil.HttpPost(GetConfig("EInvoice_Query"), EinvoiceNoJson);
            // An empty reply from HttpUtil.HttpPost is the only failure signal. Any non-empty
            // body, including an error document from the platform, is reported as Result "true".
            if (Result != "")
            {
                var JsonResult = new { Result = "true", Message = Result };
                return JsonConvert.SerializeObject(JsonResult);
            }
            else {
                var JsonResult = new { Result = "false", Message = "查询失败" };
                return JsonConvert.SerializeObject(JsonResult);
            }
        }

        #endregion

        #region 检测是否设置增值
        /// <summary>
        /// Passes the raw comma-separated CostIDs string to Proc_CheckNoSetTaxCost as a parameter
        /// and joins the names it returns with "、" ahead of the fixed refusal text. For example,
        /// returned names A and B give "A、B," followed by that text. An empty result yields the
        /// plain text "true", not JSON.
        /// </summary>
        private string CheckNoSetTaxCost(DataRow Row)
        {
            string CostIDs = Row["CostIDs"].ToString();
            using (IDbConnection Conn = new System.Data.SqlClient.SqlConnection(Bp.ContionString_Burst_Charge_Main))
            {
                var CommList = Conn.Query<string>("exec Proc_CheckNoSetTaxCost @CommID=@CommID,@CostIDs=@CostIDs", new { CommID = Bp.LoginCommID, CostIDs = CostIDs }).ToList();
                if (CommList.Count > 0)
                {
                    return string.Join("、", CommList) + ",未设置增值税税率设置或者未审核，请联系区域财务";
                }
                return "true";
            }
        }
        #endregion

        #region 获取发票缴纳的费用明细
        /// <summary>
        /// Lists every invoiceable item of one receipt as RFID, RoomID and an FType code, in the
        /// FType numbering used by the other handlers.
        /// </summary>
        private string GetReceFees(DataRow Row)
        {
            string ReceiveID = Row["ReceID"].ToString();
            // Three sources are unioned: charged fee-detail rows (type 1, keyed by detail RecdID),
            // fees whose detail on this receipt carries a late fee (type 4, keyed by FeesID), and
            // precost details with SourceType 1 (type 2, keyed by FeesID). A detail row with both
            // a charge and a late fee therefore appears twice, once under each type.
            string Sql = "select RecdID as RFID,RoomID,1 as FType from Tb_HSPR_FeesDetail where ISNULL(IsDelete,0)=0 and ChargeAmount>0 and ReceID=@ReceID"
                        + " union all select f.FeesID as RFID,f.RoomID,4 as FType from Tb_HSPR_FeesDetail as fd inner join Tb_HSPR_Fees as f on fd.FeesID = f.FeesID where ISNULL(fd.IsDelete,0)=0 and fd.LateFeeAmount> 0 and ReceID = @ReceID"
                        + " union all select f.FeesID as RFID,f.RoomID,2 as FType from Tb_HSPR_PreCostsDetail as pd inner join Tb_HSPR_Fees as f  on pd.FeesID = f.FeesID where ISNULL(pd.IsDelete,0)=0 and SourceType = 1 and pd.ReceID = @ReceID";
            DataTable dt = QuerySet(Sql, new System.Data.SqlClient.SqlParameter("@ReceID", ReceiveID)).Tables[0];
            return JSONHelper.FromDataTable(dt);
        }
        #endregion

        #region 批量开票
        /// <summary>
        /// Creates invoice records in bulk without contacting the platform. Each FeesMsgs entry
        /// becomes its own Proc_GenerateBillInfo call, with a fresh InvoiceID and PosNo and IsBatch
        /// set to 1. Entries for the same customer are not merged, so N entries produce N calls.
        /// </summary>
        private string BatchEinvoice(DataRow Row)
        {
            // FeesMsgs holds comma-separated "RFID|FType|CustID|RoomID" entries; for example,
            // "101|1|7|33,205|4|7|33" gives two entries. An entry with fewer than four parts
            // throws IndexOutOfRangeException, and a non-numeric FType throws FormatException,
            // both before any database call.
            String[] FeesMsgs = Row["FeesMsgs"].ToString().Split(',');
            List<BatchInfo> FeesGroupList = new List<BatchInfo>();
            for (int i = 0; i < FeesMsgs.Length; i++)
            {
                BatchInfo r = new BatchInfo();
                r.RFID = FeesMsgs[i].Split('|')[0];
                r.FType = Convert.ToInt32(FeesMsgs[i].Split('|')[1]);
                r.CustID = FeesMsgs[i].Split('|')[2];
                r.RoomID = FeesMsgs[i].Split('|')[3];
                FeesGroupList.Add(r);
            }
            // Nothing is grouped here despite the name. The projection copies each RFID into the
            // one slot that matches its FType (1 receive, 2 pre-receive, 3 prec, 4 late, 5 offset)
            // and leaves the other four empty. An FType outside 1–5 yields five empty lists. The
            // query is deferred and runs during the foreach.
            var GroupResult = from p in FeesGroupList
                              select
                              new
                              {
                                  CustID = p.CustID,
                                  ReceiveIDs = p.FType == 1 ? p.RFID : "",
                                  PreReceiveIDs = p.FType == 2 ? p.RFID : "",
                                  PrecIDs = p.FType == 3 ? p.RFID : "",
                                  LateIDs = p.FType == 4 ? p.RFID : "",
                                  OffsetIDs = p.FType == 5 ? p.RFID : ""
                              };
            // All calls share one opened connection. If a procedure call throws, the remaining
            // entries are skipped and the calls already executed stay in effect.
            IDbConnection Conn = new System.Data.SqlClient.SqlConnection(Bp.ContionString_Burst_Charge_Main);
            Conn.Open();
            foreach (var item in GroupResult)
            {
                DynamicParameters para = new DynamicParameters();
                para.Add("@NCommID", Bp.LoginCommID);
                para.Add("@CustID", item.CustID);
                para.Add("@ReceiveIDs", item.ReceiveIDs);
                para.Add("@PreReceiveIDs", item.PreReceiveIDs);
                para.Add("@PrecIDs", item.PrecIDs);
                para.Add("@LateIDs", item.LateIDs);
                para.Add("@OffsetIDs", item.OffsetIDs);
                para.Add("@InvoiceID", Guid.NewGuid().ToString());
                // PosNo is the corporation id, an underscore, a 17-digit millisecond timestamp and
                // the first three hex characters of a new GUID. The GUID suffix makes numbers
                // created within the same millisecond differ in most cases.
                para.Add("@PosNo", Bp.LoginCorpID + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Guid.NewGuid().ToString().Substring(0, 3));
                para.Add("@UserCode", Bp.LoginUserCode);
                para.Add("@Remark", "");
                // IsBatch is passed only on this path; ApplyBill calls the same procedure without
                // it, and FeesList can filter on the flag.
                para.Add("@IsBatch", 1);
                Conn.Execute("Proc_GenerateBillInfo", para, null, 0, System.Data.CommandType.StoredProcedure);
            }
            Conn.Close();
            Conn.Dispose();
            var JsonResult = new { Result = "true", Message = "新增批量开票成功" };
            string result = JsonConvert.SerializeObject(JsonResult);
            return result;
        }
        #endregion

        #region 批量开票撤销
        /// <summary>
        /// For each comma-separated invoice id, runs Proc_RevokeBillingAmount first and then
        /// soft-deletes the invoice row by setting IsDelete to 1. No state check is made before
        /// either step. An empty EIDs value still produces one pass with an empty id.
        /// </summary>
        private string RevokeBatch(DataRow Row)
        {
            String[] EInvoiceIDs = Row["EIDs"].ToString().Split(',');
            IDbConnection Conn = new System.Data.SqlClient.SqlConnection(Bp.ContionString_Burst_Charge_Main);
            Conn.Open();
            foreach (string EInvoiceID in EInvoiceIDs)
            {
                DynamicParameters para = new DynamicParameters();
                para.Add("@InvoiceID", EInvoiceID);
                Conn.Execute("Proc_RevokeBillingAmount", para, null, 0, System.Data.CommandType.StoredProcedure);
                Conn.Execute("update Tb_HSPR_EInvoice set IsDelete = 1 where InvoiceID =@EID", new { EID = EInvoiceID });

            }
            Conn.Close();
            Conn.Dispose();
            var JsonResult = new { Result = "true", Message = "撤销批量开票成功" };
            string result = JsonConvert.SerializeObject(JsonResult);
            return result;
        }
        #endregion

        #region 电子发票开票异常数据清除
        /// <summary>
        /// Soft-deletes invoices for the given fee ids that failed before any flush. A row
        /// qualifies only when FlushState is null or 0, State is 0 or 3, and ErrMsg is not null.
        /// That matches what ApplyBill leaves when the platform rejects an invoice or returns
        /// nothing (State 3 with ErrMsg set).
        /// </summary>
        private string CleanEinvoice(DataRow Row)
        {
            // Each list goes through SqlIdList, so a non-numeric value throws FormatException
            // before any update runs. An empty list becomes "0", the marker that skips its update,
            // which means an input of exactly "0" is skipped as well.
            string ReceiveIDs = Row["ReceiveIDs"].ToString() == "" ? "0" : SqlIdList(Row["ReceiveIDs"].ToString());
            string PreReceiveIDs = Row["PreReceiveIDs"].ToString() == "" ? "0" : SqlIdList(Row["PreReceiveIDs"].ToString());
            string PrecIDs = Row["PrecIDs"].ToString() == "" ? "0" : SqlIdList(Row["PrecIDs"].ToString());
            string LateFeesIDs = Row["LateFeesIDs"].ToString() == "" ? "0" : SqlIdList(Row["LateFeesIDs"].ToString());
            string OffsetIDs = Row["OffsetIDs"].ToString() == "" ? "0" : SqlIdList(Row["OffsetIDs"].ToString());
            // Connects through Bp.LoginSQLConnStr, while the other handlers use
            // Bp.ContionString_Burst_Charge_Main or the read string.
            using (IDbConnection Conn = new System.Data.SqlClient.SqlConnection(Bp.LoginSQLConnStr))
            {
                // The five updates differ only in the FType they match, so a fee id clears
                // invoices only for the fee type it was listed under.
                if (ReceiveIDs != "0")
                {
                    Conn.Execute("update Tb_HSPR_EInvoice set IsDelete = 1 where InvoiceID in (select InvoiceID from Tb_HSPR_EInvoiceDetail where RFeesID in (" + ReceiveIDs + ") and FType=1) and ISNULL(FlushState,0)=0 and State in (0,3) and ErrMsg is not null");
                }
                if (PreReceiveIDs != "0")
                {
                    Conn.Execute("update Tb_HSPR_EInvoice set IsDelete = 1 where InvoiceID in (select InvoiceID from Tb_HSPR_EInvoiceDetail where RFeesID in (" + PreReceiveIDs + ") and FType=2) and ISNULL(FlushState,0)=0 and State in (0,3) and ErrMsg is not null");
                }
                if (PrecIDs != "0")
                {
                    Conn.Execute("update Tb_HSPR_EInvoice set IsDelete = 1 where InvoiceID in (select InvoiceID from Tb_HSPR_EInvoiceDetail where RFeesID in (" + PrecIDs + ") and FType=3) and ISNULL(FlushState,0)=0 and State in (0,3) and ErrMsg is not null");
                }
                if (LateFeesIDs != "0")
                {
                    Conn.Execute("update Tb_HSPR_EInvoice set IsDelete = 1 where InvoiceID in (select InvoiceID from Tb_HSPR_EInvoiceDetail where RFeesID in (" + LateFeesIDs + ") and FType=4) and ISNULL(FlushState,0)=0 and State in (0,3) and ErrMsg is not null");
                }
                if (OffsetIDs != "0")
                {
                    Conn.Execute("update Tb_HSPR_EInvoice set IsDelete = 1 where InvoiceID in (select InvoiceID from Tb_HSPR_EInvoiceDetail where RFeesID in (" + OffsetIDs + ") and FType=5) and ISNULL(FlushState,0)=0 and State in (0,3) and ErrMsg is not null");
                }
            }
            return "true";
        }
        #endregion

        #region  删除房屋抬头
        /// <summary>
        /// Removes the customer–room title link. A pair that does not exist goes undetected, and
        /// the call still returns "true".
        /// </summary>
        private string DelCustBillRoom(DataRow Row)
        {
            using (IDbConnection Conn = new System.Data.SqlClient.SqlConnection(Bp.ContionString_Burst_Charge_Main))
            {
                Conn.Execute("delete from Tb_HSPR_ECustRoom where CustID=@CustID and RoomID=@RoomID", new { CustID = Row["CustID"].ToString(), RoomID = Row["RoomID"].ToString() });
            }
            return "true";
        }
        #endregion

        #region 添加房屋抬头
        /// <summary>
        /// Check-then-insert keeps this path from adding a second row for the same CustID/RoomID
        /// pair. An existing pair is left alone, and the call still returns "true".
        /// </summary>
        private string AddCustBillRoom(DataRow Row)
        {
            using (IDbConnection Conn = new System.Data.SqlClient.SqlConnection(Bp.ContionString_Burst_Charge_Main))
            {
                int Count = Conn.Query<int>("select count(1) from Tb_HSPR_ECustRoom where CustID=@CustID and RoomID=@RoomID", new { CustID = Row["CustID"].ToString(), RoomID = Row["RoomID"].ToString() }).FirstOrDefault();
                if (Count == 0)
                {
                    Conn.Execute("insert into Tb_HSPR_ECustRoom(CustID,RoomID) values(@CustID,@RoomID)", new { CustID = Row["CustID"].ToString(), RoomID = Row["RoomID"].ToString() });
                }
                return "true";
            }
        }
        #endregion

        #region 获取房屋抬头列表
        /// <summary>
        /// Pages view_HSPR_ECustRoom_Filter for the current community through BaseGetData.GetList,
        /// sorted on ID with flag 0, and formats the page for an EasyUI grid. CustID filters only
        /// when supplied and must parse through SqlId. The page and rows values must be numeric, or
        /// Convert.ToInt32 throws.
        /// </summary>
        private string GetCustBillRoom(DataRow Row)
        {
            int TotalCount;
            int TotalPages;
            string Where = " and CommID=" + Bp.LoginCommID;
            if (Row["CustID"].ToString() != "")
            {
                Where += " and CustID=" + SqlId(Row["CustID"].ToString());
            }
            DataSet Ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out TotalCount, out TotalPages,
                                  Where,
                                  Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()),
                                    "ID", 0, "view_HSPR_ECustRoom_Filter", "ID");
            return JSONHelper.ToEasyUiGrid(Ds);
        }
        #endregion
        #region 呼叫平台进行发票冲红
        ///<summary>
        ///呼叫平台进行发票冲红
        ///</summary>
        private string EinvoiceFlush(DataRow Row)
        {
            // Red-flushes an issued invoice. Each document recorded for it in
            // Tb_HSPR_EInvoiceEvery is sent to the platform as its own request carrying the
            // original invoice number and code. FlushState ends at 1 once any document succeeds
            // and at 3 when all fail, and every attempt adds a Tb_HSPR_EInvoiceFlushHis row.
            // DbConn is opened once and disposed on each early return as well as at the end.
            System.Data.IDbConnection DbConn = new System.Data.SqlClient.SqlConnection(Bp.ContionString_Burst_Charge_Main);
            DbConn.Open();

            // Refuses when FlushState is already 1 or 2; the message says the flush was already
            // started or completed. State 3 left by a failed attempt passes this check, so a
            // failed flush can be tried again.
            int a = DbConn.Query<int>("select Count(1) from Tb_HSPR_EInvoice where FlushState in (1,2) and InvoiceID=@InvoiceID", new { InvoiceID = Row["InvoiceID"].ToString() }).FirstOrDefault();
            if (a > 0)
            {
                var JsonResult = new { Result = "false", Message = "票据已发起或完成红冲" };
                DbConn.Dispose();
                return JsonConvert.SerializeObject(JsonResult);
            }
            // Each row is one issued document with its number, code and an Amount of NoTaxAmount
            // plus TaxAmount. No rows means there is nothing to reverse.
            DataTable dtSrc = GetEinvoiceEvery(Row["InvoiceID"].ToString());
            if (dtSrc.Rows.Count == 0)
            {
                var JsonResult = new { Result = "false", Message = "原票据不存在" };
                DbConn.Dispose();
                return JsonConvert.SerializeObject(JsonResult);
            }
            // Same configuration lookup as ApplyBill. Payee and Checker become the cashier and
            // checker names on each request.
            DataTable dttaxpayx = new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).Query("select AppKey,Payee,Checker from Tb_HSPR_BillsInfo where IsDelete = 0 and CommID=" + Bp.LoginCommID).Tables[0];
            string AppKey = null;
            string Payee = "";
            string Checker = "";
            if (dttaxpayx.Rows.Count > 0)
            {
                AppKey = dttaxpayx.Rows[0]["AppKey"] == null ? null : dttaxpayx.Rows[0]["AppKey"].ToString();
                Payee = dttaxpayx.Rows[0]["Payee"] == null ? null : dttaxpayx.Rows[0]["Payee"].ToString();
                Checker = dttaxpayx.Rows[0]["Checker"] == null ? null : dttaxpayx.Rows[0]["Checker"].ToString();
            }
            if (AppKey == null)
            {
                var JsonResult = new { Result = "false", Message = "项目未配置开票信息" };
                DbConn.Dispose();
                return JsonConvert.SerializeObject(JsonResult);
            }
            // The right join keeps a row for a customer who has no billing info; the i.* columns
            // are then DBNull. A customer id that is absent from Tb_HSPR_Customer makes Rows[0]
            // below throw.
            string EinvoiceSql = "select i.*,c.CustName,ISNULL(c.IsUnit,0) as CustType,c.MobilePhone from Tb_HSPR_CustomerBillInfo as i right join  PMS_Base.dbo.Tb_HSPR_Customer as c on i.CustID = c.CustID WHERE c.CustID = @CustID";
            DataTable dtEinvoice = QuerySet(EinvoiceSql, new System.Data.SqlClient.SqlParameter("@CustID", dtSrc.Rows[0]["CustID"].ToString())).Tables[0];
            string CustType = dtEinvoice.Rows[0]["CustType"].ToString();
            string BillName = dtEinvoice.Rows[0]["CustName"].ToString();
            string BillTaxpayerNumber = "";
            string BillBankName = "";
            string BillAddress = "";
            string BillBankAccount = "";
            // Buyer tax and bank details are read only when IsUnit is 1; ISNULL turns a missing
            // flag into 0.
            if (CustType == "1")
            {
                BillTaxpayerNumber = dtEinvoice.Rows[0]["BillTaxpayerNumber"].ToString();
                BillBankName = dtEinvoice.Rows[0]["BillBankName"].ToString();
                BillAddress = dtEinvoice.Rows[0]["BillAddress"].ToString();
                BillBankAccount = dtEinvoice.Rows[0]["BillBankAccount"].ToString();
            }
            string BillEmail = dtEinvoice.Rows[0]["BillEmail"].ToString();
            string BillPhone = dtEinvoice.Rows[0]["BillPhone"].ToString();
            string BillRemark = dtEinvoice.Rows[0]["BillRemark"].ToString();
            string MobilePhone = dtEinvoice.Rows[0]["MobilePhone"] == null ? "" : dtEinvoice.Rows[0]["MobilePhone"].ToString();
            int SuccessNum = 0;
            string ErrMsg = "";
            for (int ei = 0; ei < dtSrc.Rows.Count; ei++)
            {
                DataRow SrcRow = dtSrc.Rows[ei];
                List<E_OrderMain> OrderMainList = new List<E_OrderMain>();
                E_OrderMain OrderMain = new E_OrderMain();
                OrderMain.groupFlag = "BRATAREN";
                OrderMain.storeCode = Bp.LoginCommID;
                // Each document gets its own PosNo, built the same way as in BatchEinvoice, so the
                // documents of one invoice are sent under different numbers.
                OrderMain.posNo = Bp.LoginCorpID + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Guid.NewGuid().ToString().Substring(0, 3);
                OrderMain.posDate = DateTime.Now.ToString("yyyyMMdd");
                // The (decimal) unboxing needs Amount to arrive as a decimal. A DBNull Amount,
                // which SQL produces when either part of the sum is NULL, throws
                // InvalidCastException.
                OrderMain.amountWithTax = (decimal)SrcRow["Amount"];
                OrderMain.invoiceType = "ce";
                OrderMain.remark = BillRemark;
                OrderMain.cashierName = Payee;
                OrderMain.checkerName = Checker;
                OrderMain.invoicerName = Bp.LoginUserName;
                // These two fields identify the document being reversed; ApplyBill sends them
                // empty for a normal issue.
                OrderMain.originInvoiceNo = SrcRow["InvoiceNo"].ToString();
                OrderMain.originInvoiceCode = SrcRow["InvoiceCode"].ToString();
                OrderMain.purchaserInfoFill = "1";
                OrderMain.sellerInfoFill = "0";
                OrderMainList.Add(OrderMain);
                var postData = new { AppKey = AppKey, Data = OrderMainList };
                string JsonData = JsonConvert.SerializeObject(postData);
                // Every occurrence of AppKey in the logged JSON is replaced with asterisks. The
                // empty check matters because string.Replace throws ArgumentException when asked
                // to replace an empty string.
                WriteLog("电子发票红冲请求信息", string.IsNullOrEmpty(AppKey) ? JsonData : JsonData.Replace(AppKey, "******"));
                DateTime FlushTime = DateTime.Now;
                // Time and user are stamped before the HTTP call, so a request that hangs or
                // throws still leaves FlushTime and FlushUser set. FlushState is written as 1 if
                // an earlier document in this loop already succeeded, and as 0 otherwise.
                DbConn.Execute("update Tb_HSPR_EInvoice set FlushTime=@FlushTime,FlushUser=@FlushUser,FlushState=@FlushState where InvoiceID=@InvoiceID", new { FlushTime = FlushTime, FlushUser = Bp.LoginUserCode, FlushState = SuccessNum > 0 ? 1 : 0, InvoiceID = Row["InvoiceID"].ToString() });
                String Result = HttpUtil.HttpPost(GetConfig("EInvoice_Url"), JsonData);
                if (Result != "")
                {
                    // The reply must be a JSON object with header.code, header.msg and body, or
                    // the casts here throw and the remaining documents are not sent. Only code "0"
                    // counts as success.
                    JObject JObjData = (JObject)JsonConvert.DeserializeObject(Result);
                    string r_code = ((JValue)JObjData["header"]["code"]).ToString();
                    string r_msg = ((JValue)JObjData["header"]["msg"]).ToString();
                    string r_body = ((JValue)JObjData["body"]).ToString();
                    if (r_code == "0")
                    {
                        SuccessNum++;
                        DbConn.Execute("update Tb_HSPR_EInvoice set FlushState=1 where InvoiceID=@InvoiceID", new { InvoiceID = Row["InvoiceID"].ToString() });
                        DbConn.Execute("insert into Tb_HSPR_EInvoiceFlushHis( InvoiceID,FlushTime,FlushUser,IsSuccess,FlushResult) values(@InvoiceID,@FlushTime,@FlushUser,@IsSuccess,@FlushResult)", new { InvoiceID = Row["InvoiceID"].ToString(), FlushTime = FlushTime, FlushUser = Bp.LoginUserCode, IsSuccess = 1, FlushResult = r_body });
                        // Proc_RevokeBillingAmount runs only on the first successful document. An
                        // invoice with several documents is therefore revoked once, however many
                        // of its documents are flushed.
                        if (SuccessNum == 1)
                        {
                            DynamicParameters para = new DynamicParameters();
                            para.Add("@InvoiceID", Row["InvoiceID"].ToString());
                            DbConn.Execute("Proc_RevokeBillingAmount", para, null, 0, System.Data.CommandType.StoredProcedure);
                        }
                    }
                    else
                    {
                        // A later failure does not undo an earlier success. FlushState stays 1
                        // when SuccessNum is already positive and becomes 3 only when nothing has
                        // succeeded. The error body is stored either way.
                        DbConn.Execute("update Tb_HSPR_EInvoice set FlushState=@FlushState,FlushErrMsg=@ErrMsg where InvoiceID=@InvoiceID", new { FlushState = SuccessNum > 0 ? 1 : 3, ErrMsg = r_body, InvoiceID = Row["InvoiceID"].ToString() });
                        DbConn.Execute("insert into Tb_HSPR_EInvoiceFlushHis( InvoiceID,FlushTime,FlushUser,IsSuccess,FlushResult) values(@InvoiceID,@FlushTime,@FlushUser,@IsSuccess,@FlushResult)", new { InvoiceID = Row["InvoiceID"].ToString(), FlushTime = FlushTime, FlushUser = Bp.LoginUserCode, IsSuccess = 0, FlushResult = r_body });
                        ErrMsg += " " + r_body;
                    }
                }
                else
                {
                    // An empty reply is recorded like a rejection, using fixed text meaning the
                    // flush link request failed.
                    DbConn.Execute("update Tb_HSPR_EInvoice set FlushState=@FlushState,FlushErrMsg=@ErrMsg where InvoiceID=@InvoiceID", new { FlushState = SuccessNum > 0 ? 1 : 3, ErrMsg = "请求红冲链接失败", InvoiceID = Row["InvoiceID"].ToString() });
                    DbConn.Execute("insert into Tb_HSPR_EInvoiceFlushHis( InvoiceID,FlushTime,FlushUser,IsSuccess,FlushResult) values(@InvoiceID,@FlushTime,@FlushUser,@IsSuccess,@FlushResult)", new { InvoiceID = Row["InvoiceID"].ToString(), FlushTime = FlushTime, FlushUser = Bp.LoginUserCode, IsSuccess = 0, FlushResult = "请求红冲链接失败" });
                    ErrMsg += " 请求红冲链接失败";
                }
            }
            DbConn.Close();
            DbConn.Dispose();
            // A single success makes the whole call report success and drops the collected error
            // text. Only a run where every document failed returns the space-separated platform
            // messages.
            if (SuccessNum > 0)
            {
                var JsonResult = new { Result = "true", Message = "开票信息发送成功" };
                return JsonConvert.SerializeObject(JsonResult);
            }
            else
            {
                var JsonResult = new { Result = "false", Message = ErrMsg };
                return JsonConvert.SerializeObject(JsonResult);
            }
        }
        #endregion
        #region 电子发票查询
        ///<Summary>
        ///电子发票查询
        ///</Summary>
        private string EinvoiceList(DataRow Row)
        {
            // Pages View_HSPR_EInvoice_Filter for the current community, sorted on BillingTime
            // with flag 1 and keyed by InvoiceID. Each supplied filter adds one AND clause.
            int TotalCount;
            int TotalPages;
            string Where = "";


            Where += " and CommID=" + Bp.LoginCommID;
            // IsFlush "0" keeps invoices without a FlushCompleteTime and "1" keeps those with one.
            // Any other non-empty value adds no clause.
            if (Row["IsFlush"].ToString() != "")
            {
                if (Row["IsFlush"].ToString() == "0")
                {
                    Where += " and FlushCompleteTime is null";
                }
                else if (Row["IsFlush"].ToString() == "1")
                {
                    Where += " and FlushCompleteTime is not null";
                }
            }
            if (Row["BillStartDate"].ToString() != "")
            {
                Where += " and BillingTime>='" + SqlText(Row["BillStartDate"].ToString()) + "'";
            }
            if (Row["BillEndDate"].ToString() != "")
            {
                // End dates get " 23:59:59" appended so the whole last day is included: an end
                // date d becomes BillingTime <= 'd 23:59:59'. Text values go through SqlText so a
                // quote inside them stays within the literal.
                Where += " and BillingTime<='" + SqlText(Row["BillEndDate"].ToString()) + " 23:59:59'";
            }
            if (Row["BillUser"].ToString() != "")
            {
                // The user, number and code filters are substring matches using like '%...%'. A %
                // or _ typed by the user keeps its wildcard meaning, because SqlText only doubles
                // quotes.
                Where += " and BillUser like '%" + SqlText(Row["BillUser"].ToString()) + "%'";
            }
            if (Row["FlushUser"].ToString() != "")
            {
                Where += " and FlushUser like '%" + SqlText(Row["FlushUser"].ToString()) + "%'";
            }
            if (Row["InvoiceNo"].ToString() != "")
            {
                Where += " and InvoiceNo like '%" + SqlText(Row["InvoiceNo"].ToString()) + "%'";
            }
            if (Row["InvoiceCode"].ToString() != "")
            {
                Where += " and InvoiceCode like '%" + SqlText(Row["InvoiceCode"].ToString()) + "%'";
            }
            if (Row["FlushStartDate"].ToString() != "")
            {
                Where += " and FlushTime>='" + SqlText(Row["FlushStartDate"].ToString()) + "'";
            }
            if (Row["FlushEndDate"].ToString() != "")
            {
                Where += " and FlushTime<='" + SqlText(Row["FlushEndDate"].ToString()) + " 23:59:59'";
            }
            if (Row["CustID"].ToString() != "")
            {
                Where += " and CustID=" + SqlId(Row["CustID"].ToString());
            }
            // The finished WHERE fragment replaces whatever Bp.LoginExcelSQL held. FeesList writes
            // the same property, so it holds whichever of the two list queries ran last.
            Bp.LoginExcelSQL = Where;
            DataSet Ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out TotalCount, out TotalPages,
                                  Where,
                                  Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()),
                                    "BillingTime", 1, "View_HSPR_EInvoice_Filter", "InvoiceID");
            string resultJson = JSONHelper.ToEasyUiGrid(Ds);
            return resultJson;
        }
        #endregion

        #region 获取可开票费用
        /// <summary>
        /// Runs exactly one procedure, chosen by precedence: a non-empty PrecIDs wins, then
        /// OffsetIDs, otherwise the receive, pre-receive and late-fee ids go together. When PrecIDs
        /// and OffsetIDs are both given, the offsets are ignored. Id lists pass unchanged as string
        /// parameters, and the first result table is returned as EasyUI JSON.
        /// </summary>
        private string GetCanBillFees(DataRow Row)
        {
            if (Row["PrecIDs"].ToString() != "")
            {
                DataSet Data = QuerySet("exec Proc_GetCanBillPrec @RecdID=@RecdID", new System.Data.SqlClient.SqlParameter("@RecdID", Row["PrecIDs"].ToString()));
                string Result = JSONHelper.DataTableToEasyUiJson(Data.Tables[0]);
                return Result;
            }
            else if (Row["OffsetIDs"].ToString() != "")
            {
                DataSet Data = QuerySet("exec Proc_GetCanBillOffset @OffsetIDs=@OffsetIDs", new System.Data.SqlClient.SqlParameter("@OffsetIDs", Row["OffsetIDs"].ToString()));
                string Result = JSONHelper.DataTableToEasyUiJson(Data.Tables[0]);
                return Result;
            }
            else
            {
                DataSet Data = QuerySet("exec Proc_GetCanBillFees @ReceiveIDs=@ReceiveIDs,@PreReceiveIDs=@PreReceiveIDs,@LateFeesIDs=@LateFeesIDs",
                    new System.Data.SqlClient.SqlParameter("@ReceiveIDs", Row["ReceiveIDs"].ToString()),
                    new System.Data.SqlClient.SqlParameter("@PreReceiveIDs", Row["PreReceiveIDs"].ToString()),
                    new System.Data.SqlClient.SqlParameter("@LateFeesIDs", Row["LateFeesIDs"].ToString()));
                string Result = JSONHelper.DataTableToEasyUiJson(Data.Tables[0]);
                return Result;
            }

        }
        #endregion

        #region 修改开票信息
        /// <summary>
        /// CustID, BillEmail and BillRemark are read unconditionally, so the row must have those
        /// columns or DataRow throws ArgumentException. The other seven fields are optional: when a
        /// column is absent, an empty string is sent to Proc_EInvoice_UpdateCustBillInfo in its
        /// place.
        /// </summary>
        private string UpdateBillsInfo(DataRow Row)
        {
            string CustID = Row["CustID"].ToString();
            string BillEmail = Row["BillEmail"].ToString();
            string BillRemark = Row["BillRemark"].ToString();
            string BillTaxpayerNumber = "";
            string BillBankName = "";
            string BillBankAccount = "";
            string BillAddress = "";
            string BillPhone = "";
            string BillTaxpayer = "";
            string BillContacts = "";
            if (Row.Table.Columns.Contains("BillTaxpayerNumber"))
            {
                BillTaxpayerNumber = Row["BillTaxpayerNumber"].ToString();
            }
            if (Row.Table.Columns.Contains("BillBankName"))
            {
                BillBankName = Row["BillBankName"].ToString();
            }
            if (Row.Table.Columns.Contains("BillBankAccount"))
            {
                BillBankAccount = Row["BillBankAccount"].ToString();
            }
            if (Row.Table.Columns.Contains("BillAddress"))
            {
                BillAddress = Row["BillAddress"].ToString();
            }
            if (Row.Table.Columns.Contains("BillPhone"))
            {
                BillPhone = Row["BillPhone"].ToString();
            }
            if (Row.Table.Columns.Contains("BillTaxpayer"))
            {
                BillTaxpayer = Row["BillTaxpayer"].ToString();
            }
            if (Row.Table.Columns.Contains("BillContacts"))
            {
                BillContacts = Row["BillContacts"].ToString();
            }
            using (IDbConnection Conn = new System.Data.SqlClient.SqlConnection(Bp.ContionString_Burst_Charge_Main))
            {
                DynamicParameters para = new DynamicParameters();
                para.Add("@CustID", CustID);
                para.Add("@BillTaxpayerNumber", BillTaxpayerNumber);
                para.Add("@BillBankName", BillBankName);
                para.Add("@BillBankAccount", BillBankAccount);
                para.Add("@BillAddress", BillAddress);
                para.Add("@BillPhone", BillPhone);
                para.Add("@BillEmail", BillEmail);
                para.Add("@BillRemark", BillRemark);
                para.Add("@CommID", Bp.LoginCommID);
                para.Add("@UserCode", Bp.LoginUserCode);
                para.Add("@BillContacts", BillContacts);
                para.Add("@BillTaxpayer", BillTaxpayer);
                Conn.Execute("Proc_EInvoice_UpdateCustBillInfo", para, null, 0, System.Data.CommandType.StoredProcedure);
                return "true";
            }
        }
        #endregion
        #region 获取客户开票账户信息
        /// <summary>
        /// Returns the customer's Tb_HSPR_CustomerBillInfo rows as a JSON array through Json.NET's
        /// DataTable serialization, or an empty string rather than "[]" when there are none. A
        /// DBNull CustID becomes "" through ToString; the ?. never takes effect because the indexer
        /// yields DBNull, not null.
        /// </summary>
        private string GetBillsInfo(DataRow Row)
        {
            string sql = " SELECT * FROM [dbo].[Tb_HSPR_CustomerBillInfo] WHERE CustID = @CustID";
            DataTable dt = QuerySet(sql, new System.Data.SqlClient.SqlParameter("@CustID", Row["CustID"]?.ToString() ?? "")).Tables[0];
            if (dt.Rows.Count > 0 && dt != null)
            {
                return JsonConvert.SerializeObject(dt);
            }
            return "";
        }
        #endregion
        #region 获取可开票金额
        /// <summary>
        /// Evaluates dbo.funGetBillingAmountNew for one RFID/FType pair and echoes the request's
        /// Index beside the result, so several of these replies can be paired with their rows. The
        /// amount comes back as a string, and a SQL NULL result serializes as null.
        /// </summary>
        private string CanBillingAmount(DataRow Row)
        {
            using (IDbConnection Conn = new System.Data.SqlClient.SqlConnection(Bp.ContionString_Burst_Charge_Main))
            {
                string Amount = Conn.Query<string>("select dbo.funGetBillingAmountNew(@RFID,@FType)", new { RFID = Row["RFID"].ToString(), FType = Row["FType"]?.ToString() }).FirstOrDefault();
                var JsonResult = new { Index = Row["Index"], Amount = Amount };
                return JsonConvert.SerializeObject(JsonResult);
            }
        }
        #endregion
        #region 查询待开票的费用
        /// <summary>
        /// Pages billable fees through Proc_EInvoiceFees_TurnPage on the read connection. The
        /// procedure receives the WHERE fragment below as a string literal, and the clauses refer
        /// to columns through the aliases tb and e. The command timeout argument is 60000.
        /// </summary>
        private string FeesList(DataRow Row)
        {
            int Page = Convert.ToInt32(Row["page"]);
            int rows = Convert.ToInt32(Row["rows"]);
            string SearchQuery = " and tb.CommID=" + Bp.LoginCommID;

            // IsPrec "1" keeps only FType 3, any other non-empty value excludes FType 3, and an
            // empty value keeps both.
            if (Row["IsPrec"].ToString() != "")
            {
                if (Row["IsPrec"].ToString() == "1")
                {
                    SearchQuery += " and tb.FType=3";
                }
                else
                {
                    SearchQuery += " and tb.FType<>3";
                }

            }
            if (Row["CustID"].ToString() != "")
            {
                SearchQuery += " and tb.CustID=" + SqlId(Row["CustID"].ToString());
            }
            if (Row["RoomID"].ToString() != "")
            {
                SearchQuery += " and tb.RoomID=" + SqlId(Row["RoomID"].ToString());
            }
            if (Row["CostIDs"].ToString() != "")
            {
                SearchQuery += " and tb.CostID in (" + SqlIdList(Row["CostIDs"].ToString()) + ")";
            }
            if (Row["FeesStartDate"].ToString() != "")
            {
                // The fragment travels inside @StrCondition='...', so its own literals are written
                // with doubled quotes and user text is escaped twice. For example, O'Neil becomes
                // O''''Neil here; the outer literal turns that into O''Neil, which the procedure's
                // condition reads as the string O'Neil.
                SearchQuery += " and tb.FeesDueDate>=''" + SqlText(SqlText(Row["FeesStartDate"].ToString())) + "'' ";
            }
            if (Row["FeesEndDate"].ToString() != "")
            {
                SearchQuery += " and tb.FeesDueDate<=''" + SqlText(SqlText(Row["FeesEndDate"].ToString())) + " 23:59:59'' ";
            }
            if (Row["ChargeStartDate"].ToString() != "")
            {
                SearchQuery += " and tb.ChargeDate>=''" + SqlText(SqlText(Row["ChargeStartDate"].ToString())) + "'' ";
            }
            if (Row["ChargeEndDate"].ToString() != "")
            {
                SearchQuery += " and tb.ChargeDate<=''" + SqlText(SqlText(Row["ChargeEndDate"].ToString())) + " 23:59:59'' ";
            }
            // The value 全部 (all) is treated the same as an empty value, and no ChargeMode clause
            // is added.
            if (Row["ChargeMode"].ToString() != "" && Row["ChargeMode"].ToString() != "全部")
            {
                SearchQuery += " and tb.ChargeMode=''" + SqlText(SqlText(Row["ChargeMode"].ToString())) + "'' ";
            }
            // BillingState "4" selects fees that have no invoice row at all (e.State is null). Any
            // other value must be numeric and is compared to e.State directly.
            if (Row["BillingState"].ToString() != "")
            {
                if (Row["BillingState"].ToString() == "4")
                {
                    SearchQuery += " and e.State is null ";
                }
                else
                {
                    SearchQuery += " and e.State=" + SqlId(Row["BillingState"].ToString());
                }
            }
            if (Row["InvoiceNo"].ToString() != "")
            {
                SearchQuery += " and e.InvoiceNo like ''%" + SqlText(SqlText(Row["InvoiceNo"].ToString())) + "%'' ";
            }
            if (Row["InvoiceCode"].ToString() != "")
            {
                SearchQuery += " and e.InvoiceCode like ''%" + SqlText(SqlText(Row["InvoiceCode"].ToString())) + "%'' ";
            }
            if (Row["BillsSign"].ToString() != "")
            {
                SearchQuery += " and tb.BillsSign like ''%" + SqlText(SqlText(Row["BillsSign"].ToString())) + "%'' ";
            }
            // Filters on the IsBatch flag, which BatchEinvoice sets to 1 when it creates records.
            if(Row["IsBatch"].ToString() != "")
            {
                SearchQuery += " and e.IsBatch=" + SqlId(Row["IsBatch"].ToString());
            }
            Bp.LoginExcelSQL = SearchQuery;
            // PageSize and PageIndex come from integer conversions and are safe to concatenate.
            // IsCreate is escaped only once, because it is its own literal in the exec text rather
            // than part of the condition.
            DataSet Data = new DbHelperSQLP(Bp.ContionString_Burst_Charge_Read).Query("exec Proc_EInvoiceFees_TurnPage @PageSize=" + rows.ToString() + ",@PageIndex=" + Page.ToString() + ",@FldSort='ChargeDate',@Sort=1,@StrCondition='" + SearchQuery + "',@UserCode='" + Bp.LoginUserCode + "',@IsCreate='" + SqlText(Row["IsCreate"].ToString()) + "'",60000);
            string Result = JSONHelper.ToEasyUiGrid(Data);
            return Result;
        }
        #endregion
        #region 申请开票
        /// <summary>
        /// Issues invoices for one customer in two phases. Inside _BillLock it rejects fees that
        /// already have a live invoice or lack a tax code, then creates one invoice record per
        /// slice of grouped bill lines through Proc_GenerateBillInfo. Outside the lock it posts
        /// each slice to the platform and records the result per invoice, running
        /// Proc_RevokeBillingAmount for each invoice the platform does not accept. The call reports
        /// success if at least one invoice was accepted.
        /// </summary>
        private string ApplyBill(DataRow Row)
        {
            // CustID, BillEmail and BillRemark are required columns. The tax, bank, address,
            // phone, taxpayer and contact fields are optional and default to empty strings.
            string CustID = Row["CustID"].ToString();
            string BillEmail = Row["BillEmail"].ToString();
            string BillRemark = Row["BillRemark"].ToString();
            string BillTaxpayerNumber = "";
            string BillBankName = "";
            string BillBankAccount = "";
            string BillAddress = "";
            string BillPhone = "";
            string BillTaxpayer = "";
            string BillContacts = "";
            if (Row.Table.Columns.Contains("BillTaxpayerNumber"))
            {
                BillTaxpayerNumber = Row["BillTaxpayerNumber"].ToString();
            }
            if (Row.Table.Columns.Contains("BillBankName"))
            {
                BillBankName = Row["BillBankName"].ToString();
            }
            if (Row.Table.Columns.Contains("BillBankAccount"))
            {
                BillBankAccount = Row["BillBankAccount"].ToString();
            }
            if (Row.Table.Columns.Contains("BillAddress"))
            {
                BillAddress = Row["BillAddress"].ToString();
            }
            if (Row.Table.Columns.Contains("BillPhone"))
            {
                BillPhone = Row["BillPhone"].ToString();
            }
            if (Row.Table.Columns.Contains("BillTaxpayer"))
            {
                BillTaxpayer = Row["BillTaxpayer"].ToString();
            }
            if (Row.Table.Columns.Contains("BillContacts"))
            {
                BillContacts = Row["BillContacts"].ToString();
            }
            // Conn is first used in the second phase, where each Execute runs on it while it is
            // closed; Dapper opens and closes a closed connection around each call.
            IDbConnection Conn = new System.Data.SqlClient.SqlConnection(Bp.ContionString_Burst_Charge_Main);
            // Same lookup as in LeftNumQuery: AppKey stays null only when no configuration row
            // exists, and the first row is the one used.
            DataTable dttaxpayx = new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).Query("select AppKey,Payee,Checker from Tb_HSPR_BillsInfo where IsDelete = 0 and CommID=" + Bp.LoginCommID).Tables[0];
            string AppKey = null;
            string Payee = "";
            string Checker = "";
            if (dttaxpayx.Rows.Count > 0)
            {
                AppKey = dttaxpayx.Rows[0]["AppKey"] == null ? null : dttaxpayx.Rows[0]["AppKey"].ToString();
                Payee = dttaxpayx.Rows[0]["Payee"] == null ? null : dttaxpayx.Rows[0]["Payee"].ToString();
                Checker = dttaxpayx.Rows[0]["Checker"] == null ? null : dttaxpayx.Rows[0]["Checker"].ToString();
            }
            if (AppKey == null)
            {
                var JsonResult = new { Result = "false", Message = "项目未配置开票信息" };
                return JsonConvert.SerializeObject(JsonResult);
            }

            // EInvoice_PreCount is the largest number of bill-line groups one invoice may hold. A
            // missing key throws in GetConfig, and a value of 0 throws DivideByZeroException
            // below.
            int PreCount = Convert.ToInt32(GetConfig("EInvoice_PreCount"));
            // BillData is a JSON array of BillDetail objects. The code below reads CostName,
            // BillCode, TaxRate, FType, RFID, BillAmount and TaxAmount from each.
            List<BillDetail> BillList = JsonConvert.DeserializeObject<List<BillDetail>>(Row["BillData"].ToString());
            //根据名称、电子发票编码、税率分组
            var GroupResult = from p in BillList
                              group p by new { CostName = p.CostName, BillCode = p.BillCode, TaxRate = p.TaxRate };
            // Ceiling division: 7 groups with PreCount 3 give 7 / 3 = 2, plus one for the
            // remainder 1, so 3 invoices. An empty BillData gives 0 invoices; neither loop runs,
            // and the call returns Result "false" with an empty message.
            int InvoiceCount = GroupResult.Count() / PreCount;
            if (GroupResult.Count() % PreCount > 0)
            {
                InvoiceCount++;
            }
            // InvoiceID and PosNo are fixed up front so the record created in the first phase and
            // the request sent in the second refer to the same invoice through the same index.
            List<EIDNo> count = new List<EIDNo>();
            for (int Num = 0; Num < InvoiceCount; Num++)
            {
                EIDNo r = new EIDNo();
                r.PosNo = Bp.LoginCorpID + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + Guid.NewGuid().ToString().Substring(0, 3);
                r.InvoiceID = Guid.NewGuid().ToString();
                count.Add(r);
            }
            // The static lock serializes the duplicate check and record creation across threads of
            // this process. The HTTP phase runs after the lock is released.
            lock (_BillLock)
            {
                using (IDbConnection DbConn = new System.Data.SqlClient.SqlConnection(Bp.ContionString_Burst_Charge_Main))
                {
                    //不允许重复生成开票信息
                    string ReceiveIDs = Row["ReceiveIDs"].ToString() == "" ? "0" : SqlIdList(Row["ReceiveIDs"].ToString());
                    string PreReceiveIDs = Row["PreReceiveIDs"].ToString() == "" ? "0" : SqlIdList(Row["PreReceiveIDs"].ToString());
                    string PrecIDs = Row["PrecIDs"].ToString() == "" ? "0" : SqlIdList(Row["PrecIDs"].ToString());
                    string LateFeesIDs = Row["LateFeesIDs"].ToString() == "" ? "0" : SqlIdList(Row["LateFeesIDs"].ToString());
                    string OffsetIDs = Row["OffsetIDs"].ToString() == "" ? "0" : SqlIdList(Row["OffsetIDs"].ToString());
                    // Sums five per-type counts of detail rows already tied to these ids in
                    // invoices that are not deleted and whose FlushState is not 2. Any hit rejects
                    // the whole request, while invoices with FlushState 2 do not block. Empty
                    // lists were turned into 0 above so each IN clause stays well-formed. The
                    // check uses the request row's id columns, while the records below are built
                    // from the RFIDs inside BillData.
                    int count1 = DbConn.Query<int>("select SUM(c) from ( select COUNT(1) c from Tb_HSPR_EInvoiceDetail  as d left join Tb_HSPR_EInvoice as e on d.InvoiceID = e.InvoiceID where e.IsDelete = 0 and ISNULL(e.FlushState, 0) <> 2 and d.RFeesID in (" + ReceiveIDs + ") and d.FType = 1 union all select COUNT(1) c from Tb_HSPR_EInvoiceDetail  as d left join Tb_HSPR_EInvoice as e on d.InvoiceID = e.InvoiceID where e.IsDelete = 0 and ISNULL(e.FlushState, 0) <> 2 and d.RFeesID in (" + PreReceiveIDs + ") and d.FType = 2 union all select COUNT(1) c from Tb_HSPR_EInvoiceDetail  as d left join Tb_HSPR_EInvoice as e on d.InvoiceID = e.InvoiceID where e.IsDelete = 0 and ISNULL(e.FlushState, 0) <> 2 and d.RFeesID in (" + PrecIDs + ") and d.FType = 3 union all select COUNT(1) c from Tb_HSPR_EInvoiceDetail  as d left join Tb_HSPR_EInvoice as e on d.InvoiceID = e.InvoiceID where e.IsDelete = 0 and ISNULL(e.FlushState, 0) <> 2 and d.RFeesID in (" + LateFeesIDs + ") and d.FType = 4 union all select COUNT(1) c from Tb_HSPR_EInvoiceDetail  as d left join Tb_HSPR_EInvoice as e on d.InvoiceID = e.InvoiceID where e.IsDelete = 0 and ISNULL(e.FlushState, 0) <> 2 and d.RFeesID in (" + OffsetIDs + ") and d.FType = 5 ) as t").FirstOrDefault();
                    if (count1 > 0)
                    {
                        var JsonResult = new { Result = "false", Message = "已有费用存在开票信息,请重新选择" };
                        // Returning from inside the using and the lock disposes the connection and
                        // releases the lock.
                        return Newtonsoft.Json.JsonConvert.SerializeObject(JsonResult);
                    }
                    // Finds the CostName of the first fee, across all five id lists, whose company
                    // cost item has no BillCode, and names it in the refusal. Pre-receive and
                    // late-fee ids are both looked up in Tb_HSPR_Fees.
                    string CostName = DbConn.Query<string>("select CostName from ( select ci.CostName, ci.BillCode from Tb_HSPR_FeesDetail as fd left join Tb_HSPR_CostItem as i on fd.CostID = i.CostID left join Tb_HSPR_CorpCostItem as ci on i.CorpCostID = ci.CorpCostID where fd.RecdID in (" + ReceiveIDs + ") union all select ci.CostName, ci.BillCode from Tb_HSPR_Fees as f left join Tb_HSPR_CostItem as i on f.CostID = i.CostID left join Tb_HSPR_CorpCostItem as ci on i.CorpCostID = ci.CorpCostID where f.FeesID in (" + PreReceiveIDs + ") or f.FeesID in (" + LateFeesIDs + ") union all select ci.CostName, ci.BillCode from Tb_HSPR_OffsetPreDetail as opd left join Tb_HSPR_CostItem as i on opd.CostID = i.CostID left join Tb_HSPR_CorpCostItem as ci on i.CorpCostID = ci.CorpCostID where opd.IID in (" + OffsetIDs + ") union all select ci.CostName, ci.BillCode from Tb_HSPR_PreCostsDetail as pd left join Tb_HSPR_CostItem as i on pd.CostID = i.CostID left join Tb_HSPR_CorpCostItem as ci on i.CorpCostID = ci.CorpCostID where pd.RecdID in (" + PrecIDs + ") ) as t where t.BillCode is null").FirstOrDefault();
                    if (CostName != null)
                    {
                        var JsonResult = new { Result = "false", Message = CostName + "未设置税码" };
                        return Newtonsoft.Json.JsonConvert.SerializeObject(JsonResult);
                    }
                    for (int InvoiceNum = 0; InvoiceNum < InvoiceCount; InvoiceNum++)
                    {
                        string ReceiveIDs1 = "";
                        List<string> ReceiveIDList = new List<string>();
                        string PreReceiveIDs1 = "";
                        List<string> PreReceiveIDList = new List<string>();
                        string PrecIDs1 = "";
                        List<string> PrecIDList = new List<string>();
                        string LateFeesIDs1 = "";
                        List<string> LateFeesIDList = new List<string>();
                        string OffsetIDs1 = "";
                        List<string> OffsetIDList = new List<string>();
                        // Slice bounds: with PreCount 3 and 7 groups, invoice 2 skips 6, and
                        // Takevalue is the smaller of 9 and 7, which is 7, so it takes 1 group.
                        // Groups come in the order in which each (CostName, BillCode, TaxRate) key
                        // first appears in BillData.
                        int Skipvalue = InvoiceNum * PreCount;
                        int Takevalue = GroupResult.Count() > (PreCount * (InvoiceNum + 1)) ? (PreCount * (InvoiceNum + 1)) : GroupResult.Count();
                        var CurrResult = GroupResult.Skip(Skipvalue).Take(Takevalue - Skipvalue);
                        foreach (var LittleGroup in CurrResult)
                        {
                            foreach (var First in LittleGroup)
                            {
                                // Each line in the group is routed by its FType into one of the
                                // five id lists. A line whose FType is outside 1–5 is not placed
                                // in any list.
                                switch (First.FType)
                                {
                                    case 1:
                                        ReceiveIDList.Add(First.RFID);
                                        break;
                                    case 2:
                                        PreReceiveIDList.Add(First.RFID);
                                        break;
                                    case 3:
                                        PrecIDList.Add(First.RFID);
                                        break;
                                    case 4:
                                        LateFeesIDList.Add(First.RFID);
                                        break;
                                    case 5:
                                        OffsetIDList.Add(First.RFID);
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }

                        // These lists are joined without SqlIdList, so ids from BillData reach the
                        // procedure as written. An empty list is passed as an empty string, not
                        // "0".
                        ReceiveIDs1 = string.Join(",", ReceiveIDList);
                        PreReceiveIDs1 = string.Join(",", PreReceiveIDList);
                        PrecIDs1 = string.Join(",", PrecIDList);
                        LateFeesIDs1 = string.Join(",", LateFeesIDList);
                        OffsetIDs1 = string.Join(",", OffsetIDList);

                        DynamicParameters para = new DynamicParameters();
                        para.Add("@NCommID", Bp.LoginCommID);
                        para.Add("@CustID", Row["CustID"].ToString());
                        para.Add("@ReceiveIDs", ReceiveIDs1);
                        para.Add("@PreReceiveIDs", PreReceiveIDs1);
                        para.Add("@PrecIDs", PrecIDs1);
                        para.Add("@LateIDs", LateFeesIDs1);
                        para.Add("@OffsetIDs", OffsetIDs1);
                        para.Add("@InvoiceID", count[InvoiceNum].InvoiceID);
                        para.Add("@PosNo", count[InvoiceNum].PosNo);
                        para.Add("@UserCode", Bp.LoginUserCode);
                        para.Add("@Remark", BillRemark);
                        // Creates the record under the invoice's pre-assigned InvoiceID and PosNo
                        // and stores the request's BillRemark.
                        DbConn.Execute("Proc_GenerateBillInfo", para, null, 0, System.Data.CommandType.StoredProcedure);
                    }
                }
            }
            // The customer name and mobile phone come from Tb_HSPR_Customer, so the invoice title
            // name is the customer name rather than a value from the request row.
            string EinvoiceSql = "select i.*,c.CustName,ISNULL(c.IsUnit,0) as CustType,c.MobilePhone from Tb_HSPR_CustomerBillInfo as i right join PMS_Base..Tb_HSPR_Customer as c on i.CustID = c.CustID WHERE c.CustID = @CustID";
            DataTable dtEinvoice = QuerySet(EinvoiceSql, new System.Data.SqlClient.SqlParameter("@CustID", Row["CustID"]?.ToString() ?? "")).Tables[0];
            string CustType = dtEinvoice.Rows[0]["CustType"].ToString();
            string BillName = dtEinvoice.Rows[0]["CustName"].ToString();
            string MobilePhone = dtEinvoice.Rows[0]["MobilePhone"] == null ? "" : dtEinvoice.Rows[0]["MobilePhone"].ToString();
            int SuccessNum = 0;
            string ErrMsg = "";
            for (int InvoiceNum = 0; InvoiceNum < InvoiceCount; InvoiceNum++)
            {
                string InvoiceID = count[InvoiceNum].InvoiceID;
                string PosNo = count[InvoiceNum].PosNo;
                int Skipvalue = InvoiceNum * PreCount;
                int Takevalue = GroupResult.Count() > (PreCount * (InvoiceNum + 1)) ? (PreCount * (InvoiceNum + 1)) : GroupResult.Count();

                var CurrResult = GroupResult.Skip(Skipvalue).Take(Takevalue - Skipvalue);
                // Sums BillAmount over every line of every group in the slice, including groups
                // whose total is not positive and therefore get no detail line below.
                double Amount = CurrResult.Sum(p => p.Sum(b => b.BillAmount));

                List<E_OrderMain> OrderMainList = new List<E_OrderMain>();
                E_OrderMain OrderMain = new E_OrderMain();
                OrderMain.groupFlag = "BRATAREN";
                OrderMain.storeCode = Bp.LoginCommID;
                OrderMain.posNo = PosNo;
                OrderMain.posDate = DateTime.Now.ToString("yyyyMMdd");
                OrderMain.amountWithTax = (decimal)Amount;
                OrderMain.invoiceType = "ce";
                OrderMain.remark = BillRemark;
                OrderMain.cashierName = Payee;
                OrderMain.checkerName = Checker;
                OrderMain.invoicerName = Bp.LoginUserName;
                OrderMain.originInvoiceNo = "";
                OrderMain.originInvoiceCode = "";
                OrderMain.purchaserInfoFill = "1";
                OrderMain.sellerInfoFill = "0";
                //是否发送邮件
                if (Row["IsEmail"].ToString() == "1")
                {
                    // An email address is included only when IsEmail is exactly "1"; otherwise the
                    // field keeps its default.
                    OrderMain.email = BillEmail;
                }

                List<E_OrderDetail> OrderDetail = new List<E_OrderDetail>();
                foreach (var ItemResult in CurrResult)
                {
                    // Each (CostName, BillCode, TaxRate) group becomes one detail line with
                    // quantity 1 and a unit price equal to its total; groups that sum to zero or
                    // less are left out. For example, lines of 60 and 46 with tax of 3.4 and 2.6
                    // give amountWithTax 106, taxAmount 6 and amountWithoutTax 100.
                    if (Convert.ToDouble(ItemResult.Sum(p => p.BillAmount)) > 0)
                    {
                        E_OrderDetail r = new E_OrderDetail();
                        r.itemName = ItemResult.Key.CostName;
                        r.itemSpec = "";
                        r.quantity = decimal.One;
                        r.unitPrice = (decimal)ItemResult.Sum(p => p.BillAmount);
                        // A null BillCode is sent as an empty string in both volunCode and
                        // itemCode.
                        r.volunCode = ItemResult.Key.BillCode == null ? "" : ItemResult.Key.BillCode;
                        r.itemCode = ItemResult.Key.BillCode == null ? "" : ItemResult.Key.BillCode;
                        r.amountWithTax = (decimal)ItemResult.Sum(p => p.BillAmount);
                        r.taxRate = (decimal)Convert.ToDouble(ItemResult.Key.TaxRate);
                        r.amountWithoutTax = (decimal)(Convert.ToDouble(ItemResult.Sum(p => p.BillAmount)) - Convert.ToDouble(ItemResult.Sum(p => p.TaxAmount)));
                        r.taxAmount = (decimal)Convert.ToDouble(ItemResult.Sum(p => p.TaxAmount));
                        OrderDetail.Add(r);
                    }
                }
                OrderMain.details = OrderDetail;
                OrderMainList.Add(OrderMain);
                //抬头
                List<E_Title> Title = new List<E_Title>();
                E_Title TitleInfo = new E_Title();
                // The buyer title takes its name from the customer record and its tax and bank
                // fields from the request row; those fields are empty when their columns were
                // absent.
                TitleInfo.name = BillName;
                TitleInfo.taxerId = BillTaxpayerNumber;
                TitleInfo.bankName = BillBankName;
                TitleInfo.bankAccount = BillBankAccount;
                TitleInfo.companyAddr = BillAddress;
                TitleInfo.companyPhone = BillPhone;
                Title.Add(TitleInfo);

                List<E_User> User = new List<E_User>();
                E_User UserInfo = new E_User();
                UserInfo.mobilePhone = MobilePhone;
                User.Add(UserInfo);

                // The request puts the OrderMain, Title and User lists under Data, with the AppKey
                // beside them. EinvoiceFlush sends Data as the OrderMain list alone.
                var postData = new { AppKey = AppKey, Data = new { OrderMain = OrderMainList, Title = Title, User = User } };
                string JsonData = JsonConvert.SerializeObject(postData);
                WriteLog("电子发票开票请求信息", string.IsNullOrEmpty(AppKey) ? JsonData : JsonData.Replace(AppKey, "******"));
                DateTime BillingTime = DateTime.Now;
                // State 0 and the billing time and user are written before the call. An invoice
                // whose request throws therefore keeps State 0 with no ErrMsg, which
                // CleanEinvoice's filter does not match.
                Conn.Execute("update Tb_HSPR_EInvoice set BillingTime=@BillingTime,BillingUser=@BillingUser,State=0 where InvoiceID=@InvoiceID", new { BillingTime = BillingTime, BillingUser = Bp.LoginUserCode, InvoiceID = InvoiceID });
                String Result = HttpUtil.HttpPost(GetConfig("EInvoice_Url"), JsonData);
                // Logs the endpoint and the raw reply under the same file flag as the request.
                WriteLog("电子发票开票请求信息", GetConfig("EInvoice_Url") + "__" + Result);
                if (Result != "")
                {
                    JObject JObjData = (JObject)JsonConvert.DeserializeObject(Result);
                    string r_code = ((JValue)JObjData["header"]["code"]).ToString();
                    string r_msg = ((JValue)JObjData["header"]["msg"]).ToString();
                    string r_body = ((JValue)JObjData["body"]).ToString();
                    // Code "0" sets the invoice to State 1 and adds a success history row.
                    if (r_code == "0")
                    {
                        Conn.Execute("update Tb_HSPR_EInvoice set State=1 where InvoiceID=@InvoiceID", new { InvoiceID = InvoiceID });
                        Conn.Execute("insert into Tb_HSPR_EInvoiceBillHis( InvoiceID,BillingTime,BillingUser,IsSuccess,BillingResult) values(@InvoiceID,@BillingTime,@BillingUser,@IsSuccess,@BillingResult)", new { InvoiceID = InvoiceID, BillingTime = BillingTime, BillingUser = Bp.LoginUserCode, IsSuccess = 1, BillingResult = r_body });
                        SuccessNum++;
                    }
                    else
                    {
                        Conn.Execute("update Tb_HSPR_EInvoice set  State=3,ErrMsg=@ErrMsg where InvoiceID=@InvoiceID", new { ErrMsg = r_body, InvoiceID = InvoiceID });
                        Conn.Execute("insert into Tb_HSPR_EInvoiceBillHis( InvoiceID,BillingTime,BillingUser,IsSuccess,BillingResult) values(@InvoiceID,@BillingTime,@BillingUser,@IsSuccess,@BillingResult)", new { InvoiceID = InvoiceID, BillingTime = BillingTime, BillingUser = Bp.LoginUserCode, IsSuccess = 0, BillingResult = r_body });
                        DynamicParameters para = new DynamicParameters();
                        para.Add("@InvoiceID", InvoiceID);
                        // On rejection the invoice is set to State 3 with the platform's body as
                        // ErrMsg, and a failure history row is added. Proc_RevokeBillingAmount
                        // then runs for this invoice only; other invoices from the same request
                        // keep their own outcomes.
                        Conn.Execute("Proc_RevokeBillingAmount", para, null, 0, System.Data.CommandType.StoredProcedure);
                        ErrMsg += " " + r_body;
                    }
                }
                else
                {
                    // An empty reply takes the same path as a rejection, using fixed text meaning
                    // the billing link request failed.
                    Conn.Execute("update Tb_HSPR_EInvoice set State=3,ErrMsg=@ErrMsg where InvoiceID=@InvoiceID", new { ErrMsg = "请求开票链接失败", InvoiceID = InvoiceID });
                    Conn.Execute("insert into Tb_HSPR_EInvoiceBillHis( InvoiceID,BillingTime,BillingUser,IsSuccess,BillingResult) values(@InvoiceID,@BillingTime,@BillingUser,@IsSuccess,@BillingResult)", new { InvoiceID = InvoiceID, BillingTime = BillingTime, BillingUser = Bp.LoginUserCode, IsSuccess = 0, BillingResult = "请求开票链接失败" });
                    DynamicParameters para = new DynamicParameters();
                    para.Add("@InvoiceID", InvoiceID);
                    Conn.Execute("Proc_RevokeBillingAmount", para, null, 0, System.Data.CommandType.StoredProcedure);
                    ErrMsg += " 请求开票链接失败";
                }

            }
            // As in EinvoiceFlush, one accepted invoice makes the whole call report success, and
            // the other invoices' errors are not returned.
            if (SuccessNum > 0)
            {
                var JsonResult = new { Result = "true", Message = "开票信息发送成功" };
                return Newtonsoft.Json.JsonConvert.SerializeObject(JsonResult);
            }
            else
            {
                var JsonResult = new { Result = "false", Message = ErrMsg };
                return Newtonsoft.Json.JsonConvert.SerializeObject(JsonResult);
            }
        }
        #endregion

        #region 获取发票费用明细
        /// <summary>
        /// Returns every detail line of one invoice with its cost item name and BillCode. The inner
        /// query takes CostID from the source that matches each line's FType: fee detail for 1,
        /// precost detail for 3, offset detail for 5, and fees for 2 and 4. Each source join is
        /// conditioned on its FType, so at most one of them matches a given line.
        /// </summary>
        private DataTable GetBillDetail(string InvoiceID)
        {
            //发票明细
            string Sql = "";
            Sql = "select tb.*,i.CostName,ci.BillCode from ( select e.InvoiceID,e.CustID,e.PosNo,e.InvoiceNo,e.InvoiceCode,u.UserName,ed.FType,ed.BillAmount,ed.TaxRate,ed.TaxAmount,(case ed.FType when 1 then fd.CostID when 3 then pd.CostID when 5 then opd.CostID else f.CostID end) as CostID";
            Sql += " from Tb_HSPR_EInvoice as e";
            Sql += " left join Tb_Sys_User as u";
            Sql += " on e.BillingUser = u.UserCode";
            Sql += " left join Tb_HSPR_EInvoiceDetail as ed";
            Sql += " on e.InvoiceID = ed.InvoiceID";
            Sql += " left join Tb_HSPR_FeesDetail as fd";
            Sql += " on ed.RFeesID = fd.RecdID and ed.FType = 1";
            Sql += " left join Tb_HSPR_Fees as f";
            Sql += " on ed.RFeesID = f.FeesID and ed.FType in (2,4)";
            Sql += " left join Tb_HSPR_PreCostsDetail as pd";
            Sql += " on ed.RFeesID=pd.RecdID and ed.FType=3";
            Sql += " left join Tb_HSPR_OffsetPreDetail as opd";
            Sql += " on ed.RFeesID=opd.IID and ed.FType=5";
            Sql += " where e.InvoiceID = @InvoiceID";
            Sql += " ) tb";
            Sql += " left join Tb_HSPR_CostItem as i";
            Sql += " on tb.CostID = i.CostID";
            Sql += " left join Tb_HSPR_CorpCostItem as ci";
            Sql += " on i.CorpCostID = ci.CorpCostID";
            return QuerySet(Sql, new System.Data.SqlClient.SqlParameter("@InvoiceID", InvoiceID)).Tables[0];

        }
        #endregion

        #region 获取发票单文件明细
        /// <summary>
        /// Returns one row per document recorded for the invoice in Tb_HSPR_EInvoiceEvery, with the
        /// customer and PosNo from the invoice row and Amount as NoTaxAmount plus TaxAmount. In SQL
        /// that sum is NULL when either part is NULL.
        /// </summary>
        private DataTable GetEinvoiceEvery(string InvoiceID)
        {
            //发票明细
            string Sql = "";
            Sql = "select  e.CustID,e.PosNo,ee.InvoiceNo,ee.InvoiceCode,ee.NoTaxAmount + ee.TaxAmount as Amount from Tb_HSPR_EInvoiceEvery  as ee left join Tb_HSPR_EInvoice as e on ee.InvoiceID = e.InvoiceID where  ee.InvoiceID=@InvoiceID";
            return QuerySet(Sql, new System.Data.SqlClient.SqlParameter("@InvoiceID", InvoiceID)).Tables[0];

        }
        #endregion
        /// <summary>
        /// AppSettings returns null for a missing key, so ToString throws NullReferenceException;
        /// every key a caller asks for must be present in configuration.
        /// </summary>
        private string GetConfig(string Name)
        {
            return System.Configuration.ConfigurationManager.AppSettings[Name].ToString();
        }

        /// <summary>
        /// Always uses the main connection string, whatever connection the calling handler uses
        /// elsewhere. SqlDataAdapter.Fill opens the closed connection and closes it again, and all
        /// three objects are disposed once the DataSet is returned.
        /// </summary>
        private DataSet QuerySet(string Sql, params System.Data.SqlClient.SqlParameter[] Parameters)
        {
            using (System.Data.SqlClient.SqlConnection Conn = new System.Data.SqlClient.SqlConnection(Bp.ContionString_Burst_Charge_Main))
            using (System.Data.SqlClient.SqlCommand Cmd = new System.Data.SqlClient.SqlCommand(Sql, Conn))
            using (System.Data.SqlClient.SqlDataAdapter Adapter = new System.Data.SqlClient.SqlDataAdapter(Cmd))
            {
                Cmd.Parameters.AddRange(Parameters);
                DataSet Ds = new DataSet();
                Adapter.Fill(Ds);
                return Ds;
            }
        }

        private static string SqlText(string Value)
        {
            // Doubles each single quote so text stays inside a T-SQL string literal: a'b becomes
            // a''b. It leaves % and _ alone, so they remain wildcards inside like patterns.
            return Value.Replace("'", "''");
        }

        private static string SqlId(string Value)
        {
            // Accepts only text that parses as a long after trimming: " 42 " becomes "42", while
            // "4a" throws FormatException and an out-of-range number throws OverflowException.
            return long.Parse(Value.Trim()).ToString();
        }

        private static string SqlIdList(string Ids)
        {
            // Parses each comma-separated piece as SqlId does and rejoins them, so "3, 5,7"
            // becomes "3,5,7". An empty piece, as in "3,,5" or a trailing comma, throws
            // FormatException.
            return string.Join(",", Ids.Split(',').Select(s => long.Parse(s.Trim()).ToString()));
        }

        #region 写日志
        /// <summary>
        /// 验证日志
        /// </summary>
        /// <param name="FileFlag">日志文件标示</param>
        /// <param name="Message">日志内容</param>
        public static void WriteLog(string FileFlag, string Message)
        {
            // Each flag gets one file per day in a fixed directory, named as the flag plus
            // yyyyMMdd plus ".txt". Directory creation sits outside the try, so a failure there
            // reaches the caller.
            string FilePath = @"d:\logFils\";
            DateTime now = DateTime.Now;
            string fileName = FileFlag + now.ToString("yyyyMMdd").ToString() + ".txt";
            if (!Directory.Exists(FilePath))
            {
                Directory.CreateDirectory(FilePath);
            }
            FileInfo file = new FileInfo(FilePath + fileName);
            try
            {
                // Append mode creates the file when it does not exist, and each message is
                // followed by a blank line. Errors while opening or writing are swallowed, so they
                // do not interrupt the invoicing call.
                FileStream fs_Log = new FileStream(FilePath + fileName, FileMode.Append);
                StreamWriter sw_Txt = new StreamWriter(fs_Log);
                try
                {
                    sw_Txt.WriteLine(Message);
                    sw_Txt.WriteLine();
                    //清空缓冲区
                    sw_Txt.Flush();
                }
                catch
                {
                }
                finally
                {
                    //关闭流写入器
                    sw_Txt.Close();
                    sw_Txt = null;
                    //关闭文件流
                    fs_Log.Close();
                    fs_Log = null;
                }
            }
            catch
            { }
        }
        #endregion
    }
}
