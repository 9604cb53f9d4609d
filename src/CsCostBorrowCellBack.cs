/*
 * Drives the State field of a borrow record (Tb_CM_BorrowManager) through its workflow. Each
 * handler builds a fresh Bll_Tb_CM_BorrowManager, loads the record by Id, writes a status string
 * and saves it. Nothing is kept in fields between calls, unlike the contract and plan callbacks,
 * which hold their model in a field. CheckPass does nothing and returns an empty string; the other
 * four return "true".
 */
using ELBELIA.BLL.Cost;
using ELBELIA.Model.Cost;
using KernelDev;
using System.Data.SqlClient;


namespace Libraries
{
    /// <summary>
    /// 业务_费用_领款单 流程回调
    /// </summary>
    public class CsCostBorrowCellBack : OACallBack
    {
        public override string CheckNoPass(string Id)
        {
            ELBELIA.Model.Cost.Tb_CM_BorrowManager model = new ELBELIA.Model.Cost.Tb_CM_BorrowManager();
            ELBELIA.BLL.Cost.Bll_Tb_CM_BorrowManager bll = new ELBELIA.BLL.Cost.Bll_Tb_CM_BorrowManager();
            model = bll.GetModel(Id.ToString());
            model.State = "审核不通过";
            bll.Update(model);
            return "true";
        }

        public override string CheckPass(string Id)
        {
            return "";
        }

        public override string Complete(string Id)
        {
            ELBELIA.Model.Cost.Tb_CM_BorrowManager model = new ELBELIA.Model.Cost.Tb_CM_BorrowManager();
            ELBELIA.BLL.Cost.Bll_Tb_CM_BorrowManager bll = new ELBELIA.BLL.Cost.Bll_Tb_CM_BorrowManager();
            model = bll.GetModel(Id.ToString());
            model.State = "已审核";
            bll.Update(model);
            return "true";
        }

        public override string Reject(string Id)
        {
            ELBELIA.Model.Cost.Tb_CM_BorrowManager model = new ELBELIA.Model.Cost.Tb_CM_BorrowManager();
            ELBELIA.BLL.Cost.Bll_Tb_CM_BorrowManager bll = new ELBELIA.BLL.Cost.Bll_Tb_CM_BorrowManager();
            model = bll.GetModel(Id.ToString());
            // Rejection sets "已驳回", the same value the plan callback writes on rejection.
            model.State = "已驳回";
            bll.Update(model);
            return "true";
        }

        public override string Start(string Id)
        {
            ELBELIA.Model.Cost.Tb_CM_BorrowManager model = new ELBELIA.Model.Cost.Tb_CM_BorrowManager();
            ELBELIA.BLL.Cost.Bll_Tb_CM_BorrowManager bll = new ELBELIA.BLL.Cost.Bll_Tb_CM_BorrowManager();
            model = bll.GetModel(Id.ToString());
            // Start alone checks for a missing record. When nothing matches, nothing is saved and
            // "true" still comes back.
            if (model != null)
            {
                model.State = "审核中";
                bll.Update(model);
            }
            return "true";
        }
    }
}
