/*
 * Answers the bank-collection requests of a property-charge back end and returns every result as a
 * string. Operate reads an operation name and a DataTable, then passes the table to one private
 * handler; each handler reads its parameters from the first row. The list handlers build a SQL
 * condition fragment, have BaseGetData.GetList read one page of a named view, and return
 * JSONHelper.ToEasyUiGrid output. The write handlers loop over rows parsed from an AllData JSON
 * column and call TWBusinRule methods, answering "true|message" or "false|message". All handlers
 * scope their work through the inherited Bp object (community, user code, connection strings);
 * several of them also store their filter in Bp.LoginExcelSQL.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Transactions;



using DBComTables.BackSys;
using DBComTables.Sys;
using DBComTables.House;
using DBComTables.Charges;
using BusinessRule;
using DBComTables.Finance;
using DBComTables.ScanName;
using System.Data.SqlClient;

namespace Libraries
{
    /// <summary>
    /// One instance serves one request, and Operate is the entry point. The only state the handlers
    /// share is what they read from and write to Bp.
    /// </summary>
    public class CustBank : PubInfo
    {
        /// <summary>
        /// Each OpType maps to exactly one handler, and any OpType not listed returns the empty
        /// string. Data must hold at least one row, because Data.Rows[0] is read before the switch
        /// for every OpType; an empty table throws IndexOutOfRangeException here. Apart from
        /// GetCommbox, the handlers get the whole table, not just the row.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string JsonData = "";
            EasyUiTree O = new EasyUiTree();

            DataSet Ds = new DataSet();
            DataRow Row = Data.Rows[0];

            StringBuilder StrErr = new StringBuilder();
            DBComTables.House.TbHSPRPublicMeter TmpModel = new DBComTables.House.TbHSPRPublicMeter();

            TmpModel = BaseModel<TbHSPRPublicMeter>.ToModel(Row);
            TmpModel.CommID = AppGlobal.StrToInt(Bp.LoginCommID);

            // Matching is exact and case-sensitive, so a name with different casing falls through
            // and yields "".
            switch (OpType)
            {
                case "BankNoPayList":
                    JsonData = BankNoPayList(Data); break;
                case "BankNoPayInsert":
                    JsonData = BankNoPayInsert(Data); break;
                case "BankNoPayDelete":
                    JsonData = BankNoPayDelete(Data); break;
                case "BankSurrList":
                    JsonData = BankSurrList(Data); break;
                case "BankSurrDelete":
                    JsonData = BankSurrDelete(Data); break;
                case "CustomerBankList":
                    JsonData = CustomerBankList(Data); break;
                case "CustBankList":
                    JsonData = CustBankList(Data); break;
                case "CustomerLiveBankList":
                    JsonData = CustomerLiveBankList(Data); break;
                case "CustomerParkBankList":
                    JsonData = CustomerParkBankList(Data); break;
                // Three JSON arrays are joined with "|" in a fixed order: bank names, bank codes,
                // then paper codes. The caller has to split the reply in that same order. Each
                // array opens with an empty value/text entry.
                case "GetCommbox":
                    JsonData = (FillBankName() + "|");
                    JsonData += (FillBankCode() + "|");
                    JsonData += (FillPaperCode());
                    break;
                case "CustLiveBankUpdate":
                    JsonData = CustLiveBankUpdate(Data); break;
                case "CustParkBankUpdate":
                    JsonData = CustParkBankUpdate(Data); break;
                case "BankContractList":
                    JsonData = BankContractList(Data); break;
                case "BankFeesSearchInsUpdate":
                    JsonData = BankFeesSearchInsUpdate(Data); break;
                case "BankFeesSearchList":
                    JsonData = BankFeesSearchList(Data); break;
                case "UpdateAllIsPay":
                    JsonData = UpdateAllIsPay(Data); break;
                case "UpdateIsPay":
                    JsonData = UpdateIsPay(Data); break;
                case "BankRecordBatchList":
                    JsonData = BankRecordBatchList(Data); break;
                case "BankRecordDetailList":
                    JsonData = BankRecordDetailList(Data); break;

            }
            return JsonData;

        }

        int[] IsFormat = new int[10];

        public CustBank()
        {
            
        }

        /// <summary>
        /// Pages through view_HSPR_BankNoPay_Filter for the logged-in community. CostID, CustID and
        /// RoomID each narrow the result only when their column is present and not blank. Each ID
        /// goes through AppGlobal.StrToLong and is turned back into text before it joins the
        /// condition.
        /// </summary>
        private string BankNoPayList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            int CountOut, PageCountOut;



            string CustID = "";
            if (Data.Columns.Contains("CustID"))
            {
                CustID = Row["CustID"].ToString();
            }

            string RoomID = "";
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = Row["RoomID"].ToString();
            }

            string CostID = "";
            if (Data.Columns.Contains("CostID"))
            {
                CostID = Row["CostID"].ToString();
            }
            // Every fragment starts with " and " because GetList receives it as a condition
            // appended to its own query. Any added filter has to keep that leading "And".
            string strSQL = " and CommID = " + AppGlobal.ChkStr(Bp.LoginCommID) + " ";

            if (CostID.ToString() != "")
            {
                strSQL = strSQL + " And CostID = " + AppGlobal.StrToLong(CostID.ToString()).ToString() + " ";
            }

            if (CustID.ToString() != "")
            {
                strSQL = strSQL + " And CustID = " + AppGlobal.StrToLong(CustID.ToString()).ToString() + " ";
            }

            if (RoomID.ToString() != "")
            {
                strSQL = strSQL + " And RoomID = " + AppGlobal.StrToLong(RoomID.ToString()).ToString() + " ";
            }


            string ViewNameFilter = "view_HSPR_BankNoPay_Filter";

            // The page and rows columns are required. Row["page"] throws ArgumentException when
            // the column is missing, and Convert.ToInt32 throws on DBNull or non-numeric text.
            // This list reads through the charge read connection and passes 1 where most other
            // lists pass 0.
            DataSet ResultDs = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out CountOut, out PageCountOut
                                , strSQL.ToString()
                                , Convert.ToInt32(Row["page"])
                                , Convert.ToInt32(Row["rows"].ToString())
                                , "IID", 1, ViewNameFilter, "IID");



            return JSONHelper.ToEasyUiGrid(ResultDs);
        }

        /// <summary>
        /// Deletes the records named by the IID values in the AllData JSON. AllData is read without
        /// a Contains check and outside the try, so a missing column makes this method throw
        /// instead of returning false. An empty JSON table gives the "nothing to delete" reply.
        /// </summary>
        private string BankNoPayDelete(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            DataTable dtData = JSONHelper.JsonToDataTable(Row["AllData"].ToString());

            if (dtData.Rows.Count > 0)
            {
                try
                {
                    

                    // Each row is deleted by its own call, with no surrounding transaction. If a
                    // later row fails, the rows already deleted stay deleted while the reply is
                    // "false|删除失败".
                    foreach (DataRow item in dtData.Rows)
                    {
                        long IID = AppGlobal.StrToLong(item["IID"].ToString());
                        // An IID of 0 is skipped quietly. For example, a row with a blank IID is
                        // passed over and still counts toward the success reply.
                        if (IID != 0)
                        {
                            TWBusinRule WBRule = new TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                            WBRule.HSPR_BankNoPay_Base_Delete(IID);
                        }
                    }
                    return "true|删除成功";
                }
                catch
                {
                    return "false|删除失败";
                }

            }
            else
            {
                return "false|没有要确认删除的数据";
            }

        }

        /// <summary>
        /// Builds the cross product of the comma-separated CustIDs and CostIDs and inserts one
        /// record per pair. For example, CustIDs "1,2" and CostIDs "5,6" give the four pairs (1,5),
        /// (1,6), (2,5), (2,6). Blank entries, such as those from a trailing comma, are skipped.
        /// Duplicate IDs are not merged, so "1,1" makes two insert calls for customer 1.
        /// </summary>
        private string BankNoPayInsert(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            string CustIDs = "";
            if (Data.Columns.Contains("CustIDs"))
            {
                CustIDs = Row["CustIDs"].ToString();
            }

      

            string CostIDs = "";
            if (Data.Columns.Contains("CostIDs"))
            {
                CostIDs = Row["CostIDs"].ToString();
            }

            string CustIDArr = CustIDs.ToString();
            string CostIDArr = CostIDs.ToString();
            string[] CustIDArrs = CustIDArr.Split(',');
            string[] CostIDArrs = CostIDArr.Split(',');

            try
            {
                // With CustIDs absent, Split on "" yields one empty entry, so the loop inserts
                // nothing and still returns "true|保存成功!".
                foreach (string CustID in CustIDArrs)
                {
                    if (CustID != "")
                    {
                        foreach (string CostID in CostIDArrs)
                        {
                            if (CostID != "")
                            {
                                // IID starts at 0 and the model is passed by ref to
                                // HSPR_BankNoPay_Base_Insert, so the insert call may write back
                                // into it. A new model is built for each pair so that nothing
                                // carries over between inserts.
                                TbHSPRBankNoPay TempM = new TbHSPRBankNoPay();
                                TempM.IID = 0;
                                TempM.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                                TempM.CostID = AppGlobal.StrToLong(CostID);
                                TempM.CustID = AppGlobal.StrToLong(CustID);


                                TWBusinRule WBRule = new TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                                // Inserts are not wrapped in a transaction. An exception partway
                                // through leaves the earlier pairs inserted while the reply is
                                // "false|保存失败!".
                                WBRule.HSPR_BankNoPay_Base_Insert(ref TempM);

                            }
                        }
                    }
                }

                return "true|保存成功!";
            }
            catch
            {
                return "false|保存失败!";
            }
        }

        /// <summary>
        /// Pages through view_HSPR_BankSurr_Filter for the community. It can be narrowed by a day
        /// range on BeginDate taken from BeginDate1 (start) and BeginDate2 (end); results are
        /// ordered by SurrID and read through the charge read connection.
        /// </summary>
        private string BankSurrList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            int CountOut, PageCountOut;



            string BeginDate1 = "";
            if (Data.Columns.Contains("BeginDate1"))
            {
                BeginDate1 = Row["BeginDate1"].ToString();
            }

            string BeginDate2 = "";
            if (Data.Columns.Contains("BeginDate2"))
            {
                BeginDate2 = Row["BeginDate2"].ToString();
            }

            string strSQL = "  and CommID = " + AppGlobal.ChkStr(Bp.LoginCommID) + " ";


            // The raw inputs pass through AppGlobal.StrDateToDate. When the result is empty, that
            // side of the range gets no condition; when both are empty, every record of the
            // community is listed.
            string sqlBeginDate1 = AppGlobal.StrDateToDate(BeginDate1.ToString());
            string sqlBeginDate2 = AppGlobal.StrDateToDate(BeginDate2.ToString());
            if (sqlBeginDate1 != "")
            {
                // datediff(day, start, BeginDate) >= 0 compares whole days, so a record on the
                // start day passes whatever its time. The <= 0 test below likewise keeps the whole
                // end day.
                strSQL = strSQL + " and datediff(day,'" + AppGlobal.ChkStr(sqlBeginDate1) + "',BeginDate) >= 0 ";
            }

            if (sqlBeginDate2 != "")
            {
                strSQL = strSQL + " and datediff(day,'" + AppGlobal.ChkStr(sqlBeginDate2) + "',BeginDate) <= 0 ";
            }


            string ViewNameFilter = "view_HSPR_BankSurr_Filter";

            DataSet ResultDs = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out CountOut, out PageCountOut
                                , strSQL.ToString()
                                , Convert.ToInt32(Row["page"])
                                , Convert.ToInt32(Row["rows"].ToString())
                                , "SurrID", 1, ViewNameFilter, "SurrID");


            return JSONHelper.ToEasyUiGrid(ResultDs);
        }

        /// <summary>
        /// Deletes one record by SurrID, then deletes the bank records tied to the same SurrID.
        /// Both deletes run only after HSPR_BankSurr_CheckDelete returns an empty message.
        /// </summary>
        private string BankSurrDelete(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            try
            {
                string SurrID = "";
                if (Data.Columns.Contains("SurrID"))
                {
                    SurrID = Row["SurrID"].ToString();
                }

                string MSgcheck = "";
                TWBusinRule WBRule = new TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                // A non-empty check message blocks the deletion, and the message is returned with
                // a "cannot delete" suffix. With SurrID missing, the check receives whatever
                // AppGlobal.StrToLong makes of the empty string.
                MSgcheck = WBRule.HSPR_BankSurr_CheckDelete(AppGlobal.StrToLong(SurrID));

                if (MSgcheck != "")
                {
                    return "false|" + MSgcheck + ",不能删除！";
                }

                // The main record is removed first and the bank records second, each by a separate
                // call with no shared transaction. If the second call throws, the first delete has
                // already happened and the reply is "false|删除失败！".
                WBRule.HSPR_BankSurr_Base_Delete(AppGlobal.StrToLong(SurrID));


                // This rule object is built with the parameterless constructor, unlike WBRule
                // above, which gets the charge main connection string.
                TWBusinRule WBRule1 = new TWBusinRule();
                WBRule1.System_BankRecord_Base_Delete(AppGlobal.StrToLong(SurrID));

                return "true|删除成功！";
            }
            catch
            {
                return "false|删除失败！";
            }
        }

        /// <summary>
        /// Pages through view_HSPR_Customer_Filter for customers of the community that are not
        /// deleted, ordered by CustID. Each optional text field adds a contains-style LIKE. The
        /// final condition is also stored in Bp.LoginExcelSQL.
        /// </summary>
        private string CustomerBankList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            int CountOut, PageCountOut;


            string LiveType = "";
            if (Data.Columns.Contains("LiveType"))
            {
                LiveType = Row["LiveType"].ToString();
            }

            string CustTypeID = "";
            if (Data.Columns.Contains("CustTypeID"))
            {
                CustTypeID = Row["CustTypeID"].ToString();
            }

            string CustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                CustName = Row["CustName"].ToString();
            }

            string RoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = Row["RoomSign"].ToString();
            }

            string PaperCode = "";
            if (Data.Columns.Contains("PaperCode"))
            {
                PaperCode = Row["PaperCode"].ToString();
            }

            string FixedTel = "";
            if (Data.Columns.Contains("FixedTel"))
            {
                FixedTel = Row["FixedTel"].ToString();
            }

            string MobilePhone = "";
            if (Data.Columns.Contains("MobilePhone"))
            {
                MobilePhone = Row["MobilePhone"].ToString();
            }

            string BankName = "";
            if (Data.Columns.Contains("BankName"))
            {
                BankName = Row["BankName"].ToString();
            }

            string BankAccount = "";
            if (Data.Columns.Contains("BankAccount"))
            {
                BankAccount = Row["BankAccount"].ToString();
            }

            string BankIDs = "";
            if (Data.Columns.Contains("BankIDs"))
            {
                BankIDs = Row["BankIDs"].ToString();
            }


            // Bp.LoginCommID is concatenated as it stands here, without AppGlobal.ChkStr or a
            // numeric conversion.
            string strSQL = "  and IsDelete = 0 and CommID = " + Bp.LoginCommID + " ";
            // LiveType "1", "2" or "3" picks a separate column (LiveType1, LiveType2, LiveType3)
            // and compares it with the matching TypeRule.TWLiveType constant. Any other value,
            // including the empty default, adds no role condition.
            switch (LiveType.ToString())
            {
                case "1":
                    strSQL = strSQL + " and LiveType1 = " + TypeRule.TWLiveType.Owner + " ";
                    break;
                case "2":
                    strSQL = strSQL + " and LiveType2 = " + TypeRule.TWLiveType.Client + " ";
                    break;
                case "3":
                    strSQL = strSQL + " and LiveType3 = " + TypeRule.TWLiveType.OTher + " ";
                    break;
                default:
                    break;
            }

            if (CustTypeID != "")
            {
                strSQL = strSQL + " and CustTypeID = " + AppGlobal.StrToLong(CustTypeID).ToString() + " ";
            }


            if (CustName != "")
            {
                strSQL = strSQL + " and CustName like '%" + AppGlobal.ChkStr(CustName) + "%' ";
            }

            if (RoomSign != "")
            {
                // In this view the room match is against RoomSigns, and the value also passes
                // through AppGlobal.ToWildcard after AppGlobal.ChkStr. The other text fields get
                // only ChkStr.
                strSQL = strSQL + " and RoomSigns like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(RoomSign)) + "%' ";
            }

            if (PaperCode != "")
            {
                strSQL = strSQL + " and PaperCode like '%" + AppGlobal.ChkStr(PaperCode) + "%' ";
            }

            if (FixedTel != "")
            {
                strSQL = strSQL + " and FixedTel like '%" + AppGlobal.ChkStr(FixedTel) + "%' ";
            }


            if (MobilePhone != "")
            {
                strSQL = strSQL + " and MobilePhone like '%" + AppGlobal.ChkStr(MobilePhone) + "%' ";
            }


            if (BankName != "")
            {
                strSQL = strSQL + " and BankName like '%" + AppGlobal.ChkStr(BankName) + "%' ";
            }


            if (BankAccount != "")
            {
                strSQL = strSQL + " and BankAccount like '%" + AppGlobal.ChkStr(BankAccount) + "%' ";
            }


            if (BankIDs != "")
            {
                strSQL = strSQL + " and BankIDs like '%" + AppGlobal.ChkStr(BankIDs) + "%' ";
            }


            // SignStart and SignEnd are quoted as text, not run through StrDateToDate, so SQL
            // Server converts them when comparing with SignDate. Both bounds are inclusive.
            if (Data.Columns.Contains("SignStart") && Row["SignStart"].ToString() != "")
            {
                strSQL = strSQL + " and SignDate >='" + AppGlobal.ChkStr(Row["SignStart"].ToString()) + "' ";
            }

            if (Data.Columns.Contains("SignEnd") && Row["SignEnd"].ToString() != "")
            {
                strSQL = strSQL + " and SignDate <='" + AppGlobal.ChkStr(Row["SignEnd"].ToString()) + "' ";
            }

            //是否已锁定
            if (Data.Columns.Contains("SearchIsLock") && Row["SearchIsLock"] != null && Row["SearchIsLock"].ToString() != "")
            {
                // "0" treats a NULL IsLockBank as unlocked through isnull, while "1" needs an
                // explicit 1. Any other non-empty value adds no lock condition.
                if (Row["SearchIsLock"].ToString() == "0")
                {
                    strSQL += " and ( isnull(IsLockBank,0)=0) ";
                }
                else if (Row["SearchIsLock"].ToString() == "1")
                {
                    strSQL += " and IsLockBank=1 ";
                }
            }


            // Overwrites the shared Bp.LoginExcelSQL with this list's full condition, so any later
            // reader of that property sees the most recent list's filter.
            Bp.LoginExcelSQL = strSQL;

            string ViewNameFilter = "view_HSPR_Customer_Filter";

            // Reads through Bp.LoginSQLConnStr, not the charge read connection used by the bank
            // no-pay and bank surr lists.
            DataSet ResultDs = BaseGetData.GetList(Bp.LoginSQLConnStr, out CountOut, out PageCountOut
                                , strSQL.ToString()
                                , Convert.ToInt32(Row["page"])
                                , Convert.ToInt32(Row["rows"].ToString())
                                , "CustID", 0, ViewNameFilter, "CustID");



            return JSONHelper.ToEasyUiGrid(ResultDs);

        }


        /// <summary>
        /// Pages through view_HSPR_CustomerLive_Filter, where each row is a customer–room pairing
        /// keyed by LiveID and sorted by CustID,RoomID. The filters match those of
        /// CustomerBankList, but they use this view's column names, and the role filter defaults
        /// differently.
        /// </summary>
        private string CustomerLiveBankList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            int CountOut, PageCountOut;


            // When the LiveType column is absent, the list defaults to role "1", so only owner
            // rows come back. If the column is present but blank, the switch below adds no role
            // condition and all roles are listed.
            string LiveType = "1";
            if (Data.Columns.Contains("LiveType"))
            {
                LiveType = Row["LiveType"].ToString();
            }

            string CustTypeID = "";
            if (Data.Columns.Contains("CustTypeID"))
            {
                CustTypeID = Row["CustTypeID"].ToString();
            }

            string CustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                CustName = Row["CustName"].ToString();
            }

            string RoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = Row["RoomSign"].ToString();
            }

            string PaperCode = "";
            if (Data.Columns.Contains("PaperCode"))
            {
                PaperCode = Row["PaperCode"].ToString();
            }

            string FixedTel = "";
            if (Data.Columns.Contains("FixedTel"))
            {
                FixedTel = Row["FixedTel"].ToString();
            }

            string MobilePhone = "";
            if (Data.Columns.Contains("MobilePhone"))
            {
                MobilePhone = Row["MobilePhone"].ToString();
            }

            string BankName = "";
            if (Data.Columns.Contains("BankName"))
            {
                BankName = Row["BankName"].ToString();
            }

            string BankAccount = "";
            if (Data.Columns.Contains("BankAccount"))
            {
                BankAccount = Row["BankAccount"].ToString();
            }

            string BankIDs = "";
            if (Data.Columns.Contains("BankIDs"))
            {
                BankIDs = Row["BankIDs"].ToString();
            }


            // No space is appended after the community ID, and every clause added later supplies
            // its own leading space.
            string strSQL = "   and IsDelLive = 0 and CommID = " + Bp.LoginCommID;


            switch (LiveType.ToString())
            {
                case "1":
                    strSQL = strSQL + " and LiveType = " + TypeRule.TWLiveType.Owner + " ";
                    break;
                case "2":
                    strSQL = strSQL + " and LiveType = " + TypeRule.TWLiveType.Client + " ";
                    break;
                case "3":
                    strSQL = strSQL + " and LiveType = " + TypeRule.TWLiveType.OTher + " ";
                    break;
                default:
                    break;
            }

            if (CustTypeID != "")
            {
                strSQL = strSQL + " and CustTypeID = " + AppGlobal.StrToLong(CustTypeID).ToString() + " ";
            }


            if (CustName != "")
            {
                strSQL = strSQL + " and CustName like '%" + AppGlobal.ChkStr(CustName) + "%' ";
            }

            if (RoomSign != "")
            {
                strSQL = strSQL + " and RoomSign like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(RoomSign)) + "%' ";
            }

            if (PaperCode != "")
            {
                strSQL = strSQL + " and PaperCode like '%" + AppGlobal.ChkStr(PaperCode) + "%' ";
            }

            if (FixedTel != "")
            {
                strSQL = strSQL + " and FixedTel like '%" + AppGlobal.ChkStr(FixedTel) + "%' ";
            }


            if (MobilePhone != "")
            {
                strSQL = strSQL + " and MobilePhone like '%" + AppGlobal.ChkStr(MobilePhone) + "%' ";
            }


            if (BankName != "")
            {
                // The bank filters here use vBankName, vBankAccount and vBankIDs, while the
                // customer view above uses BankName, BankAccount and BankIDs. The names have to
                // match the columns of each view.
                strSQL = strSQL + " and vBankName like '%" + AppGlobal.ChkStr(BankName) + "%' ";
            }


            if (BankAccount != "")
            {
                strSQL = strSQL + " and vBankAccount like '%" + AppGlobal.ChkStr(BankAccount) + "%' ";
            }


            if (BankIDs != "")
            {
                strSQL = strSQL + " and vBankIDs like '%" + AppGlobal.ChkStr(BankIDs) + "%' ";
            }

            if (Data.Columns.Contains("SignStart") && Row["SignStart"].ToString() != "")
            {
                strSQL = strSQL + " and SignDate >='" + AppGlobal.ChkStr(Row["SignStart"].ToString()) + "' ";
            }

            if (Data.Columns.Contains("SignEnd") && Row["SignEnd"].ToString() != "")
            {
                strSQL = strSQL + " and SignDate <='" + AppGlobal.ChkStr(Row["SignEnd"].ToString()) + "' ";
            }

            //是否已锁定
            if (Data.Columns.Contains("SearchIsLock") && Row["SearchIsLock"] != null && Row["SearchIsLock"].ToString() != "")
            {
                if (Row["SearchIsLock"].ToString() == "0")
                {
                    strSQL += " and ( isnull(IsLockBank,0)=0) ";
                }
                else if (Row["SearchIsLock"].ToString() == "1")
                {
                    strSQL += " and IsLockBank=1 ";
                }
            }


            Bp.LoginExcelSQL = strSQL;

            string ViewNameFilter = "view_HSPR_CustomerLive_Filter";

            // The fourth argument is the sort order "CustID,RoomID", and the last is the key
            // LiveID. In CustomerBankList, both are CustID.
            DataSet ResultDs = BaseGetData.GetList(Bp.LoginSQLConnStr, out CountOut, out PageCountOut
                                , strSQL.ToString()
                                , Convert.ToInt32(Row["page"])
                                , Convert.ToInt32(Row["rows"].ToString())
                                , "CustID,RoomID", 0, ViewNameFilter, "LiveID");



            return JSONHelper.ToEasyUiGrid(ResultDs);

        }


        /// <summary>
        /// Pages through view_HSPR_ParkingHand_Filter for parking rows of the community whose
        /// IsDelete is 0 or NULL. It is filtered by customer, room, parking space and bank details,
        /// and the condition is stored in Bp.LoginExcelSQL. There are no role, lock or type filters
        /// here.
        /// </summary>
        private string CustomerParkBankList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            int CountOut, PageCountOut;



            string CustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                CustName = Row["CustName"].ToString();
            }

            string RoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = Row["RoomSign"].ToString();
            }

            string ParkName = "";
            if (Data.Columns.Contains("ParkName"))
            {
                ParkName = Row["ParkName"].ToString();
            }

            string BankName = "";
            if (Data.Columns.Contains("BankName"))
            {
                BankName = Row["BankName"].ToString();
            }

            string BankAccount = "";
            if (Data.Columns.Contains("BankAccount"))
            {
                BankAccount = Row["BankAccount"].ToString();
            }

            string BankIDs = "";
            if (Data.Columns.Contains("BankIDs"))
            {
                BankIDs = Row["BankIDs"].ToString();
            }


            // isnull(IsDelete,0) = 0 keeps rows whose IsDelete was never set. CustomerBankList's
            // plain IsDelete = 0 would drop those rows.
            string strSQL = "   and CommID = " + Bp.LoginCommID + " and isnull(IsDelete,0) = 0 ";


            if (CustName != "")
            {
                strSQL = strSQL + " and CustName like '%" + AppGlobal.ChkStr(CustName) + "%' ";
            }

            if (RoomSign != "")
            {
                strSQL = strSQL + " and RoomSign like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(RoomSign)) + "%' ";
            }

            if (ParkName != "")
            {
                strSQL = strSQL + " and ParkName like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(ParkName)) + "%' ";
            }


            if (BankName != "")
            {
                strSQL = strSQL + " and BankName like '%" + AppGlobal.ChkStr(BankName) + "%' ";
            }


            if (BankAccount != "")
            {
                strSQL = strSQL + " and BankAccount like '%" + AppGlobal.ChkStr(BankAccount) + "%' ";
            }


            if (BankIDs != "")
            {
                strSQL = strSQL + " and BankIDs like '%" + AppGlobal.ChkStr(BankIDs) + "%' ";
            }

            if (Data.Columns.Contains("SignStart") && Row["SignStart"].ToString() != "")
            {
                strSQL = strSQL + " and SignDate >='" + AppGlobal.ChkStr(Row["SignStart"].ToString()) + "' ";
            }

            if (Data.Columns.Contains("SignEnd") && Row["SignEnd"].ToString() != "")
            {
                strSQL = strSQL + " and SignDate <='" + AppGlobal.ChkStr(Row["SignEnd"].ToString()) + "' ";
            }


            Bp.LoginExcelSQL = strSQL;

            string ViewNameFilter = "view_HSPR_ParkingHand_Filter";

            DataSet ResultDs = BaseGetData.GetList(Bp.LoginSQLConnStr, out CountOut, out PageCountOut
                                , strSQL.ToString()
                                , Convert.ToInt32(Row["page"])
                                , Convert.ToInt32(Row["rows"].ToString())
                                , "CustID,RoomID", 0, ViewNameFilter, "LiveID");



            return JSONHelper.ToEasyUiGrid(ResultDs);
        }


        /// <summary>
        /// Lists the owner-role live rows of one customer, without a community condition and
        /// without optional filters. An absent or blank CustID still adds a CustID condition, using
        /// whatever AppGlobal.StrToLong returns for "".
        /// </summary>
        private string CustBankList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            int CountOut, PageCountOut;

            string CustID = "";
            if (Data.Columns.Contains("CustID"))
            {
                CustID = Row["CustID"].ToString();
            }


            string strSQL = " and IsDelLive = 0 and CustID = " + AppGlobal.StrToLong(CustID.ToString()).ToString() + " and LiveType = " + TypeRule.TWLiveType.Owner + " ";
  

            string ViewNameFilter = "view_HSPR_CustomerLive_Filter";

            DataSet ResultDs = BaseGetData.GetList(Bp.LoginSQLConnStr, out CountOut, out PageCountOut
                                , strSQL.ToString()
                                , Convert.ToInt32(Row["page"])
                                , Convert.ToInt32(Row["rows"].ToString())
                                , "CustID,RoomID", 0, ViewNameFilter, "LiveID");
            return JSONHelper.ToEasyUiGrid(ResultDs);
        }




        /// <summary>
        /// Builds a JSON array of value/text pairs from the bank data filtered to BankType = 1.
        /// Both value and text are the bank name, after a leading empty entry. The string is built
        /// by hand with a trailing comma on each entry, and the last comma is cut off before
        /// wrapping in brackets.
        /// </summary>
        private string FillBankName()
        {
            string otmp = "{\"value\": \"\", \"text\": \"\" },";
            TbSystemBankData Bank = new TbSystemBankData();
            // SQLEx is a condition fragment added by System_BankData_Base_Filter, so it keeps the
            // same leading " and " form as the list filters.
            Bank.SQLEx = " and BankType = 1 ";
            TWBusinRule WBRule = new TWBusinRule();
            DataTable T = WBRule.System_BankData_Base_Filter(ref Bank);
            foreach (DataRow r in T.Rows)
            {
                string Name2, Name1 = r["BankName"].ToString();
                Name2 = r["BankName"].ToString();
                otmp = otmp + "{\"value\": \"" + Name1 + "\", \"text\": \"" + Name2 + "\" },";
            }
            if (otmp == "")
            {
                otmp = ",";
            }

            // The last character, which is always the comma after the final entry, is dropped
            // before wrapping. For example, one bank named X gives [{"value": "", "text": ""
            // },{"value": "X", "text": "X" }].
            otmp = "[" + otmp.Substring(0, otmp.Length - 1) + "]";

            T.Dispose();

            return otmp;
        }

        /// <summary>
        /// Same array shape as FillBankName, but the source is the bank info table, unfiltered.
        /// Value is BankCode and text is "BankCode BankName", separated by one space.
        /// </summary>
        public string FillBankCode()
        {
            string otmp = "{\"value\": \"\", \"text\": \"\" },";
            TbSystemBankInfo Bank = new TbSystemBankInfo();
            Bank.SQLEx = " ";
            TWBusinRule WBRule = new TWBusinRule();
            DataTable T = WBRule.System_BankInfo_Base_Filter(ref Bank);
            foreach (DataRow r in T.Rows)
            {
                string Name2, Name1 = r["BankCode"].ToString();
                // The space-joined text lets the user see both code and name, while the value
                // posted back stays the bare code.
                Name2 = r["BankCode"].ToString() + " " + r["BankName"].ToString();
                otmp = otmp + "{\"value\": \"" + Name1 + "\", \"text\": \"" + Name2 + "\" },";
            }
            if (otmp == "")
            {
                otmp = ",";
            }

            otmp = "[" + otmp.Substring(0, otmp.Length - 1) + "]";
            T.Dispose();
            return otmp;
        }

        /// <summary>
        /// Builds the same value/text array from the dictionary entries of sort PaperName, read
        /// through Bp.LoginSQLConnStr. Value is DictionaryCode and text is DictionaryName. Unlike
        /// the two bank fillers, it does not dispose the DataTable.
        /// </summary>
        public string FillPaperCode()
        {
            string otmp = "{\"value\": \"\", \"text\": \"\" },";
            TbDictionarySort Kind = new TbDictionarySort();
            Kind.DictionarySort = "PaperName";
            Kind.SQLEx = "";
            string Name1, Code, Sign;
            TWBusinRule WBRule = new TWBusinRule(Bp.LoginSQLConnStr);
            DataTable dt = WBRule.Dictionary_Sort_Base_Filter(ref Kind);
            foreach (DataRow r in dt.Rows)
            {
                Code = r["DictionaryCode"].ToString();
                Name1 = r["DictionaryName"].ToString();
                Sign = r["DictionarySign"].ToString();
                // When a DictionarySign is present, it comes before the name with a "|" separator.
                // For example, sign S and name N give the text "S|N", while a blank sign leaves
                // only N.
                if (Sign != "") { Name1 = Sign + "|" + Name1; }
                otmp = otmp + "{\"value\": \"" + Code + "\", \"text\": \"" + Name1 + "\" },";
            }
            if (otmp == "")
            {
                otmp = ",";
            }

            // The leading empty entry always ends in a comma, so Substring always has at least
            // that one character to remove.
            otmp = "[" + otmp.Substring(0, otmp.Length - 1) + "]";

            return otmp;

        }







        //修改业主、客户银行账户信息
        private string CustLiveBankUpdate(DataTable Data)
        {
            // Updates the bank and property fields of live records from the AllData JSON, one
            // record per row keyed by LiveID. After each update, the Proc_HSPR_BankLiveSignDate
            // procedure runs for that LiveID. The reply is "true|更新成功", or "false|..." when there
            // is nothing to update or any row fails.
            DataRow Row = Data.Rows[0];

            string AllData = "";
            if (Data.Columns.Contains("AllData"))
            {
                AllData = Row["AllData"].ToString();
            }

            // A missing or empty AllData column is rejected here, before any JSON parsing.
            if (AllData == "")
            {
                return "false|没有更新的信息";
            }

            // Every row must carry all the columns read below. A missing column throws
            // ArgumentException inside the try, and the reply becomes "false|更新失败".
            DataTable dtData = JSONHelper.JsonToDataTable(AllData);

            if (dtData.Rows.Count > 0)
            {
                try
                {
                    foreach (DataRow item in dtData.Rows)
                    {

                        TbHSPRCustomerLive TempM = new TbHSPRCustomerLive();
                        // Date fields go through AppGlobal.StrDateToDate and area fields through
                        // AppGlobal.StrToDec, so the model receives the converted values and not
                        // the raw text.
                        TempM.LiveID = AppGlobal.StrToLong(item["LiveID"].ToString());
                        TempM.SubmitTime = AppGlobal.StrDateToDate(item["SubmitTime"].ToString());
                        TempM.FittingTime = AppGlobal.StrDateToDate(item["FittingTime"].ToString());
                        TempM.StayTime = AppGlobal.StrDateToDate(item["StayTime"].ToString());
                        TempM.ContractSign = item["ContractSign"].ToString();
                        TempM.PurchaseArea = AppGlobal.StrToDec(item["PurchaseArea"].ToString());
                        TempM.PropertyArea = AppGlobal.StrToDec(item["PropertyArea"].ToString());

                        TempM.RightsSign = item["RightsSign"].ToString();
                        TempM.BankName = item["BankName"].ToString();
                        TempM.BankIDs = item["BankIDs"].ToString();
                        TempM.BankAccount = item["BankAccount"].ToString();
                        TempM.BankAgreement = item["BankAgreement"].ToString();
                        TempM.BankCode = item["BankCode"].ToString();

                        TempM.BankNo = item["BankNo"].ToString();
                        TempM.BankProvince = item["BankProvince"].ToString();
                        TempM.BankCity = item["BankCity"].ToString();
                        TempM.BankInfo = item["BankInfo"].ToString();

                        TempM.BankPaperName = item["BankPaperName"].ToString();
                        TempM.BankPaperCode = item["BankPaperCode"].ToString();
                        TempM.BankMobilePhone = item["BankMobilePhone"].ToString();
                        TempM.BankCustCode = item["BankCustCode"].ToString();



                        TWBusinRule WBRule = new TWBusinRule(Bp.LoginSQLConnStr);
                        WBRule.HSPR_CustomerLive_Base_Update(ref TempM);
                        // The procedure runs only after HSPR_CustomerLive_Base_Update has returned
                        // for the same LiveID, so it sees the values just written. The update and
                        // the procedure call are separate statements with no shared transaction,
                        // and rows handled before a failure keep their changes.
                        new HM.DBUtility.DbHelperSQLP(Bp.LoginSQLConnStr).ExecuteSql("exec Proc_HSPR_BankLiveSignDate @LiveID=" + TempM.LiveID.ToString());
                    }

                    return "true|更新成功";
                }
                catch
                {

                    return "false|更新失败";
                }
            }
            else
            {
                return "false|没有更新的信息";
            }
        }

        //修改停车位主人的银行信息
        private string CustParkBankUpdate(DataTable Data)
        {
            // Updates the bank details of parking records from the AllData JSON, one
            // HSPR_ParkingHand_UpdateBank call per row keyed by HandID. The empty-input and
            // failure replies match CustLiveBankUpdate, and rows handled before a failure keep
            // their changes.
            DataRow Row = Data.Rows[0];

            string AllData = "";
            if (Data.Columns.Contains("AllData"))
            {
                AllData = Row["AllData"].ToString();
            }

            if (AllData == "")
            {
                return "false|没有更新的信息";
            }

            DataTable dtData = JSONHelper.JsonToDataTable(AllData);

            if (dtData.Rows.Count > 0)
            {
                try
                {
                    foreach (DataRow item in dtData.Rows)
                    {


                        TWBusinRule WBRule = new TWBusinRule(Bp.LoginSQLConnStr);
                        // The HandID is followed by 16 values passed by position, so their order
                        // has to match the parameter order of HSPR_ParkingHand_UpdateBank.
                        // Swapping two lines here would write one field into another column.
                        // DateSigning is passed as raw text, without StrDateToDate.
                        WBRule.HSPR_ParkingHand_UpdateBank(AppGlobal.StrToLong(item["HandID"].ToString())
                            , item["BankName"].ToString()
                            , item["BankCode"].ToString()
                            , item["BankProvince"].ToString()
                            , item["BankCity"].ToString()
                            , item["DelegateUnitCode"].ToString()
                            , item["DateSigning"].ToString()
                            , item["BusinessTypes"].ToString()
                            , item["BankNo"].ToString()
                            , item["BankInfo"].ToString()
                            , item["BankIDs"].ToString()
                            , item["BankAgreement"].ToString()
                            , item["BankAccount"].ToString()
                            , item["BankPaperName"].ToString()
                            , item["BankPaperCode"].ToString()
                            , item["BankMobilePhone"].ToString()
                            , item["BankCustCode"].ToString()
                            );

                   
                    }

                    return "true|更新成功";
                }
                catch
                {

                    return "false|更新失败";
                }
            }
            else
            {
                return "false|没有更新的信息";
            }
        }


        /// <summary>
        /// Pages through view_HSPR_BankContract_Filter for the community, ordered by OrderSeq.
        /// CustName, RoomSigns, CertNo, AccName, BankAcct and ContactPhone each get a
        /// contains-style LIKE when given. This list does not write Bp.LoginExcelSQL.
        /// </summary>
        private string BankContractList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            int CountOut, PageCountOut;



            string CustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                CustName = Row["CustName"].ToString();
            }

            string RoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = Row["RoomSign"].ToString();
            }

            string CertNo = "";
            if (Data.Columns.Contains("CertNo"))
            {
                CertNo = Row["CertNo"].ToString();
            }

            string AccName = "";
            if (Data.Columns.Contains("AccName"))
            {
                AccName = Row["AccName"].ToString();
            }

            string BankAcct = "";
            if (Data.Columns.Contains("BankAcct"))
            {
                BankAcct = Row["BankAcct"].ToString();
            }

            string ContactPhone = "";
            if (Data.Columns.Contains("ContactPhone"))
            {
                ContactPhone = Row["ContactPhone"].ToString();
            }



            // The condition opens with the community only; each optional field below adds its own
            // clause.
            string strSQL = " and CommID = " + Bp.LoginCommID + " ";


            if (CustName != "")
            {
                strSQL = strSQL + " and CustName like '%" + AppGlobal.ChkStr(CustName) + "%' ";
            }

            if (RoomSign != "")
            {
                strSQL = strSQL + " and RoomSigns like '%" + AppGlobal.ToWildcard(AppGlobal.ChkStr(RoomSign)) + "%' ";
            }



            if (CertNo != "")
            {
                strSQL = strSQL + " and CertNo like '%" + AppGlobal.ChkStr(CertNo) + "%' ";
            }

            if (AccName != "")
            {
                strSQL = strSQL + " and AccName like '%" + AppGlobal.ChkStr(AccName) + "%' ";
            }

            if (BankAcct != "")
            {
                strSQL = strSQL + " and BankAcct like '%" + AppGlobal.ChkStr(BankAcct) + "%' ";
            }


            if (ContactPhone != "")
            {
                strSQL = strSQL + " and ContactPhone like '%" + AppGlobal.ChkStr(ContactPhone) + "%' ";
            }

            string ViewNameFilter = "view_HSPR_BankContract_Filter";

            DataSet ResultDs = BaseGetData.GetList(Bp.LoginSQLConnStr, out CountOut, out PageCountOut
                                , strSQL.ToString()
                                , Convert.ToInt32(Row["page"])
                                , Convert.ToInt32(Row["rows"].ToString())
                                , "OrderSeq", 0, ViewNameFilter, "OrderSeq");

            return JSONHelper.ToEasyUiGrid(ResultDs);

        }



        /// <summary>
        /// Calls HSPR_BankFeesSearch_InsUpdate for the current community and user with the chosen
        /// bank and date bounds. The later fee-search list and pay updates filter by the same
        /// CommID and UserCode. The reply is a bare "true" or "false" with no message. The
        /// first-row read is inside the try, so even an empty Data table returns "false".
        /// </summary>
        private string BankFeesSearchInsUpdate(DataTable Data)
        {
            try
            {
                DataRow Row = Data.Rows[0];

                string BankName = "";
                if (Data.Columns.Contains("BankName"))
                {
                    BankName = Row["BankName"].ToString();
                }

                string FeesStateDate = "";
                if (Data.Columns.Contains("FeesStateDate"))
                {
                    FeesStateDate = Row["FeesStateDate"].ToString();
                }

                string FeesEndDate = "";
                if (Data.Columns.Contains("FeesEndDate"))
                {
                    FeesEndDate = Row["FeesEndDate"].ToString();
                }

                string BankBeginDate = "";
                if (Data.Columns.Contains("BankBeginDate"))
                {
                    BankBeginDate = Row["BankBeginDate"].ToString();
                }

                string BankName1 = BankName.ToString().Trim();
                string vBankNo = "";
                // vBankNo is always "" and IsInTime is always 0. Only the bank name, the three
                // dates and the late-fee flag come from the request.
                int IsInTime = 0;
                string vFeesStateDate = AppGlobal.StrDateToDate(FeesStateDate.ToString());
                string vFeesEndDate = AppGlobal.StrDateToDate(FeesEndDate.ToString());
                string vBankBeginDate = AppGlobal.StrDateToDate(BankBeginDate.ToString());
                int IsLateFee = 0;
                if (Data.Columns.Contains("hiIsLateFee"))
                {
                    IsLateFee = AppGlobal.StrToInt(Row["hiIsLateFee"].ToString());
                }

                TWBusinRule WBRule = new TWBusinRule(Bp.ContionString_Burst_Charge_Main);

                // The bank name is trimmed. The three dates pass through AppGlobal.StrDateToDate,
                // and IsLateFee is 0 unless hiIsLateFee is given.
                WBRule.HSPR_BankFeesSearch_InsUpdate(AppGlobal.StrToInt(Bp.LoginCommID), Bp.LoginUserCode, BankName1, vBankNo, IsInTime, vFeesStateDate, vFeesEndDate, IsLateFee, vBankBeginDate);

                return "true";
            }
            catch
            {
                return "false";
            }
        }



        /// <summary>
        /// Pages through view_HSPR_BankFeesSearch_Filter, limited to the current community and
        /// user, to rows with IsNoPay 0, a positive DebtsAmount and IsLockBank 1. Optional filters
        /// narrow it further, and the final condition is stored in Bp.LoginExcelSQL. UpdateAllIsPay
        /// builds the same filter with table aliases, so a change here usually needs the matching
        /// change there.
        /// </summary>
        private string BankFeesSearchList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            int CountOut, PageCountOut;



            string hiIsSelectSQL = "";
            if (Data.Columns.Contains("hiIsSelectSQL"))
            {
                hiIsSelectSQL = Row["hiIsSelectSQL"].ToString();
            }

            string CustID = "";
            if (Data.Columns.Contains("CustID"))
            {
                CustID = Row["CustID"].ToString();
            }

            string RoomID = "";
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = Row["RoomID"].ToString();
            }

            string ParkIDs = "";
            if (Data.Columns.Contains("ParkIDs"))
            {
                ParkIDs = Row["ParkIDs"].ToString();
            }

            string CostID = "";
            if (Data.Columns.Contains("CostID"))
            {
                CostID = Row["CostID"].ToString();
            }

            string BuildSNum = "";
            if (Data.Columns.Contains("BuildSNum"))
            {
                BuildSNum = Row["BuildSNum"].ToString();
            }

            string CustTypeID = "";
            if (Data.Columns.Contains("CustTypeID"))
            {
                CustTypeID = Row["CustTypeID"].ToString();
            }

            string ChargeTypeID = "";
            if (Data.Columns.Contains("ChargeTypeID"))
            {
                ChargeTypeID = Row["ChargeTypeID"].ToString();
            }

            string IsPay = "";
            if (Data.Columns.Contains("IsPay"))
            {
                IsPay = Row["IsPay"].ToString();
            }

            string StartDate = "";
            if (Data.Columns.Contains("StartDate"))
            {
                StartDate = Row["StartDate"].ToString();
            }

            string EndDate = "";
            if (Data.Columns.Contains("EndDate"))
            {
                EndDate = Row["EndDate"].ToString();
            }

            string FeesDueDateStart = "";
            if (Data.Columns.Contains("FeesDueDateStart"))
            {
                FeesDueDateStart = Row["FeesDueDateStart"].ToString();
            }

            string FeesDueDateEnd = "";
            if (Data.Columns.Contains("FeesDueDateEnd"))
            {
                FeesDueDateEnd = Row["FeesDueDateEnd"].ToString();
            }

            // The UserCode condition limits the view to rows tied to the user who called
            // BankFeesSearchInsUpdate. Another user in the same community sees only their own
            // rows.
            string strSQL = " and CommID = " + AppGlobal.StrToInt(Bp.LoginCommID).ToString() + " and IsNoPay = 0 ";
            strSQL = strSQL + " and UserCode = '" + AppGlobal.ChkStr(Bp.LoginUserCode) + "' ";


            // AppGlobal.KeyAll is the "all" choice of the drop-downs. Both it and a blank value
            // skip the condition, here and for CustTypeID and ChargeTypeID.
            if (BuildSNum.ToString() != AppGlobal.KeyAll && BuildSNum != "")
            {
                strSQL = strSQL + " And BuildSNum = " + AppGlobal.StrToLong(BuildSNum.ToString()).ToString() + " ";
            }
            if (CustID.ToString() != "")
            {
                strSQL = strSQL + " and CustID = " + AppGlobal.StrToLong(CustID.ToString()).ToString() + " ";
            }

            if (RoomID.ToString() != "")
            {
                strSQL = strSQL + " and RoomID = " + AppGlobal.StrToLong(RoomID.ToString()).ToString() + " ";
            }




            if (ParkIDs.ToString() != "")
            {
                // ParkIDs and CostID are comma lists and become IN conditions through ToIdList,
                // which rebuilds each entry from its AppGlobal.StrToLong value.
                strSQL = strSQL + " and ParkID in(" + ToIdList(ParkIDs.ToString()) + ") ";
            }

            if (CustTypeID.ToString() != AppGlobal.KeyAll && CustTypeID != "")
            {
                strSQL = strSQL + " And CustTypeID = " + AppGlobal.StrToLong(CustTypeID.ToString()).ToString() + " ";
            }

            if (ChargeTypeID.ToString() != AppGlobal.KeyAll && ChargeTypeID != "")
            {
                strSQL = strSQL + " And ChargeTypeID = " + AppGlobal.StrToLong(ChargeTypeID.ToString()).ToString() + " ";
            }

            if (CostID.ToString() != "")
            {
                strSQL = strSQL + " and CostID in ( " + ToIdList(CostID.ToString()) + " )";
            }

            if (IsPay.ToString() != "")
            {
                // IsPay passes through AppGlobal.ChkStr and then AppGlobal.StrToInt, so the SQL
                // gets the converted number and not the raw text.
                strSQL = strSQL + " and IsPay = " + AppGlobal.StrToInt(AppGlobal.ChkStr(IsPay.ToString())).ToString() + " ";
            }

            string sqlBeginDate1 = AppGlobal.StrDateToDate(AppGlobal.ChkStr(StartDate.ToString()));
            string sqlBeginDate2 = AppGlobal.StrDateToDate(AppGlobal.ChkStr(EndDate.ToString()));
            // A day-granular range on AccountsDueDate, using the same datediff pattern as
            // BankSurrList. Either bound may be given alone.
            if (sqlBeginDate1 != "")
            {
                strSQL = strSQL + " and datediff(day,'" + AppGlobal.ChkStr(sqlBeginDate1) + "',AccountsDueDate) >= 0 ";
            }

            if (sqlBeginDate2 != "")
            {
                strSQL = strSQL + " and datediff(day,'" + AppGlobal.ChkStr(sqlBeginDate2) + "',AccountsDueDate) <= 0 ";
            }

            // The FeesDueDate range applies only when both ends are given; one end alone adds
            // nothing. BETWEEN includes both ends.
            if (FeesDueDateStart != "" && FeesDueDateEnd != "")
            {
                strSQL = strSQL + " and FeesDueDate between '" + AppGlobal.StrDateToDate(FeesDueDateStart) + "' and '" + AppGlobal.StrDateToDate(FeesDueDateEnd) + "'";
            }

            //加上银行账户的限定条件
            strSQL += " and isnull(DebtsAmount,0) > 0 and IsLockBank= 1";

            //如果选择为空，新加一个小于0的条件
            if (hiIsSelectSQL == "-1")
            {
                // This assignment replaces the whole condition instead of appending to it, so the
                // community, user and debt conditions are dropped as well. Because 1<0 is never
                // true, the page is empty either way, and Bp.LoginExcelSQL also receives " and 1<0
                // ".
                strSQL = " and 1<0 ";
            }

            // Stored after the "-1" override, so Bp.LoginExcelSQL holds exactly what the grid was
            // queried with.
            Bp.LoginExcelSQL = strSQL;

            string ViewNameFilter = "view_HSPR_BankFeesSearch_Filter";

            DataSet ResultDs = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out CountOut, out PageCountOut
                                , strSQL.ToString()
                                , Convert.ToInt32(Row["page"])
                                , Convert.ToInt32(Row["rows"].ToString())
                                , "IID", 0, ViewNameFilter, "IID");


            return JSONHelper.ToEasyUiGrid(ResultDs);
        }


        /// <summary>
        /// Rebuilds the fee-search filter and hands it, with the IsNoPay value, to
        /// HSPR_BankFeesSearch_UpdateAllIsPay. That one call changes every matching row instead of
        /// one page. Returns a bare "true" or "false".
        /// </summary>
        private string UpdateAllIsPay(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            try
            {
                string hiIsSelectSQL = "";
                if (Data.Columns.Contains("hiIsSelectSQL"))
                {
                    hiIsSelectSQL = Row["hiIsSelectSQL"].ToString();
                }

                string CustID = "";
                if (Data.Columns.Contains("CustID"))
                {
                    CustID = Row["CustID"].ToString();
                }

                string RoomID = "";
                if (Data.Columns.Contains("RoomID"))
                {
                    RoomID = Row["RoomID"].ToString();
                }

                string CostID = "";
                if (Data.Columns.Contains("CostID"))
                {
                    CostID = Row["CostID"].ToString();
                }

                string BuildSNum = "";
                if (Data.Columns.Contains("BuildSNum"))
                {
                    BuildSNum = Row["BuildSNum"].ToString();
                }

                string CustTypeID = "";
                if (Data.Columns.Contains("CustTypeID"))
                {
                    CustTypeID = Row["CustTypeID"].ToString();
                }

                string ChargeTypeID = "";
                if (Data.Columns.Contains("ChargeTypeID"))
                {
                    ChargeTypeID = Row["ChargeTypeID"].ToString();
                }

                string IsPay = "";
                if (Data.Columns.Contains("IsPay"))
                {
                    IsPay = Row["IsPay"].ToString();
                }

                string StartDate = "";
                if (Data.Columns.Contains("StartDate"))
                {
                    StartDate = Row["StartDate"].ToString();
                }

                string EndDate = "";
                if (Data.Columns.Contains("EndDate"))
                {
                    EndDate = Row["EndDate"].ToString();
                }

                // The aliases a, d, e and m refer to tables in the query built by
                // HSPR_BankFeesSearch_UpdateAllIsPay. Fee-row fields use a, CustTypeID uses d,
                // BuildSNum and ChargeTypeID use e, and the due dates and debt use m. A column
                // moved to another alias has to match that query.
                string strSQL = " and a.CommID = " + AppGlobal.StrToInt(Bp.LoginCommID).ToString() + " and IsNoPay = 0 ";
                strSQL = strSQL + " and a.UserCode = '" + AppGlobal.ChkStr(Bp.LoginUserCode) + "' ";

                if (BuildSNum.ToString() != "")
                {
                    if (BuildSNum.ToString() != AppGlobal.KeyAll)
                    {
                        strSQL = strSQL + " And e.BuildSNum = " + AppGlobal.StrToLong(BuildSNum.ToString()).ToString() + " ";
                    }
                }
                if (CustID.ToString() != "")
                {
                    strSQL = strSQL + " and a.CustID = " + AppGlobal.StrToLong(CustID.ToString()).ToString() + " ";
                }

                if (RoomID.ToString() != "")
                {
                    strSQL = strSQL + " and a.RoomID = " + AppGlobal.StrToLong(RoomID.ToString()).ToString() + " ";
                }

                if (Data.Columns.Contains("ParkIDs") && Row["ParkIDs"].ToString() != "")
                {
                    strSQL = strSQL + " and a.ParkID in(" + ToIdList(Row["ParkIDs"].ToString()) + ") ";
                }

                if (CustTypeID.ToString() != "")
                {
                    if (CustTypeID.ToString() != AppGlobal.KeyAll)
                    {
                        strSQL = strSQL + " And d.CustTypeID = " + AppGlobal.StrToLong(CustTypeID.ToString()).ToString() + " ";
                    }
                }
                if (ChargeTypeID.ToString() != "")
                {
                    if (ChargeTypeID.ToString() != AppGlobal.KeyAll)
                    {
                        strSQL = strSQL + " And e.ChargeTypeID = " + AppGlobal.StrToLong(ChargeTypeID.ToString()).ToString() + " ";
                    }
                }
                if (CostID.ToString() != "")
                {
                    strSQL = strSQL + " and a.CostID in (" + ToIdList(CostID.ToString()) + ") ";
                }

                string sqlBeginDate1 = AppGlobal.StrDateToDate(StartDate.ToString());
                string sqlBeginDate2 = AppGlobal.StrDateToDate(EndDate.ToString());
                if (sqlBeginDate1 != "")
                {
                    strSQL = strSQL + " and datediff(day,'" + AppGlobal.ChkStr(sqlBeginDate1) + "',m.AccountsDueDate) >= 0 ";
                }

                if (sqlBeginDate2 != "")
                {
                    strSQL = strSQL + " and datediff(day,'" + AppGlobal.ChkStr(sqlBeginDate2) + "',m.AccountsDueDate) <= 0 ";
                }

                if (Data.Columns.Contains("FeesDueDateStart") && Data.Columns.Contains("FeesDueDateEnd") && Row["FeesDueDateStart"].ToString() != "" && Row["FeesDueDateEnd"].ToString() != "")
                {
                    strSQL = strSQL + " and m.FeesDueDate between '" + AppGlobal.StrDateToDate(Row["FeesDueDateStart"].ToString()) + "' and '" + AppGlobal.StrDateToDate(Row["FeesDueDateEnd"].ToString()) + "'";
                }

                // Unlike BankFeesSearchList, the debt and lock conditions come before the IsPay
                // clause. Since all clauses are joined with AND, the order does not change which
                // rows match.
                strSQL += " and isnull(m.DebtsAmount,0) > 0 and IsLockBank= 1";

                if (IsPay.ToString() != "")
                {
                    strSQL = strSQL + " and a.IsPay = " + AppGlobal.StrToInt(AppGlobal.ChkStr(IsPay.ToString())).ToString() + " ";
                }

                // This value is what the rule method applies to the matching rows. It defaults to
                // 0 when the request has no IsNoPay column.
                int IsNoPay = 0;
                if (Data.Columns.Contains("IsNoPay"))
                {
                    IsNoPay = AppGlobal.StrToInt(Row["IsNoPay"].ToString());
                }
                //如果选择为空，新加一个小于0的条件
                if (hiIsSelectSQL == "-1")
                {
                    // Unlike BankFeesSearchList, this appends " and 1<0 " to the existing filter.
                    // The result is the same: no row can match, so the update touches nothing.
                    strSQL += " and 1<0 ";
                }
                TWBusinRule WBRule = new TWBusinRule(Bp.LoginSQLConnStr);
                // Runs against Bp.LoginSQLConnStr, while BankFeesSearchList reads through the
                // charge read connection.
                WBRule.HSPR_BankFeesSearch_UpdateAllIsPay(strSQL, IsNoPay);
     
                return "true";
            }
            catch
            {
                return "false";
            }
        }

        /// <summary>
        /// Turns a comma list into a clean list for an SQL IN clause. Blank or whitespace-only
        /// entries are dropped, and each remaining entry is trimmed and replaced by the text of its
        /// AppGlobal.StrToLong value. For example, "3, ,7," splits into "3", " ", "7" and "", and
        /// becomes "3,7", provided StrToLong returns 3 and 7.
        /// </summary>
        private static string ToIdList(string Ids)
        {
            return string.Join(",", Ids.Split(',')
                .Where(s => s.Trim() != "")
                .Select(s => AppGlobal.StrToLong(s.Trim()).ToString()));
        }

        /// <summary>
        /// Applies the IsNoPay value to each fee row whose IID is listed in AllData, one
        /// HSPR_BankFeesSearch_UpdateIsPay call per row. Unlike BankNoPayDelete, an IID of 0 is not
        /// skipped.
        /// </summary>
        private string UpdateIsPay(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            string AllData = "";
            if (Data.Columns.Contains("AllData"))
            {
                AllData = Row["AllData"].ToString();
            }

            int IsNoPay = 0;
            if (Data.Columns.Contains("IsNoPay"))
            {
                IsNoPay = AppGlobal.StrToInt(Row["IsNoPay"].ToString());
            }

            // An empty table counts as success, so "true" comes back from the else branch with
            // nothing changed. A failure partway through returns "false", and the earlier rows
            // keep their new value.
            DataTable dtData = JSONHelper.JsonToDataTable(AllData);
            if (dtData.Rows.Count > 0)
            {
                try
                {

                    foreach (DataRow item in dtData.Rows)
                    {

                        long IID = AppGlobal.StrToLong(item["IID"].ToString());
                        TWBusinRule WBRule = new TWBusinRule(Bp.LoginSQLConnStr);
                        WBRule.HSPR_BankFeesSearch_UpdateIsPay(IID, IsNoPay);



                    }
                    return "true";
                }
                catch
                {
                    return "false";
                }
            }
            else
            {

                return "true";
            }
        }

        /// <summary>
        /// Pages through view_HSPR_BankRecordBatch_Filter for one SurrID in the community, ordered
        /// by IID. An optional IsSucc filter narrows it, and the list is read through the charge
        /// read connection.
        /// </summary>
        private string BankRecordBatchList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            int CountOut, PageCountOut;

            string SurrID = "";
            if (Data.Columns.Contains("SurrID"))
            {
                SurrID = Row["SurrID"].ToString();
            }

            string IsSucc = "";
            if (Data.Columns.Contains("IsSucc"))
            {
                IsSucc = Row["IsSucc"].ToString();
            }

            string strSQL = " and CommID = " + AppGlobal.StrToInt(Bp.LoginCommID).ToString() + " ";
            strSQL = strSQL + " and SurrID = " + AppGlobal.StrToLong(SurrID.ToString()).ToString() + " ";

            if (IsSucc != "")
            {
                // isnull(IsSucc,0) puts rows with no result in the same group as IsSucc 0, so
                // asking for 0 returns both.
                strSQL = strSQL + " and isnull(IsSucc,0) = " + AppGlobal.StrToInt(IsSucc.ToString()).ToString() + " ";
            }

     

            string ViewNameFilter = "view_HSPR_BankRecordBatch_Filter";

            DataSet ResultDs = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Read, out CountOut, out PageCountOut
                                , strSQL.ToString()
                                , Convert.ToInt32(Row["page"])
                                , Convert.ToInt32(Row["rows"].ToString())
                                , "IID", 0, ViewNameFilter, "IID");


            return JSONHelper.ToEasyUiGrid(ResultDs);
        }

        /// <summary>
        /// Pages through view_HSPR_BankRecordDetail_Filter by SurrID, optionally narrowed by
        /// customer and exact bank values. Unlike the other lists, no CommID condition is added.
        /// </summary>
        private string BankRecordDetailList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            int CountOut, PageCountOut;
            string SurrID = "";
            if (Data.Columns.Contains("SurrID"))
            {
                SurrID = Row["SurrID"].ToString();
            }

            string CustID = "";
            if (Data.Columns.Contains("CustID"))
            {
                CustID = Row["CustID"].ToString();
            }

            string BankAccount = "";
            if (Data.Columns.Contains("BankAccount"))
            {
                BankAccount = Row["BankAccount"].ToString();
            }

            string BankIDs = "";
            if (Data.Columns.Contains("BankIDs"))
            {
                BankIDs = Row["BankIDs"].ToString();
            }

            long longSurrID = AppGlobal.StrToLong(SurrID.ToString());
            long longCustID = AppGlobal.StrToLong(CustID.ToString());
           
            string strSQL = " ";
            // The SurrID condition is always added. A missing SurrID still filters on whatever
            // AppGlobal.StrToLong returns for "".
            strSQL = strSQL + " and SurrID = " + longSurrID.ToString();

            if (longCustID > 0)
            {
                strSQL = strSQL + " and CustID = " + longCustID.ToString();
            }

            if (BankAccount != "")
            {
                // BankAccount and BankIDs use exact equality here, while the customer lists use a
                // contains-style LIKE on the same kinds of fields.
                strSQL = strSQL + " and BankAccount = '" + AppGlobal.ChkStr(BankAccount) + "' ";
            }

            if (BankIDs != "")
            {
                strSQL = strSQL + " and BankIDs = '" + AppGlobal.ChkStr(BankIDs) + "' ";
            }

            string ViewNameFilter = "view_HSPR_BankRecordDetail_Filter";

            DataSet ResultDs = BaseGetData.GetList(Bp.LoginSQLConnStr, out CountOut, out PageCountOut
                                , strSQL.ToString()
                                , Convert.ToInt32(Row["page"])
                                , Convert.ToInt32(Row["rows"].ToString())
                                , "IID", 0, ViewNameFilter, "IID");


            return JSONHelper.ToEasyUiGrid(ResultDs);
        
            
        }
    }
}
