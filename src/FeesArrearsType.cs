/*
 * Maintains arrears type records in Tb_HSPR_FeesArrearsType. Operate sends List to a paged query
 * filtered by name, Save to an insert or update of a model built from the request row, and Del to
 * a delete by ArrearsTypeCode. List returns EasyUI grid JSON, and Save and Del return "true" once
 * their TWBusinRule call returns.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ELBELIA.DBUtility;
using System.Data;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Data.SqlClient;
using System.Web;
using System.Web.Services;
using System.Web.SessionState;
using System.Web.SessionState;
using Libraries;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using BusinessRule;
using System.Data.SqlClient;
using System.Data.Common;
using Dapper;
using DapperExtensions;
using DBComTables.Customer;
using DBComTables.Charges;

namespace Libraries
{
    public class FeesArrearsType : PubInfo
    {

        /// <summary>
        /// 操作
        /// </summary>
        /// <param name="OpType"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        private BasePage Bp = new BasePage();
        public override string Operate(string OpType, DataTable Data)
        {
            string rereinfo = "";
            EasyUiTree euUiTree = new EasyUiTree();
            DataSet ds = new DataSet();
            // An empty table throws here before dispatch; an unknown OpType returns the empty
            // string.
            DataRow dr = Data.Rows[0];
            System.Text.StringBuilder sbSql = new System.Text.StringBuilder();
            switch (OpType)
            {
                case "List":
                    rereinfo = List(Data);
                    break;
                case "Save":
                    rereinfo = Save(Data);
                    break;
                case "Del":
                    rereinfo = Del(Data);
                    break;
            }
            return rereinfo;
        }
        private string Del(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            TWBusinRule twb = new TWBusinRule(Bp.LoginSQLConnStr);
            twb.HSPR_FeesArrearsType_Base_Delete(dr["ArrearsTypeCode"].ToString());

            return "true";
        }
        private string List(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            // No fixed condition is added, so only an ArrearsTypeName filter narrows the rows
            // returned.
            string sqlRight = "";
            string[,] searchFormInfo = { { "ArrearsTypeName", "string" } };

            sqlRight = sqlRight + BaseFun.ConvertSearchSql(dr, searchFormInfo);

            int bpc, totalCount;
            // The table itself is paged, with ArrearsTypeCode passed both before the flag of 0 and
            // as the final argument.
            DataSet gdt = BaseGetData.GetList(Bp.LoginSQLConnStr, out bpc, out totalCount, sqlRight.ToString(), Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "ArrearsTypeCode", 0,
                "Tb_HSPR_FeesArrearsType", "ArrearsTypeCode");

            string Rerinfo = JSONHelper.ToEasyUiGrid(gdt);
            return Rerinfo;
        }
        private string Save(DataTable Data)
        {

            DataRow dr = Data.Rows[0];
            TbHSPRFeesArrearsType ol = new TbHSPRFeesArrearsType();
            // The whole request row is mapped onto the model, so its columns must carry the
            // record's field values, including ArrearsTypeCode for an update.
            ol = BaseModel<TbHSPRFeesArrearsType>.ToModel(dr);
            // Only an OpType of exactly "edit" updates; any other value, including an empty one,
            // inserts.
            if (dr["OpType"].ToString() == "edit")
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_FeesArrearsType_Base_Update(ref ol);
            }
            else
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_FeesArrearsType_Base_Insert(ref ol);
            }
            return "true";
        }
        public FeesArrearsType()
        { }
    }
}
