using System.Data;

namespace ELBELIA.DBUtility
{
    /// <summary>
    /// 审批流程表单：流程引擎按类名创建子类，在各环节调用这些方法（返回页面路径、JSON 或 "true"/"false"）。
    /// </summary>
    public abstract class BussFlowForm
    {
        /// <summary>表单页面的相对路径</summary>
        public abstract string View();
        public abstract string Save(DataRow Row);
        public abstract string Edit(string Id);
        public abstract string Del(string Id);
        public abstract string Select(DataRow Row);
        public abstract string DataRequest(DataRow Row);
        /// <summary>流程审批通过</summary>
        public abstract string Complete(string Id);
        /// <summary>流程审批不通过</summary>
        public abstract string Cancel(string Id);
        /// <summary>流程驳回</summary>
        public abstract string Reject(string Id);
    }
}
