/*
 * Serves equipment maintenance standards, their detail rows, their space-based variants and the
 * inspection plans built on them. Each method takes its request as a DataRow and answers with a
 * string. Reads call BaseGetData.GetList on a filter view and turn the result into grid JSON or
 * plain table JSON. Saves fill a shared model object from the row and pass it to the matching BLL
 * object, and the Del methods mark rows with IsDelete=1 plus the deleting user and time.
 * Inspection plans go through add or edit, which sets IsAuditing to 0, then submission for audit,
 * which sets IsAuditing to 1 or 2, then a stored procedure that takes the pass flag.
 */
using System;
using System.Linq;
using System.Web;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.Model;
using ELBELIA.BLL;
using ELBELIA.DBUtility;
using ELBELIA.Model.Eq;
using ELBELIA.BLL.Eq;
namespace Libraries
{
    public partial class CsEquipment : PubInfo
    {
        /// <summary>
        /// Returns one page of undeleted maintenance standards, optionally limited to one RankId.
        /// The page number and page size come from the row's page and rows columns, and
        /// Convert.ToInt32 throws if either is missing or not a number. The out arguments write
        /// into the class fields PageCount and Counts, so this call overwrites them.
        /// </summary>
        public string GetMaintenanceStandardList(DataRow Row)
        {
            // Every fragment of the where text begins with AND, so further conditions can be
            // appended in any order. Single quotes are doubled inside each literal, so O'Neil is
            // sent as 'O''Neil'.
            string strWhere = " and ISNULL(IsDelete,0)=0 ";

            #region where
            if (Row.Table.Columns.Contains("RankId") && !string.IsNullOrEmpty(Row["RankId"].ToString()))
            {
                strWhere += " AND RankId = '" + Row["RankId"].ToString().Trim().Replace("'", "''") + "'";
            }
            #endregion

            string tableNames = "View_Tb_Eq_MaintenanceStandard_Filter";
            DataSet ds = new DataSet();
            ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, tableNames, "Id");
            string Strret = JSONHelper.ToEasyUiGrid(ds);
            return Strret;
        }

