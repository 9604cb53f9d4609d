/*
 * Maintains charge types and the charge type assigned to each room for the logged-in community.
 * Operate reads optional filter values from the first row of Data and switches on OpType. Adds and
 * updates go through AddUpdateChargeType, which maps the row onto a TbHSPRChargeType and calls
 * TWBusinRule. Deletes, room assignment and the search-table rebuild call TWBusinRule directly.
 * The query cases build a WHERE fragment in strWhere that starts with the CommID filter and pass
 * it to BaseGetData.GetList against a filter view. Results come back as "true"/"false",
 * "true|message"/"false|message", or EasyUI grid or tree JSON. An unknown OpType returns an empty
 * string.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;//DataRow,DataSet,Datatable

using System.IO; //FileInfo

using DBComTables.Charges;//收费类型信息表

using BusinessRule;//业务规则实体层

namespace Libraries
{
    /// <summary>
    /// 收费类型资料维护
    /// </summary>
    public class ChargeType : PubInfo
    {
        /// <summary>
        /// 操作（增删改查）
        /// </summary>
        /// <param name="OpType">执行类型</param>
        /// <param name="Data">接参集合</param>
        /// <returns></returns>
        public override string Operate(string OpType, DataTable Data)
        {
            #region 操作方法

            string out_str = "";

            EasyUiTree et = new EasyUiTree();//EasyUI数
            DataSet ds = new DataSet();
            // Data must hold at least one row; every case reads its inputs from this first row.
            DataRow row = Data.Rows[0];
            StringBuilder strWhere = new StringBuilder();
            string _views;
            int pagecout, allcout;

            //除组织结构类型检索条件
            string BuildSNum = "";
            string RegionSNum = ""; //区域编号
            string CustTypeID = ""; //客户类型
            string CustID = ""; //客户ID
            string RoomID = ""; //房间ID
            string ChargeTypeID = ""; //收费类型ID
            string RoomSign = "";//房间编号
            #region 接参
            // A column that is absent leaves its variable empty, and the query cases below treat
            // an empty value as "no filter".
            if (Data.Columns.Contains("BuildSNum"))
            {
                BuildSNum = row["BuildSNum"].ToString();
            }
            if (Data.Columns.Contains("RegionSNum"))
            {
                RegionSNum = row["RegionSNum"].ToString();
            }
            if (Data.Columns.Contains("CustTypeID"))
            {
                CustTypeID = row["CustTypeID"].ToString();
            }
            if (Data.Columns.Contains("CustID"))
            {
                CustID = row["CustID"].ToString();
            }
            if (Data.Columns.Contains("RoomID"))
            {
                RoomID = row["RoomID"].ToString();
            }
            if (Data.Columns.Contains("ChargeTypeID"))
            {
                ChargeTypeID = row["ChargeTypeID"].ToString();
            }
            if (Data.Columns.Contains("RoomSign"))
            {
                RoomSign = row["RoomSign"].ToString();
            }
            #endregion
            switch (OpType)
            {
                #region 1添加收费类型
                case ("addchargetype"):
                    out_str = AddUpdateChargeType("add", row);
                    break;
                #endregion

                #region 2修改收费类型
                case ("updatechargetype"):
                    out_str = AddUpdateChargeType("update", row);
                    break;
                #endregion

                #region 3删除收费类型
                case ("deletechargetype"):
                    try
                    {
                        string str = "";
                        // Without a ChargeTypeID column nothing is deleted and "false" is
                        // returned.
                        if (Data.Columns.Contains("ChargeTypeID"))
                        {
                            str = row["ChargeTypeID"].ToString();
                            TWBusinRule tbtw = new TWBusinRule(Bp.LoginSQLConnStr);

                            tbtw.HSPR_ChargeType_Base_Delete(AppGlobal.StrToLong(str));
                            out_str = "true";
                        }
                        else
                        {
                            out_str = "false";
                        }

                    }
                    catch
                    {
                        // Any exception from the conversion or the business call is reduced to
                        // "false"; the exception details are discarded.
                        out_str = "false";
                    }
                    break;
                #endregion

                #region 4查询收费类型列表

                case ("searchchargetype"):

                    // Every query in this case is limited to the logged-in community; CommID is
                    // inserted unquoted.
                    strWhere.Append("  and CommID = " + Bp.LoginCommID + " ");
                    string ChargeTypeName = "";
                    if (Data.Columns.Contains("ChargeTypeName"))
                    {
                        ChargeTypeName = row["ChargeTypeName"].ToString();
                    }
                    // The name filter applies only when the trimmed name is not blank. The value
                    // goes through AppGlobal.ChkStr and is wrapped in % on both sides, so "A"
                    // matches any name containing A.
                    if (ChargeTypeName.ToString().Trim() != "")
                    {
                        strWhere.Append("  And ChargeTypeName like '%" + AppGlobal.ChkStr(ChargeTypeName.ToString().Trim()) + "%'");
                    }
                    _views = "view_HSPR_ChargeType_Filter";

                    // The page and rows columns are required. Rows are ordered by ChargeTypeSign
                    // and keyed by ChargeTypeID.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pagecout, out allcout, strWhere.ToString(), (Convert.ToInt32(row["page"])), (Convert.ToInt32(row["rows"].ToString())), "ChargeTypeSign", 0, _views, "ChargeTypeID");

                    out_str = JSONHelper.ToEasyUiGrid(ds);



                    break;
                #endregion

                #region 5设置房间收费类型
                case "setchargetype":
                    try
                    {
                        string SelAllRoom = "";
                        string SelRoomID = "";
                        string FieldValue = "";
                        long RetVal = 0;
                        if (Data.Columns.Contains("SelAllRoom"))
                        {
                            SelAllRoom = row["SelAllRoom"].ToString();
                        }
                        if (Data.Columns.Contains("SelRoomID"))
                        {
                            SelRoomID = row["SelRoomID"].ToString();
                        }
                        if (Data.Columns.Contains("FieldValue"))
                        {
                            FieldValue = row["FieldValue"].ToString();
                        }

                        if (RetVal == 0)
                        {
                            strWhere.Append("  and CommID = " + Bp.LoginCommID + " ");
                            // When SelAllRoom is "0" or missing, only the rooms listed in
                            // SelRoomID are updated. Any other value updates every room returned
                            // for the community.
                            if (SelAllRoom == "0" || SelAllRoom == "")
                            {
                                // SelRoomID is comma-separated, and every "l" is stripped from
                                // each item before conversion, e.g. "l12,l34" updates rooms 12 and
                                // 34. Items that convert to 0 are skipped.
                                foreach (string StrItm in SelRoomID.Split(','))
                                {
                                    string TempSelRoomID = StrItm.Replace("l", "");
                                    long UpRoomID = AppGlobal.StrToLong(TempSelRoomID);
                                    if (UpRoomID != 0)
                                    {
                                        TWBusinRule tbtw = new TWBusinRule(Bp.LoginSQLConnStr);
                                        tbtw.HSPR_Room_UpdateChargeType(UpRoomID, AppGlobal.StrToLong(FieldValue));
                                    }
                                }
                            }
                            else
                            {
                                //房间
                                _views = "view_HSPR_RoomNew_Filter";
                                // All rooms are fetched as page 1 with a page size of 9999, so at
                                // most 9999 rooms of the community are updated in one call.
                                ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pagecout, out allcout, strWhere.ToString(), (Convert.ToInt32(1)), (Convert.ToInt32(9999)), "CommID,BuildSNum,UnitSNum,FloorSNum ,RoomSign,RoomSNum", 0, _views, "BuildTreeCode");
                                foreach (DataRow roomrow in ds.Tables[0].Rows)
                                {
                                    TWBusinRule tbtw = new TWBusinRule(Bp.LoginSQLConnStr);
                                    tbtw.HSPR_Room_UpdateChargeType(AppGlobal.StrToLong(roomrow["RoomID"].ToString()), AppGlobal.StrToLong(FieldValue));
                                }
                            }
                        }
                        // The success message is returned even when no item in SelRoomID produced
                        // a non-zero room ID.
                        out_str = "true|设置收费类型成功";
                    }
                    catch (Exception ex)
                    {
                        // Any exception during reading or updating gives the failure message
                        // instead of a thrown error.
                        out_str = "false|设置收费类型失败！";
                    }

                    break;
                #endregion

                #region 查询房间类型
                case "searchsetchargetype":
                    DataTable temRoomDt;
                    // PrenTree is the starting value handed to the tree builder. It stays empty
                    // unless a filter below applies or parent codes are loaded, and then it
                    // becomes "0".
                    string PrenTree = "";
                    strWhere.Append("  and CommID = " + Bp.LoginCommID + " ");
                    // BuildSNum is tested as a number and inserted unquoted. The other filters are
                    // inserted as quoted strings after AppGlobal.ChkStr.
                    if (AppGlobal.StrToInt(StringExtensions.AsString(BuildSNum)) != 0)
                    {
                        PrenTree = "0";
                        strWhere.Append(" and BuildSNum = " + AppGlobal.ChkStr(StringExtensions.AsString(BuildSNum)) + " ");
                    }
                    if (RegionSNum != "")
                    {
                        PrenTree = "0";
                        strWhere.Append(" and RegionSNum = '" + AppGlobal.ChkStr(RegionSNum) + "' ");
                    }
                    if (AppGlobal.StrToLong(CustTypeID) != 0)
                    {
                        PrenTree = "0";
                        strWhere.Append(" and CustTypeID = '" + AppGlobal.ChkStr(CustTypeID) + "' ");
                    }
                    if (AppGlobal.StrToLong(ChargeTypeID) != 0)
                    {
                        PrenTree = "0";
                        strWhere.Append(" and ChargeTypeID = '" + AppGlobal.ChkStr(ChargeTypeID) + "' ");
                    }
                    if (AppGlobal.StrToLong(CustID) != 0)
                    {
                        PrenTree = "0";
                        strWhere.Append(" and CustID = '" + AppGlobal.ChkStr(CustID) + "' ");
                    }
                    if (AppGlobal.StrToLong(RoomID) != 0)
                    {
                        PrenTree = "0";
                        strWhere.Append(" and RoomID = '" + AppGlobal.ChkStr(RoomID) + "' ");
                    }
                    _views = "view_HSPR_RoomNew_Filter";

                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pagecout, out allcout, strWhere.ToString(), (Convert.ToInt32(row["page"])), (Convert.ToInt32(row["rows"].ToString())), "CommID,BuildSNum,UnitNum,FloorSNum ,RoomSNum", 0, _views, "BuildTreeCode");
                    // A copy is taken so that ancestor or placeholder rows can be added without
                    // changing ds, whose Tables[1] still supplies the total count at the end.
                    temRoomDt = ds.Tables[0].Copy();

                    string omniPrenTree = "";
                    if (ds.Tables[0].Rows.Count > 0)
                    {
                        #region  有根目录时，查找它往上的所有父目录
                        // Only the first room's parent code is used. Tree codes are read as
                        // 4-character segments, so each 4-character prefix names an ancestor
                        // level.
                        omniPrenTree = ds.Tables[0].Rows[0]["PrentBuildTreeCode"].ToString();
                        if (omniPrenTree.Length > 4)
                        {
                            PrenTree = "0";
                            //加载父目录
                            int count = omniPrenTree.Length / 4;
                            string strCode = "";
                            for (int i = 0; i < count; i++)
                            {
                                strCode = strCode + ",'" + omniPrenTree.Substring(0, 4 * (i + 1)) + "'";
                            }
                            strCode = strCode.Substring(1, strCode.Length - 1);

                            // The ancestor nodes are loaded with the same view and ordering and
                            // appended, so the tree contains the nodes linking the matched rooms
                            // up to the top.
                            DataTable dt = BaseGetData.GetList(Bp.LoginSQLConnStr, out pagecout, out allcout, " and  BuildTreeCode in (" + strCode + ") and CommID =" + Bp.LoginCommID, (Convert.ToInt32(1)), (Convert.ToInt32(9999)), "CommID,BuildSNum,UnitNum,FloorSNum ,RoomSNum", 0, _views, "BuildTreeCode").Tables[0];
                            if (dt.Rows.Count > 0)
                            {
                                foreach (DataRow row1 in dt.Rows)
                                {
                                    temRoomDt.ImportRow(row1);
                                }
                            }
                        }
                        #endregion

                        #region  按编号查找根目录"0" ，结构 "0"

                        // A parent code of exactly four characters is a top-level node. It is
                        // loaded together with the "0" root row. Shorter parent codes add nothing.
                        if (omniPrenTree.Length == 4)
                        {
                            PrenTree = "0";

                            DataTable dt1 = BaseGetData.GetList(Bp.LoginSQLConnStr, out pagecout, out allcout, " and ( BuildTreeCode= '0' or BuildTreeCode = '" + omniPrenTree + "' ) and CommID =" + Bp.LoginCommID, (Convert.ToInt32(1)), (Convert.ToInt32(9999)), "CommID,BuildSNum,UnitNum,FloorSNum ,RoomSNum", 0, _views, "BuildTreeCode").Tables[0];
                            if (dt1.Rows.Count > 0)
                            {
                                foreach (DataRow row1 in dt1.Rows)
                                {
                                    temRoomDt.ImportRow(row1);
                                }
                            }

                        }
                        #endregion

                    }
                    else
                    {
                        #region  查找结构
                        //"0" = 大楼
                        DataRow dr;
                        // No room matched, so two placeholder rows are added: root "0" and child
                        // "00001" under it, both with RoomID 0. This lets the tree builder still
                        // return a structure.
                        dr = temRoomDt.NewRow();
                        dr["PrentBuildTreeCode"] = "";
                        dr["BuildTreeCode"] = "0";
                        dr["RoomID"] = 0;
                        dr["CommID"] = Bp.LoginCommID;
                        temRoomDt.Rows.Add(dr);
                        temRoomDt.AcceptChanges();

                        dr = temRoomDt.NewRow();
                        dr["PrentBuildTreeCode"] = "0";
                        dr["BuildTreeCode"] = "00001";
                        dr["RoomID"] = 0;
                        dr["CommID"] = Bp.LoginCommID;
                        temRoomDt.Rows.Add(dr);
                        temRoomDt.AcceptChanges();
                        #endregion
                    }

                    DataView temDataView1 = temRoomDt.DefaultView;
                    // The rows are sorted by community, building, unit, floor and room, and
                    // ToTable below takes the rows in this sorted order.
                    temDataView1.Sort = "CommID,BuildSNum,UnitNum,FloorSNum ,RoomSNum Asc";

                    //EasyUI树生成
                    EasyUiTree ett = new EasyUiTree();
                    // The tree is built from the BuildTreeCode, BuildTreeName and
                    // PrentBuildTreeCode columns with PrenTree as the start value. The long list
                    // names the other columns passed to the builder.
                    string _s = ett.GetTreeJsonByTable(temDataView1.ToTable(), "BuildTreeCode", "BuildTreeName",
                                  "PrentBuildTreeCode", PrenTree, "PrentBuildTreeCode,BuildTreeName,BuildTreeCode,RoomID,CommID,RoomSign,RoomName,RegionSNum,BuildSNum,UnitNum,FloorSNum,RoomSNum,RoomModel,RoomType,PropertyRights,RoomTowards,BuildArea,InteriorArea,CommonArea,RightsSign,PropertyUses,RoomState,ChargeTypeID,UsesState,IsDelete,FloorHeight,BuildStructure,PoolRatio,BearParameters,Renovation,Configuration,Advertising,IsSplitUnite,GardenArea,PropertyArea,AreaType,YardArea,DelUser,DelDate,ResideType,SynchFlag,BedTypeID,UseType,IsFrozen,getHouseStartDate,getHouseEndDate,SaleState,PayState,ContSubDate,TakeOverDate,ActualSubDate,FittingTime,StayTime,ContractSign,PayBeginDate,CustID,LiveType,SubmitTime,LiveTypeName,LiveState,LiveStateName,maxLiveDate,CustName1,CustName2,CustName,PaperCode,FixedTel,FaxTel,MobilePhone,CustTypeID,StateName,UsesStateName,RegionName,ChargeTypeSign,ChargeTypeName,BuildType,BuildName,AreaTypeName,CommName,ResideTypeName,UseTypeName,BedTypeName,BedTypeNumber,BedNum,RoomBeds,VacantRoomBeds,CheckRoomBeds,StopUsRoomBeds,LayoutRoomBeds,BuildTypeName,PayStateName,RoomTypeName,BidSectionName,BuildRenovation");
                    // Every "[]" substring is removed from the generated JSON, for example empty
                    // child lists.
                    _s = _s.Replace("[]", "");

                    // The total comes from the main query's TotalSize in ds.Tables[1], so it
                    // counts only matched rooms, not the added ancestor or placeholder rows.
                    out_str = JSONHelper.TreeGridStrToEasyUiJson(AppGlobal.StrToInt(ds.Tables[1].Rows[0]["TotalSize"].ToString()), _s);
                    break;
                #endregion

                #region 更新结构
                case "chargetypebuild":
                    try
                    {
                        TWBusinRule tbtw = new TWBusinRule(Bp.LoginSQLConnStr);
                        // The charge-type search data is rebuilt for the logged-in community. Any
                        // exception yields "false".
                        tbtw.HSPR_ChargeTypeSearch_InsUpdate(AppGlobal.StrToInt(Bp.LoginCommID));
                        out_str = "true";
                    }
                    catch (Exception ex)
                    {
                        out_str = "false";
                    }
                    break;
                #endregion

                #region 查询房间收费类型
                case "searchroomchargetype":
                    // CommID is converted with StrToInt, so the value inserted is a number.
                    strWhere.Append(" and CommID = " + AppGlobal.StrToInt(Bp.LoginCommID).ToString() + " ");
                    // BuildSNum is inserted here as a quoted string with its quotes doubled.
                    // RegionSNum, CustTypeID and ChargeTypeID are inserted as their converted
                    // numbers and are skipped when they convert to 0.
                    if (BuildSNum != "")
                    {
                        strWhere.Append(" and BuildSNum = '" + BuildSNum.ToString().Replace("'", "''") + "' ");
                    }
                    if (AppGlobal.StrToInt(RegionSNum) != 0)
                    {
                        strWhere.Append(" and RegionSNum = " + AppGlobal.StrToInt(RegionSNum).ToString() + " ");
                    }
                    if (AppGlobal.StrToLong(CustTypeID) != 0)
                    {
                        strWhere.Append(" and CustTypeID = " + AppGlobal.StrToLong(CustTypeID).ToString() + " ");
                    }
                    if (AppGlobal.StrToLong(ChargeTypeID) != 0)
                    {
                        strWhere.Append(" and ChargeTypeID = " + AppGlobal.StrToLong(ChargeTypeID).ToString() + " ");
                    }
                    if (RoomSign.ToString().Trim() != "")
                    {
                        // RoomSign goes through AppGlobal.ToWildcard, then its quotes are doubled,
                        // and it is matched anywhere inside RoomSign.
                        strWhere.Append(" And RoomSign like '%" + AppGlobal.ToWildcard(RoomSign).Replace("'", "''") + "%' ");
                    }

                    //Excel导出用
                    Bp.LoginExcelSQL = strWhere.ToString();

                    _views = "view_HSPR_ChargeTypeSearch_Filter";

                    // Rows are ordered by RoomSign and keyed by RoomID. The page and rows columns
                    // are required.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pagecout, out allcout, strWhere.ToString(), (Convert.ToInt32(row["page"])), (Convert.ToInt32(row["rows"].ToString())), "RoomSign", 0, _views, "RoomID");

                    out_str = JSONHelper.ToEasyUiGrid(ds);
                    break;
                #endregion
            }

            return out_str;
            #endregion
        }

        /// <summary>
        /// 增删改 收费类型公用声明
        /// </summary>
        /// <param name="OpType">操作类型：add,update</param>
        /// <param name="Row">dategrid当前行</param>
        /// <returns></returns>
        private string AddUpdateChargeType(String OpType, DataRow Row)
        {
            try
            {
                TbHSPRChargeType ct = new TbHSPRChargeType();
                // ToModel builds the model from the row's columns. CommID is then overwritten with
                // the login's community, whatever value the row carried.
                ct = BaseModel<TbHSPRChargeType>.ToModel(Row);
                ct.CommID = AppGlobal.StrToInt(Bp.LoginCommID);

                switch (OpType)
                {
                    #region 1添加收费类型

                    case ("add"):
                        // ct is passed by ref, so the business call may change it, but only "true"
                        // is returned to the caller.
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_ChargeType_Base_Insert(ref ct);

                        break;
                    #endregion

                    #region 2修改收费类型

                    case ("update"):
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_ChargeType_Base_Update(ref ct);

                        break;
                    #endregion
                }

                // "true" is also returned for any OpType other than add or update, without any
                // call being made.
                return "true";
            }
            catch
            {
                // Any exception from mapping or saving gives "false", and its details are
                // discarded.
                return "false";
            }
        }
    }
}
