/*
 * Handles the check-in register, its attachments and its agreement templates. Operate picks a
 * handler by the opType string and passes it only the first row of the incoming table, and each
 * handler returns a string. List handlers build a WHERE fragment, keep it in Bp.LoginExcelSQL and
 * page through BaseGetData.GetList into an EasyUI grid, while single-record handlers query one row
 * and serialize it. Edits run stored procedures, hand-built SQL or SqlBuilderHelper statements and
 * report success through _resultMsgTemplate when the affected count is above zero. GetAgreement
 * fills a stored template's placeholders with register, room and key data, and row values quoted
 * into SQL text here go through SqlEscape.
 */
using HM.DBUtility;
using HM.Model;
using HM.Model.HSPR;
using Model;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Web;

namespace Libraries
{
    /// <summary>
    /// Subclass of PubInfo whose Operate override is the entry point; Bp and _resultMsgTemplate are
    /// not declared in this class but are used throughout for the login connection string, the
    /// login user and the result string.
    /// </summary>
    public class CheckInRegister : PubInfo
    {
        object thisLock = new object();
        public override string Operate(string opType, DataTable data)
        {
            string resultStr = "";
            // Only the first row is ever read, so an empty table throws here before any handler
            // runs; extra rows are ignored.
            System.Data.DataRow dr = data.Rows[0];
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            switch (opType)
            {
                #region 收楼协议模板维护
                // Template handlers work on Tb_Template_Collection_Agreement, whose Type column is
                // what GetAgreement later looks up.
                case "GetListTemplate":
                    resultStr = GetListTemplate(dr);
                    break;
                case "GetListTemplateWhere":
                    resultStr = GetListTemplateWhere(dr);
                    break;
                case "EditTemplate":
                    resultStr = EditTemplate(dr);
                    break;
                case "GetModelByIDTemplate":
                    resultStr = GetModelByIDTemplate(dr);
                    break;
                case "DelTemplate":
                    resultStr = DelTemplate(dr);
                    break;
                #endregion
                #region 收楼登记表维护
                // Register handlers read and write Tb_CheckIn_Register and its attachment table,
                // and read through View_Tb_CheckIn_Register_Filter.
                case "GetListCheckInRegister":
                    resultStr = GetListCheckInRegister(dr);
                    break;
                case "EditCheckInRegister":
                    resultStr = EditCheckInRegister(dr);
                    break;
                case "AuditingCheckInRegister":
                    resultStr = AuditingCheckInRegister(dr);
                    break;
                case "EditCheckInRegisterEnclosure":
                    resultStr = EditCheckInRegisterEnclosure(dr);
                    break;
                case "DelCheckInRegisterEnclosure":
                    resultStr = DelCheckInRegisterEnclosure(dr);
                    break;
                case "GetListCheckInRegisterEnclosure":
                    resultStr = GetListCheckInRegisterEnclosure(dr);
                    break;
                case "GetModelByIDCheckInRegister":
                    resultStr = GetModelByIDCheckInRegister(dr);
                    break;
                case "GetModelByIDCheckInRegisterAgreement":
                    resultStr = GetModelByIDCheckInRegisterAgreement(dr);
                    break;
                case "DelCheckInRegister":
                    resultStr = DelCheckInRegister(dr);
                    break;
                case "SetState":
                    resultStr = SetState(dr);
                    break;
                case "EditCheckInRegisterReject":
                    resultStr = EditCheckInRegisterReject(dr);
                    break;
                #endregion

                // An unknown opType matches no case and the caller gets an empty string rather
                // than an error.
                default:
                    break;
            }
            return resultStr;
        }

