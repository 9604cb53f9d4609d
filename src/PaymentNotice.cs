/*
 * Builds and lists payment notices (欠费单) for the logged-in community. Operate picks one of four
 * operations by name: a paged search, or one of three generators. Each generator reads optional
 * settings from the first row of the input table and selects target rooms or customers with a
 * query. It then clears the current user's earlier notice rows through
 * Report_Payment_Base_DeleteMain, hands the selection and settings to a workNewPayment worker, and
 * runs dowork. SearchPayment reads back the same per-community, per-user rows, so a search shows
 * only what that user's latest generation left.
 */
using System;
using System.Text;
using System.Data;
using System.Data.SqlClient;

using DBUtility;
using KernelDev;
using Common;
using TWTools;

using DBComTables.House;
using DBUtility.Table;

using BusinessRule;


using BOCOMSDK;

//欠费单

namespace Libraries
{
    /// <summary>
    /// Operation handler built on PubInfo. Its private methods return either grid JSON from the
    /// search or a "true|..."/"false|..." status string from the generators.
    /// </summary>
    public class PaymentNotice:PubInfo
    {
        public PaymentNotice()
        {
        }

        /// <summary>  
        /// 功能  
        /// OpType SearchPayment 查询    举例Data的结构说明 rows=30,page=1,limit=30,pagination=true 
        /// OpType PaymentOne 生成单个业主欠费单 rows=30,page=1,limit=30,pagination=true,RepName="缴费通知单",ChargeTypeID,RoomState RoomID CustID  DrFeesDateType DrIsProperty UseRepID CompSymbol2 Comp_Amount PrintContent  CorpCostIDs InscribeName
        /// OpType PaymentRoomAll 生成业主欠费单 rows=30,page=1,limit=30,pagination=true,RepName="缴费通知单",ChargeTypeID,RoomState,tmpSQL1,FeesStateDate,FeesEndDate,DrFeesDateType,UseRepID,PrintContent,CorpCostIDs,FeesStateDate,DrFeesDateType,DrIsProperty,UseRepID,CompSymbol2,Comp_Amount,hCkIsCombShow,InscribeName 
        /// OpType PaymentCustAll 生成客户欠费单 rows=30,page=1,limit=30,pagination=true,RepName="缴费通知单",ChargeTypeID,tmpSQL1,CustTypeID,FeesStateDate,FeesEndDate,DrFeesDateType,UseRepID,PrintContent,CorpCostIDs,FeesStateDate,DrFeesDateType,DrIsProperty,UseRepID,CompSymbol2,Comp_Amount,hCkIsCombShow,InscribeName 
        /// </summary> 
        /// <param name="OpType">操作类型</param>
        /// <param name="Data">参数数据</param>
        /// <returns>Data的结构 </returns> 
        public override string Operate(string OpType, DataTable Data)
        {
            // MS stays empty when OpType matches no case, so an unknown operation name returns an
            // empty string rather than an error.
            string MS = "";

            // Indexing row 0 throws when Data has no rows, so every call needs at least one row
            // before any case is reached. Each handler reads the same first row again itself.
            DataRow dr = Data.Rows[0];

            // Matching is on the exact, case-sensitive operation name.
            switch (OpType)
            {
                #region 查询
                case "SearchPayment":
                    MS = SearchPayment(Data);
                    break;
                #endregion

                #region 生成欠费单
                case "PaymentRoomAll":
                    MS = PaymentRoomAll(Data);
                    break;
                #endregion

                #region 生成欠费单
                case "PaymentCustAll":
                    MS = PaymentCustAll(Data);
                    break;
                #endregion
                #region 生成欠费单
                case "PaymentOne":
                    MS = PaymentOne(Data);
                    break;
                    #endregion
            }

            return MS;



        }


