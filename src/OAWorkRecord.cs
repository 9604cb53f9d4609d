/*
 * Answers the calendar and notice-recipient requests for work records. Operate picks a private
 * handler by the operation name and returns its string, or an empty string for an unknown name.
 * Search and SearchUser fetch rows through BaseGetData.GetList with a UserCode filter and build a
 * JSON array of event objects (id, title, start, allDay) by string concatenation. SearchUser also
 * adds out-of-office rows tagged Type 2. SaveNoticeUser and DelNoticeUser act on the logged-in
 * user's recipient rows through TWOAWorkFlow. Every handler takes its connection string from the
 * shared Bp instance.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BusinessRule;
using System.Data.SqlClient;
using System.Data.OleDb;
using DBComTables.OAPublicWork;

namespace Libraries
{
    /// <summary>
    /// 工作记录信息Libraries
    /// </summary>
    public class OAWorkRecord : PubInfo
    {
        /// <summary>
        /// Supplies the connection string and the logged-in user code that every handler reads.
        /// </summary>
        private BasePage Bp = new BasePage();

        //方法
        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="OpType">操作类型</param>
        /// <param name="Data">JSON数据</param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            string Result = "";
            // Row 0 is read before dispatch, so Data must hold at least one row for every
            // operation, or this throws.
            DataRow Dr = Data.Rows[0];
            DataSet TmpDataSet = new DataSet();

            // An OpType that matches no case leaves Result as an empty string.
            switch (OpType)
            {
                case "Search": Result = (Search(Data)); break;
                case "SearchUser": Result = (SearchUser(Data)); break;
                case "SaveNoticeUser": Result = (SaveNoticeUser(Data)); break;
                case "DelNoticeUser": Result = (DelNoticeUser(Data)); break;
            }
            return Result;
        }

        /// <summary>
        /// Builds the feed for the user named in the request's UserCode column, not for the
        /// logged-in user. Work records get Type 1 and out-of-office rows get Type 2, so the caller
        /// can tell the two apart.
        /// </summary>
        private string SearchUser(DataTable Data)
        {
            DataRow Dr = Data.Rows[0];
            int i, j;
            // Single quotes are doubled so a code such as O'Neil stays inside the SQL literal.
            string StrSql = " AND UserCode='" + Dr["UserCode"].ToString().Replace("'", "''") + "'";
            // Asks for page 1 with a page size of 99999 ordered by InfoId, so up to 99999 rows
            // come back in one call.
            DataTable TmpDataTab = BaseGetData.GetList(Bp.LoginSQLConnStr, out i, out j, StrSql, 1, 99999, "InfoId", 1, "Tb_OAPublicWork_WorkRecord", "InfoId").Tables[0];
            string str = "[";
            foreach (DataRow Row in TmpDataTab.Rows)
            {
                string allDay = "false";
                // Only an Ex1 value of exactly "1" marks an all-day event. Empty or any other
                // value gives false.
                if (Row["Ex1"].ToString() == "1")
                    allDay = "true";
                // The title joins NowRecord with the hours from Ex2, then passes through
                // FilterJsonComplete2. For example, "Meeting" with Ex2 "3" becomes
                // "Meeting(工时：3)". Each object ends with a comma that is trimmed after the loops.
                str = str + "{\"id\":\"" + Row["InfoId"].ToString() + "\",\"title\": \"" + Common.JSONHelper.FilterJsonComplete2(Row["NowRecord"].ToString() + "(工时：" + AppGlobal.StrToInt(Row["Ex2"].ToString()).ToString() + ")") + "\",\"start\":\"" + Row["WriteDate"].ToString() + "\",\"allDay\": " + allDay + ",\"Type\":\"1\"},";
            }
            StrSql = " AND UserCode='" + Dr["UserCode"].ToString().Replace("'", "''") + "'";
            // This query uses a page size of 9999. Tables.Count is checked before Tables[0] is
            // read.
            DataSet outTab = BaseGetData.GetList(Bp.LoginSQLConnStr, out i, out j, StrSql.ToString(), 1, 9999, "InfoId", 1, "view_OAPublicWork_PeopleOutWork_Filter", "InfoId");
            if (outTab.Tables.Count > 0)
            {
                DataTable outTab2 = outTab.Tables[0];
                foreach (DataRow Row in outTab2.Rows)
                {
                    string allDay = "false";
                    // The second assignment makes every out-of-office entry an all-day event.
                    allDay = "true";
                    str = str + "{\"id\":\"" + Row["InfoId"].ToString() + "\",\"title\": \"" + Common.JSONHelper.FilterJsonComplete2(Row["OutThing"].ToString()) + "\",\"start\":\"" + Row["OutDate"].ToString() + "\",\"allDay\": " + allDay + ",\"Type\":\"2\"},";
                }
            }

            // The last comma is cut only when at least one object was added. No rows gives "[]",
            // and two rows give "[{...},{...}]".
            if (str != "[")
                str = str.Substring(0, str.Length - 1);
            str += "]";
            return str;
        }

        /// <summary>
        /// Removes every recipient row of the logged-in user, whatever Data holds. It returns
        /// "true" when the delete call does not throw.
        /// </summary>
        private string DelNoticeUser(DataTable Data)
        {
            DataRow Dr = Data.Rows[0];
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_WorkRecordNoticeUser_Delete(Bp.LoginUserCode.ToString());
            string Json = "true";
            return Json;
        }

        private string SaveNoticeUser(DataTable Data)
        {
            DataRow Dr = Data.Rows[0];
            // Deleting before inserting makes the saved list replace the old one instead of adding
            // to it.
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_WorkRecordNoticeUser_Delete(Bp.LoginUserCode.ToString());
            // OperatorTxt is a comma-separated list of codes, and each piece becomes one row.
            // "a,b" gives two rows. An empty value still splits into one empty code, and
            // duplicates are inserted as they are.
            string[] UserCodeList = Dr["OperatorTxt"].ToString().Split(',');
            foreach (string UserCode in UserCodeList)
            {
                TbOAPublicWorkWorkRecordNoticeUser TmpModel = new TbOAPublicWorkWorkRecordNoticeUser();
                TmpModel.MyUserCode = Bp.LoginUserCode.ToString();
                TmpModel.ToUserCode = UserCode.ToString();
                // A new TWOAWorkFlow is created for each insert, and the model is passed by ref.
                new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_WorkRecordNoticeUser_Insert(ref TmpModel);
            }
            string Json = "true";
            return Json;
        }

        /// <summary>
        /// Builds the same kind of feed for the logged-in user from
        /// view_OAPublicWork_WorkRecord_Filter. These objects carry no Type field.
        /// </summary>
        private string Search(DataTable Data)
        {
            DataRow Dr = Data.Rows[0];
            int i, j;
            // The filter comes from Bp.LoginUserCode, not from the request row.
            string StrSql = " AND UserCode='" + Bp.LoginUserCode.ToString() + "'";
            DataTable TmpDataTab = BaseGetData.GetList(Bp.LoginSQLConnStr, out i, out j, StrSql, 1, 99999, "InfoId", 1, "view_OAPublicWork_WorkRecord_Filter", "InfoId").Tables[0];
            string str = "[";
            foreach (DataRow Row in TmpDataTab.Rows)
            {
                string allDay = "false";
                if (Row["Ex1"].ToString() == "1")
                    allDay = "true";
                str = str + "{\"id\":\"" + Row["InfoId"].ToString() + "\",\"title\": \"" + Common.JSONHelper.FilterJsonComplete2(Row["NowRecord"].ToString() + "(工时：" + AppGlobal.StrToInt(Row["Ex2"].ToString()).ToString() + ")") + "\",\"start\":\"" + Row["WriteDate"].ToString() + "\",\"allDay\": " + allDay + "},";
            }

            if (str != "[")
                str = str.Substring(0, str.Length - 1);
            str += "]";
            return str;
        }
    }
}
