/*
 * Handles building records for one request row: add, update and delete, a paged building grid, and
 * a building tree grid. Operate reads optional fields from the first row of Data. It maps that row
 * onto a TbHSPRBuilding, forces the model's CommID to the login community, then branches on
 * OpType. Writes go through TWBusinRule on the login connection string. Reads go through
 * BaseGetData.GetList against filter views and come back as EasyUI JSON. The result is always a
 * string: "true", a message or JSON, and an unknown OpType gives an empty string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using BusinessRule;
using ELBELIA.BOCOM.Entity;
using System.Data;
using ELBELIA.Tenement.BLL;

namespace Libraries
{
    public class Building : PubInfo
    {
        /// <summary>
        /// Data must hold at least one row, because Rows[0] throws on an empty table before any
        /// branch runs. BuildID, SearchIsLock and BasID are optional columns and default to empty
        /// strings.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string strRes = "";
            EasyUiTree easyUITree = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow r = Data.Rows[0];
            StringBuilder strSQL = new StringBuilder();
            int RecordCount;
            int PagesCount;
            string strTableName = "";
            string strID = "";

            string SearchIsLock = string.Empty;

            if (Data.Columns.Contains("BuildID"))
            {
                strID = r["BuildID"].ToString();
            }
            if (Data.Columns.Contains("SearchIsLock"))
            {
                SearchIsLock = r["SearchIsLock"].ToString();
            }
            
            string strBasID = "";

            if (Data.Columns.Contains("BasID"))
            {
                strBasID = r["BasID"].ToString();
            }

            DBComTables.House.TbHSPRBuilding bBuilding = new DBComTables.House.TbHSPRBuilding();

            // ToModel fills the building from the row's columns. The next two assignments then
            // override CommID with the login community and BasicsID with BasID, so a CommID sent
            // by the caller is not the one written.
            bBuilding = BaseModel<DBComTables.House.TbHSPRBuilding>.ToModel(r);

            bBuilding.CommID = AppGlobal.StrToInt(Bp.LoginCommID);

            bBuilding.BasicsID = strBasID;

            switch (OpType)
            {
                case "add":
                    {
                        try
                        {
                            // HSPR_Building_CheckSNum is asked whether BuildSNum is already taken
                            // in this community, with the current BuildID passed along. A true
                            // answer skips the insert and returns the duplicate-number message
                            // instead of "true".
                            if (new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Building_CheckSNum(AppGlobal.StrToInt(Bp.LoginCommID),
                               AppGlobal.StrToLong(strID), bBuilding.BuildSNum))
                            {
                                strRes = "楼栋序号重复";
                            }
                            else
                            {
                                // Any exception from the check or the insert is caught below and
                                // reported only as the save-failed message, without its detail.
                                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Building_Base_Insert(ref bBuilding);
                                strRes = "true";
                            }

                        }
                        catch
                        {
                            strRes = "保存失败";
                        }
                        break;
                    }
                case "update":
                    {
                        try
                        {
                            if (new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Building_CheckSNum(AppGlobal.StrToInt(Bp.LoginCommID),
                               AppGlobal.StrToLong(strID), bBuilding.BuildSNum))
                            {
                                strRes = "楼栋序号重复";
                            }
                            else
                            {
                                new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Building_Base_Update(ref bBuilding);
                                strRes = "true";
                            }
                        }
                        catch
                        {
                            strRes = "保存失败";
                        }
                        break;
                    }
                case "delete":
                    {
                        try
                        {
                            // With an empty or whitespace BuildID nothing is deleted and strRes
                            // stays empty, so the caller gets "" rather than "true" or "false".
                            if (!string.IsNullOrWhiteSpace(strID))
                            {
                                // BuildID may hold several comma-separated ids. Each one is
                                // checked and deleted on its own, and once any id is refused
                                // strRes keeps the refusal message. For example, with "5,7" where
                                // 5 still has rooms and 7 has none, 7 is deleted and the result is
                                // the refusal message.
                                string[] ids = strID.Split(',');
                                foreach (string ID in ids)
                                {
                                    bool Flag = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Building_CheckDel(AppGlobal.StrToLong(ID));
                                    if (Flag)
                                    {
                                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_Building_Base_Delete(AppGlobal.StrToLong(ID));
                                        // "true" is set only while no earlier id was refused, so a
                                        // refusal is never overwritten by a later success.
                                        if (strRes == "")
                                        {
                                            strRes = "true";
                                        }
                                    }
                                    else
                                    {
                                        strRes = "存在房屋数据，不能删除！";
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // An exception part way through returns "false", but ids deleted
                            // before it stay deleted, since each delete is a separate call.
                            strRes = "false";
                        }
                        break;
                    }

                case "search":
                    {
                        StringBuilder Builder = new StringBuilder();

                        // A non-empty commIDList replaces the login community with a list of
                        // communities. Otherwise only the login CommID is searched. Both forms
                        // also require IsDelete = 0.
                        if (Data.Columns.Contains("commIDList") && Data.Rows[0]["commIDList"].ToString() != "")
                        {
                            string BatchCondition = "";
                            //批量操作，前端传多个CommID
                            string[] commIDs = Data.Rows[0]["commIDList"].ToString().Split(',');
                            foreach (string s in commIDs)
                            {
                                BatchCondition += string.Format(",'{0}'", AppGlobal.StrToInt(s));
                            }
                            // Drops the leading comma. For commIDList "3,8" the loop builds
                            // ",'3','8'", and this leaves "'3','8'", giving CommID in ('3','8').
                            BatchCondition = BatchCondition.Remove(0, 1);

                            Builder.AppendFormat("  and IsDelete = 0 and CommID in ({0})", BatchCondition);
                        }
                        else
                        {
                            Builder.Append("  and CommID = " + Bp.LoginCommID + " and IsDelete = 0 ");
                        }

                        // BuildName is read from the mapped model, not from the raw row. The LIKE
                        // filter is added only when the name is non-blank after trimming.
                        if (bBuilding.BuildName.AsString().Trim() != "")
                        {
                            Builder.Append(" And BuildName like '%" + AppGlobal.ChkStr(bBuilding.BuildName.ToString().Trim()) + "%'");
                        }

                        string RegionSNum = "";

                        if (Data.Columns.Contains("RegionSNum"))
                        {
                            RegionSNum = r["RegionSNum"].ToString();
                        }

                        if (RegionSNum != "")
                        {
                            Builder.Append(" And RegionSNum  =  '" + RegionSNum.Replace("'", "''") + "'");
                        }

                        if (SearchIsLock != "")
                        {
                            Builder.Append(" And IsLock  =  " + AppGlobal.StrToInt(SearchIsLock));
                        }

                        // The filter text is stored in Bp.LoginExcelSQL before the query runs, so
                        // it is set even if GetList then throws.
                        Bp.LoginExcelSQL = Builder.ToString();
                        strTableName = "view_HSPR_Building_Filter";
                        #region 获取结果集合
                        // page and rows must be present and numeric, because Convert.ToInt32
                        // throws otherwise and this branch has no catch. The order list
                        // CommID,BuildSNum,BuildID and the key BuildID are passed to GetList.
                        ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out RecordCount, out PagesCount, Builder.ToString(),
                       Convert.ToInt32(r["page"]), Convert.ToInt32(r["rows"].ToString()), "CommID,BuildSNum,BuildID", 0, strTableName, "BuildID");
                        
                        #endregion
                        strRes = JSONHelper.ToEasyUiGrid(ds);
                        break;
                    }
                case "BuildingTreeGrid":
                    {
                        int iCommID = AppGlobal.StrToInt(Bp.LoginCommID);
                        string buildTreeCode = "";
                        strSQL.Append("  and CommID = " + iCommID.ToString() + " ");
                        string tmpval = "";
                        if (Data.Columns.Contains("BuildName"))
                        {
                            tmpval = r["BuildName"].ToString();
                        }

                        // A name filter also sets buildTreeCode to "0", which becomes the root
                        // code given to GetTreeJsonByTable. Without a filter the root code stays
                        // empty.
                        if (tmpval.AsString() != "")
                        {
                            buildTreeCode = "0";
                            strSQL.Append(" and BuildTreeName like '%" + tmpval.AsString().Replace("'", "''") + "%' ");
                        }
                        strTableName = "view_HSPR_BuildingTree_Filter";
                        ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out RecordCount, out PagesCount, strSQL.ToString(),
                        Convert.ToInt32(r["page"]), Convert.ToInt32(r["rows"].ToString()), "CommID,BuildSNum,UnitSNum,FloorSNum ,RoomSign,RoomSNum", 0, strTableName, "BuildTreeCode");

                        // dt is a copy, so placeholder rows can be added to it without touching
                        // ds. ds is still needed at the end for its second table.
                        DataTable dt = ds.Tables[0].Copy();
                        if (ds.Tables[0].Rows.Count > 0)
                        {
                            // When a name filter matched, the codes of the matched nodes become
                            // prefixes. Every row whose BuildTreeCode starts with one of them is
                            // fetched, so the whole subtree under each match is returned, not only
                            // the matching nodes.
                            if (tmpval != "")
                            {
                                strSQL = new StringBuilder();
                                strSQL.Append("  and CommID = " + iCommID.ToString() + " ");
                                string tmpWhere = "";
                                int i = 0;
                                foreach (DataRow dr in dt.Rows)
                                {
                                    // The last row gets no trailing or. For matches 0001 and 0003
                                    // the clause is (BuildTreeCode like '0001%') or (BuildTreeCode
                                    // like '0003%').
                                    if ((i + 1) == dt.Rows.Count)
                                    {
                                        tmpWhere = tmpWhere + " (BuildTreeCode like '" + dr["BuildTreeCode"].ToString() + "%')  ";
                                    }
                                    else
                                    {
                                        tmpWhere = tmpWhere + " (BuildTreeCode like '" + dr["BuildTreeCode"].ToString() + "%') or ";
                                    }
                                    i++;
                                }
                                strSQL.Append(" and " + tmpWhere);
                                // This second query replaces ds, so the TotalSize read at the end
                                // comes from its result.
                                ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out RecordCount, out PagesCount, strSQL.ToString(),
                                                                                Convert.ToInt32(r["page"]), Convert.ToInt32(r["rows"].ToString()), "CommID,BuildSNum,UnitSNum,FloorSNum ,RoomSign,RoomSNum", 0, strTableName, "BuildTreeCode");
                                dt = ds.Tables[0].Copy();
                            }
                        }
                        else
                        {
                            // With no rows at all, two placeholder nodes are added: a root with
                            // code "0" and a child "0001" under it. Both have empty names and
                            // RoomID 0, so the tree is still built from a non-empty table.
                            DataRow newrow = dt.NewRow();
                            newrow["PrentBuildTreeCode"] = "";
                            newrow["BuildTreeCode"] = "0";
                            newrow["BuildTreeName"] = "";
                            newrow["CommID"] = iCommID;
                            newrow["RoomID"] = 0;
                            dt.Rows.Add(newrow);
                            dt.AcceptChanges();

                            DataRow newrow1 = dt.NewRow();
                            newrow1["PrentBuildTreeCode"] = "0";
                            newrow1["BuildTreeCode"] = "0001";
                            newrow1["BuildTreeName"] = "";
                            newrow1["CommID"] = iCommID;
                            newrow1["RoomID"] = 0;
                            dt.Rows.Add(newrow1);
                            dt.AcceptChanges();
                        }

                        dt.DefaultView.Sort = "CommID,BuildSNum,UnitSNum,FloorSNum ,RoomSign,RoomSNum";
                        EasyUiTree TreeMm = new EasyUiTree();
                        // Nodes are linked by BuildTreeCode to PrentBuildTreeCode, starting from
                        // buildTreeCode. The last argument lists the columns carried into each
                        // node.
                        string Result = TreeMm.GetTreeJsonByTable(dt, "BuildTreeCode", "BuildTreeName", "PrentBuildTreeCode", buildTreeCode,
                            "CommID,RoomID,BuildSNum,UnitSNum,FloorSNum,RoomSign,RoomSNum,SubmitTime,FittingTime,StayTime,BuildArea,StateName,IID");
                        Result = Result.Replace("[]", "");
                        // TotalSize must sit in the first row of the second table returned by
                        // GetList. It becomes the total count in the tree grid JSON.
                        strRes = JSONHelper.TreeGridStrToEasyUiJson(AppGlobal.StrToInt(ds.Tables[1].Rows[0]["TotalSize"].ToString()), Result);
                        break;
                    }
            }

            return strRes;
        }
    }
}
