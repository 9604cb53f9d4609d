/*
 * Exposes OA document and workflow operations as one-line calls. Each method hands its own name,
 * taken by nameof, together with its arguments to the inherited Exec for deletes and inserts, or
 * to Table for filters. Because the name comes from nameof, renaming a method changes the name
 * passed on. The arguments go in the same order as the method's parameters. Most deletes take a
 * single int id, while filters take either strings or a row object.
 */
using System;
using System.Data;

namespace BusinessRule
{
    // TWOAWorkFlow：OA 公文与工作流各方法（存储过程名见 ProcRule）
    public partial class TWOAWorkFlow
    {
        /// <summary>
        /// The int id is passed on unchanged; a nonexistent id is not detected on this side, and
        /// anything Exec throws propagates to the caller.
        /// </summary>
        public void OAPublicWork_AskForLeave_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_AskForLeave_Delete), InfoId);

        public void OAPublicWork_BorrowerMoney_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_BorrowerMoney_Delete), InfoId);

        public void OAPublicWork_BuyPlanCheck_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_BuyPlanCheck_Delete), InfoId);

        public void OAPublicWork_ContractInfo_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_ContractInfo_Delete), InfoId);

        public void OAPublicWork_DocumentApproval_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_DocumentApproval_Delete), InfoId);

        public void OAPublicWork_FixedAssetsLossTable_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_FixedAssetsLossTable_Delete), InfoId);

        /// <summary>
        /// Six strings are passed in this exact order; the dates are passed as text, so their
        /// format is whatever the caller supplies.
        /// </summary>
        public DataTable OAPublicWork_GetWaitWorkListHaveNew_Filter(string UserCode, string Key, string OAType, string StartDate, string EndDate, string DepCode)
            => Table(nameof(OAPublicWork_GetWaitWorkListHaveNew_Filter), UserCode, Key, OAType, StartDate, EndDate, DepCode);

        /// <summary>
        /// Same pattern as the filter above, narrowed to four arguments, with Title in place of Key
        /// and OAType.
        /// </summary>
        public DataTable OAPublicWork_GetWaitWorkListHaveRelation_Filter(string UserCode, string Title, string StartDate, string EndDate)
            => Table(nameof(OAPublicWork_GetWaitWorkListHaveRelation_Filter), UserCode, Title, StartDate, EndDate);

        /// <summary>
        /// Type comes before Key here, whereas the HaveNew filter puts OAType after Key, so callers
        /// switching between the two must reorder their arguments.
        /// </summary>
        public DataTable OAPublicWork_GetWaitWorkListNew_Filter(string UserCode, string Type, string Key, string StartDate, string EndDate)
            => Table(nameof(OAPublicWork_GetWaitWorkListNew_Filter), UserCode, Type, Key, StartDate, EndDate);

        public void OAPublicWork_IncomingDocument_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_IncomingDocument_Delete), InfoId);

        public void OAPublicWork_InsuranceCheck_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_InsuranceCheck_Delete), InfoId);

        public void OAPublicWork_MaterialBuyPlan_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_MaterialBuyPlan_Delete), InfoId);

        public void OAPublicWork_MeetingReservation_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_MeetingReservation_Delete), InfoId);

        public void OAPublicWork_OfficialConference_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_OfficialConference_Delete), InfoId);

        public void OAPublicWork_OfficialDocument_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_OfficialDocument_Delete), InfoId);

        /// <summary>
        /// The parameter is named Id rather than InfoId, unlike the other OAPublicWork deletes.
        /// </summary>
        public void OAPublicWork_PeopleOutWork_Delete(int Id)
            => Exec(nameof(OAPublicWork_PeopleOutWork_Delete), Id);

        public void OAPublicWork_Reimbursement_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_Reimbursement_Delete), InfoId);

        public void OAPublicWork_SendCar_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_SendCar_Delete), InfoId);

        public void OAPublicWork_WorkContact_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_WorkContact_Delete), InfoId);

        /// <summary>
        /// Deletes by a user code string rather than by a numeric record id.
        /// </summary>
        public void OAPublicWork_WorkRecordNoticeUser_Delete(string UserCode)
            => Exec(nameof(OAPublicWork_WorkRecordNoticeUser_Delete), UserCode);

        /// <summary>
        /// Pairs with the delete above; the row object is passed whole, and this body never assigns
        /// a new object through the ref parameter.
        /// </summary>
        public void OAPublicWork_WorkRecordNoticeUser_Insert(ref DBComTables.OAPublicWork.TbOAPublicWorkWorkRecordNoticeUser row)
            => Exec(nameof(OAPublicWork_WorkRecordNoticeUser_Insert), row);

        public void OAPublicWork_WorkReport_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_WorkReport_Delete), InfoId);

        public void OAPublicWork_WorkReportTT_Delete(int InfoId)
            => Exec(nameof(OAPublicWork_WorkReportTT_Delete), InfoId);

        public void OAWorkFlow_DepartUserOprLevel_Delete(int IID)
            => Exec(nameof(OAWorkFlow_DepartUserOprLevel_Delete), IID);

        /// <summary>
        /// Filter by example: the row object carries the criteria, and the result comes back as a
        /// DataTable.
        /// </summary>
        public DataTable OAWorkFlow_DepartUserOprLevel_Filter(ref DBComTables.OAWorkFlow.TbWorkFlowDepartUserOprLevel row)
            => Table(nameof(OAWorkFlow_DepartUserOprLevel_Filter), row);

        public void OAWorkFlow_DepartUserOprLevel_Insert(ref DBComTables.OAWorkFlow.TbWorkFlowDepartUserOprLevel row)
            => Exec(nameof(OAWorkFlow_DepartUserOprLevel_Insert), row);

        public void OAWorkFlow_FlowSort_Base_Delete(int InfoId)
            => Exec(nameof(OAWorkFlow_FlowSort_Base_Delete), InfoId);

        public DataTable OAWorkFlow_FlowSort_Base_Filter(ref DBComTables.OAWorkFlow.TbWorkFlowFlowSort row)
            => Table(nameof(OAWorkFlow_FlowSort_Base_Filter), row);

        public void OAWorkFlow_FlowSort_Base_Insert(ref DBComTables.OAWorkFlow.TbWorkFlowFlowSort row)
            => Exec(nameof(OAWorkFlow_FlowSort_Base_Insert), row);

        /// <summary>
        /// LoadPid arrives as a string, even though the nearby deletes use int ids.
        /// </summary>
        public DataTable OAWorkFlow_FlowSort_Base_SQLFilter(string LoadPid)
            => Table(nameof(OAWorkFlow_FlowSort_Base_SQLFilter), LoadPid);

        public void OAWorkFlow_FlowSort_Base_Update(ref DBComTables.OAWorkFlow.TbWorkFlowFlowSort row)
            => Exec(nameof(OAWorkFlow_FlowSort_Base_Update), row);

        public DataTable OAWorkFlow_FlowSortByFlowSortName_Base_SQLFilter(string FlowSortName)
            => Table(nameof(OAWorkFlow_FlowSortByFlowSortName_Base_SQLFilter), FlowSortName);

        /// <summary>
        /// The only method here with two scalars: an int id followed by a flow type code.
        /// </summary>
        public void OAWorkFlow_OAWorkFlow_DeleteWorkFlow(int InfoId, string FlowTypeCode)
            => Exec(nameof(OAWorkFlow_OAWorkFlow_DeleteWorkFlow), InfoId, FlowTypeCode);

        /// <summary>
        /// Carries a WorkPlan prefix yet sits in this class, so the name it passes on starts with
        /// WorkPlan too.
        /// </summary>
        public void WorkPlan_WorkPlanList_Delete(int Id)
            => Exec(nameof(WorkPlan_WorkPlanList_Delete), Id);
    }
}
