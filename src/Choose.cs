/*
 * Answers lookup requests for the pickers and selection grids of a web client. The lookups cover
 * customers, rooms, parking, charge items and standards, receipts, materials, warehouses,
 * suppliers, users and incidents. Operate resolves a community ID from the request table, then
 * dispatches the operation-type string to one private method. Most methods read filters from the
 * first row, build an SQL condition fragment that starts with "and", and hand it with the row's
 * page and rows values to a paging helper or a business-rule call. They return EasyUI grid or tree
 * JSON. Receipt selection keeps state: one call clears and refills per-user temporary rows that a
 * later call pages back.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Globalization;
using System.Data;
using System.Web.Security;
using Newtonsoft.Json;
using System.Data.SqlClient;
using HM.BLL.Mt;
using Dapper;
using System.Web;
using System.Transactions;
using HM.DBUtility;
using DBComTables.Burst;
using DBComTables.Propertymgmt;
using DBComTables.Burst.InsertAccount;
using DBComTables.Communication;
using DBComTables.HSPR;
using DBComTables.House;
using BusinessRule;
using HM.BLL.HSPR;
using DBComTables.Sys;
using DBUtility;

namespace Libraries
{
    /// <summary>
    /// Choose overrides Operate from PubInfo. Operate indexes Data.Rows[0] before dispatching, so
    /// every request table needs at least one row. Paging methods read "page" and "rows" with
    /// Convert.ToInt32, which throws when either value is empty or not a number. Login context is
    /// read through Bp: connection strings, community, organ code, roles and user code.
    /// </summary>
    public class Choose : PubInfo
    {
        
        //Choose.cs  选择页面接口
        #region  选择页面接口

        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="OpType">操作类型</param>
        /// <param name="Data">传入数据</param>
        /// <returns>返回数据</returns>
        public override string Operate(string OpType, DataTable Data)
        {
            // strRet stays empty when OpType matches no case, so an unknown operation returns an
            // empty string instead of raising an error.
            string strRet = "";

            EasyUiTree ETree = new EasyUiTree();
            DataSet Ds = new DataSet();

            DataRow Row = Data.Rows[0];

            StringBuilder Wheres = new StringBuilder();

            // hiCommID is read first and CommID second, so CommID wins when both columns are
            // present. For example, hiCommID "12" with CommID "34" resolves to 34.
            string strCommID = "";
            if (Data.Columns.Contains("hiCommID"))
            {
                strCommID = Row["hiCommID"].ToString();
            }
            if (Data.Columns.Contains("CommID"))
            {
                strCommID = Row["CommID"].ToString();
            }
            int iCommID = AppGlobal.StrToInt(strCommID);

            // A parsed value of 0 is replaced by the login community. Handlers that receive
            // iCommID therefore see 0 only when the login community also parses to 0.
            if (iCommID == 0)
            {
                iCommID = AppGlobal.StrToInt(Bp.LoginCommID.ToString());
            }

            // Only some handlers take the resolved iCommID. CostStandard and GetBuilding read
            // CommID from the row themselves. AdvanceFeesReceiptsList, CustomerLiveList,
            // LeaseContractList and the bill-use operations use the login community directly. The
            // same request can therefore be scoped differently depending on OpType.
            switch (OpType)
            {
                //查询公司部门信息 
                #region 查询公司部门信息 
                case "SelDepartment":
                    strRet = SelDepartMent(Data);
                    break;
                #endregion

                // SelDepartment and SelDepartmentSingle run the same department query and differ
                // only in the extra arguments passed to the tree builder. The _Cost variant also
                // restricts departments by the login roles.
                case "SelDepartmentSingle":
                    strRet = SelDepartmentSingle( Data);
                    break;
                case "SelDepartmentSingle_Cost":
                    strRet = SelDepartmentSingle_Cost(Data);
                    break;

                //查询公司角色信息
                #region  查询公司角色信息
                case "GetCommRoleList":
                    strRet = GetCommRoleList(Data);
                    break;
                #endregion

                //查询公司末级部门信息 
                #region 查询公司末级部门信息 
                case "SelLastDepart":
                    strRet = SelLastDepart(Data);
                    break;
                #endregion

                //查询客户类型
                #region 查询客户类型
                case "SelCustType":
                    // The customer-type tree receives the resolved community but ignores every
                    // value in the request row.
                    strRet = SelCustType(iCommID, Data);
                    break;
                #endregion

                //查询客户超级类型
                #region 查询客户超级类型
                case "SelCustSuperType":
                    strRet = SelCustSuperType(Data);
                    break;
                #endregion

                //查询客户
                #region 查询客户
                case "SelCust":
                    strRet = SelCust(iCommID, Data);
                    break;
                #endregion

                //查询所有客户，不包括历史客户
                #region 查询所有客户，不包括历史客户
                case "SelAllCust":
                    strRet = SelAllCust(iCommID, Data);
                    break;
                #endregion

                //客户所有房间
                #region 客户所有房间
                case "CustRoomSigns":
                    strRet = CustRoomSigns(Data);
                    break;
                #endregion

                //查询楼栋
                #region 楼栋
                case "GetBuilding":
                    strRet = GetBuilding(Data);
                    break;
                #endregion

                //查询公司级收费项目
                #region 查询公司级收费项目
                case "SelCorpCost":
                    strRet = SelCorpCost(Data);
                    break;
                #endregion

                //查找公司级收费标准
                #region  查询公司级收费标准
                case "SelCorpStan":
                    strRet = SelCorpStan(Data);
                    break;
                #endregion

                //查询公司收费项目
                #region 查询公司收费项目
                case "CorpCostItemGetCommNodes":
                    // CorpCostItemGetCommNodes and CostStanTree both derive a cost-type filter
                    // from the IncidentID, IsParking and MeterTypes columns. They map meter codes
                    // through different constant sets and read the history flag from different
                    // column names.
                    strRet = CorpCostItemGetCommNodes(iCommID, Data);
                    break;
                #endregion

                //查询收费标准
                #region 查询收费标准
                case "CostStandard":
                    strRet = CostStandard(Data);
                    break;
                #endregion

                //查询收费标准Tree
                #region 查询收费标准Tree
                case "CostStanTree":
                    strRet = CostStanTree(iCommID, Data);
                    break;
                #endregion

                //查询知识类型
                #region 查询知识类型
                case "SelKnowledgeType":
                    strRet = SelKnowledgeType(Data);
                    break;
                #endregion

                //选择车位
                #region 选择车位
                case "ChooseParkingHand":
                    strRet = ChooseParkingHand(iCommID,Data);
                    break;
                #endregion

                //选择收费方式 
                #region 选择收费方式
                case "ChargeModes":
                    strRet = GetChargeModes(Data);
                    break;
                #endregion

                //选择单据 
                #region 选择单据
                case "BillUse":
                    strRet = GetBillUse(iCommID, Data);
                    break;
                #endregion

                //交费、退费 选择收据
                #region 交费、退费 选择收据
                case "FeesReceipts":
                    strRet = GetFeesReceipts(iCommID, Data);
                    break;
                #endregion

                //预收退费 选择收据
                #region 预收退费 选择收据
                case "PreCostsReceipts":
                    strRet = GetPreCostsReceipts(iCommID, Data);
                    break;
                #endregion

                //选择房屋状态
                #region 选择房屋状态
                case "RoomStateComm":
                    strRet = GetRoomStateComm(iCommID, Data);
                    break;
                #endregion

                //查询事件处理人
                #region 查询事件处理人
                case "IncidentDealMan":
                    strRet = GetIncidentDealMan(iCommID, Data);
                    break;
                #endregion

                //查询事件大类岗位的用户
                #region 查询事件大类岗位的用户
                case "IncidentTypeAssignedPostUser":
                    strRet = GetIncidentTypeAssignedPostUser(iCommID, Data);
                    break;
                #endregion

                //客户计量
                #region 客户计量
                case "CustomerMeter":
                    strRet = GetCustomerMeter(iCommID, Data);
                    break;
                #endregion

                //车场树型
                #region 车场树型
                case "CarParkTree":
                    // The car park tree ignores the request row and depends only on the resolved
                    // community.
                    strRet = GetCarParkTree(iCommID);
                    break;
                #endregion

                //查询停车位
                #region 查询停车位
                case "Parking":
                    strRet = GetParking(iCommID, Data);
                    break;
                #endregion

                //查询事件内容
                #region 查询事件内容
                case "IncidentContent":
                    strRet = GetIncidentContent(iCommID, Data);
                    break;
                #endregion

                //查询付款单位
                #region 查询付款单位
                case "SearchRemitterUnit":
                    strRet = SearchRemitterUnit(iCommID, Data);
                    break;
                #endregion

                #region 物品管理

                // Material, warehouse and supplier operations query through the login connection
                // or the private connection string. They never use the charge connections that the
                // receipt operations use.
                case "SelLastMaterialType":
                    strRet = SelLastMaterialType(Data);
                    break;
                case "MaterialTypeList":
                    strRet = MaterialTypeList(Data);
                    break;
                case "MaterialList":
                    strRet = MaterialList(Data);
                    break;
                case "MaterialListForWarehouse":
                    strRet = MaterialListForWarehouse(Data);
                    break; 
                case "AllocationMaterialList":
                    strRet = AllocationMaterialList(Data);
                    break;
                case "SelWareHouse":
                    strRet = SelWareHouse(Data);//查询仓库;
                    break;
                case "getCarpark":
                    strRet = getCarpark(iCommID, Data);//查询车场;
                    break;
                case "getParking":
                    strRet = getParking(iCommID, Data);//查询停车位;
                    break;
                case "getLastWarehouse":
                    strRet=getLastWarehouse(Data);//查询仓库下拉树
                    break;
                case "getUserByCurrentCommID":
                    strRet = getUserByCurrentCommID(iCommID, Data);
                    break;
                case "SelOrganTree"://查询组织机构树
                    strRet = SelOrganTree(Data);
                    break;
                case "SelSupplier"://查询仓库供应商
                    strRet = SelSupplier(Data);
                    break;
                #endregion

                #region 查询预收款收据列表
                case "AdvanceFeesReceiptsList":
                    strRet = AdvanceFeesReceiptsList(Data);
                    break;
                #endregion

                #region 查询入住客户
                case "CustomerLiveList":
                    strRet = CustomerLiveList(Data);
                    break;
                #endregion

                #region 查询公司内用户
                case "SelUser":
                    strRet = SelUser(Data);
                    break;
                #endregion

                #region 查询发票种类
                case "SelBillBuy":
                    strRet = SelBillBuy(Data);
                    break;
                #endregion

                #region 查询仓库供应商
                case "SelectSupplier":
                    strRet = SelectSupplier(Data);
                    break;
                #endregion

                #region 查询合同
                case "LeaseContractList":
                    strRet = LeaseContractList(Data);
                    break;
                #endregion

                #region 物业支付结算关系报表
                case "ReportPaymentConfig":
                    strRet = ReportPaymentConfig(Data);
                    break;
                #endregion

                #region 合同执行人列表
                case "ContractUserList":
                    strRet = ContractUserList(Data);
                    break;
                #endregion

                #region 按合同配置费用列表
                case "ContractCostList":
                    strRet = ContractCostList(Data);
                    break;
                #endregion

                #region 选择费用列表
                case "SearchCostItem":
                    strRet = SearchCostItem(Data);
                    break;
                #endregion

                #region 批量设定交费单据_查询交费单据
                case "MultiFeesReceiptSearch":
                    // With mode 0 this returns a paged grid of matching receipts. Mode 1, used by
                    // AddBillUseSelReceAll, instead replaces the user's temporary selection with
                    // every matching receipt and returns the text "true" or "false".
                    strRet = MultiFeesReceiptSearch(Data, 0);
                    break;
                #endregion

                #region 添加：（模式2专用）添加收据中查询交费单据
                case "AddBillUseSelReceAll":
                    strRet = MultiFeesReceiptSearch(Data, 1);
                    break;
                #endregion

                #region 批量设定交费单据_选中交费单据
                case "AddBillUseSelRece":
                    // The bill-use operations share one temporary selection per user and
                    // community. AddBillUseSelRece and AddBillUseSelReceAll clear and refill it,
                    // and GetListBillUseSelRece pages it back filtered by SelCode.
                    strRet = AddBillUseSelRece(Data);
                    break;
                #endregion
                #region 批量设定交费单据_显示已选交费单据
                case "GetListBillUseSelRece":
                    strRet = GetListBillUseSelRece(Data);
                    break;
                #endregion

                //查询楼栋管家
                #region 查询楼栋管家
                case "HouseKeeper":
                    strRet = HouseKeeper(Data); break;
                #endregion

                #region 基本信息公司
                case "SelectBasicInfoCom": // 选择承建单位，开发单位，设备生产厂家，设备供应商
                    strRet = SelectBasicInfoCom(Data);
                    break;
                #endregion

                // GetAdvertising scopes by the resolved community and optionally by region, sign
                // and name.
                case "Advertising"://查询广告位
                    strRet = GetAdvertising(iCommID, Data);
                    break;
            }

            return strRet;
        }

        /// <summary>
        /// 转义拼接到SQL字符串中的值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlSafe(string value)
        {
            // Doubles every single quote so the value can sit between quotes in SQL text; for
            // example it's becomes it''s, and null becomes an empty string. Callers add the
            // surrounding quotes and any LIKE wildcards themselves. Percent and underscore
            // characters pass through unchanged and keep their LIKE meaning.
            return value == null ? "" : value.Replace("'", "''");
        }

        /// <summary>
        /// 将逗号分隔的值转换为SQL值列表：带引号的项按字符串转义，其余项须为数字
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string SqlValueList(string value)
        {
            // Splits on commas, trims each piece and keeps only two kinds of item. Text wrapped in
            // single quotes is re-quoted with its inner quotes doubled; numbers are re-printed.
            // Anything else is dropped without error. For example, " 7, 'A1', x" yields "7,'A1'".
            List<string> items = new List<string>();
            foreach (string part in (value ?? "").Split(','))
            {
                string item = part.Trim();
                decimal number;
                // The length check of at least two excludes a lone quote character, which would
                // otherwise count as both the opening and the closing quote.
                if (item.Length >= 2 && item.StartsWith("'") && item.EndsWith("'"))
                {
                    items.Add("'" + SqlSafe(item.Substring(1, item.Length - 2)) + "'");
                }
                else if (decimal.TryParse(item, NumberStyles.Number, CultureInfo.InvariantCulture, out number))
                {
                    items.Add(number.ToString(CultureInfo.InvariantCulture));
                }
            }
            // When no item survives, the literal NULL is returned. Callers that write "= " or "in
            // (" before it then compare against NULL, which matches no row under standard SQL null
            // comparison.
            return items.Count > 0 ? string.Join(",", items) : "NULL";
        }

        /// <summary>
        /// 物资树-用于出入库不显示维修领出类型
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string MaterialListForWarehouse(DataTable Data)
        {
            // Name, SortCode and WareHouseId are indexed without a column check, so the request
            // must carry all three columns or the row indexer throws. Empty values simply add no
            // condition.
            DataRow Row = Data.Rows[0];
            string strWhere = "  AND  ISNULL(IsDelete,0)=0 ";

            //物资名称
            if (Row["Name"].ToString() != "")
            {
                strWhere = strWhere + " AND Name LIKE '%" + SqlSafe(Row["Name"].ToString()) + "%'";
            }
            //排序码
            if (Row["SortCode"].ToString() != "")
            {
                // SortCode is matched as a prefix. For example, "01" matches 01, 0103 and 010305
                // alike.
                strWhere = strWhere + " AND SortCode LIKE '" + SqlSafe(Row["SortCode"].ToString()) + "%'";
            }
            //仓库过滤
            if (Row["WareHouseId"].ToString() != "")
            {
                // WareHouseId goes through SqlValueList. "5" gives "WareHouseId = 5", while a
                // value holding neither a number nor a quoted item gives "= NULL", which returns
                // no rows.
                strWhere = strWhere + " AND WareHouseId = " + SqlValueList(Row["WareHouseId"].ToString());
            }
            int iRows;
            int iPages;
            // The paged DataSet from GetList is serialized as an EasyUI grid, sorted by Id with Id
            // as the key column. The page and row totals that come back through the out variables
            // are not used here.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Id", 0, "View_Tb_Mt_MaterialForWareHouse", "Id");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 查询供应商
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SelectSupplier(DataTable Data)
        {
            int iRows;
            int iPages;
            DataRow Row = Data.Rows[0];

            string strWhere = "";
            // The row indexer returns DBNull rather than null, so this test passes whenever the
            // column exists. An empty name then adds LIKE '%%', which matches every non-null
            // supplier name.
            if (null != Row["SupplierName"])
            {
                // AppGlobal.ChkStr, not SqlSafe, prepares the name here. The same helper prepares
                // StateName, CarparkName, SelCode and Content elsewhere in this class.
                strWhere = strWhere + " AND SupplierName  LIKE '%" + AppGlobal.ChkStr(Row["SupplierName"].ToString()) + "%'";
            }

            // Limits suppliers to those linked to a warehouse where one of the login roles holds a
            // permission. Quotes are stripped from the role list, and CHARINDEX tests whether each
            // stored RoleCode occurs inside it. For example, roles "'R1','R2'" become the test
            // string "R1,R2".
            strWhere = strWhere + " AND Id IN(SELECT SupplierId FROM Tb_Mt_SupplierWareHouse WHERE WareHouseId  IN(SELECT WareHouseId FROM Tb_Mt_Permissions WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0))";

            // Results come from the filtered supplier view sorted by SupplierName, keyed by Id.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "SupplierName", 0, "View_Tb_Mt_SupplierInfoList_Filter", "Id");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 查询供应商
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string SelSupplier(DataTable dt)
        {
            StringBuilder strWhere = new StringBuilder();
            Bll_Tb_Mt_Supplier supplierbll = new Bll_Tb_Mt_Supplier();
            HM.Model.Mt.Tb_Mt_Supplier supplier = new HM.Model.Mt.Tb_Mt_Supplier();

            strWhere.Append(" and ISNULL(IsDelete,0)=0 ");
            DataRow Row = dt.Rows[0];

            // Every filter below is optional. dt.Columns[name] is null when the column is absent,
            // and && stops the row from being indexed in that case.
            if (null != dt.Columns["OrganCode"] && Row["OrganCode"].ToString() != "")
            {
                strWhere.Append(" and OrganCodeName like '%" + SqlSafe(Row["OrganCode"].ToString()) + "%'");
            }
            if (null != dt.Columns["SupplierType"] && Row["SupplierType"].ToString() != "")
            {
                strWhere.Append(" and SupplierTypeName like '%" + SqlSafe(Row["SupplierType"].ToString()) + "%'");
            }
            if (null != dt.Columns["CooperationLevel"] && Row["CooperationLevel"].ToString() != "")
            {
                strWhere.Append(" and CooperationLevelName like '%" + SqlSafe(Row["CooperationLevel"].ToString()) + "%'");
            }
            if (null != dt.Columns["SupplierName"] && Row["SupplierName"].ToString() != "")
            {
                strWhere.Append(" and SupplierName like '%" + SqlSafe(Row["SupplierName"].ToString()) + "%'");
            }
            if (null != dt.Columns["CreateDate"] && Row["CreateDate"].ToString() != "")
            {
                // CreateDate and the two cooperation dates are compared for exact equality with
                // the text sent, not as a range.
                strWhere.Append(" and CreateDate = '" + SqlSafe(Row["CreateDate"].ToString()) + "'");
            }
            if (null != dt.Columns["Address"] && Row["Address"].ToString() != "")
            {
                strWhere.Append(" and Address like '%" + SqlSafe(Row["Address"].ToString()) + "%'");
            }
            if (null != dt.Columns["WorkAddress"] && Row["WorkAddress"].ToString() != "")
            {
                strWhere.Append(" and WorkAddress like '%" + SqlSafe(Row["WorkAddress"].ToString()) + "%'");
            }
            if (null != dt.Columns["Contacts"] && Row["Contacts"].ToString() != "")
            {
                strWhere.Append(" and Contacts like '%" + SqlSafe(Row["Contacts"].ToString()) + "%'");
            }
            if (null != dt.Columns["ContactTel"] && Row["ContactTel"].ToString() != "")
            {
                strWhere.Append(" and ContactTel like '%" + SqlSafe(Row["ContactTel"].ToString()) + "%'");
            }
            if (null != dt.Columns["Capital"] && Row["Capital"].ToString() != "")
            {
                // Capital is numeric, so it goes through SqlValueList. "5000" gives "Capital =
                // 5000", and text with no number gives "Capital = NULL".
                strWhere.Append(" and Capital = " + SqlValueList(Row["Capital"].ToString()));
            }
            if (null != dt.Columns["SupplierNum"] && Row["SupplierNum"].ToString() != "")
            {
                strWhere.Append(" and SupplierNum like '%" + SqlSafe(Row["SupplierNum"].ToString()) + "%'");
            }
            if (null != dt.Columns["State"] && Row["State"].ToString() != "")
            {
                // Exactly "0" selects State '0'. Any other non-empty value, such as "2" or "yes",
                // selects State '1'.
                if (Row["State"].ToString() == "0")
                {
                    strWhere.Append(" and State='0' ");
                }
                else
                {
                    strWhere.Append(" and State='1' ");
                }
            }
            if (null != dt.Columns["CooperateStartDate"] && Row["CooperateStartDate"].ToString() != "")
            {
                strWhere.Append(" and CooperateStartDate = '" + SqlSafe(Row["CooperateStartDate"].ToString()) + "'");
            }
            if (null != dt.Columns["CooperateEndDate"] && Row["CooperateEndDate"].ToString() != "")
            {
                strWhere.Append(" and CooperateEndDate = '" + SqlSafe(Row["CooperateEndDate"].ToString()) + "'");
            }

            // This warehouse condition is not column-checked, so WareHouseId must be present in
            // the request. An empty value yields WareHouseId='' inside the subquery.
            strWhere.Append(" AND Id IN(SELECT SupplierId FROM Tb_Mt_SupplierWareHouse WHERE WareHouseId='" + SqlSafe(Row["WareHouseId"].ToString()) + "')");

            int TotalPages = 0;
            int TotalRows = 0;


            // Unlike SelectSupplier, no login-role restriction is applied; only the warehouse link
            // given in the request limits suppliers.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out TotalPages, out TotalRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Id", 0, "View_SupplierInfoList", "Id");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 查询仓库中最早入库且仍有库存的物资明细
        /// </summary>
        /// <param name="warehouseId"></param>
        /// <param name="materialId"></param>
        /// <returns></returns>
        public HM.Model.Mt.Tb_Mt_StorageDetail GetNearInWarehouse(string warehouseId, string materialId)
        {
            // The WHERE condition on s.WareHouseId drops detail rows with no storage header, so
            // the left join filters like an inner join. TOP (1) with ascending ReceiptDate picks
            // the earliest receipt of the material in that warehouse whose CheckOut is above zero.
            string strSql = "select  top (1) d.* from Tb_Mt_StorageDetail as d left join Tb_Mt_Storage as s on d.StorageId = s.Id where s.WareHouseId = '" + SqlSafe(warehouseId) + "' and d.MaterialId = '" + SqlSafe(materialId) + "'  and  CheckOut> 0  order by s.ReceiptDate asc";
            // Runs on PubConstant.PrivateConnectionString rather than the login connection, as
            // SearchWareHouse, GetWareHouseList and the cost-standard procedure also do.
            DataSet ds = new HM.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strSql.ToString());
            if (ds != null && ds.Tables.Count > 0 && ds.Tables[0].Rows.Count > 0)
            {
                // Only the first row is mapped to the model. When the query yields no table or no
                // row the method returns null, so callers must check for null.
                return BaseModel<HM.Model.Mt.Tb_Mt_StorageDetail>.ToModel(ds.Tables[0].Rows[0]);
            }
            else
            {
                return null;
            }
        }

        #region 查询基本信息公司

        private string SelectBasicInfoCom(DataTable Data)
        {
            // Builds a complete SELECT rather than a condition fragment, because GetDefinitionList
            // takes whole SQL. The community comes from the login, not from the request row.
            DataRow Row = Data.Rows[0];

            string strWhere = "select BasicsID,CommID,ConstUnitName,IsDelete,BasID from Tb_HSPR_BasicInfoCom";

            strWhere = strWhere + " where CommID = '" + Bp.LoginCommID.ToString() + "'";

            //不删查询
            strWhere = strWhere + " and IsDelete=0 ";

            // Grouping by every selected column collapses duplicate rows the way DISTINCT would.
            strWhere = strWhere + " group by BasicsID,CommID,ConstUnitName,IsDelete,BasID";

            int iRows;
            int iPages;
            // Rows are paged sorted by BasID, with BasicsID passed as the key column.
            DataSet ds = BaseGetData.GetDefinitionList(Bp.LoginSQLConnStr, out iPages, out iRows, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "BasID", 0, strWhere, "BasicsID");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;

        }
        #endregion
        /// <summary>
        /// 查询待分配物资
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string AllocationMaterialList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            // The check-out model decides which view and extra conditions apply once a warehouse
            // is given.
            string strCheckOutModel = Mt_Common.CheckOutModel();//出入库模式
            StringBuilder Wheres = new StringBuilder();
            Wheres.Append(" AND 1=1");
            // This default view is used when no warehouse is given, or when the check-out model is
            // something other than 1000, 1001 or 1002.
            string strTableView = "View_Tb_Mt_MaterialCheckOut1000_Filter";//出入库模式，表/视图名(已完工)
            
            //物资名称
            if (Row["Name"].ToString() != "")
            {
                Wheres.Append(" AND Name LIKE '%" + SqlSafe(Row["Name"].ToString()) + "%'");
            }

            #region 查询仓库字段是"WareHouseId"
            // A warehouse counts as given only when a WarehouseId column exists and its trimmed
            // value is neither empty nor two quote characters. Single quotes are then stripped and
            // the value re-quoted, so "'7'" becomes WarehouseId='7'.
            if (Data.Columns.Contains("WarehouseId") && Row["WareHouseId"].ToString().Trim() != "" && Row["WareHouseId"].ToString().Trim() != "''")
            {
                string strWareHouseId = Row["WareHouseId"].ToString().Trim();
                
                if (strWareHouseId.IndexOf("'") > -1)
                {
                    strWareHouseId = strWareHouseId.Replace("'", "");

                }

                //物资类别
                if (Row["SortCode"].ToString() != "")
                {
                    // With a warehouse, the category filter becomes a subquery. It matches
                    // TypeCode against IDs of material types whose SortCode starts with the given
                    // code. Without a warehouse, SortCode is compared directly on the default
                    // view.
                    Wheres.Append("  and TypeCode IN (SELECT Id FROM Tb_Mt_MaterialType WHERE SortCode like '" + SqlSafe(Row["SortCode"].ToString().Trim()) + "%') ");
                }

                Wheres.Append(" and WarehouseId='" + strWareHouseId.Trim() + "' ");
             
                // Models 1000 and 1001 both switch to the 1001 allocation view and require a
                // positive quantity and the state literal 已审核 (audited). Model 1002 uses its own
                // view and requires only a positive quantity. Any other model keeps the default
                // view with just the warehouse and category filters.
                switch (strCheckOutModel)
                {
                     case "1000":
                        strTableView = "View_Mt_MaterialAllocationCheckOut1001_Filter";
                        Wheres.Append(" AND ISNULL(Quantity,0)>0 AND State='已审核' ");
                        break;
                    case "1001"://允许未完工领出
                        strTableView = "View_Mt_MaterialAllocationCheckOut1001_Filter";
                        Wheres.Append(" AND ISNULL(Quantity,0)>0 AND State='已审核' ");
                        break;
                    case "1002"://允许已完工领出
                        strTableView = "View_Tb_Mt_MaterialCheckOut1002_Filter";
                        Wheres.Append(" AND ISNULL(Quantity,0)>0 ");
                        break;
                }
                
            }
            else
            {
                if (Row["SortCode"].ToString() != "")
                {
                    Wheres.Append(" AND SortCode LIKE '" + SqlSafe(Row["SortCode"].ToString()) + "%'");
                }
            }
            #endregion

            int iRows;
            int iPages;

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, Wheres.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Id", 0, strTableView, "Id");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 查询物资
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string MaterialList(DataTable Data)
        {
            // Name and Num match anywhere in the value, while SortCode matches only as a prefix.
            // All three columns must exist in the request, but empty values add no condition.
            DataRow Row = Data.Rows[0];
            string strWhere = " AND  ISNULL(IsDelete,0)=0 ";
            //物资名称
            if (Row["Name"].ToString() != "")
            {
                strWhere = strWhere + " AND Name LIKE '%" + SqlSafe(Row["Name"].ToString()) + "%'";
            }
            //排序码
            if (Row["SortCode"].ToString() != "")
            {
                strWhere = strWhere + " AND SortCode LIKE '" + SqlSafe(Row["SortCode"].ToString()) + "%'";
            }
            //条码
            if (Row["Num"].ToString() != "")
            {
                strWhere = strWhere + " AND Num LIKE '%" + SqlSafe(Row["Num"].ToString()) + "%'";
            }
            int iRows;
            int iPages;
            // Deleted materials are excluded by the ISNULL(IsDelete,0)=0 start of the condition,
            // so a missing IsDelete value counts as not deleted.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "Id", 0, "View_Tb_Mt_Material_Filter", "Id");
            string strRet = JSONHelper.ToEasyUiGrid(ds);

            return strRet;
        }

        /// <summary>
        /// 查询物资类别
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string MaterialTypeList(DataTable Data)
        {
            HM.BLL.Mt.Bll_Tb_Mt_MaterialType materialtype = new HM.BLL.Mt.Bll_Tb_Mt_MaterialType();
            // Ignores the request and loads every non-deleted material type. A type whose IsDelete
            // is null counts as not deleted.
            DataTable dt = materialtype.GetList(" ISNULL(IsDelete,0)=0 ").Tables[0];
            EasyUiTree Treejosn = new EasyUiTree();
            // The flat table becomes tree JSON through the SortCode and ParentSortCode columns,
            // and JSONHelper.FilterJson then post-processes the text before it is returned.
            string strRet = Treejosn.GetTreeJsonByTable(dt, "SortCode", "Name", "ParentSortCode", "", "Id,SortCode,Sort,Name");
            strRet = JSONHelper.FilterJson(strRet);
            return strRet;
        }

        /// <summary>
        /// 根据当前公司,查找物资仓库，用于物资入库时查询使用
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string SelWareHouse(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            HM.BLL.Mt.Bll_Tb_Mt_WareHouse warehousebll = new HM.BLL.Mt.Bll_Tb_Mt_WareHouse();
            string strWhere = " ISNULL(IsDelete,0)=0";

            strWhere = strWhere + " AND Id IN(SELECT WareHouseId FROM Tb_Mt_Permissions WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0)";

            #region 使用存储过程查找用户管理的仓库
            // The tree rows come from Proc_Mt_SelWareHouse, called on the private connection with
            // the login role list stripped of quotes.
            DataTable dt = SearchWareHouse(Bp.LoginSQLConnStr, Bp.LoginRoles.Replace("'", "").ToString()).Tables[0];
            #endregion

            EasyUiTree Treejosn = new EasyUiTree();
            // The tree nodes carry the warehouse fields listed here, including PurchaseLimit and
            // IsRight, as returned by the procedure.
            string strRet = Treejosn.GetTreeJsonByTable(dt, "SortCode", "Name", "ParentSortCode", "", "Id,SortCode,Sort,Name,CommID,PurchaseLimit,Memo,IsDelete,IsRight");

            return strRet;
        }
        public DataSet SearchWareHouse(string LoginSQLConnStr, string LoginRoles)
        {

            // The role list goes to the procedure as a single varchar parameter. The result set is
            // named RetDataSet, and callers read its Tables[0].
            SqlParameter[] parameter = { new SqlParameter("@LoginRoles", SqlDbType.VarChar) };
            parameter[0].Value = LoginRoles;
           
            DbHelperSQLP mydb = new HM.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString);
            string strsql = "Proc_Mt_SelWareHouse"; //Proc_Mt_SelWareHouse
            DataSet ds = mydb.RunProcedure(strsql, parameter, "RetDataSet");
            return ds;
        }
        #region 查询仓库下拉树
        /// <summary>
        /// 查询仓库下拉树
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        private string getLastWarehouse(DataTable Row)
        {    
            string strWhere = "1=1";
            // When LastWarehouseCode is given, every warehouse whose SortCode starts with it is
            // left out. For example, "0102" removes 0102 and 010203 and keeps 0103.
            if (Row.Columns.Contains("LastWarehouseCode") && Row.Rows[0]["LastWarehouseCode"].ToString().Trim() != "")
            {
                strWhere = strWhere + " AND SortCode NOT LIKE '" + SqlSafe(Row.Rows[0]["LastWarehouseCode"].ToString()) + "%'";
            }
            // ORDER BY is appended inside the condition string. This works only because
            // GetWareHouseList places the condition last, right after WHERE.
            strWhere = strWhere + " AND ISNULL(IsDelete,0)=0 Order by SortCode ASC";
            
            DataTable dt = GetWareHouseList(strWhere).Tables[0];
            EasyUiTree Treejosn = new EasyUiTree();
            string Treejosnstr = Treejosn.GetTreeJsonByTable(dt, "SortCode", "Name", "ParentSortCode", "", "Id,SortCode,ParentSortCode,Name"); 
            return Treejosnstr;
        }
        public DataSet GetWareHouseList(string strWhere)
        {
            StringBuilder strSql = new StringBuilder();
            strSql.Append("select * ");
            strSql.Append(" FROM View_Tb_Mt_WareHouse_Filter ");
            // An empty or blank condition selects the whole view with no WHERE clause.
            if (strWhere.Trim() != "")
            {
                strSql.Append(" where " + strWhere);
            }
            return new HM.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString).Query(strSql.ToString());
        }
        #endregion

        /// <summary>
        /// 查询付款单位
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string SearchRemitterUnit(int iCommID, DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            // CustID, RoomID, RemitterUnit and SourceType are all read without a column check, so
            // the request must carry every one of them.
            long iCustID = AppGlobal.StrToLong(Row["CustID"].ToString());
            long iRoomID = AppGlobal.StrToLong(Row["RoomID"].ToString());
            string strRemitterUnit = Row["RemitterUnit"].ToString();
            int iSourceType = AppGlobal.StrToInt(Row["SourceType"].ToString());

            // Without a customer there is nothing to look up. The method returns an empty string,
            // not an empty grid.
            if (iCustID == 0)
            {
                return "";
            }

            DataTable retDt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_FeesReceipts_GetRemitterUnit(iCommID, iCustID, iRoomID, strRemitterUnit, iSourceType);
            string strRet = JSONHelper.DataTableToEasyUiJson(retDt);
            return strRet;
        }

        /// <summary>
        /// 查询公司级收费标准
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string SelCorpStan(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            string strWhere = "  and isnull(IsDelete,0) = 0 ";

            string[,] Sqls = { { "StanName", "string" }, { "CorpCostID", "string" } };
            // BaseFun.ConvertSearchSql receives the request row and column/type pairs for StanName
            // and CorpCostID. Its output is appended after the delete filter.
            strWhere += BaseFun.ConvertSearchSql(Row, Sqls);

            int iRows;
            int iPages;
            // Standards are sorted by CostCode, then StanSign, then CorpStanID, with CorpStanID as
            // the key column.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CostCode,StanSign,CorpStanID", 0, "view_HSPR_CorpCostStandard_Filter", "CorpStanID");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 查询物资最低级部门
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string SelLastDepart(DataTable Data)
        {
            EasyUiTree Treejosn = new EasyUiTree();
            DataRow Row = Data.Rows[0];

            HM.BLL.Sys.Bll_Tb_Sys_Department bll = new HM.BLL.Sys.Bll_Tb_Sys_Department();
            // Excludes every department whose SortDepCode starts with the code sent, then orders
            // the rest by code. For example, "0102" removes 0102 and 010203.
            DataTable dt = bll.GetList("SortDepCode NOT LIKE '" + SqlSafe(Row["SortDepCode"].ToString()) + "%' AND ISNULL(IsDelete,0)=0 Order by SortDepCode ASC").Tables[0];
            string strRet = Treejosn.GetTreeJsonByTable(dt, "SortDepCode", "DepName", "ParentDepCode", "", "DepCode", "", "true");
            return strRet;
        }

        /// <summary>
        /// 查询物资最低级类别
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string SelLastMaterialType(DataTable Data)
        {
            EasyUiTree Treejosn = new EasyUiTree();
            DataRow Row = Data.Rows[0];

            HM.BLL.Mt.Bll_Tb_Mt_MaterialType bll = new HM.BLL.Mt.Bll_Tb_Mt_MaterialType();
            // Reads the request column named SortDepCode even though it filters material types by
            // SortCode. Callers must send the material code under that name.
            DataTable dt = bll.GetList("SortCode NOT LIKE '" + SqlSafe(Row["SortDepCode"].ToString()) + "%' AND ISNULL(IsDelete,0)=0 Order by SortCode ASC").Tables[0];
            string strRet = Treejosn.GetTreeJsonByTable(dt, "SortCode", "Name", "ParentSortCode", "", "SortCode", "", "true");
            return strRet;
        }

        /// <summary>
        /// 查询组织机构树
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string SelOrganTree(DataTable Data)
        {
            EasyUiTree Treejosn = new EasyUiTree();
            HM.BLL.Mt.Bll_Tb_Mt_Supplier supplierbll = new HM.BLL.Mt.Bll_Tb_Mt_Supplier();
            DataRow Row = Data.Rows[0];

            DataSet ds = null;

            //默认where ISNULL(IsDelete,0)=0
            StringBuilder strWheres = new StringBuilder();
            // Deleted organisations are always excluded; each filter below is added only when its
            // column exists and is non-empty.
            strWheres.Append("  and ISNULL(IsDelete,0)=0");
            if (Data != null && Data.Rows.Count > 0)
            {
                if (Data.Columns["OrganCode"] != null && Data.Rows[0]["OrganCode"].ToString() != string.Empty)
                {
                    strWheres.Append(" and  OrganCode like '%" + SqlSafe(Data.Rows[0]["OrganCode"].ToString()) + "%'");
                }
                if (Data.Columns["OrganName"] != null && Data.Rows[0]["OrganName"].ToString() != string.Empty)
                {
                    strWheres.Append(" and OrganName like '%" + SqlSafe(Data.Rows[0]["OrganName"].ToString()) + "%'");
                }
                if (Data.Columns["IsComp"] != null && Data.Rows[0]["IsComp"].ToString() != string.Empty)
                {
                    // IsComp and Num are compared numerically through SqlValueList. "1" gives
                    // IsComp=1, and text with no number gives IsComp=NULL, which matches nothing.
                    strWheres.Append(" and IsComp=" + SqlValueList(Data.Rows[0]["IsComp"].ToString()));
                }
                if (Data.Columns["Num"] != null && Data.Rows[0]["Num"].ToString() != string.Empty)
                {
                    strWheres.Append(" and Num=" + SqlValueList(Data.Rows[0]["Num"].ToString()));
                }
                if (Data.Columns["ParentOrganCode"] != null && Data.Rows[0]["ParentOrganCode"].ToString() != string.Empty)
                {
                    strWheres.Append(" and ParentOrganCode like '%" + SqlSafe(Data.Rows[0]["ParentOrganCode"].ToString()) + "%'");
                }
            }
            ds = supplierbll.GetOrganTree(strWheres.ToString());
            // The tree is built from OrganCode and ParentOrganCode. Because OrganCode is matched
            // with LIKE, a filtered result can hold nodes whose parents were filtered out.
            string strRet = Treejosn.GetTreeJsonByTable(ds.Tables[0], "OrganCode", "OrganName", "ParentOrganCode", "", "OrganCode,OrganName,IsComp,Num,ParentOrganCode");
            return strRet;
        }

        /// <summary>
        /// 查询公司角色
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string GetCommRoleList(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            // Only roles without a department code are listed. RoleName must exist as a column,
            // and an empty name gives LIKE '%%', which matches every non-null name.
            string strWhere = " and isnull(DepCode,'') = ''";
            strWhere = strWhere + " And RoleName like '%" + SqlSafe(Row["RoleName"].ToString().Trim()) + "%'";

            int iRows;
            int iPages;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "RoleCode", 0, "view_Sys_Role_Filter", "RoleCode");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 查询部门
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string SelDepartMent(DataTable Data)
        {
            EasyUiTree Treejosn = new EasyUiTree();
            HM.BLL.Sys.Bll_Tb_Sys_Department bll = new HM.BLL.Sys.Bll_Tb_Sys_Department();
            // Ignores the request and loads all non-deleted departments ordered by SortDepCode, so
            // shorter codes sort before their extensions.
            DataTable dt = bll.GetList("ISNULL(IsDelete,0)=0 Order by SortDepCode ASC").Tables[0];
            string strRet = Treejosn.GetTreeJsonByTable(dt, "SortDepCode", "DepName", "ParentDepCode", "", "DepCode", "", "true");
            return strRet;
        }

        private string SelCorpCost(DataTable Data)
        {
            EasyUiTree Treejosn = new EasyUiTree();
            HM.BLL.Sys.Bll_Tb_Sys_Department bll = new HM.BLL.Sys.Bll_Tb_Sys_Department();
            // Ignores the request and loads every company cost-item node from the business rule.
            // The parent link column is PrentCostCode, as the rule returns it.
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CorpCostItem_GetAllNodes();
            string strRet = Treejosn.GetTreeJsonByTable(dt, "CostCode", "CostName", "PrentCostCode", "", "CorpCostID,IsTreeRoot");
            return strRet;
        }

        /// <summary>
        /// 查询部门
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string SelDepartmentSingle(DataTable Data)
        {
            EasyUiTree Treejosn = new EasyUiTree();
            HM.BLL.Sys.Bll_Tb_Sys_Department bll = new HM.BLL.Sys.Bll_Tb_Sys_Department();
            DataTable dt = bll.GetList("ISNULL(IsDelete,0)=0 Order by SortDepCode ASC").Tables[0];
            // Same query as SelDepartMent; only the trailing tree-builder arguments differ.
            string strRet = Treejosn.GetTreeJsonByTable(dt, "SortDepCode", "DepName", "ParentDepCode", "", "DepCode");
            return strRet;
        }
        private string SelDepartmentSingle_Cost(DataTable Data)
        {
            EasyUiTree Treejosn = new EasyUiTree();
            // where子句
            string strWhere = " ISNULL(IsDelete,0)=0 "
                    + " AND (DepCode IN(SELECT DepCode FROM Tb_Sys_DepartmentRolePope WHERE CHARINDEX(RoleCode,'" + Bp.LoginRoles.Replace("'", "").ToString() + "')>0) OR ISNULL(DepCode,'')='') "
                    + @"ORDER BY len(SortDepCode),Sort,SortDepCode";
            HM.BLL.Sys.Bll_Tb_Sys_Department bll = new HM.BLL.Sys.Bll_Tb_Sys_Department();
            DataTable dt = bll.GetList(strWhere).Tables[0];
            string strRet = Treejosn.GetTreeJsonByTable_Cost(dt, "SortDepCode", "DepName", "ParentDepCode", "", "DepCode,SortDepCode");
            return strRet;
        }

        /// <summary>
        /// 查询客户类型
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SelCustType(int iCommID, DataTable Data)
        {
            string strIsHis = "";
            // Both the name filter and the history flag are fixed here: an empty string and the
            // StrToInt of an empty string are passed, whatever the request carries.
            DataTable retDt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CustomerLive_TreeFilter(iCommID, "", AppGlobal.StrToInt(strIsHis));
            EasyUiTree Treejosn = new EasyUiTree();
            string strRet = Treejosn.GetTreeJsonByTable(retDt, "BuildTreeCode", "BuildTreeName", "PrentBuildTreeCode", "", "BuildTreeName,LiveType,URLPage,BackTitleImg,URLTarget,URLDate");
            return strRet;
        }

        /// <summary>
        /// 查询客户超级类型
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SelCustSuperType(DataTable Data)
        {
            // Loads every organisation node with both filter arguments empty. The tree is linked
            // through OrganCode and PrentOrganCode and carries the InPopedom field.
            DataTable retDt = new TWBusinRule(Bp.LoginSQLConnStr).Sys_Organ_GetAllNodes("", "");
            EasyUiTree Treejosn = new EasyUiTree();
            string strRet = Treejosn.GetTreeJsonByTable(retDt, "OrganCode", "OrganName", "PrentOrganCode", "", "OrganCode,OrganName,InPopedom");
            return strRet;
        }

        /// <summary>
        /// 查询客户
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SelCust(int iCommID, DataTable Data)
        {
            string strIsHis = "";
            string strLiveType = "";
            string strCustName = "";
            string strRoomSign = "";
            string strMobilePhone = "";
            int iHasRooms = 0;

            DataRow Row = Data.Rows[0];


            // Starts from the resolved community. Operate has already substituted the login
            // community, so community 0 is reached only when that value is 0 too.
            string strWhere = "  and CommID = " + iCommID.ToString() + " ";
            if (iCommID == 0)
            {
                // With community 0, organ code "01" removes the scope entirely. Any other organ
                // code filters by OrganCode, and the value is inserted without quotes.
                if (Bp.LoginOrganCode == "01")
                {
                    strWhere = "";
                }
                else
                {
                    strWhere = "  and OrganCode = " + Bp.LoginOrganCode.ToString() + " ";
                }
            }
            if (Data.Columns.Contains("IsHis"))
            {
                strIsHis = Row["IsHis"].ToString();
            }
            // IsHis "1" lists deleted customers from the history view. Anything else lists live
            // ones, with the same value choosing the view further down.
            if (strIsHis.ToString() == "1")
            {
                strWhere = strWhere + " and IsDelete = 1 ";
            }
            else
            {

                strWhere = strWhere + " and IsDelete = 0 ";
            }
            if (Data.Columns.Contains("LiveType"))
            {
                strLiveType = Row["LiveType"].ToString();
            }
            int iLiveType = AppGlobal.StrToInt(strLiveType.ToString());
            if (iLiveType != 0)
            {
                // LiveType n adds a condition on the column named LiveType followed by n. For
                // example, 2 gives "LiveType2 = 2"; 0 adds nothing.
                strWhere = strWhere + " and LiveType" + iLiveType.ToString() + " = " + iLiveType.ToString() + " ";
            }
            // LiveType 3 changes the integer passed to GetList after the sort column from 0 to 1.
            if (iLiveType == 3)
            {
                iHasRooms = 1;
            }

            if (Data.Columns.Contains("CustName"))
            {
                strCustName = Row["CustName"].ToString();
            }
            if (Data.Columns.Contains("RoomSign"))
            {
                strRoomSign = Row["RoomSign"].ToString();
            }
            if (Data.Columns.Contains("MobilePhone"))
            {
                strMobilePhone = Row["MobilePhone"].ToString();
            }
            if (strCustName.ToString().Trim() != "")
            {
                // ToWildcard is applied to the already quote-doubled text before it is wrapped in
                // percent signs. Customer name, room sign and mobile phone all follow this
                // pattern.
                strWhere = strWhere + " And CustName like '%" + AppGlobal.ToWildcard(SqlSafe(strCustName.ToString().Trim())) + "%'";
            }
            if (strRoomSign.ToString().Trim() != "")
            {
                strWhere = strWhere + " And RoomSigns like '%" + AppGlobal.ToWildcard(SqlSafe(strRoomSign.Trim())) + "%'";
            }
            if (strMobilePhone.ToString().Trim() != "")
            {
                strWhere = strWhere + " And MobilePhone like '%" + AppGlobal.ToWildcard(SqlSafe(strMobilePhone.Trim())) + "%'";
            }

            int iRows;
            int iPages;
            string strViewName = "";
            if (strIsHis.ToString() == "1")
            {
                strViewName = "view_HSPR_Customer_LiveHisFilter";
            }
            else
            {
                strViewName = "view_HSPR_Customer_LiveFilter";
            }
            // One page is returned, sorted by CustID, from whichever view the IsHis value chose.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CustID", iHasRooms, strViewName, "CustID");

            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        #region 查询所有客户，不包括历史客户
        /// <summary>
        /// 查询所有客户，不包括历史客户
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string SelAllCust(int iCommID, DataTable Data)
        {
            string strIsHis = "";
            string strLiveType = "";
            string strCustName = "";
            string strRoomSign = "";
            int iHasRooms = 0;

            DataRow Row = Data.Rows[0];

            // Unlike SelCust, there is no community-0 fallback here; the resolved community is
            // applied as it stands.
            string strWhere = "  and CommID = " + iCommID.ToString() + " ";

            if (Data.Columns.Contains("IsHis"))
            {
                strIsHis = Row["IsHis"].ToString();
            }
            if (strIsHis.ToString() == "1")
            {
                strWhere = strWhere + " and IsDelete = 1 ";
            }
            else
            {

                strWhere = strWhere + " and IsDelete = 0 ";
            }
            if (Data.Columns.Contains("LiveType"))
            {
                strLiveType = Row["LiveType"].ToString();
            }
            int iLiveType = AppGlobal.StrToInt(strLiveType.ToString());
            if (iLiveType != 0)
            {
                // As in SelCust, LiveType n filters on the column LiveType followed by n; for
                // example, 3 gives "LiveType3 = 3".
                strWhere = strWhere + " and LiveType" + iLiveType.ToString() + " = " + iLiveType.ToString() + " ";
            }
            if (iLiveType == 3)
            {
                iHasRooms = 1;
            }

            if (Data.Columns.Contains("CustName"))
            {
                strCustName = Row["CustName"].ToString();
            }
            if (Data.Columns.Contains("RoomSign"))
            {
                strRoomSign = Row["RoomSign"].ToString();
            }
            if (strRoomSign.ToString().Trim() != "")
            {
                strWhere = strWhere + " And RoomSigns like '%" + AppGlobal.ToWildcard(SqlSafe(strRoomSign.Trim())) + "%'";
            }
            if (strCustName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And CustName like '%" + AppGlobal.ToWildcard(SqlSafe(strCustName.ToString().Trim())) + "%'";
            }
            TbHSPRCustomer clsLive = new TbHSPRCustomer();
            // There is no paging. The condition reaches the business rule through the customer
            // object's SQLEx field, and the whole result is returned as EasyUI JSON. IsHis "1"
            // still switches to the history filter.
            clsLive.SQLEx = strWhere;
            DataTable retDt = new DataTable();
            if (strIsHis.ToString() == "1")
            {
                retDt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Customer_LiveHis_Filter(ref clsLive);
            }
            else
            {
                retDt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Customer_LiveFilter(ref clsLive);
            }
            string strRet = JSONHelper.DataTableToEasyUiJson(retDt);
            return strRet;
        }
        #endregion

        /// <summary>
        /// 客户所有房间
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CustRoomSigns(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            string strCustID = Row["CustID"].ToString();
            string strList = "";
            // An empty CustID returns an empty string. Otherwise the live rooms of that customer
            // come back as plain table JSON with no grid wrapper.
            if (strCustID.ToString() != "")
            {
                // CustID goes through SqlValueList, so "12" gives "CustID = 12" and a non-numeric
                // value gives "CustID = NULL", which matches nothing.
                string strWhere = " and IsDelete = 0 and CustID = " + SqlValueList(strCustID) + " ";
                TbHSPRCustomerLive cls = new TbHSPRCustomerLive();
                cls.SQLEx = strWhere;
                DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CustomerLive_Base_AllFilter(ref cls);
                strList = JSONHelper.FromDataTable(dt);
            }
            return strList;
        }

        /// <summary>
        /// 查询楼栋
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetBuilding(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            // The community comes from the request row, not from Operate's resolved ID. An empty
            // CommID returns an empty string, while any other value is converted with StrToInt
            // before use.
            string strCommID = Row["CommID"].ToString();
            string strList = "";
            if (strCommID.ToString() != "")
            {
                string strWhere = "  and IsDelete = 0 and CommID = " + AppGlobal.StrToInt(strCommID).ToString() + " ";

                TbHSPRBuilding cls = new TbHSPRBuilding();
                cls.SQLEx = strWhere;
                DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_Building_Base_Filter(ref cls);
                strList = JSONHelper.FromDataTable(dt);
            }

            return strList;
        }

        /// <summary>
        /// 公司费用项目
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CorpCostItemGetCommNodes(int iCommID, DataTable Data)
        {
            string strCostName = "";
            string strIncidentID = "";
            string strIsParking = "";
            string strMeterType = "";
            string strIsHis = "";
            string strCostGeneType = "";
            string strRenoID = "";
            string strCustCardID = "";
            int isShowRelationCardCost = 0;
            DataRow Row = Data.Rows[0];
            if (Data.Columns.Contains("CostName"))
            {
                strCostName = Row["CostName"].ToString();
            }
            // The cost name is trimmed before it is passed as the name filter.
            string strSearch_CostName = strCostName.ToString().Trim();
            string strCostType = "";
            
            if (Data.Columns.Contains("CostGeneType"))
            {
                strCostGeneType = Row["CostGeneType"].ToString();
            }
            int iCostGeneType = AppGlobal.StrToInt(strCostGeneType.ToString());
            if (Data.Columns.Contains("IncidentID"))
            {
                strIncidentID = Row["IncidentID"].ToString();
            }
            if (Data.Columns.Contains("RenoID"))
            {
                strRenoID = Row["RenoID"].ToString();
            }
            if (Data.Columns.Contains("CustCardID"))
            {
                strCustCardID = Row["CustCardID"].ToString();
            }
            // The cost type is overwritten in order: IncidentID, then IsParking, then MeterTypes,
            // so the last non-empty source wins. For example, IncidentID "5" with MeterTypes "s1"
            // ends as the water type, because the meter code is upper-cased.
            if (strIncidentID != "")
            {
                strCostType = TypeRule.TWSysCost.IncidentFee;
            }
            if (Data.Columns.Contains("IsParking"))
            {
                strIsParking = Row["IsParking"].ToString();
            }
            if (Data.Columns.Contains("MeterTypes"))
            {
                strMeterType = Row["MeterTypes"].ToString();
            }
            // A non-empty CustCardID sets the relation-card flag to 3; otherwise 0 is passed to
            // the business rule.
            if (strCustCardID != "")//指出入VIP卡
            {
                isShowRelationCardCost = 3;
            }
            if (strIsParking != "")
            {
                // "parktax" is compared case-insensitively and adds the property-right tax type to
                // the car fee. Any other non-empty value selects the car fee alone.
                if (strIsParking.ToLower() == "parktax")
                {
                    strCostType = TypeRule.TWSysCost.CarFee + "," + TypeRule.TWSysCost.PropertyRightTaxFee;
                }
                else
                {
                    strCostType = TypeRule.TWSysCost.CarFee;
                }
            }
            if (strMeterType != "")
            {
                // G1 to G4 map to the public water, electricity, gas and heating types, and S1 to
                // S4 to the private ones. An unrecognised code leaves whatever cost type was set
                // before.
                switch (strMeterType.ToUpper())
                {
                    case "G1":
                        strCostType = TypeRule.TWSysCost.WaterPublic;
                        break;
                    case "G2":
                        strCostType = TypeRule.TWSysCost.ElectPublic;
                        break;
                    case "G3":
                        strCostType = TypeRule.TWSysCost.GasPublic;
                        break;
                    case "G4":
                        strCostType = TypeRule.TWSysCost.WarmPublic;
                        break;
                    case "S1":
                        strCostType = TypeRule.TWSysCost.Water;
                        break;
                    case "S2":
                        strCostType = TypeRule.TWSysCost.Eletricity;
                        break;
                    case "S3":
                        strCostType = TypeRule.TWSysCost.Gas;
                        break;
                    case "S4":
                        strCostType = TypeRule.TWSysCost.Heating;
                        break;
                }
            }
            // The history flag is read from hiIsHis here, whereas CostStanTree reads it from
            // IsHis.
            if (Data.Columns.Contains("hiIsHis"))
            {
                strIsHis = Row["hiIsHis"].ToString();
            }
            int iIsHis = AppGlobal.StrToInt(strIsHis);
            DataTable retDt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CorpCostItem_GetCommNodes(iCommID, strSearch_CostName, strCostType, iCostGeneType, iIsHis, isShowRelationCardCost);
            EasyUiTree Treejosn = new EasyUiTree();
            // GetStateTreeJsonByTable receives "closed" as its final argument, alongside the
            // fields copied into each cost-item node.
            string strRet = Treejosn.GetStateTreeJsonByTable(retDt, "CostCode", "CostName", "PrentCostCode", "", "CorpCostID,CostCode,CostSNum,CostName,CostType,IsTreeRoot,PrentCostCode,CostID,SysCostSign,IsSealed", "closed");
            return strRet;
        }

        /// <summary>
        /// 查询收费标准
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CostStandard(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            // The community comes from the request row, and CommID is read without a column check.
            int iCommID = AppGlobal.StrToInt(Row["CommID"].ToString());
            string strWhere = "   and CommID = " + iCommID.ToString() + " ";
            string strIsHis = "";
            string strCostIDs = "";
            if (Data.Columns.Contains("CostIDs"))
            {
                strCostIDs = Row["CostIDs"].ToString();
            }
            if (Data.Columns.Contains("IsHis"))
            {
                strIsHis = Row["IsHis"].ToString();
            }
            if (strIsHis == "1")
            {
                // History means deleted, or outside the validity window. A null start is treated
                // as a far-past day and a null end as a far-future day.
                strWhere = strWhere + " and ( isnull(IsDelete,0) = 1 or not (datediff(day,isnull(StanStartDate,'1900-1-1'),getdate()) >= 0 and datediff(day,isnull(StanEndDate,'2900-12-31'),getdate()) < 0) ) ";
            }
            else
            {
                strWhere = strWhere + " and isnull(IsDelete,0) = 0 ";
                // A standard is current when its start day is today or earlier and its end day is
                // after today. A standard that ends today is already excluded, because DATEDIFF
                // gives 0, not a negative value.
                strWhere = strWhere + " and (datediff(day,isnull(StanStartDate,'1900-1-1'),getdate()) >= 0 and datediff(day,isnull(StanEndDate,'2900-12-31'),getdate()) < 0) ";
            }
            string strCostID = "";
            if (Data.Columns.Contains("CostID"))
            {
                strCostID = Row["CostID"].ToString();
            }
            // Cost selection is checked in order: a CostID list, then a CostCode prefix, then a
            // CostIDs list. For example, CostID "3,4" gives "CostID in (3,4)" and ignores
            // CostCode.
            if (strCostID.ToString() != "")
            {
                strWhere = strWhere + " And CostID in (" + SqlValueList(strCostID.ToString()) + ") ";
            }
            else
            {
                string strCostCode = "";
                if (Data.Columns.Contains("CostCode"))
                {
                    strCostCode = Row["CostCode"].ToString();
                }
                if (strCostCode.ToString() != "")
                {
                    strWhere = strWhere + " And CostCode like '" + SqlSafe(strCostCode.ToString()) + "%' ";
                }
                else
                {

                    if (strCostIDs.ToString() != "")
                    {
                        strWhere = strWhere + " And CostID in (" + SqlValueList(strCostIDs.ToString()) + ") ";
                    }
                    else
                    {
                        // With no CostID, CostCode or CostIDs, the condition CostID = 0 keeps the
                        // grid empty unless some standard has cost ID 0.
                        strWhere += " And CostID = 0 ";
                    }
                }
            }
            string strStanName = "";
            if (Data.Columns.Contains("StanName"))
            {
                strStanName = Row["StanName"].ToString();
            }
            if (strStanName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And StanName like '%" + SqlSafe(strStanName.ToString().Trim()) + "%'";
            }
            int iRows;
            int iPages;
            string strViewName = "view_HSPR_CostStandard_Filter";
            // Standards are sorted by StanSign, with StanID as the key column.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "StanSign", 0, strViewName, "StanID");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 询收费标准Tree
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CostStanTree(int iCommID, DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            string strExpanded = "";
            string strCostName = "";
            string strIncidentID = "";
            string strIsParking = "";
            string strMeterType = "";
            string strIsHis = "";
            string strCostGeneType = "";
            // The expand argument becomes "0" as soon as any filter column is present in the
            // request, and stays empty otherwise.
            if (Data.Columns.Contains("CostName"))
            {
                strExpanded = "0";
                strCostName = Row["CostName"].ToString();
            }
            if (Data.Columns.Contains("CostGeneType"))
            {
                strExpanded = "0";
                strCostGeneType = Row["CostGeneType"].ToString();
            }
            if (Data.Columns.Contains("IsHis"))
            {
                strExpanded = "0";
                strIsHis = Row["IsHis"].ToString();
            }
            string strCostType = "";

            // As in CorpCostItemGetCommNodes, later sources overwrite the cost type: IncidentID,
            // then IsParking, then MeterTypes.
            if (Data.Columns.Contains("IncidentID"))
            {
                strExpanded = "0";
                strIncidentID = Row["IncidentID"].ToString();
                if (strIncidentID != "")
                {
                    strCostType = TypeRule.TWSysCost.IncidentFee;
                }
            }
            if (Data.Columns.Contains("IsParking"))
            {
                strExpanded = "0";
                strIsParking = Row["IsParking"].ToString();
                if (strIsParking != "")
                {
                    // Parking requests here also include the property fee type, which
                    // CorpCostItemGetCommNodes does not add.
                    if (strIsParking.ToLower() == "parktax")
                    {
                        strCostType = TypeRule.TWSysCost.CarFee + "," + TypeRule.TWSysCost.PropertyRightTaxFee + "," + TypeRule.TWSysCost.PropFee;
                    }
                    else
                    {
                        strCostType = TypeRule.TWSysCost.CarFee + "," + TypeRule.TWSysCost.PropFee;
                    }
                }
            }
            if (Data.Columns.Contains("MeterTypes"))
            {
                strExpanded = "0";
                strMeterType = Row["MeterTypes"].ToString();
                if (strMeterType != "")
                {
                    // Each case assigns the constant it matched, so a recognised code simply
                    // becomes its upper-cased text. An unrecognised code leaves the earlier cost
                    // type.
                    switch (strMeterType.ToUpper())
                    {
                        case TypeRule.TWSysMeterType.WaterPublic:
                            strCostType = TypeRule.TWSysMeterType.WaterPublic;
                            break;
                        case TypeRule.TWSysMeterType.ElectPublic:
                            strCostType = TypeRule.TWSysMeterType.ElectPublic;
                            break;
                        case TypeRule.TWSysMeterType.GasPublic:
                            strCostType = TypeRule.TWSysMeterType.GasPublic;
                            break;
                        case TypeRule.TWSysMeterType.WarmPublic:
                            strCostType = TypeRule.TWSysMeterType.WarmPublic;
                            break;
                        case TypeRule.TWSysMeterType.Water:
                            strCostType = TypeRule.TWSysMeterType.Water;
                            break;
                        case TypeRule.TWSysMeterType.Eletricity:
                            strCostType = TypeRule.TWSysMeterType.Eletricity;
                            break;
                        case TypeRule.TWSysMeterType.Gas:
                            strCostType = TypeRule.TWSysMeterType.Gas;
                            break;
                        case TypeRule.TWSysMeterType.Heating:
                            strCostType = TypeRule.TWSysMeterType.Heating;
                            break;
                    }
                }
            }
            // The overload below runs the stored procedure with the collected filters, with the
            // history flag passed as text.
            DataTable retDt = CostStanTree(iCommID, strCostName, strCostType, strCostGeneType, strIsHis);
            EasyUiTree Treejosn = new EasyUiTree();
            string strTreeRet = Treejosn.GetTreeJsonByTable(retDt, "CostCode", "CostName", "PrentCostCode", strExpanded, "CorpCostID,CostCode,CostSNum,CostName,CostType,IsTreeRoot,PrentCostCode,CostID,StanID,StanFormulaName,StanName,StanAmount,ChargeCycle,DelinRates,StanExplain,StanEndHit,SysCostSign,StanFormula,ParentCostName");
            // The tree JSON is wrapped with the number of returned rows so a tree grid can show a
            // total.
            string strRet = JSONHelper.TreeGridStrToEasyUiJson(retDt.Rows.Count, strTreeRet);

            return strRet;
        }

        /// <summary>
        /// 调用存储过程，查询 收费标准Tree
        /// 加入默认收费项目，避免没有收费标准的收费项目无法显示
        /// </summary>
        private DataTable CostStanTree(int CommID, string CostName, string SysCostSign, string CostGeneType, string IsHis)
        {
            // All five filters go to Proc_HSPR_CostStanTree_Filter as typed parameters. The
            // procedure runs on the private connection, and its first result table is returned.
            SqlParameter[] parameter = { new SqlParameter("@CommID", SqlDbType.Int), 
                                           new SqlParameter("@CostName",SqlDbType.NVarChar),
                                            new SqlParameter("@SysCostSign",SqlDbType.NVarChar),
                                            new SqlParameter("@CostGeneType",SqlDbType.NVarChar),
                                            new SqlParameter("@IsHis",SqlDbType.NVarChar)
                                       };
            parameter[0].Value = CommID;
            parameter[1].Value = CostName;
            parameter[2].Value = SysCostSign;
            parameter[3].Value = CostGeneType;
            parameter[4].Value = IsHis;
            DbHelperSQLP mydb = new HM.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString);
            string strsql = "Proc_HSPR_CostStanTree_Filter";
            DataSet ds = mydb.RunProcedure(strsql, parameter, "ds");
            return ds.Tables[0];
        }

        /// <summary>
        /// 查询知识类型
        /// </summary>
        /// <param name="dt"></param>
        /// <returns></returns>
        private string SelKnowledgeType(DataTable Data)
        {
            EasyUiTree Treejosn = new EasyUiTree();
            // 构建where子句
            TbSysKnowledgeType cls = new TbSysKnowledgeType();
            if (Data.Columns.Contains("TypeCode") && Data.Rows[0]["TypeCode"].ToString() != "")
            {
                // A TypeCode value goes through SqlValueList and is compared with null TypeCode
                // treated as 0. "2" gives "= 2", and text with no number gives "= NULL".
                cls.SQLEx = " And isnull(TypeCode,0) = " + SqlValueList(Data.Rows[0]["TypeCode"].ToString());
            }
            DataTable retDt = new TWBusinRule(Bp.LoginSQLConnStr).Sys_KnowledgeType_Base_ListFilter(ref cls);
            // GetTreeJsonByTableNew builds the tree from KnowTypeCode and PrentKnowTypeCode.
            string strRet = Treejosn.GetTreeJsonByTableNew(retDt, "KnowTypeCode", "KnowTypeName", "PrentKnowTypeCode", "", "KnowTypeCode,KnowTypeName");
            return strRet;
        }

        /// <summary>
        /// 选择车位
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string ChooseParkingHand(int iCommID, DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            string strWhere = "";
            string strCustID = "";
            if (Data.Columns.Contains("CustID"))
            {
                strCustID = Row["CustID"].ToString();
            }
            string strRoomID = "";
            if (Data.Columns.Contains("RoomID"))
            {
                strRoomID = Row["RoomID"].ToString();
            }
            // The community is applied first; CustID and RoomID each go through SqlValueList when
            // present. The result is the full parking-hand table as plain JSON, without paging.
            strWhere = "  and CommID = " + iCommID.ToString() + " ";
            if (strCustID != "")
            {
                strWhere = strWhere + " and CustID = " + SqlValueList(strCustID) + " ";
            }
            if (strRoomID != "")
            {
                strWhere = strWhere + " and RoomID = " + SqlValueList(strRoomID.ToString()) + " ";
            }
            string strList = "";
            TbHSPRParkingHand cls = new TbHSPRParkingHand();
            cls.SQLEx = strWhere;
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_ParkingHand_Base_Filter(ref cls);
            strList = JSONHelper.FromDataTable(dt);
            return strList;
        }

        /// <summary>
        /// 选择收费方式
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetChargeModes(DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            TbDictionarySort cls = new TbDictionarySort();
            // Reads the ChargeMode dictionary and adds an Amount string column defaulting to "0",
            // so every mode row has an amount field.
            cls.DictionarySort = "ChargeMode";
            cls.SQLEx = "";
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).Dictionary_Sort_Base_Filter(ref cls);
            DataColumn dc = new DataColumn("Amount", typeof(string));
            dc.DefaultValue = "0";
            dt.Columns.Add(dc);
            string strRet = JSONHelper.DataTableToEasyUiJson(dt.Rows.Count, dt);
            return strRet;
        }

        /// <summary>
        /// 选择单据
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetBillUse(int iCommID, DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            // Bills are offered when they belong to the community or to CommID 0, are unused,
            // match BillTypeID and have an empty UseRange.
            string strWhere = " and (CommID = " + iCommID.ToString() + " or CommID = 0 ) and IsUsed = 0 ";
            strWhere = strWhere + " and BillTypeID = '" + SqlSafe(Row["BillTypeID"].ToString()) + "' and ISNULL(UseRange,'') = '' ";
            // In the group system version, bills are also restricted to the login organ code.
            if (Bp.SystemVerion.ToLower() == TypeRule.TWSysVersion.Group.ToLower())
            {
                strWhere = strWhere + " and OrganCode = '" + Bp.LoginOrganCode + "' ";
            }
            // A bill limited to a user is offered only to that user; unlimited bills are offered
            // to everyone.
            strWhere = strWhere + " and (isnull(LimitUserCode,'') = '' or LimitUserCode = '" + Bp.LoginUserCode + "') ";
            string strBillSign = "";
            if (Data.Columns.Contains("BillsSign"))
            {
                strBillSign = Row["BillsSign"].ToString();
            }
            if (strBillSign != "")
            {
                strWhere = strWhere + " and BillsSign like '%" + SqlSafe(strBillSign) + "%' ";
            }
            int iRows;
            int iPages;
            // The query runs on the main charge connection, sorted by BillsSign and keyed by IID.
            DataSet ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "BillsSign", 0, "view_HSPR_BillUse_Filter", "IID");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 交费、退费  选择收据
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetFeesReceipts(int iCommID, DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            // ReceID is converted with StrToLong and the receipt with that ID is excluded, so the
            // receipt being edited is not offered as a choice. ReceID must exist as a column.
            long iReceID = AppGlobal.StrToLong(Row["ReceID"].ToString());
            string strWhere = "  and IsDelete = 0 and CommID = " + iCommID.ToString() + " ";
            strWhere = strWhere + " and ReceID <> " + iReceID.ToString() + " ";

            string strBillSign = "";
            if (Data.Columns.Contains("BillsSign"))
            {
                strBillSign = Row["BillsSign"].ToString();
            }
            if (strBillSign.ToString() != "")
            {
                strWhere = strWhere + " and BillsSign like '%" + SqlSafe(strBillSign.ToString()) + "%' ";
            }
            string strCustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                strCustName = Row["CustName"].ToString();
            }
            if (strCustName.ToString() != "")
            {
                strWhere = strWhere + " and CustName like '%" + SqlSafe(strCustName.ToString()) + "%' ";
            }
            int iRows;
            int iPages;
            // Fee receipts are read on the main charge connection, sorted by BillsDate with 1 as
            // the flag after the sort column.
            DataSet ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "BillsDate", 1, "view_HSPR_FeesReceipts_Filter", "ReceID");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 预收退费 选择收据
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetPreCostsReceipts(int iCommID, DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            // Mirrors GetFeesReceipts, but reads the pre-cost view on the login connection, sorted
            // by ReceID with flag 0.
            long iReceID = AppGlobal.StrToLong(Row["ReceID"].ToString());
            string strWhere = "  and IsDelete = 0 and CommID = " + iCommID.ToString() + " ";
            strWhere = strWhere + " and ReceID <> " + iReceID.ToString() + " ";

            string strBillSign = "";
            if (Data.Columns.Contains("BillsSign"))
            {
                strBillSign = Row["BillsSign"].ToString();
            }
            if (strBillSign.ToString() != "")
            {
                strWhere = strWhere + " and BillsSign like '%" + SqlSafe(strBillSign.ToString()) + "%' ";
            }
            string strCustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                strCustName = Row["CustName"].ToString();
            }
            if (strCustName.ToString() != "")
            {
                strWhere = strWhere + " and CustName like '%" + SqlSafe(strCustName.ToString()) + "%' ";
            }
            int iRows;
            int iPages;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "ReceID", 0, "view_HSPR_PreCostsReceipts_Filter", "ReceID");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 选择房屋状态
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetRoomStateComm(int iCommID, DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            string strWhere = "   and CommID = " + iCommID.ToString() + " ";
            string strRoomStates = "";
            if (Data.Columns.Contains("RoomStates"))
            {
                strRoomStates = Row["RoomStates"].ToString();
            }
            string strStateName = "";
            if (Data.Columns.Contains("StateName"))
            {
                strStateName = Row["StateName"].ToString();
            }
            if (strRoomStates.ToString() != "")
            {
                // RoomStates goes through SqlValueList into an IN list. For example, "1,2" gives
                // "in (1,2)".
                strWhere = strWhere + " And RoomState in (" + SqlValueList(strRoomStates.ToString()) + ") ";
            }
            if (strStateName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And StateName like '%" + AppGlobal.ChkStr(strStateName.ToString().Trim()) + "%'";
            }
            int iRows;
            int iPages;
            // Room states are paged sorted by SortNum, which is also the key column.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "SortNum", 0, "view_HSPR_RoomStateComm_Filter", "SortNum");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 查询事件处理人
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetIncidentDealMan(int iCommID, DataTable Data)
        {
            string strRet = "";

            DataRow Row = Data.Rows[0];

            int iPages;
            int iRows;
            string userOrRoleName = "";
            if (Data.Columns.Contains("UserName") && !string.IsNullOrEmpty(Row["UserName"].ToString()))
            {
                userOrRoleName = Row["UserName"].ToString();
            }
            string strIncidentType = "";
            if (Data.Columns.Contains("BigCorpTypeID"))
            {
                // BigCorpTypeID narrows the incident types through SqlValueList and also feeds the
                // @CorpTypeID parameter in the transmit path.
                strIncidentType = Row["BigCorpTypeID"].ToString();

            }
            string strWhere = "and CommID = " + iCommID.ToString();
            if (!string.IsNullOrEmpty(strIncidentType))
            {
                strWhere = strWhere + " and CorpTypeID in (" + SqlValueList(strIncidentType) + ")";
            }


            string strIncidentPostNames = string.Empty;
            string strRole = string.Empty;
            string strIsTransmit = "";
            string strIsAssignedBatch = "";



            foreach (string role in Bp.LoginRoles.Split(','))
            {
                strRole = strRole + "," + role;
            }
            strRole = strRole.Remove(0, 1);
            strIsTransmit = string.Empty;
            strIsAssignedBatch = string.Empty;
            // The value must be exactly "1"; any other value selects the post-based listing.
            if (Data.Columns.Contains("IsTransmit") && Row["IsTransmit"].ToString().Equals("1"))
            {
                strIsTransmit = "1";//是否传递事件处理规则给处理人员
            }
            if (Data.Columns.Contains("IsAssignedBatch") && Row["IsAssignedBatch"].ToString().Equals("1"))
            {
                strIncidentPostNames = strIncidentPostNames ?? ""; //加载批量指定的岗位权限  
            }

            //通过事件大类查询是否有授权分派岗位            
            TbHSPRIncidentType cls1 = new TbHSPRIncidentType();
            cls1.SQLEx = strWhere;
            // Looks up this community's incident types, narrowed by BigCorpTypeID when it is
            // given. Whether any exist decides between the two post-based paths and the
            // community-wide listing at the end.
            DataTable dtCorpType = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentType_Filter(ref cls1);
            if (dtCorpType.Rows.Count > 0)
            {
                // The transmit path builds candidates from the incident itself, so the request
                // must also carry an IncidentID column.
                if (strIsTransmit == "1")
                {
                    using (SqlConnection conn = new SqlConnection(Bp.LoginSQLConnStr))
                    {
                        // Dapper binds IncidentID from the anonymous object to @IncidentID, and
                        // FirstOrDefault keeps the first matching accept record.
                        var Model = conn.Query<DBComTables.HSPR.TbHSPRIncidentAcceptNew>("SELECT * FROM Tb_HSPR_IncidentAccept WHERE IncidentID=@IncidentID;", new { IncidentID = Row["IncidentID"] }).FirstOrDefault();

                        bool IsBadyHousekeeper = false;


                        // Housekeeper membership is checked only when the incident has a room or a
                        // region. With both 0 the flag stays false.
                        if (Model.RoomID != 0 || Model.RegionalID != 0)
                        {
                            // The login user counts as housekeeper when listed for the building
                            // that holds the room, or for the incident's region, in the incident's
                            // community.
                            string sqlGetBadyHousekeeper = @"SELECT UserCode FROM Tb_HSPR_BuildHousekeeper WHERE CommID=@CommID AND BuildSNum=
                                (SELECT BuildSNum FROM Tb_HSPR_Room WHERE RoomID=@RoomID) AND UserCode=@UserCode 
                            UNION 
                            SELECT UserCode FROM Tb_HSPR_IncidentRegional WHERE CommID=@CommID AND RegionalID=@RegionalID AND UserCode=@UserCode";
                            // For one specific login corp ID, the room's own UserCode also counts
                            // as housekeeper.
                            if (Bp.LoginCorpID == "6008")
                            {
                                sqlGetBadyHousekeeper += " UNION SELECT UserCode FROM Tb_HSPR_Room WHERE RoomID=@RoomID AND UserCode=@UserCode";
                            }
                            // Any returned row sets the housekeeper flag.
                            var strCount = conn.Query(sqlGetBadyHousekeeper, new { UserCode = Bp.LoginUserCode, CommID = Model.CommID, RoomID = Model.RoomID, RegionalID = Model.RegionalID }).Count();
                            if (strCount > 0)
                            {
                                IsBadyHousekeeper = true;
                            }
                        }

                        bool IsRoleAccess = false;

                        // Role access means the login user holds a role whose system role code is
                        // among the posts assigned to the type given in BigCorpTypeID.
                        var sqlRoleAccess = @"SELECT UserCode FROM view_Sys_UserRole_Filter WHERE UserCode=@UserCode AND RoleCode IN
                                (SELECT RoleCode '通用岗位下具体岗位' FROM Tb_Sys_Role WHERE SysRoleCode IN
	                                (SELECT RoleCode AS '可分派通用岗位' FROM Tb_HSPR_IncidentTypeAssignedPost WHERE CorpTypeID=@CorpTypeID))";
                        if (conn.Query(sqlRoleAccess, new { UserCode = Bp.LoginUserCode, CorpTypeID = strIncidentType }).Count() > 0)
                        {
                            IsRoleAccess = true;
                        }

                        // Base candidates are non-deleted housekeepers of the room's building,
                        // united with the region's users tagged '#公区管家#'. Text after -- in these
                        // verbatim strings is an SQL line comment that ends at the newline.
                        // Housekeeper rows therefore get an empty Tip, and anything added after --
                        // on the same line is ignored.
                        string sql = @"SELECT UserCode,null AS RoleName,CommID,UserName,''AS Tip --'#楼栋管家#' AS Tip
                                FROM Tb_Sys_User WHERE isnull(IsDelete,0)=0 AND UserCode IN
                                    (SELECT UserCode FROM Tb_HSPR_BuildHousekeeper WHERE CommID=@CommID AND BuildSNum=
                                        (SELECT BuildSNum FROM Tb_HSPR_Room WHERE RoomID=@RoomID))
                                UNION
                                SELECT UserCode,null AS RoleName,CommID,UserName,'#公区管家#' AS Tip
                                FROM Tb_Sys_User WHERE isnull(IsDelete,0)=0 AND UserCode IN
                                    (SELECT UserCode FROM Tb_HSPR_IncidentRegional 
                                        WHERE CommID=@CommID AND RegionalID=@RegionalID)";
                        if (Bp.LoginCorpID == "6008")
                        {
                            sql += @" UNION
                                SELECT UserCode,null AS RoleName,CommID,UserName,''AS Tip --'#楼栋管家#' AS Tip
                                FROM Tb_Sys_User WHERE isnull(IsDelete,0)=0 AND UserCode IN
                                        (SELECT UserCode FROM Tb_HSPR_Room WHERE RoomID=@RoomID) ";
                        }
                        // Assigned-post and process-post users are each grouped to one row per
                        // user and role for the community and incident type.
                        var sqlIncidentTypeAssignedPost = @"SELECT UserCode,RoleName,CommID,UserName,''AS Tip --'#分派岗位#' AS Tip
                                FROM View_HSPR_IncidentTypeAssignedPostUser
                                WHERE CommID=@CommID AND CorpTypeID=@CorpTypeID 
                                GROUP BY UserCode,UserName,RoleName,CommID";

                        var sqlIncidentTypeProcessPost = @"SELECT UserCode,RoleName,CommID,UserName,''AS Tip --'#处理岗位#' AS Tip
                                FROM View_HSPR_IncidentTypeProcessPostUser
                                WHERE CommID=@CommID AND CorpTypeID=@CorpTypeID 
                                GROUP BY UserCode,UserName,RoleName,CommID";

                        // A housekeeper sees only assigned-post and process-post users. A user
                        // with role access sees housekeepers plus both post lists. Anyone else
                        // sees housekeepers plus assigned-post users. UNION removes duplicate rows
                        // across the parts.
                        if (IsBadyHousekeeper == true)
                        {
                            sql = string.Join(" UNION ", new string[] { sqlIncidentTypeAssignedPost, sqlIncidentTypeProcessPost });
                        }
                        else if (IsRoleAccess == true)
                        {
                            sql = string.Join(" UNION ", new string[] { sql, sqlIncidentTypeAssignedPost, sqlIncidentTypeProcessPost });
                        }
                        else
                        {

                            sql = string.Join(" UNION ", new string[] { sql, sqlIncidentTypeAssignedPost });
                        }
                        // One parameter object feeds every SQL variant, and ToDataSet turns the
                        // reader into a DataSet whose first table is used below.
                        DataSet ds = DataConversion.ToDataSet(conn.ExecuteReader(sql, new { CommID = Model.CommID, RoomID = Model.RoomID, RegionalID = Model.RegionalID, IncidentID = Model.IncidentID, CorpTypeID = strIncidentType, BigCorpTypeID = Model.BigCorpTypeID }));
                        if (ds.Tables[0].Rows.Count == 0)
                        {
                            // When no candidate matches, the fallback lists every user with role
                            // data in the community. It uses the role name as Tip and counts that
                            // user's non-deleted incidents whose DealState is 0.
                            ds = DataConversion.ToDataSet(conn.ExecuteReader(@"SELECT UserCode,b.RoleName,CommID,UserName,b.RoleName AS Tip, 
                                              (SELECT convert(VARCHAR(10), count(*)) FROM Tb_HSPR_IncidentAccept
                                                    WHERE DealManCode=UserCode AND isnull(IsDelete,0)=0 AND isnull(DealState,0)=0) AS IncidentCount 
                                            FROM view_Sys_User_RoleData_Filter2 a
                                              LEFT JOIN Tb_Sys_Role b ON a.RoleCode=b.RoleCode
                                            WHERE CommID=@CommID;", new { CommID = Model.CommID }));
                        }
                        // Rows for the login user are collected first and removed afterwards,
                        // because removing rows while enumerating the same collection throws.
                        var drCache = new List<DataRow>();
                        foreach (DataRow dr in ds.Tables[0].Rows)
                        {
                            if (dr["UserCode"].ToString() == Bp.LoginUserCode)
                            {
                                drCache.Add(dr);
                            }
                        }
                        foreach (var drDelete in drCache)
                        {
                            ds.Tables[0].Rows.Remove(drDelete);
                        }

                        // This path returns every candidate without paging, unlike the other two
                        // listings, which page with page and rows.
                        strRet = JSONHelper.DataTableToEasyUiJson(ds.Tables[0]);
                        return strRet;
                    }
                }
                else
                {
                    string ListCorpTypeID = "";
                    foreach (DataRow corpType in dtCorpType.Rows)
                    {
                        // Builds a quoted list with a leading comma that the next line cuts off.
                        // For example, types 3 and 4 give ",'3','4'", which becomes "'3','4'".
                        ListCorpTypeID = ListCorpTypeID + "," + "'" + corpType["CorpTypeID"].ToString() + "'";
                    }
                    ListCorpTypeID = ListCorpTypeID.Substring(1, ListCorpTypeID.Length - 1);
                    string strCorpTypePostServerSQL = "select * from Tb_HSPR_IncidentTypeProcessPost where CorpTypeID in (" + ListCorpTypeID + ")";
                    DataSet dsPostServer = new DbHelperSQLP(Bp.LoginSQLConnStr).Query(strCorpTypePostServerSQL);

                    // When no process post is configured for these types, strRet stays empty, and
                    // an empty string is returned instead of a grid.
                    if (dsPostServer.Tables[0].Rows.Count > 0)
                    {
                        // Lists distinct user and role pairs from the process-post view for the
                        // community, optionally narrowed by user name, paged and sorted by
                        // UserCode.
                        string strView = "select UserCode,UserName,RoleName from View_HSPR_IncidentTypeProcessPostUser";
                        strView = strView + " where CommID = '" + iCommID.ToString() + "' " + strIncidentPostNames;
                        if (!string.IsNullOrEmpty(userOrRoleName))
                        {
                            strView = strView + " and UserName like '%" + SqlSafe(userOrRoleName) + "%'";
                        }
                        strView = strView + " group by UserCode,UserName,RoleName";
                        DataSet dsView = BaseGetData.GetDefinitionList(Bp.LoginSQLConnStr, out iPages, out iRows, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "UserCode", 0, strView, "UserCode");
                        strRet = JSONHelper.ToEasyUiGrid(dsView);
                    }
                    return strRet;
                }
            }
            else
            {
                //未指定批量指定岗位处理
                string strViewNoCorpType = "select UserCode,UserName, dbo.funGetUserSysRoleNamesByCommID(UserCode,CommID) as RoleName, CommID from View_HSPR_IncidentTypeProcessPostUserAll";
                // No incident type matched, so every user in the community's all-users
                // process-post view is listed. Role names come from
                // dbo.funGetUserSysRoleNamesByCommID, with one row per user.
                strViewNoCorpType = strViewNoCorpType + " where CommID = '" + iCommID.ToString() + "'" + strIncidentPostNames;
                if (!string.IsNullOrEmpty(userOrRoleName))
                {
                    strViewNoCorpType = strViewNoCorpType + " and UserName like '%" + SqlSafe(userOrRoleName) + "%'";
                }
                strViewNoCorpType = strViewNoCorpType + " group by UserCode,UserName, CommID";
                DataSet dsViewNoCorpType = BaseGetData.GetDefinitionList(Bp.LoginSQLConnStr, out iPages, out iRows, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "UserCode", 0, strViewNoCorpType, "UserCode");
                strRet = JSONHelper.ToEasyUiGrid(dsViewNoCorpType);
            }
            return strRet;
        }

        /// <summary>
        /// 查询事件大类岗位的用户
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetIncidentTypeAssignedPostUser(int iCommID, DataTable Data)
        {
            string strRet = "";
            string strCorpTypePostServerSQL = "";
            DataRow Row = Data.Rows[0];
            int iPages;
            int iRows;
            string strIncidentIDs = "";
            if (Data.Columns.Contains("IncidentIDs"))
            {
                strIncidentIDs = Row["IncidentIDs"].ToString();
            }
            //通过事件查询事件指派大类
            TbHSPRIncidentAcceptType cls1 = new TbHSPRIncidentAcceptType();
            // IncidentIDs goes through SqlValueList. An empty or non-numeric list becomes
            // "in(NULL)", finds no type, and the method returns an empty string.
            cls1.SQLEx = " and CommID = " + iCommID.ToString() + " and IncidentID in(" + SqlValueList(strIncidentIDs) + ")";
            DataTable dtCorpType = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAcceptType_Filter(ref cls1);
            if (dtCorpType.Rows.Count > 0)
            {
                string ListCorpTypeID = "";
                foreach (DataRow corpType in dtCorpType.Rows)
                {
                    ListCorpTypeID = ListCorpTypeID + "," + "'" + corpType["CorpTypeID"].ToString() + "'";
                }
                // Drops the leading comma of the quoted CorpTypeID list, as in GetIncidentDealMan.
                ListCorpTypeID = ListCorpTypeID.Substring(1, ListCorpTypeID.Length - 1);
                strCorpTypePostServerSQL = "select UserCode,UserName,RoleName from View_HSPR_IncidentTypeAssignedPostUser";
                strCorpTypePostServerSQL = strCorpTypePostServerSQL + " where CommID = '" + iCommID.ToString() + "' and CorpTypeID in (" + ListCorpTypeID + ")";
                strCorpTypePostServerSQL = strCorpTypePostServerSQL + " group by UserCode,UserName,RoleName";
                // Pages distinct user and role pairs from the assigned-post view for those
                // incident types, sorted by UserCode.
                DataSet dsView = BaseGetData.GetDefinitionList(Bp.LoginSQLConnStr, out iPages, out iRows, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "UserCode", 0, strCorpTypePostServerSQL, "UserCode");
                strRet = JSONHelper.ToEasyUiGrid(dsView);
                return strRet;
            }
            else
                return strRet;
        }

        /// <summary>
        /// 客户计量
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetCustomerMeter(int iCommID, DataTable Data)
        {
            string strList = "";

            DataRow Row = Data.Rows[0];

            string strMeterType = "";
            if (Data.Columns.Contains("MeterType"))
            {
                strMeterType = Row["MeterType"].ToString();
            }
            // The meter type is converted with StrToInt, and the business rule returns the
            // community's customer meters of that type without paging.
            int iMeterType = AppGlobal.StrToInt(strMeterType.ToString());
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CustomerMeter_FilterType(iCommID, iMeterType);
            strList = JSONHelper.DataTableToEasyUiJson(dt);

            return strList;
        }

        /// <summary>
        /// 车场树型
        /// </summary>
        /// <param name="iCommID"></param>
        /// <returns></returns>
        private string GetCarParkTree(int iCommID)
        {
            EasyUiTree Treejosn = new EasyUiTree();
            DataTable retDt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_CarPark_TreeFilter(iCommID);
            // The tree links CarParkCode to PrentCarParkCode and copies the listed car park fields
            // into each node.
            string strRet = Treejosn.GetTreeJsonByTable(retDt, "CarParkCode", "CarparkName", "PrentCarParkCode", "", "PrentCarParkCode,CarParkCode,CarparkID,CommID,CarparkName,CarparkPosition");

            return strRet;
        }

        /// <summary>
        /// 查询停车位
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetParking(int iCommID, DataTable Data)
        {
            string strList = "";
            string strCarParkID = "";
            string strParkName = "";
            int iPages;
            int iRows;

            DataRow Row = Data.Rows[0];
            if (Data.Columns.Contains("CarParkID"))
            {
                strCarParkID = Row["CarParkID"].ToString();
            }
            if (Data.Columns.Contains("ParkName"))
            {
                strParkName = Row["ParkName"].ToString();
            }
            long iCarParkID = AppGlobal.StrToLong(strCarParkID.ToString());
            string strWhere = "  and IsDelete = 0 and CommID = " + iCommID.ToString() + " ";
            // The car park filter applies only when no park name is given. A name search therefore
            // spans every car park in the community.
            if (strParkName.ToString().Trim() == "")
            {
                if (iCarParkID != 0)
                {
                    strWhere = strWhere + " and CarParkID = " + iCarParkID.ToString() + " ";
                }
                else
                {
                    if (iCarParkID == iCommID * 10000)
                    {
                        strWhere += " and isnull(CarParkID,0) = 0 ";
                    }
                }
            }
            if (strParkName.ToString().Trim() != "")
            {
                // The trimmed name is quote-doubled and matched anywhere in ParkName.
                strWhere = strWhere + " And ParkName like '%" + SqlSafe(strParkName.ToString().Trim()) + "%'";
            }
            // Parking-hand rows are sorted by CarParkID, then ParkName, and keyed by HandID.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CarParkID,ParkName", 0, "view_HSPR_ParkingHand_Filter", "HandID");
            strList = JSONHelper.ToEasyUiGrid(ds);

            return strList;
        }

        /// <summary>
        /// 查询事件内容
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetIncidentContent(int iCommID, DataTable Data)
        {
            string strList = string.Empty;

            DataRow Row = Data.Rows[0];

            StringBuilder sb = new StringBuilder();

            sb.Append(string.Format(" and CommID = {0} ", iCommID.ToString()));

            if (Data.Columns.Contains("PhTypeID") && !string.IsNullOrEmpty(Row["PhTypeID"].ToString()))
            {
                // PhTypeID goes through SqlValueList, so "2" gives "PhType = 2". PhrasesCom is
                // matched as a prefix.
                sb.Append(string.Format(" and PhType = {0}", SqlValueList(Row["PhTypeID"].ToString())));
            }

            if (Data.Columns.Contains("PhrasesCom") && !string.IsNullOrEmpty(Row["PhrasesCom"].ToString()))
            {
                sb.Append(string.Format(" and PhrasesCom like '{0}%'", SqlSafe(Row["PhrasesCom"].ToString())));
            }


            int iRows;
            int iPages;

            // The business rule pages the phrases itself. The result is plain table JSON, and the
            // total row count is not included.
            DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentPhrases_CutPage(out iPages, out iRows, sb.ToString(),Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()));
            strList = JSONHelper.FromDataTable(dt);
            return strList;
        }

        /// <summary>
        /// 查询车场
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string getCarpark(int iCommID, DataTable Data)
        {
            int iPages;
            int iRows;

            DataRow Row = Data.Rows[0];

            string strWhere = "";
            strWhere = strWhere + " and CommID = " + iCommID.ToString() + " ";
            string strCarparkName = "";
            if (Data.Columns.Contains("CarparkName"))
            {
                strCarparkName = Row["CarparkName"].ToString();
            }
            if (strCarparkName.ToString().Trim() != "")
            {
                // The car park name is prepared with ChkStr and matched anywhere in CarparkName.
                strWhere = strWhere + " and CarparkName like '%" + AppGlobal.ChkStr(strCarparkName.ToString().Trim()) + "%'";
            }
            // Reads the car park table directly, with no IsDelete condition, sorted and keyed by
            // CarparkID.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CarparkID", 0, "Tb_HSPR_Carpark", "CarparkID");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 查询停车位
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string getParking(int iCommID, DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            int iPages;
            int iRows;
            string strCarParkID = "";
            if (Data.Columns.Contains("CarParkID"))
            {
                strCarParkID = Row["CarParkID"].ToString();
            }
            long iCarParkID = AppGlobal.StrToLong(strCarParkID.ToString());
            string strWhere = "  and IsDelete = 0 and CommID = " + iCommID.ToString() + " ";
            string strParkName = "";
            if (Data.Columns.Contains("ParkName"))
            {
                strParkName = Row["ParkName"].ToString();
            }
            // Same rules as GetParking: the car park filter applies only without a park name. This
            // method reads the parking view keyed by ParkID instead of the parking-hand view.
            if (strParkName.ToString().Trim() == "")
            {
                if (iCarParkID != 0)
                {
                    strWhere = strWhere + " and CarParkID = " + iCarParkID.ToString() + " ";
                }
                else
                {
                    if (iCarParkID == iCommID * 10000)
                    {
                        strWhere += " and isnull(CarParkID,0) = 0 ";
                    }
                }
            }
            if (strParkName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And ParkName like '%" + SqlSafe(strParkName.ToString().Trim()) + "%'";
            }
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CarParkID,ParkName", 0, "view_HSPR_Parking_Filter", "ParkID");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 查询公司级的用户
        /// </summary>
        /// <param name="iCommID"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string getUserByCurrentCommID(int iCommID, DataTable Data)
        {

            DataRow Row = Data.Rows[0];

            int iPages;
            int iRows;
            // Lists non-deleted users of the resolved community whose organ code equals the login
            // organ code, inserted in quotes.
            string strWhere = string.Format(" AND CommID = {0} AND OrganCode = '{1}' AND IsDelete = 0", iCommID.ToString(), Bp.LoginOrganCode);

            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "UserCode", 0, "view_Sys_User_RoleData_AllInfo_Filter", "UserCode");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 查询预收款收据列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string AdvanceFeesReceiptsList(DataTable Data)
        {
            int iPages;
            int iRows;

            DataRow Row = Data.Rows[0];

            string strBillsSign = "";
            if (Data.Columns.Contains("BillsSign"))
            {
                strBillsSign = Row["BillsSign"].ToString();
            }

            string strCustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                strCustName = Row["CustName"].ToString();
            }

            string strRoomSign = "";
            if (Data.Columns.Contains("RoomSign"))
            {
                strRoomSign = Row["RoomSign"].ToString();
            }

            // Scope comes from the login community, not from Operate's resolved ID. A null
            // IsDelete counts as not deleted.
            string strWhere = "  and isnull(IsDelete,0) = 0 and CommID = " + Bp.LoginCommID + " ";
            if (strBillsSign.ToString() != "")
            {
                strWhere = strWhere + " and BillsSign like '%" + SqlSafe(strBillsSign.ToString()) + "%' ";
            }
            if (strCustName.ToString() != "")
            {
                strWhere = strWhere + " and CustName like '%" + SqlSafe(strCustName.ToString()) + "%' ";
            }
            if (strRoomSign.ToString() != "")
            {
                // RoomSign gets ToWildcard on top of the quote doubling, while BillsSign and
                // CustName get only the quote doubling.
                strWhere = strWhere + " and RoomSign like '%" + AppGlobal.ToWildcard(SqlSafe(strRoomSign)) + "%' ";
            }
            // Advance receipts are sorted by ReceID with 1 as the flag after the sort column.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "ReceID", 1, "view_HSPR_AdvanceFeesReceipts_Filter", "ReceID");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 查询入住客户
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CustomerLiveList(DataTable Data)
        {
            int iPages;
            int iRows;

            DataRow Row = Data.Rows[0];
            //是否是历史客户
            string strIsHis = "";
            if (Data.Columns.Contains("IsHis"))
            {
                strIsHis = Row["IsHis"].ToString();
            }

            //入住类型
            string strLiveType = "";
            if (Data.Columns.Contains("LiveType"))
            {
                strLiveType = Row["LiveType"].ToString();
            }

            //客户名称
            string strCustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                strCustName = Row["CustName"].ToString();
            }

            //客户ID
            string strCustID = "";
            if (Data.Columns.Contains("CustID"))
            {
                strCustID = Row["CustID"].ToString();
            }

            // Scope comes from the login community. IsHis "1" selects deleted customers, but the
            // query still reads the live view.
            string strWhere = " and CommID = " + Bp.LoginCommID + " ";
            if (strIsHis.ToString() == "1")
            {
                strWhere = strWhere + " and isnull(IsDelete,0) = 1 ";
            }
            else
            {

                strWhere = strWhere + " and isnull(IsDelete,0) = 0 ";
            }

            int iHasRooms = 0;
            // LiveType 3 switches the GetList flag to 1, and any non-zero LiveType n filters on
            // the column named LiveType followed by n, as in SelCust.
            int iLiveType = AppGlobal.StrToInt(strLiveType.ToString());
            if (iLiveType == 3)
            {
                iHasRooms = 1;
            }

            if (iLiveType != 0)
            {
                strWhere = strWhere + " and LiveType" + iLiveType.ToString() + " = " + iLiveType.ToString() + " ";
            }
            if (strCustName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And CustName like '%" + SqlSafe(strCustName.ToString().Trim()) + "%'";
            }
            if (strCustID.ToString() != "")
            {
                // The CustID sent is excluded as a single quoted value, so "12" gives "CustID not
                // in( '12')".
                strWhere = strWhere + " And CustID not in( '" + SqlSafe(strCustID.ToString()) + "')";
            }
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CustID", iHasRooms, "view_HSPR_Customer_LiveFilter", "CustID");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }

        /// <summary>
        /// 查询用户
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SelUser(DataTable Data)
        {
            int iPages;
            int iRows;

            string strList = "";
            DataRow Row = Data.Rows[0];
            DataSet ds = new DataSet();

            StringBuilder strWhere = new StringBuilder();
            string strView = "";

            if (Data.Columns.Contains("UserName") && null != Row["UserName"] && Row["UserName"].ToString() != "")
            {
                strWhere.Append(" and UserName like '%" + SqlSafe(Row["UserName"].ToString().Trim()) + "%'");
            }

            if (Data.Columns.Contains("DepName") && null != Row["DepName"] && Row["DepName"].ToString() != "")
            {
                strWhere.Append(" and DepName like '%" + SqlSafe(Row["DepName"].ToString().Trim()) + "%'");
            }

            string strCommID = "";
            if (Data.Columns.Contains("hiCommID"))
            {
                strCommID = Row["hiCommID"].ToString();
            }
            int iCommID = AppGlobal.StrToInt(strCommID);
            // A parsed community ID with fewer than four digits falls back to the login community.
            // For example, "0" and "123" fall back, while "1001" is kept.
            if (iCommID.ToString().Length < 4)
            {
                iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            }
            // A non-zero community reads the role-data view filtered by CommID, with no IsDelete
            // condition. Community 0 reads the plain user view with deleted users excluded.
            if (iCommID != 0)
            {
                strWhere.Append(" and CommID = " + iCommID.ToString() + " ");
                strView = "view_Sys_User_RoleData_Filter";
                ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "UserCode", 0, strView, "UserCode");
                strList = JSONHelper.ToEasyUiGrid(ds);
            }
            else
            {
                strWhere.Append(" and IsDelete = 0 ");
                strView = "view_Sys_User_Filter";
                ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "UserCode", 0, strView, "UserCode");
                strList = JSONHelper.ToEasyUiGrid(ds);
            }
            return strList;
        }

        /// <summary>
        /// 查询发票种类
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SelBillBuy(DataTable Data)
        {
            int iPages;
            int iRows;

            string strList = "";
            DataRow Row = Data.Rows[0];
            DataSet ds = new DataSet();

            StringBuilder strWhere = new StringBuilder();
            string strView = "";

            // Only non-deleted purchases whose ShareCount still exceeds HasCount are offered, with
            // nulls counted as 0.
            strWhere.Append(" and isnull(IsDelete,0) = 0 and isnull(ShareCount,0) > isnull(HasCount,0) ");

            // Purchases are limited to the login organisation corporation, and a null OrganCode is
            // compared as an empty string.
            strWhere.Append(" and isnull(OrganCode,'') = '" + Bp.LoginOrganCorp + "' ");

            if (Data.Columns.Contains("BillTypeID") && null != Row["BillTypeID"] && Row["BillTypeID"].ToString() != "")
            {
                // BillTypeID goes through SqlValueList, so "3" gives "BillTypeID = 3". BeginNum is
                // matched anywhere in the value.
                strWhere.Append(" and BillTypeID = " + SqlValueList(Row["BillTypeID"].ToString()));
            }
            if (Data.Columns.Contains("BeginNum") && null != Row["BeginNum"] && Row["BeginNum"].ToString() != "")
            {
                strWhere.Append(" and BeginNum like '%" + SqlSafe(Row["BeginNum"].ToString()) + "%' ");
            }
            strView = "view_HSPR_BillBuy_Filter";
            ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32( Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "BillBuyID", 0, strView, "BillBuyID");
            strList = JSONHelper.ToEasyUiGrid(ds);

            return strList;
        }

        /// <summary>
        /// 查询合同
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string LeaseContractList(DataTable Data)
        {
            int iPages;
            int iRows;

            DataRow Row = Data.Rows[0];
            string strContSign = "";
            if (Data.Columns.Contains("ContSign"))
            {
                strContSign = Row["ContSign"].ToString();
            }
            string strCustName = "";
            if (Data.Columns.Contains("CustName"))
            {
                strCustName = Row["CustName"].ToString();
            }

            string strWhere = " and CommID = " + Bp.LoginCommID;
            // The correlated EXISTS names the view itself, not an alias. It depends on GetList
            // reading view_HSPR_LeaseContract_Filter unaliased, and keeps only contracts with a
            // deduction setting.
            strWhere += " and exists(select 1 from Tb_HSPR_LeaseDeductSetting b where view_HSPR_LeaseContract_Filter.ContID = b.ContID)"; //只查询配置了扣款设定的合同
            if (strContSign != "")
            {
                strWhere = strWhere + " and ContSign like '%" + SqlSafe(strContSign) + "%'";
            }
            if (strCustName != "")
            {
                strWhere = strWhere + " and CustName like '%" + SqlSafe(strCustName) + "%'";
            }
            // Contracts are sorted by IsAuditing, then ContID, with 1 as the flag after the sort
            // columns.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "IsAuditing,ContID", 1, "view_HSPR_LeaseContract_Filter", "ContID");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }


        /// <summary>
        /// 物业支付结算关系设定报表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string ReportPaymentConfig(DataTable Data)
        {
            DataRow Row = Data.Rows[0];

            StringBuilder strWhere = new StringBuilder(); //查询条件
            string strRet = string.Empty;

            // Scope comes from the login community, and the fragment starts with "and" without a
            // leading space.
            strWhere.Append("and CommID = " + Bp.LoginCommID + " ");

            if ((Data.Columns.Contains("Content") && !string.IsNullOrEmpty(Row["Content"].ToString().Trim())))
            {
                // Content is prepared with ChkStr, then ToWildcard, before it is wrapped in
                // percent signs.
                strWhere.Append(string.Format(" And Content like '%{0}%'", AppGlobal.ToWildcard(AppGlobal.ChkStr(Row["Content"].ToString().Trim()))));
            }

            int iRows;
            int iPages;

            // Runs on the read-only charge connection. Page and rows are converted with StrToInt
            // here instead of Convert.ToInt32, so the business rule pages the data itself.
            using (DataTable dt = new TWBusinRule(Bp.ContionString_Burst_Charge_Read).Report_PaymentConfig_CutPage(out iPages, out iRows, strWhere.ToString(), AppGlobal.StrToInt(Row["page"].ToString()), AppGlobal.StrToInt(Row["rows"].ToString())))
            {
                // Carriage-return/line-feed pairs and tabs are removed from the JSON after
                // serialization, and the using block then disposes the table.
                strRet = JSONHelper.DataTableToEasyUiJson(iRows, dt).Replace("\r\n", "").Replace("\t", "");
            }
            return strRet;
        }
        /// <summary>
        /// 查询合同执行人
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string ContractUserList(DataTable Data)
        {
            int iPages;
            int iRows;

            string strList = "";
            DataRow Row = Data.Rows[0];
            DataSet ds = new DataSet();

            string strUserName = "";
            if (Data.Columns.Contains("UserName"))
            {
                strUserName = Row["UserName"].ToString();
            }
            string strDepName = "";
            if (Data.Columns.Contains("DepName"))
            {
                strDepName = Row["DepName"].ToString();
            }


            string strWhere = "";
            string strView = "";
            if (strUserName.ToString().Trim() != "")
            {
                strWhere = strWhere + " and UserName like '%" + SqlSafe(strUserName.ToString().Trim()) + "%'";
            }
            // The emptiness test uses the untrimmed DepName but the appended value is trimmed, so
            // "  " still adds LIKE '%%'.
            if (strDepName.ToString() != "")
            {
                strWhere = strWhere + " and DepName like '%" + SqlSafe(strDepName.ToString().Trim()) + "%'";
            }

            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            // Lists non-deleted users from the plain user view, with no community condition.
            strWhere += " and IsDelete = 0 ";
            strView = "view_Sys_User_Filter";
            ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "UserCode", 0, strView, "UserCode");

            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 查询合同关联的收费项目
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string ContractCostList(DataTable Data)
        {
            int iPages;
            int iRows;
            string strWhere = "";
            DataRow Row = Data.Rows[0];

            DataSet ds = new DataSet();

            // A positive login community wins. Otherwise the request's CommID is used, with "0" as
            // the default when the column is missing.
            if (AppGlobal.StrToInt(Bp.LoginCommID) > 0)
            {
                strWhere = "  and IsDelete = 0 and CommID = " + Bp.LoginCommID + " ";
            }
            else
            {
                string strCommID = "0";//以传来的CommID为准
                if (Data.Columns.Contains("CommID"))
                {
	                strCommID = Row["CommID"].ToString();
                }

                int iCommID = AppGlobal.StrToInt(strCommID);
                strWhere = "  and IsDelete = 0 and CommID = " + iCommID.ToString() + " ";
            }

            string strCostName = "";
            if (Data.Columns.Contains("CostName"))
            {
                strCostName = Row["CostName"].ToString();
            }
            if (strCostName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And CostName like '%" + SqlSafe(strCostName.ToString().Trim()) + "%'";
            }

            // Cost type 9 is always excluded, with a null CostType counted as 0.
            strWhere += " And isnull(CostType,0) <> 9  "; //合同配置不需要买车位
            string strView = "view_HSPR_CostItem_ListFilter";
            ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "CostSNum", 0, strView, "CostID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        /// <summary>
        /// 查询能使用优惠率费用列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SearchCostItem(DataTable Data)
        {
            int iPages;
            int iRows;

            string strWhere = "";

            DataRow Row = Data.Rows[0];

            string strCostID = "";
            if (Data.Columns.Contains("CostID"))
            {
                strCostID = Row["CostID"].ToString();
            }
            long iCostID = AppGlobal.StrToLong(strCostID);

            int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
            string strCommID = "";
            if (Data.Columns.Contains("CommID"))
            {
                strCommID = Row["CommID"].ToString();
            }
            // A non-empty CommID in the request overrides the login community for the outer
            // condition.
            if (strCommID != "")
            {
                iCommID = AppGlobal.StrToInt(strCommID);
            }

            strWhere = "  and IsDelete = 0 and CommID = " + iCommID.ToString() + " ";
            if (iCostID != 0)
            {
                // With a CostID, the result holds that item plus items whose CorpCostID has a
                // non-deleted ExtractWay-0 commission standard tied to that item's standards. The
                // inner part is scoped to the login community even when the outer CommID was
                // overridden.
                strWhere = strWhere + " And ((CorpCostID in (select CorpCostID from Tb_HSPR_CommissionStan where isnull(IsDelete,0) = 0 and isnull(ExtractWay,0)=0 and CorpStanID in (select CorpStanID from Tb_HSPR_CostItem as a inner join Tb_HSPR_CostStandard as b on a.CommID = b.CommID and a.CostID = b.CostID where a.CostID = " + iCostID.ToString() + ") group by CorpCostID) and CommID = " + Bp.LoginCommID + ") or (CostID = " + iCostID.ToString() + ")) ";
            }

            string strCostName = "";
            if (Data.Columns.Contains("CostName"))
            {
                strCostName = Row["CostName"].ToString();
            }
            if (strCostName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And CostName like '%" + SqlSafe(strCostName.ToString().Trim()) + "%'";
            }

            TWBusinRule busilogic = new TWBusinRule(Bp.LoginSQLConnStr);

            // The business rule pages the items, and the total row count is passed into the EasyUI
            // JSON.
            DataTable dt = busilogic.HSPR_CostItem_CutPage(out iPages, out iRows, strWhere, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()));

            return JSONHelper.DataTableToEasyUiJson(iRows, dt);
        }

        /// <summary>
        /// 批量设定收据使用单据_查询收据
        /// </summary>
        /// <param name="Data"></param>
        ///<param name="type">0:模式1；1:模式2</param>
        /// <returns></returns>
        private string MultiFeesReceiptSearch(DataTable Data, int type = 0)
        {
            int Index;
            int Rows;

            string strWhere = "";
            string strCode = "";
            DataRow Row = Data.Rows[0];
            DataSet ds = new DataSet();

            // Scope comes from the login community. Each filter is added only when its column
            // exists and its value is non-empty.
            strWhere = "  and IsDelete = 0 and CommID = " + Bp.LoginCommID + " ";

            if (Data.Columns.Contains("BillsSign") && null != Row["BillsSign"].ToString() && Row["BillsSign"].ToString() != "")
            {
                strWhere = strWhere + " and BillsSign like '%" + SqlSafe(Row["BillsSign"].ToString()) + "%' ";
            }
            if (Data.Columns.Contains("CustName") && null != Row["CustName"].ToString() && Row["CustName"].ToString() != "")
            {
                strWhere = strWhere + " and CustName like '%" + SqlSafe(Row["CustName"].ToString()) + "%' ";
            }
            if (Data.Columns.Contains("RoomSign") && null != Row["RoomSign"].ToString() && Row["RoomSign"].ToString() != "")
            {
                strWhere = strWhere + " and RoomSign like '%" + SqlSafe(Row["RoomSign"].ToString()) + "%' ";
            }
            if (Data.Columns.Contains("ChargeMode") && null != Row["ChargeMode"].ToString() && Row["ChargeMode"].ToString() != "")
            {
                strWhere = strWhere + " and ChargeMode = '" + SqlSafe(Row["ChargeMode"].ToString()) + "' ";//收取方式
            }
            if (Data.Columns.Contains("BillsDateStart") && null != Row["BillsDateStart"].ToString() && Row["BillsDateStart"].ToString() != "")
            {
                // CONVERT style 23 turns BillsDate into year-month-day text, and the bounds are
                // compared as strings. Inputs must use the same four-digit-year, dash-separated
                // layout for text order to match date order.
                strWhere = strWhere + " and CONVERT(varchar(10),BillsDate,23) >= '" + SqlSafe(Row["BillsDateStart"].ToString()) + "' ";//收据日期起
            }
            if (Data.Columns.Contains("BillsDateEnd") && null != Row["BillsDateEnd"].ToString() && Row["BillsDateEnd"].ToString() != "")
            {
                strWhere = strWhere + " and CONVERT(varchar(10),BillsDate,23) <= '" + SqlSafe(Row["BillsDateEnd"].ToString()) + "' ";//收据日期止
            }


            int SourceType = 0;
            // Only "1" reads fee receipts. Any other value, including a missing column, "0" or
            // "2", reads pre-cost receipts limited to AccountWay 3.
            if (Data.Columns.Contains("SelSourceType") && Row["SelSourceType"].ToString() != "0")
            {
                SourceType = AppGlobal.StrToInt(Row["SelSourceType"].ToString());//来源类型
            }

            if (SourceType == 1)//交费
            {
                strCode = "view_HSPR_FeesReceipts_Filter";
            }
            else //预缴退款
            {
                strWhere += " and AccountWay = 3 ";
                strCode = "view_HSPR_PreCostsReceipts_Filter";
            }

            // Mode 0 returns one page sorted by ReceID with flag 1. The other mode selects every
            // match without paging.
            if (type == 0)
            {
                ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out Index, out Rows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "ReceID", 1, strCode, "ReceID");

                return JSONHelper.ToEasyUiGrid(ds);
            }
            else
            {
                try
                {
                    StringBuilder sbdr = new StringBuilder();
                    // The fragment already starts with "and", so "where 1=1" gives it a valid
                    // place to attach.
                    sbdr.Append("select ReceID,SourceType from " + strCode + " where 1=1 " + strWhere);

                    DataTable dt = new DbHelperSQLP(Bp.ContionString_Burst_Charge_Main.ToString()).Query(sbdr.ToString()).Tables[0];
                    // With no matches, nothing is deleted or inserted and the previous selection
                    // stays, yet "true" is still returned.
                    if (dt.Rows.Count > 0)
                    {
                        string strCode2 = Row["SelCode"].ToString();
                        /*先删除临时数据*/
                        TWBusinRule busilogic = new TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                        // The user's temporary selection in this community is cleared before
                        // refilling, so repeated calls replace the selection instead of adding to
                        // it.
                        busilogic.HSPR_BillUse_SelRece_DeleteMain(Convert.ToInt32(Bp.LoginCommID), Bp.LoginUserCode);

                        foreach (DataRow dr in dt.Rows)
                        {
                            // SourceType and ReceID are parsed with int.Parse and long.Parse. A
                            // bad value throws and lands in the catch after the delete and any
                            // earlier inserts.
                            busilogic.HSPR_BillUse_SelRece_Insert(Convert.ToInt32(Bp.LoginCommID), int.Parse(dr["SourceType"].ToString()), long.Parse(dr["ReceID"].ToString()), 0, "", "", 0, Bp.LoginUserCode, strCode2);
                        }
                    }

                    return "true";
                }
                catch (Exception)
                {
                    // Any exception in this mode comes back as the text "false".
                    return "false";
                }
            }
        }

        /// <summary>
        /// 批量设定收据使用单据_保存勾选的收据
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        public string AddBillUseSelRece(DataTable Data)
        {
            try
            {
                #region 变量定义
                DataRow Row = Data.Rows[0];

                /*先删除临时数据*/
                TWBusinRule busilogic = new TWBusinRule(Bp.ContionString_Burst_Charge_Main);
                // The selection is cleared before SelReturn is checked, so an empty SelReturn
                // still clears it and then returns "false".
                busilogic.HSPR_BillUse_SelRece_DeleteMain(Convert.ToInt32(Bp.LoginCommID), Bp.LoginUserCode);

                long iReceID = 0;
                int objSourceType = 0;

                string strSelCode = Row["SelCode"].ToString();
                // SelReturn holds comma-separated ReceID_SourceType pairs, with outer commas
                // trimmed. For example, "101_0,102_1," yields receipt 101 with source 0 and
                // receipt 102 with source 1.
                string strSelReturn = Row["SelReturn"].ToString().Trim(',');
                #endregion

                if (!string.IsNullOrWhiteSpace(strSelReturn))
                {
                    foreach (string s1 in strSelReturn.Split(','))
                    {
                        // An item without an underscore has no second part, so s2[1] throws, and
                        // the catch returns "false" with earlier inserts kept.
                        string[] s2 = s1.Split('_');
                        iReceID = AppGlobal.StrToLong(s2[0]);
                        objSourceType = AppGlobal.StrToInt(s2[1]);
                        // Items whose ReceID converts to 0 are skipped without failing the call.
                        if (iReceID != 0)
                        {
                            //参数(公司ID，来源类型 0 = 交费，1=预付，登陆用户代码，选择的收据ID，打印的单据开始号，打印的单据号，实收金额，酒店会员ID，销售员代码)
                            busilogic.HSPR_BillUse_SelRece_Insert(Convert.ToInt32(Bp.LoginCommID), objSourceType, iReceID, 0, Bp.LoginUserCode, "", 0, Bp.LoginUserCode, strSelCode);
                        }
                    }
                    return "true";
                }

                return "false";
            }
            catch (Exception)
            {
                // Any failure, including a missing SelCode or SelReturn column, returns "false".
                return "false";
            }
        }



        /// <summary>
        /// 批量设定收据使用单据_选中交费单据
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string GetListBillUseSelRece(DataTable Data)
        {
            int iPages;
            int iRows;

            DataRow Row = Data.Rows[0];

            // Reads back the temporary rows written for the login community, the login user and
            // the given SelCode. SelCode is prepared with ChkStr.
            string strWhere = " and CommID = " + Bp.LoginCommID + " ";
            strWhere = strWhere + " and SelUserCode = '" + Bp.LoginUserCode + "' ";
            strWhere = strWhere + " and SelCode = '" + AppGlobal.ChkStr(Row["SelCode"].ToString()) + "' ";

            // The selection is paged on the main charge connection, sorted by IID with flag 1.
            DataSet ds = BaseGetData.GetList(Bp.ContionString_Burst_Charge_Main, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "IID", 1, "view_HSPR_BillUse_SelRece_Filter", "IID");
            return JSONHelper.ToEasyUiGrid(ds);
        }

        #region 查询楼栋管家
        /// <summary>
        /// 查询楼栋管家
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string HouseKeeper(DataTable Data)
        {
            int iPages;
            int iRows;

            DataRow Row = Data.Rows[0];

            // Builds a full SELECT of roles with their user names for the login community, and
            // GetDefinitionList pages it on the main charge connection.
            string strSql = "select CommName,CommID,RoleName,RoleCode,UserNames from View_Sys_RoleData_Filter";

            strSql = strSql + " where CommID = '" + Bp.LoginCommID.ToString() + "'";
            if (Data.Columns.Contains("RoleName") && null != Row["RoleName"] && Row["RoleName"].ToString() != "")
            {
                strSql = strSql + " and RoleName like '%" + SqlSafe(Row["RoleName"].ToString()) + "%' ";
            }
            // Roles are sorted and keyed by RoleCode.
            DataSet ds = BaseGetData.GetDefinitionList(Bp.ContionString_Burst_Charge_Main, out iPages, out iRows, Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "RoleCode", 0, strSql, "RoleCode");
            string strRet = JSONHelper.ToEasyUiGrid(ds);
            return strRet;
        }
        #endregion

        #region 查询广告位
        private string GetAdvertising(int iCommID, DataTable Data)
        {
            DataRow Row = Data.Rows[0];
            int iPages;
            int iRows;
            string strRegionalID = "";

            if (Data.Columns.Contains("RegionalID"))
            {
                // RegionalID, AdvertisingSign and AdvertisingName each pass through
                // AppGlobal.CutSqlStr when their column exists.
                strRegionalID = AppGlobal.CutSqlStr(Row["RegionalID"].ToString());
            }
            long iRegionalID = AppGlobal.StrToLong(strRegionalID.ToString());
            string strWhere = "  and IsDelete = 0 and CommID = " + iCommID.ToString() + " ";

            string strAdvSign = "";

            if (Data.Columns.Contains("AdvertisingSign"))
            {
                strAdvSign = AppGlobal.CutSqlStr(Row["AdvertisingSign"].ToString());
            }

            string strAdvName = "";
            if (Data.Columns.Contains("AdvertisingName"))
            {
                strAdvName = AppGlobal.CutSqlStr(Row["AdvertisingName"].ToString());
            }
            if (strAdvName.ToString().Trim() == "" || strAdvSign.ToString().Trim() == "")
            {
                // The region filter applies when either the name or the sign is blank. It is
                // skipped only when both are given.
                if (iRegionalID != 0)
                {
                    strWhere = strWhere + " and RegionalID = " + iRegionalID.ToString() + " ";
                }
                else
                {
                    if (iRegionalID == iCommID * 10000)
                    {
                        strWhere += " and isnull(RegionalID,0) = 0 ";
                    }
                }
            }
            if (strAdvSign.ToString().Trim() != "")
            {
                // The sign and name are appended after CutSqlStr and trimming, each matched
                // anywhere in its column.
                strWhere = strWhere + " And AdvertisingSign like '%" + strAdvSign.ToString().Trim() + "%'";
            }
            if (strAdvName.ToString().Trim() != "")
            {
                strWhere = strWhere + " And AdvertisingName like '%" + strAdvName.ToString().Trim() + "%'";
            }
            // Advertising slots are sorted by RegionalID, then AdvertisingName, and keyed by
            // RegionalID.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out iPages, out iRows, strWhere.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "RegionalID,AdvertisingName", 0, "view_HSPR_Advertising_Filter", "RegionalID");
            string strRet = JSONHelper.ToEasyUiGrid(ds);

            return strRet;
        }
        #endregion
        #endregion
    }
}
