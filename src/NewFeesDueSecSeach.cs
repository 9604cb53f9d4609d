/*
 * Runs the receivables-detail query for the logged-in user and returns it as EasyUI grid JSON. For
 * "SelectFeesDueSeach" with hiIsSQLData "1", it reads filters from the first request row and
 * writes cost/standard, room and parking IDs under a new GUID. It then runs a fixed, ordered
 * series of TWBusinRule steps with progress reporting, and finally pages
 * view_HSPR_FeesDueSecCutSearch_Filter by community, user code and StatType 0.
 * "SelectFeesDueSeachSum" reads the StatType 1 rows of the same view without recalculating.
 * hiIsSQLData "-1" instead returns one default-valued placeholder row and a TotalSize of "0".
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Data.OleDb;

using BusinessRule;
using HM.DBUtility;
using Model;
using DBComTables.Parking;
using DBComTables.House;
using DBComTables.Pub;

namespace Libraries
{
	/// <summary>
	/// 应收明细查询
	/// </summary>
	public class NewFeesDueSecSeach:PubInfo
	{
        //业务类别   收费管理 
        //业务功能   应收明细查询

        #region 服务器端执行业务

        #region  主方法选择

        /// <summary>
        /// 主方法
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            string ret = "";
            // Every request value is read from the first row only, so Data must hold at least one
            // row or this indexer throws.
            DataRow dr = Data.Rows[0];
            EasyUiTree m_EasyUiModel = new EasyUiTree();

            DataSet ds;
            string StrCondition = "";
            int PageCount; int Counts;

            // Chooses the path: "1" recalculates and then pages, "-1" returns the empty
            // placeholder, and any other value pages whatever rows already exist for this user
            // without recalculating.
            string hiIsSQLData = dr["hiIsSQLData"].ToString();
            string connStr = Bp.LoginSQLConnStr;

            int LoginCommID;  int LoginCorpID;  string LoginUserCode; 
            string EditBeginDate;  string EditEndDate; string CutEndDate;
            int FeesDateType;
            string strGuid;
            string strUserCode;
            string strCostIDs; string strStanIDs; string strRoomIDs; string strParkIDs;
            string strBuildSNums;
            switch (OpType)
            {
                case "SelectFeesDueSeach":
                    LoginCommID = AppGlobal.StrToInt(Bp.LoginCommID);
                    LoginCorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
                    LoginUserCode = Bp.LoginUserCode;

                    EditBeginDate = "";
                    if (Data.Columns.Contains("EditBeginDate"))
                    {
                        // The day-start suffix and the day-end suffixes at the other dates make
                        // the range cover whole days. A missing column leaves the value empty, but
                        // a present, empty cell becomes just the suffix text.
                        EditBeginDate = dr["EditBeginDate"].ToString() + " 0:00:00";
                    }
                    EditEndDate = "";
                    if (Data.Columns.Contains("EditEndDate"))
                    {
                        EditEndDate = dr["EditEndDate"].ToString() + " 23:59:59";
                    }
                    CutEndDate = "";
                    if (Data.Columns.Contains("CutEndDate"))
                    {
                        CutEndDate = dr["CutEndDate"].ToString() + " 23:59:59";
                    }
                    // FeesDateType defaults to 1 only when the column is absent; a present cell
                    // goes through AppGlobal.StrToInt instead.
                    FeesDateType = 1;
                    if (Data.Columns.Contains("FeesDateType"))
                    {
                        FeesDateType = AppGlobal.StrToInt(dr["FeesDateType"].ToString());
                    }

                    // The GUID links the ID lists inserted below to this run and is passed to the
                    // initialisation step together with the user code.
                    strGuid = Guid.NewGuid().ToString();
                    strUserCode = Bp.LoginUserCode;
                    // These four columns are read without a Contains check, so a request lacking
                    // any of them throws when the row indexer finds no such column.
                    strCostIDs = dr["CostIDs"].ToString();
                    strStanIDs = dr["StanIDs"].ToString();
                    strRoomIDs = dr["RoomIDs"].ToString();
                    strParkIDs = dr["ParkIDs"].ToString();
                    strBuildSNums = "";
                    if (Data.Columns.Contains("BuildSNums"))
                    {
                        strBuildSNums = dr["BuildSNums"].ToString();
                    }

                    //单挑处理SQL语句
                    BaseRunProcProcess.Current.SetProcess(Bp.LoginUserCode, 0, 99, AppGlobal.StrToInt(Bp.LoginCorpID), LoginCommID);

                    if (hiIsSQLData == "1")
                    {
                        //楼栋过滤  添加房间
                        if (strRoomIDs == "")
                        {
                            // Buildings are expanded into rooms only when no room IDs were sent.
                            // Normalising first means only whole numbers reach the BuildSNum IN
                            // (...) text concatenated into SQLEx.
                            strBuildSNums = NormalizeNumberList(strBuildSNums);
                            if (strBuildSNums != "")
                            {
                                TbHSPRRoom m_Room = new TbHSPRRoom();
                                m_Room.SQLEx = " and CommID= " + Bp.LoginCommID + " and BuildSNum in (" + strBuildSNums + ")";
                                DataTable dt = new TWBusinRule(connStr).HSPR_Room_Base_Filter(ref m_Room);
                                if (dt.Rows.Count > 0)
                                {
                                    foreach (DataRow drow in dt.Rows)
                                    {
                                        // Each room is appended after a comma, so the list starts
                                        // with one: rooms 5 and 7 give ",5,7".
                                        strRoomIDs = strRoomIDs + "," + drow["RoomID"].ToString();
                                    }
                                }
                            }
                        }

                        //提交SQL
                        AppGlobal.InsCostID(strCostIDs, strStanIDs, strUserCode, strGuid, connStr);
                        // The three ID lists are inserted before any calculation step runs, all
                        // under the same user code and GUID.
                        AppGlobal.InsRoomID(strRoomIDs, strUserCode, strGuid, connStr);
                        AppGlobal.InsParkID(strParkIDs, strUserCode, strGuid, connStr);
      
                        string strView = AppGlobal.GetViewSearchFlag(strCostIDs, strRoomIDs, strParkIDs);

                        //统计记录
                        string strStatistGuid = Guid.NewGuid().ToString();
                        // This statistics record is removed only after the last step finishes; an
                        // exception in any step leaves it in place.
                        AppGlobal.Statist_Insert(strStatistGuid, LoginCorpID, LoginCommID, LoginUserCode, "应收费用查询");

                        //业务处理
                        DateTime dtBegin = AppGlobal.StrToDate(EditBeginDate);
                        DateTime dtEnd = AppGlobal.StrToDate(EditEndDate);

                        int ipro = 0;

                        string strRegionSNums = dr["RegionSNums"].ToString();
                        string strCustTypeID = "";
                        if (Data.Columns.Contains("CustTypeID"))
                        {
                            strCustTypeID = dr["CustTypeID"].ToString();
                        }
                        string strChargeTypeID = "";
                        if (Data.Columns.Contains("ChargeTypeID"))
                        {
                            strChargeTypeID = dr["ChargeTypeID"].ToString();
                        }
                        string strRoomState = "";
                        if (Data.Columns.Contains("RoomState"))
                        {
                            strRoomState = dr["RoomState"].ToString();
                        }
                        string strRoomID = dr["RoomID"].ToString();
                        string strCustID = dr["CustID"].ToString();
                        string strstrCarparkIDs = dr["CarparkIDs"].ToString();
                        string strIsFreeze = "";
                        if (Data.Columns.Contains("IsFreeze"))
                        {
                            strIsFreeze = dr["IsFreeze"].ToString();
                        }

                        // Fifteen matches the step calls below: initialisation, three paid steps,
                        // two loop passes of four, two refund steps and one statistics step give
                        // ipro values 0 to 14.
                        int iStepCount = 15;
                        BaseRunProcProcess.Current.SetProcess(Bp.LoginUserCode, 0, iStepCount, AppGlobal.StrToInt(Bp.LoginCorpID), LoginCommID);

                        //0 试算条件初始化
                        BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, ipro, iStepCount, "Proc_HSPR_FeesDueSecCutSearch_InsInitFees");
                        // Only this step receives the region, customer type, charge type, room
                        // state, room, customer, standard, car park and freeze filters plus the
                        // run GUID. The later steps receive only community, user, dates and
                        // FeesDateType.
                        new TWBusinRule(connStr).HSPR_FeesDueSecCutSearch_InsInitFees(LoginCommID, LoginUserCode, EditBeginDate, EditEndDate, CutEndDate,
                        strRegionSNums, strCustTypeID, strChargeTypeID, strRoomState, strRoomID, strCustID, strStanIDs, strstrCarparkIDs, strIsFreeze, strGuid, strUserCode, FeesDateType);
                        //===================================================================================================

                        //1 实收已收
                        ipro++; BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, ipro, iStepCount, "Proc_HSPR_FeesDueSecCutSearch_PaidUpdate");
                        new TWBusinRule(connStr).HSPR_FeesDueSecCutSearch_PaidUpdate(LoginCommID, LoginUserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);

                        //2 预收已收
                        ipro++; BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, ipro, iStepCount, "Proc_HSPR_FeesDueSecCutSearch_AdvancePaidUpdate");
                        new TWBusinRule(connStr).HSPR_FeesDueSecCutSearch_AdvancePaidUpdate(LoginCommID, LoginUserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);

                        //3 预算已收
                        ipro++; BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, ipro, iStepCount, "Proc_HSPR_FeesDueSecCutSearch_PrecPaidUpdate");
                        new TWBusinRule(connStr).HSPR_FeesDueSecCutSearch_PrecPaidUpdate(LoginCommID, LoginUserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType); 

                        //4 冲抵记录
                        for (int i = 0; i <= 1; i++)
                        {
                            ipro++; BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, ipro, iStepCount, "Proc_HSPR_FeesDueSecCutSearch_OffsetPreUpdate_" + i);
                            new TWBusinRule(connStr).HSPR_FeesDueSecCutSearch_OffsetPreUpdate(LoginCommID, LoginUserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType,i);

                            ipro++; BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, ipro, iStepCount, "Proc_HSPR_FeesDueSecCutSearch_OffsetPreDelUpdate_" + i);
                            new TWBusinRule(connStr).HSPR_FeesDueSecCutSearch_OffsetPreDelUpdate(LoginCommID, LoginUserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType,i);

                            ipro++; BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, ipro, iStepCount, "Proc_HSPR_FeesDueSecCutSearch_OffsetWaivUpdate_" + i);
                            new TWBusinRule(connStr).HSPR_FeesDueSecCutSearch_OffsetWaivUpdate(LoginCommID, LoginUserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType,i);

                            ipro++; BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, ipro, iStepCount, "Proc_HSPR_FeesDueSecCutSearch_OffsetWaivDelUpdate_" + i);
                            new TWBusinRule(connStr).HSPR_FeesDueSecCutSearch_OffsetWaivDelUpdate(LoginCommID, LoginUserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType,i);
                        }

                        //6 退费退款
                        ipro++; BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, ipro, iStepCount, "Proc_HSPR_FeesDueSecCutSearch_RefundUpdate");
                        new TWBusinRule(connStr).HSPR_FeesDueSecCutSearch_RefundUpdate(LoginCommID, LoginUserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);

                        ipro++; BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, ipro, iStepCount, "Proc_HSPR_FeesDueSecCutSearch_RefundNoUpdate");
                        new TWBusinRule(connStr).HSPR_FeesDueSecCutSearch_RefundNoUpdate(LoginCommID, LoginUserCode, EditBeginDate, EditEndDate, CutEndDate, FeesDateType);

                        //7未收统计 并且计算往期违约金
                        ipro++; BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, ipro, iStepCount, "Proc_HSPR_FeesDueSecCutSearch_UpdateStatist");
                        // This step takes no FeesDateType, unlike the paid, offset and refund
                        // steps before it.
                        new TWBusinRule(connStr).HSPR_FeesDueSecCutSearch_UpdateStatist(LoginCommID, LoginUserCode, EditBeginDate, EditEndDate, CutEndDate);

                        //统计记录
                        AppGlobal.Statist_Del(strStatistGuid);
                        // Reporting step 15 of 15 with no step name marks the progress as
                        // complete.
                        BaseRunProcProcess.Current.UpdateProcess(Bp.LoginUserCode, iStepCount, iStepCount, "");
                    }

                    // The community ID is concatenated directly, while the user code has single
                    // quotes doubled so it stays inside its string literal. StatType 0 selects
                    // detail rows.
                    StrCondition = "AND CommID = " + Bp.LoginCommID + " ";
                    StrCondition += " AND UserCode = '" + (Bp.LoginUserCode ?? "").Replace("'", "''") + "' and StatType = 0 ";

                    if (hiIsSQLData == "-1")
                    {
                        // Clearing LoginExcelSQL here, and storing the condition in the other
                        // branch, keeps it matched to what the grid actually shows.
                        Bp.LoginExcelSQL = "";
                        List<M_view_HSPR_FeesDueSecCutSearch_Filter> mlist = new List<M_view_HSPR_FeesDueSecCutSearch_Filter>();
                        M_view_HSPR_FeesDueSecCutSearch_Filter m = new M_view_HSPR_FeesDueSecCutSearch_Filter();
                        mlist.Add(m);
                        // One default-constructed model gives a single-row table named RetDataSet;
                        // the added table holds TotalSize "0".
                        ds = Common.AppUitls.Current.ToDataSet1(mlist, "RetDataSet");
                        ds.Tables.Add(DataTableTotalSize());
                    }
                    else
                    {
                        Bp.LoginExcelSQL = StrCondition;
                        // The page and rows cells go through Convert.ToInt32, which throws on
                        // non-numeric text. Rows sort ascending (0) by building, room sign, cost
                        // number and FeesID, with FeesID as key. This calls BaseGetData.GetList,
                        // not this class's GetList.
                        ds = BaseGetData.GetList(connStr, out PageCount, out Counts, StrCondition, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "BuildSNum,RoomSign,CostSNum,FeesID", 0, "view_HSPR_FeesDueSecCutSearch_Filter", "FeesID");
                    }
                    ret = JSONHelper.ToEasyUiGrid(ds);
                    break;

                //sum
                case "SelectFeesDueSeachSum":
                    // Same community and user filter but StatType 1, read as a fixed first page of
                    // 10 rows. It returns only what an earlier calculation by this user left in
                    // the view.
                    StrCondition = "AND CommID = " + Bp.LoginCommID + " ";
                    StrCondition += " AND UserCode = '" + (Bp.LoginUserCode ?? "").Replace("'", "''") + "' and StatType = 1 ";
                    ds = BaseGetData.GetList(connStr, out PageCount, out Counts, StrCondition, 1, 10, "BuildSNum,RoomSign,CostSNum,FeesID", 0, "view_HSPR_FeesDueSecCutSearch_Filter", "FeesID");
                    ret = JSONHelper.ToEasyUiGrid(ds);
                    break;
            }

            // An unrecognised OpType falls through the switch and returns an empty string.
            return ret;
        }

        #endregion  主方法选择

        #region 利用周期过滤显示表数据
        /// <summary>
        /// 利用周期过滤显示表数据
        /// </summary>
        /// <returns></returns>
        public  DataSet GetList(out int PageCount, out int Counts, string StrCondition,  
            int PageIndex, int PageSize, string SortField, int Sort,
            string SQLView, string SQLParaKey)
        {
            //设置数据库连接
            BusinessRule.DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();

            // The static DbHelperSQL connection string is set above, but the query itself runs
            // through DbHelperSQLP on PubConstant.PrivateConnectionString. Proc_System_TurnPage
            // returns the page and fills the two output parameters.
            SqlParameter[] parameters = {
					new SqlParameter("@FldName", SqlDbType.VarChar,255),
                    new SqlParameter("@PageSize", SqlDbType.Int),
                    new SqlParameter("@PageIndex", SqlDbType.Int),
                    new SqlParameter("@FldSort", SqlDbType.VarChar,1000),
                    new SqlParameter("@Sort", SqlDbType.Int),
                    new SqlParameter("@StrCondition", SqlDbType.VarChar,8000),
                    new SqlParameter("@Id", SqlDbType.VarChar,50),
                    new SqlParameter("@PageCount", SqlDbType.Int,4,ParameterDirection.Output,false, 0, 0, string.Empty, DataRowVersion.Default, null),
                    new SqlParameter("@Counts", SqlDbType.Int,4,ParameterDirection.Output,false, 0, 0, string.Empty, DataRowVersion.Default, null)
                    };
            parameters[0].Value = "*";  //显示字段  使用*取全部
            parameters[1].Value = PageSize;  //页行数
            parameters[2].Value = PageIndex;  //页索引
            parameters[3].Value = SortField;  //排序字段
            parameters[4].Value = Sort;  //排序方式 0是升序 非0为降序
            // StrCondition is appended after "WHERE 1=1", so each clause it holds must begin with
            // AND, as the conditions built in Operate do.
            parameters[5].Value = "SELECT * FROM " + SQLView + " WHERE 1=1 " + StrCondition; //附加限定查询条件
            parameters[6].Value = SQLParaKey;  //表主键

            DbHelperSQLP dbHelper = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            DataSet ds = dbHelper.RunProcedure("Proc_System_TurnPage", parameters, "RetDataSet");
            // The output values are read only after RunProcedure returns; Convert.ToInt32 gives 0
            // if the procedure left them null.
            PageCount = Convert.ToInt32(parameters[7].Value);
            Counts = Convert.ToInt32(parameters[8].Value);
            return ds;
        }
        #endregion  利用周期过滤显示表数据

        /// <summary>
        /// Splits on commas and keeps only parts that parse as long, re-emitted in canonical form:
        /// " 3, x,05,,7" becomes "3,5,7", and null or empty input gives "". A leading sign is
        /// accepted, so "-2" is kept.
        /// </summary>
        private static string NormalizeNumberList(string value)
        {
            List<string> items = new List<string>();
            foreach (string part in (value ?? "").Split(','))
            {
                long number;
                if (long.TryParse(part.Trim(), out number))
                {
                    items.Add(number.ToString());
                }
            }
            return string.Join(",", items);
        }

        /// <summary>
        /// Builds a one-row table whose TotalSize column holds the string "0" for the placeholder
        /// result.
        /// </summary>
        DataTable DataTableTotalSize()
        {
            DataTable dt = new DataTable();
            dt.Columns.Add("TotalSize", typeof(String));
            DataRow dr = dt.NewRow();
            dr["TotalSize"] = "0";
            dt.Rows.Add(dr);
            return dt;
        }
        #endregion 服务端执行业务
    }
}
