/*
 * Server-side handlers for the equipment settings screens. They cover dictionary entries, systems
 * and ranks, parameter settings, and inspection standards with their details, spaces and space
 * details. Each public method takes one DataRow of request fields and returns a string. It either
 * builds SQL filter text or fills a shared model field with AppGlobal.FillModel before calling a
 * business object. The string returned is grid or list JSON, a next sort number, or a status such
 * as "true", "false", an error message or a procedure's first result cell. Paged lists go through
 * BaseGetData.GetList with the row's page and rows values, and most of them store the totals in
 * the shared PageCount and Counts fields. Deletes written here as SQL only set IsDelete=1, and
 * most reads skip such rows with ISNULL(IsDelete,0)=0.
 */
using DBComTables.Sys;
using ELBELIA.BLL;
using ELBELIA.BLL.Eq;
using ELBELIA.DBUtility;
using ELBELIA.Model;
using ELBELIA.Model.Eq;
using System;
using System.Data;
using System.Linq;
using System.Runtime.InteropServices;
using System.Web.UI;
namespace Libraries
{
    public partial class CsEquipment : PubInfo
    {
        /// <summary>
        /// Returns the organisations mapped to the current login user as tree JSON.
        /// </summary>
        private string GetOrganTreeByOrgan(DataRow Row)
        {
            string whereStr = string.Empty;

            TbSysOrgan Model = new TbSysOrgan();
            // The filter text begins with AND and reaches the rule through Model.SQLEx. It limits
            // OrganCode to codes that view_Sys_User_RoleData_Filter lists for LoginUserCode.
            whereStr += " AND OrganCode in ( select OrganCode from view_Sys_User_RoleData_Filter WHERE UserCode ='" + this.Bp.LoginUserCode + "' )  ";


            Model.SQLEx = whereStr;
            BusinessRule.TWBusinRule Rule = new BusinessRule.TWBusinRule(this.Bp.LoginSQLConnStr);

            // Model is passed by ref, so the rule may change it. Only the returned table is used
            // here.
            DataTable ds = Rule.Sys_Organ_Base_Filter(ref Model);

            EasyUiTree tree = new EasyUiTree();
            // OrganCode is the node key, OrganName its label and PrentOrganCode the parent link. A
            // row whose parent code matches another row's OrganCode is nested under it.
            string str = tree.GetTreeJsonByTable(ds, "OrganCode", "OrganName", "PrentOrganCode", "", "OrganCode,PrentOrganCode");

            return str;
        }

        /// <summary>
        /// Lists roles that have no department code, filtered by name and paged. The totals go to
        /// the locals pageCount and counts, not to the shared PageCount and Counts fields.
        /// </summary>
        private string GetCommRoleList(DataRow Row)
        {
            int pageCount, counts;

            // isnull(DepCode,'')='' matches both NULL and empty DepCode.
            string strWhere = " and isnull(DepCode,'') = ''";


            // RoleName must be a column of the row. It is trimmed, quote-escaped and wrapped in %
            // on both sides, so an empty name matches every role. Because only quotes are escaped,
            // % or _ typed by the user still act as LIKE wildcards.
            strWhere = strWhere + " And RoleName like '%" + SqlText(Row["RoleName"].ToString().Trim()) + "%'";


            // The page and rows columns must exist and hold numbers. A missing column throws, and
            // empty text makes Convert.ToInt32 throw a FormatException.
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out pageCount, out counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "RoleCode", 0, "view_Sys_Role_Filter", "RoleCode");
            string str = ELBELIA.DBUtility.JSONHelper.ToEasyUiGrid(ds);

            return str;
        }



        /// <summary>
        /// Paged dictionary grid, with optional exact DType and partial Name filters.
        /// </summary>
        public string GetDictionaryList(DataRow Row)
        {
            // Undeleted entries only. Entries whose DType is 巡查频次 never appear in this list,
            // whatever DType is asked for.
            string whereStr = " AND ISNULL(IsDelete,0)=0 and DType<>'巡查频次' ";



            // Each filter is used only when its column exists and is non-empty, so a request
            // without either lists all other entries.
            if ((Row.Table.Columns.Contains("DType")) && !string.IsNullOrEmpty(Row["DType"].ToString()))
            {
                whereStr = whereStr + " And DType='" + SqlText(Row["DType"].ToString()) + "'";
            }
            if ((Row.Table.Columns.Contains("Name")) && !string.IsNullOrEmpty(Row["Name"].ToString()))
            {
                whereStr = whereStr + " and Name LIKE '%" + SqlText(Row["Name"].ToString()) + "%'";
            }


            string tablename = "Tb_Eq_Dictionary";
            // Sorted by "DType,Sort" with 1 as the order argument, where the other grids in this
            // file pass 0. The totals are written to the shared PageCount and Counts.
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out this.PageCount, out this.Counts, whereStr.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "DType,Sort", 1, tablename, "Id");
            string str = ELBELIA.DBUtility.JSONHelper.ToEasyUiGrid(ds);

