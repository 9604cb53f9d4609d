/*
 * Handles incident reply records and the reply-tracking search, using the first row of the request
 * table as input. Operate reads a fixed set of optional fields, then switches on OpType. It can
 * insert, edit, batch-insert or delete replies through TWBusinRule, build a reply summary, return
 * the path of an incident's closing image, or run a paged grid query. Mutating branches return
 * "true" or "false". LoadReplyBaseInfo returns JSON built by JSONHelper. The search builds a raw
 * SQL filter string and passes it to BaseGetData.GetList. The batch branch calls getIncidentByID
 * once per incident to take each reply's CommID from that incident.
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
    public class IncidentReply : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string resultInfo = "";
            EasyUiTree tree = new EasyUiTree();
            DataSet ds = new DataSet();
            // Only the first row is read, so the request table must hold at least one row. An
            // empty table throws here, before any try block.
            DataRow dr = Data.Rows[0];

            string IncidentID = "";
            string IncidentNum = "";
            string TypeID = "";
            string IncidentPlace = "";
            string IncidentMan = "";
            string IncidentMode = "";
            string TouSu = "";
            string DrFees = "";
            string ReplyMemo = "";
            // Each field stays an empty string when its column is absent. The search below treats
            // an empty string as "no filter".
            if (Data.Columns.Contains("IncidentID"))
            {
                IncidentID = dr["IncidentID"].ToString();
            }
            if (Data.Columns.Contains("IncidentNum"))
            {
                // Single quotes are doubled because IncidentNum, IncidentPlace and IncidentMode
                // are later placed inside quoted SQL literals in the search condition.
                IncidentNum = dr["IncidentNum"].ToString().Replace("'", "''");
            }
            if (Data.Columns.Contains("TypeID"))
            {
                TypeID = dr["TypeID"].ToString();
            }
            if (Data.Columns.Contains("IncidentPlace"))
            {
                IncidentPlace = dr["IncidentPlace"].ToString().Replace("'", "''");
            }
            if (Data.Columns.Contains("IncidentMan"))
            {
                IncidentMan =dr["IncidentMan"].ToString();
            }
            if (Data.Columns.Contains("IncidentMode"))
            {
                IncidentMode = dr["IncidentMode"].ToString().Replace("'", "''");
            }
            if (Data.Columns.Contains("TouSu"))
            {
                TouSu =dr["TouSu"].ToString();
            }
            if (Data.Columns.Contains("DrFees"))
            {
                DrFees = dr["DrFees"].ToString();
            }
            if (Data.Columns.Contains("ReplyMemo"))
            {
                ReplyMemo = dr["ReplyMemo"].ToString();
            }
            switch (OpType)
            {
                case "Insert":
                    #region Insert
                    try
                    {
                        // The reply model is built from the whole request row. CommID and IsDelete
                        // are then overwritten, so the login community and an active flag apply
                        // whatever the row carried.
                        TbHSPRIncidentReply obj = BaseModel<TbHSPRIncidentReply>.ToModel(dr);
                        obj.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                        obj.IsDelete = 0;
                        TWBusinRule rule = new TWBusinRule(Bp.LoginSQLConnStr);
                        // The insert returns the new reply's id. The memo is stored by a separate
                        // call keyed on that id, so ReplyMemo is never part of the insert itself.
                        long iid = rule.HSPR_IncidentReply_Insert(ref obj);
                        rule.HSPR_IncidentReply_UpdateMemo(iid, ReplyMemo);
                        resultInfo = "true";
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    break;
                    #endregion
                case "Edit":
                    #region Edit
                    try
                    {
                        TbHSPRIncidentReply obj = BaseModel<TbHSPRIncidentReply>.ToModel(dr);
                        obj.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                        obj.IsDelete = 0;
                        TWBusinRule rule = new TWBusinRule(Bp.LoginSQLConnStr);
                        // Edit runs three calls in order against the same model: the main update,
                        // the result update, and then the memo update keyed on obj.IID. An
                        // exception in any of them makes the branch return "false", and the later
                        // calls do not run.
                        rule.HSPR_IncidentReply_Update(ref obj);
                        rule.HSPR_IncidentReply_ResultUpdate(ref obj);
                        rule.HSPR_IncidentReply_UpdateMemo(obj.IID, ReplyMemo);
                        resultInfo = "true";
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    break;
                    #endregion
                case "batch":
                    #region Batch
                    try
                    {
                        // Incidents is a pipe-separated id list, and empty entries are dropped.
                        // For example, "12|15|" yields two ids, and one reply is inserted for
                        // each.
                        string[] IDAry = dr["Incidents"].ToString().Split(new char[] { '|' }, StringSplitOptions.RemoveEmptyEntries);
                        foreach (string id in IDAry)
                        {
                            TbHSPRIncidentReply obj = new TbHSPRIncidentReply();
                            obj.ReplyType = dr["RepType"].ToString();
                            // CommID comes from each incident's own record, not from the login. If
                            // an id matches no incident, Rows[0] throws, the loop stops at that id
                            // and the branch returns "false".
                            obj.CommID = AppGlobal.StrToInt(getIncidentByID(id).Rows[0]["CommID"].ToString());
                            obj.IncidentID =  AppGlobal.StrToLong(id);
                            obj.ReplyMan = Bp.LoginUserName;
                            // ReplyDate is the server's current local time, formatted as a string
                            // with a 24-hour clock.
                            obj.ReplyDate = System.DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
                            obj.ReplyContent = dr["ReplyContent"].ToString();
                            obj.ServiceQuality = dr["ServiceQuality"].ToString();
                            obj.IsDelete = 0;
                            obj.ReplyWay = dr["ReplyWay"].ToString();
                            // ReplyResult is optional in the batch request and defaults to 0 when
                            // the column is missing.
                            obj.ReplyResult = dr.Table.Columns.Contains("ReplyResult") ? AppGlobal.StrToInt(dr["ReplyResult"].ToString()) : 0;

                            TWBusinRule rule = new TWBusinRule(Bp.LoginSQLConnStr);
                            rule.HSPR_IncidentReply_Insert(ref obj);
                        }
                        resultInfo = "true";
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    break;
                    #endregion
                case "delete":
                    #region Delete
                    try
                    {
                        string tmpIID = string.Empty;
                        // The IID column is optional here. When it is absent, the empty string is
                        // passed to StrToLong.
                        if (Data.Columns.Contains("IID"))
                        {
                            tmpIID = dr["IID"].ToString();
                        }
                        TWBusinRule rule = new TWBusinRule(Bp.LoginSQLConnStr);
                        rule.HSPR_IncidentReply_Delete(AppGlobal.StrToLong(tmpIID));
                        resultInfo = "true";
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    break;
                    #endregion
                case "LoadReplyBaseInfo":
                    {
                        // This reads dr["IncidentID"] directly, not the guarded IncidentID
                        // variable. If the column is missing, this throws, and no try block
                        // catches it.
                        resultInfo = LoadReplyBaseInfo(dr["IncidentID"].ToString());
                    }
                    break;
                case "GetReplyImage":
                    {
                        string condition1 = "";
                        // Only attachments stored under the name "报事关闭图片" for this incident are
                        // looked up.
                        condition1 = "  IncidentID =" + AppGlobal.StrToLong(IncidentID) + " AND AdjunctName='报事关闭图片' ";
                        DataTable dt1 = new TWBusinRule(Bp.LoginSQLConnStr).GetIncidentImage(condition1);
                        if (dt1 != null && dt1.Rows.Count > 0)
                        {
                            string ServerYearMonth = dt1.Rows[0]["AdjunctCode"].ToString();
                            string InParkPicPath1 = dt1.Rows[0]["FilPath"].ToString();
                            string InParkPicWLName1 = dt1.Rows[0]["FileExName"].ToString();
                            // The result is FilPath, then AdjunctCode, then FileExName joined with
                            // nothing between them, taken from the first matching row only.
                            resultInfo = InParkPicPath1 + ServerYearMonth + InParkPicWLName1;
                        }
                        else
                        {
                            resultInfo = "false";
                        }
                        
                    }
                    break;
                case "search":
                    // This is the default filter, used when SearchType is missing or empty. In
                    // that case SearchType stays "1" and the default view is queried, so each
                    // filter below that tests SearchType == "1" ends up twice in one WHERE clause.
                    string condition = "  and IsDelete = 0 and DealState = 1 and IsClose=1  and DrClass=1 ";

                    int TotalPage = 1;
                    string SearchType = "1";
                    string viewname = "view_HSPR_IncidentProcessing_Filter";
                    string KeyColumn = "IncidentID";

                    if (Data.Columns.Contains("SearchType") && !string.IsNullOrEmpty(dr["SearchType"].ToString()))
                    {
                        SearchType = dr["SearchType"].ToString();
                        switch (SearchType)
                        {
                            case "1":
                                //“当前报事处理结果”
                                condition = " AND IsDelete =0 AND CloseTime>=(convert(varchar(10),DATEADD(DAY,-1,GETDATE()),120)+' 00:00:00') AND CloseTime<= (convert(varchar(10), DATEADD(DAY, -1, GETDATE()), 120) + ' 23:59:59') AND ISNULL( ReplyWay ,'') !='继续跟进' UNION ALL SELECT * FROM Tb_HSPR_IncidentAcceptEx WHERE IsDelete =0 AND ReplyWay='继续跟进'";
                                viewname = "Tb_HSPR_IncidentAcceptEx";
                                KeyColumn = "ID";
                                break;
                            case "2":
                                // SearchType "2" selects replied incidents with ReplyResult 0.
                                // Types "3" and "4" select ReplyResult 1, split by the listed
                                // ServiceQuality values. Any other value keeps the default filter
                                // unchanged.
                                condition += "  AND (ReplyDate IS NOT NULL ) AND ReplyResult = 0 ";
                                break;
                            case "3":
                                condition += "  AND (ReplyDate IS NOT NULL ) AND (ReplyResult = 1 AND (ServiceQuality = '非常满意' or  ServiceQuality = '满意' or ServiceQuality = '一般' or ServiceQuality = '无效评价' )) ";
                                break;
                            case "4":
                                condition += "  AND (ReplyDate IS NOT NULL ) AND (ReplyResult = 1 AND  (ServiceQuality = '非常不满意' or ServiceQuality = '不满意' ) ) ";
                                break;
                        }
                    }
                    if (TouSu != "")
                    {
                        // For SearchType "1", each filter is put both in front of the condition
                        // and after it. The front copy lands in the part before UNION ALL, and the
                        // back copy lands in the SELECT after it, so both halves are filtered.
                        if (SearchType == "1")
                        {
                            // int.Parse throws on a non-numeric TouSu. The search branch has no
                            // try block, so the exception leaves Operate.
                            condition = " and IsTouSu =" + int.Parse(TouSu) + condition + " and IsTouSu =" + int.Parse(TouSu) + " ";
                        }
                        else
                        {
                            condition = condition + " and IsTouSu =" +int.Parse(TouSu) + " ";
                        }
                    }
                    if (DrFees != "")
                    {
                        // DrFees "1" keeps rows with a non-zero DueAmount, and "0" keeps rows
                        // where DueAmount is zero or null. Any other non-empty value adds no
                        // filter.
                        if (DrFees == "1")
                        {
                            if (SearchType == "1")
                            {
                                condition = " and isnull(DueAmount,0) <> 0 " + condition + " and isnull(DueAmount,0) <> 0 ";
                            }
                            else
                            {
                                condition += " and isnull(DueAmount,0) <> 0 ";
                            }
                        }
                        if (DrFees == "0")
                        {
                            if (SearchType == "1")
                            {
                                condition = " and isnull(DueAmount,0) = 0 " + condition + " and isnull(DueAmount,0) = 0 ";
                            }
                            else
                            {
                                condition += " and isnull(DueAmount,0) = 0 ";
                            }
                        }
                    }

                    int CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                    // A login CommID that converts to 0 adds no community filter.
                    if (CommID != 0)
                    {
                        if (SearchType == "1")
                        {
                            condition = " And CommID = " + CommID + " " + condition + " And CommID = " + CommID + " ";
                        }
                        else
                        {
                            condition = condition + " And CommID = " + CommID + " ";
                        }
                    }
                    string OrderBy = "CloseTime";

                    if (TypeID != "")
                    {
                        // Quotes are stripped, and each comma-separated code becomes a substring
                        // match, joined with OR. For example, "01,02" gives " TypeCode like '%01%'
                        // OR TypeCode like '%02%'". Blank entries are skipped.
                        string[] typeArray = TypeID.Replace("'", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
                        string tempSQL = "";
                        for (int index = 0; index < typeArray.Length; index++)
                        {
                            if (typeArray[index].Trim() == "")
                                continue;
                            if (tempSQL == "")
                                tempSQL = tempSQL + " TypeCode like '%" + typeArray[index] + "%'";
                            else
                                tempSQL = tempSQL + " OR TypeCode like '%" + typeArray[index] + "%'";
                        }

                        if (tempSQL != "")
                        {
                            if (SearchType == "1")
                            {
                                condition = " and (" + tempSQL + ")" + condition + " and (" + tempSQL + ") ";
                            }
                            else
                            {
                                condition = condition + " and (" + tempSQL + ") ";
                            }
                        }
                    }
                    if (IncidentMode != "")
                    {
                        if (SearchType == "1")
                        {
                            condition = " and IncidentMode ='" + IncidentMode + "' " + condition + " and IncidentMode ='" + IncidentMode + "' ";
                        }
                        else
                        {
                            condition = condition + " and IncidentMode ='" + IncidentMode + "' ";
                        }
                    }
                    if (IncidentPlace != "")
                    {
                        if (SearchType == "1")
                        {
                            condition = " and IncidentPlace = '" + IncidentPlace + "' " + condition + " and IncidentPlace = '" + IncidentPlace + "' ";
                        }
                        else
                        {
                            condition = condition + " and IncidentPlace = '" + IncidentPlace + "' ";
                        }
                    }
                    if (IncidentNum != "")
                    {
                        if (SearchType == "1")
                        {
                            condition = " and IncidentNum  like '" + IncidentNum + "%' " + condition + " and IncidentNum  like '" + IncidentNum + "%' ";
                        }
                        else
                        {
                            condition = condition + " and IncidentNum  like '" + IncidentNum + "%' ";
                        }
                    }
                    int pCount = 0, rCount = 0;
                    // The page and rows request columns are required here. A missing column or a
                    // non-numeric value throws outside any try block. Results are ordered by
                    // CloseTime.
                    ds =BaseGetData.GetList(Bp.LoginSQLConnStr, out pCount, out rCount, condition.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), OrderBy, TotalPage, viewname, KeyColumn);
                    resultInfo = JSONHelper.ToEasyUiGrid(ds);
                    break;

            }
            return resultInfo;
        }
        private DataTable getIncidentByID(string IncidentID)
        {
            // Fetches a single-row page from Tb_HSPR_IncidentAccept filtered by IncidentID. The
            // batch insert uses it to read the incident's CommID.
            int pCount = 0, rCount = 0;
            int pageIndex = 1;
            int pageSize = 1;
            string wherestr = string.Empty;
            // An empty id adds no filter, so the query is no longer restricted to one incident.
            if (!string.IsNullOrEmpty(IncidentID))
            {
                wherestr += " AND IncidentID = " + AppGlobal.StrToLong(IncidentID);
            }
            DataTable dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out pCount, out rCount, wherestr.ToString(), pageIndex, pageSize, "IncidentID", 0, "Tb_HSPR_IncidentAccept", "IncidentID").Tables[0];
            return dt;
        }

        private string LoadReplyBaseInfo(string IncidentID)
        {
            string resultInfo = string.Empty;
            string IsReplyStatus = "否";
            string FirstReplyDate = string.Empty;
            string ReplyResult = string.Empty;
            string ReplyContent = string.Empty;
            TbHSPRIncidentReply objWhere = new TbHSPRIncidentReply();
            // Only the incident's non-deleted replies are read.
            objWhere.SQLEx = string.Format(" AND IncidentID = {0} AND IsDelete = 0 ", AppGlobal.StrToLong(IncidentID));
            using (DataTable dt = new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentReply_Filter(ref objWhere))
            {
                if (dt.Rows.Count > 0)
                {
                    // FirstReplyDate comes from the earliest ReplyDate. ReplyResult and
                    // ReplyContent come from the latest reply. Convert.ToDateTime throws if any
                    // row's ReplyDate is empty or not a date.
                    IsReplyStatus = "是";
                    using (DataTable IsReplyListAsc = dt.AsEnumerable().OrderBy(o => Convert.ToDateTime(o["ReplyDate"].ToString())).CopyToDataTable())
                    {
                        FirstReplyDate = IsReplyListAsc.Rows[0]["ReplyDate"].ToString();
                    }
                    using (DataTable IsReplyListDesc = dt.AsEnumerable().OrderByDescending(o => Convert.ToDateTime(o["ReplyDate"].ToString())).CopyToDataTable())
                    {
                        // An empty ReplyResult counts the same as "1" and gives "成功回访". Any other
                        // value, such as "0", gives "不成功回访".
                        ReplyResult = string.IsNullOrEmpty(IsReplyListDesc.Rows[0]["ReplyResult"].ToString()) || IsReplyListDesc.Rows[0]["ReplyResult"].ToString() == "1" ? "成功回访" : "不成功回访";
                        ReplyContent = IsReplyListDesc.Rows[0]["ReplyContent"].ToString();
                    }
                }
                else
                {
                    IsReplyStatus = "否";
                }
            }
            // The four values are packed into a single-row table so that JSONHelper.FromDataTable
            // can serialise them together. When no reply exists, only IsReplyStatus is non-empty.
            using (DataTable dt = new DataTable())
            {
                dt.Columns.Add("IsReplyStatus");
                dt.Columns.Add("FirstReplyDate");
                dt.Columns.Add("ReplyResult");
                dt.Columns.Add("ReplyContent");
                DataRow dr = dt.NewRow();
                dr["FirstReplyDate"] = FirstReplyDate;
                dr["IsReplyStatus"] = IsReplyStatus;
                dr["ReplyResult"] = ReplyResult;
                dr["ReplyContent"] = ReplyContent;
                dt.Rows.Add(dr);
                return JSONHelper.FromDataTable(dt);
            }
        }
    }
}
