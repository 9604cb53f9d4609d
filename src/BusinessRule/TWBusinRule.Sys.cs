/*
 * Each public method here is a one-expression forward to one of the helpers Exec, Table, Page or
 * Exists. The first argument is always the method's own name, produced by nameof, followed by its
 * parameters in declaration order. Void methods go through Exec, DataTable readers through Table,
 * paged readers through Page with two out counters, and boolean checks through Exists. This part
 * of the class declares no fields and enforces no call order. Whatever each name selects happens
 * inside those helpers, so changing a method's name or parameter order changes what the helper
 * receives.
 */
using System;
using System.Data;

namespace BusinessRule
{
    // TWBusinRule：Sys_、System_、Sms_、Incident_、Report_ 等系统与消息方法
    public partial class TWBusinRule
    {
        /// <summary>
        /// nameof turns into the literal "GetIncidentImage", so renaming this method also changes
        /// the first value Table receives. Every wrapper in this class has this coupling between
        /// its identifier and its call.
        /// </summary>
        public DataTable GetIncidentImage(string Condition1)
            => Table(nameof(GetIncidentImage), Condition1);

        /// <summary>
        /// Nothing is returned, so this layer reports no outcome to the caller. A failure reaches
        /// the caller only if Exec throws.
        /// </summary>
        public void HK_MessageHis_Update(string InfoId)
            => Exec(nameof(HK_MessageHis_Update), InfoId);

        /// <summary>
        /// RC passes through unchanged. A null or empty value reaches Exec as given, since no check
        /// happens at this layer.
        /// </summary>
        public void Incident_Reason_Delete(string RC)
            => Exec(nameof(Incident_Reason_Delete), RC);

        /// <summary>
        /// The row arrives by ref but is forwarded without ref, so the helper can never make the
        /// caller's variable refer to something else, whatever it does with the value it receives.
        /// </summary>
        public DataTable Incident_Reason_Filter(ref DBComTables.Incident.TbIncidentReason row)
            => Table(nameof(Incident_Reason_Filter), row);

        /// <summary>
        /// Same ref-in, plain-out forwarding as the filter above. The ref on the signature does not
        /// let Exec hand back a replacement row.
        /// </summary>
        public void Incident_Reason_Insert(ref DBComTables.Incident.TbIncidentReason row)
            => Exec(nameof(Incident_Reason_Insert), row);

        public void Incident_Reason_Update(ref DBComTables.Incident.TbIncidentReason row)
            => Exec(nameof(Incident_Reason_Update), row);

        /// <summary>
        /// Nothing here ties this to Incident_Reason_Delete, which also takes an RC string. A
        /// caller that removes both must order the two calls itself.
        /// </summary>
        public void Incident_ReasonRole_DeleteAll(string RC)
            => Exec(nameof(Incident_ReasonRole_DeleteAll), RC);

        public void Incident_ReasonRole_Insert(ref DBComTables.Incident.TbIncidentReasonRole row)
            => Exec(nameof(Incident_ReasonRole_Insert), row);