        /// <summary>
        /// Returns one page of notice rows as grid JSON. The SelMode, page and rows columns must
        /// exist in Data, or the indexer throws.
        /// </summary>
        string SearchPayment(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            System.Text.StringBuilder tempSQL = new System.Text.StringBuilder();

            string strResult = string.Empty;
            // Only SelMode 2 switches the key column to CustID. Any other value, including 0 or 1,
            // keys the page by RoomID.
            int iSelMode = AppGlobal.StrToInt(dr["SelMode"].ToString());


            // Scopes the page to the login community and user, and drops rows where IsEmpty is
            // set. This is the same CommID/UserCode scope that the generators delete before they
            // rebuild.
            tempSQL.Append(" and CommID = " + Bp.LoginCommID + " and isnull(IsEmpty,0) = 0 and UserCode = '" +
                Bp.LoginUserCode + "' ");


            int totalcount, totalpage;
            string strkey = "RoomID";

            if (iSelMode == 2)
                strkey = "CustID";

            // The value is a view name, passed as the data source to GetList, not an ordering
            // clause.
            string strOrder = "view_Report_Payment_Filter";
            // Reads through the read-side connection string. The page number and page size come
            // straight from the input row, with strkey as the key column.
            System.Data.DataSet oldDataSet = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out totalcount, out totalpage, tempSQL.ToString(),
                            AppGlobal.StrToInt(dr["page"].ToString()), AppGlobal.StrToInt(dr["rows"].ToString()), strkey, 0, strOrder, "RepID");

            strResult = JSONHelper.ToEasyUiGrid(oldDataSet);

            return strResult;
        }
      
        /// <summary>
        /// 生成所有业主欠费单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        string PaymentRoomAll(DataTable Data)
        {
            // The worker that receives the selected rooms and all the settings, and that produces
            // the notices in dowork.
            workNewPayment pwork = new workNewPayment();//业主列表

            // The notice template name is looked up first. It is an empty string when the
            // community has no such template.
            string RepName = JFTZD();

            DataRow dr = Data.Rows[0];
            string ChargeTypeID = "";//费用大类编号
            // Each optional column follows the same pattern: it stays "" when the column is
            // absent, and a DBNull value also becomes "" through ToString.
            if (Data.Columns.Contains("ChargeTypeID"))
            {
                ChargeTypeID = dr["ChargeTypeID"].ToString();
            }
            string RoomState = "";//房屋状态
            if (Data.Columns.Contains("RoomState"))
            {
                RoomState = dr["RoomState"].ToString();
            }

            string tmpSQL1 = "";//额外搜索条件
            if (Data.Columns.Contains("tmpSQL1"))
            {
                tmpSQL1 = dr["tmpSQL1"].ToString();
            }

            string hCkIsCombShow = "";//各费用组成是否在单中显示
            if (Data.Columns.Contains("hCkIsCombShow"))
            {
                hCkIsCombShow = dr["hCkIsCombShow"].ToString();
            }

            string strIsComb = "0";
            // Only the exact text "1" turns the combination flag on. Values such as "true" or " 1"
            // leave it at "0".
            if (hCkIsCombShow == "1")
            {
                strIsComb = "1";
            }

            string FeesStateDate = "";//费用开始日期
            if (Data.Columns.Contains("FeesStateDate"))
            {
                FeesStateDate = dr["FeesStateDate"].ToString();
            }

            string FeesEndDate = "";//费用截止日期
            if (Data.Columns.Contains("FeesEndDate"))
            {
                FeesEndDate = dr["FeesEndDate"].ToString();
            }

            string PrintContent = "";// 单上打印的话
            if (Data.Columns.Contains("PrintContent"))
            {
                PrintContent = dr["PrintContent"].ToString();
            }

            string CorpCostIDs = "";//大项编号
            if (Data.Columns.Contains("CorpCostIDs"))
            {
                CorpCostIDs = dr["CorpCostIDs"].ToString();
            }

            string InscribeName = "";//落款人
            if (Data.Columns.Contains("InscribeName"))
            {
                InscribeName = dr["InscribeName"].ToString();
            }

            //新参数
            string DrIsProperty = "";//产权类型
            if (Data.Columns.Contains("DrIsProperty"))
            {
                DrIsProperty = dr["DrIsProperty"].ToString();
            }
            string DrFeesDateType = "";//费用日期类别
            if (Data.Columns.Contains("DrFeesDateType"))
            {
                DrFeesDateType = dr["DrFeesDateType"].ToString();
            }
            string UseRepID = "";//使用单据模板1
            if (Data.Columns.Contains("UseRepID"))
            {
                UseRepID = dr["UseRepID"].ToString();
            }
            string CompSymbol2 = "";//滞纳金比较符号1
            if (Data.Columns.Contains("CompSymbol2"))
            {
                CompSymbol2 = dr["CompSymbol2"].ToString();
            }
            string Comp_Amount = "";//滞纳金金额1
            if (Data.Columns.Contains("Comp_Amount"))
            {
                Comp_Amount = dr["Comp_Amount"].ToString();
            }

            string IsBank = "";//是否账户收款
            if (Data.Columns.Contains("IsBank"))
            {
                IsBank = dr["IsBank"].ToString();
            }


            // Base room filter: the login community, and rooms not marked deleted.
            string tmpSQL = " and CommID = " + Bp.LoginCommID.ToString() + " and IsDelete = 0 ";
            // Adds the charge-type condition only when the value converts to non-zero. For
            // example, "" or "0" adds nothing, while "3" adds " and ChargeTypeID = 3 ".
            if (AppGlobal.StrToLong(ChargeTypeID.ToString()) != 0)
            {
                tmpSQL = tmpSQL + " and ChargeTypeID = " + ChargeTypeID.ToString() + " ";
            }
            // RoomState is filtered the same way: a zero or empty value means every room state.
            if (AppGlobal.StrToInt(RoomState.ToString()) != 0)
            {
                tmpSQL = tmpSQL + " and RoomState = " + RoomState.ToString() + " ";
            }


            // IsBank has three states. When absent or empty, there is no bank filter. When
            // non-zero, it keeps rows where both BankIDs and BankAccount are non-empty. When zero,
            // it keeps rows where either of them is null or empty.
            if (IsBank != "")
            {
                if (AppGlobal.StrToInt(IsBank) != 0)
                {
                    tmpSQL += " And BankIDs <> '' and BankAccount <> '' ";
                }
                else
                {
                    tmpSQL += " And (isnull(BankIDs,'') = '' or isnull(BankAccount,'') = '') ";
                }
            }

            if (tmpSQL1 != "")
            {
                // The extra condition is checked before anything is deleted or generated. A
                // rejected fragment returns the "invalid condition" status and leaves the user's
                // earlier rows in place.
                if (!IsConditionFragment(tmpSQL1))
                {
                    return "false|搜索条件无效";
                }
                // Because 1<0 is false, the group holds only through OR terms that tmpSQL1
                // supplies. For example, " or X = 1" yields "(1<0 or X = 1)". A fragment starting
                // with "and" makes the whole group false, which selects nothing.
                tmpSQL = tmpSQL + " and (1<0 " + tmpSQL1 + ")";
            }

            //获得房屋信息，并生成数据集
            string strWhere = " select CommID,roomid,custid from Tb_HSPR_Fees with(nolock) where CommID = " +
                Bp.LoginCommID.ToString() + " and RoomID in (select roomid from  pms_base..view_HSPR_Room_AllFilter " +
                " where 1>0  " + tmpSQL + ") group by CommID,CustID,RoomID";

            // Runs on the main connection. Fee rows are grouped by CommID, CustID and RoomID, so
            // each room–customer pair with fees appears once, however many fee rows it has. Rooms
            // without fee rows are not selected.
            DataTable dtResult = new ELBELIA.DBUtility.DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).Query(strWhere).Tables[0];

