/*
 * Serves the emergency-management screens through one string-keyed dispatcher: Operate takes the
 * first row of the incoming DataTable, switches on the operation code and hands that row to a
 * handler, which reads named columns, builds SQL text, runs it and returns a string, mostly JSON.
 * Handlers come in list, fetch-by-ID, save and delete groups for dictionary entries,
 * organizations, types, levels, audit settings, reserve plans, materials, stock checks and event
 * reports. Deletes set IsDelete and the delete audit columns instead of removing rows, and most
 * reads filter on ISNULL(IsDelete,0)=0, so the two conventions depend on each other. Several
 * deletes first call GetIsDel to see whether other tables still reference the ID. Paged lists
 * write their totals into the shared PageCount and Counts fields, which each such call overwrites.
 */
using DBComTables.Sys;
using ELBELIA.DBUtility;
using ELBELIA.Common;
using ELBELIA.Model.Emergency;
using ELBELIA.Model.PublicModel;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Text;

namespace Libraries
{
    /// <summary>
    /// Handlers are private instance methods that share the fields below; Operate and
    /// GetListEmergencySysUser are the only public members declared here.
    /// </summary>
    public class Emergency : PubInfo
    {
        /// <summary>
        /// Receives the page total from each BaseGetData.GetList call as an out argument; each
        /// paged list overwrites it, and nothing in this class reads it back.
        /// </summary>
        private int PageCount;
        /// <summary>
        /// Receives the record total from the same GetList calls and is overwritten on every paged
        /// call in the same way.
        /// </summary>
        private int Counts;
        /// <summary>
        /// Read only by SelFunc_Emergency, which takes LoginRoles from it; every other handler
        /// reads login values through Bp.
        /// </summary>
        private BasePage bp = new BasePage();

        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="opType">操作码</param>
        /// <param name="data">传入数据</param>
        /// <returns></returns>
        public override string Operate(string opType, DataTable data)
        {
            // An unknown or misspelt operation code matches no case, so the caller gets this empty
            // string instead of JSON; matching is exact and case-sensitive.
            string result = string.Empty;
            // Only the first row is used; a table with no rows throws IndexOutOfRangeException
            // here, outside any try, so the exception reaches the caller.
            DataRow row = data.Rows[0];
            switch (opType)
            {
                #region 应急物资

                #region 应急物资字典

                case "GetListDictionary"://获取应急物资字典列表
                    result = GetListDictionary(row);
                    break;
                case "GetListDataTableDictionary"://获取应急物资字典列表(页面静态结构体渲染)
                    result = GetListDataTableDictionary(row);
                    break;
                case "SaveDictionary"://保存应急物资字典
                    result = SaveDictionary(row);
                    break;
                case "GetModelDictionary"://获取应急物资字典信息根据ID
                    result = GetModelDictionary(row);
                    break;
                case "DelDictionary"://删除应急物资字典根据ID
                    result = DelDictionary(row);
                    break;
                #endregion

                #region 应急组织
                case "GetEmergencyOrganizationSetList":
                    result = GetEmergencyOrganizationSetList(row);
                    break;
                case "SaveEmergencyOrganizationSet":
                    result = SaveEmergencyOrganizationSet(row);
                    break;
                case "GetEmergencyOrganizationSetByID":
                    result = GetEmergencyOrganizationSetByID(row);
                    break;
                case "DelEmergencyOrganizationSet":
                    result = DelEmergencyOrganizationSet(row);
                    break;

                #endregion

                #region 应急类型
                case "GetEmergencyTypeList":
                    result = GetEmergencyTypeList(row);
                    break;
                case "SaveEmergencyType":
                    result = SaveEmergencyType(row);
                    break;
                case "GetEmergencyTypeByID":
                    result = GetEmergencyTypeByID(row);
                    break;
                case "DelEmergencyType":
                    result = DelEmergencyType(row);
                    break;

                #endregion

                #region 应急类型等级
                case "GetEmergencyTypeLevelList":
                    result = GetEmergencyTypeLevelList(row);
                    break;
                case "SaveEmergencyTypeLevel":
                    result = SaveEmergencyTypeLevel(row);
                    break;
                case "GetEmergencyTypeLevelByID":
                    result = GetEmergencyTypeLevelByID(row);
                    break;
                case "DelEmergencyTypeLevel":
                    result = DelEmergencyTypeLevel(row);
                    break;

                #endregion

                #region 应急审核设置
                case "GetEmergencyAuditSetList":
                    result = GetEmergencyAuditSetList(row);
                    break;
                // The code string is SaveGetEmergencyAuditSet, not SaveEmergencyAuditSet, and
                // callers must send it exactly as written.
                case "SaveGetEmergencyAuditSet":
                    result = SaveGetEmergencyAuditSet(row);
                    break;
                case "GetEmergencyAuditSetByID":
                    result = GetEmergencyAuditSetByID(row);
                    break;
                case "DelEmergencyAuditSet":
                    result = DelEmergencyAuditSet(row);
                    break;
                case "GetEmergencyTypeAndLevel":
                    result = GetEmergencyTypeAndLevel(row);
                    break;
                #endregion

                #region 应急预案设置
                case "GetEmergencyReservePlanList":
                    result = GetEmergencyReservePlanList(row);
                    break;
                case "SaveEmergencyReservePlan":
                    result = SaveEmergencyReservePlan(row);
                    break;
                case "GetEmergencyReservePlanByID":
                    result = GetEmergencyReservePlanByID(row);
                    break;
                case "DelEmergencyReservePlan":
                    result = DelEmergencyReservePlan(row);
                    break;
                // SelFunc_Emergency returns the bare text true or false instead of a JSON object,
                // and it has no try/catch of its own.
                case "SelFunc_Emergency":
                    result = SelFunc_Emergency(row);
                    break;
                case "AuditEmergencyReservePlan"://应急预案审核
                    result = AuditEmergencyReservePlan(row);
                    break;
                #endregion

                #region 应急物资设置
                case "GetEmergencyMaterialList":
                    result = GetEmergencyMaterialList(row);
                    break;
                case "SaveEmergencyMaterial":
                    result = SaveEmergencyMaterial(row);
                    break;
                case "GetEmergencyMaterialByID":
                    result = GetEmergencyMaterialByID(row);
                    break;
                case "DelEmergencyMaterial":
                    result = DelEmergencyMaterial(row);
                    break;
                case "EmergencyMaterialStopAndBegin"://应急物资启停用
                    result = EmergencyMaterialStopAndBegin(row);
                    break;
                #endregion

                #region 应急物资盘库
                case "GetEmergencyMateriaChecklListForMateria"://根据应急物资ID获取应急物资盘库信息
                    result = GetEmergencyMateriaChecklListForMateria(row);
                    break;
                case "GetEmergencyMaterialCheckList":
                    result = GetEmergencyMaterialCheckList(row);
                    break;
                case "SaveEmergencyMaterialCheck":
                    result = SaveEmergencyMaterialCheck(row);
                    break;
                case "GetEmergencyMaterialCheckByID":
                    result = GetEmergencyMaterialCheckByID(row);
                    break;
                case "DelEmergencyMaterialCheck":
                    result = DelEmergencyMaterialCheck(row);
                    break;
                case "GetEmergencyMaterialListForSelect":
                    result = GetEmergencyMaterialListForSelect(row);
                    break;
                case "GetEmergencyMaterialCheckGetMaterialList":
                    result = GetEmergencyMaterialCheckGetMaterialList(row);
                    break;
                #endregion

                #region 应急事件报告
                case "GetEmergencyEventReportList":
                    result = GetEmergencyEventReportList(row);
                    break;
                case "DelEmergencyEventReport":
                    result = DelEmergencyEventReport(row);
                    break;
                #endregion
                // This handler and GetOrganTreeByOrgan have no try/catch, so a database or column
                // error propagates out of Operate instead of becoming error JSON.
                case "GetComm":
                    result = GetComm(row);
                    break;

                case "GetOrganTreeByOrgan":
                    result = GetOrganTreeByOrgan(row);
                    break;
                case "GetEmergencyWorkFlow":
                    result = GetEmergencyWorkFlow(row);
                    break;
                #endregion
                // Sits outside every region; its handler is the one public list method, so it can
                // also be called without going through Operate.
                case "GetListEmergencySysUser":
                    result = GetListEmergencySysUser(row);
                    break;
            }
            return result;
        }