        /// <summary>
        /// Page is called with out PageCount and out Counts, so it must assign both before this
        /// returns. PageIndex and PageSize are not range-checked here, so zero, negative or very
        /// large values reach Page exactly as passed.
        /// </summary>
        public DataTable Incident_TaskLevel_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(Incident_TaskLevel_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void Incident_TaskLevel_Delete(string TaskCode)
            => Exec(nameof(Incident_TaskLevel_Delete), TaskCode);

        public void Incident_TaskLevel_Insert(ref DBComTables.Incident.TbIncidentTaskLevel row)
            => Exec(nameof(Incident_TaskLevel_Insert), row);

        public void Incident_TaskLevel_Update(ref DBComTables.Incident.TbIncidentTaskLevel row)
            => Exec(nameof(Incident_TaskLevel_Update), row);

        /// <summary>
        /// Follows the same paging contract as Incident_TaskLevel_CutPage. StrCondition is
        /// forwarded as given, null or empty included.
        /// </summary>
        public DataTable Incident_TaskLevelReason_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(Incident_TaskLevelReason_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void Incident_TaskLevelReason_Delete(string RdCode)
            => Exec(nameof(Incident_TaskLevelReason_Delete), RdCode);

        public void Incident_TaskLevelReason_Insert(ref DBComTables.Incident.TbIncidentTaskLevelReason row)
            => Exec(nameof(Incident_TaskLevelReason_Insert), row);

        public void Incident_TaskLevelReason_Update(ref DBComTables.Incident.TbIncidentTaskLevelReason row)
            => Exec(nameof(Incident_TaskLevelReason_Update), row);

        /// <summary>
        /// nameof keeps the exact casing, so the helper receives
        /// "Incident_TaskLevelRole_DeleteALL", while the reason-role counterpart sends
        /// "Incident_ReasonRole_DeleteAll". Changing either name's casing changes the string
        /// passed.
        /// </summary>
        public void Incident_TaskLevelRole_DeleteALL(string RdCode)
            => Exec(nameof(Incident_TaskLevelRole_DeleteALL), RdCode);

        public void Incident_TaskLevelRole_Insert(ref DBComTables.Incident.TbIncidentTaskLevelRole row)
            => Exec(nameof(Incident_TaskLevelRole_Insert), row);

        /// <summary>
        /// The two out counters come from Page only. This method neither computes nor adjusts them.
        /// </summary>
        public DataTable Incident_TaskReply_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(Incident_TaskReply_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void Incident_TaskReply_Delete(string RI)
            => Exec(nameof(Incident_TaskReply_Delete), RI);

        public void Incident_TaskReply_Insert(ref DBComTables.Incident.TbIncidentTaskReply row)
            => Exec(nameof(Incident_TaskReply_Insert), row);

        public void Incident_TaskReply_Update(ref DBComTables.Incident.TbIncidentTaskReply row)
            => Exec(nameof(Incident_TaskReply_Update), row);

        /// <summary>
        /// IID goes first and TypeCode second. The arguments are positional and unnamed, so
        /// swapping the declared parameters swaps the values the helper sees.
        /// </summary>
        public void OAPublicWork_FilesAdjunct_DeleteFilter(int IID, string TypeCode)
            => Exec(nameof(OAPublicWork_FilesAdjunct_DeleteFilter), IID, TypeCode);

        /// <summary>
        /// Filter2 is the only argument after the name, and nothing here inspects it.
        /// </summary>
        public void Report_Arrearage_Base_DeleteMain(string Filter2)
            => Exec(nameof(Report_Arrearage_Base_DeleteMain), Filter2);

        public void Report_Payment_Base_DeleteMain(string Where2)
            => Exec(nameof(Report_Payment_Base_DeleteMain), Where2);

        public DataTable Report_PaymentConfig_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(Report_PaymentConfig_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public DataTable Sms_Accept_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(Sms_Accept_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        /// <summary>
        /// SMSID is a string here, while the Sms_Info and Sms_Limit deletes take long ids. ReplyMsg
        /// and UserCode follow it in that order.
        /// </summary>
        public void Sms_Accept_Reply(string SMSID, string ReplyMsg, string UserCode)
            => Exec(nameof(Sms_Accept_Reply), SMSID, ReplyMsg, UserCode);

        public DataTable Sms_CustCan_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(Sms_CustCan_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public DataTable Sms_HasSend_Filter(string Filter)
            => Table(nameof(Sms_HasSend_Filter), Filter);

        /// <summary>
        /// The result is a whole DataTable from Table rather than a number. Any count has to be
        /// read out of it by the caller.
        /// </summary>
        public DataTable Sms_HasSend_FilterCounts(string Sql)
            => Table(nameof(Sms_HasSend_FilterCounts), Sql);

        /// <summary>
        /// The id is a long here, while most deletes above take strings. The runtime type the
        /// helper gets follows this parameter's declared type.
        /// </summary>
        public void Sms_Info_Base_Delete(long IID)
            => Exec(nameof(Sms_Info_Base_Delete), IID);

        public void Sms_Info_Base_Insert(ref DBComTables.Sms.TbSmsInfo row)
            => Exec(nameof(Sms_Info_Base_Insert), row);

        public void Sms_Info_Base_Update(ref DBComTables.Sms.TbSmsInfo row)
            => Exec(nameof(Sms_Info_Base_Update), row);

        public DataTable Sms_Info_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(Sms_Info_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void Sms_Limit_Base_Delete(long IID)
            => Exec(nameof(Sms_Limit_Base_Delete), IID);

        public void Sms_Limit_Base_Insert(ref DBComTables.Sms.TbSmsLimit row)
            => Exec(nameof(Sms_Limit_Base_Insert), row);

        public void Sms_Limit_Base_Update(ref DBComTables.Sms.TbSmsLimit row)
            => Exec(nameof(Sms_Limit_Base_Update), row);

        public DataTable Sms_Limit_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(Sms_Limit_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void Sms_MaySend_DeleteMain(string Sql)
            => Exec(nameof(Sms_MaySend_DeleteMain), Sql);

        /// <summary>
        /// Ten values mixing int, long and string are forwarded positionally, from OrganCorp first
        /// to MsgLen last. MsgLen is taken from the caller and is not derived from Message at this
        /// layer.
        /// </summary>
        public void Sms_MaySend_Insert(string OrganCorp, int CommID, long CustID, long RoomID, string Mobile, string Message, string RealSmsCode, string UserCode, string MsgCode, int MsgLen)
            => Exec(nameof(Sms_MaySend_Insert), OrganCorp, CommID, CustID, RoomID, Mobile, Message, RealSmsCode, UserCode, MsgCode, MsgLen);

        /// <summary>
        /// Only OrganCode and UserCode are passed. This method adds no selection of its own to
        /// whatever the batch covers.
        /// </summary>
        public void Sms_Send_BatchIns(string OrganCode, string UserCode)
            => Exec(nameof(Sms_Send_BatchIns), OrganCode, UserCode);

        public DataTable Sms_Send_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(Sms_Send_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        /// <summary>
        /// SendDate stays a string throughout, so no date parsing or format check happens here.
        /// </summary>
        public void Sms_Send_Insert(string OrganCode, int CommID, string MobileTel, string Msg, string UserCode, string SendDate, string SmsCode)
            => Exec(nameof(Sms_Send_Insert), OrganCode, CommID, MobileTel, Msg, UserCode, SendDate, SmsCode);

        /// <summary>
        /// Like Sms_HasSend_FilterCounts, this returns a DataTable rather than a scalar, whatever
        /// Result holds.
        /// </summary>
        public DataTable Sys_Department_FilterCount(string Result)
            => Table(nameof(Sys_Department_FilterCount), Result);

        /// <summary>
        /// Takes RoleCode then PNodeCode, the same pair in the same order as
        /// Sys_RolePope_Base_Delete.
        /// </summary>
        public void Sys_Function_Add(string RoleCode, string PNodeCode)
            => Exec(nameof(Sys_Function_Add), RoleCode, PNodeCode);

        public DataTable Sys_InfoDesktop_Base_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(Sys_InfoDesktop_Base_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void Sys_InfoDesktop_Base_Delete(long InfoID)
            => Exec(nameof(Sys_InfoDesktop_Base_Delete), InfoID);

        public void Sys_InfoDesktop_Base_Insert(ref DBComTables.Sys.TbSysInfoDesktop row)
            => Exec(nameof(Sys_InfoDesktop_Base_Insert), row);

        public void Sys_InfoDesktop_Base_Update(ref DBComTables.Sys.TbSysInfoDesktop row)
            => Exec(nameof(Sys_InfoDesktop_Base_Update), row);

        /// <summary>
        /// TopNum is not range-checked, so zero or a negative number reaches Table unchanged
        /// alongside Flag.
        /// </summary>
        public DataTable Sys_InfoDesktop_FilterTopNum(int TopNum, string Flag)
            => Table(nameof(Sys_InfoDesktop_FilterTopNum), TopNum, Flag);

        public void Sys_Knowledge_Base_Delete(long KnowID)
            => Exec(nameof(Sys_Knowledge_Base_Delete), KnowID);

        public void Sys_Knowledge_Base_Insert(ref DBComTables.Sys.TbSysKnowledge row)
            => Exec(nameof(Sys_Knowledge_Base_Insert), row);

        public void Sys_Knowledge_Base_Update(ref DBComTables.Sys.TbSysKnowledge row)
            => Exec(nameof(Sys_Knowledge_Base_Update), row);

        public void Sys_KnowledgeType_Base_Delete(string CommInfoID)
            => Exec(nameof(Sys_KnowledgeType_Base_Delete), CommInfoID);

        public void Sys_KnowledgeType_Base_Insert(ref DBComTables.Sys.TbSysKnowledgeType row)
            => Exec(nameof(Sys_KnowledgeType_Base_Insert), row);

        public DataTable Sys_KnowledgeType_Base_ListFilter(ref DBComTables.Sys.TbSysKnowledgeType row)
            => Table(nameof(Sys_KnowledgeType_Base_ListFilter), row);

        public void Sys_KnowledgeType_Base_Update(ref DBComTables.Sys.TbSysKnowledgeType row)
            => Exec(nameof(Sys_KnowledgeType_Base_Update), row);

        public void Sys_Message_Base_Delete(string MessageCode)
            => Exec(nameof(Sys_Message_Base_Delete), MessageCode);

        public void Sys_Message_Base_Insert(ref DBComTables.Sys.TbSysMessage row)
            => Exec(nameof(Sys_Message_Base_Insert), row);

        public void Sys_Organ_Base_Delete(string OrganCode)
            => Exec(nameof(Sys_Organ_Base_Delete), OrganCode);

        public DataTable Sys_Organ_Base_Filter(ref DBComTables.Sys.TbSysOrgan row)
            => Table(nameof(Sys_Organ_Base_Filter), row);

        public void Sys_Organ_Base_Update(ref DBComTables.Sys.TbSysOrgan row)
            => Exec(nameof(Sys_Organ_Base_Update), row);

        /// <summary>
        /// Returns the negation of Exists. When Exists reports false for this OrganCode the method
        /// returns true, and when Exists reports true it returns false.
        /// </summary>
        public bool Sys_Organ_CheckComp(string OrganCode)
            => !Exists(nameof(Sys_Organ_CheckComp), OrganCode);

        /// <summary>
        /// Negated exactly like Sys_Organ_CheckComp, so true here means Exists answered false.
        /// </summary>
        public bool Sys_Organ_CheckUse(string OrganCode)
            => !Exists(nameof(Sys_Organ_CheckUse), OrganCode);

        public DataTable Sys_Organ_GetAllNodes(string UserCode, string OrganCode)
            => Table(nameof(Sys_Organ_GetAllNodes), UserCode, OrganCode);

        /// <summary>
        /// CommID is a string here, although Sms_Send_Insert takes it as an int. Index is the only
        /// int, sitting third in the argument order.
        /// </summary>
        public DataTable Sys_Organ_GetAllNodes_New(string UserCode, string Organcorp, int Index, string BuildSNum, string CommID, string FloorSum)
            => Table(nameof(Sys_Organ_GetAllNodes_New), UserCode, Organcorp, Index, BuildSNum, CommID, FloorSum);

        /// <summary>
        /// OrganCode is typed object, so any value, boxed number or null included, is forwarded
        /// without conversion.
        /// </summary>
        public DataTable Sys_Organ_GetEntryNodes(string UserCode, object OrganCode)
            => Table(nameof(Sys_Organ_GetEntryNodes), UserCode, OrganCode);

        /// <summary>
        /// Only the method name is passed, so the call carries no argument to narrow what it acts
        /// on.
        /// </summary>
        public void Sys_PowerNodeTemp_Trunc()
            => Exec(nameof(Sys_PowerNodeTemp_Trunc));

        public void Sys_Role_Base_Delete(string RoleCode)
            => Exec(nameof(Sys_Role_Base_Delete), RoleCode);

        public DataTable Sys_Role_Base_Filter(ref DBComTables.Sys.TbSysRole row)
            => Table(nameof(Sys_Role_Base_Filter), row);

        public void Sys_Role_Base_Insert(ref DBComTables.Sys.TbSysRole row)
            => Exec(nameof(Sys_Role_Base_Insert), row);

        public void Sys_Role_Base_Update(ref DBComTables.Sys.TbSysRole row)
            => Exec(nameof(Sys_Role_Base_Update), row);

        /// <summary>
        /// Its parameters match Sys_RoleData_Insert one for one and in the same order, including
        /// the int DataType last.
        /// </summary>
        public void Sys_RoleData_Delete(string RoleCode, string CommID, int DataType)
            => Exec(nameof(Sys_RoleData_Delete), RoleCode, CommID, DataType);

        public void Sys_RoleData_Insert(string RoleCode, string CommID, int DataType)
            => Exec(nameof(Sys_RoleData_Insert), RoleCode, CommID, DataType);

        public void Sys_RolePope_Base_Delete(string RoleCode, string PNodeCode)
            => Exec(nameof(Sys_RolePope_Base_Delete), RoleCode, PNodeCode);

        public void Sys_RolePope_Base_Insert(ref DBComTables.Sys.TbSysRolePope row)
            => Exec(nameof(Sys_RolePope_Base_Insert), row);

        public DataTable Sys_TakePic_FilterTopNum(int TopNum, string Filter)
            => Table(nameof(Sys_TakePic_FilterTopNum), TopNum, Filter);

        public DataTable Sys_TakePicWork_Filter(string Filter)
            => Table(nameof(Sys_TakePicWork_Filter), Filter);

        public DataTable Sys_TakePicWorkDetail_Filter(string Filter)
            => Table(nameof(Sys_TakePicWorkDetail_Filter), Filter);

        public void Sys_User_Base_Delete(string UserCode)
            => Exec(nameof(Sys_User_Base_Delete), UserCode);

        public DataTable Sys_User_Base_Filter(ref DBComTables.Sys.TbSysUser row)
            => Table(nameof(Sys_User_Base_Filter), row);

        /// <summary>
        /// IsCheckOld is an int and is forwarded as is. No branching on it happens here, so whether
        /// the old password is checked is left to the helper.
        /// </summary>
        public void Sys_User_ChanagePWD(string UserCode, string OldPassWord, string NewPassWord, int IsCheckOld, string Webpwd)
            => Exec(nameof(Sys_User_ChanagePWD), UserCode, OldPassWord, NewPassWord, IsCheckOld, Webpwd);

        /// <summary>
        /// Unlike the organ checks above, the Exists result is returned without negation, so true
        /// means Exists reported a match for EmployeeCode and OldEmployeeCode.
        /// </summary>
        public bool Sys_User_CheckEmployeeCode(string EmployeeCode, string OldEmployeeCode)
            => Exists(nameof(Sys_User_CheckEmployeeCode), EmployeeCode, OldEmployeeCode);

        /// <summary>
        /// Same un-negated polarity as Sys_User_CheckEmployeeCode, with Code then OldLoginCode as
        /// the arguments.
        /// </summary>
        public bool Sys_User_CheckLoginCode(string Code, string OldLoginCode)
            => Exists(nameof(Sys_User_CheckLoginCode), Code, OldLoginCode);

        public DataTable Sys_User_Filter(string Oausersql)
            => Table(nameof(Sys_User_Filter), Oausersql);

        /// <summary>
        /// Deletes by UserRoleCode, whereas Sys_UserRole_Base_DeleteMain below is keyed by
        /// UserCode. The two take different identifiers.
        /// </summary>
        public void Sys_UserRole_Base_Delete(string UserRoleCode)
            => Exec(nameof(Sys_UserRole_Base_Delete), UserRoleCode);

        public void Sys_UserRole_Base_DeleteMain(string UserCode)
            => Exec(nameof(Sys_UserRole_Base_DeleteMain), UserCode);

        public DataTable Sys_UserRole_Base_Filter(ref DBComTables.Sys.TbSysUserRole row)
            => Table(nameof(Sys_UserRole_Base_Filter), row);

        /// <summary>
        /// The only row-taking method here without ref, so the caller's variable stays untouched by
        /// construction.
        /// </summary>
        public void Sys_UserRole_Base_Insert(DBComTables.Sys.TbSysUserRole row)
            => Exec(nameof(Sys_UserRole_Base_Insert), row);

        public DataTable System_Affiche_FilterTopInfo(string FilterString)
            => Table(nameof(System_Affiche_FilterTopInfo), FilterString);

        public DataTable System_BankData_Base_Filter(ref DBComTables.ScanName.TbSystemBankData row)
            => Table(nameof(System_BankData_Base_Filter), row);

        public DataTable System_BankInfo_Base_Filter(ref DBComTables.ScanName.TbSystemBankInfo row)
            => Table(nameof(System_BankInfo_Base_Filter), row);

        public void System_BankRecord_Base_Delete(long SurrID)
            => Exec(nameof(System_BankRecord_Base_Delete), SurrID);

        public DataTable System_Community_Base_Filter(ref DBComTables.BackSys.TbSystemCommunity row)
            => Table(nameof(System_Community_Base_Filter), row);

        public DataTable System_Corp_Base_Filter(ref DBComTables.Corp.TbSystemCorp row)
            => Table(nameof(System_Corp_Base_Filter), row);

        public void System_Corp_Base_Insert(ref DBComTables.Corp.TbSystemCorp row)
            => Exec(nameof(System_Corp_Base_Insert), row);

        public void System_Corp_Base_Update(ref DBComTables.Corp.TbSystemCorp row)
            => Exec(nameof(System_Corp_Base_Update), row);

        /// <summary>
        /// Takes just two values, the code and the new password, while the user password change
        /// above passes five.
        /// </summary>
        public void System_Corp_ChanagePWD(string Code, string NewPassWord)
            => Exec(nameof(System_Corp_ChanagePWD), Code, NewPassWord);

        public DataTable System_SmsAccount_Base_Filter(ref DBComTables.BackSys.TbSystemSmsAccount row)
            => Table(nameof(System_SmsAccount_Base_Filter), row);

        public DataTable System_Street_Base_Filter(ref DBComTables.BackSys.TbSystemStreet row)
            => Table(nameof(System_Street_Base_Filter), row);

        /// <summary>
        /// CommID is an int here, followed by RepName. Both reach Table in that order.
        /// </summary>
        public DataTable System_UseRep_ListFilter(int CommID, string RepName)
            => Table(nameof(System_UseRep_ListFilter), CommID, RepName);
    }
}
