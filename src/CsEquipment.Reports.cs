/*
 * Serves equipment-module requests that each take a DataRow and answer with a JSON string or a
 * status text. The report methods share one path: read optional date bounds from the row, fall
 * back to wide defaults, pack the row's filters and paging values into SqlParameters, run a named
 * stored procedure on the private connection string, and convert the returned DataSet to grid
 * JSON. CanDelSpace counts records that still point at given spaces. The audit-setting methods
 * write, logically delete, read and page rows of Tb_Eq_AuditingSet with inline SQL, and bp
 * supplies the user code stamped on each write.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;
using ELBELIA.Model.Eq;
using ELBELIA.BLL.Eq;
using BusinessRule;
using System.Transactions;
using Common;


namespace Libraries
{
    public partial class CsEquipment : PubInfo
    {
        /// <summary>
        /// Supplies LoginUserCode, which the audit-setting methods write into UpdateUserCode,
        /// AddUserCode or DeleteUserCode on each change.
        /// </summary>
        private BasePage bp = new BasePage();        
        //Tb_Eq_Dictionary表的实体类BLL
        string SQLConnStr = "";
        private ELBELIA.BLL.Eq.Bll_Tb_Eq_Dictionary B_Dictionary = new ELBELIA.BLL.Eq.Bll_Tb_Eq_Dictionary();
        private Tb_Eq_Dictionary M_Dictionary = new Tb_Eq_Dictionary();

        private Tb_Eq_Rank ModelRank = new Tb_Eq_Rank();
        private Bll_Tb_Eq_Rank BllRank = new Bll_Tb_Eq_Rank();

        //检查项目实体类
        private Tb_Eq_InspectionStandard ModelInspectionStandard = new Tb_Eq_InspectionStandard();
        private Bll_Tb_Eq_InspectionStandard BllInspectionStandard = new Bll_Tb_Eq_InspectionStandard();
        //检查项目细起实体类
        private Tb_Eq_InspectionStandardDetail ModelInspectionStandardDetail = new Tb_Eq_InspectionStandardDetail();
        private Bll_Tb_Eq_InspectionStandardDetail BllInspectionStandardDetail = new Bll_Tb_Eq_InspectionStandardDetail();



        //检查标准制定上位表实体类
        private Tb_Eq_InspectionStandard_Space ModelInspectionStandard_Space = new Tb_Eq_InspectionStandard_Space();
        private Bll_Tb_Eq_InspectionStandard_Space BllInspectionStandard_Space = new Bll_Tb_Eq_InspectionStandard_Space();
        //检查标准制定明细实体类
        private Tb_Eq_InspectionStandardDetail_Space ModelInspectionStandardDetail_Space = new Tb_Eq_InspectionStandardDetail_Space();
        private Bll_Tb_Eq_InspectionStandardDetail_Space BllInspectionStandardDetail_Space = new Bll_Tb_Eq_InspectionStandardDetail_Space();

        //保养标准制定上位表实体类
        private Tb_Eq_MaintenanceStandard_Space ModelMaintenanceStandard_Space = new Tb_Eq_MaintenanceStandard_Space();
        private Bll_Tb_Eq_MaintenanceStandard_Space BllMaintenanceStandard_Space = new Bll_Tb_Eq_MaintenanceStandard_Space();
        //保养标准制定明细实体类
        private Tb_Eq_MaintenanceStandardDetail_Space ModelMaintenanceStandardDetail_Space = new Tb_Eq_MaintenanceStandardDetail_Space();
        private Bll_Tb_Eq_MaintenanceStandardDetail_Space BllMaintenanceStandardDetail_Space = new Bll_Tb_Eq_MaintenanceStandardDetail_Space();

        


        //保养项目实体类
        private Tb_Eq_MaintenanceStandard ModelMaintenanceStandard = new Tb_Eq_MaintenanceStandard();
        private Bll_Tb_Eq_MaintenanceStandard BllMaintenanceStandard = new Bll_Tb_Eq_MaintenanceStandard();
        //保养项目细起实体类
        private Tb_Eq_MaintenanceStandardDetail ModelMaintenanceStandardDetail = new Tb_Eq_MaintenanceStandardDetail();
        private Bll_Tb_Eq_MaintenanceStandardDetail BllMaintenanceStandardDetail = new Bll_Tb_Eq_MaintenanceStandardDetail();

        
        //设备档案实体类
        //附件卡片实体类
        //事件记录实体类
        //设备变更记录实体类
        //设备文件实体类
        private Tb_Eq_EquipmentFile ModelEquipmentFile = new Tb_Eq_EquipmentFile();
        private Bll_Tb_Eq_EquipmentFile BllEquipmentFile = new Bll_Tb_Eq_EquipmentFile();

        private Tb_Eq_Equipment ModelEquipment = new Tb_Eq_Equipment();
        private Bll_Tb_Eq_Equipment BllEquipment = new Bll_Tb_Eq_Equipment();


        //进出场年审
       
        //任务下达检查任务上位表实体类
        private Tb_Eq_Plan_Inspection M_Plan_Inspection = new Tb_Eq_Plan_Inspection();
        private Bll_Tb_Eq_Plan_Inspection B_Plan_Inspection = new Bll_Tb_Eq_Plan_Inspection();
        //任务下达检查任务明细实体类
        private Tb_Eq_PlanDetail_Inspection M_PlanDetail_Inspection = new Tb_Eq_PlanDetail_Inspection();
        private Bll_Tb_Eq_PlanDetail_Inspection B_PlanDetail_Inspection = new Bll_Tb_Eq_PlanDetail_Inspection();
        //任务下达检查任务明细实体类_巡检点
        private Tb_Eq_PlanDetail_Inspection_Space M_PlanDetail_Inspection_Space = new Tb_Eq_PlanDetail_Inspection_Space();
        private Bll_Tb_Eq_PlanDetail_Inspection_Space B_PlanDetail_Inspection_Space = new Bll_Tb_Eq_PlanDetail_Inspection_Space();


        //维保任务上位表实体类
        private Tb_Eq_Plan_Maintenance M_Plan_Maintenance = new Tb_Eq_Plan_Maintenance();
        private Bll_Tb_Eq_Plan_Maintenance B_Plan_Maintenance = new Bll_Tb_Eq_Plan_Maintenance();
        //维保任务明细实体类
        private Tb_Eq_PlanDetail_Maintenance M_PlanDetail_Maintenance = new Tb_Eq_PlanDetail_Maintenance();
        private Bll_Tb_Eq_PlanDetail_Maintenance B_PlanDetail_Maintenance = new Bll_Tb_Eq_PlanDetail_Maintenance();
        //维保任务明细实体类_巡检点
        private Tb_Eq_PlanDetail_Maintenance_Space M_PlanDetail_Maintenance_Space = new Tb_Eq_PlanDetail_Maintenance_Space();
        private Bll_Tb_Eq_PlanDetail_Maintenance_Space B_PlanDetail_Maintenance_Space = new Bll_Tb_Eq_PlanDetail_Maintenance_Space();

        //设备变更记录上位表实体类
        private Tb_Eq_EquipmentChange M_EquimentChange_Yd = new Tb_Eq_EquipmentChange();
        private Bll_Tb_Eq_EquipmentChange B_EquimentChange_Yd = new Bll_Tb_Eq_EquipmentChange();

        #region 公共方法


        /// <summary>
        /// 逻辑删除的时候，验证是否可以删除，执行此方法
        /// </summary>
        /// <param name="row">空间ID列表</param>
        /// <returns></returns>
        public string CanDelSpace(DataRow row)
        {
            string sResult = "";
            string sqlExec = "";
            try
            {
                // Turns a comma-separated id list into the body of a quoted IN list. Single quotes
                // are doubled, leading and trailing commas are trimmed, and the pieces are
                // rejoined with ',' between them. For example "a1,b2," becomes a1','b2, which the
                // query wraps as IN('a1','b2'). An empty list gives IN(''), and an inner empty
                // piece such as in "a1,,b2" adds an '' entry. A missing idList column throws and
                // lands in the catch.
                string strIdList = string.Join("','", row["idList"].ToString().Replace("'", "''").Trim(',').Split(','));
                // Returns exactly three rows, each a count beside its label, in this order: live
                // equipment in the spaces, audited and enabled inspection templates, and audited
                // and enabled maintenance templates. COUNT(1) yields 0 rather than no row, and
                // UNION ALL keeps equal rows, so all three labels always appear. ISNULL treats a
                // NULL IsDelete, IsAuditing or IsEnable as 0.
                sqlExec = "SELECT COUNT(1) num,'设备' typename FROM dbo.Tb_Eq_Equipment WHERE ISNULL(IsDelete,0)=0 AND SpaceId IN('" + strIdList + "') " +
                          "UNION ALL " +
                          "SELECT COUNT(1) num,'启用的巡检模板' typename FROM dbo.Tb_Eq_Plan_Inspection WHERE ISNULL(IsDelete,0)=0 AND ISNULL(IsAuditing,0)=1 AND ISNULL(IsEnable,0)=1 AND SpaceId IN('" + strIdList + "') "
                          +
                          "UNION ALL " +
                          "SELECT COUNT(1) num,'启用的维保模板' typename FROM dbo.Tb_Eq_Plan_Maintenance WHERE ISNULL(IsDelete,0)=0 AND ISNULL(IsAuditing,0)=1 AND ISNULL(IsEnable,0)=1 AND SpaceId IN('" + strIdList + "')";


                // Runs on the login connection string rather than the private one used by the
                // report procedures, and reads only the first result table.
                DataTable dtResult = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sqlExec).Tables[0];

                sResult = JSONHelper.FromDataTable(dtResult);
               

            }
            catch (Exception)
            {

                // Any failure, whether a missing column or a query error, returns this fixed
                // message instead of JSON, so callers have to tell it apart from a JSON result.
                sResult = "程序异常!";
            }
            return sResult;

        }

        /// <summary>
        /// 设备报表查看
        /// </summary>
        public string GetEpquipmentReportList(DataRow Row)
        {
            // Wide default bounds apply when the row gives no usable start or end, so an omitted
            // side filters nothing.
            DateTime BeginTime = DateTime.Parse("2000-01-01");
            DateTime EndTime = DateTime.Parse("2099-12-31");

            // A bound is taken only when its column exists and is non-empty; DBNull also counts as
            // empty because it prints as an empty string. Text that is present but not a date
            // makes DateTime.Parse throw, and nothing in this method catches it.
            if (Row.Table.Columns.Contains("BeginTime") && !string.IsNullOrEmpty(Row["BeginTime"].ToString()))
            {
                BeginTime = DateTime.Parse(Row["BeginTime"].ToString());
            }
            if (Row.Table.Columns.Contains("EndTime") && !string.IsNullOrEmpty(Row["EndTime"].ToString()))
            {
                // Adding one day moves a supplied end date to midnight after that day, so records
                // stamped at any time on the chosen end day still fall before the bound. The
                // default end bound gets no extra day.
                EndTime = DateTime.Parse(Row["EndTime"].ToString()).AddDays(1);
            }

            // CommId, SystemId, RankId, page and rows must all exist in the row, or the indexer
            // throws. The ids are sent as trimmed strings, and page and rows must parse as
            // integers or Convert.ToInt32 throws.
            SqlParameter[] paras = {
                                   new SqlParameter("@CommId",  Row["CommId"].ToString().Trim()),
                                   new SqlParameter("@SystemId",  Row["SystemId"].ToString().Trim()),
                                   new SqlParameter("@RankId",  Row["RankId"].ToString().Trim()),
                                   new SqlParameter("@BeginTime",BeginTime),
                                   new SqlParameter("@EndTime", EndTime),
                                   new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                                   new SqlParameter("@PageSize", Convert.ToInt32(Row["rows"].ToString()))};

            // Filtering and paging happen inside the procedure; its DataSet goes straight to
            // ToEasyUiGrid, and this method does no further shaping.
            DataSet ds = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Eq_GetEpquipmentReportList", paras, "RetDataSet");
            string SumStr = JSONHelper.ToEasyUiGrid(ds);
          

            return SumStr;

        }
        /// <summary>
        /// 巡检任务执行情况
        /// </summary>
        public string GetTaskReport_Inspection(DataRow Row)
        {
            // Same bound handling as the equipment report: wide defaults, and a supplied end date
            // shifted one day later.
            DateTime BeginTime = DateTime.Parse("2000-01-01");
            DateTime EndTime = DateTime.Parse("2099-12-31");

            if (Row.Table.Columns.Contains("BeginTime") && !string.IsNullOrEmpty(Row["BeginTime"].ToString()))
            {
                BeginTime = DateTime.Parse(Row["BeginTime"].ToString());
            }
            if (Row.Table.Columns.Contains("EndTime") && !string.IsNullOrEmpty(Row["EndTime"].ToString()))
            {
                EndTime = DateTime.Parse(Row["EndTime"].ToString()).AddDays(1);
            }

            // Sends only CommId, the date range and paging; SystemId and RankId are neither read
            // nor sent here.
            SqlParameter[] paras = {
                                   new SqlParameter("@CommId",  Row["CommId"].ToString().Trim()),
                                   new SqlParameter("@BeginTime",BeginTime),
                                   new SqlParameter("@EndTime", EndTime),
                                   new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                                   new SqlParameter("@PageSize", Convert.ToInt32(Row["rows"].ToString()))};

            DataSet ds = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Eq_GetTaskReport_Inspection", paras, "RetDataSet");
            string SumStr = JSONHelper.ToEasyUiGrid(ds);
          

            return SumStr;

        }
        /// <summary>
        /// 维保任务执行情况
        /// </summary>
        public string GetTaskReport_Maintenance(DataRow Row)
        {
            // Same bound handling as the inspection task report.
            DateTime BeginTime = DateTime.Parse("2000-01-01");
            DateTime EndTime = DateTime.Parse("2099-12-31");

            if (Row.Table.Columns.Contains("BeginTime") && !string.IsNullOrEmpty(Row["BeginTime"].ToString()))
            {
                BeginTime = DateTime.Parse(Row["BeginTime"].ToString());
            }
            if (Row.Table.Columns.Contains("EndTime") && !string.IsNullOrEmpty(Row["EndTime"].ToString()))
            {
                EndTime = DateTime.Parse(Row["EndTime"].ToString()).AddDays(1);
            }

            SqlParameter[] paras = {
                                   new SqlParameter("@CommId",  Row["CommId"].ToString().Trim()),
                                   new SqlParameter("@BeginTime",BeginTime),
                                   new SqlParameter("@EndTime", EndTime),
                                   new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                                   new SqlParameter("@PageSize", Convert.ToInt32(Row["rows"].ToString()))};

            // Matches GetTaskReport_Inspection parameter for parameter and differs only in the
            // procedure it runs.
            DataSet ds = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Eq_GetTaskReport_Maintenance", paras, "RetDataSet");
            string SumStr = JSONHelper.ToEasyUiGrid(ds);
           

            return SumStr;

        }
        /// <summary>
        /// 设备故障率统计报表查看按系统分类
        /// </summary>
        public string EquipmentFailureRateStatisticsSysList(DataRow Row)
        {
            // Same bound handling as the equipment report, including the one-day shift of a
            // supplied end date.
            DateTime BeginTime = DateTime.Parse("2000-01-01");
            DateTime EndTime = DateTime.Parse("2099-12-31");

            if (Row.Table.Columns.Contains("BeginTime") && !string.IsNullOrEmpty(Row["BeginTime"].ToString()))
            {
                BeginTime = DateTime.Parse(Row["BeginTime"].ToString());
            }
            if (Row.Table.Columns.Contains("EndTime") && !string.IsNullOrEmpty(Row["EndTime"].ToString()))
            {
                EndTime = DateTime.Parse(Row["EndTime"].ToString()).AddDays(1);
            }

            SqlParameter[] paras = {
                                   new SqlParameter("@CommId",  Row["CommId"].ToString().Trim()),
                                   new SqlParameter("@SystemId",  Row["SystemId"].ToString().Trim()),
                                   new SqlParameter("@RankId",  Row["RankId"].ToString().Trim()),
                                   new SqlParameter("@BeginTime",BeginTime),
                                   new SqlParameter("@EndTime", EndTime),
                                   new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                                   new SqlParameter("@PageSize", Convert.ToInt32(Row["rows"].ToString()))};

            // Sends the same seven parameters as the equipment report list; the by-system and
            // by-category failure-rate methods differ only in the procedure name.
            DataSet ds = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Eq_GetEquipmentFailureRateStatisticsSysList", paras, "RetDataSet");
            string SumStr = JSONHelper.ToEasyUiGrid(ds);


            return SumStr;

        }

        /// <summary>
        /// 设备故障率统计报表查看按设备类别分类
        /// </summary>
        public string EquipmentFailureRateStatisticsLevelList(DataRow Row)
        {
            DateTime BeginTime = DateTime.Parse("2000-01-01");
            DateTime EndTime = DateTime.Parse("2099-12-31");

            if (Row.Table.Columns.Contains("BeginTime") && !string.IsNullOrEmpty(Row["BeginTime"].ToString()))
            {
                BeginTime = DateTime.Parse(Row["BeginTime"].ToString());
            }
            if (Row.Table.Columns.Contains("EndTime") && !string.IsNullOrEmpty(Row["EndTime"].ToString()))
            {
                // As in the other range reports, the supplied end date is moved to midnight of the
                // next day.
                EndTime = DateTime.Parse(Row["EndTime"].ToString()).AddDays(1);
            }

            SqlParameter[] paras = {
                                   new SqlParameter("@CommId",  Row["CommId"].ToString().Trim()),
                                   new SqlParameter("@SystemId",  Row["SystemId"].ToString().Trim()),
                                   new SqlParameter("@RankId",  Row["RankId"].ToString().Trim()),
                                   new SqlParameter("@BeginTime",BeginTime),
                                   new SqlParameter("@EndTime", EndTime),
                                   new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                                   new SqlParameter("@PageSize", Convert.ToInt32(Row["rows"].ToString()))};

            // Identical to the by-system variant apart from the procedure called.
            DataSet ds = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Eq_GetEquipmentFailureRateStatisticsLevelList", paras, "RetDataSet");
            string SumStr = JSONHelper.ToEasyUiGrid(ds);

            
            return SumStr;

        }


        /// <summary>
        /// 设备完好率统计报表按系统分类
        /// </summary>

        public string GetEquipmentIntactRateStatisticsSysList(DataRow Row)
        {

            // Takes one reference date instead of a range. With none given it uses the current
            // local time, including the time of day, while a supplied date without a time parses
            // to midnight.
            DateTime StatisticsDate = DateTime.Now;
            if (Row.Table.Columns.Contains("StatisticsDate") && !string.IsNullOrEmpty(Row["StatisticsDate"].ToString()))
            {
                StatisticsDate = DateTime.Parse(Row["StatisticsDate"].ToString());
            }

            // No BeginTime or EndTime is read for this report, and the reference date is not
            // shifted by a day.
            SqlParameter[] paras = {
                                   new SqlParameter("@CommId",  Row["CommId"].ToString().Trim()),
                                   new SqlParameter("@SystemId",  Row["SystemId"].ToString().Trim()),
                                   new SqlParameter("@RankId",  Row["RankId"].ToString().Trim()),
                                   new SqlParameter("@StatisticsDate",StatisticsDate),
                                   new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                                   new SqlParameter("@PageSize", Convert.ToInt32(Row["rows"].ToString()))};

            DataSet ds = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Eq_GetEquipmentIntactRateStatisticsSysList", paras, "RetDataSet");
            string SumStr = JSONHelper.ToEasyUiGrid(ds);


            return SumStr;

        }

        /// <summary>
        /// 设备完好率统计报表按设备类别分类
        /// </summary>

        public string GetEquipmentIntactRateStatisticsLevelList(DataRow Row)
        {

            // Same reference-date rule as the by-system intact-rate report.
            DateTime StatisticsDate = DateTime.Now;
            if (Row.Table.Columns.Contains("StatisticsDate") && !string.IsNullOrEmpty(Row["StatisticsDate"].ToString()))
            {
                StatisticsDate = DateTime.Parse(Row["StatisticsDate"].ToString());
            }

            SqlParameter[] paras = {
                                   new SqlParameter("@CommId",  Row["CommId"].ToString().Trim()),
                                   new SqlParameter("@SystemId",  Row["SystemId"].ToString().Trim()),
                                   new SqlParameter("@RankId",  Row["RankId"].ToString().Trim()),
                                   new SqlParameter("@StatisticsDate",StatisticsDate),
                                   new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                                   new SqlParameter("@PageSize", Convert.ToInt32(Row["rows"].ToString()))};

            // Identical to the by-system intact-rate method apart from the procedure called.
            DataSet ds = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Eq_GetEquipmentIntactRateStatisticsLevelList", paras, "RetDataSet");
            string SumStr = JSONHelper.ToEasyUiGrid(ds);


            return SumStr;

        }

        #endregion


        /// <summary>
        /// 保存审核配置信息
        /// </summary>
        private string SaveAuditSet(DataRow Row)
        {
            // Returns the literal "true" on success and otherwise the exception message, so
            // callers compare against that exact text.
            try
            {

                // Each value has its single quotes doubled so it stays inside the SQL string
                // literal it is pasted into.
                string AuditID = Row["AuditID"].ToString().Replace("'", "''");
                string OrderId = Row["OrderId"].ToString().Replace("'", "''");

              

                string AuditType = Row["AuditType"].ToString().Replace("'", "''");
                string RoleCode = Row["RoleCode"].ToString().Replace("'", "''");

                // The match is exact and case-sensitive. Any other OpType, including an empty or
                // DBNull value, goes to the insert branch.
                if (Row["OpType"].ToString() == "edit")
                {
                    // An edit changes only OrderId and RoleCode and stamps the updater; AuditType
                    // keeps its inserted value. An AuditID that matches no row updates nothing,
                    // and the method still returns "true".
                    string Sql = @"update Tb_Eq_AuditingSet set OrderId='" + OrderId + "',RoleCode='" + RoleCode + "',UpdateUserCode='" + bp.LoginUserCode + "',UpdateTime=getdate() where AuditID='" + AuditID + "'";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(Sql);
                }
                else
                {
                    // The key comes from NEWID() on the server, so any AuditID in the row is
                    // ignored on insert. IsDelete starts at 0, so the new row passes the list
                    // filter.
                    string Sql = "insert into Tb_Eq_AuditingSet(AuditID,OrderId,AuditType,RoleCode,IsDelete,AddUserCode,AddTime) values(newid(),'" + OrderId + "','" + AuditType + "','" + RoleCode + "',0,'" + bp.LoginUserCode + "',getdate()) ";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(Sql);
                }                

            }
            catch (Exception e)
            {

                return e.Message.ToString();
            }
            return "true";
        }


        /// <summary>
        /// 设置明细
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string GetAuditSetDetail(DataRow Row)
        {
            try
            {
                // Reads the view, matched on AuditID alone with no IsDelete condition, so a
                // logically deleted setting is still returned.
                string strSql = "select * from View_Eq_AuditingSet where  AuditID='" + Row["AuditID"].ToString().Replace("'", "''") + "'";
                DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strSql).Tables[0];
                return JSONHelper.FromDataTable(dt);
            }
            catch (Exception)
            {
                // Rethrows with the original stack trace. Unlike the save and delete methods,
                // which return the message, this one lets errors reach the caller.
                throw;
            }
           
        }

        private string DelAdutiSeting(DataRow Row)
        {
            try
            {
                // Deletion is logical: the row stays, flagged IsDelete=1 with the deleting user
                // and time, and GetAuditSetList hides it through its IsDelete filter.
                string strSql = "update Tb_Eq_AuditingSet set IsDelete=1,DeleteUserCode='" + bp.LoginUserCode + "',DeleteTime=getdate() where AuditID ='" + Row["AuditID"].ToString().Replace("'", "''") + "'";

                new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql);
              
            }
            catch (Exception ex)
            {
                // Returns the exception text in place of "true", following the same contract as
                // SaveAuditSet.
                return ex.Message.ToString();
            }
            return "true";
        }


        private string GetAuditSetList(DataRow Row)
        {
            string n = "";
            // The condition always restricts to the requested audit type and drops logically
            // deleted rows. Each fragment starts with And, so the whole string can follow an
            // existing WHERE clause.
            n = n + " And AuditType = '" + Row["AuditType"].ToString().Replace("'", "''") + "' AND ISNULL(IsDelete,0)=0 ";
            // A blank RoleName adds no filter; otherwise the trimmed name is matched anywhere
            // inside RoleName through LIKE with wildcards on both sides.
            if (Row["RoleName"].ToString().Trim() != "")
            {
                n = n + " And RoleName like '%" + DataSecurity.FilteSQLStr(Row["RoleName"].ToString().Trim()) + "%'";
            }
            // Pages View_Eq_AuditingSet sorted on OrderId with AuditID as the key, and as a side
            // effect fills the PageCount and Counts members through out arguments.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, n.ToString(),
                                        Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()),
                                        " OrderId", 0, "View_Eq_AuditingSet", "AuditID");


            string SumStr = JSONHelper.ToEasyUiGrid(ds);


            return SumStr;
        }

    }

}
