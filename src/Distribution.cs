/*
 * Runs the incident-task workflow and its query screens: Operate takes an operation name and a
 * DataTable whose first row carries the form fields, then switches on the name. The write cases
 * fill a TbIncidentTask and a TbIncidentTaskProcess from the row, save them through TWIncident and
 * rebuild the task's company link rows. Where the form asks for it, they also send system messages
 * and SMS to a comma-separated user list. The read cases either pass form fields to report methods
 * or build role-scoped SQL text for paged task lists. Both kinds of read case return the result as
 * a {"total":..., "rows":[...]} JSON string. The Bp field supplies every login value and the
 * connection string, and getFormData reads optional form columns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DBComTables.Incident;
using BusinessRule;
using System.Data.SqlClient;
using System.Web.UI;
using DBComTables.Sys;
using System.Web.Script.Serialization;
using System.Collections;
using System.Data.OleDb;
using DBUtility;
using Common;
using DBComTables.Business.HM.DBCom;
using DBComTables.AssetLifeCycle;
using Dapper;
using DapperExtensions;
using DapperExtensions.Mapper;
using DapperExtensions.Sql;
namespace Libraries
{
    /// <summary>
    /// Distribution overrides Operate from PubInfo, and every request enters through it. All other
    /// members are private helpers, except the two public getFormData overloads.
    /// </summary>
    public class Distribution:PubInfo
    {
        /// <summary>
        /// One BasePage instance is made per Distribution, and every login value below is read from
        /// it: user code and name, roles, organ and community ids, and connection string. Each
        /// database call builds a fresh TWIncident or TWBusinRule from Bp.LoginSQLConnStr.
        /// </summary>
        private BasePage Bp = new BasePage();

        /// <summary>
        /// 操作方法
        /// </summary>
        /// <returns></returns>
        public override String Operate(String OpType, DataTable Data)
        {
            // ret is the single return value. Only branches that assign it return anything else,
            // so an unknown OpType, SaveProcessFilish, Control, IncidentBack and SaveSituation all
            // return "" when they finish normally.
            string ret = "";
            // Only the first row of Data is read, so Data must hold at least one row; Rows[0]
            // throws on an empty table before the switch is reached.
            DataRow dtRow = Data.Rows[0];
            DataSet ds = new DataSet();
            string hiIsSQLData = "";
            string BigReasonCode = "";
            string SmallReasonCode = "";
            string LiableCompanyCode = "";
            string ThreeCompanyCode = "";
            // tyltp is a TbIncidentTaskProcess and tyl a TbIncidentTask, both filled per case.
            // Most write cases save tyl first and then insert tyltp as the history entry for the
            // same TaskCode.
            TbIncidentTaskProcess tyltp = new TbIncidentTaskProcess();
            TbIncidentTask tyl = new TbIncidentTask();
            switch (OpType)
            {
                // SaveDistribution rebuilds the company rows, sends notifications, updates the
                // task and then inserts a process record, in that order. The catch turns any
                // exception from these steps into "error:" plus its message instead of throwing.
                case "SaveDistribution":
                    try
                    {
                        // TaskCode keys every write in this case: the task update, the company
                        // rows and the process record all use it.
                        tyl.TaskCode = getFormData(dtRow, "TaskCode");
                        tyl.AssignUser = Bp.LoginUserCode;
                        tyl.DealTime = getFormData<int>(dtRow, "getFormData");
                        tyl.LiableUser = getFormData(dtRow, "LiableUserCode");
                        tyl.SmallReasonCode = getFormData(dtRow, "SmallReasonCode");
                        // DateTime.Now.ToString() uses the current culture's format, so stored
                        // date strings follow the server's culture settings.
                        tyl.AssignDate = DateTime.Now.ToString();
                        tyl.AgentUser = getFormData(dtRow, "AgentUser");
                        tyl.CompanyWarranty = getFormData<int>(dtRow, "CompanyWarranty");
                        tyl.IndustryWarranty = getFormData<int>(dtRow, "IndustryWarranty");
                        tyl.CompanyRepair = getFormData<int>(dtRow, "CompanyRepair");
                        tyl.IndustryRepair = getFormData<int>(dtRow, "IndustryRepair");
                        // The task leaves this case in IncidentState.已分派未完成. DealingTask lists
                        // that state, and IncidentBack turns it back into 已提交未分派.
                        tyl.TaskState = IncidentState.已分派未完成.ToString();
                        // This read of the DealTime column is the last assignment to tyl.DealTime,
                        // so its value is what TaskUpdateDistrbution saves.
                        tyl.DealTime = getFormData<int>(dtRow, "DealTime");
                        tyl.TaskIsComplaint = getFormData(dtRow, "TaskIsComplaint");
                        tyl.TaskComplaintNature = getFormData(dtRow, "TaskComplaintNature");
                        tyl.TaskComplaintLevel = getFormData(dtRow, "TaskComplaintLevel");
                        // These four fields only drive notification and are not stored on tyl.
                        // SystemMessage and ShortMessage are compared with "on", and
                        // RemindersNoticeUserCode is a comma-separated list of user codes.
                        string SystemMessage = getFormData(dtRow, "SystemMessage");
                        string ShortMessage = getFormData(dtRow, "ShortMessage");
                        string MessageContent = getFormData(dtRow, "MessageContent");
                        string RemindersNoticeUserCode = getFormData(dtRow, "RemindersNoticeUserCode");

                        LiableCompanyCode = getFormData(dtRow, "LiableCompanyCode");
                        ThreeCompanyCode = getFormData(dtRow, "ThreeCompanyCode");
                        // tyltp.TaskCode is set this early because the notification loops below
                        // pass it to MsgSend1 before the process record is filled in.
                        tyltp.TaskCode = getFormData(dtRow, "TaskCode");
                        #region 责任单位和第三方单位字典表赋值
                        // All company link rows for the task are deleted first and then rebuilt
                        // from the two lists, so the stored set matches exactly what was
                        // submitted. Sending both lists empty leaves the task with no company
                        // rows; the same block runs in SaveProcessFilish and Control.
                        new TWIncident(Bp.LoginSQLConnStr).Incident_TaskCompany_DeleteALL(tyl.TaskCode);
                        // Only the exact empty string skips this block. getFormData returns null
                        // for an absent column, and null passes the != "" test and reaches Split.
                        if (LiableCompanyCode != "")
                        {
                            // Each comma-separated code becomes one row with a new GUID key and
                            // Type "zrdw", so "C1,C2" inserts two rows. Split keeps empty entries,
                            // so "C1," also inserts a row whose CompanyCode is empty.
                            string[] LiableCompanyCodeArray = LiableCompanyCode.Split(',');
                            foreach (string str in LiableCompanyCodeArray)
                            {
                                TbIncidentTaskCompany model = new TbIncidentTaskCompany();
                                model.TaskCompanyCode = Guid.NewGuid().ToString();
                                model.TaskCode = tyl.TaskCode;
                                model.CompanyCode = str;
                                model.Type = "zrdw";
                                model.IsDelete = 0;
                                new TWIncident(Bp.LoginSQLConnStr).Incident_TaskCompany_Insert(ref model);
                            }
                        }
                        if (ThreeCompanyCode != "")
                        {
                            // Same rebuild as above, but Type "dsfdw" marks codes that came from
                            // ThreeCompanyCode, so both lists live in one table and are told apart
                            // by Type.
                            string[] ThreeCompanyCodeArray = ThreeCompanyCode.Split(',');
                            foreach (string str in ThreeCompanyCodeArray)
                            {
                                TbIncidentTaskCompany model = new TbIncidentTaskCompany();
                                model.TaskCompanyCode = Guid.NewGuid().ToString();
                                model.TaskCode = tyl.TaskCode;
                                model.CompanyCode = str;
                                model.Type = "dsfdw";
                                model.IsDelete = 0;
                                new TWIncident(Bp.LoginSQLConnStr).Incident_TaskCompany_Insert(ref model);
                            }
                        }
                        #endregion


                        // The two flags choose one of three modes. System only stores "0" and
                        // sends one system message per user; both flags store "0,1" and send
                        // system messages to everyone, then SMS to everyone; SMS only stores "1".
                        // With neither flag "on", RemindersNoticeMethod stays unset and nothing is
                        // sent; the same pattern recurs in the later cases with other senders.
                        if (SystemMessage == "on" && ShortMessage != "on")
                        {
                            tyltp.RemindersNoticeMethod = "0";

                            if (RemindersNoticeUserCode != "")
                            {
                                string[] distributionArray = RemindersNoticeUserCode.Split(',');
                                for (int i = 0; i < distributionArray.Length; i++)
                                {
                                    // For "u1,u2" MsgSend1 runs twice, and each call inserts its
                                    // own system message row under a new GUID.
                                    MsgSend1(tyltp.TaskCode, distributionArray[i]);
                                }
                            }
                        }
                        else if (SystemMessage == "on" && ShortMessage == "on")
                        {
                            // In the combined mode every system message is sent before any SMS;
                            // SMS are skipped for users whose stored mobile number fails the
                            // length test in SmsSend.
                            tyltp.RemindersNoticeMethod = "0,1";
                            if (RemindersNoticeUserCode != "")
                            {
                                string[] distributionArray = RemindersNoticeUserCode.Split(',');
                                for (int i = 0; i < distributionArray.Length; i++)
                                {
                                    MsgSend1(tyltp.TaskCode, distributionArray[i]);
                                }
                                for (int j = 0; j < distributionArray.Length; j++)
                                {
                                    // The SMS text here is the raw MessageContent field. The other
                                    // cases send tyltp.ProcessContent instead.
                                    SmsSend(MessageContent, distributionArray[j]);
                                }
                            }


                        }
                        else if (ShortMessage == "on")
                        {
                            // SMS-only mode sends no system messages, but still stores the method
                            // code on the process record.
                            tyltp.RemindersNoticeMethod = "1";

                            if (RemindersNoticeUserCode != "")
                            {
                                string[] distributionArray = RemindersNoticeUserCode.Split(',');

                                for (int j = 0; j < distributionArray.Length; j++)
                                {
                                    SmsSend(MessageContent, distributionArray[j]);
                                }
                            }
                        }



                        // The task row is updated only after the company rows and notifications.
                        // If this call throws, those earlier writes and the messages already sent
                        // stay in place while ret becomes "error:".
                        new TWIncident(Bp.LoginSQLConnStr).TaskUpdateDistrbution(ref tyl);
                        tyltp.ProcessCode = Guid.NewGuid().ToString();
                        tyltp.ProcessDocs = getFormData(dtRow, "ProcessDocs");
                        tyltp.BussType = ProcessState.分派人提交责任人;
                        // The name shown in InfoType comes from the LiableUserName field,
                        // separately from the LiableUserCode value saved on tyl above.
                        tyltp.InfoType = "【" + Bp.LoginUserName + "】分派任务到【" + getFormData(dtRow, "LiableUserName") + "】";
                        tyltp.ProcessContent = getFormData(dtRow, "MessageContent");
                        tyltp.ProcessUser = (Bp.LoginUserName).ToString();
                        tyltp.ProcessDate = System.DateTime.Now.ToString();
                        // Each SaveDistribution appends a new process record under a fresh GUID,
                        // and earlier records for the task are left as they are.
                        new TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref tyltp);
                        ret = "true";
                    }
                    catch (Exception ex)
                    {
                        ret = "error:" + ex.Message.ToString();
                    }
                    break;
                // SaveProcess records a progress or completion report for a task and, on
                // completion, also moves the task state. Failures are caught and returned as
                // "error:" plus the message.
                case "SaveProcess":
                    try
                    {
                        // TaskDing is compared as text, so its exact spelling decides both the
                        // wording of the record and whether the task row changes.
                        string TaskDing = getFormData(dtRow, "TaskDing");
                        tyltp.TaskCode = getFormData(dtRow, "TaskCode");
                        tyltp.ProcessCode = Guid.NewGuid().ToString();
                        // Only the exact "true" selects the in-progress wording. Any other value,
                        // including a missing column, gets the completed wording.
                        if (TaskDing == "true")
                        {
                            tyltp.BussType = "任务处理-实施中";
                            tyltp.InfoType = "【" + Bp.LoginUserName + "】任务处理-实施中";
                            tyltp.ProcessContent = "【" + Bp.LoginUserName + "】任务处理-实施中【" + getFormData(dtRow, "ProcessContent") + "】";
                        }
                        else
                        {
                            tyltp.BussType = "任务处理-已完成";
                            tyltp.InfoType = "【" + Bp.LoginUserName + "】任务处理-已完成";
                            tyltp.ProcessContent = "【" + Bp.LoginUserName + "】任务处理-已完成，【" + getFormData(dtRow, "ProcessContent") + "】";
                        }
                        tyltp.TimeOutRemark = getFormData(dtRow, "TimeOutRemark");
                        // Both flags are stored joined by a comma, so "on" and "on" give "on,on".
                        // A missing ShortMessage column gives null, which concatenates as nothing,
                        // giving "on,".
                        tyltp.LitigationNotice = getFormData(dtRow, "SystemMessage") + "," + getFormData(dtRow, "ShortMessage");
                        tyltp.NoticeRange = getFormData(dtRow, "RemindersNoticeUser");
                        // NoticeRange and RemindersNoticeUser both take the same
                        // RemindersNoticeUser form field.
                        tyltp.RemindersNoticeUser = getFormData(dtRow, "RemindersNoticeUser");
                        tyltp.ReporterMan = Bp.LoginUserName;
                        tyltp.ReporterDate = DateTime.Now.ToString();
                        tyltp.ProcessUser = (Bp.LoginUserName).ToString();
                        tyltp.ProcessDate = System.DateTime.Now.ToString();
                        tyltp.ProcessDocs = getFormData(dtRow, "ProcessDocs");
                        // Only the exact "false" updates the task row to IncidentState.已完成未完结 with
                        // the deal documents, which puts it in WaitCompleteTask's list. A TaskDing
                        // that is neither "true" nor "false" gets completed wording in the record
                        // while the task state stays as it was.
                        if (TaskDing == "false")
                        {
                            tyl.TaskCode = getFormData(dtRow, "TaskCode");
                            tyl.TaskState = IncidentState.已完成未完结.ToString();
                            tyl.TaskDealDocs = getFormData(dtRow, "ProcessDocs");
                            new TWIncident(Bp.LoginSQLConnStr).TaskUpdateProssing(ref tyl);
                        }


                        // The complaint fields are saved on every SaveProcess call, whether or not
                        // the task was completed.
                        new TWIncident(Bp.LoginSQLConnStr).SaveComplaintSelect(getFormData(dtRow, "TaskCode"), getFormData(dtRow, "TaskIsComplaint"), getFormData(dtRow, "TaskComplaintNature"), getFormData(dtRow, "TaskComplaintLevel"));

                        string msgSystemMessage = getFormData(dtRow, "SystemMessage");
                        string msgShortMessage = getFormData(dtRow, "ShortMessage");
                        string msgRemindersNoticeUserCode = getFormData(dtRow, "RemindersNoticeUserCode");
                        // This block runs after tyltp.ProcessContent was built above, because the
                        // SMS branches send that built text: the bracketed user name, the status
                        // wording and the form's ProcessContent.
                        if (msgSystemMessage == "on" && msgShortMessage != "on")
                        {
                            tyltp.RemindersNoticeMethod = "0";

                            if (msgRemindersNoticeUserCode != "")
                            {
                                string[] distributionArray = msgRemindersNoticeUserCode.Split(',');
                                for (int i = 0; i < distributionArray.Length; i++)
                                {
                                    MsgSend5(tyltp.TaskCode, distributionArray[i]);
                                }
                            }
                        }
                        else if (msgSystemMessage == "on" && msgShortMessage == "on")
                        {
                            // In the combined mode MsgSend5 runs for every user before any SMS is
                            // queued.
                            tyltp.RemindersNoticeMethod = "0,1";
                            if (msgRemindersNoticeUserCode != "")
                            {
                                string[] distributionArray = msgRemindersNoticeUserCode.Split(',');
                                for (int i = 0; i < distributionArray.Length; i++)
                                {
                                    MsgSend5(tyltp.TaskCode, distributionArray[i]);
                                }
                                for (int j = 0; j < distributionArray.Length; j++)
                                {
                                    // The SMS carries the composed ProcessContent rather than the
                                    // raw form text.
                                    SmsSend(tyltp.ProcessContent, distributionArray[j]);
                                }
                            }


                        }
                        else if (msgShortMessage == "on")
                        {
                            tyltp.RemindersNoticeMethod = "1";
                            if (msgRemindersNoticeUserCode != "")
                            {
                                string[] distributionArray = msgRemindersNoticeUserCode.Split(',');
                                for (int j = 0; j < distributionArray.Length; j++)
                                {
                                    SmsSend(tyltp.ProcessContent, distributionArray[j]);
                                }
                            }
                        }

                        // The record is inserted after the notification block so it carries the
                        // RemindersNoticeMethod chosen there.
                        new TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref tyltp);
                        ret = "true";
                    }
                    catch (Exception ex)
                    {
                        ret = "error:" + ex.Message.ToString();
                    }
                    break;
                // SaveProcessFilish closes a task. It fills the closing, evaluation, warranty and
                // complaint fields, sets IncidentState.已完结, saves, rebuilds the company rows and
                // logs a history entry. There is no try block, so an exception, such as a
                // FormatException from a non-numeric warranty cell, reaches the caller; on success
                // the case returns "".
                case "SaveProcessFilish":
                    tyl.TaskCode = getFormData(dtRow, "TaskCode");
                    // IsDesign and IsProduct are saved as text; Control later compares them only
                    // as "是" and "否".
                    tyl.IsDesign = getFormData(dtRow, "IsDesign");
                    tyl.IsProduct = getFormData(dtRow, "IsProduct");
                    tyl.CloseType = getFormData(dtRow, "CloseType");
                    tyl.CloseMemo = getFormData(dtRow, "CloseMemo");
                    tyl.SmallReasonCode = getFormData(dtRow, "SmallReasonCode");
                    // CompleteDate is the server time at close, stored as a culture-formatted
                    // string.
                    tyl.CompleteDate = DateTime.Now.ToString();
                    tyl.ServiceEvaluation = getFormData(dtRow, "ServiceEvaluation");
                    tyl.MaterialEvaluation = getFormData(dtRow, "MaterialEvaluation");
                    tyl.ComplaintNature = getFormData(dtRow, "ComplaintNature");
                    tyl.IsCharge = getFormData(dtRow, "IsCharge");
                    tyl.CustView = getFormData(dtRow, "CustView");
                    tyl.CompanyWarranty = getFormData<int>(dtRow, "CompanyWarranty");
                    tyl.IndustryWarranty = getFormData<int>(dtRow, "IndustryWarranty");
                    tyl.CompanyRepair = getFormData<int>(dtRow, "CompanyRepair");
                    tyl.IndustryRepair = getFormData<int>(dtRow, "IndustryRepair");
                    // The numeric complaint flag is read from the IsComplaint2 column. The
                    // TaskIsComplaint text below comes from its own column, and both are saved.
                    tyl.IsComplaint = getFormData<int>(dtRow, "IsComplaint2");

                    tyl.TaskIsComplaint = getFormData(dtRow, "TaskIsComplaint");
                    tyl.TaskComplaintNature = getFormData(dtRow, "TaskComplaintNature");
                    tyl.TaskComplaintLevel = getFormData(dtRow, "TaskComplaintLevel");

                    // The state is set before TaskUpdateProssingFilish, so the close fields and
                    // the new state go through the same update call.
                    tyl.TaskState = IncidentState.已完结.ToString();
                    new TWIncident(Bp.LoginSQLConnStr).TaskUpdateProssingFilish(ref tyl);

                    #region 责任单位和第三方单位字典表赋值
                    // Here the company rows are rebuilt after the task update, whereas
                    // SaveDistribution rebuilds them before it. Either way the task ends with
                    // exactly the submitted codes.
                    LiableCompanyCode = getFormData(dtRow, "LiableCompanyCode");
                    ThreeCompanyCode = getFormData(dtRow, "ThreeCompanyCode");
                    new TWIncident(Bp.LoginSQLConnStr).Incident_TaskCompany_DeleteALL(tyl.TaskCode);
                    if (LiableCompanyCode != "")
                    {
                        string[] LiableCompanyCodeArray = LiableCompanyCode.Split(',');
                        foreach (string str in LiableCompanyCodeArray)
                        {
                            TbIncidentTaskCompany model = new TbIncidentTaskCompany();
                            model.TaskCompanyCode = Guid.NewGuid().ToString();
                            model.TaskCode = tyl.TaskCode;
                            model.CompanyCode = str;
                            model.Type = "zrdw";
                            model.IsDelete = 0;
                            new TWIncident(Bp.LoginSQLConnStr).Incident_TaskCompany_Insert(ref model);
                        }
                    }
                    if (ThreeCompanyCode != "")
                    {
                        string[] ThreeCompanyCodeArray = ThreeCompanyCode.Split(',');
                        foreach (string str in ThreeCompanyCodeArray)
                        {
                            TbIncidentTaskCompany model = new TbIncidentTaskCompany();
                            model.TaskCompanyCode = Guid.NewGuid().ToString();
                            model.TaskCode = tyl.TaskCode;
                            model.CompanyCode = str;
                            model.Type = "dsfdw";
                            model.IsDelete = 0;
                            new TWIncident(Bp.LoginSQLConnStr).Incident_TaskCompany_Insert(ref model);
                        }
                    }
                    #endregion

                    // The history entry is filled only after the task update and the company rows
                    // have gone through.
                    tyltp.TaskCode = getFormData(dtRow, "TaskCode");
                    tyltp.ProcessCode = Guid.NewGuid().ToString();
                    tyltp.BussType = ProcessState.分派人完结;
                    tyltp.InfoType = "【" + Bp.LoginUserName + "】任务完结";
                    // ProcessContent embeds the current time as text in addition to ProcessDate
                    // below. The two DateTime.Now calls can differ slightly.
                    tyltp.ProcessContent = "【" + Bp.LoginUserName + "】于【" + DateTime.Now.ToString() + "】对任务进行了完结";
                    tyltp.ProcessUser = (Bp.LoginUserName).ToString();
                    tyltp.ProcessDate = System.DateTime.Now.ToString();
                    new TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref tyltp);
                    break;
                // Control edits a task's close data and state after the fact. It reads the stored
                // task, builds a text list of differences in xiugai, saves the edit, rebuilds the
                // company rows and logs the differences as a process record.
                case "Control":
                    #region 控制修改报事单
                    string ctrlTaskCode = getFormData(dtRow, "TaskCode");
                    TbIncidentTask ctrlTyl = new TbIncidentTask();
                    // The task code goes through SqlEscape before it enters the filter text, so a
                    // code A'1 becomes A''1 inside the quoted literal.
                    ctrlTyl.SQLEx = " and TaskCode='" + SqlEscape(ctrlTaskCode) + "'";
                    // The stored row must be read before TaskUpdateProssingControl runs. Read
                    // afterwards, the comparison would match the new values against themselves and
                    // find no differences.
                    DataTable pretable = new TWIncident(Bp.LoginSQLConnStr).TaskFilter(ref ctrlTyl);
                    string IsFilish = getFormData(dtRow, "IsFilish");
                    tyl.CloseType = getFormData(dtRow, "CloseType");
                    tyl.CloseMemo = getFormData(dtRow, "CloseMemo");
                    tyl.TaskCode = getFormData(dtRow, "TaskCode");
                    tyl.IsDesign = getFormData(dtRow, "IsDesign");
                    tyl.IsProduct = getFormData(dtRow, "IsProduct");
                    tyl.SmallReasonCode = getFormData(dtRow, "SmallReasonCode");
                    tyl.CompanyWarranty = getFormData<int>(dtRow, "CompanyWarranty");
                    tyl.IndustryWarranty = getFormData<int>(dtRow, "IndustryWarranty");
                    tyl.CompanyRepair = getFormData<int>(dtRow, "CompanyRepair");
                    tyl.IndustryRepair = getFormData<int>(dtRow, "IndustryRepair");

                    tyl.TaskIsComplaint = getFormData(dtRow, "TaskIsComplaint");
                    tyl.TaskComplaintNature = getFormData(dtRow, "TaskComplaintNature");
                    tyl.TaskComplaintLevel = getFormData(dtRow, "TaskComplaintLevel");
                    string xiugai = "";
                    // IsFilish "0" reopens the task to IncidentState.已完成未完结 and notes this first
                    // in xiugai. Any other value, including a missing column, sets
                    // IncidentState.已完结.
                    if (IsFilish == "0")
                    {

                        xiugai += ",报事状态从已完结改为未完结";
                        tyl.TaskState = IncidentState.已完成未完结.ToString();
                    }
                    else
                    {
                        tyl.TaskState = IncidentState.已完结.ToString();
                    }

                    //判断修改内容
                    if (pretable.Rows.Count > 0)
                    {
                        // When no stored row is found, only the reopen note, if any, reaches
                        // xiugai. Each test compares the stored column text with the new value,
                        // treating a null new value as "": stored CloseType "A" and new "B" append
                        // "关闭类型由A改为B; ".
                        DataRow drcheck = pretable.Rows[0];
                        if (drcheck["CloseType"].ToString() != tyl.CloseType)
                        {
                            xiugai += "关闭类型由" + drcheck["CloseType"].ToString() + "改为" + tyl.CloseType + "; ";
                        }
                        if (drcheck["CloseMemo"].ToString() != (tyl.CloseMemo == null ? "" : tyl.CloseMemo))
                        {
                            xiugai += "关闭说明由" + drcheck["CloseMemo"].ToString() + "改为" + tyl.CloseMemo + "; ";
                        }
                        // Reason and company changes are detected by code, but they are described
                        // with the display names sent in the Pre*Name and *Name form fields, not
                        // names read from the database.
                        if (drcheck["SmallReasonCode"].ToString() != tyl.SmallReasonCode)
                        {
                            xiugai += "报事原因由" + getFormData(dtRow, "PreSmallReasonName") + "改为" + getFormData(dtRow, "SmallReasonName") + "; ";
                        }
                        if (drcheck["LiableCompanyCode"].ToString() != (tyl.LiableCompanyCode == null ? "" : tyl.LiableCompanyCode))
                        {
                            xiugai += "责任单位由" + getFormData(dtRow, "PreLiableCompanyName") + "改为" + getFormData(dtRow, "LiableCompanyName") + "; ";
                        }
                        if (drcheck["ThreeCompanyCode"].ToString() != (tyl.ThreeCompanyCode == null ? "" : tyl.ThreeCompanyCode))
                        {
                            xiugai += "第三方单位由" + getFormData(dtRow, "PreThreeCompanyName") + "改为" + getFormData(dtRow, "ThreeCompanyName") + "; ";
                        }
                        if (drcheck["TaskComplaintNature"].ToString() != (tyl.TaskComplaintNature == null ? "" : tyl.TaskComplaintNature))
                        {
                            xiugai += "任务投诉性质由" + drcheck["TaskComplaintNature"].ToString() + "改为" + tyl.TaskComplaintNature + "; ";
                        }
                        if (drcheck["TaskComplaintLevel"].ToString() != (tyl.TaskComplaintLevel == null ? "" : tyl.TaskComplaintLevel))
                        {
                            xiugai += "投诉分级由" + drcheck["TaskComplaintLevel"].ToString() + "改为" + tyl.TaskComplaintLevel + "; ";
                        }
                        // Only a change exactly between "是" and "否", in either direction, is
                        // recorded. Blank or other values on either side add nothing.
                        if (drcheck["IsDesign"].ToString() == "是" && tyl.IsDesign == "否")
                        {
                            xiugai += ",将是否与设计相关从“是”变为了“否”";
                        }
                        else if (drcheck["IsDesign"].ToString() == "否" && tyl.IsDesign == "是")
                        {
                            xiugai += ",将是否与设计相关从“否”变为了“是”";
                        }
                        if (drcheck["IsProduct"].ToString() == "是" && tyl.IsProduct == "否")
                        {
                            xiugai += ",将是否与产品相关从“是”变为了“否”";
                        }
                        else if (drcheck["IsProduct"].ToString() == "否" && tyl.IsProduct == "是")
                        {
                            xiugai += ",将是否与产品相关从“否”变为了“是”";
                        }
                    }
                    // The save runs after the diff is built and before the company rows are
                    // rebuilt. There is no try block, so a failure here leaves the old company
                    // rows in place.
                    new TWIncident(Bp.LoginSQLConnStr).TaskUpdateProssingControl(ref tyl);

                    #region 责任单位和第三方单位字典表赋值
                    // Same delete-then-insert rebuild as in SaveDistribution, using the zrdw and
                    // dsfdw types.
                    LiableCompanyCode = getFormData(dtRow, "LiableCompanyCode");
                    ThreeCompanyCode = getFormData(dtRow, "ThreeCompanyCode");
                    new TWIncident(Bp.LoginSQLConnStr).Incident_TaskCompany_DeleteALL(tyl.TaskCode);
                    if (LiableCompanyCode != "")
                    {
                        string[] LiableCompanyCodeArray = LiableCompanyCode.Split(',');
                        foreach (string str in LiableCompanyCodeArray)
                        {
                            TbIncidentTaskCompany model = new TbIncidentTaskCompany();
                            model.TaskCompanyCode = Guid.NewGuid().ToString();
                            model.TaskCode = tyl.TaskCode;
                            model.CompanyCode = str;
                            model.Type = "zrdw";
                            model.IsDelete = 0;
                            new TWIncident(Bp.LoginSQLConnStr).Incident_TaskCompany_Insert(ref model);
                        }
                    }
                    if (ThreeCompanyCode != "")
                    {
                        string[] ThreeCompanyCodeArray = ThreeCompanyCode.Split(',');
                        foreach (string str in ThreeCompanyCodeArray)
                        {
                            TbIncidentTaskCompany model = new TbIncidentTaskCompany();
                            model.TaskCompanyCode = Guid.NewGuid().ToString();
                            model.TaskCode = tyl.TaskCode;
                            model.CompanyCode = str;
                            model.Type = "dsfdw";
                            model.IsDelete = 0;
                            new TWIncident(Bp.LoginSQLConnStr).Incident_TaskCompany_Insert(ref model);
                        }
                    }
                    #endregion

                    // The history entry gets its own GUID and the ProcessState.控制修改 type, so edits
                    // can be told apart from other records for the task.
                    tyltp.ProcessCode = Guid.NewGuid().ToString();
                    tyltp.TaskCode = getFormData(dtRow, "TaskCode");
                    tyltp.BussType = ProcessState.控制修改;
                    tyltp.InfoType = "【" + Bp.LoginUserName + "】修改了报事";
                    // A save with no detected change still writes a history entry, using a fixed
                    // note in place of the empty diff.
                    if (xiugai == "")
                    {
                        xiugai = "无内容修改,仅仅是点击了保存按钮";
                    }
                    // The final text is the user name, the time and the collected xiugai fragments
                    // in the order they were appended, with the reopen note first when present.
                    tyltp.ProcessContent = "【" + Bp.LoginUserName + "】于" + DateTime.Now.ToString() + "修改了报事，修改内容：" + xiugai;
                    tyltp.ProcessUser = (Bp.LoginUserName).ToString();
                    tyltp.ProcessDate = System.DateTime.Now.ToString();
                    new TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref tyltp);
                    #endregion
                    break;
                // SaveReminders records a reminder on a task and notifies the chosen users; the
                // task row itself is not changed. It returns "true" after saving, and since there
                // is no try block, exceptions reach the caller.
                case "SaveReminders":
                    string msgSystemMessage1 = getFormData(dtRow, "SystemMessage");
                    string msgShortMessage1 = getFormData(dtRow, "ShortMessage");
                    tyltp.ProcessCode = Guid.NewGuid().ToString();
                    tyltp.TaskCode = getFormData(dtRow, "TaskCode");
                    // BussType and the InfoType wording both use ProcessState.报事催办, so the
                    // record's type and its text agree.
                    tyltp.BussType = ProcessState.报事催办;
                    tyltp.InfoType = "【" + Bp.LoginUserName + "】进行了" + ProcessState.报事催办;
                    // ProcessContent is built before the notification block because the SMS
                    // branches send it as their text.
                    tyltp.ProcessContent = "【" + Bp.LoginUserName + "】发出催办，信息内容：【" + getFormData(dtRow, "RemindersContent") + "】";
                    tyltp.RemindersContent = getFormData(dtRow, "RemindersContent");
                    tyltp.RemindersDocs = getFormData(dtRow, "ProcessDocs");
                    tyltp.RemindersNoticeUser = getFormData(dtRow, "RemindersNoticeUser");
                    tyltp.RemindersDate = DateTime.Now.ToString();
                    tyltp.RemindersUser = (Bp.LoginUserName).ToString();
                    tyltp.ProcessDate = System.DateTime.Now.ToString();
                    string msgRemindersNoticeUserCode1 = getFormData(dtRow, "RemindersNoticeUserCode");
                    // Same three-mode choice as in SaveDistribution, with MsgSend writing
                    // reminder-titled system messages.
                    if (msgSystemMessage1 == "on" && msgShortMessage1 != "on")
                    {
                        tyltp.RemindersNoticeMethod = "0";

                        if (msgRemindersNoticeUserCode1 != "")
                        {
                            string[] distributionArray = msgRemindersNoticeUserCode1.Split(',');
                            for (int i = 0; i < distributionArray.Length; i++)
                            {
                                MsgSend(tyltp.TaskCode, distributionArray[i]);
                            }
                        }
                    }
                    else if (msgSystemMessage1 == "on" && msgShortMessage1 == "on")
                    {
                        tyltp.RemindersNoticeMethod = "0,1";
                        if (msgRemindersNoticeUserCode1 != "")
                        {
                            string[] distributionArray = msgRemindersNoticeUserCode1.Split(',');
                            for (int i = 0; i < distributionArray.Length; i++)
                            {
                                MsgSend(tyltp.TaskCode, distributionArray[i]);
                            }
                            for (int j = 0; j < distributionArray.Length; j++)
                            {

                                SmsSend(tyltp.ProcessContent, distributionArray[j]);
                            }
                        }
                    }
                    else if (msgShortMessage1 == "on")
                    {
                        tyltp.RemindersNoticeMethod = "1";
                        if (msgRemindersNoticeUserCode1 != "")
                        {
                            string[] distributionArray = msgRemindersNoticeUserCode1.Split(',');
                            for (int j = 0; j < distributionArray.Length; j++)
                            {
                                SmsSend(tyltp.ProcessContent, distributionArray[j]);
                            }
                        }

                    }

                    // Type "edit" replaces the fresh GUID set earlier with the form's ProcessCode
                    // and updates that existing record. Any other Type inserts a new record under
                    // the fresh GUID; notifications have already gone out in both cases.
                    string Type = getFormData(dtRow, "Type");
                    if (Type == "edit")
                    {
                        tyltp.ProcessCode = getFormData(dtRow, "ProcessCode");
                        new TWIncident(Bp.LoginSQLConnStr).TaskProcessUpdate(ref tyltp);
                    }
                    else
                    {
                        new TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref tyltp);
                    }

                    ret = "true";
                    break;
                // IncidentBack moves a task one step back, based on its stored state. 已提交未分派 goes
                // to 已登记未提交, 已分派未完成 goes to 已提交未分派 and clears LiableUser, and 已完成未完结 goes to
                // 已分派未完成. Any other state is written back unchanged, with an empty BussType and
                // InfoType.
                case "IncidentBack":
                    string IncidentBackTaskCode = getFormData(dtRow, "TaskCode");
                    TbIncidentTask tblbackTask = new TbIncidentTask();
                    tblbackTask.SQLEx = " and TaskCode='" + SqlEscape(IncidentBackTaskCode) + "'";
                    // The stored row must be read first because both the target state and the
                    // person named in the message depend on it.
                    DataTable backTable = new TWIncident(Bp.LoginSQLConnStr).TaskFilter(ref tblbackTask);

                    tyl.TaskCode = IncidentBackTaskCode;
                    string backType = "";
                    string InfoBackType = "";
                    // If no row is found, tyl.TaskState stays unset and backType and InfoBackType
                    // stay empty, yet the update and record insert below still run.
                    if (backTable.Rows.Count > 0)
                    {
                        // The states are compared as the enum's ToString text, the same form in
                        // which the write cases store them.
                        if (backTable.Rows[0]["TaskState"].ToString() == IncidentState.已提交未分派.ToString())
                        {
                            backType = ProcessState.分派人退回接待人;
                            tyl.TaskState = IncidentState.已登记未提交.ToString();
                            InfoBackType += "【" + Bp.LoginUserName + "】退回任务到【" + backTable.Rows[0]["OprUser"].ToString() + "】";
                        }
                        else if (backTable.Rows[0]["TaskState"].ToString() == IncidentState.已分派未完成.ToString())
                        {
                            // The message names the stored AssignUserName as the one the task goes
                            // back to.
                            backType = ProcessState.责任人退回分派人;
                            tyl.TaskState = IncidentState.已提交未分派.ToString();
                            InfoBackType += "【" + Bp.LoginUserName + "】退回任务到【" + backTable.Rows[0]["AssignUserName"].ToString() + "】";
                            // Clearing LiableUser on the way back to 已提交未分派 puts the task into the
                            // state WaitTask lists and HadExitTask filters on.
                            tyl.LiableUser = "";

                        }
                        else if (backTable.Rows[0]["TaskState"].ToString() == IncidentState.已完成未完结.ToString())
                        {
                            // A completed but unclosed task goes back to the liable user, whose
                            // stored LiableUserName appears in the message.
                            backType = ProcessState.分派人退回责任人;
                            tyl.TaskState = IncidentState.已分派未完成.ToString();
                            InfoBackType += "【" + Bp.LoginUserName + "】退回任务到【" + backTable.Rows[0]["LiableUserName"].ToString() + "】";


                        }
                        else
                        {
                            // Writing the stored state back keeps TaskUpdateBack from changing the
                            // state when no rule applies.
                            tyl.TaskState = backTable.Rows[0]["TaskState"].ToString();
                        }
                    }



                    tyltp.InfoType = InfoBackType;
                    // The same text, naming who returned the task to whom, goes to both the
                    // history record and the task's AssignExitReason.
                    tyl.AssignExitReason = InfoBackType;
                    string RemindersNoticeMethod = getFormData(dtRow, "SystemMessage");
                    string RemindersNoticeMethod1 = getFormData(dtRow, "ShortMessage");
                    tyltp.ProcessCode = Guid.NewGuid().ToString();
                    tyltp.TaskCode = getFormData(dtRow, "TaskCode");
                    tyltp.BussType = backType;
                    tyltp.ProcessContent = getFormData(dtRow, "ProcessContent");
                    tyltp.RemindersContent = getFormData(dtRow, "ProcessContent");
                    tyltp.RemindersNoticeUser = getFormData(dtRow, "RemindersNoticeUser");
                    tyltp.RemindersDate = DateTime.Now.ToString();
                    tyltp.RemindersUser = (Bp.LoginUserName).ToString();
                    tyltp.ProcessDate = System.DateTime.Now.ToString();
                    string backRemindersNoticeUserCode = getFormData(dtRow, "RemindersNoticeUserCode");
                    // Same three-mode choice as the other cases, with MsgSend2 writing
                    // return-titled system messages and SMS carrying the form's ProcessContent.
                    if (RemindersNoticeMethod == "on" && RemindersNoticeMethod1 != "on")
                    {
                        tyltp.RemindersNoticeMethod = "0";

                        if (backRemindersNoticeUserCode != "")
                        {
                            string[] distributionArray = backRemindersNoticeUserCode.Split(',');
                            for (int i = 0; i < distributionArray.Length; i++)
                            {
                                MsgSend2(tyltp.TaskCode, distributionArray[i]);
                            }
                        }
                    }
                    else if (RemindersNoticeMethod == "on" && RemindersNoticeMethod1 == "on")
                    {
                        tyltp.RemindersNoticeMethod = "0,1";
                        if (backRemindersNoticeUserCode != "")
                        {
                            string[] distributionArray = backRemindersNoticeUserCode.Split(',');
                            for (int i = 0; i < distributionArray.Length; i++)
                            {
                                MsgSend2(tyltp.TaskCode, distributionArray[i]);
                            }
                            for (int j = 0; j < distributionArray.Length; j++)
                            {

                                SmsSend(tyltp.ProcessContent, distributionArray[j]);
                            }
                        }
                    }
                    else if (RemindersNoticeMethod1 == "on")
                    {
                        tyltp.RemindersNoticeMethod = "1";
                        if (backRemindersNoticeUserCode != "")
                        {
                            string[] distributionArray = backRemindersNoticeUserCode.Split(',');
                            for (int j = 0; j < distributionArray.Length; j++)
                            {
                                SmsSend(tyltp.ProcessContent, distributionArray[j]);
                            }
                        }

                    }

                    // The task update runs before the record insert. Neither is in a try block,
                    // and the case returns "".
                    new TWIncident(Bp.LoginSQLConnStr).TaskUpdateBack(ref tyl);
                    new TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref tyltp);

                    break;
                // Profeesion passes ten form columns straight to the report method. The DataRow
                // indexer throws ArgumentException for an absent column, so the caller must send
                // all ten.
                case "Profeesion"://业务统计
                    DataTable dtReport = new DataTable();
                    dtReport = new TWIncident(Bp.LoginSQLConnStr).Incident_Report_Profeesion(dtRow["CommID"].ToString(), dtRow["RoomType"].ToString(), dtRow["TaskType"].ToString(), dtRow["JieguanStartDate"].ToString(), dtRow["JieguanEndDate"].ToString(), dtRow["IncidentStartDate"].ToString(), dtRow["IncidentEndDate"].ToString(), dtRow["FilshStartDate"].ToString(), dtRow["FilshEndDate"].ToString(), dtRow["ProfessionType"].ToString());
                    // For reports the JSON total is the row count of the returned table, not a
                    // paging total.
                    ret = DataTable2Json(dtReport, dtReport.Rows.Count);
                    break;
                case "ProfeesionA"://业务统计 按原因
                    DataTable dtReportA = new DataTable();
                    // hiIsSQLData stays "" when its column is absent, which selects the database
                    // path below.
                    if (dtRow.Table.Columns.Contains("hiIsSQLData"))
                    {
                        hiIsSQLData = dtRow["hiIsSQLData"].ToString();
                    }
                    // BigReasonCode and SmallReasonCode are reset to "" and read only if their
                    // columns exist, then passed to the report as they are.
                    BigReasonCode = "";
                    if (Data.Columns.Contains("BigReasonCode"))
                    {
                        BigReasonCode = dtRow["BigReasonCode"].ToString();
                    }
                    SmallReasonCode = "";
                    if (Data.Columns.Contains("SmallReasonCode"))
                    {
                        SmallReasonCode = dtRow["SmallReasonCode"].ToString();
                    }
                    // With hiIsSQLData "-1" no query runs. A table with the report's column layout
                    // and one row of empty strings is returned instead, so the JSON has total 1
                    // and one blank row.
                    if (hiIsSQLData=="-1")
                    {
                        dtReportA.Columns.Add("thismoth", typeof(string));
                        dtReportA.Columns.Add("TypeNames", typeof(string));
                        dtReportA.Columns.Add("ALLCount", typeof(string));
                        dtReportA.Columns.Add("Hu", typeof(string));
                        dtReportA.Columns.Add("FilishCount", typeof(string));
                        dtReportA.Columns.Add("FilishHu", typeof(string));
                        dtReportA.Columns.Add("FilishRoteCount", typeof(string));
                        dtReportA.Columns.Add("FilishHuRoteCount", typeof(string));
                        dtReportA.Columns.Add("HuRote", typeof(string));
                        dtReportA.Columns.Add("TypeIndex", typeof(string));

                        DataRow drÍ = dtReportA.NewRow();
                        drÍ["thismoth"] = "";
                        drÍ["TypeNames"] = "";
                        drÍ["ALLCount"] = "";
                        drÍ["Hu"] = "";
                        drÍ["FilishCount"] = "";
                        drÍ["FilishHu"] = "";
                        drÍ["FilishRoteCount"] = "";
                        drÍ["FilishHuRoteCount"] = "";
                        drÍ["HuRote"] = "";
                        drÍ["TypeIndex"] = "";
                        dtReportA.Rows.Add(drÍ);
                        
                    }
                    else
                    {
                        // This path reads eight more columns with the indexer, so all of them must
                        // be present.
                        dtReportA = new TWIncident(Bp.LoginSQLConnStr).Incident_Report_ProfeesionA(dtRow["ReasonType"].ToString(), dtRow["ThisStartDate"].ToString(), dtRow["ThisEndDate"].ToString(), dtRow["ThisYearStartDate"].ToString(), dtRow["ThisYearEndDate"].ToString(), dtRow["AllStartDate"].ToString(), dtRow["AllEndDate"].ToString(), dtRow["PayStateName"].ToString(), BigReasonCode, SmallReasonCode);
                       
                    }
                    ret = DataTable2Json(dtReportA, dtReportA.Rows.Count);
                    break;
                // ProfeesionB follows the same steps as ProfeesionA. Its placeholder layout adds
                // OrganName and CommName, and its report call takes CommIDs, TongjiType and task
                // dates.
                case "ProfeesionB"://业务统计 按例会
                    DataTable dtReportB = new DataTable();
                    if (dtRow.Table.Columns.Contains("hiIsSQLData"))
                    {
                        hiIsSQLData = dtRow["hiIsSQLData"].ToString();
                    }
                    BigReasonCode = "";
                    if (Data.Columns.Contains("BigReasonCode"))
                    {
                        BigReasonCode = dtRow["BigReasonCode"].ToString();
                    }
                    SmallReasonCode = "";
                    if (Data.Columns.Contains("SmallReasonCode"))
                    {
                        SmallReasonCode = dtRow["SmallReasonCode"].ToString();
                    }
                    if (hiIsSQLData == "-1")
                    {
                        dtReportB.Columns.Add("OrganName", typeof(string));
                        dtReportB.Columns.Add("CommName", typeof(string));
                        dtReportB.Columns.Add("TypeNames", typeof(string));
                        dtReportB.Columns.Add("ALLCount", typeof(string));
                        dtReportB.Columns.Add("Hu", typeof(string));
                        dtReportB.Columns.Add("FilishCount", typeof(string));
                        dtReportB.Columns.Add("FilishHu", typeof(string));
                        dtReportB.Columns.Add("FilishRoteCount", typeof(string));
                        dtReportB.Columns.Add("FilishHuRoteCount", typeof(string));
                        dtReportB.Columns.Add("HuRote", typeof(string));
                        dtReportB.Columns.Add("TypeIndex", typeof(string));
                        DataRow drÍ = dtReportB.NewRow();
                       
                        drÍ["OrganName"] = "";
                        drÍ["CommName"] = "";
                        drÍ["TypeNames"] = "";
                        drÍ["ALLCount"] = "";
                        drÍ["Hu"] = "";
                        drÍ["FilishCount"] = "";
                        drÍ["FilishHu"] = "";
                        drÍ["FilishRoteCount"] = "";
                        drÍ["FilishHuRoteCount"] = "";
                        drÍ["HuRote"] = "";
                        drÍ["TypeIndex"] = "";
                        dtReportB.Rows.Add(drÍ);

                    }
                    else
                    {
                        // Only the database path needs CommIDs, TongjiType, ReasonType,
                        // TaskStartDate, TaskEndDate and PayStateName; the "-1" path reads none of
                        // them.
                        dtReportB = new TWIncident(Bp.LoginSQLConnStr).Incident_Report_ProfeesionB(dtRow["CommIDs"].ToString(), dtRow["TongjiType"].ToString(), dtRow["ReasonType"].ToString(), dtRow["TaskStartDate"].ToString(), dtRow["TaskEndDate"].ToString(), dtRow["PayStateName"].ToString(), BigReasonCode, SmallReasonCode);
                    }
                    ret = DataTable2Json(dtReportB, dtReportB.Rows.Count);
                    break;
                // SaveSituation only appends a process record of type ProcessState.核实情况 holding
                // the user's text. The task row is untouched and the case returns "".
                case "SaveSituation":
                    tyltp.ProcessCode = Guid.NewGuid().ToString();
                    tyltp.TaskCode = getFormData(dtRow, "TaskCode");
                    tyltp.BussType = ProcessState.核实情况;
                    tyltp.InfoType = "【" + Bp.LoginUserName + "】进行了" + ProcessState.核实情况;
                    tyltp.ProcessContent = Bp.LoginUserName+"于"+DateTime.Now.ToString()+"进行了情况核实：" + getFormData(dtRow, "ProcessContent");
                    tyltp.ProcessDate = System.DateTime.Now.ToString();
                    tyltp.ProcessUser = Bp.LoginUserName;
                    new TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref tyltp);
                    break;
                // The list cases hand the whole table to helpers that return paged grid JSON built
                // by DataTableToEasyUiGrid.
                case "WaitTask": //待分派业务
                    ret=WaitTask(Data);
                    break;
                case "WaitCompleteTask": //待完成业务
                    ret = WaitCompleteTask(Data);
                    break;
                case "HadExitTask": //被退回业务
                    ret = HadExitTask(Data);
                    break;
                case "RemindersTask": //催办业务
                    ret = RemindersTask(Data);
                    break;
                case "DealingTask": //处理中业务
                    ret = DealingTask(Data);
                    break;
                case "OverDueTask": //过期业务
                    ret = OverDueTask(Data);
                    break;
                case "ConsultTask": //协商业务
                    ret = ConsultTask(Data);
                    break;
                case "LitigationNotice": //诉讼业务
                    ret = LitigationNotice(Data);
                    break;
            }
            return ret;
        }
        #region 我的查询
        #region 诉讼业务
        
        /// <summary>
        /// Each list helper follows the same steps. It builds Where from four optional filters,
        /// builds two role-scoped halves joined by UNION ALL and adds a state condition to both. It
        /// then may switch the view, pages the result and serializes it. This one keeps every state
        /// except 已登记未提交, 已完成未完结 and 已完结, and reads View_Incident_TaskLitigation_Filter.
        /// </summary>
        private string LitigationNotice(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string Where = "";//查询条件
            // CommID filters only when it is neither "" nor "0". The text filters use LIKE
            // '%value%' contains matching, so TaskNum "12" matches "A120". Every value goes
            // through SqlEscape first.
            if (dr["CommID"].ToString() != "" && dr["CommID"].ToString() != "0")
            {
                Where += " AND CommID = '" + SqlEscape(dr["CommID"].ToString()) + "'";
            }
            if (dr["CommName"].ToString() != "")
            {
                Where += " AND CommName LIKE '%" + SqlEscape(dr["CommName"].ToString()) + "%'";
            }
            if (dr["TaskNum"].ToString() != "")
            {
                Where += " AND TaskNum LIKE '%" + SqlEscape(dr["TaskNum"].ToString()) + "%'";
            }
            if (dr["RoomSign"].ToString() != "")
            {
                Where += " AND RoomSign LIKE '%" + SqlEscape(dr["RoomSign"].ToString()) + "%'";
            }

            // where1 and where2 differ only in TypeCode 'af' with '未交付' versus 'bf' with '已交付'.
            // Both drop TaskType '快速处理流程' and require the login user to hold a role linked to the
            // task's BigReasonCode for that TypeCode. ISNULL(PayStateName,'') can equal only one
            // of the two values, so no row passes both halves and UNION ALL adds no duplicates.
            // Rows with any other PayStateName, including NULL, appear in neither half.
            string where1 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='af'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='未交付'";
            where1 = string.Format(where1, Bp.LoginUserCode);
            string where2 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='bf'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='已交付'";
            where2 = string.Format(where2, Bp.LoginUserCode);

            DataTable dtResult = new DataTable();
            int ret = 0;
            int counts = 0;
            // rows and page are read with Convert.ToInt32 and passed to the paging call, so a
            // missing or non-numeric value throws before any query runs.
            int rows = Convert.ToInt32(dr["rows"]);
            int page = Convert.ToInt32(dr["page"]);

            string sql1 = 
                " SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
                // Limits communities to those whose RoleCode occurs inside the LoginRoles string,
                // with single quotes removed. CHARINDEX is a substring test, so a RoleCode "R1"
                // also matches a roles string "R12".
                string sql1_1 = " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
                sql1 += sql1_1 + where1;

                string sql2 =
                " Union all SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
                string sql2_2 = sql1_1 + where2;
                sql2 += sql2_2;
            //根据用户角色查询报事
                sql1 += " and TaskState!='" + IncidentState.已登记未提交 + "' and TaskState!='" + IncidentState.已完成未完结 + "' and TaskState!='" + IncidentState.已完结 + "'";

                // The state condition is appended to each half separately, because text added
                // after the union would bind only to the second SELECT.
                sql2 += " and TaskState!='" + IncidentState.已登记未提交 + "' and TaskState!='" + IncidentState.已完成未完结 + "' and TaskState!='" + IncidentState.已完结 + "'";
            string sql = sql1 + sql2;

            // Replace swaps every occurrence of the view name, that is the FROM clause of both
            // halves, once the text is complete.
            sql = sql.Replace("View_Incident_Task_Filter", "View_Incident_TaskLitigation_Filter");
            // The paging call fills counts with the overall total, which becomes the grid's total.
            // dtResult holds one page, and the last argument names the columns returned.
            dtResult = new TWIncident(Bp.LoginSQLConnStr).Incident_TaskLitigation_CutPageEx(ref ret, ref counts, sql, page, rows, "TaskNum,TaskState,TaskCode,RoomSign,AssignDate,LiableUserName,TaskMemo,AssignUserName,CommName,BuildsRenovation");

            string jsonString = this.DataTableToEasyUiGrid(dtResult, counts);
            return jsonString;
        }
        #endregion
        #region 协商业务
        
        /// <summary>
        /// Same steps and state exclusions as LitigationNotice, but this one reads
        /// View_Incident_TaskNegotiation_Filter through its own paging method.
        /// </summary>
        private string ConsultTask(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string Where = "";//查询条件
            if (dr["CommID"].ToString() != "" && dr["CommID"].ToString() != "0")
            {
                Where += " AND CommID = '" + SqlEscape(dr["CommID"].ToString()) + "'";
            }
            if (dr["CommName"].ToString() != "")
            {
                Where += " AND CommName LIKE '%" + SqlEscape(dr["CommName"].ToString()) + "%'";
            }
            if (dr["TaskNum"].ToString() != "")
            {
                Where += " AND TaskNum LIKE '%" + SqlEscape(dr["TaskNum"].ToString()) + "%'";
            }
            if (dr["RoomSign"].ToString() != "")
            {
                Where += " AND RoomSign LIKE '%" + SqlEscape(dr["RoomSign"].ToString()) + "%'";
            }

            string where1 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='af'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='未交付'";
            where1 = string.Format(where1, Bp.LoginUserCode);
            string where2 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='bf'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='已交付'";
            where2 = string.Format(where2, Bp.LoginUserCode);

            DataTable dtResult = new DataTable();
            int ret = 0;
            int counts = 0;
            int rows = Convert.ToInt32(dr["rows"]);
            int page = Convert.ToInt32(dr["page"]);

            // This query applies the Where string built above, as the other lists do.
            string sql1 = " SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
            string sql1_1 = " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
            sql1 += sql1_1 + where1;

            string sql2 = " Union all SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
            string sql2_2 = sql1_1 + where2;
            sql2 += sql2_2;
            //根据用户角色查询报事
            sql1 += " and TaskState!='" + IncidentState.已登记未提交 + "' and TaskState!='" + IncidentState.已完成未完结 + "' and TaskState!='" + IncidentState.已完结 + "'";

            sql2 += " and TaskState!='" + IncidentState.已登记未提交 + "' and TaskState!='" + IncidentState.已完成未完结 + "' and TaskState!='" + IncidentState.已完结 + "'";
            string sql = sql1 + sql2;

            // The swap must come after both halves are built, since each half names the view once.
            sql = sql.Replace("View_Incident_Task_Filter", "View_Incident_TaskNegotiation_Filter");
            dtResult = new TWIncident(Bp.LoginSQLConnStr).Incident_TaskNegotiation_CutPageEx(ref ret, ref counts, sql, page, rows, "TaskNum,TaskState,TaskCode,RoomSign,AssignDate,LiableUserName,TaskMemo,AssignUserName,CommName,BuildsRenovation");

            string jsonString = this.DataTableToEasyUiGrid(dtResult, counts);
            return jsonString;
        }
        #endregion
        #region 过期业务
        
        /// <summary>
        /// Adds TimeOutHours&gt;DealHours and also excludes IncidentState.已撤销. It stays on
        /// View_Incident_Task_Filter, with no Replace.
        /// </summary>
        private string OverDueTask(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string Where = "";//查询条件
            if (dr["CommID"].ToString() != "" && dr["CommID"].ToString() != "0")
            {
                Where += " AND CommID = '" + SqlEscape(dr["CommID"].ToString()) + "'";
            }
            if (dr["CommName"].ToString() != "")
            {
                Where += " AND CommName LIKE '%" + SqlEscape(dr["CommName"].ToString()) + "%'";
            }
            if (dr["TaskNum"].ToString() != "")
            {
                Where += " AND TaskNum LIKE '%" + SqlEscape(dr["TaskNum"].ToString()) + "%'";
            }
            if (dr["RoomSign"].ToString() != "")
            {
                Where += " AND RoomSign LIKE '%" + SqlEscape(dr["RoomSign"].ToString()) + "%'";
            }

            string where1 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='af'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='未交付'";
            where1 = string.Format(where1, Bp.LoginUserCode);
            string where2 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='bf'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='已交付'";
            where2 = string.Format(where2, Bp.LoginUserCode);
            
            DataTable dtResult = new DataTable();
            int ret = 0;
            int counts = 0;
            int rows = Convert.ToInt32(dr["rows"]);
            int page = Convert.ToInt32(dr["page"]);

            string sql1 =
                " SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;


            string sql1_1 = " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
            sql1 += sql1_1 + where1;

            string sql2 =
                " Union all SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
            string sql2_2 = sql1_1 + where2;
            sql2 += sql2_2;
                //根据用户角色查询报事
                sql1 += " and TimeOutHours>DealHours and TaskState!='" + IncidentState.已登记未提交 + "' and TaskState!='" + IncidentState.已完成未完结 + "' and TaskState!='" + IncidentState.已完结 + "' and TaskState!='" + IncidentState.已撤销 + "' ";

                // The timeout and state tests are repeated in the second half for the same reason
                // as in the other lists.
                sql2 += " and TimeOutHours>DealHours and TaskState!='" + IncidentState.已登记未提交 + "' and TaskState!='" + IncidentState.已完成未完结 + "' and TaskState!='" + IncidentState.已完结 + "' and TaskState!='" + IncidentState.已撤销 + "' ";
            string sql = sql1 + sql2;

            dtResult = new TWIncident(Bp.LoginSQLConnStr).Incident_Task_CutPageEx(ref ret, ref counts, sql, page, rows, "TaskNum,TaskState,TaskCode,RoomSign,AssignDate,LiableUserName,TaskMemo,AssignUserName,CommName,BuildsRenovation");

            string jsonString = this.DataTableToEasyUiGrid(dtResult, counts);
            return jsonString;
        }
        #endregion
        #region 处理中业务
        
        /// <summary>
        /// Keeps only IncidentState.已分派未完成, the state set by SaveDistribution and by IncidentBack
        /// when it moves back from 已完成未完结.
        /// </summary>
        private string DealingTask(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string Where = "";//查询条件
            if (dr["CommID"].ToString() != "" && dr["CommID"].ToString() != "0")
            {
                Where += " AND CommID = '" + SqlEscape(dr["CommID"].ToString()) + "'";
            }
            if (dr["CommName"].ToString() != "")
            {
                Where += " AND CommName LIKE '%" + SqlEscape(dr["CommName"].ToString()) + "%'";
            }
            if (dr["TaskNum"].ToString() != "")
            {
                Where += " AND TaskNum LIKE '%" + SqlEscape(dr["TaskNum"].ToString()) + "%'";
            }
            if (dr["RoomSign"].ToString() != "")
            {
                Where += " AND RoomSign LIKE '%" + SqlEscape(dr["RoomSign"].ToString()) + "%'";
            }

            string where1 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='af'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='未交付'";
            where1 = string.Format(where1, Bp.LoginUserCode);
            string where2 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='bf'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='已交付'";
            where2 = string.Format(where2, Bp.LoginUserCode);
            
            DataTable dtResult = new DataTable();
            int ret = 0;
            int counts = 0;
            int rows = Convert.ToInt32(dr["rows"]);
            int page = Convert.ToInt32(dr["page"]);

            string sql1 =
                " SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
            string sql1_1 = " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
            sql1 += sql1_1 + where1;

            string sql2 =
                " Union all SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
            string sql2_2 = sql1_1 + where2;
            sql2 += sql2_2;
            //根据用户角色查询报事
                sql1 += " and TaskState='" + IncidentState.已分派未完成 + "'";

                sql2 += " and TaskState='" + IncidentState.已分派未完成 + "'";
            string sql = sql1 + sql2;
			
            // The default view is used as built, and the columns returned include AssignDate and
            // LiableUserName.
            dtResult = new TWIncident(Bp.LoginSQLConnStr).Incident_Task_CutPageEx(ref ret, ref counts, sql, page, rows, "TaskNum,TaskState,TaskCode,RoomSign,AssignDate,LiableUserName,TaskMemo,AssignUserName,CommName,BuildsRenovation");

            string jsonString = this.DataTableToEasyUiGrid(dtResult, counts);
            return jsonString;
        }
        #endregion
        #region 催办任务
        
        /// <summary>
        /// Same exclusions as LitigationNotice, but this one reads
        /// View_Incident_TaskReminders_Filter.
        /// </summary>
        private string RemindersTask(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string Where = "";//查询条件
            if (dr["CommID"].ToString() != "" && dr["CommID"].ToString() != "0")
            {
                Where += " AND CommID = '" + SqlEscape(dr["CommID"].ToString()) + "'";
            }
            if (dr["CommName"].ToString() != "")
            {
                Where += " AND CommName LIKE '%" + SqlEscape(dr["CommName"].ToString()) + "%'";
            }
            if (dr["TaskNum"].ToString() != "")
            {
                Where += " AND TaskNum LIKE '%" + SqlEscape(dr["TaskNum"].ToString()) + "%'";
            }
            if (dr["RoomSign"].ToString() != "")
            {
                Where += " AND RoomSign LIKE '%" + SqlEscape(dr["RoomSign"].ToString()) + "%'";
            }

            string where1 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='af'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='未交付'";
            where1 = string.Format(where1, Bp.LoginUserCode);
            string where2 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='bf'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='已交付'";
            where2 = string.Format(where2, Bp.LoginUserCode);

            DataTable dtResult = new DataTable();
            int ret = 0;
            int counts = 0;
            int rows = Convert.ToInt32(dr["rows"]);
            int page = Convert.ToInt32(dr["page"]);

            string sql1 =
                " SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
            string sql1_1 = " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
            sql1 += sql1_1 + where1;

            string sql2 =
                " Union all SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
                string sql2_2 = sql1_1 + where2;
                sql2 += sql2_2;
            //根据用户角色查询报事
                sql1 += " and TaskState!='" + IncidentState.已登记未提交 + "' and TaskState!='" + IncidentState.已完成未完结 + "' and TaskState!='" + IncidentState.已完结 + "'";

                sql2 += " and TaskState!='" + IncidentState.已登记未提交 + "' and TaskState!='" + IncidentState.已完成未完结 + "' and TaskState!='" + IncidentState.已完结 + "'";
            string sql = sql1 + sql2;

            sql = sql.Replace("View_Incident_Task_Filter", "View_Incident_TaskReminders_Filter");
            // This list returns RemindersDate and RemindersUser in place of AssignDate and
            // LiableUserName.
            dtResult = new TWIncident(Bp.LoginSQLConnStr).Incident_TaskReminders_CutPageEx(ref ret, ref counts, sql, page, rows, "TaskNum,TaskState,TaskCode,RoomSign,RemindersDate,RemindersUser,TaskMemo,AssignUserName,CommName,BuildsRenovation");

            string jsonString = this.DataTableToEasyUiGrid(dtResult, counts);
            return jsonString;
        }
        #endregion
        #region 被退回的任务列表
        
        /// <summary>
        /// Keeps tasks in IncidentState.已提交未分派 whose BussType is the literal '责任人退回分派人', read from
        /// View_Incident_TaskBack_Filter.
        /// </summary>
        private string HadExitTask(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string Where = "";//查询条件
            if (dr["CommID"].ToString() != "" && dr["CommID"].ToString() != "0")
            {
                Where += " AND CommID = '" + SqlEscape(dr["CommID"].ToString()) + "'";
            }
            if (dr["CommName"].ToString() != "")
            {
                Where += " AND CommName LIKE '%" + SqlEscape(dr["CommName"].ToString()) + "%'";
            }
            if (dr["TaskNum"].ToString() != "")
            {
                Where += " AND TaskNum LIKE '%" + SqlEscape(dr["TaskNum"].ToString()) + "%'";
            }
            if (dr["RoomSign"].ToString() != "")
            {
                Where += " AND RoomSign LIKE '%" + SqlEscape(dr["RoomSign"].ToString()) + "%'";
            }

            string where1 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='af'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='未交付'";
            where1 = string.Format(where1, Bp.LoginUserCode);
            string where2 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='bf'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='已交付'";
            where2 = string.Format(where2, Bp.LoginUserCode);
            

            DataTable dtResult = new DataTable();
            int ret = 0;
            int counts = 0;
            int rows = Convert.ToInt32(dr["rows"]);
            int page = Convert.ToInt32(dr["page"]);

            string sql1 =
                " SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
            string sql1_1 = " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
            sql1 += sql1_1 + where1;

            string sql2 =
                " Union all SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
                string sql2_2 = sql1_1 + where2;
                sql2 += sql2_2;
            //根据用户角色查询报事
                sql1 += " and BussType='责任人退回分派人' and TaskState='" + IncidentState.已提交未分派 + "'";
                sql2 += " and BussType='责任人退回分派人' and TaskState='" + IncidentState.已提交未分派 + "'";
            string sql = sql1 + sql2;

            sql = sql.Replace("View_Incident_Task_Filter", "View_Incident_TaskBack_Filter");
            // The BussType test is applied to both halves, so only returned tasks in that state
            // appear.
            dtResult = new TWIncident(Bp.LoginSQLConnStr).Incident_TaskBack_CutPageEx(ref ret, ref counts, sql, page, rows, "TaskNum,TaskState,TaskCode,RoomSign,AssignDate,LiableUserName,TaskMemo,AssignUserName,CommName,BuildsRenovation");

            string jsonString = this.DataTableToEasyUiGrid(dtResult, counts);
            return jsonString;
        }
        #endregion
        #region 待完成任务列表
        /// <summary>
        /// Keeps IncidentState.已完成未完结, which SaveProcess sets when TaskDing is "false" and Control
        /// sets when reopening a task.
        /// </summary>
        private string WaitCompleteTask(DataTable Data)
        {

            DataRow dr = Data.Rows[0];
            string Where = "";//查询条件
            if (dr["CommID"].ToString() != "" && dr["CommID"].ToString() != "0")
            {
                Where += " AND CommID = '" + SqlEscape(dr["CommID"].ToString()) + "'";
            }
            if (dr["CommName"].ToString() != "")
            {
                Where += " AND CommName LIKE '%" + SqlEscape(dr["CommName"].ToString()) + "%'";
            }
            if (dr["TaskNum"].ToString() != "")
            {
                Where += " AND TaskNum LIKE '%" + SqlEscape(dr["TaskNum"].ToString()) + "%'";
            }
            if (dr["RoomSign"].ToString() != "")
            {
                Where += " AND RoomSign LIKE '%" + SqlEscape(dr["RoomSign"].ToString()) + "%'";
            }

            string where1 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='af'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='未交付'";
            where1 = string.Format(where1, Bp.LoginUserCode);
            string where2 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='bf'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='已交付'";
            where2 = string.Format(where2, Bp.LoginUserCode);
           
            DataTable dtResult = new DataTable();
            int ret = 0;
            int counts = 0;
            int rows = Convert.ToInt32(dr["rows"]);
            int page = Convert.ToInt32(dr["page"]);

            string sql1 =
                " SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
                string sql1_1 = " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
                sql1 += sql1_1 + where1;

                string sql2 =
                " Union all SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
                string sql2_2 = sql1_1 + where2;
                sql2 += sql2_2;
            //根据用户角色查询报事
                sql1 += " and TaskState='" + IncidentState.已完成未完结 + "'";

                sql2 += " and TaskState='" + IncidentState.已完成未完结 + "'";
            string sql = sql1 + sql2;

            // This list returns TaskCompleteDate in place of AssignDate.
            dtResult = new TWIncident(Bp.LoginSQLConnStr).Incident_Task_CutPageEx(ref ret, ref counts, sql, page, rows, "TaskNum,TaskState,TaskCode,RoomSign,TaskCompleteDate,LiableUserName,TaskMemo,AssignUserName,CommName,BuildsRenovation");

            string jsonString = this.DataTableToEasyUiGrid(dtResult, counts);
            return jsonString;
        }
        #endregion
        #region 待分派任务列表
        /// <summary>
        /// 待分派任务列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        
        private string WaitTask(DataTable Data)
        {

            // Keeps IncidentState.已提交未分派, the state a task reaches after submission or after
            // IncidentBack returns it from 已分派未完成.
            DataRow dr = Data.Rows[0];
            string Where = "";//查询条件
            if (dr["CommID"].ToString() != "" && dr["CommID"].ToString() != "0")
            {
                Where += " AND CommID = '" + SqlEscape(dr["CommID"].ToString()) + "'";
            }
            if (dr["CommName"].ToString() != "")
            {
                Where += " AND CommName LIKE '%" + SqlEscape(dr["CommName"].ToString()) + "%'";
            }
            if (dr["TaskNum"].ToString() != "")
            {
                Where += " AND TaskNum LIKE '%" + SqlEscape(dr["TaskNum"].ToString()) + "%'";
            }
            if (dr["RoomSign"].ToString() != "")
            {
                Where += " AND RoomSign LIKE '%" + SqlEscape(dr["RoomSign"].ToString()) + "%'";
            }

            string where1 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='af'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='未交付'";
            where1 = string.Format(where1, Bp.LoginUserCode);
            string where2 = " and TaskType!='快速处理流程' and (select count(*) from view_Sys_UserRole_Filter2 where UserCode='{0}' and sysRolecode IN (select B.RoleCode from Tb_Incident_Reason as A LEFT JOIN Tb_Incident_ReasonRole AS B ON A.ReasonCode=B.ReasonCode WHERE B.TypeCode='bf'  and A.ReasonCode=BigReasonCode))>0 AND ISNULL(PayStateName,'')='已交付'";
            where2 = string.Format(where2, Bp.LoginUserCode);

            DataTable dtResult = new DataTable();
            int ret = 0;
            int counts = 0;
            int rows = Convert.ToInt32(dr["rows"]);
            int page = Convert.ToInt32(dr["page"]);

            string sql1 =
                " SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
            string sql1_1 = " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
            sql1 += sql1_1 + where1;

            string sql2 =
                " Union all SELECT * FROM View_Incident_Task_Filter WHERE 1=1 " + Where;
            string sql2_2 = sql1_1 + where2;
            sql2 += sql2_2;
            //根据用户角色查询报事
                sql1 += " and TaskState='" + IncidentState.已提交未分派 + "'";
                sql2 += " and TaskState='" + IncidentState.已提交未分派 + "'";
            string sql = sql1 + sql2;
           

            // The columns returned include CustTypeName, OrderDate and RegUser, with no liable
            // user, since none is assigned yet.
            dtResult = new TWIncident(Bp.LoginSQLConnStr).Incident_Task_CutPageEx(ref ret, ref counts, sql, page, rows, "TaskNum,TaskState,TaskCode,CustTypeName,RoomSign,OrderDate,RegUser,TaskMemo,AssignUserName,CommName,BuildsRenovation");

            string jsonString = this.DataTableToEasyUiGrid(dtResult, counts);
            return jsonString;
        }
        #endregion




        /// <summary>
        /// Builds {"total":N, "rows":[...]} where N is the caller's total, not the page's row
        /// count. Every cell becomes its ToString text, so DBNull turns into "" and numbers into
        /// strings. A total of 42 with one row TaskNum=7 gives {"total":42,
        /// "rows":[{"TaskNum":"7"}]}.
        /// </summary>
        private String DataTableToEasyUiGrid(DataTable dt, int counts)
        {
            StringBuilder strJson = new StringBuilder();
            strJson.Append("{");
            strJson.AppendFormat("\"total\":{0}, ", counts);
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            ArrayList arrayList = new ArrayList();
            // An empty table still yields a valid object, with "rows":[] and the given total.
            foreach (DataRow dataRow in dt.Rows)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();  //实例化一个参数集合
                foreach (DataColumn dataColumn in dt.Columns)
                {
                    // Column names in one DataTable are unique, so Dictionary.Add cannot hit a
                    // duplicate key here.
                    dictionary.Add(dataColumn.ColumnName, dataRow[dataColumn.ColumnName].ToString());
                }
                arrayList.Add(dictionary); //ArrayList集合中添加键值
            }
            // JavaScriptSerializer escapes quotes and control characters inside the values. The
            // braces and the total around it are written by hand.
            string pagedata = serializer.Serialize(arrayList);
            strJson.Append("\"rows\":" + pagedata);
            strJson.Append("}");
            return strJson.ToString();
        }
        #endregion
        /// <summary>
        /// 发送消息通知
        /// </summary>
        private void MsgSend5(string TaskCode, string UserCode)
        {
            //定义消息编码，通知消息的链接需要
            string MessageCode = Guid.NewGuid().ToString();
            // The four message senders differ only in the title wording, and each inserts one
            // system message for one user code. The GUID MessageCode is built into the title link
            // so the reading page can open this message, and the content link carries the task
            // code URL-encoded.
            TbSysMessage tyl = new TbSysMessage();
            tyl.MessageCode = MessageCode; //消息编码
            tyl.UserCode = UserCode; //输出接收消息人的编码
            tyl.MsgTitle = "<a href=\"/HM/M_Main/sys/MessageRead.aspx?Page=1&from=MessageBrowse.aspx&MessageCode=" + MessageCode + "\">【" + Bp.LoginUserName.ToString() + "】发出任务进展信息(" + System.DateTime.Now.ToString() + ")</a>"; //消息标题
            tyl.Content = "<a href=\"/HM/M_Main/incidentNew/ProcessingManage.aspx?TaskCode=" + System.Web.HttpUtility.UrlEncode(TaskCode.ToString()) + "\">点击查看详情</a>"; //消息内容
            tyl.SendTime = System.DateTime.Now.ToString();
            // MsgType and MsgState are fixed at 1 in every sender.
            tyl.MsgType = 1;
            tyl.MsgState = 1;
            new TWBusinRule(Bp.LoginSQLConnStr).Sys_Message_Base_Insert(ref tyl);
        }
        private void MsgSend2(string TaskCode, string UserCode)
        {
            //定义消息编码，通知消息的链接需要
            string MessageCode = Guid.NewGuid().ToString();
            // The title wording here is used for returns; IncidentBack calls this sender.
            TbSysMessage tyl = new TbSysMessage();
            tyl.MessageCode = MessageCode; //消息编码
            tyl.UserCode = UserCode; //输出接收消息人的编码
            tyl.MsgTitle = "<a href=\"/HM/M_Main/sys/MessageRead.aspx?Page=1&from=MessageBrowse.aspx&MessageCode=" + MessageCode + "\">【" + Bp.LoginUserName.ToString() + "】发出退回信息(" + System.DateTime.Now.ToString() + ")</a>"; //消息标题
            tyl.Content = "<a href=\"/HM/M_Main/incidentNew/ProcessingManage.aspx?TaskCode=" + System.Web.HttpUtility.UrlEncode(TaskCode.ToString()) + "\">点击查看详情</a>"; //消息内容
            tyl.SendTime = System.DateTime.Now.ToString();
            tyl.MsgType = 1;
            tyl.MsgState = 1;
            new TWBusinRule(Bp.LoginSQLConnStr).Sys_Message_Base_Insert(ref tyl);
        }
        private void MsgSend1(string TaskCode, string UserCode)
        {
            //定义消息编码，通知消息的链接需要
            string MessageCode = Guid.NewGuid().ToString();
            // The title wording here is used for assignment notices; SaveDistribution calls this
            // sender.
            TbSysMessage tyl = new TbSysMessage();
            tyl.MessageCode = MessageCode; //消息编码
            tyl.UserCode = UserCode; //输出接收消息人的编码
            tyl.MsgTitle = "<a href=\"/HM/M_Main/sys/MessageRead.aspx?Page=1&from=MessageBrowse.aspx&MessageCode=" + MessageCode + "\">【" + Bp.LoginUserName.ToString() + "】发出分派通知信息(" + System.DateTime.Now.ToString() + ")</a>"; //消息标题
            tyl.Content = "<a href=\"/HM/M_Main/incidentNew/ProcessingManage.aspx?TaskCode=" + System.Web.HttpUtility.UrlEncode(TaskCode.ToString()) + "\">点击查看详情</a>"; //消息内容
            tyl.SendTime = System.DateTime.Now.ToString();
            tyl.MsgType = 1;
            tyl.MsgState = 1;
            new TWBusinRule(Bp.LoginSQLConnStr).Sys_Message_Base_Insert(ref tyl);
        }
        private void MsgSend(string TaskCode, string UserCode)
        {
            //定义消息编码，通知消息的链接需要
            string MessageCode = Guid.NewGuid().ToString();
            // The title wording here is used for reminders; SaveReminders calls this sender.
            TbSysMessage tyl = new TbSysMessage();
            tyl.MessageCode = MessageCode; //消息编码
            tyl.UserCode = UserCode; //输出接收消息人的编码
            tyl.MsgTitle = "<a href=\"/HM/M_Main/sys/MessageRead.aspx?Page=1&from=MessageBrowse.aspx&MessageCode=" + MessageCode + "\">【" + Bp.LoginUserName.ToString() + "】发出催办信息(" + System.DateTime.Now.ToString() + ")</a>"; //消息标题
            tyl.Content = "<a href=\"/HM/M_Main/incidentNew/ProcessingManage.aspx?TaskCode=" + System.Web.HttpUtility.UrlEncode(TaskCode.ToString()) + "\">点击查看详情</a>"; //消息内容
            tyl.SendTime = System.DateTime.Now.ToString();
            tyl.MsgType = 1;
            tyl.MsgState = 1;
            new TWBusinRule(Bp.LoginSQLConnStr).Sys_Message_Base_Insert(ref tyl);
        }


        /// <summary>
        /// 短信发送
        /// </summary>
        private void SmsSend(string Msg, string UserCode)
        {
            // Builds a code for the SMS and queues one message for the user, but only if the
            // stored mobile number has exactly 11 characters. A user who is not found, or whose
            // number has any other length, gets nothing and causes no error.
            string Id = "000000";
            long SendNumber = 0;
            // The prefix joins BulidAutoDateCode(3) with the login user code. This call builds
            // TWBusinRule without the connection string.
            string strSmsCode = new TWBusinRule().BulidAutoDateCode(3) + Bp.LoginUserCode.ToString(); //批次号 可要可不要

            SendNumber = SendNumber + 1;
            // SendNumber starts at 0 on each call, so it is 1 here. Id.Substring(1, 6 - 1) is
            // "00000", and appending "1" gives "000001", so SmsCode is strSmsCode followed by
            // "000001".
            string SmsCode = strSmsCode + Id.Substring(1, (Id.Length - (SendNumber).ToString().Length)) + (SendNumber).ToString();

            TbSysUser tbUser = new TbSysUser();
            // Only UserCode is set on the filter object, so the lookup is by that code alone.
            tbUser.UserCode = UserCode;
            // The mobile number is read from the user row looked up by the UserCode argument,
            // which is also passed to Sms_Send_Insert, next to the message
            // text.
            DataTable dtUser = new TWBusinRule(Bp.LoginSQLConnStr).Sys_User_Base_Filter(ref tbUser);
            if (dtUser.Rows.Count > 0)
            {
                DataRow drUser = dtUser.Rows[0];
                // The length test alone decides; an empty number fails it too.
                if (drUser["MobileTel"].ToString() != "" && (drUser["MobileTel"].ToString()).Length == 11) //移动电话
                {
                    // The row is written with the login organ code, the community id converted by
                    // AppGlobal.StrToInt, the number, the text, the user code, an empty string and
                    // the built code.
                    new TWBusinRule(Bp.LoginSQLConnStr).Sms_Send_Insert(Bp.LoginOrganCode.ToString(), AppGlobal.StrToInt(Bp.LoginCommID.ToString()), drUser["MobileTel"].ToString(), Msg, UserCode, "", SmsCode);
                }
            }



        }
        #region 参数转换
        /// <summary>
        /// Returns default(T) when the column is absent, which is null for string and 0 for int.
        /// Otherwise it returns Convert.ChangeType on the cell, which throws for text that cannot
        /// convert: "" or "abc" read as int raise FormatException.
        /// </summary>
        public T getFormData<T>(DataRow dRow, String key)
        {
            if (dRow.Table.Columns.Contains(key))
            {
                return (T)Convert.ChangeType(dRow[key], typeof(T));
            }
            return default(T);
        }
        public String getFormData(DataRow dRow, String key)
        {
            // The string form used by most fields, so an absent column yields null rather than "".
            return getFormData<String>(dRow, key);
        }
        /// <summary>
        /// DataTable转Json
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string DataTable2Json(DataTable dt, int counts)
        {
            // Produces the same shape as DataTableToEasyUiGrid. The report cases pass the table's
            // row count as the total.
            StringBuilder strJson = new StringBuilder();
            strJson.Append("{");
            strJson.AppendFormat("\"total\":{0}, ", counts);
            JavaScriptSerializer serializer = new JavaScriptSerializer();
            ArrayList arrayList = new ArrayList();
            foreach (DataRow dataRow in dt.Rows)
            {
                Dictionary<string, object> dictionary = new Dictionary<string, object>();  //实例化一个参数集合
                foreach (DataColumn dataColumn in dt.Columns)
                {
                    dictionary.Add(dataColumn.ColumnName, dataRow[dataColumn.ColumnName].ToString());
                }
                arrayList.Add(dictionary); //ArrayList集合中添加键值
            }
            string jsonStr = serializer.Serialize(arrayList);
            strJson.Append("\"rows\":" + jsonStr);
            strJson.Append("}");
            return strJson.ToString();
        }
        /// <summary>
        /// SQL字符串转义
        /// </summary>
        private static string SqlEscape(string value)
        {
            // Doubles each single quote so the value stays inside a quoted SQL literal, so O'Neil
            // becomes O''Neil; null becomes "".
            return value == null ? "" : value.Replace("'", "''");
        }
        #endregion
    }
}
