/*
 * Handles work delegation, where the logged-in user hands their roles and approval levels to
 * another user. Save, only for a new entrust with an empty EntrustCode, copies each of the user's
 * role rows and workflow approval-level rows to the target user. It records the new row keys as
 * comma-separated lists on the entrust record. Del reads those lists back, deletes each copied row
 * and then the entrust itself, so Save's records are what let Del undo the delegation. List
 * returns the user's active entrusts as a paged JSON grid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using HM.Model.Sys;
using HM.BLL.Sys;

namespace Libraries
{
    /// <summary>
    /// 业务委托,同意工作委托
    /// </summary>
    public class WorkEntrust : PubInfo
    {
        /// <summary>
        /// Supplies the login user code and connection string used by every operation here.
        /// </summary>
        BasePage Bp = new BasePage();

        public override string Operate(string OpType, DataTable Data)
        {
            string strResult = "";
            EasyUiTree easyUiTree = new EasyUiTree();
            System.Data.DataSet allDataset = new DataSet();
            System.Data.DataRow row = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();
            switch (OpType)
            {
                case "List": strResult = List(Data); break;
                // Del's "true" is not assigned, so a delete request returns the empty string.
                case "Del": Del(Data); break;
                case "Save": strResult = Save(Data); break;
            }

            return strResult;
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        string Del(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            Tb_Sys_WorkEntrust model = new Tb_Sys_WorkEntrust();
            Bll_Tb_Sys_WorkEntrust Bll = new Bll_Tb_Sys_WorkEntrust();

            // The entrust is read before anything is deleted because its history fields name the
            // copied rows to remove.
            model = Bll.GetModel(row["EntrustCode"].ToString());

            string[] strUserRoleIds = model.HisRoleCode.ToString().Split(',');
            //角色新增人
            if (strUserRoleIds.Length > 0)
            {
                for (int n = 0; n <= strUserRoleIds.Length - 1; n++)
                {
                    // Lists saved by Save end with a comma, so the last split entry is empty and
                    // is skipped here, e.g. "a,b," gives a, b, "".
                    if (strUserRoleIds[n].ToString() != "")
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_UserRole_Base_Delete(strUserRoleIds[n].ToString());
                    }
                }
            }

            string[] strLeaderInfoIds = model.HisLeaderInfoId.ToString().Split(',');
            if (strLeaderInfoIds.Length > 0)
            {
                for (int n = 0; n <= strLeaderInfoIds.Length - 1; n++)
                {
                    if (strLeaderInfoIds[n].ToString() != "")
                    {
                        // Each stored InfoId names one approval-level row added for the delegate;
                        // the ID text is converted to int before deletion.
                        new BusinessRule.TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_DepartUserOprLevel_Delete(AppGlobal.StrToInt(strLeaderInfoIds[n].ToString()));
                    }
                }
            }

            // The entrust record goes last, after the rows it records have been removed.
            Bll.Delete(model.EntrustCode.ToString());
            return "true";
        }

        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        string Save(DataTable Data)
        {
            DataRow row = Data.Rows[0];
            Tb_Sys_WorkEntrust model = new Tb_Sys_WorkEntrust();
            Bll_Tb_Sys_WorkEntrust Bll = new Bll_Tb_Sys_WorkEntrust();

            model = Bll.GetModel(row["EntrustCode"].ToString());

            model = BaseModel<Tb_Sys_WorkEntrust>.ToModel(row);

            // Only a new entrust, with an empty code, is saved; for an existing code nothing is
            // written, and the method still returns "true".
            if (row["EntrustCode"].ToString() == "")
            {
                model.EntrustCode = Guid.NewGuid().ToString();
                model.UserCode = Bp.LoginUserCode.ToString();
                model.IsDelete = 0;

                //获取当前用户角色组

                string strUserRoleIds = "";
                DBComTables.Sys.TbSysUserRole tbSysUserRole = new DBComTables.Sys.TbSysUserRole();
                tbSysUserRole.SQLEx = " AND UserCode='" + Bp.LoginUserCode.ToString().Replace("'", "''") + "'";
                // Reads every role row of the delegating user; each is copied below with a new
                // GUID key and the delegate's user code.
                System.Data.DataTable dtRole = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_UserRole_Base_Filter(ref tbSysUserRole);
                foreach (System.Data.DataRow dr in dtRole.Rows)
                {
                    //保存用户角色
                    DBComTables.Sys.TbSysUserRole tbTempSysUserRole = new DBComTables.Sys.TbSysUserRole();
                    tbTempSysUserRole.UserRoleCode = Guid.NewGuid().ToString();
                    tbTempSysUserRole.UserCode = model.ToUserCode.ToString();
                    tbTempSysUserRole.RoleCode = dr["RoleCode"].ToString();
                    new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_UserRole_Base_Insert(tbTempSysUserRole);

                    // Collects the new keys, e.g. two roles give "g1,g2,", which Del later splits
                    // to delete these rows.
                    strUserRoleIds = strUserRoleIds + tbTempSysUserRole.UserRoleCode.ToString() + ",";
                }
                //备注用于还原

                //审核权限
                string strLeaderInfoIds = "";
                DBComTables.OAWorkFlow.TbWorkFlowDepartUserOprLevel tbWorkFlowDepartUserOprLevel = new DBComTables.OAWorkFlow.TbWorkFlowDepartUserOprLevel();
                tbWorkFlowDepartUserOprLevel.SQLEx = " AND UserCode='" + Bp.LoginUserCode.ToString().Replace("'", "''") + "'";
                // Reads the delegating user's department approval levels; each is copied to the
                // delegate with the same department and level codes.
                System.Data.DataTable dtWorkFlowDepartUserOprLevel = new BusinessRule.TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_DepartUserOprLevel_Filter(ref tbWorkFlowDepartUserOprLevel);
                foreach(DataRow dr in dtWorkFlowDepartUserOprLevel.Rows)
                {
                    DBComTables.OAWorkFlow.TbWorkFlowDepartUserOprLevel tbTempWorkFlowDepartUserOprLevel = new DBComTables.OAWorkFlow.TbWorkFlowDepartUserOprLevel();
                    tbTempWorkFlowDepartUserOprLevel.DepCode = dr["DepCode"].ToString();
                    tbTempWorkFlowDepartUserOprLevel.OprLevelCode = dr["OprLevelCode"].ToString();
                    tbTempWorkFlowDepartUserOprLevel.UserCode= model.ToUserCode.ToString();
                    new BusinessRule.TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_DepartUserOprLevel_Insert(ref tbTempWorkFlowDepartUserOprLevel);

                    // The InfoId is read from the object passed by ref to the insert call and
                    // joined the same comma-ended way.
                    strLeaderInfoIds = strLeaderInfoIds + tbTempWorkFlowDepartUserOprLevel.InfoId.ToString() + ",";
                }
                //备注用于还原

                model.HisRoleCode = strUserRoleIds.ToString();
                model.HisLeaderInfoId = strLeaderInfoIds.ToString();

                // The history lists are stored on the entrust in the same call that adds it.
                Bll.Add(model);
            }
            return "true";
        }

        /// <summary>
        /// 列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        string List(DataTable Data)
        {
            int rows = 0;
            int pages = 1;
            DataRow row = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();

            // Shows only non-deleted entrusts created by the current user; a null IsDelete counts
            // as not deleted, and ToUserName is matched as a substring.
            strSql.Append(" AND ISNULL(IsDelete,0)=0 AND UserCode='" + Bp.LoginUserCode.ToString().Replace("'", "''") + "' AND ToUserName LIKE '%" + Common.DataSecurity.FilteSQLStr(row["ToUserName"].ToString()) + "%'");
            // The row must contain "page" and "rows" columns; results are sorted by EntrustCode
            // from the filter view.
            DataSet allDataset = BaseGetData.GetList(Bp.LoginSQLConnStr, out rows, out pages, strSql.ToString(), Convert.ToInt32(row["page"]), Convert.ToInt32(row["rows"].ToString()), "EntrustCode", 0, "View_Tb_Sys_WorkEntrust_Filter", "EntrustCode");

            String customGrid = JSONHelper.ToEasyUiGrid(allDataset);


            return customGrid; ;
        }
    }
}
