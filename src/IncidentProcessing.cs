/*
 * Handles incident-processing requests. Operate copies the first row of Data into local strings,
 * then branches on OpType. "prec" and "searchPrecost" page a customer's pre-cost records. "update"
 * saves one incident's handling result through one of two business-rule calls. "batch" closes
 * several incidents with shared text, and "search" builds an SQL WHERE fragment from the filters
 * and pages a filtered view. Grid branches return EasyUI-style JSON, write branches return "true"
 * or "false", and the connection string, community ID and user name all come from Bp.
 */
using System;
using System.Web;
using System.Data;
using BLL;
using DBUtility;
using DBComTables.HSPR;
using TWTools;
using BusinessRule;
using System.Data.SqlClient;
namespace Libraries
{
    /// <summary>
    /// Overrides Operate; it keeps no instance state, so every value used lives in the locals of a
    /// single call.
    /// </summary>
    class IncidentProcessing : PubInfo
    {
        /// <summary>
        /// Allow-list for the ExtensionHours filter. CompSymbol is joined into the SQL as raw text
        /// only when its trimmed value equals one of these six entries exactly, so "&gt;=" passes
        /// and "=&gt;" is dropped.
        /// </summary>
        private static readonly string[] ComparisonSymbols = { "=", ">", ">=", "<", "<=", "<>" };

