/*
 * Applies the same tree-and-save pattern to function permissions. GetList calls
 * Proc_Tb_Sys_Function with the selected role codes and builds a tree keyed by SortCode. Save
 * replaces role-to-function pairs in Tb_Sys_FunctionPope, running the delete and the batch insert
 * in one SqlTransaction.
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

	public class Empower_Operate : BaseClass
	{
		public Empower_Operate()
		{
			this.TableName = "Tb_Emergency_Organization";
			this.TableView = "View_Tb_Emergency_Organization";
			this.Key = "ID";
		}

		public string GetList(DataRow dr)
		{
			// sqlex is never filled, so @SQLEx is always sent as an empty string.
			string sqlex = string.Empty;
			
			// 角色值
			string strMRoleValue = dr["hdRoleValue"].ToString().Trim('|');
			
			string strRoleValue = string.Empty;

			// Roles R1 and R2 make this "Code,ParentCode,SortCode,R1,R2", while @RoleCode receives
			// "R1,R2".
			string RoleCodes = "Code,ParentCode,SortCode";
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

			SqlParameter[] pars = {
								  new SqlParameter("@SQLEx",SqlDbType.VarChar,3999),
								  new SqlParameter("@RoleCode",SqlDbType.VarChar,3999),
							  };
			pars[0].Value = sqlex;
			pars[1].Value = strRoleValue;
			DataTable dt = new DbHelperSQLP(bp.LoginSQLConnStr).RunProcedure("Proc_Tb_Sys_Function", pars, "ds").Tables[0];

			return new EasyUiTree().GetTreeJsonByTable(dt, "SortCode", "FunName", "ParentCode", string.Empty, RoleCodes);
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
				Sql = "SELECT Id,RoleCode,FunCode FROM Tb_Sys_FunctionPope WHERE 1<>1";
				DataTable dtData = new DbHelperSQLP(bp.LoginSQLConnStr).Query(Sql).Tables[0];
				DataRow drData;
				string ListRoleData = dr["ListRoleData"].ToString();

				string[] Rows = ListRoleData.Split('|');
				string[] Cols;

				string DelSql = string.Empty;
				foreach (string row in Rows)
				{
					Cols = row.Split(',');
					if (Cols[2] == "1")
					{
						drData = dtData.NewRow();
						// Each inserted row gets a fresh GUID string as its Id.
						drData["Id"] = Guid.NewGuid().ToString();
						drData["RoleCode"] = Cols[0];
						drData["FunCode"] = Cols[1];
						dtData.Rows.Add(drData);
					}

					// All listed pairs are deleted, flagged or not; only flag "1" pairs are added
					// back.
					DelSql += "OR (RoleCode = '" + Cols[0].Replace("'", "''") + "' AND FunCode = '" + Cols[1].Replace("'", "''") + "') ";
				}

				using (SqlConnection conn = new SqlConnection(bp.LoginSQLConnStr))
				{
				conn.Open();
				// If anything throws before Commit, the using block disposes the connection with
				// the transaction uncommitted, and SQL Server rolls it back. The delete and insert
				// therefore apply together or not at all.
				SqlTransaction tran = conn.BeginTransaction();
				// 先删后增
				if (!string.IsNullOrEmpty(DelSql))
				{
					DelSql = DelSql.Remove(0, 2);
					Sql = "DELETE FROM Tb_Sys_FunctionPope WHERE " + DelSql;
					// Remove(0, 2) drops the leading "OR" so the condition list starts with "(".
					new SqlCommand(Sql, conn, tran).ExecuteNonQuery();
				}

				// 批量增加
				if (dtData.Rows.Count > 0)
				{
					Common.BatchOperate.InsertSingleTable(conn, tran, dtData, "Tb_Sys_FunctionPope");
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
