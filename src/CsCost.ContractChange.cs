/*
 * Serves the records of a contract's life after signing: changes, stops, performance checks and
 * executions. Each area pairs a filtered, department-restricted Grid list over its view with a
 * List1 variant. The List1 variant goes through ContractRows with a base condition, a sort field,
 * the view and the key column. Changes, performance and executions also have Detail lookups and
 * saves on the shared Save helper with a GUID key lambda.
 */
using System;
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 成本管理: 合同变更、终止、履约、执行 (List 为查询列表, List1 为一个合同 CId 的记录)
    /// </summary>
    public partial class CsCost : PubInfo
    {
        #region 合同变更
        public string GetContractChangeList(DataRow Row)
        {
            // Like searches contract number, name, change reason and department name; Range takes
            // a ChangeTime span, and DepPower applies the same department restriction as the
            // contract list.
            string where = " AND ISNULL(IsDelete,0)=0" + Like(Row, "ContractNo", "ContractName", "ChangeReason", "DepName") + Eq(Row, "Statue") + Range(Row, "ChangeTime") + DepPower();
            return Grid(Row, where, "ChangeTime", 1, "view_CM_ContractChange_Filter", "ChangeId");
        }

        public string GetContractChangeList1(DataRow Row)
        {
            // As the class summary says, this returns the records of one contract CId; the only
            // base condition passed is the soft-delete filter.
            return ContractRows(Row, " AND ISNULL(IsDelete,0)=0", "ChangeTime", "view_CM_ContractChange_Filter", "ChangeId");
        }

        public string SaveContractChangeDetail(DataRow Row)
        {
            // Besides a new GUID key, a new change gets Statue 未审核 so that it starts as unaudited;
            // the other saves in this file set no status.
            return Save(Row, M_ContractChange, B_ContractChange, m => { m.ChangeId = Guid.NewGuid().ToString(); m.Statue = "未审核"; }).ChangeId;
        }

        public string GetContractChangeDetail(DataRow Row)
        {
            return Detail(Row, "view_CM_ContractChange_Filter", "ChangeId");
        }
        #endregion

        #region 合同终止
        public string GetContractStopList(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Like(Row, "ContractNo", "ContractName", "StopReason", "DepName") + Eq(Row, "Statue") + Range(Row, "StopTime") + DepPower();
            // Stops follow the same list pattern, searching StopReason and filtering on a StopTime
            // range.
            return Grid(Row, where, "StopTime", 1, "view_CM_ContractStop_Filter", "CStopId");
        }

        public string GetContractStopList1(DataRow Row)
        {
            return ContractRows(Row, " AND ISNULL(IsDelete,0)=0", "StopTime", "view_CM_ContractStop_Filter", "CStopId");
        }
        #endregion

        #region 合同履约
        public string GetContractPerformList(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Like(Row, "ContractNo", "ContractName", "DepName") + Eq(Row, "Statue") + Range(Row, "PerformTime") + DepPower();
            return Grid(Row, where, "PerformTime", 1, "view_CM_ContractPerform_Filter", "CpId");
        }

        public string GetContractPerformList1(DataRow Row)
        {
            return ContractRows(Row, " AND ISNULL(IsDelete,0)=0", "PerformTime", "view_CM_ContractPerform_Filter", "CpId");
        }

        public string GetContractPerformDetail(DataRow Row)
        {
            return Detail(Row, "view_CM_ContractPerform_Filter", "CpId");
        }

        public string SaveContractPerform(DataRow Row)
        {
            // CpId is both the key Detail looks up and the key the save lambda fills with a new
            // GUID.
            return Save(Row, M_ContractPerform, B_ContractPerform, m => m.CpId = Guid.NewGuid().ToString()).CpId;
        }
        #endregion

        #region 合同执行
        public string GetContractExecutionList(DataRow Row)
        {
            string where = Like(Row, "ContractNo", "ContractName", "DepName") + Eq(Row, "Statue") + Range(Row, "ExecuteTime") + DepPower();
            return Grid(Row, where, "ExecuteTime", 1, "view_CM_ContractExecute_Filter", "CeId");
        }

        public string GetContractExecutionList1(DataRow Row)
        {
            return ContractRows(Row, "", "ExecuteTime", "view_CM_ContractExecute_Filter", "CeId");
        }

        public string GetContractExecutionDetail(DataRow Row)
        {
            return Detail(Row, "view_CM_ContractExecute_Filter", "CeId");
        }

        public string SaveContractExecution(DataRow Row)
        {
            return Save(Row, M_ContractExecute, B_ContractExecute, m => m.CeId = Guid.NewGuid().ToString()).CeId;
        }
        #endregion
    }
}
