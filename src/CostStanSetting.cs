/*
 * Handles requests for customer charge-standard records: it reads the first row of the incoming
 * table, picks an action by OpType and returns a result string. Most actions insert, update,
 * delete, audit or cancel records, or set a calculation begin date, through TWBusinRule. The
 * others build SQL condition fragments for paged grid queries. The search and corpsearch actions
 * save their filter in Bp.LoginExcelSQL, and the allaudit and SetBatchBegindate actions later
 * reuse it, so one of the searches must run first in the same session. The bulk paths go through
 * AddMoreCustStan and BatchSetting, and each insert is made by SaveStanSetting.
 */
using System;
using System.Data.SqlClient;
using System.Data;
using BusinessRule;
using DBComTables.System;
using Libraries.核心;
using DBComTables.Charges;
using System.Text;

namespace Libraries
{
    /// <summary>
    /// All request state comes from the DataTable argument and from the inherited Bp login context
    /// (community, corporation, organ code and connection strings), so each call stands alone
    /// except for the shared Bp.LoginExcelSQL filter.
    /// </summary>
    public class CostStanSetting : PubInfo
    {
        /// <summary>
        /// Returns "true" or "false" for addone, update and the begin-date actions. Returns
        /// "true|message" or "false|message" for the delete, audit and bulk actions, and grid JSON
        /// for the searches. An OpType that no case matches returns an empty string.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string result = "";
            EasyUiTree entree = new EasyUiTree();
            DataSet ds = new DataSet();
            string tableName;
            // Data must hold at least one row, because every value is read from row 0. Any further
            // rows are ignored here.
            DataRow myRow = Data.Rows[0];
            System.Text.StringBuilder sbSQL = new System.Text.StringBuilder();
            int iTotal, iPage;
            string sCustID = "";
            string sRoomID = "";
            string sCostID = "";
            string sHandID = "";
            string sCustName = "";
            string sRoomSign = "";
            string sIID = "";
            // Each input column is optional. A missing column leaves its variable as an empty
            // string, and the cases below treat an empty string as "no filter".
            if (Data.Columns.Contains("IID"))
            {
                sIID = myRow["IID"].ToString();
            }
            if (Data.Columns.Contains("CustID"))
            {
                sCustID = myRow["CustID"].ToString();
            }
            if (Data.Columns.Contains("RoomID"))
            {
                sRoomID = myRow["RoomID"].ToString();
            }
            if (Data.Columns.Contains("CostID"))
            {
                sCostID = myRow["CostID"].ToString();
            }
            if (Data.Columns.Contains("HandID"))
            {
                sHandID = myRow["HandID"].ToString();
            }
            if (Data.Columns.Contains("CustName"))
            {
                sCustName = myRow["CustName"].ToString();
            }
            if (Data.Columns.Contains("RoomSign"))
            {
                sRoomSign = myRow["RoomSign"].ToString();
            }
            string sBuildSNum = "";
            if (Data.Columns.Contains("BuildSNum"))
            {
                sBuildSNum = myRow["BuildSNum"].ToString();
            }

            string hiIsSQLData = "";
            if (Data.Columns.Contains("hiIsSQLData"))
            {
                hiIsSQLData = myRow["hiIsSQLData"].ToString();
            }

