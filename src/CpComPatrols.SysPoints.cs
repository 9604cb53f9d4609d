/*
 * Serves as the request handlers for patrol points, the shared "system" point catalogue, its point
 * objects and the general standards built on them. Each public method takes one DataRow of request
 * fields and returns a string: JSON for grids and single records, or a short status code, message
 * or exception text for saves and deletes. Lookups go through BaseGetData.GetList with a WHERE
 * fragment that always starts with a live-row filter. Saves fill a model from the row, check for
 * duplicates and then add or update through a BLL object. Deletes are soft: they set IsDelete,
 * DelTime and the deleting user. Deletes that reference other records check for those references
 * first.
 */
using Dapper;
using ELBELIA.BLL.Cp;
using ELBELIA.BLL.Fault;
using ELBELIA.DBUtility;
using ELBELIA.Model.Cp;
using Model;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Libraries
{
	public partial class CpComPatrols : PubInfo
	{



		public string SelPoint(DataRow Row)
		{
            // Stays empty when PointId is missing or blank, so the caller gets an empty string
            // rather than JSON.
            string RetStr = "";
			int PageCount;

			int Counts;
            System.Text.StringBuilder StrWhere = new System.Text.StringBuilder();
			StrWhere.Append(" AND ISNULL(IsDelete,0)=0 ");
            if (Row.Table.Columns.Contains("PointId") && Row["PointId"].ToString() != "")
            {
                StrWhere.Append(" AND PointId='" + AppGlobal.ChkStr(Row["PointId"].ToString()) + "' ");
                // Page 1 with page size 1 keeps only the first matching row of the view, ordered
                // by Sort.
                var ds = BaseGetData.GetList(Bp.LoginSQLConnStr.ToString(), out PageCount, out Counts, StrWhere.ToString(), 1, 1, "Sort", 1, "View_Tb_Cp_PointList", "PointId");
                RetStr = JSONHelper.FromDataTable(ds.Tables[0]);
            }
			return RetStr;
		}

		public string CheckPatrolsIs(DataRow Row)
		{
			// Returns "1" when the record is still referenced and "" otherwise, including for an
			// unknown or missing Type.
			string retStr = "";

			DataTable dt1 = new DataTable();
            if (Row.Table.Columns.Contains("Type") && Row["Type"].ToString() != "")
            {
                switch (Row["Type"].ToString().Trim())
                {
                    case "PointDel":
                        // Counts live system point objects under the system point Id, so a point
                        // that still has objects reports "1".
                        dt1 = DbHelperSQL.Query("SELECT COUNT(1) FROM Tb_CP_SysPointObject WHERE ISNULL(ISDELETE,0)=0 AND SYSPOINTID='" + SqlSafe(Row["Id"].ToString().Trim()) + "'").Tables[0];
                        if (dt1.Rows.Count>0) if (Convert.ToInt32(dt1.Rows[0][0])>0) retStr = "1";
                        break;
                    case "setPointDel":
                        // charindex looks for each PointId inside the whole Id string, so Id can
                        // be a comma-joined list. Any object whose PointId occurs in that text
                        // counts, for example PointId "P1" inside "P1,P2".
                        dt1 = DbHelperSQL.Query("SELECT COUNT(1) FROM Tb_CP_PointObject WHERE ISNULL(ISDELETE,0)=0 and charindex(PointId,'" + SqlSafe(Row["Id"].ToString().Trim()) + "')>0 ").Tables[0];
                        if (dt1.Rows.Count > 0) if (Convert.ToInt32(dt1.Rows[0][0]) > 0) retStr = "1";
                        break;
                }

                
            }

			return retStr;
		}

		public string SavePoint(DataRow Row)
		{
			Tb_CP_Point model = new Tb_CP_Point();
			Bll_Tb_CP_Point bll = new Bll_Tb_CP_Point();
			// Reads OpType straight from the row, so the request must carry that column or the
			// indexer throws.
			AppGlobal.FillModel(Row, model);
			if (Row["OpType"].ToString() == "insert")
			{
				if (model.EqSpaceId != "" && model.EqSpaceId != null)
				{
					model.PointId = model.EqSpaceId;
                    // Has no IsDelete filter, so any Tb_CP_Point row already keyed by this
                    // equipment space blocks the insert, whatever its delete flag.
                    string strcheck = "select * from dbo.Tb_CP_Point t where t.PointId='" + AppGlobal.CutSqlStr(model.EqSpaceId) + "'";
						DataTable dtcheck = ELBELIA.DBUtility.DbHelperSQL.Query(strcheck).Tables[0];
						if (dtcheck.Rows.Count > 0)
						{

							// Returns a user-facing message instead of "0", so callers tell
							// failure apart by any value other than "0".
							return "设备空间已使用，请确认后重新选择";
						}
				}
				else
				{
					// Without an equipment space, the QR id becomes the point key.
					model.PointId = Row["QrId"].ToString();
				}
				model.IsDelete = new int?(0);
				bll.Add(model);
			}
			else
			{
				model.IsDelete = new int?(0);
				bll.Update(model);
			}
			return "0";
		}

		public string SavePointObject(DataRow Row)
		{
			int RetVal;

			string RetStr;
            // The procedure runs only with a PointId, but "1" is returned in both cases; the
            // procedure's return value is not checked.
            if (Row.Table.Columns.Contains("PointId") && !string.IsNullOrEmpty(Row["PointId"].ToString()))
			{

				SqlParameter[] parameters = new SqlParameter[]
				{
					new SqlParameter("@PointId", SqlDbType.VarChar, 36),
					new SqlParameter("@AddUser", SqlDbType.VarChar, 36)
				};
				parameters[0].Value = Row["PointId"].ToString();
				parameters[1].Value = bp.LoginUserCode;
				DbHelperSQL.RunProcedure("Proc_SavePointObject", parameters, out RetVal);
			}
			RetStr = "1";
			return RetStr;
		}

		public string DelPoint(DataRow Row)
		{
			Bll_Tb_CP_Point bllTcp = new Bll_Tb_CP_Point();
			if (Row.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(Row["Id"].ToString()))
			{
				// Each comma-separated piece is passed to Delete as it stands, with no trimming.
				string[] pointIds = Row["Id"].ToString().Split(new char[]
				{
					','
				});
				for (int i = 0; i < pointIds.Length; i++)
				{
					bllTcp.Delete(pointIds[i].ToString());
				}
			}
			return "1";
		}

		public string DelPointObject(DataRow Row)
		{
			ELBELIA.BLL.Cp.Bll_Tb_CP_PointObject m = new ELBELIA.BLL.Cp.Bll_Tb_CP_PointObject();
            if (Row.Table.Columns.Contains("ObjId") && !string.IsNullOrEmpty(Row["ObjId"].ToString()))
            {
                // Same split-and-delete loop as DelPoint, here for point objects keyed by ObjId.
                var arr = Row["ObjId"].ToString().Split(new char[]{ ',' });
                for (int i = 0; i < arr.Length; i++)
                {
                    m.Delete(arr[i]);
                }
            }
            return "1";
		}

        /// <summary>
        /// 通用计划-点检任务 通用点位下拉列表加载
        /// </summary>
        public string GetSysPointList(DataRow row)
        {
            // These filters are used only by the view branch below; the PlanId branch passes its
            // own parameters to the procedure.
            var srt = " AND ISNULL(IsDelete,0)=0 ";
            srt += Help.GetSqlParamSplicing(row, new string[,] { { "PointName", "like" }, { "PointCode", "like" }, { "TaskType", "CharIndex" }, { "TaskTypeName", "like" }, });
            DataSet ds = new DataSet();
            string retStr = "{\"total\":0,\"rows\":[]}";
            //是计划进来的 获取是否已绑定设备项目数
            if (row.Table.Columns.Contains("PlanId") && !string.IsNullOrEmpty(row["PlanId"].ToString()))
            {
                // Reads PointName, Type, page and rows without checking the columns exist, so a
                // plan request must supply all of them. Page and rows must also parse as integers.
                var param = new SqlParameter[]
                {
                    new SqlParameter("@PointName", row["PointName"].ToString().Trim()),
                    new SqlParameter("@PlanId", row["PlanId"].ToString().Trim()),
                    new SqlParameter("@Type", row["Type"].ToString().Trim()),
                    new SqlParameter("@PageIndex",Convert.ToInt32(row["page"].ToString())),
                    new SqlParameter("@PageSize",Convert.ToInt32(row["rows"].ToString())),
                };

                ds = new ELBELIA.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Cp_GetSysPointList", param, "RetDataSet");
                retStr = JSONHelper.ToEasyUiGrid(ds);
            }
            else
            {
                string ViewName = "View_Tb_CP_SysPointList";

                ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, srt.ToString(), Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "Sort", 0, ViewName, "SysPointId");

                retStr = JSONHelper.ToEasyUiGrid(ds);
            }
            return retStr;
        }

        /// <summary>
        /// 添加、修改 通用点位
        /// </summary>
        public string SaveSysPoint(DataRow Row)
        {
            string RetStr = "0";
            ELBELIA.Model.Cp.Tb_CP_SysPoint m = new ELBELIA.Model.Cp.Tb_CP_SysPoint();
            ELBELIA.BLL.Cp.Bll_Tb_CP_SysPoint bll = new ELBELIA.BLL.Cp.Bll_Tb_CP_SysPoint();
            AppGlobal.FillModel(Row, m);

            // An empty SysPointId means a new record; any other value is an edit of that id.
            if (Row["SysPointId"].ToString() == "")
            {
                // A clash on either name or sort order returns "-1". For example, saving a new
                // point with Sort 5 fails if any live point already uses Sort 5, even under a
                // different name.
                var dt = bll.GetList("ISNULL(IsDelete,0)=0 AND (PointName='" + SqlSafe(m.PointName) + "' OR Sort='" + SqlSafe(m.Sort.ToString()) + "' ) ").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    RetStr = "-1";
                }
                else
                {
                    m.SysPointId = Guid.NewGuid().ToString();
                    m.AddTime = new DateTime?(DateTime.Now);
                    m.AddUserId = bp.LoginUserCode;
                    bll.Add(m);
                    RetStr = "1";
                }
            }
            else
            {

                // Same test as for a new record, but it skips the record's own id so that saving
                // it unchanged does not count as a clash.
                var dt = bll.GetList("ISNULL(IsDelete,0)=0 and (PointName='" + SqlSafe(m.PointName) + "' OR Sort='" + SqlSafe(m.Sort.ToString()) + "' ) AND SysPointId !='" + SqlSafe(m.SysPointId) + "' ").Tables[0];
                if (dt.Rows.Count > 0)
                {

                    RetStr = "-1";
                }
                else
                {

                    // Finds live objects of this point whose comma-separated TaskType holds a
                    // value missing from the new TaskType list. For example, an object with "A,C"
                    // and a new point list "A,B" matches because C is gone.
                    var sqlStr = @"SELECT TaskType FROM Tb_CP_SysPointObject WHERE SysPointId = '" + SqlSafe(m.SysPointId) + @"' AND ISNULL (IsDelete, 0) = 0
                        AND EXISTS(SELECT[value] FROM dbo.funSplit(TaskType, ',') WHERE[value] NOT IN (SELECT[value] FROM dbo.funSplit('" + SqlSafe(m.TaskType) + "',',')))";
                    var dtTask = new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).Query(sqlStr).Tables[0];
                    if (dtTask.Rows.Count > 0)
                    {
                        // "1001" blocks the update when narrowing the point's task types would
                        // orphan an object's task type; the record is left unchanged.
                        return "1001";
                    }

                    m.OperationDate = new DateTime?(DateTime.Now);
                    m.OperationUser = bp.LoginUserCode;
                    bll.Update(m);
                    RetStr = "1";
                }
            }
            return RetStr;
        }

        /// <summary>
        /// 通过条件查询通用点位
        /// </summary>
        /// <param name="Row">PointName是名称不传默认为全部查询，不为空时跟PointName进行模糊查询，PointCode为编号不传时默认为全部查询，不为空时跟PointCode进行模糊查询</param>
        /// <returns></returns>
        public string GetSysPointListById(DataRow Row)
        {
            var strWhere = new System.Text.StringBuilder();
            // Each filter below is optional; with none given, the first live point by Sort is
            // returned.
            strWhere.Append(" AND ISNULL(IsDelete,0)=0 ");

            ELBELIA.BLL.Cp.Bll_Tb_CP_SysPoint Bll = new ELBELIA.BLL.Cp.Bll_Tb_CP_SysPoint();

            if (Row.Table.Columns.Contains("SysPointId") && !string.IsNullOrEmpty(Row["SysPointId"].ToString()))
            {
                strWhere.Append(" And SysPointId = '" + SqlSafe(Row["SysPointId"].ToString()) + "'");
            }
            if (Row.Table.Columns.Contains("PointName") && !string.IsNullOrEmpty(Row["PointName"].ToString()))
            {
                strWhere.Append(" And PointName like '%" + SqlSafe(Row["PointName"].ToString()) + "%'");
            }
            if (Row.Table.Columns.Contains("PointCode") && !string.IsNullOrEmpty(Row["PointCode"].ToString()))
            {
                strWhere.Append(" and PointCode LIKE '%" + SqlSafe(Row["PointCode"].ToString()) + "%'");
            }


            string viewName = "View_Tb_CP_SysPointList";
            // Page 1 with size 1 returns at most one record as a JSON array.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), 1, 1, "Sort", 1, viewName, "SysPointId");


            string retStr = JSONHelper.FromDataTable(ds.Tables[0]);
            return retStr;
        }

        /// <summary>
        /// 根据Id删除通用点位
        /// </summary>
        /// <param name="Row">Id主键</param>
        /// <returns></returns>
        public string DeleteSysPointById(DataRow Row)
        {

            try
            {
                // Soft delete with Dapper parameters; Row["Id"] is taken as one id, not a list.
                string sql = "update Tb_CP_SysPoint set IsDelete=1,DelTime=getdate(),DelUserId=@DelUserId where SysPointId=@SysPointId";
                using (IDbConnection conn = new SqlConnection(bp.LoginSQLConnStr))
                {
                    conn.Execute(sql, new { DelUserId = bp.LoginUserCode, SysPointId = Row["Id"].ToString() });
                }
            }
            catch (Exception ex)
            {
                // Failures come back as the exception text, so callers test for the literal
                // "true".
                return ex.Message.ToString();
            }
            return "true";
        }



        //批量删除
        public string DeleteSysPointByIdList(DataRow Row)
        {

            try
            {
                string IdList = Row["Id"].ToString();

                //操作前先进行判断
                var param = new SqlParameter[]
                {
                   new SqlParameter("@SysPointIdList",IdList)
                };
                // The validation procedure gets the raw comma list. A non-empty Title in its first
                // row is returned as the message and stops the delete.
                var dtRet = new ELBELIA.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedureEQ("Proc_Tb_CP_SysPoint_DeleteValidate", param, "RetDataSet").Tables[0];

                if (dtRet.Rows.Count > 0 && dtRet.Rows[0]["Title"].ToString() != "")
                {
                    return dtRet.Rows[0]["Title"].ToString();
                }


                // Dapper expands the array bound to "in @Ids" into one parameter per element. The
                // pieces are not trimmed, so "a, b" sends " b".
                string[] ids = IdList.Split(',');
                string sql = "update Tb_CP_SysPoint set IsDelete=1,DelTime=getdate(),DelUserId=@DelUserId where SysPointId in @Ids";
                using (IDbConnection conn = new SqlConnection(bp.LoginSQLConnStr))
                {
                    conn.Execute(sql, new { DelUserId = bp.LoginUserCode, Ids = ids });
                }
            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "true";
        }









        /// <summary>
        /// 通用计划-点检任务 通用点位对象下拉列表加载
        /// </summary>
        public string GetSysPointObjectList(DataRow Row)
        {
            var strWhere = new System.Text.StringBuilder();
            strWhere.Append(" AND ISNULL(IsDelete,0)=0 ");

            ELBELIA.BLL.Cp.Bll_Tb_CP_SysPointObject Bll = new ELBELIA.BLL.Cp.Bll_Tb_CP_SysPointObject();
            if (Row.Table.Columns.Contains("SysPointId") && !string.IsNullOrEmpty(Row["SysPointId"].ToString()))
            {
                // IndexOf > 0 means a comma after the first character. In that case only the first
                // id is used, for example "S1,S2" filters on S1 alone. A leading comma fails this
                // test and the whole string is used.
                if (Row["SysPointId"].ToString().Trim().IndexOf(',') > 0)
                {
                    var arr = Row["SysPointId"].ToString().Split(',');
                    strWhere.Append(" And SysPointId = '" + SqlSafe(arr[0]) + "'");
                }
                else
                {
                    strWhere.Append(" And SysPointId = '" + SqlSafe(Row["SysPointId"].ToString().Trim()) + "' ");
                }
            }

            if (Row.Table.Columns.Contains("TaskType") && !string.IsNullOrEmpty(Row["TaskType"].ToString()))
            {
                // A substring match, so "1" also matches task types such as "11" or "1,2".
                strWhere.AppendFormat(" And TaskType like '%{0}%'", SqlSafe(Row["TaskType"].ToString()));
            }

            string viewName = "View_Tb_CP_SysPointObjectList";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, viewName, "SysObjId");


            string retStr = JSONHelper.ToEasyUiGrid(ds);
            return retStr;
        }


        /// <summary>
        /// 通过条件查询通用点位对象
        /// </summary>
        /// <param name="Row">SysObjId为对象Id不传默认为全部查询，不为空时进行精确查询</param>
        /// <returns></returns>
        public string GetSysPointObjectListById(DataRow Row)
        {
            var strWhere = new System.Text.StringBuilder();
            strWhere.Append(" AND ISNULL(IsDelete,0)=0 ");

            ELBELIA.BLL.Cp.Bll_Tb_CP_SysPoint Bll = new ELBELIA.BLL.Cp.Bll_Tb_CP_SysPoint();

            // Without SysObjId this returns the first live object by Sort rather than nothing.
            if (Row.Table.Columns.Contains("SysObjId") && !string.IsNullOrEmpty(Row["SysObjId"].ToString()))
            {
                strWhere.Append(" And SysObjId = '" + SqlSafe(Row["SysObjId"].ToString()) + "'");
            }


            string viewName = "View_Tb_CP_SysPointObjectList";
            // Page 1, size 1: the result is a one-row JSON array at most.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), 1, 1, "Sort", 1, viewName, "SysObjId");


            string retStr = JSONHelper.FromDataTable(ds.Tables[0]);
            return retStr;
        }

        /// <summary>
        /// 添加、修改 通用点位对象
        /// </summary>
        public string SaveSysPointObject(DataRow Row)
        {
            string RetStr = "0";
            ELBELIA.Model.Cp.Tb_CP_SysPointObject m = new ELBELIA.Model.Cp.Tb_CP_SysPointObject();
            ELBELIA.BLL.Cp.Bll_Tb_CP_SysPointObject bll = new ELBELIA.BLL.Cp.Bll_Tb_CP_SysPointObject();
            AppGlobal.FillModel(Row, m);

            // An empty SysObjId means insert; otherwise the row is an edit of that object.
            if (Row["SysObjId"].ToString() == "")
            {
                // Object names must be unique only within one system point; the same name under a
                // different SysPointId is allowed.
                var dt = bll.GetList("ISNULL(IsDelete,0)=0 AND ObjName='" + SqlSafe(m.ObjName) + "' AND SysPointId='" + SqlSafe(m.SysPointId) + "'").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    RetStr = "-1";
                }
                else
                {
                    m.SysObjId = Guid.NewGuid().ToString();
                    m.AddTime = new DateTime?(DateTime.Now);
                    m.AddUserId = bp.LoginUserCode;
                    bll.Add(m);
                    RetStr = "1";
                }
            }
            else
            {
                // Excludes the object's own id so that re-saving it does not report itself as a
                // duplicate.
                var dt = bll.GetList("ISNULL(IsDelete,0)=0 AND ObjName='" + SqlSafe(m.ObjName) + "' AND SysPointId='" + SqlSafe(m.SysPointId) + "' AND SysObjId!='" + SqlSafe(m.SysObjId) + "' ").Tables[0];
                if (dt.Rows.Count > 0)
                {
                    RetStr = "-1";
                }
                else
                {
                    m.OperationDate = new DateTime?(DateTime.Now);
                    m.OperationUser = bp.LoginUserCode;
                    bll.Update(m);
                    RetStr = "1";
                }
            }

            return RetStr;
        }

        /// <summary>
        /// 根据一个或多个Id删除通用点位对象
        /// </summary>
        /// <param name="Row">Id主键</param>
        /// <returns></returns>
        public string DeleteSysPointObjByIdList(DataRow Row)
        {

            try
            {
                string IdList = Row["Id"].ToString();

                // Curly single quotes are turned into straight ones so that SplitIdList can strip
                // them with the plain quotes, for example "‘a’,‘b’" becomes "'a','b'" and then a
                // and b.
                if (IdList != "")
                {
                    IdList = IdList.Replace('‘', '\'').Replace('’', '\'');
                }
                string[] ids = SplitIdList(IdList);

                using (IDbConnection conn = new SqlConnection(bp.LoginSQLConnStr))
                {
                    // Any live general standard that uses one of these objects blocks the whole
                    // batch; none of the ids are deleted.
                    string sqlStr = "select count(1) from dbo.Tb_CP_SysStandard t where t.SysObjId in @Ids AND ISNULL(IsDelete,0)=0 ";
                    if (conn.ExecuteScalar<int>(sqlStr, new { Ids = ids }) > 0)
                    {
                        return "通用点位已在通用标准中使用，不允许删除";

                    }
                    string sql = "update Tb_CP_SysPointObject set IsDelete=1,DelTime=getdate(),DelUserId=@DelUserId where SysObjId in @Ids";
                    conn.Execute(sql, new { DelUserId = bp.LoginUserCode, Ids = ids });
                }
            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "true";
        }

        /// <summary>
        /// 通用计划-点检任务 通用点位对象下拉列表加载
        /// </summary>
        public string GetMultiselectSysPointObjectList(DataRow Row)
        {
            var strWhere = new System.Text.StringBuilder();
            strWhere.Append(" AND ISNULL(IsDelete,0)=0 ");

            ELBELIA.BLL.Cp.Bll_Tb_CP_SysPointObject Bll = new ELBELIA.BLL.Cp.Bll_Tb_CP_SysPointObject();

            if (Row.Table.Columns.Contains("ObjName") && !string.IsNullOrEmpty(Row["ObjName"].ToString()))
            {
                strWhere.Append(" And ObjName like '%" + SqlSafe(Row["ObjName"].ToString()) + "%'");
            }

            if (Row.Table.Columns.Contains("SysPointId") && !string.IsNullOrEmpty(Row["SysPointId"].ToString()))
            {
                if (Row["SysPointId"].ToString().Trim().IndexOf(',') > 0)
                {
                    // Quotes each comma-separated id into an IN list, for example "S1,S2" becomes
                    // 'S1','S2'. SqlSafe runs first and the replace runs after, and the pieces are
                    // not trimmed.
                    var strSplit = "'" + SqlSafe(Row["SysPointId"].ToString()).Replace(",", "','") + "'";
                    strWhere.Append(" And SysPointId in (" + strSplit + ")");
                }
                else
                {
                    strWhere.Append(" And SysPointId = '" + SqlSafe(Row["SysPointId"].ToString().Trim()) + "' ");
                }
            }

            string viewName = "View_Tb_CP_SysPointObjectList";
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 1, viewName, "SysObjId");

            string retStr = JSONHelper.ToEasyUiGrid(ds);
            return retStr;
        }


        #region 通用标准维护


        /// <summary>
        /// 添加、编辑 保存
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SaveGeneralStandardSettingEdit(DataRow Row)
        {
            string RetStr = "1";

            // M_SysStandard and B_SysStandard are instance fields, so this fills and saves the
            // object's shared model. Every field the row does not set keeps its earlier value on
            // that instance.
            AppGlobal.FillModel(Row, M_SysStandard);
            // Both lookups run before the branch. dt holds live standards with this Code and
            // dtSort holds those with this Sort.
            var dt = B_SysStandard.GetList(" ISNULL(IsDelete,0)=0 AND Code='" + SqlSafe(M_SysStandard.Code) + "'").Tables[0];
            var dtSort = B_SysStandard.GetList(" ISNULL(IsDelete,0)=0 AND Sort='" + SqlSafe(M_SysStandard.Sort.ToString()) + "'").Tables[0];
            if (Row["SysStandId"].ToString() == "")
            {

                // For a new standard, a sort clash ("-2") is checked before a code clash ("-1"),
                // so a row clashing on both returns "-2".
                if (dtSort.Rows.Count > 0)
                {
                    RetStr = "-2";
                }
                else if (dt.Rows.Count > 0)
                {
                    RetStr = "-1";
                }
                else
                {
                    M_SysStandard.SysStandId = Guid.NewGuid().ToString();
                    M_SysStandard.AddUserId = bp.LoginUserCode;
                    M_SysStandard.AddTime = new DateTime?(DateTime.Now);
                    B_SysStandard.Add(M_SysStandard);
                    RetStr = "1";
                }

            }
            else
            {
                // When editing, a code clash counts only if Code differs from HidCode, the code
                // shown when the form was opened. Sort clashes are not checked on edit.
                if (Row["Code"].ToString() != Row["HidCode"].ToString() && dt.Rows.Count > 0)
                {
                    RetStr = "-1";
                }
                else
                {
                    M_SysStandard.OperationUser = bp.LoginUserCode;
                    M_SysStandard.OperationDate = new DateTime?(DateTime.Now);
                    B_SysStandard.Update(M_SysStandard);
                    RetStr = "1";
                }
            }

            return RetStr;
        }


        /// <summary>
        /// 修改 查询
        /// </summary>
        public string SelGeneralStandardSettingEdit(DataRow Row)
        {
            string RetStr = "";
            string sql = "SELECT * FROM View_Tb_CP_Standard where SysStandId = '" + AppGlobal.ChkStr(Row["SysStandId"].ToString()) + "'";
            DataSet ds;
            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
            {
                // The reader is closed inside the using block so that it finishes before the
                // connection is disposed.
                var reader = conn.ExecuteReader(sql);
                ds = reader.ToDataSet();
                reader.Close();
            }
            RetStr = JSONHelper.FromDataTable(ds.Tables[0]);
            return RetStr;
        }



        /// <summary>
        /// 通用标准维护 页面初始化 查询
        /// </summary>
        public string GetGeneralStandardSettingEditList(DataRow row)
        {
            string StrWhere = "";
            // Each pair names a request column and the match rule used to add it to the filter;
            // empty or missing columns are expected to add nothing.
            StrWhere += Help.GetSqlParamSplicing(row, new string[,] { { "Code", "like" }, { "SysPointId", "StringIn" }, { "PointName", "like" }, { "SysObjId", "StringIn" }, { "ObjName", "like" }, { "IsUse", "=" },
                { "CommType", "CharIndex" },/*公共类型*/ { "DType", "StringIn" },{ "TaskType", "StringIn" },{ "Professional", "StringIn" },/*专业*/{ "CommTypeMust", "MustCharIndex" },/*检索条件什么都不输入时，查询时不显示该数据*/
                { "TaskTypeName", "=" },/*pad的任务类型检索条件，是显示表的字符串，不是ID需要转换*/});
            StrWhere += "  AND ISNULL(IsDelete,0)=0 ";
            // Keeps the final filter in Bp.LoginExcelSQL, replacing any earlier value, so other
            // code reading it sees the same conditions as this grid.
            Bp.LoginExcelSQL = StrWhere;
            int PageCount = 0;
            int Counts = 0;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, StrWhere, Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "Sort", 0, "View_Tb_CP_Standard", "SysStandId");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 通用标准判定规则
        /// </summary>
        public string IsJudgeRule(DataRow Row)
        {
            // One query per id, each run on the same connection. Dapper opens and closes a closed
            // connection around each call.
            string[] SysStandId = AppGlobal.ChkStr(Row["SysStandId"].ToString()).Split(',');
            string sql = "";
            string retSys = "";
            var conn = new SqlConnection(this.bp.LoginSQLConnStr);
            for (int i = 0; i < SysStandId.Length; i++)
            {
                // The inner join keeps only standards that have at least one live rule, so an id
                // without rules adds nothing.
                sql = @"SELECT A.Code FROM Tb_CP_SysStandard A
                            INNER JOIN dbo.Tb_CP_SysStandardRule B ON A.SysStandId = B.SysStandId WHERE ISNULL(B.IsDelete, 0)= 0
                            AND A.SysStandId = @SysStandId";

                var stanrd = conn.Query<Tb_CP_SysStandard>(sql, new { SysStandId = SysStandId[i] }).FirstOrDefault();
                if (stanrd != null)
                {
                    if (stanrd.Code != "")
                    {
                        // Each code gets a leading comma, so ids s1,s2 whose codes are C1 and C2
                        // give ",C1,C2". No matches give "".
                        retSys = retSys + "," + stanrd.Code;

                    }
                }


            }
            return retSys;
        }

        /// <summary>
        /// 通用标准维护 页面初始化 删除
        /// </summary>
        public string DelGeneralStandardSettingEdit(DataRow Row)
        {
            try
            {
                string Id = Row["SysStandId"].ToString();
                string sql = "";
                if (!string.IsNullOrEmpty(Id))
                {
                    Id = Id.Replace('‘', '\'').Replace('’', '\'');
                }
                // Soft-deletes every listed standard in one statement, with ids from SplitIdList
                // after the quote normalising above.
                sql = " update Tb_CP_SysStandard set IsDelete=1,DelTime=getdate(),DelUserId=@DelUserId where SysStandId in @Ids";

                // Uses PubConstant.PrivateConnectionString rather than the login connection used
                // by the point deletes.
                using (IDbConnection conn = new SqlConnection(PubConstant.PrivateConnectionString))
                {
                    conn.Execute(sql, new { DelUserId = bp.LoginUserCode, Ids = SplitIdList(Id) });
                }

            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            // Success here is an empty string, unlike the "true" of the point deletes; any other
            // value is an error message.
            return "";
        }



        /// <summary>
        /// 通用标准维护 修改状态
        /// </summary>
        public string updateIsUse(DataRow Row)
        {
            try
            {
                if (Row["SysStandId"].ToString() != "")
                {
                    string Id = Row["SysStandId"].ToString();
                    if (!string.IsNullOrEmpty(Id))
                    {
                        Id = Id.Replace('‘', '\'').Replace('’', '\'');
                    }
                    // Flips each row on its own: a null or 0 IsUse becomes 1 and anything else
                    // becomes 0. A mixed selection therefore swaps states rather than all ending
                    // up the same.
                    string sql = " update Tb_CP_SysStandard set IsUse=(case when ISNULL(IsUse,0)=0 then 1 else 0 end),OperationUser=@OperationUser,OperationDate=getdate() where SysStandId in @Ids";

                    using (IDbConnection conn = new SqlConnection(PubConstant.PrivateConnectionString))
                    {
                        conn.Execute(sql, new { OperationUser = bp.LoginUserCode, Ids = SplitIdList(Id) });
                    }
                }     
            }
            catch (Exception ex)
            {
                return ex.Message.ToString();
            }
            return "";
        }

        private static string[] SplitIdList(string idList)
        {
            // Treats null as empty, then trims spaces and single quotes from each piece and drops
            // blanks. For example " 'a', ,b' " gives ["a","b"].
            return (idList ?? "").Split(',')
                .Select(s => s.Trim().Trim('\''))
                .Where(s => s != "")
                .ToArray();
        }


        #endregion


    }
}
