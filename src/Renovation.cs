/*
 * Serves renovation records and their side tables. Operate takes an operation name and a table,
 * hands the table's first row to the matching handler, and returns that handler's string. Handlers
 * read filter and form values from the row and splice them into SQL text, which runs through
 * DbHelperSQLP or BaseGetData.GetList. They answer with serialized tables, EasyUI grid JSON or
 * ResultMsg text. A renovation is saved, given attachments and then submitted, which copies
 * Tb_Reno_AuditingSet rows into Tb_Reno_AuditingWorkFlow under AuditType 1; approvals then close
 * workflow steps by sort order. Change, stoppage and delay requests follow the same audit scheme
 * under AuditType 2, 3 and 4.
 */
using System;
using System.Linq;
using System.Text;
using System.Web;
using System.Data;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json;
using BusinessRule;
using ELBELIA.DBUtility;
using ELBELIA.Model.Reno;
using ELBELIA.Model;
using DBComTables.House;
using System.Drawing;
using ELBELIA.Model.PublicModel;

namespace Libraries
{
    /// <summary>
    /// Operate, the PubInfo override, routes to the handlers below, including the ones that are
    /// also declared public. Reads and writes mix two connection strings, Bp.LoginSQLConnStr and
    /// PubConstant.PrivateConnectionString. Login values come from two places: the bp field and Bp.
    /// </summary>
    public class Renovation : PubInfo
    {
        /// <summary>
        /// Both fields are written as out arguments when the audit-setting list and the four audit
        /// lists call BaseGetData.GetList. The other list handlers pass locals instead. These
        /// fields therefore hold the totals of whichever of those five handlers ran last on this
        /// instance.
        /// </summary>
        private int PageCount;
        private int Counts;
        /// <summary>
        /// Created with the instance. Its LoginUserCode fills the user columns of the audit-setting
        /// and approval statements, its LoginRoles drives the approval permission checks, and its
        /// LoginCommID scopes the print-date record and the new workflow rows. Most other
        /// statements take the same kinds of values from Bp instead.
        /// </summary>
        BasePage bp = new BasePage();
        /// <summary>
        /// Dispatches on the exact, case-sensitive opType text. A name with no matching case falls
        /// to default, and the method returns the empty string it started with. The handler's
        /// return value is passed back unchanged, so the reply format depends on the operation:
        /// grid JSON, a serialized table, ResultMsg text, plain "true" or a count. Handlers without
        /// their own try block let exceptions escape through here.
        /// </summary>
        public override string Operate(string opType, DataTable data)
        {
            string result = string.Empty;
            // Only the first row is read, so an empty table throws IndexOutOfRangeException here
            // before any dispatch. Handlers index this row by column name. Any column they read
            // without a Contains check (page, rows, idList, OpType, ExamineType and others) must
            // be present, or the DataRow indexer throws.
            DataRow dr = data.Rows[0];
            switch (opType)
            {
                case "GetListRenoAuditAllHTML5":
                    result = GetListRenoAuditAllHTML5(dr);
                    break;
                //查询列表
                case "GetModelPrintDate":
                    result = GetModelPrintDate(dr);
                    break;
                //保存
                case "SavePrintDate":
                    result = SavePrintDate(dr);
                    break;
                //查询
                case "GetListRegion":
                    result = GetListRegion(dr);
                    break;
                //分区
                case "GetListBuild":
                    result = GetListBuild(dr);
                    break;
                //楼栋
                case "GetListRenovationDidnot":
                    result = GetListRenovationDidnot(dr);
                    break;
                //未装修房间
                case "GetModelRoom":
                    result = GetModelRoom(dr);
                    break;
                //根据房屋ID获取房屋
                case "GetListRenovation":
                    result = GetListRenovation(dr);
                    break;
                //查询装修数据
                case "GetListRoomState":
                    result = GetListRoomState(dr);
                    break;
                case "GetModelRenovation":
                    result = GetModelRenovation(dr);
                    break;
                //查询指定ID装修
                case "IsCheckRenovation":
                    result = IsCheckRenovation(dr);
                    break;

                case "SaveRenovation":
                    result = SaveRenovation(dr);
                    break;
                case "CheckFileIsNull":
                    result = CheckFileIsNull(dr);
                    break;
                case "SaveRenovationAuditing":
                    result = SaveRenovationAuditing(dr);
                    break;
                //装修申请送审
                case "DelRenovation":
                    result = DelRenovation(dr);
                    break;
                //删除装修
                case "SaveRenoCheckPass":
                    result = SaveRenoCheckPass(dr);
                    break;
                //审核通过
                case "SaveRenoCheckNoPass":
                    result = SaveRenoCheckNoPass(dr);
                    break;
                //审核不通过
                case "SaveRenoReturn":
                    result = SaveRenoReturn(dr);
                    break;
                //审退回编辑
                case "GetListAttachedFile":
                    result = GetListAttachedFile(dr);
                    break;
                //查询装修附件
                case "SaveAttachedFile":
                    result = SaveAttachedFile(dr);
                    break;
                //装修附件保存
                case "DelAttachedFile":
                    result = DelAttachedFile(dr);
                    break;
                //删除装修附件
                case "GetModelHandleCertificate":
                    result = GetModelHandleCertificate(dr);
                    break;
                //装修许可证表根据ID获取
                case "GetListHandleCertificateDataTable":
                    result = GetListHandleCertificateDataTable(dr);
                    break;
                //装修许可证表根据IDS查询,DataTable形式返回
                case "GetListHandleCertificate":
                    result = GetListHandleCertificate(dr);
                    break;
                //装修许可证表
                case "SaveHandleCertificate":
                    result = SaveHandleCertificate(dr);
                    break;
                //装修许可证表保存
                case "DelHandleCertificate":
                    result = DelHandleCertificate(dr);
                    break;
                //装修许可证表删除
                case "GetListReleasePeople":
                    result = GetListReleasePeople(dr);
                    break;
                //装修大人名单管理
                case "DelReleasePeople":
                    result = DelReleasePeople(dr);
                    break;

                //删除装修大人名单
                case "GetModelReleaseMaterial":
                    result = GetModelReleaseMaterial(dr);
                    break;
                //装修大人名单管理
                case "GetListReleaseMaterial":
                    result = GetListReleaseMaterial(dr);
                    break;
                //装修大人名单管理
                case "SaveReleaseMaterial":
                    result = SaveReleaseMaterial(dr);
                    break;
                //保存装修大人名单
                case "DelReleaseMaterial":
                    result = DelReleaseMaterial(dr);
                    break;
                //删除装修大人名单
                case "GetModelPatrol":
                    result = GetModelPatrol(dr);
                    break;
                //巡视登记
                case "GetListPatrol":
                    result = GetListPatrol(dr);
                    break;
                //巡视登记
                case "SavePatrol":
                    result = SavePatrol(dr);
                    break;
                //保存巡视登记
                case "DelPatrol":
                    result = DelPatrol(dr);
                    break;
                //删除巡视登记
                case "GetModelCompletionAcceptance":
                    result = GetModelCompletionAcceptance(dr);
                    break;
                //验收管理
                case "GetListCompletionAcceptance":
                    result = GetListCompletionAcceptance(dr);
                    break;
                //验收管理
                case "SaveCompletionAcceptance":
                    result = SaveCompletionAcceptance(dr);
                    break;
                //保存验收管理
                case "DelCompletionAcceptance":
                    result = DelCompletionAcceptance(dr);
                    break;
                //删除验收管理
                case "GetListFees":
                    result = GetListFees(dr);
                    break;
                //装修费用
                case "SaveFees":
                    result = SaveFees(dr);
                    break;
                //保存装修费用
                case "DelFees":
                    result = DelFees(dr);
                    break;
                //删除装修费用

                //=======审核设置=========================
                case "GetRenoAuditSetList":
                    result = GetRenoAuditSetList(dr);
                    break;
                //查询装修审核设置
                case "SaveRenoAuditSet":
                    result = SaveRenoAuditSet(dr);
                    break;
                //保存审核设置管理
                case "GetRenoAuditSetDetail":
                    result = GetRenoAuditSetDetail(dr);
                    break;
                //装修审核设置详细
                case "DelAdutiSeting":
                    result = DelAdutiSeting(dr);
                    break;
                //装修审核设置详细

                //=======装修审核========================
                case "GetRenoApplyAuditList":
                    result = GetRenoApplyAuditList(dr);
                    break;
                //装修审核列表

                //=======装修变更========================
                case "GetRenoChangeAuditList":
                    result = GetRenoChangeAuditList(dr);
                    break;
                //装修变更列表
                case "GetListRenoChangeAuditByRenoID":
                    result = GetListRenoChangeAuditByRenoID(dr);
                    break;
                //装修变更根据ID查询列表（手机端）
                case "IsCheckDataCanEnterRenoChange":
                    result = IsCheckDataCanEnterRenoChange(dr);
                    break;
                //判断是否可以变更申请（手机端）
                case "DelRenoChange":
                    result = DelRenoChange(dr);
                    break;
                //装修变更申请删除（手机端）
                case "GetModelRenoChangeAudit":
                    result = GetModelRenoChangeAudit(dr);
                    break;
                //装修变更详细信息（手机端）
                case "GetModelRenoChangeAuditHTML5":
                    result = GetModelRenoChangeAuditHTML5(dr);
                    break;
                //装修变更详细信息（手机端）HTML5
                case "RenoChangeAuditHTML5":
                    result = RenoChangeAuditHTML5(dr);
                    break;
                //装修变更详细审核HTML5

                //=======装修停工========================
                case "GetRenoStoppageAuditList":
                    result = GetRenoStoppageAuditList(dr);
                    break;
                //装修停工列表
                case "GetListRenoStoppageAuditByRenoID":
                    result = GetListRenoStoppageAuditByRenoID(dr);
                    break;
                //装修停工根据ID查询列表（手机端）
                case "IsCheckDataCanEnterRenoStoppage":
                    result = IsCheckDataCanEnterRenoStoppage(dr);
                    break;
                //判断是否可以停工申请（手机端）
                case "DelRenoStoppage":
                    result = DelRenoStoppage(dr);
                    break;
                //装修停工申请删除（手机端）
                case "GetModelRenoStoppageAudit":
                    result = GetModelRenoStoppageAudit(dr);
                    break;
                //装修停工详细信息（手机端）
                case "GetModelRenoStopAuditHTML5":
                    result = GetModelRenoStopAuditHTML5(dr);
                    break;
                //装修停工详细信息（手机端）HTML5
                case "RenoStopAuditHTML5":
                    result = RenoStopAuditHTML5(dr);
                    break;
                //装修停工详细审核HTML5

                //=======装修延期========================
                case "GetRenoDelayAuditList":
                    result = GetRenoDelayAuditList(dr);
                    break;
                //装修延期列表
                case "GetListRenoDelayAuditByRenoID":
                    result = GetListRenoDelayAuditByRenoID(dr);
                    break;
                //装修延期根据ID查询列表（手机端）
                case "IsCheckDataCanEnterRenoDelay":
                    result = IsCheckDataCanEnterRenoDelay(dr);
                    break;
                //判断是否可以延期申请（手机端）
                case "DelRenoDelay":
                    result = DelRenoDelay(dr);
                    break;
                //装修延期申请删除（手机端）
                case "GetModelRenoDelayAudit":
                    result = GetModelRenoDelayAudit(dr);
                    break;
                //装修延期详细信息（手机端）
                case "GetModelRenoDelayAuditHTML5":
                    result = GetModelRenoDelayAuditHTML5(dr);
                    break;
                //装修延期详细信息（手机端）HTML5
                case "RenoDelayAuditHTML5":
                    result = RenoDelayAuditHTML5(dr);
                    break;//装修延期详细审核HTML5
                default:
                    break;
            }
            return result;
        }
        /// <summary>
        /// SQL字符串转义
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private string SqlEscape(object value)
        {
            // Doubles every single quote so the value can sit inside a quoted T-SQL literal; for
            // example a'b becomes a''b. Convert.ToString turns both null and DBNull into an empty
            // string, so a missing value becomes '' in the statement rather than throwing.
            return Convert.ToString(value).Replace("'", "''");
        }
        /// <summary>
        /// 查询装修审核表
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetListRenoAuditAllHTML5(DataRow dr)
        {
            // Wraps the outcome in an ExecResult. result is set to true only after the query
            // returns, and data carries the table already serialized to indented JSON. On any
            // exception, msg gets a fixed error text and data carries the full exception text,
            // stack trace included.
            ExecResult result = new ExecResult();
            string sql = string.Empty;
            try
            {
                var sqlWhere = Common.SqlHelper.GetSearchSql(dr, new string[,]{                                                            
                                                            {"CommID","="}
                                                            });
                // WHERE 1=1 gives the spliced filter text a clause to attach to. Only CommID is
                // offered to GetSearchSql as a filter, compared with equality. No role-visibility
                // condition is applied to this view.
                sql = "SELECT * FROM View_Tb_Reno_Audit_All WHERE 1=1 " + sqlWhere;
                DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                result.result = true;
                // The quoted separators in the format keep '-' and ':' literal, whatever the
                // current culture's date and time separators are.
                IsoDateTimeConverter dtConverter = new IsoDateTimeConverter();
                dtConverter.DateTimeFormat = "yyyy'-'MM'-'dd HH':'mm':'ss";
                // The table becomes a JSON string here, and the whole ExecResult is serialized
                // again on return. The client therefore receives the rows as a string value inside
                // the outer object and has to parse it a second time.
                result.data = JsonConvert.SerializeObject(dataTable, Newtonsoft.Json.Formatting.Indented, dtConverter);
            }
            catch (Exception ex)
            {
                result.msg = "程序异常!";
                result.data = ex.ToString();
            }
            return JsonConvert.SerializeObject(result);
        }
        #region 审核设置(装修)
        private string GetRenoAuditSetList(DataRow Row)
        {
            string strSqlWhere = "";
            // AuditType and RoleName are read without a Contains check, so both columns are
            // required. The AuditType condition is always added, so the list shows one audit type
            // at a time, and soft-deleted settings are hidden.
            strSqlWhere += " And AuditType = '" + SqlEscape(Row["AuditType"]) + "' AND ISNULL(IsDelete,0)=0 ";
            if (Row["RoleName"].ToString().Trim() != "")
            {
                // RoleName is trimmed and passed through Common.DataSecurity.FilteSQLStr rather
                // than SqlEscape before it goes inside the LIKE pattern. The match is a substring
                // match on the role name, and an empty RoleName adds no condition.
                strSqlWhere += " And RoleName like '%" + Common.DataSecurity.FilteSQLStr(Row["RoleName"].ToString().Trim()) + "%'";
            }

            // page and rows must convert to Int32, or Convert.ToInt32 throws. The grid pages
            // View_Tb_Reno_AuditingSetFilter sorted on OrderId, with AuditID as the key column,
            // and PageCount and Counts receive the totals.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                 strSqlWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), " OrderId"
                 , 0, "View_Tb_Reno_AuditingSetFilter", "AuditID");
            string json = JSONHelper.ToEasyUiGrid(ds);

