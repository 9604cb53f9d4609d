/*
 * Manages flow records and their attachments in the same way as the shared-file module, with
 * FileURL holding the attachment JSON. For add and update, Operate copies form columns onto a
 * TbCommonFlow model, taking DepCode from Bp.LoginDepCode instead of from the row. Add inserts the
 * record, reads back its IID and stores the attachments through SaveAdjunct. Update replaces
 * attachments only when FileURL is non-empty, and delete removes by IID. Search pages
 * view_Common_Flow_Filter with optional type and title filters into EasyUI grid JSON. Write
 * branches return "true" or "false" with exceptions swallowed; an unknown OpType returns an empty
 * string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.Drawing.Imaging;
using System.Web.Script.Serialization;
using KernelDev;  //调用核心服务
using BusinessRule;

namespace Libraries
{
    /// <summary>
    /// 公共文件-系统实现文件
    /// </summary>
    public class FlowBrowse : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            EasyUiTree etTree = new EasyUiTree();
            DataSet objDS = new DataSet();
            // An empty Data table throws here, before any branch runs.
            DataRow DR = Data.Rows[0];

            StringBuilder FilterStr = new StringBuilder();
            int intRows;
            int intPage;

            string strReturn = "";
            string strIID = "";
            string strTitle = "";

            if (Data.Columns.Contains("IID"))
            {
                strIID = DR["IID"].ToString();
            }

            if (Data.Columns.Contains("Title"))
            {
                strTitle = DR["Title"].ToString();
            }

            //附件信息
            List<UpLoadFileInfo> AdjunctInfo = new List<UpLoadFileInfo>();
            string strPath = AppGlobal.RoomFilePath + DateTime.Now.Year.ToString() + DateTime.Now.Month.ToString().PadLeft(2, '0') + @"\";
            if (Data.Columns.Contains("FileURL"))
            {
                string strAdjunct = DR["FileURL"].ToString();
                if (strAdjunct != "")
                {
                    // Dropping the first character and adding brackets turns ",{...},{...}" into
                    // the JSON array "[{...},{...}]"; a one-character value yields "[]".
                    strAdjunct = "[" + strAdjunct.Substring(1, strAdjunct.Length - 1) + "]";
                    JavaScriptSerializer jss = new JavaScriptSerializer();
                    // This runs outside any try, so malformed JSON in FileURL throws out of
                    // Operate rather than returning "false".
                    AdjunctInfo = jss.Deserialize<List<UpLoadFileInfo>>(strAdjunct);
                    AdjunctInfo.ForEach(i =>
                    {
                        i.FilPath = i.FilPath;
                    });
                }
            }

            //传递数据参数
            DBComTables.Common.TbCommonFlow TbCommon_File = new DBComTables.Common.TbCommonFlow();
            if (OpType == "add" || OpType == "update")
            {
                // ToModel copies same-named columns; the assignments below overwrite fields fed by
                // other form columns, e.g. OperatorTxt into ReadUserCode and xxgg into Content.
                // They sit outside the try, so a missing column throws out of Operate.
                TbCommon_File = BaseModel<DBComTables.Common.TbCommonFlow>.ToModel(DR);
                TbCommon_File.DepCode = Bp.LoginDepCode;
                TbCommon_File.UserName = Bp.LoginUserName;
                TbCommon_File.TypeCode = DR["TypeCode"].ToString();
                TbCommon_File.Title = DR["Title"].ToString();
                TbCommon_File.IssueDate = DR["IssueDate"].ToString();
                TbCommon_File.ReadDepartCode = DR["HdReadDepart"].ToString();
                TbCommon_File.ReadDepartName = DR["TxtReadDepart"].ToString();
                TbCommon_File.ReadUserName = DR["TxtNoticeUserList"].ToString();
                TbCommon_File.ReadUserCode = DR["OperatorTxt"].ToString();
                TbCommon_File.Content = DR["xxgg"].ToString();
            }
            //进行操作
            switch (OpType)
            {
                case "add":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_Flow_Base_Insert(ref TbCommon_File);
                        // IID is read from the model after the by-ref insert and used as the
                        // attachment key; a failure in SaveAdjunct still returns "false" after the
                        // insert call has completed.
                        strIID = TbCommon_File.IID.ToString();
                        //新增附件信息
                        SaveAdjunct(strIID, AdjunctInfo);
                        strReturn = "true";
                    }
                    catch
                    {
                        strReturn = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_Flow_Base_Update(ref TbCommon_File);
                        //新增附件信息
                        if (Data.Columns.Contains("FileURL"))
                        {
                            // With an empty FileURL the stored attachments are kept; otherwise all
                            // of them are replaced under the IID from the request row.
                            if (DR["FileURL"].ToString() != "")
                            {
                                SaveAdjunct(strIID, AdjunctInfo);
                            }
                        }
                        strReturn = "true";
                    }
                    catch
                    {
                        strReturn = "false";
                    }

                    break;
                case "delete":
                    //获取相关的值

                    try
                    {
                        // The IID text comes from the row and is empty when that column is
                        // missing; StrToLong converts it.
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_Flow_Base_Delete(AppGlobal.StrToLong(strIID));
                        strReturn = "true";
                    }
                    catch
                    {
                        strReturn = "false";
                    }
                    break;
                case "search":
                    //查询类型格式处理
                    string AreaCode = Bp.LoginOrganCode;
                    if (AreaCode == "")
                    {
                        AreaCode = TypeRule.TWSysNodeCode.BlocCode;
                    }
                    if (DR.Table.Columns.Contains("TypeCode") && DR["TypeCode"].ToString() != "")
                    {
                        // TypeCode is matched exactly, Title as a substring; both pass through
                        // AppGlobal.ChkStr, and with neither present the whole view is paged.
                        FilterStr.Append(" And TypeCode = '" + AppGlobal.ChkStr(DR["TypeCode"].ToString()) + "' ");
                    }
                    if (DR.Table.Columns.Contains("Title") && DR["Title"].ToString() != "")
                    {
                        FilterStr.Append(" And Title like '%" + AppGlobal.ChkStr(DR["Title"].ToString()) + "%'");
                    }

                    //进行查询，内部自动判断Json的page和rows是否是null，并自动进行对应赋值
                    string TbName = "view_Common_Flow_Filter";
                    // IssueDate is passed as the order column and IID as the key; page and rows
                    // must be columns of the row.
                    objDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out intRows, out intPage, FilterStr.ToString(), Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "IssueDate", 1, TbName, "IID");

                    //返回查询结果集
                    strReturn = JSONHelper.ToEasyUiGrid(objDS);
                    break;
            }
            return strReturn;
        }

        /// <summary>
        /// 保存附件信息
        /// </summary>
        /// <param name="nIID">公告IID</param>
        /// <param name="listFile">附件信息集合</param>
        private void SaveAdjunct(string nIID, List<UpLoadFileInfo> listFile)
        {
            //删除原有附件数据
            new TWBusinRule(Bp.LoginSQLConnStr).OAPublicWork_FilesAdjunct_DeleteFilter(AppGlobal.StrToInt(nIID), "1002");
            // Attachments of this IID under type code "1002" are deleted before reinserting, so
            // the list replaces them entirely and an empty list clears them. Each entry is a
            // separate insert call, and an exception ends the loop without this method undoing
            // earlier inserts.
            listFile.ForEach(i =>
            {
                //新增对应的附件信息
                DBComTables.Common.TbCommonFilesAdjunct TbFile = new DBComTables.Common.TbCommonFilesAdjunct();
                TbFile.IID = AppGlobal.StrToInt(nIID);
                TbFile.TypeCode = "1002";
                TbFile.AdjunctName = i.AdjunctName;
                TbFile.UserFilesCode = Bp.LoginUserCode.ToString();
                TbFile.FilPath = i.FilPath;
                // The extension runs from the last dot: "plan.final.docx" gives ".docx", and a
                // name with no dot gives an empty string.
                TbFile.FileExName = i.AdjunctName.LastIndexOf('.') >= 0 ? i.AdjunctName.Substring(i.AdjunctName.LastIndexOf('.')) : "";
                new TWBusinRule(Bp.LoginSQLConnStr).Common_FilesAdjunct_Base_Insert(ref TbFile);
            });
        }
    }
}
