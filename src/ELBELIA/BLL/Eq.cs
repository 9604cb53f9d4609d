/*
 * Binds every Tb_Eq table to its key column through BllTable<T>, so all these classes share the
 * inherited single-table operations with a model type and no alias. The key names differ by table:
 * Id, EquipmentId, DetailId and RankId appear, each used verbatim in the generated SQL.
 */
using ELBELIA.Model.Eq;

namespace ELBELIA.BLL.Eq
{
    public class Bll_Tb_Eq_Dictionary : BllTable<Tb_Eq_Dictionary>
    {
        public Bll_Tb_Eq_Dictionary() : base("Tb_Eq_Dictionary", "Id") { }
    }

    /// <summary>
    /// Keyed on EquipmentId; GetModel returns null when no row has that id.
    /// </summary>
    public class Bll_Tb_Eq_Equipment : BllTable<Tb_Eq_Equipment>
    {
        public Bll_Tb_Eq_Equipment() : base("Tb_Eq_Equipment", "EquipmentId") { }
    }

    public class Bll_Tb_Eq_EquipmentChange : BllTable<Tb_Eq_EquipmentChange>
    {
        public Bll_Tb_Eq_EquipmentChange() : base("Tb_Eq_EquipmentChange", "Id") { }
    }

    public class Bll_Tb_Eq_EquipmentFile : BllTable<Tb_Eq_EquipmentFile>
    {
        public Bll_Tb_Eq_EquipmentFile() : base("Tb_Eq_EquipmentFile", "Id") { }
    }

    public class Bll_Tb_Eq_InspectionStandard : BllTable<Tb_Eq_InspectionStandard>
    {
        public Bll_Tb_Eq_InspectionStandard() : base("Tb_Eq_InspectionStandard", "Id") { }
    }

    /// <summary>
    /// Each _Space class uses the same key name as its counterpart without the suffix, but reads
    /// and writes only its own table.
    /// </summary>
    public class Bll_Tb_Eq_InspectionStandard_Space : BllTable<Tb_Eq_InspectionStandard_Space>
    {
        public Bll_Tb_Eq_InspectionStandard_Space() : base("Tb_Eq_InspectionStandard_Space", "Id") { }
    }

    public class Bll_Tb_Eq_InspectionStandardDetail : BllTable<Tb_Eq_InspectionStandardDetail>
    {
        /// <summary>
        /// Delete removes one detail row by DetailId; DeleteWhere is protected, and no class here
        /// exposes it.
        /// </summary>
        public Bll_Tb_Eq_InspectionStandardDetail() : base("Tb_Eq_InspectionStandardDetail", "DetailId") { }
    }

    public class Bll_Tb_Eq_InspectionStandardDetail_Space : BllTable<Tb_Eq_InspectionStandardDetail_Space>
    {
        public Bll_Tb_Eq_InspectionStandardDetail_Space() : base("Tb_Eq_InspectionStandardDetail_Space", "DetailId") { }
    }

    public class Bll_Tb_Eq_MaintenanceStandard : BllTable<Tb_Eq_MaintenanceStandard>
    {
        public Bll_Tb_Eq_MaintenanceStandard() : base("Tb_Eq_MaintenanceStandard", "Id") { }
    }

    /// <summary>
    /// Update sets every non-key column, so a model loaded with GetModel and changed in one field
    /// keeps its other values only because they were read back in.
    /// </summary>
    public class Bll_Tb_Eq_MaintenanceStandard_Space : BllTable<Tb_Eq_MaintenanceStandard_Space>
    {
        public Bll_Tb_Eq_MaintenanceStandard_Space() : base("Tb_Eq_MaintenanceStandard_Space", "Id") { }
    }

    public class Bll_Tb_Eq_MaintenanceStandardDetail : BllTable<Tb_Eq_MaintenanceStandardDetail>
    {
        public Bll_Tb_Eq_MaintenanceStandardDetail() : base("Tb_Eq_MaintenanceStandardDetail", "DetailId") { }
    }

