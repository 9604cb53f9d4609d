/*
 * Serves community notice records through one string-keyed entry point. Operate picks a handler by
 * OpType, and every handler reads its inputs from the first row of the passed DataTable. The list
 * handlers build a filter string of AND clauses from that row and the Bp login values. They pass
 * it to BaseGetData.GetList for one page of a view and return the page as EasyUI grid JSON. Save
 * routes to Edit or Insert, which stamp login values onto the model before calling the business
 * rule, and Insert may then start an app push. Del and IsAudit pass the InfoID straight to the
 * business rule.
 */
using BLL.Common;
using Common;
using DBComTables.HSPR;
using DBUtility;
using HM.DBUtility;
using Dapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Security;
using TWTools.Push;
using static Common.Global_Fun;
using static Common.Push;

namespace Libraries
{
    /// <summary>
    /// 社区信息
    /// </summary>
    public class CommInfo : PubInfo
    {
        /// <summary>
        /// Returns whatever the chosen handler returns, and an OpType not in this switch yields an
        /// empty string rather than an error. Every handler reads Data.Rows[0], so an empty table
        /// throws before any work is done.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string Rtn_Str = string.Empty;
            switch (OpType)
            {
                case "List": Rtn_Str = List(Data); break;
                case "fwzn_list": Rtn_Str = fwzn_list(Data); break;
                case "tyfw_list": Rtn_Str = tyfw_list(Data); break;
                case "Save": Rtn_Str = Save(Data); break;
                case "Del": Rtn_Str = Del(Data); break;
                case "IsAudit": Rtn_Str = IsAudit(Data); break;
                case "CommunityInfoList": Rtn_Str = CommunityInfoList(Data); break;
                default: break;
            }
            return Rtn_Str;
        }
        /// <summary>
        /// 社区活动列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string List(DataTable Data)
        {
            // Pages notices for the current login scope. Each clause starts with a space and AND,
            // and the whole string goes to GetList as the condition on
            // view_Tb_HSPR_CommunityInfo_filter, keyed by InfoID and sorted on IssueDate. The page
            // and rows values pick the page, and Convert.ToInt32 throws if either is missing or
            // not a number.
            DataRow DR = Data.Rows[0];

            //'检索条件=====================================
            string SQL_Str = string.Empty;
           
            // A LoginCommID other than "0" keeps the community's own rows plus shared rows whose
            // CommID is 0 and whose InformCommIDList text contains this ID. With "0", a login
            // organ code other than BlocCode limits rows to that organ code, and BlocCode sees
            // every organ.
            if (Bp.LoginCommID != "0")
            {
                SQL_Str += " AND ((CommID=0 AND CHARINDEX('" + Bp.LoginCommID + "',InformCommIDList)>0) OR CommID='" + Bp.LoginCommID + "')";
            }
            else
            {
                if (Bp.LoginOrganCode != TypeRule.TWSysNodeCode.BlocCode)
                    SQL_Str += " AND OrganCode='" + Bp.LoginOrganCode + "'";
            }
            //'活动类型
            if (DR["InfoType"] != null && DR["InfoType"].ToString() != "" && DR["InfoType"].ToString() != "-1")
                SQL_Str += " AND InfoType='" + AppGlobal.ChkStr(DR["InfoType"].ToString()) + "'";
            else
            {
                // A missing, empty or "-1" InfoType does not mean all types: the list falls back
                // to the two types qqts and dtzx only.
                SQL_Str += " and (InfoType = 'qqts' or InfoType = 'dtzx')";
            }
            //'主题
            if (DR["Heading"] != null && DR["Heading"].ToString() != "")
                SQL_Str += " AND Heading like '%" + AppGlobal.ChkStr(DR["Heading"].ToString()) + "%'";
            //'信息来源
            if (DR["InfoSource"] != null && DR["InfoSource"].ToString() != "")
                SQL_Str += " AND InfoSource like '%" + AppGlobal.ChkStr(DR["InfoSource"].ToString()) + "%'";
            //'发布时间检索
            string IsAudit = "";
            // Each date bound applies only when its column exists and is non-empty. DateTime.Parse
            // throws on text it cannot read, and that exception is not caught in List. The start
            // bound keeps the time of day.
            if (DR.Table.Columns.Contains("IssueDateBg") && !string.IsNullOrEmpty(DR["IssueDateBg"].ToString()))
            {
                SQL_Str += " And IssueDate >= '" + DateTime.Parse(DR["IssueDateBg"].ToString().Trim()).ToString("yyyy-MM-dd HH:mm:ss") + "'";
            }
            if (DR.Table.Columns.Contains("IssueDateEnd") && !string.IsNullOrEmpty(DR["IssueDateEnd"].ToString()))
            {
                // The end bound moves one day ahead and drops the time, so an end date of day D
                // compares against midnight at the start of D+1 and rows issued at any time on D
                // are kept.
                SQL_Str += " And IssueDate <= '" + DateTime.Parse(DR["IssueDateEnd"].ToString().Trim()).AddDays(1).ToString("yyyy-MM-dd") + "'";
            }
            //发布截至时间检索
            if (DR.Table.Columns.Contains("ShowEndDateBg") && !string.IsNullOrEmpty(DR["ShowEndDateBg"].ToString()))
            {
                SQL_Str += " And ShowEndDate >= '" + DateTime.Parse(DR["ShowEndDateBg"].ToString().Trim()).ToString("yyyy-MM-dd HH:mm:ss") + "'";
            }
            if (DR.Table.Columns.Contains("ShowEndDateEnd") && !string.IsNullOrEmpty(DR["ShowEndDateEnd"].ToString()))
            {
                // Same one-day widening as the issue-date end bound, applied to ShowEndDate.
                SQL_Str += " And ShowEndDate <= '" + DateTime.Parse(DR["ShowEndDateEnd"].ToString().Trim()).AddDays(1).ToString("yyyy-MM-dd") + "'";
            }
            //'审核检索
            if (DR["IsAudit"] != null && DR["IsAudit"].ToString() != "-1")
            {
                // Reached unless the value is "-1", which leaves audit state unfiltered. "0"
                // matches unaudited rows, NULL included, and any other value, including the empty
                // string a DBNull cell gives, matches IsAudit=1 only.
                IsAudit = AppGlobal.ChkStr(DR["IsAudit"].ToString());
                if (IsAudit == "0")
                {
                    SQL_Str += " AND (IsAudit=0 or IsAudit is null)";
                }
                else
                {
                    SQL_Str += " And IsAudit=1";
                }

            }

            //'查询出所需要的数据

            DataSet DS = BLL.Common.BaseGetData.GetList(Bp.LoginSQLConnStr, out int Rc, out int Tp, SQL_Str.ToString(), System.Convert.ToInt32(DR["page"]), //'用户是以第多少页作为单位的
                System.Convert.ToInt32(DR["rows"].ToString()), "IssueDate", 1, "view_Tb_HSPR_CommunityInfo_filter", "InfoID"); //'活动发布时间

            //'输出结果，现在用Jquery的Easyui的数据表格组件的标准格式，其他的框架可以自己调整
            string S = JSONHelper.ToEasyUiGrid(DS);


            return S;
        }
        /// <summary>
        /// 服务指南列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string fwzn_list(DataTable Data)
        {
            // Requires CommID, and an empty one returns the literal "false" instead of grid JSON.
            // InfoType is always added, without the empty and "-1" checks that List applies, and
            // there is no login-scope clause: the community comes only from the row.
            DataRow DR = Data.Rows[0];

            //'检索条件=====================================
            string SQL_Str = string.Empty;
            if (DR["CommID"].ToString() == "")
                return ("false");

            SQL_Str += " AND CommID='" + AppGlobal.ChkStr(DR["CommID"].ToString()) + "'";
            //'活动类型
         
            SQL_Str += " AND InfoType='" + AppGlobal.ChkStr(DR["InfoType"].ToString()) + "'";



            //'主题
            if (DR["Heading"] != null && DR["Heading"].ToString() != "")
                SQL_Str += " AND Heading like '%" + AppGlobal.ChkStr(DR["Heading"].ToString()) + "%'";

            //'发布开始时间
            //'发布截至时间
            if (DR["IssueDate"] != null && DR["IssueDate"].ToString() != "")
                SQL_Str += " AND IssueDate >= '" + AppGlobal.ChkStr(DR["IssueDate"].ToString()) + "'";
            // IssueDate and ShowEndDate are compared as the caller's text, without the parsing and
            // one-day widening List applies. Whenever an end bound is given, rows with a NULL
            // ShowEndDate are left out.
            if (DR["ShowEndDate"] != null && DR["ShowEndDate"].ToString() != "")
                SQL_Str += " AND ShowEndDate is not null and ShowEndDate <= '" + AppGlobal.ChkStr(DR["ShowEndDate"].ToString()) + "'";
            //'审核检索
            string IsAudit = "";
            // Same audit rule as List: "-1" skips the filter, "0" includes NULL, and anything else
            // means IsAudit=1.
            if (DR["IsAudit"] != null && DR["IsAudit"].ToString() != "-1")
            {
                IsAudit = AppGlobal.ChkStr(DR["IsAudit"].ToString());
                if (IsAudit == "0")
                {
                    SQL_Str += " AND (IsAudit=0 or IsAudit is null)";
                }
                else
                {
                    SQL_Str += " And IsAudit=1";
                }

            }

            //'查询出所需要的数据

            DataSet DS = BLL.Common.BaseGetData.GetList(Bp.LoginSQLConnStr, out int Rc, out int Tp, SQL_Str.ToString(), System.Convert.ToInt32(DR["page"]), //'用户是以第多少页作为单位的
                System.Convert.ToInt32(DR["rows"].ToString()), "IssueDate", 1, "view_Tb_HSPR_CommunityInfo_filter", "InfoID"); //'活动发布时间


            //'输出结果，现在用Jquery的Easyui的数据表格组件的标准格式，其他的框架可以自己调整
            string S = JSONHelper.ToEasyUiGrid(DS);

            return S;
        }
        /// <summary>
        /// 通用服务列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string tyfw_list(DataTable Data)
        {
            // Built exactly like fwzn_list, on the same view with the same filters, so which rows
            // come back depends only on the InfoType and other values in the row.
            DataRow DR = Data.Rows[0];

            //'检索条件=====================================
            string SQL_Str = string.Empty;
            if (DR["CommID"].ToString() == "")
                return ("false");

            SQL_Str += " AND CommID='" + AppGlobal.ChkStr(DR["CommID"].ToString()) + "'";
            //'活动类型


            SQL_Str += " AND InfoType='" + AppGlobal.ChkStr(DR["InfoType"].ToString()) + "'";



            //'主题
            if (DR["Heading"] != null && DR["Heading"].ToString() != "")
                SQL_Str += " AND Heading like '%" + AppGlobal.ChkStr(DR["Heading"].ToString()) + "%'";

            //'发布开始时间
            //'发布截至时间
            if (DR["IssueDate"] != null && DR["IssueDate"].ToString() != "")
                SQL_Str += " AND IssueDate >= '" + AppGlobal.ChkStr(DR["IssueDate"].ToString()) + "'";
            if (DR["ShowEndDate"] != null && DR["ShowEndDate"].ToString() != "")
                SQL_Str += " AND ShowEndDate is not null and ShowEndDate <= '" + AppGlobal.ChkStr(DR["ShowEndDate"].ToString()) + "'";
            //'审核检索
            string IsAudit = "";
            if (DR["IsAudit"] != null && DR["IsAudit"].ToString() != "-1")
            {
                IsAudit = AppGlobal.ChkStr(DR["IsAudit"].ToString());
                if (IsAudit == "0")
                {
                    SQL_Str += " AND (IsAudit=0 or IsAudit is null)";
                }
                else
                {
                    SQL_Str += " And IsAudit=1";
                }

            }

            //'查询出所需要的数据

            DataSet DS = BLL.Common.BaseGetData.GetList(Bp.LoginSQLConnStr, out int Rc, out int Tp, SQL_Str.ToString(), System.Convert.ToInt32(DR["page"]), //'用户是以第多少页作为单位的
                System.Convert.ToInt32(DR["rows"].ToString()), "IssueDate", 1, "view_Tb_HSPR_CommunityInfo_filter", "InfoID"); //'活动发布时间


            //'输出结果，现在用Jquery的Easyui的数据表格组件的标准格式，其他的框架可以自己调整
            string S = JSONHelper.ToEasyUiGrid(DS);

            return S;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Save(DataTable Data)
        {
            // Dispatches on the row's own OpType column, which is separate from the OpType
            // argument of Operate. Only lower-case "edit" and "insert" match, and any other value
            // returns an empty string.
            DataRow DR = Data.Rows[0];
            string S = string.Empty;
            if (DR["OpType"] != null)
            {
                switch (DR["OpType"].ToString())
                {
                    case "edit":
                        S = Edit(Data);
                        break;
                    case "insert":
                        S = Insert(Data);
                        break;
                }
            }
            return S;
        }
        /// <summary>
        /// 编辑
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Edit(DataTable Data)
        {
            // Maps the row onto the model, then replaces CreateUser, CreateTime and OrganCode with
            // the login user, the current local time and the login organ code, whatever the row
            // sent for those fields.
            DataRow DR = Data.Rows[0];
            TbHSPRCommunityInfo c = new TbHSPRCommunityInfo();
            c = BaseModel<TbHSPRCommunityInfo>.ToModel(DR);
            c.CreateUser = Bp.LoginUserCode;
            c.CreateTime = DateTime.Now.ToString();
            c.OrganCode = Bp.LoginOrganCode;
            try
            {
                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommunityInfo_Update(ref c);
                return ("true");
            }
            catch (Exception E)
            {
                // Failures come back as "false:" followed by the exception message, unlike Insert,
                // which returns a fixed message.
                return "false:" + E.Message.ToString();
            }
        }
        /// <summary>
        /// 新增
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Insert(DataTable Data)
        {
            DataRow DR = Data.Rows[0];
            TbHSPRCommunityInfo c = new TbHSPRCommunityInfo();
            // Same mapping and stamping of login user, current time and organ code as Edit.
            c = BaseModel<TbHSPRCommunityInfo>.ToModel(DR);
            c.CreateUser = Bp.LoginUserCode;
            c.CreateTime = DateTime.Now.ToString();
            c.OrganCode = Bp.LoginOrganCode;
            try
            {
                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommunityInfo_Insert(ref c);
                // A login corp ID of "6008" always takes the scheduled audience push in
                // SynchPushNews_bl, whatever IsPush says. Any other corp pushes only when the row
                // has an IsPush column equal to "1". The push reads c.InfoID after the insert
                // call, which receives c by ref.
                if (Global_Var.LoginCorpID == "6008")
                {
                    SynchPushNews_bl(c);
                }
                else
                {
                    if (DR.Table.Columns.Contains("IsPush") && DR["IsPush"].ToString() == "1")
                    {
                        SynchPushNews(c.InfoID.ToString(), c.Heading);
                    }
                }

                return ("true");
            }
            catch (Exception)
            {
                // Any exception from the insert or from SynchPushNews gives the same fixed
                // message, so a failed push after a saved row also reports failure. Exceptions
                // inside SynchPushNews_bl's background task never reach this catch.
                return ("false:新增信息失败");
            }
        }
        /// <summary>
        /// 推送公告
        /// </summary>
        /// <param name="infoId">公告ID</param>
        /// <param name="infoHeader">公告标题</param>
        /// <returns></returns>
        private void SynchPushNews(string infoId, string infoHeader)
        {
            // Sends only when GetAppKeyAndAppSecret returns true and fills the app identifier, key
            // and master secret for Bp.LoginCorpID. Otherwise nothing is sent and no error is
            // raised. The audience is the tag equal to Bp.LoginCommID, and the extras carry InfoID
            // and CommID.
            if (Common.Push.GetAppKeyAndAppSecret(PubConstant.PublicConnectionString, Bp.LoginCorpID, out string appIdentifier, out string appKey, out string masterSecret, true))
            {
                PushModel pushinfo = new PushModel(appKey, masterSecret, PushChannel.ALL, 3);
                pushinfo.AppIdentifier = appIdentifier;
                pushinfo.Badge = 0;
                pushinfo.Command = PushCommand.NEWS_COMMUNITY;
                pushinfo.CommandName = PushCommand.CommandNameDict[PushCommand.NEWS_COMMUNITY];
                // The message is the community name in 【】 followed by the heading, so community X
                // and heading Y give 【X】Y.
                pushinfo.Message = string.Format("【{0}】{1}", Bp.OptCommName, infoHeader);
                pushinfo.Extras.Add("InfoID", infoId);
                pushinfo.Extras.Add("CommID", Bp.LoginCommID);
                pushinfo.Audience.Category = PushAudienceCategory.Tag;
                pushinfo.Audience.Objects.Add(Bp.LoginCommID);
                TWTools.Push.Push.SendAsync(pushinfo);
            }
        }
        /// <summary>
        /// 推送公告
        /// </summary>
        /// <param name="info">公告</param>
        /// <returns></returns>
        private void SynchPushNews_bl(TbHSPRCommunityInfo info)
        {
            // The connection strings and corp ID are read here on the calling thread, before the
            // background task starts, so the task uses the values in effect when Insert ran.
            string publicConnStr = PubConstant.PublicConnectionString;
            string hmWyglConnectionString = PubConstant.PrivateConnectionString;
            string corpId = Global_Var.LoginCorpID;

            // The task runs in the background and this method returns at once, so Insert does not
            // wait for any part of the push.
            Task.Factory.StartNew(async () =>
            {
                // Waits until the notice's IssueDate, and a past or current IssueDate sends at
                // once. Task.Delay takes an int of milliseconds, so each wait is capped at
                // int.MaxValue, about 24.8 days, and the loop re-checks the remaining time until
                // it reaches zero.
                var publishTime = AppGlobal.StrToDate(info.IssueDate);
                TimeSpan waitTime;
                while ((waitTime = publishTime - DateTime.Now) > TimeSpan.Zero)
                {
                    //等待发布时间到达
                    await Task.Delay((int)Math.Min(int.MaxValue, Math.Ceiling(waitTime.TotalMilliseconds)));
                }

                string jgAppKey = null;
                string jgMasterSecret = null;
                string jgAppIdentifier = null;
                string jgJpushKeyAndSecret = AppWebSettings("BL_CustAppJGPushKeySecret");//极光的KeySecret
                string custAppH5Url = AppWebSettings("BL_CustAppH5URL");//APP中H5页面的公共URL（示例：https://站点域名/需要指向的路径）
                if (!string.IsNullOrEmpty(jgJpushKeyAndSecret))
                {
                    // The setting must split into exactly two comma-separated parts, key then
                    // master secret. Any other shape, an empty setting, or an empty
                    // BL_CustAppH5URL ends the task without sending.
                    var tempArr = jgJpushKeyAndSecret.Split(',').Select(o => o.Trim()).ToArray();
                    if (tempArr.Count() == 2)
                    {
                        jgAppKey = tempArr[0];
                        jgMasterSecret = tempArr[1];
                        // The app identifier for this push is the corp ID itself.
                        jgAppIdentifier = corpId;

                        if (!string.IsNullOrEmpty(custAppH5Url))
                        {
                            List<string> selectedCommIdList = new List<string>();
                            List<string> selectedBuildIdList = new List<string>();
                            // Community and building lists come from the saved notice's
                            // comma-separated text with empty entries dropped, so "1,,2" gives 1
                            // and 2.
                            if (!string.IsNullOrEmpty(info.InformCommIDList))
                            {
                                selectedCommIdList.AddRange(info.InformCommIDList.Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                            }
                            if (!string.IsNullOrEmpty(info.InformBuildIDList))
                            {
                                selectedBuildIdList.AddRange(info.InformBuildIDList.Trim().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
                            }

                            PushModel pushinfo = new PushModel(jgAppKey, jgMasterSecret, PushChannel.ALL, 3);
                            pushinfo.AppIdentifier = jgAppIdentifier;
                            pushinfo.Badge = 1;
                            pushinfo.Command = PushCommand.NEWS_COMMUNITY;
                            pushinfo.CommandName = PushCommand.CommandNameDict[PushCommand.NEWS_COMMUNITY];
                            pushinfo.APNSIsProduction = AppWebSettings("BL_AppPushIsProduction") == "1";//是否为苹果生产环境
                            pushinfo.Title = info.InformAbstract;
                            pushinfo.Message = info.Heading;
                            pushinfo.Extras.Add("pushMessageType", "push.announcement_tw");
                            pushinfo.Extras.Add("announcementId", info.InfoID.ToString());
                            // Here the audience is a list of aliases built from phone numbers
                            // below, not a single tag as in SynchPushNews.
                            pushinfo.Audience.Category = PushAudienceCategory.Alias;

                            using (SqlConnection conn = new SqlConnection(hmWyglConnectionString))
                            {
                                List<string> mobileNoList = new List<string>();
                                List<string> aliasList = new List<string>();
                                string sqlStr = null;
                                // Audience choice has a fixed priority. Any build IDs select only
                                // residents of rooms in those buildings, and the community list is
                                // then ignored. Otherwise the listed communities are used, and
                                // failing both, every customer and household outside communities
                                // marked deleted. Each query returns MobilePhone and LinkmanTel
                                // joined by a comma, with NULL turned into empty text.
                                if (selectedBuildIdList.Count() > 0)
                                {
                                    // Rooms are matched to the chosen buildings by the text key
                                    // CommID|BuildSNum, not by BuildID on the room. Only live
                                    // links (IsDelLive=0) and undeleted rooms and people count,
                                    // and UNION drops duplicate phone strings across customers and
                                    // households.
                                    sqlStr = @"SELECT isnull(MobilePhone,'')+','+isnull(LinkmanTel,'') FROM Tb_HSPR_Customer 
                                                WHERE isnull(IsDelete,0)=0 AND CustID IN
                                                (SELECT CustID FROM Tb_HSPR_CustomerLive WHERE IsDelLive=0 AND RoomID IN
                                                    (SELECT RoomID FROM Tb_HSPR_Room WHERE isnull(IsDelete,0)=0 AND 
                                                        convert(VARCHAR(6),CommID)+'|'+convert(NVARCHAR(20),BuildSNum)
                                                            IN(SELECT  convert(VARCHAR(6),CommID)+'|'+convert(NVARCHAR(20),BuildSNum) 
                                                                FROM Tb_HSPR_Building WHERE BuildID IN @BuildIDs)))
                                            UNION
                                            SELECT isnull(MobilePhone,'')+','+isnull(LinkmanTel,'') FROM Tb_HSPR_Household
                                                WHERE isnull(IsDelete,0)=0 AND CustID IN
                                                (SELECT CustID FROM Tb_HSPR_CustomerLive WHERE IsDelLive=0 AND RoomID IN
                                                    (SELECT RoomID FROM Tb_HSPR_Room WHERE isnull(IsDelete,0)=0 AND
                                                        convert(VARCHAR(6),CommID)+'|'+convert(NVARCHAR(20),BuildSNum)
                                                            IN(SELECT  convert(VARCHAR(6),CommID)+'|'+convert(NVARCHAR(20),BuildSNum)
                                                                FROM Tb_HSPR_Building WHERE BuildID IN @BuildIDs)))";
                                }
                                else if (selectedCommIdList.Count() > 0)
                                {
                                    sqlStr = @"SELECT isnull(MobilePhone,'')+','+isnull(LinkmanTel,'') FROM Tb_HSPR_Customer 
                                                WHERE isnull(IsDelete,0)=0 AND CommID IN @CommIDs
                                            UNION
                                            SELECT isnull(MobilePhone,'')+','+isnull(LinkmanTel,'') FROM Tb_HSPR_Household
                                                WHERE isnull(IsDelete,0)=0 AND CommID IN @CommIDs";
                                }
                                else
                                {
                                    //未指定社区或者楼幢
                                    sqlStr = $@"SELECT isnull(MobilePhone,'')+','+isnull(LinkmanTel,'') FROM Tb_HSPR_Customer 
                                                WHERE isnull(IsDelete,0)=0 AND CommID NOT IN(SELECT CommID FROM Tb_HSPR_Community a WHERE isnull(a.IsDelete,0)=1)
                                             UNION
                                            SELECT isnull(MobilePhone,'')+','+isnull(LinkmanTel,'') FROM Tb_HSPR_Household 
                                              WHERE isnull(IsDelete,0)=0 AND CommID NOT IN(SELECT CommID FROM Tb_HSPR_Community a WHERE isnull(a.IsDelete,0)=1)";
                                }

                                if (!string.IsNullOrEmpty(sqlStr))
                                {
                                    // Dapper expands each list parameter into an IN list. Both
                                    // lists are always passed, even when the chosen query uses
                                    // only one of them.
                                    mobileNoList.AddRange(conn.Query<string>(sqlStr, new { BuildIDs = selectedBuildIdList, CommIDs = selectedCommIdList }).ToList());

                                    if (mobileNoList.Count() > 0)
                                    {
                                        foreach (string mobileTelNoStr in mobileNoList)
                                        {
                                            if (mobileTelNoStr != null && !string.IsNullOrEmpty(mobileTelNoStr.ToString().Trim()))
                                            {
                                                // One stored field may hold several numbers, so it
                                                // is split on ASCII and full-width commas and
                                                // semicolons, slashes, backslashes, pipes,
                                                // ampersands, the enumeration comma and spaces.
                                                // "A,B/C" gives A, B and C, and an empty side of the
                                                // joined pair is dropped.
                                                string[] mobileNo = mobileTelNoStr.ToString().Trim().Split(new char[] { ',', '，', '|', '、', '&', '；', ';', '/', '\\', ' ' }, StringSplitOptions.RemoveEmptyEntries);
                                                if (mobileNo.Length > 0)
                                                {
                                                    // Each number becomes an alias by appending the
                                                    // BL_CustAppJGPushAliasSuffix setting.
                                                    pushinfo.Audience.Objects.AddRange(mobileNo.Distinct().Select(m => m = m + AppWebSettings("BL_CustAppJGPushAliasSuffix")));
                                                }
                                            }
                                        }
                                        // Duplicate aliases across rows are removed here. The list
                                        // is then sent in batches of at most 100 with a one-second
                                        // pause after each send, so 250 aliases go out as 100, 100
                                        // and 50.
                                        mobileNoList = pushinfo.Audience.Objects.Distinct().ToList();
                                        string jpushResultStr = "";
                                        while (mobileNoList.Count() > 0)
                                        {
                                            // The same PushModel is reused for every batch, so its
                                            // audience must be cleared before each one.
                                            pushinfo.Audience.Objects.Clear();
                                            if (mobileNoList.Count() >= 100)
                                            {
                                                pushinfo.Audience.Objects.AddRange(mobileNoList.GetRange(0, 100));
                                                mobileNoList.RemoveRange(0, 100);
                                            }
                                            else
                                            {
                                                pushinfo.Audience.Objects.AddRange(mobileNoList);
                                                mobileNoList.Clear();
                                            }
                                            jpushResultStr = TWTools.Push.Push.SendAsync(pushinfo);
                                            Thread.Sleep(1000);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            });
        }
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Del(DataTable Data)
        {
            DataRow DR = Data.Rows[0];
            // Deletes by the row's InfoID and returns "true" without checking the outcome. An
            // exception from the business rule is not caught here and reaches the caller of
            // Operate.
            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommunityInfo_Delete(DR["InfoID"].ToString());
            return ("true");
        }
        /// <summary>
        /// 是否屏蔽
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string IsAudit(DataTable Data)
        {
            DataRow DR = Data.Rows[0];
            // Passes the InfoID to HSPR_CommunityInfo_Shield, which decides how the record
            // changes. Returns "true" whenever no exception is raised.
            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommunityInfo_Shield(DR["InfoID"].ToString());
            return ("true");
        }
        /// <summary>
        /// 社区看板首页
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CommunityInfoList(DataTable Data)
        {
            // Requires CommID, and an empty one returns "false". InfoType and Heading are
            // optional, there is no audit filter, and the query runs on
            // view_HSPR_CommunityInfo_filter, a different view name from the other lists.
            DataRow DR = Data.Rows[0];

            //'检索条件=====================================
            string SQL_Str = string.Empty;
            if (DR["CommID"].ToString() == "")
                return ("false");

            SQL_Str += " AND CommID='" + AppGlobal.ChkStr(DR["CommID"].ToString()) + "'";
            //'活动类型
            if (DR["InfoType"] != null && DR["InfoType"].ToString() != "" && DR["InfoType"].ToString() != "-1")
                SQL_Str += " AND InfoType='" + AppGlobal.ChkStr(DR["InfoType"].ToString()) + "'";

            //'主题
            if (DR["Heading"] != null && DR["Heading"].ToString() != "")
                SQL_Str += " AND Heading like '%" + AppGlobal.ChkStr(DR["Heading"].ToString()) + "%'";

            //'活动开始时间
            string IssueDate = "";
            if (DR["IssueDate"] != null && DR["IssueDate"].ToString() != "")
            {
                IssueDate = AppGlobal.ChkStr(DR["IssueDate"].ToString());
                // The start date is wrapped as convert(datetime, '...'), so the text is converted
                // in the database, not parsed in C#.
                IssueDate = string.Format("convert(datetime, '{0}')", IssueDate);
                SQL_Str += " AND IssueDate >= " + IssueDate;
            }

            //'查询出所需要的数据

            DataSet DS = BLL.Common.BaseGetData.GetList(Bp.LoginSQLConnStr, out int Rc, out int Tp, SQL_Str.ToString(), System.Convert.ToInt32(DR["page"]), //'用户是以第多少页作为单位的
                System.Convert.ToInt32(DR["rows"].ToString()), "IssueDate", 1, "view_HSPR_CommunityInfo_filter", "InfoID"); //'活动发布时间


            //'输出结果，现在用Jquery的Easyui的数据表格组件的标准格式，其他的框架可以自己调整
            string S = JSONHelper.ToEasyUiGrid(DS);

            return S;
        }
    }
}
