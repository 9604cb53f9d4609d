/*
 * Handles knowledge-type records for an operation string and a one-row DataTable. Operate reads
 * the first row, maps it to a TbSysKnowledgeType model and sends it to insert, update, delete,
 * list or save calls on a TWBusinRule built from the login connection string. Results come back as
 * strings: "true" or "false" for writes and tree JSON for listings. Each call builds its own
 * TWBusinRule, and the Bp field is the only shared state.
 */
using System;

using System.Collections.Generic;
using System.Linq;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Converters;
using BusinessRule;
using DBComTables;
using DBComTables.Sys;
using DBComTables.Charges;
using System.Data;
using DapperExtensions;
using System.Data.SqlClient;
using System.Data.OleDb;

namespace Libraries
{
    /// <summary>
    /// 基础数据知识库类型代码设置类
    /// </summary>
    public class KnowledgeTypeManage : PubInfo
    {
        /// <summary>
        /// Supplies the LoginSQLConnStr passed to every TWBusinRule created here.
        /// </summary>
        BasePage Bp = new BasePage();
        public override string Operate(string OpType, DataTable Data)
        {
            string result = "";
            EasyUiTree myTree = new EasyUiTree();
            DataSet ds = new DataSet();
            // Data must hold at least one row, otherwise indexing Rows[0] throws before any
            // operation runs.
            DataRow dr = Data.Rows[0];
            StringBuilder sql = new StringBuilder();


            TbSysKnowledgeType Model = new TbSysKnowledgeType();
            // Mapping runs before the switch, so it happens for every OpType, even those that read
            // the row again themselves.
            Model = BaseModel<TbSysKnowledgeType>.ToModel(dr);
            // Matching is case-sensitive ("add" but "Del"), and an unmatched OpType returns the
            // empty string.
            switch (OpType)
            {
                case "add":                    
                        // Any exception from the insert is swallowed and reported as "false",
                        // unlike Del, List and Save, which let exceptions propagate.
                        try
                        {
                            new TWBusinRule(Bp.LoginSQLConnStr).Sys_KnowledgeType_Base_Insert(ref Model);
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
                        new TWBusinRule(Bp.LoginSQLConnStr).Sys_KnowledgeType_Base_Update(ref Model);
                        result = "true";
                    }
                    catch
                    {
                        result = "false";
                    }
                    break;
                case "Del":
                    result = Del(Data);                    
                    break;
                case "List":
                    result = List(Data);                    
                    break;
                case "Save":
                    result = Save(Data);                    
                    break;
            }
            return result;
        }

        /// <summary>
        /// 删除知识库类型
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Del(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string CommInfoID = dr["KnowTypeCode"].ToString();
            // An empty code returns "false" without calling delete.
            if (CommInfoID == "") return "false";

            new TWBusinRule(Bp.LoginSQLConnStr).Sys_KnowledgeType_Base_Delete(CommInfoID);

            return "true";
        }
        /// <summary>
        /// 列表
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string List(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            TbSysKnowledgeType Model = new TbSysKnowledgeType();
            // The filter is added only when the column exists and is non-empty, so a missing
            // TypeCode lists every type.
            if (dr.Table.Columns.Contains("TypeCode") && dr["TypeCode"].ToString() != "")
            {
                Model.SQLEx = " And isnull(TypeCode,0) = " + AppGlobal.ChkNum(dr["TypeCode"].ToString()) + "";
            }
            DataTable result = new TWBusinRule(Bp.LoginSQLConnStr).Sys_KnowledgeType_Base_ListFilter(ref Model);
            EasyUiTree myTree = new EasyUiTree();
            // Builds the tree keyed by KnowTypeCode, labelled by KnowTypeName and nested under
            // PrentKnowTypeCode.
            string treeJson = myTree.GetTreeJsonByTable(result, "KnowTypeCode", "KnowTypeName", "PrentKnowTypeCode", "", "KnowTypeCode,KnowTypeName,PrentKnowTypeCode,OrganCode,CommID");
            return treeJson;
        }
        /// <summary>
        /// 保存资料
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Save(DataTable Data)
        {
            DataRow dr = Data.Rows[0];

            TbSysKnowledgeType Model = new TbSysKnowledgeType();
            Model = BaseModel<TbSysKnowledgeType>.ToModel(dr);
            // Only the exact value "edit" updates; any other value inserts, and a missing OpType
            // column throws.
            if (dr["OpType"].ToString() == "edit")
            {
                new TWBusinRule(Bp.LoginSQLConnStr).Sys_KnowledgeType_Base_Update(ref Model);
            }
            else
            {
                new TWBusinRule(Bp.LoginSQLConnStr).Sys_KnowledgeType_Base_Insert(ref Model);
            }
            // Returns "true" whenever the insert or update call returns without throwing.
            return "true";
        }
        
    }
}
