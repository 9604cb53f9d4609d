/*
 * Row class for to-do items linked to a business record. WorkStartDate is kept as a string, so it
 * is never parsed into a date.
 */
namespace HM.Model.WorkFlow
{
    /// <summary>表 Tb_WorkFlow_RelationWorkFlowList 的行（业务关联的待办）</summary>
    public class Tb_WorkFlow_RelationWorkFlowList
    {
        public string Id { get; set; }
        public string RelationId { get; set; }
        public string UrlTitle { get; set; }
        public string WorkStartDate { get; set; }
        public string LoginName { get; set; }
        public int? IsDelete { get; set; }
    }
}
