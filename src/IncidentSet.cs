/*
 * Maintains incident regionals (区域), their locations (区间) and the objects under locations, and
 * assigns or clears the housekeeper user on regionals. Operate reads optional fields from the
 * first request row. Before switching on OpType, it builds one regional, one object and one
 * location model, so every branch can use whichever it needs. Most branches call a TWBusinRule
 * method and return "true" or "false". The two search branches return EasyUi grid JSON. The
 * housekeeper branches run direct SQL through DbHelperSQL for a comma-separated list of regional
 * ids.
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
using DbHelperSQL = HM.DBUtility.DbHelperSQL;

namespace Libraries
{
    public class IncidentSet : PubInfo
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

            string RegionalID = "";
            string RegionalName = "";
            string RegionalNum = "";
            string RegionalPlace = "";
            string RegionalMemo = "";

            string ObjectID = "";
            string ObjectName = "";
            string ObjectNum = "";

            string LocationID = "";
            string LocationName = "";
            string LocationNum = "";

            string UserCode = "";
            if (Data.Columns.Contains("RegionalID"))
            {
                RegionalID = dr["RegionalID"].ToString();
            }
            if (Data.Columns.Contains("RegionalName"))
            {
                RegionalName = dr["RegionalName"].ToString();
            }
            if (Data.Columns.Contains("RegionalNum"))
            {
                RegionalNum = dr["RegionalNum"].ToString();
            }
            if (Data.Columns.Contains("RegionalPlace"))
            {
                RegionalPlace = dr["RegionalPlace"].ToString();
            }
            if (Data.Columns.Contains("RegionalMemo"))
            {
                RegionalMemo = dr["RegionalMemo"].ToString();
            }
            if (Data.Columns.Contains("ObjectID"))
            {
                ObjectID = dr["ObjectID"].ToString();
            }
            if (Data.Columns.Contains("ObjectName"))
            {
                ObjectName = dr["ObjectName"].ToString();
            }
            if (Data.Columns.Contains("ObjectNum"))
            {
                ObjectNum = dr["ObjectNum"].ToString();
            }
            if (Data.Columns.Contains("LocationID"))
            {
                LocationID = dr["LocationID"].ToString();
            }
            if (Data.Columns.Contains("LocationName"))
            {
                LocationName = dr["LocationName"].ToString();
            }
            if (Data.Columns.Contains("LocationNum"))
            {
                LocationNum = dr["LocationNum"].ToString();
            }
            if (Data.Columns.Contains("UserCode"))
            {
                UserCode = dr["UserCode"].ToString();
            }
            // All three models are filled on every call, even when the OpType uses none of them.
            // CommID always comes from the login, not from the request.
            TbHSPRIncidentRegional tbHSPRIncidentRegional = new TbHSPRIncidentRegional();
            tbHSPRIncidentRegional.RegionalID = AppGlobal.StrToLong(RegionalID);
            tbHSPRIncidentRegional.CommID =  AppGlobal.StrToInt(Bp.LoginCommID);
            tbHSPRIncidentRegional.RegionalPlace = RegionalPlace;
            tbHSPRIncidentRegional.RegionalName = RegionalName;
            tbHSPRIncidentRegional.RegionalNum = AppGlobal.StrToInt(RegionalNum);
            tbHSPRIncidentRegional.RegionalMemo = RegionalMemo;
            tbHSPRIncidentRegional.UserCode = UserCode;

            TbHSPRIncidentObject tbHSPRIncidentObject = new TbHSPRIncidentObject();
            tbHSPRIncidentObject.ObjectID = AppGlobal.StrToLong(ObjectID);
            tbHSPRIncidentObject.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            tbHSPRIncidentObject.ObjectName = ObjectName;
            tbHSPRIncidentObject.ObjectNum = AppGlobal.StrToInt(ObjectNum);
            // The object's RegionalID field is filled from LocationID, so an object is attached to
            // a location. The location's own RegionalID takes the request's RegionalID.
            tbHSPRIncidentObject.RegionalID = AppGlobal.StrToLong(LocationID);

            TbHSPRIncidentLocation tbHSPRIncidentLocation = new TbHSPRIncidentLocation();
            tbHSPRIncidentLocation.LocationID = AppGlobal.StrToLong(LocationID);
            tbHSPRIncidentLocation.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
            tbHSPRIncidentLocation.LocationName = LocationName;
            tbHSPRIncidentLocation.LocationNum = AppGlobal.StrToInt(LocationNum);
            tbHSPRIncidentLocation.RegionalID = AppGlobal.StrToLong(RegionalID);
            switch (OpType)
            {
                case "add":
                    #region "添加区域"
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentRegional_Insert(ref tbHSPRIncidentRegional);
                        resultInfo = "true";
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    break;
                    #endregion
                case "update":
                    #region "修改区域"
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentRegional_Update(ref tbHSPRIncidentRegional);
                        resultInfo = "true";
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    break;
                    #endregion
                
                case "delete":
                    #region "删除"
                    try
                    {                    
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentRegional_Delete(AppGlobal.StrToLong(RegionalID));
                        resultInfo = "true";
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    break;
                    #endregion
                case "deleteLocation":
                    #region "删除区间"
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentLocation_Delete(AppGlobal.StrToLong(LocationID));
                        resultInfo = "true";
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    break;
                    #endregion
                case "deleteObject":
                    #region "删除区间对象"
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentAcceptObject_Delete(AppGlobal.StrToLong(ObjectID));
                        resultInfo = "true";
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    break;
                    #endregion
                case "search":
                    #region "区域查询"
                    // Every search is limited to non-deleted rows of the login community.
                    string condition = "  and IsDelete = 0 And CommID = " + Bp.LoginCommID + " ";
                    if (RegionalPlace.ToString().Trim() != "")
                    {
                        // RegionalPlace matches anywhere in the value, while RegionalName (below)
                        // matches only as a prefix.
                        condition = condition + " and RegionalPlace like '%" + AppGlobal.ChkStr(RegionalPlace.ToString().Trim()) + "%' ";
                    }
                    if (RegionalName.ToString().Trim() != "")
                    {
                        condition = condition + " and RegionalName like '" + AppGlobal.ChkStr(RegionalName.ToString().Trim()) + "%' ";
                    }
                    int pCount = 0, rCount = 0;
                    // page and rows must be present and numeric. Rows come from the regional list
                    // view ordered by RegionalNum.
                    ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pCount, out rCount, condition.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "RegionalNum", 0, "View_Tb_HSPR_IncidentRegional_List", "RegionalNum");
                    resultInfo = JSONHelper.ToEasyUiGrid(ds);
                    break;
                    #endregion
                case "RegionalSearch":
                    #region "根据区域编号查询报事区域信息"
                    resultInfo = GetIncidentObjectList(dr, RegionalID);
                    break;
                    #endregion
                case "addObject":
                    #region "添加区域对象"
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentObject_Insert(ref tbHSPRIncidentObject);
                        resultInfo = "true";
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    break;
                    #endregion
                case "editObject":
                    #region "修改区域对象"
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentObject_Update(ref tbHSPRIncidentObject);
                        resultInfo = "true";
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    break;
                #endregion
                case "addLocation":
                    #region "添加区间"
                    try
                    {

                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentLocation_Insert(ref tbHSPRIncidentLocation);
                        resultInfo = "true";
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    break;
                    #endregion
                case "editLocation":
                    #region "修改区间"
                    try
                    {
                        new TWBusinRule(Bp.LoginSQLConnStr).HSPR_IncidentLocation_Update(ref tbHSPRIncidentLocation);
                        resultInfo = "true";
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    break;
                    #endregion
                //修改楼栋属性
                case "updatebuilding":
                    #region 修改楼栋属性
                    try
                    {
                        int result = 0;
                        // Tb_HSPR_IncidentRegional
                        string[] RegionalIDs = RegionalID.Split(',');
                        for (int i = 0; i < RegionalIDs.Length; i++)
                        {
                            if (RegionalIDs[i] != "")
                            {
                                // result is overwritten on each pass, so the branch's "true" or
                                // "false" reflects only the last non-empty id. With "5,7", if 5 is
                                // updated but 7 matches no row, the result is "false".
                                result = DbHelperSQL.ExecuteSql("update Tb_HSPR_IncidentRegional set UserCode='" + UserCode.Replace("'", "''") + "' where RegionalID='" + RegionalIDs[i].Replace("'", "''") + "'");
                                // The housekeeper row is replaced only when a MobileTel column is
                                // sent. Deleting first leaves at most one row from this insert per
                                // regional id. The regional id is stored in the IncidentID column,
                                // and newid() supplies the row key.
                                if (Data.Columns.Contains("MobileTel"))
                                {
                                    //先删除
                                    DbHelperSQL.ExecuteSql("DELETE Tb_HSPR_IncidentAcceptHousekeeper WHERE IncidentID='" + RegionalIDs[i].ToString().Replace("'", "''") + "'");
                                    string sql1 = "INSERT INTO [dbo].[Tb_HSPR_IncidentAcceptHousekeeper]([IncidentAcceptHousekeeperID],[IncidentID],[UserCode],[Tel])values(newid(),'" + RegionalIDs[i].ToString().Replace("'", "''") + "','" + UserCode.Replace("'", "''") + "','" + dr["MobileTel"].ToString().Replace("'", "''") + "')";
                                    DbHelperSQL.ExecuteSql(sql1);
                                }
                            }
                        }

                        if (result > 0)
                        {
                            resultInfo = "true";
                        }
                        else
                        {
                            resultInfo = "false";
                        }
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    #endregion
                    break;
                //清空管家
                case "updateHousekeeper":
                    #region 清空管家
                    try
                    {
                        int result = 0;
                        // Tb_HSPR_IncidentRegional
                        string[] RegionalIDs = RegionalID.Split(',');
                        for (int i = 0; i < RegionalIDs.Length; i++)
                        {
                            if (RegionalIDs[i] != "")
                            {
                                // Clears UserCode on each listed regional and removes its
                                // housekeeper rows. The returned status depends only on the last
                                // regional update, not on the delete.
                                result = DbHelperSQL.ExecuteSql("update Tb_HSPR_IncidentRegional set UserCode='' where RegionalID='" + RegionalIDs[i].Replace("'", "''") + "'");
                                //先删除    
                                DbHelperSQL.ExecuteSql("DELETE Tb_HSPR_IncidentAcceptHousekeeper WHERE IncidentID='" + RegionalIDs[i].ToString().Replace("'", "''") + "'");
                            }
                        }
                        if (result > 0)
                        {
                            resultInfo = "true";
                        }
                        else
                        {
                            resultInfo = "false";
                        }
                    }
                    catch
                    {
                        resultInfo = "false";
                    }
                    #endregion
                    break;
            }
            return resultInfo;
        }

        /// <summary>
        /// 根据区域编号查询查询报事区域信息
        /// </summary>
        /// <param name="Row"></param>
        /// <param name="strRegionalID"></param>
        /// <returns></returns>
        public string GetIncidentObjectList(DataRow Row, string strRegionalID)
        {
            int pCount = 0, rCount = 0;
            System.Text.StringBuilder condition = new System.Text.StringBuilder();
            // Keeps objects under active locations of the given regional. Rows with a null
            // ObjectIsDelete are kept, as well as rows where it is 0.
            condition.Append(string.Format(" AND RegionalID = {0} AND LocationIsDelete = 0 AND (ObjectIsDelete IS NULL OR ObjectIsDelete = 0) ", AppGlobal.StrToLong(strRegionalID)));
            // Page size and index come from the caller's row, and results are ordered by ObjectID.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out pCount, out rCount, condition.ToString(), Convert.ToInt32(Row["page"]), Convert.ToInt32(Row["rows"].ToString()), "ObjectID", 0, "view_HSPR_IncidentObject_Filter", "ObjectID");
            string resultInfo = JSONHelper.ToEasyUiGrid(ds);
            return resultInfo;
        }
    }
}
