/*
 * Serves a supplier-management UI by mapping each operation name passed to Operate onto a handler
 * for suppliers, supplier warehouses, cooperation periods, per-period material prices,
 * price-change records or Excel imports. Every handler reads its inputs from the first row of the
 * supplied DataTable. It then builds a SQL filter fragment, a model or raw SQL, and calls the HM
 * business classes, BaseGetData paging, Dapper or DbHelperSQL. Queries return grid JSON, and
 * writes return a status string or an exception message. Price edits and Excel price imports both
 * go through AddSupplierMaterialUpdateRecord, so every price change leaves a history row that
 * GetRecordList reads back.
 */
using System;
using System.Text;
using System.Data;
using System.DirectoryServices;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Web;
using System.Web.Caching;
using System.Web.Services;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using ExcelOleDb;
using HM.Model;
using HM.BLL;
using HM.DBUtility;
using Newtonsoft.Json;
using Dapper;
using HM.Model.Mt;
using HM.BLL.Mt;
using System.Linq;
using System.Collections.Generic;
using System.Web.SessionState;
using Bd = HM.DBUtility.Bp;


namespace Libraries
{
    public class MaterialSupplierInfo : PubInfo
    {
        public override string Operate(string OpType, DataTable Attribute)
        {
            // DbHelperSQL keeps its connection string in shared static state, so it is set here
            // before any handler runs; Examine and the price import call DbHelperSQL directly and
            // depend on this assignment having happened first.
            DbHelperSQL.ConnectionString = Bd.LoginSQLConnStr;
            string str = "";
            // An OpType that matches no case falls through with str still empty, so the caller
            // receives an empty string rather than an error.
            switch (OpType)
            {
                case "SelSupplierInfo": str = GetList(Attribute); break;//查询
                case "SaveSupplierInfo": str = Save(Attribute); break;//保存
                case "DelSupplierInfo": str = Del(Attribute); break;//删除

                case "SelSupplierWareHouse": str = SelSupplierWareHouse(Attribute); break;//查询
                case "AddSupplierWareHouse": str = AddSupplierWareHouse(Attribute); break;//添加
                case "DeleteSupplierWareHouse": str = DeleteSupplierWareHouse(Attribute); break;//删除
                case "ExtSupplierWareHouse": str = ExtSupplierWareHouse(Attribute); break;//判断

                case "AddSupplierCooperationPeriod": str = AddSupplierCooperationPeriod(Attribute); break;//添加
                case "DeleteSupplierCooperationPeriod": str = DeleteSupplierCooperationPeriod(Attribute); break;//删除
                case "SelSupplierCooperationPeriod": str = SelSupplierCooperationPeriod(Attribute); break;//查询

                case "AddSupplierCooperationPeriodMaterial": str = AddSupplierCooperationPeriodMaterial(Attribute); break;//添加
                case "DeleteSupplierCooperationPeriodMaterial": str = DeleteSupplierCooperationPeriodMaterial(Attribute); break;//删除
                case "SelSupplierCooperationPeriodMaterial": str = SelSupplierCooperationPeriodMaterial(Attribute); break;//查询

                case "BindImportSalaryTemplate": str = BindImportSalaryTemplate(Attribute); break;//绑定
                case "StartImportSalaryData_baoxian": str = StartImportSalaryData_baoxian(Attribute); break;//导入

                case "ExamineState": str = ExamineState(Attribute); break;//审核状态

                case "Examine": str = Examine(Attribute); break;//审核
                case "GetRecordList": str = GetRecordList(Attribute); break;//查询
                case "SupplierImport": str = SupplierImport(Attribute); break;//Supplier导入
            }
            return str;
        }

        /// <summary>
        /// 转义SQL字符串中的单引号
        /// </summary>
        private static string SqlStr(object value)
        {
            // Doubles every single quote so the value can be placed inside a '...' SQL literal,
            // e.g. a'b becomes a''b; null becomes an empty string, and DBNull.Value also yields an
            // empty string through ToString.
            return value == null ? "" : value.ToString().Replace("'", "''");
        }

        /// <summary>
        /// 生成读取Excel文件的连接字符串
        /// </summary>
        private static string ExcelConnectionString(string filePath)
        {
            OleDbConnectionStringBuilder builder = new OleDbConnectionStringBuilder();
            builder.Provider = "Microsoft.ACE.OLEDB.12.0";
            // The path is trimmed before use, so stray spaces around an uploaded file path do not
            // break the connection.
            builder.DataSource = filePath.Trim();
            // HDR=YES makes the first sheet row the column names, which is why the import handlers
            // can index cells by header text; IMEX=1 asks the provider to read mixed-type columns
            // as text.
            builder["Extended Properties"] = "Excel 8.0;HDR=YES;IMEX=1;";
            return builder.ConnectionString;
        }

