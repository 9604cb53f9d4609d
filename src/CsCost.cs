/*
 * Handles cost-management requests as one string-keyed dispatcher over a single input row. Operate
 * reads the first row of the incoming table and switches on the operation name. Some cases write
 * handle, dictionary, company or contract records inline; the others pass the row to a helper
 * method of the class and return its string. The inline writes reuse model fields held by the
 * class (M_Handle, M_Contract and the like), overwriting their properties on each call before
 * handing them to the matching B_ business object. SaveContractInformation inserts or updates a
 * contract and rebuilds its work-plan links. ContractMoneyEqualCharge compares the contract amount
 * with the sum of its recorded payments.
 */
using System;
using System.Linq;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.DirectoryServices;
using ELBELIA.BLL.Cost;
using ELBELIA.Model.Cost;
using System.Data.SqlClient;
using ELBELIA.DBUtility;
using ELBELIA.BLL.Pm;



namespace Libraries
{
    public partial class CsCost : PubInfo
    {
        /// <summary>
        /// Ret starts as an empty string, so every case that never assigns it (most deletes, for
        /// example) returns "". Only the first row of Data is read, except by SelSupplier and
        /// SelDepartmentSingle_Cost, which receive the whole table.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string Ret = "";
            DataSet ds = new DataSet();
            // An empty Data table throws here, before any case runs; each case expects the columns
            // it reads to exist in this row.
            DataRow Row = Data.Rows[0];
            switch (OpType)
            {
                #region 资金管理
                //插入数据
                case "SaveFundManagement":
                    // Id may hold several comma-separated business ids, and one handle record is
                    // written per id, all sharing the voucher, bank, cashier and amount fields.
                    // For example, "a,b" adds two records with the same PayMoney. An empty Id
                    // still splits into one empty element, so one record with an empty business id
                    // is added.
                    string[] IdArr = Row["Id"].ToString().Split(',');
                    for (int i = 0; i < IdArr.Length; i++)
                    {
                        // The same M_Handle instance is overwritten on each pass and handed to
                        // Add. A fresh GUID per pass gives each added record its own HandleId.
                        M_Handle.HandleId = Guid.NewGuid().ToString();
                        M_Handle.HandleBusinessId = IdArr[i];
                        M_Handle.VoucherNo = Row["VoucherNo"].ToString();
                        M_Handle.ReceivablesType = Row["ReceivablesType"].ToString();
                        M_Handle.OpeningBank = Row["OpeningBank"].ToString();
                        M_Handle.AccountNumber = Row["AccountNumber"].ToString();
                        M_Handle.Mode = Row["Mode"].ToString();
                        M_Handle.SinglePerson = Row["SinglePerson"].ToString();
                        M_Handle.Cashier = Row["Cashier"].ToString();
                        // HandlingTime and PayMoney are parsed from strings, so an empty or
                        // malformed value throws. If that happens partway through the loop, the
                        // records already added for earlier ids stay added.
                        M_Handle.HandlingTime = Convert.ToDateTime(Row["HandlingTime"].ToString());
                        M_Handle.PayMoney = Convert.ToDecimal(Row["PayMoney"].ToString());
                        M_Handle.PayDetailId = Row["PayDetailId"].ToString();
                        // Status codes used by this method are 3 for a fund-management payment, 1
                        // for a loan and 2 for a repayment. The repayment case below looks for
                        // Statue=1 rows.
                        M_Handle.Statue = 3;
                        B_Handle.Add(M_Handle);
                    }
                    // "true" is returned once every Add call has completed; failures surface only
                    // as exceptions.
                    Ret = "true";
                    break;
                // Query operations pass the row to the method with the same name and return its
                // string unchanged.
                case "GetPaymentDetails":
                    Ret = GetPaymentDetails(Row);
                    break;
                case "GetPaymentDetailsID":
                    Ret = GetPaymentDetailsID(Row);
                    break;
                case "GetCostLoanBacklog":
                    Ret = GetCostLoanBacklog(Row);
                    break;
                //插入数据
                case "SaveCostLoanBacklog":
                    // Records a single loan handle for the business id in Id, including the payee.
                    M_Handle.HandleId = Guid.NewGuid().ToString();
                    M_Handle.HandleBusinessId = Row["Id"].ToString();
                    M_Handle.VoucherNo = Row["VoucherNo"].ToString();
                    M_Handle.OpeningBank = Row["OpeningBank"].ToString();
                    M_Handle.AccountNumber = Row["AccountNumber"].ToString();
                    M_Handle.Mode = Row["Mode"].ToString();
                    M_Handle.SinglePerson = Row["SinglePerson"].ToString();
                    M_Handle.Cashier = Row["Cashier"].ToString();
                    M_Handle.Payee = Row["Payee"].ToString();
                    M_Handle.HandlingTime = Convert.ToDateTime(Row["HandlingTime"].ToString());
                    // Statue 1 marks this record as the loan handle that a later repayment with
                    // the same Id will look up.
                    M_Handle.Statue = 1;
                    B_Handle.Add(M_Handle);
                    Ret = "true";
                    break;
                case "CostLoanBacklogID":
                    Ret = CostLoanBacklogID(Row);
                    break;
                case "GetCostRepaymentBacklog":
                    Ret = GetCostRepaymentBacklog(Row);
                    break;
                //插入数据
                case "SaveCostRepaymentBacklog":
                    // Records a single repayment handle; Statue 2 is set below.
                    M_Handle.HandleId = Guid.NewGuid().ToString();
                    M_Handle.HandleBusinessId = Row["Id"].ToString();
                    M_Handle.VoucherNo = Row["VoucherNo"].ToString();
                    M_Handle.ReceivablesType = Row["ReceivablesType"].ToString();
                    M_Handle.SinglePerson = Row["SinglePerson"].ToString();
                    M_Handle.Cashier = Row["Cashier"].ToString();
                    M_Handle.HandlingTime = Convert.ToDateTime(Row["HandlingTime"].ToString());
                    M_Handle.Statue = 2;
                    B_Handle.Add(M_Handle);

                    //更新（处理状态）
                    string HandleSql = "select * from Tb_CM_Handle where HandleBusinessId=@HandleBusinessId and Statue=1";
                    // Finds loan handles (Statue=1) for the same business id, reading through
                    // PubConstant.PrivateConnectionString rather than the login connection used
                    // elsewhere in this class.
                    DataTable HandleTable = new DbHelperSQLP(PubConstant.PrivateConnectionString).Query(HandleSql, new SqlParameter("@HandleBusinessId", Row["Id"].ToString())).Tables[0];
                    // Only the first matching loan handle gets its RepaymentState updated. If
                    // there is none, the repayment record is still saved and "true" is still
                    // returned.
                    if (HandleTable.Rows.Count > 0)//判断是否有该还款id的借款是否有未办理
                    {
                        string HandleUpdate = "update Tb_CM_Handle set RepaymentState='还款已办理' where HandleId=@HandleId";
                        new DbHelperSQLP(PubConstant.PrivateConnectionString).ExecuteSql(HandleUpdate, new SqlParameter("@HandleId", HandleTable.Rows[0]["HandleId"].ToString()));
                    }

                    Ret = "true";
                    break;
                case "GetAmortizationList":
                    Ret = GetAmortizationList(Row);
                    break;
                case "GetPrepaidList":
                    Ret = GetPrepaidList(Row);
                    break;
                case "GetAmortizationAuditList":
                    Ret = GetAmortizationAuditList(Row);
                    break;
                case "DelAmortizationAudit":
                    Ret = DelAmortizationAudit(Row);
                    break;
                case "GetAmortizationPaymentApprovalList":
                    Ret = GetAmortizationPaymentApprovalList(Row);
                    break;
                case "GetAmortizationSelectAllocation":
                    Ret = GetAmortizationSelectAllocation(Row);
                    break;
                #endregion

                #region 项目开发工单付款明细
                case "GetDictionaryList":
                    Ret = GetDictionaryList(Row);
                    break;
                case "DelDictionary":
                    // Deletion goes through B_Dictionary.Delete by id and returns "".
                    B_Dictionary.Delete(AppGlobal.ChkStr(Row["Id"].ToString()));
                    break;
                case "SelDictionary":
                    // The filter is built by string concatenation, with the id passed through
                    // AppGlobal.ChkStr first. Table is declared in this case and, because a switch
                    // shares one scope, is reused by later cases.
                    DataTable Table = B_Dictionary.GetList("Id='" + AppGlobal.ChkStr(Row["Id"].ToString()) + "'").Tables[0];
                    Ret = JSONHelper.FromDataTable(Table);
                    break;
                case "SaveDictionary":
                    Ret = SaveDictionary(Row);
                    break;
                case "BindDictionary":
                    // Rows whose IsDelete is NULL count as not deleted. Sorting converts Sort to
                    // INT, so a non-numeric Sort value in the selected type makes the query fail.
                    Table = B_Dictionary.GetList(" ISNULL(IsDelete,0)=0 and DType='" + AppGlobal.ChkStr(Row["DcTypeName"].ToString()) + "'  ORDER BY CONVERT(INT,Sort) ").Tables[0];
                    Ret = JSONHelper.FromDataTable(Table);
                    break;
                #endregion

                #region 成本科目
                case "GetSubjectEasyUiTree":
                    Ret = GetSubjectEasyUiTree(Row);
                    break;
                case "GetCostSubjectId":
                    Ret = GetCostSubjectId(Row);
                    break;
                case "JudgeRepetition":
                    Ret = JudgeRepetition(Row);
                    break;
                case "SaveCostSubject":
                    Ret = SaveCostSubject(Row);
                    break;
                case "DelCostSubject":
                    // Copies the row into M_CostSubject and asks CostSubjectOperation whether a
                    // delete is allowed. A non-empty message is returned as the result and blocks
                    // the delete; an empty one lets DelCostSubject run.
                    AppGlobal.FillModel(Row, M_CostSubject);
                    string strOperationState = CostSubjectOperation(M_CostSubject, "Delete");
                    if (!string.IsNullOrEmpty(strOperationState))
                    {
                        Ret = strOperationState;
                    }
                    else
                    {
                        Ret = DelCostSubject(Row);
                    }
                    break;
                #endregion

                #region 合同类别
                case "GetContractTypeEasyUiTree":
                    Ret = GetContractTypeEasyUiTree();
                    break;
                case "GetCostContractTypeId":
                    Ret = GetCostContractTypeId(Row);
                    break;
                case "SaveCostContractType":
                    Ret = SaveCostContractType(Row);
                    break;
                case "DelCostContractType":
                    Ret = DelCostContractType(Row);
                    break;
                #endregion

                #region 合同成本结算
                case "GetContractContentList":
                    Ret = GetContractContentList(Row);
                    break;
                case "GetContractContent":
                    // Returns the content record matching CcId, whatever its IsDelete flag.
                    Table = B_ContractContent.GetList("CcId='" + AppGlobal.ChkStr(Row["CcId"].ToString()) + "'").Tables[0];
                    Ret = JSONHelper.FromDataTable(Table);
                    break;
                case "SaveContractContent":
                    Ret = SaveContractContent(Row);
                    break;
                case "DelContractContent":
                    // A soft delete: the record is loaded, IsDelete is set to 1 and the record is
                    // written back, so queries that filter on ISNULL(IsDelete,0)=0 stop showing
                    // it. The same pattern is used for the contract, tender, charge, equipment,
                    // join-contract, files, change, stop and plan deletes below.
                    M_ContractContent = B_ContractContent.GetModel(Row["CcId"].ToString());
                    M_ContractContent.IsDelete = 1;
                    B_ContractContent.Update(M_ContractContent);
                    break;
                #endregion

                #region 成本调整设置
                case "SaveCostControlSettings":
                    Ret = SaveCostControlSettings(Row);
                    break;
                case "GetCostControlSettings":
                    Ret = GetCostControlSettings(Row);
                    break;
                #endregion

                #region 成本流程设置
                case "SaveCostWorkFlow":
                    Ret = SaveCostWorkFlow(Row);
                    break;
                case "SelCostWorkFlow":
                    // SelCostWorkFlow and GetCostWorkFlow both call GetCostWorkFlow.
                    Ret = GetCostWorkFlow(Row);
                    break;
                case "GetCostWorkFlow":
                    Ret = GetCostWorkFlow(Row);
                    break;
                case "DelCostWorkFlow":
                    // A non-empty Ids column takes precedence and deletes each comma-separated id.
                    // Otherwise a single non-empty Id is deleted. If neither column is present and
                    // filled, nothing is deleted, and the result is "" either way.
                    if (Row.Table.Columns.Contains("Ids") && !string.IsNullOrEmpty(Row["Ids"].ToString()))
                    {
                        string[] Id_Arr = Row["Ids"].ToString().Split(',');
                        for (int i = 0; i < Id_Arr.Length; i++)
                        {
                            B_CostWorkFlow.Delete(Id_Arr[i]);
                        }
                    }
                    else
                    {
                        if (Row.Table.Columns.Contains("Id") && !string.IsNullOrEmpty(Row["Id"].ToString()))
                        {
                            B_CostWorkFlow.Delete(Row["Id"].ToString());
                        }
                    }
                    break;
                case "GetWorkFlowId":
                    Ret = GetWorkFlowId(Row);
                    break;
                #endregion

                #region 公司分类
                case "GetCompanyTree":
                    Ret = GetCompanyTree();
                    break;
                case "GetCompany":
                    Ret = GetCompany(Row);
                    break;
                case "SaveCompany":
                    Ret = SaveCompany(Row);
                    break;
                case "DelCompany":
                    // The stored procedure is called with Type "DelCompany" and receives the
                    // CostId through the @Name parameter.
                    SqlParameter[] parameterS = {
                                                   new SqlParameter("@Type",SqlDbType.VarChar,36),
                                                   new SqlParameter("@Name",SqlDbType.VarChar,255)
                                            };
                    parameterS[0].Value = "DelCompany";
                    parameterS[1].Value = Row["CostId"].ToString();
                    DataTable table = new DbHelperSQLP(bp.LoginSQLConnStr).RunProcedure("Proc_CM_GetCostRepeat",
                                                parameterS, "RetDataSet").Tables[0];
                    // A first cell other than "0" means the procedure found something tied to this
                    // cost unit, and "false" is returned without deleting. An empty result table,
                    // or a "0", lets the delete go ahead, and the result stays "".
                    if (table.Rows.Count > 0 && table.Rows[0][0].ToString() !="0")
                        Ret = "false";
                    else
                    {
                        new Bll_Tb_CM_CostUnit().Delete(AppGlobal.ChkStr(Row["CostId"].ToString()));
                    }
                    break;
                case "GetCompanyToDep":
                    Ret = GetCompanyToDep(Row);
                    break;
                case "SaveCompanyToDep":
                    Ret = SaveCompanyToDep(Row);
                    break;
                case "DelCompanyToDep":
                    // Builds a new model that carries only the key UdId and IsDelete=1 and passes
                    // it to Update as a soft delete. The comm-link delete below follows the same
                    // pattern with UcId.
                    Tb_CM_CostUnitToDep DepTable = new Tb_CM_CostUnitToDep();
                    DepTable.IsDelete = 1;
                    DepTable.UdId = Row["UdId"].ToString();
                    new Bll_Tb_CM_CostUnitToDep().Update(DepTable);
                    break;
                case "GetCompanyToComm":
                    Ret = GetCompanyToComm(Row);
                    break;
                case "SaveCompanyToComm":
                    Ret = SaveCompanyToComm(Row);
                    break;
                case "DelCompanyToComm":
                    Tb_CM_CostUnitToComm CommTable = new Tb_CM_CostUnitToComm();
                    CommTable.IsDelete = 1;
                    CommTable.UcId = Row["UcId"].ToString();
                    new Bll_Tb_CM_CostUnitToComm().Update(CommTable);
                    break;
                case "GetCostUnitByDepCode":
                    Ret = GetCostUnitByDepCode(Row);
                    break;
                #endregion

                #region 合同管理
                case "GetContractList":
                    Ret = GetContractList(Row);
                    break;
                case "SelContractInformation":
                    Ret = SelContractInformation(Row);
                    break;
                case "SelContractInformation1":
                    Ret = SelContractInformation1(Row);
                    break;
                case "GetContractModel":
                    // Returns "null" when a non-deleted stop record already exists for the
                    // contract, and "true" when none does.
                    string sql = " isnull(isdelete,0)=0 and CId = '" + AppGlobal.ChkStr(Row["CId"].ToString()) + "'";
                    DataTable ContractModel = B_ContractStop.GetList(sql).Tables[0];
                    if (ContractModel.Rows.Count > 0)
                    {
                        Ret = "null";
                    }
                    else
                    {
                        Ret = "true";
                    }
                    break;
                case "GetContractChangeModel":
                    // Returns "null" while the contract has any non-deleted change whose Statue is
                    // not '已审核', so "true" means every earlier change is approved or there are
                    // none.
                    DataTable ZGContractModel = B_ContractChange.GetList(" isnull(isdelete,0)=0 and Statue<>'已审核' and CId = '" + AppGlobal.ChkStr(Row["CId"].ToString()) + "'").Tables[0];
                    if (ZGContractModel.Rows.Count > 0)
                    {
                        Ret = "null";
                    }
                    else
                    {
                        Ret = "true";
                    }
                    break;
                case "GetContractReviewModel"://获取是否可以提交合同评审
                    // This check uses the opposite convention: "true" means the contract, looked
                    // up by the Id column rather than CId, is already '审核中' or '已审核'.
                    DataTable ReviewModel = B_Contract.GetList(" CId = '" + AppGlobal.ChkStr(Row["Id"].ToString()) + "'  AND (Statue = '审核中' OR Statue = '已审核')").Tables[0];
                    if (ReviewModel.Rows.Count > 0)
                    {
                        Ret = "true";
                    }
                    else
                    {
                        Ret = "false";
                    }
                    break;
                case "SelContractInformationReview":
                    string Contract_Id = "";
                    DataTable info = SelContractInformation(Contract_Id);
                    break;
                case "DelContract":
                    // Soft-deletes the contract by CId, using the shared M_Contract model.
                    M_Contract = B_Contract.GetModel(Row["CId"].ToString());
                    M_Contract.IsDelete = 1;
                    B_Contract.Update(M_Contract);
                    break;
                case "SaveContractInformation":
                    Ret = SaveContractInformation(Row);
                    break;
                case "ContractMoneyEqualCharge":
                    Ret = ContractMoneyEqualCharge(Row);
                    break;
                case "SelSupplier":
                    // The supplier lookup receives the whole input table rather than the first
                    // row.
                    Ret = SelSupplier(Data);
                    break;
                case "getSupplierPriorPeriodMoney":
                    Ret = getSupplierPriorPeriodMoney(Row);
                    break;
                case "CloseContract":
                    Ret = CloseContract(Row);
                    break;
                case "SelDepartmentSingle_Cost":
                    Ret = SelDepartmentSingle_Cost(Data);
                    break;
                case "GetContractTenderList":
                    Ret = GetContractTenderList(Row);
                    break;
                case "SaveContractTenderInformation":
                    Ret = SaveContractTenderInformation(Row);
                    break;
                case "GetContractTenderDetail":
                    Ret = GetContractTenderDetail(Row);
                    break;
                case "DelContractTender":
                    M_ContractTender = B_ContractTender.GetModel(Row["CtId"].ToString());
                    M_ContractTender.IsDelete = 1;
                    B_ContractTender.Update(M_ContractTender);
                    break;
                case "GetContractChargeList":
                    Ret = GetContractChargeList(Row);
                    break;
                case "SaveContractChargeDetail":
                    Ret = SaveContractChargeDetail(Row);
                    break;
                case "GetContractChargeDetail":
                    Ret = GetContractChargeDetail(Row);
                    break;
                case "DelContractCharge":
                    M_ContractCharge = B_ContractCharge.GetModel(Row["ChId"].ToString());
                    M_ContractCharge.IsDelete = 1;
                    B_ContractCharge.Update(M_ContractCharge);
                    break;
                case "CheckBudgetSubjectMoney":
                    // The budget check runs only when VerificationCostBudgetIsTesting returns
                    // true; otherwise "" is returned. The batch variant below is gated the same
                    // way.
                    if (VerificationCostBudgetIsTesting())
                    {
                        Ret = CheckBudgetSubjectMoney(Row);
                    }
                    break;
                case "LoadBudgetPayMoney":
                    Ret = LoadBudgetPayMoney(Row);
                    break;
                case "CheckBudgetSubjectMoneyBatch":
                    if (VerificationCostBudgetIsTesting())
                    {
                        Ret = CheckBudgetSubjectMoneyBatch(Row);
                    }
                    break;
                case "CheckActualPayment":
                    Ret = CheckActualPayment(Row);
                    break;
                case "GetContractEquipmentList":
                    Ret = GetContractEquipmentList(Row);
                    break;
                case "SaveContractEquipmentDetail":
                    Ret = SaveContractEquipmentDetail(Row);
                    break;
                case "GetContractEquipmentDetail":
                    Ret = GetContractEquipmentDetail(Row);
                    break;
                case "DelContractEquipment":
                    M_ContractEquipment = B_ContractEquipment.GetModel(Row["CeId"].ToString());
                    M_ContractEquipment.IsDelete = 1;
                    B_ContractEquipment.Update(M_ContractEquipment);
                    break;
                case "GetContractJoinContractList":
                    Ret = GetContractJoinContractList(Row);
                    break;
                case "SaveContractJoinContractDetail":
                    Ret = SaveContractJoinContractDetail(Row);
                    break;
                case "GetContractJoinContractDetail":
                    Ret = GetContractJoinContractDetail(Row);
                    break;
                case "DelContractJoinContract":
                    M_ContractJoinContract = B_ContractJoinContract.GetModel(Row["JcId"].ToString());
                    M_ContractJoinContract.IsDelete = 1;
                    B_ContractJoinContract.Update(M_ContractJoinContract);
                    break;
                case "CmycurD":
                    // Converts the "num" column to a decimal and passes it to CmycurD. A missing
                    // column or an empty value returns ""; a non-numeric value throws.
                    if (Row.Table.Columns.Contains("num"))
                    {
                        if (Row["num"].ToString() != "")
                        {
                            decimal je = Convert.ToDecimal(Row["num"]);
                            Ret = CmycurD(je);
                        }
                    }
                    break;
                case "GetPlanList":
                    Ret = GetPlanList(Row);
                    break;
                case "GetPayPlanList":
                    Ret = GetPayPlanList(Row);
                    break;
                case "GetPlanList_Contract":
                    Ret = GetPlanList_Contract(Row);
                    break;
                case "GetPlanChargeList":
                    Ret = GetPlanChargeList(Row);
                    break;
                case "GetPlanChargeApproveList":
                    Ret = GetPlanChargeApproveList(Row);
                    break;
                case "DelApproveData":
                    // A hard delete of the approval record by PcId, unlike the soft-deleting plan
                    // case that follows; both return "true".
                    Bll_Tb_CM_PlanCharge_Approve B_PlanCharge_Approve = new Bll_Tb_CM_PlanCharge_Approve();
                    B_PlanCharge_Approve.Delete(Row["PcId"].ToString());
                    Ret = "true";
                    break;
                case "DelPlanList":
                    M_Plan = B_Plan.GetModel(Row["Id"].ToString());
                    M_Plan.IsDelete = 1;
                    B_Plan.Update(M_Plan);
                    Ret = "true";
                    break;
                case "CheckIsApprove":
                    Ret = CheckIsApprove(Row["PcId"].ToString());
                    break;
                case "InspectDeclareMoney":
                    Ret = InspectDeclareMoney(Row);
                    break;
                case "SelDepartmentSingle":
                    Ret = SelDepartmentSingle(Row);
                    break;
                case "GetDeclareDepartmentSummary":
                    Ret = GetDeclareDepartmentSummary(Row);
                    break;
                case "GetDeclareDepartmentDetailed":
                    Ret = GetDeclareDepartmentDetailed(Row);
                    break;
                case "GetExecutiveDirectorDepartmentSummaryTable":
                    Ret = GetExecutiveDirectorDepartmentSummaryTable(Row);
                    break;
                case "GetExecutiveDirectorDepartmentDetailedTable":
                    Ret = GetExecutiveDirectorDepartmentDetailedTable(Row);
                    break;
                case "GetCostUnitSummaryTable":
                    Ret = GetCostUnitSummaryTable(Row);
                    break;
                case "GetCostUnitDetailedTable":
                    Ret = GetCostUnitDetailedTable(Row);
                    break;
                case "GetCostSubjectSummaryTable":
                    Ret = GetCostSubjectSummaryTable(Row);
                    break;
                case "GetPayList":
                    Ret = GetPayList(Row);
                    break;
                case "GetPayChargeList":
                    Ret = GetPayChargeList(Row);
                    break;
                case "DelPaymenApproval":
                    Ret = DelPaymenApproval(Row);
                    break;
                case "SavePaymentApprovalHandle":
                    Ret = SavePaymentApprovalHandle(Row);
                    break;
                case "PaymenApprovalStatistics":
                    Ret = PaymenApprovalStatistics(Row);
                    break;
                case "ValidatePayDepartmentIsContractFees":
                    Ret = ValidatePayDepartmentIsContractFees(Row);
                    break;
                case "ValidateVoucherCode":
                    Ret = ValidateVoucherCode(Row);
                    break;
                case "getCostPower":
                    Ret = getCostPower(Row);
                    break;
                case "GetContractFilesList":
                    Ret = GetContractFilesList(Row);
                    break;
                case "SaveContractFilesDetail":
                    Ret = SaveContractFilesDetail(Row);
                    break;
                case "GetContractFilesDetail":
                    Ret = GetContractFilesDetail(Row);
                    break;
                case "DelContractFiles":
                    M_ContractFiles = B_ContractFiles.GetModel(Row["CFilesId"].ToString());
                    M_ContractFiles.IsDelete = 1;
                    B_ContractFiles.Update(M_ContractFiles);
                    break;
                case "GetContractChangeList":
                    Ret = GetContractChangeList(Row);
                    break;
                case "GetContractChangeList1":
                    Ret = GetContractChangeList1(Row);
                    break;
                case "SaveContractChangeDetail":
                    Ret = SaveContractChangeDetail(Row);
                    break;
                case "GetContractChangeDetail":
                    Ret = GetContractChangeDetail(Row);
                    break;
                case "DelContractChange":
                    M_ContractChange = B_ContractChange.GetModel(Row["ChangeId"].ToString());
                    M_ContractChange.IsDelete = 1;
                    B_ContractChange.Update(M_ContractChange);
                    break;
                case "GetContractStopList":
                    Ret = GetContractStopList(Row);
                    break;
                case "GetContractStopList1":
                    Ret = GetContractStopList1(Row);
                    break;
                case "DelContractStop":
                    M_ContractStop = B_ContractStop.GetModel(Row["CStopId"].ToString());
                    M_ContractStop.IsDelete = 1;
                    B_ContractStop.Update(M_ContractStop);
                    break;
                case "GetContractPerformList":
                    Ret = GetContractPerformList(Row);
                    break;
                case "GetContractPerformList1":
                    Ret = GetContractPerformList1(Row);
                    break;
                case "GetContractPerformDetail":
                    Ret = GetContractPerformDetail(Row);
                    break;
                case "DelContractPerform":
                    // Contract perform records, and contract execution records below, are removed
                    // with Delete rather than flagged.
                    B_ContractPerform.Delete(AppGlobal.ChkStr(Row["CpId"].ToString()));
                    break;
                case "SaveContractPerform":
                    Ret = SaveContractPerform(Row);
                    break;
                case "GetContractPerformDetailModel":
                    // Returns "null" when a non-deleted perform record already exists for the
                    // contract, and "true" otherwise.
                    DataTable PerformDetailModel = B_ContractPerform.GetList(" CId = '" + AppGlobal.ChkStr(Row["CId"].ToString()) + "' AND ISNULL(IsDelete,0) = 0").Tables[0];
                    if (PerformDetailModel.Rows.Count > 0)
                    {
                        Ret = "null";
                    }
                    else
                    {
                        Ret = "true";
                    }
                    break;
                case "GetContractExecutionList":
                    Ret = GetContractExecutionList(Row);
                    break;
                case "GetContractExecutionList1":
                    Ret = GetContractExecutionList1(Row);
                    break;
                case "GetContractExecutionDetail":
                    Ret = GetContractExecutionDetail(Row);
                    break;
                case "DelContractExecution":
                    B_ContractExecute.Delete(AppGlobal.ChkStr(Row["CeId"].ToString()));
                    break;
                case "SaveContractExecution":
                    Ret = SaveContractExecution(Row);
                    break;
                case "GetContractManageStatistics":
                    Ret = GetContractManageStatistics(Row);
                    break;
                case "GetContractChargeStatistics":
                    Ret = GetContractChargeStatistics(Row);
                    break;
                case "PaymentPlanStatistics":
                    Ret = PaymentPlanStatistics(Row);
                    break;
                #endregion

                // Any OpType not matched above, including a misspelled one, falls through to
                // GetFundManagement rather than raising an error.
                default:
                    Ret = GetFundManagement(Row);
                    break;
            }
            return Ret;
        }

