/*
 * Serves role permissions on functions. "RootList" returns EasyUI tree JSON of functions with one
 * column per selected role. "SaveRoot" rewrites each role's grant for each listed function.
 * "CheckIsCanOperate" asks BaseFun whether the logged-in roles may use a given FunCode. The tree
 * comes from a stored procedure called the same way as in ModuleRight, but with an empty filter
 * fragment.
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

namespace Libraries
{
    /// <summary>
    /// RootRight 的摘要说明
    /// </summary>
    public class RootRight : PubInfo
    {
        BasePage Bp = new BasePage();
        public override string Operate(string OpType, DataTable Data)
        {
            string strRet = "";
            EasyUiTree objeasyuitree = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();
            switch (OpType)
            {
                case "RootList":
                    strRet = RootList(Data);
                    break;
                case "SaveRoot":
                    strRet = SaveRoot(Data);
                    break;
                case "CheckIsCanOperate":
                    // This needs a FunCode column, and BaseFun's answer is returned unchanged.
                    strRet = BaseFun.CheckIsCanOperate(Bp.LoginRoles.ToString(), dr["FunCode"].ToString());
                    break;

            }

            return strRet;
        }


        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>

        string SaveRoot(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string SelRoleMenuList = dr["SelRoleMenuList"].ToString();
            if (SelRoleMenuList != "")
            {
                string[] SelRoleMenu = SelRoleMenuList.Split(',');
                foreach (string SelRole in SelRoleMenu)
                {
                    // Entries use the form "RoleCode_FunCode_Flag". Each entry first deletes the
                    // role's Tb_Sys_FunctionPope rows for that function and then re-adds one only
                    // when the flag is "1". So "R01_F10_1" deletes and then adds, while
                    // "R01_F10_0" only deletes. Unlike SaveRight, no temporary table is truncated
                    // afterwards.
                    string[] SelRoleMenuItem = SelRole.Split('_');

                    //先删除菜单已经分配下去的资源
                    string sql = " delete Tb_Sys_FunctionPope where rolecode='" + SelRoleMenuItem[0].Replace("'", "''") + "' and funcode='" + SelRoleMenuItem[1].Replace("'", "''") + "' ";
                    new HM.DBUtility.DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql(sql);
                   
                    if (SelRoleMenuItem[2].ToString() == "1")
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_Function_Add(SelRoleMenuItem[0], SelRoleMenuItem[1]);
                    }

                }
            }
            return "true";
        }

        /// <summary>
        /// Same call as ModuleRight.BuildView, including setting the shared static connection
        /// string, but it runs Proc_Tb_Sys_Function_BuildRoleView.
        /// </summary>
        private DataTable BuildView(string strSQL, string RoleCode)
        {
            HM.DBUtility.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            SqlParameter[] parameters = {
					new SqlParameter("@SQLEx",SqlDbType.VarChar,3999),
					new SqlParameter("@RoleCode",SqlDbType.VarChar,3999)};
            parameters[0].Value = strSQL;
            parameters[1].Value = RoleCode;

            DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_Sys_Function_BuildRoleView", parameters, "RetDataSet").Tables[0];
            return dt;
        }

        string RootList(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string strSql = "";
            // The role list is built as in DepMenuList, so "R01\tAdmin,R02\tClerk" gives
            // "R01,R02".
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

            // strSql stays empty, so the procedure receives no filter fragment.
            DataTable dtRootTree = BuildView(strSql, MyRoleCode);

            EasyUiTree tree = new EasyUiTree();

            // With roles R01 and R02, fields becomes "Code,ParentCode,SortCode,R01,R02".
            string fields = "Code,ParentCode,SortCode";
            if (MyRoleCode != "") fields = fields + "," + MyRoleCode;

            // The tree uses SortCode as id, FunName as text and ParentCode as parent.
            string jsonRoot = tree.GetTreeJsonByTable(dtRootTree, "SortCode", "FunName","ParentCode", "", fields);
            return jsonRoot;
        }


    }
}
