/*
 * Maintains reside type definitions in Tb_HSPR_PropertyResideType, keyed by the integer
 * ResideType. Operate routes List to a paged query filtered by ResideName, Save to an update when
 * OpType is "edit" and an insert otherwise, and Del to a delete by ResideType. List returns EasyUI
 * grid JSON, and Save and Del return "true" once their TWBusinRule call returns.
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
using DBComTables.CommittedCharges;
using DBComTables.Charges;

namespace Libraries
{
    public class PropertyResideType : PubInfo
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
            // ResideType is converted with StrToInt, so the key is passed as an integer, and the
            // method reports "true" whenever the delete returns.
            twb.HSPR_PropertyResideType_Base_Delete(AppGlobal.StrToInt(dr["ResideType"].ToString()));

            return "true";
        }
        private string List(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string sqlRight = "  and 1=1";
            string[,] searchFormInfo = { { "ResideName", "string" } };

            sqlRight = sqlRight + BaseFun.ConvertSearchSql(dr, searchFormInfo);

            int bpc, totalCount;
            // The table is paged directly, with ResideType passed both before the flag of 0 and as
            // the final argument.
            DataSet gdt = BaseGetData.GetList(Bp.LoginSQLConnStr, out bpc, out totalCount, sqlRight.ToString(), Convert.ToInt32(dr["page"]),
                Convert.ToInt32(dr["rows"].ToString()), "ResideType", 0,
                "Tb_HSPR_PropertyResideType", "ResideType");

            string Rerinfo = JSONHelper.ToEasyUiGrid(gdt);
            return Rerinfo;
        }
        private string Save(DataTable Data)
        {

            DataRow dr = Data.Rows[0];
            TbHSPRPropertyResideType ol = new TbHSPRPropertyResideType();
            // The request row is mapped wholesale onto the model, so for an update it must carry
            // the ResideType being changed.
            ol = BaseModel<TbHSPRPropertyResideType>.ToModel(dr);
            // Only an OpType of exactly "edit" updates; any other value, including an empty one,
            // inserts.
            if (dr["OpType"].ToString() == "edit")
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_PropertyResideType_Base_Update(ref ol);
            }
            else
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_PropertyResideType_Base_Insert(ref ol);
            }
            return "true";
        }
        public PropertyResideType()
        { }
    }
}