        /// <summary>
        /// Pages through the price-change history of one supplier material, optionally bounded by a
        /// time window, and returns it as grid JSON.
        /// </summary>
        private string GetRecordList(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();

            Bll_Tb_Mt_SupplierMaterialUpdateRecord bll = new Bll_Tb_Mt_SupplierMaterialUpdateRecord();

            DataRow dr = dt.Rows[0];
            // Each filter checks that the column exists before reading the cell, because the
            // DataRow indexer throws on an unknown column name; the && short-circuits so an absent
            // field simply adds no condition.
            if (dt.Columns["SupplierMaterialId"] != null && dr["SupplierMaterialId"].ToString() != "")
            {
                sb.Append(" and SupplierMaterialId = '" + SqlStr(dr["SupplierMaterialId"]) + "'");
            }
            if (dt.Columns["CooperateStartDate"] != null && dr["CooperateStartDate"].ToString() != "")
            {
                // Both bounds are inclusive, so a start and end equal to the same instant still
                // match a record stamped exactly then.
                sb.Append(" and UpdateTime >= '" + SqlStr(dr["CooperateStartDate"]) + "'");
            }
            if (dt.Columns["CooperateEndDate"] != null && dr["CooperateEndDate"].ToString() != "")
            {
                sb.Append(" and UpdateTime <= '" + SqlStr(dr["CooperateEndDate"]) + "'");
            }


            int pageCount = 0;
            int counts = 0;
            // page and rows must be present and numeric; Convert.ToInt32 throws otherwise. Unlike
            // the other grids, which pass 0, this call passes 1 for the ordering flag and sorts on
            // UpdateTime.
            DataSet ds = BaseGetData.GetList(Bd.LoginSQLConnStr, out pageCount, out counts, sb.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "UpdateTime", 1, "View_Tb_Mt_SupplierMaterialUpdateRecord_Filter", "Id");

            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }

        /// <summary>
        /// Lists the materials priced in a cooperation period, filtered by LIKE matches on PeriodId
        /// and Name, sorted by PricingNum.
        /// </summary>
        private string SelSupplierCooperationPeriodMaterial(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();

            Bll_Tb_Mt_SupplierMaterial bll = new Bll_Tb_Mt_SupplierMaterial();
            Tb_Mt_SupplierMaterial item = new Tb_Mt_SupplierMaterial();

            DataRow dr = dt.Rows[0];
            if (dt.Columns["PeriodId"] != null && dr["PeriodId"].ToString() != "")
            {
                sb.Append(" and PeriodId like '%" + SqlStr(dr["PeriodId"]) + "%'");
            }
            if (dt.Columns["Name"] != null && dr["Name"].ToString() != "")
            {
                sb.Append(" and Name like '%" + SqlStr(dr["Name"]) + "%'");
            }

            int pageCount = 0;
            int counts = 0;
            DataSet ds = BaseGetData.GetList(Bd.LoginSQLConnStr, out pageCount, out counts, sb.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "PricingNum", 0, "View_SupplierMaterialList", "Id");

            string json = JSONHelper.ToEasyUiGrid(ds);
            // When neither PeriodId nor Name was given, the paged query still runs, but its result
            // is replaced by an empty string, so the grid shows nothing instead of every period's
            // materials. Both columns are read here without a column check, so the input row must
            // contain them.
            if (dr["Name"].ToString() == "" && dr["PeriodId"].ToString() == "")
            {
                json = "";
            }
            return json;
        }

        /// <summary>
        /// Deletes one supplier-material entry by Id and returns "true", or the exception message
        /// if the business layer throws.
        /// </summary>
        private string DeleteSupplierCooperationPeriodMaterial(DataTable dt)
        {
            DataRow dr = dt.Rows[0];

            if (dr != null)
            {
                string flag = "true";
                HM.BLL.Mt.Bll_Tb_Mt_SupplierMaterial addfriends = new HM.BLL.Mt.Bll_Tb_Mt_SupplierMaterial();
                try
                {

                    addfriends.Delete(dr["Id"].ToString());
                }
                catch (Exception ex)
                {
                    flag = ex.Message;
                }
                return flag;
            }
            else
            {
                return "操作错误";
            }
        }

