/*
 * Keeps a contract's Statue field in step with its review workflow. Each handler loads the
 * Tb_CM_Contract by Id through Bll_Tb_CM_Contract, overwrites Statue with a fixed status string,
 * saves the record and returns "true". CheckPass changes nothing and returns an empty string.
 */
using ELBELIA.BLL.Cost;
using ELBELIA.Model.Cost;
using KernelDev;
using System.Data.SqlClient;


namespace Libraries
{
    public class ContractReviewCallback : OACallBack
    {
        private BasePage Bp = new BasePage();
        ELBELIA.BLL.Cost.Bll_Tb_CM_Contract B_Contract = new Bll_Tb_CM_Contract();
        /// <summary>
        /// Reassigned by every handler except CheckPass, so it only holds the record loaded by the
        /// latest call on this instance.
        /// </summary>
        ELBELIA.Model.Cost.Tb_CM_Contract M_Contract = new Tb_CM_Contract();


        public override string CheckNoPass(string Id)
        {
            M_Contract = B_Contract.GetModel(Id.ToString());
            M_Contract.Statue = "审核不通过";
            B_Contract.Update(M_Contract);
            return "true";
        }

        public override string CheckPass(string Id)
        {
            return "";
        }

        public override string Complete(string Id)
        {
            M_Contract = B_Contract.GetModel(Id.ToString());
            M_Contract.Statue = "已审核";
            B_Contract.Update(M_Contract);
            return "true";
        }

        public override string Reject(string Id)
        {
            M_Contract = B_Contract.GetModel(Id.ToString());
            // Rejection writes "未审核" here, not the "已驳回" that the plan and borrow callbacks write
            // on rejection.
            M_Contract.Statue = "未审核";
            B_Contract.Update(M_Contract);
            return "true";
        }

        public override string Start(string Id)
        {
            M_Contract = B_Contract.GetModel(Id.ToString());
            M_Contract.Statue = "审核中";
            B_Contract.Update(M_Contract);
            return "true";
        }
    }
}
