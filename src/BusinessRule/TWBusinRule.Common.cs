/*
 * Each member forwards its own arguments, in declaration order, to the inherited Text, Exec or
 * Table helper under its own name via nameof. The method name alone therefore decides the stored
 * procedure, and the parameter names become the @ names. The ref row parameters are never
 * reassigned here. Instead, Exec writes the first result row into the object's properties, which
 * the caller sees through the same object. Methods whose names contain "Filter" send only the row
 * members that carry non-default values.
 */
using System;
using System.Data;

namespace BusinessRule
{
    // TWBusinRule：Common_、Corp_、Dictionary_、CommissionStan_ 各方法
    public partial class TWBusinRule
    {
        public string CommissionStan_Check(long CSID, int CommID, long CorpCostID, long CorpStanID, string ExtractBeginDate, string ExtractEndDate, long OldCorpCostID)
            => Text(nameof(CommissionStan_Check), CSID, CommID, CorpCostID, CorpStanID, ExtractBeginDate, ExtractEndDate, OldCorpCostID);

        public void Common_Advertisement_Base_Delete(long AdvsID)
            => Exec(nameof(Common_Advertisement_Base_Delete), AdvsID);

        /// <summary>
        /// Every scalar member of the row except SQLEx is sent. Columns the procedure SELECTs back,
        /// such as a new key, are copied into the row's properties with matching names.
        /// </summary>
        public void Common_Advertisement_Base_Insert(ref DBComTables.Common.TbCommonAdvertisement row)
            => Exec(nameof(Common_Advertisement_Base_Insert), row);

        /// <summary>
        /// The update sends the same member set as the insert. A result row, if any, overwrites the
        /// matching members, and with no result row the object keeps its values.
        /// </summary>
        public void Common_Advertisement_Base_Update(ref DBComTables.Common.TbCommonAdvertisement row)
            => Exec(nameof(Common_Advertisement_Base_Update), row);

        public void Common_CommonInfo_Base_Delete(long IID)
            => Exec(nameof(Common_CommonInfo_Base_Delete), IID);

        public void Common_CommonInfo_Base_Insert(ref DBComTables.Common.TbCommonCommonInfo row)
            => Exec(nameof(Common_CommonInfo_Base_Insert), row);

        public void Common_CommonInfo_Base_Update(ref DBComTables.Common.TbCommonCommonInfo row)
            => Exec(nameof(Common_CommonInfo_Base_Update), row);

        public DataTable Common_CommonInfo_TopNum(int TopNum, string Filter)
            => Table(nameof(Common_CommonInfo_TopNum), TopNum, Filter);

        public void Common_CommonInfoType_Base_Delete(string TypeCode, string Type)
            => Exec(nameof(Common_CommonInfoType_Base_Delete), TypeCode, Type);

        public void Common_CommonInfoType_Base_Insert(ref DBComTables.Common.TbCommonCommonInfoType row, bool IsCheck)
            => Exec(nameof(Common_CommonInfoType_Base_Insert), row, IsCheck);

        public void Common_CommonInfoType_Base_Update(ref DBComTables.Common.TbCommonCommonInfoType row)
            => Exec(nameof(Common_CommonInfoType_Base_Update), row);

        public void Common_CommunityService_Delete(long InfoId)
            => Exec(nameof(Common_CommunityService_Delete), InfoId);

        public void Common_CommunityService_Insert(ref DBComTables.Common.TbCommonCommunityService row)
            => Exec(nameof(Common_CommunityService_Insert), row);

        /// <summary>
        /// TopNum is a string here, unlike the int at Common_CommonInfo_TopNum, so it goes to the
        /// procedure as text. The name contains "Filter", but both arguments are scalars, so both
        /// are always sent.
        /// </summary>
        public DataTable Common_CommunityService_TopFilter(string TopNum, string Filter)
            => Table(nameof(Common_CommunityService_TopFilter), TopNum, Filter);

        public void Common_CommunityService_Update(ref DBComTables.Common.TbCommonCommunityService row)
            => Exec(nameof(Common_CommunityService_Update), row);

        /// <summary>
        /// There is no matching Delete or Update here. The insert follows the same rule of sending
        /// the members and writing back any result columns.
        /// </summary>
        public void Common_FilesAdjunct_Base_Insert(ref DBComTables.Common.TbCommonFilesAdjunct row)
            => Exec(nameof(Common_FilesAdjunct_Base_Insert), row);

