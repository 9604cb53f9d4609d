/*
 * Handles add, update, delete and search requests for community service entries. Input comes from
 * the first row of the request table, and the answer is "true"/"false" or grid JSON. Before
 * dispatching, Operate parses the optional FileURL attachment list. For add and update it also
 * fills an entity from the row plus the logged-in user's organisation, project and user codes. Add
 * and update then pass the entry's id and the parsed files to SaveAdjunct, which replaces that
 * entry's attachment records. Search builds a WHERE fragment scoped by login type and fetches one
 * page from a filter view, and any other OpType returns an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using DBComTables.Common;
 
namespace Libraries
{
    public class CommunityServiceBrowse : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string str = "";
            DataSet ds = new DataSet();
            // Every input is read from this first row, so an empty table throws here before any
            // branch runs.
            DataRow dr = Data.Rows[0];
            StringBuilder sSQl = new StringBuilder();
            int intRecordCount, intPageCount;

            // Taken from the row for update and delete; add overwrites it with the id found on the
            // entity after the insert.
            string InfoId = "";
            string orgtype = "";
            //实体
            if (dr.Table.Columns.Contains("InfoId") && dr["InfoId"].ToString() != "")
            {
                InfoId = dr["InfoId"].ToString();
            }

            //文件清单
            List<UpLoadFileInfo> lFile = new List<UpLoadFileInfo>();
            // Folder prefix for attachment paths: the app's room file path, then the current year,
            // then the month padded to two digits and a backslash, so a month of 3 contributes
            // "03".
            string strURL = AppGlobal.RoomFilePath + System.DateTime.Now.Year + System.DateTime.Now.Month.ToString().PadLeft(2, '0') + "\\";
            #region 获取文件列表
            if (Data.Columns.Contains("FileURL"))
            {
                string stringFIle = dr["FileURL"].ToString();
                if (stringFIle != "")
                {
                    // Drops the first character and wraps the rest in brackets to form a JSON
                    // array, so a value such as ",{..},{..}" becomes "[{..},{..}]".
                    stringFIle = "[" + stringFIle.Substring(1, stringFIle.Length - 1) + "]";
                    System.Web.Script.Serialization.JavaScriptSerializer jsSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                    lFile = jsSerializer.Deserialize<List<UpLoadFileInfo>>(stringFIle);
                    //补足文件路径
                    lFile.ForEach(i => { i.FilPath = strURL + i.FilPath; });
                }
            }
            #endregion

            TbCommonCommunityService tbCorpInfoDynamic = new TbCommonCommunityService();

            #region 填充实体
            // Only add and update need the entity; delete and search work from InfoId and the row
            // directly.
            if (OpType == "add" || OpType == "update")
            {
                tbCorpInfoDynamic = Libraries.BaseModel<TbCommonCommunityService>.ToModel(dr);
                // Whatever ToModel placed in OrganCode, DepCode and UserCode is replaced by the
                // login's values, so the request row cannot choose the owner.
                string strOrganCode = Bp.LoginOrganCode;
                // A login without an organisation code falls back to the group-level node code.
                if (strOrganCode == "")
                    strOrganCode = TypeRule.TWSysNodeCode.BlocCode;
                tbCorpInfoDynamic.OrganCode = strOrganCode;
                tbCorpInfoDynamic.DepCode = Bp.LoginProjectID;
                tbCorpInfoDynamic.UserCode = Bp.LoginUserCode;

                // The "xxgg" column is required for add and update; if it is missing, the indexer
                // throws outside the try blocks below.
                tbCorpInfoDynamic.Content = dr["xxgg"].ToString();
            }
            #endregion

            switch (OpType)
            {
                case "add":
                    try
                    {
                        // The entity is passed by ref and InfoId is read from it afterwards, so
                        // the attachments are keyed to the id left on the entity by the insert.
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Common_CommunityService_Insert(ref tbCorpInfoDynamic);
                        InfoId = tbCorpInfoDynamic.InfoId.ToString();
                        #region 文件附件保存
                        if (Data.Columns.Contains("FileURL"))
                        {
                            // Runs whenever the FileURL column exists, even with an empty list; in
                            // that case it only clears type "0002" attachments for this id.
                            this.SaveAdjunct(InfoId, lFile);
                        }
                        #endregion
                        str = "true";
                    }
                    catch
                    {
                        // Any exception from the insert or the attachment save is reported only as
                        // "false", with no detail.
                        str = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Common_CommunityService_Update(ref tbCorpInfoDynamic);

                        #region 文件附件保存
                        // Unlike add, an empty FileURL skips SaveAdjunct, so the entry's current
                        // attachments are left in place instead of being cleared.
                        if (Data.Columns.Contains("FileURL"))
                        {
                            /*图片为空时，不进行保存*/
                            if (dr["FileURL"].ToString() != "")
                            {
                                this.SaveAdjunct(InfoId, lFile);
                            }
                        }
                        #endregion
                        str = "true";
                    }
                    catch
                    {
                        str = "false";
                    }
                    break;
                case "delete":
                    try
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Common_CommunityService_Delete(AppGlobal.StrToLong(InfoId));
                        str = "true";
                    }
                    catch
                    {
                        str = "false";
                    }
                    break;
                case "search":
                    // Company-level logins see every entry whose OrganCode starts with their own
                    // code, so a login code "01" also matches "0102"; management-office logins see
                    // only their own DepCode.
                    if (Bp.LoginFunType == TypeRule.TWEntryType.ParentCompany || Bp.LoginFunType == TypeRule.TWEntryType.FilialeCompany)
                    {
                        sSQl.Append(" and (OrganCode LIKE '" + AppGlobal.ChkStr(Bp.LoginOrganCode) + "%')");
                    }
                    if (Bp.LoginFunType == TypeRule.TWEntryType.ManagementOffice)
                    {
                        sSQl.Append(" and (DepCode='" + AppGlobal.ChkStr(Bp.LoginProjectID) + "')");
                    }
                    // Optional filters: InfoTypeName must match exactly and Title is a substring
                    // match; both values pass through AppGlobal.ChkStr before being embedded.
                    if (dr.Table.Columns.Contains("InfoTypeName") && dr["InfoTypeName"].ToString() != "")
                    {
                        sSQl.Append(" And InfoTypeName = '" + AppGlobal.ChkStr(dr["InfoTypeName"].ToString()) + "' ");
                    }
                    if (dr.Table.Columns.Contains("Title") && dr["Title"].ToString() != "")
                    {
                        sSQl.Append(" And Title like '%" + AppGlobal.ChkStr(dr["Title"].ToString()) + "%'");
                    }
                    // A NULL IsDelete counts as not deleted.
                    sSQl.Append(" AND ISNULL(IsDelete,0) = 0 ");
                    string tabname = "view_Common_CommunityService_Filter";
                    // The "page" and "rows" columns must be present and numeric. Rows are sorted
                    // and keyed on infoid, and errors here are not caught.
                    ds = Libraries.BaseGetData.GetList(Bp.LoginSQLConnStr, out  intRecordCount, out  intPageCount, sSQl.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "infoid", 1, tabname, "infoid");
                    str = Libraries.JSONHelper.ToEasyUiGrid(ds);
                    break;
            }
            return str;
        }

        /// <summary>
        /// 操作文件附件
        /// </summary>
        /// <param name="nIID"></param>
        /// <param name="listFile"></param>
        private void SaveAdjunct(string nIID, List<UpLoadFileInfo> listFile)
        {
            //新增文件之前先删掉
            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).OAPublicWork_FilesAdjunct_DeleteFilter(AppGlobal.StrToInt(nIID), "0002");
            // The preceding delete removes every type "0002" attachment for the id, so this list
            // replaces the stored set rather than adding to it.
            listFile.ForEach(i =>
            {
                TbCommonFilesAdjunct tbRoomFilesAdjunct = new TbCommonFilesAdjunct();
                // Attachment records store the entry id as an int, converted with
                // AppGlobal.StrToInt, while the entry id is handled as a long elsewhere.
                tbRoomFilesAdjunct.IID = AppGlobal.StrToInt(nIID);
                tbRoomFilesAdjunct.TypeCode = "0002";
                tbRoomFilesAdjunct.AdjunctName = i.AdjunctName;
                // The uploader is always the logged-in user, not anything carried in the file
                // list.
                tbRoomFilesAdjunct.UserFilesCode = Bp.LoginUserCode.ToString();
                tbRoomFilesAdjunct.FilPath = i.FilPath;
                // The extension keeps the dot from the last '.', so "plan.v2.pdf" gives ".pdf" and
                // a name without a dot gives an empty string.
                tbRoomFilesAdjunct.FileExName = i.AdjunctName.LastIndexOf('.') >= 0 ? i.AdjunctName.Substring(i.AdjunctName.LastIndexOf('.')) : "";
                //保存
                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Common_FilesAdjunct_Base_Insert(ref tbRoomFilesAdjunct);
            });
        }
    }
}
