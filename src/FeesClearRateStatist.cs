/*
 * Computes a fee clearance-rate statistic and returns it as an EasyUI grid in JSON. Operate copies
 * the optional request columns of the first data row into instance fields. For the RateStatist
 * operation it may then run GetClearRateStatist, which reads those fields, turns building
 * selections into room IDs, clears the operator's earlier results and calls a fixed chain of
 * stored-procedure wrappers once for a year-end cut-off and once per charge month.
 * FeesDebtsStaticProcess is the shared debt recalculation for one cut-off and advances a progress
 * counter passed by reference, so step numbers stay in line with the total computed up front.
 * Operate then pages the result view filtered to the login community and operator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Web;
using Common;
using Model;
using DBUtility;
using BusinessRule;
using System.DirectoryServices;
using DBComTables.House;
using System.Web.UI.WebControls;
using ICSharpCode.SharpZipLib.Zip;          //引用命名空间  

namespace Libraries
{
    /// <summary>
    /// 清欠率统计执行
    /// </summary>
    public class FeesClearRateStatist : PubInfo
    {
        /// <summary>
        /// 单位ID
        /// </summary>
        private int iCorpID = 0;
        /// <summary>
        /// 小区ID
        /// </summary>
        private int iCommID = 0;
        /// <summary>
        /// 区域编号串
        /// </summary>
        private string RegionSNums = "";
        //楼业编号串
        private string BuildSNums = "";
        /// <summary>
        /// 客户类型ID
        /// </summary>
        private long iCustTypeID = 0;
        /// <summary>
        /// 收费项目类型ID
        /// </summary>
        private long iChargeTypeID = 0;
        /// <summary>
        /// 房屋状态
        /// </summary>
        private string RoomStates = "";
        /// <summary>
        /// 费用编号串
        /// </summary>
        private string strCostIDs = "";
        /// <summary>
        /// 房屋编号串
        /// </summary>
        private string strRoomIDs = "";
        /// <summary>
        /// 车位编号串
        /// </summary>
        private string strCarparkIDs = "";
        /// <summary>
        /// 车位类型串
        /// </summary>
        private string strParkIDs = "";
        /// <summary>
        /// 临时查询码
        /// </summary>
        private string strOptCode = "";
        /// <summary>
        /// 操作员
        /// </summary>
        private string strOptUserCode = "";
        //是否预收统计
        private int iIsPrec = 0;
        /// <summary>
        /// 催缴开始时间
        /// </summary>
        private string strFeeDueDate1 = "";
        /// <summary>
        /// 催缴结束时间
        /// </summary>
        private string strFeeDueDate2 = "";
        /// <summary>
        /// 收费开始时间
        /// </summary>
        private string strChargeDate1 = "";
        /// <summary>
        /// 收费结束时间
        /// </summary>
        private string strChargeDate2 = "";
        /// <summary>
        /// 连接本地副数据库的字符串
        /// </summary>
        private string SQLConnStr = "";
        /// <summary>
        /// 当前操作员
        /// </summary>
        private string strUserCode = "";
        //明细类型 0统计 1 明细
        private string DetailType = "";
        //统计ID号
        private string StatID = "";
        string ApplicationPath = "";
        /// <summary>
        /// 楼宇选择项
        /// </summary>
        private DataTable BuildDataTable = new DataTable();

        /// <summary>
        /// 执行
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            // Bp is assigned before anything else because every login value read below (connection
            // string, user, corporation, community) comes from it.
            Bp = new BasePage();

            string sErr = "";
            // Only the first row is read, so an empty table throws here. hiIsSQLData is read
            // without a Contains check and must be present, while every other column guarded below
            // is optional and leaves its field at the default.
            DataRow Dr = Data.Rows[0];
            DataSet DataSet = new DataSet();
            string Mid = "";
            int iIndex = 0;
            int dataCounts = 0;

            // Selects the mode. "-1" returns an empty schema grid, "1" recalculates before paging,
            // and any other value only pages what the view already holds.
            string hiIsSQLData = Dr["hiIsSQLData"].ToString();


            if (Data.Columns.Contains("EditBeginDate"))
            {
                strFeeDueDate1 = AppGlobal.StrDateToDate(Dr["EditBeginDate"].ToString());
            }
            if (Data.Columns.Contains("EditEndDate"))
            {
                strFeeDueDate2 = AppGlobal.StrDateToDate(Dr["EditEndDate"].ToString());
            }
            if (Data.Columns.Contains("ChargeBeginDate"))
            {
                // Charge dates are widened to whole days (midnight to 23:59:59) because
                // GetClearRateStatist parses them to bound its month loop and passes them to the
                // rate procedures. Fee-due dates stay bare dates and get day bounds inside
                // FeesDebtsStaticProcess.
                strChargeDate1 = AppGlobal.StrDateToDate(Dr["ChargeBeginDate"].ToString())+ " 00:00:00";
            }
            if (Data.Columns.Contains("ChargeEndDate"))
            {
                strChargeDate2 = AppGlobal.StrDateToDate(Dr["ChargeEndDate"].ToString())+ " 23:59:59";
            }
            // Session values are taken after the request dates and are not read from the request,
            // so the community and operator always match the login.
            SQLConnStr = Bp.LoginSQLConnStr;
            strUserCode = Bp.LoginUserCode;
            iCorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            iCommID = AppGlobal.StrToInt(Bp.LoginCommID);

            if (Data.Columns.Contains("RegionSNums"))
            {
                RegionSNums = Dr["RegionSNums"].ToString();
            }

            if (Data.Columns.Contains("BuildSNums"))
            {
                BuildSNums = Dr["BuildSNums"].ToString();
            }
            if (Data.Columns.Contains("SelectBuild"))
            {
                // An empty string leaves BuildDataTable with no rows, which makes
                // GetClearRateStatist skip its building-and-unit step. Rows parsed from the JSON
                // must carry BuildSNum and UnitSNum, because that step reads both.
                if (Dr["SelectBuild"].ToString() != "")
                {
                    BuildDataTable = JSONHelper.JsonToDataTable(Dr["SelectBuild"].ToString());
                }
            }

            if (Data.Columns.Contains("CustTypeID"))
            {
                iCustTypeID = AppGlobal.StrToLong(Dr["CustTypeID"].ToString());
            }
            if (Data.Columns.Contains("ChargeTypeID"))
            {
                iChargeTypeID = AppGlobal.StrToLong(Dr["ChargeTypeID"].ToString());
            }
            if (Data.Columns.Contains("RoomStates"))
            {
                RoomStates = Dr["RoomStates"].ToString();
            }
            
            if (Data.Columns.Contains("CostIDs"))
            {
                strCostIDs = Dr["CostIDs"].ToString();
            }
            if (Data.Columns.Contains("RoomIDs"))
            {
                strRoomIDs = Dr["RoomIDs"].ToString();
            }
            if (Data.Columns.Contains("ParkIDs"))
            {
                strParkIDs = Dr["ParkIDs"].ToString();
            }
            if (Data.Columns.Contains("CarparkIDs"))
            {
                strCarparkIDs = Dr["CarparkIDs"].ToString();
            }
            // A new GUID on every call, together with the operator code, keys the cost, room and
            // park ID lists that GetClearRateStatist stores.
            strOptCode = Guid.NewGuid().ToString();
            strOptUserCode = Bp.LoginUserCode;
            if (Data.Columns.Contains("hiIsPrec"))
            {
                iIsPrec = AppGlobal.StrToInt(Dr["hiIsPrec"].ToString());
            }
            if (Data.Columns.Contains("hiStatID"))
            {
                StatID = Dr["hiStatID"].ToString();
            }
            if (Data.Columns.Contains("ApplicationPath"))
            {
                ApplicationPath = Dr["ApplicationPath"].ToString();
            }
            if (Data.Columns.Contains("hiDetailType"))
            {
                DetailType = Dr["hiDetailType"].ToString();
            }
            switch (OpType)
            {
                case "RateStatist"://计算清欠率
                    // Initializes the operator's progress record before any work starts.
                    // GetClearRateStatist later reports its steps against the total it computes
                    // itself.
                    BaseRunProcProcess.Current.SetProcess(Bp.LoginUserCode, 0, 99, AppGlobal.StrToInt(Bp.LoginCorpID), iCommID);
                    if (hiIsSQLData == "-1")
                    {
                        Mid = " and 1<0 ";
                        // The break below leaves the paged query unreached. GetEasyUiDs builds a
                        // one-row dataset from an empty model plus a TotalSize of "0", so the grid
                        // gets its columns with nothing counted.
                        M_view_HSPR_FeesClearRate_Filter model = new M_view_HSPR_FeesClearRate_Filter();
                        GetEasyUiDs(model, ref DataSet);
                        break;
                    }
                    if (hiIsSQLData == "1")
                    {
                        // Runs synchronously. An exception from the recalculation leaves Operate
                        // before the query, and no grid is built.
                        GetClearRateStatist();
                    }

                    // Results are limited to the login community and operator, the same pair
                    // passed to the recalculation procedures. The user code has its single quotes
                    // doubled before it is embedded; CommID is inserted as it stands.
                    Mid = "  and CommID = " + Bp.LoginCommID + " and UserCode = '" + (Bp.LoginUserCode ?? "").Replace("'", "''") + "' ";
                    if (strCostIDs != "")
                    {
                        // ToSqlInList quotes every ID, so CostIDs are compared as string literals
                        // whether they look numeric or not.
                        Mid += " and CostID in (" + ToSqlInList(strCostIDs) + ") ";
                    }
                    string tbName = "view_HSPR_FeesClearRate_Filter";
                    // page and rows must be present on this path. The view is paged in descending
                    // OrderCode order, with StatID passed as the key column.
                    DataSet = BaseGetData.GetList(Bp.LoginSQLConnStr, out iIndex, out dataCounts, Mid, Convert.ToInt32(Dr["page"]), Convert.ToInt32(Dr["rows"].ToString()), "OrderCode", enmOrderType.DESC, tbName, "StatID");
                    break;
                default:
                    // Unknown operations return the empty sErr string, not a grid.
                    return sErr;
            }
            sErr = JSONHelper.ToEasyUiGrid(DataSet);
            return sErr;
        }

        /// <summary>
        /// 说明：总条数
        /// 日期：2013-3-26 17:19
        /// </summary>
        /// <returns></returns>
        private DataTable DataTableTotalSize()
        {
            // GetEasyUiDs appends this table as the grid's total-count table.
            return DataTableTotalSizeCore();
        }

        /// <summary>
        /// 将逗号分隔的编号串转为SQL的IN列表（逐项加引号并转义）
        /// </summary>
        private static string ToSqlInList(string values)
        {
            List<string> items = new List<string>();
            // Null is treated as empty. An empty input still splits into one empty item, so the
            // result is '' and not an empty list.
            foreach (string item in (values ?? "").Split(','))
            {
                string v = item.Trim();
                // An item already wrapped in single quotes is unwrapped and its doubled quotes
                // collapsed first, so pre-quoted input is not quoted twice. For example, a, 'b''c'
                // yields 'a','b''c'.
                if (v.Length >= 2 && v.StartsWith("'") && v.EndsWith("'"))
                {
                    v = v.Substring(1, v.Length - 2).Replace("''", "'");
                }
                // Every quote left in the value is doubled before wrapping, so each literal stays
                // closed.
                items.Add("'" + v.Replace("'", "''") + "'");
            }
            return string.Join(",", items.ToArray());
        }

        /// <summary>
        /// Builds a one-column, one-row table whose TotalSize is the string "0".
        /// </summary>
        private DataTable DataTableTotalSizeCore()
        {
            DataTable Dt = new DataTable();
            Dt.Columns.Add("TotalSize", typeof(String));
            DataRow Dataroow = Dt.NewRow();
            Dataroow["TotalSize"] = "0";
            Dt.Rows.Add(Dataroow);
            return Dt;
        }

        /// <summary>
        /// 说明：强制加载数据结构
        /// 日期：2013-3-26 17:16
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="t"></param>
        /// <param name="Ds"></param>
        private void GetEasyUiDs<T>(T t, ref DataSet Ds)
        {
            // ToDataSet1 gets a one-element list; its result, named RetDataSet, replaces Ds
            // entirely, and the total-count table is added as a further table.
            List<T> list = new List<T>();
            list.Add(t);
            Ds = Common.AppUitls.Current.ToDataSet1(list, "RetDataSet");
            Ds.Tables.Add(DataTableTotalSize());
        }

        /// <summary>
        /// 欠费统计过程处理，传入开始结束日期，更新数据，传入统计开始id，结束id。更新进度条，计算执行次数与当前执行次数相除获得结果
        /// </summary>
        /// <param name="BD">账单开始时间</param>
        /// <param name="ED">账单结束时间</param>
        /// <param name="CutEndDate">截至时间</param>
        /// <param name="iFeesDateType">统计类型：收费日期=1、到账时间=2</param>
        /// <param name="CommID">小区</param>
        /// <param name="strUserCode">操作人</param>
        /// <param name="k">统计开始索引</param>
        /// <param name="DataCount">统计总数</param>
        /// <param name="SQLConnStr">连接</param>
        private void FeesDebtsStaticProcess(string BD, string ED, string CutEndDate, int iFeesDateType, int CommID, string strUserCode, ref int k, int DataCount, string SQLConnStr)
        {
          
            string ProcTable = "";
            // Bill dates become whole-day bounds and the cut-off is pushed to 23:59:59 of its day.
            // All procedures below receive these same three strings.
            string BeginDate = AppGlobal.StrDateToDate(BD) + " 0:00:00";
            string EndDate = AppGlobal.StrDateToDate(ED) + " 23:59:59";
            string CutDate = AppGlobal.StrDateToDate(CutEndDate) + " 23:59:59";

            // Every procedure has its progress step reported before it runs, so the label shown is
            // the step in progress. Counting every increment here, one call advances k by exactly
            // 15, which the caller's total depends on.
            k += 1;
            ProcTable = "小区:" + CommID.ToString() + " 欠费统计初始化_HSPR_New_FeesDebtsCutSearch_InitDueFees";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, ProcTable);
            // Only this initializing call also receives the current time, formatted as a
            // yyyy-MM-dd HH:mm:ss string.
            new BusinessRule.TWBusinRule(SQLConnStr).HSPR_New_FeesDebtsCutSearch_InitDueFees(CommID, strUserCode, BeginDate, EndDate, CutDate, iFeesDateType,System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss"));
            k += 1;
            ProcTable = "小区:" + CommID.ToString() + " 欠费统计实收_HSPR_New_FeesDebtsCutSearch_PaidUpdate";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, ProcTable);
            new BusinessRule.TWBusinRule(SQLConnStr).HSPR_New_FeesDebtsCutSearch_PaidUpdate(CommID, strUserCode, BeginDate, EndDate, CutDate, iFeesDateType);

            k += 1;
            ProcTable = "小区:" + CommID.ToString() + " 欠费统计垫付_HSPR_New_FeesDebtsCutSearch_AdvancePaidUpdate";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, ProcTable);
            new BusinessRule.TWBusinRule(SQLConnStr).HSPR_New_FeesDebtsCutSearch_AdvancePaidUpdate(CommID, strUserCode, BeginDate, EndDate, CutDate, iFeesDateType);

            k += 1;
            ProcTable = "小区:" + CommID.ToString() + " 欠费统计预收_HSPR_New_FeesDebtsCutSearch_PrecPaidUpdate";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, ProcTable);
            new BusinessRule.TWBusinRule(SQLConnStr).HSPR_New_FeesDebtsCutSearch_PrecPaidUpdate(CommID, strUserCode, BeginDate, EndDate, CutDate, iFeesDateType);
            // This increment reports nothing and calls nothing, but it is one of the 15 steps
            // counted in the caller's total.
            k += 1;
            // The four offset procedures run in two passes, receiving i = 0 and then 1 as their
            // last argument. Each pass keeps the same order: prepaid offset, its reversal, waiver
            // offset, its reversal.
            for (int i = 0; i <= 1; i++)
            {
                //预交冲抵
                k += 1;
                ProcTable = "小区:" + CommID.ToString() + " 欠费统计预交冲抵_HSPR_New_FeesDebtsCutSearch_OffsetPreUpdate";
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, ProcTable);
                new BusinessRule.TWBusinRule(SQLConnStr).HSPR_New_FeesDebtsCutSearch_OffsetPreUpdate(CommID, strUserCode, BeginDate, EndDate, CutDate, iFeesDateType, i);

                //预交撤销
                k += 1;
                ProcTable = "小区:" + CommID.ToString() + " 欠费统计预交冲抵撤销_HSPR_New_FeesDebtsCutSearch_OffsetPreDelUpdate";
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, ProcTable);
                new BusinessRule.TWBusinRule(SQLConnStr).HSPR_New_FeesDebtsCutSearch_OffsetPreDelUpdate(CommID, strUserCode, BeginDate, EndDate, CutDate, iFeesDateType, i);

                //减免冲销
                k += 1;
                ProcTable = "小区:" + CommID.ToString() + " 欠费统计减免冲销_HSPR_New_FeesDebtsCutSearch_OffsetWaivUpdate";
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, ProcTable);
                new BusinessRule.TWBusinRule(SQLConnStr).HSPR_New_FeesDebtsCutSearch_OffsetWaivUpdate(CommID, strUserCode, BeginDate, EndDate, CutDate, iFeesDateType, i);

                //减免冲销撤销
                k += 1;
                ProcTable = "小区:" + CommID.ToString() + " 欠费统计减免冲销撤销_HSPR_New_FeesDebtsCutSearch_OffsetWaivDelUpdate";
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, ProcTable);
                new BusinessRule.TWBusinRule(SQLConnStr).HSPR_New_FeesDebtsCutSearch_OffsetWaivDelUpdate(CommID, strUserCode, BeginDate, EndDate, CutDate, iFeesDateType, i);
            }
            k += 1;
            ProcTable = "小区:" + CommID.ToString() + " 欠费统计计算欠费_HSPR_New_FeesDebtsCutSearch_UpdateStatist";
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, ProcTable);
            // Runs after every paid, advance, prepaid and offset update above for the same
            // cut-off.
            new BusinessRule.TWBusinRule(SQLConnStr).HSPR_New_FeesDebtsCutSearch_UpdateStatist(CommID, strUserCode, BeginDate, EndDate, CutDate);

            // The room-state update gets no progress step of its own, so it is absent from the
            // 15-step count.
            new BusinessRule.TWBusinRule(SQLConnStr).HSPR_New_FeesDebtsCutSearch_RoomStateUpdate(CommID, strUserCode, BeginDate, EndDate, CutDate, iFeesDateType);
            
            k += 1;
            // The last step names the cut-off that has just finished.
            BaseRunProcProcess.Current.UpdateProcess(strUserCode, k, DataCount, "截至收费时间" + CutDate + "的欠费生成结束");
        }

        /// <summary>
        /// 清欠率统计
        /// </summary>
        private void GetClearRateStatist()
        {
            // The statistics record is registered under a fresh ID and removed in finally,
            // whatever the outcome. Exceptions are passed on to the caller, so Operate does not
            // read the result view after a failed run.
            string vStatID = Guid.NewGuid().ToString();
            try
            {
                AppGlobal.Statist_Insert(vStatID, iCorpID, iCommID, strOptUserCode, "清欠率");
                int iFeesDateType = 1;//按收费时间查询催缴费用

                // Both values come from Operate's whole-day strings, so the range spans from
                // midnight of the first charge day to 23:59:59 of the last.
                DateTime ChargeDateBegin = AppGlobal.StrToDate(strChargeDate1);
                DateTime ChargeDateEnd = AppGlobal.StrToDate(strChargeDate2);

                //计算开始、结束月份相差的月份数
                int MonthNum = AppGlobal.CompDateMonth(ChargeDateBegin, ChargeDateEnd);


                //操作日志id号
                int iWriteDateLog = 1;
                //进度总步数
                int iDataCount = 3 + (MonthNum + 2) * 17;//(月份数量+年初年尾) * (过程数量+1) + 3
                // The total reserves 17 steps per cut-off period: one for the Run call, fifteen
                // inside FeesDebtsStaticProcess and one for the InsUpdate call that follows. With
                // MonthNum 3 it is 3 + 5 * 17 = 88. This first step clears the community and
                // operator's earlier results before anything new is written.
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iWriteDateLog, iDataCount, "HSPR_FeesClearRate_MultiDeleteMain");
                new BusinessRule.TWBusinRule(SQLConnStr).HSPR_FeesClearRate_MultiDeleteMain(iCommID, strUserCode);//清理缓存

                iWriteDateLog += 1;//添加操作日志

                // Building numbers become room IDs only when the request sent no RoomIDs, so
                // explicit RoomIDs take precedence. A list built here also keeps the SelectBuild
                // step below from replacing it.
                if (BuildSNums != "")//楼宇
                {
                    TbHSPRRoom bid = new TbHSPRRoom();
                    bid.SQLEx = " and CommID = " + Bp.LoginCommID + " and BuildSNum in (" + ToSqlInList(BuildSNums) + ")";
                    DataTable Dtd = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Room_Base_Filter(ref bid);
                    if (Dtd.Rows.Count > 0)
                    {
                        if (strRoomIDs == "")
                        {
                            foreach (DataRow Dr in Dtd.Rows)
                            {
                                strRoomIDs = strRoomIDs + "," + Dr["RoomID"].ToString();
                            }
                            // Drops the leading comma the loop adds. At least one row was
                            // appended, so the string is not empty.
                            strRoomIDs = strRoomIDs.Substring(1, strRoomIDs.Length - 1);
                        }
                    }
                }
                // Building and unit numbers are gathered without repeats by searching the
                // accumulator plus a trailing comma for the value bounded by commas. With A
                // present, ",A," is found in ",A," and skipped, while AB does not match A.
                if(BuildDataTable.Rows.Count>0)
                {
                    string iBuildSNUm="";
                    string iUnitSNum="";
                    foreach (DataRow dr in BuildDataTable.Rows)
                    {
                        string strBuildSNum = iBuildSNUm + ",";
                        if (strBuildSNum.IndexOf("," + dr["BuildSNum"].ToString()+",") < 0)
                            iBuildSNUm += "," + dr["BuildSNum"].ToString();

                        string strUnitSNum = iUnitSNum + ",";
                        if (strUnitSNum.IndexOf("," + dr["UnitSNum"].ToString() + ",") < 0)
                             iUnitSNum += "," + dr["UnitSNum"].ToString();
                    }
                    iBuildSNUm = iBuildSNUm.Substring(1, iBuildSNUm.Length - 1);
                    iUnitSNum = iUnitSNum.Substring(1, iUnitSNum.Length - 1);
                    TbHSPRRoom bid = new TbHSPRRoom();
                    // The two IN lists are applied independently, so a room matches when its
                    // building is any listed building and its unit is any listed unit number.
                    bid.SQLEx = " and CommID = " + Bp.LoginCommID + " and BuildSNum in (" + ToSqlInList(iBuildSNUm) + ") and UnitSNum  in (" + ToSqlInList(iUnitSNum) + ") ";
                    DataTable Dtd = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Room_Base_Filter(ref bid);
                    if (Dtd.Rows.Count > 0)
                    {
                        if (strRoomIDs == "")
                        {
                            foreach (DataRow Dr in Dtd.Rows)
                            {
                                string strRoomIDs2 = strRoomIDs + ",";
                                // The same comma-bounded check keeps each room ID listed once even
                                // if the result repeats a room.
                                if (strRoomIDs2.IndexOf("," + Dr["RoomID"].ToString()+",") < 0)
                                    strRoomIDs = strRoomIDs + "," + Dr["RoomID"].ToString();
                            }
                            strRoomIDs = strRoomIDs.Substring(1, strRoomIDs.Length - 1);
                        }
                    }

                }

                // The three ID lists are stored under the operator and this call's GUID before any
                // debt procedure runs.
                AppGlobal.InsCostID(strCostIDs, strOptUserCode, strOptCode, SQLConnStr);//费用
                AppGlobal.InsRoomID(strRoomIDs, strOptUserCode, strOptCode, SQLConnStr);//房屋
                AppGlobal.InsParkID(strParkIDs, strOptUserCode, strOptCode, SQLConnStr);//车位

                
                //截至时间
                DateTime cutEndDate;

                //当前年初
                DateTime CurYear = AppGlobal.CheckDateTime(ChargeDateBegin.Year, 1, 1, 0, 0, 0);
                // One second before the first instant of the start year is the last second of the
                // previous year. That instant is the cut-off for debt carried in from earlier
                // years.
                cutEndDate = CurYear.AddSeconds(-1);//上年年尾截至时间

                string strEndDate1 = cutEndDate.ToString("yyyy-MM-dd HH:mm:ss");
                //存储往年欠费
                iWriteDateLog += 1;
                BaseRunProcProcess.Current.UpdateProcess(strUserCode, iWriteDateLog, iDataCount, "初始化_HSPR_New_FeesDebtsCutSearch_Run" + strEndDate1);
                HSPR_New_FeesDebtsCutSearch_Param param = new HSPR_New_FeesDebtsCutSearch_Param();
                // This is the same parameter set used for every monthly cut-off below, protype 1
                // with the fixed currearsenddate, differing only in the cut-off passed as
                // currearsbegindate.
                param.protype = 1;
                param.currearsbegindate = strEndDate1;
                param.currearsenddate = "1900-01-01";
                new BusinessRule.TWBusinRule(SQLConnStr).HSPR_New_FeesDebtsCutSearch_Run(strUserCode, param);
                // Fee-due dates bound the bills and the year-end cut-off bounds the settlement.
                // The call advances iWriteDateLog by 15.
                FeesDebtsStaticProcess(strFeeDueDate1, strFeeDueDate2, strEndDate1, iFeesDateType, iCommID, strUserCode, ref iWriteDateLog, iDataCount, SQLConnStr);


                //统计往年欠的月度费用
                iWriteDateLog += 1;
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iWriteDateLog, iDataCount, "更新年初往年欠费_HSPR_FeesClearRate_InsUpdateBefYear");
                // Records the year-start figures from the cut-off results just computed, before
                // any monthly cut-off runs.
                new BusinessRule.TWBusinRule(SQLConnStr).HSPR_FeesClearRate_InsUpdateBefYear(iCommID, strUserCode, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2);
                // Steps one month at a time from the charge start while still below the charge
                // end, so a range inside a single month runs once. AddMonths keeps the start day
                // where the month allows it.
                for (DateTime indexDate = ChargeDateBegin; indexDate < ChargeDateEnd; indexDate = indexDate.AddMonths(1))
                {
                    //统计本月月底欠款
                    DateTime nIndexDate = AppGlobal.CheckDateTime(indexDate.Year, indexDate.Month, 1, 0, 0, 0);
                    // The first of indexDate's month minus one second is the last second of the
                    // previous month. Each iteration therefore measures debt as it stood when that
                    // month began.
                    nIndexDate = nIndexDate.AddSeconds(-1);
                    string strEndDate = nIndexDate.ToString("yyyy-MM-dd HH:mm:ss");

                    iWriteDateLog += 1;
                    BaseRunProcProcess.Current.UpdateProcess(strUserCode, iWriteDateLog, iDataCount, "初始化_HSPR_New_FeesDebtsCutSearch_Run:" + strEndDate);
                    HSPR_New_FeesDebtsCutSearch_Param param1 = new HSPR_New_FeesDebtsCutSearch_Param();
                    param1.protype = 1;
                    param1.currearsbegindate = strEndDate;
                    param1.currearsenddate = "1900-01-01";
                    new BusinessRule.TWBusinRule(SQLConnStr).HSPR_New_FeesDebtsCutSearch_Run(strUserCode, param1);
                    FeesDebtsStaticProcess(strFeeDueDate1, strFeeDueDate2, strEndDate, iFeesDateType, iCommID, strUserCode, ref iWriteDateLog, iDataCount, SQLConnStr);

                    //统计本月往年欠费
                    iWriteDateLog += 1;
                    BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iWriteDateLog, iDataCount, "更新月初往年欠费_HSPR_FeesClearRate_InsUpdateBefMonth");
                    // Stores this month's start-of-month figures before the next iteration reruns
                    // the debt steps for a later cut-off.
                    new BusinessRule.TWBusinRule(SQLConnStr).HSPR_FeesClearRate_InsUpdateBefMonth(iCommID, strUserCode, strEndDate);
                }

                //统计月度费用
                iWriteDateLog += 1;
                BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iWriteDateLog, iDataCount, "更新费率_HSPR_FeesClearRate_UpdateRate");
                // Rates are computed over the full fee-due and charge ranges only after every
                // cut-off has been stored.
                new BusinessRule.TWBusinRule(SQLConnStr).HSPR_FeesClearRate_UpdateRate(iCommID, strUserCode, strFeeDueDate1, strFeeDueDate2, strChargeDate1, strChargeDate2);

                iWriteDateLog += 1;

            }
            catch
            {
                AppGlobal.Statist_Del(vStatID);
                throw;
            }
            finally
            {
                AppGlobal.Statist_Del(vStatID);
            }            
        }
    }
}
