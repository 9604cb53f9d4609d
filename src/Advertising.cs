/*
 * Runs advertising searches for the front end and returns their results as EasyUI JSON. Operate
 * picks one of four private search methods by OpType and passes on the request table. Each method
 * reads its filters from the first row and builds an SQL condition fragment that always starts
 * with the CommID from Bp.LoginCommID. A condition is added only for filter columns that exist and
 * are non-empty. The regional search gets a whole table through TWBusinRule and serialises it. The
 * other three search methods page over a view through BaseGetData.GetList, using the request's
 * page and rows values.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using DBComTables.HSPR;
using BusinessRule;
using Model;
namespace Libraries
{
    public class Advertising : PubInfo
    {

        /// <summary>
        /// Returns the JSON from the chosen search, or the empty string when OpType matches no
        /// case. Rows[0] is read before the switch, so an empty Data table throws for every OpType,
        /// even one that matches nothing.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string Result = "";

            DataSet ds = new DataSet();

            DataRow dr = Data.Rows[0];          //因为可能多行数据，为方便多行操作
            StringBuilder Filter_SQL = new StringBuilder();

            switch (OpType)
            {
                case "SearchAdvertisingRegional":
                    Result = SearchAdvertisingRegional(Data);
                    break;
                case "SearchAdvertisingBase":
                    Result = SearchAdvertisingBase(Data);
                    break;
                case "SearchAdvertisingSelBase":
                    Result = SearchAdvertisingSelBase(Data);
                    break;
                case "SearchAdvertisingCancelBase":
                    Result = SearchAdvertisingCancelBase(Data);
                    break;
            }
            return Result;

        }
        /// <summary>
        /// 广告区域查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchAdvertisingRegional(DataTable Data)
        {
            string Result = "";
            StringBuilder Filter_SQL = new StringBuilder();
            DataRow dr = Data.Rows[0];
            // Every later condition is appended with And, so the fragment is one conjunction.
            // Example: RegionalName "East" gives "  and CommID = <id>   And RegionalName like
            // '%East%'".
            Filter_SQL.Append("  and CommID = " + Bp.LoginCommID + "  ");

            //区域名称
            if (Data.Columns.Contains("RegionalName") && dr["RegionalName"] != null && dr["RegionalName"].ToString() != "")
            {
                // A DBNull cell is not null, but its ToString is the empty string, so null cells
                // are skipped as well as empty ones. This search matches the region name as a
                // substring.
                Filter_SQL.Append(" And RegionalName like '%" + AppGlobal.ChkStr(dr["RegionalName"].ToString()) + "%'");
            }

            TbHSPRAdvertisingRegional model = new TbHSPRAdvertisingRegional();
            model.SQLEx = Filter_SQL.ToString();

            // This search is not paged: the whole filtered table comes back and is serialised with
            // DataTableToEasyUiJson rather than ToEasyUiGrid.
            DataTable dt = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_AdvertisingRegional_Base_Filter(ref model);

            Result = JSONHelper.DataTableToEasyUiJson(dt);
            return Result;
        }
        /// <summary>
        /// 广告牌管理
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchAdvertisingBase(DataTable Data)
        {
            string Result = "";
            DataSet ds = new DataSet();
            StringBuilder Filter_SQL = new StringBuilder();
            DataRow dr = Data.Rows[0];

            int iTotal = 0;
            int iPages = 0;

            string viewName = "";
            // This is a paged search. The request row must carry page and rows columns that
            // convert to integers, or the row indexer or Convert.ToInt32 throws before any query
            // runs.
            Filter_SQL.Append("  and CommID = " + Bp.LoginCommID + "  ");

            //区域ID
            if (Data.Columns.Contains("RegionalID") && dr["RegionalID"] != null && dr["RegionalID"].ToString() != "")
            {
                Filter_SQL.Append(" And RegionalID = '" + AppGlobal.ChkStr(dr["RegionalID"].ToString()) + "'");
            }

            //区域名称
            if (Data.Columns.Contains("RegionalName") && dr["RegionalName"] != null && dr["RegionalName"].ToString() != "")
            {
                // RegionalName is an exact match here, unlike the substring match in
                // SearchAdvertisingRegional. AdvertisingSign below is matched as a substring.
                Filter_SQL.Append(" And RegionalName = '" + AppGlobal.ChkStr(dr["RegionalName"].ToString()) + "'");
            }
            //广告牌编号
            if (Data.Columns.Contains("AdvertisingSign") && dr["AdvertisingSign"] != null && dr["AdvertisingSign"].ToString() != "")
            {
                Filter_SQL.Append(" And AdvertisingSign LIKE '%" + AppGlobal.ChkStr(dr["AdvertisingSign"].ToString()) + "%'");
            }


            BasePage page = new BasePage();
            page.LoginExcelSQL = Filter_SQL.ToString();

            viewName = "view_HSPR_Advertising_Filter";

            // Pages over view_HSPR_Advertising_Filter with AdvertisingID in both column-name
            // arguments. The grid JSON is built from the returned DataSet.
            ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out iPages, out iTotal,
                                     Filter_SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "AdvertisingID", 1,
                                     viewName, "AdvertisingID");



            Result = JSONHelper.ToEasyUiGrid(ds);
            return Result;
        }

        /// <summary>
        /// 广告选择查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchAdvertisingSelBase(DataTable Data)
        {
            string Result = "";
            DataSet ds = new DataSet();
            StringBuilder Filter_SQL = new StringBuilder();
            DataRow dr = Data.Rows[0];

            int iTotal = 0;
            int iPages = 0;

            string viewName = "";
            // Same flow as SearchAdvertisingBase, but against view_HSPR_AdvertisingSel_Filter and
            // with no RegionalName condition. Only RegionalID (exact match) and AdvertisingSign
            // (substring match) narrow the result beyond CommID.
            Filter_SQL.Append("  and CommID = " + Bp.LoginCommID + "  ");

            //区域ID
            if (Data.Columns.Contains("RegionalID") && dr["RegionalID"] != null && dr["RegionalID"].ToString() != "")
            {
                Filter_SQL.Append(" And RegionalID = '" + AppGlobal.ChkStr(dr["RegionalID"].ToString()) + "'");
            }
           
            //广告牌编号
            if (Data.Columns.Contains("AdvertisingSign") && dr["AdvertisingSign"] != null && dr["AdvertisingSign"].ToString() != "")
            {
                Filter_SQL.Append(" And AdvertisingSign like '%" + AppGlobal.ChkStr(dr["AdvertisingSign"].ToString()) + "%'");
            }


            BasePage page = new BasePage();
            page.LoginExcelSQL = Filter_SQL.ToString();

            viewName = "view_HSPR_AdvertisingSel_Filter";

            ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out iPages, out iTotal,
                                     Filter_SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "AdvertisingID", 1,
                                     viewName, "AdvertisingID");



            Result = JSONHelper.ToEasyUiGrid(ds);
            return Result;
        }

        /// <summary>
        /// 广告退租查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchAdvertisingCancelBase(DataTable Data)
        {
            string Result = "";
            DataSet ds = new DataSet();
            StringBuilder Filter_SQL = new StringBuilder();
            DataRow dr = Data.Rows[0];

            int iTotal = 0;
            int iPages = 0;

            string viewName = "";
            // Only AdvertisingSign can narrow this search beyond CommID. Page and rows are still
            // required.
            Filter_SQL.Append("  and CommID = " + Bp.LoginCommID + "  ");


            //广告牌编号
            if (Data.Columns.Contains("AdvertisingSign") && dr["AdvertisingSign"] != null && dr["AdvertisingSign"].ToString() != "")
            {
                Filter_SQL.Append(" And AdvertisingSign like '%" + AppGlobal.ChkStr(dr["AdvertisingSign"].ToString()) + "%'");
            }


            BasePage page = new BasePage();
            page.LoginExcelSQL = Filter_SQL.ToString();

            viewName = "view_HSPR_AdvertisingCancel_Filter";

            // The cancellation view is paged on IID instead of AdvertisingID, so its rows are
            // keyed differently from the other two paged searches.
            ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out iPages, out iTotal,
                                     Filter_SQL.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 1,
                                     viewName, "IID");



            Result = JSONHelper.ToEasyUiGrid(ds);
            return Result;
        }

    }
}
