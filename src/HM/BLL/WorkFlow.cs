/*
 * Data-access classes for workflow tables: business orders through the untyped BllTable and
 * related to-do items through BllTable<T> with a row class, each passing only a table name and key
 * column.
 */
using HM.Model.WorkFlow;

namespace HM.BLL.WorkFlow
{
    /// <summary>办公业务单</summary>
    public class Bll_Tb_WorkFlow_BussList : BllTable
    {
        public Bll_Tb_WorkFlow_BussList() : base("Tb_WorkFlow_BussList", "InfoId") { }
    }

    /// <summary>业务关联的待办</summary>
    public class Bll_Tb_WorkFlow_RelationWorkFlowList : BllTable<Tb_WorkFlow_RelationWorkFlowList>
    {
        public Bll_Tb_WorkFlow_RelationWorkFlowList() : base("Tb_WorkFlow_RelationWorkFlowList", "Id") { }
    }
}
