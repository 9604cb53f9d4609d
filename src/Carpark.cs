/*
 * Runs one car park operation, chosen by OpType, on the first row of the given DataTable and
 * returns a string. Operate reads CarparkID, CarparkName and CarparkPosition from that row and
 * builds a TbHSPRCarpark tied to Bp.LoginCommID. It then filters, pages, inserts, updates or
 * deletes through a new TWBusinRule opened on Bp.LoginSQLConnStr. Queries return JSON from
 * JSONHelper, and writes return the text true or false.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using System.Web;

using DBComTables;
using DBComTables.SYS;
using DBComTables.HSPR;
using DBComTables.KernelDev;
using BusinessRule;

namespace Libraries
{
    /// <summary>
    /// 车场
    /// </summary>
    public class Carpark : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string str = "";
            // Only the first row is read, so an empty table makes Data.Rows[0] throw before any
            // operation runs.
            DataRow _AttributeRow = Data.Rows[0];
            System.Text.StringBuilder _SQLWhere = new System.Text.StringBuilder();
            DataTable dt = new DataTable();


            #region 车场属性
            string carparkID = "";
            string carparkName = "";
            string carparkPosition = "";

            // An attribute stays empty when its column is absent, so a caller can send only the
            // columns its operation needs; a DBNull cell passes the null check and ToString turns
            // it into an empty string.
            if (Data.Columns.Contains("CarparkID") && _AttributeRow["CarparkID"] != null) { carparkID = _AttributeRow["CarparkID"].ToString(); }
            if (Data.Columns.Contains("CarparkName") && _AttributeRow["CarparkName"] != null) { carparkName = _AttributeRow["CarparkName"].ToString(); }
            if (Data.Columns.Contains("CarparkPosition") && _AttributeRow["CarparkPosition"] != null) { carparkPosition = _AttributeRow["CarparkPosition"].ToString(); }
            #endregion

            TbHSPRCarpark info = new TbHSPRCarpark();
            // The same info object serves search, add and update, while delete reads only
            // carparkID and the paging case reads neither.
            info.CarparkID = AppGlobal.StrToLong(carparkID);
            info.CarparkName = carparkName;
            info.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            info.CarparkPosition = carparkPosition;

            switch (OpType)
            {
                #region 查询
                case "search":

                    // The filter is a fragment that begins with and, handed over through
                    // info.SQLEx, and it always limits results to Bp.LoginCommID.
                    _SQLWhere.Append("  and CommID = " + Bp.LoginCommID + " ");
                    if (carparkName.Trim() != "")
                    {
                        // The name is trimmed, passed through AppGlobal.ChkStr and wrapped in %
                        // wildcards, so any car park name containing the text matches.
                        _SQLWhere.Append(" And CarparkName like '%" + AppGlobal.ChkStr(carparkName.ToString().Trim()) + "%'");

                    }
                    info.SQLEx = _SQLWhere.ToString();
                    dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Carpark_Base_Filter(ref info);
                    str = JSONHelper.DataTableToEasyUiJson(dt);
                    break;
                #endregion
                #region 删除
                case "delete":
                    // Any exception from the business rule is caught and reported only as the text
                    // false, with no detail.
                    try
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Carpark_Base_Delete(AppGlobal.StrToLong(carparkID));
                        str = "true";
                    }
                    catch
                    {
                        str = "false";
                    }
                    break;
                #endregion
                #region 添加
                case "add":
                    try
                    {
                        // info is passed by ref, so the business rule may change it; the caller
                        // still receives only true or false.
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Carpark_Base_Insert(ref info);
                        str = "true";
                    }
                    catch
                    {
                        str = "false";
                    }
                    break;
                #endregion
                #region 更新
                case "update":
                    try
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Carpark_Base_Update(ref info);
                        str = "true";
                    }
                    catch
                    {
                        str = "false";
                    }
                    break;
                #endregion
                #region 分页查询暂未分配车场

                //暂未分配车场
                case "waitsplitCarparksearch":
                    int pageCount1;
                    int records1;
                    // Unlike search, the paged query keeps only rows whose IsDelete is 0 or NULL.
                    _SQLWhere.Append("  and CommID = " + Bp.LoginCommID + " and (IsDelete=0 or isnull(IsDelete,0)= 0)");
                    if (carparkName.Trim() != "")
                    {
                        _SQLWhere.Append(" And CarparkName like '%" + AppGlobal.ChkStr(carparkName.ToString().Trim()) + "%'");

                    }
                    // The row must carry page and rows columns with numeric values; otherwise
                    // Convert.ToInt32 or the column lookup throws, and this case has no try. The
                    // totals come back through the out parameters.
                    dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Carpark_CutPage(out pageCount1, out records1, _SQLWhere.ToString(), Convert.ToInt32(_AttributeRow["page"]), Convert.ToInt32(_AttributeRow["rows"].ToString()));
                    // The total record count records1 goes into the JSON together with this page's
                    // rows.
                    str = JSONHelper.DataTableToEasyUiJson(records1, dt);
                    break;


                #endregion 

            }

            // An OpType that matches no case skips the switch and returns an empty string.
            return str;


        }

    }
}
