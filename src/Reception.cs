/*
 * Dispatches incident-reception operations: Operate takes an operation name and a DataTable whose
 * first row carries every parameter, runs the matching case and returns a string, usually JSON.
 * Write cases fill DBComTables.Incident record objects and save them through
 * BusinessRule.TWIncident, sometimes followed by in-system or SMS notices. List cases build a
 * chain of extra SQL conditions in strSQLWhere, pass it to a paging helper and serialize the page.
 * Statistics cases either return a one-row placeholder when hiIsSQLData is "-1", or fetch figures
 * and insert per-organization subtotal rows and a grand total with recomputed percentages.
 * CommIdList reduces a comma list to numeric IDs for IN clauses.
 */
using System;
using System.Linq;
using System.Data;
using Model;

namespace Libraries
{
    /// <summary>
    /// 报事接待
    /// </summary>
    public partial class Reception : PubInfo
    {
        /// <summary>
        /// Entry point for every operation of this class. Only Data.Rows[0] is read, so a table
        /// without rows fails at the first statement. Most cases index columns by name without
        /// checking, so a missing column raises an exception; only a few cases test
        /// Data.Columns.Contains first. The method returns strData, which stays empty for an
        /// unmatched OpType and for cases that only write.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            // Result text returned at the end. Each case that produces output assigns it, usually
            // through a JSONHelper serializer, and cases that only save data leave it empty.
            string strData = "";
            // Name of the table or view passed to BaseGetData.GetList in the cases that call that
            // helper directly (GetCustomer, GetAllCust, GetControlList, GetControUpdRecordlList).
            string sqlTable = "";
            // Holds the optional hiIsSQLData parameter in the statistics cases. It starts empty on
            // each call, so when the column is absent the query path runs, not the placeholder
            // path.
            string strData2 = "";
            // All request parameters come from this single row. Values are read with ToString(),
            // and a DBNull cell gives an empty string, which the filter checks below treat as "not
            // supplied".
            DataRow drParam = Data.Rows[0];
            // Receives the paged result of whichever list helper a case calls before it is
            // serialized.
            DataSet ds = new DataSet();
            // Used by SaveReceptionTask to hold the reception row read back after saving.
            DataTable dtj = new DataTable();
            // Holds the assignable users returned for GetAssignUserList.
            DataTable dtMan = new DataTable();
            // Accumulates the extra filter text. Every piece appended to it begins with AND (or
            // lowercase and), so it is a chain of additional conditions rather than a complete
            // WHERE clause, and pieces can be added in any order without changing the result.
            string strSQLWhere = "";
            // Out parameters demanded by the paging helpers' signatures; each list case passes
            // them by out.
            int intPageIndex, intPageCount;
            // Holds the HTML fragment that SaveReplay passes on for one message.
            string strFileName = "";
            // OpType must match a case label exactly, since C# string switches compare ordinally
            // and case-sensitively. There is no default branch, so an unknown name returns an
            // empty string.
            switch (OpType)
            {
                case "SaveReplay":    //保存留言
                    // Builds one message line as user, date and content separated by non-breaking
                    // spaces and ended by a line break. For example ReplayUser "U1", ReplayDate
                    // "D" and ReplayContent "ok" give "U1&nbsp;D&nbsp;ok<br>". The posted values
                    // are inserted as given.
                    strFileName = drParam["ReplayUser"].ToString() + "&nbsp;" + drParam["ReplayDate"].ToString()
                        + "&nbsp;" + drParam["ReplayContent"].ToString() + "<br>";
                    // ReplayContent receives the process code and the formatted line; the case
                    // produces no result text.
                    ReplayContent(drParam["ProcessCode"].ToString(), strFileName);
                    break;
                case "PayTaskList":
                    // SelTaskCode is a comma-separated list of task codes chosen on the client.
                    string taskCodes = drParam["SelTaskCode"].ToString();
                    DBComTables.Incident.TbIncidentTask pTaskfil = new DBComTables.Incident.TbIncidentTask();
                    // CHARINDEX(TaskCode, list)>0 tests whether a task's code occurs anywhere
                    // inside the list text. So "T1,T2" selects tasks T1 and T2, and any task whose
                    // code is a substring of the list text also qualifies. The list passes through
                    // AppGlobal.ChkStr before it is placed in the quoted literal.
                    pTaskfil.SQLEx = " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_Task WHERE CHARINDEX(TaskCode,'" + AppGlobal.ChkStr(taskCodes.ToString()) + "')>0) ";
                    // The condition travels in the filter object's SQLEx property, and the object
                    // is passed by ref to TaskFilter, which returns the matching task rows.
                    DataTable dtTask = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskFilter(ref pTaskfil);
                    // Serialized as a plain JSON table, not in the grid format that the page/rows
                    // list cases use.
                    strData = JSONHelper.FromDataTable(dtTask);
                    break;
                case "PayCancel":
                    // Cancels the compensation claim identified by CompensateCode; this case
                    // returns an empty string.
                    PayCancel(drParam["CompensateCode"].ToString());
                    break;
                case "PaySubmit":
                    // Submits the compensation claim identified by CompensateCode; no result text
                    // is produced.
                    PaySubmit(drParam["CompensateCode"].ToString());
                    break;
                case "SavePay":   //保存赔偿申报信息
                    // A fresh GUID is created on every call. It becomes the key only for inserts,
                    // because the update branch below replaces it with the posted CompensateCode.
                    string strCompensateCode = Guid.NewGuid().ToString();
                    DBComTables.Incident.TbIncidentCompensate cmOM = new DBComTables.Incident.TbIncidentCompensate();
                    cmOM.CompensateCode = strCompensateCode.ToString();
                    cmOM.CompensateReason = drParam["CompensateReason"].ToString();
                    cmOM.Calculate = drParam["Calculate"].ToString();
                    cmOM.Operator = drParam["Operator"].ToString();
                    // CommID is converted with StrToLong for the record, and with StrToInt for the
                    // number request on the next line.
                    cmOM.CommID = AppGlobal.StrToLong(drParam["CommID"].ToString());
                    // Requests a sequence number from GetReceptionSign with type code "0003" for
                    // the community. This runs before the insert/update branch, so both paths
                    // store a newly requested Num.
                    cmOM.Num = GetReceptionSign("0003", AppGlobal.StrToInt(drParam["CommID"].ToString())).ToString();
                    cmOM.BigReasonCode = drParam["BigReasonCode"].ToString();
                    // Money is parsed with AppGlobal.StrToDec and stored back as the text form of
                    // that decimal, so the record holds the parsed value rather than the raw
                    // input.
                    cmOM.Money = AppGlobal.StrToDec(drParam["Money"].ToString()).ToString();
                    cmOM.IsDesign = drParam["IsDesign"].ToString();
                    cmOM.SubmitDate = drParam["SubmitDate"].ToString();
                    cmOM.Docs = drParam["Docs"].ToString();
                    cmOM.ExpertsView = drParam["ExpertsView"].ToString();
                    cmOM.ReasonAnalysis = drParam["ReasonAnalysis"].ToString();
                    cmOM.Result=drParam["Result"].ToString();
                    // Only the exact text "insert" takes the insert path. Any other Type value,
                    // including an empty one, updates the existing claim.
                    if (drParam["Type"].ToString() == "insert")
                    {
                        // CompensateInsert receives the record by ref, the calling pattern used
                        // for every TWIncident save in this method.
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).CompensateInsert(ref cmOM);
                    }
                    else
                    {
                        // Overwrites the generated GUID so the update targets the existing claim;
                        // the task links below then use this same code.
                        cmOM.CompensateCode = drParam["CompensateCode"].ToString();
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).CompensateUpdate(ref cmOM);
                    }

                    // Task links are rewritten only when a selection was posted. An empty
                    // SelTaskCode leaves the claim's existing links untouched.
                    if (drParam["SelTaskCode"].ToString() != "")
                    {
                        // Removes the claim's current task links first, so the loop below replaces
                        // the whole set instead of adding to it.
                        CompensateDelete(cmOM.CompensateCode);

                        // Splits the selection on commas; "T1,,T2," yields four entries, two of
                        // them empty.
                        string[] arrTask = drParam["SelTaskCode"].ToString().Split(',');
                        for (int i = 0; i < arrTask.Length; i++)
                        {
                            // Skips empty entries from doubled or trailing commas, so the example
                            // above inserts exactly two links.
                            if (arrTask[i].ToString() != "")
                            {

                                DBComTables.Incident.TbIncidentCompensateTask fcItem = new DBComTables.Incident.TbIncidentCompensateTask();
                                // Each link row gets its own GUID, while CompensateCode ties it to
                                // the claim saved above.
                                fcItem.RdCode = Guid.NewGuid().ToString();
                                fcItem.CompensateCode = cmOM.CompensateCode;
                                fcItem.TaskCode = arrTask[i].ToString();
                                // A new TWIncident is constructed for each link; every insert is a
                                // separate call on the login connection string.
                                new BusinessRule.TWIncident(Bp.LoginSQLConnStr).CompensateTaskInsert(ref fcItem);
                            }
                        }
                    }

                    break;
                // Lists tasks that have moved past the 已登记未提交 (registered, not submitted) state,
                // filtered by community, building and customer details and limited to communities
                // the login's roles can see.
                case "PasyTaskSel":
                    // Assigns rather than appends, starting the chain with the state exclusion.
                    strSQLWhere = " AND (TaskState<>'已登记未提交')";
                    if (drParam["CommID"].ToString() != "")
                    {
                        // Each optional filter is added only when its parameter is non-empty.
                        // CommID and BuildName are exact matches; room, name and phone are
                        // substring matches.
                        strSQLWhere += " AND CommID='" + AppGlobal.ChkStr(drParam["CommID"].ToString()) + "'";
                    }
                    if (drParam["BuildName"].ToString() != "")
                    {
                        strSQLWhere += " AND BuildName='" + AppGlobal.ChkStr(drParam["BuildName"].ToString()) + "'";
                    }
                    if (drParam["RoomSign"].ToString() != "")
                    {
                        // LIKE '%value%' matches the value anywhere in RoomSign; for example "12"
                        // matches "1-1201" and "3-0120".
                        strSQLWhere += " AND RoomSign LIKE '%" + AppGlobal.ChkStr(drParam["RoomSign"].ToString()) + "%'";
                    }
                    if (drParam["CustName"].ToString() != "")
                    {
                        strSQLWhere += " AND CustName LIKE '%" + AppGlobal.ChkStr(drParam["CustName"].ToString()) + "%'";
                    }
                    if (drParam["LinkmanTel"].ToString() != "")
                    {
                        strSQLWhere += " AND LinkmanTel LIKE '%" + AppGlobal.ChkStr(drParam["LinkmanTel"].ToString()) + "%'";
                    }

                    // Role restriction: the login's role list, with single quotes removed so it
                    // can sit inside the quoted literal, is searched for each RoleCode in
                    // Tb_Sys_RoleData. For example, roles "R1,R2" admit communities mapped to R1
                    // or R2. The same clause recurs in most list cases below.
                    strSQLWhere += " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
                    // GetTaskList receives the condition chain, the page number and size from
                    // List_1_CurrPage and List_1_PageSize, TaskNum as sort field with flag 0, and
                    // an explicit column list. Convert.ToInt32 throws on an empty, DBNull or
                    // non-numeric paging value.
                    ds = GetTaskList(out intPageIndex, out intPageCount, strSQLWhere, Convert.ToInt32(drParam["List_1_CurrPage"]), Convert.ToInt32(drParam["List_1_PageSize"].ToString()),
                    "TaskNum", 0, "[TaskCode],[ReceCode],[TaskType],[TaskNum],[BigReasonCode],[DealTime],[IsProduct],[TaskLevelCode],[AssignUser],[OrderDate],"
                    + "[TaskState],[TaskMemo],[AssignExitReason],[AssignExitDate],[SmallReasonCode],[LiableUser],[AgentUser],[LiableCompanyCode],[ThreeCompanyCode],[AssignDate],"
                    + "[CompanyWarranty],[IndustryWarranty],[CompanyRepair],[IndustryRepair],[TaskDocs],[DealExitReason],[DealExitDate],[TaskProcessState],"
                    + "[TaskTimeOutMemo],[TaskCompleteDate],[TaskDealDocs],[CompleteDate],[CloseType],[CloseMemo],[IsDesign],[ServiceEvaluation],"
                    + "[MaterialEvaluation],[ComplaintNature],[CustView],[IsCharge],[CompleteCancelReason],"
                    + "[CompleteCancelDate],[NetWorkAddr],[AnswerContent],[TaskDate],[OprUser],[DealSituation],[DealDate],[IsNotice],[ReceNum],[CustHoldID],[PostItUser],"
                    + "[PostItMobile],[PostItTel],[ReceState],[InfoFrom],[RegUser],[ReceDate],[ReceMemo],[IncidentFlow],[MemberName],[RoomSign],[BuildSNum],[CommID],"
                    + "[CommName],[IsDelete],[TaskLevelName],[BigReasonName],[SmallReasonName],[Addr],[OrganName],AllReasonName,IsReturn,AssignUserName,InfoFromName");

                   // This list is serialized with FromDataSet, not with the grid format of the
                   // page/rows cases.
                   strData = JSONHelper.FromDataSet(ds);
                    break;
                // Pages compensation claims. Unlike most list cases the chain starts empty, and no
                // state condition is added.
                case "CompensateList":
                    if (drParam["CommID"].ToString() != "")
                    {
                        strSQLWhere += " AND CommID='" + AppGlobal.ChkStr(drParam["CommID"].ToString()) + "'";
                    }
                    if (drParam["RoomSign"].ToString() != "")
                    {
                        strSQLWhere += " AND RoomSign LIKE '%" + AppGlobal.ChkStr(drParam["RoomSign"].ToString()) + "%'";
                    }
                    if (drParam["Num"].ToString() != "")
                    {
                        // Claim number and operator filters are substring matches.
                        strSQLWhere += " AND Num LIKE '%" + AppGlobal.ChkStr(drParam["Num"].ToString()) + "%'";
                    }
                    if (drParam["Operator"].ToString() != "")
                    {
                        strSQLWhere += " AND Operator LIKE '%" + AppGlobal.ChkStr(drParam["Operator"].ToString()) + "%'";
                    }

