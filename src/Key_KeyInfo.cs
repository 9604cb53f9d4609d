/*
 * Manages key records in Tb_Key_KeyInfo, read through View_Tb_Key_KeyInfo, with DataType
 * separating kinds of key such as 公区钥匙. Save and SaveReplace reject a KeyCode already used by
 * another record of the same DataType, unless that record's State is 已损坏, so a damaged key's code
 * may be reused. SaveReplace marks the current key 已损坏, logs a Tb_Key_Record entry and inserts a
 * replacement under a new ID. The private import pair reads an Excel workbook with NPOI.
 * GetListImportData previews the rows; SaveImportData checks every row against the dictionaries
 * and existing codes and bulk-inserts only if all rows pass.
 */
using System;
using System.Linq;
using System.Data.Common;
using System.Web;
using System.Data;
using Common;
using System.IO;
using Model;
using Newtonsoft.Json;

namespace Libraries
{
    /// <summary>
    /// 钥匙
    /// </summary>
    public class Key_KeyInfo : BaseClass
    {
        public Key_KeyInfo()
        {
            TableName = "Tb_Key_KeyInfo";
            TableView = "View_Tb_Key_KeyInfo";
            Key = "ID";
        }

        /// <summary>
        /// 获取房间签约
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string CustRoomSigns(DataRow dr)
        {
            // When CustID is blank, this returns an empty string rather than JSON. Otherwise it
            // returns the customer's TbHSPRCustomerLive rows that are not deleted, converted by
            // JSONHelper.FromDataTable.
            string CustID = dr["CustID"].ToString();
            string jsonList = "";
            if (CustID.ToString() != "")
            {
                // The condition reaches the business rule through SQLEx; the customer ID goes
                // through AppGlobal.ChkStr before it is appended.
                string strWhere = " and IsDelete = 0 and CustID = " + AppGlobal.ChkStr(CustID) + " ";
                DBComTables.House.TbHSPRCustomerLive m_sign = new DBComTables.House.TbHSPRCustomerLive();
                m_sign.SQLEx = strWhere;
                DataTable dt =
                    new BusinessRule.TWBusinRule(bp.LoginSQLConnStr).HSPR_CustomerLive_Base_AllFilter(ref m_sign);
                jsonList = JSONHelper.FromDataTable(dt);
            }
            return jsonList;
        }

        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetList(DataRow dr)
        {
            // StartRegisterDate and EndRegisterDate get the date>= and date<= operators, which
            // bound the registration date range.
            string wheresql = SqlHelper.GetSearchSql(dr, new string[,]{
                { "CommID","=" }, 
                { "DataType","=" }, 
                { "CustID","=" }, 
                { "RoomID","=" }, 
                { "KeyTypeID","=" }, 
                { "KeyCode","like" }, 
                { "RegisterUserName","like" },
                { "StartRegisterDate","date>=" },
                { "EndRegisterDate","date<=" }
            });
            wheresql += "  AND ISNULL(IsDelete,0)=0 ";
            bp.LoginExcelSQL = wheresql;
            return GetList(dr, wheresql);
        }
        /// <summary>
        /// 保存类
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string Save(DataRow dr)
        {
            ELBELIA.Model.PublicModel.ExecResult ExecResult = new ELBELIA.Model.PublicModel.ExecResult();
            string Sql = string.Empty;
            try
            {
                Tb_Key_KeyInfo M_Tb_Key_KeyInfo = new Tb_Key_KeyInfo();
                Helper.DataRowToModel(M_Tb_Key_KeyInfo, dr);

                //1.判断钥匙编号是否重复 添加钥匙编号规则 23表示 已损坏 如果损坏 允许添加 相同的钥匙编号
                string wheresql = SqlHelper.GetSearchSql(dr, new string[,]{
                { "KeyCode","=" }, 
                { "DataType","=" } 
            });
                // On edit, the record's own ID is excluded so that saving an unchanged KeyCode
                // does not count as a duplicate of itself. Quotes in the ID are doubled before it
                // is embedded.
                if (dr["OpType"].ToString() == "Edit")//更新 直接排除自己
                {
                    wheresql += " AND ID !='" + ("" + M_Tb_Key_KeyInfo.ID).Replace("'", "''") + "' ";
                }
                // Counts rows with the same KeyCode and DataType whose State is anything other
                // than 已损坏. Example: if code K1 exists once as 已损坏 and once as 已登记, the count is 1
                // and the save is refused; if only the damaged row exists, the count is 0 and K1
                // may be used again.
                Sql = "SELECT COUNT(1) FROM " + TableView + " Where 1=1 " + wheresql+ " AND State <> '已损坏'";
                // The duplicate check runs before the OpType branch, so it applies to both adds
                // and edits, and a duplicate returns with result still false.
                if (int.Parse(new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).GetSingle(Sql).ToString()) > 0)
                {
                    ExecResult.msg = "钥匙编号重复!";
                    return ExecResult.ToJson();
                }

                //2.系统保存
                if (dr["OpType"].ToString() == "Add")//增加
                {
                    M_Tb_Key_KeyInfo.ID = Guid.NewGuid().ToString();
                    M_Tb_Key_KeyInfo.AddUserId = bp.LoginUserCode;
                    M_Tb_Key_KeyInfo.AddTime = DateTime.Now;
                    Sql = SqlHelper.GetInsertSql(M_Tb_Key_KeyInfo);
                }
                else //更新
                {
                    // An edit stops here if IsCheckTimeStamp sets ExecResult.result to false, and
                    // that result is returned as it stands.
                    IsCheckTimeStamp<Tb_Key_KeyInfo>(M_Tb_Key_KeyInfo, ref ExecResult);
                    if (!ExecResult.result)
                        return JsonConvert.SerializeObject(ExecResult);

                    M_Tb_Key_KeyInfo.UpdateUserId = bp.LoginUserCode;
                    M_Tb_Key_KeyInfo.UpdateTime = DateTime.Now;
                    Sql = SqlHelper.GetUpdateSql(M_Tb_Key_KeyInfo);
                }
                ExecResult.result = new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(Sql) > 0;
            }
            catch (Exception ex)
            {
                ExecResult.msg = "程序异常!";
                ExecResult.data = ex.ToString();
            }
            return ExecResult.ToJson();
        }

