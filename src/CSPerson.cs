/*
 * Imports monthly salary and insurance figures from an uploaded Excel sheet into payroll tables.
 * Operate picks one of three import routines by operation name and hands it the first row of the
 * request table, which carries the sheet's file path and sheet name. Each routine reads the whole
 * sheet with OLE DB into a DataTable and finds the employee for each row by ID-card number,
 * limited to the departments and roles granted to Bp.LoginRoles. It then writes a value for each
 * item column whose header matches a salary item name. The first and third routines check every
 * row first and write nothing if any row fails, while the second stops at its first failing row. A
 * successful run returns "true"; any other returned text is an error message.
 */
using Dapper;
using DapperExtensions;
using ELBELIA.BLL;
using ELBELIA.BLL.AdminManage;
using ELBELIA.BLL.Pm;
using ELBELIA.BLL.Sys;
using ELBELIA.Common;
using ELBELIA.DBComTables;
using ELBELIA.DBUtility;
using ELBELIA.Model;
using ELBELIA.Model.AdminManage;
using ELBELIA.Model.Assets;
using ELBELIA.Model.CM;
using ELBELIA.Model.Educate;
using ELBELIA.Model.Pm;
using ELBELIA.Model.Sys;
using ELBELIA.Model.SysModel;
using Model;
using NPOI.HPSF;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using NPOI.Util;
using System;
using System.Data;
using ExcelOleDb;
using System.Data.SqlClient;
using System.Drawing.Imaging;
using System.Linq;
using System.Security.Cryptography;
using System.Web;
using System.Web.Security;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Libraries
{
    public partial class CSPerson: PubInfo
    {
        /// <summary>
        /// Update-log record built by the first import when a row's last column is not a
        /// fixed-amount item. A new instance replaces it for each such row before it is inserted,
        /// so it holds only the most recent one.
        /// </summary>
        private ELBELIA.Model.Pm.Tb_Pm_SalaryValueUpdate M_SalaryValueUpdate;

        /// <summary>
        /// Routes by OpType and passes only Data.Rows[0], which must supply TableName and FilePath
        /// columns. An unrecognised OpType returns an empty string, and an empty Data table makes
        /// Rows[0] throw.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string strMsg = "";
            switch (OpType)
            {
                case "StartImportSalaryData"://工资导入
                    strMsg = StartImportSalaryData(Data.Rows[0]);
                    break;
                case "StartImportSalaryData1"://工资导入(修改)
                    strMsg = StartImportSalaryData1(Data.Rows[0]);
                    break;
                case "StartImportSalaryData_baoxian"://保险导入
                    strMsg = StartImportSalaryData_baoxian(Data.Rows[0]);
                    break;
            }
            return strMsg;
        }

        // 开始导入
        private string StartImportSalaryData(DataRow Row)
        {
            // Starts empty because the checking pass appends one message per failing row. The
            // write pass runs only if it is still empty after that pass; it is then set to "true".
            string flag = "";
            DateTime LookTime = DateTime.Now;  // 这次导入的时间点
            DataTable DtExcel = new DataTable();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryData BllSalary_Data = new ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryData();
            ELBELIA.Model.Pm.Tb_Pm_SalaryData ModelSalary_Data = new ELBELIA.Model.Pm.Tb_Pm_SalaryData();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList BllPerson_List = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryTemplateItem BllSalary_Item = new ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryTemplateItem();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryItem BllPm_SalaryItem = new ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryItem();



            #region excel数据补导入临时表
            //没有加密时获取Excel数据  2007
            try
            {
                // The sheet name goes through AppGlobal.ChkStr and is wrapped in brackets as the
                // OLE DB table name. HDR=YES makes the first sheet row the column names that all
                // later lookups use, and IMEX=1 reads mixed-type columns as text.
                string strCmd = "SELECT * FROM [" + AppGlobal.ChkStr(Row["TableName"].ToString()) + "]";
                string strCon = "Provider=Microsoft.ACE.OLEDB.12.0; Data Source=" + Row["FilePath"] + "; Extended Properties='Excel 8.0;HDR=YES;IMEX=1;'";
                OleDbConnection conn = new OleDbConnection(strCon);
                OleDbDataAdapter sda = new OleDbDataAdapter(strCmd, conn);
                sda.Fill(DtExcel);
            }
            catch (Exception ext)
            {
                // A missing file, an unknown sheet name or an unavailable ACE provider ends the
                // import here, with the provider's message appended.
                flag = "绑定上传的Excel错误." + ext.Message.ToString();
                return flag;
            }
            #endregion

            DataTable dt23 = BllPm_SalaryItem.GetList(" ISNULL(IsDelete,0)=0 ORDER BY SORT ASC ").Tables[0];

            // Year and month come from the first data row only and apply to the whole sheet. This
            // code is outside any try, so an empty sheet makes Rows[0] throw out of the method.
            string year = DtExcel.Rows[0]["工资年"].ToString();
            string mon = DtExcel.Rows[0]["工资月"].ToString();
            // sDate is the first day of the salary month and serves as the cut-off for people who
            // have left. Adding a month and subtracting a day gives the month's last day; month 4,
            // for example, yields day 30.
            string sDate = year + "-" + mon + "-01";
            DateTime dctime = Convert.ToDateTime(sDate);
            dctime = dctime.AddMonths(1);
            dctime = dctime.AddDays(-1);
            string eDate = dctime.ToShortDateString();

            // Records each person that passes the lookup with their ID-card number, so the write
            // pass can find the person's Id again without another query. A repeated ID number in
            // the sheet adds repeated rows, and the write pass uses the first one.
            DataTable sealData = new DataTable();
            sealData.Columns.Add("Id");
            sealData.Columns.Add("PaperCode");

            try
            {
                // Dapper opens and closes this closed connection around each Query and Execute
                // call, so one object serves both passes.
                IDbConnection Conn2 = new SqlConnection(Bp.LoginSQLConnStr);
                foreach (DataRow item in DtExcel.Rows)
                {
                    string personid = "";
                    string depcode = "";
                    // A row with a blank ID number is reported and skipped. Checking continues, so
                    // all row errors are returned together.
                    if (item["身份证号"].ToString().Trim() != "")
                    {
                        // A person qualifies when all of these hold. The row is not deleted and
                        // has an EntryDate or FormalDate. IsSalary is '是' and the person has not
                        // left before the first of the month. DepCode and RoleCode are both
                        // granted to one of the login roles. Quotes are stripped from
                        // Bp.LoginRoles before embedding, and CHARINDEX matches a role code
                        // anywhere inside that string. People with an empty DepCode or RoleCode
                        // fail this filter.
                        string sqlstr = " select Id,PaperCode,DepCode from tb_pm_personlist where  ISNULL(IsDelete,0)=0   AND (ISNULL(EntryDate,'')<>''  OR  ISNULL(FormalDate,'')<>'')    ";
                        sqlstr += " AND IsSalary ='是'  AND (ISNULL(DimissionDate,'')='' OR  DimissionDate >='"+sDate+"' ) ";
                        sqlstr += " AND (DepCode IN(SELECT DepCode FROM Tb_Sys_DepartmentRolePope WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)  )";
                        sqlstr += " AND (RoleCode IN(SELECT CRoleCode FROM Tb_Sys_RoleRolePope WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)  )";

                        sqlstr += " and PaperCode=@PaperCode";
                        // SingleOrDefault gives null when nobody matches. It throws if two
                        // eligible people share the ID number, and the outer catch returns that
                        // message.
                        var date = Conn2.Query<ELBELIA.Model.Pm.Tb_Pm_PersonList>(sqlstr, new { PaperCode = item["身份证号"].ToString() }).SingleOrDefault();
                        if (date != null)
                        {
                            DataRow dr = sealData.NewRow();
                            dr["Id"] = date.Id;
                            dr["PaperCode"] = date.PaperCode;
                            sealData.Rows.Add(dr);
                            personid = date.Id;
                            depcode = Convert.ToString(date.DepCode);
                        }
                        else
                        {
                            flag += "未找到 " + item["人员姓名"].ToString() + " " + item["身份证号"].ToString() + " 导入失败";
                            continue;
                        }
                    }
                    else
                    {
                        flag += "身份证号码不能为空，导入失败";
                        continue;
                    }

                    var keys = new { PersonId = personid, DepCode = depcode, SalaryYear = item["工资年"].ToString(), SalaryMonth = item["工资月"].ToString(), SalaryTemplateId = item["SalaryTemplateId"].ToString() };
                    // A salary row must already exist for this person, month and template, because
                    // the write pass only updates existing rows. A missing row is reported and the
                    // sheet row skipped.
                    string sqlstr1 = " select top 1 * from tb_pm_SalaryData with(NOLOCK) where PersonId=@PersonId AND SalaryYear=@SalaryYear AND SalaryMonth=@SalaryMonth AND SalaryTemplateId=@SalaryTemplateId";
                    var dateModel = Conn2.Query<ELBELIA.Model.Pm.Tb_Pm_SalaryData>(sqlstr1, keys).SingleOrDefault();
                    if (dateModel == null)
                    {
                        flag += item["人员姓名"].ToString() + " " + item["身份证号"].ToString() + " " + item["工资年"].ToString() + item["工资月"].ToString() + " 工资没有生成！";
                        continue;
                    }

                    // Blocks the row when a submission covering the person's department for this
                    // month and template is checked, final-checked or in review. DepCodeList is
                    // matched with LIKE, so a code contained inside a longer code also matches.
                    string sqlstr12 = " select top 1 * from Tb_Pm_DepartSalarySubmit where DepCodeList LIKE '%' + @DepCode + '%' AND SalaryYear=@SalaryYear  AND SalaryMonth=@SalaryMonth AND (ISNULL(IsCheck,'')='是' OR ISNULL(IsFinalCheck,'')='是' OR ISNULL(CheckState,'')='审核中' OR ISNULL(CheckState,'')='已审核') AND SalaryTemplateId=@SalaryTemplateId";
                    var dateModel1 = Conn2.Query<ELBELIA.Model.Pm.Tb_Pm_DepartSalarySubmit>(sqlstr12, keys).SingleOrDefault();
                    if (dateModel1 != null)
                    {
                        // No continue is needed because this is the loop's last check; the message
                        // alone blocks the write pass.
                        flag += item["人员姓名"].ToString() + " " + item["身份证号"].ToString() + " " + item["工资年"].ToString() + item["工资月"].ToString() + "账套：" + item["工资账套"].ToString() + " 新增工资项目已提交审核,无法新增。";
                    }
                }
                // Any collected message ends the import here, before a single write.
                if (flag != "")
                {
                    return flag;
                }

                flag = "true";
                //导入数据，存储到薪资表和建立人员相关联条件（每月对应的员工也是唯一的）

                ELBELIA.DBUtility.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr;
                // From here on, flag is "true" and every sheet row has passed the checks.
                foreach (DataRow item in DtExcel.Rows)
                {
                    // Each row reaching this point added its ID number to sealData, so datarow1[0]
                    // exists.
                    DataRow[] datarow1 = sealData.Select("PaperCode='" + item["身份证号"].ToString() + "'");

                    // Sets a static connection string, so the value also holds for any later use
                    // of DbHelperSQL in the process.
                    ELBELIA.DBUtility.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr;
                    // Loads only the person's non-deleted '固定金额' template items, with their item
                    // names. Only those items are overwritten from the sheet.
                    DataTable dt = new ELBELIA.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString).Query(" SELECT pitem.*,item.Name FROM dbo.Tb_Pm_PersonSalaryTemplateItem  pitem\r\n                                             LEFT JOIN dbo.Tb_Pm_SalaryItem item ON item.Id = pitem.ItemCode  WHERE personid = '" + datarow1[0]["Id"].ToString() + "' AND calrule = '固定金额' AND isnull(pitem.IsDelete, 0) = 0    ").Tables[0];
                    var keys = new { PersonId = datarow1[0]["Id"].ToString(), SalaryYear = item["工资年"].ToString(), SalaryMonth = item["工资月"].ToString(), SalaryTemplateId = item["SalaryTemplateId"].ToString() };
                    //固定项目 修改工资值
                    for (int i = 5; i < DtExcel.Columns.Count; i++)
                    {
                        // Columns before index 5 are skipped. A header equal to a fixed item's
                        // name writes AppGlobal.StrToDec of the cell as that item's SalaryValue,
                        // matched on ItemCode, person, month and template. Other headers write
                        // nothing.
                        DataRow[] drItem = dt.Select(" Name='" + DtExcel.Columns[i].ColumnName + "' ");
                        if (drItem.Length > 0)
                        {
                            string strUpdate = "Update dbo.Tb_Pm_SalaryData set SalaryValue='" + AppGlobal.StrToDec(item[DtExcel.Columns[i].ColumnName].ToString()) + "' WHERE PersonId = @PersonId and SalaryYear = @SalaryYear and SalaryMonth = @SalaryMonth and SalaryId = '" + drItem[0]["ItemCode"].ToString() + "' AND SalaryTemplateId=@SalaryTemplateId";
                            Conn2.Execute(strUpdate, keys);
                        }
                        else if (drItem.Length == 0 && i == DtExcel.Columns.Count - 1)
                        {
                            // This branch runs only on the last column, and only when that header
                            // is not a fixed item; the 修改备注 remark is read at this point. It calls
                            // Proc_Tb_Pm_SalaryValueUpdateAll_Delete with the same keys, then
                            // inserts a new log row with the current user code and the remark.
                            Conn2.Execute(" exec Proc_Tb_Pm_SalaryValueUpdateAll_Delete @PersonId,@SalaryYear,@SalaryMonth,@SalaryTemplateId", keys);

                            M_SalaryValueUpdate = new ELBELIA.Model.Pm.Tb_Pm_SalaryValueUpdate();
                            M_SalaryValueUpdate.Id = Guid.NewGuid().ToString();
                            M_SalaryValueUpdate.PId = datarow1[0]["Id"].ToString();
                            M_SalaryValueUpdate.SalaryYear = item["工资年"].ToString();
                            M_SalaryValueUpdate.SalaryMonth = item["工资月"].ToString();
                            M_SalaryValueUpdate.SalaryTemplateId = item["SalaryTemplateId"].ToString();
                            M_SalaryValueUpdate.UpdateDate = DateTime.Now;
                            M_SalaryValueUpdate.UpdateUserCode = Bp.LoginUserCode;
                            M_SalaryValueUpdate.Remark = item["修改备注"].ToString();
                            Conn2.Insert<ELBELIA.Model.Pm.Tb_Pm_SalaryValueUpdate>(M_SalaryValueUpdate);
                        }
                    }

                    //G读取工资计算公式
                    string sqlupdatesalaryvalue = " exec Proc_Pm_BuildSalaryDataFormulaPerson_Input @PersonId,@SalaryYear,@SalaryMonth,'','',@SalaryTemplateId";
                    // Runs after all of this row's fixed values are updated, passing empty strings
                    // as the fourth and fifth arguments.
                    Conn2.Execute(sqlupdatesalaryvalue, keys);

                    //删除工资表数据更新视图
                    string sqlupdateviewsalary = " delete View_Pm_SalaryData_Filter_new where personid=@PersonId and  SalaryYear=@SalaryYear  and  SalaryMonth=@SalaryMonth AND SalaryTemplateCode=@SalaryTemplateId";
                    // The person's rows for the month are deleted here and then re-inserted from
                    // View_Pm_SalaryData_Filter_new_temp. The delete must come first or the insert
                    // would add a second copy.
                    Conn2.Execute(sqlupdateviewsalary, keys);

                    string sqlvalue = " insert INTO View_Pm_SalaryData_Filter_new \r\n"
                                              + "                       SELECT * FROM View_Pm_SalaryData_Filter_new_temp\r\n"
                                              + "                     WHERE   personid =@PersonId and  SalaryYear=@SalaryYear  and  SalaryMonth=@SalaryMonth AND SalaryTemplateId=@SalaryTemplateId";

                    Conn2.Execute(sqlvalue, keys);

                }
            }
            catch (Exception ext)
            {
                // Returns the exception text. Rows handled before the failure keep their updates,
                // since no transaction wraps this loop.
                flag = ext.Message.ToString();
                return flag;
            }
            return flag;
        }

        /// <summary>
        /// Variant import that overwrites fixed-amount items for the month in every template, then
        /// works out the person's formula and tax items itself. It throws at the first bad row, so
        /// earlier rows stay written, and returns "true" on success.
        /// </summary>
        private string StartImportSalaryData1(DataRow Row)
        {
            string flag = "true";
            DateTime LookTime = DateTime.Now;  // 这次导入的时间点
            DataTable DtExcel = new DataTable();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryData BllSalary_Data = new ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryData();
            ELBELIA.Model.Pm.Tb_Pm_SalaryData ModelSalary_Data = new ELBELIA.Model.Pm.Tb_Pm_SalaryData();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList BllPerson_List = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList();
            ELBELIA.Model.Pm.Tb_Pm_PersonList ModelPerson_List = new ELBELIA.Model.Pm.Tb_Pm_PersonList();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryTemplateItem BllSalary_Item = new ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryTemplateItem();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryItem BllPm_SalaryItem = new ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryItem();

            #region excel数据补导入临时表
            //没有加密时获取Excel数据  2007
            try
            {
                // Reads the sheet the same way as the first import.
                string strCmd = "SELECT * FROM [" + AppGlobal.ChkStr(Row["TableName"].ToString()) + "]";
                string strCon = "Provider=Microsoft.ACE.OLEDB.12.0; Data Source=" + Row["FilePath"] + "; Extended Properties='Excel 8.0;HDR=YES;IMEX=1;'";
                OleDbConnection conn = new OleDbConnection(strCon);
                OleDbDataAdapter sda = new OleDbDataAdapter(strCmd, conn);
                sda.Fill(DtExcel);
            }
            catch (Exception ext)
            {
                flag = "绑定上传的Excel错误." + ext.Message.ToString();
                return flag;
            }
            #endregion

            BllSalary_Data = new ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryData();
            ModelSalary_Data = new ELBELIA.Model.Pm.Tb_Pm_SalaryData();
            BllPerson_List = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList();
            ModelPerson_List = new ELBELIA.Model.Pm.Tb_Pm_PersonList();
            BllSalary_Item = new ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryTemplateItem();
            BllPm_SalaryItem = new ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryItem();
            // dt23 holds every non-deleted salary item in SORT order. Both header matching and
            // formula placeholders use it to turn item names into Ids.
            DataTable dt23 = BllPm_SalaryItem.GetList(" ISNULL(IsDelete,0)=0 ORDER BY SORT ASC ").Tables[0];

            // As in the first import, the period comes from the first row, and an empty sheet
            // throws outside the try.
            string year = DtExcel.Rows[0]["工资年"].ToString();
            string mon = DtExcel.Rows[0]["工资月"].ToString();
            string sDate = year + "-" + mon + "-01";
            DateTime dctime = Convert.ToDateTime(sDate);
            dctime = dctime.AddMonths(1);
            dctime = dctime.AddDays(-1);
            string eDate = dctime.ToShortDateString();

            // Same eligibility rules as the first import, except that people with an empty DepCode
            // or RoleCode are also allowed. The list is loaded once and searched in memory for
            // each row.
            string msqlstr = "  ISNULL(IsDelete,0)=0   AND (ISNULL(EntryDate,'')<>''  OR  ISNULL(FormalDate,'')<>'')    ";
            msqlstr += " AND IsSalary ='是'  AND (ISNULL(DimissionDate,'')='' OR  DimissionDate >='" + sDate + "'  ) ";
            msqlstr += " AND (DepCode IN(SELECT DepCode FROM Tb_Sys_DepartmentRolePope WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0) OR ISNULL(DepCode,'')='')";
            msqlstr += " AND (RoleCode IN(SELECT CRoleCode FROM Tb_Sys_RoleRolePope WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0) OR ISNULL(RoleCode,'')='')";

            DataTable dt1 = BllPerson_List.GetList(msqlstr).Tables[0];

            string personid = "";
            try
            {
                foreach (DataRow item in DtExcel.Rows)
                {
                    // Looks up by ID number only, and takes the first person if several share it.
                    // An unknown number throws and ends the whole import with that message.
                    DataRow[] dr = dt1.Select("PaperCode='" + item["身份证号"].ToString() + "'");
                    if (dr.Length > 0)
                    {
                        personid = dr[0]["Id"].ToString();
                    }
                    else
                    {
                        flag = "未找到 " + item["人员姓名"].ToString() + " " + item["身份证号"].ToString() + " 导入失败";
                        throw new Exception(flag);
                    }
                    ModelPerson_List = BllPerson_List.GetModel(personid);

                    ELBELIA.BLL.Pm.Bll_Tb_Pm_DepartSalarySubmit BLLSub = new ELBELIA.BLL.Pm.Bll_Tb_Pm_DepartSalarySubmit();
                    // This lock check ignores the template, so a locked submission for any
                    // template blocks the person's month.
                    DataTable dt44 = BLLSub.GetList("DepCodeList LIKE '%" + ModelPerson_List.DepCode.ToString() + "%' AND SalaryYear='" + EscapeSqlLiteralText(item["工资年"].ToString()) + "'  AND SalaryMonth='" + EscapeSqlLiteralText(item["工资月"].ToString()) + "' AND (ISNULL(IsCheck,'')='是' OR ISNULL(IsFinalCheck,'')='是' OR ISNULL(CheckState,'')='审核中' OR ISNULL(CheckState,'')='已审核')").Tables[0];
                    if (dt44.Rows.Count > 0)
                    {
                        flag = item["人员姓名"].ToString() + " " + item["身份证号"].ToString() + " " + item["工资年"].ToString() + item["工资月"].ToString() + " 新增工资项目已提交审核,无法新增";
                        throw new Exception(flag);
                    }
                    string Mm = "";
                    if (Convert.ToInt32(item["工资月"].ToString()) < 10)
                    {
                        Mm = item["工资月"].ToString();
                    }
                    else
                    {
                        Mm = item["工资月"].ToString();
                    }
                    DataTable dt = BllSalary_Data.GetList("PersonId='" + ModelPerson_List.Id.ToString() + "' AND SalaryYear='" + EscapeSqlLiteralText(item["工资年"].ToString()) + "' AND SalaryMonth='" + EscapeSqlLiteralText(Mm) + "'").Tables[0];
            #region 插入数据

                    //固定项目
                    for (int i = 4; i < DtExcel.Columns.Count; i++)
                    {
                        // Each header from index 4 on must name a salary item and also appear
                        // among the person's items in view_pm_SalaryGetModel. Only items whose
                        // CalRule is '固定金额' are overwritten; other headers are ignored.
                        DataRow[] drItem = dt23.Select(" Name='" + DtExcel.Columns[i].ColumnName + "' ");
                        DataSet ds22 = new ELBELIA.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString)
                              .Query("select * from view_pm_SalaryGetModel where ISNULL(PersonId,'') = '" + ModelPerson_List.Id.ToString() + "' AND Name = '" + EscapeSqlLiteralText(DtExcel.Columns[i].ColumnName) + "'");
                        if (drItem.Length > 0 && ds22.Tables[0].Rows.Count > 0 && ds22.Tables[0].Rows[0]["CalRule"].ToString() == "固定金额")
                        {
                            #region 固定金额赋值
                            //根据导入的数据生成
                            string strsql1 = " select * from View_Pm_SalaryTemplateCode where personId='" + ModelPerson_List.Id + "'";

                            DataSet ds = new ELBELIA.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strsql1);

                            ModelSalary_Data.SalaryYear = item["工资年"].ToString();
                            if (Convert.ToInt32(item["工资月"].ToString()) < 10)
                            {
                                ModelSalary_Data.SalaryMonth = item["工资月"].ToString();
                            }
                            else
                            {
                                ModelSalary_Data.SalaryMonth = item["工资月"].ToString();

                            }

                            // Has no template condition, so the item's value changes in every
                            // template row the person has for the month.
                            string stupd = " update Tb_Pm_SalaryData set SalaryValue='" + AppGlobal.StrToDec(item[DtExcel.Columns[i].ColumnName].ToString()) + "' WHERE SalaryId='" + drItem[0]["Id"].ToString() + "' and PersonId = '" + personid + "' and SalaryYear = '" + EscapeSqlLiteralText(ModelSalary_Data.SalaryYear) + "' and SalaryMonth = '" + EscapeSqlLiteralText(ModelSalary_Data.SalaryMonth) + "'";

                            int result = new ELBELIA.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(stupd);
                            #endregion
                        }
                    }
                    // Computed items ('公式计算' and '个税计算') are handled in ascending Sort. Each
                    // result is written before the next formula is read, so a formula that refers
                    // to an earlier computed item sees its new value.
                    DataTable dt1234 = new ELBELIA.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString).Query("select * from view_pm_SalaryGetModel where ISNULL(PersonId,'') = '" + ModelPerson_List.Id.ToString() + "' AND  calrule in ('公式计算','个税计算') ORDER BY Sort asc").Tables[0];
                    foreach (DataRow dr1 in dt1234.Rows)
                    {
                        string formula = dr1["Formula"].ToString();
                        // Replaces each <ItemName> placeholder, leftmost first, with the value
                        // stored for that item this month. For example, '<A>*0.1+<B>' with stored
                        // values 3000 and 50 becomes '3000*0.1+50'. An unknown name or a missing
                        // salary row makes drItem[0] or Rows[0] throw, which ends the import.
                        while (formula.IndexOf("<") >= 0)
                        {
                            //截取要替换的子串
                            string suti = formula.Substring(formula.IndexOf("<"), formula.IndexOf(">") + 1 - formula.IndexOf("<"));
                            string str222 = "";
                            //截取后的串中去掉“<>”符号
                            str222 = suti.Replace("<", "");
                            str222 = str222.Replace(">", "");

                            DataRow[] drItem = dt23.Select(" Name='" + str222 + "' ");
                            DataTable dt10 = BllSalary_Data.GetList("PersonId='" + ModelPerson_List.Id.ToString() + "' AND SalaryYear='" + EscapeSqlLiteralText(item["工资年"].ToString()) + "' AND SalaryMonth='" + EscapeSqlLiteralText(Mm) + "' and  SalaryId='" + drItem[0]["Id"].ToString() + "' ").Tables[0];

                            formula = formula.Replace(suti, dt10.Rows[0]["SalaryValue"].ToString());
                        }

                        string strsql22 = "  DECLARE @Result decimal(18,2);  ";
                        // SQL Server works out the substituted expression through sp_executesql
                        // into a decimal(18,2) output, rounding the result to two places. For tax
                        // items, the result is then passed through dbo.cal1 with 0 as the second
                        // argument before the update.
                        strsql22 += " EXEC SP_EXECUTESQL N'SET @Cnt= " + formula + "',N'@Cnt DECIMAL(18,2) OUTPUT',@Result OUTPUT   ";
                        if (dr1["calrule"].ToString() == "个税计算") strsql22 += "EXEC dbo.cal1  @Result,0, @Result OUTPUT ";
                        strsql22 += " update Tb_Pm_SalaryData set SalaryValue= @Result  WHERE SalaryId='" + dr1["ItemCode"].ToString() + "' ";
                        strsql22 += " and PersonId = '" + personid + "' and SalaryYear = '" + EscapeSqlLiteralText(item["工资年"].ToString()) + "' and SalaryMonth = '" + EscapeSqlLiteralText(Mm) + "'";
                        int result11 = new ELBELIA.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strsql22);
                    }

                    #endregion
                }
            }
            catch (Exception ext)
            {
                flag = ext.Message.ToString();
                return flag;
            }
            return flag;
        }


        /// <summary>
        /// Imports insurance amounts into Tb_Pm_SalaryInputData as column pairs: the individual
        /// amount, then the employer amount. Every row is checked first and the errors are returned
        /// together. On success, each person's pairs replace any existing input rows for that item
        /// and month.
        /// </summary>
        private string StartImportSalaryData_baoxian(DataRow Row)
        {
            string flag = "";
            DateTime LookTime = DateTime.Now;  // 这次导入的时间点
            DataTable DtExcel = new DataTable();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryData BllSalary_Data = new ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryData();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList BllPerson_List = new ELBELIA.BLL.Pm.Bll_Tb_Pm_PersonList();
            ELBELIA.Model.Pm.Tb_Pm_PersonList ModelPerson_List = new ELBELIA.Model.Pm.Tb_Pm_PersonList();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryTemplateItem BllSalary_Item = new ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryTemplateItem();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryItem BllPm_SalaryItem = new ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryItem();
            ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryInputData BllSalaryInputData = new ELBELIA.BLL.Pm.Bll_Tb_Pm_SalaryInputData();

            string Mcount = "";
            string SalaryItemId = "";
            string SalaryItemIdstr = "";

            #region excel数据补导入临时表
            //没有加密时获取Excel数据  2007
            try
            {
                string strCmd = "SELECT * FROM [" + AppGlobal.ChkStr(Row["TableName"].ToString()) + "]";
                string strCon = "Provider=Microsoft.ACE.OLEDB.12.0; Data Source=" + Row["FilePath"] + "; Extended Properties='Excel 8.0;HDR=YES;IMEX=1;'";
                OleDbConnection conn = new OleDbConnection(strCon);
                OleDbDataAdapter sda = new OleDbDataAdapter(strCmd, conn);
                sda.Fill(DtExcel);
            }
            catch (Exception ext)
            {
                flag = "绑定上传的Excel错误." + ext.Message.ToString();
                return flag;
            }
            #endregion

            string year = DtExcel.Rows[0]["工资年"].ToString();
            string mon = DtExcel.Rows[0]["工资月"].ToString();
            string sDate = year + "-" + mon + "-01";
            DateTime dctime = Convert.ToDateTime(sDate);
            dctime = dctime.AddMonths(1);
            dctime = dctime.AddDays(-1);
            string eDate = dctime.ToShortDateString();

            // Only non-deleted people within the login roles' departments and roles. Unlike the
            // salary imports, there are no entry-date, IsSalary or leaving-date conditions, and an
            // empty DepCode or RoleCode is allowed.
            string msqlstr = "   ISNULL(IsDelete,0)=0 ";
            msqlstr += " AND (DepCode IN(SELECT DepCode FROM Tb_Sys_DepartmentRolePope WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0) OR ISNULL(DepCode,'')='')";
            msqlstr += " AND (RoleCode IN(SELECT CRoleCode FROM Tb_Sys_RoleRolePope WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0) OR ISNULL(RoleCode,'')='')";

            DataTable dt1 = BllPerson_List.GetList(msqlstr).Tables[0];

            //循环列名，判断工资项目是否与导入的日期相同
            try
            {
                // Walks the headers from index 4 two at a time, so only the first column of each
                // pair is looked up by name. For example, headers at 4, 5, 6 and 7 look up items
                // at 4 and 6 and build SalaryItemId as "id4,id6,". An unmatched header throws and
                // ends the import.
                for (int i = 4; i < DtExcel.Rows[0].Table.Columns.Count; i++)
                {
                    string strExcelValue = AppGlobal.StrToStr(DtExcel.Rows[0].Table.Columns[i].ColumnName);
                    DataTable dt = BllPm_SalaryItem.GetList(" Name='" + EscapeSqlLiteralText(strExcelValue) + "' ").Tables[0];
                    if (dt.Rows.Count > 0)
                    {
                        Mcount = dt.Rows[0]["Id"].ToString();
                        SalaryItemId += Mcount + ",";
                    }
                    else
                    {
                        throw new Exception("导入数据中没有对应工资项目，请核对后导入！");
                    }
                    //判断是否可以导入是否有数据
                    DataTable dttable = BllSalaryInputData.GetList(" SalaryYear ='" + EscapeSqlLiteralText(AppGlobal.StrToStr(DtExcel.Rows[0][2].ToString())) + "' AND SalaryMonth='" + EscapeSqlLiteralText(AppGlobal.StrToStr(DtExcel.Rows[0][3].ToString())) + "' AND SalaryId = '" + Mcount + "' ").Tables[0];

                    // Existing input rows for the item and month are only recorded in
                    // SalaryItemIdstr and do not stop the import, because the write pass replaces
                    // them. This check reads year and month from columns 2 and 3 of the first row,
                    // so those positions must hold them.
                    if (dttable.Rows.Count > 0)
                    {
                        SalaryItemIdstr += strExcelValue + ",";
                    }
                    // Skips the employer column of the pair. The break handles the case where that
                    // skip lands exactly past the last column.
                    i = i + 1;
                    if (i == DtExcel.Rows[0].Table.Columns.Count)
                    {
                        break;
                    }
                }


                //遍历数据表
                //循环员工表，判断员工身份证号是否存在，判断权限能否被导入，判断工资记录是否重复导入。
                foreach (DataRow item in DtExcel.Rows)
                {
                    //循环员工表，判断是否存在则继续认定该条记录为正确记录。
                    string personcode = "";
                    // The ID number is trimmed before the in-memory lookup. A miss is reported
                    // with the name, and checking goes on with the next row.
                    DataRow[] dr = dt1.Select("PaperCode='" + item["员工身份证号码"].ToString().Trim() + "'");
                    if (dr.Length > 0)
                    {
                        personcode = dr[0]["Id"].ToString();

                        // Re-reads the person to require a non-empty EntryDate, which the
                        // preloaded filter does not check.
                        DataTable dt44 = BllPerson_List.GetList("  ISNULL(IsDelete,0)=0 and Id = '" + personcode + "'").Tables[0];

                        if (dt44.Rows[0]["EntryDate"].ToString() == "")
                        {
                            flag += "姓名：" + item["员工姓名"].ToString() + "，入职时间为空，不能导入！";
                            continue;
                        }
                    }
                    else
                    {
                        flag += "姓名：" + item["员工姓名"].ToString() + "，身份证号：'" + item["员工身份证号码"].ToString().Trim() + "'错误，导入失败！";
                        continue;
                    }

                    //判断该员工在指定月份有无重复数据。

                    IDbConnection Conn = new SqlConnection(Bp.LoginSQLConnStr);
                    //判段重复工资账套导入数据(该人员该月是否生成过工资)

                    string sqlstr2 = " select top 1 * from tb_pm_SalaryData where PersonId='" + dr[0]["Id"].ToString() + "' AND SalaryYear=@SalaryYear AND SalaryMonth=@SalaryMonth";
                    // Any salary row already built for the person and month, in any template,
                    // rejects the sheet row. Insurance input therefore has to be loaded before
                    // that month's salary exists.
                    var date = Conn.Query<ELBELIA.Model.Pm.Tb_Pm_SalaryData>(sqlstr2, new { SalaryYear = item["工资年"].ToString(), SalaryMonth = item["工资月"].ToString() }).SingleOrDefault();
                    if (date != null)
                    {
                        flag += item["员工姓名"].ToString() + " " + item["员工身份证号码"].ToString().Trim() + " " + item["工资年"].ToString() + item["工资月"].ToString() + ",该月已经生成工资，请核对后导入！";

                        continue;
                    }
                }
                // Any collected error returns before the write pass, so nothing is written unless
                // every row passes.
                if (flag != "")
                {
                    return flag;
                }
                else
                {
                    flag = "true";
                }

                //导入数据，存储到导入数据表和建立人员相关联条件（每月对应的员工也是唯一的）
                foreach (DataRow item in DtExcel.Rows)
                {
                    string prersonid = "";
                    DataRow[] dr = dt1.Select("PaperCode='" + item["员工身份证号码"].ToString().Trim() + "'");

                    // The checking pass guaranteed a match, so dr[0] exists.
                    prersonid = dr[0]["Id"].ToString();

                    // Item Ids in header order, one per column pair.
                    string[] lblItemCode = SalaryItemId.TrimEnd(',').Split(',');

                    // n advances once per pair, so lblItemCode[n] is the item for columns i and
                    // i+1. The next statement changes the static
                    // PubConstant.PrivateConnectionString for every later user of it in the
                    // process.
                    int n = 0;
                    //插入数据
                    ELBELIA.DBUtility.PubConstant.PrivateConnectionString = Bp.LoginSQLConnStr;
                    for (int i = 4; i < item.Table.Columns.Count; i++)
                    {
                        if (lblItemCode.ToString() != "")
                        {
                            ELBELIA.Model.Pm.Tb_Pm_SalaryInputData InputData = new ELBELIA.Model.Pm.Tb_Pm_SalaryInputData();
                            InputData.Id = Guid.NewGuid().ToString();
                            InputData.PersonId = prersonid;
                            InputData.SalaryValue = AppGlobal.StrToDec(item[i].ToString());
                            InputData.SalaryId = lblItemCode[n];
                            InputData.SalaryYear = item["工资年"].ToString();
                            InputData.SalaryMonth = item["工资月"].ToString();
                            // SalaryValue takes column i and CompanyValue the next column. An odd
                            // trailing column makes item[i+1] throw, and the catch returns that
                            // message.
                            InputData.CompanyValue = AppGlobal.StrToDec(item[i+1].ToString());//单位缴纳
                            // Every row of one import shares the same BuildDate, taken when the
                            // method started.
                            InputData.BuildDate = LookTime;

                            IDbConnection Conn = new SqlConnection(Bp.LoginSQLConnStr);

                            // Deleting the person's row for this item and month before the insert
                            // keeps one input row per person, item and month, so a re-import
                            // replaces the earlier values.
                            string stri = "  delete Tb_Pm_SalaryInputData where PersonId = '" + prersonid + "' and SalaryId = '" + lblItemCode[n] + "' and SalaryYear = @SalaryYear and SalaryMonth = @SalaryMonth";

                            Conn.Execute(stri, new { SalaryYear = InputData.SalaryYear, SalaryMonth = InputData.SalaryMonth });

                            Conn.Insert<ELBELIA.Model.Pm.Tb_Pm_SalaryInputData>(InputData);
                            n = n + 1;
                            // Moves past the employer column, leaving n on the next pair's item.
                            i = i + 1;
                            if (i == item.Table.Columns.Count)
                            {
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ext)
            {
                // A failure while writing returns the message. Pairs already inserted for earlier
                // columns and rows remain.
                flag = ext.Message.ToString();
                return flag;
            }
            return flag;
        }

        // 将文本写入SQL字符串常量时转义单引号
        private static string EscapeSqlLiteralText(string value)
        {
            // Doubles single quotes so the text can sit inside a quoted SQL literal; for example,
            // a'b becomes a''b. A null value becomes an empty string.
            return value == null ? "" : value.Replace("'", "''");
        }
    }
}
