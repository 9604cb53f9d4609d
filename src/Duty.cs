/*
 * Serves the duty module. Operate takes an operation name and a DataTable, and only the first row
 * of that table carries the request fields. It sends each call to one handler. Search handlers
 * build a SQL condition from that row, ask BaseGetData.GetList for one page of a view or table,
 * and turn the DataSet into grid JSON. Save handlers fill a model from the row, stamp the login
 * user and the current time, then run generated insert or column-limited update SQL or call a
 * stored procedure, and answer through ResultMsg. Deletes either call a delete procedure or write
 * IsDelete=1 with the deleter and time.
 */
using Dapper;
using DapperExtensions;
using ELBELIA.DBUtility;
using ELBELIA.Model;
using ELBELIA.Model.DutyWather;
using Newtonsoft.Json;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Cryptography;
using System.Web;

namespace Libraries
{
    using Model = ELBELIA.Model;
    /// <summary>
    /// Handlers keep no state between requests. The exception is the pageCount and count fields,
    /// which some searches pass to GetList as out targets. A handler is reachable only after
    /// Operate has a case with its exact name.
    /// </summary>
    public class Duty : PubInfo
    {
        BasePage bp = new BasePage();
        /// <summary>
        /// Receives the page-count out value of GetList in the searches that don't declare their
        /// own locals. Each call overwrites it, so it only ever holds the last query's figure.
        /// </summary>
        int pageCount = 0;
        /// <summary>
        /// Receives the total-count out value of GetList alongside pageCount. It is overwritten by
        /// each search that uses it and is read nowhere in this class.
        /// </summary>
        int count = 0;

        /// <summary>
        /// 页码
        /// </summary>
        int PageCount = 0;
        /// <summary>
        /// 总数
        /// </summary>
        int Counts = 0;

        /// <summary>
        /// Only data.Rows[0] is read, so an empty table makes that index throw before any handler
        /// runs. Names are matched exactly and case-sensitively: a wrong-case or unknown name falls
        /// through with retStr still empty, and the caller gets an empty string. The reply is grid
        /// JSON for searches, ResultMsg text for saves, deletes and checks, and the bare words true
        /// or false for the two role checks.
        /// </summary>
        public override string Operate(string opType, DataTable data)
        {
            string retStr = "";
            DataRow Row = data.Rows[0];
            switch (opType)
            {
                case "GetCommRoleList":
                    retStr = GetCommRoleList(Row);
                    break;
                case "GetCommRoleListDuty":
                    retStr = GetCommRoleListDuty(Row);
                    break;
                case "GetRoleList":
                    retStr = GetRoleList(Row);
                    break;
                case "SelUser":
                    retStr = SelUser(Row);
                    break;
                case "CheckCommSysRole":
                    retStr = CheckCommSysRole(Row);
                    break;
                case "CheckSpecificSysRole":
                    retStr = CheckSpecificSysRole(Row);
                    break;
                case "SearchHeadquartersModel":
                    retStr = SearchHeadquartersModel(Row);
                    break;
                case "SaveHeadquartersModel":
                    retStr = SaveHeadquartersModel(Row);
                    break;
                case "DelHeadquartersModel":
                    retStr = DelHeadquartersModel(Row);
                    break;
                case "SearchHeadquartersDutyRegistration":
                    retStr = SearchHeadquartersDutyRegistration(Row);
                    break;
                case "SaveHeadquartersDutyRegistration":
                    retStr = SaveHeadquartersDutyRegistration(Row);
                    break;
                case "DelHeadquartersDutyRegistration":
                    retStr = DelHeadquartersDutyRegistration(Row);
                    break;
                case "SearchHeadquartersHandoverRegistration":
                    retStr = SearchHeadquartersHandoverRegistration(Row);
                    break;
                case "SaveHeadquartersHandoverRegistration":
                    retStr = SaveHeadquartersHandoverRegistration(Row);
                    break;
                case "DelHeadquartersHandoverRegistration":
                    retStr = DelHeadquartersHandoverRegistration(Row);
                    break;
                case "SearchHeadquartersHandoverMaterial":
                    retStr = SearchHeadquartersHandoverMaterial(Row);
                    break;
                case "SaveHeadquartersHandoverMaterial":
                    retStr = SaveHeadquartersHandoverMaterial(Row);
                    break;
                case "DelHeadquartersHandoverMaterial":
                    retStr = DelHeadquartersHandoverMaterial(Row);
                    break;
                case "SearchProjectTemplateSet":
                    retStr = SearchProjectTemplateSet(Row);
                    break;
                case "SaveProjectTemplateSet":
                    retStr = SaveProjectTemplateSet(Row);
                    break;
                case "DelProjectTemplate":
                    retStr = DelProjectTemplate(Row);
                    break;
                case "SearchProjectDutyRegistration":
                    retStr = SearchProjectDutyRegistration(Row);
                    break;
                case "SaveProjectDutyRegistration":
                    retStr = SaveProjectDutyRegistration(Row);
                    break;
                case "DelProjectDutyRegistration":
                    retStr = DelProjectDutyRegistration(Row);
                    break;
                case "SearchProjectHandoverRegistration":
                    retStr = SearchProjectHandoverRegistration(Row);
                    break;
                case "SaveProjectHandoverRegistration":
                    retStr = SaveProjectHandoverRegistration(Row);
                    break;
                case "DelProjectHandoverRegistration":
                    retStr = DelProjectHandoverRegistration(Row);
                    break;
                case "SearchProjectHandoverMaterial":
                    retStr = SearchProjectHandoverMaterial(Row);
                    break;
                case "SaveProjectHandoverMaterial":
                    retStr = SaveProjectHandoverMaterial(Row);
                    break;
                case "DelProjectHandoverMaterial":
                    retStr = DelProjectHandoverMaterial(Row);
                    break;
                case "GetDutyInformationRegistrationList"://获取值班信息登记列表
                    retStr = GetDutyInformationRegistrationList(Row);
                    break;
                case "SelProjectTemplate"://选择项目分公司值班模板
                    retStr = SelProjectTemplate(Row);
                    break;
                case "SaveDutyInformationRegistration"://保存值班记录
                    retStr = SaveDutyInformationRegistration(Row);
                    break;
                case "DelDutyInformationRegistration"://删除值班记录
                    retStr = DelDutyInformationRegistration(Row);
                    break;
                case "CheckHandoverPhotograph":
                    retStr = CheckHandoverPhotograph(Row);
                    break;
                case "checkProjectIsOk":
                    retStr = checkProjectIsOk(Row);
                    break;
                case "SearchDutyRegistrationInfo":
                    retStr = SearchDutyRegistrationInfo(Row);
                    break;
                case "SaveDutyRecordRegistration":
                    retStr = SaveDutyRecordRegistration(Row);
                    break;
                case "SaveDutyRecordHandoverRegister":
                    retStr = SaveDutyRecordHandoverRegister(Row);
                    break;
                case "SaveDutyRecordHandoverMaterial":
                    retStr = SaveDutyRecordHandoverMaterial(Row);
                    break;
                case "DutyInformationMaintenance_Update":
                    retStr = DutyInformationMaintenance_Update(Row);
                    break;
                case "DutyInformationMaintenance_Close":
                    retStr = DutyInformationMaintenance_Close(Row);
                    break;
                case "GetListDutyFile":
                    retStr = GetListDutyFile(Row);
                    break;
                case "SaveDutyFile":
                    retStr = SaveDutyFile(Row);
                    break;
                case "DelDutyFile":
                    retStr = DelDutyFile(Row);
                    break;
            }
            return retStr;
        }

        /// <summary>
        /// 得到总部角色列表
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private String GetCommRoleList(DataRow Row)
        {
            // These locals shadow the class fields of the same names, so this search leaves the
            // shared fields untouched. Its out values are simply discarded.
            int PageCount = 0;
            int Count = 0;
            // Keeps only roles whose DepCode is null or empty. The name filter below is always
            // added. With an empty RoleName it becomes LIKE '%%', which matches every non-null
            // name, so the column must exist but may be blank.
            String SQL = " and isnull(DepCode,'') = ''"; //非部门角色

            //角色名称
            SQL = SQL + " And RoleName like '%" + Row["RoleName"].ToString().Trim().Replace("'", "''") + "%'";
            // GetList receives the login connection string, the condition, the page number and
            // page size from the page and rows columns, RoleCode as the sort column with flag 0,
            // the view name and RoleCode as key. A non-numeric page or rows makes Convert.ToInt32
            // throw, and nothing here catches it.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Count, SQL.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "RoleCode", 0, "view_Sys_Role_Filter", "RoleCode");
            string retStr = JSONHelper.ToEasyUiGrid(ds);

            return retStr;
        }

        /// <summary>
        /// 得到值班分公司角色列表
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private String GetCommRoleListDuty(DataRow Row)
        {
            int PageCount = 0;
            int Count = 0;
            // The filter is the same as in GetCommRoleList, and only the view read below differs.
            // The two lists stay alike only if both are edited together.
            String SQL = " and isnull(DepCode,'') = ''"; //非部门角色

            //角色名称
            SQL = SQL + " And RoleName like '%" + Row["RoleName"].ToString().Trim().Replace("'", "''") + "%'";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Count, SQL.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "RoleCode", 0, "view_Duty_Sys_Role_Filter", "RoleCode");
            string retStr = JSONHelper.ToEasyUiGrid(ds);