    public class Bll_Tb_Eq_MaintenanceStandardDetail_Space : BllTable<Tb_Eq_MaintenanceStandardDetail_Space>
    {
        public Bll_Tb_Eq_MaintenanceStandardDetail_Space() : base("Tb_Eq_MaintenanceStandardDetail_Space", "DetailId") { }
    }

    /// <summary>
    /// The plan tables key on Id, and their detail tables below key on DetailId.
    /// </summary>
    public class Bll_Tb_Eq_Plan_Inspection : BllTable<Tb_Eq_Plan_Inspection>
    {
        public Bll_Tb_Eq_Plan_Inspection() : base("Tb_Eq_Plan_Inspection", "Id") { }
    }

    public class Bll_Tb_Eq_Plan_Maintenance : BllTable<Tb_Eq_Plan_Maintenance>
    {
        public Bll_Tb_Eq_Plan_Maintenance() : base("Tb_Eq_Plan_Maintenance", "Id") { }
    }

    public class Bll_Tb_Eq_PlanDetail_Inspection : BllTable<Tb_Eq_PlanDetail_Inspection>
    {
        public Bll_Tb_Eq_PlanDetail_Inspection() : base("Tb_Eq_PlanDetail_Inspection", "DetailId") { }
    }

    public class Bll_Tb_Eq_PlanDetail_Inspection_Space : BllTable<Tb_Eq_PlanDetail_Inspection_Space>
    {
        public Bll_Tb_Eq_PlanDetail_Inspection_Space() : base("Tb_Eq_PlanDetail_Inspection_Space", "DetailId") { }
    }

    public class Bll_Tb_Eq_PlanDetail_Maintenance : BllTable<Tb_Eq_PlanDetail_Maintenance>
    {
        public Bll_Tb_Eq_PlanDetail_Maintenance() : base("Tb_Eq_PlanDetail_Maintenance", "DetailId") { }
    }

    public class Bll_Tb_Eq_PlanDetail_Maintenance_Space : BllTable<Tb_Eq_PlanDetail_Maintenance_Space>
    {
        public Bll_Tb_Eq_PlanDetail_Maintenance_Space() : base("Tb_Eq_PlanDetail_Maintenance_Space", "DetailId") { }
    }

    /// <summary>
    /// Keyed on RankId; this and EquipmentId are the only Eq keys named after their tables.
    /// </summary>
    public class Bll_Tb_Eq_Rank : BllTable<Tb_Eq_Rank>
    {
        public Bll_Tb_Eq_Rank() : base("Tb_Eq_Rank", "RankId") { }
    }

    /// <summary>
    /// Keyed on Id like the dictionary and standard tables; Add writes Id only when the model's
    /// value is not null.
    /// </summary>
    public class Bll_Tb_Eq_EInformation : BllTable<Tb_Eq_EInformation>
    {
        public Bll_Tb_Eq_EInformation() : base("Tb_Eq_EInformation", "Id") { }
    }

    public class Bll_Tb_Eq_AccessoriesCard : BllTable<Tb_Eq_AccessoriesCard>
    {
        public Bll_Tb_Eq_AccessoriesCard() : base("Tb_Eq_AccessoriesCard", "Id") { }
    }

    public class Bll_Tb_Eq_EventChronicle : BllTable<Tb_Eq_EventChronicle>
    {
        public Bll_Tb_Eq_EventChronicle() : base("Tb_Eq_EventChronicle", "Id") { }
    }

    public class Bll_Tb_Eq_EquipmentStatus : BllTable<Tb_Eq_EquipmentStatus>
    {
        public Bll_Tb_Eq_EquipmentStatus() : base("Tb_Eq_EquipmentStatus", "Id") { }
    }

    /// <summary>
    /// Last of the classes keyed on Id; as with the others, Update finds the Id property in any
    /// letter case.
    /// </summary>
    public class Bll_Tb_Eq_YearAssessmentRecord : BllTable<Tb_Eq_YearAssessmentRecord>
    {
        public Bll_Tb_Eq_YearAssessmentRecord() : base("Tb_Eq_YearAssessmentRecord", "Id") { }
    }
}