        public void Common_FileSharing_Base_Delete(long IID)
            => Exec(nameof(Common_FileSharing_Base_Delete), IID);

        public void Common_FileSharing_Base_Insert(ref DBComTables.Common.TbCommonFileSharing row)
            => Exec(nameof(Common_FileSharing_Base_Insert), row);

        public void Common_FileSharing_Base_Update(ref DBComTables.Common.TbCommonFileSharing row)
            => Exec(nameof(Common_FileSharing_Base_Update), row);

        public void Common_FileSharingType_Base_Delete(string TypeCode)
            => Exec(nameof(Common_FileSharingType_Base_Delete), TypeCode);

        public void Common_FileSharingType_Base_Insert(ref DBComTables.Common.TbCommonFileSharingType row)
            => Exec(nameof(Common_FileSharingType_Base_Insert), row);

        public void Common_FileSharingType_Base_Update(ref DBComTables.Common.TbCommonFileSharingType row)
            => Exec(nameof(Common_FileSharingType_Base_Update), row);

        public void Common_Flow_Base_Delete(long IID)
            => Exec(nameof(Common_Flow_Base_Delete), IID);

        public void Common_Flow_Base_Insert(ref DBComTables.Common.TbCommonFlow row)
            => Exec(nameof(Common_Flow_Base_Insert), row);

        public void Common_Flow_Base_Update(ref DBComTables.Common.TbCommonFlow row)
            => Exec(nameof(Common_Flow_Base_Update), row);

        public void Common_FlowType_Base_Delete(string TypeCode)
            => Exec(nameof(Common_FlowType_Base_Delete), TypeCode);

        public void Common_FlowType_Base_Insert(ref DBComTables.Common.TbCommonFlowType row)
            => Exec(nameof(Common_FlowType_Base_Insert), row);

        public void Common_FlowType_Base_Update(ref DBComTables.Common.TbCommonFlowType row)
            => Exec(nameof(Common_FlowType_Base_Update), row);

        public void Common_ManageSystem_Base_Delete(long IID)
            => Exec(nameof(Common_ManageSystem_Base_Delete), IID);

        public void Common_ManageSystem_Base_Insert(ref DBComTables.Common.TbCommonManageSystem row)
            => Exec(nameof(Common_ManageSystem_Base_Insert), row);

        public void Common_ManageSystem_Base_Update(ref DBComTables.Common.TbCommonManageSystem row)
            => Exec(nameof(Common_ManageSystem_Base_Update), row);

        public void Common_ManageSystemType_Base_Delete(string TypeCode)
            => Exec(nameof(Common_ManageSystemType_Base_Delete), TypeCode);

        public void Common_ManageSystemType_Base_Insert(ref DBComTables.Common.TbCommonManageSystemType row)
            => Exec(nameof(Common_ManageSystemType_Base_Insert), row);

        public void Common_ManageSystemType_Base_Update(ref DBComTables.Common.TbCommonManageSystemType row)
            => Exec(nameof(Common_ManageSystemType_Base_Update), row);

        /// <summary>
        /// Only an insert is defined for this row type. A value the procedure returns under a
        /// member's name lands in that member.
        /// </summary>
        public void Common_Organization_Base_Insert(ref DBComTables.Common.TbCommonOrganization row)
            => Exec(nameof(Common_Organization_Base_Insert), row);

        public void Common_Paper_Base_Delete(long IID)
            => Exec(nameof(Common_Paper_Base_Delete), IID);

        public void Common_Paper_Base_Insert(ref DBComTables.Common.TbCommonPaper row)
            => Exec(nameof(Common_Paper_Base_Insert), row);

        public void Common_Paper_Base_Update(ref DBComTables.Common.TbCommonPaper row)
            => Exec(nameof(Common_Paper_Base_Update), row);

        public void Common_PaperType_Base_Delete(string TypeCode)
            => Exec(nameof(Common_PaperType_Base_Delete), TypeCode);

        public void Common_PaperType_Base_Insert(ref DBComTables.Common.TbCommonPaperType row)
            => Exec(nameof(Common_PaperType_Base_Insert), row);

        public void Common_PaperType_Base_Update(ref DBComTables.Common.TbCommonPaperType row)
            => Exec(nameof(Common_PaperType_Base_Update), row);

