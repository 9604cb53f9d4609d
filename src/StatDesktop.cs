/*
 * Answers desktop dashboard requests. Operate picks a private handler by the OpType string and
 * returns that handler's string result. Handlers read request parameters such as keywords, date
 * bounds and paging from the first row of Data. They join these with login values such as
 * LoginUserCode, LoginCommID, LoginOrganCode and LoginCorpID into SQL filter fragments that start
 * with " and". The fragments go to TWBusinRule methods, BaseGetData.GetList, TWOAWorkFlow or
 * DbHelperSQL.GetSingle. Results come back as row JSON, as grid JSON for paged lists, or as comma-
 * or pipe-separated strings whose field order the caller must read positionally.
 */
using BusinessRule;
using ELBELIA.DBUtility;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;
using System.Data;
using System.Linq;
using System.Text;
using DbHelperSQL = ELBELIA.DBUtility.DbHelperSQL;


namespace Libraries
{
    /// <summary>
    /// Inherits from PubInfo. It supplies the Operate override that routes each dashboard operation
    /// name to one of the handlers below.
    /// </summary>
    public class StatDesktop : PubInfo
    {
        /// <summary>
        /// Matching on OpType is exact and case-sensitive. A name with no case leaves Result as the
        /// empty string, and the caller receives that instead of an error.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string Result = "";

            DataSet DS = new DataSet();
            // Data must hold at least one row even for handlers that take no parameters, because
            // Rows[0] is read here before the switch and an empty table throws at this point.
            DataRow DR = Data.Rows[0];

            switch (OpType)
            {
                case "WaitWork":
                    Result = WaitWork(Data);
                    break;
                case "TianWenInfo":
                    Result = TianWenInfo(Data);
                    break;
                case "SystemNews":
                    Result = SystemNews(Data);
                    break;
                case "OrganNews":
                    Result = OrganNews(Data);
                    break;
                case "OrganNewsList":
                    Result = OrganNewsList(Data);
                    break;
                case "OrganDynamicNews":
                    Result = OrganDynamicNews(Data);
                    break;
                case "OrganDynamicNewsList":
                    Result = OrganDynamicNewsList(Data);
                    break;
                case "OrganWorkNews":
                    Result = OrganWorkNews(Data);
                    break;
                case "CompanyWorkList":
                    Result = CompanyWorkList(Data);
                    break;
                case "OrganWorkDynamicList":
                    Result = OrganWorkDynamicList(Data);
                    break;
                case "CompanyDynamicList":
                    Result = CompanyDynamicList(Data);
                    break;
                case "SystemMsg":
                    Result = SystemMsg(Data);
                    break;
                case "CommDynamicList":
                    Result = CommDynamicList(Data);
                    break;
                case "CommDynamicLists":
                    Result = CommDynamicLists(Data);
                    break;
                case "LoadTakePicComm":
                    Result = LoadTakePicComm(Data);
                    break;
                case "WorkPlanCount":
                    Result = WorkPlanCount(Data);
                    break;
                case "BusinessCheckCount":
                    Result = BusinessCheckCount(Data);
                    break;
                case "LoadBusinessCheck":
                    Result = LoadBusinessCheck(Data);
                    break;
                case "SearchKeyList":
                    Result = SearchKeyList(Data);
                    break;
                case "QualityTaskCheckCount":
                    Result = QualityTaskCheckCount(Data);
                    break;
                case "EquipmentTaskCheckCount":
                    Result = EquipmentTaskCheckCount(Data);
                    break;
                case "IncidentProcessCount":
                    Result = IncidentProcessCount(Data);
                    break;
                case "LoadPropertyInfo":
                    Result = LoadPropertyInfo(Data);
                    break;
                case "LoadIncidentNum":
                    Result = LoadIncidentNum(Data);
                    break;
            }

            // Returns whatever the chosen handler produced: JSON, a delimited count string, or ""
            // when OpType matched no case.
            return Result;
        }

        #region 获取品质工作数量
        /// <summary>
        /// 获取品质工作数量
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string QualityTaskCheckCount(DataTable Data)
        {
            //格式0,0(品质检查,整改任务)
            string Result = "0,0";
            // The default "0,0" is what the caller gets whenever anything inside the try throws,
            // because the catch block is empty.
            DataRow DR = Data.Rows[0];
            // Both queries run in one try block, so an exception in the second query also discards
            // a count the first query already obtained. The first query counts rows in the
            // not-started status whose item code is LoginCommID. A row's TaskRoleId must be one of
            // the system role codes mapped from the user's roles. Its date window must cover the
            // whole of today: BeginDate on or before today's midnight and EndDate on or after
            // today's end of day.
            try
            {
                //获取品质检查任务数量
                string Sql = @" SELECT count(1) FROM View_Qm_Phone_QualityInspectList
                                WHERE TaskStatus='未开始' AND ItemCode='" + Bp.LoginCommID + @"'
                                AND TaskRoleId IN (SELECT SysRoleCode FROM Tb_Sys_Role WHERE RoleCode IN (SELECT RoleCode FROM Tb_Sys_UserRole WHERE UserCode='" + Bp.LoginUserCode + @"'))  ";
                //日期
                Sql += @" AND  BeginDate <='" + DateTime.Now.ToString("yyyy/MM/dd") + @" 00:00:00' 
                        AND EndDate >='" + DateTime.Now.ToString("yyyy/MM/dd") + @" 23:59:59' ";
                //结果
                string InspectionNum = (DbHelperSQL.GetSingle(Sql)).ToString();

                //获取整改任务数量
                string Sql2 = @" SELECT count(1) FROM View_Qm_Phone_AbarbeitungList 
                             WHERE CheckResult='整改' AND AbarPId = '" + Bp.LoginUserCode + @"' AND ISNULL(IsOk,'0')='0' ";
                // The second query limits rectification rows to the same item code as the
                // inspection count, so both numbers describe one community.
                Sql2 += " AND ItemCode='" + Bp.LoginCommID + @"' ";
                //结果
                string AbarbeitungNum = (DbHelperSQL.GetSingle(Sql2)).ToString();

                // Field order is inspection count, then rectification count. For example, 3 open
                // inspections and 1 open rectification give "3,1".
                Result = InspectionNum + "," + AbarbeitungNum;
            }
            catch
            { }
            return Result;

        }
        #endregion

