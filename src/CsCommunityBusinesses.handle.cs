/*
 * Runs named operations on community business records. Operate picks a handler by OpType and
 * passes it the first row of the Attribute table, whose columns carry the request parameters.
 * Save, select, delete and the paged list use the LoginSQLConnStr database and are always limited
 * to the login community taken from BP. The order listings run against the LoginSQLBussConnStr
 * database, but their BussId condition is built from community business rows read first from the
 * LoginSQLConnStr database, so each order listing makes two queries in sequence. Every handler
 * returns a string: JSON, "true", or an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BusinessRule;
using System.Data;
using DBComTables.Sys;
using DBComTables.GeoCharge;
using DBComTables.iHSPRNtw;
using DBComTables.HSPR;
using System.Data.SqlClient;
using System.Web;

namespace Libraries
{
    /// <summary>
    /// Inherits PubInfo and overrides its Operate entry point; BP is its only field.
    /// </summary>
    public class CsCommunityBusinessesHandle : PubInfo
    {
        /// <summary>
        /// Every handler reads LoginCommID, LoginSQLConnStr and LoginSQLBussConnStr from this one
        /// instance, which is created together with the handler object.
        /// </summary>
        private BasePage BP = new BasePage();
        /// <summary>
        /// Returns the chosen handler's string, or an empty string when OpType matches no case.
        /// Matching is exact and case-sensitive, so "getCommunityBusinessesBrowse" falls through to
        /// default.
        /// </summary>
        public override string Operate(string OpType, DataTable Attribute)
        {
            string retStr = "";
            DataSet ds = new DataSet();
            // Only the first row is used. When Attribute is empty, Row is null, and every handler
            // reads Row.Table or Row's columns, so callers must send at least one row for any
            // recognized OpType.
            DataRow Row = Attribute.Rows.Count > 0 ? Attribute.Rows[0] : null;

            switch (OpType)
            {
                case "GetCommunityBusinessesBrowse":
                    retStr = GetCommunityBusinessesBrowse(Row);
                    break;
                case "SaveCommunityBusinessesBrowse":
                    retStr = SaveCommunityBusinessesBrowse(Row);
                    break;
                case "selCommunityBusinessesBrowse":
                    retStr = selCommunityBusinessesBrowse(Row);
                    break;
                case "delCommunityBusinessesBrowse":
                    retStr = delCommunityBusinessesBrowse(Row);
                    break;
                case "CommunityBusinessesBrowseLm":
                    retStr = CommunityBusinessesBrowseLm(Row);
                    break;
                case "GetCommunityBusinessesBrowseOther":
                    retStr = GetCommunityBusinessesBrowseOther(Row);
                    break;
                case "GetCommunityBusinessesBrowseOtherforthis":
                    retStr = GetCommunityBusinessesBrowseOtherforthis(Row);
                    break;
                case "ChocieCommunityBuss":
                    retStr = ChocieCommunityBuss(Row);
                    break;
                default:
                    break;
            }

            return retStr;
        }

        /// <summary>
        /// 保存小区商业
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string SaveCommunityBusinessesBrowse(DataRow Row)
        {
            string Ret = "";
            TbHSPRCommunityBuss mTB = new TbHSPRCommunityBuss();
            // CommBussID and CommID are assigned after FillModel has applied the row to mTB, so
            // the Id column and the login community replace whatever those fields received from
            // the request.
            AppGlobal.FillModel(Row, mTB);
            // Nothing is written, and the method returns "", unless the row has an OpType column
            // and a non-empty Id. Id is required even for an insert, so the caller supplies the
            // new record's key.
            if (Row.Table.Columns.Contains("OpType") && Row.Table.Columns.Contains("Id") && Row["Id"].ToString() != "")
            {
                mTB.CommBussID = Row["Id"].ToString();
                mTB.CommID = AppGlobal.StrToLong(BP.LoginCommID);  //20161014修改修改
                // Only the exact value "edit" updates. Any other OpType, including an empty one,
                // inserts.
                if (Row["OpType"].ToString() == "edit")
                {
                    // An edit of a record that belongs to another community, or that doesn't
                    // exist, is skipped without an error and returns "".
                    if (IsLoginCommBuss(mTB.CommBussID))
                    {
                        new TWBusinRule(BP.LoginSQLConnStr).HSPR_CommunityBuss_Update(ref mTB);
                        Ret = "true";
                    }
                }
                else
                {
                    new TWBusinRule(BP.LoginSQLConnStr).HSPR_CommunityBuss_Insert(ref mTB);
                    Ret = "true";
                }
            }
            return Ret;
        }
        /// <summary>
        /// 查询小区商业
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string selCommunityBusinessesBrowse(DataRow Row)
        {
            string Ret = "";
            TbHSPRCommunityBuss mTB = new TbHSPRCommunityBuss();
            // With no Id, CommBussID is left unset and only the community condition in SQLEx is
            // added to the filter.
            if (Row.Table.Columns.Contains("Id") && Row["Id"].ToString() != "")
            {
                mTB.CommBussID = Row["Id"].ToString();
            }
            mTB.SQLEx = " and CommID=" + AppGlobal.ChkStr(BP.LoginCommID);
            DataTable tb = new TWBusinRule(BP.LoginSQLConnStr).HSPR_CommunityBuss_Filter(ref mTB);

            // Serialized with FromDataTable, not with the paged format and record count used by
            // the list handlers.
            Ret = JSONHelper.FromDataTable(tb);
            return Ret;
        }
        /// <summary>
        /// 删除小区商业
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string delCommunityBusinessesBrowse(DataRow Row)
        {
            string Ret = "";
            // The ownership query runs only after Id is known to be present and non-empty. The
            // method returns "" whether or not a row was deleted, so callers can't tell the
            // outcomes apart.
            if (Row.Table.Columns.Contains("Id") && Row["Id"].ToString() != "" && IsLoginCommBuss(Row["Id"].ToString()))
            {
                new TWBusinRule(BP.LoginSQLConnStr).HSPR_CommunityBuss_Delete(Row["Id"].ToString());
            }
            return Ret;
        }
        /// <summary>
        /// True when a record with this CommBussID exists under the login community. Used as the
        /// ownership guard before update and delete.
        /// </summary>
        private bool IsLoginCommBuss(string commBussID)
        {
            TbHSPRCommunityBuss mTB = new TbHSPRCommunityBuss();
            mTB.CommBussID = commBussID;
            mTB.SQLEx = " and CommID=" + AppGlobal.ChkStr(BP.LoginCommID);
            DataTable tb = new TWBusinRule(BP.LoginSQLConnStr).HSPR_CommunityBuss_Filter(ref mTB);
            return tb.Rows.Count > 0;
        }
        /// <summary>
        /// 分页查询小区商业
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string GetCommunityBusinessesBrowse(DataRow Row)
        {
            string retStr = "";
            int intRecordCount = 0, intPageCount = 0;
            System.Text.StringBuilder whereSQL = new System.Text.StringBuilder();

            // Every clause starts with a leading and/AND, so the optional fragments can be
            // appended in any order. The community condition always comes first and is always
            // present.
            whereSQL.Append(" and CommID = " + BP.LoginCommID);
            //防止 SQL 回溯
            if (Row.Table.Columns.Contains("BussTypeName") && Row["BussTypeName"].ToString() != "")
            {
                // Exact-match filter. Like the other text filters, the value goes through ChkStr
                // before being quoted.
                whereSQL.Append(" and BussTypeName='" + AppGlobal.ChkStr(Row["BussTypeName"].ToString()) + "'");
            }
            if (Row.Table.Columns.Contains("BussName") && Row["BussName"].ToString() != "")
            {
                // Substring match: a BussName of abc becomes " AND BussName like '%abc%'" after
                // ChkStr.
                whereSQL.Append(" AND BussName like '%" + AppGlobal.ChkStr(Row["BussName"].ToString()) + "%'");
            }
            if (Row.Table.Columns.Contains("beginStartDate") && Row["beginStartDate"].ToString() != "")
            {
                // Both StartDate bounds are inclusive: a StartDate equal to either bound is kept.
                // Each bound may be given alone.
                whereSQL.Append(" and StartDate >= '" + AppGlobal.ChkStr(Row["beginStartDate"].ToString()) + "'");
            }
            if (Row.Table.Columns.Contains("endStartDate") && Row["endStartDate"].ToString() != "")
            {
                whereSQL.Append(" and StartDate <= '" + AppGlobal.ChkStr(Row["endStartDate"].ToString()) + "'");
            }
            // The EndDate range works the same way and is independent of the StartDate range, so
            // all four bounds can be combined freely.
            if (Row.Table.Columns.Contains("beginEndDate") && Row["beginEndDate"].ToString() != "")
            {
                whereSQL.Append(" and EndDate >= '" + AppGlobal.ChkStr(Row["beginEndDate"].ToString()) + "'");
            }
            if (Row.Table.Columns.Contains("endEndDate") && Row["endEndDate"].ToString() != "")
            {
                whereSQL.Append(" and EndDate <= '" + AppGlobal.ChkStr(Row["endEndDate"].ToString()) + "'");
            }
            // Unlike the filters, page and rows are read without a Contains check. Both columns
            // must exist and convert to Int32, or Convert and the indexer throw. Only
            // intRecordCount is passed on to the JSON.
            DataTable mtb = new BusinessRule.TWBusinRule(BP.LoginSQLConnStr).HSPR_CommunityBuss_CutPage(out intPageCount, out intRecordCount, whereSQL.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()));

            // The JSON pairs the total record count with the rows of the requested page.
            retStr = JSONHelper.DataTableToEasyUiJson(intRecordCount, mtb);

            return retStr;
        }
        /// <summary>
        /// 查询安联订单
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string CommunityBusinessesBrowseLm(DataRow Row)
        {
            string retStr = "";
            int intRecordCount = 0, intPageCount = 0;

            string strWhere = GetCommunityBusinessesBrowseLmSQL(Row);

            // Orders are read from the LoginSQLBussConnStr database, while the BussId list inside
            // strWhere was read from LoginSQLConnStr.
            DataTable mtb = new BusinessRule.TWBusinRule(BP.LoginSQLBussConnStr).HSPR_NTW_Order_CutPage(out intPageCount, out intRecordCount, strWhere, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()));//安联数据库

            retStr = JSONHelper.DataTableToEasyUiJson(intRecordCount, mtb);

            return retStr;
        }
        /// <summary>
        /// Builds the order filter for the login community's own businesses. Status must be one of
        /// two ProcessingStatus values and CommID must equal the login community. Name, type,
        /// issue-date and customer filters are optional. BussId must be among the community's
        /// non-deleted business records.
        /// </summary>
        private string GetCommunityBusinessesBrowseLmSQL(DataRow Row)
        {
            
            System.Text.StringBuilder whereSQL = new System.Text.StringBuilder();

            // The two status values are OR'd inside parentheses so that the later " and" clauses
            // apply to both of them.
            whereSQL.Append(" AND (ProcessingStatus='已确认' OR ProcessingStatus='已收款') and CommID = " + AppGlobal.ChkStr(BP.LoginCommID));
            //防止 SQL 回溯
            if (Row.Table.Columns.Contains("BussTypeName") && Row["BussTypeName"].ToString() != "")
            {
                whereSQL.Append(" and BussTypeName='" + AppGlobal.ChkStr(Row["BussTypeName"].ToString()) + "'");
            }
            if (Row.Table.Columns.Contains("BussName") && Row["BussName"].ToString() != "")
            {
                whereSQL.Append(" AND BussName like '%" + AppGlobal.ChkStr(Row["BussName"].ToString()) + "%'");
            }
            if (Row.Table.Columns.Contains("IssueDateStart") && Row["IssueDateStart"].ToString() != "")
            {
                whereSQL.Append("  and IssueDate >= '" + AppGlobal.ChkStr(Row["IssueDateStart"].ToString()) + "'");
            }
            if (Row.Table.Columns.Contains("IssueDateEnd") && Row["IssueDateEnd"].ToString() != "")
            {
                whereSQL.Append("  and IssueDate <= '" + AppGlobal.ChkStr(Row["IssueDateEnd"].ToString()) + "'");
            }
            if (Row.Table.Columns.Contains("CustID") && Row["CustID"].ToString() != "")
            {
                // CustID is not quoted through ChkStr. It is converted with StrToLong and appended
                // as a bare number.
                whereSQL.Append("  and CustID= " + AppGlobal.StrToLong(Row["CustID"].ToString()));
            }
            //先获取本城市的下已经维护的商业信息
            TbHSPRCommunityBuss ComBTB = new TbHSPRCommunityBuss();
            // A null IsDelete counts as not deleted, because ISNULL maps it to 0.
            ComBTB.SQLEx = " and ISNULL(IsDelete,0)=0  and CommID=" + AppGlobal.ChkStr(BP.LoginCommID);  //20161014修改
            DataTable CBtb = new TWBusinRule(BP.LoginSQLConnStr).HSPR_CommunityBuss_Filter(ref ComBTB);
            string bussidstr = "";
            // Joins the BussId values with commas: rows with BussId 12 and 40 give "12,40".
            foreach (DataRow ROW in CBtb.Rows)
            {
                if (ROW["BussId"].ToString() != null)
                {
                    if (bussidstr != "")
                    {
                        bussidstr += ",";
                    }
                    bussidstr += ROW["BussId"].ToString();
                }
            }
            // An empty list would produce "in ()", which is not valid SQL, so a single fixed
            // BussId equality is used instead. The query then keeps only orders with that BussId
            // rather than widening to all businesses.
            if (bussidstr != "")
            {
                whereSQL.Append(" and BussId in (" + bussidstr + ")");
            }
            else
            {
                whereSQL.Append(" and BussId=9999");
            }
            return whereSQL.ToString();
        }
        /// <summary>
        /// Lists orders from other communities. Paging and serialization match
        /// CommunityBusinessesBrowseLm; the filter comes from GetCommunityBusinessesBrowseOtherSQL.
        /// </summary>
        private string GetCommunityBusinessesBrowseOther(DataRow Row)
        {
            string retStr = "";
            int intRecordCount = 0, intPageCount = 0;
            string strWhere = GetCommunityBusinessesBrowseOtherSQL(Row);
            DataTable mtb = new BusinessRule.TWBusinRule(BP.LoginSQLBussConnStr).HSPR_NTW_Order_CutPage(out intPageCount, out intRecordCount, strWhere, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()));//安联数据库

            retStr = JSONHelper.DataTableToEasyUiJson(intRecordCount, mtb);

            return retStr;
        }
        private string GetCommunityBusinessesBrowseOtherSQL(DataRow Row)
        {
            System.Text.StringBuilder whereSQL = new System.Text.StringBuilder();

            // CommID <> the login community, the reverse of the Lm filter. The status rule and the
            // optional filters are the same.
            whereSQL.Append("  AND (ProcessingStatus='已确认' OR ProcessingStatus='已收款') and CommID <> " + AppGlobal.ChkStr(BP.LoginCommID));
            //防止 SQL 回溯
            if (Row.Table.Columns.Contains("BussTypeName") && Row["BussTypeName"].ToString() != "")
            {
                whereSQL.Append(" and BussTypeName='" + AppGlobal.ChkStr(Row["BussTypeName"].ToString()) + "'");
            }
            if (Row.Table.Columns.Contains("BussName") && Row["BussName"].ToString() != "")
            {
                whereSQL.Append(" AND BussName like '%" + AppGlobal.ChkStr(Row["BussName"].ToString()) + "%'");
            }
            if (Row.Table.Columns.Contains("IssueDateStart") && Row["IssueDateStart"].ToString() != "")
            {
                whereSQL.Append("  and IssueDate >= '" + AppGlobal.ChkStr(Row["IssueDateStart"].ToString()) + "'");
            }
            if (Row.Table.Columns.Contains("IssueDateEnd") && Row["IssueDateEnd"].ToString() != "")
            {
                whereSQL.Append("  and IssueDate <= '" + AppGlobal.ChkStr(Row["IssueDateEnd"].ToString()) + "'");
            }
            if (Row.Table.Columns.Contains("CustID") && Row["CustID"].ToString() != "")
            {
                whereSQL.Append("  and CustID= " + AppGlobal.StrToLong(Row["CustID"].ToString()));
            }
            //先获取本城市的下已经维护的商业信息
            TbHSPRCommunityBuss ComBTB = new TbHSPRCommunityBuss();
            // The id list used for exclusion still comes from the login community's own
            // non-deleted business records.
            ComBTB.SQLEx = " and ISNULL(IsDelete,0)=0  and CommID=" + AppGlobal.ChkStr(BP.LoginCommID);  //20161014修改
            DataTable CBtb = new TWBusinRule(BP.LoginSQLConnStr).HSPR_CommunityBuss_Filter(ref ComBTB);
            string bussidstr = "";
            foreach (DataRow ROW in CBtb.Rows)
            {
                if (ROW["BussId"].ToString() != null)
                {
                    if (bussidstr != "")
                    {
                        bussidstr += ",";
                    }
                    bussidstr += ROW["BussId"].ToString();
                }
            }
            // Unlike the Lm filter, an empty list adds no BussId condition, so businesses from
            // other communities are not narrowed by id at all.
            if (bussidstr != "")
            {
                // Orders whose BussId appears in the login community's records are dropped,
                // leaving only businesses that are absent from them.
                whereSQL.Append(" and BussId NOT in (" + bussidstr + ")");
            }
            return whereSQL.ToString();
        }
        /// <summary>
        /// Same flow as CommunityBusinessesBrowseLm, with its own filter builder.
        /// </summary>
        private string GetCommunityBusinessesBrowseOtherforthis(DataRow Row)
        {
            string retStr = "";
            int intRecordCount = 0, intPageCount = 0;

            string strWhere = GetCommunityBusinessesBrowseOtherforthisSQL(Row);
             DataTable mtb = new BusinessRule.TWBusinRule(BP.LoginSQLBussConnStr).HSPR_NTW_Order_CutPage(out intPageCount, out intRecordCount, strWhere, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()));//安联数据库

            retStr = JSONHelper.DataTableToEasyUiJson(intRecordCount, mtb);

            return retStr;
        }
        /// <summary>
        /// The returned string differs from GetCommunityBusinessesBrowseLmSQL only in having no
        /// BussName filter. The status, CommID, date, CustID and BussId rules are the same.
        /// </summary>
        private string GetCommunityBusinessesBrowseOtherforthisSQL(DataRow Row)
        {
            System.Text.StringBuilder whereSQL = new System.Text.StringBuilder();

            whereSQL.Append("  AND (ProcessingStatus='已确认' OR ProcessingStatus='已收款') and CommID = " + AppGlobal.ChkStr(BP.LoginCommID));
            //防止 SQL 回溯
            if (Row.Table.Columns.Contains("BussTypeName") && Row["BussTypeName"].ToString() != "")
            {
                whereSQL.Append(" and BussTypeName='" + AppGlobal.ChkStr(Row["BussTypeName"].ToString()) + "'");
            }
            if (Row.Table.Columns.Contains("IssueDateStart") && Row["IssueDateStart"].ToString() != "")
            {
                whereSQL.Append("  and IssueDate >= '" + AppGlobal.ChkStr(Row["IssueDateStart"].ToString()) + "'");
            }
            if (Row.Table.Columns.Contains("IssueDateEnd") && Row["IssueDateEnd"].ToString() != "")
            {
                whereSQL.Append("  and IssueDate <= '" + AppGlobal.ChkStr(Row["IssueDateEnd"].ToString()) + "'");
            }
            if (Row.Table.Columns.Contains("CustID") && Row["CustID"].ToString() != "")
            {
                whereSQL.Append("  and CustID= " + AppGlobal.StrToLong(Row["CustID"].ToString()));
            }
            //先获取本城市的下已经维护的商业信息
            TbHSPRCommunity CommTB = new TbHSPRCommunity();
            CommTB.SQLEx = " and CommID=" + BP.LoginCommID;
            DataTable Ctb = new TWBusinRule(BP.LoginSQLConnStr).HSPR_Community_Base_Filter(ref CommTB);
            string loginCommSynchCode = "";
            if (Ctb.Rows.Count > 0)
            {
                loginCommSynchCode = Ctb.Rows[0]["CommSynchCode"].ToString();
            }
            TbHSPRCommunityBuss ComBTB = new TbHSPRCommunityBuss();
            ComBTB.SQLEx = " and ISNULL(IsDelete,0)=0  and CommID=" + AppGlobal.ChkStr(BP.LoginCommID);  //20161014修改
            DataTable CBtb = new TWBusinRule(BP.LoginSQLConnStr).HSPR_CommunityBuss_Filter(ref ComBTB);
            string bussidstr = "";
            foreach (DataRow ROW in CBtb.Rows)
            {
                if (ROW["BussId"].ToString() != null)
                {
                    if (bussidstr != "")
                    {
                        bussidstr += ",";
                    }
                    bussidstr += ROW["BussId"].ToString();
                }
            }
            // An empty id list falls back to the fixed BussId equality, as in the Lm filter, so no
            // businesses outside the community's records are matched.
            if (bussidstr != "")
            {
                whereSQL.Append(" and BussId in (" + bussidstr + ")");
            }
            else
            {
                whereSQL.Append(" and BussId=9999");
            }
            return whereSQL.ToString();
        }
        /// <summary>
        /// 查询安联商业
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string ChocieCommunityBuss(DataRow Row)
        {
            string retStr = "";
            int intRecordCount = 0, intPageCount = 0;
            // No CommID condition is built here. Only BussName and IsRecommendName can narrow the
            // search, and with neither column set whereSQL stays empty.
            System.Text.StringBuilder whereSQL = new System.Text.StringBuilder();
            //防止 SQL 回溯
            if (Row.Table.Columns.Contains("BussName") && Row["BussName"].ToString() != "")
            {
                whereSQL.Append(" And BussName like '%" + AppGlobal.ChkStr(Row["BussName"].ToString()) + "%'");
            }
            if (Row.Table.Columns.Contains("IsRecommendName") && Row["IsRecommendName"].ToString() != "")
            {
                whereSQL.Append(" and IsRecommendName='" + AppGlobal.ChkStr(Row["IsRecommendName"].ToString()) + "'");
            }
            // Reads businesses, not orders, from the LoginSQLBussConnStr database. The page and
            // rows columns are required, as in the other list handlers.
            DataTable mtb = new BusinessRule.TWBusinRule(BP.LoginSQLBussConnStr).HSPR_NTW_Buss_CutPage(out intPageCount, out intRecordCount, whereSQL.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()));//安联数据库

            // DataColumnCollection.Remove throws ArgumentException for a name the table lacks, so
            // the page returned by HSPR_NTW_Buss_CutPage must contain every column removed below.
            // Removing them before serialization keeps location, contact, login, registration,
            // image, recommendation and licence fields out of the JSON. A new name added to this
            // list must also exist in that result.
            mtb.Columns.Remove("Province");
            mtb.Columns.Remove("City");
            mtb.Columns.Remove("Borough");
            mtb.Columns.Remove("LoginCode");
            mtb.Columns.Remove("LoginPassWD");
            mtb.Columns.Remove("BussAddress");
            mtb.Columns.Remove("BussZipCode");
            mtb.Columns.Remove("BussLinkMan");
            mtb.Columns.Remove("BussMobileTel");
            mtb.Columns.Remove("BussWorkedTel");
            mtb.Columns.Remove("BussEmail");
            mtb.Columns.Remove("BussWebName");
            mtb.Columns.Remove("BussQQ");
            mtb.Columns.Remove("BussWeiXin");
            mtb.Columns.Remove("LogoImgUrl");
            mtb.Columns.Remove("MapImgUrl");
            mtb.Columns.Remove("SysDir");
            mtb.Columns.Remove("SysVersion");
            mtb.Columns.Remove("RegDate");
            mtb.Columns.Remove("IsDelete");
            mtb.Columns.Remove("BussSynchCode");
            mtb.Columns.Remove("SynchFlag");
            mtb.Columns.Remove("IsRecommend");
            mtb.Columns.Remove("RecommendIndex");
            mtb.Columns.Remove("RecommendTitle");
            mtb.Columns.Remove("RecommendContent");
            mtb.Columns.Remove("ImgLogo1");
            mtb.Columns.Remove("ImgLogo2");
            mtb.Columns.Remove("ImgLogo3");
            mtb.Columns.Remove("ImgLogo4");
            mtb.Columns.Remove("ImgLogo5");
            mtb.Columns.Remove("ImgLogo6");
            mtb.Columns.Remove("ImgLogo7");
            mtb.Columns.Remove("ImgLogo8");
            mtb.Columns.Remove("ImgLogo9");
            mtb.Columns.Remove("ImgLogo10");
            mtb.Columns.Remove("VisitCount");
            mtb.Columns.Remove("BussType");
            mtb.Columns.Remove("BussCorpName");
            mtb.Columns.Remove("LegalRepresent");
            mtb.Columns.Remove("LegalRepPaperCode");
            mtb.Columns.Remove("BussRegCode");
            mtb.Columns.Remove("BussOrgCode");
            mtb.Columns.Remove("TaxationCode");
            mtb.Columns.Remove("BussLicence");
            mtb.Columns.Remove("RegSmallTypeName");
            mtb.Columns.Remove("BussShortName");
            mtb.Columns.Remove("RegBigType");

            // Only the columns left after the removals reach the JSON, alongside intRecordCount.
            retStr = JSONHelper.DataTableToEasyUiJson(intRecordCount, mtb);

            return retStr;
        }
    }
}
