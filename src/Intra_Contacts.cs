/*
 * Serves a contact list: paged search with field and keyword filters, two lookups that list the
 * distinct CommName values for a company and the distinct OprName values for a CommName, and add,
 * update and delete of TbCommonTelList records. The model is mapped from the first row for every
 * OpType. Searches return EasyUI grid JSON, lookups return plain table JSON, and write branches
 * return "true" or "false" with exceptions swallowed. Any other OpType returns an empty string.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Drawing.Imaging;
using System.Web.Script.Serialization;
using KernelDev;  //调用核心服务
using BusinessRule;

namespace Libraries
{
    public class Intra_Contacts:PubInfo
    {

        public override string Operate(string OpType, DataTable Data)
        {
            DataSet objDS = new DataSet();
            // Data must hold at least one row, or this throws before the switch.
            DataRow DR = Data.Rows[0];

            StringBuilder FilterStr = new StringBuilder();
            int intRows;
            int intPage;

            string strReturn = "";
            string strIID = string.Empty;

             if (Data.Columns.Contains("InfoId"))
            {
                strIID = DR["InfoId"].ToString();
            }

             DBComTables.Common.TbCommonTelList objDBModel = new DBComTables.Common.TbCommonTelList();
             // Mapping runs for every OpType, so search and lookup requests are also passed
             // through ToModel.
             objDBModel = BaseModel<DBComTables.Common.TbCommonTelList>.ToModel(Data.Rows[0]);

            switch (OpType)
            {
                case "search":
                    //查询类型格式处理
                    if (DR.Table.Columns.Contains("CompanyName") && DR["CompanyName"].ToString() != "")
                    {
                        // No % is added around the value, so CompanyName, CommName and OprName
                        // match the given text as a whole unless it carries its own wildcards.
                        FilterStr.Append(" AND CompanyName LIKE '" + AppGlobal.ChkStr(DR["CompanyName"].ToString()) + "'");
                    }
                    if (DR.Table.Columns.Contains("CommName") && DR["CommName"].ToString() != "")
                    {
                        FilterStr.Append(" AND CommName LIKE '" + AppGlobal.ChkStr(DR["CommName"].ToString()) + "'");
                    }

                    if (DR.Table.Columns.Contains("OprName") && DR["OprName"].ToString() != "")
                    {
                        FilterStr.Append(" AND OprName LIKE '" + AppGlobal.ChkStr(DR["OprName"].ToString()) + "'");
                    }

                    //搜索栏关键字的联查
                    if (DR.Table.Columns.Contains("KeyWord") && DR["KeyWord"].ToString() != "")
                    {
                        // The trimmed keyword is matched as a substring against seven columns
                        // joined by OR, so "88" finds a row when any one of Duty, Phone, Mark,
                        // TelNum, CompanyName, CommName or OprName contains it.
                        string strKeyWord = AppGlobal.ChkStr(DR["KeyWord"].ToString().Trim());
                        FilterStr.Append("And (Duty like '%" + strKeyWord + "%' OR Phone like '%" + strKeyWord + "%' OR Mark like '%" + strKeyWord + "%' OR TelNum like '%" + strKeyWord
                            + "%' OR CompanyName like '%" + strKeyWord
                            + "%' OR CommName like '%" + strKeyWord
                            + "%' OR OprName like '%" + strKeyWord
                            + "%')");
                    }

                    //进行查询，内部自动判断Json的page和rows是否是null，并自动进行对应赋值
                    string TbName = "view_Common_TelList_Filter";    //表格、视图名
                    // IID is passed as both order and key column; page and rows must be present in
                    // the row.
                    objDS = BaseGetData.GetList(Bp.LoginSQLConnStr, out intRows, out intPage, FilterStr.ToString(), Convert.ToInt32(DR["page"]), Convert.ToInt32(DR["rows"].ToString()), "IID", 1, TbName, "IID");

                    //返回查询结果集
                    strReturn = JSONHelper.ToEasyUiGrid(objDS);
                    break;
                case "LoadDepart":
                    // A complete SELECT statement is built in FilterStr, giving each CommName of
                    // the company once, ordered by CommNameSort. The CompanyName column is read
                    // without a presence check, so a missing column throws out of Operate.
                    FilterStr.Append("SELECT CommName,CommNameSort FROM View_Common_TelList_Filter WHERE CompanyName = '" + AppGlobal.ChkStr(DR["CompanyName"].ToString()) + "' GROUP BY CommName,CommNameSort ORDER BY CommNameSort ASC");
                    
                    DataTable dt1 = new TWBusinRule(Bp.LoginSQLConnStr).Common_TelList_CutPageGroupFilter(FilterStr.ToString());
                    // Lookups answer with FromDataTable JSON, not the grid format used by search.
                    strReturn = JSONHelper.FromDataTable(dt1);

                    break;
                case "LoadOpr":
                    // Same shape as LoadDepart: each OprName under the given CommName once,
                    // ordered by Sort.
                    FilterStr.Append("SELECT OprName,Sort FROM View_Common_TelList_Filter WHERE CommName = '" + AppGlobal.ChkStr(DR["CommName"].ToString()) + "' GROUP BY OprName,Sort ORDER BY Sort ASC");

                    DataTable dt2 = new TWBusinRule(Bp.LoginSQLConnStr).Common_TelList_CutPageGroupFilter(FilterStr.ToString());
                    strReturn = JSONHelper.FromDataTable(dt2);
                    break;
                case "add":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_TelList_Insert(ref objDBModel);
                        strReturn = "true";
                    }
                    catch
                    {
                        strReturn = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_TelList_Update(ref objDBModel);
                        strReturn = "true";
                    }
                    catch
                    {
                        strReturn = "false";
                    }

                    break;
                case "delete":
                    //获取相关的值

                    try
                    {
                        // The record key is read from the InfoId column; when that column is
                        // absent the text is empty before StrToLong converts it.
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_TelList_Delete(AppGlobal.StrToLong(strIID));
                        strReturn = "true";
                    }
                    catch
                    {
                        strReturn = "false";
                    }
                    break;

            }
            return strReturn;

        }
    }
}
