/*
 * Row class for per-person build progress. NowCount and TotalCount are nullable, so a NULL column
 * loads as null rather than 0.
 */
namespace HM.Model.Pm
{
    /// <summary>表 Tb_Pm_BuildProgressCount 的行（每人一行的生成进度）</summary>
    public class Tb_Pm_BuildProgressCount
    {
        public string Id { get; set; }
        public string PersonId { get; set; }
        public int? NowCount { get; set; }
        public int? TotalCount { get; set; }
    }
}
