/*
 * Defines the row for a user's statistics progress and the class that stores it.
 * Bll_Tb_Sys_StaticProgress reads and writes Tb_Sys_StaticProgress through Common.RowStore in the
 * private database of the current request. Rows are added or updated by IID, deleted by user code,
 * and listed by a where clause that the caller gives.
 */
using System;
using System.Collections.Generic;
using ELBELIA.DBUtility;
using RenvoRa.Model.HSPR;

namespace RenvoRa.Model.HSPR
{
    /// <summary>
    /// 统计过程的进度 (每个用户一行, 主键 IID)
    /// </summary>
    public class Tb_Sys_StaticProgress
    {
        public string IID { get; set; }
        public int CorpID { get; set; }
        public int CommID { get; set; }
        public string UserCode { get; set; }
        public string ProcName { get; set; }
        public DateTime BeginTime { get; set; }
        public DateTime EndTime { get; set; }
        public int TimeConsuming { get; set; }
        public string Remark { get; set; }
        public int IsDelete { get; set; }
    }
}

namespace RenvoRa.BLL.HSPR
{
    /// <summary>
    /// Tb_Sys_StaticProgress 的读写, 在当前请求的私有库 (PubConstant.PrivateConnectionString)
    /// </summary>
    public class Bll_Tb_Sys_StaticProgress
    {
        /// <summary>
        /// All four methods use this one table name.
        /// </summary>
        private const string Table = "Tb_Sys_StaticProgress";

        /// <summary>
        /// Read on every call, so each operation uses the connection of the request in progress at
        /// that time.
        /// </summary>
        private static string ConnStr
        {
            get { return PubConstant.PrivateConnectionString; }
        }

        public void Add(Tb_Sys_StaticProgress model)
        {
            global::Common.RowStore.Insert(ConnStr, Table, model);
        }

        public void Update(Tb_Sys_StaticProgress model)
        {
            // The row with the model's IID is updated.
            global::Common.RowStore.Update(ConnStr, Table, "IID", model);
        }

        /// <summary>
        /// 删除该用户的进度
        /// </summary>
        public void Delete(string userCode)
        {
            // Removes every row of the user, not just one, and binds the user code as a parameter.
            global::Common.RowStore.Execute(ConnStr, "DELETE FROM " + Table + " WHERE UserCode = @UserCode", new { UserCode = userCode });
        }

        /// <summary>
        /// where 为调用方给的条件
        /// </summary>
        public List<Tb_Sys_StaticProgress> GetModelList(string where)
        {
            // The where text is passed on as given; it is not turned into parameters.
            return global::Common.RowStore.List<Tb_Sys_StaticProgress>(ConnStr, Table, where);
        }
    }
}
