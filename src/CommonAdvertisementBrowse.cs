/*
 * Handles add, update, delete, search and image-list requests for advertisement records of a
 * corporation, choosing the action from the operation name. Each call first maps the first input
 * row to a TbCommonAdvertisement and forces its CorpID and AdvsType, even for the two query
 * operations. The write actions answer only "true" or "false" and discard any exception; search
 * returns one page as EasyUI grid JSON, and getImg returns up to 20 rows as plain table JSON.
 */
using DBComTables.Common;
using System;
using System.Data;
using System.Text;

namespace Libraries
{
	/// <summary>
	/// 浏览广告表
	/// </summary>
	internal class CommonAdvertisementBrowse : PubInfo
	{
		public override string Operate(string OpType, DataTable Data)
		{
			int pageCount, pageSize;
			string jSONString = string.Empty;
			EasyUiTree easyUiTree = new EasyUiTree();
			DataSet dataSet = new DataSet();
			DataRow dataRow = Data.Rows[0];
			StringBuilder stringBuilder = new StringBuilder();
			string advsID = string.Empty;
			string advsName = string.Empty;
			string tableName = string.Empty;
			string corpID = "";
			// AdvsID and AdvsName are optional columns; when absent they stay empty.
			if (Data.Columns.Contains("AdvsID"))
			{
				advsID = dataRow["AdvsID"].ToString();
			}
			if (Data.Columns.Contains("AdvsName"))
			{
				advsName = dataRow["AdvsName"].ToString();
			}
			TbCommonAdvertisement TbCommonAdvertisementModel = new TbCommonAdvertisement();
			TbCommonAdvertisementModel = BaseModel<TbCommonAdvertisement>.ToModel(Data.Rows[0]);
			// The corporation ID and type code coming from the row are overwritten.
			TbCommonAdvertisementModel.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
			TbCommonAdvertisementModel.AdvsType = "1001";
			switch (OpType)
			{
			case "add":
				try
				{
					new BusinessRule.TWBusinRule().Common_Advertisement_Base_Insert(ref TbCommonAdvertisementModel);
					// Any exception from the insert yields "false" and the error itself is
					// dropped.
					jSONString = "true";
				}
				catch (Exception)
				{
					jSONString = "false";
				}
				break;
			case "update":
				try
				{
					new BusinessRule.TWBusinRule().Common_Advertisement_Base_Update(ref TbCommonAdvertisementModel);
					jSONString = "true";
				}
				catch (Exception)
				{
					jSONString = "false";
				}
				break;
			case "delete":
				try
				{
					// Deletion uses only AdvsID, not the model built above.
					new BusinessRule.TWBusinRule().Common_Advertisement_Base_Delete(AppGlobal.StrToLong(advsID));
					jSONString = "true";
				}
				catch (Exception)
				{
					jSONString = "false";
				}
				break;
			case "search":
				// Results are limited to the login corporation; a non-blank name adds a contains
				// match on the trimmed text.
				stringBuilder.Append(string.Format(" AND CorpID = {0} ", Bp.LoginCorpID));
				if (advsName.ToString().Trim() != string.Empty)
				{
					stringBuilder.Append(" And AdvsName like '%" + AppGlobal.ChkStr(advsName.ToString().Trim()) + "%'");
				}
				tableName = "Tb_Common_Advertisement";
				// page and rows are read straight from the row with no defaults, so both columns
				// must be present and numeric here.
				dataSet = BaseGetData.GetList(KernelDev.AppKDev.AppWebSettings("SQLContionString").ToString(), out pageCount, out pageSize, stringBuilder.ToString(), Convert.ToInt32(dataRow["page"]), Convert.ToInt32(dataRow["rows"].ToString()), "sort", 0, tableName, "AdvsID");
				jSONString = JSONHelper.ToEasyUiGrid(dataSet);
				break;
			case "getImg":
				corpID = "";
				// Without a logged-in corporation the row's CorpID column is used, and 0 when that
				// column is absent, e.g. no login and no column gives CorpID = 0.
				if (Bp.LoginCorpID == "")
				{
					if (Data.Columns.Contains("CorpID"))
					{
						corpID = AppGlobal.StrToInt(dataRow["CorpID"].ToString()).ToString();
					}
					else
					{
						corpID = "0";
					}
				}
				else
				{
					corpID = Bp.LoginCorpID;
				}
				stringBuilder.Append(string.Format(" AND CorpID = {0} ", corpID));
				stringBuilder.Append(" AND ISNULL(ISDELETE,0)=0 ");
				// Fixed to page 1 with 20 rows sorted by sort, and rows with a non-zero IsDelete
				// are left out, which search does not do.
				dataSet = BaseGetData.GetList(KernelDev.AppKDev.AppWebSettings("SQLContionString").ToString(), out pageCount, out pageSize, stringBuilder.ToString(), 1, 20, "sort", 0, "Tb_Common_Advertisement", "AdvsID");
				jSONString = JSONHelper.FromDataTable(dataSet.Tables[0]);
				break;
			}
			// Operation names matched by no case return the empty string.
			return jSONString;
		}
	}
}
