/*
 * Computes order fee amounts and runs cost-budget operations on change types and contract types.
 * Cal.CalFees sets an order's OrderAmount and TotalAmount from its standard amount, an optional
 * count-times-price formula and the DueAmount of the first row of a paged fee query on the same
 * OrderCode. CostBudget.Operate reads the first row of the incoming DataTable, switches on an
 * operation name, and calls the business-rule layer, two stored procedures or a paging procedure.
 * Query operations return JSON and write-only ones return an empty string. Most calls use
 * BasePage's login connection string, but the paging query runs through
 * PubConstant.PrivateConnectionString.
 */
using System;
using System.Data;
using DBComTables.Management;
using DBComTables.CalCulator;
using BusinessRule;
using System.Data.OleDb;
using KernelDev.DataAccess;
using System.Data.SqlClient;
using System.Web;
using System.Net.Mail;
using HM.DBUtility;
using Common;
using DBComTables.CostBudget;
using DbHelperSQL = HM.DBUtility.DbHelperSQL;
namespace Libraries
{
    public class Cal
    {
        /// <summary>
        /// 计算费项
        /// </summary>
        /// <param name="Item"></param>
        public static DBComTables.Management.TbManagementOrder CalFees(DBComTables.Management.TbManagementOrder Item)
        {
            #region
            // BasePage is created here only to supply LoginSQLConnStr for the fee query below.
            BasePage Bp = new BasePage();
            DBComTables.Management.TbManagementOrder Order;
            Order = Item;
            // Both amounts start as the standard amount, so a formula name matching neither branch
            // keeps StanAmount as the order amount.
            Order.OrderAmount = Order.StanAmount.ToString();
            Order.TotalAmount = Order.StanAmount.ToString();
            if (Item.StanFormulaName == "按数量*单价计算") //按数量*单价计算
            {
                // If OrderCount parses as 3 and StanAmount as 12.50, OrderAmount becomes "37.50".
                Order.OrderAmount = Convert.ToString(AppGlobal.StrToInt(Item.OrderCount.ToString()) * AppGlobal.StrToDec(Order.StanAmount.ToString()));
                // This TotalAmount is provisional; it is replaced after the fee lookup.
                Order.TotalAmount = Order.OrderAmount.ToString();
            }
            // This formula name uses the same arithmetic on the same OrderCount field as the
            // branch above.
            if (Item.StanFormulaName == "按用量*单价计算") //按用量*单价计算
            {
                Order.OrderAmount = Convert.ToString(AppGlobal.StrToInt(Item.OrderCount.ToString()) * AppGlobal.StrToDec(Order.StanAmount.ToString()));
                Order.TotalAmount = Order.OrderAmount.ToString();
            }
            #endregion
            #region
            //计算费项列表专项费用合计
            decimal d_DueAmount = 0.00m;
            Int32 iCountRow;
            Int32 iPageCount;
            DataTable DtList;
            BusinessRule.TWBusinRule ObjRule = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
            string strWhere = "";
            // Single quotes are doubled so the order code stays inside the SQL string literal.
            strWhere += " AND OrderCode='" + Order.OrderCode.ToString().Replace("'", "''") + "'";
            // The query asks for page 1 with 100 rows, but only the first row's DueAmount is used.
            DtList = ObjRule.HSPR_HandFees_Base_CutPage(out iPageCount, out iCountRow,
                strWhere, 1, 100);
            // With no matching fee rows, d_DueAmount stays 0 and the total equals the order
            // amount.
            if (DtList.Rows.Count > 0)
            {
                DataRow Dr = DtList.Rows[0];
                d_DueAmount = AppGlobal.StrToDec(Dr["DueAmount"].ToString());
            }
            // With OrderAmount "37.50" and DueAmount 10, TotalAmount becomes "47.50".
            Order.TotalAmount = (AppGlobal.StrToDec(Order.OrderAmount) + d_DueAmount).ToString();
            #endregion
            return Order;
        }
    }

