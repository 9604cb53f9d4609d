/*
 * Stores records of actions on keys in Tb_Key_Record, read through View_Tb_Key_Record.
 * GetListDataTable lists the records of one key by KeyInfoID; GetList adds type and date-range
 * filters on top of that. Saving a new record also sets the referenced key's State in
 * Tb_Key_KeyInfo within the same SQL text, so a record's Type drives the key's status.
 */
using System;
using System.Data.Common;
using System.Web;
using System.Data;
using Common;
using Model;
using Newtonsoft.Json;

namespace Libraries
{
    /// <summary>
    /// 钥匙领取记录
    /// </summary>
    public class Key_Record : BaseClass
    {
        public Key_Record()
        {
            TableName = "Tb_Key_Record";
            TableView = "View_Tb_Key_Record";
            Key = "ID";
        }

        /// <summary>
        /// 获取信息
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string GetListDataTable(DataRow dr)
        {
            string wheresql = SqlHelper.GetSearchSql(dr, new string[,]{
             { "KeyInfoID","=" } 
            });
            wheresql += " AND ISNULL(IsDelete,0)=0";
            return GetListDataTable(wheresql);
        }

        public string GetList(DataRow dr)
        {
            // StartPublicDate and EndPublicDate bound the date range through the date>= and date<=
            // operators.
            string wheresql = SqlHelper.GetSearchSql(dr, new string[,]{
                { "KeyInfoID","=" }, 
                { "Type","=" }, 
                { "StartPublicDate","date>=" },
                { "EndPublicDate","date<=" }
            });
            wheresql += "  AND ISNULL(IsDelete,0)=0 ";
            bp.LoginExcelSQL = wheresql;
            return GetList(dr, wheresql);
        }
        /// <summary>
        /// 保存类
        /// </summary>
        /// <param name="dr"></param>
        /// <returns></returns>
        public string Save(DataRow dr)
        {
            ELBELIA.Model.PublicModel.ExecResult ExecResult = new ELBELIA.Model.PublicModel.ExecResult();
            string Sql = string.Empty;
            try
            {
                Tb_Key_Record M_Tb_Key_Record = new Tb_Key_Record();
                Helper.DataRowToModel(M_Tb_Key_Record, dr);
                if (dr["OpType"].ToString() == "Add")//增加
                {
                    M_Tb_Key_Record.ID = Guid.NewGuid().ToString();
                    M_Tb_Key_Record.AddUserId = bp.LoginUserCode;
                    M_Tb_Key_Record.AddTime = DateTime.Now;
                    // OptDate is always the save time. OptUserName falls back to the logged-in
                    // user's name only when the request left it null or empty.
                    M_Tb_Key_Record.OptDate = DateTime.Now;
                    M_Tb_Key_Record.OptUserName = string.IsNullOrEmpty(M_Tb_Key_Record.OptUserName) ? bp.LoginUserName : M_Tb_Key_Record.OptUserName;
                    Sql = SqlHelper.GetInsertSql(M_Tb_Key_Record);

                    //同时修改 钥匙的状态
                    Tb_Key_KeyInfo M_Tb_Key_KeyInfo = new Tb_Key_KeyInfo();
                    M_Tb_Key_KeyInfo.ID = M_Tb_Key_Record.KeyInfoID;
                    // The key's new State is 已 followed by the record's Type, so Type has to read
                    // as a state after that prefix. Example: Type 领取 gives State 已领取, and an empty
                    // Type gives just 已.
                    M_Tb_Key_KeyInfo.State = "已"+M_Tb_Key_Record.Type;
                    // Only State is updated on the key. The UPDATE is appended to the INSERT, so
                    // both are sent in one ExecuteSql call.
                    Sql += SqlHelper.GetUpdateSql(M_Tb_Key_KeyInfo, new string[] { "State" });
                }
                else //更新
                {
                    // Editing an existing record leaves the key's State unchanged.
                    M_Tb_Key_Record.UpdateUserId = bp.LoginUserCode;
                    M_Tb_Key_Record.UpdateTime = DateTime.Now;
                    Sql = SqlHelper.GetUpdateSql(M_Tb_Key_Record);
                }
                ExecResult.result = new ELBELIA.DBUtility.DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(Sql) > 0;
            }
            catch (Exception ex)
            {
                ExecResult.msg = "程序异常!";
                ExecResult.data = ex.ToString();
            }
            return JsonConvert.SerializeObject(ExecResult);
        }

    }
}
