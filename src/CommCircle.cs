/*
 * Handles list, save and delete requests for community circles, always reading the first row of
 * the incoming DataTable. Operate picks a method by operation name, and Save picks again by the
 * row's own OpType column, going to Edit or Insert. List builds a SQL filter string, pages through
 * a filtered view and returns grid JSON. The write methods map the row onto a circle model and
 * pass it to the business-rule layer, returning "true" or a "false:" message.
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
    /// 圈子管理
    /// </summary>
    public class CommCircle : PubInfo
    {
        /// <summary>
        /// An operation name matching no case leaves iResult empty, so the caller gets an empty
        /// string rather than an error.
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
            }
            return iResult;
        }

        /// <summary>
        /// 列表
        /// </summary>
        private string List(DataTable Data)
        {
            // Only the first row is used; an empty table throws here.
            DataRow dataRow0 = Data.Rows[0];
            // The filter begins with a leading AND so each later clause can be appended the same
            // way; only rows with IsDelete = 0 are listed.
            String sFilter = " AND IsDelete = 0";

            // Without a CommID no query runs, and the caller gets the plain string "false" instead
            // of grid JSON.
            if (dataRow0["CommID"].ToString() == "")
                return "false";

            // CommID passes through StrToLong before it is concatenated, so it goes in unquoted as
            // a number.
            sFilter += " AND CommID=" + AppGlobal.StrToLong(dataRow0["CommID"].ToString());

            if (dataRow0["CircleName"] != null && dataRow0["CircleName"].ToString() != "")
                sFilter += " AND CircleName like '%" + AppGlobal.ChkStr(dataRow0["CircleName"].ToString()) + "%'";

            int totalc, totalp;
            // Paging comes from the row's page and rows columns, and results are ordered by
            // CircleIndex with CircleID as the key; totalc and totalp are filled but not read
            // here.
            DataSet ds_Result = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalc, out totalp, sFilter.ToString(), Convert.ToInt32(dataRow0["page"]), Convert.ToInt32(dataRow0["rows"].ToString()), "CircleIndex", 1, "View_Tb_HSPR_CommunityCircle_Filter", "CircleID");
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
            // An OpType other than "edit" or "insert" matches neither case and returns an empty
            // string.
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

            DBComTables.HSPR.TbHSPRCommunityCircle model = new DBComTables.HSPR.TbHSPRCommunityCircle();
            model = BaseModel<DBComTables.HSPR.TbHSPRCommunityCircle>.ToModel(dataRow0);
            try
            {
                BusinessRule.TWBusinRule h1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
                h1.HSPR_CommunityCircle_Update(ref model);
                return "true";
            }
            catch (Exception)
            {
                // Any exception from the update is caught, and the caller sees only this fixed
                // message after "false:".
                return "false:保存圈子信息失败";
            }
        }

        /// <summary>
        /// 新增数据
        /// </summary>
        private string Insert(DataTable Data)
        {
            DataRow dataRow0 = Data.Rows[0];

            DBComTables.HSPR.TbHSPRCommunityCircle model = new DBComTables.HSPR.TbHSPRCommunityCircle();
            model = BaseModel<DBComTables.HSPR.TbHSPRCommunityCircle>.ToModel(dataRow0);
            // A new GUID replaces whatever CircleID the row carried, so each insert gets a fresh
            // key.
            model.CircleID = Guid.NewGuid().ToString();
            try
            {
                BusinessRule.TWBusinRule h1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
                h1.HSPR_CommunityCircle_Insert(ref model);
                return "true";
            }
            catch (Exception)
            {
                return "false:新增圈子失败";
            }

        }

        /// <summary>
        /// 删除数据
        /// </summary>
        private string Del(DataTable Data)
        {
            DataRow dataRow0 = Data.Rows[0];
            BusinessRule.TWBusinRule h1 = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr);
            // Deletion is by CircleID alone and has no try/catch, unlike Edit and Insert, so a
            // failure propagates to the caller instead of returning a "false" string.
            h1.HSPR_CommunityCircle_Delete(dataRow0["CircleID"].ToString());
            return "true";
        }
    }
}
