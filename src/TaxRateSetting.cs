/*
 * Serves the tax-rate settings screen. Operate dispatches listing, cost-item listing, add or edit,
 * soft delete, single-record lookup, audit and several checks, and each of them reads its
 * parameters from the first row of the incoming table. Filters are built as SQL fragments for
 * BaseGetData.GetList, and cost-item id lists pass through SafeIdList before they are placed in
 * the SQL. Add and Delete write through the Model and Bll fields, so they reuse and overwrite one
 * Tb_HSPR_TaxRateSetting instance. Audit runs a stored procedure, and CheckNoSetTaxCost runs two
 * stored procedures in order and stops at the first one that returns names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using Common;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using HM.DBUtility;
using DBComTables.Charges;
using Dapper;
using DapperExtensions;
using BusinessRule;
using HM.BLL.HSPR;
using HM.Model.HSPR;
using Libraries.核心;
using DbHelperSQL = HM.DBUtility.DbHelperSQL;

namespace Libraries
{
    /// <summary>
    /// TaxRateSetting：FIN_报表系统_增值税管理_TaxRateSetting.aspx处理逻辑
    /// </summary>
    public class TaxRateSetting : PubInfo
    {
        /// <summary>
        /// Shared by Add and Delete: Add fills it from the request row, and Delete replaces it with
        /// each loaded record in turn.
        /// </summary>
        private Tb_HSPR_TaxRateSetting Model = new Tb_HSPR_TaxRateSetting();
        private Bll_Tb_HSPR_TaxRateSetting Bll = new Bll_Tb_HSPR_TaxRateSetting();

        public override string Operate(string OpType, DataTable Data)
        {
            BasePage Bp = new BasePage();
            string ret = "";//返回的html

            EasyUiTree et = new EasyUiTree();
            DataSet ds = new DataSet();

            DataRow dr = Data.Rows[0];
            StringBuilder sb = new StringBuilder();

            // Any OpType that is not listed returns an empty string.
            switch (OpType)
            {
                case "List":  //查询列表
                    ret = List(Data);
                    break;
                case "CostItemList":  //修改费用项目非收入费用
                    ret = CostItemList(Data);
                    break;
                case "Add":  //增加
                    ret = Add(Data);
                    break;
                case "BatchAdd":  //批量增加
                    break;
                case "BatchUpdate":  //批量修改
                    break;
                case "Delete":  //删除
                    ret = Delete(Data);
                    break;
                case "BatchDelete":  //批量删除
                    break;
                case "GetModel":  //取实体
                    ret = GetModel(Data);
                    break;
                case "TaxRateAudit":
                    ret = TaxRateAudit(Data);
                    break;
                case "GetBool":  //查询税率设置
                    ret = GetBool(Data);
                    break;
                case "CheckSubject": //检验科目
                    ret = CheckSubject(Data);
                    break;
                case "CheckNoSetTaxCost": //检验是否是有收入提取且有设置增值税的费用科目
                    ret = CheckNoSetTaxCost(Data);
                    break;
            }

            return ret;
        }

        /// <summary>
        /// 只保留科目ID列表中的数字、逗号、负号和空白
        /// </summary>
        private static string SafeIdList(object value)
        {
            // A null value becomes an empty string, and that gives an empty result.
            string text = value == null ? "" : value.ToString();
            // Every character other than a digit, comma, minus sign or whitespace is dropped; for
            // example "12, 15);x" becomes "12, 15".
            return new string(text.Where(c => (c >= '0' && c <= '9') || c == ',' || c == '-' || char.IsWhiteSpace(c)).ToArray());
        }

        /// <summary>
        /// 费用科目列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CostItemList(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string WhereSql = "  and isnull(IsDelete,0) = 0 ";
            string result = "";
            int PageCount;
            int RecordCount;

            // Each comma-separated community name becomes a LIKE term on CorpCostComms, and the
            // terms are joined with OR; A,B gives (CorpCostComms LIKE '%A%' OR CorpCostComms LIKE
            // '%B%').
            if (dr.Table.Columns.Contains("CommName"))
            {
                string tempsql = "";
                // ii marks the first term, so only the later terms get the OR prefix.
                int ii = 1;
                if (dr["CommName"].ToString() != "")
                {
                    string[] s = dr["CommName"].ToString().Split(',');
                    foreach (string commname in s)
                    {
                        if (ii == 1)
                        {
                            tempsql += "CorpCostComms LIKE '%" + commname.Replace("'", "''") + "%'";
                        }
                        else
                        {
                            tempsql += " OR CorpCostComms LIKE '%" + commname.Replace("'", "''") + "%'";
                        }
                        ii++;
                    }
                    WhereSql += " AND (" + tempsql + ")";
                }
            }

            // The GROUP BY follows every filter term and collapses the rows that share CorpCostID,
            // CostCode, CostName and SysCostSign.
            WhereSql += " GROUP BY CorpCostID,CostCode,CostName,SysCostSign";

            // The page is sorted by CostCode then CorpStanID, and CorpStanID is the key column.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RecordCount, WhereSql.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "CostCode,CorpStanID", 0, "View_HSPR_TaxRateSetting_CostList", "CorpStanID");

            result = JSONHelper.ToEasyUiGrid(ds);
            return result;
        }

        /// <summary>
        /// 清单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string List(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string WhereSql = " and IsDelete = 0";

            //权限小区
            string result = "";
            if (Data.Columns.Contains("InPopedom"))
            {
                // An empty or "0" InPopedom falls back to the organisation filter. A value with a
                // comma after its first character is split by dbo.funSplit into a CommID IN list,
                // and any other value is matched as a single CommID.
                if (dr["InPopedom"].ToString() != "" && dr["InPopedom"].ToString() != "0")
                {
                    if (dr["InPopedom"].ToString().IndexOf(',') > 0)
                    {
                        WhereSql += " and CommID IN (SELECT [value] FROM dbo.funSplit('" + dr["InPopedom"].ToString().Replace("'", "''") + "',','))";
                    }
                    else
                    {
                        WhereSql += " and CommID ='" + dr["InPopedom"].ToString().Replace("'", "''") + "'";
                    }
                }
                else
                {
                    if (Data.Columns.Contains("OrganCode"))
                    {
                        if (dr["OrganCode"].ToString() != "")
                        {
                            // The filter uses the login OrganCode and not the value sent in the
                            // request; the request value only decides whether the filter is added.
                            WhereSql += " and OrganCode ='" + Bp.LoginOrganCode + "'";
                        }
                    }
                }
            }

            

            //科目选择
            if (Data.Columns.Contains("CorpCostID"))
            {
                if (dr["CorpCostID"].ToString() != "")
                {
                    WhereSql += " and CorpCostID in(" + SafeIdList(dr["CorpCostID"]) + ")";
                }
            }

            //审核状态
            if (Data.Columns.Contains("AuditStatus"))
            {
                if (dr["AuditStatus"].ToString() != "")
                {
                    WhereSql += " and AuditStatus ='" + dr["AuditStatus"].ToString().Replace("'", "''") + "'";
                }
            }
            // The finished filter is kept in LoginExcelSQL and is also used for the page query.
            Bp.LoginExcelSQL = WhereSql.ToString();
            int PageCount;
            int RecordCount;
            string viewTableName = "View_HSPR_TaxRateSetting_Filter";

            // page and rows are parsed with AppGlobal.StrToInt, and the page is ordered by CommID
            // then CorpCostID.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RecordCount, WhereSql.ToString(), AppGlobal.StrToInt(dr["page"].ToString()), AppGlobal.StrToInt(dr["rows"].ToString()), "CommID,CorpCostID", 0, viewTableName, "TaxRateSettingID");

            result = JSONHelper.ToEasyUiGrid(ds);
            return result;
        }

        /// <summary>
        /// 创建
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Add(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // The request row is passed to AppGlobal.FillModel with the shared Model before the
            // cost-item loop below sets CorpCostID.
            AppGlobal.FillModel(dr, this.Model);
            // When only hidTaxRate is sent, its text goes through Convert.ToDecimal to become
            // TaxRate, and a non-numeric value throws here.
            if (!Data.Columns.Contains("TaxRate") && Data.Columns.Contains("hidTaxRate"))
            {
                //兼容旧代码
                this.Model.TaxRate = Convert.ToDecimal(dr["hidTaxRate"].ToString());
            }
            // The cost items are looked up on the connection returned for the request's CommID and
            // the login corp id, while the writes go through Bll.
            string conn = Burst.GetCommBurstConnectonStr(dr["CommID"].ToString(), Bp.LoginCorpID);

            #region  验证物业公司下是否有相同的会计科目，如果有则一起添加

            DBComTables.Charges.TbHSPRCostItem costitem = new TbHSPRCostItem();
            // The chosen CostID values select the matching cost items, and the CorpCostID of each
            // item found is then written to the model.
            costitem.SQLEx = " and CostID in(" + SafeIdList(dr["CorpCostID"]) + ") ";

            var dt = new TWBusinRule(conn).HSPR_CostItem_Base_Filter(ref costitem);

            if (dt.Rows.Count > 0)
            {
                // One record is written per matching cost item. On insert, each gets a new GUID,
                // AuditStatus 0, the login user and the current time. On any other OpType, the
                // same Model is updated once per item and only its CorpCostID changes.
                foreach (DataRow costitemdr in dt.Rows)
                {
                    this.Model.CorpCostID = AppGlobal.StrToLong(costitemdr["CorpCostID"].ToString());
                    
                    if (dr["OpType"].ToString() == "insert")
                    {
                        this.Model.TaxRateSettingID = Guid.NewGuid().ToString();
                        this.Model.AuditStatus = 0;
                        this.Model.OperationUserCode = Bp.LoginUserCode;
                        this.Model.OperationDate = DateTime.Now;
                        this.Model.IsDelete = 0;
                        Bll.Add(this.Model);
                    }
                    else
                    {
                        this.Model.AuditStatus = 0;
                        this.Model.OperationUserCode = Bp.LoginUserCode;
                        this.Model.OperationDate = DateTime.Now;
                        this.Model.IsDelete = 0;
                        Bll.Update(this.Model);
                    }
                               
                }
                
            }
            else
            {
                //如果新增的时间同源数据库时间相等，则直接修改  
                var tempModel = Bll.GetModel(Model.TaxRateSettingID);
                // When no cost item matched, the record with the request's TaxRateSettingID is
                // loaded, and Model is then updated with AuditStatus reset to 0 and the login user
                // and time stamped on it.
                if (tempModel.StartDate == AppGlobal.StrToDate(dr["StartDate"].ToString()) && tempModel.EndDate == AppGlobal.StrToDate(dr["EndDate"].ToString()))
                {
                    this.Model.AuditStatus = 0;
                    this.Model.OperationUserCode = Bp.LoginUserCode;
                    this.Model.OperationDate = DateTime.Now;
                    this.Model.IsDelete = 0;
                    Bll.Update(this.Model);
                }
                else 
                {
                    this.Model.AuditStatus = 0;
                    this.Model.OperationUserCode = Bp.LoginUserCode;
                    this.Model.OperationDate = DateTime.Now;
                    this.Model.IsDelete = 0;
                    Bll.Update(this.Model);
                }
            }

            #endregion

            return "true";
        }


        /// <summary>
        /// 验证是否有选择区域科目，如果没有选择重置选项【会计科目列表的ID】
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CheckSubject(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            DataTable drnew = null;
            // Without a CorpCostID value the check passes with "true".
            if (dr.Table.Columns.Contains("CorpCostID") && dr["CorpCostID"].ToString() != "")
            {
                // Only settings of the request's community that are not deleted and not yet
                // audited count as already configured.
                string sql = "SELECT * FROM View_HSPR_TaxRateSetting_Filter WHERE ISNULL(ISDELETE,0)=0 AND AuditStatus=0 AND CommID=@CommID";

                string result = "true";

                TbHSPRCostItem item = new TbHSPRCostItem();
                item.SQLEx = " and CostID in(" + SafeIdList(dr["CorpCostID"]) + ") ";

                //根据选择的小区科目Id，获取地区科目的Id;
                string conn = Burst.GetCommBurstConnectonStr(dr["CommID"].ToString(), Bp.LoginCorpID);

                using (System.Data.IDbConnection source1 = (System.Data.IDbConnection)
                    new SqlConnection(conn))
                {
                    var dt = new TWBusinRule(conn).HSPR_CostItem_Base_Filter(ref item);

                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow dr1 in dt.Rows)
                        {
                            // The cost item's CorpCostID is added to the base query for this pass
                            // only; sql is reset to the base text at the end of each pass.
                            sql = sql + " AND CorpCostID in(" + dr1["CorpCostID"] + ") ";


                            //判断当前区域科目是否已经在小区配置过了
                            IDataReader dr2 = SqlMapper.ExecuteReader(source1,
                           sql, new { CommID = dr["CommID"].ToString() });

                            drnew = dr2.ToDataSet().Tables[0];

                            // When matching settings exist, result becomes their CostName values
                            // joined by commas; for names A and B the loop builds ",A,B", and
                            // Substring(1) leaves "A,B".
                            if (drnew.Rows.Count > 0)
                            {
                                result = "";
                                for (int i = 0; i < drnew.Rows.Count; i++)
                                {
                                    if (drnew.Rows[i]["CostName"] != null)
                                        result += "," + drnew.Rows[i]["CostName"];
                                }
                                result = result.Substring(1, result.Length - 1);
                            }
                            sql = "SELECT * FROM View_HSPR_TaxRateSetting_Filter WHERE ISNULL(ISDELETE,0)=0 AND AuditStatus=0 AND CommID=@CommID";

                            dr2.Dispose();
                        }
                    }
                    // Returns "true" when no selected cost item has matching settings, and
                    // otherwise returns the joined names.
                    return result;
                }
                    
            }
            else
            {
                return "true";
            }
        }

        /// <summary>  
        /// 获取  
        /// </summary>  
        /// <returns></returns>  
        private string GetVerificationDate(long CorpCostID, int CommID, string StartDate, string EndDate, string TaxRateSettingID)
        {
            // 创建连接 
            var connection = new SqlConnection(Bp.LoginSQLConnStr);

            // An existing record overlaps when its span contains the new StartDate or the new
            // EndDate, and the record with the given TaxRateSettingID is excluded so an edit does
            // not clash with itself; for example, an existing span of months 1 to 3 overlaps a new
            // span of months 3 to 6 because it contains month 3.
            string str = "SELECT * FROM Tb_HSPR_TaxRateSetting WHERE CorpCostID = @CorpCostID AND ISNULL(ISDelete,0)=0 AND  CommID = @CommID AND ((StartDate <= @StartDate AND EndDate >= @StartDate) OR (EndDate >= @EndDate AND StartDate <= @EndDate)) AND TaxRateSettingID <> @TaxRateSettingID";

            var list = connection.Query<Tb_HSPR_TaxRateSetting>(str, new { CorpCostID, CommID, StartDate, EndDate, TaxRateSettingID }).ToList();
            // Returns "true" when at least one overlapping record is found, and otherwise "false".
            if (list.Count > 0)
            {
                return "true";
            }
            else
            {
                return "false";
            }
        }

        /// <summary>
        /// 获取税率设置列表
        /// </summary>  
        /// <returns></returns>  
        private string GetBool(DataTable Data)
        {
            DataRow dr = Data.Rows[0];


            int PageCount;
            int RecordCount;
            string sql = " AND ISNULL(IsDelete,0)=0 ";
            string Json = "";

            string viewTableName = "View_HSPR_TaxRateSetting_NEW_Filter";
            // Without a non-empty Type the method returns "false" and runs no query.
            if (dr.Table.Columns.Contains("Type") && !string.IsNullOrEmpty(dr["Type"].ToString()))
            {
                // The CommID filter is added only when the column exists and holds a value.
                switch (dr.Table.Columns.Contains("CommID"))
                {
                    case true:
                        if (!string.IsNullOrEmpty(dr["CommID"].ToString()))
                        {
                            sql += " AND CommID = '" + AppGlobal.StrToStr(dr["CommID"].ToString().Trim()) + "'";
                        }
                        break;
                }
                switch (dr.Table.Columns.Contains("CorpCostID"))
                {
                    case true:
                        if (!string.IsNullOrEmpty(dr["CorpCostID"].ToString()))
                        {
                            // Type decides how CorpCostID is read. GetEdit treats it as CorpCostID
                            // values, and GetAdd treats it as TaxRateSettingID values and also
                            // switches to the cost-item view. Any other Type treats it as CostID
                            // values, which are mapped to CorpCostID through TB_HSPR_CostItem.
                            if (dr["Type"].ToString().Trim() == "GetEdit")
                                sql += " AND CorpCostID in(" + SafeIdList(dr["CorpCostID"].ToString().Trim()) + ")";
                            else if (dr["Type"].ToString().Trim() == "GetAdd")
                                sql += " AND TaxRateSettingID in (" + SafeIdList(dr["CorpCostID"].ToString().Trim()) + ") ";
                            else
                                sql += " AND CorpCostID in( SELECT CorpCostID FROM TB_HSPR_CostItem WHERE  CostID IN ( " + SafeIdList(dr["CorpCostID"].ToString().Trim()) + "))";
                            if (dr["Type"].ToString().Trim() == "GetAdd")
                            {
                                viewTableName = "View_HSPR_CorpCostItem_NEW_Filter";
                            }
                        }
                        break;
                }

                // Page 1 with 10000 rows returns at most 10000 rows, as plain table JSON instead
                // of grid JSON.
                DataTable dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RecordCount, sql.ToString(), 1, 10000, "TaxRateSettingID", 0, viewTableName, "TaxRateSettingID").Tables[0];
                Json = JSONHelper.FromDataTable(dt);
            }
            else
            {
                Json = "false";
            }
            return Json;
        }

        /// <summary>
        /// 取实体
        /// </summary>
        /// <returns></returns>
        private string GetModel(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            int PageCount;
            int RecordCount;
            string sql = "";
            // Without a TaxRateSettingID the where text stays empty, so the query returns up to
            // 10000 settings.
            switch (dr.Table.Columns.Contains("TaxRateSettingID"))
            {
                case true:
                    if (!string.IsNullOrEmpty(dr["TaxRateSettingID"].ToString()))
                    {
                        sql += " AND TaxRateSettingID = '" + AppGlobal.StrToStr(dr["TaxRateSettingID"].ToString().Trim()) + "'";
                    }
                    break;
            }
            DataTable dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out RecordCount, sql.ToString(), 1, 10000, "TaxRateSettingID", 0, "View_HSPR_TaxRateSetting_Filter", "TaxRateSettingID").Tables[0];
            string Json = JSONHelper.FromDataTable(dt);
            return Json;
        }

        // 删除
        private string Delete(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string TaxRateIDs = dr["TaxRateSettingID"].ToString();
            // A comma-separated id list is handled one id at a time. Each record is loaded into
            // the shared Model, stamped with the login user and time, and updated with IsDelete 1,
            // so the rows stay in the table as soft-deleted.
            string[] RateIDs = TaxRateIDs.Split(',');
            for (int i = 0; i < RateIDs.Length; i++)
            {
                this.Model = this.Bll.GetModel(RateIDs[i]); ;
                this.Model.OperationUserCode = Bp.LoginUserCode;
                this.Model.OperationDate = DateTime.Now;
                this.Model.IsDelete = 1;
                Bll.Update(this.Model);
            }
            return "true";
        }

        // 审核
        private string TaxRateAudit(DataTable Data)
        {
            try
            {
                DataRow dr = Data.Rows[0];
                string IdList = "";
                // When the IdList or Flag column is missing, the values fall back to an empty list
                // and "0".
                string Flag = "0";
                if (Data.Columns.Contains("IdList"))
                {
                    IdList = dr["IdList"].ToString();
                }
                if (Data.Columns.Contains("Flag"))
                {
                    Flag = dr["Flag"].ToString();
                }
                string RetInfo = "true";

                DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
                SqlParameter[] parameters = {
                                            new SqlParameter("@Flag",SqlDbType.VarChar,50), //标记  0 审核，1 反审核
                                            new SqlParameter("@IdList",SqlDbType.VarChar,3999), // 审核ID列表
                                            new SqlParameter("@OperationUserCode",SqlDbType.VarChar,100), //操作人编码
		                                };
                parameters[0].Value = Flag;
                parameters[1].Value = IdList;
                parameters[2].Value = Bp.LoginUserCode;
                // The procedure runs on PubConstant.PrivateConnectionString with the flag, the id
                // list and the login user code, and any exception returns "false".
                DbHelperSQLP dp = new DbHelperSQLP(PubConstant.PrivateConnectionString);
                dp.RunProcedure("Proc_Hspr_TaxRateAudit", parameters, "RetDataSet");
                return "true";
            }
            catch (Exception ex)
            {
                return "false";
            }
        }

        /// <summary>
        /// 是否有费用科目 没有设置增值税
        /// </summary>
        /// <returns></returns>
        private string CheckNoSetTaxCost(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            var costids = dr["CostIDs"].ToString();


            using (var conn = new SqlConnection(Bp.LoginSQLConnStr))
            {
                // Proc_CheckCommissionCosts runs first for the login community and the CostIDs.
                // Any names it returns are joined with 、 and reported as missing income
                // extraction, and the tax check is then skipped.
                var hastSet = conn.Query<string>("exec Proc_CheckCommissionCosts @CommID=@CommID,@CostIDs=@CostIDs", new { CommID = Bp.LoginCommID, CostIDs = costids }).ToList();
                if (hastSet.Count > 0)
                {
                    return string.Join("、", hastSet) + ",未设置收入提取，请联系区域财务";
                }
                // Proc_CheckNoSetTaxCost runs only when the first check returns nothing. Any names
                // it returns are reported as lacking an audited tax rate setting; otherwise the
                // method returns "true".
                var noTaxSetting = conn.Query<string>("exec Proc_CheckNoSetTaxCost @CommID=@CommID,@CostIDs=@CostIDs", new { CommID = Bp.LoginCommID, CostIDs = costids }).ToList();
                if (noTaxSetting.Count > 0)
                {
                    return string.Join("、", noTaxSetting) + ",未设置增值税税率设置或者未审核，请联系区域财务";
                }
                return "true";
            }
        }
    }
}
