/*
 * Manages department permissions per role. GetList has Proc_Department_Role_Filter return
 * departments with role columns and builds a tree from the Tb_Sys_Department field names. Save
 * replaces role-to-department pairs in Tb_Sys_DepartmentRolePermissions within one transaction.
 * Input follows the other permission classes: "|role,...|" for hdRoleValue and
 * "role,code,flag|..." for ListRoleData.
 */
namespace Libraries
{
	using DBComTables.SystemTables;
	using HM.DBUtility;
	using HM.Model;
	using Newtonsoft.Json;
	using System;
	using System.Data;
	using System.Data.SqlClient;

	/// <summary>
	/// 机构授权
	/// </summary>
	public class Empower_Organ: BaseClass
	{
		public Empower_Organ()
		{
			this.TableName = "Tb_Sys_DepartmentRolePermissions";
			this.TableView = "Tb_Sys_DepartmentRolePermissions";
			this.Key = "ID";
		}

		public string GetList(DataRow dr)
		{
			// sqlWhere is never filled, so @SqlWhere is always an empty string.
			string sqlWhere = string.Empty;

			// 角色值
			string strMRoleValue = dr["hdRoleValue"].ToString().Trim('|');
			
			string strRoleValue = string.Empty;

			string RoleCodes = "SortDepCode,PrentDepCode";
			if (!string.IsNullOrEmpty(strMRoleValue))
			{
				string[] arrRole = strMRoleValue.Split('|');
				foreach (string itemRole in arrRole)
				{
					strRoleValue += "," + itemRole.Split(',')[0];
				}
				RoleCodes += strRoleValue;
				strRoleValue = strRoleValue.Trim(',');
			}

			// Both parameters are declared as Text with no length, where the module and project
			// trees use VarChar(3999).
			SqlParameter[] pars = {
								  new SqlParameter("@SqlWhere",SqlDbType.Text),
								  new SqlParameter("@RoleCode",SqlDbType.Text)
							  };
			pars[0].Value = sqlWhere;
			pars[1].Value = strRoleValue;

			DataTable dt = new DbHelperSQLP(bp.LoginSQLConnStr).RunProcedure("Proc_Department_Role_Filter", pars, "ds").Tables[0];
			
			// Roles R1 and R2 make RoleCodes "SortDepCode,PrentDepCode,R1,R2", passed with the
			// department code, name and parent field names.
			return new EasyUiTree().GetTreeJsonByTable(dt, Tb_Sys_Department.FieldDepCode, Tb_Sys_Department.FieldDepName, Tb_Sys_Department.FieldPid, string.Empty, RoleCodes);
		}
		#region Save 保存
		/// <summary>
		/// 保存数据
		/// </summary>
		/// <param name="dr"></param>
		/// <returns></returns>
		public string Save(DataRow dr)
		{
			ExecResult exer = new ExecResult();
			string Sql = string.Empty;

			try
			{
				Sql = "SELECT Id,RoleCode,DepCode FROM Tb_Sys_DepartmentRolePermissions WHERE 1<>1";
				DataTable dtData = new DbHelperSQLP(bp.LoginSQLConnStr).Query(Sql).Tables[0];
				DataRow drData;
				string ListRoleData = dr["ListRoleData"].ToString();

				string[] Rows = ListRoleData.Split('|');
				string[] Cols;

				string DelSql = string.Empty;
				foreach (string row in Rows)
				{
					Cols = row.Split(',');
					// A row with fewer than three comma fields throws here, and the whole save
					// reports failure through exer.
					if (Cols[2] == "1")
					{
						drData = dtData.NewRow();
						drData["Id"] = Guid.NewGuid().ToString();
						drData["RoleCode"] = Cols[0];
						drData["DepCode"] = Cols[1];
						dtData.Rows.Add(drData);
					}

					// Each pair is deleted whatever its flag, so "R1,D1,0" removes R1's access to
					// D1 and "R1,D1,1" rewrites it as a single new row.
					DelSql += "OR (RoleCode = '" + Cols[0].Replace("'", "''") + "' and DepCode = '" + Cols[1].Replace("'", "''") + "') ";
				}

				// 先删后增
				using (SqlConnection conn = new SqlConnection(bp.LoginSQLConnStr))
				{
				conn.Open();
				// The delete and insert share this transaction. An exception before Commit leaves
				// it uncommitted, and disposing the connection rolls it back.
				SqlTransaction tran = conn.BeginTransaction();
				if (!string.IsNullOrEmpty(DelSql))
				{
					DelSql = DelSql.Remove(0, 2);
					Sql = "DELETE FROM Tb_Sys_DepartmentRolePermissions WHERE " + DelSql;
					new SqlCommand(Sql, conn, tran).ExecuteNonQuery();
				}

				// 批量增加
				if (dtData.Rows.Count > 0)
				{
					Common.BatchOperate.InsertSingleTable(conn, tran, dtData, "Tb_Sys_DepartmentRolePermissions");
				}

				tran.Commit();
				}

				exer.result = true;
			}
			catch (Exception ex)
			{
				exer.msg = "程序异常!";
				exer.data = ex.ToString();
			}

			return JsonConvert.SerializeObject(exer);
		}
		#endregion 
	}
}
