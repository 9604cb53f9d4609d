/*
 * Maintains the reference data behind contracts: dictionary entries grouped by DType, the
 * cost-subject tree, the contract-type tree and contract settlement content. Trees come from
 * CostTree, which is given a table-and-where fragment, the id and text columns and the fields to
 * carry. Edits go through Save or Store with a GUID key lambda. Deletes are soft: the model is
 * loaded, IsDelete is set to 1 and the model is updated, and contract types are first checked for
 * child types and contracts that use them. Results are "true"/"false" for most methods, but
 * SaveDictionary and CostSubjectOperation return an empty string or a message.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;

namespace Libraries
{
    /// <summary>
    /// 成本管理: 字典、成本科目、合同类别、合同成本结算内容
    /// </summary>
    public partial class CsCost : PubInfo
    {
        #region 字典
        public string GetDictionaryList(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Eq(Row, "DType") + Like(Row, "Name");
            return Grid(Row, where, "DType,Sort", 0, "Tb_CM_Dictionary", "Id");
        }

        /// <summary>
        /// 保存字典: 同类型的名称不能重复; 成功时为空串
        /// </summary>
        public string SaveDictionary(DataRow Row)
        {
            // The row is copied into the shared M_Dictionary first because the duplicate check
            // reads Name, DType and Id from it.
            AppGlobal.FillModel(Row, M_Dictionary);
            string same = "ISNULL(IsDelete,0)=0 AND Name='" + AppGlobal.ChkStr(M_Dictionary.Name) + "' AND DType='" + AppGlobal.ChkStr(M_Dictionary.DType) + "'";
            // On an edit the entry's own Id is excluded, so re-saving it without renaming doesn't
            // count as a duplicate. On an insert, any live entry with the same Name and DType
            // blocks the save.
            if (!IsInsert(Row))
                same += " AND Id<>'" + AppGlobal.ChkStr(M_Dictionary.Id) + "'";
            if (B_Dictionary.GetList(same).Tables[0].Rows.Count > 0)
                return "同类型的字典名称不能重复！";
            Store(Row, M_Dictionary, B_Dictionary, m => m.Id = Guid.NewGuid().ToString());
            // An empty string means the entry was saved; any non-empty result is the message to
            // show.
            return "";
        }
        #endregion

        #region 成本科目
        public string GetSubjectEasyUiTree(DataRow Row)
        {
            return CostTree("Tb_CM_CostSubject WHERE ISNULL(IsDelete,0)=0", "CsId", "CsName", "CsId,CsCode,CsName,ParentId,LevelCode");
        }

        public string GetCostSubjectId(DataRow Row)
        {
            return Detail(Row, "Tb_CM_CostSubject", "CsId");
        }

        /// <summary>
        /// 重复判断 (Proc_CM_GetCostRepeat, 类型 Type、值 Name): 重复时 false
        /// </summary>
        public string JudgeRepetition(DataRow Row)
        {
            // Values longer than 36 or 255 characters are cut to those sizes by SqlParameter.
            SqlParameter[] parameters = { new SqlParameter("@Type", SqlDbType.VarChar, 36), new SqlParameter("@Name", SqlDbType.VarChar, 255) };
            parameters[0].Value = Str(Row, "Type");
            parameters[1].Value = Str(Row, "Name");
            DataTable table = new DbHelperSQLP(bp.LoginSQLConnStr).RunProcedure("Proc_CM_GetCostRepeat", parameters, "RetDataSet").Tables[0];
            // No rows, or a first cell of "0", gives "true" (no repeat); any other first value
            // gives "false".
            return table.Rows.Count > 0 && table.Rows[0][0].ToString() != "0" ? "false" : "true";
        }

        public string SaveCostSubject(DataRow Row)
        {
            Save(Row, M_CostSubject, B_CostSubject, m => m.CsId = Guid.NewGuid().ToString());
            return "true";
        }

        /// <summary>
        /// 科目操作前的检查: 不能操作时为提示, 否则空串
        /// </summary>
        private string CostSubjectOperation(ELBELIA.Model.Cost.Tb_CM_CostSubject Subject, string Operation)
        {
            // Only the Delete operation is checked; any other operation passes with an empty
            // string.
            if (Operation != "Delete")
                return "";
            // Adds the count of live child subjects to the count of live charge standards using
            // this CsId. One child and no charges gives 1, which blocks the delete.
            decimal used = Num("SELECT (SELECT COUNT(1) FROM Tb_CM_CostSubject WHERE ISNULL(IsDelete,0)=0 AND ParentId=@CsId)"
                + " + (SELECT COUNT(1) FROM Tb_CM_ContractCharge WHERE ISNULL(IsDelete,0)=0 AND CsId=@CsId)", P("@CsId", Subject.CsId));
            return used > 0 ? "该科目有下级科目或已被使用，不能删除！" : "";
        }

        public string DelCostSubject(DataRow Row)
        {
            // Deletion only sets a flag, so the row stays; the tree query hides it through
            // ISNULL(IsDelete,0)=0.
            M_CostSubject = B_CostSubject.GetModel(Key(Row, "CsId"));
            if (M_CostSubject == null)
                return "false";
            M_CostSubject.IsDelete = 1;
            B_CostSubject.Update(M_CostSubject);
            return "true";
        }
        #endregion

        #region 合同类别
        public string GetContractTypeEasyUiTree()
        {
            return CostTree("Tb_CM_ContractType WHERE ISNULL(IsDelete,0)=0", "ContractTypeId", "ContractTypeName", "ContractTypeId,ContractTypeName,ParentId");
        }

        public string GetCostContractTypeId(DataRow Row)
        {
            return QueryJson("SELECT * FROM Tb_CM_ContractType WHERE ContractTypeId=@Id", P("@Id", Key(Row, "ContractTypeId")));
        }

        public string SaveCostContractType(DataRow Row)
        {
            Save(Row, M_ContractType, B_ContractType, m => m.ContractTypeId = Guid.NewGuid().ToString());
            return "true";
        }

        /// <summary>
        /// 删除合同类别: 有下级类别或已有合同时 false
        /// </summary>
        public string DelCostContractType(DataRow Row)
        {
            string id = Key(Row, "ContractTypeId");
            // The counts are taken before the model is loaded, and a type that is in use or not
            // found returns "false" with nothing written.
            decimal used = Num("SELECT (SELECT COUNT(1) FROM Tb_CM_ContractType WHERE ISNULL(IsDelete,0)=0 AND ParentId=@Id)"
                + " + (SELECT COUNT(1) FROM Tb_CM_Contract WHERE ISNULL(IsDelete,0)=0 AND ContractTypeId=@Id)", P("@Id", id));
            M_ContractType = B_ContractType.GetModel(id);
            if (used > 0 || M_ContractType == null)
                return "false";
            M_ContractType.IsDelete = 1;
            B_ContractType.Update(M_ContractType);
            return "true";
        }
        #endregion

        #region 合同成本结算
        public string GetContractContentList(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Eq(Row, "CId") + Like(Row, "ContractNo", "ContractName", "Content");
            return Grid(Row, where, "CcId", 0, "view_CM_ContractContent_Filter", "CcId");
        }

        public string SaveContractContent(DataRow Row)
        {
            return Save(Row, M_ContractContent, B_ContractContent, m => m.CcId = Guid.NewGuid().ToString()).CcId;
        }
        #endregion
    }
}
