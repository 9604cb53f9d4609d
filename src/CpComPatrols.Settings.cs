/*
 * Maintains patrol reference data: dictionary entries, task levels, risk levels, score standards,
 * and the vacant-room and renovation building setups. Each public method takes a request DataRow,
 * builds a SQL string or stored-procedure call, and returns JSON text or a message string. Grid
 * methods read page and rows from the row and page through BaseGetData.GetList, and single-record
 * reads return one JSON row. The task-level and risk-level saves first run their sort-duplicate
 * check with opt 1 and parse its "True"/"False" text, and their deletes set IsDelete=1 rather than
 * removing rows. Most reads filter with ISNULL(IsDelete,0)=0, and quoted literals pass through
 * SqlEscape before being spliced in.
 */
using System;
using System.Linq; 
using System.Text;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.Model.Cp;
using ELBELIA.BLL.Cp;

using ELBELIA.Model;
using ELBELIA.DBUtility;

namespace Libraries
{
    /// <summary>
    /// 公用巡查
    /// </summary>
    public partial class CpComPatrols : PubInfo
    {
        /// <summary>
        /// PatrolDictionariesQuery and both SpecificStandardsSearch methods write GetList's out
        /// values into these shared fields, so they hold whatever the last such call produced.
        /// GetPatrolLevelList, GetListRiskLevel and the building-list methods declare locals with
        /// the same names, which hide these fields, so those calls leave them unchanged.
        /// </summary>
        int PageCount;
        int Counts;

        /// <summary>
        /// SQL字符串值转义
        /// </summary>
        private static string SqlEscape(object value)
        {
            // Null becomes the empty string; otherwise each single quote is doubled so the value
            // stays inside a '...' literal, e.g. O'Neil becomes O''Neil. Every caller still adds
            // the surrounding quotes itself.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }


        #region 规范化执行-查询巡查位置表数据

        /// <summary>
        /// 查询巡查位置表记录
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetListSpace(DataRow row)
        {
            // ISNULL(IsDelete,0)=0 treats a NULL flag as not deleted, so a row is hidden only once
            // IsDelete holds a non-zero value such as the 1 written by the delete methods below.
            string strSql = "SELECT * FROM  VIEW_Tb_EQ_Space_Filter Where 1=1 AND ISNULL(IsDelete,0)=0";
            // Each pair names a request column and the comparison Help.GetSqlParamSplicing should
            // use for it; the result is appended directly after the fixed WHERE clause.
            strSql += Help.GetSqlParamSplicing(row, new string[,]{ 
                        {"SpaceId","StringIn"}, {"SystemId","CharIndex"}, {"CommID","="}, {"IncidentArea","="}
                        ,{"SpaceAddress","like"},  {"SpaceName","like"}  });//拼接条件
            // The whole filtered view is serialized without paging, unlike the grid methods
            // further down.
            DataTable QueryData = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
            return JSONHelper.FromDataTable(QueryData);
        }

        /// <summary>
        /// 巡查整改-页面初始化时根据数据的地点名称来自动带出详细地址
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetPointObjectAddress(DataRow dr)
        {
            string str = "";
            // Reads the row's CommId column and looks up the first non-deleted community with that
            // CommID; when none matches, the method returns the empty string rather than "{}".
            string strSql = string.Format("SELECT TOP 1 * FROM  Tb_HSPR_Community WHERE ISNULL(IsDelete,0)=0 AND CommID = '{0}'",
                SqlEscape(dr["CommId"]));
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                str = JSONHelper.ToJsonRow(dt.Rows[0]);
            }
            return str;
        }
        #endregion


        #region 规范化执行-字典维护

        /// <summary>  
        ///抽屉菜单--字典查询
        /// </summary>         
        /// <param name="Row"></param>
        /// <returns></returns>
        public string PatrolDictionariesQuery(System.Data.DataRow Row)
        {
            StringBuilder sbSql = new StringBuilder();
            // Base filter: non-deleted entries, excluding every entry whose DType is '任务类型'. The
            // optional filters below are appended after it.
            sbSql.Append(" AND ISNULL(IsDelete,0)=0 and DType<>'任务类型' ");//任务类型不需要加载

            //巡查-类型
            if (Row.Table.Columns.Contains("DType") && !string.IsNullOrEmpty(Row["DType"].ToString()))
            {
                sbSql.Append(" And DType='" + SqlEscape(Row["DType"]) + "'");
            }
            //巡查-名称
            if (Row.Table.Columns.Contains("Name") && !string.IsNullOrEmpty(Row["Name"].ToString()))
            {
                // Name is a contains match with '%' on both sides, so "门" matches any name
                // containing that character.
                sbSql.Append(" and Name LIKE '%" + SqlEscape(Row["Name"]) + "%'");

            }
            string TableName = @"Tb_CP_Dictionary";
            // page and rows must be present and convertible to Int32, or Convert throws. Results
            // are ordered by DType then Sort and keyed by Id, and the page count and total land in
            // the PageCount and Counts fields.
            DataSet ds = Libraries.BaseGetData.GetList
                (Bp.LoginSQLConnStr, out PageCount, out Counts, sbSql.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "DType,Sort", 1, TableName, "Id");
            string jsonstr = Libraries.JSONHelper.ToEasyUiGrid(ds);
            return jsonstr;
        }


