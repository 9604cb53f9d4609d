/*
 * Routes one request, named by an operation string with its parameters in the first row of a
 * DataTable, to the patrol and inspection handler registered under that name on this partial
 * class. Before any routing, the row goes through a sensitive-SQL parameter check, and a non-empty
 * message from that check ends the call with a failure reply. Most cases pass the same row to one
 * handler and return that handler's string unchanged. Two cases query and serialize a table
 * inline, and one handler is called without the row. Labels form a base set plus three suffixed
 * families (_Patrol/_PublicArea, _Safe, _Ambient); an unmatched name yields an empty string, and
 * nothing is kept between calls.
 */
using System.Data;
using System.Web;
using DapperExtensions;
using Model;
using BusinessRule;
using Dapper;
using System.Transactions;

namespace Libraries
{
    public partial class CpComPatrols : PubInfo
    {
        /// <summary>
        /// 统一入口
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        public override string Operate(string OpType, DataTable Data)
        {

            // Default reply. An OpType that matches no case label, a null OpType included, leaves
            // this empty string to be returned. A caller therefore cannot tell an unknown
            // operation apart from a handler that itself returned an empty string.
            string strReturn = "";
            DataSet ds = new DataSet();
            // Only the first row is read, and any further rows in Data are ignored. An empty table
            // makes this indexer throw before the filter runs, and a null Data throws too, so
            // every request must carry at least one row. This one DataRow instance is what the
            // chosen handler receives.
            DataRow dr = Data.Rows[0];

            // The check receives the row itself and not OpType, so the operation name is not part
            // of what it screens. Its result is a message string: null or empty means the row
            // passed, and anything else is treated as a rejection.
            string sensitiveSqlFilterMsg = Help.CheckParamSensitiveSqlFilter(dr);

            if (!string.IsNullOrEmpty(sensitiveSqlFilterMsg))
            {
                // Early exit. No handler runs, and the failure reply carries the filter's message
                // with an empty third argument. Because this happens before the switch, every
                // OpType, unknown ones included, is subject to the same check on the same row.
                return this.ResultMsg(false, sensitiveSqlFilterMsg, "");
            }
            // The match is an ordinal, case-sensitive comparison against the exact OpType text, so
            // "savedictionary" hits nothing. The compiler rejects duplicate case labels, so any
            // new label must differ from all others, and the family suffixes keep the mirrored
            // names apart. The #region lines only group cases visually and play no part in
            // matching. There is no default branch, so unmatched names fall through to the final
            // return.
            switch (OpType)
            {

                #region 巡更公共类

                #region 巡更检查标准设定

                //查询字典数据
                case "PatrolDictionariesQuery":
                    // This label is separate from SelDictionary below. It hands the whole row to
                    // its handler, whereas SelDictionary builds its query inside Operate.
                    strReturn = PatrolDictionariesQuery(dr);
                    break;

                #region 巡更类型设定

                // Of this dictionary group, only SelDictionary is resolved in Operate itself. The
                // save, delete and bind labels each pass the unchanged row to their own handler.
                case "SaveDictionary":
                    strReturn = SaveDictionary(dr);
                    break;
                case "SelDictionary":
                    // Answered inline. The row's Id value goes through AppGlobal.ChkStr and is
                    // wrapped in single quotes to form an Id='…' condition for
                    // B_Dictionary.GetList, and only the first table of the returned DataSet is
                    // kept. A row without an Id column makes dr["Id"] throw ArgumentException. A
                    // DBNull Id turns into an empty string through ToString, which produces the
                    // condition Id=''.
                    DataTable dt = B_Dictionary.GetList("Id='" + AppGlobal.ChkStr(dr["Id"].ToString()) + "'").Tables[0];
                    // Whatever rows matched, possibly none, are turned into text here and become
                    // the reply directly. No ResultMsg wrapper is applied, unlike the rejection
                    // path above.
                    strReturn = JSONHelper.FromDataTable(dt);
                    break;
                case "DelDictionary":
                    // The delete handler receives the same single row, so which dictionary entry
                    // it acts on is decided entirely inside that handler.
                    strReturn = DelDictionary(dr);
                    break;
                case "BindDictionary":
                    // The bind operation delegates fully. Operate does not reuse the inline
                    // SelDictionary query for it.
                    strReturn = BindDictionary(dr);
                    break;

                #endregion

                #region 巡更楼层设定

                //巡更楼层设定 查询
                case "GetPatrolLevelList":
                    // The unsuffixed level list and the _Role variant below are distinct labels
                    // with distinct handlers. The client picks one by name; Operate applies no
                    // rule to choose between them.
                    strReturn = GetPatrolLevelList(dr);
                    break;
                /************巡更楼层设定 查询 临时*****/
                case "GetPatrolLevelList_Role":
                    strReturn = GetPatrolLevelList_Role(dr);
                    break;
                //巡更楼层设定 保存
                case "SavePatrolLevel":
                    // Saving does not depend on GetIsSortRepeat having run first. Each request is
                    // dispatched on its own, so a client that skips the duplicate-sort check
                    // reaches this save handler directly.
                    strReturn = SavePatrolLevel(dr);
                    break;
                //巡更楼层设定 序号检测重复效验
                case "GetIsSortRepeat":
                    // This duplicate-sort check is a standalone request whose answer goes back to
                    // the client. Nothing in Operate carries that result forward into a later
                    // SavePatrolLevel call.
                    strReturn = GetIsSortRepeat(dr);
                    break;
                //巡更楼层设定 查询明细
                case "SelPatrolLevel":
                    // Detail lookup for one level. The row is the only input, so any key it needs
                    // must be a column in that first row.
                    strReturn = SelPatrolLevel(dr);
                    break;
                //巡更楼层设定 删除
                case "DelPatrolLevel":
                    // Deletion is dispatched without any prior check inside Operate. Any guard
                    // against deleting levels still in use is up to the handler.
                    strReturn = DelPatrolLevel(dr);
                    break;

                #endregion
                #region 巡更计划模板

                //审批方案模板
                case "ExaminePlanTemplateGetAuditing":
                    // Single and batch approval are separate labels routed to separate handlers.
                    // Operate passes one row in both cases, so the batch form must carry its whole
                    // selection inside that single row.
                    strReturn = ExaminePlanTemplateGetAuditing(dr);
                    break;
                //审批批量方案模板
                case "ExaminePlanTemplateGetAuditingBatch":
                    strReturn = ExaminePlanTemplateGetAuditingBatch(dr);
                    break;
                case "ExaminePlanTemplateGetCheck":
                    // This third template-approval label has no comment of its own. Like the two
                    // above it, it receives only the first row and returns its handler's string
                    // unchanged.
                    strReturn = ExaminePlanTemplateGetCheck(dr);
                    break;

                #endregion
                #region 公共巡更

                //公共区域巡更类型设定绑定
                case "BindTaskLevel":
                    // This dt is the variable declared in the SelDictionary case, because case
                    // sections share the switch block's scope. It is visible here but unassigned
                    // on entry, and removing or moving that declaration would break this case. The
                    // condition keeps rows whose IsDelete is NULL or 0. CONVERT(INT,Sort) orders
                    // numerically, so sorts "2","10","9" come back as 2, 9, 10 instead of the text
                    // order "10","2","9". A non-numeric Sort makes SQL Server raise a conversion
                    // error. The request row is not used at all.
                    dt = B_TaskLevel.GetList(" ISNULL(IsDelete,0)=0 ORDER BY CONVERT(INT,Sort) ").Tables[0];
                    strReturn = JSONHelper.FromDataTable(dt);
                    break;
                //检查可见任务层级
                case "CanSeeTaskLevel":
                    // This is the one handler called without the row, so nothing from the
                    // request's parameters reaches it.
                    strReturn = CanSeeTaskLevel();
                    break;

                #endregion
                #endregion

                #region 基础数据设置
                #region 风险等级
                //查询
                case "GetListRiskLevel":
                    // Risk-level list query. The handler reads paging or filter values, if any,
                    // from the single row.
                    strReturn = GetListRiskLevel(dr);
                    break;
                //保存
                case "SaveRiskLevel":
                    // As with the patrol levels, this save does not require
                    // CheckSortRepeatRiskLevel to have been called first. The two are independent
                    // requests.
                    strReturn = SaveRiskLevel(dr);
                    break;
                //检测序号重复
                case "CheckSortRepeatRiskLevel":
                    // The duplicate-sort check returns its verdict to the client only. Operate
                    // keeps nothing from it for a later save.
                    strReturn = CheckSortRepeatRiskLevel(dr);
                    break;
                //查询明细
                case "GetModelRiskLevel":
                    // Single-record lookup; the key travels in the same first row.
                    strReturn = GetModelRiskLevel(dr);
                    break;
                //删除
                case "DelRiskLevel":
                    // Deletion goes straight to the handler with no confirmation step inside
                    // Operate.
                    strReturn = DelRiskLevel(dr);
                    break;
                #endregion
                #region 检查系列
                #region 空置房
                //查询空置房
                case "GetListProjectPoint_VacantRoom":
                    // This vacant-room group uses the _VacantRoom suffix on most labels.
                    // GetListRegion, GetListSysPoint and the unsuffixed
                    // GetListDataTableSysPointObject sit in the same region without it, and the
                    // region has no bearing on how they are matched.
                    strReturn = GetListProjectPoint_VacantRoom(dr);
                    break;

                //获取系统检查点对象
                case "GetListDataTableSysPointObject_VacantRoom":
                    // GetListDataTableSysPointObject_VacantRoom and the unsuffixed
                    // GetListDataTableSysPointObject a few cases below are separate labels with
                    // separate handlers. Changing one handler leaves the other untouched.
                    strReturn = GetListDataTableSysPointObject_VacantRoom(dr);
                    break;

                //查询项目检查点空置房对象
                case "GetListProjectPointObject_VacantRoom":
                    strReturn = GetListProjectPointObject_VacantRoom(dr);
                    break;

                //根据项目组织名称查询各小区的区域名称
                case "GetListRegion":
                    // Although grouped here, this label is not tied to vacant rooms by the switch.
                    // Any client sending the exact name reaches it.
                    strReturn = GetListRegion(dr);
                    break;
                //根据点名称查询系统检查点设置
                case "GetListSysPoint":
                    strReturn = GetListSysPoint(dr);
                    break;

                //获取系统检查点对象
                case "GetListDataTableSysPointObject":
                    // This is the unsuffixed counterpart of the vacant-room and renovation
                    // system-point-object queries.
                    strReturn = GetListDataTableSysPointObject(dr);
                    break;

                //获取
                case "GetModelProjectPoint_VacantRoom":
                    strReturn = GetModelProjectPoint_VacantRoom(dr);
                    break;

                //保存
                case "SaveProjectPoint_VacantRoom":
                    // Save for a vacant-room project point, dispatched with the single row like
                    // every other write here.
                    strReturn = SaveProjectPoint_VacantRoom(dr);
                    break;

                #endregion

                #region 装修检查
                //获取系统检查点对象
                case "GetListDataTableSysPointObject_RenovationRoom":
                    // The renovation group mirrors the vacant-room labels with a _RenovationRoom
                    // suffix, but it has no region or system-point lookups of its own. Clients use
                    // the unsuffixed ones for those.
                    strReturn = GetListDataTableSysPointObject_RenovationRoom(dr);
                    break;

                //查询
                case "GetListProjectPoint_RenovationRoom":
                    strReturn = GetListProjectPoint_RenovationRoom(dr);
                    break;

                //查询项目检查点装修检查对象
                case "GetListProjectPointObject_RenovationRoom":
                    strReturn = GetListProjectPointObject_RenovationRoom(dr);
                    break;

                //获取
                case "GetModelProjectPoint_RenovationRoom":
                    strReturn = GetModelProjectPoint_RenovationRoom(dr);
                    break;

                //保存
                case "SaveProjectPoint_RenovationRoom":
                    // Renovation save. This label is distinct from SaveProjectPoint_VacantRoom and
                    // from the plain SaveProjectPoint below.
                    strReturn = SaveProjectPoint_RenovationRoom(dr);
                    break;
                #endregion

                #region 普通检查点设置
                //查询
                case "GetListProjectPoint":
                    // GetListProjectPoint and GetListDataTablebProjectPoint are two separate
                    // labels. The second must be sent with exactly this spelling to match.
                    strReturn = GetListProjectPoint(dr);
                    break;
                //查询
                case "GetListDataTablebProjectPoint":
                    strReturn = GetListDataTablebProjectPoint(dr);
                    break;
                //获取
                case "GetModelProjectPoint":
                    strReturn = GetModelProjectPoint(dr);
                    break;
                //检测序号重复
                case "GetIsSortRepeatProjectPoint":
                    // The sort-repeat check for ordinary points follows the same pattern as the
                    // level and risk checks: it is a separate request, and saving does not wait on
                    // it.
                    strReturn = GetIsSortRepeatProjectPoint(dr);
                    break;
                //保存
                case "SaveProjectPoint":
                    strReturn = SaveProjectPoint(dr);
                    break;
                //删除
                case "DelProjectPoint":
                    // The project point and its objects are deleted through different labels,
                    // DelProjectPoint here and DelProjectPointObject further on. One request does
                    // not trigger the other inside Operate.
                    strReturn = DelProjectPoint(dr);
                    break;
                //绑定导入检查点模板设置 
                case "BindImportPointTemplate":
                    // This binds the import template for points. The matching import template for
                    // standards is the separate BindImportStandardTemplate label further down.
                    strReturn = BindImportPointTemplate(dr);
                    break;
                //获取导入获取巡查区域
                case "GetIncidentArea":
                    strReturn = GetIncidentArea(dr);
                    break;
                //查询项目检查点对象
                case "GetListProjectPointObject":
                    // The object list, delete and save labels for project points form a trio. Each
                    // is dispatched independently with the same first row.
                    strReturn = GetListProjectPointObject(dr);
                    break;
                //删除项目检查点对象
                case "DelProjectPointObject":
                    strReturn = DelProjectPointObject(dr);
                    break;
                //保存项目检查点对象
                case "SaveProjectPointObject":
                    strReturn = SaveProjectPointObject(dr);
                    break;
                //查询系统检查点
                case "GetListDialogSysPointFilter":
                    // These two dialog filters query system points and system point objects
                    // respectively, each through its own handler.
                    strReturn = GetListDialogSysPointFilter(dr);
                    break;
                //查询系统检查点对象
                case "GetListDialogSysPointObjectFilter":
                    strReturn = GetListDialogSysPointObjectFilter(dr);
                    break;

                #endregion

                #region 保修
                //根据分类名称获取活动标题名称
                case "GetModelCommType":
                    // The warranty group has only a lookup and a save; no delete label exists for
                    // it in this switch.
                    strReturn = GetModelCommType(dr);
                    break;
                //保存分类名称
                case "SaveCommType":
                    strReturn = SaveCommType(dr);
                    break;
                #endregion
                #region 检查标准模板
                //保存检查标准
                case "SaveGeneralStandardSettingEdit":
                    // This save sits outside the nested generic-template region that follows.
                    // Nesting of regions does not affect which handler runs.
                    strReturn = SaveGeneralStandardSettingEdit(dr);
                    break;


                #region  通用标准模板
                //查询
                case "GetGeneralStandardSettingEditList":
                    strReturn = GetGeneralStandardSettingEditList(dr);
                    break;

                #endregion


                //选择
                case "SelGeneralStandardSettingEdit":
                    // The select and delete labels for the generic standard template surround the
                    // query region. They are still ordinary cases of the same switch.
                    strReturn = SelGeneralStandardSettingEdit(dr);
                    break;


                //删除
                case "DelGeneralStandardSettingEdit":
                    strReturn = DelGeneralStandardSettingEdit(dr);
                    break;
                #region 添加项目时查询
                //根据项目ID、分类名称查询
                case "GeneralStandardSearch_Project":
                    // The general-standard and specific-standard searches come as parallel
                    // _Project and _Role pairs under two regions with the same heading. All four
                    // are independent labels.
                    strReturn = GeneralStandardSearch_Project(dr);
                    break;
                //查询权限下分类名称
                case "GeneralStandardSearch_Role":
                    strReturn = GeneralStandardSearch_Role(dr);
                    break;
                #endregion
                #region 添加项目时查询
                //根据项目ID、分类名称查询
                case "SpecificStandardsSearch_Project":
                    strReturn = SpecificStandardsSearch_Project(dr);
                    break;
                //查询权限下分类名称
                case "SpecificStandardsSearch_Role":
                    strReturn = SpecificStandardsSearch_Role(dr);
                    break;
                #endregion
                //加载任务层级下拉
                case "LoadTaskLevelCombobox":
                    // These two combobox loaders each return their handler's string.
                    // PointNameCombobox below is a third, separate loader.
                    strReturn = LoadTaskLevelCombobox(dr);
                    break;
                case "LoadProfessionalNameCombobox":
                    strReturn = LoadProfessionalNameCombobox(dr);
                    break;
                //根据检查点名称和专业名称的下拉框
                case "PointNameCombobox":
                    strReturn = PointNameCombobox(dr);
                    break;
                //根据区域验证此区域下是否有巡更地点
                case "CheckPatrolsIs":
                    // The area check is its own request. Operate does not chain it to SavePoint or
                    // any other write.
                    strReturn = CheckPatrolsIs(dr);
                    break;
                //保存检查点
                case "SavePoint":
                    strReturn = SavePoint(dr);
                    break;
                //判断类型的规则数据
                case "IsJudgeRule":
                    strReturn = IsJudgeRule(dr);
                    break;
                // This label starts with a lower-case letter. Since matching is case-sensitive,
                // "UpdateIsUse" would not reach it and would return an empty string.
                case "updateIsUse":
                    strReturn = updateIsUse(dr);
                    break;
                case "GetStandardRuleList":
                    // The standard-rule list, save, detail and delete labels form one group, all
                    // keyed by the same single row.
                    strReturn = GetStandardRuleList(dr);
                    break;
                case "SaveStandardRule":
                    strReturn = SaveStandardRule(dr);
                    break;
                //查询明细
                case "SelRuleDetail":
                    strReturn = SelRuleDetail(dr);
                    break;
                //删除
                case "DelStandardRule":
                    strReturn = DelStandardRule(dr);
                    break;
                //导入
                case "ImportGeneralStandardSettingt":
                    // The import label must be sent with exactly this spelling, trailing t
                    // included, to reach its handler.
                    strReturn = ImportGeneralStandardSettingt(dr);
                    break;
                //绑定导入检查标准模板设置
                case "BindImportStandardTemplate":
                    strReturn = BindImportStandardTemplate(dr);
                    break;
                #endregion
                #region 公共基础信息-系统检查点
                case "SaveSysPoint"://保存
                    // The system-point group provides single-record and list-based deletions as
                    // separate labels. Clients choose which one to use.
                    strReturn = SaveSysPoint(dr);
                    break;
                case "GetSysPointList"://分页查询
                    strReturn = GetSysPointList(dr);
                    break;
                case "GetSysPointListById"://根据ID查询
                    strReturn = GetSysPointListById(dr);
                    break;

                case "SaveSysPointObject"://保存
                    strReturn = SaveSysPointObject(dr);
                    break;
                case "GetSysPointObjectList"://分页查询
                    strReturn = GetSysPointObjectList(dr);
                    break;
                // This list deletion uses the shortened "Obj" in its label, while the
                // single-object form below spells out DeleteSysPointObjectById. Clients must use
                // each exact text. Whatever list is deleted still arrives inside the one row.
                case "DeleteSysPointObjByIdList"://批量删除对象根据ID
                    strReturn = DeleteSysPointObjByIdList(dr);
                    break;
                case "GetMultiselectSysPointObjectList"://查询包含系统检查点ID的系统检查点对象
                    // This query and GetSysPointObjectList above are distinct labels with distinct
                    // handlers.
                    strReturn = GetMultiselectSysPointObjectList(dr);
                    break;
                case "GetSysPointObjectListById"://根据对象ID查询
                    strReturn = GetSysPointObjectListById(dr);
                    break;

                case "DeleteSysPointObjectById":
                    strReturn = DeleteSysPointObjectById(dr);
                    break;
                // Point deletion by a single id and by a list are separate cases. The list form
                // below also receives only the first row.
                case "DeleteSysPointById":
                    strReturn = DeleteSysPointById(dr);
                    break;
                case "DeleteSysPointByIdList":
                    strReturn = DeleteSysPointByIdList(dr);
                    break;
                #endregion

                #region 公共基础信息-我的检查点
                // The "my points" group reuses none of the system-point labels. Its list, select
                // and delete actions have their own names without the SysPoint prefix.
                case "GetPointList":
                    strReturn = GetPointList(dr);
                    break;
                case "SelPoint":
                    strReturn = SelPoint(dr);
                    break;
                case "SavePointObject":
                    strReturn = SavePointObject(dr);
                    break;
                case "DelPointObject":
                    strReturn = DelPointObject(dr);
                    break;
                case "DelPoint":
                    strReturn = DelPoint(dr);
                    break;
                #endregion
                #region 通用标准模板-对象导入检查标准
                //查询
                case "SavePointObjectImport":
                    // The import of point objects is dispatched like any save. Bulk content, if
                    // any, has to be carried within the single row.
                    strReturn = SavePointObjectImport(dr);
                    break;
                #endregion
                #region 巡更计划模板
                // This is the second block of base plan-template labels. It shares the switch with
                // the ExaminePlanTemplateGet* cases near the top, and the repeated region heading
                // has no effect.
                case "HeadquartersBasicQuery_sysStandardSearch":
                    strReturn = HeadquartersBasicQuery_sysStandardSearch(dr);
                    break;
                //审批方案模板
                case "ExaminePlanTemplateById":
                    strReturn = ExaminePlanTemplateById(dr);
                    break;


                //退回
                case "ExaminePlanTemplateByIdBack":
                    // Approval and return are separate labels. Operate enforces no order between
                    // them, such as requiring approval to be pending.
                    strReturn = ExaminePlanTemplateByIdBack(dr);
                    break;
                //删除
                case "DelPlanTemplateList":
                    strReturn = DelPlanTemplateList(dr);
                    break;
                //启用
                case "EnablePlanTemplateById":
                    // Enable is a separate request from save. Saving a template does not enable it
                    // within Operate.
                    strReturn = EnablePlanTemplateById(dr);
                    break;
                //查询
                case "GetPlanTemplateList":
                    strReturn = GetPlanTemplateList(dr);
                    break;
                //保存
                case "SavePlanTemplate":
                    strReturn = SavePlanTemplate(dr);
                    break;
                //刷新方案检查点
                case "RefreshPoint":
                    // Refreshing, listing and deleting plan points are independent requests. A
                    // client that lists points right after a refresh sees whatever the refresh
                    // handler left behind.
                    strReturn = RefreshPoint(dr);
                    break;
                //获取方案检查点
                case "GetPlanTemplatePoint":
                    strReturn = GetPlanTemplatePoint(dr);
                    break;
                //删除方案检查点
                case "DelPlanPoint":
                    strReturn = DelPlanPoint(dr);
                    break;
                //保存其他检查点抽检比例
                case "SavePercentage":
                    strReturn = SavePercentage(dr);
                    break;
                //方案检查点排序
                case "SetPlanPointGo":
                    // SetPlanPointGo and SetSortGo are two distinct ordering operations with their
                    // own handlers. Operate does not run one after the other.
                    strReturn = SetPlanPointGo(dr);
                    break;
                //方案检查点顺序重排
                case "SetSortGo":
                    strReturn = SetSortGo(dr);
                    break;
                //获取其他任务检查点比例
                case "GetOtherPointPercentageByPlanId":
                    // This base-family percentage lookup has counterparts suffixed _PublicArea,
                    // _Safe and _Ambient further down.
                    strReturn = GetOtherPointPercentageByPlanId(dr);
                    break;
                #endregion
                #region 生成巡更任务
                //根据用户ID、项目ID获取附属方案
                case "GetPlanTemplateList_GenerationTask":
                    // The generation-support labels here are base-family only. Their public-area
                    // forms use the _PublicArea suffix, except the template list, which uses
                    // _Patrol.
                    strReturn = GetPlanTemplateList_GenerationTask(dr);
                    break;
                //获取方案下的巡更路线
                case "GetPlanRoute":
                    strReturn = GetPlanRoute(dr);
                    break;
                //获取方案检查点比例
                case "ReloadOtherPointPercentage":
                    strReturn = ReloadOtherPointPercentage(dr);
                    break;
                //定检查列表
                case "PlanPointPercentageList":
                    strReturn = PlanPointPercentageList(dr);
                    break;
                //判断方案检查点列表是否需要设置这批比例
                case "IsSetOtherPointPercentage":
                    // The two checks, IsSetOtherPointPercentage and HaveOtherPoint, are separate
                    // requests whose results go back to the client.
                    strReturn = IsSetOtherPointPercentage(dr);
                    break;
                //判断方案是否存在其他检查点
                case "HaveOtherPoint":
                    strReturn = HaveOtherPoint(dr);
                    break;
                #endregion
                #region 生产巡更任务
                //开始生成任务
                case "StartTask":
                    // StartTask and TakeProgress arrive as separate calls. Operate holds no state
                    // between them, so any progress reported is not kept by this method.
                    strReturn = StartTask(dr);
                    break;
                //获取进度条
                case "TakeProgress":
                    strReturn = TakeProgress(dr);
                    break;
                //获取巡更任务生成记录统计数量
                case "GeneratingTaskProduceCount":
                    strReturn = GeneratingTaskProduceCount(dr);
                    break;
                //查询生产的任务列表
                case "GetTaskProduceList":
                    strReturn = GetTaskProduceList(dr);
                    break;
                //查询生产的任务公共列表
                case "GetTaskProduceCommList":
                    strReturn = GetTaskProduceCommList(dr);
                    break;
                //获取方案缓存
                case "GetTaskTempProblem":
                    strReturn = GetTaskTempProblem(dr);
                    break;
                //判断是否存在待发布的巡更任务
                case "IsTaskProduceImplement":
                    // The implementation check and DelTaskProduce below are independent. A delete
                    // request is dispatched whether or not this check was made.
                    strReturn = IsTaskProduceImplement(dr);
                    break;
                //删除巡更任务生成
                case "DelTaskProduce":
                    strReturn = DelTaskProduce(dr);
                    break;
                #endregion
                #region 发布任务
                //查询批量发布的巡更计划列表
                case "GetPatrolPlanDetailsList":
                    strReturn = GetPatrolPlanDetailsList(dr);
                    break;
                //查询批量发布的巡更计划列表
                case "IsPlanImplement":
                    strReturn = IsPlanImplement(dr);
                    break;
                //删除批量发布的巡更计划
                case "DelTask":
                    // Deleting a published plan is dispatched with the single row, without any
                    // confirmation step in Operate.
                    strReturn = DelTask(dr);
                    break;
                #endregion
                #region 计划维护
                //查询计划维护列表
                case "GetInspectionPlanMaintenance":
                    strReturn = GetInspectionPlanMaintenance(dr);
                    break;
                //查询计划维护列表
                case "BuildTaskTemp":
                    // This label shares the existing comment of the list query above but routes to
                    // a different handler, BuildTaskTemp.
                    strReturn = BuildTaskTemp(dr);
                    break;

                case "SelInspectionPlanMaintenance":
                    strReturn = SelInspectionPlanMaintenance(dr);
                    break;

                case "SaveInspectionPlanMaintenanceEdit":
                    strReturn = SaveInspectionPlanMaintenanceEdit(dr);
                    break;
                case "SeeHistory":
                    strReturn = SeeHistory(dr);
                    break;
                case "DelInspectionPlanMaintenance":
                    strReturn = DelInspectionPlanMaintenance(dr);
                    break;
                // The label text "SaveInspectionPlanMaintenanceColse" must be sent exactly as
                // written. It recurs with _Patrol, _Safe and _Ambient suffixes below.
                case "SaveInspectionPlanMaintenanceColse":
                    strReturn = SaveInspectionPlanMaintenanceColse(dr);
                    break;
                case "GetInspectionPlanMaintenanceRoleList":
                    // The role-list query exists only in the base family. No suffixed version of
                    // this label appears in the switch.
                    strReturn = GetInspectionPlanMaintenanceRoleList(dr);
                    break;
                #endregion
                #region 巡更记录查询
                //查询巡更任务列表
                case "GetCpPlanTaskList":
                    // The base record-query group covers tasks, points, files, percentages,
                    // standards, attachments, incidents, audit checks, routes and several report
                    // lists. The suffixed families each carry only part of it.
                    strReturn = GetCpPlanTaskList(dr);
                    break;
                //查询巡更任务检查点列表
                case "GetCpPlanTaskPointList":
                    strReturn = GetCpPlanTaskPointList(dr);
                    break;
                //查询巡更任务照片
                case "GetCpPlanTaskFilesList":
                    strReturn = GetCpPlanTaskFilesList(dr);
                    break;
                //查询巡更任务其他检查点比例列表
                case "GetTaskOtherPointPercentageList":
                    strReturn = GetTaskOtherPointPercentageList(dr);
                    break;
                //巡更任务检查标准明细
                case "GetPlanTaskStandard":
                    strReturn = GetPlanTaskStandard(dr);
                    break;
                //删除巡更任务附件
                case "DelCpFile":
                    strReturn = DelCpFile(dr);
                    break;
                //上报问题/整改
                case "TaskPointIncident":
                    strReturn = TaskPointIncident(dr);
                    break;
                //检查任务验收报告
                case "CheckTaskVerificationRepor":
                    // These three checks, the verification report, jurisdiction and audit, are
                    // base-family only. No suffixed labels for them exist in this switch.
                    strReturn = CheckTaskVerificationRepor(dr);
                    break;
                //检查是否是计划创建人/监督角色
                case "CheckIsJurisdiction":
                    strReturn = CheckIsJurisdiction(dr);
                    break;
                //检查用户是否可以审核
                case "CheckIsAudit":
                    strReturn = CheckIsAudit(dr);
                    break;
                //查询巡更路线
                case "GetTaskRoute":
                    strReturn = GetTaskRoute(dr);
                    break;
                //查询巡更任务不合格扣分
                case "GetUnqualifiedDeductionList":
                    strReturn = GetUnqualifiedDeductionList(dr);
                    break;
                //查询巡更任务专项检查
                case "GetTaskProfessionalInspectionList":
                    strReturn = GetTaskProfessionalInspectionList(dr);
                    break;
                //查询巡更任务整改要求
                case "GetTaskRectificationRequirementsList":
                    strReturn = GetTaskRectificationRequirementsList(dr);
                    break;
                //删除巡更任务整改要求
                case "DeleteTaskRectificationRequirementsById":
                    // Deleting a rectification requirement is a single-id label with no list
                    // counterpart here.
                    strReturn = DeleteTaskRectificationRequirementsById(dr);
                    break;
                //查询巡更任务验证报告
                case "GetTaskVerificationReporList":
                    strReturn = GetTaskVerificationReporList(dr);
                    break;
                #endregion

                #region 我的统计-工作任务统计
                //统计计划
                case "CpTaskStatistics_TaskLevel":
                    // The base statistics labels use a Cp prefix and no suffix. The other families
                    // name their statistics with a leading family word instead, such as Patrols,
                    // Safe or Ambient.
                    strReturn = CpTaskStatistics_TaskLevel(dr);
                    break;

                //执行人任务统计
                case "CpTaskStatistics_TaskUser":
                    strReturn = CpTaskStatistics_TaskUser(dr);
                    break;
                #endregion

                #region 我的统计-问题统计
                //按不合格项统计问题
                case "CpProblemStatistics_Profession":
                    strReturn = CpProblemStatistics_Profession(dr);
                    break;

                //按任务类型统计问题
                case "CpProblemStatistics_TaskType":
                    strReturn = CpProblemStatistics_TaskType(dr);
                    break;

                //按检查点统计问题
                case "CpProblemStatistics_SysPoint":
                    strReturn = CpProblemStatistics_SysPoint(dr);
                    break;
                #endregion

                #region 我的统计-整改率统计
                //按任务层级统计整改率
                case "CpRectification_ProblemType":
                    strReturn = CpRectification_ProblemType(dr);
                    break;

                //按操作人统计整改率
                case "CpRectification_Incident":
                    strReturn = CpRectification_Incident(dr);
                    break;
                #endregion

                #region 我的统计-巡检情况统计
                //按任务类型统计巡检情况
                case "CpTaskPointDidCount_TaskLevel":
                    strReturn = CpTaskPointDidCount_TaskLevel(dr);
                    break;
                #endregion

                #region 我的统计-巡更计划
                //按任务类型统计巡更计划
                case "CpPlanNum_Tasklevel":
                    strReturn = CpPlanNum_Tasklevel(dr);
                    break;

                #endregion

                #region 我的统计-服务公司抽检统计
                //服务公司抽检统计
                case "CpTaskStandard_FwGl":
                    // The service-company sampling statistic appears only in the base family.
                    strReturn = CpTaskStandard_FwGl(dr);
                    break;

                #endregion
                #endregion
                #endregion



                #region 巡更计算方案模板

                #region 巡更计划模板
                //审批方案模板
                case "ExaminePlanTemplateById_Patrol":
                    // This starts the _Patrol family. Its template labels carry _Patrol, while
                    // most of its point-list labels below use _PublicArea. Mixing them, for
                    // example "RefreshPoint_Patrol", matches no case and returns an empty string.
                    strReturn = ExaminePlanTemplateById_Patrol(dr);
                    break;

                //退回
                case "ExaminePlanTemplateByIdBack_Patrol":
                    strReturn = ExaminePlanTemplateByIdBack_Patrol(dr);
                    break;

                //删除
                case "DelPlanTemplateList_Patrol":
                    strReturn = DelPlanTemplateList_Patrol(dr);
                    break;

                //启用
                case "EnablePlanTemplateById_Patrol":
                    strReturn = EnablePlanTemplateById_Patrol(dr);
                    break;
                //查询
                case "GetPlanTemplateList_Patrol":
                    strReturn = GetPlanTemplateList_Patrol(dr);
                    break;

                //保存巡更方案模块
                case "SavePlanTemplate_Patrol":
                    strReturn = SavePlanTemplate_Patrol(dr);
                    break;

                //保存其他检查点抽检比例
                case "SavePercentage_Patrol":
                    // In this family SavePercentage sits with the template labels. In the _Safe
                    // and _Ambient families it sits with the point-list labels, though region
                    // placement does not affect dispatch.
                    strReturn = SavePercentage_Patrol(dr);
                    break;
                #endregion
                #region 公共区域巡更清单

                //刷新方案检查点
                case "RefreshPoint_PublicArea":
                    // These point-list labels use _PublicArea and mirror the base RefreshPoint
                    // through GetOtherPointPercentageByPlanId set, except SavePercentage, which is
                    // _Patrol above.
                    strReturn = RefreshPoint_PublicArea(dr);
                    break;
                //获取方案检查点
                case "GetPlanTemplatePoint_PublicArea":
                    strReturn = GetPlanTemplatePoint_PublicArea(dr);
                    break;
                //删除方案检查点
                case "DelPlanPoint_PublicArea":
                    strReturn = DelPlanPoint_PublicArea(dr);
                    break;

                //方案检查点排序
                case "SetPlanPointGo_PublicArea":
                    strReturn = SetPlanPointGo_PublicArea(dr);
                    break;
                //方案检查点顺序重排
                case "SetSortGo_PublicArea":
                    strReturn = SetSortGo_PublicArea(dr);
                    break;
                //获取其他任务检查点比例
                case "GetOtherPointPercentageByPlanId_PublicArea":
                    strReturn = GetOtherPointPercentageByPlanId_PublicArea(dr);
                    break;
                #endregion
                #region 巡更任务生成
                //根据用户ID、项目ID获取附属方案
                case "GetPlanTemplateList_GenerationTask_Patrol":
                    // This template list for generation keeps the _Patrol suffix, while the other
                    // generation-support labels here use _PublicArea.
                    strReturn = GetPlanTemplateList_GenerationTask_Patrol(dr);
                    break;
                //获取方案下的巡更路线
                case "GetPlanRoute_PublicArea":
                    strReturn = GetPlanRoute_PublicArea(dr);
                    break;
                //获取方案检查点比例
                case "ReloadOtherPointPercentage_PublicArea":
                    strReturn = ReloadOtherPointPercentage_PublicArea(dr);
                    break;

                //定检查列表
                case "PlanPointPercentageList_PublicArea":
                    strReturn = PlanPointPercentageList_PublicArea(dr);
                    break;
                //判断方案检查点列表是否需要设置这批比例
                case "IsSetOtherPointPercentage_PublicArea":
                    strReturn = IsSetOtherPointPercentage_PublicArea(dr);
                    break;
                //判断方案是否存在其他检查点
                case "HaveOtherPoint_PublicArea":
                    strReturn = HaveOtherPoint_PublicArea(dr);
                    break;

                #endregion
                #region 空置房-检查点
                //绑定房源状态
                case "BindRoomState_VacantRoom":
                    // The room-state binder exists only in this family, alongside the room,
                    // building, unit and floor lookups that follow.
                    strReturn = BindRoomState_VacantRoom(dr);
                    break;

                //保存空置房检查点
                case "SaveVacantRoomPoint":
                    strReturn = SaveVacantRoomPoint(dr);
                    break;

                //根据工作组织ID查询房源列表
                case "GetRoomListByTaskUser_VacantRoom":
                    strReturn = GetRoomListByTaskUser_VacantRoom(dr);
                    break;
                //查询楼栋
                case "GetBuildList_VacantRoom":
                    strReturn = GetBuildList_VacantRoom(dr);
                    break;
                //查询单元
                case "GetUnitList_VacantRoom":
                    strReturn = GetUnitList_VacantRoom(dr);
                    break;
                //查询楼层
                case "GetFloorList_VacantRoom":
                    strReturn = GetFloorList_VacantRoom(dr);
                    break;
                #endregion
                #region 装修-检查点
                //保存
                case "SaveRenovationPoint":
                    // The renovation point labels below mirror the vacant-room ones, with the
                    // room-state binder as the only vacant-room label that has no renovation
                    // counterpart.
                    strReturn = SaveRenovationPoint(dr);
                    break;

                //根据工作组织ID查询房源列表
                case "GetRoomListByTaskUser_Renovation":
                    strReturn = GetRoomListByTaskUser_Renovation(dr);
                    break;
                //查询楼栋
                case "GetBuildList_Renovation":
                    strReturn = GetBuildList_Renovation(dr);
                    break;
                //查询单元
                case "GetUnitList_Renovation":
                    strReturn = GetUnitList_Renovation(dr);
                    break;
                //查询楼层
                case "GetFloorList_Renovation":
                    strReturn = GetFloorList_Renovation(dr);
                    break;
                #endregion
                #region 巡更任务生成（可见之路）

                //开始生成任务
                case "StartTask_Patrol":
                    // Task generation in this family uses the _Patrol suffix throughout, and each
                    // label is a separate request as in the base family.
                    strReturn = StartTask_Patrol(dr);
                    break;
                //获取进度条
                case "TakeProgress_Patrol":
                    strReturn = TakeProgress_Patrol(dr);
                    break;
                //获取巡更任务生成记录统计数量
                case "GeneratingTaskProduceCount_Patrol":
                    strReturn = GeneratingTaskProduceCount_Patrol(dr);
                    break;
                //查询生产的任务列表
                case "GetTaskProduceList_Patrol":
                    strReturn = GetTaskProduceList_Patrol(dr);
                    break;

                //查询生产的任务公共列表
                case "GetTaskProduceCommList_Patrol":
                    strReturn = GetTaskProduceCommList_Patrol(dr);
                    break;

                //获取方案缓存
                case "GetTaskTempProblem_Patrol":
                    strReturn = GetTaskTempProblem_Patrol(dr);
                    break;
                //判断是否存在待发布的巡更任务
                case "IsTaskProduceImplement_Patrol":
                    strReturn = IsTaskProduceImplement_Patrol(dr);
                    break;
                //删除巡更任务生成
                case "DelTaskProduce_Patrol":
                    strReturn = DelTaskProduce_Patrol(dr);
                    break;

                #endregion
                #region 任务总览
                //查询批量发布的巡更计划列表
                case "GetPatrolPlanDetailsList_Patrol":
                    strReturn = GetPatrolPlanDetailsList_Patrol(dr);
                    break;
                //查询批量发布的巡更计划列表
                case "IsPlanImplement_Patrol":
                    strReturn = IsPlanImplement_Patrol(dr);
                    break;
                //删除批量发布的巡更计划
                case "DelTask_Patrol":
                    strReturn = DelTask_Patrol(dr);
                    break;
                #endregion
                #region 任务维护
                //查询计划维护列表
                case "GetInspectionPlanMaintenance_Patrol":
                    strReturn = GetInspectionPlanMaintenance_Patrol(dr);
                    break;
                //查询计划维护列表
                case "BuildTaskTemp_Patrol":
                    strReturn = BuildTaskTemp_Patrol(dr);
                    break;

                case "SelInspectionPlanMaintenance_Patrol":
                    strReturn = SelInspectionPlanMaintenance_Patrol(dr);
                    break;

                case "SaveInspectionPlanMaintenanceEdit_Patrol":
                    strReturn = SaveInspectionPlanMaintenanceEdit_Patrol(dr);
                    break;
                case "SeeHistory_Patrol":
                    strReturn = SeeHistory_Patrol(dr);
                    break;
                case "DelInspectionPlanMaintenance_Patrol":
                    strReturn = DelInspectionPlanMaintenance_Patrol(dr);
                    break;
                case "SaveInspectionPlanMaintenanceColse_Patrol":
                    strReturn = SaveInspectionPlanMaintenanceColse_Patrol(dr);
                    break;
                #endregion

                #region 巡检记录查询
                //巡更记录打卡点列表
                case "GetTaskPointLog_Patrol":
                    // The point-log query exists only in the _Patrol family.
                    strReturn = GetTaskPointLog_Patrol(dr);
                    break;

                //查询巡更任务列表
                case "GetCpPlanTaskList_Patrol":
                    strReturn = GetCpPlanTaskList_Patrol(dr);
                    break;
                //查询巡更任务检查点列表
                case "GetCpPlanTaskPointList_Patrol":
                    strReturn = GetCpPlanTaskPointList_Patrol(dr);
                    break;
                //查询巡更任务照片
                case "GetCpPlanTaskFilesList_Patrol":
                    strReturn = GetCpPlanTaskFilesList_Patrol(dr);
                    break;
                //查询巡更任务其他检查点比例列表
                case "GetTaskOtherPointPercentageList_PublicArea":
                    // The percentage list here uses _PublicArea, while its neighbouring
                    // record-query labels use _Patrol.
                    strReturn = GetTaskOtherPointPercentageList_PublicArea(dr);
                    break;
                //巡更任务检查标准明细
                case "GetPlanTaskStandard_Patrol":
                    strReturn = GetPlanTaskStandard_Patrol(dr);
                    break;
                //删除巡更任务附件
                case "DelCpFile_Patrol":
                    strReturn = DelCpFile_Patrol(dr);
                    break;
                //上报问题/整改
                case "TaskPointIncident_Patrol":
                    strReturn = TaskPointIncident_Patrol(dr);
                    break;
                //查询巡更路线
                case "GetTaskRoute_PublicArea":
                    strReturn = GetTaskRoute_PublicArea(dr);
                    break;
                #endregion

                #region 我的统计-工作任务统计
                //统计计划
                case "PatrolsTaskStatistics_TaskLevel":
                    // The patrol statistics use a leading "Patrols" instead of a suffix: one
                    // task-level label and three problem labels.
                    strReturn = PatrolsTaskStatistics_TaskLevel(dr);
                    break;
                #endregion

                #region 我的统计-问题统计
                //按不合格项统计问题
                case "PatrolsProblemStatistics_Profession":
                    strReturn = PatrolsProblemStatistics_Profession(dr);
                    break;

                //按任务类型统计问题
                case "PatrolsProblemStatistics_TaskType":
                    strReturn = PatrolsProblemStatistics_TaskType(dr);
                    break;

                //按检查点统计问题
                case "PatrolsProblemStatistics_SysPoint":
                    strReturn = PatrolsProblemStatistics_SysPoint(dr);
                    break;
                #endregion
                #endregion




                #region 安防巡逻计算方案模板

                #region 巡更计划模板
                //审批方案模板
                case "ExaminePlanTemplateById_Safe":
                    // This starts the _Safe family, with _Safe on every label except its one
                    // statistics label. Compared with the _Patrol family it lacks the
                    // percentage-reload, percentage-list, other-point checks, room and renovation
                    // lookups, point log, percentage list in records and problem statistics. Such
                    // names with _Safe fall through to an empty string.
                    strReturn = ExaminePlanTemplateById_Safe(dr);
                    break;

                //退回
                case "ExaminePlanTemplateByIdBack_Safe":
                    strReturn = ExaminePlanTemplateByIdBack_Safe(dr);
                    break;

                //删除
                case "DelPlanTemplateList_Safe":
                    strReturn = DelPlanTemplateList_Safe(dr);
                    break;

                //启用
                case "EnablePlanTemplateById_Safe":
                    strReturn = EnablePlanTemplateById_Safe(dr);
                    break;
                //查询
                case "GetPlanTemplateList_Safe":
                    strReturn = GetPlanTemplateList_Safe(dr);
                    break;

                //保存安防方案模块
                case "SavePlanTemplate_Safe":
                    strReturn = SavePlanTemplate_Safe(dr);
                    break;
                #endregion
                #region 公共区域安防巡逻清单

                //刷新方案检查点
                case "RefreshPoint_Safe":
                    // SavePercentage_Safe is grouped with these point-list labels rather than with
                    // the template labels.
                    strReturn = RefreshPoint_Safe(dr);
                    break;
                //获取方案检查点
                case "GetPlanTemplatePoint_Safe":
                    strReturn = GetPlanTemplatePoint_Safe(dr);
                    break;

                //删除方案检查点
                case "DelPlanPoint_Safe":
                    strReturn = DelPlanPoint_Safe(dr);
                    break;
                //保存其他检查点抽检比例
                case "SavePercentage_Safe":
                    strReturn = SavePercentage_Safe(dr);
                    break;

                //方案检查点排序
                case "SetPlanPointGo_Safe":
                    strReturn = SetPlanPointGo_Safe(dr);
                    break;
                //方案检查点顺序重排
                case "SetSortGo_Safe":
                    strReturn = SetSortGo_Safe(dr);
                    break;
                //获取其他任务检查点比例
                case "GetOtherPointPercentageByPlanId_Safe":
                    strReturn = GetOtherPointPercentageByPlanId_Safe(dr);
                    break;
                #endregion
                #region 巡更任务生成
                //根据用户ID、项目ID获取附属方案
                case "GetPlanTemplateList_GenerationTask_Safe":
                    // Only two generation-support labels exist here: the template list and the
                    // route.
                    strReturn = GetPlanTemplateList_GenerationTask_Safe(dr);
                    break;
                //获取方案下的巡更路线
                case "GetPlanRoute_Safe":
                    strReturn = GetPlanRoute_Safe(dr);
                    break;
                #endregion
                #region 巡更任务生成（安防巡逻）

                //开始生成任务
                case "StartTask_Safe":
                    strReturn = StartTask_Safe(dr);
                    break;
                //获取进度条
                case "TakeProgress_Safe":
                    strReturn = TakeProgress_Safe(dr);
                    break;
                //获取巡更任务生成记录统计数量
                case "GeneratingTaskProduceCount_Safe":
                    strReturn = GeneratingTaskProduceCount_Safe(dr);
                    break;
                //查询生产的任务列表
                case "GetTaskProduceList_Safe":
                    strReturn = GetTaskProduceList_Safe(dr);
                    break;

                //查询生产的任务公共列表
                case "GetTaskProduceCommList_Safe":
                    strReturn = GetTaskProduceCommList_Safe(dr);
                    break;

                //获取方案缓存
                case "GetTaskTempProblem_Safe":
                    strReturn = GetTaskTempProblem_Safe(dr);
                    break;
                //判断是否存在待发布的巡更任务
                case "IsTaskProduceImplement_Safe":
                    strReturn = IsTaskProduceImplement_Safe(dr);
                    break;
                //删除巡更任务生成
                case "DelTaskProduce_Safe":
                    strReturn = DelTaskProduce_Safe(dr);
                    break;

                #endregion
                #region 任务总览
                //查询批量发布的巡更计划列表
                case "GetPatrolPlanDetailsList_Safe":
                    strReturn = GetPatrolPlanDetailsList_Safe(dr);
                    break;
                //查询批量发布的巡更计划列表
                case "IsPlanImplement_Safe":
                    strReturn = IsPlanImplement_Safe(dr);
                    break;
                //删除批量发布的巡更计划
                case "DelTask_Safe":
                    strReturn = DelTask_Safe(dr);
                    break;
                #endregion
                #region 任务维护
                //查询计划维护列表
                case "GetInspectionPlanMaintenance_Safe":
                    strReturn = GetInspectionPlanMaintenance_Safe(dr);
                    break;
                //查询计划维护列表
                case "BuildTaskTemp_Safe":
                    strReturn = BuildTaskTemp_Safe(dr);
                    break;

                case "SelInspectionPlanMaintenance_Safe":
                    strReturn = SelInspectionPlanMaintenance_Safe(dr);
                    break;

                case "SaveInspectionPlanMaintenanceEdit_Safe":
                    strReturn = SaveInspectionPlanMaintenanceEdit_Safe(dr);
                    break;
                case "SeeHistory_Safe":
                    strReturn = SeeHistory_Safe(dr);
                    break;
                case "DelInspectionPlanMaintenance_Safe":
                    strReturn = DelInspectionPlanMaintenance_Safe(dr);
                    break;
                case "SaveInspectionPlanMaintenanceColse_Safe":
                    strReturn = SaveInspectionPlanMaintenanceColse_Safe(dr);
                    break;
                #endregion

                #region 巡检记录查询
                //查询巡更任务列表
                case "GetCpPlanTaskList_Safe":
                    strReturn = GetCpPlanTaskList_Safe(dr);
                    break;
                //查询巡更任务检查点列表
                case "GetCpPlanTaskPointList_Safe":
                    strReturn = GetCpPlanTaskPointList_Safe(dr);
                    break;
                //查询巡更任务照片
                case "GetCpPlanTaskFilesList_Safe":
                    strReturn = GetCpPlanTaskFilesList_Safe(dr);
                    break;

                //巡更任务检查标准明细
                case "GetPlanTaskStandard_Safe":
                    strReturn = GetPlanTaskStandard_Safe(dr);
                    break;
                //删除巡更任务附件
                case "DelCpFile_Safe":
                    strReturn = DelCpFile_Safe(dr);
                    break;
                //上报问题/整改
                case "TaskPointIncident_Safe":
                    strReturn = TaskPointIncident_Safe(dr);
                    break;

                //查询巡更路线
                case "GetTaskRoute_Safe":
                    strReturn = GetTaskRoute_Safe(dr);
                    break;
                #endregion

                #region 我的统计-工作任务统计
                //统计计划
                case "SafeTaskStatistics_TaskLevel":
                    // The single statistics label for this family leads with "Safe" instead of
                    // ending in _Safe.
                    strReturn = SafeTaskStatistics_TaskLevel(dr);
                    break;
                #endregion
                #endregion



                #region 环境计算方案模板

                #region 巡更计划模板
                //审批方案模板
                case "ExaminePlanTemplateById_Ambient":
                    // The _Ambient family has the same labels as the _Safe family with the suffix
                    // changed, case for case. It covers templates, point lists with
                    // SavePercentage, generation support, task generation, overview, maintenance,
                    // record queries and one statistics label.
                    strReturn = ExaminePlanTemplateById_Ambient(dr);
                    break;

                //退回
                case "ExaminePlanTemplateByIdBack_Ambient":
                    strReturn = ExaminePlanTemplateByIdBack_Ambient(dr);
                    break;

                //删除
                case "DelPlanTemplateList_Ambient":
                    strReturn = DelPlanTemplateList_Ambient(dr);
                    break;

                //启用
                case "EnablePlanTemplateById_Ambient":
                    strReturn = EnablePlanTemplateById_Ambient(dr);
                    break;
                //查询
                case "GetPlanTemplateList_Ambient":
                    strReturn = GetPlanTemplateList_Ambient(dr);
                    break;

                //保存环境方案模块
                case "SavePlanTemplate_Ambient":
                    strReturn = SavePlanTemplate_Ambient(dr);
                    break;
                #endregion
                #region 公共区域环境巡逻清单

                //刷新方案检查点
                case "RefreshPoint_Ambient":
                    strReturn = RefreshPoint_Ambient(dr);
                    break;
                //获取方案检查点
                case "GetPlanTemplatePoint_Ambient":
                    strReturn = GetPlanTemplatePoint_Ambient(dr);
                    break;
                //删除方案检查点
                case "DelPlanPoint_Ambient":
                    strReturn = DelPlanPoint_Ambient(dr);
                    break;

                //保存其他检查点抽检比例
                case "SavePercentage_Ambient":
                    strReturn = SavePercentage_Ambient(dr);
                    break;

                //方案检查点排序
                case "SetPlanPointGo_Ambient":
                    strReturn = SetPlanPointGo_Ambient(dr);
                    break;
                //方案检查点顺序重排
                case "SetSortGo_Ambient":
                    strReturn = SetSortGo_Ambient(dr);
                    break;
                //获取其他任务检查点比例
                case "GetOtherPointPercentageByPlanId_Ambient":
                    strReturn = GetOtherPointPercentageByPlanId_Ambient(dr);
                    break;
                #endregion
                #region 巡更任务生成
                //根据用户ID、项目ID获取附属方案
                case "GetPlanTemplateList_GenerationTask_Ambient":
                    strReturn = GetPlanTemplateList_GenerationTask_Ambient(dr);
                    break;
                //获取方案下的巡更路线
                case "GetPlanRoute_Ambient":
                    strReturn = GetPlanRoute_Ambient(dr);
                    break;
                #endregion
                #region 巡更任务生成（环境巡逻）

                //开始生成任务
                case "StartTask_Ambient":
                    strReturn = StartTask_Ambient(dr);
                    break;
                //获取进度条
                case "TakeProgress_Ambient":
                    strReturn = TakeProgress_Ambient(dr);
                    break;
                //获取巡更任务生成记录统计数量
                case "GeneratingTaskProduceCount_Ambient":
                    strReturn = GeneratingTaskProduceCount_Ambient(dr);
                    break;
                //查询生产的任务列表
                case "GetTaskProduceList_Ambient":
                    strReturn = GetTaskProduceList_Ambient(dr);
                    break;

                //查询生产的任务公共列表
                case "GetTaskProduceCommList_Ambient":
                    strReturn = GetTaskProduceCommList_Ambient(dr);
                    break;

                //获取方案缓存
                case "GetTaskTempProblem_Ambient":
                    strReturn = GetTaskTempProblem_Ambient(dr);
                    break;
                //判断是否存在待发布的巡更任务
                case "IsTaskProduceImplement_Ambient":
                    strReturn = IsTaskProduceImplement_Ambient(dr);
                    break;
                //删除巡更任务生成
                case "DelTaskProduce_Ambient":
                    strReturn = DelTaskProduce_Ambient(dr);
                    break;

                #endregion
                #region 任务总览
                //查询批量发布的巡更计划列表
                case "GetPatrolPlanDetailsList_Ambient":
                    strReturn = GetPatrolPlanDetailsList_Ambient(dr);
                    break;
                //查询批量发布的巡更计划列表
                case "IsPlanImplement_Ambient":
                    strReturn = IsPlanImplement_Ambient(dr);
                    break;
                //删除批量发布的巡更计划
                case "DelTask_Ambient":
                    strReturn = DelTask_Ambient(dr);
                    break;
                #endregion

                #region 任务维护
                //查询计划维护列表
                case "GetInspectionPlanMaintenance_Ambient":
                    strReturn = GetInspectionPlanMaintenance_Ambient(dr);
                    break;
                //查询计划维护列表
                case "BuildTaskTemp_Ambient":
                    strReturn = BuildTaskTemp_Ambient(dr);
                    break;

                case "SelInspectionPlanMaintenance_Ambient":
                    strReturn = SelInspectionPlanMaintenance_Ambient(dr);
                    break;

                case "SaveInspectionPlanMaintenanceEdit_Ambient":
                    strReturn = SaveInspectionPlanMaintenanceEdit_Ambient(dr);
                    break;
                case "SeeHistory_Ambient":
                    strReturn = SeeHistory_Ambient(dr);
                    break;
                case "DelInspectionPlanMaintenance_Ambient":
                    strReturn = DelInspectionPlanMaintenance_Ambient(dr);
                    break;
                case "SaveInspectionPlanMaintenanceColse_Ambient":
                    strReturn = SaveInspectionPlanMaintenanceColse_Ambient(dr);
                    break;
                #endregion

                #region 巡检记录查询
                //查询巡更任务列表
                case "GetCpPlanTaskList_Ambient":
                    strReturn = GetCpPlanTaskList_Ambient(dr);
                    break;
                //查询巡更任务检查点列表
                case "GetCpPlanTaskPointList_Ambient":
                    strReturn = GetCpPlanTaskPointList_Ambient(dr);
                    break;
                //查询巡更任务照片
                case "GetCpPlanTaskFilesList_Ambient":
                    strReturn = GetCpPlanTaskFilesList_Ambient(dr);
                    break;

                //巡更任务检查标准明细
                case "GetPlanTaskStandard_Ambient":
                    strReturn = GetPlanTaskStandard_Ambient(dr);
                    break;
                //删除巡更任务附件
                case "DelCpFile_Ambient":
                    strReturn = DelCpFile_Ambient(dr);
                    break;
                //上报问题/整改
                case "TaskPointIncident_Ambient":
                    strReturn = TaskPointIncident_Ambient(dr);
                    break;
                //查询巡更路线
                case "GetTaskRoute_Ambient":
                    strReturn = GetTaskRoute_Ambient(dr);
                    break;
                #endregion

                #region 我的统计-工作任务统计
                //统计计划
                case "AmbientTaskStatistics_TaskLevel":
                    // As with the safety family, the statistics label leads with the family word,
                    // "Ambient", and no problem-statistics labels exist here.
                    strReturn = AmbientTaskStatistics_TaskLevel(dr);
                    break;
                #endregion
                #endregion

                #region 公共方法
                //根据任务ID查询任务发布范围
                case "GetCommRoleList":
                    // These shared labels carry no family suffix and appear nowhere else in the
                    // switch, so every family's client reaches the same handlers through them.
                    strReturn = GetCommRoleList(dr);
                    break;
                //获取点对象表地址
                case "GetPointObjectAddress":
                    strReturn = GetPointObjectAddress(dr);
                    break;

                //根据父级标识ID查询基础数据
                case "GetListSpace":
                    strReturn = GetListSpace(dr);
                    break;
                //获取序号最大值
                case "GetMaxSort":
                    strReturn = GetMaxSort(dr);
                    break;
                //根据用户名称验证用户是否存在
                case "SelUser":
                    strReturn = SelUser(dr);
                    break;
                //查询菜单（权限验证）
                case "DepMenuList":
                    // Menu lookup is dispatched like any other operation and goes through the same
                    // sensitive-SQL check first.
                    strReturn = DepMenuList(dr);
                    break;

                //根据条件查询
                case "GetComm":
                    strReturn = GetComm(dr);
                    break;

                //根据工作组织获取树形数据
                case "GetOrganTreeByOrgan":
                    strReturn = GetOrganTreeByOrgan(dr);
                    break;





                #endregion



                #endregion

            }

            // Reached after any case's break. It returns the handler's string, the inline JSON, or
            // the initial empty string when no label matched. Exceptions thrown by a handler or by
            // the inline queries are not caught here and propagate to the caller of Operate.
            return strReturn;
        }
    }
}
