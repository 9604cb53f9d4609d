using System.Data;

namespace Libraries
{
    /// <summary>
    /// 业务流程表单: 审批流程引擎 (另一个程序) 按表单的各环节调用, 参数为记录编号或请求字段的一行。
    /// </summary>
    public abstract class BussFlowForm
    {
        /// <summary>表单网页的相对路径</summary>
        public abstract string View();

        /// <summary>保存; "true" 为成功</summary>
        public abstract string Save(DataRow Row);

        /// <summary>查询</summary>
        public abstract string Select(DataRow Row);

        /// <summary>删除; "true" 为成功</summary>
        public abstract string Del(string Id);

        /// <summary>编辑: 记录的数据</summary>
        public abstract string Edit(string Id);

        /// <summary>审核时退回; "true" 为成功</summary>
        public abstract string Cancel(string Id);

        /// <summary>审核通过, 流程完成; "true" 为成功</summary>
        public abstract string Complete(string Id);

        /// <summary>审核时驳回; "true" 为成功</summary>
        public abstract string Reject(string Id);

        /// <summary>请求数据 (json)</summary>
        public abstract string DataRequest(DataRow Row);
    }
}