        /// <summary>
        /// 字典数据-保存
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SaveDictionary(System.Data.DataRow Row)
        {
            // An empty string means success; any other text is the message returned to the caller.
            string resultMsg = "";
            // Copies the row's values into M_Dictionary, so the Name, DType and Id used below come
            // from this request.
            AppGlobal.FillModel(Row, M_Dictionary);
            string strWhere = "Name='" + SqlEscape(M_Dictionary.Name) + "' and DType='" + SqlEscape(M_Dictionary.DType) + "' and ISNULL(ISDELETE,0)=0 ";
            DataTable dt = new DataTable();
            // Only the exact text "insert" takes the add path. Any other OpType, including an
            // empty one, is treated as an update of the record named by M_Dictionary.Id.
            if (Row["OpType"].ToString() == "insert")
            {
                // An insert is refused when any non-deleted entry already has the same Name within
                // the same DType. The same Name under a different DType is allowed.
                dt = B_Dictionary.GetList(strWhere).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    resultMsg = "同类型的字典名称不能重复！";
                }
                else
                {
                    // New entries get a fresh GUID string as Id, replacing whatever Id the row
                    // carried.
                    M_Dictionary.Id = System.Guid.NewGuid().ToString();
                    B_Dictionary.Add(M_Dictionary);
                }
            }
            else
            {
                // For an update, the duplicate search excludes the record's own Id, so saving an
                // entry with its name unchanged finds nothing and goes straight to Update.
                strWhere = "Name='" + SqlEscape(M_Dictionary.Name) + "' and DType='" + SqlEscape(M_Dictionary.DType) + "' AND Id !='" + SqlEscape(M_Dictionary.Id) + "' and ISNULL(ISDELETE,0)=0 ";
                dt = B_Dictionary.GetList(strWhere).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    // A row the database matched is rejected only if its Name also equals
                    // M_Dictionary.Name under C#'s ordinal comparison. A match that differs under
                    // that comparison, for example only in letter case where the database
                    // collation ignores case, goes on to Update.
                    if (dt.Rows[0]["Name"].ToString() == M_Dictionary.Name && dt.Rows[0]["Id"].ToString() != M_Dictionary.Id)
                    {
                        resultMsg = "同类型的字典名称不能重复！";
                    }
                    else
                    {
                        B_Dictionary.Update(M_Dictionary);
                    }
                }
                else
                {
                    B_Dictionary.Update(M_Dictionary);
                }
            }
            return resultMsg;
        }

        /// <summary>
        /// 巡查字典-删除
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string DelDictionary(System.Data.DataRow Row)
        {
            string resultMsg = "";
            // Passes the row's Id to B_Dictionary.Delete and always returns the empty success
            // message; no existence or usage check is made here.
            B_Dictionary.Delete(Row["Id"].ToString());
            return resultMsg;
        } 
        #endregion


        #region 规范化执行-巡查级别管理

        /// <summary>
        /// 查询巡查类型的巡查级别
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public string GetPatrolLevelList(DataRow row)
        {
            // Conditions are built first and the soft-delete filter is appended after them; the
            // combined text is the where fragment handed to GetList, not a full SELECT.
            string strSql = Help.GetSqlParamSplicing(row, new string[,]{
                        {"LevelId","CharIndex"}, {"TaskType","="}, {"TaskLevelName","="}, {"IsScore","="}
                        ,{"TaskRoleCode","CharIndex"}, {"CheckRoleCode","CharIndex"},{"AuditingRoleCode","CharIndex"} });//拼接条件
            strSql += "  AND ISNULL(IsDelete,0)=0 ";
            if (row.Table.Columns.Contains("TypeId") && !string.IsNullOrEmpty(row["TypeId"].ToString()))
            {
                // TypeId is a second way to demand TaskType equality, applied in addition to any
                // TaskType condition spliced above.
                strSql += " AND TaskType = '" + SqlEscape(row["TypeId"]) + "'";
            }
            if (row.Table.Columns.Contains("TaskTypeName") && !string.IsNullOrEmpty(row["TaskTypeName"].ToString()))
            {
                // Matches by dictionary name contained in the request text: CHARINDEX(Name,
                // input)>0 holds when the dictionary Name appears inside the passed string. So
                // "消防,安防" selects the entries named 消防 and 安防, plus any shorter name that occurs
                // inside that text.
                strSql += " AND TaskType IN (SELECT id FROM dbo.Tb_CP_Dictionary WHERE CHARINDEX(Name,'" + SqlEscape(row["TaskTypeName"]) + "')>0)";
            }
            // The where fragment is kept in LoginExcelSQL so an export can reuse the same filter.
            this.Bp.LoginExcelSQL = strSql.ToString();//导出SQL
            // These locals hide the class fields, so this call leaves PageCount and Counts as they
            // were.
            Int32 PageCount = 0;
            Int32 Counts = 0;
            // Pages over the View_Tb_CP_TaskLevel view sorted by Sort and keyed by LevelId.
            DataSet QueryData = Libraries.BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strSql, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "Sort", 0, "View_Tb_CP_TaskLevel", "LevelId");
            return JSONHelper.ToEasyUiGrid(QueryData);
        }

       /// <summary>
        /// 巡查级别-查询列表-带角色权限
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetPatrolLevelList_Role(System.Data.DataRow row)
        {
            // TypeId is read without a column check, so the row must contain it. The current
            // user's code is passed alongside it.
            SqlParameter[] parameters =
              {
                  new SqlParameter("@TypeId",row["TypeId"].ToString()),
                  new SqlParameter("@UserCode",bp.LoginUserCode)
              };
            // Runs on PubConstant.PrivateConnectionString rather than the connection the other
            // level queries use, and serializes the procedure's first table.
            DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Cp_GetPatrolLevelList_Role", parameters, "RetDataSet").Tables[0];
            return JSONHelper.FromDataTable(dt);
        }


        /// <summary>
        /// 获取巡更级别信息
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public string SelPatrolLevel(DataRow row)
        {
            string str = "";
            // The request's ID column holds the LevelId. Returns the first non-deleted match as
            // one JSON row, or "" when none exists.
            string strSql = "SELECT TOP 1 * FROM  View_Tb_CP_TaskLevel where ISNULL(IsDelete,0)=0 and LevelId = '" + SqlEscape(row["ID"]) + "'";
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                str = JSONHelper.ToJsonRow(dt.Rows[0]);
            }
            return str;
        }

        /// <summary>
        /// 验证序号-巡更级别管理
        /// </summary>
        /// <param name="opt">0 直接JSON返回结果 1 返回BOOL值</param>
        /// <returns></returns>
        public string GetIsSortRepeat(DataRow row, int opt)
        {
            // Defaults to passing, so a Sort with no clash yields true.
            string resultMsg = "通过!";
            bool result = true;
            try
            {
                // A new record (empty ID) is checked against every non-deleted level, while an
                // edit excludes its own LevelId. Example: editing level A with Sort 3 while level
                // B already has Sort 3 finds B and fails.
                string strSql = string.Format("SELECT TOP 1 LevelId FROM Tb_CP_TaskLevel WHERE ISNULL(IsDelete,0)=0 AND Sort = '{0}'", SqlEscape(row["Sort"]));
                string id = row["ID"].ToString();
                if (!string.IsNullOrEmpty(id))
                {
                    strSql += " AND LevelId != '" + SqlEscape(id) + "'";
                }
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    result = false;
                    resultMsg = "序号重复!";
                }
            }
            catch (System.Exception)
            {
                // On any error the check still reports true, with the message "程序异常!", so a caller
                // using opt 1 proceeds with its save.
                resultMsg = "程序异常!";
                result = true;
            }
            // opt 0 returns the JSON built by ResultMsg. Any other opt returns bool.ToString,
            // "True" or "False", which SavePatrolLevel reads back with bool.Parse.
            if (opt == 0)
            {
                return ResultMsg(result, resultMsg, "");
            }
            else
            {
                return result.ToString();
            }
        }

        /// <summary>
        /// 保存巡更级别信息
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public string SavePatrolLevel(DataRow row)
        {
            int result = 0;
            string resultMsg = "";
            // This initial procedure name is always replaced below before ExecuteSql runs.
            string sql = "Proc_Tb_CP_TaskLevel_Update";
            try
            {
                Tb_CP_TaskLevel model = new Tb_CP_TaskLevel();
                // FillModel copies row values into the model, and LevelId is then taken explicitly
                // from the ID column; an empty ID means a new level.
                AppGlobal.FillModel(row, model);
                model.LevelId = row["ID"].ToString();
                //验证序号
                if (!bool.Parse(GetIsSortRepeat(row, 1)))
                {
                    // Checked before any write: a clashing Sort returns this failure JSON at once
                    // and nothing is saved.
                    return string.Format(_resultMsgTemplate, "false", "序号重复,请从新填写新的序号!", "");
                }
                //保存
                if (string.IsNullOrEmpty(model.LevelId))
                {
                    // New levels get a GUID LevelId and creation stamps from the current user and
                    // the server clock.
                    model.LevelId = Guid.NewGuid().ToString();
                    model.AddUserId = bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetInsertSql<Tb_CP_TaskLevel>(model, "Tb_CP_TaskLevel");
                }
                else
                {
                    model.OperationUserId = bp.LoginUserCode;
                    model.OperationTime = DateTime.Now;
                    // The update is keyed by LevelId. The fourth argument names the soft-delete
                    // and creation audit columns, which are stamped in the insert branch and in
                    // DelPatrolLevel rather than here.
                    sql = SqlBuilderHelper.GetUpdateSql<Tb_CP_TaskLevel>(model, "Tb_CP_TaskLevel", "LevelId", "IsDelete,DelTime,DelUserId,AddTime,AddUserId", "");
                }
                // Success means ExecuteSql reported more than zero affected rows. An exception
                // leaves result at 0, so failure is reported with "程序异常!".
                result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (System.Exception)
            {
                resultMsg = "程序异常!";
            }
            return ResultMsg(result > 0, resultMsg, "");
        }

        /// <summary>
        /// 删除巡查级别
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public string DelPatrolLevel(DataRow row)
        {
            int result = 0;
            string resultMsg = "";
            string sql = "";
            try
            {
                // Soft delete: marks the level and stamps who deleted it and when, so the
                // ISNULL(IsDelete,0)=0 filters hide it. An ID that matches no row updates zero
                // rows and returns failure with an empty message.
                sql = string.Format(" UPDATE Tb_CP_TaskLevel SET IsDelete=1,DelUserId='{0}',DelTime=GETDATE() WHERE LevelId='{1}'", SqlEscape(bp.LoginUserCode), SqlEscape(row["ID"]));
                result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (System.Exception)
            {
                resultMsg = "程序异常!";
            }
            return ResultMsg(result > 0, resultMsg, "");
        }

        /// <summary>
        /// 考核方案单个审核权限判断
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string ExaminePlanTemplateGetAuditing(System.Data.DataRow Row)
        {
            string result = "";
            // Returns "1" when the procedure yields any row for this user and level. It returns ""
            // when the procedure yields none, or when LevelId is missing or empty.
            if (Row.Table.Columns.Contains("LevelId") && !string.IsNullOrEmpty(Row["LevelId"].ToString()))
            {
                SqlParameter[] parameters =
    new SqlParameter[]{
                   new SqlParameter("@userCode",SqlDbType.NVarChar,36),
                new SqlParameter("@LevelId",SqlDbType.VarChar,36)};
                // Both parameters are sized 36, the length of a GUID string such as
                // Guid.NewGuid().ToString() gives for a new LevelId. The id is trimmed before
                // being passed.
                parameters[0].Value = bp.LoginUserCode;
                parameters[1].Value = Row["LevelId"].ToString().Trim();
                DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_CP_TaskLevel_Auditing_File", parameters, "ds").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    result = "1";
                }
            }
            return result;

        }


        /// <summary>
        /// 考核方案批量审核权限判断
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string ExaminePlanTemplateGetAuditingBatch(System.Data.DataRow Row)
        {
            // Starts as granted: a missing or empty LevelId returns "1", and every listed id must
            // yield at least one row to keep it.
            string result = "1";
            if (Row.Table.Columns.Contains("LevelId") && !string.IsNullOrEmpty(Row["LevelId"].ToString()))
            {
                // Comma-separated ids are checked one by one. A single id without rows sets the
                // result to "", but the loop still calls the procedure for the rest: "a,b,c" with
                // only b lacking rows gives "" after three calls. Pieces are passed exactly as
                // split, without the Trim used by the single-id check.
                string[] levelIds = Row["LevelId"].ToString().Split(',');
                for (int i = 0; i < levelIds.Length; i++)
                {

                    SqlParameter[] parameters =
         new SqlParameter[]{
                   new SqlParameter("@userCode",SqlDbType.NVarChar,36),
                new SqlParameter("@LevelId",SqlDbType.VarChar,36)};
                    parameters[0].Value = bp.LoginUserCode;
                    parameters[1].Value = levelIds[i];
                    DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_CP_TaskLevel_Auditing_File", parameters, "ds").Tables[0];
                    if (dt.Rows.Count == 0)
                    {
                        result = "";
                    }
                }
            }
            return result;

        }




        /// <summary>
        /// 考核方案单个核查
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string ExaminePlanTemplateGetCheck(System.Data.DataRow Row)
        {
            // Same contract as the single auditing check, "1" for any returned row and ""
            // otherwise, but against the check procedure.
            string result = "";
            if (Row.Table.Columns.Contains("LevelId") && !string.IsNullOrEmpty(Row["LevelId"].ToString()))
            {
                SqlParameter[] parameters =
    new SqlParameter[]{
                   new SqlParameter("@userCode",SqlDbType.NVarChar,36),
                new SqlParameter("@LevelId",SqlDbType.VarChar,36)};
                parameters[0].Value = bp.LoginUserCode;
                parameters[1].Value = Row["LevelId"].ToString().Trim();
                DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_CP_TaskLevel_Check_File", parameters, "ds").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    result = "1";
                }
            }
            return result;
        }

        /// <summary>
        /// 巡查级别列表查询-根据角色权限
        /// </summary>
        /// <returns></returns>
        public string CanSeeTaskLevel()
        {
            string str = "";
            // Joins the user's roles to levels whose CanSeeRoleCode contains the role's
            // SysRoleCode, or is empty or NULL, which makes a level visible to every user. FOR XML
            // PATH('') concatenates ',' + LevelId per grouped level, and STUFF removes the first
            // character, so ",L1,L2" becomes "L1,L2".
            string strSql = @"SELECT STUFF((SELECT ',' + ct.LevelId FROM dbo.Tb_Sys_UserRole ur LEFT JOIN dbo.Tb_Sys_Role sr ON ur.RoleCode=sr.RoleCode INNER JOIN Tb_CP_TaskLevel ct ON (CHARINDEX(sr.SysRoleCode,ct.CanSeeRoleCode)>0 OR ISNULL(ct.CanSeeRoleCode,'')='') WHERE UserCode='" + SqlEscape(bp.LoginUserCode) + "' GROUP BY ct.LevelId FOR XML PATH('')),1,1,'')";
            // The outer SELECT always returns one row. With no visible levels its value is NULL,
            // and DBNull.ToString gives "".
            str = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0].Rows[0][0].ToString();
            return str;
        }

        #endregion


        #region 规范化执行-风险等级

        /// <summary>
        /// 查询风险等级列表
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public string GetListRiskLevel(DataRow row)
        {
            // Only a LIKE filter on Level is offered; the soft-delete filter is appended after it.
            string strSql = Help.GetSqlParamSplicing(row, new string[,]{
                        {"Level","like"}});//拼接条件
            strSql += "  AND ISNULL(IsDelete,0)=0 ";
            // The where fragment is stored for export before the query runs.
            this.Bp.LoginExcelSQL = strSql.ToString();//导出SQL
            Int32 PageCount = 0;
            Int32 Counts = 0;
            // Pages over Tb_CP_RiskLevel sorted by Sort and keyed by ID, with counts going to the
            // locals declared above.
            DataSet QueryData = Libraries.BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strSql, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "Sort", 0, "Tb_CP_RiskLevel", "ID");
            return JSONHelper.ToEasyUiGrid(QueryData);
        }

        /// <summary>
        /// 查询风险等级，用于修改
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public string GetModelRiskLevel(DataRow row)
        {
            // Returns "{}" when no non-deleted row has this ID, where SelPatrolLevel returns "".
            string strSql = "SELECT TOP 1 * FROM  Tb_CP_RiskLevel WHERE ISNULL(IsDelete,0)=0 and ID = '" + SqlEscape(row["ID"]) + "'";
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                return JSONHelper.ToJsonRow(dt.Rows[0]);
            }
            return "{}";
        }


        /// <summary>
        /// 验证风险等级排序是否重复
        /// </summary>
        /// <param name="opt">0 直接JSON返回结果 1 返回BOOL值</param>
        /// <returns></returns>
        public string CheckSortRepeatRiskLevel(DataRow row, int opt)
        {
            string resultMsg = "通过!";
            bool result = true;
            try
            {
                // Same rule as GetIsSortRepeat, applied to Tb_CP_RiskLevel: a new record checks
                // every non-deleted row, an edit excludes its own ID, and an error counts as a
                // pass.
                string strSql = string.Format("SELECT TOP 1 ID FROM Tb_CP_RiskLevel WHERE ISNULL(IsDelete,0)=0 AND Sort = '{0}'", SqlEscape(row["Sort"]));
                string id = row["ID"].ToString();
                if (!string.IsNullOrEmpty(id))
                {
                    strSql += " AND ID != '" + SqlEscape(id) + "'";
                }
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
                if (dt.Rows.Count > 0)
                {
                    result = false;
                    resultMsg = "序号重复!";
                }
            }
            catch (System.Exception)
            {
                resultMsg = "程序异常!";
                result = true;
            }
            if (opt == 0)
            {
                return ResultMsg(result, resultMsg, "");
            }
            else
            {
                return result.ToString();
            }
        }


        /// <summary>
        /// 保存风险等级
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public string SaveRiskLevel(DataRow row)
        {
            int result = 0;
            string resultMsg = "";
            string sql = "";
            try
            {
                Tb_CP_RiskLevel model = new Tb_CP_RiskLevel();
                // The key is whatever FillModel puts into model.ID; an empty ID selects the insert
                // branch below.
                AppGlobal.FillModel(row, model);
                //验证序号
                if (!bool.Parse(CheckSortRepeatRiskLevel(row, 1)))
                {
                    // The sort check runs before any write, and a clash returns failure JSON
                    // without saving.
                    return string.Format(_resultMsgTemplate, "false", "序号重复,请从新填写新的序号!", "");
                }
                //保存
                if (string.IsNullOrEmpty(model.ID))
                {
                    // New risk levels get a GUID ID and creation stamps from the current user and
                    // server time.
                    model.ID = Guid.NewGuid().ToString();
                    model.AddTime = DateTime.Now;
                    model.AddUserId = bp.LoginUserCode;
                    sql = SqlBuilderHelper.GetInsertSql<Tb_CP_RiskLevel>(model, "Tb_CP_RiskLevel");
                }
                else
                {
                    model.OperationTime = DateTime.Now;
                    model.OperationUserId = bp.LoginUserCode;
                    // Keyed by ID. This audit column list omits IsDelete, which the task-level
                    // update lists.
                    sql = SqlBuilderHelper.GetUpdateSql<Tb_CP_RiskLevel>(model, "Tb_CP_RiskLevel", "ID", "AddTime,AddUserId,DelTime,DelUserId", "");
                }
                result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (System.Exception)
            {
                resultMsg = "程序异常!";
            }
            // More than zero affected rows means success; an exception leaves result at 0.
            return ResultMsg(result > 0, resultMsg, "");
        }

        /// <summary>
        /// 删除风险等级
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public string DelRiskLevel(DataRow row)
        {
            int result = 0;
            string resultMsg = "";
            string sql = "";
            try
            {
                // Soft delete with user and time stamps. An unmatched ID affects no rows and
                // reports failure with an empty message.
                sql = string.Format(" UPDATE Tb_CP_RiskLevel SET IsDelete=1,DelUserId='{0}',DelTime=GETDATE() WHERE ID='{1}' ", SqlEscape(bp.LoginUserCode), SqlEscape(row["ID"]));
                result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (System.Exception)
            {
                resultMsg = "程序异常!";
            }
            return ResultMsg(result > 0, resultMsg, "");
        }

        #endregion


        #region 规范化执行-巡查分值标准

        /// <summary>
        /// 根据巡查类型和项目查询巡查分值标准
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SpecificStandardsSearch_Project(System.Data.DataRow Row)
        {
            StringBuilder sbSql = new StringBuilder();
            // Only non-deleted standards are returned; without CommIDs the whole view is paged.
            sbSql.Append(" AND ISNULL(ISDELETE,0)=0");
            if (Row.Table.Columns.Contains("CommIDs") && !string.IsNullOrEmpty(Row["CommIDs"].ToString()))
            {
                string[] commIds = Row["CommIDs"].ToString().Split(',');
                // Each comma-separated id is trimmed of spaces and surrounding single quotes,
                // escaped and re-quoted, so "12, '34'" becomes AND CommID in ('12','34'). An empty
                // piece, as in "12,,34", becomes ''.
                sbSql.Append(" AND CommID in (" + string.Join(",", commIds.Select(s => "'" + SqlEscape(s.Trim().Trim('\'')) + "'")) + ")");
            }
            
            string TableName = @"View_Tb_CP_SpecificStandardsP_Filter";
            // Sorted by community, point, object name and Code and keyed by SysStandId; the out
            // values go into the shared fields.
            DataSet ds = Libraries.BaseGetData.GetList
                (Bp.LoginSQLConnStr, out PageCount, out Counts, sbSql.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CommName,PointName,ObjName,Code", 1, TableName, "SysStandId");
            string jsonstr = Libraries.JSONHelper.ToEasyUiGrid(ds);
            return jsonstr;
        }

        /// <summary>
        /// 根据巡查类型和角色查询巡查分值标准
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SpecificStandardsSearch_Role(System.Data.DataRow Row)
        {
            StringBuilder sbSql = new StringBuilder();
            sbSql.Append(" AND ISNULL(ISDELETE,0)=0");
            if (Row.Table.Columns.Contains("TaskLevelId") && !string.IsNullOrEmpty(Row["TaskLevelId"].ToString()))
            {
                // The task level must match exactly.
                sbSql.Append(" AND TaskLevelId ='" + SqlEscape(Row["TaskLevelId"]) + "'");
            }
            if (Row.Table.Columns.Contains("RoleCode") && !string.IsNullOrEmpty(Row["RoleCode"].ToString()))
            {
                // CHARINDEX matches when the requested code appears anywhere inside the stored
                // RoleCode text, so "R1" also matches a stored "R10".
                sbSql.Append(" AND CHARINDEX('" + SqlEscape(Row["RoleCode"]) + "', RoleCode )>0 ");
            }

            string TableName = @"View_Tb_CP_SpecificStandardsSearchRole_Filter";
            DataSet ds = Libraries.BaseGetData.GetList
                (Bp.LoginSQLConnStr, out PageCount, out Counts, sbSql.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CommName,PointName,ObjName,Code", 0, TableName, "SysStandId");
            string jsonstr = Libraries.JSONHelper.ToEasyUiGrid(ds);
            return jsonstr;
        }

        #endregion

        #region 巡查查询
        /// <summary>
        /// 查询巡查级别到下拉框
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string LoadTaskLevelCombobox(System.Data.DataRow Row)
        {
            System.Text.StringBuilder sqlStr = new System.Text.StringBuilder();
            // GROUP BY returns each LevelId/TaskLevelName pair once, even if several rows share
            // it.
            sqlStr.Append("select LevelId,TaskLevelName from dbo.Tb_CP_TaskLevel t where isnull(t.IsDelete,0)=0 group by  LevelId,TaskLevelName ");
            // Queries through PrivateConnectionString, not the connection the grid pages use.
            DataSet data = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sqlStr.ToString());
            return JSONHelper.FromDataTable(data.Tables[0]);
        }

        /// <summary>
        /// 查询专业归类到下拉框
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string LoadProfessionalNameCombobox(System.Data.DataRow Row)
        {
            System.Text.StringBuilder sqlStr = new System.Text.StringBuilder();
            // Only dictionary entries of type '所属专业' feed this list.
            sqlStr.Append("select Id,Name from dbo.Tb_CP_Dictionary t where isnull(t.IsDelete,0)=0 and  t.DType='所属专业'");
            DataSet data = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sqlStr.ToString());
            return JSONHelper.FromDataTable(data.Tables[0]);
        }

        /// <summary>
        /// 查询巡查点位_查询整改
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string PointNameCombobox(System.Data.DataRow Row)
        {
            System.Text.StringBuilder sqlStr = new System.Text.StringBuilder();
            // The aliases give the result the same Id and Name columns as
            // LoadProfessionalNameCombobox.
            sqlStr.Append("SELECT SysPointId AS Id, PointName AS Name FROM Tb_CP_SysPoint WHERE 1 = 1 AND ISNULL(IsDelete, 0) = 0");
            DataSet data = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sqlStr.ToString());
            return JSONHelper.FromDataTable(data.Tables[0]);
        }
        #endregion

        #region 空房巡查
        /// <summary>
        /// 获取巡查对象
        /// </summary>
        public string GetListDataTableSysPointObject_VacantRoom(System.Data.DataRow row)
        {
            // The procedure arguments are positional: community type, point id, then the fixed
            // type '空房巡查'. The renovation version passes '装修巡查' instead.
            string strSql = string.Format("EXEC Proc_Tb_CP_SysPointObject_Filter '{0}','{1}','空房巡查'", SqlEscape(row["CommType"]), SqlEscape(row["SysPointId"]));
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
            return JSONHelper.DataTableToEasyUiJson(dt);
        }

        /// <summary>
        /// 获取巡查位置（楼号维度）空房巡查
        /// </summary>
        public string GetListProjectPoint_VacantRoom(System.Data.DataRow row)
        {
            //拼接条件
            string strSql = Help.GetSqlParamSplicing(row, new string[,]{
                        {"BuildName","like"}, {"RegionName","like"}, {"RegionSNum","IntIn"}, {"BuildSNum","IntIn"}
                        ,{"CommID","="}});
            // The where fragment is stored for export; results are one grid row per building,
            // ordered by BuildSnum from the vacant-room view.
            this.Bp.LoginExcelSQL = strSql.ToString();//导出SQL
            // These locals hide the shared fields, so paging counts are not kept on the instance.
            Int32 PageCount = 0;
            Int32 Counts = 0;
            //获取巡查位置信息
            DataSet QueryData = Libraries.BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strSql, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "BuildSnum", 0, "View_Building_Tb_CP_Point_VacantRoom_Filter", "ID");
            return JSONHelper.ToEasyUiGrid(QueryData);
        }

        #region 统一获取数据
        /// <summary>
        /// 获取住户列表
        /// </summary>
        private string GetListRegion(System.Data.DataRow row)
        {
            // Returns the non-deleted regions, narrowed by CommID when supplied, without paging.
            string strSql = @"SELECT * FROM Tb_HSPR_Region WHERE ISNULL(IsDelete,0)=0";
            strSql += Help.GetSqlParamSplicing(row, new string[,]{
                        {"CommID","="}});
            DataTable QueryData = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
            return JSONHelper.FromDataTable(QueryData);
        }

        /// <summary>
        /// 返回巡查点位
        /// </summary>
        private string GetListSysPoint(System.Data.DataRow row)
        {
            string strSql = @"SELECT * FROM View_Tb_CP_SysPointList WHERE ISNULL(IsDelete,0)=0";
            // TaskTypeName is the only filter and is applied as a LIKE match.
            strSql += Help.GetSqlParamSplicing(row, new string[,]{
                        {"TaskTypeName","like"} });
            DataTable QueryData = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
            return JSONHelper.FromDataTable(QueryData);
        }

        /// <summary>
        /// 查询并选择巡查对象
        /// </summary>
        private string GetListDataTableSysPointObject(System.Data.DataRow row)
        {
            string strSql = @"SELECT * FROM View_Tb_CP_SysPointObject_Filter WHERE ISNULL(IsDelete,0)=0 ";
            // StandardCount uses the "num>=" operator. All conditions are placed before the ORDER
            // BY Sort appended next.
            string strWhere = Help.GetSqlParamSplicing(row, new string[,]{{"SysPointId","="} ,
                    {"StandardCount","num>="}, {"CommType","CharIndex"}, {"TaskTypeName","like"}});
            strSql += strWhere + " ORDER BY Sort";
            // Only the where fragment is stored for export, not the SELECT or its ORDER BY.
            Bp.LoginExcelSQL = strWhere;
            DataTable QueryData = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
            return JSONHelper.DataTableToEasyUiJson(QueryData);
        }
        #endregion


        /// <summary>
        /// 获取楼宇位置(修改)
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public string GetModelProjectPoint_VacantRoom(System.Data.DataRow row)
        {
            // Unlike most reads, no IsDelete filter is applied. Returns the first row matching
            // BuildSnum as JSON, or "{}".
            string strSql = "SELECT TOP 1 * FROM  View_Tb_CP_Point_VacantRoom_Filter WHERE 1=1 ";
            strSql += Help.GetSqlParamSplicing(row, new string[,]{
                        {"BuildSnum","="}});
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                return JSONHelper.ToJsonRow(dt.Rows[0]);
            }
            return "{}";
        }

        /// <summary>
        /// 楼宇巡查-保存空房巡查
        /// </summary>
        public string SaveProjectPoint_VacantRoom(DataRow row)
        {
            // Both models are filled from the same request row: model says which building and
            // objects to rebuild, and modelPointBuildingSet becomes the inserted building setup
            // row.
            ELBELIA.Model.Cp.Tb_CP_PointObject_VacantRoom model = new ELBELIA.Model.Cp.Tb_CP_PointObject_VacantRoom();
            ELBELIA.Model.Cp.Tb_CP_Point_VacantRoom modelPointBuildingSet = new ELBELIA.Model.Cp.Tb_CP_Point_VacantRoom();
            int result = 0;
            string resultMsg = "";
            string sqlUpdate = string.Empty;
            try
            {
                AppGlobal.FillModel(row, model);
                AppGlobal.FillModel(row, modelPointBuildingSet);
                // Creation stamps are set once and reused for every building in a multi-building
                // save.
                modelPointBuildingSet.AddUserId = bp.LoginUserCode;
                modelPointBuildingSet.AddTime = DateTime.Now;

                //保存
                if (!string.IsNullOrEmpty(model.ID))//修改
                {
                    // An edit rebuilds only the single building named by model.BuildSnum.
                    sqlUpdate = GetSqlUpdateProjectPoint_VacantRoom(model, modelPointBuildingSet, row["CommType"].ToString(), row["TaskTypeName"].ToString());
                }
                else//新增
                {
                    sqlUpdate = string.Empty;
                    // A new save may cover several buildings: surrounding commas are trimmed and
                    // the list is split, so ",3,5," yields 3 and 5, while an empty BuildSnum still
                    // yields one empty piece. Both models are reused, each piece overwriting
                    // BuildSnum before its SQL is generated and concatenated.
                    string[] strBnums = model.BuildSnum.Trim(',').Split(',');
                    foreach (string str in strBnums)
                    {
                        model.BuildSnum = str;
                        modelPointBuildingSet.BuildSnum = str;
                        sqlUpdate += GetSqlUpdateProjectPoint_VacantRoom(model, modelPointBuildingSet, row["CommType"].ToString(), row["TaskTypeName"].ToString());
                    }
                }
                // The whole batch, with deletes and inserts for every building, goes to the
                // database in one ExecuteSql call; more than zero affected rows means success.
                result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sqlUpdate);
            }
            catch (System.Exception)
            {
                resultMsg = "程序异常!";
            }
            return ResultMsg(result > 0, resultMsg, "");
        }

        /// <summary>
        /// 获取修改楼宇空房巡查巡查对象信息的sql语句
        /// </summary>
        private string GetSqlUpdateProjectPoint_VacantRoom(ELBELIA.Model.Cp.Tb_CP_PointObject_VacantRoom model, ELBELIA.Model.Cp.Tb_CP_Point_VacantRoom modelPointBuildingSet, string commType, string taskTypeName)
        {
            // Starts with a semicolon so fragments appended one after another stay separate
            // statements. For this building and community it deletes the setup row and object
            // rows, then copies objects from View_Tb_CP_SysPointObject_Filter, so earlier choices
            // are replaced rather than merged.
            string sqlUpdatePoint = @"; DELETE Tb_CP_Point_VacantRoom WHERE BuildSnum='" + SqlEscape(model.BuildSnum) + "' and commid='" + SqlEscape(model.CommID)
                        + "';\r\n                        DELETE Tb_CP_PointObject_VacantRoom WHERE BuildSnum='" + SqlEscape(model.BuildSnum) + "' and commid='" + SqlEscape(model.CommID)
                        + "'; \r\n                        INSERT INTO Tb_CP_PointObject_VacantRoom(ID, SysObjId, SysPointId, AddUserId, AddTime, BuildSnum, CommID)\r\n                        SELECT NEWID(),SysObjId,SysPointId,'" + SqlEscape(bp.LoginUserCode) + "',GETDATE(),'" + SqlEscape(model.BuildSnum) + "','" + SqlEscape(model.CommID) + "' FROM View_Tb_CP_SysPointObject_Filter \r\n                        WHERE  1=1";
            //判断是否需要筛选巡查对象
            if (!string.IsNullOrEmpty(model.SysObjId))
            {
                // SysObjId is escaped as a whole and then split on commas, so "a,b" becomes
                // IN('a','b'). With no SysObjId, every row of the view is copied.
                sqlUpdatePoint += @"  AND SysObjId IN('" + String.Join("','", SqlEscape(model.SysObjId).Split(',')) + "')";
            }
            // A new GUID is assigned on each call, so every building in a multi-building save gets
            // its own setup ID even though the model object is shared.
            modelPointBuildingSet.ID = Guid.NewGuid().ToString();
            sqlUpdatePoint += SqlBuilderHelper.GetInsertSql(modelPointBuildingSet, "Tb_CP_Point_VacantRoom");
            return sqlUpdatePoint;
        }

        /// <summary>
        /// 获取巡查对象(修改)
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetListProjectPointObject_VacantRoom(System.Data.DataRow row)
        {
            // Positional procedure arguments: community type, point, community and building
            // number, each read through Help.GetFormatString.
            string strSql = "EXEC Proc_Tb_CP_SysPointObject_VacantRoom_Filter '" + Help.GetFormatString(row, "CommType") + "','" + Help.GetFormatString(row, "SysPointId") + "','" + Help.GetFormatString(row, "CommID") + "','" + Help.GetFormatString(row, "BuildSNum") + "'";
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
            return JSONHelper.DataTableToEasyUiJson(dt);
        }
        #endregion


        #region 装修巡查。
        /// <summary>
        /// 获取巡查对象
        /// </summary>
        public string GetListDataTableSysPointObject_RenovationRoom(System.Data.DataRow row)
        {
            // Same as the vacant-room object lookup, with the fixed type '装修巡查' as the third
            // argument.
            string strSql = string.Format("EXEC Proc_Tb_CP_SysPointObject_Filter '{0}','{1}','装修巡查'", SqlEscape(row["CommType"]), SqlEscape(row["SysPointId"]));
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
            return JSONHelper.DataTableToEasyUiJson(dt);
        }

        /// <summary>
        /// 获取巡查位置（楼号维度）装修巡查
        /// </summary>
        public string GetListProjectPoint_RenovationRoom(System.Data.DataRow row)
        {
            //拼接条件
            string strSql = Help.GetSqlParamSplicing(row, new string[,]{
                        {"BuildName","like"}, {"RegionName","like"}, {"RegionSNum","IntIn"}, {"BuildSNum","IntIn"}
                        ,{"CommID","="}});
            // The where fragment is stored for export; rows come from the renovation building view
            // ordered by BuildSnum.
            this.Bp.LoginExcelSQL = strSql.ToString();//导出SQL
            Int32 PageCount = 0;
            Int32 Counts = 0;
            //获取巡查位置信息
            DataSet QueryData = Libraries.BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strSql, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "BuildSnum", 0, "View_Building_Tb_CP_Point_RenovationRoom_Filter", "ID");
            return JSONHelper.ToEasyUiGrid(QueryData);
        }

        /// <summary>
        /// 获取巡查对象(修改)
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        private string GetListProjectPointObject_RenovationRoom(System.Data.DataRow row)
        {
            // Same argument order as the vacant-room version, sent to the renovation procedure.
            string strSql = "EXEC Proc_Tb_CP_SysPointObject_RenovationRoom_Filter '" + Help.GetFormatString(row, "CommType") + "','" + Help.GetFormatString(row, "SysPointId") + "','" + Help.GetFormatString(row, "CommID") + "','" + Help.GetFormatString(row, "BuildSNum") + "'";
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
            return JSONHelper.DataTableToEasyUiJson(dt);
        }

        /// <summary>
        /// 获取楼宇位置(修改)
        /// </summary>
        /// <param name="row"></param>
        /// <returns></returns>
        public string GetModelProjectPoint_RenovationRoom(System.Data.DataRow row)
        {
            // No IsDelete filter; the first row matching BuildSnum is returned, or "{}" when none
            // matches.
            string strSql = "SELECT TOP 1 * FROM  View_Tb_CP_Point_RenovationRoom_Filter WHERE 1=1 ";
            strSql += Help.GetSqlParamSplicing(row, new string[,]{
                        {"BuildSnum","="}});
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                return JSONHelper.ToJsonRow(dt.Rows[0]);
            }
            return "{}";
        }
 
        #endregion
    }
}
