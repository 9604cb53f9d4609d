/*
 * Builds arrearage (欠费) reports. Operate picks a handler by OpType and passes it the request
 * table, whose first row holds the parameters. The three generating handlers share one sequence.
 * They build a SQL condition string from optional columns, fetch room or customer rows, and delete
 * this user's earlier report rows in the community. They then hand the fetched rows to
 * workNewArrearage and return "true|..." or "false|..." depending on its State. SearchArrearage
 * reads the same CommID/UserCode rows back page by page as grid JSON, so it only shows data after
 * a generating call has run.
 */
using System;
using System.Text;
using System.Data.SqlClient;
using System.Data;
using BusinessRule;
using DBComTables.House;
using DBComTables;
using Model;
namespace Libraries
{
    /// <summary>
    /// 住户催缴单
    /// </summary>
    public class ArrearageNotice : PubInfo
    {
        /// <summary>
        /// Returns an empty string when OpType matches no case. Data must have at least one row,
        /// because Rows[0] is read before the switch and an empty table throws there.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string jsonstr = "";
            DataSet ljSet = new DataSet();
            DataRow ljRow = Data.Rows[0];
            switch (OpType)
            {
                case "SearchArrearage"://检索
                    jsonstr = SearchArrearage(Data);
                    break;
                case "ArrearageRoomAll"://初期化房间按条件欠费报表
                    jsonstr = ArrearageRoomAll(Data);//按房间生成欠费报表
                    break;
                case "ArrearageCustAll"://初期化客户按条件欠费报表
                    jsonstr = ArrearageCustAll(Data);//按客户生成欠费报表
                    break;
                // The OpType text "ArrearagetOne" must match the caller exactly as spelled. This
                // case builds the report for one room or one customer instead of a filtered set.
                case "ArrearagetOne":
                    jsonstr = ArrearagetOne(Data);
                    break;

            }
            return jsonstr;
        }

        #region 欠费报表查询

