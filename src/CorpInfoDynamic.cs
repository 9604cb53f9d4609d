/*
 * Manages news-style info entries for the logged-in corporation, with add, update, delete, a
 * recommended-flag toggle and a filtered search. Input comes from the first row of the request
 * table, mapped into a TbCorpInfoDynamic whose CorpID is replaced by the login's corporation.
 * Delete and the toggle both look the entry up through the business rule's filter with that entity
 * before changing it. Delete then goes ahead only when the found row belongs to the caller's
 * corporation. Search pages View_Corp_InfoDynamic_Filter and copies the page into a fixed set of
 * string columns before producing EasyUI JSON.
 */
using System;
using System.Linq;
using System.Text;
using DBComTables.Corp;
using System.Data;
using System.Web.Script.Serialization;

namespace Libraries
{
    public class CorpInfoDynamic:PubInfo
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
            // Recommended stays empty when the column is missing or blank, and search then applies
            // no Recommended filter.
            if (Data.Columns.Contains("Recommended"))
            {
                if (dr["Recommended"].ToString() != string.Empty)
                {
                    Recommended = dr["Recommended"].ToString();
                }
            }

            TbCorpInfoDynamic tbCorpInfoDynamic = new TbCorpInfoDynamic();
            tbCorpInfoDynamic = Libraries.BaseModel<TbCorpInfoDynamic>.ToModel(Data.Rows[0]);
            // With CorpID taken from the login, the entity used for add, update, the lookups and
            // the search scope always carries the caller's corporation.
            tbCorpInfoDynamic.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            #endregion

            switch (OpType)
            {
                case "add":
                    try
                    {
                        new BusinessRule.TWBusinRule().Corp_InfoDynamic_Base_Insert(ref tbCorpInfoDynamic);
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
                        new BusinessRule.TWBusinRule().Corp_InfoDynamic_Base_Update(ref tbCorpInfoDynamic);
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
                        // The lookup uses the row-mapped entity, and only the first returned row
                        // is checked.
                        DataTable dt_Delete = new BusinessRule.TWBusinRule().Corp_InfoDynamic_Base_Filter(ref tbCorpInfoDynamic);
                        // Deletion needs a found row whose CorpID equals the login's, with both
                        // compared after StrToInt; otherwise the answer is "false" and nothing is
                        // deleted. The delete itself is keyed on the InfoID column.
                        if (dt_Delete != null && dt_Delete.Rows.Count > 0 && AppGlobal.StrToInt(dt_Delete.Rows[0]["CorpID"].ToString()) == AppGlobal.StrToInt(Bp.LoginCorpID))
                        {
                            new BusinessRule.TWBusinRule().Corp_InfoDynamic_Base_Delete(AppGlobal.StrToLong(InfoID));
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
                    DataTable dt_Recommend = new BusinessRule.TWBusinRule().Corp_InfoDynamic_Base_Filter(ref tbCorpInfoDynamic);
                    if (dt_Recommend != null && dt_Recommend.Rows.Count > 0)
                    {
                        TbCorpInfoDynamic tb_Recommend = new TbCorpInfoDynamic();
                        // The update is built from the stored row rather than the request row, so
                        // apart from Recommended it writes back what the filter returned.
                        tb_Recommend = Libraries.BaseModel<TbCorpInfoDynamic>.ToModel(dt_Recommend.Rows[0]);
                        // The flag toggles: 0 becomes 1, and any other value, for example 1 or 2,
                        // becomes 0.
                        tb_Recommend.Recommended = (tb_Recommend.Recommended == 0 ? 1 : 0);
                        try
                        {
                            new BusinessRule.TWBusinRule().Corp_InfoDynamic_Base_Update(ref tb_Recommend);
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

                    myStringBuilder.Append(string.Format(" AND CorpID = {0} ", tbCorpInfoDynamic.CorpID));
                    // Every search filters on the TypeCode mapped from the row, so the request
                    // must carry the TypeCode of the entries wanted.
                    myStringBuilder.Append(string.Format(" AND TypeCode = '{0}' ", AppGlobal.ChkStr(tbCorpInfoDynamic.TypeCode)));
                    if (Recommended.Trim() != string.Empty)
                    {
                        // Recommended goes through AppGlobal.StrToInt, so it is embedded as a
                        // number rather than as quoted text.
                        myStringBuilder.Append(string.Format(" AND Recommended = {0} ", AppGlobal.StrToInt(Recommended)));
                    }
                    if (Heading.Trim() != string.Empty)
                    {
                        myStringBuilder.Append(" AND Heading like '%" + AppGlobal.ChkStr(Heading.ToString().Trim()) + "%'");
                    }
                    tbCorpInfoDynamic.SQLEx = myStringBuilder.ToString();

                    string tabname = "View_Corp_InfoDynamic_Filter";

                    // Results are sorted by IssueDate and keyed on InfoID; the "page" and "rows"
                    // columns must be present and numeric.
                    ds = Libraries.BaseGetData.GetList(KernelDev.AppKDev.AppWebSettings("SQLContionString").ToString(), out  intPageCount, out  intRecordCount, myStringBuilder.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IssueDate", 1, tabname, "InfoID");
                    Json = Libraries.JSONHelper.ToEasyUiGrid(ds);

                    #region Info
                    // The JSON returned is built from this table: each of the seven listed columns
                    // is copied from the page as text, so the grid gets only these fields.
                    DataTable table = ds.Tables[0];
                    DataTable tablenew = new DataTable();
                    tablenew.Columns.Add("InfoID", typeof(string));
                    tablenew.Columns.Add("CorpID", typeof(string));
                    tablenew.Columns.Add("Heading", typeof(string));
                    tablenew.Columns.Add("IssueDate", typeof(string));
                    tablenew.Columns.Add("InfoSource", typeof(string));
                    tablenew.Columns.Add("Recommended", typeof(string));
                    tablenew.Columns.Add("HitCount", typeof(string));
                    foreach (DataRow datarow in table.Rows)
                    {
                        DataRow rownew = tablenew.NewRow();
                        rownew["InfoID"] = datarow["InfoID"].ToString();
                        rownew["CorpID"] = datarow["CorpID"].ToString();
                        rownew["Heading"] = datarow["Heading"].ToString();
                        rownew["IssueDate"] = datarow["IssueDate"].ToString();
                        rownew["InfoSource"] = datarow["InfoSource"].ToString();
                        rownew["Recommended"] = datarow["Recommended"].ToString();
                        rownew["HitCount"] = datarow["HitCount"].ToString();
                        tablenew.Rows.Add(rownew);
                    }
                    Json = Libraries.JSONHelper.DataTableToEasyUiJson(intRecordCount, tablenew);
                    #endregion

                    break;
            }
            return Json;
        }
    }
}
