/*
 * Serves an equipment-management front end: each public method takes one DataRow of request values
 * and returns a string, usually JSON for a grid or a form, or a status text. Most reads build a
 * WHERE fragment that starts with a not-deleted filter and adds one clause per non-empty request
 * column, then pass it to BaseGetData.GetList against a view with page, rows and a sort column. A
 * few reads run raw SQL or stored procedures instead. Saves fill one of the class's reusable model
 * fields from the row, then choose Add or Update by OpType and stamp the current user and time.
 * Most deletes flag IsDelete=1 rather than remove rows, and every paged call writes its totals
 * into the shared PageCount and Counts fields.
 */
using HM.BLL.Eq;
using HM.DBUtility;
using HM.Model.Eq;
using System;
using System.Data;
using System.Data.SqlClient;

namespace Libraries
{
    /// <summary>
    /// 装备管理调用类
    /// </summary>
    public partial class CsEquipment : PubInfo
    {
        /// <summary>
        /// 当前页中的行数
        /// </summary>		
        private int PageCount;
        /// <summary>
        /// 数据集中的总数据数
        /// </summary>		
        private int Counts;
        /// <summary>
        /// 装备子项对象
        /// </summary>
        private Tb_Eq_EInformation ModelEInformation = new Tb_Eq_EInformation();
        /// <summary>
        /// 装备子项对象
        /// </summary>
        private Bll_Tb_Eq_EInformation BllEInformation = new Bll_Tb_Eq_EInformation();
        /// <summary>
        /// 随机附件对象
        /// </summary>
        private Tb_Eq_AccessoriesCard ModelAccessoriesCard = new Tb_Eq_AccessoriesCard();
        /// <summary>
        /// 随机附件对象
        /// </summary>
        private Bll_Tb_Eq_AccessoriesCard BllAccessoriesCard = new Bll_Tb_Eq_AccessoriesCard();
        /// <summary>
        /// 事件纪实对象
        /// </summary>
        private Tb_Eq_EventChronicle ModelEventChronicle = new Tb_Eq_EventChronicle();
        /// <summary>
        /// 事件纪实对象
        /// </summary>
        private Bll_Tb_Eq_EventChronicle BllEventChronicle = new Bll_Tb_Eq_EventChronicle();
        /// <summary>
        /// 装备状态对象
        /// </summary>
        private Tb_Eq_EquipmentStatus ModelEquipmentStatus = new Tb_Eq_EquipmentStatus();
        /// <summary>
        /// 装备状态对象
        /// </summary>
        private Bll_Tb_Eq_EquipmentStatus BllEquipmentStatus = new Bll_Tb_Eq_EquipmentStatus();

        /// <summary>
        /// 年度评估报告记录对象
        /// </summary>
        private Tb_Eq_YearAssessmentRecord ModelYearAssessmentRecord = new Tb_Eq_YearAssessmentRecord();

        /// <summary>
        /// 年度评估报告记录对象
        /// </summary>
        private Bll_Tb_Eq_YearAssessmentRecord BllYearAssessmentRecord = new Bll_Tb_Eq_YearAssessmentRecord();