        #region 获取出险过程处理数量
        /// <summary>
        /// 获取出险过程处理数量
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string IncidentProcessCount(DataTable Data)
        {
            // "0" is returned when the query throws, because the catch below is empty.
            string Result = "0";
            DataRow DR = Data.Rows[0];
            // Counts incident rows that are not deleted and belong to the login community, whose
            // DealState is null or 0, and whose DispType is set. LoginCommID is placed unquoted
            // after CommID =, so non-numeric text makes the query fail, and the result stays "0".
            try
            {
                //获取出险过程处理数量
                string Sql = @" SELECT count(*) FROM view_HSPR_IncidentProcessing_Filter 
                            WHERE IsDelete = 0 And CommID = " + Bp.LoginCommID.ToString() + " and (DealState is null or DealState = 0 ) and DispType is not null";
                //结果
                string InspectionNum = (DbHelperSQL.GetSingle(Sql)).ToString();

                // GetSingle returns the COUNT value as an object, and its text form is returned as
                // is.
                Result = InspectionNum;
            }
            catch
            { }
            // A single number in string form, never a list.
            return Result;

        }
        #endregion

        #region 获取设备巡检任务
        /// <summary>
        /// 获取设备巡检任务
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string EquipmentTaskCheckCount(DataTable Data)
        {
            //格式0,0(工程巡检任务,外包巡检任务)
            string Result = "0,0";
            // The default "0,0" survives any exception from either query.
            DataRow DR = Data.Rows[0];
            // The engineering and outsourced queries are identical except for the view they read.
            // Each one keeps tasks whose community appears in Tb_Sys_RoleData for one of the
            // user's roles and whose RoleCode maps from those same roles. Each also requires the
            // task's date range to include today and the status to be the unfinished literal.
            // CONVERT style 23 yields fixed-width yyyy-mm-dd text, so comparing it as a string
            // against DateTime.Now formatted "yyyy-MM-dd" orders dates correctly.
            try
            {
                //获取工程巡检任务
                string Sql = @"  SELECT count(1) FROM View_EQ_PatrolTaskExecList 
                         WHERE CommId IN (select CommID from Tb_Sys_RoleData WHERE RoleCode IN (SELECT RoleCode FROM Tb_Sys_UserRole WHERE UserCode='" + Bp.LoginUserCode + @"'))
                          AND RoleCode IN(SELECT SysRoleCode FROM Tb_Sys_Role
                         WHERE RoleCode IN(SELECT RoleCode FROM Tb_Sys_UserRole
                          WHERE UserCode = '" + Bp.LoginUserCode + @"'))
                          AND CONVERT(nvarchar(100), BeginTime, 23) <= '" + DateTime.Now.ToString("yyyy-MM-dd") + @"'
                          AND CONVERT(nvarchar(100), EndTime, 23) >= '" + DateTime.Now.ToString("yyyy-MM-dd") + @"'  AND Statue = '未完成'";
                //结果
                string engineeringCount = (DbHelperSQL.GetSingle(Sql)).ToString();

                //获取外包巡检任务
                string Sql2 = @"  SELECT count(1) FROM View_EQ_wbPatrolTaskExecList 
                         WHERE CommId IN (select CommID from Tb_Sys_RoleData WHERE RoleCode IN (SELECT RoleCode FROM Tb_Sys_UserRole WHERE UserCode='" + Bp.LoginUserCode + @"')) 
                          AND RoleCode IN(SELECT SysRoleCode FROM Tb_Sys_Role
                         WHERE RoleCode IN(SELECT RoleCode FROM Tb_Sys_UserRole
                          WHERE UserCode = '" + Bp.LoginUserCode + @"'))
                          AND CONVERT(nvarchar(100), BeginTime, 23) <= '" + DateTime.Now.ToString("yyyy-MM-dd") + @"'
                          AND CONVERT(nvarchar(100), EndTime, 23) >= '" + DateTime.Now.ToString("yyyy-MM-dd") + @"'  AND Statue = '未完成'";
                //结果
                string SubcontractCount = (DbHelperSQL.GetSingle(Sql2)).ToString();

                // Field order is engineering count, then outsourced count. For example, 5 and 2
                // give "5,2".
                Result = engineeringCount + "," + SubcontractCount;
            }
            catch
            { }
            // Both counts are read from the same view columns, so a change to one query's filter
            // usually belongs in the other as well.
            return Result;

        }
        #endregion

