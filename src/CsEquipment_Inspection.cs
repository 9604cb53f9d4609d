/*
 * Serves paged JSON grids and edits for equipment inspection plans: the devices and spaces in a
 * plan, the judging standards that fit a plan's inspection type, and the tasks generated from
 * plans. The list methods build a SQL condition fragment from optional DataRow columns. They pass
 * it to BaseGetData.GetList with the page, the row count, a sort, a view name and a key column,
 * then turn the DataSet into an EasyUI grid string with JSONHelper.ToEasyUiGrid. Writes go through
 * stored procedures, through B_ business objects working on shared M_ model fields, or through
 * literal SQL. Task generation is handed to Proc_Job_Begin, and its progress is tracked in a
 * Tb_Task row per user and task name; Proc_Job_End is called once Curr reaches 100. Task reads and
 * deletes use a per-community connection from GetBurstConnection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using Dapper;
using DapperExtensions;
using ELBELIA.Model.Eq;
using ELBELIA.Model.Task;
using ELBELIA.BLL.Eq;
using ELBELIA.DBUtility;

namespace Libraries
{
    public partial class CsEquipment:PubInfo
    {
        #region 设备巡检  -  方案设备
        /// <summary>
        /// 获取方案设备列表
        /// </summary>
        /// <param name="Row">PlanId,EquipmentName,RankName
        /// 表：view_Tb_Eq_PlanDetail_Inspection_Filter
        /// 用到的列：EquipmentName,SpaceName,SpecifiedArea,SORT,PlanId,RankId,AddTimeString
        /// </param>
        /// <returns></returns>
        public string GetPlanDetail_Inspection(DataRow Row)
        {
            // Out targets required by GetList for the page and record totals; the JSON is built
            // from the DataSet alone.
            int PageCounts, Counts;
            // Soft-deleted rows are excluded, and a NULL isdelete counts as 0. Every later filter
            // starts with "and", so the fragments chain in any combination.
            string Condition = " And isnull(isdelete,0)=0 ";
            //表头搜索
            if (Row.Table.Columns.Contains("EquipmentName") && !string.IsNullOrEmpty(Row["EquipmentName"].ToString()))
            {
                // Substring match after AppGlobal.CutSqlStr; for example "pump" adds " and
                // EquipmentName like '%pump%'".
                Condition += " and EquipmentName like '%" + AppGlobal.CutSqlStr(Row["EquipmentName"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("InputType") && !string.IsNullOrEmpty(Row["InputType"].ToString()))
            {
                // Exact match, unlike the name filters around it.
                Condition += " and InputType = '" + AppGlobal.CutSqlStr(Row["InputType"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("RankName") && !string.IsNullOrEmpty(Row["RankName"].ToString()))
            {
                Condition += " and RankName like '%" + AppGlobal.CutSqlStr(Row["RankName"].ToString()) + "%'";
            }
            //方案ID不能为空
            if (Row.Table.Columns.Contains("PlanId") && !string.IsNullOrEmpty(Row["PlanId"].ToString()))
            {
                // PlanId is trimmed, passed through CutSqlStr and then StrToStr, and compared
                // exactly. Without a PlanId the method returns an empty grid instead of listing
                // devices from every plan.
                Condition += " AND PlanId = '" + AppGlobal.StrToStr(AppGlobal.CutSqlStr(Row["PlanId"].ToString().Trim())) + "'";
            }
            else
                return "{\"total\":0,\"rows\":[]}";
            // Row must carry page and rows columns; Convert.ToInt32 throws on missing or
            // non-numeric text. The sort "Sort desc,AddTime" puts the highest Sort first and
            // breaks ties by the oldest AddTime. DetailId is the view's key column.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCounts, out Counts, Condition, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString().Trim()),
                "Sort desc,AddTime", 1, "View_Tb_Eq_PlanDetail_Inspection_Filter", "DetailId");
            string jsonresult = JSONHelper.ToEasyUiGrid(ds);
            return jsonresult;
        }

        /// <summary>
        /// 巡检编制页面中，对应方案的设备列表
        /// </summary>
        /// <param name="Row">PlanId，planId  ，id
        /// 表： View_Eq_SelectEquipmentByPlanId_Inspection
        /// 用到的列：equipmentCode,EquipmentName,SpaceName,SpecifiedArea,canal,line,SaveTime,PlanName,ExecuteUserName
        /// </param>
        /// <returns></returns>
        public string SelectEquipmentByPlanId_Inspection(DataRow Row)
        {
            // Returned unchanged when PlanId is empty, so the grid shows zero rows rather than an
            // error.
            string jsonresult="{\"total\":0,\"rows\":[]}" ;
            // Unlike the other list methods, this one does not check Columns.Contains, so a Row
            // without a PlanId column throws here.
            if (Row["PlanId"].ToString() != "")
            {
                // The view is filtered on its id column, not on a PlanId column. The value is
                // quoted by doubling single quotes, so a'b becomes a''b.
                string Condition = " And id='" + SqlSafe_Inspection(Row["PlanId"].ToString()) + "'";
                // PageCount and Counts are not locals here; GetList writes the class members of
                // those names. Rows are sorted by SpaceName descending, then by EquipmentNO.
                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, Condition, Convert.ToInt32(Row["page"]),
                    Convert.ToInt32(Row["rows"].ToString().Trim()), "SpaceName desc,EquipmentNO", 1, "View_Eq_SelectEquipmentByPlanId_Inspection", "Id");
                jsonresult = JSONHelper.ToEasyUiGrid(ds);
            }
            return jsonresult;
        }

        /// <summary>
        /// 获取方案设备评判标准列表
        /// </summary>
        /// <param name="Row">RankId,RankName,StandardCode,StandardName,PlanId
        /// 用到的表：View_Tb_Eq_InspectionStandard_Filter
        /// 用到的列：RankName,InspectionTypeName,StanId,SaveTime,StandardCode,StandardName
        /// </param>
        /// <returns></returns>
        public string PlanGetStandardList_Inspection(DataRow Row)
        {
            int PageCounts, Counts;
            //必要填写语句
            string Condition = " and isnull(isdelete,0)=0 ";
            //表头搜索语句
            if (Row.Table.Columns.Contains("RankId") && !string.IsNullOrEmpty(Row["RankId"].ToString()))
            {
                // charindex(RankId, text)>0 is a substring test: any RankId that occurs inside the
                // given text matches, so a comma-joined list of ids selects several ranks at once.
                Condition += " AND charindex(RankId,'" + SqlSafe_Inspection(Row["RankId"].ToString().Trim()) + "')>0";
            }
            if (Row.Table.Columns.Contains("RankName") && !string.IsNullOrEmpty(Row["RankName"].ToString()))
            {
                Condition += " and RankName like '%" + AppGlobal.CutSqlStr(Row["RankName"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("StandardCode") && !string.IsNullOrEmpty(Row["StandardCode"].ToString()))
            {
                Condition += " and StandardCode like '%" + AppGlobal.CutSqlStr(Row["StandardCode"].ToString()) + "%'";
            }
            if (Row.Table.Columns.Contains("StandardName") && !string.IsNullOrEmpty(Row["StandardName"].ToString()))
            {
                Condition += " and StandardName like '%" + AppGlobal.CutSqlStr(Row["StandardName"].ToString()) + "%'";
            }
            //方案
            if (Row.Table.Columns.Contains("PlanId") && !string.IsNullOrEmpty(Row["PlanId"].ToString()))
            {
                // Keeps only the standards whose InspectionTypeId equals the InspectionType of the
                // plan row with this Id in Tb_Eq_Plan_Inspection. A PlanId with no plan row gives
                // no standards.
                Condition += " AND InspectionTypeId IN (SELECT InspectionType FROM dbo.Tb_Eq_Plan_Inspection WHERE Id='" + SqlSafe_Inspection(Row["PlanId"].ToString()) + "')";
            }
            //获取视图
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCounts, out Counts, Condition, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString().Trim()),
                 "Sort desc,AddTime", 1, "View_Tb_Eq_InspectionStandard_Filter", "StanId");
            //整理成jquery可以解析的json类型串
            string jsonresult = JSONHelper.ToEasyUiGrid(ds);
            return jsonresult;
        }

        /// <summary>
        /// 方案关联设备添加方案中的设备
        /// </summary>
        /// <param name="Row">EquipmentId，PlanId，InspectionStandardIds
        /// 用到的表：View_Tb_Eq_PlanDetail_Filter
        /// 用到的列：InspectionStandardIds,InspectionStandardDetailIds,InspectionStandardCodes,InspectionStandardNames
        /// </param>
        /// <returns></returns>
        public string SavePlanDetail_Inspection(DataRow Row)
        {
            // The values go in as parameters rather than being concatenated into SQL.
            // InspectionStandardIds is passed as one string, and the current login user code is
            // recorded as the saver.
            SqlParameter[] parameters =
                {
                    new SqlParameter("@EquipmentId", Row["EquipmentId"].ToString()),
                    new SqlParameter("@PlanId", Row["PlanId"].ToString()),
                    new SqlParameter("@InspectionStandardIds", Row["InspectionStandardIds"].ToString()),
                    new SqlParameter("@UserCode", Bp.LoginUserCode)
                };

            // Uses PubConstant.PrivateConnectionString, not the login connection string that the
            // grid queries use.
            DbHelperSQLP dbsql = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            // Whatever the procedure yields, the method answers with an empty string.
            DataSet ds = dbsql.RunProcedure("Proc_Eq_SavePlanDetail_Inspection", parameters, "ds");
            return "";
        }

        /// <summary>
        /// 方案编辑设备
        /// </summary>
        /// <param name="Row">DetailId，PlanId，SpaceId，AddUserId，AddTime，EquipmentId，InspectionStandardId，InspectionStandardDetailId</param>
        /// <returns></returns>
        public string EditPlanDetail_Inspection(DataRow Row)
        {
            // Row is applied first to the shared M_PlanDetail_Inspection model. The lines below
            // then overwrite the plan, creator, equipment and standard columns with the stored
            // values, so an edit cannot move a detail to another plan or device.
            AppGlobal.FillModel(Row, M_PlanDetail_Inspection);
            ELBELIA.Model.Eq.Tb_Eq_PlanDetail_Inspection M_PlanDetail = new ELBELIA.Model.Eq.Tb_Eq_PlanDetail_Inspection();
            // The stored record is looked up by the DetailId that was just filled in from Row.
            M_PlanDetail = B_PlanDetail_Inspection.GetModel(M_PlanDetail_Inspection.DetailId);
            M_PlanDetail_Inspection.PlanId = M_PlanDetail.PlanId;
            M_PlanDetail_Inspection.AddUserId = M_PlanDetail.AddUserId;
            M_PlanDetail_Inspection.AddTime = M_PlanDetail.AddTime;
            M_PlanDetail_Inspection.EquipmentId = M_PlanDetail.EquipmentId;
            M_PlanDetail_Inspection.InspectionStandardId = M_PlanDetail.InspectionStandardId;
            M_PlanDetail_Inspection.InspectionStandardDetailId = M_PlanDetail.InspectionStandardDetailId;
            // The operation time and operator are stamped on every edit. IsDelete is forced to 0,
            // so editing a soft-deleted detail brings it back.
            M_PlanDetail_Inspection.OperationTime = DateTime.Now;
            M_PlanDetail_Inspection.OperationUserId = bp.LoginUserCode;
            M_PlanDetail_Inspection.IsDelete = 0;
            // The merged model is written back, and the method reports "true" whatever the update
            // does.
            B_PlanDetail_Inspection.Update(M_PlanDetail_Inspection);

            return "true";
        }

        /// <summary>
        /// 方案设备根据ID获取信息
        /// </summary>
        /// <param name="Row">DetailId
        /// 表：Tb_Eq_PlanDetail_Inspection
        /// </param>
        /// <returns></returns>
        public string GetPlanDetailById_Inspection(DataRow Row)
        {
            // Passes a raw WHERE clause to the business object. The first table is serialized with
            // FromDataTable, which gives a plain row array rather than the total/rows grid shape.
            DataSet ds = B_PlanDetail_Inspection.GetList("DetailId='" + SqlSafe_Inspection(Row["DetailId"].ToString()) + "'");
            string jsonresult = JSONHelper.FromDataTable(ds.Tables[0]);
            return jsonresult;
        }

        /// <summary>
        /// 删除方案中的设备
        /// </summary>
        /// <param name="Row">Ids
        /// 表：Tb_Eq_PlanDetail_Inspection
        /// </param>
        /// <returns></returns>
        public string DelPlanDetail_Inspection(DataRow Row)
        {
            // Ids is comma-separated. Only the whole string is trimmed; each item is used exactly
            // as the split produced it.
            string[] Ids = Row["Ids"].ToString().Trim().Split(',');
            for (int i = 0; i < Ids.Length; i++)
            {
                // Rows are soft-deleted one by one through the shared model field, so after the
                // loop that field holds the last id's row.
                M_PlanDetail_Inspection = B_PlanDetail_Inspection.GetModel(Ids[i]);
                M_PlanDetail_Inspection.IsDelete = 1;
                M_PlanDetail_Inspection.DelUserId = Bp.LoginUserCode;
                M_PlanDetail_Inspection.DelTime = DateTime.Now;
                B_PlanDetail_Inspection.Update(M_PlanDetail_Inspection);
            }
            return "";
        }
        #endregion

        #region 设备巡检  -   方案空间
        /// <summary>
        /// 空间巡检方案中的所有空间
        /// </summary>
        /// <param name="Row">PlanId
        /// 表：View_Tb_Eq_PlanDetail_Inspection_Space_Filter
        /// 列：PlanId,SpaceId,SpaceName,InspectionStandardId,InspectionStandardDetailId,FullViewPic
        /// </param>
        /// <returns></returns>
        public string GetPlanDetail_Inspection_Space(DataRow Row)
        {
            int PageCounts, Counts;
            // Same soft-delete rule as the device list; every fragment below begins with "and".
            string Condition = " And isnull(isdelete,0)=0 ";
            //表头搜索
            if (Row.Table.Columns.Contains("InputType") && !string.IsNullOrEmpty(Row["InputType"].ToString()))
            {
                Condition += " and InputType = '" + AppGlobal.CutSqlStr(Row["InputType"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("SysSpaceId") && !string.IsNullOrEmpty(Row["SysSpaceId"].ToString()))
            {
                // Here the argument order is reversed compared with the RankId filter: the row
                // matches when the given text occurs inside the row's SysSpaceId.
                Condition += " and CHARINDEX('" + AppGlobal.CutSqlStr(Row["SysSpaceId"].ToString()) + "',SysSpaceId)>0";
            }
            //方案ID不能为空
            if (Row.Table.Columns.Contains("PlanId") && !string.IsNullOrEmpty(Row["PlanId"].ToString()))
            {
                // PlanId is required; without it the method returns an empty grid.
                Condition += " AND PlanId = '" + AppGlobal.StrToStr(AppGlobal.CutSqlStr(Row["PlanId"].ToString().Trim())) + "'";
            }
            else
                return "{\"total\":0,\"rows\":[]}";
            // The sort is ascending on Sort and then AddTime, the reverse of the device list's
            // Sort desc.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCounts, out Counts, Condition, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString().Trim()),
                "Sort,AddTime", 1, "View_Tb_Eq_PlanDetail_Inspection_Space_Filter", "DetailId");
            string jsonresult = JSONHelper.ToEasyUiGrid(ds);
            return jsonresult;
        }

        /// <summary>
        /// 删除方案中的空间
        /// </summary>
        /// <param name="Row">Ids
        /// 表：Tb_Eq_PlanDetail_Inspection_Space
        /// </param>
        /// <returns></returns>
        public string DelPlanDetail_Inspection_Space(DataRow Row)
        {
            // Same soft-delete loop as for devices, working on the shared
            // M_PlanDetail_Inspection_Space field and its business object.
            string[] Ids = Row["Ids"].ToString().Trim().Split(',');
            for (int i = 0; i < Ids.Length; i++)
            {
                M_PlanDetail_Inspection_Space = B_PlanDetail_Inspection_Space.GetModel(Ids[i]);
                M_PlanDetail_Inspection_Space.IsDelete = 1;
                M_PlanDetail_Inspection_Space.DelUserId = Bp.LoginUserCode;
                M_PlanDetail_Inspection_Space.DelTime = DateTime.Now;
                B_PlanDetail_Inspection_Space.Update(M_PlanDetail_Inspection_Space);
            }
            return "";
        }

        /// <summary>
        /// 方案加入新空间
        /// </summary>
        /// <param name="Row">Id</param>
        /// <returns></returns>
        public string AddPlanDetail_Inspection_Space(DataRow Row)
        {
            // Only the Id and the user code are sent; the stored procedure decides which spaces
            // get added.
            SqlParameter[] parameters =
                {
                    new SqlParameter("@Id", Row["Id"].ToString()),
                    new SqlParameter("@UserCode", Bp.LoginUserCode)
                };

            // Runs on PubConstant.PrivateConnectionString and answers with an empty string
            // whatever the procedure does.
            DbHelperSQLP dbsql = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            DataSet ds = dbsql.RunProcedure("Proc_Eq_AddPlanDetail_Inspection_Space", parameters, "ds");
            return "";
        }

        /// <summary>
        /// 方案编辑空间
        /// </summary>
        /// <param name="Row">DetailId，PlanId，SpaceId，AddUserId，AddTime，InspectionStandardId，InspectionStandardDetailId，Sort
        /// 表：Tb_Eq_PlanDetail_Inspection_Space
        /// </param>
        /// <returns></returns>
        public string EditPlanDetail_Inspection_Space(DataRow Row)
        {
            // Same merge as the device edit, except that SpaceId is the column kept from the
            // stored record. Only columns such as Sort can really change.
            AppGlobal.FillModel(Row, M_PlanDetail_Inspection_Space);
            ELBELIA.Model.Eq.Tb_Eq_PlanDetail_Inspection_Space M_PlanDetail = new ELBELIA.Model.Eq.Tb_Eq_PlanDetail_Inspection_Space();
            M_PlanDetail = B_PlanDetail_Inspection_Space.GetModel(M_PlanDetail_Inspection_Space.DetailId);
            M_PlanDetail_Inspection_Space.PlanId = M_PlanDetail.PlanId;
            M_PlanDetail_Inspection_Space.AddUserId = M_PlanDetail.AddUserId;
            M_PlanDetail_Inspection_Space.AddTime = M_PlanDetail.AddTime;
            M_PlanDetail_Inspection_Space.SpaceId = M_PlanDetail.SpaceId;
            M_PlanDetail_Inspection_Space.InspectionStandardId = M_PlanDetail.InspectionStandardId;
            M_PlanDetail_Inspection_Space.InspectionStandardDetailId = M_PlanDetail.InspectionStandardDetailId;
            M_PlanDetail_Inspection_Space.OperationTime = DateTime.Now;
            M_PlanDetail_Inspection_Space.OperationUserId = bp.LoginUserCode;
            // Forcing IsDelete to 0 restores a soft-deleted space when it is edited.
            M_PlanDetail_Inspection_Space.IsDelete = 0;
            B_PlanDetail_Inspection_Space.Update(M_PlanDetail_Inspection_Space);

            return "true";
        }

        /// <summary>
        /// 方案空间根据ID获取信息
        /// </summary>
        /// <param name="Row">DetailId
        /// 表：Tb_Eq_PlanDetail_Inspection_Space
        /// </param>
        /// <returns></returns>
        public string GetPlanDetailById_Inspection_Space(DataRow Row)
        {
            // Returns a plain JSON row array for the one DetailId, with single quotes doubled
            // inside the literal.
            DataSet ds = B_PlanDetail_Inspection_Space.GetList("DetailId='" + SqlSafe_Inspection(Row["DetailId"].ToString()) + "'");
            string jsonresult = JSONHelper.FromDataTable(ds.Tables[0]);
            return jsonresult;
        }
        #endregion

        #region 设备巡检 - 任务流程
        /// <summary>
        /// 任务编织页面中的方案列表
        /// </summary>
        /// <param name="Row">ID、SysBuildingId、CommId、IsFireControl
        /// 用到的表：[View_Tb_Eq_Business_Filter]
        /// </param>
        /// <returns></returns>
        public string GenerationGetPlan_Inspection(DataRow Row)
        {
            // These locals hide the class members of the same names, so this method's GetList call
            // writes only to them.
            Int32 PageCount, Counts;

            // The base filter keeps plans that are not deleted, are audited and are enabled, and
            // that belong to a community linked to the login user in
            // view_Sys_User_RoleData_Filter.
            string Condition = " And isnull(isdelete,0)=0 AND IsAuditing=1 AND IsEnable=1 AND CommId in ( select CommId from view_Sys_User_RoleData_Filter WHERE UserCode =" + "'" + Bp.LoginUserCode + "'" + ")";

            if (Row.Table.Columns.Contains("IsFireControl") && !string.IsNullOrEmpty(Row["IsFireControl"].ToString()))
            {
                Condition += " AND IsFireControl = '" + SqlSafe_Inspection(Row["IsFireControl"].ToString().Trim()) + "'";
            }
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                // Spaces are removed and both sides are wrapped in commas, so only whole items
                // match. With "3,15" the list becomes ",3,15,": CommId 15 finds ",15," but CommId
                // 5 does not find ",5,".
                Condition += " and CHARINDEX(','+CONVERT(VARCHAR(10),CommId)+',',','+'" + SqlSafe_Inspection(Row["CommId"].ToString().Trim().Replace(" ", "")) + "'+',')>0";
            }
            if (Row.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(Row["Id"].ToString()))
            {
                Condition += " AND Id = '" + SqlSafe_Inspection(Row["Id"].ToString().Trim()) + "'";
            }
            if (Row.Table.Columns.Contains("SystemId") && !string.IsNullOrEmpty(Row["SystemId"].ToString()))
            {
                // Substring test: the given text must occur somewhere in the row's SystemId.
                Condition += " and CHARINDEX ('" + SqlSafe_Inspection(Row["SystemId"].ToString()) + "',SystemId)>0";
            }
            if (Row.Table.Columns.Contains("SpaceId") && !string.IsNullOrEmpty(Row["SpaceId"].ToString()))
            {
                Condition += " AND SpaceId = '" + SqlSafe_Inspection(Row["SpaceId"].ToString().Trim()) + "'";
            }
            if (Row.Table.Columns.Contains("PlanName") && !string.IsNullOrEmpty(Row["PlanName"].ToString()))
            {
                Condition += " AND PlanName like '%" + SqlSafe_Inspection(Row["PlanName"].ToString().Trim()) + "%'";
            }
            if (Row.Table.Columns.Contains("Content") && !string.IsNullOrEmpty(Row["Content"].ToString()))
            {
                Condition += " AND Content like '%" + SqlSafe_Inspection(Row["Content"].ToString().Trim()) + "%'";
            }
            if (Row.Table.Columns.Contains("TaskRoleName") && !string.IsNullOrEmpty(Row["TaskRoleName"].ToString()))
            {
                Condition += " AND TaskRoleName like '%" + SqlSafe_Inspection(Row["TaskRoleName"].ToString().Trim()) + "%'";
            }
            // Rows are ordered by community first, then by Sort descending, then by AddTime.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, Condition, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString().Trim()),
                "CommId,Sort desc,AddTime", 1, "View_Tb_Eq_Plan_Inspection_Filter", "Id");
            string jsonresult = JSONHelper.ToEasyUiGrid(ds);
            return jsonresult;
        }

        /// <summary>
        /// 任务生成过程监控
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string StartTask_Inspection(DataRow Row)
        {
            // A fresh BasePage supplies the user code and connection string for the tracking row
            // and hides the class member of the same name.
            BasePage bp = new BasePage();
            //定义参数
            Tb_Task Model = new Tb_Task
            {
                Id = Guid.NewGuid().ToString(),
                UserCode = bp.LoginUserCode.ToString(),
                StartDate = DateTime.Now,
                TaskName = "设备巡检任务生成",
                MessageInfo = "初始化生成",
                SqlEx = "",
                Amount = 100,
                Curr = 0
            };
            // Dapper and DapperExtensions open this connection themselves for each call.
            IDbConnection conn = new SqlConnection(bp.LoginSQLConnStr);     //数据库链接.
            string result = "true";
            //进一步检验一下   - -防止浏览器Bug.  
            DataTable DT = new DbHelperSQLP(bp.LoginSQLConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + Model.UserCode.ToString()
                + "' AND TaskName='" + Model.TaskName.ToString() + "'").Tables[0];
            // With no earlier row, the new model with its fresh GUID is inserted. Otherwise the
            // existing row is reset below.
            if (!(DT.Rows.Count > 0))
            {
                //先清空任务最新的任务信息
                conn.Insert<Tb_Task>(Model);
                result = "true";
            }
            else
            {
                //用C#实体化
                string sqlstr = "SELECT * FROM [Tb_Task] A WHERE Id=@Id";   //链接方式一.
                // The existing row is loaded by the Id of the first match. Its Curr, IsComplete
                // and message are reset so the progress starts over.
                var user = conn.Query<Tb_Task>(sqlstr, new { Id = DT.Rows[0]["Id"].ToString() }).SingleOrDefault();
                user.Curr = 0;
                user.IsComplete = 0;
                user.MessageInfo = "初始化生成";
                //使用数据库更新.（然后客户端ajax仅仅一个请求即可知道最后执行的结果.）
                conn.Update<Tb_Task>(user);
            }

            // Generation starts only after the tracking row has been reset, so a reader does not
            // see the previous run's Curr of 100 as the new result.
            ExecuteStat_Inspection(Row);

            // Both branches leave result as "true".
            return result;
        }

        /// <summary>
        /// 执行任务存储过程
        /// </summary>
        /// <param name="Row">方案ID——PlanId， 
        /// 开始日期——BeginTime，
        /// 结束时间——EndTime，
        /// 消防系统组件ID集合——IsFireControl
        /// </param>
        /// <returns></returns>
        public string ExecuteStat_Inspection(DataRow Row)
        {
            // Nothing below changes this value, so the method always answers "false".
            string isok = "false";
            //出入参数定义
            string PlanId = "";
            string BeginTime = "";
            string EndTime = "";
            string method = "";
            string IsFireControl = "";
            //参数接收
            if (Row.Table.Columns.Contains("PlanId") && Row["PlanId"].ToString().Trim() != "")
            {
                PlanId = Row["PlanId"].ToString().Trim();
            }
            if (Row.Table.Columns.Contains("BeginTime") && Row["BeginTime"].ToString() != "")
            {
                BeginTime = Row["BeginTime"].ToString();
            }
            if (Row.Table.Columns.Contains("EndTime") && Row["EndTime"].ToString() != "")
            {
                // DateTime.Parse uses the current culture and throws on unparsable text. One day
                // is added so that the whole end day is included: an end date read as midnight
                // becomes midnight of the next day.
                DateTime dt = DateTime.Parse(Row["EndTime"].ToString());
                dt = dt.AddDays(1);
                EndTime = dt.ToString();
            }
            if (Row.Table.Columns.Contains("IsFireControl") && Row["IsFireControl"].ToString().Trim() != "")
            {
                IsFireControl = Row["IsFireControl"].ToString().Trim();
            }
            //取方案及方案中的设备
            method = PlanId;

            //执行存储过程sql	
            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))		//存储过程执行一律采取这种方式
            {
                Dapper.DynamicParameters parm = new Dapper.DynamicParameters();
                //存储过程语句
                string sql = "exec Proc_Eq_PlanGeneration_Inspection @Ids='" + SqlSafe_Inspection(method) + "',@BeginTime='" + SqlSafe_Inspection(BeginTime) + "',@EndTime='" + EndTime + "',@AddPId='" + bp.LoginUserCode + "',@TaskSource='手动生成',@IsFireControl='" + SqlSafe_Inspection(IsFireControl) + "'";
                parm = new Dapper.DynamicParameters();
                parm.Add("@CorpID", Bp.LoginCorpID);
                parm.Add("@UserCode", Bp.LoginUserCode);
                parm.Add("@ReportName", "设备巡检任务生成");
                parm.Add("@ExecuteSQL", sql);
                // The database name is looked up for the login corp through AppGlobal.GetDBName.
                parm.Add("@DbName", AppGlobal.GetDBName(Bp.LoginCorpID));
                //Execute执行的存储过程————SQL语句方式. (Execute发起的活，SQL端捕获不到Exception异常.）
                //特殊：因为这里是ajax，并且后台要马上返回去，所以改造存储过程（conn.Execute改造成多个线程异步形式；或进一步开启job作业形式运行.）
                System.Int32 count = conn.Execute("Proc_Job_Begin", parm, null, 120, CommandType.StoredProcedure);
            }
            return isok;
        }

        /// <summary>
        /// 抓取日志.
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string TakeProgress_Inspection(DataRow Row)
        {
            //定义参数    -  所有维度的数据
            Tb_Task Model = new Tb_Task
            {
                Id = Guid.NewGuid().ToString(),
                UserCode = Bp.LoginUserCode.ToString(),
                StartDate = DateTime.Now,
                TaskName = "设备巡检任务生成"
            };

            //进一步检验一下   - -防止浏览器Bug.  
            DataTable DT = new DbHelperSQLP(Bp.LoginSQLConnStr).Query("SELECT  * FROM Tb_Task WHERE UserCode='" + Model.UserCode.ToString()
                + "' AND TaskName='" + Model.TaskName.ToString() + "'").Tables[0];
            // With no tracking row, the method returns an empty JSON array and does not end the
            // job.
            if (DT.Rows.Count > 0)
            {
                // A Curr of exactly 100 means finished. Only then is the job closed; any other
                // value leaves it running.
                if (AppGlobal.StrToInt(DT.Rows[0]["Curr"].ToString()) == 100)
                {
                    using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
                    {
                        // The job name joins the corp id, the user code and the task name with
                        // underscores. For example, corp 7 and user u1 give "7_u1_设备巡检任务生成".
                        string JobName = Bp.LoginCorpID + "_" + Bp.LoginUserCode + "_设备巡检任务生成";
                        Dapper.DynamicParameters parm = new Dapper.DynamicParameters();
                        parm.Add("@UserCode", Bp.LoginUserCode);
                        parm.Add("@JobName", JobName);
                        System.Int32 count = conn.Execute("Proc_Job_End", parm, null, 120, CommandType.StoredProcedure);
                    }
                }
            }
            // The tracking rows are returned whether or not the job was just ended, so the caller
            // can read Curr and MessageInfo.
            return JSONHelper.FromDataTable(DT);
        }

        /// <summary>
        /// 生成巡检任务统计数
        /// </summary>
        /// <returns>true:有；false:没有。</returns>
        public string GeneratingTaskProduceCount_Inspection(DataRow Row)
        {
            string sql = "";
            string result = "true";
            //获取数据库链接
            IDbConnection conn = new SqlConnection(bp.LoginSQLConnStr);
            // Counts the login user's rows in the temporary problem table whose ProblemType is not
            // the literal 正常.
            sql = "SELECT count(1) FROM Tb_Eq_TaskTempProblem_Inspection where UserCode='" + bp.LoginUserCode + "' AND ProblemType<>'正常'";
            IDataReader dataReader = conn.ExecuteReader(sql, null, null, null, CommandType.Text);
            DataTable dt = dataReader.ToDataSet().Tables[0];
            dataReader.Dispose();
            dataReader.Close();

            //问题统计
            if (dt.Rows[0][0].ToString() != "0")
            {
                result = "false";
            }

            return result;
        }

        /// <summary>
        /// 获取任务生成信息
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetTaskTempProblem_Inspection(DataRow Row)
        {
            // These locals hide the class members; the grid is limited to the login user's
            // temporary problem rows and sorted by ProblemType.
            Int32 PageCount, Counts;
            //必要填写语句
            string Condition = " AND UserCode='" + bp.LoginUserCode + "'";
            //调用静态方法获取视图
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr.ToString(), out PageCount, out Counts, Condition.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString().Trim()),
                 "ProblemType", 1, "Tb_Eq_TaskTempProblem_Inspection", "ID");
            //整理成jquery可以解析的json类型串
            string jsonresult = JSONHelper.ToEasyUiGrid(ds);
            return jsonresult;
        }
        #endregion

        #region 设备巡检 - 任务查询
        /// <summary>
        /// 已生成任务查询
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetTaskProduceList_Inspection(DataRow Row)
        {
            Int32 PageCount, Counts;
            //必要填写语句
            string Condition = " AND ISNULL(IsDelete,0)=0 ";
            DateTime BeginTime = DateTime.Now;
            DateTime EndTime = DateTime.Now;
            //表头搜索语句
            if (Row.Table.Columns.Contains("BeginTime") && Row["BeginTime"].ToString() != "")
            {
                // The bounds are compared against the view's BeginTime and EndTime columns. SQL
                // Server converts the quoted text, so text it cannot convert makes the query fail.
                Condition += " AND  BeginTime  >= '" + SqlSafe_Inspection(Row["BeginTime"].ToString()) + "'";
            }

            if (Row.Table.Columns.Contains("EndTime") && Row["EndTime"].ToString() != "")
            {
                Condition += " AND  EndTime  <= '" + SqlSafe_Inspection(Row["EndTime"].ToString()) + "'";
            }

            if (Row.Table.Columns.Contains("AddUserName") && !string.IsNullOrEmpty(Row["AddUserName"].ToString()))
            {
                Condition += " AND AddUserName like '%" + SqlSafe_Inspection(Row["AddUserName"].ToString()) + "%'";
            }

            if (Row.Table.Columns.Contains("IsFireControl") && Row["IsFireControl"].ToString() != "")
            {
                Condition += " AND  IsFireControl = '" + SqlSafe_Inspection(Row["IsFireControl"].ToString()) + "'";
            }

            //获取视图
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr.ToString(), out PageCount, out Counts, Condition.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString().Trim()),
                  "AddTimeBegin", 1, "View_Tb_Eq_TaskProduce_Inspection", "TaskProduceId");
            //整理成jquery可以解析的json类型串
            string jsonresult = JSONHelper.ToEasyUiGrid(ds);
            return jsonresult;
        }

        /// <summary>
        /// 获取已生成任务的系统维度
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetTaskProduceCommList_Inspection(DataRow Row)
        {
            Int32 PageCount, Counts;
            //必要填写语句
            string Condition = "";
            // Without a TaskProduceId the condition stays empty, and the grid lists every row of
            // the view.
            if (Row.Table.Columns.Contains("TaskProduceId") && Row["TaskProduceId"].ToString() != "")
            {
                Condition += " AND TaskProduceId = '" + SqlSafe_Inspection(Row["TaskProduceId"].ToString()) + "'";
            }
            //获取视图
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr.ToString(), out PageCount, out Counts, Condition.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString().Trim()),
                 "CommId", 1, "View_Tb_Eq_TaskProduce_Comm_Inspection", "CommId");
            string jsonresult = JSONHelper.ToEasyUiGrid(ds);
            return jsonresult;
        }

        /// <summary>
        /// 已生成任务的系统维度执行情况查询
        /// </summary>
        /// <param name="Row">TaskProduceId</param>
        /// <returns></returns>
        public string GetPlanGenerationDetailsList_Inspection(DataRow Row)
        {
            Int32 PageCount, Counts;
            string Condition = " AND ISNULL(IsDelete,0)=0";
            string connstr = "";
            //动态数据库
            connstr = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Read");
            // Pairs each Row column name with a type tag for BaseFun.ConvertSearchSql.
            // TaskEndTimeEnd and ExecuteEndTimeEnd are not in this list and are added by hand
            // below.
            string[,] Fields =
            {
               {"TaskProduceId","string="},
               {"CommId","string="},   
                 {"TPCId","string="},
                 {"TaskSource","string="},
              {"TaskNO","string"},
               { "TaskRoleName","string"},
               {"TaskUserName","string"},
               { "PlanName","string"},
                {"FrequencyTitle","string="},
                  {"TaskBeginTimeStart","mindate"},
                   {"TaskBeginTimeEnd","maxdate"},
                   { "TaskEndTimeStart","mindate"},
                    {"ExecuteBeginTimeStart","mindate"}, 
                    {"ExecuteBeginTimeEnd","maxdate"}, 
                  {"ExecuteEndTimeStart","mindate"},  
                    {"TaskStatue","int"},  
                    {"IsClose","int"},    
                    {"CloseReason","string="}    
            };
            if (Row.Table.Columns.Contains("TaskEndTimeEnd") && !string.IsNullOrEmpty(Row["TaskEndTimeEnd"].ToString()))
            {
                Condition += " AND TaskEndTime <= '" + SqlSafe_Inspection(Row["TaskEndTimeEnd"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("ExecuteEndTimeEnd") && !string.IsNullOrEmpty(Row["ExecuteEndTimeEnd"].ToString()))
            {
                Condition += " AND ExecuteEndTime <= '" + SqlSafe_Inspection(Row["ExecuteEndTimeEnd"].ToString()) + "'";
            }
            if (Row.Table.Columns.Contains("IsFireControl") && !string.IsNullOrEmpty(Row["IsFireControl"].ToString()))
            {
                Condition += " AND IsFireControl = '" + SqlSafe_Inspection(Row["IsFireControl"].ToString()) + "'";
            }
            Condition += BaseFun.ConvertSearchSql(Row, Fields);
            // "1" selects overdue tasks: the end time has passed and there is no execution end.
            // Any other non-empty value selects tasks that are not yet due and not executed. A
            // NULL or empty ExecuteEndTime counts as not executed.
            if (Row.Table.Columns.Contains("IsOverDue") && !string.IsNullOrEmpty(Row["IsOverDue"].ToString()))
            {
                if (Row["IsOverDue"].ToString() == "1")
                    Condition += " AND TaskEndTime < getdate() and isnull(ExecuteEndTime,'')=''";
                else
                    Condition += " AND TaskEndTime >= getdate() and isnull(ExecuteEndTime,'')=''";
            }
            DataSet ds = new DataSet();
            if (!string.IsNullOrEmpty(connstr))
                ds = BaseGetData.GetList(connstr, out PageCount, out Counts, Condition.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString().Trim()),
                 "TaskRoleCode,FrequencyTitle,TaskBeginTime", 0, "View_Tb_Eq_Task_Inspection", "TaskId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string jsonresult = JSONHelper.ToEasyUiGrid(ds);
            return jsonresult;
        }

        /// <summary>
        /// 判断任务是否已执行
        /// </summary>
        /// <param name="Row">TaskId,CommId</param>
        /// <returns></returns>
        public string IsTaskDid_Inspection(DataRow Row)
        {
            string sql = "";
            string result = "";
            string connstr = "";
            // Reads from the community's task database chosen by CommId.
            connstr = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Read");
            IDbConnection conn = new SqlConnection(connstr);
            //已巡检设备数
            sql = "SELECT TaskNO FROM Tb_Eq_Task_Inspection WHERE CHARINDEX(TaskId,'" + SqlSafe_Inspection(Row["TaskId"].ToString()) + "')>0 and ExecuteBeginTime>''";
            IDataReader dataReader = conn.ExecuteReader(sql, null, null, null, CommandType.Text);
            DataTable dt = dataReader.ToDataSet().Tables[0];
            dataReader.Dispose();
            dataReader.Close();
            // With no executed task the result stays the empty string.
            if (dt.Rows.Count > 0)
            {
                for (int j = 0; j < dt.Rows.Count; j++)
                {
                    result += "," + dt.Rows[j]["TaskNO"];
                }
                // Drops the leading comma, so ",T1,T2" becomes "T1,T2".
                result = result.Substring(1, result.Length - 1);
            }

            return result;
        }

        /// <summary>
        /// 删除任务，配合上线索引.adddatetime （加端辅助建索引，利于检索）
        /// </summary>
        /// <param name="Row">TaskProduceId，TaskId</param>
        /// <returns></returns>
        public string DelTask_Inspection(DataRow Row)
        {
            string[] PlanIdArr = AppGlobal.ChkStr(Row["TaskId"].ToString()).Split(',');
            string sql = "";    //执行语句
            string sql1 = "";     //执行批量删除
            string connstr = "";        //链接字符串
            // The number of comma items in TaskId, for example 3 for "a,b,c", is later subtracted
            // from both TaskNum counters.
            int count = PlanIdArr.Length;        //删除的任务数
            string TaskId = SqlSafe_Inspection(Row["TaskId"].ToString());
            //设备所属系统的动态数据库连接
            connstr = bp.GetBurstConnection(Row["CommId"].ToString(), "EQ", "Main");
            // Removes the task rows, their equipment rows and their equipment-line rows, each
            // matched by a substring test of TaskId against the given text.
            sql1 = "DELETE FROM dbo.Tb_Eq_Task_Inspection WHERE CHARINDEX(TaskId,'" + TaskId + "')>0;DELETE FROM dbo.Tb_Eq_TaskEquipment_Inspection WHERE CHARINDEX(TaskId,'" + TaskId + "')>0; DELETE FROM dbo.Tb_Eq_TaskEquipmentLine_Inspection WHERE CHARINDEX(TaskId,'" + TaskId + "')>0";
            //自我数据库执行
            new DbHelperSQLP(connstr).Query(sql1);
            //执行更新
            sql = string.Format("UPDATE dbo.Tb_Eq_TaskProduce_Inspection SET TaskNum=TaskNum-{0} WHERE TaskProduceId='{1}';UPDATE dbo.Tb_Eq_TaskProduce_Comm_Inspection SET TaskNum=TaskNum-{2} WHERE ID='{3}'", count, SqlSafe_Inspection(Row["TaskProduceId"].ToString()), count, SqlSafe_Inspection(Row["TPCId"].ToString()));
            //执行
            new DbHelperSQLP(bp.LoginSQLConnStr).Query(sql);
            // Answers with an empty string in every case.
            return "";
        }

        /// <summary>
        /// 判断任务生成是否已执行
        /// </summary>
        /// <param name="Row">TaskProduceId</param>
        /// <returns></returns>
        public string IsTaskProduceImplement_Inspection(DataRow Row)
        {
            //获取参数
            SqlParameter[] parameters =
            {
                new SqlParameter("@TaskProduceId",SqlDbType.VarChar,36)                
            };
            //参数赋值
            parameters[0].Value = Row["TaskProduceId"].ToString().Trim();
            //参数类型绑定
            DbHelperSQLP dbsql = new DbHelperSQLP(PubConstant.PrivateConnectionString);

            //执行存储过程，得到返回
            DataTable dt = dbsql.RunProcedure("Proc_Eq_IsTaskProduceImplement_Inspection", parameters, "ds").Tables[0];
            // The first cell of the procedure's first result row is returned as text, unchanged.
            return dt.Rows[0][0].ToString();
        }
        #endregion

        /// <summary>
        /// 转义SQL字符串常量中的单引号
        /// </summary>
        private static string SqlSafe_Inspection(string value)
        {
            // Null becomes "". Otherwise each single quote is doubled so the value stays inside a
            // single-quoted SQL literal: a'b becomes a''b.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
