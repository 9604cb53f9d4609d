/*
 * Maintains repair crew types for the login community. Operate fills a crew type record from
 * optional request columns and, depending on OpType, inserts or updates it, deletes it once the
 * type is found under the login community, or returns every matching type as EasyUI JSON. Add,
 * update and delete report "true" or "false".
 */
using System;
using System.Linq;
using System.Web;
using HM.DBUtility;
using Common;
using System.Data;
using System.Data.SqlClient;
using System.Web.SessionState;
using System.DirectoryServices;
using BaseInfo;
using DBComTables;
using Model;
using DBComTables.HSPR;

namespace Libraries
{
    ///<summary>
    ///(报修)抢修类型设置
    ///<summary>
    class IncidentCrewType : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string res = "";
            EasyUiTree etree = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            string TypeID = "";
            string CrewType = "";
            string CrewMemo = "";
            if (Data.Columns.Contains("TypeID"))
            {
                TypeID = dr["TypeID"].ToString();
            }
            if (Data.Columns.Contains("CrewType"))
            {
                CrewType = dr["CrewType"].ToString();
            }
            if (Data.Columns.Contains("CrewMemo"))
            {
                CrewMemo = dr["CrewMemo"].ToString();
            }
            // CommID always comes from the login session, so the ownership check and the search
            // both use the current community.
            DBComTables.HSPR.TbHSPRIncidentCrewType tb = new DBComTables.HSPR.TbHSPRIncidentCrewType();
            tb.TypeID = AppGlobal.StrToLong(TypeID);
            tb.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            tb.CrewType = CrewType;
            tb.CrewMemo = CrewMemo;
            switch (OpType)
            {
                case "add":
                    try
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentCrewType_Insert(ref tb);
                       
                        res = "true";
                    }
                    catch
                    {
                        res = "false";
                    }
                    break;
                case "update":
                    try
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentCrewType_Update(ref tb);
                       
                        res = "true";
                    }
                    catch
                    {
                        res = "false";
                    }
                    break;
                case "delete":
                    try
                    {
                        // Delete uses only TypeID, so the type is first confirmed to belong to the login community.
                        tb.SQLEx = " and TypeID = " + tb.TypeID + " And CommID = " + tb.CommID;
                        // The same record is reused as the filter carrier, with SQLEx holding the
                        // condition. A null table or one with no rows stops the delete.
                        DataTable dtOwn = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentCrewType_Filter(ref tb);
                        if (dtOwn == null || dtOwn.Rows.Count == 0)
                        {
                            res = "false";
                            // This break leaves the switch from inside the try, so the delete
                            // below is skipped and "false" is kept.
                            break;
                        }
                        // The delete call receives only TypeID, so it relies on the ownership
                        // check above.
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentCrewType_Delete(AppGlobal.StrToLong(TypeID));

                        res = "true";
                    }
                    catch
                    {
                        res = "false";
                    }
                    break;
                case "search":
                    // Search is not paged: page and rows are never read, and every matching type
                    // is returned.
                    string strWhere = "  and IsDelete = 0 And CommID = " + Bp.LoginCommID;
                    if (CrewType.ToString().Trim() != "")
                    {
                        // This is a contains match with single quotes doubled.
                        strWhere = strWhere + " and CrewType like '%" + CrewType.Replace("'", "''") + "%' ";
                    }
                    // Assigning SQLEx replaces any condition the record held, so only this filter
                    // applies.
                    tb.SQLEx = strWhere;
                    DataTable dt = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentCrewType_Filter(ref tb);
                    // DataTableToEasyUiJson serialises the whole filtered table, unlike the grid
                    // output used in the other files.
                    res = JSONHelper.DataTableToEasyUiJson(dt);
                    break;
            }

            // An OpType that matches no case returns the empty string.
            return res;
        }

    }
}