            return str;
        }


        /// <summary>
        /// Inserts or updates M_Dictionary. It returns an empty string on success and the
        /// duplicate-name message when another undeleted entry of the same DType already has this
        /// Name.
        /// </summary>
        public string SaveDictionary(DataRow Row)
        {
            string str = "";
            AppGlobal.FillModel(Row, M_Dictionary);
            // The duplicate key is Name plus DType, so "Pump" may appear once under each DType but
            // only once within a DType.
            string whereStr_Same = "Name='" + SqlText(M_Dictionary.Name) + "' and DType='" + SqlText(M_Dictionary.DType) + "' and ISNULL(ISDELETE,0)=0 ";
            DataTable SameDT = new DataTable();
            // OpType must be a column. Any value other than exactly "insert" takes the update
            // path.
            if (Row["OpType"].ToString() == "insert")
            {
                SameDT = B_Dictionary.GetList(whereStr_Same).Tables[0];
                if (SameDT.Rows.Count > 0)
                {
                    return str = "同类型的字典名称不能重复！";
                }
                else
                {
                    // Inserts get a fresh GUID string as Id. Any Id sent with the row is
                    // overwritten.
                    M_Dictionary.Id = Guid.NewGuid().ToString();
                    B_Dictionary.Add(M_Dictionary);
                }
            }
            else
            {
                // The update check excludes this entry's own Id, so renaming an entry to its
                // current name does not count as a duplicate.
                whereStr_Same = "Name='" + SqlText(M_Dictionary.Name) + "' and DType='" + SqlText(M_Dictionary.DType) + "' AND Id !='" + SqlText(M_Dictionary.Id) + "' and ISNULL(ISDELETE,0)=0 ";
                SameDT = B_Dictionary.GetList(whereStr_Same).Tables[0];
                if (SameDT.Rows.Count > 0)
                {
                    // The query already excludes this Id, so a returned row normally differs and
                    // the message is returned. The update here runs only when the first row's Id
                    // equals this one ignoring case.
                    if (!string.Equals(SameDT.Rows[0]["Id"].ToString(), M_Dictionary.Id, StringComparison.OrdinalIgnoreCase))
                    {
                        return str = "同类型的字典名称不能重复！";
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
            // An empty str means the insert or update went through.
            return str;
        }



        //删除字典
        public string DelDictionary(DataRow Row)
        {
            try
            {
                // Marks the entry deleted only when a non-empty Id is given. Without one, nothing
                // runs and "true" is still returned.
                if ((Row.Table.Columns.Contains("Id")) && (!string.IsNullOrEmpty(Row["Id"].ToString())))
                {
                    string DeleteInfoSQlStr = " update Tb_Eq_Dictionary set IsDelete=1 where id ='" + SqlText(Row["Id"].ToString()) + "' ";
                    new DbHelperSQLP(this.bp.LoginSQLConnStr).ExecuteSql(DeleteInfoSQlStr);
                }
            }
            catch (Exception ex1)
            {
                // Any exception from the update comes back as its message instead of "true", so
                // callers should compare the result with "true".
                return ex1.Message.ToString();
            }
            return "true";
        }

        /// <summary>
        /// Returns the next free Sort value for the table chosen by Type, as max(Sort)+1 over
        /// undeleted rows. For example, stored Sorts 1, 2 and 5 give "6", and no rows gives "1".
        /// </summary>
        public string GetMaxSort(DataRow Row)
        {
            string err = "";
            string id = "";
            // id stays empty when ID is missing. The queries scoped by a parent then compare
            // against '' and usually return "1".
            if (Row.Table.Columns.Contains("ID") && Row["ID"].ToString() != "")
            {
                id = SqlText(Row["ID"].ToString());
            }

            DataTable ds = new DataTable();
            // A missing or empty Type, or one not listed below, runs no query, and the method
            // returns "".
            if (Row.Table.Columns.Contains("Type") && Row["Type"].ToString() != "")
            {
                switch (Row["Type"].ToString().Trim())
                {
                    case "InspectionStandard":
                        // Standards are numbered per RankId, while details are numbered per parent
                        // standard id.
                        ds = DbHelperSQL.Query("SELECT (isnull(max(Sort),0)+1) as Sort FROM Tb_Eq_InspectionStandard WHERE ISNULL(ISDELETE,0)=0 AND RankId='" + id + "'").Tables[0];
                        break;
                    case "InspectionStandardSpace":
                        // The two *Space standard tables are numbered across the whole table, with
                        // no parent filter. These queries use DbHelperSQL.Query and not the login
                        // connection string.
                        ds = DbHelperSQL.Query("SELECT (isnull(max(Sort),0)+1) as Sort FROM Tb_Eq_InspectionStandard_Space WHERE ISNULL(ISDELETE,0)=0").Tables[0];
                        break;
                    case "InspectionStandardDetail":
                        ds = DbHelperSQL.Query("SELECT (isnull(max(Sort),0)+1) as Sort FROM Tb_Eq_InspectionStandardDetail WHERE ISNULL(ISDELETE,0)=0 AND InspectionStandardId='" + id + "' ").Tables[0];
                        break;
                    case "InspectionStandardDetailSpace":
                        ds = DbHelperSQL.Query("SELECT (isnull(max(Sort),0)+1) as Sort FROM Tb_Eq_InspectionStandardDetail_Space WHERE ISNULL(ISDELETE,0)=0 AND InspectionStandardId='" + id + "' ").Tables[0];
                        break;
                    case "MaintenanceStandard":
                        ds = DbHelperSQL.Query("SELECT (isnull(max(Sort),0)+1) as Sort FROM Tb_Eq_MaintenanceStandard WHERE ISNULL(ISDELETE,0)=0 AND RankId='" + id + "'").Tables[0];
                        break;
                    case "MaintenanceStandardSpace":
                        ds = DbHelperSQL.Query("SELECT (isnull(max(Sort),0)+1) as Sort FROM Tb_Eq_MaintenanceStandard_Space WHERE ISNULL(ISDELETE,0)=0").Tables[0];
                        break;
                    case "MaintenanceStandardDetail":
                        ds = DbHelperSQL.Query("SELECT (isnull(max(Sort),0)+1) as Sort FROM Tb_Eq_MaintenanceStandardDetail WHERE ISNULL(ISDELETE,0)=0 AND MaintenanceStandardId='" + id + "' ").Tables[0];
                        break;
                    case "MaintenanceStandardDetailSpace":
                        ds = DbHelperSQL.Query("SELECT (isnull(max(Sort),0)+1) as Sort FROM Tb_Eq_MaintenanceStandardDetail_Space WHERE ISNULL(ISDELETE,0)=0 AND MaintenanceStandardId='" + id + "' ").Tables[0];
                        break;
                }
                // An aggregate query always yields one row. The check matters only when no case
                // matched and ds is still the empty new DataTable.
                if (ds.Rows.Count > 0)
                {
                    err = ds.Rows[0]["Sort"].ToString();
                }
            }


            // err carries the result, either the number as text or "".
            return err;

        }

        //绑定字典
        public string BindDictionary(DataRow Row)
        {
            // Returns all matching undeleted dictionary entries, unpaged, ordered by Sort, as a
            // plain JSON array with no total.
            string strSql = @"SELECT ID,DType,Name,Code,Sort,IsDelete FROM Tb_Eq_Dictionary Where 1=1 ";

            // Help.GetSqlParamSplicing appends conditions for DType (compared with "=") and for ID
            // and Name (compared with "StringIn"), taken from the row. Where 1=1 gives the
            // appended conditions a base, and the next line likewise starts with AND.
            strSql += Help.GetSqlParamSplicing(Row, new string[,] { { "DType", "=" }, { "ID", "StringIn" }, { "Name", "StringIn" } });
            strSql += "  AND ISNULL(IsDelete,0)=0 Order by Sort";

            // This query uses the login connection string.
            DataTable DT = new ELBELIA.DBUtility.DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
            return JSONHelper.FromDataTable(DT);
        }

        /// <summary>
        /// Returns undeleted ranks and systems from View_Tb_Eq_Rank_SystemName as tree JSON,
        /// ordered by Sort.
        /// </summary>
        public string GetRankEasyUiTree(DataRow Row)
        {
            string filter = "";
            if (Row.Table.Columns.Contains("SystemID") && !string.IsNullOrEmpty(Row["SystemID"].ToString()))
            {
                // A row matches when any [value] that dbo.funSplit returns from its
                // comma-separated SystemId or RankId column occurs inside the passed SystemID
                // text. For example, passing "S1,S2" keeps a row whose SystemId is "S2". Since
                // CHARINDEX tests for a substring, a value "S" would match too.
                filter = " AND ( EXISTS (SELECT [value] FROM dbo.funSplit (SystemId, ',') where charindex([value], '" + SqlText(Row["SystemID"].ToString()) + "')> 0) or EXISTS (SELECT[value] FROM dbo.funSplit(RankId, ',') where charindex([value], '" + SqlText(Row["SystemID"].ToString()) + "')> 0)) ";
            }

            string strSql = @"select * from View_Tb_Eq_Rank_SystemName where ISNULL(IsDelete,0)=0 " + filter + " Order by Sort ASC";
            System.Data.DataTable ds = new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).Query(strSql).Tables[0];

            EasyUiTree tree = new EasyUiTree();
            // RankId is the node key, RankName the label and ParentId the parent link.
            string strr = tree.GetTreeJsonByTable(ds, "RankId", "RankName", "ParentId", "", "RankId,SystemId,Sort,RankName,RankCode,IsMeasurement,IsFireFightingEquipment,Remark,SystemName");

            return strr;
        }

        //保存系统
        public string SaveRank(DataRow Row)
        {
            try
            {
                // ModelRank is a shared field, refilled from the row on every call.
                AppGlobal.FillModel(Row, ModelRank);

                // Inserts get a new GUID RankId plus AddUserId and AddTime. Updates keep the
                // RankId from the row and set OperationUserId and OperationTime instead.
                if (Row["OpType"].ToString() == "insert")
                {
                    ModelRank.AddUserId = this.bp.LoginUserCode;
                    ModelRank.AddTime = DateTime.Now;
                    ModelRank.RankId = Guid.NewGuid().ToString();
                    BllRank.Add(ModelRank);
                }
                else
                {
                    ModelRank.OperationTime = DateTime.Now;
                    ModelRank.OperationUserId = this.bp.LoginUserCode;
                    BllRank.Update(ModelRank);
                }
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
            // On success the caller gets "true&" followed by the RankId, e.g. "true&" plus a new
            // GUID after an insert, so the id can be split off at '&'. Failures return the bare
            // exception message.
            return "true&" + ModelRank.RankId;
        }

        //删除系统
        public string DelRank(DataRow Row)
        {
            try
            {
                // Only the row with this RankId is marked deleted, with DelUserId and DelTime.
                // Rows whose ParentId points to it are not changed here.
                string DeleteInfoSQlStr = "UPDATE Tb_Eq_Rank set IsDelete=1,DelUserId='" + this.bp.LoginUserCode + "',DelTime=getdate() where RankId='" + SqlText(Row["RankId"].ToString()) + "'";
                new DbHelperSQLP(this.bp.LoginSQLConnStr).ExecuteSql(DeleteInfoSQlStr);
            }
            catch (Exception ex1)
            {
                return ex1.Message;
            }
            return "true";
           
        }

        

        

        /// <summary>
        /// Pages through Tb_Eq_Rank rows that have no SystemId, the entries GetRankEasyUiTree shows
        /// as top-level systems.
        /// </summary>
        public string GetSystem(DataRow Row)
        {
            string DataInfo = "";


            // ISNULL(SystemId,'')='' treats NULL and empty SystemId alike.
            string whereStr = " AND ISNULL(IsDelete,0)=0 and ISNULL(SystemId,'')=''";

            if (Row.Table.Columns.Contains("SpaceId") && !string.IsNullOrEmpty(Row["SpaceId"].ToString()))
            {
                // With a SpaceId, only systems whose RankId occurs inside that space's SystemId
                // text are kept. If no space has that id, the subquery yields NULL, CHARINDEX
                // returns NULL and no rows come back.
                whereStr = whereStr + " AND CHARINDEX(RankId,(SELECT TOP 1 SystemId FROM Tb_EQ_Space WHERE SpaceId = '" + SqlText(Row["SpaceId"].ToString()) + "'))>0";
            }

            // Sorted by Sort with order argument 0. The totals go to the shared PageCount and
            // Counts.
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out this.PageCount, out this.Counts, whereStr.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, "Tb_Eq_Rank", "RankId");
            DataInfo = ELBELIA.DBUtility.JSONHelper.ToEasyUiGrid(ds);


            return DataInfo;
        }

        /// <summary>
        /// Pages through rank rows that have a ParentId, optionally limited to one SystemId by
        /// exact match.
        /// </summary>
        public string GetRankList(DataRow Row)
        {
            string DataInfo = "";


            // ParentId != '' after ISNULL excludes both NULL and empty parents, so the systems
            // listed by GetSystem are left out.
            string whereStr = " AND ISNULL(IsDelete,0)=0 AND ISNULL(ParentId,'') != ''";

            if (Row.Table.Columns.Contains("SystemId") && !string.IsNullOrEmpty(Row["SystemId"].ToString()))
            {
                whereStr = whereStr + " AND SystemId ='" + SqlText(Row["SystemId"].ToString()) + "'";
            }
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out this.PageCount, out this.Counts, whereStr.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, "View_Tb_Eq_Rank_SystemName", "RankId");
            DataInfo = ELBELIA.DBUtility.JSONHelper.ToEasyUiGrid(ds);


            return DataInfo;
        }



        //系统参数设置：保存参数设置
        public string SaveParameterSetting(DataRow Row)
        {
            // Json, SystemId, RankId and Remark must all be columns of the row. Json is turned
            // into a DataTable that goes to the procedure as @dt.
            string strJson = Row["Json"].ToString();//参数
            DataTable dt = JSONHelper.JsonToDataTable(strJson);

            // A SqlParameter whose value is a DataTable is sent as a structured table-valued
            // parameter, so the columns of the converted Json must fit what the procedure expects.
            System.Data.SqlClient.SqlParameter[] parms = new System.Data.SqlClient.SqlParameter[] {
                new System.Data.SqlClient.SqlParameter("@dt", dt),
                new System.Data.SqlClient.SqlParameter("@SystemId", Row["SystemId"].ToString()),
                new System.Data.SqlClient.SqlParameter("@RankId", Row["RankId"].ToString()),
                new System.Data.SqlClient.SqlParameter("@Remark", Row["Remark"].ToString()),
                new System.Data.SqlClient.SqlParameter("@UserCode", this.bp.LoginUserCode)
            };


            // Runs on PubConstant.PrivateConnectionString, not the login connection. The first
            // cell of the first result table is returned, so a procedure that returns no result
            // set makes this line throw.
            string str = new ELBELIA.DBUtility.DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).RunProcedure("Proc_Eq_SaveParameterSetting", parms, "ds").Tables[0].Rows[0][0].ToString();


            return str;
        }

        //系统参数设置：按系统获取参数设置列表
        public string GetParameterSettingList(DataRow Row)
        {
            // Grid of undeleted parameter settings, optionally filtered by system and rank. The
            // preset empty-grid JSON is always replaced by the query result.
            string DataInfo = "{\"total\":0,\"rows\":[]}";

            string whereStr = " AND ISNULL(IsDelete,0)=0";

            if ((Row.Table.Columns.Contains("SystemId")) && (!string.IsNullOrEmpty(Row["SystemId"].ToString())))
            {
                // CHARINDEX(SystemId, passed) keeps rows whose own SystemId occurs inside the
                // passed text. A list such as "S1,S2" therefore matches rows of either system.
                whereStr = whereStr + " AND CHARINDEX(SystemId,'" + SqlText(Row["SystemId"].ToString()) + "')>0";
            }
            if ((Row.Table.Columns.Contains("RankId")) && (!string.IsNullOrEmpty(Row["RankId"].ToString())))
            {
                whereStr = whereStr + " AND CHARINDEX(RankId,'" + SqlText(Row["RankId"].ToString()) + "')>0";
            }
            string tablename = "View_Eq_ParameterSettingList";
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out this.PageCount, out this.Counts, whereStr.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "RankId", 1, tablename, "RankId");
            DataInfo = ELBELIA.DBUtility.JSONHelper.ToEasyUiGrid(ds);

            return DataInfo;
        }


        /// <summary>
        /// 获取系统参数设置明细
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string GetParameterDetail(DataRow Row)
        {
            // Returns every parameter setting row of one system and rank, in Sort order.
            string DataInfo = "{\"total\":0,\"rows\":[]}";

            string whereStr = " AND ISNULL(IsDelete,0)=0";

            if ((Row.Table.Columns.Contains("SystemId")) && (!string.IsNullOrEmpty(Row["SystemId"].ToString())))
            {
                whereStr = whereStr + " AND CHARINDEX(SystemId,'" + SqlText(Row["SystemId"].ToString()) + "')>0";
            }
            else
            {
                // Without a SystemId, AND 1=0 forces an empty result instead of listing every
                // system's settings. The RankId check below does the same.
                whereStr += " AND 1=0";
            }
            if ((Row.Table.Columns.Contains("RankId")) && (!string.IsNullOrEmpty(Row["RankId"].ToString())))
            {
                whereStr = whereStr + " AND CHARINDEX(RankId,'" + SqlText(Row["RankId"].ToString()) + "')>0";
            }
            else
            {
                whereStr += " AND 1=0";
            }
            string tablename = "Tb_Eq_ParameterSetting";
            // Page 1 with int.MaxValue rows returns all matches in one page, so the row's page and
            // rows values are not read here.
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out this.PageCount, out this.Counts, whereStr.ToString(), 1, int.MaxValue, "Sort", 0, tablename, "Sort");
            DataInfo = ELBELIA.DBUtility.JSONHelper.ToEasyUiGrid(ds);

            return DataInfo;
        }


        //删除参数设置
        public string DelParameterSetting(DataRow Row)
        {
            // SystemId and RankId must be columns of the row. The deletion itself happens in
            // Proc_Eq_DelParameterSetting.
            System.Data.SqlClient.SqlParameter[] parms = new System.Data.SqlClient.SqlParameter[] {
                new System.Data.SqlClient.SqlParameter("@SystemId", Row["SystemId"].ToString()),
                new System.Data.SqlClient.SqlParameter("@RankId", Row["RankId"].ToString()),
                new System.Data.SqlClient.SqlParameter("@UserCode", this.bp.LoginUserCode)
            };


            // As with saving, the private connection string is used and the first cell of the
            // first result table is returned.
            string str = new ELBELIA.DBUtility.DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).RunProcedure("Proc_Eq_DelParameterSetting", parms, "ds").Tables[0].Rows[0][0].ToString();


            return str;
        }

        /// <summary>
        /// 检查系统参数
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string CheckParameterSetting(DataRow Row)
        {
            string strSql = "";

            string str = "";
            // Counts undeleted parameter settings for one RankId and returns the count as text, so
            // "0" means the rank has none.
            strSql = "SELECT COUNT(1) FROM dbo.Tb_Eq_ParameterSetting WHERE RankId='" + SqlText(Row["RankId"].ToString()) + "' AND ISNULL(IsDelete,0)=0";
            str = new ELBELIA.DBUtility.DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).Query(strSql).Tables[0].Rows[0][0].ToString();

            return str;
        }









        //设备巡检：巡检标准列表-读
        public string GetInspectionStandardList(DataRow Row)
        {
            string DataInfo = "";

            string whereStr = " and ISNULL(IsDelete,0)=0 ";


            if ((Row.Table.Columns.Contains("RankId")) && (!string.IsNullOrEmpty(Row["RankId"].ToString())))
            {
                // The RankId filter is applied only when present. Its text is trimmed and passed
                // through AppGlobal.StrToStr, not SqlText.
                whereStr = whereStr + " AND RankId = '" + AppGlobal.StrToStr(Row["RankId"].ToString().Trim()) + "'";
            }


            string tablename = "View_Tb_Eq_InspectionStandard_Filter";
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out this.PageCount, out this.Counts, whereStr.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, tablename, "Id");
            DataInfo = ELBELIA.DBUtility.JSONHelper.ToEasyUiGrid(ds);

            return DataInfo;
        }

        //设备巡检：巡检标准列表根据编号取得一条-读
        public string GetInspectionStandardById(DataRow Row)
        {
            string databack = "";
            string whereStr = "";
            // With no Id, whereStr stays empty and the query still runs.
            if ((Row.Table.Columns.Contains("Id")) && (!string.IsNullOrEmpty(Row["Id"].ToString())))
            {
                whereStr = whereStr + " AND Id = '" + AppGlobal.StrToStr(Row["Id"].ToString().Trim()) + "'";
            }
            string tablename = "View_Tb_Eq_InspectionStandard_Filter";
            // Page 1 with page size 1 returns at most one row, the first in Sort order that
            // matches. FromDataTable gives a JSON array, not a grid object.
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out this.PageCount, out this.Counts, whereStr.ToString(), 1, 1, "Sort", 0, tablename, "Id");
            databack = ELBELIA.DBUtility.JSONHelper.FromDataTable(ds.Tables[0]);
            return databack;
        }

        //设备巡检：巡检标准-保存   
        public string SaveInspectionStandard(DataRow Row)
        {
            // ModelInspectionStandard is a shared field refilled from the row. There is no try
            // block here, so a failing Add or Update throws to the caller instead of returning a
            // message.
            AppGlobal.FillModel(Row, ModelInspectionStandard);
            if (Row["OpType"].ToString() == "insert")
            {
                // Inserts replace any sent Id with a new GUID and stamp AddTime and AddUserId.
                // Updates stamp OperationTime and OperationUserId.
                ModelInspectionStandard.Id = Guid.NewGuid().ToString();
                ModelInspectionStandard.AddTime = DateTime.Now;
                ModelInspectionStandard.AddUserId = this.bp.LoginUserCode;
                BllInspectionStandard.Add(ModelInspectionStandard);
            }
            else
            {
                ModelInspectionStandard.OperationTime = DateTime.Now;
                ModelInspectionStandard.OperationUserId = this.bp.LoginUserCode;
                BllInspectionStandard.Update(ModelInspectionStandard);
            }
            return "true";
        }
        //设备巡检：巡检标准-删除 
        public string DelInspectionStandard(DataRow Row)
        {
            try
            {
                string IdList = "";
                // Missing or empty IdList runs nothing and still returns "true".
                if ((Row.Table.Columns.Contains("IdList")) && (!string.IsNullOrEmpty(Row["IdList"].ToString())))
                {
                    IdList = Row["IdList"].ToString();
                    if (IdList.Length > 0)
                    {
                        // Typographic single quotes are turned into plain ones so SqlInList sees
                        // quoted items. For example, ‘a’,‘b’ becomes 'a','b'.
                        IdList = IdList.Replace('‘', '\''); IdList = IdList.Replace('’', '\'');
                        // Marks every listed standard deleted with the user and time. Details that
                        // belong to these standards are not touched by this statement.
                        string DeleteInfoSQlStr = " update Tb_EQ_InspectionStandard set IsDelete=1,DelUserId='" + this.bp.LoginUserCode + "',DelTime=getdate() where id in(" + SqlInList(IdList) + ") ";
                        new ELBELIA.DBUtility.DbHelperSQLP(this.bp.LoginSQLConnStr).ExecuteSql(DeleteInfoSQlStr);
                    }
                }
            }
            catch (Exception ex1)
            {
                return ex1.Message.ToString();
            }
            return "true";
        }


        //设备巡检：巡检标准详细列表-读
        public string GetInspectionStandardDetailList(DataRow Row)
        {
            string DataInfo = "";


            string whereStr = " and ISNULL(IsDelete,0)=0 ";

            // Details are scoped to one parent standard only when InspectionStandardId is given;
            // otherwise all undeleted details are paged.
            if ((Row.Table.Columns.Contains("InspectionStandardId")) && (!string.IsNullOrEmpty(Row["InspectionStandardId"].ToString())))
            {
                whereStr = whereStr + " AND InspectionStandardId = '" + AppGlobal.StrToStr(Row["InspectionStandardId"].ToString().Trim()) + "'";
            }


            string tablename = "View_Tb_Eq_InspectionStandardDetail_Filter";
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out this.PageCount, out this.Counts, whereStr.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, tablename, "DetailId");
            DataInfo = ELBELIA.DBUtility.JSONHelper.ToEasyUiGrid(ds);

            return DataInfo;
        }

        //设备巡检：巡检标准详细列表根据编号取得一条-读
        public string GetInspectionStandardDetailById(DataRow Row)
        {
            string databack = "";
            string whereStr = "";
            if ((Row.Table.Columns.Contains("DetailId")) && (!string.IsNullOrEmpty(Row["DetailId"].ToString())))
            {
                whereStr = whereStr + " AND DetailId = '" + AppGlobal.StrToStr(Row["DetailId"].ToString().Trim()) + "'";
            }
            string tablename = "View_Tb_Eq_InspectionStandardDetail_Filter";
            // Same single-row lookup as GetInspectionStandardById, keyed by DetailId.
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out this.PageCount, out this.Counts, whereStr.ToString(), 1, 1, "Sort", 0, tablename, "DetailId");
            databack = ELBELIA.DBUtility.JSONHelper.FromDataTable(ds.Tables[0]);
            return databack;
        }

        //设备巡检：巡检标准详细-保存
        public string SaveInspectionStandardDetail(DataRow Row)
        {
            // Same insert and update flow as SaveInspectionStandard, with DetailId as the
            // generated key.
            AppGlobal.FillModel(Row, ModelInspectionStandardDetail);

            if (Row["OpType"].ToString() == "insert")
            {
                ModelInspectionStandardDetail.DetailId = Guid.NewGuid().ToString();
                ModelInspectionStandardDetail.AddTime = DateTime.Now;
                ModelInspectionStandardDetail.AddUserId = this.bp.LoginUserCode;
                BllInspectionStandardDetail.Add(ModelInspectionStandardDetail);

            }
            else
            {
                ModelInspectionStandardDetail.OperationTime = DateTime.Now;
                ModelInspectionStandardDetail.OperationUserId = this.bp.LoginUserCode;
                BllInspectionStandardDetail.Update(ModelInspectionStandardDetail);
            }
            return "true";

        }
        //设备巡检：巡检标准详细-删除 
        public string DelInspectionStandardDetail(DataRow Row)
        {
            try
            {
                string IdList = "";
                if ((Row.Table.Columns.Contains("IdList")) && (!string.IsNullOrEmpty(Row["IdList"].ToString())))
                {
                    IdList = Row["IdList"].ToString();
                    if (IdList.Length > 0)
                    {
                        // Same quote handling as DelInspectionStandard. The list is matched
                        // against DetailId.
                        IdList = IdList.Replace('‘', '\''); IdList = IdList.Replace('’', '\'');


                        string DeleteInfoSQlStr = " update Tb_EQ_InspectionStandardDetail set IsDelete=1,DelUserId='" + this.bp.LoginUserCode + "',DelTime=getdate() where DetailId in(" + SqlInList(IdList) + ") ";
                        new ELBELIA.DBUtility.DbHelperSQLP(this.bp.LoginSQLConnStr).ExecuteSql(DeleteInfoSQlStr);

                    }
                }
            }
            catch (Exception ex1)
            {
                return ex1.Message.ToString();
            }
            return "true";
        }







        //设备巡检：系统空间
        public string GetSysSpace(DataRow Row)
        {
            string DataInfo = "";


            string whereStr = " AND ISNULL(IsDelete,0)=0";



            string tablename = "Tb_Eq_InspectionStandard_Space";
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out this.PageCount, out this.Counts, whereStr.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, tablename, "Id");
            // The query is paged, but only the page's rows are returned as a JSON array, without
            // the total that ToEasyUiGrid would add.
            DataInfo = ELBELIA.DBUtility.JSONHelper.FromDataTable(ds.Tables[0]);

            return DataInfo;
        }


        //设备巡检：巡检标准空间列表-读
        public string GetInspectionStandardSpaceList(DataRow Row)
        {
            // Lists every undeleted standard space, paged; no filter from the row is applied.
            string DataInfo = "";


            string whereStr = " and ISNULL(IsDelete,0)=0 ";


            string tablename = "View_Tb_Eq_InspectionStandard_Space_Filter";
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out this.PageCount, out this.Counts, whereStr.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, tablename, "Id");
            DataInfo = ELBELIA.DBUtility.JSONHelper.ToEasyUiGrid(ds);

            return DataInfo;
        }

        //设备巡检：巡检标准空间列表根据编号取得一条-读
        public string GetInspectionStandardSpaceById(DataRow Row)
        {
            string databack = "";
            string whereStr = "";
            if ((Row.Table.Columns.Contains("Id")) && (!string.IsNullOrEmpty(Row["Id"].ToString())))
            {
                whereStr = whereStr + " AND Id = '" + AppGlobal.StrToStr(Row["Id"].ToString().Trim()) + "'";
            }
            string tablename = "View_Tb_Eq_InspectionStandard_Space_Filter";
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out this.PageCount, out this.Counts, whereStr.ToString(), 1, 1, "Sort", 0, tablename, "Id");
            databack = ELBELIA.DBUtility.JSONHelper.FromDataTable(ds.Tables[0]);
            return databack;
        }

        //设备巡检：巡检标准空间-保存   
        public string SaveInspectionStandardSpace(DataRow Row)
        {
            // Saves a standard space after a duplicate check on SpaceName plus InspectionTypeId.
            // It returns "false" when a matching undeleted row is counted and "true" after saving.
            AppGlobal.FillModel(Row, ModelInspectionStandard_Space);

            string whereStr = "";
            string CountNum = "";


            if (Row["OpType"].ToString() == "insert")
            {
                // COUNT(1) always returns one row, so Rows[0][0] is safe to read here and holds
                // the count as text.
                whereStr = "SELECT COUNT(1) FROM Tb_Eq_InspectionStandard_Space WHERE ISNULL(IsDelete,0)=0 AND SpaceName='" + SqlText(ModelInspectionStandard_Space.SpaceName) + "' AND InspectionTypeId='" + SqlText(ModelInspectionStandard_Space.InspectionTypeId) + "'";
                CountNum = new ELBELIA.DBUtility.DbHelperSQLP(this.bp.LoginSQLConnStr).Query(whereStr).Tables[0].Rows[0][0].ToString();
                // Only a count of exactly "1" stops the save.
                if (CountNum == "1")
                {
                    return "false";
                }

                ModelInspectionStandard_Space.Id = Guid.NewGuid().ToString();
                ModelInspectionStandard_Space.AddTime = DateTime.Now;
                ModelInspectionStandard_Space.AddUserId = this.bp.LoginUserCode;
                BllInspectionStandard_Space.Add(ModelInspectionStandard_Space);

            }
            else
            {
                // The update check excludes the space's own Id, so saving a space with unchanged
                // name and type is not a conflict.
                whereStr = "SELECT COUNT(1) FROM Tb_Eq_InspectionStandard_Space WHERE ISNULL(IsDelete,0)=0 AND SpaceName='" + SqlText(ModelInspectionStandard_Space.SpaceName) + "' AND InspectionTypeId='" + SqlText(ModelInspectionStandard_Space.InspectionTypeId) + "' AND Id<>'" + SqlText(ModelInspectionStandard_Space.Id) + "'";
                CountNum = new ELBELIA.DBUtility.DbHelperSQLP(this.bp.LoginSQLConnStr).Query(whereStr).Tables[0].Rows[0][0].ToString();
                if (CountNum == "1")
                {
                    return "false";
                }



                ModelInspectionStandard_Space.OperationTime = DateTime.Now;
                ModelInspectionStandard_Space.OperationUserId = this.bp.LoginUserCode;
                BllInspectionStandard_Space.Update(ModelInspectionStandard_Space);
            }
            return "true";
        }


        //设备巡检：巡检标准空间---是否可以删除
        public string CanDelInspectionStandardSpace(DataRow Row)
        {
            
            try
            {
                string IdList = "";
                if ((Row.Table.Columns.Contains("IdList")) && (!string.IsNullOrEmpty(Row["IdList"].ToString())))
                {
                    IdList = Row["IdList"].ToString();
                    if (IdList.Length > 0)
                    {
                        IdList = IdList.Replace('‘', '\''); IdList = IdList.Replace('’', '\'');


                        //检查待删除的系统空间是否仍被空间引用
                        string CheckNewDeleteSql = "SELECT COUNT(1) FROM dbo.Tb_Eq_Space WHERE ISNULL(IsDelete,0)=0 AND SysSpaceId IN (" + SqlInList(IdList) + ") ";
                        // Counts undeleted Tb_Eq_Space rows whose SysSpaceId is in the list. A
                        // count of "0" means none of them refer to these standard spaces.
                        string result = new ELBELIA.DBUtility.DbHelperSQLP(this.bp.LoginSQLConnStr).Query(CheckNewDeleteSql).Tables[0].Rows[0][0].ToString();
                        // "true" means the spaces may be removed. DelInspectionStandardSpace does
                        // not run this check itself, so callers that need it call this method
                        // first.
                        if (result == "0")
                        {
                            return "true";
                        }
                      

                    }
                }
            }
            catch (Exception ex1)
            {
                return ex1.Message.ToString();
            }
            // Reached when references exist or no IdList was given, so both cases answer "false".
            return "false";
        }


        //设备巡检：巡检标准空间-删除 
        public string DelInspectionStandardSpace(DataRow Row)
        {
            try
            {
                string IdList = "";
                if ((Row.Table.Columns.Contains("IdList")) && (!string.IsNullOrEmpty(Row["IdList"].ToString())))
                {
                    IdList = Row["IdList"].ToString();
                    if (IdList.Length > 0)
                    {
                        IdList = IdList.Replace('‘', '\''); IdList = IdList.Replace('’', '\'');


                        // The list is matched against SpaceName, not Id, so it must hold space
                        // names. Every undeleted row with a listed name is marked, whatever its
                        // InspectionTypeId.
                        string DeleteInfoSQlStr = " update Tb_Eq_InspectionStandard_Space set IsDelete=1,DelUserId='" + this.bp.LoginUserCode + "',DelTime=getdate() where SpaceName in(" + SqlInList(IdList) + ") and ISNULL(IsDelete,0)=0";
                        new ELBELIA.DBUtility.DbHelperSQLP(this.bp.LoginSQLConnStr).ExecuteSql(DeleteInfoSQlStr);

                    }
                }
            }
            catch (Exception ex1)
            {
                return ex1.Message.ToString();
            }
            return "true";
        }




        //设备巡检：巡检标准空间详细列表-读
        public string GetInspectionStandardDetailSpaceList(DataRow Row)
        {
            string DataInfo = "";


            string whereStr = " and ISNULL(IsDelete,0)=0 ";

            // Details are limited to one parent standard only when InspectionStandardId is
            // present.
            if ((Row.Table.Columns.Contains("InspectionStandardId")) && (!string.IsNullOrEmpty(Row["InspectionStandardId"].ToString())))
            {
                whereStr = whereStr + " AND InspectionStandardId = '" + AppGlobal.StrToStr(Row["InspectionStandardId"].ToString().Trim()) + "'";
            }


            string tablename = "View_Tb_Eq_InspectionStandardDetail_Space_Filter";
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out this.PageCount, out this.Counts, whereStr.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Sort", 0, tablename, "DetailId");
            DataInfo = ELBELIA.DBUtility.JSONHelper.ToEasyUiGrid(ds);

            return DataInfo;
        }

        //设备巡检：巡检标准空间详细列表根据编号取得一条-读
        public string GetInspectionStandardDetailSpaceById(DataRow Row)
        {
            string databack = "";
            string whereStr = "";
            if ((Row.Table.Columns.Contains("DetailId")) && (!string.IsNullOrEmpty(Row["DetailId"].ToString())))
            {
                whereStr = whereStr + " AND DetailId = '" + AppGlobal.StrToStr(Row["DetailId"].ToString().Trim()) + "'";
            }
            string tablename = "View_Tb_Eq_InspectionStandardDetail_Space_Filter";
            // Single-row lookup by DetailId, returned as a JSON array of at most one row.
            DataSet ds = ELBELIA.BLL.BaseGetData.GetList(this.Bp.LoginSQLConnStr, out this.PageCount, out this.Counts, whereStr.ToString(), 1, 1, "Sort", 0, tablename, "DetailId");
            databack = ELBELIA.DBUtility.JSONHelper.FromDataTable(ds.Tables[0]);
            return databack;
        }

        //设备巡检：巡检标准空间详细-保存
        public string SaveInspectionStandardDetailSpace(DataRow Row)
        {
            AppGlobal.FillModel(Row, ModelInspectionStandardDetail_Space);

            // Same insert and update stamping as the other save methods. Inserts get a new GUID
            // DetailId.
            if (Row["OpType"].ToString() == "insert")
            {
                ModelInspectionStandardDetail_Space.DetailId = Guid.NewGuid().ToString();
                ModelInspectionStandardDetail_Space.AddTime = DateTime.Now;
                ModelInspectionStandardDetail_Space.AddUserId = this.bp.LoginUserCode;
                BllInspectionStandardDetail_Space.Add(ModelInspectionStandardDetail_Space);

            }
            else
            {
                ModelInspectionStandardDetail_Space.OperationTime = DateTime.Now;
                ModelInspectionStandardDetail_Space.OperationUserId = this.bp.LoginUserCode;
                BllInspectionStandardDetail_Space.Update(ModelInspectionStandardDetail_Space);
            }
            return "true";

        }
        //设备巡检：巡检标准空间详细-删除 
        public string DelInspectionStandardDetailSpace(DataRow Row)
        {
            try
            {
                string IdList = "";
                if ((Row.Table.Columns.Contains("IdList")) && (!string.IsNullOrEmpty(Row["IdList"].ToString())))
                {
                    IdList = Row["IdList"].ToString();
                    if (IdList.Length > 0)
                    {
                        IdList = IdList.Replace('‘', '\''); IdList = IdList.Replace('’', '\'');


                        // Marks the listed space details deleted by DetailId, with the user and
                        // time.
                        string DeleteInfoSQlStr = " update Tb_Eq_InspectionStandardDetail_Space set IsDelete=1,DelUserId='" + this.bp.LoginUserCode + "',DelTime=getdate() where DetailId in(" + SqlInList(IdList) + ") ";
                        new ELBELIA.DBUtility.DbHelperSQLP(this.bp.LoginSQLConnStr).ExecuteSql(DeleteInfoSQlStr);

                    }
                }
            }
            catch (Exception ex1)
            {
                return ex1.Message.ToString();
            }
            return "true";
        }

        //SQL 字符串值转义
        private static string SqlText(string value)
        {
            // Doubles single quotes so a value can sit inside a quoted SQL literal. For example,
            // O'Brien becomes O''Brien, and null becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }

        //逗号分隔的值列表转为 SQL IN 列表
        private static string SqlInList(string idList)
        {
            // Splits a comma-separated list, where items may be wrapped in single quotes. Each
            // item is then re-quoted and escaped for an IN clause.
            var items = new System.Collections.Generic.List<string>();
            var current = new System.Text.StringBuilder();
            // quoted is true between an opening and a closing quote, where commas and spaces
            // belong to the item.
            bool quoted = false;
            for (int i = 0; i < idList.Length; i++)
            {
                char c = idList[i];
                if (c == '\'')
                {
                    // Inside quotes, a doubled quote stands for one literal quote. For example,
                    // 'O''Brien' yields O'Brien. Any other quote opens or closes quoting.
                    if (quoted && i + 1 < idList.Length && idList[i + 1] == '\'') { current.Append('\''); i++; }
                    else quoted = !quoted;
                }
                else if (!quoted && c == ',') { items.Add(current.ToString()); current.Clear(); }
                else if (quoted || !char.IsWhiteSpace(c)) current.Append(c);
            }
            // The last item has no trailing comma, so n commas always give n+1 items. An empty
            // input gives one empty item, and "a," gives a and an empty item.
            items.Add(current.ToString());
            // Each item is escaped again and wrapped in quotes. For example, a, 'b c' gives 'a','b
            // c', since unquoted spaces are dropped and quoted ones kept.
            return string.Join(",", items.Select(s => "'" + SqlText(s) + "'"));
        }
        }
    }