    /// <summary>
    /// 成本预算
    /// </summary>
    public class CostBudget : PubInfo
    {
        /// <summary>
        /// Supplies the login connection string to Operate and to every helper in this class.
        /// </summary>
        BasePage Bp = new BasePage();

        /// <summary>
        /// Reassigned with a fresh DataAccess on each stored-procedure helper call.
        /// </summary>
        KernelDev.DataAccess.DataAccess DAccess;

        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            #region 操作
            string str = "";
            // Every operation reads its inputs from this row, so Data must contain at least one
            // row or the indexer throws.
            DataRow Row = Data.Rows[0];
            DataSet DS = new DataSet();
            DataTable DT;

            Int32 iPageCount, iCountRow;
            string strWhere = "";

            // Each business-rule object below is built on this connection string.
            string DbSource = Bp.LoginSQLConnStr.ToString(); ;

            // An unknown OpType hits the default case and returns an empty string.
            switch (OpType)
            {
                case "SaveChangeType"://新增变更
                    #region
                    DBComTables.CostBudget.TbCostBudgetCostChangeType Saveddt = new DBComTables.CostBudget.TbCostBudgetCostChangeType();
                    // New change types get a fresh GUID string as their Code.
                    Saveddt.Code = Guid.NewGuid().ToString();
                    Saveddt.CostChangeTypeCode = Row["CostChangeTypeCode"].ToString();
                    Saveddt.CostChangeTypeName = Row["CostChangeTypeName"].ToString();
                    Saveddt.Sort = AppGlobal.StrToInt(Row["Sort"].ToString());
                    new BusinessRule.TWCostBudget(DbSource).CostChangeTypeInsert(ref Saveddt);
                    break; ;
                #endregion
                case "DelChangeType"://删除变更
                    #region
                    // Deletion is keyed only on the Code column of the row.
                    new BusinessRule.TWCostBudget(DbSource).CostChangeTypeDelete(Row["Code"].ToString());
                    break;
                    #endregion
                case "UpdateChangeType"://更新变更
                    #region
                    DBComTables.CostBudget.TbCostBudgetCostChangeType UpdDt = new DBComTables.CostBudget.TbCostBudgetCostChangeType();
                    // The update is keyed on the existing Code taken from the row, not a new GUID.
                    UpdDt.Code = Row["Code"].ToString();
                    UpdDt.CostChangeTypeCode = Row["CostChangeTypeCode"].ToString();
                    UpdDt.CostChangeTypeName = Row["CostChangeTypeName"].ToString();
                    UpdDt.Sort = AppGlobal.StrToInt(Row["Sort"].ToString());
                    new BusinessRule.TWCostBudget(DbSource).CostChangeTypeUpdate(ref UpdDt);
                    break;
                    #endregion
                case "SelChangeType"://查询变更
                    #region
                    // Each non-empty filter adds a LIKE clause; with both empty, no condition is
                    // added and all change types are paged.
                    if (Row["CostChangeTypeName"].ToString() != "")
                    {
                        strWhere = strWhere + " AND CostChangeTypeName LIKE '%" + AppGlobal.ChkStr(Row["CostChangeTypeName"].ToString()) + "%'";
                    }
                    if (Row["CostChangeTypeCode"].ToString() != "")
                    {
                        strWhere = strWhere + " AND CostChangeTypeCode LIKE '%" + AppGlobal.ChkStr(Row["CostChangeTypeCode"].ToString()) + "%'";
                    }
                    // Paging values come from the List_1_CurrPage and List_1_PageSize columns;
                    // results are sorted by Sort with direction 0 and all columns selected.
                    DS = ChangeType_CutPage(out iPageCount, out iCountRow, strWhere, Convert.ToInt32(Row["List_1_CurrPage"]), Convert.ToInt32(Row["List_1_PageSize"].ToString()), "Sort", 0, "*");
                    str = JSONHelper.FromDataSet(DS);
                    break;
                    #endregion
                case "SelContractType":
                    #region
                    DBComTables.CostBudget.TbCostBudgetContractType p;
                    p = new DBComTables.CostBudget.TbCostBudgetContractType();
                    // Returns only contract types whose SortCode equals the row's value.
                    p.SQLEx = " AND SortCode='" + Row["SortCode"].ToString().Replace("'", "''") + "'";
                    DT = new BusinessRule.TWCostBudget(DbSource).ContractTypeFilter(ref p);
                    str = JSONHelper.FromDataTable(DT);
                    break;
                    #endregion
                case "SaveContractType":
                    #region
                    DBComTables.CostBudget.TbCostBudgetContractType Save;
                    Save = new DBComTables.CostBudget.TbCostBudgetContractType();
                    Save.Code = Row["Code"].ToString();
                    Save.SortCode = Row["SortCode"].ToString();
                    Save.TypeName = Row["TypeName"].ToString();
                    Save.TypeCode = Row["TypeCode"].ToString();
                    // After the update, the full list of non-deleted contract types is reloaded so
                    // the caller gets the refreshed list.
                    new BusinessRule.TWCostBudget(DbSource).ContractTypeUpdate(ref Save);
                    Save = new DBComTables.CostBudget.TbCostBudgetContractType();
                    // SQLEx carries both the filter and the ORDER BY clause, so it is appended at
                    // the end of the query.
                    Save.SQLEx = "  AND ISNULL(IsDelete,0)=0 Order by SortCode ASC";
                    DT = new BusinessRule.TWCostBudget(DbSource).ContractTypeFilter(ref Save);
                    str = JSONHelper.FromDataTable(DT);
                    break;
                    #endregion
                case "AddContractType":
                    #region
                    DBComTables.CostBudget.TbCostBudgetContractType Add;
                    Add = new DBComTables.CostBudget.TbCostBudgetContractType();
                    Add.Code = Guid.NewGuid().ToString();
                    // The row's SortCode is passed to a stored procedure, and the SortCode it
                    // returns is stored for the new entry.
                    Add.SortCode = GetContractTypeCode(Row["SortCode"].ToString());
                    Add.TypeName = Row["TypeName"].ToString();
                    Add.TypeCode = Row["TypeCode"].ToString();
                    new BusinessRule.TWCostBudget(DbSource).ContractTypeInsert(ref Add);

                    Add = new DBComTables.CostBudget.TbCostBudgetContractType();
                    Add.SQLEx = " AND ISNULL(IsDelete,0)=0 Order by SortCode ASC";
                    DT = new BusinessRule.TWCostBudget(DbSource).ContractTypeFilter(ref Add);
                    str = JSONHelper.FromDataTable(DT);
                    break;
                    #endregion
                case "DelContractType":
                    #region
                    // Deletion goes through a stored procedure by SortCode, and the list is then
                    // reloaded the same way as after a save.
                    DelContractTypeCode(Row["SortCode"].ToString());
                    DBComTables.CostBudget.TbCostBudgetContractType ObjInfo;
                    ObjInfo = new DBComTables.CostBudget.TbCostBudgetContractType();
                    ObjInfo = new DBComTables.CostBudget.TbCostBudgetContractType();
                    ObjInfo.SQLEx = "  AND ISNULL(IsDelete,0)=0 Order by SortCode ASC";
                    DT = new BusinessRule.TWCostBudget(DbSource).ContractTypeFilter(ref ObjInfo);
                    str = JSONHelper.FromDataTable(DT);
                    break;
                    #endregion
                default: break;

            }
            #endregion
            return str;
        }

