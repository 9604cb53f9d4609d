/*
 * Declares one data-access class per housing and online-payment table, each only passing a table
 * name and key column to a base class. Classes with a model type use the generic bases, and the
 * rest work untyped. Several classes are partial, with extra queries in a companion file, so the
 * base and key chosen here also sit under those methods. The three payment channels share one
 * pattern: order tables derive from BllRefPaged and detail tables from BllTable.
 */
using ELBELIA.Model.HSPR;

namespace ELBELIA.BLL.HSPR
{
    public class Bll_Tb_HSPR_BankKFTAgentSet : BllRefPaged<Tb_HSPR_BankKFTAgentSet>
    {
        public Bll_Tb_HSPR_BankKFTAgentSet() : base("Tb_HSPR_BankKFTAgentSet", "Id") { }
    }

    public class Bll_Tb_HSPR_BuildHousekeeper : BllTable<Tb_HSPR_BuildHousekeeper>
    {
        public Bll_Tb_HSPR_BuildHousekeeper() : base("Tb_HSPR_BuildHousekeeper", "IID") { }
    }

    public partial class Bll_Tb_HSPR_Community : BllTable
    {
        /// <summary>
        /// GetListJoin, in the other part, builds its own SQL and does not use this CommID key.
        /// </summary>
        public Bll_Tb_HSPR_Community() : base("Tb_HSPR_Community", "CommID") { }
    }

    public class Bll_Tb_HSPR_OwnerVacantDiscountInfo : BllTable<Tb_HSPR_OwnerVacantDiscountInfo>
    {
        /// <summary>
        /// Passes a third argument to the base; the same kind of argument is given for PlanInfo and
        /// StaffCanteen ("P") and VacantDiscountInfo ("V"), and its meaning is set by the base.
        /// </summary>
        public Bll_Tb_HSPR_OwnerVacantDiscountInfo() : base("Tb_HSPR_OwnerVacantDiscountInfo", "OwnerVacantDiscountID", "O") { }
    }

    public class Bll_Tb_HSPR_ParkingFeeInfo : BllTable<Tb_HSPR_ParkingFeeInfo>
    {
        public Bll_Tb_HSPR_ParkingFeeInfo() : base("Tb_HSPR_ParkingFeeInfo", "ParkChargeID") { }
    }

    public partial class Bll_Tb_HSPR_PlanFile : BllTable
    {
        /// <summary>
        /// Keyed by PlanFileID, whereas DeleteByPlanInfoID in the other part deletes by PlanID.
        /// </summary>
        public Bll_Tb_HSPR_PlanFile() : base("Tb_HSPR_PlanFile", "PlanFileID") { }
    }

    public class Bll_Tb_HSPR_PlanInfo : BllTable<Tb_HSPR_PlanInfo>
    {
        public Bll_Tb_HSPR_PlanInfo() : base("Tb_HSPR_PlanInfo", "PlanID", "P") { }
    }

    public class Bll_Tb_HSPR_QualificationInfo : BllTable<Tb_HSPR_QualificationInfo>
    {
        public Bll_Tb_HSPR_QualificationInfo() : base("Tb_HSPR_QualificationInfo", "QualificationID") { }
    }

    public class Bll_Tb_HSPR_RegionHousekeeper : BllTable<Tb_HSPR_RegionHousekeeper>
    {
        /// <summary>
        /// Uses the same IID key name as the building housekeeper table.
        /// </summary>
        public Bll_Tb_HSPR_RegionHousekeeper() : base("Tb_HSPR_RegionHousekeeper", "IID") { }
    }

    public class Bll_Tb_HSPR_StaffCanteen : BllTable
    {
        public Bll_Tb_HSPR_StaffCanteen() : base("Tb_HSPR_StaffCanteen", "StaffCanteenID", "P") { }
    }

    public partial class Bll_Tb_HSPR_VacantDiscountFile : BllTable
    {
        /// <summary>
        /// Keyed by VacantDiscountFileID, whereas DeleteByVacantDiscountInfoID deletes by
        /// VacantDiscountID.
        /// </summary>
        public Bll_Tb_HSPR_VacantDiscountFile() : base("Tb_HSPR_VacantDiscountFile", "VacantDiscountFileID") { }
    }

    public class Bll_Tb_HSPR_VacantDiscountInfo : BllTable
    {
        public Bll_Tb_HSPR_VacantDiscountInfo() : base("Tb_HSPR_VacantDiscountInfo", "VacantDiscountID", "V") { }
    }

    public partial class Bll_Tb_OL_AlipayDetail : BllTable
    {
        public Bll_Tb_OL_AlipayDetail() : base("Tb_OL_AlipayDetail", "Id") { }
    }

    public class Bll_Tb_OL_AlipayOrder : BllRefPaged
    {
        public Bll_Tb_OL_AlipayOrder() : base("Tb_OL_AlipayOrder", "Id") { }
    }

    public class Bll_Tb_OL_UnionPayDetail : BllTable
    {
        public Bll_Tb_OL_UnionPayDetail() : base("Tb_OL_UnionPayDetail", "Id") { }
    }

    public class Bll_Tb_OL_UnionPayOrder : BllRefPaged
    {
        public Bll_Tb_OL_UnionPayOrder() : base("Tb_OL_UnionPayOrder", "Id") { }
    }

    public class Bll_Tb_OL_WeiXinPayDetail : BllTable
    {
        public Bll_Tb_OL_WeiXinPayDetail() : base("Tb_OL_WeiXinPayDetail", "Id") { }
    }

    public class Bll_Tb_OL_WeiXinPayOrder : BllRefPaged
    {
        public Bll_Tb_OL_WeiXinPayOrder() : base("Tb_OL_WeiXinPayOrder", "Id") { }
    }
}
