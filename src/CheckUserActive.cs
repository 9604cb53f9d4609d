/*
 * Records the logged-in user's online state. Operate maps the request type to an active flag: 1
 * for a heartbeat check, 0 for logging out. CheckActive passes that flag, the user code and the
 * current time to a stored procedure, and answers "true" when the procedure reports affected rows.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;

namespace Libraries
{
    /// <summary>
    /// 功能描述：
    ///        检查在线活跃用户   和退出系统
    /// 创建时间： 2014-05-30
    /// </summary>
    public class CheckUserActive : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string jsonResult = "";
            DataSet ds = new DataSet();
            // Data must hold at least one row; an empty table throws here before any case runs.
            DataRow dr = Data.Rows[0];

            switch (OpType)
            {

                case "CheckActive":
                    jsonResult = CheckActive(1);
                    break;
                case "CheckActiveOut":
                    jsonResult = CheckActive(0);//退出系统
                    // The exit is logged whatever the update returned.
                    Bp.WriteLog("退出系统", "", "");
                    break;
            }
            return jsonResult;
        }

        /// <summary>
        /// SESSION失效后台退出系统
        /// </summary>
        /// <returns></returns>
        private string CheckActive(int isActive)
        {
            int result;
            SqlParameter[] parameters = { 
                                             new SqlParameter("UserCode",SqlDbType.VarChar,50),
                                             new SqlParameter("DateTime",SqlDbType.VarChar,50),
                                             new SqlParameter("IsActive",SqlDbType.VarChar,50)
                                         };
            parameters[0].Value = Bp.LoginUserCode;
            parameters[1].Value = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
            parameters[2].Value = isActive;
            DbHelperSQLP dbHelperSQLP = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            int rows = dbHelperSQLP.RunProcedure("Proc_Tb_Sys_UserOnLine_Update", parameters, out result);
            // Only the procedure's affected-row count decides the answer; zero rows gives "false".
            string jsonResult = rows > 0 ? "true" : "false";
            return jsonResult;
        }
    }
}