        /// <summary>
        /// 保存合同信息（机动物业、市场管理部共用）
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string SaveContractInformation(DataRow Row)
        {
            // Copies the row's columns into the shared M_Contract. The row must supply OpType and
            // WorkPlanId, plus IsContractNo on insert and Id on update.
            AppGlobal.FillModel(Row, M_Contract);
            if (Row["OpType"].ToString() == "insert")
            {
                // When IsContractNo is "1", the contract number is generated through ReceiptSign
                // with the "JFWY" sign and overwrites any number copied from the row. Otherwise
                // the row's number is kept.
                if (Row["IsContractNo"].ToString().Equals("1"))
                {
                    //自己生成合同号
                    M_Contract.ContractNo = ELBELIA.DBUtility.ReceiptSign.GetReceiptCMSign(Bp.LoginSQLConnStr, "JFWY");
                }

                // A new GUID replaces any CId copied from the row, so each insert creates a
                // separate contract.
                M_Contract.CId = Guid.NewGuid().ToString();
                M_Contract.StartPerson = bp.LoginUserCode;
                M_Contract.StartTime = DateTime.Now;
                M_Contract.Statue = "未审核";
                B_Contract.Add(M_Contract);
            }
            else
            {
                // On update the key comes from the Id column. StartPerson, StartTime and Statue
                // are reset on every save, so editing a contract that was under review or approved
                // puts it back to '未审核'.
                M_Contract.CId = Row["Id"].ToString();
                M_Contract.StartPerson = bp.LoginUserCode;
                M_Contract.StartTime = DateTime.Now;
                M_Contract.Statue = "未审核";
                B_Contract.Update(M_Contract);
            }

            //计划关系
            new DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql("DELETE FROM Tb_Plan_Relation WHERE RelationId=@RelationId", new SqlParameter("@RelationId", M_Contract.CId));
            // The plan links for this contract are deleted first and then rebuilt from WorkPlanId,
            // so the list replaces the old links instead of adding to them. Each ExecuteSql is a
            // separate call. An empty WorkPlanId splits into one empty id and inserts one link
            // with an empty PlanId, and a repeated id is inserted twice.
            string[] workPlnArr = Row["WorkPlanId"].ToString().Split(',');
            foreach (string plnId in workPlnArr)
            {
                new DbHelperSQLP(bp.LoginSQLConnStr).ExecuteSql("INSERT INTO Tb_Plan_Relation (RelationId,PlanId) VALUES (@RelationId,@PlanId)",
                    new SqlParameter("@RelationId", M_Contract.CId), new SqlParameter("@PlanId", plnId));
            }
            
            // Returns the contract's CId, for a new contract as well as an updated one.
            return M_Contract.CId;
        }

