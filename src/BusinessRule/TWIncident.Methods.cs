/*
 * Exposes the incident-handling database calls as one-line wrappers, each passing its own name,
 * produced by nameof, and then its arguments in declaration order to one of three helpers. Exec is
 * used where the method returns nothing. Table is used where a DataTable comes back. Page is used
 * for paged lists and also fills a page count and a total count through out arguments. Because the
 * name string comes from nameof, renaming any method here changes the name the helper receives,
 * even though every caller still compiles. These methods keep no state of their own.
 */
using System;
using System.Data;

namespace BusinessRule
{
    // TWIncident：报事处理各方法（存储过程名见 ProcRule）
    public partial class TWIncident
    {
        /// <summary>
        /// The row is passed on without ref, so the helper receives the caller's current value but
        /// cannot assign a new one to the caller's variable. This holds for every ref row in this
        /// class.
        /// </summary>
        public void CompensateInsert(ref DBComTables.Incident.TbIncidentCompensate row)
            => Exec(nameof(CompensateInsert), row);

        public void CompensateTaskInsert(ref DBComTables.Incident.TbIncidentCompensateTask row)
            => Exec(nameof(CompensateTaskInsert), row);

        public void CompensateUpdate(ref DBComTables.Incident.TbIncidentCompensate row)
            => Exec(nameof(CompensateUpdate), row);

