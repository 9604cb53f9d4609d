/*
 * Serves the estate cognizance screen for rooms and parking spaces. SaveAll turns the posted row
 * into a WHERE fragment plus flags and passes them to HSPR_EstateCognizance_SaveAllRecords.
 * getRoomList and getParkList build similar fragments and return a paged grid from a filter view.
 * Each filter is applied only when its column exists and, for most, its value is non-empty.
 * SaveAll answers "true" or "false", and an unknown OpType returns an empty string.
 */
using System;
using System.Data;
using System.Text;
using HM.Model;
using Common;
using HM.DBUtility;
using Newtonsoft.Json;
using System.Net.Mail;
using System.Net.Mime;
namespace Libraries
{
    public class EstateCognizance : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string jsonstr = "";
            EasyUiTree eut = new EasyUiTree();
            DataSet ds = new DataSet();
            string viewname;
            DataRow dr = Data.Rows[0];
            StringBuilder sqlwhere = new StringBuilder();
            int record = 0;//影响的记录条数  
            int count = 0;
            string RegionSNum = "";
            string RoomSign = "";
            string RoomState = "";
            switch (OpType)
            {
                case "SaveAll":
                    try
                    {
                        string Flag = "";
                        string IdList = "";
                        string StrOpType = "";
                        // Creator always comes from the login name, never from the posted row.
                        string Creator = Bp.LoginUserName;
                        string CognizanceDate = "";
                        int StrCommID = 0;
                        string  StrRecordState = "";
                        if (Data.Columns.Contains("Flag") && dr["Flag"].ToString() != "")
                        {
                            Flag = dr["Flag"].ToString();
                        }
                        if (Data.Columns.Contains("IdList") && dr["IdList"].ToString() != "")
                        {
                            IdList = dr["IdList"].ToString();
                        }
                        if (Data.Columns.Contains("OpType") && dr["OpType"].ToString() != "")
                        {
                            StrOpType = dr["OpType"].ToString();
                        }
                        if (Data.Columns.Contains("CognizanceDate") && dr["CognizanceDate"].ToString() != "")
                        {
                            CognizanceDate = dr["CognizanceDate"].ToString();
                        }
                        if (Data.Columns.Contains("RecordState") && dr["RecordState"].ToString() != "")
                        {
                            StrRecordState = dr["RecordState"].ToString();
                        }
                        // CommIds feeds both the text filter and StrCommID. A non-integer value
                        // makes int.Parse throw, which the catch below turns into "false".
                        if (Data.Columns.Contains("CommIds") && dr["CommIds"].ToString() != "")
                        {
                            sqlwhere.Append(" And CommID = '" + AppGlobal.ChkStr(dr["CommIds"].ToString().Trim()) + "'");
                            StrCommID = int.Parse(dr["CommIds"].ToString().Trim());
                        }
                        // Cognizance "是" keeps records that have a CognizanceDate and "否" keeps
                        // those without one. Any other value, empty included, adds no condition.
                        if (Data.Columns.Contains("Cognizance"))
                        {
                            if (dr["Cognizance"].ToString() == "是")
                            {
                                sqlwhere.Append(" And CognizanceDate is not null");
                            }
                            else if (dr["Cognizance"].ToString() == "否")
                            {
                                sqlwhere.Append(" And CognizanceDate is null");
                            }
                        }
                        // Room filters are added only when Flag is "0" and no IdList was sent.
                        // Otherwise the fragment holds just the community and Cognizance
                        // conditions, and Flag and IdList reach the business rule as separate
                        // arguments.
                        if (Flag == "0" && IdList == "")
                        {
                            if (Data.Columns.Contains("RegionSNum") && dr["RegionSNum"].ToString() != "")
                            {
                                sqlwhere.Append(" And RegionSNum like '%" + AppGlobal.ChkStr(dr["RegionSNum"].ToString().Trim()) + "%'");
                            }
                            if (Data.Columns.Contains("RoomSign") && dr["RoomSign"].ToString() != "")
                            {
                                sqlwhere.Append(" And RoomSign like '%" + AppGlobal.ChkStr(dr["RoomSign"].ToString().Trim()) + "%'");
                            }
                            // RoomState "0" is treated like an empty value and adds no filter.
                            if (Data.Columns.Contains("RoomState") && dr["RoomState"].ToString() != "0" && dr["RoomState"].ToString() != "")
                            {
                                sqlwhere.Append(" And RoomState = '" + AppGlobal.ChkStr(dr["RoomState"].ToString()) + "' ");
                            }
                        }
                        // StrCommID stays 0 when CommIds is absent or empty.
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_EstateCognizance_SaveAllRecords(sqlwhere.ToString(), StrOpType, Flag, IdList, Creator, CognizanceDate, StrCommID, StrRecordState);
                        jsonstr = "true";
                    }
                    catch (Exception e)
                    {
                        // Every exception, whether from parsing or the database, is reduced to
                        // "false" with no detail.
                        jsonstr = "false";
                    }
                    break;
                case "getRoomList":
                    // The same room and Cognizance filters as SaveAll apply here, always, without
                    // any Flag or IdList check.
                    if (Data.Columns.Contains("CommIds") && dr["CommIds"].ToString() != "")
                    {
                        sqlwhere.Append(" And CommID = '" + AppGlobal.ChkStr(dr["CommIds"].ToString().Trim()) + "'");
                    }
                    if (Data.Columns.Contains("RegionSNum") && dr["RegionSNum"].ToString() != "")
                    {
                        sqlwhere.Append(" And RegionSNum like '%" + AppGlobal.ChkStr(dr["RegionSNum"].ToString().Trim()) + "%'");
                    }
                    if (Data.Columns.Contains("RoomSign") && dr["RoomSign"].ToString() != "")
                    {
                        sqlwhere.Append(" And RoomSign like '%" + AppGlobal.ChkStr(dr["RoomSign"].ToString().Trim()) + "%'");
                    }
                    if (Data.Columns.Contains("RoomState") && dr["RoomState"].ToString() != "0" && dr["RoomState"].ToString() != "")
                    {
                        sqlwhere.Append(" And RoomState = '" + AppGlobal.ChkStr(dr["RoomState"].ToString()) + "' ");
                    }
                    if (Data.Columns.Contains("Cognizance"))
                    {
                        if (dr["Cognizance"].ToString() == "是")
                        {
                            sqlwhere.Append(" And CognizanceDate is not null");
                        }
                        else if (dr["Cognizance"].ToString() == "否")
                        {
                            sqlwhere.Append(" And CognizanceDate is null");
                        }
                    }
                    viewname = "view_HSPR_EstateCognizance_RoomFilter";
                    // page and rows must be present and convertible to Int32. This branch has no
                    // try/catch, so a conversion or query exception leaves Operate. RoomID is
                    // passed in both name positions of the call.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out record, out count, sqlwhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "RoomID", 0, viewname, "RoomID");
                    jsonstr = JSONHelper.ToEasyUiGrid(ds);
                    break;
                case "getParkList":
                    if (Data.Columns.Contains("CommIds") && dr["CommIds"].ToString() != "")
                    {
                        sqlwhere.Append(" And CommID = '" + AppGlobal.ChkStr(dr["CommIds"].ToString().Trim()) + "'");
                    }
                    // ParkCategory "全部" counts as no filter. The column is wrapped in
                    // ISNULL(ParkCategory,0), so a NULL category matches the value "0".
                    if (Data.Columns.Contains("ParkCategory") && dr["ParkCategory"].ToString() != "" && dr["ParkCategory"].ToString() != "全部")
                    {
                        sqlwhere.Append(" And  isnull(ParkCategory,0) ='" + AppGlobal.ChkStr(dr["ParkCategory"].ToString().Trim()) + "'");
                    }
                    if (Data.Columns.Contains("CarparkName") && dr["CarparkName"].ToString() != "")
                    {
                        // CarparkName must match exactly, while ParkName below is a substring
                        // match.
                        sqlwhere.Append(" and CarparkName='" + AppGlobal.ChkStr(dr["CarparkName"].ToString()) + "'");
                    }
                    if (Data.Columns.Contains("ParkName") && dr["ParkName"].ToString() != "")
                    {
                        // ParkName goes through AppGlobal.ToWildcard and then has its single
                        // quotes doubled, instead of the AppGlobal.ChkStr used for the other
                        // fields.
                        sqlwhere.Append(" and ParkName like '%" + AppGlobal.ToWildcard(dr["ParkName"].ToString()).Replace("'", "''") + "%'");
                    }
                    if (Data.Columns.Contains("Cognizance"))
                    {
                        if (dr["Cognizance"].ToString() == "是")
                        {
                            sqlwhere.Append(" And CognizanceDate is not null");
                        }
                        else if (dr["Cognizance"].ToString() == "否")
                        {
                            sqlwhere.Append(" And CognizanceDate is null");
                        }
                    }
                    viewname = "view_HSPR_EstateCognizance_ParkFilter";
                    // Follows the same paging contract as the room list, with ParkID in both name
                    // positions.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out record, out count, sqlwhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "ParkID", 0, viewname, "ParkID");
                    jsonstr = JSONHelper.ToEasyUiGrid(ds);
                    break;
            }

            return jsonstr;
        }
    }
}