        public DataTable Common_TelList_CutPageGroupFilter(string FilterStr)
            => Table(nameof(Common_TelList_CutPageGroupFilter), FilterStr);

        public void Common_TelList_Delete(long IID)
            => Exec(nameof(Common_TelList_Delete), IID);

        public void Common_TelList_Insert(ref DBComTables.Common.TbCommonTelList row)
            => Exec(nameof(Common_TelList_Insert), row);

        public void Common_TelList_Update(ref DBComTables.Common.TbCommonTelList row)
            => Exec(nameof(Common_TelList_Update), row);

        /// <summary>
        /// Only an insert exists for this type. The caller reads any returned values from the same
        /// object after the call.
        /// </summary>
        public void Common_TrustTask_Base_Insert(ref DBComTables.Common.TbCommonTrustTask row)
            => Exec(nameof(Common_TrustTask_Base_Insert), row);

        public void Corp_Advertisement_Base_Delete(long Advsid)
            => Exec(nameof(Corp_Advertisement_Base_Delete), Advsid);

        public void Corp_Advertisement_Base_Insert(ref DBComTables.Corp.TbCorpAdvertisement row)
            => Exec(nameof(Corp_Advertisement_Base_Insert), row);

        public void Corp_Advertisement_Base_Update(ref DBComTables.Corp.TbCorpAdvertisement row)
            => Exec(nameof(Corp_Advertisement_Base_Update), row);

        /// <summary>
        /// ContractID is an int here, while most Delete methods take a long key, so it is sent as
        /// an int parameter.
        /// </summary>
        public void Corp_Contact_Delete(int ContractID)
            => Exec(nameof(Corp_Contact_Delete), ContractID);

        public void Corp_Contact_Insert(ref DBComTables.Corp.TbCorpContact row)
            => Exec(nameof(Corp_Contact_Insert), row);

        public void Corp_Contact_Update(ref DBComTables.Corp.TbCorpContact row)
            => Exec(nameof(Corp_Contact_Update), row);

        public void Corp_Cooperate_Delete(long IID)
            => Exec(nameof(Corp_Cooperate_Delete), IID);

        public void Corp_Cooperate_Insert(ref DBComTables.Corp.TbCorpCooperate row)
            => Exec(nameof(Corp_Cooperate_Insert), row);

        public void Corp_Cooperate_Update(ref DBComTables.Corp.TbCorpCooperate row)
            => Exec(nameof(Corp_Cooperate_Update), row);

        public void Corp_InfoDynamic_Base_Delete(long InfoID)
            => Exec(nameof(Corp_InfoDynamic_Base_Delete), InfoID);

        /// <summary>
        /// Because the name contains "Filter", only members that are non-null and non-default are
        /// sent, usually SQLEx alone. Table does not write back, so the row is left unchanged.
        /// </summary>
        public DataTable Corp_InfoDynamic_Base_Filter(ref DBComTables.Corp.TbCorpInfoDynamic row)
            => Table(nameof(Corp_InfoDynamic_Base_Filter), row);

        public void Corp_InfoDynamic_Base_Insert(ref DBComTables.Corp.TbCorpInfoDynamic row)
            => Exec(nameof(Corp_InfoDynamic_Base_Insert), row);

        public void Corp_InfoDynamic_Base_Update(ref DBComTables.Corp.TbCorpInfoDynamic row)
            => Exec(nameof(Corp_InfoDynamic_Base_Update), row);

        public void Corp_InfoDynamicVedio_Base_Delete(long InfoID)
            => Exec(nameof(Corp_InfoDynamicVedio_Base_Delete), InfoID);

        /// <summary>
        /// Same filtering rule as the other Filter methods. Any member left at its default is
        /// omitted, so the procedure sees it as missing rather than as zero.
        /// </summary>
        public DataTable Corp_InfoDynamicVedio_Base_Filter(ref DBComTables.Corp.TbCorpInfoDynamicVedio row)
            => Table(nameof(Corp_InfoDynamicVedio_Base_Filter), row);

        public void Corp_InfoDynamicVedio_Base_Insert(ref DBComTables.Corp.TbCorpInfoDynamicVedio row)
            => Exec(nameof(Corp_InfoDynamicVedio_Base_Insert), row);

        public void Corp_InfoDynamicVedio_Base_Update(ref DBComTables.Corp.TbCorpInfoDynamicVedio row)
            => Exec(nameof(Corp_InfoDynamicVedio_Base_Update), row);

