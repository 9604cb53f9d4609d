/*
 * Answers the RoomRental page's requests. Operate takes an operation name and a DataTable whose
 * first row carries the request fields, then calls the handler for that name with either that row
 * or the whole table. The handlers shown cover house-key registration and key borrowing,
 * renovation change records, goods release records, and searches over renovation, acceptance and
 * patrol records. Search handlers build an SQL WHERE fragment from whichever request columns are
 * present and non-empty. They escape text with QuoteSqlText and numbers with ToSqlNumber, and hand
 * the fragment, view name and paging fields to BaseGetData.GetList, which produces grid or table
 * JSON. Delete and save handlers report the outcome as "0"/"-1" or as Chinese success/failure
 * text.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using BusinessRule;
using BusinessRule.BASE;
using HM.Model;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using System.Data.OleDb;
using DBComTables;
using TWTools;
using Dapper;
using DapperExtensions;

namespace Libraries
{
    public partial class RoomRental : PubInfo
    {
        /// <summary>
        /// 操作类型
        /// </summary>
        /// <param name="OpType">String:欲执行的操作类型</param>
        /// <param name="Data">Array:数据集</param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            // An OpType that matches no case leaves ret as an empty string, so the caller gets ""
            // back and no exception is raised.
            string ret = "";
            EasyUiTree tree = new EasyUiTree();
            DataSet ds = new DataSet();
            string CheckOrderID;
            // Rows[0] is read before the switch, so an empty table throws IndexOutOfRangeException
            // for every OpType, including cases whose handler takes the whole table.
            DataRow row = Data.Rows[0];
            System.Text.StringBuilder sb;
            int idx, idx2;
            // Labels are matched exactly and case-sensitively. The decoration-group and
            // entrust-type cases pass only the first row. The other cases pass the whole table,
            // and the handlers in this file use it to check which columns were sent before reading
            // them.
            switch (OpType)
            {
                case "GetModelByIDSingleDecoration"://根据装修组单个登录
                    ret = GetModelByIDSingleDecoration(row);
                    break;
                case "EditSingleDecoration":
                    ret = EditSingleDecoration(row);//添加/编辑装修组
                    break;
                case "DelSingleDecoration"://删除装修组
                    ret = DelSingleDecoration(row);
                    break;
                case "EditSingleDecorationStaff"://添加/编辑装修组成员
                    ret = EditSingleDecorationStaff(row);
                    break;
                case "GetListSingleDecorationStaff"://查询装修组成员
                    ret = GetListSingleDecorationStaff(row);
                    break;
                case "DelSingleDecorationStaff"://删除装修组成员
                    ret = DelSingleDecorationStaff(row);
                    break;
                case "EditSingleDecorationMaterial"://添加/编辑装修材料供应商
                    ret = EditSingleDecorationMaterial(row);
                    break;
                case "GetListSingleDecorationMaterial"://加载装修材料供应商
                    ret = GetListSingleDecorationMaterial(row);
                    break;
                case "DelSingleDecorationMaterial"://删除装修材料供应商
                    ret = DelSingleDecorationMaterial(row);
                    break;
                case "RoomRentalSettingList":
                    ret = RoomRentalSettingList(Data);
                    break;
                case "RoomRentalSettingIns":
                    ret = RoomRentalSettingIns(Data);
                    break;
                case "LeaseContractNewFilterList"://合同相关
                    ret = LeaseContractNewFilterList(Data);
                    break;
                case "LeaseRoomList":
                    ret = LeaseRoomList(Data);
                    break;
                case "LeaseRoomCostStanList":
                    ret = LeaseRoomCostStanList(Data);
                    break;
                case "LeaseCustomerLive":
                    ret = LeaseCustomerLive(Data);
                    break;
                case "LeaseCustomerLiveHis":
                    ret = LeaseCustomerLiveHis(Data);
                    break;
                case "LeaseRoomUpdate":
                    ret = LeaseRoomUpdate(Data);
                    break;
                case "LeaseRoomReletDetailInsert":
                    ret = LeaseRoomReletDetailInsert(Data);
                    break;
                case "LeaseContractNewList":
                    ret = LeaseContractNewList(Data);
                    break;
                case "LeaseContractSettingList":
                    ret = LeaseContractSettingList(Data);
                    break;
                case "GetSpqkList":
                    ret = GetSpqkList(Data);
                    break;
                case "EditRenoCustFile"://添加/编辑装修备案表
                    ret = EditRenoCustFile(row);
                    break;
                case "DelRenoCustFile":
                    ret = DelRenoCustFile(row);//删除装修备案表
                    break;
                case "GetListZxfj":
                    ret = GetListZxfj(Data);
                    break;
                case "LeaseContractDelete":
                    ret = LeaseContractDelete(Data);
                    break;
                case "LeaseDeductSettingList":
                    ret = LeaseDeductSettingList(Data);
                    break;
                case "LeaseContractFeesList":
                    ret = LeaseContractFeesList(Data);//交款通知单列表
                    break;
                case "AuditingLeaseConFeesDetailList":
                    ret = AuditingLeaseConFeesDetailList(Data);
                    break;
                case "LeaseConFeesCalc":
                    ret = LeaseConFeesCalc(Data);
                    break;
                case "AuditingLeaseConFeesDel":
                    ret = AuditingLeaseConFeesDel(Data);
                    break;
                case "BatchLeaseConFeesCalc":
                    ret = BatchLeaseConFeesCalc(Data);
                    break;
                case "CustomerLeaseList":
                    ret = CustomerLeaseList(Data);
                    break;
                case "CustomerLeaseExpireList":
                    ret = CustomerLeaseExpireList(Data);
                    break;
                case "CustomerLeaseExpire":
                    ret = CustomerLeaseExpire(Data);
                    break;
                case "CustomerLeaseHisList":
                    ret = CustomerLeaseHisList(Data);
                    break;
                // # 租赁管理相关 END
                case "HousingInspList"://# 房屋验收相关
                    ret = HousingInspList(Data);
                    break;
                case "HousingInspDelete":
                    ret = HousingInspDelete(Data);
                    break;
                case "RenoCustList":
                    ret = RenoCustList(Data);
                    break;
                case "RenoCustDelete":
                    ret = RenoCustDelete(Data);
                    break;
                case "DismantlingList"://#发包管理信息
                    ret = DismantlingList(Data);
                    break;
                case "DismantlingDelete":
                    ret = DismantlingDelete(Data);
                    break;
                case "DismantlingDetail":
                    ret = DismantlingDetail(Data);
                    break;
                case "DismantlingTDetail":
                    ret = DismantlingTDetail(Data);
                    break;
                case "SaleRoomList":
                    ret = SaleRoomList(Data);
                    break;
                case "SaleRoomSearchList":
                    ret = SaleRoomSearchList(Data);
                    break;
                case "SaleRoomHisList":
                    ret = SaleRoomHisList(Data);
                    break;
                case "SaleRoomCostStanList":
                    ret = SaleRoomCostStanList(Data);
                    break;
                case "SaleRoomCostStanLists":
                    ret = SaleRoomCostStanLists(Data);
                    break;
                case "LeaseEngageList"://抵扣相关
                    ret = LeaseEngageList(Data);
                    break;
                case "LeaseEngageDelete":
                    ret = LeaseEngageDelete(Data);
                    break;
                case "LeaseContEngageList":
                    ret = LeaseContEngageList(Data);
                    break;
                case "LeaseContEngageDeductSettingConditionList":
                    ret = LeaseContEngageDeductSettingConditionList(Data);
                    break;
                case "LeaseEngageCalculateList":
                    ret = LeaseEngageCalculateList(Data);
                    break;
                case "LeaseEngageCalculate":
                    ret = LeaseEngageCalculate(Data);
                    break;
                case "LeaseEngageFees":
                    ret = LeaseEngageFees(Data);
                    break;
                case "LeaseEngageCalculateDelete":
                    ret = LeaseEngageCalculateDelete(Data);
                    break;

                case "LeaseRoomStatistList"://租赁查询相关
                    ret = LeaseRoomStatistList(Data);
                    break;
                case "LeaseInfoSeachList":
                    ret = LeaseInfoSeachList(Data);
                    break;
                case "LeaseContractList":
                    ret = LeaseContractList(Data);
                    break;
                case "LeaseFeeSearchList":
                    ret = LeaseFeeSearchList(Data);
                    break;
                case "HandFeesListFilter"://费用明细功能相关
                    ret = HandFeesListFilter(Data);
                    break;
                case "GelBzqkList":
                    ret = GelBzqkList(Data);
                    break;
                case "DelBzqkList":
                    ret = DelBzqkList(Data);
                    break;
                case "GetWzqkList":
                    ret = GetWzqkList(Data);
                    break;
                case "GetYsqkList":
                    ret = GetYsqkList(Data);
                    break;
                case "DelYsqkList":
                    ret = DelYsqkList(Data);
                    break;
                case "DelshqkList":
                    ret = DelshqkList(Data);
                    break;
                case "HandFeesFilter":
                    ret = HandFeesFilter(Data);
                    break;
                case "FeeSearchList":
                    ret = FeeSearchList(Data);
                    break;
                case "GetWzxSearchList":
                    ret = GetWzxSearchList(Data);
                    break;
                case "GetZXBLSearchList":
                    ret = GetZXBLSearchList(Data);
                    break;
                case "GetZXXCSearchList":
                    ret = GetZXXCSearchList(Data);
                    break;
                case "GetZXYSSearchList":
                    ret = GetZXYSSearchList(Data);
                    break;
                case "GetYZXSearchList":
                    ret = GetYZXSearchList(Data);
                    break;
                case "CustLeaseRoomList":
                    ret = CustLeaseRoomList(Data);
                    break;
                case "SaveZxbg":
                    ret = SaveZxbg(Data);
                    break;
                case "GetRenoCustChangeModel":
                    ret = GetRenoCustChangeModel(Data);
                    break;
                case "GetZxbgList":
                    ret = GetZxbgList(Data);
                    break;
                case "DelZxbgList":
                    ret = DelZxbgList(Data);
                    break;
                case "GetWpfxList":
                    ret = GetWpfxList(Data);
                    break;
                case "GetRenoCustReleaseGoodsModel":
                    ret = GetRenoCustReleaseGoodsModel(Data);
                    break;
                case "DelWpfxList":
                    ret = DelWpfxList(Data);
                    break;
                case "SaveWpfx":
                    ret = SaveWpfx(Data);
                    break;
                case "EntrustTypeList"://受托单位类型  
                    ret = EntrustTypeList(row);
                    break;
                case "DelEntrustType":
                    ret = DelEntrustType(row);
                    break;
                case "SaveEntrustType":
                    ret = SaveEntrustType(row);
                    break;
                case "BindEntrustType":
                    ret = BindEntrustType(row);
                    break;
                case "EntrustList":
                    ret = EntrustList(Data);
                    break;
                case "DelEntrust":
                    ret = DelEntrust(Data);
                    break;
                case "GelSfqkList":
                    ret = GelSfqkList(Data);
                    break;
                // Two labels call handlers with different names: GetBlxxList runs
                // EntrustListDetail, and Delblxx runs DelEntrustDetail.
                case "GetBlxxList":
                    ret = EntrustListDetail(Data);
                    break;
                case "Delblxx":
                    ret = DelEntrustDetail(Data);
                    break;
                    #region 房屋钥匙管理

                // The key-management cases all pass the whole table, because their handlers test
                // for optional filter columns.
                case "GetRenoKeysList":
                    ret = GetRenoKeysList(Data);
                    break;
                case "DelRenoKeys":
                    ret = DelRenoKeys(Data);
                    break;
                case "GetRenoKeysBorrowList":
                    ret = GetRenoKeysBorrowList(Data);
                    break;
                case "DelRenoKeysBorrow":
                    ret = DelRenoKeysBorrow(Data);
                    break;
                    #endregion
            }

            return ret;
        }
        #region 房屋钥匙管理
        /// <summary>
        /// 获取房屋钥匙列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string GetRenoKeysList(DataTable Data)
        {
            // Every key list starts from the login community and excludes deleted rows. A NULL
            // IsDelete counts as 0, so rows never marked deleted are still listed.
            DataRow dr = Data.Rows[0];
            string sql = " AND ISNULL(IsDelete,0) = 0 and CommID = " + Bp.LoginCommID + " ";
            // Each optional filter is added only when its column exists and its value is
            // non-empty. DBNull.ToString() returns an empty string, so null values are skipped
            // just like blank ones.
            if (Data.Columns.Contains("KeyId"))
            {
                if (!string.IsNullOrEmpty(dr["KeyId"].ToString()))
                {
                    // Text values are wrapped in single quotes after QuoteSqlText doubles any
                    // quotes inside them, so a value such as O'Neil reaches SQL as 'O''Neil'.
                    sql = sql + " and KeyId = '" + QuoteSqlText(dr["KeyId"].ToString()) + "'";
                }
            }
            if (Data.Columns.Contains("CustID"))
            {
                if (!string.IsNullOrEmpty(dr["CustID"].ToString()))
                {
                    sql = sql + " and CustID = '" + QuoteSqlText(dr["CustID"].ToString()) + "'";
                }
            }
            if (Data.Columns.Contains("KeyType"))
            {
                if (!string.IsNullOrEmpty(dr["KeyType"].ToString()))
                {
                    sql = sql + " and KeyType = '" + QuoteSqlText(dr["KeyType"].ToString()) + "'";
                }
            }
            if (Data.Columns.Contains("BussType"))
            {
                if (!string.IsNullOrEmpty(dr["BussType"].ToString()))
                {
                    sql = sql + " and BussType = '" + QuoteSqlText(dr["BussType"].ToString()) + "'";
                }
            }
            // The request field is named hiRoomSign, but it filters the view's RoomSign column.
            if (Data.Columns.Contains("hiRoomSign"))
            {
                if (!string.IsNullOrEmpty(dr["hiRoomSign"].ToString()))
                {
                    sql = sql + " and RoomSign = '" + QuoteSqlText(dr["hiRoomSign"].ToString()) + "'";
                }
            }
            string str = "View_Tb_HSPR_RenoKeys_Filter";
            int pageCount, Count;
            // The page and rows fields choose the page number and page size, with KeyId as the
            // ordering field. A missing or DBNull page value makes Convert.ToInt32 throw, so the
            // request fails instead of returning an unpaged list.
            DataSet ds1 = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out Count, sql.ToString(), Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "KeyId", 0, str, "KeyId");
            return JSONHelper.ToEasyUiGrid(ds1);
        }
        /// <summary>
        /// 删除房屋钥匙登记表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string DelRenoKeys(DataTable Data)
        {
            try
            {
                DataRow dr = Data.Rows[0];
                // If the KeyId column is absent, nothing is deleted but "0" is still returned. Any
                // exception, including one from an empty table or from the delete itself, becomes
                // "-1".
                if (Data.Columns.Contains("KeyId"))
                {
                    HM.BLL.HSPR.Bll_Tb_HSPR_RenoKeys bll = new HM.BLL.HSPR.Bll_Tb_HSPR_RenoKeys();
                    bll.Delete(dr["KeyId"].ToString());

                }
                return "0";
            }
            catch
            {
                return "-1";
            }
        }
        /// <summary>
        /// 获取钥匙领取列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string GetRenoKeysBorrowList(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // Same base scope as the key list: login community plus non-deleted rows.
            string sql = " and CommID = " + Bp.LoginCommID + " AND ISNULL(IsDelete,0) = 0";
            // Unlike the other filters, KeyId is applied whenever the column exists, even when its
            // value is empty, so an empty value still adds KeyId = '' to the fragment.
            if (Data.Columns.Contains("KeyId"))
            {
                sql = sql + " and KeyId = '" + QuoteSqlText(dr["KeyId"].ToString()) + "'";
            }
            if (Data.Columns.Contains("CustID"))
            {
                if (!string.IsNullOrEmpty(dr["CustID"].ToString()))
                {
                    sql = sql + " and CustID = '" + QuoteSqlText(dr["CustID"].ToString()) + "'";
                }
            }
            if (Data.Columns.Contains("KeyType"))
            {
                if (!string.IsNullOrEmpty(dr["KeyType"].ToString()))
                {
                    sql = sql + " and KeyType = '" + QuoteSqlText(dr["KeyType"].ToString()) + "'";
                }
            }
            if (Data.Columns.Contains("BussType"))
            {
                if (!string.IsNullOrEmpty(dr["BussType"].ToString()))
                {
                    sql = sql + " and BussType = '" + QuoteSqlText(dr["BussType"].ToString()) + "'";
                }
            }
            if (Data.Columns.Contains("hiRoomSign"))
            {
                if (!string.IsNullOrEmpty(dr["hiRoomSign"].ToString()))
                {
                    sql = sql + " and RoomSign = '" + QuoteSqlText(dr["hiRoomSign"].ToString()) + "'";
                }
            }
            // The four time bounds are compared as quoted text exactly as sent, with no time of
            // day appended. This differs from GetSQL, which widens each day to 0:00:00 and
            // 23:59:59.
            if (Data.Columns.Contains("BorrowTimeStart"))
            {
                if (!string.IsNullOrEmpty(dr["BorrowTimeStart"].ToString()))
                {
                    sql = sql + " and BorrowTime >= '" + QuoteSqlText(dr["BorrowTimeStart"].ToString()) + "'";
                }
            }
            if (Data.Columns.Contains("BorrowTimeEnd"))
            {
                if (!string.IsNullOrEmpty(dr["BorrowTimeEnd"].ToString()))
                {
                    sql = sql + " and BorrowTime <= '" + QuoteSqlText(dr["BorrowTimeEnd"].ToString()) + "'";
                }
            }
            if (Data.Columns.Contains("ReturnTimeStart"))
            {
                if (!string.IsNullOrEmpty(dr["ReturnTimeStart"].ToString()))
                {
                    sql = sql + " and ReturnTime >= '" + QuoteSqlText(dr["ReturnTimeStart"].ToString()) + "'";
                }
            }
            if (Data.Columns.Contains("ReturnTimeEnd"))
            {
                if (!string.IsNullOrEmpty(dr["ReturnTimeEnd"].ToString()))
                {
                    sql = sql + " and ReturnTime <= '" + QuoteSqlText(dr["ReturnTimeEnd"].ToString()) + "'";
                }
            }
            if (Data.Columns.Contains("BorrowPerson"))
            {
                if (!string.IsNullOrEmpty(dr["BorrowPerson"].ToString()))
                {
                    // Person names use LIKE '%value%', so any part of the name matches. Only
                    // quotes are escaped, so a % or _ typed by the user keeps its wildcard meaning
                    // in SQL.
                    sql = sql + " and BorrowPerson like '%" + QuoteSqlText(dr["BorrowPerson"].ToString()) + "%'";
                }
            }
            if (Data.Columns.Contains("ReturnPerson"))
            {
                if (!string.IsNullOrEmpty(dr["ReturnPerson"].ToString()))
                {
                    sql = sql + " and ReturnPerson like '%" + QuoteSqlText(dr["ReturnPerson"].ToString()) + "%'";
                }
            }
            // BorrowType is an exact filter when sent. When the column is absent or empty, the
            // list is limited to 借用 and 归还 records, so other types such as 业主领取 appear only when
            // requested explicitly.
            if (Data.Columns.Contains("BorrowType") && !string.IsNullOrEmpty(dr["BorrowType"].ToString()))
            {
                sql = sql + " and BorrowType = '" + QuoteSqlText(dr["BorrowType"].ToString()) + "'";
            }
            else
            {
                sql += " and BorrowType in ('借用','归还')";
            }
            string str = "View_Tb_HSPR_RenoKeysBorrow_Filter";
            int pageCount, Count;
            DataSet ds1 = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out Count, sql.ToString(), Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "BorrowId", 0, str, "BorrowId");
            return JSONHelper.ToEasyUiGrid(ds1);
        }
        /// <summary>
        /// 删除房屋钥匙领取登记表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string DelRenoKeysBorrow(DataTable Data)
        {
            try
            {
                DataRow dr = Data.Rows[0];
                // Without a BorrowId column, nothing is changed and "0" is returned. Any exception
                // during the delete, the lookups or the key update returns "-1", but steps already
                // finished are not rolled back.
                if (Data.Columns.Contains("BorrowId"))
                {
                    HM.BLL.HSPR.Bll_Tb_HSPR_RenoKeysBorrow bll = new HM.BLL.HSPR.Bll_Tb_HSPR_RenoKeysBorrow();
                    bll.Delete(dr["BorrowId"].ToString());
                    HM.Model.HSPR.Tb_HSPR_RenoKeysBorrow Model = new HM.BLL.HSPR.Bll_Tb_HSPR_RenoKeysBorrow().GetModel(dr["BorrowId"].ToString());
                    HM.Model.HSPR.Tb_HSPR_RenoKeys keyModel = new HM.BLL.HSPR.Bll_Tb_HSPR_RenoKeys().GetModel(Model.KeyId);
                    // Removing a borrow record reverses its effect on the key's remaining count.
                    // For example, a 业主领取 or 借用 record with BorrowNum 2 adds 2 back to
                    // SurplusKeyNum, while a 归还 record with BorrowNum 2 subtracts 2. Any other
                    // BorrowType leaves the count unchanged, but the key is still written back.
                    if (Model.BorrowType == "业主领取" || Model.BorrowType == "借用")
                    {
                        keyModel.SurplusKeyNum = keyModel.SurplusKeyNum + Model.BorrowNum;
                    }
                    else if (Model.BorrowType == "归还")
                    {
                        keyModel.SurplusKeyNum = keyModel.SurplusKeyNum - Model.BorrowNum;
                    }
                    new HM.BLL.HSPR.Bll_Tb_HSPR_RenoKeys().Update(keyModel);
                }
                return "0";
            }
            catch
            {
                return "-1";
            }
        }

        #endregion
        /// <summary>
        /// 保存装修信息变更
        /// </summary>
        public string SaveZxbg(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            HM.Model.HSPR.Tb_HSPR_RenoCustChange spchange = new HM.Model.HSPR.Tb_HSPR_RenoCustChange();
            // FillModel runs before CommID is assigned, so the login community always replaces any
            // CommID that came in with the row.
            AppGlobal.FillModel(dr, spchange);
            spchange.CommID = Bp.LoginCommID;
            // The model filling and the connection constructor sit outside the try, so failures
            // there reach the caller as exceptions rather than becoming 保存失败.
            IDbConnection connection = new SqlConnection(Bp.LoginSQLConnStr);
            try
            {
                // Only the exact value "insert" creates a record. Any other OpType, including an
                // empty one, updates the existing record matched by the model's key through
                // DapperExtensions.
                if (dr["OpType"].ToString() == ("insert"))
                {
                    connection.Insert<HM.Model.HSPR.Tb_HSPR_RenoCustChange>(spchange);
                }
                else
                {
                    connection.Update<HM.Model.HSPR.Tb_HSPR_RenoCustChange>(spchange);
                }
                // This handler reports its outcome as Chinese text rather than "0"/"-1", so
                // callers must compare against 保存成功 and 保存失败.
                return "保存成功";
            }
            catch (Exception ex)
            {
                return "保存失败";
            }
        }
        /// <summary>
        ///  获取装修信息变更
        /// </summary>
        public string GetRenoCustChangeModel(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            int pageCount, Count;
            string sql = " AND ISNULL(IsDelete,0) = 0";
            // RenoID and ChangeId must both be present and non-empty. If either is missing, only
            // the IsDelete condition applies, and up to 1000 change records across all renovations
            // are returned.
            if ((dr.Table.Columns.Contains("RenoID")) && (!string.IsNullOrEmpty(dr["RenoID"].ToString()))
                && (dr.Table.Columns.Contains("ChangeId")) && (!string.IsNullOrEmpty(dr["ChangeId"].ToString())))
            {
                // RenoID passes through ToSqlNumber, which throws on text that is not a whole
                // number. ChangeId is converted by AppGlobal.StrToInt before being written into
                // the fragment.
                sql = sql + " AND RenoID = " + ToSqlNumber(dr["RenoID"].ToString()) + " AND ChangeId = " + AppGlobal.StrToInt(dr["ChangeId"].ToString().Trim()).ToString();
            }
            string str = "view_HSPR_RenoCustChange_filter";
            // Always fetches page 1 with up to 1000 rows and returns it as plain table JSON, not
            // grid JSON, for a single-record form.
            DataTable dt1 = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out Count, sql.ToString(), 1,
                1000, "ChangeId", 0, str, "ChangeId").Tables[0];
            return JSONHelper.FromDataTable(dt1);
        }
        /// <summary>
        /// 获取装修信息变更列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string GetZxbgList(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            int pageCount, Count;
            string sql = " AND ISNULL(IsDelete,0) = 0";
            // RenoID is applied whenever the column exists. An empty value therefore makes
            // ToSqlNumber throw FormatException, so callers must always send a number with this
            // column.
            if (Data.Columns.Contains("RenoID"))
            {
                sql = sql + " and RenoID = " + ToSqlNumber(dr["RenoID"].ToString());
            }
            string str = "view_HSPR_RenoCustChange_filter";
            // Paged and ordered by ChangeId; the result feeds an EasyUI grid.
            DataSet ds1 = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out Count, sql.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "ChangeId", 0, str, "ChangeId");
            return JSONHelper.ToEasyUiGrid(ds1);
        }

        /// <summary>
        /// 删除装修信息变更列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string DelZxbgList(DataTable Data)
        {
            try
            {
                DataRow dr = Data.Rows[0];
                // ChangeId stays 0 when the column is absent, and Delete is still called with 0. A
                // DBNull or non-numeric value makes Convert.ToInt32 throw, which returns "-1".
                int ChangeId = 0;
                if (Data.Columns.Contains("ChangeId"))
                {
                    ChangeId = Convert.ToInt32(dr["ChangeId"]);
                }
                HM.BLL.HSPR.Bll_Tb_HSPR_RenoCustChange bll = new HM.BLL.HSPR.Bll_Tb_HSPR_RenoCustChange();
                bll.Delete(ChangeId);
                return "0";
            }
            catch
            {
                return "-1";
            }
        }

        /// <summary>
        /// 保存业主物品放行情况
        /// </summary>
        public string SaveWpfx(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            HM.Model.HSPR.Tb_HSPR_RenoCustReleaseGoods spchange = new HM.Model.HSPR.Tb_HSPR_RenoCustReleaseGoods();
            // Follows the same save pattern as SaveZxbg. FillModel copies the row, CommID is then
            // forced to the login community, and only OpType "insert" inserts; everything else
            // updates.
            AppGlobal.FillModel(dr, spchange);
            spchange.CommID = Bp.LoginCommID;
            IDbConnection connection = new SqlConnection(Bp.LoginSQLConnStr);
            try
            {
                if (dr["OpType"].ToString() == ("insert"))
                {
                    connection.Insert<HM.Model.HSPR.Tb_HSPR_RenoCustReleaseGoods>(spchange);
                }
                else
                {
                    connection.Update<HM.Model.HSPR.Tb_HSPR_RenoCustReleaseGoods>(spchange);
                }
                return "保存成功";
            }
            catch (Exception ex)
            {
                return "保存失败";
            }
        }
        /// <summary>
        ///  获取业主物品放行
        /// </summary>
        public string GetWpfxList(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            int pageCount, Count;
            string sql = " AND ISNULL(IsDelete,0) = 0";
            // As in GetZxbgList, a present but empty RenoID throws inside ToSqlNumber. Results are
            // paged by ReleaseGoodsID.
            if (Data.Columns.Contains("RenoID"))
            {
                sql = sql + " and RenoID = " + ToSqlNumber(dr["RenoID"].ToString());
            }
            string str = "View_HSPR_RenoCustReleaseGoods_Filter";
            DataSet ds1 = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out Count, sql.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "ReleaseGoodsID", 0, str, "ReleaseGoodsID");
            return JSONHelper.ToEasyUiGrid(ds1);
        }

        /// <summary>
        /// 获取业主物品放行
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string GetRenoCustReleaseGoodsModel(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            int pageCount, Count;
            string sql = " AND ISNULL(IsDelete,0) = 0";
            // Both RenoID and ReleaseGoodsID must be present and non-empty to narrow the query.
            // Otherwise up to 1000 non-deleted release records are returned from the view.
            if ((dr.Table.Columns.Contains("RenoID")) && (!string.IsNullOrEmpty(dr["RenoID"].ToString()))
                && (dr.Table.Columns.Contains("ReleaseGoodsID")) && (!string.IsNullOrEmpty(dr["ReleaseGoodsID"].ToString())))
            {
                sql = sql + " AND RenoID = " + ToSqlNumber(dr["RenoID"].ToString()) + " AND ReleaseGoodsID = " + AppGlobal.StrToInt(dr["ReleaseGoodsID"].ToString().Trim()).ToString();
            }
            string str = "view_HSPR_RenoCustReleaseGoods_filter";
            // Fixed single page of at most 1000 rows, returned as plain table JSON for a form.
            DataTable dt1 = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out Count, sql.ToString(), 1,
                1000, "ReleaseGoodsID", 0, str, "ReleaseGoodsID").Tables[0];
            return JSONHelper.FromDataTable(dt1);
        }

        /// <summary>
        /// 删除物品放行列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string DelWpfxList(DataTable Data)
        {
            // sReturn starts at "-1", so a request without a ReleaseGoodsID column returns "-1"
            // without touching the database. DelRenoKeys returns "0" in the same situation.
            string sReturn = "-1";
            try
            {
                DataRow dr = Data.Rows[0];
                if (Data.Columns.Contains("ReleaseGoodsID"))
                {
                    IDbConnection connection = new SqlConnection(Bp.LoginSQLConnStr);
                    string sql = " delete Tb_HSPR_RenoCustReleaseGoods where ReleaseGoodsID = @ReleaseGoodsID";
                    // The id is sent as a Dapper parameter, not concatenated, so no quoting is
                    // needed, and Dapper opens the closed connection for this call. The row is
                    // removed with DELETE rather than by setting IsDelete.
                    connection.Execute(sql, new { ReleaseGoodsID = dr["ReleaseGoodsID"].ToString() });
                    sReturn = "0";
                }
            }
            catch
            {
                sReturn = "-1";
            }
            return sReturn;
        }
        /// <summary>
        /// 已装修记录查询
        /// </summary>
        private string GetYZXSearchList(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            // The extra clause limits the list to submitted renovation records; GetSQL places it
            // right after the community condition.
            string sqlWhere = GetSQL(Data, "And IsSubmit=1");
            int pageCount, Count;
            string orderField = "RenoID";
            string tableName = "view_HSPR_RenoCust_Filter";
            DataSet ds1 = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out Count, sqlWhere, Convert.ToInt32(row["page"]),
                Convert.ToInt32(row["rows"].ToString()), orderField, 0, tableName, orderField);
            return JSONHelper.ToEasyUiGrid(ds1);//遍历JSON对象数组，生成表格值
        }

        /// <summary>
        /// Builds the WHERE fragment for renovation searches. issubmit is inserted verbatim, so
        /// callers must pass either a full condition starting with And or an empty string.
        /// </summary>
        private string GetSQL(DataTable Data, string issubmit)
        {
            DataRow dr = Data.Rows[0];
            string sql;
            sql  = " And CommID = " + Bp.LoginCommID + " " + issubmit;

            
            string CustID = "";
            if (Data.Columns.Contains("CustID"))
            {
                CustID = dr["CustID"].ToString();
            }
            string RoomID = "";
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = dr["RoomID"].ToString();
            }

            string RenoPermitSign = "";
            if (Data.Columns.Contains("RenoPermitSign"))
            {
                RenoPermitSign = dr["RenoPermitSign"].ToString();
            }
            string ConsUnit = "";
            if (Data.Columns.Contains("ConsUnit"))
            {
                ConsUnit = dr["ConsUnit"].ToString();
            }
            // Customer and room ids go through ToSqlNumber. For example, " 12 " becomes 12, while
            // text that is not a whole number throws and the whole search fails.
            if (CustID != "")
            {
                sql = sql + " and CustID = " + ToSqlNumber(CustID);
            }
            if (RoomID != "")
            {
                sql = sql + " and RoomID =" + ToSqlNumber(RoomID);
            }
            if (RenoPermitSign != "")
            {
                // ToWildcard runs first and quotes are doubled afterwards, so any quote in its
                // output is also escaped before the value is placed inside LIKE '%...%'.
                sql = sql + " and RenoPermitSign like '%" + AppGlobal.ToWildcard(RenoPermitSign).Replace("'", "''") + "%'";
            }
            if (ConsUnit != "")
            {
                sql = sql + " and ConsUnit like '%" + AppGlobal.ToWildcard(ConsUnit).Replace("'", "''") + "%'";
            }

            string RenoStartDate_ = "";
            if (Data.Columns.Contains("RenoStartDate"))
            {
                RenoStartDate_ = dr["RenoStartDate"].ToString();
            }

            string RenoEndDate_ = "";
            if (Data.Columns.Contains("RenoEndDate"))
            {
                RenoEndDate_ = dr["RenoEndDate"].ToString();
            }

            // Each date is widened to cover whole days. A day d becomes 'd 0:00:00' as the lower
            // bound and 'd 23:59:59' as the upper bound, so records on the end day are included.
            if (RenoStartDate_ != "")
            {
                RenoStartDate_ += " 0:00:00";
                sql = sql + " and RenoStartDate >= '" + QuoteSqlText(RenoStartDate_) + "' ";
            }
            if (RenoEndDate_ != "")
            {
                RenoEndDate_ += " 23:59:59";
                // Both planned-date bounds apply to RenoStartDate, so the pair selects records
                // whose planned start falls within the chosen days.
                sql = sql + " and RenoStartDate <= '" + QuoteSqlText(RenoEndDate_) + "' ";
            }

            string ActRenoStartDate = "";
            if (Data.Columns.Contains("ActRenoStartDate"))
            {
                ActRenoStartDate = dr["ActRenoStartDate"].ToString();
            }

            string ActRenoEndDate = "";
            if (Data.Columns.Contains("ActRenoEndDate"))
            {
                ActRenoEndDate = dr["ActRenoEndDate"].ToString();
            }

            // Both actual-date bounds are applied to the ActRenoEndDate column.
            if (ActRenoStartDate != "")
            {
                ActRenoStartDate += " 0:00:00";
                sql = sql + " and ActRenoEndDate >= '" + QuoteSqlText(ActRenoStartDate) + "' ";
            }
            if (ActRenoEndDate != "")
            {
                ActRenoEndDate += " 23:59:59";
                sql = sql + " and ActRenoEndDate <= '" + QuoteSqlText(ActRenoEndDate) + "' ";
            }

            string DrAct = "";
            if (Data.Columns.Contains("DrAct"))
            {
                DrAct = dr["DrAct"].ToString();
            }
            if (DrAct != "")
            {

                // The DrAct, DrPass and DrRule flags map to IsAct, IsPass and IsRule as numbers.
                // For example, "1" yields IsAct = 1, while non-numeric text throws.
                sql = sql + " and IsAct = " + ToSqlNumber(DrAct) + " ";
            }

            string DrPass = "";
            if (Data.Columns.Contains("DrPass"))
            {
                DrPass = dr["DrPass"].ToString();
            }
            if (DrPass != "")
            {
                sql = sql + " and IsPass = " + ToSqlNumber(DrPass) + " ";
            }

            string DrRule = "";
            if (Data.Columns.Contains("DrRule"))
            {
                DrRule = dr["DrRule"].ToString();
            }
            if (DrRule != "")
            {
                sql = sql + " and IsRule = " + ToSqlNumber(DrRule) + " ";
            }
            return sql;
        }

        /// <summary>
        /// Doubles each single quote so the value stays inside one quoted SQL literal. For example,
        /// ab'c becomes ab''c. A null argument throws, but callers only pass ToString() results.
        /// </summary>
        private static string QuoteSqlText(string value)
        {
            return value.Replace("'", "''");
        }

        /// <summary>
        /// Trims the value, parses it as a 64-bit integer and writes it back as digits, so only a
        /// number can reach the SQL text. For example, " 007 " becomes "7". An empty string or
        /// "1.5" throws FormatException, and values beyond the long range throw OverflowException.
        /// </summary>
        private static string ToSqlNumber(string value)
        {
            return Convert.ToInt64(value.Trim()).ToString();
        }
        /// <summary>
        ///  装修验收查询
        /// </summary>
        private string GetZXYSSearchList(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            int pageCount, Count;
            string sql = " And CommID = " + Bp.LoginCommID + " ";
            string CustID = "";
            // This search reads its customer, room and acceptance-date fields from columns
            // suffixed with 5 (CustID5, RoomID5, AcceptDateStart5, AcceptDateEnd5). Other request
            // columns with the same base names are ignored here.
            if (Data.Columns.Contains("CustID5"))
            {
                CustID = dr["CustID5"].ToString();
            }
            string RoomID = "";
            if (Data.Columns.Contains("RoomID5"))
            {
                RoomID = dr["RoomID5"].ToString();
            }

            string AcceptDep = "";
            if (Data.Columns.Contains("AcceptDep"))
            {
                AcceptDep = dr["AcceptDep"].ToString();
            }
            string AcceptMan = "";
            if (Data.Columns.Contains("AcceptMan"))
            {
                AcceptMan = dr["AcceptMan"].ToString();
            }
            string AcceptSNum = "";
            if (Data.Columns.Contains("AcceptSNum"))
            {
                AcceptSNum = dr["AcceptSNum"].ToString();
            }

            if (CustID != "")
            {
                sql = sql + " and CustID = " + ToSqlNumber(CustID);
            }
            if (RoomID != "")
            {
                sql = sql + " and RoomID =" + ToSqlNumber(RoomID);
            }

            if (AcceptDep != "")
            {
                // Department and person are partial matches via LIKE, with quotes doubled after
                // ToWildcard.
                sql = sql + " and AcceptDep like '%" + AppGlobal.ToWildcard(AcceptDep).Replace("'", "''") + "%'";
            }
            if (AcceptMan != "")
            {
                sql = sql + " and AcceptMan like '%" + AppGlobal.ToWildcard(AcceptMan).Replace("'", "''") + "%'";
            }
            if (AcceptSNum != "")
            {
                // AcceptSNum is an exact numeric match; the value is converted by
                // AppGlobal.StrToInt rather than ToSqlNumber.
                sql = sql + " and AcceptSNum = " + AppGlobal.StrToInt(AcceptSNum).ToString();
            }
            string AcceptDateStart = "";
            if (Data.Columns.Contains("AcceptDateStart5"))
            {
                AcceptDateStart = dr["AcceptDateStart5"].ToString();
            }

            string AcceptDateEnd = "";
            if (Data.Columns.Contains("AcceptDateEnd5"))
            {
                AcceptDateEnd = dr["AcceptDateEnd5"].ToString();
            }

            // The acceptance dates are widened to whole days, in the same way as in GetSQL, and
            // compared against AcceptDate.
            if (AcceptDateStart != "")
            {
                AcceptDateStart += " 0:00:00";
                sql = sql + " and AcceptDate >= '" + QuoteSqlText(AcceptDateStart) + "' ";
            }
            if (AcceptDateEnd != "")
            {
                AcceptDateEnd += " 23:59:59";
                sql = sql + " and AcceptDate <= '" + QuoteSqlText(AcceptDateEnd) + "' ";
            }
            string IsQualified = "";
            if (Data.Columns.Contains("IsQualified"))
            {
                IsQualified = dr["IsQualified"].ToString();
            }
            if (IsQualified != "")
            {
                // IsQualified is compared as a number, so non-numeric input throws in ToSqlNumber.
                sql = sql + " and IsQualified = " + ToSqlNumber(IsQualified) + " ";
            }

            string str = "View_HSPR_RenoCustAccept_Filter";
            // Paged and ordered by IID over View_HSPR_RenoCustAccept_Filter.
            DataSet ds1 = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out Count, sql, Convert.ToInt32(dr["page"]),
             Convert.ToInt32(dr["rows"].ToString()), "IID", 0, str, "IID");
            return JSONHelper.ToEasyUiGrid(ds1);
        }
        /// <summary>
        /// 装修巡查记录查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetZXXCSearchList(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string sql = " And CommID = " + Bp.LoginCommID + " ";
            string QueryMan = "";
            if (Data.Columns.Contains("QueryMan"))
            {
                QueryMan = dr["QueryMan"].ToString();
            }
            // The patrol person is matched exactly, not with LIKE, so partial names return
            // nothing.
            if (QueryMan != "")
            {
                sql = sql + " and QueryMan = '" + QuoteSqlText(QueryMan) + "'";
            }

            string AcceptDateStart = "";
            if (Data.Columns.Contains("AcceptDateStart"))
            {
                AcceptDateStart = dr["AcceptDateStart"].ToString();
            }

            string AcceptDateEnd = "";
            if (Data.Columns.Contains("AcceptDateEnd"))
            {
                AcceptDateEnd = dr["AcceptDateEnd"].ToString();
            }

            // The request fields are named AcceptDateStart and AcceptDateEnd, but here they bound
            // RuleDate. Each is widened to a whole day, as in the other searches.
            if (AcceptDateStart != "")
            {
                AcceptDateStart += " 0:00:00";
                sql = sql + " and RuleDate >= '" + QuoteSqlText(AcceptDateStart) + "' ";
            }
            if (AcceptDateEnd != "")
            {
                AcceptDateEnd += " 23:59:59";
                sql = sql + " and RuleDate <= '" + QuoteSqlText(AcceptDateEnd) + "' ";
            }
            string str = "view_HSPR_RenoCustRule_filter";
            int pageCount, Count;
            // Paged and ordered by RenoID, so patrol rows for the same renovation sort next to
            // each other.
            DataSet ds1 = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out Count, sql, Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "RenoID", 0, str, "RenoID");
            return JSONHelper.ToEasyUiGrid(ds1);
        }

    }
}