            return json;
        }
        /// <summary>
        /// Returns the plain text "true" on success or the exception message, not a ResultMsg
        /// object. OpType "edit" updates OrderId and RoleCode of the row with AuditID. Any other
        /// OpType inserts a new setting with a newid() key, so AuditType can only be chosen on
        /// insert.
        /// </summary>
        private string SaveRenoAuditSet(DataRow Row)
        {
            try
            {
                string AuditID = SqlEscape(Row["AuditID"]);
                string OrderId = Row["OrderId"].ToString();
                string AuditType = SqlEscape(Row["AuditType"]);
                string RoleCode = SqlEscape(Row["RoleCode"]);
                if (Row["OpType"].ToString() == "edit")
                {
                    string strSql = "update Tb_Reno_AuditingSet set OrderId='" + SqlEscape(OrderId) + "',RoleCode='" + RoleCode + "',UpdateUserCode='" + bp.LoginUserCode + "',UpdateTime=getdate() where AuditID='" + AuditID + "'";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql);
                }
                else
                {
                    // The insert path converts OrderId with Convert.ToInt32, so a non-numeric
                    // value throws FormatException, which the catch turns into its message. The
                    // edit path instead splices OrderId as quoted text.
                    string strSql = "insert into Tb_Reno_AuditingSet(AuditID,OrderId,AuditType,RoleCode,IsDelete,AddUserCode,AddTime) values(newid()," + Convert.ToInt32(OrderId) + ",'" + AuditType + "','"+ RoleCode +"',0,'" + bp.LoginUserCode + "',getdate()) ";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql);
                }

            }
            catch (Exception ex)
            {

                return ex.Message.ToString();
            }
            return "true";
        }
        /// <summary>
        /// Looks up one audit setting by AuditID and returns it as JSONHelper.FromDataTable text.
        /// The catch only rethrows with throw;, so any database error reaches the caller of Operate
        /// with its original stack trace.
        /// </summary>
        private string GetRenoAuditSetDetail(DataRow Row)
        {
            try
            {
                string sql = "select * from View_Tb_Reno_AuditingSetFilter where  AuditID='" + SqlEscape(Row["AuditID"]) + "'";
                DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sql).Tables[0];
                string rest = JSONHelper.FromDataTable(dt);
                return rest;
            }
            catch (Exception)
            {

                throw;
            }
        }
        /// <summary>
        /// Soft-deletes a setting by setting IsDelete to 1 and recording who deleted it and when.
        /// SaveRenovationAuditing copies only settings with ISNULL(IsDelete,0)=0, so a deleted step
        /// is not added to renovations submitted afterwards. Workflow rows that already exist stay
        /// as they are.
        /// </summary>
        private string DelAdutiSeting(DataRow Row)
        {
            try
            {
                string strSql = "update Tb_Reno_AuditingSet set IsDelete=1,DeleteUserCode='" + bp.LoginUserCode + "',DeleteTime=getdate() where AuditID ='" + SqlEscape(Row["AuditID"]) + "'";
                new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql);

            }
            catch (Exception ex)
            {

                return ex.Message.ToString();
            }
            return "true";
        }
        #endregion
        #region 装修审核
        /// <summary>
        /// 装修审核
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string GetRenoApplyAuditList(DataRow Row)
        {
            // Builds the approval list for renovation applications. Each optional filter applies
            // only when its column exists and is non-empty, so callers may omit any of them. page
            // and rows are the only columns read unconditionally.
            StringBuilder sbWhere = new StringBuilder();
            if (Row.Table.Columns.Contains("CustID") && !string.IsNullOrEmpty(Row["CustID"].ToString()))
            {
                sbWhere.Append(" AND CustID ='" + SqlEscape(Row["CustID"]) + "'");
            }
            if (Row.Table.Columns.Contains("RoomID") && !string.IsNullOrEmpty(Row["RoomID"].ToString()))
            {
                sbWhere.Append(" and RoomID ='" + SqlEscape(Row["RoomID"]) + "'");
            }
            if (Row.Table.Columns.Contains("BuildCompany") && !string.IsNullOrEmpty(Row["BuildCompany"].ToString()))
            {
                sbWhere.Append(" and BuildCompany ='" + SqlEscape(Row["BuildCompany"]) + "'");
            }

            if (Row.Table.Columns.Contains("StartDateBegin") && !string.IsNullOrEmpty(Row["StartDateBegin"].ToString()))
            {
                // Style 23 renders the column as yyyy-mm-dd text, so the bound is compared as a
                // string by calendar day and the time of day is ignored. This ordering holds only
                // if AppGlobal.StrDateToDate returns the same zero-padded year-month-day form.
                sbWhere.Append(" And CONVERT(VARCHAR(100),StartDate,23) >= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["StartDateBegin"].ToString())) + "'");
            }
            if (Row.Table.Columns.Contains("StartDateEnd") && !string.IsNullOrEmpty(Row["StartDateEnd"].ToString()))
            {
                sbWhere.Append(" And CONVERT(VARCHAR(100),StartDate,23) <= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["StartDateEnd"].ToString())) + "'");
            }
            // A concrete AuditState other than "全部" is matched exactly, with null treated as the
            // empty string.
            if (Row.Table.Columns.Contains("AuditState") && !string.IsNullOrEmpty(Row["AuditState"].ToString()) && Row["AuditState"].ToString() != "全部")
            {
                sbWhere.Append(" and ISNULL(AuditState,'')='" + SqlEscape(Row["AuditState"]) + "'");
            }
            else
            {
                // When no specific state is given (column missing, empty or "全部"), records whose
                // AuditState is null or "未送审" are left out. ISNULL maps null to that same value,
                // so both drop out of the <> comparison and only submitted records are listed.
                sbWhere.Append(" and ISNULL(AuditState,'未送审') <> '未送审' ");
            }
            if (Row.Table.Columns.Contains("EstimateEndDateBegin") && !string.IsNullOrEmpty(Row["EstimateEndDateBegin"].ToString()))
            {
                sbWhere.Append(" And CONVERT(VARCHAR(100),EstimateEndDate,23) >= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["EstimateEndDateBegin"].ToString())) + "'");
            }
            if (Row.Table.Columns.Contains("EstimateEndDateEnd") && !string.IsNullOrEmpty(Row["EstimateEndDateEnd"].ToString()))
            {
                sbWhere.Append(" And CONVERT(VARCHAR(100),EstimateEndDate,23) <= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["EstimateEndDateEnd"].ToString())) + "'");
            }

            // A Bp.LoginCommID of "0" or empty adds no community filter, so such a login sees rows
            // from every community. Any other value limits rows to that CommID, compared as quoted
            // text.
            if (Bp.LoginCommID.ToString() != "0" && Bp.LoginCommID.ToString() != "")
            {
                sbWhere.AppendFormat(" AND CommID ='{0}' ", Bp.LoginCommID);
            }
            sbWhere.AppendFormat(" AND ISNULL(IsDelete,0)=0 ");
            // Keeps a row only when its comma-separated FeesRoleCodes, split by dbo.funSplit,
            // contains at least one SysRoleCode mapped from the current user's roles, or when
            // FeesRoleCodes is an empty string. Example: with FeesRoleCodes "R1,R2", a user whose
            // roles map to R2 gets a count of 1 and sees the row. A user mapping only to R3 gets
            // 0, and the row is hidden.
            sbWhere.AppendFormat(@"  AND
                                      (
                                      (
                                          SELECT COUNT(1) AS counts
                                          FROM dbo.funSplit(FeesRoleCodes, ',')
                                          WHERE value IN(
                                                             SELECT r.SysRoleCode
                                                             FROM dbo.Tb_Sys_UserRole t
                                                                 LEFT JOIN dbo.Tb_Sys_Role r
                                                                     ON t.RoleCode = r.RoleCode
                                                             WHERE t.UserCode = '{0}'
                                                         )
                                      ) > 0
                                      OR  LEN(FeesRoleCodes) = 0
                                      )", Bp.LoginUserCode);
            string viewName = "View_Tb_Reno_Renovation";

            // Every clause appended above starts with AND, so the finished text can follow the
            // base condition that GetList supplies. The view is paged by AddDate with ID as the
            // key.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                   sbWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddDate"
                   , 1, viewName, "ID");
            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }
        #endregion
        #region 装修变更
        /// <summary>
        /// 装修变更
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string GetRenoChangeAuditList(DataRow Row)
        {
            // Change approval list on View_Tb_Reno_ChangeFilter. It uses the same optional-filter
            // pattern as the application list, adds ChangeItem and ChargePerson as substring
            // filters, and uses ChargeTime as the date range. Unlike that list, it adds no
            // IsDelete condition of its own.
            StringBuilder sbWhere = new StringBuilder();

            if (Row.Table.Columns.Contains("CustID") && !string.IsNullOrEmpty(Row["CustID"].ToString()))
            {
                sbWhere.Append(" AND CustID ='" + SqlEscape(Row["CustID"]) + "'");
            }
            if (Row.Table.Columns.Contains("RoomID") && !string.IsNullOrEmpty(Row["RoomID"].ToString()))
            {
                sbWhere.Append(" and RoomID ='" + SqlEscape(Row["RoomID"]) + "'");
            }
            if (Row.Table.Columns.Contains("ChangeItem") && !string.IsNullOrEmpty(Row["ChangeItem"].ToString()))
            {
                sbWhere.Append(" and ChangeItem like '%" + SqlEscape(Row["ChangeItem"]) + "%'");
            }
            if (Row.Table.Columns.Contains("ChargePerson") && !string.IsNullOrEmpty(Row["ChargePerson"].ToString()))
            {
                sbWhere.Append(" and ChargePerson like '%" + SqlEscape(Row["ChargePerson"]) + "%'");
            }
            if (Row.Table.Columns.Contains("AuditState") && !string.IsNullOrEmpty(Row["AuditState"].ToString()) && Row["AuditState"].ToString() != "全部")
            {
                sbWhere.Append(" and ISNULL(AuditState,'')='" + SqlEscape(Row["AuditState"]) + "'");
            }
            else
            {
                sbWhere.Append(" and ISNULL(AuditState,'未送审') <> '未送审' ");
            }

            if (Row.Table.Columns.Contains("ChargeTimeBegin") && !string.IsNullOrEmpty(Row["ChargeTimeBegin"].ToString()))
            {
                sbWhere.Append(" And CONVERT(VARCHAR(100),ChargeTime,23) >= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["ChargeTimeBegin"].ToString())) + "'");
            }
            if (Row.Table.Columns.Contains("ChargeTimeEnd") && !string.IsNullOrEmpty(Row["ChargeTimeEnd"].ToString()))
            {
                sbWhere.Append(" And CONVERT(VARCHAR(100),ChargeTime,23) <= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["ChargeTimeEnd"].ToString())) + "'");
            }

            if (Bp.LoginCommID.ToString() != "0" && Bp.LoginCommID.ToString() != "")
            {
                sbWhere.AppendFormat(" AND CommID ='{0}' ", Bp.LoginCommID);
            }

            sbWhere.AppendFormat(@"  AND
                                      (
                                      (
                                          SELECT COUNT(1) AS counts
                                          FROM dbo.funSplit(FeesRoleCodes, ',')
                                          WHERE value IN(
                                                             SELECT r.SysRoleCode
                                                             FROM dbo.Tb_Sys_UserRole t
                                                                 LEFT JOIN dbo.Tb_Sys_Role r
                                                                     ON t.RoleCode = r.RoleCode
                                                             WHERE t.UserCode = '{0}'
                                                         )
                                      ) > 0
                                      OR  LEN(FeesRoleCodes) = 0
                                      )", Bp.LoginUserCode);
            string viewName = "View_Tb_Reno_ChangeFilter";

            // Sorted by AddTime rather than AddDate, the column the application list uses.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                   sbWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime"
                   , 1, viewName, "ID");
            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }
        /// <summary>
        /// 装修变更根据ID查询列表（手机端）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetListRenoChangeAuditByRenoID(DataRow dr)
        {
            // Each pair names a row column and the matching mode that Help.GetSqlParamSplicing
            // applies to it. The suffixed column names are used as given, so the caller must send
            // them with those suffixes.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                {"RID","="},                  
                                                                { "CustName_Change","repeatlike"},
                                                                {"RoomSign_Change","repeatlike"},
                                                                {"StartChargeTime_Change","date>="},
                                                                {"EndChargeTime_Change","date<="},
                                                          {"AuditState_Change","repeatstring="}

                                                         });
            // Unlike the audit lists, the community condition is always added here. ISNULL maps a
            // missing CommID to 0, so rows without a community appear only for a login whose
            // LoginCommID is 0. LoginCommID is spliced without quotes.
            sqlWhere = sqlWhere +
                "  AND ISNULL(CommID,0)=" + Bp.LoginCommID + " ";
            sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";
            // Keeps the finished filter text on Bp.LoginExcelSQL. Every paged list built on
            // Help.GetSqlParamSplicing in this class does the same, overwriting whatever an
            // earlier list left there.
            Bp.LoginExcelSQL = sqlWhere;
            int pageCount = 0;
            int counts = 0;

            // page and rows are converted straight from the row, so both are required. The locals
            // pageCount and counts receive the totals and are then discarded.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "AddTime", 1, "View_Tb_Reno_ChangeFilter", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 装修变更详细信息（手机端）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetModelRenoChangeAudit(DataRow dr)
        {
            // Returns the serialized DataTable: a JSON array holding at most one row because of
            // TOP 1. An ID that matches nothing, or a soft-deleted record, yields an empty array
            // rather than an error.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "ID","="}
                                                         });
            string sql = "SELECT TOP 1 * FROM  View_Tb_Reno_ChangeFilter WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JsonConvert.SerializeObject(dataTable);
        }
        /// <summary>
        /// 判断装修申请是否可以变更（手机端）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string IsCheckDataCanEnterRenoChange(DataRow dr)
        {
            // Counts non-deleted change requests that match RID and the AuditState filter, and
            // reports success when the count is above zero. A true result therefore means at least
            // one such request already exists. On any exception num stays 0, and the reply is a
            // failure carrying the generic error text.
            int num = 0;
            string msg = String.Empty;
            //操作信息
            string sql = String.Empty;
            try
            {
                var sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "RID","="},
                                                                {"AuditState","charindex"}
                                                });
                sql = "SELECT Count(1) FROM  Tb_Reno_Change WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
                num = int.Parse(new DbHelperSQLP(Bp.LoginSQLConnStr).GetSingle(sql).ToString());
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 装修变更申请删除（手机端）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelRenoChange(DataRow dr)
        {
            // Soft-deletes every change request named in idList and reports success when at least
            // one row was updated.
            int num = 0;
            string msg = "";
            string sql = "";
            try
            {
                string idList = dr["idList"].ToString();
                // Quotes are escaped first, then the comma list is joined with "','", and the IN
                // clause wraps the result in outer quotes. Example: "a,b" becomes a','b, giving
                // IN('a','b'). An empty idList yields IN(''), which updates nothing and reports
                // failure.
                idList = string.Join("','", SqlEscape(idList).Split(','));
                sql = " UPDATE Tb_Reno_Change SET IsDelete=1,DeleteUserCode='" + Bp.LoginUserCode + "',DeleteTime=GETDATE() WHERE ID IN('" + idList + "')";
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 装修变更详细信息（手机端）HTML5
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetModelRenoChangeAuditHTML5(DataRow dr)
        {
            // Assembles a DataSet of three tables: the change record (ChangeData), the attachments
            // of the renovation it belongs to (AttachedFileData) and the audit steps for this
            // change (RoleCodeData). The table names become the property names in the serialized
            // JSON.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "ID","="}
                                                         });
            DataSet ds = new System.Data.DataSet();
            string sql = "SELECT TOP 1 * FROM  View_Tb_Reno_ChangeFilter WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            dataTable.TableName = "ChangeData";
            // Copy is needed because the queried table already belongs to the DataSet returned by
            // Query, and ADO.NET refuses to add a table that belongs to another DataSet.
            ds.Tables.Add(dataTable.Copy());

            // Rows[0] requires the change record to exist, so an unknown or deleted ID throws
            // IndexOutOfRangeException. Attachments are looked up by the change's RID, so they are
            // the parent renovation's files.
            sql = string.Format("SELECT * FROM dbo.Tb_Reno_AttachedFile WHERE ISNULL(IsDelete,0)=0 AND RID = '{0}'", dataTable.Rows[0]["RID"]);
            dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            dataTable.TableName = "AttachedFileData";
            ds.Tables.Add(dataTable.Copy());

            // Workflow rows are matched on AuditType 2, the code this class uses for change
            // requests. CommID and ID are taken straight from the request row, so both columns
            // must be present. Ordering by Sort, then IsAudit descending, lists steps in sequence
            // with the audited rows first inside each step.
            sql = string.Format(@"SELECT *
                        FROM View_Tb_Reno_AuditingWorkFlow a
                        WHERE     AuditType = 2
                              AND CommID = '{0}'
                              AND KeyIID = '{1}'
                        ORDER BY Sort, IsAudit DESC; ", SqlEscape(dr["CommID"]), SqlEscape(dr["ID"]));

            dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            dataTable.TableName = "RoleCodeData";
            ds.Tables.Add(dataTable.Copy());

            IsoDateTimeConverter dtConverter = new IsoDateTimeConverter();
            dtConverter.DateTimeFormat = "yyyy'-'MM'-'dd HH':'mm':'ss";
            return JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.Indented, dtConverter);
        }
        /// <summary>
        /// 装修变更详细审核（手机端）HTML5
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string RenoChangeAuditHTML5(DataRow dr)
        {
            // Records one approval or rejection of a change request by the logged-in user. It
            // reads the role plan from the filter view and the new end date and day count from
            // Tb_Reno_Change. It then decides whether the user may act on the current step and
            // whether that step is the last. Finally it updates Tb_Reno_Change,
            // Tb_Reno_AuditingWorkFlow and, on final approval, Tb_Reno_Renovation, as separate
            // ExecuteSql calls.
            string ID = SqlEscape(dr["ID"]);
            string RID = string.Empty;
            string FeesRoleCodes = string.Empty;
            string FeesRoleSortCodes = string.Empty;
            //根据id查询装修变更表
            string sql = @" select * from View_Tb_Reno_ChangeFilter t where t.ID='" + ID + "'";
            // If the view has no row for ID, RID and both role strings stay empty, so the request
            // is handled by the no-plan branch further down.
            DataTable dt1 = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                RID = dt1.Rows[0]["RID"].ToString();
                FeesRoleCodes = dt1.Rows[0]["FeesRoleCodes"].ToString();
                FeesRoleSortCodes = dt1.Rows[0]["FeesRoleSortCodes"].ToString();
            }
            string strSql1 = "";
            string strSql = "";
            string NewEstimateEndDate = "";
            string NewEstimateEndDay = "";

            string strSql2 = @"select * from Tb_Reno_Change t where t.ID='" + ID + "'";
            // The new end date and day count come from the base table through the private
            // connection string. If no row is found, both stay empty strings, and those empty
            // strings are what a final approval writes into the renovation.
            DataTable dt2 = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strSql2).Tables[0];
            if (dt2.Rows.Count > 0)
            {
                // Copied with plain ToString; unlike the delay handler, the value is not
                // reformatted before it is spliced into SQL.
                NewEstimateEndDate = dt2.Rows[0]["NewEstimateEndDate"].ToString();
                NewEstimateEndDay = dt2.Rows[0]["NewEstimateEndDay"].ToString();
            }

            //部门审核角色不为空
            if (!string.IsNullOrEmpty(FeesRoleSortCodes))
            {
                // FeesRoleSortCodes is a comma list of role|sort entries, and the first entry's
                // sort is taken as the step currently waiting. Every entry read must contain a
                // '|'; otherwise Split('|')[1] throws IndexOutOfRangeException, which this method
                // does not catch.
                string[] FeesRoleSortCodesArray = FeesRoleSortCodes.Split(',');

                // roleAudit says whether the user may act on the current step. IsFullAudit says
                // whether approving that step finishes the whole audit.
                bool roleAudit = false;
                //判断目前提交到哪一步

                bool IsFullAudit = true;
                string Sort = string.Empty;
                //防止未审核排序字符串为空
                if (string.IsNullOrEmpty(FeesRoleSortCodesArray[0].Split('|')[1]))
                {
                    // When the first entry has no sort number, the permission test is a substring
                    // search for that whole entry text, "|" included, inside LoginRoles. The
                    // approval counts as final only if the plan has a single entry.
                    roleAudit = bp.LoginRoles.IndexOf(FeesRoleSortCodesArray[0]) > -1;
                    IsFullAudit = FeesRoleSortCodesArray.Length == 1 ? true : false;
                }
                else
                {
                    // With a sort number, the user qualifies if any of their roles, stripped of
                    // single quotes, equals the role of an entry whose sort equals the current
                    // one. The inner break and the roleAudit check end both loops at the first
                    // hit. Example: plan "A|1,B|1,C|2" with login roles "'B'" gives Sort "1" and
                    // roleAudit true through the B entry.
                    Sort = FeesRoleSortCodesArray[0].Split('|')[1];
                    foreach (string loginRole in bp.LoginRoles.Split(','))
                    {
                        foreach (string sortCode in FeesRoleSortCodes.Split(','))
                        {
                            if (sortCode.Split('|')[0] == loginRole.Replace("'", "") && sortCode.Split('|')[1] == Sort)
                            {
                                roleAudit = true;
                                break;
                            }
                        }
                        if (roleAudit)
                        {
                            break;
                        }
                    }
                    // Any entry with a larger sort means later steps remain. Continuing the
                    // example, C|2 has 2 > 1, so IsFullAudit becomes false and this approval only
                    // closes step 1; a plan of just "C|2" would leave IsFullAudit true. Every sort
                    // must be an integer here, or Convert.ToInt32 throws FormatException.
                    foreach (string sortCode in FeesRoleSortCodes.Split(','))
                    {
                        if (Convert.ToInt32(sortCode.Split('|')[1]) > Convert.ToInt32(Sort))
                        {
                            IsFullAudit = false;
                        }
                    }
                }

                if (roleAudit)
                {
                    // Only the exact text "审批通过" approves. Any other ExamineType value is handled
                    // as a rejection.
                    if (dr["ExamineType"].ToString() == "审批通过")
                    {
                        // Selects the workflow rows to close. With a Sort, that is every row of
                        // this change at the current Sort, so all roles sharing the step are
                        // marked done by one approval. Without a Sort, it is the row whose
                        // RoleCode equals the whole first entry text.
                        string sqlWhere = !string.IsNullOrEmpty(Sort) ? " and Sort='" + Sort + "'" : " and rolecode='" + SqlEscape(FeesRoleSortCodesArray[0]) + "' ";
                        if (IsFullAudit)
                        {
                            //判断是否为最后一步 
                            strSql1 = "update Tb_Reno_Change set AuditState='已审核',UpdateUserCode='" + bp.LoginUserCode + "',UpdateTime=getdate() where ID='" + ID + "'";
                            // Only the final approval marks the change "已审核" and copies its new
                            // end date and day count onto the parent renovation identified by RID.
                            // Earlier approvals leave both tables untouched and only close the
                            // workflow step below.
                            new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
                            strSql = "update Tb_Reno_Renovation set EstimateEndDate='" + NewEstimateEndDate + "',EstimateEndDay='" + NewEstimateEndDay + "',EditUserID='" + bp.LoginUserCode + "',EditDate=getdate() where ID='" + RID + "'";
                            new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql);
                        }
                        string strSql3 = "update Tb_Reno_AuditingWorkFlow set AuditUserCode='" + bp.LoginUserCode + "',AuditDate=getdate(),IsAudit=1 where KeyIID='" + ID + "' and AuditType='2' " + sqlWhere + " ";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql3);
                    }
                    else
                    {
                        // A rejection ends the request at once. The change gets "审核不通过", and every
                        // still-open workflow row of this change is marked audited by the current
                        // user, whatever step it belongs to.
                        strSql1 = "update Tb_Reno_Change set AuditState='审核不通过',UpdateUserCode='" + bp.LoginUserCode + "',UpdateTime=getdate() where ID='" + ID + "'";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
                        string strSql3 = "update Tb_Reno_AuditingWorkFlow set AuditUserCode='" + bp.LoginUserCode + "',AuditDate=getdate(),IsAudit=1 where KeyIID='" + ID + "' and AuditType='2' AND ISNULL(IsAudit,0)=0  ";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql3);
                    }

                }
                else
                {
                    // Users without a matching role get a failure before any statement runs, so
                    // nothing is changed.
                    return ResultMsg(false, "审核失败,没有权限!");
                }
            }
            //部门审核角色为空
            else
            {

                // With no role plan, the caller's decision is final: an approval applies the new
                // end date and day count immediately. In both outcomes, any open type-2 workflow
                // rows for this change are closed.
                if (dr["ExamineType"].ToString() == "审批通过")
                {
                    strSql1 = "update Tb_Reno_Change set AuditState='已审核',UpdateUserCode='" + bp.LoginUserCode + "',UpdateTime=getdate() where ID='" + ID + "'";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
                    strSql = "update Tb_Reno_Renovation set EstimateEndDate='" + NewEstimateEndDate + "',EstimateEndDay='" + NewEstimateEndDay + "',EditUserID='" + bp.LoginUserCode + "',EditDate=getdate() where ID='" + RID + "'";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql);
                }
                else
                {
                    strSql1 = "update Tb_Reno_Change set AuditState='审核不通过',UpdateUserCode='" + bp.LoginUserCode + "',UpdateTime=getdate() where ID='" + ID + "'";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
                }
                string strSql3 = "update Tb_Reno_AuditingWorkFlow set AuditUserCode='" + bp.LoginUserCode + "',AuditDate=getdate(),IsAudit=1 where KeyIID='" + ID + "' and AuditType='2' AND ISNULL(IsAudit,0)=0 ";
                new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql3);
            }

            // The row counts from ExecuteSql are not inspected, so success here means the
            // statements ran without throwing.
            return ResultMsg(true, "审核成功!");
        }
        #endregion
        #region 装修停工
        /// <summary>
        /// 装修停工详细信息（手机端）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetModelRenoStoppageAudit(DataRow dr)
        {
            // Single stoppage record from View_Tb_Reno_StoppageFilter as a JSON array with at most
            // one non-deleted row.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "ID","="}
                                                         });
            string sql = "SELECT TOP 1 * FROM  View_Tb_Reno_StoppageFilter WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JsonConvert.SerializeObject(dataTable);
        }
        /// <summary>
        /// 装修停工
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string GetRenoStoppageAuditList(DataRow Row)
        {
            // Stoppage approval list. The filters, the default exclusion of unsubmitted records,
            // the community rule and the role-visibility test match the change list, applied to
            // View_Tb_Reno_StoppageFilter.
            StringBuilder sbWhere = new StringBuilder();

            if (Row.Table.Columns.Contains("CustID") && !string.IsNullOrEmpty(Row["CustID"].ToString()))
            {
                sbWhere.Append(" AND CustID ='" + SqlEscape(Row["CustID"]) + "'");
            }
            if (Row.Table.Columns.Contains("RoomID") && !string.IsNullOrEmpty(Row["RoomID"].ToString()))
            {
                sbWhere.Append(" and RoomID ='" + SqlEscape(Row["RoomID"]) + "'");
            }
            if (Row.Table.Columns.Contains("ChangeItem") && !string.IsNullOrEmpty(Row["ChangeItem"].ToString()))
            {
                sbWhere.Append(" and ChangeItem like '%" + SqlEscape(Row["ChangeItem"]) + "%'");
            }
            if (Row.Table.Columns.Contains("ChargePerson") && !string.IsNullOrEmpty(Row["ChargePerson"].ToString()))
            {
                sbWhere.Append(" and ChargePerson like '%" + SqlEscape(Row["ChargePerson"]) + "%'");
            }
            if (Row.Table.Columns.Contains("AuditState") && !string.IsNullOrEmpty(Row["AuditState"].ToString()) && Row["AuditState"].ToString() != "全部")
            {
                sbWhere.Append(" and ISNULL(AuditState,'')='" + SqlEscape(Row["AuditState"]) + "'");
            }
            else
            {
                sbWhere.Append(" and ISNULL(AuditState,'未送审') <> '未送审' ");
            }

            if (Row.Table.Columns.Contains("ChargeTimeBegin") && !string.IsNullOrEmpty(Row["ChargeTimeBegin"].ToString()))
            {
                sbWhere.Append(" And CONVERT(VARCHAR(100),ChargeTime,23) >= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["ChargeTimeBegin"].ToString())) + "'");
            }
            if (Row.Table.Columns.Contains("ChargeTimeEnd") && !string.IsNullOrEmpty(Row["ChargeTimeEnd"].ToString()))
            {
                sbWhere.Append(" And CONVERT(VARCHAR(100),ChargeTime,23) <= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["ChargeTimeEnd"].ToString())) + "'");
            }

            if (Bp.LoginCommID.ToString() != "0" && Bp.LoginCommID.ToString() != "")
            {
                sbWhere.AppendFormat(" AND CommID ='{0}' ", Bp.LoginCommID);
            }

            sbWhere.AppendFormat(@"  AND
                                      (
                                      (
                                          SELECT COUNT(1) AS counts
                                          FROM dbo.funSplit(FeesRoleCodes, ',')
                                          WHERE value IN(
                                                             SELECT r.SysRoleCode
                                                             FROM dbo.Tb_Sys_UserRole t
                                                                 LEFT JOIN dbo.Tb_Sys_Role r
                                                                     ON t.RoleCode = r.RoleCode
                                                             WHERE t.UserCode = '{0}'
                                                         )
                                      ) > 0
                                      OR  LEN(FeesRoleCodes) = 0
                                      )", Bp.LoginUserCode);
            string viewName = "View_Tb_Reno_StoppageFilter";

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                   sbWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime"
                   , 1, viewName, "ID");
            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }
        /// <summary>
        /// 装修装修停工根据ID查询列表（手机端）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetListRenoStoppageAuditByRenoID(DataRow dr)
        {
            // Stoppage requests of one renovation, always scoped to the login community and to
            // non-deleted rows, with the filter text stored on Bp.LoginExcelSQL as in the other
            // paged lists.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                {"RID","="},                  
                                                                {"CustName_Stoppage","repeatlike"},
                                                                {"RoomSign_Stoppage","repeatlike"},
                                                                {"StartChargeTime_Stoppage","date>="},
                                                                {"EndChargeTime_Stoppage","date<="},
                                                          {"AuditState_Stoppage","repeatstring="}

                                                         });
            sqlWhere = sqlWhere +
                "  AND ISNULL(CommID,0)=" + Bp.LoginCommID + " ";
            sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";
            Bp.LoginExcelSQL = sqlWhere;
            int pageCount = 0;
            int counts = 0;

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "AddTime", 1, "View_Tb_Reno_StoppageFilter", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 判断装修申请停工是否可以停工（手机端）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string IsCheckDataCanEnterRenoStoppage(DataRow dr)
        {
            // Same existence check as for changes, counted in Tb_Reno_Stoppage. True means at
            // least one non-deleted stoppage request matches RID and the AuditState filter.
            int num = 0;
            string msg = String.Empty;
            //操作信息
            string sql = String.Empty;
            try
            {
                var sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "RID","="},
                                                                {"AuditState","charindex"}
                                                });
                sql = "SELECT Count(1) FROM  Tb_Reno_Stoppage WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
                num = int.Parse(new DbHelperSQLP(Bp.LoginSQLConnStr).GetSingle(sql).ToString());
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 装修停工申请删除（手机端）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelRenoStoppage(DataRow dr)
        {
            // Soft-deletes the stoppage requests in idList, using the same quoting and IN-list
            // building as the other delete handlers.
            int num = 0;
            string msg = "";
            string sql = "";
            try
            {
                string idList = dr["idList"].ToString();
                idList = string.Join("','", SqlEscape(idList).Split(','));
                sql = " UPDATE Tb_Reno_Stoppage SET IsDelete=1,DeleteUserCode='" + Bp.LoginUserCode + "',DeleteTime=GETDATE() WHERE ID IN('" + idList + "')";
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 装修停工详细信息（手机端）HTML5
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetModelRenoStopAuditHTML5(DataRow dr)
        {
            // Builds the same three-table DataSet as the change variant. The request table is
            // named StopData, and workflow rows are matched on AuditType 3, the stoppage code.
            // Rows[0] again requires the stoppage to exist.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "ID","="}
                                                         });
            DataSet ds = new System.Data.DataSet();
            string sql = "SELECT TOP 1 * FROM  View_Tb_Reno_StoppageFilter WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            dataTable.TableName = "StopData";
            ds.Tables.Add(dataTable.Copy());

            sql = string.Format("SELECT * FROM dbo.Tb_Reno_AttachedFile WHERE ISNULL(IsDelete,0)=0 AND RID = '{0}'", dataTable.Rows[0]["RID"]);
            dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            dataTable.TableName = "AttachedFileData";
            ds.Tables.Add(dataTable.Copy());

            sql = string.Format(@"SELECT *
                        FROM View_Tb_Reno_AuditingWorkFlow a
                        WHERE     AuditType = 3
                              AND CommID = '{0}'
                              AND KeyIID = '{1}'
                        ORDER BY Sort, IsAudit DESC; ", SqlEscape(dr["CommID"]), SqlEscape(dr["ID"]));

            dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            dataTable.TableName = "RoleCodeData";
            ds.Tables.Add(dataTable.Copy());


            IsoDateTimeConverter dtConverter = new IsoDateTimeConverter();
            dtConverter.DateTimeFormat = "yyyy'-'MM'-'dd HH':'mm':'ss";
            return JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.Indented, dtConverter);
        }
        /// <summary>
        /// 装修装修停工详细审核（手机端）HTML5
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string RenoStopAuditHTML5(DataRow dr)
        {
            // Stoppage counterpart of RenoChangeAuditHTML5, with the same role-plan checks on
            // AuditType 3. On final approval it sets RenovationChangeDate to the stoppage start,
            // records the change reason and writes the new estimated end date. It switches
            // RenovationState to "停工" only when today falls inside the stoppage period.
            string ID = SqlEscape(dr["ID"]);
            string RID = string.Empty;
            string FeesRoleCodes = string.Empty;
            string FeesRoleSortCodes = string.Empty;
            //根据id查询装修停工表
            string sql = @" select * from View_Tb_Reno_StoppageFilter t where t.ID='" + ID + "'";
            DataTable dt1 = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                RID = dt1.Rows[0]["RID"].ToString();
                FeesRoleCodes = dt1.Rows[0]["FeesRoleCodes"].ToString();
                FeesRoleSortCodes = dt1.Rows[0]["FeesRoleSortCodes"].ToString();
            }
            string strSql1 = string.Empty;
            string strSql = string.Empty;

            string NewEstimateEndDate = string.Empty;
            string NewRenovationState = string.Empty;

            string strSql2 = @"select * from Tb_Reno_Stoppage t where t.ID='" + ID + "'";
            DataTable dt2 = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strSql2).Tables[0];
            // The stoppage row is required for a final approval. The renovation update there reads
            // dt2.Rows[0] again, so a missing row throws at that point.
            if (dt2.Rows.Count > 0)
            {
                // DateTypeConversion turns the stored values into yyyy-MM-dd text. A DBNull in
                // NewEstimateEndDate, StoppageBeginTime or StoppageEndTime makes
                // Convert.ToDateTime throw InvalidCastException, which is not caught here.
                NewEstimateEndDate = DateTypeConversion(dt2.Rows[0]["NewEstimateEndDate"]); 
                // isExecTime compares whole days: both bounds are cut to dates, and today is
                // reformatted the same way, so a one-day stoppage on today counts. Example: a
                // stoppage that began 3 days ago and ends in 2 days gives true. One starting
                // tomorrow gives false, and RenovationState is left unchanged.
                bool isExecTime = DateTime.Parse(DateTypeConversion(dt2.Rows[0]["StoppageBeginTime"])) <= DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd")) && DateTime.Parse(DateTypeConversion(dt2.Rows[0]["StoppageEndTime"])) >= DateTime.Parse(DateTime.Now.ToString("yyyy-MM-dd"));
                if (isExecTime)
                {
                    // Kept as a ready SET fragment ending in a comma, so it can sit in front of
                    // the other assignments. When isExecTime is false it stays empty, and the
                    // state column is not touched.
                    NewRenovationState = "RenovationState='" + "停工" + "',";
                }
            }


            //部门审核角色不为空
            if (!string.IsNullOrEmpty(FeesRoleSortCodes))
            {
                string[] FeesRoleSortCodesArray = FeesRoleSortCodes.Split(',');

                bool roleAudit = false;
                //判断目前提交到哪一步

                bool IsFullAudit = true;
                string Sort = string.Empty;
                //防止未审核排序字符串为空
                if (string.IsNullOrEmpty(FeesRoleSortCodesArray[0].Split('|')[1]))
                {
                    roleAudit = bp.LoginRoles.IndexOf(FeesRoleSortCodesArray[0]) > -1;
                    IsFullAudit = FeesRoleSortCodesArray.Length == 1 ? true : false;
                }
                else
                {
                    Sort = FeesRoleSortCodesArray[0].Split('|')[1];
                    foreach (string loginRole in bp.LoginRoles.Split(','))
                    {
                        foreach (string sortCode in FeesRoleSortCodes.Split(','))
                        {
                            if (sortCode.Split('|')[0] == loginRole.Replace("'", "") && sortCode.Split('|')[1] == Sort)
                            {
                                roleAudit = true;
                                break;
                            }
                        }
                        if (roleAudit)
                        {
                            break;
                        }
                    }
                    foreach (string sortCode in FeesRoleSortCodes.Split(','))
                    {
                        if (Convert.ToInt32(sortCode.Split('|')[1]) > Convert.ToInt32(Sort))
                        {
                            IsFullAudit = false;
                        }
                    }
                }

                if (roleAudit)
                {
                    if (dr["ExamineType"].ToString() == "审批通过")
                    {
                        if (IsFullAudit)
                        {
                            //判断是否为最后一步 
                            strSql1 = "update Tb_Reno_Stoppage set AuditState='已审核',UpdateUserCode='" + bp.LoginUserCode + "',UpdateTime=getdate() where ID='" + ID + "'";
                            new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
                            strSql = @"UPDATE Tb_Reno_Renovation SET " + NewRenovationState + @"RenovationChangeReason='停工申请审核通过',RenovationChangeDate='" + DateTypeConversion(dt2.Rows[0]["StoppageBeginTime"]) + @"',
                                              EstimateEndDate='" + NewEstimateEndDate + "',EditUserID='" + bp.LoginUserCode + "',EditDate=getdate() where ID='" + RID + "'";
                            new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql);
                        }
                        string sqlWhere = !string.IsNullOrEmpty(Sort) ? " and Sort='" + Sort + "'" : " and RoleCode='" + SqlEscape(FeesRoleSortCodesArray[0]) + "' ";
                        // Closes the current step's AuditType 3 workflow rows for this stoppage,
                        // either at the current Sort or for the single role entry.
                        string strSql3 = "update Tb_Reno_AuditingWorkFlow set AuditUserCode='" + bp.LoginUserCode + "',AuditDate=getdate(),IsAudit=1 where KeyIID='" + ID + "' and AuditType='3' " + sqlWhere + " ";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql3);
                    }
                    else
                    {
                        strSql1 = "update Tb_Reno_Stoppage set AuditState='审核不通过',UpdateUserCode='" + bp.LoginUserCode + "',UpdateTime=getdate() where ID='" + ID + "'";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
                        string strSql3 = "update Tb_Reno_AuditingWorkFlow set AuditUserCode='" + bp.LoginUserCode + "',AuditDate=getdate(),IsAudit=1 where KeyIID='" + ID + "' and AuditType='3' AND ISNULL(IsAudit,0)=0  ";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql3);
                    }

                }
                else
                {
                    return ResultMsg(false, "审核失败,没有权限!");
                }
            }
            //部门审核角色为空
            else
            {

                // With no role plan, the caller's decision is final. An approval marks the
                // stoppage "已审核" and applies the same renovation update as a final approval above.
                if (dr["ExamineType"].ToString() == "审批通过")
                {
                    strSql1 = "update Tb_Reno_Stoppage set AuditState='已审核',UpdateUserCode='" + bp.LoginUserCode + "',UpdateTime=getdate() where ID='" + ID + "';";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
                    strSql = @"UPDATE Tb_Reno_Renovation SET " + NewRenovationState + @"RenovationChangeReason='停工申请审核通过',RenovationChangeDate='" + DateTypeConversion(dt2.Rows[0]["StoppageBeginTime"]) + @"',
                                              EstimateEndDate='" + NewEstimateEndDate + "',EditUserID='" + bp.LoginUserCode + "',EditDate=getdate() where ID='" + RID + "'";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql);
                }
                else
                {
                    strSql1 = "update Tb_Reno_Stoppage set AuditState='审核不通过',UpdateUserCode='" + bp.LoginUserCode + "',UpdateTime=getdate() where ID='" + ID + "'";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
                }
                string strSql3 = "update Tb_Reno_AuditingWorkFlow set AuditUserCode='" + bp.LoginUserCode + "',AuditDate=getdate(),IsAudit=1 where KeyIID='" + ID + "' and AuditType='3' AND ISNULL(IsAudit,0)=0 ";
                new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql3);
            }

            return ResultMsg(true, "审核成功!");
        }
        /// <summary>
        /// Formats any value Convert.ToDateTime accepts as yyyy-MM-dd. A null reference gives the
        /// text of DateTime.MinValue, while DBNull or unparsable text throws.
        /// </summary>
        private string DateTypeConversion(object date)
        {
            return Convert.ToDateTime(date).ToString("yyyy-MM-dd");
        }
        #endregion
        #region 装修延期
        /// <summary>
        /// 装修延期详细信息（手机端）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetModelRenoDelayAuditHTML5(DataRow dr)
        {
            // Delay detail, built like the change and stoppage variants with a table named
            // DelayData and workflow rows of AuditType 4. This first query reads
            // View_Tb_Reno_Delay, while the other delay handlers read View_Tb_Reno_DelayFilter.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "ID","="}
                                                         });
            DataSet ds = new System.Data.DataSet();
            string sql = "SELECT TOP 1 * FROM  View_Tb_Reno_Delay WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            dataTable.TableName = "DelayData";
            ds.Tables.Add(dataTable.Copy());

            sql = string.Format("SELECT * FROM dbo.Tb_Reno_AttachedFile WHERE ISNULL(IsDelete,0)=0 AND RID = '{0}'", dataTable.Rows[0]["RID"]);
            dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            dataTable.TableName = "AttachedFileData";
            ds.Tables.Add(dataTable.Copy());

            sql = string.Format(@"SELECT *
                        FROM View_Tb_Reno_AuditingWorkFlow a
                        WHERE     AuditType = 4
                              AND CommID = '{0}'
                              AND KeyIID = '{1}'
                        ORDER BY Sort, IsAudit DESC; ", SqlEscape(dr["CommID"]), SqlEscape(dr["ID"]));

            dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            dataTable.TableName = "RoleCodeData";
            ds.Tables.Add(dataTable.Copy());


            IsoDateTimeConverter dtConverter = new IsoDateTimeConverter();
            dtConverter.DateTimeFormat = "yyyy'-'MM'-'dd HH':'mm':'ss";
            return JsonConvert.SerializeObject(ds, Newtonsoft.Json.Formatting.Indented, dtConverter);
        }
        /// <summary>
        /// 装修延期详细审核（手机端）HTML5
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string RenoDelayAuditHTML5(DataRow dr)
        {
            // Delay counterpart of RenoChangeAuditHTML5 on AuditType 4. It uses the same role-plan
            // permission and last-step logic. On final approval, the renovation receives the
            // delay's new estimated end date and day count.
            string ID = SqlEscape(dr["ID"]);
            string RID = string.Empty;
            string FeesRoleCodes = string.Empty;
            string FeesRoleSortCodes = string.Empty;
            //根据id查询装修延期表
            string sql = @" select * from View_Tb_Reno_DelayFilter t where t.ID='" + ID + "'";
            DataTable dt1 = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            if (dt1.Rows.Count > 0)
            {
                RID = dt1.Rows[0]["RID"].ToString();
                FeesRoleCodes = dt1.Rows[0]["FeesRoleCodes"].ToString();
                FeesRoleSortCodes = dt1.Rows[0]["FeesRoleSortCodes"].ToString();
            }
            string strSql1 = "";
            string strSql = "";
            string NewEstimateEndDate = "";
            string NewEstimateEndDay = "";


            string strSql2 = @"select * from Tb_Reno_Delay t where t.ID='" + ID + "'";
            DataTable dt2 = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strSql2).Tables[0];
            if (dt2.Rows.Count > 0)
            {
                // The new end date is normalised to yyyy-MM-dd HH:mm:ss before it is spliced into
                // SQL. DateTime.Parse throws on an empty or unparsable value, so a delay row with
                // no NewEstimateEndDate stops the method here with an exception.
                NewEstimateEndDate = dt2.Rows[0]["NewEstimateEndDate"].ToString(); NewEstimateEndDate = DateTime.Parse(NewEstimateEndDate).ToString("yyyy-MM-dd HH:mm:ss");
                NewEstimateEndDay = dt2.Rows[0]["NewEstimateEndDay"].ToString();
            }

            //部门审核角色不为空
            if (!string.IsNullOrEmpty(FeesRoleSortCodes))
            {
                string[] FeesRoleSortCodesArray = FeesRoleSortCodes.ToString().Split(',');

                bool roleAudit = false;
                //判断目前提交到哪一步

                bool IsFullAudit = true;
                string Sort = string.Empty;
                //防止未审核排序字符串为空
                if (string.IsNullOrEmpty(FeesRoleSortCodesArray[0].Split('|')[1]))
                {
                    roleAudit = bp.LoginRoles.IndexOf(FeesRoleSortCodesArray[0]) > -1;
                    IsFullAudit = FeesRoleSortCodesArray.Length == 1 ? true : false;
                }
                else
                {
                    Sort = FeesRoleSortCodesArray[0].Split('|')[1];
                    foreach (string loginRole in bp.LoginRoles.Split(','))
                    {
                        foreach (string sortCode in FeesRoleSortCodes.ToString().Split(','))
                        {
                            if (sortCode.Split('|')[0] == loginRole.Replace("'", "") && sortCode.Split('|')[1] == Sort)
                            {
                                roleAudit = true;
                                break;
                            }
                        }
                        if (roleAudit)
                        {
                            break;
                        }
                    }
                    foreach (string sortCode in FeesRoleSortCodes.ToString().Split(','))
                    {
                        if (Convert.ToInt32(sortCode.Split('|')[1]) > Convert.ToInt32(Sort))
                        {
                            IsFullAudit = false;
                        }
                    }
                }

                if (roleAudit)
                {
                    if (dr["ExamineType"].ToString() == "审批通过")
                    {
                        if (IsFullAudit)
                        {
                            //判断是否为最后一步 
                            strSql1 = "update Tb_Reno_Delay set AuditState='已审核',UpdateUserCode='" + bp.LoginUserCode + "',UpdateTime=getdate() where ID='" + ID + "'";
                            new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
                            strSql = "update Tb_Reno_Renovation set EstimateEndDate='" + NewEstimateEndDate + "',EstimateEndDay='" + NewEstimateEndDay + "',EditUserID='" + bp.LoginUserCode + "',EditDate=getdate() where ID='" + RID + "'";
                            new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql);
                        }
                        string sqlWhere = !string.IsNullOrEmpty(Sort) ? " and Sort='" + Sort + "'" : " and RoleCode='" + SqlEscape(FeesRoleSortCodesArray[0]) + "' ";
                        string strSql3 = "update Tb_Reno_AuditingWorkFlow set AuditUserCode='" + bp.LoginUserCode + "',AuditDate=getdate(),IsAudit=1 where KeyIID='" + ID + "' and AuditType='4' " + sqlWhere + " ";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql3);
                    }
                    else
                    {
                        strSql1 = "update Tb_Reno_Delay set AuditState='审核不通过',UpdateUserCode='" + bp.LoginUserCode + "',UpdateTime=getdate() where ID='" + ID + "'";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
                        string strSql3 = "update Tb_Reno_AuditingWorkFlow set AuditUserCode='" + bp.LoginUserCode + "',AuditDate=getdate(),IsAudit=1 where KeyIID='" + ID + "' and AuditType='4' AND ISNULL(IsAudit,0)=0  ";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql3);
                    }

                }
                else
                {
                    return ResultMsg(false, "审核失败,没有权限!");
                }
            }
            //部门审核角色为空
            else
            {

                if (dr["ExamineType"].ToString() == "审批通过")
                {
                    strSql1 = "update Tb_Reno_Delay set AuditState='已审核',UpdateUserCode='" + bp.LoginUserCode + "',UpdateTime=getdate() where ID='" + ID + "'";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
                    strSql = "update Tb_Reno_Renovation set EstimateEndDate='" + NewEstimateEndDate + "',EstimateEndDay='" + NewEstimateEndDay + "',EditUserID='" + bp.LoginUserCode + "',EditDate=getdate() where ID='" + RID + "'";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql);
                }
                else
                {
                    strSql1 = "update Tb_Reno_Delay set AuditState='审核不通过',UpdateUserCode='" + bp.LoginUserCode + "',UpdateTime=getdate() where ID='" + ID + "'";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
                }
                // As in the other handlers, the no-plan path closes every still-open AuditType 4
                // row of this delay, whether it approved or rejected.
                string strSql3 = "update Tb_Reno_AuditingWorkFlow set AuditUserCode='" + bp.LoginUserCode + "',AuditDate=getdate(),IsAudit=1 where KeyIID='" + ID + "' and AuditType='4' AND ISNULL(IsAudit,0)=0 ";
                new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql3);
            }

            return ResultMsg(true, "审核成功!");
        }
        /// <summary>
        /// 装修延期详细信息（手机端）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetModelRenoDelayAudit(DataRow dr)
        {
            // Single delay record from View_Tb_Reno_DelayFilter as a JSON array with at most one
            // non-deleted row.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "ID","="}
                                                         });
            string sql = "SELECT TOP 1 * FROM  View_Tb_Reno_DelayFilter WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JsonConvert.SerializeObject(dataTable);
        }
        /// <summary>
        /// 装修延期
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string GetRenoDelayAuditList(DataRow Row)
        {
            // Delay approval list. Unlike the change and stoppage lists, it has no ChangeItem
            // filter and no default AuditState condition. Without an AuditState filter it
            // therefore also lists requests that were never submitted.
            StringBuilder sbWhere = new StringBuilder();

            if (Row.Table.Columns.Contains("CustID") && !string.IsNullOrEmpty(Row["CustID"].ToString()))
            {
                sbWhere.Append(" AND CustID ='" + SqlEscape(Row["CustID"]) + "'");
            }
            if (Row.Table.Columns.Contains("RoomID") && !string.IsNullOrEmpty(Row["RoomID"].ToString()))
            {
                sbWhere.Append(" and RoomID ='" + SqlEscape(Row["RoomID"]) + "'");
            }
            if (Row.Table.Columns.Contains("ChargePerson") && !string.IsNullOrEmpty(Row["ChargePerson"].ToString()))
            {
                sbWhere.Append(" and ChargePerson like '%" + SqlEscape(Row["ChargePerson"]) + "%'");
            }
            if (Row.Table.Columns.Contains("AuditState") && !string.IsNullOrEmpty(Row["AuditState"].ToString()) && Row["AuditState"].ToString() != "全部")
            {
                sbWhere.Append(" and ISNULL(AuditState,'')='" + SqlEscape(Row["AuditState"]) + "'");
            }

            if (Row.Table.Columns.Contains("ChargeTimeBegin") && !string.IsNullOrEmpty(Row["ChargeTimeBegin"].ToString()))
            {
                sbWhere.Append(" And CONVERT(VARCHAR(100),ChargeTime,23) >= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["ChargeTimeBegin"].ToString())) + "'");
            }
            if (Row.Table.Columns.Contains("ChargeTimeEnd") && !string.IsNullOrEmpty(Row["ChargeTimeEnd"].ToString()))
            {
                sbWhere.Append(" And CONVERT(VARCHAR(100),ChargeTime,23) <= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["ChargeTimeEnd"].ToString())) + "'");
            }

            if (Bp.LoginCommID.ToString() != "0" && Bp.LoginCommID.ToString() != "")
            {
                sbWhere.AppendFormat(" AND CommID ='{0}' ", Bp.LoginCommID);
            }

            sbWhere.AppendFormat(@"  AND
                                      (
                                      (
                                          SELECT COUNT(1) AS counts
                                          FROM dbo.funSplit(FeesRoleCodes, ',')
                                          WHERE value IN(
                                                             SELECT r.SysRoleCode
                                                             FROM dbo.Tb_Sys_UserRole t
                                                                 LEFT JOIN dbo.Tb_Sys_Role r
                                                                     ON t.RoleCode = r.RoleCode
                                                             WHERE t.UserCode = '{0}'
                                                         )
                                      ) > 0
                                      OR  LEN(FeesRoleCodes) = 0
                                      )", Bp.LoginUserCode);
            string viewName = "View_Tb_Reno_DelayFilter";

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                   sbWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime"
                   , 1, viewName, "ID");
            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }
        /// <summary>
        /// 装修延期根据ID查询列表（手机端）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetListRenoDelayAuditByRenoID(DataRow dr)
        {
            // Delay requests of one renovation, scoped to the login community and to non-deleted
            // rows, with the suffixed _Delay filter columns.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                {"RID","="},                  
                                                                {"CustName_Delay","repeatlike"},
                                                                {"RoomSign_Delay","repeatlike"},
                                                                {"StartChargeTime_Delay","date>="},
                                                                {"EndChargeTime_Delay","date<="},
                                                          {"AuditState_Delay","repeatstring="}

                                                         });
            sqlWhere = sqlWhere +
                "  AND ISNULL(CommID,0)=" + Bp.LoginCommID + " ";
            sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";
            Bp.LoginExcelSQL = sqlWhere;
            int pageCount = 0;
            int counts = 0;

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "AddTime", 1, "View_Tb_Reno_DelayFilter", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 判断装修申请是否可以延期（手机端）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string IsCheckDataCanEnterRenoDelay(DataRow dr)
        {
            // Same existence check as for changes and stoppages, counted in Tb_Reno_Delay. True
            // means at least one matching non-deleted delay request exists.
            int num = 0;
            string msg = String.Empty;
            //操作信息
            string sql = String.Empty;
            try
            {
                var sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "RID","="},
                                                                {"AuditState","charindex"}
                                                });
                sql = "SELECT Count(1) FROM  Tb_Reno_Delay WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
                num = int.Parse(new DbHelperSQLP(Bp.LoginSQLConnStr).GetSingle(sql).ToString());
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 装修延期申请删除（手机端）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelRenoDelay(DataRow dr)
        {
            // Soft-deletes the delay requests in idList, with DeleteUserCode and DeleteTime stamps
            // like the change and stoppage deletes.
            int num = 0;
            string msg = "";
            string sql = "";
            try
            {
                string idList = dr["idList"].ToString();
                idList = string.Join("','", SqlEscape(idList).Split(','));
                sql = " UPDATE Tb_Reno_Delay SET IsDelete=1,DeleteUserCode='" + Bp.LoginUserCode + "',DeleteTime=GETDATE() WHERE ID IN('" + idList + "')";
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        #endregion
        #region 装修打印日期
        /// <summary>
        /// 装修打印日期
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetModelPrintDate(DataRow dr)
        {
            // Returns this community's print-date record, keyed only by bp.LoginCommID; the
            // incoming row is not read. Common.UtilsExtend.ToJsonModel produces the reply.
            string sql = "SELECT * FROM  Tb_Reno_PrintDate WHERE CommID='" + bp.LoginCommID + "' ";
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return Common.UtilsExtend.ToJsonModel(dataTable);
        }
        /// <summary>
        /// 装修打印日期保存
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SavePrintDate(DataRow dr)
        {
            // Keeps one Tb_Reno_PrintDate record per community. The model is filled from the row,
            // CommID is forced to the login community, and the method then either reuses an
            // existing record's ID for an update or generates a GUID for an insert.
            int num = 0;
            string msg = string.Empty;
            //操作信息
            string sql = string.Empty;
            try
            {
                Tb_Reno_PrintDate model = new Tb_Reno_PrintDate();
                AppGlobal.FillModel(dr, model);
                // Overrides any CommID sent in the row, so a save can only touch the caller's own
                // community record.
                model.CommID = bp.LoginCommID;
                sql = "SELECT ID FROM Tb_Reno_PrintDate WHERE CommID='" + bp.LoginCommID + "' ";
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];

                if (dt.Rows.Count == 0)
                {
                    model.ID = Guid.NewGuid().ToString();
                    sql = SqlBuilderHelper.GetInsertSql(model, "");
                }
                else
                {
                    // If several records share the community, the first one returned is updated
                    // and the rest are left alone.
                    model.ID = dt.Rows[0]["ID"].ToString();
                    sql = SqlBuilderHelper.GetUpdateSql(model, "", "ID", "", "");
                }
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        #endregion
        #region 查询
        /// <summary>
        /// 查询分区（装修）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListRegion(DataRow dr)
        {
            // Region list, limited to the login community through the SQLEx text passed to
            // HSPR_Region_Base_Filter. The incoming row is not used.
            TbHSPRRegion model = new TbHSPRRegion();
            model.SQLEx = "  AND ISNULL(CommID,0)=" + Bp.LoginCommID + " ";
            DataTable dataTable = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Region_Base_Filter(ref model);
            return JsonConvert.SerializeObject(dataTable);
        }
        /// <summary>
        /// 查询楼栋（装修）
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListBuild(DataRow dr)
        {
            // Building list with the same community restriction, excluding soft-deleted buildings
            // as well.
            TbHSPRBuilding model = new TbHSPRBuilding();
            model.SQLEx = " AND ISNULL(IsDelete,0) = 0  AND ISNULL(CommID,0)=" + Bp.LoginCommID + " ";
            DataTable dataTable = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Building_Base_Filter(ref model);
            return JsonConvert.SerializeObject(dataTable);
        }

        #endregion
        #region 未装修

        /// <summary>
        /// 未装修房间列表
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListRenovationDidnot(DataRow dr)
        {
            // Lists rooms from View_Tb_Reno_RenovationDidnot for the login community, filtered by
            // region, building, hand-over state and room sign. It is paged by TimeStamp with
            // RoomID as the key, since the rows are rooms rather than renovation records.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{{"RegionSNum","="},{"BuildSNum","="},{"HandOverHousesStateName","="},
            {"RoomSign_0","repeatlike"}
           
                                                         });
            sqlWhere = sqlWhere +
                "  AND ISNULL(CommID,0)=" + Bp.LoginCommID + " ";
            Bp.LoginExcelSQL = sqlWhere;
            int pageCount = 0;
            int counts = 0;

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "TimeStamp", 1, "View_Tb_Reno_RenovationDidnot", "RoomID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        public string GetListRoomState(DataRow dr)
        {
            // Room states are not filtered by community: every non-deleted state row is returned,
            // and the request row is ignored.
            string sql = "SELECT * FROM  Tb_HSPR_RoomState WHERE ISNULL(IsDelete,0)=0 ";
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JsonConvert.SerializeObject(dataTable);
        }
        #endregion
        #region 装修   
        /// <summary>
        /// 根据房屋ID查询房屋
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetModelRoom(DataRow dr)
        {
            // Room lookup by RoomID; returns a JSON array with at most one non-deleted room from
            // view_HSPR_Room_Filter.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{{"RoomID","="}
                                                         });
            string sql = "SELECT TOP 1 * FROM  view_HSPR_Room_Filter WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JsonConvert.SerializeObject(dataTable);
        }
        /// <summary>
        /// 根据ID查询装修数据
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetModelRenovation(DataRow dr)
        {
            // Renovation lookup by ID from View_Tb_Reno_Renovation; soft-deleted records yield an
            // empty array.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "ID","="}
                                                         });
            string sql = "SELECT TOP 1 * FROM  View_Tb_Reno_Renovation WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JsonConvert.SerializeObject(dataTable);
        }

        /// <summary>
        /// 查询装修数据
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListRenovation(DataRow dr)
        {
            // Main renovation list. Text filters use like, states use equality, and the date and
            // CostTotalSum ranges use the date and number comparison modes. The community and
            // IsDelete conditions are appended afterwards.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                {"CustName","like"},{"RoomSign","like"},
                                                                { "RoomName","like"},{"LicenceNum","like"},{"BuildCompany","like"},
                                                                 {"RenovationState","="},
                                                                  {"AuditState","="}, {"StartStartDate","date>="},{"EndStartDate","date<="},
                                                                              {"StartActualCompleteDate","date>="},{"EndActualCompleteDate","date<="},
                                                                  { "StartCostTotalSum","num>="},{"EndCostTotalSum","num<="}
                                                         });
            sqlWhere = sqlWhere +
                "  AND ISNULL(CommID,0)=" + Bp.LoginCommID + " ";
            sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";
            Bp.LoginExcelSQL = sqlWhere;
            int pageCount = 0;
            int counts = 0;

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "AddDate", 1, "View_Tb_Reno_Renovation", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 判断房屋是否可以新增装修
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string IsCheckRenovation(DataRow dr)
        {
            int num = 0;
            string msg = string.Empty;
            //操作信息
            string sql = string.Empty;
            try
            {
                // Pre-check for creating a renovation; OpType is compared in lower case. For "add"
                // it fails, with the room sign in the message, when the room already has a
                // non-deleted renovation whose RenovationState is not "完工"; otherwise it sets num
                // to 1. Any other OpType leaves num at 0, so the reply reports failure without a
                // message.
                string opType = dr["OpType"].ToString().ToLower();
                Tb_Reno_Renovation model = new Tb_Reno_Renovation();
                AppGlobal.FillModel(dr, model);
                //保存新实体
                if (opType == "add")
                {
                    //第一步 判断此房屋、是否有其他未完工装修数据、有就不允许新增 
                    sql = "SELECT * FROM dbo.View_Tb_Reno_Renovation WHERE RoomID='" + SqlEscape(model.RoomID) + "' AND RenovationState <> '完工' AND ISNULL(IsDelete,0)=0;";
                    // The check is per room and ignores community. A finished ("完工") or
                    // soft-deleted renovation does not block a new one.
                    DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        return ResultMsg(false, string.Format("当前房屋编号[ {0} ] 有未完工装修数据,禁止新增!", dt.Rows[0]["RoomSign"]));
                    }
                    num = 1;
                }
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 装修保存
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveRenovation(DataRow dr)
        {
            // Saves a renovation from the row and makes sure it has a QR code image. OpType "add"
            // first repeats the open-renovation check from IsCheckRenovation. The record is
            // inserted only for an add when no non-deleted row with the same ID exists; otherwise
            // it is updated, so an add with an existing ID becomes an update.
            int num = 0;
            string msg = string.Empty;
            //操作信息
            string sql = string.Empty;
            try
            {
                string opType = dr["OpType"].ToString().ToLower();
                Tb_Reno_Renovation model = new Tb_Reno_Renovation();
                // No ID is generated in this method, so the record ID must arrive in the row even
                // for an add; it is used for the duplicate check and is encoded in the QR code.
                AppGlobal.FillModel(dr, model);
                //保存新实体
                if (opType == "add")
                {
                    //第一步 判断此房屋、是否有其他未完工装修数据、有就不允许新增 
                    sql = "SELECT * FROM dbo.View_Tb_Reno_Renovation WHERE RoomID='" + SqlEscape(model.RoomID) + "' AND RenovationState <> '完工' AND ISNULL(IsDelete,0)=0;";
                    DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        return ResultMsg(false, string.Format("当前房屋编号[ {0} ] 有未完工装修数据,禁止新增!", dt.Rows[0]["RoomSign"]));
                    }
                }


                //更新装修
                sql = "SELECT COUNT(1) FROM dbo.Tb_Reno_Renovation WHERE id='" + SqlEscape(model.ID) + "' AND ISNULL(IsDelete,0)=0;";
                // ApplicationPath is joined to images\logo.png with no separator added, so it must
                // already end with one. The resulting path is handed to the QR code generator.
                string QrCodePath = string.Format(@"{0}images\logo.png", dr["ApplicationPath"]);
                // The && short-circuits, so the COUNT query only runs for adds and is never
                // executed on edits.
                if (opType == "add" && int.Parse(new DbHelperSQLP(Bp.LoginSQLConnStr).GetSingle(sql).ToString()) == 0)
                {
                    // New records start as "未送审", with the change date and reason recording the
                    // application. CommID comes from the login, not from the row.
                    model.AddUserID = Bp.LoginUserCode;
                    model.AddDate = DateTime.Now;
                    model.CommID = Bp.LoginCommID;
                    model.AuditState = "未送审";

                    model.RenovationChangeDate = DateTime.Now;
                    model.RenovationChangeReason = "业主提交装修申请";

                    // The QR code encodes the record ID. The bitmap is uploaded under a fresh GUID
                    // .bmp name in the Renovation folder. If the upload reports failure, QRCode
                    // keeps whatever value the row supplied.
                    Bitmap bitmap = Common.QRCodeManage.CreateCode(model.ID, 5, 8, QrCodePath,30,1);
                    //上传图片
                    string fileName = Guid.NewGuid().ToString() + ".bmp";
                    FileUploadResult fileResult = AppGlobal.FileUpload(Common.QRCodeManage.BitmapToByte(bitmap), fileName, "Renovation");
                    if (fileResult.Result)
                    {
                        model.QRCode = fileResult.Data;
                    }

                    sql = SqlBuilderHelper.GetInsertSql(model, "Tb_Reno_Renovation");

                }
                else
                {
                    // Edits create a QR code only when the row arrives without one, so an existing
                    // image is kept.
                    if (string.IsNullOrWhiteSpace(model.QRCode))
                    {
                        Bitmap bitmap = Common.QRCodeManage.CreateCode(model.ID, 5, 8, QrCodePath,30,1);
                        //上传图片
                        string fileName = Guid.NewGuid().ToString() + ".bmp";
                        FileUploadResult fileResult = AppGlobal.FileUpload(Common.QRCodeManage.BitmapToByte(bitmap), fileName, "Renovation");
                        if (fileResult.Result)
                        {
                            model.QRCode = fileResult.Data;
                        }
                    }
                    model.EditUserID = Bp.LoginUserCode;
                    model.EditDate = DateTime.Now;
                    // The fourth argument names CommID, IsDelete and the add and delete audit
                    // columns. The other save methods pass the same list with RID in place of
                    // CommID.
                    sql = SqlBuilderHelper.GetUpdateSql(model, "Tb_Reno_Renovation", "ID", "CommID,IsDelete,AddUserID,AddDate,DelUserID,DelDate", "");
                }
                // Success is reported when ExecuteSql returns more than zero. An exception from QR
                // generation, upload or the statement ends in the generic error text with num
                // still 0.
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 删除装修
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelRenovation(DataRow dr)
        {
            // Soft-deletes the listed renovations with DelUserId and DelDate stamps. Their change,
            // stoppage, delay and attachment rows are not touched here.
            int num = 0;
            string msg = "";
            string sql = "";
            try
            {
                string idList = dr["idList"].ToString();
                idList = string.Join("','", SqlEscape(idList).Split(','));
                sql = " UPDATE Tb_Reno_Renovation SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelDate=GETDATE() WHERE ID IN('" + idList + "')";
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 提交装修前判断是否有附件
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string CheckFileIsNull(DataRow dr)
        {
            // Returns the number of non-deleted attachments for RID as plain text, for example "0"
            // or "3", not as JSON and not as a boolean.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                    {"RID","="}
                                                         });
            string sql = "SELECT * FROM Tb_Reno_AttachedFile WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return dataTable.Rows.Count.ToString();
        }
        /// <summary>
        /// 送审
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveRenovationAuditing(DataRow dr)
        {
            // Submits a renovation for approval, and the order matters. Attachments are checked
            // first, then the record is saved through SaveRenovation, and only then are workflow
            // rows created, so a submission with no attachment saves nothing. With no active
            // type-1 audit settings, the renovation is approved on the spot.
            int num = 0;
            string msg = string.Empty;
            //操作信息
            string sql = string.Empty;
            try
            {
                Tb_Reno_Renovation model = new Tb_Reno_Renovation();
                AppGlobal.FillModel(dr, model);
                //判断附件是否存在
                sql = "SELECT Count(1) FROM Tb_Reno_AttachedFile WHERE RID='" + SqlEscape(model.ID) + "' AND ISNULL(IsDelete,0)=0;";
                // At least one non-deleted attachment linked by RID must exist.
                if (int.Parse(new DbHelperSQLP(Bp.LoginSQLConnStr).GetSingle(sql).ToString()) == 0)
                {
                    return ResultMsg(false, "必须新增一个和多个装修附件,才允许送审!");
                }

                //1先保存
                msg = SaveRenovation(dr);
                // SaveRenovation returns ResultMsg text. Finding "false" anywhere after the first
                // character counts as a failed save, and that text is returned unchanged.
                if (msg.IndexOf("false") > 0)
                {
                    return msg;
                }
                //2插入Tb_Reno_AuditingWorkFlow


                sql = "select count(*) from Tb_Reno_AuditingSet  Where AuditType = 1 AND ISNULL(IsDelete,0)=0";
                // COUNT(*) comes back as an int, so the direct cast works. The settings are read
                // through the private connection string.
                int Count = (int)new DbHelperSQLP(PubConstant.PrivateConnectionString).GetSingle(sql);
                if (Count > 0)//如果有设置送审表
                {
                    // Copies every active type-1 setting into a workflow row for this renovation.
                    // RoleCode and OrderID become the step's role and Sort, IsAudit starts at 0
                    // and AuditUserCode is empty. Example: settings with OrderID 1, 1 and 2 give
                    // three rows, two at Sort 1 and one at Sort 2.
                    sql = @" insert into Tb_Reno_AuditingWorkFlow
                      ([IID],[KeyIID],[CommID],[RoleCode],[Sort],[AuditUserCode],[AuditDate],[IsAudit],[AuditType])
                      SELECT newid(),'" + SqlEscape(model.ID) + "','" + bp.LoginCommID + @"',RoleCode,OrderID,'',null,0,AuditType
                      FROM Tb_Reno_AuditingSet WHERE AuditType = 1 AND ISNULL(IsDelete,0)=0  order by OrderID";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);

                }
                else
                {
                    //如果没有设置审核则等于装修已完成
                    sql = "update Tb_Reno_Renovation set  AuditState='已审核',EditUserID='" + bp.LoginUserCode + "',EditDate=getdate() where ID='" + SqlEscape(model.ID) + "'";
                    // Here msg still holds SaveRenovation's reply text, and that text becomes the
                    // message of the returned result.
                    num = new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                    return ResultMsg(num > 0, msg);
                }

                // Reached only after the workflow rows were inserted; "审核中" marks the record as
                // waiting on those steps.
                sql = "UPDATE dbo.Tb_Reno_Renovation SET AuditState='审核中',EditUserID='" + bp.LoginUserCode + "',EditDate=getdate() WHERE ID='" + SqlEscape(model.ID) + "'";
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 审核通过
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveRenoCheckPass(DataRow dr)
        {
            // Approves the current step of a renovation application. The role plan is read by ID,
            // and AuditRenoRecord does the permission check and the updates. Success maps to num
            // 1; a permission failure keeps num at 0 and returns AuditRenoRecord's message.
            int num = 0;
            string msg = string.Empty;
            //操作信息
            string sql = string.Empty;
            try
            {
                Tb_Reno_Renovation model = new Tb_Reno_Renovation();
                AppGlobal.FillModel(dr, model);
                string feesRoleCodes;
                string feesRoleSortCodes;
                GetRenoAuditRoleCodes(model.ID, out feesRoleCodes, out feesRoleSortCodes);
                bool Success = this.AuditRenoRecord("审批通过", model, feesRoleCodes, feesRoleSortCodes, out msg);
                if (Success)
                {
                    num = 1;
                }
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 审核不通过
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveRenoCheckNoPass(DataRow dr)
        {
            // Same flow as SaveRenoCheckPass with the rejection value, which marks the application
            // "审核不通过" and closes all of its open type-1 steps.
            int num = 0;
            string msg = string.Empty;
            //操作信息
            string sql = string.Empty;
            try
            {
                Tb_Reno_Renovation model = new Tb_Reno_Renovation();
                AppGlobal.FillModel(dr, model);
                string feesRoleCodes;
                string feesRoleSortCodes;
                GetRenoAuditRoleCodes(model.ID, out feesRoleCodes, out feesRoleSortCodes);
                bool Success = this.AuditRenoRecord("审批不通过", model, feesRoleCodes, feesRoleSortCodes, out msg);
                if (Success)
                {
                    num = 1;
                }
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 装修退回编辑
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveRenoReturn(DataRow dr)
        {
            // Sends a renovation back for editing. The type-1 workflow rows are deleted outright
            // rather than flagged, so a later SaveRenovationAuditing can insert a fresh set
            // without the old steps remaining beside it. AuditState then returns to "未送审" and
            // RenovationState to "申请".
            int num = 0;
            string msg = string.Empty;
            //操作信息
            string sql = string.Empty;
            try
            {
                Tb_Reno_Renovation model = new Tb_Reno_Renovation();
                AppGlobal.FillModel(dr, model);
                //1 删除审核流程表
                string strSql = "DELETE Tb_Reno_AuditingWorkFlow where KeyIID='" + SqlEscape(model.ID) + @"'  AND AuditType=1 ";
                new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql);

                //2更新装修表		                      
                sql = "UPDATE dbo.Tb_Reno_Renovation SET AuditState='未送审',RenovationState='申请',EditUserID='" + bp.LoginUserCode + "',EditDate=getdate() WHERE ID='" + SqlEscape(model.ID) + "'";
                // num is the row count of this update only; the delete above is not counted.
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 根据装修ID查询审核角色
        /// </summary>
        private void GetRenoAuditRoleCodes(string id, out string feesRoleCodes, out string feesRoleSortCodes)
        {
            // Both outputs start empty and stay empty when no row matches, which sends
            // AuditRenoRecord down its no-plan branch. The lookup does not filter on IsDelete.
            feesRoleCodes = string.Empty;
            feesRoleSortCodes = string.Empty;
            string sql = "SELECT TOP 1 FeesRoleCodes,FeesRoleSortCodes FROM View_Tb_Reno_Renovation WHERE ID='" + SqlEscape(id) + "'";
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                feesRoleCodes = dt.Rows[0]["FeesRoleCodes"].ToString();
                feesRoleSortCodes = dt.Rows[0]["FeesRoleSortCodes"].ToString();
            }
        }
        /// <summary>
        /// 装修申请审核记录
        /// </summary>
        /// <param name="type">审核类型 通过 || 不通过</param>
        /// <param name="model">实体</param>
        /// <param name="msg">操作结果描述</param>
        /// <returns></returns>
        private bool AuditRenoRecord(string type, Tb_Reno_Renovation model, string FeesRoleCodes, string FeesRoleSortCodes, out string msg)
        {

            // Applies one decision to the type-1 workflow of the renovation in model, with the
            // same role-plan handling as the change, stoppage and delay HTML5 handlers.
            // FeesRoleCodes is accepted but not read here. Returns false with a message only when
            // the user lacks permission; exceptions propagate to the caller's catch.
            string sql = "";
            //设置排序字符串
            if (!string.IsNullOrEmpty(FeesRoleSortCodes))
            {
                string[] FeesRoleSortCodesArray = FeesRoleSortCodes.ToString().Split(',');

                bool roleAudit = false;
                //判断目前提交到哪一步

                bool IsFullAudit = true;
                string Sort = string.Empty;
                //防止未审核排序字符串为空
                if (string.IsNullOrEmpty(FeesRoleSortCodesArray[0].Split('|')[1]))
                {
                    roleAudit = bp.LoginRoles.IndexOf(FeesRoleSortCodesArray[0]) > -1;
                    IsFullAudit = FeesRoleSortCodesArray.Length == 1 ? true : false;
                }
                else
                {
                    Sort = FeesRoleSortCodesArray[0].Split('|')[1];
                    foreach (string loginRole in bp.LoginRoles.Split(','))
                    {
                        foreach (string sortCode in FeesRoleSortCodes.ToString().Split(','))
                        {
                            if (sortCode.Split('|')[0] == loginRole.Replace("'", "") && sortCode.Split('|')[1] == Sort)
                            {
                                roleAudit = true;
                                break;
                            }
                        }
                        if (roleAudit)
                        {
                            break;
                        }
                    }
                    foreach (string sortCode in FeesRoleSortCodes.ToString().Split(','))
                    {
                        if (Convert.ToInt32(sortCode.Split('|')[1]) > Convert.ToInt32(Sort))
                        {
                            IsFullAudit = false;
                        }
                    }
                }

                //判断是否有审核权限
                if (roleAudit)
                {
                    if (type == "审批通过")
                    {
                        // Unlike the other handlers, Sort is passed through SqlEscape here; the
                        // selection of step rows is otherwise the same.
                        string sqlWhere = !string.IsNullOrEmpty(Sort) ? " and Sort='" + SqlEscape(Sort) + "'" : " and RoleCode='" + SqlEscape(FeesRoleSortCodesArray[0]) + "' ";
                        if (IsFullAudit)
                        {
                            // The final approval puts the renovation into RenovationState "装修",
                            // stamps AuditStatePassDate and the change date and reason, and marks
                            // it "已审核".
                            sql = "update Tb_Reno_Renovation set RenovationState='装修',AuditStatePassDate=getdate(),RenovationChangeDate=getdate(),RenovationChangeReason='装修申请审核通过',AuditState='已审核',EditUserID='" + bp.LoginUserCode + "',EditDate=getdate() where ID='" + SqlEscape(model.ID) + "'";
                            new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                        }
                        string strSql1 = "update Tb_Reno_AuditingWorkFlow set AuditUserCode='" + bp.LoginUserCode + "',AuditDate=getdate(),IsAudit=1 where KeyIID='" + SqlEscape(model.ID) + "' and AuditType='1' " + sqlWhere + " ";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
                    }
                    else
                    {
                        // A rejection marks the renovation "审核不通过" and then closes every open
                        // type-1 step, ending the workflow.
                        sql = "update Tb_Reno_Renovation set AuditState='审核不通过',EditUserID='" + bp.LoginUserCode + "',EditDate=getdate() where ID='" + SqlEscape(model.ID) + "'";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                        string strSql1 = "update Tb_Reno_AuditingWorkFlow set AuditUserCode='" + bp.LoginUserCode + "',AuditDate=getdate(),IsAudit=1 where KeyIID='" + SqlEscape(model.ID) + "' and AuditType='1' AND ISNULL(IsAudit,0)=0  ";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
                    }

                }
                else
                {
                    msg = "审核失败,没有权限!";
                    return false;
                }
            }
            else
            {
                // With no role plan, the caller's decision is final, and every still-open type-1
                // step is closed by it.
                if (type == "审批通过")
                {
                    sql = "update Tb_Reno_Renovation set RenovationState='装修',AuditStatePassDate=getdate(),RenovationChangeDate=getdate(),RenovationChangeReason='装修申请审核通过',AuditState='已审核',EditUserID='" + bp.LoginUserCode + "',EditDate=getdate() where ID='" + SqlEscape(model.ID) + "'";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                }
                else
                {
                    sql = "update Tb_Reno_Renovation set AuditState='审核不通过',EditUserID='" + bp.LoginUserCode + "',EditDate=getdate() where ID='" + SqlEscape(model.ID) + "'";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                }
                string strSql1 = "update Tb_Reno_AuditingWorkFlow set AuditUserCode='" + bp.LoginUserCode + "',AuditDate=getdate(),IsAudit=1 where KeyIID='" + SqlEscape(model.ID) + "' and AuditType='1' AND ISNULL(IsAudit,0)=0 ";
                new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql1);
            }

            // Also reached after the no-plan branch, so true is returned whenever no permission
            // failure occurred.
            msg = "审核成功";
            return true;
        }
        #endregion

        #region 装修附件
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListAttachedFile(DataRow dr)
        {
            // Pages attachments straight from the Tb_Reno_AttachedFile table, not a view. There is
            // no community condition; rows are narrowed only by RID, FileName and IsDelete.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                {"RID","="},
                                                                {"FileName","like"}
                                                         });
            sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";
            Bp.LoginExcelSQL = sqlWhere;
            int pageCount = 0;
            int counts = 0;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "AddDate", 1, "Tb_Reno_AttachedFile", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveAttachedFile(DataRow dr)
        {
            // Each call inserts a new attachment with a fresh GUID, even if the row carries an ID,
            // so re-sending a row stores a second copy.
            int num = 0;
            string msg = string.Empty;
            //操作信息
            string sql = string.Empty;
            try
            {
                Tb_Reno_AttachedFile model = new Tb_Reno_AttachedFile();
                AppGlobal.FillModel(dr, model);
                model.ID = Guid.NewGuid().ToString();
                model.AddUserID = Bp.LoginUserCode;
                model.AddDate = DateTime.Now;
                sql = SqlBuilderHelper.GetInsertSql(model, "Tb_Reno_AttachedFile");
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelAttachedFile(DataRow dr)
        {
            // Soft-deletes the listed attachments. CheckFileIsNull and SaveRenovationAuditing
            // ignore deleted attachments, so deleting the last one blocks submission.
            int num = 0;
            string msg = string.Empty;
            //操作信息
            string sql = string.Empty;
            try
            {
                string idList = dr["idList"].ToString();
                idList = string.Join("','", SqlEscape(idList).Split(','));
                sql = " UPDATE Tb_Reno_AttachedFile SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelDate=GETDATE() WHERE ID IN('" + idList + "')";
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        #endregion


        #region 装修许可证
        /// <summary>
        /// 装修许可证
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetModelHandleCertificate(DataRow dr)
        {
            // Single handling certificate by ID from View_Tb_Reno_HandleCertificate, as a JSON
            // array with at most one row.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "ID","="}
                                                         });
            string sql = "SELECT TOP 1 * FROM  View_Tb_Reno_HandleCertificate WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JsonConvert.SerializeObject(dataTable);
        }
        /// <summary>
        /// 装修许可证
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListHandleCertificateDataTable(DataRow dr)
        {
            // ID uses the stringin mode, so the row's ID column carries several IDs. All matching
            // non-deleted certificates come back as one JSON array, without paging.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "ID","stringin"}
                                                         });
            string sql = "SELECT * FROM  View_Tb_Reno_HandleCertificate WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JsonConvert.SerializeObject(dataTable);
        }
        /// <summary>
        /// 装修许可证
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListHandleCertificate(DataRow dr)
        {
            // Paged certificate list scoped to the login community and to non-deleted rows,
            // filtered by renovation, names, certificate number, dates, ID card and state.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                {"RID","="},
                                                                { "CustName_HandleCertificate","repeatlike"},{"RoomSign_HandleCertificate","repeatlike"},
                                                                { "OutEnterCertificateNum","like"},{"Name","like"},{"StartHandleCertificateDate","date>="},{"EndHandleCertificateDate","date<="},
                                                                { "IDCard","like"},{"CertificateState","="}
                                                         });
            sqlWhere = sqlWhere +
                "  AND ISNULL(CommID,0)=" + Bp.LoginCommID + " ";
            sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";
            Bp.LoginExcelSQL = sqlWhere;
            int pageCount = 0;
            int counts = 0;

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "AddDate", 1, "View_Tb_Reno_HandleCertificate", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 装修许可证
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveHandleCertificate(DataRow dr)
        {
            // An empty ID inserts a new certificate with a generated GUID and add stamps; a
            // non-empty ID updates that record with edit stamps. The release-material, patrol,
            // acceptance and fee save methods use the same insert-or-update rule.
            int num = 0;
            string msg = string.Empty;
            //操作信息
            string sql = string.Empty;
            try
            {
                Tb_Reno_HandleCertificate model = new Tb_Reno_HandleCertificate();
                AppGlobal.FillModel(dr, model);
                //保存新实体
                if (string.IsNullOrEmpty(model.ID))
                {
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserID = Bp.LoginUserCode;
                    model.AddDate = DateTime.Now;

                    sql = SqlBuilderHelper.GetInsertSql(model, "Tb_Reno_HandleCertificate");
                }//更新实体
                else
                {
                    model.EditUserID = Bp.LoginUserCode;
                    model.EditDate = DateTime.Now;
                    sql = SqlBuilderHelper.GetUpdateSql(model, "Tb_Reno_HandleCertificate", "ID", "RID,IsDelete,AddUserID,AddDate,DelUserID,DelDate", "");
                }
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 装修许可证
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelHandleCertificate(DataRow dr)
        {
            // Soft-deletes the listed certificates using the shared IN-list building.
            int num = 0;
            string msg = "";
            string sql = "";
            try
            {
                string idList = dr["idList"].ToString();
                idList = string.Join("','", SqlEscape(idList).Split(','));
                sql = " UPDATE Tb_Reno_HandleCertificate SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelDate=GETDATE() WHERE ID IN('" + idList + "')";
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        #endregion
        #region 装修大人名单管理
        /// <summary>
        /// 装修大人名单管理
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListReleasePeople(DataRow dr)
        {
            // Paged list of release-people records for the login community, with the suffixed
            // _ReleasePeople filter columns and a date range on release time.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                {"RID","="},
                                                                {"CustName_ReleasePeople","repeatlike"},{"RoomSign_ReleasePeople","repeatlike"},
                                                                {"StartReleaseTime","date>="},{"EndReleaseTime","date<="},{"ReleaseType","="}, {"OutEnterCertificateNum_ReleasePeople","repeatlike"},
                                                                 {"Name_ReleasePeople","repeatlike"}, {"HandlePerson","like"}
                                                         });
            sqlWhere = sqlWhere +
                "  AND ISNULL(CommID,0)=" + Bp.LoginCommID + " ";
            sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";
            Bp.LoginExcelSQL = sqlWhere;
            int pageCount = 0;
            int counts = 0;

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "AddDate", 1, "View_Tb_Reno_ReleasePeople", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 删除装修大人名单
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelReleasePeople(DataRow dr)
        {
            // Soft-deletes the listed Tb_Reno_ReleasePeople rows.
            int num = 0;
            string msg = "";
            string sql = "";
            try
            {
                string idList = dr["idList"].ToString();
                idList = string.Join("','", SqlEscape(idList).Split(','));
                sql = " UPDATE Tb_Reno_ReleasePeople SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelDate=GETDATE() WHERE ID IN('" + idList + "')";
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 装修大人名单管理
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetModelReleaseMaterial(DataRow dr)
        {
            // Single release-material record read from the Tb_Reno_ReleaseMaterial table rather
            // than its view.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "ID","="}
                                                         });
            string sql = "SELECT TOP 1 * FROM  Tb_Reno_ReleaseMaterial WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JsonConvert.SerializeObject(dataTable);
        }
        /// <summary>
        /// 装修大人名单管理
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListReleaseMaterial(DataRow dr)
        {
            // Paged release-material list scoped to the login community, with substring filters on
            // material, plate and people and equality on Violate.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                {"RID","="},
                                                                {"CustName_ReleaseMaterial","repeatlike"},{"RoomSign_ReleaseMaterial","repeatlike"},
                                                                 {"StartReleaseTime_ReleaseMaterial","date>="},{"EndReleaseTime_ReleaseMaterial","date<="},{"MaterialName","like"},
                                         {"Violate","="},{"LicensePlate","like"},{"ConfirmPerson","like"},{"HandlePerson_ReleaseMaterial","like"}
                                                         });
            sqlWhere = sqlWhere +
                "  AND ISNULL(CommID,0)=" + Bp.LoginCommID + " ";
            sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";
            Bp.LoginExcelSQL = sqlWhere;
            int pageCount = 0;
            int counts = 0;

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "AddDate", 1, "View_Tb_Reno_ReleaseMaterial", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 保存装修大人名单
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveReleaseMaterial(DataRow dr)
        {
            // Insert-or-update of a release-material record keyed on whether ID is empty.
            int num = 0;
            string msg = string.Empty;
            //操作信息
            string sql = string.Empty;
            try
            {
                Tb_Reno_ReleaseMaterial model = new Tb_Reno_ReleaseMaterial();
                AppGlobal.FillModel(dr, model);
                //保存新实体
                if (string.IsNullOrEmpty(model.ID))
                {
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserID = Bp.LoginUserCode;
                    model.AddDate = DateTime.Now;

                    sql = SqlBuilderHelper.GetInsertSql(model, "Tb_Reno_ReleaseMaterial");
                }//更新实体
                else
                {
                    model.EditUserID = Bp.LoginUserCode;
                    model.EditDate = DateTime.Now;
                    sql = SqlBuilderHelper.GetUpdateSql(model, "Tb_Reno_ReleaseMaterial", "ID", "RID,IsDelete,AddUserID,AddDate,DelUserID,DelDate", "");
                }
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 删除装修大人名单
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelReleaseMaterial(DataRow dr)
        {
            // Soft-deletes the listed release-material rows.
            int num = 0;
            string msg = "";
            string sql = "";
            try
            {
                string idList = dr["idList"].ToString();
                idList = string.Join("','", SqlEscape(idList).Split(','));
                sql = " UPDATE Tb_Reno_ReleaseMaterial SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelDate=GETDATE() WHERE ID IN('" + idList + "')";
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        #endregion
        #region 巡视登记
        /// <summary>
        /// 巡视登记
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetModelPatrol(DataRow dr)
        {
            // Single patrol record from View_Tb_Reno_Patrol.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "ID","="}
                                                         });
            string sql = "SELECT TOP 1 * FROM  View_Tb_Reno_Patrol WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JsonConvert.SerializeObject(dataTable);
        }
        /// <summary>
        /// 巡视登记
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListPatrol(DataRow dr)
        {
            // Paged patrol list scoped to the login community, filtered by rectification number,
            // patrol person and patrol date range.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                {"RID","="},
                                                                {"CustName_Patrol","repeatlike"},{"RoomSign_Patrol","repeatlike"},
                                                                 {"RectificationSingleNum","like"},{"PatrolPeople","like"},{"StartPatrolDate","date>="},{"EndPatrolDate","date<="}
                                                         });
            sqlWhere = sqlWhere +
                "  AND ISNULL(CommID,0)=" + Bp.LoginCommID + " ";
            sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";
            Bp.LoginExcelSQL = sqlWhere;
            int pageCount = 0;
            int counts = 0;

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "AddDate", 1, "View_Tb_Reno_Patrol", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 保存巡视登记
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SavePatrol(DataRow dr)
        {
            // Insert-or-update of a patrol record keyed on whether ID is empty.
            int num = 0;
            string msg = string.Empty;
            //操作信息
            string sql = string.Empty;
            try
            {
                Tb_Reno_Patrol model = new Tb_Reno_Patrol();
                AppGlobal.FillModel(dr, model);
                //保存新实体
                if (string.IsNullOrEmpty(model.ID))
                {
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserID = Bp.LoginUserCode;
                    model.AddDate = DateTime.Now;

                    sql = SqlBuilderHelper.GetInsertSql(model, "Tb_Reno_Patrol");
                }//更新实体
                else
                {
                    model.EditUserID = Bp.LoginUserCode;
                    model.EditDate = DateTime.Now;
                    sql = SqlBuilderHelper.GetUpdateSql(model, "Tb_Reno_Patrol", "ID", "RID,IsDelete,AddUserID,AddDate,DelUserID,DelDate", "");
                }
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 删除巡视登记
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelPatrol(DataRow dr)
        {
            // Soft-deletes the listed patrol rows.
            int num = 0;
            string msg = "";
            string sql = "";
            try
            {
                string idList = dr["idList"].ToString();
                idList = string.Join("','", SqlEscape(idList).Split(','));
                sql = " UPDATE Tb_Reno_Patrol SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelDate=GETDATE() WHERE ID IN('" + idList + "')";
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        #endregion
        #region 验收管理
        /// <summary>
        /// 验收管理
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetModelCompletionAcceptance(DataRow dr)
        {
            // Single acceptance record read from the Tb_Reno_CompletionAcceptance table.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                { "ID","="}
                                                         });
            string sql = "SELECT TOP 1 * FROM  Tb_Reno_CompletionAcceptance WHERE ISNULL(IsDelete,0)=0 " + sqlWhere;
            DataTable dataTable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JsonConvert.SerializeObject(dataTable);
        }
        /// <summary>
        /// 验收管理
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListCompletionAcceptance(DataRow dr)
        {
            // Acceptance list. Unlike most lists here, it adds no community condition, only the
            // IsDelete one. AcceptanceOrder uses the integer equality mode.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                {"RID","="},
                                                                { "RoomSign_3","repeatlike"},
                                                                {"RoomName_3","repeatlike"},
                                                                { "CustName_3","repeatlike"},
                                                                { "AcceptanceDepartment","like"},{"AcceptancePeople","like"},
                                                                 {"AcceptanceOrder","int="},{"StartAcceptanceDate","date>="},{"EndAcceptanceDate","date<="}, {"Qualified","="}
                                                         });
            sqlWhere = sqlWhere +
                "  AND ISNULL(IsDelete,0)=0 ";
            Bp.LoginExcelSQL = sqlWhere;
            int pageCount = 0;
            int counts = 0;

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "AddDate", 1, "View_Tb_Reno_CompletionAcceptance", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 保存验收管理
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveCompletionAcceptance(DataRow dr)
        {
            // Saves an acceptance record. When the record is marked qualified ("是"), it also
            // closes the renovation: the update statements are appended to the insert or update
            // text, and the whole batch goes to one ExecuteSql call.
            int num = 0;
            string msg = string.Empty;
            //操作信息
            string sql = string.Empty;
            try
            {
                Tb_Reno_CompletionAcceptance model = new Tb_Reno_CompletionAcceptance();
                AppGlobal.FillModel(dr, model);
                //保存新实体
                if (string.IsNullOrEmpty(model.ID))
                {
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserID = Bp.LoginUserCode;
                    model.AddDate = DateTime.Now;

                    sql = SqlBuilderHelper.GetInsertSql(model, "Tb_Reno_CompletionAcceptance");
                }//更新实体
                else
                {
                    model.EditUserID = Bp.LoginUserCode;
                    model.EditDate = DateTime.Now;
                    sql = SqlBuilderHelper.GetUpdateSql(model, "Tb_Reno_CompletionAcceptance", "ID", "RID,IsDelete,AddUserID,AddDate,DelUserID,DelDate", "");
                }

                if (model.Qualified == "是")
                {
                    //1 判断转档工期 && 赋值休息日
                    string strSql = @"SELECT TOP 1 * FROM  View_Tb_Reno_Renovation WHERE ISNULL(IsDelete,0)=0 AND  ID='" + SqlEscape(model.RID) + @"'";
                    // The renovation is read by RID to get StartDate and the stoppage-day total
                    // StoppageDays. Both must parse, and AcceptanceDate must have a value for the
                    // cast.
                    DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];

                    //赋值工期
                    int StoppageDaysSum = 0;
                    if (dt.Rows.Count > 0)
                    {
                        //1.1.1开工日期
                        DateTime start = DateTime.Parse(dt.Rows[0]["StartDate"].ToString());
                        //1.1.2竣工日期
                        DateTime end = (DateTime)model.AcceptanceDate;
                        //1.1.3总休日
                        int sum = int.Parse(dt.Rows[0]["StoppageDays"].ToString());
                        //1.1.4计算工期=相隔天数-总休日+1
                        TimeSpan t1 = end - start;
                        // The duration counts both the start day and the acceptance day, minus
                        // stoppage days. Example: acceptance 30 days after the start with
                        // StoppageDays 5 gives t1.Days 30 and 30 - 5 + 1 = 26. TimeSpan.Days drops
                        // partial days, so the times of day on the two values can lower the result
                        // by one.
                        StoppageDaysSum = t1.Days - sum + 1;
                        // Records the acceptance date as yyyy-MM-dd and the computed duration.
                        // This is skipped when the renovation row is not found, though the state
                        // change below still runs.
                        sql += string.Format(@"UPDATE dbo.Tb_Reno_Renovation  SET ActualCompleteDate='{0}',ActualCompleteDay='{1}' WHERE ID='{2}';", ((DateTime)model.AcceptanceDate).ToString("yyyy-MM-dd"), StoppageDaysSum, SqlEscape(model.RID));
                    }
                    // Marks the renovation "完工", which IsCheckRenovation and SaveRenovation treat
                    // as no longer blocking a new renovation for the same room.
                    sql = sql + @"UPDATE dbo.Tb_Reno_Renovation  SET RenovationState='完工',RenovationChangeDate=getdate(),RenovationChangeReason='验收合格',EditUserID='" + bp.LoginUserCode + "',EditDate=getdate() WHERE ID='" + SqlEscape(model.RID) + @"';";

                }
                // num is whatever ExecuteSql reports for the combined batch, and any value above
                // zero counts as success.
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 删除验收管理
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelCompletionAcceptance(DataRow dr)
        {
            // Soft-deletes the listed acceptance records. The renovation's "完工" state set by an
            // earlier qualified save is not reverted.
            int num = 0;
            string msg = "";
            string sql = "";
            try
            {
                string idList = dr["idList"].ToString();
                idList = string.Join("','", SqlEscape(idList).Split(','));
                sql = " UPDATE Tb_Reno_CompletionAcceptance SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelDate=GETDATE() WHERE ID IN('" + idList + "')";
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        #endregion
        #region 装修费用
        /// <summary>
        /// 装修费用
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListFees(DataRow dr)
        {
            // Paged fee list scoped to the login community, filtered by cost name and the
            // accounts-due date range.
            string sqlWhere = Help.GetSqlParamSplicing(dr, new string[,]{
                                                                {"RID","="},
                                                                { "CustName_Fees","repeatlike"},
                                                                {"RoomSign_Fees","repeatlike"},
                                                                { "CostName","like"},
                                                                {"StartAccountsDueDate","date>="},{"EndAccountsDueDate","date<="}
                                                         });
            sqlWhere = sqlWhere +
                "  AND ISNULL(CommID,0)=" + Bp.LoginCommID + " ";
            sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";
            Bp.LoginExcelSQL = sqlWhere;
            int pageCount = 0;
            int counts = 0;

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "AddDate", 1, "View_Tb_Reno_Fees", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 保存装修费用
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveFees(DataRow dr)
        {
            // Writes to Tb_Reno_Fees using the same insert-or-update rule as the other save
            // methods, keyed on whether ID is empty.
            int num = 0;
            string msg = string.Empty;
            //操作信息
            string sql = string.Empty;
            try
            {
                Tb_Reno_CompletionAcceptance model = new Tb_Reno_CompletionAcceptance();
                AppGlobal.FillModel(dr, model);
                //保存新实体
                if (string.IsNullOrEmpty(model.ID))
                {
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserID = Bp.LoginUserCode;
                    model.AddDate = DateTime.Now;

                    sql = SqlBuilderHelper.GetInsertSql(model, "Tb_Reno_Fees");
                }//更新实体
                else
                {
                    model.EditUserID = Bp.LoginUserCode;
                    model.EditDate = DateTime.Now;
                    sql = SqlBuilderHelper.GetUpdateSql(model, "Tb_Reno_Fees", "ID", "RID,IsDelete,AddUserID,AddDate,DelUserID,DelDate", "");
                }
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        /// <summary>
        /// 删除装修费用
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelFees(DataRow dr)
        {
            // Soft-deletes the listed fee rows, then records a deletion reason through
            // TWBusinRule.HSPR_Fees_DeleteReasons for a single FeesID. FeesID must parse as long
            // and IsPast as int. Reason is passed as given, together with the current time and the
            // login user.
            int num = 0;
            string msg = "";
            string sql = "";
            try
            {
                string idList = dr["idList"].ToString();
                idList = string.Join("','", SqlEscape(idList).Split(','));
                sql = " UPDATE Tb_Reno_Fees SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelDate=GETDATE() WHERE ID IN('" + idList + "')";
                num = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
                

                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Fees_DeleteReasons(long.Parse(dr["FeesID"].ToString()), AppGlobal.StrToDate(System.DateTime.Now.ToString()), Bp.LoginUserCode, dr["Reason"].ToString(), 1,int.Parse( dr["IsPast"].ToString()));
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }
            return ResultMsg(num > 0, msg);
        }
        #endregion
    }
}