        /// <summary>
        /// 合同金额与实付金额相等，控制验收
        /// </summary>
        /// <param name="Row"></param>
        /// <returns></returns>
        public string ContractMoneyEqualCharge(DataRow Row)
        {
            // Combines three selects with UNION ALL: the contract amount (one row if the contract
            // exists and is not deleted), the sum of its non-deleted payments (one row only if any
            // exist, because of GROUP BY), and a constant 0. The constant guarantees a second row
            // when one of the first two is absent. For example, a contract of 1000 with no
            // payments yields 1000 and 0.
            string sql = "SELECT ISNULL(ContractMoney,0) ContractMoney FROM dbo.Tb_CM_Contract WHERE 1=1 AND ISNULL(IsDelete,0)=0 AND  CId=@CId UNION ALL SELECT SUM(PayMoney) ContractMoney FROM dbo.Tb_CM_ContractCharge WHERE 1=1 AND ISNULL(IsDelete,0)=0 AND CId=@CId GROUP BY CId UNION ALL SELECT 0 ContractMoney";
            DataTable Table = new DbHelperSQLP(bp.LoginSQLConnStr).Query(sql, new SqlParameter("@CId", Row["Id"].ToString())).Tables[0];
            string returnStr = "false";
            // Compares the first two rows as doubles. A contract of 1000 paid as 600+400 gives
            // rows 1000, 1000, 0 and returns "true"; a contract of 1000 with no payments compares
            // 1000 with 0 and returns "false". If the contract is missing and has no payments,
            // only the constant row comes back and reading the second row throws.
            if (double.Parse(Table.Rows[0][0].ToString()) == double.Parse(Table.Rows[1][0].ToString())) 
            {
                returnStr = "true";
            }
            return returnStr;
        }
    }
}
