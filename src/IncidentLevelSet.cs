/*
 * Dispatches string-named grid operations for incident settings (task levels, task-level reasons
 * with their roles, three kinds of contract records, a company list, and shared or per-CommID
 * usual info) to private handlers that read their arguments from the first row of the incoming
 * DataTable. Get handlers build a SQL where fragment from optional search columns, call a paged
 * query on a business-rule object and hand the rows plus the out record count to
 * JSONHelper.DataTableToEasyUiJson. Save handlers treat an empty key as an insert under a new GUID
 * and anything else as an update. For contract saves they then replace child rows by deleting all
 * rows for the contract and inserting one per comma-separated item. Save and delete handlers
 * return "true|message" or "false|" plus the exception text. Each database call creates a new
 * BusinessRule object from Bp.LoginSQLConnStr, and the class declares no fields, so nothing is
 * kept between calls.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;
namespace Libraries
{
    /// <summary>
    /// Handlers here are private, so Operate is the only way in; a new operation needs both a
    /// method and a case label in Operate.
    /// </summary>
    public class IncidentLevelSet : PubInfo
    {
        /// <summary>
        /// Data.Rows[0] is read before the switch and outside any try block, so an empty table
        /// throws IndexOutOfRangeException out of Operate itself. This happens even for operations
        /// whose handler would otherwise catch errors.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string json = "";
            EasyUiTree makeTree = new EasyUiTree();
            DataSet ds = new DataSet();

            DataRow row = Data.Rows[0];
            StringBuilder strBuilder = new StringBuilder();

            // Case labels are matched exactly and case-sensitively. An OpType not listed falls
            // through the switch, so json stays "" and the caller gets an empty string, not a
            // false| result.
            switch (OpType)
            {
                #region 任务级别
                case "GetTaskLevelBrowerData":
                    json = GetTaskLevelBrowerData(Data); break;
                case "SaveTaskLevelBrowerData":
                    json = SaveTaskLevelBrowerData(Data); break;
                case "DeleteReasonGeneralBrowerData":
                    json = DeleteTaskLevelBrowerData(Data); break;


                case "GetTaskLevelMainBrowerData":
                    json = GetTaskLevelMainBrowerData(Data); break;
                case "SaveTaskLevelMainBrowerData":
                    json = SaveTaskLevelMainBrowerData(Data); break;
                case "DeleteTaskLevelMainBrowerData":
                    json = DeleteTaskLevelMainBrowerData(Data); break;
                #endregion
                #region 类别管理
                case "GetContractRelationData":
                    json = GetContractRelationData(Data); break;
                case "SaveContractRelationData":
                    json = SaveContractRelationData(Data); break;
                case "DeleteContractRelationData":
                    json = DeleteContractRelationData(Data); break;

                case "GetContractRelationProData":
                    json = GetContractRelationProData(Data); break;
                case "SaveContractRelationProData":
                    json = SaveContractRelationProData(Data); break;
                case "DeleteContractRelationProData":
                    json = DeleteContractRelationProData(Data); break;

                case "GetContractRelationBuildData":
                    json = GetContractRelationBuildData(Data); break;
                case "SaveContractRelationBuildData":
                    json = SaveContractRelationBuildData(Data); break;
                case "DeleteContractRelationBuildData":
                    json = DeleteContractRelationBuildData(Data); break;
                #endregion
                #region 三违单位管理
                case "GetThreeCompanyBrowseData":
                    json = GetThreeCompanyBrowseData(Data); break;
                case "SaveThreeCompanyBrowseData":
                    json = SaveThreeCompanyBrowseData(Data); break;
                case "DeleteThreeCompanyBrowseData":
                    json = DeleteThreeCompanyBrowseData(Data); break;
                #endregion
                #region 常用信息
                case "GetUsualInfoData":
                    json = GetUsualInfoData(Data); break;
                case "SaveUsualInfoData":
                    json = SaveUsualInfoData(Data); break;
                case "DeleteUsualInfoData":
                    json = DeleteUsualInfoData(Data); break;

                case "GetCommUsualInfoData":
                    json = GetCommUsualInfoData(Data); break;
                case "SaveCommUsualInfoData":
                    json = SaveCommUsualInfoData(Data); break;
                case "DeleteCommUsualInfoData":
                    json = DeleteCommUsualInfoData(Data); break;
                    #endregion

            }
            return json;
        }

        #region  任务级别
        /// <summary>
        ///  任务级别
        /// </summary>
        private string GetTaskLevelBrowerData(DataTable Data)
        {
            // The Get handlers have no try block. A missing page or rows column, a DBNull page
            // cell or a non-numeric value throws to Operate's caller instead of being turned into
            // a false| string.
            DataRow row = Data.Rows[0];
            string TaskType = "";
            // The column is checked before reading because indexing a DataRow by a name the table
            // lacks throws ArgumentException. An absent search column therefore just means no
            // filter.
            if (Data.Columns.Contains("SeaTaskType"))
            {
                TaskType = row["SeaTaskType"].ToString();
            }

            string where = "";
            // Single quotes are doubled so the value stays inside the SQL literal: a'b becomes
            // a''b. The fragment starts with "and" and is passed whole as the where argument of
            // the paging call.
            if (TaskType != "")
            {
                where = where + " and TaskType='" + TaskType.Replace("'", "''") + "'";
            }


            int pages = 0;
            int RecordCount;
            // page is converted straight from the cell while rows goes through ToString first, so
            // both must hold whole numbers such as "2" and "20". RecordCount comes back through
            // the out parameter and is passed to the JSON helper together with the page of rows.
            DataTable dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Incident_TaskLevel_CutPage(out pages, out RecordCount, where, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()));
            string json = JSONHelper.DataTableToEasyUiJson(RecordCount, dt);
            return json;
        }

        private string SaveTaskLevelBrowerData(DataTable Data)
        {

            // The default message assumes an edit. It is replaced by the insert message when the
            // key is empty. Any exception replaces it with "false|" plus E.ToString(), which
            // includes the exception type, message and stack trace.
            string errInfo = "true|编辑成功";
            try
            {
                DataRow row = Data.Rows[0];
                string TaskCode = "";
                if (Data.Columns.Contains("TaskCode"))
                {
                    TaskCode = row["TaskCode"].ToString();
                }

                // An empty or missing TaskCode selects insert with a fresh GUID string, such as a
                // 36-character hyphenated value. A DBNull cell also lands here because
                // DBNull.ToString() returns "". Any other value updates the record with that code.
                string mode = "edite";
                if (string.IsNullOrEmpty(TaskCode))
                {
                    mode = "insert";
                    TaskCode = Guid.NewGuid().ToString();
                    errInfo = "true|新增成功";
                }

                string TaskType = "";
                if (Data.Columns.Contains("TaskType"))
                {
                    TaskType = row["TaskType"].ToString();
                }
                string TaskSort = "";
                if (Data.Columns.Contains("TaskSort"))
                {
                    TaskSort = row["TaskSort"].ToString();
                }

                string TaskName = "";
                if (Data.Columns.Contains("TaskName"))
                {
                    TaskName = row["TaskName"].ToString();
                }

                string Memo = "";
                if (Data.Columns.Contains("Memo"))
                {
                    Memo = row["Memo"].ToString();
                }

                // The record is filled the same way for both modes. TaskSort is converted with
                // AppGlobal.StrToInt, and IsDelete is set to 0 on both paths.
                DBComTables.Incident.TbIncidentTaskLevel mod = new DBComTables.Incident.TbIncidentTaskLevel();
                mod.TaskCode = TaskCode;
                mod.TaskType = TaskType;
                mod.TaskSort = AppGlobal.StrToInt(TaskSort);
                mod.TaskName = TaskName;
                mod.Memo = Memo;
                mod.IsDelete = 0;


                // mode only ever holds "insert" or "edite", so exactly one of the two calls runs.
                // mod is passed by ref to whichever call runs.
                switch (mode)
                {
                    case "insert":
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Incident_TaskLevel_Insert(ref mod);
                        break;
                    case "edite":
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Incident_TaskLevel_Update(ref mod);
                        break;
                }

            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }

        private string DeleteTaskLevelBrowerData(DataTable Data)
        {
            string errInfo = "true|删除成功";
            try
            {
                // If the TaskCode column is absent, an empty string is passed to
                // Incident_TaskLevel_Delete. What that matches is decided by the delete call.
                DataRow row = Data.Rows[0];

                string TaskCode = "";
                if (Data.Columns.Contains("TaskCode"))
                {
                    TaskCode = row["TaskCode"].ToString();
                }

                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Incident_TaskLevel_Delete(TaskCode);

            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }

        /// <summary>
        ///  任务级别原因对应
        /// </summary>
        private string GetTaskLevelMainBrowerData(DataTable Data)
        {
            // Lists task-level reason rows through Incident_TaskLevelReason_CutPage, with the same
            // page, rows and error behaviour as GetTaskLevelBrowerData.
            DataRow row = Data.Rows[0];
            string TaskType = "";
            if (Data.Columns.Contains("SeaTaskType"))
            {
                TaskType = row["SeaTaskType"].ToString();
            }

            string where = "";
            // With a SeaTaskType value, only that TaskType is matched. Without one, the listing is
            // limited to TaskType '0' and '1', so a filter value outside those two can still
            // return rows that the unfiltered view never shows.
            if (TaskType != "")
            {
                where = where + " and TaskType='" + TaskType.Replace("'", "''") + "'";
            }
            else
            {
                where += " and TaskType in ('0','1')";
            }

            int pages = 0;
            int RecordCount;
            DataTable dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Incident_TaskLevelReason_CutPage(out pages, out RecordCount, where, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()));
            string json = JSONHelper.DataTableToEasyUiJson(RecordCount, dt);
            return json;
        }

        private string SaveTaskLevelMainBrowerData(DataTable Data)
        {

            // This follows the same insert-or-update pattern as SaveTaskLevelBrowerData, but it is
            // keyed on RdCode and ends with a role rewrite.
            string errInfo = "true|编辑成功";
            try
            {
                DataRow row = Data.Rows[0];
                string RdCode = "";
                if (Data.Columns.Contains("RdCode"))
                {
                    RdCode = row["RdCode"].ToString();
                }

                // An empty or missing RdCode selects insert. The new GUID is put into RdCode
                // before SaveRole runs, so the role rows are linked to the same code as the new
                // reason row.
                string mode = "edite";
                if (string.IsNullOrEmpty(RdCode))
                {
                    mode = "insert";
                    RdCode = Guid.NewGuid().ToString();
                    errInfo = "true|新增成功";
                }

                string TaskCode = "";
                if (Data.Columns.Contains("TaskCode"))
                {
                    TaskCode = row["TaskCode"].ToString();
                }
                string TaskHours = "";
                if (Data.Columns.Contains("TaskHours"))
                {
                    TaskHours = row["TaskHours"].ToString();
                }
                string Memo = "";
                if (Data.Columns.Contains("Memo"))
                {
                    Memo = row["Memo"].ToString();
                }
                // TaskRoleCode is not stored on the reason record itself. It is only handed to
                // SaveRole, which turns it into separate role rows.
                string TaskRoleCode = "";
                if (Data.Columns.Contains("TaskRoleCode"))
                {
                    TaskRoleCode = row["TaskRoleCode"].ToString();
                }

                // TaskHours is converted with AppGlobal.StrToInt, and IsDelete is set to 0 on both
                // insert and update.
                DBComTables.Incident.TbIncidentTaskLevelReason mod = new DBComTables.Incident.TbIncidentTaskLevelReason();
                mod.RdCode = RdCode;
                mod.TaskCode = TaskCode;
                mod.TaskHours = AppGlobal.StrToInt(TaskHours);
                mod.IsDelete = 0;
                mod.Memo = Memo;

                // Both branches call SaveRole with the same arguments after the reason row is
                // written, so every save rewrites the role list. If SaveRole throws, the catch
                // still reports false even though the insert or update call above has already
                // returned.
                switch (mode)
                {
                    case "insert":
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Incident_TaskLevelReason_Insert(ref mod);
                        SaveRole(RdCode, TaskRoleCode);//更新编辑角色
                        break;
                    case "edite":
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Incident_TaskLevelReason_Update(ref mod);
                        SaveRole(RdCode, TaskRoleCode);//更新编辑角色
                        break;
                }

            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }

        private string DeleteTaskLevelMainBrowerData(DataTable Data)
        {
            string errInfo = "true|删除成功";
            try
            {
                // Only the reason row is passed to Incident_TaskLevelReason_Delete. The role rows
                // written by SaveRole are not touched here.
                DataRow row = Data.Rows[0];

                string RdCode = "";
                if (Data.Columns.Contains("RdCode"))
                {
                    RdCode = row["RdCode"].ToString();
                }

                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Incident_TaskLevelReason_Delete(RdCode);

            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }

        #region 登陆角色对应
        /// <summary> 更新登陆角色对应 </summary>
        private void SaveRole(string RdCode, string TaskRoleCode)
        {
            // Role rows are replaced rather than merged: every role row for RdCode is removed
            // first, then one row is inserted per comma-separated item. For "r1,r2" that gives two
            // rows, each with its own new LRCode GUID. An empty TaskRoleCode leaves the reason
            // with no role rows at all.
            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Incident_TaskLevelRole_DeleteALL(RdCode);
            if (TaskRoleCode != "")
            {
                // Items are used exactly as split, with no trimming, so "r1, r2" stores " r2" with
                // its leading space.
                string[] list = TaskRoleCode.Split(',');
                foreach (string str in list)
                {
                    DBComTables.Incident.TbIncidentTaskLevelRole mod = new DBComTables.Incident.TbIncidentTaskLevelRole();
                    mod.LRCode = Guid.NewGuid().ToString();
                    mod.RdCode = RdCode;
                    mod.RoleCode = str;
                    mod.IsDelete = 0;
                    new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Incident_TaskLevelRole_Insert(ref mod);
                }
            }
        }
        #endregion


        #endregion

        #region  类别管理
        /// <summary>
        ///  公司级类别管理
        /// </summary>
        private string GetContractRelationData(DataTable Data)
        {
            // Lists contract records for the fixed TypeCode 'JT'. GetContractRelationProData and
            // GetContractRelationBuildData use the same Contract_CutPage call and differ only in
            // the TypeCode literal and their extra filters.
            DataRow row = Data.Rows[0];
            string SeaContractType = "";
            if (Data.Columns.Contains("SeaContractType"))
            {
                SeaContractType = row["SeaContractType"].ToString();
            }

            // The TypeCode condition is always present. The ContractType filter is a substring
            // match: the value passed through AppGlobal.ChkStr is wrapped in % on both sides of a
            // LIKE.
            string where = " AND TypeCode='JT' ";
            if (SeaContractType != "")
            {
                where = where + " And ContractType like '%" + AppGlobal.ChkStr(SeaContractType) + "%'";
            }


            int pages = 0;
            int RecordCount;
            DataTable dt = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Contract_CutPage(out pages, out RecordCount, where, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()));
            string json = JSONHelper.DataTableToEasyUiJson(RecordCount, dt);
            return json;
        }

        private string SaveContractRelationData(DataTable Data)
        {

            // The mode choice and the message handling match the other save handlers. Here the key
            // is ContractCode, and a new GUID becomes the code that the child reason rows are
            // linked to below.
            string errInfo = "true|编辑成功";
            try
            {
                DataRow row = Data.Rows[0];
                string ContractCode = "";
                if (Data.Columns.Contains("ContractCode"))
                {
                    ContractCode = row["ContractCode"].ToString();
                }

                string mode = "edite";
                if (string.IsNullOrEmpty(ContractCode))
                {
                    mode = "insert";
                    ContractCode = Guid.NewGuid().ToString();
                    errInfo = "true|新增成功";
                }

                string ContractType = "";
                if (Data.Columns.Contains("ContractType"))
                {
                    ContractType = row["ContractType"].ToString();
                }
                string ReasonCodeList = "";
                if (Data.Columns.Contains("ReasonCodeList"))
                {
                    ReasonCodeList = row["ReasonCodeList"].ToString();
                }


                // TypeCode is written as "JT" on every save, so a record saved through this
                // handler always lands in this listing. OprUser and OprDate are stamped on both
                // insert and update. DateTime.Now.ToString() uses the server's current culture, so
                // the stored text format depends on that setting.
                DBComTables.Incident.TbIncidentContract mod = new DBComTables.Incident.TbIncidentContract();
                mod.ContractCode = ContractCode;
                mod.TypeCode = "JT";
                mod.ContractType = ContractType;
                mod.OprUser = Bp.LoginUserCode;
                mod.OprDate = DateTime.Now.ToString();

                switch (mode)
                {
                    case "insert":
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ContractInsert(ref mod);
                        break;
                    case "edite":
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ContractUpdate(ref mod);
                        break;
                }

                // Reason links are replaced, not merged: Incident_Delete clears the links for this
                // ContractCode, then each non-empty item gets a new row. For "a,,b" the split
                // gives "a", "", "b", and two rows are inserted. An empty ReasonCodeList leaves
                // the contract with no reason links.
                string strReasonCodeList = ReasonCodeList;
                // One rcmod object is reused for every insert. Its ContractCode, ReasonCode and
                // RdCode are overwritten each time, and RdCode gets a new GUID per row.
                DBComTables.Incident.TbIncidentContractReason rcmod = new DBComTables.Incident.TbIncidentContractReason();
                new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Delete(ContractCode);
                string[] ReasonCodeListItems = strReasonCodeList.Split(',');

                for (int i = 0; i < ReasonCodeListItems.Length; i++)
                {
                    if (ReasonCodeListItems[i] != "")
                    {
                        rcmod.ContractCode = ContractCode;
                        rcmod.ReasonCode = ReasonCodeListItems[i].ToString();
                        rcmod.RdCode = Guid.NewGuid().ToString();
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ContractReasonInsert(ref rcmod);
                    }

                }
            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }

        private string DeleteContractRelationData(DataTable Data)
        {
            string errInfo = "true|删除成功";
            try
            {
                // Only the contract row is passed to ContractDelete, with an empty code if the
                // column is absent. The reason links written by the save are not deleted here.
                DataRow row = Data.Rows[0];

                string ContractCode = "";
                if (Data.Columns.Contains("ContractCode"))
                {
                    ContractCode = row["ContractCode"].ToString();
                }

                new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ContractDelete(ContractCode);

            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }


        /// <summary>
        ///  项目部级类别管理
        /// </summary>
        private string GetContractRelationProData(DataTable Data)
        {
            // This variant lists TypeCode 'XM' records and adds an optional exact CommID match to
            // the ContractType substring filter.
            DataRow row = Data.Rows[0];
            string SeaCommID = "";
            if (Data.Columns.Contains("SeaCommID"))
            {
                SeaCommID = row["SeaCommID"].ToString();
            }

            string SeaContractType = "";
            if (Data.Columns.Contains("SeaContractType"))
            {
                SeaContractType = row["SeaContractType"].ToString();
            }

            // SeaCommID is compared as a quoted string literal after AppGlobal.ChkStr, even though
            // the save stores CommID as a number from AppGlobal.StrToInt.
            string where = " AND TypeCode='XM'";
            if (SeaCommID != "")
            {
                where = where + " And CommID = '" + AppGlobal.ChkStr(SeaCommID) + "'";
            }
            if (SeaContractType != "")
            {
                where = where + " And ContractType like '%" + AppGlobal.ChkStr(SeaContractType) + "%'";
            }


            int pages = 0;
            int RecordCount;
            DataTable dt = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Contract_CutPage(out pages, out RecordCount, where, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()));
            string json = JSONHelper.DataTableToEasyUiJson(RecordCount, dt);
            return json;
        }

        private string SaveContractRelationProData(DataTable Data)
        {

            // This is the same save flow as SaveContractRelationData, except that the record is
            // tagged "XM" and also carries a CommID.
            string errInfo = "true|编辑成功";
            try
            {
                DataRow row = Data.Rows[0];
                string ContractCode = "";
                if (Data.Columns.Contains("ContractCode"))
                {
                    ContractCode = row["ContractCode"].ToString();
                }

                string mode = "edite";
                if (string.IsNullOrEmpty(ContractCode))
                {
                    mode = "insert";
                    ContractCode = Guid.NewGuid().ToString();
                    errInfo = "true|新增成功";
                }

                string ContractType = "";
                if (Data.Columns.Contains("ContractType"))
                {
                    ContractType = row["ContractType"].ToString();
                }
                string ReasonCodeList = "";
                if (Data.Columns.Contains("ReasonCodeList"))
                {
                    ReasonCodeList = row["ReasonCodeList"].ToString();
                }

                string CommID = "";
                if (Data.Columns.Contains("CommID"))
                {
                    CommID = row["CommID"].ToString();
                }

                // CommID is converted with AppGlobal.StrToInt. The remaining fields, the fixed
                // type code and the operator stamp follow the 'JT' save.
                DBComTables.Incident.TbIncidentContract mod = new DBComTables.Incident.TbIncidentContract();
                mod.ContractCode = ContractCode;
                mod.CommID = AppGlobal.StrToInt(CommID);
                mod.TypeCode = "XM";
                mod.ContractType = ContractType;
                mod.OprUser = Bp.LoginUserCode;
                mod.OprDate = DateTime.Now.ToString();

                switch (mode)
                {
                    case "insert":
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ContractInsert(ref mod);
                        break;
                    case "edite":
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ContractUpdate(ref mod);
                        break;
                }

                // The reason-link replacement is the same delete-then-insert loop as in
                // SaveContractRelationData, and empty items are skipped the same way.
                string strReasonCodeList = ReasonCodeList;
                DBComTables.Incident.TbIncidentContractReason rcmod = new DBComTables.Incident.TbIncidentContractReason();
                new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Delete(ContractCode);
                string[] ReasonCodeListItems = strReasonCodeList.Split(',');

                for (int i = 0; i < ReasonCodeListItems.Length; i++)
                {
                    if (ReasonCodeListItems[i] != "")
                    {
                        rcmod.ContractCode = ContractCode;
                        rcmod.ReasonCode = ReasonCodeListItems[i].ToString();
                        rcmod.RdCode = Guid.NewGuid().ToString();
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ContractReasonInsert(ref rcmod);
                    }

                }
            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }

        private string DeleteContractRelationProData(DataTable Data)
        {
            string errInfo = "true|删除成功";
            try
            {
                // This runs the same ContractDelete call as the 'JT' handler. The key alone
                // decides which record goes, whatever its TypeCode.
                DataRow row = Data.Rows[0];

                string ContractCode = "";
                if (Data.Columns.Contains("ContractCode"))
                {
                    ContractCode = row["ContractCode"].ToString();
                }

                new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ContractDelete(ContractCode);

            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }




        /// <summary>
        ///  拒绝违章类别管理——楼栋
        /// </summary>
        private string GetContractRelationBuildData(DataTable Data)
        {
            // This variant lists TypeCode 'LD' records. It applies the ContractType substring
            // filter first and then the exact CommID match. The order only changes the text of the
            // where fragment.
            DataRow row = Data.Rows[0];
            string SeaCommID = "";
            if (Data.Columns.Contains("SeaCommID"))
            {
                SeaCommID = row["SeaCommID"].ToString();
            }
            string SeaContractType = "";
            if (Data.Columns.Contains("SeaContractType"))
            {
                SeaContractType = row["SeaContractType"].ToString();
            }

            string where = " AND TypeCode='LD'";
            if (SeaContractType != "")
            {
                where = where + " And ContractType like '%" + AppGlobal.ChkStr(SeaContractType) + "%'";
            }
            if (SeaCommID != "")
            {
                where = where + " And CommID = '" + AppGlobal.ChkStr(SeaCommID) + "'";
            }

            int pages = 0;
            int RecordCount;
            DataTable dt = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Contract_CutPage(out pages, out RecordCount, where, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()));
            string json = JSONHelper.DataTableToEasyUiJson(RecordCount, dt);
            return json;
        }

        private string SaveContractRelationBuildData(DataTable Data)
        {

            // This save writes the 'LD' record with ContractNum and Subcontractor, then replaces
            // two child sets in turn: reason links first, then build links.
            string errInfo = "true|编辑成功";
            try
            {
                DataRow row = Data.Rows[0];
                string ContractCode = "";
                if (Data.Columns.Contains("ContractCode"))
                {
                    ContractCode = row["ContractCode"].ToString();
                }

                string mode = "edite";
                if (string.IsNullOrEmpty(ContractCode))
                {
                    mode = "insert";
                    ContractCode = Guid.NewGuid().ToString();
                    errInfo = "true|新增成功";
                }

                string ContractType = "";
                if (Data.Columns.Contains("ContractType"))
                {
                    ContractType = row["ContractType"].ToString();
                }
                string ReasonCodeList = "";
                if (Data.Columns.Contains("ReasonCodeList"))
                {
                    ReasonCodeList = row["ReasonCodeList"].ToString();
                }

                string CommID = "";
                if (Data.Columns.Contains("CommID"))
                {
                    CommID = row["CommID"].ToString();
                }
                string ContractNum = "";
                if (Data.Columns.Contains("ContractNum"))
                {
                    ContractNum = row["ContractNum"].ToString();
                }
                string Subcontractor = "";
                if (Data.Columns.Contains("Subcontractor"))
                {
                    Subcontractor = row["Subcontractor"].ToString();
                }
                string BuildIDList = "";
                if (Data.Columns.Contains("BuildIDList"))
                {
                    BuildIDList = row["BuildIDList"].ToString();
                }


                // CommID goes through AppGlobal.StrToInt. ContractNum and Subcontractor are stored
                // as read, and missing columns give empty strings.
                DBComTables.Incident.TbIncidentContract mod = new DBComTables.Incident.TbIncidentContract();
                mod.ContractCode = ContractCode;
                mod.CommID = AppGlobal.StrToInt(CommID);
                mod.TypeCode = "LD";
                mod.ContractType = ContractType;
                mod.ContractNum = ContractNum;
                mod.Subcontractor = Subcontractor;
                mod.OprUser = Bp.LoginUserCode;
                mod.OprDate = DateTime.Now.ToString();

                switch (mode)
                {
                    case "insert":
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ContractInsert(ref mod);
                        break;
                    case "edite":
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ContractUpdate(ref mod);
                        break;
                }

                // The reason links are replaced exactly as in the other contract saves. This step
                // finishes before any build link is touched.
                string strReasonCodeList = ReasonCodeList;
                DBComTables.Incident.TbIncidentContractReason rcmod = new DBComTables.Incident.TbIncidentContractReason();
                new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Delete(ContractCode);
                string[] ReasonCodeListItems = strReasonCodeList.Split(',');

                for (int i = 0; i < ReasonCodeListItems.Length; i++)
                {
                    if (ReasonCodeListItems[i] != "")
                    {
                        rcmod.ContractCode = ContractCode;
                        rcmod.ReasonCode = ReasonCodeListItems[i].ToString();
                        rcmod.RdCode = Guid.NewGuid().ToString();
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ContractReasonInsert(ref rcmod);
                    }

                }

                // Build links are replaced the same way. ContractBuild_Delete clears all links for
                // the contract, then each non-empty item of BuildIDList is converted with
                // AppGlobal.StrToLong and inserted under a new CBCode GUID. If this step throws,
                // the reason links above are already rewritten while the caller receives a false|
                // result.
                string strBuildIDList = BuildIDList;
                DBComTables.Incident.TbIncidentContractBuild rcbuildmod = new DBComTables.Incident.TbIncidentContractBuild();
                new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ContractBuild_Delete(ContractCode);
                string[] ContractBuildListItems = strBuildIDList.Split(',');

                for (int i = 0; i < ContractBuildListItems.Length; i++)
                {
                    if (ContractBuildListItems[i] != "")
                    {
                        rcbuildmod.ContractCode = ContractCode;
                        rcbuildmod.BuildID = AppGlobal.StrToLong(ContractBuildListItems[i].ToString());
                        rcbuildmod.CBCode = Guid.NewGuid().ToString();
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ContractBuildInsert(ref rcbuildmod);
                    }

                }

            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }

        private string DeleteContractRelationBuildData(DataTable Data)
        {
            string errInfo = "true|删除成功";
            try
            {
                // The 'LD' delete also only calls ContractDelete. Neither the reason links nor the
                // build links are deleted by this handler.
                DataRow row = Data.Rows[0];

                string ContractCode = "";
                if (Data.Columns.Contains("ContractCode"))
                {
                    ContractCode = row["ContractCode"].ToString();
                }

                new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ContractDelete(ContractCode);

            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }
        #endregion
        #region  三违单位管理
        /// <summary>
        /// Lists the company rows through ThreeCompany_CutPage. It has no fixed condition, so with
        /// both filters empty the where string is "" and every row the paging call returns is
        /// listed.
        /// </summary>
        private string GetThreeCompanyBrowseData(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            string SeaName = "";
            if (Data.Columns.Contains("SeaName"))
            {
                SeaName = row["SeaName"].ToString();
            }
            string SeaCommName = "";
            if (Data.Columns.Contains("SeaCommName"))
            {
                SeaCommName = row["SeaCommName"].ToString();
            }

            // Name and CommName are both LIKE substring filters after AppGlobal.ChkStr. When both
            // are given they are joined with AND, so a row must match both.
            string where = "";
            if (SeaName != "")
            {
                where = where + " And Name like '%" + AppGlobal.ChkStr(SeaName) + "%'";
            }
            if (SeaCommName != "")
            {
                where = where + " And CommName like '%" + AppGlobal.ChkStr(SeaCommName) + "%'";
            }

            int pages = 0;
            int RecordCount;
            DataTable dt = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ThreeCompany_CutPage(out pages, out RecordCount, where, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()));
            string json = JSONHelper.DataTableToEasyUiJson(RecordCount, dt);
            return json;
        }

        private string SaveThreeCompanyBrowseData(DataTable Data)
        {
            // Follows the usual insert-or-update pattern keyed on ThreeCompanyCode, with a new
            // GUID for an empty or missing key.
            string errInfo = "true|编辑成功";
            try
            {
                DataRow row = Data.Rows[0];
                string ThreeCompanyCode = "";
                if (Data.Columns.Contains("ThreeCompanyCode"))
                {
                    ThreeCompanyCode = row["ThreeCompanyCode"].ToString();
                }

                string mode = "edite";
                if (string.IsNullOrEmpty(ThreeCompanyCode))
                {
                    mode = "insert";
                    ThreeCompanyCode = Guid.NewGuid().ToString();
                    errInfo = "true|新增成功";
                }

                string ContractType = "";
                if (Data.Columns.Contains("ContractType"))
                {
                    ContractType = row["ContractType"].ToString();
                }
                string ReasonCodeList = "";
                if (Data.Columns.Contains("ReasonCodeList"))
                {
                    ReasonCodeList = row["ReasonCodeList"].ToString();
                }

                string CommID = "";
                if (Data.Columns.Contains("CommID"))
                {
                    CommID = row["CommID"].ToString();
                }

                string Name = "";
                if (Data.Columns.Contains("Name"))
                {
                    Name = row["Name"].ToString();
                }

                // Only ThreeCompanyCode, CommID (via AppGlobal.StrToInt) and Name are written to
                // the record sent to ThreeCompanyInsert or ThreeCompanyUpdate.
                DBComTables.Incident.TbIncidentThreeCompany mod = new DBComTables.Incident.TbIncidentThreeCompany();
                mod.ThreeCompanyCode = ThreeCompanyCode;
                mod.CommID = AppGlobal.StrToInt(CommID);
                mod.Name = Name;

                switch (mode)
                {
                    case "insert":
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ThreeCompanyInsert(ref mod);
                        break;
                    case "edite":
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ThreeCompanyUpdate(ref mod);
                        break;
                }
            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }

        private string DeleteThreeCompanyBrowseData(DataTable Data)
        {
            string errInfo = "true|删除成功";
            try
            {
                // The company row is deleted by ThreeCompanyCode alone, with an empty code if the
                // column is absent.
                DataRow row = Data.Rows[0];

                string ThreeCompanyCode = "";
                if (Data.Columns.Contains("ThreeCompanyCode"))
                {
                    ThreeCompanyCode = row["ThreeCompanyCode"].ToString();
                }

                new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ThreeCompanyDelete(ThreeCompanyCode);

            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }
        #endregion

        /// <summary>
        ///  常用数据-常规数据
        /// </summary>
        private string GetUsualInfoData(DataTable Data)
        {
            // Lists the shared usual-info rows. The fixed condition keeps only rows whose CommID
            // is NULL or 0, while GetCommUsualInfoData lists the rows for the logged-in CommID
            // from the same source.
            DataRow row = Data.Rows[0];
            string SeaInfoType = "";
            if (Data.Columns.Contains("SeaInfoType"))
            {
                SeaInfoType = row["SeaInfoType"].ToString();
            }
            string SeaInfoContent = "";
            if (Data.Columns.Contains("SeaInfoContent"))
            {
                SeaInfoContent = row["SeaInfoContent"].ToString();
            }
            // The initial empty string is overwritten right away, so the listing always carries
            // the CommID condition whether or not a filter is given.
            string where = "";
            where = " AND ISNULL(CommID,0)=0";
            // InfoType is an exact match with doubled single quotes, and InfoContent is a LIKE
            // substring match after AppGlobal.ChkStr.
            if (SeaInfoType != "")
            {
                where = where + " AND InfoType='" + SeaInfoType.Replace("'", "''") + "'";
            }
            if (SeaInfoContent != "")
            {
                where = where + " And InfoContent like '%" + AppGlobal.ChkStr(SeaInfoContent) + "%'";
            }

            int pages = 0;
            int RecordCount;
            DataTable dt = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Usual_CutPage(out pages, out RecordCount, where, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()));
            string json = JSONHelper.DataTableToEasyUiJson(RecordCount, dt);
            return json;
        }

        private string SaveUsualInfoData(DataTable Data)
        {

            // Insert or update keyed on UsualCode. This handler does not assign CommID, whereas
            // SaveCommUsualInfoData sets it from Bp.LoginCommID.
            string errInfo = "true|编辑成功";
            try
            {
                DataRow row = Data.Rows[0];
                string UsualCode = "";
                if (Data.Columns.Contains("UsualCode"))
                {
                    UsualCode = row["UsualCode"].ToString();
                }

                string mode = "edite";
                if (string.IsNullOrEmpty(UsualCode))
                {
                    mode = "insert";
                    UsualCode = Guid.NewGuid().ToString();
                    errInfo = "true|新增成功";
                }

                string InfoType = "";
                if (Data.Columns.Contains("InfoType"))
                {
                    InfoType = row["InfoType"].ToString();
                }
                string InfoSort = "";
                if (Data.Columns.Contains("InfoSort"))
                {
                    InfoSort = row["InfoSort"].ToString();
                }


                string InfoContent = "";
                if (Data.Columns.Contains("InfoContent"))
                {
                    InfoContent = row["InfoContent"].ToString();
                }

                // InfoSort is converted with AppGlobal.StrToInt. InfoType and InfoContent are
                // stored as read, with "" for missing columns.
                DBComTables.Incident.TbIncidentUsual mod = new DBComTables.Incident.TbIncidentUsual();
                mod.UsualCode = UsualCode;
                mod.InfoType = InfoType;
                mod.InfoSort = AppGlobal.StrToInt(InfoSort);
                mod.InfoContent = InfoContent;
              

                switch (mode)
                {
                    case "insert":
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).UsualInsert(ref mod);
                        break;
                    case "edite":
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).UsualUpdate(ref mod);
                        break;
                }


            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }

        private string DeleteUsualInfoData(DataTable Data)
        {
            string errInfo = "true|删除成功";
            try
            {
                // Deletes by UsualCode alone. DeleteCommUsualInfoData makes the same UsualDelete
                // call, so either handler removes a record from either listing when given its
                // code.
                DataRow row = Data.Rows[0];

                string UsualCode = "";
                if (Data.Columns.Contains("UsualCode"))
                {
                    UsualCode = row["UsualCode"].ToString();
                }

                new BusinessRule.TWIncident(Bp.LoginSQLConnStr).UsualDelete(UsualCode);

            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }

        /// <summary>
        ///  常用数据-项目部数据
        /// </summary>
        private string GetCommUsualInfoData(DataTable Data)
        {
            // Same search columns as GetUsualInfoData, but scoped to Bp.LoginCommID instead of the
            // NULL-or-0 shared set.
            DataRow row = Data.Rows[0];
            string SeaInfoType = "";
            if (Data.Columns.Contains("SeaInfoType"))
            {
                SeaInfoType = row["SeaInfoType"].ToString();
            }
            string SeaInfoContent = "";
            if (Data.Columns.Contains("SeaInfoContent"))
            {
                SeaInfoContent = row["SeaInfoContent"].ToString();
            }
            // Bp.LoginCommID is placed in a quoted literal, so the condition is always present and
            // no search column can widen it.
            string where = " AND CommID='" + Bp.LoginCommID + "'";
            if (SeaInfoType != "")
            {
                where = where + " AND InfoType='" + SeaInfoType.Replace("'", "''") + "'";
            }
            if (SeaInfoContent != "")
            {
                where = where + " And InfoContent like '%" + AppGlobal.ChkStr(SeaInfoContent) + "%'";
            }

            int pages = 0;
            int RecordCount;
            DataTable dt = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Usual_CutPage(out pages, out RecordCount, where, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()));
            string json = JSONHelper.DataTableToEasyUiJson(RecordCount, dt);
            return json;
        }
        private string SaveCommUsualInfoData(DataTable Data)
        {

            string errInfo = "true|编辑成功";
            try
            {
                // This matches SaveUsualInfoData, with the record tied to the current
                // Bp.LoginCommID.
                DataRow row = Data.Rows[0];
                string UsualCode = "";
                if (Data.Columns.Contains("UsualCode"))
                {
                    UsualCode = row["UsualCode"].ToString();
                }

                string mode = "edite";
                if (string.IsNullOrEmpty(UsualCode))
                {
                    mode = "insert";
                    UsualCode = Guid.NewGuid().ToString();
                    errInfo = "true|新增成功";
                }

                string InfoType = "";
                if (Data.Columns.Contains("InfoType"))
                {
                    InfoType = row["InfoType"].ToString();
                }
                string InfoSort = "";
                if (Data.Columns.Contains("InfoSort"))
                {
                    InfoSort = row["InfoSort"].ToString();
                }


                string InfoContent = "";
                if (Data.Columns.Contains("InfoContent"))
                {
                    InfoContent = row["InfoContent"].ToString();
                }

                DBComTables.Incident.TbIncidentUsual mod = new DBComTables.Incident.TbIncidentUsual();
                mod.UsualCode = UsualCode;
                mod.InfoType = InfoType;
                mod.InfoSort = AppGlobal.StrToInt(InfoSort);
                mod.InfoContent = InfoContent;
                // CommID is assigned on both insert and update, so every record written by this
                // handler carries the current login's CommID, as does any record it edits.
                mod.CommID = Bp.LoginCommID;
             

                switch (mode)
                {
                    case "insert":
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).UsualInsert(ref mod);
                        break;
                    case "edite":
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).UsualUpdate(ref mod);
                        break;
                }

            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }

        private string DeleteCommUsualInfoData(DataTable Data)
        {
            string errInfo = "true|删除成功";
            try
            {
                // Deletes by UsualCode with the same UsualDelete call as DeleteUsualInfoData. No
                // CommID is checked here, so the key alone selects the record.
                DataRow row = Data.Rows[0];

                string UsualCode = "";
                if (Data.Columns.Contains("UsualCode"))
                {
                    UsualCode = row["UsualCode"].ToString();
                }

                new BusinessRule.TWIncident(Bp.LoginSQLConnStr).UsualDelete(UsualCode);

            }
            catch (Exception E)
            {
                errInfo = "false|" + E.ToString();

            }
            return errInfo;
        }
    }
}
