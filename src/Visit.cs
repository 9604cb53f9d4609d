/*
 * Serves the customer-visit module: Operate takes an operation name and a DataTable, reads only
 * its first row, and routes to a handler that builds SQL against the Tb_Visit_* tables and views
 * and returns a string, mostly JSON. The dictionary, visit category, questionnaire category, visit
 * way and question item setups share one pattern: get one row, paged list, unpaged list, save
 * chosen by OpType, and soft delete guarded by GetIsDel reference counts. Plan handlers create,
 * edit, close and delete plans and their questionnaires, then call stored procedures to seed,
 * validate or rescore them. Paged handlers receive the out values of BaseGetData.GetList either in
 * the PageCount and Counts fields or in locals of the same names. Setup handlers report failures
 * as a serialized ExecResult, while plan writers return the text true or the exception message.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using ELBELIA.DBUtility;
using ELBELIA.BLL;
using ELBELIA.BLL.Cp;
using ELBELIA.BLL.OM;
using ELBELIA.Model;
using Newtonsoft.Json;
using ELBELIA.Model.PublicModel;
using ICSharpCode.SharpZipLib.Zip;
using ELBELIA.Model.Visit;

namespace Libraries
{
    /// <summary>
    /// Handler set for the visit operations. It extends PubInfo and overrides its Operate entry
    /// point, and every handler takes a single DataRow whose columns carry the request fields.
    /// </summary>
    public class Visit : PubInfo
    {

        /// <summary>
        /// 页数
        /// </summary>
        private int PageCount = 0, Counts = 0;
        /// <summary>
        /// Several plan, statistics and role handlers read LoginUserCode, LoginCommID or
        /// LoginSQLConnStr from this BasePage instance, while the other handlers use same-named
        /// members through Bp.
        /// </summary>
        BasePage bp = new BasePage();



        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="opType"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public override string Operate(string opType, System.Data.DataTable data)
        {
            // Stays empty when opType matches no case, so an unknown operation returns an empty
            // string rather than an error.
            string retStr = string.Empty;
            ///第一行数据
            DataRow dr = data.Rows[0];
            // Case labels are matched exactly and are case-sensitive. Each case calls the handler
            // of the same name, except GetFileList and GetVisitIncidentList, which are built
            // inline below.
            switch (opType)
            {
                case "GetModelDictionary":
                    retStr = GetModelDictionary(dr);//获取字典表
                    break;
                case "GetListDictionary":
                    retStr = GetListDictionary(dr);//获取字典列表
                    break;
                case "GetListDataTableDictionary":
                    retStr = GetListDataTableDictionary(dr);
                    break;
                case "SaveDictionary":
                    retStr = SaveDictionary(dr);//保存字典
                    break;
                case "DelDictionary":
                    retStr = DelDictionary(dr);//删除字典
                    break;

                case "GetModelVisitCategory":
                    retStr = GetModelVisitCategory(dr);//获取回访类型
                    break;
                case "GetListVisitCategory":
                    retStr = GetListVisitCategory(dr);//获取回访类型列表
                    break;
                case "SaveVisitCategory":
                    retStr = SaveVisitCategory(dr);//保存回访类型
                    break;
                case "DelVisitCategory":
                    retStr = DelVisitCategory(dr);//删除回访类型
                    break;
                case "GetModelQuestionnaireCategory":
                    retStr = GetModelQuestionnaireCategory(dr);//获取问卷类型
                    break;
                case "GetListQuestionnaireCategory":
                    retStr = GetListQuestionnaireCategory(dr);//获取问卷类型列表
                    break;
                case "SaveQuestionnaireCategory":
                    retStr = SaveQuestionnaireCategory(dr);//保存问卷类型
                    break;
                case "DelQuestionnaireCategory":
                    retStr = DelQuestionnaireCategory(dr);//删除问卷类型
                    break;
                case "GetModelVisitWay":
                    retStr = GetModelVisitWay(dr);//获取回访方式
                    break;
                case "GetListVisitWay":
                    retStr = GetListVisitWay(dr);//获取回访方式列表
                    break;

                case "GetListDataTableVisitWay":
                    retStr = GetListDataTableVisitWay(dr);//获取回访方式列表
                    break;
 
                case "SaveVisitWay":
                    retStr = SaveVisitWay(dr);//保存回访方式
                    break;
                case "DelVisitWay":
                    retStr = DelVisitWay(dr);//删除项目回访方式
                    break;
                case "GetModelVisitIssueSet":
                    retStr = GetModelVisitIssueSet(dr);//获取问答项目
                    break;
                case "GetListVisitIssueSet":
                    retStr = GetListVisitIssueSet(dr);//获取问答项目列表
                    break;
                case "SaveVisitIssueSet":
                    retStr = SaveVisitIssueSet(dr);//保存问答项目
                    break;
                case "DelVisitIssueSet":
                    retStr = DelVisitIssueSet(dr);//删除项目问答项目
                    break;
                case "GetVisitPlanList":
                    retStr = GetVisitPlanList(dr);//获取回访计划列表
                    break;
                case "GetVisitPlanByID":
                    retStr = GetVisitPlanByID(dr);//根据ID获取回访计划
                    break;
                case "SaveVisitPlan":
                    retStr = SaveVisitPlan(dr);//保存回访计划
                    break;
                case "DelVisitPlanByID":
                    retStr = DelVisitPlanByID(dr);//删除回访计划
                    break;
                case "GetVisitPlanQuestionnaireList":
                    retStr = GetVisitPlanQuestionnaireList(dr);//获取回访问卷列表
                    break;
                case "GetVisitPlanQuestionnaireByID":
                    retStr = GetVisitPlanQuestionnaireByID(dr);//根据ID获取回访计问卷
                    break;
                case "SaveVisitPlanQuestionnaire":
                    retStr = SaveVisitPlanQuestionnaire(dr);//保存回访计问卷
                    break;
                case "DelVisitPlanQuestionnaireByID":
                    retStr = DelVisitPlanQuestionnaireByID(dr);//删除回访问卷
                    break;
                case "ReloadVisitPlanQuestionQuestionnaire":
                    retStr = ReloadVisitPlanQuestionQuestionnaire(dr);//重新加载回问卷
                    break;
                case "GetCurrentHouseHoldCount":
                    retStr = GetCurrentHouseHoldCount(dr);//获取户数
                    break;
                
                case "GetFileList":
                    // Lists attachment rows that are not soft-deleted. KeyId, when present and
                    // non-empty, narrows them to one visited-customer detail, with its single
                    // quotes doubled for the T-SQL literal.
                    string strWhere = " AND ISNULL(IsDelete,0) = 0";
                    if (dr.Table.Columns.Contains("KeyId") && !string.IsNullOrEmpty(dr["KeyId"].ToString()))
                    {
                       strWhere  +=  string.Format("AND VisitingCustomersDetailID ='{0}'", dr["KeyId"].ToString().Replace("'", "''"));
                    }
                    // The page and rows columns are required. Rows are sorted on PhotoTime with
                    // sort flag 1 and keyed on ID, and the out values overwrite the class fields.
                    DataSet dsPhoto = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                                               strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()),
                                               "PhotoTime", 1, "Tb_Visit_VisitingCustomersDetailFile", "ID");
                    retStr = JSONHelper.ToEasyUiGrid(dsPhoto);
                    break;

                case "GetVisitIncidentList":
                    // Starts as whitespace only, so without KeyID every row of
                    // View_Tb_Visit_GetIncidentList is listed. Unlike GetFileList, no IsDelete
                    // condition is added here.
                    string IncidentWhere = "  ";
                    if (dr.Table.Columns.Contains("KeyID") && !string.IsNullOrEmpty(dr["KeyID"].ToString()))
                    {
                        IncidentWhere +=  " AND VisitingCustomersDetailID = '" + dr["KeyID"].ToString().Replace("'", "''") + "'";
                    }
                    // Sorted by CommID then IncidentDate with flag 1. Missing page or rows columns
                    // make Convert throw, and nothing in Operate catches it.
                    DataSet dsIncident = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                                               IncidentWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()),
                                               "CommID,IncidentDate", 1, "View_Tb_Visit_GetIncidentList", "ID");
                    retStr = JSONHelper.ToEasyUiGrid(dsIncident);
                    break;


                case "GetRoleList":
                    retStr = GetRoleList(dr);
                    break;
                case "SelUser":
                    retStr = SelUser(dr);
                    break;
                case "GetComm":
                    retStr = GetComm(dr);//获取所以小区列表
                    break;
                case "GetOrganTreeByOrgan":
                    retStr = GetOrganTreeByOrgan(dr);//获取机构树
                    break;
                case "GetVisitAuditList":
                    retStr = GetVisitAuditList(dr);//获取回访审核列表
                    break;
                case "GetModelVisitingCustomersDetail":
                    retStr = GetModelVisitingCustomersDetail(dr);//获取回访审核字段
                    break;
                case "SaveVisitingCustomersDetail":
                    retStr = SaveVisitingCustomersDetail(dr);//保存回访审核字段
                    break;
                case "GetVisitingCustomersDetailList":
                    retStr = GetVisitingCustomersDetailList(dr);//获取回访审核列表
                    break;
                case "ClosePlan":
                    retStr = ClosePlan(dr);//关闭计划
                    break;
                case "SaveVisitIncidentAcceptManage":
                    retStr = SaveVisitIncidentAcceptManage(dr);//保存事件受理单记录
                    break;
                case "GetListDataTableVCQuestionnaire":
                    retStr = GetListDataTableVCQuestionnaire(dr);//获取问卷列表
                    break;
                case "GetVisitingPersonnelDetailList":
                    retStr = GetVisitingPersonnelDetailList(dr);//获取汇总-回访人员统计表明细列表
                    break;
                case "GetVisitingContentDetailList":
                    retStr = GetVisitingContentDetailList(dr);//获取汇总-回访内容统计表明细列表
                    break;
                default:
                    break;
            }
            return retStr;

        }

        #region 回访字典表


        /// <summary>
        /// Returns the first non-deleted dictionary row matching the ID condition built by
        /// Help.GetSqlParamSplicing, serialized as a JSON array of at most one row. On any failure
        /// it returns an ExecResult instead, with msg 程序异常! (program exception) and the exception
        /// text in data, so callers must tell the two JSON shapes apart.
        /// </summary>
        public string GetModelDictionary(DataRow dr)
        {
            try
            {
                string whereSql = Help.GetSqlParamSplicing(dr, new string[,] { { "ID", "=" } });
                // TOP 1 caps the result at one row even if several rows satisfy the spliced
                // condition.
                string sql = "SELECT TOP 1 * FROM  Tb_Visit_Dictionary WHERE ISNULL(IsDelete,0)=0 " + whereSql.ToString();
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                return JsonConvert.SerializeObject(dt);
            }
            catch (Exception e)
            {
                ExecResult error = new ExecResult();
                error.msg = "程序异常!";
                error.data = e.ToString();
                return JsonConvert.SerializeObject(error);
            }
        }

        /// <summary>
        /// Paged dictionary list with exact DType and LIKE on Name. It is sorted on Sort with flag
        /// 0 and formatted for an EasyUI grid by JSONHelper.ToEasyUiGrid.
        /// </summary>
        public string GetListDictionary(DataRow dr)
        {
            try
            {
                string whereSql = Help.GetSqlParamSplicing(dr, new string[,] {
                    { "DType", "=" }, { "Name", "like" }});
                whereSql += "  AND ISNULL(IsDelete,0)=0 ";
                // The finished filter is stored on Bp.LoginExcelSQL before paging; each paged
                // setup list does the same.
                Bp.LoginExcelSQL = whereSql;
                // These locals hide the class fields of the same names, so this handler's paging
                // values stay inside the method.
                int PageCount = 0, Counts = 0;
                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, whereSql.ToString(),
                   Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 0, "Tb_Visit_Dictionary", "ID");
                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception e)
            {
                ExecResult error = new ExecResult();
                error.msg = "程序异常!";
                error.data = e.ToString();
                return JsonConvert.SerializeObject(error);
            }
        }
        /// <summary>
        /// Uses the same filters as GetListDictionary but without paging. Every matching
        /// non-deleted row comes back as a plain JSON array, so the request needs no page or rows
        /// columns.
        /// </summary>
        public string GetListDataTableDictionary(DataRow dr)
        {
            try
            {
                string whereSql = Help.GetSqlParamSplicing(dr, new string[,] {
                    { "DType", "=" }, { "Name", "like" }});
                string sql = "SELECT * FROM  Tb_Visit_Dictionary WHERE ISNULL(IsDelete,0)=0 " + whereSql.ToString();
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                return JsonConvert.SerializeObject(dt);
            }
            catch (Exception e)
            {
                ExecResult error = new ExecResult();
                error.msg = "程序异常!";
                error.data = e.ToString();
                return JsonConvert.SerializeObject(error);
            }
        }


        /// <summary>
        /// Inserts or updates one dictionary row from the request columns. AppGlobal.FillModel
        /// copies the columns onto the model, then OpType picks the statement. res.result is true
        /// only when the statement affects at least one row.
        /// </summary>
        public string SaveDictionary(DataRow dr)
        {
            ExecResult res = new ExecResult();
            string sql = string.Empty;

            try
            {
                Tb_Visit_Dictionary model = new Tb_Visit_Dictionary();
                AppGlobal.FillModel(dr, model);
                // Only the exact text Add inserts; every other value, add in lower case included,
                // takes the update path. A missing OpType column throws and is reported through
                // the catch.
                if (dr["OpType"].ToString() == "Add")
                {
                    // New rows always get a fresh GUID here, so any ID sent with an Add request is
                    // replaced.
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserId = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetInsertSql<Tb_Visit_Dictionary>(model, "");
                }
                else
                {
                    model.UpdateUserId = Bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    // Updates by the ID column. The delete flag and the add and delete audit
                    // columns are passed to the builder as a separate column argument, and only
                    // the update user and time are refreshed.
                    sql = SqlBuilderHelper.GetUpdateSql<Tb_Visit_Dictionary>(model, "", "ID", "IsDelete,AddUserId,AddTime,DelUserId,DelTime", "");
                }
        

                res.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql) > 0;
            }
            catch (Exception e)
            {
                res.msg = "程序异常!";
                res.data = e.ToString();
            }
            return JsonConvert.SerializeObject(res);
        }

        /// <summary>
        /// Soft-deletes one or more dictionary rows named in the comma-separated idList. The whole
        /// batch is refused when any of them is still referenced.
        /// </summary>
        public string DelDictionary(DataRow dr)
        {
            ExecResult res = new ExecResult();
            string sql = "";
            try
            {

                string ID = dr["idList"].ToString();
                // After quotes are doubled, a list such as a,b becomes a','b, so wrapping it in
                // IN('...') yields IN('a','b').
                ID = string.Join("','", ID.Replace("'", "''").Split(','));

                // Dictionary IDs are looked up in Tb_Visit_VisitIssueSet.IssueType and
                // Tb_Visit_Plan.CloseReason. A single referenced ID blocks the delete of every ID
                // in the request, with the message that the data is in use and may not be deleted.
                if (GetIsDel(ID, new[] { "Tb_Visit_VisitIssueSet", "Tb_Visit_Plan" }, new[] { "IssueType", "CloseReason" }) > 0)
                {
                    res.msg = "当前数据已经被业务引用,禁止删除!";
                    res.result = false;
                    return JsonConvert.SerializeObject(res);
                }

        
                // Flags the rows as deleted instead of removing them, recording the current user
                // and the server time from GETDATE().
                sql = string.Format(" UPDATE Tb_Visit_Dictionary SET IsDelete=1,DelUserId='{0}',DelTime=GETDATE() WHERE ID IN('{1}')",Bp.LoginUserCode,ID);
                res.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql) > 0;
            }
            catch (Exception e)
            {
                res.msg = "程序异常!";
                res.data = e.ToString();
            }
            return JsonConvert.SerializeObject(res);
        }

        private int GetIsDel(string id, string[] tableName, string[] whereField)
        {
            string sqlCommon = "DECLARE @Count INT=0;";

            // If whereField is shorter than tableName, indexing throws before any SQL runs.
            // Entries of whereField past tableName.Length are ignored.
            for (int i = 0; i < tableName.Length; i++)
            {
                // Every table named must have an IsDelete column, because each condition reads
                // ISNULL(IsDelete,0)=0.
                sqlCommon += $@"SELECT @Count+= COUNT(1) FROM {tableName[i]} WHERE ISNULL(IsDelete,0)=0 AND {whereField[i]} IN ('{id}');";
            }
            sqlCommon += "SELECT @Count;";
            return int.Parse( new DbHelperSQLP(Bp.LoginSQLConnStr).GetSingle(sqlCommon).ToString());
        }

        #endregion

        #region 回访类型

        /// <summary>
        /// Returns a single visit category by ID, with the same TOP 1 read and error envelope as
        /// GetModelDictionary.
        /// </summary>
        public string GetModelVisitCategory(DataRow dr)
        {
            try
            {
                string whereSql = Help.GetSqlParamSplicing(dr, new string[,] { { "ID", "=" } });
                string sql = "SELECT TOP 1 * FROM  Tb_Visit_VisitCategory WHERE ISNULL(IsDelete,0)=0 " + whereSql.ToString();
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                return JsonConvert.SerializeObject(dt);
            }
            catch (Exception e)
            {
                ExecResult error = new ExecResult();
                error.msg = "程序异常!";
                error.data = e.ToString();
                return JsonConvert.SerializeObject(error);
            }
        }

        /// <summary>
        /// Paged visit category list with LIKE filters on VisitCategory and Remark, sorted on Sort
        /// with flag 0.
        /// </summary>
        public string GetListVisitCategory(DataRow dr)
        {
            try
            {
                string whereSql = Help.GetSqlParamSplicing(dr, new string[,] {
                    { "VisitCategory", "like" }, { "Remark", "like" }});
                whereSql += "  AND ISNULL(IsDelete,0)=0 ";
                Bp.LoginExcelSQL = whereSql;
                int PageCount = 0, Counts = 0;
                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, whereSql.ToString(),
                   Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 0, "Tb_Visit_VisitCategory", "ID");
                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception e)
            {
                ExecResult error = new ExecResult();
                error.msg = "程序异常!";
                error.data = e.ToString();
                return JsonConvert.SerializeObject(error);
            }
        }

        /// <summary>
        /// Add inserts with a new GUID and creation audit; any other OpType updates by ID with the
        /// update audit, as SaveDictionary does.
        /// </summary>
        public string SaveVisitCategory(DataRow dr)
        {
            ExecResult res = new ExecResult();
            string sql = string.Empty;

            try
            {
                Tb_Visit_VisitCategory model = new Tb_Visit_VisitCategory();
                AppGlobal.FillModel(dr, model);
                if (dr["OpType"].ToString() == "Add")
                {
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserId = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetInsertSql<Tb_Visit_VisitCategory>(model, "");
                }
                else
                {
                    model.UpdateUserId = Bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetUpdateSql<Tb_Visit_VisitCategory>(model, "", "ID", "IsDelete,AddUserId,AddTime,DelUserId,DelTime", "");
                }
                

                res.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql) > 0;
            }
            catch (Exception e)
            {
                res.msg = "程序异常!";
                res.data = e.ToString();
            }
            return JsonConvert.SerializeObject(res);
        }

        /// <summary>
        /// Soft-deletes visit categories unless an ID appears in VisitCategoryID of questionnaire
        /// categories, visiting-customer questionnaires, question items or plans. All four tables
        /// are checked with one GetIsDel batch.
        /// </summary>
        public string DelVisitCategory(DataRow dr)
        {
            ExecResult res = new ExecResult();
            string sql = "";
            try
            {

                string ID = dr["idList"].ToString();
                ID = string.Join("','", ID.Replace("'", "''").Split(','));


                if (GetIsDel(ID, new[] {
                    "Tb_Visit_QuestionnaireCategory", "Tb_Visit_VisitingCustomersQuestionnaire",
                    "Tb_Visit_VisitIssueSet", "Tb_Visit_Plan" }, new[] {
                    "VisitCategoryID", "VisitCategoryID",
                    "VisitCategoryID", "VisitCategoryID" }) > 0)
                {
                    res.msg = "当前数据已经被业务引用,禁止删除!";
                    res.result = false;
                    return JsonConvert.SerializeObject(res);
                }
     
                sql = string.Format(" UPDATE Tb_Visit_VisitCategory SET IsDelete=1,DelUserId='{0}',DelTime=GETDATE() WHERE ID IN('{1}')",Bp.LoginUserCode,ID);
                res.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql) > 0;
            }
            catch (Exception e)
            {
                res.msg = "程序异常!";
                res.data = e.ToString();
            }
            return JsonConvert.SerializeObject(res);
        }

        #endregion

        #region 问卷类型
        /// <summary>
        /// Reads from View_Tb_Visit_QuestionnaireCategory instead of the table, so the view's
        /// columns are returned. The view must expose IsDelete for the filter to work.
        /// </summary>
        public string GetModelQuestionnaireCategory(DataRow dr)
        {
            try
            {
                string whereSql = Help.GetSqlParamSplicing(dr, new string[,] { { "ID", "=" } });
                string sql = "SELECT TOP 1 * FROM  View_Tb_Visit_QuestionnaireCategory WHERE ISNULL(IsDelete,0)=0 " + whereSql.ToString();
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                return JsonConvert.SerializeObject(dt);
            }
            catch (Exception e)
            {
                ExecResult error = new ExecResult();
                error.msg = "程序异常!";
                error.data = e.ToString();
                return JsonConvert.SerializeObject(error);
            }
        }

        /// <summary>
        /// Paged questionnaire category list from the view. It applies equality on VisitCategoryID
        /// and IsScore and LIKE on QuestionnaireCategory and Remark, sorted on Sort with flag 0.
        /// </summary>
        public string GetListQuestionnaireCategory(DataRow dr)
        {
            try
            {
                string whereSql = Help.GetSqlParamSplicing(dr, new string[,] {
                    { "VisitCategoryID", "=" }, { "QuestionnaireCategory", "like" },
                    { "IsScore", "=" }, { "Remark", "like" }});
                whereSql += "  AND ISNULL(IsDelete,0)=0 ";
                Bp.LoginExcelSQL = whereSql;
                int PageCount = 0, Counts = 0;
                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, whereSql.ToString(),
                   Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 0, "View_Tb_Visit_QuestionnaireCategory", "ID");
                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception e)
            {
                ExecResult error = new ExecResult();
                error.msg = "程序异常!";
                error.data = e.ToString();
                return JsonConvert.SerializeObject(error);
            }
        }

        /// <summary>
        /// Writes to Tb_Visit_QuestionnaireCategory through the model type, while the reads go
        /// through the view. Add gets a new GUID, and other OpType values update by ID.
        /// </summary>
        public string SaveQuestionnaireCategory(DataRow dr)
        {
            ExecResult res = new ExecResult();
            string sql = string.Empty;

            try
            {
                Tb_Visit_QuestionnaireCategory model = new Tb_Visit_QuestionnaireCategory();
                AppGlobal.FillModel(dr, model);
                if (dr["OpType"].ToString() == "Add")
                {
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserId = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetInsertSql<Tb_Visit_QuestionnaireCategory>(model, "");
                }
                else
                {
                    model.UpdateUserId = Bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetUpdateSql<Tb_Visit_QuestionnaireCategory>(model, "", "ID", "IsDelete,AddUserId,AddTime,DelUserId,DelTime", "");
                }

                

                res.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql) > 0;
            }
            catch (Exception e)
            {
                res.msg = "程序异常!";
                res.data = e.ToString();
            }
            return JsonConvert.SerializeObject(res);
        }

        /// <summary>
        /// Refuses deletion when any selected questionnaire category is referenced through
        /// QuestionnaireCategoryID in visiting-customer questionnaires, question items or plans.
        /// </summary>
        public string DelQuestionnaireCategory(DataRow dr)
        {
            ExecResult res = new ExecResult();
            string sql = "";
            try
            {

                string ID = dr["idList"].ToString();
                ID = string.Join("','", ID.Replace("'", "''").Split(','));

                if (GetIsDel(ID, new[] { "Tb_Visit_VisitingCustomersQuestionnaire", "Tb_Visit_VisitIssueSet", "Tb_Visit_Plan" }
                        , new[] { "QuestionnaireCategoryID", "QuestionnaireCategoryID", "QuestionnaireCategoryID" }) > 0)
                {
                    res.msg = "当前数据已经被业务引用,禁止删除!";
                    res.result = false;
                    return JsonConvert.SerializeObject(res);
                }
          
                sql = string.Format(" UPDATE Tb_Visit_QuestionnaireCategory SET IsDelete=1,DelUserId='{0}',DelTime=GETDATE() WHERE ID IN('{1}')",Bp.LoginUserCode,ID);
                res.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql) > 0;
            }
            catch (Exception e)
            {
                res.msg = "程序异常!";
                res.data = e.ToString();
            }
            return JsonConvert.SerializeObject(res);
        }

        #endregion

        #region 回访方式
        /// <summary>
        /// Returns a single visit way by ID from Tb_Visit_VisitWay, as a JSON array, or an
        /// ExecResult on failure.
        /// </summary>
        public string GetModelVisitWay(DataRow dr)
        {
            try
            {
                string whereSql = Help.GetSqlParamSplicing(dr, new string[,] { { "ID", "=" } });
                string sql = "SELECT TOP 1 * FROM  Tb_Visit_VisitWay WHERE ISNULL(IsDelete,0)=0 " + whereSql.ToString();
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                return JsonConvert.SerializeObject(dt);
            }
            catch (Exception e)
            {
                ExecResult error = new ExecResult();
                error.msg = "程序异常!";
                error.data = e.ToString();
                return JsonConvert.SerializeObject(error);
            }
        }

        /// <summary>
        /// Paged visit way list with LIKE on VisitWay and Remark and equality on IsUploadEnclosure.
        /// </summary>
        public string GetListVisitWay(DataRow dr)
        {
            try
            {
                string whereSql = Help.GetSqlParamSplicing(dr, new string[,] {
                    { "VisitWay", "like" }, { "IsUploadEnclosure", "=" }, { "Remark", "like" }});
                whereSql += "  AND ISNULL(IsDelete,0)=0 ";
                Bp.LoginExcelSQL = whereSql;
                int PageCount = 0, Counts = 0;
                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, whereSql.ToString(),
                   Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 0, "Tb_Visit_VisitWay", "ID");
                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception e)
            {
                ExecResult error = new ExecResult();
                error.msg = "程序异常!";
                error.data = e.ToString();
                return JsonConvert.SerializeObject(error);
            }
        }
        /// <summary>
        /// Unpaged visit way list. Here VisitWay is matched with = and IsUploadEnclosure with like,
        /// the reverse of the operators used by the paged list.
        /// </summary>
        public string GetListDataTableVisitWay(DataRow dr)
        {
            try
            {
                string whereSql = Help.GetSqlParamSplicing(dr, new string[,] {
                    { "VisitWay", "=" }, { "IsUploadEnclosure", "like" }});
                string sql = "SELECT * FROM  Tb_Visit_VisitWay WHERE ISNULL(IsDelete,0)=0 " + whereSql.ToString();
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                return JsonConvert.SerializeObject(dt);
            }
            catch (Exception e)
            {
                ExecResult error = new ExecResult();
                error.msg = "程序异常!";
                error.data = e.ToString();
                return JsonConvert.SerializeObject(error);
            }
        }

        /// <summary>
        /// Saves a visit way using the shared rule: Add inserts with a new GUID, and any other
        /// OpType updates by ID.
        /// </summary>
        public string SaveVisitWay(DataRow dr)
        {
            ExecResult res = new ExecResult();
            string sql = string.Empty;

            try
            {
                Tb_Visit_VisitWay model = new Tb_Visit_VisitWay();
                AppGlobal.FillModel(dr, model);
                if (dr["OpType"].ToString() == "Add")
                {
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserId = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetInsertSql<Tb_Visit_VisitWay>(model, "");
                }
                else
                {
                    model.UpdateUserId = Bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetUpdateSql<Tb_Visit_VisitWay>(model, "", "ID", "IsDelete,AddUserId,AddTime,DelUserId,DelTime", "");
                }

        

                res.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql) > 0;
            }
            catch (Exception e)
            {
                res.msg = "程序异常!";
                res.data = e.ToString();
            }
            return JsonConvert.SerializeObject(res);
        }

        /// <summary>
        /// Visited-customer details reference a visit way through two columns,
        /// AppointmentVisitWayID and VisitWayID. The same table is therefore listed twice, paired
        /// with one column each.
        /// </summary>
        public string DelVisitWay(DataRow dr)
        {
            ExecResult res = new ExecResult();
            string sql = "";
            try
            {

                string ID = dr["idList"].ToString();
                ID = string.Join("','", ID.Replace("'", "''").Split(','));

                if (GetIsDel(ID, new[]
                                {
                                    "Tb_Visit_VisitingCustomersDetail",
                                    "Tb_Visit_VisitingCustomersDetail"
                                },
                                new[]
                                {
                                    "AppointmentVisitWayID",
                                    "VisitWayID"
                                }) > 0)
                {
                    res.msg = "当前数据已经被业务引用,禁止删除!";
                    res.result = false;
                    return JsonConvert.SerializeObject(res);
                }
    
                sql = string.Format(" UPDATE Tb_Visit_VisitWay SET IsDelete=1,DelUserId='{0}',DelTime=GETDATE() WHERE ID IN('{1}')",Bp.LoginUserCode,ID);
                res.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql) > 0;
            }
            catch (Exception e)
            {
                res.msg = "程序异常!";
                res.data = e.ToString();
            }
            return JsonConvert.SerializeObject(res);
        }
        #endregion

        #region 问答项目

        /// <summary>
        /// Returns a single question item from View_Tb_Visit_VisitIssueSet by ID.
        /// </summary>
        public string GetModelVisitIssueSet(DataRow dr)
        {
            try
            {
                string whereSql = Help.GetSqlParamSplicing(dr, new string[,] { { "ID", "=" } });
                string sql = "SELECT TOP 1 * FROM  View_Tb_Visit_VisitIssueSet WHERE ISNULL(IsDelete,0)=0 " + whereSql.ToString();
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                return JsonConvert.SerializeObject(dt);
            }
            catch (Exception e)
            {
                ExecResult error = new ExecResult();
                error.msg = "程序异常!";
                error.data = e.ToString();
                return JsonConvert.SerializeObject(error);
            }
        }

        /// <summary>
        /// Paged question-item list from the view, sorted on Sort with flag 0.
        /// VisitCategoryID_VisitIssueSet uses the helper's repeatstring= operator, and
        /// IssueProperty is listed twice, once with like and once with =.
        /// </summary>
        public string GetListVisitIssueSet(DataRow dr)
        {
            try
            {
                string whereSql = Help.GetSqlParamSplicing(dr, new string[,] {
                {"VisitCategoryID_VisitIssueSet", "repeatstring=" }, { "QuestionnaireCategoryID", "=" },
                { "IsScore", "=" }, { "IssueType", "=" }, { "IssueName", "like" },
                { "IssueProperty", "like" }, { "IssueProperty", "=" }, { "IsProjectRequired", "=" }});
                whereSql += "  AND ISNULL(IsDelete,0)=0 ";


                Bp.LoginExcelSQL = whereSql;
                int PageCount = 0, Counts = 0;
                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, whereSql.ToString(),
                   Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "Sort", 0, "View_Tb_Visit_VisitIssueSet", "ID");
                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception e)
            {
                ExecResult error = new ExecResult();
                error.msg = "程序异常!";
                error.data = e.ToString();
                return JsonConvert.SerializeObject(error);
            }
        }

        /// <summary>
        /// Saves a question item. Unlike the other setup saves, the update path first goes through
        /// IsCheckTimeStamp; an insert skips that check.
        /// </summary>
        public string SaveVisitIssueSet(DataRow dr)
        {
            ExecResult res = new ExecResult();
            string sql = string.Empty;

            try
            {
                Tb_Visit_VisitIssueSet model = new Tb_Visit_VisitIssueSet();
                AppGlobal.FillModel(dr, model);
                if (dr["OpType"].ToString() == "Add")
                {
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserId = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetInsertSql<Tb_Visit_VisitIssueSet>(model, "");
                }
                else
                {
                    // The empty table argument is passed as is. When the check leaves res.result
                    // false, the method returns at once with whatever res holds, and no update is
                    // written.
                    IsCheckTimeStamp<Tb_Visit_VisitIssueSet>(model, ref res, "");
                    if (!res.result) return JsonConvert.SerializeObject(res);

                    model.UpdateUserId = Bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetUpdateSql<Tb_Visit_VisitIssueSet>(model, "", "ID", "IsDelete,AddUserId,AddTime,DelUserId,DelTime", "");
                }
                

                res.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql) > 0;
            }
            catch (Exception e)
            {
                res.msg = "程序异常!";
                res.data = e.ToString();
            }
            return JsonConvert.SerializeObject(res);
        }

        /// <summary>
        /// Soft-deletes question items listed in idList without the reference check the other setup
        /// deletes make.
        /// </summary>
        public string DelVisitIssueSet(DataRow dr)
        {
            ExecResult res = new ExecResult();
            string sql = "";
            try
            {

                string ID = dr["idList"].ToString();
                ID = string.Join("','", ID.Replace("'", "''").Split(','));
     
                sql = string.Format(" UPDATE Tb_Visit_VisitIssueSet SET IsDelete=1,DelUserId='{0}',DelTime=GETDATE() WHERE ID IN('{1}')",Bp.LoginUserCode,ID);
                res.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql) > 0;
            }
            catch (Exception e)
            {
                res.msg = "程序异常!";
                res.data = e.ToString();
            }
            return JsonConvert.SerializeObject(res);
        }



        #endregion

        #region 回访审核

        /// <summary>
        /// 获取回访审核列表
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetVisitAuditList(DataRow Row)
        {
            // Starts the audit-list filter over View_Tb_Visit_PlanFilter, which always excludes
            // soft-deleted plans.
            string strWhere = " AND ISNULL(IsDelete,0)=0";
            // Pairs of request column and match type for BaseFun.ConvertSearchSql. CommID uses
            // string=, while the other four use string.
            string[,] StrList = { 
                                {"CommID", "string="}, { "VisitCategoryID", "string"}, 
                                {"QuestionnaireCategoryID", "string" },{"RectificationPersonLiableName", "string" },
                                { "PlanName","string"} 
                            };
            strWhere += BaseFun.ConvertSearchSql(Row, StrList);
            //是否计分
            if (Row.Table.Columns.Contains("IsScore") && !string.IsNullOrEmpty(Row["IsScore"].ToString())
                                                     && Row["IsScore"].ToString() != "全部")
            {
                // The literal 全部 (all) and an empty value both mean no IsScore filter. Any other
                // value is compared with IsScore, with null treated as 0.
                strWhere += " AND ISNULL(IsScore,0)='" + Row["IsScore"].ToString().Replace("'", "''") + "'";
            }
            //计划开始日期
            if (Row.Table.Columns.Contains("PlanBeginTimeStart") && !string.IsNullOrEmpty(Row["PlanBeginTimeStart"].ToString()))
            {
                // Style 23 renders PlanBeginTime as year-month-day text, so the string comparison
                // orders rows by calendar day. The input passes through AppGlobal.ChkStr and
                // AppGlobal.StrDateToDate before being quoted.
                strWhere += " And CONVERT(VARCHAR(100),PlanBeginTime,23) >= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["PlanBeginTimeStart"].ToString())) + "'";
            }
            if (Row.Table.Columns.Contains("PlanBeginTimeEnd") && !string.IsNullOrEmpty(Row["PlanBeginTimeEnd"].ToString()))
            {
                // Both sides are day strings, so this upper bound includes the whole end day,
                // whatever the time part of PlanBeginTime.
                strWhere += " And CONVERT(VARCHAR(100),PlanBeginTime,23) <= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["PlanBeginTimeEnd"].ToString())) + "'";
            }

            //计划结束日期
            if (Row.Table.Columns.Contains("PlanEndTimeStart") && !string.IsNullOrEmpty(Row["PlanEndTimeStart"].ToString()))
            {
                // The plan end-date range uses the same day-string comparison, with both bounds
                // inclusive.
                strWhere += " And CONVERT(VARCHAR(100),PlanEndTime,23) >= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["PlanEndTimeStart"].ToString())) + "'";
            }
            if (Row.Table.Columns.Contains("PlanEndTimeEnd") && !string.IsNullOrEmpty(Row["PlanEndTimeEnd"].ToString()))
            {
                strWhere += " And CONVERT(VARCHAR(100),PlanEndTime,23) <= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["PlanEndTimeEnd"].ToString())) + "'";
            }
            //计划状态   
            if (Row.Table.Columns.Contains("PlanState") && !string.IsNullOrEmpty(Row["PlanState"].ToString())
                                                                    && Row["PlanState"].ToString() != "全部")
            {
                // Here PlanState is an equality filter with null treated as 0, whereas
                // GetVisitPlanList matches PlanState through the stringin search type.
                strWhere += " AND ISNULL(PlanState,0)='" + Row["PlanState"].ToString().Replace("'", "''") + "'";
            }
            //是否超期
            if (Row.Table.Columns.Contains("IsOverDue") && !string.IsNullOrEmpty(Row["IsOverDue"].ToString())
                                                                        && Row["IsOverDue"].ToString() != "全部")
            {
                // IsOverDue and IsClose are compared without ISNULL, so rows holding null in those
                // columns never match a chosen state.
                strWhere += " AND IsOverDue='" + Row["IsOverDue"].ToString().Replace("'", "''") + "'";
            }
            //是否关闭
            if (Row.Table.Columns.Contains("IsClose") && !string.IsNullOrEmpty(Row["IsClose"].ToString())
                                                         && Row["IsClose"].ToString() != "全部")
            {
                strWhere += " AND IsClose='" + Row["IsClose"].ToString().Replace("'", "''") + "'";
            }
            string strTable = "View_Tb_Visit_PlanFilter";
            
            // Paged on ID and sorted on AddTime with flag 1; the out values overwrite the class
            // fields PageCount and Counts. Missing page or rows columns throw, and this method has
            // no catch.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()),
                "AddTime", 1, strTable, "ID");
            string Easyui = JSONHelper.ToEasyUiGrid(ds);
            return Easyui;
        }

        /// <summary>
        /// 获取回访审核字段
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetModelVisitingCustomersDetail(DataRow dr)
        {
            // Returns a single visited-customer detail read from
            // View_Tb_Visit_VisitingCustomersDetailList, the same view the timestamp check in
            // SaveVisitingCustomersDetail is given.
            try
            {
                string whereSql = Help.GetSqlParamSplicing(dr, new string[,] { { "ID", "=" } });
                string sql = "SELECT TOP 1 * FROM  View_Tb_Visit_VisitingCustomersDetailList WHERE ISNULL(IsDelete,0)=0 " + whereSql.ToString();
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                return JsonConvert.SerializeObject(dt);
            }
            catch (Exception e)
            {
                ExecResult error = new ExecResult{msg = "程序异常!",data = e.ToString()};
                return JsonConvert.SerializeObject(error);
            }
        }

        /// <summary>
        /// 保存回访住户明细
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveVisitingCustomersDetail(DataRow dr)
        {
            // Saves the review of one visited-customer detail in a fixed order. It checks the
            // timestamp, marks the detail as reviewed by the current user, and rewrites
            // questionnaire scores from listVCQ. It then updates a named set of detail columns and
            // finally runs the procedure that refreshes the plan's statistics.
            ExecResult res = new ExecResult();
            string sql = string.Empty;

            try
            {
                Tb_Visit_VisitingCustomersDetail model = new Tb_Visit_VisitingCustomersDetail();
                AppGlobal.FillModel(dr, model);
 
               
                //验证乐观锁,查询最新的时间戳
                IsCheckTimeStamp<Tb_Visit_VisitingCustomersDetail>(model, ref res, "View_Tb_Visit_VisitingCustomersDetailList");
                // A failed timestamp check leaves res.result false and ends the save before
                // anything is written, so neither the scores nor the detail change.
                if (!res.result) return JsonConvert.SerializeObject(res);

                model.UpdateUserId = Bp.LoginUserCode;
                model.UpdateTime = DateTime.Now;

                //复核签名/回访审核状态，需记录复核人员和已复核状态
                model.ExamineUserCode = Bp.LoginUserCode;
                // Every successful save also counts as a review. The examiner code and time are
                // set to the current user and time, and IsExamine is forced to 1 whatever the
                // request held.
                model.ExamineTime = DateTime.Now;
                model.IsExamine = 1;

                // listVCQ is a required column of comma-separated ID_score pairs, for example
                // q1_5,q2_3. An empty string skips the score update entirely.
                string updateDataArr = dr["listVCQ"].ToString();
                //修改回访问卷的分值
                if (updateDataArr.Length > 0)
                {
                    DataRow drVCQ = null;
                    string tableMain =  "Tb_Visit_VisitingCustomersQuestionnaire";
                    // Gets the column metadata of the questionnaire table, limited to ID and
                    // RealScore. Each returned row carries the column name in its Name field.
                    DataTable dtColumn = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(BatchOperateSqlServer.GetColumnSortSql(tableMain, new[] { "ID", "RealScore" })).Tables[0];
                    {
                        string column = "";
                        foreach (DataRow dc in dtColumn.Rows)
                        {
                            column += $"{dc["Name"]},";// 获取datatable的列名
                        }

                        // WHERE 1<>1 matches no rows, so the query returns only the schema: an
                        // empty DataTable shaped like the target columns, ready to be filled.
                        sql = $"SELECT {column.TrimEnd(',')} FROM {tableMain} WHERE 1<>1";
                    }

                    DataTable dtVCQUpdate = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];    //要更新的数据次
                    string[] updateDataArrList = updateDataArr.Split(',');
                    foreach (string item in updateDataArrList)
                    {
                        // Each pair is split on the underscore, so q1_5 gives ID q1 and RealScore
                        // 5. A pair without an underscore makes arrList[1] throw; the catch
                        // reports it before any score is written.
                        string[] arrList =  item.Split('_');
                        drVCQ = dtVCQUpdate.NewRow();
                        drVCQ["ID"] = arrList[0];
                        drVCQ["RealScore"] = arrList[1];
                        dtVCQUpdate.Rows.Add(drVCQ);
                    }
                    // Writes all built rows in one batch, setting RealScore on rows matched by ID.
                    // This runs before the detail update, so a later failure leaves the new scores
                    // in place.
                    BatchOperateSqlServer.UpdateSingleTable(Bp.LoginSQLConnStr, dtVCQUpdate, dtColumn, tableMain, new[]{"RealScore"},new[]{"ID"});   // 批量更新主表
                }

                // Unlike the other saves, the fourth argument is empty here. The fifth names
                // RelationsWithOwners, ContactTelephone, VisitWayID, QuestionnaireRealScore,
                // VisitSummary, the review fields and the update audit.
                sql = SqlBuilderHelper.GetUpdateSql<Tb_Visit_VisitingCustomersDetail>(model, "", "ID", "", "RelationsWithOwners,ContactTelephone,VisitWayID,QuestionnaireRealScore,VisitSummary,IsExamine,ExamineUserCode,ExamineTime,UpdateUserId,UpdateTime");
                // res.result reflects only the detail update. The statistics procedure that
                // follows does not change it, though a failure there still fills msg and data.
                res.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql) > 0;
 

                //更新计划回访问题分数
                new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedure("Proc_Tb_Visit_Plan_StatisticsUpdate", new[] {
                    new SqlParameter("@PlanID",model.PlanID)});
            }
            catch (Exception e)
            {
                res.msg = "程序异常!";
                res.data = e.ToString();
            }
            return JsonConvert.SerializeObject(res);
        }

        /// <summary>
        /// 获取回访审核列表
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetVisitingCustomersDetailList(DataRow Row)
        {
            // PlanID is read without a column check, so a request lacking it throws. This method
            // has no catch, so the exception reaches the caller of Operate.
            string strWhere = " AND ISNULL(IsDelete,0)=0 AND PlanID='" + Row["PlanID"].ToString().Replace("'", "''") + "'";
            string[,] StrList = { 
                                {"RegionName", "string"}, {"BuildName", "string"}, 
                                {"RoomSign", "string" },{"CustName", "string" },
                                { "VisitUserName","string"} 
                            };
            // Region, building, room, customer and visitor names all use the string search type of
            // BaseFun.ConvertSearchSql.
            strWhere += BaseFun.ConvertSearchSql(Row, StrList);
            //是否有附件
            if (Row.Table.Columns.Contains("IsAttachment") && !string.IsNullOrEmpty(Row["IsAttachment"].ToString())
                                                     && Row["IsAttachment"].ToString() != "全部")
            {
                // 是 (yes) keeps details with at least one file and 否 (no) keeps those with none,
                // with null counted as zero. Any other value adds no condition.
                if (Row["IsAttachment"].ToString() == "是")
                {
                    strWhere += " AND ISNULL(FileCount,0) > 0 ";
                }
                else if (Row["IsAttachment"].ToString() == "否")
                {
                    strWhere += " AND ISNULL(FileCount,0) = 0 ";
                }
            }
            //是否有事件
            if (Row.Table.Columns.Contains("IsIncident") && !string.IsNullOrEmpty(Row["IsIncident"].ToString())
                                                     && Row["IsIncident"].ToString() != "全部")
            {
                if (Row["IsIncident"].ToString() == "是")
                {
                    // The incident filter reads the column InicdentCount, using the same yes/no
                    // rule as the attachment filter.
                    strWhere += " AND ISNULL(InicdentCount,0) > 0 ";
                }
                else if (Row["IsIncident"].ToString() == "否")
                {
                    strWhere += " AND ISNULL(InicdentCount,0) = 0 ";
                }
            }
            //回访状态 
            if (Row.Table.Columns.Contains("IsExamine") && !string.IsNullOrEmpty(Row["IsExamine"].ToString())
                                                                    && Row["IsExamine"].ToString() != "全部")
            {
                // The request value is compared with IsExamineName, not with the IsExamine column
                // used for sorting below.
                strWhere += " AND IsExamineName='" + Row["IsExamine"].ToString().Replace("'", "''") + "'";
            }
            //完成日期
            if (Row.Table.Columns.Contains("CompleteTimeStart") && !string.IsNullOrEmpty(Row["CompleteTimeStart"].ToString()))
            {
                // Completion-date bounds use the same year-month-day string comparison as the plan
                // dates, and both bounds are inclusive.
                strWhere += " And CONVERT(VARCHAR(100),CompleteTime,23) >= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["CompleteTimeStart"].ToString())) + "'";
            }
            if (Row.Table.Columns.Contains("CompleteTimeEnd") && !string.IsNullOrEmpty(Row["CompleteTimeEnd"].ToString()))
            {
                strWhere += " And CONVERT(VARCHAR(100),CompleteTime,23) <= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["CompleteTimeEnd"].ToString())) + "'";
            }

      
            string strTable = "View_Tb_Visit_VisitingCustomersDetailList";

            // Sorted by IsExamine then AddTime with flag 1, paged on ID.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()),
                "IsExamine,AddTime", 1, strTable, "ID");
            string Easyui = JSONHelper.ToEasyUiGrid(ds);
            return Easyui;
        }


        /// <summary>
        /// 获取回问卷列表
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListDataTableVCQuestionnaire(DataRow dr)
        {
            // Returns the unpaged questionnaire rows for a visited-customer detail as a JSON
            // array, or an ExecResult on failure.
            try
            {
                string whereSql = Help.GetSqlParamSplicing(dr, new string[,] {
                    { "VisitingCustomersDetailID", "=" }, { "Name", "like" }});
                string sql = "SELECT * FROM Tb_Visit_VisitingCustomersQuestionnaire WHERE ISNULL(IsDelete,0)=0 " + whereSql.ToString();
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                return JsonConvert.SerializeObject(dt);
            }
            catch (Exception e)
            {
                ExecResult error = new ExecResult{msg = "程序异常!", data = e.ToString()};
                return JsonConvert.SerializeObject(error);
            }
        }

        #endregion



        /// <summary>
        /// 获取回访人员统计表明细
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetVisitingPersonnelDetailList(DataRow Row)
        {
            #region 存储过程
            // Parameters for the per-person statistics procedure. VisitUserCode is declared with
            // room for up to 3999 characters, the other strings with 50.
            SqlParameter[] param = new SqlParameter[] 
                    { 
                        new SqlParameter("@PlanID",SqlDbType.VarChar,50),                 
                        new SqlParameter("@CommID",SqlDbType.VarChar,50),                      
                        new SqlParameter("@VisitUserCode",SqlDbType.VarChar,3999),   
                        new SqlParameter("@IsComplete",SqlDbType.VarChar,50),
                        new SqlParameter("@UserCode",SqlDbType.VarChar,50),                                                 
                    };
            param[0].Value = Row["PlanID"].ToString();
            // Community and user come from the bp field, not from the request, so the report
            // follows the logged-in community and user.
            param[1].Value = bp.LoginCommID;
            param[2].Value = Row["VisitUserCode"].ToString();
            param[3].Value = Row["IsComplete"].ToString();
            param[4].Value = bp.LoginUserCode;

            // The procedure runs on PubConstant.PrivateConnectionString, not Bp.LoginSQLConnStr.
            // Only its first result table is converted with DataTableToEasyUiJson, and without a
            // catch any failure propagates.
            DataTable table; string Easyui;
            //执行存储过程  
            table = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_Visit_GetAuditDetailAccordingToPerson", param, "RetDataSet").Tables[0];
            //获取datatable转换成Easyui的格式
            Easyui = JSONHelper.DataTableToEasyUiJson(table);
            #endregion
            return Easyui;
        }

        /// <summary>
        /// 获取回访内容统计表
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetVisitingContentDetailList(DataRow Row)
        {
            #region 存储过程
            // Per-question statistics for one plan. IssueName may carry up to 2000 characters, and
            // the user code comes from bp.
            SqlParameter[] param = new SqlParameter[] 
                    { 
                        new SqlParameter("@PlanID",SqlDbType.VarChar,50),                 
                        new SqlParameter("@IssueName",SqlDbType.VarChar,2000),   
                        new SqlParameter("@UserCode",SqlDbType.VarChar,50),                                                 
                    };
            param[0].Value = Row["PlanID"].ToString();
            param[1].Value = Row["IssueName"].ToString();
            param[2].Value = bp.LoginUserCode;

            // Follows the same call shape as the per-person report: private connection string,
            // first table only, and grid JSON from DataTableToEasyUiJson.
            DataTable table; string Easyui;
            //执行存储过程  
            table = new DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_Visit_GetAuditDetailAccordingToContent", param, "RetDataSet").Tables[0];
            //获取datatable转换成Easyui的格式
            Easyui = JSONHelper.DataTableToEasyUiJson(table);
            #endregion
            return Easyui;
        }

        #region 回访计划

        /// <summary>
        /// 关闭计划
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string ClosePlan(DataRow Row)
        {
            // Closes a plan by setting IsClose, the closing user and time, and the reason. It
            // returns the text true on success or the exception message, not JSON.
            try
            {
                string strPlanID = "";
                string strCloseReasong = "";

                if (Row.Table.Columns.Contains("ID") && !string.IsNullOrEmpty(Row["ID"].ToString()))
                {
                    strPlanID = Row["ID"].ToString().Replace("'", "''");
                }
                // The request column must be named CloseReasong; a request spelling it otherwise
                // leaves the reason empty.
                if (Row.Table.Columns.Contains("CloseReasong") && !string.IsNullOrEmpty(Row["CloseReasong"].ToString()))
                {
                    strCloseReasong = Row["CloseReasong"].ToString().Replace("'", "''");
                }

                string SqlIncident = @"Update Tb_Visit_Plan set IsClose=1," +
                           @"CloseUserCode='" + bp.LoginUserCode + @"'," +
                           "CloseTime=getdate()," +
                           @"CloseReason='" + strCloseReasong + @"'" +
                           @" where ID='" + strPlanID + @"';";
                // The affected row count is not checked, so an ID that matches no plan still
                // returns true.
                new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(SqlIncident);

            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "true";

        }

        /// <summary>
        /// 保存事件受理单明细信息
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        string SaveVisitIncidentAcceptManage(DataRow Row)
        {
            // Links a visited-customer detail to an incident by inserting one row with a
            // server-generated NEWID() key. No existing link is looked up first.
            try
            {

                string strCommID = "";
                string strPlanID = "";
                string strID = "";
                string strIncidentId = "";

                // Each column is optional: an absent or empty column adds an empty string to the
                // insert rather than raising an error.
                if (Row.Table.Columns.Contains("CommID") && !string.IsNullOrEmpty(Row["CommID"].ToString()))
                {
                    strCommID = Row["CommID"].ToString().Replace("'", "''");
                }
                if (Row.Table.Columns.Contains("PlanID") && !string.IsNullOrEmpty(Row["PlanID"].ToString()))
                {
                    strPlanID = Row["PlanID"].ToString().Replace("'", "''");
                }
                if (Row.Table.Columns.Contains("ID") && !string.IsNullOrEmpty(Row["ID"].ToString()))
                {
                    strID = Row["ID"].ToString().Replace("'", "''");
                }
                if (Row.Table.Columns.Contains("IncidentId") && !string.IsNullOrEmpty(Row["IncidentId"].ToString()))
                {
                    strIncidentId = Row["IncidentId"].ToString().Replace("'", "''");
                }

                // 插入回访客户关联 事件
                string SqlInsert = "INSERT INTO Tb_Visit_VisitingCustomersDetailIncident" +
                @"(ID,CommID,PlanID,VisitingCustomersDetailID,IncidentId)" +
                @"VALUES(NEWID(),'" + strCommID + @"','" + strPlanID + @"','" + strID + @"','" + strIncidentId + @"')";

                // The request's ID is stored as VisitingCustomersDetailID, not as the new row's
                // key.
                new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(SqlInsert);

            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "true";
        }


        #region 回访计划基本信息

        /// <summary>
        /// 获取回访计划列表
        /// </summary>
        /// <returns></returns>
        string GetVisitPlanList(DataRow Row)
        {
            // Plan-list filter over View_Tb_Visit_PlanFilter. It is close to GetVisitAuditList,
            // but its search pairs go through Common.SqlHelper.GetSearchSql.
            string strWhere = " AND ISNULL(IsDelete,0)=0";
            // PlanState uses the stringin type, so the search helper handles it instead of the
            // separate equality block the audit list has.
            string[,] StrList = { 
                                {"CommID", "string="}, { "VisitCategoryID", "string"}, 
                                {"QuestionnaireCategoryID", "string" },{"RectificationPersonLiableName", "string" },
                                { "PlanName","string"},{ "PlanState","stringin"} 
                            };
            strWhere += Common.SqlHelper.GetSearchSql(Row, StrList);
            //是否计分
            if (Row.Table.Columns.Contains("IsScore") && !string.IsNullOrEmpty(Row["IsScore"].ToString())
                                                     && Row["IsScore"].ToString() != "全部")
            {
                strWhere += " AND ISNULL(IsScore,0)='" + Row["IsScore"].ToString().Replace("'", "''") + "'";
            }
            //计划开始日期
            if (Row.Table.Columns.Contains("PlanBeginTimeStart") && !string.IsNullOrEmpty(Row["PlanBeginTimeStart"].ToString()))
            {
                strWhere += " And CONVERT(VARCHAR(100),PlanBeginTime,23) >= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["PlanBeginTimeStart"].ToString())) + "'";
            }
            if (Row.Table.Columns.Contains("PlanBeginTimeEnd") && !string.IsNullOrEmpty(Row["PlanBeginTimeEnd"].ToString()))
            {
                strWhere += " And CONVERT(VARCHAR(100),PlanBeginTime,23) <= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["PlanBeginTimeEnd"].ToString())) + "'";
            }

            //计划结束日期
            if (Row.Table.Columns.Contains("PlanEndTimeStart") && !string.IsNullOrEmpty(Row["PlanEndTimeStart"].ToString()))
            {
                strWhere += " And CONVERT(VARCHAR(100),PlanEndTime,23) >= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["PlanEndTimeStart"].ToString())) + "'";
            }
            if (Row.Table.Columns.Contains("PlanEndTimeEnd") && !string.IsNullOrEmpty(Row["PlanEndTimeEnd"].ToString()))
            {
                strWhere += " And CONVERT(VARCHAR(100),PlanEndTime,23) <= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(Row["PlanEndTimeEnd"].ToString())) + "'";
            }
            //是否超期
            if (Row.Table.Columns.Contains("IsOverDue") && !string.IsNullOrEmpty(Row["IsOverDue"].ToString())
                                                                        && Row["IsOverDue"].ToString() != "全部")
            {
                // IsOverDue and IsClose are matched exactly; the literal 全部 (all) and empty input
                // skip them.
                strWhere += " AND IsOverDue='" + Row["IsOverDue"].ToString().Replace("'", "''") + "'";
            }
            //是否关闭
            if (Row.Table.Columns.Contains("IsClose") && !string.IsNullOrEmpty(Row["IsClose"].ToString())
                                                         && Row["IsClose"].ToString() != "全部")
            {
                strWhere += " AND IsClose='" + Row["IsClose"].ToString().Replace("'", "''") + "'";
            }
            string strTable = "View_Tb_Visit_PlanFilter";

            // Paged on ID and sorted on AddTime with flag 1; the out values go to the shared
            // PageCount and Counts fields.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()),
                "AddTime", 1, strTable, "ID");
            string Easyui = JSONHelper.ToEasyUiGrid(ds);
            return Easyui;
        }


        /// <summary>
        /// 根据ID获取回访计划
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        string GetVisitPlanByID(DataRow Row)
        {
            // Gets one plan from View_Tb_Visit_PlanFilter by asking GetList for page 1 holding one
            // row. That table is then serialized with FromDataTable instead of the grid format.
            System.Text.StringBuilder strWhere = new System.Text.StringBuilder();
            strWhere.Append(" AND ISNULL(IsDelete,0)=0 ");

            Bll_Tb_CP_SysPoint tc = new Bll_Tb_CP_SysPoint();
            if (Row.Table.Columns.Contains("ID") && !string.IsNullOrEmpty(Row["ID"].ToString()))
            {

                // Without an ID the only condition is the delete flag, so the call returns the
                // first non-deleted plan under the AddTime sort, not an empty result.
                strWhere.Append(" And ID = '" + Row["ID"].ToString().Replace("'", "''") + "'");

            }

            string strTable = "View_Tb_Visit_PlanFilter";

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                strWhere.ToString(), Convert.ToInt32(1), Convert.ToInt32(1),
                "AddTime", 1, strTable, "ID");
            string jsonResult = JSONHelper.FromDataTable(ds.Tables[0]);
            return jsonResult;
        }


        /// <summary>
        /// 保存回访计划
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        string SaveVisitPlan(DataRow Row)
        {
            // Creates or edits a plan. Insert fills defaults, writes the row and runs the
            // procedure that seeds the plan's questionnaires. Edit builds an update whose column
            // set depends on PlanState. The method returns true or the exception text.
            try
            {
                Tb_Visit_Plan model = new Tb_Visit_Plan();
                AppGlobal.FillModel(Row, model);
                // OpType is compared in lower case, so Insert and INSERT also match. Values other
                // than insert and edit do nothing and still return true.
                if (Row["OpType"].ToString().ToLower() == "insert")
                {
                    // Counters, scores and the close flag start at zero. The ID is not generated
                    // here; the request must supply it, because the same value is passed to the
                    // seeding procedure.
                    model.AddTime = DateTime.Now;
                    model.AddUserId = bp.LoginUserCode;
                    model.IsDelete = 0;
                    model.QuestionnaireStandardScore = 0;
                    model.VisitHouseholds = 0;
                    model.ExamineHouseholds = 0;
                    model.QuestionnaireRealScore = 0;
                    model.IsClose = 0;
                    // The table name is passed explicitly, whereas the setup saves pass an empty
                    // string.
                    string SqlCommand = SqlBuilderHelper.GetInsertSql<Tb_Visit_Plan>(model, "Tb_Visit_Plan");
                    new DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(SqlCommand);

                    //初始化计划回访问卷
                    SqlParameter[] param = new SqlParameter[] 
                    { 
                        new SqlParameter("@PlanID",SqlDbType.VarChar,50),   
                        new SqlParameter("@VisitCategoryID",SqlDbType.VarChar,50),                 
                        new SqlParameter("@QuestionnaireCategoryID",SqlDbType.VarChar,50),                      
                        new SqlParameter("@UserCode",SqlDbType.VarChar,50),                                                 
                    };
                    param[0].Value = model.ID;
                    param[1].Value = model.VisitCategoryID;
                    param[2].Value = model.QuestionnaireCategoryID;
                    param[3].Value = bp.LoginUserCode;
                    // The insert and the seeding procedure run as separate calls on different
                    // connection strings. A failing procedure leaves the plan row inserted, and
                    // the caller receives the exception message.
                    DataSet ds1 = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_Visit_PlanInitPlanQuestionnaire", param, "RetDataSet");


                }
                else if (Row["OpType"].ToString().ToLower() == "edit")
                {
                    model.UpdateTime = DateTime.Now;
                    model.UpdateUserId = bp.LoginUserCode;
                    string SqlCommand = "";
                    // PlanState is read from the request, not from the stored plan. State 0 can
                    // change most plan fields, state 1 also keeps category, timing and scope
                    // columns out, and any other state builds no statement.
                    switch (Row["PlanState"].ToString())
                    {
                        case "0":
                            // Lists ID, CommID, PlanState, the score and household totals, the
                            // close fields and the audit columns in the fourth argument. The setup
                            // saves use that same slot for their delete and audit columns.
                            SqlCommand = SqlBuilderHelper.GetUpdateSql<Tb_Visit_Plan>(model, "Tb_Visit_Plan", "ID", "ID,CommID,PlanState,QuestionnaireStandardScore,VisitHouseholds,ExamineHouseholds,QuestionnaireRealScore,IsClose,CloseUserCode,CloseTime,CloseReason,AddUserId,AddTime,DelUserId,DelTime,IsDelete", "");


                            //验证计划
                            SqlParameter[] param = new SqlParameter[] 
                                { 
                                    new SqlParameter("@PlanID",SqlDbType.VarChar,50),                 
                                    new SqlParameter("@VisitCategoryID",SqlDbType.VarChar,50),                 
                                    new SqlParameter("@QuestionnaireCategoryID",SqlDbType.VarChar,50),                      
                                    new SqlParameter("@UserCode",SqlDbType.VarChar,50),                                                 
                                };
                            param[0].Value = model.ID;
                            param[1].Value = model.VisitCategoryID;
                            param[2].Value = model.QuestionnaireCategoryID;
                            param[3].Value = bp.LoginUserCode;
                            // The validation procedure runs before the update statement below. It
                            // therefore receives the new category IDs as parameters while the
                            // table still holds the old values, and its result set is not read.
                            DataSet ds1 = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_Visit_PlanValidate", param, "RetDataSet");
                            break;
                        case "1":
                            // The state 1 list adds VisitCategoryID, QuestionnaireCategoryID,
                            // IsScore, the plan dates, name, objective, room state, households,
                            // coverage, planner and remark, leaving few columns that can change.
                            SqlCommand = SqlBuilderHelper.GetUpdateSql<Tb_Visit_Plan>(model, "Tb_Visit_Plan", "ID", "ID,CommID,VisitCategoryID,QuestionnaireCategoryID,IsScore,PlanBeginTime,PlanEndTime,PlanName,PlanObjective,RoomState,TotalHouseholds,PlanCoverageRate,PlanUserCode,PlanTime,QuestionnaireStandardScore,Remark,PlanState,VisitHouseholds,ExamineHouseholds,QuestionnaireRealScore,IsClose,CloseUserCode,CloseTime,CloseReason,AddUserId,AddTime,DelUserId,DelTime,IsDelete", "");
                            break;
                    }
                    //更新计划
                    if (SqlCommand.Length > 0)
                    {
                        // Runs only when a state case produced SQL, so an edit with an
                        // unrecognised PlanState writes nothing yet returns true.
                        new DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(SqlCommand);
                    }
                }
            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "true";

        }

        /// <summary>
        /// 删除回访计划
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        string DelVisitPlanByID(DataRow Row)
        {
            // Soft-deletes the plan and physically deletes its plan questionnaires. The text true
            // is returned whether or not any row matched.
            try
            {
                string strID = "";

                if (Row.Table.Columns.Contains("ID") && !string.IsNullOrEmpty(Row["ID"].ToString()))
                {
                    strID = Row["ID"].ToString().Replace("'", "''");
                }

                // 删除回访计划
                string SqlCommand = @"update Tb_Visit_Plan set IsDelete=1," +
                           @"DelUserId='" + bp.LoginUserCode + @"'," +
                           "DelTime=getdate()" +
                           @" where ID='" + strID + "';\r\n                                    Delete Tb_Visit_PlanQuestionnaire where PlanID='" + strID + "';";
                // Both statements travel in one ExecuteSql call, separated by a semicolon, so the
                // questionnaire rows are removed in the same round trip as the plan is flagged.
                new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(SqlCommand);

            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "true";

        }
        #endregion

        #region 回访计划问卷

        /// <summary>
        /// 获取回访计划问卷列表
        /// </summary>
        /// <returns></returns>
        string GetVisitPlanQuestionnaireList(DataRow Row)
        {
            // Lists the questionnaire rows of one plan, reading the plan ID from the ID column. It
            // asks for a single page of 999999 rows so that every row arrives at once.
            System.Text.StringBuilder strWhere = new System.Text.StringBuilder();

            // Without ID no condition is added, and this query has no IsDelete filter, so
            // questionnaire rows of all plans are returned.
            if (Row.Table.Columns.Contains("ID") && !string.IsNullOrEmpty(Row["ID"].ToString()))
            {

                strWhere.Append(" And PlanID = '" + Row["ID"].ToString().Replace("'", "''") + "'");

            }

            string strTable = "View_Tb_Visit_PlanQuestionnaireFilter";

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                strWhere.ToString(), Convert.ToInt32(1), Convert.ToInt32(999999),
                "Sort", 0, strTable, "ID");
            string jsonResult = JSONHelper.FromDataTable(ds.Tables[0]);
            return jsonResult;
        }


        /// <summary>
        /// 根据ID获取回访计划问卷
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        string GetVisitPlanQuestionnaireByID(DataRow Row)
        {
            // Returns one plan questionnaire by its own ID, read as page 1 of size 1 and sorted on
            // Sort with flag 1.
            System.Text.StringBuilder strWhere = new System.Text.StringBuilder();

            if (Row.Table.Columns.Contains("ID") && !string.IsNullOrEmpty(Row["ID"].ToString()))
            {

                strWhere.Append(" And ID = '" + Row["ID"].ToString().Replace("'", "''") + "'");

            }

            string strTable = "View_Tb_Visit_PlanQuestionnaireFilter";

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                strWhere.ToString(), Convert.ToInt32(1), Convert.ToInt32(1),
                "Sort", 1, strTable, "ID");
            string jsonResult = JSONHelper.FromDataTable(ds.Tables[0]);
            return jsonResult;
        }


        /// <summary>
        /// 保存回访计划问卷
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        string SaveVisitPlanQuestionnaire(DataRow Row)
        {
            // Adds a questionnaire to a plan, then recalculates the plan's standard score through
            // Proc_Tb_Visit_PlanUpdateStandardScore using the model's PlanID.
            string SqlCommand = string.Empty;
            try
            {
                Tb_Visit_PlanQuestionnaire model = new Tb_Visit_PlanQuestionnaire();
                AppGlobal.FillModel(Row, model);
                // Only the exact lower-case text insert fills SqlCommand; the score procedure
                // below runs for every OpType.
                if (Row["OpType"].ToString() == "insert")
                {
                    model.AddUserId = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    // No ID is assigned here, unlike the setup saves, so the model keeps whatever
                    // FillModel copied from the request.
                    SqlCommand = SqlBuilderHelper.GetInsertSql<Tb_Visit_PlanQuestionnaire>(model, "");
                }
                else
                {
                }
                new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(SqlCommand);

                //更新总分
                SqlParameter[] param = new SqlParameter[] 
                    { 
                        new SqlParameter("@PlanID",SqlDbType.VarChar,50),                 
                        new SqlParameter("@UserCode",SqlDbType.VarChar,50),                                                 
                    };
                param[0].Value = model.PlanID;
                param[1].Value = bp.LoginUserCode;
                DataSet ds1 = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_Visit_PlanUpdateStandardScore", param, "RetDataSet");


            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "true";


        }


        /// <summary>
        /// 删除回访计问卷
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        string DelVisitPlanQuestionnaireByID(DataRow Row)
        {
            // Physically deletes one plan questionnaire, then recalculates the plan's standard
            // score from the remaining ones.
            try
            {
                string strID = "";

                if (Row.Table.Columns.Contains("ID") && !string.IsNullOrEmpty(Row["ID"].ToString()))
                {
                    strID = Row["ID"].ToString().Replace("'", "''");
                }

                // 删除回访计问卷
                string SqlCommand = @"Delete Tb_Visit_PlanQuestionnaire where ID='" + strID + "';";
                new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(SqlCommand);

                //更新总分
                SqlParameter[] param = new SqlParameter[] 
                    { 
                        new SqlParameter("@PlanID",SqlDbType.VarChar,50),                 
                        new SqlParameter("@UserCode",SqlDbType.VarChar,50),                                                 
                    };
                // PlanID is read without a column check only after the delete has run. A request
                // missing it still loses the row, skips the rescore and gets the exception message
                // back.
                param[0].Value = Row["PlanID"].ToString();
                param[1].Value = bp.LoginUserCode;
                DataSet ds1 = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_Visit_PlanUpdateStandardScore", param, "RetDataSet");


            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "true";

        }

        /// <summary>
        /// 重新加载回访问卷
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        string ReloadVisitPlanQuestionQuestionnaire(DataRow Row)
        {
            // Asks Proc_Tb_Visit_PlanReloadPlanQuestionnaire to rebuild the questionnaires for the
            // given PlanID. The procedure's result set is discarded, and true is returned unless
            // it throws.
            try
            {

                //初始化计划回访问卷
                SqlParameter[] param = new SqlParameter[] 
                { 
                    new SqlParameter("@PlanID",SqlDbType.VarChar,50),               
                    new SqlParameter("@UserCode",SqlDbType.VarChar,50),                                                 
                };
                param[0].Value = Row["PlanID"].ToString();
                param[1].Value = bp.LoginUserCode;
                DataSet ds1 = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_Visit_PlanReloadPlanQuestionnaire", param, "RetDataSet");

            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "true";
        }
        #endregion
        #endregion

        #region 公用接口

        /// <summary>
        /// 获取功能模块房屋房户
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        string GetCurrentHouseHoldCount(DataRow Row)
        {
            // Counts the rooms of one community whose RoomState is in the given comma list.
            // Soft-deleted rooms and IsSplitUnite values 1 and 3 are excluded, and any error,
            // including a missing column, yields the text 0.
            string strCount = "0";
            try
            {
                string strRoomState = Row["RoomState"].ToString();

                // RoomState 1,2 becomes 1','2, so the query reads RoomState in ('1','2'). Rooms
                // whose IsSplitUnite is null also drop out, because a null compared with <> is
                // never true.
                strRoomState = string.Join("','", strRoomState.Replace("'", "''").Split(','));//房屋状态
                StringBuilder sbSql = new StringBuilder();
                sbSql.AppendFormat(" SELECT COUNT(*) FROM view_HSPR_Room_Filter WHERE ISNULL(IsDelete,0)=0 AND IsSplitUnite <> 1 AND IsSplitUnite <> 3 AND CommID='{0}' AND RoomState in ('{1}')",
                Row["CommID"].ToString().Replace("'", "''"), strRoomState);

                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sbSql.ToString()).Tables[0];
                // COUNT(*) always returns one row, so this check only guards the indexing.
                if (dt.Rows.Count > 0)
                {
                    strCount = dt.Rows[0][0].ToString();
                }
            }
            catch (Exception)
            {
            }
            return strCount;

        }
        #endregion
        #region 用户角色

        /// <summary>
        /// 获取用户角色
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetRoleList(DataRow Row)
        {
            // Paged role list, built as a derived table of roles with their department and
            // department names. Department code, role name and community can each filter it.
            string strSqlEx = "";
            if (Row.Table.Columns.Contains("DepCode") && !string.IsNullOrEmpty(Row["DepCode"].ToString()))
            {
                // Matches the department code anywhere inside SortDepCode through LIKE '%…%'.
                strSqlEx += " AND d.SortDepCode LIKE '%" + Row["DepCode"].ToString().Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("RoleName") && !string.IsNullOrEmpty(Row["RoleName"].ToString()))
            {
                strSqlEx += " AND sr.RoleName LIKE '%" + Row["RoleName"].ToString().Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("CommID") && !string.IsNullOrEmpty(Row["CommID"].ToString()))
            {
                // Keeps role data whose CommID text occurs inside the supplied list, for example
                // 100001,100002, and whose CommID is six characters long, so only six-character
                // IDs can match.
                strSqlEx += " AND CHARINDEX(CONVERT(VARCHAR(10),rd.CommID),'" + Row["CommID"].ToString().Replace("'", "''") + "')>0 AND LEN(rd.CommID)=6 ";
            }

            // The LEFT JOIN to Tb_CP_TaskLevel matches when SysRoleCode occurs inside
            // TaskRoleCode. GROUP BY collapses the rows the joins multiply into one per role and
            // department.
            string strSQL = @" (select aa.*,dbo.[funGetDepNames](aa.SortDepCode) AS DepName from(SELECT sr.RoleCode,sr.RoleName,d.DepCode,d.SortDepCode FROM dbo.Tb_Sys_Role sr LEFT JOIN dbo.Tb_Sys_RoleData rd ON rd.RoleCode = sr.RoleCode LEFT JOIN dbo.Tb_Sys_department d ON sr.DepCode=d.DepCode LEFT JOIN dbo.Tb_CP_TaskLevel tl ON CHARINDEX(sr.SysRoleCode,tl.TaskRoleCode)>0 WHERE 1=1";
            strSQL += strSqlEx + @" GROUP BY sr.RoleCode,sr.RoleName,d.DepCode,d.SortDepCode)aa ) ";
            // GetDefinitionList pages over this SQL text instead of a table name, sorted and keyed
            // on RoleCode with flag 1.
            DataSet ds = BaseGetData.GetDefinitionList(bp.LoginSQLConnStr, out PageCount, out Counts,
                    Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "RoleCode", 1, strSQL, "RoleCode");
            string Easyui = JSONHelper.ToEasyUiGrid(ds);
            return Easyui;
        }

        #endregion

        #region 用户管理

        /// <summary>
        /// 选择用户
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string SelUser(DataRow Row)
        {
            // Paged user picker over View_Tb_Visit_SysUserFilter. Each filled request column adds
            // one AND condition.
            string strSqlEx = "";
            if (Row.Table.Columns.Contains("RoleCode") && Row["RoleCode"].ToString() != "")
            {
                // A user qualifies when any of their role codes occurs inside the supplied
                // RoleCode text, a substring test done with CHARINDEX.
                strSqlEx += " and UserCode in (SELECT UserCode FROM dbo.Tb_Sys_UserRole WHERE CHARINDEX(RoleCode,'" + Row["RoleCode"].ToString().Replace("'", "''") + "')>0)";
            }
            if (Row.Table.Columns.Contains("UserName") && Row["UserName"].ToString() != "")
            {
                // Input is trimmed and passed through AppGlobal.ToWildcard before its quotes are
                // doubled, then matched anywhere in the name. The login code and role name filters
                // below follow the same steps.
                strSqlEx += " and UserName like '%" + AppGlobal.ToWildcard(Row["UserName"].ToString().Trim()).Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("LoginCode") && Row["LoginCode"].ToString() != "")
            {
                strSqlEx += " and LoginCode like '%" + AppGlobal.ToWildcard(Row["LoginCode"].ToString().Trim()).Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("RoleName") && Row["RoleName"].ToString() != "")
            {
                strSqlEx += " and UserRoleNames like '%" + AppGlobal.ToWildcard(Row["RoleName"].ToString().Trim()).Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("SysRoleName") && Row["SysRoleName"].ToString() != "")
            {
                strSqlEx += " and UserSysRoleNames like '%" + AppGlobal.ToWildcard(Row["SysRoleName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (Row.Table.Columns.Contains("CkMobile") && Row["CkMobile"].ToString() != "")
            {
                // Any non-empty CkMobile value turns this filter on; the value itself is not read.
                strSqlEx += " and Isnull(isMobile,0) = 1 ";
            }
            if (Row.Table.Columns.Contains("CommID") && Row["CommID"].ToString() != "")
            {
                // Keeps users who hold a role whose role data carries the given CommID.
                strSqlEx += " AND UserCode in  (SELECT ur.UserCode FROM dbo.Tb_Sys_UserRole ur LEFT JOIN dbo.Tb_Sys_RoleData sr ON sr.RoleCode = ur.RoleCode WHERE sr.CommID='"+Row["CommID"].ToString().Replace("'", "''")+"')";
            }
            // Sorted and keyed on UserCode with flag 0.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                strSqlEx.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()),
                "UserCode", 0, "View_Tb_Visit_SysUserFilter", "UserCode");
            string Easyui = JSONHelper.ToEasyUiGrid(ds);
            return Easyui;
        }

        #endregion

        #region 小区列表查询
        /// <summary>
        /// 获取小区列表
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string GetComm(DataRow Row)
        {
            // Lists communities that are not soft-deleted, optionally limited to organ codes and a
            // name fragment. The rows come from the community business layer's GetListJoin and are
            // returned as grid JSON.
            StringBuilder sbwhere = new StringBuilder();

            string easyUiStr = "";

            string hiSearchOrganCode = string.Empty;
            string searchCommname = string.Empty;

            if (Row.Table.Columns.Contains("hiSearchOrganCode"))
            {
                hiSearchOrganCode = Row["hiSearchOrganCode"].ToString();

            }

            if (Row.Table.Columns.Contains("searchCommname"))
            {
                searchCommname = Row["searchCommname"].ToString();
            }

            sbwhere.Append(@" and isnull(community.IsDelete,0)!=1");


            // Split runs before the empty check; for an empty input the resulting array is never
            // used.
            string[] strOrganCodes = hiSearchOrganCode.Split(',');

            if (!string.IsNullOrEmpty(hiSearchOrganCode))
            {
                // A list containing the code 01 adds no organ condition at all. Otherwise codes
                // 02,03 become and (community.OrganCode = '02' or community.OrganCode = '03' ),
                // and the parentheses keep the OR inside the surrounding AND chain.
                if (!strOrganCodes.Contains("01"))
                {
                    for (int i = 0; i < strOrganCodes.Length; i++)
                    {
                        if (i == 0)
                        {
                            sbwhere.Append(" and (community.OrganCode = '" + strOrganCodes[i].Replace("'", "''") + "'");
                        }
                        else
                        {
                            sbwhere.Append(" or community.OrganCode = '" + strOrganCodes[i].Replace("'", "''") + "'");
                        }
                    }
                    sbwhere.Append(" ) ");
                }
            }

            if (!string.IsNullOrEmpty(searchCommname))
            {
                // The name fragment is matched anywhere in CommName, with its single quotes
                // doubled.
                sbwhere.Append(" and community.CommName like '%" + searchCommname.Replace("'", "''") + "%' ");
            }

            easyUiStr = JSONHelper.DataTableToEasyUiJson(new ELBELIA.BLL.HSPR.Bll_Tb_HSPR_Community().GetListJoin(sbwhere.ToString()).Tables[0]);

            return easyUiStr;
        }

        /// <summary>
        /// 获取机构树
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        string GetOrganTreeByOrgan(DataRow Row)
        {
            // Builds the organ tree with no extra filter, because SQLEx is set to an empty string
            // before Sys_Organ_Base_Filter reads the organs.
            string strWhere = string.Empty;
            DBComTables.Sys.TbSysOrgan model = new DBComTables.Sys.TbSysOrgan();
            model.SQLEx = strWhere;
            DataTable dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_Base_Filter(ref model);


            EasyUiTree tree = new EasyUiTree();
            // Links each row's OrganCode to its PrentOrganCode and labels nodes with OrganName, so
            // these names must match the columns the filter returns.
            string treeStr = tree.GetTreeJsonByTable(dt, "OrganCode", "OrganName", "PrentOrganCode", "", "OrganCode,PrentOrganCode");
            return treeStr;

        }



        #endregion
    }
}