            string strWhere2 = "and CommID = " + Bp.LoginCommID.ToString() + " and UserCode = '" + Bp.LoginUserCode + "' ";
            // The delete runs after the selection query and before dowork. The user's previous
            // notice rows for this community are already gone if the worker later fails.
            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).Report_Payment_Base_DeleteMain(strWhere2);

            System.Data.DataSet myDataSet = new System.Data.DataSet();
            // The copy is needed because dtResult still belongs to the DataSet returned by Query,
            // and a DataTable can belong to only one DataSet. The copy also survives the Dispose
            // on the next line.
            myDataSet.Tables.Add(dtResult.Copy());
            dtResult.Dispose();

            pwork.myDataSet = myDataSet;
            pwork.SQLConnStr_Main = Bp.ContionString_Burst_Charge_Main;
            pwork.SQLConnStr_Read = Bp.ContionString_Burst_Charge_Read;
            pwork.SQLConnStr_Base = Bp.LoginSQLConnStr;
            pwork.iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            pwork.iCorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            pwork.dFeesStateDate = FeesStateDate.ToString();
            pwork.dFeesEndDate = FeesEndDate.ToString();
            pwork.PrintContent = PrintContent;
            pwork.strCostIDs = CorpCostIDs.ToString();
            pwork.InscribeName = InscribeName.ToString();
            // The corporation and community display values are looked up on the base login
            // connection on every call.
            pwork.CorpName = AppGlobal.GetCorpRegionCode(Bp.LoginCorpRegionCode, Bp.LoginSQLConnStr);
            pwork.CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(Bp.LoginCommID), Bp.LoginSQLConnStr);
            pwork.UserCode = Bp.LoginUserCode;
            // iLiveType is 0 in all three generators. The live-type choice in the customer runs
            // only shapes the selection query.
            pwork.iLiveType = 0;
            pwork.iIsProperty = AppGlobal.StrToInt(DrIsProperty.ToString());
            // iCreat is 1 for this room-based run. PaymentCustAll sets 2, and PaymentOne picks 1
            // or 2 depending on whether a RoomID was given.
            pwork.iCreat = 1;
            pwork.strImage = Bp.LoginImgLogo1;
            pwork.LoginReportWebServiceUrl = Bp.LoginReportWebServiceUrl;
            pwork.strRepName = RepName;

            pwork.iFeesDueDateType = AppGlobal.StrToInt(DrFeesDateType);
            pwork.iUseRepID = AppGlobal.StrToLong(UseRepID);
            pwork.CompSymbol = CompSymbol2.ToString();
            // The late-fee amount is converted to a decimal and sent together with the comparison
            // sign from CompSymbol2.
            pwork.dAmount = AppGlobal.StrToDec(Comp_Amount.ToString());

            pwork.strIsComb = strIsComb;
            pwork.strRoomState = RoomState;


            pwork.dowork();
            // Only worker State 2 leads to the "true|" status. Any other state returns a "false|"
            // status.
            if (pwork.State == 2)
            {
                return "true|生成成功";
            }
            else
            {
                return "false|生成成功";
            }
        }

        /// <summary>
        /// 生成所有客户欠费单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        string PaymentCustAll(DataTable Data)
        {
            // Customer-based counterpart of PaymentRoomAll. It reads the same settings plus
            // CustTypeID and HiLiveType, and sets iCreat to 2.
            workNewPayment pwork = new workNewPayment();

            string RepName = JFTZD();

            DataRow dr = Data.Rows[0];
            string ChargeTypeID = "";//费用大类编号
            if (Data.Columns.Contains("ChargeTypeID"))
            {
                ChargeTypeID = dr["ChargeTypeID"].ToString();
            }

            string RoomState = "";//房屋状态
            if (Data.Columns.Contains("RoomState"))
            {
                RoomState = dr["RoomState"].ToString();
            }

            string tmpSQL1 = "";//额外搜索条件
            if (Data.Columns.Contains("tmpSQL1"))
            {
                tmpSQL1 = dr["tmpSQL1"].ToString();
            }


            string hCkIsCombShow = "";//各费用组成是否在单中显示
            if (Data.Columns.Contains("hCkIsCombShow"))
            {
                hCkIsCombShow = dr["hCkIsCombShow"].ToString();
            }

            string strIsComb = "0";
            if (hCkIsCombShow == "1")
            {
                strIsComb = "1";
            }

            string FeesStateDate = "";//费用开始日期
            if (Data.Columns.Contains("FeesStateDate"))
            {
                FeesStateDate = dr["FeesStateDate"].ToString();
            }

            string FeesEndDate = "";//费用截止日期
            if (Data.Columns.Contains("FeesEndDate"))
            {
                FeesEndDate = dr["FeesEndDate"].ToString();
            }

            string PrintContent = "";// 单上打印的话
            if (Data.Columns.Contains("PrintContent"))
            {
                PrintContent = dr["PrintContent"].ToString();
            }

            string CorpCostIDs = "";//大项编号
            if (Data.Columns.Contains("CorpCostIDs"))
            {
                CorpCostIDs = dr["CorpCostIDs"].ToString();
            }

            string InscribeName = "";//落款人
            if (Data.Columns.Contains("InscribeName"))
            {
                InscribeName = dr["InscribeName"].ToString();
            }


            //新参数
            string DrIsProperty = "";//产权类型
            if (Data.Columns.Contains("DrIsProperty"))
            {
                DrIsProperty = dr["DrIsProperty"].ToString();
            }

            string DrFeesDateType = "";//费用日期类别
            if (Data.Columns.Contains("DrFeesDateType"))
            {
                DrFeesDateType = dr["DrFeesDateType"].ToString();
            }
            string UseRepID = "";//使用单据模板1
            if (Data.Columns.Contains("UseRepID"))
            {
                UseRepID = dr["UseRepID"].ToString();
            }
            string CompSymbol2 = "";//滞纳金比较符号1
            if (Data.Columns.Contains("CompSymbol2"))
            {
                CompSymbol2 = dr["CompSymbol2"].ToString();
            }
            string Comp_Amount = "";//滞纳金金额1
            if (Data.Columns.Contains("Comp_Amount"))
            {
                Comp_Amount = dr["Comp_Amount"].ToString();
            }

            string CustTypeID = "";//客户类别
            if (Data.Columns.Contains("CustTypeID"))
            {
                CustTypeID = dr["CustTypeID"].ToString();
            }

            // HiLiveType defaults to 0 when the column is absent. That default gives the
            // owners-or-clients filter below.
            int HiLiveType = 0;//住户类型
            if (Data.Columns.Contains("HiLiveType"))
            {
                HiLiveType = AppGlobal.StrToInt(dr["HiLiveType"].ToString());
            }

            string IsBank = "";//是否账户收款
            if (Data.Columns.Contains("IsBank"))
            {
                IsBank = dr["IsBank"].ToString();
            }


            // Unlike the room run, the base filter has no IsDelete condition. The live-type switch
            // below adds it.
            string tmpSQL = " and CommID = " + Bp.LoginCommID.ToString() + " ";

            // The customer type is converted to a number before being appended, so "" or "0" adds
            // no condition.
            long lCustTypeID = AppGlobal.StrToLong(CustTypeID.ToString());
            if (lCustTypeID != 0)
            {
                tmpSQL = tmpSQL + " and CustTypeID = " + lCustTypeID.ToString() + " ";
            }
            // The cases map as follows. 0 selects owners or clients. 1 selects owners only and 2
            // clients only. 3 selects LiveType3 rows of the OTher type. 4 selects deleted
            // customers, with no live-type condition. Any other value adds neither a deletion
            // condition nor a live-type condition.
            switch (HiLiveType)
            {
                case 0:
                    tmpSQL = tmpSQL + " and IsDelete = 0 and (LiveType1 = " +
                        TypeRule.TWLiveType.Owner.ToString() + " or LiveType2 = " +
                        TypeRule.TWLiveType.Client.ToString() + ") ";
                    break;
                case 1:
                    tmpSQL = tmpSQL + " and IsDelete = 0 and LiveType1 = " + TypeRule.TWLiveType.Owner.ToString(); ;
                    break;
                case 2:
                    tmpSQL = tmpSQL + " and IsDelete = 0 and LiveType2 = " + TypeRule.TWLiveType.Client.ToString();
                    break;
                case 3:
                    tmpSQL = tmpSQL + " and IsDelete = 0 and LiveType3 = " + TypeRule.TWLiveType.OTher.ToString();
                    break;
                case 4:
                    tmpSQL = tmpSQL + " and IsDelete = 1 ";
                    break;
            }

            if (IsBank != "")
            {
                if (AppGlobal.StrToInt(IsBank) != 0)
                {
                    tmpSQL += " And BankIDs <> '' and BankAccount <> '' ";
                }
                else
                {
                    tmpSQL += " And (isnull(BankIDs,'') = '' or isnull(BankAccount,'') = '') ";
                }
            }

            // The extra condition is validated and wrapped in the same OR-only "(1<0 ...)" group
            // as in the room run.
            if (tmpSQL1 != "")
            {
                if (!IsConditionFragment(tmpSQL1))
                {
                    return "false|搜索条件无效";
                }
                tmpSQL = tmpSQL + " and (1<0 " + tmpSQL1 + ")";
            }

            //获得房屋信息，并生成数据集
            string strWhere = " select CommID,custid from Tb_HSPR_Fees with(nolock) where CommID = " +
                Bp.LoginCommID.ToString() + " and RoomID in (select roomid from  pms_base..Tb_HSPR_Customer " +
                " where 1>0 " + tmpSQL + ") group by CommID,CustID";
            // Selects one row per customer with fees: fee rows whose RoomID appears among the
            // matching customer rows, grouped by CommID and CustID, with no RoomID column in the
            // result.
            DataTable dtResult = new ELBELIA.DBUtility.DbHelperSQLP(Bp.ContionString_Burst_Charge_Main).Query(strWhere).Tables[0];

            string strWhere2 = "and CommID = " + Bp.LoginCommID.ToString() + " and UserCode = '" + Bp.LoginUserCode + "' ";
            // Clears the user's earlier notice rows, in the same scope and at the same point in
            // the sequence as the room run.
            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).Report_Payment_Base_DeleteMain(strWhere2);

            System.Data.DataSet myDataSet = new System.Data.DataSet();
            myDataSet.Tables.Add(dtResult.Copy());
            dtResult.Dispose();

            pwork.myDataSet = myDataSet;
            pwork.SQLConnStr_Main = Bp.ContionString_Burst_Charge_Main;
            pwork.SQLConnStr_Read = Bp.ContionString_Burst_Charge_Read;
            pwork.SQLConnStr_Base = Bp.LoginSQLConnStr;
            pwork.iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            pwork.iCorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            pwork.dFeesStateDate = FeesStateDate.ToString();
            pwork.dFeesEndDate = FeesEndDate.ToString();
            pwork.PrintContent = PrintContent;
            pwork.strCostIDs = CorpCostIDs.ToString();
            pwork.InscribeName = InscribeName.ToString();
            pwork.CorpName = AppGlobal.GetCorpRegionCode(Bp.LoginCorpRegionCode, Bp.LoginSQLConnStr);
            pwork.CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(Bp.LoginCommID), Bp.LoginSQLConnStr);
            pwork.UserCode = Bp.LoginUserCode;
            pwork.iLiveType = 0;
            pwork.iIsProperty = AppGlobal.StrToInt(DrIsProperty.ToString());
            // Customer mode, as opposed to 1 in PaymentRoomAll.
            pwork.iCreat = 2;
            pwork.strImage = Bp.LoginImgLogo1;
            pwork.LoginReportWebServiceUrl = Bp.LoginReportWebServiceUrl;
            pwork.strRepName = RepName;
            pwork.iFeesDueDateType = AppGlobal.StrToInt(DrFeesDateType);
            pwork.iUseRepID = AppGlobal.StrToLong(UseRepID);
            pwork.CompSymbol = CompSymbol2.ToString();
            pwork.dAmount = AppGlobal.StrToDec(Comp_Amount.ToString());
            pwork.strIsComb = strIsComb;
            // RoomState adds no condition to this customer query; it is only handed on to the
            // worker.
            pwork.strRoomState = RoomState;
            pwork.dowork();
            if (pwork.State == 2)
            {
                return "true|生成成功";
            }
            else
            {
                return "false|生成成功";
            }
        }
        /// <summary>
        /// 生成指定业主欠费单
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        string PaymentOne(DataTable Data)
        {
            // Generates notices for a single room and customer, or for a single customer, using
            // the same settings as the bulk runs.
            workNewPayment pwork = new workNewPayment();

            string RepName = JFTZD();//取得缴费通知单的名称

            DataRow dr = Data.Rows[0];
            string ChargeTypeID = "";//费用大类编号
            if (Data.Columns.Contains("ChargeTypeID"))
            {
                ChargeTypeID = dr["ChargeTypeID"].ToString();
            }

            string RoomState = "";//房屋状态
            if (Data.Columns.Contains("RoomState"))
            {
                RoomState = dr["RoomState"].ToString();
            }


            string tmpSQL1 = "";//额外搜索条件
            if (Data.Columns.Contains("tmpSQL1"))
            {
                tmpSQL1 = dr["tmpSQL1"].ToString();
            }

            string hCkIsCombShow = "";//各费用组成是否在单中显示
            if (Data.Columns.Contains("hCkIsCombShow"))
            {
                hCkIsCombShow = dr["hCkIsCombShow"].ToString();
            }
            string strIsComb = "0";
            if (hCkIsCombShow == "1")
            {
                strIsComb = "1";
            }

            string FeesStateDate = "";//费用开始日期
            if (Data.Columns.Contains("FeesStateDate"))
            {
                FeesStateDate = dr["FeesStateDate"].ToString();
            }

            string FeesEndDate = "";//费用截止日期
            if (Data.Columns.Contains("FeesEndDate"))
            {
                FeesEndDate = dr["FeesEndDate"].ToString();
            }

            string PrintContent = "";// 单上打印的话
            if (Data.Columns.Contains("PrintContent"))
            {
                PrintContent = dr["PrintContent"].ToString();
            }

            string CorpCostIDs = "";//大项编号
            if (Data.Columns.Contains("CorpCostIDs"))
            {
                CorpCostIDs = dr["CorpCostIDs"].ToString();
            }

            string InscribeName = "";//落款人
            if (Data.Columns.Contains("InscribeName"))
            {
                InscribeName = dr["InscribeName"].ToString();
            }


            //新参数
            string DrIsProperty = "";//产权类型
            if (Data.Columns.Contains("DrIsProperty"))
            {
                DrIsProperty = dr["DrIsProperty"].ToString();
            }

            string DrFeesDateType = "";//费用日期类别
            if (Data.Columns.Contains("DrFeesDateType"))
            {
                DrFeesDateType = dr["DrFeesDateType"].ToString();
            }
            string UseRepID = "";//使用单据模板1
            if (Data.Columns.Contains("UseRepID"))
            {
                UseRepID = dr["UseRepID"].ToString();
            }
            string CompSymbol2 = "";//滞纳金比较符号1
            if (Data.Columns.Contains("CompSymbol2"))
            {
                CompSymbol2 = dr["CompSymbol2"].ToString();
            }
            string Comp_Amount = "";//滞纳金金额1
            if (Data.Columns.Contains("Comp_Amount"))
            {
                Comp_Amount = dr["Comp_Amount"].ToString();
            }

            string CustTypeID = "";//客户类别
            if (Data.Columns.Contains("CustTypeID"))
            {
                CustTypeID = dr["CustTypeID"].ToString();
            }

            int HiLiveType = 0;//住户类型
            if (Data.Columns.Contains("HiLiveType"))
            {
                HiLiveType = AppGlobal.StrToInt(dr["HiLiveType"].ToString());
            }

            // RoomID stays 0 when the column is absent. A zero RoomID selects one of the
            // customer-only branches below.
            long RoomID = 0;//房屋编号
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = AppGlobal.StrToLong(dr["RoomID"].ToString());
            }


            // CustID also defaults to 0 when absent, which puts the condition "CustID = 0" into
            // whichever filter is chosen.
            long CustID = 0;//客户编号
            if (Data.Columns.Contains("CustID"))
            {
                CustID = AppGlobal.StrToLong(dr["CustID"].ToString());
            }

            string tmpSQL = " and CommID = " + Bp.LoginCommID.ToString() + " ";

            // Placeholder table; every branch below replaces it with a query result.
            System.Data.DataTable dtResult = new System.Data.DataTable();
            if (RoomID != 0)
            {
                // When a room is given, the room filter selects that undeleted room, restricted to
                // the given customer.
                tmpSQL = " and CommID = " + Bp.LoginCommID.ToString() + " and IsDelete = 0 And RoomID =" + RoomID.ToString() + " and CustID = " + CustID.ToString() + " ";

                dtResult = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Room_AllFilter(tmpSQL);
            }
            else
            {
                // With no room given, communities whose ID text begins with "1215" still go
                // through the room filter, by customer alone. That selects every undeleted room of
                // the customer. Other communities use the customer base filter.
                if (Bp.LoginCommID.ToString().StartsWith("1215"))
                {
                    tmpSQL = " and CommID = " + Bp.LoginCommID.ToString() + " and IsDelete = 0 and CustID = " + CustID.ToString() + " ";


                    dtResult = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Room_AllFilter(tmpSQL);
                }
                else
                {
                    tmpSQL = " and CommID = " + Bp.LoginCommID.ToString() + " and CustID = " + CustID.ToString();

                    // The condition travels in the SQLEx property of a customer object that is
                    // passed by reference to the filter call.
                    TbHSPRCustomer cust = new TbHSPRCustomer();
                    cust.SQLEx = tmpSQL;
                    dtResult = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Customer_Base_Filter(ref cust);

                }

                



            }

            string strWhere2 = "and CommID = " + Bp.LoginCommID.ToString() + " and UserCode = '" + Bp.LoginUserCode + "' ";
            // Clears the user's earlier notice rows after the selection, as in the bulk runs,
            // before the worker is configured.
            new TWBusinRule(Bp.ContionString_Burst_Charge_Main).Report_Payment_Base_DeleteMain(strWhere2);


            System.Data.DataSet myDataSet = new System.Data.DataSet();
            // Copied for the same reason as in the bulk runs: the queried table already belongs to
            // another DataSet.
            myDataSet.Tables.Add(dtResult.Copy());
            dtResult.Dispose();

            pwork.myDataSet = myDataSet;
            pwork.SQLConnStr_Main = Bp.ContionString_Burst_Charge_Main;
            pwork.SQLConnStr_Read = Bp.ContionString_Burst_Charge_Read;
            pwork.SQLConnStr_Base = Bp.LoginSQLConnStr;
            pwork.iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            pwork.iCorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
            pwork.dFeesStateDate = FeesStateDate.ToString();
            pwork.dFeesEndDate = FeesEndDate.ToString();
            pwork.PrintContent = PrintContent;
            pwork.strCostIDs = CorpCostIDs.ToString();
            pwork.InscribeName = InscribeName.ToString();
            pwork.CorpName = AppGlobal.GetCorpRegionCode(Bp.LoginCorpRegionCode, Bp.LoginSQLConnStr);
            pwork.CommName = AppGlobal.GetCommName(AppGlobal.StrToInt(Bp.LoginCommID), Bp.LoginSQLConnStr);
            pwork.UserCode = Bp.LoginUserCode;
            pwork.iLiveType = 0;
            pwork.iIsProperty = AppGlobal.StrToInt(DrIsProperty.ToString());
            // Any non-zero RoomID gives room mode 1. Otherwise mode 2 is used, including the
            // "1215" branch even though its rows come from the room filter.
            if (RoomID != 0)
                pwork.iCreat = 1;
            else
                pwork.iCreat = 2;
            pwork.strImage = Bp.LoginImgLogo1;
            pwork.LoginReportWebServiceUrl = Bp.LoginReportWebServiceUrl;
            pwork.strRepName = RepName;
            pwork.iFeesDueDateType = AppGlobal.StrToInt(DrFeesDateType);
            pwork.iUseRepID = AppGlobal.StrToLong(UseRepID);
            pwork.CompSymbol = CompSymbol2.ToString();
            pwork.dAmount = AppGlobal.StrToDec(Comp_Amount.ToString());
            pwork.strIsComb = strIsComb;
            pwork.strRoomState = RoomState;
            pwork.dowork();
            // Same status rule as the bulk runs: only worker State 2 gives "true|".
            if (pwork.State == 2)
            {
                return "true|生成成功";
            }
            else
            {
                return "false|生成成功";
            }
        }

        /// <summary>
        /// 额外搜索条件只能是一组括号配对、无语句分隔和注释的条件
        /// </summary>
        internal static bool IsConditionFragment(string s)
        {
            if (s.Contains(";") || s.Contains("--") || s.Contains("/*"))
                return false;
            // depth counts "(" minus ")" seen outside quotes; inStr tracks whether the scan is
            // inside a single-quoted literal.
            int depth = 0;
            bool inStr = false;
            foreach (char c in s)
            {
                // Each single quote flips the literal state. A doubled quote '' flips it twice, so
                // the scan comes out with the same state it went in with.
                if (c == '\'')
                    inStr = !inStr;
                else if (!inStr && c == '(')
                    depth++;
                else if (!inStr && c == ')' && --depth < 0)
                    return false;
            }
            // The text must end outside a literal, with every parenthesis closed. For example, "or
            // (a = 'x)')" passes, because the ")" inside quotes is ignored; "or a = 'b" fails
            // because the literal is never closed.
            return !inStr && depth == 0;
        }

        /// <summary>
        /// 获得是否有报表名称
        /// </summary>
        /// <returns></returns>
        string JFTZD()
        {
            // Returns an empty string when the community has no matching template. Callers pass
            // that value on to the worker as the notice name.
            string str = "";
            //先取得业主现有的缴费通知单
            BusinessRule.TWBusinRule tw = new TWBusinRule();
            // Looks up templates for the login community by the literal name "交费通知单". When several
            // match, only the first row's RepName is used.
            DataTable dtUseRep = tw.System_UseRep_ListFilter(AppGlobal.StrToInt(Bp.LoginCommID), "交费通知单");
            if (dtUseRep.Rows.Count > 0)
            {
                DataRow drUseRep = dtUseRep.Rows[0];
                str = drUseRep["RepName"].ToString();
            }
            dtUseRep.Dispose();
            return str;
        }

    }
}