            return retStr;
        }

        /// <summary>
        /// 得到角色列表
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string GetRoleList(DataRow Row)
        {
            int PageCount = 0;
            int Count = 0;

            // Every filter here is optional. Each is added only when its column exists and holds
            // text, so a row with just page and rows returns the whole view one page at a time.
            // The leading space keeps the condition non-empty even when no filter applies.
            String SQL = " ";
            //角色名称
            if (Row.Table.Columns.Contains("RoleName") && !string.IsNullOrEmpty(Row["RoleName"].ToString()))
                SQL = SQL + " And RoleName like '%" + Row["RoleName"].ToString().Trim().Replace("'", "''") + "%'";

            //根据通信商获取
            if (Row.Table.Columns.Contains("CommID") && !string.IsNullOrEmpty(Row["CommID"].ToString()))
                SQL = SQL + " And CommID = '" + Row["CommID"].ToString().Trim().Replace("'", "''") + "'";

            // SysRoleCode and CommID are exact matches, while RoleName is a substring match.
            // Quotes are doubled in all three so each value stays inside its SQL literal.
            if (Row.Table.Columns.Contains("SysRoleCode") && !string.IsNullOrEmpty(Row["SysRoleCode"].ToString()))
                SQL = SQL + " And SysRoleCode = '" + Row["SysRoleCode"].ToString().Trim().Replace("'", "''") + "'";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Count, SQL.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "RoleCode", 0, "View_Duty_GetRoleList", "RoleCode");
            string retStr = JSONHelper.ToEasyUiGrid(ds);

