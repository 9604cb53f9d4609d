/*
 * Serves role permissions on the menu tree. "DepMenuList" returns EasyUI tree JSON of menu nodes,
 * with one column for each selected role. "SaveRight" grants or removes base permissions for role
 * and node pairs. The tree comes from a stored procedure that is given a SQL filter fragment and a
 * comma-joined list of role codes. The fragment depends on the corporation's system version and on
 * the logged-in organisation and community. Both operations read only the first row of Data, and
 * the shared BasePage supplies connection strings and login context.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using Dapper;
using HM.DBUtility;
using System.Web.Security;
using Newtonsoft.Json;
using Microsoft.CSharp.RuntimeBinder;
using System.Web;
using Newtonsoft.Json.Linq;
using DBComTables.Sys;

namespace Libraries
{
    /// <summary>
    /// ModuleRight 的摘要说明
    /// </summary>
    public class ModuleRight : PubInfo
    {
        BasePage Bp = new BasePage();
        /// <summary>
        /// Dispatches on OpType. Any value other than "DepMenuList" or "SaveRight" returns an empty
        /// string.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string strRet = "";
            EasyUiTree objeasyuitree = new EasyUiTree();
            DataSet ds = new DataSet();
            // Reading Rows[0] here makes a call with an empty table throw before dispatch, so at
            // least one row is a precondition for every OpType.
            DataRow dr = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();
            switch (OpType)
            {
                case "DepMenuList":
                    strRet = DepMenuList(Data);
                    break;
                case "SaveRight":
                    strRet = SaveRight(Data);
                    break;
            }

            return strRet;
        }

        /// <summary>
        /// 基本权限保存
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        string SaveRight(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // SelRoleMenuList is a comma list of "RoleCode_PNodeCode_Flag" entries. For example,
            // "R01_0101_1,R02_0109_0" inserts a row for R01 on node 0101 and deletes R02's row on
            // node 0109. An entry with fewer than three underscore parts throws, and no code may
            // itself contain an underscore.
            string SelRoleMenuList = dr["SelRoleMenuList"].ToString();
            if (SelRoleMenuList != "")
            {
                string[] SelRoleMenu = SelRoleMenuList.Split(',');
                foreach (string SelRole in SelRoleMenu)
                {
                    string[] SelRoleMenuItem = SelRole.Split('_');
                    if (SelRoleMenuItem[2].ToString() == "1")
                    {
                        TbSysRolePope Tsp = new TbSysRolePope();
                        Tsp.PNodeCode = SelRoleMenuItem[1];
                        Tsp.RoleCode = SelRoleMenuItem[0];
                        // The Functions value is stored with its single quotes as part of the
                        // text.
                        Tsp.Functions = "'01'";

                        // The model is passed by ref, so the business rule can write values back
                        // into Tsp. Each entry creates its own TWBusinRule on the login
                        // connection.
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_RolePope_Base_Insert(ref Tsp);
                    }
                    else
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_RolePope_Base_Delete(SelRoleMenuItem[0], SelRoleMenuItem[1]);
                    }

                }
                // The temporary power-node table is truncated once, after all entries are applied.
                // An empty list skips both the loop and the truncation.
                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_PowerNodeTemp_Trunc();
            }
            // The method returns "true" whenever it finishes; an exception from an insert or
            // delete propagates to the caller instead.
            return "true";
        }

        private DataTable BuildView(string strSQL, string RoleCode)
        {
            // Assigning through the type name sets a static connection string shared by every
            // DbHelperSQL user, while the procedure itself runs on PrivateConnectionString.
            HM.DBUtility.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            // Both the filter fragment and the role list are sent as varchar parameters sized to
            // 3999 characters.
            SqlParameter[] parameters = {
					new SqlParameter("@SQLEx",SqlDbType.VarChar,3999),
					new SqlParameter("@RoleCode",SqlDbType.VarChar,3999)};
            parameters[0].Value = strSQL;
            parameters[1].Value = RoleCode;

            DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_Sys_PowerNodeRole_BuildRoleView", parameters, "RetDataSet").Tables[0];
            return dt;
        }

        string DepMenuList(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string strSql = "";

            #region 判断系统版本
            // Only the Completely and Group versions add a fixed prefix list, and the comparison
            // ignores case. Any other version adds no version filter. The two lists differ only at
            // the front: Group includes 0103 and 0107 where Completely includes 0101.
            string SysVersion = AppGlobal.GetSysVersion(AppGlobal.StrToInt(Bp.LoginCorpID.ToString()));
            if (SysVersion.ToLower() == TypeRule.TWSysVersion.Completely.ToLower())
            {
                strSql += " and (PNodeCode = '01' or PNodeCode like '0101%' or PNodeCode like '0109%' or PNodeCode like '0110%' or PNodeCode like '0111%' or PNodeCode like '0113%' or PNodeCode like '0117%' or PNodeCode like '0119%' or PNodeCode like '0122%' or PNodeCode like '0125%' or PNodeCode like '0128%' or PNodeCode like '0133%' or PNodeCode like '0136%' or PNodeCode like '0144%' or PNodeCode like '0154%' or PNodeCode like '0165%' or PNodeCode like '0166%' or PNodeCode like '0167%' or PNodeCode like '0168%' or PNodeCode like '0169%' or PNodeCode like '0112%' or PNodeCode like '0139%' or PNodeCode like '0141%'or PNodeCode like '0175%' or PNodeCode like '0140%' or PNodeCode like '0150%' or PNodeCode like '0155%' or PNodeCode like '0158%' or PNodeCode like '0163%') ";
            }
            else if (SysVersion.ToLower() == TypeRule.TWSysVersion.Group.ToLower())
            {
                strSql += " and (PNodeCode = '01' or PNodeCode like '0103%' or PNodeCode like '0107%' or PNodeCode like '0109%' or PNodeCode like '0110%' or PNodeCode like '0111%' or PNodeCode like '0113%' or PNodeCode like '0117%' or PNodeCode like '0119%' or PNodeCode like '0122%' or PNodeCode like '0125%' or PNodeCode like '0128%' or PNodeCode like '0133%' or PNodeCode like '0136%' or PNodeCode like '0144%' or PNodeCode like '0154%' or PNodeCode like '0165%' or PNodeCode like '0166%' or PNodeCode like '0167%' or PNodeCode like '0168%' or PNodeCode like '0169%' or PNodeCode like '0112%'  or PNodeCode like '0139%' or PNodeCode like '0141%'or PNodeCode like '0175%' or PNodeCode like '0140%' or PNodeCode like '0150%' or PNodeCode like '0155%' or PNodeCode like '0158%' or PNodeCode like '0163%') ";
            }
            #endregion

            // SelRoleCode is a comma list of tab-separated items, and only the first field of each
            // is kept. For example, "R01\tAdmin,R02\tClerk" becomes ",R01,R02" and then "R01,R02"
            // after Substring(1) drops the leading comma.
            string SelRoleCodeList = dr["SelRoleCode"].ToString();
            string MyRoleCode = "";

            if (SelRoleCodeList != "")
            {
                string[] SelRoleCode = SelRoleCodeList.Split(',');
                foreach (string Roles in SelRoleCode)
                {
                    string[] RolesItem = Roles.Split('\t');
                    MyRoleCode = MyRoleCode + "," + RolesItem[0];
                }
                MyRoleCode = MyRoleCode.Substring(1);
            }
            // This condition is ANDed onto the version filter. A non-bloc user with CommID "0" is
            // limited to 0107 and the root, and any nonzero CommID is limited to 0109 and the
            // root. A bloc user with CommID "0" gets no extra filter. For example, the Completely
            // version with a nonzero CommID leaves only "01" and "0109%" nodes.
            if (Bp.LoginOrganCode != TypeRule.TWSysNodeCode.BlocCode && Bp.LoginCommID == "0")
            {
                strSql += " and (PNodeCode like '0107%' or PNodeCode='01')";
            }
            else if (Bp.LoginCommID != "0")
            {
                strSql += " and (PNodeCode like '0109%' or PNodeCode='01')";
            }


            DataTable dtTree = BuildView(strSql, MyRoleCode);
            EasyUiTree tree = new EasyUiTree();
            string fields = "PNodeCode";
            // With roles R01 and R02, fields becomes "PNodeCode,R01,R02". With no roles it stays
            // "PNodeCode".
            if (MyRoleCode != "") fields = fields + "," + MyRoleCode;

            // The tree is built from PNodeCode as id, PNodeName as text and ParentCode as parent.
            string jsonData = tree.GetTreeJsonByTable(dtTree, "PNodeCode", "PNodeName", "ParentCode", "", fields);
            return jsonData;
        }

    }
}
