/*
 * Runs incident dispatch operations for a request passed as a DataTable, choosing the operation by
 * the OpType string. Operate first copies the optional columns of the first row into local
 * strings, then builds one incident model from that row plus those strings. The "batch" branch
 * reassigns handlers and dispatch data for several incident IDs. The "update" branch saves the
 * model, then rebuilds its handler rows, keeping only users the post view allows. The "delete"
 * branch passes the delete reason and date through, and "search" builds a SQL filter and returns
 * one page as grid JSON; other branches return "true" or "false", and an unknown OpType returns an
 * empty string.
 */
using BusinessRule;
using DBComTables.HSPR;
using System;
using System.Data;
using System.Data.SqlClient;

using System.Web;

namespace Libraries
{
    /// <summary>
    /// Request handler derived from PubInfo; all of its work happens in the Operate override, which
    /// takes its community, user and connection string from the login values on Bp.
    /// </summary>
    class IncidentAssigned : PubInfo
    {
        /// <summary>
        /// OpType selects the branch; Data must hold at least one row, because only Rows[0] is read
        /// and any other rows are ignored.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            // Stays empty when OpType matches no case, so the caller gets "" rather than "true" or
            // "false".
            string rStr = "";
            EasyUiTree lTree = new EasyUiTree();
            DataSet ds = new DataSet();
            // page and rows receive the out values of the paging helpers in the update and search
            // branches.
            int page;
            int rows;

            // Rows[0] is read before any try block, so an empty table throws
            // IndexOutOfRangeException straight to the caller instead of producing "false".
            DataRow lRow = Data.Rows[0];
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
            // Unlike the other fields, IsSearch defaults to "0" when its column is absent; the
            // search branch then skips the incident date range, which it applies only for "1".
            string IsSearch = "0";
            string DispMan = "";
            string IsTouSu = "";
            string Duty = "";
            string IncidentSource = "";

            // Each field is copied only if its column exists, so a missing column leaves ""
            // behind; a DBNull cell also turns into "" through ToString, so absent and null
            // columns behave the same.
            if (Data.Columns.Contains("IncidentID"))
            {
                IncidentID = lRow["IncidentID"].ToString();
            }

            if (Data.Columns.Contains("IncidentNum"))
            {
                IncidentNum = lRow["IncidentNum"].ToString();
            }

