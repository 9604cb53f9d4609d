/*
 * Manages duty arrangement records for the login community. Operate reads optional fields from the
 * first request row, then inserts, updates or deletes records through TWBusinRule, or builds a
 * paged search returned as EasyUi grid JSON. Start and end times are built by joining the hour and
 * minute fields with a colon. TypeID is a comma-separated list. Insert writes one record per type,
 * and search matches any of the listed types.
 */
using System;
using System.Data;
using System.Linq;
using System.Web;
using HM.DBUtility;
using DBComTables;
using DBComTables.HSPR;
using BusinessRule;
using Common;

namespace Libraries
{
    public class WatchArrangement : PubInfo
    {
        /// <summary>
        /// 业务操作统一入口 Operate
        /// </summary>
        /// <param name="OpType">业务操作标识</param>
        /// <param name="Data">业务操作所需数据</param>
        /// <returns>业务操作结果返回</returns>
        public override string Operate(string OpType, DataTable Data)
        {
            string resultInfo = "";
            EasyUiTree tree = new EasyUiTree();
            DataSet ds = new DataSet();
            // An empty request table throws here, outside any try block.
            DataRow dr = Data.Rows[0];
            string WatchID = "";
            string TypeID = "";
            string TypeName = "";
            string WatchSNum = "";
            string WatchMemo = "";

            string WatchDate = "";//值班日期
            string Hour1 = "";//时
            string Hour2 = "";//时
            string Minute1 = "";//分
            string Minute2 = "";//分
            if (Data.Columns.Contains("WatchID"))
            {
                WatchID = dr["WatchID"].ToString();
            }
            if (Data.Columns.Contains("TypeID"))
            {
                TypeID = dr["TypeID"].ToString();
            }
            if (Data.Columns.Contains("TypeName"))
            {
                TypeName = dr["TypeName"].ToString();
            }
            if (Data.Columns.Contains("WatchSNum"))
            {
                WatchSNum = dr["WatchSNum"].ToString();
            }
            if (Data.Columns.Contains("WatchMemo"))
            {
                WatchMemo = dr["WatchMemo"].ToString();
            }
            if (Data.Columns.Contains("WatchDate"))
            {
                WatchDate = dr["WatchDate"].ToString();
            }
            if (Data.Columns.Contains("Hour1"))
            {
                Hour1 = dr["Hour1"].ToString();
            }
            if (Data.Columns.Contains("Hour2"))
            {
                Hour2 = dr["Hour2"].ToString();
            }
            if (Data.Columns.Contains("Minute1"))
            {
                Minute1 = dr["Minute1"].ToString();
            }
            if (Data.Columns.Contains("Minute2"))
            {
                Minute2 = dr["Minute2"].ToString();
            }

            switch (OpType)
            {
                case "Insert":
                    #region Insert
                    try
                    {
                        // One record is inserted per type id, each with the same date, times,
                        // WatchID and memo. For example, "3,5" inserts two records. An empty
                        // TypeID inserts nothing, yet the branch still returns "true".
                        string[] TypeAry = TypeID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string tpType in TypeAry)
                        {
                            TbHSPRWatchArrangements obj = new TbHSPRWatchArrangements();
                            obj.WatchID = AppGlobal.StrToLong(WatchID);
                            obj.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                            obj.TypeID = AppGlobal.StrToLong(tpType);
                            obj.WatchDate = WatchDate;
                            // The values are not padded or checked. Hour1 "8" and Minute1 "30"
                            // give "8:30", and two missing fields give ":".
                            obj.WatchStartTime = Hour1 + ":" + Minute1;
                            obj.WatchEndTime = Hour2 + ":" + Minute2;
                            obj.WatchSNum = AppGlobal.StrToInt(WatchSNum);
                            obj.WatchMemo = WatchMemo;
                            new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_WatchArrangements_Insert(ref obj);
                        }
                        resultInfo = "true";

                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    #endregion
                    break;
                case "update":
                    #region Update
                    try
                    {
                        TbHSPRWatchArrangements obj = new TbHSPRWatchArrangements();
                        obj.WatchID = AppGlobal.StrToLong(WatchID);
                        obj.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                        // Unlike Insert, update passes the whole TypeID string through StrToLong
                        // as a single value.
                        obj.TypeID = AppGlobal.StrToLong(TypeID);
                        obj.WatchDate = WatchDate;
                        obj.WatchStartTime = Hour1 + ":" + Minute1;
                        obj.WatchEndTime = Hour2 + ":" + Minute2;
                        obj.WatchSNum = AppGlobal.StrToInt(WatchSNum);
                        obj.WatchMemo = WatchMemo;
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_WatchArrangements_Update(ref obj);
                        resultInfo = "true";

                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    #endregion
                    break;
                case "delete":
                    #region Delete
                    try
                    {
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_WatchArrangements_Delete(AppGlobal.StrToLong(WatchID));
                        resultInfo = "true";
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    #endregion
                    break;
                case "search":
                    #region search
                    string condition = "  and IsDelete = 0 And CommID = " + Bp.LoginCommID + " ";
                    if (TypeID.ToString().Trim() != "")
                    {
                        string[] typeArray = TypeID.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        if (typeArray.Length > 0)
                        {
                            // The leading "1 <> 1" is always false, so every type can be appended
                            // uniformly with OR. For example, "3,5" gives " AND ( 1 <> 1 OR TypeID
                            // = 3 OR TypeID = 5 )".
                            condition += " AND ( 1 <> 1 ";
                            foreach (string type in typeArray)
                            {
                                condition = condition + "OR TypeID = " + AppGlobal.StrToLong(type) + " ";
                            }
                            condition += ")";
                        }

                    }
                    if (WatchDate.ToString().Trim() != "")
                    {
                        // The date filter is open-ended: every arrangement on or after WatchDate
                        // matches.
                        condition = condition + " and WatchDate >= '" + WatchDate.Replace("'", "''") + "' ";
                    }

                    int pCount = 0, rCount = 0;
                    // page and rows must be present and numeric. Results are ordered by WatchID.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pCount, out rCount, condition.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "WatchID", 0, "view_HSPR_WatchArrangements_Filter", "WatchID");
                    resultInfo = JSONHelper.ToEasyUiGrid(ds);

                    #endregion
                    break;
            }
            return resultInfo;
        }
    }
}