        #region 收楼协议模板
        /// <summary>
        /// 获取收楼协议模板列表
        /// </summary>
        /// <returns></returns>
        private string GetListTemplate(DataRow row)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            // Each pair gives a search column and the match kind handed to
            // BaseFun.ConvertSearchSql, which turns the row's search values into the filter
            // fragment.
            string strWhereAdd = BaseFun.ConvertSearchSql(row, new string[,] { { "Type", "string" }, { "TemplateName", "stringNotNull" } });
            sb.Append(strWhereAdd);
            // The same fragment is stored on Bp.LoginExcelSQL as well as being passed to the pager
            // below.
            Bp.LoginExcelSQL = sb.ToString();
            int RecordCount = 0;
            int RecordPage = 0;
            // Arguments after the filter are page number, page size, sort column "type", sort flag
            // 1, table, key column "ID" and selected columns; "page" and "rows" must be numeric or
            // Convert throws.
            DataSet ds = BaseGetData.GetList(new BasePage().LoginSQLConnStr, out RecordCount, out RecordPage, sb.ToString(), Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "type", 1, "Tb_Template_Collection_Agreement", "ID", "*");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 获取收楼协议模板列表
        /// </summary>
        /// <returns></returns>
        private string GetListTemplateWhere(DataRow row)
        {
            System.Text.StringBuilder CmdText = new System.Text.StringBuilder();
            // Returns every template of the requested Type as a plain JSON array with no paging,
            // unlike GetListTemplate.
            CmdText.Append(string.Format("select * from Tb_Template_Collection_Agreement where Type='{0}'", SqlEscape(row["Type"])));
            DbHelperSQLP Helper = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString());
            return JSONHelper.FromDataTable(Helper.Query(CmdText.ToString()).Tables[0]);
        }
        /// <summary>
        /// 编辑收楼协议模板
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string EditTemplate(DataRow row)
        {
            Tb_Template_Collection_Agreement model = new Tb_Template_Collection_Agreement();
            AppGlobal.FillModel(row, model);
            // CreateDate and Operator are overwritten on both insert and update, so an edit
            // restamps the record with the current time and user.
            model.CreateDate = DateTime.Now;
            model.Operator = Bp.LoginUserName;
            int intResult = 0;
            string procName = "Proc_Tb_Template_Collection_Agreement_Insert";
            // An empty ID means a new template: it gets a fresh GUID and the insert procedure; any
            // other ID selects the update procedure.
            if (string.IsNullOrEmpty(model.ID))
                model.ID = Guid.NewGuid().ToString();
            else
                procName = "Proc_Tb_Template_Collection_Agreement_Update";
            DbHelperSQLP Helper = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString());
            // Help.GetParameter builds the procedure parameters from the model, and intResult
            // comes back as the procedure's out value; only a value above zero is reported as
            // "true".
            Helper.RunProcedure(procName, Help.GetParameter<Tb_Template_Collection_Agreement>(model), out intResult);
            return string.Format(_resultMsgTemplate, intResult > 0 ? "true" : "false", "", "");
        }
        /// <summary>
        /// 根据Id获取收楼协议模板
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetModelByIDTemplate(DataRow row)
        {
            System.Text.StringBuilder CmdText = new System.Text.StringBuilder();
            CmdText.Append(string.Format("select top 1 * from Tb_Template_Collection_Agreement where id='{0}'", SqlEscape(row["ID"])));
            DbHelperSQLP Helper = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString());
            // Rows[0] throws when no template has this ID, so callers must pass an existing one.
            return JSONHelper.ToJsonRow(Helper.Query(CmdText.ToString()).Tables[0].Rows[0]);
        }
        /// <summary>
        /// 删除收楼协议模板
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string DelTemplate(DataRow row)
        {
            // The ID goes in as a typed parameter sized 36, the length of a GUID string in its
            // hyphenated form such as the ones EditTemplate generates.
            SqlParameter[] prams = {
                 new SqlParameter("@ID", SqlDbType.VarChar, 36)
			};
            prams[0].Value = row["ID"].ToString();
            int intResult = 0;
            DbHelperSQLP Helper = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString());
            Helper.RunProcedure("Proc_Tb_Template_Collection_Agreement_Delete", prams, out intResult);
            return string.Format(_resultMsgTemplate, intResult > 0 ? "true" : "false", "", "");
        }
        #endregion

        #region 收楼登记表
        /// <summary>
        /// 查询收楼登记附件
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetListCheckInRegisterEnclosure(DataRow row)
        {
            System.Text.StringBuilder CmdText = new System.Text.StringBuilder();
            // The row's ID here is the register's ID, matched against the attachments' TransferID;
            // the fragment starts with " and" like the other filters fed to GetList.
            string whereStr = string.Format(" and TransferID='{0}'", SqlEscape(row["ID"]));
            CmdText.Append(whereStr);
            Bp.LoginExcelSQL = CmdText.ToString();
            int RecordCount = 0;
            int RecordPage = 0;
            // Attachments are paged sorted by Name with sort flag 1.
            DataSet ds = BaseGetData.GetList(new BasePage().LoginSQLConnStr, out RecordCount, out RecordPage, CmdText.ToString(), Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "Name", 1, "Tb_CheckIn_Register_Enclosure", "ID", "*");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 查询收楼登记表列表
        /// </summary>
        /// <returns></returns>
        private string GetListCheckInRegister(DataRow row)
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            string strWhereAdd = BaseFun.ConvertSearchSql(row, new string[,]
            {
               {"HouseName","string" },
               {"OwnerName","string" },
            });
            sb.Append(strWhereAdd);
            // A login community of 0 adds no CommID filter, so records of all communities are
            // listed; any other value limits the list to that community.
            if (AppGlobal.StrToInt(Bp.LoginCommID.ToString()) != 0)
            {
                sb.Append(" AND CommID=" + Bp.LoginCommID.ToString());
            }
            Bp.LoginExcelSQL = sb.ToString();
            int RecordCount = 0;
            int RecordPage = 0;
            // Paged from the filter view, sorted by State with sort flag 0.
            DataSet ds = BaseGetData.GetList(new BasePage().LoginSQLConnStr, out RecordCount, out RecordPage, sb.ToString(), Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "State", 0, "View_Tb_CheckIn_Register_Filter", "ID", "*");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 编辑收楼登记表
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string EditCheckInRegister(DataRow row)
        {
            int intResult = 0;
            // Any exception is caught and returned as a "false" result with the full exception
            // text as the message.
            try
            {
                Tb_CheckIn_Register model = new Tb_CheckIn_Register();
                AppGlobal.FillModel(row, model);
                string strSql = "";
                // A new record gets the current time, a fresh GUID and State 0; an update keeps
                // whatever FillModel put in the model, including State.
                if (string.IsNullOrEmpty(model.ID))
                {
                    model.CreateDate = System.DateTime.Now;
                    model.ID = Guid.NewGuid().ToString();
                    model.State = 0;
                    strSql = SqlBuilderHelper.GetInsertSql(model, "Tb_CheckIn_Register");
                }
                else
                {
                    // Update statement keyed on the ID column, built by SqlBuilderHelper from the
                    // model's values.
                    strSql = SqlBuilderHelper.GetUpdateSql(model, "Tb_CheckIn_Register", "ID", "", "");
                }
                DbHelperSQLP Helper = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString());
                intResult = Helper.ExecuteSql(strSql);
                // The record ID is returned as the third field so the caller learns the GUID
                // assigned on insert.
                return string.Format(_resultMsgTemplate, intResult > 0 ? "true" : "false", "", model.ID);
            }
            catch (Exception ex)
            {

                return string.Format(_resultMsgTemplate, "false", ex.ToString(), "");
            }
        }
        /// <summary>
        /// Adds one attachment to the register whose ID is in dr["ID"], naming it from FileType via
        /// GetTypeImgName.
        /// </summary>
        private string EditCheckInRegisterEnclosure(DataRow dr)
        {
            int intResult = 0;
            // The VALUES list has no column list, so it depends on the table's column order and
            // count: new id, register ID, label, file URL, an empty string, file type and the
            // current server time.
            string strSql = string.Format(" INSERT INTO Tb_CheckIn_Register_Enclosure VALUES(newid(),'{0}','{1}','{2}','','{3}',GetDate()) ", SqlEscape(dr["ID"]), SqlEscape(GetTypeImgName(dr["FileType"].ToString())), SqlEscape(dr["FileUrl"]), SqlEscape(dr["FileType"]));
            DbHelperSQLP Helper = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString());
            intResult = Helper.ExecuteSql(strSql);

            return string.Format(_resultMsgTemplate, intResult > 0 ? "true" : "false", "", "");

        }
        /// <summary>
        /// 审核收楼登记表
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string AuditingCheckInRegister(DataRow dr)
        {
            int intResult = 0;
            // Sets State, Reason and ReasonType together for one register; State is written as a
            // quoted value taken straight from the row.
            string strSql = string.Format(" UPDATE Tb_CheckIn_Register SET State='{0}',Reason='{1}',ReasonType='{2}' WHERE ID='{3}' ", SqlEscape(dr["State"]), SqlEscape(dr["Reason"]), SqlEscape(dr["ReasonType"]), SqlEscape(dr["ID"]));
            DbHelperSQLP Helper = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString());
            intResult = Helper.ExecuteSql(strSql);

            return string.Format(_resultMsgTemplate, intResult > 0 ? "true" : "false", "", "");

        }
        /// <summary>
        /// 删除收楼登记表附件
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string DelCheckInRegisterEnclosure(DataRow dr)
        {
            int intResult = 0;
            // Removes one attachment by its own ID, not by the register's ID.
            string strSql = string.Format(" DELETE Tb_CheckIn_Register_Enclosure  WHERE ID='{0}'", SqlEscape(dr["ID"]));
            DbHelperSQLP Helper = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString());
            intResult = Helper.ExecuteSql(strSql);
            return string.Format(_resultMsgTemplate, intResult > 0 ? "true" : "false", "", "");
        }

        /// <summary>
        /// Maps an attachment type code to a display label; an empty or whitespace code and any
        /// code not listed keep the default label. For example "22" gives 监护证明, and "12", "24" and
        /// "34" all give the same 《收楼通知书》 label.
        /// </summary>
        private string GetTypeImgName(string type)
        {
            string name = "未命名";
            if (!string.IsNullOrWhiteSpace(type))
            {
                switch (type)
                {
                    case "11":
                        name = "业主身份证";
                        break;
                    case "12":
                        name = "《收楼通知书》";
                        break;
                    case "21":
                        name = "监护人身份证原件";
                        break;
                    case "22":
                        name = "监护证明";
                        break;
                    case "23":
                        name = "业主户口本(或身份证)";
                        break;
                    case "24":
                        name = "《收楼通知书》";
                        break;
                    case "31":
                        name = "法人代表身份证原件";
                        break;
                    case "32":
                        name = "《营业执照》";
                        break;
                    case "33":
                        name = "《法人代表证明书》";
                        break;
                    case "34":
                        name = "《收楼通知书》";
                        break;


                }
            }

            return name;
        }

        /// <summary>
        /// Rejects a register by forcing State to 3 and saving the reason supplied in the row.
        /// </summary>
        private string EditCheckInRegisterReject(DataRow row)
        {
            Tb_CheckIn_Register model = new Tb_CheckIn_Register();
            AppGlobal.FillModel(row, model);
            string strSqll = "UPDATE Tb_CheckIn_Register SET State=3,Reason='" + SqlEscape(model.Reason) + "' WHERE id ='" + SqlEscape(model.ID) + "'";
            int intResult = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).ExecuteSql(strSqll); ;
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query(string.Format("SELECT * FROM View_Tb_CheckIn_Register_Filter WHERE Id='{0}'", SqlEscape(row["ID"]))).Tables[0];
            return string.Format(_resultMsgTemplate, intResult > 0 ? "true" : "false", "", "");
        }
        /// <summary>
        /// 根据Id获取收楼登记表
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetModelByIDCheckInRegister(DataRow row)
        {
            System.Text.StringBuilder CmdText = new System.Text.StringBuilder();
            CmdText.Append(string.Format("select * from View_Tb_CheckIn_Register_Filter where id='{0}'", SqlEscape(row["ID"])));
            DbHelperSQLP Helper = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString());
            // Rows[0] throws when the view has no record with this ID.
            return JSONHelper.ToJsonRow(Helper.Query(CmdText.ToString()).Tables[0].Rows[0]);
        }
        /// <summary>
        /// Renders the 收楼协议 template for one register; intResult is set to 1 regardless of the
        /// outcome, so the result always says "true" and carries the text, which is empty when the
        /// record or template is missing.
        /// </summary>
        private string GetModelByIDCheckInRegisterAgreement(DataRow row)
        {
            int intResult = 0;
            System.Text.StringBuilder CmdText = new System.Text.StringBuilder();
            CmdText.Append(string.Format("select top 1 * from View_Tb_CheckIn_Register_Filter where id='{0}'", SqlEscape(row["ID"])));
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query(CmdText.ToString()).Tables[0];
            string Agreement = GetAgreement(dt, "收楼协议");
            intResult = 1;
            return string.Format(_resultMsgTemplate, intResult > 0 ? "true" : "false", "", Agreement);
        }
        /// <summary>
        /// Same rendering as GetModelByIDCheckInRegisterAgreement, but the data row comes from the
        /// RenoKeys filter view instead of the register view.
        /// </summary>
        private string GetModelByIDRenoKeysAgreement(DataRow row)
        {
            int intResult = 0;
            System.Text.StringBuilder CmdText = new System.Text.StringBuilder();
            CmdText.Append(string.Format("select top 1 * from [View_Tb_HSPR_RenoKeys_Filter] where id='{0}'", SqlEscape(row["ID"])));
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query(CmdText.ToString()).Tables[0];
            string Agreement = GetAgreement(dt, "收楼协议");
            intResult = 1;
            return string.Format(_resultMsgTemplate, intResult > 0 ? "true" : "false", "", Agreement);
        }
        /// <summary>
        /// Loads the first template of the given type and fills its placeholders from dt's first
        /// row; if either table is empty the result is an empty string. Every column named in the
        /// chosen branch must exist in dt, because the DataRow string indexer throws for an unknown
        /// column.
        /// </summary>
        public string GetAgreement(DataTable dt, string type)
        {
            StringBuilder CmdText = new StringBuilder();
            CmdText.Clear();
            CmdText.Append("select top 1 * from Tb_Template_Collection_Agreement where Type='" + SqlEscape(type) + "'");
            DataTable dtTemplate = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query(CmdText.ToString()).Tables[0];
            string Agreement = "";
            if (dt.Rows.Count > 0 && dtTemplate.Rows.Count > 0)
            {
                DataRow dr = dt.Rows[0];
                Agreement = dtTemplate.Rows[0]["Template"].ToString();
                if (type == "收楼协议")
                {
                    Agreement = Agreement.Replace("{业主名字}", dr["OwnerName"].ToString());
                    Agreement = Agreement.Replace("{开发公司名称}", dr["DevelopmentCompany"].ToString());
                    Agreement = Agreement.Replace("{项目名称}", dr["CommName"].ToString());
                    // Date placeholders become "" when the value is empty and yyyy-MM-dd
                    // otherwise; DateTime.Parse throws on text it cannot read, and the same
                    // pattern is used for every date below.
                    Agreement = Agreement.Replace("{预约时间}", string.IsNullOrEmpty(dr["MakeDate"].ToString()) ? "" : DateTime.Parse(dr["MakeDate"].ToString()).ToString("yyyy-MM-dd"));
                    Agreement = Agreement.Replace("{钥匙总数}", dr["KeyCount"].ToString());
                    Agreement = Agreement.Replace("{大门钥匙总数}", dr["GateKey"].ToString());
                    Agreement = Agreement.Replace("{房门钥匙总数}", dr["DoorKey"].ToString());
                    CmdText.Clear();
                    // Key rows are looked up by the record's RoomID to list key kinds beyond the
                    // counts already filled in.
                    CmdText.Append(string.Format("select * from Tb_HSPR_RenoKeys where RoomID='{0}'", SqlEscape(dr["RoomID"])));
                    DataTable dtRenoKey = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query(CmdText.ToString()).Tables[0];
                    string KeyType = "";
                    for (int i = 0; i < dtRenoKey.Rows.Count; i++)
                    {
                        if (dtRenoKey.Rows[i]["KeyType"].ToString() != "0001" && dtRenoKey.Rows[i]["KeyType"].ToString() != "0002")
                        {
                            KeyType += string.Format("{0}钥匙{1}条,", dtRenoKey.Rows[i]["KeyTypeName"], dtRenoKey.Rows[i]["SurplusKeyNum"]);
                        }
                    }
                    Agreement = Agreement.Replace("{其他类型钥匙}", (string.IsNullOrEmpty(KeyType) ? "" : ("," + KeyType.TrimEnd(new char[] { ',' }))));
                    Agreement = Agreement.Replace("{房屋质量保证书份数}", dr["HouseQualityNum"].ToString());
                    Agreement = Agreement.Replace("{房屋使用说明书份数}", dr["HousingUseNum"].ToString());
                    Agreement = Agreement.Replace("{其它}", dr["OtherTransferInformation"].ToString());
                    Agreement = Agreement.Replace("{业主签名}", dr["AgreementOwnerAutograph"].ToString());
                    Agreement = Agreement.Replace("{开发公司盖章}", dr["AgreementAgentAutograph"].ToString());
                    Agreement = Agreement.Replace("{业主签章日期}", string.IsNullOrEmpty(dr["AgreementOwnerAutographDate"].ToString()) ? "" : DateTime.Parse(dr["AgreementOwnerAutographDate"].ToString()).ToString("yyyy-MM-dd"));
                    Agreement = Agreement.Replace("{开发公司盖章日期}", string.IsNullOrEmpty(dr["AgreementAgentAutographDate"].ToString()) ? "" : DateTime.Parse(dr["AgreementAgentAutographDate"].ToString()).ToString("yyyy-MM-dd"));
                }
                else if (type == "托管协议")
                {
                    // This branch reads customer columns (CustName, PaperCode, MobilePhone,
                    // Remark) and the StartDateTime/EndDateTime term, so dt must come from a
                    // source that has them.
                    Agreement = Agreement.Replace("{项目名称}", dr["CommName"].ToString());
                    Agreement = Agreement.Replace("{房屋名称}", dr["RoomName"].ToString());
                    Agreement = Agreement.Replace("{业主名字}", dr["CustName"].ToString());
                    Agreement = Agreement.Replace("{身份证}", dr["PaperCode"].ToString());
                    Agreement = Agreement.Replace("{联系电话}", dr["MobilePhone"].ToString());
                    Agreement = Agreement.Replace("{委托原因}", dr["Remark"].ToString());
                    Agreement = Agreement.Replace("{钥匙总数}", dr["KeyCount"].ToString());
                    Agreement = Agreement.Replace("{大门钥匙总数}", dr["GateKey"].ToString());
                    Agreement = Agreement.Replace("{房门钥匙总数}", dr["DoorKey"].ToString());
                    CmdText.Clear();
                    CmdText.Append(string.Format("select * from Tb_HSPR_RenoKeys where RoomID='{0}'", SqlEscape(dr["RoomID"])));
                    DataTable dtRenoKey = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query(CmdText.ToString()).Tables[0];
                    string KeyType = "";
                    for (int i = 0; i < dtRenoKey.Rows.Count; i++)
                    {
                        if (dtRenoKey.Rows[i]["KeyType"].ToString() != "0001" && dtRenoKey.Rows[i]["KeyType"].ToString() != "0002")
                        {
                            KeyType += string.Format("{0}钥匙{1}条,", dtRenoKey.Rows[i]["KeyTypeName"], dtRenoKey.Rows[i]["SurplusKeyNum"]);
                        }
                    }
                    Agreement = Agreement.Replace("{其他类型钥匙}", (string.IsNullOrEmpty(KeyType) ? "" : ("," + KeyType.TrimEnd(new char[] { ',' }))));
                    Agreement = Agreement.Replace("{托管期限开始时间}", string.IsNullOrEmpty(dr["StartDateTime"].ToString()) ? "" : DateTime.Parse(dr["StartDateTime"].ToString()).ToString("yyyy-MM-dd"));
                    Agreement = Agreement.Replace("{托管期限结束时间}", string.IsNullOrEmpty(dr["EndDateTime"].ToString()) ? "" : DateTime.Parse(dr["EndDateTime"].ToString()).ToString("yyyy-MM-dd"));
                    Agreement = Agreement.Replace("{业主签名}", dr["AgreementOwnerAutograph"].ToString());
                    Agreement = Agreement.Replace("{经办人签名}", dr["AgreementAgentAutograph"].ToString());
                    Agreement = Agreement.Replace("{业主签名日期}", string.IsNullOrEmpty(dr["AgreementOwnerAutographDate"].ToString()) ? "" : DateTime.Parse(dr["AgreementOwnerAutographDate"].ToString()).ToString("yyyy-MM-dd"));
                    Agreement = Agreement.Replace("{经办人签名日期}", string.IsNullOrEmpty(dr["AgreementAgentAutographDate"].ToString()) ? "" : DateTime.Parse(dr["AgreementAgentAutographDate"].ToString()).ToString("yyyy-MM-dd"));
                }
                else if (type == "领回协议")
                {
                    // Like the previous branch but without the reason and term placeholders.
                    Agreement = Agreement.Replace("{项目名称}", dr["CommName"].ToString());
                    Agreement = Agreement.Replace("{房屋名称}", dr["RoomName"].ToString());
                    Agreement = Agreement.Replace("{业主名字}", dr["CustName"].ToString());
                    Agreement = Agreement.Replace("{身份证}", dr["PaperCode"].ToString());
                    Agreement = Agreement.Replace("{联系电话}", dr["MobilePhone"].ToString());
                    Agreement = Agreement.Replace("{钥匙总数}", dr["KeyCount"].ToString());
                    Agreement = Agreement.Replace("{大门钥匙总数}", dr["GateKey"].ToString());
                    Agreement = Agreement.Replace("{房门钥匙总数}", dr["DoorKey"].ToString());
                    CmdText.Clear();
                    CmdText.Append(string.Format("select * from Tb_HSPR_RenoKeys where RoomID='{0}'", SqlEscape(dr["RoomID"])));
                    DataTable dtRenoKey = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query(CmdText.ToString()).Tables[0];
                    string KeyType = "";
                    for (int i = 0; i < dtRenoKey.Rows.Count; i++)
                    {
                        if (dtRenoKey.Rows[i]["KeyType"].ToString() != "0001" && dtRenoKey.Rows[i]["KeyType"].ToString() != "0002")
                        {
                            KeyType += string.Format("{0}钥匙{1}条,", dtRenoKey.Rows[i]["KeyTypeName"], dtRenoKey.Rows[i]["SurplusKeyNum"]);
                        }
                    }
                    Agreement = Agreement.Replace("{其他类型钥匙}", (string.IsNullOrEmpty(KeyType) ? "" : ("," + KeyType.TrimEnd(new char[] { ',' }))));
                    Agreement = Agreement.Replace("{业主签名}", dr["AgreementOwnerAutograph"].ToString());
                    Agreement = Agreement.Replace("{经办人签名}", dr["AgreementAgentAutograph"].ToString());
                    Agreement = Agreement.Replace("{业主签名日期}", string.IsNullOrEmpty(dr["AgreementOwnerAutographDate"].ToString()) ? "" : DateTime.Parse(dr["AgreementOwnerAutographDate"].ToString()).ToString("yyyy-MM-dd"));
                    Agreement = Agreement.Replace("{经办人签名日期}", string.IsNullOrEmpty(dr["AgreementAgentAutographDate"].ToString()) ? "" : DateTime.Parse(dr["AgreementAgentAutographDate"].ToString()).ToString("yyyy-MM-dd"));
                }
                else if (type == "房屋委托协议")
                {

                }
                // Runs for every type once both tables have rows, escaping double quotes as \" so
                // the text can be placed inside a double-quoted string.
                Agreement = Agreement.Replace("\"", "\\\"");
            }
            return Agreement;
        }
        /// <summary>
        /// 设置收楼登记状态
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string SetState(DataRow row)
        {
            // Changes a register's state; only when that update hits a row does it also copy the
            // register's CollectFloorDate into the room's TakeOverDate.
            System.Text.StringBuilder CmdText = new System.Text.StringBuilder();
            int intResult = 0;
            CmdText.Append(string.Format(" UPDATE Tb_CheckIn_Register SET [State]='{0}' where ID='{1}'", SqlEscape(row["State"]), SqlEscape(row["ID"])));
            intResult = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).ExecuteSql(CmdText.ToString());
            if (intResult > 0)
            {
                CmdText.Clear();
                // Both subqueries select by the register ID, so the room updated is the one linked
                // to this register, and it receives that register's date.
                CmdText.Append(string.Format(" UPDATE Tb_HSPR_Room SET [TakeOverDate]=(SELECT CollectFloorDate FROM  Tb_CheckIn_Register WHERE  ID='{0}') where RoomID=(SELECT RoomID FROM  Tb_CheckIn_Register WHERE  ID='{1}')", SqlEscape(row["ID"]), SqlEscape(row["ID"])));
                new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).ExecuteSql(CmdText.ToString());

                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query(string.Format(
               "SELECT * FROM View_Tb_CheckIn_Register_Filter WHERE Id='{0}'", SqlEscape(row["ID"]))).Tables[0];

            }
            // The reported result reflects only the state update; the room update's row count is
            // not checked.
            return string.Format(_resultMsgTemplate, intResult > 0 ? "true" : "false", "", "");
        }
        /// <summary>
        /// 删除收楼登记表
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string DelCheckInRegister(DataRow row)
        {
            SqlParameter[] prams = {
                 new SqlParameter("@ID", SqlDbType.VarChar, 36)
			};
            // The ID is passed as a typed VarChar(36) parameter to the delete procedure.
            prams[0].Value = row["ID"].ToString();
            int intResult = 0;
            DbHelperSQLP Helper = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString());
            Helper.RunProcedure("Proc_Tb_CheckIn_Register_Delete", prams, out intResult);
            return string.Format(_resultMsgTemplate, intResult > 0 ? "true" : "false", "", "");
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlEscape(object value)
        {
            // Returns "" for null; otherwise doubles each single quote so the value can sit inside
            // '...' in SQL text, e.g. O'Neil becomes O''Neil. DBNull values also end up as ""
            // because their ToString is empty.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }
    }
}
