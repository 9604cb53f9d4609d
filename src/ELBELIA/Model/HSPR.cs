/*
 * Plain row classes, one per Tb_HSPR_ table, each holding that table's columns as auto-properties
 * with no logic. Nullable types mark columns that may hold no value. Plain value types fall back
 * to their C# default when unset, so an unset int CommID reads as 0.
 */
using System;

namespace ELBELIA.Model.HSPR
{
    /// <summary>表 Tb_HSPR_BankKFTAgentSet 的行</summary>
    public class Tb_HSPR_BankKFTAgentSet
    {
        public string Id { get; set; }
        public int IsDelete { get; set; }
        public string MerchantID { get; set; }
        /// <summary>
        /// CommID is int? here, while the other classes in this file declare it as a plain int, so
        /// code that copies between them must handle null.
        /// </summary>
        public int? CommID { get; set; }
    }

    /// <summary>表 Tb_HSPR_BuildHousekeeper 的行</summary>
    public class Tb_HSPR_BuildHousekeeper
    {
        /// <summary>
        /// BuildSNum is a long, like RegionID in Tb_HSPR_RegionHousekeeper; both classes pair it
        /// with CommID, IID, RoleCode and UserCode.
        /// </summary>
        public long BuildSNum { get; set; }
        public int CommID { get; set; }
        public Guid IID { get; set; }
        public string RoleCode { get; set; }
        public string Tel { get; set; }
        public string UserCode { get; set; }
    }

    /// <summary>表 Tb_HSPR_OwnerVacantDiscountInfo 的行</summary>
    public class Tb_HSPR_OwnerVacantDiscountInfo
    {
        public int CommID { get; set; }
        public string OrganCode { get; set; }
        public string OwnerVacantDiscountID { get; set; }
        /// <summary>
        /// This is a nullable decimal, so a row with no proportion set stays null rather than 0.
        /// </summary>
        public decimal? CollectProportion { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_HSPR_ParkingFeeInfo 的行</summary>
    public class Tb_HSPR_ParkingFeeInfo
    {
        public int CommID { get; set; }
        public string OrganCode { get; set; }
        public string ParkChargeID { get; set; }
        public string CertificateName { get; set; }
        public DateTime? IssueDate { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_HSPR_PlanInfo 的行</summary>
    public class Tb_HSPR_PlanInfo
    {
        public int CommID { get; set; }
        public string OrganCode { get; set; }
        public string PlanID { get; set; }
        public string PlanArea { get; set; }
        public int? IsDelete { get; set; }
    }

    /// <summary>表 Tb_HSPR_QualificationInfo 的行</summary>
    public class Tb_HSPR_QualificationInfo
    {
        public int CommID { get; set; }
        public string OrganCode { get; set; }
        public string QualificationID { get; set; }
    }

    /// <summary>表 Tb_HSPR_RegionHousekeeper 的行</summary>
    public class Tb_HSPR_RegionHousekeeper
    {
        public int CommID { get; set; }
        public Guid IID { get; set; }
        public long RegionID { get; set; }
        public string RoleCode { get; set; }
        public string UserCode { get; set; }
    }
}