        /// <summary>
        /// 欠费报表查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchArrearage(DataTable Data)
        {
            //欠款明细表
            DataRow ljRow = Data.Rows[0];

            StringBuilder sb = new StringBuilder();
            string strout = string.Empty;
            // SelMode 2 makes the paging key CustID, so rows are grouped per customer. Any other
            // value, including a missing or non-numeric one, keeps the RoomID key.
            int SelMode = AppGlobal.StrToInt(ljRow["SelMode"].ToString());
            // Limiting to the login community and user code matches the condition the generating
            // methods use to delete old rows. Each user therefore pages only through the rows
            // their last generation left.
            sb.Append(" and CommID = " + Bp.LoginCommID + " and UserCode = '" + Bp.LoginUserCode + "' ");
            int num, pagecount;
            string idField = "RoomID";
            if (SelMode == 2)
                idField = "CustID";

            string strExec = "view_Report_Arrearage_Filter";
            // Reads a page from view_Report_Arrearage_Filter on the read connection. The page
            // number and page size come from the "page" and "rows" columns, and "RepID" is passed
            // as the last argument. The total count and page count come back through num and
            // pagecount.
            DataSet result = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out num, out pagecount, sb.ToString(), AppGlobal.StrToInt(ljRow["page"].ToString()), AppGlobal.StrToInt(ljRow["rows"].ToString()), idField, 0, strExec, "RepID");
            // Turns the page DataSet into the JSON shape EasyUI grids expect. That JSON string is
            // the whole reply.
            strout = JSONHelper.ToEasyUiGrid(result);
            return strout;
        }

        #endregion



        /// <summary>
        /// 按房间生成欠费报表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string ArrearageRoomAll(DataTable Data)
        {
            //按房间生成欠费报表


            DataRow ljRow = Data.Rows[0];

            // Each parameter is read only if its column exists in the request. A missing column
            // leaves the empty-string default, so callers may send any subset of these fields.
            string ChargeTypeID = "";

            if (Data.Columns.Contains("ChargeTypeID"))
            {
                ChargeTypeID = ljRow["ChargeTypeID"].ToString();//费用类型 
            }
            string RoomState = "";
            if (Data.Columns.Contains("RoomState"))
            {
                RoomState = ljRow["RoomState"].ToString();
            }
            string hCkFilter = "";
            if (Data.Columns.Contains("tmpSQL1"))
            {
                hCkFilter = ljRow["tmpSQL1"].ToString();//筛选条件
            }
            string FeesStateDate = "";
            if (Data.Columns.Contains("FeesStateDate"))
            {
                FeesStateDate = ljRow["FeesStateDate"].ToString();//欠费起始时间
            }
            string FeesEndDate = "";
            if (Data.Columns.Contains("FeesEndDate"))
            {
                FeesEndDate = ljRow["FeesEndDate"].ToString();//欠费终止时间
            }
            string PrintContent = "";
            if (Data.Columns.Contains("PrintContent"))
            {
                PrintContent = ljRow["PrintContent"].ToString();//公司账目
            }
            string CorpCostIDs = "";
            if (Data.Columns.Contains("CorpCostIDs"))
            {
                CorpCostIDs = ljRow["CorpCostIDs"].ToString();//费用类型ID
            }
            string InscribeName = "";
            if (Data.Columns.Contains("InscribeName"))
            {
                InscribeName = ljRow["InscribeName"].ToString();//落款
            }
            string DrIsProperty = "";
            if (Data.Columns.Contains("DrIsProperty"))
            {
                DrIsProperty = ljRow["DrIsProperty"].ToString();//费用类型/业主/客户/租客
            }
            string DrFeesDateType = "";
            if (Data.Columns.Contains("DrFeesDateType"))
            {
                DrFeesDateType = ljRow["DrFeesDateType"].ToString();//本月/本年
            }
            string UseRepID = "";
            if (Data.Columns.Contains("UseRepID"))
            {
                UseRepID = ljRow["UseRepID"].ToString();//使用报表模板ID
            }
            string CompSymbol2 = "";
            if (Data.Columns.Contains("CompSymbol2"))
            {
                CompSymbol2 = ljRow["CompSymbol2"].ToString();//比较运算符
            }
            string Comp_Amount = "";
            if (Data.Columns.Contains("Comp_Amount"))
            {
                Comp_Amount = ljRow["Comp_Amount"].ToString();
            }
            string IsBank = "";
            if (Data.Columns.Contains("IsBank"))
            {
                IsBank = ljRow["IsBank"].ToString();//是否银行导入
            }

            // Every fragment starts with " and " so fragments can be chained in any order. Room
            // rows marked IsDelete are always excluded on this path.
            string strFilter = " and CommID = " + Bp.LoginCommID.ToString() + " and IsDelete = 0 ";
            // A charge type that parses to 0 adds no clause, so every charge type is included. The
            // same holds for RoomState below.
            long lChargeTypeID = AppGlobal.StrToLong(ChargeTypeID.ToString());
            if (lChargeTypeID != 0)//费用类型
            {
                strFilter = strFilter + " and ChargeTypeID = " + lChargeTypeID.ToString() + " ";
            }
            int iRoomState = AppGlobal.StrToInt(RoomState.ToString());
            if (iRoomState != 0)//房屋状态
            {
                strFilter = strFilter + " and RoomState = " + iRoomState.ToString() + " ";
            }
            // An empty IsBank skips bank filtering. A nonzero value keeps rows where both BankIDs
            // and BankAccount are non-empty. Zero keeps rows where either one is null or empty.
            // For example, IsBank "1" appends " And BankIDs <> '' and BankAccount <> '' ".
            if (IsBank != "")
            {
                if (AppGlobal.StrToInt(IsBank) != 0)
                {
                    strFilter += " And BankIDs <> '' and BankAccount <> '' ";
                }
                else
                {
                    strFilter += " And (isnull(BankIDs,'') = '' or isnull(BankAccount,'') = '') ";
                }
            }
            // The caller's fragment goes inside "(1<0 ...)". Because 1<0 is false, only "or" terms
            // in the fragment can match. For example, " or RoomID = 5" becomes " and (1<0 or
            // RoomID = 5)". If PaymentNotice.IsConditionFragment rejects the fragment, the method
            // returns before any delete or generation runs.
            if (hCkFilter != "")//按筛选条件
            {
                if (!PaymentNotice.IsConditionFragment(hCkFilter))
                {
                    return "false|搜索条件无效";
                }
                strFilter = strFilter + " and (1<0 " + hCkFilter + ")";
            }


            DataTable fetchDT;

            // Room rows are read through the login connection string. The report rows are deleted
            // and generated through the Burst_Charge_Main connection below.
            BusinessRule.TWBusinRule BRTall = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);

            fetchDT = BRTall.HSPR_Room_AllFilter(strFilter);

            string strFilter2 = "and CommID = " + Bp.LoginCommID.ToString() + " and UserCode = '" + Bp.LoginUserCode + "' ";

            BusinessRule.TWBusinRule BRT = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
            // Removes the current user's previous report rows for this community before new ones
            // are generated. The CommID/UserCode condition is the same one SearchArrearage reads
            // with, so old and new results do not mix in the grid.
            BRT.Report_Arrearage_Base_DeleteMain(strFilter2);


            DataSet ljSet = new DataSet();

            // Copy gives the DataSet its own table, independent of fetchDT, which is disposed on
            // the next line.
            ljSet.Tables.Add(fetchDT.Copy());
            fetchDT.Dispose();


            workNewArrearage wkWK = new workNewArrearage();
            wkWK.myDataSet = ljSet;
            wkWK.SQLConnStr_Base = Bp.LoginSQLConnStr;
            wkWK.SQLConnStr_Main = Bp.ContionString_Burst_Charge_Main;
            wkWK.iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            wkWK.iCorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            wkWK.dFeesStateDate = FeesStateDate.ToString();
            wkWK.PrintContent = PrintContent.ToString();
            wkWK.strCostIDs = CorpCostIDs.ToString();
            wkWK.InscribeName = InscribeName.ToString();
            // On this room-based path iCreat is 1. ArrearageCustAll sets 2, and ArrearagetOne
            // picks 1 or 2 depending on whether a RoomID was given.
            wkWK.iLiveType = 0;
            wkWK.iCreat = 1;
            wkWK.UserCode = Bp.LoginUserCode;
            // DrIsProperty is the only one of the grouping/date-type options passed to the worker.
            // It is parsed to an int, so an empty value goes in as whatever StrToInt returns for
            // "".
            wkWK.iIsProperty = AppGlobal.StrToInt(DrIsProperty.ToString());

            wkWK.LoginRegMode = AppGlobal.StrToInt(Bp.LoginRegMode);
            // CorpName is filled from GetCorpRegionCode using the login region code and the base
            // connection.
            wkWK.CorpName = AppGlobal.GetCorpRegionCode(Bp.LoginCorpRegionCode, Bp.LoginSQLConnStr);
            wkWK.CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(Bp.LoginCommID), Bp.LoginSQLConnStr);
            wkWK.strImage = Bp.LoginImgLogo1;
            wkWK.LoginReportWebServiceUrl = Bp.LoginReportWebServiceUrl;

            // State is read right after dowork returns. Only the value 2 yields the success reply;
            // any other value yields "false|生成失败".
            wkWK.dowork();//生成
            if (wkWK.State == 2)
            {

                return "true|生成成功";
            }
            else
            {
                return "false|生成失败";
            }
        }

        /// <summary>
        /// 初期化客户按条件欠费报表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string ArrearageCustAll(DataTable Data)
        {

            // Reads the same optional columns as the room path, plus hCkIsCombShow, CustTypeID and
            // HiLiveType. Missing columns keep their defaults: empty strings, and 0 for
            // HiLiveType.
            DataRow ljRow = Data.Rows[0];

            string ChargeTypeID = "";

            if (Data.Columns.Contains("ChargeTypeID"))
            {
                ChargeTypeID = ljRow["ChargeTypeID"].ToString();//费用类型 
            }
            string RoomState = "";
            if (Data.Columns.Contains("RoomState"))
            {
                RoomState = ljRow["RoomState"].ToString();
            }
            string hCkFilter = "";
            if (Data.Columns.Contains("tmpSQL1"))
            {
                hCkFilter = ljRow["tmpSQL1"].ToString();//筛选条件
            }
            string hCkIsCombShow = "";
            if (Data.Columns.Contains("hCkIsCombShow"))
            {
                hCkIsCombShow = ljRow["hCkIsCombShow"].ToString();//是否显示细项
            }
            string FeesStateDate = "";
            if (Data.Columns.Contains("FeesStateDate"))
            {
                FeesStateDate = ljRow["FeesStateDate"].ToString();//欠费起始时间
            }
            string FeesEndDate = "";
            if (Data.Columns.Contains("FeesEndDate"))
            {
                FeesEndDate = ljRow["FeesEndDate"].ToString();//欠费终止时间
            }
            string PrintContent = "";
            if (Data.Columns.Contains("PrintContent"))
            {
                PrintContent = ljRow["PrintContent"].ToString();//公司账目
            }
            string CorpCostIDs = "";
            if (Data.Columns.Contains("CorpCostIDs"))
            {
                CorpCostIDs = ljRow["CorpCostIDs"].ToString();//费用类型ID
            }
            string InscribeName = "";
            if (Data.Columns.Contains("InscribeName"))
            {
                InscribeName = ljRow["InscribeName"].ToString();//落款
            }
            string DrIsProperty = "";
            if (Data.Columns.Contains("DrIsProperty"))
            {
                DrIsProperty = ljRow["DrIsProperty"].ToString();//费用类型/业主/客户/租客
            }
            string DrFeesDateType = "";
            if (Data.Columns.Contains("DrFeesDateType"))
            {
                DrFeesDateType = ljRow["DrFeesDateType"].ToString();//本月/本年
            }
            string UseRepID = "";
            if (Data.Columns.Contains("UseRepID"))
            {
                UseRepID = ljRow["UseRepID"].ToString();//使用报表模板ID
            }
            string CompSymbol2 = "";
            if (Data.Columns.Contains("CompSymbol2"))
            {
                CompSymbol2 = ljRow["CompSymbol2"].ToString();//比较运算符
            }
            string Comp_Amount = "";
            if (Data.Columns.Contains("Comp_Amount"))
            {
                Comp_Amount = ljRow["Comp_Amount"].ToString();
            }

            string CustTypeID = "";
            if (Data.Columns.Contains("CustTypeID"))
            {
                CustTypeID = ljRow["CustTypeID"].ToString();//客户类型0：全部
            }
            int HiLiveType = 0;
            if (Data.Columns.Contains("HiLiveType"))
            {
                HiLiveType = AppGlobal.StrToInt(ljRow["HiLiveType"].ToString());
            }
            string IsBank = "";
            if (Data.Columns.Contains("IsBank"))
            {
                IsBank = ljRow["IsBank"].ToString();//是否银行导入
            }

            // Unlike the room filter, the base customer filter has no IsDelete clause. The
            // HiLiveType switch below adds it.
            string strFilter = " and CommID = " + Bp.LoginCommID.ToString() + " ";



            // A customer type that parses to 0 means all types and adds no clause.
            long lCustTypeID = AppGlobal.StrToLong(CustTypeID.ToString());
            if (lCustTypeID != 0)
            {
                strFilter = strFilter + " and CustTypeID = " + lCustTypeID.ToString() + " ";
            }

            // HiLiveType chooses the residency filter. 0 takes owners or clients, 1 owners only, 2
            // clients only, 3 rows whose LiveType3 matches OTher, and 4 deleted customers
            // (IsDelete = 1). Values 0–3 also require IsDelete = 0. Any other value adds no
            // clause, so deleted and non-deleted customers are both fetched.
            switch (HiLiveType)
            {
                case 0:
                    strFilter = strFilter + " and IsDelete = 0 and (LiveType1 = " + TypeRule.TWLiveType.Owner.ToString() + " or LiveType2 = " + TypeRule.TWLiveType.Client.ToString() + ") ";
                    break;
                case 1:
                    strFilter = strFilter + " and IsDelete = 0 and LiveType1 = " + TypeRule.TWLiveType.Owner.ToString();
                    break;
                case 2:
                    strFilter = strFilter + " and IsDelete = 0 and LiveType2 = " + TypeRule.TWLiveType.Client.ToString();
                    break;
                case 3:
                    strFilter = strFilter + " and IsDelete = 0 and LiveType3 = " + TypeRule.TWLiveType.OTher.ToString();
                    break;
                case 4:
                    strFilter = strFilter + " and IsDelete = 1 ";
                    break;
            }
            // Same bank rule as the room path: empty skips, nonzero requires both bank fields, and
            // zero selects rows missing either.
            if (IsBank != "")
            {
                if (AppGlobal.StrToInt(IsBank) != 0)
                {
                    strFilter += " And BankIDs <> '' and BankAccount <> '' ";
                }
                else
                {
                    strFilter += " And (isnull(BankIDs,'') = '' or isnull(BankAccount,'') = '') ";
                }
            }
            // Same "(1<0 ...)" wrapping and validation as the room path. A rejected fragment
            // returns before the delete.
            if (hCkFilter != "")//按筛选条件
            {
                if (!PaymentNotice.IsConditionFragment(hCkFilter))
                {
                    return "false|搜索条件无效";
                }
                strFilter = strFilter + " and (1<0 " + hCkFilter + ")";
            }
            DataTable fetchDT;
            // The customer query takes its condition through the model's SQLEx property rather
            // than as a plain string argument, and the model is passed by ref.
            DBComTables.House.TbHSPRCustomer model = new DBComTables.House.TbHSPRCustomer();
            model.SQLEx = strFilter;
            BusinessRule.TWBusinRule BRTall = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);

            fetchDT = BRTall.HSPR_Customer_Base_Filter(ref model);

            string strFilter2 = "and CommID = " + Bp.LoginCommID.ToString() + " and UserCode = '" + Bp.LoginUserCode + "' ";

            BusinessRule.TWBusinRule BRT = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
            // Clears the user's earlier report rows before generating, in the same order as the
            // room path.
            BRT.Report_Arrearage_Base_DeleteMain(strFilter2);


            DataSet ljSet = new DataSet();

            ljSet.Tables.Add(fetchDT.Copy());
            fetchDT.Dispose();


            workNewArrearage wkWK = new workNewArrearage();
            wkWK.myDataSet = ljSet;
            wkWK.SQLConnStr_Base = Bp.LoginSQLConnStr;
            wkWK.SQLConnStr_Main = Bp.ContionString_Burst_Charge_Main;
            wkWK.iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            wkWK.iCorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            wkWK.dFeesStateDate = FeesStateDate.ToString();
            wkWK.PrintContent = PrintContent.ToString();
            wkWK.strCostIDs = CorpCostIDs.ToString();
            wkWK.InscribeName = InscribeName.ToString();
            wkWK.iLiveType = 0;
            // iCreat 2 tells the worker the fetched rows come from the customer query rather than
            // the room query.
            wkWK.iCreat = 2;
            wkWK.UserCode = Bp.LoginUserCode;
            wkWK.iIsProperty = AppGlobal.StrToInt(DrIsProperty.ToString());

            wkWK.LoginRegMode = AppGlobal.StrToInt(Bp.LoginRegMode);
            wkWK.CorpName = AppGlobal.GetCorpRegionCode(Bp.LoginCorpRegionCode, Bp.LoginSQLConnStr);
            wkWK.CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(Bp.LoginCommID), Bp.LoginSQLConnStr);
            wkWK.strImage = Bp.LoginImgLogo1;
            wkWK.LoginReportWebServiceUrl = Bp.LoginReportWebServiceUrl;

            wkWK.dowork();//生成
            // Success is again decided only by State == 2.
            if (wkWK.State == 2)
            {

                return "true|生成成功";
            }
            else
            {
                return "false|生成失败";
            }
        }


        /// <summary>
        /// Builds the report for a single target chosen by the RoomID and CustID columns. It does
        /// not read IsBank, and it applies no HiLiveType or CustTypeID clause even though it reads
        /// those columns.
        /// </summary>
        private string ArrearagetOne(DataTable Data)
        {

            DataRow ljRow = Data.Rows[0];

            string ChargeTypeID = "";

            if (Data.Columns.Contains("ChargeTypeID"))
            {
                ChargeTypeID = ljRow["ChargeTypeID"].ToString();//费用类型 
            }
            string RoomState = "";
            if (Data.Columns.Contains("RoomState"))
            {
                RoomState = ljRow["RoomState"].ToString();
            }
            string hCkFilter = "";
            if (Data.Columns.Contains("tmpSQL1"))
            {
                hCkFilter = ljRow["tmpSQL1"].ToString();//筛选条件
            }
            string hCkIsCombShow = "";
            if (Data.Columns.Contains("hCkIsCombShow"))
            {
                hCkIsCombShow = ljRow["hCkIsCombShow"].ToString();//是否显示细项
            }
            string FeesStateDate = "";
            if (Data.Columns.Contains("FeesStateDate"))
            {
                FeesStateDate = ljRow["FeesStateDate"].ToString();//欠费起始时间
            }
            string FeesEndDate = "";
            if (Data.Columns.Contains("FeesEndDate"))
            {
                FeesEndDate = ljRow["FeesEndDate"].ToString();//欠费终止时间
            }
            string PrintContent = "";
            if (Data.Columns.Contains("PrintContent"))
            {
                PrintContent = ljRow["PrintContent"].ToString();//公司账目
            }
            string CorpCostIDs = "";
            if (Data.Columns.Contains("CorpCostIDs"))
            {
                CorpCostIDs = ljRow["CorpCostIDs"].ToString();//费用类型ID
            }
            string InscribeName = "";
            if (Data.Columns.Contains("InscribeName"))
            {
                InscribeName = ljRow["InscribeName"].ToString();//落款
            }
            string DrIsProperty = "";
            if (Data.Columns.Contains("DrIsProperty"))
            {
                DrIsProperty = ljRow["DrIsProperty"].ToString();//费用类型/业主/客户/租客
            }
            string DrFeesDateType = "";
            if (Data.Columns.Contains("DrFeesDateType"))
            {
                DrFeesDateType = ljRow["DrFeesDateType"].ToString();//本月/本年
            }
            string UseRepID = "";
            if (Data.Columns.Contains("UseRepID"))
            {
                UseRepID = ljRow["UseRepID"].ToString();//使用报表模板ID
            }
            string CompSymbol2 = "";
            if (Data.Columns.Contains("CompSymbol2"))
            {
                CompSymbol2 = ljRow["CompSymbol2"].ToString();//比较运算符
            }
            string Comp_Amount = "";
            if (Data.Columns.Contains("Comp_Amount"))
            {
                Comp_Amount = ljRow["Comp_Amount"].ToString();
            }

            string CustTypeID = "";
            if (Data.Columns.Contains("CustTypeID"))
            {
                CustTypeID = ljRow["CustTypeID"].ToString();//客户类型0：全部
            }
            int HiLiveType = 0;
            if (Data.Columns.Contains("HiLiveType"))
            {
                HiLiveType = AppGlobal.StrToInt(ljRow["HiLiveType"].ToString());
            }



            // Both IDs default to 0 when their columns are absent. A RoomID of 0 sends control to
            // the customer-based branches.
            long Temp_HisRoomID = 0;
            if (Data.Columns.Contains("RoomID"))
            {
                Temp_HisRoomID = AppGlobal.StrToLong(ljRow["RoomID"].ToString());
            }
            long Temp_HisCustID = 0;
            if (Data.Columns.Contains("CustID"))
            {
                Temp_HisCustID = AppGlobal.StrToLong(ljRow["CustID"].ToString());
            }

            string strFilter = " and CommID = " + Bp.LoginCommID.ToString() + " ";
            DataTable fetchDT = new DataTable();



            // With a RoomID, the room query is narrowed to that room and that CustID together. For
            // example, RoomID 12 and CustID 7 give "And RoomID =12 and CustID = 7". If CustID is
            // missing it stays 0 in the condition.
            if (Temp_HisRoomID != 0)
            {
                strFilter = " and CommID = " + Bp.LoginCommID.ToString() + " and IsDelete = 0 And RoomID =" + Temp_HisRoomID.ToString() + " and CustID = " + Temp_HisCustID.ToString() + " ";
                fetchDT = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Room_AllFilter(strFilter);
            }
            else
            {
                // Communities whose ID text starts with "1215" still use the room query, filtered
                // by CustID and IsDelete = 0. Other communities use the customer query with no
                // IsDelete clause.
                if (Bp.LoginCommID.ToString().StartsWith("1215"))
                {
                    strFilter = " and CommID = " + Bp.LoginCommID.ToString() + " and IsDelete = 0 and CustID = " + Temp_HisCustID.ToString() + " ";
                    fetchDT = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Room_AllFilter(strFilter);
                }
                else
                {
                    // This condition has no trailing space after the CustID value. That is
                    // harmless here because nothing is appended to it afterwards.
                    strFilter = " and CommID = " + Bp.LoginCommID.ToString() + " and CustID = " + Temp_HisCustID.ToString();
                    DBComTables.House.TbHSPRCustomer model = new DBComTables.House.TbHSPRCustomer();
                    model.SQLEx = strFilter;


                    fetchDT = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Customer_Base_Filter(ref model);
                }
            }



            // Cleanup happens after the fetch but before generation, matching the other two
            // handlers.
            string strFilter2 = "and CommID = " + Bp.LoginCommID.ToString() + " and UserCode = '" + Bp.LoginUserCode + "' ";

            BusinessRule.TWBusinRule BRT = new BusinessRule.TWBusinRule(Bp.ContionString_Burst_Charge_Main);
            BRT.Report_Arrearage_Base_DeleteMain(strFilter2);


            DataSet ljSet = new DataSet();

            // fetchDT starts as an empty new DataTable and is replaced in every branch above, so a
            // table is always available to copy here.
            ljSet.Tables.Add(fetchDT.Copy());
            fetchDT.Dispose();


            workNewArrearage wkWK = new workNewArrearage();
            wkWK.myDataSet = ljSet;
            wkWK.SQLConnStr_Base = Bp.LoginSQLConnStr;
            wkWK.SQLConnStr_Main = Bp.ContionString_Burst_Charge_Main;
            wkWK.iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            wkWK.iCorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            wkWK.dFeesStateDate = FeesStateDate.ToString();
            wkWK.PrintContent = PrintContent.ToString();
            wkWK.strCostIDs = CorpCostIDs.ToString();
            wkWK.InscribeName = InscribeName.ToString();
            wkWK.iLiveType = 0;

            // iCreat follows the RoomID test only. The "1215" branch fetches room rows but still
            // sends iCreat 2 because no RoomID was given.
            if (Temp_HisRoomID != 0)
            {
                wkWK.iCreat = 1;
            }
            else
            {
                wkWK.iCreat = 2;
            }
            wkWK.UserCode = Bp.LoginUserCode;
            wkWK.iIsProperty = AppGlobal.StrToInt(DrIsProperty.ToString());

            // The remaining worker settings are copied from the login context exactly as in the
            // other two handlers.
            wkWK.LoginRegMode = AppGlobal.StrToInt(Bp.LoginRegMode);
            wkWK.CorpName = AppGlobal.GetCorpRegionCode(Bp.LoginCorpRegionCode, Bp.LoginSQLConnStr);
            wkWK.CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(Bp.LoginCommID), Bp.LoginSQLConnStr);
            wkWK.strImage = Bp.LoginImgLogo1;
            wkWK.LoginReportWebServiceUrl = Bp.LoginReportWebServiceUrl;

            wkWK.dowork();//生成
            // The reply depends only on State after dowork returns. 2 means "true|生成成功"; anything
            // else means "false|生成失败".
            if (wkWK.State == 2)
            {

                return "true|生成成功";
            }
            else
            {
                return "false|生成失败";
            }
        }


    }
}
