/*
 * Data-access classes for the materials and supplier tables, each passing a table name and key
 * column to the BllTable base. Two classes add queries on the default connection. The supplier
 * class reads the organisation tree from Tb_Sys_Organ. The supplier-warehouse class reports
 * whether a supplier and warehouse pair is already recorded, so a caller can test before adding
 * the same link twice.
 */
using System;
using System.Data;
using HM.Model.Mt;

namespace HM.BLL.Mt
{
    /// <summary>供应商合作期间</summary>
    public class Bll_Tb_Mt_CooperationPeriod : BllTable<Tb_Mt_CooperationPeriod>
    {
        public Bll_Tb_Mt_CooperationPeriod() : base("Tb_Mt_CooperationPeriod", "Id") { }
    }

    /// <summary>物资</summary>
    public class Bll_Tb_Mt_Material : BllTable
    {
        public Bll_Tb_Mt_Material() : base("Tb_Mt_Material", "Id") { }
    }

    /// <summary>物资类别</summary>
    public class Bll_Tb_Mt_MaterialType : BllTable
    {
        public Bll_Tb_Mt_MaterialType() : base("Tb_Mt_MaterialType", "Id") { }
    }

    /// <summary>物资基础参数</summary>
    public class Bll_Tb_Mt_ParameterBase : BllTable
    {
        public Bll_Tb_Mt_ParameterBase() : base("Tb_Mt_ParameterBase", "Id") { }
    }

    /// <summary>物资采购参数</summary>
    public class Bll_Tb_Mt_ParameterPurchase : BllTable
    {
        public Bll_Tb_Mt_ParameterPurchase() : base("Tb_Mt_ParameterPurchase", "Id") { }
    }

    /// <summary>供应商</summary>
    public class Bll_Tb_Mt_Supplier : BllTable<Tb_Mt_Supplier>
    {
        public Bll_Tb_Mt_Supplier() : base("Tb_Mt_Supplier", "Id") { }

        /// <summary>组织机构（Tb_Sys_Organ，上级列为 ParentOrganCode）；strWhere 为 " and ..." 形式的条件</summary>
        public DataSet GetOrganTree(string strWhere)
        {
            // The inner select keeps six columns and renames PrentOrganCode to ParentOrganCode, so
            // strWhere, appended after WHERE 1=1, filters on these names through alias o, for
            // example " and IsDelete=0". Rows come back ordered by OrganCode.
            return Sql.Query(null, "SELECT * FROM (SELECT OrganCode, OrganName, IsComp, Num, PrentOrganCode AS ParentOrganCode, IsDelete FROM Tb_Sys_Organ) o"
                + " WHERE 1=1 " + strWhere + " ORDER BY OrganCode");
        }
    }

    /// <summary>合作期间的供货物资</summary>
    public class Bll_Tb_Mt_SupplierMaterial : BllTable<Tb_Mt_SupplierMaterial>
    {
        public Bll_Tb_Mt_SupplierMaterial() : base("Tb_Mt_SupplierMaterial", "Id") { }
    }

    /// <summary>供货价格修改记录</summary>
    public class Bll_Tb_Mt_SupplierMaterialUpdateRecord : BllTable<Tb_Mt_SupplierMaterialUpdateRecord>
    {
        public Bll_Tb_Mt_SupplierMaterialUpdateRecord() : base("Tb_Mt_SupplierMaterialUpdateRecord", "Id") { }
    }

    /// <summary>供应商对应仓库</summary>
    public class Bll_Tb_Mt_SupplierWareHouse : BllTable<Tb_Mt_SupplierWareHouse>
    {
        public Bll_Tb_Mt_SupplierWareHouse() : base("Tb_Mt_SupplierWareHouse", "Id") { }

        /// <summary>供应商是否已对应该仓库</summary>
        public bool Exists(string wareHouseId, string supplierId)
        {
            // COUNT(1) yields exactly one row, so the result comes from the count. For example,
            // two matching links give 2 and true, and none give 0 and false.
            DataTable dt = Sql.Query(null, "SELECT COUNT(1) FROM Tb_Mt_SupplierWareHouse WHERE WareHouseId=@WareHouseId AND SupplierId=@SupplierId",
                Sql.P("@WareHouseId", wareHouseId), Sql.P("@SupplierId", supplierId)).Tables[0];
            return dt.Rows.Count > 0 && Convert.ToInt32(dt.Rows[0][0]) > 0;
        }
    }

    /// <summary>仓库</summary>
    public class Bll_Tb_Mt_WareHouse : BllTable
    {
        public Bll_Tb_Mt_WareHouse() : base("Tb_Mt_WareHouse", "Id") { }
    }
}