        /// <summary>
        /// Adds or edits the materials of a cooperation period, chosen by HidOpType ("add" or
        /// "edit"); any other value changes nothing. On full success it returns an empty string
        /// rather than "true".
        /// </summary>
        private string AddSupplierCooperationPeriodMaterial(DataTable dt)
        {
            // A single default value is used for price, taxes and tax-free price of every newly
            // added material, so new entries start at 1 until they are edited.
            var addprice = 1;//默认1
            DataRow dr = dt.Rows[0];
            if (dr != null)
            {
                string flag = "";
                string opType = dr["HidOpType"].ToString();

                HM.BLL.Mt.Bll_Tb_Mt_SupplierMaterial addfriends = new HM.BLL.Mt.Bll_Tb_Mt_SupplierMaterial();
                HM.Model.Mt.Tb_Mt_SupplierMaterial model = BaseModel<HM.Model.Mt.Tb_Mt_SupplierMaterial>.ToModel(dr);

                var periodId = dr["PeriodId"].ToString();

                // PeriodId is required for both modes, because add links new entries to it and
                // edit uses it to find the existing entry.
                if (periodId == "")
                {
                    return "合作期间编号不能为空";
                }

                //读取选择物资
                DataTable selectedtable = null;
                // List holds a JSON array of the selected materials; an empty value leaves
                // selectedtable null and both branches then do nothing.
                if (dr["List"].ToString() != "")
                {
                    selectedtable = JSONHelper.JsonToDataTable(dr["List"].ToString());
                }
                try
                {
                    if (opType == "add")
                    {
                        if (selectedtable != null)
                        {
                            // In add mode each selected row's Id column is a material id.
                            // Materials already in the period are skipped and their ids are
                            // appended with a leading comma, e.g. skipping m1 and m3 returns
                            // ",m1,m3".
                            foreach (DataRow item in selectedtable.Rows)
                            {
                                //判断物资是否已经添加过
                                if (CheckMaterial(item["Id"].ToString(), periodId))
                                {
                                    //配置默认值，价格1，税率1，无税价格1
                                    HM.Model.Mt.Tb_Mt_SupplierMaterial itemMaterial = new HM.Model.Mt.Tb_Mt_SupplierMaterial();
                                    itemMaterial.MaterialId = item["Id"].ToString();
                                    // Each new entry gets a fresh GUID as its key, and PricingNum
                                    // is fixed at 1.
                                    itemMaterial.Id = Guid.NewGuid().ToString();
                                    itemMaterial.Price = Convert.ToDecimal(addprice);
                                    itemMaterial.PricingNum = 1;
                                    itemMaterial.PeriodId = periodId;
                                    itemMaterial.Taxes = addprice;
                                    itemMaterial.NoTaxPrice = addprice;
                                    addfriends.Add(itemMaterial);
                                }
                                else
                                {
                                    //添加失败
                                    flag += "," + item["Id"].ToString();
                                }
                            }
                        }
                    }

                    if (opType == "edit")
                    {
                        if (selectedtable != null)
                        {
                            // In edit mode rows carry MaterialId, Price, PricingNum, Taxes and
                            // NoTaxPrice. The existing entry is found by material plus period so
                            // that its stored Id is reused for the update; rows with no existing
                            // entry are skipped without any message.
                            foreach (DataRow item in selectedtable.Rows)
                            {
                                HM.Model.Mt.Tb_Mt_SupplierMaterial itemMaterial = new HM.Model.Mt.Tb_Mt_SupplierMaterial();
                                DataSet SMaterial = new Bll_Tb_Mt_SupplierMaterial().GetList(" MaterialId='" + SqlStr(item["MaterialId"]) + "' and PeriodId='" + SqlStr(periodId) + "'");
                                if (SMaterial != null && SMaterial.Tables.Count > 0 && SMaterial.Tables[0].Rows.Count > 0)
                                {

                                    itemMaterial.MaterialId = item["MaterialId"].ToString();
                                    itemMaterial.Id = SMaterial.Tables[0].Rows[0]["Id"].ToString();
                                    // The Convert calls throw on empty or non-numeric cells; the
                                    // catch then returns the message, and rows already updated
                                    // earlier in the loop stay written.
                                    itemMaterial.Price = Convert.ToDecimal(item["Price"]);
                                    itemMaterial.PricingNum = Convert.ToInt32(item["PricingNum"]);
                                    itemMaterial.PeriodId = periodId;
                                    itemMaterial.Taxes = Convert.ToDecimal(item["Taxes"]);
                                    itemMaterial.NoTaxPrice = Convert.ToDecimal(item["NoTaxPrice"]);

                                    addfriends.Update(itemMaterial);
                                    // The history row is written only after the update call, so
                                    // every edited price gets a matching entry in the change
                                    // record table.
                                    AddSupplierMaterialUpdateRecord(itemMaterial);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception message replaces any list of skipped ids collected so far.
                    flag = ex.Message;
                }
                return flag;
            }
            else
            {
                return "操作错误";
            }

        }

        /// <summary>
        /// Stores a snapshot of a supplier material's Price, Taxes and NoTaxPrice together with the
        /// current time and the logged-in user code. SupplierMaterialId is set to the entry's own
        /// Id, which is the key GetRecordList filters on.
        /// </summary>
        private void AddSupplierMaterialUpdateRecord(Tb_Mt_SupplierMaterial ItemMaterial)
        {
            Tb_Mt_SupplierMaterialUpdateRecord record = new Tb_Mt_SupplierMaterialUpdateRecord();
            record.Id = Guid.NewGuid().ToString();
            record.UpdateTime = DateTime.Now;
            record.UpdateUserCode = Bd.LoginUserCode;

            record.Price = ItemMaterial.Price;
            record.Taxes = ItemMaterial.Taxes;
            record.SupplierMaterialId = ItemMaterial.Id;
            record.NoTaxPrice = ItemMaterial.NoTaxPrice;
            Bll_Tb_Mt_SupplierMaterialUpdateRecord bll = new Bll_Tb_Mt_SupplierMaterialUpdateRecord();
            bll.Add(record);

        }

        /// <summary>
        /// 检查是否已经添加过此物资
        /// </summary>
        private bool CheckMaterial(string v, string periodId)
        {
            bool flag = true;
            HM.BLL.Mt.Bll_Tb_Mt_SupplierMaterial addfriends = new HM.BLL.Mt.Bll_Tb_Mt_SupplierMaterial();
            HM.Model.Mt.Tb_Mt_SupplierMaterial model = new HM.Model.Mt.Tb_Mt_SupplierMaterial();
            DataSet SMaterial = addfriends.GetList("  PeriodId = '" + SqlStr(periodId) + "'");
            if (SMaterial != null && SMaterial.Tables.Count > 0 && SMaterial.Tables[0].Rows.Count > 0)
            {
                foreach (DataRow item in SMaterial.Tables[0].Rows)
                {
                    if (item["MaterialId"].ToString() == v)
                    {
                        // The loop does not stop at the first match; any matching row is enough to
                        // make the result false.
                        flag = false;
                    }
                }
            }
            return flag;
        }

        /// <summary>
        /// Lists cooperation periods, filtering SupplierId by LIKE and the start and end dates by
        /// exact equality, and returns grid JSON.
        /// </summary>
        private string SelSupplierCooperationPeriod(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();

            Bll_Tb_Mt_CooperationPeriod bll = new Bll_Tb_Mt_CooperationPeriod();
            Tb_Mt_CooperationPeriod item = new Tb_Mt_CooperationPeriod();

            DataRow dr = dt.Rows[0];
            if (dt.Columns["SupplierId"] != null && dr["SupplierId"].ToString() != "")
            {
                sb.Append(" and SupplierId like '%" + SqlStr(dr["SupplierId"]) + "%'");
            }
            if (dt.Columns["StartDate"] != null && dr["StartDate"].ToString() != "")
            {
                sb.Append(" and StartDate = '" + SqlStr(dr["StartDate"]) + "'");
            }
            if (dt.Columns["EndDate"] != null && dr["EndDate"].ToString() != "")
            {
                sb.Append(" and EndDate = '" + SqlStr(dr["EndDate"]) + "'");
            }

            int pageCount = 0;
            int counts = 0;
            DataSet ds = BaseGetData.GetList(Bd.LoginSQLConnStr, out pageCount, out counts, sb.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "Id", 0, "View_CooperationPeriodList", "Id");

            string json = JSONHelper.ToEasyUiGrid(ds);

            return json;

        }

        /// <summary>
        /// Deletes a cooperation period, then resets its supplier when that supplier has no active
        /// period left.
        /// </summary>
        private string DeleteSupplierCooperationPeriod(DataTable dt)
        {
            DataRow dr = dt.Rows[0];

            if (dr != null)
            {
                string flag = "true";
                HM.BLL.Mt.Bll_Tb_Mt_CooperationPeriod bll = new HM.BLL.Mt.Bll_Tb_Mt_CooperationPeriod();
                try
                {
                    using (SqlConnection conn = new SqlConnection(Bd.LoginSQLConnStr))
                    {
                        conn.Open();
                        // The owning SupplierId is read before the delete so that it is still
                        // available for the follow-up statement.
                        var supplierId = conn.Query<string>
                        ("select  SupplierId from Tb_Mt_CooperationPeriod where Id=@Id",
                        new { Id = dr["Id"].ToString() }).FirstOrDefault();
                        bll.Delete(dr["Id"].ToString());

                        //判断剩余合作期限
                        var totalSql = "if not exists(select Id from Tb_Mt_CooperationPeriod where " +
                                                "SupplierId=@SupplierId and IsDelete=0)";

                        totalSql += "begin update Tb_Mt_Supplier set CooperateStartDate = null, " +
                            "CooperateEndDate = null,State='1' where Id =@SupplierId end";

                        conn.Execute(totalSql, new { SupplierId = supplierId });
                    }
                }
                catch (Exception ex)
                {
                    flag = ex.Message;
                }
                return flag;
            }
            else
            {
                return "操作错误";
            }

        }

        /// <summary>
        /// Adds or edits a cooperation period based on HidOpType and then copies the period onto
        /// its supplier.
        /// </summary>
        private string AddSupplierCooperationPeriod(DataTable dt)
        {
            DataRow dr = dt.Rows[0];

            if (dr != null)
            {
                string flag = "true";
                string opType = dr["HidOpType"].ToString();

                HM.BLL.Mt.Bll_Tb_Mt_CooperationPeriod bll = new HM.BLL.Mt.Bll_Tb_Mt_CooperationPeriod();
                HM.Model.Mt.Tb_Mt_CooperationPeriod model = BaseModel<HM.Model.Mt.Tb_Mt_CooperationPeriod>.ToModel(dr);
                try
                {
                    if (opType == "add")
                    {
                        // New periods get a fresh GUID and IsDelete 0, so right after an add the
                        // supplier's State becomes "0", the opposite of the "1" set when its last
                        // period is deleted.
                        model.Id = Guid.NewGuid().ToString();
                        model.IsDelete = 0;
                        bll.Add(model);
                    }

                    if (opType == "edit")
                    {
                        bll.Update(model);
                    }
                    // After either mode the supplier's State is taken from the model's IsDelete
                    // and its cooperation dates from the period, so the supplier always reflects
                    // the most recently saved period.
                    if (model.SupplierId != "")
                    {
                        HM.Model.Mt.Tb_Mt_Supplier item = new Bll_Tb_Mt_Supplier().GetModel(model.SupplierId);
                        if (item != null)
                        {
                            item.State = model.IsDelete.ToString();
                            item.CooperateStartDate = model.StartDate;
                            item.CooperateEndDate = model.EndDate;
                            new Bll_Tb_Mt_Supplier().Update(item);
                        }
                    }
                }
                catch (Exception ex)
                {
                    flag = ex.Message;
                }
                return flag;
            }
            else
            {
                return "操作错误";
            }

        }

        /// <summary>
        /// Reports whether the warehouse is already linked to the supplier. The bool is turned into
        /// a string, so the result is "True" or "False" with a capital letter, unlike the lowercase
        /// "true" the other handlers return.
        /// </summary>
        private string ExtSupplierWareHouse(DataTable dt)
        {
            DataRow dr = dt.Rows[0];

            if (dr != null)
            {
                string flag = "True";
                HM.BLL.Mt.Bll_Tb_Mt_SupplierWareHouse bll = new HM.BLL.Mt.Bll_Tb_Mt_SupplierWareHouse();
                try
                {

                    flag = bll.Exists(dr["WareHouseId"].ToString(), dr["SupplierId"].ToString()).ToString();
                }
                catch (Exception ex)
                {
                    flag = ex.Message;
                }
                return flag;
            }
            else
            {
                return "操作错误";
            }
        }

        /// <summary>
        /// Lists supplier warehouses with LIKE filters on SupplierId and Name and returns grid
        /// JSON.
        /// </summary>
        private string SelSupplierWareHouse(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();

            Bll_Tb_Mt_SupplierWareHouse bll = new Bll_Tb_Mt_SupplierWareHouse();

            DataRow dr = dt.Rows[0];
            if (dt.Columns["SupplierId"] != null && dr["SupplierId"].ToString() != "")
            {
                sb.Append(" and SupplierId like '%" + SqlStr(dr["SupplierId"]) + "%'");
            }
            if (dt.Columns["Name"] != null && dr["Name"].ToString() != "")
            {
                sb.Append(" and Name like '%" + SqlStr(dr["Name"]) + "%'");
            }
            int pageCount = 0;
            int counts = 0;
            DataSet ds = BaseGetData.GetList(Bd.LoginSQLConnStr, out pageCount, out counts, sb.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "Id", 0, "View_SupplierWareHouseList", "Id");

            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }

        /// <summary>
        /// Removes one supplier-warehouse link by Id and returns "true" or the exception message.
        /// </summary>
        private string DeleteSupplierWareHouse(DataTable dt)
        {
            DataRow dr = dt.Rows[0];

            if (dr != null)
            {
                string flag = "true";
                HM.BLL.Mt.Bll_Tb_Mt_SupplierWareHouse bll = new HM.BLL.Mt.Bll_Tb_Mt_SupplierWareHouse();
                try
                {

                    bll.Delete(dr["Id"].ToString());
                }
                catch (Exception ex)
                {
                    flag = ex.Message;
                }
                return flag;
            }
            else
            {
                return "操作错误";
            }
        }

        /// <summary>
        /// Always inserts a new link with a fresh GUID; duplicates are not checked here, since
        /// ExtSupplierWareHouse is the separate existence query.
        /// </summary>
        private string AddSupplierWareHouse(DataTable dt)
        {
            DataRow dr = dt.Rows[0];
            if (dr != null)
            {
                string flag = "true";
                HM.BLL.Mt.Bll_Tb_Mt_SupplierWareHouse bll = new HM.BLL.Mt.Bll_Tb_Mt_SupplierWareHouse();
                HM.Model.Mt.Tb_Mt_SupplierWareHouse model = BaseModel<HM.Model.Mt.Tb_Mt_SupplierWareHouse>.ToModel(dr);
                try
                {
                    //添加
                    model.Id = Guid.NewGuid().ToString();
                    bll.Add(model);//添加

                }
                catch (Exception ex)
                {
                    flag = ex.Message;
                }
                return flag;
            }
            else
            {
                return "操作错误";
            }
        }

        /// <summary>
        /// Deletes a supplier by Id through the business layer and returns "true" or the exception
        /// message.
        /// </summary>
        private string Del(DataTable dt)
        {
            DataRow dr = dt.Rows[0];

            if (dr != null)
            {
                string flag = "true";
                HM.BLL.Mt.Bll_Tb_Mt_Supplier bll = new HM.BLL.Mt.Bll_Tb_Mt_Supplier();
                try
                {

                    bll.Delete(dr["Id"].ToString());
                }
                catch (Exception ex)
                {
                    flag = ex.Message;
                }
                return flag;
            }
            else
            {
                return "操作错误";
            }
        }

        /// <summary>
        /// Creates or updates a supplier from the posted row; a HidOpType other than "add" or
        /// "edit" does nothing and still returns "true".
        /// </summary>
        private string Save(DataTable dt)
        {
            DataRow dr = dt.Rows[0];
            if (dr != null)
            {
                string flag = "true";
                string opType = dr["HidOpType"].ToString();
                HM.BLL.Mt.Bll_Tb_Mt_Supplier bll = new HM.BLL.Mt.Bll_Tb_Mt_Supplier();
                HM.Model.Mt.Tb_Mt_Supplier model = BaseModel<HM.Model.Mt.Tb_Mt_Supplier>.ToModel(dr);
                // IsDelete is forced to 0 before either branch, so saving through edit also marks
                // the supplier as active.
                model.IsDelete = 0;
                try
                {
                    if (opType == "add")
                    {
                        //添加
                        model.Id = Guid.NewGuid().ToString();
                        bll.Add(model);//添加
                    }

                    if (opType == "edit")
                    {
                        //修改                        
                        bll.Update(model);
                    }
                }
                catch (Exception ex)
                {
                    flag = ex.Message;
                }
                return flag;
            }
            else
            {
                return "操作错误";
            }
        }


        /// <summary>
        /// Sets the ExamineState of one supplier. The variable opType holds the supplier Id.
        /// Convert.ToInt32 runs outside any try, so a missing or non-numeric ExamineState throws to
        /// the caller; an unknown Id still returns "true".
        /// </summary>
        private string ExamineState(DataTable dt)
        {
            DataRow dr = dt.Rows[0];

            string flag = "true";
            if (dr != null)
            {
                string opType = dr["Id"].ToString();
                int ExamineState = Convert.ToInt32(dr["ExamineState"]);
                HM.Model.Mt.Tb_Mt_Supplier item = new Bll_Tb_Mt_Supplier().GetModel(opType);
                if (item != null)
                {
                    item.ExamineState = ExamineState;
                    new Bll_Tb_Mt_Supplier().Update(item);
                }
               
            }
            return flag;
        }

        /// <summary>
        /// Ignores its input and sets ExamineState to 0 on every row of Tb_Mt_Supplier through the
        /// static DbHelperSQL, using the connection string set in Operate.
        /// </summary>
        private string Examine(DataTable dt)
        {
            string flag = "true";
            HM.DBUtility.DbHelperSQL.ExecuteSql("update Tb_Mt_Supplier set ExamineState=0");
            return flag;
        }

        /// <summary>
        /// Builds the filter for the supplier grid from whichever UI fields are filled in, e.g.
        /// SupplierName abc adds " and SupplierName like '%abc%'".
        /// </summary>
        private string GetList(DataTable dt)
        {
            StringBuilder sb = new StringBuilder();

            Bll_Tb_Mt_Supplier bll = new Bll_Tb_Mt_Supplier();
            Tb_Mt_Supplier model = new Tb_Mt_Supplier();
            //这个是数据库字段
            sb.Append(" and IsDelete=0 ");
            //这个是UI页面传过来 
            DataRow dr = dt.Rows[0];
            if (dt.Columns["OrganCode"] != null && dr["OrganCode"].ToString() != "")
            {
                // A posted OrganCode is LIKE-matched; without one the list is limited to the
                // organisations the current user may access, as returned by GetOrganCode.
                sb.Append(" and OrganCode like '%" + SqlStr(dr["OrganCode"]) + "%'");
            }
            else
            {
                sb.Append(" and OrganCode in (" + GetOrganCode() + ")");
            }

            if (dt.Columns["SupplierType"] != null && dr["SupplierType"].ToString() != "")
            {
                // The SupplierType field is compared against the SupplierTypeName column.
                sb.Append(" and SupplierTypeName like '%" + SqlStr(dr["SupplierType"]) + "%'");
            }
            if (dt.Columns["CooperationLevel"] != null && dr["CooperationLevel"].ToString() != "")
            {
                sb.Append(" and CooperationLevel like '%" + SqlStr(dr["CooperationLevel"]) + "%'");
            }
            if (dt.Columns["SupplierName"] != null && dr["SupplierName"].ToString() != "")
            {
                sb.Append(" and SupplierName like '%" + SqlStr(dr["SupplierName"]) + "%'");
            }
            if (dt.Columns["CreateDate"] != null && dr["CreateDate"].ToString() != "")
            {
                // Date and capital fields use exact equality, while the text fields use substring
                // LIKE matches.
                sb.Append(" and CreateDate = '" + SqlStr(dr["CreateDate"]) + "'");
            }
            if (dt.Columns["Address"] != null && dr["Address"].ToString() != "")
            {
                sb.Append(" and Address like '%" + SqlStr(dr["Address"]) + "%'");
            }
            if (dt.Columns["WorkAddress"] != null && dr["WorkAddress"].ToString() != "")
            {
                sb.Append(" and WorkAddress like '%" + SqlStr(dr["WorkAddress"]) + "%'");
            }
            if (dt.Columns["Contacts"] != null && dr["Contacts"].ToString() != "")
            {
                sb.Append(" and Contacts like '%" + SqlStr(dr["Contacts"]) + "%'");
            }
            if (dt.Columns["ContactTel"] != null && dr["ContactTel"].ToString() != "")
            {
                sb.Append(" and ContactTel like '%" + SqlStr(dr["ContactTel"]) + "%'");
            }
            if (dt.Columns["Capital"] != null && dr["Capital"].ToString() != "")
            {
                sb.Append(" and Capital = '" + SqlStr(dr["Capital"]) + "'");
            }
            if (dt.Columns["SupplierNum"] != null && dr["SupplierNum"].ToString() != "")
            {
                sb.Append(" and SupplierNum like '%" + SqlStr(dr["SupplierNum"]) + "%'");
            }
            if (dt.Columns["State"] != null && dr["State"].ToString() != "")
            {
                sb.Append(" and State like '%" + SqlStr(dr["State"]) + "%'");
            }
            if (dt.Columns["CooperateStartDate"] != null && dr["CooperateStartDate"].ToString() != "")
            {
                sb.Append(" and CooperateStartDate = '" + SqlStr(dr["CooperateStartDate"]) + "'");
            }
            if (dt.Columns["CooperateEndDate"] != null && dr["CooperateEndDate"].ToString() != "")
            {
                sb.Append(" and CooperateEndDate = '" + SqlStr(dr["CooperateEndDate"]) + "'");
            }

            int pageCount = 0;
            int counts = 0;
            DataSet ds = BaseGetData.GetList(Bd.LoginSQLConnStr, out pageCount, out counts, sb.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "Id", 0, "View_SupplierInfoList", "Id");

            string json = JSONHelper.ToEasyUiGrid(ds);
            return json;
        }

        /// <summary>
        /// 返回项目编号
        /// </summary>
        public string GetOrganCode()
        {
            string OrganCode = "";
            BusinessRule.TWBusinRule bll = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
            DataTable dt = bll.Sys_Organ_GetEntryNodes(Bp.LoginUserCode, Bp.LoginOrganCode);
            if (dt.Rows.Count > 0)
            {
                foreach (DataRow row in dt.Rows)
                {
                    if (row["InPopedom"].ToString() == "0")
                    {
                        // Each code is prepended with a comma, and the leading comma is cut off
                        // after the loop, so no separator is left at either end.
                        OrganCode += ",'" + row["OrganCode"].ToString() + "'";
                    }
                }
                if (OrganCode.Length > 0)
                {
                    OrganCode = OrganCode.Substring(1);
                }

            }
            return OrganCode;
        }



        // 绑定要导入的Excel到Grid上
        private string BindImportSalaryTemplate(DataTable dt)
        {

            string strRet = "";
            if (dt != null && dt.Rows.Count > 0)
            {
                DataRow row = dt.Rows[0];
                //获取要导入的文件路径
                string FilePath = row["FilePath"].ToString();
                // Without a file path it returns an empty string and opens no connection.
                if (string.IsNullOrEmpty(FilePath)) return strRet;
                DataTable dataTable = new DataTable();
                string TableName = AppGlobal.ChkStr(row["TableName"].ToString());//上传的excel是sheet1
                // TableName names the worksheet, and it is placed in brackets so that names
                // containing spaces or a trailing $ work in the OLE DB query.
                string ExcelCmd = "SELECT * FROM [" + TableName + "]";


                string myExcel;
                OleDbConnection mycon;
                OleDbDataAdapter myda;

                String realpath = AppGlobal.ChkStr(row["FilePath"].ToString().Trim());

                myExcel = ExcelConnectionString(realpath);
                mycon = new OleDbConnection(myExcel);
                myda = new OleDbDataAdapter(ExcelCmd, mycon);
                try
                {
                    // Fill opens and closes the connection itself, so no explicit Open call is
                    // needed.
                    myda.Fill(dataTable);
                }
                catch (Exception ex)
                {
                    string strMsg = ex.Message.ToString();
                    strRet = strMsg;
                }
                strRet = JSONHelper.DataTableToEasyUiJson(dataTable);
            }

            return strRet;
        }

        /// <summary>
        /// 开始导入供应商物资价格数据
        /// </summary>
        private string StartImportSalaryData_baoxian(DataTable dtt)
        {
            string flag = "true";
            DataRow row = dtt.Rows[0];
            DateTime dtDateConvert = DateTime.Now;
            DataTable dataTable = new DataTable();
            var periodId = row["PeriodId"].ToString();
            try
            {
                string ExcelCmd = "SELECT * FROM [" + AppGlobal.ChkStr(row["TableName"].ToString()) + "]";
                string myExcel = ExcelConnectionString(row["FilePath"].ToString());
                OleDbConnection mycon = new OleDbConnection(myExcel);
                OleDbDataAdapter myda = new OleDbDataAdapter(ExcelCmd, mycon);
                myda.Fill(dataTable);

            }
            catch (FileNotFoundException ex)
            {
                flag = "绑定上传的Excel错误." + ex.Message.ToString();
                return flag;
            }
            DataSet dsMaterail = new DataSet();
            DataTable dtMaterail = new DataTable();

            // The full material table is loaded once so that each Excel row can be matched by name
            // and number in memory instead of querying once per row.
            dsMaterail = new Bll_Tb_Mt_Material().GetAllList();
            if (dsMaterail != null && dsMaterail.Tables.Count > 0)
            {
                dtMaterail = dsMaterail.Tables[0];
            }
            try
            {
                DataSet dsSuppMaeterial = new DataSet();
                // Loads the period's existing entries joined with their material Name and Num, so
                // a row can be sorted into update or insert with the same name-and-number lookup.
                dsSuppMaeterial = new HM.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString).Query("select s.*,m.Name,m.Num from Tb_Mt_SupplierMaterial as s inner join Tb_Mt_Material as m on m.Id = s.MaterialId where s.PeriodId = '" + SqlStr(periodId) + "'");

                List<string> strSqlList = new List<string>();//存放sql的集合

                foreach (DataRow dr in dataTable.Rows)
                {
                    // Rows whose name and number match no known material are skipped without any
                    // message.
                    if (dtMaterail != null && dtMaterail.Rows.Count > 0)
                    {
                        DataRow[] rr = dtMaterail.Select("Name='" + dr["物资名称"] + "' and Num='" + dr["物资编号"] + "'");

                        if (rr.Length > 0)
                        {
                            if (dsSuppMaeterial != null && dsSuppMaeterial.Tables.Count > 0 && dsSuppMaeterial.Tables[0].Rows.Count > 0)
                            {
                                DataRow[] r = dsSuppMaeterial.Tables[0].Select("Name='" + dr["物资名称"] + "' and Num='" + dr["物资编号"] + "'");
                                // An existing entry for this material in the period gets an UPDATE
                                // of its three prices; otherwise an INSERT is queued.
                                if (r.Length > 0)
                                {
                                    Tb_Mt_SupplierMaterial item = new Tb_Mt_SupplierMaterial();
                                    StringBuilder strSql = new StringBuilder();
                                    strSql.Append("UPDATE [Tb_Mt_SupplierMaterial]");
                                    strSql.AppendFormat(" SET [Price]='{0}',[Taxes]='{1}',[NoTaxPrice]='{2}'", SqlStr(dr["含税价"]), SqlStr(dr["税率"]), SqlStr(dr["不含税价"]));
                                    strSql.AppendFormat("where Id='{0}' and MaterialId='{1}'", SqlStr(r[0]["Id"]), SqlStr(r[0]["MaterialId"]));
                                    strSqlList.Add(strSql.ToString());

                                    item.Price = AppGlobal.StrToDec(dr["含税价"].ToString());
                                    item.Taxes = AppGlobal.StrToDec(dr["税率"].ToString());
                                    item.NoTaxPrice = AppGlobal.StrToDec(dr["不含税价"].ToString());
                                    item.Id = r[0]["Id"].ToString();
                                    //更新版本记录表
                                    AddSupplierMaterialUpdateRecord(item);
                                }
                                else
                                {
                                    StringBuilder strSql = new StringBuilder();
                                    strSql.Append("INSERT INTO [Tb_Mt_SupplierMaterial]");
                                    strSql.Append("([Id] ,[PeriodId]  ,[MaterialId],[Price],[PricingNum],[Taxes],[NoTaxPrice])");
                                    strSql.Append("VALUES");
                                    strSql.Append("(");
                                    // Inserted entries get a fresh GUID and PricingNum 1, the same
                                    // default that AddSupplierCooperationPeriodMaterial uses.
                                    strSql.Append("'" + Guid.NewGuid().ToString() + "','" + SqlStr(periodId) + "','" + SqlStr(rr[0]["Id"]) + "','" + SqlStr(dr["含税价"]) + "',1,'" + SqlStr(dr["税率"]) + "','" + SqlStr(dr["不含税价"]) + "'");
                                    strSql.Append(")");
                                    strSqlList.Add(strSql.ToString());
                                }
                            }
                            else
                            {
                                StringBuilder strSql = new StringBuilder();
                                strSql.Append("INSERT INTO [Tb_Mt_SupplierMaterial]");
                                strSql.Append("([Id] ,[PeriodId]  ,[MaterialId],[Price],[PricingNum],[Taxes],[NoTaxPrice])");
                                strSql.Append("VALUES");
                                strSql.Append("(");
                                strSql.Append("'" + Guid.NewGuid().ToString() + "','" + SqlStr(periodId) + "','" + SqlStr(rr[0]["Id"]) + "','" + SqlStr(dr["含税价"]) + "',1,'" + SqlStr(dr["税率"]) + "','" + SqlStr(dr["不含税价"]) + "'");
                                strSql.Append(")");
                                strSqlList.Add(strSql.ToString());
                            }
                        }
                    }

                }

                // All collected UPDATE and INSERT statements are handed over together to
                // ExecuteSqlTran, which runs on the connection string set in Operate.
                HM.DBUtility.DbHelperSQL.ExecuteSqlTran(strSqlList);


            }
            catch (Exception ex)
            {
                flag = ex.Message.ToString();
                return flag;
            }
            return flag;
        }

        /// <summary>
        /// 供应商导入
        /// </summary>
        private string SupplierImport(DataTable table)
        {
            DataRow row = table.Rows[0];
            string sRet = "true";

            DateTime dtDateConvert = DateTime.Now;
            DataTable dataTable = new DataTable();
            string TableName = row["TableName"].ToString();

            string ExcelCmd = "SELECT * FROM [" + AppGlobal.ChkStr(row["TableName"].ToString()) + "]";
            string myExcel = ExcelConnectionString(row["FilePath"].ToString());
            OleDbConnection mycon = new OleDbConnection(myExcel);
            OleDbDataAdapter myda = new OleDbDataAdapter(ExcelCmd, mycon);
            try
            {
                myda.Fill(dataTable);
            }
            catch (FileNotFoundException ex)
            {
                sRet = "绑定上传的Excel错误." + ex.Message.ToString();
                return sRet;
            }

            try
            {
                HM.DBUtility.DbHelperSQLP helper = new HM.DBUtility.DbHelperSQLP(PubConstant.PrivateConnectionString);
                if (dataTable.Rows.Count > 0)
                {
                    foreach (DataRow dr in dataTable.Rows)
                    {
                        // A new parameter array is built for each row, so no SqlParameter object
                        // is shared between successive procedure calls.
                        SqlParameter[] parameterReceive =
                       {
                      new SqlParameter("@Name",SqlDbType.NVarChar),
                      new SqlParameter("@TypeName",SqlDbType.NVarChar),
                      new SqlParameter("@Org",SqlDbType.NVarChar),
                      new SqlParameter("@CorpType",SqlDbType.NVarChar),
                      new SqlParameter("@Contract",SqlDbType.NVarChar),
                      new SqlParameter("@Phone",SqlDbType.NVarChar),
                      new SqlParameter("@SupNO",SqlDbType.NVarChar),
                    };
                        // Cells are read by their header text (supplier name, supplier category,
                        // managing unit, enterprise type, contact person, contact phone, supplier
                        // number), so the sheet must use exactly these headings.
                        parameterReceive[0].Value = dr["供方名称"];
                        parameterReceive[1].Value = dr["供方类别"];
                        parameterReceive[2].Value = dr["管理单位"];
                        parameterReceive[3].Value = dr["企业类型"];
                        parameterReceive[4].Value = dr["联系人"];
                        parameterReceive[5].Value = dr["联系电话"];
                        parameterReceive[6].Value = dr["供方编号"];

                        helper.RunProcedure("Proc_Mt_SupplierInfoExcel_Add", parameterReceive);

                    }
                }
            }
            catch
            {
                // Any failure while writing suppliers, including a missing column, collapses to
                // "false"; rows already passed to the procedure before the failure are not undone
                // by this method.
                sRet = "false";
            }
            return sRet;
        }
    }

}