        public void Corp_Introduction_Base_Delete(long InfoID)
            => Exec(nameof(Corp_Introduction_Base_Delete), InfoID);

        public void Corp_Introduction_Base_Insert(ref DBComTables.Corp.TbCorpIntroduction row)
            => Exec(nameof(Corp_Introduction_Base_Insert), row);

        public void Corp_Introduction_Base_Update(ref DBComTables.Corp.TbCorpIntroduction row)
            => Exec(nameof(Corp_Introduction_Base_Update), row);

        public void Corp_JobCandidate_Delete(string IID)
            => Exec(nameof(Corp_JobCandidate_Delete), IID);

        public void Corp_JobCandidate_Insert(ref DBComTables.Corp.TbCorpJobCandidate row)
            => Exec(nameof(Corp_JobCandidate_Insert), row);

        public void Corp_JobCandidate_Update(ref DBComTables.Corp.TbCorpJobCandidate row)
            => Exec(nameof(Corp_JobCandidate_Update), row);

        public void Corp_JobPublished_Delete(string IID)
            => Exec(nameof(Corp_JobPublished_Delete), IID);

        public void Corp_JobPublished_Insert(ref DBComTables.Corp.TbCorpJobPublished row)
            => Exec(nameof(Corp_JobPublished_Insert), row);

        public void Corp_JobPublished_Update(ref DBComTables.Corp.TbCorpJobPublished row)
            => Exec(nameof(Corp_JobPublished_Update), row);

        /// <summary>
        /// Only a delete exists for this entity.
        /// </summary>
        public void Corp_LeaveMessage_Delete(long LbrID)
            => Exec(nameof(Corp_LeaveMessage_Delete), LbrID);

        public void Corp_MagazineType_Base_Delete(string TypeCode)
            => Exec(nameof(Corp_MagazineType_Base_Delete), TypeCode);

        public void Corp_MagazineType_Base_Insert(ref DBComTables.Corp.TbCorpMagazineType row)
            => Exec(nameof(Corp_MagazineType_Base_Insert), row);

        public void Corp_MagazineType_Base_Update(ref DBComTables.Corp.TbCorpMagazineType row)
            => Exec(nameof(Corp_MagazineType_Base_Update), row);

        public void Corp_RelationConnect_Delete(long IID)
            => Exec(nameof(Corp_RelationConnect_Delete), IID);

        public void Corp_RelationConnect_Insert(ref DBComTables.Corp.TbCorpRelationConnect row)
            => Exec(nameof(Corp_RelationConnect_Insert), row);

        public void Corp_RelationConnect_Update(ref DBComTables.Corp.TbCorpRelationConnect row)
            => Exec(nameof(Corp_RelationConnect_Update), row);

        public void Corp_Survey_Delete(string SurveyID)
            => Exec(nameof(Corp_Survey_Delete), SurveyID);

        /// <summary>
        /// This takes an HSPR row type, so that class's scalar members decide the parameter names.
        /// </summary>
        public void Corp_Survey_Insert(ref DBComTables.HSPR.TbCorpSurvey row)
            => Exec(nameof(Corp_Survey_Insert), row);

        public void Corp_Survey_Update(ref DBComTables.HSPR.TbCorpSurvey row)
            => Exec(nameof(Corp_Survey_Update), row);

        public void Dictionary_Sort_Base_Delete(string DictionaryCode, string DListDictionarySort)
            => Exec(nameof(Dictionary_Sort_Base_Delete), DictionaryCode, DListDictionarySort);

        /// <summary>
        /// The filter sends only members that carry values, and returns the first result table or
        /// an empty one.
        /// </summary>
        public DataTable Dictionary_Sort_Base_Filter(ref DBComTables.Sys.TbDictionarySort row)
            => Table(nameof(Dictionary_Sort_Base_Filter), row);

        public void Dictionary_Sort_Base_Insert(ref DBComTables.Sys.TbDictionarySort row)
            => Exec(nameof(Dictionary_Sort_Base_Insert), row);

        /// <summary>
        /// Like the other updates, a returned row overwrites matching members, and a NULL cell
        /// leaves a member as it was.
        /// </summary>
        public void Dictionary_Sort_Base_Update(ref DBComTables.Sys.TbDictionarySort row)
            => Exec(nameof(Dictionary_Sort_Base_Update), row);
    }
}
