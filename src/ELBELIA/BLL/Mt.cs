/*
 * Declares data-access classes for the bill-info and check-out-detail tables, both keyed by Id;
 * only the first is typed by a model.
 */
using ELBELIA.Model.Mt;

namespace ELBELIA.BLL.Mt
{
    public class Bll_Tb_Mt_BillInfo : BllTable<Tb_Mt_BillInfo>
    {
        public Bll_Tb_Mt_BillInfo() : base("Tb_Mt_BillInfo", "Id") { }
    }

    public class Bll_Tb_Mt_CheckOutDetail : BllTable
    {
        public Bll_Tb_Mt_CheckOutDetail() : base("Tb_Mt_CheckOutDetail", "Id") { }
    }
}
