/*
 * Data-access classes for the housing-service tables. Each constructor hands a table name and key
 * column to BllTable, or to BllTable<T> where a Model.HSPR row class exists, and a few classes add
 * SQL of their own through Sql.Query and Sql.Execute. Refund details move through AddDetail, then
 * UpdateDetail, which records a RefundID and the refundable amounts, and CancelRefundFeesApply
 * puts every detail with that RefundID back to 0. AddDetail is the one method that changes shared
 * state: it points ELBELIA's private connection string at connStr for the insert and restores it
 * afterwards.
 */
using System.Data;
using HM.Model.HSPR;

namespace HM.BLL.HSPR
{
    /// <summary>项目银行账户</summary>
    public class Bll_Tb_HSPR_BankAccountInfoSet : BllTable
    {
        public Bll_Tb_HSPR_BankAccountInfoSet() : base("Tb_HSPR_BankAccountInfoSet", "BID") { }
    }

    /// <summary>项目（管理处）</summary>
    public class Bll_Tb_HSPR_Community : BllTable
    {
        public Bll_Tb_HSPR_Community() : base("Tb_HSPR_Community", "CommID") { }

        /// <summary>项目连同其增值税设置；strWhere 为 " and ..." 形式的条件，项目表别名 community</summary>
        public DataSet GetListJoin(string strWhere)
        {
            // strWhere is appended verbatim after WHERE 1=1, so it must begin with "and" and name
            // columns through the aliases community or vat; an empty string returns every project.
            // The LEFT JOIN keeps projects that have no VAT setting, with null VATCode and
            // VATType, and a project with two VAT rows comes back twice.
            return Sql.Query(null, "SELECT community.*, vat.VATCode, vat.VATType FROM Tb_HSPR_Community community"
                + " LEFT JOIN Tb_HSPR_CommunityVATSetting vat ON vat.CommID = community.CommID WHERE 1=1 " + strWhere);
        }
    }

    /// <summary>项目增值税设置</summary>
    public class Bll_Tb_HSPR_CommunityVATSetting : BllTable<Tb_HSPR_CommunityVATSetting>
    {
        public Bll_Tb_HSPR_CommunityVATSetting() : base("Tb_HSPR_CommunityVATSetting", "VATCode") { }
    }

    /// <summary>合同变更</summary>
    public class Bll_Tb_HSPR_ContractChangeManage : BllTable
    {
        public Bll_Tb_HSPR_ContractChangeManage() : base("Tb_HSPR_ContractChangeManage", "IID") { }
    }

    /// <summary>客户增值税开票信息</summary>
    public class Bll_Tb_HSPR_CustVATSetting : BllTable<Tb_HSPR_CustVATSetting>
    {
        public Bll_Tb_HSPR_CustVATSetting() : base("Tb_HSPR_CustVATSetting", "VATCode") { }
    }

    /// <summary>增值税商品信息</summary>
    public class Bll_Tb_HSPR_IncrementDuty : BllTable<Tb_HSPR_IncrementDuty>
    {
        public Bll_Tb_HSPR_IncrementDuty() : base("Tb_HSPR_IncrementDuty", "IncrementDutyID") { }
    }

    /// <summary>
    /// 退款申请单（Tb_HSPR_RefundFeesApply）及其明细（Tb_HSPR_RefundFeesApplyDetail，RFAID 为申请单编号）、
    /// 附件（Tb_HSPR_RefundFeesApplyAdjunct）；带 connStr 的方法在该连接（收费库）上执行。
    /// </summary>
    public class Bll_Tb_HSPR_RefundFeesApply : BllTable
    {
        private const string DetailTable = "Tb_HSPR_RefundFeesApplyDetail";
        /// <summary>
        /// This typed detail table is static and shared by all instances, and only AddDetail uses
        /// it, for entity inserts keyed on ID.
        /// </summary>
        private static readonly BllTable<Tb_HSPR_RefundFeesApplyDetail> Details = new BllTable<Tb_HSPR_RefundFeesApplyDetail>(DetailTable, "ID");

        public Bll_Tb_HSPR_RefundFeesApply() : base("Tb_HSPR_RefundFeesApply", "ID") { }

        /// <summary>
        /// Unlike GetListJoin, the condition is turned into a WHERE clause by Sql.Where and runs on
        /// connStr rather than the default connection.
        /// </summary>
        public DataSet GetList(string strWhere, string connStr)
        {
            return Sql.Query(connStr, "SELECT * FROM Tb_HSPR_RefundFeesApply" + Sql.Where(strWhere));
        }

        public DataSet GetDetailList(string strWhere, string connStr)
        {
            return Sql.Query(connStr, "SELECT * FROM " + DetailTable + Sql.Where(strWhere));
        }

