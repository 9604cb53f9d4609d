/*
 * Serves contract and fee requests: Operate takes an operation name and a DataTable whose first
 * row carries the request fields, and hands it to one private handler that returns a string. That
 * string is usually EasyUI grid JSON, a "true"/"false" flag, or a "true|…"/"false|…" status pair.
 * Most list handlers turn optional row fields into an " And …" filter fragment and pass it, with
 * page and rows, to the BaseGetData paging helpers or to a stored procedure. Fee calculation runs
 * from ConFeesCalc or ConFeesCalc_Ex through CaluFee or CaluFeeEx into CaluSettingFees, which
 * splits each fee setting into periods and writes every amount through InsertFee. Bp login values
 * such as LoginCommID, LoginSQLConnStr and LoginCorpID are read throughout, and several handlers
 * write Bp.LoginExcelSQL. Posted fee rows are read from per-project databases reached through
 * Burst.GetCommBurstConnectonStr, so some handlers query several connections and merge the
 * results.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Dapper;
using Newtonsoft.Json;
using System.Data.SqlClient;
using DapperExtensions;
using System.Text;
using Libraries.核心;
using DBComTables;
using DBComTables.HSPR;
using HM.DBUtility;
using HM.BLL.HSPR;
using TWTools;

namespace Libraries
{
    /// <summary>
    /// Contract inherits BusinessRule.PubInfo and overrides Operate. It declares no fields, so each
    /// request depends only on the DataTable passed in, on the Bp object it reads and on the
    /// databases.
    /// </summary>
    public class Contract : BusinessRule.PubInfo
    {
        /// <summary>
        /// Dispatches on the exact OpType text; C# string switches are case-sensitive. A value that
        /// matches no case leaves response at its initial empty string, so the caller gets ""
        /// rather than an error. Handlers that check columns or read several rows get the whole
        /// table, and single-record handlers get only the first row.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string response="";
            EasyUiTree easyTree=new EasyUiTree();
            DataSet ds = new DataSet();
            // Rows[0] is read before the switch, so Data must hold at least one row for every
            // OpType. An empty table makes the DataRowCollection indexer throw before any handler
            // runs.
            DataRow Row = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();

            switch (OpType)
            {
                case "ContractList":
                    response = ContractList(Data);
                    break;
                case "ContractDelete":
                    response = ContractDelete(Data);
                    break;
                case "ConFeesCalc":
                    response = ConFeesCalc(Data);
                    break;
                case "ConFeesCalc_Ex":
                    response = ConFeesCalc_Ex(Data);
                    break;
                case "AuditingConFeesDelAndSingle":
                    response = AuditingConFeesDelAndSingle(Row);
                    break;
                case "AuditionChangeDelFees":
                    response = AuditionChangeDelFees(Row);
                    break;
                case "ContractFeesList":
                    response = ContractFeesList(Data);
                    break;
                case "ContractFeesListEx":
                    response = ContractFeesList_ex(Data);
                    break;
                case "ContractFeesListImplement_ex":
                    response = ContractFeesListImplement_ex(Data);
                    break;
                case "AuditingConFeesDetailList":
                    response = AuditingConFeesDetailList(Data);
                    break;
                case "FeesContList":
                    response = FeesContList(Data);
                    break;
                case "LeaseRoomThdContractList":
                    response = GetLeaseRoomThdContractList(Data);
                    break;
                case "ContractSettingList":
                    response = ContractSettingList(Row);
                    break;
                case "GetContractChangeManageList":
                    response = GetContractChangeManageList(Data);
                    break;
                case "GetContractChangeManagesingle":
                    response = GetContractChangeManagesingle(Row);
                    break;
                case "GetContractChangeIsAudit":
                    response = GetContractChangeIsAudit(Row);
                    break;
                case "DeleteContractChange":
                    // The change record is deleted by its IID text through the change-management
                    // business object. The response is "true" whenever Delete returns without
                    // throwing.
                    HM.BLL.HSPR.Bll_Tb_HSPR_ContractChangeManage bllChange = new Bll_Tb_HSPR_ContractChangeManage();
                    bllChange.Delete(Row["IID"].ToString());       
                    response="true";
                    break;
                case "ValidateCustomerIsTemporary":
                    response = ValidateCustomerIsTemporary(Row);
                    break;
                case "CopyTemporaryCustomerToComm"://合同引入临时客商，复制带项目
                    response = CopyTemporaryCustomerToComm(Row);
                    break;
                case "GetCustInformation":
                    response = GetCustInformation(Row);
                    break;
                case "GetContractOAWorkFlow":
                    response = GetContractOAWorkFlow(Row);
                     break;
                case "BindContractChangeType":
                     // Change types come from the shared dictionary table, filtered by DType and
                     // not soft-deleted. Sort is converted to int inside SQL, so 10 orders after 9
                     // rather than after 1, and a non-numeric sort value makes the query fail.
                     string SqlChange = "select * from Tb_CM_Dictionary where isnull(IsDelete,0)=0 and DType='合同变更类型' order by convert(int,sort)";
                    DataTable dtChagne = new HM.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString).Query(SqlChange).Tables[0];
                    response = JSONHelper.FromDataTable(dtChagne);
                    break;
                case "GetContractImplementManageList":
                    response = GetContractImplementManageList(Row);
                    break;
                case "GetContractImplementManageList_ManageDetail":
                    response = GetContractImplementManageList_ManageDetail(Row);
                    break;
                case "GetContractImplementManageList_NewList":
                    response = GetContractImplementManageList_NewList(Data);
                    break;
                case "DeleteContractImplement":
                    // The implementation record is removed by a direct delete on the private
                    // connection. The IID passes through AppGlobal.ChkStr before it is quoted, and
                    // the response is "true" whenever ExecuteSql returns.
                    string sqlImplement = "delete Tb_HSPR_ContractImplement where IID='" + AppGlobal.ChkStr(Row["IID"].ToString()) + "'";
                    new HM.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sqlImplement);
                    response="true";
                    break;
                case "LoadSupplierContract":
                    response = LoadSupplierContract(Row);
                    break;
                case "ContractStatistics":
                    response = ContractStatistics(Row);
                    break;
                case "ContractStatisticsReceipts":
                    response = ContractStatisticsReceipts(Row);
                    break;
            }
            return response;
        }

        /// <summary>
        /// 合同列表 根据控件的赋值 进行动态合同列表的过滤 赋值方式可进行修改
        /// </summary>
        /// <param name="Row"></param>
        /// <returns>json</returns>
        private string ContractList(DataTable Data)
        {
            // Each optional filter is read only if its column exists, so a caller may send any
            // subset of fields, and absent text fields add no condition. IsClose and IsDelete
            // default to "0", so only open, not-deleted contracts are listed unless those columns
            // are sent. Sending them as empty strings removes both conditions entirely.
            int TotalCount, PageCount;
            DataRow Row = Data.Rows[0];
            string sCommID = "";
            if (Data.Columns.Contains("CommID")) sCommID = Row["CommID"].ToString();
            string sNewContTypeCode = "";
            if (Data.Columns.Contains("NewContTypeCode")) sNewContTypeCode = Row["NewContTypeCode"].ToString();
            string sContName = "";
            if (Data.Columns.Contains("ContName")) sContName = Row["ContName"].ToString();
            string sContSign = "";
            if (Data.Columns.Contains("ContSign")) sContSign = Row["ContSign"].ToString();
            string sContSort = "";
            if (Data.Columns.Contains("ContSort")) sContSort = Row["ContSort"].ToString();
            string sCustID = "";
            if (Data.Columns.Contains("CustID")) sCustID = Row["CustID"].ToString();
            string sUnitName = "";
            if (Data.Columns.Contains("UnitName")) sUnitName = Row["UnitName"].ToString();
            string sVender = "";
            if (Data.Columns.Contains("Vender")) sVender = Row["Vender"].ToString();
            string sVenderTel = "";
            if (Data.Columns.Contains("VenderTel")) sVenderTel = Row["VenderTel"].ToString();
            string sContractPeriod = "";
            if (Data.Columns.Contains("ContractPeriod")) sContractPeriod = Row["ContractPeriod"].ToString();
            string sContStartBeginDate = "";
            if (Data.Columns.Contains("ContStartBeginDate")) sContStartBeginDate = Row["ContStartBeginDate"].ToString();
            string sContEndBeginDate = "";
            if (Data.Columns.Contains("ContEndBeginDate")) sContEndBeginDate = Row["ContEndBeginDate"].ToString();
            string sContStartEndDate = "";
            if (Data.Columns.Contains("ContStartEndDate")) sContStartEndDate = Row["ContStartEndDate"].ToString();
            string sContEndEndDate = "";
            if (Data.Columns.Contains("ContEndEndDate")) sContEndEndDate = Row["ContEndEndDate"].ToString();
            string sContBeginAmount = "";
            if (Data.Columns.Contains("ContBeginAmount")) sContBeginAmount = Row["ContBeginAmount"].ToString();
            string sContEndAmount = "";
            if (Data.Columns.Contains("ContEndAmount")) sContEndAmount = Row["ContEndAmount"].ToString();
            string sMarginBegin = "";
            if (Data.Columns.Contains("MarginBegin")) sMarginBegin = Row["MarginBegin"].ToString();
            string sMarginEnd = "";
            if (Data.Columns.Contains("MarginEnd")) sMarginEnd = Row["MarginEnd"].ToString();
            string sDutyUserCode = "";
            if (Data.Columns.Contains("DutyUserCode")) sDutyUserCode = Row["DutyUserCode"].ToString();
            string sDutyDepCode = "";
            if (Data.Columns.Contains("DutyDepCode")) sDutyDepCode = Row["DutyDepCode"].ToString();
            string sSignBeginDate = "";
            if (Data.Columns.Contains("SignBeginDate")) sSignBeginDate = Row["SignBeginDate"].ToString();
            string sSignEndDate = "";
            if (Data.Columns.Contains("SignEndDate")) sSignEndDate = Row["SignEndDate"].ToString();
            string sCloseBeginDate = "";
            if (Data.Columns.Contains("CloseBeginDate")) sCloseBeginDate = Row["CloseBeginDate"].ToString();
            string sCloseEndDate = "";
            if (Data.Columns.Contains("CloseEndDate")) sCloseEndDate = Row["CloseEndDate"].ToString();
            string sIsExpired = "";
            if (Data.Columns.Contains("IsExpired")) sIsExpired = Row["IsExpired"].ToString();
            string sIsClose = "0";
            if (Data.Columns.Contains("IsClose")) sIsClose = Row["IsClose"].ToString();
            string sIsDelete = "0";
            if (Data.Columns.Contains("IsDelete")) sIsDelete = Row["IsDelete"].ToString();
            string sCloseUserName = "";
            if (Data.Columns.Contains("CloseUserName")) sCloseUserName = Row["CloseUserName"].ToString();
            string StrSql = "";


            //控件非空赋值类
            if (sCommID == "0")//集团
            {
                // A CommID of "0" is widened to the projects in the user's scope. Every InPopedom
                // value other than "0" is appended with a leading comma, and the first comma is
                // then cut, so rows 0, 12 and 34 give "12,34". If rows exist but all are "0",
                // sCommID becomes empty and the CommID condition is dropped. If no rows come back,
                // it stays "0" and only CommID 0 matches.
                DataTable tb = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_GetEntryNodes(Bp.LoginUserCode, Bp.LoginOrganCode);
                if (tb.Rows.Count > 0)
                {
                    string sJtCom = "";
                    foreach (DataRow LinRow in tb.Rows)
                    {
                        if (LinRow["InPopedom"].ToString() != "0")
                        {
                            sJtCom += "," + LinRow["InPopedom"].ToString();
                        }
                    }

                    if (sJtCom.Length > 0)
                    {
                        sJtCom = sJtCom.Substring(1);
                    }
                    sCommID = sJtCom; //权限内的所有项目
                }
            }
            // JoinIds keeps only entries that parse as long, so the IN list is rebuilt from
            // numbers rather than copied from the request.
            if (sCommID != "") StrSql += " And CommID in (" + JoinIds(sCommID) + ") ";
            // Text values go through AppGlobal.ChkStr before quoting. The like filters wrap the
            // value in % on both sides, so "A1" matches any name that contains A1.
            if (sNewContTypeCode != "") StrSql += " And NewContTypeCode = '" + AppGlobal.ChkStr(sNewContTypeCode) + "'";
            if (sContName != "") StrSql += " And ContName like '%" + AppGlobal.ChkStr(sContName) + "%'";
            if (sContSign != "") StrSql += " And ContSign like '%" + AppGlobal.ChkStr(sContSign) + "%'";
            if (sCustID != "") StrSql += " And CustID = '" + AppGlobal.ChkStr(sCustID) + "'";
            if (sUnitName != "") StrSql += " And UnitName like '%" + AppGlobal.ChkStr(sUnitName) + "%'";
            if (sVender != "") StrSql += " And Vender like '%" + AppGlobal.ChkStr(sVender) + "%'";
            if (sVenderTel != "") StrSql += " And VenderTel like '%" + AppGlobal.ChkStr(sVenderTel) + "%'";
            // Date and amount bounds are inclusive and optional on each side, so only a lower or
            // only an upper limit can be sent. The values are written as quoted text, which leaves
            // the conversion to the database.
            if (sContStartBeginDate != "") StrSql += " And ContStartDate >= '" + AppGlobal.ChkStr(sContStartBeginDate) + "'";
            if (sContStartEndDate != "") StrSql += " And ContStartDate  <= '" + AppGlobal.ChkStr(sContStartEndDate) + "'";
            if (sContEndBeginDate != "") StrSql += " And ContEndDate >= '" + AppGlobal.ChkStr(sContEndBeginDate) + "'";
            if (sContEndEndDate != "") StrSql += " And ContEndDate  <= '" + AppGlobal.ChkStr(sContEndEndDate) + "'";
            if (sContBeginAmount != "") StrSql += " And ContAmount  >= '" + AppGlobal.ChkStr(sContBeginAmount) + "'";
            if (sContEndAmount != "") StrSql += " And ContAmount  <= '" + AppGlobal.ChkStr(sContEndAmount) + "'";
            if (sMarginBegin != "") StrSql += " And Margin  >= '" + AppGlobal.ChkStr(sMarginBegin) + "'";
            if (sMarginEnd != "") StrSql += " And Margin  <= '" + AppGlobal.ChkStr(sMarginEnd) + "'";
            if (sDutyUserCode != "") StrSql += " And DutyUserCode  = '" + AppGlobal.ChkStr(sDutyUserCode) + "' ";
            if (sDutyDepCode != "") StrSql += " And DutyDepCode  = '" + AppGlobal.ChkStr(sDutyDepCode) + "' ";
            if (sSignBeginDate != "") StrSql += " And SignDate >= '" + AppGlobal.ChkStr(sSignBeginDate) + "'";
            if (sSignEndDate != "") StrSql += " And SignDate  <= '" + AppGlobal.ChkStr(sSignEndDate) + "'";
            if (sCloseBeginDate != "") StrSql += " And CloseDate >= '" + AppGlobal.ChkStr(sCloseBeginDate) + "'";
            if (sCloseEndDate != "") StrSql += " And CloseDate  <= '" + AppGlobal.ChkStr(sCloseEndDate) + "'";
            // IsExpired maps "1" to '是' and any other non-empty value to '否'. An empty value adds
            // no expiry condition at all.
            string sIsExpireStr = "否";
            if (sIsExpired == "1") sIsExpireStr = "是";
            if (sIsExpired != "") StrSql += " And IsExpire  = '" + sIsExpireStr + "'";
            // IsClose, IsDelete and ContSort pass through AppGlobal.StrToInt and are written as
            // bare numbers. isnull treats a missing IsClose or IsDelete as 0, so those rows count
            // as open and not deleted.
            if (sIsClose != "") StrSql += " And isnull(IsClose,0)  = " + AppGlobal.StrToInt(sIsClose).ToString() + " ";
            if (sIsDelete != "") StrSql += " And isnull(IsDelete,0)  = " + AppGlobal.StrToInt(sIsDelete).ToString() + " ";
            if (sCloseUserName != "") StrSql += " And CloseUserName  like '%" + AppGlobal.ChkStr(sCloseUserName) + "%'";
            if (sContSort != "") StrSql += " And ContSort  = " + AppGlobal.StrToInt(sContSort).ToString() + " ";
            // The later filters check their columns through Row.Table, which is the same table as
            // Data. An empty value is skipped just like an absent column.
            if (Row.Table.Columns.Contains("RegUserName") && !string.IsNullOrEmpty(Row["RegUserName"].ToString()))
            {
                StrSql += " and RegUserName like '%" + AppGlobal.ChkStr(Row["RegUserName"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("RegDateBegin") && !string.IsNullOrEmpty(Row["RegDateBegin"].ToString()))
            {
                // RegDate bounds are parsed with AppGlobal.StrToDate and written back with
                // DateTime.ToString(). The SQL text therefore uses the current culture's date
                // format, not the caller's string.
                StrSql += " And RegDate >= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(Row["RegDateBegin"].ToString())).ToString() + "' ";
            }
            if (Row.Table.Columns.Contains("RegDateEnd") && !string.IsNullOrEmpty(Row["RegDateEnd"].ToString()))
            {
                StrSql += " And RegDate <= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(Row["RegDateEnd"].ToString())).ToString() + "' ";
            }
            // IsAuditing and ChangeType treat '全部' as no filter. For ChangeType, '未变更' selects
            // rows whose ChangeType is null or empty, and any other value must match exactly.
            if (Row.Table.Columns.Contains("IsAuditing") && !string.IsNullOrEmpty(Row["IsAuditing"].ToString()) && Row["IsAuditing"].ToString()!="全部")
            {
                StrSql += " and IsAuditing='" + AppGlobal.ChkStr(Row["IsAuditing"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("ChangeType") && !string.IsNullOrEmpty(Row["ChangeType"].ToString())&& Row["ChangeType"].ToString()!="全部")
            {
                if (Row["ChangeType"].ToString() == "未变更")
                {
                    StrSql += " and isnull(ChangeType,'')=''";
                }
                else
                {
                    StrSql += " and ChangeType='" + AppGlobal.ChkStr(Row["ChangeType"].ToString()) + "'";
                }
                
            }
            // The finished condition is stored on Bp.LoginExcelSQL before paging, so that login
            // state holds the most recent contract-list filter after this call.
            Bp.LoginExcelSQL = StrSql;
            string Orderby = "RegDate"; //排序
            string TableName = "view_HSPR_Contract_Filter";   //查找的view或表名称
            // GetListPJ pages view_HSPR_Contract_Filter ordered by RegDate, with ContID as key.
            // The page and rows columns must exist and convert to int, otherwise Convert.ToInt32
            // or the row indexer throws before any query runs.
            DataSet ret = BaseGetData.GetListPJ(Bp.LoginSQLConnStr, out TotalCount, out PageCount, StrSql, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), Orderby, 1, TableName, "ContID");
            return JSONHelper.ToEasyUiGrid(ret);
        }
        /// <summary>
        /// Builds a four-table DataSet for one customer and serialises it with
        /// JSONHelper.FromDataSet. The tables are the base record as CustMer, interests as
        /// CustInterests, the debt as DebtsAmount and VAT details as VATSetting. The last three
        /// always hold exactly one row, so a client can read row 0 without checking for absence.
        /// </summary>
        private string GetCustInformation(DataRow Row)
        {
            try
            {
                if (Row["CustID"].ToString() == "")
                {
                    return "";
                }
                DataSet ret = new DataSet();
                DBComTables.House.TbHSPRCustomer tCust = new DBComTables.House.TbHSPRCustomer();
                // The same StrToLong conversion of CustID is used for the base record, the
                // interests filter, the debt lookup and the VAT lookup.
                tCust.CustID = AppGlobal.StrToLong(Row["CustID"].ToString());
                DataTable dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Customer_Base_Filter(ref tCust);
                dt.TableName = "CustMer";
                ret.Tables.Add(dt);

                DBComTables.House.TbHSPRCustomerInterests tCustInterests = new DBComTables.House.TbHSPRCustomerInterests();
                // The interests condition is passed as raw SQL through SQLEx, with CustID written
                // as a converted number.
                tCustInterests.SQLEx = " and CustID = " + AppGlobal.StrToLong(Row["CustID"].ToString()).ToString();
                DataTable dtInterest = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_CustomerInterests_Filter(ref tCustInterests);
                DataTable Erp_Cust_Interests = new DataTable();
                Erp_Cust_Interests.TableName = "CustInterests";
                Erp_Cust_Interests.Columns.Add("CustInterestsList");
                // A placeholder row with an empty list is added first, so the table has a row even
                // when the customer has no interests.
                DataRow rowInterests = Erp_Cust_Interests.NewRow();
                rowInterests["CustInterestsList"] = "";
                Erp_Cust_Interests.Rows.Add(rowInterests);
                string customerInterests = string.Empty;
                if (dtInterest.Rows.Count > 0)
                {
                    for (int i = 0; i < dtInterest.Rows.Count; i++)
                    {
                        // Interests are joined with a leading comma that Remove(0, 1) strips
                        // afterwards: values A and B give ",A,B", then "A,B".
                        customerInterests += "," + dtInterest.Rows[i]["CustInterests"].ToString();
                    }
                }
                // The strip runs only on a non-empty string, because Remove(0, 1) on an empty
                // string would throw.
                if (!string.IsNullOrEmpty(customerInterests))
                    Erp_Cust_Interests.Rows[0]["CustInterestsList"] = customerInterests.Remove(0, 1);
                ret.Tables.Add(Erp_Cust_Interests);

                DataTable Erp_Cust_DebtsAmount = new DataTable();
                Erp_Cust_DebtsAmount.Columns.Add("DebtsAmount");
                DataRow rDeb = Erp_Cust_DebtsAmount.NewRow();
                rDeb["DebtsAmount"] = "";
                Erp_Cust_DebtsAmount.Rows.Add(rDeb);
                Erp_Cust_DebtsAmount.TableName = "DebtsAmount";
                string DebtsAmount = "";
                long custId = AppGlobal.StrToLong(Row["CustID"].ToString());
                // The debt is requested for the login project, Bp.LoginCommID, rather than for any
                // project taken from the customer row. Only the first returned row's DebtsAmount
                // is used.
                DataTable dtCustDebt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Customer_FilterDebt(AppGlobal.StrToInt(Bp.LoginCommID), custId, 0);
                if (dtCustDebt.Rows.Count > 0)
                {
                    DataRow rowDebt = dtCustDebt.Rows[0];
                    DebtsAmount = rowDebt["DebtsAmount"].ToString();
                }
                // The 元 suffix is added only to a non-empty amount, so a customer without a debt
                // row shows an empty cell rather than a bare "元".
                if (!string.IsNullOrEmpty(DebtsAmount))
                    Erp_Cust_DebtsAmount.Rows[0]["DebtsAmount"] = DebtsAmount + "元";
                ret.Tables.Add(Erp_Cust_DebtsAmount);


                DataTable VATSetting = new DataTable();
                VATSetting.Columns.Add("VATCode");
                VATSetting.Columns.Add("VATName");
                VATSetting.Columns.Add("VATNumber");
                VATSetting.Columns.Add("VATAddLinkTel");
                VATSetting.Columns.Add("VATBankAccoutNumber");
                VATSetting.TableName = "VATSetting";
                // All five VAT columns start as empty strings, so the single row exists before the
                // lookup.
                DataRow VATSettingRow = VATSetting.NewRow();
                VATSettingRow["VATCode"] = "";
                VATSettingRow["VATName"] = "";
                VATSettingRow["VATNumber"] = "";
                VATSettingRow["VATAddLinkTel"] = "";
                VATSettingRow["VATBankAccoutNumber"] = "";
                VATSetting.Rows.Add(VATSettingRow);
                Bll_Tb_HSPR_CustVATSetting bll = new Bll_Tb_HSPR_CustVATSetting();
                // The VAT lookup filters on VATCustID, and only the first model in the returned
                // list is copied into the row.
                List<HM.Model.HSPR.Tb_HSPR_CustVATSetting> List = bll.GetModelList(" VATCustID = " + custId.ToString());
                if (List.Count > 0)
                {
                    HM.Model.HSPR.Tb_HSPR_CustVATSetting model = new HM.Model.HSPR.Tb_HSPR_CustVATSetting();
                    model=List[0];
                    VATSetting.Rows[0]["VATCode"] = model.VATCode;
                    VATSetting.Rows[0]["VATName"] = model.VATName;
                    VATSetting.Rows[0]["VATNumber"] = model.VATNumber;
                    VATSetting.Rows[0]["VATAddLinkTel"] = model.VATAddLinkTel;
                    VATSetting.Rows[0]["VATBankAccoutNumber"] = model.VATBankAccoutNumber;
                }
                ret.Tables.Add(VATSetting);
                return JSONHelper.FromDataSet(ret);
            }
            catch (Exception)
            {
                // Every exception, from a bad CustID to a database error, returns "" here. That is
                // the same response as an empty CustID, so callers cannot tell the two apart.
                return "";                
            }
        }
        /// <summary>
        /// Deletes a batch of contracts only if none of them has fees. AllData holds JSON that
        /// JSONHelper turns into a DataTable. Every ContID is checked first, and deleting starts
        /// only after all checks pass. The first contract that fails stops the check and is named
        /// by its ContSign in a "false|" message. An empty array also returns a "false|" message.
        /// </summary>
        private string ContractDelete(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            bool bSuccess = true;
            DataTable dtAll = JSONHelper.JsonToDataTable(Row["AllData"].ToString());
            string sResult = "";
            if (dtAll.Rows.Count > 0)
            {
                foreach (DataRow drowc in dtAll.Rows)
                {
                    // bSuccess is overwritten on each row and the loop breaks on the first
                    // failure, so after the loop it is true only when every contract passed.
                    bSuccess = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Contract_CheckDel_Fee(AppGlobal.StrToLong(drowc["ContID"].ToString()));
                    if (!bSuccess)
                    {
                        sResult = "false|合同" + drowc["ContSign"].ToString() + "已产生费用请重新选择";
                        break;
                    }
                }
                if (bSuccess)//全部合同可以删除
                {
                    // This second pass runs only after all the checks, so one failing contract
                    // anywhere in the list keeps the earlier ones from being deleted. Each delete
                    // is a separate business-rule call.
                    foreach (DataRow drow in dtAll.Rows)
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Contract_Base_Delete(AppGlobal.StrToLong(drow["ContID"].ToString()));
                    }
                    return "true|删除成功";
                }
                else
                    return sResult;
            }
            else
                return "false|没有要删除的合同";      
        }
        /// <summary>
        /// Deletes audited contract fees listed in the comma-separated IDList. ContID must be
        /// present and not "0", otherwise the call answers "false|" at once. Each entry goes
        /// through long.Parse, which throws on blank or non-numeric text such as a trailing comma,
        /// and IDs already handled by then stay deleted.
        /// </summary>
        private string AuditingConFeesDelAndSingle(DataRow Row)
        {
            string sContID = "";
            if (Row.Table.Columns.Contains("ContID"))
            {
                sContID = Row["ContID"].ToString();
            }
            if (sContID == "0" || sContID == "") return "false|删除失败";
            if (Row.Table.Columns.Contains("IDList") && Row["IDList"].ToString() != "")
            {
                string[] sIDList = Row["IDList"].ToString().Split(',');
                for (int i = 0; i < sIDList.Length; i++)//循环删除审核费用
                {
                    new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditingConFees_Delete(long.Parse(sIDList[i].ToString()));
                }
                return "true|费用删除成功！";
            }
            else
                return "false|没有要删除的费用！";
        }

        /// <summary>
        /// 变更审核删除费用
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string AuditionChangeDelFees(DataRow Row)
        {
                // Removes fees from the change-audit temporary table, but first checks whether
                // each fee already reached a project ledger. A fee that has a
                // Tb_HSPR_ContractFeesWhereabouts row is looked up in that project's database. It
                // is skipped when the ledger row has IsCharge, IsFreeze, IsProperty, IsPrec or
                // IsBank set, or a DueAmount that differs from DebtsAmount. Any other fee is
                // deleted from Tb_HSPR_ContractFeesTemp on the private connection.
                string sContID = "";
                if (Row.Table.Columns.Contains("ContID"))
                {
                    sContID = Row["ContID"].ToString();
                }
                if (sContID == "0" || sContID == "") return "false|删除失败";
                // The message starts as the success text and is replaced as soon as a fee is
                // skipped. It is never reset, so one skipped fee turns the final text into the
                // partial-failure message, while the response still begins with "true|".
                string errorMeg = "费用删除成功";
                if (Row.Table.Columns.Contains("IDList") && Row["IDList"].ToString() != "")
                {
                    string[] sIDList = Row["IDList"].ToString().Split(',');
                    for (int i = 0; i < sIDList.Length; i++)//循环删除审核费用
                    {
                        //查询正式合同费用所在项目
                        string strsqlFeesWhereabout = "Select * from dbo.Tb_HSPR_ContractFeesWhereabouts where ContID='" + AppGlobal.ChkStr(sContID) + "' AND FeesID='" + AppGlobal.ChkStr(sIDList[i]) + "';";
                        // The whereabouts lookup uses the login connection, while the delete below
                        // uses PubConstant.PrivateConnectionString.
                        DataTable dtFeesWhereabout = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strsqlFeesWhereabout).Tables[0];
                        if (dtFeesWhereabout.Rows.Count > 0)
                        {
                            //获取正式合同当前费用收费状态
                            string commBurstConnectonStr = Burst.GetCommBurstConnectonStr(dtFeesWhereabout.Rows[0]["CommID"].ToString(), Bp.LoginCorpID);
                            // Only the first whereabouts row decides which project database is
                            // asked, through Burst.GetCommBurstConnectonStr with that row's CommID
                            // and Bp.LoginCorpID.
                            string strsql =
                                " SELECT * FROM view_HSPR_Fees_Filter WHERE CommID='" + dtFeesWhereabout.Rows[0]["CommID"].ToString() + "' AND ContID = '" + AppGlobal.ChkStr(sContID) + "' AND FeesID='" +
                                 AppGlobal.ChkStr(sIDList[i]) + "' " +
                                 "AND (isnull(IsCharge, 0) <> 0 OR isnull(IsFreeze, 0) <> 0 OR isnull(IsProperty, 0) <> 0 OR isnull(IsPrec, 0) <> 0 OR DueAmount <> DebtsAmount OR isnull(IsBank, 0) <> 0) ";
                            DataTable dtChargeStatus = new DbHelperSQLP(commBurstConnectonStr).Query(strsql).Tables[0];
                            // One matching ledger row is enough to skip this ID: continue moves on
                            // to the next ID without deleting it.
                            if (dtChargeStatus.Rows.Count>0)
                            {
                                errorMeg = "有费用已被收取或部分收取等未删除成功";
                                continue;
                            }
                            
                        }
                        
                        // The delete matches both FeesID and ContID, so an ID that belongs to
                        // another contract removes nothing.
                        string sql = "delete Tb_HSPR_ContractFeesTemp where FeesID='" + AppGlobal.ChkStr(sIDList[i].ToString()) + "' and ContID='" + AppGlobal.ChkStr(sContID) + "';";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                    }
                    return "true|" + errorMeg + "！";
                }
                else
                    return "false|没有要删除的费用！";
        }
        /// <summary>
        /// 费用计算引擎
        /// </summary>
        /// <returns></returns>
        private string ConFeesCalc(DataTable Data)
        {
            #region --数据控件获取

            #region--数据控件获取

            // Entry point of the fee engine for the contract's own schedule. It reads ContID from
            // the first row, rejects a ContID that converts to 0, and runs CaluFee with
            // bIsAuditing true on the login connection. CaluFee reports problems only through
            // ErrorMsg, so an empty message after the call means success.
            DataRow Row = Data.Rows[0];
            string sContSort = "";
            if (Data.Columns.Contains("ContSort")) sContSort = Row["ContSort"].ToString();
            string sContID = "";
            if (Data.Columns.Contains("ContID")) sContID = Row["ContID"].ToString();

            #endregion


            int iContSort = AppGlobal.StrToInt(sContSort.ToString());
            long lngContID = AppGlobal.StrToLong(sContID.ToString());
            string strUserCode = Bp.LoginUserCode;
            string re = "";
            if (lngContID == 0)
            {
                re = "false|没有有效合同，请输入新合同后再计算！";
                return re;
            }
            string ErrorMsg = "";
            bool bIsAuditing = true;

            // ErrorMsg is passed by ref and stays empty on success. CaluFee fills it and returns
            // before writing any fee when no live contract with both dates is found, or when
            // PayPeriod is -1.
            CaluFee(lngContID, strUserCode, bIsAuditing, ref ErrorMsg, Bp.LoginSQLConnStr);
            if (ErrorMsg == "")
            {
                return "true|计算费用成功";
            }
            else
                return "false|" + ErrorMsg;
            #endregion
        }
        /// <summary>
        /// Variant of ConFeesCalc that lets the request choose the schedule. The PayPeriod and
        /// PayType text from the row is handed to CaluFeeEx, which converts it and uses it instead
        /// of the contract's stored values. Missing columns arrive as empty strings.
        /// </summary>
        private string ConFeesCalc_Ex(DataTable Data)
        {
            #region --数据控件获取

            DataRow Row = Data.Rows[0];
            string sContSort = "";
            string sPayPeriod = "";
            string sPayType = "";
            if (Data.Columns.Contains("ContSort")) sContSort = Row["ContSort"].ToString();
            string sContID = "";
            if (Data.Columns.Contains("ContID")) sContID = Row["ContID"].ToString();
            if (Data.Columns.Contains("PayPeriod")) sPayPeriod = Row["PayPeriod"].ToString();
            if (Data.Columns.Contains("PayType")) sPayType = Row["PayType"].ToString();
            #endregion



            int iContSort = AppGlobal.StrToInt(sContSort.ToString());
            long lngContID = AppGlobal.StrToLong(sContID.ToString());
            string strUserCode = Bp.LoginUserCode;
            string re = "";
            if (lngContID == 0)
            {
                re = "false|没有有效合同，请输入新合同后再计算！";
                return re;
            }
            string ErrorMsg = "";
            bool bIsAuditing = true;

            // The same ContID-0 guard and ErrorMsg convention as in ConFeesCalc apply. CaluFeeEx,
            // however, reads fee settings from the temporary setting view on the private
            // connection.
            CaluFeeEx(lngContID, strUserCode, bIsAuditing, ref ErrorMsg, Bp.LoginSQLConnStr, sPayPeriod, sPayType);
            if (ErrorMsg == "")
            {
                return "true|计算费用成功";
            }
            else
                return "false|" + ErrorMsg;
        }


        /// <summary>
        /// 现有所有编号合同的引擎计算
        /// </summary>
        /// <param name="ContID">合同ID</param>
        /// <param name="strUserCode">操作用户代码</param>
        /// <param name="bIsAuditing">是否写入审核费用</param>
        /// <param name="ErrorMsg">返回的错误信息</param>
        /// <param name="ConnStr"></param>
        private void CaluFee(long ContID, string strUserCode, bool bIsAuditing, ref string ErrorMsg, string ConnStr)
        {
            // Loads the contract's PayPeriod, PayType and ContSort, then hands the settings whose
            // ChargeType is '根据合同标准计费' to CaluSettingFees. The defaults 1, 0 and 1 are replaced
            // whenever the contract row is found.
            int PayPeriod = 1;              //计费周期
            int PayType = 0;                //预付 后付
            int iSort = 1;                  //合同属性

            // The filter requires a live contract (IsDelete null or 0) with both dates set. A
            // deleted contract and a contract missing a date therefore get the same 'dates
            // incomplete' message.
            string sql = " and ContID = " + ContID.ToString() + " and isnull(IsDelete,0) = 0 ";   //未作废的合同
            sql += " and (not ContEndDate is null) ";     //合同开始结束日期都不为空
            sql += " and (not ContStartDate is null) ";
            DBComTables.HSPR.TbHSPRContract TbHSPRContract = new DBComTables.HSPR.TbHSPRContract();
            TbHSPRContract.SQLEx = sql;
            DataTable dtCont = new BusinessRule.TWBusinRule(ConnStr).HSPR_Contract_Base_Filter(ref TbHSPRContract);
            if (dtCont.Rows.Count > 0)
            {
                DataRow rowC = dtCont.Rows[0];
                PayPeriod = AppGlobal.StrToInt(rowC["PayPeriod"].ToString());
                PayType = AppGlobal.StrToInt(rowC["PayType"].ToString());
                iSort = AppGlobal.StrToInt(rowC["ContSort"].ToString());
                // PayPeriod -1 stops the calculation before any settings are read, so no fees are
                // written for such contracts.
                if (PayPeriod == -1)
                {
                    ErrorMsg = "计费周期为按比例计费，请手动输入费用！";
                    return;
                }
            }
            else
            {
                ErrorMsg = "合同的开始和结束时间没有填写完整！";
                return;
            }
            dtCont.Dispose();

            DBComTables.HSPR.TbHSPRContractSetting TbHSPRContractSetting = new DBComTables.HSPR.TbHSPRContractSetting();
            // The settings query runs on the same ConnStr as the contract lookup, and
            // CaluSettingFees processes the rows in the order the filter helper returns them.
            TbHSPRContractSetting.SQLEx = " and ContID = " + ContID.ToString() + " and ChargeType='根据合同标准计费' ";
            DataTable dtContSetting = new BusinessRule.TWBusinRule(ConnStr).HSPR_ContractSetting_Base_Filter(ref TbHSPRContractSetting);
            CaluSettingFees(dtContSetting, ContID, strUserCode, bIsAuditing, ConnStr, PayPeriod, PayType, iSort);
            dtContSetting.Dispose();
        }

        /// <summary>
        /// 根据传入的计费周期和计费类型计算合同费用
        /// </summary>
        /// <param name="ContID">合同ID</param>
        /// <param name="strUserCode">操作用户代码</param>
        /// <param name="bIsAuditing">是否写入审核费用</param>
        /// <param name="ErrorMsg">返回的错误信息</param>
        /// <param name="ConnStr">连接字符串</param>
        /// <param name="mPayPeriod">计费周期</param>
        /// <param name="mPayType">计费类型</param>
        private void CaluFeeEx(long ContID, string strUserCode, bool bIsAuditing, ref string ErrorMsg, string ConnStr, string mPayPeriod, string mPayType)
        {
            // Performs the same checks as CaluFee, but PayPeriod and PayType come from mPayPeriod
            // and mPayType. The contract row only supplies ContSort and confirms that a live
            // contract with both dates exists.
            int PayPeriod = 1;              //计费周期
            int PayType = 0;                //预付 后付
            int iSort = 1;                  //合同属性

            string sql = " and ContID = " + ContID.ToString() + " and isnull(IsDelete,0) = 0 ";   //未作废的合同
            sql += " and (not ContEndDate is null) ";       //合同开始结束日期都不为空
            sql += " and (not ContStartDate is null) ";
            DBComTables.HSPR.TbHSPRContract TbHSPRContract = new DBComTables.HSPR.TbHSPRContract();
            TbHSPRContract.SQLEx = sql;
            DataTable dtCont = new BusinessRule.TWBusinRule(ConnStr).HSPR_Contract_Base_Filter(ref TbHSPRContract);
            if (dtCont.Rows.Count > 0)
            {
                DataRow rowC = dtCont.Rows[0];
                // Because the request's period replaces the contract's, a caller can recompute the
                // same contract on a different schedule. A requested period of -1 is still
                // refused.
                PayPeriod = AppGlobal.StrToInt(mPayPeriod);
                PayType = AppGlobal.StrToInt(mPayType);
                iSort = AppGlobal.StrToInt(rowC["ContSort"].ToString());
                if (PayPeriod == -1)
                {
                    ErrorMsg = "计费周期为按比例计费，请手动输入费用！";
                    return;
                }
            }
            else
            {
                ErrorMsg = "合同的开始和结束时间没有填写完整！";
                return;
            }
            dtCont.Dispose();

            // Settings come from view_HSPR_ContractSettingTemp_Filter on the private connection,
            // ordered by StandCommID, ChargeType and BeginDate. Fees are therefore generated
            // project by project, and in start-date order within each project.
            string sqlDtContSetting = "select * from view_HSPR_ContractSettingTemp_Filter where ContID='" + ContID.ToString() + "' and ChargeType='根据合同标准计费' order by StandCommID,ChargeType,BeginDate ";
            DataTable dtContSetting = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sqlDtContSetting).Tables[0];//费用项信息
            CaluSettingFees(dtContSetting, ContID, strUserCode, bIsAuditing, ConnStr, PayPeriod, PayType, iSort);
            dtContSetting.Dispose();
        }

        /// <summary>
        /// 按合同费用设置逐项计算费用并写入
        /// </summary>
        private void CaluSettingFees(DataTable dtContSetting, long ContID, string strUserCode, bool bIsAuditing, string ConnStr, int PayPeriod, int PayType, int iSort)
        {
            // Turns each fee setting row into fee records by walking its date range in billing
            // periods and writing amounts through InsertFee. CalcType 0 charges ContPrice × Num
            // per month, CalcType 1 charges ContPrice as a fixed amount, and CalcType 2 hands the
            // schedule to HSPR_Contract_Calc. PayPeriod 0 sums a row into one fee over its whole
            // range, while a positive PayPeriod writes one fee per period or month segment.
            // PayType 0 charges whole periods with a prorated tail, and PayType 1 prorates every
            // segment by days.
            string sFeesDueDate = "";
            string sFeesStateDate = "";
            string sFeesEndDate = "";
            string strStanMemo = "";        //计费数量及标准费用备注
            DateTime FeesDueDate = new DateTime(1900, 1, 1);
            DateTime FeesStateDate = new DateTime(1900, 1, 1);
            DateTime BeginDate = new DateTime(1900, 1, 1);
            DateTime FeesEndDate = new DateTime(1900, 1, 1);
            DateTime SegStartDate = new DateTime(1900, 1, 1);
            DateTime SegEndDate = new DateTime(1900, 1, 1);
            DateTime IncreDate = new DateTime(1900, 1, 1);
            DateTime nDate = new DateTime(1900, 1, 1);

            #region --计费变量

            int SplitDay = 0;               //费用分割日
            int DueSplitDay = 0;            //截至日
            int CommID = 0;                 //项目ID
            long CustID = 0;                //客商ID
            long RoomID = 0;                //物业ID
            long CostID = 0;                //费用科目
            string strMemo = "";            //备注 
            decimal Num = 0;                //计费数量
            int CalcType = 0;               //0 按月计费 1 固定额计费 2 按周期计费
            decimal ContPrice = 0;          //合同单价
            int IncreType = 0;              //0 为百分比增幅 1为定价增幅
            decimal IncreRate = 0;          //增幅系数
            int IncrePeriod = 0;            //增幅周期
            string strFeesStateDate = "";   //费用开始时间
            string strFeesEndDate = "";     //费用结束时间
            string strFeesDueDate = "";     //费用截至时间
            // iDueSeconds is declared once per call and only ever increases, across all setting
            // rows. Wherever a per-period fee is written, its due time is the current FeesDueDate
            // plus that many seconds, so successive fees get due times one second apart on top of
            // their period's due date.
            int iDueSeconds = 0;            //截至时间秒数偏移
            decimal decAmount = 0;          //费用额
            // MaxDayNum starts at 30 but is set from AppGlobal.GetMaxDay or from iMonthDay before
            // every prorated division that reads it.
            decimal MaxDayNum = 30;         //自然月天数
            // decAmount_1 and decAmount_3 are not cleared when a new setting row starts.
            // decAmount_3 is zeroed after each postpaid period, and decAmount_1 is overwritten
            // whenever a segment starts on BeginDate.
            decimal decAmount_3 = 0;        //本计费周期已计费用
            decimal decAmount_1 = 0;        //第一个自然月的计算费用
            decimal decAmount_4 = 0;        //最后一个月的补差费用
            int IncreCount = 0;             //增幅周期内已计月数

            #endregion

            // Rows are handled one after another, sharing only the counters above. ContPrice is
            // re-read for every row, so a price increase never carries from one row into the next.
            foreach (DataRow rowContS in dtContSetting.Rows)
            {
                strMemo = "";
                CommID = AppGlobal.StrToInt(rowContS["StandCommID"].ToString());
                CustID = AppGlobal.StrToLong(rowContS["CustID"].ToString());
                RoomID = AppGlobal.StrToLong(rowContS["RoomID"].ToString());
                CostID = AppGlobal.StrToLong(rowContS["CostID"].ToString());
                Num = AppGlobal.StrToDec(rowContS["ContNum"].ToString());
                CalcType = AppGlobal.StrToInt(rowContS["CalcType"].ToString());
                ContPrice = AppGlobal.StrToDec(rowContS["ContPrice"].ToString());
                IncreType = AppGlobal.StrToInt(rowContS["IncreType"].ToString());
                IncreRate = AppGlobal.StrToDec(rowContS["IncreRate"].ToString());
                IncrePeriod = AppGlobal.StrToInt(rowContS["IncrePeriod"].ToString());
                // DueDate is parsed directly, while BeginDate and EndDate first pass through
                // AppGlobal.StrDateToDate. All three end up formatted as yyyy-MM-dd HH:mm:ss
                // before the range check and the branch logic use them.
                sFeesDueDate = AppGlobal.StrToDate(rowContS["DueDate"].ToString()).ToString("yyyy-MM-dd HH:mm:ss");
                sFeesStateDate = AppGlobal.StrDateToDate(rowContS["BeginDate"].ToString());
                sFeesEndDate = AppGlobal.StrDateToDate(rowContS["EndDate"].ToString());
                FeesStateDate = AppGlobal.StrToDate(sFeesStateDate);
                FeesEndDate = AppGlobal.StrToDate(sFeesEndDate);
                FeesDueDate = AppGlobal.StrToDate(sFeesDueDate);
                sFeesStateDate = FeesStateDate.ToString("yyyy-MM-dd HH:mm:ss");
                sFeesEndDate = FeesEndDate.ToString("yyyy-MM-dd HH:mm:ss");
                sFeesDueDate = FeesDueDate.ToString("yyyy-MM-dd HH:mm:ss");

                //过滤掉开始大于结束的无效数据
                if (AppGlobal.CompDateDay(sFeesEndDate, sFeesStateDate) > 0)
                    continue;

                //按固定月或固定额的方式进行计费
                if (CalcType == 0 || CalcType == 1)
                {
                    // PayPeriod 0 walks the range one month per step (iStepMonths 1) but adds
                    // every step into decTotal. Only after the walk does it write a single fee,
                    // and that fee carries the setting's own start, end and due dates.
                    if (PayPeriod == 0)//按月计费，合并为一条费用
                    {
                        // iFirstPeriod starts at 1 and drops by one per step or segment. For
                        // CalcType 1 only the first pass meets the iFirstPeriod > 0 test, so the
                        // fixed amount counts once for the whole range.
                        int iFirstPeriod = 1;       //固定额只在首期计费
                        int iStepMonths = 1;        //每期月数
                        decimal decTotal = 0;       //合计费用
                        if (sFeesStateDate != "" && sFeesEndDate != "" && sFeesDueDate != "")
                        {
                            FeesDueDate = AppGlobal.StrToDate(sFeesDueDate);
                            FeesStateDate = AppGlobal.StrToDate(sFeesStateDate);
                            BeginDate = FeesStateDate;
                            // FeesEndDate becomes the day after the setting's end, an exclusive
                            // bound. A range ending on the 30th is bounded by the next day, and
                            // each fee's last day is computed as that bound minus one day.
                            FeesEndDate = AppGlobal.StrToDate(sFeesEndDate).AddDays(1);

                            if (PayType == 0)//预付
                            {
                                IncreCount = 0;
                                // SplitDay and DueSplitDay keep the start and due days of the
                                // month. They are passed to every AppGlobal.AddMonth call in this
                                // walk as the reference day for the period and due-date
                                // boundaries.
                                SplitDay = FeesStateDate.Day;
                                DueSplitDay = FeesDueDate.Day;
                                nDate = AppGlobal.AddMonth(FeesStateDate, SplitDay, iStepMonths);
                                // The loop runs while the next boundary nDate still lies before
                                // the exclusive end. Only whole steps are charged here, and any
                                // shorter remainder is left for the block after the loop.
                                while (AppGlobal.CompDateDay(nDate, FeesEndDate) > 0)
                                {
                                    strFeesStateDate = FeesStateDate.ToString("yyyy-MM-dd HH:mm:ss");
                                    // When nDate kept the split day, the step ends the day before
                                    // it. Otherwise the end is recomputed from SplitDay, and if
                                    // that lands after nDate it falls back to the day before
                                    // nDate.
                                    if (nDate.Day == SplitDay)
                                    {
                                        strFeesEndDate = nDate.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
                                    }
                                    else
                                    {
                                        strFeesEndDate = AppGlobal.AddMonth(nDate, SplitDay, 0).ToString("yyyy-MM-dd HH:mm:ss");
                                        if (AppGlobal.CompDateDay(nDate, AppGlobal.StrToDate(strFeesEndDate)) > 0)
                                            strFeesEndDate = nDate.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
                                    }
                                    strFeesDueDate = FeesDueDate.AddSeconds(iDueSeconds).ToString("yyyy-MM-dd HH:mm:ss");
                                    decAmount = 0;
                                    if (CalcType == 0)
                                    {
                                        for (int i = 0; i < iStepMonths; i++)
                                        {
                                            // Monthly pricing calls StepIncrePrice once per month,
                                            // so with IncrePeriod 12 the price first rises in the
                                            // 13th month. Each month adds Round(ContPrice × Num);
                                            // for example, price 100 and Num 3 add 300.
                                            ContPrice = StepIncrePrice(ref IncreCount, 1, IncreType, ContPrice, IncreRate, IncrePeriod);
                                            strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            decAmount += AppGlobal.Round(ContPrice * Num);
                                        }
                                    }
                                    else
                                    {
                                        // For a fixed amount the increase counter advances by the
                                        // whole step at once. The amount is counted only while
                                        // iFirstPeriod is positive, which means once.
                                        ContPrice = StepIncrePrice(ref IncreCount, iStepMonths, IncreType, ContPrice, IncreRate, IncrePeriod);
                                        strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                        if (iFirstPeriod > 0)
                                            decAmount += AppGlobal.Round(ContPrice);
                                    }
                                    decTotal += decAmount;
                                    iFirstPeriod--;
                                    // iDueSeconds is advanced here as well, although this
                                    // PayPeriod 0 path writes its single fee with the setting's
                                    // own due date string.
                                    iDueSeconds++;
                                    // The next step starts on nDate when nDate kept the split day,
                                    // otherwise on the day after the SplitDay-based date. nDate
                                    // and the due date then move forward one step.
                                    if (nDate.Day == SplitDay)
                                        FeesStateDate = nDate;
                                    else
                                        FeesStateDate = AppGlobal.AddMonth(nDate, SplitDay, 0).AddDays(1);  //修正起始日
                                    nDate = AppGlobal.AddMonth(nDate, SplitDay, iStepMonths);              //费用月份
                                    FeesDueDate = AppGlobal.AddMonth(FeesDueDate, DueSplitDay, iStepMonths);   //截至月份
                                }

                                // The remainder block runs when the whole steps left days
                                // uncharged, that is when FeesStateDate still lies before the
                                // exclusive end.
                                if (AppGlobal.CompDateDay(FeesStateDate, FeesEndDate) > 0)//最后不满一期的费用
                                {
                                    nDate = FeesEndDate;
                                    strFeesStateDate = FeesStateDate.ToString("yyyy-MM-dd HH:mm:ss");
                                    strFeesEndDate = nDate.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
                                    strFeesDueDate = FeesDueDate.AddSeconds(iDueSeconds).ToString("yyyy-MM-dd HH:mm:ss");
                                    DateTime CalcDate = FeesStateDate;
                                    decAmount = 0;
                                    if (CalcType == 0)
                                    {
                                        // CalcDate first marks one month into the remainder. Whole
                                        // months are charged while CalcDate has not passed the
                                        // end, and CalcDate then stands one month past the last
                                        // charged boundary. It is stepped back when it reached or
                                        // passed the end, so iRestDays counts only the uncharged
                                        // days.
                                        if (FeesStateDate.Day == SplitDay)
                                            CalcDate = AppGlobal.AddMonth(FeesStateDate, SplitDay, 1);
                                        else
                                            CalcDate = AppGlobal.AddMonth(FeesStateDate.AddDays(-1), SplitDay, 1);
                                        for (int i = 0; i < iStepMonths && !(AppGlobal.CompDateDay(CalcDate, FeesEndDate) < 0); i++)
                                        {
                                            ContPrice = StepIncrePrice(ref IncreCount, 1, IncreType, ContPrice, IncreRate, IncrePeriod);
                                            strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            decAmount += AppGlobal.Round(ContPrice * Num);
                                            CalcDate = AppGlobal.AddMonth(CalcDate, SplitDay, 1);
                                        }
                                        if (!(AppGlobal.CompDateDay(CalcDate, FeesEndDate) > 0))
                                            CalcDate = AppGlobal.AddMonth(CalcDate, SplitDay, -1);
                                        //最后一个（不到整月的时间段内的）费用计算
                                        int iRestDays = AppGlobal.CompDateDay(CalcDate, FeesEndDate);
                                        // Leftover days are charged pro rata. With 10 days left, a
                                        // GetMaxDay result of 30, price 100 and Num 3, the amount
                                        // is Round(10 / 30 × 100 × 3) = 100.
                                        if (iRestDays > 0)
                                        {
                                            ContPrice = StepIncrePrice(ref IncreCount, 1, IncreType, ContPrice, IncreRate, IncrePeriod);
                                            MaxDayNum = AppGlobal.GetMaxDay(CalcDate);
                                            strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            decAmount += AppGlobal.Round((decimal)iRestDays / MaxDayNum * ContPrice * Num);
                                        }
                                    }
                                    else
                                    {
                                        // The fixed-amount remainder repeats the pattern with
                                        // whole steps of iStepMonths. Every addition is still
                                        // gated by iFirstPeriod, so the remainder adds anything
                                        // only when the whole range was shorter than one step.
                                        if (FeesStateDate.Day == SplitDay)
                                            CalcDate = AppGlobal.AddMonth(FeesStateDate, SplitDay, iStepMonths);
                                        else
                                            CalcDate = AppGlobal.AddMonth(FeesStateDate.AddDays(-1), SplitDay, iStepMonths);
                                        while (!(AppGlobal.CompDateDay(CalcDate, FeesEndDate) < 0))
                                        {
                                            ContPrice = StepIncrePrice(ref IncreCount, iStepMonths, IncreType, ContPrice, IncreRate, IncrePeriod);
                                            strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            if (iFirstPeriod > 0)
                                                decAmount += AppGlobal.Round(ContPrice);
                                            CalcDate = AppGlobal.AddMonth(CalcDate, SplitDay, iStepMonths);
                                        }
                                        if (!(AppGlobal.CompDateDay(CalcDate, FeesEndDate) > 0))
                                            CalcDate = AppGlobal.AddMonth(CalcDate, SplitDay, 0 - iStepMonths);
                                        //最后一个（不到整月的时间段内的）费用计算
                                        int iRestDays = AppGlobal.CompDateDay(CalcDate, FeesEndDate);
                                        if (iRestDays > 0)
                                        {
                                            ContPrice = StepIncrePrice(ref IncreCount, iStepMonths, IncreType, ContPrice, IncreRate, IncrePeriod);
                                            MaxDayNum = AppGlobal.GetMaxDay(CalcDate);
                                            strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            if (iFirstPeriod > 0)
                                                decAmount += AppGlobal.Round((decimal)iRestDays / MaxDayNum * ContPrice);
                                        }
                                    }
                                    decTotal += decAmount;
                                    iFirstPeriod--;
                                    iDueSeconds++;
                                }
                            }

                            if (PayType == 1)//后付
                            {
                                IncreCount = 0;
                                SplitDay = FeesStateDate.Day;
                                DueSplitDay = FeesDueDate.Day;
                                nDate = AppGlobal.AddMonth(FeesStateDate, SplitDay, iStepMonths);
                                // IncreDate is the first date on which the price rises,
                                // IncrePeriod months after the start. In the postpaid walks the
                                // increase is applied by date inside a segment, not by the month
                                // counter used in the prepaid walks.
                                IncreDate = FeesStateDate.AddMonths(IncrePeriod);
                                // isLastMonth marks the final period. If the first full step
                                // already passes the end, nDate is pulled back one step and the
                                // period is cut at the exclusive end instead.
                                bool isLastMonth = false;
                                if (AppGlobal.CompDateDay(nDate, FeesEndDate) < 0 && isLastMonth == false)
                                {
                                    nDate = AppGlobal.AddMonth(nDate, SplitDay, 0 - iStepMonths);
                                    isLastMonth = true;
                                }
                                // Each pass handles one period. It derives PeriodEnd, cuts the
                                // period into segments, prices each segment, then moves
                                // FeesStateDate, nDate and FeesDueDate on to the next period.
                                while (!(AppGlobal.CompDateDay(nDate, FeesEndDate) < 0))
                                {
                                    strFeesDueDate = FeesDueDate.AddSeconds(iDueSeconds).ToString("yyyy-MM-dd HH:mm:ss");
                                    DateTime PeriodStart = FeesStateDate;
                                    DateTime PeriodEnd;
                                    if (nDate.Day == SplitDay)
                                    {
                                        PeriodEnd = nDate.AddDays(-1);
                                    }
                                    else
                                    {
                                        PeriodEnd = AppGlobal.AddMonth(nDate, SplitDay, 0);
                                        if (AppGlobal.CompDateDay(nDate, PeriodEnd) > 0)
                                            PeriodEnd = nDate.AddDays(-1);
                                    }
                                    // For the final period, PeriodEnd is forced to the last
                                    // billable day, so a short last period is billed only up to
                                    // the setting's end.
                                    if (isLastMonth)
                                        PeriodEnd = FeesEndDate.AddDays(-1);
                                    DateTime CurDate = PeriodStart;
                                    SegStartDate = PeriodStart;
                                    decimal decPeriodSum = 0;
                                    while (!(AppGlobal.CompDateDay(CurDate, PeriodEnd) < 0))
                                    {
                                        // With offset 1, GetDivDate's result depends on the month
                                        // after CurDate, and the segment is then clipped to
                                        // PeriodEnd. A one-month period therefore usually forms a
                                        // single segment in this path.
                                        SegEndDate = GetDivDate(CurDate, 1);
                                        if (AppGlobal.CompDateDay(PeriodEnd, SegEndDate) > 0)
                                            SegEndDate = PeriodEnd;
                                        if (!(AppGlobal.CompDateDay(CurDate, SegStartDate) < 0))
                                            strFeesStateDate = CurDate.ToString("yyyy-MM-dd HH:mm:ss");
                                        else
                                            strFeesStateDate = SegStartDate.ToString("yyyy-MM-dd HH:mm:ss");
                                        if (AppGlobal.CompDateDay(SegEndDate, PeriodEnd) > 0)
                                            strFeesEndDate = SegEndDate.ToString("yyyy-MM-dd HH:mm:ss");
                                        else
                                            strFeesEndDate = PeriodEnd.ToString("yyyy-MM-dd HH:mm:ss");
                                        //1.求2个时间之间的实际天数
                                        DateTime decAmountTempDate1 = AppGlobal.StrToDate(strFeesStateDate);
                                        DateTime decAmountTempDate2 = AppGlobal.StrToDate(strFeesEndDate);
                                        decAmount = 0;
                                        // iDay counts both ends, so a segment from the 1st to the
                                        // 30th counts 30 days. iMonthDay is what GetMaxDay returns
                                        // for the segment's first day.
                                        int iDay = AppGlobal.CompDateDay(decAmountTempDate1, decAmountTempDate2) + 1;
                                        //2.求费用月总天数
                                        int iMonthDay = AppGlobal.GetMaxDay(decAmountTempDate1);
                                        if (CalcType == 0)
                                        {
                                            //根据费用开始时间判断增幅周期
                                            if (AppGlobal.CompDateDay(IncreDate, decAmountTempDate2) > 0 && IncrePeriod > 0)
                                            {
                                                // When the increase date falls inside the segment,
                                                // the segment is split: i days before IncreDate use
                                                // the old price, and j days from IncreDate use the
                                                // raised one. A segment from the 1st to the 30th
                                                // with IncreDate on the 21st gives i = 20 and j =
                                                // 10. Each part is charged in full if it equals
                                                // iMonthDay, else pro rata, and IncreDate then moves
                                                // one IncrePeriod ahead.
                                                int i = AppGlobal.CompDateDay(decAmountTempDate1, IncreDate);
                                                int j = AppGlobal.CompDateDay(IncreDate, decAmountTempDate2) + 1;
                                                strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                if (i == iMonthDay)
                                                    decAmount += AppGlobal.Round(ContPrice * Num);
                                                else
                                                {
                                                    MaxDayNum = iMonthDay;
                                                    decAmount += AppGlobal.Round((decimal)i / MaxDayNum * ContPrice * Num);
                                                }
                                                // GetIncrePrice replaces ContPrice for the rest of
                                                // this setting row, so all later segments keep the
                                                // raised price.
                                                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                if (j == iMonthDay)
                                                    decAmount += AppGlobal.Round(ContPrice * Num);
                                                else
                                                {
                                                    MaxDayNum = iMonthDay;
                                                    decAmount += AppGlobal.Round((decimal)j / MaxDayNum * ContPrice * Num);
                                                }
                                                IncreDate = IncreDate.AddMonths(IncrePeriod);
                                            }
                                            else
                                            {
                                                strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                // Without an increase, a segment as long as
                                                // iMonthDay is charged the full Round(ContPrice ×
                                                // Num). Any other segment is charged iDay /
                                                // iMonthDay of it.
                                                if (iDay == iMonthDay)
                                                    decAmount += AppGlobal.Round(ContPrice * Num);
                                                else
                                                {
                                                    MaxDayNum = iMonthDay;
                                                    decAmount += AppGlobal.Round((decimal)iDay / MaxDayNum * ContPrice * Num);
                                                }
                                            }
                                            // decAmount_1 keeps the amount of the segment that
                                            // starts on BeginDate. A final segment that ends on
                                            // the day before BeginDate's day of month is replaced
                                            // by Round(ContPrice × Num) − decAmount_1 when that
                                            // first amount fell short of a full month. The first
                                            // and last partial months then add up to one month's
                                            // charge.
                                            if (AppGlobal.CompDateDay(decAmountTempDate1, BeginDate) == 0)      //第一个月的费用
                                                decAmount_1 = decAmount;
                                            else if (AppGlobal.CompDateDay(decAmountTempDate2, FeesEndDate.AddDays(-1)) == 0 && decAmountTempDate2.Day == BeginDate.AddDays(-1).Day && decAmount_1 < AppGlobal.Round(ContPrice * Num))
                                            {
                                                decAmount_4 = AppGlobal.Round(ContPrice * Num) - decAmount_1;
                                                decAmount = decAmount_4;
                                            }
                                        }
                                        else
                                        {
                                            //根据费用开始时间判断增幅周期
                                            if (AppGlobal.CompDateDay(IncreDate, decAmountTempDate2) > 0 && IncrePeriod > 0)
                                            {
                                                int i = AppGlobal.CompDateDay(decAmountTempDate1, IncreDate);
                                                int j = AppGlobal.CompDateDay(IncreDate, decAmountTempDate2) + 1;
                                                strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                if (i == iMonthDay)
                                                {
                                                    if (iFirstPeriod > 0)
                                                        decAmount += AppGlobal.Round(ContPrice / iStepMonths);
                                                }
                                                else
                                                {
                                                    MaxDayNum = iMonthDay;
                                                    if (iFirstPeriod > 0)
                                                        decAmount += AppGlobal.Round((decimal)i / MaxDayNum * ContPrice / iStepMonths);
                                                }
                                                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                if (j == iMonthDay)
                                                {
                                                    if (iFirstPeriod > 0)
                                                        decAmount += AppGlobal.Round(ContPrice / iStepMonths);
                                                }
                                                else
                                                {
                                                    MaxDayNum = iMonthDay;
                                                    if (iFirstPeriod > 0)
                                                        decAmount += AppGlobal.Round((decimal)j / MaxDayNum * ContPrice / iStepMonths);
                                                }
                                                IncreDate = IncreDate.AddMonths(IncrePeriod);
                                            }
                                            else
                                            {
                                                strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                if (iDay == iMonthDay)
                                                {
                                                    if (iFirstPeriod > 0)
                                                        decAmount += AppGlobal.Round(ContPrice / iStepMonths);
                                                }
                                                else
                                                {
                                                    MaxDayNum = iMonthDay;
                                                    if (iFirstPeriod > 0)
                                                        decAmount += AppGlobal.Round((decimal)iDay / MaxDayNum * ContPrice / iStepMonths);
                                                }
                                            }
                                            //为了满足最后一个月，费用已经不全的问题
                                            if (AppGlobal.CompDateDay(decAmountTempDate2, FeesEndDate.AddDays(-1)) == 0 && decAmount_3 > 0)
                                            {
                                                // For fixed amounts decAmount_3 totals what the
                                                // current period has charged so far. The range's
                                                // last segment takes ContPrice − decAmount_3 instead
                                                // of a prorated share, completing the fixed amount.
                                                decAmount_4 = ContPrice - decAmount_3;
                                                decAmount = decAmount_4;
                                            }
                                            else
                                            {
                                                decAmount_3 += decAmount;
                                            }
                                        }
                                        decPeriodSum += decAmount;
                                        decimal decPad = 0;     //整期补差
                                        // When a segment reaches PeriodEnd and the range goes on
                                        // past it, the period is topped up to a full charge. For
                                        // CalcType 0, segments summing to 290 against ContPrice ×
                                        // Num × iStepMonths = 300 gain 10 on this segment. For
                                        // CalcType 1 the target is ContPrice, and the top-up is
                                        // counted only while iFirstPeriod is above 0. The final
                                        // period of the range gets no top-up.
                                        if (AppGlobal.CompDateDay(SegEndDate.AddDays(1), PeriodEnd) <= 0 && SegEndDate.AddDays(1) < FeesEndDate)
                                        {
                                            if (CalcType == 0)
                                            {
                                                if (decPeriodSum < ContPrice * Num * iStepMonths)
                                                {
                                                    decPad = ContPrice * Num * iStepMonths - decPeriodSum;
                                                    decAmount += decPad;
                                                }
                                            }
                                            else
                                            {
                                                if (decPeriodSum < ContPrice)
                                                {
                                                    decPad = ContPrice - decPeriodSum;
                                                    if (iFirstPeriod > 0)
                                                        decAmount += decPad;
                                                }
                                            }
                                        }
                                        // decTotal collects every segment, top-ups included, for
                                        // the single fee written after the walk. iFirstPeriod
                                        // drops per segment, so the fixed-amount gates close after
                                        // the first segment.
                                        decTotal += decAmount;
                                        iFirstPeriod--;
                                        SegStartDate = SegEndDate.AddDays(1);
                                        CurDate = SegStartDate;
                                        iDueSeconds++;
                                    }
                                    // The next period starts from nDate just as in the prepaid
                                    // walk. decAmount_3 is then cleared, so each period's
                                    // fixed-amount tally starts again at 0.
                                    if (nDate.Day == SplitDay)
                                        FeesStateDate = nDate;
                                    else
                                        FeesStateDate = AppGlobal.AddMonth(nDate, SplitDay, 0).AddDays(1);  //修正起始日
                                    nDate = AppGlobal.AddMonth(nDate, SplitDay, iStepMonths);                 //费用月份
                                    FeesDueDate = AppGlobal.AddMonth(FeesDueDate, DueSplitDay, iStepMonths);    //截至月份
                                    decAmount_3 = 0;
                                    if (AppGlobal.CompDateDay(nDate, FeesEndDate) < 0 && isLastMonth == false)
                                    {
                                        nDate = AppGlobal.AddMonth(nDate, SplitDay, 0 - iStepMonths);
                                        isLastMonth = true;
                                    }
                                }
                            }
                        }
                        // The single PayPeriod 0 fee carries the setting's start, end and due
                        // strings with decTotal. It also carries strStanMemo from the last priced
                        // step, so the memo shows the price in force at the end after any
                        // increases.
                        InsertFee(bIsAuditing, ContID, CommID, CostID, CustID, RoomID, sFeesDueDate, sFeesStateDate, sFeesEndDate, decTotal, strMemo, strUserCode, strStanMemo, iSort, ConnStr);
                    }
                    else   //按计费周期逐期生成费用
                    {
                        // With a positive PayPeriod, each prepaid period and each postpaid month
                        // segment becomes its own fee, written inside the loops rather than summed
                        // into one total.
                        if (sFeesStateDate != "" && sFeesEndDate != "" && sFeesDueDate != "")
                        {
                            FeesDueDate = AppGlobal.StrToDate(sFeesDueDate);
                            FeesStateDate = AppGlobal.StrToDate(sFeesStateDate);
                            BeginDate = FeesStateDate;
                            FeesEndDate = AppGlobal.StrToDate(sFeesEndDate).AddDays(1);

                            if (PayType == 0)//预付
                            {
                                IncreCount = 0;
                                SplitDay = FeesStateDate.Day;
                                DueSplitDay = FeesDueDate.Day;
                                // Prepaid periods span PayPeriod months. With PayPeriod 3, price
                                // 100 and Num 2, CalcType 0 adds Round(200) three times for 600
                                // and steps the increase counter month by month. CalcType 1
                                // instead advances the counter by 3 and charges Round(ContPrice)
                                // once per period.
                                nDate = AppGlobal.AddMonth(FeesStateDate, SplitDay, PayPeriod);
                                while (AppGlobal.CompDateDay(nDate, FeesEndDate) > 0)
                                {
                                    strFeesStateDate = FeesStateDate.ToString("yyyy-MM-dd HH:mm:ss");
                                    if (nDate.Day == SplitDay)
                                    {
                                        strFeesEndDate = nDate.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
                                    }
                                    else
                                    {
                                        strFeesEndDate = AppGlobal.AddMonth(nDate, SplitDay, 0).ToString("yyyy-MM-dd HH:mm:ss");
                                        if (AppGlobal.CompDateDay(nDate, AppGlobal.StrToDate(strFeesEndDate)) > 0)
                                            strFeesEndDate = nDate.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
                                    }
                                    // Each prepaid fee's due time is the current FeesDueDate plus
                                    // iDueSeconds seconds, and FeesDueDate moves forward PayPeriod
                                    // months after each fee.
                                    strFeesDueDate = FeesDueDate.AddSeconds(iDueSeconds).ToString("yyyy-MM-dd HH:mm:ss");
                                    decAmount = 0;
                                    if (CalcType == 0)
                                    {
                                        for (int i = 0; i < PayPeriod; i++)
                                        {
                                            ContPrice = StepIncrePrice(ref IncreCount, 1, IncreType, ContPrice, IncreRate, IncrePeriod);
                                            strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            decAmount += AppGlobal.Round(ContPrice * Num);
                                        }
                                    }
                                    else
                                    {
                                        ContPrice = StepIncrePrice(ref IncreCount, PayPeriod, IncreType, ContPrice, IncreRate, IncrePeriod);
                                        strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                        // No iFirstPeriod gate applies in this path, so the fixed
                                        // amount is charged in every period.
                                        decAmount += AppGlobal.Round(ContPrice);
                                    }
                                    InsertFee(bIsAuditing, ContID, CommID, CostID, CustID, RoomID, strFeesDueDate, strFeesStateDate, strFeesEndDate, decAmount, strMemo, strUserCode, strStanMemo, iSort, ConnStr);
                                    iDueSeconds++;
                                    if (nDate.Day == SplitDay)
                                        FeesStateDate = nDate;
                                    else
                                        FeesStateDate = AppGlobal.AddMonth(nDate, SplitDay, 0).AddDays(1);  //修正起始日
                                    nDate = AppGlobal.AddMonth(nDate, SplitDay, PayPeriod);              //费用月份
                                    FeesDueDate = AppGlobal.AddMonth(FeesDueDate, DueSplitDay, PayPeriod);   //截至月份
                                }

                                // A shorter tail gets one more fee: whole months inside it are
                                // charged in full, up to PayPeriod of them, and leftover days are
                                // charged pro rata. CalcDate is stepped back in the same way as in
                                // the PayPeriod 0 tail.
                                if (AppGlobal.CompDateDay(FeesStateDate, FeesEndDate) > 0)//最后不满一期的费用
                                {
                                    nDate = FeesEndDate;
                                    strFeesStateDate = FeesStateDate.ToString("yyyy-MM-dd HH:mm:ss");
                                    strFeesEndDate = nDate.AddDays(-1).ToString("yyyy-MM-dd HH:mm:ss");
                                    strFeesDueDate = FeesDueDate.AddSeconds(iDueSeconds).ToString("yyyy-MM-dd HH:mm:ss");
                                    DateTime CalcDate = FeesStateDate;
                                    decAmount = 0;
                                    if (CalcType == 0)
                                    {
                                        if (FeesStateDate.Day == SplitDay)
                                            CalcDate = AppGlobal.AddMonth(FeesStateDate, SplitDay, 1);
                                        else
                                            CalcDate = AppGlobal.AddMonth(FeesStateDate.AddDays(-1), SplitDay, 1);
                                        for (int i = 0; i < PayPeriod && !(AppGlobal.CompDateDay(CalcDate, FeesEndDate) < 0); i++)
                                        {
                                            ContPrice = StepIncrePrice(ref IncreCount, 1, IncreType, ContPrice, IncreRate, IncrePeriod);
                                            strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            decAmount += AppGlobal.Round(ContPrice * Num);
                                            CalcDate = AppGlobal.AddMonth(CalcDate, SplitDay, 1);
                                        }
                                        if (!(AppGlobal.CompDateDay(CalcDate, FeesEndDate) > 0))
                                            CalcDate = AppGlobal.AddMonth(CalcDate, SplitDay, -1);
                                        //最后一个（不到整月的时间段内的）费用计算
                                        int iRestDays = AppGlobal.CompDateDay(CalcDate, FeesEndDate);
                                        if (iRestDays > 0)
                                        {
                                            ContPrice = StepIncrePrice(ref IncreCount, 1, IncreType, ContPrice, IncreRate, IncrePeriod);
                                            MaxDayNum = AppGlobal.GetMaxDay(CalcDate);
                                            strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            decAmount += AppGlobal.Round((decimal)iRestDays / MaxDayNum * ContPrice * Num);
                                        }
                                    }
                                    else
                                    {
                                        if (FeesStateDate.Day == SplitDay)
                                            CalcDate = AppGlobal.AddMonth(FeesStateDate, SplitDay, PayPeriod);
                                        else
                                            CalcDate = AppGlobal.AddMonth(FeesStateDate.AddDays(-1), SplitDay, PayPeriod);
                                        // For CalcType 1 the tail charges ContPrice for each whole
                                        // PayPeriod it still contains, plus a day share of
                                        // ContPrice for the rest. For example, 15 leftover days
                                        // with MaxDayNum 30 and price 900 add Round(15 / 30 × 900)
                                        // = 450.
                                        while (!(AppGlobal.CompDateDay(CalcDate, FeesEndDate) < 0))
                                        {
                                            ContPrice = StepIncrePrice(ref IncreCount, PayPeriod, IncreType, ContPrice, IncreRate, IncrePeriod);
                                            strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            decAmount += AppGlobal.Round(ContPrice);
                                            CalcDate = AppGlobal.AddMonth(CalcDate, SplitDay, PayPeriod);
                                        }
                                        if (!(AppGlobal.CompDateDay(CalcDate, FeesEndDate) > 0))
                                            CalcDate = AppGlobal.AddMonth(CalcDate, SplitDay, 0 - PayPeriod);
                                        //最后一个（不到整月的时间段内的）费用计算
                                        int iRestDays = AppGlobal.CompDateDay(CalcDate, FeesEndDate);
                                        if (iRestDays > 0)
                                        {
                                            ContPrice = StepIncrePrice(ref IncreCount, PayPeriod, IncreType, ContPrice, IncreRate, IncrePeriod);
                                            MaxDayNum = AppGlobal.GetMaxDay(CalcDate);
                                            strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                            decAmount += AppGlobal.Round((decimal)iRestDays / MaxDayNum * ContPrice);
                                        }
                                    }
                                    InsertFee(bIsAuditing, ContID, CommID, CostID, CustID, RoomID, strFeesDueDate, strFeesStateDate, strFeesEndDate, decAmount, strMemo, strUserCode, strStanMemo, iSort, ConnStr);
                                    iDueSeconds++;
                                }
                            }

                            // The postpaid walk with a positive PayPeriod cuts each period into
                            // month segments and writes one fee per segment, prorated by days. It
                            // can also stretch a period to the month boundary from GetDivDate when
                            // the range allows.
                            if (PayType == 1)//后付
                            {
                                IncreCount = 0;
                                SplitDay = FeesStateDate.Day;
                                DueSplitDay = FeesDueDate.Day;
                                nDate = AppGlobal.AddMonth(FeesStateDate, SplitDay, PayPeriod);
                                IncreDate = FeesStateDate.AddMonths(IncrePeriod);
                                int iNewDue = 0;        //跨月后截至时间顺延一期
                                bool isLastMonth = false;
                                if (AppGlobal.CompDateDay(nDate, FeesEndDate) < 0 && isLastMonth == false)
                                {
                                    nDate = AppGlobal.AddMonth(nDate, SplitDay, 0 - PayPeriod);
                                    isLastMonth = true;
                                }
                                while (!(AppGlobal.CompDateDay(nDate, FeesEndDate) < 0))
                                {
                                    // This branch formats the due time with DateTime.ToString(),
                                    // so the text follows the current culture rather than
                                    // yyyy-MM-dd HH:mm:ss. InsertFee parses it back with
                                    // AppGlobal.StrToDate.
                                    strFeesDueDate = FeesDueDate.AddSeconds(iDueSeconds).ToString();
                                    DateTime PeriodStart = FeesStateDate;
                                    DateTime PeriodEnd;
                                    if (nDate.Day == SplitDay)
                                    {
                                        PeriodEnd = nDate.AddDays(-1);
                                    }
                                    else
                                    {
                                        PeriodEnd = AppGlobal.AddMonth(nDate, SplitDay, 0);
                                        if (AppGlobal.CompDateDay(nDate, PeriodEnd) > 0)
                                            PeriodEnd = nDate.AddDays(-1);
                                    }
                                    if (isLastMonth)
                                        PeriodEnd = FeesEndDate.AddDays(-1);
                                    // When the range has not ended by PeriodEnd, PeriodEnd is
                                    // moved to GetDivDate's offset-0 date and clipped to the last
                                    // billable day. nDate and SplitDay are then reset to the
                                    // following day, so later periods are measured from that day
                                    // instead of the original start day.
                                    if (!(AppGlobal.CompDateDay(PeriodEnd, FeesEndDate) < 0))
                                    {
                                        PeriodEnd = GetDivDate(PeriodEnd, 0);
                                        if (AppGlobal.CompDateDay(PeriodEnd, FeesEndDate) < 0)
                                            PeriodEnd = FeesEndDate.AddDays(-1);
                                        nDate = PeriodEnd.AddDays(1);
                                        SplitDay = nDate.Day;
                                    }
                                    DateTime CurDate = PeriodStart;
                                    SegStartDate = PeriodStart;
                                    while (!(AppGlobal.CompDateDay(CurDate, PeriodEnd) < 0))
                                    {
                                        // Offset 0 ties each segment's end to GetDivDate for
                                        // CurDate's own month, clipped to PeriodEnd, so a
                                        // three-month period normally yields three fees.
                                        SegEndDate = GetDivDate(CurDate, 0);
                                        if (AppGlobal.CompDateDay(PeriodEnd, SegEndDate) > 0)
                                            SegEndDate = PeriodEnd;
                                        if (!(AppGlobal.CompDateDay(CurDate, SegStartDate) < 0))
                                            strFeesStateDate = CurDate.ToString("yyyy-MM-dd HH:mm:ss");
                                        else
                                            strFeesStateDate = SegStartDate.ToString("yyyy-MM-dd HH:mm:ss");
                                        // A segment that stops before PeriodEnd sets iNewDue.
                                        // After that segment's fee is written, FeesDueDate
                                        // advances one PayPeriod, so the next segment of the same
                                        // period falls due later.
                                        if (AppGlobal.CompDateDay(SegEndDate, PeriodEnd) > 0)
                                        {
                                            strFeesEndDate = SegEndDate.ToString("yyyy-MM-dd HH:mm:ss");
                                            iNewDue = 1;
                                        }
                                        else
                                        {
                                            strFeesEndDate = PeriodEnd.ToString("yyyy-MM-dd HH:mm:ss");
                                        }
                                        //1.求2个时间之间的实际天数
                                        DateTime decAmountTempDate1 = AppGlobal.StrToDate(strFeesStateDate);
                                        DateTime decAmountTempDate2 = AppGlobal.StrToDate(strFeesEndDate);
                                        decAmount = 0;
                                        int iDay = AppGlobal.CompDateDay(decAmountTempDate1, decAmountTempDate2) + 1;
                                        //2.求费用月总天数
                                        int iMonthDay = AppGlobal.GetMaxDay(decAmountTempDate1);
                                        if (CalcType == 0)
                                        {
                                            //根据费用开始时间判断增幅周期
                                            if (AppGlobal.CompDateDay(IncreDate, decAmountTempDate2) > 0 && IncrePeriod > 0)
                                            {
                                                int i = AppGlobal.CompDateDay(decAmountTempDate1, IncreDate);
                                                int j = AppGlobal.CompDateDay(IncreDate, decAmountTempDate2) + 1;
                                                strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                if (i == iMonthDay)
                                                    decAmount += AppGlobal.Round(ContPrice * Num);
                                                else
                                                {
                                                    MaxDayNum = iMonthDay;
                                                    decAmount += AppGlobal.Round((decimal)i / MaxDayNum * ContPrice * Num);
                                                }
                                                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                if (j == iMonthDay)
                                                    decAmount += AppGlobal.Round(ContPrice * Num);
                                                else
                                                {
                                                    MaxDayNum = iMonthDay;
                                                    decAmount += AppGlobal.Round((decimal)j / MaxDayNum * ContPrice * Num);
                                                }
                                                IncreDate = IncreDate.AddMonths(IncrePeriod);
                                            }
                                            else
                                            {
                                                strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                if (iDay == iMonthDay)
                                                    decAmount += AppGlobal.Round(ContPrice * Num);
                                                else
                                                {
                                                    MaxDayNum = iMonthDay;
                                                    decAmount += AppGlobal.Round((decimal)iDay / MaxDayNum * ContPrice * Num);
                                                }
                                            }
                                            // Example: starting on the 16th of a 30-day month at
                                            // 300 a month, the first segment runs 15 of 30 days,
                                            // so decAmount_1 is Round(15 / 30 × 300) = 150. If the
                                            // range ends on a 15th, that last segment becomes 300
                                            // − 150 = 150 instead of its own day share.
                                            if (AppGlobal.CompDateDay(decAmountTempDate1, BeginDate) == 0)      //第一个月的费用
                                                decAmount_1 = decAmount;
                                            else if (AppGlobal.CompDateDay(decAmountTempDate2, FeesEndDate.AddDays(-1)) == 0 && decAmountTempDate2.Day == BeginDate.AddDays(-1).Day && decAmount_1 < AppGlobal.Round(ContPrice * Num))
                                            {
                                                decAmount_4 = AppGlobal.Round(ContPrice * Num) - decAmount_1;
                                                decAmount = decAmount_4;
                                            }
                                        }
                                        else
                                        {
                                            //根据费用开始时间判断增幅周期
                                            if (AppGlobal.CompDateDay(IncreDate, decAmountTempDate2) > 0 && IncrePeriod > 0)
                                            {
                                                int i = AppGlobal.CompDateDay(decAmountTempDate1, IncreDate);
                                                int j = AppGlobal.CompDateDay(IncreDate, decAmountTempDate2) + 1;
                                                strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                // Fixed amounts are spread over the period: a full
                                                // month costs ContPrice / PayPeriod and a partial
                                                // month its day share. With 900 over 3 months that
                                                // is 300 a month, and a 10-day segment in a 30-day
                                                // month costs Round(10 / 30 × 900 / 3) = 100.
                                                if (i == iMonthDay)
                                                    decAmount += AppGlobal.Round(ContPrice / PayPeriod);
                                                else
                                                {
                                                    MaxDayNum = iMonthDay;
                                                    decAmount += AppGlobal.Round((decimal)i / MaxDayNum * ContPrice / PayPeriod);
                                                }
                                                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                                                strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                if (j == iMonthDay)
                                                    decAmount += AppGlobal.Round(ContPrice / PayPeriod);
                                                else
                                                {
                                                    MaxDayNum = iMonthDay;
                                                    decAmount += AppGlobal.Round((decimal)j / MaxDayNum * ContPrice / PayPeriod);
                                                }
                                                IncreDate = IncreDate.AddMonths(IncrePeriod);
                                            }
                                            else
                                            {
                                                strStanMemo = "Num:" + Num.ToString() + "|StanAmount:" + ContPrice.ToString();
                                                if (iDay == iMonthDay)
                                                    decAmount += AppGlobal.Round(ContPrice / PayPeriod);
                                                else
                                                {
                                                    MaxDayNum = iMonthDay;
                                                    decAmount += AppGlobal.Round((decimal)iDay / MaxDayNum * ContPrice / PayPeriod);
                                                }
                                            }
                                            //最后一个月补齐本期费用，多月周期时只在本期截至前补差
                                            if (AppGlobal.CompDateDay(decAmountTempDate2, FeesEndDate.AddDays(-1)) == 0 && decAmount_3 > 0
                                                && (PayPeriod == 1 || !(AppGlobal.CompDateDay(decAmountTempDate2, AppGlobal.AddMonth(FeesDueDate, DueSplitDay, PayPeriod).AddDays(-1)) > 0)))
                                            {
                                                // decAmount_3 holds what the period has charged so
                                                // far, and the range's last segment instead takes
                                                // ContPrice − decAmount_3. With 900 per period and
                                                // 300 + 300 already charged, that segment becomes
                                                // 300 whatever its day count. For PayPeriod above 1,
                                                // a further comparison against the due date one
                                                // period ahead must also hold.
                                                decAmount_4 = ContPrice - decAmount_3;
                                                decAmount = decAmount_4;
                                            }
                                            else
                                            {
                                                decAmount_3 += decAmount;
                                            }
                                        }
                                        // Each segment is written as soon as it is priced, so a
                                        // three-month postpaid period produces separate fees whose
                                        // amounts follow the rules above.
                                        InsertFee(bIsAuditing, ContID, CommID, CostID, CustID, RoomID, strFeesDueDate, strFeesStateDate, strFeesEndDate, decAmount, strMemo, strUserCode, strStanMemo, iSort, ConnStr);
                                        SegStartDate = SegEndDate.AddDays(1);
                                        CurDate = SegStartDate;
                                        iDueSeconds++;
                                        if (iNewDue == 1)
                                        {
                                            FeesDueDate = AppGlobal.AddMonth(FeesDueDate, DueSplitDay, PayPeriod);
                                            strFeesDueDate = FeesDueDate.AddSeconds(iDueSeconds).ToString();
                                            iNewDue = 0;
                                        }
                                    }
                                    // After the period, the next one starts at nDate, or at the
                                    // day after the SplitDay-based date. FeesDueDate moves a
                                    // further PayPeriod months, and decAmount_3 is cleared so
                                    // tallies from two periods never mix.
                                    if (nDate.Day == SplitDay)
                                        FeesStateDate = nDate;
                                    else
                                        FeesStateDate = AppGlobal.AddMonth(nDate, SplitDay, 0).AddDays(1);  //修正起始日
                                    nDate = AppGlobal.AddMonth(nDate, SplitDay, PayPeriod);                 //费用月份
                                    FeesDueDate = AppGlobal.AddMonth(FeesDueDate, DueSplitDay, PayPeriod);    //截至月份
                                    decAmount_3 = 0;
                                    // If the next full period would pass the end, nDate is stepped
                                    // back and isLastMonth is set, so the walk ends with a shorter
                                    // final period cut at the exclusive end. The flag keeps the
                                    // step-back from repeating.
                                    if (AppGlobal.CompDateDay(nDate, FeesEndDate) < 0 && isLastMonth == false)
                                    {
                                        nDate = AppGlobal.AddMonth(nDate, SplitDay, 0 - PayPeriod);
                                        isLastMonth = true;
                                    }
                                }
                            }
                        }
                    }
                }
                else if (CalcType == 2)
                {
                    // CalcType 2 hands the schedule to HSPR_Contract_Calc with PayType, PayPeriod,
                    // the row's dates and ContPrice. FeesEndDate here is the setting's own end,
                    // since only the CalcType 0 and 1 paths move it to the next day. Each returned
                    // row supplies its own due, start and end dates and DueAmount, and InsertFee
                    // changes only the rounding.
                    DataTable dt2 = new BusinessRule.TWBusinRule(ConnStr).HSPR_Contract_Calc(PayType, PayPeriod, FeesDueDate, FeesStateDate, FeesEndDate, ContPrice);
                    foreach (DataRow r2 in dt2.Rows)
                    {
                        strFeesDueDate = r2["CaluDueDate"].ToString();
                        strFeesStateDate = r2["CaluStartDate"].ToString();
                        strFeesEndDate = r2["CaluEndDate"].ToString();
                        decAmount = AppGlobal.StrToDec(r2["DueAmount"].ToString());
                        InsertFee(bIsAuditing, ContID, CommID, CostID, CustID, RoomID, strFeesDueDate, strFeesStateDate, strFeesEndDate, decAmount, strMemo, strUserCode, strStanMemo, iSort, ConnStr);
                    }
                    dt2.Dispose();
                }
            }
        }

        /// <summary>
        /// 累计增幅周期月数，达到增幅周期时计算增幅单价
        /// </summary>
        private decimal StepIncrePrice(ref int IncreCount, int iMonths, int IncreType, decimal ContPrice, decimal IncreRate, int IncrePeriod)
        {
            // IncreCount carries the months billed since the last increase through ref. When it
            // passes IncrePeriod, the price rises once and IncrePeriod is subtracted. With
            // IncrePeriod 12 and one month per call, calls 1–12 keep the price and call 13 raises
            // it, leaving the count at 1. With IncrePeriod 0 the price rises on every call, since
            // any positive count exceeds 0.
            IncreCount += iMonths;
            if (IncreCount > IncrePeriod)
            {
                ContPrice = GetIncrePrice(IncreType, ContPrice, IncreRate);
                IncreCount -= IncrePeriod;
            }
            return ContPrice;
        }



        /// <summary>
        /// Returns the decimal places for a cost item. The default 2 stays when no CostItem row
        /// matches; otherwise RoundingNum from the first row is used after AppGlobal.StrToInt.
        /// InsertFee calls it, so it runs one query per fee written.
        /// </summary>
        private int GetRoundingNum(long CostID, string ConnStr)
        {
            int RoundingNum = 2;
            DBComTables.Charges.TbHSPRCostItem TbHSPRCostItem = new DBComTables.Charges.TbHSPRCostItem();
            TbHSPRCostItem.SQLEx = " and CostID = " + CostID.ToString();
            DataTable dtCostItem = new BusinessRule.TWBusinRule(ConnStr).HSPR_CostItem_Base_Filter(ref TbHSPRCostItem);
            if (dtCostItem.Rows.Count > 0)
            {
                DataRow rowCost = dtCostItem.Rows[0];
                RoundingNum = AppGlobal.StrToInt(rowCost["RoundingNum"].ToString());
            }
            dtCostItem.Dispose();
            return RoundingNum;
        }

        /// <summary>
        /// Writes one computed fee. It rounds DueAmount to the cost item's decimal places, moves a
        /// start date from an earlier month up to the first day of the current month, and inserts
        /// an auditing fee only when bIsAuditing is true. The adjusted and the original start dates
        /// are both passed, so the record keeps the real period start as well.
        /// </summary>
        private void InsertFee(bool bIsAuditing, long ContID, int CommID, long CostID, long CustID, long RoomID, string strFeesDueDate, string strFeesStateDate, string strFeesEndDate, decimal DueAmount, string FeesMemo, string strUserCode, string strStanMemo, int iContSort, string ConnStr)
        {
            DateTime FeesDueDate;
            DateTime FeesStateDate;
            DateTime FeesStateDate_1;
            DateTime FeesEndDate;
            FeesStateDate = AppGlobal.StrToDate(strFeesStateDate);
            FeesStateDate_1 = AppGlobal.StrToDate(strFeesStateDate);
            FeesEndDate = AppGlobal.StrToDate(strFeesEndDate);
            FeesDueDate = AppGlobal.StrToDate(strFeesDueDate);
            //费用去小数位
            int iRond = GetRoundingNum(CostID, ConnStr);
            // Rounding happens here, after the engine's own AppGlobal.Round calls, so the cost
            // item's RoundingNum, 2 by default, decides the stored precision.
            DueAmount = AppGlobal.Round(DueAmount, iRond);

            String strUserName = strUserCode;
            // Months are compared as year × 100 + month. A start in March of the previous year,
            // compared with a current May, gives (Y−1)·100 + 3 < Y·100 + 5, so it is moved. A
            // start anywhere in the current month or later stays as it is, and the replacement
            // keeps the original hour, minute and second.
            if (FeesStateDate.Year * 100 + FeesStateDate.Month < System.DateTime.Now.Year * 100 + System.DateTime.Now.Month)
            {
                FeesStateDate = AppGlobal.CheckDateTime(System.DateTime.Now.Year, System.DateTime.Now.Month, 1, FeesStateDate.Hour, FeesStateDate.Minute, FeesStateDate.Second);
            }
            if (bIsAuditing)
            {
                // HSPR_AuditingConFees_Insert receives the adjusted start, the original start, the
                // end and due dates, the rounded amount and the memo. It also gets the user code,
                // once as code and once as name, the current time and strStanMemo, while the 0 and
                // empty-string arguments are fixed.
                new BusinessRule.TWBusinRule(ConnStr).HSPR_AuditingConFees_Insert(CommID, ContID, CostID, CustID, RoomID, FeesStateDate, FeesStateDate_1, FeesEndDate, DueAmount, FeesDueDate, FeesMemo, strUserCode, 0, strUserName, DateTime.Now, strStanMemo, "");
            }
        }

        /// <summary>
        /// 计算增幅值
        /// </summary>
        /// <param name="IncreType">增幅类型</param>
        /// <param name="ContPrice">合同单价</param>
        /// <param name="IncreRate">增幅系数</param>
        /// <returns></returns>
        private decimal GetIncrePrice(int IncreType, decimal ContPrice, decimal IncreRate)
        {
            // IncreType 0 treats IncreRate as a percentage, and any other type treats it as a
            // fixed addition. Price 200 with rate 10 becomes 220 under type 0 and 210 otherwise,
            // and a negative rate lowers the price in the same way.
            decimal d = ContPrice;
            if (IncreType == 0)
            {
                d = ContPrice * (Decimal.One + IncreRate / 100);    //增幅单价计算
            }
            else
            {
                d = ContPrice + IncreRate;
            }
            return d;
        }

        /// <summary>
        /// Shifts Date1 forward PayPeriod months, then passes that month's year and month with day
        /// "31" to AppGlobal.CheckDate and parses the result. Only the shifted year and month reach
        /// the result, so Date1's day and time do not affect it. The engine calls it with offset 1
        /// in the PayPeriod 0 walk and with 0 in the positive-PayPeriod walk.
        /// </summary>
        private DateTime GetDivDate(DateTime Date1, int PayPeriod)
        {
            int iYear = Date1.Year;
            int iMonth = Date1.Month;
            string strDate = "";
            Date1 = Date1.AddMonths(PayPeriod);             //增加计费周期月数后取当月最后一天
            iYear = Date1.Year;
            iMonth = Date1.Month;
            strDate = AppGlobal.CheckDate(iYear.ToString(), iMonth.ToString(), "31");
            return AppGlobal.StrToDate(strDate);
        }

        /// <summary>
        /// Rebuilds a comma list from numeric entries only. " 12, abc,34" becomes "12,34", and each
        /// entry is trimmed and re-printed from the parsed long, so "007" becomes "7". An empty or
        /// all-invalid input returns "0", so the surrounding IN clause still holds a value.
        /// </summary>
        private static string JoinIds(string ids)
        {
            List<string> list = new List<string>();
            foreach (string s in ids.Split(','))
            {
                long id;
                if (long.TryParse(s.Trim(), out id))
                    list.Add(id.ToString());
            }
            return list.Count > 0 ? string.Join(",", list) : "0";
        }

        /// <summary>
        /// Accepts exactly the seven comparison tokens after trimming. FeesContList places the
        /// symbol unquoted in SQL only when this returns true; any other text, such as "like",
        /// drops the amount filter.
        /// </summary>
        private static bool IsComparisonOperator(string symbol)
        {
            switch (symbol.Trim())
            {
                case "=":
                case ">":
                case "<":
                case ">=":
                case "<=":
                case "<>":
                case "!=":
                    return true;
                default:
                    return false;
            }
        }


        /// <summary>
        /// Lists the stored fees of one contract from view_HSPR_Fees_SearchFilter on the login
        /// connection, paged by FeesID. ContID passes through AppGlobal.StrToLong, so only its
        /// converted number reaches the filter.
        /// </summary>
        private string ContractFeesList(System.Data.DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            int TotalCount, PageCount;
            string sContID = "";
            if (Data.Columns.Contains("ContID")) sContID = Row["ContID"].ToString();

            string StrSql = " and   ContID = " + AppGlobal.StrToLong(sContID).ToString() + " ";
            string TableName = "view_HSPR_Fees_SearchFilter";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalCount, out PageCount, StrSql.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "FeesID", 0, TableName, "FeesID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// Combines fees at the auditing stage, read from the private connection, with fees already
        /// posted in each project's own database. An empty or "0" ContID returns an empty string
        /// rather than an empty grid.
        /// </summary>
        private string ContractFeesList_ex(System.Data.DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            int TotalCount, PageCount;
            string sContID = "";
            if (Data.Columns.Contains("ContID")) sContID = Row["ContID"].ToString();
            if(sContID == "" || sContID=="0") return "";
            long lContID = AppGlobal.StrToLong(sContID);
            string StrSql = " and   ContID = " + sContID.ToString() + " ";
            string strsql = "select * from view_HSPR_AuditingConFeesDetailAndFees_SearchFilter where 1=1 AND ContID=" + lContID.ToString();
            DataTable dtALL = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strsql).Tables[0]; //已经计算的费用

            // Tb_HSPR_ContractFeesWhereabouts lists the projects that received fees for this
            // contract. Grouping by CommID means each project database is queried once.
            string commIDString = "select CommID from dbo.Tb_HSPR_ContractFeesWhereabouts t where t.ContID=" + lContID.ToString() + " GROUP By CommID";
            DataTable CommIDTable = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(commIDString).Tables[0];
            foreach (DataRow r in CommIDTable.Rows)
            {
                string commBurstConnectonStr = Burst.GetCommBurstConnectonStr(r["CommID"].ToString(), Bp.LoginCorpID);
                string strsql2 = "select * from View_Tb_HSPR_ContFeesFilter t where t.CommID='" + r["CommID"].ToString() + "' AND t.contid='" + lContID.ToString() + "' ";
                // When a ChangeState column is sent and is not '已审核', posted fees are limited to
                // those listed in Tb_HSPR_ContractFeesTemp for this contract. Without the column,
                // all posted fees of the contract in that project are included.
                if (Data.Columns.Contains("ChangeState")
                    && Row["ChangeState"].ToString() != "已审核")
                {
                    //判断是否为未审核状态，未审核状态，需要过滤出当前审核合同的项目
                    strsql2 += " AND IID in(select FeesID from PMS_Base..Tb_HSPR_ContractFeesTemp where ContID='" + lContID.ToString() + "')";
                }
                DataTable dt2 = new DbHelperSQLP(commBurstConnectonStr).Query(strsql2).Tables[0];
                if (dt2.Rows.Count > 0)
                {
                    // An empty dtALL is replaced by a clone of the first project result before
                    // merging, so its own columns give way to that result's columns. Once dtALL
                    // has rows, DataTable.Merge appends later results and adds any columns it
                    // lacks.
                    if (dtALL.Rows.Count == 0)
                    {
                        dtALL = dt2.Clone();

                        dtALL.Merge(dt2);
                    }
                    else
                    {
                        dtALL.Merge(dt2);
                    }
                }
            }
            return JSONHelper.DataTableToEasyUiJson(dtALL);
        }
        /// <summary>
        /// Performs the same merge as ContractFeesList_ex, limited to the login project. Both the
        /// auditing rows and the posted fees are filtered by Bp.LoginCommID, only that project's
        /// database is queried, and no ChangeState filter applies.
        /// </summary>
        private string ContractFeesListImplement_ex(System.Data.DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            int TotalCount, PageCount;
            string sContID = "";
            if (Data.Columns.Contains("ContID")) sContID = Row["ContID"].ToString();
            if (sContID == "" || sContID == "0") return "";
            long lContID = AppGlobal.StrToLong(sContID);

            string StrSql = " and   ContID = " + sContID.ToString() + " ";

            string strsql = "select * from view_HSPR_AuditingConFeesDetailAndFees_SearchFilter where 1=1 AND CommID='" + Bp.LoginCommID + "' AND ContID='" + lContID.ToString() + "'";
            DataTable dtALL = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strsql).Tables[0]; //已经计算的费用

            string commBurstConnectonStr = Burst.GetCommBurstConnectonStr(Bp.LoginCommID, Bp.LoginCorpID);
            string strsql2 = "select * from View_Tb_HSPR_ContFeesFilter t where t.CommID='" + Bp.LoginCommID + "' AND t.ContID='" + lContID.ToString() + "' ";

            DataTable dt2 = new DbHelperSQLP(commBurstConnectonStr).Query(strsql2).Tables[0];
            if (dt2.Rows.Count > 0)
            {
                if (dtALL.Rows.Count == 0)
                {
                    dtALL = dt2.Clone();

                    dtALL.Merge(dt2);
                }
                else
                {
                    dtALL.Merge(dt2);
                }
            }

            return JSONHelper.DataTableToEasyUiJson(dtALL);
        }
        /// <summary>
        /// Pages the auditing fee details of one contract from
        /// view_HSPR_AuditingConFeesDetail_Filter, ordered and keyed by IID, with ContID converted
        /// to a number.
        /// </summary>
        private string AuditingConFeesDetailList(System.Data.DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            int TotalCount, PageCount;
            string sContID = "";
            if (Data.Columns.Contains("ContID")) sContID = Row["ContID"].ToString();

            string StrSql = " and ContID = " + AppGlobal.StrToLong(sContID).ToString() + " ";
            string TableName = "view_HSPR_AuditingConFeesDetail_Filter";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalCount, out PageCount, StrSql.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "IID", 0, TableName, "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// Searches contract fees using ContractList's contract filters plus fee filters: the fee's
        /// project, cost IDs, a compared DueAmount, unpaid only and an advance-day window on
        /// FeesDueDate. The query reads view_HSPR_FeesCont_Filter through a per-project connection
        /// chosen from CommID or FeesCommID.
        /// </summary>
        private string FeesContList(System.Data.DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            int TotalCount, PageCount;
            string sCommID = "";
            if (Data.Columns.Contains("CommID")) sCommID = Row["CommID"].ToString();

            string sNewContTypeCode = "";
            if (Data.Columns.Contains("NewContTypeCode")) sNewContTypeCode = Row["NewContTypeCode"].ToString();
            string sContName = "";
            if (Data.Columns.Contains("ContName")) sContName = Row["ContName"].ToString();
            string sContSign = "";
            if (Data.Columns.Contains("ContSign")) sContSign = Row["ContSign"].ToString();
            string sCustID = "";
            if (Data.Columns.Contains("CustID")) sCustID = Row["CustID"].ToString();
            string sUnitName = "";
            if (Data.Columns.Contains("UnitName")) sUnitName = Row["UnitName"].ToString();
            string sVender = "";
            if (Data.Columns.Contains("Vender")) sVender = Row["Vender"].ToString();
            string sVenderTel = "";
            if (Data.Columns.Contains("VenderTel")) sVenderTel = Row["VenderTel"].ToString();
            string sContractPeriod = "";
            if (Data.Columns.Contains("ContractPeriod")) sContractPeriod = Row["ContractPeriod"].ToString();
            string sContStartBeginDate = "";
            if (Data.Columns.Contains("ContStartBeginDate")) sContStartBeginDate = Row["ContStartBeginDate"].ToString();
            string sContEndBeginDate = "";
            if (Data.Columns.Contains("ContEndBeginDate")) sContEndBeginDate = Row["ContEndBeginDate"].ToString();
            string sContStartEndDate = "";
            if (Data.Columns.Contains("ContStartEndDate")) sContStartEndDate = Row["ContStartEndDate"].ToString();
            string sContEndEndDate = "";
            if (Data.Columns.Contains("ContEndEndDate")) sContEndEndDate = Row["ContEndEndDate"].ToString();
            string sContBeginAmount = "";
            if (Data.Columns.Contains("ContBeginAmount")) sContBeginAmount = Row["ContBeginAmount"].ToString();
            string sContEndAmount = "";
            if (Data.Columns.Contains("ContEndAmount")) sContEndAmount = Row["ContEndAmount"].ToString();
            string sMarginBegin = "";
            if (Data.Columns.Contains("MarginBegin")) sMarginBegin = Row["MarginBegin"].ToString();
            string sMarginEnd = "";
            if (Data.Columns.Contains("MarginEnd")) sMarginEnd = Row["MarginEnd"].ToString();
            string sDutyUserCode = "";
            if (Data.Columns.Contains("DutyUserCode")) sDutyUserCode = Row["DutyUserCode"].ToString();
            string sDutyDepCode = "";
            if (Data.Columns.Contains("DutyDepCode")) sDutyDepCode = Row["DutyDepCode"].ToString();
            string sSignBeginDate = "";
            if (Data.Columns.Contains("SignBeginDate")) sSignBeginDate = Row["SignBeginDate"].ToString();
            string sSignEndDate = "";
            if (Data.Columns.Contains("SignEndDate")) sSignEndDate = Row["SignEndDate"].ToString();
            string sCloseBeginDate = "";
            if (Data.Columns.Contains("CloseBeginDate")) sCloseBeginDate = Row["CloseBeginDate"].ToString();
            string sCloseEndDate = "";
            if (Data.Columns.Contains("CloseEndDate")) sCloseEndDate = Row["CloseEndDate"].ToString();
            string sIsExpired = "";
            if (Data.Columns.Contains("IsExpired")) sIsExpired = Row["IsExpired"].ToString();
            string sAdvanceDay = "";
            if (Data.Columns.Contains("AdvanceDay")) sAdvanceDay = Row["AdvanceDay"].ToString();
            string sIsClose = "0";
            if (Data.Columns.Contains("IsClose")) sIsClose = Row["IsClose"].ToString();
            string sCloseUserName = "";
            if (Data.Columns.Contains("CloseUserName")) sCloseUserName = Row["CloseUserName"].ToString();
            string sIsSelect = ""; //是否选中实施项目
            if (Data.Columns.Contains("IsSelect")) sIsSelect = Row["IsSelect"].ToString();
            string FeesCommID = ""; //费用所在项目
            if (Data.Columns.Contains("FeesCommID")) FeesCommID = Row["FeesCommID"].ToString();

            string StrSql = "";

            if (sCommID == "0")//集团
            {
                // The group expansion works as in ContractList. A CommID of "0" becomes the list
                // of in-scope InPopedom values, a list of only zeros removes the condition, and no
                // rows at all leaves "0".
                DataTable tb = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_GetEntryNodes(Bp.LoginUserCode, Bp.LoginOrganCode);
                if (tb.Rows.Count > 0)
                {
                    string sJtCom = "";
                    foreach (DataRow LinRow in tb.Rows)
                    {
                        if (LinRow["InPopedom"].ToString() != "0")
                        {
                            sJtCom += "," + LinRow["InPopedom"].ToString();
                        }
                    }

                    if (sJtCom.Length > 0)
                    {
                        sJtCom = sJtCom.Substring(1);
                    }
                    sCommID = sJtCom; //权限内的所有项目
                }
            }

            if (sCommID != "") StrSql += " And CommID in (" + JoinIds(sCommID) + ") ";
            // FeesCommID is read from the row again and rebuilt through JoinIds. It filters on the
            // project that holds the fee, separately from the contract's CommID.
            if (Data.Columns.Contains("FeesCommID") && Row["FeesCommID"].ToString() != "") StrSql += " And FeesCommID in (" + JoinIds(Row["FeesCommID"].ToString()) + ") ";
            if (sNewContTypeCode != "") StrSql += " And NewContTypeCode = '" + AppGlobal.ChkStr(sNewContTypeCode) + "'";
            if (sContName != "") StrSql += " And ContName like '%" + AppGlobal.ChkStr(sContName) + "%'";
            if (sContSign != "") StrSql += " And ContSign like '%" + AppGlobal.ChkStr(sContSign) + "%'";
            if (sCustID != "") StrSql += " And CustID = '" + AppGlobal.ChkStr(sCustID) + "'";
            if (sUnitName != "") StrSql += " And UnitName like '%" + AppGlobal.ChkStr(sUnitName) + "%'";
            if (sVender != "") StrSql += " And Vender like '%" + AppGlobal.ChkStr(sVender) + "%'";
            if (sVenderTel != "") StrSql += " And VenderTel like '%" + AppGlobal.ChkStr(sVenderTel) + "%'";
            if (sContStartBeginDate != "") StrSql += " And ContStartDate >= '" + AppGlobal.ChkStr(sContStartBeginDate) + "'";
            if (sContStartEndDate != "") StrSql += " And ContStartDate  <= '" + AppGlobal.ChkStr(sContStartEndDate) + "'";
            if (sContEndBeginDate != "") StrSql += " And ContEndDate >= '" + AppGlobal.ChkStr(sContEndBeginDate) + "'";
            if (sContEndEndDate != "") StrSql += " And ContEndDate  <= '" + AppGlobal.ChkStr(sContEndEndDate) + "'";
            if (sContBeginAmount != "") StrSql += " And ContAmount  >= '" + AppGlobal.ChkStr(sContBeginAmount) + "'";
            if (sContEndAmount != "") StrSql += " And ContAmount  <= '" + AppGlobal.ChkStr(sContEndAmount) + "'";
            if (sMarginBegin != "") StrSql += " And Margin  >= '" + AppGlobal.ChkStr(sMarginBegin) + "'";
            if (sMarginEnd != "") StrSql += " And Margin  <= '" + AppGlobal.ChkStr(sMarginEnd) + "'";
            if (sDutyUserCode != "") StrSql += " And DutyUserCode  = '" + AppGlobal.ChkStr(sDutyUserCode) + "' ";
            if (sDutyDepCode != "") StrSql += " And DutyDepCode  = '" + AppGlobal.ChkStr(sDutyDepCode) + "' ";
            if (sSignBeginDate != "") StrSql += " And SignDate >= '" + AppGlobal.ChkStr(sSignBeginDate) + "'";
            if (sSignEndDate != "") StrSql += " And SignDate  <= '" + AppGlobal.ChkStr(sSignEndDate) + "'";
            string sIsExpireStr = "否";
            if (sIsExpired == "1") sIsExpireStr = "是";
            // This view is filtered on the IsExpired column, with the same 是/否 mapping as the
            // contract list.
            if (sIsExpired != "") StrSql += " And IsExpired  = '" + sIsExpireStr + "'";

            string strDueAmount = "";
            if (Data.Columns.Contains("CorpCostIDs")) strDueAmount = Row["CorpCostIDs"].ToString();
            // CorpCostIDs is compared with IN against a single quoted value, so the whole request
            // text, after ChkStr, must match one stored value: "1,2" matches only a stored 1,2.
            if (strDueAmount != "") StrSql = StrSql + " And CorpCostIDs  in ('" + AppGlobal.ChkStr(strDueAmount) + "')";


            string strDueAmountStart = "";
            if (Data.Columns.Contains("CompSymbol")) strDueAmountStart = Row["CompSymbol"].ToString();
            string strDueAmountEnd = "";
            if (Data.Columns.Contains("DueAmount")) strDueAmountEnd = Row["DueAmount"].ToString();
            // The amount condition is added only when both CompSymbol and DueAmount are present
            // and the symbol passes IsComparisonOperator. The value stays quoted: '>=' with 500
            // gives DueAmount >= '500'.
            if (strDueAmountStart != "" && strDueAmountEnd != "" && IsComparisonOperator(strDueAmountStart)) StrSql = StrSql + " And DueAmount  " + strDueAmountStart + " '" + AppGlobal.ChkStr(strDueAmountEnd) + "'";

            string sIsDebts = ""; //费用是否收清
            if (Data.Columns.Contains("IsDebts")) sIsDebts = Row["IsDebts"].ToString();

            string strFeesDueDateStart = "";
            string strFeesDueDateEnd = "";
            if (strFeesDueDateStart != "") StrSql = StrSql + " And FeesDueDate >= '" + strFeesDueDateStart + "'";
            if (strFeesDueDateEnd != "") StrSql = StrSql + " And FeesDueDate  <= '" + strFeesDueDateEnd + "'";
            // Any non-empty IsDebts value, "0" included, limits the list to fees with IsCharge =
            // 0.
            if (sIsDebts != "") StrSql += " And IsCharge  = 0 ";

            int iAdvanceDay = AppGlobal.StrToInt(sAdvanceDay.ToString());
            // A positive AdvanceDay keeps fees due from today up to that many days ahead. With 7,
            // the datediff from getdate() to FeesDueDate must be between 0 and 7; zero or a
            // negative value adds no window.
            if (iAdvanceDay > 0)
            {
                StrSql = StrSql + " and (datediff(day,getdate(),FeesDueDate)>=0 and datediff(day,getdate(),FeesDueDate)<=" + iAdvanceDay.ToString() + ") ";

            }

            string strDealProc = "view_HSPR_FeesCont_Filter";

            #region 变更查询
            if (Row.Table.Columns.Contains("ChangeType") && !string.IsNullOrEmpty(Row["ChangeType"].ToString()) && Row["ChangeType"].ToString() != "全部")
            {
                if (Row["ChangeType"].ToString() == "未变更")
                {
                    StrSql += " and isnull(ChangeType,'')=''";
                }
                else
                {
                    StrSql += " and ChangeType='" + AppGlobal.ChkStr(Row["ChangeType"].ToString()) + "'";
                }

            }
            #endregion


            string ConnStr;
            // LoginExcelSQL is saved before the IsSelect branch appends its 1<0 condition, so the
            // stored filter never carries that condition.
            Bp.LoginExcelSQL = StrSql;
            // IsSelect "0" forces an empty result. The query runs on the connection looked up for
            // a fixed literal project id with 1<0 appended, which matches no rows, so the grid
            // comes back empty but well-formed.
            if (sIsSelect == "0")
            {
                ConnStr = Burst.GetCommBurstConnectonStr("601413", Bp.LoginCorpID);
                StrSql += " and 1<0 ";
            }
            else
            {
                // Otherwise the default Bp.ContionString_Burst_Charge_Main is replaced by the
                // connection for sCommID, or for FeesCommID when sCommID is empty. By this point
                // sCommID may be the comma list produced by the group expansion.
                ConnStr = Bp.ContionString_Burst_Charge_Main;
                if (sCommID != "")
                {
                    ConnStr = Burst.GetCommBurstConnectonStr(sCommID, Bp.LoginCorpID);
                }
                else
                {
                    if (FeesCommID != "")
                    {
                        ConnStr = Burst.GetCommBurstConnectonStr(FeesCommID, Bp.LoginCorpID);
                    }
                }
            }


            DataSet ds2;
            string erpUserCodes = "";

            // Both branches run the same paged query ordered by CustID and FeesDueDate. The empty
            // result comes only from the condition and connection chosen above.
            if (sIsSelect == "0")//没有匹配的项目取不到数据时返回空
            {
                ds2 = BaseGetData.GetList(ConnStr, out TotalCount, out PageCount, StrSql.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CustID,FeesDueDate", 0, strDealProc, "FeesID");
                erpUserCodes = JSONHelper.ToEasyUiGrid(ds2);
            }
            else
            {

                ds2 = BaseGetData.GetList(ConnStr, out TotalCount, out PageCount, StrSql.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CustID,FeesDueDate", 0, strDealProc, "FeesID");
                erpUserCodes = JSONHelper.ToEasyUiGrid(ds2);
            }

            return erpUserCodes;
        }

        /// <summary>
        /// 获取物业的第三方合同列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetLeaseRoomThdContractList(System.Data.DataTable Data)
        {
            // Pages Tb_HSPR_LeaseContract for the login project, optionally for one CustID,
            // ordered by LeaseEndDate. Bp.LoginCommID is inserted without quotes, so it has to be
            // numeric text for the SQL to run.
            DataRow Row = Data.Rows[0];
            int TotalCount, PageCount;
            string sCustID = "";
            if (Data.Columns.Contains("CustID")) sCustID = Row["CustID"].ToString();
            string StrSql = "";

            StrSql += " And CommID = " + Bp.LoginCommID;

            if (sCustID != "") StrSql = StrSql + " And CustID = '" + AppGlobal.ChkStr(sCustID) + "'";

            string TableName = "Tb_HSPR_LeaseContract";
            Bp.LoginExcelSQL = StrSql;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalCount, out PageCount, StrSql.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "LeaseEndDate", 1, TableName, "ContID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        ///  获取合同变更管理记录
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetContractChangeManageList(System.Data.DataTable Data)
        {
            // Pages change records from view_HSPR_ContractChangeManage_Filter ordered by
            // InitiateTime. Without a ContID, every change record is listed.
            int TotalCount, PageCount;
            DataRow Row = Data.Rows[0];
            string StrSql = "";

            if (Row.Table.Columns.Contains("ContID") && !string.IsNullOrEmpty(Row["ContID"].ToString()))
            {
                StrSql = StrSql + " AND ContID='" + AppGlobal.ChkStr(Row["ContID"].ToString()) + "'";
            }
            string TableName = "view_HSPR_ContractChangeManage_Filter";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalCount, out PageCount, StrSql, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "InitiateTime", 1, TableName, "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// Returns one change record as grid JSON, selected by IID. An empty ContractChangeManageID
        /// leaves the condition empty and returns the whole view unpaged, and the column must exist
        /// because it is read without a Contains check.
        /// </summary>
        private string GetContractChangeManagesingle(System.Data.DataRow Row)
        {
            string StrSql = string.Empty;
            if (!string.IsNullOrEmpty(Row["ContractChangeManageID"].ToString()))
            {
                StrSql = " And IID  = '" + AppGlobal.ChkStr(Row["ContractChangeManageID"].ToString()) + "'";
            }
            Bp.LoginExcelSQL = StrSql;
            string sql = "select * from  view_HSPR_ContractChangeManage_Filter where 1=1 " + StrSql;
            DataSet ds = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sql);
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// Answers whether a new change may start: "false" when the contract already has a change
        /// in '未启动', '已驳回' or '审核中', otherwise "true". An empty ContID drops the contract
        /// condition, so a pending change on any contract yields "false".
        /// </summary>
        private string GetContractChangeIsAudit(System.Data.DataRow Row)
        {
            string StrSql = string.Empty;
            if (!string.IsNullOrEmpty(Row["ContID"].ToString()))
            {
                StrSql = " And ContID  = '" + AppGlobal.ChkStr(Row["ContID"].ToString()) + "'";
            }
            StrSql += " and AuditState in('未启动','已驳回','审核中') ";
            string sql = "select * from  PMS_Base.dbo.Tb_HSPR_ContractChangeManage where 1=1 " + StrSql;
            DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                return "false";
            }
            else
                return "true";
        }

        /// <summary>
        /// Pages implementation records ordered by AuditState and then InitiateTime. ContID is
        /// converted to a number, and without a ContID all contracts are listed.
        /// </summary>
        private string GetContractImplementManageList(System.Data.DataRow Row)
        {
            int TotalCount, PageCount;
            string StrSql = "";
            if (Row.Table.Columns.Contains("ContID") && !string.IsNullOrEmpty(Row["ContID"].ToString()))
            {
                StrSql = StrSql + " AND ContID=" + AppGlobal.StrToLong(Row["ContID"].ToString()).ToString();
            }
            string TableName = "View_HSPR_ContractImplementManage_Filter";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalCount, out PageCount, StrSql, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AuditState,InitiateTime", 1, TableName, "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// Performs the same paging as GetContractImplementManageList, with Bp.LoginCommID added
        /// unquoted, so only records of the login project are returned.
        /// </summary>
        private string GetContractImplementManageList_ManageDetail(System.Data.DataRow Row)
        {
            int TotalCount, PageCount;
            //合同执行管理明细查询（根据合同和当前项目）
            string StrSql = "";
            if (Row.Table.Columns.Contains("ContID") && !string.IsNullOrEmpty(Row["ContID"].ToString()))
            {
                StrSql = StrSql + " AND ContID=" + AppGlobal.StrToLong(Row["ContID"].ToString()).ToString();
            }
            StrSql = StrSql + " AND CommID=" + Bp.LoginCommID;
            string TableName = "View_HSPR_ContractImplementManage_Filter";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalCount, out PageCount, StrSql, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AuditState,InitiateTime", 1, TableName, "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 获取物业项目的第三方合同账单列表
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string GetContractImplementManageList_NewList(System.Data.DataTable Data)
        {
            // Lists contracts with the optional contract filters the request sends, plus two fixed
            // conditions appended at the end. The page and rows columns must convert to int, as in
            // the other paged lists.
            DataRow Row = Data.Rows[0];
            int TotalCount, PageCount;
            string sCommID = "";
            if (Data.Columns.Contains("CommID")) sCommID = Row["CommID"].ToString();
            string sNewContTypeCode = "";
            if (Data.Columns.Contains("NewContTypeCode")) sNewContTypeCode = Row["NewContTypeCode"].ToString();
            string sContName = "";
            if (Data.Columns.Contains("ContName")) sContName = Row["ContName"].ToString();
            string sContSign = "";
            if (Data.Columns.Contains("ContSign")) sContSign = Row["ContSign"].ToString();
            string sContSort = "";
            if (Data.Columns.Contains("ContSort")) sContSort = Row["ContSort"].ToString();
            string sCustID = "";
            if (Data.Columns.Contains("CustID")) sCustID = Row["CustID"].ToString();
            string sUnitName = "";
            if (Data.Columns.Contains("UnitName")) sUnitName = Row["UnitName"].ToString();
            string sVender = "";
            if (Data.Columns.Contains("Vender")) sVender = Row["Vender"].ToString();
            string sVenderTel = "";
            if (Data.Columns.Contains("VenderTel")) sVenderTel = Row["VenderTel"].ToString();
            string sContractPeriod = "";
            if (Data.Columns.Contains("ContractPeriod")) sContractPeriod = Row["ContractPeriod"].ToString();
            string sContStartBeginDate = "";
            if (Data.Columns.Contains("ContStartBeginDate")) sContStartBeginDate = Row["ContStartBeginDate"].ToString();
            string sContEndBeginDate = "";
            if (Data.Columns.Contains("ContEndBeginDate")) sContEndBeginDate = Row["ContEndBeginDate"].ToString();
            string sContStartEndDate = "";
            if (Data.Columns.Contains("ContStartEndDate")) sContStartEndDate = Row["ContStartEndDate"].ToString();
            string sContEndEndDate = "";
            if (Data.Columns.Contains("ContEndEndDate")) sContEndEndDate = Row["ContEndEndDate"].ToString();
            string sContBeginAmount = "";
            if (Data.Columns.Contains("ContBeginAmount")) sContBeginAmount = Row["ContBeginAmount"].ToString();
            string sContEndAmount = "";
            if (Data.Columns.Contains("ContEndAmount")) sContEndAmount = Row["ContEndAmount"].ToString();
            string sMarginBegin = "";
            if (Data.Columns.Contains("MarginBegin")) sMarginBegin = Row["MarginBegin"].ToString();
            string sMarginEnd = "";
            if (Data.Columns.Contains("MarginEnd")) sMarginEnd = Row["MarginEnd"].ToString();
            string sDutyUserCode = "";
            if (Data.Columns.Contains("DutyUserCode")) sDutyUserCode = Row["DutyUserCode"].ToString();
            string sDutyDepCode = "";
            if (Data.Columns.Contains("DutyDepCode")) sDutyDepCode = Row["DutyDepCode"].ToString();
            string sSignBeginDate = "";
            if (Data.Columns.Contains("SignBeginDate")) sSignBeginDate = Row["SignBeginDate"].ToString();
            string sSignEndDate = "";
            if (Data.Columns.Contains("SignEndDate")) sSignEndDate = Row["SignEndDate"].ToString();
            string sCloseBeginDate = "";
            if (Data.Columns.Contains("CloseBeginDate")) sCloseBeginDate = Row["CloseBeginDate"].ToString();
            string sCloseEndDate = "";
            if (Data.Columns.Contains("CloseEndDate")) sCloseEndDate = Row["CloseEndDate"].ToString();
            string sIsExpired = "";
            if (Data.Columns.Contains("IsExpired")) sIsExpired = Row["IsExpired"].ToString();
            string sIsClose = "0";
            if (Data.Columns.Contains("IsClose")) sIsClose = Row["IsClose"].ToString();
            string sIsDelete = "0";
            if (Data.Columns.Contains("IsDelete")) sIsDelete = Row["IsDelete"].ToString();
            string sCloseUserName = "";
            if (Data.Columns.Contains("CloseUserName")) sCloseUserName = Row["CloseUserName"].ToString();
            string StrSql = "";
            if (sCommID == "0")//集团
            {
                DataTable tb = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_GetEntryNodes(Bp.LoginUserCode, Bp.LoginOrganCode);
                if (tb.Rows.Count > 0)
                {
                    string sJtCom = "";
                    foreach (DataRow LinRow in tb.Rows)
                    {
                        if (LinRow["InPopedom"].ToString() != "0")
                        {
                            sJtCom += "," + LinRow["InPopedom"].ToString();
                        }
                    }

                    if (sJtCom.Length > 0)
                    {
                        sJtCom = sJtCom.Substring(1);
                    }
                    sCommID = sJtCom; //权限内的所有项目
                }
            }
            if (sNewContTypeCode != "") StrSql += " And NewContTypeCode = '" + AppGlobal.ChkStr(sNewContTypeCode) + "'";
            if (sContName != "") StrSql += " And ContName like '%" + AppGlobal.ChkStr(sContName) + "%'";
            if (sContSign != "") StrSql += " And ContSign like '%" + AppGlobal.ChkStr(sContSign) + "%'";
            if (sCustID != "") StrSql += " And CustID = '" + AppGlobal.ChkStr(sCustID) + "'";
            if (sUnitName != "") StrSql += " And UnitName like '%" + AppGlobal.ChkStr(sUnitName) + "%'";
            if (sVender != "") StrSql += " And Vender like '%" + AppGlobal.ChkStr(sVender) + "%'";
            if (sVenderTel != "") StrSql += " And VenderTel like '%" + AppGlobal.ChkStr(sVenderTel) + "%'";
            if (sContStartBeginDate != "") StrSql += " And ContStartDate >= '" + AppGlobal.ChkStr(sContStartBeginDate) + "'";
            if (sContStartEndDate != "") StrSql += " And ContStartDate  <= '" + AppGlobal.ChkStr(sContStartEndDate) + "'";
            if (sContEndBeginDate != "") StrSql += " And ContEndDate >= '" + AppGlobal.ChkStr(sContEndBeginDate) + "'";
            if (sContEndEndDate != "") StrSql += " And ContEndDate  <= '" + AppGlobal.ChkStr(sContEndEndDate) + "'";
            if (sContBeginAmount != "") StrSql += " And ContAmount  >= '" + AppGlobal.ChkStr(sContBeginAmount) + "'";
            if (sContEndAmount != "") StrSql += " And ContAmount  <= '" + AppGlobal.ChkStr(sContEndAmount) + "'";
            if (sMarginBegin != "") StrSql += " And Margin  >= '" + AppGlobal.ChkStr(sMarginBegin) + "'";
            if (sMarginEnd != "") StrSql += " And Margin  <= '" + AppGlobal.ChkStr(sMarginEnd) + "'";
            if (sDutyUserCode != "") StrSql += " And DutyUserCode  = '" + AppGlobal.ChkStr(sDutyUserCode) + "' ";
            if (sDutyDepCode != "") StrSql += " And DutyDepCode  = '" + AppGlobal.ChkStr(sDutyDepCode) + "' ";
            if (sSignBeginDate != "") StrSql += " And SignDate >= '" + AppGlobal.ChkStr(sSignBeginDate) + "'";
            if (sSignEndDate != "") StrSql += " And SignDate  <= '" + AppGlobal.ChkStr(sSignEndDate) + "'";
            if (sCloseBeginDate != "") StrSql += " And CloseDate >= '" + AppGlobal.ChkStr(sCloseBeginDate) + "'";
            if (sCloseEndDate != "") StrSql += " And CloseDate  <= '" + AppGlobal.ChkStr(sCloseEndDate) + "'";
            string sIsExpireStr = "否";
            if (sIsExpired == "1") sIsExpireStr = "是";
            if (sIsExpired != "") StrSql += " And IsExpire  = '" + sIsExpireStr + "'";
            if (sIsClose != "") StrSql += " And isnull(IsClose,0)  = " + AppGlobal.StrToInt(sIsClose).ToString() + " ";
            if (sIsDelete != "") StrSql += " And isnull(IsDelete,0)  = " + AppGlobal.StrToInt(sIsDelete).ToString() + " ";
            if (sCloseUserName != "") StrSql += " And CloseUserName  like '%" + AppGlobal.ChkStr(sCloseUserName) + "%'";
            if (sContSort != "") StrSql += " And ContSort  = " + AppGlobal.StrToInt(sContSort).ToString() + " ";
            if (Row.Table.Columns.Contains("RegUserName") && !string.IsNullOrEmpty(Row["RegUserName"].ToString()))
            {
                StrSql += " and RegUserName like '%" + AppGlobal.ChkStr(Row["RegUserName"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("RegDateBegin") && !string.IsNullOrEmpty(Row["RegDateBegin"].ToString()))
            {
                StrSql += " And RegDate >= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(Row["RegDateBegin"].ToString())).ToString() + "' ";
            }
            if (Row.Table.Columns.Contains("RegDateEnd") && !string.IsNullOrEmpty(Row["RegDateEnd"].ToString()))
            {
                StrSql += " And RegDate <= '" + AppGlobal.StrToDate(AppGlobal.ChkStr(Row["RegDateEnd"].ToString())).ToString() + "' ";
            }
            #region 变更查询
            if (Row.Table.Columns.Contains("ChangeType") && !string.IsNullOrEmpty(Row["ChangeType"].ToString()) && Row["ChangeType"].ToString() != "全部")
            {
                if (Row["ChangeType"].ToString() == "未变更")
                {
                    StrSql += " and isnull(ChangeType,'')=''";
                }
                else
                {
                    StrSql += " and ChangeType='" + AppGlobal.ChkStr(Row["ChangeType"].ToString()) + "'";
                }

            }
            #endregion
            // These fixed conditions are added last, so they hold whatever the request sends.
            // IsAuditing must be '已审核', and the contract must have a Tb_HSPR_ContractSetting row
            // whose StandCommID is the login project and whose ChargeType is '根据合同执行计费'.
            StrSql += " AND isnull(IsAuditing,'')='已审核' AND  ContID in(select ContID from PMS_Base.dbo.Tb_HSPR_ContractSetting where  StandCommID='" + Bp.LoginCommID + "' and ChargeType='根据合同执行计费' )";
            Bp.LoginExcelSQL = StrSql;
            string TableName = "view_HSPR_Contract_Filter";   //查找的view或表名称
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalCount, out PageCount, StrSql, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "RegDate", 1, TableName, "ContID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 从第三方合同带入费用清单
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string ContractSettingList(System.Data.DataRow Row)
        {
            // Pages the '根据合同执行计费' settings of the login project, keeping rows whose IsDelete is
            // 0, null or 2, optionally for one ContID.
            int TotalCount, PageCount;
            string StrSql = " AND (ISNULL(IsDelete,0)=0 or ISNULL(IsDelete,0)=2) and ChargeType='根据合同执行计费' and StandCommID='" + Bp.LoginCommID + "' ";
            if (Row.Table.Columns.Contains("ContID") && !string.IsNullOrEmpty(Row["ContID"].ToString()))
            {
                StrSql = StrSql + " And ContID='" + AppGlobal.ChkStr(Row["ContID"].ToString()) + "'";
            }
            string TableName = "view_HSPR_ContractSetting_filter";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalCount, out PageCount, StrSql.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "ContID", 1, TableName, "ContID");
            string response = JSONHelper.ToEasyUiGrid(ds);
            return response;
        }
        /// <summary>
        /// 验证客商是否为临时客商
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string ValidateCustomerIsTemporary(System.Data.DataRow Row)
        {
            // Answers "true" when the CustID exists in the login project with LiveType3 equal to
            // 3, otherwise "false". The read uses with(nolock) on the private connection.
            string sql = "select * from dbo.Tb_HSPR_Customer t with(nolock)  where t.LiveType3 = 3  and t.CommID='" + Bp.LoginCommID + "' and t.CustID='" + AppGlobal.ChkStr(Row["CustID"].ToString()) + "'";
            DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                return "true";
            }
            else
                return "false";
        }
        /// <summary>
        /// 复制临时客商到所选的其他项目
        /// </summary>
        /// <returns></returns>
        private string CopyTemporaryCustomerToComm(System.Data.DataRow Row)
        {
            // Copies one customer record into each project listed in CommIDList. The source is
            // read by CustID, its fields are copied onto the same TbHSPRCustomer object with
            // CustID reset to 0, and HSPR_Customer_Base_TempInsert runs once per project with a
            // new code from BulidAutoDateCode(4).
            DBComTables.House.TbHSPRCustomer TbCustomer = new DBComTables.House.TbHSPRCustomer();
            TbCustomer.CustID = AppGlobal.StrToLong(Row["CustID"].ToString());
            DataTable dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Customer_Base_Filter(ref TbCustomer);
            if (dt.Rows.Count > 0)
            {
                // A customer that is found answers "true" even when CommIDList is missing or empty
                // and nothing is copied. Only an unknown CustID answers "false".
                if (Row.Table.Columns.Contains("CommIDList") && !string.IsNullOrEmpty(Row["CommIDList"].ToString()))
                {
                    DataRow Orw = dt.Rows[0];
                    TbCustomer.CustID = 0;
                    TbCustomer.CustTypeID = AppGlobal.StrToLong(Orw["CustTypeID"].ToString());
                    TbCustomer.CustName = Orw["CustName"].ToString();
                    TbCustomer.FixedTel = Orw["FixedTel"].ToString();
                    TbCustomer.MobilePhone = Orw["MobilePhone"].ToString();
                    TbCustomer.FaxTel = Orw["FaxTel"].ToString();
                    TbCustomer.EMail = Orw["EMail"].ToString();
                    TbCustomer.Surname = Orw["Surname"].ToString();
                    TbCustomer.Name = Orw["Name"].ToString();
                    TbCustomer.Sex = Orw["Sex"].ToString();
                    TbCustomer.Birthday = Orw["Birthday"].ToString();
                    TbCustomer.Nationality = Orw["Nationality"].ToString();
                    TbCustomer.WorkUnit = Orw["WorkUnit"].ToString();
                    TbCustomer.PaperName = Orw["PaperName"].ToString();
                    TbCustomer.PaperCode = Orw["PaperCode"].ToString();
                    TbCustomer.PassSign = Orw["PassSign"].ToString();
                    TbCustomer.LegalRepr = Orw["LegalRepr"].ToString();
                    TbCustomer.LegalReprTel = Orw["LegalReprTel"].ToString();
                    TbCustomer.Charge = Orw["Charge"].ToString();
                    TbCustomer.ChargeTel = Orw["ChargeTel"].ToString();
                    TbCustomer.Linkman = Orw["Linkman"].ToString();
                    TbCustomer.LinkmanTel = Orw["LinkmanTel"].ToString();
                    TbCustomer.BankName = Orw["BankName"].ToString();
                    TbCustomer.BankIDs = Orw["BankIDs"].ToString();
                    TbCustomer.BankAccount = Orw["BankAccount"].ToString();
                    TbCustomer.BankAgreement = Orw["BankAgreement"].ToString();
                    TbCustomer.Memo = Orw["Memo"].ToString();
                    // A non-empty IsUnit goes through Convert.ToInt32, which throws on non-numeric
                    // text; an empty value becomes 0.
                    TbCustomer.IsUnit = Orw["IsUnit"].ToString() != "" ? Convert.ToInt32(Orw["IsUnit"].ToString()) : 0;
                    TbCustomer.Address = Orw["Address"].ToString();
                    TbCustomer.PostCode = Orw["PostCode"].ToString();
                    TbCustomer.Recipient = Orw["Recipient"].ToString();
                    TbCustomer.Job = Orw["Job"].ToString();
                    // Entries are split on commas without trimming or skipping blanks, and each
                    // passes through AppGlobal.StrToInt. The same object is reused, with only
                    // CommID changed between inserts.
                    string[] commIDs = Row["CommIDList"].ToString().Split(',');
                    for (int i = 0; i < commIDs.Length; i++)
                    {
                        TbCustomer.CommID = AppGlobal.StrToInt(commIDs[i].ToString());
                        string strWhere = new BusinessRule.TWBusinRule().BulidAutoDateCode(4);
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Customer_Base_TempInsert(ref TbCustomer, AppGlobal.StrToLong(strWhere));
                    }
                }
                return "true";
            }
            else
                return "false";
        }

        /// <summary>
        /// Returns the workflow IDs for the given BudgetAdjustType as a quoted, comma-separated
        /// list such as 'a','b'. When nothing matches, the result is an empty string.
        /// </summary>
        private string GetContractOAWorkFlow(System.Data.DataRow Row)
        {
            string budget = Row["BudgetAdjustType"].ToString();//OA类型
            StringBuilder str = new StringBuilder();
            str.AppendFormat(@"      select WorkFlowId from View_TB_CM_CostWorkFlow_File
	                                                 where TypeCode = '0802' and CostCategory = '{0}'  ; ", AppGlobal.ChkStr(budget));
            string response = ""; //存储所有的WorkFlowId
            DataTable ret = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(str.ToString()).Tables[0];
            if (ret.Rows.Count > 0)
            {
                foreach (DataRow row in ret.Rows)
                {
                    response += string.Format(",'{0}'", row["WorkFlowId"].ToString());
                }
                response = response.Remove(0, 1);
            }
            return response;
        }
        /// <summary>
        /// 获取供应商合同分页记录
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string LoadSupplierContract(System.Data.DataRow Row)
        {
            // Pages the login project's contracts ordered by ContID, optionally for one CustID and
            // excluding one ContID. The login CommID is always added, unquoted.
            int TotalCount, PageCount;
            string StrSql = "";
            if (Row.Table.Columns.Contains("CustID") && !string.IsNullOrEmpty(Row["CustID"].ToString()))
            {
                StrSql = StrSql + " And CustID ='" + AppGlobal.ChkStr(Row["CustID"].ToString()) + "' ";
            }
            if (Row.Table.Columns.Contains("ContID") && !string.IsNullOrEmpty(Row["ContID"].ToString()))
            {
                //因为当前合同还未取出来，如果提交OA审批时，语句根据客商查询会将当前合同也查询出数，所以需要排除当前合同
                StrSql = StrSql + " And ContID <> '" + AppGlobal.ChkStr(Row["ContID"].ToString()) + "' ";
            }
            StrSql = StrSql + " AND CommID = " + Bp.LoginCommID;
            Bp.LoginExcelSQL = StrSql;
            string TableName = "view_HSPR_Contract_Filter";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalCount, out PageCount, StrSql.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "ContID", 0, TableName, "ContID");
            return JSONHelper.ToEasyUiGrid(ds);

        }

        #region 合同统计
        //合同统计
        private string ContractStatistics(DataRow Row)
        {
            // Feeds Proc_HSPR_ContractStatistics with a condition that always requires
            // IsAuditing=1, optionally a FeesStateDate year, and a scope rule chosen from the
            // login organisation and project.
            int TotalCount, PageCount;
            string StrSql = " and IsAuditing=1 ";

            if (Row.Table.Columns.Contains("Years") && !string.IsNullOrEmpty(Row["Years"].ToString()))
            {
                StrSql += " And YEAR(FeesStateDate) = '" + AppGlobal.ChkStr(Row["Years"].ToString()) + "'";
            }
            #region 权限传值
            // A bloc login may narrow results by the CommID list but is otherwise unrestricted. A
            // login with a positive project id is limited to the listed projects or to its own,
            // and any other login to the listed projects or to its OrganCode. The third test is
            // always true when reached, because the bloc case is handled first.
            if (Bp.LoginOrganCode == TWTools.TypeRule.TWSysNodeCode.BlocCode)
            {
                if (Row.Table.Columns.Contains("CommID") && !string.IsNullOrEmpty(Row["CommID"].ToString()))
                {
                    StrSql += " AND CommID in (" + JoinIds(Row["CommID"].ToString()) + ")";
                }
            }
            else if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
            {
                if (Row.Table.Columns.Contains("CommID") && !string.IsNullOrEmpty(Row["CommID"].ToString()))
                {
                    StrSql += " AND CommID in (" + JoinIds(Row["CommID"].ToString()) + ")";
                }
                else
                    StrSql += " and CommID='" + Bp.LoginCommID + "'";
            }
            else if (Bp.LoginOrganCode != TWTools.TypeRule.TWSysNodeCode.BlocCode)
            {
                if (Row.Table.Columns.Contains("CommID") && !string.IsNullOrEmpty(Row["CommID"].ToString()))
                {
                    StrSql += " AND CommID in (" + JoinIds(Row["CommID"].ToString()) + ")";
                }
                else
                    StrSql += " and OrganCode='" + Bp.LoginOrganCode + "'";
            }
            #endregion
            // The condition is passed to Bp.SetLoginExcelSQL under the 'ContractStatistics' key,
            // first with the key alone and then with the condition, and is also kept on
            // Bp.LoginExcelSQL.
            Bp.SetLoginExcelSQL("ContractStatistics");
            Bp.SetLoginExcelSQL("ContractStatistics", StrSql.ToString());
            Bp.LoginExcelSQL = StrSql.ToString();
            // @StrSql is declared as varchar of size 3999, and the two output parameters are read
            // back from positions 3 and 4 after the procedure runs.
            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@StrSql", SqlDbType.VarChar, 3999),
                new SqlParameter("@PageSize",SqlDbType.Int),
                new SqlParameter("@PageIndex",SqlDbType.Int),
                new SqlParameter("@PageCount",SqlDbType.Int,4,ParameterDirection.Output,false,0,0, string.Empty,DataRowVersion.Default, null),
                new SqlParameter("@Counts",SqlDbType.Int,4,ParameterDirection.Output,false,0,0, string.Empty,DataRowVersion.Default, null)
            };
            parameters[0].Value = StrSql.ToString();
            parameters[1].Value = Convert.ToInt32(Row["rows"].ToString());
            parameters[2].Value = Convert.ToInt32(Row["page"]);
            DataSet ds = new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedure("Proc_HSPR_ContractStatistics", parameters, "RetDataSet");
            TotalCount = Convert.ToInt32(parameters[3].Value);
            PageCount = Convert.ToInt32(parameters[4].Value);
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// Feeds PROC_Contract_Statistics with a condition and the name of the amount column to
        /// sum. The column is "receivable" by default and switches to "netReceipts" whenever an
        /// IsCharge filter is sent.
        /// </summary>
        private string ContractStatisticsReceipts(DataRow Row)
        {
            int TotalCount, PageCount;
            string StrSql = " ";
            string cols = "receivable";

            // This procedure's year filter reads a Year column and applies it to FeesDueDate,
            // whereas ContractStatistics reads Years and applies it to FeesStateDate.
            if (Row.Table.Columns.Contains("Year") && !string.IsNullOrEmpty(Row["Year"].ToString()))
            {
                StrSql += " AND YEAR(FeesDueDate) = '" + AppGlobal.ChkStr(Row["Year"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("IsCharge") && !string.IsNullOrEmpty(Row["IsCharge"].ToString()))
            {
                cols = "netReceipts";
                StrSql += " AND IsCharge ='" + AppGlobal.ChkStr(Row["IsCharge"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("CommID") && !string.IsNullOrEmpty(Row["CommID"].ToString()))
            {
                StrSql += " AND CommID in (" + JoinIds(Row["CommID"].ToString()) + ")";
            }

            Bp.LoginExcelSQL = StrSql.ToString();
            SqlParameter[] parameters = new SqlParameter[]{
                new SqlParameter("@PageSize",SqlDbType.Int),
                new SqlParameter("@PageIndex",SqlDbType.Int),
                new SqlParameter("@SqlWhere",SqlDbType.VarChar,5000),
                new SqlParameter("@AmountField",SqlDbType.VarChar,50), 
                new SqlParameter("@PageCount",SqlDbType.Int,4,ParameterDirection.Output,false,0,0, string.Empty,DataRowVersion.Default, null),
                new SqlParameter("@Counts",SqlDbType.Int,4,ParameterDirection.Output,false,0,0, string.Empty,DataRowVersion.Default, null)
            };
            // The parameter order differs from ContractStatistics: page size and page index come
            // first, then @SqlWhere of up to 5000 characters and @AmountField, then the two
            // outputs at positions 4 and 5.
            parameters[0].Value = Convert.ToInt32(Row["rows"].ToString());
            parameters[1].Value = Convert.ToInt32(Row["page"]);
            parameters[2].Value = StrSql.ToString();
            parameters[3].Value = cols;
            DataSet ds = new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedure("PROC_Contract_Statistics", parameters, "RetDataSet");
            TotalCount = Convert.ToInt32(parameters[4].Value);
            PageCount = Convert.ToInt32(parameters[5].Value);
            return JSONHelper.ToEasyUiGrid(ds);
        }
        #endregion
    }
}
