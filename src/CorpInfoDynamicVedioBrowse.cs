/*
 * Manages video info entries for the logged-in corporation, with add, update, delete, a
 * recommended-flag toggle and search. The first request row is mapped into a
 * TbCorpInfoDynamicVedio whose CorpID is replaced by the login's corporation. InfoID, Heading and
 * Recommended are also read separately for delete and search. Delete first runs a one-row paged
 * query restricted to the caller's CorpID and the requested InfoID, and deletes only when that
 * query reports a nonzero count. The toggle reloads the stored entry and flips its Recommended
 * flag, while search returns a page of Tb_Corp_InfoDynamicVedio as EasyUI grid JSON.
 */
using System;
using System.Linq;
using System.Text;
using DBComTables.Corp;
using System.Data;
using System.Web.Script.Serialization;

namespace Libraries
{
    public class CorpInfoDynamicVedioBrowse : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string Json = string.Empty;
            int intRecordCount, intPageCount;
            EasyUiTree easyTree = new EasyUiTree();
            DataSet ds = new DataSet();
            // An empty request table throws here, before any branch.
            DataRow dr = Data.Rows[0];
            StringBuilder myStringBuilder = new StringBuilder();

            #region 局部变量
            string Heading = string.Empty;
            string InfoID = string.Empty;
            string Recommended = string.Empty;
            #endregion

            #region 填充实体
            if (Data.Columns.Contains("InfoID"))
            {
                InfoID = dr["InfoID"].ToString();
            }
            if (Data.Columns.Contains("Heading"))
            {
                Heading = dr["Heading"].ToString();
            }
            if (Data.Columns.Contains("Recommended"))
            {
                // Recommended stays empty when the column is missing or blank, so search then
                // skips that filter.
                if (dr["Recommended"].ToString() != string.Empty)
                {
                    Recommended = dr["Recommended"].ToString();
                }
            }

            TbCorpInfoDynamicVedio tbCorpInfoDynamicVedio = new TbCorpInfoDynamicVedio();
            tbCorpInfoDynamicVedio = Libraries.BaseModel<TbCorpInfoDynamicVedio>.ToModel(Data.Rows[0]);
            // With CorpID set from the login, inserts, updates, the delete check and the search
            // scope all use the caller's corporation.
            tbCorpInfoDynamicVedio.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            #endregion

            switch (OpType)
            {
                case "add":
                    try
                    {
                        new BusinessRule.TWBusinRule().Corp_InfoDynamicVedio_Base_Insert(ref tbCorpInfoDynamicVedio);
                        Json = "true";
                    }
                    catch
                    {
                        Json = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new BusinessRule.TWBusinRule().Corp_InfoDynamicVedio_Base_Update(ref tbCorpInfoDynamicVedio);
                        Json = "true";
                    }
                    catch
                    {
                        Json = "false";
                    }
                    break;
                case "delete":
                    try
                    {
                        // This query pairs the login CorpID with the requested InfoID and asks for
                        // page 1 with one row per page. An entry belonging to another corporation
                        // therefore finds no match; the returned DataSet is discarded and only the
                        // count is used.
                        Libraries.BaseGetData.GetList(KernelDev.AppKDev.AppWebSettings("SQLContionString").ToString(), out intPageCount, out intRecordCount, string.Format(" AND CorpID = {0} AND InfoID = {1} ", tbCorpInfoDynamicVedio.CorpID, AppGlobal.StrToLong(InfoID)), 1, 1, "IssueDate", 1, "Tb_Corp_InfoDynamicVedio", "InfoID");
                        if (intRecordCount > 0)
                        {
                            // The delete is keyed on InfoID alone; the check above is what limits
                            // it to the caller's corporation.
                            new BusinessRule.TWBusinRule().Corp_InfoDynamicVedio_Base_Delete(AppGlobal.StrToLong(InfoID));
                            Json = "true";
                        }
                        else
                        {
                            Json = "false";
                        }
                    }
                    catch
                    {
                        Json = "false";
                    }
                    break;
                case "recommend":
                    // The lookup uses the row-mapped entity, and only the first returned row is
                    // toggled.
                    DataTable dt_Recommend = new BusinessRule.TWBusinRule().Corp_InfoDynamicVedio_Base_Filter(ref tbCorpInfoDynamicVedio);
                    if (dt_Recommend != null && dt_Recommend.Rows.Count > 0)
                    {
                        TbCorpInfoDynamicVedio tb_Recommend = new TbCorpInfoDynamicVedio();
                        // The update is rebuilt from the stored row, so only Recommended differs
                        // from what the filter returned.
                        tb_Recommend = Libraries.BaseModel<TbCorpInfoDynamicVedio>.ToModel(dt_Recommend.Rows[0]);
                        // The flag toggles: 0 becomes 1, and any other value, for example 1 or 2,
                        // becomes 0.
                        tb_Recommend.Recommended = (tb_Recommend.Recommended == 0 ? 1 : 0);
                        try
                        {
                            new BusinessRule.TWBusinRule().Corp_InfoDynamicVedio_Base_Update(ref tb_Recommend);
                            Json = "true";
                        }
                        catch
                        {
                            Json = "false";
                        }
                    }
                    else
                    {
                        Json = "false";
                    }
                    break;
                case "search":

                    myStringBuilder.Append(string.Format(" AND CorpID = {0} ", tbCorpInfoDynamicVedio.CorpID));
                    if (Recommended.Trim() != string.Empty)
                    {
                        // Recommended goes through AppGlobal.StrToInt, so it is embedded as a
                        // number.
                        myStringBuilder.Append(string.Format(" AND Recommended = {0} ", AppGlobal.StrToInt(Recommended)));
                    }
                    if (Heading.Trim() != string.Empty)
                    {
                        // A blank heading adds no filter; otherwise the trimmed heading is matched
                        // as a substring after AppGlobal.ChkStr.
                        myStringBuilder.Append(" AND Heading like '%" + AppGlobal.ChkStr(Heading.ToString().Trim()) + "%'");
                    }
                    tbCorpInfoDynamicVedio.SQLEx = myStringBuilder.ToString();

                    string tabname = "Tb_Corp_InfoDynamicVedio";

                    // The "page" and "rows" columns must be present and numeric; results are
                    // sorted by IssueDate and keyed on InfoID.
                    ds = Libraries.BaseGetData.GetList(KernelDev.AppKDev.AppWebSettings("SQLContionString").ToString(), out  intPageCount, out  intRecordCount, myStringBuilder.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IssueDate", 1, tabname, "InfoID");
                    Json = Libraries.JSONHelper.ToEasyUiGrid(ds);
                    break;
            }
            return Json;
        }
    }
}
