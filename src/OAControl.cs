/*
 * Routes office-workflow requests by an operation name to handlers that either page through a
 * filtered list of one document kind or delete one document together with its workflow entry.
 * Operate matches the name, calls the private handler with the request table and returns that
 * handler's string: grid JSON for the searches, plain table JSON for the two pending-work lists,
 * or the literal "true" for deletes. Every handler reads its parameters from the first row of the
 * table, so a caller must send one row whose column names match the ones each handler reads.
 * Searches build a text condition of AND clauses from the non-empty columns and pass it, with page
 * values, to BaseGetData.GetList over a view for that kind. Deletes remove the document record
 * first and its workflow entry second. Both kinds of handler reach the database through the
 * connection string of the Bp page object.
 */
using System;
using System.Globalization;
using System.Web;
using System.Web.Script.Serialization;
using System.Data;
using Common;
using System.Data.SqlClient;
using BusinessRule;
using System.Security.Cryptography;

namespace Libraries
{
    /// <summary>
    /// Overrides the PubInfo entry point Operate and keeps no state of its own apart from the Bp
    /// page object. Each call therefore depends only on the row it is given and on the login values
    /// Bp returns at the moment they are read.
    /// </summary>
    public class OAControl : PubInfo
    {
         /// <summary>
         /// OpType is matched by a C# string switch, which compares exactly and is case-sensitive.
         /// A name with no matching case, including one that differs only in letter case, leaves
         /// Result at its starting value, so the caller gets an empty string rather than an error.
         /// Exceptions thrown by a handler are not caught here and reach the caller unchanged.
         /// </summary>
         public override string Operate(string OpType, DataTable Data)
        {
            var Result = "";
            // Rows[0] is indexed before the switch, so an empty Data table throws
            // IndexOutOfRangeException whatever OpType is, and no handler runs.
            DataRow dr1 = Data.Rows[0];
            DataSet DataTableStore = new DataSet();
            // Fourteen document kinds have a search case paired with a delete case. Five further
            // delete cases, from DocumentApprovalDelete to JobConnectionDelete, have no search
            // case here. WaitWork and WaitWorked return unpaged lists instead.
            switch (OpType)
            {
                case "OfficeDocumentSearch":
                    Result = OfficeDocumentSearch(Data);
                    break;
                case "OfficeDocumentDelete":
                    Result = OfficeDocumentDelete(Data);
                    break;
                // The key is spelled OfficiaConference here and in both handler names. A client
                // must send exactly that spelling; any other spelling falls through to the empty
                // result.
                case "OfficiaConferenceSearch":
                    Result = OfficiaConferenceSearch(Data);
                    break;
                case "OfficiaConferenceDelete":
                    Result = OfficiaConferenceDelete(Data);
                    break;
                case "SendCarSearch":
                    Result = SendCarSearch(Data);
                    break;
                case "SendCarDelete":
                    Result = SendCarDelete(Data);
                    break;
                case "BuyPlanCheckSearch":
                    Result = BuyPlanCheckSearch(Data);
                    break;
                case "BuyPlanCheckDelete":
                    Result = BuyPlanCheckDelete(Data);
                    break;
                case "MaterialBuyPlanSearch":
                    Result = MaterialBuyPlanSearch(Data);
                    break;
                case "MaterialBuyPlanDelete":
                    Result = MaterialBuyPlanDelete(Data);
                    break;
                case "ContractSearch":
                    Result = ContractSearch(Data);
                    break;
                case "ContractDelete":
                    Result = ContractDelete(Data);
                    break;
                case "ReimbursementSearch":
                    Result = ReimbursementSearch(Data);
                    break;
                case "ReimbursementDelete":
                    Result = ReimbursementDelete(Data);
                    break;
                case "BorrowerMoneySearch":
                    Result = BorrowerMoneySearch(Data);
                    break;
                case "BorrowerMoneyDelete":
                    Result = BorrowerMoneyDelete(Data);
                    break;
                case "InsuranceCheckSearch":
                    Result = InsuranceCheckSearch(Data);
                    break;
                case "InsuranceCheckDelete":
                    Result = InsuranceCheckDelete(Data);
                    break;
                case "AskForLeaveSearch":
                    Result = AskForLeaveSearch(Data);
                    break;
                case "AskForLeaveDelete":
                    Result = AskForLeaveDelete(Data);
                    break;
                case "WorkContactSearch":
                    Result = WorkContactSearch(Data);
                    break;
                case "WorkContactDelete":
                    Result = WorkContactDelete(Data);
                    break;
                case "WorkContactReportSearch":
                    Result = WorkContactReportSearch(Data);
                    break;
                case "WorkContactReportDelete":
                    Result = WorkContactReportDelete(Data);
                    break;
                // The search key carries a Table suffix that the matching delete key two cases
                // below does not, so each key must be sent exactly as written here.
                case "FixedAssetsLossTableSearch":
                    Result = FixedAssetsLossTableSearch(Data);
                    break;
                case "FixedAssetsLossDelete":
                    Result = FixedAssetsLossDelete(Data);
                    break;
                // Both pending-work cases use the logged-in user's code from Bp rather than any
                // column in the row, so one request cannot list another user's items through these
                // keys.
                case "WaitWork":
                    Result = WaitWork(Data);
                    break;
                case "WaitWorked":
                    Result = WaitWorked(Data);
                    break;
                case "BussSearch":
                    Result = BussSearch(Data);
                    break;
                case "BussDelete":
                    Result = BussDelete(Data);
                    break;
                case "DocumentApprovalDelete":
                    Result = DocumentApprovalDelete(Data);
                    break;
                case "IncomingDocumentDelete":
                    Result = IncomingDocumentDelete(Data);
                    break;
                case "MeetingReservationDelete":
                    Result = MeetingReservationDelete(Data);
                    break;
                case "WorkReportTTDelete":
                    Result = WorkReportTTDelete(Data);
                    break;
                case "JobConnectionDelete":
                    Result = JobConnectionDelete(Data);
                    break;
               
            }
            // Result is only the chosen handler's return value, or the empty string when no case
            // matched. Nothing here wraps, validates or logs it.
            return Result;
        }

        /// <summary>
        /// Created once for each OAControl instance, before any handler runs. Handlers read
        /// LoginSQLConnStr from it, and the two pending-work handlers also read LoginUserCode. Both
        /// values are whatever BasePage returns for them when a handler reads them.
        /// </summary>
        BasePage Bp = new BasePage();

