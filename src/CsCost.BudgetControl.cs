/*
 * Checks each payment line of a submitted row against the budget still left for its cost subject,
 * and reads back the planned budget figure. Both public entry points load the JSON list in the
 * row's "selected" column into a DataTable. They read one settings row from Tb_Budget_ControlModel
 * to pick the tax basis, the period (1 month, 2 quarter, 3 year) and the subject level. For each
 * line they split PayMonth into year and month and resolve the line's subject to the subject ids
 * at that level through a stored procedure. They then query the budget plan for that company,
 * those ids and that year. CheckBudgetSubjectMoney subtracts what the five helper methods sum from
 * approved views and returns a coded status string. Each helper creates its own SqlConnection from
 * Bp.LoginSQLConnStr.
 */
using System.Data;
using System.Data.SqlClient;
using System;
using ELBELIA.Model.Budget;
using System.Linq;
using Dapper;
namespace Libraries
{
    /// <summary>
    /// 科目表限值控制---默认不需要改动，用于服务器端业务逻辑控制
    /// </summary>
    public partial class CsCost : PubInfo
    {
        /// <summary>
        /// 预算科目金额检查
        /// </summary>
        /// <returns>返回检查结果字符串</returns>
        public string CheckBudgetSubjectMoney(DataRow Row)
        {
            // Returns a code: "D" when there are no lines, "C" when more than one plan row
            // matches, "B|name" when no budget figure is found, "A|name" when nothing is left,
            // "E|name|left" when the payment exceeds what is left, and otherwise "F|name|left" for
            // the last line checked. The first failing line ends the loop.
            IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr);
            DataTable dtDetail = new DataTable();
            string ReturnType = string.Empty;
            // When the column is absent or empty, dtDetail stays an empty table, so the method
            // returns "D".
            if (Row.Table.Columns.Contains("selected") && Row["selected"].ToString() != "")
            {
                dtDetail = JSONHelper.JsonToDataTable(Row["selected"].ToString());

            }
            if (dtDetail.Rows.Count > 0 && dtDetail != null)
            {

                string versionyear = string.Empty;
                string versionmonth = string.Empty;
                string[] strarr = null;
                string strSql = string.Empty;
                string PeriodState = string.Empty;
                string ProjectState = string.Empty;
                string CsLever = string.Empty;
                string BudgetSql = string.Empty;
                string BudgetState = string.Empty;
                double Ammount = 0;
                double BudgetPayMoney = 0;
                double FundAmount = 0;
                double GetReimbursementYear = 0;
                double GetReimbursement = 0;
                double GetAmortizationMoney = 0;

                #region 控制额度来源

                strSql = "SELECT * FROM dbo.Tb_Budget_ControlModel";
                // Expects exactly one settings row. SingleOrDefault throws if there are more, and
                // an empty table leaves cm null, so the next line throws.
                Tb_Budget_ControlModel cm = conn.Query<Tb_Budget_ControlModel>(strSql).SingleOrDefault();
                BudgetState = cm.BudgetState.ToString();
                PeriodState = cm.PeriodState.ToString();
                ProjectState = cm.ProjectState.ToString();

                #endregion

                for (int i = 0; i < dtDetail.Rows.Count; i++)
                {
                    // PayMonth must hold a year and a month separated by '-' or '/'. A value like
                    // "yyyy-MM" yields the year and "MM", and "yyyy/M/d" yields the year and "M".
                    // Without either separator, Split returns one element and strarr[1] throws.
                    if (dtDetail.Rows[i]["PayMonth"].ToString().Contains('-'))
                    {
                        strarr = dtDetail.Rows[i]["PayMonth"].ToString().Split('-');
                        versionyear = strarr[0];
                        versionmonth = strarr[1];
                    }
                    else
                    {
                        strarr = dtDetail.Rows[i]["PayMonth"].ToString().Split('/');
                        versionyear = strarr[0];
                        versionmonth = strarr[1];
                    }
                    #region  匹配预算项目
                    DynamicParameters dyPara = new DynamicParameters();
                    dyPara.Add("@tempCsId", dtDetail.Rows[i]["CsId"].ToString().Trim());
                    // The procedure returns rows with CsId and LevelCode for the line's subject;
                    // the code selects from these by level below.
                    IDataReader dr = conn.ExecuteReader("Proc_Tb_CM_CostSubjectParentId", dyPara, null, null, CommandType.StoredProcedure);
                    var tempDt = dr.ToDataSet().Tables[0];
                    dr.Dispose();
                    dr.Close();
                    // Picks the subject ids at the configured level. If none exist there, the loop
                    // walks down from ProjectState to 0 and keeps the first level that has rows.
                    // For example, with ProjectState 3, no level-3 row and one level-2 row, the
                    // level-2 ids are used.
                    DataRow[] rows = tempDt.Select("LevelCode = '" + ProjectState + "'");
                    string CsIds = "";
                    if (rows.Length < 1)
                    {
                        int ProjectStateInt = Convert.ToInt32(ProjectState);
                        for (int j = ProjectStateInt; j >= 0; j--)
                        {
                            rows = tempDt.Select("LevelCode = '" + j.ToString() + "'");
                            if (rows.Length != 0)
                            {
                                break;
                            }
                        }
                    }
                    // Joins the matched ids with commas and trims the trailing comma: ids "a" and
                    // "b" become "a,b".
                    for (int w = 0; w < rows.Length; w++)
                    {
                        CsIds = CsIds + rows[w]["CsId"].ToString() + ",";
                    }
                    CsIds = CsIds.Length > 0 ? CsIds.Substring(0, CsIds.Length - 1) : "";

                    #endregion
                    //月度
                    if (cm.PeriodState == 1)
                    {
                        // Monthly control reads the plan column that AppGlobal.GetMonthStr names
                        // for the pay month, from the detail rows joined to non-deleted plans.
                        BudgetSql = "select C." + AppGlobal.GetMonthStr(versionmonth) + @" AS BudgetPayMoney from Tb_Budget_Plan A 
                                LEFT OUTER JOIN Tb_Budget_PlanDetailTemp C ON A.PlanID = C.PlanID
                                WHERE ISNULL(A.IsDelete,0) = 0";
                        // CHARINDEX wraps both the program id and the id list in commas, so only
                        // whole ids match. For example, ",1," is not found in ",11,12,".
                        BudgetSql = BudgetSql + " AND A.BudgetCompany = @CostId  AND CHARINDEX(',' + CAST(C.BudgetProgram AS NVARCHAR(MAX)) + ',', ',' + @CsIds + ',')>0 AND A.BudgetYear = @BudgetYear ";
                    }
                    //季度
                    if (cm.PeriodState == 2)
                    {
                        // Quarterly control selects the expression GetMonth builds for the pay
                        // month, with the same joins and filters as the monthly case.
                        BudgetSql = "select " + GetMonth(versionmonth) + @"  AS BudgetPayMoney from Tb_Budget_Plan A 
                                LEFT OUTER JOIN Tb_Budget_PlanDetailTemp C ON A.PlanID = C.PlanID
                                WHERE ISNULL(A.IsDelete,0) = 0";
                        BudgetSql = BudgetSql + " AND A.BudgetCompany = @CostId  AND CHARINDEX(',' + CAST(C.BudgetProgram AS NVARCHAR(MAX)) + ',', ',' + @CsIds + ',')>0 AND A.BudgetYear = @BudgetYear ";
                    }
                    //年度
                    if (cm.PeriodState == 3)
                    {
                        // Yearly control always passes month "12", so the budget figure does not
                        // depend on the line's month.
                        BudgetSql = "select " + GetMonth("12") + @" AS BudgetPayMoney from Tb_Budget_Plan A 
                                LEFT OUTER JOIN Tb_Budget_PlanDetailTemp C ON A.PlanID = C.PlanID
                                WHERE ISNULL(A.IsDelete,0) = 0";
                        BudgetSql = BudgetSql + " AND A.BudgetCompany = @CostId  AND CHARINDEX(',' + CAST(C.BudgetProgram AS NVARCHAR(MAX)) + ',', ',' + @CsIds + ',')>0 AND A.BudgetYear = @BudgetYear ";
                    }

                    // The company, the id list and the year go in as parameters. Only the column
                    // expression is concatenated into the text.
                    IDataReader exebel = conn.ExecuteReader(BudgetSql, new { CostId = dtDetail.Rows[i]["CostId"].ToString().Trim(), CsIds = CsIds, BudgetYear = versionyear });
                    DataTable dtbel = exebel.ToDataSet().Tables[0];
                    exebel.Dispose();
                    exebel.Close();


                    #region 匹配多级项目
                    // More than one matching plan row means the subject ids hit several plan
                    // entries; the check stops with "C".
                    if (dtbel.Rows.Count > 1)
                    {
                        ReturnType = "C";
                        break;
                    }
                    #endregion
                    else if (dtbel.Rows.Count == 1 && dtbel.Rows[0]["BudgetPayMoney"] != null && dtbel.Rows[0]["BudgetPayMoney"] != DBNull.Value)
                    {
                        // A PayMonth longer than ten characters is treated as a full date-time and
                        // rewritten as "yyyy-MM". The helpers compare CONVERT(VARCHAR(7),PayMonth)
                        // with it, so it must be in this seven-character form.
                        string paymon = dtDetail.Rows[i]["PayMonth"].ToString();
                        if (paymon.Length > 10)
                        {
                            DateTime dtime = Convert.ToDateTime(paymon);
                            dtDetail.Rows[i]["PayMonth"] = dtime.ToString("yyyy-MM");
                        }
                        // Contract payments already in approval or approved, not counting the
                        // contract ChId if one is given.
                        Ammount = AmountOfContractPayable(dtDetail.Rows[i]["ChId"].ToString(), dtDetail.Rows[i]["CostId"].ToString(), dtDetail.Rows[i]["CsId"].ToString(), dtDetail.Rows[i]["PayMonth"].ToString(), PeriodState, versionyear);//在签付款金额
                        // Only the pay month's fund plan entries are counted, whatever the period
                        // setting.
                        FundAmount = FundPlanAmount(dtDetail.Rows[i]["CostId"].ToString(), dtDetail.Rows[i]["CsId"].ToString(), dtDetail.Rows[i]["PayMonth"].ToString());//资金计划金额
                        // Reimbursements from January through the pay month. Only the quarterly
                        // and yearly results use this figure.
                        GetReimbursementYear = ReimbursementPaymentAmount_Month1LastMonth(dtDetail.Rows[i]["CostId"].ToString(), dtDetail.Rows[i]["CsId"].ToString(), dtDetail.Rows[i]["PayMonth"].ToString(), versionyear, versionmonth);//报销结算金额
                        // Reimbursements of the pay month alone. Only the monthly result uses this
                        // figure.
                        GetReimbursement = ReimbursementPaymentAmount(dtDetail.Rows[i]["CostId"].ToString(), dtDetail.Rows[i]["CsId"].ToString(), dtDetail.Rows[i]["PayMonth"].ToString(), PeriodState, versionyear);//报销结算金额
                        GetAmortizationMoney = GetAmortizationMonty(dtDetail.Rows[i]["CostId"].ToString(), dtDetail.Rows[i]["CsId"].ToString(), dtDetail.Rows[i]["PayMonth"].ToString(), PeriodState, versionyear);//摊销金额
                        //不含税
                        if (BudgetState == "1")
                        {
                            Ammount = Math.Round(Convert.ToDouble(Ammount) / (1 + Convert.ToDouble(dtDetail.Rows[i]["Rate"]) / 100), 2);
                            FundAmount = Math.Round(Convert.ToDouble(FundAmount) / (1 + Convert.ToDouble(dtDetail.Rows[i]["Rate"]) / 100), 2);
                            GetReimbursementYear = Math.Round(Convert.ToDouble(GetReimbursementYear) / (1 + Convert.ToDouble(dtDetail.Rows[i]["Rate"]) / 100), 2);
                            GetReimbursement = Math.Round(Convert.ToDouble(GetReimbursement) / (1 + Convert.ToDouble(dtDetail.Rows[i]["Rate"]) / 100), 2);
                            GetAmortizationMoney = Math.Round(Convert.ToDouble(GetAmortizationMoney) / (1 + Convert.ToDouble(dtDetail.Rows[i]["Rate"]) / 100), 2);

                        }
                        double BudgetMoney = 0;
                        if (cm.PeriodState == 1)
                        {
                            // What is left = budget − contract − fund plan − monthly reimbursement
                            // − amortization. For example, 1000 − 300 − 100 − 200 − 50 = 350.
                            BudgetMoney = Math.Round((Convert.ToDouble(dtbel.Rows[0]["BudgetPayMoney"]) - (Ammount) - FundAmount - GetReimbursement - GetAmortizationMoney), 2);
                        }
                        //季度
                        if (cm.PeriodState == 2)
                        {
                            // Quarterly and yearly control subtract the reimbursement total from
                            // January through the pay month in place of the monthly figure.
                            BudgetMoney = Math.Round((Convert.ToDouble(dtbel.Rows[0]["BudgetPayMoney"]) - (Ammount) - GetReimbursementYear - FundAmount - GetAmortizationMoney), 2);
                        }
                        //年度
                        if (cm.PeriodState == 3)
                        {
                            // Same as the quarterly case; only the budget column chosen above
                            // differs.
                            BudgetMoney = Math.Round((Convert.ToDouble(dtbel.Rows[0]["BudgetPayMoney"]) - (Ammount) - GetReimbursementYear - FundAmount - GetAmortizationMoney), 2);
                        }
                        // This is tested before the payment comparison, so a negative remainder
                        // reports "A", not "E".
                        if (BudgetMoney <= 0)
                        {
                            ReturnType = "A|" + dtDetail.Rows[i]["CsName"].ToString();
                            break;
                        }
                        // With 350 left and PayMoney 400, the result is "E|name|350". A PayMoney
                        // of 350 or less passes.
                        if (BudgetMoney < Convert.ToDouble(dtDetail.Rows[i]["PayMoney"]))
                        {
                            ReturnType = "E|" + dtDetail.Rows[i]["CsName"].ToString() + "|" + BudgetMoney.ToString();
                            break;
                        }
                        // The loop continues after a passing line, so this value is kept only if
                        // every later line also passes.
                        ReturnType = "F|" + dtDetail.Rows[i]["CsName"].ToString() + "|" + BudgetMoney.ToString();
                    }
                    else
                    {
                        // Reached when no plan row matches or its budget column is DBNull.
                        ReturnType = "B|" + dtDetail.Rows[i]["CsName"].ToString();
                        break;
                    }
                }
            }
            else
            {
                ReturnType = "D";
            }
            return ReturnType;

        }
        /// <summary>
        /// Repeats the setup and budget lookup of CheckBudgetSubjectMoney but subtracts nothing. It
        /// returns the planned figure as a string, or "0.00". Each line overwrites the result, so
        /// the returned value belongs to the last line in the list.
        /// </summary>
        public string LoadBudgetPayMoney(DataRow Row)
        {
            IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr);
            DataTable dtDetail = new DataTable();
            string ReturnType = string.Empty;
            if (Row.Table.Columns.Contains("selected") && Row["selected"].ToString() != "")
            {
                dtDetail = JSONHelper.JsonToDataTable(Row["selected"].ToString());

            }
            if (dtDetail.Rows.Count > 0 && dtDetail != null)
            {

                string versionyear = string.Empty;
                string versionmonth = string.Empty;
                string[] strarr = null;
                string strSql = string.Empty;
                string PeriodState = string.Empty;
                string ProjectState = string.Empty;
                string BudgetState = string.Empty;
                string CsLever = string.Empty;
                string BudgetSql = string.Empty;
                #region 控制额度来源

                strSql = "SELECT * FROM dbo.Tb_Budget_ControlModel";
                // The same single-row settings requirement as in the check method applies here.
                Tb_Budget_ControlModel cm = conn.Query<Tb_Budget_ControlModel>(strSql).SingleOrDefault();
                BudgetState = cm.BudgetState.ToString();
                PeriodState = cm.PeriodState.ToString();
                ProjectState = cm.ProjectState.ToString();

                #endregion
                for (int i = 0; i < dtDetail.Rows.Count; i++)
                {
                    // The same PayMonth format rule applies: a '-' or '/' separator is required,
                    // or strarr[1] throws.
                    if (dtDetail.Rows[i]["PayMonth"].ToString().Contains('-'))
                    {
                        strarr = dtDetail.Rows[i]["PayMonth"].ToString().Split('-');
                        versionyear = strarr[0];
                        versionmonth = strarr[1];
                    }
                    else
                    {
                        strarr = dtDetail.Rows[i]["PayMonth"].ToString().Split('/');
                        versionyear = strarr[0];
                        versionmonth = strarr[1];
                    }
                    #region  匹配预算项目
                    DynamicParameters dyPara = new DynamicParameters();
                    dyPara.Add("@tempCsId", dtDetail.Rows[i]["CsId"].ToString().Trim());
                    IDataReader dr = conn.ExecuteReader("Proc_Tb_CM_CostSubjectParentId", dyPara, null, null, CommandType.StoredProcedure);
                    var tempDt = dr.ToDataSet().Tables[0];
                    dr.Dispose();
                    dr.Close();
                    // The same level fallback as in the check method: the nearest lower level that
                    // has subject ids is used.
                    DataRow[] rows = tempDt.Select("LevelCode = '" + ProjectState + "'");
                    string CsIds = "";
                    if (rows.Length < 1)
                    {
                        int ProjectStateInt = Convert.ToInt32(ProjectState);
                        for (int j = ProjectStateInt; j >= 0; j--)
                        {
                            rows = tempDt.Select("LevelCode = '" + j.ToString() + "'");
                            if (rows.Length != 0)
                            {
                                break;
                            }
                        }
                    }
                    for (int w = 0; w < rows.Length; w++)
                    {
                        CsIds = CsIds + rows[w]["CsId"].ToString() + ",";
                    }
                    CsIds = CsIds.Length > 0 ? CsIds.Substring(0, CsIds.Length - 1) : "";

                    #endregion
                    //月度
                    if (cm.PeriodState == 1)
                    {
                        BudgetSql = "select C." + AppGlobal.GetMonthStr(versionmonth) + @" AS BudgetPayMoney from Tb_Budget_Plan A 
                                LEFT OUTER JOIN Tb_Budget_PlanDetailTemp C ON A.PlanID = C.PlanID
                                WHERE ISNULL(A.IsDelete,0) = 0";
                        BudgetSql = BudgetSql + " AND A.BudgetCompany = @CostId  AND CHARINDEX(',' + CAST(C.BudgetProgram AS NVARCHAR(MAX)) + ',', ',' + @CsIds + ',')>0 AND A.BudgetYear = @BudgetYear ";
                    }
                    //季度
                    if (cm.PeriodState == 2)
                    {
                        BudgetSql = "select " + GetMonth(versionmonth) + @"  AS BudgetPayMoney from Tb_Budget_Plan A 
                                LEFT OUTER JOIN Tb_Budget_PlanDetailTemp C ON A.PlanID = C.PlanID
                                WHERE ISNULL(A.IsDelete,0) = 0";
                        BudgetSql = BudgetSql + " AND A.BudgetCompany = @CostId  AND CHARINDEX(',' + CAST(C.BudgetProgram AS NVARCHAR(MAX)) + ',', ',' + @CsIds + ',')>0 AND A.BudgetYear = @BudgetYear ";
                    }
                    //年度
                    if (cm.PeriodState == 3)
                    {
                        BudgetSql = "select " + GetMonth("12") + @" AS BudgetPayMoney from Tb_Budget_Plan A 
                                LEFT OUTER JOIN Tb_Budget_PlanDetailTemp C ON A.PlanID = C.PlanID
                                WHERE ISNULL(A.IsDelete,0) = 0";
                        BudgetSql = BudgetSql + " AND A.BudgetCompany = @CostId  AND CHARINDEX(',' + CAST(C.BudgetProgram AS NVARCHAR(MAX)) + ',', ',' + @CsIds + ',')>0 AND A.BudgetYear = @BudgetYear ";
                    }

                    // The query is built the same way as in the check method, so both methods read
                    // the same budget cell for a line.
                    IDataReader exebel = conn.ExecuteReader(BudgetSql, new { CostId = dtDetail.Rows[i]["CostId"].ToString().Trim(), CsIds = CsIds, BudgetYear = versionyear });
                    DataTable dtbel = exebel.ToDataSet().Tables[0];
                    exebel.Dispose();
                    exebel.Close();
                    // A DataRow field holding DBNull is not null, so a DBNull budget passes this
                    // test and its ToString() returns an empty string, not "0.00". When several
                    // plan rows match, only the first is read.
                    if (dtbel.Rows.Count > 0 && dtbel.Rows[0]["BudgetPayMoney"] != null)
                    {
                        ReturnType = dtbel.Rows[0]["BudgetPayMoney"].ToString();
                    }
                    else
                    {
                        ReturnType = "0.00";
                    }
                }
            }
            else
            {
                // Returned when the row has no "selected" lines.
                ReturnType = "0.00";
            }
            return ReturnType;

        }
        /// <summary>
        /// 在签付款金额
        /// </summary>
        public double AmountOfContractPayable(string ChId, string CostId, string CsId, string PayMonth, string PeriodState, string Year)
        {
            // The period filter depends on PeriodState. Any value other than "1", "2" or "3" adds
            // no date filter at all.
            string PayMonthSql = "";
            if (PeriodState == "1")
            {
                // Monthly: the first seven characters of PayMonth must equal @PayMonth, which
                // therefore has to be in "yyyy-MM" form.
                PayMonthSql = " AND CONVERT(VARCHAR(7),PayMonth) = @PayMonth ";
            }
            if (PeriodState == "2")
            {
                // Quarterly: from January 1 of @Year through the last day of the pay month.
                // DATEADD moves the month's first day forward one month and subtracting 1 steps
                // back a day; for month 05 that gives the 31st of May.
                PayMonthSql = " AND CONVERT(VARCHAR(100),PayMonth+'-01',23) BETWEEN CONVERT(VARCHAR(100),@Year + '-01-01',23) AND CONVERT(VARCHAR(100),DATEADD(mm,1,CONVERT(DATETIME,@PayMonth + '-01'))-1,23)";
            }
            if (PeriodState == "3")
            {
                // Yearly: any PayMonth whose text contains the year string.
                PayMonthSql = " AND PayMonth like '%' + @Year + '%' ";
            }
            if (ChId != "")
            {
                // Rows of the given contract ChId are left out of the sum. An empty ChId keeps all
                // rows.
                PayMonthSql = PayMonthSql + " AND ChId <> @ChId ";
            }
            IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr);
            // Only open, not past-due contract payments with one of the two listed statuses are
            // summed for the company and subject.
            string sql = @"SELECT SUM(PayMoney) AS PayMoney FROM View_CM_AmountOfContractPayable 
                           WHERE ISNULL(IsEnd,0)=0 AND ISNULL(IsPastDue,0)=0 
                           AND CostId=@CostId  AND CsId=@CsId  AND Statue IN ('审核中','已审核') " + PayMonthSql;

            IDataReader dr = conn.ExecuteReader(sql, new { ChId = ChId, CostId = CostId, CsId = CsId, PayMonth = PayMonth, Year = Year });
            DataTable dt = dr.ToDataSet().Tables[0];
            if (dt.Rows.Count > 0)
            {
                dr.Dispose();
                dr.Close();
                return dt.Rows[0]["PayMoney"].ToString() == "" ? 0 : Convert.ToDouble(dt.Rows[0]["PayMoney"]);
            }
            else
            {
                dr.Dispose();
                dr.Close();
                return 0;
            }
        }
        /// <summary>
        /// 资金计划金额
        /// </summary>
        public double FundPlanAmount(string CostId, string CsId, string PayMonth)
        {
            IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr);

            // Counts only fund plan entries with no CId for the exact pay month, in one of the two
            // listed statuses.
            string sql = @"SELECT SUM(DeclareMoney) AS DeclareMoney FROM View_CM_FundPlanAmount 
                           WHERE CostId=@CostId  AND CsId=@CsId AND ISNULL(CId,'')=''  AND Statue IN ('审核中','已审核') AND CONVERT(VARCHAR(7),PayMonth) = @PayMonth ";
            IDataReader dr = conn.ExecuteReader(sql, new { CostId = CostId, CsId = CsId, PayMonth = PayMonth });
            DataTable dt = dr.ToDataSet().Tables[0];
            if (dt.Rows.Count > 0)
            {
                dr.Dispose();
                dr.Close();
                // A NULL sum gives an empty string here, and the method returns 0.
                return dt.Rows[0]["DeclareMoney"].ToString() == "" ? 0 : Convert.ToDouble(dt.Rows[0]["DeclareMoney"]);
            }
            else
            {
                dr.Dispose();
                dr.Close();
                return 0;
            }
        }

        /// <summary>
        /// 报销结算金额
        /// </summary>
        public double ReimbursementPaymentAmount_Month1LastMonth(string CostId, string CsId, string PayMonth, string Year, string Month)
        {
            string PayMonthSql = "";
            //年度是月度报销
            if (Month == "01" || Month == "1")
            {
                // For January, the year-to-date range is just the pay month itself, so an exact
                // month match is used.
                PayMonthSql = " AND CONVERT(VARCHAR(7),PayMonth) = @PayMonth ";
            }
            else
            {
                // Other months: from January 1 of @Year through the last day of the pay month.
                // Unlike the contract filter, PayMonth is converted as it stands, with no "-01"
                // appended.
                PayMonthSql = " AND CONVERT(VARCHAR(100),PayMonth,23) BETWEEN CONVERT(VARCHAR(100),@Year + '-01-01',23) AND CONVERT(VARCHAR(100),DATEADD(mm, 1, CONVERT(DATETIME, @PayMonth + '-01')) - 1,23)";

            }

            IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr);

            // Counts reimbursements with no CId in one of the two listed statuses; a NULL sum
            // returns 0.
            string sql = @"SELECT SUM(ActualPayment) AS ActualPayment FROM View_CM_ReimbursementPaymentAmount 
                           WHERE CostId=@CostId  AND CsId=@CsId AND ISNULL(CId,'')=''  AND Statue IN ('审核中','已审核')" + PayMonthSql;
            IDataReader dr = conn.ExecuteReader(sql, new { CostId = CostId, CsId = CsId, PayMonth = PayMonth, Year = Year });
            DataTable dt = dr.ToDataSet().Tables[0];
            if (dt.Rows.Count > 0)
            {
                dr.Dispose();
                dr.Close();
                return dt.Rows[0]["ActualPayment"].ToString() == "" ? 0 : Convert.ToDouble(dt.Rows[0]["ActualPayment"]);
            }
            else
            {
                dr.Dispose();
                dr.Close();
                return 0;
            }
        }
        /// <summary>
        /// 报销结算金额
        /// </summary>
        public double ReimbursementPaymentAmount(string CostId, string CsId, string PayMonth, string PeriodState, string Year)
        {
            //报销结算金额
            IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr);

            // Exact pay-month match only, and rows that carry a CId or a PlanId are excluded.
            // PeriodState and Year are not used in the query.
            string sql = @"SELECT SUM(ActualPayment) AS ActualPayment FROM View_CM_ReimbursementPaymentAmount 
                           WHERE CostId=@CostId  AND CsId=@CsId AND ISNULL(CId,'')='' AND ISNULL(PlanId,'')=''  AND Statue IN ('审核中','已审核') AND CONVERT(VARCHAR(7),PayMonth) = @PayMonth ";
            IDataReader dr = conn.ExecuteReader(sql, new { CostId = CostId, CsId = CsId, PayMonth = PayMonth });
            DataTable dt = dr.ToDataSet().Tables[0];
            if (dt.Rows.Count > 0)
            {
                dr.Dispose();
                dr.Close();
                return dt.Rows[0]["ActualPayment"].ToString() == "" ? 0 : Convert.ToDouble(dt.Rows[0]["ActualPayment"]);
            }
            else
            {
                dr.Dispose();
                dr.Close();
                return 0;
            }
        }
        /// <summary>
        ///摊销金额
        /// </summary>
        public double GetAmortizationMonty(string CostId, string CsId, string PayMonth, string PeriodState, string Year)
        {
            // Uses the same three period filters as AmountOfContractPayable, but there is no ChId
            // exclusion.
            string PayMonthSql = "";
            if (PeriodState == "1")
            {
                PayMonthSql = " AND CONVERT(VARCHAR(7),PayMonth) = @PayMonth ";
            }
            if (PeriodState == "2")
            {
                PayMonthSql = " AND CONVERT(VARCHAR(100),PayMonth+'-01',23) BETWEEN CONVERT(VARCHAR(100),@Year + '-01-01',23) AND CONVERT(VARCHAR(100),DATEADD(mm,1,CONVERT(DATETIME,@PayMonth + '-01'))-1,23)";
            }
            if (PeriodState == "3")
            {
                PayMonthSql = " AND PayMonth like '%' + @Year + '%' ";
            }

            IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr);
            // There is no IsEnd or past-due filter here; only company, subject, status and period
            // restrict the sum.
            string sql = @"SELECT SUM(PayMoney) AS PayMoney FROM View_CM_AmortizationMoney 
                           WHERE CostId=@CostId  AND CsId=@CsId  AND Statue IN ('审核中','已审核') " + PayMonthSql;

            IDataReader dr = conn.ExecuteReader(sql, new { CostId = CostId, CsId = CsId, PayMonth = PayMonth, Year = Year });
            DataTable dt = dr.ToDataSet().Tables[0];
            if (dt.Rows.Count > 0)
            {
                dr.Dispose();
                dr.Close();
                // A NULL sum, meaning no matching amortization rows, is returned as 0.
                return dt.Rows[0]["PayMoney"].ToString() == "" ? 0 : Convert.ToDouble(dt.Rows[0]["PayMoney"]);
            }
            else
            {
                dr.Dispose();
                dr.Close();
                return 0;
            }
        }

    }
}
