/*
 * Routes each request from the comprehensive-audit screen to one handler. Operate picks the
 * handler by opType and passes it the first row of the incoming table. Some handlers return a page
 * of rows from a view as grid JSON or one record as a JSON row. Others write the audit decision to
 * Tb_Comprehensive_Auditing and to the matching business table in one batched SQL string, or stamp
 * an agreement PDF through an external seal service. Results go through _resultMsgTemplate as a
 * success flag, a message and a payload. All database work uses the three Dapper helpers at the
 * end, and each call opens its own connection from Bp.LoginSQLConnStr.
 */
using BusinessRule;
using Dapper;
using HM.DBUtility;
using Model;
using Newtonsoft.Json.Linq;
using System;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace Libraries
{
    /// <summary>
    /// 综合审核
    /// </summary>
    public class ComprehensiveAuditing : PubInfo
    {
        /// <summary>
        /// 综合审核
        /// </summary>
        /// <param name="opType">操作类型</param>
        /// <param name="data">json数据</param>
        /// <returns></returns>
        public override string Operate(string opType, DataTable data)
        {
            string result = "";
            // Only the first row is read, and it is read before any try block. An empty table
            // throws here, and the exception leaves Operate uncaught.
            DataRow row = data.Rows[0];
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();

            switch (opType)
            {
                case "GetList":
                    result = GetList(row);
                    break;
                case "EditHouseTransferEnclosure":
                    result = EditHouseTransferEnclosure(row);
                    break;
                case "EditHouseTransfer":
                    result = EditHouseTransfer(row);
                    break;
                //流转明细
                case "GetHouseTransferEnclosure":
                    result = GetHouseTransferEnclosure(row);
                    break;
                //流转详情
                case "GetModelHouseTransferEnclosure":
                    result = GetModelHouseTransferEnclosure(row);
                    break;
                //单房调整详情
                case "GetModelSingleDecoration":
                    result = GetModelSingleDecoration(row);
                    break;
                //单房调整审核
                case "EditSingleDecoration":
                    result = EditSingleDecoration(row);
                    break;
                //车位进驻详情
                case "GetModelParkingManage":
                    result = GetModelParkingManage(row);
                    break;
                //车位进驻审核
                case "EditParkingManage":
                    result = EditParkingManage(row);
                    break;
                //下载协议
                case "DownAgreement":
                    result = DownAgreement(row);
                    break;
                case "SealAgreement":
                    result = SealAgreement(row);
                    break;
                case "GetModelRenoCust":
                    result = GetModelRenoCust(row);
                    break;
                case "EditRenoCust":
                    result = EditRenoCust(row);
                    break;
                case "EditRenoCustDelay":
                    result = EditRenoCustDelay(row);
                    break;
                case "EditRenoCustMaterial":
                    result = EditRenoCustMaterial(row);
                    break;
                // An unknown opType matches no case, so the caller gets back an empty string
                // rather than a formatted result message.
                default:
                    break;
            }
            return result;
        }

        /// <summary>
        /// Turns a stored file path into a downloadable address. Only the last path segment is
        /// kept, so a Url of "files/2/a.pdf" is passed on as "a.pdf".
        /// </summary>
        private string DownAgreement(DataRow dr)
        {
            try
            {
                return string.Format(_resultMsgTemplate, "true", "", CommonHelp.OssGetUrl(Path.GetFileName(dr["Url"].ToString())));
            }
            catch (Exception ex)
            {
                // Failures are reported in the message slot as the full exception text, with an
                // empty payload.
                return string.Format(_resultMsgTemplate, "false", ex.ToString(), "");
            }
        }

        /// <summary>
        /// Stamps a key-custody agreement PDF. It looks up the seal code bound to the current
        /// community and template, downloads the PDF and posts it as base64 to the seal service. If
        /// the service answers with code 200, it uploads the stamped PDF to OSS and saves the new
        /// URL on the Tb_HSPR_RenoKeys row.
        /// </summary>
        private string SealAgreement(DataRow dr)
        {
            string result;
            string msg = "盖章失败";
            // count stays 0 unless the final UPDATE touches a row, and that alone decides success.
            // If the download yields no file name, no branch changes msg, so the default failure
            // text is returned.
            int count = 0;
            try
            {
                string templateName = dr["TemplateName"].ToString();
                string sql = "";
                // The nested SELECT takes the first agreement template with this name, and the
                // outer query keeps only seals registered for the logged-in community. No rows
                // means no seal is bound, which is handled in the else branch.
                sql = "SELECT SignatureCode FROM Tb_SealRegistration_Signature WHERE CommID=@CommID AND TID=" +
                    "(SELECT TOP 1 ID FROM dbo.Tb_Template_Collection_Agreement WHERE TemplateName=@TemplateName)";
                DataTable dt = QueryTable(sql, new { CommID = SqlValue(Bp.LoginCommID), TemplateName = templateName });
                if (dt.Rows.Count > 0)
                {
                    byte[] fileByte = new byte[0];
                    string fileName = CommonHelp.DownLoad(dr["Url"].ToString());
                    if (!string.IsNullOrEmpty(fileName))
                    {
                        // The downloaded file is read whole into memory, because the service takes
                        // the PDF inline as base64 rather than as an upload stream.
                        fileByte = File.ReadAllBytes(fileName);
                        string fileBase64 = Convert.ToBase64String(fileByte);

                        System.Collections.Specialized.NameValueCollection nv = new System.Collections.Specialized.NameValueCollection();
                        //data
                        nv.Add("esealId", dt.Rows[0]["SignatureCode"].ToString());
                        nv.Add("pdfBase64", fileBase64);
                        // The stamp offsets and text come from app settings, so changing where or
                        // what the seal prints needs no code change.
                        nv.Add("xIncrement", System.Configuration.ConfigurationManager.AppSettings["BRATARENSealxIncrement"]);
                        nv.Add("yIncrement", System.Configuration.ConfigurationManager.AppSettings["BRATARENSealyIncrement"]);
                        nv.Add("text", System.Configuration.ConfigurationManager.AppSettings["BRATARENSealText"]);

                        string str = System.Text.Encoding.UTF8.GetString(CommonHelp.SendUploadValues(System.Configuration.ConfigurationManager.AppSettings["BRATARENSealHttp"], nv));
                        // A null or malformed reply makes resultMsg null, or makes the
                        // deserializer throw. Either way the catch below turns it into the generic
                        // failure message.
                        ResultMsg resultMsg = Newtonsoft.Json.JsonConvert.DeserializeObject<ResultMsg>(str);
                        if (resultMsg.code == 200)
                        {
                            // On code 200, msg holds the stamped PDF as base64 rather than a
                            // message. It is decoded back to bytes before the upload.
                            string fileUrl = CommonHelp.OssFileUpload(Convert.FromBase64String(resultMsg.msg), "");
                            sql = "UPDATE Tb_HSPR_RenoKeys SET ";
                            // Only the exact template name "钥匙托管承诺书" writes EntrustAgreement.
                            // Every other template name writes ReturnAgreement on the same key
                            // row.
                            if (templateName == "钥匙托管承诺书")
                            {
                                sql += " EntrustAgreement=@FileUrl ";
                            }
                            else
                            {
                                sql += " ReturnAgreement=@FileUrl ";
                            }
                            sql += " WHERE KeyId=@ID";
                            count = ExecuteSql(sql, new { FileUrl = SqlValue(fileUrl), ID = dr["ID"].ToString() });
                        }
                        else
                        {
                            msg = resultMsg.msg;
                        }
                    }
                }
                else
                {
                    // Sets the message only. count is still 0, so the result below reports failure
                    // with this text.
                    msg = "当前项目未绑定" + dr["TemplateName"].ToString() + "模版的印章编码,!";
                }

                result = string.Format(_resultMsgTemplate, count > 0 ? "true" : "false",
                    count > 0 ? "盖章成功" : msg, "");

            }
            catch (Exception)
            {
                // Unlike the other handlers, this catch hides the exception text and returns a
                // fixed message.
                result = string.Format(_resultMsgTemplate, "false", "盖章失败,服务产生错误!", "");
            }
            return result;
        }

        /// <summary>
        /// 获取综合审核列表
        /// </summary>
        /// <param name="row">查询条件</param>
        /// <returns></returns>
        private string GetList(DataRow row)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // Help.QuerySplitSql builds the filter from the listed columns of the request row,
            // each paired with the comparison it should use. The two date bounds filter the same
            // list from both sides.
            string strWhere = Help.QuerySplitSql(row, new string[,]
            {
                { "CommName", "like" },
                { "CustName", "like" },
                { "OwnerNameNew", "like" },
                { "DateType", "=" },
                { "RoomName", "like" },
                { "UserName", "like" },
                { "State", "=" },
                { "AddDateStart", "date>=" },
                { "AddDateEnd", "date<=" }
            });
            // Rows are limited to one community only when the login community ID parses to a
            // non-zero number. With zero, the list spans every community.
            if (AppGlobal.StrToInt(Bp.LoginCommID.ToString()) != 0)
            {
                strSql.Append(" AND CommID=" + Bp.LoginCommID.ToString());
            }
            strSql.Append(strWhere);
            // The finished condition is kept in Bp.LoginExcelSQL. The next list call that sets it,
            // here or in GetHouseTransferEnclosure, overwrites it.
            Bp.LoginExcelSQL = strSql.ToString();
            int recordCount = 0;
            int pageCount = 0;
            // Reads one page from View_Tb_Comprehensive_Auditing_Filter, ordered by AddDate and
            // keyed on ID. page and rows come straight from the request, and a missing or
            // non-numeric value throws.
            DataSet ds = BaseGetData.GetList(new BasePage().LoginSQLConnStr, out recordCount, out pageCount, strSql.ToString(), Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "AddDate", 1, "View_Tb_Comprehensive_Auditing_Filter", "ID", "*");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 获取流转明细
        /// </summary>
        /// <param name="row">查询条件</param>
        /// <returns></returns>
        private string GetModelHouseTransferEnclosure(DataRow row)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append("select top 1 * from View_Tb_House_Transfer_Filter where id=@ID");
            // Rows[0] throws when no record has this ID. The exception is not caught here or in
            // Operate.
            return JSONHelper.ToJsonRow(QueryTable(strSql.ToString(), new { ID = SqlValue(row["ID"]) }).Rows[0]);
        }

        /// <summary>
        /// 同意/拒绝
        /// </summary>
        /// <param name="row">查询条件</param>
        /// <returns></returns>
        private string EditHouseTransfer(DataRow row)
        {
            string result = "";
            int count = 0;
            try
            {
                System.Text.StringBuilder strSql1 = new System.Text.StringBuilder();
                // Both UPDATEs go in one command. The audit row is found by AuditingID and the
                // transfer row by ID, so the client must send both keys.
                strSql1.Append(" UPDATE Tb_Comprehensive_Auditing SET [State] =@State,Reason=@Reason,AuditingUser=@AuditingUser,AuditingDate=GETDATE(),AuditingUserName=@AuditingUserName WHERE ID=@AuditingID");
                strSql1.Append(" UPDATE Tb_House_Transfer SET [state]=@State,Reason=@Reason,AuditingUser=@AuditingUser,AuditingDate=GETDATE(),ReasonName=@ReasonName WHERE ID=@ID ");
                count = ExecuteSql(strSql1.ToString(), new
                {
                    State = SqlValue(row["State"]),
                    Reason = SqlValue(row["Reason"]),
                    AuditingUser = SqlValue(Bp.LoginUserCode),
                    AuditingUserName = SqlValue(Bp.LoginUserName),
                    AuditingID = SqlValue(row["AuditingID"]),
                    ReasonName = SqlValue(row["ReasonName"]),
                    ID = SqlValue(row["ID"])
                });
                // ExecuteNonQuery sums the affected rows across the batch. Success is therefore
                // reported if either update touched a row, and does not need both to.
                result = string.Format(_resultMsgTemplate, count > 0 ? "true" : "false", "", "");
            }
            catch (Exception ex)
            {
                result = string.Format(_resultMsgTemplate, "false", ex.ToString(), "");
            }
            return result;
        }

        /// <summary>
        /// 获取流转附件明细
        /// </summary>
        /// <param name="row">查询条件</param>
        /// <returns></returns>
        private string GetHouseTransferEnclosure(DataRow row)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            // The only filter is TransferID, with no community condition. Leaving TransferID empty
            // in the request lists attachments of every transfer.
            string strWhere = Help.QuerySplitSql(row, new string[,]
            {
                { "TransferID", "=" }
            });
            strSql.Append(strWhere);
            // This overwrites the condition the main list stored in Bp.LoginExcelSQL.
            Bp.LoginExcelSQL = strSql.ToString();
            int recordCount = 0;
            int pageCount = 0;
            // Attachments are paged from the base table and ordered by Name.
            DataSet ds = BaseGetData.GetList(new BasePage().LoginSQLConnStr, out recordCount, out pageCount, strSql.ToString(), Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "Name", 1, "Tb_House_Transfer_Enclosure", "ID", "*");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 附件明细操作
        /// </summary>
        /// <param name="row">查询条件</param>
        /// <returns></returns>
        private string EditHouseTransferEnclosure(DataRow row)
        {
            string result = "";
            int count = 0;
            try
            {
                string sql = "UPDATE Tb_House_Transfer_Enclosure SET [state]=@State WHERE id=@ID";
                // Changes only the attachment's state. No audit record is touched, so the overall
                // audit result stays as it was.
                count = ExecuteSql(sql, new { State = SqlValue(row["State"]), ID = SqlValue(row["ID"]) });
                result = string.Format(_resultMsgTemplate, count > 0 ? "true" : "false", "", "");
            }
            catch (Exception ex)
            {
                result = string.Format(_resultMsgTemplate, "false", ex.ToString(), "");
            }
            return result;
        }

        private object thisLock = new object();

        /// <summary>
        /// 车位进驻详情
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetModelParkingManage(DataRow row)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append("select top 1 * from View_Tb_Parking_Manage_Filter where id=@ID");
            // Same single-record lookup as the other detail handlers. A missing ID throws from
            // Rows[0].
            return JSONHelper.ToJsonRow(QueryTable(strSql.ToString(), new { ID = SqlValue(row["ID"]) }).Rows[0]);
        }

        /// <summary>
        /// 车位进驻审核
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string EditParkingManage(DataRow row)
        {
            bool flag = false;
            string LogMessage = "审核失败!";
            try
            {
                string CommID = "";
                string sql = "";
                string strSql = "";
                string id = row["ID"].ToString();
                sql = "SELECT TOP 1 * FROM Tb_Parking_Manage WHERE ID=@ID";
                // Customer name, ID card, phone and car details come from the stored request, not
                // from the incoming row. Only the decision fields and the ERP parking code come
                // from the client.
                DataTable dtParkingManage = QueryTable(sql, new { ID = id });
                if (dtParkingManage.Rows.Count > 0)
                {
                    string state = row["State"].ToString();
                    string customerID = "";
                    string commId = dtParkingManage.Rows[0]["CommID"].ToString();
                    string custName = dtParkingManage.Rows[0]["CustNameNew"].ToString();
                    string cardID = dtParkingManage.Rows[0]["CardID"].ToString();
                    // One DynamicParameters object serves the lookups and the final batch. That is
                    // why CustID and LiveID can be added later in the flow and still reach the
                    // statements queued before them.
                    DynamicParameters para = new DynamicParameters();
                    para.Add("CommID", commId);
                    para.Add("CustName", custName);
                    para.Add("CardID", cardID);
                    para.Add("Telephone", SqlValue(dtParkingManage.Rows[0]["Telephone"]));
                    para.Add("CarNumber", SqlValue(dtParkingManage.Rows[0]["CarNumber"]));
                    para.Add("CarBrand", SqlValue(dtParkingManage.Rows[0]["CarBrand"]));
                    para.Add("ERPParkingCode", SqlValue(row["ERPParkingCode"]));
                    para.Add("State", state);
                    para.Add("Reason", SqlValue(row["Reason"]));
                    para.Add("AuditingUser", SqlValue(Bp.LoginUserCode));
                    para.Add("AuditingUserName", SqlValue(Bp.LoginUserName));
                    para.Add("AuditingID", SqlValue(row["AuditingID"]));
                    para.Add("AuthorityPeople", SqlValue(row["AuthorityPeople"]));
                    para.Add("ID", id);
                    // Only the exact state "审核通过" runs the customer and parking writes. Any other
                    // state just records the decision and reason on the two status rows.
                    if (state == "审核通过")
                    {
                        //操作客户进驻
                        sql = "SELECT TOP 1 CustID FROM  Tb_HSPR_Customer  WHERE CustName=@CustName AND PaperCode=@CardID AND IsDelete=0";
                        DataTable dtCust = QueryTable(sql, para);
                        if (dtCust.Rows.Count > 0)
                        {
                            customerID = dtCust.Rows[0]["CustID"].ToString();
                        }
                        else
                        {
                            // A new CustID is the community's current maximum plus one. If the
                            // community has none yet, it is CommID × 100000000 + 1, so CommID 12
                            // gives 1200000001. The aggregate always returns one row, so ToString
                            // is never called on null.
                            sql = " SELECT isnull(max(CustID)+1,(@CommID* CAST(100000000 AS bigint) +1)) as CustID  FROM Tb_HSPR_Customer with(nolock) where CommID = @CommID";
                            customerID = QueryScalar(sql, para).ToString();

                            string LiveID = new TWBusinRule().BulidAutoDateCode(4);
                            para.Add("LiveID", LiveID);

                            // These inserts are only added to strSql here. They run together with
                            // the rest of the batch in the single ExecuteSql call at the end,
                            // after CustID has been added to the parameters.
                            strSql += " INSERT INTO Tb_HSPR_Customer (CustID,CommID,CustName,PaperName,PaperCode,MobilePhone,IsDelete) VALUES(@CustID,@CommID,@CustName,'0001',@CardID,@Telephone,0) ";
                            // The residence row is linked to RoomID 0 with LiveType 3. The
                            // procedure after it then updates the customer's live records.
                            strSql += " INSERT INTO Tb_HSPR_CustomerLive (LiveID,RoomID,CustID,LiveType,IsActive,IsDelLive,IsDebts,IsSale,ChargeTime,SynchFlag) VALUES (@LiveID,0,@CustID,3,1,0,0,0,getdate(),0) ";
                            strSql += " EXEC Proc_HSPR_Customer_UpdateLive @CommID,@CustID";
                        }
                        para.Add("CustID", customerID);
                        strSql += " EXEC Proc_HSPR_Household_CustInsAuto @CommID,@CustID";
                        //更新业主电话信息
                        strSql += " EXEC Proc_HSPR_Telephone_InsUpate @CommID,@CustID,0,0 ";
                        //车辆信息
                        sql = "SELECT COUNT(CarID) FROM Tb_HSPR_Car WHERE CarNum = @CarNumber";
                        // The car number is checked across all communities. A car is inserted only
                        // if no row with that number exists anywhere, and an existing car is
                        // neither updated nor moved to this customer.
                        if (QueryScalar(sql, para).ToString() == "0")
                        {
                            strSql += " INSERT INTO[Tb_HSPR_Car]([CarID],[CommID],[CarNum],[Brand],[Owner],[CustID],[RoomID],[InsertUserID],[InsertDateTime],[IsDelete],AddCompany)VALUES(NEWID(), @CommID, @CarNumber, @CarBrand, @CustName,@CustID,'0',0, GetDate(),0,'业主会' )";
                        }
                        //更新车位资料
                        strSql += " UPDATE Tb_HSPR_Parking SET CustID=@CustID WHERE ParkID=@ERPParkingCode ";
                        //更新客户电话号码
                        strSql += " UPDATE Tb_HSPR_Customer SET MobilePhone=@Telephone WHERE CustID=@CustID ";
                    }
                    strSql += " UPDATE Tb_Comprehensive_Auditing SET [State] =@State,Reason=@Reason,AuditingUser=@AuditingUser,AuditingDate=GETDATE(),AuditingUserName=@AuditingUserName WHERE ID=@AuditingID";
                    strSql += " UPDATE Tb_Parking_Manage SET [state]=@State,Reason=@Reason,AuditingUser=@AuditingUser,AuditingDate=GETDATE(),ERPParkingCode=@ERPParkingCode,AuthorityPeople=@AuthorityPeople   WHERE ID=@ID ";
                    // As with the other batches, the affected-row count is summed across every
                    // statement. Any row touched counts as success.
                    flag = ExecuteSql(strSql, para) > 0 ? true : false;
                }
                // flag.ToString() gives "True" or "False", and the added quotes put "\"True\""
                // into the first slot. The other handlers put a bare lowercase true or false
                // there.
                LogMessage = string.Format(_resultMsgTemplate, "\"" + flag.ToString() + "\"", flag ? "审核成功!" : LogMessage, "");
            }
            catch (Exception ex)
            {
                LogMessage = string.Format(_resultMsgTemplate, "false", ex.ToString(), "");
            }
            return LogMessage;
        }

        /// <summary>
        /// 获单房调整详情
        /// </summary>
        /// <param name="row">查询条件</param>
        /// <returns></returns>
        private string GetModelSingleDecoration(DataRow row)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append("select top 1 * from View_Tb_Single_Decoration_Filter where id=@ID");
            // Same single-record lookup as the other detail handlers. A missing ID throws from
            // Rows[0].
            return JSONHelper.ToJsonRow(QueryTable(strSql.ToString(), new { ID = SqlValue(row["ID"]) }).Rows[0]);
        }

        /// <summary>
        /// 单房调整审核
        /// </summary>
        /// <param name="row">查询条件</param>
        /// <returns></returns>
        private string EditSingleDecoration(DataRow row)
        {
            string result = "";
            int count = 0;
            try
            {
                object para = new
                {
                    EndDate = SqlValue(row["EndDate"]),
                    State = SqlValue(row["State"]),
                    Reason = SqlValue(row["Reason"]),
                    AuditingUser = SqlValue(Bp.LoginUserCode),
                    AuditingUserName = SqlValue(Bp.LoginUserName),
                    AuditingID = SqlValue(row["AuditingID"]),
                    ID = SqlValue(row["ID"])
                };
                string sql = " UPDATE Tb_Single_Decoration  SET EndDate=@EndDate WHERE ID=@ID ";
                // The state "更新" is an edit, not a decision. It only moves the end date and leaves
                // both status rows alone. Any other state records the decision and does not change
                // EndDate.
                if (row["State"].ToString() == "更新")
                {
                    count = ExecuteSql(sql, para);
                }
                else
                {
                    sql = " UPDATE Tb_Comprehensive_Auditing SET [State] =@State,Reason=@Reason,AuditingUser=@AuditingUser,AuditingDate=GETDATE(),AuditingUserName=@AuditingUserName WHERE ID=@AuditingID";
                    sql += " UPDATE Tb_Single_Decoration SET [state]=@State,Reason=@Reason,AuditingUser=@AuditingUser,AuditingDate=GETDATE() WHERE ID=@ID ";
                    count = ExecuteSql(sql, para);
                }
                // The second slot always carries the text "保存失败!", so callers must go by the flag,
                // not the message.
                result = string.Format(_resultMsgTemplate, count > 0 ? "true" : "false", "保存失败!", "");
            }
            catch (Exception ex)
            {
                result = string.Format(_resultMsgTemplate, "false", ex.ToString(), "");
            }
            return result;
        }

        /// <summary>
        /// 获取装修详情
        /// </summary>
        /// <param name="row">查询条件</param>
        /// <returns></returns>
        private string GetModelRenoCust(DataRow row)
        {
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            strSql.Append("select top 1 * from VIEW_TB_HSPR_RenoCust_Filter where RenoID=@ID");
            // Renovation records are keyed by RenoID, and the incoming ID is matched against that
            // column.
            return JSONHelper.ToJsonRow(QueryTable(strSql.ToString(), new { ID = SqlValue(row["ID"]) }).Rows[0]);
        }

        /// <summary>
        /// 装修补审
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string EditRenoCust(DataRow row)
        {
            string result = "";
            int count = 0;
            try
            {
                string sql = " UPDATE Tb_Comprehensive_Auditing SET [State] =@State,Reason=@Reason,AuditingUser=@AuditingUser,AuditingDate=GETDATE(),AuditingUserName=@AuditingUserName WHERE ID=@AuditingID";
                // Earlier audit results for this renovation are deleted before the new one is
                // inserted. The renovation therefore keeps at most one row in
                // Tb_HSPR_RenoCustAudit after this batch.
                sql += " DELETE Tb_HSPR_RenoCustAudit WHERE RenoID=@ID ";
                // IID uses the same max-plus-one rule within a community, starting at CommID ×
                // 100000000 + 1. The community here is the login community, not one read from the
                // renovation record.
                sql += " INSERT Tb_HSPR_RenoCustAudit (IID,AuditDate,CommID,RenoID,AuditorUser,AuditorResult,RejectReason) VALUES ((SELECT ISNULL(MAX(IID) + 1, (@CommID * CAST(100000000 AS bigint) + 1)) as ID FROM Tb_HSPR_RenoCustAudit where CommID = @CommID),GETDATE(),@CommID,@ID,@AuditingUser,@State,@Reason)";
                count = ExecuteSql(sql, new
                {
                    State = SqlValue(row["State"]),
                    Reason = SqlValue(row["Reason"]),
                    AuditingUser = SqlValue(Bp.LoginUserCode),
                    AuditingUserName = SqlValue(Bp.LoginUserName),
                    AuditingID = SqlValue(row["AuditingID"]),
                    CommID = SqlValue(Bp.LoginCommID),
                    ID = SqlValue(row["ID"])
                });
                result = string.Format(_resultMsgTemplate, count > 0 ? "true" : "false", "", "");
            }
            catch (Exception ex)
            {
                result = string.Format(_resultMsgTemplate, "false", ex.ToString(), "");
            }
            return result;
        }

        /// <summary>
        /// 外墙延期审核
        /// </summary>
        /// <param name="row">查询条件</param>
        /// <returns></returns>
        private string EditRenoCustDelay(DataRow row)
        {
            string result = "";
            int count = 0;
            try
            {
                string sql = " UPDATE Tb_Comprehensive_Auditing SET [State] =@State,Reason=@Reason,AuditingUser=@AuditingUser,AuditingDate=GETDATE(),AuditingUserName=@AuditingUserName WHERE ID=@AuditingID";
                sql += " UPDATE Tb_HSPR_RenoCust SET ";
                // Only on approval are the requested delay date and day count copied into the
                // end-date fields. Those values come from columns already on the renovation row,
                // not from the request.
                if (row["State"].ToString() == "审核通过")
                {
                    // The trailing comma is needed because the SYLABEXDelayState assignment is
                    // always appended after this, which keeps the SET list valid in both branches.
                    sql += " ExpRenoEndDate=SYLABEXDelayDate,ExtensionDate=SYLABEXDelayDate,ExpRenoDays=SYLABEXDelayDay,";
                }
                // The delay state and reason are written in both branches, so a rejection is
                // recorded on the renovation row without moving its dates.
                sql += " SYLABEXDelayState=@State,SYLABEXDelayReason=@Reason WHERE RenoID=@ID";
                count = ExecuteSql(sql, new
                {
                    State = SqlValue(row["State"]),
                    Reason = SqlValue(row["Reason"]),
                    AuditingUser = SqlValue(Bp.LoginUserCode),
                    AuditingUserName = SqlValue(Bp.LoginUserName),
                    AuditingID = SqlValue(row["AuditingID"]),
                    ID = SqlValue(row["ID"])
                });
                result = string.Format(_resultMsgTemplate, count > 0 ? "true" : "false", "", "");
            }
            catch (Exception ex)
            {
                result = string.Format(_resultMsgTemplate, "false", ex.ToString(), "");
            }
            return result;
        }

        /// <summary>
        /// 物料管理审核
        /// </summary>
        /// <param name="row">查询条件</param>
        /// <returns></returns>
        private string EditRenoCustMaterial(DataRow row)
        {
            string result = "";
            int count = 0;
            try
            {
                string sql = " UPDATE Tb_Comprehensive_Auditing SET [State] =@State,Reason=@Reason,AuditingUser=@AuditingUser,AuditingDate=GETDATE(),AuditingUserName=@AuditingUserName WHERE ID=@AuditingID";
                // The decision is stored on the release-goods row as AuditorResult and
                // RejectReason, matched by ReleaseGoodsID.
                sql += " UPDATE Tb_HSPR_RenoCustReleaseGoods SET AuditorResult=@State,RejectReason=@Reason WHERE ReleaseGoodsID=@ID";
                count = ExecuteSql(sql, new
                {
                    State = SqlValue(row["State"]),
                    Reason = SqlValue(row["Reason"]),
                    AuditingUser = SqlValue(Bp.LoginUserCode),
                    AuditingUserName = SqlValue(Bp.LoginUserName),
                    AuditingID = SqlValue(row["AuditingID"]),
                    ID = SqlValue(row["ID"])
                });
                result = string.Format(_resultMsgTemplate, count > 0 ? "true" : "false", "", "");
            }
            catch (Exception ex)
            {
                result = string.Format(_resultMsgTemplate, "false", ex.ToString(), "");
            }
            return result;
        }

        /// <summary>
        /// 参数值（空值按空字符串处理）
        /// </summary>
        private static string SqlValue(object value)
        {
            return Convert.ToString(value) ?? "";
        }

        /// <summary>
        /// 参数化查询
        /// </summary>
        private DataTable QueryTable(string sql, object param)
        {
            DataTable dt = new DataTable();
            using (SqlConnection conn = new SqlConnection(Bp.LoginSQLConnStr.ToString()))
            {
                using (IDataReader reader = conn.ExecuteReader(sql, param))
                {
                    dt.Load(reader);
                }
            }
            return dt;
        }

        /// <summary>
        /// 参数化查询单值
        /// </summary>
        private object QueryScalar(string sql, object param)
        {
            // Returns the first column of the first row. With no rows Dapper returns null, and a
            // caller that calls ToString on it will throw.
            using (SqlConnection conn = new SqlConnection(Bp.LoginSQLConnStr.ToString()))
            {
                return conn.ExecuteScalar(sql, param);
            }
        }

        /// <summary>
        /// 参数化执行
        /// </summary>
        private int ExecuteSql(string sql, object param)
        {
            // The return value is the total rows affected by every statement in the batch. Each
            // call uses its own connection, so statements sent in different calls are never
            // grouped together.
            using (SqlConnection conn = new SqlConnection(Bp.LoginSQLConnStr.ToString()))
            {
                return conn.Execute(sql, param);
            }
        }

    }
}