        #region 获取可应急人员列表
        /// <summary>
        /// Returns one page of users from View_Tb_Emergency_Tb_Sys_User as EasyUI grid JSON,
        /// optionally narrowed to users who hold a role tied to one community.
        /// </summary>
        public string GetListEmergencySysUser(DataRow dr)
        {
            try
            {
                // The same helper's output is appended directly after a condition in
                // GetEmergencyEventReportList, so it has to be empty or open with its own AND;
                // here it becomes the start of the paged filter.
                string sqlWhere = Help.GetSqlParamSplicing(dr, new[,] { { "UserName", "like" }, { "DepName", "like" }, { "UserRoleName", "like" }, { "UserSysRoleName", "like" } });

                // Reading dr["CommID"] throws ArgumentException when the column is absent, and the
                // catch turns that into error JSON; single quotes are doubled so the value stays
                // inside its literal.
                string commId = dr["CommID"].ToString().Replace("'", "''");
                string tableName = "View_Tb_Emergency_Tb_Sys_User";
                // A blank or whitespace CommID skips the role restriction, so users from every
                // community are listed.
                if (!string.IsNullOrWhiteSpace(commId))
                {
                    // Keeps users whose UserCode appears under a role whose RoleData row carries
                    // this CommID; a user with several matching roles is still listed once,
                    // because IN only tests membership.
                    sqlWhere = sqlWhere + " And UserCode IN(SELECT c.UserCode FROM dbo.Tb_Sys_UserRole c LEFT JOIN dbo.Tb_Sys_RoleData d ON c.RoleCode = d.RoleCode WHERE d.CommID='" + commId + "')";
                }
                // Soft-deleted users are excluded last, after any community clause has been added.
                sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";
                // The full filter is stored in LoginExcelSQL before the query runs, so it is
                // recorded even if GetList then fails.
                Bp.LoginExcelSQL = sqlWhere;
                // page and rows must convert to integers; DBNull or non-numeric text throws and
                // lands in the catch. Results are ordered and keyed by UserCode.
                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]), "UserCode", 0, tableName, "UserCode");
                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception ex)
            {
                // Errors become an ExecResult whose msg is the generic error text and whose data
                // holds the full exception text; each catch in the class follows this shape.
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        #endregion 获取可应急人员列表

        #region 应急物资管理
        #region 应急物资字典维护
        /// <summary>
        /// 获取应急物资字典列表
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetListDictionary(DataRow dr)
        {
            // Pages Tb_Emergency_Dictionary rows, filtered by exact DType and partial Name, sorted
            // by DType then Sort so that entries of one type stay together.
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr,
                    new[,] {
                        { "DType", "=" },
                        { "Name", "like" }
                    });

                sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";
                // Like the user list, this records the filter in LoginExcelSQL; the level,
                // audit-setting and plan lists do not.
                Bp.LoginExcelSQL = sqlWhere;
                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                    sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]),
                    "DType,Sort", 0, "Tb_Emergency_Dictionary", "ID");
                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// 获取应急物资字典列表(页面静态结构体渲染)
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetListDataTableDictionary(DataRow dr)
        {
            // Unpaged counterpart of GetListDictionary with the same filters, returning every
            // matching row as a plain JSON array of row objects instead of a grid with totals, and
            // with no ORDER BY, so row order is whatever the database returns.
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr,
                    new[,] {
                        { "DType", "=" },
                        { "Name", "like" }
                    });

                // The spliced fragment follows the deletion condition directly, so it must be
                // empty or begin with AND.
                string strSql = "SELECT * FROM  Tb_Emergency_Dictionary WHERE " +
                    "ISNULL(IsDelete,0)=0 " + sqlWhere;
                DataTable dt = new ELBELIA.DBUtility.DbHelperSQLP(Bp.LoginSQLConnStr)
                            .Query(strSql).Tables[0];
                return Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// 保存应急物资字典
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string SaveDictionary(DataRow dr)
        {
            // result stays false unless the statement reports a count above zero; on an exception,
            // msg and data are filled instead.
            ExecResult success = new ExecResult();
            string strSql = string.Empty;
            try
            {
                Tb_Emergency_Dictionary model = new Tb_Emergency_Dictionary();
                // FillModel copies the row's columns onto the model before the audit fields below
                // are set, so those assignments override anything the row sent for them.
                AppGlobal.FillModel(dr, model);
                // Only the exact text insert creates a row; any other OpType, including an empty
                // one, is treated as an update keyed by ID.
                if (dr["OpType"].ToString() == "insert")
                {
                    // A fresh GUID string replaces any ID the row carried, so an insert never
                    // takes the client's ID.
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserId = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    strSql = SqlBuilderHelper.GetInsertSql<Tb_Emergency_Dictionary>(model, "");
                }
                else
                {
                    model.UpdateUserId = Bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    // Updates match on ID and pass the creation and deletion audit columns as the
                    // fourth argument; the reserve-plan, material and check saves leave that
                    // argument empty and give a column list as the fifth instead.
                    strSql = SqlBuilderHelper.GetUpdateSql<Tb_Emergency_Dictionary>(model, "", "ID", @"IsDelete,AddUserId,AddTime,DelUserId,DelTime", "");
                }
                // An update whose ID matches no row returns a zero count, so result is false
                // without any exception.
                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        /// <summary>
        /// 获取应急物资字典信息根据ID
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetModelDictionary(DataRow dr)
        {
            try
            {
                // TOP 1 limits the JSON array to at most one row; an unknown or deleted ID gives
                // an empty array rather than an error.
                string sqlWhere = Help.GetSqlParamSplicing(dr, new[,] { { "ID", "=" } });

                string strSql = "SELECT TOP 1 * FROM  Tb_Emergency_Dictionary WHERE " +
                 "ISNULL(IsDelete,0)=0 " + sqlWhere;
                DataTable dt = new ELBELIA.DBUtility.DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
                return Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// 删除应急物资字典根据ID
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string DelDictionary(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = "";
            try
            {
                // Quotes are doubled before splitting, so each piece is already escaped when the
                // pieces are rejoined. Example: a,b becomes a','b, and the clause reads
                // IN('a','b').
                string idList = dr["idList"].ToString().Replace("'", "''");
                idList = string.Join("','", idList.Split(','));
                // This is a soft delete that only sets IsDelete, DelUserId and DelTime. There is
                // no IsDelete condition, so an ID that is already deleted is matched again and
                // gets a new DelTime and user.
                strSql = " UPDATE Tb_Emergency_Dictionary SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelTime=GETDATE() " +
                "WHERE ID IN('" + idList + "')";
                // result is true when at least one listed ID was updated, even if other IDs in the
                // list did not exist.
                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        #endregion


        #region 应急组织
        private int GetIsDel(string id, string[] tableName, string[] whereField)
        {
            string sql = "DECLARE @Count INT=0;";
            for (int i = 0; i < tableName.Length; i++)
            {
                // CHARINDEX looks for the id anywhere in the column text, so a column holding
                // several IDs joined together also counts as a reference.
                sql += "SELECT @Count+= COUNT(1) FROM " + tableName[i] + " WHERE " +
                    "ISNULL(IsDelete,0)=0 AND " +
                    "CHARINDEX('" + id + "'," + whereField[i] + ")>0 ;";
            }
            sql += "SELECT @Count;";
            // The scalar from GetSingle is converted back to an int through its text; callers
            // refuse the delete on any total above zero.
            return int.Parse((new DbHelperSQLP(Bp.LoginSQLConnStr)).GetSingle(sql).ToString());
        }
        /// <summary>
        /// Ignores dr and returns the whole live organization set as EasyUI tree JSON, with each
        /// child linked to its parent through ParentId.
        /// </summary>
        private string GetEmergencyOrganizationSetList(DataRow dr)
        {
            try
            {
                // Ordering by Sort before the tree is built sets the order of siblings in the
                // output.
                string sqlWhere = " select * from dbo.Tb_Emergency_OrganizationSet where ISNULL(IsDelete,0)=0 order by Sort ";
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sqlWhere).Tables[0];
                var treeJson = new ELBELIA.Common.EasyUiTree();
                // ID is the node key, OrganizationName the node text and ParentId the parent link;
                // the last argument lists the columns carried on each node.
                string json = treeJson.GetTreeJsonByTable(dt, "ID", "OrganizationName","ParentId", "", "ID,ParentId,Sort,OrganizationName,Remark");
                return json;
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Uses the same insert/update split as SaveDictionary, but the choice depends on whether
        /// ID is empty rather than on OpType.
        /// </summary>
        private string SaveEmergencyOrganizationSet(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = string.Empty;
            try
            {
                Tb_Emergency_OrganizationSet model = new Tb_Emergency_OrganizationSet();
                AppGlobal.FillModel(dr, model);
                // An empty ID means a new node, which then gets a GUID; a row without an ID column
                // throws, and the catch returns error JSON.
                if (dr["ID"].ToString() == "")
                {
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserId = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    strSql = SqlBuilderHelper.GetInsertSql<Tb_Emergency_OrganizationSet>(model, "");
                }
                else
                {
                    model.UpdateUserId = Bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    strSql = SqlBuilderHelper.GetUpdateSql<Tb_Emergency_OrganizationSet>(model, "", "ID", @"IsDelete,AddUserId,AddTime,DelUserId,DelTime", "");
                }
                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        /// <summary>
        /// Unlike GetModelDictionary there is no TOP 1, so the JSON array holds every live row the
        /// filter matches.
        /// </summary>
        private string GetEmergencyOrganizationSetByID(DataRow dr)
        {
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr, new[,] { { "ID", "=" } });

                string strSql = "SELECT * FROM  Tb_Emergency_OrganizationSet WHERE " +
                 "ISNULL(IsDelete,0)=0 " + sqlWhere;
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
                return Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Deletes one organization node after two guards checked in order: live child nodes first,
        /// then references from Tb_Emergency_Organization. Either guard returns result false with
        /// its own message and leaves the row untouched.
        /// </summary>
        private string DelEmergencyOrganizationSet(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = "";
            try
            {
                // Despite its name, the value is used as a single ID; it is compared with = below
                // and never split.
                string idList = dr["idList"].ToString().Replace("'", "''");

                int count = 0;
                // Counts live rows whose ParentId equals this ID; ISNULL turns a missing parent
                // into an empty string, so root rows never match a real ID.
                string strSql2 = "select count(*) from Tb_Emergency_OrganizationSet where ISNULL(IsDelete,0)=0 AND ISNULL(ParentId,'')='" + idList + "'";
                count = int.Parse((new DbHelperSQLP(Bp.LoginSQLConnStr)).GetSingle(strSql2).ToString());
                if (count > 0)
                {
                    success.msg = "当前应急组织存在下级，不允许删除!";
                    success.result = false;

                    return Newtonsoft.Json.JsonConvert.SerializeObject(success);
                }

                // Any live Tb_Emergency_Organization row whose EmergencyOrganizationRoleID
                // contains the ID blocks the delete.
                if (GetIsDel(idList, new string[] { "Tb_Emergency_Organization" },
                    new string[] { "EmergencyOrganizationRoleID" }) > 0)
                {
                    success.msg = "当前数据已经被业务引用,禁止删除!";
                    success.result = false;

                    return Newtonsoft.Json.JsonConvert.SerializeObject(success);
                }

                // Reached only when both guards pass, and sets the same soft-delete columns as the
                // other deletes.
                strSql = " UPDATE Tb_Emergency_OrganizationSet SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelTime=GETDATE() " +
                "WHERE ID ='" + idList + "'";
                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        #endregion

        #region 应急类型
        /// <summary>
        /// Builds the same kind of tree as the organization list, over Tb_Emergency_Type, with
        /// EmergencyTypeName as the node text.
        /// </summary>
        private string GetEmergencyTypeList(DataRow dr)
        {
            try
            {
                string sqlWhere = " select * from dbo.Tb_Emergency_Type where ISNULL(IsDelete,0)=0 order by Sort ";
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sqlWhere).Tables[0];
                var treeJson = new ELBELIA.Common.EasyUiTree();
                string json = treeJson.GetTreeJsonByTable(dt, "ID", "EmergencyTypeName", "ParentId", "", "ID,ParentId,Sort,EmergencyTypeName,Remark");
                return json;
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Follows SaveDictionary exactly: OpType insert gets a new GUID and creation audit values,
        /// and anything else updates by ID.
        /// </summary>
        private string SaveEmergencyType(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = string.Empty;
            try
            {
                Tb_Emergency_Type model = new Tb_Emergency_Type();
                AppGlobal.FillModel(dr, model);
                if (dr["OpType"].ToString() == "insert")
                {
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserId = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    strSql = SqlBuilderHelper.GetInsertSql<Tb_Emergency_Type>(model, "");
                }
                else
                {
                    model.UpdateUserId = Bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    strSql = SqlBuilderHelper.GetUpdateSql<Tb_Emergency_Type>(model, "", "ID", @"IsDelete,AddUserId,AddTime,DelUserId,DelTime", "");
                }
                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        private string GetEmergencyTypeByID(DataRow dr)
        {
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr, new[,] { { "ID", "=" } });

                string strSql = "SELECT * FROM  Tb_Emergency_Type WHERE " +
                 "ISNULL(IsDelete,0)=0 " + sqlWhere;
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
                return Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Deletes one type after three guards in order: child types, levels under this type, then
        /// references from five business tables. The first guard that finds anything returns result
        /// false with its message.
        /// </summary>
        private string DelEmergencyType(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = "";
            try
            {
                string idList = dr["idList"].ToString().Replace("'", "''");

                int count = 0;
                // Child types are rows whose ParentId equals this ID.
                string strSql2 = "select count(*) from Tb_Emergency_Type where ISNULL(IsDelete,0)=0 AND ISNULL(ParentId,'')='" + idList + "'";
                count = int.Parse((new DbHelperSQLP(Bp.LoginSQLConnStr)).GetSingle(strSql2).ToString());
                if (count > 0)
                {
                    success.msg = "当前应急类型存在下级，不允许删除!";
                    success.result = false;
                    return Newtonsoft.Json.JsonConvert.SerializeObject(success);
                }

                // Levels are linked to a type through TypeID, so a type with live levels stays
                // until those levels are deleted.
                string strSql3 = "select count(*) from Tb_Emergency_Level where ISNULL(IsDelete,0)=0 AND ISNULL(TypeID,'')='" + idList + "'";
                count = int.Parse((new DbHelperSQLP(Bp.LoginSQLConnStr)).GetSingle(strSql3).ToString());
                if (count > 0)
                {
                    success.msg = "当前应急类型下存在应急等级，不允许删除!";
                    success.result = false;
                    return Newtonsoft.Json.JsonConvert.SerializeObject(success);
                }

                // Each of the five tables is searched on its EmergencyTypeID column, and a hit in
                // any one of them blocks the delete.
                if (GetIsDel(idList, new string[] { "Tb_Emergency_AuditSetting", "Tb_Emergency_ReservePlan",
                    "Tb_Emergency_Material","Tb_Emergency_Practice", "Tb_Emergency_EventReport"},
                    new string[] { "EmergencyTypeID", "EmergencyTypeID", "EmergencyTypeID", "EmergencyTypeID", "EmergencyTypeID" }) > 0)
                {
                    success.msg = "当前数据已经被业务引用,禁止删除!";
                    success.result = false;

                    return Newtonsoft.Json.JsonConvert.SerializeObject(success);
                }

                strSql = " UPDATE Tb_Emergency_Type SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelTime=GETDATE() " +
                "WHERE ID ='" + idList + "'";
                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        #endregion

        #region 应急类型等级
        /// <summary>
        /// Pages the levels of a type, filtered by exact TypeID and partial LevelName and sorted by
        /// Sort; unlike the dictionary list, it does not record the filter in LoginExcelSQL.
        /// </summary>
        private string GetEmergencyTypeLevelList(DataRow dr)
        {
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr,
                    new[,] {
                        { "TypeID", "=" },
                        { "LevelName", "like" }
                    });

                sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";

                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                    sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]),
                    "Sort", 0, "Tb_Emergency_Level", "ID");

                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Same pattern as SaveDictionary; TypeID arrives through FillModel, so the caller supplies
        /// the parent type.
        /// </summary>
        private string SaveEmergencyTypeLevel(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = string.Empty;
            try
            {
                Tb_Emergency_Level model = new Tb_Emergency_Level();
                AppGlobal.FillModel(dr, model);
                if (dr["OpType"].ToString() == "insert")
                {
                    model.ID = Guid.NewGuid().ToString();
                    model.AddUserId = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    strSql = SqlBuilderHelper.GetInsertSql<Tb_Emergency_Level>(model, "");
                }
                else
                {
                    model.UpdateUserId = Bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    strSql = SqlBuilderHelper.GetUpdateSql<Tb_Emergency_Level>(model, "", "ID", @"IsDelete,AddUserId,AddTime,DelUserId,DelTime", "");
                }
                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        private string GetEmergencyTypeLevelByID(DataRow dr)
        {
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr, new[,] { { "ID", "=" } });

                string strSql = "SELECT * FROM  Tb_Emergency_Level WHERE " +
                 "ISNULL(IsDelete,0)=0 " + sqlWhere;
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
                return Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Refuses the delete when audit settings, reserve plans or event reports reference the
        /// level through EmergencyLevelID, and otherwise soft-deletes it.
        /// </summary>
        private string DelEmergencyTypeLevel(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = "";
            try
            {
                string idList = dr["idList"].ToString().Replace("'", "''");

                if (GetIsDel(idList, new string[] { "Tb_Emergency_AuditSetting", "Tb_Emergency_ReservePlan",
                    "Tb_Emergency_EventReport"},
                    new string[] { "EmergencyLevelID", "EmergencyLevelID", "EmergencyLevelID" }) > 0)
                {
                    success.msg = "当前数据已经被业务引用,禁止删除!";
                    success.result = false;

                    return Newtonsoft.Json.JsonConvert.SerializeObject(success);
                }

                // idList is not split here, so the IN list holds one literal, and a
                // comma-separated value is treated as one ID string.
                strSql = " UPDATE Tb_Emergency_Level SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelTime=GETDATE() " +
                "WHERE ID IN('" + idList + "')";
                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        #endregion
        #region 应急审核设置
        /// <summary>
        /// Pages audit settings from the filter view, matching type and level names partially,
        /// ordered by type ID and then level ID.
        /// </summary>
        private string GetEmergencyAuditSetList(DataRow dr)
        {
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr,
                    new[,]{
                        { "EmergencyTypeName", "like" },
                        { "EmergencyLevelName", "like" }
                    });

                sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";

                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                    sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]),
                    "EmergencyTypeID,EmergencyLevelID", 0, "View_Tb_Emergency_AuditSettingFilter", "ID");

                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Insert mode writes one setting for each type/level pair in IDList, all inside one
        /// transaction; update mode changes one existing setting by ID.
        /// </summary>
        private string SaveGetEmergencyAuditSet(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = string.Empty;
            try
            {
                Tb_Emergency_AuditSetting model = new Tb_Emergency_AuditSetting();
                AppGlobal.FillModel(dr, model);
                if (dr["OpType"].ToString() == "insert")
                {
                    // Creation audit values are set once and shared by every pair, because the
                    // same model instance is reused throughout the loop.
                    model.AddUserId = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    string list = dr["IDList"].ToString();
                    // Pairs are separated by | and each pair holds a type and a level separated by
                    // a comma. Example: T1,L1|T2, gives the pairs (T1,L1) and (T2, empty).
                    string[] arr = list.Split('|');
                    foreach (var item in arr)
                    {
                        // A new GUID is assigned for each pair; only the ID and the two keys
                        // change between iterations, so WorkFlowId and the other fields come from
                        // the row for all pairs.
                        model.ID = Guid.NewGuid().ToString();
                        string[] item2 = item.Split(',');
                        model.EmergencyTypeID = item2[0].ToString();
                        // An item without a comma has no second element and throws
                        // IndexOutOfRangeException, so no SQL runs for any pair.
                        model.EmergencyLevelID = item2[1].ToString();

                        // For each pair, a hard DELETE first clears live settings with the same
                        // type, level and workflow, and the insert follows it. ISNULL on the level
                        // lets an empty level in the pair match rows whose level is NULL, as for
                        // (T2, empty) above.
                        strSql += "DELETE Tb_Emergency_AuditSetting where ISNULL(IsDelete,0)=0 AND EmergencyTypeID ='" + model.EmergencyTypeID.Replace("'", "''") + "' and ISNULL(EmergencyLevelID,'') ='" + model.EmergencyLevelID.Replace("'", "''") + "' and WorkFlowId = '" + (model.WorkFlowId ?? "").Replace("'", "''") + "';" + SqlBuilderHelper.GetInsertSql<Tb_Emergency_AuditSetting>(model, "") + ";";
                    }
                    // Wrapping the whole batch in TRY and a transaction means every delete and
                    // insert commits or none do; the CATCH rolls back and re-raises the original
                    // message, severity and state so that the error reaches ExecuteSql.
                    strSql = "BEGIN TRAN  ADD_Tran  BEGIN TRY  " + strSql + " COMMIT TRAN; "
                   + "END TRY BEGIN CATCH  "
                   + "ROLLBACK TRAN; "
                   + "DECLARE @ErrorMessage NVARCHAR(4000),@ErrorSeverity VARCHAR(3999),@ErrorState VARCHAR(3999);"
                   + "SELECT @ErrorMessage = ERROR_MESSAGE(), @ErrorSeverity = ERROR_SEVERITY(), @ErrorState = ERROR_STATE();"
                   + "RAISERROR(@ErrorMessage, @ErrorSeverity, @ErrorState); "
                   + "END CATCH  ";

                }
                else
                {
                    model.UpdateUserId = Bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    // Update passes WorkFlowId, WorkFlowName, Remark and the update audit pair as
                    // its column list, matched on ID; a setting's type and level are not in that
                    // list.
                    strSql = SqlBuilderHelper.GetUpdateSql<Tb_Emergency_AuditSetting>(model, "", "ID", @"", "WorkFlowId,WorkFlowName,Remark,UpdateUserId,UpdateTime");
                }
                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        private string GetEmergencyAuditSetByID(DataRow dr)
        {
            try
            {
                // Reads from the filter view, so the returned row carries the view's columns and
                // not just the table's.
                string sqlWhere = Help.GetSqlParamSplicing(dr, new[,] { { "ID", "=" } });

                string strSql = "SELECT * FROM  View_Tb_Emergency_AuditSettingFilter WHERE " +
                 "ISNULL(IsDelete,0)=0 " + sqlWhere;
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
                return Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        private string DelEmergencyAuditSet(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = "";
            try
            {
                // Splits and rejoins IDs as DelDictionary does, but the extra IsDelete condition
                // skips rows that are already deleted, so repeating a delete returns false.
                string idList = dr["idList"].ToString().Replace("'", "''");
                idList = string.Join("','", idList.Split(','));
                strSql = " UPDATE Tb_Emergency_AuditSetting SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelTime=GETDATE() " +
                "WHERE ISNULL(IsDelete,0)=0 AND ID in ('" + idList + "')";

                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }

        /// <summary>
        /// Pages type/level combinations from their view, filtered only by partial type name; no
        /// deletion condition is added here.
        /// </summary>
        private string GetEmergencyTypeAndLevel(DataRow dr)
        {
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr,
                    new[,] {
                        { "EmergencyTypeName", "like" },
                    });

                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                    sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]),
                    "EmergencyTypeID,EmergencyLevelID", 0, "View_Tb_Emergency_Type_GetAllTypeAndLevel", "ID");

                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        #endregion

        #region 应急物资管理
        #region 应急预案设置
        /// <summary>
        /// Returns the community list as EasyUI JSON, optionally narrowed to organization codes and
        /// a partial name. Both inputs are optional columns, and a missing column leaves its filter
        /// off.
        /// </summary>
        string GetComm(DataRow Row)
        {
            StringBuilder strWhere = new StringBuilder();
            string strTreeJson = "";//返回的数据  
            string hiSearchOrganCode = string.Empty;//机构编号数组
            string searchCommname = string.Empty;//指定查询的社区名称
            if (Row.Table.Columns.Contains("hiSearchOrganCode"))
            {
                hiSearchOrganCode = Row["hiSearchOrganCode"].ToString().Replace("'", "''");
            }
            if (Row.Table.Columns.Contains("searchCommname"))
            {
                searchCommname = Row["searchCommname"].ToString().Replace("'", "''");
            }

            // Rows whose IsDelete is exactly 1 are dropped; NULL counts as not deleted because
            // ISNULL maps it to 0.
            strWhere.Append(" and isnull(community.IsDelete,0)!=1");
            // Organization codes arrive comma-separated, and if any code equals 01 the
            // organization filter is skipped entirely. Example: 0101,0102 produces and
            // (community.OrganCode = '0101' or community.OrganCode = '0102' ).
            string[] arrSearchOrganCode = hiSearchOrganCode.Split(',');
            if (!string.IsNullOrEmpty(hiSearchOrganCode))
            {
                if (!arrSearchOrganCode.Contains("01"))
                {
                    for (int i = 0; i < arrSearchOrganCode.Length; i++)
                    {
                        // The first code opens the parenthesis so that the OR chain stays grouped
                        // against the surrounding ANDs.
                        if (i == 0)
                        {
                            strWhere.Append(" and (community.OrganCode = '" + arrSearchOrganCode[i] + "'");
                        }
                        else
                        {
                            strWhere.Append(" or community.OrganCode = '" + arrSearchOrganCode[i] + "'");
                        }
                    }
                    strWhere.Append(" ) ");
                }
            }

            if (!string.IsNullOrEmpty(searchCommname))
            {
                strWhere.Append(" and community.CommName like '%" + searchCommname + "%' ");
            }

            // Community rows come from the HSPR community business layer with this clause; with no
            // try/catch here, any failure propagates through Operate.
            strTreeJson = JSONHelper.DataTableToEasyUiJson(new ELBELIA.BLL.HSPR.Bll_Tb_HSPR_Community().GetListJoin(strWhere.ToString()).Tables[0]);
            return strTreeJson;
        }
        /// <summary>
        /// Ignores the row and builds an EasyUI tree of organizations from Sys_Organ_Base_Filter
        /// called with an empty SQLEx, linking nodes through OrganCode and PrentOrganCode.
        /// </summary>
        string GetOrganTreeByOrgan(DataRow Row)
        {
            string sqlWhere = string.Empty;
            TbSysOrgan tbOrgan = new TbSysOrgan();
            tbOrgan.SQLEx = sqlWhere;
            // tbOrgan is passed by ref, so the filter call may change it; only the returned table
            // is used afterwards.
            DataTable dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_Base_Filter(ref tbOrgan);

            var treeJson = new ELBELIA.Common.EasyUiTree();
            string json = treeJson.GetTreeJsonByTable(dt, "OrganCode", "OrganName", "PrentOrganCode", "", "OrganCode,PrentOrganCode");
            return json;
        }
        #endregion

        #region 应急事件报告
        /// <summary>
        /// Pages event reports with optional community, name and theme filters, two inclusive date
        /// ranges and an audit status, ordered by CommID and then AddTime.
        /// </summary>
        private string GetEmergencyEventReportList(DataRow dr)
        {
            try
            {
                // Here the deletion condition comes first, and the spliced fragment is appended
                // after it.
                string sqlWhere = " AND ISNULL(IsDelete,0)=0";
                sqlWhere += ELBELIA.Common.Help.GetSqlParamSplicing(dr,
                    new[,] {
                        { "CommID", "=" },
                        { "EmergencyTypeName", "like" },
                        { "EventTheme", "like" },
                        { "AddUserName", "like" }
                    });
                //事件时间
                if (dr.Table.Columns.Contains("EventTimeBegin") && !string.IsNullOrEmpty(dr["EventTimeBegin"].ToString()))
                {
                    // Style 23 renders the datetime as yyyy-mm-dd text, so the comparison works by
                    // calendar day, and an event at any hour of the end day still satisfies <=.
                    // Each bound applies only when its column exists and is non-empty.
                    sqlWhere = sqlWhere + " And CONVERT(VARCHAR(100),EventTime,23) >= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(dr["EventTimeBegin"].ToString())) + "'";
                }
                if (dr.Table.Columns.Contains("EventTimeEnd") && !string.IsNullOrEmpty(dr["EventTimeEnd"].ToString()))
                {
                    sqlWhere = sqlWhere + " And CONVERT(VARCHAR(100),EventTime,23) <= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(dr["EventTimeEnd"].ToString())) + "'";
                }

                //录入时间
                if (dr.Table.Columns.Contains("AddTimeBegin") && !string.IsNullOrEmpty(dr["AddTimeBegin"].ToString()))
                {
                    sqlWhere = sqlWhere + " And CONVERT(VARCHAR(100),AddTime,23) >= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(dr["AddTimeBegin"].ToString())) + "'";
                }
                if (dr.Table.Columns.Contains("AddTimeEnd") && !string.IsNullOrEmpty(dr["AddTimeEnd"].ToString()))
                {
                    sqlWhere = sqlWhere + " And CONVERT(VARCHAR(100),AddTime,23) <= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(dr["AddTimeEnd"].ToString())) + "'";
                }

                //审核状态
                if (dr.Table.Columns.Contains("AuditStatus") && !string.IsNullOrEmpty(dr["AuditStatus"].ToString()) && dr["AuditStatus"].ToString() != "全部")
                {
                    // A status of 全部 or an empty value leaves status unfiltered; when a status is
                    // chosen, rows with a NULL status never match it.
                    sqlWhere = sqlWhere + " AND ISNULL(AuditStatus,'')='" + dr["AuditStatus"].ToString().Replace("'", "''") + "'";
                }
                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                    sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]),
                    "CommID,AddTime", 1, "View_Tb_Emergency_EventReportFilter", "ID");

                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Soft-deletes one live report by exact ID; a missing or already-deleted ID gives result
        /// false.
        /// </summary>
        private string DelEmergencyEventReport(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = "";
            try
            {
                string idList = dr["idList"].ToString().Replace("'", "''");

                strSql = " UPDATE Tb_Emergency_EventReport SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelTime=GETDATE() " +
                "WHERE ISNULL(IsDelete,0)=0 AND ID ='" + idList + "'";

                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        #endregion
        #region 应急工作流程
        /// <summary>
        /// Looks up the workflows configured for an emergency type and level in
        /// Tb_Emergency_AuditSetting and returns them as one comma-joined string in data.
        /// </summary>
        private string GetEmergencyWorkFlow(DataRow dr) {
            ExecResult success = new ExecResult();
            try
            {
                string where = "";
                // Each filter applies only when its column is present, so leaving both out
                // considers every live setting. A value that is present but empty matches settings
                // whose ID is NULL or empty.
                if (dr.Table.Columns.Contains("EmergencyTypeID"))
                {
                    where += " AND ISNULL(EmergencyTypeID,'') = '" + dr["EmergencyTypeID"].ToString().Replace("'", "''") + "'";
                }
                if (dr.Table.Columns.Contains("EmergencyLevelID"))
                {
                    where += " AND ISNULL(EmergencyLevelID,'') = '" + dr["EmergencyLevelID"].ToString().Replace("'", "''") + "'";
                }

                // GROUP BY WorkFlowId makes each workflow appear once, however many settings share
                // it.
                string strSql = "SELECT WorkFlowId FROM  Tb_Emergency_AuditSetting WHERE " +
                 "ISNULL(IsDelete,0)=0 " + where + " group by WorkFlowId";
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
                string t = "";
                foreach (DataRow item in dt.Rows)
                {
                    // Example: rows W1 and W2 build W1,W2, which is trimmed to W1,W2. A NULL
                    // WorkFlowId arrives as DBNull, whose text is empty, so a lone NULL group
                    // yields a comma that trims to an empty data string while result is still
                    // true.
                    t = t + item["WorkFlowId"]?.ToString() + ",";
                }
                if (t.Length > 0)
                {
                    success.data = t.TrimEnd(',');
                    success.result = true;
                }
                else
                {
                    // When no setting matches, result stays false and data stays empty, and msg
                    // asks for an audit workflow to be set for the type and level.
                    success.msg = "请设置对应应急类别/等级的审核流程";
                }
                return Newtonsoft.Json.JsonConvert.SerializeObject(success);
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(success);
            }
        }
        #endregion
        /// <summary>
        /// Pages reserve plans from the filter view by partial type name, partial level names and
        /// exact community, ordered by community and then type.
        /// </summary>
        private string GetEmergencyReservePlanList(DataRow dr)
        {
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr,
                    new[,] {
                        { "EmergencyTypeName", "like" },
                        { "EmergencyLevelNames", "like" },
                        { "CommID", "="}

                    });

                sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";

                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                    sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]),
                    "CommID,EmergencyTypeID", 0, "View_Tb_Emergency_ReservePlanFilter", "ID");

                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Unlike the dictionary save, insert does not generate an ID; the ID comes from the row
        /// through FillModel, so the caller must supply it.
        /// </summary>
        private string SaveEmergencyReservePlan(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = string.Empty;
            try
            {
                Tb_Emergency_ReservePlan model = new Tb_Emergency_ReservePlan();
                AppGlobal.FillModel(dr, model);
                if (dr["OpType"].ToString() == "insert")
                {
                    model.AddUserId = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    strSql = SqlBuilderHelper.GetInsertSql<Tb_Emergency_ReservePlan>(model, "");
                }
                else
                {
                    model.UpdateUserId = Bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    // Update passes type, level, TakeEffectTime, Remark, OrganizationUserCode,
                    // OrganizationTime and the update audit pair as its column list, so
                    // AuditStatus and CommID are not in it.
                    strSql = SqlBuilderHelper.GetUpdateSql<Tb_Emergency_ReservePlan>(model, "", "ID", "", "EmergencyTypeID,EmergencyLevelID,TakeEffectTime,Remark,OrganizationUserCode,OrganizationTime,UpdateUserId,UpdateTime");
                }
                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0; ;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        private string GetEmergencyReservePlanByID(DataRow dr)
        {
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr, new[,] { { "ID", "=" } });

                string strSql = "SELECT * FROM  View_Tb_Emergency_ReservePlanFilter WHERE " +
                 "ISNULL(IsDelete,0)=0 " + sqlWhere;
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
                return Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Soft-deletes by ID; the value goes into IN ('...') without being split, so it names one
        /// plan.
        /// </summary>
        private string DelEmergencyReservePlan(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = "";
            try
            {
                string idList = dr["idList"].ToString().Replace("'", "''");

                strSql = " UPDATE Tb_Emergency_ReservePlan SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelTime=GETDATE() " +
                "WHERE ISNULL(IsDelete,0)=0 AND ID in ('" + idList + "')";

                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }

        private string SelFunc_Emergency(DataRow Row)
        {
            // LoginRoles is spliced directly inside IN (...), so it must already be a
            // comma-separated list of quoted role codes; FunCode is quote-doubled.
            string strSql = @"SELECT COUNT(1) FROM Tb_Sys_FunctionPope WHERE RoleCode in (" + bp.LoginRoles + @") AND FunCode='" + Row["FunCode"].ToString().Replace("'", "''") + "'";

            // 首先查询当前登录人是否具有该功能权限
            string result = "false";
            // COUNT(1) always returns exactly one row, so Rows[0][0] exists; a single grant is
            // enough to give true.
            int count = int.Parse(new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0].Rows[0][0].ToString());
            if (count > 0)
            {
                result = "true";
            }

            return result;
        }
        /// <summary>
        /// 应急预案审核
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string AuditEmergencyReservePlan(DataRow dr)
        {
            // result is false when the ID is unknown or the plan is deleted, because the update
            // then touches no row.
            ExecResult success = new ExecResult();
            string strSql = "";
            try
            {
                string id = dr["ID"].ToString().Replace("'", "''");
                // Toggles the audit state: NULL or 未审核 becomes 已审核, and anything else becomes 未审核,
                // so two calls restore the original state. Every toggle records the current user
                // and time as both updater and auditor.
                strSql = " UPDATE Tb_Emergency_ReservePlan SET AuditStatus=(case when ISNULL(AuditStatus,'未审核')='未审核' then '已审核' else '未审核' end),UpdateUserId='" + Bp.LoginUserCode + "',UpdateTime=GETDATE(),AuditUserCode='" + Bp.LoginUserCode + "',AuditTime=GETDATE() " +
               "WHERE ISNULL(IsDelete,0)=0 AND ID ='" + id + "'";

                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }

        #endregion



        #region 应急物资设置
        /// <summary>
        /// Pages materials using spliced filters plus three flag filters, ordered by community,
        /// category and material name ID.
        /// </summary>
        private string GetEmergencyMaterialList(DataRow dr)
        {
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr,
                    new[,] {
                        { "MaterialCategoryID", "=" },
                        { "MaterialNameID", "stringin" },
                        { "CommID", "=" },
                        { "DepositPlace", "like" }
                    });

                sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";

                // Each flag filter is skipped when its column is absent, empty or 全部; otherwise
                // the text is compared with the flag after ISNULL maps NULL to 0, so sending 0
                // also matches rows where the flag was never set.
                if (dr.Table.Columns.Contains("IsOverdueName") && dr["IsOverdueName"].ToString() != "" && dr["IsOverdueName"].ToString() != "全部")
                {
                    sqlWhere = sqlWhere + "  AND ISNULL(IsOverdue,0)='" + dr["IsOverdueName"].ToString().Replace("'", "''") + "' ";
                }
                if (dr.Table.Columns.Contains("IsIntactName") && dr["IsIntactName"].ToString() != "" && dr["IsIntactName"].ToString() != "全部")
                {
                    sqlWhere = sqlWhere + "  AND ISNULL(IsIntact,0)='" + dr["IsIntactName"].ToString().Replace("'", "''") + "' ";
                }
                if (dr.Table.Columns.Contains("IsStopName") && dr["IsStopName"].ToString() != "" && dr["IsStopName"].ToString() != "全部")
                {
                    sqlWhere = sqlWhere + "  AND ISNULL(IsStop,0)='" + dr["IsStopName"].ToString().Replace("'", "''") + "' ";
                }

                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                    sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]),
                    "CommID,MaterialCategoryID,MaterialNameID", 0, "View_Tb_Emergency_MaterialFilter", "ID");

                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Same shape as SaveEmergencyReservePlan: insert keeps the row's own ID, and update passes
        /// its column list, which leaves out IsStop, IsOverdue, IsIntact and CommID.
        /// </summary>
        private string SaveEmergencyMaterial(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = string.Empty;
            try
            {
                Tb_Emergency_Material model = new Tb_Emergency_Material();
                AppGlobal.FillModel(dr, model);
                if (dr["OpType"].ToString() == "insert")
                {
                    model.AddUserId = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    strSql = SqlBuilderHelper.GetInsertSql<Tb_Emergency_Material>(model, "");
                }
                else
                {
                    model.UpdateUserId = Bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    strSql = SqlBuilderHelper.GetUpdateSql<Tb_Emergency_Material>(model, "", "ID", "", "MaterialCategoryID,MaterialNameID,MaterialUnit,SpecificationType,ShouldMatchNum,QualityLimit,DepositPlace,EmergencyTypeID,Remark,UpdateUserId,UpdateTime");
                }
                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0; ;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        private string GetEmergencyMaterialByID(DataRow dr)
        {
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr, new[,] { { "ID", "=" } });

                string strSql = "SELECT * FROM  View_Tb_Emergency_MaterialFilter WHERE " +
                 "ISNULL(IsDelete,0)=0 " + sqlWhere;
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
                return Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Refuses the delete when any live stock-check detail row's MaterialID contains the ID,
        /// and otherwise soft-deletes the live material.
        /// </summary>
        private string DelEmergencyMaterial(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = "";
            try
            {
                string idList = dr["idList"].ToString().Replace("'", "''");
                if (GetIsDel(idList, new string[] { "Tb_Emergency_MaterialCheckDetail" },
                   new string[] { "MaterialID" }) > 0)
                {
                    success.msg = "当前数据已经被业务引用,禁止删除!";
                    success.result = false;

                    return Newtonsoft.Json.JsonConvert.SerializeObject(success);
                }

                strSql = " UPDATE Tb_Emergency_Material SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelTime=GETDATE() " +
                "WHERE ISNULL(IsDelete,0)=0 AND ID in ('" + idList + "')";

                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        /// <summary>
        /// Flips IsStop between 0 and 1, treating NULL as 0, so a new material is stopped after the
        /// first call and active again after the second. Deleted materials are not touched and give
        /// result false.
        /// </summary>
        private string EmergencyMaterialStopAndBegin(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = "";
            try
            {
                string id = dr["ID"].ToString().Replace("'", "''");
                strSql = " UPDATE Tb_Emergency_Material SET IsStop=(case when ISNULL(IsStop,0)=0 then 1 else 0 end),UpdateUserId='" + Bp.LoginUserCode + "',UpdateTime=GETDATE() " +
                "WHERE ISNULL(IsDelete,0)=0 AND ID ='" + id + "'";

                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }

        #endregion
        #region 应急物资盘库
        /// <summary>
        /// 根据应急物资ID获取应急物资盘库信息
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetEmergencyMateriaChecklListForMateria(DataRow dr)
        {
            // Returns every check row for a material, unpaged, with the newest InspectTime first.
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr,
                    new[,] { { "MaterialID", "=" }, { "CommID", "=" } });

                // where 1=1 lets the spliced fragment open with AND; no deletion condition is
                // added, so rows come back exactly as the view supplies them.
                string sql = @"select * from View_Tb_Emergency_MaterialGetCheckList  where 1=1 " + sqlWhere + " order by InspectTime desc";

                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                return JSONHelper.DataTableToEasyUiJson(dt);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Pages checks by inspector name, community and an inclusive inspection-day range, ordered
        /// by InspectTime.
        /// </summary>
        private string GetEmergencyMaterialCheckList(DataRow dr)
        {
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr,
                    new[,]{
                        { "InspectUserName", "like" },
                        { "CommID", "="}
                    });
                //检查时间
                if (dr.Table.Columns.Contains("InspectTimeBegin") && !string.IsNullOrEmpty(dr["InspectTimeBegin"].ToString()))
                {
                    // Uses the same day-level text comparison as the event report dates, since
                    // style 23 yields yyyy-mm-dd.
                    sqlWhere = sqlWhere + " And CONVERT(VARCHAR(100),InspectTime,23) >= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(dr["InspectTimeBegin"].ToString())) + "'";
                }
                if (dr.Table.Columns.Contains("InspectTimeEnd") && !string.IsNullOrEmpty(dr["InspectTimeEnd"].ToString()))
                {
                    sqlWhere = sqlWhere + " And CONVERT(VARCHAR(100),InspectTime,23) <= '" + AppGlobal.StrDateToDate(AppGlobal.ChkStr(dr["InspectTimeEnd"].ToString())) + "'";
                }

                sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";

                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                    sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]),
                    "InspectTime", 1, "View_Tb_Emergency_MaterialCheckFilter", "ID");

                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Saves a stock check in three steps, in this order: replace its detail rows in one
        /// transaction, run Proc_Tb_Emergency_MaterialCheckDetailUpdateMaterial for the community
        /// and check, then run the check's own insert or update. The detail step and the procedure
        /// run only when ListStr is present and non-empty.
        /// </summary>
        private string SaveEmergencyMaterialCheck(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = string.Empty;
            try
            {
                Tb_Emergency_MaterialCheck model = new Tb_Emergency_MaterialCheck();
                AppGlobal.FillModel(dr, model);
                // Insert keeps the ID from the row, because no GUID is generated here, and that
                // same ID becomes CheckID for every detail row.
                if (dr["OpType"].ToString() == "insert")
                {
                    model.AddUserId = Bp.LoginUserCode;
                    model.AddTime = DateTime.Now;
                    strSql = SqlBuilderHelper.GetInsertSql<Tb_Emergency_MaterialCheck>(model, "");
                }
                else
                {
                    model.UpdateUserId = Bp.LoginUserCode;
                    model.UpdateTime = DateTime.Now;
                    // Update passes inspector, inspection time, remark and the update audit pair
                    // as its columns, matched on ID.
                    strSql = SqlBuilderHelper.GetUpdateSql<Tb_Emergency_MaterialCheck>(model, "", "ID", "", "InspectUserCode,InspectTime,Remark,UpdateUserId,UpdateTime");
                }

                if (dr.Table.Columns.Contains("ListStr") && dr["ListStr"].ToString() != "")
                {
                    string str = dr["ListStr"].ToString();
                    // ListStr is a JSON array of objects; Newtonsoft turns it into a DataTable
                    // whose columns come from the property names, and each resulting row feeds
                    // FillModel below.
                    DataTable listTable = Newtonsoft.Json.JsonConvert.DeserializeObject<DataTable>(str);
                    // Existing details for this check are hard-deleted first so that the inserts
                    // that follow replace the whole set; a NULL model ID becomes an empty string
                    // here.
                    string detailSql = " DELETE Tb_Emergency_MaterialCheckDetail WHERE CheckID='" + (model.ID ?? "").Replace("'", "''") + "' ";
                    // One detail instance is filled from each row in turn, and its CheckID and
                    // creation audit values are set again on every pass.
                    Tb_Emergency_MaterialCheckDetail modelDetail = new Tb_Emergency_MaterialCheckDetail();
                    foreach (DataRow row in listTable.Rows)
                    {
                        AppGlobal.FillModel(row, modelDetail);
                        modelDetail.AddUserId = Bp.LoginUserCode;
                        modelDetail.AddTime = DateTime.Now;
                        modelDetail.CheckID = model.ID;
                        detailSql += SqlBuilderHelper.GetInsertSql<Tb_Emergency_MaterialCheckDetail>(modelDetail, "") + ";";
                    }
                    // The delete and all inserts share one transaction, so a failing insert also
                    // rolls back the delete, and the re-raised error skips both the procedure and
                    // the check's own save.
                    detailSql = "BEGIN TRAN  ADD_Tran  BEGIN TRY  " + detailSql + " COMMIT TRAN; "
                   + "END TRY BEGIN CATCH  "
                   + "ROLLBACK TRAN; "
                   + "DECLARE @ErrorMessage NVARCHAR(4000),@ErrorSeverity VARCHAR(3999),@ErrorState VARCHAR(3999);"
                   + "SELECT @ErrorMessage = ERROR_MESSAGE(), @ErrorSeverity = ERROR_SEVERITY(), @ErrorState = ERROR_STATE();"
                   + "RAISERROR(@ErrorMessage, @ErrorSeverity, @ErrorState); "
                   + "END CATCH  ";


                    new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(detailSql);

                    // The procedure receives CommID and the check ID as 50-character varchar
                    // parameters and runs on PubConstant.PrivateConnectionString rather than the
                    // login connection used everywhere else.
                    SqlParameter[] param ={
                            new SqlParameter("@CommID", SqlDbType.VarChar,50),
                            new SqlParameter("@CheckID", SqlDbType.VarChar,50)                        };
                    param[0].Value = model.CommID;
                    param[1].Value = model.ID;
                    var ds = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_Emergency_MaterialCheckDetailUpdateMaterial", param, "RetDataSet");

                }

                // The check's own statement runs last, and its count alone decides result, however
                // many details were written.
                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0; ;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        private string GetEmergencyMaterialCheckByID(DataRow dr)
        {
            try
            {
                // Reads from the check filter view, so the JSON row carries the view's columns; an
                // unknown or deleted ID gives an empty array.
                string sqlWhere = Help.GetSqlParamSplicing(dr, new[,] { { "ID", "=" } });

                string strSql = "SELECT * FROM  View_Tb_Emergency_MaterialCheckFilter WHERE " +
                 "ISNULL(IsDelete,0)=0 " + sqlWhere;
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strSql).Tables[0];
                return Newtonsoft.Json.JsonConvert.SerializeObject(dt);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Soft-deletes a check and its live detail rows in one batch. The ID is used whole in both
        /// statements, as IN ('...') for the check and as = for CheckID, so it names one check.
        /// </summary>
        private string DelEmergencyMaterialCheck(DataRow dr)
        {
            ExecResult success = new ExecResult();
            string strSql = "";
            try
            {
                string idList = dr["idList"].ToString().Replace("'", "''");
                strSql = " UPDATE Tb_Emergency_MaterialCheck SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelTime=GETDATE() " +
                "WHERE ISNULL(IsDelete,0)=0 AND ID in ('" + idList + "');" +
                " UPDATE Tb_Emergency_MaterialCheckDetail SET IsDelete=1,DelUserId='" + Bp.LoginUserCode + "',DelTime=GETDATE() " +
                "WHERE ISNULL(IsDelete,0)=0 AND CheckID ='" + idList + "';";

                success.result = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(strSql) > 0;
            }
            catch (Exception ex)
            {
                success.msg = "程序异常!";
                success.data = ex.ToString();
            }
            return Newtonsoft.Json.JsonConvert.SerializeObject(success);
        }
        /// <summary>
        /// Pages selectable materials from the ForSelect view; the type filter uses the splicing
        /// helper's charindex operator instead of equality, and the ordering matches the main
        /// material list.
        /// </summary>
        private string GetEmergencyMaterialListForSelect(DataRow dr)
        {
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr,
                    new[,] {
                        { "MaterialCategoryID", "=" },
                        { "MaterialNameID", "stringin" },
                        { "CommID", "=" },
                        { "EmergencyTypeID", "charindex" } //应急类型

                    });

                sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";

                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts,
                    sqlWhere, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"]),
                    "CommID,MaterialCategoryID,MaterialNameID", 0, "View_Tb_Emergency_MaterialFilterForSelect", "ID");

                return JSONHelper.ToEasyUiGrid(ds);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        /// <summary>
        /// Returns the live detail rows of one check, unpaged, as EasyUI JSON ordered by community
        /// and then material.
        /// </summary>
        private string GetEmergencyMaterialCheckGetMaterialList(DataRow dr)
        {
            try
            {
                string sqlWhere = Help.GetSqlParamSplicing(dr,
                    new[,] {
                        { "CheckID", "=" } ,
                        { "CommID", "=" }

                    });


                sqlWhere += "  AND ISNULL(IsDelete,0)=0 ";
                // 1=1 anchors the spliced fragment, and the deletion condition appended after it
                // applies to the detail view.
                string sql = @"select * from View_Tb_Emergency_MaterialCheckDetailFilter  where 1=1 " + sqlWhere + " order by CommID,MaterialID";
                DataTable dt = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
                return JSONHelper.DataTableToEasyUiJson(dt);
            }
            catch (Exception ex)
            {
                ExecResult successData = new ExecResult();
                successData.msg = "程序异常!";
                successData.data = ex.ToString();
                return Newtonsoft.Json.JsonConvert.SerializeObject(successData);
            }
        }
        #endregion 应急物资盘库

        #endregion
    }
}
