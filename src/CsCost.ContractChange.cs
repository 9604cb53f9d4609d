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
            string where = " AND ISNULL(IsDelete,0)=0" + Like(Row, "ContractNo", "ContractName", "ChangeReason", "DepName") + Eq(Row, "Statue") + Range(Row, "ChangeTime") + DepPower();
            return Grid(Row, where, "ChangeTime", 1, "view_CM_ContractChange_Filter", "ChangeId");
        }

        public string GetContractChangeList1(DataRow Row)
        {
            return Grid(Row, " AND ISNULL(IsDelete,0)=0 AND CId='" + AppGlobal.ChkStr(Str(Row, "CId")) + "'", "ChangeTime", 1, "view_CM_ContractChange_Filter", "ChangeId");
        }

        public string SaveContractChangeDetail(DataRow Row)
        {
            AppGlobal.FillModel(Row, M_ContractChange);
            if (IsInsert(Row))
            {
                M_ContractChange.ChangeId = Guid.NewGuid().ToString();
                M_ContractChange.Statue = "未审核";
                B_ContractChange.Add(M_ContractChange);
            }
            else
            {
                B_ContractChange.Update(M_ContractChange);
            }
            return M_ContractChange.ChangeId;
        }

        public string GetContractChangeDetail(DataRow Row)
        {
            return QueryJson("SELECT * FROM view_CM_ContractChange_Filter WHERE ChangeId=@ChangeId", P("@ChangeId", Key(Row, "ChangeId")));
        }
        #endregion

        #region 合同终止
        public string GetContractStopList(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Like(Row, "ContractNo", "ContractName", "StopReason", "DepName") + Eq(Row, "Statue") + Range(Row, "StopTime") + DepPower();
            return Grid(Row, where, "StopTime", 1, "view_CM_ContractStop_Filter", "CStopId");
        }

        public string GetContractStopList1(DataRow Row)
        {
            return Grid(Row, " AND ISNULL(IsDelete,0)=0 AND CId='" + AppGlobal.ChkStr(Str(Row, "CId")) + "'", "StopTime", 1, "view_CM_ContractStop_Filter", "CStopId");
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
            return Grid(Row, " AND ISNULL(IsDelete,0)=0 AND CId='" + AppGlobal.ChkStr(Str(Row, "CId")) + "'", "PerformTime", 1, "view_CM_ContractPerform_Filter", "CpId");
        }

        public string GetContractPerformDetail(DataRow Row)
        {
            return QueryJson("SELECT * FROM view_CM_ContractPerform_Filter WHERE CpId=@CpId", P("@CpId", Key(Row, "CpId")));
        }

        public string SaveContractPerform(DataRow Row)
        {
            AppGlobal.FillModel(Row, M_ContractPerform);
            if (IsInsert(Row))
            {
                M_ContractPerform.CpId = Guid.NewGuid().ToString();
                B_ContractPerform.Add(M_ContractPerform);
            }
            else
            {
                B_ContractPerform.Update(M_ContractPerform);
            }
            return M_ContractPerform.CpId;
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
            return Grid(Row, " AND CId='" + AppGlobal.ChkStr(Str(Row, "CId")) + "'", "ExecuteTime", 1, "view_CM_ContractExecute_Filter", "CeId");
        }

        public string GetContractExecutionDetail(DataRow Row)
        {
            return QueryJson("SELECT * FROM view_CM_ContractExecute_Filter WHERE CeId=@CeId", P("@CeId", Key(Row, "CeId")));
        }

        public string SaveContractExecution(DataRow Row)
        {
            AppGlobal.FillModel(Row, M_ContractExecute);
            if (IsInsert(Row))
            {
                M_ContractExecute.CeId = Guid.NewGuid().ToString();
                B_ContractExecute.Add(M_ContractExecute);
            }
            else
            {
                B_ContractExecute.Update(M_ContractExecute);
            }
            return M_ContractExecute.CeId;
        }
        #endregion
    }
}
