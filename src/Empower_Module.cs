/*
 * Builds and saves the role-to-menu-node permission tree. GetList narrows the node set with a SQL
 * fragment chosen by system version and login scope, sends it with the selected role codes to a
 * stored procedure, and turns the rows into tree JSON. Save reads "role,node,flag" entries,
 * deletes every listed pair from Tb_Sys_RolePope, re-inserts the flagged ones, then empties
 * Tb_Sys_PowerNodeTemp.
 */
namespace Libraries
{
	using System;
	using System.Data;
	using HM.DBUtility;
	using DBComTables.SystemTables;
	using Newtonsoft.Json;
	using System.Data.SqlClient;
	using HM.Model;

	/// <summary>
	/// 模块授权
	/// </summary>
	public class Empower_Module: BaseClass
	{
		/// <summary>
		/// Sets the base-class table, view and key; GetList and Save below name their tables
		/// directly.
		/// </summary>
		public Empower_Module()
		{
			this.TableName = "Tb_Sys_RolePope";
			this.TableView = "Tb_Sys_RolePope";
			this.Key = "ID";
		}

		public string GetList(DataRow dr)
		{
			string sqlex = string.Empty;

			string TWVersionString = AppGlobal.GetSysVersion(int.Parse(bp.LoginCorpID)).ToLower();

			// Both sides are lower-cased before comparing. A version matching neither Completely
			// nor Group adds no prefix filter.
			if (TWVersionString == TypeRule.TWSysVersion.Completely.ToLower())
			{
				sqlex += " and (PNodeCode = '01' or PNodeCode like '0101%' or PNodeCode like '0109%' or PNodeCode like '0108%' or PNodeCode like '0110%' or PNodeCode like '0111%' or PNodeCode like '0113%' or PNodeCode like '0117%' or PNodeCode like '0119%' or PNodeCode like '0122%' or PNodeCode like '0125%' or PNodeCode like '0128%' or PNodeCode like '0133%' or PNodeCode like '0136%' or PNodeCode like '0144%' or PNodeCode like '0154%' or PNodeCode like '0163%' or PNodeCode like '0165%' or PNodeCode like '0166%' or PNodeCode like '0167%' or PNodeCode like '0168%' or PNodeCode like '0169%' or PNodeCode like '0112%' or PNodeCode like '0139%' or PNodeCode like '0141%'"
								+ "or PNodeCode like '0175%' or PNodeCode like '0140%'"
								+ "or PNodeCode like '0176%' or PNodeCode like '0177%' or PNodeCode like '0178%' or PNodeCode like '0150%' or PNodeCode like '0155%' or PNodeCode like '0158%' or PNodeCode like '0163%') ";
			}
			else if (TWVersionString == TypeRule.TWSysVersion.Group.ToLower())
			{
				sqlex += " and (PNodeCode = '01' or PNodeCode like '0103%' or PNodeCode like '0107%' or PNodeCode like '0106%' or PNodeCode like '0109%' or PNodeCode like '0108%' or PNodeCode like '0110%' or PNodeCode like '0111%' or PNodeCode like '0113%' or PNodeCode like '0117%' or PNodeCode like '0119%' or PNodeCode like '0122%' or PNodeCode like '0125%' or PNodeCode like '0128%' or PNodeCode like '0133%' or PNodeCode like '0136%' or PNodeCode like '0144%' or PNodeCode like '0154%' or PNodeCode like '0163%' or PNodeCode like '0165%' or PNodeCode like '0166%' or PNodeCode like '0167%' or PNodeCode like '0168%' or PNodeCode like '0169%' or PNodeCode like '0112%' "
								+ " or PNodeCode like '0139%' or PNodeCode like '0141%'"
								+ "or PNodeCode like '0175%' or PNodeCode like '0140%'"
								+ "or PNodeCode like '0176%' or PNodeCode like '0177%' or PNodeCode like '0178%' or PNodeCode like '0150%' or PNodeCode like '0155%' or PNodeCode like '0158%' or PNodeCode like '0163%') ";
			}
			// hdRoleValue is a '|'-separated list whose entries start with a role code before the
			// first comma. For example, "|R1,a|R2,b|" trims to "R1,a|R2,b", giving strRoleValue
			// "R1,R2" and roleCodes "PNodeCode,R1,R2".
			string strMRoleValue = dr["hdRoleValue"].ToString().Trim('|');
			string strRoleValue = string.Empty;
			string roleCodes = "PNodeCode";
			if (!string.IsNullOrEmpty(strMRoleValue))
			{
				string[] arrRole = strMRoleValue.Split('|');
				foreach (string itemRole in arrRole)
				{
					strRoleValue += "," + itemRole.Split(',')[0];
				}
				roleCodes += strRoleValue;
				strRoleValue = strRoleValue.Trim(',');
			}
			// These scope conditions are ANDed with the version filter, so a node must pass both.
			// For example, Group version with LoginCommID "5" keeps '01' and nodes starting
			// '0109'. An organ-level login has a non-bloc organ code and CommID "0".
			if (!string.IsNullOrEmpty(bp.LoginOrganCode) && bp.LoginOrganCode != TypeRule.TWSysNodeCode.BlocCode && bp.LoginCommID == "0")
			{
				sqlex += " and (PNodeCode like '0107%' or PNodeCode='01')";
			}
			else if (bp.LoginCommID != "0")
			{
				sqlex += " and (PNodeCode like '0109%' or PNodeCode='01')";
			}
			SqlParameter[] pars = {
								  new SqlParameter("@SQLEx",SqlDbType.VarChar,3999),
								  new SqlParameter("@RoleCode",SqlDbType.VarChar,3999),
							  };
			pars[0].Value = sqlex;
			pars[1].Value = strRoleValue;
			// The procedure gets the fragment as @SQLEx and the comma-joined role codes as
			// @RoleCode. Only its first result table is used.
			DataTable dt = new DbHelperSQLP(bp.LoginSQLConnStr).RunProcedure("Proc_Tb_Sys_PowerNodeRole_BuildRoleView", pars, "ds").Tables[0];

			return new EasyUiTree().GetTreeJsonByTable(dt, "PNodeCode", "PNodeName", "ParentCode", string.Empty, roleCodes);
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
				// WHERE 1<>1 returns no rows, only the column layout, giving an empty DataTable
				// shaped for the batch insert.
				Sql = "SELECT RoleCode,PNodeCode,Functions FROM Tb_Sys_RolePope WHERE 1<>1";
				DataTable dtData = new DbHelperSQLP(bp.LoginSQLConnStr).Query(Sql).Tables[0];
				DataRow drData;
				string ListRoleData = dr["ListRoleData"].ToString();

				// Each '|' entry needs at least three comma fields: role code, node code and flag.
				// An empty ListRoleData splits into one empty entry, so Cols[2] throws and the
				// catch reports the failure.
				string[] Rows = ListRoleData.Split('|');
				string[] Cols;

				string DelSql = string.Empty;
				foreach (string row in Rows)
				{
					Cols = row.Split(',');
					// Only flag "1" entries are re-inserted, always with Functions "01". Duplicate
					// entries yield duplicate inserted rows.
					if (Cols[2] == "1")
					{
						drData = dtData.NewRow();
						drData["RoleCode"] = Cols[0];
						drData["PNodeCode"] = Cols[1];
						drData["Functions"] = "01"; // default
						dtData.Rows.Add(drData);
					}

					// Every listed pair joins the delete whatever its flag. For example,
					// "R1,0101,1|R2,0101,0" deletes both pairs and re-inserts only R1.
					DelSql += "OR (RoleCode = '" + Cols[0].Replace("'", "''") + "' and PNodeCode = '" + Cols[1].Replace("'", "''") + "') ";
				}

				// 先删后增
				if (!string.IsNullOrEmpty(DelSql))
				{
					// Removes the leading "OR" of the first clause so the WHERE starts with "(".
					DelSql = DelSql.Remove(0, 2);
					Sql = "DELETE FROM Tb_Sys_RolePope WHERE " + DelSql;
					new DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(Sql);
				}

				// 批量增加
				if (dtData.Rows.Count > 0)
				{
					Common.BatchOperate.InsertSingleTable(bp.LoginSQLConnStr, dtData, "Tb_Sys_RolePope");
				}
				// No transaction is opened in this method; the delete, insert and truncate are
				// separate helper calls.
				Sql = "TRUNCATE TABLE Tb_Sys_PowerNodeTemp";
				new DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(Sql);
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
