/*
 * Serves the renovation-owner registration screen through Operate, which dispatches on OpType.
 * "SearchList" returns one page of a filtered view as EasyUI grid JSON. "Del" removes a
 * registration and its reminders. "print" renders the login community's submitted registrations as
 * a report. Paging goes through GetList, which passes a composed SELECT to the
 * Proc_System_TurnPage stored procedure and reads the page and row counts back from output
 * parameters. An unrecognised OpType returns an empty string.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using BusinessRule;

namespace Libraries
{
    /// <summary>
    /// 装修业主登记
    /// </summary>
    public class NewRenoCustBrowse : PubInfo
    {
        /// <summary>
        /// Login context: connection string, community, user code and user name.
        /// </summary>
        BasePage Bp = new BasePage();

        #region  函数入口
        public override string Operate(string OpType, DataTable Data)
        {
            string strResult = "";
            EasyUiTree easyUiTree = new EasyUiTree();
            DataSet ds = new DataSet();
            int PageCount = 0;
            int Counts = 0;
            // Only the first row of Data is read. An empty table makes this indexer throw before
            // any case runs.
            DataRow Row = Data.Rows[0];
            switch (OpType)
            {
                case "SearchList":
                    StringBuilder strWhere = new StringBuilder();
                    // Each search filter is appended only when its column is present. The value is
                    // trimmed and passed through AppGlobal.ChkStr before being embedded in a LIKE
                    // pattern.
                    if (Data.Columns.Contains("txtUserName"))
                    {
                        strWhere.Append(" And CustName like '%" + AppGlobal.ChkStr(Row["txtUserName"].ToString().Trim()) + "%'");
                    }
                    if (Data.Columns.Contains("txtRoomSign"))
                    {
                        strWhere.Append(" And RoomSign like '%" + AppGlobal.ChkStr(Row["txtRoomSign"].ToString().Trim()) + "%'");
                    }
                    // The page number and page size come from the grid's "page" and "rows" values.
                    // Results are sorted on RenoID with Sort = 1.
                    ds = GetList(out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "RenoID", 1, "view_HSPR_RenoCust_Filter", "RenoID");
                    strResult = JSONHelper.ToEasyUiGrid(ds);
                    break;

                #region 删除
                case "Del":  //删除
                    // "ids" is parsed as a single long, so each call removes one registration. If
                    // the column is absent, nothing is deleted and "" is returned.
                    if (Data.Columns.Contains("ids"))
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_RenoCust_Base_Delete(AppGlobal.StrToLong(Row["ids"].ToString()));
                        // Also removes the community reminder entries for the same ID, within the
                        // login community and with the fixed category argument 4. "true" is
                        // returned once both calls complete.
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommunityBosom_DeleteMostly(AppGlobal.StrToInt(Bp.LoginCommID), AppGlobal.StrToLong(Row["ids"].ToString()), 4);//删除短信提醒
                        strResult = "true";
                    }
                    break;
                    #endregion

                #region 打印
                case "print":
                    // Printing requires apPath. Without it the case returns "".
                    if (Data.Columns.Contains("apPath"))
                    {
                        strWhere = new StringBuilder();
                        // Print output is always limited to the login community and to rows with
                        // IsSubmit = 1. Only the room-sign filter is applied here; the name filter
                        // used by SearchList is not.
                        strWhere.Append("And CommID= " + Bp.LoginCommID + " And IsSubmit=1");
                        if (Data.Columns.Contains("txtRoomSign"))
                        {
                            strWhere.Append(" And RoomSign like '%" + AppGlobal.ChkStr(Row["txtRoomSign"].ToString().Trim()) + "%'");
                        }
                        DBComTables.HSPR.TbHSPRRenoCust Params=new DBComTables.HSPR.TbHSPRRenoCust();
                        Params.SQLEx = strWhere.ToString();
                        DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_RenoCust_Base_Filter(ref Params);
                        AppPrint PrintInfo = new AppPrint();
                        PrintInfo.IsFormatDate = true;
                        PrintInfo.UserName = Bp.LoginUserName;
                        PrintInfo.UserCode = Bp.LoginUserCode;
                        PrintInfo.Rnd = AppGlobal.ReportRnd();
                        // Server.MapPath turns the client-supplied virtual path into a physical
                        // server path for the report engine.
                        PrintInfo.ApplicationPath = System.Web.HttpContext.Current.Server.MapPath(Row["apPath"].ToString().Trim());
                        
                        // Returns whatever string AppPrint.Print produces for the filtered table
                        // under the fixed report title.
                        strResult = PrintInfo.Print(ref dt, AppGlobal.StrToInt(Bp.LoginCommID), "客户装修信息列表");
                    }
                    break;
                    #endregion
            }
            return strResult;
        }

        public DataSet GetList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string SQLView, string SQLParaKey)
        {
            BusinessRule.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            SqlParameter[] Parameters ={
                                            new SqlParameter("@FldName", SqlDbType.VarChar, 255),
                                            new SqlParameter("@PageSize", SqlDbType.Int),
                                            new SqlParameter("@PageIndex", SqlDbType.Int),
                                            new SqlParameter("@FldSort", SqlDbType.VarChar, 1000),
                                            new SqlParameter("@Sort", SqlDbType.Int),
                                            new SqlParameter("@StrCondition", SqlDbType.VarChar, 8000),
                                            new SqlParameter("@Id", SqlDbType.VarChar, 50),
                                            new SqlParameter("@PageCount", SqlDbType.Int,4,ParameterDirection.Output,false,0,0,string.Empty,DataRowVersion.Default,null),
                                            new SqlParameter("@Counts", SqlDbType.Int,4,ParameterDirection.Output,false,0,0,string.Empty,DataRowVersion.Default,null)
                                       };
            // The column list here must match the SELECT built two lines below.
            Parameters[0].Value = "RenoID,CustName,RoomSign,RenoPermitSign,ConsUnit,ApplyDate,ActRenoEndDate,RuleCount";
            Parameters[1].Value = PageSize;
            Parameters[2].Value = PageIndex;
            Parameters[3].Value = SortField;
            Parameters[4].Value = Sort;
            // "WHERE 1=1" lets every condition in StrCondition begin with " And ".
            Parameters[5].Value = "SELECT RenoID,CustName,RoomSign,RenoPermitSign,ConsUnit,ApplyDate,ActRenoEndDate,RuleCount FROM " + SQLView + " WHERE 1=1 " + StrCondition;
            Parameters[6].Value = SQLParaKey;
            HM.DBUtility.DbHelperSQLP db = new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString);
            string proc = "Proc_System_TurnPage";
            IDataParameter[] para = Parameters;
            DataSet DS = db.RunProcedure(proc, para, "RetDataSet");
            // The output values are read only after RunProcedure has returned.
            PageCount = Convert.ToInt32(Parameters[7].Value);
            Counts = Convert.ToInt32(Parameters[8].Value);
            return DS;
        }

        #endregion

    }
}
