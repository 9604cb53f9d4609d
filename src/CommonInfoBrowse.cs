/*
 * Handles add, update, delete and search for common information records and their file
 * attachments, choosing the branch from OpType over the first request row. Attachment JSON in
 * FileURL is parsed up front, whatever the operation. For add and update, the row is mapped onto a
 * TbCommonCommonInfo model, and its owner, organisation and reader fields are filled from the
 * login and from named form columns. Add inserts the record and then uses the generated IID to
 * save the attachments, while update rewrites attachments only when FileURL is non-empty. The
 * write branches turn any exception into "false", and search pages a filter view into EasyUI grid
 * JSON for the login organisation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Web;
using System.Text;
using BusinessRule;
using TypeRule;
using DBComTables.Common;

namespace Libraries
{
    public class CommonInfoBrowse : PubInfo
    {
        #region 重载接口
        public override string Operate(string OpType, DataTable Data)
        {
            string _ret = "";
            DataSet _ds = new DataSet();
            DataRow dr = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();
            int PageCount, Counts;
            string IID = ""; string Title = "";
            // IID and Title stay empty when their columns are absent.
            if (Data.Columns.Contains("IID"))
            {
                IID = dr["IID"].ToString();
            }
            if (Data.Columns.Contains("Title"))
            {
                Title = dr["Title"].ToString();
            }

            #region 上传文件信息

            List<UpLoadFileInfo> listFile = new List<UpLoadFileInfo>();
            // The month is zero-padded, so month 3 contributes 03 and the path ends with a year,
            // two month digits and a backslash.
            string strFilePath = AppGlobal.RoomFilePath + DateTime.Now.Year + DateTime.Now.Month.ToString().PadLeft(2, '0') + "\\";
            if (Data.Columns.Contains("FileURL"))
            {
                string strJson = dr["FileURL"].ToString();
                if (strJson != "")
                {
                    // Drops the first character and wraps the rest in brackets to form a JSON
                    // array. For example, ,{a},{b} becomes [{a},{b}], and a single-character input
                    // becomes [], which gives an empty list.
                    strJson = "[" + strJson.Substring(1, strJson.Length - 1) + "]";
                    System.Web.Script.Serialization.JavaScriptSerializer oSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    listFile = oSerializer.Deserialize<List<UpLoadFileInfo>>(strJson);
                    listFile.ForEach(i =>
                    {
                        i.FilPath = i.FilPath;
                    });
                }
            }
            #endregion

            TbCommonCommonInfo model = new TbCommonCommonInfo();
            // Only add and update build the model. Delete and search leave it as an empty
            // instance.
            if (OpType == "add" || OpType == "update")
            {
                // The assignments that follow run after ToModel, so their values take precedence
                // over whatever ToModel set for the same fields.
                model = BaseModel<TbCommonCommonInfo>.ToModel(dr);
                model.DepCode = Bp.LoginDepCode;
                string loginOrganCode = Bp.LoginOrganCode;
                // An empty login organisation falls back to TWSysNodeCode.BlocCode. Search applies
                // the same fallback, so records saved this way are found by it.
                if (loginOrganCode == "")
                {
                    loginOrganCode = TWSysNodeCode.BlocCode;
                }
                model.OrganCode = loginOrganCode;
                model.UserName = Bp.LoginUserName;
                model.TypeCode = dr["TypeCode"].ToString();
                model.Title = dr["Title"].ToString();
                model.IssueDate = dr["IssueDate"].ToString();
                // These reader fields come from form columns with different names (HdReadDepart,
                // TxtReadDepart, TxtNoticeUserList, OperatorTxt, xxgg). If any of these columns is
                // missing from the row, the indexer throws ArgumentException.
                model.ReadDepartCode = dr["HdReadDepart"].ToString();
                model.ReadDepartName = dr["TxtReadDepart"].ToString();
                model.ReadUserName = dr["TxtNoticeUserList"].ToString();
                model.ReadUserCode = dr["OperatorTxt"].ToString();
                model.Type = dr["Type"].ToString();
                model.Content = dr["xxgg"].ToString();
            }
            switch (OpType)
            {
                case "add":
                    try
                    {
                        // The insert takes the model by ref, so the generated IID is read back
                        // from it. Attachments are saved after this call so they can be linked to
                        // that IID.
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_CommonInfo_Base_Insert(ref model);
                        IID = model.IID.ToString();
                        // The request's Type value becomes the TypeCode of each attachment row.
                        SaveAdjunct(IID, listFile, dr["Type"].ToString());
                        _ret = "true";
                    }
                    catch
                    {
                        // Any exception from the insert or the attachment save becomes false
                        // without being rethrown.
                        _ret = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_CommonInfo_Base_Update(ref model);
                        // Attachments are rewritten only when FileURL is present and non-empty, so
                        // an update without files keeps the existing attachment rows.
                        if (Data.Columns.Contains("FileURL"))
                        {
                            if (dr["FileURL"].ToString() != "")
                            {
                                SaveAdjunct(IID, listFile, dr["Type"].ToString());
                            }
                        }
                        _ret = "true";
                    }
                    catch
                    {
                        _ret = "false";
                    }
                    break;
                case "delete":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_CommonInfo_Base_Delete(AppGlobal.StrToLong(IID));
                        _ret = "true";
                    }
                    catch
                    {
                        _ret = "false";
                    }
                    break;
                case "search":
                    string _loginOrganCode = Bp.LoginOrganCode;
                    if (_loginOrganCode == "")
                    {
                        _loginOrganCode = TWSysNodeCode.BlocCode;
                    }
                    // isnull turns a NULL OrganCode into an empty string before the comparison, so
                    // only rows whose OrganCode equals the login organisation match.
                    strSql.Append(" and isnull(OrganCode,'') = '" + _loginOrganCode + "'");
                    if (dr.Table.Columns.Contains("TypeCode") && dr["TypeCode"].ToString() != "")
                    {
                        // Each optional filter is added only when its column exists and is
                        // non-empty, and its value passes through AppGlobal.ChkStr. Title is a
                        // contains match, with % on both sides.
                        strSql.Append(" And TypeCode = '" + AppGlobal.ChkStr(dr["TypeCode"].ToString()) + "' ");
                    }
                    if (dr.Table.Columns.Contains("Type") && dr["Type"].ToString() != "")
                    {
                        strSql.Append(" And Type = '" + AppGlobal.ChkStr(dr["Type"].ToString()) + "' ");
                    }
                    if (dr.Table.Columns.Contains("Title") && dr["Title"].ToString() != "")
                    {
                        strSql.Append(" And Title like '%" + AppGlobal.ChkStr(dr["Title"].ToString()) + "%'");
                    }
                    string strView = @"view_Common_CommonInfo_Filter";
                    // Sorts on IssueDate with flag 1 and uses IID as the key.
                    _ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strSql.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IssueDate", 1, strView, "IID");
                    _ret = JSONHelper.ToEasyUiGrid(_ds);
                    break;
                default:
                    break;
            }
            return _ret;
        }
        #endregion 重载接口

        #region 私有方法
        /// <summary>
        /// 发布公告--保存附件
        /// </summary>
        /// <param name="nIID"></param>
        /// <param name="listFile"></param>
        /// <param name="sType"></param>
        private void SaveAdjunct(string nIID, List<UpLoadFileInfo> listFile, string sType)
        {
            // Removes the existing attachments for this IID under the fixed code 0001 before
            // inserting the list again, so repeating a save with the same list leaves one copy of
            // each file.
            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).OAPublicWork_FilesAdjunct_DeleteFilter(AppGlobal.StrToInt(nIID), "0001");
            listFile.ForEach(i =>
            {
                DBComTables.Common.TbCommonFilesAdjunct model = new DBComTables.Common.TbCommonFilesAdjunct();
                model.IID = AppGlobal.StrToInt(nIID);
                model.TypeCode = sType;
                model.AdjunctName = i.AdjunctName;
                model.UserFilesCode = Bp.LoginUserCode.ToString();
                model.FilPath = i.FilPath;
                // The extension keeps its dot and comes from the last dot: report.final.pdf gives
                // .pdf, and a name with no dot gives an empty string.
                model.FileExName = i.AdjunctName.LastIndexOf('.') >= 0 ? i.AdjunctName.Substring(i.AdjunctName.LastIndexOf('.')) : "";
                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Common_FilesAdjunct_Base_Insert(ref model);
            });
        }
        #endregion 私有方法
    }
}
