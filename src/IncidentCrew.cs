/*
 * Maintains repair crew members for the login community. Operate copies optional request columns
 * into a crew record and, depending on OpType, inserts or updates it, deletes it after checking it
 * belongs to the community, or returns a paged, filtered crew list as EasyUI grid JSON. Write
 * branches report "true" or "false".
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
    ///(报修)抢修人员设置
    ///<summary>
    class IncidentCrew : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string res = "";
            EasyUiTree etree = new EasyUiTree();
            DataSet ds = new DataSet();
            // Reading Data.Rows[0] throws on an empty table, and nothing catches that exception.
            DataRow dr = Data.Rows[0];
            string CrewID = "";
            string TypeID = "";
            string CrewSNum = "";
            string Departments = "";
            string CrewName = "";
            string CrewPhone = "";
            string CrewMemo = "";
            if (Data.Columns.Contains("TypeID"))
            {
                TypeID = dr["TypeID"].ToString();
            }
            if (Data.Columns.Contains("CrewID"))
            {
                CrewID = dr["CrewID"].ToString();
            }
            if (Data.Columns.Contains("CrewSNum"))
            {
                CrewSNum = dr["CrewSNum"].ToString();
            }
            if (Data.Columns.Contains("Departments"))
            {
                Departments = dr["Departments"].ToString();
            }
            if (Data.Columns.Contains("CrewName"))
            {
                CrewName = dr["CrewName"].ToString();
            }
            if (Data.Columns.Contains("CrewPhone"))
            {
                CrewPhone = dr["CrewPhone"].ToString();
            }
            if (Data.Columns.Contains("CrewMemo"))
            {
                CrewMemo = dr["CrewMemo"].ToString();
            }
            // The record is built before the switch for every OpType. Its CommID always comes from
            // the login session, not from the request.
            DBComTables.HSPR.TbHSPRIncidentCrew tb = new DBComTables.HSPR.TbHSPRIncidentCrew();
            tb.CrewID = AppGlobal.StrToLong(CrewID);
            tb.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            tb.CrewSNum = CrewSNum;
            tb.TypeID = AppGlobal.StrToLong(TypeID);
            tb.Departments = Departments;
            tb.CrewName = CrewName;
            tb.CrewPhone = CrewPhone;
            tb.CrewMemo = CrewMemo;
            switch (OpType)
            {
                case "add":
                    try
                    {
                        // Any exception from the business rule becomes "false", and no error
                        // detail is returned.
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentCrew_Insert(ref tb);
                        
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
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentCrew_Update(ref tb);
                       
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
                        // Delete only a crew member that belongs to the login community.
                        int delRecord = 0;
                        int delPage = 0;
                        // The lookup is filtered by the login CommID and CrewID and asks for one
                        // row sorted on CrewID. The delete goes ahead only if delRecord comes back
                        // greater than zero; otherwise the result is "false" and nothing is
                        // removed.
                        BaseGetData.GetList(Bp.LoginSQLConnStr, out delPage, out delRecord, " And CommID = " + Bp.LoginCommID + " and CrewID = " + AppGlobal.StrToLong(CrewID), 1, 1, "CrewID", 0, "Tb_HSPR_IncidentCrew", "CrewID");
                        if (delRecord > 0)
                        {
                            // The delete call receives only CrewID, so the lookup above is the
                            // only step that ties it to the community.
                            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentCrew_Delete(AppGlobal.StrToLong(CrewID));

                            res = "true";
                        }
                        else
                        {
                            res = "false";
                        }
                    }
                    catch
                    {
                        res = "false";
                    }
                    break;
                case "search":
                    // The search shows only rows that are not flagged deleted and that belong to
                    // the login community.
                    string strWhere = "  and IsDelete = 0 And CommID = " + Bp.LoginCommID;
                    if (Departments.ToString().Trim() != "")
                    {
                        // Both filters are contains matches with single quotes doubled, so
                        // "O'Neil" becomes like '%O''Neil%'.
                        strWhere = strWhere + " and Departments like '%" + Departments.Replace("'", "''") + "%' ";
                    }
                    if (CrewName.ToString().Trim() != "")
                    {
                        strWhere = strWhere + " and CrewName like '%" + CrewName.Replace("'", "''") + "%' ";
                    }
                    
                    int totalRecord = 0;
                    int totalPage = 0;
                    // The search branch has no catch, so a missing or non-numeric page or rows
                    // value throws out of Operate.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalRecord, out totalPage, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "CrewID", 0, "Tb_HSPR_IncidentCrew", "CrewID");
                    res = JSONHelper.ToEasyUiGrid(ds);
                    break;
            }

            // An OpType that matches no case returns the empty string.
            return res;
        }

    }
}
