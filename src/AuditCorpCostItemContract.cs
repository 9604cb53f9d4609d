/*
 * Handles requests for contract-detail audit settings stored in Tb_HSPR_AuditCorpCostItemContract
 * by routing an operation name to delete, paged list, single-record load or insert/update. Each
 * handler reads only the first row of the incoming DataTable and builds SQL text directly from its
 * columns. Values are spliced in after doubling single quotes or passing them through
 * Common.DataSecurity.FilteSQLStr. Delete, load and save run against
 * PubConstant.PrivateConnectionString, while the list goes through BaseGetData.GetList with the
 * login connection string from the Bp field. Writes return the literal "true" and reads return
 * JSON built by JSONHelper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using HM.DBUtility;//注意引用
using System.Data.SqlClient;

namespace Libraries
{
    /// <summary>
    /// 合同明细审批
    /// </summary>
    public class AuditCorpCostItemContract : PubInfo
    {
        /// <param name="OpType">操作类型</param>
        /// <param name="Data">操作参数</param>
        /// <returns>操作结果</returns>
        public override string Operate(string OpType, DataTable Data)
        {
            string strJson = "";
            EasyUiTree et = new EasyUiTree();
            DataSet ds = new DataSet();
            // Rows[0] is read before the switch, so an empty table throws even when OpType matches
            // no case.
            DataRow Row = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();

            switch (OpType)
            {
                case "Del":
                    strJson = Del(Row);
                    break;
                case "List":
                    strJson = List(Row);
                    break;
                case "Save":
                    strJson = Save(Row);
                    break;
                case "LoadItem":
                    strJson = LoadItem(Row);
                    break;
                // An unrecognised operation name leaves strJson empty, so the caller receives an
                // empty string.
                default: 
                    break;
            }
            return strJson;
        }

       /// <summary>
       /// 删除
       /// </summary>
        private string Del(DataRow Row)
        {
            string strJson = ""; 
            
            // Matching uses charindex, so a row is removed when its trimmed AuditID occurs
            // anywhere inside the passed text. One call can therefore remove several rows: AuditID
            // "a,b" deletes the rows whose AuditID is "a" and the row whose AuditID is "b".
            string sql = "DELETE FROM Tb_HSPR_AuditCorpCostItemContract WHERE charindex(rtrim(AuditID), '"+Row["AuditID"].ToString().Replace("'", "''")+"') > 0";
            
            new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(sql);

            // The affected row count is not checked, so "true" is returned even when nothing
            // matched.
            strJson = "true";
            return strJson;
        }

        /// <summary>
        /// Supplies LoginSQLConnStr for the paged list, while Del, LoadItem and Save use the
        /// private connection string instead.
        /// </summary>
        private BasePage Bp = new BasePage();       //取登录信息
        
        /// <summary>
        /// 获取列表信息
        /// </summary>
        private string List(DataRow Row)
        {
            string strJson = "";

            // Each clause starts with " And" and the accumulated text is handed to GetList as the
            // filter, so an empty string means no filtering.
            string strWhere = "";
            // Filter columns are optional: a clause is added only when the column exists and its
            // trimmed value is not blank.
            if (Row.Table.Columns.Contains("RoleName") && Row["RoleName"].ToString().Trim() != "")
            {
                strWhere = strWhere + " And RoleName like '%" + Common.DataSecurity.FilteSQLStr(Row["RoleName"].ToString().Trim()) + "%'";
            }
            if (Row.Table.Columns.Contains("ContractType") && Row["ContractType"].ToString().Trim() != "")
            {
                strWhere = strWhere + " And ContractTypeName like '%" + Common.DataSecurity.FilteSQLStr(Row["ContractType"].ToString().Trim()) + "%'";
            }
            if (Row.Table.Columns.Contains("ChangeType") && Row["ChangeType"].ToString().Trim() != "")
            {
                // ChangeType filters on DictionaryName, the joined dictionary names computed in
                // the derived table passed to GetList, not on the stored ChangeType codes.
                strWhere = strWhere + " And DictionaryName like '%" + Common.DataSecurity.FilteSQLStr(Row["ChangeType"].ToString().Trim()) + "%'";
            }
            if (Row.Table.Columns.Contains("ChangeType1") && Row["ChangeType1"].ToString().Trim() != "")
            {
                // ChangeType1 instead tests whether the given text occurs inside the stored
                // ChangeType value, so "12" matches a row whose ChangeType is "3,12".
                strWhere = strWhere + " And charindex('" + Common.DataSecurity.FilteSQLStr(Row["ChangeType1"].ToString().Trim()) + "',ChangeType )>0 ";
            }
            if (Row.Table.Columns.Contains("AuditType") && Row["AuditType"].ToString().Trim() != "")
            {
                // AuditType is an exact comparison, unlike the LIKE filters above it.
                strWhere = strWhere + " And AuditType ='" + Common.DataSecurity.FilteSQLStr(Row["AuditType"].ToString().Trim()) + "'";
            }
            
            int totalCount;//总行数  
            int totalPages;//总页数
                // The page and rows columns are required and must convert to int, and results are
                // sorted by OrderId. For each record, the source subquery concatenates ",Name" for
                // every Tb_CM_Dictionary entry whose Id occurs in ChangeType, and stuff strips the
                // leading comma to give DictionaryName such as "A,B".
                DataSet dsList = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalCount, out totalPages, strWhere.ToString(),
                Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "OrderId", 0,"(SELECT *, stuff((SELECT ',' + NN.Name FROM Tb_CM_Dictionary NN where CHARINDEX(NN.Id, ChangeType) > 0 FOR XML PATH('')), 1, 1, '') AS DictionaryName FROM Tb_HSPR_AuditCorpCostItemContract) aa ", "AuditID");

                // totalCount and totalPages are not used further; the grid JSON is built from
                // dsList alone.
                strJson = JSONHelper.ToEasyUiGrid(dsList);
            return strJson;
        }

        /// <summary>
        /// 项目详细
        /// </summary>
        private string LoadItem(DataRow Row)
        {
            string strJson = "";
            // "where 1=1" lets the optional AuditID condition be appended with " And"; without an
            // AuditID every row of the table is returned.
            string strWhere = "select * from Tb_HSPR_AuditCorpCostItemContract where 1=1 ";
            if (Row.Table.Columns.Contains("AuditID") && Row["AuditID"].ToString().Trim() != "")
            {
                strWhere = strWhere + " And AuditID ='" + Row["AuditID"].ToString().Trim().Replace("'", "''") + "'";
            }
            DataTable dtControl = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strWhere.ToString()).Tables[0];
            // The whole result table is serialised, so a missing ID yields JSON for an empty
            // table.
            strJson = JSONHelper.FromDataTable(dtControl);
            return strJson;
        }

        /// <summary>
        /// 保存
        /// </summary>
        private string Save(DataRow Row)
        {
            string strJson = "";

            StringBuilder strSql = new StringBuilder();

            // Optional fields default to empty strings when their column is absent or blank, so ''
            // is written rather than NULL.
            string ChangeType = "";
            String ContractTypeName = "";
            String ContractTypeCode = "";

            if (Row.Table.Columns.Contains("ChangeType") && Row["ChangeType"].ToString().Trim() != "")
            {
                ChangeType = Row["ChangeType"].ToString().Trim();
            }
            if (Row.Table.Columns.Contains("ContractTypeName") && Row["ContractTypeName"].ToString().Trim() != "")
            {
                ContractTypeName = Row["ContractTypeName"].ToString().Trim();
            }
            if (Row.Table.Columns.Contains("ContractTypeCode") && Row["ContractTypeCode"].ToString().Trim() != "")
            {
                ContractTypeCode = Row["ContractTypeCode"].ToString().Trim();
            }

            // OpType is required, and only the exact value "add" inserts; any other value updates
            // the row keyed by AuditID. Both paths write OrderId as 0 and require the AuditType,
            // WorkFlowID, Memo and WorkFlowName columns.
            if (Row["OpType"].ToString() == "add")
            {
                //保存
                strSql
                    .Append("insert into Tb_HSPR_AuditCorpCostItemContract([AuditID],[OrderId],[AuditType],[ChangeType],[ContractTypeName],[ContractTypeCode],[WorkFlowID],[Memo],[WorkFlowName])");
                // newid() lets SQL Server generate the AuditID, and every value, including
                // OrderId, is written as a quoted string literal.
                strSql.AppendFormat(
                    " values(newid(),'{0}','{1}','{2}','{3}','{4}','{5}','{6}','{7}')",
                        0,
                        Row["AuditType"].ToString().Replace("'", "''"),
                        ChangeType.Replace("'", "''"),
                        ContractTypeName.Replace("'", "''"),
                        ContractTypeCode.Replace("'", "''"),
                        Row["WorkFlowID"].ToString().Replace("'", "''"),
                        Row["Memo"].ToString().Replace("'", "''"),
                        Row["WorkFlowName"].ToString().Replace("'", "''"));

            }
            else
            {
                //修改
                strSql.AppendFormat(@"UPDATE [dbo].[Tb_HSPR_AuditCorpCostItemContract] set
                                           [OrderId] = '{0}'
                                          ,[AuditType] = '{1}'
                                          ,[ChangeType] ='{2}'
                                          ,[ContractTypeName] = '{3}'
                                          ,[ContractTypeCode] = '{4}'
                                          ,[WorkFlowID] = '{5}'
                                          ,[Memo] = '{6}'
                                          ,[WorkFlowName]='{7}'
                                     WHERE AuditID='{8}' ", 0,
                                      Row["AuditType"].ToString().Replace("'", "''"),
                                      ChangeType.Replace("'", "''"),
                                       ContractTypeName.Replace("'", "''"),
                                       ContractTypeCode.Replace("'", "''"),
                                       Row["WorkFlowID"].ToString().Replace("'", "''"),
                                       Row["Memo"].ToString().Replace("'", "''"),
                                       Row["WorkFlowName"].ToString().Replace("'", "''"),
                                       Row["AuditID"].ToString().Replace("'", "''"));

            }


            // A single statement runs per call, and "true" is returned even if an update matched
            // no row.
            new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(strSql.ToString());
            strJson = "true";
            return strJson;
        }
    }
}
