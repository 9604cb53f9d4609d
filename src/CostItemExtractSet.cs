/*
 * Answers one request, CheckIsSet, with the text "True" or "False": whether an extraction cost
 * item agrees with the extraction setting already stored for a cost item, or no setting exists
 * yet.
 */
using System;
using ELBELIA.DB;
using ELBELIA.DBUtility;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Data.Common;
using DBUtility;
using DBComTables.Charges;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using Libraries;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BusinessRule;
using System.Data.SqlClient;
using System.Data.Common;
using Dapper;
using DapperExtensions;
using ICSharpCode.SharpZipLib.Zip;
using System.Linq.Expressions;
using DBComTables.CommittedCharges;
using ELBELIA.WebServiceForWindows;

namespace Libraries
{
    public class CostItemExtractSet : PubInfo
    {
        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            string rereinfo = "";
            DataSet ds = new DataSet();

            // An unknown OpType returns the empty string. This Operate does not read the first row
            // itself, so the row is first touched inside CheckIsSet.
            switch (OpType)
            {
                case "CheckIsSet":
                    rereinfo = CheckIsSet(Data);
                    break;
            }
            return rereinfo;
        }
        private string CheckIsSet(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string CorpCostID = dr["CorpCostID"].ToString();
            string ExtractCorpCostID = dr["ExtractCorpCostID"].ToString();
            // Only undeleted settings for the given CorpCostID are read, and the query runs on the
            // private connection string.
            string sql = " SELECT * FROM [dbo].[Tb_HSPR_CostItemExtractSetting] WHERE CorpCostID = '"+ AppGlobal.ChkStr(CorpCostID)  +"' AND IsDelete = 0 ";
            DataTable dt = new ELBELIA.DBUtility.DbHelperSQLP(ELBELIA.DBUtility.PubConstant.PrivateConnectionString).Query(sql).Tables[0];
            if (dt.Rows.Count > 0 && dt != null)
            {
                // Only the first matching setting is compared. With a stored ExtractCorpCostID of
                // 12, a request for 12 gives "True" and a request for 15 gives "False"; when no
                // setting exists, the answer is "True".
                if (!ExtractCorpCostID.Equals(dt.Rows[0]["ExtractCorpCostID"].ToString()))
                {
                    return "False";
                }
                else
                    return "True";
            }
            else
            {
                return "True";
            }
        }
    }
}