            return retStr;
        }

        private string SelUser(DataRow Row)
        {
            // Every filter is optional and added only when its column exists and is not an empty
            // string. The conditions are joined with AND, so each extra field narrows the user
            // list further.
            int PageCount = 0;
            int Count = 0;

            String SQL = "";


            //角色类型
            if (Row.Table.Columns.Contains("RoleCode") && Row["RoleCode"].ToString() != "")
            {
                // CHARINDEX(RoleCode, value)>0 keeps users holding any role whose code occurs
                // inside the passed text. For example, 'R01,R02' matches roles R01 and R02, and
                // also any role whose code is a substring of that text, such as R0.
                SQL = SQL + " and UserCode in (SELECT UserCode FROM dbo.Tb_Sys_UserRole WHERE CHARINDEX(RoleCode,'" + Row["RoleCode"].ToString().Replace("'", "''") + "')>0)";
            }

            //用户名称
            if (Row.Table.Columns.Contains("UserName") && Row["UserName"].ToString() != "")
            {
                // The name goes through AppGlobal.ToWildcard before its quotes are doubled. The
                // doubling therefore applies to the final text that is placed between the percent
                // signs.
                SQL = SQL + " and UserName like '%" + AppGlobal.ToWildcard(Row["UserName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            //用户账号
            if (Row.Table.Columns.Contains("LoginCode") && Row["LoginCode"].ToString() != "")
            {
                SQL = SQL + " and LoginCode like '%" + AppGlobal.ToWildcard(Row["LoginCode"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            //角色名称(省公司专业角色)
            if (Row.Table.Columns.Contains("RoleName") && Row["RoleName"].ToString() != "")
            {
                SQL = SQL + " and UserRoleNames like '%" + AppGlobal.ToWildcard(Row["RoleName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            // 省公司角色名称
            if (Row.Table.Columns.Contains("SysRoleName") && Row["SysRoleName"].ToString() != "")
            {
                SQL = SQL + " and UserSysRoleNames like '%" + AppGlobal.ToWildcard(Row["SysRoleName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            // 是否移动端用户
            if (Row.Table.Columns.Contains("CkMobile") && Row["CkMobile"].ToString() != "")
            {
                // The mobile filter switches on for any non-empty CkMobile, including '0'. It then
                // keeps only users whose isMobile is 1, with null counted as 0.
                SQL += " and Isnull(isMobile,0) = 1 ";
            }

            // 通信商
            if (Row.Table.Columns.Contains("CommID") && Row["CommID"].ToString() != "")
            {
                // Keeps users who hold at least one role whose Tb_Sys_RoleData row carries this
                // CommID. Because the WHERE tests sr.CommID, the LEFT JOIN only yields rows that
                // found a match, as an inner join would.
                SQL = SQL + " AND UserCode in  (SELECT ur.UserCode FROM dbo.Tb_Sys_UserRole ur " +
                    " LEFT JOIN dbo.Tb_Sys_RoleData sr ON sr.RoleCode = ur.RoleCode " +
                    " WHERE sr.CommID='" + Row["CommID"].ToString().Replace("'", "''") + "')";
            }


            // Results are paged and sorted by UserCode with flag 0 over the filtered user view,
            // keyed by UserCode.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Count, SQL.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "UserCode", 0, "View_Tb_CP_SysUserFilter", "UserCode");
            string retStr = JSONHelper.ToEasyUiGrid(ds);

            return retStr;
        }

        /// <summary>
        /// 获取值班信息登记列表
        /// </summary>
        public string GetDutyInformationRegistrationList(DataRow dr)
        {
            // Each pair names a row column and a comparison kind for Help.GetSqlParamSplicing,
            // which returns the condition text extended below. Start and end duty dates use date
            // bounds, while BeginTime and EndTime use datetime bounds. DutyUserCode uses the
            // charindex kind rather than equality.
            string SQL = Help.GetSqlParamSplicing(dr, new string[,]{
                { "ID","="},
                { "CommId","="},
                { "ProjectTemplateID","="},

                { "RoleCode","="},
                { "DutyPoint","like"},
                { "TaskSource","="},
                { "TakeoverAbnormalReport","like"},
                { "StartDutyDate","date>="},
                { "EndDutyDate","date<="},
                { "DutyShifts","="},
                { "HandoverAbnormalReport","like"},
                { "IsTakeover","="},
                { "IsNormal","="},
                { "IsClose","="},
                { "DutyUserCode","charindex"},
                { "RoleName","like"},

                { "BeginTime","datetime>="},
                { "EndTime","datetime<="},
                { "IsHandover","="},
                { "IsClose","="},

                { "IsTakeoverAbnormalReport","="},
                { "IsHandoverAbnormalReport","="},

            });

            //是否正常
            if (dr.Table.Columns.Contains("IsAllNormal") && !string.IsNullOrEmpty(dr["IsAllNormal"].ToString()))
            {
                // StrToInt turns the text into an integer, so only a number reaches the SQL. With
                // '1', IsNormal, CheckRegister and CheckMaterial must all be 1. With '0', all
                // three must be 0 or null, because ISNULL maps null to 0.
                int isAllNormal = AppGlobal.StrToInt(dr["IsAllNormal"].ToString());
                SQL += " and isnull(IsNormal,0)=" + isAllNormal + " and isnull(CheckRegister,0)=" + isAllNormal + " and isnull(CheckMaterial,0)=" + isAllNormal + " ";
            }
            if (dr.Table.Columns.Contains("OpType") && !string.IsNullOrEmpty(dr["OpType"].ToString()))
            {
                // Only the exact value 'audit' adds a filter. It keeps records where at least one
                // of IsNormal, CheckRegister or CheckMaterial is 1, with nulls counted as 0. Any
                // other OpType adds nothing here.
                if (dr["OpType"].ToString() == "audit")
                {
                    SQL = SQL + " and (isnull(CheckRegister,0)=1 OR isnull(CheckMaterial,0)=1 OR isnull(IsNormal,0)=1 )";
                }
            }
            if (dr.Table.Columns.Contains("SearchCommId") && !string.IsNullOrEmpty(dr["SearchCommId"].ToString()))
            {
                // CommID is turned into up to 36 characters of text and must appear somewhere
                // inside SearchCommId. For example, 'A,B' matches records of company A or B, the
                // same substring match SelUser uses for role codes.
                SQL = SQL + " and charindex(convert(varchar(36),CommID),'" + dr["SearchCommId"].ToString().Replace("'", "''") + "')>0";
            }

            // Appended last so soft-deleted records never show, whatever filters came before.
            SQL += " AND ISNULL(IsDelete,0)=0";

            // Sorted by AddTime with flag 1 over View_Duty_Record, keyed on ID. The counts land in
            // the shared pageCount and count fields.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out count, SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "AddTime", 1, "View_Duty_Record", "ID");
            return JSONHelper.ToEasyUiGrid(ds);

        }
        /// <summary>
        /// 选择项目分公司值班模板
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SelProjectTemplate(DataRow dr)
        {
            // The only filter is the soft-delete flag, so every template in the view is offered.
            // The view is paged by page and rows and sorted by Sort with flag 0.
            string SQL = " AND ISNULL(IsDelete,0)=0";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out count, SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 0, "View_Duty_SelProjectTemplate", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 保存值班记录
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveDutyInformationRegistration(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;

            // Created before the try so the final ResultMsg can still read its ID after an
            // exception thrown inside the block.
            Model.Duty.Tb_Duty_Record Tb_Duty_Record = new Model.Duty.Tb_Duty_Record();
            try
            {
                // Lowercased so 'Add' and 'ADD' also take the add branch. A missing OpType column
                // throws inside the try and comes back as a failed result carrying the exception
                // message.
                string OpType = dr["OpType"].ToString().ToLower();
                AppGlobal.FillModel(dr, Tb_Duty_Record);
                if (OpType == "add")//新增
                {
                    // TaskSource 2 creates a fresh record through Proc_Duty_Tb_Duty_Record_AddNew.
                    // TaskSource 1 calls Proc_Duty_Tb_Duty_Record_AddSuccession, which also
                    // receives LastRecordID and the takeover check values. Any other TaskSource
                    // runs nothing and leaves retState at 0, so the reply is a failure with an
                    // empty message.
                    if (Tb_Duty_Record.TaskSource == 2)
                    {
                        SqlParameter[] spc = new SqlParameter[]{      
                            new SqlParameter("@ID",Tb_Duty_Record.ID),
                            new SqlParameter("@ProjectTemplateID",Tb_Duty_Record.ProjectTemplateID), 
                            new SqlParameter("@CommID",Tb_Duty_Record.CommID),
                            new SqlParameter("@RoleCode",Tb_Duty_Record.RoleCode),
                            new SqlParameter("@DutyPoint",Tb_Duty_Record.DutyPoint),
                            new SqlParameter("@DutyDate",Tb_Duty_Record.DutyDate), 
                            new SqlParameter("@BeginTime",Tb_Duty_Record.BeginTime),
                            new SqlParameter("@TaskSource",Tb_Duty_Record.TaskSource),
                            new SqlParameter("@DutyUserCode",Tb_Duty_Record.DutyUserCode),
                            new SqlParameter("@DutyShifts",Tb_Duty_Record.DutyShifts), 
                            new SqlParameter("@AddUserID",Bp.LoginUserCode)
                        };

                        // Success is read from the result column of the first returned row. An
                        // empty result table leaves retState at 0, and the call counts as failed.
                        DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedureEQ("Proc_Duty_Tb_Duty_Record_AddNew", spc, "dataset").Tables[0];
                        if (dt.Rows.Count > 0)
                        {
                            retState = AppGlobal.StrToInt(dt.Rows[0]["result"].ToString());
                        }
                    }
                    else if (Tb_Duty_Record.TaskSource == 1)
                    {
                        SqlParameter[] spc = new SqlParameter[]{      
                            new SqlParameter("@ID",Tb_Duty_Record.ID),
                            new SqlParameter("@LastRecordID",Tb_Duty_Record.LastRecordID), 
                            new SqlParameter("@ProjectTemplateID",Tb_Duty_Record.ProjectTemplateID), 
                            new SqlParameter("@CommID",Tb_Duty_Record.CommID),
                            new SqlParameter("@RoleCode",Tb_Duty_Record.RoleCode),
                            new SqlParameter("@DutyPoint",Tb_Duty_Record.DutyPoint),
                            new SqlParameter("@DutyDate",Tb_Duty_Record.DutyDate), 
                            new SqlParameter("@BeginTime",Tb_Duty_Record.BeginTime),
                            new SqlParameter("@TaskSource",Tb_Duty_Record.TaskSource),
                            new SqlParameter("@DutyUserCode",Tb_Duty_Record.DutyUserCode),
                            new SqlParameter("@DutyShifts",Tb_Duty_Record.DutyShifts), 
                            new SqlParameter("@CheckRegister",Tb_Duty_Record.CheckRegister), 
                            new SqlParameter("@CheckMaterial",Tb_Duty_Record.CheckMaterial),
                            new SqlParameter("@TakeoverAbnormalReport",Tb_Duty_Record.TakeoverAbnormalReport),
                            new SqlParameter("@AddUserID",Bp.LoginUserCode)
                        };
                        // Same result handling as the AddNew branch. Only a positive result value
                        // counts as success.
                        DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedureEQ("Proc_Duty_Tb_Duty_Record_AddSuccession", spc, "dataset").Tables[0];
                        if (dt.Rows.Count > 0)
                        {
                            retState = AppGlobal.StrToInt(dt.Rows[0]["result"].ToString());
                        }
                    }
                }
                else if (OpType == "audit")//稽核
                {
                    // IsCheck is forced to 1 whatever the row says. Only IsCheck, CheckUser,
                    // CheckTime and CheckRemark are written, and the last three come from the row
                    // as FillModel set them, not from the login or the clock.
                    Tb_Duty_Record.IsCheck = 1;
                    sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_Record>(Tb_Duty_Record, "Tb_Duty_Record", "ID", "", "IsCheck,CheckUser,CheckTime,CheckRemark");
                    retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
                }
                else//修改
                {
                    // Any OpType other than add or audit is treated as an edit of an existing
                    // record keyed on ID.
                    Tb_Duty_Record.UpdateUserID = Bp.LoginUserCode;
                    Tb_Duty_Record.UpdateTime = DateTime.Now;
                    // DBNull also prints as an empty string, so a null EndTime gets the current
                    // time as well. The column must exist, or the lookup throws and is caught
                    // below. EndTime is written only in the handover branches, so for a record not
                    // being handed over this value is dropped.
                    if (dr["EndTime"].ToString() == "")
                    {
                        Tb_Duty_Record.EndTime = DateTime.Now;
                    }

                    // Choosing the columns: handover adds IsHandover, IsNormal, EndTime and
                    // HandoverAbnormalReport, and any TaskSource other than 2 adds CheckRegister,
                    // CheckMaterial and TakeoverAbnormalReport. For example, IsHandover 1 with
                    // TaskSource 1 writes 11 columns, while IsHandover 0 with TaskSource 2 writes
                    // only 4.
                    if (Tb_Duty_Record.IsHandover == 1)
                    {
                        if (Tb_Duty_Record.TaskSource == 2)
                        {
                            sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_Record>(Tb_Duty_Record, "Tb_Duty_Record", "ID", "", "Sort,DutyUserCode,IsHandover,IsNormal,EndTime,HandoverAbnormalReport,UpdateUserID,UpdateTime");
                        }
                        else
                        {
                            sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_Record>(Tb_Duty_Record, "Tb_Duty_Record", "ID", "", "Sort,DutyUserCode,IsHandover,IsNormal,EndTime,HandoverAbnormalReport,UpdateUserID,UpdateTime,CheckRegister,CheckMaterial,TakeoverAbnormalReport");
                        }
                    }
                    else
                    {
                        if (Tb_Duty_Record.TaskSource == 2)
                        {
                            sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_Record>(Tb_Duty_Record, "Tb_Duty_Record", "ID", "", "Sort,DutyUserCode,UpdateUserID,UpdateTime");
                        }
                        else
                        {
                            sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_Record>(Tb_Duty_Record, "Tb_Duty_Record", "ID", "", "Sort,DutyUserCode,UpdateUserID,UpdateTime,CheckRegister,CheckMaterial,TakeoverAbnormalReport");
                        }
                    }
                    // ExecuteSql's return is treated as the number of affected rows. Zero, such as
                    // an ID that matches no record, is reported as failure.
                    retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
                }
            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            // Returns the record's ID from the row, or for adds whatever ID the row supplied,
            // since this method never generates one.
            return ResultMsg(retState > 0, ErrorMessage, Tb_Duty_Record.ID.ToString());
        }

        /// <summary>
        /// 删除值班记录
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelDutyInformationRegistration(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;
            // A headquarters-template model is filled only to read the ID from the row. The duty
            // record itself is removed by Proc_Duty_Tb_Duty_Record_Delete, which is given the
            // deleting user and the current time.
            Model.Duty.Tb_Duty_HeadquartersTemplate Tb_Duty_HeadquartersTemplate = new Model.Duty.Tb_Duty_HeadquartersTemplate();
            try
            {
                AppGlobal.FillModel(dr, Tb_Duty_HeadquartersTemplate);
                SqlParameter[] spc = new SqlParameter[]{      
                    new SqlParameter("@ID",Tb_Duty_HeadquartersTemplate.ID), 
                    new SqlParameter("@DelUserId",Bp.LoginUserCode),
                    new SqlParameter("@DelTime",DateTime.Now) 
                    };

                // Success is a positive result value from the first returned row. An empty table
                // or a zero result both report failure.
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedureEQ("Proc_Duty_Tb_Duty_Record_Delete", spc, "dataset").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    retState = AppGlobal.StrToInt(dt.Rows[0]["result"].ToString());
                }
            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, "");
        }

        /// <summary>
        /// 查询要登记的值班事项和物资数据
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SearchDutyRegistrationInfo(DataRow dr)
        {
            string viewName = "";

            // MustRecordID is handed over with the muststring= kind, and the soft-delete filter
            // follows it.
            string SQL = Help.GetSqlParamSplicing(dr, new string[,]{
                { "MustRecordID","muststring="},
            });

            SQL = SQL + "  AND ISNULL(IsDelete,0)=0 ";
            // TabNum chooses what is listed: 1 the duty items, 2 the handover items, 3 the
            // handover materials of the record. A missing TabNum, or any other value, leaves
            // viewName empty, and GetList is then called with no view name.
            if (dr.Table.Columns.Contains("TabNum") && !string.IsNullOrEmpty(dr["TabNum"].ToString()))
            {
                if (dr["TabNum"].ToString() == "1")
                    viewName = "View_Duty_GetRecordDutyRegister";
                else if (dr["TabNum"].ToString() == "2")
                    viewName = "View_Duty_GetRecordHandoverRegister";
                else if (dr["TabNum"].ToString() == "3")
                    viewName = "View_Duty_GetRecordHandoverMateria";
            }



            // The same condition text is kept on Bp.LoginExcelSQL before the query runs, so it
            // holds this search's filter afterwards.
            Bp.LoginExcelSQL = SQL;

            int totalProperty = 0;
            int totalCount = 0;
            // Sorted by Sort with flag 1 and keyed on ID. The out totals go to locals, not to the
            // shared fields.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalProperty, out totalCount, SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 1, viewName, "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 保存值班登记记录
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveDutyRecordRegistration(DataRow dr)
        {
            bool result = false;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;


            // ID and Content are parallel comma lists, one content per item. For example, ID 'a,b'
            // with Content 'x,y' gives rows (a,x) and (b,y). Content 'x,y,z' against two IDs is
            // refused with the comma message. An empty ID and empty Content split to one empty
            // element each, so one row with an empty ID is still sent.
            string[] ID = dr["ID"].ToString().Split(',');
            string[] Content = dr["Content"].ToString().Split(',');
            if (Content.Length != ID.Length) return ResultMsg(false, "内容中不能含有英文逗号(,)", "");
            string UpdateUserId = Bp.LoginUserCode.ToString();
            try
            {
                // The table-valued parameter is matched to its SQL table type by column position.
                // ID, Content and UpdateUserId must therefore stay in this order and with these
                // types.
                DataTable dt1 = new DataTable();
                dt1.Columns.Add("ID", typeof(string));
                dt1.Columns.Add("Content", typeof(string));
                dt1.Columns.Add("UpdateUserId", typeof(string));
                if (ID != null)
                {

                    for (var i = 0; i < ID.Length; i++)
                    {
                        DataRow drr = dt1.NewRow();
                        drr[0] = ID[i].ToString();
                        drr[1] = Content[i].ToString();
                        drr[2] = UpdateUserId;
                        dt1.Rows.Add(drr);

                    }
                }

                // SqlDbType.Structured sends the whole DataTable in one call, so all items are
                // updated by a single procedure run rather than one statement per item.
                SqlParameter[] parameters ={
                    //配置参数
                    new SqlParameter("@Type_Duty_RecordDutyRegister",SqlDbType.Structured)
                };
                //参数传值
                parameters[0].Value = dt1;


                // The returned table is not examined. Success only means the procedure ran without
                // throwing, even if it changed nothing.
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedureEQ("Pro_Duty_RecordDutyRegister_Update", parameters, "dataset").Tables[0];
                result = true;

            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
                result = false;
            }
            return ResultMsg(result, ErrorMessage, "");
        }

        /// <summary>
        /// 保存值班交班登记记录
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveDutyRecordHandoverRegister(DataRow dr)
        {
            bool result = false;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;


            // Same parallel comma lists as SaveDutyRecordRegistration, with the same length check,
            // so a comma typed inside a content entry shifts the counts and is refused.
            string[] ID = dr["ID"].ToString().Split(',');
            string[] Content = dr["Content"].ToString().Split(',');
            if (Content.Length != ID.Length) return ResultMsg(false, "内容中不能含有英文逗号(,)", "");
            string UpdateUserId = Bp.LoginUserCode.ToString();
            try
            {
                // Column order must match the table type behind the handover-register parameter,
                // because structured parameters bind by position.
                DataTable dt1 = new DataTable();
                dt1.Columns.Add("ID", typeof(string));
                dt1.Columns.Add("Content", typeof(string));
                dt1.Columns.Add("UpdateUserId", typeof(string));
                if (ID != null)
                {

                    for (var i = 0; i < ID.Length; i++)
                    {
                        DataRow drr = dt1.NewRow();
                        drr[0] = ID[i].ToString();
                        drr[1] = Content[i].ToString();
                        drr[2] = UpdateUserId;
                        dt1.Rows.Add(drr);

                    }
                }

                SqlParameter[] parameters ={
                    //配置参数
                    new SqlParameter("@Type_Duty_RecordHandoverRegister",SqlDbType.Structured)
                };
                //参数传值
                parameters[0].Value = dt1;


                // As with the duty items, any run without an exception counts as success, whatever
                // the procedure reports.
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedureEQ("Pro_Duty_RecordHandoverRegister_Update", parameters, "dataset").Tables[0];
                result = true;

            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
                result = false;
            }
            return ResultMsg(result, ErrorMessage, "");
        }

        /// <summary>
        /// 保存值班交班物资记录
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveDutyRecordHandoverMaterial(DataRow dr)
        {
            bool result = false;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;


            // Three parallel comma lists without a length check. For example, ID 'a,b',
            // TakeoverNum '3,5' and IsNormal '1,0' give rows (a,3,1) and (b,5,0). A shorter list
            // throws an index exception, and a non-numeric entry throws a format exception. Both
            // are caught below and returned as failure with the exception message, before anything
            // is sent.
            string[] ID = dr["ID"].ToString().Split(',');
            string[] TakeoverNum = dr["TakeoverNum"].ToString().Split(',');
            string[] IsNormal = dr["IsNormal"].ToString().Split(',');
            string UpdateUserId = Bp.LoginUserCode.ToString();
            try
            {
                DataTable dt1 = new DataTable();
                dt1.Columns.Add("ID", typeof(string));
                // TakeoverNum and IsNormal are typed int here. Each entry is converted before it
                // is stored, and the order ID, TakeoverNum, IsNormal, UpdateUserId must match the
                // table type.
                dt1.Columns.Add("TakeoverNum", typeof(int));
                dt1.Columns.Add("IsNormal", typeof(int));
                dt1.Columns.Add("UpdateUserId", typeof(string));
                if (ID != null)
                {

                    for (var i = 0; i < ID.Length; i++)
                    {
                        DataRow drr = dt1.NewRow();
                        drr[0] = ID[i].ToString();
                        drr[1] = Convert.ToInt32(TakeoverNum[i].ToString());
                        drr[2] = Convert.ToInt32(IsNormal[i].ToString());
                        drr[3] = UpdateUserId;
                        dt1.Rows.Add(drr);

                    }
                }

                SqlParameter[] parameters ={
                    //配置参数
                    new SqlParameter("@Type_Duty_RecordHandoverMaterial",SqlDbType.Structured)
                };
                //参数传值
                parameters[0].Value = dt1;


                // Success is set whenever the procedure returns without an exception. The returned
                // table is not examined.
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedureEQ("Pro_Duty_RecordHandoverMaterial_Update", parameters, "dataset").Tables[0];
                result = true;

            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
                result = false;
            }
            return ResultMsg(result, ErrorMessage, "");
        }

        /// <summary>
        /// 验证交班是否照是否拍照
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string CheckHandoverPhotograph(DataRow dr)
        {
            // Reads the photo flags of the record's template and the record's file count from
            // View_Duty_CheckRecordFiles, one row for this ID.
            string SQL = " AND ID='" + dr["ID"].ToString().Replace("'", "''") + "'";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out count, SQL.ToString(), 1, 1, "ID", 0, "View_Duty_CheckRecordFiles", "ID");
            // Rows[0] throws if the view has no row for the ID. This method has no try, so that
            // exception reaches Operate's caller.
            int IsNormalHandoverPhotograph = Convert.ToInt32(ds.Tables[0].Rows[0]["IsNormalHandoverPhotograph"].ToString());
            int IsAbnormalHandoverPhotograph = Convert.ToInt32(ds.Tables[0].Rows[0]["IsAbnormalHandoverPhotograph"].ToString());
            int FileCount = Convert.ToInt32(ds.Tables[0].Rows[0]["FileCount"].ToString());
            int IsNormal = Convert.ToInt32(dr["IsNormal"].ToString());
            // IsNormal 1 checks the normal-handover flag, and every other value checks the
            // abnormal one. For example, IsNormal 0 with IsAbnormalHandoverPhotograph 1 and
            // FileCount 0 fails with the abnormal-photo message. The same record with one file
            // goes on to the procedure check.
            if (IsNormal == 1)
            {
                if (IsNormalHandoverPhotograph == 1)
                {
                    if (FileCount == 0)
                    {
                        return ResultMsg(false, "正常交班必须拍照", "");
                    }
                }
            }
            else
            {
                if (IsAbnormalHandoverPhotograph == 1)
                {
                    if (FileCount == 0)
                    {
                        return ResultMsg(false, "异常交班必须拍照", "");
                    }
                }
            }

            SqlParameter[] spc = new SqlParameter[]{      
                    new SqlParameter("@RecordID",SqlDbType.VarChar) 
                    };
            spc[0].Value = dr["ID"].ToString();

            // The procedure returns an ErrorCount and a result text. Any positive count fails with
            // that text as the message, while an empty table or a zero count passes.
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedureEQ("Pro_Duty_CheckRecordInfo", spc, "dataset").Tables[0];
            if (dt.Rows.Count > 0)
            {
                if (Convert.ToInt32(dt.Rows[0]["ErrorCount"].ToString()) > 0)
                {
                    return ResultMsg(false, dt.Rows[0]["result"].ToString(), "");
                }
            }
            return ResultMsg(true, "验证通过", "");
        }

        /// <summary>
        /// 模板项目物资明细验证
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string checkProjectIsOk(DataRow dr)
        {

            // The row's ID is used as the project template ID. The check fails if any non-deleted
            // material of that template has a null or empty HandoverMaterialNum. The page size of
            // 1000 only has to let one such row through, since just Rows.Count > 0 is tested.
            string SQL = " AND ProjectTemplateID='" + dr["ID"].ToString().Replace("'", "''") + "' and ISNULL(HandoverMaterialNum,'')='' and ISNULL(IsDelete,0)=0";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out count, SQL.ToString(), 1, 1000, "ID", 0, "Tb_Duty_ProjectHandoverMaterial", "ID");
            if (ds.Tables[0].Rows.Count > 0)
            {
                return ResultMsg(false, "项目模板物资明细数量未填写完整!", "");
            }
            else
                return ResultMsg(true, "验证通过!", "");



        }

        /// <summary>
        /// 获取附件列表
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListDutyFile(DataRow dr)
        {
            // RecordID is an exact match and FileName a substring match. The table is read
            // directly rather than through a view, so only soft-deleted files are left out.
            string SQL = Help.GetSqlParamSplicing(dr, new string[,]{
                { "RecordID","="},
                { "FileName","like"},

            });

            SQL = SQL + "  AND ISNULL(IsDelete,0)=0 ";

            Bp.LoginExcelSQL = SQL;

            int totalProperty = 0;
            int totalCount = 0;
            // Newest photos come first in the sense of PhotoTime with flag 1, the same flag the
            // other searches pass for their Sort columns.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalProperty, out totalCount, SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "PhotoTime", 1, "Tb_Duty_RecordFiles", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 上传附件列表
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveDutyFile(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;
            try
            {
                ELBELIA.Model.Duty.Tb_Duty_RecordFiles Tb_Duty_RecordFiles = new ELBELIA.Model.Duty.Tb_Duty_RecordFiles();
                AppGlobal.FillModel(dr, Tb_Duty_RecordFiles);
                // ID, PhotoUserCode, PhotoTime and IsDelete are set after FillModel, so whatever
                // the row carried for them is replaced by a new GUID, the login user, the current
                // time and 0.
                Tb_Duty_RecordFiles.ID = Guid.NewGuid().ToString();
                Tb_Duty_RecordFiles.PhotoUserCode = Bp.LoginUserCode;
                Tb_Duty_RecordFiles.PhotoTime = DateTime.Now;
                Tb_Duty_RecordFiles.IsDelete = 0;

                sql = SqlBuilderHelper.GetInsertSql<ELBELIA.Model.Duty.Tb_Duty_RecordFiles>(Tb_Duty_RecordFiles, "Tb_Duty_RecordFiles");
                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                // The exception detail is dropped. The caller only sees a fixed error text, unlike
                // the other saves, which pass ex.Message on.
                ErrorMessage = "程序异常!";
            }
            return ResultMsg(retState > 0, ErrorMessage, "");
        }

        /// <summary>
        /// 删除附件
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelDutyFile(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;
            try
            {
                // Quotes are doubled first, then the list is re-joined so each ID becomes its own
                // literal. For example, 'a,b' becomes a','b, and the statement ends in
                // IN('a','b'). An empty idList gives IN(''), which changes nothing, so the reply
                // is failure.
                string idList = dr["idList"].ToString().Replace("'", "''");
                idList = string.Join("','", idList.Split(','));

                sql = " UPDATE Tb_Duty_RecordFiles SET IsDelete=1 WHERE ID IN('" + idList + "')";
                // A soft delete: the files stay in the table with IsDelete=1. The reply is success
                // if at least one listed ID was updated, even when others matched nothing.
                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                ErrorMessage = "程序异常!";
            }
            return ResultMsg(retState > 0, ErrorMessage, "");
        }

        /// <summary>
        /// 值班信息维护
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DutyInformationMaintenance_Update(DataRow dr)
        {

            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;

            Model.Duty.Tb_Duty_Record Tb_Duty_Record = new Model.Duty.Tb_Duty_Record();
            try
            {

                // Only DutyUserCode and the update stamps are written, so this reassigns the
                // people on duty without touching any other field of the record.
                AppGlobal.FillModel(dr, Tb_Duty_Record);
                Tb_Duty_Record.UpdateUserID = Bp.LoginUserCode.ToString();
                Tb_Duty_Record.UpdateTime = DateTime.Now;

                // Keyed on ID from the row. A record ID that matches nothing affects no row and
                // comes back as failure together with that ID.
                sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_Record>(Tb_Duty_Record, "Tb_Duty_Record", "ID", "", "DutyUserCode,UpdateUserID,UpdateTime");
                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);


            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, Tb_Duty_Record.ID.ToString());
        }


        /// <summary>
        /// 关闭值班项目
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DutyInformationMaintenance_Close(DataRow dr)
        {

            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;

            Model.Duty.Tb_Duty_Record Tb_Duty_Record = new Model.Duty.Tb_Duty_Record();
            try
            {

                AppGlobal.FillModel(dr, Tb_Duty_Record);
                Tb_Duty_Record.UpdateUserID = Bp.LoginUserCode.ToString();
                Tb_Duty_Record.UpdateTime = DateTime.Now;
                // IsClose is forced to 1. CloseUser, CloseTime and CloseReason are written as
                // FillModel filled them from the row, while UpdateUserID and UpdateTime come from
                // the login and the clock.
                Tb_Duty_Record.IsClose = 1;

                sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_Record>(Tb_Duty_Record, "Tb_Duty_Record", "ID", "", "IsClose,CloseUser,CloseTime,CloseReason,UpdateUserID,UpdateTime");
                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);


            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, Tb_Duty_Record.ID.ToString());
        }

        /// <summary>
        /// 判断会话是否存在总部角色
        /// </summary>
        /// <returns></returns>
        public string CheckCommSysRole(DataRow dr)
        {

            String retStr = "";
            // RoleCode is matched exactly against the headquarters templates, and deleted
            // templates are excluded.
            string SQL = Help.GetSqlParamSplicing(dr, new string[,]{
                { "RoleCode","="},
            });

            SQL = SQL + " and Isnull(IsDelete,0)=0 ";

            int totalProperty = 0;
            int totalCount = 0;

            // Page size 1 is enough because only the presence of a row matters.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalProperty, out totalCount, SQL.ToString(), 1, 1, "Sort", 1, "Tb_Duty_HeadquartersTemplate", "ID");

            DataTable dt = ds.Tables[0];

            // The answer is the plain text true or false, not ResultMsg output, so callers compare
            // the raw string.
            if (dt.Rows.Count > 0)
            {
                retStr = "true";
            }
            else
            {
                retStr = "false";
            }

            return retStr;
        }

        /// <summary>
        /// 根据通信商判断是否分配了角色
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string CheckSpecificSysRole(DataRow dr)
        {

            String retStr = "";
            // Like CheckCommSysRole, but against project templates and with CommID also matched,
            // so the same role can be set up for one company and missing for another.
            string SQL = Help.GetSqlParamSplicing(dr, new string[,]{
                { "RoleCode","="},
                { "CommID","="},
            });

            SQL = SQL + " and Isnull(IsDelete,0)=0 ";

            int totalProperty = 0;
            int totalCount = 0;

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalProperty, out totalCount, SQL.ToString(), 1, 1, "Sort", 1, "Tb_Duty_ProjectTemplate", "ID");

            DataTable dt = ds.Tables[0];

            // Returns the bare text true or false, the same shape as CheckCommSysRole.
            if (dt.Rows.Count > 0)
            {
                retStr = "true";
            }
            else
            {
                retStr = "false";
            }

            return retStr;
        }

        /// <summary>
        /// 查询总部登记页面数据
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SearchHeadquartersModel(DataRow dr)
        {
            // The only filters are RoleName as a substring and ID as an exact match. Paging comes
            // from page and rows, and the view is sorted by Sort with flag 1.
            string SQL = Help.GetSqlParamSplicing(dr, new string[,]{
                { "RoleName","like"},
                { "ID","="},

            });
            int totalProperty = 0;
            int totalCount = 0;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalProperty, out totalCount, SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 1, "View_Duty_Tb_Duty_HeadquartersTemplate", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 保存值班模板
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveHeadquartersModel(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;
            Model.Duty.Tb_Duty_HeadquartersTemplate Tb_Duty_HeadquartersTemplate = new Model.Duty.Tb_Duty_HeadquartersTemplate();
            try
            {
                // Only add, in any letter case, inserts. Every other OpType updates the template
                // whose ID the row carries.
                string OpType = dr["OpType"].ToString().ToLower();
                AppGlobal.FillModel(dr, Tb_Duty_HeadquartersTemplate);
                if (OpType == "add")//新增
                {
                    // A new lower-case GUID replaces any ID from the row, and the add stamps are
                    // set just before the insert SQL is built.
                    Tb_Duty_HeadquartersTemplate.ID = Guid.NewGuid().ToString().ToLower();
                    Tb_Duty_HeadquartersTemplate.AddUserID = Bp.LoginUserCode;
                    Tb_Duty_HeadquartersTemplate.AddTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetInsertSql<Model.Duty.Tb_Duty_HeadquartersTemplate>(Tb_Duty_HeadquartersTemplate, "Tb_Duty_HeadquartersTemplate");
                }
                else//修改
                {
                    Tb_Duty_HeadquartersTemplate.UpdateUserID = Bp.LoginUserCode;
                    Tb_Duty_HeadquartersTemplate.UpdateTime = DateTime.Now;
                    // Only Sort, RoleCode, the two photo flags, Remark and the update stamps are
                    // written. The template's own ID and its add stamps stay as stored.
                    sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_HeadquartersTemplate>(Tb_Duty_HeadquartersTemplate, "Tb_Duty_HeadquartersTemplate", "ID", "", "Sort,RoleCode,IsNormalHandoverPhotograph,IsAbnormalHandoverPhotograph,Remark,UpdateUserID,UpdateTime");
                }

                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            // On add this is the newly generated GUID, and on edit it is the ID from the row.
            // Either way it names the template just saved.
            return ResultMsg(retState > 0, ErrorMessage, Tb_Duty_HeadquartersTemplate.ID.ToString());
        }

        /// <summary>
        /// 删除值班模板
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelHeadquartersModel(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;
            Model.Duty.Tb_Duty_HeadquartersTemplate Tb_Duty_HeadquartersTemplate = new Model.Duty.Tb_Duty_HeadquartersTemplate();
            try
            {
                AppGlobal.FillModel(dr, Tb_Duty_HeadquartersTemplate);
                SqlParameter[] spc = new SqlParameter[]{      
                    new SqlParameter("@ID",Tb_Duty_HeadquartersTemplate.ID), 
                    new SqlParameter("@DelUserId",Bp.LoginUserCode),
                    new SqlParameter("@DelTime",DateTime.Now) 
                    };

                // Deletion is left to Proc_Duty_Tb_Duty_HeadquartersTemplate_Delete, which is
                // given the user and time. A positive result value means success.
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedureEQ("Proc_Duty_Tb_Duty_HeadquartersTemplate_Delete", spc, "dataset").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    retState = AppGlobal.StrToInt(dt.Rows[0]["result"].ToString());
                }
            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, "");
        }

        /// <summary>
        /// 查询总部登记值班事项页面数据
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SearchHeadquartersDutyRegistration(DataRow dr)
        {
            string SQL = Help.GetSqlParamSplicing(dr, new string[,]{
                { "RoleName","like"},
                { "ID","="},

            });
            // HeadquartersTemplateID is always appended and must exist as a column, or the lookup
            // throws uncaught. An empty value yields HeadquartersTemplateID='', so no template's
            // items are listed.
            SQL = SQL + " and HeadquartersTemplateID='" + dr["HeadquartersTemplateID"].ToString().Replace("'", "''") + "'";
            int totalProperty = 0;
            int totalCount = 0;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalProperty, out totalCount, SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 1, "View_Duty_Tb_Duty_DutyRegister", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }


        /// <summary>
        /// 保存值班事项
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveHeadquartersDutyRegistration(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;
            Model.Duty.Tb_Duty_DutyRegister Tb_Duty_DutyRegister = new Model.Duty.Tb_Duty_DutyRegister();
            try
            {
                string OpType = dr["OpType"].ToString().ToLower();
                AppGlobal.FillModel(dr, Tb_Duty_DutyRegister);
                // Add lowercases a fresh GUID into the ID and stamps the adder. Any other OpType
                // edits the existing item.
                if (OpType == "add")//新增
                {
                    Tb_Duty_DutyRegister.ID = Guid.NewGuid().ToString().ToLower();
                    Tb_Duty_DutyRegister.AddUserID = Bp.LoginUserCode;
                    Tb_Duty_DutyRegister.AddTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetInsertSql<Model.Duty.Tb_Duty_DutyRegister>(Tb_Duty_DutyRegister, "Tb_Duty_DutyRegister");
                }
                else//修改
                {
                    Tb_Duty_DutyRegister.UpdateUserID = Bp.LoginUserCode;
                    Tb_Duty_DutyRegister.UpdateTime = DateTime.Now;
                    // HeadquartersTemplateID is not in the column list, so an edit can change an
                    // item's text, guidance, order and must-fill flag but never move it to another
                    // template.
                    sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_DutyRegister>(Tb_Duty_DutyRegister, "Tb_Duty_DutyRegister", "ID", "", "Sort,DutyRegister,GuidelinesForWork,IsMustFill,Remark,UpdateUserID,UpdateTime");
                }

                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);


            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, Tb_Duty_DutyRegister.ID.ToString());
        }

        /// <summary>
        /// 删除值班事项
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelHeadquartersDutyRegistration(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;

            Model.Duty.Tb_Duty_DutyRegister Tb_Duty_DutyRegister = new Model.Duty.Tb_Duty_DutyRegister();
            try
            {

                AppGlobal.FillModel(dr, Tb_Duty_DutyRegister);
                // A soft delete: only DelUserID, DelTime and IsDelete=1 are written, and any other
                // fields the row carried are ignored.
                Tb_Duty_DutyRegister.DelUserID = Bp.LoginUserCode;
                Tb_Duty_DutyRegister.DelTime = DateTime.Now;
                Tb_Duty_DutyRegister.IsDelete = 1;

                sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_DutyRegister>(Tb_Duty_DutyRegister, "Tb_Duty_DutyRegister", "ID", "", "DelUserID,DelTime,IsDelete");
                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);


            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, "");
        }

        /// <summary>
        /// 查询总部登记值班交接项页面数据
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SearchHeadquartersHandoverRegistration(DataRow dr)
        {
            string SQL = Help.GetSqlParamSplicing(dr, new string[,]{
                { "RoleName","like"},
                { "ID","="},

            });
            // Same required HeadquartersTemplateID rule as the duty-item search: the column must
            // exist, and an empty value lists nothing.
            SQL = SQL + " and HeadquartersTemplateID='" + dr["HeadquartersTemplateID"].ToString().Replace("'", "''") + "'";
            int totalProperty = 0;
            int totalCount = 0;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalProperty, out totalCount, SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 1, "View_Duty_Tb_Duty_HandoverRegister", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 保存值班交接项
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveHeadquartersHandoverRegistration(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;
            Model.Duty.Tb_Duty_HandoverRegister Tb_Duty_HandoverRegister = new Model.Duty.Tb_Duty_HandoverRegister();
            try
            {
                string OpType = dr["OpType"].ToString().ToLower();
                AppGlobal.FillModel(dr, Tb_Duty_HandoverRegister);
                if (OpType == "add")//新增
                {
                    // The new item gets a lower-case GUID and add stamps. Its template link is
                    // whatever FillModel took from the row.
                    Tb_Duty_HandoverRegister.ID = Guid.NewGuid().ToString().ToLower();
                    Tb_Duty_HandoverRegister.AddUserID = Bp.LoginUserCode;
                    Tb_Duty_HandoverRegister.AddTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetInsertSql<Model.Duty.Tb_Duty_HandoverRegister>(Tb_Duty_HandoverRegister, "Tb_Duty_HandoverRegister");
                }
                else//修改
                {
                    Tb_Duty_HandoverRegister.UpdateUserID = Bp.LoginUserCode;
                    Tb_Duty_HandoverRegister.UpdateTime = DateTime.Now;
                    // HandoverRegister replaces DutyRegister in the column list. As with duty
                    // items, the template link is not among the columns updated.
                    sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_HandoverRegister>(Tb_Duty_HandoverRegister, "Tb_Duty_HandoverRegister", "ID", "", "Sort,HandoverRegister,GuidelinesForWork,IsMustFill,Remark,UpdateUserID,UpdateTime");
                }

                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);


            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, Tb_Duty_HandoverRegister.ID.ToString());
        }

        /// <summary>
        /// 删除值班交接项
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelHeadquartersHandoverRegistration(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;

            Model.Duty.Tb_Duty_HandoverRegister Tb_Duty_HandoverRegister = new Model.Duty.Tb_Duty_HandoverRegister();
            try
            {

                AppGlobal.FillModel(dr, Tb_Duty_HandoverRegister);
                // Soft delete by ID. Only the three delete columns change, so the item can still
                // be seen by queries that ignore IsDelete.
                Tb_Duty_HandoverRegister.DelUserID = Bp.LoginUserCode;
                Tb_Duty_HandoverRegister.DelTime = DateTime.Now;
                Tb_Duty_HandoverRegister.IsDelete = 1;

                sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_HandoverRegister>(Tb_Duty_HandoverRegister, "Tb_Duty_HandoverRegister", "ID", "", "DelUserID,DelTime,IsDelete");
                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);


            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, "");
        }

        /// <summary>
        /// 查询总部登记值班物资页面数据
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SearchHeadquartersHandoverMaterial(DataRow dr)
        {
            string SQL = Help.GetSqlParamSplicing(dr, new string[,]{
                { "RoleName","like"},
                { "ID","="},

            });
            // The template link is always appended, so the materials listed are those of one
            // headquarters template only.
            SQL = SQL + " and HeadquartersTemplateID='" + dr["HeadquartersTemplateID"].ToString().Replace("'", "''") + "'";
            int totalProperty = 0;
            int totalCount = 0;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalProperty, out totalCount, SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 1, "View_Duty_Tb_Duty_HandoverMaterial", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }


        /// <summary>
        /// 保存值班物资
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveHeadquartersHandoverMaterial(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;
            Model.Duty.Tb_Duty_HandoverMaterial Tb_Duty_HandoverMaterial = new Model.Duty.Tb_Duty_HandoverMaterial();
            try
            {
                string OpType = dr["OpType"].ToString().ToLower();
                AppGlobal.FillModel(dr, Tb_Duty_HandoverMaterial);
                if (OpType == "add")//新增
                {
                    // Same add pattern as the other items: lower-case GUID, login user and current
                    // time set after FillModel.
                    Tb_Duty_HandoverMaterial.ID = Guid.NewGuid().ToString().ToLower();
                    Tb_Duty_HandoverMaterial.AddUserID = Bp.LoginUserCode;
                    Tb_Duty_HandoverMaterial.AddTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetInsertSql<Model.Duty.Tb_Duty_HandoverMaterial>(Tb_Duty_HandoverMaterial, "Tb_Duty_HandoverMaterial");
                }
                else//修改
                {
                    Tb_Duty_HandoverMaterial.UpdateUserID = Bp.LoginUserCode;
                    Tb_Duty_HandoverMaterial.UpdateTime = DateTime.Now;
                    // Only the name, order and remark are editable here. Headquarters materials
                    // carry no quantity column in this update, unlike project materials.
                    sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_HandoverMaterial>(Tb_Duty_HandoverMaterial, "Tb_Duty_HandoverMaterial", "ID", "", "Sort,HandoverMaterialName,Remark,UpdateUserID,UpdateTime");
                }

                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, Tb_Duty_HandoverMaterial.ID.ToString());
        }

        /// <summary>
        /// 删除值班物资
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelHeadquartersHandoverMaterial(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;

            Model.Duty.Tb_Duty_HandoverMaterial Tb_Duty_HandoverMaterial = new Model.Duty.Tb_Duty_HandoverMaterial();
            try
            {
                AppGlobal.FillModel(dr, Tb_Duty_HandoverMaterial);
                // Soft delete with the same three columns as the other headquarters items.
                Tb_Duty_HandoverMaterial.DelUserID = Bp.LoginUserCode;
                Tb_Duty_HandoverMaterial.DelTime = DateTime.Now;
                Tb_Duty_HandoverMaterial.IsDelete = 1;

                sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_HandoverMaterial>(Tb_Duty_HandoverMaterial, "Tb_Duty_HandoverMaterial", "ID", "", "DelUserID,DelTime,IsDelete");
                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);


            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, "");
        }

        /// <summary>
        /// 查询项目模板设置数据
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SearchProjectTemplateSet(DataRow dr)
        {
            // Filters by OrganCode, CommId, RoleName and ID. Paging comes from page and rows, and
            // the view is sorted by Sort with flag 1.
            string SQL = Help.GetSqlParamSplicing(dr, new string[,]{
                { "OrganCode","="},
                { "CommId","="},
                { "RoleName","like"},
                { "ID","="},

            });
            int totalProperty = 0;
            int totalCount = 0;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalProperty, out totalCount, SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 1, "View_Duty_Tb_Duty_ProjectTemplate", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 保存项目模板
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveProjectTemplateSet(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;
            Model.Duty.Tb_Duty_ProjectTemplate Tb_Duty_ProjectTemplate = new Model.Duty.Tb_Duty_ProjectTemplate();
            try
            {
                // Both branches hand every template field to a stored procedure instead of
                // generated SQL. Success is read from the procedure's result column.
                string OpType = dr["OpType"].ToString().ToLower();
                AppGlobal.FillModel(dr, Tb_Duty_ProjectTemplate);
                if (OpType == "add")//新增
                {
                    // The GUID is set before the parameters are built, so the procedure and the
                    // final ResultMsg get the same ID.
                    Tb_Duty_ProjectTemplate.ID = Guid.NewGuid().ToString().ToLower();
                    SqlParameter[] spc = new SqlParameter[]{      
                    new SqlParameter("@ID",Tb_Duty_ProjectTemplate.ID), 
                    new SqlParameter("@Sort",Tb_Duty_ProjectTemplate.Sort), 
                    new SqlParameter("@CommID",Tb_Duty_ProjectTemplate.CommID),
                    new SqlParameter("@SysRoleCode",Tb_Duty_ProjectTemplate.SysRoleCode),
                    new SqlParameter("@RoleCode",Tb_Duty_ProjectTemplate.RoleCode),
                    new SqlParameter("@DutyPoint",Tb_Duty_ProjectTemplate.DutyPoint),
                    new SqlParameter("@IsNormalHandoverPhotograph",Tb_Duty_ProjectTemplate.IsNormalHandoverPhotograph),
                    new SqlParameter("@IsAbnormalHandoverPhotograph",Tb_Duty_ProjectTemplate.IsAbnormalHandoverPhotograph),
                    new SqlParameter("@ChangeShiftsSendRoleCode",Tb_Duty_ProjectTemplate.ChangeShiftsSendRoleCode),
                    new SqlParameter("@AbnormalAduditRoleCode",Tb_Duty_ProjectTemplate.AbnormalAduditRoleCode),
                    new SqlParameter("@Remark",Tb_Duty_ProjectTemplate.Remark),  
                    new SqlParameter("@AddUserID",Bp.LoginUserCode),
                    new SqlParameter("@AddTime",DateTime.Now)
                    };

                    DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedureEQ("Proc_Duty_Tb_Duty_ProjectTemplate_Add", spc, "dataset").Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        retState = AppGlobal.StrToInt(dt.Rows[0]["result"].ToString());
                    }
                }
                else//修改
                {
                    // Edit passes the row's ID with the same field set as add, but with update
                    // stamps in place of add stamps.
                    SqlParameter[] spc = new SqlParameter[]{      
                    new SqlParameter("@ID",Tb_Duty_ProjectTemplate.ID), 
                    new SqlParameter("@Sort",Tb_Duty_ProjectTemplate.Sort), 
                    new SqlParameter("@CommID",Tb_Duty_ProjectTemplate.CommID),
                    new SqlParameter("@SysRoleCode",Tb_Duty_ProjectTemplate.SysRoleCode),
                    new SqlParameter("@RoleCode",Tb_Duty_ProjectTemplate.RoleCode), 
                    new SqlParameter("@DutyPoint",Tb_Duty_ProjectTemplate.DutyPoint),
                    new SqlParameter("@IsNormalHandoverPhotograph",Tb_Duty_ProjectTemplate.IsNormalHandoverPhotograph),
                    new SqlParameter("@IsAbnormalHandoverPhotograph",Tb_Duty_ProjectTemplate.IsAbnormalHandoverPhotograph),
                    new SqlParameter("@ChangeShiftsSendRoleCode",Tb_Duty_ProjectTemplate.ChangeShiftsSendRoleCode),
                    new SqlParameter("@AbnormalAduditRoleCode",Tb_Duty_ProjectTemplate.AbnormalAduditRoleCode),
                    new SqlParameter("@Remark",Tb_Duty_ProjectTemplate.Remark),   
                    new SqlParameter("@UpdateUserID",Bp.LoginUserCode),
                    new SqlParameter("@UpdateTime",DateTime.Now)  
                    };

                    DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedureEQ("Proc_Duty_Tb_Duty_ProjectTemplate_Update", spc, "dataset").Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        retState = AppGlobal.StrToInt(dt.Rows[0]["result"].ToString());
                    }
                }
            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, Tb_Duty_ProjectTemplate.ID.ToString());
        }

        /// <summary>
        /// 删除项目模板
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelProjectTemplate(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;
            Model.Duty.Tb_Duty_ProjectTemplate Tb_Duty_ProjectTemplate = new Model.Duty.Tb_Duty_ProjectTemplate();
            try
            {
                AppGlobal.FillModel(dr, Tb_Duty_ProjectTemplate);
                // The procedure is given the template ID, the login user and the time. Whether
                // linked items go too is up to the procedure.
                SqlParameter[] spc = new SqlParameter[]{      
                    new SqlParameter("@ID",Tb_Duty_ProjectTemplate.ID), 
                    new SqlParameter("@DelUserId",Bp.LoginUserCode),
                    new SqlParameter("@DelTime",DateTime.Now) 
                    };

                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedureEQ("Proc_Duty_Tb_Duty_ProjectTemplate_Delete", spc, "dataset").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    retState = AppGlobal.StrToInt(dt.Rows[0]["result"].ToString());
                }
            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, "");
        }

        /// <summary>
        /// 查询项目登记值班事项页面数据
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SearchProjectDutyRegistration(DataRow dr)
        {
            string SQL = Help.GetSqlParamSplicing(dr, new string[,]{
                { "RoleName","like"},
                { "ID","="},

            });
            // ProjectTemplateID is always appended and must be present in the row. An empty value
            // matches only items with an empty template ID.
            SQL = SQL + " and ProjectTemplateID='" + dr["ProjectTemplateID"].ToString().Replace("'", "''") + "'";
            int totalProperty = 0;
            int totalCount = 0;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalProperty, out totalCount, SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 1, "View_Duty_Tb_Duty_ProjectDutyRegister", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }


        /// <summary>
        /// 保存项目事项
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveProjectDutyRegistration(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;
            Model.Duty.Tb_Duty_ProjectDutyRegister Tb_Duty_ProjectDutyRegister = new Model.Duty.Tb_Duty_ProjectDutyRegister();
            try
            {
                string OpType = dr["OpType"].ToString().ToLower();
                AppGlobal.FillModel(dr, Tb_Duty_ProjectDutyRegister);
                if (OpType == "add")//新增
                {
                    // Same add pattern as the headquarters items: lower-case GUID, the login user
                    // and the current time, written by generated insert SQL.
                    Tb_Duty_ProjectDutyRegister.ID = Guid.NewGuid().ToString().ToLower();
                    Tb_Duty_ProjectDutyRegister.AddUserID = Bp.LoginUserCode;
                    Tb_Duty_ProjectDutyRegister.AddTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetInsertSql<Model.Duty.Tb_Duty_ProjectDutyRegister>(Tb_Duty_ProjectDutyRegister, "Tb_Duty_ProjectDutyRegister");
                }
                else//修改
                {
                    Tb_Duty_ProjectDutyRegister.UpdateUserID = Bp.LoginUserCode;
                    Tb_Duty_ProjectDutyRegister.UpdateTime = DateTime.Now;
                    // The column list matches the headquarters duty-item edit. The template link
                    // stays fixed after creation.
                    sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_ProjectDutyRegister>(Tb_Duty_ProjectDutyRegister, "Tb_Duty_ProjectDutyRegister", "ID", "", "Sort,DutyRegister,GuidelinesForWork,IsMustFill,Remark,UpdateUserID,UpdateTime");
                }

                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);


            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, Tb_Duty_ProjectDutyRegister.ID.ToString());
        }

        /// <summary>
        /// 删除项目事项
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelProjectDutyRegistration(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;

            Model.Duty.Tb_Duty_ProjectDutyRegister Tb_Duty_ProjectDutyRegister = new Model.Duty.Tb_Duty_ProjectDutyRegister();
            try
            {

                AppGlobal.FillModel(dr, Tb_Duty_ProjectDutyRegister);
                // Soft delete by ID, written through the same three-column update as the
                // headquarters items.
                Tb_Duty_ProjectDutyRegister.DelUserID = Bp.LoginUserCode;
                Tb_Duty_ProjectDutyRegister.DelTime = DateTime.Now;
                Tb_Duty_ProjectDutyRegister.IsDelete = 1;

                sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_ProjectDutyRegister>(Tb_Duty_ProjectDutyRegister, "Tb_Duty_ProjectDutyRegister", "ID", "", "DelUserID,DelTime,IsDelete");
                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);


            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, "");
        }

        /// <summary>
        /// 查询项目登记值班交接项页面数据
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SearchProjectHandoverRegistration(DataRow dr)
        {
            string SQL = Help.GetSqlParamSplicing(dr, new string[,]{
                { "RoleName","like"},
                { "ID","="},

            });
            // Lists the handover items of one project template, the ProjectTemplateID column being
            // required as in the duty-item search.
            SQL = SQL + " and ProjectTemplateID='" + dr["ProjectTemplateID"].ToString().Replace("'", "''") + "'";
            int totalProperty = 0;
            int totalCount = 0;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalProperty, out totalCount, SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 1, "View_Duty_Tb_Duty_ProjectHandoverRegister", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 保存项目交接项
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveProjectHandoverRegistration(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;
            Model.Duty.Tb_Duty_ProjectHandoverRegister Tb_Duty_ProjectHandoverRegister = new Model.Duty.Tb_Duty_ProjectHandoverRegister();
            try
            {
                string OpType = dr["OpType"].ToString().ToLower();
                AppGlobal.FillModel(dr, Tb_Duty_ProjectHandoverRegister);
                if (OpType == "add")//新增
                {
                    // New lower-case GUID with add stamps, inserted through generated SQL.
                    Tb_Duty_ProjectHandoverRegister.ID = Guid.NewGuid().ToString().ToLower();
                    Tb_Duty_ProjectHandoverRegister.AddUserID = Bp.LoginUserCode;
                    Tb_Duty_ProjectHandoverRegister.AddTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetInsertSql<Model.Duty.Tb_Duty_ProjectHandoverRegister>(Tb_Duty_ProjectHandoverRegister, "Tb_Duty_ProjectHandoverRegister");
                }
                else//修改
                {
                    Tb_Duty_ProjectHandoverRegister.UpdateUserID = Bp.LoginUserCode;
                    Tb_Duty_ProjectHandoverRegister.UpdateTime = DateTime.Now;
                    // Only text, guidance, order, must-fill flag, remark and update stamps change
                    // on edit.
                    sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_ProjectHandoverRegister>(Tb_Duty_ProjectHandoverRegister, "Tb_Duty_ProjectHandoverRegister", "ID", "", "Sort,HandoverRegister,GuidelinesForWork,IsMustFill,Remark,UpdateUserID,UpdateTime");
                }

                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, Tb_Duty_ProjectHandoverRegister.ID.ToString());
        }

        /// <summary>
        /// 删除项目交接项
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelProjectHandoverRegistration(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;

            Model.Duty.Tb_Duty_ProjectHandoverRegister Tb_Duty_ProjectHandoverRegister = new Model.Duty.Tb_Duty_ProjectHandoverRegister();
            try
            {

                AppGlobal.FillModel(dr, Tb_Duty_ProjectHandoverRegister);
                // Soft delete marking IsDelete=1 with deleter and time, leaving the item's other
                // data in place.
                Tb_Duty_ProjectHandoverRegister.DelUserID = Bp.LoginUserCode;
                Tb_Duty_ProjectHandoverRegister.DelTime = DateTime.Now;
                Tb_Duty_ProjectHandoverRegister.IsDelete = 1;

                sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_ProjectHandoverRegister>(Tb_Duty_ProjectHandoverRegister, "Tb_Duty_ProjectHandoverRegister", "ID", "", "DelUserID,DelTime,IsDelete");
                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);


            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, "");
        }

        /// <summary>
        /// 查询项目登记值班物资页面数据
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SearchProjectHandoverMaterial(DataRow dr)
        {
            string SQL = Help.GetSqlParamSplicing(dr, new string[,]{
                { "RoleName","like"},
                { "ID","="},

            });
            // Lists the materials of one project template, and ProjectTemplateID must be present
            // in the row.
            SQL = SQL + " and ProjectTemplateID='" + dr["ProjectTemplateID"].ToString().Replace("'", "''") + "'";
            int totalProperty = 0;
            int totalCount = 0;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalProperty, out totalCount, SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 1, "View_Duty_Tb_Duty_ProjectHandoverMaterial", "ID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 保存项目物资
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveProjectHandoverMaterial(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;
            Model.Duty.Tb_Duty_ProjectHandoverMaterial Tb_Duty_ProjectHandoverMaterial = new Model.Duty.Tb_Duty_ProjectHandoverMaterial();
            try
            {
                string OpType = dr["OpType"].ToString().ToLower();
                AppGlobal.FillModel(dr, Tb_Duty_ProjectHandoverMaterial);
                if (OpType == "add")//新增
                {
                    // New lower-case GUID with add stamps. The quantity is whatever FillModel took
                    // from the row and may be empty.
                    Tb_Duty_ProjectHandoverMaterial.ID = Guid.NewGuid().ToString().ToLower();
                    Tb_Duty_ProjectHandoverMaterial.AddUserID = Bp.LoginUserCode;
                    Tb_Duty_ProjectHandoverMaterial.AddTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetInsertSql<Model.Duty.Tb_Duty_ProjectHandoverMaterial>(Tb_Duty_ProjectHandoverMaterial, "Tb_Duty_ProjectHandoverMaterial");
                }
                else//修改
                {
                    Tb_Duty_ProjectHandoverMaterial.UpdateUserID = Bp.LoginUserCode;
                    Tb_Duty_ProjectHandoverMaterial.UpdateTime = DateTime.Now;
                    // HandoverMaterialNum is editable here. checkProjectIsOk refuses a template
                    // while any of its non-deleted materials still has this quantity empty.
                    sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_ProjectHandoverMaterial>(Tb_Duty_ProjectHandoverMaterial, "Tb_Duty_ProjectHandoverMaterial", "ID", "", "Sort,HandoverMaterialName,HandoverMaterialNum,Remark,UpdateUserID,UpdateTime");
                }

                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, Tb_Duty_ProjectHandoverMaterial.ID.ToString());
        }

        /// <summary>
        /// 删除项目物资
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string DelProjectHandoverMaterial(DataRow dr)
        {
            int retState = 0;
            string ErrorMessage = string.Empty;
            string sql = string.Empty;

            Model.Duty.Tb_Duty_ProjectHandoverMaterial Tb_Duty_ProjectHandoverMaterial = new Model.Duty.Tb_Duty_ProjectHandoverMaterial();
            try
            {
                AppGlobal.FillModel(dr, Tb_Duty_ProjectHandoverMaterial);
                // Soft delete. A deleted material no longer blocks checkProjectIsOk, because that
                // check skips rows with IsDelete=1.
                Tb_Duty_ProjectHandoverMaterial.DelUserID = Bp.LoginUserCode;
                Tb_Duty_ProjectHandoverMaterial.DelTime = DateTime.Now;
                Tb_Duty_ProjectHandoverMaterial.IsDelete = 1;

                sql = SqlBuilderHelper.GetUpdateSql<Model.Duty.Tb_Duty_ProjectHandoverMaterial>(Tb_Duty_ProjectHandoverMaterial, "Tb_Duty_ProjectHandoverMaterial", "ID", "", "DelUserID,DelTime,IsDelete");
                retState = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);


            }
            catch (System.Exception ex)
            {
                ErrorMessage = ex.Message;
            }
            return ResultMsg(retState > 0, ErrorMessage, "");
        }
    }
}
