/*
 * Shared helpers for the permission screens: a department tree loaded one level at a time and a
 * filtered role list. GetTreeDepartment returns the non-deleted departments under one parent; for
 * organ-level or community logins it keeps only departments granted to the user's roles and their
 * ancestors. GetListRoleData builds search conditions and hands them to the base GetList over
 * View_Tb_Sys_Role.
 */
namespace Libraries
{
	using System;
	using System.Data;
	using HM.DBUtility;
	using HM.Model;
	using Common;
	using DBComTables.SystemTables;
	using Newtonsoft.Json;

	/// <summary>
	/// 权限公共方法
	/// </summary>
	public class Empower_Utils: BaseClass
	{

		#region Tree 树控件

		/// <summary>
		/// 获取部门树结构
		/// </summary>
		/// <param name="dr"></param>
		/// <returns></returns>
		private string GetTreeDepartment(DataRow dr)
		{
			string id = string.Empty;
			// The id column is optional. A missing or empty id means root level, matched as Pid
			// null or empty.
			if (dr.Table.Columns.Contains("id"))
			{
				id = dr["id"].ToString();
			}

			DataTable dt = new DataTable();
			string Pid = " AND ISNULL(Pid, '') = ''";
			if (!string.IsNullOrEmpty(id))
			{
				Pid = " AND ISNULL(Pid, '') = '" + id.Replace("'", "''") + "'";
			}

			string sql = "SELECT A.*,ChildCount=ISNULL((SELECT COUNT(1) FROM View_Tb_Sys_Department B WHERE ISNULL(IsDelete,0)=0 AND B.Pid=A.SortDepCode),0)  FROM View_Tb_Sys_Department A WHERE 1 = 1" +
               " AND ISNULL(A.IsDelete, 0) = 0 " + Pid + " ORDER BY Sort";

			// 特约机构登录, 只加载权限范围内的机构树
			if (!string.IsNullOrEmpty(bp.LoginOrganCode) && bp.LoginOrganCode != TypeRule.TWSysNodeCode.BlocCode && bp.LoginCommID == "0" || int.Parse(bp.LoginCommID) > 0)
			{
				// && binds tighter than ||, so the condition above reads (organ-level login) ||
				// (CommID > 0). int.Parse runs only when the first part is false, and throws if
				// LoginCommID is not numeric. The recursive CTE starts from departments granted to
				// any role of the current user and climbs PID links, so their ancestors are kept
				// too. Rows here are ordered by SortDepCode instead of Sort.
				sql = "WITH Tb_Department (PID, SortDepCode) AS ("
					+ "SELECT PID, SortDepCode FROM View_Tb_Sys_Department WHERE 1 = 1 AND ISNULL(IsDelete, 0) = 0 "
					+ "\r\nAND DepCode IN ( SELECT DepCode FROM Tb_Sys_DepartmentRolePermissions WHERE RoleCode IN ( SELECT RoleCode FROM Tb_Sys_UserRole WHERE UserCode = '" + bp.LoginUserCode.Replace("'", "''") + "' ) ) "
					+ "\r\nUNION ALL SELECT a.PID, a.SortDepCode FROM View_Tb_Sys_Department a INNER JOIN Tb_Department b ON a.SortDepCode = b.PID) "
					+ "\r\nSELECT *,ISNULL((SELECT COUNT(1) FROM View_Tb_Sys_Department B WHERE ISNULL(IsDelete,0)=0 AND B.Pid=A.SortDepCode),0) ChildCount FROM View_Tb_Sys_Department A WHERE 1 = 1 " + Pid + " "
					+ "\r\nAND SortDepCode IN ( SELECT DISTINCT SortDepCode FROM Tb_Department A ) ORDER BY SortDepCode;";
			}

			dt = new DbHelperSQLP(bp.LoginSQLConnStr).Query(sql).Tables[0];

			return new EasyUiTree().GetTreeJsonByTable_Asynchronous(dt, "SortDepCode", "DepName", "Pid", id, "SortDepCode,Sort");
		}
		#endregion

		#region ListRole 角色列表
		/// <summary>
		/// 获取数据
		/// </summary>
		/// <param name="dr"></param>
		/// <returns></returns>
		public string GetListRoleData(DataRow dr)
		{
			string sqlWhere = SqlHelper.GetSearchSql(dr, new string[,]
			{
				{ "SortDepCode", "like" },
				{ "UpLevelName", "like" },
				{ "RoleName", "like" }
			});

			// DepCode must exist as a column of dr; an empty value adds no condition.
			if (!string.IsNullOrEmpty(dr["DepCode"].ToString()))
			{
				sqlWhere += " AND ISNULL(DepCode,'') = '" + dr["DepCode"].ToString().Replace("'", "''") + "'";
			}

			return GetList(dr, sqlWhere, "View_Tb_Sys_Role", "RoleCode", 1, "RoleCode", "");
		}
		#endregion
	}
}
