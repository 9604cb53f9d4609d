/*
 * Stores and returns a per-user desktop icon value in the Tb_User_DeskIco table, keyed by the user
 * key. Operate reads the first row of the incoming table and dispatches "SaveIco" to Save, which
 * updates an existing row or inserts a new one. It dispatches "GetIco" to GetDeskIco, which
 * returns the stored value or an empty string. Each method builds its own connection from
 * PubConstant.PrivateConnectionString.
 */
using System.Linq;
using System.Text.RegularExpressions;//正则表达式
using System.Data;
using System.Data.SqlClient;
using HM.DBUtility;
using System.Web.UI;
using Newtonsoft.Json;  
using System.Windows.Forms;
using Dapper;
using DapperExtensions;

using System.Net.Security;
using System.Security.Cryptography.X509Certificates;


namespace Libraries
{
    public class DesktopIco : PubInfo
    {
        private BasePage Bp = new BasePage();

        /// <summary>
        /// Only the first row of Data is read, so an empty table throws here. Unknown OpType values
        /// and "SaveIco" both return "".
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string rValue = "";
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            switch (OpType)
            {
                case "SaveIco":
                    Save(dr["UserKey"].ToString(), dr["UserValue"].ToString());
                    break;

                case "GetIco":
                    rValue = GetDeskIco(dr["UserKey"].ToString());
                    break;

                default:
                    break;
            }
            return rValue;
        }
        #region 保存用户图标
        private void Save(string UserKey, string UserValue)
        {

            var conn = new System.Data.SqlClient.SqlConnection(PubConstant.PrivateConnectionString);
            Tb_User_DeskIco Ds = new Tb_User_DeskIco();

            string sql = @"SELECT * FROM Tb_User_DeskIco where Id=@Id";
            // SingleOrDefault throws if more than one row has this Id. A null result means no row
            // exists yet, which selects the insert branch.
            Ds = conn.Query<Tb_User_DeskIco>(sql, new { Id = UserKey }).SingleOrDefault();
            if (Ds != null)
            {
                // A new object carrying only Id and UserValue is passed to Update, not the fetched
                // Ds.
                Tb_User_DeskIco up = new Tb_User_DeskIco();
                up.Id = UserKey;
                up.UserValue = UserValue;
                conn.Update(up);
            }
            else
            {
                Tb_User_DeskIco ins = new Tb_User_DeskIco();
                ins.Id = UserKey.ToString();
                ins.UserValue = UserValue.ToString();
                conn.Insert(ins);
            }

        }
        #endregion



        #region 获取用户图标
        public static string GetDeskIco(string UserKey)
        {

            var conn = new System.Data.SqlClient.SqlConnection(PubConstant.PrivateConnectionString);
            Tb_User_DeskIco Ds = new Tb_User_DeskIco();
            string sql = @"SELECT * FROM Tb_User_DeskIco WHERE Id=@Id";
            Ds = conn.Query<Tb_User_DeskIco>(sql, new { Id = UserKey }, null, true, null, CommandType.Text).SingleOrDefault();
            // With no matching row the caller gets "", the same value Operate returns for unknown
            // operations.
            if (Ds != null) return Ds.UserValue.ToString(); else return "";

        }
        #endregion

    }
}