        /// <summary>插入一条明细（值为 null 的列不写）</summary>
        public int AddDetail(Tb_HSPR_RefundFeesApplyDetail model, string connStr)
        {
            // 实体插入在当前私有库连接上执行：本次暂用 connStr
            string current = ELBELIA.DBUtility.PubConstant.PrivateConnectionString;
            // Details.Add takes its connection from this static rather than from a parameter, so
            // the static is redirected here. The finally restores the saved value even when Add
            // throws, so later calls go back to the previous database.
            ELBELIA.DBUtility.PubConstant.PrivateConnectionString = connStr;
            try
            {
                return Details.Add(model);
            }
            finally
            {
                ELBELIA.DBUtility.PubConstant.PrivateConnectionString = current;
            }
        }

        /// <summary>明细登记退款后的退款编号与金额</summary>
        public int UpdateDetail(Tb_HSPR_RefundFeesApplyDetail model, string connStr)
        {
            // Only these four columns are written, located by ID; every other detail column keeps
            // its stored value. If model.ID matches no detail, 0 is returned.
            return Sql.Execute(connStr, "UPDATE " + DetailTable + " SET RefundID=@RefundID, CanRefundAllAmount=@CanRefundAllAmount,"
                + " CanRefundLateFeeAmount=@CanRefundLateFeeAmount, isCanRefundAmount=@isCanRefundAmount WHERE ID=@ID",
                Sql.P("@RefundID", model.RefundID), Sql.P("@CanRefundAllAmount", model.CanRefundAllAmount),
                Sql.P("@CanRefundLateFeeAmount", model.CanRefundLateFeeAmount), Sql.P("@isCanRefundAmount", model.isCanRefundAmount),
                Sql.P("@ID", model.ID));
        }

        /// <summary>撤销退款：登记了该退款编号的明细回到未退款（RefundID=0）</summary>
        public int CancelRefundFeesApply(string refundID, string connStr)
        {
            // Every detail carrying this RefundID is reset, across however many applications it
            // spans. The result is the number of details reset, which is 0 when none match.
            return Sql.Execute(connStr, "UPDATE " + DetailTable + " SET RefundID=0 WHERE RefundID=@RefundID", Sql.P("@RefundID", refundID));
        }

        /// <summary>删除申请单 rfaID 的全部明细</summary>
        public int DeleteDetail(string rfaID, string connStr)
        {
            // Only the details are removed; the application row and its attachments stay unless
            // DeleteAdjunct is also called.
            return Sql.Execute(connStr, "DELETE FROM " + DetailTable + " WHERE RFAID=@RFAID", Sql.P("@RFAID", rfaID));
        }

        /// <summary>删除附件：给了附件编号时删该附件，否则删申请单 rfaID 的全部附件</summary>
        public int DeleteAdjunct(string rfaID, string adjunctCode, string connStr)
        {
            // adjunctCode takes precedence over rfaID. For example, ("A1", "X") deletes only
            // attachment X, while ("A1", null) deletes all of A1's attachments.
            if (!string.IsNullOrEmpty(adjunctCode))
                return Sql.Execute(connStr, "DELETE FROM Tb_HSPR_RefundFeesApplyAdjunct WHERE AdjunctCode=@AdjunctCode", Sql.P("@AdjunctCode", adjunctCode));
            if (!string.IsNullOrEmpty(rfaID))
                return Sql.Execute(connStr, "DELETE FROM Tb_HSPR_RefundFeesApplyAdjunct WHERE RFAID=@RFAID", Sql.P("@RFAID", rfaID));
            // With neither key given, nothing is deleted and 0 is returned, the same result as a
            // delete that matched no row.
            return 0;
        }
    }

    /// <summary>装修信息变更</summary>
    public class Bll_Tb_HSPR_RenoCustChange : BllTable
    {
        public Bll_Tb_HSPR_RenoCustChange() : base("Tb_HSPR_RenoCustChange", "ChangeId") { }
    }

    /// <summary>装修钥匙</summary>
    public class Bll_Tb_HSPR_RenoKeys : BllTable<Tb_HSPR_RenoKeys>
    {
        public Bll_Tb_HSPR_RenoKeys() : base("Tb_HSPR_RenoKeys", "KeyId") { }
    }

    /// <summary>钥匙借用/归还</summary>
    public class Bll_Tb_HSPR_RenoKeysBorrow : BllTable<Tb_HSPR_RenoKeysBorrow>
    {
        public Bll_Tb_HSPR_RenoKeysBorrow() : base("Tb_HSPR_RenoKeysBorrow", "BorrowId") { }
    }

    /// <summary>单项工程</summary>
    public class Bll_Tb_HSPR_SingleConstruction : BllTable<Tb_HSPR_SingleConstruction>
    {
        public Bll_Tb_HSPR_SingleConstruction() : base("Tb_HSPR_SingleConstruction", "SingleConstructionID") { }
    }

    /// <summary>税率设置</summary>
    public class Bll_Tb_HSPR_TaxRateSetting : BllTable<Tb_HSPR_TaxRateSetting>
    {
        public Bll_Tb_HSPR_TaxRateSetting() : base("Tb_HSPR_TaxRateSetting", "TaxRateSettingID") { }
    }
}