            string strCommIDs = "";//云统计租户
            if (Data.Columns.Contains("CommIDs"))
            {
                strCommIDs = myRow["CommIDs"].ToString();
            }
            string strCorpCostIDs = "";//云统计计费项目
            if (Data.Columns.Contains("CorpCostIDs"))
            {
                strCorpCostIDs = myRow["CorpCostIDs"].ToString();
            }
            // For corpsearch, audit, cancel and allaudit this value is passed through StrToInt,
            // and a result greater than 0 selects a per-community connection string. Otherwise
            // strDataConnStr stays empty.
            string strCommID = strCommIDs;//云统计租户
            string strDataConnStr = "";
            TbHSPRCostStanSetting model = new TbHSPRCostStanSetting();
            // The model's fields are mapped from the same request row. CommID is then overwritten
            // with the logged-in community, so a CommID column in the request never reaches the
            // insert, update or filter calls that use this model.
            model = BaseModel<TbHSPRCostStanSetting>.ToModel(myRow);
            model.CommID = AppGlobal.StrToLong(Bp.LoginCommID);
            switch (OpType)
            {
                #region 批量设置计费标准
                case "BatchSetting":
                    result = BatchSetting(Data);
                    break;
                #endregion

                #region 添加权责
                case "addone":
                    try
                    {
                        // The model is passed by ref, so the insert can write values back into it
                        // before RoomID is read on the next call.
                        TWBusinRule burst_Charge = new TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                        burst_Charge.HSPR_CostStanSetting_Base_Insert(ref model);
                        //更新房产表的计费标准字段
                        TWBusinRule busRule_Charge = new TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                        // Runs after the insert so that the room's charge-standard field is
                        // refreshed from the newly saved record. If either call throws, the catch
                        // returns "false", but a completed insert is not undone.
                        busRule_Charge.HSPR_CustomerMeter_StanUpdate(AppGlobal.StrToInt(Bp.LoginCommID), AppGlobal.StrToLong(model.RoomID.ToString()));

                        result = "true";
                    }
                    catch (Exception e)
                    {
                        result = "false";
                    }
                    break;
                #endregion

                #region 修改
                case "update":
                    try
                    {
                        TWBusinRule burst_Charge = new TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                        // Same two-step sequence as addone: the update is saved first, then the
                        // room's standard field is refreshed for model.RoomID under the login
                        // community.
                        burst_Charge.HSPR_CostStanSetting_Base_Update(ref model);
                        //更新房产表的计费标准字段
                        TWBusinRule busRule_Charge = new TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                        busRule_Charge.HSPR_CustomerMeter_StanUpdate(AppGlobal.StrToInt(Bp.LoginCommID), AppGlobal.StrToLong(model.RoomID.ToString()));

                        result = "true";
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;
                #endregion

                #region 批量录入权责
                case "addmore":

                    result = AddMoreCustStan(Data);

                    break;
                #endregion

                #region 设置计费起始日期
                case "SetCalcBegindate":
                    try
                    {
                        string sCostID2 = "";//费用项目
                        string sStanID2 = "";//设置标准名称
                        string sCostIDs = "";//费用项目
                        string sCalcBeginDate = "";
                        // Every condition below is appended to this community restriction. The
                        // combined fragment then goes into model.SQLEx, which
                        // HSPR_CostStanSetting_Base_Filter uses to pick the rows.
                        string strConStr = " and CommID='" + Bp.LoginCommID + "' ";
                        if (Data.Columns.Contains("CostID2"))
                        {
                            sCostID2 = myRow["CostID2"].ToString();
                        }
                        if (Data.Columns.Contains("StanID2"))
                        {
                            sStanID2 = myRow["StanID2"].ToString();
                        }
                        if (Data.Columns.Contains("IID"))
                        {
                            // The IID column is read here as the row identifier to match, and it
                            // becomes an IID condition below, not a CostID condition.
                            sCostIDs = myRow["IID"].ToString();
                        }
                        if (Data.Columns.Contains("CalcBeginDate"))
                        {
                            sCalcBeginDate = myRow["CalcBeginDate"].ToString();
                        }
                        if (sCostID2 != "")
                        {
                            // Each ID goes through StrToLong before it is concatenated, so only
                            // its numeric result enters the SQL text, wrapped in quotes.
                            strConStr = strConStr + " and CostID = '" + AppGlobal.StrToLong(sCostID2) + "'";
                        }
                        if (sStanID2 != "")
                        {
                            strConStr = strConStr + " and StanID = '" + AppGlobal.StrToLong(sStanID2) + "'";
                        }
                        if (sCostIDs != "")
                        {
                            strConStr = strConStr + " and IID = '" + AppGlobal.StrToLong(sCostIDs) + "'";

                        }
                        //根据区域进行设置
                        if (Data.Columns.Contains("RegionSNum"))
                        {
                            // A RegionSNum of "0" is treated like an empty one and adds no region
                            // condition.
                            if (myRow["RegionSNum"].ToString() != "" && myRow["RegionSNum"].ToString() != "0")
                            {
                                strConStr = strConStr + " AND RegionSNum = " + AppGlobal.StrToLong(myRow["RegionSNum"].ToString());
                            }
                        }

                        // Without a begin date nothing is filtered or updated, and result stays an
                        // empty string instead of "true" or "false".
                        if (sCalcBeginDate != "")
                        {
                            model.SQLEx = strConStr;
                            // Each matched record is updated one by one with its own community,
                            // customer, room, standard and hand IDs. A record whose CommID or
                            // StanID converts to 0 is skipped, and result still becomes "true".
                            DataTable costStanlist = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_CostStanSetting_Base_Filter(ref model);
                            foreach (DataRow entity in costStanlist.Rows)
                            {
                                int Comm = AppGlobal.StrToInt(entity["CommID"].ToString());
                                long CustID = AppGlobal.StrToLong(entity["CustID"].ToString());
                                long RoomID = AppGlobal.StrToLong(entity["RoomID"].ToString());
                                long StanID = AppGlobal.StrToLong(entity["StanID"].ToString());
                                long HandID = AppGlobal.StrToLong(entity["HandID"].ToString());
                                if (Comm != 0 && StanID != 0)
                                {
                                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_CostStanSetting_UpdateCalcBeginDate(Comm, CustID, RoomID, StanID, HandID, sCalcBeginDate);
                                }
                            }
                            result = "true";
                            costStanlist.Dispose();
                        }
                    }

                    catch
                    {
                        result = "false";
                    }
                    break;
                #endregion

                #region 批量设置计费起始日期
                case "SetBatchBegindate":
                    try
                    {
                        string sCalcBeginDate = "";
                        if (Data.Columns.Contains("CalcBeginDate"))
                        {
                            sCalcBeginDate = myRow["CalcBeginDate"].ToString();
                        }
                        if (sCalcBeginDate != "")
                        {
                            //客户收费标准导出已选择筛选SQL
                            if (!string.IsNullOrEmpty(Bp.LoginExcelSQL))
                            {
                                // Reuses the filter saved by the last search or corpsearch, so the
                                // batch covers the rows the user last filtered. If no filter was
                                // saved, SQLEx keeps whatever value the model received from the
                                // request row.
                                model.SQLEx = Bp.LoginExcelSQL;
                            }
                            //费用项目
                            if (Data.Columns.Contains("StanID2") && myRow["StanID2"].ToString() != "")
                            {
                                // The standard restriction is appended after the saved filter, so
                                // it narrows that filter instead of replacing it.
                                model.SQLEx = model.SQLEx + " AND StanID=" + AppGlobal.StrToLong(myRow["StanID2"].ToString());
                            }

                            // As in SetCalcBegindate, each matched record with nonzero CommID and
                            // StanID receives the same begin date. An empty CalcBeginDate leaves
                            // result as an empty string.
                            DataTable costStanlist = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_CostStanSetting_Base_Filter(ref model);
                            foreach (DataRow entity in costStanlist.Rows)
                            {
                                int Comm = AppGlobal.StrToInt(entity["CommID"].ToString());
                                long CustID = AppGlobal.StrToLong(entity["CustID"].ToString());
                                long RoomID = AppGlobal.StrToLong(entity["RoomID"].ToString());
                                long StanID = AppGlobal.StrToLong(entity["StanID"].ToString());
                                long HandID = AppGlobal.StrToLong(entity["HandID"].ToString());
                                if (Comm != 0 && StanID != 0)
                                {
                                    new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_CostStanSetting_UpdateCalcBeginDate(Comm, CustID, RoomID, StanID, HandID, sCalcBeginDate);
                                }
                            }
                            result = "true";
                            costStanlist.Dispose();
                        }
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;
                #endregion

                case "search":
                    #region 查询公司客户收费标准
                    tableName = "view_HSPR_CostStanSetting_Filter";
                    // Each condition starts with " and"/" And", so the fragment is ready to follow
                    // an existing WHERE clause in GetList. Deleted rows and rows from other
                    // communities are always excluded.
                    sbSQL.Append("  and IsDelete = 0 and CommID = " + Bp.LoginCommID + " ");
                    if (AppGlobal.StrToLong(sCostID.ToString()) != 0)
                    {
                        sbSQL.Append(" And CostID = " + sCostID.ToString() + " ");
                    }
                    // An exact CustID that converts to nonzero takes precedence, and CustName is
                    // used for a LIKE match only when no such ID is given. RoomID and RoomSign
                    // below follow the same rule.
                    if (AppGlobal.StrToLong(sCustID.ToString()) != 0)
                    {
                        sbSQL.Append(" And CustID = " + sCustID.ToString() + " ");
                    }
                    else
                    {
                        if (sCustName != "")
                        {
                            // The name goes through AppGlobal.ToWildcard and then has its single
                            // quotes doubled before it is placed inside '%...%'.
                            sbSQL.Append(" And CustName like '%" + AppGlobal.ToWildcard(sCustName).Replace("'", "''") + "%' ");
                        }
                    }
                    if (AppGlobal.StrToLong(sRoomID.ToString()) != 0)
                    {
                        sbSQL.Append(" And RoomID = " + sRoomID.ToString() + " ");
                    }
                    else
                    {
                        if (sRoomSign != "")
                        {
                            sbSQL.Append(" And RoomSign like '%" + AppGlobal.ToWildcard(sRoomSign).Replace("'", "''") + "%' ");
                        }
                    }
                    if (sBuildSNum != "")
                    {
                        sbSQL.Append(" And BuildSNum  = '" + ToSqlText(sBuildSNum) + "' ");
                    }
                    //根据区域进行查询
                    if (Data.Columns.Contains("RegionSNum"))
                    {
                        if (myRow["RegionSNum"].ToString() != "" && myRow["RegionSNum"].ToString() != "0")
                        {
                            sbSQL.Append(" And RegionSNum  = " + AppGlobal.StrToLong(myRow["RegionSNum"].ToString()) + " ");
                        }
                    }
                    //客户收费标准导出已选择筛选SQL
                    Bp.LoginExcelSQL = sbSQL.ToString();
                    // The condition string has just been saved to Bp.LoginExcelSQL for the later
                    // batch actions. GetList then pages the view by the request's page and rows
                    // values, sorts by CustID, RoomID and StanSign, and uses IID as the key. The
                    // page and rows columns must be present, or Convert throws.
                    ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out iTotal, out iPage, sbSQL.ToString(), Convert.ToInt32(myRow["page"]), Convert.ToInt32(myRow["rows"].ToString()), "CustID,RoomID,StanSign", 0, tableName, "IID");
                    result = JSONHelper.ToEasyUiGrid(ds);
                    #endregion
                    break;

                #region 提供添加的时候关联客户查询
                case "Custsearch":
                    sbSQL.Append("  and IsDelete = 0 and CommID = " + Bp.LoginCommID + " ");
                    if (sBuildSNum != "")
                    {
                        sbSQL.Append(" and BuildSNum  = '" + ToSqlText(sBuildSNum) + "' ");
                    }
                    if (sCostID != "")
                    {
                        // sCostID may be a comma-separated list here. ToIdList keeps only its
                        // numeric entries, and an input with no valid number becomes "in( 0 )".
                        sbSQL.Append(" And CostID in( " + ToIdList(sCostID) + " ) ");
                    }
                    if (AppGlobal.StrToLong(sCustID.ToString()) != 0)
                    {
                        sbSQL.Append(" And CustID = " + sCustID.ToString() + " ");
                    }
                    else
                    {
                        if (sCustName != "")
                        {
                            sbSQL.Append(" And CustName like '%" + AppGlobal.ToWildcard(sCustName).Replace("'", "''") + "%' ");
                        }
                    }
                    if (AppGlobal.StrToLong(sRoomID.ToString()) != 0)
                    {
                        sbSQL.Append(" And RoomID = " + sRoomID.ToString() + " ");
                    }
                    else
                    {
                        if (sRoomSign != "")
                        {
                            sbSQL.Append(" And RoomSign like '%" + AppGlobal.ToWildcard(sRoomSign).Replace("'", "''") + "%' ");
                        }
                    }
                    // HandID adds a condition only when it converts to a nonzero number, and it
                    // has no text fallback.
                    if (AppGlobal.StrToLong(sHandID.ToString()) != 0)
                    {
                        sbSQL.Append(" And HandID = " + sHandID.ToString() + " ");
                    }
                    TbHSPRCostStanSetting CostStanSettingInfo = new TbHSPRCostStanSetting();

                    // The check is on the raw strings, not on their numeric values. When both are
                    // empty, " and 1<0" makes the filter return no rows, so the lookup never lists
                    // the whole community.
                    if (sCustID != "" || sRoomID != "")
                    {
                        CostStanSettingInfo.SQLEx = sbSQL.ToString();
                    }
                    else
                    {
                        CostStanSettingInfo.SQLEx = " and 1<0"; ;
                    }
                    DataTable dtlist = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_CostStanSetting_Base_Filter(ref CostStanSettingInfo);
                    // The row count passed to the grid JSON is the length of the unpaged result,
                    // because this filter call has no paging.
                    result = JSONHelper.DataTableToEasyUiJson(dtlist.Rows.Count, dtlist);
                    break;
                #endregion

                #region 删除
                case "delete":
                    // AllData is a JSON array of the selected grid rows, and each row must carry
                    // an IID column.
                    DataTable DeleteAllData = JSONHelper.JsonToDataTable(myRow["AllData"].ToString());
                    if (DeleteAllData.Rows.Count > 0)
                    {
                        try
                        {
                            if (DeleteAllData.Rows.Count > 0)
                            {
                                bool bequeal = true;
                                foreach (DataRow item in DeleteAllData.Rows)
                                {
                                    // Each IID is looked up again before deleting, so a record
                                    // that has already disappeared is reported instead of being
                                    // deleted twice.
                                    model.SQLEx = " And IID = " + AppGlobal.StrToLong(item["IID"].ToString());
                                    DataTable dtStan = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_CostStanSetting_Base_Filter(ref model);
                                    if (dtStan.Rows.Count > 0)
                                    {
                                        // A record with a nonzero HandID is refused, and the loop
                                        // stops at that point. Records earlier in the list have
                                        // already been deleted and stay deleted, while the message
                                        // reports failure.
                                        if (AppGlobal.StrToLong(dtStan.Rows[0]["HandID"].ToString()) != 0)
                                        {
                                            result = "false|删除失败,已办理车位,不能删除标准!";
                                            bequeal = false;
                                            break;
                                        }
                                        bequeal = true;
                                        // The delete happens first and the log entry, which names
                                        // the customer from the looked-up row, is written after
                                        // it. If an exception is raised, the catch replaces any
                                        // earlier message with a generic failure.
                                        new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_CostStanSetting_Base_Delete(AppGlobal.StrToLong(item["IID"].ToString()));
                                        Bp.WriteLog("客户标准设置", "删除　" + dtStan.Rows[0]["CustName"].ToString() + "　客户收费标准信息", "");
                                    }
                                    else
                                    {
                                        bequeal = false;
                                        result = "false|删除失败,标准已删除!";
                                        break;
                                    }
                                }
                                // bequeal is true only when the loop ran to the end without a
                                // break. A list in which every record is deletable therefore ends
                                // with the success message.
                                if (bequeal)
                                {
                                    result = "true|删除成功";
                                }
                            }
                        }
                        catch
                        {
                            result = "false|删除失败!";
                        }
                    }
                    else
                    {
                        result = "false|没有要删除的数据!";
                    }
                    break;
                #endregion

                #region 公司客户收费查询
                case "corpsearch":
                    // An empty hiIsSQLData returns an empty grid without querying anything.
                    if (string.IsNullOrEmpty(hiIsSQLData))//检测是否租户设置有数据
                    {
                        result = JSONHelper.ToEasyUiGrid(new DataSet());
                    }
                    else
                    {
                        if (!string.IsNullOrEmpty(strCommIDs))//检测是否传入租户
                        {
                            // An explicit CommIDs list takes priority. It is reduced to numeric
                            // IDs, so "3,'7',x" becomes "in (3,7)".
                            sbSQL.Append(" And CommID in (" + ToIdList(strCommIDs) + ")");
                        }
                        else
                        {
                            // With no explicit communities, a user whose organ code is not "01"
                            // and who is logged in with CommID "0" is limited to communities of
                            // their own organ code. This condition is added only when the CommIDs
                            // column exists and is empty.
                            if (Bp.LoginOrganCode != "01" && Bp.LoginCommID == "0" && (Data.Columns.Contains("CommIDs") && myRow["CommIDs"].ToString() == ""))//检测是否明显分良员大区条件条条件
                            {
                                sbSQL.Append(" and CommID in (select CommID from Tb_HSPR_Community where OrganCode='" + Bp.LoginOrganCode + "')");
                            }
                        }

                        if (!string.IsNullOrEmpty(strCorpCostIDs))//检测是否传入公司标准ID
                        {
                            sbSQL.Append(" And CorpCostID in(" + ToIdList(strCorpCostIDs) + ") ");
                        }
                        if (AppGlobal.StrToLong(sCustID.ToString()) != 0)
                        {
                            sbSQL.Append(" And CustID = " + sCustID.ToString() + " ");
                        }
                        else
                        {
                            if (sCustName != "")
                            {
                                sbSQL.Append(" And CustName like '%" + AppGlobal.ToWildcard(sCustName).Replace("'", "''") + "%' ");
                            }
                        }
                        if (AppGlobal.StrToLong(sRoomID.ToString()) != 0)
                        {
                            sbSQL.Append(" And RoomID = " + sRoomID.ToString() + " ");
                        }
                        else
                        {
                            if (sRoomSign != "")
                            {
                                sbSQL.Append(" And RoomSign like '%" + AppGlobal.ToWildcard(sRoomSign).Replace("'", "''") + "%' ");
                            }
                        }
                        if (sBuildSNum != "")
                        {
                            sbSQL.Append(" And BuildSNum  = '" + ToSqlText(sBuildSNum) + "' ");
                        }

                        //根据区域进行查询
                        if (Data.Columns.Contains("RegionSNum"))
                        {
                            if (myRow["RegionSNum"].ToString() != "" && myRow["RegionSNum"].ToString() != "0")
                            {
                                sbSQL.Append(" And RegionSNum  = " + AppGlobal.StrToLong(myRow["RegionSNum"].ToString()) + " ");
                            }
                        }
                        //审批查询筛选
                        if (Data.Columns.Contains("AuditState"))
                        {
                            if (myRow["AuditState"].ToString() != "")
                            {
                                // AuditState is compared as quoted text, with its single quotes
                                // doubled by ToSqlText.
                                sbSQL.Append(" And AuditState  = '" + ToSqlText(myRow["AuditState"].ToString()) + "' ");
                            }
                        }

                        tableName = "view_HSPR_CostStanSetting_Filter";
                        //客户收费标准导出已选择筛选SQL
                        Bp.LoginExcelSQL = sbSQL.ToString();
                        if (AppGlobal.StrToInt(strCommID) > 0)
                        {
                            try
                            {
                                // The per-community connection string is looked up only when
                                // strCommID converts to a positive number. An exception from the
                                // lookup is caught and strDataConnStr stays empty, so the GetList
                                // call below runs with an empty connection string.
                                strDataConnStr = 核心.Burst.GetCommBurstConnectonStr(strCommID, Bp.LoginCorpID);
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                        // Unlike search, this query uses the connection chosen above instead of
                        // Bp.ContionString_Burst_Charge_Main, with the same paging, sort and key
                        // columns.
                        ds = BaseGetData.GetList(strDataConnStr, out iTotal, out iPage, sbSQL.ToString(), Convert.ToInt32(myRow["page"]), Convert.ToInt32(myRow["rows"].ToString()), "CustID,RoomID,StanSign", 0, tableName, "IID");
                        result = JSONHelper.ToEasyUiGrid(ds);
                    }
                    break;
                #endregion

                #region 审批
                case "audit":
                    // The same AllData JSON format as delete, except that each row also needs an
                    // AuditState column.
                    DataTable AuditAllData = JSONHelper.JsonToDataTable(myRow["AllData"].ToString());
                    if (AuditAllData.Rows.Count > 0)
                    {
                        bool bequeal = true;
                        //筛选数据所属租户的链接字符串
                        if (AppGlobal.StrToInt(strCommID) > 0)
                        {
                            try
                            {
                                // Resolved once before the loop, so every selected record is
                                // audited through the same community connection.
                                strDataConnStr = 核心.Burst.GetCommBurstConnectonStr(strCommID, Bp.LoginCorpID);
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                        foreach (DataRow item in AuditAllData.Rows)
                        {
                            // The loop stops at the first record already marked as audited ("是").
                            // Records before it have already been audited and stay audited.
                            if (item["AuditState"].ToString() == "是")
                            {
                                result = "false|包含已审核标准，请重新选择未审核标准!";
                                bequeal = false;
                                break;
                            }
                            else
                            {
                                bequeal = true;
                                // Each selected record is audited by its IID on the connection
                                // chosen above. No exception is caught here, so a failing call
                                // propagates to the caller of Operate.
                                new TWBusinRule(strDataConnStr).HSPR_CostStanSetting_Base_Audit(AppGlobal.StrToLong(item["IID"].ToString()));
                            }

                        }
                        if (bequeal)
                        {
                            result = "true|操作成功";
                        }
                    }
                    else
                    {
                        result = "false|没有要审核的数据!";
                    }
                    break;
                #endregion

                #region 取消审核
                case "cancel":
                    DataTable CancelAllData = JSONHelper.JsonToDataTable(myRow["AllData"].ToString());
                    if (CancelAllData.Rows.Count > 0)
                    {
                        bool bequeal = true;
                        //筛选数据所属租户的链接字符串
                        if (AppGlobal.StrToInt(strCommID) > 0)
                        {
                            try
                            {
                                strDataConnStr = 核心.Burst.GetCommBurstConnectonStr(strCommID, Bp.LoginCorpID);
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                        foreach (DataRow item in CancelAllData.Rows)
                        {
                            // The reverse check of audit: the loop stops at the first record still
                            // marked as unaudited ("否"), and records before it stay cancelled.
                            if (item["AuditState"].ToString() == "否")
                            {
                                result = "false|费用是未审核请从新选择已审核费用进行取消!";
                                bequeal = false;
                                break;
                            }
                            else
                            {
                                bequeal = true;
                                new TWBusinRule(strDataConnStr).HSPR_CostStanSetting_Base_Cancel(AppGlobal.StrToLong(item["IID"].ToString()));
                            }
                        }
                        if (bequeal)
                        {
                            result = "true|操作成功";
                        }
                    }
                    else
                    {
                        result = "false|没有要取消审核的数据!";
                    }
                    break;
                #endregion

                #region 批量审核 不需要主板选择数据
                case "allaudit":
                    // Uses the filter saved by the last search or corpsearch, so it applies to the
                    // rows currently shown instead of to rows posted in the request. If no search
                    // has saved a filter, nothing is audited.
                    string sBathSQL = Bp.LoginExcelSQL;
                    if (string.IsNullOrEmpty(sBathSQL))
                    {
                        result = "false|没有要审核的数据!";
                    }
                    else
                    {
                        //筛选数据所属租户的链接字符串
                        if (AppGlobal.StrToInt(strCommID) > 0)
                        {
                            try
                            {
                                strDataConnStr = 核心.Burst.GetCommBurstConnectonStr(strCommID, Bp.LoginCorpID);
                            }
                            catch (Exception ex)
                            {

                            }
                        }
                        // The whole saved condition is passed in one call, and "true|操作成功" is
                        // returned whenever the call does not throw.
                        new TWBusinRule(strDataConnStr).HSPR_CostStanSetting_Base_AllAudit(sBathSQL);
                        result = "true|操作成功";
                    }
                    break;
                    #endregion

            }
            return result;
        }

        //将逗号分隔的编号转换为只含数字的列表
        static string ToIdList(string ids)
        {
            StringBuilder sb = new StringBuilder();
            // Each comma-separated entry is trimmed of spaces and single quotes, then kept only if
            // it parses as a long. For example, " 12, '34',abc" becomes "12,34".
            foreach (string id in ids.Split(','))
            {
                long value;
                if (long.TryParse(id.Trim().Trim('\''), out value))
                {
                    if (sb.Length > 0)
                    {
                        sb.Append(",");
                    }
                    sb.Append(value);
                }
            }
            // Returns "0" when no entry parses, so an "in (...)" clause built from it still has a
            // value and matches only ID 0.
            return sb.Length > 0 ? sb.ToString() : "0";
        }

        //转义SQL字符串中的单引号
        static string ToSqlText(string text)
        {
            // Doubles each single quote so the value can sit inside a quoted SQL literal, so
            // O'Neil becomes O''Neil. Only quotes are changed.
            return text.Replace("'", "''");
        }


        //批量录入权责
        string AddMoreCustStan(DataTable Data)
        {
            // Returns "true|..." or "false|..." for the room and cust modes. An unknown SetType,
            // or room mode without SelAll "1" and with an empty SelectRoomList, returns an empty
            // string.
            DataRow myRow = Data.Rows[0];
            //返回结果
            string sResult = "";
            //批量类型
            string sSetType = "";
            //是否选择全部数据
            string sSelAll = "";
            //选择的数据
            string sSelectRoomList = "";
            //费用项目
            string sCostID = "";
            //标准名称
            string sStanID = "";
            //是否继续父类
            string sIsInherit = "";
            //计费周期
            string sChargeCycle = "";
            //套表标志
            string sMeterSign = "";
            string sCustTypeID = "";
            string sLiveType = "";
            if (Data.Columns.Contains("SetType"))
            {
                sSetType = myRow["SetType"].ToString();
            }
            if (Data.Columns.Contains("SelAll"))
            {
                sSelAll = myRow["SelAll"].ToString();
            }
            if (Data.Columns.Contains("SelectRoomList"))
            {
                sSelectRoomList = myRow["SelectRoomList"].ToString();
            }
            if (Data.Columns.Contains("CostID"))
            {
                sCostID = myRow["CostID"].ToString();
            }
            if (Data.Columns.Contains("StanID"))
            {
                sStanID = myRow["StanID"].ToString();
            }
            if (Data.Columns.Contains("IsInherit"))
            {
                sIsInherit = myRow["IsInherit"].ToString();
            }
            if (Data.Columns.Contains("ChargeCycle"))
            {
                sChargeCycle = myRow["ChargeCycle"].ToString();
            }
            if (Data.Columns.Contains("MeterSign"))
            {
                sMeterSign = myRow["MeterSign"].ToString();
            }
            if (Data.Columns.Contains("CustTypeID"))
            {
                sCustTypeID = myRow["CustTypeID"].ToString();
            }
            if (Data.Columns.Contains("LiveType"))
            {
                sLiveType = myRow["LiveType"].ToString();
            }
            switch (sSetType)
            {
                #region 按房号批量设置
                case "room":
                    //房产设置
                    if (sSelAll == "1")
                    {
                        // SelAll "1" fetches every room row for the login community by passing
                        // zeros and empty strings for all other filters. Each row's CustID, RoomID
                        // and HandID is then saved with the same standard.
                        DataTable resultRoom = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_CostStanSetting_RoomSQlFilter(AppGlobal.StrToInt(Bp.LoginCommID), 0, 0, 0, 0, "", "");
                        //设置全部
                        if (resultRoom.Rows.Count > 0)
                        {
                            foreach (DataRow row in resultRoom.Rows)
                            {
                                Int64 iCustID = AppGlobal.StrToLong(row["CustID"].ToString());
                                Int64 iRoomID = AppGlobal.StrToLong(row["RoomID"].ToString());
                                Int64 iHandID = AppGlobal.StrToLong(row["HandID"].ToString());
                                //插入数据库
                                SaveStanSetting(sStanID, sIsInherit, sChargeCycle, sMeterSign, iCustID, iRoomID, iHandID);
                            }
                            sResult = "true|设置成功!";
                        }
                        else
                        {
                            sResult = "false|设置失败!";
                        }
                    }
                    //选中设置
                    else
                    {
                        //房产设置
                        if (sSelectRoomList != "")
                        {
                            // A selected list arrives as JSON rows with CustID and RoomID. HandID
                            // is always saved as 0 here, so SaveStanSetting needs nonzero CustID
                            // and RoomID to insert a row.
                            DataTable dt = JSONHelper.JsonToDataTable(sSelectRoomList);
                            if (dt.Rows.Count > 0)
                            {
                                foreach (DataRow row in dt.Rows)
                                {
                                    Int64 iCustID = AppGlobal.StrToLong(row["CustID"].ToString());
                                    Int64 iRoomID = AppGlobal.StrToLong(row["RoomID"].ToString());
                                    Int64 iHandID = 0;
                                    //插入数据库
                                    SaveStanSetting(sStanID, sIsInherit, sChargeCycle, sMeterSign, iCustID, iRoomID, iHandID);
                                }
                                sResult = "true|设置成功!";
                            }
                            else
                            {
                                sResult = "false|设置失败!";
                            }
                        }
                    }
                    break;
                #endregion

                #region 按客户批量设置
                case "cust":
                    try
                    {
                        // CustTypeID is passed in the second argument position and LiveType in the
                        // fourth, and the other filters are left at zero or empty. Any exception
                        // is caught and reported as "false|设置失败!".
                        DataTable resultCust = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_CostStanSetting_RoomSQlFilter(AppGlobal.StrToInt(Bp.LoginCommID), AppGlobal.StrToLong(sCustTypeID), 0, AppGlobal.StrToInt(sLiveType), 0, "", "");
                        if (resultCust.Rows.Count > 0)
                        {
                            foreach (DataRow row in resultCust.Rows)
                            {
                                Int64 iCustID = AppGlobal.StrToLong(row["CustID"].ToString());
                                Int64 iRoomID = AppGlobal.StrToLong(row["RoomID"].ToString());
                                Int64 iHandID = AppGlobal.StrToLong(row["HandID"].ToString());
                                //插入数据库
                                SaveStanSetting(sStanID, sIsInherit, sChargeCycle, sMeterSign, iCustID, iRoomID, iHandID);
                            }

                            // Success is reported once the result had rows, even if
                            // SaveStanSetting skipped some of them for lacking IDs.
                            sResult = "true|设置成功!";
                        }
                        else
                        {
                            sResult = "false|设置失败!";
                        }
                    }
                    catch (Exception e)
                    {
                        sResult = "false|设置失败!";
                    }
                    break;

                #endregion
            }
            return sResult;
        }


        //插入公共方法
        void SaveStanSetting(string StanID, string IsInherit, string ChargeCycle, string MeterSign, Int64 iCustID, Int64 iRoomID, Int64 iHandID)
        {
            // IID 0 together with the Base_Insert call saves a new record each time. No existing
            // record is checked for or replaced.
            TbHSPRCostStanSetting CostStanSettingInfo = new TbHSPRCostStanSetting();
            CostStanSettingInfo.IID = 0;
            CostStanSettingInfo.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            CostStanSettingInfo.StanID = AppGlobal.StrToLong(StanID);
            CostStanSettingInfo.IsInherit = AppGlobal.StrToInt(IsInherit);
            CostStanSettingInfo.ChargeCycle = AppGlobal.StrToInt(ChargeCycle);
            CostStanSettingInfo.MeterSign = MeterSign;
            // A row is saved only when it has a customer and either a room or a hand ID. For
            // example, CustID 5 with RoomID 0 and HandID 9 is saved, while CustID 0 is always
            // skipped without any report to the caller.
            if ((iRoomID != 0 && iCustID != 0) || (iHandID != 0 && iCustID != 0))
            {
                CostStanSettingInfo.CustID = iCustID;
                CostStanSettingInfo.RoomID = iRoomID;
                CostStanSettingInfo.HandID = iHandID;
                new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_CostStanSetting_Base_Insert(ref CostStanSettingInfo);
            }

        }

        //批量设置
        string BatchSetting(DataTable Data)
        {
            // Collects optional filter and setting values from row 0, selects the matching rooms,
            // then hands them to workSetting, which saves the standard for each of them.
            DataRow myRow = Data.Rows[0];
            //客户类型
            string sCustTypeID = "";
            if (Data.Columns.Contains("CustTypeID"))
            {
                sCustTypeID = myRow["CustTypeID"].ToString();
            }
            //区域
            string sDListRange = "";
            if (Data.Columns.Contains("DListRange"))
            {
                sDListRange = myRow["DListRange"].ToString();
            }
            //收费类型名称
            string sChargeTypeID = "";
            if (Data.Columns.Contains("ChargeTypeID"))
            {
                sChargeTypeID = myRow["ChargeTypeID"].ToString();
            }
            //车场
            string sCarparkID = "";
            if (Data.Columns.Contains("CarparkID"))
            {
                sCarparkID = myRow["CarparkID"].ToString();
            }
            //停车类型
            string sParkType = "";
            if (Data.Columns.Contains("ParkType"))
            {
                sParkType = myRow["ParkType"].ToString();
            }
            //标准名称
            string sStanID = "";
            if (Data.Columns.Contains("StanID"))
            {
                sStanID = myRow["StanID"].ToString();
            }
            //是否继承父类
            string sIsInherit = "";
            if (Data.Columns.Contains("IsInherit"))
            {
                sIsInherit = myRow["IsInherit"].ToString();
            }
            //计费周期
            string sChargeCycle = "";
            if (Data.Columns.Contains("ChargeCycle"))
            {
                sChargeCycle = myRow["ChargeCycle"].ToString();
            }
            //套表标志
            string sMeterSign = "";
            if (Data.Columns.Contains("MeterSign"))
            {
                sMeterSign = myRow["MeterSign"].ToString();
            }

            string sPayType = "";
            if (Data.Columns.Contains("PayType"))
            {
                sPayType = myRow["PayType"].ToString();
            }

            int iHiLiveType = 0;
            if (Data.Columns.Contains("HiLiveType"))
            {
                iHiLiveType = AppGlobal.StrToInt(myRow["HiLiveType"].ToString());
            }

            string strsql = "";
            // The condition starts as " and (1=0 ", so rows are selected only by OR terms in
            // tmpSQL1. For example, " or RoomID=5" gives " and (1=0  or RoomID=5 )", and an empty
            // tmpSQL1 selects nothing.
            strsql = strsql + " and (1=0 ";
            string tmpSQL1 = "";
            if (Data.Columns.Contains("tmpSQL1"))
            {
                tmpSQL1 = myRow["tmpSQL1"].ToString();
            }
            // PaymentNotice.IsConditionFragment must accept the caller's fragment before anything
            // is queried. A rejected fragment returns "false|搜索条件无效" and no work is done.
            if (!PaymentNotice.IsConditionFragment(tmpSQL1))
            {
                return "false|搜索条件无效";
            }
            strsql = strsql + tmpSQL1 + " )";

            DataSet ds = new DataSet();
            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            Int64 iCustTypeID = AppGlobal.StrToLong(sCustTypeID.ToString());
            // ChargeTypeID feeds the third filter argument and CarparkID the fifth, in the
            // positions HSPR_CostStanSetting_RoomSQlFilter expects.
            Int64 iCarparkID = AppGlobal.StrToLong(sChargeTypeID.ToString());
            int iParkArea = AppGlobal.StrToInt(sCarparkID.ToString());
            string iParkType = sParkType.ToString();

            DataTable r = new TWBusinRule(Bp.ContionString_Burst_Charge_Main).HSPR_CostStanSetting_RoomSQlFilter(iCommID, iCustTypeID, iCarparkID, iHiLiveType, iParkArea, iParkType, strsql);
            r.TableName = "Room";

            // The table is named "Room" before being copied into the DataSet, and the original is
            // disposed once the copy is added. The DataSet is workSetting's input.
            ds.Tables.Add(r.Copy());
            r.Dispose();
            workSetting ws = new workSetting();
            // Every setting is placed on workSetting before dowork runs, and dowork uses the main
            // charge connection with the login community.
            ws.myDataSet = ds;
            ws.SQLConnStr = Bp.ContionString_Burst_Charge_Main;
            ws.iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            ws.iStanID = AppGlobal.StrToLong(sStanID.ToString());
            ws.iIsInherit = AppGlobal.StrToInt(sIsInherit.ToString());
            ws.iChargeCycle = AppGlobal.StrToInt(sChargeCycle.ToString());
            ws.strMeterSign = sMeterSign.ToString();
            ws.iPayType = AppGlobal.StrToInt(sPayType.ToString());
            ws.dowork();
            // Only a State of 2 counts as success. Any other state returns failure followed by
            // workSetting's ErrMsg text.
            if (ws.State == 2)
            {
                return "true|批量设置成功";
            }
            else
            {
                return "false|批量设置失败" + ws.ErrMsg;
            }
        }
    }
}
