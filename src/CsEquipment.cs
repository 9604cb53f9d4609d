/*
 * Dispatches named operations for the equipment module. Operate takes an operation name and a
 * DataTable of parameters, reads only its first row, and hands that row to the handler chosen by
 * name; the handler's string becomes the response. Most handlers here follow the same path: they
 * read optional columns from the row, build a SQL filter string from them, query through
 * BaseGetData, DbHelperSQLP or a business-layer class, and return JSON shaped for an EasyUI grid
 * or tree. A few cases run their queries inline: a dictionary lookup by id, a paged list of
 * equipment files, a soft delete of one file, and an app-side file list that reads through a
 * connection chosen by community. A name that matches no case returns an empty string.
 */
using System;
using System.Linq;
using System.Text;
using ELBELIA.DBUtility;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using ELBELIA.BLL;
using ELBELIA.BLL.Eq;
using ELBELIA.BLL.HSPR;
using ELBELIA.Model.Eq;
using System.Web.Security;
using ELBELIA.BLL.Sys;

namespace Libraries
{
    public partial class CsEquipment :PubInfo
    {
        /// <summary>
        /// Data.Rows[0] is read before the switch, so a table with no rows throws for every
        /// operation name, including unknown ones. Each case either calls a handler with that row
        /// or queries inline, and its string becomes the return value.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            // Starts empty, so the default branch, which assigns nothing, makes Operate return an
            // empty string for an unrecognised operation.
            string ReStr = "";
            EasyUiTree uT = new EasyUiTree();
            DataSet ds = new DataSet();
            // Only the first row is used; any further rows in Data are ignored by every case in
            // this switch.
            DataRow dr = Data.Rows[0];
            // These locals are declared before the switch because all case sections of a C# switch
            // share one scope; only the inline cases near the end assign them, and each case that
            // uses one assigns it before use.
            DataTable dt;
            string strWhere;
            string wheres;
            DataSet ds2;
            // C# string switches compare names exactly and case-sensitively, so a caller must send
            // the label's spelling as it stands, for example DelAdutiSeting or
            // GetEpquipmentReportList.
            switch (OpType)
            {
                case "SaveAuditSet":
                    ReStr = SaveAuditSet(dr);
                    break;
                case "GetAuditSetDetail":
                    ReStr = GetAuditSetDetail(dr);
                    break;
                case "DelAdutiSeting":
                    ReStr = DelAdutiSeting(dr);
                    break;
                case "GetAuditSetList":
                    ReStr = GetAuditSetList(dr);
                    break;
                case "GetDictionaryList":
                    ReStr = GetDictionaryList(dr);
                    break;
                case "GetDictionaryById":
                    // The Id value goes through AppGlobal.ChkStr before it is placed between
                    // quotes in the filter. Only the first table of the result is used.
                    dt = B_Dictionary.GetList("Id='" + AppGlobal.ChkStr(dr["Id"].ToString()) + "'").Tables[0];
                    // This case returns plain table JSON from FromDataTable, not the paged EasyUI
                    // grid format that the file-list cases below produce.
                    ReStr = JSONHelper.FromDataTable(dt);
                    break;
                case "SaveDictionary":
                    ReStr = SaveDictionary(dr);
                    break;
                case "DelDictionary":
                    ReStr = DelDictionary(dr);
                    break;
                case "GetMaxSort":
                    ReStr = GetMaxSort(dr);
                    break;
                case "BindDictionary":
                    ReStr = BindDictionary(dr);
                    break;
                case "GetRankEasyUiTree":
                    ReStr = GetRankEasyUiTree(dr);
                    break;
                case "SaveRank":
                    ReStr = SaveRank(dr);
                    break;
                case "DelRank":
                    ReStr = DelRank(dr);
                    break;
                case "GetSystem":
                    ReStr = GetSystem(dr);
                    break;
                case "GetRankList":
                    ReStr = GetRankList(dr);
                    break;
                case "SaveParameterSetting":
                    ReStr = SaveParameterSetting(dr);
                    break;
                case "GetParameterSettingList":
                    ReStr = GetParameterSettingList(dr);
                    break;
                case "GetParameterDetail":
                    ReStr = GetParameterDetail(dr);
                    break;
                case "DelParameterSetting":
                    ReStr = DelParameterSetting(dr);
                    break;
                case "CheckParameterSetting":
                    ReStr = CheckParameterSetting(dr);
                    break;
                case "GetInspectionStandardList":
                    ReStr = GetInspectionStandardList(dr);
                    break;
                case "GetInspectionStandardById":
                    ReStr = GetInspectionStandardById(dr);
                    break;
                case "SaveInspectionStandard":
                    ReStr = SaveInspectionStandard(dr);
                    break;
                case "DelInspectionStandard":
                    ReStr = DelInspectionStandard(dr);
                    break;
                case "GetInspectionStandardDetailList":
                    ReStr = GetInspectionStandardDetailList(dr);
                    break;
                case "GetInspectionStandardDetailById":
                    ReStr = GetInspectionStandardDetailById(dr);
                    break;
                case "SaveInspectionStandardDetail":
                    ReStr = SaveInspectionStandardDetail(dr);
                    break;
                case "DelInspectionStandardDetail":
                    ReStr = DelInspectionStandardDetail(dr);
                    break;
                case "GetSysSpace":
                    ReStr = GetSysSpace(dr);
                    break;
                case "GetInspectionStandardSpaceList":
                    ReStr = GetInspectionStandardSpaceList(dr);
                    break;
                case "GetInspectionStandardSpaceById":
                    ReStr = GetInspectionStandardSpaceById(dr);
                    break;
                case "SaveInspectionStandardSpace":
                    ReStr = SaveInspectionStandardSpace(dr);
                    break;
                case "CanDelInspectionStandardSpace":
                    ReStr = CanDelInspectionStandardSpace(dr);
                    break;
                case "DelInspectionStandardSpace":
                    ReStr = DelInspectionStandardSpace(dr);
                    break;
                case "GetInspectionStandardDetailSpaceList":
                    ReStr = GetInspectionStandardDetailSpaceList(dr);
                    break;
                case "GetInspectionStandardDetailSpaceById":
                    ReStr = GetInspectionStandardDetailSpaceById(dr);
                    break;
                case "SaveInspectionStandardDetailSpace":
                    ReStr = SaveInspectionStandardDetailSpace(dr);
                    break;
                case "DelInspectionStandardDetailSpace":
                    ReStr = DelInspectionStandardDetailSpace(dr);
                    break;
                case "GetMaintenanceStandardList":
                    ReStr = GetMaintenanceStandardList(dr);
                    break;
                case "GetMaintenanceStandardById":
                    ReStr = GetMaintenanceStandardById(dr);
                    break;
                case "SaveMaintenanceStandard":
                    ReStr = SaveMaintenanceStandard(dr);
                    break;
                case "DelMaintenanceStandard":
                    ReStr = DelMaintenanceStandard(dr);
                    break;
                case "GetMaintenanceStandardDetailList":
                    ReStr = GetMaintenanceStandardDetailList(dr);
                    break;
                case "GetMaintenanceStandardDetailById":
                    ReStr = GetMaintenanceStandardDetailById(dr);
                    break;
                case "SaveMaintenanceStandardDetail":
                    ReStr = SaveMaintenanceStandardDetail(dr);
                    break;
                case "DelMaintenanceStandardDetail":
                    ReStr = DelMaintenanceStandardDetail(dr);
                    break;
                case "GetMaintenanceStandardSpaceList":
                    ReStr = GetMaintenanceStandardSpaceList(dr);
                    break;
                case "GetMaintenanceStandardSpaceById":
                    ReStr = GetMaintenanceStandardSpaceById(dr);
                    break;
                case "SaveMaintenanceStandardSpace":
                    ReStr = SaveMaintenanceStandardSpace(dr);
                    break;
                case "CanDelMaintenanceStandardSpace":
                    ReStr = CanDelMaintenanceStandardSpace(dr);
                    break;
                case "DelMaintenanceStandardSpace":
                    ReStr = DelMaintenanceStandardSpace(dr);
                    break;
                case "GetMaintenanceStandardDetailSpaceList":
                    ReStr = GetMaintenanceStandardDetailSpaceList(dr);
                    break;
                case "GetMaintenanceStandardDetailSpaceById":
                    ReStr = GetMaintenanceStandardDetailSpaceById(dr);
                    break;
                case "SaveMaintenanceStandardDetailSpace":
                    ReStr = SaveMaintenanceStandardDetailSpace(dr);
                    break;
                case "DelMaintenanceStandardDetailSpace":
                    ReStr = DelMaintenanceStandardDetailSpace(dr);
                    break;
                case "GetListToDataGridSpace":
                    ReStr = GetListToDataGridSpace(dr);
                    break;
                case "GetListSpace":
                    ReStr = GetListSpace(dr);
                    break;
                case "GetModelSpace":
                    ReStr = GetModelSpace(dr);
                    break;
                case "GetIsSortRepeatSpace":
                    // This is the only dispatch here that passes a second argument; the constant 0
                    // is passed as it stands.
                    ReStr = GetIsSortRepeatSpace(dr, 0);
                    break;
                case "SaveSpace":
                    ReStr = SaveSpace(dr);
                    break;
                case "DelSpace":
                    ReStr = DelSpace(dr);
                    break;
                case "CanDelSpace":
                    ReStr = CanDelSpace(dr);
                    break;
                case "GetEquipmentList":
                    ReStr = GetEquipmentList(dr);
                    break;
                case "SaveEquipmentInformation":
                    ReStr = SaveEquipmentInformation(dr);
                    break;
                case "DelEquipmentInformation":
                    ReStr = DelEquipmentInformation(dr);
                    break;
                case "GetEquipmentInformationById":
                    ReStr = GetEquipmentInformationById(dr);
                    break;
                case "GetEquipmentParameterSetting":
                    ReStr = GetEquipmentParameterSetting(dr);
                    break;
                case "SaveEquipmentParameter":
                    ReStr = SaveEquipmentParameter(dr);
                    break;
                case "GetEquipmentEInformationList":
                    ReStr = GetEquipmentEInformationList(dr);
                    break;
                case "DelEquipmentEInformation":
                    ReStr = DelEquipmentEInformation(dr);
                    break;
                case "SaveEquipmentEInformation":
                    ReStr = SaveEquipmentEInformation(dr);
                    break;
                case "GetEquipmentEInformationById":
                    ReStr = GetEquipmentEInformationById(dr);
                    break;
                case "GetEquipmentAccessoriesCardList":
                    ReStr = GetEquipmentAccessoriesCardList(dr);
                    break;
                case "DelEquipmentAccessoriesCard":
                    ReStr = DelEquipmentAccessoriesCard(dr);
                    break;
                case "SaveEquipmentAccessoriesCard":
                    ReStr = SaveEquipmentAccessoriesCard(dr);
                    break;
                case "GetEquipmentAccessoriesCardById":
                    ReStr = GetEquipmentAccessoriesCardById(dr);
                    break;
                case "GetEquipmentEventChronicleList":
                    ReStr = GetEquipmentEventChronicleList(dr);
                    break;
                case "DelEquipmentEventChronicle":
                    ReStr = DelEquipmentEventChronicle(dr);
                    break;
                case "SaveEquipmentEventChronicle":
                    ReStr = SaveEquipmentEventChronicle(dr);
                    break;
                case "GetEquipmentEventChronicleById":
                    ReStr = GetEquipmentEventChronicleById(dr);
                    break;
                case "EquipmentApprovalRecordList":
                    ReStr = EquipmentApprovalRecordList(dr);
                    break;
                case "EquipmentInspectionRecordList":
                    ReStr = EquipmentInspectionRecordList(dr);
                    break;
                case "EquipmentMaintenanceRecordList":
                    ReStr = EquipmentMaintenanceRecordList(dr);
                    break;
                case "EquipmentIncidentRecordList":
                    ReStr = EquipmentIncidentRecordList(dr);
                    break;
                case "GetEquipmentExternalMaintenance":
                    ReStr = GetEquipmentExternalMaintenance(dr);
                    break;
                case "SaveEquipmentExternalMaintenance":
                    ReStr = SaveEquipmentExternalMaintenance(dr);
                    break;
                case "GetEquipmentJoinExternalMaintenance":
                    ReStr = GetEquipmentJoinExternalMaintenance(dr);
                    break;
                case "DelExternalMaintenance":
                    ReStr = DelExternalMaintenance(dr);
                    break;
                case "GetEquipmentStatusList":
                    ReStr = GetEquipmentStatusList(dr);
                    break;
                case "DelEquipmentStatus":
                    ReStr = DelEquipmentStatus(dr);
                    break;
                case "SaveEquipmentStatus":
                    ReStr = SaveEquipmentStatus(dr);
                    break;
                case "SaveYearAssessmentRecord":
                    ReStr = SaveYearAssessmentRecord(dr);
                    break;
                case "DelYearAssessmentRecord":
                    ReStr = DelYearAssessmentRecord(dr);
                    break;
                case "GetYearAssessmentRecordList":
                    ReStr = GetYearAssessmentRecordList(dr);
                    break;
                case "GetEquipmentTransactionList":
                    ReStr = GetEquipmentTransactionList(dr);
                    break;
                case "DeleteEquipmentChange":
                    ReStr = DeleteEquipmentChange(dr);
                    break;
                case "GetPlanMaxSort_Inspection":
                    ReStr = GetPlanMaxSort_Inspection(dr);
                    break;
                case "SavePlan_Inspection":
                    ReStr = SavePlan_Inspection(dr);
                    break;
                case "GetPlan_Inspection":
                    ReStr = GetPlan_Inspection(dr);
                    break;
                case "DelPlan_Inspection":
                    ReStr = DelPlan_Inspection(dr);
                    break;
                case "EnablePlan_Inspection":
                    ReStr = EnablePlan_Inspection(dr);
                    break;
                case "ExaminePlan_Inspection":
                    ReStr = ExaminePlan_Inspection(dr);
                    break;
                case "CheckPassPlan_Inspection":
                    ReStr = CheckPassPlan_Inspection(dr);
                    break;
                case "GetPlan_Audit_Inspection":
                    ReStr = GetPlan_Audit_Inspection(dr);
                    break;
                case "BindSysSpaceId_Inspection":
                    ReStr = BindSysSpaceId_Inspection(dr);
                    break;
                case "GetPlanDetail_Inspection":
                    ReStr = GetPlanDetail_Inspection(dr);
                    break;
                case "SelectEquipmentByPlanId_Inspection":
                    ReStr = SelectEquipmentByPlanId_Inspection(dr);
                    break;
                case "PlanGetStandardList_Inspection":
                    ReStr = PlanGetStandardList_Inspection(dr);
                    break;
                case "SavePlanDetail_Inspection":
                    ReStr = SavePlanDetail_Inspection(dr);
                    break;
                case "EditPlanDetail_Inspection":
                    ReStr = EditPlanDetail_Inspection(dr);
                    break;
                case "GetPlanDetailById_Inspection":
                    ReStr = GetPlanDetailById_Inspection(dr);
                    break;
                case "DelPlanDetail_Inspection":
                    ReStr = DelPlanDetail_Inspection(dr);
                    break;
                case "GetPlanDetail_Inspection_Space":
                    ReStr = GetPlanDetail_Inspection_Space(dr);
                    break;
                case "DelPlanDetail_Inspection_Space":
                    ReStr = DelPlanDetail_Inspection_Space(dr);
                    break;
                case "AddPlanDetail_Inspection_Space":
                    ReStr = AddPlanDetail_Inspection_Space(dr);
                    break;
                case "EditPlanDetail_Inspection_Space":
                    ReStr = EditPlanDetail_Inspection_Space(dr);
                    break;
                case "GetPlanDetailById_Inspection_Space":
                    ReStr = GetPlanDetailById_Inspection_Space(dr);
                    break;
                case "GenerationGetPlan_Inspection":
                    ReStr = GenerationGetPlan_Inspection(dr);
                    break;
                case "StartTask_Inspection":
                    ReStr = StartTask_Inspection(dr);
                    break;
                case "TakeProgress_Inspection":
                    ReStr = TakeProgress_Inspection(dr);
                    break;
                case "GeneratingTaskProduceCount_Inspection":
                    ReStr = GeneratingTaskProduceCount_Inspection(dr);
                    break;
                case "GetTaskTempProblem_Inspection":
                    ReStr = GetTaskTempProblem_Inspection(dr);
                    break;
                case "GetTaskProduceList_Inspection":
                    ReStr = GetTaskProduceList_Inspection(dr);
                    break;
                case "GetTaskProduceCommList_Inspection":
                    ReStr = GetTaskProduceCommList_Inspection(dr);
                    break;
                case "GetPlanGenerationDetailsList_Inspection":
                    ReStr = GetPlanGenerationDetailsList_Inspection(dr);
                    break;
                case "IsTaskDid_Inspection":
                    ReStr = IsTaskDid_Inspection(dr);
                    break;
                case "DelTask_Inspection":
                    ReStr = DelTask_Inspection(dr);
                    break;
                case "IsTaskProduceImplement_Inspection":
                    ReStr = IsTaskProduceImplement_Inspection(dr);
                    break;
                case "DelTaskProduce_Inspection":
                    ReStr = DelTaskProduce_Inspection(dr);
                    break;
                case "TemporaryPlanGeneration_Inspection":
                    ReStr = TemporaryPlanGeneration_Inspection(dr);
                    break;
                case "SelTaskMaintenanceEdit_Inspection":
                    ReStr = SelTaskMaintenanceEdit_Inspection(dr);
                    break;
                case "SaveTaskMaintenanceEdit_Inspection":
                    ReStr = SaveTaskMaintenanceEdit_Inspection(dr);
                    break;
                case "GetTaskMaintenanceEditHistory_Inspection":
                    ReStr = GetTaskMaintenanceEditHistory_Inspection(dr);
                    break;
                case "DelTaskMaintenance_Inspection":
                    ReStr = DelTaskMaintenance_Inspection(dr);
                    break;
                case "SaveTaskMaintenanceClose_Inspection":
                    ReStr = SaveTaskMaintenanceClose_Inspection(dr);
                    break;
                case "GetTaskFollowUpList_Inspection":
                    ReStr = GetTaskFollowUpList_Inspection(dr);
                    break;
                case "GetTaskFollowUpEquipmentList_Inspection":
                    ReStr = GetTaskFollowUpEquipmentList_Inspection(dr);
                    break;
                case "GetTaskEquipmentLine_Inspection":
                    ReStr = GetTaskEquipmentLine_Inspection(dr);
                    break;
                case "TaskEquipmentIncidentList_Inspection":
                    ReStr = TaskEquipmentIncidentList_Inspection(dr);
                    break;
                case "GetTaskFollowUpSpaceList_Inspection":
                    ReStr = GetTaskFollowUpSpaceList_Inspection(dr);
                    break;
                case "GetTaskSpaceLine_Inspection":
                    ReStr = GetTaskSpaceLine_Inspection(dr);
                    break;
                case "GetPlanMaxSort_Maintenance":
                    ReStr = GetPlanMaxSort_Maintenance(dr);
                    break;
                case "SavePlan_Maintenance":
                    ReStr = SavePlan_Maintenance(dr);
                    break;
                case "GetPlan_Maintenance":
                    ReStr = GetPlan_Maintenance(dr);
                    break;
                case "DelPlan_Maintenance":
                    ReStr = DelPlan_Maintenance(dr);
                    break;
                case "EnablePlan_Maintenance":
                    ReStr = EnablePlan_Maintenance(dr);
                    break;
                case "ExaminePlan_Maintenance":
                    ReStr = ExaminePlan_Maintenance(dr);
                    break;
                case "CheckPassPlan_Maintenance":
                    ReStr = CheckPassPlan_Maintenance(dr);
                    break;
                case "GetPlan_Audit_Maintenance":
                    ReStr = GetPlan_Audit_Maintenance(dr);
                    break;
                case "BindSysSpaceId_Maintenance":
                    ReStr = BindSysSpaceId_Maintenance(dr);
                    break;
                case "GetPlanDetail_Maintenance":
                    ReStr = GetPlanDetail_Maintenance(dr);
                    break;
                case "SelectEquipmentByPlanId_Maintenance":
                    ReStr = SelectEquipmentByPlanId_Maintenance(dr);
                    break;
                case "PlanGetStandardList_Maintenance":
                    ReStr = PlanGetStandardList_Maintenance(dr);
                    break;
                case "SavePlanDetail_Maintenance":
                    ReStr = SavePlanDetail_Maintenance(dr);
                    break;
                case "EditPlanDetail_Maintenance":
                    ReStr = EditPlanDetail_Maintenance(dr);
                    break;
                case "GetPlanDetailById_Maintenance":
                    ReStr = GetPlanDetailById_Maintenance(dr);
                    break;
                case "DelPlanDetail_Maintenance":
                    ReStr = DelPlanDetail_Maintenance(dr);
                    break;
                case "GetPlanDetail_Maintenance_Space":
                    ReStr = GetPlanDetail_Maintenance_Space(dr);
                    break;
                case "DelPlanDetail_Maintenance_Space":
                    ReStr = DelPlanDetail_Maintenance_Space(dr);
                    break;
                case "AddPlanDetail_Maintenance_Space":
                    ReStr = AddPlanDetail_Maintenance_Space(dr);
                    break;
                case "EditPlanDetail_Maintenance_Space":
                    ReStr = EditPlanDetail_Maintenance_Space(dr);
                    break;
                case "GetPlanDetailById_Maintenance_Space":
                    ReStr = GetPlanDetailById_Maintenance_Space(dr);
                    break;
                case "GenerationGetPlan_Maintenance":
                    ReStr = GenerationGetPlan_Maintenance(dr);
                    break;
                case "StartTask_Maintenance":
                    ReStr = StartTask_Maintenance(dr);
                    break;
                case "TakeProgress_Maintenance":
                    ReStr = TakeProgress_Maintenance(dr);
                    break;
                case "GeneratingTaskProduceCount_Maintenance":
                    ReStr = GeneratingTaskProduceCount_Maintenance(dr);
                    break;
                case "GetTaskTempProblem_Maintenance":
                    ReStr = GetTaskTempProblem_Maintenance(dr);
                    break;
                case "GetTaskProduceList_Maintenance":
                    ReStr = GetTaskProduceList_Maintenance(dr);
                    break;
                case "GetTaskProduceCommList_Maintenance":
                    ReStr = GetTaskProduceCommList_Maintenance(dr);
                    break;
                case "GetPlanGenerationDetailsList_Maintenance":
                    ReStr = GetPlanGenerationDetailsList_Maintenance(dr);
                    break;
                case "IsTaskDid_Maintenance":
                    ReStr = IsTaskDid_Maintenance(dr);
                    break;
                case "DelTask_Maintenance":
                    ReStr = DelTask_Maintenance(dr);
                    break;
                case "IsTaskProduceImplement_Maintenance":
                    ReStr = IsTaskProduceImplement_Maintenance(dr);
                    break;
                case "DelTaskProduce_Maintenance":
                    ReStr = DelTaskProduce_Maintenance(dr);
                    break;
                case "TemporaryPlanGeneration_Maintenance":
                    ReStr = TemporaryPlanGeneration_Maintenance(dr);
                    break;
                case "SelTaskMaintenanceEdit_Maintenance":
                    ReStr = SelTaskMaintenanceEdit_Maintenance(dr);
                    break;
                case "SaveTaskMaintenanceEdit_Maintenance":
                    ReStr = SaveTaskMaintenanceEdit_Maintenance(dr);
                    break;
                case "GetTaskMaintenanceEditHistory_Maintenance":
                    ReStr = GetTaskMaintenanceEditHistory_Maintenance(dr);
                    break;
                case "TaskMaintenanceCheck_Maintenance":
                    ReStr = TaskMaintenanceCheck_Maintenance(dr);
                    break;
                case "DelTaskMaintenance_Maintenance":
                    ReStr = DelTaskMaintenance_Maintenance(dr);
                    break;
                case "SaveTaskMaintenanceClose_Maintenance":
                    ReStr = SaveTaskMaintenanceClose_Maintenance(dr);
                    break;
                case "SaveTaskMaintenanceCheck_Maintenance":
                    ReStr = SaveTaskMaintenanceCheck_Maintenance(dr);
                    break;
                case "GetTaskFollowUpList_Maintenance":
                    ReStr = GetTaskFollowUpList_Maintenance(dr);
                    break;
                case "GetTaskFollowUpEquipmentList_Maintenance":
                    ReStr = GetTaskFollowUpEquipmentList_Maintenance(dr);
                    break;
                case "GetTaskEquipmentLine_Maintenance":
                    ReStr = GetTaskEquipmentLine_Maintenance(dr);
                    break;
                case "TaskEquipmentIncidentList_Maintenance":
                    ReStr = TaskEquipmentIncidentList_Maintenance(dr);
                    break;
                case "GetTaskFollowUpSpaceList_Maintenance":
                    ReStr = GetTaskFollowUpSpaceList_Maintenance(dr);
                    break;
                case "GetTaskSpaceLine_Maintenance":
                    ReStr = GetTaskSpaceLine_Maintenance(dr);
                    break;

                //EquipmentReport
                case "GetEpquipmentReportList":
                    // From here the cases cover reports and failure-rate and intact-rate
                    // statistics, then user, menu, file, permission and community lookups. Each
                    // takes the same single row.
                    ReStr = GetEpquipmentReportList(dr);
                    break;
                case "GetTaskReport_Inspection":
                    ReStr = GetTaskReport_Inspection(dr);
                    break;
                case "GetTaskReport_Maintenance":
                    ReStr = GetTaskReport_Maintenance(dr);
                    break;
                case "EquipmentFailureRateStatisticsSysList":
                    ReStr = EquipmentFailureRateStatisticsSysList(dr);
                    break;
                case "EquipmentFailureRateStatisticsLevelList":
                    ReStr = EquipmentFailureRateStatisticsLevelList(dr);
                    break;
                case "GetEquipmentIntactRateStatisticsSysList":
                    ReStr = GetEquipmentIntactRateStatisticsSysList(dr);
                    break;
                case "GetEquipmentIntactRateStatisticsLevelList":
                    ReStr = GetEquipmentIntactRateStatisticsLevelList(dr);
                    break;
                case "SelUser":
                    ReStr = SelUser(dr);
                    break;
                case "DepMenuList":
                    ReStr = DepMenuList(dr);
                    break;
                case "GetEquipmentFileList":
                    #region 查询设备图片附件
                    // This soft-delete filter keeps only rows whose IsDelete is NULL or 0; ISNULL
                    // maps NULL to 0. A file marked by the DelEquipmentFile case below has
                    // IsDelete set to 1, so it drops out of this list.
                    strWhere = " AND ISNULL(IsDelete,0) = 0";
                    // KeyId is optional. The filter on it is added only when the column exists and
                    // is non-empty, so without it every file that is not deleted comes back, page
                    // by page.
                    if (dr.Table.Columns.Contains("KeyId") && !string.IsNullOrEmpty(dr["KeyId"].ToString()))
                    {
                        // Doubling single quotes keeps the value inside its quoted SQL literal.
                        // For example, a KeyId of ab'c becomes 'ab''c'.
                        strWhere += string.Format("AND KeyId ='{0}'", dr["KeyId"].ToString().Replace("'", "''"));
                    }
                    // page and rows must both be present and convertible to integers; if a column
                    // is missing or not numeric, the lookup or Convert.ToInt32 throws before any
                    // query runs. Results come from Tb_Eq_EquipmentFile, keyed by Id and ordered
                    // by AddTime with flag 1.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                       strWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()),
                         "AddTime", 1, "Tb_Eq_EquipmentFile", "Id");
                    // The paged DataSet is converted to the EasyUI grid JSON that list screens
                    // consume.
                    ReStr = JSONHelper.ToEasyUiGrid(ds);
                    #endregion
                    break;
                case "DelEquipmentFile":
                    #region
                    // An exception from the update is caught, and its message is returned in place
                    // of "true", so a caller tells success from failure by comparing the result
                    // with "true".
                    try
                    {
                        // If the row has no Id column or the Id is empty, nothing is updated, but
                        // the case still returns "true".
                        if (dr.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(dr["Id"].ToString()))
                        {
                            // This marks the file deleted instead of removing the row. It sets
                            // IsDelete to 1, records the logged-in user code as DelUserId, and
                            // stamps DelTime with the database server's getdate(). The list query
                            // above then excludes the row.
                            string sql = " update Tb_Eq_EquipmentFile set IsDelete=1,DelUserId='" + bp.LoginUserCode + "',DelTime=getdate() where id ='" + dr["Id"].ToString().Replace("'", "''") + "'";
                            // The update runs through a new DbHelperSQLP built on
                            // bp.LoginSQLConnStr; ExecuteSql's return value is not checked, so
                            // updating zero rows still yields "true".
                            new DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(sql);
                        }
                        ReStr = "true";
                    }
                    catch (Exception msg)
                    {
                        ReStr = msg.Message.ToString();
                    }
                    #endregion
                    break;
                case "GetEquipmentFileList_App":
                    #region 查询设备图片附件
                    // The app variant reads through a connection that GetBurstConnection picks
                    // from CommID with the "EQ" and "Read" arguments, not through the login
                    // connection. CommID must be present, otherwise the column lookup throws. The
                    // result is stored in SQLConnStr before querying.
                    SQLConnStr = bp.GetBurstConnection(dr["CommID"].ToString(), "EQ", "Read");
                    // This uses the same soft-delete rule as the desktop list: NULL or 0 in
                    // IsDelete means the file is still listed.
                    wheres = " AND ISNULL(IsDelete,0) = 0";
                    // EquipmentId and TaskId are independent optional filters. With both, a file
                    // must match both; with neither, all files that are not deleted are paged.
                    if (dr.Table.Columns.Contains("EquipmentId") && !string.IsNullOrEmpty(dr["EquipmentId"].ToString()))
                    {
                        wheres += string.Format("AND EquipmentId ='{0}'", dr["EquipmentId"].ToString().Replace("'", "''"));
                    }
                    if (dr.Table.Columns.Contains("TaskId") && !string.IsNullOrEmpty(dr["TaskId"].ToString()))
                    {
                        wheres += string.Format("AND TaskId ='{0}'", dr["TaskId"].ToString().Replace("'", "''"));
                    }
                    // Rows come from Tb_Eq_TaskEquipmentFile, keyed by FileId and ordered by
                    // PhotoTime with flag 1. As in the desktop list, page and rows are required
                    // integers.
                    ds2 = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts,
                        wheres, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()),
                         "PhotoTime", 1, "Tb_Eq_TaskEquipmentFile", "FileId");
                    // The result is converted to EasyUI grid JSON, the same format as the desktop
                    // file list.
                    ReStr = JSONHelper.ToEasyUiGrid(ds2);
                    #endregion
                    break;
                case "SelFunc_Inspection":
                    //针对巡检计划
                    ReStr = SelFunc_Inspection(dr);
                    break;
                case "GetComm":
                    ReStr = GetComm(dr);
                    break;
                case "GetOrganTreeByOrgan":
                    ReStr = GetOrganTreeByOrgan(dr);
                    break;
                case "GetCommRoleList":
                    ReStr = GetCommRoleList(dr);
                    break;
                default:
                    break;
            }
            // The one string every branch produces is returned: handler output, an inline JSON
            // result, "true", an exception message, or the empty default.
            return ReStr;
        }

        /// <summary>
        /// Pages users from View_Tb_Eq_SysUserFilter. Each optional column adds one AND condition,
        /// applied only when the column exists and is non-empty, so an empty request lists all
        /// users of the view sorted by UserCode.
        /// </summary>
        private string SelUser(DataRow Row)
        {
            StringBuilder strWhere = new StringBuilder();
            int pageCount, counts;
            // CHARINDEX keeps a user when any of their role codes appears as a substring of the
            // passed RoleCode text. For example, "R01,R02" matches users holding R01 or R02, and
            // also a role coded R0, because it occurs inside R01.
            if (Row.Table.Columns.Contains("RoleCode") && Row["RoleCode"].ToString() != "")
            {
                strWhere.Append(" and UserCode in (SELECT UserCode FROM dbo.Tb_Sys_UserRole WHERE CHARINDEX(RoleCode,'" + Row["RoleCode"].ToString().Replace("'", "''") + "')>0)");
            }
            if (Row.Table.Columns.Contains("UserName") && Row["UserName"].ToString() != "")
            {
                // The name is trimmed, passed through AppGlobal.ToWildcard, quote-doubled, then
                // wrapped in % on both sides, so the filter matches names that contain the text
                // anywhere. The LoginCode, RoleName and SysRoleName filters below follow the same
                // steps on their own columns.
                strWhere.Append(" and UserName like '%" + AppGlobal.ToWildcard(Row["UserName"].ToString().Trim()).Replace("'", "''") + "%'");
            }
            if (Row.Table.Columns.Contains("LoginCode") && Row["LoginCode"].ToString() != "")
            {
                strWhere.Append(" and LoginCode like '%" + AppGlobal.ToWildcard(Row["LoginCode"].ToString().Trim()).Replace("'", "''") + "%'");
            }
            if (Row.Table.Columns.Contains("RoleName") && Row["RoleName"].ToString() != "")
            {
                // RoleName and SysRoleName are matched against the view's combined name columns
                // UserRoleNames and UserSysRoleNames, not against role tables, so a partial name
                // also matches.
                strWhere.Append(" and UserRoleNames like '%" + AppGlobal.ToWildcard(Row["RoleName"].ToString().Trim()).Replace("'", "''") + "%'");
            }
            if (Row.Table.Columns.Contains("SysRoleName") && Row["SysRoleName"].ToString() != "")
            {
                strWhere.Append(" and UserSysRoleNames like '%" + AppGlobal.ToWildcard(Row["SysRoleName"].ToString().Trim()).Replace("'", "''") + "%'");
            }
            // Any non-empty CkMobile value turns this filter on; the value itself is never
            // compared. Users whose isMobile is NULL count as 0 and are excluded.
            if (Row.Table.Columns.Contains("CkMobile") && Row["CkMobile"].ToString() != "")
            {
                strWhere.Append(" and Isnull(isMobile,0) = 1 ");
            }
            // Keeps users with at least one role whose Tb_Sys_RoleData row has this CommID. The
            // WHERE on sr.CommID drops roles that have no RoleData row, even though the join is a
            // LEFT JOIN.
            if (Row.Table.Columns.Contains("CommID") && Row["CommID"].ToString() != "")
            {
                strWhere.Append(" AND UserCode in  (SELECT ur.UserCode FROM dbo.Tb_Sys_UserRole ur LEFT JOIN dbo.Tb_Sys_RoleData sr ON sr.RoleCode = ur.RoleCode WHERE sr.CommID='" + Row["CommID"].ToString().Replace("'", "''") + "')");
            }
            // page and rows are required integers. Sorting is on UserCode with flag 0, unlike the
            // file lists, which pass 1.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pageCount, out counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()),
                      "UserCode", 0, "View_Tb_Eq_SysUserFilter", "UserCode");

            // Converts the page of users to EasyUI grid JSON for the user picker.
            string ReStr = JSONHelper.ToEasyUiGrid(ds);
            return ReStr;
        }

        /// <summary>
        /// 一级菜单按组织机构和社区机构
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string DepMenuList(DataRow Row)
        {
            // Both procedure parameters are VarChar with length 3999, so their values are sent as
            // variable-length character data.
            SqlParameter[] parameters = {
					                      new SqlParameter("@UserCode", SqlDbType.VarChar,3999),
				                          new SqlParameter("@OrganCode", SqlDbType.VarChar,3999)
			                            };
            // The tree is built for the logged-in user, and OrganCode is always sent as an empty
            // string, so the request row has no effect on which nodes come back.
            parameters[0].Value = bp.LoginUserCode;
            parameters[1].Value = "";
            DbHelperSQLP dbSQLP = new DbHelperSQLP(bp.LoginSQLConnStr);
            // The procedure's result set is loaded under the table name "dt", and only the first
            // table is used to build the tree.
            DataTable dt = dbSQLP.RunProcedure("Proc_Tb_Sys_RoleData_BuildRoleView_Comm", parameters, "dt").Tables[0];
            EasyUiTree uT = new EasyUiTree();
            // These columns are carried into every tree node as extra fields, so a node holds its
            // CommID and CommType besides its code and name.
            string FeidColumn = "OrganCode,CommID,ParentCode,CommType";
            // Each row becomes a node whose id is OrganCode and whose text is OrganName, and it is
            // nested under the row whose OrganCode equals its ParentCode; the empty fourth
            // argument is passed as it stands.
            string ReStr = uT.GetTreeJsonByTable(dt, "OrganCode", "OrganName", "ParentCode", "", FeidColumn);
            return ReStr;

        }

        /// <summary>
        /// 巡检计划权限
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string SelFunc_Inspection(DataRow Row)
        {
            // bp.LoginRoles is placed directly inside IN (...), so it must already be a list that
            // SQL accepts there, while FunCode is quote-doubled and required. The count is the
            // number of permission rows that link any of the user's roles to that function code.
            string sql = "SELECT COUNT(1) FROM Tb_Sys_FunctionPope WHERE RoleCode in (" + bp.LoginRoles + ") AND FunCode='" + Row["FunCode"].ToString().Replace("'", "''") + "'";
            // Defaults to "false", so only a positive count turns the result into "true".
            string reStr = "false";
            // COUNT(1) always returns one row with one column, so reading Rows[0][0] is valid even
            // when nothing matches, in which case it yields 0.
            int result = Int32.Parse(new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0].Rows[0][0].ToString());
            if (result > 0)
            {
                reStr = "true";
            }
            return reStr;
        }
        private string GetComm(DataRow Row)
        {
            // Builds a community filter, combines it with the logged-in user's data permission,
            // and returns matching communities as EasyUI JSON without paging.
            StringBuilder strWhere = new StringBuilder();
            string ReStr = "";
            //社区机构号
            string OrganCode = string.Empty;
            //社区名称
            string CommName = string.Empty;
            // Both search columns are optional. A missing column leaves its value empty, which
            // skips that filter below.
            if (Row.Table.Columns.Contains("hiSearchOrganCode"))
            {
                OrganCode = Row["hiSearchOrganCode"].ToString();
            }
            if (Row.Table.Columns.Contains("searchCommname"))
            {
                CommName = Row["searchCommname"].ToString();
            }
            //排除已删除的社区
            strWhere.Append(" and isnull(community.IsDelete,0)!=1");

            // Split runs before the empty check; an empty OrganCode gives one empty element, which
            // is never used because the branch below is skipped.
            string[] sOrganCode = OrganCode.Split(',');

            // With no organisation codes given, communities are not limited by organisation, only
            // by name and permission.
            if (!string.IsNullOrEmpty(OrganCode))
            {
                // 机构号数组中是否含有“01”
                if (!sOrganCode.Contains("01"))
                {
                    // The first code opens a parenthesis, and each later code adds an OR inside
                    // it. For "0101,0102" this yields " and (community.OrganCode = '0101' or
                    // community.OrganCode = '0102' ) ". If any element equals "01" exactly, no
                    // organisation condition is added at all; "0101" does not count as "01".
                    for (int code = 0; code < sOrganCode.Length; code++)
                    {
                        if (code == 0)
                        {
                            strWhere.Append(" and (community.OrganCode = '" + sOrganCode[code].Replace("'", "''") + "'");
                        }
                        else
                        {
                            strWhere.Append(" or community.OrganCode = '" + sOrganCode[code].Replace("'", "''") + "'");
                        }
                    }

                    // Closes the parenthesis opened for the first code, so the OR conditions stay
                    // grouped and do not bypass the earlier IsDelete condition.
                    strWhere.Append(" ) ");
                }
            }
            //判断社区名称是否为空
            if (!string.IsNullOrEmpty(CommName))
            {
                // The community name is quote-doubled and matched as a substring. Unlike the
                // SelUser filters, it is neither trimmed nor passed through ToWildcard.
                strWhere.Append(" and community.CommName like '%" + CommName.Replace("'", "''") + "%' ");
            }

            //加入权限
            strWhere.Append(" AND community.CommId in ( select CommId from view_Sys_User_RoleData_Filter WHERE UserCode ='" + Bp.LoginUserCode + "' )  ");

            // The filter refers to the alias community, so it depends on GetListJoin naming the
            // community table that way. The permission condition added just before limits the
            // result to communities listed for the login user in view_Sys_User_RoleData_Filter,
            // even when the "01" case drops the organisation filter. The first table is returned
            // as EasyUI JSON.
            ReStr = JSONHelper.DataTableToEasyUiJson(new Bll_Tb_HSPR_Community().GetListJoin(strWhere.ToString()).Tables[0]);
            return ReStr;
        }
    }
}
