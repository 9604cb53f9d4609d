/*
 * Handles add, update, delete and paged search requests for paper records, each sent as the first
 * row of a DataTable and answered with a string. Operate reads shared values from that row, parses
 * an optional FileURL column into a list of UpLoadFileInfo, and for add and update maps the row
 * onto a TbCommonPaper stamped with Bp.LoginDepCode and Bp.LoginUserName. Add and update then pass
 * the paper's IID and that list to SaveAdjunct, which replaces the paper's attachment records.
 * Writes answer "true" or "false", search answers grid JSON, and any other OpType answers an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.SessionState;
using System.Data;
using System.Web.Script.Serialization;
using Newtonsoft.Json;
using BusinessRule;
using DBUtility;
using DBComTables.Common;

namespace Libraries
{
    /// <summary>
    /// 通知公告浏览
    /// </summary>
    public class PaperBrowse : PubInfo
    {
        #region 实现基类操作函数
        /// <summary>
        /// Only Rows[0] is read, so Data needs at least one row; add and update read TypeCode,
        /// Title, IssueDate and xxgg without a column check, and search does the same with page and
        /// rows.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string rev = "";
            EasyUiTree tree1 = new EasyUiTree();
            DataSet dsTemp = new DataSet();
            DataRow dr = Data.Rows[0];
            System.Text.StringBuilder strSql = new System.Text.StringBuilder();
            int recordCount, pageCount;
            string nIID = "";
            string nTitle = "";
            if (Data.Columns.Contains("IID"))
            {
                nIID = dr["IID"].ToString();
            }
            if (Data.Columns.Contains("Title"))
            {
                nTitle = dr["Title"].ToString();
            }

            List<UpLoadFileInfo> list_file = new List<UpLoadFileInfo>();
            string pathfolder = AppGlobal.RoomFilePath + DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + "\\";
            string strFile = "";
            if (Data.Columns.Contains("FileURL"))
            {
                strFile = dr["FileURL"].ToString();
                if (strFile != "")
                {
                    // The first character is dropped and the rest is wrapped in brackets so it
                    // parses as a JSON array, e.g. ",{...},{...}" becomes "[{...},{...}]".
                    strFile = "[" + strFile.Substring(1, strFile.Length - 1) + "]";

                    System.Web.Script.Serialization.JavaScriptSerializer serializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    list_file = serializer.Deserialize<List<UpLoadFileInfo>>(strFile);
                    list_file.ForEach(l =>
                    {
                        l.FilPath = l.FilPath;
                    });
                }
            }
            TbCommonPaper mTbCommonPaper = new TbCommonPaper();
            if (OpType == "add" || OpType == "update")
            {
                // ToModel fills matching fields from the row, and the assignments after it
                // override the owner and content fields; the body text comes from the xxgg column,
                // not a Content column.
                mTbCommonPaper = (TbCommonPaper)BaseModel<TbCommonPaper>.ToModel(dr);
                mTbCommonPaper.DepCode = Bp.LoginDepCode;
                mTbCommonPaper.UserName = Bp.LoginUserName;
                mTbCommonPaper.TypeCode = dr["TypeCode"].ToString();
                mTbCommonPaper.Title = dr["Title"].ToString();
                mTbCommonPaper.IssueDate = dr["IssueDate"].ToString();
                mTbCommonPaper.Content = dr["xxgg"].ToString();
            }
            switch (OpType) 
            {
                #region 添加
                case "add":
                    try
                    {
                        // The insert takes the model by ref so the new IID can be read back as the
                        // attachment owner key; both calls share one try, so an exception from
                        // either one answers "false".
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_Paper_Base_Insert(ref mTbCommonPaper);
                        nIID = mTbCommonPaper.IID.ToString();

                        SaveAdjunct(nIID, list_file);

                        rev = "true";
                    }
                    catch
                    {
                        rev = "false";
                    }
                    break;
                #endregion
                #region 修改
                case "update":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_Paper_Base_Update(ref mTbCommonPaper);
                        // Attachments are replaced only when a non-empty FileURL was sent;
                        // otherwise the paper's existing attachment records stay as they are.
                        if (Data.Columns.Contains("FileURL"))
                        {
                            if (dr["FileURL"].ToString() != "")
                            {
                                SaveAdjunct(nIID, list_file);
                            }
                        }
                        rev = "true";
                    }
                    catch
                    {
                        rev = "false";
                    }
                    break;
                #endregion
                #region 删除
                case "delete":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_Paper_Base_Delete(AppGlobal.StrToLong(nIID));
                        rev = "true";
                    }
                    catch
                    {
                        rev = "false";
                    }
                    break;
                #endregion
                #region 查询
                case "search":
                    string nOrganCode = Bp.LoginOrganCode;
                    if (nOrganCode == "")
                    {
                        nOrganCode = TypeRule.TWSysNodeCode.BlocCode;
                    }
                    if (dr.Table.Columns.Contains("TypeCode") && dr["TypeCode"].ToString() != "")
                    {
                        // Each fragment starts with " And" and joins the condition string handed
                        // to GetList, with values passed through AppGlobal.ChkStr first; Title is
                        // wrapped in % so it matches anywhere in the stored title.
                        strSql.Append(" And TypeCode = '" + AppGlobal.ChkStr(dr["TypeCode"].ToString()) + "' ");
                    }
                    if (dr.Table.Columns.Contains("Title") && dr["Title"].ToString() != "")
                    {
                        strSql.Append(" And Title like '%" + AppGlobal.ChkStr(dr["Title"].ToString()) + "%'");
                    }

                    string tableName = "view_Common_Paper_Filter";
                    dsTemp = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount, strSql.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IssueDate", 1, tableName, "IID");
                    rev = JSONHelper.ToEasyUiGrid(dsTemp);
                    break;
                #endregion
            }
            return rev;
        }
        #endregion
        #region 保存附件
        private void SaveAdjunct(string nIID, List<UpLoadFileInfo> listFile)
        {
            // Records for this IID under type code 1004 are deleted first, so the list passed in
            // becomes the whole attachment set; an empty list leaves none, which is what add does
            // when no FileURL was sent.
            new TWBusinRule(Bp.LoginSQLConnStr).OAPublicWork_FilesAdjunct_DeleteFilter(AppGlobal.StrToInt(nIID), "1004");
            listFile.ForEach(i =>
            {
                TbCommonFilesAdjunct Model = new TbCommonFilesAdjunct();
                Model.IID = AppGlobal.StrToInt(nIID);
                Model.TypeCode = "1004";
                Model.AdjunctName = i.AdjunctName;
                Model.UserFilesCode = Bp.LoginUserCode.ToString();
                Model.FilPath = i.FilPath;
                // The extension keeps its dot and starts at the last one, e.g. "plan.v2.pdf" gives
                // ".pdf"; a name without a dot gives an empty string.
                Model.FileExName = i.AdjunctName.LastIndexOf('.') >= 0 ? i.AdjunctName.Substring(i.AdjunctName.LastIndexOf('.')) : "";
                new TWBusinRule(Bp.LoginSQLConnStr).Common_FilesAdjunct_Base_Insert(ref Model);
            });
        }
        #endregion
    }
}
