/*
 * Manages contract types in Tb_HSPR_ContractType. List returns a page of non-deleted rows,
 * optionally filtered by ContTypeName. Save inserts or updates a record built from the request
 * row, and Del deletes by ContTypeCode. Each reads the first row of the incoming table and the
 * connection string from its own BasePage. Unknown operation codes return an empty string.
 */
using DBComTables.Cost;
using HM.BLL;

using HM.DBUtility;
using HM.Model;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using DBUtility;
using Libraries;
namespace Libraries
{
    public class CorpContractManage : PubInfo
    {
        /// <summary>
        /// The connection string and LoginCommID come from this BasePage, which each instance
        /// creates for itself.
        /// </summary>
        BasePage Bp = new BasePage();

        public override string Operate(string OpType, DataTable Data)
        {
            string result = "";
            EasyUiTree eut = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            StringBuilder strwhere = new StringBuilder();
            switch (OpType)
            {
                case "List":
                    result = List(Data);
                    break;
                case "Save":
                    result = Save(Data);
                    break;
                case "Del":
                    result = Del(Data);
                    break;
            }

            return result;
        }

        /// <summary>
        /// Del returns "true" once the delete call returns. Operate has no catch, so exceptions
        /// reach the caller.
        /// </summary>
        private string Del(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_ContractType_Base_Delete(dr["ContTypeCode"].ToString());
            return "true";
        }

        private string List(DataTable Data)
        {

            DataRow dr = Data.Rows[0];
            string strWher = " AND IsDelete =0";
            // Each pair names a request column and a type string for ConvertSearchSql; only
            // ContTypeName is given here.
            string[,] arry = { { "ContTypeName", "string" } };
            strWher += BaseFun.ConvertSearchSql(dr, arry);
            int recordCount, pageCount;
            // The query pages through Tb_HSPR_ContractType using ContTypeCode for sorting and as
            // the key. The page and rows values must parse as integers.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out recordCount, out pageCount,
                                                    strWher.ToString(),
                                                    Convert.ToInt32(dr["page"]),
                                                    Convert.ToInt32(dr["rows"].ToString()),
                                                    "ContTypeCode", 0,
                                                    "Tb_HSPR_ContractType",
                                                    "ContTypeCode");
            string dsstr = JSONHelper.ToEasyUiGrid(ds);
            return dsstr;
        }
        //保存
        private string Save(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            DBComTables.HSPR.TbHSPRContractType mdl = new DBComTables.HSPR.TbHSPRContractType();
            // ToModel replaces the object created just above. CommID, IsDelete and IsProcess are
            // then set from the session and zeros, whatever the request sent.
            mdl = BaseModel<DBComTables.HSPR.TbHSPRContractType>.ToModel(dr);
            mdl.CommID = AppGlobal.StrToInt(Bp.LoginCommID.ToString());
            mdl.IsDelete = 0;
            mdl.IsProcess = 0;
            // Only an OpType of "edit" updates. Any other value, including empty, inserts, and the
            // row must have an OpType column.
            if (dr["OpType"].ToString() == "edit")
            {
                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_ContractType_Base_Update(ref mdl);
            }
            else
            {
                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_ContractType_Base_Insert(ref mdl);
            }
            return "true";

        }
    }
}
