/*
 * Project patrol points and their inspection objects are listed, validated, saved, soft-deleted
 * and bulk-imported from Excel, each method taking a request DataRow and returning JSON or a
 * result-message string. Queries are built as text with values passed through SqlSafe, then run on
 * Bp.LoginSQLConnStr through DbHelperSQLP, stored procedures or SqlBulkCopy. Saving or importing a
 * point also writes its Tb_CP_PointObject rows, generated from the system point objects filtered
 * by the community's project type in Tb_CP_ProjectTypeSettings. SaveProjectPoint calls
 * GetIsSortRepeatProjectPoint with opt 1 so it receives a plain "True"/"False" string instead of a
 * message.
 */
using ELBELIA.DBUtility;
using System;
using System.Data;
using ExcelOleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using System.Transactions;

namespace Libraries
{
    public partial class CpComPatrols : PubInfo
    {
        #region 计划点位
        #region 保存
        /// <summary>
        /// Saves renovation-room point settings by building one SQL batch and running it in a
        /// single ExecuteSql call; success is reported only when the batch affects more than zero
        /// rows, and any exception yields "程序异常!" with no partial result.
        /// </summary>
        public string SaveProjectPoint_RenovationRoom(DataRow row)
        {
            ELBELIA.Model.Cp.Tb_CP_Point_RenovationRoom model = new ELBELIA.Model.Cp.Tb_CP_Point_RenovationRoom();
            ELBELIA.Model.Cp.Tb_CP_PointObject_RenovationRoom modelObject = new ELBELIA.Model.Cp.Tb_CP_PointObject_RenovationRoom();
            int result = 0;
            string resultMsg = "";
            string sql = string.Empty;
            try
            {
                // The same row fills both the point model and the point-object model, so fields
                // such as BuildSnum, CommID and SysObjId come from one set of request columns.
                AppGlobal.FillModel(row, model);
                AppGlobal.FillModel(row, modelObject);

                model.AddUserId = bp.LoginUserCode;
                model.AddTime = DateTime.Now;
                // With an ID, the batch is built once for the model's current BuildSnum; without
                // one, BuildSnum is treated as a comma-separated list and gets one batch per
                // building.
                if (!string.IsNullOrEmpty(model.ID))//修改
                {
                    sql = GetSqlUpdateProjectPoint_RenovationRoom(model, modelObject);
                }
                else
                {
                    sql = string.Empty;
                    // Leading and trailing commas are trimmed before splitting, so ",B1,B2,"
                    // yields ["B1","B2"]; an empty BuildSnum still yields one empty entry.
                    string[] buildSnum = model.BuildSnum.Trim(',').Split(',');
                    foreach (var item in buildSnum)
                    {
                        model.BuildSnum = item;
                        modelObject.BuildSnum = item;
                        // Each builder call starts with ";" and writes model.ID, so the pieces
                        // chain into one valid batch and each building's point row receives its
                        // own GUID.
                        sql += GetSqlUpdateProjectPoint_RenovationRoom(model, modelObject);
                    }
                }
                result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                resultMsg = "程序异常!";
            }
            return ResultMsg(result > 0, resultMsg, "");
        }
        /// <summary>
        /// 获取SQL
        /// </summary>
        string GetSqlUpdateProjectPoint_RenovationRoom(ELBELIA.Model.Cp.Tb_CP_Point_RenovationRoom model, ELBELIA.Model.Cp.Tb_CP_PointObject_RenovationRoom modelObject)
        {
            // Existing point and point-object rows for the building and community are deleted
            // first, so a save replaces the data and does not duplicate it. The leading ";" lets
            // several of these strings be joined together.
            string sql = @"; DELETE Tb_CP_Point_RenovationRoom WHERE BuildSnum='" + SqlSafe(model.BuildSnum) + "' and commid='" + SqlSafe(model.CommID) + @"';
                                DELETE Tb_CP_PointObject_RenovationRoom WHERE BuildSnum='" + SqlSafe(model.BuildSnum) + "' and commid='" + SqlSafe(model.CommID) + @"'; 
                                INSERT INTO Tb_CP_PointObject_RenovationRoom(ID, SysObjId, SysPointId, AddUserId, AddTime, BuildSnum, CommID)
                                SELECT NEWID(),SysObjId,SysPointId,'" + bp.LoginUserCode + "',GETDATE(),'" + SqlSafe(model.BuildSnum) + "','" + SqlSafe(model.CommID) + @"' FROM View_Tb_CP_SysPointObject_Filter 
                                WHERE  1=1";
            // With no SysObjId the INSERT ... SELECT copies every row of
            // View_Tb_CP_SysPointObject_Filter for the building; otherwise only the listed objects
            // are copied.
            if (!string.IsNullOrEmpty(modelObject.SysObjId))
            {
                // Quotes are doubled first, then the list is split and rejoined, so "a,b" becomes
                // IN('a','b').
                sql += "  AND SysObjId IN('" + string.Join("','", SqlSafe(modelObject.SysObjId).Split(',')) + @"')";
            }
            // A fresh ID is set on every call, so the caller's model is changed and the INSERT
            // never reuses an earlier key.
            model.ID = Guid.NewGuid().ToString();
            sql += SqlBuilderHelper.GetInsertSql<ELBELIA.Model.Cp.Tb_CP_Point_RenovationRoom>(model, "Tb_CP_Point_RenovationRoom");
            return sql;
        }
        #endregion
        #region 获取列表方法
        public string GetListProjectPoint(DataRow row)
        {
            // Each pair names a request column and the match keyword Help.GetSqlParamSplicing uses
            // to build the WHERE fragment for it.
            string sql = Help.GetSqlParamSplicing(row, new[,] { 
                { "PointCode", "like" }, 
                { "PointName", "like" }, 
                { "Addr", "like" },
                { "CommID", "=" },   
                { "TaskType", "StringIn" },
                {"SysPointId", "StringIn" }
            });
            // Rows whose IsDelete is 1 are always left out, and a NULL IsDelete counts as not
            // deleted.
            sql += "  AND ISNULL(IsDelete,0)=0 ";
            // The finished filter is also stored on Bp.LoginExcelSQL, so this list call changes
            // that shared value.
            Bp.LoginExcelSQL = sql.ToString();
            int records = 0;
            int totalPage = 0;
            // page and rows are required request columns; a missing or non-numeric value throws
            // here, because nothing catches it.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out records, out totalPage
                    , sql, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "Sort", 0, "View_Tb_Cp_PointList", "PointId");
            return JSONHelper.ToEasyUiGrid(ds);
        }
        /// <summary>
        /// 获取大楼区域
        /// </summary>
        public string GetIncidentArea(DataRow Row)
        {
            string jsonStr = "";
            // With a blank CommID no query runs and the result is an empty string, not an empty
            // JSON array.
            if (Row["CommID"].ToString().Trim() != "")
            {
                DBComTables.HSPR.TbHSPRIncidentRegional dIncidentRegional = new DBComTables.HSPR.TbHSPRIncidentRegional();
                dIncidentRegional.SQLEx = " AND ISNULL(IsDelete,0)=0 AND CommID='" + SqlSafe(Row["CommID"].ToString().Trim()) + "'";
                DataTable dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentRegional_Filter(ref dIncidentRegional);
                jsonStr = JSONHelper.FromDataTable(dt);
            }
            return jsonStr;
        }
        /// <summary>
        /// 获取列表方法
        /// </summary>
        private string GetListDataTablebProjectPoint(DataRow row)
        {
            // The base query already ends in a WHERE clause, so the spliced fragment must start
            // with AND for the SQL to parse.
            string sql = "SELECT * FROM View_Tb_Cp_PointList WHERE ISNULL(IsDelete,0)=0";
            sql += Help.GetSqlParamSplicing(row, new[,] { 
                { "PointId", "StringIn" },
                { "CommID", "StringIn" } 
            });
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JSONHelper.FromDataTable(dt); ;
        }
        #endregion
        #region 获取一行数据
        /// <summary>
        /// 获取一行数据
        /// </summary>
        public string GetModelProjectPoint(DataRow row)
        {
            // TOP 1 returns at most one row even if the view holds several rows for a PointId; the
            // match is on PointId but reads the request's ID column.
            string sql = @"SELECT TOP 1 * FROM  View_Tb_Cp_PointList WHERE ISNULL(IsDelete,0)=0 AND PointId = '" + SqlSafe(row["ID"]) + "'";
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            // A missing or deleted point returns "{}", not null, so callers can always parse the
            // result.
            if (dt.Rows.Count > 0)
            {
                return JSONHelper.ToJsonRow(dt.Rows[0]);
            }
            else
            {
                return "{}";
            }
        }
        #endregion
        #region 绑定所有字典数据
        /// <summary>
        /// 绑定所有字典数据
        /// </summary>
        public string BindDictionary(DataRow row)
        {
            string sql = @"SELECT ID,DType,Name,Code,Sort,IsDelete FROM Tb_CP_Dictionary Where 1=1 ";
            sql += Help.GetSqlParamSplicing(row, new[,] { 
                { "DType", "=" }, 
                { "ID", "StringIn" },
                { "Name", "StringIn" }
            });
            // The IsDelete filter and ORDER BY are added after the optional filters, so the ORDER
            // BY stays last in the statement.
            sql += "  AND ISNULL(IsDelete,0)=0 Order by Sort";
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JSONHelper.FromDataTable(dt);
        }
        #endregion
        #region 是否重复
        /// <summary>
        /// 是否重复
        /// </summary>
        public string GetIsSortRepeatProjectPoint(DataRow row, int opt)
        {
            string resultMsg = "通过!";
            bool result = true;
            try
            {
                string strSQL = string.Format("SELECT TOP 1 PointId FROM Tb_Cp_Point WHERE ISNULL(IsDelete,0)=0 AND CommId='{0}' AND Sort = '{1}'", SqlSafe(row["CommId"]), SqlSafe(row["Sort"]));
                string ID = row["ID"].ToString();
                // When editing, the point's own row is excluded, so saving a point without
                // changing its Sort does not count as a clash.
                if (!string.IsNullOrEmpty(ID))
                {
                    strSQL += " AND PointId != '" + SqlSafe(ID) + "'";
                }
                DataTable dtResult = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSQL).Tables[0];
                if (dtResult.Rows.Count > 0)
                {
                    result = false;
                    resultMsg = "序号重复!";
                }
            }
            catch (Exception)
            {
                // On an exception the check reports passing (result stays true), so a save that
                // relies on it goes ahead.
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
        #endregion
        #region 保存
        /// <summary>
        /// Saves a point through a stored procedure and, when the point is new or its system point
        /// has changed, rebuilds all of its point-object rows in one transaction.
        /// </summary>
        public string SaveProjectPoint(DataRow row)
        {
            int result = 0;
            string resultMsg = string.Empty;
            string sql_savePoint = "Proc_Tb_CP_Point_Update";
            string sPointId = string.Empty;
            try
            {
                ELBELIA.Model.Cp.Tb_CP_Point model = new ELBELIA.Model.Cp.Tb_CP_Point();
                AppGlobal.FillModel(row, model);
                // PointId is taken from the ID column after FillModel, so an empty ID marks the
                // save as an insert.
                model.PointId = row["ID"].ToString();
                // bool.Parse ignores case, so the "True"/"False" text from opt 1 parses here; a
                // Sort clash stops the save before any write.
                if (!bool.Parse(GetIsSortRepeatProjectPoint(row, 1)))
                {
                    return string.Format(_resultMsgTemplate, "false", "序号重复,请从新填写新的序号!", "");
                }
                if (!string.IsNullOrEmpty(model.EqSpaceId))
                {
                    // One equipment space may belong to only one live point; the point being
                    // edited is excluded so that it can keep its own space.
                    sPointId = "SELECT TOP 1 PointID FROM Tb_CP_Point WHERE ISNULL(IsDelete,0)=0 AND EqSpaceId='" + SqlSafe(model.EqSpaceId) + "'";
                    if (!string.IsNullOrEmpty(model.PointId))
                    {
                        sPointId += " AND PointId != '" + SqlSafe(model.PointId) + "'";
                    }
                    DataTable dtPoint = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sPointId).Tables[0];
                    if (dtPoint.Rows.Count > 0)
                    {
                        return string.Format(_resultMsgTemplate, "false", "设备空间已被使用,请重新选择!", "");
                    }
                }
                // A new point switches to the add procedure and gets its GUID and audit fields
                // here; edits keep their existing add user and time as set by FillModel.
                if (string.IsNullOrEmpty(model.PointId))
                {
                    sql_savePoint = "Proc_Tb_CP_Point_ADD";//新增
                    model.PointId = Guid.NewGuid().ToString();
                    model.AddUserId = bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                }

                // The stored SysPointId is read before the procedure runs, so the check below
                // compares the old value with the new one; for a new point no row exists.
                sPointId = "SELECT TOP 1 SysPointId,QRCodesPath FROM Tb_CP_Point WHERE ISNULL(IsDelete,0)=0 AND PointId='" + SqlSafe(model.PointId) + "'";
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sPointId).Tables[0];
                // The procedure's return count goes into result, which alone decides the success
                // flag; later failures reset it to 0 even though the procedure has already run.
                new DbHelperSQLP(Bp.LoginSQLConnStr).RunProcedure(sql_savePoint, Help.GetParameter(model), out result);

                bool blBool = true;
                // Objects are rebuilt only when there is no stored row or the SysPointId differs;
                // for example, an edit that keeps SysPointId "S1" leaves its objects unchanged.
                if (dt.Rows.Count > 0)
                {
                    if (model.SysPointId == dt.Rows[0]["SysPointId"].ToString())
                        blBool = false;
                }
                if (blBool)
                {
                    // With no settings row the project type stays "", and that empty value is
                    // passed to the filter procedure.
                    sPointId = "SELECT TOP 1 ProjectType FROM Tb_CP_ProjectTypeSettings WHERE CommId='" + SqlSafe(model.CommId) + "'";
                    object oProjectType = new DbHelperSQLP(Bp.LoginSQLConnStr).GetSingle(sPointId);
                    string tbCpProjectTypeSettingsprojectType = "";
                    if (oProjectType != null)
                    {
                        tbCpProjectTypeSettingsprojectType = oProjectType.ToString();
                    }
                    // 1<>1 returns no rows but gives an empty table with Tb_CP_PointObject's
                    // columns, which serves as the buffer for the bulk copy.
                    sPointId = "SELECT * FROM Tb_CP_PointObject WHERE  1<>1 ";
                    DataTable dsPointObject1 = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sPointId).Tables[0];

                    // The project type and SysPointId limit the system objects to those that apply
                    // to this point; the last two arguments are passed empty.
                    sPointId = "EXEC Proc_Tb_CP_SysPointObject_Filter '" + SqlSafe(tbCpProjectTypeSettingsprojectType) + "','" + SqlSafe(model.SysPointId) + "','',''";
                    DataTable dtSysPointObject = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sPointId).Tables[0];

