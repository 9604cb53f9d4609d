/*
 * Serves role management requests: Operate takes an operation name and a DataTable whose first row
 * holds the arguments, sends it to one private handler and returns that handler's string. RoleList
 * builds a SQL WHERE fragment from department and name filters and the login user's organ scope,
 * reads one page of view_Sys_Role_Filter and returns it as EasyUI grid JSON. SaveRole and DelRole
 * call TWBusinRule on the login connection. SetSysRole and SetUser pass two codes to stored
 * procedures on the private connection. Each writing handler returns "true" once its call returns.
 */
using BusinessRule;
using DBComTables.Sys;
using ELBELIA.DBUtility;
using System;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Security.Policy;
using System.Text;
namespace Libraries {
    /***
     * 角色管理
     * **/
    public class Role : PubInfo {
        #region 角色管理
        /// <summary>
        /// Supplies the login connection string and the login user's organ, roles and CommID that
        /// the handlers read.
        /// </summary>
        private BasePage Bp = new BasePage();
        public override string Operate(string OpType, DataTable Data) {
            string s = "";
            var tree = new EasyUiTree();
            var ds = new DataSet();
            // Data must have at least one row, because this runs before the switch for every
            // operation.
            var srow = Data.Rows[0];
            var dic = new System.Text.StringBuilder();
            switch (OpType) {
                case "RoleList":
                    s = RoleList(Data); break;
                case "SaveRole":
                    s = SaveRole(Data); break;
                case "DelRole":
                    s = DelRole(Data); break;
                case "SetSysRole":
                    s = SetSysRole(Data); break;
                case "SetUser":
                    s = SetUser(Data); break;
                // An unknown OpType returns the empty string.
                default:
                    break;
            }
            return s;
        }
        /// <summary>
        /// 监管角色
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SetSysRole(DataTable Data) {
            var Rows = Data.Rows[0];
            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@RoleCode",Rows["RoleCode"].ToString()),
                new SqlParameter("@SysRoleCode",Rows["SysRoleCode"].ToString())
            };
            var db = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            // The procedure's result set is not read, so the method returns "true" once the call
            // returns.
            db.RunProcedure("Proc_Role_SetSysRole", parms, "ds");
            return "true";
        }
        /// <summary>
        /// 设置角色下的用户
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SetUser(DataTable Data) {
            var Rows = Data.Rows[0];
            SqlParameter[] parms = new SqlParameter[] {
                new SqlParameter("@RoleCode",Rows["RoleCode"].ToString()),
                new SqlParameter("@UserCode",Rows["UserCode"].ToString())
            };
            var db = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            db.RunProcedure("Proc_Role_SetUser", parms, "ds");
            return "true";
        }
        /// <summary>
        /// 删除角色
        /// </summary>
        /// <param name="Data"></param>
        private string DelRole(DataTable Data) {
            var srow = Data.Rows[0];
            // Unlike SetSysRole and SetUser, role deletion goes through the login connection.
            TWBusinRule TUbll = new TWBusinRule(Bp.LoginSQLConnStr);
            TUbll.Sys_Role_Base_Delete(srow["RoleCode"].ToString());
            return "true";
        }

        /// <summary>
        /// 添加或修改
        /// </summary>
        /// <param name="Data"></param>
        private string SaveRole(DataTable Data) {
            var srow = Data.Rows[0];
            TbSysRole md = new TbSysRole();
            md = BaseModel<TbSysRole>.ToModel(srow);
            // The caller sends the text "empty" in any letter case to mean no department, so it is
            // stored as an empty DepCode.
            if (srow["DepCode"].ToString().ToLower() == "empty") {
                md.DepCode = "";
            }
            // A blank SysRoleName clears the linked SysRoleCode on the model.
            if (srow["SysRoleName"].ToString().ToLower() == "") {
                md.SysRoleCode = "";
            }
            var bc = new TWBusinRule(Bp.LoginSQLConnStr);
            // Only the exact value "edit" updates; any other OpType, including a missing one,
            // inserts.
            if (srow["OpType"].ToString() == "edit") {
                bc.Sys_Role_Base_Update(ref md);
            } else {
                bc.Sys_Role_Base_Insert(ref md);
            }
            return "true";
        }
        /// <summary>
        /// 获取角色列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string RoleList(DataTable Data) {
            int TotalCount, Pages;
            var where = "";
            var srow = Data.Rows[0];
            string DepCode = srow["DepCode"].ToString();
            // Doubling single quotes keeps the code inside the quoted SQL literal built below.
            string SafeDepCode = DepCode.Replace("'", "''");
            // "all" adds no department filter, and "empty" keeps roles whose DepCode is null or
            // blank.
            if (DepCode.ToLower() != "all") {
                if (DepCode.ToLower() != "empty") {
                    // When an IsLevel column is present, DepCode "01" matches SortDepCode "01" and
                    // every code starting with it; without it, only "01" matches.
                    if (Data.Columns.Contains("IsLevel")) {
                        where += " and SortDepCode like '" + SafeDepCode + "%' ";
                    } else { where += " and SortDepCode = '" + SafeDepCode + "' "; }
                } else { where += " and isnull(DepCode,'') = ''"; }
            }
            if (srow.Table.Columns.Contains("DepName") && !string.IsNullOrEmpty(srow["DepName"].ToString())) {
                where += " and DepName like '%" + AppGlobal.ToWildcard(srow["DepName"].ToString()).Replace("'", "''") + "%' ";
            }
            if (srow.Table.Columns.Contains("RoleName") && !string.IsNullOrEmpty(srow["RoleName"].ToString())) {
                where += " and RoleName like '%" + AppGlobal.ToWildcard(srow["RoleName"].ToString()).Replace("'", "''") + "%' ";
            }
            //多银行多机构下 读取所属机构下的所有内部用户
            if (Bp.LoginOrganCode != TypeRule.TWSysNodeCode.BlocCode && Bp.LoginOrganCode != "") {
                where += " AND (DepCode IN(SELECT DepCode FROM Tb_Sys_DepartmentRolePermissions WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0) OR ISNULL(DepCode,'')='')";
            }
            //多银行版下 若是银行系统用户只能读取自己的个人用户
            else if (Bp.LoginCommID != "0") {
                where += " AND (DepCode IN(SELECT DepCode FROM Tb_Sys_DepartmentRolePermissions WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0) OR ISNULL(DepCode,'')='')";
            }

            // By here, when the login organ is neither the bloc node nor blank, or LoginCommID is
            // not "0", the filter also keeps only roles with no department or whose department has
            // a permission row whose RoleCode occurs within the quote-stripped LoginRoles text.
            // The page and rows columns of the first row give the page number and page size.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalCount, out Pages, where.ToString(),
                Convert.ToInt32(srow["page"]), Convert.ToInt32(srow["rows"].ToString()),
                "DepCode", 0, "view_Sys_Role_Filter", "RoleCode");
            // Only the returned DataSet goes into the grid JSON.
            string ReturnStr = JSONHelper.ToEasyUiGrid(ds);
            return ReturnStr;
        }
        #endregion
    }
}
