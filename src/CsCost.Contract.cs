/*
 * Serves contract data to the cost-management screens: list queries, single-record lookups and
 * saves for contracts and their tenders, charge standards, equipment, linked contracts and
 * attachments. It also provides a supplier picker, a prior-period payment total, contract closing,
 * a department tree and an amount-in-words converter. Most list methods build a where fragment
 * from the request row with Like, Eq and Range, usually after a soft-delete filter. They pass that
 * fragment to Grid with a sort field, a view name and a key column. Save methods hand the row, the
 * shared model and business-layer fields, and a lambda that assigns a GUID key to Save, then
 * return the key from the model it gives back. CmycurD and Thousand work only on the number passed
 * in and touch no database or shared fields.
 */
using System;
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 成本管理: 合同及其招标、收费标准、设备、关联合同、附件
    /// </summary>
    public partial class CsCost : PubInfo
    {
        #region 合同
        public string GetContractList(DataRow Row)
        {
            // Rows flagged IsDelete 1 are left out, and a NULL IsDelete counts as 0, so rows that
            // were never flagged still show. DepPower adds the same department restriction that
            // SelDepartmentSingle_Cost uses for its tree.
            string where = " AND ISNULL(IsDelete,0)=0" + Like(Row, "ContractNo", "ContractName", "SupplierName", "CostName", "DepName")
                + Eq(Row, "Statue", "ContractTypeId", "CostId") + Range(Row, "SignDate") + DepPower();
            return Grid(Row, where, "StartTime", 1, "view_CM_Contract_Filter", "CId");
        }

        public string SelContractInformation(DataRow Row)
        {
            // Takes the CId key from the row and serializes what the DataTable overload returns,
            // so both overloads give the same view_CM_Contract_Filter columns.
            return JSONHelper.FromDataTable(SelContractInformation(Key(Row, "CId")));
        }

        public DataTable SelContractInformation(string CId)
        {
            return Query("SELECT * FROM view_CM_Contract_Filter WHERE CId=@CId", P("@CId", CId));
        }

        /// <summary>
        /// 合同及其关联的计划 (WorkPlanId, 逗号分隔, 同 SaveContractInformation)
        /// </summary>
        public string SelContractInformation1(DataRow Row)
        {
            // The correlated subquery uses FOR XML PATH to turn the related PlanId rows into
            // ',P1,P2', and STUFF removes the first character to give 'P1,P2'. When there are no
            // Tb_Plan_Relation rows, the subquery is NULL and so is WorkPlanId. The single @CId
            // parameter serves both places.
            return QueryJson("SELECT *,STUFF((SELECT ','+PlanId FROM Tb_Plan_Relation WHERE RelationId=@CId FOR XML PATH('')),1,1,'') AS WorkPlanId FROM view_CM_Contract_Filter WHERE CId=@CId",
                P("@CId", Key(Row, "CId")));
        }

        /// <summary>
        /// 供应商 (合同选择用)
        /// </summary>
        public string SelSupplier(DataTable Data)
        {
            // Only the first row of Data carries the filter and paging fields; an empty table
            // throws here.
            DataRow Row = Data.Rows[0];
            string where = " AND ISNULL(IsDelete,0)=0" + Like(Row, "SupplierName", "SupplierNum", "SupplierTypeName", "Contacts") + Eq(Row, "State");
            return Grid(Row, where, "SupplierName", 0, "View_SupplierInfoList", "Id");
        }

        /// <summary>
        /// 供应商前期 (PayMonth 之前) 已审核的付款金额
        /// </summary>
        public string getSupplierPriorPeriodMoney(DataRow Row)
        {
            // Counts only audited (已审核), undeleted charges of this supplier with a PayMonth
            // strictly before the given one, so that month itself is excluded. ISNULL turns an
            // empty sum into 0.
            return Num("SELECT ISNULL(SUM(PayMoney),0) FROM view_CM_ContractCharge_Filter WHERE ISNULL(IsDelete,0)=0 AND Statue='已审核' AND SupplierId=@SupplierId AND PayMonth<@PayMonth",
                P("@SupplierId", Str(Row, "SupplierId")), P("@PayMonth", Str(Row, "PayMonth"))).ToString();
        }

        /// <summary>
        /// 关闭合同 (IsEnd=1, 不再计入在签付款)
        /// </summary>
        public string CloseContract(DataRow Row)
        {
            // The affected row count is not read, so the method returns "true" even when no
            // contract has this CId.
            Exec("UPDATE Tb_CM_Contract SET IsEnd=1 WHERE CId=@CId", P("@CId", Key(Row, "CId")));
            return "true";
        }

        /// <summary>
        /// 部门树 (登录用户的角色可见的部门)
        /// </summary>
        public string SelDepartmentSingle_Cost(DataTable Data)
        {
            // GetList takes a bare condition, so this string has no leading AND and carries its
            // own ORDER BY. Rows sort by SortDepCode length first, then Sort, then the code
            // itself.
            string strWhere = " ISNULL(IsDelete,0)=0" + DepPower() + " ORDER BY len(SortDepCode),Sort,SortDepCode";
            DataTable dt = new HM.BLL.Sys.Bll_Tb_Sys_Department().GetList(strWhere).Tables[0];
            // The tree is keyed by SortDepCode and linked through ParentDepCode, with DepName as
            // the label. DepCode and SortDepCode are carried along as extra fields.
            return new EasyUiTree().GetTreeJsonByTable_Cost(dt, "SortDepCode", "DepName", "ParentDepCode", "", "DepCode,SortDepCode");
        }
        #endregion

        #region 合同招标
        public string GetContractTenderList(DataRow Row)
        {
            // When CId is sent it narrows the list to one contract's tenders; unlike the contract
            // list, no DepPower restriction is added.
            string where = " AND ISNULL(IsDelete,0)=0" + Eq(Row, "CId") + Like(Row, "TenderName", "SupplierName") + Range(Row, "TenderDate");
            return Grid(Row, where, "TenderDate", 1, "view_CM_ContractTender_Filter", "CtId");
        }

        public string SaveContractTenderInformation(DataRow Row)
        {
            // The lambda gives the tender a new GUID CtId, and the method returns the CtId held by
            // the saved model.
            return Save(Row, M_ContractTender, B_ContractTender, m => m.CtId = Guid.NewGuid().ToString()).CtId;
        }

        public string GetContractTenderDetail(DataRow Row)
        {
            return Detail(Row, "view_CM_ContractTender_Filter", "CtId");
        }
        #endregion

        #region 合同收费标准
        public string GetContractChargeList(DataRow Row)
        {
            // CsId ties a charge standard to a cost subject; CostSubjectOperation counts these
            // rows before it lets a subject be deleted.
            string where = " AND ISNULL(IsDelete,0)=0" + Eq(Row, "CId", "CostId", "CsId") + Like(Row, "CsName") + Range(Row, "PayMonth");
            return Grid(Row, where, "PayMonth", 0, "view_CM_ContractCharge_Filter", "ChId");
        }

        public string SaveContractChargeDetail(DataRow Row)
        {
            return Save(Row, M_ContractCharge, B_ContractCharge, m => m.ChId = Guid.NewGuid().ToString()).ChId;
        }

        public string GetContractChargeDetail(DataRow Row)
        {
            return Detail(Row, "view_CM_ContractCharge_Filter", "ChId");
        }
        #endregion

        #region 合同设备
        public string GetContractEquipmentList(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Eq(Row, "CId") + Like(Row, "EquipmentName");
            // Equipment rows are sorted by their GUID key, which gives a stable order but not an
            // order of entry.
            return Grid(Row, where, "CeId", 0, "view_CM_ContractEquipment_Filter", "CeId");
        }

        public string SaveContractEquipmentDetail(DataRow Row)
        {
            return Save(Row, M_ContractEquipment, B_ContractEquipment, m => m.CeId = Guid.NewGuid().ToString()).CeId;
        }

        public string GetContractEquipmentDetail(DataRow Row)
        {
            return Detail(Row, "view_CM_ContractEquipment_Filter", "CeId");
        }
        #endregion

        #region 关联合同
        public string GetContractJoinContractList(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Eq(Row, "CId") + Like(Row, "JoinContractNo", "JoinContractName");
            return Grid(Row, where, "JcId", 0, "view_CM_ContractJoinContract_Filter", "JcId");
        }

        public string SaveContractJoinContractDetail(DataRow Row)
        {
            return Save(Row, M_ContractJoinContract, B_ContractJoinContract, m => m.JcId = Guid.NewGuid().ToString()).JcId;
        }

        public string GetContractJoinContractDetail(DataRow Row)
        {
            return Detail(Row, "view_CM_ContractJoinContract_Filter", "JcId");
        }
        #endregion

        #region 合同附件
        public string GetContractFilesList(DataRow Row)
        {
            string where = " AND ISNULL(IsDelete,0)=0" + Eq(Row, "CId") + Like(Row, "FileName");
            return Grid(Row, where, "UploadTime", 1, "view_CM_ContractFiles_Filter", "CFilesId");
        }

        public string SaveContractFilesDetail(DataRow Row)
        {
            return Save(Row, M_ContractFiles, B_ContractFiles, m => m.CFilesId = Guid.NewGuid().ToString()).CFilesId;
        }

        public string GetContractFilesDetail(DataRow Row)
        {
            return Detail(Row, "view_CM_ContractFiles_Filter", "CFilesId");
        }
        #endregion

        #region 金额大写
        /// <summary>
        /// 人民币金额大写, 如 1005.3 为 壹仟零伍元叁角
        /// </summary>
        public string CmycurD(decimal num)
        {
            // digit is indexed by a digit value from 0 to 9, so digit[3] is 叁.
            const string digit = "零壹贰叁肆伍陆柒捌玖";
            // Holds the unit of each four-digit group from the lowest up: yuan, 万, 亿, then 万 again
            // for 万亿, which allows at most 16 integer digits.
            string[] groupUnit = { "", "万", "亿", "万" };
            // Works in fen on the absolute value and rounds half away from zero, so 0.005 becomes
            // 1 fen and prints 壹分. The sign is added back only at the end.
            long fen = (long)Math.Round(Math.Abs(num) * 100, MidpointRounding.AwayFromZero);
            long yuan = fen / 100;
            // Amounts of 10^16 yuan or more don't fit into the four groups and produce an empty
            // string.
            if (yuan >= 10000000000000000L)
                return "";
            string s = "";
            bool zero = false;
            // Walks the groups from highest to lowest. A group of all zeros after written text
            // sets zero, so a run of empty groups produces a single 零 before the next non-zero
            // group. Empty leading groups write nothing.
            for (int g = 3; g >= 0; g--)
            {
                int v = (int)(yuan / (long)Math.Pow(10000, g) % 10000);
                if (v == 0)
                {
                    zero = s != "";
                    continue;
                }
                // A group below 1000 that follows a higher group has a leading zero, which
                // Thousand drops, so 零 is added here. For 100500 the code writes 壹拾万, then 零伍佰,
                // giving 壹拾万零伍佰元整.
                if (zero || (s != "" && v < 1000))
                    s += "零";
                s += Thousand(v, digit) + groupUnit[g];
                zero = false;
            }
            // 元 is written only when there is an integer part, so 0.5 gives just 伍角.
            if (s != "")
                s += "元";
            // jiao and cent are the tens and units digits of fen; 100530 fen gives jiao 3 and cent
            // 0.
            long jiao = fen / 10 % 10, cent = fen % 10;
            if (jiao == 0 && cent == 0)
                s = (s == "" ? "零元" : s) + "整";
            else
            {
                if (jiao > 0)
                    s += digit[(int)jiao] + "角";
                else if (s != "")
                    s += "零";
                if (cent > 0)
                    s += digit[(int)cent] + "分";
            }
            // The sign is taken from the original num, so any negative input gets 负 in front.
            return (num < 0 ? "负" : "") + s;
        }

        /// <summary>
        /// 四位以内的数的大写 (仟佰拾)
        /// </summary>
        private static string Thousand(int v, string digit)
        {
            string[] unit = { "", "拾", "佰", "仟" };
            string s = "";
            bool zero = false;
            // Callers pass values from 1 to 9999. The zero rule is the same as for the groups. For
            // 2030 the code writes 贰仟, the 0 hundreds set zero, the tens write 零叁拾, and the
            // trailing 0 writes nothing, giving 贰仟零叁拾.
            for (int p = 3; p >= 0; p--)
            {
                int d = v / (int)Math.Pow(10, p) % 10;
                if (d == 0)
                {
                    zero = s != "";
                    continue;
                }
                if (zero)
                    s += "零";
                s += digit[d] + unit[p];
                zero = false;
            }
            return s;
        }
        #endregion
    }
}