        /// <summary>
        /// Doubles single quotes so the value can sit inside a '...' SQL literal, and turns null
        /// into "" instead of throwing; for example O'Brien becomes O''Brien.
        /// </summary>
        private static string SqlEscape(string value)
        {
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// Only the first row of Data is read. Each branch expects its own set of columns, and
        /// unknown OpType values fall through to an empty result.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string result = "";
            EasyUiTree tree = new EasyUiTree();

            // Filled by the paging call in the "search" and "searchPrecost" branches and then
            // serialized to the grid JSON.
            DataSet ds = new System.Data.DataSet();

            // An empty table throws IndexOutOfRangeException here, before any branch runs.
            DataRow dr = Data.Rows[0];
            string IncidentNum = "";  //事件编号
            string ClassName = "";
            string SelClass = "";    //选择事故类型
            string CustName = "";    //业户名称
            string RoomSign = "";    //房号
            string CustID = "";      //业户ID
            string RoomID = "";      //房间ID
            string TypeID = "";      //事件类型
            string IncidentBeginDate = ""; //事件开始时间
            string IncidentEndDate = "";  //事件结束时间
            string Phone = "";       //联系电话
            string InfoID = "";      //资讯渠道
            string InfoContent = ""; //资讯内容
            string RemindersType = ""; //提醒主题
            string Remark = "";      //备注
            string IsSendMessage = ""; //提醒短信
            string SendMessage = ""; //短信内容
            string PhrasesCom = "";  //常用语
            string RegionalID = "";  //区域ID
            string RegionalPlace = ""; //区域位置
            string RegionalName = ""; //区域名称
            string RegionalNum = "";  //区域数量
            string RegionalMemo = ""; //区域备注
            string IncidentPlace = "";//发生地点
            string IncidentMan = "";  //发生人
            string IncidentDate = ""; //发生时间
            string InfoSource = "";   //资讯来源
            string DealLimit = ""; //处理时限
            string IncidentContent = ""; //事件详情
            string ReserveDate = ""; //预约时间 
            string ReserveLimit = ""; //预约时限
            string AdmiMan = "";      //主管
            string DeviceID = "";     //设施设备ID
            string LocationID = "";   //设施定位ID
            string imgSpan = "";  //图片显示
            string DrDispType = "";  //提醒添加来源 1联动书挂 2 值班工作
            string ReserveStartDate = ""; //预约开始时间段
            string ReserveEndDate = ""; //预约结束时间段
            string CoordinateNum = ""; //编号
            string CoordinateNum2 = ""; //搜索编号
            string CoordinateNum3 = ""; //责任编号
            string SelRoomID = ""; //栋房室编号
            string DispType = ""; //联动书挂
            string DrAchieve = ""; //提醒业绩下拉
            string BuildSNum = ""; //id
            string DealMan = ""; //处理人
            string IsReceipt = ""; //回复状态
            string MainEndDate = ""; //解决时间
            string DealSituation = ""; //处理情况
            string CustComments = ""; //客户意见
            string ServiceQuality = ""; //服务质量
            string ArticlesFacilities = "";//物品设施
            string rbState1 = "";//事件状态
            string IncidentMemo = "";//事件备注
            string FinishUser = "";//提交人
            string Signatory = "";//签名
            string ExtensionHours = "";
            string CompSymbol = ""; //大于前缀
            string IncidentID = "";
            // Defaults to "0", so the IncidentDate range in "search" stays off unless the caller
            // sends "1".
            string IsSearch = "0";//是否弹出查询条件
            string DispMan = "";
            string TypeCode = ""; //包修编号
            string FastClassID = string.Empty;
            // Each field is copied only when its column exists, and a missing column leaves the
            // default. A DBNull cell also gives "" through ToString, so a null value and an absent
            // column look the same to every branch.
            if (Data.Columns.Contains("ClassID"))
            {
                FastClassID = dr["ClassID"].ToString();
            }
            if (Data.Columns.Contains("IncidentID"))
            {
                IncidentID = dr["IncidentID"].ToString();
            }
            if (Data.Columns.Contains("IncidentNum"))
            {
                IncidentNum = dr["IncidentNum"].ToString();
            }
            if (Data.Columns.Contains("ClassName"))
            {
                ClassName = dr["ClassName"].ToString();
            }
            if (Data.Columns.Contains("SelClass"))
            {
                SelClass = dr["SelClass"].ToString();
            }
            if (Data.Columns.Contains("CustName"))
            {
                CustName = dr["CustName"].ToString();
            }
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = dr["RoomSign"].ToString();
            }
            if (Data.Columns.Contains("CustID"))
            {
                CustID = dr["CustID"].ToString();
            }
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = dr["RoomID"].ToString();
            }
            if (Data.Columns.Contains("TypeID"))
            {
                TypeID = dr["TypeID"].ToString();
            }
            if (Data.Columns.Contains("IncidentBeginDate"))
            {
                IncidentBeginDate = dr["IncidentBeginDate"].ToString();
            }
            if (Data.Columns.Contains("IncidentEndDate"))
            {
                IncidentEndDate = dr["IncidentEndDate"].ToString();
            }
            if (Data.Columns.Contains("Phone"))
            {
                Phone = dr["Phone"].ToString();
            }
            if (Data.Columns.Contains("InfoID"))
            {
                InfoID = dr["InfoID"].ToString();
            }
            if (Data.Columns.Contains("InfoContent"))
            {
                InfoContent = dr["InfoContent"].ToString();
            }
            if (Data.Columns.Contains("RemindersType"))
            {
                RemindersType = dr["RemindersType"].ToString();
            }
            if (Data.Columns.Contains("Remark"))
            {
                Remark = dr["Remark"].ToString();
            }
            if (Data.Columns.Contains("IsSendMessage"))
            {
                IsSendMessage = dr["IsSendMessage"].ToString();
            }
            if (Data.Columns.Contains("SendMessage"))
            {
                SendMessage = dr["SendMessage"].ToString();
            }
            if (Data.Columns.Contains("PhrasesCom"))
            {
                PhrasesCom = dr["PhrasesCom"].ToString();
            }
            if (Data.Columns.Contains("RegionalID"))
            {
                RegionalID = dr["RegionalID"].ToString();
            }
            if (Data.Columns.Contains("RegionalPlace"))
            {
                RegionalPlace = dr["RegionalPlace"].ToString();
            }
            if (Data.Columns.Contains("RegionalName"))
            {
                RegionalName = dr["RegionalName"].ToString();
            }
            if (Data.Columns.Contains("RegionalNum"))
            {
                RegionalNum = dr["RegionalNum"].ToString();
            }
            if (Data.Columns.Contains("RegionalMemo"))
            {
                RegionalMemo = dr["RegionalMemo"].ToString();
            }
            if (Data.Columns.Contains("IncidentPlace"))
            {
                IncidentPlace = dr["IncidentPlace"].ToString();
            }
            if (Data.Columns.Contains("IncidentMan"))
            {
                IncidentMan = dr["IncidentMan"].ToString();
            }
            if (Data.Columns.Contains("IncidentDate"))
            {
                IncidentDate = dr["IncidentDate"].ToString();
            }
            if (Data.Columns.Contains("InfoSource"))
            {
                InfoSource = dr["InfoSource"].ToString();
            }
            if (Data.Columns.Contains("DealLimit"))
            {
                DealLimit = dr["DealLimit"].ToString();
            }
            if (Data.Columns.Contains("IncidentContent"))
            {
                IncidentContent = dr["IncidentContent"].ToString();
            }
            if (Data.Columns.Contains("ReserveDate"))
            {
                ReserveDate = dr["ReserveDate"].ToString();
            }
            if (Data.Columns.Contains("ReserveLimit"))
            {
                ReserveLimit = dr["ReserveLimit"].ToString();
            }
            if (Data.Columns.Contains("AdmiMan"))
            {
                AdmiMan = dr["AdmiMan"].ToString();
            }
            if (Data.Columns.Contains("DeviceID"))
            {
                DeviceID = dr["DeviceID"].ToString();
            }
            if (Data.Columns.Contains("LocationID"))
            {
                LocationID = dr["LocationID"].ToString();
            }
            if (Data.Columns.Contains("imgSpan"))
            {
                imgSpan = dr["imgSpan"].ToString();
            }
            if (Data.Columns.Contains("DrDispType"))
            {
                DrDispType = dr["DrDispType"].ToString();
            }
            if (Data.Columns.Contains("ReserveStartDate"))
            {
                ReserveStartDate = dr["ReserveStartDate"].ToString();
            }
            if (Data.Columns.Contains("ReserveEndDate"))
            {
                ReserveEndDate = dr["ReserveEndDate"].ToString();
            }
            if (Data.Columns.Contains("CoordinateNum"))
            {
                CoordinateNum = dr["CoordinateNum"].ToString();
            }
            if (Data.Columns.Contains("CoordinateNum2"))
            {
                CoordinateNum2 = dr["CoordinateNum2"].ToString();
            }
            if (Data.Columns.Contains("CoordinateNum3"))
            {
                CoordinateNum3 = dr["CoordinateNum3"].ToString();
            }
            if (Data.Columns.Contains("SelRoomID"))
            {
                SelRoomID = dr["SelRoomID"].ToString();
            }
            if (Data.Columns.Contains("DispType"))
            {
                DispType = dr["DispType"].ToString();
            }
            if (Data.Columns.Contains("DrAchieve"))
            {
                DrAchieve = dr["DrAchieve"].ToString();
            }
            if (Data.Columns.Contains("BuildSNum"))
            {
                BuildSNum = dr["BuildSNum"].ToString();
            }
            if (Data.Columns.Contains("DealMan"))
            {
                DealMan = dr["DealMan"].ToString();
            }
            if (Data.Columns.Contains("IsReceipt"))
            {
                IsReceipt = dr["IsReceipt"].ToString();
            }
            if (Data.Columns.Contains("MainEndDate"))
            {
                MainEndDate = dr["MainEndDate"].ToString();
            }
            if (Data.Columns.Contains("DealSituation"))
            {
                DealSituation = dr["DealSituation"].ToString();
            }
            if (Data.Columns.Contains("CustComments"))
            {
                CustComments = dr["CustComments"].ToString();
            }
            if (Data.Columns.Contains("ServiceQuality"))
            {
                ServiceQuality = dr["ServiceQuality"].ToString();
            }
            if (Data.Columns.Contains("ArticlesFacilities"))
            {
                ArticlesFacilities = dr["ArticlesFacilities"].ToString();
            }
            if (Data.Columns.Contains("rbState1"))
            {
                rbState1 = dr["rbState1"].ToString();
            }
            if (Data.Columns.Contains("IncidentMemo"))
            {
                IncidentMemo = dr["IncidentMemo"].ToString();
            }
            if (Data.Columns.Contains("FinishUser"))
            {
                FinishUser = dr["FinishUser"].ToString();
            }
            if (Data.Columns.Contains("Signatory"))
            {
                Signatory = dr["Signatory"].ToString();
            }
            if (Data.Columns.Contains("ExtensionHours"))
            {
                ExtensionHours = dr["ExtensionHours"].ToString();
            }
            if (Data.Columns.Contains("CompSymbol"))
            {
                CompSymbol = dr["CompSymbol"].ToString();
            }
            if (Data.Columns.Contains("IsSearch"))
            {
                IsSearch = dr["IsSearch"].ToString();
            }

