/*
 * Handles the incident auditing settings: Operate sends each OpType to delete, paged list, save or
 * type-detail lookup, and each of these reads the first row of Data and returns a string. Deletes,
 * saves and the detail query build SQL with SqlText quoting and run on
 * PubConstant.PrivateConnectionString. The list instead pages a view through BaseGetData on the
 * login connection. An unmatched OpType returns "".
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI;
using BusinessRule;
using HM.DBUtility;
using KernelDev.DataAccess;
using TWTools;
using Common;

namespace Libraries
{
    class ReportMatterAuditSet:PubInfo
    {
       /// <summary>
       /// Each instance owns its own BasePage, and List takes its LoginSQLConnStr from it.
       /// </summary>
       BasePage Bp = new BasePage();
       public override string Operate(string OpType, DataTable Data)
       {
           string retVal = "";
           EasyUiTree EasyUi = new EasyUiTree();
           DataSet ds = new DataSet();
           // This row is read before the switch, so an empty table throws even for an unmatched
           // OpType.
           DataRow Parameter = Data.Rows[0];
           StringBuilder Str = new System.Text.StringBuilder();
           switch (OpType)
           {
               case "Del":
                   retVal = Del(Data);
                   break;

               case "List":
                   retVal = List(Data);
                   break;
               case "Save":
                   retVal = Save(Data);
                   break;
               case "GetReasonDetail"://具体匹配的详细
                   retVal = GetReasonDetail(Parameter);
                   break;
           }
           return retVal;
       }

       /// <summary>
       /// Wraps a value in quotes after doubling inner quotes, e.g. O'Neil becomes 'O''Neil'; null
       /// becomes ''.
       /// </summary>
       private static string SqlText(string value)
       {
           return "'" + (value ?? "").Replace("'", "''") + "'";
       }

       //删除纪录
       private String Del(DataTable Data)
       {
           DataRow Parameter = Data.Rows[0];

           // A comma list such as "3, 7" becomes in('3','7'); an empty value becomes in('').
           string[] auditIds = Parameter["AuditID"].ToString().Split(',');
           for (int n = 0; n < auditIds.Length; n++)
           {
               auditIds[n] = SqlText(auditIds[n].Trim());
           }
           String strSQL = "delete Tb_HSPR_IncidentAuditingSet where AuditID in(" + string.Join(",", auditIds) + ")";
           new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSQL);
           // "true" is returned however many rows were deleted; failures surface as exceptions.
           return "true";
       }

       private String GetReasonDetail(DataRow Row)
       {
           
           try
           {
               string strSQL = "select * from View_HSPR_IncidentType_Filter where TypeID=" + SqlText(Row["TypeID"].ToString());
               DataTable dt = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strSQL).Tables[0];
               string retVal = JSONHelper.FromDataTable(dt);
               return retVal;
           }
           catch(Exception)
           {
               // The bare throw rethrows the exception with its original stack.
               throw;
           }
       }

       private String List(DataTable Data)
       {
           DataRow Parameter = Data.Rows[0];          

           string sCondition = "";


           // AuditType is always filtered, so an empty value still adds AuditType = ''.
           sCondition = sCondition + " And AuditType = " + SqlText(Parameter["AuditType"].ToString());


           // Name filters apply only when non-blank and match substrings through the surrounding %
           // wildcards.
           if (Parameter["RoleName"].ToString().Trim() != "")
           {
               sCondition = sCondition + " And RoleName like '%" + DataSecurity.FilteSQLStr(Parameter["RoleName"].ToString().Trim()) + "%'";
           }
           if (Parameter["TypeName"].ToString().Trim() != "")
           {
               sCondition = sCondition + " And TypeName like '%" + DataSecurity.FilteSQLStr(Parameter["TypeName"].ToString().Trim()) + "%'";
           }

           int sRest;
           int sAllRest;
           // page and rows are converted to integers and throw if they are not numeric; rows are
           // sorted by TypeCode, then OrderId, with AuditID as key.
           DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out sRest, out sAllRest, sCondition.ToString()
            , Convert.ToInt32(Parameter["page"]), Convert.ToInt32(Parameter["rows"].ToString()), " TypeCode asc, OrderId", 0
            , "view_HSPR_ncidentAuditingSet_Filter", "AuditID");
           string retVal = JSONHelper.ToEasyUiGrid(ds);
           return retVal;
       }

       private String Save(DataTable Data)
       {
           DataRow Parameter = Data.Rows[0];

           string strAuditID = Parameter["AuditID"].ToString();
           string sOrderId = Parameter["OrderId"].ToString();
           string sAuditType = Parameter["AuditType"].ToString();
           string sRoleCode = Parameter["RoleCode"].ToString();
           string sTypeCode = Parameter["TypeCode"].ToString();

           // This OpType column differs from Operate's OpType argument; any value other than
           // "edit" inserts, and AuditID is then not written.
           if (Parameter["OpType"].ToString() == "edit")
           {
               string sql = "update Tb_HSPR_IncidentAuditingSet set OrderId=" + SqlText(sOrderId) + ",AuditType=" + SqlText(sAuditType) + ",RoleCode=" + SqlText(sRoleCode) + ",TypeCode=" + SqlText(sTypeCode) + " where AuditID=" + SqlText(strAuditID);
               new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
           }
           else
           {
               string sql = "insert into Tb_HSPR_IncidentAuditingSet(OrderId,AuditType,RoleCode,TypeCode) values(" + SqlText(sOrderId) + "," + SqlText(sAuditType) + "," + SqlText(sRoleCode) + "," + SqlText(sTypeCode) + ") ";
               new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);
           }
           return "true";
       }
    }
}
