/*
 * Backs the housing project, data hand-over and house inspection screens, plus a room list for one
 * customer. Operate takes the first request row and dispatches by OpType. List handlers build a
 * WHERE fragment that starts with the user's CommID and return paged EasyUI JSON. The sel handlers
 * return one record as JSON, the del handlers return "true" or "false", and the Save handlers add
 * or edit from the posted row. Most database work goes through a new BusinessRule.TWBusinRule
 * opened on the login connection string; the inspection list instead uses
 * BaseGetData.GetDefinitionList with its own select.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Data.SqlClient;
using DBUtility;
namespace Libraries
{
    public class TransferHousing : PubInfo
    {
        #region OUTPUT
        /// <summary>
        /// Source of the login connection string, and of the CommID that is added to list filters
        /// and stamped on saved models.
        /// </summary>
        private BasePage BP = new BasePage();
        /// <summary>
        /// 分水岭
        /// </summary>
        /// <param name="OpType">标示方法</param>
        /// <param name="Attribute">传入参数</param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Attribute)
        {
            string ret = "";
            DataSet ds = new DataSet();
            // An empty table gives a null Row. Every handler reads Row.Table first, so requests
            // are expected to carry one row.
            DataRow Row = Attribute.Rows.Count > 0 ? Attribute.Rows[0] : null;
            switch (OpType)
            {
                case "getHousingProjBrowse": // 房源项目列表查询
                    ret = getHousingProjBrowse(Row);
                    break;
                case "delHousingProjBrowse": // 删除房源项目
                    ret = delHousingProjBrowse(Row);
                    break;
                case "selHousingProjBrowse": // 查询房源项目
                    ret = selHousingProjBrowse(Row);
                    break;
                case "SaveHousingProjBrowse": // 添加房源项目
                    ret = SaveHousingProjBrowse(Row);
                    break;

                case "getDataTransferBrowse": // 数据交接列表查询
                    ret = getDataTransferBrowse(Row);
                    break;
                case "delDataTransferBrowse": // 删除数据交接
                    ret = delDataTransferBrowse(Row);
                    break;
                case "selDataTransferBrowse": // 查询数据交接
                    ret = selDataTransferBrowse(Row);
                    break;
                case "SaveDataTransferBrowse": // 添加数据交接
                    ret = SaveDataTransferBrowse(Row);
                    break;

                case "getHousingInspBrowse": // 房屋验收列表查询
                    ret = getHousingInspBrowse(Row);
                    break;
                case "delHousingInspBrowse": // 删除房屋验收
                    ret = delHousingInspBrowse(Row);
                    break;
                case "selHousingInspBrowse": // 查询房屋验收
                    ret = selHousingInspBrowse(Row);
                    break;
                case "SaveHousingInspBrowse": // 添加房屋验收
                    ret = SaveHousingInspBrowse(Row);
                    break;
                case "getSelRoom": // 获取房间类型
                    ret = getSelRoom(Row);
                    break;

            }
            // Unmatched OpType values return an empty string.
            return ret;
        }

        #region 房源项目

        /// <summary>
        /// 获取列表
        /// </summary> 
        /// <param name="Row"></param> 
        /// <returns></returns> 
        private string getHousingProjBrowse(DataRow Row)
        {
            string ret = "";
            int total;
            int totalPage;
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            // The list is limited to the user's community; BP.LoginCommID is appended directly
            // into the SQL.
            sbSql.Append(" and CommID = " + BP.LoginCommID);

            if (Row.Table.Columns.Contains("HS_Projects") && Row["HS_Projects"].ToString() != "")
            {
                // The project name filter uses LIKE '%value%', so "East" matches "North East
                // Park".
                sbSql.Append(" And HS_Projects like '%" + AppGlobal.ChkStr(Row["HS_Projects"].ToString()) + "%'");
            }

            // A new TWBusinRule is opened on the login connection string for each request; nothing
            // is cached across calls.
            BusinessRule.TWBusinRule rule = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
            // page and rows are required, because they are read without a column check and
            // converted with Convert.ToInt32. The rule fills total, which is passed with the rows
            // to build the EasyUI JSON.
            var db = rule.HSPR_HousingProj_CutPage(out totalPage, out total, sbSql.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()));
            ret = JSONHelper.DataTableToEasyUiJson(total, db);

            return ret;
        }

        /// <summary>
        /// 删除房源项目信息
        /// </summary> 
        /// <param name="Row"></param> 
        /// <returns></returns> 
        private string delHousingProjBrowse(DataRow Row)
        {
            string ret = "false";
            // The ID must be present and non-empty. StrToLong turns it into the key passed to the
            // delete, and "true" is returned once the call finishes; "false" comes back when no ID
            // was sent.
            if (Row.Table.Columns.Contains("ProjID") && Row["ProjID"].ToString() != "")
            {
                BusinessRule.TWBusinRule rule = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
                rule.HSPR_HousingProj_Base_Delete(AppGlobal.StrToLong(Row["ProjID"].ToString()));
                ret = "true";
            }
            return ret;
        }

        /// <summary>
        /// 查询房源项目信息
        /// </summary> 
        /// <param name="Row"></param> 
        /// <returns></returns> 
        private string selHousingProjBrowse(DataRow Row)
        {
            string ret = "";
            DBComTables.House.TbHSPRHousingProj model = new DBComTables.House.TbHSPRHousingProj();
            // Without a ProjID, nothing is queried and an empty string comes back. Otherwise the
            // model carries only ProjID into HSPR_HousingProj_Base_Filter, which takes it by ref.
            if (Row.Table.Columns.Contains("ProjID") && Row["ProjID"].ToString() != "")
            {
                model.ProjID = AppGlobal.StrToLong(Row["ProjID"].ToString());
                BusinessRule.TWBusinRule rule = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
                DataTable da = rule.HSPR_HousingProj_Base_Filter(ref model);
                ret = JSONHelper.FromDataTable(da);
            }
            return ret;
        }

        /// <summary>
        /// 保存房源项目信息
        /// </summary> 
        /// <param name="Row"></param> 
        /// <returns></returns> 
        private string SaveHousingProjBrowse(DataRow Row)
        {
            string ret = "";
            if (Row.Table.Columns.Contains("OpType") && Row["OpType"].ToString() != "")
            {
                DBComTables.House.TbHSPRHousingProj model = new DBComTables.House.TbHSPRHousingProj();
                // FillModel copies the posted columns onto the model, then CommID is overwritten
                // from the login, so a CommID sent by the client is replaced.
                AppGlobal.FillModel(Row, model);
                model.CommID = AppGlobal.StrToInt(BP.LoginCommID);

                // OpType is trimmed and lower-cased, so " Edit " and "ADD" both match. Other
                // values skip the save and return an empty string.
                switch (Row["OpType"].ToString().Trim().ToLower())
                {
                    case "edit":
                        BusinessRule.TWBusinRule rule = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
                        rule.HSPR_HousingProj_Base_Update(ref model);
                        ret = "true";
                        break;
                    case "add":
                        BusinessRule.TWBusinRule rules = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
                        rules.HSPR_HousingProj_Base_Insert(ref model);
                        ret = "true";
                        break;
                    default:
                        break;
                }
            }
            return ret;
        }
        #endregion

        #region 数据交接

        /// <summary>
        /// 获取列表
        /// </summary> 
        /// <param name="Row"></param> 
        /// <returns></returns> 
        private string getDataTransferBrowse(DataRow Row)
        {
            string ret = "";
            int total;
            int totalPage;
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            sbSql.Append(" and CommID = " + BP.LoginCommID);

            if (Row.Table.Columns.Contains("DataContent") && Row["DataContent"].ToString() != "")
            {
                // Hand-over records are filtered by DataContent with LIKE '%value%', inside the
                // user's CommID.
                sbSql.Append(" And DataContent like '%" + AppGlobal.ChkStr(Row["DataContent"].ToString()) + "%'");
            }

            DBComTables.House.TbHSPRDataTransfer model = new DBComTables.House.TbHSPRDataTransfer();
            model.SQLEx = sbSql.ToString();

            BusinessRule.TWBusinRule rule = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
            // Paging works as in getHousingProjBrowse: page and rows must exist and convert to
            // Int32.
            var db = rule.HSPR_DataTransfer_CutPage(out totalPage, out total, sbSql.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()));
            ret = JSONHelper.DataTableToEasyUiJson(total, db);

            return ret;
        }

        /// <summary>
        /// 删除数据交接信息
        /// </summary> 
        /// <param name="Row"></param> 
        /// <returns></returns> 
        private string delDataTransferBrowse(DataRow Row)
        {
            string ret = "false";
            if (Row.Table.Columns.Contains("TranID") && Row["TranID"].ToString() != "")
            {
                BusinessRule.TWBusinRule rule = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
                // Deletion keys on TranID; a missing or empty TranID returns "false" without
                // calling the rule.
                rule.HSPR_DataTransfer_Base_Delete(AppGlobal.StrToLong(Row["TranID"].ToString()));
                ret = "true";
            }
            return ret;
        }

        /// <summary>
        /// 查询数据交接信息
        /// </summary> 
        /// <param name="Row"></param> 
        /// <returns></returns> 
        private string selDataTransferBrowse(DataRow Row)
        {
            string ret = "";
            DBComTables.House.TbHSPRDataTransfer model = new DBComTables.House.TbHSPRDataTransfer();
            if (Row.Table.Columns.Contains("TranID") && Row["TranID"].ToString() != "")
            {
                // Only TranID is set before the filter call; without a TranID the method returns
                // an empty string.
                model.TranID = AppGlobal.StrToLong(Row["TranID"].ToString());
                BusinessRule.TWBusinRule rule = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
                DataTable da = rule.HSPR_DataTransfer_Base_Filter(ref model);
                ret = JSONHelper.FromDataTable(da);
            }
            return ret;
        }

        /// <summary>
        /// 保存数据交接信息
        /// </summary> 
        /// <param name="Row"></param> 
        /// <returns></returns> 
        private string SaveDataTransferBrowse(DataRow Row)
        {
            string ret = "";
            if (Row.Table.Columns.Contains("OpType") && Row["OpType"].ToString() != "")
            {
                DBComTables.House.TbHSPRDataTransfer model = new DBComTables.House.TbHSPRDataTransfer();
                // Same pattern as SaveHousingProjBrowse: posted columns fill the model, CommID
                // comes from the login, and the trimmed, lower-cased OpType picks update or
                // insert.
                AppGlobal.FillModel(Row, model);
                model.CommID = AppGlobal.StrToInt(BP.LoginCommID);

                switch (Row["OpType"].ToString().Trim().ToLower())
                {
                    case "edit":
                        BusinessRule.TWBusinRule rule = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
                        rule.HSPR_DataTransfer_Base_Update(ref model);
                        ret = "true";
                        break;
                    case "add":
                        BusinessRule.TWBusinRule rules = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
                        rules.HSPR_DataTransfer_Base_Insert(ref model);
                        ret = "true";
                        break;
                    default:
                        break;
                }
            }
            return ret;
        }
        /// <summary>
        /// 获取房间类型
        /// </summary> 
        /// <param name="Row"></param> 
        /// <returns></returns> 
        private string getSelRoom(DataRow Row)
        {
            string ret = "";
            // Without a CustID the method returns an empty string rather than an empty list.
            if (Row.Table.Columns.Contains("CustID") && Row["CustID"].ToString() != "")
            {
                // The filter keeps records with IsDelete = 0 for one customer. StrToLong turns
                // CustID into a number before it goes into the SQL.
                string strSql = " and IsDelete = 0 and CustID = " + AppGlobal.StrToLong(Row["CustID"].ToString()) + " ";
                DBComTables.House.TbHSPRCustomerLive modelcust = new DBComTables.House.TbHSPRCustomerLive();
                modelcust.SQLEx = strSql;

                BusinessRule.TWBusinRule rule = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
                // Each returned row must carry IsDelLive, RoomID, RoomSign and Buildarea, since
                // the loop reads those columns by name.
                DataTable da = rule.HSPR_CustomerLive_Base_AllFilter(ref modelcust);
                // Builds a two-column table, RoomID plus the display text RoomSignBing, which is
                // the only shape sent back.
                DataTable db = new DataTable();
                db.Columns.Add(new DataColumn("RoomID"));
                db.Columns.Add(new DataColumn("RoomSignBing"));
                DataRow newRow = db.NewRow();
                string roomHis = "";

                int RoomLive = 0;
                foreach (DataRow drRoom in da.Rows)
                {
                    RoomLive = AppGlobal.StrToInt(drRoom["IsDelLive"].ToString());
                    // roomHis is reset on each pass so the marker from one room does not carry
                    // over to the next.
                    roomHis = "";
                    // An IsDelLive of 1 adds "(历史)". For RoomSign "A-101", Buildarea "89.5" and
                    // IsDelLive 1 the text is "A-101(89.5)(历史)"; with IsDelLive 0 it is
                    // "A-101(89.5)".
                    if (RoomLive == 1)
                    {
                        roomHis = "(历史)";
                    }
                    newRow = db.NewRow();
                    newRow["RoomID"] = drRoom["RoomID"].ToString();
                    newRow["RoomSignBing"] = drRoom["RoomSign"].ToString() + "(" + drRoom["Buildarea"].ToString() + ")" + roomHis;
                    db.Rows.Add(newRow);
                }
                // With no matching rows the table has its columns but no rows, and that empty
                // table is serialised.
                ret = JSONHelper.FromDataTable(db);
            }
            return ret;
        }
        #endregion
        #region 房屋验收


        /// <summary>
        /// 获取列表
        /// </summary> 
        /// <param name="Row"></param> 
        /// <returns></returns> 
        private string getHousingInspBrowse(DataRow Row)
        {
            string ret = "";
            int total;
            int totalPage;
            // The filter from GetHousingInspBrowseSQL is appended after "where 1>0", which lets
            // every condition begin with "and".
            string sWhere = GetHousingInspBrowseSQL(Row);

            // Unlike the other lists, this query names its columns and adds empty Detail and
            // TDetail columns to each result row. InspID is passed twice as a column argument.
            DataSet dss = BaseGetData.GetDefinitionList(Bp.LoginSQLConnStr, out totalPage, out total, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "InspID", 1, "select InspID,CustName,RoomSign,BuildArea,InspDate,InspRepr,AccoRepr,RectificationState,'' as Detail,'' as TDetail From view_HSPR_HousingInsp_Filter where 1>0 " + sWhere, "InspID");
            ret = JSONHelper.ToEasyUiGrid(dss);

            return ret;
        }

        /// <summary>
        /// 删除房屋验收信息
        /// </summary> 
        /// <param name="Row"></param> 
        /// <returns></returns> 
        private string delHousingInspBrowse(DataRow Row)
        {
            string ret = "false";
            // Same rule as the other deletes: a non-empty InspID is required, otherwise "false" is
            // returned.
            if (Row.Table.Columns.Contains("InspID") && Row["InspID"].ToString() != "")
            {
                BusinessRule.TWBusinRule rule = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
                rule.HSPR_HousingInsp_Base_Delete(AppGlobal.StrToLong(Row["InspID"].ToString()));
                ret = "true";
            }
            return ret;
        }

        /// <summary>
        /// 查询房屋验收信息
        /// </summary> 
        /// <param name="Row"></param> 
        /// <returns></returns> 
        private string selHousingInspBrowse(DataRow Row)
        {
            string ret = "";
            DBComTables.House.TbHSPRHousingInsp model = new DBComTables.House.TbHSPRHousingInsp();
            // Loads one inspection by InspID; a missing InspID returns an empty string.
            if (Row.Table.Columns.Contains("InspID") && Row["InspID"].ToString() != "")
            {
                model.InspID = AppGlobal.StrToLong(Row["InspID"].ToString());
                BusinessRule.TWBusinRule rule = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
                DataTable da = rule.HSPR_HousingInsp_Base_Filter(ref model);
                ret = JSONHelper.FromDataTable(da);
            }
            return ret;
        }

        /// <summary>
        /// 保存房屋验收信息
        /// </summary> 
        /// <param name="Row"></param> 
        /// <returns></returns> 
        private string SaveHousingInspBrowse(DataRow Row)
        {
            string ret = "";
            if (Row.Table.Columns.Contains("OpType") && Row["OpType"].ToString() != "")
            {
                DBComTables.House.TbHSPRHousingInsp model = new DBComTables.House.TbHSPRHousingInsp();
                AppGlobal.FillModel(Row, model);
                // CommID from the login replaces any posted value before the insert or update.
                model.CommID = AppGlobal.StrToInt(BP.LoginCommID);

                // As in the other Save handlers, "edit" updates and "add" inserts after OpType is
                // trimmed and lower-cased; both return "true".
                switch (Row["OpType"].ToString().Trim().ToLower())
                {
                    case "edit":
                        BusinessRule.TWBusinRule rule = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
                        rule.HSPR_HousingInsp_Base_Update(ref model);
                        ret = "true";
                        break;
                    case "add":
                        BusinessRule.TWBusinRule rules = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr);
                        rules.HSPR_HousingInsp_Base_Insert(ref model);
                        ret = "true";
                        break;
                    default:
                        break;
                }
            }
            return ret;
        }
        #endregion
        #endregion
        #region INTERNAL

        /// <summary>
        /// 查询sql条件
        /// </summary>
        /// <param name="Row"></param> 
        /// <returns></returns> 
        private string GetHousingInspBrowseSQL(DataRow Row)
        {
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            // Conditions all begin with "and" to follow the caller's "where 1>0", and CommID is
            // always added to restrict rows to the user's community.
            sbSql.Append(" and CommID = " + BP.LoginCommID);
            if (Row.Table.Columns.Contains("RoomID") && Row["RoomID"].ToString() != "")
            {
                // RoomID and CustID pass through StrToLong, so they go into the SQL as numbers.
                sbSql.Append(" and RoomID = " + AppGlobal.StrToLong(Row["RoomID"].ToString()));
            }
            // CustID narrows inspections to one customer, combined with RoomID by AND when both
            // are sent.
            if (Row.Table.Columns.Contains("CustID") && Row["CustID"].ToString() != "")
            {
                sbSql.Append(" and CustID = " + AppGlobal.StrToLong(Row["CustID"].ToString()));
            }
            if (Row.Table.Columns.Contains("RectificationState") && Row["RectificationState"].ToString() != "")
            {
                // RectificationState is matched exactly as a quoted string after AppGlobal.ChkStr;
                // for "1" the fragment is " and RectificationState = '1' ".
                sbSql.Append(" and RectificationState = '" + AppGlobal.ChkStr(Row["RectificationState"].ToString()) + "' ");
            }
            return sbSql.ToString();
        }
        #endregion
    }
}
