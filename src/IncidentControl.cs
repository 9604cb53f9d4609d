/*
 * Serves the incident-processing screen. Operate maps the first row of the request table onto an
 * incident record and branches on OpType to insert or update it, page through open incidents,
 * close an incident, return it to an earlier state, or read its close, reply and return history.
 * Write branches go through TWBusinRule and report "true" or "false", while list branches return
 * EasyUI grid JSON from BaseGetData.GetList. Closing also calls IncidentAcceptPush_JH and sends a
 * done notice to each user who was pushed a warning for the incident. Returning an incident picks
 * its update and push call by BackType.
 */
using System;
using System.Linq;
using System.Web;
using HM.DBUtility;
using Common;
using System.Data;
using System.Data.SqlClient;
using System.Web.SessionState;
using System.DirectoryServices;
using BaseInfo;
using DBUtility;
using DBComTables;
using Model;
using Dapper;
using System.Text;
using DBComTables.HSPR;

namespace Libraries
{
    ///<summary>
    ///(报修)报修处理
    ///<summary>
    class IncidentControl : PubInfo
    {
        /// <summary>
        /// Every branch reads from the single row Data.Rows[0], so an empty table throws before the
        /// switch, and no catch wraps that access.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string res = string.Empty;
            EasyUiTree etree = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            StringBuilder strWhere = new StringBuilder();
            #region 变量声明
                string IncidentID = string.Empty;   //报修ID
                string TypeName = string.Empty;     //报修名称
                string IncidentNum = string.Empty; //报修流水号
                string CustID = string.Empty;       //客户Id
                string DispType = string.Empty;   //缴费类型
                string InfoSource = string.Empty; //信息来源
            #endregion
            // An absent column leaves its variable as an empty string, and the branches below
            // treat an empty string as "not given".
            if(Data.Columns.Contains("IncidentID"))
            {   //报修Id
                IncidentID = dr["IncidentID"].ToString();
            }
            if(Data.Columns.Contains("TypeName"))
            {   //报修名称
                TypeName = dr["TypeName"].ToString();
            }
            if(Data.Columns.Contains("IncidentNum"))
            {   //报修流水号
                IncidentNum = dr["IncidentNum"].ToString();
            }
            if(Data.Columns.Contains("CustID"))
            {   //客户Id
                CustID = dr["CustID"].ToString();
            }
            if(Data.Columns.Contains("DispType"))
            {   //缴费类型
                DispType = dr["DispType"].ToString();
            }
            if(Data.Columns.Contains("InfoSource"))
            {   //信息来源
                InfoSource = dr["InfoSource"].ToString();
            }

