/*
 * Data-access classes for the city, district and build-progress tables, each only passing a table
 * name and key column to BllTable. The progress table is keyed by PersonId, so it holds one row
 * per person.
 */
using HM.Model.Pm;

namespace HM.BLL.Pm
{
    /// <summary>城市</summary>
    public class Bll_Tb_City : BllTable
    {
        public Bll_Tb_City() : base("Tb_City", "Id") { }
    }

    /// <summary>区县</summary>
    public class Bll_Tb_District : BllTable
    {
        public Bll_Tb_District() : base("Tb_District", "Id") { }
    }

    /// <summary>生成进度：每人（PersonId）一行</summary>
    public class Bll_Tb_Pm_BuildProgressCount : BllTable<Tb_Pm_BuildProgressCount>
    {
        public Bll_Tb_Pm_BuildProgressCount() : base("Tb_Pm_BuildProgressCount", "PersonId") { }
    }
}