        /// <summary>
        /// 删除合同类别编码
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        private string DelContractTypeCode(string Code)
        {
            // The returned string is never filled, so callers get an empty string.
            string str = "";
            DAccess = new KernelDev.DataAccess.DataAccess(Bp.LoginSQLConnStr);
            DbParamters PList = new DbParamters();
            PList.CommandText = "Proc_CostBudget_DelContractCode";
            PList.CommandType = CommandType.StoredProcedure;
            PList.ProcParamters = "@Code";
            PList.Add("Code", Code, 36);
            DAccess.Excute(PList);
            return str;
        }

        /// <summary>
        /// 合同类别编码
        /// </summary>
        /// <param name="Code"></param>
        /// <returns></returns>
        private string GetContractTypeCode(string Code)
        {
            string str = "";
            DAccess = new KernelDev.DataAccess.DataAccess(Bp.LoginSQLConnStr);
            DbParamters PList = new DbParamters();
            PList.CommandText = "Proc_CostBudget_GetContractCode";
            PList.CommandType = CommandType.StoredProcedure;
            PList.ProcParamters = "@Code";
            PList.Add("Code", Code, 36);
            // The procedure is expected to return at least one row with a SortCode column; an
            // empty result makes the Rows[0] access throw.
            DataTable DT = DAccess.DataTable(PList);
            str = DT.Rows[0]["SortCode"].ToString();
            return str;
        }