                    foreach (DataRow dr in dtSysPointObject.Rows)
                    {
                        DataRow drto = dsPointObject1.NewRow();
                        drto["ObjId"] = Guid.NewGuid().ToString();
                        drto["SysObjId"] = dr["SysObjId"].ToString();
                        drto["SysPointId"] = model.SysPointId;
                        drto["AddUserId"] = bp.LoginUserCode;
                        drto["AddTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                        drto["PointId"] = model.PointId;
                        drto["CommId"] = model.CommId;
                        drto["IsDelete"] = 0;
                        dsPointObject1.Rows.Add(drto);
                    }
                    // The delete and the bulk insert share one connection and transaction, so old
                    // objects are removed only when the new ones are written as well.
                    using (SqlConnection destinationConnection = new SqlConnection(Bp.LoginSQLConnStr))
                    {
                        destinationConnection.Open();
                        SqlTransaction tranPointObject = destinationConnection.BeginTransaction();
                        // This is a hard delete of every object row for the point, including
                        // soft-deleted ones, before the fresh set is inserted.
                        new SqlCommand("DELETE Tb_CP_PointObject WHERE PointId='" + SqlSafe(model.PointId) + "'", destinationConnection, tranPointObject).ExecuteNonQuery();
                        using (SqlBulkCopy bulkCopy = new SqlBulkCopy(destinationConnection, SqlBulkCopyOptions.Default, tranPointObject))
                        {
                            bulkCopy.DestinationTableName = "Tb_CP_PointObject";
                            // BatchSize equals the row count, so all rows go in one batch; with
                            // zero rows SqlBulkCopy treats 0 as a single batch, and the point is
                            // left with no objects.
                            bulkCopy.BatchSize = dsPointObject1.Rows.Count;
                            bulkCopy.WriteToServer(dsPointObject1);
                        }
                        tranPointObject.Commit();
                    }
                }

            }
            catch (Exception)
            {
                result = 0;
                resultMsg = "程序异常!";
            }
            return ResultMsg(result > 0, resultMsg, "");
        }
        #endregion

        #region 删除
        /// <summary>
        /// 删除
        /// </summary>
        public string DelProjectPoint(DataRow row)
        {
            int result = 0;
            string resultMsg = "";
            string sql = "";
            try
            {
                // Quotes are doubled, then outer commas are trimmed, so "p1,p2," becomes p1','p2
                // for the IN('...') lists below.
                string ids = string.Join("','", SqlSafe(row["idList"]).Trim(',').Split(','));
                sql = " UPDATE [Tb_CP_Point] SET IsDelete=1,DelTime=GETDATE(),DelUserId='" + bp.LoginUserCode + "' WHERE PointId IN('" + ids + "')";
                // UNION ALL gathers plan names from the regular, ambient, public-area and safety
                // plan tables, and GROUP BY removes duplicates so that each blocking plan is
                // listed once.
                string sqlPlan = @"SELECT PlanName FROM (SELECT cp.PlanName FROM dbo.Tb_CP_PlanPoint pp LEFT JOIN dbo.Tb_CP_Plan cp ON pp.PlanId=cp.PlanId WHERE ISNULL(cp.IsDelete,0)=0 AND pp.PointId IN('" + ids + @"') 
UNION ALL SELECT cp.PlanName FROM dbo.Tb_CP_PlanPoint_Ambient pp LEFT JOIN dbo.Tb_CP_Plan_Ambient cp ON pp.PlanId=cp.PlanId WHERE ISNULL(cp.IsDelete,0)=0 AND pp.PointId IN('" + ids + @"')
UNION ALL SELECT cp.PlanName FROM dbo.Tb_CP_PlanPoint_PublicArea pp LEFT JOIN dbo.Tb_CP_Plan_Patrol cp ON pp.PlanId=cp.PlanId WHERE ISNULL(cp.IsDelete,0)=0 AND pp.PointId IN('" + ids + @"')
UNION ALL SELECT cp.PlanName FROM dbo.Tb_CP_PlanPoint_Safe pp LEFT JOIN dbo.Tb_CP_Plan_Safe cp ON pp.PlanId=cp.PlanId WHERE ISNULL(cp.IsDelete,0)=0 AND pp.PointId IN('" + ids + "'))_t GROUP BY PlanName";
                DataTable dtPlan = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sqlPlan).Tables[0];
                if (dtPlan.Rows.Count > 0)
                {
                    string resultPlanName = "";
                    for (var i = 0; i < dtPlan.Rows.Count; i++)
                    {
                        // Each name is followed by "、", so two plans A and B give "A、B、" in the
                        // message.
                        resultPlanName += dtPlan.Rows[i][0].ToString() + "、";
                    }
                    resultMsg = "以下模板：" + resultPlanName + "引用了选中点位，无法删除！";
                    result = 0;
                }
                else
                {
                    // Only this branch writes anything; if any plan references a point, no
                    // selected point is deleted.
                    result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
                }
            }
            catch (Exception)
            {
                resultMsg = "程序异常!";
            }
            return ResultMsg(result > 0, resultMsg, "");
        }
        #endregion

        #region 导入模版
        /// <summary>
        /// 导入
        /// </summary>
        private string SavePointObjectImport(DataRow row)
        {
            string resultMsg = string.Empty;
            string sql = string.Empty;
            string sPointId = string.Empty;
            string CommID = row["CommID"].ToString();
            DataTable dtPoint = new DataTable();
            DataRow[] foundPointRows;
            //excel
            try
            {
                // The sheet name comes from TableName after AppGlobal.ChkStr and is wrapped in
                // brackets so that names with spaces still work.
                sql = "SELECT * FROM [" + AppGlobal.ChkStr(row["TableName"].ToString()) + "]";
                string connStr = AppGlobal.GetExcelVersionConnection(row["FilePath"].ToString());
                OleDbConnection conn = new OleDbConnection(connStr);
                OleDbDataAdapter adapter = new OleDbDataAdapter(sql, conn);
                adapter.Fill(dtPoint);
            }
            catch (Exception)
            {
                resultMsg = "上传的Excel文件错误!";
                return resultMsg;
            }
            // The sheet must have exactly seven columns; any other count is rejected before the
            // database is read.
            if (dtPoint.Columns.Count != 7)
            {
                return "模版错误,请重新下载模版!";
            }
            try
            {
                // The two 1<>1 queries return empty tables with the target tables' columns, used
                // as buffers for the bulk copy.
                sql = "SELECT * FROM Tb_CP_Point WHERE 1<>1";
                DataTable dtImportPoint = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];

                sql = "SELECT * FROM Tb_CP_PointObject WHERE  1<>1";
                DataRow dr;
                DataTable dtImportPointObject = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                // Sort numbering continues from the highest Sort in the whole Tb_CP_Point table,
                // not just this community: with a maximum of 40, imported rows get 41, 42 and so
                // on.
                sql = "SELECT ISNULL(MAX(Sort),0) FROM Tb_CP_Point";
                int iPointSort = int.Parse(new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).GetSingle(sql).ToString());

                string PointId = Guid.NewGuid().ToString();
                string QRCodesPath = string.Empty;
                string PointSysPointId = string.Empty;
                string PointSysPointId_In = string.Empty;
                string sEqSpaceId = string.Empty;

                //获取系统点位
                sql = "SELECT SysPointId,PointName,TaskType,TaskTypeName FROM View_Tb_CP_SysPointList WHERE ISNULL(IsDelete, 0) = 0";
                DataTable dtsample = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query(sql).Tables[0];
                //任务类型
                sql = "SELECT ID,Name FROM Tb_CP_Dictionary WHERE ISNULL(IsDelete, 0) = 0 AND DType='任务类型'";
                DataTable dtSampleTaskType = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query(sql).Tables[0];
                //报事区域
                sql = "SELECT RegionalID,RegionalPlace FROM Tb_HSPR_IncidentRegional WHERE  ISNULL(IsDelete, 0) = 0 AND CommID='" + SqlSafe(CommID) + "'";
                DataTable dtRegionalArea = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query(sql).Tables[0];

                sql = "SELECT SpaceId,SpaceName FROM Tb_EQ_Space WHERE  ISNULL(IsDelete, 0) = 0 AND CommID='" + SqlSafe(CommID) + "' ";
                DataTable dtEqSpaceId = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).Query(sql).Tables[0];
                
                // FOR XML PATH('') joins every used EqSpaceId into one string such as ",e1,e2";
                // when no point has one the query returns NULL, so the list starts empty.
                sql = "SELECT  ','+ EqSpaceId  FROM Tb_CP_Point WHERE ISNULL(IsDelete, 0) = 0 AND CommID='" + SqlSafe(CommID) + "' AND ISNULL(EqSpaceId,'') <> ''  FOR XML PATH('')";
                object oSpaceId = new DbHelperSQLP(Bp.LoginSQLConnStr.ToString()).GetSingle(sql);
                if (oSpaceId == null)
                    sPointId = string.Empty;
                else
                    sPointId = oSpaceId.ToString();

                int iRowIndex = 0;

                foreach (DataRow row1 in dtPoint.Rows)
                {
                    // Rows that Help.GetIsRowEmpty reports as empty are skipped and get no row
                    // number or validation.
                    if (Help.GetIsRowEmpty(dtPoint, row1, 5))
                        continue;

                    dr = dtImportPoint.NewRow();
                    // The +2 turns the zero-based data index into the Excel row number, allowing
                    // for the header row: the first data row is reported as row 2.
                    iRowIndex = dtPoint.Rows.IndexOf(row1) + 2;
                    #region 基本数据

                    // Each failing check overwrites resultMsg, so when a row has several problems
                    // only the last one is reported.
                    if (Help.GetFormatString(row1, "点位编号").Length == 0)
                    {
                        resultMsg = "[点位编号]列为必填项,系统检测到导入的数据中存在空值,导入失败！";
                    }
                    else
                    {
                        dr["PointCode"] = Help.GetFormatString(row1, "点位编号");
                    }

                    if (Help.GetFormatString(row1, "点位名称").Length == 0)
                    {
                        resultMsg = "[点位名称]列为必填项,系统检测到导入的数据中存在空值,导入失败！";
                    }
                    else
                    {
                        dr["PointName"] = Help.GetFormatString(row1, "点位名称");
                    }

                    if (Help.GetFormatString(row1, "点位地址").Length == 0)
                    {
                        resultMsg = "[点位地址]列为必填项,系统检测到导入的数据中存在空值,导入失败！";
                    }
                    else
                    {
                        dr["Addr"] = Help.GetFormatString(row1, "点位地址");
                    }

                    //common point
                    if (Help.GetFormatString(row1, "通用点位").Length == 0)
                    {
                        resultMsg = "[通用点位]列为必填项,检测到导入的数据中存在空值,导入失败!";
                    }
                    else
                    {
                        // The general-point name must match a system point exactly; the first
                        // match supplies both SysPointId and TaskType.
                        foundPointRows = dtsample.Select("PointName='" + SqlSafe(Help.GetFormatString(row1, "通用点位")) + "'");
                        if (foundPointRows.Length == 0)
                        {
                            resultMsg = "[通用点位]列数据为[" + Help.GetFormatString(row1, "通用点位") + "]在系统中不存在,导入失败!";
                        }
                        else
                        {
                            dr["SysPointId"] = foundPointRows[0]["SysPointId"].ToString();
                            dr["TaskType"] = foundPointRows[0]["TaskType"].ToString();
                        }
                    }

                    //报事公区
                    if (Help.GetFormatString(row1, "报事公区").Length == 0)
                    {
                        resultMsg = "[报事公区]列为必填项,检测到导入的数据中存在空值,导入失败!";
                    }
                    else
                    {
                        // The public-area column is matched by RegionalPlace within this community
                        // and stored as its RegionalID.
                        foundPointRows = dtRegionalArea.Select("RegionalPlace='" + SqlSafe(Help.GetFormatString(row1, "报事公区")) + "'");
                        if (foundPointRows.Length == 0)
                        {
                            resultMsg = "[报事公区]列数据为[" + Help.GetFormatString(row1, "报事公区") + "]在系统中不存在,导入失败!";
                        }
                        else
                        {
                            dr["PublicArea"] = foundPointRows[0]["RegionalID"].ToString();
                        }
                    }

                    // The equipment-space column is optional, but a name given there must match a
                    // space in this community.
                    if (Help.GetFormatString(row1, "设备空间").Length > 0)
                    {
                        foundPointRows = dtEqSpaceId.Select("SpaceName='" + SqlSafe(Help.GetFormatString(row1, "设备空间")) + "'");
                        if (foundPointRows.Length == 0)
                        {
                            resultMsg = "[设备空间]列数据为[" + Help.GetFormatString(row1, "设备空间") + "]在系统中不存在,导入失败!";
                        }
                        else
                        {
                            sEqSpaceId = foundPointRows[0]["SpaceId"].ToString();
                            // The check is a substring search over the joined ID list, so it
                            // catches spaces already used by existing points and by earlier rows
                            // in this file.
                            if (sPointId.IndexOf(sEqSpaceId) > -1)
                            {
                                resultMsg = "[设备空间]列数据为[" + Help.GetFormatString(row1, "设备空间") + "]已被其他点位占用,导入失败!";
                            }
                            else
                            {
                                // The new space is added to the list so a later row in the same
                                // file cannot claim it again.
                                sPointId = sPointId + "," + sEqSpaceId;
                                dr["EqSpaceId"] = sEqSpaceId;
                            }
                        }
                    }

                    // Only valid rows are added; the first invalid row ends the loop, and no rows
                    // are written at all.
                    if (string.IsNullOrWhiteSpace(resultMsg))
                    {
                        PointId = Guid.NewGuid().ToString();

                        #region 拼接数据
                        // The counter is raised only for accepted rows, so Sort values stay
                        // consecutive.
                        iPointSort++;
                        dr["PointId"] = PointId;
                        dr["CommId"] = CommID;
                        // QRCodesPath is always written as an empty string for imported points.
                        dr["QRCodesPath"] = QRCodesPath;
                        dr["IsDelete"] = 0;
                        dr["AddUserId"] = bp.LoginUserCode;
                        dr["AddTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        dr["Sort"] = iPointSort;
                        dr["Remark"] = Help.GetFormatString(row1, "备注");
                        dtImportPoint.Rows.Add(dr);
                        #endregion 
                        #endregion
                    }
                    else
                        break;
                }

                // The error is prefixed with the row number, for example "第5行" for the fourth data
                // row.
                if (!string.IsNullOrWhiteSpace(resultMsg))
                    return string.Format("第{0}行", iRowIndex) + resultMsg;
                // A file whose rows were all skipped as empty is rejected here, before any write.
                if (dtImportPoint.Rows.Count == 0)
                    return "模版数据不完善,必须填写一行以上有效数值,请完善数据!";

                foreach (DataRow row1 in dtImportPoint.Rows)
                {
                    PointSysPointId_In += string.Format("'{0}',", row1["SysPointId"]);
                }
                PointSysPointId_In = PointSysPointId_In.Trim(',');
                sql = "SELECT TOP 1 ProjectType FROM Tb_CP_ProjectTypeSettings WHERE CommId='" + SqlSafe(CommID) + "'";
                object oProjectType = new DbHelperSQLP(Bp.LoginSQLConnStr).GetSingle(sql);
                string tbCpProjectTypeSettingsprojectType = "";
                if (oProjectType != null)
                {
                    tbCpProjectTypeSettingsprojectType = oProjectType.ToString();
                }
                // SysPointId is passed empty so that one call loads objects for every system point
                // of the project type; they are then matched to each row in memory.
                sql = "EXEC Proc_Tb_CP_SysPointObject_Filter '" + SqlSafe(tbCpProjectTypeSettingsprojectType) + "','','',''";
                DataTable dtSysPointObject = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];

                foreach (DataRow dr1 in dtImportPoint.Rows)
                {
                    PointSysPointId = dr1["SysPointId"].ToString();
                    // Each imported point gets one object row for every system object of its
                    // SysPointId; a point whose system point has no objects gets none.
                    foreach (DataRow dr2 in dtSysPointObject.Select("SysPointId='" + SqlSafe(PointSysPointId) + "'"))
                    {
                        dr = dtImportPointObject.NewRow();
                        dr["ObjId"] = Guid.NewGuid().ToString();
                        dr["SysObjId"] = dr2["SysObjId"].ToString();
                        dr["SysPointId"] = PointSysPointId;
                        dr["AddUserId"] = bp.LoginUserCode;
                        dr["AddTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");

                        dr["PointId"] = dr1["PointId"].ToString();
                        dr["CommId"] = CommID;
                        dr["IsDelete"] = 0;
                        dtImportPointObject.Rows.Add(dr);
                    }
                }

                // The connection is opened inside the TransactionScope, so both bulk copies join
                // one transaction; without Complete, disposing the scope rolls back both tables.
                using (TransactionScope ts0 = new TransactionScope())
                {
                    using (SqlConnection destinationConnection = new SqlConnection(Bp.LoginSQLConnStr))
                    {
                        using (SqlBulkCopy bulkCopy = new SqlBulkCopy(destinationConnection))
                        {
                            destinationConnection.Open();
                            bulkCopy.DestinationTableName = "Tb_CP_Point";
                            bulkCopy.BatchSize = dtImportPoint.Rows.Count;
                            bulkCopy.WriteToServer(dtImportPoint);
                            // The same SqlBulkCopy is reused, and the destination and batch size
                            // are changed between the two writes.
                            bulkCopy.DestinationTableName = "Tb_CP_PointObject";
                            bulkCopy.BatchSize = dtImportPointObject.Rows.Count;
                            bulkCopy.WriteToServer(dtImportPointObject);
                            bulkCopy.Close();
                            ts0.Complete();
                            resultMsg = "true";
                        }
                    }
                }
            }
            catch (Exception)
            {
                // A failure after validation returns "程序错误!", and because the scope never
                // completed, neither table keeps partial rows.
                resultMsg = "程序错误!";
            }
            return resultMsg;
        }

        /// <summary>
        /// 导入模版绑定数据
        /// </summary>
        private string BindImportPointTemplate(DataRow row)
        {
            string resultMsg = "";
            //excel
            DataTable dt = new DataTable();
            DataTable dtDownLoad = new DataTable();
            try
            {
                // Only the first 50 sheet rows are read, so this gives a preview and not the full
                // import.
                string sql = "SELECT TOP 50 * FROM [" + AppGlobal.ChkStr(row["TableName"].ToString()) + "]";
                string connStr = AppGlobal.GetExcelVersionConnection(row["FilePath"].ToString());
                OleDbConnection conn = new OleDbConnection(connStr);
                OleDbDataAdapter adapter = new OleDbDataAdapter(sql, conn);
                adapter.Fill(dt);
            }
            catch (Exception)
            {
                resultMsg = "上传的Excel文件错误!";
                return resultMsg;
            }
            return JSONHelper.DataTableToEasyUiJson(dt);
        }
        #endregion
        #endregion
        #region 点位对象
        /// <summary>
        /// 获取列表方法
        /// </summary>
        public string GetListProjectPointObject(DataRow row)
        {
            // The point ID, community type and object name are passed as quoted procedure
            // arguments; missing values are passed as whatever Help.GetFormatString returns for
            // them.
            string sql = @" EXEC Proc_Tb_CP_PointObject_Filter '" + SqlSafe(Help.GetFormatString(row, "PointId")) + "','" + SqlSafe(Help.GetFormatString(row, "CommType")) + "','" + SqlSafe(Help.GetFormatString(row, "ObjName")) + "' ";
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JSONHelper.DataTableToEasyUiJson(dt); ;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public string DelProjectPointObject(DataRow row)
        {
            int result = 0;
            string resultMsg = "";
            string sql = "";
            try
            {
                // The idList handling matches DelProjectPoint: "o1,o2," becomes IN('o1','o2') and
                // the rows are soft-deleted.
                string ids = string.Join("','", SqlSafe(row["idList"]).Trim(',').Split(','));
                sql = " UPDATE [Tb_CP_PointObject] SET IsDelete=1,DelTime=GETDATE(),DelUserId='" + bp.LoginUserCode + "' WHERE ObjId IN('" + ids + "')";
                result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                resultMsg = "程序异常!";
            }
            return ResultMsg(result > 0, resultMsg, "");
        }

        /// <summary>
        /// 保存
        /// </summary>
        public string SaveProjectPointObject(DataRow row)
        {
            int result = 0;
            string resultMsg = "";
            string sql = string.Empty;
            try
            {
                // The IDs are split as given; an empty idList gives one empty ID, which the loop
                // below still processes.
                string[] ids = row["idList"].ToString().Trim(',').Split(',');
                sql = string.Format("SELECT SysObjId FROM Tb_CP_PointObject WHERE ISNULL(IsDelete, 0) = 0 AND PointId ='{0}'", SqlSafe(row["PointId"]));
                DataTable dtRead = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                foreach (var id in ids)
                {
                    // System objects the point already has as live rows are skipped, so saving the
                    // same selection twice adds no duplicates.
                    if (dtRead.Select("SysObjId='" + SqlSafe(id) + "'").Length == 0)
                    {
                        // Each INSERT is appended to the earlier SELECT text, so the batch that
                        // runs starts with that SELECT and then inserts only the new objects.
                        sql += string.Format(" INSERT Tb_CP_PointObject([ObjId],CommId,PointId,SysPointId,SysObjId,AddUserId,AddTime,IsDelete) VALUES(NEWID(),'{0}','{1}','{2}','{3}','{4}',GETDATE(),0) ", SqlSafe(row["CommID"]), SqlSafe(row["PointId"]), SqlSafe(row["SysPointId"]), SqlSafe(id), bp.LoginUserCode);
                    }
                }
                result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
                // result is forced to 1 after the batch, so success is reported whenever no
                // exception occurs, even if nothing new was inserted.
                result = 1;
            }
            catch (Exception)
            {
                resultMsg = "程序异常!";
            }
            return ResultMsg(result > 0, resultMsg, "");
        }
        #endregion
        #region 点位弹窗
        /// <summary>
        /// 点位对话框
        /// </summary>
        public string GetListDialogSysPointFilter(DataRow row)
        {
            string sql = string.Format("EXEC Proc_Tb_CP_SysPoint_Filter '{0}','{1}','{2}'", SqlSafe(row["CommType"]), SqlSafe(row["TaskTypeName"]), SqlSafe(row["PointName"]));
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JSONHelper.DataTableToEasyUiJson(dt); ;
        }
        #endregion
        #region 点位内容弹窗
        public string GetListDialogSysPointObjectFilter(DataRow row)
        {
            // The third procedure argument is always passed empty; community type, system point
            // and object name fill the others.
            string sql = string.Format("EXEC Proc_Tb_CP_SysPointObject_Filter '{0}','{1}','','{2}'", SqlSafe(row["CommType"]), SqlSafe(row["SysPointId"]), SqlSafe(row["ObjName"]));
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            return JSONHelper.DataTableToEasyUiJson(dt); ;
        }
        #endregion
        #region 项目类型设置
        /// <summary>
        /// 获取一行数据
        /// </summary>
        public string GetModelCommType(DataRow row)
        {
            // A community with no live settings row gives "{}", the same shape that
            // GetModelProjectPoint returns.
            string sql = @"SELECT TOP 1 * FROM  Tb_CP_ProjectTypeSettings WHERE ISNULL(IsDelete,0)=0 AND CommID = '" + SqlSafe(row["CommID"]) + "'";
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            if (dt.Rows.Count > 0)
            {
                return JSONHelper.ToJsonRow(dt.Rows[0]);
            }
            else
                return "{}";
        }
        public string SaveCommType(DataRow row)
        {
            int result = 0;
            string resultMsg = "";
            string sql = string.Empty;
            try
            {
                string commid = SqlSafe(row["CommID"]);
                string projectType = SqlSafe(row["ProjectType"]);
                // The count ignores IsDelete, so a soft-deleted settings row is updated rather
                // than a second row being inserted.
                sql = " SELECT COUNT(1) FROM Tb_CP_ProjectTypeSettings  WHERE CommID='" + commid + "'";
                int resultcount = int.Parse(new DbHelperSQLP(Bp.LoginSQLConnStr).GetSingle(sql).ToString());
                // The settings row is upserted: the first save for a community inserts it and
                // later saves only change ProjectType.
                if (resultcount == 0)
                {
                    sql = " INSERT Tb_CP_ProjectTypeSettings (ProjectTypeSettingsID,CommId,ProjectType) VALUES(NEWID(),'" + commid + "','" + projectType + "') ";
                }
                else
                {
                    sql = " UPDATE Tb_CP_ProjectTypeSettings SET ProjectType='" + projectType + "' WHERE CommID='" + commid + "'";
                }
                result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                resultMsg = "程序异常!";
            }
            return ResultMsg(result > 0, resultMsg, "");
        }
        #endregion
        #region 公共方法

        /// <summary>
        /// 获取设备点位列表分页
        /// </summary>
        public string GetPointList(DataRow Row)
        {
            int records, totalPage;
            System.Text.StringBuilder sbWhere = new System.Text.StringBuilder();
            sbWhere.Append(" AND ISNULL(IsDelete,0)=0 ");
            // Each filter applies only when the column exists in the request and is non-empty;
            // InPopedom supplies the community that the CommId filter matches.
            if (Row.Table.Columns.Contains("InPopedom") && Row["InPopedom"].ToString() != "")
            {
                sbWhere.Append(" AND CommId = '" + SqlSafe(Row["InPopedom"]) + "'");
            }
            if (Row.Table.Columns.Contains("PointCode") && Row["PointCode"].ToString() != "")
            {
                // The code, name and address filters use LIKE '%value%' substring matching;
                // SqlSafe doubles quotes but leaves % and _ as wildcards.
                sbWhere.Append(" AND PointCode like '%" + SqlSafe(Row["PointCode"]) + "%'");
            }
            if (Row.Table.Columns.Contains("PointName") && Row["PointName"].ToString() != "")
            {
                sbWhere.Append(" AND PointName like '%" + SqlSafe(Row["PointName"]) + "%'");
            }
            if (Row.Table.Columns.Contains("Addr") && Row["Addr"].ToString() != "")
            {
                sbWhere.Append(" AND Addr like '%" + SqlSafe(Row["Addr"]) + "%'");
            }
            // Unlike GetListProjectPoint, this pages the base table Tb_Cp_Point directly and does
            // not store the filter on Bp.LoginExcelSQL.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr.ToString(), out records, out totalPage
                , sbWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, "Tb_Cp_Point", "PointId");
            string strJson = JSONHelper.ToEasyUiGrid(ds);
            return strJson;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlSafe(object value)
        {
            // Null gives an empty string, and every single quote is doubled so that the value
            // stays inside its quoted SQL literal: "O'Neil" becomes "O''Neil".
            return value == null ? string.Empty : value.ToString().Replace("'", "''");
        }
        #endregion
    }
}
