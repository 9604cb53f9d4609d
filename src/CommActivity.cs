/*
 * Dispatches community-activity operations, chosen by an operation string, to private handlers
 * that each read their inputs from the first row of the DataTable and answer with a string. List
 * turns optional search criteria into a filter and returns one page from a view as EasyUI grid
 * JSON. Save picks Edit or Insert from the row's own OpType. Edit, Del, Shield and IsRun first use
 * IsLoginCommActivity to confirm the activity belongs to the logged-in community, then call
 * TWBusinRule on the login connection string.
 */
using System;
using System.Collections.Generic;
using Libraries;
using System.Data;
using DBComTables.Common;
using System.Web;

namespace Libraries
{
    /// <summary>
    /// 社交活动管理
    /// </summary>
    public class CommActivity : PubInfo
    {
        /// <summary>
        /// An OpType matching none of the five cases (matching is case-sensitive) leaves iResult at
        /// string.Empty, and the caller receives that.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string iResult = string.Empty;
            switch (OpType)
            {
                case "List":    //加载列表
                    iResult = List(Data);
                    break;
                case "Save":    //保存
                    iResult = Save(Data);
                    break;
                case "Del":     //删除
                    iResult = Del(Data);
                    break;
                case "Shield":  //屏蔽
                    iResult = Shield(Data);
                    break;
                case "IsRun":  //结束
                    iResult = IsRun(Data);
                    break;
            }
            return iResult;
        }

