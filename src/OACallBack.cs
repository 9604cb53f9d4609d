using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

//添加的引用。
using System.Data.SqlClient;
using Model;
using BLL;
using Common;
using Newtonsoft.Json;
using KernelDev;

namespace Libraries
{
    /// <summary>
    /// Hooks an approval workflow calls for the record Id at each stage.
    /// </summary>
    public abstract class OACallBack
    {
        /// <summary>
        /// 启动流程
        /// </summary>
        /// <param name="Id"></param>
        public abstract string Start(string Id);

        /// <summary>
        /// 点击“同意”按钮
        /// </summary>
        /// <param name="Id"></param>
        public abstract string CheckPass(string Id);

        /// <summary>
        /// 点击“不同意”按钮
        /// </summary>
        /// <param name="Id"></param>
        public abstract string CheckNoPass(string Id);

        /// <summary>
        /// 流程审批通过，最后完成
        /// </summary>
        /// <param name="Id"></param>
        public abstract string Complete(string Id);

        /// <summary>
        /// 流程审批不通过，最后完成
        /// </summary>
        /// <param name="Id"></param>
        public abstract string Reject(string Id);
    }
}