        #region 桌面搜索菜单
        /// <summary>
        /// 桌面搜索菜单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchKeyList(DataTable Data)
        {
            // Needs Title, TypeName, CurrPage and rows columns in the first row. Convert.ToInt32
            // throws on a DBNull or non-numeric CurrPage or rows.
            DataRow DR = Data.Rows[0];
            // GetList fills these out parameters, but only the returned DataSet is used.
            int totalRecords, TotalPages;

            // Single quotes are doubled before the text goes inside the LIKE literal. An empty
            // Title yields LIKE '%%', which matches every non-null title.
            string FilterString = " AND Title LIKE '%" + DR["Title"].ToString().Replace("'", "''") + "%'";
            // The TypeName condition is added only when a type is given, so an empty TypeName
            // searches across all types.
            if (DR["TypeName"].ToString() != "")
            {
                FilterString += " AND TypeName LIKE '%" + DR["TypeName"].ToString().Replace("'", "''") + "%'";
            }

            // Requests page CurrPage of size rows from the search view, keyed and sorted on Id,
            // returning only Id, Title and TypeName.
            DataSet dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalRecords, out TotalPages,
             FilterString.ToString(), Convert.ToInt32(DR["CurrPage"]), Convert.ToInt32(DR["rows"]), "Id", 1,
             "view_Desktop_Search_Filter", "Id", "Id,Title,TypeName");