        /// <summary>
        /// Page fills PageCount and Counts through out, and the caller reads them back after the
        /// call. PageIndex and PageSize go through as given, with no range check here, so 0 or
        /// negative values reach the helper unchanged.
        /// </summary>
        public DataTable Contract_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(Contract_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        /// <summary>
        /// A delete is keyed by one code string, passed through untouched. A null or empty code
        /// reaches the helper as it is.
        /// </summary>
        public void ContractBuild_Delete(string ContractCode)
            => Exec(nameof(ContractBuild_Delete), ContractCode);

        public void ContractBuildInsert(ref DBComTables.Incident.TbIncidentContractBuild row)
            => Exec(nameof(ContractBuildInsert), row);

        public void ContractDelete(string ContractCode)
            => Exec(nameof(ContractDelete), ContractCode);

        public void ContractInsert(ref DBComTables.Incident.TbIncidentContract row)
            => Exec(nameof(ContractInsert), row);

        public void ContractReasonInsert(ref DBComTables.Incident.TbIncidentContractReason row)
            => Exec(nameof(ContractReasonInsert), row);

        public void ContractUpdate(ref DBComTables.Incident.TbIncidentContract row)
            => Exec(nameof(ContractUpdate), row);

        /// <summary>
        /// Like ContractDelete, its only argument is a string named ContractCode. The two calls
        /// differ only in the name the helper receives.
        /// </summary>
        public void Incident_Delete(string ContractCode)
            => Exec(nameof(Incident_Delete), ContractCode);

        /// <summary>
        /// Ten string filters go through by position. Swapping two parameters here changes which
        /// value the helper sees in each slot, and callers still compile. All date bounds stay
        /// strings and are neither parsed nor checked here.
        /// </summary>
        public DataTable Incident_Report_Profeesion(string CommID, string RoomType, string TaskType, string JieguanStartDate, string JieguanEndDate, string IncidentStartDate, string IncidentEndDate, string FilshStartDate, string FilshEndDate, string ProfessionType)
            => Table(nameof(Incident_Report_Profeesion), CommID, RoomType, TaskType, JieguanStartDate, JieguanEndDate, IncidentStartDate, IncidentEndDate, FilshStartDate, FilshEndDate, ProfessionType);

        /// <summary>
        /// Has three start/end pairs, named This, ThisYear and All, plus a pay-state name and two
        /// reason codes. Empty strings are passed on as they are.
        /// </summary>
        public DataTable Incident_Report_ProfeesionA(string ReasonType, string ThisStartDate, string ThisEndDate, string ThisYearStartDate, string ThisYearEndDate, string AllStartDate, string AllEndDate, string PayStateName, string BigReasonCode, string SmallReasonCode)
            => Table(nameof(Incident_Report_ProfeesionA), ReasonType, ThisStartDate, ThisEndDate, ThisYearStartDate, ThisYearEndDate, AllStartDate, AllEndDate, PayStateName, BigReasonCode, SmallReasonCode);

        /// <summary>
        /// CommIDs is a single string, so any list of communities arrives already formatted by the
        /// caller.
        /// </summary>
        public DataTable Incident_Report_ProfeesionB(string CommIDs, string TongjiType, string ReasonType, string TaskStartDate, string TaskEndDate, string PayStateName, string BigReasonCode, string SmallReasonCode)
            => Table(nameof(Incident_Report_ProfeesionB), CommIDs, TongjiType, ReasonType, TaskStartDate, TaskEndDate, PayStateName, BigReasonCode, SmallReasonCode);

        public DataTable Incident_Stat(string CommID, string RoomTypeList, string JGStartDate, string JGEndDate, string BSStartDate, string BSEndDate, string WJStartDate, string WJEndDate)
            => Table(nameof(Incident_Stat), CommID, RoomTypeList, JGStartDate, JGEndDate, BSStartDate, BSEndDate, WJStartDate, WJEndDate);

        /// <summary>
        /// Incident_Stat and Incident_Stat1 share one parameter list and differ only in the name
        /// passed to Table, so the same arguments fit either.
        /// </summary>
        public DataTable Incident_Stat1(string CommID, string RoomTypeList, string JGStartDate, string JGEndDate, string BSStartDate, string BSEndDate, string WJStartDate, string WJEndDate)
            => Table(nameof(Incident_Stat1), CommID, RoomTypeList, JGStartDate, JGEndDate, BSStartDate, BSEndDate, WJStartDate, WJEndDate);

        public DataTable Incident_Stat10(string CommID, string StartDate, string EndDate)
            => Table(nameof(Incident_Stat10), CommID, StartDate, EndDate);

        public DataTable Incident_Stat11(string StartDate, string EndDate, string YearStartDate, string YearEndDate, string AllStartDate, string AllEndDate, string PayStateName)
            => Table(nameof(Incident_Stat11), StartDate, EndDate, YearStartDate, YearEndDate, AllStartDate, AllEndDate, PayStateName);

        public DataTable Incident_Stat12(string StartDate, string EndDate, string MonthStartDate, string MonthEndDate, string YearStartDate, string YearEndDate, string AllStartDate, string AllEndDate, string PayStateName)
            => Table(nameof(Incident_Stat12), StartDate, EndDate, MonthStartDate, MonthEndDate, YearStartDate, YearEndDate, AllStartDate, AllEndDate, PayStateName);

        public DataTable Incident_Stat13(string StartDate, string EndDate, string CompleteStartDate, string CompleteEndDate, string ReturnStartDate, string ReturnEndDate)
            => Table(nameof(Incident_Stat13), StartDate, EndDate, CompleteStartDate, CompleteEndDate, ReturnStartDate, ReturnEndDate);

        public DataTable Incident_Stat14(string StartDate, string EndDate, string PayStateName)
            => Table(nameof(Incident_Stat14), StartDate, EndDate, PayStateName);

        public DataTable Incident_Stat15(string StartDate, string EndDate, string PayStateName)
            => Table(nameof(Incident_Stat15), StartDate, EndDate, PayStateName);

        public DataTable Incident_Stat3(string JFStartDate, string JFEndDate, string CommID, string JGStartDate, string JGEndDate)
            => Table(nameof(Incident_Stat3), JFStartDate, JFEndDate, CommID, JGStartDate, JGEndDate);

        public DataTable Incident_Stat4(string JFStartDate, string JFEndDate, string CommID, string JGStartDate, string JGEndDate)
            => Table(nameof(Incident_Stat4), JFStartDate, JFEndDate, CommID, JGStartDate, JGEndDate);

        /// <summary>
        /// Incident_Stat4_1 and Incident_Stat4_2 take one date string, JGDate, instead of the
        /// start/end pair used by Incident_Stat4.
        /// </summary>
        public DataTable Incident_Stat4_1(string CommID, string JGDate)
            => Table(nameof(Incident_Stat4_1), CommID, JGDate);

        public DataTable Incident_Stat4_2(string CommID, string JGDate)
            => Table(nameof(Incident_Stat4_2), CommID, JGDate);

        public DataTable Incident_Stat5(string StartDate, string EndDate)
            => Table(nameof(Incident_Stat5), StartDate, EndDate);

        public DataTable Incident_Stat6(string StartDate, string EndDate)
            => Table(nameof(Incident_Stat6), StartDate, EndDate);

        public DataTable Incident_Stat6_1(string OrganName, string StartDate, string EndDate, string SmallReasonName, string Type)
            => Table(nameof(Incident_Stat6_1), OrganName, StartDate, EndDate, SmallReasonName, Type);

        public DataTable Incident_Stat7(string StartDate, string EndDate)
            => Table(nameof(Incident_Stat7), StartDate, EndDate);

        public DataTable Incident_Stat7_1(string OrganName, string StartDate, string EndDate, string Type)
            => Table(nameof(Incident_Stat7_1), OrganName, StartDate, EndDate, Type);

        public DataTable Incident_Stat9(string CommID, string StartDate, string EndDate)
            => Table(nameof(Incident_Stat9), CommID, StartDate, EndDate);

        public DataTable Incident_Stat9_1(string CommName, string StartDate, string EndDate)
            => Table(nameof(Incident_Stat9_1), CommName, StartDate, EndDate);

        /// <summary>
        /// The page counters are ref here but go on as out arguments, so the values the caller puts
        /// in are never read. Page must assign both before it can use them, and the caller sees
        /// those new values. FldName is the extra argument that the out-only CutPage methods do not
        /// pass.
        /// </summary>
        public DataTable Incident_Task_CutPageEx(ref int PageCount, ref int Counts, string StrCondition, int PageIndex, int PageSize, string FldName)
            => Page(nameof(Incident_Task_CutPageEx), out PageCount, out Counts, StrCondition, PageIndex, PageSize, FldName);

        /// <summary>
        /// Uses the same ref-to-out counters and the same argument list as Incident_Task_CutPageEx.
        /// The litigation, negotiation and reminders lists below follow it too.
        /// </summary>
        public DataTable Incident_TaskBack_CutPageEx(ref int PageCount, ref int Counts, string StrCondition, int PageIndex, int PageSize, string FldName)
            => Page(nameof(Incident_TaskBack_CutPageEx), out PageCount, out Counts, StrCondition, PageIndex, PageSize, FldName);

        /// <summary>
        /// Takes only TaskCode. Nothing here ties it to Incident_TaskCompany_Insert, so the order
        /// of the two calls is left to the caller.
        /// </summary>
        public void Incident_TaskCompany_DeleteALL(string TaskCode)
            => Exec(nameof(Incident_TaskCompany_DeleteALL), TaskCode);

        /// <summary>
        /// Its row type comes from DBComTables.Business.HM.DBCom, not from DBComTables.Incident
        /// like the other row methods here.
        /// </summary>
        public void Incident_TaskCompany_Insert(ref DBComTables.Business.HM.DBCom.TbIncidentTaskCompany row)
            => Exec(nameof(Incident_TaskCompany_Insert), row);

        public DataTable Incident_TaskLitigation_CutPageEx(ref int PageCount, ref int Counts, string StrCondition, int PageIndex, int PageSize, string FldName)
            => Page(nameof(Incident_TaskLitigation_CutPageEx), out PageCount, out Counts, StrCondition, PageIndex, PageSize, FldName);

        public DataTable Incident_TaskNegotiation_CutPageEx(ref int PageCount, ref int Counts, string StrCondition, int PageIndex, int PageSize, string FldName)
            => Page(nameof(Incident_TaskNegotiation_CutPageEx), out PageCount, out Counts, StrCondition, PageIndex, PageSize, FldName);

        public DataTable Incident_TaskReminders_CutPageEx(ref int PageCount, ref int Counts, string StrCondition, int PageIndex, int PageSize, string FldName)
            => Page(nameof(Incident_TaskReminders_CutPageEx), out PageCount, out Counts, StrCondition, PageIndex, PageSize, FldName);

        /// <summary>
        /// Passes the row to Table and returns that result unchanged. TaskFilter has the same form
        /// for TbIncidentTask.
        /// </summary>
        public DataTable ReceptionFilter(ref DBComTables.Incident.TbIncidentReception row)
            => Table(nameof(ReceptionFilter), row);

        public void ReceptionInsert(ref DBComTables.Incident.TbIncidentReception row)
            => Exec(nameof(ReceptionInsert), row);

        public void ReceptionUpdate(ref DBComTables.Incident.TbIncidentReception row)
            => Exec(nameof(ReceptionUpdate), row);

        /// <summary>
        /// Passes TaskCode and the three complaint values as strings, in the order shown and
        /// without conversion. TaskIsComplaint therefore stays text even when it holds a flag.
        /// </summary>
        public void SaveComplaintSelect(string TaskCode, string TaskIsComplaint, string TaskComplaintNature, string TaskComplaintLevel)
            => Exec(nameof(SaveComplaintSelect), TaskCode, TaskIsComplaint, TaskComplaintNature, TaskComplaintLevel);

        public DataTable TaskFilter(ref DBComTables.Incident.TbIncidentTask row)
            => Table(nameof(TaskFilter), row);

        public void TaskInsert(ref DBComTables.Incident.TbIncidentTask row)
            => Exec(nameof(TaskInsert), row);

        public void TaskProcessInsert(ref DBComTables.Incident.TbIncidentTaskProcess row)
            => Exec(nameof(TaskProcessInsert), row);

        public void TaskProcessUpdate(ref DBComTables.Incident.TbIncidentTaskProcess row)
            => Exec(nameof(TaskProcessUpdate), row);

        public void TaskUpdate(ref DBComTables.Incident.TbIncidentTask row)
            => Exec(nameof(TaskUpdate), row);

        /// <summary>
        /// TaskUpdate and the Back, Distrbution, Prossing, ProssingControl and ProssingFilish
        /// variants all take the same TbIncidentTask row. They differ only in the name Exec
        /// receives, so these spellings must stay as they are unless the receiving names change
        /// too.
        /// </summary>
        public void TaskUpdateBack(ref DBComTables.Incident.TbIncidentTask row)
            => Exec(nameof(TaskUpdateBack), row);

        public void TaskUpdateDistrbution(ref DBComTables.Incident.TbIncidentTask row)
            => Exec(nameof(TaskUpdateDistrbution), row);

        public void TaskUpdateProssing(ref DBComTables.Incident.TbIncidentTask row)
            => Exec(nameof(TaskUpdateProssing), row);

        public void TaskUpdateProssingControl(ref DBComTables.Incident.TbIncidentTask row)
            => Exec(nameof(TaskUpdateProssingControl), row);

        public void TaskUpdateProssingFilish(ref DBComTables.Incident.TbIncidentTask row)
            => Exec(nameof(TaskUpdateProssingFilish), row);

        /// <summary>
        /// Has the same out-only paging shape as Contract_CutPage, without FldName.
        /// </summary>
        public DataTable ThreeCompany_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(ThreeCompany_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void ThreeCompanyDelete(string ThreeCompanyCode)
            => Exec(nameof(ThreeCompanyDelete), ThreeCompanyCode);

        public void ThreeCompanyInsert(ref DBComTables.Incident.TbIncidentThreeCompany row)
            => Exec(nameof(ThreeCompanyInsert), row);

        public void ThreeCompanyUpdate(ref DBComTables.Incident.TbIncidentThreeCompany row)
            => Exec(nameof(ThreeCompanyUpdate), row);

        /// <summary>
        /// The Usual methods mirror the ThreeCompany set: a paged list, a delete by one code, and
        /// an insert and an update by row.
        /// </summary>
        public DataTable Usual_CutPage(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize)
            => Page(nameof(Usual_CutPage), out PageCount, out Counts, StrCondition, PageIndex, PageSize);

        public void UsualDelete(string UsualCode)
            => Exec(nameof(UsualDelete), UsualCode);

        public void UsualInsert(ref DBComTables.Incident.TbIncidentUsual row)
            => Exec(nameof(UsualInsert), row);

        public void UsualUpdate(ref DBComTables.Incident.TbIncidentUsual row)
            => Exec(nameof(UsualUpdate), row);
    }
}
