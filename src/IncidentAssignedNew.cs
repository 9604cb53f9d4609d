/*
 * Handles incident dispatch requests that arrive as a DataTable, where only the first row is read.
 * Operate copies each optional column of that row into a local string and fills a
 * TbHSPRIncidentAcceptNew model. It then branches on OpType into assignment, adding a reminder,
 * discarding an incident, or a paged search, and returns the outcome as a string. Assignment calls
 * the stored procedure Proc_HSPR_IncidentAccept_Assigned once per incident, each time with a newly
 * obtained coordinate number, and then pushes a notification. JsonToDataTable is a separate helper
 * that turns a JSON array of objects into a DataTable whose columns come from the first object.
 */
using BusinessRule;
using Common;
using DapperExtensions.Mapper;
using DBComTables.HSPR;
            using Model;
using Newtonsoft.Json;
            using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using TWTools;

namespace Libraries
{

    using Dapper;

    using DBUtility;

    using TypeRule;

    /// <summary>
    /// 事项下达
    /// </summary>
    public class IncidentAssignedNew : PubInfo
    {
        #region 派生类要实现的用于OperateJS提交而做的操作

        /// <summary>
        /// 派生类要实现的用于OperateJS提交而做的操作
        /// </summary>
        /// <param name="OpType">操作类型</param>
        /// <param name="Data">数据形参</param>
        /// <returns>返回数据集</returns>
        public override string Operate(string OpType, DataTable Data)
        {
            // Reply string returned to the caller. Each branch sets its own format: "true",
            // "false:message", "false|message", "true|废弃成功!" or EasyUI grid JSON. An OpType that
            // matches no case leaves it as "".
            string bl = "";
            DataSet ds = new DataSet();
            int RecordCount;
            int PageCount_Common;
            // Only the first row is used, so an empty table throws IndexOutOfRangeException here
            // before any branch runs.
            DataRow dr = Data.Rows[0];
            string IncidentNum = "";
            string ClassName = "";
            string SelClass = "";
            string CustName = "";
            string RoomSign = "";
            string CustID = "";
            string RoomID = "";
            string TypeID = "";
            string IncidentBeginDate = "";
            string IncidentEndDate = "";
            string IncidentID = "";
            string Phone = "";
            string InfoID = "";
            string InfoContent = "";
            string RemindersType = "";
            string Remark = "";
            string IsSendMessage = "";
            string SendMessage = "";
            string PhrasesCom = "";
            string RegionalID = "";
            string RegionalPlace = "";
            string RegionalName = "";
            string RegionalNum = "";
            string RegionalMemo = "";
            string IncidentPlace = "";
            string IncidentMan = "";
            string IncidentDate = "";
            string InfoSource = "";
            string DealLimit = "";
            string IncidentContent = "";
            string ReserveDate = "";
            string ReserveLimit = "";
            string AdmiMan = "";
            string DeviceID = "";
            string LocationID = "";
            string imgSpan = "";
            string DrDispType = "";
            string ReserveStartDate = "";
            string ReserveEndDate = "";
            string CoordinateNum = "";
            string CoordinateNum2 = "";
            string CoordinateNum3 = "";
            string SelRoomID = "";
            string hiDispType = "";
            // Defaults to "0". In search this means pending, and the incident-date range filter is
            // skipped unless the caller sends "1".
            string IsSearch = "0";      //  0=未调度,1=已调度
            string DispMan = "";
            string IsTouSu = "";
            string Duty = "";
            string IncidentSource = "";
            string DispDate = "";
            string DealMan = "";
            string UserCode = "";  // 处理人员编码
            string DispType = "";//调度类型（0=正常调度,1电话调度）
            string BigCorpTypeID = "";//一级分类编号
            string CommID = "";
            string BigCorpTypeCode = "";//一级分类编码
            string DeleteMan = "";
            string DispRemarks = "";//调度要求

            #region 赋值

            // 添加时报事部门赋值为当前登录者的存储小区
            if (Data.Columns.Contains("CommID") && dr["CommID"].ToString() != "0")
            {
                // A posted CommID of "0" is ignored, so the login fallback below handles it.
                CommID = dr["CommID"].ToString();
            }
            // CommID == 0，取登录者小区ID
            if (AppGlobal.StrToInt(CommID) == 0)
            {
                // Whenever the posted value converts to 0 through StrToInt, the logged-in user's
                // community is used. Only the reminder branch reads CommID.
                CommID = Bp.LoginCommID;
            }


            // Every column is optional. A missing column keeps the default above. A DBNull value
            // becomes "" because DBNull.ToString returns an empty string.
            if (Data.Columns.Contains("IncidentID")) { IncidentID = dr["IncidentID"].ToString(); }
            if (Data.Columns.Contains("IncidentNum")) { IncidentNum = dr["IncidentNum"].ToString(); }
            if (Data.Columns.Contains("ClassName")) { ClassName = dr["ClassName"].ToString(); }
            if (Data.Columns.Contains("SelClass")) { SelClass = dr["SelClass"].ToString(); }
            if (Data.Columns.Contains("CustName")) { CustName = dr["CustName"].ToString(); }
            if (Data.Columns.Contains("RoomSign")) { RoomSign = dr["RoomSign"].ToString(); }
            if (Data.Columns.Contains("CustID")) { CustID = dr["CustID"].ToString(); }
            if (Data.Columns.Contains("RoomID")) { RoomID = dr["RoomID"].ToString(); }
            if (Data.Columns.Contains("TypeID")) { TypeID = dr["TypeID"].ToString(); }
            if (Data.Columns.Contains("IncidentBeginDate")) { IncidentBeginDate = dr["IncidentBeginDate"].ToString(); }
            if (Data.Columns.Contains("IncidentEndDate")) { IncidentEndDate = dr["IncidentEndDate"].ToString(); }
            if (Data.Columns.Contains("Phone")) { Phone = dr["Phone"].ToString(); }
            if (Data.Columns.Contains("InfoID")) { InfoID = dr["InfoID"].ToString(); }
            if (Data.Columns.Contains("InfoContent")) { InfoContent = dr["InfoContent"].ToString(); }
            if (Data.Columns.Contains("RemindersType")) { RemindersType = dr["RemindersType"].ToString(); }
            if (Data.Columns.Contains("Remark")) { Remark = dr["Remark"].ToString(); }
            if (Data.Columns.Contains("IsSendMessage")) { IsSendMessage = dr["IsSendMessage"].ToString(); }
            if (Data.Columns.Contains("SendMessage")) { SendMessage = dr["SendMessage"].ToString(); }
            if (Data.Columns.Contains("PhrasesCom")) { PhrasesCom = dr["PhrasesCom"].ToString(); }
            if (Data.Columns.Contains("RegionalID")) { RegionalID = dr["RegionalID"].ToString(); }
            if (Data.Columns.Contains("RegionalPlace")) { RegionalPlace = dr["RegionalPlace"].ToString(); }
            if (Data.Columns.Contains("RegionalName")) { RegionalName = dr["RegionalName"].ToString(); }
            if (Data.Columns.Contains("RegionalNum")) { RegionalNum = dr["RegionalNum"].ToString(); }
            if (Data.Columns.Contains("RegionalMemo")) { RegionalMemo = dr["RegionalMemo"].ToString(); }
            if (Data.Columns.Contains("IncidentPlace")) { IncidentPlace = dr["IncidentPlace"].ToString(); }
            if (Data.Columns.Contains("IncidentMan")) { IncidentMan = dr["IncidentMan"].ToString(); }
            if (Data.Columns.Contains("IncidentDate")) { IncidentDate = dr["IncidentDate"].ToString(); }
            if (Data.Columns.Contains("InfoSource")) { InfoSource = dr["InfoSource"].ToString(); }
            if (Data.Columns.Contains("DealLimit")) { DealLimit = dr["DealLimit"].ToString(); }
            if (Data.Columns.Contains("IncidentContent")) { IncidentContent = dr["IncidentContent"].ToString(); }
            if (Data.Columns.Contains("ReserveDate")) { ReserveDate = dr["ReserveDate"].ToString(); }
            if (Data.Columns.Contains("ReserveLimit")) { ReserveLimit = dr["ReserveLimit"].ToString(); }
            if (Data.Columns.Contains("AdmiMan")) { AdmiMan = dr["AdmiMan"].ToString(); }
            if (Data.Columns.Contains("DeviceID")) { DeviceID = dr["DeviceID"].ToString(); }
            if (Data.Columns.Contains("LocationID")) { LocationID = dr["LocationID"].ToString(); }
            if (Data.Columns.Contains("imgSpan")) { imgSpan = dr["imgSpan"].ToString(); }
            if (Data.Columns.Contains("DrDispType")) { DrDispType = dr["DrDispType"].ToString(); }
            if (Data.Columns.Contains("ReserveStartDate")) { ReserveStartDate = dr["ReserveStartDate"].ToString(); }
            if (Data.Columns.Contains("ReserveEndDate")) { ReserveEndDate = dr["ReserveEndDate"].ToString(); }
            if (Data.Columns.Contains("CoordinateNum")) { CoordinateNum = dr["CoordinateNum"].ToString(); }
            if (Data.Columns.Contains("CoordinateNum2")) { CoordinateNum2 = dr["CoordinateNum2"].ToString(); }
            if (Data.Columns.Contains("CoordinateNum3")) { CoordinateNum3 = dr["CoordinateNum3"].ToString(); }
            if (Data.Columns.Contains("SelRoomID")) { SelRoomID = dr["SelRoomID"].ToString(); }
            if (Data.Columns.Contains("hiDispType")) { hiDispType = dr["hiDispType"].ToString(); }
            if (Data.Columns.Contains("IsSearch")) { IsSearch = dr["IsSearch"].ToString(); }
            if (Data.Columns.Contains("DispMan")) { DispMan = dr["DispMan"].ToString(); }
            if (Data.Columns.Contains("IsTouSu")) { IsTouSu = dr["IsTouSu"].ToString(); }
            if (Data.Columns.Contains("Duty")) { Duty = dr["Duty"].ToString(); }
            if (Data.Columns.Contains("IncidentSource")) { IncidentSource = dr["IncidentSource"].ToString(); }
            if (Data.Columns.Contains("DispDate")) { DispDate = dr["DispDate"].ToString(); }
            if (Data.Columns.Contains("DealMan")) { DealMan = dr["DealMan"].ToString(); }
            // The handler code is read from the column "UserCodes", plural, but stored in
            // UserCode.
            if (Data.Columns.Contains("UserCodes")) { UserCode = dr["UserCodes"].ToString(); }
            if (Data.Columns.Contains("DispType")) { DispType = dr["DispType"].ToString(); }
            if (Data.Columns.Contains("BigCorpTypeID")) { BigCorpTypeID = dr["BigCorpTypeID"].ToString(); }
            if (Data.Columns.Contains("BigCorpTypeCode")) { BigCorpTypeCode = dr["BigCorpTypeCode"].ToString(); }
            if (Data.Columns.Contains("DispRemarks")) { DispRemarks = dr["DispRemarks"].ToString(); }

            // 下达数据Model
            TbHSPRIncidentAcceptNew model = new TbHSPRIncidentAcceptNew();

            // ToModel maps the whole row first. The assignments below then overwrite the mapped
            // fields with converted values. CommID is taken straight from the login and not from
            // the resolved CommID above. DispType is fixed at 1 regardless of the posted value.
            model = BaseModel<TbHSPRIncidentAcceptNew>.ToModel(Data.Rows[0]);
            model.IncidentID = AppGlobal.StrToLong(IncidentID);
            model.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            
            model.TypeID = TypeID;
            model.IncidentNum = IncidentNum;
            model.IncidentPlace = IncidentPlace;
            model.CustID = AppGlobal.StrToLong(CustID);
            model.RoomID = AppGlobal.StrToLong(RoomID);
            model.RegionalID = AppGlobal.StrToLong(RegionalID);
            model.IncidentMan = IncidentMan;
            model.IncidentDate = IncidentDate;
            // The posted InfoSource column is what fills the model's IncidentMode.
            model.IncidentMode = InfoSource;
            model.DealLimit = AppGlobal.StrToDec(DealLimit);
            model.IncidentContent = IncidentContent;
            model.ReserveDate = ReserveDate;
            model.ReserveLimit = AppGlobal.StrToInt(ReserveLimit);
            model.Phone = Phone;
            model.AdmiMan = AdmiMan;
            model.DeviceID = AppGlobal.StrToLong(DeviceID);
            model.LocationID = AppGlobal.StrToLong(LocationID);
            model.IncidentImgs = imgSpan;
            model.CoordinateNum = CoordinateNum;
            model.DispType = 1;
            model.DealManCode = UserCode;
            #endregion

            // Only the branches below act on the request. The model built above is not passed to
            // any of them.
            switch (OpType)
            {
                case "batch":  //批量调度                
                    // A non-empty IncidentID means a single incident is assigned with the posted
                    // DispType. Otherwise the IDs come from the IncidentAssignedIncidentIDs column
                    // and each is assigned with DispType 0.
                    if (IncidentID != "")//如果有IncidentID，就进行批量则派
                    {
                        #region  批量则派and单个指派
                        //根据小区ID，调度类型，报事序号值(类型:年 共8位)获得调度流水号.
                        CoordinateNum = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAssigned_GetCoordinateNum(AppGlobal.StrToInt(Bp.LoginCommID), TypeRule.TWIncidentDispType.Dispatching, "P");
                        // The coordinate number was fetched before this try. If that lookup
                        // throws, the exception leaves Operate instead of becoming a "false:"
                        // reply.
                        try
                        {

                            // One connection is used for this single call. Dapper opens a closed
                            // connection for Execute and closes it again, and the using block
                            // disposes it.
                            using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
                            {
                                var p = new DynamicParameters();
                                // All values are passed as the raw posted strings, so any
                                // conversion to column types happens inside the stored procedure.
                                p.Add("@IncidentID", IncidentID);
                                p.Add("@DispType", DispType);
                                p.Add("@Duty", Duty);
                                p.Add("@DispMan", DispMan);
                                p.Add("@DispDate", DispDate);
                                p.Add("@DealMan", DealMan);
                                p.Add("@CoordinateNum", CoordinateNum);
                                // BigCorpTypeCode is sent only on this single-incident path. The
                                // batch loop below omits it.
                                p.Add("@BigCorpTypeCode", BigCorpTypeCode);
                                p.Add("@BigCorpTypeID", BigCorpTypeID);
                                p.Add("@UserCode", UserCode);
                                p.Add("@DealLimit", DealLimit);
                                p.Add("@DispRemarks", DispRemarks);

                                //执行修改的存储过程
                                conn.Execute("Proc_HSPR_IncidentAccept_Assigned", param: p, commandTimeout: 120, commandType: CommandType.StoredProcedure);
                                // The push runs only after the procedure returns without error. If
                                // the push itself throws, the reply is "false:" even though the
                                // assignment is already written.
                                IncidentAcceptPush_JH.SynchPushAfterAssign(IncidentID);

                                bl = "true";
                            }
                        }
                        catch (Exception ex)
                        {
                            // This path separates status and message with a colon, while the batch
                            // path uses "|". Callers parsing the reply must handle both.
                            bl = "false:" + ex.Message;
                        }
                        break;
                        #endregion
                    }
                    else  //如果没有有IncidentID，就进行批量则派
                    {
                        #region  批量则派
                        string id = Data.Rows[0]["IncidentAssignedIncidentIDs"].ToString();
                        // IDs are "|"-separated, with empty entries dropped. For example,
                        // "101|102||" gives ["101","102"]. An empty string gives no IDs, so the
                        // loop is skipped and the reply is "true". This column is required here;
                        // if it is absent, the DataRow indexer throws ArgumentException outside
                        // the try.
                        string[] IncidentIDArray = Data.Rows[0]["IncidentAssignedIncidentIDs"].ToString().Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                        // Every incident in the batch is assigned with DispType 0, whatever
                        // DispType was posted.
                        var DispType1 = 0;
                        try
                        {
                            // The loop variable holds an incident ID despite its name. Each
                            // incident gets its own coordinate number, connection, procedure call
                            // and push. The calls are not wrapped together, so if the third of
                            // five IDs fails, the first two stay assigned and the rest are not
                            // attempted.
                            foreach (var RegionalID1 in IncidentIDArray)
                            {
                                //根据小区ID，调度类型，报事序号值(类型:年 共8位)获得调度流水号.
                                CoordinateNum = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAssigned_GetCoordinateNum(AppGlobal.StrToInt(Bp.LoginCommID), TypeRule.TWIncidentDispType.Dispatching, "P");
                                using (IDbConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
                                {
                                    var p = new DynamicParameters();
                                    p.Add("@IncidentID", RegionalID1);
                                    p.Add("@DispType", DispType1);
                                    p.Add("@Duty", Duty);
                                    p.Add("@DispMan", DispMan);
                                    p.Add("@DispDate", DispDate);
                                    p.Add("@DealMan", DealMan);
                                    p.Add("@CoordinateNum", CoordinateNum);
                                    p.Add("@BigCorpTypeID", BigCorpTypeID);
                                    p.Add("@UserCode", UserCode);
                                    p.Add("@DealLimit", DealLimit);
                                    p.Add("@DispRemarks", DispRemarks);
                                    //执行修改的存储过程
                                    conn.Execute("Proc_HSPR_IncidentAccept_Assigned", param: p, commandTimeout: 120, commandType: CommandType.StoredProcedure);
                                    IncidentAcceptPush_JH.SynchPushAfterAssign(RegionalID1);
                                }
                            }
                            // This is reached only when every ID in the list was assigned and
                            // pushed without an exception.
                            bl = "true";

                        }
                        catch (Exception ex)
                        {
                            // The first failure ends the loop and the reply carries only that
                            // exception's message.
                            bl = "false|" + ex.Message;
                        }

                        break;
                        #endregion

                    }

                // Records a reminder (催单) against an incident, then sends a push whose kind
                // depends on whether the incident was already dispatched.
                case "addReminders":   //添加催单            
                    try
                    {
                        // The reminder date is the server's current local time, and the user
                        // fields come from the login, not from the posted row.
                        TbHSPRIncidentRemindersInfo IncidentRemindersInfo = new TbHSPRIncidentRemindersInfo();
                        // 要催死的报事任务ID，与催单基础信息表中的外键一致
                        IncidentRemindersInfo.InfoID = AppGlobal.StrToLong(InfoID);
                        //报事ID
                        IncidentRemindersInfo.IncidentID = AppGlobal.StrToLong(IncidentID);
                        //小区表
                        IncidentRemindersInfo.CommID = AppGlobal.StrToInt(CommID);
                        //质检时间
                        IncidentRemindersInfo.RemindersDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                        //质检人员编码 (工号)
                        IncidentRemindersInfo.UserID = Bp.LoginUserCode;
                        //质检人员 (姓名)
                        IncidentRemindersInfo.UserName = Bp.LoginUserName;
                        //删除标记
                        IncidentRemindersInfo.IsDelete = 0;


                        // Only the exact string "0" inserts a new reminder. Any other InfoID,
                        // including "" from a missing column, goes to the update path.
                        if (InfoID == "0")
                        {
                            // The model is passed by ref, so the business rule can write values
                            // back into it, for example a generated key.
                            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentRemindersInfo_Insert(ref IncidentRemindersInfo);

                        }
                        else
                        {
                            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentRemindersInfo_Update(ref IncidentRemindersInfo);
                        }

                        // DispType "1" is the already-assigned case and sends the urging push for
                        // dispatched incidents. Every other value, including "", sends the
                        // not-yet-assigned variant. In both cases Global_Var.LoginUserName is set
                        // to the current user immediately before the push.
                        if (DispType == "1")
                        {
                            Global_Var.LoginUserName = Bp.LoginUserName;

                            IncidentAcceptPush_JH.SynchPushUrgingAfterAssigned(IncidentID);
                        }
                        else
                        {
                            Global_Var.LoginUserName = Bp.LoginUserName;
                            IncidentAcceptPush_JH.SynchPushUrgingWhenNotAssign(IncidentID);
                        }
                        bl = "true";
                    }
                    catch
                    {
                        // The exception is discarded, so this reply carries no message, unlike the
                        // other branches.
                        bl = "false";
                    }

                    break;

                // Discards an incident. The business rule receives the incident ID, the posted
                // date and reason, the posted deleter name, and the logged-in user's code.
                case "delete":  //删除报事下达

                    try
                    {
                        string strDeleteReasons = string.Empty;     //删除原因
                        string strDeleteDate = string.Empty;        //删除日期
                        // The deleter code always comes from the login. Only the display name
                        // DeleteMan and the date and reason can come from the request.
                        string strDeleteManCode = Bp.LoginUserCode; //删除人编码

                        if (Data.Columns.Contains("DeleteReasons")) { strDeleteReasons = dr["DeleteReasons"].ToString(); }
                        if (Data.Columns.Contains("DeleteDate")) { strDeleteDate = dr["DeleteDate"].ToString(); }
                        if (Data.Columns.Contains("DeleteMan")) { DeleteMan = dr["DeleteMan"].ToString(); }

                        //删除报事下达数据
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAccept_Delete(AppGlobal.StrToLong(IncidentID), AppGlobal.StrToDate(strDeleteDate),
                            AppGlobal.ChkStr(strDeleteReasons), DeleteMan, strDeleteManCode);

                        // Success and failure replies both use "status|message", so the caller can
                        // split on the first "|".
                        bl = "true|废弃成功!";

                    }
                    catch (Exception ex)
                    {
                        bl = "false|废弃失败!!(" + ex.Message.ToString() + ")";
                    }

                    break;

                case "search":          //查询事项登记数据

                    // The variable is reused. It first holds the login community ID for the
                    // filter, and GetList later overwrites it through its out parameter.
                    PageCount_Common = AppGlobal.StrToInt(Bp.LoginCommID);
                    // Base filter, which every extra condition is ANDed onto: records that are not
                    // deleted, have DispType 0 and DrClass 1, belong to the login community, and
                    // have DealState null or different from 1.
                    string strWhere_personCustomerre = "  and IsDelete = 0  and  DispType = 0  and DrClass = 1  And CommID = " + PageCount_Common + " and (DealState is null or DealState <> 1) ";

                    //待处理
                    if (IsSearch == "0")
                    {
                        // When IsSearch is "0", DrDispType is reset to "0" here.
                        DrDispType = "0";
                    }
                    //报事位置
                    if (IncidentPlace != "" && IncidentPlace != "报事位置")
                    {
                        // The literal placeholder text "报事位置" is treated the same as an empty
                        // field, so an unedited input box adds no filter. Single quotes are
                        // doubled to keep the literal intact.
                        strWhere_personCustomerre += " and IncidentPlace = '" + IncidentPlace.Replace("'", "''") + "' ";
                    }
                    if (TypeID != "")
                    {
                        // Quotes are removed and the list is split on commas. Each non-blank code
                        // becomes a substring match, and the matches are ORed. For example,
                        // "01,0203" adds " and ( TypeCode like '%01%' OR TypeCode like '%0203%')".
                        // Trim is used only for the blank test, so surrounding spaces stay in the
                        // pattern.
                        var TypeIDs = TypeID.Replace("'", "").Split(new char[] { ',' });
                        string SqlName = "";
                        for (int i = 0; i < TypeIDs.Length; i++)
                        {
                            if (TypeIDs[i].Trim() != "")
                            {
                                if (SqlName == "")
                                {
                                    SqlName = SqlName + " TypeCode like '%" + TypeIDs[i] + "%'";
                                }
                                else
                                {
                                    SqlName = SqlName + " OR TypeCode like '%" + TypeIDs[i] + "%'";
                                }
                            }

                        }
                        if (SqlName != "")
                        {
                            strWhere_personCustomerre += " and (" + SqlName + ")";
                        }
                    }
                    // 按等级过滤
                    if (SelClass != string.Empty && SelClass != "0")
                    {
                        // Filters on the first character of ClassID, compared with the integer
                        // grade. SelClass "" or "0" means all grades.
                        strWhere_personCustomerre += " and substring(ClassID,1,1) = " + AppGlobal.StrToInt(SelClass) + " ";
                    }

                    //调度时间
                    if (IsSearch == "1")
                    {
                        // The incident-date range applies only when both ends are given. Supplying
                        // only one of the two dates adds no date condition at all.
                        if (IncidentBeginDate != "" && IncidentEndDate != "")
                        {
                            string Min = AppGlobal.StrDateToDate(IncidentBeginDate.ToString());
                            if (Min != "")
                            {
                                strWhere_personCustomerre += "and IncidentDate >= '" + Min + "' ";
                            }
                            // The upper bound is set to 23:59:59 on the end day, so records from
                            // anywhere on that day still match.
                            string Max = AppGlobal.StrDateToDate(IncidentEndDate.ToString()) + " 23:59:59";
                            if (Max != "")
                            {
                                strWhere_personCustomerre += "and IncidentDate <= '" + Max + "' ";
                            }
                        }
                    }
                    //预约时间
                    if (ReserveStartDate != "" && ReserveEndDate != "")
                    {
                        // The reservation range follows the same rules as the incident range above
                        // but applies regardless of IsSearch.
                        string Min = AppGlobal.StrDateToDate(ReserveStartDate);
                        if (Min != "")
                        {
                            strWhere_personCustomerre += " and ReserveDate > = '" + Min + "'";
                        }
                        string Max = AppGlobal.StrDateToDate(ReserveEndDate) + " 23:59:59";
                        if (Max != "")
                        {
                            strWhere_personCustomerre += " and ReserveDate < = '" + Max + "'";
                        }
                    }
                    //事项单号
                    if (IncidentNum != "")
                    {
                        // ToWildcard is applied before quotes are doubled, and the result is
                        // wrapped in % for a contains match.
                        strWhere_personCustomerre += " and IncidentNum like '%" + AppGlobal.ToWildcard(IncidentNum).Replace("'", "''") + "%' ";
                    }
                    //派工单号
                    if (CoordinateNum != "")
                    {
                        // Each of the three number fields also fixes DispType to its own
                        // TWIncidentDispType value. This condition is added on top of the base
                        // DispType = 0 condition.
                        strWhere_personCustomerre += " and DispType = " + TWIncidentDispType.Dispatching + " and CoordinateNum like '%" + AppGlobal.ToWildcard(CoordinateNum).Replace("'", "''") + "%'";
                    }
                    //协调单号
                    if (CoordinateNum2 != "")
                    {
                        strWhere_personCustomerre += " and DispType = " + TWIncidentDispType.Coordination + " and CoordinateNum like '%" + AppGlobal.ToWildcard(CoordinateNum2).Replace("'", "''") + "%'";
                    }
                    //口头命令号
                    if (CoordinateNum3 != "")
                    {
                        strWhere_personCustomerre += " and DispType = " + TWIncidentDispType.OralDispatching + " and CoordinateNum like '%" + AppGlobal.ToWildcard(CoordinateNum3).Replace("'", "''") + "%'";
                    }
                    //业户
                    if (CustName != "")
                    {

                        strWhere_personCustomerre += " and CustName like '%" + CustName.Replace("'", "''") + "%' ";

                    }
                    //按户位
                    if (SelRoomID != "")
                    {
                        // The room ID is converted with StrToLong and inserted as a number, not as
                        // a quoted string.
                        strWhere_personCustomerre += " and RoomID = " + AppGlobal.StrToLong(SelRoomID) + " ";
                    }
                    //登记人
                    if (DispMan != "")
                    {
                        strWhere_personCustomerre += " and DispMan like '%" + DispMan.Replace("'", "''") + "%' ";
                    }
                    //是否投诉
                    if (IsTouSu != "" && IsTouSu != "投诉")
                    {
                        strWhere_personCustomerre += " and IsTouSu = '" + IsTouSu.Replace("'", "''") + "'";

                    }
                    //报事责任
                    if (Duty != "" && Duty != "报事责任")
                    {
                        strWhere_personCustomerre += " and Duty = '" + Duty.Replace("'", "''") + "'";
                    }
                    //报事来源
                    if (IncidentSource != "" && IncidentSource != "报事来源")
                    {
                        strWhere_personCustomerre += " and IncidentSource = '" + IncidentSource.Replace("'", "''") + "'";
                    }
                    // The page number and page size come from the "page" and "rows" columns. These
                    // are required, and Convert.ToInt32 throws if they are missing or not numeric.
                    // Results come from view_HSPR_IncidentAssigned_Filter, sorted by IncidentID,
                    // and the total record and page counts are returned through the out arguments.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out RecordCount, out PageCount_Common, strWhere_personCustomerre.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "IncidentID", 1, "view_HSPR_IncidentAssigned_Filter", "IncidentID");
                    // The DataSet is converted into EasyUI grid JSON for the caller.
                    bl = JSONHelper.ToEasyUiGrid(ds);
                    break;

                default:
                    break;

            }

            // This is the single exit point. Only exceptions thrown outside the branch try blocks
            // bypass it.
            return bl;

        }

        #endregion

        #region 人工智能调度

        #region Json转换数据集
        /// <summary>
        /// Json转换数据集
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        public static DataTable JsonToDataTable(string json)
        {
            // Returned as-is, with no columns or rows, when the JSON array is empty.
            DataTable dataTable = new DataTable();  //实例化
            try
            {
                System.Web.Script.Serialization.JavaScriptSerializer javaScriptSerializer = new System.Web.Script.Serialization.JavaScriptSerializer();
                // The serializer's default length limit is raised to the maximum, so large
                // payloads are not rejected for size.
                javaScriptSerializer.MaxJsonLength = Int32.MaxValue; //取得最大数值
                // The JSON must be an array. Each element must be an object, because the loop
                // casts it to Dictionary<string, object> and any other element type throws
                // InvalidCastException.
                ArrayList arrayList = javaScriptSerializer.Deserialize<ArrayList>(json);
                if (arrayList.Count > 0)
                {
                    foreach (Dictionary<string, object> dictionary in arrayList)
                    {
                        // The first empty object ends the conversion early and returns only the
                        // rows added before it.
                        if (dictionary.Keys.Count<string>() == 0)
                        {
                            return dataTable;
                        }

                        // The columns are defined only from the first object. A key that appears
                        // only in a later object makes the row assignment below throw. A key
                        // missing from a later object leaves that cell as DBNull.
                        if (dataTable.Columns.Count == 0)
                        {
                            foreach (string key in dictionary.Keys)
                            {
                                if (dictionary[key] == null)
                                {
                                    // A null first value gives an untyped column, which DataTable
                                    // types as string.
                                    dataTable.Columns.Add(key);
                                }
                                else
                                {
                                    // The column type is fixed by the runtime type of the first
                                    // object's value. A later value of another type must be
                                    // convertible to that type or the assignment fails.
                                    dataTable.Columns.Add((key), dictionary[key].GetType());
                                }
                            }
                        }
                        DataRow dataRow = dataTable.NewRow();
                        foreach (string key in dictionary.Keys)
                        {
                            // The values are assigned by key name, so the order of keys within
                            // later objects does not matter.
                            dataRow[key] = dictionary[key];
                        }

                        dataTable.Rows.Add(dataRow);
                    }
                }

            }
            catch (Exception)
            {
                // A bare throw rethrows with the original stack trace. Any parse or cast error
                // reaches the caller unchanged.
                throw;
            }

            return dataTable;
        }
        #endregion

        #endregion

    }
}