        /// <summary>
        /// Turns a user-typed bound into a numeric literal that is placed in the SQL text without
        /// quotes. Parsing uses NumberStyles.Number with the invariant culture: surrounding spaces,
        /// a leading or trailing sign, a decimal point and comma group separators are accepted, but
        /// currency symbols, exponents and decimal commas are not. For example " -3 " gives "-3",
        /// and "1,250.50" gives "1250.50", because decimal keeps the scale it was parsed with.
        /// </summary>
        private static string SqlNum(string value)
        {
            decimal number;
            if (decimal.TryParse(value, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
            {
                return number.ToString(CultureInfo.InvariantCulture);
            }
            // Text that does not parse, such as "12abc" or "1e3", produces the keyword NULL. A
            // clause like "WorkDays >=NULL" compares against null, which under standard SQL null
            // comparison holds for no row, so an unparsable bound empties the result rather than
            // being skipped.
            return "NULL";
        }

        //待办工作
        private string WaitWorked(DataTable Data)
        {
            // Calls OAPublicWork_GetWaitWorkListHaveNew_Filter with the login user code, then Key,
            // OAType, StartDate, EndDate and DepCode, each passed through AppGlobal.ChkStr, in
            // that order. All five columns must exist in the row, or the DataRow name indexer
            // throws ArgumentException. A DBNull cell turns into an empty string through ToString.
            DataRow dr1 = Data.Rows[0];
            DataTable DataTableStore = new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_GetWaitWorkListHaveNew_Filter(Bp.LoginUserCode, AppGlobal.ChkStr(dr1["Key"].ToString()), AppGlobal.ChkStr(dr1["OAType"].ToString()), AppGlobal.ChkStr(dr1["StartDate"].ToString()), AppGlobal.ChkStr(dr1["EndDate"].ToString()),AppGlobal.ChkStr(dr1["DepCode"].ToString()));
            // No page or rows columns are read here. The whole table returned by the workflow call
            // is serialized with FromDataTable instead of the grid serializer the searches use.
            string result = JSONHelper.FromDataTable(DataTableStore);
            return result;
        }
        //待办工作
        private string WaitWork(DataTable Data)
        {
            // Differs from WaitWorked in column set and argument order: Type comes before Key,
            // OAType and DepCode are absent, and the call goes to
            // OAPublicWork_GetWaitWorkListNew_Filter. Swapping the first two filter arguments
            // would send the type value as the search key.
            DataRow dr1 = Data.Rows[0];
            DataTable DataTableStore = new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_GetWaitWorkListNew_Filter(Bp.LoginUserCode, AppGlobal.ChkStr(dr1["Type"].ToString()), AppGlobal.ChkStr(dr1["Key"].ToString()), AppGlobal.ChkStr(dr1["StartDate"].ToString()), AppGlobal.ChkStr(dr1["EndDate"].ToString()));
            string result = JSONHelper.FromDataTable(DataTableStore);
            return result;
        }
        #region 办公管理
        /// <summary>
        /// Unlike the other delete handlers, the document record is removed through the
        /// Bll_Tb_WorkFlow_BussList business object, not through TWOAWorkFlow. The workflow entry
        /// is then removed with the code "0015". InfoId is converted separately for each step with
        /// AppGlobal.StrToInt, so both steps get the same number for the same input.
        /// </summary>
        private string BussDelete(DataTable Data)
        {
            DataRow dr1 = Data.Rows[0];
            HM.BLL.WorkFlow.Bll_Tb_WorkFlow_BussList bll = new HM.BLL.WorkFlow.Bll_Tb_WorkFlow_BussList();
            //1.删除
            bll.Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()), "0015");
            // The literal "true" is returned whenever both calls finish without throwing. A
            // missing id or an id that matches nothing is not reported; only exceptions reach the
            // caller.
            return "true";
        }
        /// <summary>
        /// Builds an SQL condition from the row's filter columns, then pages
        /// view_OAPublicWork_Busslist_Filter. This handler passes Id as the view's key column,
        /// while every other search here passes InfoId.
        /// </summary>
        private string BussSearch(DataTable Data)
        {
            DataRow dr1 = Data.Rows[0];
            // Each fragment starts with " AND ", so the finished string is a chain of conjuncts
            // placed after an existing condition. Because they are all joined by AND, the order of
            // the if-blocks changes only the text, not which rows match.
            string subsql = "";
            // The flow-type id is compared for exact equality inside quotes. Most text fields
            // below use substring LIKE patterns instead.
            if (dr1["WorkFlowTypeId"].ToString() != "")
            {
                subsql += " AND Tb_WorkFlow_FlowSort_InfoId = '" + AppGlobal.ChkStr(dr1["WorkFlowTypeId"].ToString()) + "'";
            }
            // This clause is added with no check. With an empty UserName the pattern becomes '%%',
            // which matches any non-null LoginName but still drops rows whose LoginName is NULL.
            // When UserName is given, the block further down adds the same condition again in
            // parentheses; repeating an AND condition does not change which rows match.
            subsql += " AND LoginName LIKE '%" + AppGlobal.ChkStr(dr1["UserName"].ToString()) + "%'";
            if (dr1["CheckStartDate"].ToString() != "")
            {
                // Date bounds are inserted as quoted text, so the database decides how
                // WorkStartDate compares with them. Both ends are inclusive, and each one applies
                // on its own when the other is blank.
                subsql += " AND WorkStartDate >= '" + AppGlobal.ChkStr(dr1["CheckStartDate"].ToString()) + "'";
            }
            if (dr1["CheckEndDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate <= '" + AppGlobal.ChkStr(dr1["CheckEndDate"].ToString()) + "'";
            }
            if (dr1["TitleName"].ToString() != "")
            {
                subsql += " AND (TitleName LIKE  '%" + AppGlobal.ChkStr(dr1["TitleName"].ToString()) + "%')";
            }
            if (dr1["UserName"].ToString() != "")
            {
                subsql += " AND (LoginName LIKE  '%" + AppGlobal.ChkStr(dr1["UserName"].ToString()) + "%')";
            }
            if (dr1["DepName"].ToString() != "")
            {
                subsql += " AND (DepName LIKE  '%" + AppGlobal.ChkStr(dr1["DepName"].ToString()) + "%')";
            }
            if (dr1["Description"].ToString() != "")
            {
                subsql += " AND ( Description like '%" + AppGlobal.ChkStr(dr1["Description"].ToString()) + "%')";
            }
            if (dr1["BType"].ToString() != "")
            {
                subsql += " AND ( BType like '%" + AppGlobal.ChkStr(dr1["BType"].ToString()) + "%')";
            }
            if (dr1["SWorkDays"].ToString() != "")
            {
                // SWorkDays "3" with EWorkDays "7" adds " AND WorkDays >=3 AND WorkDays <=7".
                // Numeric bounds go through SqlNum rather than ChkStr because they are written
                // without quotes.
                subsql += " AND WorkDays >=" + SqlNum(dr1["SWorkDays"].ToString());
            }
            if (dr1["EWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays <=" + SqlNum(dr1["EWorkDays"].ToString());
            }
            if (dr1["CompleteName"].ToString() != "")
            {
                // CompleteName must equal the stored IsComplete text exactly; no LIKE widening
                // applies to this filter.
                subsql += " AND IsComplete ='" + AppGlobal.ChkStr(dr1["CompleteName"].ToString()) + "'";
            }
            // The finished condition is also assigned to LoginExcelSQL on a new BasePage instance,
            // separate from the Bp field, before the query runs. subsql is already a string, so
            // ToString returns the same text.
            new BasePage().LoginExcelSQL = subsql.ToString();
            int total, totalpage;
            DataSet DataTableStore = new DataSet();
            // GetList receives the connection string, the condition, the page number and page size
            // from the row, the column list "IsComplete,WorkStartDate", the fixed value 1, the
            // view name and its key column. A missing page or rows column throws
            // ArgumentException. A blank rows string makes Convert.ToInt32 throw FormatException,
            // and a DBNull page throws InvalidCastException.
            DataTableStore = BaseGetData.GetList(Bp.LoginSQLConnStr, out total, out totalpage, subsql.ToString(), Convert.ToInt32(dr1["page"]), Convert.ToInt32(dr1["rows"].ToString()), "IsComplete,WorkStartDate", 1, "view_OAPublicWork_Busslist_Filter", "Id");
            // The DataSet from GetList is serialized with JSONHelper.ToEasyUiGrid, the output
            // format shared by every search handler in this class.
            string result = JSONHelper.ToEasyUiGrid(DataTableStore);
            return result;
        }
        #endregion

        #region 固定资产报损单
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FixedAssetsLossDelete(DataTable Data)
        {
            // The asset-loss record goes first, through OAPublicWork_FixedAssetsLossTable_Delete,
            // then the workflow entry with code "0013". If the first call throws, the second is
            // never reached and the workflow entry stays in place.
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_FixedAssetsLossTable_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()),"0013");
            return "true";
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string FixedAssetsLossTableSearch(DataTable Data)
        {
            // The LossAssets input is matched against the view's Title column, so the form field
            // name and the column it filters differ. LossDepart, a LossDate range and a LossMoney
            // range complete the filters specific to this kind.
            DataRow dr1 = Data.Rows[0];
            string subsql = "";
            if (dr1["WorkFlowTypeId"].ToString() != "")
            {
                subsql += " AND Tb_WorkFlow_FlowSort_InfoId = '" + AppGlobal.ChkStr(dr1["WorkFlowTypeId"].ToString()) + "'";
            }
            subsql += " AND LoginName LIKE '%" + AppGlobal.ChkStr(dr1["UserName"].ToString()) + "%'";
            if (dr1["CheckStartDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate >= '" + AppGlobal.ChkStr(dr1["CheckStartDate"].ToString()) + "'";
            }
            if (dr1["CheckEndDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate <= '" + AppGlobal.ChkStr(dr1["CheckEndDate"].ToString()) + "'";
            }
            if (dr1["LossAssets"].ToString() != "")
            {
                subsql += " AND ( Title LIKE '%" + AppGlobal.ChkStr(dr1["LossAssets"].ToString()) + "%')";
            }
            if (dr1["LossDepart"].ToString() != "")
            {
                subsql += " AND ( LossDepart LIKE '%" + AppGlobal.ChkStr(dr1["LossDepart"].ToString()) + "%')";
            }
            if (dr1["SLossDate"].ToString() != "")
            {
                subsql += " AND LossDate >= '" + AppGlobal.ChkStr(dr1["SLossDate"].ToString()) + "'";
            }
              if (dr1["ELossDate"].ToString() != "")
            {
                subsql += " AND LossDate <= '" + AppGlobal.ChkStr(dr1["ELossDate"].ToString()) + "'";
            }
            // SLossMoney "100" with ELossMoney blank adds only " AND LossMoney >=100". Either end
            // of the range can be left open.
            if (dr1["SLossMoney"].ToString() != "")
            {
                subsql += " AND LossMoney >=" + SqlNum(dr1["SLossMoney"].ToString());
            }
            if (dr1["ELossMoney"].ToString() != "")
            {
                subsql += " AND LossMoney <=" + SqlNum(dr1["ELossMoney"].ToString());
            }
            if (dr1["SWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays >=" + SqlNum(dr1["SWorkDays"].ToString());
            }
            if (dr1["EWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays <=" + SqlNum(dr1["EWorkDays"].ToString());
            }
            if (dr1["CompleteName"].ToString() != "")
            {
                subsql += " AND IsComplete ='" + AppGlobal.ChkStr(dr1["CompleteName"].ToString()) + "'";
            }
            new BasePage().LoginExcelSQL = subsql.ToString();
            int total, totalpage;
            DataSet DataTableStore = new DataSet();
            // Pages View_OAPublicWork_FixedAssetsLossTable_Filter keyed on InfoId, using the row's
            // page and rows values.
            DataTableStore = BaseGetData.GetList(Bp.LoginSQLConnStr, out total, out totalpage, subsql.ToString(), Convert.ToInt32(dr1["page"]), Convert.ToInt32(dr1["rows"].ToString()), "IsComplete,WorkStartDate", 1, "View_OAPublicWork_FixedAssetsLossTable_Filter", "InfoId");
            string result = JSONHelper.ToEasyUiGrid(DataTableStore);
            return result;
        }
        #endregion

        #region 工作汇报
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string WorkContactReportDelete(DataTable Data)
        {
            // Removes the report through OAPublicWork_WorkReport_Delete and then its workflow
            // entry with code "0010". The same InfoId integer identifies the row in both steps.
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_WorkReport_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()), "0010");
            return "true";
        }
        /// <summary>
        /// 工作汇报查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string WorkContactReportSearch(DataTable Data)
        {
            // On top of the shared flow-type, login-name, check-date, work-days and completion
            // filters, this adds Title, UseDepart and UseUser substring filters and an inclusive
            // ReportDate range.
            DataRow dr1 = Data.Rows[0];
            string subsql = "";
            if (dr1["WorkFlowTypeId"].ToString() != "")
            {
                subsql += " AND Tb_WorkFlow_FlowSort_InfoId = '" + AppGlobal.ChkStr(dr1["WorkFlowTypeId"].ToString()) + "'";
            }
            subsql += " AND LoginName LIKE '%" + AppGlobal.ChkStr(dr1["UserName"].ToString()) + "%'";
            if (dr1["CheckStartDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate >= '" + AppGlobal.ChkStr(dr1["CheckStartDate"].ToString()) + "'";
            }
            if (dr1["CheckEndDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate <= '" + AppGlobal.ChkStr(dr1["CheckEndDate"].ToString()) + "'";
            }
            if (dr1["Title"].ToString() != "")
            {
                subsql += " AND ( Title LIKE '%" + AppGlobal.ChkStr(dr1["Title"].ToString()) + "%')";
            }
            if (dr1["UseDepart"].ToString() != "")
            {
                subsql += " AND ( UseDepart LIKE '%" + AppGlobal.ChkStr(dr1["UseDepart"].ToString()) + "%')";
            }
            if (dr1["UseUser"].ToString() != "")
            {
                subsql += " AND ( UseUser LIKE '%" + AppGlobal.ChkStr(dr1["UseUser"].ToString()) + "%')";
            }
            // SReportDate and EReportDate work independently. Sending only EReportDate yields a
            // single upper-bound clause, so every earlier report matches.
            if (dr1["SReportDate"].ToString() != "")
            {
                subsql += " AND ReportDate >= '" + AppGlobal.ChkStr(dr1["SReportDate"].ToString()) + "'";
            }
            if (dr1["EReportDate"].ToString() != "")
            {
                subsql += " AND ReportDate <= '" + AppGlobal.ChkStr(dr1["EReportDate"].ToString()) + "'";
            }
            if (dr1["SWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays >=" + SqlNum(dr1["SWorkDays"].ToString());
            }
            if (dr1["EWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays <=" + SqlNum(dr1["EWorkDays"].ToString());
            }
              if (dr1["CompleteName"].ToString() != "")
            {
                subsql += " AND IsComplete ='" + AppGlobal.ChkStr(dr1["CompleteName"].ToString()) + "'";
            }
            new BasePage().LoginExcelSQL = subsql.ToString();
            int total, totalpage;
            DataSet DataTableStore = new DataSet();
            // The operation key says WorkContactReport, but the view queried is
            // view_OAPublicWork_WorkReport_Filter, keyed on InfoId.
            DataTableStore = BaseGetData.GetList(Bp.LoginSQLConnStr, out total, out totalpage, subsql.ToString(), Convert.ToInt32(dr1["page"]), Convert.ToInt32(dr1["rows"].ToString()), "IsComplete,WorkStartDate", 1, "view_OAPublicWork_WorkReport_Filter", "InfoId");
            string result = JSONHelper.ToEasyUiGrid(DataTableStore);
            return result;
        }
        #endregion

        #region 工作联系单
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string WorkContactDelete(DataTable Data)
        {
            // Removes the contact form with OAPublicWork_WorkContact_Delete, then its workflow
            // entry with code "0009". If the first call throws, the second is skipped.
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_WorkContact_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()),"0009");
            return "true";
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string WorkContactSearch(DataTable Data)
        {
            // Filters contact forms by ContactUser and AssumeDepart as substrings and by an
            // ArrangeDate range. Unlike the report search it has no Title filter.
            DataRow dr1 = Data.Rows[0];
            string subsql = "";
            if (dr1["WorkFlowTypeId"].ToString() != "")
            {
                subsql += " AND Tb_WorkFlow_FlowSort_InfoId = '" + AppGlobal.ChkStr(dr1["WorkFlowTypeId"].ToString()) + "'";
            }
            subsql += " AND LoginName LIKE '%" + AppGlobal.ChkStr(dr1["UserName"].ToString()) + "%'";
            if (dr1["CheckStartDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate >= '" + AppGlobal.ChkStr(dr1["CheckStartDate"].ToString()) + "'";
            }
            if (dr1["CheckEndDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate <= '" + AppGlobal.ChkStr(dr1["CheckEndDate"].ToString()) + "'";
            }
            if (dr1["ContactUser"].ToString() != "")
            {
                subsql += " AND ( ContactUser LIKE '%" + AppGlobal.ChkStr(dr1["ContactUser"].ToString()) + "%')";
            }
              if (dr1["SArrangeDate"].ToString() != "")
            {
                subsql += " AND ArrangeDate >= '" + AppGlobal.ChkStr(dr1["SArrangeDate"].ToString()) + "'";
            }
            if (dr1["EArrangeDate"].ToString() != "")
            {
                subsql += " AND ArrangeDate <= '" + AppGlobal.ChkStr(dr1["EArrangeDate"].ToString()) + "'";
            }
            if (dr1["AssumeDepart"].ToString() != "")
            {
                subsql += " AND ( AssumeDepart LIKE '%" + AppGlobal.ChkStr(dr1["AssumeDepart"].ToString()) + "%')";
            }
            // With only EWorkDays "10" sent, the result holds rows whose WorkDays is ten or less,
            // and SWorkDays adds nothing.
            if (dr1["SWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays >=" + SqlNum(dr1["SWorkDays"].ToString());
            }
            if (dr1["EWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays <=" + SqlNum(dr1["EWorkDays"].ToString());
            }
            if (dr1["CompleteName"].ToString() != "")
            {
                subsql += " AND IsComplete ='" + AppGlobal.ChkStr(dr1["CompleteName"].ToString()) + "'";
            }
            new BasePage().LoginExcelSQL = subsql.ToString();
            int total, totalpage;
            DataSet DataTableStore = new DataSet();
            // Pages view_OAPublicWork_WorkContact_Filter keyed on InfoId and returns the grid
            // JSON.
            DataTableStore = BaseGetData.GetList(Bp.LoginSQLConnStr, out total, out totalpage, subsql.ToString(), Convert.ToInt32(dr1["page"]), Convert.ToInt32(dr1["rows"].ToString()), "IsComplete,WorkStartDate", 1, "view_OAPublicWork_WorkContact_Filter", "InfoId");
            string result = JSONHelper.ToEasyUiGrid(DataTableStore);
            return result;
        }
        #endregion

        #region 请假申请单
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string AskForLeaveDelete(DataTable Data)
        {
            // Removes the leave request through OAPublicWork_AskForLeave_Delete, then its workflow
            // entry with code "0007".
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_AskForLeave_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()), "0007");
            return "true";
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string AskForLeaveSearch(DataTable Data)
        {
            // Besides the shared filters, this narrows by UseDepart, by AskForLeaveUser as a
            // substring, and by separate Days and WorkDays ranges; all numeric bounds go through
            // SqlNum.
            DataRow dr1 = Data.Rows[0];
            string subsql = "";
            if (dr1["WorkFlowTypeId"].ToString() != "")
            {
                subsql += " AND Tb_WorkFlow_FlowSort_InfoId = '" + AppGlobal.ChkStr(dr1["WorkFlowTypeId"].ToString()) + "'";
            }
            subsql += " AND LoginName LIKE '%" + AppGlobal.ChkStr(dr1["UserName"].ToString()) + "%'";
            if (dr1["CheckStartDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate >= '" + AppGlobal.ChkStr(dr1["CheckStartDate"].ToString()) + "'";
            }
            if (dr1["CheckEndDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate <= '" + AppGlobal.ChkStr(dr1["CheckEndDate"].ToString()) + "'";
            }
            if (dr1["WhatThing"].ToString() != "")
            {
                subsql += " AND ( Title LIKE '%" + AppGlobal.ChkStr(dr1["Title"].ToString()) + "%')";
            }
            if (dr1["UseDepart"].ToString() != "")
            {
                subsql += " AND ( UseDepart LIKE '%" + AppGlobal.ChkStr(dr1["UseDepart"].ToString()) + "%')";
            }
            if (dr1["AskForLeaveUser"].ToString() != "")
            {
                subsql += " AND AskForLeaveUser LIKE  '%" + AppGlobal.ChkStr(dr1["AskForLeaveUser"].ToString()) + "%'";
            }
            // Days and WorkDays are different columns. SDays "1" with EWorkDays "5" adds " AND
            // Days >=1 AND WorkDays <=5", two independent one-sided bounds.
            if (dr1["SDays"].ToString() != "")
            {
                subsql += " AND Days >=" + SqlNum(dr1["SDays"].ToString());
            }
            if (dr1["EDays"].ToString() != "")
            {
                subsql += " AND Days <=" + SqlNum(dr1["EDays"].ToString());
            }
            if (dr1["SWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays >=" + SqlNum(dr1["SWorkDays"].ToString());
            }
            if (dr1["EWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays <=" + SqlNum(dr1["EWorkDays"].ToString());
            }
            if (dr1["CompleteName"].ToString() != "")
            {
                subsql += " AND IsComplete ='" + AppGlobal.ChkStr(dr1["CompleteName"].ToString()) + "'";
            }
            new BasePage().LoginExcelSQL = subsql.ToString();
            int total, totalpage;
            DataSet DataTableStore = new DataSet();
            // Pages view_OAPublicWork_AskForLeave_Filter keyed on InfoId.
            DataTableStore = BaseGetData.GetList(Bp.LoginSQLConnStr, out total, out totalpage, subsql.ToString(), Convert.ToInt32(dr1["page"]), Convert.ToInt32(dr1["rows"].ToString()), "IsComplete,WorkStartDate", 1, "view_OAPublicWork_AskForLeave_Filter", "InfoId");
            string result = JSONHelper.ToEasyUiGrid(DataTableStore);
            return result;
        }
        #endregion

        #region 工伤报告
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string InsuranceCheckDelete(DataTable Data)
        {
            // Removes the injury report through OAPublicWork_InsuranceCheck_Delete, then its
            // workflow entry with code "0012".
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_InsuranceCheck_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()),"0012");
            return "true";
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string InsuranceCheckSearch(DataTable Data)
        {
            // HandleType and AgentUserCode are matched as substrings with LIKE, so a partial code
            // such as "12" matches every row whose code contains "12", including "312" and "120".
            DataRow dr1 = Data.Rows[0];
            string subsql = "";
            if (dr1["WorkFlowTypeId"].ToString() != "")
            {
                subsql += " AND Tb_WorkFlow_FlowSort_InfoId = '" + AppGlobal.ChkStr(dr1["WorkFlowTypeId"].ToString()) + "'";
            }
            subsql += " AND LoginName LIKE '%" + AppGlobal.ChkStr(dr1["UserName"].ToString()) + "%'";
            if (dr1["CheckStartDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate >= '" + AppGlobal.ChkStr(dr1["CheckStartDate"].ToString()) + "'";
            }
            if (dr1["CheckEndDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate <= '" + AppGlobal.ChkStr(dr1["CheckEndDate"].ToString()) + "'";
            }
            if (dr1["Title"].ToString() != "")
            {
                subsql += " AND ( Title LIKE '%" + AppGlobal.ChkStr(dr1["Title"].ToString()) + "%')";
            }
            if (dr1["UseDepart"].ToString() != "")
            {
                subsql += " AND ( UseDepart LIKE '%" + AppGlobal.ChkStr(dr1["UseDepart"].ToString()) + "%')";
            }
            if (dr1["HandleType"].ToString() != "")
            {
                subsql += " AND HandleType LIKE  '%" + AppGlobal.ChkStr(dr1["HandleType"].ToString()) + "%'";
            }
            if (dr1["AgentUserCode"].ToString() != "")
            {
                subsql += " AND AgentUserCode LIKE  '%" + AppGlobal.ChkStr(dr1["AgentUserCode"].ToString()) + "%'";
            }
            // HandleDate forms an inclusive range whose two ends are added only when sent; the
            // dates go in as quoted text, as elsewhere.
            if (dr1["SHandleDate"].ToString() != "")
            {
                subsql += " AND HandleDate >= '" + AppGlobal.ChkStr(dr1["SHandleDate"].ToString()) + "'";
            }
            if (dr1["EHandleDate"].ToString() != "")
            {
                subsql += " AND HandleDate <= '" + AppGlobal.ChkStr(dr1["EHandleDate"].ToString()) + "'";
            }
            if (dr1["SWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays >=" + SqlNum(dr1["SWorkDays"].ToString());
            }
            if (dr1["EWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays <=" + SqlNum(dr1["EWorkDays"].ToString());
            }
            if (dr1["CompleteName"].ToString() != "")
            {
                subsql += " AND IsComplete ='" + AppGlobal.ChkStr(dr1["CompleteName"].ToString()) + "'";
            }
            new BasePage().LoginExcelSQL = subsql.ToString();
            int total, totalpage;
            DataSet DataTableStore = new DataSet();
            // Pages view_OAPublicWork_InsuranceCheck_Filter keyed on InfoId.
            DataTableStore = BaseGetData.GetList(Bp.LoginSQLConnStr, out total, out totalpage, subsql.ToString(), Convert.ToInt32(dr1["page"]), Convert.ToInt32(dr1["rows"].ToString()), "IsComplete,WorkStartDate", 1, "view_OAPublicWork_InsuranceCheck_Filter", "InfoId");
            string result = JSONHelper.ToEasyUiGrid(DataTableStore);
            return result;
        }
        #endregion

        #region 借款申请单
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string BorrowerMoneyDelete(DataTable Data)
        {
            // Removes the loan request through OAPublicWork_BorrowerMoney_Delete, then its
            // workflow entry with code "0006".
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_BorrowerMoney_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()),"0006");
            return "true";
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string BorrowerMoneySearch(DataTable Data)
        {
            // Adds a UseUser substring filter, an AskForDate range and a BorrowerMoney range to
            // the shared filters. Title and UseDepart are wrapped in parentheses, but that makes
            // no difference since neither contains an OR.
            DataRow dr1 = Data.Rows[0];
            string subsql = "";
            if (dr1["WorkFlowTypeId"].ToString() != "")
            {
                subsql += " AND Tb_WorkFlow_FlowSort_InfoId = '" + AppGlobal.ChkStr(dr1["WorkFlowTypeId"].ToString()) + "'";
            }
            subsql += " AND LoginName LIKE '%" + AppGlobal.ChkStr(dr1["UserName"].ToString()) + "%'";
            if (dr1["CheckStartDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate >= '" + AppGlobal.ChkStr(dr1["CheckStartDate"].ToString()) + "'";
            }
            if (dr1["CheckEndDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate <= '" + AppGlobal.ChkStr(dr1["CheckEndDate"].ToString()) + "'";
            }
            if (dr1["Title"].ToString() != "")
            {
                subsql += " AND ( Title LIKE '%" + AppGlobal.ChkStr(dr1["Title"].ToString()) + "%')";
            }
            if (dr1["UseDepart"].ToString() != "")
            {
                subsql += " AND ( UseDepart LIKE '%" + AppGlobal.ChkStr(dr1["UseDepart"].ToString()) + "%')";
            }
            if (dr1["UseUser"].ToString() != "")
            {
                subsql += " AND UseUser LIKE  '%" + AppGlobal.ChkStr(dr1["UseUser"].ToString()) + "%'";
            }
            if (dr1["SAskForDate"].ToString() != "")
            {
                subsql += " AND AskForDate >= '" + AppGlobal.ChkStr(dr1["SAskForDate"].ToString()) + "'";
            }
            if (dr1["EAskForDate"].ToString() != "")
            {
                subsql += " AND AskForDate <= '" + AppGlobal.ChkStr(dr1["EAskForDate"].ToString()) + "'";
            }
            if(dr1["SBorrowerMoney"].ToString()!="")
            {
                // Amount bounds accept decimals: "1500.75" is written unquoted as 1500.75, and
                // "1,500" becomes 1500.
                subsql += " AND BorrowerMoney >="+SqlNum(dr1["SBorrowerMoney"].ToString());
            }
              if(dr1["EBorrowerMoney"].ToString()!="")
            {
                subsql += " AND BorrowerMoney <="+SqlNum(dr1["EBorrowerMoney"].ToString());
            }
            if (dr1["SWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays >=" + SqlNum(dr1["SWorkDays"].ToString());
            }
            if (dr1["EWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays <=" + SqlNum(dr1["EWorkDays"].ToString());
            }
            if (dr1["CompleteName"].ToString() != "")
            {
                subsql += " AND IsComplete ='" + AppGlobal.ChkStr(dr1["CompleteName"].ToString()) + "'";
            }
            new BasePage().LoginExcelSQL = subsql.ToString();
            int total, totalpage;
            DataSet DataTableStore = new DataSet();
            // Pages view_OAPublicWork_BorrowerMoney_Filter keyed on InfoId.
            DataTableStore = BaseGetData.GetList(Bp.LoginSQLConnStr, out total, out totalpage, subsql.ToString(), Convert.ToInt32(dr1["page"]), Convert.ToInt32(dr1["rows"].ToString()), "IsComplete,WorkStartDate", 1, "view_OAPublicWork_BorrowerMoney_Filter", "InfoId");
            string result = JSONHelper.ToEasyUiGrid(DataTableStore);
            return result;
        }
        #endregion

        #region 报销单管理
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string ReimbursementDelete(DataTable Data)
        {
            // Removes the reimbursement through OAPublicWork_Reimbursement_Delete, then its
            // workflow entry with code "0005".
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_Reimbursement_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()),"0005");
            return "true";
        }
        /// <summary>
        ///  查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string ReimbursementSearch(DataTable Data)
        {
            // Adds UseDepart, RealUserName and Title text filters, a RealMoney range and
            // ReimbursementDate bounds to the shared filters.
            DataRow dr1 = Data.Rows[0];
            string subsql = "";
            if (dr1["WorkFlowTypeId"].ToString() != "")
            {
                subsql += " AND Tb_WorkFlow_FlowSort_InfoId = '" + AppGlobal.ChkStr(dr1["WorkFlowTypeId"].ToString()) + "'";
            }
            subsql += " AND LoginName LIKE '%" + AppGlobal.ChkStr(dr1["UserName"].ToString()) + "%'";
            if (dr1["CheckStartDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate >= '" + AppGlobal.ChkStr(dr1["CheckStartDate"].ToString()) + "'";
            }
            if (dr1["CheckEndDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate <= '" + AppGlobal.ChkStr(dr1["CheckEndDate"].ToString()) + "'";
            }
            if (dr1["UseDepart"].ToString() != "")
            {
                // The department test joins a LIKE pattern and an exact equality with OR and wraps
                // both in parentheses. Without them, OR would bind more loosely than the
                // surrounding ANDs and let through rows that fail the other filters.
                subsql += " AND (UseDepart LIKE  '%" + AppGlobal.ChkStr(dr1["UseDepart"].ToString()) + " % ' OR UseDepart =  '" + AppGlobal.ChkStr(dr1["UseDepart"].ToString()) + "')";
            }
            if (dr1["RealUserName"].ToString() != "")
            {
                subsql += " AND ( RealUserName LIKE '%" + AppGlobal.ChkStr(dr1["RealUserName"].ToString()) + "%')";
            }
            if (dr1["SRealMoney"].ToString() != "")
            {
                // SRealMoney "200" with ERealMoney "800" adds " AND RealMoney >=200 AND RealMoney
                // <=800".
                subsql += " AND RealMoney >=" + SqlNum(dr1["SRealMoney"].ToString());
            }
            if (dr1["ERealMoney"].ToString() != "")
            {
                subsql += " AND RealMoney <=" + SqlNum(dr1["ERealMoney"].ToString());
            }
            if (dr1["SReimbursementDate"].ToString() != "")
            {
                subsql += " AND ReimbursementDate >= '" + AppGlobal.ChkStr(dr1["SReimbursementDate"].ToString()) + "'";
            }
            if (dr1["SReimbursementDate"].ToString() != "")
            {
                subsql += " AND ReimbursementDate <= '" + AppGlobal.ChkStr(dr1["SReimbursementDate"].ToString()) + "'";
            }
            if (dr1["Title"].ToString() != "")
            {
                // This Title clause has no parentheses, which makes no difference because it
                // contains no OR.
                subsql += " AND Title LIKE  '%" + AppGlobal.ChkStr(dr1["Title"].ToString()) + "%'";
            }
            if (dr1["SWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays >=" + SqlNum(dr1["SWorkDays"].ToString());
            }
            if (dr1["EWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays <=" + SqlNum(dr1["EWorkDays"].ToString());
            }
            if (dr1["CompleteName"].ToString() != "")
            {
                subsql += " AND IsComplete ='" + AppGlobal.ChkStr(dr1["CompleteName"].ToString()) + "'";
            }
            new BasePage().LoginExcelSQL = subsql.ToString();
            int total, totalpage;
            DataSet DataTableStore = new DataSet();
            // Pages view_OAPublicWork_Reimbursement_Filter keyed on InfoId.
            DataTableStore = BaseGetData.GetList(Bp.LoginSQLConnStr,out total, out totalpage, subsql.ToString(), Convert.ToInt32(dr1["page"]), Convert.ToInt32(dr1["rows"].ToString()), "IsComplete,WorkStartDate", 1, "view_OAPublicWork_Reimbursement_Filter", "InfoId");
            string result = JSONHelper.ToEasyUiGrid(DataTableStore);
            return result;
        }
        #endregion

        #region 合同登记表
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string ContractDelete(DataTable Data)
        {
            // Removes the contract through OAPublicWork_ContractInfo_Delete, then its workflow
            // entry with code "0004".
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_ContractInfo_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()),"0004");
            return "true";
        }
        /// <summary>
        /// Filters contracts by ContractName, CompanyName and ContractLimit as substrings and by
        /// ContractMoney as an inclusive numeric range, after the shared flow-type, login-name and
        /// check-date filters.
        /// </summary>
        private string ContractSearch(DataTable Data)
        {
            DataRow dr1 = Data.Rows[0];
            string subsql = "";
            if (dr1["WorkFlowTypeId"].ToString() != "")
            {
                subsql += " AND Tb_WorkFlow_FlowSort_InfoId = '" + AppGlobal.ChkStr(dr1["WorkFlowTypeId"].ToString()) + "'";
            }
            subsql += " AND LoginName LIKE '%" + AppGlobal.ChkStr(dr1["UserName"].ToString()) + "%'";
            if (dr1["CheckStartDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate >= '" + AppGlobal.ChkStr(dr1["CheckStartDate"].ToString()) + "'";
            }
            if (dr1["CheckEndDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate <= '" + AppGlobal.ChkStr(dr1["CheckEndDate"].ToString()) + "'";
            }
            if (dr1["ContractName"].ToString() != "")
            {
                subsql += " AND ( ContractName LIKE '%" + AppGlobal.ChkStr(dr1["ContractName"].ToString()) + "%')";
            }
            if (dr1["CompanyName"].ToString() != "")
            {
                subsql += " AND CompanyName LIKE  '%" + AppGlobal.ChkStr(dr1["CompanyName"].ToString()) + "%'";
            }
            if (dr1["SContractMoney"].ToString() != "")
            {
                subsql += " AND ContractMoney >=" + SqlNum(dr1["SContractMoney"].ToString());
            }
            if (dr1["EContractMoney"].ToString() != "")
            {
                subsql += " AND ContractMoney <=" + SqlNum(dr1["EContractMoney"].ToString());
            }
            if (dr1["ContractLimit"].ToString() != "")
            {
                // ContractLimit is matched as text with LIKE, so the input "3" also matches stored
                // values such as "13" or "30".
                subsql += " AND ContractLimit LIKE  '%" + AppGlobal.ChkStr(dr1["ContractLimit"].ToString()) + "%'";
            }
            if (dr1["SWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays >=" + SqlNum(dr1["SWorkDays"].ToString());
            }
            if (dr1["EWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays <=" + SqlNum(dr1["EWorkDays"].ToString());
            }
            if (dr1["CompleteName"].ToString() != "")
            {
                subsql += " AND IsComplete ='" + AppGlobal.ChkStr(dr1["CompleteName"].ToString()) + "'";
            }
            new BasePage().LoginExcelSQL = subsql.ToString();
            int total, totalpage;
            DataSet DataTableStore = new DataSet();
            // Pages view_OAPublicWork_ContractInfo_Filter keyed on InfoId.
            DataTableStore = BaseGetData.GetList(Bp.LoginSQLConnStr, out total, out totalpage, subsql.ToString(), Convert.ToInt32(dr1["page"]), Convert.ToInt32(dr1["rows"].ToString()), "IsComplete,WorkStartDate", 1, "view_OAPublicWork_ContractInfo_Filter", "InfoId");
            string result = JSONHelper.ToEasyUiGrid(DataTableStore);
            return result;
        }
        #endregion

        #region 物资采购计划表
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string MaterialBuyPlanDelete(DataTable Data)
        {
            // Removes the purchase plan through OAPublicWork_MaterialBuyPlan_Delete, then the
            // workflow entry with code "0005" for the same InfoId.
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_MaterialBuyPlan_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()),"0005");
            return "true";
        }
        /// <summary>
        /// The DepName input is matched against the view's PurchaseDepName column. Title, UseUser,
        /// a BuyPlanDate range and a BuyPlanMoney range complete the filters specific to this kind.
        /// </summary>
        private string MaterialBuyPlanSearch(DataTable Data)
        {
            DataRow dr1 = Data.Rows[0];
            string subsql = "";
            if (dr1["WorkFlowTypeId"].ToString() != "")
            {
                subsql += " AND Tb_WorkFlow_FlowSort_InfoId = '" + AppGlobal.ChkStr(dr1["WorkFlowTypeId"].ToString()) + "'";
            }
            subsql += " AND LoginName LIKE '%" + AppGlobal.ChkStr(dr1["UserName"].ToString()) + "%'";
            if (dr1["CheckStartDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate >= '" + AppGlobal.ChkStr(dr1["CheckStartDate"].ToString()) + "'";
            }
            if (dr1["CheckEndDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate <= '" + AppGlobal.ChkStr(dr1["CheckEndDate"].ToString()) + "'";
            }
            if (dr1["Title"].ToString() != "")
            {
                subsql += " AND ( Title LIKE '%" + AppGlobal.ChkStr(dr1["Title"].ToString()) + "%')";
            }
            if (dr1["DepName"].ToString() != "")
            {
                subsql += " AND (PurchaseDepName LIKE  '%" + AppGlobal.ChkStr(dr1["DepName"].ToString()) + " % ' OR PurchaseDepName =  '" + AppGlobal.ChkStr(dr1["DepName"].ToString()) + "')";
            }
            if (dr1["SBuyPlanDate"].ToString() != "")
            {
                subsql += " AND BuyPlanDate >= '" + AppGlobal.ChkStr(dr1["SBuyPlanDate"].ToString()) + "'";
            }
            if (dr1["EBuyPlanDate"].ToString() != "")
            {
                subsql += " AND BuyPlanDate <= '" + AppGlobal.ChkStr(dr1["EBuyPlanDate"].ToString()) + "'";
            }
            if (dr1["UseUser"].ToString() != "")
            {
                subsql += " AND UseUser LIKE  '%" + AppGlobal.ChkStr(dr1["UseUser"].ToString()) + "%'";
            }
            if (dr1["SBuyPlanMoney"].ToString() != "")
            {
                // SBuyPlanMoney "5000" alone adds " AND BuyPlanMoney >=5000"; the upper bound is
                // left open.
                subsql += " AND BuyPlanMoney >=" + SqlNum(dr1["SBuyPlanMoney"].ToString());
            }
            if (dr1["EBuyPlanMoney"].ToString() != "")
            {
                subsql += " AND BuyPlanMoney <=" + SqlNum(dr1["EBuyPlanMoney"].ToString());
            }
            if (dr1["SWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays >=" + SqlNum(dr1["SWorkDays"].ToString());
            }
            if (dr1["EWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays <=" + SqlNum(dr1["EWorkDays"].ToString());
            }
            if (dr1["CompleteName"].ToString() != "")
            {
                subsql += " AND IsComplete ='" + AppGlobal.ChkStr(dr1["CompleteName"].ToString()) + "'";
            }
            new BasePage().LoginExcelSQL = subsql.ToString();
            int total, totalpage;
            DataSet DataTableStore = new DataSet();
            // Pages view_OAPublicWork_MaterialBuyPlan_Filter keyed on InfoId.
            DataTableStore = BaseGetData.GetList(Bp.LoginSQLConnStr, out total, out totalpage, subsql.ToString(), Convert.ToInt32(dr1["page"]), Convert.ToInt32(dr1["rows"].ToString()), "IsComplete,WorkStartDate", 1, "view_OAPublicWork_MaterialBuyPlan_Filter", "InfoId");
            string result = JSONHelper.ToEasyUiGrid(DataTableStore);
            return result;
        }
        #endregion
        #region 采购计划审批表
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string BuyPlanCheckDelete(DataTable Data)
        {
            // Removes the approval form through OAPublicWork_BuyPlanCheck_Delete, then its
            // workflow entry with code "0011".
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_BuyPlanCheck_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()), "0011");
            return "true";
        }
        /// <summary>
        /// Here the buy-plan date inputs SBuyPlanDate and EBuyPlanDate bound the view's StartDate
        /// column, not a BuyPlanDate column as in MaterialBuyPlanSearch.
        /// </summary>
        private string BuyPlanCheckSearch(DataTable Data)
        {
            DataRow dr1 = Data.Rows[0];
            string subsql = "";
            if (dr1["WorkFlowTypeId"].ToString() != "")
            {
                subsql += " AND Tb_WorkFlow_FlowSort_InfoId = '" + AppGlobal.ChkStr(dr1["WorkFlowTypeId"].ToString()) + "'";
            }
            subsql += " AND LoginName LIKE '%" + AppGlobal.ChkStr(dr1["UserName"].ToString()) + "%'";
            if (dr1["CheckStartDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate >= '" + AppGlobal.ChkStr(dr1["CheckStartDate"].ToString()) + "'";
            }
            if (dr1["CheckEndDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate <= '" + AppGlobal.ChkStr(dr1["CheckEndDate"].ToString()) + "'";
            }
            if (dr1["Title"].ToString() != "")
            {
                subsql += " AND ( Title LIKE '%" + AppGlobal.ChkStr(dr1["UseMark"].ToString()) + "%')";
            }
            if (dr1["DepName"].ToString() != "")
            {
                subsql += " AND (DepName LIKE  '%" + AppGlobal.ChkStr(dr1["DepName"].ToString()) + "%' OR DepName =  '" + AppGlobal.ChkStr(dr1["DepName"].ToString()) + "')";
            }
            if (dr1["UseUser"].ToString() != "")
            {
                subsql += " AND ( UseUser LIKE '%" + AppGlobal.ChkStr(dr1["UseUser"].ToString()) + "%')";
            }
            if (dr1["SBuyPlanDate"].ToString() != "")
            {
                subsql += " AND StartDate >= '" + AppGlobal.ChkStr(dr1["SBuyPlanDate"].ToString()) + "'";
            }
            if (dr1["EBuyPlanDate"].ToString() != "")
            {
                subsql += " AND StartDate <= '" + AppGlobal.ChkStr(dr1["EBuyPlanDate"].ToString()) + "'";
            }
            if (dr1["SBuyPlanMoney"].ToString() != "")
            {
                subsql += " AND BuyPlanMoney >=" + SqlNum(dr1["SBuyPlanMoney"].ToString());
            }
            if (dr1["SBuyPlanMoney"].ToString() != "")
            {
                subsql += " AND BuyPlanMoney <=" + SqlNum(dr1["SBuyPlanMoney"].ToString());
            }
            if (dr1["SWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays >=" + SqlNum(dr1["SWorkDays"].ToString());
            }
            if (dr1["EWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays <=" + SqlNum(dr1["EWorkDays"].ToString());
            }
            if (dr1["CompleteName"].ToString() != "")
            {
                subsql += " AND IsComplete ='" + AppGlobal.ChkStr(dr1["CompleteName"].ToString()) + "'";
            }
            new BasePage().LoginExcelSQL = subsql.ToString();
            int total, totalpage;
            DataSet DataTableStore = new DataSet();
            // Pages view_OAPublicWork_BuyPlanCheck_Filter keyed on InfoId.
            DataTableStore = BaseGetData.GetList(Bp.LoginSQLConnStr, out total, out totalpage, subsql.ToString(), Convert.ToInt32(dr1["page"]), Convert.ToInt32(dr1["rows"].ToString()), "IsComplete,WorkStartDate", 1, "view_OAPublicWork_BuyPlanCheck_Filter", "InfoId");
            string result = JSONHelper.ToEasyUiGrid(DataTableStore);
            return result;
        }
        #endregion

        #region 派车单
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SendCarDelete(DataTable Data)
        {
            // Removes the car dispatch through OAPublicWork_SendCar_Delete, then its workflow
            // entry with code "0008".
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_SendCar_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()),"0008");
            return "true";
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SendCarSearch(DataTable Data)
        {
            // Filters dispatches by UseMark, UseDepart, Place, OprUser and CarNum as substrings,
            // by trip dates, and by an upper WorkDays bound. This search reads no SWorkDays
            // column.
            DataRow dr1 = Data.Rows[0];
            string subsql = "";
            if (dr1["WorkFlowTypeId"].ToString() != "")
            {
                subsql += " AND Tb_WorkFlow_FlowSort_InfoId = '" + AppGlobal.ChkStr(dr1["WorkFlowTypeId"].ToString()) + "'";
            }
            subsql += " AND LoginName LIKE '%" + AppGlobal.ChkStr(dr1["UserName"].ToString()) + "%'";
            if (dr1["CheckStartDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate >= '" + AppGlobal.ChkStr(dr1["CheckStartDate"].ToString()) + "'";
            }
            if (dr1["CheckEndDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate <= '" + AppGlobal.ChkStr(dr1["CheckEndDate"].ToString()) + "'";
            }
            if (dr1["UseMark"].ToString() != "")
            {
                subsql += " AND ( UseMark LIKE '%" + AppGlobal.ChkStr(dr1["UseMark"].ToString()) + "%')";
            }
            if (dr1["UseDepart"].ToString() != "")
            {
                subsql += " AND ( UseDepart LIKE '%" + AppGlobal.ChkStr(dr1["UseDepart"].ToString()) + "%')";
            }
            if (dr1["Place"].ToString() != "")
            {
                subsql += " AND ( Place LIKE '%" + AppGlobal.ChkStr(dr1["Place"].ToString()) + "%')";
            }
            if (dr1["StartDate"].ToString() != "")
            {
                // StartDate and EndDate bound different columns, trip start at or after the first
                // input and trip end at or before the second. A trip therefore matches only when
                // it lies wholly inside the given span.
                subsql += " AND StartDate >= '" + AppGlobal.ChkStr(dr1["StartDate"].ToString()) + "'";
            }
            if (dr1["EndDate"].ToString() != "")
            {
                subsql += " AND EndDate <= '" + AppGlobal.ChkStr(dr1["EndDate"].ToString()) + "'";
            }
            if (dr1["OprUser"].ToString() != "")
            {
                subsql += " AND OprUser LIKE  '%" + AppGlobal.ChkStr(dr1["OprUser"].ToString()) + "%'";
            }
            if (dr1["CarNum"].ToString() != "")
            {
                // CarNum is a substring match, so part of a plate number is enough to find a car.
                subsql += " AND CarNum LIKE  '%" + AppGlobal.ChkStr(dr1["CarNum"].ToString()) + "%'";
            }
            if (dr1["EWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays <=" + SqlNum(dr1["EWorkDays"].ToString());
            }
            if (dr1["CompleteName"].ToString() != "")
            {
                subsql += " AND IsComplete ='" + AppGlobal.ChkStr(dr1["CompleteName"].ToString()) + "'";
            }
            new BasePage().LoginExcelSQL = subsql.ToString();
            int total, totalpage;
            DataSet DataTableStore = new DataSet();
            // Pages view_OAPublicWork_SendCar_Filter keyed on InfoId.
            DataTableStore = BaseGetData.GetList(Bp.LoginSQLConnStr, out total, out totalpage, subsql.ToString(), Convert.ToInt32(dr1["page"]), Convert.ToInt32(dr1["rows"].ToString()), "IsComplete,WorkStartDate", 1, "view_OAPublicWork_SendCar_Filter", "InfoId");
            string result = JSONHelper.ToEasyUiGrid(DataTableStore);
            return result;
        }
        #endregion
        #region 会议记录表
        /// <summary>
        ///  删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string OfficiaConferenceDelete(DataTable Data)
        {
            // Removes the meeting record through OAPublicWork_OfficialConference_Delete, then its
            // workflow entry with code "0003".
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_OfficialConference_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()),"0003");
            return "true";
        }
        /// <summary>
        ///  查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string OfficiaConferenceSearch(DataTable Data)
        {
            // Adds ConferenceTitle, ConferencePlace, ConferenceResource, ConferenceDepart and
            // Moderator substring filters and a meeting-date range to the shared filters.
            DataRow dr1 = Data.Rows[0];
            string subsql = "";
            if (dr1["WorkFlowTypeId"].ToString() != "")
            {
                subsql += " AND Tb_WorkFlow_FlowSort_InfoId = '" + AppGlobal.ChkStr(dr1["WorkFlowTypeId"].ToString()) + "'";
            }
            subsql += " AND LoginName LIKE '%" + AppGlobal.ChkStr(dr1["UserName"].ToString()) + "%'";
            if (dr1["CheckStartDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate >= '" + AppGlobal.ChkStr(dr1["CheckStartDate"].ToString()) + "'";
            }
            if (dr1["CheckEndDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate <= '" + AppGlobal.ChkStr(dr1["CheckEndDate"].ToString()) + "'";
            }
            if (dr1["ConferenceTitle"].ToString() != "")
            {
                subsql += " AND (ConferenceTitle LIKE '%" + AppGlobal.ChkStr(dr1["ConferenceTitle"].ToString()) + "%')";
            }
            if (dr1["ConferencePlace"].ToString() != "")
            {
                subsql += " AND ( ConferencePlace LIKE '%" + AppGlobal.ChkStr(dr1["ConferencePlace"].ToString()) + "%')";
            }
              if(dr1["CStartDate"].ToString()!="")
            {
                // CStartDate and CEndDate both bound the StartDate column, so a meeting is
                // selected by when it starts. When it ends plays no part in the filter.
                subsql += " AND StartDate >= '"+AppGlobal.ChkStr(dr1["CStartDate"].ToString())+"'";
            }
            if (dr1["CEndDate"].ToString() != "")
            {
                subsql += " AND StartDate <= '" + AppGlobal.ChkStr(dr1["CEndDate"].ToString()) + "'";
            }
            if(dr1["ConferenceResource"].ToString()!="")
            {
                subsql += " AND ConferenceResource LIKE  '%"+AppGlobal.ChkStr(dr1["ConferenceResource"].ToString())+"%'";
            }
            if (dr1["ConferenceDepart"].ToString() != "")
            {
                subsql += " AND ConferenceDepart LIKE  '%" + AppGlobal.ChkStr(dr1["ConferenceDepart"].ToString()) + "%'";
            }
            if (dr1["Moderator"].ToString() != "")
            {
                subsql += " AND Moderator LIKE  '%" + AppGlobal.ChkStr(dr1["Moderator"].ToString()) + "%'";
            }
              if (dr1["SWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays >=" + SqlNum(dr1["SWorkDays"].ToString());
            }
            if (dr1["EWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays <=" + SqlNum(dr1["EWorkDays"].ToString());
            }
            if (dr1["CompleteName"].ToString() != "")
            {
                subsql += " AND IsComplete ='" + AppGlobal.ChkStr(dr1["CompleteName"].ToString()) + "'";
            }
            new BasePage().LoginExcelSQL = subsql.ToString();
            int total, totalpage;
            DataSet DataTableStore = new DataSet();
            // Pages view_OAPublicWork_OfficialConference_Filter keyed on InfoId.
            DataTableStore = BaseGetData.GetList(Bp.LoginSQLConnStr, out total, out totalpage, subsql.ToString(), Convert.ToInt32(dr1["page"]), Convert.ToInt32(dr1["rows"].ToString()), "IsComplete,WorkStartDate", 1, "view_OAPublicWork_OfficialConference_Filter", "InfoId");
            string result = JSONHelper.ToEasyUiGrid(DataTableStore);
            return result;
        }
        #endregion

        #region 发文拟稿单
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string OfficeDocumentDelete(DataTable Data)
        {
            // Removes the outgoing document draft through OAPublicWork_OfficialDocument_Delete,
            // then its workflow entry with code "0002".
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_OfficialDocument_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()),"0002");
            return "true";
        }
        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string OfficeDocumentSearch(DataTable Data)
        {
            DataRow dr1 = Data.Rows[0];
            string subsql = "";
            // Here the login-name clause comes before the flow-type clause. Since every fragment
            // is joined by AND, its position does not change the result.
            subsql+=" AND LoginName LIKE '%"+AppGlobal.ChkStr(dr1["UserName"].ToString())+"%'";
            if (dr1["WorkFlowTypeId"].ToString() != "")
            {
                subsql += " AND Tb_WorkFlow_FlowSort_InfoId = '" + AppGlobal.ChkStr(dr1["WorkFlowTypeId"].ToString()) + "'";
            }
            if (dr1["CheckStartDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate >= '" + AppGlobal.ChkStr(dr1["CheckStartDate"].ToString()) + "'";
            }
            if (dr1["CheckEndDate"].ToString() != "")
            {
                subsql += " AND WorkStartDate <= '" + AppGlobal.ChkStr(dr1["CheckEndDate"].ToString()) + "'";
            }
            if (dr1["FileTitle"].ToString() != "")
            {
                // The FileTitle input searches both FileTitle and FileCode inside one
                // parenthesized OR, so a code typed into the title box also finds the document. A
                // separate FileCode input adds its own AND clause, so sending both requires both
                // conditions to hold.
                subsql += " AND (FileTitle LIKE '%" + AppGlobal.ChkStr(dr1["FileTitle"].ToString()) + "%' OR FileCode LIKE '%" + AppGlobal.ChkStr(dr1["FileTitle"].ToString()) + "%')";
            }
            if (dr1["FileCode"].ToString() != "")
            {
                subsql += " AND ( FileCode LIKE '%" + AppGlobal.ChkStr(dr1["FileCode"].ToString()) + "%')";
            }
            if (dr1["Writer"].ToString() != "")
            {
                subsql += " AND Writer LIKE  '%" + AppGlobal.ChkStr(dr1["Writer"].ToString()) + "%'";
            }
            if (dr1["SWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays >=" + SqlNum(dr1["SWorkDays"].ToString());
            }
            if (dr1["EWorkDays"].ToString() != "")
            {
                subsql += " AND WorkDays <=" + SqlNum(dr1["EWorkDays"].ToString());
            }
            if (dr1["CompleteName"].ToString() != "")
            {
                subsql += " AND IsComplete ='" + AppGlobal.ChkStr(dr1["CompleteName"].ToString()) + "'";
            }
            if (dr1["OrganName"].ToString() != "")
            {
                // OrganName is matched against DispatchUnits, either as a substring or as an exact
                // value, inside one parenthesized OR.
                subsql += " AND (DispatchUnits LIKE  '%" + AppGlobal.ChkStr(dr1["OrganName"].ToString()) + "%' OR DispatchUnits =  '" + AppGlobal.ChkStr(dr1["OrganName"].ToString()) + "')";
            }
            new BasePage().LoginExcelSQL = subsql.ToString();
            int total, totalpage;
            DataSet DataTableStore = new DataSet();
            // Pages view_OAPublicWork_OfficialDocument_Filter keyed on InfoId.
            DataTableStore = BaseGetData.GetList(Bp.LoginSQLConnStr,out total, out totalpage, subsql.ToString(), Convert.ToInt32(dr1["page"]), Convert.ToInt32(dr1["rows"].ToString()), "IsComplete,WorkStartDate", 1, "view_OAPublicWork_OfficialDocument_Filter", "InfoId");
            string result = JSONHelper.ToEasyUiGrid(DataTableStore);
            return result;
        }
        #endregion
        /// <summary>
        /// 核稿单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DocumentApprovalDelete(DataTable Data)
        {
            // Has no search handler in this class. Removes the record through
            // OAPublicWork_DocumentApproval_Delete, then its workflow entry with code "0016".
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_DocumentApproval_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()), "0016");
            return "true";
        }

        /// <summary>
        /// 来文拟办单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string IncomingDocumentDelete(DataTable Data)
        {
            // Removes the incoming document through OAPublicWork_IncomingDocument_Delete, then its
            // workflow entry with code "0017". If the first call throws, the workflow entry
            // remains.
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_IncomingDocument_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()), "0017");
            return "true";
        }
        /// <summary>
        /// 会议预约
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string MeetingReservationDelete(DataTable Data)
        {
            // Removes the reservation through OAPublicWork_MeetingReservation_Delete, then its
            // workflow entry with code "0018".
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_MeetingReservation_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()), "0018");
            return "true";
        }
        /// <summary>
        /// 天天工作汇报
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string WorkReportTTDelete(DataTable Data)
        {
            // Removes the record through OAPublicWork_WorkReportTT_Delete, then its workflow entry
            // with code "0019".
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_WorkReportTT_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()), "0019");
            return "true";
        }
       
        /// <summary>
        /// 工作联系单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string JobConnectionDelete(DataTable Data)
        {
            // Removes the record through the same OAPublicWork_WorkReportTT_Delete call that
            // WorkReportTTDelete uses, then the workflow entry with code "0020". The code passed
            // to the workflow delete is the only difference between the two handlers.
            DataRow dr1 = Data.Rows[0];
            //1.删除
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAPublicWork_WorkReportTT_Delete(AppGlobal.StrToInt(dr1["InfoId"].ToString()));
            //2.删除工作流
            new TWOAWorkFlow(Bp.LoginSQLConnStr).OAWorkFlow_OAWorkFlow_DeleteWorkFlow(AppGlobal.StrToInt(dr1["InfoId"].ToString()), "0020");
            return "true";
        }
    }
}