            // Grid JSON is used here, unlike the row JSON of the top-N handlers, because the
            // caller pages through these results.
            string Re = JSONHelper.ToEasyUiGrid(dt);
            return Re;
        }
        #endregion
        #region 获取拍照检查
        /// <summary>
        /// 获取拍照检查
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LoadBusinessCheck(DataTable Data)
        {
            // Stays "" only if FromDataTable itself returns that.
            string returnVal = "";
            DataRow DR = Data.Rows[0];
            // Flag goes through AppGlobal.StrToInt before it is turned back into text. The value
            // then appears unquoted after StatType, which requires numeric text.
            string Flags = AppGlobal.StrToInt(DR["Flag"].ToString()).ToString();
            // Restricts photo-check detail rows to the logged-in user and the requested StatType.
            string Filter = " and UserCode = '" + Bp.LoginUserCode + "' and StatType = " + Flags + " ";
            TWBusinRule bus = new TWBusinRule(Bp.LoginSQLConnStr);
            DataTable dts = bus.Sys_TakePicWorkDetail_Filter(Filter);
            // Each detail row becomes one JSON element.
            returnVal = JSONHelper.FromDataTable(dts);
            return returnVal;
        }

        /// <summary>
        /// 获取拍照数量
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string BusinessCheckCount(DataTable Data)
        {
            // Holds the total as text once the loop finishes.
            string returnVal = "";
            // Only the user filter is applied, so every summary row for this user contributes to
            // the total.
            string Filter = " and UserCode = '" + Bp.LoginUserCode + "' ";
            TWBusinRule bus = new TWBusinRule(Bp.LoginSQLConnStr);
            DataTable dts = bus.Sys_TakePicWork_Filter(Filter);
            // The count starts at 0, so a user with no rows gets "0".
            int TPCount = 0;
            // Every row contributes ten counters. For example, one row with InsBatchFeesCount 2
            // and ReceCount 3, and zero elsewhere, gives 5.
            foreach (DataRow DR in dts.Rows)
            {
                // AppGlobal.StrToInt is applied to each counter's text, so a DBNull value, whose
                // text is empty, goes to StrToInt as "" rather than to a direct cast.
                TPCount += AppGlobal.StrToInt(DR["InsBatchFeesCount"].ToString());
                TPCount += AppGlobal.StrToInt(DR["InsOneFeesCount"].ToString());
                TPCount += AppGlobal.StrToInt(DR["OffsetPrecCount"].ToString());
                TPCount += AppGlobal.StrToInt(DR["WaivCount"].ToString());
                TPCount += AppGlobal.StrToInt(DR["ReceCount"].ToString());
                TPCount += AppGlobal.StrToInt(DR["RefundCount"].ToString());
                TPCount += AppGlobal.StrToInt(DR["PrecRefundCount"].ToString());
                TPCount += AppGlobal.StrToInt(DR["LeaseContCount"].ToString());
                TPCount += AppGlobal.StrToInt(DR["ContCount"].ToString());
                TPCount += AppGlobal.StrToInt(DR["RoomStateCount"].ToString());
            }

            // Returns a single integer as a string.
            returnVal = TPCount.ToString();
            return returnVal;
        }
        #endregion

        #region 获取抄表率
        /// <summary>
        /// 获取抄表率
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LoadTakePicComm(DataTable Data)
        {
            // Takes rows whose OrganCode starts with LoginOrganCorp and whose StatDate is exactly
            // one day before today by datediff(day). StatType 1 is the default here.
            string Filter = " and OrganCode like '" + Bp.LoginOrganCorp + "%' and datediff(day,StatDate,getdate()) = 1 and StatType = 1 ";
            // When no community is logged in (LoginCommID converts to 0), the same filter is used
            // with StatType 2 instead of 1.
            if (AppGlobal.StrToInt(Bp.LoginCommID) == 0)
            {
                Filter = " and OrganCode like '" + Bp.LoginOrganCorp + "%' and datediff(day,StatDate,getdate()) = 1 and StatType = 2 ";
            }
            TWBusinRule bus = new TWBusinRule(Bp.LoginSQLConnStr);
            // Takes at most 10 rows for the chart.
            DataTable dts = bus.Sys_TakePic_FilterTopNum(10, Filter);
            // Numbers rows from 1 in result order. The column is added to the table, but only the
            // three arrays below are returned.
            DataColumn dc = new DataColumn("SerialNum", typeof(int));
            dts.Columns.Add(dc);
            int SerialNum = 1;
            // Each string collects bracketed, comma-separated chart data. Names are wrapped in
            // single quotes, and rates are written as raw text.
            string Xtime = "[";
            string Ytime = "[";
            string Ytime1 = "[";
            foreach (DataRow DR in dts.Rows)
            {
                DR["SerialNum"] = SerialNum;
                Xtime += "'" + DR["CommName"].ToString() + "',";
                Ytime += DR["ChargeRate1"].ToString() + ",";
                Ytime1 += DR["ChargeRate2"].ToString() + ",";
                SerialNum++;
            }
            // Removes the trailing comma left by the loop before closing the bracket.
            Xtime = Xtime.Substring(0, Xtime.Length - 1) + "]";
            Ytime = Ytime.Substring(0, Ytime.Length - 1) + "]";
            Ytime1 = Ytime1.Substring(0, Ytime1.Length - 1) + "]";

            // TimeY holds the ChargeRate2 array and TimeY1 holds the ChargeRate1 array.
            string TimeX = Xtime;
            string TimeY = (Ytime1);
            string TimeY1 = (Ytime);
            // Order is names|ChargeRate1|ChargeRate2. For example, rows A (90, 80) and B (70, 60)
            // give ['A','B']|[90,70]|[80,60].
            string Value = TimeX + "|" + TimeY1 + "|" + TimeY;
            return Value;
        }
        #endregion

        #region 获取社区动态数量
        /// <summary>
        /// 获取社区动态数量
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CommDynamicList(DataTable Data)
        {
            // Limits items to organizations whose OrganCode starts with LoginOrganCode.
            string Filter = "";
            Filter += " and (OrganCode LIKE '" + Bp.LoginOrganCode + "%')";
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            // A logged-in community narrows the list further by DepCode. With CommID 0, every
            // community under the organization prefix is included.
            if (CommID != 0)
            {
                Filter += " and DepCode = " + CommID.ToString() + " ";
            }

            TWBusinRule bus = new TWBusinRule(Bp.LoginSQLConnStr);
            // The top-8 limit is passed as the string "8", unlike the integer limits that the
            // CommonInfo methods take.
            DataTable dts = bus.Common_CommunityService_TopFilter("8", Filter);
            string Result = JSONHelper.FromDataTable(dts);
            return Result;
        }


        /// <summary>
        /// Paged community-service search. It needs Key, StartDate, EndDate, CurrPage and rows in
        /// the first row and applies the same organization and community scope as CommDynamicList.
        /// </summary>
        private string CommDynamicLists(DataTable Data)
        {
            DataRow DR = Data.Rows[0];
            int totalRecords, TotalPages;

            // An empty Key matches every non-null title.
            string FilterString = " AND Title LIKE '%" + DR["Key"].ToString().Replace("'", "''") + "%'";
            // Each date bound is optional and used as given, with quotes doubled, so SQL Server
            // must be able to convert the text to a date for IssueDate.
            if (DR["StartDate"].ToString() != "")
            {
                FilterString += " AND IssueDate>='" + DR["StartDate"].ToString().Replace("'", "''") + "'";
            }
            if (DR["EndDate"].ToString() != "")
            {
                FilterString += " AND IssueDate<='" + DR["EndDate"].ToString().Replace("'", "''") + "'";
            }

            // Scope is appended after the search terms so the paged list covers the same items as
            // the top-8 summary.
            FilterString += " and (OrganCode LIKE '" + Bp.LoginOrganCode + "%')";
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            if (CommID != 0)
            {
                FilterString += " and DepCode = " + CommID.ToString() + " ";
            }

            // Pages the community-service view on InfoId, returning InfoId, Title, IssueDate and
            // InfoTypeName.
            DataSet dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalRecords, out TotalPages,
            FilterString.ToString(), Convert.ToInt32(DR["CurrPage"]), Convert.ToInt32(DR["rows"]), "InfoId", 1,
            "view_Common_CommunityService_Filter", "InfoId", "InfoId,Title,IssueDate,InfoTypeName");

            string Re = JSONHelper.ToEasyUiGrid(dt);
            return Re;
        }
        #endregion

        #region 获取组织工作交流动态
        /// <summary>
        /// 获取组织工作交流动态
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string OrganWorkDynamicList(DataTable Data)
        {
            // Starts as "true" but is always replaced by the JSON before returning.
            string Flags = "true";
            string Filter = "";
            // A login at BlocCode sees items from every organization except BlocCode itself. Any
            // other login sees only items whose OrganCode equals LoginOrganCorp.
            if (Bp.LoginOrganCode == TypeRule.TWSysNodeCode.BlocCode)//所有集团
            {
                Filter = Filter + " and OrganCode <> '" + TypeRule.TWSysNodeCode.BlocCode + "' ";
            }
            else//指定集团
            {
                Filter = Filter + " and OrganCode = '" + Bp.LoginOrganCorp.ToString() + "' ";
            }

            Filter += " and Type='0002'";
            // A null ReadDepartCode or ReadUserCode is replaced with the user's own code, which
            // then matches itself, so items with no read list are visible to everyone. Otherwise
            // the user's code must appear as a substring of the list. For example, ReadDepartCode
            // '0101,0203' matches department 0203.
            Filter += " and (ISNULL(ReadDepartCode,'" + Bp.LoginDepCode + "') LIKE '%" + Bp.LoginDepCode.ToString() + "%' OR ISNULL(ReadUserCode,'" + Bp.LoginUserCode + "') LIKE '%" + Bp.LoginUserCode.ToString() + "%')";
            Filter += " ";
            TWBusinRule bus = new TWBusinRule(Bp.LoginSQLConnStr);
            // Returns at most the top 8 CommonInfo rows of type '0002'.
            DataTable dts = bus.Common_CommonInfo_TopNum(8, Filter);
            Flags = JSONHelper.FromDataTable(dts);
            return Flags;
        }
        #endregion



        #region 获取最新公司工作交流动态列表
        /// <summary>
        /// 获取最新公司工作交流动态列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CompanyDynamicList(DataTable Data)
        {
            // The paged counterpart of OrganWorkDynamicList. It needs Key, StartDate, EndDate,
            // CurrPage and rows.
            DataRow DR = Data.Rows[0];
            int totalRecords, TotalPages;

            string FilterString = " AND Title LIKE '%" + DR["Key"].ToString().Replace("'", "''") + "%'";
            if (DR["StartDate"].ToString() != "")
            {
                FilterString += " AND IssueDate>='" + DR["StartDate"].ToString().Replace("'", "''") + "'";
            }
            if (DR["EndDate"].ToString() != "")
            {
                FilterString += " AND IssueDate<='" + DR["EndDate"].ToString().Replace("'", "''") + "'";
            }

            // Applies the same BlocCode versus LoginOrganCorp split as the top-8 version, so the
            // list and the summary stay consistent.
            if (Bp.LoginOrganCode == TypeRule.TWSysNodeCode.BlocCode)//所有集团
            {
                FilterString = FilterString + " and OrganCode <> '" + TypeRule.TWSysNodeCode.BlocCode + "' ";
            }
            else//指定集团
            {
                FilterString = FilterString + " and OrganCode = '" + Bp.LoginOrganCorp.ToString() + "' ";
            }
            // Type '0002' keeps this list on the same items as OrganWorkDynamicList.
            FilterString += " and Type='0002'";
            FilterString += " and (ISNULL(ReadDepartCode,'" + Bp.LoginDepCode + "') LIKE '%" + Bp.LoginDepCode.ToString() + "%' OR ISNULL(ReadUserCode,'" + Bp.LoginUserCode + "') LIKE '%" + Bp.LoginUserCode.ToString() + "%')";

            // Pages view_Common_CommonInfo_Filter on IID, returning IID, Title, IssueDate and
            // TypeName.
            DataSet dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalRecords, out TotalPages,
            FilterString.ToString(), Convert.ToInt32(DR["CurrPage"]), Convert.ToInt32(DR["rows"]), "IID", 1,
            "view_Common_CommonInfo_Filter", "IID", "IID,Title,IssueDate,TypeName");

            string Re = JSONHelper.ToEasyUiGrid(dt);
            return Re;
        }
        #endregion

        #region 获取最新组织工作交流动态
        /// <summary>
        /// 获取组织工作交流动态
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string OrganWorkNews(DataTable Data)
        {
            // Holds the placeholder "true" until the JSON replaces it.
            string Flags = "true";
            string Filter = "";
            // Applies the same organization split as the other company lists, but with Type '0001'
            // instead of '0002'.
            if (Bp.LoginOrganCode == TypeRule.TWSysNodeCode.BlocCode)//所有集团
            {
                Filter = Filter + " and OrganCode <> '" + TypeRule.TWSysNodeCode.BlocCode + "' ";
            }
            else//指定集团
            {
                Filter = Filter + " and OrganCode = '" + Bp.LoginOrganCorp.ToString() + "' ";
            }
            Filter += " and Type='0001'";
            // The read-scope clause is identical to the other CommonInfo queries, so rows with no
            // read list are visible to all users.
            Filter += " and (ISNULL(ReadDepartCode,'" + Bp.LoginDepCode + "') LIKE '%" + Bp.LoginDepCode.ToString() + "%' OR ISNULL(ReadUserCode,'" + Bp.LoginUserCode + "') LIKE '%" + Bp.LoginUserCode.ToString() + "%')";
            TWBusinRule bus = new TWBusinRule(Bp.LoginSQLConnStr);
            // Returns the top 8 rows.
            DataTable dts = bus.Common_CommonInfo_TopNum(8, Filter);
            Flags = JSONHelper.FromDataTable(dts);
            return Flags;
        }
        #endregion

        #region 获取最新系统消息
        /// <summary>
        /// 获取最新系统消息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SystemMsg(DataTable Data)
        {
            // LoginCorpID is appended unquoted, so it must be numeric text for the filter to be
            // valid SQL.
            string flag = "  and CorpID=" + Bp.LoginCorpID;
            TWBusinRule bus = new TWBusinRule(Bp.LoginSQLConnStr);
            // Returns the top 10 desktop information rows for the corporation as JSON.
            DataTable dts = bus.Sys_InfoDesktop_FilterTopNum(10, flag);
            flag = JSONHelper.FromDataTable(dts);
            return flag;
        }
        #endregion

        #region 获取最新公司工作交流列表
        /// <summary>
        /// 获取最新公司工作交流列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CompanyWorkList(DataTable Data)
        {
            // The paged counterpart of OrganWorkNews. It reads Key, StartDate, EndDate, CurrPage
            // and rows from the first row.
            DataRow DR = Data.Rows[0];
            int totalRecords, TotalPages;

            string FilterString = " AND Title LIKE '%" + DR["Key"].ToString().Replace("'", "''") + "%'";
            if (DR["StartDate"].ToString() != "")
            {
                FilterString += " AND IssueDate>='" + DR["StartDate"].ToString().Replace("'", "''") + "'";
            }
            if (DR["EndDate"].ToString() != "")
            {
                FilterString += " AND IssueDate<='" + DR["EndDate"].ToString().Replace("'", "''") + "'";
            }

            // A BlocCode login lists every organization except BlocCode. Other logins list only
            // LoginOrganCorp.
            if (Bp.LoginOrganCode == TypeRule.TWSysNodeCode.BlocCode)//所有集团
            {
                FilterString = FilterString + " and OrganCode <> '" + TypeRule.TWSysNodeCode.BlocCode + "' ";
            }
            else//指定集团
            {
                FilterString = FilterString + " and OrganCode = '" + Bp.LoginOrganCorp.ToString() + "' ";
            }
            // Type '0001' matches OrganWorkNews, so the list and the summary show the same kind of
            // item.
            FilterString += " and Type='0001'";
            FilterString += " and (ISNULL(ReadDepartCode,'" + Bp.LoginDepCode + "') LIKE '%" + Bp.LoginDepCode.ToString() + "%' OR ISNULL(ReadUserCode,'" + Bp.LoginUserCode + "') LIKE '%" + Bp.LoginUserCode.ToString() + "%')";

            // Pages view_Common_CommonInfo_Filter on IID.
            DataSet dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalRecords, out TotalPages,
            FilterString.ToString(), Convert.ToInt32(DR["CurrPage"]), Convert.ToInt32(DR["rows"]), "IID", 1,
            "view_Common_CommonInfo_Filter", "IID", "IID,Title,IssueDate,TypeName");

            string Re = JSONHelper.ToEasyUiGrid(dt);
            return Re;
        }
        #endregion

        #region 获取最新集团动态交流动态
        /// <summary>
        /// 获取最新集团动态交流动态
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string OrganDynamicNews(DataTable Data)
        {
            // Holds the placeholder "true" until the JSON replaces it.
            string Flags = "true";
            // Unlike the company lists, this query takes only items whose OrganCode is BlocCode,
            // whatever organization the user logged in from.
            string Filter = " and OrganCode ='" + TypeRule.TWSysNodeCode.BlocCode + "'";
            Filter += " and Type='0002'";
            Filter += " and (ISNULL(ReadDepartCode,'" + Bp.LoginDepCode + "') LIKE '%" + Bp.LoginDepCode.ToString() + "%' OR ISNULL(ReadUserCode,'" + Bp.LoginUserCode + "') LIKE '%" + Bp.LoginUserCode.ToString() + "%')";
            TWBusinRule bus = new TWBusinRule(Bp.LoginSQLConnStr);
            // Returns the top 8 rows of type '0002' visible to the user.
            DataTable dts = bus.Common_CommonInfo_TopNum(8, Filter);
            Flags = JSONHelper.FromDataTable(dts);
            return Flags;
        }
        #endregion

        #region 获取最新集团动态交流列表流
        /// <summary>
        /// 获取最新集团动态交流列表流
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string OrganDynamicNewsList(DataTable Data)
        {
            // The paged counterpart of OrganDynamicNews, fixed to OrganCode BlocCode and Type
            // '0002'.
            DataRow DR = Data.Rows[0];
            int totalRecords, TotalPages;

            // Doubling single quotes keeps a quote inside Key inside the LIKE literal.
            string FilterString = " AND Title LIKE '%" + DR["Key"].ToString().Replace("'", "''") + "%'";
            if (DR["StartDate"].ToString() != "")
            {
                FilterString += " AND IssueDate>='" + DR["StartDate"].ToString().Replace("'", "''") + "'";
            }
            if (DR["EndDate"].ToString() != "")
            {
                FilterString += " AND IssueDate<='" + DR["EndDate"].ToString().Replace("'", "''") + "'";
            }
            // Fixes the organization scope regardless of the login organization.
            FilterString += " and OrganCode ='" + TypeRule.TWSysNodeCode.BlocCode + "' ";
            FilterString += " and Type='0002'";
            FilterString += " and (ISNULL(ReadDepartCode,'" + Bp.LoginDepCode + "') LIKE '%" + Bp.LoginDepCode.ToString() + "%' OR ISNULL(ReadUserCode,'" + Bp.LoginUserCode + "') LIKE '%" + Bp.LoginUserCode.ToString() + "%')";

            // Pages view_Common_CommonInfo_Filter on IID.
            DataSet dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalRecords, out TotalPages,
            FilterString.ToString(), Convert.ToInt32(DR["CurrPage"]), Convert.ToInt32(DR["rows"]), "IID", 1,
            "view_Common_CommonInfo_Filter", "IID", "IID,Title,IssueDate,TypeName");

            string Re = JSONHelper.ToEasyUiGrid(dt);
            return Re;
        }
        #endregion

        #region 获取最新系统公告
        /// <summary>
        /// 获取最新系统公告
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SystemNews(DataTable Data)
        {
            // Holds the placeholder "true" until the JSON replaces it.
            string Flags = "true";
            // Restricts desktop information to the login corporation and the InfoType literal
            // 'xtgg'.
            string FilterString = " and CorpID = " + Bp.LoginCorpID + " and InfoType='xtgg'";
            int TotalRecords;
            int TotalPages;
            TWBusinRule bus = new TWBusinRule(Bp.LoginSQLConnStr);
            // Passes 1 and 8 as the final arguments to request a single short page. The
            // total-record and page outputs are not used.
            DataTable dts = bus.Sys_InfoDesktop_Base_CutPage(out TotalRecords, out TotalPages, FilterString, 1, 8);
            Flags = JSONHelper.FromDataTable(dts);
            return Flags;
        }
        #endregion


        #region 获取最新组织通知公告
        /// <summary>
        /// 获取最新组织通知公告
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string OrganNews(DataTable Data)
        {
            // Holds the placeholder "true" until the JSON replaces it.
            string Flags = "true";
            // Reads BlocCode items of Type '0001' that the user may read.
            string Filter = " and OrganCode ='" + TypeRule.TWSysNodeCode.BlocCode + "' ";
            Filter += " and Type='0001'";
            Filter += " and (ISNULL(ReadDepartCode,'" + Bp.LoginDepCode + "') LIKE '%" + Bp.LoginDepCode.ToString() + "%' OR ISNULL(ReadUserCode,'" + Bp.LoginUserCode + "') LIKE '%" + Bp.LoginUserCode.ToString() + "%')";
            TWBusinRule bus = new TWBusinRule(Bp.LoginSQLConnStr);
            DataTable dts = bus.Common_CommonInfo_TopNum(8, Filter);
            // IssueDate is rewritten for each row before serialization. A null or unparsable
            // IssueDate makes Convert.ToDateTime throw, because DBNull's text is empty.
            foreach (DataRow dr in dts.Rows)
            {
                // ToShortDateString follows the current culture, so the date text depends on the
                // server's culture settings.
                dr["IssueDate"] = Convert.ToDateTime(dr["IssueDate"].ToString()).ToShortDateString();
            }
            // This handler serializes with Newtonsoft's DataTableConverter rather than JSONHelper,
            // unlike its neighbours.
            Flags = JsonConvert.SerializeObject(dts, new Newtonsoft.Json.JsonConverter[] { new DataTableConverter() });
            return Flags;
        }
        #endregion

        #region 获取最新组织通知列表
        /// <summary>
        /// 获取最新组织通知列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string OrganNewsList(DataTable Data)
        {
            // The paged counterpart of OrganNews. It needs Key, StartDate, EndDate, CurrPage and
            // rows, and the IssueDate values it returns are left unformatted.
            DataRow DR = Data.Rows[0];
            int totalRecords, TotalPages;

            // Builds the same title and date filters as the other paged lists.
            string FilterString = " AND Title LIKE '%" + DR["Key"].ToString().Replace("'", "''") + "%'";
            if (DR["StartDate"].ToString() != "")
            {
                FilterString += " AND IssueDate>='" + DR["StartDate"].ToString().Replace("'", "''") + "'";
            }
            if (DR["EndDate"].ToString() != "")
            {
                FilterString += " AND IssueDate<='" + DR["EndDate"].ToString().Replace("'", "''") + "'";
            }
            // Fixed to BlocCode items of Type '0001', the same scope as OrganNews.
            FilterString += " and OrganCode ='" + TypeRule.TWSysNodeCode.BlocCode + "' ";
            FilterString += " and Type='0001'";
            FilterString += " and (ISNULL(ReadDepartCode,'" + Bp.LoginDepCode + "') LIKE '%" + Bp.LoginDepCode.ToString() + "%' OR ISNULL(ReadUserCode,'" + Bp.LoginUserCode + "') LIKE '%" + Bp.LoginUserCode.ToString() + "%')";

            // Pages view_Common_CommonInfo_Filter on IID.
            DataSet dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalRecords, out TotalPages,
             FilterString.ToString(), Convert.ToInt32(DR["CurrPage"]), Convert.ToInt32(DR["rows"]), "IID", 1,
             "view_Common_CommonInfo_Filter", "IID", "IID,Title,IssueDate,TypeName");

            string Re = JSONHelper.ToEasyUiGrid(dt);
            return Re;
        }
        #endregion


        #region 获取天文数字
        /// <summary>
        /// 获取天文数字
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string TianWenInfo(DataTable Data)
        {
            // Holds the placeholder "true" until the JSON replaces it.
            string Flags = "true";
            // Both login identifiers are converted to integers before they are written into the
            // filter, so only numeric text reaches the SQL.
            int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            int CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);

            string FilterString = " and CorpID = " + CorpID.ToString() + " ";
            // A community login narrows the results to that community. A CommID of 0 keeps every
            // community in the corporation.
            if (CommID != 0)
            {
                FilterString += " and CommID = " + CommID.ToString() + " ";
            }

            // This is the only TWBusinRule instance built with the parameterless constructor
            // rather than LoginSQLConnStr.
            TWBusinRule bus = new TWBusinRule();
            // Returns the top announcement rows for the filter as JSON.
            DataTable dts = bus.System_Affiche_FilterTopInfo(FilterString);
            Flags = JSONHelper.FromDataTable(dts); 

            return Flags;
        }
        #endregion

        #region 获取待办任务
        /// <summary>
        /// 获取待办任务
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string WaitWork(DataTable Data)
        {
            // "0" is overwritten by the row count of the returned table.
            string Result = "0";
            // Reads Type and Key from the first row.
            DataRow DR = Data.Rows[0];

            TWOAWorkFlow bus = new TWOAWorkFlow(Bp.LoginSQLConnStr);
            // Type and Key go through AppGlobal.ChkStr, and the last two arguments are empty
            // strings.
            DataTable dt = bus.OAPublicWork_GetWaitWorkListNew_Filter(Bp.LoginUserCode, AppGlobal.ChkStr(DR["Type"].ToString()), AppGlobal.ChkStr(DR["Key"].ToString()), "", "");

            // The result is the number of pending work rows. The rows themselves are not returned.
            Result = dt.Rows.Count.ToString();

            return Result;
        }
        #endregion

        #region 获取日程安排数量
        /// <summary>
        /// 获取日程安排数量
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string WorkPlanCount(DataTable Data)
        {
            // "0" is overwritten by the row count from the query.
            string Result = "0";
            // Counts this user's calendar entries whose StartTime is at or after the current
            // moment, formatted "yyyy-MM-dd HH:mm:ss".
            string FilterString = " AND UserCode='" + Bp.LoginUserCode.ToString() + "' AND StartTime>='" + DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss") + "'";

            int totalRecords, TotalPages;
            // Fetches page 1 with a page size of 99999, so the count can never exceed 99999.
            DataTable dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalRecords, out TotalPages,
             FilterString, 1, 99999, "UserCalendarCode", 0,
             "Tb_Sys_UserCalendar", "UserCalendarCode").Tables[0];

            // Uses the returned row count rather than the totalRecords output.
            Result = dt.Rows.Count.ToString();
            return Result;
        }
        #endregion

        #region 获取指定或被指定数量
        /// <summary>
        /// 获取指定或被指定数量
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string IncidentAssigned(DataTable Data, int Type)
        {
            // Returns either JSON or a count, depending on Type.
            string Result = "0";

            int totalRecords, TotalPages;
            StringBuilder filterString = new StringBuilder();

            // Takes non-deleted incidents in the login community whose DealState is null or
            // anything other than 1. That is broader than IncidentProcessCount's null-or-0 test.
            filterString.Append(string.Format(@"  and IsDelete = 0 And CommID = {0} and (DealState is null or DealState <> 1) ", Bp.LoginCommID));

            // Reads up to 99999 rows on page 1 of the assigned-incidents view.
            DataTable dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalRecords, out TotalPages,
            filterString.ToString(), 1, 99999, "IncidentID", 1,
            "view_HSPR_IncidentAssigned_Filter", "IncidentID").Tables[0];

            // Type 1 returns the rows as JSON. Any other value returns only the row count as text.
            if (Type == 1)
            {
                Result = JSONHelper.FromDataTable(dt);
            }
            else
            {
                Result = dt.Rows.Count.ToString();
            }

            return Result;
        }
        #endregion

       

        #region 获取物业信息
        /// <summary>
        /// 获取物业信息
        /// </summary>
        /// <returns></returns>
        private string LoadPropertyInfo(DataTable Data)
        {
            // Converts LoginCommID to an integer before passing it to the statistics method.
            int commId = AppGlobal.StrToInt(Bp.LoginCommID);
            TWBusinRule bus = new TWBusinRule(Bp.LoginSQLConnStr);
            // Passes LoginOrganCode and the community id, with two empty strings, to get resource
            // statistics.
            DataTable dt = bus.HSPR_CorpResourceStatist_ForDeskTop(Bp.LoginOrganCode, commId, "", "");
            // The default is eight zeros, used when the statistics method returns no rows.
            string flag = "0,0,0,0,0,0,0,0";
            // Only the first row is read, even if the method returns more than one.
            if (dt.Rows.Count > 0)
            {
                DataRow Dr = dt.Rows[0];
                flag = "";
                // Field order is OrganCount, CommCount, HouseCommCount, ConstructionCommCount,
                // BuildArea, BuildNums, RoomNums, CustNums, and callers must read them by
                // position.
                flag += Dr["OrganCount"].ToString() + ",";
                flag += Dr["CommCount"].ToString() + ",";
                flag += Dr["HouseCommCount"].ToString() + ",";
                flag += Dr["ConstructionCommCount"].ToString() + ",";
                flag += Dr["BuildArea"].ToString() + ",";
                flag += Dr["BuildNums"].ToString() + ",";
                flag += Dr["RoomNums"].ToString() + ",";
                flag += Dr["CustNums"].ToString() + ",";
            }
            return flag;
        }
        #endregion

        #region 获取出险数量
        /// <summary>
        /// 获取出险数量
        /// </summary>
        /// <returns></returns>
        private string LoadIncidentNum(DataTable Data)
        {
            // Reads the precomputed rate table directly instead of going through a view.
            string tableName = "Tb_HSPR_IncidentDeskTopRate_Brataren";
            // Converts LoginCommID to an integer to choose between community and organization
            // scope.
            int commId = AppGlobal.StrToInt(Bp.LoginCommID);
            string Filter = "  ";
            // A community login selects that community's row. CommID is compared with a quoted
            // value here.
            if (commId != 0)
            {
                Filter += " and CommID = '" + commId.ToString() + "'  ";
            }
            else
            {
                // Without a community, selects the organization's summary row: OrganCode equal to
                // LoginOrganCode and CommID 0.
                Filter += " and OrganCode  =  '" + Bp.LoginOrganCode + "'  and CommID = 0 ";

            }
            int totalRecords, TotalPages;
            // Page 1 with size 99999, ordered by CommID.
            DataTable dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalRecords, out TotalPages,
          Filter, 1, 99999, "CommID", 0,
          tableName, "IID").Tables[0];
            // The default is five zeros with no percent signs.
            string flag = "0,0,0,0,0";
            // Only the first matching row is used.
            if (dt.Rows.Count > 0)
            {
                DataRow Dr = dt.Rows[0];
                flag = "";
                // Order is Count1, Count2, Count3, IncidentRate1, IncidentRate2.
                flag += Dr["Count1"].ToString() + ",";
                flag += Dr["Count2"].ToString() + ",";
                flag += Dr["Count3"].ToString() + ",";
                // Each rate is suffixed with "%". For example, counts 4, 1, 0 and rates 25 and 10
                // give "4,1,0,25%,10%".
                flag += Dr["IncidentRate1"].ToString() + "%,";
                flag += Dr["IncidentRate2"].ToString() + "%";
            }
            return flag;
        }
        #endregion
    }
}
