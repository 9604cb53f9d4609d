/*
 * Manages region records of the login community: add, update, delete by a comma list of ids, and
 * an unpaged search returned as EasyUI JSON. Operate builds one TbHSPRRegion from the request
 * row's RegionID, RegionName and RegionSNum plus the login CommID. Each branch passes that model,
 * or an id, to TWBusinRule on the login connection string. Writes report "true", or "false" on any
 * exception.
 */
using System;
using System.Linq;
using System.Text;
using BusinessRule;
using ELBELIA.BOCOM.Entity;
using System.Data;

namespace Libraries
{
    public class Region : PubInfo
    {
        /// <summary>
        /// Each Region instance creates its own BasePage here, and Operate reads the login
        /// community and connection string from it.
        /// </summary>
        BasePage Bp = new BasePage();

        public override string Operate(string OpType, DataTable Data)
        {
            string strRes = "";
            EasyUiTree easyUITree = new EasyUiTree();
            DataSet ds = new DataSet();
            // Data needs at least one row. All four columns read below are optional and fall back
            // to empty strings.
            DataRow r = Data.Rows[0];
            StringBuilder strSQL = new StringBuilder();
            string strRegionID = "";
            string strRegionName = "";
            string strRegionSNum = "";

            string SearchIsLock = string.Empty;

            if (Data.Columns.Contains("RegionID"))
            {
                strRegionID = r["RegionID"].ToString();
            }
            if (Data.Columns.Contains("RegionName"))
            {
                strRegionName = r["RegionName"].ToString();
            }
            if (Data.Columns.Contains("RegionSNum"))
            {
                strRegionSNum = r["RegionSNum"].ToString();
            }
            if (Data.Columns.Contains("SearchIsLock"))
            {
                SearchIsLock = r["SearchIsLock"].ToString();
            }

            DBComTables.House.TbHSPRRegion region = new DBComTables.House.TbHSPRRegion();

            region.RegionID = AppGlobal.StrToLong(strRegionID);
            region.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            region.RegionName = strRegionName;
            region.RegionSNum = AppGlobal.StrToInt(strRegionSNum);

            switch (OpType)
            {
                case "add":
                    {
                        try
                        {
                            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Region_Base_Insert(ref region);
                            strRes = "true";
                        }
                        catch
                        {
                            strRes = "false";
                        }
                        break;
                    }
                case "update":
                    {
                        try
                        {
                            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Region_Base_Update(ref region);
                            strRes = "true";
                        }
                        catch
                        {
                            strRes = "false";
                        }
                        break;
                    }
                case "delete":
                    {
                        try
                        {
                            // Ids are deleted one by one with no usage check. With an empty
                            // RegionID nothing is deleted, yet "true" is still returned. An
                            // exception mid-list returns "false" after the earlier ids are already
                            // gone.
                            if (!string.IsNullOrWhiteSpace(strRegionID))
                            {
                                string[] ids = strRegionID.Split(',');
                                foreach (string ID in ids)
                                {
                                    new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Region_Base_Delete(AppGlobal.StrToLong(ID));
                                }
                            }
                            strRes = "true";
                        }
                        catch
                        {
                            strRes = "false";
                        }
                        break;
                    }
                case "search":
                    {
                        // Search is always limited to the login community. The name filter goes
                        // through ChkStr and the lock filter through StrToInt.
                        strSQL.Append("  and CommID = " + Bp.LoginCommID + " ");
                        if (strRegionName.ToString().Trim() != "")
                        {
                            strSQL.Append(" And RegionName like '%" + AppGlobal.ChkStr(strRegionName.ToString().Trim()) + "%'");
                        }
                        if (SearchIsLock.ToString().Trim() != "") {
                            strSQL.Append(" And IsLock = " + AppGlobal.StrToInt(SearchIsLock));
                        }
                        // The filter fragment reaches HSPR_Region_Base_Filter through region.SQLEx
                        // rather than as a parameter, and the whole model is passed by ref.
                        region.SQLEx = strSQL.ToString();

                        DataTable tmpTb = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Region_Base_Filter(ref region);
                        strRes = JSONHelper.DataTableToEasyUiJson(tmpTb);
                        break;
                    }
            }
            return strRes;
        }
    }
}