        /// <summary>
        /// 报损换新
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string SaveReplace(DataRow dr)
        {
            // Replacing a damaged key runs three statements in order. First, the existing record
            // is marked 已损坏; second, a Tb_Key_Record entry linked to it is inserted; third, a new
            // key record is inserted from the same request fields under a fresh ID. Each step is
            // its own ExecuteSql call, so if a later step throws, the earlier ones stay applied
            // and the exception is reported. Only the last insert sets result.
            ELBELIA.Model.PublicModel.ExecResult ExecResult = new ELBELIA.Model.PublicModel.ExecResult();
            string Sql = string.Empty;
            try
            {
                Tb_Key_KeyInfo M_Tb_Key_KeyInfo = new Tb_Key_KeyInfo();
                Helper.DataRowToModel(M_Tb_Key_KeyInfo, dr);

                string wheresql = SqlHelper.GetSearchSql(dr, new string[,]{
                { "KeyCode","=" }, 
                { "DataType","=" } 
            });
                // The current record is always excluded from the duplicate check, because the
                // replacement is about to take over its KeyCode.
                wheresql += " AND ID !='" + ("" + M_Tb_Key_KeyInfo.ID).Replace("'", "''") + "' ";
                Sql = "SELECT COUNT(1) FROM " + TableView + " Where 1=1 " + wheresql + " AND State <> '已损坏'";
                if (int.Parse(new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).GetSingle(Sql).ToString()) > 0)
                {
                    ExecResult.msg = "钥匙编号重复!";
                    return ExecResult.ToJson();
                }

                //1.原数据 更新
                M_Tb_Key_KeyInfo.State = "已损坏";
                M_Tb_Key_KeyInfo.UpdateUserId = bp.LoginUserCode;
                M_Tb_Key_KeyInfo.UpdateTime = DateTime.Now;
                // Only UpdateUserId, UpdateTime and State are written, so the old record's other
                // columns keep their stored values even though the model was mapped from the
                // request.
                Sql = SqlHelper.GetUpdateSql(M_Tb_Key_KeyInfo, new string[] { "UpdateUserId", "UpdateTime", "State" });
                new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(Sql);

                //2.新增记录
                Tb_Key_Record M_Tb_Key_Record = new Tb_Key_Record();
                Helper.DataRowToModel(M_Tb_Key_Record, dr);
                M_Tb_Key_Record.ID = Guid.NewGuid().ToString();
                // This must be read before step 3 overwrites M_Tb_Key_KeyInfo.ID with the new
                // key's ID, so the record points at the damaged key.
                M_Tb_Key_Record.KeyInfoID = M_Tb_Key_KeyInfo.ID;
                M_Tb_Key_Record.UserName = M_Tb_Key_KeyInfo.RegisterUserName;
                M_Tb_Key_Record.Relationship = "";
                M_Tb_Key_Record.AddUserId = bp.LoginUserCode;
                M_Tb_Key_Record.AddTime = DateTime.Now;
                Sql = SqlHelper.GetInsertSql(M_Tb_Key_Record);
                new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(Sql);

                //3.新增数据
                M_Tb_Key_KeyInfo.ID = Guid.NewGuid().ToString();
                // The same model object is reused for the new key. It gets fresh creation stamps,
                // the update user and time set by step 1 are cleared so the insert carries none,
                // and State restarts at 已登记.
                M_Tb_Key_KeyInfo.AddUserId = bp.LoginUserCode;
                M_Tb_Key_KeyInfo.AddTime = DateTime.Now;
                M_Tb_Key_KeyInfo.State = "已登记";
                M_Tb_Key_KeyInfo.UpdateUserId = "";
                M_Tb_Key_KeyInfo.UpdateTime = null;
                Sql = SqlHelper.GetInsertSql(M_Tb_Key_KeyInfo);
                // Only this final insert decides result; the affected-row counts of the earlier
                // statements are ignored.
                ExecResult.result = new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(Sql) > 0;
            }
            catch (Exception ex)
            {
                ExecResult.msg = "程序异常!";
                ExecResult.data = ex.ToString();
            }
            return ExecResult.ToJson();
        }

        /// <summary>
        /// 获取关系字典
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListRelationDataTable(DataRow dr)
        {
            // Reads all of Tb_Dictionary_Relation with an empty filter; the request row is not
            // used.
            return GetListDataTable("","Tb_Dictionary_Relation");
        }

        /// <summary>
        /// 导入数据格式
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string GetListImportData(DataRow dr)
        {
            // WHERE 1<>1 returns no rows, only the view's columns, giving an empty table for the
            // preview to fill.
            string Sql = "SELECT  * FROM " + TableView + " WHERE 1<>1";
            DataTable dt = new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).Query(Sql).Tables[0];
            // With no FilePath, the empty table is returned as it is.
            string Filepath = dr["FilePath"].ToString();
            if (!String.IsNullOrEmpty(Filepath))
            {
                FileStream fs = null;
                NPOI.SS.UserModel.IWorkbook wk = null;
                try
                {
                    fs = new FileStream(Filepath, FileMode.Open, FileAccess.Read);
                    // The format is chosen by whether the path contains .xlsx after its first
                    // character: XSSF if it does, HSSF for everything else. Example: report.xlsx
                    // gives index 6, which selects XSSF.
                    if (Filepath.IndexOf(".xlsx") > 0) //2007版本
                        wk = new NPOI.XSSF.UserModel.XSSFWorkbook(fs);
                    else //2003版本
                    {
                        wk = new NPOI.HSSF.UserModel.HSSFWorkbook(fs);
                    }
                    NPOI.SS.UserModel.ISheet sheet;
                    NPOI.SS.UserModel.IRow row;
                    DataRow drtemp;
                    string Msg = string.Empty;
                    int rowCount = 0;

                    // Every sheet is read, not just the first, and the rows from all sheets end up
                    // in one table.
                    for (int j = 0; j < wk.NumberOfSheets; j++)
                    {
                        sheet = wk.GetSheetAt(j);
                        rowCount = sheet.LastRowNum;
                        // LastRowNum is the zero-based index of the last row, hence <=. GetRow
                        // returns null for rows that hold nothing, and those rows are skipped.
                        for (int i = 0; i <= rowCount; i++)
                        {
                            row = sheet.GetRow(i);
                            if (row == null) continue;
                            // Row 0 of each sheet is treated as the header.
                            if (i == 0) continue;
                            drtemp = dt.NewRow();
                            
                            drtemp["ID"] = System.Guid.NewGuid().ToString();
                            // Column layout: 0 is the key type name, 1 the key code, 2 the count
                            // and 3 the registered holder. Concatenating with an empty string
                            // turns a missing cell into empty text instead of throwing.
                            drtemp["KeyTypeIDName"] = ("" + row.GetCell(0)).Trim();
                            drtemp["KeyCode"] = ("" + row.GetCell(1)).Trim();
                            drtemp["KeyCount"] = ("" + row.GetCell(2)).Trim();
                            drtemp["RegisterUserName"] = ("" + row.GetCell(3)).Trim();
                            // For 公区钥匙, column 4 is the key name. For any other DataType, columns
                            // 4 and 5 hold the customer name and room sign, shown as text without
                            // any lookup.
                            if (dr["DataType"].ToString() == "公区钥匙")
                            {
                                drtemp["KeyName"] = ("" + row.GetCell(4)).Trim();
                            }
                            else
                            {
                                drtemp["CustName"] = ("" + row.GetCell(4)).Trim();
                                drtemp["RoomSign"] = ("" + row.GetCell(5)).Trim();
                            }

                            dt.Rows.Add(drtemp);
                        }
                    }
                }
                catch (Exception ex)
                {
                    throw ex;
                }
                finally
                {
                    //释放资源  
                    if (wk != null)
                    {
                        // The workbook and the file stream are closed on every exit from the try
                        // block.
                        wk.Close();
                        wk = null;
                    }
                    if (fs != null)
                    {
                        fs.Close();
                    }
                    GC.SuppressFinalize(this);
                }
            }
            return JSONHelper.DataTableToEasyUiJson(dt);
        }

        /// <summary>
        /// 导入数据格式
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        private string SaveImportData(DataRow dr)
        {
            // The import is all-or-nothing. Every row is checked and collected in memory, and the
            // table is written in one batch only after all sheets pass; the first failing row
            // returns its message, and nothing is inserted.
            ELBELIA.Model.PublicModel.ExecResult ExecResult = new ELBELIA.Model.PublicModel.ExecResult(); 
            string Filepath = dr["FilePath"].ToString();
            if (!String.IsNullOrEmpty(Filepath))
            {
                //获取 需要导入的表结构表
                string Sql = "SELECT  * FROM " + TableName + " WHERE 1<>1";
                // An empty table with the target table's schema, loaded with WHERE 1<>1, collects
                // the rows to insert.
                DataTable dt = new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).Query(Sql).Tables[0];
                // Lookup tables are loaded once up front: the dictionary entries of the request's
                // DataType, and the customers and rooms of the logged-in community. Each one
                // aliases its key column as ID.
                Sql = string.Format("SELECT ID,Name FROM Tb_Key_Dictionary WHERE DType='{0}'", dr["DataType"].ToString().Replace("'", "''"));
                DataTable dict = new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).Query(Sql).Tables[0];
                Sql = "SELECT CustID ID,CustName  FROM dbo.Tb_HSPR_Customer WHERE CommID='" + bp.LoginCommID + "';";
                DataTable dictCust = new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).Query(Sql).Tables[0];
                Sql = "SELECT RoomID ID,RoomSign FROM dbo.Tb_HSPR_Room WHERE CommID='" + bp.LoginCommID + "';";
                DataTable dictRoom = new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).Query(Sql).Tables[0];
                DataRow[] Exists;

                //解析 首先判断 所有数据 是否在字段 存在 如果不存在 则整个导入失败
                FileStream fs = null;
                NPOI.SS.UserModel.IWorkbook wk = null;
                try
                {
                    fs = new FileStream(Filepath, FileMode.Open, FileAccess.Read);
                    if (Filepath.IndexOf(".xlsx") > 0) //2007版本
                        wk = new NPOI.XSSF.UserModel.XSSFWorkbook(fs);
                    else //2003版本
                    {
                        wk = new NPOI.HSSF.UserModel.HSSFWorkbook(fs);
                    }
                    NPOI.SS.UserModel.ISheet sheet;
                    NPOI.SS.UserModel.IRow row;
                    DataRow drtemp;
                    string Msg = string.Empty;
                    int rowCount = 0;

                    for (int j = 0; j < wk.NumberOfSheets; j++)
                    {
                        sheet = wk.GetSheetAt(j);
                        rowCount = sheet.LastRowNum;
                        for (int i = 0; i <= rowCount; i++)
                        {
                            row = sheet.GetRow(i);
                            if (row == null) continue;
                            if (i == 0) continue;
                            drtemp = dt.NewRow();

                            //1.共有
                            drtemp["ID"] = System.Guid.NewGuid().ToString();
                            // RegisterDate is set to the import time, not taken from the sheet.
                            drtemp["RegisterDate"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            drtemp["AddTime"] = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            drtemp["AddUserId"] = bp.LoginUserCode;
                            drtemp["CommID"] = bp.LoginCommID;
                            drtemp["DataType"] = dr["DataType"].ToString();
                            drtemp["IsDelete"] = 0;
                            drtemp["Sort"] = 0;
                            drtemp["State"] = "已登记";

                            //2.终端需要验证数据规则
                            drtemp["KeyTypeID"] = row.GetCell(0).ToString().Trim();
                            // Column 0 holds the key type's name. It is matched against dictionary
                            // Name values and replaced by that entry's ID. Reported row numbers
                            // are i+1, which is the row number as shown in the spreadsheet.
                            // Example: a type name missing on the sheet's third row (i=2) is
                            // reported as row 3.
                            Exists = dict.Select(string.Format("Name='{0}'", drtemp["KeyTypeID"]));
                            if (Exists.Length == 0)
                            {
                                ExecResult.msg = string.Format("[钥匙类型]列第{0}行数据为[{1}]在系统中不存在,导入失败!",i+1, drtemp["KeyTypeID"]);
                                return ExecResult.ToJson();
                            }
                            drtemp["KeyTypeID"] = Exists[0]["ID"];
                            drtemp["KeyCode"] = row.GetCell(1).ToString().Trim();
                            // First duplicate check: the KeyCode must not exist in the view for
                            // this DataType except on 已损坏 records, the same rule Save applies.
                            Sql = string.Format("SELECT COUNT(1) FROM {0} Where 1=1 AND DataType='{1}' AND KeyCode='{2}' AND State <> '已损坏'", TableView, dr["DataType"].ToString().Replace("'", "''"), drtemp["KeyCode"].ToString().Replace("'", "''"));
                            if (int.Parse(new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).GetSingle(Sql).ToString()) > 0)
                            {
                                ExecResult.msg = string.Format("[钥匙编号]列第{0}行数据为[{1}]重复,在系统已存在,导入失败!",i+1,  drtemp["KeyCode"]);
                                return ExecResult.ToJson();
                            }

                            // Second duplicate check, within the file. dt holds the rows accepted
                            // so far, so a code repeated on a later row, in any sheet, fails the
                            // import.
                            Exists = dt.Select(string.Format("KeyCode='{0}'",drtemp["KeyCode"]));
                            if (Exists.Length > 0)
                            {
                                ExecResult.msg = string.Format("[钥匙编号]列第{0}行数据为[{1}]重复,导入失败!", i + 1, drtemp["KeyCode"]);
                                return ExecResult.ToJson();
                            }
                            // KeyCount and RegisterUserName are copied as text without checks;
                            // missing cells become empty strings.
                            drtemp["KeyCount"] = ("" + row.GetCell(2)).Trim();
                            drtemp["RegisterUserName"] = ("" + row.GetCell(3)).Trim();
                          
                            if (dr["DataType"].ToString() == "公区钥匙")
                            {
                                drtemp["KeyName"] = ("" + row.GetCell(4)).Trim();
                            }
                            else
                            {
                                // For keys that are not 公区钥匙, the customer and room cells are
                                // optional. A missing cell leaves CustID or RoomID unset, while a
                                // present cell must match a customer name or room sign in the
                                // community, or the import fails.
                                if(row.GetCell(4)!=null)
                                {
                                    Exists = dictCust.Select("CustName='" + row.GetCell(4).ToString().Trim() + "'");
                                    if (Exists.Length == 0)
                                    {
                                        ExecResult.msg = string.Format("[客户名称]列第{0}行数据为[{1}]在系统中不存在,导入失败!", i + 1, row.GetCell(4));
                                        return ExecResult.ToJson();
                                    }
                                    // When several customers share a name, the first match's ID is
                                    // used.
                                    drtemp["CustID"] = Exists[0]["ID"];
                                }

                                if (row.GetCell(5) != null)
                                {
                                    Exists = dictRoom.Select("RoomSign='" + row.GetCell(5).ToString().Trim() + "'");
                                    if (Exists.Length == 0)
                                    {
                                        ExecResult.msg = string.Format("[房屋编号]列第{0}行数据为[{1}]在系统中不存在,导入失败!", i + 1, row.GetCell(5));
                                        return ExecResult.ToJson();
                                    }
                                    drtemp["RoomID"] = Exists[0]["ID"];
                                }
                            }
                            dt.Rows.Add(drtemp);
                        }
                    }
                    // This runs only after every row has passed.
                    // Common.BatchOperate.InsertSingleTable writes the collected table into
                    // TableName; if it throws, the message goes to msg and result stays false.
                    Common.BatchOperate.InsertSingleTable(bp.LoginSQLConnStr, dt, TableName);
                    ExecResult.result = true;
                }
                catch (Exception ex)
                {
                    // Only ex.Message is returned here, with no exception text in data.
                    ExecResult.msg = ex.Message;
                }
                finally
                {
                    //释放资源  
                    if (wk != null)
                    {
                        wk.Close();
                        wk = null;
                    }
                    if (fs != null)
                    {
                        fs.Close();
                    }
                    GC.SuppressFinalize(this);
                }
            }
            // With an empty FilePath, nothing is done and a default ExecResult is returned.
            return ExecResult.ToJson();
        }
    }


}
