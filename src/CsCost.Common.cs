/*
 * Holds the state and helpers that every CsCost file builds on: a business-layer/model field pair
 * per cost table, plus request reading, SQL filter building, paging, queries, saving, soft
 * deletion, amount-limit checks, trees and reports. Request values are read through Str, so a
 * missing column reads as an empty string. Each filter builder returns either "" or text starting
 * with " AND ", so fragments can be appended after a base condition such as " AND
 * ISNULL(IsDelete,0)=0". Grid, Query, Exec and Report all connect through bp.LoginSQLConnStr.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;

namespace Libraries
{
    /// <summary>
    /// 成本管理: 各表的实体与业务类, 及列表、查询共用的方法
    /// </summary>
    public partial class CsCost : PubInfo
    {
        /// <summary>
        /// Supplies the login connection string used by the query, execute, paging and report
        /// helpers.
        /// </summary>
        private BasePage bp = new BasePage();

        //办理记录 (1 借款 2 还款 3 付款)
        private ELBELIA.BLL.Cost.Bll_Tb_CM_Handle B_Handle = new ELBELIA.BLL.Cost.Bll_Tb_CM_Handle();
        /// <summary>
        /// Each table has a business object B_ and a model M_, created once per CsCost instance. A
        /// model filled by one method keeps its values for later calls on the same instance.
        /// </summary>
        private ELBELIA.Model.Cost.Tb_CM_Handle M_Handle = new ELBELIA.Model.Cost.Tb_CM_Handle();
        //字典
        private ELBELIA.BLL.Cost.Bll_Tb_CM_Dictionary B_Dictionary = new ELBELIA.BLL.Cost.Bll_Tb_CM_Dictionary();
        private ELBELIA.Model.Cost.Tb_CM_Dictionary M_Dictionary = new ELBELIA.Model.Cost.Tb_CM_Dictionary();
        //成本科目
        private ELBELIA.BLL.Cost.Bll_Tb_CM_CostSubject B_CostSubject = new ELBELIA.BLL.Cost.Bll_Tb_CM_CostSubject();
        private ELBELIA.Model.Cost.Tb_CM_CostSubject M_CostSubject = new ELBELIA.Model.Cost.Tb_CM_CostSubject();
        //合同类别
        private ELBELIA.BLL.Cost.Bll_Tb_CM_ContractType B_ContractType = new ELBELIA.BLL.Cost.Bll_Tb_CM_ContractType();
        private ELBELIA.Model.Cost.Tb_CM_ContractType M_ContractType = new ELBELIA.Model.Cost.Tb_CM_ContractType();
        //合同成本结算内容
        private ELBELIA.BLL.Cost.Bll_Tb_CM_ContractContent B_ContractContent = new ELBELIA.BLL.Cost.Bll_Tb_CM_ContractContent();
        private ELBELIA.Model.Cost.Tb_CM_ContractContent M_ContractContent = new ELBELIA.Model.Cost.Tb_CM_ContractContent();
        //成本流程设置
        private ELBELIA.BLL.Cost.Bll_Tb_CM_CostWorkFlow B_CostWorkFlow = new ELBELIA.BLL.Cost.Bll_Tb_CM_CostWorkFlow();
        private ELBELIA.Model.Cost.Tb_CM_CostWorkFlow M_CostWorkFlow = new ELBELIA.Model.Cost.Tb_CM_CostWorkFlow();
        //合同
        private ELBELIA.BLL.Cost.Bll_Tb_CM_Contract B_Contract = new ELBELIA.BLL.Cost.Bll_Tb_CM_Contract();
        private ELBELIA.Model.Cost.Tb_CM_Contract M_Contract = new ELBELIA.Model.Cost.Tb_CM_Contract();
        //合同招标
        private ELBELIA.BLL.Cost.Bll_Tb_CM_ContractTender B_ContractTender = new ELBELIA.BLL.Cost.Bll_Tb_CM_ContractTender();
        private ELBELIA.Model.Cost.Tb_CM_ContractTender M_ContractTender = new ELBELIA.Model.Cost.Tb_CM_ContractTender();
        //合同收费标准
        private ELBELIA.BLL.Cost.Bll_Tb_CM_ContractCharge B_ContractCharge = new ELBELIA.BLL.Cost.Bll_Tb_CM_ContractCharge();
        private ELBELIA.Model.Cost.Tb_CM_ContractCharge M_ContractCharge = new ELBELIA.Model.Cost.Tb_CM_ContractCharge();
        //合同设备
        private ELBELIA.BLL.Cost.Bll_Tb_CM_ContractEquipment B_ContractEquipment = new ELBELIA.BLL.Cost.Bll_Tb_CM_ContractEquipment();
        private ELBELIA.Model.Cost.Tb_CM_ContractEquipment M_ContractEquipment = new ELBELIA.Model.Cost.Tb_CM_ContractEquipment();
        //关联合同
        private ELBELIA.BLL.Cost.Bll_Tb_CM_ContractJoinContract B_ContractJoinContract = new ELBELIA.BLL.Cost.Bll_Tb_CM_ContractJoinContract();
        private ELBELIA.Model.Cost.Tb_CM_ContractJoinContract M_ContractJoinContract = new ELBELIA.Model.Cost.Tb_CM_ContractJoinContract();
        //合同附件
        private ELBELIA.BLL.Cost.Bll_Tb_CM_ContractFiles B_ContractFiles = new ELBELIA.BLL.Cost.Bll_Tb_CM_ContractFiles();
        private ELBELIA.Model.Cost.Tb_CM_ContractFiles M_ContractFiles = new ELBELIA.Model.Cost.Tb_CM_ContractFiles();
        //合同变更、终止 (同审批回调 ContractChangeCallBack、ContractStopCallBack)
        private HM.BLL.Cost.Bll_Tb_CM_ContractChange B_ContractChange = new HM.BLL.Cost.Bll_Tb_CM_ContractChange();
        private HM.Model.Cost.Tb_CM_ContractChange M_ContractChange = new HM.Model.Cost.Tb_CM_ContractChange();
        private HM.BLL.Cost.Bll_Tb_CM_ContractStop B_ContractStop = new HM.BLL.Cost.Bll_Tb_CM_ContractStop();
        private HM.Model.Cost.Tb_CM_ContractStop M_ContractStop = new HM.Model.Cost.Tb_CM_ContractStop();
        //合同履约、执行
        private ELBELIA.BLL.Cost.Bll_Tb_CM_ContractPerform B_ContractPerform = new ELBELIA.BLL.Cost.Bll_Tb_CM_ContractPerform();
        private ELBELIA.Model.Cost.Tb_CM_ContractPerform M_ContractPerform = new ELBELIA.Model.Cost.Tb_CM_ContractPerform();
        private ELBELIA.BLL.Cost.Bll_Tb_CM_ContractExecute B_ContractExecute = new ELBELIA.BLL.Cost.Bll_Tb_CM_ContractExecute();
        private ELBELIA.Model.Cost.Tb_CM_ContractExecute M_ContractExecute = new ELBELIA.Model.Cost.Tb_CM_ContractExecute();
        //资金计划 (同审批回调 CostPlanCallback)
        private ELBELIA.BLL.Cost.Bll_Tb_CM_Plan B_Plan = new ELBELIA.BLL.Cost.Bll_Tb_CM_Plan();
        private ELBELIA.Model.Cost.Tb_CM_Plan M_Plan = new ELBELIA.Model.Cost.Tb_CM_Plan();
        //付款审批 (同审批回调 CostPayCallback)
        private HM.BLL.Cost.Bll_Tb_CM_PayApproval B_PayApproval = new HM.BLL.Cost.Bll_Tb_CM_PayApproval();
        private HM.Model.Cost.Tb_CM_PayApproval M_PayApproval = new HM.Model.Cost.Tb_CM_PayApproval();

        #region 共用方法
        /// <summary>
        /// 请求行的字段值, 没有该列时为空串
        /// </summary>
        private static string Str(DataRow Row, string col)
        {
            // A missing column gives an empty string. A DBNull value also ends up as an empty
            // string, because its ToString is empty, and the result is trimmed.
            return Row.Table.Columns.Contains(col) ? Row[col].ToString().Trim() : "";
        }

        /// <summary>
        /// 主键值: 列 key, 为空时取 Id
        /// </summary>
        private static string Key(DataRow Row, string key)
        {
            string v = Str(Row, key);
            // If the request's CId is empty, Key(Row, "CId") falls back to the Id field.
            return v != "" ? v : Str(Row, "Id");
        }

        private static bool IsInsert(DataRow Row)
        {
            // Only the exact, case-sensitive value "insert" counts as a new record; anything else
            // is an update.
            return Str(Row, "OpType") == "insert";
        }

        /// <summary>
        /// 模糊查询条件: 有值的列 AND 列 LIKE '%值%'
        /// </summary>
        private static string Like(DataRow Row, params string[] cols)
        {
            string where = "";
            foreach (string col in cols)
                if (Str(Row, col) != "")
                    where += " AND " + col + " LIKE '%" + AppGlobal.ChkStr(AppGlobal.ToWildcard(Str(Row, col))) + "%'";
            return where;
        }

        /// <summary>
        /// 等值条件: 有值的列 AND 列='值'
        /// </summary>
        private static string Eq(DataRow Row, params string[] cols)
        {
            string where = "";
            foreach (string col in cols)
                if (Str(Row, col) != "")
                    where += " AND " + col + "='" + AppGlobal.ChkStr(Str(Row, col)) + "'";
            return where;
        }

        /// <summary>
        /// 区间条件: Start列 / End列
        /// </summary>
        private static string Range(DataRow Row, string col)
        {
            string where = "";
            // Both bounds are inclusive and each is optional. StartPayMonth alone gives only a
            // lower bound.
            if (Str(Row, "Start" + col) != "")
                where += " AND " + col + ">='" + AppGlobal.ChkStr(Str(Row, "Start" + col)) + "'";
            if (Str(Row, "End" + col) != "")
                where += " AND " + col + "<='" + AppGlobal.ChkStr(Str(Row, "End" + col)) + "'";
            return where;
        }

        /// <summary>
        /// 归属部门权限 (登录用户的角色可见的部门)
        /// </summary>
        private string DepPower()
        {
            // CHARINDEX matches a role code anywhere in the login roles string. Rows with an empty
            // or null DepCode are visible to every user.
            return " AND (DepCode IN (SELECT DepCode FROM Tb_Sys_DepartmentRolePope WHERE CHARINDEX(RoleCode,'" + AppGlobal.ChkStr(Bp.LoginRoles) + "')>0) OR ISNULL(DepCode,'')='')";
        }

        /// <summary>
        /// 视图的一页 (请求行的 page、rows), EasyUI 表格
        /// </summary>
        private string Grid(DataRow Row, string where, string sortField, int sort, string view, string key)
        {
            int pageCount, counts;
            // A rows value of 0 or less becomes 10, and a page below 1 becomes 1.
            int rows = AppGlobal.StrToInt(Str(Row, "rows"));
            DataSet ds = BaseGetData.GetList(bp.LoginSQLConnStr, out pageCount, out counts, where, Math.Max(1, AppGlobal.StrToInt(Str(Row, "page"))), rows > 0 ? rows : 10, sortField, sort, view, key);
            return JSONHelper.ToEasyUiGrid(ds);
        }

        private static SqlParameter P(string name, object value)
        {
            // A null value is sent as DBNull.Value, which is SQL NULL.
            return new SqlParameter(name, value ?? DBNull.Value);
        }

        /// <summary>
        /// 请求行各列的参数 @列 (没有该列时为空串)
        /// </summary>
        private static SqlParameter[] Params(DataRow Row, params string[] cols)
        {
            // Params(Row, "CostId") gives a parameter @CostId holding the request's CostId, or an
            // empty string if there is none.
            SqlParameter[] parameters = new SqlParameter[cols.Length];
            for (int i = 0; i < cols.Length; i++)
                parameters[i] = P("@" + cols[i], Str(Row, cols[i]));
            return parameters;
        }

        private DataTable Query(string sql, params SqlParameter[] parameters)
        {
            // Only the first table of the result is used.
            return new DbHelperSQLP(bp.LoginSQLConnStr).Query(sql, parameters).Tables[0];
        }

        /// <summary>
        /// 查询结果的 JSON 数组
        /// </summary>
        private string QueryJson(string sql, params SqlParameter[] parameters)
        {
            return JSONHelper.FromDataTable(Query(sql, parameters));
        }

        /// <summary>
        /// 查询结果第一行第一列的数, 没有时为 0
        /// </summary>
        private decimal Num(string sql, params SqlParameter[] parameters)
        {
            DataTable dt = Query(sql, parameters);
            // An empty result or no columns gives 0. Otherwise the first cell is parsed with
            // AppGlobal.StrToDec.
            return dt.Rows.Count == 0 || dt.Columns.Count == 0 ? 0 : AppGlobal.StrToDec(dt.Rows[0][0].ToString());
        }

        private int Exec(string sql, params SqlParameter[] parameters)
        {
            return new DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql(sql, parameters);
        }

        /// <summary>
        /// 视图 (表) view 中主键 key 为请求值 (列 key, 为空时取 Id) 的行
        /// </summary>
        private string Detail(DataRow Row, string view, string key)
        {
            // The view and key names are concatenated into the SQL, and only the value is a
            // parameter. Key "CId" gives "WHERE CId=@CId".
            return QueryJson("SELECT * FROM " + view + " WHERE " + key + "=@" + key, P("@" + key, Key(Row, key)));
        }

        /// <summary>
        /// 合同 CId 的记录 (where 为另加的条件)
        /// </summary>
        private string ContractRows(DataRow Row, string where, string sortField, string view, string key)
        {
            // The CId value is passed through ChkStr before it is concatenated.
            return Grid(Row, where + " AND CId='" + AppGlobal.ChkStr(Str(Row, "CId")) + "'", sortField, 1, view, key);
        }

        /// <summary>
        /// 保存已填好的实体: 新增 (OpType=insert) 时先由 onInsert 给主键等再插入, 否则按主键更新
        /// </summary>
        private void Store<T>(DataRow Row, T model, ELBELIA.BLL.BllTable<T> bll, Action<T> onInsert) where T : class, new()
        {
            // onInsert runs only for inserts, before Add, so it can set the primary key and other
            // new-record fields. An update sends the model as filled.
            if (IsInsert(Row))
            {
                onInsert(model);
                bll.Add(model);
            }
            else
            {
                bll.Update(model);
            }
        }

        /// <summary>
        /// 请求行填入实体后保存 (同 Store), 答该实体
        /// </summary>
        private T Save<T>(DataRow Row, T model, ELBELIA.BLL.BllTable<T> bll, Action<T> onInsert) where T : class, new()
        {
            // The request fields are copied onto the model before Store decides whether to insert
            // or update.
            AppGlobal.FillModel(Row, model);
            Store(Row, model, bll, onInsert);
            return model;
        }

        /// <summary>
        /// 删除 (IsDelete=1) 表 table 中主键 key 为请求值的一条: 审核中、已审核的不能删除
        /// </summary>
        private string DelUnaudited(DataRow Row, string table, string key)
        {
            // A null Statue counts as '' and can be deleted. IsDelete is not part of the
            // condition, so an unaudited row that is already deleted still matches and returns
            // "true".
            int n = Exec("UPDATE " + table + " SET IsDelete=1 WHERE " + key + "=@" + key + " AND ISNULL(Statue,'') NOT IN ('审核中','已审核')", P("@" + key, Key(Row, key)));
            return n > 0 ? "true" : "false";
        }

        /// <summary>
        /// 金额检查: 上级 (表 parent, 主键 parentKey) 下其他明细 (表 detail, 不含主键 detailKey 为本条的) 的 money 之和
        /// 加本次 money 不超过上级的 limit 时 true
        /// </summary>
        private string WithinLimit(DataRow Row, string parent, string parentKey, string limit, string detail, string detailKey, string money)
        {
            // A missing parent row gives a limit of 0, because Num returns 0 when there are no
            // rows.
            decimal max = Num("SELECT ISNULL(" + limit + ",0) FROM " + parent + " WHERE " + parentKey + "=@" + parentKey, P("@" + parentKey, Str(Row, parentKey)));
            // With a limit of 1000 and other non-deleted details totalling 600, 400 returns "true"
            // and 401 returns "false".
            decimal used = Num("SELECT ISNULL(SUM(" + money + "),0) FROM " + detail + " WHERE ISNULL(IsDelete,0)=0 AND " + parentKey + "=@" + parentKey + " AND " + detailKey + "<>@" + detailKey,
                P("@" + parentKey, Str(Row, parentKey)), P("@" + detailKey, Str(Row, detailKey)));
            return used + AppGlobal.StrToDec(Str(Row, money)) <= max ? "true" : "false";
        }

        /// <summary>
        /// 按 Sort 排的树 (上级列 ParentId, 根为 "0"); from 为表及条件
        /// </summary>
        private string CostTree(string from, string id, string name, string fields)
        {
            // Rows are read in Sort order and linked through ParentId, with "0" as the root value.
            return new EasyUiTree().GetTreeJsonByTable_Cost(Query("SELECT * FROM " + from + " ORDER BY Sort"), id, name, "ParentId", "0", fields);
        }

        /// <summary>
        /// 统计报表: 存储过程, 参数取请求行的查询条件, EasyUI 表格
        /// </summary>
        private string Report(string proc, DataRow Row)
        {
            // All five parameters are always sent. Missing request fields arrive as empty strings
            // rather than NULL.
            SqlParameter[] parameters = Params(Row, "StartDate", "EndDate", "CostId", "DepCode", "CsId");
            DataSet ds = new DbHelperSQLP(bp.LoginSQLConnStr).RunProcedure(proc, parameters, "RetDataSet");
            // Only the first table the procedure returns is converted.
            return JSONHelper.DataTableToEasyUiJson(ds.Tables[0]);
        }
        #endregion
    }
}
