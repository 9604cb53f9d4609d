/*
 * Handles add, update, delete and search for related-site link entries of the logged-in
 * corporation. The first request row supplies IID and the WebName filter, and it is mapped into a
 * TbCorpRelationConnect whose CorpID is replaced by the login's corporation. Add and update pass
 * that entity to the business rule, and delete passes IID converted to a long. Search pages
 * Tb_Corp_RelationConnect by CorpID with an optional site-name match. Writes answer "true" or
 * "false"; search answers EasyUI grid JSON.
 */
using System;
using System.Linq;
using System.Text;
using DBComTables.Corp;
using System.Data;
using System.Web.Script.Serialization;

namespace Libraries
{
    public class CorpRelationConnet : PubInfo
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
            string WebName = string.Empty;
            string IID = string.Empty;
            #endregion

            #region 填充实体
            if (Data.Columns.Contains("IID"))
            {
                IID = dr["IID"].ToString();
            }
            if (Data.Columns.Contains("WebName"))
            {
                WebName = dr["WebName"].ToString();
            }

            TbCorpRelationConnect tbCorpRelationConnect = new TbCorpRelationConnect();
            tbCorpRelationConnect = Libraries.BaseModel<TbCorpRelationConnect>.ToModel(Data.Rows[0]);
            // Replacing CorpID ties inserts, updates and the search scope to the caller's
            // corporation, whatever the row sent.
            tbCorpRelationConnect.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            #endregion

            switch (OpType)
            {
                case "add":
                    try
                    {
                        new BusinessRule.TWBusinRule().Corp_RelationConnect_Insert(ref tbCorpRelationConnect);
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
                        new BusinessRule.TWBusinRule().Corp_RelationConnect_Update(ref tbCorpRelationConnect);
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
                        // IID is empty when the column is missing, and it is converted with
                        // AppGlobal.StrToLong before the delete.
                        new BusinessRule.TWBusinRule().Corp_RelationConnect_Delete(AppGlobal.StrToLong(IID));
                        Json = "true";
                    }
                    catch
                    {
                        Json = "false";
                    }
                    break;
                case "search":

                    myStringBuilder.Append(string.Format(" AND CorpID = {0} ", tbCorpRelationConnect.CorpID));
                    // A blank or whitespace-only WebName adds no filter; otherwise the trimmed
                    // name is matched as a substring after AppGlobal.ChkStr.
                    if (WebName.Trim() != string.Empty)
                    {
                        myStringBuilder.Append(" AND WebName like '%" + AppGlobal.ChkStr(WebName.ToString().Trim()) + "%'");
                    }
                    tbCorpRelationConnect.SQLEx = myStringBuilder.ToString();

                    string tabname = "Tb_Corp_RelationConnect";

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
