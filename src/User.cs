/*
 * Handles user-administration requests: `Operate` takes an operation name and a one-row DataTable
 * of request fields, then hands that row to a private handler. The list handlers build a string of
 * " and ..." SQL conditions from the row and the session values on `Bp`. They pass it to
 * `BaseGetData.GetList` with the row's page and rows values, and return the result as an EasyUI
 * grid JSON string. The save and password handlers write to several tables on the private
 * connection string: the password edit history, `Tb_Sys_UserSubsidiary` (term dates) and the
 * user-community links. `GetUserIsDisable` later reads those term dates to disable an account or
 * report when it is due. Two Active Directory helpers check accounts over LDAP when the "IsAd" web
 * setting is "true".
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.DirectoryServices;
using HM.Model.Sys;
using HM.BLL.Sys;
using System.Data.SqlClient;
using HM.DBUtility;
using Common;
using TypeRule;
using BusinessRule;
namespace Libraries
{
    /// <summary>
    /// Returns are plain strings: "true", an empty string, a key or list result on success, or text
    /// starting with "false:" when a check fails.
    /// </summary>
    public class User:PubInfo 
    {
        /// <summary>
        /// Each instance gets its own `BasePage`, which supplies every session value used here:
        /// login user code, login sign code, system code, organ code, community id, roles, the
        /// login connection string and the export SQL slot.
        /// </summary>
        BasePage Bp = new BasePage();

        /// <summary>
        /// `OpType` picks one handler by exact, case-sensitive match. `Data` carries the request
        /// fields as columns of its first row; each handler reads the columns it needs from that
        /// row.
        /// </summary>
        public override string Operate(string OpType, System.Data.DataTable Data)
        {
            string Result = "";
            EasyUiTree ET = new EasyUiTree(); 
            DataSet Ds = new DataSet();

            // Row 0 is read before dispatch, so `Data` needs at least one row for every operation;
            // an empty table throws here.
            DataRow DataRow0 = Data.Rows[0];
            StringBuilder SB = new StringBuilder();
            switch (OpType)
            {
                #region 负责人列表
                case "KeeperList":
                    Result = KeeperList(Data);
                    break;
                #endregion

                #region 用户列表
                case "UserList":
                    Result = UserList(Data);
                    break;
                #endregion

                #region 用户列表供选择
                case "UserList_Role":
                    Result = UserList_Role(Data);
                    break;
                #endregion

                #region 选择用户列表
                case "SelUserList":
                    Result = SelUserList(Data);
                    break;
                #endregion

                #region 删除用户
                case "DelUser":
                    // DelUser returns nothing, so this operation always yields an empty string to
                    // the caller.
                    DelUser(DataRow0["UserCode"].ToString(), DataRow0["UserName"].ToString());
                    break;
                #endregion

                #region 保存用户
                case "SaveUser":
                    Result = SaveUser(Data);
                    break;
                #endregion

                #region 角色列表
                case "RoleList":
                    Result = RoleList(Data);
                    break;
                #endregion

                #region 删除用户角色
                case "DelUserRole":
                    Result = DelUserRole(Data);
                    break;
                #endregion

                #region 保存用户角色
                case "SaveUserRole":
                    Result = SaveUserRole(Data);
                    break;
                #endregion

                #region 更改密码
                case "ChangePassword":
                    Result = ChangePassword(Data);
                    break;
                #endregion

                #region 初次更改密码
                case "FirstLoginChangePassword":
                    Result = FirstLoginChangePassword(Data);
                    break;
                #endregion
                #region 取得用户是否禁用
                case "GetUserIsDisable":
                    Result = GetUserIsDisable(Data);
                    break;
                #endregion
                #region 取得用户信息供聊天室显示
                case "GetUserCode":
                    // Looks up the display name for a user code. An empty code, or a code with no
                    // matching row, leaves the result as an empty string.
                    if (DataRow0["UserCode"].ToString() != "")
                    {
                        Tb_Sys_User mdl = new Tb_Sys_User();
                        Bll_Tb_Sys_User bll = new Bll_Tb_Sys_User();
                        // The code is quoted through `SqlStr` before it becomes part of the
                        // `GetList` filter.
                        DataTable dt = bll.GetList("UserCode='" + SqlStr(DataRow0["UserCode"].ToString()) + "'").Tables[0];
                        if (dt.Rows.Count > 0)
                        {
                            Result = dt.Rows[0]["UserName"].ToString();
                        }
                    }


                    break;
                #endregion

                #region 企业帐户列表
                case "QYUserList":
                    Result = QYUserList(Data);
                    break;
                #endregion

                #region 外委单位负责人列表
                case "UserJHList":
                    Result = UserJHList(Data);
                    break;
                #endregion
            }
            // An `OpType` that matches no case falls through and returns an empty string.
            return Result;
        }

        /// <summary>
        /// SQL字符串转义
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private static string SqlStr(string Value)
        {
            // Doubles every single quote so the value can sit inside a T-SQL string literal; for
            // example O'Neil becomes O''Neil, and null becomes an empty string.
            return (Value ?? "").Replace("'", "''");
        }

        /// <summary>
        /// LDAP过滤条件转义
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        private static string LdapStr(string Value)
        {
            // Escapes the characters that carry meaning in an LDAP search filter as a backslash
            // plus two hex digits. For example a*b(c) becomes a\2ab\28c\29; all other characters
            // are copied unchanged.
            StringBuilder SB = new StringBuilder();
            foreach (char C in Value ?? "")
            {
                switch (C)
                {
                    case '\\': SB.Append("\\5c"); break;
                    case '*': SB.Append("\\2a"); break;
                    case '(': SB.Append("\\28"); break;
                    case ')': SB.Append("\\29"); break;
                    case '\0': SB.Append("\\00"); break;
                    default: SB.Append(C); break;
                }
            }
            return SB.ToString();
        }

        /// <summary>
        /// 外委单位负责人列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string UserJHList(DataTable Data)
        {
            string Result = "";
            int PageCount, PageSize;
            string SQLEx = "";
            
            DataRow DataRow0 = Data.Rows[0];

            // UserName filters are substring matches. The value is trimmed, passed through
            // `AppGlobal.ToWildcard`, has its quotes doubled and is wrapped in % on both sides.
            if (DataRow0["UserName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and UserName like '%" + AppGlobal.ToWildcard(DataRow0["UserName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            // hiCommID is optional: the column may be missing or blank. When present it is
            // converted with `AppGlobal.StrToInt`, so only a number reaches the CommID condition.
            if (Data.Columns.Contains("hiCommID") && DataRow0["hiCommID"].ToString() != "")
            {
                SQLEx = SQLEx + " and CommID=" + AppGlobal.StrToInt(DataRow0["hiCommID"].ToString());
            }

           
            // Reads the page number and page size from the page and rows columns, and pages over
            // the `View_HSPR_IncidentTypeProcessPostUserAll` view ordered by `UserCode`.
            DataSet Ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out PageSize, SQLEx.ToString(), Convert.ToInt32(DataRow0["page"]), Convert.ToInt32(DataRow0["rows"].ToString()), "UserCode", 0, "View_HSPR_IncidentTypeProcessPostUserAll", "UserCode");
            Result = JSONHelper.ToEasyUiGrid(Ds);
            return Result;
        }

        private string ChangePassword(DataTable Data)
        {
            string result = "";
            DataRow DataRow0 = Data.Rows[0];
            // The old password has its quotes doubled because it goes straight into the filter
            // text. The new password is handed unchanged to the business-rule methods below.
            string OldPassWord = SqlStr(DataRow0["OldPWD"].ToString());
            string NewPassWord = DataRow0["NewPWD"].ToString();
            

            // A non-empty login system code means the session belongs to a corporate (property)
            // account checked against the corp table; otherwise the ordinary system-user table is
            // used.
            if (Bp.LoginSysCode != "")
            {
                //物业
                string LoginCode = Bp.LoginSysCode;
                // The old password is checked by filtering for a live, not-deleted row with this
                // login code, this password and the property registration type. No match means the
                // old password was wrong.
                string SQLEx = " and IsDelete = 0 and LoginCode = '" + LoginCode + "' and LoginPassWD='" + OldPassWord + "'";
                SQLEx = SQLEx + " and RegType = " + TypeRule.TWRegType.Property+" ";
                
                DBComTables.Corp.TbSystemCorp Stu = new DBComTables.Corp.TbSystemCorp();
                Stu.SQLEx = SQLEx;
                DataTable Dt = new BusinessRule.TWBusinRule().System_Corp_Base_Filter(ref Stu);
                // On a match, the steps run in order: record the old password in the history
                // table, change the password, then restart the account's term date.
                if (Dt.Rows.Count > 0)
                {
                    //修改前保存旧密码
                    string hissql = "insert into Tb_Sys_UserEditHistory values('" + Bp.LoginUserCode + "','" + OldPassWord + "','"+DateTime.Now.ToString("yyyy-MM-dd")+"','" + Bp.LoginUserCode + "')";
                    // The history row stores the user code, the old password, today's date as
                    // yyyy-MM-dd and the user who made the change; here the last two user values
                    // are the same login user.
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(hissql);
                    // Corp accounts are updated by login code, not user code.
                    new BusinessRule.TWBusinRule().System_Corp_ChanagePWD(LoginCode, NewPassWord);
                    //添加或更改用户权限时间
                    string usersql = "select * from Tb_Sys_UserSubsidiary where UserCode='" + Bp.LoginUserCode + "'";
                    // The subsidiary row is keyed by user code. Its `TermTime` restarts the
                    // three-month window that `GetUserIsDisable` measures, so a password change
                    // postpones disabling.
                    DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(usersql).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        string termTime = DateTime.Now.ToString("yyyy-MM-dd");
                        // The existing row gets today's date as its new term and is re-enabled
                        // with IsDisable=0.
                        string sql = "update Tb_Sys_UserSubsidiary set TermTime='" + termTime + "',IsDisable=0 where UserCode='" + Bp.LoginUserCode + "'";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                    }
                    else
                    {
                        string termTime = DateTime.Now.ToString("yyyy-MM-dd");
                        // Users without a subsidiary row get one, with today as the term and the
                        // other two columns empty.
                        string sql = "insert into Tb_Sys_UserSubsidiary values('" + Bp.LoginUserCode + "','" + termTime + "','','')";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                    }
                }
                else
                {
                    // The result stays empty on success; only a failed old-password match returns
                    // a "false:" message.
                    result = "false:旧密码输入错误";
                }
                Dt.Dispose();
            }
            else
            {
                DBComTables.Sys.TbSysUser Stu = new DBComTables.Sys.TbSysUser();
                // System users are matched by the login user code and the old password, again
                // ignoring deleted rows.
                Stu.SQLEx = " and UserCode='" + Bp.LoginUserCode + "' and PassWord='" + OldPassWord + "' and IsDelete = 0 ";
                DataTable Dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_User_Base_Filter(ref Stu);
                if (Dt.Rows.Count > 0)
                {
                    //修改前保存旧密码
                    string hissql = "insert into Tb_Sys_UserEditHistory values('" + Bp.LoginUserCode + "','" + OldPassWord + "','"+DateTime.Now.ToString("yyyy-MM-dd")+"','" + Bp.LoginUserCode + "')";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(hissql);
                    // The value from `AppGlobal.GetWebMailPwd` is stored next to the new password
                    // by `Sys_User_ChanagePWD`.
                    string Webpwd = AppGlobal.GetWebMailPwd(NewPassWord);
                    new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_User_ChanagePWD(Bp.LoginUserCode, "",NewPassWord, 0, Webpwd.ToString());
                    //添加或更改用户权限时间
                    string usersql = "select * from Tb_Sys_UserSubsidiary where UserCode='" + Bp.LoginUserCode + "'";
                    DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(usersql).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        string termTime = DateTime.Now.ToString("yyyy-MM-dd");
                        string sql = "update Tb_Sys_UserSubsidiary set TermTime='" + termTime + "',IsDisable=0 where UserCode='" + Bp.LoginUserCode + "'";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                    }
                    else
                    {
                        string termTime = DateTime.Now.ToString("yyyy-MM-dd");
                        string sql = "insert into Tb_Sys_UserSubsidiary values('" + Bp.LoginUserCode + "','" + termTime + "','','')";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                    }
                }
                else
                {
                    result = "false:旧密码输入错误";
                }
                Dt.Dispose();
            }
            return result;
        }
        
        /// <summary>
        /// 初次登录修改密码
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FirstLoginChangePassword(DataTable Data)
        {
            string result = "";
            DataRow DataRow0 = Data.Rows[0];
            // Follows the same path as `ChangePassword`, with two additions. When a subsidiary row
            // already exists, it clears the stored login-error rows, and it marks the user as past
            // first login.
            string OldPassWord = SqlStr(DataRow0["OldPWD"].ToString());
            string NewPassWord = DataRow0["NewPWD"].ToString();

            if (Bp.LoginSysCode != "")
            {
                //物业
                string LoginCode = Bp.LoginSysCode;
                string SQLEx = " and IsDelete = 0 and LoginCode = '" + LoginCode + "' and LoginPassWD='" + OldPassWord + "'";
                SQLEx = SQLEx + " and RegType = " + TypeRule.TWRegType.Property+" ";

                DBComTables.Corp.TbSystemCorp Stu = new DBComTables.Corp.TbSystemCorp();
                Stu.SQLEx = SQLEx;
                DataTable Dt = new BusinessRule.TWBusinRule().System_Corp_Base_Filter(ref Stu);
                if (Dt.Rows.Count > 0)
                {
                    //修改前保存旧密码
                    string hissql = "insert into Tb_Sys_UserEditHistory values('" + Bp.LoginUserCode + "','" + OldPassWord + "','"+DateTime.Now.ToString("yyyy-MM-dd")+"','" + Bp.LoginUserCode + "')";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(hissql);
                    new BusinessRule.TWBusinRule().System_Corp_ChanagePWD(LoginCode, NewPassWord);
                    //添加或更改用户权限时间
                    string usersql = "select * from Tb_Sys_UserSubsidiary where UserCode='" + Bp.LoginUserCode + "'";
                    DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(usersql).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        string termTime = DateTime.Now.ToString("yyyy-MM-dd");
                        string sql = "update Tb_Sys_UserSubsidiary set TermTime='" + termTime + "',IsDisable=0 where UserCode='" + Bp.LoginUserCode + "'";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                        // Login-error rows are keyed by the login sign code, not the user code.
                        // They are removed only in the branch where the subsidiary row already
                        // existed.
                        sql = "DELETE Tb_Sys_UserLogPswError WHERE LoginUserCode='"+Bp.LoginSignCode+"'";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                    }
                    else
                    {
                        string termTime = DateTime.Now.ToString("yyyy-MM-dd");
                        string sql = "insert into Tb_Sys_UserSubsidiary values('" + Bp.LoginUserCode + "','" + termTime + "','','')";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                    }

                    //更改初次登录
                    string updateSql = string.Format("update  Tb_Sys_User set IsFirstLogin=1 where UserCode='{0}'", Bp.LoginUserCode);

                    // Sets IsFirstLogin to 1 for the login user code on the private connection.
                    // The returned row count is not checked.
                    int resultCount = new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(updateSql);
                }
                else
                {
                    result = "false:旧密码输入错误";
                }
                Dt.Dispose();
            }
            else
            {
                DBComTables.Sys.TbSysUser Stu = new DBComTables.Sys.TbSysUser();
                Stu.SQLEx = " and UserCode='" + Bp.LoginUserCode + "' and PassWord='" + OldPassWord + "' and IsDelete = 0 ";
                DataTable Dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_User_Base_Filter(ref Stu);
                if (Dt.Rows.Count > 0)
                {
                    //修改前保存旧密码
                    string hissql = "insert into Tb_Sys_UserEditHistory values('" + Bp.LoginUserCode + "','" + OldPassWord + "','"+DateTime.Now.ToString("yyyy-MM-dd")+"','" + Bp.LoginUserCode + "')";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(hissql);
                    string Webpwd = AppGlobal.GetWebMailPwd(NewPassWord);
                    new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_User_ChanagePWD(Bp.LoginUserCode, "", NewPassWord, 0, Webpwd.ToString());
                    //添加或更改用户权限时间
                    string usersql = "select * from Tb_Sys_UserSubsidiary where UserCode='" + Bp.LoginUserCode + "'";
                    DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(usersql).Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        string termTime = DateTime.Now.ToString("yyyy-MM-dd");
                        string sql = "update Tb_Sys_UserSubsidiary set TermTime='" + termTime + "',IsDisable=0 where UserCode='" + Bp.LoginUserCode + "'";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                        sql = "DELETE Tb_Sys_UserLogPswError WHERE LoginUserCode='" + Bp.LoginSignCode + "'";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                    }
                    else
                    {
                        string termTime = DateTime.Now.ToString("yyyy-MM-dd");
                        string sql = "insert into Tb_Sys_UserSubsidiary values('" + Bp.LoginUserCode + "','" + termTime + "','','')";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                    }
                    //更改初次登录
                    string updateSql = string.Format("update  Tb_Sys_User set IsFirstLogin=1 where UserCode='{0}'", Bp.LoginUserCode);

                      // In the system-user branch, the same IsFirstLogin update runs on the login
                      // connection string instead of the private one.
                      int resultCount = new DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(updateSql);
                }
                else
                {
                    result = "false:旧密码输入错误";
                }
                Dt.Dispose();
            }
            return result;
        }
         
        
         /// <summary>
        /// 保存用户角色
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SaveUserRole(DataTable Data)
        {
            DataRow DataRow0 = Data.Rows[0];
            Tb_Sys_UserRole Mdl = new Tb_Sys_UserRole();
            Bll_Tb_Sys_UserRole Bll = new Bll_Tb_Sys_UserRole();

            // Loads any existing user-role row for the given code, then `ToModel` overlays the
            // request row's fields onto it.
            Mdl = Bll.GetModel(DataRow0["UserRoleCode"].ToString());
            BaseModel<Tb_Sys_UserRole>.ToModel(ref Mdl, DataRow0);
            // An empty `UserRoleCode` means a new row, which gets a fresh GUID as its key; any
            // other value updates the loaded row. Both paths return "true".
            if (DataRow0["UserRoleCode"].ToString() == "")
            {
                Mdl.UserRoleCode = Guid.NewGuid().ToString();
                Bll.Add(Mdl);

            }
            else
            {
                Bll.Update(Mdl);
            }
            return "true";
        }

        /// <summary>
        /// 删除用户角色
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DelUserRole(DataTable Data)
        {
            DataRow DataRow0 = Data.Rows[0];
            Bll_Tb_Sys_UserRole Bll = new Bll_Tb_Sys_UserRole();
            // Deletes by `UserRoleCode` and always reports "true".
            Bll.Delete(DataRow0["UserRoleCode"].ToString());
            return "true";
        }

        /// <summary>
        /// 保存用户
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SaveUser(DataTable Data)
        {
            string Result = "true";
            DataRow DataRow0 = Data.Rows[0];
            // Validation runs in a fixed order: duplicate login code, then duplicate employee
            // code, then the Active Directory check. The first failure returns a "false:" message.
            // The old values are passed so a record can keep its own unchanged code.
            if ((new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr)).Sys_User_CheckLoginCode(DataRow0["LoginCode"].ToString(), DataRow0["OldLoginCode"].ToString()) == true)
            {
                Result = "false:此登录帐号已经重复,请重新输入登录帐号!";
                return Result;
            }
            else if ((new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_User_CheckEmployeeCode(DataRow0["EmployeeCode"].ToString(), DataRow0["OldEmployeeCode"].ToString())) == true)
            {
                Result = "false:此工号已经重复,请重新输入工号";
                return Result;
            }
            else
            {

                // When AD checking is off, or its setting cannot be read, `IsAdUser` returns
                // "true" and the save goes ahead.
                string adResult=IsAdUser(DataRow0["LoginCode"].ToString());
                if (adResult!="true")
                {
                    Result = "false:"+adResult;
                    return Result;
                }
                Tb_Sys_User Mdl = new Tb_Sys_User();
                Bll_Tb_Sys_User Bll = new Bll_Tb_Sys_User();

                // The model is loaded by `UserCode` and then overlaid with the row's fields. `pwd`
                // keeps the password as it stands after that overlay, so it can be compared with a
                // newly entered `LoginPwd`.
                Mdl = Bll.GetModel(DataRow0["UserCode"].ToString());
                BaseModel<Tb_Sys_User>.ToModel(ref Mdl, DataRow0);
                string pwd = Mdl.PassWord;
                // A blank `LoginPwd` leaves the current password in place.
                if (DataRow0["LoginPwd"].ToString() != "")
                {
                    Mdl.PassWord = DataRow0["LoginPwd"].ToString();
                }
                // OpType here is a column of the request row, not the `Operate` argument: "edit"
                // updates an existing user, and any other value adds a new one.
                if (DataRow0["OpType"].ToString() == "edit")
                {
                    Bll.Update(Mdl);
                    //添加用户小区表
                    string del = "delete from Tb_Sys_UserCommunity where UserCode='" + SqlStr(Mdl.UserCode) + "'";
                    // The user's community links are replaced, not merged. All existing rows are
                    // deleted, then one row is inserted per item of the comma-separated `CommIDs`,
                    // split by `F_Split`; for example "3,7" yields two links.
                    string insert = "insert into Tb_Sys_UserCommunity select '" + SqlStr(Mdl.UserCode) + "',[value] from F_Split('" + SqlStr(DataRow0["CommIDs"].ToString()) + "',',')";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(del);
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(insert);
                    // History and term reset happen only when a non-blank `LoginPwd` differs from
                    // the password held in `pwd`.
                    if (DataRow0["LoginPwd"].ToString() != "" && pwd != DataRow0["LoginPwd"].ToString())
                    {
                        //添加记录修改密码的历史表
                        string historysql = "insert into Tb_Sys_UserEditHistory values('" + SqlStr(Mdl.UserCode) + "','" + SqlStr(pwd) + "','"+DateTime.Now.ToString("yyyy-MM-dd")+"','" + Bp.LoginUserCode + "')";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(historysql);
                        //添加或更改用户权限时间
                        string usersql = "select * from Tb_Sys_UserSubsidiary where UserCode='" + SqlStr(Mdl.UserCode) + "'";
                        DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(usersql).Tables[0];
                        if (dt.Rows.Count > 0)
                        {
                            string termTime = DateTime.Now.ToString("yyyy-MM-dd");
                            // Besides restarting the term and re-enabling the account, this clears
                            // `InvalidTime` and then the login-error rows stored under the user's
                            // login code.
                            string sql = "update Tb_Sys_UserSubsidiary set TermTime='" + termTime + "',IsDisable=0,InvalidTime='' where UserCode='" + SqlStr(Mdl.UserCode) + "'";
                            new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                            sql = "DELETE Tb_Sys_UserLogPswError WHERE LoginUserCode='" + SqlStr(Mdl.LoginCode) + "'";
                            new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                        }
                        else
                        {
                            string termTime = DateTime.Now.ToString("yyyy-MM-dd");
                            string sql = "insert into Tb_Sys_UserSubsidiary values('" + SqlStr(Mdl.UserCode) + "','" + termTime + "','','')";
                            new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                        }
                    }
                }
                else
                {
                    // New users take their code from `Sys_User_GetMaxNum` and start as not
                    // deleted. They always get a fresh subsidiary row dated today.
                    Mdl.UserCode = Sys_User_GetMaxNum("");
                    Mdl.IsDelete = 0;
                    Bll.Add(Mdl);
                    //添加用户小区表
                    string del = "delete from Tb_Sys_UserCommunity where UserCode='" + Mdl.UserCode + "'";
                    string insert = "insert into Tb_Sys_UserCommunity select '" + Mdl.UserCode + "',[value] from F_Split('" + SqlStr(DataRow0["CommIDs"].ToString()) + "',',')";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(del);
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(insert);
                    //添加用户权限时间
                    string termTime = DateTime.Now.ToString("yyyy-MM-dd");
                    string sql = "insert into Tb_Sys_UserSubsidiary values('" + Mdl.UserCode + "','" + termTime + "','','')";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
                }
                (new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr)).Sys_UserRole_Base_DeleteMain(Mdl.UserCode.ToString());
                // Roles are always removed first and then re-added from the `UserRoleList` JSON. A
                // value of exactly "[]" therefore leaves the user with no roles, and each listed
                // `RoleCode` becomes a new row with its own GUID.
                if (DataRow0["UserRoleList"].ToString() != "[]")
                {
                    DataTable RoleDt = JSONHelper.JsonToDataTable(DataRow0["UserRoleList"].ToString());
                    DataRow dr;
                    for (int i = 0; i < RoleDt.Rows.Count; i++)
                    {
                        dr = RoleDt.Rows[i];
                        DBComTables.Sys.TbSysUserRole S = new DBComTables.Sys.TbSysUserRole();
                        S.UserRoleCode = Guid.NewGuid().ToString();
                        S.UserCode = Mdl.UserCode.ToString();
                        S.RoleCode = dr["RoleCode"].ToString();
                        (new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr)).Sys_UserRole_Base_Insert(S);
                    }
                }
                // On success the caller receives the user code, which for a new user is the one
                // just generated.
                return Mdl.UserCode.ToString();
            }
        }


        /// <summary>
        /// 活动目录验证用户名密码是否正确
        /// </summary>
        /// <param name="username"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        public static string IsAuthenticated(string username, string pwd)
        {
            // Verifies a user's own credentials against Active Directory. It returns "true" on
            // success, when AD checking is not "true", or when the setting cannot be read.
            // Otherwise it returns a failure message.
            string result = "true";
            string isAd;
            try
            {
                isAd = PubConstant.AppWebSettings("IsAd");//是否启用AD验证，true启用，false不启用
              
            }
            catch (Exception e)
            {

                // Any exception while reading the IsAd setting counts as AD being disabled and
                // lets the check pass.
                return "true";
            }
            string Domain = PubConstant.AppWebSettings("ADDomain");
            if (isAd == "true")
            {
                 try
                {
                    string domainAndUsername = Domain + @"\" + username;
                    // The entry binds as the user being checked, with the supplied password,
                    // against the domain from the ADDomain setting.
                    DirectoryEntry entry = new DirectoryEntry("LDAP://" + Domain, username, pwd);
                    // Reading `NativeObject` forces the LDAP bind now, so wrong credentials raise
                    // an exception here. That exception is caught below and returned as a message.
                    Object obj = entry.NativeObject;

                    DirectorySearcher search = new DirectorySearcher(entry);

                    // Looks up the account by sAMAccountName, with the name escaped through
                    // `LdapStr`, and loads only the cn property.
                    search.Filter = "(SAMAccountName=" + LdapStr(username) + ")";

                    search.PropertiesToLoad.Add("cn");

                    SearchResult searchResult = search.FindOne();

                    // A bind that succeeds but finds no matching account still counts as a
                    // failure.
                    if (searchResult == null)
                    {
                        return "活动目录验证该账号失败";
                        //验证账号错误
                    }
                    else
                    {
                        return "true";
                        //验证成功
                    }
                }
                catch (Exception ex)
                {
                    // Errors come back as the exception message after an Active Directory prefix.
                    // The save path returns this text after "false:".
                    return "活动目录:" + ex.Message.ToString();
                }
            }
            else
            {
                return result;
            }

        }

        /// <summary>
        /// 判断是否AD库用户
        /// </summary>
        /// <param name="username"></param>
        /// <returns></returns>
        public string IsAdUser(string username)
        {
            // Checks only that an account with this sAMAccountName exists in Active Directory. It
            // binds with the administrator name and password from the ADAdmin and ADPwd settings,
            // so the user's own password is not involved.
            string result = "true";
            string isAd;
            try
            {
                isAd = PubConstant.AppWebSettings("IsAd");//是否启用AD验证，true启用，false不启用

            }
            catch (Exception e)
            {

                return "true";
            }
            string Domain = PubConstant.AppWebSettings("ADDomain");
            if (isAd == "true")
            {
                try
                {
                    string ADAdmin = PubConstant.AppWebSettings("ADAdmin");//活动目录管理员
                    string ADPwd = PubConstant.AppWebSettings("ADPwd");//活动目录管理员密码
                    string domainAndUsername = Domain + @"\" + ADAdmin;
                    // Reading `NativeObject` forces the bind with the administrator credentials. A
                    // bind failure lands in the catch and is returned as a message.
                    DirectoryEntry entry = new DirectoryEntry("LDAP://" + Domain, ADAdmin, ADPwd);
                    Object obj = entry.NativeObject;

                    DirectorySearcher search = new DirectorySearcher(entry);

                    search.Filter = "(SAMAccountName=" + LdapStr(username) + ")";

                    search.PropertiesToLoad.Add("cn");

                    SearchResult searchResult = search.FindOne();

                    if (searchResult == null)
                    {
                        // Returning anything other than "true" makes `SaveUser` reject the save.
                        return "活动目录验证该账号失败";
                        //验证账号错误
                    }
                    else { return "true"; }
                }
                catch (Exception ex)
                {
                    return "活动目录:" + ex.Message.ToString();
                }
            }
            else
            {
                return result;
            }
        }


        private string Sys_User_GetMaxNum(string strSQL)
        {
            // The procedure receives one @SQLEx parameter of at most 3999 characters.
            SqlParameter[] Parameters = new SqlParameter[] { 
			    new SqlParameter("@SQLEx",SqlDbType.VarChar,3999) };
            DataTable Personnel = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Sys_User_GetMaxNum", Parameters, "RetDataSet").Tables[0];
            // The new user code is the first cell of the first row of the procedure's result; an
            // empty result set throws here.
            string Result= Personnel.Rows[0][0].ToString();
            return Result;
        }
    
        /// <summary>
        /// 角色列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string RoleList(DataTable Data)
        {
           

            int PageCount, PageSize;
            DataRow DataRow0 = Data.Rows[0];
            // Only roles for the given user code are listed. The code is passed through
            // `Common.DataSecurity.FilteSQLStr` before it is quoted.
            string SQLEx = " AND UserCode='" + Common.DataSecurity.FilteSQLStr(DataRow0["UserCode"].ToString()) + "'";

            // Asks for page 1 with 9999 rows, so all of a user's roles come back on one page,
            // limited to the named columns of `view_Sys_UserRole_Filter`.
            DataSet Ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out PageSize, SQLEx.ToString(), 1, 9999, "UserCode", 0, "view_Sys_UserRole_Filter", "UserRoleCode", "RoleCode,DepName,RoleName,SysRoleName,UserRoleCode,UserCode");

            string Result = JSONHelper.ToEasyUiGrid(Ds);
            return Result;
        }

        /// <summary>
        /// 删除用户
        /// </summary>
        /// <param name="UserCode"></param>
        /// <param name="UserName"></param>
        private void DelUser(string UserCode, string UserName)
        {
            (new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr)).Sys_User_Base_Delete(UserCode.ToString());
            // After deleting, an operation log entry is written with the user's name.
            Bp.WriteLog("用户设置", "删除用户" + UserName, "");
        }


        /// <summary>
        /// 选择用户列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SelUserList(DataTable Data)
        {
           

            int PageCount, PageSize;
            DataRow DataRow0 = Data.Rows[0];

            string SQLEx;
            // Deleted users are always left out, with a null IsDelete counting as 0.
            SQLEx = " AND " + "ISNULL(ISDELETE,0)=0 ";
            // The name condition is always added. A blank name gives like '%%', which matches
            // every non-null name.
            SQLEx = SQLEx + " And UserName like '%" + SqlStr(DataRow0["UserName"].ToString().Trim()) + "%' ";

            // RoleCode and SysRoleCode are optional filters: each applies only when its column
            // exists and is non-blank.
            if (Data.Columns.Contains("RoleCode") && DataRow0["RoleCode"].ToString() != "")
            {
                SQLEx = SQLEx + " AND RoleCode='" + SqlStr(DataRow0["RoleCode"].ToString()) + "' ";
            }
            
            if (Data.Columns.Contains("SysRoleCode")&& DataRow0["SysRoleCode"].ToString() != "")
            {
                SQLEx = SQLEx + " and SysRoleCode ='" + SqlStr(DataRow0["SysRoleCode"].ToString().Trim()) + "' ";//系统角色编号
            }

            // Pages over `view_Sys_UserRole_Filter`, so a user holding several roles can appear
            // once per role.
            DataSet Ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out PageSize, SQLEx.ToString(), Convert.ToInt32(DataRow0["page"]), Convert.ToInt32(DataRow0["rows"].ToString()), "UserCode", 0, "view_Sys_UserRole_Filter", "UserCode");

            string Result = JSONHelper.ToEasyUiGrid(Ds);
            return Result;
        }
        /// <summary>
        /// 负责人列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string KeeperList(DataTable Data)
        {
            int PageCount, PageSize;
            DataRow DataRow0 = Data.Rows[0];
            string SQLEx = " ";

            // The department code is a prefix filter on `SortDepCode`. "all" or "empty", in any
            // case, adds no condition; any other code, such as 01, matches 01 and codes below it,
            // such as 0102.
            string DepCode = DataRow0["DepCode"].ToString();
            if (DepCode.ToLower() != "all")
            {
                if (DepCode.ToLower() != "empty")
                {
                    SQLEx = SQLEx + " and ISNULL(SortDepCode,'') like '" + SqlStr(DepCode) + "%' ";
                }
            }

            if (Data.Columns.Contains("DepName") && DataRow0["DepName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and DepName like '%" + AppGlobal.ToWildcard(DataRow0["DepName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (Data.Columns.Contains("UserName") && DataRow0["UserName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and UserName like '%" + AppGlobal.ToWildcard(DataRow0["UserName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            //登录账号
            if (Data.Columns.Contains("LoginCode") && DataRow0["LoginCode"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and LoginCode like '%" + AppGlobal.ToWildcard(DataRow0["LoginCode"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (Data.Columns.Contains("RoleName") && DataRow0["RoleName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and UserRoleNames like '%" + AppGlobal.ToWildcard(DataRow0["RoleName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (Data.Columns.Contains("SysRoleName") && DataRow0["SysRoleName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and UserSysRoleNames like '%" + AppGlobal.ToWildcard(DataRow0["SysRoleName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (Data.Columns.Contains("CkMobile") && DataRow0["CkMobile"].ToString() != "")
            {
                // Any non-blank `CkMobile` value limits the list to users flagged for mobile use.
                SQLEx = SQLEx + " and Isnull(isMobile,0) = 1 ";
            }
 
            if (Data.Columns.Contains("IsDelete") && DataRow0["IsDelete"].ToString() != "")
            {
                // `IsDelete` is converted with `AppGlobal.StrToInt`, so only a number is compared
                // against the user's delete flag.
                SQLEx = SQLEx + " and Isnull(IsDelete,0) =" + AppGlobal.StrToInt(DataRow0["IsDelete"].ToString());
            }
            //添加角色查询条件
            if (Data.Columns.Contains("RoleCodes") && DataRow0["RoleCodes"].ToString() != "")
            {
                // `RoleCodes` is one string. A user qualifies when any role code of theirs occurs
                // as a substring inside it, as found by CHARINDEX.
                SQLEx = SQLEx + " and UserCode IN (SELECT UserCode FROM dbo.Tb_Sys_UserRole WHERE CHARINDEX(RoleCode,'" + SqlStr(DataRow0["RoleCodes"].ToString()) + "')>0)";
            }

            // Pages over `view_Sys_User_Filter` by `UserCode`.
            DataSet Ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out PageSize, SQLEx.ToString(), Convert.ToInt32(DataRow0["page"]), Convert.ToInt32(DataRow0["rows"].ToString()), "UserCode", 0, "view_Sys_User_Filter", "UserCode");

            string Result = JSONHelper.ToEasyUiGrid(Ds);
            return Result;
        }
        /// <summary>
        /// 用户列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string UserList(DataTable Data)
        {
            int PageCount, PageSize;
            DataRow DataRow0 = Data.Rows[0];
            string SQLEx = "";

            // Uses the same department, name, login, role, mobile, delete and `RoleCodes` filters
            // as `KeeperList`, and adds department scoping by the logged-in user's roles.
            string DepCode = DataRow0["DepCode"].ToString();
            if (DepCode.ToLower() != "all")
            {
                if (DepCode.ToLower() != "empty")
                {
                    SQLEx = SQLEx + " and ISNULL(SortDepCode,'') like '" + SqlStr(DepCode) + "%' ";
                }
            }

            if (Data.Columns.Contains("DepName") && DataRow0["DepName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and DepName like '%" + AppGlobal.ToWildcard(DataRow0["DepName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (Data.Columns.Contains("UserName") && DataRow0["UserName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and UserName like '%" + AppGlobal.ToWildcard(DataRow0["UserName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            //登录账号
            if (Data.Columns.Contains("LoginCode") && DataRow0["LoginCode"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and LoginCode like '%" + AppGlobal.ToWildcard(DataRow0["LoginCode"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (Data.Columns.Contains("RoleName") && DataRow0["RoleName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and UserRoleNames like '%" + AppGlobal.ToWildcard(DataRow0["RoleName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (Data.Columns.Contains("SysRoleName") && DataRow0["SysRoleName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and UserSysRoleNames like '%" + AppGlobal.ToWildcard(DataRow0["SysRoleName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (Data.Columns.Contains("CkMobile") && DataRow0["CkMobile"].ToString() != "")
            {
                SQLEx = SQLEx + " and Isnull(isMobile,0) = 1 ";
            }
            if (Data.Columns.Contains("IsDelete") && DataRow0["IsDelete"].ToString() != "")
            {
                SQLEx = SQLEx + " and Isnull(IsDelete,0) =" + AppGlobal.StrToInt(DataRow0["IsDelete"].ToString());
            }
            //添加角色查询条件
            if (Data.Columns.Contains("RoleCodes") && DataRow0["RoleCodes"].ToString() != "")
            {
                SQLEx = SQLEx + " and UserCode IN (SELECT UserCode FROM dbo.Tb_Sys_UserRole WHERE CHARINDEX(RoleCode,'" + SqlStr(DataRow0["RoleCodes"].ToString()) + "')>0)";
            }
            // The role scope is added unless the organ code is the bloc code or empty and the
            // community id is "0" as well. Both branches add the same clause.
            if (Bp.LoginOrganCode != TWSysNodeCode.BlocCode && Bp.LoginOrganCode != "")
            {
                // Keeps users whose department is granted to any of the login roles, compared by
                // substring against the login roles with quotes removed. Users with a null
                // `DepCode` are also kept: in T-SQL '''' is a one-character string holding a
                // quote, and the null maps to it and matches.
                SQLEx = SQLEx + " AND (DepCode IN(SELECT DepCode FROM Tb_Sys_DepartmentRolePermissions WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0) OR ISNULL(DepCode,'''')='''')";
            }
            else if (Bp.LoginCommID != "0")
            {
                SQLEx = SQLEx + " AND (DepCode IN(SELECT DepCode FROM Tb_Sys_DepartmentRolePermissions WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0) OR ISNULL(DepCode,'''')='''')";
            }
            DataSet Ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out PageSize, SQLEx.ToString(), Convert.ToInt32(DataRow0["page"]), Convert.ToInt32(DataRow0["rows"].ToString()), "UserCode", 0, "view_Sys_User_Filter", "UserCode");

            string Result = JSONHelper.ToEasyUiGrid(Ds);
            return Result;
        }
        /// <summary>
        /// 用户列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string UserList_Role(DataTable Data)
        {
            // Matches `UserList` in filters and role scoping, except that it has no `RoleCodes`
            // condition.
            int PageCount, PageSize;
            DataRow DataRow0 = Data.Rows[0];
            string SQLEx = "";

            string DepCode = DataRow0["DepCode"].ToString();
            if (DepCode.ToLower() != "all")
            {
                if (DepCode.ToLower() != "empty")
                {
                    SQLEx = SQLEx + " and ISNULL(SortDepCode,'') like '" + SqlStr(DepCode) + "%' ";
                }
            }

            if (Data.Columns.Contains("DepName") && DataRow0["DepName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and DepName like '%" + AppGlobal.ToWildcard(DataRow0["DepName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (Data.Columns.Contains("UserName") && DataRow0["UserName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and UserName like '%" + AppGlobal.ToWildcard(DataRow0["UserName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            //登录账号
            if (Data.Columns.Contains("LoginCode") && DataRow0["LoginCode"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and LoginCode like '%" + AppGlobal.ToWildcard(DataRow0["LoginCode"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (Data.Columns.Contains("RoleName") && DataRow0["RoleName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and UserRoleNames like '%" + AppGlobal.ToWildcard(DataRow0["RoleName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (Data.Columns.Contains("SysRoleName") && DataRow0["SysRoleName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and UserSysRoleNames like '%" + AppGlobal.ToWildcard(DataRow0["SysRoleName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (Data.Columns.Contains("CkMobile") && DataRow0["CkMobile"].ToString() != "")
            {
                SQLEx = SQLEx + " and Isnull(isMobile,0) = 1 ";
            }
            if (Data.Columns.Contains("IsDelete") && DataRow0["IsDelete"].ToString() != "")
            {
                SQLEx = SQLEx + " and Isnull(IsDelete,0) =" + AppGlobal.StrToInt(DataRow0["IsDelete"].ToString());
            }
            if (Bp.LoginOrganCode != TWSysNodeCode.BlocCode && Bp.LoginOrganCode != "")
            {
                SQLEx = SQLEx + " AND (DepCode IN(SELECT DepCode FROM Tb_Sys_DepartmentRolePermissions WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0) OR ISNULL(DepCode,'''')='''')";
            }
            else if (Bp.LoginCommID != "0")
            {
                SQLEx = SQLEx + " AND (DepCode IN(SELECT DepCode FROM Tb_Sys_DepartmentRolePermissions WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0) OR ISNULL(DepCode,'''')='''')";
            }
            DataSet Ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out PageSize, SQLEx.ToString(), Convert.ToInt32(DataRow0["page"]), Convert.ToInt32(DataRow0["rows"].ToString()), "UserCode", 0, "view_Sys_User_Filter", "UserCode");

            string Result = JSONHelper.ToEasyUiGrid(Ds);
            return Result;
        }


        /// <summary>
        /// 获取用户是否禁用
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetUserIsDisable(DataTable Data) 
        {
            string Result = "";
            // Needs the login user's subsidiary row. With no row, the result stays empty and
            // nothing is changed.
            string sql = "select * from Tb_Sys_UserSubsidiary where UserCode='" + Bp.LoginUserCode + "'";
            DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(sql).Tables[0];
            if (dt.Rows.Count > 0) //表中存在，判断是否即将到期，给与提示
            {
                string nowTime = System.DateTime.Now.ToString("yyyy-MM-dd");
                string termTime = dt.Rows[0]["TermTime"].ToString();
                // `TermTime` must parse as a date, or `Convert.ToDateTime` throws. It is the date
                // the term last restarted, set by the password and save handlers.
                DateTime termDt = Convert.ToDateTime(termTime);
                DateTime nowDt = Convert.ToDateTime(nowTime);
                // The account's window is three calendar months from the term date.
                DateTime sumDt = termDt.AddMonths(3);//判断是否已基地3个月
                TimeSpan timedt = new TimeSpan(termDt.Ticks);
                TimeSpan timenow = new TimeSpan(nowDt.Ticks);
                TimeSpan timesum = new TimeSpan(sumDt.Ticks);
                TimeSpan quTime = timenow.Subtract(timedt);
                TimeSpan sumTime = timesum.Subtract(timedt);
                // `del` is the number of days left in the window: the window's length in days
                // minus the days since the term date. For example, if 85 days have passed and the
                // three months span 91 days, del is 6.
                Int32 del = sumTime.Days - quTime.Days;//计算要禁用的天数


                //判断是时间是否已超3个月
                int            dateDiff = (nowDt.Year - termDt.Year) * 12 + (nowDt.Month - termDt.Month);

                // More than three calendar months marks the account disabled and stamps today as
                // its invalid time. The result is still returned empty.
                if (dateDiff > 3)
                {
                    //修改状态为禁用，结束时间为当天
                    string invalidTime = System.DateTime.Now.ToString("yyyy-MM-dd");
                    string upsql = "update Tb_Sys_UserSubsidiary set InvalidTime='" + invalidTime + "',IsDisable=1 where UserCode='" + Bp.LoginUserCode + "'";
                    new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(upsql);
                    
                }
                else if (del <= 7&&del>=0)
                {
                    // When `dateDiff` is 3 but the window is already over, del is negative, so
                    // this branch is skipped and the result stays empty.
                    DateTime delDt = nowDt.AddDays(del);
                    string delTime = delDt.ToString("yyyy-MM-dd");
                    Result = delTime;
                }
            }
            return Result;
        }
    

        /// <summary>
        /// 企业帐户列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string QYUserList(DataTable Data)
        {
            int PageCount, PageSize;
            DataRow DataRow0 = Data.Rows[0];
            string SQLEx = "";

            // The department code goes through `AppGlobal.ChkStr` instead of `SqlStr` before being
            // used as the `SortDepCode` prefix.
            string DepCode =AppGlobal.ChkStr(DataRow0["DepCode"].ToString());
            if (DepCode.ToLower() != "all")
            {
                if (DepCode.ToLower() != "empty")
                {
                    SQLEx = SQLEx + " and ISNULL(SortDepCode,'') like '" + DepCode + "%' ";
                }
            }

            // Unlike the other lists, `DepName`, `UserName`, `LoginCode`, `RoleName` and
            // `SysRoleName` are read without checking that the column exists, so the request row
            // must carry them all.
            if (DataRow0["DepName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and DepName like '%" + AppGlobal.ToWildcard(DataRow0["DepName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (DataRow0["UserName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and UserName like '%" + AppGlobal.ToWildcard(DataRow0["UserName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            //登录账号
            if (DataRow0["LoginCode"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and LoginCode like '%" + AppGlobal.ToWildcard(DataRow0["LoginCode"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (DataRow0["RoleName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and UserRoleNames like '%" + AppGlobal.ToWildcard(DataRow0["RoleName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (DataRow0["SysRoleName"].ToString().Trim() != "")
            {
                SQLEx = SQLEx + " and UserSysRoleNames like '%" + AppGlobal.ToWildcard(DataRow0["SysRoleName"].ToString().Trim()).Replace("'", "''") + "%'";
            }

            if (Data.Columns.Contains("CkMobile") && DataRow0["CkMobile"].ToString() != "")
            {
                SQLEx = SQLEx + " and Isnull(isMobile,0) = 1 ";
            }

            if (Data.Columns.Contains("IsDelete") && DataRow0["IsDelete"].ToString() != "")
            {
                SQLEx = SQLEx + " and Isnull(IsDelete,0) =" + AppGlobal.StrToInt(DataRow0["IsDelete"].ToString());
            }

            // A login community id that converts to a non-zero number limits the list to that
            // community's accounts.
            if (AppGlobal.StrToInt(Bp.LoginCommID.ToString())!=0)
            {
                SQLEx = SQLEx + " AND CommID=" + Bp.LoginCommID.ToString();
            }

            if (Bp.LoginOrganCode != TWSysNodeCode.BlocCode && Bp.LoginOrganCode != "")
            {
                SQLEx = SQLEx + " AND (DepCode IN(SELECT DepCode FROM Tb_Sys_DepartmentRolePermissions WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0) OR ISNULL(DepCode,'''')='''')";
            }
            else if (Bp.LoginCommID != "0")
            {
                SQLEx = SQLEx + " AND (DepCode IN(SELECT DepCode FROM Tb_Sys_DepartmentRolePermissions WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0) OR ISNULL(DepCode,'''')='''')";
            }
            // The finished condition string is stored on the page's `LoginExcelSQL` before the
            // query, so later code reading that slot can run the same filter.
            Bp.LoginExcelSQL = SQLEx;
            DataSet Ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out PageSize, SQLEx.ToString(), Convert.ToInt32(DataRow0["page"]), Convert.ToInt32(DataRow0["rows"].ToString()), "UserCode", 0, "view_Sys_User_Filter", "UserCode");

            string Result = JSONHelper.ToEasyUiGrid(Ds);
            return Result;
        }
    }
}