        #region 装备技术规格相关方法
        /// <summary>
        /// 得到装备技术规格字段信息
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string GetEquipmentParameterSetting(DataRow Row)
        {

            // Selects every non-deleted parameter setting for the equipment's rank, ordered by
            // Sort, with the equipment's saved value when one exists; Row["Id"] is used as the
            // EquipmentId in both the join and the rank lookup.
            string strSql = "SELECT ps.Id,ps.Sort,ps.RowName,ps.RowType,ps.IsRequired,ps.RowRemark,isnull(ep.Content,'') Content FROM dbo.Tb_Eq_ParameterSetting ps ";
            // The LEFT JOIN keeps settings that have no stored value, and isnull turns their
            // Content into an empty string so each field still appears in the form. The rank comes
            // from the TOP 1 non-deleted equipment row with that id. Doubling single quotes keeps
            // the id inside its SQL literal, so for example O'B becomes O''B.
            strSql += "LEFT JOIN dbo.Tb_Eq_EquipmentParameter ep ON ps.Id = ep.ParameterId AND ISNULL(ep.IsDelete,0)= 0 AND　ep.EquipmentId = '" + Row["Id"].ToString().Replace("'", "''") + "' WHERE ps.RankId = (SELECT TOP 1 RankId FROM dbo.Tb_Eq_Equipment WHERE EquipmentId = '" + Row["Id"].ToString().Replace("'", "''") + "' AND ISNULL(IsDelete,0)= 0) ";
            strSql += "AND ISNULL(ps.IsDelete,0)= 0 ORDER BY ps.Sort";

            // Runs on PubConstant.PrivateConnectionString rather than the per-login connection
            // used by most other reads here, and the JSON is built from the first result table
            // only.
            DataSet myDs = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strSql);
            string json = JSONHelper.FromDataTable(myDs.Tables[0]);
            return json;

        }
        /// <summary>
        /// 保存装备技术规格信息
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string SaveEquipmentParameter(DataRow Row)
        {
            // The row carries all parameter values as one JSON string, which is turned into a
            // DataTable so the whole set goes to the procedure in one call.
            string jsonStr = Row["Json"].ToString();
            DataTable dt = JSONHelper.JsonToDataTable(jsonStr);

            string strRet = "";
            // A DataTable passed as a SqlParameter value is sent by ADO.NET as a structured
            // (table-valued) parameter, so the procedure receives every row of dt together with
            // the equipment id and the acting user code.
            SqlParameter[] parameters = {
						    new SqlParameter("@dt",dt),
                            new SqlParameter("@Id",Row["Id"].ToString()),
							 new SqlParameter("@UserCode",this.bp.LoginUserCode)
					};
            // The result is the first cell of the first table the procedure returns. If the
            // procedure returns no rows, this indexing throws instead of returning a string.
            strRet = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Eq_SaveEquipmentParameter",
                                                                                        parameters, "ds").Tables[0].Rows[0][0].ToString();
            return strRet;
        }

        #endregion

        #region 装备子项目相关方法
        /// <summary>
        /// 得到装备子项目列表
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string GetEquipmentEInformationList(DataRow Row)
        {
            // The not-deleted filter is always present, so an empty request lists every live
            // sub-item in the view. Each optional filter is added only when its column exists in
            // the row and is non-empty.
            string strWhere = " AND ISNULL(IsDelete,0) = 0";
            if (Row.Table.Columns.Contains("EquipmentId") && !string.IsNullOrEmpty(Row["EquipmentId"].ToString()))
            {
                strWhere += " AND EquipmentId = '" + AppGlobal.StrToStr(Row["EquipmentId"].ToString().Trim()) + "'";
            }
            if (Row.Table.Columns.Contains("DataType") && !string.IsNullOrEmpty(Row["DataType"].ToString()))
            {
                strWhere += " AND DataType = '" + AppGlobal.StrToStr(Row["DataType"].ToString().Trim()) + "'";
            }
            string viewName = "View_Tb_Eq_GetEInformationList";
            // page and rows are required: Convert.ToInt32 throws when either is missing or not
            // numeric. The call sorts by Sort and fills the shared PageCount and Counts fields
            // through its out parameters.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, viewName, "Id");
            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }

        /// <summary>
        /// 删除子项目信息
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string DelEquipmentEInformation(DataRow Row)
        {
            try
            {
                // This is a soft delete: the row is kept with IsDelete=1 plus the deleting user
                // and server time, which is why every list query here filters on
                // ISNULL(IsDelete,0)=0.
                string strSql = "UPDATE Tb_Eq_EInformation set IsDelete=1,DelUserId='" + this.bp.LoginUserCode + "',DelTime=getdate() where Id='" + Row["Id"].ToString().Replace("'", "''") + "'";
                new DbHelperSQLP(this.bp.LoginSQLConnStr).ExecuteSql(strSql);
            }
            catch (Exception ex)
            {
                // Failures are reported as the exception message instead of being thrown, so
                // callers must treat any value other than "true" as an error.
                return ex.Message.ToString();
            }
            return "true";
        }

        /// <summary>
        /// 保存子项目信息
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string SaveEquipmentEInformation(DataRow Row)
        {
            // ModelEInformation is a class field, so the same instance is refilled on each call to
            // this object. OpType "insert" selects Add, and any other value, including a missing
            // one, goes to Update.
            AppGlobal.FillModel(Row, ModelEInformation);
            if (Row["OpType"].ToString() == "insert")
            {
                // Unlike the other insert branches in this class, no new Id is generated here, so
                // Add receives whatever key the model holds after FillModel.
                ModelEInformation.AddUserId = bp.LoginUserCode;
                ModelEInformation.AddTime = DateTime.Now;
                BllEInformation.Add(ModelEInformation);
            }
            else
            {
                ModelEInformation.OperationUserId = bp.LoginUserCode;
                ModelEInformation.OperationTime = DateTime.Now;
                BllEInformation.Update(ModelEInformation);
            }
            // Returns "true" unconditionally; errors from FillModel or the BLL call surface as
            // exceptions rather than as a status string.
            return "true";
        }

        /// <summary>
        /// 通过Id得到一条子项目信息
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string GetEquipmentEInformationById(DataRow Row)
        {
            // When Id is empty, only the not-deleted filter applies, and the single-row page (page
            // 1, size 1) returns the first live sub-item by Sort instead of nothing.
            string strWhere = " AND ISNULL(IsDelete,0) = 0";
            if (Row.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(Row["Id"].ToString()))
            {
                strWhere += " AND Id = '" + AppGlobal.StrToStr(Row["Id"].ToString().Trim()) + "'";
            }
            string viewName = "View_Tb_Eq_GetEInformationList";
            // Asks for page 1 with one row and serialises the plain table rather than a grid
            // object, giving the form one record.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), 1, 1, "Sort", 0, viewName, "Id");
            string json = JSONHelper.FromDataTable(ds.Tables[0]);
            return json;
        }
        #endregion

        #region 随机附件相关方法
        /// <summary>
        /// 得到随机附件列表
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string GetEquipmentAccessoriesCardList(DataRow Row)
        {
            // Same filter pattern as the sub-item list, but against the accessory view and keyed
            // on CardId.
            string strWhere = " AND ISNULL(IsDelete,0) = 0";
            if (Row.Table.Columns.Contains("EquipmentId") && !string.IsNullOrEmpty(Row["EquipmentId"].ToString()))
            {
                strWhere += " AND EquipmentId = '" + AppGlobal.StrToStr(Row["EquipmentId"].ToString().Trim()) + "'";
            }
            string viewName = "View_Tb_Eq_AccessoriesCardFilter";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, viewName, "CardId");
            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }

        /// <summary>
        /// 删除随机附件
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string DelEquipmentAccessoriesCard(DataRow Row)
        {
            try
            {
                // Soft-deletes by CardId and stamps the deleting user and time. Errors come back
                // as the exception message rather than "true".
                string strSql = "UPDATE Tb_Eq_AccessoriesCard set IsDelete=1,DelUserId='" + this.bp.LoginUserCode + "',DelTime=getdate() where CardId='" + Row["CardId"].ToString().Replace("'", "''") + "'";
                new DbHelperSQLP(this.bp.LoginSQLConnStr).ExecuteSql(strSql);
            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "true";
        }

        /// <summary>
        /// 保存随机附件
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string SaveEquipmentAccessoriesCard(DataRow Row)
        {
            // OpType decides the branch; on insert a fresh GUID string becomes CardId before Add,
            // so ids are never taken from the client for new cards.
            AppGlobal.FillModel(Row, ModelAccessoriesCard);
            if (Row["OpType"].ToString() == "insert")
            {
                ModelAccessoriesCard.CardId = Guid.NewGuid().ToString();
                ModelAccessoriesCard.AddUserId = bp.LoginUserCode;
                ModelAccessoriesCard.AddTime = DateTime.Now;
                BllAccessoriesCard.Add(ModelAccessoriesCard);
            }
            else
            {
                ModelAccessoriesCard.OperationUserId = bp.LoginUserCode;
                ModelAccessoriesCard.OperationTime = DateTime.Now;
                BllAccessoriesCard.Update(ModelAccessoriesCard);
            }
            return "true";
        }

        /// <summary>
        /// 通过Id得到一条随机附件
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string GetEquipmentAccessoriesCardById(DataRow Row)
        {
            // With no CardId supplied this returns the first live accessory by Sort, because only
            // the not-deleted filter remains.
            string strWhere = " AND ISNULL(IsDelete,0) = 0";
            if (Row.Table.Columns.Contains("CardId") && !string.IsNullOrEmpty(Row["CardId"].ToString()))
            {
                strWhere += " AND CardId = '" + AppGlobal.StrToStr(Row["CardId"].ToString().Trim()) + "'";
            }
            string viewName = "View_Tb_Eq_AccessoriesCardFilter";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), 1, 1, "Sort", 0, viewName, "CardId");
            string json = JSONHelper.FromDataTable(ds.Tables[0]);
            return json;
        }
        #endregion

        #region 事件纪实相关方法
        /// <summary>
        /// 得到事件纪实列表
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string GetEquipmentEventChronicleList(DataRow Row)
        {
            // Event records follow the same list, delete, save and get-by-id pattern as
            // accessories, keyed on EventId.
            string strWhere = " AND ISNULL(IsDelete,0) = 0";
            if (Row.Table.Columns.Contains("EquipmentId") && !string.IsNullOrEmpty(Row["EquipmentId"].ToString()))
            {
                strWhere += " AND EquipmentId = '" + AppGlobal.StrToStr(Row["EquipmentId"].ToString().Trim()) + "'";
            }
            string viewName = "View_Tb_Eq_EventChronicleFilter";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, viewName, "EventId");
            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }


        /// <summary>
        /// 删除事件纪实
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string DelEquipmentEventChronicle(DataRow Row)
        {
            try
            {
                // Soft delete by EventId. IsDelete=1 hides the row from the EventChronicle view
                // queries, which all filter on ISNULL(IsDelete,0)=0.
                string strSql = "UPDATE Tb_Eq_EventChronicle set IsDelete=1,DelUserId='" + this.bp.LoginUserCode + "',DelTime=getdate() where EventId='" + Row["EventId"].ToString().Replace("'", "''") + "'";
                new DbHelperSQLP(this.bp.LoginSQLConnStr).ExecuteSql(strSql);
            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "true";
        }

        /// <summary>
        /// 保存事件纪实
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string SaveEquipmentEventChronicle(DataRow Row)
        {
            // Insert generates a new GUID EventId and records the adding user and time. Update
            // keeps the id from the row and records the operating user and time instead.
            AppGlobal.FillModel(Row, ModelEventChronicle);
            if (Row["OpType"].ToString() == "insert")
            {
                ModelEventChronicle.EventId = Guid.NewGuid().ToString();
                ModelEventChronicle.AddUserId = bp.LoginUserCode;
                ModelEventChronicle.AddTime = DateTime.Now;
                BllEventChronicle.Add(ModelEventChronicle);
            }
            else
            {
                ModelEventChronicle.OperationUserId = bp.LoginUserCode;
                ModelEventChronicle.OperationTime = DateTime.Now;
                BllEventChronicle.Update(ModelEventChronicle);
            }
            return "true";
        }

        /// <summary>
        /// 通过Id得到一事件纪实
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string GetEquipmentEventChronicleById(DataRow Row)
        {
            // An empty EventId leaves only the not-deleted filter, so the first live event by Sort
            // is returned.
            string strWhere = " AND ISNULL(IsDelete,0) = 0";
            if (Row.Table.Columns.Contains("EventId") && !string.IsNullOrEmpty(Row["EventId"].ToString()))
            {
                strWhere += " AND EventId = '" + AppGlobal.StrToStr(Row["EventId"].ToString().Trim()) + "'";
            }
            string viewName = "View_Tb_Eq_EventChronicleFilter";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), 1, 1, "Sort", 0, viewName, "EventId");
            string json = JSONHelper.FromDataTable(ds.Tables[0]);
            return json;
        }
        #endregion

        #region
        /// <summary>
        /// 得到装备档案审核记录列表
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string EquipmentApprovalRecordList(DataRow Row)
        {
            // Unlike the other lists, a missing EquiId does not widen the query. The else branch
            // adds 1=0, so the result is an empty page instead of every equipment's records.
            string strWhere = " AND ISNULL(IsDelete,0) = 0 ";
            if (Row.Table.Columns.Contains("EquiId") && !string.IsNullOrEmpty(Row["EquiId"].ToString()))
            {
                strWhere += " AND EquipmentId = '" + AppGlobal.StrToStr(Row["EquiId"].ToString().Trim()) + "'";
            }
            else
            {
                strWhere += " AND 1=0";
            }
            string viewName = "VIEW_Tb_Eq_EquimentChangeList";
            // Sorts by AddDate and passes 1 in the argument after the sort column, where most
            // lists here pass 0.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddDate", 1, viewName, "Id");
            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }
        #endregion
        /// <summary>
        /// 得到装备档案验收或审核记录列表
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string EquipmentInspectionRecordList(DataRow Row)
        {
            // Overwrites the instance field SQLConnStr with a connection chosen from the row's
            // CommID, so any later code on this object that reads SQLConnStr sees this value.
            this.SQLConnStr = this.bp.GetBurstConnection(Row["CommID"].ToString(), "EQ", "Read");
            // Unlike the view-based lists, this method sends paging to the stored procedure as
            // PageIndex and PageSize; EquipmentId, page and rows must all be present in the row.
            SqlParameter[] parameters = {
										    new SqlParameter("@EquipmentId",Row["EquipmentId"].ToString().Trim()),
										    new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                                            new SqlParameter("@PageSize",Convert.ToInt32(Row["rows"].ToString()))
									    };
            // RunProcedureEQ returns a DataSet named RetDataSet, which is serialised directly as a
            // grid, so the procedure's result shape decides the grid's totals and rows.
            DataSet myDs = new DbHelperSQLP(this.SQLConnStr).RunProcedureEQ("Proc_Eq_RecordList_Inspection", parameters, "RetDataSet");

            string json = JSONHelper.ToEasyUiGrid(myDs);
            return json;
        }

        #region 得到装备档案维护记录列表
        /// <summary>
        /// 得到装备档案维护记录列表
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string EquipmentMaintenanceRecordList(DataRow Row)
        {
            // Same flow as the inspection list, but calling Proc_Eq_RecordList_Maintenance on a
            // connection picked from CommID.
            this.SQLConnStr = this.bp.GetBurstConnection(Row["CommID"].ToString(), "EQ", "Read");
            SqlParameter[] parameters = {
										    new SqlParameter("@EquipmentId",Row["EquipmentId"].ToString().Trim()),
										    new SqlParameter("@PageIndex",Convert.ToInt32(Row["page"].ToString())),
                                            new SqlParameter("@PageSize",Convert.ToInt32(Row["rows"].ToString()))
									    };
            DataSet myDs = new DbHelperSQLP(this.SQLConnStr).RunProcedureEQ("Proc_Eq_RecordList_Maintenance", parameters, "RetDataSet");

            string json = JSONHelper.ToEasyUiGrid(myDs);
            return json;
        }
        #endregion

        /// <summary>
        /// 事件记录列表
        /// </summary>
        public string EquipmentIncidentRecordList(DataRow Row)
        {
            // There is no IsDelete filter here: the filter starts empty and only narrows by
            // EquipmentId when one is given.
            string strWhere = "";
            // The connection comes from CommID. It is checked below, and when it is empty the
            // method answers with an empty grid instead of querying.
            this.SQLConnStr = this.bp.GetBurstConnection(Row["CommID"].ToString(), "EQ", "Read");
            if (Row.Table.Columns.Contains("EquipmentId") && !string.IsNullOrEmpty(Row["EquipmentId"].ToString()))
            {
                strWhere += " AND EquipmentId = '" + Row["EquipmentId"].ToString().Trim().Replace("'", "''") + "'";
            }
            string viewName = "View_Tb_Eq_TaskEquipmentIncident";
            DataSet ds = new DataSet();

            // Sorted by CheckTime and keyed on TaskIncidentId in the incident view.
            if (!string.IsNullOrEmpty(SQLConnStr))
                ds = BaseGetData.GetList(SQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CheckTime", 0, viewName, "TaskIncidentId");
            else
                return "{\"total\":0,\"rows\":[]}";
            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }

        /// <summary>
        /// 获取装备外部维护List
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string GetEquipmentExternalMaintenance(DataRow Row)
        {
            // Builds a filter from up to six optional fields. Exact matches are used for ids and
            // MaintenanceNature, and LIKE '%value%' substring matches for unit, contract number
            // and contract name.
            string strWhere = " AND ISNULL(IsDelete,0) = 0";
            if (Row.Table.Columns.Contains("EquipmentId") && !string.IsNullOrEmpty(Row["EquipmentId"].ToString()))
            {
                strWhere += " AND EquipmentId = '" + AppGlobal.StrToStr(Row["EquipmentId"].ToString().Trim()) + "'";
            }
            if (Row.Table.Columns.Contains("ExternalMaintenanceId") && !string.IsNullOrEmpty(Row["ExternalMaintenanceId"].ToString()))
            {
                // ExternalMaintenanceId maps to the view's Id column, so this filter can narrow
                // the list to a single contract.
                strWhere += " AND Id = '" + AppGlobal.StrToStr(Row["ExternalMaintenanceId"].ToString().Trim()) + "'";
            }
            if (Row.Table.Columns.Contains("MaintenanceUnit") && !string.IsNullOrEmpty(Row["MaintenanceUnit"].ToString()))
            {
                strWhere += " AND MaintenanceUnit like '%" + AppGlobal.StrToStr(Row["MaintenanceUnit"].ToString().Trim()) + "%'";
            }
            if (Row.Table.Columns.Contains("MaintenanceNature") && !string.IsNullOrEmpty(Row["MaintenanceNature"].ToString()))
            {
                strWhere += " AND MaintenanceNature = '" + AppGlobal.StrToStr(Row["MaintenanceNature"].ToString().Trim()) + "'";
            }
            if (Row.Table.Columns.Contains("ContractNo") && !string.IsNullOrEmpty(Row["ContractNo"].ToString()))
            {
                strWhere += " AND ContractNo like '%" + AppGlobal.StrToStr(Row["ContractNo"].ToString().Trim()) + "%'";
            }
            if (Row.Table.Columns.Contains("ContractName") && !string.IsNullOrEmpty(Row["ContractName"].ToString()))
            {
                strWhere += " AND ContractName like '%" + AppGlobal.StrToStr(Row["ContractName"].ToString().Trim()) + "%'";
            }

            string viewName = "View_Eq_EquipmentExternalMaintenance";
            // Sorts by AddTime and passes 1 after the sort column.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "AddTime", 1, viewName, "AddTime");
            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }

        /// <summary>
        /// 保存装备外部维护
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string SaveEquipmentExternalMaintenance(DataRow Row)
        {
            string strRet = "";
            // Every field is read with ToString and passed as a parameter, so each named column
            // must exist in the row or the indexer throws. Dates are sent as text for the
            // procedure to interpret.
            SqlParameter[] parameters = {
						       new SqlParameter("@ExternalMaintenanceId",Row["ExternalMaintenanceId"].ToString()),
                               new SqlParameter("@EquipmentId",Row["EquipmentId"].ToString()),
                               new SqlParameter("@MaintenanceUnit",Row["MaintenanceUnit"].ToString()),
                               new SqlParameter("@MaintenanceNature",Row["MaintenanceNature"].ToString()),
                               new SqlParameter("@Contacts",Row["Contacts"].ToString()),
                               new SqlParameter("@ContactTel",Row["ContactTel"].ToString()),
                               new SqlParameter("@ContractNo",Row["ContractNo"].ToString()),
                               new SqlParameter("@ContractName",Row["ContractName"].ToString()),
                               new SqlParameter("@ContractBegin",Row["ContractBegin"].ToString()),
                               new SqlParameter("@ContractEnd",Row["ContractEnd"].ToString()),
                               new SqlParameter("@SignedType",Row["SignedType"].ToString()),
                               new SqlParameter("@ContractContent",Row["ContractContent"].ToString()),
                               new SqlParameter("@Remark",Row["Remark"].ToString()),
							   new SqlParameter("@UserCode",this.bp.LoginUserCode)
					    };
            // Runs on the private connection string, and the returned first cell is the method's
            // result, so the procedure decides what success and failure look like.
            strRet = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Eq_SaveEquipmentExternalMaintenance",
                                                                                        parameters, "ds").Tables[0].Rows[0][0].ToString();
            return strRet;
        }

        /// <summary>
        /// 获取装备维护关联
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string GetEquipmentJoinExternalMaintenance(DataRow Row)
        {
            // Lists the equipment linked to one external maintenance contract.
            string strWhere = "";
            if (Row.Table.Columns.Contains("ExternalMaintenanceId") && !string.IsNullOrEmpty(Row["ExternalMaintenanceId"].ToString()))
            {
                strWhere += " AND ExternalMaintenanceId = '" + AppGlobal.StrToStr(Row["ExternalMaintenanceId"].ToString().Trim()) + "'";
            }
            else
            {
                // Without a contract id there is nothing to join against, so an empty grid is
                // returned immediately.
                return "{\"total\":0,\"rows\":[]}";
            }
            if (Row.Table.Columns.Contains("EquipmentId") && !string.IsNullOrEmpty(Row["EquipmentId"].ToString()))
            {
                // Excludes the equipment currently being edited, so the list shows only the other
                // equipment sharing the contract.
                strWhere += " AND EquipmentId <> '" + AppGlobal.StrToStr(Row["EquipmentId"].ToString().Trim()) + "'";
            }
            string viewName = "View_Eq_EquipmentJoinExternalMaintenance";
            // Page 1 with int.MaxValue rows returns every match in a single page, sorted by
            // EquipmentName.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), 1, int.MaxValue, "EquipmentName", 1, viewName, "EquipmentName");
            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }
        /// <summary>
        /// Soft-deletes a contract by ExternalMaintenanceId, stamping DeleteUserId and DeleteTime;
        /// these column names differ from the DelUserId and DelTime used by the other tables.
        /// </summary>
        public string DelExternalMaintenance(DataRow Row)
        {
            string sqlDelete = "UPDATE dbo.Tb_Eq_EquipmentExternalMaintenance SET IsDelete=1,DeleteUserId='" + this.Bp.LoginUserCode +
                                 "',DeleteTime=GETDATE() WHERE Id='" + AppGlobal.StrToStr(Row["ExternalMaintenanceId"].ToString().Trim()) + "'";
            // The UPDATE is sent through Query on the private connection. Nothing is inspected
            // afterwards: the method returns an empty string whether or not a row matched, and
            // database errors propagate as exceptions.
            new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sqlDelete);

            return "";
        }


        #region 装备状态相关方法
        /// <summary>
        /// 得到装备状态列表
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string GetEquipmentStatusList(DataRow Row)
        {
            // Status records are listed for one equipment and ordered by BeginTime.
            string strWhere = " AND ISNULL(IsDelete,0) = 0";
            if (Row.Table.Columns.Contains("EquipmentId") && !string.IsNullOrEmpty(Row["EquipmentId"].ToString()))
            {
                strWhere += " AND EquipmentId = '" + AppGlobal.StrToStr(Row["EquipmentId"].ToString().Trim()) + "'";
            }
            string viewName = "View_Tb_Eq_EquipmentStatusFilter";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "BeginTime", 0, viewName, "Id");
            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }

        /// <summary>
        /// 删除装备状态
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string DelEquipmentStatus(DataRow Row)
        {
            try
            {
                // Deletion goes through the BLL by Id instead of a hand-written UPDATE; any
                // exception is turned into its message.
                BllEquipmentStatus.Delete(Row["Id"].ToString());
            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "true";
        }

        /// <summary>
        /// 保存装备状态
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string SaveEquipmentStatus(DataRow Row)
        {
            // Insert assigns a new GUID Id and the add stamps, while update keeps the row's Id and
            // sets the operation stamps.
            AppGlobal.FillModel(Row, ModelEquipmentStatus);
            if (Row["OpType"].ToString() == "insert")
            {
                ModelEquipmentStatus.Id = Guid.NewGuid().ToString();
                ModelEquipmentStatus.AddUserId = bp.LoginUserCode;
                ModelEquipmentStatus.AddTime = DateTime.Now;
                BllEquipmentStatus.Add(ModelEquipmentStatus);
            }
            else
            {
                ModelEquipmentStatus.OperationUserId = bp.LoginUserCode;
                ModelEquipmentStatus.OperationTime = DateTime.Now;
                BllEquipmentStatus.Update(ModelEquipmentStatus);
            }
            return "true";
        }
        #endregion

        #region server端高级配置-装备年度评估报告

        /// <summary>
        /// 保存年度评估报告记录
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string SaveYearAssessmentRecord(DataRow Row)
        {
            // Insert assigns a new GUID ID, sets IsDelete to 0 explicitly and stamps the adder.
            // Update writes UpdateUserId and UpdateTime, not the Operation* columns used by the
            // other models.
            AppGlobal.FillModel(Row, ModelYearAssessmentRecord);
            if (Row["OpType"].ToString() == "insert")
            {
                ModelYearAssessmentRecord.ID = Guid.NewGuid().ToString();
                ModelYearAssessmentRecord.AddUserId = bp.LoginUserCode;
                ModelYearAssessmentRecord.AddTime = DateTime.Now;
                ModelYearAssessmentRecord.IsDelete = 0;
                BllYearAssessmentRecord.Add(ModelYearAssessmentRecord);
            }
            else
            {
                ModelYearAssessmentRecord.UpdateUserId = bp.LoginUserCode;
                ModelYearAssessmentRecord.UpdateTime = DateTime.Now;
                BllYearAssessmentRecord.Update(ModelYearAssessmentRecord);
            }
            return "true";
        }

        /// <summary>
        /// 删除年度评估报告记录
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string DelYearAssessmentRecord(DataRow Row)
        {
            try
            {
                // Reads the key from the "ID" column, upper case, matching the model's ID
                // property.
                BllYearAssessmentRecord.Delete(Row["ID"].ToString());
            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "true";
        }

        /// <summary>
        /// 得到年度评估报告记录列表
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string GetYearAssessmentRecordList(DataRow Row)
        {
            // Paging is optional here: page defaults to 1 and rows to 500. For example, a row
            // without page or rows returns the first 500 live records.
            string strWhere = " AND ISNULL(IsDelete,0) = 0";
            int page = 1;
            int rows = 500;
            if (Row.Table.Columns.Contains("page") && !string.IsNullOrEmpty(Row["page"].ToString()))
            {
                page = Convert.ToInt32(Row["page"]);
            }
            if (Row.Table.Columns.Contains("rows") && !string.IsNullOrEmpty(Row["rows"].ToString()))
            {
                rows = Convert.ToInt32(Row["rows"]);
            }
            if (Row.Table.Columns.Contains("ID") && !string.IsNullOrEmpty(Row["ID"].ToString()))
            {
                strWhere += " AND ID = '" + AppGlobal.StrToStr(Row["ID"].ToString().Trim()) + "'";
            }
            string viewName = "View_Tb_Eq_YearAssessmentRecordFilter";
            // The sort expression names two columns, Year then AddTime, and passes 1 after it,
            // while the key column is given as "Id".
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(),
                                             page, rows, "Year,AddTime", 1, viewName, "Id");
            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }
        #endregion

        #region sever端面诊报告传值
        /// <summary>
        /// Space grid: the not-deleted filter plus conditions that Help.GetSqlParamSplicing appends
        /// from the row, one per listed column and operator pair.
        /// </summary>
        public string GetListToDataGridSpace(DataRow row)
        {
            string strWhere = "  AND ISNULL(IsDelete,0)=0 ";
            strWhere += Help.GetSqlParamSplicing(row, new string[,] {
                { "SpaceName","like"},
                { "SystemId","CharIndex"},
                { "CommID","="},
                { "IncidentArea","="},
                { "SpaceAddress","like"},
                { "SpaceNo","like"}          
            });
            // Local counters receive the totals, so this method leaves the shared PageCount and
            // Counts fields untouched.
            int counts;
            int pagecounts;

            // The finished WHERE fragment is stored on Bp.LoginExcelSQL before the query runs, so
            // it stays available after this call returns.
            Bp.LoginExcelSQL = strWhere;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out counts, out pagecounts, strWhere, Convert.ToInt32(row["page"]),
                                         Convert.ToInt32(row["rows"].ToString()), "Sort", 0, "VIEW_Tb_EQ_Space_Filter", "SpaceId");

            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// Despite its name, strWhere holds a full SELECT here. It returns every matching space
        /// with no paging, using StringIn on SpaceId so a caller can ask for several spaces at
        /// once.
        /// </summary>
        public string GetListSpace(DataRow row)
        {
            string strWhere = "SELECT * FROM  VIEW_Tb_EQ_Space_Filter Where 1=1 AND ISNULL(IsDelete,0)=0";
            strWhere += Help.GetSqlParamSplicing(row, new string[,] {
                { "SpaceId","StringIn"},
                { "SystemId","CharIndex"},
                { "CommID","="},
                { "IncidentArea","="},
                { "SpaceAddress","like"},
                { "SpaceName","like"}            
            });
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strWhere).Tables[0];

            return JSONHelper.FromDataTable(dt);
        }

        /// <summary>
        /// Returns one space as a JSON object by SpaceId, with the id taken from the row's "ID"
        /// column.
        /// </summary>
        public string GetModelSpace(DataRow row)
        {
            string strResult = "{}";
            string strWhere = string.Format("SELECT TOP 1 * FROM  VIEW_Tb_EQ_Space_Filter Where 1=1 AND ISNULL(IsDelete,0)=0 AND SpaceId='{0}'",
                                                row["ID"].ToString().Replace("'", "''"));
            DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strWhere).Tables[0];

            // With no match the method returns the literal "{}" rather than null or an empty
            // array.
            if (dt.Rows.Count > 0)
            {
                strResult = JSONHelper.ToJsonRow(dt.Rows[0]);
            }
            return strResult;
        }

        /// <summary>
        /// 判断排序顺序不重复范围
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        /// <param name="opt">0 ajax判断 1系统调用判断是否有重复</param>
        public string GetIsSortRepeatSpace(DataRow row, int opt)
        {
            // Checks that no other live space in the same CommId already uses the requested Sort
            // value. opt 0 returns a ResultMsg for an ajax caller; any other opt returns "True" or
            // "False" for SaveSpace to parse.
            string strResult = "通过!";
            bool boolResult = true;

            try
            {
                string strWhere = "SELECT TOP 1 SpaceId FROM VIEW_Tb_EQ_Space_Filter WHERE ISNULL(IsDelete,0)=0 ";
                strWhere += Help.GetSqlParamSplicing(row, new string[,] {
                    {"CommId" ,"="},
                    {"Sort" ,"="}
                });
                // When editing, the space's own SpaceId is excluded, so saving a record with an
                // unchanged Sort does not clash with itself. For example, CommId 5, Sort 3 and ID
                // "a" matches only other spaces with that sort.
                string id = row["ID"].ToString();
                if (!string.IsNullOrEmpty(id))
                {
                    strWhere += " AND SpaceId != '" + id.Replace("'", "''") + "'";
                }
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strWhere).Tables[0];

                if (dt.Rows.Count > 0)
                {
                    boolResult = false;
                    strResult = "序号重复!";
                }
            }
            catch (Exception)
            {
                strResult = "程序异常!";
                boolResult = true;
            }

            if (opt == 0)
            {
                return ResultMsg(boolResult, strResult);
            }
            else
            {
                // bool.ToString yields "True" or "False", which is what bool.Parse in SaveSpace
                // expects.
                return boolResult.ToString();
            }
        }

        /// <summary>
        /// 判断是否存在编码
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        /// <param name="opt">0 ajax判断 1系统调用判断是否有重复</param>
        public string GetIsNoRepeatSpace(DataRow row, int opt)
        {
            // Same pattern as the sort check, but it tests SpaceNo across all live spaces with no
            // CommId limit, again excluding the space being edited.
            string strResult = "通过!";
            bool boolResult = true;

            try
            {
                string strWhere = "SELECT TOP 1 SpaceId FROM VIEW_Tb_EQ_Space_Filter WHERE ISNULL(IsDelete,0)=0 ";
                strWhere += Help.GetSqlParamSplicing(row, new string[,] {
                    {"SpaceNo","="}
                });
                string id = row["ID"].ToString();
                if (!string.IsNullOrEmpty(id))
                {
                    strWhere += " AND SpaceId != '" + id.Replace("'", "''") + "'";
                }
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strWhere).Tables[0];

                if (dt.Rows.Count > 0)
                {
                    boolResult = false;
                    strResult = "编码重复!";
                }
            }
            catch (Exception)
            {
                // An exception leaves boolResult true, so a failed lookup does not block the save.
                strResult = "程序异常!";
                boolResult = true;
            }

            if (opt == 0)
            {
                return ResultMsg(boolResult, strResult);
            }
            else
            {
                return boolResult.ToString();
            }
        }

        /// <summary>
        /// 保存数据
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string SaveSpace(DataRow row)
        {
            // Save flow: fill a new model, run the sort and code checks with opt 1, then build an
            // INSERT or UPDATE with SqlBuilderHelper and execute it. Success is judged by the
            // affected-row count.
            int affRow = 0;
            string msg = "";
            string sql = string.Empty;

            try
            {
                Tb_EQ_Space M = new Tb_EQ_Space();
                AppGlobal.FillModel(row, M);

                // FillModel may set SpaceId from other columns, so it is overwritten with the
                // row's "ID". An empty ID then means insert.
                M.SpaceId = row["ID"].ToString();

                // A duplicate sort or code ends the method before any SQL runs, returning the
                // result template with "false", the message and an empty third slot.
                if (!bool.Parse(GetIsSortRepeatSpace(row, 1)))
                {
                    return string.Format(_resultMsgTemplate, "false", "序号重复,请从新填写新的序号!", "");
                }

                if (!bool.Parse(GetIsNoRepeatSpace(row, 1)))
                {
                    return string.Format(_resultMsgTemplate, "false", "编码重复,请从新填写新的编码!", "");
                }

                if (string.IsNullOrEmpty(M.SpaceId))
                {
                    // New spaces get a GUID key and the add stamps. Updates instead get the
                    // operation stamps and name SpaceId as the key column.
                    M.SpaceId = Guid.NewGuid().ToString();
                    M.AddUserId = bp.LoginUserCode;
                    M.AddTime = DateTime.Now;
                    sql = SqlBuilderHelper.GetInsertSql<Tb_EQ_Space>(M, "Tb_EQ_Space");
                }
                else
                {
                    M.OperationUserId = bp.LoginUserCode;
                    M.OperationTime = DateTime.Now;
                    // Passes IsDelete and the add and delete audit columns to GetUpdateSql as a
                    // separate list next to the SpaceId key.
                    sql = SqlBuilderHelper.GetUpdateSql<Tb_EQ_Space>(M, "Tb_EQ_Space", "SpaceId", "IsDelete,AddUserId,AddTime,DelUserId,DelTime", "");
                }

                affRow = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }

            // If an exception occurred, affRow stays 0, so the result is false with the error
            // text. A successful statement that touches no row also reports false, with an empty
            // message.
            return ResultMsg(affRow > 0, msg);
        }

        /// <summary>
        /// 删除数据
        /// </summary>
        /// <param name="Row">调用方式传来的值</param>
        public string DelSpace(DataRow row)
        {
            int affRow = 0;
            string msg = "";
            string sql = "";

            try
            {
                // idList is a comma-separated list of SpaceIds. Outer commas are trimmed, quotes
                // doubled, and the pieces rejoined with ',' between them. For example, "a,b,"
                // becomes a','b, and the statement ends IN('a','b').
                string ids = string.Join("','", row["idList"].ToString().Trim(',').Replace("'", "''").Split(','));
                sql = " UPDATE [Tb_EQ_Space] SET IsDelete=1,DelTime=GETDATE(),DelUserId='" + bp.LoginUserCode + "' WHERE SpaceId IN('" + ids + "')";
                // Every listed space is soft-deleted in one statement, and the call counts as
                // successful when at least one row was updated.
                affRow = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
            }
            catch (Exception)
            {
                msg = "程序异常!";
            }

            return ResultMsg(affRow > 0, msg);
        }
        #endregion


    }
}
