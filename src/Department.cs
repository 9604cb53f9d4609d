/*
 * Manages the department hierarchy for the request types Operate dispatches: reading a department
 * by SortDepCode, adding or updating one through the department business object, deleting one
 * through a procedure, and returning tree JSON. SortDepCode is a path of four-character segments,
 * so a parent's code is the child's code minus its last four characters. GetDepCode obtains a new
 * code from a procedure. The tree methods load either one level of children of a Pid or the whole
 * branch leading to one department.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;
using ELBELIA.BLL;
using ELBELIA.BLL.Sys;
using ELBELIA.Model.Sys;

namespace Libraries
{
    /// <summary>
    /// 功能描述： 部门模块
    /// 创建时间： 2015-07-22
    /// </summary>
    public class Department : PubInfo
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
            DataTable dt = null;
            DataRow dr = Data.Rows[0];
            var sb = new System.Text.StringBuilder();
            Bll_Tb_Sys_Department Dep = new Bll_Tb_Sys_Department();
            Tb_Sys_Department Model = new Tb_Sys_Department();

            switch (OpType)
            {

                case "SelDepartment":
                    // Quotes in SortDepCode are doubled before the value is put into the filter.
                    dt = Dep.GetList("SortDepCode = '" + dr["SortDepCode"].ToString().Replace("'", "''") + "'").Tables[0];
                    jsonResult = JSONHelper.FromDataTable(dt);
                    break;
                case "GetListDepartmentTreeId":
                    jsonResult = GetListDepartmentTreeId(Data);
                    break;
                case "SaveDepartment":
                    Model.DepCode = dr["DepCode"].ToString();
                    Model.SortDepCode = dr["SortDepCode"].ToString();
                    // A non-empty LastSortCode moves the department: its SortDepCode is replaced
                    // by a new code generated from that value.
                    if (dr["LastSortCode"].ToString() != "")
                    {
                        Model.SortDepCode = GetDepCode(dr["LastSortCode"].ToString());
                    }
                    // The mere presence of an IsRoot column, whatever its value, makes the
                    // department a root with a new top-level code, overriding any code set above.
                    if (dr.Table.Columns.Contains("IsRoot"))
                    {
                        Model.SortDepCode = GetDepCode("");
                    }
                    Model.DepName = dr["DepName"].ToString();
                    Model.Principal = dr["Principal"].ToString();
                    Model.Sort = AppGlobal.StrToInt(dr["Sort"].ToString());
                    Model.Memo = dr["Memo"].ToString();
                    Model.IsHide = AppGlobal.StrToInt(dr["IsHide"].ToString());
                    // OrganType is optional on save, so a request without that column leaves the
                    // model's default.
                    if (dr.Table.Columns.Contains("OrganType"))
                    {
                        Model.OrganType = dr["OrganType"].ToString();
                    }
                    Model.DepNum = dr["DepNum"].ToString();
                    Model.DepType = dr["DepType"].ToString();
                    // A save returns nothing; jsonResult stays empty.
                    Dep.Update(Model);
                    break;
                case "AddDepartment":
                    // A new department gets a fresh GUID as its DepCode. Its SortDepCode is
                    // generated under the code sent as SortDepCode, or at top level when IsRoot is
                    // present.
                    Model.DepCode = Guid.NewGuid().ToString();
                    if (dr.Table.Columns.Contains("IsRoot"))
                    {
                        Model.SortDepCode = GetDepCode("");
                    }
                    else
                    {
                        Model.SortDepCode = GetDepCode(dr["SortDepCode"].ToString());
                    }

                    Model.DepName = dr["DepName"].ToString();
                    Model.Principal = dr["Principal"].ToString();
                    Model.Sort = AppGlobal.StrToInt(dr["Sort"].ToString());
                    Model.Memo = dr["Memo"].ToString();
                    Model.IsHide = AppGlobal.StrToInt(dr["IsHide"].ToString());
                    // Unlike the save case, OrganType is read unconditionally here, so an add
                    // request without that column throws.
                    Model.OrganType = dr["OrganType"].ToString();
                    Model.DepNum = dr["DepNum"].ToString();
                    Model.DepType = dr["DepType"].ToString();
                    Dep.Add(Model);
                    // The generated SortDepCode is returned so the caller can place the new node.
                    jsonResult = Model.SortDepCode.ToString();
                    break;
                case "DelDepartment":
                    DelDepCode(dr["SortDepCode"].ToString());
                    break;
                case "GetDepartmentTree":
                    jsonResult = GetDepartmentTree(Data).ToString();
                    break;
                case "GetDirectDepartmentTree":
                    jsonResult = GetDirectDepartmentTree(Data).ToString();
                    break;
            }
            return jsonResult;
        }


        /// <summary>
        /// 树型菜单
        /// </summary>
        /// <returns></returns>
        private string GetEasyUiTree()
        {
            Bll_Tb_Sys_Department Dep = new Bll_Tb_Sys_Department();
            Tb_Sys_Department Model = new Tb_Sys_Department();
            // Loads every filtered department with a blank condition and builds a tree sorted by
            // Sort, keyed by SortDepCode and linked to PrentDepCode, with DepCode and DepRoleCount
            // carried on each node.
            DataTable Data = new BusinessRule.TWBusinRule(this.Bp.LoginSQLConnStr).Sys_Department_FilterCount(" ");
            EasyUiTree tree = new EasyUiTree();
            string JsonString = tree.GetTreeJsonByTableSortNew(Data, "SortDepCode", "DepName", "PrentDepCode", "", "DepCode,DepRoleCount", "Sort ASC", "DepRoleCount");
            return JsonString;
        }
        private string GetEasyUiTree(string DepCode)
        {
            Bll_Tb_Sys_Department Dep = new Bll_Tb_Sys_Department();
            Tb_Sys_Department Model = new Tb_Sys_Department();
            Model = Dep.GetModel(DepCode);
            string SortDepCode = Model.SortDepCode.ToString();

            System.Collections.Generic.List<string> SortDepCodeList = new System.Collections.Generic.List<string>();
            // Collects each four-character prefix of the department's SortDepCode: "000100020003"
            // gives "0001", "00010002" and "000100020003". Trailing characters beyond the last
            // full segment are not used.
            for (int i = 0; i < SortDepCode.Length - 3; i += 4)
            {
                SortDepCodeList.Insert(SortDepCodeList.Count, SortDepCode.Substring(0, i + 4).ToString());
                if (i + 4 > SortDepCode.Length)
                {
                    break;
                }
            }


            // The filter selects top-level rows (empty Pid) plus the children of each collected
            // prefix. That is the path from the roots down to the department, together with the
            // department's own children.
            string result = "(Pid=''";
            foreach (string arr in SortDepCodeList)
            {
                result = result + " OR Pid ='" + arr.ToString() + "'";
            }
            result = result + ")";
            DataTable Data = new BusinessRule.TWBusinRule(this.Bp.LoginSQLConnStr).Sys_Department_FilterCount(result);
            EasyUiTree tree = new EasyUiTree();
            string JsonString = "";
            // The direct variant sorts by SortDepCode and uses ChildCount, so the branch is
            // returned already expanded.
            JsonString = tree.GetTreeJsonByTableSortNew_Direct(Data, "SortDepCode", "DepName", "PrentDepCode", "", "DepCode,Sort", "SortDepCode ASC", "ChildCount");
            return JsonString;
        }

        private string GetDepartmentTree(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            DataTable TreeDt = new System.Data.DataTable();
            string Pid = dr["LoadPid"].ToString();
            // LoadPid picks one level: an empty value loads the top-level departments, and any
            // other value loads the direct children of that SortDepCode.
            string strWhereEx2 = " AND ISNULL(Pid,'')='" + Pid.Replace("'", "''") + "'";
            // ChildCount counts the non-deleted rows whose Pid is this department. PrentDepCode
            // drops the last four characters and is null for a four-character root, so "00010002"
            // has parent "0001".
            string str = @"SELECT 
                            DepCode
	                      ,SortDepCode
	                      ,DepName
	                      ,Principal
	                      ,Memo
	                      ,CommID
	                      ,IsDelete
	                      ,Sort
	                      ,IsHide
	                      ,OrganType
                          ,orgType
                          ,DepNum
                          ,DepType
                          ,ParentId
                          ,Pid
	                      ,'' as DepUserCount
	                      ,'' as DepRoleCount
	                      ,'' as DepRoleCountNoAll
                          ,ChildCount = ISNULL((Select count(*) From View_Sys_Department_Filter B where isnull(IsDelete,0)=0 and B.Pid = A.SortDepCode),0)
                          ,case when len(SortDepCode)=4 then null else SUBSTRING(SortDepCode,1,len(SortDepCode)-4) end as PrentDepCode
                        FROM View_Sys_Department_Filter A WITH(NOLOCK) WHERE 1=1   AND ISNULL(IsDelete,0) =0 " + strWhereEx2 + @"  order by LEN(SortDepCode),Sort,SortDepCode;";
            TreeDt = new DbHelperSQLP(this.Bp.LoginSQLConnStr).Query(str).Tables[0];
            EasyUiTree tree = new EasyUiTree();
            // Pid is passed as the level's root, so only this level is emitted for lazy loading.
            string result = tree.GetTreeJsonByTable_Asynchronous(TreeDt, "SortDepCode", "DepName", "PrentDepCode", Pid, "DepCode,Sort");
            return result;
        }


        private string GetListDepartmentTreeId(DataTable dt)
        {
            string Pid = "";
            // The id column is optional; when it is absent or empty, the top level is loaded.
            if (dt.Columns.Contains("id"))
            {
                Pid = dt.Rows[0]["id"].ToString();
            }
            DataTable TreeDt = new System.Data.DataTable();
            if (string.IsNullOrEmpty(Pid))
            {
                TreeDt = new BusinessRule.TWBusinRule(this.Bp.LoginSQLConnStr).Sys_Department_FilterCount(" ISNULL(Pid,'')=''");
            }
            else
            {
                TreeDt = new BusinessRule.TWBusinRule(this.Bp.LoginSQLConnStr).Sys_Department_FilterCount(" ISNULL(Pid,'')='" + Pid.Replace("'", "''") + "'");
            }
            EasyUiTree tree = new EasyUiTree();
            string result = tree.GetTreeJsonByTable_Asynchronous(TreeDt, "SortDepCode", "DepName", "PrentDepCode", Pid, "DepCode,Sort");
            return result;
        }

        private string GetDirectDepartmentTree(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            Bll_Tb_Sys_Department Dep = new Bll_Tb_Sys_Department();
            Tb_Sys_Department Model = new Tb_Sys_Department();
            DataTable dt = new System.Data.DataTable();
            string DepCode = dr["DepCode"].ToString();
            // The branch is located from DepCode, not from SortDepCode.
            string JsonString = GetEasyUiTree(DepCode).ToString();
            return JsonString;
        }


        /// <summary>
        /// 删除组织机构
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        private string DelDepCode(string Code)
        {
            string result = "";
            SqlParameter[] parameters = { 
                                    new SqlParameter("@Code",SqlDbType.VarChar,3000)
                                };
            parameters[0].Value = Code;
            DbHelperSQLP dbHelperSQLP = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            // The procedure does the deletion; the method always returns an empty string, and
            // Operate ignores it.
            dbHelperSQLP.RunProcedure("Proc_Department_DelDepCode", parameters);
            return result;
        }


        /// <summary>
        /// 根据组织排列顺序得到第一个
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        private string GetDepCode(string Code)
        {
            SqlParameter[] parameters = { new SqlParameter("@Code", SqlDbType.VarChar, 3000) };
            parameters[0].Value = Code;
            DbHelperSQLP dbHelperSQLP = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            // Called with an empty code for roots and with the parent's code for children; a
            // result without rows makes Rows[0] throw.
            DataTable dataTableResult = dbHelperSQLP.RunProcedure("Proc_Tb_Department_GetDepCode", parameters, "RetDataSet").Tables[0];
            string codeResult = dataTableResult.Rows[0]["SortCode"].ToString();
            return codeResult;
        }
        #endregion
    }
}
