/*
 * Deletes or lists the logged-in company's leave messages in one Operate method. "delete" removes
 * the message whose IID is in the first row, and "search" pages Tb_Corp_LeaveMessage filtered by
 * Bp.LoginCorpID and sorted on SendDate, returning grid JSON. Any other OpType returns an empty
 * string.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.Runtime.Serialization.Json;
using Newtonsoft.Json;
using DBComTables.Corp;
using BusinessRule;

namespace Libraries
{
    /// <summary>
    /// 企业自助留言
    /// </summary>
    public class CorpLeaveMessage : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string ReturnDate = string.Empty;

            int count, recordCount;
            DataSet ds = new DataSet();

            // Read before the switch, so an empty table throws for every OpType.
            DataRow dr_Read = Data.Rows[0];

            StringBuilder strWhere = new StringBuilder();

            string TypeCode = string.Empty;
            string LbrID = string.Empty;

            // IID is optional; without it LbrID stays empty, and that empty text is what delete
            // passes to AppGlobal.StrToLong.
            if (Data.Columns.Contains("IID"))
            {
                LbrID = dr_Read["IID"].ToString();
            }

            switch (OpType)
            {
                case "delete":
                    try
                    {
                        TWBusinRule TwRule = new TWBusinRule();
                        TwRule.Corp_LeaveMessage_Delete(AppGlobal.StrToLong(LbrID));
                        ReturnDate = "true";
                    }
                    catch
                    {
                        // Any failure, including one from StrToLong, yields a plain "false" with
                        // no message.
                        ReturnDate = "false";
                    }
                    break;
                case "search":
                    // Only the logged-in company's messages are listed, and no other filter is
                    // read from the row.
                    strWhere.Append(String.Format(" AND CorpID = {0} ", Bp.LoginCorpID));
                    string Table = "Tb_Corp_LeaveMessage";
                    ds = BaseGetData.GetList(KernelDev.AppKDev.AppWebSettings("SQLContionString").ToString(), out count, out recordCount, strWhere.ToString(), Convert.ToInt32(dr_Read["page"]), Convert.ToInt32(dr_Read["rows"].ToString()), "SendDate", 1, Table, "IID");
                    ReturnDate = JSONHelper.ToEasyUiGrid(ds);
                    break;
            }

            return ReturnDate;
        }
    }
}
