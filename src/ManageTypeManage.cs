/*
 * Maintains the dictionary of management-system types keyed by TypeCode: batch save, single add,
 * update, delete and a paged listing of Tb_Common_ManageSystemType. Every operation reads the
 * first row of the request table and returns "true", "false" or a grid JSON string, with database
 * writes going through TWBusinRule.
 */
using BusinessRule;
using DapperExtensions;
using DBComTables;
using DBComTables.Common;
using Model;
using System;
using System.Data;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Text;
using TypeRule;

namespace Libraries
{
    /// <summary>
    /// 档案管理字典控制器
    /// </summary>
    public class ManageTypeManage : PubInfo
    {
        /// <summary>
        /// Data.Rows[0] must exist; an OpType not matched by the switch returns an empty string.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string result = "";
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            StringBuilder sql = new StringBuilder();
            int PageCount, Counts;
            string TypeCode = "";
            if (Data.Columns.Contains("TypeCode"))
            {
                TypeCode = dr["TypeCode"].ToString();
            }
            TbCommonManageSystemType Model = new TbCommonManageSystemType();
            if (OpType == "add" || OpType == "update")
            {
                Model = BaseModel<TbCommonManageSystemType>.ToModel(dr);
            }
            switch (OpType)
            {
                case "InsUpdate":
                    // changeRows holds a JSON array of edited grid rows; each row with a non-empty
                    // TypeCode is updated and each row without one is inserted.
                    DataTable changeRows = JSONHelper.JsonToDataTable(dr["changeRows"].ToString());
                    foreach (DataRow row in changeRows.Rows)
                    {
                        try
                        {
                            TbCommonManageSystemType objRowModel = new TbCommonManageSystemType();
                            objRowModel = BaseModel<TbCommonManageSystemType>.ToModel(row);
                            if (StringExtensions.AsString(objRowModel.TypeCode) != "")
                            {
                                new TWBusinRule(Bp.LoginSQLConnStr).Common_ManageSystemType_Base_Update(ref objRowModel);
                            }
                            else
                            {
                                new TWBusinRule(Bp.LoginSQLConnStr).Common_ManageSystemType_Base_Insert(ref objRowModel);
                            }
                            // result is overwritten per row, so after a full pass it is "true";
                            // the first failing row sets "false" and stops the loop, leaving rows
                            // already saved in place. An empty array leaves result empty.
                            result = "true";
                        }
                        catch
                        {
                            result = "false";
                            break;
                        }
                    }

                    break;
                case "add":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_ManageSystemType_Base_Insert(ref Model);
                        result = "true";
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_ManageSystemType_Base_Update(ref Model);
                        result = "true";
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;
                case "delete":
                    try
                    {
                        // Delete uses TypeCode as read at the top, which is empty when the column
                        // is missing.
                        new TWBusinRule(Bp.LoginSQLConnStr).Common_ManageSystemType_Base_Delete(TypeCode);
                        result = "true";
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;
                case "search":                        
                        string OrganCode = Bp.LoginOrganCode;
                        if (OrganCode == "") OrganCode = TWSysNodeCode.BlocCode;
                        string tbName = "Tb_Common_ManageSystemType";
                        // Nothing is appended to sql in this method, so the listing has no extra
                        // condition; rows are sorted on TypeCode with flag 0 and keyed on
                        // TypeCode.
                        ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, sql.ToString(), System.Convert.ToInt32(dr["page"]), System.Convert.ToInt32(dr["rows"].ToString()), "TypeCode", 0, tbName, "TypeCode");
                        result = JSONHelper.ToEasyUiGrid(ds);                    
                    break;
            }
            return result;
        }
        
    }
}