        /// <summary>
        /// Returns one standard as plain table JSON rather than grid JSON, using the same view as
        /// the list. It asks for page 1 with one row. This filter does not exclude deleted rows, so
        /// a deleted standard can still be read by its Id.
        /// </summary>
        public string GetMaintenanceStandardById(DataRow Row)
        {
            string strWhere = "";
            #region where
            // Without an Id column or value no condition is added, and the same one-row request
            // runs over the whole view.
            if (Row.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(Row["Id"].ToString()))
            {
                strWhere += " AND Id = '" + Row["Id"].ToString().Trim().Replace("'", "''") + "'";
            }
            #endregion

            string tableNames = "View_Tb_Eq_MaintenanceStandard_Filter";
            DataSet ds = new DataSet();
            ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), 1, 1, "Sort", 0, tableNames, "Id");
            string Strret = JSONHelper.FromDataTable(ds.Tables[0]);
            return Strret;
        }

        ///<summary>
        /// 修改和新加保养标准
        ///<summary>
        public string SaveMaintenanceStandard(DataRow Row)
        {
            // The shared model is passed to AppGlobal.FillModel together with the row first. Each
            // branch below then sets the key, time and user fields on that model before it is
            // saved.
            AppGlobal.FillModel(Row, ModelMaintenanceStandard);
            // Only the exact text insert creates a new record. Any other OpType value, including
            // an empty one, updates the record whose Id came from the row.
            if (Row["OpType"].ToString() == "insert")
            {
                // New keys are GUID strings, so an Id coming from the client is replaced on
                // insert.
                ModelMaintenanceStandard.Id = Guid.NewGuid().ToString();
                ModelMaintenanceStandard.AddTime = System.DateTime.Now;
                ModelMaintenanceStandard.AddUserId = bp.LoginUserCode;
                BllMaintenanceStandard.Add(ModelMaintenanceStandard);
            }
            else
            {
                ModelMaintenanceStandard.OperationTime = DateTime.Now;
                ModelMaintenanceStandard.OperationUserId = bp.LoginUserCode;
                BllMaintenanceStandard.Update(ModelMaintenanceStandard);
            }
            return "true";
        }

        /// <summary>
        ///  删除保养标准
        /// <summary>
        public string DelMaintenanceStandard(DataRow Row)
        {
            try
            {
                string IdList = "";
                if (Row.Table.Columns.Contains("IdList") && !string.IsNullOrEmpty(Row["IdList"].ToString()))
                {
                    IdList = Row["IdList"].ToString();
                    if (IdList.Length > 0)
                    {
                        // Curly quotes are first turned into straight ones. Each item is then
                        // trimmed, has its outer quotes stripped, has inner quotes doubled and is
                        // wrapped in quotes. For example, a, 'b' becomes 'a','b'. A trailing comma
                        // adds an empty item ''.
                        IdList = IdList.Replace('‘', '\'').Replace('’', '\'');
                        IdList = string.Join(",", IdList.Split(',').Select(s => "'" + s.Trim().Trim('\'').Replace("'", "''") + "'"));
                        string strSql = " update Tb_EQ_MaintenanceStandard set IsDelete=1,DelUserId='" + bp.LoginUserCode + "',DelTime=getdate() where id in(" + IdList + ") ";
                        new DbHelperSQLP(this.bp.LoginSQLConnStr).ExecuteSql(strSql);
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
        /// Pages through the detail rows of one standard in Sort order. The detail view is keyed by
        /// DetailId, not Id. Without a MaintenanceStandardId, every undeleted detail row is listed.
        /// </summary>
        public string GetMaintenanceStandardDetailList(DataRow Row)
        {
            string strWhere = " and ISNULL(IsDelete,0)=0 ";

            #region where
            if (Row.Table.Columns.Contains("MaintenanceStandardId") && !string.IsNullOrEmpty(Row["MaintenanceStandardId"].ToString()))
            {
                strWhere += " AND MaintenanceStandardId = '" + Row["MaintenanceStandardId"].ToString().Trim().Replace("'", "''") + "'";
            }
            #endregion

            string tableNames = "View_Tb_Eq_MaintenanceStandardDetail_Filter";
            DataSet ds = new DataSet();
            ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, tableNames, "DetailId");
            string Strret = JSONHelper.ToEasyUiGrid(ds);
            return Strret;
        }

        /// <summary>
        /// Reads one detail row by DetailId as table JSON. Like GetMaintenanceStandardById, it adds
        /// no IsDelete condition, and it asks for a single row.
        /// </summary>
        public string GetMaintenanceStandardDetailById(DataRow Row)
        {
            string strWhere = "";
            #region where
            if (Row.Table.Columns.Contains("DetailId") && !string.IsNullOrEmpty(Row["DetailId"].ToString()))
            {
                strWhere += " AND DetailId = '" + Row["DetailId"].ToString().Trim().Replace("'", "''") + "'";
            }
            #endregion

            string tableNames = "View_Tb_Eq_MaintenanceStandardDetail_Filter";
            DataSet ds = new DataSet();
            ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), 1, 1, "Sort", 0, tableNames, "DetailId");
            string Strret = JSONHelper.FromDataTable(ds.Tables[0]);
            return Strret;
        }

        ///<summary>
        /// 修改和新加保养工艺路由
        ///<summary>
        public string SaveMaintenanceStandardDetail(DataRow Row)
        {
            // Follows the same insert-or-update pattern as SaveMaintenanceStandard, but on the
            // detail model. The generated key goes into DetailId.
            AppGlobal.FillModel(Row, ModelMaintenanceStandardDetail);
            if (Row["OpType"].ToString() == "insert")
            {
                ModelMaintenanceStandardDetail.DetailId = Guid.NewGuid().ToString();
                ModelMaintenanceStandardDetail.AddTime = System.DateTime.Now;
                ModelMaintenanceStandardDetail.AddUserId = bp.LoginUserCode;
                BllMaintenanceStandardDetail.Add(ModelMaintenanceStandardDetail);
            }
            else
            {
                ModelMaintenanceStandardDetail.OperationTime = DateTime.Now;
                ModelMaintenanceStandardDetail.OperationUserId = bp.LoginUserCode;
                BllMaintenanceStandardDetail.Update(ModelMaintenanceStandardDetail);
            }
            return "true";
        }

        /// <summary>
        ///  删除保养工艺路由
        /// <summary>
        public string DelMaintenanceStandardDetail(DataRow Row)
        {
            try
            {
                string IdList = "";
                if (Row.Table.Columns.Contains("IdList") && !string.IsNullOrEmpty(Row["IdList"].ToString()))
                {
                    IdList = Row["IdList"].ToString();
                    if (IdList.Length > 0)
                    {
                        IdList = IdList.Replace('‘', '\'').Replace('’', '\'');
                        IdList = string.Join(",", IdList.Split(',').Select(s => "'" + s.Trim().Trim('\'').Replace("'", "''") + "'"));
                        string strSql = " update Tb_EQ_MaintenanceStandardDetail set IsDelete=1,DelUserId='" + bp.LoginUserCode + "',DelTime=getdate() where DetailId in(" + IdList + ") ";
                        new DbHelperSQLP(this.bp.LoginSQLConnStr).ExecuteSql(strSql);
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
        /// Lists undeleted space standards one page at a time. Apart from page and rows, no column
        /// of the row is read, so no further filtering is possible here.
        /// </summary>
        public string GetMaintenanceStandardSpaceList(DataRow Row)
        {
            string strWhere = " and ISNULL(IsDelete,0)=0 ";

            string tableNames = "View_Tb_Eq_MaintenanceStandard_Space_Filter";
            DataSet ds = new DataSet();
            ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, tableNames, "Id");
            string Strret = JSONHelper.ToEasyUiGrid(ds);
            return Strret;
        }

        /// <summary>
        /// Reads one space standard by Id as table JSON, using the same view as the list. No
        /// IsDelete condition is applied.
        /// </summary>
        public string GetMaintenanceStandardSpaceById(DataRow Row)
        {
            string strWhere = "";
            #region where
            if (Row.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(Row["Id"].ToString()))
            {
                strWhere += " AND Id = '" + Row["Id"].ToString().Trim().Replace("'", "''") + "'";
            }
            #endregion

            string tableNames = "View_Tb_Eq_MaintenanceStandard_Space_Filter";
            DataSet ds = new DataSet();
            ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), 1, 1, "Sort", 0, tableNames, "Id");
            string Strret = JSONHelper.FromDataTable(ds.Tables[0]);
            return Strret;
        }

        ///<summary>
        /// 修改和新加保养标准
        ///<summary>
        public string SaveMaintenanceStandardSpace(DataRow Row)
        {
            // Unlike the other saves, this one first counts undeleted rows that have the same
            // SpaceName and MaintenanceTypeId. A null value is turned into an empty string by the
            // "" + concatenation before its quotes are doubled.
            AppGlobal.FillModel(Row, ModelMaintenanceStandard_Space);
            string SQLCheck = "";
            string IsRepeat = "";
            if (Row["OpType"].ToString() == "insert")
            {
                SQLCheck = "SELECT COUNT(1) FROM Tb_Eq_MaintenanceStandard_Space WHERE ISNULL(IsDelete,0)=0 AND SpaceName='" + ("" + ModelMaintenanceStandard_Space.SpaceName).Replace("'", "''") + "' AND MaintenanceTypeId='" + ("" + ModelMaintenanceStandard_Space.MaintenanceTypeId).Replace("'", "''") + "'";
                IsRepeat = new DbHelperSQLP(bp.LoginSQLConnStr).Query(SQLCheck).Tables[0].Rows[0][0].ToString();
                // When the count comes back as 1 the save stops and returns "false". No Id is
                // assigned and nothing is written.
                if (IsRepeat == "1")
                {
                    return "false";
                }
                ModelMaintenanceStandard_Space.Id = Guid.NewGuid().ToString();
                ModelMaintenanceStandard_Space.AddTime = System.DateTime.Now;
                ModelMaintenanceStandard_Space.AddUserId = bp.LoginUserCode;
                BllMaintenanceStandard_Space.Add(ModelMaintenanceStandard_Space);
            }
            else
            {
                // On update the same pair is checked, but the row being edited is left out through
                // Id<>. This lets a record be saved again with its own name and type unchanged.
                SQLCheck = "SELECT COUNT(1) FROM Tb_Eq_MaintenanceStandard_Space WHERE ISNULL(IsDelete,0)=0 AND SpaceName='" + ("" + ModelMaintenanceStandard_Space.SpaceName).Replace("'", "''") + "' AND MaintenanceTypeId='" + ("" + ModelMaintenanceStandard_Space.MaintenanceTypeId).Replace("'", "''") + "' AND Id<>'" + ("" + ModelMaintenanceStandard_Space.Id).Replace("'", "''") + "'";
                IsRepeat = new DbHelperSQLP(bp.LoginSQLConnStr).Query(SQLCheck).Tables[0].Rows[0][0].ToString();
                if (IsRepeat == "1")
                {
                    return "false";
                }
                ModelMaintenanceStandard_Space.OperationTime = DateTime.Now;
                ModelMaintenanceStandard_Space.OperationUserId = bp.LoginUserCode;
                BllMaintenanceStandard_Space.Update(ModelMaintenanceStandard_Space);
            }
            return "true";
        }

        /// <summary>
        ///  删除保养标准,其他表关联的
        /// <summary>
        public string CanDelMaintenanceStandardSpace(DataRow Row)
        {
            try
            {
                string IdList = "";
                if (Row.Table.Columns.Contains("IdList") && !string.IsNullOrEmpty(Row["IdList"].ToString()))
                {
                    IdList = Row["IdList"].ToString();
                    if (IdList.Length > 0)
                    {
                        IdList = IdList.Replace('‘', '\'').Replace('’', '\'');
                        IdList = string.Join(",", IdList.Split(',').Select(s => "'" + s.Trim().Trim('\'').Replace("'", "''") + "'"));
                        // The same quoted list built in the Del methods is used here, so a caller
                        // can pass one IdList value to this check and then to the delete.
                        string strSql = "SELECT COUNT(1) FROM dbo.Tb_Eq_Space WHERE ISNULL(IsDelete,0)=0 AND SysSpaceId IN (" + IdList + ") ";
                        string canDel = new DbHelperSQLP(this.bp.LoginSQLConnStr).Query(strSql).Tables[0].Rows[0][0].ToString();
                        if (canDel == "0")
                        {
                            return "true";
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "false";
        }

        /// <summary>
        /// Soft-deletes space standards. Rows are matched by SpaceName, not by Id, so the list
        /// holds SpaceName values, and every undeleted row with one of those names is marked,
        /// whatever its MaintenanceTypeId.
        /// </summary>
        public string DelMaintenanceStandardSpace(DataRow Row)
        {
            try
            {
                string IdList = "";
                if (Row.Table.Columns.Contains("IdList") && !string.IsNullOrEmpty(Row["IdList"].ToString()))
                {
                    IdList = Row["IdList"].ToString();
                    if (IdList.Length > 0)
                    {
                        IdList = IdList.Replace('‘', '\'').Replace('’', '\'');
                        IdList = string.Join(",", IdList.Split(',').Select(s => "'" + s.Trim().Trim('\'').Replace("'", "''") + "'"));
                        // The ISNULL(IsDelete,0)=0 condition keeps rows that are already deleted
                        // from having their DelUserId and DelTime overwritten.
                        string strSql = " update Tb_Eq_MaintenanceStandard_Space set IsDelete=1,DelUserId='" + bp.LoginUserCode + "',DelTime=getdate() where SpaceName in(" + IdList + ") and ISNULL(IsDelete,0)=0";
                        new DbHelperSQLP(this.bp.LoginSQLConnStr).ExecuteSql(strSql);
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
        /// Pages through the space detail view by DetailId, filtered on the parent
        /// MaintenanceStandardId when one is given.
        /// </summary>
        public string GetMaintenanceStandardDetailSpaceList(DataRow Row)
        {
            string strWhere = " and ISNULL(IsDelete,0)=0 ";

            #region where
            if (Row.Table.Columns.Contains("MaintenanceStandardId") && !string.IsNullOrEmpty(Row["MaintenanceStandardId"].ToString()))
            {
                strWhere += " AND MaintenanceStandardId = '" + Row["MaintenanceStandardId"].ToString().Trim().Replace("'", "''") + "'";
            }
            #endregion

            string tableNames = "View_Tb_Eq_MaintenanceStandardDetail_Space_Filter";
            DataSet ds = new DataSet();
            ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, tableNames, "DetailId");
            string Strret = JSONHelper.ToEasyUiGrid(ds);
            return Strret;
        }

        /// <summary>
        /// Reads one space detail row by DetailId as table JSON. If no DetailId is given, the
        /// one-row request has no filter.
        /// </summary>
        public string GetMaintenanceStandardDetailSpaceById(DataRow Row)
        {
            string strWhere = "";
            #region where
            if (Row.Table.Columns.Contains("DetailId") && !string.IsNullOrEmpty(Row["DetailId"].ToString()))
            {
                strWhere += " AND DetailId = '" + Row["DetailId"].ToString().Trim().Replace("'", "''") + "'";
            }
            #endregion

            string tableNames = "View_Tb_Eq_MaintenanceStandardDetail_Space_Filter";
            DataSet ds = new DataSet();
            ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), 1, 1, "Sort", 0, tableNames, "DetailId");
            string Strret = JSONHelper.FromDataTable(ds.Tables[0]);
            return Strret;
        }

        ///<summary>
        /// 修改和新加保养工艺路由
        ///<summary>
        public string SaveMaintenanceStandardDetailSpace(DataRow Row)
        {
            // Follows the same insert-or-update pattern as the other detail save, here on the
            // space detail model, with a new GUID in DetailId on insert.
            AppGlobal.FillModel(Row, ModelMaintenanceStandardDetail_Space);
            if (Row["OpType"].ToString() == "insert")
            {
                ModelMaintenanceStandardDetail_Space.DetailId = Guid.NewGuid().ToString();
                ModelMaintenanceStandardDetail_Space.AddTime = System.DateTime.Now;
                ModelMaintenanceStandardDetail_Space.AddUserId = bp.LoginUserCode;
                BllMaintenanceStandardDetail_Space.Add(ModelMaintenanceStandardDetail_Space);
            }
            else
            {
                ModelMaintenanceStandardDetail_Space.OperationTime = DateTime.Now;
                ModelMaintenanceStandardDetail_Space.OperationUserId = bp.LoginUserCode;
                BllMaintenanceStandardDetail_Space.Update(ModelMaintenanceStandardDetail_Space);
            }
            return "true";
        }

        /// <summary>
        ///  删除保养工艺路由
        /// <summary>
        public string DelMaintenanceStandardDetailSpace(DataRow Row)
        {
            try
            {
                string IdList = "";
                if (Row.Table.Columns.Contains("IdList") && !string.IsNullOrEmpty(Row["IdList"].ToString()))
                {
                    IdList = Row["IdList"].ToString();
                    if (IdList.Length > 0)
                    {
                        IdList = IdList.Replace('‘', '\'').Replace('’', '\'');
                        IdList = string.Join(",", IdList.Split(',').Select(s => "'" + s.Trim().Trim('\'').Replace("'", "''") + "'"));
                        string strSql = " update Tb_Eq_MaintenanceStandardDetail_Space set IsDelete=1,DelUserId='" + bp.LoginUserCode + "',DelTime=getdate() where DetailId in(" + IdList + ") ";
                        new DbHelperSQLP(this.bp.LoginSQLConnStr).ExecuteSql(strSql);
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
        /// 查询最大序号
        /// </summary>
        public string GetPlanMaxSort_Inspection(DataRow Row)
        {
            string HM_ret = "";
            string SQL = "SELECT ISNULL(MAX(Sort),0)+1 Sort FROM Tb_Eq_Plan_Inspection WHERE ISNULL(IsDelete,0)=0 AND CommId='" + Row["CommId"].ToString().Replace("'", "''") + "'";
            HM_ret = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(SQL).Tables[0].Rows[0][0].ToString();
            return HM_ret;
        }

        /// <summary>
        /// 新增、修改工艺路线方案
        /// </summary>
        public string SavePlan_Inspection(DataRow Row)
        {
            // The OpType value that creates a plan here is add, not insert. Any other value takes
            // the edit branch.
            AppGlobal.FillModel(Row, M_Plan_Inspection);
            if (Row["OpType"].ToString() == "add")
            {
                // A new plan starts unaudited (IsAuditing 0) and enabled (IsEnable 1).
                M_Plan_Inspection.Id = Guid.NewGuid().ToString();
                M_Plan_Inspection.IsAuditing = 0;
                M_Plan_Inspection.IsEnable = 1;
                M_Plan_Inspection.AddUserId = bp.LoginUserCode;
                M_Plan_Inspection.AddTime = DateTime.Now;
                B_Plan_Inspection.Add(M_Plan_Inspection);
                SqlParameter[] param =
               {
                        new SqlParameter("@Id",M_Plan_Inspection.Id),
                        new SqlParameter("@UserCode",Bp.LoginUserCode)
                };
                // After the plan row is added, its Id and the user code are passed to the stored
                // procedure. The procedure runs on PubConstant.PrivateConnectionString, while the
                // other queries in this method use the login connection string.
                new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Eq_AddPlanDetail_Inspection_Space", param, "ds");
            }
            else
            {
                ELBELIA.Model.Eq.Tb_Eq_Plan_Inspection TmpModel = new ELBELIA.Model.Eq.Tb_Eq_Plan_Inspection();
                // The stored plan is loaded so its AddUserId and AddTime carry over. The update
                // then writes the whole model, so these values are kept instead of taking whatever
                // the row supplied.
                TmpModel = B_Plan_Inspection.GetModel(M_Plan_Inspection.Id);
                M_Plan_Inspection.AddUserId = TmpModel.AddUserId;
                M_Plan_Inspection.AddTime = TmpModel.AddTime;
                // Any edit sets IsAuditing back to 0, so a plan that was submitted or passed has
                // to be submitted for audit again.
                M_Plan_Inspection.IsAuditing = 0;
                M_Plan_Inspection.OperationUserId = bp.LoginUserCode;
                M_Plan_Inspection.OperationTime = DateTime.Now;
                B_Plan_Inspection.Update(M_Plan_Inspection);
            }
            // NeedClear 1 deletes every Tb_Eq_PlanDetail_Inspection row of the plan and then calls
            // the procedure again. On an add, the procedure has already run once above, so it runs
            // a second time after the delete. NeedClear 2 only deletes. Any other value leaves the
            // detail rows alone. The row must contain a NeedClear column.
            if (Row["NeedClear"].ToString() == "1")
            {
                string SQL = "DELETE FROM dbo.Tb_Eq_PlanDetail_Inspection WHERE PlanId='" + (M_Plan_Inspection.Id ?? "").Replace("'", "''") + "'";
                // This is a hard DELETE, not the IsDelete flag used elsewhere, and it goes through
                // Query on the login connection.
                new DbHelperSQLP(Bp.LoginSQLConnStr).Query(SQL);
                SqlParameter[] param =
               {
                        new SqlParameter("@Id",M_Plan_Inspection.Id),
                        new SqlParameter("@UserCode",Bp.LoginUserCode)
                };
                new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Eq_AddPlanDetail_Inspection_Space", param, "ds");
            }
            if (Row["NeedClear"].ToString() == "2")
            {
                string SQL = "DELETE FROM dbo.Tb_Eq_PlanDetail_Inspection WHERE PlanId='" + (M_Plan_Inspection.Id ?? "").Replace("'", "''") + "'";
                new DbHelperSQLP(Bp.LoginSQLConnStr).Query(SQL);
            }
            return "";
        }

        /// <summary>
        /// 效验是否能使用此优先级
        /// </summary>
        public bool CheckPollingPlanSort_Inspection(string PlanId, string Sort)
        {
            // Returns true only when no other plan has this Sort. The count leaves out deleted plans,
            // as GetPlanMaxSort_Inspection does, and takes plans of every CommId.
            bool ret = true;
            // The Sort value is compared as quoted text. A null PlanId becomes an empty string, so
            // for PlanId null and Sort "3" every undeleted plan with Sort 3 is counted.
            string strSql = "SELECT COUNT(1) FROM dbo.Tb_Eq_Plan_Inspection WHERE ISNULL(IsDelete,0)=0 AND Id<>'" + (PlanId ?? "").Replace("'", "''") + "' AND Sort='" + (Sort ?? "").Replace("'", "''") + "'";
            int num = 0;
            // The count is parsed with int.Parse. Any count above zero makes the result false.
            num = int.Parse(new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0].Rows[0][0].ToString());
            if (num > 0) ret = false;
            return ret;
        }


        /// <summary>
        /// 查询
        /// </summary>
        public string GetPlan_Inspection(DataRow Row)
        {
            // These locals hide the class fields PageCount and Counts, so unlike the maintenance
            // list methods this read leaves those fields unchanged.
            int PageCount; int Counts;
            string strWhere = " And isnull(isdelete,0)=0";
            #region where
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                strWhere += " AND CommId = '" + Row["CommId"].ToString().Trim().Replace("'", "''") + "'";
            }
            else
            {
                // Without a CommId no query is run, and an empty grid with a total of 0 and no
                // rows is returned directly.
                return "{\"total\":0,\"rows\":[]}";
            }
            if (Row.Table.Columns.Contains("IsFireControl") && !string.IsNullOrEmpty(Row["IsFireControl"].ToString()))
            {
                strWhere += " AND IsFireControl = '" + Row["IsFireControl"].ToString().Trim().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(Row["Id"].ToString()))
            {
                strWhere += " AND Id = '" + Row["Id"].ToString().Trim().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("SystemId") && !string.IsNullOrEmpty(Row["SystemId"].ToString()))
            {
                // This condition is a text search. It matches when the given SystemId text occurs
                // anywhere inside the plan's SystemId column.
                strWhere += " and CHARINDEX ('" + Row["SystemId"].ToString().Replace("'", "''") + "',SystemId)>0";
            }
            if (Row.Table.Columns.Contains("SpaceId") && !string.IsNullOrEmpty(Row["SpaceId"].ToString()))
            {
                strWhere += " AND SpaceId = '" + Row["SpaceId"].ToString().Trim().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("PlanName") && !string.IsNullOrEmpty(Row["PlanName"].ToString()))
            {
                // PlanName, Content and TaskRoleName are matched as substrings through LIKE
                // '%...%'. Only quotes are escaped, so a % or _ typed by the user acts as a
                // wildcard.
                strWhere += " AND PlanName like '%" + Row["PlanName"].ToString().Trim().Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("Content") && !string.IsNullOrEmpty(Row["Content"].ToString()))
            {
                strWhere += " AND Content like '%" + Row["Content"].ToString().Trim().Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("TaskRoleName") && !string.IsNullOrEmpty(Row["TaskRoleName"].ToString()))
            {
                strWhere += " AND TaskRoleName like '%" + Row["TaskRoleName"].ToString().Trim().Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("IsEnable") && !string.IsNullOrEmpty(Row["IsEnable"].ToString()))
            {
                strWhere += " AND IsEnable = '" + Row["IsEnable"].ToString().Trim().Replace("'", "''") + "'";
            }
            #endregion
            string tableNames = "View_Tb_Eq_Plan_Inspection_Filter";
            DataSet ds = new DataSet();
            // Enabled plans come first, then plans with a higher Sort, then plans in order of
            // AddTime.
            ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "IsEnable desc,Sort desc,AddTime", 1, tableNames, "Id");
            string Strret = JSONHelper.ToEasyUiGrid(ds);
            return Strret;
        }

        /// <summary>
        /// 删除
        /// </summary>
        public string DelPlan_Inspection(DataRow Row)
        {
            // Soft-deletes each plan whose Id occurs inside the Ids text, which may hold several
            // ids joined together. The row must contain an Ids column. The method always returns
            // an empty string.
            string SQL = "UPDATE dbo.Tb_Eq_Plan_Inspection SET DelTime=GETDATE(),DelUserId='" + bp.LoginUserCode + "',IsDelete=1 WHERE CHARINDEX(Id,'" + Row["Ids"].ToString().Replace("'", "''") + "')>0";
            new DbHelperSQLP(Bp.LoginSQLConnStr).Query(SQL);
            return "";
        }

        ///<summary>
        /// 启动、停用 此功能需要判断关联模块是否已经删除
        ///<summary>
        public string EnablePlan_Inspection(DataRow Row)
        {
            // Grouping by IsEnable and ordering ascending puts the smallest value first. Rows[0]
            // is therefore "0" whenever at least one selected plan is disabled, so a mixed
            // selection takes the space check below.
            string SQL = "SELECT IsEnable FROM Tb_Eq_Plan_Inspection WHERE CHARINDEX(Id,'" + Row["Ids"].ToString().Replace("'", "''") + "')>0 GROUP BY IsEnable ORDER BY IsEnable";
            string IsEnable = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(SQL).Tables[0].Rows[0][0].ToString();
            if (IsEnable == "0")
            {
                // Looks at the spaces of the selected plans that are disabled. Ordering IsDelete
                // descending puts a deleted space first. If any such space is deleted, the message
                // is returned and no plan is toggled.
                SQL = "SELECT ISNULL(IsDelete,0) FROM dbo.Tb_Eq_Space WHERE SpaceId IN (SELECT SpaceId FROM Tb_Eq_Plan_Inspection WHERE IsEnable=0 AND CHARINDEX(Id,'" + Row["Ids"].ToString().Replace("'", "''") + "')>0) ORDER BY IsDelete DESC";
                string IsDelete = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(SQL).Tables[0].Rows[0][0].ToString();
                if (IsDelete == "1")
                {
                    return "选中停用模板对应机房已删除，无法启用";
                }
            }
            // Each selected plan is flipped on its own through 1-ISNULL(IsEnable,0). A plan with 1
            // becomes 0, and a plan with 0 or NULL becomes 1. In a mixed selection, enabled plans
            // are therefore turned off while disabled ones are turned on.
            string SQL1 = "UPDATE dbo.Tb_Eq_Plan_Inspection SET OperationTime=GETDATE(),OperationUserId='" + bp.LoginUserCode + "',IsEnable=1-ISNULL(IsEnable,0) WHERE CHARINDEX(Id,'" + Row["Ids"].ToString().Replace("'", "''") + "')>0";
            new DbHelperSQLP(Bp.LoginSQLConnStr).Query(SQL1);
            return "";
        }

        ///<summary>
        /// 模板送审
        ///<summary>
        public string ExaminePlan_Inspection(DataRow Row)
        {
            // AuditType is 1 when IsFireControl is "0" and 3 for any other value. The value is
            // added to the SQL without quotes, as a number.
            string AuditType = "3";
            if (Row["IsFireControl"].ToString() == "0") AuditType = "1";

            // The UNION ALL returns two count rows. The code reads the first as the plan's
            // Tb_Eq_PlanDetail_Inspection count and the second as its
            // Tb_Eq_PlanDetail_Inspection_Space count.
            string StrSql = "SELECT COUNT(1) FROM dbo.Tb_Eq_PlanDetail_Inspection WHERE planid='" + Row["Id"].ToString().Replace("'", "''") + "' AND ISNULL(IsDelete,0)=0 UNION ALL SELECT COUNT(1) FROM dbo.Tb_Eq_PlanDetail_Inspection_Space WHERE planid='" + Row["Id"].ToString().Replace("'", "''") + "' AND ISNULL(IsDelete,0)=0";
            int counts = 0;
            int counts_Space = 0;
            DataSet dsTmp = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(StrSql);
            counts = int.Parse(dsTmp.Tables[0].Rows[0][0].ToString());
            counts_Space = int.Parse(dsTmp.Tables[0].Rows[1][0].ToString());
            // A plan with no route rows in either table is refused with a message, and its
            // IsAuditing stays unchanged.
            if (counts == 0 && counts_Space == 0) return "未添加工艺路线，无法送审";
            string StrSql1 = "select count(1) from Tb_Eq_AuditingSet  Where AuditType = " + AuditType + " AND ISNULL(IsDelete,0)=0";
            // GetSingle's result is cast straight to int, which matches the int value that COUNT
            // returns.
            int counts1 = (int)new DbHelperSQLP(Bp.LoginSQLConnStr).GetSingle(StrSql1);


            // When audit steps are configured for this type, one workflow row is copied for each
            // step. Each row takes the plan Id as KeyIID, the step's RoleCode, and its OrderID as
            // Sort, and is marked not yet audited. The plan is then set to IsAuditing 2. With no
            // steps configured, the plan goes straight to IsAuditing 1.
            if (counts1 > 0)
            {
                StrSql1 = @" insert into Tb_Eq_AuditingWorkFlow
                      ([IID],[KeyIID],[CommID],[RoleCode],[Sort],[AuditUserCode],[AuditDate],[IsAudit],[AuditType])
                      SELECT newid(),'" + Row["Id"].ToString().Replace("'", "''") + "','" + bp.LoginCommID + "',RoleCode,OrderID,'',null,0,AuditType" +
                  " FROM Tb_Eq_AuditingSet WHERE AuditType = " + AuditType + " AND ISNULL(IsDelete,0)=0  order by OrderID"; //传当前等录公司的commID，记录操作人所在单位
                new DbHelperSQLP(Bp.LoginSQLConnStr).Query(StrSql1);

                StrSql1 = "UPDATE dbo.Tb_Eq_Plan_Inspection SET OperationTime=GETDATE(),OperationUserId='" + bp.LoginUserCode + "',IsAuditing=2 WHERE Id = '" + Row["Id"].ToString().Replace("'", "''") + "'";
                new DbHelperSQLP(Bp.LoginSQLConnStr).Query(StrSql1);

            }
            else
            {
                StrSql1 = "UPDATE dbo.Tb_Eq_Plan_Inspection SET OperationTime=GETDATE(),OperationUserId='" + bp.LoginUserCode + "',IsAuditing=1 WHERE Id = '" + Row["Id"].ToString().Replace("'", "''") + "'";
                new DbHelperSQLP(Bp.LoginSQLConnStr).Query(StrSql1);
            }

            return "";
        }

        /// <summary>
        /// 审核
        /// </summary>
        public string CheckPassPlan_Inspection(DataRow Row)
        {
            SqlParameter[] param =
               {
                        new SqlParameter("@Id",Row["Id"].ToString()),
                        new SqlParameter("@IsPass",Row["IsPass"].ToString()),
                        new SqlParameter("@UserCode",Bp.LoginUserCode)
                        };
            string resultText = "";
            resultText = (new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Eq_CheckPassPlan_Inspection", param, "ds")).Tables[0].Rows[0][0].ToString();
            return resultText;
        }

        /// <summary>
        /// 获取待审核的工艺路线列表
        /// </summary>
        public string GetPlan_Audit_Inspection(DataRow Row)
        {
            int PageCount; int Counts;
            string strWhere = " And isnull(isdelete,0)=0 AND CommId in ( select CommId from view_Sys_User_RoleData_Filter WHERE UserCode ='" + Bp.LoginUserCode + "')";
            #region where
            if (Row.Table.Columns.Contains("IsFireControl") && !string.IsNullOrEmpty(Row["IsFireControl"].ToString()))
            {
                strWhere += " AND IsFireControl = '" + Row["IsFireControl"].ToString().Trim().Replace("'", "''") + "'";
            }
            // Spaces are removed first, so 3, 7 becomes ,3,7,. A plan with CommId 7 gives ,7,,
            // which is found, while CommId 17 gives ,17,, which is not.
            if (Row.Table.Columns.Contains("CommId") && !string.IsNullOrEmpty(Row["CommId"].ToString()))
            {
                // CommId may be a list of several ids here. A plan matches when its CommId,
                // converted to text, equals one of the comma-separated ids in that text.
                strWhere += " and CHARINDEX(','+CONVERT(VARCHAR(10),CommId)+',',','+'" + Row["CommId"].ToString().Trim().Replace(" ", "").Replace("'", "''") + "'+',')>0";
            }
            if (Row.Table.Columns.Contains("SystemId") && !string.IsNullOrEmpty(Row["SystemId"].ToString()))
            {
                strWhere += " and CHARINDEX ('" + Row["SystemId"].ToString().Replace("'", "''") + "',SystemId)>0";
            }
            if (Row.Table.Columns.Contains("SpaceId") && !string.IsNullOrEmpty(Row["SpaceId"].ToString()))
            {
                strWhere += " AND SpaceId = '" + Row["SpaceId"].ToString().Trim().Replace("'", "''") + "'";
            }
            if (Row.Table.Columns.Contains("PlanName") && !string.IsNullOrEmpty(Row["PlanName"].ToString()))
            {
                strWhere += " AND PlanName like '%" + Row["PlanName"].ToString().Trim().Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("Content") && !string.IsNullOrEmpty(Row["Content"].ToString()))
            {
                strWhere += " AND Content like '%" + Row["Content"].ToString().Trim().Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("TaskRoleName") && !string.IsNullOrEmpty(Row["TaskRoleName"].ToString()))
            {
                strWhere += " AND TaskRoleName like '%" + Row["TaskRoleName"].ToString().Trim().Replace("'", "''") + "%'";
            }
            if (Row.Table.Columns.Contains("IsAuditing") && !string.IsNullOrEmpty(Row["IsAuditing"].ToString()))
            {
                strWhere += " AND IsAuditing = '" + Row["IsAuditing"].ToString().Trim().Replace("'", "''") + "'";
            }
            // A plan is kept when any code in its comma-separated AuditRoleCodes equals a
            // SysRoleCode of one of the user's roles. It is also kept when AuditRoleCodes has
            // length zero, which leaves such plans open to every user who passes the company
            // filter.
            strWhere += @"  AND
                            (
                            (
                                SELECT COUNT(1) AS counts
                                FROM dbo.Fun_Eq_StrSplitToTab(AuditRoleCodes,',')
                                WHERE col IN(
                                                    SELECT r.SysRoleCode
                                                    FROM dbo.Tb_Sys_UserRole t
                                                        LEFT JOIN dbo.Tb_Sys_Role r
                                                            ON t.RoleCode = r.RoleCode
                                                    WHERE t.UserCode = '" + Bp.LoginUserCode + @"'
                                                )
                            ) > 0
                            OR  LEN(AuditRoleCodes) = 0
                            )";

            #endregion
            string tableNames = "View_Tb_Eq_Plan_Audit_Inspection_Filter";
            DataSet ds = new DataSet();
            // The results are grouped by company, then ordered by higher Sort and then by AddTime.
            ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CommId,Sort desc,AddTime", 1, tableNames, "Id");
            string Strret = JSONHelper.ToEasyUiGrid(ds);
            return Strret;
        }

        ///<summary>
        /// 绑定系统信息
        ///<summary>
        public string BindSysSpaceId_Inspection(DataRow Row)
        {
            string StrSql = @"SELECT ID,Name FROM dbo.Tb_Eq_Dictionary WHERE Id IN (SELECT ei.SpaceName FROM dbo.Tb_Eq_PlanDetail_Inspection_Space pd LEFT JOIN Tb_Eq_InspectionStandard_Space ei ON pd.InspectionStandardId=ei.Id WHERE pd.PlanId='" + Row["PlanId"].ToString().Replace("'", "''") + "')";
            DataTable db = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(StrSql).Tables[0];
            return JSONHelper.FromDataTable(db);
        }
    }
}
