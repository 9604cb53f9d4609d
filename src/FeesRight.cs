/*
 * Links roles to cost items in Tb_HSPR_RoleCost. Operate passes the request table to a handler
 * that does one of three things: list a role's cost rights, replace the cost set of one or more
 * roles, or check that the logged-in user's roles cover every requested cost.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;
using ELBELIA.BLL;

namespace Libraries
{
    /// <summary>
    /// 功能描述： 费用权限模块
    /// 创建时间： 2014-10-31
    /// </summary>
    public class FeesRight : PubInfo  //  费用科目 费用规则模块
    {
        #region 构造函数

        #endregion

        private BasePage Bp = new BasePage();

        #region AJAX调用入口
        public override string Operate(string OpType, DataTable Data)
        {
            string jsonResult = "";
            EasyUiTree tree = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            var sb = new System.Text.StringBuilder();
            switch (OpType)
            {

                case "RootList":
                    jsonResult = RootList(Data);
                    break;
                case "SaveRoot":
                    jsonResult = SaveRoot(Data);
                    break;
                case "CheckIsCanOperate":
                    jsonResult = CheckIsCanOperate(Data);
                    break;

            }

            return jsonResult;
        }

        private string SaveRoot(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string CostIDs = dr["CostIDs"].ToString();
            string CorpCostIDs = dr["RoleCode"].ToString();
            // Both lists must be non-empty; otherwise nothing changes, and "true" is still
            // returned.
            if (CostIDs != "" && CorpCostIDs != "")
            {
                string[] str1 = CostIDs.Split(new char[] { ',' });
                string[] str2 = CorpCostIDs.Split(new char[] { ',' }); 
                foreach (var item in str2)
                {
                    string roleCode = item.Replace("'", "''");
                    // Each role's existing rows are deleted before its new ones are inserted, so
                    // the saved set replaces the old one. Roles "R1,R2" with costs "C1,C2" run two
                    // deletes and four inserts. Every statement runs on its own, so an error part
                    // way through leaves the earlier statements applied.
                    string str = "delete from Tb_HSPR_RoleCost where RoleCode='" + roleCode + "'";
                    new DbHelperSQLP(this.Bp.LoginSQLConnStr).ExecuteSql(str);
                    foreach (var arr in str1)
                    {
                        string sql2 = "insert into Tb_HSPR_RoleCost values('" + roleCode + "','" + arr.Replace("'", "''") + "')";
                        new DbHelperSQLP(this.Bp.LoginSQLConnStr).ExecuteSql(sql2);
                    }
                }
            }
            return "true";
        }

        private string RootList(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string strWhereEx = "";
            string CorpRoleCode = dr["RoleCode"].ToString();
            if (CorpRoleCode != "")
            {
                // Surrounding spaces and quotes are removed from the role code, and inner quotes
                // are doubled.
                strWhereEx = strWhereEx + "   and  RoleCode ='" + CorpRoleCode.Trim().Trim('\'').Replace("'", "''") + "'";
            }

            // Points the static DbHelperSQL connection string at the login database, while the
            // procedure below runs on the private connection string.
            DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();

            SqlParameter[] parameters = { 
                    new SqlParameter("@SQLEx",SqlDbType.VarChar,3999) 
            };
            parameters[0].Value = strWhereEx;
            DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_view_Sys_Role_Fees_Filter", parameters, "RetDataSet").Tables[0];
            string jsonResult = JSONHelper.DataTableToEasyUiJson(dt);
            return jsonResult;
        }

        /// <summary>
        /// 检查该命令是否能操作该流程
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CheckIsCanOperate(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string CorpCostID= dr["CostID"].ToString();
            //有几条数据
            int costNumber = CorpCostID.Split(new char[] { ',' }).Length;
            // costNumber counts every item, including empty or repeated ones.
            string[] costIds = CorpCostID.Split(new char[] { ',' });
            for (int i = 0; i < costIds.Length; i++)
            {
                // Each item is trimmed, stripped of outer quotes and wrapped as a quoted literal
                // for the IN list.
                costIds[i] = "'" + costIds[i].Trim().Trim('\'').Replace("'", "''") + "'";
            }
            //当前人员有几条数据 
            string sql = "select COUNT(distinct(CorpCostID)) as c from Tb_HSPR_RoleCost where  RoleCode in (select SysRoleCode from Tb_Sys_Role where CHARINDEX(RoleCode,'"+Bp.LoginRoles.ToString().Replace("'", "").ToString()+"')>0) and CorpCostID in ("+string.Join(",", costIds)+") ";
            DataTable dt=new DbHelperSQLP(Bp.LoginSQLConnStr).Query(sql).Tables[0];
            if (dt != null && dt.Rows.Count > 0)
            {
                int c=Convert.ToInt32(dt.Rows[0]["c"].ToString());
                // Every requested cost must be granted. "C1,C2" with only C1 granted gives 1 ≠ 2
                // and "false". A repeated item such as "C1,C1" also gives "false", since the
                // distinct count cannot reach 2.
                if (costNumber == c)
                {
                    return "true";
                }
                else
                {
                    return "false";
                }
            }
            else
            {
                return "false";
            }
        }

        #endregion
    }



}
