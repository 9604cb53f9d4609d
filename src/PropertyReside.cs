/*
 * Handles two groups of requests. PropertyResideParkList and PropertyResideHouseList page parking
 * spaces and rooms, and SavePropertyResidePark and SavePropertyResideHouse set one new ResideType
 * on every row selected in the grid. List, Save and Del work on property right tax setting records
 * keyed by SetID. Operate reads the first row and dispatches on OpType; the lists return EasyUI
 * grid JSON and the writes return "true".
 */
using System;
using System.Collections.Generic;
using System.Text;
using ELBELIA.DBUtility;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using System.Web.SessionState;
using Libraries;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BusinessRule;
using System.Data.SqlClient;
using System.Data.Common;
using Dapper;
using DapperExtensions;
using DBComTables.Customer;
using DBComTables.Charges;

namespace Libraries
{
	public class PropertyReside : PubInfo
	{

		/// <summary>
		/// 操作
		/// </summary>
		/// <param name="OpType"></param>
		/// <param name="Data"></param>
		/// <returns></returns>
		private BasePage Bp = new BasePage();
		public override string Operate(string OpType, DataTable Data)
		{
			string rereinfo = "";
			EasyUiTree euUiTree = new EasyUiTree();
			DataSet ds = new DataSet();
			// An empty table throws here before dispatch; an unknown OpType returns the empty
			// string.
			DataRow dr = Data.Rows[0];
			System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
			switch (OpType)
			{
				case "List":
					rereinfo = List(Data);
					break;
				case "Save":
					rereinfo = Save(Data);
					break;
				case "Del":
					rereinfo = Del(Data);
					break;
				case "PropertyResideHouseList":
					rereinfo = PropertyResideHouseList(Data);
					break;
				case "SavePropertyResideHouse":
					rereinfo = SavePropertyResideHouse(Data);
					break;
				case "PropertyResideParkList":
					rereinfo = PropertyResideParkList(Data);
					break;
				case "SavePropertyResidePark":
					rereinfo = SavePropertyResidePark(Data);
					break;
			}
			return rereinfo;
		}
		private string PropertyResideParkList(DataTable Data)
		{
			DataRow dr = Data.Rows[0];
			// Deleted spaces are always excluded. The pairs below name request columns and the
			// type tags that ConvertSearchSql uses for them.
			string sqlRight = "  AND ISNULL(IsDelete,0)=0 ";
			string[,] searchFormInfo ={
				{ "CommID", "string" },                        {"CarparkID","stringIn"},
				{ "ParkName", "string" },       { "CustName", "string" },       { "RoomSign", "string" },
				{ "StanAmount", "stringIn" },       { "UseState", "string" },       { "UseName", "stringIn" },
				{ "ParkCategory", "int" },       { "ParkType", "stringIn" },       { "ResideType", "stringIn" },
			};

			sqlRight = sqlRight + BaseFun.ConvertSearchSql(dr, searchFormInfo);

			int bpc, totalCount;
			DataSet gdt = BaseGetData.GetList(Bp.LoginSQLConnStr, out bpc, out totalCount, sqlRight.ToString(),
					Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "ParkID", 0,
					"view_HSPR_Parking_Filter", "ParkID");
			string Rerinfo = JSONHelper.ToEasyUiGrid(gdt);
			return Rerinfo;
		}
		private string SavePropertyResidePark(DataTable Data)
		{
			DataRow dr = Data.Rows[0];
			// SelRows carries the chosen grid rows as JSON, and each row must have a ParkID.
			// NewResideType comes from the request row, so every selected space receives the same
			// type. An empty selection updates nothing and still returns "true".
			DataTable SelRows = JSONHelper.JsonToDataTable(dr["SelRows"].ToString());
			foreach (DataRow item in SelRows.Rows)
			{
				// Each space is written by its own TWBusinRule call, one per selected row.
				new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Parking_UpdateResideType(AppGlobal.StrToLong(item["ParkID"].ToString()), AppGlobal.StrToInt(dr["NewResideType"].ToString()));
			}
			return "true";
		}
		private string PropertyResideHouseList(DataTable Data)
		{
			DataRow dr = Data.Rows[0];
			// Deleted rooms and rooms with IsSplitUnite 1 or 3 are left out. A null IsSplitUnite
			// also fails both <> tests in SQL, so such rooms are excluded too.
			string sqlRight = "  AND ISNULL(IsDelete,0)=0 AND IsSplitUnite<>1 AND IsSplitUnite<>3";
			string[,] searchFormInfo ={
				{ "CommID", "string" },{ "ResideType", "string" },
				{ "BuildSNum", "string" },       { "RegionSNum", "string" },       { "RoomSign", "string" },
			};

			sqlRight = sqlRight + BaseFun.ConvertSearchSql(dr, searchFormInfo);

			int bpc, totalCount;
			DataSet gdt = BaseGetData.GetList(Bp.LoginSQLConnStr, out bpc, out totalCount, sqlRight.ToString(),
					Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "RoomID", 0,
					"view_HSPR_Room_Filter", "RoomID");
			string Rerinfo = JSONHelper.ToEasyUiGrid(gdt);
			return Rerinfo;
		}
		private string SavePropertyResideHouse(DataTable Data)
		{
			DataRow dr = Data.Rows[0];
			// This works the same way as the parking save but keys each selected row by RoomID and
			// updates rooms instead.
			DataTable SelRows = JSONHelper.JsonToDataTable(dr["SelRows"].ToString());
			foreach (DataRow item in SelRows.Rows)
			{
				new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Room_UpdateResideType(AppGlobal.StrToLong(item["RoomID"].ToString()), AppGlobal.StrToInt(dr["NewResideType"].ToString()));
			}
			return "true";
		}
		private string Del(DataTable Data)
		{
			DataRow dr = Data.Rows[0];
			// Del converts SetID through StrToInt and removes one property right tax setting,
			// reporting "true" once the call returns.
			new TWBusinRule(Bp.LoginSQLConnStr).HSPR_PropertyRightTaxSet_Base_Delete(AppGlobal.StrToInt(dr["SetID"].ToString()));
			return "true";
		}
		private string List(DataTable Data)
		{
			DataRow dr = Data.Rows[0];
			string sqlRight = "  and 1=1";
			string[,] searchFormInfo = { { "CommID", "string" }, { "ResideType", "string" } };

			sqlRight = sqlRight + BaseFun.ConvertSearchSql(dr, searchFormInfo);

			int bpc, totalCount;
			DataSet gdt = BaseGetData.GetList(Bp.LoginSQLConnStr, out bpc, out totalCount, sqlRight.ToString(), Convert.ToInt32(dr["page"]),
					Convert.ToInt32(dr["rows"].ToString()), "SetID", 0,
					"view_HSPR_PropertyRightTaxSet_Filter", "SetID");

			string Rerinfo = JSONHelper.ToEasyUiGrid(gdt);
			return Rerinfo;
		}
		private string Save(DataTable Data)
		{
			DataRow dr = Data.Rows[0];
			TbHSPRPropertyRightTaxSet ol = new TbHSPRPropertyRightTaxSet();
			ol = BaseModel<TbHSPRPropertyRightTaxSet>.ToModel(dr);
			// Only an OpType of exactly "edit" updates the setting; any other value inserts.
			if (dr["OpType"].ToString() == "edit")
			{
				new TWBusinRule(Bp.LoginSQLConnStr).HSPR_PropertyRightTaxSet_Base_Update(ref ol);
			}
			else
			{
				new TWBusinRule(Bp.LoginSQLConnStr).HSPR_PropertyRightTaxSet_Base_Insert(ref ol);
			}
			return "true";
		}
		public PropertyReside()
		{ }
	}
}