            if (Data.Columns.Contains("ClassName"))
            {
                ClassName = lRow["ClassName"].ToString();
            }
            if (Data.Columns.Contains("SelClass"))
            {
                SelClass = lRow["SelClass"].ToString();
            }
            if (Data.Columns.Contains("CustName"))
            {
                CustName = lRow["CustName"].ToString();
            }
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = lRow["RoomSign"].ToString();
            }
            if (Data.Columns.Contains("CustID"))
            {
                CustID = lRow["CustID"].ToString();
            }
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = lRow["RoomID"].ToString();
            }
            if (Data.Columns.Contains("TypeID"))
            {
                TypeID = lRow["TypeID"].ToString();
            }
            if (Data.Columns.Contains("IncidentBeginDate"))
            {
                IncidentBeginDate = lRow["IncidentBeginDate"].ToString();
            }
            if (Data.Columns.Contains("IncidentEndDate"))
            {
                IncidentEndDate = lRow["IncidentEndDate"].ToString();
            }
            if (Data.Columns.Contains("Phone"))
            {
                Phone = lRow["Phone"].ToString();
            }
            if (Data.Columns.Contains("InfoID"))
            {
                InfoID = lRow["InfoID"].ToString();
            }
            if (Data.Columns.Contains("InfoContent"))
            {
                InfoContent = lRow["InfoContent"].ToString();
            }
            if (Data.Columns.Contains("RemindersType"))
            {
                RemindersType = lRow["RemindersType"].ToString();
            }
            if (Data.Columns.Contains("Remark"))
            {
                Remark = lRow["Remark"].ToString();
            }
            if (Data.Columns.Contains("IsSendMessage"))
            {
                IsSendMessage = lRow["IsSendMessage"].ToString();
            }
            if (Data.Columns.Contains("SendMessage"))
            {
                SendMessage = lRow["SendMessage"].ToString();
            }
            if (Data.Columns.Contains("PhrasesCom"))
            {
                PhrasesCom = lRow["PhrasesCom"].ToString();
            }
            if (Data.Columns.Contains("RegionalID"))
            {
                RegionalID = lRow["RegionalID"].ToString();
            }
            if (Data.Columns.Contains("RegionalPlace"))
            {
                RegionalPlace = lRow["RegionalPlace"].ToString();
            }
            if (Data.Columns.Contains("RegionalName"))
            {
                RegionalName = lRow["RegionalName"].ToString();
            }
            if (Data.Columns.Contains("RegionalNum"))
            {
                RegionalNum = lRow["RegionalNum"].ToString();
            }
            if (Data.Columns.Contains("RegionalMemo"))
            {
                RegionalMemo = lRow["RegionalMemo"].ToString();
            }
            if (Data.Columns.Contains("IncidentPlace"))
            {
                IncidentPlace = lRow["IncidentPlace"].ToString();
            }
            if (Data.Columns.Contains("IncidentMan"))
            {
                IncidentMan = lRow["IncidentMan"].ToString();
            }
            if (Data.Columns.Contains("IncidentDate"))
            {
                IncidentDate = lRow["IncidentDate"].ToString();
            }
            if (Data.Columns.Contains("InfoSource"))
            {
                InfoSource = lRow["InfoSource"].ToString();
            }
            if (Data.Columns.Contains("DealLimit"))
            {
                DealLimit = lRow["DealLimit"].ToString();
            }
            if (Data.Columns.Contains("IncidentContent"))
            {
                IncidentContent = lRow["IncidentContent"].ToString();
            }
            if (Data.Columns.Contains("ReserveDate"))
            {
                ReserveDate = lRow["ReserveDate"].ToString();
            }
            if (Data.Columns.Contains("ReserveLimit"))
            {
                ReserveLimit = lRow["ReserveLimit"].ToString();
            }
            if (Data.Columns.Contains("AdmiMan"))
            {
                AdmiMan = lRow["AdmiMan"].ToString();
            }
            if (Data.Columns.Contains("DeviceID"))
            {
                DeviceID = lRow["DeviceID"].ToString();
            }
            if (Data.Columns.Contains("LocationID"))
            {
                LocationID = lRow["LocationID"].ToString();
            }
            if (Data.Columns.Contains("imgSpan"))
            {
                imgSpan = lRow["imgSpan"].ToString();
            }
            if (Data.Columns.Contains("DrDispType"))
            {
                DrDispType = lRow["DrDispType"].ToString();
            }
            if (Data.Columns.Contains("ReserveStartDate"))
            {
                ReserveStartDate = lRow["ReserveStartDate"].ToString();
            }
            if (Data.Columns.Contains("ReserveEndDate"))
            {
                ReserveEndDate = lRow["ReserveEndDate"].ToString();
            }
            if (Data.Columns.Contains("CoordinateNum"))
            {
                CoordinateNum = lRow["CoordinateNum"].ToString();
            }
            if (Data.Columns.Contains("CoordinateNum2"))
            {
                CoordinateNum2 = lRow["CoordinateNum2"].ToString();
            }
            if (Data.Columns.Contains("CoordinateNum3"))
            {
                CoordinateNum3 = lRow["CoordinateNum3"].ToString();
            }
            if (Data.Columns.Contains("SelRoomID"))
            {
                SelRoomID = lRow["SelRoomID"].ToString();
            }
            if (Data.Columns.Contains("hiDispType"))
            {
                hiDispType = lRow["hiDispType"].ToString();
            }
            if (Data.Columns.Contains("IsSearch"))
            {
                IsSearch = lRow["IsSearch"].ToString();
            }
            if (Data.Columns.Contains("DispMan"))
            {
                DispMan = lRow["DispMan"].ToString();
            }
            if (Data.Columns.Contains("IsTouSu"))
            {
                IsTouSu = lRow["IsTouSu"].ToString();
            }
            if (Data.Columns.Contains("Duty"))
            {
                Duty = lRow["Duty"].ToString();
            }
            if (Data.Columns.Contains("IncidentSource"))
            {
                IncidentSource = lRow["IncidentSource"].ToString();
            }

            // 转为MODEL
            TbHSPRIncidentAccept lModel = new TbHSPRIncidentAccept();
            // ToModel fills the model from the same first row, which replaces the empty instance
            // created above; the assignments that follow then overwrite chosen properties with the
            // converted local strings.
            lModel = BaseModel<TbHSPRIncidentAccept>.ToModel(Data.Rows[0]);

            lModel.IncidentID = AppGlobal.StrToLong(IncidentID);
            // CommID always comes from the login session, never from the request row, so every
            // branch works within the current user's community.
            lModel.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            lModel.TypeID = TypeID;
            lModel.IncidentNum = IncidentNum;
            lModel.IncidentPlace = IncidentPlace;
            // CustID, RoomID, RegionalID, DeviceID and LocationID are numeric on the model, so
            // their strings pass through AppGlobal.StrToLong.
            lModel.CustID = AppGlobal.StrToLong(CustID);//选的客户
            lModel.RoomID = AppGlobal.StrToLong(RoomID);//选的房屋
            lModel.RegionalID = AppGlobal.StrToLong(RegionalID);
            lModel.IncidentMan = IncidentMan;
            lModel.IncidentDate = IncidentDate;
            // The InfoSource column feeds the IncidentMode property; no column named IncidentMode
            // is read.
            lModel.IncidentMode = InfoSource;
            lModel.DealLimit = AppGlobal.StrToInt(DealLimit);
            lModel.IncidentContent = IncidentContent;
            lModel.ReserveDate = ReserveDate;
            lModel.ReserveLimit = AppGlobal.StrToInt(ReserveLimit);
            lModel.Phone = Phone;
            lModel.AdmiMan = AdmiMan;
            lModel.DeviceID = AppGlobal.StrToLong(DeviceID);//设备ID
            lModel.LocationID = AppGlobal.StrToLong(LocationID);
            lModel.IncidentImgs = imgSpan;
            lModel.CoordinateNum = CoordinateNum;
            // Only the exact value "rbDispType1" gives dispatch type 1; any other value, including
            // an empty or missing DrDispType, gives 2.
            lModel.DispType = DrDispType == "rbDispType1" ? 1 : 2;

            switch (OpType)
            {
                case "add":
                    do
                    {
                        #region 新增方法

                        try
                        {
                            rStr = "true";
                        }
                        catch
                        {
                            rStr = "false";
                        }

                        #endregion
                    } while (false);
                    break;
                case "batch":
                    #region 事件批量分派

                    // IncidentAssignedIncidentIDs is read here, outside the try below, so a
                    // request without that column throws to the caller rather than returning
                    // "false".
                    string lIncidentIDstrs = lRow["IncidentAssignedIncidentIDs"].ToString();
                    // The IDs are pipe separated and empty entries are dropped, so "12|15|" yields
                    // the two IDs 12 and 15, and an empty string yields no iterations but still
                    // returns "true".
                    string[] lIncidentIDArrays = lRow["IncidentAssignedIncidentIDs"].ToString().Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                    // The dispatch type and the coordinate code type are chosen together:
                    // "rbDispType1" gives 1 and "P", and anything else gives 2 and "X".
                    Int32 lDispType = 1;
                    string lCodeType = "P";
                    if (DrDispType != "rbDispType1")
                    {
                        lDispType = 2;
                        lCodeType = "X";
                    }
                    try
                    {
                        // Each incident is handled on its own; an exception on any ID stops the
                        // loop and returns "false", and this code does not undo the calls already
                        // made for earlier IDs.
                        foreach (string lIncidentID in lIncidentIDArrays)
                        {
                            //更新处理人 先删再添加
                            TbHSPRIncidentAccept lHSPRIncidentAccept = new TbHSPRIncidentAccept();
                            lHSPRIncidentAccept.IncidentID = AppGlobal.StrToLong(lIncidentID);
                            // The incident is looked up by ID alone; an unknown ID gives an empty
                            // table, so Rows[0] throws and the whole batch reports "false".
                            DataTable lDt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAccept_Filter(ref lHSPRIncidentAccept);
                            DataRow lDr = lDt.Rows[0];
                            //更新的前提 是 还是处理事件的状态
                            if (lDr["DispType"].ToString() == "0" || (Data.Columns.Contains("pageType") && lRow["pageType"].ToString().Trim() == "1"))
                            {
                                // Handler rows are rebuilt only when the stored DispType is "0" or
                                // the request carries pageType "1"; otherwise the existing
                                // handlers stay and only the dispatch fields below change.
                                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAcceptDeal_Delete(AppGlobal.StrToInt(Bp.LoginCommID), AppGlobal.StrToLong(lIncidentID));
                                //分类
                                foreach (string lTypeIDStr in lDr["TypeID"].ToString().Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                                {
                                    //负责人
                                    foreach (string lUserCode in lRow["UserCodes"].ToString().Split(new Char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
                                    {
                                        // One handler row is inserted for each type and user pair:
                                        // stored TypeID "3,5" with UserCodes "a,b" gives four
                                        // inserts. UserCodes is read without a column check, so a
                                        // missing column throws inside the try.
                                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAcceptDeal_Insert(AppGlobal.StrToInt(Bp.LoginCommID), AppGlobal.StrToLong(lIncidentID), AppGlobal.StrToLong(lTypeIDStr), lUserCode);
                                    }
                                }
                            }
                            // This dispatch update runs for every listed incident, whether or not
                            // the handler rebuild above happened.
                            TbHSPRIncidentAccept lAccept = new TbHSPRIncidentAccept();
                            lAccept.IncidentID = AppGlobal.StrToLong(lIncidentID);
                            lAccept.DispType = lDispType;
                            lAccept.DispMan = Bp.LoginUserName;
                            lAccept.DispDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            // Every incident in the batch gets the same DealMan, taken from the
                            // model built from the request row.
                            lAccept.DealMan = lModel.DealMan;
                            // A fresh coordinate number is fetched for each incident, keyed by
                            // community, dispatch type and code type, so every incident in one
                            // batch gets its own number.
                            lAccept.CoordinateNum = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAssigned_GetCoordinateNum(AppGlobal.StrToInt(Bp.LoginCommID), lDispType, lCodeType);
                            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAssigned_Update2(ref lAccept);
                            // Releases the per-incident lookup table before the next ID is
                            // processed.
                            lDt.Dispose();
                        }
                        rStr = "true";
                    }
                    catch
                    {
                        rStr = "false";
                    }
                    #endregion
                    break;
                case "update":
                    // The do / while (false) wrapper runs its body exactly once; the try inside
                    // turns any failure into "false".
                    do
                    {
                        #region 修改


                        try
                        {
                            string lDispUserCode = "";
                            if (Data.Columns.Contains("DispUserCode"))
                            {
                                lDispUserCode = lRow["DispUserCode"].ToString();
                            }

                            string lUserCodes = "";
                            // UserCodes is optional here, unlike in the batch branch; when it is
                            // absent it stays "", and the else path below then checks a single
                            // empty user code.
                            if (Data.Columns.Contains("UserCodes"))
                            {
                                lUserCodes = lRow["UserCodes"].ToString();
                            }

                            //判断是否修改了电话分派和去电分派
                            //如果有，则添加一天到分派变更里面
                            //分派类型发生了改变
                            //原先是电话分派现在是去电。则添加一条分单变更
                            if ((hiDispType != String.Empty && hiDispType != "0") && hiDispType != lModel.DispType.ToString())
                            {
                                // This conversion path runs only when the earlier type hiDispType
                                // is set, is not "0", and differs from the new model type. For
                                // example, hiDispType "1" with DrDispType "rbDispType2" gives
                                // model type 2 and lands here. In every other case the plain
                                // HSPR_IncidentAssigned_Update saves lModel instead.
                                TbHSPRIncidentAccept lIncidentAccept = new TbHSPRIncidentAccept();
                                lIncidentAccept.IncidentID = lModel.IncidentID;
                                lIncidentAccept.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                                lIncidentAccept.CustID = lModel.CustID;
                                lIncidentAccept.RoomID = lModel.RoomID;
                                // TypeID is taken from the request column rather than from lModel;
                                // both were set from the same string above.
                                lIncidentAccept.TypeID = TypeID;
                                lIncidentAccept.IncidentNum = lModel.IncidentNum;
                                lIncidentAccept.IncidentPlace = lModel.IncidentPlace;
                                lIncidentAccept.IncidentMan = lModel.IncidentMan;
                                lIncidentAccept.IncidentDate = lModel.IncidentDate;
                                lIncidentAccept.IncidentMode = lModel.IncidentMode;
                                lIncidentAccept.DealLimit = lModel.DealLimit;
                                lIncidentAccept.IncidentContent = lModel.IncidentContent;
                                lIncidentAccept.ReserveDate = lModel.ReserveDate;
                                lIncidentAccept.ReserveLimit = lModel.ReserveLimit;
                                lIncidentAccept.Phone = lModel.Phone;
                                lIncidentAccept.AdmiMan = lModel.AdmiMan;
                                // On the conversion path the record is always written with
                                // dispatch type 2, whatever value the model holds.
                                lIncidentAccept.DispType = 2;
                                lIncidentAccept.DispMan = lModel.DispMan;
                                lIncidentAccept.DispDate = lModel.DispDate;
                                lIncidentAccept.DealMan = lModel.DealMan;
                                lIncidentAccept.CoordinateNum = lModel.CoordinateNum;
                                lIncidentAccept.Reasons = lModel.Reasons;
                                lIncidentAccept.RegionalID = lModel.RegionalID;
                                lIncidentAccept.DeviceID = lModel.DeviceID;


                                // The conversion update replaces the plain assigned update, and a
                                // change record is then written for the same incident.
                                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAssignedConversion_Update(ref lIncidentAccept);

                                //添加事件变更内容
                                TbHSPRIncidentAcceptChange lIncidentAcceptChange = new TbHSPRIncidentAcceptChange();
                                // The change record carries only the incident ID, the current time
                                // as a "yyyy-MM-dd HH:mm:ss" string and the login user code.
                                lIncidentAcceptChange.IncidentID = lIncidentAccept.IncidentID;

                                lIncidentAcceptChange.ChangeDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                                lIncidentAcceptChange.ChangeUserCode = Bp.LoginUserCode;

                                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAcceptChange_Insert(ref lIncidentAcceptChange);
                            }
                            else
                            { new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAssigned_Update(ref lModel); }

                            // 更新派单人
                            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentUpdateDispManUserCode(lModel.IncidentID, lModel.CommID, lModel.DispMan, Bp.LoginUserCode);

                            //更新处理人 先删再添加
                            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAcceptDeal_Delete(lModel.CommID, lModel.IncidentID);

                            // Existing handlers were deleted just above, before any insert. If an
                            // exception occurs in this loop, the incident keeps only the rows
                            // inserted so far and the branch returns "false". The split keeps
                            // empty entries, so "3,,5" yields "3", "" and "5", and the check below
                            // skips the blank one.
                            foreach (string typerId in lModel.TypeID.Split(new Char[] { ',' }))
                            {
                                if (typerId != "")
                                {
                                    //判断是否存在
                                    string sqlwhere = "and CommID = " + Bp.LoginCommID;

                                    // The TypeID condition is added only when the request has a
                                    // TypeID column; without it the filter matches every incident
                                    // type of the community, and all their CorpTypeIDs are used
                                    // below.
                                    if (Data.Columns.Contains("TypeID"))
                                    {
                                        sqlwhere = sqlwhere + " and TypeID  = " + AppGlobal.StrToLong(typerId);
                                    }

                                    TbHSPRIncidentType lType = new TbHSPRIncidentType();
                                    lType.SQLEx = sqlwhere;
                                    DataTable lTypeDs = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentType_Filter(ref lType);
                                    //只有存在此类型才 这可以添加

                                    if (lTypeDs.Rows.Count > 0)
                                    {
                                        string lCorpTypeID = "";
                                        foreach (DataRow lCorprRow in lTypeDs.Rows)
                                        {
                                            // This builds a quoted SQL list with embedded quotes
                                            // doubled. For rows "A" and "B" it first gives
                                            // ",'A','B'", and the Substring below removes the
                                            // leading comma to give "'A','B'".
                                            lCorpTypeID = lCorpTypeID + ",'" + lCorprRow["CorpTypeID"].ToString().Replace("'", "''") + "'";
                                        }

                                        lCorpTypeID = lCorpTypeID.Substring(1, lCorpTypeID.Length - 1);

                                        string lSqlw = "";

                                        // With a comma, each user code in UserCodes is checked and
                                        // inserted on its own. Without one, the whole string is
                                        // treated as one user code, including the empty string
                                        // when UserCodes was absent.
                                        if (lUserCodes.IndexOf(',') > -1)
                                        {
                                            // The split keeps empty entries, so "a,,b" also
                                            // queries the empty code "", and that code is inserted
                                            // only if the view returns rows for it.
                                            foreach (string lUserCode in lUserCodes.Split(new Char[] { ',' }))
                                            {
                                                lSqlw = "select UserCode,UserName,RoleName from View_HSPR_IncidentTypeProcessPostUser";
                                                lSqlw = lSqlw + " where CommID = '" + Bp.LoginCommID + "' and CorpTypeID in (" + lCorpTypeID + ")";
                                                lSqlw = lSqlw + " and UserCode = '" + lUserCode.Replace("'", "''") + "' ";
                                                lSqlw += " group by UserCode,UserName,RoleName";

                                                // A single page of up to 9999 rows is requested. Any
                                                // row means the user holds a post allowed to process
                                                // one of the listed corporate types, and only then
                                                // is the handler inserted.
                                                DataSet lTypeProDs = BaseGetData.GetDefinitionList(Bp.LoginSQLConnStr, out page, out rows, 1, 9999, "UserCode", 0, lSqlw, "UserCode");

                                                if (lTypeProDs.Tables[0].Rows.Count > 0)
                                                {
                                                    //添加操作
                                                    new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAcceptDeal_Insert(lModel.CommID, lModel.IncidentID, AppGlobal.StrToLong(typerId), lUserCode);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            lSqlw = "select UserCode,UserName,RoleName from View_HSPR_IncidentTypeProcessPostUser";
                                            lSqlw = lSqlw + " where CommID = '" + Bp.LoginCommID + "' and CorpTypeID in (" + lCorpTypeID + ")";
                                            lSqlw = lSqlw + " and UserCode = '" + lUserCodes.Replace("'", "''") + "' ";
                                            lSqlw += " group by UserCode,UserName,RoleName";

                                            DataSet lTypeProDs = BaseGetData.GetDefinitionList(Bp.LoginSQLConnStr, out page, out rows, 1, 9999, "UserCode", 0, lSqlw, "UserCode");

                                            if (lTypeProDs.Tables[0].Rows.Count > 0)
                                            {
                                                // The whole UserCodes string is inserted as the
                                                // handler code; this path is reached only when it
                                                // contains no comma.
                                                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAcceptDeal_Insert(lModel.CommID, lModel.IncidentID, AppGlobal.StrToLong(typerId), lUserCodes);
                                            }
                                        }

                                    }
                                }
                            }

                            rStr = "true";
                        }
                        catch
                        {
                            rStr = "false";
                        }
                        #endregion
                    } while (false);
                    break;
                case "delete":
                    do
                    {
                        try
                        {
                            // DeleteUserCode always comes from the login session, while the reason
                            // and the date come from the request when their columns exist.
                            string DeleteReasons = string.Empty;
                            string DeleteDate = string.Empty;
                            string DeleteUserCode = Bp.LoginUserCode;

                            if (Data.Columns.Contains("DeleteReasons"))
                            {
                                DeleteReasons = lRow["DeleteReasons"].ToString();
                            }

                            if (Data.Columns.Contains("DeleteDate"))
                            {
                                DeleteDate = lRow["DeleteDate"].ToString();
                            }

                            // This re-reads the same column that already filled DispMan above, so
                            // a request without DispMan passes "".
                            if (Data.Columns.Contains("DispMan"))
                            {
                                DispMan = lRow["DispMan"].ToString();
                            }
                            // DeleteDate goes through StrToDate and DeleteReasons through ChkStr
                            // before being passed, along with the incident ID, the dispatcher and
                            // the deleting user.
                            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAccept_Delete(AppGlobal.StrToLong(IncidentID), AppGlobal.StrToDate(DeleteDate), AppGlobal.ChkStr(DeleteReasons), DispMan, DeleteUserCode);
                            rStr = "true";
                        }
                        catch
                        {
                            rStr = "false";
                        }
                    }
                    while (false);
                    break;
                case "search":
                    do
                    {
                        int _commID = AppGlobal.StrToInt(Bp.LoginCommID);
                        // The base filter limits results to the login community and to incidents
                        // that are not deleted, have DispType 0 and DrClass 1, and have a
                        // DealState that is null or not 1. Every later fragment is joined to it
                        // with "and", so each added condition narrows the result.
                        string sqlwhere = "  and IsDelete = 0 " +
                                          " and  DispType = 0 " +
                                          " and DrClass = 1 " +
                                          " And CommID = " + _commID.ToString() +
                                          " and (DealState is null or DealState <> 1) ";

                        if (IsSearch == "0")
                        {
                            DrDispType = "0";
                        }

                        // The label value shown in the input is treated like an empty field; the
                        // same rule applies to the IsTouSu, Duty and IncidentSource filters below.
                        if (IncidentPlace != "" && IncidentPlace != "报事位置")
                        {
                            sqlwhere = sqlwhere + " and IncidentPlace = '" + IncidentPlace.Replace("'", "''") + "' ";
                        }
                        //所选分类
                        if (TypeID != "")
                        {
                            // Quotes are removed and each non-blank ID becomes a substring match
                            // on TypeCode, joined with OR. For example, "01,02" gives " TypeCode
                            // like '%01%' OR TypeCode like '%02%'". The blank check trims, but the
                            // pattern uses the untrimmed entry.
                            string[] _types = TypeID.Replace("'", "").Split(new char[] { ',' });
                            string _typeIds = "";
                            for (int i = 0; i < _types.Length; i++)
                            {
                                if (_types[i].Trim() != "")
                                {
                                    if (_typeIds == "")
                                    {
                                        _typeIds = _typeIds + " TypeCode like '%" + _types[i] + "%'";
                                    }
                                    else
                                    {
                                        _typeIds = _typeIds + " OR TypeCode like '%" + _types[i] + "%'";
                                    }
                                }
                            }
                            if (_typeIds != "")
                            {
                                sqlwhere = sqlwhere + " and (" + _typeIds + ")";
                            }
                        }

                        //事件类型


                        if (SelClass != String.Empty && SelClass != "0")
                        {
                            // Only the first character of ClassID is compared, against the integer
                            // parsed from SelClass; "0" and an empty SelClass add no condition.
                            sqlwhere = sqlwhere + " and substring(ClassID,1,1) = " + AppGlobal.StrToInt(SelClass) + " ";
                        }

                        // The incident date range applies only when IsSearch is "1" and both
                        // bounds are given, so a single bound is ignored.
                        if (IsSearch == "1")
                        {
                            if (IncidentBeginDate != "" && IncidentEndDate != "")
                            {
                                string _IncidentBeginDate = AppGlobal.StrDateToDate(IncidentBeginDate.ToString());
                                if (_IncidentBeginDate != "")
                                {
                                    sqlwhere = sqlwhere + "and IncidentDate >= '" + _IncidentBeginDate + "' ";
                                }

                                // The end bound gets " 23:59:59" appended, so it includes the
                                // whole end day; for example, an end date of the 5th matches
                                // incidents up to 23:59:59 on the 5th.
                                string _IncidentEndDate = AppGlobal.StrDateToDate(IncidentEndDate.ToString()) + " 23:59:59";
                                if (_IncidentEndDate != "")
                                {
                                    sqlwhere = sqlwhere + "and IncidentDate <= '" + _IncidentEndDate + "' ";
                                }
                            }
                        }

                        //预约时间
                        if (ReserveStartDate != "" && ReserveEndDate != "")
                        {
                            // The reservation range does not depend on IsSearch, but it still
                            // needs both bounds; the end bound is extended to the end of the day
                            // in the same way.
                            string _ReserveStartDate = AppGlobal.StrDateToDate(ReserveStartDate);
                            if (_ReserveStartDate != "")
                            {
                                sqlwhere = sqlwhere + " and ReserveDate > = '" + _ReserveStartDate + "'";
                            }

                            string _ReserveEndDate = AppGlobal.StrDateToDate(ReserveEndDate) + " 23:59:59";
                            if (_ReserveEndDate != "")
                            {
                                sqlwhere = sqlwhere + " and ReserveDate < = '" + _ReserveEndDate + "'";
                            }
                        }

                        //搜索条件

                        if (IncidentNum != "")
                        {
                            // ToWildcard runs before quote doubling, and the value is then wrapped
                            // in % signs for a substring match.
                            sqlwhere = sqlwhere + " and IncidentNum like '%" + AppGlobal.ToWildcard(IncidentNum).Replace("'", "''") + "%' ";
                        }

                        if (CoordinateNum != "")
                        {
                            // Each of the three coordinate fields pairs one dispatch type constant
                            // from TypeRule with a substring match on CoordinateNum. When several
                            // fields are filled, all of their conditions are added together.
                            sqlwhere = sqlwhere + " and DispType = " + TypeRule.TWIncidentDispType.Dispatching + " and CoordinateNum like '%" + AppGlobal.ToWildcard(CoordinateNum).Replace("'", "''") + "%'";
                        }
                        if (CoordinateNum2 != "")
                        {
                            sqlwhere = sqlwhere + " and DispType = " + TypeRule.TWIncidentDispType.Coordination + " and CoordinateNum like '%" + AppGlobal.ToWildcard(CoordinateNum2).Replace("'", "''") + "%'";
                        }
                        if (CoordinateNum3 != "")
                        {
                            sqlwhere = sqlwhere + " and DispType = " + TypeRule.TWIncidentDispType.OralDispatching + " and CoordinateNum like '%" + AppGlobal.ToWildcard(CoordinateNum3).Replace("'", "''") + "%'";
                        }

                        if (CustName != "")
                        {
                            sqlwhere = sqlwhere + " and CustName like '%" + CustName.Replace("'", "''") + "%' ";
                        }

                        if (SelRoomID != "")
                        {
                            // SelRoomID is converted to a number, so it is inserted without
                            // quotes.
                            sqlwhere = sqlwhere + " and RoomID = " + AppGlobal.StrToLong(SelRoomID) + " ";
                        }


                        if (DispMan != "")
                        {
                            sqlwhere = sqlwhere + " and DispMan like '%" + DispMan.Replace("'", "''") + "%' ";
                        }

                        if (IsTouSu != "" && IsTouSu != "投诉")
                        {
                            sqlwhere = sqlwhere + " and IsTouSu = '" + IsTouSu.Replace("'", "''") + "'";
                        }
                        if (Duty != "" && Duty != "报事责任")
                        {
                            sqlwhere = sqlwhere + " and Duty = '" + Duty.Replace("'", "''") + "'";
                        }
                        if (IncidentSource != "" && IncidentSource != "报事来源")
                        {
                            sqlwhere = sqlwhere + " and IncidentSource = '" + IncidentSource.Replace("'", "''") + "'";
                        }

                        // page and rows are read without a column check, and this branch has no
                        // try, so a missing or non-numeric value throws to the caller. Results
                        // come from view_HSPR_IncidentAssigned_Filter, paged and keyed by
                        // IncidentID.
                        ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out page, out rows, sqlwhere.ToString(), Convert.ToInt32(lRow["page"]), Convert.ToInt32(lRow["rows"].ToString()), "IncidentID", 1, "view_HSPR_IncidentAssigned_Filter", "IncidentID");

                        // The returned DataSet is turned into EasyUI grid JSON, which becomes the
                        // method's result in place of "true" or "false".
                        rStr = JSONHelper.ToEasyUiGrid(ds);

                    }
                    while (false);
                    break;

                // Any other OpType leaves rStr as "".
                default: break;
            }
            return rStr;
        }
    }
}
