/*
 * Reads and writes one parking-period table through Common.RowStore, using the connection string
 * fixed when the instance is built. Add and Update hand the whole model to RowStore. Delete marks
 * the row rather than removing it, and GetModel skips marked rows, so a row deleted here is no
 * longer returned by GetModel.
 */
using System.Linq;
using Model.HSPR;

namespace BLL.HSPR
{
    /// <summary>
    /// Tb_HSPR_Parking_Car_DatePeriod 的读写
    /// </summary>
    public class Bll_Tb_HSPR_Parking_Car_DatePeriod
    {
        private const string Table = "Tb_HSPR_Parking_Car_DatePeriod";
        private readonly string connStr;

        public Bll_Tb_HSPR_Parking_Car_DatePeriod(string connStr)
        {
            this.connStr = connStr;
        }

        public void Add(Tb_HSPR_Parking_Car_DatePeriod model)
        {
            global::Common.RowStore.Insert(connStr, Table, model);
        }

        public void Update(Tb_HSPR_Parking_Car_DatePeriod model)
        {
            // "Id" is the key column RowStore matches on to pick the row to update.
            global::Common.RowStore.Update(connStr, Table, "Id", model);
        }

        /// <summary>
        /// 软删除: Status = 1, 记下删除人与时间
        /// </summary>
        public void Delete(string id, string userCode)
        {
            global::Common.RowStore.Execute(connStr,
                "UPDATE " + Table + " SET Status = 1, DeleteUserCode = @UserCode, DeleteDateTime = GETDATE() WHERE Id = @Id",
                new { Id = id, UserCode = userCode });
        }

        /// <summary>
        /// 该 Id 未删除的登记 (没有时为 null)
        /// </summary>
        public Tb_HSPR_Parking_Car_DatePeriod GetModel(string id)
        {
            // ISNULL turns a NULL Status into 0, so a row that was never given a status still
            // counts as present. FirstOrDefault yields null when no row matches.
            return global::Common.RowStore.List<Tb_HSPR_Parking_Car_DatePeriod>(connStr, Table,
                "Id = @Id AND ISNULL(Status,0) <> 1", new { Id = id }).FirstOrDefault();
        }
    }
}
