/*
 * Revokes audited stock-in and stock-out bills, purchase plans and purchase requests, and serves
 * the paged lists, invoice records and bill-closing (扎帐) flags used around those revokes. Operate
 * is the single entry point: it routes an operation name and a DataTable to one handler, and each
 * handler returns a string that is JSON grid data, "true", or an error text, which usually starts
 * with "false:". Stock revokes first check for a live closing record. They then pick a variant by
 * the mode string from Mt_Common.CheckOutModel and read the bill's detail lines outside any
 * transaction. Inside one transaction they reset the bill state, delete its audit records through
 * a stored procedure and recompute warehouse stock for each line. Purchase revokes check the
 * current login roles' warehouse permissions and the linked downstream documents before resetting
 * state in a transaction.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using Dapper;
using System.Linq.Expressions;
using DapperExtensions;
using ELBELIA.Model;
using ELBELIA.Model.Mt;
using ELBELIA.BLL.Mt;
using System.Data;
using System.Data.SqlClient;
using System.Data.OleDb;
using System.Globalization;
namespace Libraries
{
    /// <summary>
    /// Each handler opens its own connections from Bp.LoginSQLConnStr. The list and permission
    /// queries embed Bp.LoginRoles directly into the SQL text.
    /// </summary>
    public class ReceiptRevoke : PubInfo
    {
        /// <summary>
        /// 查询操作
        /// </summary>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            // An operation name that matches no case falls through the switch and returns this
            // empty string.
            string output = "";

            EasyUiTree Tree = new EasyUiTree();
            DataSet ds = new DataSet();
            // Rows[0] is read before the switch, so an empty Data table throws here for every
            // operation. The three bill-closing handlers receive this row directly; the others
            // take the whole table and read row 0 themselves.
            DataRow Row = Data.Rows[0];
            StringBuilder sbWhere = new StringBuilder();
            switch (OpType)
            {
                case "ReceiptRevokeList":
                    output = ReceiptRevokeList(Data);
                    break;
                case "Revoke":
                    output = Revoke(Data);
                    break;
                case "GetBillList":
                    output = GetBillList(Data);
                    break;
                case "SaveBill":
                    output = SaveBill(Data);
                    break;
                case "Del":
                    output = Del(Data);
                    break;
                case "PurchaseReceiptList":
                    output = PurchaseReceiptList(Data);
                    break;
                case "PurchaseRevoke":
                    output = PurchaseRevoke(Data);
                    break;
                case "CheckAccountList":
                    output = CheckAccountList(Row);
                    break;
                case "CheckAccount":
                    output = CheckAccount(Row);
                    break;
                case "CancelCheckAccount":
                    output = CancelCheckAccount(Row);
                    break;
            }

            return output;
        }

        /// <summary>
        /// 撤销
        /// </summary>
        /// <returns></returns>
        public string Revoke(DataTable Data)
        {
            string output = "";

            DataRow Row = Data.Rows[0];
            // InOutMethod chooses between the stock-in and stock-out revoke paths. Any other value
            // leaves output empty.
            string InOutMethod = Row["InOutMethod"].ToString();

            try
            {
                SqlConnection LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr);
                LoginSQLConnStr.Open();
                // A bill with a live closing record (IsDelete=0, keyed by SCId equal to the bill
                // Id) cannot be revoked. CancelCheckAccount sets IsDelete=1 on those records,
                // which brings this count back to zero and allows the revoke again.
                var num = LoginSQLConnStr.Query<int>("select count(1) from Tb_Mt_BillCheckAccount where SCId=@SCId and IsDelete=0", new { SCId = Row["Id"]?.ToString() }).SingleOrDefault();

                if (num > 0)
                {
                    return "false:此账单已扎帐无法撤销";
                }
                LoginSQLConnStr.Close();
                LoginSQLConnStr.Dispose();
            }
            catch (Exception ex)
            {
                // A database error during the closing check stops the revoke with a generic
                // message before either revoke path runs.
                return "false:数据异常";
            }
            switch (InOutMethod)
            {
                // Both paths receive the bill Id as text and use it as the detail-line filter, as
                // the audit key and as the key of the header row they rewrite.
                case "入库": output = RevokeStorage(Row["Id"].ToString()); break;
                case "出库": output = RevokeCheckOut(Row["Id"].ToString()); break;
            }

            return output;
        }

        /// <summary>
        /// 入库单撤销
        /// </summary>
        /// <returns></returns>
        private string RevokeStorage(string Id)
        {
            string output = "";
            // The mode string from Mt_Common.CheckOutModel picks the revoke variant. Only "1000",
            // "1001" and "1002" are handled; any other value returns an empty string, which Revoke
            // passes back unchanged.
            string CheckOutModel = Mt_Common.CheckOutModel();

            switch (CheckOutModel)
            {
                case "1000": output = RevokeStorage1000(Id); break;
                case "1001": output = RevokeStorage1001(Id); break;
                case "1002": output = RevokeStorage1002(Id); break;
            }

            return output;
        }

        /// <summary>
        /// 入库单撤销，出库=0出库Sql
        /// </summary>
        /// <returns></returns>
        private string RevokeStorage1000(string Id)
        {
            // Starts as "true" and changes only when the transaction throws. The refusal paths
            // return their own "false:" strings directly.
            string output = "true";

            SqlConnection LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr);

            ELBELIA.Model.Mt.Tb_Mt_Storage Model = new ELBELIA.Model.Mt.Tb_Mt_Storage();
            ELBELIA.Model.Mt.Tb_Mt_StorageDetail Model2 = new ELBELIA.Model.Mt.Tb_Mt_StorageDetail();
            // Read outside the later transaction on a connection that Dapper opens and closes for
            // the call. If no bill has this Id, Model is null and the first StorageType access
            // inside the try throws, which rolls back and reports the exception message.
            Model = LoginSQLConnStr.Query<ELBELIA.Model.Mt.Tb_Mt_Storage>("select * from Tb_Mt_Storage where Id=@Id", new { Id = Id }).SingleOrDefault();

            //检查所有详细中的出库量是不是大于0，如果有则不能撤销
            DataTable dt1 = LoginSQLConnStr.ExecuteReader("select * from View_Tb_Mt_StorageDetail_Filter where StorageId=@StorageId", new { StorageId = Id }).ToDataSet().Tables[0];

            // The reads are finished. The variable is reassigned to a fresh connection that owns
            // the transaction and is disposed by the using block.
            LoginSQLConnStr.Dispose();

            using (LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr))
            {
                LoginSQLConnStr.Open();
                var sqltran = LoginSQLConnStr.BeginTransaction();

                try
                {
                    // A detail line with a nonzero shipped quantity (CheckOut) blocks the revoke.
                    // For example, a line received as 10 with CheckOut 3 returns the refusal
                    // naming that material. This return, like the payment check, comes before any
                    // write, so the open transaction holds no changes when it happens.
                    foreach (DataRow r in dt1.Rows)
                    {
                        if (AppGlobal.StrToDec(r["CheckOut"].ToString()) != 0)
                        {
                            return "false:" + r["MaterialName"].ToString() + "无法撤销，该项物资已经有出库记录";
                        }
                    }

                    // CheckStor looks for a non-deleted invoice whose StorageId text contains this
                    // bill Id and reports on the first one found. When it returns true, the revoke
                    // is refused.
                    if (CheckStor(LoginSQLConnStr, Id, sqltran))
                    {
                        return "false:无法撤销，该入库单已付款";
                    }
                    // The bill returns to 未启动 for the three purchase-style stock-in types and to
                    // 审核不通过 for transfer and stock-gain types. Any other StorageType keeps its
                    // current State, but the row is still written back.
                    if (Model.StorageType == "计划采购") Model.State = "未启动";
                    if (Model.StorageType == "非计划采购") Model.State = "未启动";
                    if (Model.StorageType == "赠送入库") Model.State = "未启动";
                    if (Model.StorageType == "调拨入库") Model.State = "审核不通过";
                    if (Model.StorageType == "盘盈入库") Model.State = "审核不通过";

                    // The state reset and audit deletion run in the same transaction as the stock
                    // recalculation below, so a failure on any detail line undoes both.
                    LoginSQLConnStr.Update(Model, sqltran);  //更新入库单状态
                    DeleteBussCheck(LoginSQLConnStr, Id, sqltran);//删除该单据的审核记录

                    //计算该入库单对应入库的仓库数量
                    foreach (DataRow r in dt1.Rows)
                    {
                        // Passes each line's warehouse, material and received quantity to the
                        // stock procedure. How the stored totals change is decided by the
                        // procedure alone.
                        CalWareStoreCount(LoginSQLConnStr, r["WareHouseId"].ToString(), r["MaterialId"].ToString(), AppGlobal.StrToDec(r["Quantity"].ToString()), sqltran);
                        //update Tb_Mt_PurchasePlanDetail 计划采购减去入库数量
                        if (r["PurchasePlanDetailid"].ToString() != "" && Model.StorageType == "计划采购")//通过计划入库的
                        {
                            SetPurchasePlanDetail(LoginSQLConnStr, r, sqltran);
                        }
                        if (r["PurchaseDetailId"].ToString() != "" && Model.StorageType == "非计划采购")//通过非计划采购入库的
                        {
                            SetPurchaseDetail(LoginSQLConnStr, r, sqltran);
                        }
                    }
                    // Commits only after every line succeeds. The catch rolls back the whole
                    // revoke and returns the exception message after "false:".
                    sqltran.Commit();
                }
                catch (Exception ex)
                {
                    sqltran.Rollback();
                    output = "false:" + ex.Message;
                }
            }

            return output;
        }

        /// <summary>
        /// 设置采购明细表
        /// </summary>
        /// <param name="con"></param>
        /// <param name="Row"></param>
        /// <param name="transaction"></param>
        private static void SetPurchaseDetail(SqlConnection con, DataRow Row, IDbTransaction transaction)
        {

            // Reads inside the caller's transaction, so it sees the caller's uncommitted writes,
            // including an earlier line's reduction of the same purchase detail.
            ELBELIA.Model.Mt.Tb_Mt_PurchaseDetail Model4 = con.Query<ELBELIA.Model.Mt.Tb_Mt_PurchaseDetail>(" select * from Tb_Mt_PurchaseDetail where Id=@Id", new { Id = Row["PurchaseDetailId"] }, transaction).SingleOrDefault();
            // Subtracts only when the detail exists and its InCount is positive, and the result is
            // not clamped. InCount 10 minus Quantity 4 stores 6, while InCount 3 minus Quantity 5
            // stores -2. A missing record or an InCount of 0 leaves the table untouched without an
            // error.
            if (Model4 != null && Model4.InCount > 0)
            {
                Model4.InCount = Model4.InCount - AppGlobal.StrToDec(Row["Quantity"].ToString());
                con.Update(Model4, transaction);//采购减去入库数量
                Model4 = null;
            }
        }

        /// <summary>
        /// 设置采购计划表
        /// </summary>
        /// <param name="con"></param>
        /// <param name="Row"></param>
        private static void SetPurchasePlanDetail(SqlConnection con, DataRow Row, IDbTransaction transaction)
        {
            // Follows the same rule as SetPurchaseDetail, applied to the plan detail named by the
            // row's PurchasePlanDetailid column. For example, InCount 8 with Quantity 8 stores 0,
            // and a second line against that detail in the same revoke then finds 0 and changes
            // nothing.
            ELBELIA.Model.Mt.Tb_Mt_PurchasePlanDetail Model4 = con.Query<ELBELIA.Model.Mt.Tb_Mt_PurchasePlanDetail>(" select * from Tb_Mt_PurchasePlanDetail where Id=@Id", new { Id = Row["PurchasePlanDetailid"] }, transaction).SingleOrDefault();
            if (Model4 != null && Model4.InCount > 0)
            {
                Model4.InCount = Model4.InCount - AppGlobal.StrToDec(Row["Quantity"].ToString());
                con.Update(Model4, transaction);//计划采购减去入库数量
                Model4 = null;
            }
        }

        /// <summary>
        /// 入库单撤销，出库=1出库Sql
        /// </summary>
        /// <returns></returns>
        private string RevokeStorage1001(string Id)
        {
            // Follows the same checks, state mapping and write order as RevokeStorage1000 line for
            // line, so modes 1000 and 1001 revoke a stock-in bill identically.
            string output = "true";

            SqlConnection LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr);

            ELBELIA.Model.Mt.Tb_Mt_Storage Model = new ELBELIA.Model.Mt.Tb_Mt_Storage();
            ELBELIA.Model.Mt.Tb_Mt_StorageDetail Model2 = new ELBELIA.Model.Mt.Tb_Mt_StorageDetail();
            // As in mode 1000, the header and the detail lines are read before the transaction and
            // are not re-read inside it.
            Model = LoginSQLConnStr.Query<ELBELIA.Model.Mt.Tb_Mt_Storage>("select * from Tb_Mt_Storage where Id=@Id", new { Id = Id }).SingleOrDefault();

            //检查所有详细中的出库量是不是大于0，如果有则不能撤销
            DataTable dt1 = LoginSQLConnStr.ExecuteReader("select * from View_Tb_Mt_StorageDetail_Filter where StorageId=@StorageId", new { StorageId = Id }).ToDataSet().Tables[0];

            LoginSQLConnStr.Dispose();

            using (LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr))
            {
                LoginSQLConnStr.Open();
                var sqltran = LoginSQLConnStr.BeginTransaction();

                try
                {
                    // A nonzero CheckOut on any line refuses the revoke before any write.
                    foreach (DataRow r in dt1.Rows)
                    {
                        if (AppGlobal.StrToDec(r["CheckOut"].ToString()) != 0)
                        {
                            return "false:" + r["MaterialName"].ToString() + "无法撤销，该项物资已经有出库记录";
                        }
                    }

                    if (CheckStor(LoginSQLConnStr, Id, sqltran))
                    {
                        return "false:无法撤销，该入库单已付款";
                    }
                    if (Model.StorageType == "计划采购") Model.State = "未启动";
                    if (Model.StorageType == "非计划采购") Model.State = "未启动";
                    if (Model.StorageType == "赠送入库") Model.State = "未启动";
                    if (Model.StorageType == "调拨入库") Model.State = "审核不通过";
                    if (Model.StorageType == "盘盈入库") Model.State = "审核不通过";

                    // The header update, audit deletion and per-line stock and purchase
                    // adjustments all share sqltran. The catch undoes them together.
                    LoginSQLConnStr.Update(Model, sqltran);  //更新入库单状态
                    DeleteBussCheck(LoginSQLConnStr, Id, sqltran);//删除该单据的审核记录

                    //计算该入库单对应入库的仓库数量
                    foreach (DataRow r in dt1.Rows)
                    {
                        CalWareStoreCount(LoginSQLConnStr, r["WareHouseId"].ToString(), r["MaterialId"].ToString(), AppGlobal.StrToDec(r["Quantity"].ToString()), sqltran);
                        //update Tb_Mt_PurchasePlanDetail 计划采购减去入库数量
                        if (r["PurchasePlanDetailid"].ToString() != "" && Model.StorageType == "计划采购")//通过计划入库的
                        {
                            SetPurchasePlanDetail(LoginSQLConnStr, r, sqltran);
                        }
                        if (r["PurchaseDetailId"].ToString() != "" && Model.StorageType == "非计划采购")//通过非计划采购入库的
                        {
                            SetPurchaseDetail(LoginSQLConnStr, r, sqltran);
                        }
                    }
                    sqltran.Commit();
                }
                catch (Exception ex)
                {
                    sqltran.Rollback();
                    output = "false:" + ex.Message;
                }
            }

            return output;
        }

        /// <summary>
        /// 入库单撤销，出库=2出库Sql
        /// </summary>
        /// <returns></returns>
        private string RevokeStorage1002(string Id)
        {
            // Unlike modes 1000 and 1001, this mode ignores the CheckOut column. It blocks the
            // revoke when an audited stock-out of the same warehouse and material is dated on or
            // after this bill's receipt date, and it recalculates the weighted average price
            // before the stock counts.
            string output = "true";

            SqlConnection LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr);

            ELBELIA.Model.Mt.Tb_Mt_Storage Model = new ELBELIA.Model.Mt.Tb_Mt_Storage();
            ELBELIA.Model.Mt.Tb_Mt_StorageDetail Model2 = new ELBELIA.Model.Mt.Tb_Mt_StorageDetail();

            //检查还有没有留下物资，有物资则不能撤销
            DataTable dt1 = LoginSQLConnStr.ExecuteReader("select * from View_Tb_Mt_StorageDetail_Filter where StorageId = @StorageId", new { StorageId = Id }).ToDataSet().Tables[0];
            LoginSQLConnStr.Dispose();

            // Runs one query per detail line, each on its own short-lived connection and outside
            // any transaction. For example, a line for material M in warehouse W received on day D
            // is blocked by an audited stock-out detail for M in W dated D or later; one dated the
            // day before does not block it.
            foreach (DataRow r in dt1.Rows)
            {
                LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr);

                DataTable dt2 = LoginSQLConnStr.ExecuteReader("select * from View_Tb_Mt_CheckOutDetail_Filter where WareHouseId = @WareHouseId AND MaterialId = @MaterialId AND ReceiptDate >= @ReceiptDate AND[State] = '已审核'", new { WareHouseId = r["WareHouseId"].ToString(), MaterialId = r["MaterialId"].ToString(), ReceiptDate = r["ReceiptDate"].ToString() }).ToDataSet().Tables[0];

                LoginSQLConnStr.Dispose();

                if (dt2.Rows.Count > 0)
                {
                    return "false:" + r["MaterialName"].ToString() + "无法撤销，该项物资已经有出库记录";
                }
            }

            // From here the work is transactional. The date-based shipment check above is not
            // repeated inside the transaction.
            using (LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr))
            {
                LoginSQLConnStr.Open();
                var sqltran = LoginSQLConnStr.BeginTransaction();

                try
                {
                    // The payment check is the first statement inside the transaction, and its
                    // refusal returns before any write.
                    if (CheckStor(LoginSQLConnStr, Id, sqltran))
                    {
                        return "false:无法撤销，该入库单已付款";
                    }

                    // The header is read here, inside the transaction, rather than before it as in
                    // the other modes. A missing header leaves Model null, and the next line
                    // throws into the rollback.
                    Model = LoginSQLConnStr.Query<ELBELIA.Model.Mt.Tb_Mt_Storage>("select * from Tb_Mt_Storage where Id=@Id", new { Id = Id }, sqltran).SingleOrDefault();

                    if (Model.StorageType == "计划采购") Model.State = "未启动";
                    if (Model.StorageType == "非计划采购") Model.State = "未启动";
                    if (Model.StorageType == "赠送入库") Model.State = "未启动";
                    if (Model.StorageType == "调拨入库") Model.State = "审核不通过";
                    if (Model.StorageType == "盘盈入库") Model.State = "审核不通过";

                    LoginSQLConnStr.Update(Model, sqltran);  //更新入库单状态

                    DeleteBussCheck(LoginSQLConnStr, Id, sqltran);//删除该单据的审核记录

                    // Weighted averages are recomputed for every line before any stock count
                    // changes, all in the same transaction. Two lines for the same warehouse and
                    // material make the procedure run twice for that pair.
                    foreach (DataRow r in dt1.Rows)
                    {
                        CalWeightedAverage(LoginSQLConnStr, r["WareHouseId"].ToString(), r["MaterialId"].ToString(), sqltran);
                    }

                    //计算该入库单对应入库的仓库数量
                    foreach (DataRow r in dt1.Rows)
                    {
                        // After the averages, each line's quantity goes to the stock procedure and
                        // the linked plan or purchase detail is reduced, by the same rules as in
                        // mode 1000.
                        CalWareStoreCount(LoginSQLConnStr, r["WareHouseId"].ToString(), r["MaterialId"].ToString(), AppGlobal.StrToDec(r["Quantity"].ToString()), sqltran);

                        //计划采购减去入库数量
                        if (r["PurchasePlanDetailid"].ToString() != "" && Model.StorageType == "计划采购")//通过计划入库的
                        {
                            SetPurchasePlanDetail(LoginSQLConnStr, r, sqltran);
                        }
                        if (r["PurchaseDetailId"].ToString() != "" && Model.StorageType == "非计划采购")//通过非计划采购入库的
                        {
                            SetPurchaseDetail(LoginSQLConnStr, r, sqltran);
                        }
                    }
                    sqltran.Commit();
                }
                catch (Exception ex)
                {
                    sqltran.Rollback();
                    output = "false:" + ex.Message;
                }

            }

            return output;

        }

        /// <summary>
        /// 计算物资的加权平均值（Tb_Mt_WareStore的MeanPrice字段）
        /// </summary>
        /// <param name="LoginSQLConnStr"></param>
        /// <param name="WareHouseId"></param>
        /// <param name="MaterialId"></param>
        public static void CalWeightedAverage(SqlConnection LoginSQLConnStr, string WareHouseId, string MaterialId, IDbTransaction transaction)
        {
            // Runs Proc_Mt_CalWeightedAverage for one warehouse and material inside the caller's
            // transaction. The affected-row count is ignored, so only an exception signals
            // failure.
            var parm = new DynamicParameters();
            parm.Add("@WareHouseId", WareHouseId);
            parm.Add("@MaterialId", MaterialId);
            int result = LoginSQLConnStr.Execute("Proc_Mt_CalWeightedAverage", parm, transaction, commandType: CommandType.StoredProcedure);
        }

        /// <summary>
        /// 出库单撤销
        /// </summary>
        /// <returns></returns>
        private string RevokeCheckOut(string Id)
        {
            string output = "";
            // Uses the same mode string as stock-in revokes to choose the stock-out variant.
            // Unmatched modes return an empty string.
            string CheckOutModel = Mt_Common.CheckOutModel();

            switch (CheckOutModel)
            {
                case "1000": output = RevokeCheckOut1000(Id); break;
                case "1001": output = RevokeCheckOut1001(Id); break;
                case "1002": output = RevokeCheckOut1002(Id); break;
            }

            return output;
        }

        /// <summary>
        /// 出库单撤销，出库=2出库Sql
        /// </summary>
        /// <returns></returns>
        private string RevokeCheckOut1002(string Id)
        {
            // In this mode a stock-out bill is blocked by later audited stock-in for the same
            // warehouse and material. No stock-in detail's CheckOut figure is adjusted.
            string output = "true";

            SqlConnection LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr);

            ELBELIA.Model.Mt.Tb_Mt_CheckOut Model = new ELBELIA.Model.Mt.Tb_Mt_CheckOut();
            ELBELIA.Model.Mt.Tb_Mt_StorageDetail Model2 = new ELBELIA.Model.Mt.Tb_Mt_StorageDetail();
            // The header is read outside the transaction. If the Id is unknown, Model is null and
            // the first CheckOutType access inside the try throws into the rollback.
            Model = LoginSQLConnStr.Query<ELBELIA.Model.Mt.Tb_Mt_CheckOut>("select * from Tb_Mt_CheckOut where Id=@Id", new { Id = Id }).SingleOrDefault();

            // These are the stock-out detail lines. Each carries the WareHouseId, MaterialId,
            // ReceiptDate and Quantity used below.
            DataTable dt1 = LoginSQLConnStr.ExecuteReader("select * from View_Tb_Mt_CheckOutDetail_Filter where CheckOutId=@CheckOutId", new { CheckOutId = Id }).ToDataSet().Tables[0];

            LoginSQLConnStr.Dispose();

            foreach (DataRow r in dt1.Rows)
            {
                LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr);

                // An audited stock-in detail of the same warehouse and material dated on or after
                // this stock-out line's date blocks the revoke. The message takes the material
                // name from the first stock-in row returned.
                DataTable dt2 = LoginSQLConnStr.ExecuteReader(" select * from View_Tb_Mt_StorageDetail_Filter where WareHouseId=@WareHouseId AND MaterialId=@MaterialId AND ReceiptDate>=@ReceiptDate AND [State]='已审核'", new { WareHouseId = r["WareHouseId"].ToString(), MaterialId = r["MaterialId"].ToString(), ReceiptDate = r["ReceiptDate"].ToString() }).ToDataSet().Tables[0];

                LoginSQLConnStr.Dispose();

                if (dt2.Rows.Count > 0)
                {
                    DataRow r2 = dt2.Rows[0];
                    return "false:" + r2["MaterialName"].ToString() + "无法撤销，该物资已有新的入库数据";
                }
            }

            // The date check above ran outside any transaction. Only the state reset, audit
            // deletion and stock recalculation are transactional.
            using (LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr))
            {
                LoginSQLConnStr.Open();
                var sqltran = LoginSQLConnStr.BeginTransaction();

                try
                {
                    // 领料出库 returns to 未启动, while stock-loss and transfer stock-outs return to
                    // 审核不通过. Other types keep their State, but the row is still rewritten.
                    if (Model.CheckOutType == "领料出库") Model.State = "未启动";
                    if (Model.CheckOutType == "盘亏出库") Model.State = "审核不通过";
                    if (Model.CheckOutType == "调拨出库") Model.State = "审核不通过";

                    LoginSQLConnStr.Update(Model, sqltran);  //更新出库单状态
                    DeleteBussCheck(LoginSQLConnStr, Id, sqltran);//删除该单据的审核记录

                    //计算该出库单对应出库的仓库数量
                    foreach (DataRow r in dt1.Rows)
                    {
                        // Each stock-out line passes its own quantity to the stock procedure
                        // inside the transaction.
                        CalWareStoreCount(LoginSQLConnStr, r["WareHouseId"].ToString(), r["MaterialId"].ToString(), AppGlobal.StrToDec(r["Quantity"].ToString()), sqltran);
                    }

                    sqltran.Commit();
                }
                catch (Exception ex)
                {
                    sqltran.Rollback();
                    output = "false:" + ex.Message;
                }
            }

            return output;
        }

        /// <summary>
        /// 出库单撤销，出库=1出库Sql
        /// </summary>
        /// <returns></returns>
        private string RevokeCheckOut1001(string Id)
        {
            // Modes 1000 and 1001 revoke a stock-out bill with the same steps: give the shipped
            // quantity back to each source stock-in line, reset the state, delete the audit
            // records, then recompute stock.
            string output = "true";

            ELBELIA.Model.Mt.Tb_Mt_CheckOut Model = new ELBELIA.Model.Mt.Tb_Mt_CheckOut();
            ELBELIA.Model.Mt.Tb_Mt_StorageDetail Model2 = new ELBELIA.Model.Mt.Tb_Mt_StorageDetail();

            SqlConnection LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr);

            Model = LoginSQLConnStr.Query<ELBELIA.Model.Mt.Tb_Mt_CheckOut>("select * from Tb_Mt_CheckOut where Id=@Id", new { Id = Id }).SingleOrDefault();

            DataTable dt1 = LoginSQLConnStr.ExecuteReader("select * from View_Tb_Mt_CheckOutDetail_Filter where CheckOutId=@CheckOutId", new { CheckOutId = Id }).ToDataSet().Tables[0];

            LoginSQLConnStr.Dispose();

            using (LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr))
            {
                LoginSQLConnStr.Open();
                var sqltran = LoginSQLConnStr.BeginTransaction();

                try
                {
                    // Each stock-out line names the stock-in detail it shipped from through
                    // StorageDetailId, and that detail's CheckOut is reduced by the line quantity.
                    // The read happens inside the transaction, so two lines of 2 and 3 against one
                    // detail with CheckOut 10 store 8 and then 5. If the stock-in detail is gone,
                    // Model2 is null, the subtraction throws and the whole revoke rolls back.
                    foreach (DataRow r in dt1.Rows)
                    {
                        Model2 = LoginSQLConnStr.Query<ELBELIA.Model.Mt.Tb_Mt_StorageDetail>("select * from Tb_Mt_StorageDetail where Id=@Id", new { Id = r["StorageDetailId"] }, sqltran).SingleOrDefault();
                        Model2.CheckOut = Model2.CheckOut - AppGlobal.StrToDec(r["Quantity"].ToString());
                        LoginSQLConnStr.Update(Model2, sqltran);  //更新入库明细中的已出库量
                    }

                    if (Model.CheckOutType == "领料出库") Model.State = "未启动";
                    if (Model.CheckOutType == "盘亏出库") Model.State = "审核不通过";
                    if (Model.CheckOutType == "调拨出库") Model.State = "审核不通过";

                    // The CheckOut give-back above and this header update commit together, or
                    // neither does.
                    LoginSQLConnStr.Update(Model, sqltran);  //更新出库单状态
                    DeleteBussCheck(LoginSQLConnStr, Id, sqltran);//删除该单据的审核记录

                    //计算该出库单对应出库的仓库数量
                    foreach (DataRow r in dt1.Rows)
                    {
                        CalWareStoreCount(LoginSQLConnStr, r["WareHouseId"].ToString(), r["MaterialId"].ToString(), AppGlobal.StrToDec(r["Quantity"].ToString()), sqltran);
                    }
                    sqltran.Commit();
                }
                catch (Exception ex)
                {
                    sqltran.Rollback();
                    output = "false:" + ex.Message;
                }
            }
            return output;
        }

        /// <summary>
        /// 出库单撤销，出库=0出库Sql
        /// </summary>
        /// <returns></returns>
        private string RevokeCheckOut1000(string Id)
        {
            // Follows the same steps and order as RevokeCheckOut1001.
            string output = "true";


            ELBELIA.Model.Mt.Tb_Mt_CheckOut Model = new ELBELIA.Model.Mt.Tb_Mt_CheckOut();
            ELBELIA.Model.Mt.Tb_Mt_StorageDetail Model2 = new ELBELIA.Model.Mt.Tb_Mt_StorageDetail();

            SqlConnection LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr);

            Model = LoginSQLConnStr.Query<ELBELIA.Model.Mt.Tb_Mt_CheckOut>("select * from Tb_Mt_CheckOut where Id=@Id", new { Id = Id }).SingleOrDefault();

            ELBELIA.BLL.Mt.Bll_Tb_Mt_CheckOutDetail Bll1 = new ELBELIA.BLL.Mt.Bll_Tb_Mt_CheckOutDetail();

            // These are the stock-out detail lines, read before the transaction. Their
            // StorageDetailId and Quantity drive the give-back loop.
            DataTable dt1 = LoginSQLConnStr.ExecuteReader("select * from View_Tb_Mt_CheckOutDetail_Filter where CheckOutId=@CheckOutId", new { CheckOutId = Id }).ToDataSet().Tables[0];

            LoginSQLConnStr.Dispose();

            using (LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr))
            {
                LoginSQLConnStr.Open();
                var sqltran = LoginSQLConnStr.BeginTransaction();

                try
                {
                    // Reduces each source stock-in detail's CheckOut by the line quantity inside
                    // the transaction, before the state change and audit deletion. A missing
                    // source detail throws and rolls everything back.
                    foreach (DataRow r in dt1.Rows)
                    {
                        Model2 = LoginSQLConnStr.Query<ELBELIA.Model.Mt.Tb_Mt_StorageDetail>("select * from Tb_Mt_StorageDetail where Id=@Id", new { Id = r["StorageDetailId"] }, sqltran).SingleOrDefault();
                        Model2.CheckOut = Model2.CheckOut - AppGlobal.StrToDec(r["Quantity"].ToString());
                        LoginSQLConnStr.Update(Model2, sqltran);  //更新入库明细中的已出库量
                    }

                    if (Model.CheckOutType == "领料出库") Model.State = "未启动";
                    if (Model.CheckOutType == "盘亏出库") Model.State = "审核不通过";
                    if (Model.CheckOutType == "调拨出库") Model.State = "审核不通过";

                    LoginSQLConnStr.Update(Model, sqltran);  //更新出库单状态
                    DeleteBussCheck(LoginSQLConnStr, Id, sqltran);//删除该单据的审核记录

                    //计算该出库单对应出库的仓库数量
                    foreach (DataRow r in dt1.Rows)
                    {
                        // Ends like the other stock-out modes: one stock-procedure call per line,
                        // then commit.
                        CalWareStoreCount(LoginSQLConnStr, r["WareHouseId"].ToString(), r["MaterialId"].ToString(), AppGlobal.StrToDec(r["Quantity"].ToString()), sqltran);
                    }
                    sqltran.Commit();
                }
                catch (Exception ex)
                {
                    sqltran.Rollback();
                    output = "false:" + ex.Message;
                }
            }
            return output;
        }

        /// <summary>
        /// 删除单据的审核信息
        /// </summary>
        /// <returns></returns>
        public void DeleteBussCheck(SqlConnection LoginSQLConnStr, string BussId, IDbTransaction transaction)
        {
            // Runs Proc_Mt_DeleteBussCheck with a document Id inside the caller's transaction. The
            // stock-in, stock-out, plan and purchase revokes each pass their own document Id. A
            // result of zero affected rows is not treated as an error.
            var parm = new DynamicParameters();
            parm.Add("@Id", BussId);

            int result = LoginSQLConnStr.Execute("Proc_Mt_DeleteBussCheck", parm, transaction, commandType: CommandType.StoredProcedure);
        }

        /// <summary>
        /// 更新物资总库存
        /// </summary>
        /// <param name="WareHouseId"></param>
        /// <param name="MaterialId"></param>
        /// <param name="Quantity"></param>
        public static void CalWareStoreCount(SqlConnection LoginSQLConnStr, string WareHouseId, string MaterialId, decimal Quantity, IDbTransaction transaction)
        {
            // Runs Proc_Mt_CalWareStoreCount inside the caller's transaction with a warehouse, a
            // material and a quantity. Every revoke path passes the detail line's Quantity, and
            // the returned row count is discarded.
            var parm = new DynamicParameters();
            parm.Add("@WareHouseId", WareHouseId);
            parm.Add("@MaterialId", MaterialId);
            parm.Add("@Quantity", Quantity);

            int result = LoginSQLConnStr.Execute("Proc_Mt_CalWareStoreCount", parm, transaction, commandType: CommandType.StoredProcedure);
        }

        /// <summary>
        ///  撤销入出库记录列表元素
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string ReceiptRevokeList(DataTable Data)
        {
            int PageCount, TotalCount;

            // Expects one row carrying the filter fields plus page and rows for paging. A missing
            // column throws.
            DataRow Row = Data.Rows[0];

            string strWhere = "";

            // Every fragment starts with " AND", so the pieces can be combined in any mix. Only
            // warehouses whose RoleCode in Tb_Mt_Permissions occurs inside the login role string
            // are listed. Single quotes are stripped from that string because it is pasted into
            // the SQL text. CHARINDEX matches substrings, so a code contained in a longer listed
            // code also matches.
            strWhere += " AND WareHouseId IN(SELECT DISTINCT WareHouseId FROM Tb_Mt_Permissions WHERE CHARINDEX(RoleCode, '" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";

            // A DataRow indexer returns DBNull rather than null for an empty value, so this
            // condition is always added. Empty input gives LIKE '%%', which matches any non-null
            // value.
            if (Row["WareHouseName"] != null)
            {
                strWhere += " AND WareHouseName  LIKE '%" + AppGlobal.ChkStr(Row["WareHouseName"].ToString()) + "%'";
            }
            if (Row["UserName"] != null)
            {
                strWhere += " AND UserName  LIKE '%" + AppGlobal.ChkStr(Row["UserName"].ToString()) + "%'";
            }

            if (Row["ReceiptSign"] != null)
            {
                strWhere += " AND ReceiptSign  LIKE '%" + AppGlobal.ChkStr(Row["ReceiptSign"].ToString()) + "%'";
            }
            // Date bounds are added only for non-empty input. They are compared as quoted text,
            // and both bounds are inclusive.
            if (Row["ReceiptStartDate"].ToString() != "")
            {
                strWhere += " AND ReceiptDate>='" + AppGlobal.ChkStr(Row["ReceiptStartDate"].ToString()) + "'";
            }
            if (Row["ReceiptEndDate"].ToString() != "")
            {
                strWhere += " AND ReceiptDate<='" + AppGlobal.ChkStr(Row["ReceiptEndDate"].ToString()) + "'";
            }

            // Pages through View_Tb_Mt_ReceiptRevoke_Filter sorted by ReceiptDate with key column
            // Id, using the row's page and rows values. The page and total counts are returned,
            // but only the DataSet becomes grid JSON.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out TotalCount, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "ReceiptDate", 1, "View_Tb_Mt_ReceiptRevoke_Filter", "Id");
            string output = JSONHelper.ToEasyUiGrid(ds);

            return output;
        }

        /// <summary>
        /// 检查是否已经付款（付款则不能撤销）
        /// </summary>
        /// <param name="Id">入库单id</param>
        /// <returns></returns>
        private bool CheckStor(SqlConnection con, string Id,IDbTransaction transaction)
        {
            // Matches StorageId by substring because one invoice's StorageId can hold several
            // stock-in Ids separated by commas, which GetBillList splits the same way.
            var sql = "select * from Tb_Mt_BillInfo where StorageId like '%' + @StorageId + '%' and IsDelete=0";
            var ls = con.Query<Tb_Mt_BillInfo>(sql, new { StorageId = Id }, transaction).ToList();
            // Only the first matching invoice is examined, and with no ORDER BY it is whichever
            // row the database returns first. The method returns true when that invoice has
            // IsPayment 0, and false when no invoice matches or the first has any other IsPayment
            // value.
            if (ls.Count > 0 && ls[0].IsPayment == 0)
            {
                return true;
            }
            return false;
        }

        #region 获取发票列表
        /// <summary>
        /// 获取发票列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string GetBillList(DataTable Data)
        {
            int PageCount, TotalCount;

            DataRow Row = Data.Rows[0];

            // Deleted invoices are always excluded. Each other filter is added only when its field
            // is non-empty.
            string strWhere = " and IsDelete=0  ";

            if (Row["BillNum"].ToString() != "")//发票编号
            {
                strWhere += " AND BillNum  LIKE '%" + AppGlobal.ChkStr(Row["BillNum"].ToString()) + "%'";
            }
            if (Row["BillDate"].ToString() != "")
            {
                strWhere += " AND BillDate = '" + AppGlobal.ChkStr(Row["BillDate"].ToString()) + "'";
            }
            if (Row["SupplierName"].ToString() != "")//发票开具单位名称
            {
                strWhere += " AND SupplierName  LIKE '%" + AppGlobal.ChkStr(Row["SupplierName"].ToString()) + "%'";
            }
            if (Row["StorageId"].ToString() != "")//入库单编号
            {
                strWhere += " AND StorageId  like '%" + AppGlobal.ChkStr(Row["StorageId"].ToString()) + "%'";
            }
            if (Row["BillPrice"].ToString() != "")//金额
            {
                decimal billPrice;
                // The amount filter is added only if the text parses as a number in the invariant
                // culture. It is written back in the invariant culture, so "1,234.50" becomes
                // BillPrice =1234.50, while non-numeric text such as "abc" adds no filter.
                if (decimal.TryParse(Row["BillPrice"].ToString().Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out billPrice))
                {
                    strWhere += " AND BillPrice =" + billPrice.ToString(CultureInfo.InvariantCulture);
                }
            }
            if (Row["IsPayment"].ToString() != "")//是否付款
            {
                int isPayment;
                // The IsPayment filter applies only when the text parses as an integer. Other text
                // is ignored rather than rejected.
                if (int.TryParse(Row["IsPayment"].ToString().Trim(), out isPayment))
                {
                    strWhere += " AND IsPayment=" + isPayment.ToString(CultureInfo.InvariantCulture);
                }
            }

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out TotalCount, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "BillDate", 1, "Tb_Mt_BillInfo", "Id");

            string output = "";

            // The ReceiptSign column is added only when the page has rows. An empty page is
            // serialized without that column.
            if (ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)//入库单编列查询
            {
                SqlConnection LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr);

                ds.Tables[0].Columns.Add("ReceiptSign");
                foreach (DataRow r in ds.Tables[0].Rows)
                {
                    // For example, StorageId "S1,,S2" splits into S1, an empty entry that is
                    // skipped, and S2. If both stock-in bills exist with signs R1 and R2, the
                    // column becomes "R1,R2". Unknown Ids are skipped, and one query runs per Id.
                    string storageIds = r["StorageId"].ToString();

                    string[] sIds = storageIds.Split(',');

                    string RSign = "";

                    foreach (string sId in sIds)
                    {
                        if (sId != "")
                        {
                            ELBELIA.Model.Mt.Tb_Mt_Storage Model2 = LoginSQLConnStr.Query<ELBELIA.Model.Mt.Tb_Mt_Storage>("select * from Tb_Mt_Storage where Id=@Id", new { Id = sId }).SingleOrDefault();

                            if (Model2 != null)
                            {
                                RSign += Model2.ReceiptSign + ",";
                            }
                        }
                    }
                    // Drops the trailing comma left by the loop. When no stock-in bill was found,
                    // the column stays empty.
                    r["ReceiptSign"] = RSign.Length > 0 ? RSign.Substring(0, RSign.Length - 1) : RSign;
                }

            }
            output = JSONHelper.ToEasyUiGrid(ds);
            return output;
        }
        #endregion

        #region 保存发票
        /// <summary>
        /// 保存发票
        /// </summary>
        /// <param name="dt">发票model</param>
        /// <returns></returns>
        private string SaveBill(DataTable dt)
        {
            DataRow dataRow = dt.Rows[0];
            if (dataRow != null)
            {
                string result = "true";
                string opType = dataRow["HidOpType"].ToString();
                Bll_Tb_Mt_BillInfo bll = new Bll_Tb_Mt_BillInfo();

                // The row's columns are mapped onto a Tb_Mt_BillInfo by BaseModel.ToModel.
                // IsDelete is forced to 0, so both an added and an edited invoice are live.
                Tb_Mt_BillInfo billInfo = BaseModel<ELBELIA.Model.Mt.Tb_Mt_BillInfo>.ToModel(dataRow);

                billInfo.IsDelete = 0;//未删除

                try
                {
                    IDbConnection con = new SqlConnection(Bp.LoginSQLConnStr);
                    // An add inserts the invoice with a new Guid Id only when no live invoice's
                    // StorageId contains this StorageId text. When one does, nothing is inserted
                    // and the method still returns "true".
                    if (opType == "add")
                    {
                        if (CheckStorage(billInfo.StorageId))
                        {
                            billInfo.Id = Guid.NewGuid().ToString();

                            con.Insert(billInfo);
                        }
                    }
                    // An edit updates the row whose Id was mapped from the input. Any HidOpType
                    // other than add or edit does nothing and returns "true".
                    if (opType == "edit")
                    {
                        con.Update(billInfo);
                    }
                }
                catch (Exception ex)
                {
                    // Failures return the bare exception message, without the "false:" prefix used
                    // by the revoke methods.
                    result = ex.Message;
                }

                return result;
            }
            else
            {
                return "操作错误";
            }
        }
        #endregion

        #region 检查入库单编号已增加发票
        /// <summary>
        /// 检查入库单编号已增加发票
        /// </summary>
        /// <param name="storageId">入库单编号</param>
        /// <returns></returns>
        private bool CheckStorage(string storageId)
        {

            IDbConnection con = new SqlConnection(Bp.LoginSQLConnStr);
            // Returns false when any live invoice's StorageId contains the given text, and true
            // otherwise. The whole string is the pattern, so for "S1,S2" an invoice holding
            // "S1,S2,S3" matches, while one holding "S2,S1" does not.
            string sql = "select * from Tb_Mt_BillInfo where StorageId like '%' + @StorageId + '%' and IsDelete=0";
            List<Tb_Mt_BillInfo> lis = con.Query<Tb_Mt_BillInfo>(sql, new { StorageId = storageId }).ToList();
            if (lis.Count > 0)
            {
                return false;
            }
            return true;
        }
        #endregion

        #region 删除发票信息
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="dt">详细表</param>
        /// <returns></returns>
        private string Del(DataTable dt)
        {
            DataRow dataRow = dt.Rows[0];
            if (dataRow != null)
            {
                string result = "true";
                Bll_Tb_Mt_BillInfo bll = new Bll_Tb_Mt_BillInfo();

                try
                {
                    // Deletes the invoice through Bll_Tb_Mt_BillInfo using the row's Id. Success
                    // returns "true", and any exception returns its bare message.
                    bll.Delete(dataRow["Id"].ToString()); //删除关联详细
                }
                catch (Exception ex)
                {
                    result = ex.Message;
                }

                return result;
            }
            else
            {
                return "操作错误";
            }
        }
        #endregion

        #region 获取物资出入库账单列表（扎帐用）
        /// <summary>
        /// 获取物资出入库账单列表（扎帐用）
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string CheckAccountList(DataRow Row)
        {
            int PageCount, TotalCount;

            string strWhere = "";

            // Applies the same warehouse-permission restriction as ReceiptRevokeList, built from
            // the login role string.
            strWhere += " AND WareHouseId IN(SELECT DISTINCT WareHouseId FROM Tb_Mt_Permissions WHERE CHARINDEX(RoleCode, '" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";

            if (Row["WareHouseName"] != null)
            {
                strWhere += " AND WareHouseName  LIKE '%" + AppGlobal.ChkStr(Row["WareHouseName"].ToString()) + "%'";
            }
            // IsCheckAccount filters only when it parses as an integer. Other text adds no
            // condition.
            if (Row["IsCheckAccount"].ToString() != "")
            {
                int isCheckAccount;
                if (int.TryParse(Row["IsCheckAccount"].ToString(), out isCheckAccount))
                {
                    strWhere += " AND IsCheckAccount =" + isCheckAccount.ToString();
                }
            }

            // BillType "0" restricts to stock-in bills and "1" to stock-out bills. Any other
            // non-empty value adds no condition.
            if (Row["BillType"].ToString() != "")
            {
                if (Row["BillType"].ToString() == "0")
                {
                    strWhere += " AND InOutMethod ='入库'";  //入库单
                }
                else if (Row["BillType"].ToString() == "1")
                {
                    strWhere += " AND InOutMethod ='出库'";  //出库单
                }
            }
            if (Row["ReceiptSign"] != null)
            {
                strWhere += " AND ReceiptSign  LIKE '%" + AppGlobal.ChkStr(Row["ReceiptSign"].ToString()) + "%'";
            }
            if (Row["ReceiptStartDate"].ToString() != "")
            {
                strWhere += " AND ReceiptDate>='" + AppGlobal.ChkStr(Row["ReceiptStartDate"].ToString()) + "'";
            }
            if (Row["ReceiptEndDate"].ToString() != "")
            {
                strWhere += " AND ReceiptDate<='" + AppGlobal.ChkStr(Row["ReceiptEndDate"].ToString()) + "'";
            }

            // Pages through View_Tb_Mt_BillCheckAccount_Filter sorted by ReceiptDate, with the
            // same paging inputs as the other lists.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out TotalCount, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "ReceiptDate", 1, "View_Tb_Mt_BillCheckAccount_Filter", "Id");

            string output = JSONHelper.ToEasyUiGrid(ds);

            return output;

        }
        #endregion

        #region 执行物资出入库账单扎帐操作
        /// <summary>
        /// 执行物资出入库账单扎帐操作
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string CheckAccount(DataRow Row)
        {
            // datastr holds comma-separated items of the form Id|InOutMethod|closing state. For
            // example, "A|入库|0,B|出库|1" closes A with type code 0 and skips B, which is already
            // closed.
            string[] strData = Row["datastr"].ToString().Split(',');

            try
            {
                SqlConnection LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr);
                LoginSQLConnStr.Open();
                // The loop runs without a transaction, so when an item fails, earlier items stay
                // closed while the method reports failure. An empty datastr yields one empty item
                // with no third part, so it fails at once.
                foreach (var item in strData)
                {
                    string[] strs = item.Split('|');//单据id--单据类型--扎帐状态
                    // Only items not yet closed (state "0") are sent. An InOutMethod other than 入库
                    // or 出库 is skipped.
                    if (strs[2] == "0")
                    {
                        if (strs[1] == "入库")//出入库方式:入库；单据类型：入库0
                        {
                            // The type code is appended as a literal, 0 for stock-in and 1 for
                            // stock-out. Only the bill Id is a bound parameter.
                            LoginSQLConnStr.Execute("exec Proc_Tb_Mt_BillCheckAccount_ADD @SCId," + 0.ToString(), new { SCId = strs[0] });
                        }
                        else if (strs[1] == "出库")
                        {
                            LoginSQLConnStr.Execute("exec Proc_Tb_Mt_BillCheckAccount_ADD @SCId," + 1.ToString(), new { SCId = strs[0] });
                        }
                    }
                }
                LoginSQLConnStr.Close();
                LoginSQLConnStr.Dispose();
                return "true";
            }
            catch
            {
                // Any exception, including an item with fewer than three parts, produces this
                // message.
                return "false:添加异常";
            }
        }
        #endregion

        #region 取消物资出入库账单扎帐操作
        /// <summary>
        /// 取消物资出入库账单扎账操作
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string CancelCheckAccount(DataRow Row)
        {
            // Uses the same Id|InOutMethod|state item format as CheckAccount, comma-separated.
            string[] strData = Row["datastr"].ToString().Split(',');
            try
            {
                SqlConnection LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr);
                LoginSQLConnStr.Open();
                foreach (var item in strData)
                {
                    string[] strs = item.Split('|');//单据id--单据类型--扎帐状态
                    // Cancels only items currently closed (state "1") by soft-deleting every
                    // closing record for that Id. Once cancelled, Revoke no longer finds a live
                    // record and can run for the bill.
                    if (strs[2] == "1")
                    {
                        LoginSQLConnStr.Execute("update Tb_Mt_BillCheckAccount set IsDelete=1 where SCId=@SCId", new { SCId = strs[0] });
                    }
                }
                LoginSQLConnStr.Close();
                LoginSQLConnStr.Dispose();
                return "true";
            }
            catch
            {
                // Failures report the same text as CheckAccount. Items processed before the
                // failure stay cancelled.
                return "false:添加异常";
            }
        }
        #endregion

        #region  采购撤销
        /// <summary>
        /// 采购撤销列表元素
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string PurchaseReceiptList(DataTable Data)
        {
            int PageCount, TotalCount;

            DataRow Row = Data.Rows[0];

            string strWhere = "";

            // PurchaseType is an exact match added only when non-empty. The name and number LIKE
            // filters are added even for empty input.
            if (Row["PurchaseType"] != null && Row["PurchaseType"].ToString() != "")
            {
                strWhere += " AND PurchaseType = '" + AppGlobal.ChkStr(Row["PurchaseType"].ToString()) + "'";
            }
            if (Row["UserName"] != null)
            {
                strWhere += " AND UserName  LIKE '%" + AppGlobal.ChkStr(Row["UserName"].ToString()) + "%'";
            }

            // The ReceiptSign input filters the PurchaseNum column, and the date inputs filter
            // PurchaseDate, both bounds inclusive.
            if (Row["ReceiptSign"] != null)
            {
                strWhere += " AND PurchaseNum  LIKE '%" + AppGlobal.ChkStr(Row["ReceiptSign"].ToString()) + "%'";
            }
            if (Row["ReceiptStartDate"].ToString() != "")
            {
                strWhere += " AND PurchaseDate>='" + AppGlobal.ChkStr(Row["ReceiptStartDate"].ToString()) + "'";
            }
            if (Row["ReceiptEndDate"].ToString() != "")
            {
                strWhere += " AND PurchaseDate<='" + AppGlobal.ChkStr(Row["ReceiptEndDate"].ToString()) + "'";
            }

            // Pages through View_Tb_Mt_PurchaseReceiptRevoke_Filter sorted by PurchaseDate.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out TotalCount, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "PurchaseDate", 1, "View_Tb_Mt_PurchaseReceiptRevoke_Filter", "Id");
            string output = JSONHelper.ToEasyUiGrid(ds);

            return output;
        }

        /// <summary>
        /// Routes by PurchaseType. 采购计划 revokes a purchase plan, the five purchase types share
        /// RevokePurchase with the type passed along, and any other type returns an empty string.
        /// </summary>
        private string PurchaseRevoke(DataTable Data)
        {
            string output = "";

            DataRow Row = Data.Rows[0];
            string PurchaseType = Row["PurchaseType"].ToString();

            switch (PurchaseType)
            {
                case "采购计划": output = RevokePlanPurchase(Row["Id"].ToString()); break;
                case "计划采购": output = RevokePurchase(Row["Id"].ToString(), PurchaseType); break;
                case "零星采购": output = RevokePurchase(Row["Id"].ToString(), PurchaseType); break;
                case "紧急采购": output = RevokePurchase(Row["Id"].ToString(), PurchaseType); break;
                case "专项采购": output = RevokePurchase(Row["Id"].ToString(), PurchaseType); break;
                case "集中采购": output = RevokePurchase(Row["Id"].ToString(), PurchaseType); break;
            }

            return output;
        }

        /// <summary>
        /// Refuses when the plan is missing, when the user lacks permission for any receiving
        /// warehouse of the purchases linked to the plan, or when any linked plan detail already
        /// has received quantity. Otherwise it deletes the plan's audit records and sets it to 未启动
        /// in one transaction.
        /// </summary>
        private string RevokePlanPurchase(string PlanId)
        {
            string output = "true";

            //删除审核信息并恢复为未启动
            SqlConnection LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr);
            var plan = LoginSQLConnStr.Query<Tb_Mt_PurchasePlan>("select * from Tb_Mt_PurchasePlan where Id=@Id", new { Id = PlanId }).SingleOrDefault();
            // Also refuses a found row whose Id is an empty string.
            if (plan == null || plan.Id == "")
            {
                return "false:无法撤销,未找到此计划采购";
            }

            // Walks plan, plan details, purchase details and purchases to collect each distinct
            // receiving warehouse, then keeps only warehouses outside the permitted set. Two such
            // warehouses named W1 and W2 appear in the refusal as "W1,W2".
            var sql = "select Name from Tb_Mt_WareHouse where Id in (select InWareHouseId from(select DISTINCT p.InWareHouseId from Tb_Mt_PurchasePlan as pp left join Tb_Mt_PurchasePlanDetail as ppd on pp.Id = ppd.PlanId";
            sql += " left join Tb_Mt_PurchaseDetail as pd on pd.Id=ppd.PurchaseDetailId  left join Tb_Mt_Purchase as p on p.Id=pd.PurchaseId where pp.Id = @PlanId) as a where a.InWareHouseId not in ";
            sql += "(SELECT DISTINCT WareHouseId FROM Tb_Mt_Permissions WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0))";
            List<string> warelist = LoginSQLConnStr.Query<string>(sql, new { PlanId = PlanId }).ToList();

            if (warelist.Count > 0)
            {
                return "false:无法撤销,你没有仓库：" + string.Join(",", warelist) + "的权限";
            }

            // Inner joins keep only plan details linked to an existing purchase detail, purchase
            // and material. A null InCount reads as 0.
            var sql1 = "select u.PurchaseNum,m.Name,p.Id,ISNULL( p.InCount,0) as InCount from Tb_Mt_PurchasePlanDetail as p inner join Tb_Mt_PurchaseDetail as d on p.PurchaseDetailId = d.Id inner join Tb_Mt_Purchase as u on u.Id = d.PurchaseId inner join Tb_Mt_Material as m on d.MaterialId = m.Id where p.PlanId=@PlanId";
            var dt = LoginSQLConnStr.ExecuteReader(sql1, new { PlanId = plan.Id }).ToDataSet();//找出采购计划的申请单

            LoginSQLConnStr.Dispose();
            using (LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr))
            {
                LoginSQLConnStr.Open();
                var sqltran = LoginSQLConnStr.BeginTransaction();
                try
                {
                    // The received-quantity check runs inside the transaction but before any
                    // write, so its refusal leaves nothing to undo. Any positive InCount blocks
                    // the revoke; even 0.5 received is enough.
                    if (dt != null && dt.Tables[0].Rows.Count > 0)
                    {
                        foreach (DataRow dr in dt.Tables[0].Rows)
                        {
                            if (AppGlobal.StrToDec(dr["InCount"].ToString()) > 0)//该采购订单已经入库
                            {
                                return "false:无法撤销,采购申请单：" + dr["PurchaseNum"]?.ToString() + "中,物资：" + dr["Name"]?.ToString() + "已入库！";
                            }
                        }
                    }
                    //删除审核信息
                    DeleteBussCheck(LoginSQLConnStr, plan.Id, sqltran);
                    // The state is set on the plan object loaded at the start, outside this
                    // transaction, and the whole row is written back.
                    plan.State = "未启动";
                    LoginSQLConnStr.Update<Tb_Mt_PurchasePlan>(plan, sqltran);
                    sqltran.Commit();
                }
                catch (Exception ex)
                {
                    sqltran.Rollback();
                    output = "false:出现错误，" + ex.Message;
                }
            }
            return output;
        }

        /// <summary>
        /// DetailId is used as the Tb_Mt_Purchase Id in every query and in the final update.
        /// </summary>
        private string RevokePurchase(string DetailId, string PurchaseType)
        {
            string output = "true";

            //删除审核信息并恢复为未启动
            SqlConnection LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr);

            // Performs the same warehouse-permission check as RevokePlanPurchase, over the detail
            // lines of this one purchase.
            var sql = "select Name from Tb_Mt_WareHouse where Id in (select InWareHouseId from(select DISTINCT InWareHouseId from Tb_Mt_PurchaseDetail as pd left join Tb_Mt_Purchase as p on p.Id=pd.PurchaseId";
            sql += " where pd.PurchaseId=@PurchaseId) as a where a.InWareHouseId not in ";
            sql += "(SELECT DISTINCT WareHouseId FROM Tb_Mt_Permissions WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0))";
            List<string> warelist = LoginSQLConnStr.Query<string>(sql, new { PurchaseId = DetailId }).ToList();
            if (warelist.Count > 0)
            {
                return "false:无法撤销,你没有仓库：" + string.Join(",", warelist) + "的权限";
            }
            // For 计划采购, the revoke is blocked by a plan detail that points at any of this
            // purchase's detail lines and whose plan is 已审核. The message names the first such
            // plan.
            if (PurchaseType == "计划采购")
            {
                string strsql = "select d.*,p.PlanNum from Tb_Mt_PurchasePlanDetail as d inner join Tb_Mt_PurchasePlan as p on p.Id = d.PlanId  where d.PurchaseDetailId in (select Id from Tb_Mt_PurchaseDetail where PurchaseId=@PurchaseId) and p.State = '已审核'";
                var dt = LoginSQLConnStr.ExecuteReader(strsql, new { PurchaseId = DetailId }).ToDataSet();//找出采购计划的申请单
                if (dt != null || dt.Tables.Count > 0)
                {
                    if (dt.Tables[0].Rows.Count > 0)
                    {
                        return "false:无法撤销，计划采购单：" + dt.Tables[0].Rows[0]["PlanNum"]?.ToString() + "已审核";
                    }
                }
            }
            else
            {
                // For the other four types, the revoke is blocked by a linked stock-in detail
                // whose stock-in bill has State 未启动. The message names that bill's ReceiptSign.
                string strsql = "select d.*,p.ReceiptSign from Tb_Mt_StorageDetail as d inner join Tb_Mt_Storage as p on p.Id = d.StorageId where d.PurchaseDetailId in (select Id from Tb_Mt_PurchaseDetail where PurchaseId = @PurchaseId) and p.State = '未启动'";
                var dt = LoginSQLConnStr.ExecuteReader(strsql, new { PurchaseId = DetailId }).ToDataSet();//找出关联的入库单
                if (dt != null || dt.Tables.Count > 0)
                {
                    if (dt.Tables[0].Rows.Count > 0)
                    {
                        return "false:无法撤销，入库单：" + dt.Tables[0].Rows[0]["ReceiptSign"]?.ToString() + "已审核";
                    }
                }
            }
            LoginSQLConnStr.Dispose();
            // Audit deletion and the state reset share one transaction, so either both apply or
            // neither does.
            using (LoginSQLConnStr = new SqlConnection(Bp.LoginSQLConnStr))
            {
                LoginSQLConnStr.Open();
                var sqltran = LoginSQLConnStr.BeginTransaction();
                try
                {
                    //删除审核信息并撤销审核
                    DeleteBussCheck(LoginSQLConnStr, DetailId, sqltran);
                    // Clears Memo to an empty string and sets State to 未启动. The scalar result is
                    // unused, and an Id with no row updates nothing without raising an error.
                    LoginSQLConnStr.ExecuteScalar("update Tb_Mt_Purchase set Memo='' ,State='未启动' where Id=@Id", new { Id = DetailId }, sqltran);

                    sqltran.Commit();
                }
                catch (Exception ex)
                {
                    sqltran.Rollback();
                    output = "false:" + ex.Message;
                }
            }
            return output;
        }
        #endregion
    }
}