                    // PosItUser is both the parameter name and the column filtered.
                    if (drParam["PosItUser"].ToString() != "")
                    {
                        strSQLWhere += " AND PosItUser LIKE '%" + AppGlobal.ChkStr(drParam["PosItUser"].ToString()) + "%'";
                    }
                    // Role restriction is appended last, after all optional filters; the order
                    // does not matter because every part is joined by AND.
                    strSQLWhere += " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
                    // Reads the page number from a column named Page and the size from rows.
                    // Compensate_CutPage is given Num as sort field with flag 0 and "*" for all
                    // columns.
                    ds = Compensate_CutPage(out intPageIndex, out intPageCount, strSQLWhere, Convert.ToInt32(drParam["Page"]), Convert.ToInt32(drParam["rows"].ToString()), "Num", 0, "*");
                    // Serialized with FromDataSet, like PasyTaskSel.
                    strData = JSONHelper.FromDataSet(ds);
                    break;
                case "SaveLitigation":
                    //投诉处理
                    DBComTables.Incident.TbIncidentTaskProcess tIL = new DBComTables.Incident.TbIncidentTaskProcess();
                    // New GUID used on insert; the update branch swaps in the posted ProcessCode.
                    tIL.ProcessCode = Guid.NewGuid().ToString();
                    tIL.TaskCode = drParam["TaskCode"].ToString();
                    tIL.BussType = ProcessState.诉讼通知;
                    // InfoType and ProcessUser name the logged-in user, not a posted field.
                    tIL.InfoType = "【" + Bp.LoginUserName.ToString() + "】发出诉讼通知";
                    // One timestamp is taken and reused for ProcessDate and for every in-system
                    // notice sent below, so the stored event and its messages carry the same time
                    // text.
                    string slTime = System.DateTime.Now.ToString();
                    tIL.ProcessContent = drParam["LitigationMemo"].ToString();
                    tIL.ProcessUser = Bp.LoginUserName.ToString();
                    tIL.ProcessDate = slTime;
                    tIL.LitigationStartDate = drParam["LitigationStartDate"].ToString();
                    tIL.LitigationMemo = drParam["LitigationMemo"].ToString();
                    tIL.NetAddr = drParam["NetAddr"].ToString();
                    tIL.LitigationDocs = drParam["LitigationDocs"].ToString();
                    tIL.LitigationNoticeUser = drParam["LitigationNoticeUser"].ToString();
                    tIL.LitigationNoticeUserCode = drParam["LitigationNoticeUserCode"].ToString();
                    tIL.NegotiationNoticeSys = drParam["NegotiationNoticeSys"].ToString();
                    tIL.NegotiationNoticeMsg = drParam["NegotiationNoticeMsg"].ToString();
                    tIL.LitigationStartUser = drParam["LitigationStartUser"].ToString();
                    // Type "insert" creates the event; any other value updates the row named by
                    // ProcessCode.
                    if (drParam["Type"].ToString() == "insert")
                    {
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref tIL);
                    }
                    else
                    {
                        // The posted ProcessCode replaces the generated GUID so the update targets
                        // the existing event.
                        tIL.ProcessCode = drParam["ProcessCode"].ToString();
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskProcessUpdate(ref tIL);
                    }
                     
                    //记录当前的角色
                    string sNoticeRole = drParam["LitigationNoticeUserCode"].ToString();
                    // Both notice channels use the recipient codes in LitigationNoticeUserCode.
                    // NegotiationNoticeSys "1" sends an in-system message to each recipient, and
                    // any other value skips this channel.
                    if (drParam["NegotiationNoticeSys"].ToString() == "1")
                    {
                        // Splitting an empty code list yields one empty element, so one MsgSend_1
                        // call is still made, with an empty code.
                        string[] sLUser = sNoticeRole.Split(',');
                        for (int j = 0; j < sLUser.Length; j++)
                        {
                            // MsgSend_1 gets the task code, one recipient code, the shared
                            // timestamp text and "1".
                            MsgSend_1(drParam["TaskCode"].ToString(), sLUser[j].ToString(), slTime.ToString(), "1");
                        }
                    }
                    // NegotiationNoticeMsg "1" sends an SMS to each recipient with the same
                    // one-line text stored as InfoType. Both channels may fire for one save.
                    if (drParam["NegotiationNoticeMsg"].ToString() == "1")
                    {
                        string[] sLUser = sNoticeRole.Split(',');
                        for (int j = 0; j < sLUser.Length; j++)
                        {
                            // The SMS text is rebuilt per recipient from the login name; it is the
                            // same for every recipient.
                            SmsSend("【" + Bp.LoginUserName.ToString() + "】发出诉讼通知", sLUser[j].ToString());
                        }
                    }
                    break;

                // Records a negotiation-escalation (协商升级) event, then writes the posted level to
                // the task and notifies the main recipients and the CC list through the chosen
                // channels.
                case "SaveNegotiation":
                    DBComTables.Incident.TbIncidentTaskProcess tICM = new DBComTables.Incident.TbIncidentTaskProcess();
                    tICM.ProcessCode = Guid.NewGuid().ToString();
                    tICM.TaskCode = drParam["TaskCode"].ToString();
                    // BussType 协商升级 is what the IsNegotiation search filters test for.
                    tICM.BussType = ProcessState.协商升级;
                    tICM.InfoType = "【" + Bp.LoginUserName.ToString() + "】发出协商升级";
                    string sCMTime = System.DateTime.Now.ToString();
                    // The posted NegotiationContent fills both ProcessContent and
                    // NegotiationContent.
                    tICM.ProcessContent = drParam["NegotiationContent"].ToString();
                    tICM.ProcessUser = Bp.LoginUserName.ToString();
                    tICM.ProcessDate = sCMTime;
                    // The posted TaskLevelCode is stored on the event and is also written to the
                    // task after the save.
                    tICM.TaskLevelCode = drParam["TaskLevelCode"].ToString();
                    tICM.Negotiation = drParam["Negotiation"].ToString();
                    tICM.CC = drParam["CC"].ToString();
                    tICM.NegotiationContent = drParam["NegotiationContent"].ToString();
                    tICM.NegotiationDocs = drParam["NegotiationDocs"].ToString();
                    tICM.NegotiationScope = drParam["NegotiationScope"].ToString();
                    tICM.NegotiationNoticeUser = drParam["NegotiationNoticeUser"].ToString();
                    // Start user and start date come from the login and the server clock, not from
                    // the request.
                    tICM.NegotiationStartUser = Bp.LoginUserName.ToString();
                    tICM.NegotiationStartDate = System.DateTime.Now.ToString();
                    tICM.NegotiationNoticeSys = drParam["NegotiationNoticeSys"].ToString();
                    tICM.NegotiationNoticeMsg = drParam["NegotiationNoticeMsg"].ToString();
                    // NegotiationCode, CCCode and NegotiationNoticeUserCode are code lists that
                    // also drive the recipient lists below.
                    tICM.NegotiationCode = drParam["NegotiationCode"].ToString();
                    tICM.CCCode = drParam["CCCode"].ToString();
                    tICM.NegotiationNoticeUserCode = drParam["NegotiationNoticeUserCode"].ToString();
                    // Whichever branch runs, TaskLevelDirectUpdate then rewrites the task's level
                    // with the posted TaskLevelCode and the notices follow, so an update applies
                    // the level and sends the notices again.
                    if (drParam["Type"].ToString() == "insert")
                    {
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref tICM);
                    }
                    else
                    {
                        // The posted ProcessCode replaces the generated GUID so the update targets
                        // the existing event.
                        tICM.ProcessCode = drParam["ProcessCode"].ToString();
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskProcessUpdate(ref tICM);
                    }

                    //修改受控点责任级别为直接责任级别
                    TaskLevelDirectUpdate(drParam["TaskCode"].ToString(), drParam["TaskLevelCode"].ToString());

                    //记录当前的角色
                    string sSRole = drParam["NegotiationCode"].ToString();
                    // sSRole starts from NegotiationCode, and the notice-user codes are appended
                    // after a comma only when present. For example, "R1" and "R2,R3" give
                    // "R1,R2,R3", which becomes three recipients below.
                    if (drParam["NegotiationNoticeUserCode"].ToString() != "")
                        sSRole = sSRole + "," + drParam["NegotiationNoticeUserCode"].ToString();
                    // CC recipients are kept in a separate list because they are sent with
                    // different flags.
                    string sCCRole = drParam["CCCode"].ToString();
                    // NegotiationNoticeSys "1" enables in-system messages for both lists.
                    if (drParam["NegotiationNoticeSys"].ToString() == "1")
                    {
                        string[] sSUser = sSRole.Split(',');
                        for (int j = 0; j < sSUser.Length; j++)
                        {
                            // Main recipients are sent with trailing flags "1","0", while CC
                            // recipients below get "0","1"; the timestamp text is shared with the
                            // stored event.
                            MsgSend(drParam["TaskCode"].ToString(), sSUser[j].ToString(), sCMTime.ToString(), "1", "0");
                        }
                        // An empty CCCode still yields one empty entry after Split, so one call
                        // with an empty code follows.
                        string[] sCUser = sCCRole.Split(',');
                        for (int j = 0; j < sCUser.Length; j++)
                        {
                            MsgSend(drParam["TaskCode"].ToString(), sCUser[j].ToString(), sCMTime.ToString(), "0", "1");
                        }

                    }
                    // NegotiationNoticeMsg "1" sends SMS to both lists with the same text,
                    // independently of the in-system channel.
                    if (drParam["NegotiationNoticeMsg"].ToString() == "1")
                    {
                        string[] sSUser = sSRole.Split(',');
                        for (int j = 0; j < sSUser.Length; j++)
                        {
                            // The SMS text matches the stored InfoType wording.
                            SmsSend("【" + Bp.LoginUserName.ToString() + "】发出协商升级", sSUser[j].ToString());
                        }
                        string[] sCUser = sCCRole.Split(',');
                        for (int j = 0; j < sCUser.Length; j++)
                        {
                            // CC recipients receive the same SMS text as main recipients; only the
                            // in-system channel distinguishes the two groups.
                            SmsSend("【" + Bp.LoginUserName.ToString() + "】发出协商升级", sCUser[j].ToString());
                        }
                    }
                    break;

                case "GetTaskLevelUserHistory":
                    // Serializes whatever GetTaskLevelHistoryUserList returns for the task code.
                    DataTable dtTaskLevelUserHistory = GetTaskLevelHistoryUserList(drParam["TaskCode"].ToString());
                    strData = JSONHelper.FromDataTable(dtTaskLevelUserHistory);
                    break;

                case "GetTaskLevelUser":
                    // Passes the level code, the login's role list from the session and the posted
                    // CustHoldID.
                    DataTable dtTaskLevelUser = GetTaskLevelUserList(drParam["TaskLevelCode"].ToString(), Bp.LoginRoles.ToString(), drParam["CustHoldID"].ToString());
                    strData = JSONHelper.FromDataTable(dtTaskLevelUser);
                    break;
                case "SaveReturnVisite": //成功回访
                    // The three visit cases below build identical records and differ only in
                    // BussType and wording. Those BussType values are what ReturnVisitList,
                    // ReturnLostVisitList and the search cases test.
                    DBComTables.Incident.TbIncidentTaskProcess tRVE = new DBComTables.Incident.TbIncidentTaskProcess();
                    tRVE.ProcessCode = Guid.NewGuid().ToString();
                    tRVE.TaskCode = drParam["TaskCode"].ToString();
                    tRVE.BussType = ProcessState.回访人成功回访;
                    // The text names the posted VisitUser, while ProcessUser records the logged-in
                    // operator, so the two can differ.
                    tRVE.InfoType = "【" + drParam["VisitUser"].ToString() + "】成功回访";
                    string svTime = System.DateTime.Now.ToString();
                    // The content reads like 【VisitUser】于【time】成功回访。, with the server time at
                    // save.
                    tRVE.ProcessContent = "【" + drParam["VisitUser"].ToString() + "】于【" + svTime + "】成功回访。";
                    tRVE.ProcessUser = Bp.LoginUserName.ToString();
                    tRVE.ProcessDate = svTime;
                    tRVE.VisitUser = drParam["VisitUser"].ToString();
                    tRVE.VisitDate = drParam["VisitDate"].ToString();
                    tRVE.VisitedUser = drParam["VisitedUser"].ToString();
                    tRVE.VisiteMemo = drParam["VisiteMemo"].ToString();
                    tRVE.VisiteIsTimely = drParam["VisiteIsTimely"].ToString();
                    tRVE.VisiteIsSolve = drParam["VisiteIsSolve"].ToString();
                    tRVE.VisiteIsCharge = drParam["VisiteIsCharge"].ToString();
                    tRVE.VisiteEvaluation = drParam["VisiteEvaluation"].ToString();
                    tRVE.VisiteSuggest = drParam["VisiteSuggest"].ToString();
                    // Visits are always inserted; there is no update path, so every call adds a
                    // new event to the task's history.
                    new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref tRVE);
                    break;
                case "SaveLostReturnVisite": //不成功回访
                    DBComTables.Incident.TbIncidentTaskProcess tLRV = new DBComTables.Incident.TbIncidentTaskProcess();
                    tLRV.ProcessCode = Guid.NewGuid().ToString();
                    tLRV.TaskCode = drParam["TaskCode"].ToString();
                    // A 回访人不成功回访 event puts a completed task into ReturnLostVisitList, until a
                    // success or close visit is recorded.
                    tLRV.BussType = ProcessState.回访人不成功回访;
                    // InfoType wording differs only in the outcome word from the success case.
                    tLRV.InfoType = "【" + drParam["VisitUser"].ToString() + "】不成功回访";
                    string slvTime = System.DateTime.Now.ToString();
                    tLRV.ProcessContent = "【" + drParam["VisitUser"].ToString() + "】于【" + slvTime + "】不成功回访。";
                    tLRV.ProcessUser = Bp.LoginUserName.ToString();
                    tLRV.ProcessDate = slvTime;
                    tLRV.VisitUser = drParam["VisitUser"].ToString();
                    tLRV.VisitDate = drParam["VisitDate"].ToString();
                    tLRV.VisitedUser = drParam["VisitedUser"].ToString();
                    tLRV.VisiteMemo = drParam["VisiteMemo"].ToString();
                    tLRV.VisiteIsTimely = drParam["VisiteIsTimely"].ToString();
                    tLRV.VisiteIsSolve = drParam["VisiteIsSolve"].ToString();
                    tLRV.VisiteIsCharge = drParam["VisiteIsCharge"].ToString();
                    tLRV.VisiteEvaluation = drParam["VisiteEvaluation"].ToString();
                    tLRV.VisiteSuggest = drParam["VisiteSuggest"].ToString();
                    // Inserted like the other visit outcomes, one new row per call.
                    new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref tLRV);
                    break;
                case "SaveLostCloseVisite":
                    DBComTables.Incident.TbIncidentTaskProcess tLCV = new DBComTables.Incident.TbIncidentTaskProcess();
                    tLCV.ProcessCode = Guid.NewGuid().ToString();
                    tLCV.TaskCode = drParam["TaskCode"].ToString();
                    // A 关闭回访 event takes the task off ReturnLostVisitList. It also takes the task
                    // off ReturnVisitList, as long as it remains the task's latest event.
                    tLCV.BussType = ProcessState.关闭回访;
                    tLCV.InfoType = "【" + drParam["VisitUser"].ToString() + "】关闭回访";
                    string scvTime = System.DateTime.Now.ToString();
                    tLCV.ProcessContent = "【" + drParam["VisitUser"].ToString() + "】于【" + scvTime + "】关闭回访。";
                    tLCV.ProcessUser = Bp.LoginUserName.ToString();
                    tLCV.ProcessDate = scvTime;
                    tLCV.VisitUser = drParam["VisitUser"].ToString();
                    tLCV.VisitDate = drParam["VisitDate"].ToString();
                    tLCV.VisitedUser = drParam["VisitedUser"].ToString();
                    tLCV.VisiteMemo = drParam["VisiteMemo"].ToString();
                    tLCV.VisiteIsTimely = drParam["VisiteIsTimely"].ToString();
                    tLCV.VisiteIsSolve = drParam["VisiteIsSolve"].ToString();
                    tLCV.VisiteIsCharge = drParam["VisiteIsCharge"].ToString();
                    tLCV.VisiteEvaluation = drParam["VisiteEvaluation"].ToString();
                    tLCV.VisiteSuggest = drParam["VisiteSuggest"].ToString();
                    new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref tLCV);
                    break;
                case "ReturnVisitReturnLast":
                    // Hands the whole parameter table to ReturnVisitReturnLast instead of single
                    // values; no result text is produced.
                    ReturnVisitReturnLast(Data);
                    break;
                case "TaskSubmitRepeat":
                    // Stays empty unless the optional RepeatContent column is present.
                    string repeatContent = "";
                    // RepeatContent is optional: the column is checked first, so callers may omit
                    // it without an exception.
                    if (Data.Columns.Contains("RepeatContent")) {
                        repeatContent = drParam["RepeatContent"].ToString();
                    }
                    DBComTables.Incident.TbIncidentTask tTSR = new DBComTables.Incident.TbIncidentTask();
                    // Looks the task up to get its registering user for the event text.
                    tTSR.SQLEx = " AND TaskCode='" + AppGlobal.ChkStr(drParam["TaskCode"].ToString()) + "'";
                    DataTable dtSR = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskFilter(ref tTSR);
                    // If the task code matches no task, nothing is written and the case returns an
                    // empty string.
                    if (dtSR.Rows.Count > 0)
                    {
                        DataRow drTas = dtSR.Rows[0];
                        DBComTables.Incident.TbIncidentTaskProcess fIW = new DBComTables.Incident.TbIncidentTaskProcess();
                        fIW.ProcessCode = Guid.NewGuid().ToString();
                        fIW.TaskCode = drParam["TaskCode"].ToString();
                        fIW.BussType = ProcessState.业主重复报事;
                        // The text names the task's RegUser as the receiver, while ProcessUser is
                        // the logged-in operator.
                        fIW.InfoType = "【" + drTas["RegUser"].ToString() + "】接到业主重复报事。";
                        string watime = System.DateTime.Now.ToString();
                        // RepeatContent, possibly empty, is appended right after the fixed
                        // sentence.
                        fIW.ProcessContent = "【" + drTas["RegUser"].ToString() + "】于【" + System.DateTime.Now.ToString()
                            + "】接到业主重复报事。"+ repeatContent;
                        fIW.ProcessUser = Bp.LoginUserName.ToString();
                        fIW.ProcessDate = watime;
                        // Always an insert, so each repeat report adds one event.
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref fIW);
                    }
                    break;
                // Submits the task and returns TaskSubmit's result as the response, then logs a
                // submission event that names the assign user.
                case "TaskSubmit":
                    // TaskSubmit runs first, and the task row below is read after it.
                    strData = TaskSubmit(drParam["TaskCode"].ToString());
                    DBComTables.Incident.TbIncidentTask tTS = new DBComTables.Incident.TbIncidentTask();
                    tTS.SQLEx = " AND TaskCode='" + AppGlobal.ChkStr(drParam["TaskCode"].ToString()) + "'";
                    // The task row supplies the assign user name and the location details used in
                    // the event text.
                    DataTable dtS = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskFilter(ref tTS);
                    // If the task is not found, the submission result is still returned but no
                    // event is logged.
                    if (dtS.Rows.Count > 0)
                    {
                        DataRow drTas = dtS.Rows[0];
                        DBComTables.Incident.TbIncidentTaskProcess fIT = new DBComTables.Incident.TbIncidentTaskProcess();
                        fIT.ProcessCode = Guid.NewGuid().ToString();
                        fIT.TaskCode = drParam["TaskCode"].ToString();
                        fIT.BussType = ProcessState.接待人提交分派人;
                        // The text reads 【operator】提交任务到【assign user】, with the name taken from
                        // the task row.
                        fIT.InfoType = "【" + Bp.LoginUserName.ToString() + "】提交任务到【" + drTas["AssignUserName"].ToString() + "】";
                        string sAssignDate = System.DateTime.Now.ToString();
                        // The content lists organization, community, room and memo, each in
                        // brackets and separated by full-width commas.
                        fIT.ProcessContent = "【" + Bp.LoginUserName.ToString() + "】于【" + sAssignDate + "】提交如下待分派工作："
                            + "【" + drTas["OrganName"].ToString() + "】，【" + drTas["CommName"].ToString() + "】，【"
                        + drTas["RoomSign"].ToString() + "】，【" + drTas["TaskMemo"].ToString() + "】。";
                        fIT.ProcessUser = Bp.LoginUserName.ToString();
                        fIT.ProcessDate = sAssignDate;
                        // The event uses BussType 接待人提交分派人 and the same timestamp as its text.
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskProcessInsert(ref fIT);
                    }
                    break;
                    // TaskCancel's return text is passed back unchanged.
                    case "TaskCancel":
                    //作废任务
                    strData = TaskCancel(drParam["TaskCode"].ToString());
                    break;
                // Pages customer residence rows where neither IsDelete nor IsDelLive is set,
                // narrowed by the optional filters and the role restriction, in grid format.
                case "GetCustomer":
                    // ISNULL(...,0)=0 treats NULL like 0, so rows with either flag NULL still
                    // pass.
                    strSQLWhere = " AND ISNULL(IsDelete,0)=0 AND ISNULL(IsDelLive,0)=0";
                    if (drParam["CommID"].ToString() != "")
                    {
                        strSQLWhere += " AND CommID='" + AppGlobal.ChkStr(drParam["CommID"].ToString()) + "'";
                    }
                    if (drParam["BuildName"].ToString() != "")
                    {
                        strSQLWhere += " AND BuildName='" + AppGlobal.ChkStr(drParam["BuildName"].ToString()) + "'";
                    }
                    if (drParam["RoomSign"].ToString() != "")
                    {
                        strSQLWhere += " AND RoomSign LIKE '%" + AppGlobal.ChkStr(drParam["RoomSign"].ToString()) + "%'";
                    }
                    if (drParam["CustName"].ToString() != "")
                    {
                        strSQLWhere += " AND CustName LIKE '%" + AppGlobal.ChkStr(drParam["CustName"].ToString()) + "%'";
                    }
                    if (drParam["LinkmanTel"].ToString() != "")
                    {
                        strSQLWhere += " AND LinkmanTel LIKE '%" + AppGlobal.ChkStr(drParam["LinkmanTel"].ToString()) + "%'";
                    }
                    // Role restriction, as in the other customer and task lists.
                    strSQLWhere += " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
                    // The view name is handed to GetList through sqlTable.
                    sqlTable = "View_HSPR_CustomerLive_Filter";
                    // BaseGetData.GetList is called directly with the connection string, the page
                    // from page and the size from rows, CustName as sort field with flag 0, the
                    // view name, and LiveID as the last argument.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out intPageIndex, out intPageCount, strSQLWhere.ToString(),
                    Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()),
                     "CustName", 0, sqlTable, "LiveID");
                    // Serialized with ToEasyUiGrid, the format shared by the page/rows list cases.
                    strData = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Household search over non-deleted rows, optionally narrowed to one customer, an
                // exact room or a name substring.
                case "GetAllCust":
                    // Only IsDelete is tested here; GetCustomer also tests IsDelLive.
                    strSQLWhere = " AND ISNULL(IsDelete,0)=0";
                    if (drParam["CommID"].ToString() != "")
                    {
                        strSQLWhere += " AND CommID='" + AppGlobal.ChkStr(drParam["CommID"].ToString()) + "'";
                    }
                    if (drParam["CustID"].ToString() != "")
                    {
                        strSQLWhere += " AND CustID='" + AppGlobal.ChkStr(drParam["CustID"].ToString()) + "'";
                    }
                    if (drParam["SelRoomSign"].ToString() != "")
                    {
                        // SelRoomSign is an exact match, unlike the substring RoomSign filters
                        // elsewhere.
                        strSQLWhere += " AND RoomSign='" + AppGlobal.ChkStr(drParam["SelRoomSign"].ToString()) + "'";
                    }
                    if (drParam["CustName"].ToString() != "")
                    {
                        strSQLWhere += " AND CustName LIKE '%" + AppGlobal.ChkStr(drParam["CustName"].ToString()) + "%'";
                    }
                    // Rows whose CustName is NULL or empty are always excluded, whether or not a
                    // name filter is given.
                    strSQLWhere += " AND ISNULL(CustName,'')<>''";
                    strSQLWhere += " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
                    sqlTable = "View_HSPR_Household_Filter";
                    // Same call shape as GetCustomer, but over the household view with CustID as
                    // the last argument.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out intPageIndex, out intPageCount, strSQLWhere.ToString(),
                    Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()),
                     "CustName", 0, sqlTable, "CustID");
                    strData = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Lists receptions of a customer or room; the chain starts empty.
                case "GetCustReceList":
                    strSQLWhere = "";
                    if (drParam["CustHoldID"].ToString() != "")
                    {
                        strSQLWhere += " AND CustHoldID='" + AppGlobal.ChkStr(drParam["CustHoldID"].ToString()) + "'";
                    }
                    // SelRoomSign and RoomSign below both add an equality on RoomSign, so if both
                    // are sent with different values no row can match.
                    if (drParam["SelRoomSign"].ToString() != "")
                    {
                        strSQLWhere += " AND RoomSign='" + AppGlobal.ChkStr(drParam["SelRoomSign"].ToString()) + "'";
                    }
                    if (drParam["RoomSign"].ToString() != "")
                    {
                        strSQLWhere += " AND RoomSign='" + AppGlobal.ChkStr(drParam["RoomSign"].ToString()) + "'";
                    }
                    if (drParam["ReceState"].ToString() != "")
                    {
                        // The state must equal the posted value exactly; NULL states are compared
                        // as empty text.
                        strSQLWhere += " AND ISNULL(ReceState,'')='" + AppGlobal.ChkStr(drParam["ReceState"].ToString()) + "'";
                    }
                    if (drParam["CommID"].ToString() != "")
                    {
                        strSQLWhere += " AND CommID='" + AppGlobal.ChkStr(drParam["CommID"].ToString())
                           + "'";
                    }
                    strSQLWhere += " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
                    // GetCustomerReceList gets ReceDate as sort field with flag 1 and a fixed
                    // column list that includes room data such as BuildArea and StayTime.
                    ds = GetCustomerReceList(out intPageIndex, out intPageCount, strSQLWhere, Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()),
                    "ReceDate", 1, "Id,ReceCode,TaskType,PostItUser,TaskMemo,TaskState,"
                    + "TaskNum,IncidentFlow,RegUser,ReceDate,ReceMemo,ReceState,ReceNum,"
                    + "BuildArea,RoomTypeName,ActualSubDate,StayTime");

                        // Grid-format output, like the other page/rows lists.
                        strData = JSONHelper.ToEasyUiGrid(ds);
                    break;
                case "SaveReception":
                    // Only IncidentFlow "0001" is handled. Any other value saves nothing, and the
                    // case returns an empty string.
                    if (drParam["IncidentFlow"].ToString() == "0001")//快速处理流程
                    {
                        // Creates the reception and its single task in one request.
                        DBComTables.Incident.TbIncidentReception tR = new DBComTables.Incident.TbIncidentReception();
                        tR.ReceCode = Guid.NewGuid().ToString();
                        // The reception number comes from GetReceptionSign with type "0001"; the
                        // task below uses "0004".
                        tR.ReceNum = GetReceptionSign("0001", AppGlobal.StrToInt(drParam["CommID"].ToString())).ToString();
                        // CustHoldID is stored as a long through StrToLong.
                        tR.CustHoldID = AppGlobal.StrToLong(drParam["CustHoldID"].ToString());
                        tR.PostItUser = drParam["PostItUser"].ToString();
                        // MobilePhone and FixedTel map to PostItMobile and PostItTel.
                        tR.PostItMobile = drParam["MobilePhone"].ToString();
                        tR.PostItTel = drParam["FixedTel"].ToString();
                        tR.ReceState = drParam["ReceState"].ToString();
                        tR.InfoFrom = drParam["InfoFrom"].ToString();
                        tR.RegUser = drParam["RegUser"].ToString();
                        tR.ReceDate = System.DateTime.Now.ToString();
                        tR.ReceMemo = drParam["ReceMemo"].ToString();
                        // This second assignment replaces the posted ReceState, so the reception
                        // is stored as 已处理 (handled).
                        tR.ReceState = IncidentReceptionState.已处理.ToString();
                        // The stored flow name is the enum's text form.
                        tR.IncidentFlow = IncidentType.快速处理流程.ToString();
                        tR.Addr = drParam["NetWorkAddr"].ToString();
                        tR.ReceDocs = drParam["ReceDocs"].ToString();
                        // Inserted before the task, because the task's ReceCode refers to this
                        // reception.
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ReceptionInsert(ref tR);


                        DBComTables.Incident.TbIncidentTask tT = new DBComTables.Incident.TbIncidentTask();
                        tT.TaskCode = Guid.NewGuid().ToString();
                        // Links the task to the reception just inserted.
                        tT.ReceCode = tR.ReceCode.ToString();
                        tT.TaskType = IncidentType.快速处理流程.ToString();
                        // Task number type "0004", drawn separately from the reception number.
                        tT.TaskNum = GetReceptionSign("0004", AppGlobal.StrToInt(drParam["CommID"].ToString())).ToString();
                        tT.NetWorkAddr = drParam["NetWorkAddr"].ToString();
                        // ReasonCodeList goes into SmallReasonCode here, whereas SaveTask stores
                        // the same parameter in BigReasonCode.
                        tT.SmallReasonCode = drParam["ReasonCodeList"].ToString();
                        // The reception memo is also the task memo.
                        tT.TaskMemo = drParam["ReceMemo"].ToString();
                        tT.AnswerContent = drParam["AnswerContent"].ToString();
                        tT.TaskDate = System.DateTime.Now.ToString();
                        // IsOralAssign "1" leaves the task open as 已分派未完成 (assigned, not
                        // completed). Any other value closes it at once as 已完结 (completed), with
                        // CompleteDate set to the current time.
                        if (drParam["IsOralAssign"].ToString() == "1")
                        {
                            tT.TaskState = IncidentState.已分派未完成.ToString();
                        }
                        else
                        {
                            tT.TaskState = IncidentState.已完结.ToString();
                            tT.CompleteDate = System.DateTime.Now.ToString();
                        }
                        // Task insert follows the reception insert; each is a separate call.
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskInsert(ref tT);

                        // The literal "true" is returned only on this path.
                        strData = "true";
                    }
                    break;
                case "GetUsualInfoList_1":
                    if (drParam["UsualType"] != null)
                    {
                        // Starts the chain with the info-type filter.
                        strSQLWhere = " AND InfoType='" + AppGlobal.ChkStr(drParam["UsualType"].ToString()) + "'";
                    }
                    // A positive login CommID admits entries with no community (NULL or 0) plus
                    // that community; otherwise only community-free entries appear. For example,
                    // LoginCommID "15" gives ISNULL(CommID,0)=0 OR ISNULL(CommID,0)='15'.
                    if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
                    {
                        strSQLWhere += " AND (ISNULL(CommID,0)=0 OR ISNULL(CommID,0)='" + Bp.LoginCommID.ToString() + "')";
                    }
                    else
                    {
                        // Without a positive login community only the shared, community-free
                        // entries are listed.
                        strSQLWhere += " AND ISNULL(CommID,0)=0";
                    }
                    // Defaults of page 1 and 20 rows apply when the List_2 paging columns are
                    // absent.
                    int List2_CurrPage = 1;
                    int List2_PageSize = 20;
                    // Each paging column is checked separately, so either one may be sent alone.
                    if (Data.Columns.Contains("List_2_CurrPage")) {
                        List2_CurrPage = Convert.ToInt32(drParam["List_2_CurrPage"]);
                    }
                    if (Data.Columns.Contains("List_2_PageSize")) {
                        List2_PageSize = Convert.ToInt32(drParam["List_2_PageSize"]);
                    }
                    // Sorting by ISNULL(CommID,0) ascending puts community-free entries before
                    // those with a positive CommID, then orders by InfoSort.
                    ds = GetUsualInfoList(out intPageIndex, out intPageCount, strSQLWhere, List2_CurrPage, List2_PageSize, "ISNULL(CommID,0) ASC,InfoSort", 0);
                    // Serialized with FromDataSet.
                    strData = JSONHelper.FromDataSet(ds);
                    break;
                // Same query as GetUsualInfoList_1, but the List_1 paging columns are required.
                case "GetUsualInfoList":
                    if (drParam["UsualType"] != null)
                    {
                        strSQLWhere = " AND InfoType='" + AppGlobal.ChkStr(drParam["UsualType"].ToString()) + "'";
                    }
                    if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
                    {
                        strSQLWhere += " AND (ISNULL(CommID,0)=0 OR ISNULL(CommID,0)='" + Bp.LoginCommID.ToString() + "')";
                    }
                    else
                    {
                        strSQLWhere += " AND ISNULL(CommID,0)=0";
                    }
                    // Convert.ToInt32 throws when either List_1 paging value is empty or not a
                    // number.
                    ds = GetUsualInfoList(out intPageIndex, out intPageCount, strSQLWhere, Convert.ToInt32(drParam["List_1_CurrPage"]), Convert.ToInt32(drParam["List_1_PageSize"].ToString()),
                      "ISNULL(CommID,0) ASC,InfoSort", 0);
                    strData = JSONHelper.FromDataSet(ds);
                    break;
                // Saves a standard-flow reception in state 未处理 (unhandled) and returns the stored
                // row.
                case "SaveReceptionTask":
                    DBComTables.Incident.TbIncidentReception tRS = new DBComTables.Incident.TbIncidentReception();
                    // The posted ReceNum is kept only on update; inserts replace it with a new
                    // number.
                    tRS.ReceNum = drParam["ReceNum"].ToString();
                    tRS.CustHoldID = AppGlobal.StrToLong(drParam["CustHoldID"].ToString());
                    tRS.PostItUser = drParam["PostItUser"].ToString();
                    tRS.PostItMobile = drParam["MobilePhone"].ToString();
                    tRS.PostItTel = drParam["FixedTel"].ToString();
                    tRS.ReceState = drParam["ReceState"].ToString();
                    tRS.InfoFrom = drParam["InfoFrom"].ToString();
                    tRS.RegUser = drParam["RegUser"].ToString();
                    tRS.ReceDate = System.DateTime.Now.ToString();
                    tRS.ReceMemo = drParam["ReceMemo"].ToString();
                    // The posted ReceState is superseded by 未处理.
                    tRS.ReceState = IncidentReceptionState.未处理.ToString();
                    tRS.IncidentFlow = IncidentType.标准处理流程.ToString();
                    tRS.Addr = drParam["NetWorkAddr"].ToString();
                    tRS.ReceDocs = drParam["ReceDocs"].ToString();
                    // Type "insert" creates the reception; any other value updates the one named
                    // by ReceCode.
                    if (drParam["Type"].ToString() == "insert")
                    {
                        // A new GUID becomes the reception key.
                        tRS.ReceCode = Guid.NewGuid().ToString();
                        // Reception numbers use type "0001", as in SaveReception.
                        tRS.ReceNum = GetReceptionSign("0001", AppGlobal.StrToInt(drParam["CommID"].ToString())).ToString();
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ReceptionInsert(ref tRS);
                    }
                    else
                    {
                        // Update targets the posted ReceCode.
                        tRS.ReceCode = drParam["ReceCode"].ToString();
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ReceptionUpdate(ref tRS);
                    }
                    // The same record object is reused as the filter, with SQLEx set to select the
                    // row just saved by its ReceCode.
                    tRS.SQLEx = " AND ReceCode='" + AppGlobal.ChkStr(tRS.ReceCode.ToString()) + "'";
                    // ReceptionFilter reads the row back by that code.
                    dtj = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).ReceptionFilter(ref tRS);
                    // Returns the re-read row, so the client receives the values as stored,
                    // including the generated code and number.
                    strData = JSONHelper.FromDataTable(dtj);
                    break;
                // Returns every task under one reception.
                case "GetTaskList":
                    DBComTables.Incident.TbIncidentTask t = new DBComTables.Incident.TbIncidentTask();
                    // Here the SQLEx text starts with AND and no leading space.
                    t.SQLEx = "AND ReceCode='" + AppGlobal.ChkStr(drParam["ReceCode"].ToString()) + "'";
                    DataTable dtk = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskFilter(ref t);
                    // Serialized as a plain table.
                    strData = JSONHelper.FromDataTable(dtk);
                    break;

                // Creates or updates a standard-flow task in state 已登记未提交 and returns all tasks of
                // its reception.
                case "SaveTask":
                    DBComTables.Incident.TbIncidentTask ts = new DBComTables.Incident.TbIncidentTask();
                    ts.ReceCode = drParam["ReceCode"].ToString();
                    ts.TaskType = IncidentType.标准处理流程.ToString();
                    // On update the posted TaskNum is kept; on insert it is replaced below.
                    ts.TaskNum = drParam["TaskNum"].ToString();
                    // ReasonCodeList is stored as BigReasonCode.
                    ts.BigReasonCode = drParam["ReasonCodeList"].ToString();
                    ts.IsProduct = drParam["IsProduct"].ToString();
                    ts.TaskLevelCode = drParam["TaskLevelCode"].ToString();
                    ts.OprUser = drParam["OprUser"].ToString();
                    ts.TaskDate = System.DateTime.Now.ToString();
                    ts.OrderDate = drParam["OrderDate"].ToString();
                    // Saving sets the state to 已登记未提交 on both insert and update.
                    ts.TaskState = IncidentState.已登记未提交.ToString();
                    ts.TaskMemo = drParam["TaskMemo"].ToString();
                    ts.AssignUser = drParam["AssignUser"].ToString();
                    ts.TaskIsComplaint = drParam["TaskIsComplaint"].ToString();
                    if (drParam["Type"].ToString() == "insert")
                    {
                        // Type "0002" numbers tasks created here.
                        ts.TaskNum = GetReceptionSign("0002", AppGlobal.StrToInt(drParam["CommID"].ToString())).ToString();
                        // A new GUID becomes the task key on insert.
                        ts.TaskCode = Guid.NewGuid().ToString();
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskInsert(ref ts);
                    }
                    else
                    {
                        // Update targets the posted TaskCode.
                        ts.TaskCode = drParam["TaskCode"].ToString();
                        new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskUpdate(ref ts);
                    }

                    // Re-reads all tasks of the reception, so the response includes the other
                    // tasks of that reception as well as the saved one.
                    DBComTables.Incident.TbIncidentTask tsf = new DBComTables.Incident.TbIncidentTask();
                    tsf.SQLEx = "AND ReceCode='" + AppGlobal.ChkStr(drParam["ReceCode"].ToString()) + "'";
                    // TaskFilter returns the reception's tasks as one table.
                    DataTable dtt = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskFilter(ref tsf);
                    strData = JSONHelper.FromDataTable(dtt);
                    break;
                case "WaitTaskList":
                    // Registered tasks still waiting for submission and never sent back:
                    // AssignExitReason and AssignExitDate must both be empty or NULL.
                    strSQLWhere = "AND (TaskState='已登记未提交') AND  ISNULL(AssignExitReason,'')='' AND ISNULL(AssignExitDate,'')=''";
                    // Role restriction comes before the optional CommID here; all parts are joined
                    // by AND, so the order does not change the result.
                    strSQLWhere += " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
                    // The CommID filter applies only when StrToInt yields a positive number, so
                    // "0" or an empty value leaves every permitted community.
                    if (AppGlobal.StrToInt(drParam["CommID"].ToString()) > 0)
                    {
                        strSQLWhere += " AND CommID='" + AppGlobal.ChkStr(drParam["CommID"].ToString()) + "'";
                    }

                    // Sorted by TaskNum with flag 0 and the common task column list.
                    ds = GetTaskList(out intPageIndex, out intPageCount, strSQLWhere, Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()),
                    "TaskNum", 0, "[TaskCode],[ReceCode],[TaskType],[TaskNum],[BigReasonCode],"
                        + "[DealTime],[IsProduct],[TaskLevelCode],[AssignUser],[OrderDate],[TaskState],"
                        + "[TaskMemo],[AssignExitReason],[AssignExitDate],[SmallReasonCode],[LiableUser],[AgentUser],"
                        + "[LiableCompanyCode],[ThreeCompanyCode],[AssignDate],[CompanyWarranty],[IndustryWarranty],"
                        + "[CompanyRepair],[IndustryRepair],[TaskDocs],[DealExitReason],[DealExitDate],"
                        + "[TaskProcessState],[TaskTimeOutMemo],[TaskCompleteDate],[TaskDealDocs],[CompleteDate],"
                        + "[CloseType],[CloseMemo],[IsDesign],[ServiceEvaluation],"
                        + "[MaterialEvaluation],[ComplaintNature],"
                        + "[CustView],[IsCharge],[CompleteCancelReason],[CompleteCancelDate],[NetWorkAddr],"
                        + "[AnswerContent],[TaskDate],[OprUser],[DealSituation],[DealDate],[IsNotice],[ReceNum],"
                        + "[CustHoldID],[PostItUser],[PostItMobile],[PostItTel],[ReceState],[InfoFrom],"
                        + "[RegUser],[ReceDate],[ReceMemo],[IncidentFlow],[MemberName],[RoomSign],[BuildSNum],"
                        + "[CommID],[CommName],[IsDelete],[TaskLevelName],[BigReasonName],[SmallReasonName],"
                        + "[Addr],[OrganName],AllReasonName,IsReturn,AssignUserName");
                         strData = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Looks up one reason by code.
                case "GetReasonDetail":
                    DBComTables.Incident.TbIncidentReason tR1 = new DBComTables.Incident.TbIncidentReason();
                    tR1.SQLEx = " AND ReasonCode='" + AppGlobal.ChkStr(drParam["ReasonCode"].ToString()) + "'";
                    // This lookup goes through TWBusinRule rather than TWIncident.
                    DataTable dt1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Incident_Reason_Filter(ref tR1);
                    strData = JSONHelper.FromDataTable(dt1);
                    break;

                case "GetExitTaskList":
                    // Counterpart of WaitTaskList: registered tasks that carry both an exit reason
                    // and an exit date.
                    strSQLWhere = "AND TaskState='已登记未提交'  AND ISNULL(AssignExitReason,'')<>'' AND ISNULL(AssignExitDate,'')<>''";
                    strSQLWhere += " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
                    if (AppGlobal.StrToInt(drParam["CommID"].ToString()) > 0)
                    {
                        strSQLWhere += " AND CommID='" + AppGlobal.ChkStr(drParam["CommID"].ToString()) + "'";
                    }
                    // Sorted by TaskNum with flag 1, where WaitTaskList uses 0.
                    ds = GetTaskList(out intPageIndex, out intPageCount, strSQLWhere, Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()),
                    "TaskNum", 1, "[TaskCode],[ReceCode],[TaskType],[TaskNum],[BigReasonCode],"
                        + "[DealTime],[IsProduct],[TaskLevelCode],[AssignUser],[OrderDate],[TaskState],"
                        + "[TaskMemo],[AssignExitReason],[AssignExitDate],[SmallReasonCode],[LiableUser],[AgentUser],"
                        + "[LiableCompanyCode],[ThreeCompanyCode],[AssignDate],[CompanyWarranty],[IndustryWarranty],"
                        + "[CompanyRepair],[IndustryRepair],[TaskDocs],[DealExitReason],[DealExitDate],"
                        + "[TaskProcessState],[TaskTimeOutMemo],[TaskCompleteDate],[TaskDealDocs],[CompleteDate],"
                        + "[CloseType],[CloseMemo],[IsDesign],[ServiceEvaluation],"
                        + "[MaterialEvaluation],[ComplaintNature],"
                        + "[CustView],[IsCharge],[CompleteCancelReason],[CompleteCancelDate],[NetWorkAddr],"
                        + "[AnswerContent],[TaskDate],[OprUser],[DealSituation],[DealDate],[IsNotice],[ReceNum],"
                        + "[CustHoldID],[PostItUser],[PostItMobile],[PostItTel],[ReceState],[InfoFrom],"
                        + "[RegUser],[ReceDate],[ReceMemo],[IncidentFlow],[MemberName],[RoomSign],[BuildSNum],"
                        + "[CommID],[CommName],[IsDelete],[TaskLevelName],[BigReasonName],[SmallReasonName],"
                        + "[Addr],[OrganName],AllReasonName,IsReturn,AssignUserName");
                    strData = JSONHelper.ToEasyUiGrid(ds);

                    break;
                case "GetOralList":
                    // Handled receptions whose tasks were assigned orally (IsOralAssign 1) and
                    // whose IsComplete is not 已完结; a NULL IsComplete counts as not completed.
                    strSQLWhere = "AND ReceState='已处理' AND ISNULL(IsComplete,'')<>'已完结' AND ISNULL(IsOralAssign,0)=1";


                    // Role restriction is appended before the optional community filter.
                    strSQLWhere += " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
                    if (AppGlobal.StrToInt(drParam["CommID"].ToString()) > 0)
                    {
                        strSQLWhere += " AND CommID='" + AppGlobal.ChkStr(drParam["CommID"].ToString()) + "'";
                    }

                    // The column list adds IsComplete, compared with WaitTaskList.
                    ds = GetTaskList(out intPageIndex, out intPageCount, strSQLWhere, Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()),
                    "TaskNum", 0, "[TaskCode],[ReceCode],[TaskType],[TaskNum],[BigReasonCode],"
                        + "[DealTime],[IsProduct],[TaskLevelCode],[AssignUser],[OrderDate],[TaskState],"
                        + "[TaskMemo],[AssignExitReason],[AssignExitDate],[SmallReasonCode],[LiableUser],[AgentUser],"
                        + "[LiableCompanyCode],[ThreeCompanyCode],[AssignDate],[CompanyWarranty],[IndustryWarranty],"
                        + "[CompanyRepair],[IndustryRepair],[TaskDocs],[DealExitReason],[DealExitDate],"
                        + "[TaskProcessState],[TaskTimeOutMemo],[TaskCompleteDate],[TaskDealDocs],[CompleteDate],"
                        + "[CloseType],[CloseMemo],[IsDesign],[ServiceEvaluation],"
                        + "[MaterialEvaluation],[ComplaintNature],"
                        + "[CustView],[IsCharge],[CompleteCancelReason],[CompleteCancelDate],[NetWorkAddr],"
                        + "[AnswerContent],[TaskDate],[OprUser],[DealSituation],[DealDate],[IsNotice],[ReceNum],"
                        + "[CustHoldID],[PostItUser],[PostItMobile],[PostItTel],[ReceState],[InfoFrom],"
                        + "[RegUser],[ReceDate],[ReceMemo],[IncidentFlow],[MemberName],[RoomSign],[BuildSNum],"
                        + "[CommID],[CommName],[IsDelete],[TaskLevelName],[BigReasonName],[SmallReasonName],"
                        + "[Addr],[OrganName],IsComplete,AllReasonName,IsReturn,AssignUserName");

                    strData = JSONHelper.ToEasyUiGrid(ds);
                    break;

                case "RemindersList":  //任务催办列表
                    // Open tasks in one of three states that have at least one 报事催办 (reminder)
                    // event. The subquery correlates on A.TaskCode, so it depends on the outer
                    // query's row source being aliased A; several search filters below use the
                    // same alias.
                    strSQLWhere = "AND (TaskState='已登记未提交'  OR TaskState='已提交未分派' OR TaskState='已分派未完成') "
                        + "AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='报事催办')";
                    // A community filter only when CommID parses to a positive number.
                    if (AppGlobal.StrToInt(drParam["CommID"].ToString()) > 0)
                    {
                        strSQLWhere += " AND CommID='" + AppGlobal.ChkStr(drParam["CommID"].ToString()) + "'";
                    }

                    strSQLWhere += " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
                    // Sorted by TaskNum with flag 0; the columns include InfoFromName.
                    ds = GetTaskList(out intPageIndex, out intPageCount, strSQLWhere, Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()),
                    "TaskNum", 0, "[TaskCode],[ReceCode],[TaskType],[TaskNum],[BigReasonCode],"
                        + "[DealTime],[IsProduct],[TaskLevelCode],[AssignUser],[OrderDate],[TaskState],"
                        + "[TaskMemo],[AssignExitReason],[AssignExitDate],[SmallReasonCode],[LiableUser],[AgentUser],"
                        + "[LiableCompanyCode],[ThreeCompanyCode],[AssignDate],[CompanyWarranty],[IndustryWarranty],"
                        + "[CompanyRepair],[IndustryRepair],[TaskDocs],[DealExitReason],[DealExitDate],"
                        + "[TaskProcessState],[TaskTimeOutMemo],[TaskCompleteDate],[TaskDealDocs],[CompleteDate],"
                        + "[CloseType],[CloseMemo],[IsDesign],[ServiceEvaluation],"
                        + "[MaterialEvaluation],[ComplaintNature],"
                        + "[CustView],[IsCharge],[CompleteCancelReason],[CompleteCancelDate],[NetWorkAddr],"
                        + "[AnswerContent],[TaskDate],[OprUser],[DealSituation],[DealDate],[IsNotice],[ReceNum],"
                        + "[CustHoldID],[PostItUser],[PostItMobile],[PostItTel],[ReceState],[InfoFrom],"
                        + "[RegUser],[ReceDate],[ReceMemo],[IncidentFlow],[MemberName],[RoomSign],[BuildSNum],"
                        + "[CommID],[CommName],[IsDelete],[TaskLevelName],[BigReasonName],[SmallReasonName],"
                        + "[Addr],[OrganName],AllReasonName,IsReturn,AssignUserName,InfoFromName");

                    strData = JSONHelper.ToEasyUiGrid(ds);
                    break;
                case "IncidentSearchReception":       //报事查询
                    // Reception search: every non-empty parameter narrows the result, and the
                    // final condition chain is also kept on the session.
                    strSQLWhere = "";
                    if (drParam["OrganCode"].ToString() != "")
                    {
                        // OrganCode is a prefix match ('code%'), so an organization code also
                        // matches every code that extends it.
                        strSQLWhere += " AND OrganCode LIKE '" + AppGlobal.ChkStr(drParam["OrganCode"].ToString()) + "%'";
                    }
                    if (drParam["CommID"].ToString() != "")
                    {
                        // CommID may hold several IDs. CommIdList keeps only the numeric ones, so
                        // "3,abc,5" becomes in(3,5), and all-invalid input becomes in(NULL), which
                        // matches nothing.
                        strSQLWhere += " AND CommID in(" + CommIdList(drParam["CommID"].ToString()) + ")";
                    }
                    if (drParam["RegionName"].ToString() != "")
                    {
                        strSQLWhere += " AND RegionName LIKE '%" + AppGlobal.ChkStr(drParam["RegionName"].ToString()) + "%'";
                    }
                    if (drParam["BuildName"].ToString() != "")
                    {
                        // BuildName is a comma list turned into quoted literals.
                        string[] barrayBuild = drParam["BuildName"].ToString().Split(',');
                        string sbuildConnect = "";
                        foreach (string item in barrayBuild)
                        {
                            // Each name passes through AppGlobal.ChkStr and is wrapped in quotes
                            // with a leading comma; "B1,B2" builds ",'B1','B2'".
                            sbuildConnect += ",'" + AppGlobal.ChkStr(item) + "'";
                        }
                        // Substring(1) drops the leading comma, giving 'B1','B2' for the IN list.
                        sbuildConnect = sbuildConnect.Substring(1, sbuildConnect.Length - 1);
                        strSQLWhere += " AND BuildName IN (" + sbuildConnect + ")";
                    }
                    if (drParam["RoomSign"].ToString() != "")
                    {
                        strSQLWhere += " AND RoomSign LIKE '%" + AppGlobal.ChkStr(drParam["RoomSign"].ToString()) + "%'";
                    }
                    if (drParam["CustName"].ToString() != "")
                    {
                        strSQLWhere += " AND CustName LIKE '%" + AppGlobal.ChkStr(drParam["CustName"].ToString()) + "%'";
                    }
                    if (drParam["LinkmanTel"].ToString() != "")
                    {
                        // Phone text is searched in both mobile and fixed numbers, with NULLs
                        // treated as empty.
                        strSQLWhere += " AND (ISNULL(PostItMobile,'') LIKE '%" + AppGlobal.ChkStr(drParam["LinkmanTel"].ToString()) + "%' OR ISNULL(PostItTel,'') LIKE '%" + AppGlobal.ChkStr(drParam["LinkmanTel"].ToString()) + "%')";
                    }
                    // The pseudo-state 已处理并完结 selects handled receptions that have no task in any
                    // state other than 已完结. For example, a reception with two tasks, one still
                    // open, is excluded.
                    if (drParam["ReceState"].ToString() == "已处理并完结")
                    {
                        // Correlated on A.ReceCode, the reception alias of the outer query.
                        strSQLWhere += " AND ReceState='已处理' AND ReceCode NOT IN ( SELECT ReceCode FROM Tb_Incident_Task WHERE ReceCode=A.ReceCode AND TaskState<>'已完结')";
                    }
                    else
                    {
                        // Other values use a substring LIKE. This branch also runs for an empty
                        // ReceState, giving LIKE '%%', which matches any non-NULL state and drops
                        // receptions whose ReceState is NULL.
                        strSQLWhere += " AND ReceState LIKE '%" + AppGlobal.ChkStr(drParam["ReceState"].ToString()) + "%'";
                    }
                    if (drParam["InfoFrom"].ToString() != "")
                    {
                        strSQLWhere += " AND InfoFrom='" + AppGlobal.ChkStr(drParam["InfoFrom"].ToString()) + "'";
                    }
                    if (drParam["ReceNum"].ToString() != "")
                    {
                        // ReceNum is trimmed before matching, so stray spaces from the client do
                        // not spoil the search.
                        strSQLWhere += " AND ReceNum LIKE '%" + AppGlobal.ChkStr(drParam["ReceNum"].ToString().Trim()) + "%'";
                    }
                    if (drParam["RegUser"].ToString() != "")
                    {
                        strSQLWhere += " AND RegUser LIKE '%" + AppGlobal.ChkStr(drParam["RegUser"].ToString()) + "%'";
                    }

                    // JSR filters RegUser as well, so sending both RegUser and JSR requires both
                    // substrings in the same field.
                    if (drParam["JSR"].ToString() != "")
                    {
                        strSQLWhere += " AND RegUser LIKE '%" + AppGlobal.ChkStr(drParam["JSR"].ToString()) + "%'";
                    }
                    
                    if (drParam["ReceStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND ReceDate>='" + AppGlobal.ChkStr(drParam["ReceStartDate"].ToString()) + "'";
                    }
                    if (drParam["ReceEndDate"].ToString() != "")
                    {
                        // End dates get " 23:59:59" appended so the whole end day is included: end
                        // date D becomes ReceDate<='D 23:59:59'. The same suffix is used on every
                        // end bound below.
                        strSQLWhere += " AND ReceDate<='" + AppGlobal.ChkStr(drParam["ReceEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["ReasonSortCode"].ToString() != "")
                    {
                        // The reason filter is a prefix match against any task of the reception,
                        // through View_Incident_Task_Filter correlated on A.ReceCode.
                        strSQLWhere += " AND ReceCode IN (SELECT ReceCode FROM View_Incident_Task_Filter WHERE ReceCode=A.ReceCode AND "
                            + " ReasonSortCode LIKE '" + AppGlobal.ChkStr(drParam["ReasonSortCode"].ToString())
                            + "%')";
                    }
                    if (drParam["PayStateName"].ToString() != "")
                    {
                        strSQLWhere += " AND PayStateName LIKE '%" + AppGlobal.ChkStr(drParam["PayStateName"].ToString()) + "%'";
                    }
                    if (drParam["RoomTypeList"].ToString() != "")
                    {
                        // RoomTypeList is a comma list, and CHARINDEX looks for each row's
                        // RoomType text inside it, so "1,3" admits RoomType 1 and 3.
                        strSQLWhere += " AND CHARINDEX(CAST(RoomType AS VARCHAR(36)),ISNULL('"
                            + AppGlobal.ChkStr(drParam["RoomTypeList"].ToString()) + "',RoomType))>0";
                    }

                    if (drParam["JGStartDate"].ToString() != "")
                    {
                        // JG dates bound TakeOverDate and JGZG dates bound getHouseStartDate; each
                        // end bound again includes the whole day.
                        strSQLWhere += " AND TakeOverDate >= '" + AppGlobal.ChkStr(drParam["JGStartDate"].ToString()) + "'";
                    }
                    if (drParam["JGZGStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND getHouseStartDate>='" + AppGlobal.ChkStr(drParam["JGZGStartDate"].ToString()) + "'";
                    }
                    if (drParam["JGZGEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND getHouseStartDate<='" + AppGlobal.ChkStr(drParam["JGZGEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["JGEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TakeOverDate <= '" + AppGlobal.ChkStr(drParam["JGEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["TaskType"].ToString() != "")
                    {
                        // The TaskType parameter is matched against the reception's IncidentFlow,
                        // by substring.
                        strSQLWhere += " AND IncidentFlow LIKE '%" + AppGlobal.ChkStr(drParam["TaskType"].ToString()) + "%'";
                    }
                    if (drParam["IsOralAssign"].ToString() != "")
                    {
                        // IsOralAssign is checked on the reception's tasks through the same
                        // correlated view subquery.
                        strSQLWhere += " AND ReceCode IN (SELECT ReceCode FROM View_Incident_Task_Filter WHERE ReceCode=A.ReceCode AND "
                            + " IsOralAssign LIKE '%" + AppGlobal.ChkStr(drParam["IsOralAssign"].ToString()) + "%')";
                    }

                    // GetReceptionList returns all columns, sorted by ReceDate with flag 1.
                    ds = GetReceptionList(out intPageIndex, out intPageCount, strSQLWhere, Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()),
                    "ReceDate", 1, "*");
                    strData = JSONHelper.ToEasyUiGrid(ds);
                    // The condition chain is kept on Bp.LoginExcelSQL, shared login state; the
                    // next search that sets it replaces it.
                    Bp.LoginExcelSQL = strSQLWhere.ToString();
                    break;
                case "TaskProgressSearch":
                    // Task-progress search paged by GetTaskProcessList; the chain starts empty and
                    // only non-empty parameters add conditions.
                    strSQLWhere = "";
                    if (drParam["OrganCode"].ToString() != "")
                    {
                        strSQLWhere += " AND OrganCode LIKE '" + AppGlobal.ChkStr(drParam["OrganCode"].ToString()) + "%'";
                    }
                    if (drParam["CommID"].ToString() != "")
                    {
                        strSQLWhere += " AND CommID in(" + CommIdList(drParam["CommID"].ToString()) + ")";
                    }
                    if (drParam["BuildName"].ToString() != "")
                    {
                        string[] barrayBuild = drParam["BuildName"].ToString().Split(',');
                        string sbuildConnect = "";
                        foreach (string item in barrayBuild)
                        {
                            sbuildConnect += ",'" + AppGlobal.ChkStr(item) + "'";
                        }
                        sbuildConnect = sbuildConnect.Substring(1, sbuildConnect.Length - 1);
                        strSQLWhere += " AND BuildName IN (" + sbuildConnect + ")";
                    }
                    if (drParam["RoomSign"].ToString() != "")
                    {
                        strSQLWhere += " AND RoomSign LIKE '%" + AppGlobal.ChkStr(drParam["RoomSign"].ToString()) + "%'";
                    }
                    if (drParam["CustName"].ToString() != "")
                    {
                        strSQLWhere += " AND CustName LIKE '%" + AppGlobal.ChkStr(drParam["CustName"].ToString()) + "%'";
                    }
                    if (drParam["HFR"].ToString() != "")
                    {
                        // HFR filters directly on ProcessUser and VisiteMemo of the rows being
                        // searched and requires one of the three visit outcomes in VisiteMemo,
                        // whereas IncidentSearch applies it through a subquery.
                        strSQLWhere += " AND ProcessUser LIKE '%" + AppGlobal.ChkStr(drParam["HFR"].ToString())
                            + "%' AND (VisiteMemo='成功回访' OR VisiteMemo='不成功回访' OR VisiteMemo='关闭回访')";
                    }
                    if (drParam["LinkmanTel"].ToString() != "")
                    {
                        strSQLWhere += " AND (ISNULL(PostItMobile,'') LIKE '%" + AppGlobal.ChkStr(drParam["LinkmanTel"].ToString()) + "%' OR ISNULL(PostItTel,'') LIKE '%" + AppGlobal.ChkStr(drParam["LinkmanTel"].ToString()) + "%')";
                    }
                    if (drParam["ReceState"].ToString() != "")
                    {
                        strSQLWhere += " AND ReceState='" + AppGlobal.ChkStr(drParam["ReceState"].ToString()) + "'";
                    }
                    if (drParam["TaskState"].ToString() != "")
                    {
                        // 未完结 is a pseudo-state that excludes completed (已完结) and revoked (已撤销)
                        // tasks; any other value must match TaskState exactly.
                        if (drParam["TaskState"].ToString() == "未完结")
                        {
                            // Tasks in every other state, including not yet submitted, pass this
                            // filter.
                            strSQLWhere += " AND TaskState<>'已完结' AND TaskState<>'已撤销'";
                        }
                        else
                        {
                            strSQLWhere += " AND TaskState='" + AppGlobal.ChkStr(drParam["TaskState"].ToString()) + "'";
                        }
                    }
                    if (drParam["TaskType"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskType='" + AppGlobal.ChkStr(drParam["TaskType"].ToString()) + "'";
                    }
                    if (drParam["InfoFrom"].ToString() != "")
                    {
                        strSQLWhere += " AND InfoFrom='" + AppGlobal.ChkStr(drParam["InfoFrom"].ToString()) + "'";
                    }
                    if (drParam["ReceNum"].ToString() != "")
                    {
                        strSQLWhere += " AND ReceNum LIKE '%" + AppGlobal.ChkStr(drParam["ReceNum"].ToString().Trim()) + "%'";
                    }
                    if (drParam["TaskNum"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskNum LIKE '%" + AppGlobal.ChkStr(drParam["TaskNum"].ToString()) + "%'";
                    }
                    if (drParam["RegUser"].ToString() != "")
                    {
                        strSQLWhere += " AND RegUser LIKE '%" + AppGlobal.ChkStr(drParam["RegUser"].ToString()) + "%'";
                    }
                    if (drParam["ReceStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND ReceDate>='" + AppGlobal.ChkStr(drParam["ReceStartDate"].ToString()) + "'";
                    }
                    if (drParam["ReceEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND ReceDate<='" + AppGlobal.ChkStr(drParam["ReceEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["TaskStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskDate>='" + AppGlobal.ChkStr(drParam["TaskStartDate"].ToString()) + "'";
                    }
                    if (drParam["TaskEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskDate<='" + AppGlobal.ChkStr(drParam["TaskEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["RegUser"].ToString() != "")
                    {
                        strSQLWhere += " AND RegUser LIKE '%" + AppGlobal.ChkStr(drParam["RegUser"].ToString()) + "%'";
                    }

                    if (drParam["AssignUserName"].ToString() != "")
                    {
                        strSQLWhere += " AND AssignUserName LIKE '%" + AppGlobal.ChkStr(drParam["AssignUserName"].ToString()) + "%'";
                    }
                    if (drParam["LiableUserName"].ToString() != "")
                    {
                        strSQLWhere += " AND LiableUserName LIKE '%" + AppGlobal.ChkStr(drParam["LiableUserName"].ToString()) + "%'";
                    }
                    if (drParam["ReasonSortCode"].ToString() != "")
                    {
                        strSQLWhere += " AND ReasonSortCode LIKE '"
                            + AppGlobal.ChkStr(drParam["ReasonSortCode"].ToString()) + "%'";
                    }
                    if (drParam["IsProduct"].ToString() != "")
                    {
                        strSQLWhere += " AND IsProduct LIKE '%" + AppGlobal.ChkStr(drParam["IsProduct"].ToString()) + "%'";
                    }
                    // IsRemind accepts 是 (yes) or 否 (no), and other values add nothing. 是 keeps
                    // tasks with at least one 报事催办 event, 否 those with none.
                    if (drParam["IsRemind"].ToString() == "是")
                    {
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='报事催办')";
                    }
                    if (drParam["IsRemind"].ToString() == "否")
                    {
                        strSQLWhere += " AND TaskCode NOT IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='报事催办')";
                    }
                    // Same yes/no pattern for 协商升级 events, the BussType written by
                    // SaveNegotiation.
                    if (drParam["IsNegotiation"].ToString() == "是")
                    {
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='协商升级')";
                    }
                    if (drParam["IsNegotiation"].ToString() == "否")
                    {
                        strSQLWhere += " AND TaskCode NOT IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='协商升级')";
                    }
                    // Same pattern for 诉讼通知 events, the BussType written by SaveLitigation.
                    if (drParam["IsLitigation"].ToString() == "是")
                    {
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='诉讼通知')";
                    }
                    if (drParam["IsLitigation"].ToString() == "否")
                    {
                        strSQLWhere += " AND TaskCode NOT IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='诉讼通知')";
                    }
                    if (drParam["IsVisite"].ToString() == "是")
                    {
                        // The subquery is left open so the optional visit-date bounds apply to the
                        // same visit rows, and its closing parenthesis is appended after them.
                        // With a start date S the text ends "... OR BussType='关闭回访') AND VisitDate
                        // >= 'S')".
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode"
                            + " AND (BussType='回访人成功回访'"
                        + " OR BussType='回访人不成功回访' OR BussType='关闭回访')";

                        // Visit dates are only considered when IsVisite is 是.
                        if (drParam["VisitStartDate"].ToString() != "")
                        {
                            strSQLWhere += " AND VisitDate >= '" + AppGlobal.ChkStr(drParam["VisitStartDate"].ToString()) + "'";
                        }
                        if (drParam["VisitEndDate"].ToString() != "")
                        {
                            strSQLWhere += " AND VisitDate <= '" + AppGlobal.ChkStr(drParam["VisitEndDate"].ToString()) + " 23:59:59'";
                        }

                        // Closes the IN subquery opened above; it must run after both date checks.
                        strSQLWhere += ")";
                    }
                    if (drParam["IsVisite"].ToString() == "否")
                    {
                        // 否 keeps tasks with no visit event of any of the three outcomes.
                        strSQLWhere += " AND TaskCode NOT IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND (BussType='回访人成功回访' OR BussType='回访人不成功回访' OR BussType='关闭回访'))";
                    }
                    if (drParam["PayStateName"].ToString() != "")
                    {
                        strSQLWhere += " AND PayStateName LIKE '%" + AppGlobal.ChkStr(drParam["PayStateName"].ToString()) + "%'";
                    }
                    if (drParam["RoomTypeList"].ToString() != "")
                    {
                        strSQLWhere += " AND CHARINDEX(CAST(RoomType AS VARCHAR(36)),ISNULL('"
                            + AppGlobal.ChkStr(drParam["RoomTypeList"].ToString()) + "',RoomType))>0";
                    }
                    // VisiteMemo is compared directly on the searched rows here, but through a
                    // subquery in IncidentSearch.
                    if (drParam["VisiteMemo"].ToString() != "")
                    {
                        strSQLWhere += " AND VisiteMemo='" + AppGlobal.ChkStr(drParam["VisiteMemo"].ToString()) + "'";
                    }
                    if (drParam["CloseType"].ToString() != "")
                    {
                        strSQLWhere += " AND CloseType LIKE '%" + AppGlobal.ChkStr(drParam["CloseType"].ToString()) + "%'";
                    }
                    if (drParam["JGStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TakeOverDate >= '" + AppGlobal.ChkStr(drParam["JGStartDate"].ToString()) + "'";
                    }
                    if (drParam["JGEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TakeOverDate <= '" + AppGlobal.ChkStr(drParam["JGEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["JGZGStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND getHouseStartDate>='" + AppGlobal.ChkStr(drParam["JGZGStartDate"].ToString()) + "'";
                    }
                    if (drParam["JGZGEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND getHouseStartDate<='" + AppGlobal.ChkStr(drParam["JGZGEndDate"].ToString()) + " 23:59:59'";
                    }
                    // WJ dates bound TaskCompleteDate.
                    if (drParam["WJStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskCompleteDate >= '" + AppGlobal.ChkStr(drParam["WJStartDate"].ToString()) + "'";
                    }
                    if (drParam["WJEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskCompleteDate <= '" + AppGlobal.ChkStr(drParam["WJEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["IsCharge"].ToString() != "")
                    {
                        // Here IsCharge takes 是 or 否, while IncidentSearch and ReturnReplySearch
                        // expect "1" or "0". 否 also keeps rows where IsCharge is NULL.
                        if (drParam["IsCharge"].ToString() == "是")
                        {
                            strSQLWhere += " AND ISNULL(IsCharge,0)=1";
                        }
                        if (drParam["IsCharge"].ToString() == "否")
                        {
                            strSQLWhere += " AND ISNULL(IsCharge,0)<>1";
                        }
                    }
                    if (drParam["IsOralAssign"].ToString() != "")
                    {
                        // IsOralAssign is matched as a substring of ISNULL(IsOralAssign,0), so "1"
                        // matches 1 and "0" matches 0 or NULL.
                        strSQLWhere += " AND ISNULL(IsOralAssign,0) LIKE '%" + AppGlobal.ChkStr(drParam["IsOralAssign"].ToString()) + "%'";

                    }
                    // IsOntimeReoly filters against a set of overdue tasks: assigned but not
                    // completed, where the count of 任务处理-实施中 events differs from a
                    // Tb_Incident_TaskReply ReplyCount and the hours since OrderDate exceed that
                    // row's ReplyHours. For example, with ReplyHours 24 and ReplyCount 2, a task
                    // ordered 30 hours ago with one progress entry is overdue.
                    if (drParam["IsOntimeReoly"].ToString() != "")
                    {
                        if (drParam["IsOntimeReoly"].ToString() == "1")
                        {
                            // "1" excludes the overdue set. Inside the subquery, A names
                            // View_Incident_Task_Filter, and B is every reply-rule row, joined
                            // without a condition, so a task is overdue if any rule row matches.
                            strSQLWhere += " and TaskCode Not in (select A.TaskCode FROM View_Incident_Task_Filter A,Tb_Incident_TaskReply B WHERE A.TaskState='已分派未完成' "
                            +" AND (select COUNT(*) from Tb_Incident_TaskProcess WHERE BussType='任务处理-实施中' AND TaskCode=A.TaskCode)!=B.ReplyCount"
                            +" AND datediff(hour,A.OrderDate,GETDATE())>B.ReplyHours )";
                        }
                        else if(drParam["IsOntimeReoly"].ToString() == "0") 
                        {
                            // "0" keeps only the overdue set; other values add nothing.
                            strSQLWhere += " and TaskCode in (select A.TaskCode FROM View_Incident_Task_Filter A,Tb_Incident_TaskReply B WHERE A.TaskState='已分派未完成' "
                            +" AND (select COUNT(*) from Tb_Incident_TaskProcess WHERE BussType='任务处理-实施中' AND TaskCode=A.TaskCode)!=B.ReplyCount"
                            +" AND datediff(hour,A.OrderDate,GETDATE())>B.ReplyHours )";
                        }
                    }

                    // Sorted by "TaskNum DESC,TaskDate" with flag 1, all columns.
                    ds = GetTaskProcessList(out intPageIndex, out intPageCount, strSQLWhere
                    , Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString())
                    , "TaskNum DESC,TaskDate", 1
                    , "*");
                    // Stores the chain on the session before serializing, as the other searches
                    // do.
                    Bp.LoginExcelSQL = strSQLWhere.ToString();
                    strData = JSONHelper.ToEasyUiGrid(ds);
                    break;

                case "IncidentSearch":    //任务查询
                    // Task search with the widest filter set, paged by GetTaskList with all
                    // columns.
                    strSQLWhere = "";
                    if (drParam["OrganCode"].ToString() != "")
                    {
                        strSQLWhere += " AND OrganCode LIKE '" + AppGlobal.ChkStr(drParam["OrganCode"].ToString()) + "%'";
                    }
                    if (drParam["CommID"].ToString() != "")
                    {
                        // CommIdList again reduces the posted list to numeric IDs.
                        strSQLWhere += " AND CommID in (" + CommIdList(drParam["CommID"].ToString()) + ")";
                    }
                    if (drParam["RegionName"].ToString() != "")
                    {
                        strSQLWhere += " AND RegionName LIKE '%" + AppGlobal.ChkStr(drParam["RegionName"].ToString()) + "%'";
                    }
                    if (drParam["BuildName"].ToString() != "")
                    {
                        string[] barrayBuild = drParam["BuildName"].ToString().Split(',');
                        string sbuildConnect = "";
                        foreach (string item in barrayBuild)
                        {
                            sbuildConnect += ",'" + AppGlobal.ChkStr(item) + "'";
                        }
                        sbuildConnect = sbuildConnect.Substring(1, sbuildConnect.Length - 1);
                        strSQLWhere += " AND BuildName IN (" + sbuildConnect + ")";
                    }
                    if (drParam["RoomSign"].ToString() != "")
                    {
                        strSQLWhere += " AND RoomSign LIKE '%" + AppGlobal.ChkStr(drParam["RoomSign"].ToString()) + "%'";
                    }
                    if (drParam["CustName"].ToString() != "")
                    {
                        strSQLWhere += " AND CustName LIKE '%" + AppGlobal.ChkStr(drParam["CustName"].ToString()) + "%'";
                    }
                    if (drParam["LinkmanTel"].ToString() != "")
                    {
                        // Searches both phone fields, with NULLs treated as empty.
                        strSQLWhere += " AND (ISNULL(PostItMobile,'') LIKE '%" + AppGlobal.ChkStr(drParam["LinkmanTel"].ToString()) + "%' OR ISNULL(PostItTel,'') LIKE '%" + AppGlobal.ChkStr(drParam["LinkmanTel"].ToString()) + "%')";

                    }
                    if (drParam["ReceState"].ToString() != "")
                    {
                        strSQLWhere += " AND ReceState='" + AppGlobal.ChkStr(drParam["ReceState"].ToString()) + "'";
                    }
                    // The same 未完结 pseudo-state handling as in TaskProgressSearch.
                    if (drParam["TaskState"].ToString() != "")
                    {
                        if (drParam["TaskState"].ToString() == "未完结")
                        {
                            strSQLWhere += " AND TaskState<>'已完结' AND TaskState<>'已撤销'";
                        }
                        else
                        {
                            strSQLWhere += " AND TaskState='" + AppGlobal.ChkStr(drParam["TaskState"].ToString()) + "'";
                        }
                    }
                    if (drParam["TaskType"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskType='" + AppGlobal.ChkStr(drParam["TaskType"].ToString()) + "'";
                    }
                    if (drParam["InfoFrom"].ToString() != "")
                    {
                        strSQLWhere += " AND InfoFrom='" + AppGlobal.ChkStr(drParam["InfoFrom"].ToString()) + "'";
                    }
                    if (drParam["ReceNum"].ToString() != "")
                    {
                        strSQLWhere += " AND ReceNum LIKE '%" + AppGlobal.ChkStr(drParam["ReceNum"].ToString().Trim()) + "%'";
                    }
                    if (drParam["TaskNum"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskNum LIKE '%" + AppGlobal.ChkStr(drParam["TaskNum"].ToString().Trim()) + "%'";
                    }
                    if (drParam["RegUser"].ToString() != "")
                    {
                        strSQLWhere += " AND RegUser LIKE '%" + AppGlobal.ChkStr(drParam["RegUser"].ToString()) + "%'";
                    }
                    if (drParam["ReceStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND ReceDate>='" + AppGlobal.ChkStr(drParam["ReceStartDate"].ToString()) + "'";
                    }
                    if (drParam["ReceEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND ReceDate<='" + AppGlobal.ChkStr(drParam["ReceEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["TaskStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskDate>='" + AppGlobal.ChkStr(drParam["TaskStartDate"].ToString()) + "'";
                    }
                    if (drParam["TaskEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskDate<='" + AppGlobal.ChkStr(drParam["TaskEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["RegUser"].ToString() != "")
                    {
                        strSQLWhere += " AND RegUser LIKE '%" + AppGlobal.ChkStr(drParam["RegUser"].ToString()) + "%'";
                    }
                    if (drParam["AssignUserName"].ToString() != "")
                    {
                        strSQLWhere += " AND AssignUserName LIKE '%" + AppGlobal.ChkStr(drParam["AssignUserName"].ToString()) + "%'";
                    }
                    if (drParam["LiableUserName"].ToString() != "")
                    {
                        strSQLWhere += " AND LiableUserName LIKE '%" + AppGlobal.ChkStr(drParam["LiableUserName"].ToString()) + "%'";
                    }
                    if (drParam["JSR"].ToString() != "")
                    {
                        // JSR matches any of the registering, assigning or liable user names.
                        strSQLWhere += " AND (RegUser LIKE '%" + AppGlobal.ChkStr(drParam["JSR"].ToString()) + "%' OR AssignUserName LIKE '%"
                            + AppGlobal.ChkStr(drParam["JSR"].ToString()) + "%' OR LiableUserName LIKE '%"
                            + AppGlobal.ChkStr(drParam["JSR"].ToString()) + "%')";
                    }
                    if (drParam["HFR"].ToString() != "")
                    {
                        // HFR keeps tasks that have any process row by a matching ProcessUser with
                        // a visit outcome in VisiteMemo. The subquery is not correlated; it builds
                        // one set of task codes.
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess where  ProcessUser LIKE '%" + AppGlobal.ChkStr(drParam["HFR"].ToString())
                            + "%' AND (VisiteMemo='成功回访' OR VisiteMemo='不成功回访' OR VisiteMemo='关闭回访'))";
                    }
                    if (drParam["ReasonSortCode"].ToString() != "")
                    {
                        strSQLWhere += " AND ReasonSortCode LIKE '"
                            + AppGlobal.ChkStr(drParam["ReasonSortCode"].ToString()) + "%'";
                    }
                    if (drParam["IsProduct"].ToString() != "")
                    {
                        strSQLWhere += " AND IsProduct LIKE '%" + AppGlobal.ChkStr(drParam["IsProduct"].ToString()) + "%'";
                    }
                    if (drParam["IsRemind"].ToString() == "是")
                    {
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='报事催办')";
                    }
                    if (drParam["IsRemind"].ToString() == "否")
                    {
                        strSQLWhere += " AND TaskCode NOT IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='报事催办')";
                    }
                    if (drParam["IsNegotiation"].ToString() == "是")
                    {
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='协商升级')";
                    }
                    if (drParam["IsNegotiation"].ToString() == "否")
                    {
                        strSQLWhere += " AND TaskCode NOT IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='协商升级')";
                    }
                    if (drParam["IsLitigation"].ToString() == "是")
                    {
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='诉讼通知')";
                    }
                    if (drParam["IsLitigation"].ToString() == "否")
                    {
                        strSQLWhere += " AND TaskCode NOT IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='诉讼通知')";
                    }
                    // Visit filter with optional date bounds inside the open subquery, as in
                    // TaskProgressSearch.
                    if (drParam["IsVisite"].ToString() == "是")
                    {
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode"
                            + " AND (BussType='回访人成功回访'"
                        + " OR BussType='回访人不成功回访' OR BussType='关闭回访')";

                        // The date bounds sit inside the subquery, so they restrict which visit
                        // rows count.
                        if (drParam["VisitStartDate"].ToString() != "")
                        {
                            strSQLWhere += " AND VisitDate >= '" + AppGlobal.ChkStr(drParam["VisitStartDate"].ToString()) + "'";
                        }
                        if (drParam["VisitEndDate"].ToString() != "")
                        {
                            strSQLWhere += " AND VisitDate <= '" + AppGlobal.ChkStr(drParam["VisitEndDate"].ToString()) + " 23:59:59'";
                        }

                        strSQLWhere += ")";
                    }
                    // 否 keeps tasks without any visit outcome.
                    if (drParam["IsVisite"].ToString() == "否")
                    {
                        strSQLWhere += " AND TaskCode NOT IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND (BussType='回访人成功回访' OR BussType='回访人不成功回访' OR BussType='关闭回访'))";
                    }
                    if (drParam["PayStateName"].ToString() != "")
                    {
                        strSQLWhere += " AND PayStateName LIKE '%" + AppGlobal.ChkStr(drParam["PayStateName"].ToString()) + "%'";
                    }
                    if (drParam["RoomTypeList"].ToString() != "")
                    {
                        strSQLWhere += " AND CHARINDEX(CAST(RoomType AS VARCHAR(36)),ISNULL('"
                            + AppGlobal.ChkStr(drParam["RoomTypeList"].ToString()) + "',RoomType))>0";
                    }
                    if (drParam["VisiteMemo"].ToString() != "")
                    {
                        // VisiteMemo must equal the posted value on at least one process row of
                        // the task.
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND (VisiteMemo='" + AppGlobal.ChkStr(drParam["VisiteMemo"].ToString()) + "'))";
                    }
                    if (drParam["CloseType"].ToString() != "")
                    {
                        strSQLWhere += " AND CloseType LIKE '%" + AppGlobal.ChkStr(drParam["CloseType"].ToString()) + "%'";
                    }
                    if (drParam["JGStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TakeOverDate >= '" + AppGlobal.ChkStr(drParam["JGStartDate"].ToString()) + "'";
                    }
                    if (drParam["JGEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TakeOverDate <= '" + AppGlobal.ChkStr(drParam["JGEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["JGZGStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND getHouseStartDate>='" + AppGlobal.ChkStr(drParam["JGZGStartDate"].ToString()) + "'";
                    }
                    if (drParam["JGZGEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND getHouseStartDate<='" + AppGlobal.ChkStr(drParam["JGZGEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["WJStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskCompleteDate >= '" + AppGlobal.ChkStr(drParam["WJStartDate"].ToString()) + "'";
                    }
                    if (drParam["WJEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskCompleteDate <= '" + AppGlobal.ChkStr(drParam["WJEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["IsCharge"].ToString() != "")
                    {
                        // IsCharge here takes "1" or "0", and "0" also keeps rows where IsCharge
                        // is NULL.
                        if (drParam["IsCharge"].ToString() == "1")
                        {
                            strSQLWhere += " AND ISNULL(IsCharge,0)=1";
                        }
                        if (drParam["IsCharge"].ToString() == "0")
                        {
                            strSQLWhere += " AND ISNULL(IsCharge,0)<>1";
                        }
                    }
                    if (drParam["IsOralAssign"].ToString() != "")
                    {
                        strSQLWhere += " AND ISNULL(IsOralAssign,0) LIKE '%" + AppGlobal.ChkStr(drParam["IsOralAssign"].ToString()) + "%'";

                    }
                    // Same overdue-set logic as TaskProgressSearch: "1" excludes and "0" keeps
                    // only the overdue tasks.
                    if (drParam["IsOntimeReoly"].ToString() != "")
                    {
                        if (drParam["IsOntimeReoly"].ToString() == "1")
                        {
                            strSQLWhere += " and TaskCode Not in (select A.TaskCode FROM View_Incident_Task_Filter A,Tb_Incident_TaskReply B WHERE A.TaskState='已分派未完成' "
                            + " AND (select COUNT(*) from Tb_Incident_TaskProcess WHERE BussType='任务处理-实施中' AND TaskCode=A.TaskCode)!=B.ReplyCount"
                            + " AND datediff(hour,A.OrderDate,GETDATE())>B.ReplyHours )";
                        }
                        else if(drParam["IsOntimeReoly"].ToString() == "0") 
                        {
                            strSQLWhere += " and TaskCode in (select A.TaskCode FROM View_Incident_Task_Filter A,Tb_Incident_TaskReply B WHERE A.TaskState='已分派未完成' "
                            + " AND (select COUNT(*) from Tb_Incident_TaskProcess WHERE BussType='任务处理-实施中' AND TaskCode=A.TaskCode)!=B.ReplyCount"
                            + " AND datediff(hour,A.OrderDate,GETDATE())>B.ReplyHours )";
                        }
                    }

                    // The level and complaint filters are exact matches and appear only in this
                    // search.
                    if (drParam["TaskLevelCode"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskLevelCode='"
                            + AppGlobal.ChkStr(drParam["TaskLevelCode"].ToString()) + "'";
                    }
                    // Complaint nature, complaint level and complaint flag are matched exactly on
                    // the task row.
                    if (drParam["TaskComplaintNature"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskComplaintNature='"
                            + AppGlobal.ChkStr(drParam["TaskComplaintNature"].ToString()) + "'";
                    }
                    if (drParam["TaskComplaintLevel"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskComplaintLevel='"
                            + AppGlobal.ChkStr(drParam["TaskComplaintLevel"].ToString()) + "'";
                    }
                    if (drParam["TaskIsComplaint"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskIsComplaint='"
                            + AppGlobal.ChkStr(drParam["TaskIsComplaint"].ToString()) + "'";
                    }


                    // Sorted by TaskDate with flag 1, all columns.
                    ds = GetTaskList(out intPageIndex, out intPageCount, strSQLWhere, Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()),
                    "TaskDate", 1, "*");
                    // The chain is kept on Bp.LoginExcelSQL like the other searches.
                    Bp.LoginExcelSQL = strSQLWhere.ToString();

                    strData = JSONHelper.ToEasyUiGrid(ds);

                    break;
                case "ReturnReplySearch":  //回访退回任务查询
                    // Every row must carry VisiteMemo 回访退回 (visit sent back); the remaining
                    // filters mirror IncidentSearch.
                    strSQLWhere = " AND VisiteMemo = '回访退回' "; 
                    if (drParam["OrganCode"].ToString() != "")
                    {
                        strSQLWhere += " AND OrganCode LIKE '" + AppGlobal.ChkStr(drParam["OrganCode"].ToString()) + "%'";
                    }
                    if (drParam["CommID"].ToString() != "")
                    {
                        // Numeric community list, as in the other searches.
                        strSQLWhere += " AND CommID in(" + CommIdList(drParam["CommID"].ToString()) + ")";
                    }
                    if (drParam["RegionName"].ToString() != "")
                    {
                        strSQLWhere += " AND RegionName LIKE '%" + AppGlobal.ChkStr(drParam["RegionName"].ToString()) + "%'";
                    }
                    if (drParam["BuildName"].ToString() != "")
                    {
                        string[] barrayBuild = drParam["BuildName"].ToString().Split(',');
                        string sbuildConnect = "";
                        foreach (string item in barrayBuild)
                        {
                            sbuildConnect += ",'" + AppGlobal.ChkStr(item) + "'";
                        }
                        sbuildConnect = sbuildConnect.Substring(1, sbuildConnect.Length - 1);
                        strSQLWhere += " AND BuildName IN (" + sbuildConnect + ")";
                    }
                    if (drParam["RoomSign"].ToString() != "")
                    {
                        strSQLWhere += " AND RoomSign LIKE '%" + AppGlobal.ChkStr(drParam["RoomSign"].ToString()) + "%'";
                    }
                    if (drParam["CustName"].ToString() != "")
                    {
                        strSQLWhere += " AND CustName LIKE '%" + AppGlobal.ChkStr(drParam["CustName"].ToString()) + "%'";
                    }

                    if (drParam["LinkmanTel"].ToString() != "")
                    {
                        strSQLWhere += " AND (ISNULL(PostItMobile,'') LIKE '%" + AppGlobal.ChkStr(drParam["LinkmanTel"].ToString()) + "%' OR ISNULL(PostItTel,'') LIKE '%" + AppGlobal.ChkStr(drParam["LinkmanTel"].ToString()) + "%')";
                    }
                    if (drParam["ReceState"].ToString() != "")
                    {
                        strSQLWhere += " AND ReceState='" + AppGlobal.ChkStr(drParam["ReceState"].ToString()) + "'";
                    }
                    // 未完结 again excludes completed and revoked tasks.
                    if (drParam["TaskState"].ToString() != "")
                    {
                        if (drParam["TaskState"].ToString() == "未完结")
                        {
                            strSQLWhere += " AND TaskState<>'已完结' AND TaskState<>'已撤销'";
                        }
                        else
                        {
                            strSQLWhere += " AND TaskState='" + AppGlobal.ChkStr(drParam["TaskState"].ToString()) + "'";
                        }
                    }
                    if (drParam["TaskType"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskType='" + AppGlobal.ChkStr(drParam["TaskType"].ToString()) + "'";
                    }
                    if (drParam["InfoFrom"].ToString() != "")
                    {
                        strSQLWhere += " AND InfoFrom='" + AppGlobal.ChkStr(drParam["InfoFrom"].ToString()) + "'";
                    }
                    if (drParam["ReceNum"].ToString() != "")
                    {
                        strSQLWhere += " AND ReceNum LIKE '%" + AppGlobal.ChkStr(drParam["ReceNum"].ToString().Trim()) + "%'";
                    }
                    if (drParam["TaskNum"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskNum LIKE '%" + AppGlobal.ChkStr(drParam["TaskNum"].ToString().Trim()) + "%'";
                    }
                    if (drParam["RegUser"].ToString() != "")
                    {
                        strSQLWhere += " AND RegUser LIKE '%" + AppGlobal.ChkStr(drParam["RegUser"].ToString()) + "%'";
                    }
                    if (drParam["ReceStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND ReceDate>='" + AppGlobal.ChkStr(drParam["ReceStartDate"].ToString()) + "'";
                    }
                    if (drParam["ReceEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND ReceDate<='" + AppGlobal.ChkStr(drParam["ReceEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["TaskStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskDate>='" + AppGlobal.ChkStr(drParam["TaskStartDate"].ToString()) + "'";
                    }
                    if (drParam["TaskEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskDate<='" + AppGlobal.ChkStr(drParam["TaskEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["RegUser"].ToString() != "")
                    {
                        strSQLWhere += " AND RegUser LIKE '%" + AppGlobal.ChkStr(drParam["RegUser"].ToString()) + "%'";
                    }

                    if (drParam["AssignUserName"].ToString() != "")
                    {
                        strSQLWhere += " AND AssignUserName LIKE '%" + AppGlobal.ChkStr(drParam["AssignUserName"].ToString()) + "%'";
                    }
                    if (drParam["LiableUserName"].ToString() != "")
                    {
                        strSQLWhere += " AND LiableUserName LIKE '%" + AppGlobal.ChkStr(drParam["LiableUserName"].ToString()) + "%'";
                    }
                    if (drParam["JSR"].ToString() != "")
                    {
                        strSQLWhere += " AND (RegUser LIKE '%" + AppGlobal.ChkStr(drParam["JSR"].ToString()) + "%' OR AssignUserName LIKE '%"
                            + AppGlobal.ChkStr(drParam["JSR"].ToString()) + "%' OR LiableUserName LIKE '%"
                            + AppGlobal.ChkStr(drParam["JSR"].ToString()) + "%')";
                    }
                    // HFR uses the same uncorrelated visit subquery as IncidentSearch.
                    if (drParam["HFR"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess where  ProcessUser LIKE '%" + AppGlobal.ChkStr(drParam["HFR"].ToString())
                            + "%' AND (VisiteMemo='成功回访' OR VisiteMemo='不成功回访' OR VisiteMemo='关闭回访'))";
                    }
                    if (drParam["ReasonSortCode"].ToString() != "")
                    {
                        strSQLWhere += " AND ReasonSortCode LIKE '"
                            + AppGlobal.ChkStr(drParam["ReasonSortCode"].ToString()) + "%'";
                    }
                    if (drParam["IsProduct"].ToString() != "")
                    {
                        strSQLWhere += " AND IsProduct LIKE '%" + AppGlobal.ChkStr(drParam["IsProduct"].ToString()) + "%'";
                    }
                    if (drParam["IsRemind"].ToString() == "是")
                    {
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='报事催办')";
                    }
                    if (drParam["IsRemind"].ToString() == "否")
                    {
                        strSQLWhere += " AND TaskCode NOT IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='报事催办')";
                    }
                    if (drParam["IsNegotiation"].ToString() == "是")
                    {
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='协商升级')";
                    }
                    if (drParam["IsNegotiation"].ToString() == "否")
                    {
                        strSQLWhere += " AND TaskCode NOT IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='协商升级')";
                    }
                    if (drParam["IsLitigation"].ToString() == "是")
                    {
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='诉讼通知')";
                    }
                    if (drParam["IsLitigation"].ToString() == "否")
                    {
                        strSQLWhere += " AND TaskCode NOT IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='诉讼通知')";
                    }
                    if (drParam["IsVisite"].ToString() == "是")
                    {
                        // Unlike the other two searches, IsVisite 是 has no visit-date bounds here.
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND (BussType='回访人成功回访' OR BussType='回访人不成功回访' OR BussType='关闭回访'))";
                    }
                    if (drParam["IsVisite"].ToString() == "否")
                    {
                        strSQLWhere += " AND TaskCode NOT IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND (BussType='回访人成功回访' OR BussType='回访人不成功回访' OR BussType='关闭回访'))";
                    }
                    if (drParam["PayStateName"].ToString() != "")
                    {
                        strSQLWhere += " AND PayStateName LIKE '%" + AppGlobal.ChkStr(drParam["PayStateName"].ToString()) + "%'";
                    }
                    if (drParam["RoomTypeList"].ToString() != "")
                    {
                        strSQLWhere += " AND CHARINDEX(CAST(RoomType AS VARCHAR(36)),ISNULL('"
                            + AppGlobal.ChkStr(drParam["RoomTypeList"].ToString()) + "',RoomType))>0";
                    }
                    // VisiteMemo is tested through the process table. The base condition already
                    // fixes VisiteMemo on the searched rows, so the two conditions refer to
                    // different rows.
                    if (drParam["VisiteMemo"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND (VisiteMemo='" + AppGlobal.ChkStr(drParam["VisiteMemo"].ToString()) + "'))";
                    }
                    if (drParam["CloseType"].ToString() != "")
                    {
                        strSQLWhere += " AND CloseType LIKE '%" + AppGlobal.ChkStr(drParam["CloseType"].ToString()) + "%'";
                    }
                    if (drParam["JGStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TakeOverDate >= '" + AppGlobal.ChkStr(drParam["JGStartDate"].ToString()) + "'";
                    }
                    if (drParam["JGEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TakeOverDate <= '" + AppGlobal.ChkStr(drParam["JGEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["JGZGStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND getHouseStartDate>='" + AppGlobal.ChkStr(drParam["JGZGStartDate"].ToString()) + "'";
                    }
                    if (drParam["JGZGEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND getHouseStartDate<='" + AppGlobal.ChkStr(drParam["JGZGEndDate"].ToString()) + " 23:59:59'";
                    }
                    if (drParam["WJStartDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskCompleteDate >= '" + AppGlobal.ChkStr(drParam["WJStartDate"].ToString()) + "'";
                    }
                    if (drParam["WJEndDate"].ToString() != "")
                    {
                        strSQLWhere += " AND TaskCompleteDate <= '" + AppGlobal.ChkStr(drParam["WJEndDate"].ToString()) + " 23:59:59'";
                    }
                    // IsCharge takes "1" or "0", as in IncidentSearch.
                    if (drParam["IsCharge"].ToString() != "")
                    {
                        if (drParam["IsCharge"].ToString() == "1")
                        {
                            strSQLWhere += " AND ISNULL(IsCharge,0)=1";
                        }
                        if (drParam["IsCharge"].ToString() == "0")
                        {
                            strSQLWhere += " AND ISNULL(IsCharge,0)<>1";
                        }
                    }
                    if (drParam["IsOralAssign"].ToString() != "")
                    {
                        strSQLWhere += " AND ISNULL(IsOralAssign,0) LIKE '%" + AppGlobal.ChkStr(drParam["IsOralAssign"].ToString()) + "%'";

                    }
                    if (drParam["IsOntimeReoly"].ToString() != "")
                    {
                        if (drParam["IsOntimeReoly"].ToString() == "1")
                        {
                            strSQLWhere += " and TaskCode Not in (select A.TaskCode FROM View_Incident_Task_Filter A,Tb_Incident_TaskReply B WHERE A.TaskState='已分派未完成' "
                            + " AND (select COUNT(*) from Tb_Incident_TaskProcess WHERE BussType='任务处理-实施中' AND TaskCode=A.TaskCode)!=B.ReplyCount"
                            + " AND datediff(hour,A.OrderDate,GETDATE())>B.ReplyHours )";
                        }
                        else if (drParam["IsOntimeReoly"].ToString() == "0")
                        {
                            strSQLWhere += " and TaskCode in (select A.TaskCode FROM View_Incident_Task_Filter A,Tb_Incident_TaskReply B WHERE A.TaskState='已分派未完成' "
                            + " AND (select COUNT(*) from Tb_Incident_TaskProcess WHERE BussType='任务处理-实施中' AND TaskCode=A.TaskCode)!=B.ReplyCount"
                            + " AND datediff(hour,A.OrderDate,GETDATE())>B.ReplyHours )";
                        }
                    }

                    // GetReturnReplyList pages the result sorted by TaskDate with flag 1.
                    ds = GetReturnReplyList(out intPageIndex, out intPageCount, strSQLWhere, Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()),
                    "TaskDate", 1, "*");
                    // Kept on the session for reuse, like the other searches.
                    Bp.LoginExcelSQL = strSQLWhere.ToString();

                    strData = JSONHelper.ToEasyUiGrid(ds);

                    break;

                    case "OralAssignList":
                    // Both base conditions are fixed: TaskType 快速处理流程 (fast flow) and IsOralAssign
                    // '1'.
                    strSQLWhere = "AND TaskType='快速处理流程' AND ISNULL(IsOralAssign,0)='1'";
                    // IsComplete accepts 已完结 or 未完结, and other values add nothing.
                    if (drParam["IsComplete"].ToString() != "")
                    {
                        if (drParam["IsComplete"].ToString() == "已完结")
                            strSQLWhere += " AND ISNULL(IsComplete,'')='已完结'";
                        // 未完结 also admits rows whose IsComplete is NULL.
                        if (drParam["IsComplete"].ToString() == "未完结")
                            strSQLWhere += " AND ISNULL(IsComplete,'')<>'已完结'";
                    }

                    if (drParam["CommID"].ToString() != "")
                    {
                        strSQLWhere += " AND CommID='" + AppGlobal.ChkStr(drParam["CommID"].ToString()) + "'";
                    }
                    if (drParam["BuildName"].ToString() != "")
                    {
                        // BuildName is passed whole through AppGlobal.replaceStr and placed inside
                        // IN (...), so that helper's output must form the value list.
                        strSQLWhere += " AND BuildName in (" + AppGlobal.replaceStr(drParam["BuildName"].ToString()) + ")";
                    }
                    if (drParam["RoomSign"].ToString() != "")
                    {
                        strSQLWhere += " AND RoomSign LIKE '%" + AppGlobal.ChkStr(drParam["RoomSign"].ToString()) + "%'";
                    }
                    if (drParam["CustName"].ToString() != "")
                    {
                        strSQLWhere += " AND CustName LIKE '%" + AppGlobal.ChkStr(drParam["CustName"].ToString()) + "%'";
                    }
                    if (drParam["LinkmanTel"].ToString() != "")
                    {
                        strSQLWhere += " AND LinkmanTel LIKE '%" + AppGlobal.ChkStr(drParam["LinkmanTel"].ToString()) + "%'";
                    }
                    // Role restriction applies after the optional filters.
                    strSQLWhere += " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
                    // Sorted by TaskNum with flag 1; the columns include IsComplete.
                    ds = GetTaskList(out intPageIndex, out intPageCount, strSQLWhere, Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()),
                   "TaskNum", 1, "[TaskCode],[ReceCode],[TaskType],[TaskNum],[BigReasonCode],"
                       + "[DealTime],[IsProduct],[TaskLevelCode],[AssignUser],[OrderDate],[TaskState],"
                       + "[TaskMemo],[AssignExitReason],[AssignExitDate],[SmallReasonCode],[LiableUser],[AgentUser],"
                       + "[LiableCompanyCode],[ThreeCompanyCode],[AssignDate],[CompanyWarranty],[IndustryWarranty],"
                       + "[CompanyRepair],[IndustryRepair],[TaskDocs],[DealExitReason],[DealExitDate],"
                       + "[TaskProcessState],[TaskTimeOutMemo],[TaskCompleteDate],[TaskDealDocs],[CompleteDate],"
                       + "[CloseType],[CloseMemo],[IsDesign],[ServiceEvaluation],"
                       + "[MaterialEvaluation],[ComplaintNature],"
                       + "[CustView],[IsCharge],[CompleteCancelReason],[CompleteCancelDate],[NetWorkAddr],"
                       + "[AnswerContent],[TaskDate],[OprUser],[DealSituation],[DealDate],[IsNotice],[ReceNum],"
                       + "[CustHoldID],[PostItUser],[PostItMobile],[PostItTel],[ReceState],[InfoFrom],"
                       + "[RegUser],[ReceDate],[ReceMemo],[IncidentFlow],[MemberName],[RoomSign],[BuildSNum],"
                       + "[CommID],[CommName],[IsDelete],[TaskLevelName],[BigReasonName],[SmallReasonName],"
                       + "[Addr],[OrganName],IsComplete,AllReasonName,IsReturn,AssignUserName");
                       strData = JSONHelper.ToEasyUiGrid(ds);
                    break;
                case "OralNotice":  //口头通知
                    // Marks each selected task as notified.
                    if (drParam["SelTaskCode"].ToString() != "")
                    {
                        // The selection is a comma list of task codes.
                        string[] arrNt = drParam["SelTaskCode"].ToString().Split(',');
                        for (int i = 0; i < arrNt.Length; i++)
                        {
                            // Every split entry, including an empty one from a trailing comma, is
                            // passed to OralAssignSign with code "0001", state text 已通知, the
                            // posted DealSituation and no liable user.
                            OralAssignSign("0001", arrNt[i].ToString(), "已通知", drParam["DealSituation"].ToString(), "");
                        }
                    }
                    // Always returns an empty string, whether or not any task was selected.
                    strData = "";
                    break;
                case "OralComplete": //口头完结
                    if (drParam["SelTaskCode"].ToString() != "")
                    {
                        string[] arrNt = drParam["SelTaskCode"].ToString().Split(',');
                        // The liable user code is read once and applied to every selected task.
                        string sLiableUserCode = drParam["LiableUserCode"].ToString();
                        for (int i = 0; i < arrNt.Length; i++)
                        {
                            // Code "0002" and 已完结 mark each task as completed, with the shared
                            // DealSituation and liable user.
                            OralAssignSign("0002", arrNt[i].ToString(), "已完结", drParam["DealSituation"].ToString(), sLiableUserCode);
                        }
                    }
                    // No result text.
                    strData = "";
                    break;

                case "GetLiableUser":
                    // Stays empty unless a task is found.
                    string RoleCode = "";
                    // With an empty TaskCode the case returns an empty string without a lookup.
                    if (drParam["TaskCode"].ToString() != "")
                    {
                        string TaskCode = drParam["TaskCode"].ToString();
                        // Selects the one task by code.
                        string where = " and TaskCode='" + AppGlobal.ChkStr(TaskCode) + "'";
                       DBComTables.Incident.TbIncidentTask tTL= new DBComTables.Incident.TbIncidentTask();
                       tTL.SQLEx = where;
                       DataTable dt = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).TaskFilter(ref tTL);
                        if (dt.Rows.Count > 0)
                        {
                            // getChuliPerson receives the task's BigReasonCode, PayStateName and
                            // CommID from the first matching row.
                            RoleCode = getChuliPerson(dt.Rows[0]["BigReasonCode"].ToString(), dt.Rows[0]["PayStateName"].ToString(), dt.Rows[0]["CommID"].ToString());
                        }
                    }
                    // The role code is returned as plain text, not JSON.
                    strData = RoleCode;
                    break;
                
                // Return-visit queue: completed standard-flow tasks with RoomType 1 whose latest
                // event is not a visit. The excluded set holds tasks whose row with the greatest
                // ProcessDate is one of the three visit types. For example, completion followed by
                // an unsuccessful visit is excluded; a later non-visit event lists the task again.
                case "ReturnVisitList":
                    // CloseType <> '非正常关闭' is not true for a NULL CloseType, so tasks without a
                    // close type are excluded here. ReturnLostVisitList instead wraps CloseType in
                    // ISNULL.
                    strSQLWhere = "AND TaskType='" + IncidentType.标准处理流程.ToString() + "' "
                        + "AND TaskState='" + IncidentState.已完结.ToString() + "' AND RoomType=1 AND CloseType <>'非正常关闭'";

                    //筛选出最后一次处理不是回访的报事
                    strSQLWhere += " AND TaskCode NOT IN"
            + " (SELECT TaskCode FROM Tb_Incident_TaskProcess AS B "
            + " WHERE ProcessDate = (select max(ProcessDate) FROM Tb_Incident_TaskProcess WHERE TaskCode = B.TaskCode) "
            + " AND(BussType = '回访人不成功回访' OR BussType = '回访人成功回访' OR BussType = '关闭回访') "
            + " AND TaskCode = A.TaskCode) " ;

                    // Community and building are exact matches; room and name are substring
                    // matches.
                    if (drParam["CommID"].ToString() != "")
                    {
                        strSQLWhere += " AND CommID='" + AppGlobal.ChkStr(drParam["CommID"].ToString())
                            + "'";
                    }
                    if (drParam["BuildName"].ToString() != "")
                    {
                        strSQLWhere += " AND BuildName='" + AppGlobal.ChkStr(drParam["BuildName"].ToString())
                            + "'";
                    }
                    if (drParam["RoomSign"].ToString() != "")
                    {
                        strSQLWhere += " AND RoomSign LIKE '%"
                            + AppGlobal.ChkStr(drParam["RoomSign"].ToString()) + "%'";
                    }
                    if (drParam["CustName"].ToString() != "")
                    {
                        strSQLWhere += " AND CustName LIKE '%"
                            + AppGlobal.ChkStr(drParam["CustName"].ToString()) + "%'";
                    }
                    if (drParam["LinkmanTel"].ToString() != "")
                    {
                        // Phone text is searched in both PostIt numbers.
                        strSQLWhere += " AND (ISNULL(PostItMobile,'') LIKE '%" + AppGlobal.ChkStr(drParam["LinkmanTel"].ToString()) + "%' OR ISNULL(PostItTel,'') LIKE '%" + AppGlobal.ChkStr(drParam["LinkmanTel"].ToString()) + "%')";
                    }
                    if (drParam["IsCharge"].ToString() != "")
                    {
                        // IsCharge is matched as a substring of ISNULL(IsCharge,0).
                        strSQLWhere += " AND ISNULL(IsCharge,0) LIKE '%"
                            + AppGlobal.ChkStr(drParam["IsCharge"].ToString()) + "%'";
                    }

                    // Role restriction appended last.
                    strSQLWhere += " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";

                    // Sorted by CompleteDate with flag 1; the columns add CustName and
                    // InfoFromName.
                    ds = GetTaskList(out intPageIndex, out intPageCount, strSQLWhere.ToString(),
                    Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()), "CompleteDate", 1,
                    "[TaskCode],[ReceCode],[TaskType],[TaskNum],[BigReasonCode],"
                        + "[DealTime],[IsProduct],[TaskLevelCode],[AssignUser],[OrderDate],[TaskState],"
                        + "[TaskMemo],[AssignExitReason],[AssignExitDate],[SmallReasonCode],[LiableUser],[AgentUser],"
                        + "[LiableCompanyCode],[ThreeCompanyCode],[AssignDate],[CompanyWarranty],[IndustryWarranty],"
                        + "[CompanyRepair],[IndustryRepair],[TaskDocs],[DealExitReason],[DealExitDate],"
                        + "[TaskProcessState],[TaskTimeOutMemo],[TaskCompleteDate],[TaskDealDocs],[CompleteDate],"
                        + "[CloseType],[CloseMemo],[IsDesign],[ServiceEvaluation],"
                        + "[MaterialEvaluation],[ComplaintNature],"
                        + "[CustView],[IsCharge],[CompleteCancelReason],[CompleteCancelDate],[NetWorkAddr],"
                        + "[AnswerContent],[TaskDate],[OprUser],[DealSituation],[DealDate],[IsNotice],[ReceNum],"
                        + "[CustHoldID],[PostItUser],[PostItMobile],[PostItTel],[ReceState],[InfoFrom],"
                        + "[RegUser],[ReceDate],[ReceMemo],[IncidentFlow],[MemberName],[RoomSign],[BuildSNum],"
                        + "[CommID],[CommName],[IsDelete],[TaskLevelName],[BigReasonName],[SmallReasonName],"
                        + "[Addr],[OrganName],IsComplete,AllReasonName,IsReturn,AssignUserName,CustName,InfoFromName");
                    strData = JSONHelper.ToEasyUiGrid(ds);
                    break;
                case "ReturnLostVisitList":
                    // Failed-visit queue: completed standard-flow tasks with at least one 回访人不成功回访
                    // event and neither a 关闭回访 nor a 回访人成功回访 event. They must not be closed
                    // abnormally (NULL allowed), and RoomType must be 1, with NULL read as 0 and
                    // so excluded.
                    strSQLWhere = " AND TaskState='"
                            + IncidentState.已完结.ToString()
                            + "' " + "AND TaskType='" + IncidentType.标准处理流程.ToString()
                            //筛选出回访不成功的，且没有关闭回访,没有成功回访的
                            + "' AND TaskCode IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND BussType='回访人不成功回访')"
                            + " AND ISNULL(CloseType,'')<>'非正常关闭'"
                            + " AND TaskCode NOT IN(SELECT TaskCode FROM Tb_Incident_TaskProcess WHERE TaskCode=A.TaskCode AND (BussType='关闭回访' OR BussType='回访人成功回访'))"
                            + " AND ISNULL(RoomType,0)=1";
                    // Optional filters follow the base conditions.
                    if (drParam["CommID"].ToString() != "")
                    {
                        strSQLWhere += " AND CommID='" + AppGlobal.ChkStr(drParam["CommID"].ToString())
                            + "'";
                    }
                    if (drParam["BuildName"].ToString() != "")
                    {
                        strSQLWhere += " AND BuildName='" + AppGlobal.ChkStr(drParam["BuildName"].ToString())
                            + "'";
                    }
                    if (drParam["RoomSign"].ToString() != "")
                    {
                        strSQLWhere += " AND RoomSign LIKE '%"
                            + AppGlobal.ChkStr(drParam["RoomSign"].ToString()) + "%'";
                    }
                    if (drParam["CustName"].ToString() != "")
                    {
                        strSQLWhere += " AND CustName LIKE '%"
                            + AppGlobal.ChkStr(drParam["CustName"].ToString()) + "%'";
                    }
                    if (drParam["LinkmanTel"].ToString() != "")
                    {
                        // Phone text is matched against LinkmanTel here, not the PostIt numbers
                        // used by ReturnVisitList.
                        strSQLWhere += " AND LinkmanTel LIKE '%"
                            + AppGlobal.ChkStr(drParam["LinkmanTel"].ToString()) + "%'";
                    }
                    if (drParam["IsCharge"].ToString() != "")
                    {
                        // IsCharge substring match, as in ReturnVisitList.
                        strSQLWhere += " AND ISNULL(IsCharge,0) LIKE '%"
                            + AppGlobal.ChkStr(drParam["IsCharge"].ToString()) + "%'";
                    }

                    strSQLWhere += " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";
                    // GetLostVistTaskList sorts by "RoomSign ASC,IsComplete" with flag 0; the
                    // columns add LastProcessDate and VisitCount.
                    ds = GetLostVistTaskList(out intPageIndex, out intPageCount, strSQLWhere.ToString(),
                    Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()), "RoomSign ASC,IsComplete", 0,
                    "[TaskCode],[ReceCode],[TaskType],[TaskNum],[BigReasonCode],"
                        + "[DealTime],[IsProduct],[TaskLevelCode],[AssignUser],[OrderDate],[TaskState],"
                        + "[TaskMemo],[AssignExitReason],[AssignExitDate],[SmallReasonCode],[LiableUser],[AgentUser],"
                        + "[LiableCompanyCode],[ThreeCompanyCode],[AssignDate],[CompanyWarranty],[IndustryWarranty],"
                        + "[CompanyRepair],[IndustryRepair],[TaskDocs],[DealExitReason],[DealExitDate],"
                        + "[TaskProcessState],[TaskTimeOutMemo],[TaskCompleteDate],[TaskDealDocs],[CompleteDate],"
                        + "[CloseType],[CloseMemo],[IsDesign],[ServiceEvaluation],"
                        + "[MaterialEvaluation],[ComplaintNature],"
                        + "[CustView],[IsCharge],[CompleteCancelReason],[CompleteCancelDate],[NetWorkAddr],"
                        + "[AnswerContent],[TaskDate],[OprUser],[DealSituation],[DealDate],[IsNotice],[ReceNum],"
                        + "[CustHoldID],[PostItUser],[PostItMobile],[PostItTel],[ReceState],[InfoFrom],"
                        + "[RegUser],[ReceDate],[ReceMemo],[IncidentFlow],[MemberName],[RoomSign],[BuildSNum],"
                        + "[CommID],[CommName],[IsDelete],[TaskLevelName],[BigReasonName],[SmallReasonName],"
                        + "[Addr],[OrganName],IsComplete,AllReasonName,IsReturn,AssignUserName,CustName,LastProcessDate,VisitCount,InfoFromName");
                    strData = JSONHelper.ToEasyUiGrid(ds);
                    break;

                case "GetAssignUserList":
                    // GetAssignUserList receives the reason code list, the room state and the
                    // community as an integer.
                    dtMan = GetAssignUserList(drParam["ReasonCodeList"].ToString(), drParam["RoomState"].ToString(), AppGlobal.StrToInt(drParam["CommID"].ToString()));
                    strData = JSONHelper.FromDataTable(dtMan);
                    break;
                case "CancelReception":
                    // CancelReception's result is returned as is, except "0".
                    strData = CancelReception(drParam["ReceCode"].ToString());
                    // "0" becomes the text error:无法撤销 (cannot revoke).
                    if (strData == "0") strData = "error:无法撤销";
                    break;
                case "GetControlList"://控制点查询
                    //报事完结状态
                    strSQLWhere = strSQLWhere + " and TaskState='" + IncidentState.已完结.ToString() + "'";

                    // Each filter checks the cell against null and then for empty text. The chain
                    // starts from the empty string declared above plus the completed-state
                    // condition, and this case uses lowercase and.
                    if (drParam["CommID"] != null && drParam["CommID"].ToString() != "")
                    {
                        strSQLWhere = strSQLWhere + " and CommID='" + AppGlobal.ChkStr(drParam["CommID"].ToString()) + "'";
                    }
                    if (drParam["BuildSNum"] != null && drParam["BuildSNum"].ToString() != "")
                    {
                        strSQLWhere = strSQLWhere + " and BuildSNum='" + AppGlobal.ChkStr(drParam["BuildSNum"].ToString()) + "'";
                    }
                    if (drParam["TaskNum"] != null && drParam["TaskNum"].ToString() != "")
                    {
                        strSQLWhere = strSQLWhere + " and TaskNum like '%" + AppGlobal.ChkStr(drParam["TaskNum"].ToString()) + "%'";
                    }
                    if (drParam["TaskLevelCode"] != null && drParam["TaskLevelCode"].ToString() != "")
                    {
                        strSQLWhere = strSQLWhere + " and TaskLevelCode ='" + AppGlobal.ChkStr(drParam["TaskLevelCode"].ToString()) + "'";
                    }
                    if (drParam["IsProduct"] != null && drParam["IsProduct"].ToString() != "")
                    {
                        // ISNULL(IsProduct,'否') counts a NULL flag as 否, so asking for 否 also
                        // returns rows that were never flagged.
                        strSQLWhere = strSQLWhere + " and Isnull(IsProduct,'否') ='" + AppGlobal.ChkStr(drParam["IsProduct"].ToString()) + "'";
                    }
                    //设计缺陷
                    if (drParam["IsDesign"] != null && drParam["IsDesign"].ToString() != "")
                    {
                        // Same NULL-as-否 rule for IsDesign.
                        strSQLWhere = strSQLWhere + " and Isnull(IsDesign,'否') ='" + AppGlobal.ChkStr(drParam["IsDesign"].ToString()) + "'";
                    }
                    if (drParam["BigReasonCode"] != null && drParam["BigReasonCode"].ToString() != "")
                    {
                        strSQLWhere = strSQLWhere + " and BigReasonCode ='" + AppGlobal.ChkStr(drParam["BigReasonCode"].ToString()) + "'";
                    }
                    if (drParam["SmallReasonCode"] != null && drParam["SmallReasonCode"].ToString() != "")
                    {
                        strSQLWhere = strSQLWhere + " and SmallReasonCode ='" + AppGlobal.ChkStr(drParam["SmallReasonCode"].ToString()) + "'";
                    }
                    if (drParam["LiableCompanyCode"] != null && drParam["LiableCompanyCode"].ToString() != "")
                    {
                        // The liable company is tested against Tb_Incident_TaskCompany rows
                        // correlated on View_Incident_Task_Filter.TaskCode, the view this case
                        // queries, so that name must match sqlTable.
                        strSQLWhere = strSQLWhere + " and '" + AppGlobal.ChkStr(drParam["LiableCompanyCode"].ToString()) + "' in(select CompanyCode from Tb_Incident_TaskCompany where TaskCode=View_Incident_Task_Filter.TaskCode)";
                    }
                    if (drParam["LiableUser"] != null && drParam["LiableUser"].ToString() != "")
                    {
                        // LiableUser, AssignUser and the other user parameters filter the
                        // corresponding name columns by substring.
                        strSQLWhere = strSQLWhere + " and LiableUserName like '%" + AppGlobal.ChkStr(drParam["LiableUser"].ToString()) + "%'";
                    }

                    if (drParam["PostItUser"] != null && drParam["PostItUser"].ToString() != "")
                    {
                        strSQLWhere = strSQLWhere + " and PostItUser like '%" + AppGlobal.ChkStr(drParam["PostItUser"].ToString()) + "%'";
                    }
                    if (drParam["RegUser"] != null && drParam["RegUser"].ToString() != "")
                    {
                        strSQLWhere = strSQLWhere + " and RegUser like '%" + AppGlobal.ChkStr(drParam["RegUser"].ToString()) + "%'";
                    }
                    if (drParam["AssignUser"] != null && drParam["AssignUser"].ToString() != "")
                    {
                        // AssignUser is matched against AssignUserName.
                        strSQLWhere = strSQLWhere + " and AssignUserName like '%" + AppGlobal.ChkStr(drParam["AssignUser"].ToString()) + "%'";
                    }
                    if (drParam["TaskType"] != null && drParam["TaskType"].ToString() != "")
                    {
                        strSQLWhere = strSQLWhere + " and TaskType ='" + AppGlobal.ChkStr(drParam["TaskType"].ToString()) + "'";
                    }

                    //部门权限
                    if (drParam["loginDepType"] != null && drParam["loginDepType"].ToString()!="" && drParam["loginDepType"].ToString()=="1")
                    {
                        // loginDepType "1" keeps rows with PayStateName 已交付 (delivered), with NULL
                        // treated as empty.
                        strSQLWhere = strSQLWhere + " AND ISNULL(PayStateName,'')='已交付'";
                    }
                    else if (drParam["loginDepType"] != null && drParam["loginDepType"].ToString() != "" && drParam["loginDepType"].ToString() == "2")
                    {
                        // "2" keeps 未交付 (not delivered); any other value adds no condition.
                        strSQLWhere = strSQLWhere + " AND ISNULL(PayStateName,'')='未交付'";
                    }

                    // The view also named in the company subquery above.
                    sqlTable = "View_Incident_Task_Filter";
                    // Paged directly by BaseGetData.GetList, sorted by TaskNum with flag 1, with
                    // TaskCode as the last argument.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out intPageIndex, out intPageCount, strSQLWhere.ToString(),
                                              Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()), "TaskNum", 1, sqlTable, "TaskCode");
                    strData = JSONHelper.ToEasyUiGrid(ds);
                    break;

                case "GetControUpdRecordlList"://修改记录查询
                    // Change records for one task are its process rows with BussType 控制修改.
                    strSQLWhere = " and TaskCode= '" + AppGlobal.ChkStr(drParam["TaskCode"].ToString()) + "' and BussType='控制修改'";
                    sqlTable = "Tb_Incident_TaskProcess";
                    // Read straight from Tb_Incident_TaskProcess, sorted by ProcessDate with flag
                    // 1, with ProcessCode as the last argument.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out intPageIndex, out intPageCount, strSQLWhere.ToString(),
                                              Convert.ToInt32(drParam["page"]), Convert.ToInt32(drParam["rows"].ToString()), "ProcessDate", 1, sqlTable, "ProcessCode");
                    strData = JSONHelper.ToEasyUiGrid(ds);
                    break;
                case "IncidentStat1":
                    DataTable dtIS1 = new DataTable();

                    // Passes community, room types and the JG, BS and WJ date bounds to
                    // Incident_Stat unchanged, as text.
                    dtIS1 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat(
                      drParam["CommID"].ToString(), drParam["RoomTypeList"].ToString()
                     , drParam["JGStartDate"].ToString(), drParam["JGEndDate"].ToString()
                     , drParam["BSStartDate"].ToString(), drParam["BSEndDate"].ToString()
                     , drParam["WJStartDate"].ToString(), drParam["WJEndDate"].ToString());
                    strData = JSONHelper.FromDataTable(dtIS1);
                    break;
                case "IncidentStat2":
                    DataTable dtIS2 = new DataTable();

                    // Same eight parameters as IncidentStat1, sent to Incident_Stat1.
                    dtIS2 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat1(
                      drParam["CommID"].ToString(), drParam["RoomTypeList"].ToString()
                     , drParam["JGStartDate"].ToString(), drParam["JGEndDate"].ToString()
                     , drParam["BSStartDate"].ToString(), drParam["BSEndDate"].ToString()
                     , drParam["WJStartDate"].ToString(), drParam["WJEndDate"].ToString());
                    strData = JSONHelper.FromDataTable(dtIS2);
                    break;

                case "IncidentStat3":
                  
                    DataTable dtIS3 = new DataTable();
                    // hiIsSQLData is optional, and only the exact value "-1" selects the
                    // placeholder.
                    if (Data.Columns.Contains("hiIsSQLData"))
                    {
                        strData2 = drParam["hiIsSQLData"].ToString();
                    }
                    // The placeholder path builds the report columns and one row of empty strings
                    // without querying, so the client receives the layout with no figures.
                    if(strData2 == "-1")
                    {
                        // Ten text columns, matching names the client reads.
                        dtIS3.Columns.Add("OrganName", typeof(string));
                        dtIS3.Columns.Add("CommName", typeof(string));
                        dtIS3.Columns.Add("交付批次", typeof(string));
                        dtIS3.Columns.Add("Renovation", typeof(string));
                        dtIS3.Columns.Add("BuildTypeName", typeof(string));
                        dtIS3.Columns.Add("应交户数", typeof(string));
                        dtIS3.Columns.Add("已交户数", typeof(string));
                        dtIS3.Columns.Add("交付率", typeof(string));
                        dtIS3.Columns.Add("一次性交付成功率", typeof(string));
                        dtIS3.Columns.Add("报事完结率", typeof(string));
                        DataRow dr = dtIS3.NewRow();
                        dr["OrganName"] = "";
                        dr["CommName"] = "";
                        dr["交付批次"] = "";
                        dr["Renovation"] = "";
                        dr["BuildTypeName"] = "";
                        dr["应交户数"] = "";
                        dr["已交户数"] = "";
                        dr["交付率"] = "";
                        dr["一次性交付成功率"] = "";
                        dr["报事完结率"] = "";
                        // A single blank row.
                        dtIS3.Rows.Add(dr);
                    }
                    else
                    {
                        // Incident_Stat3 receives the JF and JG date bounds and the community.
                        dtIS3 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat3(
                        drParam["JFStartDate"].ToString(), drParam["JFEndDate"].ToString(), drParam["CommID"].ToString(), drParam["JGStartDate"].ToString(), drParam["JGEndDate"].ToString());
                    }


                    // Unlike the other statistics cases, this one serializes with
                    // DataTableToEasyUiJson and passes the row count, which is 1 for the
                    // placeholder.
                    strData = JSONHelper.DataTableToEasyUiJson(dtIS3.Rows.Count, dtIS3);

                    break;

                case "IncidentStat4":
                    DataTable dtIS4 = new DataTable();
                    if (Data.Columns.Contains("hiIsSQLData"))
                    {
                        strData2 = drParam["hiIsSQLData"].ToString();
                    }
                    // Placeholder with 19 empty text columns, including the 集中交付日 start and end
                    // columns that IncidentStat3 lacks.
                    if (strData2 == "-1")
                    {
                        dtIS4.Columns.Add("OrganName", typeof(string));
                        dtIS4.Columns.Add("CommName", typeof(string));
                        dtIS4.Columns.Add("交付批次", typeof(string));
                        dtIS4.Columns.Add("Renovation", typeof(string));
                        dtIS4.Columns.Add("集中交付日开始", typeof(string));
                        dtIS4.Columns.Add("集中交付日结束", typeof(string));
                        dtIS4.Columns.Add("BuildTypeName", typeof(string));
                        dtIS4.Columns.Add("应交户数", typeof(string));
                        dtIS4.Columns.Add("已交户数", typeof(string));
                        dtIS4.Columns.Add("交付率", typeof(string));
                        dtIS4.Columns.Add("一次性交付成功率", typeof(string));
                        dtIS4.Columns.Add("户均报事量", typeof(string));
                        dtIS4.Columns.Add("总报事条数", typeof(string));
                        dtIS4.Columns.Add("报事完结条数", typeof(string));
                        dtIS4.Columns.Add("总报事户数", typeof(string));
                        dtIS4.Columns.Add("报事完结户数", typeof(string));
                        dtIS4.Columns.Add("报事完结率条", typeof(string));
                        dtIS4.Columns.Add("缺陷发生率", typeof(string));
                        dtIS4.Columns.Add("报事完结率户", typeof(string));
                        DataRow dr = dtIS4.NewRow();
                        dr["OrganName"] = "";
                        dr["CommName"] = "";
                        dr["交付批次"] = "";
                        dr["Renovation"] = "";
                        dr["集中交付日开始"] = "";
                        dr["集中交付日结束"] = "";
                        dr["BuildTypeName"] = "";
                        dr["应交户数"] = "";
                        dr["已交户数"] = "";
                        dr["交付率"] = "";
                        dr["一次性交付成功率"] = "";
                        dr["户均报事量"] = "";
                        dr["总报事条数"] = "";
                        dr["报事完结条数"] = "";
                        dr["总报事户数"] = "";
                        dr["报事完结户数"] = "";
                        dr["报事完结率条"] = "";
                        dr["缺陷发生率"] = "";
                        dr["报事完结率户"] = "";
                        dtIS4.Rows.Add(dr);
                    }
                    else
                    {
                        // Incident_Stat4 takes the same five parameters as Incident_Stat3.
                        dtIS4 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat4(
                     drParam["JFStartDate"].ToString(), drParam["JFEndDate"].ToString(), drParam["CommID"].ToString(), drParam["JGStartDate"].ToString(), drParam["JGEndDate"].ToString());
                    }
                    
                    // Serialized as a plain table, not with the row count used by IncidentStat3.
                    strData = JSONHelper.FromDataTable(dtIS4);
                    break;

                case "IncidentStat4_1":
                    DataTable dtIS41 = new DataTable();
                    // Takes only the community and a single JG date.
                    dtIS41 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat4_1(
                    drParam["CommID"].ToString(),  drParam["JGDate"].ToString());
                    strData = JSONHelper.FromDataTable(dtIS41);
                    break;

                case "IncidentStat4_2":
                    DataTable dtIS42 = new DataTable();
                    // Same two parameters, sent to Incident_Stat4_2.
                    dtIS42 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat4_2(
                    drParam["CommID"].ToString(), drParam["JGDate"].ToString());
                    strData = JSONHelper.FromDataTable(dtIS42);
                    break;

                case "IncidentStat5":
                    DataTable dtIS5 = new DataTable();
                    if (Data.Columns.Contains("hiIsSQLData"))
                    {
                        strData2 = drParam["hiIsSQLData"].ToString();
                    }
                    // Placeholder of 13 empty columns: organization, big and small reason, and
                    // valid, invalid and total complaint counts with completion rates by month and
                    // year.
                    if (strData2 == "-1")
                    {
                        dtIS5.Columns.Add("OrganName", typeof(string));
                        dtIS5.Columns.Add("BigReasonName", typeof(string));
                        dtIS5.Columns.Add("SmallReasonName", typeof(string));
                        dtIS5.Columns.Add("有效投诉本月", typeof(string));
                        dtIS5.Columns.Add("有效投诉本年", typeof(string));
                        dtIS5.Columns.Add("无效投诉本月", typeof(string));
                        dtIS5.Columns.Add("无效投诉本年", typeof(string));
                        dtIS5.Columns.Add("投诉总量本月", typeof(string));
                        dtIS5.Columns.Add("投诉总量本年", typeof(string));
                        dtIS5.Columns.Add("有效投诉本月完结率", typeof(string));
                        dtIS5.Columns.Add("有效投诉本年完结率", typeof(string));
                        dtIS5.Columns.Add("无效投诉本月完结率", typeof(string));
                        dtIS5.Columns.Add("无效投诉本年完结率", typeof(string));
                        DataRow dr = dtIS5.NewRow();
                        dr["OrganName"] = "";
                        dr["BigReasonName"] = "";
                        dr["SmallReasonName"] = "";
                        dr["有效投诉本月"] = "";
                        dr["有效投诉本年"] = "";
                        dr["无效投诉本月"] = "";
                        dr["无效投诉本年"] = "";
                        dr["投诉总量本月"] = "";
                        dr["投诉总量本年"] = "";
                        dr["有效投诉本月完结率"] = "";
                        dr["有效投诉本年完结率"] = "";
                        dr["无效投诉本月完结率"] = "";
                        dr["无效投诉本年完结率"] = "";
                        dtIS5.Rows.Add(dr);
                    }
                    else
                    {
                        // Only StartDate and EndDate are passed.
                        dtIS5 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat5(
                        drParam["StartDate"].ToString(), drParam["EndDate"].ToString());
                    }                   
                    strData = JSONHelper.FromDataTable(dtIS5);
                    break;

                case "IncidentStat6":
                    DataTable dtIS6 = new DataTable();
                    if (Data.Columns.Contains("hiIsSQLData"))
                    {
                        strData2 = drParam["hiIsSQLData"].ToString();
                    }
                    // Placeholder of 13 columns with the same figures as IncidentStat5, but with
                    // period and rate words ordered differently in the names (有效投诉完结率本月 versus
                    // 有效投诉本月完结率).
                    if (strData2 == "-1")
                    {
                        dtIS6.Columns.Add("OrganName", typeof(string));
                        dtIS6.Columns.Add("BigReasonName", typeof(string));
                        dtIS6.Columns.Add("SmallReasonName", typeof(string));
                        dtIS6.Columns.Add("有效投诉本月", typeof(string));
                        dtIS6.Columns.Add("有效投诉本年", typeof(string));
                        dtIS6.Columns.Add("无效投诉本月", typeof(string));
                        dtIS6.Columns.Add("无效投诉本年", typeof(string));
                        dtIS6.Columns.Add("投诉总量本月", typeof(string));
                        dtIS6.Columns.Add("投诉总量本年", typeof(string));
                        dtIS6.Columns.Add("有效投诉完结率本月", typeof(string));
                        dtIS6.Columns.Add("有效投诉完结率本年", typeof(string));
                        dtIS6.Columns.Add("无效投诉完结率本月", typeof(string));
                        dtIS6.Columns.Add("无效投诉完结率本年", typeof(string));
                        DataRow dr = dtIS6.NewRow();
                        dr["OrganName"] = "";
                        dr["BigReasonName"] = "";
                        dr["SmallReasonName"] = "";
                        dr["有效投诉本月"] = "";
                        dr["有效投诉本年"] = "";
                        dr["无效投诉本月"] = "";
                        dr["无效投诉本年"] = "";
                        dr["投诉总量本月"] = "";
                        dr["投诉总量本年"] = "";
                        dr["有效投诉完结率本月"] = "";
                        dr["有效投诉完结率本年"] = "";
                        dr["无效投诉完结率本月"] = "";
                        dr["无效投诉完结率本年"] = "";
                        dtIS6.Rows.Add(dr);
                    }
                    else
                    {
                        // Again only the two date bounds.
                        dtIS6 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat6(
                        drParam["StartDate"].ToString(), drParam["EndDate"].ToString());
                    }                   
                    strData = JSONHelper.FromDataTable(dtIS6);
                    break;

                case "IncidentStat6_1":
                    DataTable dtIS61 = new DataTable();
                    // Passes OrganName, the dates, SmallReasonName and the posted Type to
                    // Incident_Stat6_1; Type here is a statistics parameter, not the insert/update
                    // flag of the save cases.
                    dtIS61 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat6_1(
                    drParam["OrganName"].ToString(), drParam["StartDate"].ToString(), drParam["EndDate"].ToString(), drParam["SmallReasonName"].ToString(), drParam["Type"].ToString());
                    strData = JSONHelper.FromDataTable(dtIS61);
                    break;

                case "IncidentStat7":
                    //集团.工程层面的投诉情况
                    DataTable dtIS7 = new DataTable();
                    // Optional flag, as in the other statistics cases.
                    if (Data.Columns.Contains("hiIsSQLData"))
                    {
                        strData2 = drParam["hiIsSQLData"].ToString();
                    }
                    // Placeholder of 7 empty columns for the group-level counts and completion
                    // rates.
                    if (strData2 == "-1")
                    {
                        dtIS7.Columns.Add("OrganName", typeof(string));
                        dtIS7.Columns.Add("累计集团级报事", typeof(string));
                        dtIS7.Columns.Add("本月新增集团级报事完结率", typeof(string));
                        dtIS7.Columns.Add("本年集团级报事完结率", typeof(string));
                        dtIS7.Columns.Add("累计集团级报事完结率", typeof(string));
                        dtIS7.Columns.Add("本月新增集团级报事", typeof(string));
                        dtIS7.Columns.Add("本年集团级报事", typeof(string));
                        DataRow dr = dtIS7.NewRow();
                        dr["OrganName"] = "";
                        dr["累计集团级报事"] = "";
                        dr["本月新增集团级报事完结率"] = "";
                        dr["本年集团级报事完结率"] = "";
                        dr["累计集团级报事完结率"] = "";
                        dr["本月新增集团级报事"] = "";
                        dr["本年集团级报事"] = "";
                        dtIS7.Rows.Add(dr);
                    }
                    else
                    {
                        // Only the two date bounds are passed.
                        dtIS7 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat7(
                        drParam["StartDate"].ToString(), drParam["EndDate"].ToString());
                    }                   
                    strData = JSONHelper.FromDataTable(dtIS7);
                    break;

                case "IncidentStat8": //工程层面的投诉情况
                    DataTable dtIS8 = new DataTable();
                    if (Data.Columns.Contains("hiIsSQLData"))
                    {
                        strData2 = drParam["hiIsSQLData"].ToString();
                    }
                    // Placeholder of 13 columns: the six group-level figures plus six monthly
                    // counts by category.
                    if (strData2 == "-1")
                    {
                        dtIS8.Columns.Add("OrganName", typeof(string));
                        dtIS8.Columns.Add("本月新增集团级报事", typeof(string));
                        dtIS8.Columns.Add("本年集团级报事", typeof(string));
                        dtIS8.Columns.Add("累计集团级报事", typeof(string));
                        dtIS8.Columns.Add("本月新增集团级报事完结率", typeof(string));
                        dtIS8.Columns.Add("本年集团级报事完结率", typeof(string));
                        dtIS8.Columns.Add("累计集团级报事完结率", typeof(string));

                        dtIS8.Columns.Add("本月新增工程质量报事", typeof(string));
                        dtIS8.Columns.Add("本月新增研发设计报事", typeof(string));
                        dtIS8.Columns.Add("本月新增销售服务报事", typeof(string));
                        dtIS8.Columns.Add("本月新增销售承诺报事", typeof(string));
                        dtIS8.Columns.Add("本月新增造价采购报事", typeof(string));
                        dtIS8.Columns.Add("本月新增物业类采购报事", typeof(string));
                        DataRow dr = dtIS8.NewRow();
                        dr["OrganName"] = "";
                        dr["本月新增集团级报事"] = "";
                        dr["本年集团级报事"] = "";
                        dr["累计集团级报事"] = "";
                        dr["本月新增集团级报事完结率"] = "";
                        dr["本年集团级报事完结率"] = "";
                        dr["累计集团级报事完结率"] = "";
                        dr["本月新增工程质量报事"] = "";
                        dr["本月新增研发设计报事"] = "";
                        dr["本月新增销售服务报事"] = "";
                        dr["本月新增销售承诺报事"] = "";
                        dr["本月新增造价采购报事"] = "";
                        dr["本月新增物业类采购报事"] = "";
                        dtIS8.Rows.Add(dr);
                    }
                    else
                    {
                        dtIS8 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat7(
                        drParam["StartDate"].ToString(), drParam["EndDate"].ToString());
                    }                    
                    strData = JSONHelper.FromDataTable(dtIS8);
                    break;

                case "IncidentStat8_1":
                    DataTable dtIS81 = new DataTable();
                    // Passes OrganName, the dates and Type to Incident_Stat7_1.
                    dtIS81 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat7_1(
                    drParam["OrganName"].ToString(), drParam["StartDate"].ToString(), drParam["EndDate"].ToString(), drParam["Type"].ToString());
                    strData = JSONHelper.FromDataTable(dtIS81);
                    break;
                    
                case "IncidentStat9"://设计单位情况
                    DataTable dtIS9 = new DataTable();
                    if (Data.Columns.Contains("hiIsSQLData"))
                    {
                        strData2 = drParam["hiIsSQLData"].ToString();
                    }
                    // Placeholder of 10 columns: contract details plus totals, per-household
                    // figures and completion rates with their rankings.
                    if (strData2 == "-1")
                    {
                        dtIS9.Columns.Add("OrganName", typeof(string));
                        dtIS9.Columns.Add("ContractType", typeof(string));
                        dtIS9.Columns.Add("Subcontractor", typeof(string));
                        dtIS9.Columns.Add("ContractNum", typeof(string));
                        dtIS9.Columns.Add("报事总量", typeof(string));
                        dtIS9.Columns.Add("报事量排名", typeof(string));
                        dtIS9.Columns.Add("户均报事量", typeof(string));
                        dtIS9.Columns.Add("户均报事量排名", typeof(string));
                        dtIS9.Columns.Add("报事完结率", typeof(string));
                        dtIS9.Columns.Add("报事完结率排名", typeof(string));
                        DataRow dr = dtIS9.NewRow();
                        dr["OrganName"] = "";
                        dr["ContractType"] = "";
                        dr["Subcontractor"] = "";
                        dr["ContractNum"] = "";
                        dr["报事总量"] = "";
                        dr["报事量排名"] = "";
                        dr["户均报事量"] = "";
                        dr["户均报事量排名"] = "";
                        dr["报事完结率"] = "";
                        dr["报事完结率排名"] = "";
                        dtIS9.Rows.Add(dr);
                    }
                    else
                    {
                        // Community and date bounds are passed.
                        dtIS9 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat9(
                        drParam["CommID"].ToString(), drParam["StartDate"].ToString(), drParam["EndDate"].ToString());
                    }                    
                    strData = JSONHelper.FromDataTable(dtIS9);
                    break;

                case "IncidentStat9_1":
                    DataTable dtIS91 = new DataTable();
                    // Keyed by CommName rather than CommID.
                    dtIS91 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat9_1(
                    drParam["CommName"].ToString(), drParam["StartDate"].ToString(), drParam["EndDate"].ToString());
                    strData = JSONHelper.FromDataTable(dtIS91);
                    break;

                case "IncidentStat10"://园林专业单位情况
                    DataTable dtIS10 = new DataTable();

                    // No placeholder path here; the query always runs.
                    dtIS10 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat10(
                    drParam["CommID"].ToString(), drParam["StartDate"].ToString(), drParam["EndDate"].ToString());
                    strData = JSONHelper.FromDataTable(dtIS10);
                    break;

                case "IncidentStat11":
                    DataTable dtIS11 = new DataTable();
                    if (Data.Columns.Contains("hiIsSQLData"))
                    {
                        strData2 = drParam["hiIsSQLData"].ToString();
                    }
                    // Placeholder path: 14 empty columns, and strData is set inside this branch.
                    if (strData2 == "-1")
                    {
                        dtIS11.Columns.Add("OrganName", typeof(string));
                        dtIS11.Columns.Add("CommName", typeof(string));
                        dtIS11.Columns.Add("应交户数", typeof(string));
                        dtIS11.Columns.Add("已交户数", typeof(string));
                        dtIS11.Columns.Add("本月户数", typeof(string));
                        dtIS11.Columns.Add("本月完结率", typeof(string));
                        dtIS11.Columns.Add("本年户数", typeof(string));
                        dtIS11.Columns.Add("本年完结率", typeof(string));
                        dtIS11.Columns.Add("累计户数", typeof(string));
                        dtIS11.Columns.Add("累计完结率", typeof(string));
                        dtIS11.Columns.Add("逾期90180日报事条数", typeof(string));
                        dtIS11.Columns.Add("逾期90180日完结率", typeof(string));
                        dtIS11.Columns.Add("逾期181日及以上报事条数", typeof(string));
                        dtIS11.Columns.Add("逾期181完结率", typeof(string));
                        DataRow dr = dtIS11.NewRow();
                        dr["OrganName"] = "";
                        dr["CommName"] = "";
                        dr["应交户数"] = "";
                        dr["已交户数"] = "";
                        dr["本月户数"] = "";
                        dr["本月完结率"] = "";
                        dr["本年户数"] = "";
                        dr["本年完结率"] = "";
                        dr["累计户数"] = "";
                        dr["累计完结率"] = "";
                        dr["逾期90180日报事条数"] = "";
                        dr["逾期90180日完结率"] = "";
                        dr["逾期181日及以上报事条数"] = "";
                        dr["逾期181完结率"] = "";
                        dtIS11.Rows.Add(dr);
                        strData = JSONHelper.FromDataTable(dtIS11);
                    }
                    else
                    {
                        // Incident_Stat11 receives three date ranges (period, year, all-time) and
                        // PayStateName.
                        dtIS11 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat11(
                        drParam["StartDate"].ToString(), drParam["EndDate"].ToString(), drParam["YearStartDate"].ToString()
                        , drParam["YearEndDate"].ToString(), drParam["AllStartDate"].ToString(), drParam["AllEndDate"].ToString(), drParam["PayStateName"].ToString());

                        // Clone copies the query result's columns but none of its rows. dtNow
                        // receives the detail, subtotal and total rows in display order.
                        DataTable dtNow = dtIS11.Clone();
                        //计算增加了合计行的数据源
                        if (dtIS11.Rows.Count > 0)
                        {
                            //数据分组
                            var Result = (from o in dtIS11.AsEnumerable()
                                          group o by o["OrganName"]);
                            //增加合计行数据
                            DataRow drHJ = dtNow.NewRow();
                            // The grand-total row is labelled 全部 / 合计 (all / total) and added only
                            // after every group.
                            drHJ["OrganName"] = "全部";
                            drHJ["CommName"] = "合计";
                             //计算合计小计行并且合计算比例
                            foreach (var item in Result)
                            {
                                // One subtotal row per organization. Rows are grouped by OrganName
                                // in order of first appearance, so rows of one organization are
                                // gathered even if the query did not return them together.
                                DataRow drXJ = dtNow.NewRow();

                               
                                // Walks the detail rows of the current organization.
                                foreach (DataRow item2 in item)
                                {
                                  
                                    // Each source row is copied column by column into a new dtNow
                                    // row, so detail rows keep the query's values, rates included.
                                    DataRow drNow = dtNow.NewRow();
                                    // The subtotal is labelled 小计 (subtotal) under the group's
                                    // organization; it is reassigned for every row with the same
                                    // value.
                                    drXJ["OrganName"] = item2["OrganName"].ToString();
                                    drXJ["CommName"] = "小计";
                                  

                                    // Every column of the query result is visited, so new numeric
                                    // columns are summed automatically.
                                    foreach (DataColumn item3 in dtIS11.Columns)
                                    {
                                        drNow[item3.ColumnName] = item2[item3.ColumnName].ToString();

                                        switch (item3.ColumnName)
                                        {
                                            // Label and key columns are copied but not summed.
                                            case "OrganName":
                                            case "CommName":
                                            case "CommID":
                                                break;
                                            default:


                                                //小计

                                                int a = AppGlobal.StrToInt(drHJ[item3.ColumnName].ToString());
                                                // Every other column is parsed as an integer and
                                                // added to both the subtotal and the grand total;
                                                // for example, two communities with 本月户数 10 and 30
                                                // give a subtotal of 40. Rate columns are summed too
                                                // but are overwritten below.
                                                int b = AppGlobal.StrToInt(drXJ[item3.ColumnName].ToString());
                                                drXJ[item3.ColumnName] = b + AppGlobal.StrToInt(item2[item3.ColumnName].ToString());


                                                //合计行
                                                drHJ[item3.ColumnName]
                                                = a + AppGlobal.StrToInt(item2[item3.ColumnName].ToString());
                                              
                                                break;
                                        }
                                    }

                                    // The detail row is added before the subtotal, so each
                                    // organization's rows come before its 小计 row.
                                    dtNow.Rows.Add(drNow);
                                }
                                //计算小计的比例
                                decimal decBYTeam = 100 * AppGlobal.StrToDec(drXJ["本月报事完结户数"].ToString());
                                // Monthly completion rate is 100 × completed households /
                                // households, written with two decimals and a percent sign; 3 of 8
                                // gives 37.50%. A zero denominator gives 0.00% instead of a
                                // division by zero.
                                int intBY = AppGlobal.StrToInt(drXJ["本月户数"].ToString());
                                if (intBY == 0)
                                {
                                    drXJ["本月完结率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["本月完结率"] = (decBYTeam / intBY).ToString("f2") + "%";
                                }

                                decimal decBNTeam = 100 * AppGlobal.StrToDec(drXJ["本年报事完结户数"].ToString());
                                // Yearly rate: 本年报事完结户数 over 本年户数, with the same zero guard.
                                int intBN = AppGlobal.StrToInt(drXJ["本年户数"].ToString());
                                if (intBN == 0)
                                {
                                    drXJ["本年完结率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["本年完结率"] = (decBNTeam / intBN).ToString("f2") + "%";
                                }


                                decimal decLJTeam = 100 * AppGlobal.StrToDec(drXJ["累计报事完结户数"].ToString());
                                // Cumulative rate: 累计报事完结户数 over 累计户数.
                                int intLJ = AppGlobal.StrToInt(drXJ["累计户数"].ToString());
                                if (intLJ == 0)
                                {
                                    drXJ["累计完结率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["累计完结率"] = (decLJTeam / intLJ).ToString("f2") + "%";
                                }



                                decimal decLYTeam = 100 * AppGlobal.StrToDec(drXJ["逾期90180日报事完结条数"].ToString());

                                // 逾期90180日 band: completed items over items; 5 of 20 gives 25.00%.
                                int intLY = AppGlobal.StrToInt(drXJ["逾期90180日报事条数"].ToString());
                                if (intLY == 0)
                                {
                                    drXJ["逾期90180日完结率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["逾期90180日完结率"] = (decLYTeam / intLY).ToString("f2") + "%";
                                }

                                decimal decLYBTeam = 100 * AppGlobal.StrToDec(drXJ["逾期181日及以上报事完结条数"].ToString());
                                // 逾期181日及以上 band, same formula.
                                int intLYB = AppGlobal.StrToInt(drXJ["逾期181日及以上报事条数"].ToString());
                                if (intLYB == 0)
                                {
                                    drXJ["逾期181完结率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["逾期181完结率"] = (decLYBTeam / intLYB).ToString("f2") + "%";
                                }

                                // The subtotal is added after its organization's detail rows.
                                dtNow.Rows.Add(drXJ);
                            }
                            //计算合计比例
                            decimal decBYTeamHJ = 100 * AppGlobal.StrToDec(drHJ["本月报事完结户数"].ToString());
                            // Grand-total rates use the summed totals, not an average of subtotal
                            // rates: subtotals 1/4 and 9/16 give 10/20, or 50.00%.
                            int intBYHJ = AppGlobal.StrToInt(drHJ["本月户数"].ToString());
                            if (intBYHJ == 0)
                            {
                                drHJ["本月完结率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["本月完结率"] = (decBYTeamHJ / intBYHJ).ToString("f2") + "%";
                            }


                            // Yearly total rate, same formula.
                            decimal decBNTeamHJ = 100 * AppGlobal.StrToDec(drHJ["本年报事完结户数"].ToString());

                            int intBNHJ = AppGlobal.StrToInt(drHJ["本年户数"].ToString());
                            if (intBNHJ == 0)
                            {
                                drHJ["本年完结率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["本年完结率"] = (decBNTeamHJ / intBNHJ).ToString("f2") + "%";
                            }


                            // Cumulative total rate.
                            decimal decLJTeamHJ = 100 * AppGlobal.StrToDec(drHJ["累计报事完结户数"].ToString());

                            int intLJHJ = AppGlobal.StrToInt(drHJ["累计户数"].ToString());
                            if (intLJHJ == 0)
                            {
                                drHJ["累计完结率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["累计完结率"] = (decLJTeamHJ / intLJHJ).ToString("f2") + "%";
                            }




                            // Overdue-band totals use the summed counts.
                            decimal decLYTeamHJ = 100 * AppGlobal.StrToDec(drHJ["逾期90180日报事完结条数"].ToString());
                            int intLYHJ = AppGlobal.StrToInt(drHJ["逾期90180日报事条数"].ToString());
                            if (intLYHJ == 0)
                            {
                                drHJ["逾期90180日完结率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["逾期90180日完结率"] = (decLYTeamHJ / intLYHJ).ToString("f2") + "%";
                            }

                            // Last overdue band for the total row.
                            decimal decLYBTeamHJ = 100 * AppGlobal.StrToDec(drHJ["逾期181日及以上报事完结条数"].ToString());
                            int intLYBHJ = AppGlobal.StrToInt(drHJ["逾期181日及以上报事条数"].ToString());
                            if (intLYBHJ == 0)
                            {
                                drHJ["逾期181完结率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["逾期181完结率"] = (decLYBTeamHJ / intLYBHJ).ToString("f2") + "%";
                            }

                            // The total row is the last row of the output.
                            dtNow.Rows.Add(drHJ);

                           
                        }
                        else
                        {
                            strData = JSONHelper.FromDataTable(dtIS11);
                        }

                        // Serializes dtNow; when the query returned no rows this is the empty
                        // clone with the query's columns.
                        strData = JSONHelper.FromDataTable(dtNow);

                    }
                    break;

                case "IncidentStat12":
                    DataTable dtIS12 = new DataTable();
                    if (Data.Columns.Contains("hiIsSQLData"))
                    {
                        strData2 = drParam["hiIsSQLData"].ToString();
                    }
                    // Placeholder path: 34 empty columns for delivery counts and day, month, year
                    // and cumulative figures.
                    if (strData2 == "-1")
                    {
                        dtIS12.Columns.Add("OrganName", typeof(string));
                        dtIS12.Columns.Add("CommName", typeof(string));
                        dtIS12.Columns.Add("应交户数", typeof(string));
                        dtIS12.Columns.Add("已交户数", typeof(string));
                        dtIS12.Columns.Add("本日总量", typeof(string));
                        dtIS12.Columns.Add("本日户数", typeof(string));
                        dtIS12.Columns.Add("本日报事完结条数", typeof(string));
                        dtIS12.Columns.Add("本日报事完结户数", typeof(string));
                        dtIS12.Columns.Add("本日完结率条", typeof(string));
                        dtIS12.Columns.Add("本日完结率户", typeof(string));
                        dtIS12.Columns.Add("本日催办条数", typeof(string));
                        dtIS12.Columns.Add("本日催办率", typeof(string));
                        dtIS12.Columns.Add("本月总量", typeof(string));
                        dtIS12.Columns.Add("本月户数", typeof(string));
                        dtIS12.Columns.Add("本月报事完结条数", typeof(string));
                        dtIS12.Columns.Add("本月报事完结户数", typeof(string));
                        dtIS12.Columns.Add("本月完结率条", typeof(string));
                        dtIS12.Columns.Add("本月完结率户", typeof(string));
                        dtIS12.Columns.Add("本月催办条数", typeof(string));
                        dtIS12.Columns.Add("本月催办率", typeof(string));
                        dtIS12.Columns.Add("本年总量", typeof(string));
                        dtIS12.Columns.Add("本年户数", typeof(string));
                        dtIS12.Columns.Add("本年报事完结条数", typeof(string));
                        dtIS12.Columns.Add("本年报事完结户数", typeof(string));
                        dtIS12.Columns.Add("本年完结率条", typeof(string));
                        dtIS12.Columns.Add("本年完结率户", typeof(string));
                        dtIS12.Columns.Add("本年催办条数", typeof(string));
                        dtIS12.Columns.Add("本年催办率", typeof(string));
                        dtIS12.Columns.Add("累计总量", typeof(string));
                        dtIS12.Columns.Add("累计户数", typeof(string));
                        dtIS12.Columns.Add("累计报事完结条数", typeof(string));
                        dtIS12.Columns.Add("累计报事完结户数", typeof(string));
                        dtIS12.Columns.Add("累计完结率条", typeof(string));
                        dtIS12.Columns.Add("累计完结率户", typeof(string));
                        DataRow dr = dtIS12.NewRow();
                        dr["OrganName"] = "";
                        dr["CommName"] = "";
                        dr["应交户数"] = "";
                        dr["已交户数"] = "";
                        dr["本日总量"] = "";
                        dr["本日户数"] = "";
                        dr["本日报事完结条数"] = "";
                        dr["本日报事完结户数"] = "";
                        dr["本日完结率条"] = "";
                        dr["本日完结率户"] = "";
                        dr["本日催办条数"] = "";
                        dr["本日催办率"] = "";
                        dr["本月总量"] = "";
                        dr["本月户数"] = "";
                        dr["本月报事完结条数"] = "";
                        dr["本月报事完结户数"] = "";
                        dr["本月完结率条"] = "";
                        dr["本月完结率户"] = "";
                        dr["本月催办条数"] = "";
                        dr["本月催办率"] = "";
                        dr["本年总量"] = "";
                        dr["本年户数"] = "";
                        dr["本年报事完结条数"] = "";
                        dr["本年报事完结户数"] = "";
                        dr["本年完结率条"] = "";
                        dr["本年完结率户"] = "";
                        dr["本年催办条数"] = "";
                        dr["本年催办率"] = "";
                        dr["累计总量"] = "";
                        dr["累计户数"] = "";
                        dr["累计报事完结条数"] = "";
                        dr["累计报事完结户数"] = "";
                        dr["累计完结率条"] = "";
                        dr["累计完结率户"] = "";
                        dtIS12.Rows.Add(dr);
                        // The placeholder result is serialized inside its own branch.
                        strData = JSONHelper.FromDataTable(dtIS12);
                    }
                    else
                    {
                        // Incident_Stat12 takes StartDate/EndDate, the month, year and all-time
                        // ranges, and PayStateName.
                        dtIS12 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat12(
drParam["StartDate"].ToString(), drParam["EndDate"].ToString(), drParam["MonthStartDate"].ToString()
, drParam["MonthEndDate"].ToString(), drParam["YearStartDate"].ToString(), drParam["YearEndDate"].ToString(), drParam["AllStartDate"].ToString(), drParam["AllEndDate"].ToString(), drParam["PayStateName"].ToString());

                        // Empty clone that receives detail, subtotal and total rows.
                        DataTable dtNow = dtIS12.Clone();
                        //计算增加了合计行的数据源
                        if (dtIS12.Rows.Count > 0)
                        {
                            //数据分组
                            var Result = (from o in dtIS12.AsEnumerable()
                                          group o by o["OrganName"]);
                            //合计
                            DataRow drHJ = dtNow.NewRow();
                            // Total row labels, added at the very end.
                            drHJ["OrganName"] = "全部";
                            drHJ["CommName"] = "合计";

                            foreach (var item in Result)
                            {
                                // Subtotal row for the current organization.
                                DataRow drXJ = dtNow.NewRow();

                               
                                foreach (DataRow item2 in item)
                                {
                         

                                    DataRow drNow = dtNow.NewRow();
                                    drXJ["OrganName"] = item2["OrganName"].ToString();
                                    drXJ["CommName"] = "小计";

                                    // Every column is copied into the detail row, and the
                                    // non-label columns are summed.
                                    foreach (DataColumn item3 in dtIS12.Columns)
                                    {
                                        drNow[item3.ColumnName] = item2[item3.ColumnName].ToString();

                                        switch (item3.ColumnName)
                                        {
                                            case "OrganName":
                                            case "CommName":
                                            case "CommID":
                                                break;
                                            default:


                                                //小计

                                                int a = AppGlobal.StrToInt(drHJ[item3.ColumnName].ToString());
                                                // Integer sums into subtotal and total, as in
                                                // IncidentStat11.
                                                int b = AppGlobal.StrToInt(drXJ[item3.ColumnName].ToString());
                                                drXJ[item3.ColumnName] = b + AppGlobal.StrToInt(item2[item3.ColumnName].ToString());


                                                //合计行
                                                drHJ[item3.ColumnName]
                                                = a + AppGlobal.StrToInt(item2[item3.ColumnName].ToString());
                                           
                                                break;
                                        }
                                    }

                                    // Detail rows go in before their subtotal.
                                    dtNow.Rows.Add(drNow);
                                }
                               

                                //计算小计的比例
                                decimal decBRTeam = 100 * AppGlobal.StrToDec(drXJ["本日报事完结条数"].ToString());
                                // Each period has two completion rates, by item count (条) over 总量
                                // and by household (户) over 户数. For example, 20 items with 5
                                // completed give 本日完结率条 25.00%.
                                int intBR = AppGlobal.StrToInt(drXJ["本日总量"].ToString());
                                if (intBR == 0)
                                {
                                    drXJ["本日完结率条"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["本日完结率条"] = (decBRTeam / intBR).ToString("f2") + "%";
                                }

                                decimal decBRHTeam = 100 * AppGlobal.StrToDec(drXJ["本日报事完结户数"].ToString());
                                // Household-based daily rate: 本日报事完结户数 over 本日户数.
                                int intBRH = AppGlobal.StrToInt(drXJ["本日户数"].ToString());
                                if (intBRH == 0)
                                {
                                    drXJ["本日完结率户"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["本日完结率户"] = (decBRHTeam / intBRH).ToString("f2") + "%";
                                }

                                decimal decBRBTeam = 100 * AppGlobal.StrToDec(drXJ["本日催办条数"].ToString());
                                // The reminder rate shares the item total as denominator; 4
                                // reminders on 20 items give 20.00%.
                                int intBRB = AppGlobal.StrToInt(drXJ["本日总量"].ToString());
                                if (intBRB == 0)
                                {
                                    drXJ["本日催办率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["本日催办率"] = (decBRBTeam / intBRB).ToString("f2") + "%";
                                }



                                // Monthly item-based rate.
                                decimal decBYTeam = 100 * AppGlobal.StrToDec(drXJ["本月报事完结条数"].ToString());
                                int intBY = AppGlobal.StrToInt(drXJ["本月总量"].ToString());
                                if (intBY == 0)
                                {
                                    drXJ["本月完结率条"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["本月完结率条"] = (decBYTeam / intBY).ToString("f2") + "%";
                                }

                                decimal decBYHTeam = 100 * AppGlobal.StrToDec(drXJ["本月报事完结户数"].ToString());
                                // Monthly household-based rate.
                                int intBYH = AppGlobal.StrToInt(drXJ["本月户数"].ToString());
                                if (intBYH == 0)
                                {
                                    drXJ["本月完结率户"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["本月完结率户"] = (decBYHTeam / intBYH).ToString("f2") + "%";
                                }

                                decimal decBYBTeam = 100 * AppGlobal.StrToDec(drXJ["本月催办条数"].ToString());
                                // Monthly reminder rate over 本月总量.
                                int intBYB = AppGlobal.StrToInt(drXJ["本月总量"].ToString());
                                if (intBYB == 0)
                                {
                                    drXJ["本月催办率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["本月催办率"] = (decBYBTeam / intBYB).ToString("f2") + "%";
                                }

                                decimal decBNTeam = 100 * AppGlobal.StrToDec(drXJ["本年报事完结条数"].ToString());
                                // Yearly item-based rate.
                                int intBN = AppGlobal.StrToInt(drXJ["本年总量"].ToString());
                                if (intBN == 0)
                                {
                                    drXJ["本年完结率条"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["本年完结率条"] = (decBNTeam / intBN).ToString("f2") + "%";
                                }


                                decimal decBNHTeam = 100 * AppGlobal.StrToDec(drXJ["本年报事完结户数"].ToString());
                                // Yearly household-based rate.
                                int intBNH = AppGlobal.StrToInt(drXJ["本年户数"].ToString());
                                if (intBNH == 0)
                                {
                                    drXJ["本年完结率户"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["本年完结率户"] = (decBNHTeam / intBNH).ToString("f2") + "%";
                                }


                                decimal decBNBTeam = 100 * AppGlobal.StrToDec(drXJ["本年催办条数"].ToString());
                                // Yearly reminder rate over 本年总量.
                                int intBNB = AppGlobal.StrToInt(drXJ["本年总量"].ToString());
                                if (intBNB == 0)
                                {
                                    drXJ["本年催办率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["本年催办率"] = (decBNBTeam / intBNB).ToString("f2") + "%";
                                }


                                decimal decLJTeam = 100 * AppGlobal.StrToDec(drXJ["累计报事完结条数"].ToString());
                                // Cumulative item-based rate; the cumulative period has no
                                // reminder rate.
                                int intLJ = AppGlobal.StrToInt(drXJ["累计总量"].ToString());
                                if (intLJ == 0)
                                {
                                    drXJ["累计完结率条"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["累计完结率条"] = (decLJTeam / intLJ).ToString("f2") + "%";
                                }

                                decimal decLJHTeam = 100 * AppGlobal.StrToDec(drXJ["累计报事完结户数"].ToString());
                                // Cumulative household-based rate.
                                int intLJH = AppGlobal.StrToInt(drXJ["累计户数"].ToString());
                                if (intLJH == 0)
                                {
                                    drXJ["累计完结率户"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["累计完结率户"] = (decLJHTeam / intLJH).ToString("f2") + "%";
                                }

                                // Subtotal follows its organization's detail rows.
                                dtNow.Rows.Add(drXJ);
                            }
                            //计算合计比例
                            decimal decBRTeamHJ = 100 * AppGlobal.StrToDec(drHJ["本日报事完结条数"].ToString());
                            // Grand-total rates repeat the same formulas over the summed totals.
                            int intBRHJ = AppGlobal.StrToInt(drHJ["本日总量"].ToString());
                            if (intBRHJ == 0)
                            {
                                drHJ["本日完结率条"] = "0.00%";
                            }
                            else
                            {
                                drHJ["本日完结率条"] = (decBRTeamHJ / intBRHJ).ToString("f2") + "%";
                            }

                            decimal decBRHTeamHJ = 100 * AppGlobal.StrToDec(drHJ["本日报事完结户数"].ToString());
                            int intBRHHJ = AppGlobal.StrToInt(drHJ["本日户数"].ToString());
                            if (intBRHHJ == 0)
                            {
                                drHJ["本日完结率户"] = "0.00%";
                            }
                            else
                            {
                                drHJ["本日完结率户"] = (decBRHTeamHJ / intBRHHJ).ToString("f2") + "%";
                            }

                            decimal decBRBTeamHJ = 100 * AppGlobal.StrToDec(drHJ["本日催办条数"].ToString());
                            int intBRBHJ = AppGlobal.StrToInt(drHJ["本日总量"].ToString());
                            if (intBRBHJ == 0)
                            {
                                drHJ["本日催办率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["本日催办率"] = (decBRBTeamHJ / intBRBHJ).ToString("f2") + "%";
                            }



                            // Monthly totals, same formulas.
                            decimal decBYTeamHJ = 100 * AppGlobal.StrToDec(drHJ["本月报事完结条数"].ToString());
                            int intBYHJ = AppGlobal.StrToInt(drHJ["本月总量"].ToString());
                            if (intBYHJ == 0)
                            {
                                drHJ["本月完结率条"] = "0.00%";
                            }
                            else
                            {
                                drHJ["本月完结率条"] = (decBYTeamHJ / intBYHJ).ToString("f2") + "%";
                            }

                            decimal decBYHTeamHJ = 100 * AppGlobal.StrToDec(drHJ["本月报事完结户数"].ToString());
                            int intBYHHJ = AppGlobal.StrToInt(drHJ["本月户数"].ToString());
                            if (intBYHHJ == 0)
                            {
                                drHJ["本月完结率户"] = "0.00%";
                            }
                            else
                            {
                                drHJ["本月完结率户"] = (decBYHTeamHJ / intBYHHJ).ToString("f2") + "%";
                            }

                            decimal decBYBTeamHJ = 100 * AppGlobal.StrToDec(drHJ["本月催办条数"].ToString());
                            int intBYBHJ = AppGlobal.StrToInt(drHJ["本月总量"].ToString());
                            if (intBYBHJ == 0)
                            {
                                drHJ["本月催办率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["本月催办率"] = (decBYBTeamHJ / intBYBHJ).ToString("f2") + "%";
                            }

                            // Yearly totals.
                            decimal decBNTeamHJ = 100 * AppGlobal.StrToDec(drHJ["本年报事完结条数"].ToString());
                            int intBNHJ = AppGlobal.StrToInt(drHJ["本年总量"].ToString());
                            if (intBNHJ == 0)
                            {
                                drHJ["本年完结率条"] = "0.00%";
                            }
                            else
                            {
                                drHJ["本年完结率条"] = (decBNTeamHJ / intBNHJ).ToString("f2") + "%";
                            }


                            decimal decBNHTeamHJ = 100 * AppGlobal.StrToDec(drHJ["本年报事完结户数"].ToString());
                            int intBNHHJ = AppGlobal.StrToInt(drHJ["本年户数"].ToString());
                            if (intBNHHJ == 0)
                            {
                                drHJ["本年完结率户"] = "0.00%";
                            }
                            else
                            {
                                drHJ["本年完结率户"] = (decBNHTeamHJ / intBNHHJ).ToString("f2") + "%";
                            }


                            decimal decBNBTeamHJ = 100 * AppGlobal.StrToDec(drHJ["本年催办条数"].ToString());
                            int intBNBHJ = AppGlobal.StrToInt(drHJ["本年总量"].ToString());
                            if (intBNBHJ == 0)
                            {
                                drHJ["本年催办率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["本年催办率"] = (decBNBTeamHJ / intBNBHJ).ToString("f2") + "%";
                            }


                            // Cumulative totals.
                            decimal decLJTeamHJ = 100 * AppGlobal.StrToDec(drHJ["累计报事完结条数"].ToString());
                            int intLJHJ = AppGlobal.StrToInt(drHJ["累计总量"].ToString());
                            if (intLJHJ == 0)
                            {
                                drHJ["累计完结率条"] = "0.00%";
                            }
                            else
                            {
                                drHJ["累计完结率条"] = (decLJTeamHJ / intLJHJ).ToString("f2") + "%";
                            }

                            decimal decLJHTeamHJ = 100 * AppGlobal.StrToDec(drHJ["累计报事完结户数"].ToString());
                            int intLJHHJ = AppGlobal.StrToInt(drHJ["累计户数"].ToString());
                            if (intLJHHJ == 0)
                            {
                                drHJ["累计完结率户"] = "0.00%";
                            }
                            else
                            {
                                drHJ["累计完结率户"] = (decLJHTeamHJ / intLJHHJ).ToString("f2") + "%";
                            }

                            // Total row appended last.
                            dtNow.Rows.Add(drHJ);
                        }
                        else
                        {
                            strData = JSONHelper.FromDataTable(dtIS12);
                        }

                        // Empty clone when no rows came back.
                        strData = JSONHelper.FromDataTable(dtNow);
                    }
                    break;

                case "IncidentStat13":
                    DataTable dtIS13 = new DataTable();
                    if (Data.Columns.Contains("hiIsSQLData"))
                    {
                        strData2 = drParam["hiIsSQLData"].ToString();
                    }
                    // Placeholder path: 19 empty columns of visit counts and rates.
                    if (strData2 == "-1")
                    {
                        dtIS13.Columns.Add("OrganName", typeof(string));
                        dtIS13.Columns.Add("CommName", typeof(string));
                        dtIS13.Columns.Add("户内报事完结总量", typeof(string));
                        dtIS13.Columns.Add("实际回访量", typeof(string));
                        dtIS13.Columns.Add("实际回访率", typeof(string));
                        dtIS13.Columns.Add("成功回访量", typeof(string));
                        dtIS13.Columns.Add("成功回访率", typeof(string));
                        dtIS13.Columns.Add("关闭回访量", typeof(string));
                        dtIS13.Columns.Add("关闭回访率", typeof(string));
                        dtIS13.Columns.Add("回访退单率", typeof(string));
                        dtIS13.Columns.Add("告知未处理量", typeof(string));
                        dtIS13.Columns.Add("对处理结果不认可量", typeof(string));
                        dtIS13.Columns.Add("回退原因分类其它量", typeof(string));
                        dtIS13.Columns.Add("服务总体评价", typeof(string));
                        dtIS13.Columns.Add("服务及时性", typeof(string));
                        dtIS13.Columns.Add("收费标准出示", typeof(string));
                        dtIS13.Columns.Add("问题解决率", typeof(string));
                        dtIS13.Columns.Add("逾期回访量", typeof(string));
                        dtIS13.Columns.Add("逾期回访率", typeof(string));
                        DataRow dr = dtIS13.NewRow();
                        dr["OrganName"] = "";
                        dr["CommName"] = "";
                        dr["户内报事完结总量"] = "";
                        dr["实际回访量"] = "";
                        dr["实际回访率"] = "";
                        dr["成功回访量"] = "";
                        dr["成功回访率"] = "";
                        dr["关闭回访量"] = "";
                        dr["关闭回访率"] = "";
                        dr["回访退单率"] = "";
                        dr["告知未处理量"] = "";
                        dr["对处理结果不认可量"] = "";
                        dr["回退原因分类其它量"] = "";
                        dr["服务总体评价"] = "";
                        dr["服务及时性"] = "";
                        dr["收费标准出示"] = "";
                        dr["问题解决率"] = "";
                        dr["逾期回访量"] = "";
                        dr["逾期回访率"] = "";
                        dtIS13.Rows.Add(dr);
                        // Placeholder serialized within its branch.
                        strData = JSONHelper.FromDataTable(dtIS13);
                    }
                    else
                    {
                        // Incident_Stat13 receives three ranges: StartDate/EndDate, completion
                        // dates and return dates.
                        dtIS13 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat13(
drParam["StartDate"].ToString(), drParam["EndDate"].ToString(), drParam["CompleteStartDate"].ToString()
, drParam["CompleteEndDate"].ToString(), drParam["ReturnStartDate"].ToString(), drParam["ReturnEndDate"].ToString());

                        // Clone of the result schema for the rebuilt table.
                        DataTable dtNow = dtIS13.Clone();
                        //计算增加了合计行的数据源
                        if (dtIS13.Rows.Count > 0)
                        {
                            //数据分组
                            var Result = (from o in dtIS13.AsEnumerable()
                                          group o by o["OrganName"]);
                            //合计
                            DataRow drHJ = dtNow.NewRow();
                            // Total row labels.
                            drHJ["OrganName"] = "全部";
                            drHJ["CommName"] = "合计";
                            //计算小计和合计比值
                            foreach (var item in Result)
                            {
                                // Subtotal row for the organization.
                                DataRow drXJ = dtNow.NewRow();

                              
                                // Detail rows of the current organization.
                                foreach (DataRow item2 in item)
                                {
                             

                                    DataRow drNow = dtNow.NewRow();
                                    drXJ["OrganName"] = item2["OrganName"].ToString();
                                    drXJ["CommName"] = "小计";

                                    // Copies each column and sums the non-label ones.
                                    foreach (DataColumn item3 in dtIS13.Columns)
                                    {
                                        drNow[item3.ColumnName] = item2[item3.ColumnName].ToString();

                                        switch (item3.ColumnName)
                                        {
                                            case "OrganName":
                                            case "CommName":
                                            case "CommID":
                                                break;
                                            default:


                                                //小计

                                                int a = AppGlobal.StrToInt(drHJ[item3.ColumnName].ToString());
                                                // Integer sums into subtotal and total.
                                                int b = AppGlobal.StrToInt(drXJ[item3.ColumnName].ToString());
                                                drXJ[item3.ColumnName] = b + AppGlobal.StrToInt(item2[item3.ColumnName].ToString());


                                                //合计行
                                                drHJ[item3.ColumnName]
                                                = a + AppGlobal.StrToInt(item2[item3.ColumnName].ToString());
                                         
                                                break;
                                        }
                                    }

                                    // Detail row added before its subtotal.
                                    dtNow.Rows.Add(drNow);
                                }
                                //计算小计比例
                                decimal decSJTeam = 100 * AppGlobal.StrToDec(drXJ["实际回访量"].ToString());
                                // Actual-visit rate: 实际回访量 over 户内报事完结总量; 40 of 50 gives 80.00%.
                                int intSJ = AppGlobal.StrToInt(drXJ["户内报事完结总量"].ToString());
                                if (intSJ == 0)
                                {
                                    drXJ["实际回访率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["实际回访率"] = (decSJTeam / intSJ).ToString("f2") + "%";
                                }

                                decimal decCGTeam = 100 * AppGlobal.StrToDec(drXJ["成功回访量"].ToString());
                                // Success, close, send-back and overdue rates all divide by 实际回访量.
                                int intCG = AppGlobal.StrToInt(drXJ["实际回访量"].ToString());
                                if (intCG == 0)
                                {
                                    drXJ["成功回访率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["成功回访率"] = (decCGTeam / intCG).ToString("f2") + "%";
                                }

                                decimal decGBTeam = 100 * AppGlobal.StrToDec(drXJ["关闭回访量"].ToString());
                                // Close-visit rate over actual visits.
                                int intGB = AppGlobal.StrToInt(drXJ["实际回访量"].ToString());
                                if (intGB == 0)
                                {
                                    drXJ["关闭回访率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["关闭回访率"] = (decGBTeam / intGB).ToString("f2") + "%";
                                }


                                decimal decTDTeam = 100 * AppGlobal.StrToDec(drXJ["回访退单量"].ToString());
                                // Send-back rate uses 回访退单量 from the query result over actual
                                // visits.
                                int intTD = AppGlobal.StrToInt(drXJ["实际回访量"].ToString());
                                if (intTD == 0)
                                {
                                    drXJ["回访退单率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["回访退单率"] = (decTDTeam / intTD).ToString("f2") + "%";
                                }

                                decimal decJJTeam = 100 * AppGlobal.StrToDec(drXJ["问题解决量"].ToString());
                                // Problem-solved, overall evaluation and timeliness rates divide
                                // by 成功回访量, so they describe successful visits only.
                                int intJJ = AppGlobal.StrToInt(drXJ["成功回访量"].ToString());
                                if (intJJ == 0)
                                {
                                    drXJ["问题解决率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["问题解决率"] = (decJJTeam / intJJ).ToString("f2") + "%";
                                }

                                decimal decYQTeam = 100 * AppGlobal.StrToDec(drXJ["逾期回访量"].ToString());
                                // Overdue-visit rate over actual visits.
                                int intYQ = AppGlobal.StrToInt(drXJ["实际回访量"].ToString());
                                if (intYQ == 0)
                                {
                                    drXJ["逾期回访率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["逾期回访率"] = (decYQTeam / intYQ).ToString("f2") + "%";
                                }

                                decimal decZTTeam = 100 * AppGlobal.StrToDec(drXJ["评价量"].ToString());
                                // 服务总体评价 becomes a percentage: 评价量 over 成功回访量.
                                int intZT = AppGlobal.StrToInt(drXJ["成功回访量"].ToString());
                                if (intZT == 0)
                                {
                                    drXJ["服务总体评价"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["服务总体评价"] = (decZTTeam / intZT).ToString("f2") + "%";
                                }

                                decimal decJSTeam = 100 * AppGlobal.StrToDec(drXJ["服务及时量"].ToString());
                                // Timeliness: 服务及时量 over successful visits.
                                int intJS = AppGlobal.StrToInt(drXJ["成功回访量"].ToString());
                                if (intJS == 0)
                                {
                                    drXJ["服务及时性"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["服务及时性"] = (decJSTeam / intJS).ToString("f2") + "%";
                                }

                                decimal decCCTeam = 100 * AppGlobal.StrToDec(drXJ["收费标准出示量"].ToString());
                                // The charge-disclosure rate has its own denominator, 已回访收费报事总量.
                                int intCC = AppGlobal.StrToInt(drXJ["已回访收费报事总量"].ToString());
                                if (intCC == 0)
                                {
                                    drXJ["收费标准出示"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["收费标准出示"] = (decCCTeam / intCC).ToString("f2") + "%";
                                }

                                // Subtotal follows its organization's rows.
                                dtNow.Rows.Add(drXJ);
                            }
                            //计算合计比例
                            decimal decSJTeamHJ = 100 * AppGlobal.StrToDec(drHJ["实际回访量"].ToString());
                            // Grand-total rates with the same denominators over summed counts.
                            int intSJHJ = AppGlobal.StrToInt(drHJ["户内报事完结总量"].ToString());
                            if (intSJHJ == 0)
                            {
                                drHJ["实际回访率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["实际回访率"] = (decSJTeamHJ / intSJHJ).ToString("f2") + "%";
                            }

                            decimal decCGTeamHJ = 100 * AppGlobal.StrToDec(drHJ["成功回访量"].ToString());
                            // Total success rate.
                            int intCGHJ = AppGlobal.StrToInt(drHJ["实际回访量"].ToString());
                            if (intCGHJ == 0)
                            {
                                drHJ["成功回访率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["成功回访率"] = (decCGTeamHJ / intCGHJ).ToString("f2") + "%";
                            }

                            decimal decGBTeamHJ = 100 * AppGlobal.StrToDec(drHJ["关闭回访量"].ToString());
                            int intGBHJ = AppGlobal.StrToInt(drHJ["实际回访量"].ToString());
                            if (intGBHJ == 0)
                            {
                                drHJ["关闭回访率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["关闭回访率"] = (decGBTeamHJ / intGBHJ).ToString("f2") + "%";
                            }


                            decimal decTDTeamHJ = 100 * AppGlobal.StrToDec(drHJ["回访退单量"].ToString());
                            int intTDHJ = AppGlobal.StrToInt(drHJ["实际回访量"].ToString());
                            if (intTDHJ == 0)
                            {
                                drHJ["回访退单率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["回访退单率"] = (decTDTeamHJ / intTDHJ).ToString("f2") + "%";
                            }

                            decimal decJJTeamHJ = 100 * AppGlobal.StrToDec(drHJ["问题解决量"].ToString());
                            // Total problem-solved rate.
                            int intJJHJ = AppGlobal.StrToInt(drHJ["成功回访量"].ToString());
                            if (intJJHJ == 0)
                            {
                                drHJ["问题解决率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["问题解决率"] = (decJJTeamHJ / intJJHJ).ToString("f2") + "%";
                            }

                            decimal decYQTeamHJ = 100 * AppGlobal.StrToDec(drHJ["逾期回访量"].ToString());
                            int intYQHJ = AppGlobal.StrToInt(drHJ["实际回访量"].ToString());
                            if (intYQHJ == 0)
                            {
                                drHJ["逾期回访率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["逾期回访率"] = (decYQTeamHJ / intYQHJ).ToString("f2") + "%";
                            }

                            decimal decZTTeamHJ = 100 * AppGlobal.StrToDec(drHJ["评价量"].ToString());
                            // Total overall evaluation.
                            int intZTHJ = AppGlobal.StrToInt(drHJ["成功回访量"].ToString());
                            if (intZTHJ == 0)
                            {
                                drHJ["服务总体评价"] = "0.00%";
                            }
                            else
                            {
                                drHJ["服务总体评价"] = (decZTTeamHJ / intZTHJ).ToString("f2") + "%";
                            }

                            decimal decJSTeamHJ = 100 * AppGlobal.StrToDec(drHJ["服务及时量"].ToString());
                            int intJSHJ = AppGlobal.StrToInt(drHJ["成功回访量"].ToString());
                            if (intJSHJ == 0)
                            {
                                drHJ["服务及时性"] = "0.00%";
                            }
                            else
                            {
                                drHJ["服务及时性"] = (decJSTeamHJ / intJSHJ).ToString("f2") + "%";
                            }

                            decimal decCCTeamHJ = 100 * AppGlobal.StrToDec(drHJ["收费标准出示量"].ToString());
                            // Total charge-disclosure rate.
                            int intCCHJ = AppGlobal.StrToInt(drHJ["已回访收费报事总量"].ToString());
                            if (intCCHJ == 0)
                            {
                                drHJ["收费标准出示"] = "0.00%";
                            }
                            else
                            {
                                drHJ["收费标准出示"] = (decCCTeamHJ / intCCHJ).ToString("f2") + "%";
                            }

                            // Total row last.
                            dtNow.Rows.Add(drHJ);

                        }
                        else
                        {
                            strData = JSONHelper.FromDataTable(dtIS13);
                        }

                        // Empty clone when no rows came back.
                        strData = JSONHelper.FromDataTable(dtNow);
                    }
                    break;
                case "IncidentStat14":
                    DataTable dtIS14 = new DataTable();
                    if (Data.Columns.Contains("hiIsSQLData"))
                    {
                        strData2 = drParam["hiIsSQLData"].ToString();
                    }
                    // Placeholder of 6 empty columns for two overdue bands.
                    if (strData2 == "-1")
                    {
                        dtIS14.Columns.Add("OrganName", typeof(string));
                        dtIS14.Columns.Add("CommName", typeof(string));
                        dtIS14.Columns.Add("逾期90180日报事条数", typeof(string));
                        dtIS14.Columns.Add("逾期90180日完结率", typeof(string));
                        dtIS14.Columns.Add("逾期181日及以上报事条数", typeof(string));
                        dtIS14.Columns.Add("逾期181完结率", typeof(string));
                        DataRow dr = dtIS14.NewRow();
                        dr["OrganName"] = "";
                        dr["CommName"] = "";
                        dr["逾期90180日报事条数"] = "";
                        dr["逾期90180日完结率"] = "";
                        dr["逾期181日及以上报事条数"] = "";
                        dr["逾期181完结率"] = "";
                        dtIS14.Rows.Add(dr);
                        // Placeholder serialized within its branch.
                        strData = JSONHelper.FromDataTable(dtIS14);
                    }
                    else
                    {
                        // Incident_Stat14 receives StartDate, EndDate and PayStateName only.
                        dtIS14 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat14(
                        drParam["StartDate"].ToString(), drParam["EndDate"].ToString(), drParam["PayStateName"].ToString());
                        // Clone of the result schema.
                        DataTable dtNow = dtIS14.Clone();
                        //计算增加了合计行的数据源
                        if (dtIS14.Rows.Count > 0)
                        {
                            //数据分组
                            var Result = (from o in dtIS14.AsEnumerable()
                                          group o by o["OrganName"]);
                            //计算合并行
                            DataRow drHJ = dtNow.NewRow();
                            // Total row labels.
                            drHJ["OrganName"] = "全部";
                            drHJ["CommName"] = "合计";
                            //计算小计合计比例
                            foreach (var item in Result)
                            {
                                // Subtotal row for the organization.
                                DataRow drXJ = dtNow.NewRow();

                              
                                foreach (DataRow item2 in item)
                                {
                         

                                    DataRow drNow = dtNow.NewRow();
                                    drXJ["OrganName"] = item2["OrganName"].ToString();
                                    drXJ["CommName"] = "小计";

                                    foreach (DataColumn item3 in dtIS14.Columns)
                                    {
                                        drNow[item3.ColumnName] = item2[item3.ColumnName].ToString();

                                        switch (item3.ColumnName)
                                        {
                                            case "OrganName":
                                            case "CommName":
                                            case "CommID":
                                                break;
                                            default:


                                                //小计

                                                int a = AppGlobal.StrToInt(drHJ[item3.ColumnName].ToString());
                                                // Integer sums into subtotal and total.
                                                int b = AppGlobal.StrToInt(drXJ[item3.ColumnName].ToString());
                                                drXJ[item3.ColumnName] = b + AppGlobal.StrToInt(item2[item3.ColumnName].ToString());


                                                //合计行
                                                drHJ[item3.ColumnName]
                                                = a + AppGlobal.StrToInt(item2[item3.ColumnName].ToString());
                                               
                                                break;
                                        }
                                    }

                                    dtNow.Rows.Add(drNow);
                                }

                                decimal decLYTeam = 100 * AppGlobal.StrToDec(drXJ["逾期90180日报事完结条数"].ToString());

                                // Two overdue bands, each completed items over items with the zero
                                // guard.
                                int intLY = AppGlobal.StrToInt(drXJ["逾期90180日报事条数"].ToString());
                                if (intLY == 0)
                                {
                                    drXJ["逾期90180日完结率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["逾期90180日完结率"] = (decLYTeam / intLY).ToString("f2") + "%";
                                }

                                decimal decLYBTeam = 100 * AppGlobal.StrToDec(drXJ["逾期181日及以上报事完结条数"].ToString());
                                // 逾期181日及以上 band.
                                int intLYB = AppGlobal.StrToInt(drXJ["逾期181日及以上报事条数"].ToString());
                                if (intLYB == 0)
                                {
                                    drXJ["逾期181完结率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["逾期181完结率"] = (decLYBTeam / intLYB).ToString("f2") + "%";
                                }

                                // Subtotal after the group's rows.
                                dtNow.Rows.Add(drXJ);
                            }
                            //计算合计比例
                            decimal decLYTeamHJ = 100 * AppGlobal.StrToDec(drHJ["逾期90180日报事完结条数"].ToString());
                            // Total rates from summed counts.
                            int intLYHJ = AppGlobal.StrToInt(drHJ["逾期90180日报事条数"].ToString());
                            if (intLYHJ == 0)
                            {
                                drHJ["逾期90180日完结率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["逾期90180日完结率"] = (decLYTeamHJ / intLYHJ).ToString("f2") + "%";
                            }

                            decimal decLYBTeamHJ = 100 * AppGlobal.StrToDec(drHJ["逾期181日及以上报事完结条数"].ToString());
                            int intLYBHJ = AppGlobal.StrToInt(drHJ["逾期181日及以上报事条数"].ToString());
                            if (intLYBHJ == 0)
                            {
                                drHJ["逾期181完结率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["逾期181完结率"] = (decLYBTeamHJ / intLYBHJ).ToString("f2") + "%";
                            }

                            // Total row last.
                            dtNow.Rows.Add(drHJ);

                        }
                        else
                        {
                            strData = JSONHelper.FromDataTable(dtIS14);
                        }

                        // Empty clone when no rows came back.
                        strData = JSONHelper.FromDataTable(dtNow);
                    }             
                    
                    break;
                case "IncidentStat15":
                    DataTable dtIS15 = new DataTable();
                    if (Data.Columns.Contains("hiIsSQLData"))
                    {
                        strData2 = drParam["hiIsSQLData"].ToString();
                    }
                    // Placeholder of 10 empty columns for four overdue bands.
                    if (strData2 == "-1")
                    {
                        dtIS15.Columns.Add("OrganName", typeof(string));
                        dtIS15.Columns.Add("CommName", typeof(string));
                        dtIS15.Columns.Add("逾期3060日报事条数", typeof(string));
                        dtIS15.Columns.Add("逾期3060日完结率", typeof(string));
                        dtIS15.Columns.Add("逾期6190日报事条数", typeof(string));
                        dtIS15.Columns.Add("逾期6190日完结率", typeof(string));
                        dtIS15.Columns.Add("逾期91180日报事条数", typeof(string));
                        dtIS15.Columns.Add("逾期91180日完结率", typeof(string));
                        dtIS15.Columns.Add("逾期181日及以上报事条数", typeof(string));
                        dtIS15.Columns.Add("逾期181完结率", typeof(string));
                        DataRow dr = dtIS15.NewRow();
                        dr["OrganName"] = "";
                        dr["CommName"] = "";
                        dr["逾期3060日报事条数"] = "";
                        dr["逾期3060日完结率"] = "";
                        dr["逾期6190日报事条数"] = "";
                        dr["逾期6190日完结率"] = "";
                        dr["逾期91180日报事条数"] = "";
                        dr["逾期91180日完结率"] = "";
                        dr["逾期181日及以上报事条数"] = "";
                        dr["逾期181完结率"] = "";
                        dtIS15.Rows.Add(dr);
                        // Placeholder serialized within its branch.
                        strData = JSONHelper.FromDataTable(dtIS15);
                    }
                    else
                    {
                        // Same three parameters as IncidentStat14.
                        dtIS15 = new BusinessRule.TWIncident(Bp.LoginSQLConnStr).Incident_Stat15(
                        drParam["StartDate"].ToString(), drParam["EndDate"].ToString(), drParam["PayStateName"].ToString());
                        // Clone of the result schema.
                        DataTable dtNow = dtIS15.Clone();
                        //计算增加了合计行的数据源
                        if (dtIS15.Rows.Count > 0)
                        {
                            //数据分组
                            var Result = (from o in dtIS15.AsEnumerable()
                                          group o by o["OrganName"]);

                            // Total row created first and added last.
                            DataRow drHJ = dtNow.NewRow();
                            drHJ["OrganName"] = "全部";
                            drHJ["CommName"] = "合计";

                            foreach (var item in Result)
                            {
                                // Subtotal row for the organization.
                                DataRow drXJ = dtNow.NewRow();


                               
           
                                foreach (DataRow item2 in item)
                                {
                                
                                    DataRow drNow = dtNow.NewRow();
                                    drXJ["OrganName"] = item2["OrganName"].ToString();
                                    drXJ["CommName"] = "小计";

                                    foreach (DataColumn item3 in dtIS15.Columns)
                                    {
                                        drNow[item3.ColumnName] = item2[item3.ColumnName].ToString();

                                        switch (item3.ColumnName)
                                        {
                                            case "OrganName":
                                            case "CommName":
                                            case "CommID":
                                                break;
                                            default:


                                                //小计

                                                int a = AppGlobal.StrToInt(drHJ[item3.ColumnName].ToString());
                                                // Integer sums into subtotal and total.
                                                int b = AppGlobal.StrToInt(drXJ[item3.ColumnName].ToString());
                                                drXJ[item3.ColumnName] = b + AppGlobal.StrToInt(item2[item3.ColumnName].ToString());


                                                //合计行
                                                drHJ[item3.ColumnName]
                                                = a + AppGlobal.StrToInt(item2[item3.ColumnName].ToString());
                                               
                                                break;
                                        }
                                    }

                                    dtNow.Rows.Add(drNow);
                                }
                                //计算小计比例
                                decimal decLYATeam = 100 * AppGlobal.StrToDec(drXJ["逾期3060日报事完结条数"].ToString());

                                // Four bands are handled the same way, 逾期3060日, 逾期6190日, 逾期91180日
                                // and 逾期181日及以上, each completed over total with the zero guard.
                                int intLYA = AppGlobal.StrToInt(drXJ["逾期3060日报事条数"].ToString());
                                if (intLYA == 0)
                                {
                                    drXJ["逾期3060日完结率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["逾期3060日完结率"] = (decLYATeam / intLYA).ToString("f2") + "%";
                                }

                                decimal decLYBTeam = 100 * AppGlobal.StrToDec(drXJ["逾期6190日报事完结条数"].ToString());

                                // Second band.
                                int intLYB = AppGlobal.StrToInt(drXJ["逾期6190日报事条数"].ToString());
                                if (intLYB == 0)
                                {
                                    drXJ["逾期6190日完结率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["逾期6190日完结率"] = (decLYBTeam / intLYB).ToString("f2") + "%";
                                }

                                decimal decLYCTeam = 100 * AppGlobal.StrToDec(drXJ["逾期91180日报事完结条数"].ToString());

                                // Third band.
                                int intLYC = AppGlobal.StrToInt(drXJ["逾期91180日报事条数"].ToString());
                                if (intLYC == 0)
                                {
                                    drXJ["逾期91180日完结率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["逾期91180日完结率"] = (decLYCTeam / intLYC).ToString("f2") + "%";
                                }


                                decimal decLYDTeam = 100 * AppGlobal.StrToDec(drXJ["逾期181日及以上报事完结条数"].ToString());

                                // Fourth band.
                                int intLYD = AppGlobal.StrToInt(drXJ["逾期181日及以上报事条数"].ToString());
                                if (intLYD == 0)
                                {
                                    drXJ["逾期181完结率"] = "0.00%";
                                }
                                else
                                {
                                    drXJ["逾期181完结率"] = (decLYDTeam / intLYD).ToString("f2") + "%";
                                }

                                // Subtotal after the group's rows.
                                dtNow.Rows.Add(drXJ);
                            }
                            //计算合计比例
                            decimal decLYATeamHJ = 100 * AppGlobal.StrToDec(drHJ["逾期3060日报事完结条数"].ToString());

                            // Total rates from summed counts for all four bands.
                            int intLYAHJ = AppGlobal.StrToInt(drHJ["逾期3060日报事条数"].ToString());
                            if (intLYAHJ == 0)
                            {
                                drHJ["逾期3060日完结率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["逾期3060日完结率"] = (decLYATeamHJ / intLYAHJ).ToString("f2") + "%";
                            }

                            decimal decLYBTeamHJ = 100 * AppGlobal.StrToDec(drHJ["逾期6190日报事完结条数"].ToString());
                            int intLYBHJ = AppGlobal.StrToInt(drHJ["逾期6190日报事条数"].ToString());
                            if (intLYBHJ == 0)
                            {
                                drHJ["逾期6190日完结率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["逾期6190日完结率"] = (decLYBTeamHJ / intLYBHJ).ToString("f2") + "%";
                            }


                            decimal decLYCTeamHJ = 100 * AppGlobal.StrToDec(drHJ["逾期91180日报事完结条数"].ToString());

                            int intLYCHJ = AppGlobal.StrToInt(drHJ["逾期91180日报事条数"].ToString());
                            if (intLYCHJ == 0)
                            {
                                drHJ["逾期91180日完结率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["逾期91180日完结率"] = (decLYCTeamHJ / intLYCHJ).ToString("f2") + "%";
                            }

                            decimal decLYDTeamHJ = 100 * AppGlobal.StrToDec(drHJ["逾期181日及以上报事完结条数"].ToString());
                            int intLYDHJ = AppGlobal.StrToInt(drHJ["逾期181日及以上报事条数"].ToString());
                            if (intLYDHJ == 0)
                            {
                                drHJ["逾期181完结率"] = "0.00%";
                            }
                            else
                            {
                                drHJ["逾期181完结率"] = (decLYDTeamHJ / intLYDHJ).ToString("f2") + "%";
                            }

                            // Total row last.
                            dtNow.Rows.Add(drHJ);
                        }
                        else
                        {
                            strData = JSONHelper.FromDataTable(dtIS15);
                        }

                        // Empty clone when no rows came back.
                        strData = JSONHelper.FromDataTable(dtNow);
                    }               
                    break;

            }

            // strData is the only output; every case ends in break and reaches this return.
            string strResult = strData;
            return strResult;
        }

        /// <summary>
        /// Turns a comma-separated community list into a list safe to place inside an IN clause,
        /// keeping only numeric IDs.
        /// </summary>
        private static string CommIdList(string value)
        {
            // Trims each token, keeps those that parse as a long, and rewrites them through
            // long.Parse, so leading zeros drop: " 12, x,007" gives "12,7".
            string list = string.Join(",", value.Split(',')
                .Select(s => s.Trim())
                .Where(s => { long n; return long.TryParse(s, out n); })
                .Select(s => long.Parse(s).ToString()));
            // With no valid token the result is "NULL", so CommID in(NULL) matches no row, since a
            // comparison with NULL is never true. Callers only call this for non-empty text.
            return list == "" ? "NULL" : list;
        }
    }
}