            DBComTables.HSPR.TbHSPRIncidentAccept tb = new DBComTables.HSPR.TbHSPRIncidentAccept();
            // ToModel fills the record from the request row, and the next line then overwrites
            // CommID with the login community, so a CommID sent by the client never reaches insert
            // or update.
            tb = BaseInfo.BaseModel<DBComTables.HSPR.TbHSPRIncidentAccept>.ToModel(Data.Rows[0]);
            tb.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            switch(OpType)
            {
                case "add":
                    // Insert and update both read the RegionalPlace and LocationName columns as
                    // numbers into RegionalID and LocationID, using 0 when the column is absent.
                    // Any exception from the business rule is turned into "false".
                    try
                    {

                        //新增记录

                        tb.RegionalID = Data.Columns.Contains("RegionalPlace") ? AppGlobal.StrToLong(dr["RegionalPlace"].ToString()) : 0;
                        tb.LocationID = Data.Columns.Contains("LocationName") ? AppGlobal.StrToLong(dr["LocationName"].ToString()) : 0;
                        // tb is passed by ref, but Operate returns only the flag, so anything the
                        // insert writes back onto tb is not sent to the caller.
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAccept_Insert(ref tb);

                        res = "true";

                    }
                    catch
                    {
                        res = "false";
                    }
                    break;
                case "update":
                    try
                    {


                        tb.RegionalID = Data.Columns.Contains("RegionalPlace") ? AppGlobal.StrToLong(dr["RegionalPlace"].ToString()) : 0;
                        tb.LocationID = Data.Columns.Contains("LocationName") ? AppGlobal.StrToLong(dr["LocationName"].ToString()) : 0;

                        //更新记录
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAccept_Update(ref tb);

                        res = "true";
                    }
                    catch
                    {
                        res = "false";
                    }
                    break;
                // The fixed conditions limit the list to rows of the login community in the states
                // the query names. Every fragment starts with AND, so the optional ones can be
                // appended in any order.
                case "search":
                    #region 查询
                    //构建查询条
                    //IsDelete:0为正常信息
                    strWhere.Append(string.Format(" AND IsDelete = 0 And CommID = {0} AND DealState=1 AND DrClass=1 AND IsClose=0", Bp.LoginCommID)); //DealState=1:为未处理 DrClass=1:为输入的记录
                    // This is a contains match, for example "123" becomes IncidentNum like
                    // '%123%'.
                    if(!string.IsNullOrEmpty(IncidentNum))
                        strWhere.Append(" AND IncidentNum like '%" + AppGlobal.ChkStr(IncidentNum.Trim()) + "%'");


                    //客户资料条件
                    #region

                    if(Data.Columns.Contains("TypeCode") && !string.IsNullOrEmpty(dr["TypeCode"].ToString()))
                        strWhere.Append(" AND TypeCode in (" + ToQuotedList(AppGlobal.replaceStr(dr["TypeCode"].ToString())) + ")");

                    #endregion

                    //其他查询条件
                    {
                        // int.Parse throws on a non-numeric DispType, and the search branch has no
                        // catch, so the exception leaves Operate.
                        if(DispType != "")
                        {
                            strWhere.Append(" and DispType = " + int.Parse(DispType));
                        }
                        if(InfoSource != "")
                        {
                            // ToWildcard runs before single quotes are doubled, so the doubling
                            // applies to whatever ToWildcard returns.
                            strWhere.Append(" and  InfoSource like '%" + AppGlobal.ToWildcard(InfoSource).Replace("'", "''") + "%' ");
                        }

                        string CheckIsTousu = "";
                        // The IsTousu value is compared as text against isnull(IsTousu,0), so a
                        // NULL column behaves as 0. For example, "1" adds isnull(IsTousu,0) ='1',
                        // and an empty value adds no condition.
                        if(dr.Table.Columns.Contains("IsTousu"))
                        {

                            CheckIsTousu = dr["IsTousu"].ToString();
                        }
                        if(CheckIsTousu != "")
                        {
                            strWhere.Append(" and isnull(IsTousu,0) ='" + CheckIsTousu.Replace("'", "''") + "'");
                        }
                    }


                    int totalRecord = 0;
                    int totalPage = 0;

                    new BasePage().LoginExcelSQL = strWhere.ToString();
                    // The page and rows columns must be present and numeric. Rows come from
                    // view_HSPR_IncidentProcessing_Filter sorted on IncidentDate, with IncidentID
                    // as the key.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalRecord, out totalPage, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IncidentDate", 1, "view_HSPR_IncidentProcessing_Filter", "IncidentID");
                    res = JSONHelper.ToEasyUiGrid(ds);
                    #endregion

                    break;
                // Closing builds a fresh record holding only the close fields instead of reusing
                // tb, so the update receives just these values together with IncidentID and
                // CommID.
                case "CloseIncident"://关闭报修记录
                    #region 关闭报修记录
                    //报修处理情况
                    string CutContext = "";
                    if(Data.Columns.Contains("CutContext"))
                    {
                        CutContext = dr["CutContext"].ToString();
                    }
                    //报修关闭方式
                    string CloseType = "";
                    if(Data.Columns.Contains("CloseType"))
                    {
                        CloseType = dr["CloseType"].ToString();
                    }
                    //是否关闭
                    string IsCosed = "";
                    if(Data.Columns.Contains("IsCosed"))
                    {
                        IsCosed = dr["IsCosed"].ToString();
                    }
                    //未处理原因
                    string CloseReasons = "";
                    if(Data.Columns.Contains("CloseReasons"))
                    {
                        CloseReasons = dr["CloseReasons"].ToString();
                    }
                    //数据包唯一标识
                    string InfoId = "";
                    if(Data.Columns.Contains("InfoId"))
                    {
                        InfoId = dr["InfoId"].ToString();
                    }
                    // CloseType and IsCosed go through Int32.Parse before the update, so an empty
                    // or non-numeric value throws first and the branch returns "false" without
                    // writing anything.
                    try
                    {
                        DBComTables.HSPR.TbHSPRIncidentAccept tb_close = new DBComTables.HSPR.TbHSPRIncidentAccept();
                        tb_close.IncidentID = AppGlobal.StrToLong(IncidentID);
                        tb_close.CloseUserCode = Bp.LoginUserCode;
                        tb_close.CloseUser = Bp.LoginUserName;
                        tb_close.CloseSituation = CutContext;
                        tb_close.CloseType = Int32.Parse(CloseType);
                        tb_close.IsClose = Int32.Parse(IsCosed);
                        // CloseTime is the server's current time formatted with the thread
                        // culture's default DateTime format.
                        tb_close.CloseTime = DateTime.Now.ToString();
                        tb_close.NoNormalCloseReasons = CloseReasons;
                        tb_close.CommID = AppGlobal.StrToInt(Bp.LoginCommID);


                        //更新记录
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentCloseDeal_Update(ref tb_close);

                        //修改坐席系统状态
                        try
                        {
                            // Global_Var is set before the push so that the push can see the
                            // current user. Errors from the push are swallowed, so they never
                            // change the result of the close.
                            Global_Var.LoginUserCode = Bp.LoginUserCode;
                            Global_Var.LoginUserName = Bp.LoginUserName;
                            IncidentAcceptPush_JH.SynchPushWhenClosed(IncidentID);
                
                        }
                        catch (Exception) { }

                        //处理Oa待办的状态
                        if (!string.IsNullOrEmpty(InfoId))
                        {
                            // This notice work runs only when the request carries InfoId.
                            // HK_MessageHis_Update receives that id, and the title and content
                            // strings both embed IncidentID.
                            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HK_MessageHis_Update(InfoId);
                            string Oatitle = "标题:已处理未回访_" + IncidentID + "_ 已办";
                            string oacontent = "已处理未回访_" + IncidentID + "_已处理";
                            // Only warning pushes for this incident with IncidentStep=1 are read,
                            // and only the PushUsers of the first returned row are used.
                            string oaadd = " and IncidentID=" + AppGlobal.StrToLong(IncidentID) + " and IncidentStep=1";

                            DataTable dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentWarningPush_Filter(oaadd);
                            if (dt.Rows.Count > 0)
                            {
                                // Trim(',') drops commas at the ends before splitting, so
                                // ",u1,u2," gives u1 and u2. An inner gap such as "u1,,u2" still
                                // yields an empty code, which matches no user and is skipped
                                // below.
                                string[] Mermbers = dt.Rows[0]["PushUsers"].ToString().Trim(',').Split(',');
                                foreach (string Mem in Mermbers)
                                {
                                    // Each user code has its quotes doubled and is looked up on
                                    // its own, so each recipient costs one Sys_User_Filter query.
                                    string oausersql = " and UserCode='" + Mem.Replace("'", "''") + "'";

                                    DataTable olduser = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).Sys_User_Filter(oausersql);
                                    // An unknown user code leaves the result empty, so that
                                    // recipient is skipped and the rest are still marked done.
                                    if (olduser.Rows.Count == 0) continue;
                                    // The LoginCode of the first matching user is the recipient
                                    // passed to SendLanlingOAToDone.
                                    string oloa_id = olduser.Rows[0]["LoginCode"].ToString();
                                    // The HH in this format is a 24-hour clock, so 14:05 is sent
                                    // as 14:05.
                                    AppGlobal.SendLanlingOAToDone(Oatitle, DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"), oloa_id, oacontent);
                                }                               
                            }

                        }


                        // This line is reached only if every step above succeeded. An exception in
                        // the history update, the filter, a lookup or a send still gives "false",
                        // even though the close update has already been written.
                        res = "true";

                    }
                    catch(Exception Ex)
                    {
                        res = "false";
                    }


                    #endregion
                    break;
                // Returning reads the current incident row first, because each return type copies
                // one of its stored texts into the return record.
                case "BackIncident"://回退报修记录
                    #region 回退报修记录

                    try
                    {
                        //回访原因
                        string BackReasons = "";
                        if(Data.Columns.Contains("BackReasons"))
                        {
                            BackReasons = dr["BackReasons"].ToString();
                        }
                        //回退时间
                        string LastTime = "";
                        if(Data.Columns.Contains("LastTime"))
                        {
                            LastTime = dr["LastTime"].ToString();
                        }
                        //回退用户Code
                        string LastUserCode = "";
                        if(Data.Columns.Contains("LastUserCode"))
                        {
                            LastUserCode = dr["LastUserCode"].ToString();
                        }
                        //回退用户
                        string LastUser = "";
                        if(Data.Columns.Contains("LastUser"))
                        {
                            LastUser = dr["LastUser"].ToString();
                        }
                        //退回类型
                        string BackType = "";
                        if(Data.Columns.Contains("BackType"))
                        {
                            BackType = dr["BackType"].ToString();
                        }
                        //机构Id
                        int CommidId = AppGlobal.StrToInt(Bp.LoginCommID);
                        // A non-empty CommID in the request replaces the login community for the
                        // return update.
                        if(dr.Table.Columns.Contains("CommID") && !string.IsNullOrEmpty(dr["CommID"].ToString())) CommidId = AppGlobal.StrToInt(dr["CommID"].ToString());

                        DBComTables.HSPR.TbHSPRIncidentAcceptNew acceptInfo = null;
                        using(var conn = new SqlConnection(Bp.LoginSQLConnStr))
                        {
                            string sql = "SELECT * FROM Tb_HSPR_IncidentAccept WHERE IncidentID=@IncidentID";
                            // FirstOrDefault yields null when no row has this IncidentID. Reading
                            // DealSituation or CloseSituation below then throws, and the catch
                            // returns "false".
                            var r = conn.Query<DBComTables.HSPR.TbHSPRIncidentAcceptNew>(sql, new { IncidentID = AppGlobal.StrToLong(IncidentID) }).FirstOrDefault();
                            acceptInfo = r;
                        }

                        string userCode = Bp.LoginUserCode;
                        string userName = Bp.LoginUserName;

                        //已关闭完成后退单
                        if (BackType == "CancleFinished")
                        {
                            // "CancleFinished" passes the stored DealSituation and then calls
                            // SyschPushWhenCloseButReturn. Convert.ToDateTime throws on an empty
                            // or unparseable LastTime, which also gives "false".
                            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentCancleFinish_Update(AppGlobal.StrToLong(IncidentID), CommidId, BackReasons, userCode, userName, Convert.ToDateTime(LastTime), LastUserCode, LastUser, acceptInfo.DealSituation);

                            Global_Var.LoginUserName = Bp.LoginUserName;

                            IncidentAcceptPush_JH.SyschPushWhenCloseButReturn(IncidentID);
                        }
                        else if (BackType == "CancleCut")
                        {
                            // "CancleCut" passes the stored CloseSituation, and its push also
                            // receives the stored CloseUser.
                            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentCancleCut_Update(AppGlobal.StrToLong(IncidentID), CommidId, BackReasons, userCode, userName, Convert.ToDateTime(LastTime), LastUserCode, LastUser, acceptInfo.CloseSituation);

                            Global_Var.LoginUserName = Bp.LoginUserName;

                            IncidentAcceptPush_JH.SynchPushWhenReplyButReturn(IncidentID, acceptInfo.CloseUser);
                        }

                        // A BackType that matches neither value runs no update and no push, yet
                        // still returns "true".
                        res = "true";

                    }
                    catch(Exception Ex)
                    {
                        res = "false";
                    }
                    #endregion
                    break;
                case "GetCloseBackInfo"://获取关闭退单信息
                    #region 获取关闭退单信息
                    try
                    {
                        int CommidId = AppGlobal.StrToInt(Bp.LoginCommID);
                        // The close-return history is limited to the login community and this
                        // incident, sorted on CloseGoBackTime with GoBackIID as the key. The
                        // request must carry page and rows.
                        string strCloseWhere = " AND CommID=" + CommidId + " AND IncidentID="+ AppGlobal.StrToLong(IncidentID);
                        

                        int recordCount = 0;
                        int pageCount = 0;
                        ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount, strCloseWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "CloseGoBackTime", 1, "Tb_HSPR_IncidentCloseGoBack", "GoBackIID");
                        res = JSONHelper.ToEasyUiGrid(ds);


                    }
                    catch
                    {
                        res = "false";
                    }
                    break;
                    #endregion
                case "GetIsCloseIncident":
                    #region 是否允许提前关闭该工单
                    try
                    {
                        // This counts rows in Tb_HSPR_IncidentUnnormalClose for the incident that
                        // have the AuditState value written in the query. IncidentID is trimmed
                        // and its quotes are doubled before it is placed in the string.
                        var sqlCon = string.Format(@"    select count(1) as CloseCount from Tb_HSPR_IncidentUnnormalClose
                                                              where AuditState = '审核中' and IncidentID = '{0}' ", dr["IncidentID"].ToString().Trim().Replace("'", "''"));
                        // This query uses PubConstant.PrivateConnectionString, not the login
                        // connection string used by the other branches.
                        DataTable dt = new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString).Query(sqlCon).Tables[0];
                        // The result is the count as text, for example "0" when no such row
                        // exists. A failure gives "false" instead.
                        res = dt.Rows[0]["CloseCount"].ToString();
                    }catch(Exception)
                    {
                        res = "false";
                    }
                    break;
                #endregion
                