        /// <summary>
        /// 列表
        /// </summary>
        private string List(DataTable Data)
        {

            // Only the first row is read, and an empty table throws here; the same holds for every
            // handler below.
            DataRow dataRow0 = Data.Rows[0];
            // Every clause added below begins with " AND", so the finished filter also begins with
            // it and is passed to GetList as it stands.
            String sFilter = string.Empty;

            // CommID is required; a missing value, which a DBNull also turns into an empty string,
            // ends the search with "false".
            if (dataRow0["CommID"].ToString() == "")
                return "false";

            // A CommID of "12" adds " AND CommID=12".
            sFilter += " AND CommID=" + AppGlobal.StrToLong(dataRow0["CommID"].ToString());

            if (dataRow0["ActivitiesType"] != null && !string.IsNullOrEmpty(dataRow0["ActivitiesType"].ToString()))
                sFilter += " AND ActivitiesType='" + AppGlobal.ChkStr(dataRow0["ActivitiesType"].ToString()) + "'";

            if (dataRow0["ActivitiesTheme"] != null && dataRow0["ActivitiesTheme"].ToString() != "")
                sFilter += " AND ActivitiesTheme like '%" + AppGlobal.ChkStr(dataRow0["ActivitiesTheme"].ToString()) + "%'";

            if (dataRow0["CustName"] != null && dataRow0["CustName"].ToString() != "")
                sFilter += " AND CustName like '%" + AppGlobal.ChkStr(dataRow0["CustName"].ToString()) + "%'";

            String sstr = "";
            // A start date X adds "AND (ActivitiesStartDate is null or ActivitiesStartDate >=
            // convert(datetime, 'X'))", so activities with no start date still match.
            if (dataRow0["ActivitiesStartDate"] != null && dataRow0["ActivitiesStartDate"].ToString() != "")
            {
                sstr = AppGlobal.ChkStr(dataRow0["ActivitiesStartDate"].ToString());
                sstr = string.Format("convert(datetime, '{0}')", sstr);
                sFilter += " AND (ActivitiesStartDate is null or ActivitiesStartDate >= " + sstr + ")";

            }

            // In the same way, activities with no end date pass the end-date bound.
            if (dataRow0["ActivitiesEndDate"] != null && dataRow0["ActivitiesEndDate"].ToString() != "")
            {
                sstr = AppGlobal.ChkStr(dataRow0["ActivitiesEndDate"].ToString());
                sstr = string.Format("convert(datetime, '{0}')", sstr);
                sFilter += " AND (ActivitiesEndDate is null or  ActivitiesEndDate <= " + sstr + ")";
            }

            // "-1" turns this filter off; "0" matches rows with IsDelete 0 or null, and any other
            // value matches only IsDelete=1.
            if (dataRow0["IsDelete"] != null && dataRow0["IsDelete"].ToString() != "-1")
            {
                sstr = AppGlobal.ChkStr(dataRow0["IsDelete"].ToString());
                if (sstr == "0")
                {
                    sFilter += " AND (IsDelete=0 or IsDelete is null)";
                }
                else
                {
                    sFilter += " And IsDelete=1";
                }
            }
            // The null case is paired the other way here: "1" matches isRun 1 or null, and any
            // other value matches only isRun=0.
            if (dataRow0["isRun"] != null && dataRow0["isRun"].ToString() != "-1")
            {
                sstr = AppGlobal.ChkStr(dataRow0["isRun"].ToString());
                if (sstr == "1")
                {
                    sFilter += " AND (isRun=1 or isRun is null)";
                }
                else
                {
                    sFilter += " And isRun=0";
                }
            }
            int totalc, totalp;
            // page and rows come from the request row, and the filter is applied to
            // VIEW_HSPR_CommActivities_Filter; totalc and totalp are filled but not used after
            // this call.
            DataSet ds_Result = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalc, out totalp, sFilter.ToString(), Convert.ToInt32(dataRow0["page"]), Convert.ToInt32(dataRow0["rows"].ToString()), "ActivitiesID", 1, "VIEW_HSPR_CommActivities_Filter", "ActivitiesID");
            String jsonOutput = JSONHelper.ToEasyUiGrid(ds_Result);
            return jsonOutput;
        }

        /// <summary>
        /// 保存
        /// </summary>
        private string Save(DataTable Data)
        {
            DataRow dataRow0 = Data.Rows[0];
            String sResult = string.Empty;
            // An OpType other than "edit" or "insert" returns an empty string.
            if (dataRow0["OpType"] != null)
            {
                switch (dataRow0["OpType"].ToString())
                {
                    case "edit":	        //编辑            
                        sResult = Edit(Data);
                        break;
                    case "insert":	        //新增
                        sResult = Insert(Data);
                        break;

                }
            }
            return sResult;

        }

        /// <summary>
        /// 修改数据
        /// </summary>
        private string Edit(DataTable Data)
        {
            DataRow dataRow0 = Data.Rows[0];
            // When the ownership check fails, the reply is the same message as a failed update, so
            // the caller cannot tell the two cases apart.
            if (!IsLoginCommActivity(dataRow0))
                return "false:保存活动信息失败";

            DBComTables.HSPR.TbHSPRCommActivities model = new DBComTables.HSPR.TbHSPRCommActivities();
            // The instance created above is replaced at once by the model that ToModel builds from
            // the row.
            model = BaseModel<DBComTables.HSPR.TbHSPRCommActivities>.ToModel(dataRow0);
            try
            {
                BusinessRule.TWBusinRule h1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
                h1.HSPR_CommActivities_Update(ref model);
                return "true";
            }
            catch (Exception)
            {
                // Any exception from the update is reduced to this message, and its details are
                // dropped.
                return "false:保存活动信息失败";
            }
        }

        /// <summary>
        /// 新增数据
        /// </summary>
        private string Insert(DataTable Data)
        {
            DataRow dataRow0 = Data.Rows[0];

            DBComTables.HSPR.TbHSPRCommActivities model = new DBComTables.HSPR.TbHSPRCommActivities();
            model = BaseModel<DBComTables.HSPR.TbHSPRCommActivities>.ToModel(dataRow0);
            // A new GUID always replaces any ActivitiesID sent in the row. No ownership check is
            // made, because the ID is new.
            model.ActivitiesID = Guid.NewGuid().ToString();
            try
            {
                BusinessRule.TWBusinRule h1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
                h1.HSPR_CommActivities_Insert(ref model);
                return "true";
            }
            catch (Exception)
            {
                return "false:新增活动失败";
            }

        }

        /// <summary>
        /// 删除数据
        /// </summary>
        private string Del(DataTable Data)
        {
            DataRow dataRow0 = Data.Rows[0];
            if (!IsLoginCommActivity(dataRow0))
                return "false";
            // Exceptions from the delete are not caught here and reach the caller of Operate.
            BusinessRule.TWBusinRule h1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
            h1.HSPR_CommActivities_Delete(dataRow0["ActivitiesID"].ToString());
            return "true";
        }

        /// <summary>
        /// 屏蔽数据
        /// </summary>
        private string Shield(DataTable Data)
        {
            DataRow dataRow0 = Data.Rows[0];
            if (!IsLoginCommActivity(dataRow0))
                return "false";
            BusinessRule.TWBusinRule h1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
            // Shield and IsRun follow the same order as Del: ownership check, then one
            // business-rule call keyed by ActivitiesID.
            h1.HSPR_CommActivities_Shield(dataRow0["ActivitiesID"].ToString());
            return "true";
        }

        /// <summary>
        /// 结束活动数据
        /// </summary>
        private string IsRun(DataTable Data)
        {
            DataRow dataRow0 = Data.Rows[0];
            if (!IsLoginCommActivity(dataRow0))
                return "false";
            BusinessRule.TWBusinRule h1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
            h1.HSPR_CommActivities_IsRun(dataRow0["ActivitiesID"].ToString());
            return "true";
        }

        /// <summary>
        /// 活动属于登录小区
        /// </summary>
        private bool IsLoginCommActivity(DataRow dataRow0)
        {
            // True when the query gives back a non-null value, meaning a record has this
            // ActivitiesID under the logged-in community. The CommID compared comes from
            // Bp.LoginCommID, not from the row, and both values are passed as SQL parameters.
            return new ELBELIA.DBUtility.DbHelperSQLP(Bp.LoginSQLConnStr).GetSingle("SELECT 1 FROM Tb_HSPR_CommActivities WHERE ActivitiesID=@ActivitiesID AND CommID=@CommID",
                new System.Data.SqlClient.SqlParameter("@ActivitiesID", dataRow0["ActivitiesID"].ToString()), new System.Data.SqlClient.SqlParameter("@CommID", AppGlobal.StrToLong(Bp.LoginCommID))) != null;
        }
    }
}
