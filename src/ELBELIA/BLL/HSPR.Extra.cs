/*
 * Adds hand-written queries to partial data-access classes whose constructors are declared
 * elsewhere. It covers a community list joined to management-office names and deletes of file rows
 * by their parent ID. It also pages a second, pre-deposit Alipay detail table through a static
 * table object shared by all instances.
 */
using System.Data;

namespace ELBELIA.BLL.HSPR
{
    public partial class Bll_Tb_HSPR_Community
    {
        /// <summary>项目（别名 community）连管理处名称 OrganName；strWhere 为 " and ..." 形式</summary>
        public DataSet GetListJoin(string strWhere)
        {
            // strWhere is appended verbatim after WHERE 1=1, so it must be empty or begin with
            // AND. An empty string returns every community row, and the LEFT JOIN leaves OrganName
            // null where no organ code matches.
            return Db.Query("SELECT community.*,organ.OrganName FROM Tb_HSPR_Community AS community LEFT JOIN Tb_Sys_Organ AS organ ON community.OrganCode = organ.OrganCode WHERE 1=1 " + strWhere);
        }
    }

    public partial class Bll_Tb_HSPR_PlanFile
    {
        public int DeleteByPlanInfoID(string planId)
        {
            // Filters on the PlanID column, not on PlanFileID, the key this class passes to its
            // base.
            return DeleteWhere("PlanID", planId);
        }
    }

    public partial class Bll_Tb_HSPR_VacantDiscountFile
    {
        public int DeleteByVacantDiscountInfoID(string vacantDiscountId)
        {
            return DeleteWhere("VacantDiscountID", vacantDiscountId);
        }
    }

    public partial class Bll_Tb_OL_AlipayDetail
    {
        /// <summary>
        /// Static, so one table object with its own Id key serves every instance; it reads the
        /// pre-deposit table, not the table named in this class's constructor.
        /// </summary>
        private static readonly BllTable Prec = new BllTable("Tb_OL_AlipayDetail_Prec", "Id");

        /// <summary>预存（Prec）支付宝明细的分页</summary>
        public DataSet GetList_Prec(out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort)
        {
            return Prec.GetList(out PageCount, out Counts, StrCondition, PageIndex, PageSize, SortField, Sort);
        }
    }
}