                case "GetIncidentReplyInfo": //获取前台回访信息
                    #region 获取前台回访信息
                    try
                    {
                        int CommidId = AppGlobal.StrToInt(Bp.LoginCommID);
                        // Same pattern as the close history: reply rows for this incident in the
                        // login community, sorted on ReplyDate with IID as the key.
                        string strReplyWhere = " AND CommID=" + CommidId + " AND IncidentID=" + AppGlobal.StrToLong(IncidentID);


                        int recordCount = 0;
                        int pageCount = 0;
                        ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount, strReplyWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "ReplyDate", 1, "Tb_HSPR_IncidentReply", "IID");
                        res = JSONHelper.ToEasyUiGrid(ds);


                    }
                    catch
                    {
                        res = "false";
                    }
                    break;
                    #endregion
                case "GetIncidentReplyGoBackInfo": //获取前台回访信息退单信息
                  #region 获取前台回访信息退单信息
                    try
                    {
                        int CommidId = AppGlobal.StrToInt(Bp.LoginCommID);
                        // Reply-return rows are sorted on ReplyGoBackTime with ReplyGoBackIID as
                        // the key.
                        string strReplyGoBackWhere = " AND CommID=" + CommidId + " AND IncidentID=" + AppGlobal.StrToLong(IncidentID);


                        int recordCount = 0;
                        int pageCount = 0;
                        ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount, strReplyGoBackWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "ReplyGoBackTime", 1, "Tb_HSPR_IncidentReplyGoBack", "ReplyGoBackIID");
                        res = JSONHelper.ToEasyUiGrid(ds);


                    }
                    catch
                    {
                        res = "false";
                    }
                    break;
                    #endregion

            }

            // An OpType that matches no case returns the empty string.
            return res;
        }

        /// <summary>
        /// Turns a comma list into a quoted SQL list. For example, "A, 'B'" splits into "A" and "
        /// 'B'", is trimmed to A and B, and returns 'A','B'. An empty input gives a single '' item.
        /// </summary>
        private static string ToQuotedList(string value)
        {
            return string.Join(",", value.Split(',')
                .Select(s => s.Trim().Trim('\''))
                .Select(s => "'" + s.Replace("'", "''") + "'"));
        }

    }
}
