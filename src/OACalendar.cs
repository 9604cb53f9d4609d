/*
 * Returns the logged-in user's calendar entries as a JSON array string. Operate dispatches on the
 * operation type: only "Search" produces output, and any other type returns an empty string.
 * Search filters Tb_Sys_UserCalendar by the user code of a BasePage instance and fetches up to
 * 99999 rows as one page.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

//添加的引用。
using System.Data.SqlClient;
using Model;
using BLL;
using Common;
using Newtonsoft.Json;
using KernelDev;

namespace Libraries
{
    public class OACalendar : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string Result = "";

            // Data must hold at least one row, or indexing row 0 throws.
            DataRow dr = Data.Rows[0];
            DataSet ds = new DataSet();

            switch (OpType)
            {
                case "Search":
                    Result = Search(Data);
                    break;
            }

            return Result;
        }

        private BasePage Bp = new BasePage();

        /// <summary>
        /// 查询方法。
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Search(DataTable Data)
        {
            DataRow dr = Data.Rows[0];

            int Count, PageCount;

            // Single quotes are doubled so the user code stays one quoted literal inside the
            // filter clause.
            string Where = " AND UserCode='" + Bp.LoginUserCode.ToString().Replace("'", "''") + "'";

            DataTable dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out Count, out PageCount, Where,
                1, 99999, "UserCalendarCode", 0,
                "Tb_Sys_UserCalendar", "UserCalendarCode").Tables[0];

            string rstr = "[";
            foreach (DataRow r in dt.Rows)
            {
                string allDay = "false";
                // Only an IsRemind value of "1" sets allDay to true.
                if (r["IsRemind"].ToString() == "1")
                    allDay = "true";

                // Only the title is passed through the JSON filter.
                rstr += "{\"id\":\"" + r["UserCalendarCode"].ToString() + "\",\"title\": \"" + Common.JSONHelper.FilterJsonComplete2(r["Title"].ToString()) + "\",\"start\":\"" + r["StartTime"].ToString() + "\",\"end\":\"" + r["EndTime"].ToString() + "\",\"allDay\": " + allDay + "},";
            }
            // Removes the trailing comma, so two rows become "[{..},{..}]", and no rows give "[]".
            if (rstr != "[")
            {
                rstr = rstr.Substring(0, rstr.Length - 1) + "]";
            }
            else
            {
                rstr += "]";
            }

            return rstr;
        }
    }
}
