/*
 * Entity table classes for five Tb_Eq_ tables. Each parameterless constructor fixes the table name
 * and key column, and every other member comes from BllTable<T>.
 */
using HM.Model.Eq;

namespace HM.BLL.Eq
{
    /// <summary>装备随机附件</summary>
    public class Bll_Tb_Eq_AccessoriesCard : BllTable<Tb_Eq_AccessoriesCard>
    {
        /// <summary>
        /// Key names vary by table: CardId here, Id for EInformation and EquipmentStatus, and
        /// EventId and ID for the last two, each passed exactly as written.
        /// </summary>
        public Bll_Tb_Eq_AccessoriesCard() : base("Tb_Eq_AccessoriesCard", "CardId") { }
    }

    /// <summary>装备子项目</summary>
    public class Bll_Tb_Eq_EInformation : BllTable<Tb_Eq_EInformation>
    {
        public Bll_Tb_Eq_EInformation() : base("Tb_Eq_EInformation", "Id") { }
    }

    /// <summary>装备状态</summary>
    public class Bll_Tb_Eq_EquipmentStatus : BllTable<Tb_Eq_EquipmentStatus>
    {
        public Bll_Tb_Eq_EquipmentStatus() : base("Tb_Eq_EquipmentStatus", "Id") { }
    }

    /// <summary>装备事件纪实</summary>
    public class Bll_Tb_Eq_EventChronicle : BllTable<Tb_Eq_EventChronicle>
    {
        public Bll_Tb_Eq_EventChronicle() : base("Tb_Eq_EventChronicle", "EventId") { }
    }

    /// <summary>装备年度评估报告</summary>
    public class Bll_Tb_Eq_YearAssessmentRecord : BllTable<Tb_Eq_YearAssessmentRecord>
    {
        public Bll_Tb_Eq_YearAssessmentRecord() : base("Tb_Eq_YearAssessmentRecord", "ID") { }
    }
}
