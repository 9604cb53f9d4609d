/*
 * Handles add, update, delete and search for published job entries of the logged-in corporation.
 * The first request row supplies IID and the JobsName filter, and it is mapped into a
 * TbCorpJobPublished whose CorpID is replaced by the login's corporation. Add and update pass that
 * entity to the business rule, and delete passes IID as a string. Search pages
 * Tb_Corp_JobPublished by CorpID with an optional job-name match. Writes report "true" or "false";
 * search reports EasyUI grid JSON.
 */
using System;
using System.Linq;
using System.Text;
using DBComTables.Corp;
using System.Data;
using System.Web.Script.Serialization;

namespace Libraries
{
    public class CorpJobPublished : PubInfo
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
            string IID = string.Empty;
            string JobsName = string.Empty;
            #endregion

            #region 填充实体
            if (Data.Columns.Contains("IID"))
            {
                IID = dr["IID"].ToString();
            }
            if (Data.Columns.Contains("JobsName"))
            {
                JobsName = dr["JobsName"].ToString();
            }

            TbCorpJobPublished tbCorpJobPublished = new TbCorpJobPublished();
            tbCorpJobPublished = Libraries.BaseModel<TbCorpJobPublished>.ToModel(Data.Rows[0]);
            // With CorpID taken from the login, inserts, updates and the search scope all use the
            // caller's corporation rather than any value in the row.
            tbCorpJobPublished.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            #endregion

            switch (OpType)
            {
                case "add":
                    try
                    {
                        new BusinessRule.TWBusinRule().Corp_JobPublished_Insert(ref tbCorpJobPublished);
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
                        new BusinessRule.TWBusinRule().Corp_JobPublished_Update(ref tbCorpJobPublished);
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
                        // IID goes to the business rule as a string after AppGlobal.ChkStr; it is
                        // empty when the column is missing.
                        new BusinessRule.TWBusinRule().Corp_JobPublished_Delete(AppGlobal.ChkStr(IID));
                        Json = "true";
                    }
                    catch
                    {
                        Json = "false";
                    }
                    break;
                case "search":

                    myStringBuilder.Append(string.Format(" AND CorpID = {0} ", tbCorpJobPublished.CorpID));
                    // A blank or whitespace-only JobsName adds no filter; otherwise the trimmed
                    // name is matched as a substring after AppGlobal.ChkStr.
                    if (JobsName.Trim() != string.Empty)
                    {
                        myStringBuilder.Append(" AND JobsName like '%" + AppGlobal.ChkStr(JobsName.ToString().Trim()) + "%'");
                    }
                    tbCorpJobPublished.SQLEx = myStringBuilder.ToString();

                    string tabname = "Tb_Corp_JobPublished";

                    // The "page" and "rows" columns must be present and numeric; results are
                    // sorted and keyed on IID.
                    ds = Libraries.BaseGetData.GetList(KernelDev.AppKDev.AppWebSettings("SQLContionString").ToString(), out  intRecordCount, out  intPageCount, myStringBuilder.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IID", 1, tabname, "IID");
                    Json = Libraries.JSONHelper.ToEasyUiGrid(ds);
                    break;
            }
            return Json;
        }
    }
}
