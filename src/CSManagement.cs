/*
 * Dispatches management requests for service types, suppliers, services, orders and fee lists,
 * each picked by a command string and answered with a JSON string. Operate reads its arguments
 * from the first row of the request table and matches the command. List commands add SQL
 * conditions and a data-scope clause to a filter string. They then call one of four paging
 * helpers, which wrap that string in a SELECT over a view and run Proc_System_TurnPage. Type
 * commands call stored procedures through the shared DAccess field and return the rebuilt type
 * tree. Single-record lookups and saves go through TWManagement, and every SQL statement uses the
 * login connection held by the Bp field.
 */
using System;
using System.Linq;
using System.Data;
using KernelDev.DataAccess;
using DBComTables;
using ELBELIA.DBUtility;
using System.Data.SqlClient;
using DBComTables.Management;
using BusinessRule;
using DBComTables.SystemManage;
using DbHelperSQL = ELBELIA.DBUtility.DbHelperSQL;

namespace Libraries
{
    /// <summary>
    /// Implements the Operate override inherited from PubInfo, so callers reach every feature below
    /// through one method with an OpType string and a parameter table.
    /// </summary>
    public class CSManagement:PubInfo
    {
        /// <summary>
        /// Shared data-access object, reassigned with a new DataAccess on each call to DelTypeCode
        /// or GetTypeCode; it holds no state that carries from one call to the next.
        /// </summary>
        DataAccess DAccess;
        /// <summary>
        /// Created once per instance; its LoginSQLConnStr, LoginUserCode and LoginRoles supply the
        /// connection and the user or role values used in the data-scope clauses.
        /// </summary>
        BasePage Bp = new BasePage();
        /// <summary>
        /// 服务管理接口
        /// </summary>
        /// <param name="OpType">指令</param>
        /// <param name="Data">请求参数表</param>
        /// <returns>json格式字符串</returns>
        public override string Operate(string OpType, DataTable Data)
        {
            // Stays empty for commands that set no result and for an unknown OpType, so
            // DelSupplier, DelService, SaveSupplier and SaveService all return an empty string.
            string strRet = "";
            // Every argument comes from the first row, so an empty table throws here before any
            // command runs, and indexing a column the caller did not send throws when that case
            // reads it.
            DataRow dr=Data.Rows[0];
            DataSet ds=new DataSet();
            DataTable T = new DataTable();
            string SQLEx = "";
            int PageCount = 0;
            int Counts = 0;
            // Read once so that each TWManagement instance built in the cases below uses the same
            // login connection.
            string connStr = Bp.LoginSQLConnStr.ToString();
            switch (OpType)
            {
                
                // Escapes SortCode with SqlText and filters types on an exact SortCode match,
                // returning the matching rows as JSON.
                case "SelManagementType":
                    TbManagementType TbManagementType = new TbManagementType();
                    TbManagementType.SQLEx = " AND SortCode='" + SqlText(dr["SortCode"]) + "'";
                    T = new TWManagement(connStr).ManagementTypeFilter(ref TbManagementType);
                    strRet = JSONHelper.FromDataTable(T);
                    break;
                // Updates an existing type and returns the whole tree. SortCode is set up to three
                // times and the last write wins: the request value, then a code from
                // GetTypeCode(LastSortCode), then a root code if the IsRoot column exists.
                case "SaveManagementType":
                    TbManagementType TbManagementType1 = new TbManagementType();
                    TbManagementType1.Code = dr["Code"].ToString();
                    TbManagementType1.SortCode = dr["SortCode"].ToString();
                    // With LastSortCode "A01" the stored procedure is asked for a code based on
                    // it; with an empty LastSortCode the SortCode sent by the caller is kept.
                    if (dr["LastSortCode"].ToString() != "")
                    {

                        TbManagementType1.SortCode = GetTypeCode(dr["LastSortCode"].ToString());
                        
                    }

                    // Only the presence of the column is tested, not its value, so a request that
                    // sends IsRoot as false still gets a root-level code.
                    if (dr.Table.Columns.Contains("IsRoot"))
                    {
                        TbManagementType1.SortCode = GetTypeCode("");
                    }

                    TbManagementType1.TypeName = dr["TypeName"].ToString();
                    TbManagementType1.Memo = dr["Memo"].ToString();
                    // The Sort text goes through AppGlobal.StrToInt and back to a string before it
                    // is stored.
                    TbManagementType1.Sort =AppGlobal.StrToInt( dr["Sort"].ToString()).ToString();
                    TbManagementType1.TypeCode = dr["TypeCode"].ToString();
                    new TWManagement(connStr).ManagementTypeUpdate(ref TbManagementType1);

                    TbManagementType = new TbManagementType();
                    TbManagementType.SQLEx = "  AND ISNULL(IsDelete,0)=0 Order by SortCode ASC";
                    T = new TWManagement(connStr).ManagementTypeFilter(ref TbManagementType);
                    // Answers with the full tree from GetEasyUiTree, which reads the types again
                    // after the update, rather than with the single saved record.
                    strRet = GetEasyUiTree();
                    break;

                // Creates a type with a new GUID as its Code. Its SortCode comes from GetTypeCode,
                // with an empty parent code for a root and the request's SortCode otherwise.
                case "AddManagementType":
                    TbManagementType TbManagementType2 = new TbManagementType();
                    TbManagementType2.Code = Guid.NewGuid().ToString();
                    
                    
                    // As in the save case, the IsRoot column only has to be present; when it is
                    // absent, the caller's SortCode is passed to GetTypeCode as the base for the
                    // new code.
                    if (dr.Table.Columns.Contains("IsRoot"))
                    {
                        TbManagementType2.SortCode = GetTypeCode("");
                    }
                    else
                    {
                        TbManagementType2.SortCode = GetTypeCode(dr["SortCode"].ToString());
                    }

                    TbManagementType2.TypeName = dr["TypeName"].ToString();
                    TbManagementType2.TypeCode = dr["TypeCode"].ToString();
                    TbManagementType2.Memo = dr["Memo"].ToString();
                    TbManagementType2.Sort = AppGlobal.StrToInt(dr["Sort"].ToString()).ToString();
                    new TWManagement(connStr).ManagementTypeInsert(ref TbManagementType2);
                   
                    strRet = GetEasyUiTree();
                    break;

                // Deletes through the Proc_Management_DelTypeCode procedure, keyed on SortCode,
                // and then returns the rebuilt tree.
                case "DelManagementType":
                    // Runs before the tree is read, so the JSON returned reflects the state after
                    // the delete.
                    DelTypeCode(dr["SortCode"].ToString());
                    TbManagementType TbManagementType3 = new TbManagementType();

                    TbManagementType = new TbManagementType();
                    TbManagementType.SQLEx = "  AND ISNULL(IsDelete,0)=0 Order by SortCode ASC";
                    T = new TWManagement(connStr).ManagementTypeFilter(ref TbManagementType);
                   
                    strRet = GetEasyUiTree();
                    break;

                // Returns the type tree without changing anything.
                case "GetEasyUiTree":
                    strRet = GetEasyUiTree();
                    break;
                // Deletes a supplier by SupplierCode. No result string is set, so the caller gets
                // an empty response.
                case "DelSupplier":
                    new TWManagement(connStr).SupplierDelete(dr["SupplierCode"].ToString());
                    break;
                // Builds a supplier filter from three optional text fields. Each non-empty field
                // adds a contains match (LIKE '%value%'), and empty fields add nothing.
                case "GetSupplierList":
                    SQLEx = "";
                    if (dr["OrganName"].ToString() != "")
                    {
                        // One search box is matched against both OrganName and CommName, joined by
                        // OR inside parentheses so the AND chain around it stays intact.
                        SQLEx = SQLEx + " and (OrganName like '%" + SqlText(dr["OrganName"]) + "%' OR CommName LIKE '%" + SqlText(dr["OrganName"]) + "%')";
                    }
                    if (dr["BussName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and BussName like '%" + SqlText(dr["BussName"]) + "%'";
                    }
                    if (dr["ContactPhone"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and ContactPhone like '%" + SqlText(dr["ContactPhone"]) + "%'";
                    }
                    // Restricts rows to the login user's data scope: the row's OrganCode is in the
                    // user's organ list, or its CommID is in the user's community list. ISNULL
                    // maps a null CommID to 0 on both sides, so a row with no CommID passes
                    // whenever the view has a scope row whose CommID is null or 0.
                    SQLEx = SQLEx + " AND (OrganCode IN (SELECT OrganCode FROM view_Sys_User_RoleData_Filter WHERE UserCode='" + Bp.LoginUserCode.ToString() + "')"
                            + " OR  ISNULL(CommID,0) IN (SELECT ISNULL(CommID,0) FROM view_Sys_User_RoleData_Filter WHERE UserCode='" + Bp.LoginUserCode.ToString() + "'))";


                    // page and rows come from the request, so a missing or non-numeric value
                    // throws in Convert.ToInt32. Results are ordered by BussName with sort flag 0.
                    ds = GetSupplierList(out PageCount, out Counts, SQLEx, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "BussName", 0);

                    strRet = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Does the same as GetSupplierList but reads the Sel-prefixed field names, so a
                // second supplier search form can post its own field names.
                case "GetSupplierListSel":
                    SQLEx = "";
                    if (dr["SelOrganName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and (OrganName like '%" + SqlText(dr["SelOrganName"]) + "%' OR CommName LIKE '%" + SqlText(dr["SelOrganName"]) + "%')";
                    }
                    if (dr["SelBussName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and BussName like '%" + SqlText(dr["SelBussName"]) + "%'";
                    }
                    if (dr["SelContactPhone"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and ContactPhone like '%" + SqlText(dr["SelContactPhone"]) + "%'";
                    }
                    SQLEx = SQLEx + " AND (OrganCode IN (SELECT OrganCode FROM view_Sys_User_RoleData_Filter WHERE UserCode='" + Bp.LoginUserCode.ToString() + "')"
                            + " OR  ISNULL(CommID,0) IN (SELECT ISNULL(CommID,0) FROM view_Sys_User_RoleData_Filter WHERE UserCode='" + Bp.LoginUserCode.ToString() + "'))";


                    ds = GetSupplierList(out PageCount, out Counts, SQLEx, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "BussName", 0);

                    strRet = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Deletes a service by ServiceCode and, like DelSupplier, returns an empty string.
                case "DelService":
                    new TWManagement(connStr).ServiceDelete(dr["ServiceCode"].ToString());
                    break;
                // Loads one supplier by exact SupplierCode and returns the rows as JSON.
                case "SearchSupplier":
                    TbManagementSupplier TbManagementSupplier = new TbManagementSupplier();
                    TbManagementSupplier.SQLEx = " AND SupplierCode='" + SqlText(dr["SupplierCode"]) + "'";
                    T = new TWManagement(connStr).SupplierFilter(ref TbManagementSupplier);
                    strRet = JSONHelper.FromDataTable(T);
                    break;
                // FillModel copies the row into the model first. An empty SupplierCode then means
                // insert with a fresh GUID as the key, and any other value means update.
                case "SaveSupplier":
                    TbManagementSupplier TbManagementSupplier2 = new TbManagementSupplier();
                    DBComTables.AppGlobal.FillModel(dr, TbManagementSupplier2);//类型赋值 
                    if (dr["SupplierCode"].ToString() == "")//新增
                    {
                        TbManagementSupplier2.SupplierCode = Guid.NewGuid().ToString();
                        
                        new TWManagement(connStr).SupplierInsert(ref TbManagementSupplier2);
                        
                    }
                    else
                    {
                        new TWManagement(connStr).SupplierUpdate(ref TbManagementSupplier2);
                    }
                    break;

                // Service list with seven optional contains filters. An empty field is skipped, so
                // a request with every field blank returns only the scope and delete conditions.
                case "GetServiceList":
                    SQLEx = "";
                    if (dr["OrganName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and (OrganName like '%" + SqlText(dr["OrganName"]) + "%' OR CommName LIKE '%" + SqlText(dr["OrganName"]) + "%')";
                    }
                    if (dr["TypeName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and TypeName like '%" + SqlText(dr["TypeName"]) + "%'";
                    }
                    if (dr["ServiceName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and ServiceName like '%" + SqlText(dr["ServiceName"]) + "%'";
                    }
                    if (dr["BussName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and BussName like '%" + SqlText(dr["BussName"]) + "%'";
                    }
                    if (dr["ServiceState"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and ServiceState like '%" + SqlText(dr["ServiceState"]) + "%'";
                    }
                    if (dr["IsPublish"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and IsPublish like '%" + SqlText(dr["IsPublish"]) + "%'";
                    }
                    if (dr["CommNames"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and CommNames like '%" + SqlText(dr["CommNames"]) + "%'";
                    }
                    // CommID is optional here and is tested by column presence. When present, it
                    // is matched as a substring of the CommIDs text column, so a CommID of "1"
                    // also matches a CommIDs value that contains "12".
                    if (dr.Table.Columns.Contains("CommID"))
                    {
                        SQLEx = SQLEx + " AND ISNULL(CommIDs,'') LIKE '%" + SqlText(dr["CommID"]) + "%'";
                    }

                    SQLEx = SQLEx + " AND (OrganCode IN (SELECT OrganCode FROM view_Sys_User_RoleData_Filter WHERE UserCode='" + Bp.LoginUserCode.ToString() + "')"
                            + " OR  ISNULL(CommID,0) IN (SELECT ISNULL(CommID,0) FROM view_Sys_User_RoleData_Filter WHERE UserCode='" + Bp.LoginUserCode.ToString() + "'))";
                    // Logically deleted services, where IsDelete is non-zero, are excluded. A null
                    // IsDelete counts as not deleted.
                    SQLEx += " AND ISNULL(IsDelete,0)=0";

                    // Services are ordered by their Sort column with sort flag 0.
                    ds = GetServiceList(out PageCount, out Counts, SQLEx, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "Sort", 0);

                    strRet = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Service picker search using ServiceSel_-prefixed fields. Its CommID filter is
                // applied only when the value is non-empty, not just when the column is present.
                case "GetSelServiceList":
                    SQLEx = "";
                    if (dr["ServiceSel_ServiceName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and ServiceName like '%" + SqlText(dr["ServiceSel_ServiceName"]) + "%'";
                    }
                    if (dr["ServiceSel_ServiceTel"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and ServiceTel like '%" + SqlText(dr["ServiceSel_ServiceTel"]) + "%'";
                    }
                    if (dr["ServiceSel_CommID"].ToString() != "")
                    {
                        SQLEx = SQLEx + " AND ISNULL(CommIDs,'') LIKE '%" + SqlText(dr["ServiceSel_CommID"]) + "%'";
                    }
                    SQLEx = SQLEx + " AND (OrganCode IN (SELECT OrganCode FROM view_Sys_User_RoleData_Filter WHERE UserCode='" + Bp.LoginUserCode.ToString() + "')"
                            + " OR  ISNULL(CommID,0) IN (SELECT ISNULL(CommID,0) FROM view_Sys_User_RoleData_Filter WHERE UserCode='" + Bp.LoginUserCode.ToString() + "'))";
                    SQLEx += " AND ISNULL(IsDelete,0)=0";


                    ds = GetServiceList(out PageCount, out Counts, SQLEx, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "Sort", 0);

                    strRet = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Loads one service by exact ServiceCode and returns it as JSON.
                case "SearchService":
                    TbManagementService TbManagementService = new TbManagementService();
                    TbManagementService.SQLEx = " AND ServiceCode='" + SqlText(dr["ServiceCode"]) + "'";
                    T = new TWManagement(connStr).ServiceFilter(ref TbManagementService);
                    strRet = JSONHelper.FromDataTable(T);
                    break;
                // Same insert-or-update choice as SaveSupplier: an empty ServiceCode gets a new
                // GUID and an insert, otherwise the row is updated.
                case "SaveService":
                    TbManagementService TbManagementService2 = new TbManagementService();
                    DBComTables.AppGlobal.FillModel(dr, TbManagementService2);//类型赋值 
                    if (dr["ServiceCode"].ToString() == "")//新增
                    {
                        TbManagementService2.ServiceCode = Guid.NewGuid().ToString();

                        new TWManagement(connStr).ServiceInsert(ref TbManagementService2);

                    }
                    else
                    {
                        new TWManagement(connStr).ServiceUpdate(ref TbManagementService2);
                    }
                    break;

                // Order search. It starts with the not-deleted condition and adds text, date and
                // status filters. Scope comes from the login roles rather than the user code used
                // for suppliers and services.
                case "SearchOrderList":
                    SQLEx = " AND ISNULL(IsDelete,0)=0";
                    if (dr["OrganName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and (OrganName like '%" + SqlText(dr["OrganName"]) + "%' OR CommName LIKE '%" + SqlText(dr["OrganName"]) + "%')";
                    }
                    if (dr["ServiceName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and ServiceName like '%" + SqlText(dr["ServiceName"]) + "%'";
                    }
                    if (dr["ContactTel"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and ContactTel like '%" + SqlText(dr["ContactTel"]) + "%'";
                    }
                    SQLEx = SQLEx + " AND ISNULL(IsDelete,0)=0";
                    
                    // Single quotes are stripped from LoginRoles so the role list cannot end the
                    // quoted literal early. CHARINDEX then keeps a CommID when its RoleCode
                    // appears anywhere in that string; with roles "R1,R2", a RoleCode of "R2" is
                    // found at position 4.
                    SQLEx = SQLEx + " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'","").ToString() + "')>0)";

                    if (dr["OrderMethod"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and OrderMethod like '%" + SqlText(dr["OrderMethod"]) + "%'";
                    }
                    if (dr["BussName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and BussName like '%" + SqlText(dr["BussName"]) + "%'";
                    }
                    if (dr["CustName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and CustName like '%" + SqlText(dr["CustName"]) + "%'";
                    }
                    if (dr["RoomSign"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and RoomSign like '%" + SqlText(dr["RoomSign"]) + "%'";
                    }
                    if (dr["OrderNum"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and OrderNum like '%" + SqlText(dr["OrderNum"]) + "%'";
                    }
                    // Dates are compared as quoted literals, so StartDate keeps orders starting on
                    // or after the given value and EndDate keeps orders ending on or before it.
                    // Either bound can be left empty.
                    if (dr["StartDate"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and StartDate >= '" + SqlText(dr["StartDate"]) + "'";
                    }
                    if (dr["EndDate"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and EndDate <= '" + SqlText(dr["EndDate"]) + "'";
                    }

                    if (dr["IsPay"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and IsPay like '%" + SqlText(dr["IsPay"]) + "%'";
                    }
                    if (dr["IsAssign"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and IsAssign like '%" + SqlText(dr["IsAssign"]) + "%'";
                    }
                    if (dr["IsDeal"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and IsDeal like '%" + SqlText(dr["IsDeal"]) + "%'";
                    }
                    if (dr["IsExit"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and IsExit like '%" + SqlText(dr["IsExit"]) + "%'";
                    }


                    // Orders are sorted by OrderDate with sort flag 1, where the other lists pass
                    // 0.
                    ds = GetOrderList(out PageCount, out Counts, SQLEx, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "OrderDate", 1);

                    strRet = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Builds the same conditions as SearchOrderList. The only difference is that the
                // not-deleted condition is added once, after the first three filters.
                case "GetOrderList":
                    SQLEx = "";
                    if (dr["OrganName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and (OrganName like '%" + SqlText(dr["OrganName"]) + "%' OR CommName LIKE '%" + SqlText(dr["OrganName"]) + "%')";
                    }
                    if (dr["ServiceName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and ServiceName like '%" + SqlText(dr["ServiceName"]) + "%'";
                    }
                    if (dr["ContactTel"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and ContactTel like '%" + SqlText(dr["ContactTel"]) + "%'";
                    }
                    SQLEx = SQLEx + " AND ISNULL(IsDelete,0)=0";

                    SQLEx = SQLEx + " AND CommID IN(SELECT CommID FROM Tb_Sys_RoleData WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";

                    if (dr["OrderMethod"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and OrderMethod like '%" + SqlText(dr["OrderMethod"]) + "%'";
                    }
                    if (dr["BussName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and BussName like '%" + SqlText(dr["BussName"]) + "%'";
                    }
                    if (dr["CustName"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and CustName like '%" + SqlText(dr["CustName"]) + "%'";
                    }
                    if (dr["RoomSign"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and RoomSign like '%" + SqlText(dr["RoomSign"]) + "%'";
                    }
                    if (dr["OrderNum"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and OrderNum like '%" + SqlText(dr["OrderNum"]) + "%'";
                    }
                    if (dr["StartDate"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and StartDate >= '" + SqlText(dr["StartDate"]) + "'";
                    }
                    if (dr["EndDate"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and EndDate <= '" + SqlText(dr["EndDate"]) + "'";
                    }

                    if (dr["IsPay"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and IsPay like '%" + SqlText(dr["IsPay"]) + "%'";
                    }
                    if (dr["IsAssign"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and IsAssign like '%" + SqlText(dr["IsAssign"]) + "%'";
                    }
                    if (dr["IsDeal"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and IsDeal like '%" + SqlText(dr["IsDeal"]) + "%'";
                    }
                    if (dr["IsExit"].ToString() != "")
                    {
                        SQLEx = SQLEx + " and IsExit like '%" + SqlText(dr["IsExit"]) + "%'";
                    }


                    ds = GetOrderList(out PageCount, out Counts, SQLEx, Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "OrderDate", 1);

                    strRet = JSONHelper.ToEasyUiGrid(ds);
                    break;

                // Loads one order by exact OrderCode and returns it as JSON.
                case "SearchOrder":
                    TbManagementOrder TbManagementOrder = new TbManagementOrder();
                    TbManagementOrder.SQLEx = " AND OrderCode='" + SqlText(dr["OrderCode"]) + "'";
                    T = new TWManagement(connStr).OrderFilter(ref TbManagementOrder);
                    strRet = JSONHelper.FromDataTable(T);
                    break;

                // Fills an order model from the request and passes it through Cal.CalFees. It
                // returns the model that CalFees gives back, serialized as an object, and nothing
                // is written to the database here.
                case "GetOrderAmount"://试算总价款
                    TbManagementOrder TbManagementOrder1 = new TbManagementOrder();
                    AppGlobal.FillModel(dr, TbManagementOrder1);
                    TbManagementOrder1 = Cal.CalFees(TbManagementOrder1);
                    strRet = JSONHelper.FromObject(TbManagementOrder1);
                    break;

                // Hands the whole request row to Order.SaveOrder and returns that method's string
                // unchanged.
                case "SaveOrder":
                    strRet = Order.SaveOrder(dr);
                    break;

                // Fee lines for one order, matched on both the order's CommID and its OrderCode,
                // with both values escaped.
                case "GetFeesList":
                    SQLEx = "And CommID='" + SqlText(dr["OrderCommID"]) + "' and OrderCode = '" + SqlText(dr["OrderCode"]) + "'";
                    // Page index 1 and page size 100 are fixed here and do not come from the
                    // request. Results are ordered by FeesID with sort flag 0.
                    ds = GetFeesList(out PageCount, out Counts, SQLEx, 1, 100, "FeesID", 0);
                    strRet = JSONHelper.ToEasyUiGrid(ds);
                    break;
                // Hands the request row to Order.CancelOrder and returns its string result.
                case "CancelOrder":
                    strRet = Order.CancelOrder(dr);
                    break;

            }
            return strRet;
        }

        /// <summary>
        /// Makes a value fit inside a single-quoted SQL literal by doubling each single quote.
        /// Convert.ToString turns null and DBNull into an empty string, so an absent value becomes
        /// ''.
        /// </summary>
        private static string SqlText(object Value)
        {
            // For example, O'Neil becomes O''Neil, which SQL Server reads back as O'Neil inside
            // the quotes.
            return Convert.ToString(Value).Replace("'", "''");
        }

        /// <summary>
        /// Reads all non-deleted types ordered by SortCode and hands the table to EasyUiTree to
        /// build the tree JSON. Most type commands call it after their write, so the caller always
        /// gets the current tree.
        /// </summary>
        private string GetEasyUiTree()
        {
            // A local BasePage that shadows the Bp field, so the connection here is read from a
            // fresh instance rather than the one Operate used.
            BasePage Bp = new BasePage();
            TbManagementType TbManagementType = new TbManagementType();
            TbManagementType.SQLEx = "  AND ISNULL(IsDelete,0)=0 Order by SortCode ASC";
            DataTable T = new TWManagement(Bp.LoginSQLConnStr).ManagementTypeFilter(ref TbManagementType);
            EasyUiTree TETMenu = new EasyUiTree();
            // The columns passed are SortCode, TypeName, SortParentCode and Code, with an empty
            // string as the fifth argument, so the type table must carry all four of these
            // columns.
            string strMenu = TETMenu.GetTreeJsonByTable(T, "SortCode", "TypeName", "SortParentCode", "", "Code");
            return strMenu;
        }

        private string DelTypeCode(string Code)
        {
            string result = "";
            DAccess = new DataAccess(Bp.LoginSQLConnStr);
            DbParamters Ps = new DbParamters();
            Ps.CommandText = "Proc_Management_DelTypeCode";
            Ps.CommandType = CommandType.StoredProcedure;
            Ps.ProcParamters = "@Code";
            Ps.Add("Code", Code, DbType.String);
            // Executes without reading any result, so a delete that matches nothing still lets the
            // caller go on to rebuild the tree.
            DAccess.Excute(Ps);
            return result;
        }

        /// <summary>
        /// Asks Proc_Management_GetTypeCode for a SortCode derived from the given code; an empty
        /// code is used for root types. The value is read from the SortCode column of the first
        /// returned row.
        /// </summary>
        private string GetTypeCode(string Code)
        {
            string result = "";
            DAccess = new DataAccess(Bp.LoginSQLConnStr);
            DbParamters Ps = new DbParamters();
            Ps.CommandText = "Proc_Management_GetTypeCode";
            Ps.CommandType = CommandType.StoredProcedure;
            Ps.ProcParamters = "@Code";
            Ps.Add("Code", Code, DbType.String);
            DataTable T = DAccess.DataTable(Ps);
            // If the procedure returns no rows, Rows[0] throws, and the save or add that called
            // this fails before any write.
            result = T.Rows[0]["SortCode"].ToString();
            return result;
        }

        /// <summary>
        /// 获取供应商列表
        /// </summary>
        /// <param name="StrCondition"></param>
        /// <returns></returns>
        public DataSet GetSupplierList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort)
        {
            DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            // Parameters for Proc_System_TurnPage: @FldName, @PageSize, @PageIndex, @FldSort,
            // @Sort, @StrCondition and @Id as inputs, then @PageCount and @Counts as outputs. The
            // output values are read back by their array positions 7 and 8.
            SqlParameter[] parameters ={
                                   new SqlParameter("@FldName",SqlDbType.VarChar,255),
                                   new SqlParameter("@PageSize",SqlDbType.Int),
                                   new SqlParameter("@PageIndex",SqlDbType.Int),
                                   new SqlParameter("@FldSort",SqlDbType.VarChar,1000),
                                   new SqlParameter("@Sort",SqlDbType.Int),
                                   new SqlParameter("@StrCondition",SqlDbType.VarChar,8000),
                                   new SqlParameter("@Id",SqlDbType.VarChar,50),
                                   new SqlParameter("@PageCount",SqlDbType.Int,4,ParameterDirection.Output,false,0,0,"",DataRowVersion.Default,null),
                                   new SqlParameter("@Counts",SqlDbType.Int,4,ParameterDirection.Output,false,0,0,"",DataRowVersion.Default,null)
                               };
            // The field list is *, so every column of the view is returned.
            parameters[0].Value = "*";
            parameters[1].Value = PageSize;
            parameters[2].Value = PageIndex;
            parameters[3].Value = SortField;
            parameters[4].Value = Sort;
            // WHERE 1=1 lets each caller's condition string start with AND; an empty condition
            // leaves just the view's full row set under the scope rules. For example, " and
            // BussName like '%abc%'" is appended directly after it.
            parameters[5].Value = "SELECT * FROM View_Management_Supplier_Filter WHERE 1=1 " + StrCondition;
            // SupplierCode is passed as @Id, the key column given to the paging procedure for this
            // view.
            parameters[6].Value = "SupplierCode";
            // The command runs on PubConstant.PrivateConnectionString through DbHelperSQLP, not on
            // the login connection.
            DbHelperSQLP H = new DbHelperSQLP(PubConstant.PrivateConnectionString);//参数传值

            // The returned DataSet is serialized by JSONHelper.ToEasyUiGrid in Operate, which
            // sends the grid data back to the caller.
            DataSet ds = H.RunProcedure("Proc_System_TurnPage", parameters, "RetDataSet");
            // The outputs are read only after the procedure has run. If either comes back as
            // DBNull, its ToString gives an empty string and Convert.ToInt32 throws.
            PageCount = Convert.ToInt32(parameters[7].Value.ToString());
            Counts = Convert.ToInt32(parameters[8].Value.ToString());
            return ds;
        }

        /// <summary>
        /// 获取服务列表
        /// </summary>
        /// <param name="StrCondition"></param>
        /// <returns></returns>
        public DataSet GetServiceList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort)
        {
            // Follows the same steps as GetSupplierList; only the view and the key column differ.
            DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            SqlParameter[] parameters ={
                                   new SqlParameter("@FldName",SqlDbType.VarChar,255),
                                   new SqlParameter("@PageSize",SqlDbType.Int),
                                   new SqlParameter("@PageIndex",SqlDbType.Int),
                                   new SqlParameter("@FldSort",SqlDbType.VarChar,1000),
                                   new SqlParameter("@Sort",SqlDbType.Int),
                                   new SqlParameter("@StrCondition",SqlDbType.VarChar,8000),
                                   new SqlParameter("@Id",SqlDbType.VarChar,50),
                                   new SqlParameter("@PageCount",SqlDbType.Int,4,ParameterDirection.Output,false,0,0,"",DataRowVersion.Default,null),
                                   new SqlParameter("@Counts",SqlDbType.Int,4,ParameterDirection.Output,false,0,0,"",DataRowVersion.Default,null)
                               };
            parameters[0].Value = "*";
            parameters[1].Value = PageSize;
            parameters[2].Value = PageIndex;
            parameters[3].Value = SortField;
            parameters[4].Value = Sort;
            // Service rows come from View_Management_Service_Filter, and the condition string from
            // GetServiceList or GetSelServiceList is appended after WHERE 1=1.
            parameters[5].Value = "SELECT * FROM View_Management_Service_Filter WHERE 1=1 " + StrCondition;
            // ServiceCode is the key column passed to the paging procedure.
            parameters[6].Value = "ServiceCode";
            DbHelperSQLP H = new DbHelperSQLP(PubConstant.PrivateConnectionString);//参数传值

            DataSet ds = H.RunProcedure("Proc_System_TurnPage", parameters, "RetDataSet");
            PageCount = Convert.ToInt32(parameters[7].Value.ToString());
            Counts = Convert.ToInt32(parameters[8].Value.ToString());
            return ds;
        }

        /// <summary>
        /// 获取订单列表
        /// </summary>
        /// <param name="StrCondition"></param>
        /// <returns></returns>
        public DataSet GetOrderList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort)
        {
            // Follows the same steps as GetSupplierList, using the order view and the OrderCode
            // key.
            DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            SqlParameter[] parameters ={
                                   new SqlParameter("@FldName",SqlDbType.VarChar,255),
                                   new SqlParameter("@PageSize",SqlDbType.Int),
                                   new SqlParameter("@PageIndex",SqlDbType.Int),
                                   new SqlParameter("@FldSort",SqlDbType.VarChar,1000),
                                   new SqlParameter("@Sort",SqlDbType.Int),
                                   new SqlParameter("@StrCondition",SqlDbType.VarChar,8000),
                                   new SqlParameter("@Id",SqlDbType.VarChar,50),
                                   new SqlParameter("@PageCount",SqlDbType.Int,4,ParameterDirection.Output,false,0,0,"",DataRowVersion.Default,null),
                                   new SqlParameter("@Counts",SqlDbType.Int,4,ParameterDirection.Output,false,0,0,"",DataRowVersion.Default,null)
                               };
            parameters[0].Value = "*";
            parameters[1].Value = PageSize;
            parameters[2].Value = PageIndex;
            parameters[3].Value = SortField;
            parameters[4].Value = Sort;
            // Order rows come from View_Management_Order_Filter, so every column named in the
            // order filters must exist in that view.
            parameters[5].Value = "SELECT * FROM View_Management_Order_Filter WHERE 1=1 " + StrCondition;
            // OrderCode is the key column passed as @Id.
            parameters[6].Value = "OrderCode";
            DbHelperSQLP H = new DbHelperSQLP(PubConstant.PrivateConnectionString);//参数传值

            DataSet ds = H.RunProcedure("Proc_System_TurnPage", parameters, "RetDataSet");
            PageCount = Convert.ToInt32(parameters[7].Value.ToString());
            Counts = Convert.ToInt32(parameters[8].Value.ToString());
            return ds;
        }

        /// <summary>
        /// 获取费用明细列表
        /// </summary>
        /// <param name="StrCondition"></param>
        /// <returns></returns>
        public DataSet GetFeesList(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort)
        {
            // Follows the same steps as the other paging helpers, but over the fee view, keyed by
            // FeesID.
            DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
            SqlParameter[] parameters ={
                                   new SqlParameter("@FldName",SqlDbType.VarChar,255),
                                   new SqlParameter("@PageSize",SqlDbType.Int),
                                   new SqlParameter("@PageIndex",SqlDbType.Int),
                                   new SqlParameter("@FldSort",SqlDbType.VarChar,1000),
                                   new SqlParameter("@Sort",SqlDbType.Int),
                                   new SqlParameter("@StrCondition",SqlDbType.VarChar,8000),
                                   new SqlParameter("@Id",SqlDbType.VarChar,50),
                                   new SqlParameter("@PageCount",SqlDbType.Int,4,ParameterDirection.Output,false,0,0,"",DataRowVersion.Default,null),
                                   new SqlParameter("@Counts",SqlDbType.Int,4,ParameterDirection.Output,false,0,0,"",DataRowVersion.Default,null)
                               };
            parameters[0].Value = "*";
            parameters[1].Value = PageSize;
            parameters[2].Value = PageIndex;
            parameters[3].Value = SortField;
            parameters[4].Value = Sort;
            // Fee rows come from view_HSPR_HandFees_Filter, and the condition string supplied by
            // Operate starts with "And CommID=".
            parameters[5].Value = "SELECT * FROM view_HSPR_HandFees_Filter WHERE 1=1 " + StrCondition;
            // FeesID is passed as @Id and is also the sort field used by the GetFeesList command.
            parameters[6].Value = "FeesID";
            DbHelperSQLP H = new DbHelperSQLP(PubConstant.PrivateConnectionString);//参数传值

            // The page count and total count are filled as out parameters. Operate does not use
            // them; only the DataSet reaches the response.
            DataSet ds = H.RunProcedure("Proc_System_TurnPage", parameters, "RetDataSet");
            PageCount = Convert.ToInt32(parameters[7].Value.ToString());
            Counts = Convert.ToInt32(parameters[8].Value.ToString());
            return ds;
        }
    }
}
