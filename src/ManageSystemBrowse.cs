/*
 * Handles add, update, delete and search requests for management-system documents, driven by an
 * operation string and the first row of a request table. Add and update build a
 * TbCommonManageSystem from that row, overwrite its owner fields with the logged-in department and
 * user, and persist it through TWBusinRule. Attachments parsed from the FileURL column are then
 * written by SaveAdjunct, which replaces every attachment record filed under the document's IID.
 * Search builds a filter from TypeCode and Title and returns a paged EasyUI grid JSON string from
 * view_Sys_Knowledge-style filter view view_Common_ManageSystem_Filter. The write paths report
 * "true" or "false" as a string instead of throwing.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using BusinessRule;
using DBComTables;
using DBComTables.Common;
using System.Data;
using DapperExtensions;
using System.Data.SqlClient;
using System.Data.OleDb;
using Model;
using TypeRule;

namespace Libraries
{
    /// <summary>
    /// 管理制度控制器
    /// </summary>
    public class ManageSystemBrowse : PubInfo
    {
        /// <summary>
        /// Reads only Data.Rows[0], so an empty table throws before any operation runs; an OpType
        /// not matched by the switch returns an empty string.
        /// </summary>
        public override string  Operate(string OpType, DataTable Data)
        {
             
            string result = "";
            EasyUiTree myTree = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            StringBuilder sql = new StringBuilder();
            int PageCount, Counts;
            string IID = "";
            // IID and Title default to empty when the column is absent; delete converts IID with
            // AppGlobal.StrToLong, and add replaces it with the key generated by the insert.
            if (Data.Columns.Contains("IID"))
            {
                IID = dr["IID"].ToString();
            }           
            string Title = "";
            if (Data.Columns.Contains("Title"))
            {
                Title = dr["Title"].ToString();
            }
            List<UpLoadFileInfo> listFile = new List<UpLoadFileInfo>();

            string fileyear = AppGlobal.RoomFilePath + System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString().PadLeft(2, '0') + "\\";

            #region 增加附件内容
            if (Data.Columns.Contains("FileURL"))
            {
                string listStr = dr["FileURL"].ToString();
                // An empty FileURL leaves listFile empty, so add still calls SaveAdjunct with no
                // files and clears any attachments already filed under the new IID.
                if (listStr != "")
                {
                    // The first character is dropped and the rest wrapped in brackets so it parses
                    // as a JSON array: ",{a},{b}" becomes "[{a},{b}]", and a one-character value
                    // becomes "[]".
                    listStr = "[" + listStr.Substring(1, listStr.Length - 1) + "]";
                    System.Web.Script.Serialization.JavaScriptSerializer jsQuerySerialize = new System.Web.Script.Serialization.JavaScriptSerializer();

                    listFile = jsQuerySerialize.Deserialize<List<UpLoadFileInfo>>(listStr);
                    listFile.ForEach(i => 
                    {
                        i.FilPath = i.FilPath;
                    });
                }
            }
            #endregion

            TbCommonManageSystem Model = new TbCommonManageSystem();
            if (OpType == "add" || OpType == "update")
            {
                // ToModel fills the model from matching columns; the assignments below then
                // override fields from form-specific column names, so the row must contain
                // TypeCode, Title, IssueDate, HdReadDepart, TxtReadDepart, TxtNoticeUserList,
                // OperatorTxt and xxgg, or the indexer throws outside any try block.
                Model = BaseModel<TbCommonManageSystem>.ToModel(dr);                              
                // Department and user come from the login session, not from the request row.
                Model.DepCode = Bp.LoginDepCode;
                Model.UserName = Bp.LoginUserName;  
                Model.TypeCode = dr["TypeCode"].ToString();
                Model.Title = dr["Title"].ToString();  
                Model.IssueDate = dr["IssueDate"].ToString();
                Model.ReadDepartCode = dr["HdReadDepart"].ToString();
                Model.ReadDepartName = dr["TxtReadDepart"].ToString();
                Model.ReadUserName = dr["TxtNoticeUserList"].ToString();
                Model.ReadUserCode = dr["OperatorTxt"].ToString();
                Model.Content = dr["xxgg"].ToString();
            }
            switch (OpType)
            {
                case "add":                    
                        try
                        {
                            // The model is passed by ref so the generated IID can be read back
                            // from it on the next line and used as the attachment key.
                            new TWBusinRule(Bp.LoginSQLConnStr).Common_ManageSystem_Base_Insert(ref Model);
                            IID = Model.IID.ToString();

                            #region saveAdjunt
                            SaveAdjunct(IID,listFile);
                            #endregion
                            result = "true";
                        }
                        catch
                        {
                            result = "false";
                        }
                    break;
                case "update":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_ManageSystem_Base_Update(ref Model);

                        #region delAdjunct
                        // Unlike add, update touches attachments only when FileURL is present and
                        // non-empty, so an update without files keeps the existing attachments. A
                        // failure inside SaveAdjunct also yields "false" even though the base
                        // update above has already run.
                        if (Data.Columns.Contains("FileURL"))
                        {
                            if (dr["FileURL"].ToString() != "")
                            { 
                                SaveAdjunct(IID, listFile); 
                            }
                        }
                        #endregion
                        result = "true";
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;
                case "delete":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_ManageSystem_Base_Delete(AppGlobal.StrToLong(IID));
                        result = "true";
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;
                case "search":                    
                        string OrganCode = Bp.LoginOrganCode;
                        if (OrganCode == "") OrganCode = TWSysNodeCode.BlocCode;

                        if (dr.Table.Columns.Contains("TypeCode") && dr["TypeCode"].ToString() != "")
                        {
                            // Each clause begins with " And " so the combined string is a list of
                            // extra conditions; values pass through AppGlobal.ChkStr before being
                            // quoted, and empty values add no clause.
                            sql.Append(" And TypeCode = '" + AppGlobal.ChkStr(dr["TypeCode"].ToString()) + "' ");
                        }
                        if (dr.Table.Columns.Contains("Title") && dr["Title"].ToString() != "")
                        { 
                            sql.Append(" And Title like '%" + AppGlobal.ChkStr(dr["Title"].ToString()) + "%'");
                        }
                        string view = "view_Common_ManageSystem_Filter";
                        // page and rows must be present and numeric; rows are sorted on IssueDate
                        // with sort flag 0 and keyed on IID.
                        ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, sql.ToString(), System.Convert.ToInt32(dr["page"]), System.Convert.ToInt32(dr["rows"].ToString()), "IssueDate", 0, view, "IID");
                        result = JSONHelper.ToEasyUiGrid(ds);
                    
                    break;
            }
            return result;
        }
        /// <summary>
        /// 保存附件
        /// </summary>
        /// <param name="nIID"></param>
        /// <param name="listFile"></param>
        private void SaveAdjunct(string nIID, List<UpLoadFileInfo> listFile)
        {
            // Every attachment under this IID with type code "1001" is deleted before inserting,
            // so the saved list replaces the old set rather than extending it; the same literal is
            // written to each new record so the next call's delete finds them.
            new TWBusinRule(Bp.LoginSQLConnStr).OAPublicWork_FilesAdjunct_DeleteFilter(AppGlobal.StrToInt(nIID), "1001");
            listFile.ForEach(i => 
            {
                TbCommonFilesAdjunct AdjunctModel = new TbCommonFilesAdjunct();
                // StrToInt converts the same IID string used for the delete filter above, so both
                // steps address the same records.
                AdjunctModel.IID = AppGlobal.StrToInt(nIID);
                AdjunctModel.TypeCode = "1001";
                AdjunctModel.AdjunctName = i.AdjunctName;
                AdjunctModel.UserFilesCode = Bp.LoginUserCode.ToString();
                AdjunctModel.FilPath = i.FilPath;
                // The extension keeps its dot and is taken from the last one: "a.b.pdf" gives
                // ".pdf", and a name with no dot gives an empty string.
                AdjunctModel.FileExName = i.AdjunctName.LastIndexOf('.') >= 0 ? i.AdjunctName.Substring(i.AdjunctName.LastIndexOf('.')) : "";
                new TWBusinRule(Bp.LoginSQLConnStr).Common_FilesAdjunct_Base_Insert(ref AdjunctModel);
            });
        }
    }
}
