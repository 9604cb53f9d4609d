/*
 * Runs the in-app messaging actions: delete, a search over all messages, inbox and outbox searches
 * for the logged-in user, and sending one message to several recipients. Searches turn the request
 * row into a condition with BaseFun.ConvertSearchSql from a table of column names and type tags,
 * narrow it to the current user as sender or recipient where needed, and page
 * view_Sys_Message_Filter on SendTime with sort flag 1 into EasyUI grid JSON. Writes use
 * TWBusinRule with the connection string from the class's own BasePage.
 */
using BusinessRule;
using DapperExtensions;
using DBComTables;
using DBComTables.Common;
using DBComTables.Sys;
using Model;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;

namespace Libraries
{
    /// <summary>
    /// 在线消息控制器
    /// </summary>
    public class OnLineMessage : PubInfo
    {
        /// <summary>
        /// Declaring Bp here hides the inherited member of the same name, so login values come from
        /// this instance.
        /// </summary>
        BasePage Bp = new BasePage();
        public override string Operate(string OpType, DataTable Data)
        {
            string result = "";            
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            int PageCount, Counts;
            TbCommonCommonInfo Model = new TbCommonCommonInfo();
            if (OpType == "add" || OpType == "update")
            {
                Model = BaseModel<TbCommonCommonInfo>.ToModel(dr);
            }
            switch (OpType)
            {
                case "add":
                    break;
                case "update":                    
                    break;
                case "delete":
                    // Deletes by MessageCode without a try block, so a failure propagates to the
                    // caller instead of returning "false".
                    new TWBusinRule(Bp.LoginSQLConnStr).Sys_Message_Base_Delete(dr["MessageCode"].ToString());
                    result = "true";
                    break;
                case "search":                                                                             
                    // Each pair names a request column and a type tag that ConvertSearchSql uses
                    // for that column.
                    string[,] aryQuery = {
                            {"StartSendTime","mindate"},                                                    
                            {"EndSendTime","maxdate"},                                                  
                            {"SendManName","string"},                                          
                            {"UserName","string"},
                            {"MsgState","string"},
                            {"MsgTitle","string"},
                        };

                    string sql = BaseFun.ConvertSearchSql(dr, aryQuery);

                    // page and rows must be present and numeric; MessageCode is the paging key.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, sql.ToString(), System.Convert.ToInt32(dr["page"]), System.Convert.ToInt32(dr["rows"].ToString()), "SendTime", 1, "view_Sys_Message_Filter", "MessageCode");
                    result = JSONHelper.ToEasyUiGrid(ds);
                    break;
                case "MySearch":
                    result = MySearch(Data);                        
                    break;
                case "MySendSearch":
                    result = MySendSearch(Data);                    
                    break;
                case "Send":
                    result = Send(Data);
                    break;
            }
            return result;
        }
        /// <summary>
        /// 发送消息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Send(DataTable Data)
        {
            DataRow dr = Data.Rows[0];

            TbSysMessage Model = new TbSysMessage();
            Model.MsgTitle = dr["MsgTitle"].ToString();
            Model.Content = dr["SendContent"].ToString();
            // SendTime is stored as a formatted local-time string with a 24-hour clock, for
            // example 2024-01-05 14:03:09.
            Model.SendTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            Model.MsgState = 1;
            Model.MsgType = 1;
            Model.SendMan = Bp.LoginUserCode;
            // The comma-separated SendManCode list supplies the recipients: each code becomes
            // UserCode on one record, while SendMan stays the logged-in user.
            string SendManCode = dr["SendManCode"].ToString();
            // Split keeps empty entries, so "a,,b" yields three records, one with an empty
            // UserCode, and an empty string yields one record.
            string[] SendManCodeList = SendManCode.Split(',');
            foreach (string Code in SendManCodeList)
            {
                // One model instance is reused for every recipient; a fresh GUID each pass gives
                // each inserted row its own MessageCode.
                string MessageCode = Guid.NewGuid().ToString();
                Model.MessageCode = MessageCode;
                Model.UserCode = Code;
                new TWBusinRule(Bp.LoginSQLConnStr).Sys_Message_Base_Insert(ref Model);
            }
            return "true";
        }
        /// <summary>
        /// 保存回复
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Reply(DataTable Data)
        {
            // Stores a single message addressed to the user in SendUserCode, with the same fixed
            // state and type values as Send.
            DataRow dr = Data.Rows[0];

            TbSysMessage Model = new TbSysMessage();
            Model.MsgTitle = dr["MsgTitle"].ToString();
            Model.Content = dr["SendContent"].ToString();
            Model.SendTime = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            Model.MsgState = 1;
            Model.MsgType = 1;
            Model.SendMan = Bp.LoginUserCode;
            string MessageCode = Guid.NewGuid().ToString();
            Model.MessageCode = MessageCode;
            Model.UserCode = dr["SendUserCode"].ToString();
            new TWBusinRule(Bp.LoginSQLConnStr).Sys_Message_Base_Insert(ref Model);
            return "true";
        }
        /// <summary>
        /// 发件箱查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string MySendSearch(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string result;
            string[,] aryQuery = {
                            {"StartSendTime","mindate"},                                                    
                            {"EndSendTime","maxdate"},                                                  
                            {"SendManName","string"},                                          
                            {"UserName","string"},
                            {"MsgState","string"},
                            {"MsgTitle","string"},
                        };

            string strsql = BaseFun.ConvertSearchSql(dr, aryQuery);

            // Restricting SendMan to the logged-in user turns the shared search conditions into an
            // outbox listing.
            strsql += " AND SendMan='" + Bp.LoginUserCode.ToString() + "'";

            int PageCount, Counts;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strsql.ToString(), System.Convert.ToInt32(dr["page"]), System.Convert.ToInt32(dr["rows"].ToString()), "SendTime", 1, "view_Sys_Message_Filter", "MessageCode");
            result = JSONHelper.ToEasyUiGrid(ds);
            return result;
        }
        /// <summary>
        /// 收件箱查询
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string MySearch(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string result;
            string[,] aryQuery = {
                            {"StartSendTime","mindate"},                                                    
                            {"EndSendTime","maxdate"},                                                  
                            {"SendManName","string"},                                          
                            {"UserName","string"},
                            {"MsgState","string"},
                            {"MsgTitle","string"},
                        };

            string strsql = BaseFun.ConvertSearchSql(dr, aryQuery);

            // Restricting UserCode to the logged-in user gives the inbox; apart from this clause
            // the query matches MySendSearch.
            strsql += " AND UserCode='" + Bp.LoginUserCode.ToString() + "'";

            int PageCount, Counts;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strsql.ToString(), System.Convert.ToInt32(dr["page"]), System.Convert.ToInt32(dr["rows"].ToString()), "SendTime", 1, "view_Sys_Message_Filter", "MessageCode");
            result = JSONHelper.ToEasyUiGrid(ds);
            return result;

        }

    }
}
