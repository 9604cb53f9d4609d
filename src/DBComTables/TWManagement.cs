/*
 * Wraps the management stored procedures for types, suppliers, services and orders, with one
 * method per operation. Filter methods return what the inherited Table call gives back. Insert,
 * Update and Delete run Exec and return nothing. Deletes pass a single code string instead of a
 * row object. The connection string goes straight to the base constructor.
 */
using System.Data;

namespace DBComTables.Management
{
    /// <summary>
    /// 经营管理 (类别、供应商、服务、订单) 的业务规则: 每个方法执行存储过程 "Proc_Management_" + 方法名,
    /// 行对象的属性与标量参数为同名 @参数 (见 BusinessRule.ProcRule)。Filter 返回第一张结果表。
    /// </summary>
    public class TWManagement : BusinessRule.ProcRule
    {
        public TWManagement(string connStr) : base(connStr)
        {
        }

        /// <summary>
        /// Supplies the area part of the procedure names; with the name passed below,
        /// SupplierDelete runs Proc_Management_SupplierDelete.
        /// </summary>
        protected override string Area
        {
            get { return "Management_"; }
        }

        /// <summary>
        /// The model is passed on by value to Table and Exec, so despite ref nothing here replaces
        /// the caller's variable.
        /// </summary>
        public DataTable ManagementTypeFilter(ref TbManagementType model) { return Table("ManagementTypeFilter", model); }
        public void ManagementTypeInsert(ref TbManagementType model) { Exec("ManagementTypeInsert", model); }
        public void ManagementTypeUpdate(ref TbManagementType model) { Exec("ManagementTypeUpdate", model); }

        public DataTable SupplierFilter(ref TbManagementSupplier model) { return Table("SupplierFilter", model); }
        public void SupplierInsert(ref TbManagementSupplier model) { Exec("SupplierInsert", model); }
        public void SupplierUpdate(ref TbManagementSupplier model) { Exec("SupplierUpdate", model); }
        public void SupplierDelete(string SupplierCode) { Exec("SupplierDelete", SupplierCode); }

        public DataTable ServiceFilter(ref TbManagementService model) { return Table("ServiceFilter", model); }
        public void ServiceInsert(ref TbManagementService model) { Exec("ServiceInsert", model); }
        public void ServiceUpdate(ref TbManagementService model) { Exec("ServiceUpdate", model); }
        public void ServiceDelete(string ServiceCode) { Exec("ServiceDelete", ServiceCode); }

        public DataTable OrderFilter(ref TbManagementOrder model) { return Table("OrderFilter", model); }
        public void OrderInsert(ref TbManagementOrder model) { Exec("OrderInsert", model); }
        public void OrderUpdate(ref TbManagementOrder model) { Exec("OrderUpdate", model); }
        public void OrderDelete(string OrderCode) { Exec("OrderDelete", OrderCode); }
    }
}