        /// <summary>
        /// 成本预算--变更类型
        /// </summary>
        /// <param name="PageCount"></param>
        /// <param name="Counts"></param>
        /// <param name="StrCondition"></param>
        /// <param name="PageIndex"></param>
        /// <param name="PageSize"></param>
        /// <param name="SortField"></param>
        /// <param name="Sort"></param>
        /// <param name="Fields"></param>
        /// <returns></returns>
        public DataSet ChangeType_CutPage(out int PageCount, out int Counts,
                                   string StrCondition,
                                   int PageIndex,
                                   int PageSize,
                                   string SortField,
                                   int Sort, string Fields)
        {
            // This assigns a static property, so it changes the connection string for every later
            // DbHelperSQL user in the process.
            DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            // The array order is relied on below: indexes 0 to 6 are inputs, and 7 and 8 are
            // output parameters read after the call.
            SqlParameter[] parameters ={
				new SqlParameter("@FldName", SqlDbType.VarChar,255),
            	new SqlParameter("@PageSize", SqlDbType.Int),
            	new SqlParameter("@PageIndex", SqlDbType.Int),
            	new SqlParameter("@FldSort", SqlDbType.VarChar,1000),
                new SqlParameter("@Sort", SqlDbType.Int),
                new SqlParameter("@StrCondition", SqlDbType.VarChar,8000),
                new SqlParameter("@Id", SqlDbType.VarChar,50),
                new SqlParameter("@PageCount", SqlDbType.Int,4, ParameterDirection.Output,false,0,0,String.Empty,DataRowVersion.Default,null),
                new SqlParameter("@Counts",SqlDbType.Int,4, ParameterDirection.Output,false,0,0,String.Empty,DataRowVersion.Default,null)};
            // 如果分页字段为空，则默认查询*
            if (Fields == "" || Fields == null)
            {
                // A null or empty field list falls back to selecting all columns.
                parameters[0].Value = "*";
            }
            else
            {
                parameters[0].Value = Fields;
            }
            parameters[1].Value = PageSize;
            parameters[2].Value = PageIndex;
            parameters[3].Value = SortField;
            // Any nonzero Sort is passed as 1, so only two sort directions reach the procedure.
            if (Sort == 0)
            {
                parameters[4].Value = 0;
            }
            else
            {
                parameters[4].Value = 1;
            }
            // The full SELECT text is passed as the condition; "WHERE 1=1" lets StrCondition,
            // which starts with " AND", be appended directly.
            parameters[5].Value = "SELECT " + Fields + " FROM Tb_CostBudget_CostChangeType WHERE 1=1 " + StrCondition;
            // Code is passed as the key column the paging procedure works with.
            parameters[6].Value = "Code";

            DbHelperSQLP Dbsqlp = new DbHelperSQLP(PubConstant.PrivateConnectionString);
            // The result table inside the DataSet is named RetDataSet.
            DataSet ds = Dbsqlp.RunProcedure("Proc_System_TurnPage", parameters, "RetDataSet");
            // Output parameter values are available only after RunProcedure has executed.
            PageCount = Convert.ToInt32(parameters[7].Value);
            Counts = Convert.ToInt32(parameters[8].Value);
            return ds;
        }
    }
}
