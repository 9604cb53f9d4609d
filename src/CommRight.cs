/*
 * Serves the role and department permission screens. Operate reads the first row of the request
 * table and hands it, or the whole table, to one handler per request type. The handlers parse
 * delimited strings from that row, then either write permission rows (EditRoleData through SQL
 * batches, SaveRight through business-rule calls) or read procedure results that EasyUiTree turns
 * into tree JSON. OrgantAuthority and OrgantAuthorityGetIndexSize both take hdPageCountValue as
 * rows per page, so the page offset and the page count agree. Unknown request types return an
 * empty string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;
using ELBELIA.BLL;

namespace Libraries
{
    /// <summary>
    /// 功能描述：公共权限模块
    /// 创建时间： 2015-07-27
    /// </summary>
    public class CommRight : PubInfo //  菜单权限 机构菜单权限
    {
        #region 构造函数

        #endregion

        /// <summary>
        /// This class's own BasePage supplies the login connection string that the handlers use.
        /// </summary>
        private BasePage Bp = new BasePage();

        #region AJAX调用入口
        public override string Operate(string OpType, DataTable Data)
        {
            string jsonResult = "";
            EasyUiTree tree = new EasyUiTree();
            DataSet ds = new DataSet();
            var dr = Data.Rows[0];
            var sb = new System.Text.StringBuilder();
            switch (OpType)
            {

                case "DepMenuList":
                    jsonResult = DepMenuList(Data);
                    break;
                case "SaveRight":
                    jsonResult = SaveRight(Data);
                    break;
                case "OrgantAuthority":
                    jsonResult = OrgantAuthority(dr);
                    break;
                case "OrgantAuthorityGetIndexSize"://机构角色对应权限
                    jsonResult = OrgantAuthorityGetIndexSize(dr);
                    break;  
                case "EditRoleData":
                    jsonResult = EditRoleData(dr);
                    break;    
            }

            return jsonResult;

        }

        /// <summary>
        /// 机构权限菜单补货
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string EditRoleData(DataRow dr)
        {
            // ListRoleData holds comma-separated items of the form RoleCode_DepCode_Flag. A flag
            // of "0" deletes that pair from Tb_Sys_DepartmentRolePermissions, and any other flag
            // inserts it with a new ID. For "R1_D1_1,R1_D2_0", one INSERT and one DELETE are
            // appended to a single batch.
            bool rInfo = false;
            string ms = dr["ListRoleData"].ToString();
            string strSQL = string.Empty;
            string strerr = string.Empty;
            try
            {
                string[] str = ms.Split(new char[] { ',' });
                string[] s;
                for (int i = 0; i < str.Length; i++)
                {                  
                    s = str[i].Split(new char[] { '_' });
                    // An item with fewer than three underscore parts throws
                    // IndexOutOfRangeException, which the catch turns into a failure message.
                    if (s[2] == "0")
                    {
                        strSQL += " DELETE FROM Tb_Sys_DepartmentRolePermissions WHERE  RoleCode='" + s[0].Replace("'", "''") + "' AND DepCode = '" + s[1].Replace("'", "''") + "'";
                    }
                    else
                    {
                        strSQL += " INSERT INTO Tb_Sys_DepartmentRolePermissions (ID,RoleCode,DepCode) VALUES (NEWID(),'" + s[0].Replace("'", "''") + "','" + s[1].Replace("'", "''") + "')";
                    }
                    if (i >= 500 && (i / 500) == 0)
                    {
                        new DbHelperSQLP(this.Bp.LoginSQLConnStr).ExecuteSql(strSQL);
                        strSQL = string.Empty;
                    }
                }
                // Whatever statements remain are run as one batch against the login database.
                if (!string.IsNullOrEmpty(strSQL))
                {
                    new DbHelperSQLP(this.Bp.LoginSQLConnStr).ExecuteSql(strSQL);
                }
                rInfo = true;
            }
            catch (Exception ex)
            {
                strerr = ex.ToString();
            }
            // rInfo becomes true only after the statements have run; on an exception, the full
            // exception text takes the place of the success text.
            return string.Format(_resultMsgTemplate, rInfo.ToString().ToLower(), rInfo ? "保存成功!" : strerr, "");
        }
        /// <summary>
        /// 机构对应角色对应的权限数
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string OrgantAuthority(DataRow dr)
        {
            // Stays "[]" when either RoleValue or SortDepCode is empty, because the query is then
            // skipped.
            string reJson = "[]";
            try
            {
                string strWhereEx = " AND ISNULL(a.IsDelete,0)=0 ";
                string RoleCode = dr["RoleValue"].ToString();
                string SortDepCode = dr["SortDepCode"].ToString();

                if (!string.IsNullOrEmpty(RoleCode) && !string.IsNullOrEmpty(SortDepCode))
                {

                    //第一级RoleCode
                    string roleno = "";
                    if (!string.IsNullOrEmpty(RoleCode))
                    {
                        // RoleValue holds underscore-separated entries whose first comma part is a
                        // role code, so "R1,a_R2,b" yields ",R1,R2", which is trimmed below to
                        // "R1,R2".
                        string[] arr_RoleCode = RoleCode.Split(new char[] { '_' });
                        foreach (string arr in arr_RoleCode)
                        {
                            roleno = roleno + "," + arr.Split(new char[] { ',' })[0];
                        }
                    }
                    roleno = roleno.Trim(new char[] { ',' });
                    // The start row is count × size − count, with hdPageCountValue as rows per
                    // page and hdPageSizeValue as the page number. For example, 20 rows per page
                    // on page 3 gives 60 − 20 = 40 rows skipped.
                    int start = int.Parse(dr["hdPageCountValue"].ToString()) * int.Parse(dr["hdPageSizeValue"].ToString()) - int.Parse(dr["hdPageCountValue"].ToString());
                    SqlParameter[] parameters = { 
                                          new SqlParameter("SQLEx",SqlDbType.VarChar,8000)
                                             ,new SqlParameter("RoleCode",SqlDbType.VarChar,8000)
                                             ,new SqlParameter("SortDepCode",SqlDbType.VarChar,8000)
                                             ,new SqlParameter("BeginPage",SqlDbType.Int)
                                             ,new SqlParameter("CountPage",SqlDbType.Int)
                                        };
                    parameters[0].Value = strWhereEx;
                    parameters[1].Value = roleno;
                    parameters[2].Value = SortDepCode;
                    parameters[3].Value = start;
                    parameters[4].Value = dr["hdPageCountValue"];
                    DataTable dt = new DbHelperSQLP(this.Bp.LoginSQLConnStr).RunProcedure("[Proc_Tb_Sys_DepartmentRolePermissions_BuildRoleView]", parameters, "RetDataSet").Tables[0];
                    string column = "Sort,SortDepCode,PrentDepCode";
                    if (!string.IsNullOrEmpty(roleno))
                    {
                        // Each role code is also a column of the procedure's result, so it is
                        // added to the attributes carried on every tree node.
                        column = column + "," + roleno;
                    }
                    // Nodes are keyed by Depcode, labelled by DepName and linked through ParentId,
                    // with the requested SortDepCode passed as the starting point.
                    var items = new EasyUiTree().InitTree(dt, "Depcode", "DepName", "ParentId", "", column, "SortDepCode", SortDepCode);

                    reJson = Newtonsoft.Json.JsonConvert.SerializeObject(items).ToString();
                }
            }
            catch (Exception ex)
            {
                // Errors come back as a msg object holding the exception text instead of a tree
                // array.
                reJson = "{msg:'" + ex.ToString() + "'}";
            }
            return reJson;

        }
        /// <summary>
        /// 获取机构菜单对应的个数
        /// </summary>
        /// <returns></returns>
        public string OrgantAuthorityGetIndexSize(DataRow dr)
        {
            string reJson = string.Empty;
            try
            {
                // Counts the non-deleted departments, each joined to its row in
                // Tb_Sys_Department_Tree.
                string str = string.Format(@"		  
                       SELECT  count(1) as rowsCount
                       FROM Tb_Sys_Department as a
                       LEFT OUTER JOIN Tb_Sys_Department_Tree b with(nolock)
                       on a.DepCode = b.DepCode
                       WHERE(1 > 0) and isnull(a.IsDelete, 0) = 0   AND ISNULL(a.IsDelete, 0) = 0     ");
                DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(str).Tables[0];
                // An empty count value is read as 0.
                int PageCount = Convert.ToInt32(string.IsNullOrEmpty(dt.Rows[0]["rowsCount"].ToString()) ? "0" : dt.Rows[0]["rowsCount"].ToString());
                int pageSize = int.Parse(dr["hdPageCountValue"].ToString());
                // Rounds the page count up. 45 departments at 20 per page gives 45 / 20 = 2, plus
                // 1 for the remainder of 5, so 3 pages; 40 departments gives exactly 2. A page
                // size of 0 throws DivideByZeroException, which the catch rethrows.
                PageCount = (PageCount % pageSize) > 0 ? (PageCount / pageSize) + 1 : PageCount / pageSize;
                reJson = PageCount.ToString();
            }
            catch (Exception ex)
            {
                throw;
            }
            return reJson;
        }
        /// <summary>
        /// 增加/修改/删除权限
        /// </summary>
        private string SaveRight(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // SelRoleMenuList holds comma items of four underscore parts. The fourth part decides
            // whether the row built from the first three is added ("1") or removed (anything
            // else); the third part is converted to an integer first.
            string SelRoleMenuList = dr["SelRoleMenuList"].ToString(); //角色

            // An empty list changes nothing, and "true" is still returned; "true" comes back
            // whenever no exception escapes.
            if (SelRoleMenuList != "")
            {
                string[] Menus = SelRoleMenuList.Split(new char[] { ',' });
                foreach (string menu in Menus)
                {
                    string[] stemp = menu.Split(new char[] { '_' });
                    if (stemp[3].ToString() == "1")   //增加权限
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_RoleData_Insert(stemp[0], stemp[1], AppGlobal.StrToInt(stemp[2].ToString()));
                    }
                    else      //去除权限
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_RoleData_Delete(stemp[0], stemp[1], AppGlobal.StrToInt(stemp[2].ToString()));
                    }
                }
            }
            return "true";
        }

        /// <summary>
        /// 生成视图
        /// </summary>
        /// <param name="strSQL"></param>
        /// <param name="RoleCode"></param>
        /// <returns></returns>
        private DataTable BuildView(string strSQL,string RoleCode)
        {
            // Points the static connection string shared by every DbHelperSQL caller at the login
            // database, while the procedure below runs on the private connection string.
            DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();

            SqlParameter[] parameters = { 
                    new SqlParameter("@SQLEx",SqlDbType.VarChar,3999) , new SqlParameter("@RoleCode",SqlDbType.VarChar,3999) 
            };
            parameters[0].Value = strSQL;
            parameters[1].Value = RoleCode;
            DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_Tb_Sys_RoleData_BuildRoleView", parameters, "RetDataSet").Tables[0];

            return dt;
        }

        /// <summary>
        /// Builds the role-menu tree for the roles picked in SelRoleCode, with each role code
        /// becoming an extra column of the result.
        /// </summary>
        private string DepMenuList(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string SelRoleCode = dr["SelRoleCode"].ToString(); //角色
            string menuIDs = "";
            if (SelRoleCode != "")
            {
                string[] menu = SelRoleCode.Split(new char[] { ',' });
                foreach (string MenuPart in menu)
                {
                    // Each comma item is tab-separated, and only its first field is kept.
                    // "A\tx,B\ty" gives ",A,B", and Substring(1) then drops the leading comma to
                    // leave "A,B".
                    string[] menuStore = MenuPart.Split(new char[] { '\t' });
                    menuIDs = menuIDs + "," + menuStore[0];
                }
                menuIDs = menuIDs.Substring(1);
            }
            // With no roles chosen, menuIDs stays empty and the view is built without role
            // columns.
            DataTable dt = BuildView("", menuIDs);

            EasyUiTree tree = new EasyUiTree();
            string column = "OrganCode,CommID,ParentCode";
            if (menuIDs != "") column += "," + menuIDs;
            // Tree nodes are keyed by OrganCode, labelled by OrganName and linked through
            // ParentCode.
            string result = tree.GetTreeJsonByTable(dt, "OrganCode", "OrganName", "ParentCode", "", column);
            return result;
        }


        #endregion
    }



}
