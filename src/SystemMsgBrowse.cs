/*
 * Adds, updates, deletes and searches announcements for the logged-in corporation. Before
 * dispatching, Operate reads whichever optional columns the first row has and fills a desktop-info
 * model from them, setting its type to "xtgg" and its CorpID to the current corporation. Add and
 * update pass that model to the business-rule layer. Delete first checks that the InfoID is found
 * under the current corporation. Search builds a filter and returns paged grid JSON; write cases
 * return "true" or "false", and an unknown operation returns an empty string.
 */
using System;
using System.Linq;
using System.Text;
using Libraries;
using System.Data;
using DBComTables.Common;
using System.Web.Security;

namespace Libraries
{
    public class SystemMsgBrowse : PubInfo
    {

        public override string Operate(string OpType, DataTable Data)
        {
            int num;
            int i;
            string jsonOutput = "";
            EasyUiTree res_Tree = new EasyUiTree();
            DataSet ds_Result = new DataSet();
            DataRow dataRow0 = Data.Rows[0];
            StringBuilder filter = new StringBuilder();

            string InfoID = "";
            string Title = "";
            // Each column is read only if it is present, so callers can send partial rows; an
            // absent column leaves its local string empty.
            if (Data.Columns.Contains("InfoID"))
            {
                InfoID = dataRow0["InfoID"].ToString();
            }
            if (Data.Columns.Contains("Title"))
            {
                Title = dataRow0["Title"].ToString();
            }
            string InfoContent = "";
            if (Data.Columns.Contains("InfoContent"))
            {
                InfoContent = dataRow0["InfoContent"].ToString();
            }
            string IssueDate = "";
            if (Data.Columns.Contains("IssueDate"))
            {
                IssueDate = dataRow0["IssueDate"].ToString();
            }
            DBComTables.Sys.TbSysInfoDesktop model = new DBComTables.Sys.TbSysInfoDesktop();
            model.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            if (Data.Columns.Contains("Heading"))
            {
                model.Heading = dataRow0["Heading"].ToString().Trim();
            }

            if (Data.Columns.Contains("xxgg"))
            {
                // The announcement body on the model comes from the xxgg column.
                model.InfoContent = dataRow0["xxgg"].ToString();
            }
            // The type is fixed here, so callers cannot choose it.
            model.InfoType = "xtgg";
            model.IssueDate = IssueDate.ToString();
            model.InfoID = AppGlobal.StrToLong(InfoID.ToString());
            if (Data.Columns.Contains("InfoSource"))
            {
                model.InfoSource = dataRow0["InfoSource"].ToString();
            }
            switch (OpType)
            {
                case "add":
                    try
                    {
                        BusinessRule.TWBusinRule h1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
                        h1.Sys_InfoDesktop_Base_Insert(ref model);
                        jsonOutput = "true";
                    }
                    catch
                    {
                        jsonOutput = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        BusinessRule.TWBusinRule h1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
                        h1.Sys_InfoDesktop_Base_Update(ref model);
                        jsonOutput = "true";
                    }
                    catch
                    {
                        jsonOutput = "false";
                    }
                    break;
                case "delete":
                    try
                    {
                        BusinessRule.TWBusinRule h1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
                        // Existence check: a one-row page of the filtered view limited to this
                        // corporation and InfoID. The delete runs only if that page has a row, so
                        // an InfoID under another corporation yields "false".
                        DataSet ds_Own = BaseGetData.GetList(Bp.LoginSQLConnStr, out num, out i, " and CorpID=" + AppGlobal.StrToInt(Bp.LoginCorpID) + " and InfoID=" + AppGlobal.StrToLong(InfoID), 1, 1, "InfoID", 1, "view_Sys_InfoDesktop_Filter", "InfoID");
                        if (ds_Own.Tables.Count > 0 && ds_Own.Tables[0].Rows.Count > 0)
                        {
                            h1.Sys_InfoDesktop_Base_Delete(AppGlobal.StrToLong(InfoID));
                            jsonOutput = "true";
                        }
                        else
                        {
                            jsonOutput = "false";
                        }
                    }
                    catch
                    {
                        jsonOutput = "false";
                    }
                    break;
                case "search":
                    // The corporation clause is always added, and the search term from Title is
                    // matched as a substring of InfoContent.
                    filter.Append("  and CorpID=" + Bp.LoginCorpID);
                    if (dataRow0.Table.Columns.Contains("Title") && dataRow0["Title"].ToString() != "")
                    {
                        filter.Append(" And InfoContent like '%" + AppGlobal.ChkStr(dataRow0["Title"].ToString()) + "%'");
                    }
                    string table1 = "view_Sys_InfoDesktop_Filter";
                    // Search needs page and rows columns to convert, and unlike the write cases it
                    // has no try/catch, so a bad value throws to the caller.
                    ds_Result = BaseGetData.GetList(Bp.LoginSQLConnStr, out num, out i, filter.ToString(), Convert.ToInt32(dataRow0["page"]), Convert.ToInt32(dataRow0["rows"].ToString()), "InfoID", 1, table1, "InfoID");
                    jsonOutput = JSONHelper.ToEasyUiGrid(ds_Result);
                    break;
            }
            return jsonOutput;
        }
    }
}