            if (Data.Columns.Contains("DispMan"))
            {
                DispMan = dr["DispMan"].ToString();
            }
            if (Data.Columns.Contains("TypeCode"))
            {
                TypeCode = dr["TypeCode"].ToString();
            }
            // Both counts are out parameters of the paging calls; totalRecords feeds the JSON in
            // the "prec" branch.
            int totalRecords = 0;
            int totalPages = 0;
            switch (OpType)
            {
                // Lists a customer's pre-cost records through the business-rule paging method.
                case "prec":
                    string IncidentStr = string.Empty;

                    // With CustID missing or blank, no query runs and the result is an empty
                    // string.
                    if (Data.Columns.Contains("CustID") && !string.IsNullOrEmpty(dr["CustID"].ToString()))
                    {
                        // CustID goes through StrToInt, so only an integer reaches the SQL, and
                        // "PrecAmount >0" leaves out zero and negative amounts.
                        IncidentStr = string.Format(" and CustID = {0} and PrecAmount >0 ", AppGlobal.StrToInt(dr["CustID"].ToString()));
                        // "page" and "rows" must be present and numeric here, or the indexer or
                        // Convert.ToInt32 throws out of Operate. The using block disposes the
                        // table once it has been serialized.
                        using (DataTable dataTable = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_PreCosts_CutPage(out totalPages, out totalRecords, IncidentStr, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString())))
                        {
                            result = JSONHelper.DataTableToEasyUiJson(totalRecords, dataTable);
                        }
                    }
                    else
                    {
                        result = string.Empty;
                    }
                    break;
                // Saves the handling result of a single incident.
                case "update":
                    // Any exception in this branch, from the row mapping or the save, becomes
                    // "false" with no further detail.
                    try
                    {

                        // Makes the TypeID list start with a comma. "3" becomes ",3,", "3,5"
                        // becomes ",3,5", ",3,5," is left as it is, and an empty value becomes
                        // ",,". A trailing comma is added only when the input had no comma at all.
                        string typeID = TypeID.ToString();
                        if (typeID.IndexOf(",") > -1)
                        {
                            // Substring(0,1) cannot fail here, because a string that contains a
                            // comma has at least one character.
                            if (typeID.Substring(0, 1) != ",")
                            {
                                typeID = "," + typeID;
                            }
                        }
                        else
                        {
                            typeID = "," + typeID + ",";
                        }

                        TbHSPRIncidentAccept db = new TbHSPRIncidentAccept();
                        // The row is mapped onto the model first, and the assignments below then
                        // overwrite selected fields with the local values. CommID comes from the
                        // login rather than from the row.
                        db = BaseModel<TbHSPRIncidentAccept>.ToModel(Data.Rows[0]);
                        db.IncidentID = AppGlobal.StrToLong(IncidentID);
                        db.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                        db.TypeID = typeID;
                        db.IncidentContent = IncidentContent;
                        db.ReserveLimit = AppGlobal.StrToInt(ReserveLimit);
                        db.DealMan = DealMan;
                        db.MainEndDate = MainEndDate;
                        db.DealSituation = DealSituation;
                        db.CustComments = CustComments;
                        db.ServiceQuality = ServiceQuality;
                        db.ArticlesFacilities = ArticlesFacilities;
                        db.Signatory = Signatory;
                        // An HTML checkbox posts "on" when it has no value attribute; either that
                        // or "rbState1" marks the incident as finished. Any other value, including
                        // empty, sets DealState to 0.
                        if (rbState1 == "on" || rbState1 == "rbState1")
                        {
                            db.DealState = 1;
                        }
                        else
                        {
                            db.DealState = 0;
                        }
                        db.IncidentMemo = IncidentMemo;
                        // An empty FinishUser falls back to the logged-in user's name.
                        if (FinishUser == "")
                        {
                            db.FinishUser = Bp.LoginUserName;
                        }
                        else
                        {
                            db.FinishUser = FinishUser;
                        }
                        // An empty FastClassID (missing column or blank) or "1" saves the whole
                        // model by ref. Any other value calls the fast-end routine, which receives
                        // only the listed fields, with MainEndDate parsed by StrToDate. TypeID,
                        // DealMan and ReserveLimit are not passed on that path.
                        if (FastClassID == string.Empty || FastClassID == "1")
                        {
                            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentDeal_Update(ref db);
                        }
                        else
                        {
                            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAccept_Oral_FastEnd(db.IncidentID, db.CommID, AppGlobal.StrToDate(db.MainEndDate), db.Signatory, db.DealSituation, db.CustComments,
                                db.ServiceQuality, db.ArticlesFacilities, db.IncidentMemo, db.FinishUser);
                        }
                        // Set only after the save call has returned without throwing.
                        result = "true";
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;
                // Closes several incidents with the same handling text.
                case "batch":
                    // IDs are separated by '|' and empty entries are dropped, so "12||15|" gives
                    // 12 and 15. This read sits outside the try, so a missing
                    // IncidentProcessingIDs column throws out of Operate instead of returning
                    // "false".
                    string[] IncidentProcessingIDs = dr["IncidentProcessingIDs"].ToString().Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
                    try
                    {
                        // Each ID gets a fresh model and its own save call. If one call throws,
                        // the calls already made for earlier IDs have run, and the result is
                        // "false".
                        foreach (string ID in IncidentProcessingIDs)
                        {
                            TbHSPRIncidentAccept db = new TbHSPRIncidentAccept();
                            db.IncidentID = AppGlobal.StrToLong(ID);
                            // Stamped on each pass with the current time in 24-hour format, so
                            // incidents in one batch can differ by a few seconds.
                            db.MainEndDate = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            // These columns are read directly from the row; if any is missing, the
                            // throw is caught below and the result is "false".
                            db.DealSituation = dr["DealSituation"].ToString();
                            db.CustComments = dr["CustComments"].ToString();
                            db.ServiceQuality = dr["ServiceQuality"].ToString();
                            db.FinishUser = Bp.LoginUserName;
                            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentDeal_Update1(ref db);
                        }
                        result = "true";
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;
                // Builds the WHERE fragment for the incident grid. Every later condition is
                // appended to it with AND.
                case "search":
                    // Base filter: not deleted, not finished (DealState null or 0), and DispType
                    // set.
                    string where = "  and IsDelete = 0 and (DealState is null or DealState = 0 ) and DispType is not null ";
                    // Login community, used only when the request carries no CommIDs column.
                    int _CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                    // A CommIDs column overrides the login community. If its value is empty or
                    // "0", no community condition is added at all.
                    if (Data.Columns.Contains("CommIDs"))
                    {

                        if (!string.IsNullOrEmpty(dr["CommIDs"].ToString()) && dr["CommIDs"].ToString() != "0")
                        {
                            // For "3,7" the fragment becomes " AND (1 <> 1  OR CommID = 3  OR
                            // CommID = 7  ) ". The always-false seed lets every ID be joined the
                            // same way with OR. Each ID passes through StrToInt, and a value of
                            // only commas adds nothing.
                            string[] commIds = dr["CommIDs"].ToString().Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                            if (commIds.Length > 0)
                            {
                                where += string.Format(" AND (1 <> 1 ", dr["CommIDs"].ToString().Trim());
                                foreach (string commid in commIds)
                                {
                                    where += string.Format(" OR CommID = {0} ", AppGlobal.StrToInt(commid));
                                }

                                where += " ) ";
                            }
                        }
                    }
                    else
                    {
                        // A login CommID of 0 adds no community condition.
                        if (_CommID != 0)
                        {
                            where = where + " And CommID = " + _CommID.ToString() + " ";
                        }
                    }

                    // Free-text filters like this one are quote-doubled by SqlEscape and compared
                    // exactly.
                    if (IncidentPlace != "")
                    {
                        where = where + " and IncidentPlace = '" + SqlEscape(IncidentPlace) + "' ";
                    }
                    if (DispType != "")
                    {
                        where = where + " and DispType = '" + SqlEscape(DispType) + "' ";
                    }
                    // Compares the first character of ClassID with SelClass as an integer; "0" or
                    // empty means every class.
                    if (SelClass != string.Empty && SelClass != "0")
                    {

                        where = where + " and substring(ClassID,1,1) = " + AppGlobal.StrToInt(SelClass) + " ";
                    }
                    // Quotes are stripped, the value is split on commas, and blank entries are
                    // skipped. The rest are joined with OR as contains-matches, so "3,5" adds "
                    // and ( TypeID like '%3%' OR TypeID like '%5%')".
                    if (TypeID != "")
                    {
                        string[] arrid = TypeID.Replace("'", "").Split(',');
                        string typid = "";
                        for (int i = 0; i < arrid.Length; i++)
                        {
                            if (arrid[i].Trim() != "")
                            {
                                if (typid == "")
                                {
                                    typid = typid + " TypeID like '%" + arrid[i] + "%'";
                                }
                                else
                                {
                                    typid = typid + " OR TypeID like '%" + arrid[i] + "%'";
                                }
                            }
                        }
                        if (typid != "")
                        {
                            where = where + " and (" + typid + ")";
                        }
                    }

                    //维修质量
                    if (DrAchieve != "")
                    {
                        where = where + " and Achieve  = '" + SqlEscape(DrAchieve) + "'";
                    }

                    // Applied only when BuildSNum converts to a non-zero integer.
                    if (AppGlobal.StrToInt(BuildSNum) != 0)
                    {
                        where = where + " and BuildSNum = " + AppGlobal.StrToInt(BuildSNum) + " ";
                    }

                    //搜索条件
                    if (IsSearch == "1")
                    {
                        // The IncidentDate range needs IsSearch "1" and both ends given. Each end
                        // goes through StrDateToDate and is skipped on its own when that returns
                        // "".
                        if (IncidentBeginDate != "" && IncidentEndDate != "")
                        {
                            string a = AppGlobal.StrDateToDate(IncidentBeginDate.ToString());
                            if (a != "")
                            {
                                where = where + "and IncidentDate >= '" + a + "' ";
                            }
                            string b = AppGlobal.StrDateToDate(IncidentEndDate.ToString());
                            if (b != "")
                            {
                                where = where + "and IncidentDate <= '" + b + "' ";
                            }
                        }
                    }

                    // The ReserveDate range does not depend on IsSearch, but it still needs both
                    // ends. Each converted end is added only when it is non-empty.
                    if (ReserveStartDate != "" && ReserveEndDate != "")
                    {
                        string a = AppGlobal.StrDateToDate(ReserveStartDate.ToString());
                        if (a != "")
                        {
                            where = where + " and ReserveDate > = '" + a + "'";
                        }
                        string b = AppGlobal.StrDateToDate(ReserveEndDate.ToString());
                        if (b != "")
                        {
                            where = where + " and ReserveDate < = '" + b + "'";
                        }
                    }

                    // The number goes through AppGlobal.ToWildcard and then has its quotes doubled
                    // before being used as a contains-match.
                    if (IncidentNum != "")
                    {
                        where = where + " and IncidentNum like '%" + AppGlobal.ToWildcard(IncidentNum).Replace("'", "''") + "%'";
                    }
                    // Each of the three CoordinateNum fields also fixes DispType, to 1, 2 or 3. If
                    // two are given, both DispType conditions apply together, so no row can match.
                    if (CoordinateNum != "")
                    {
                        where = where + " and DispType = 1 and  CoordinateNum like '%" + AppGlobal.ToWildcard(CoordinateNum).Replace("'", "''") + "%' ";
                    }
                    if (CoordinateNum2 != "")
                    {
                        where = where + " and DispType = 2 and  CoordinateNum like '%" + AppGlobal.ToWildcard(CoordinateNum2).Replace("'", "''") + "%' ";
                    }
                    if (CoordinateNum3 != string.Empty)
                    {
                        where = where + " and DispType = 3 and  CoordinateNum like '%" + AppGlobal.ToWildcard(CoordinateNum3).Replace("'", "''") + "%' ";
                    }
                    if (DealMan != "")
                    {
                        where = where + " and DealMan like '%" + AppGlobal.ToWildcard(DealMan).Replace("'", "''") + "%' ";
                    }
                    // Compared as an integer after StrToInt.
                    if (IsReceipt != "")
                    {
                        where = where + " and IsReceipt  = " + AppGlobal.StrToInt(IsReceipt) + " ";
                    }
                    // A contains-match on CustName. Only quotes are doubled here, so % or _ in the
                    // input act as LIKE wildcards.
                    if (CustName != "")
                    {
                        where = where + " and CustName like '%" + SqlEscape(CustName) + "%' ";
                    }
                    if (RoomSign != "")
                    {
                        where = where + " and RoomSign like '%" + SqlEscape(RoomSign) + "%' ";
                    }
                    // The phone number is matched exactly, not as a contains-match.
                    if (Phone != "")
                    {
                        where = where + " and Phone  = '" + SqlEscape(Phone) + "' ";
                    }
                    if (CompSymbol != "")
                    {
                        // Needs a non-zero integer ExtensionHours and an allowed CompSymbol. For
                        // ">" and "4" it adds " and isnull(ExtensionHours,0)  > '4' ", where
                        // isnull counts a null as 0. An ExtensionHours of "0" turns the filter
                        // off.
                        if (AppGlobal.StrToInt(ExtensionHours) != 0 && Array.IndexOf(ComparisonSymbols, CompSymbol.Trim()) > -1)
                        {
                            where = where + " and isnull(ExtensionHours,0)  " + CompSymbol.Trim() + " '" + SqlEscape(ExtensionHours) + "' ";
                        }
                    }
                    // A contains-match on DispMan, with quotes doubled.
                    if (DispMan != "" ||
                        DispMan != "")
                    {
                        where = where + " and DispMan like '%" + SqlEscape(DispMan) + "%' ";
                    }

                    // Like the TypeID filter, but each code must follow a comma in the column.
                    // "A1,B2" adds " and ( TypeCode like '%,A1%' OR TypeCode like '%,B2%')".
                    if (TypeCode != ""
                        && TypeCode != "")
                    {
                        //TypeCode
                        if (TypeCode != "")
                        {
                            string[] arrid = TypeCode.Replace("'", "").Split(',');
                            string typid = "";
                            for (int i = 0; i < arrid.Length; i++)
                            {
                                if (arrid[i].Trim() != "")
                                {
                                    if (typid == "")
                                    {
                                        typid = typid + " TypeCode like '%," + arrid[i] + "%'";
                                    }
                                    else
                                    {
                                        typid = typid + " OR TypeCode like '%," + arrid[i] + "%'";
                                    }
                                }
                            }
                            if (typid != "")
                            {
                                where = where + " and (" + typid + ")";
                            }
                        }
                    }

                    // Pages view_HSPR_IncidentProcessing_Filter with the built fragment, ordered
                    // on IncidentDate with the flag 1 and keyed by IncidentID. The "page" and
                    // "rows" columns are required here.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalPages, out totalRecords, where.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()),
                        "IncidentDate", 1, "view_HSPR_IncidentProcessing_Filter", "IncidentID");
                    // The grid JSON is built from the DataSet the paging call returned.
                    result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Reads the same pre-cost data as "prec", but through the generic pager on
                // view_HSPR_PreCosts_Filter, ordered by PrecID.
                case "searchPrecost":
                    // CustID is converted with StrToLong, and there is no empty check as in
                    // "prec", so this branch always runs a query.
                    long IncID = AppGlobal.StrToLong(CustID);
                    string IncidentDataWhere = " and CustID = " + IncID + " and PrecAmount >0 ";
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalPages, out totalRecords, IncidentDataWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()),
                       "PrecID", 1, "view_HSPR_PreCosts_Filter", "PrecID");
                    result = JSONHelper.ToEasyUiGrid(ds);
                    break;
            }
            // Stays "" for any OpType not matched above, and for "prec" when no CustID is given.
            return result;
        }
    }
}
