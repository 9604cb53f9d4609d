/*
 * Handles report road settings and tasks. List requests page through BaseGetData.GetList and are
 * rendered as EasyUI grid JSON. Road settings are saved and deleted through the BLL. A task is
 * soft-deleted with a direct update, and a task job is stopped through a stored procedure. Filters
 * are SQL fragments built from optional columns of the first row, with single quotes doubled. The
 * road-setting list uses the login connection, the manager and task queries use the report
 * connection, and the task soft delete uses the private connection.
 */
using System;
using System.Data;
using System.Text;
using Dapper;
using HM.DBUtility;
using System.Web.Security;
using Newtonsoft.Json;
using Microsoft.CSharp.RuntimeBinder;
using System.Web;
using Newtonsoft.Json.Linq;
using HM.Model.Sys;
using HM.BLL.Sys;

namespace Libraries
{
    /// <summary>
    /// RoadSetting 的摘要说明
    /// </summary>
    public class RoadSetting : PubInfo
    {
        BasePage Bp = new BasePage();
        public override string Operate(string OpType, DataTable Data)
        {
            string strRet = "";
            EasyUiTree objeasyuitree = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();
            switch (OpType)
            {
                case "getList":
                    strRet = List(Data);
                    break;
                case "Save":
                    strRet = Save(Data);
                    break;
                case "Del":
                    strRet = Del(Data); ;
                    break;
                case "DelJob":
                    strRet = DelJob(Data); ;
                    break;

                case "TaskSearch":
                    strRet=TaskSearch(Data);
                    break;
                case "DelTask":
                    // Setting IsDelete=1 keeps the row in place. TaskSearch hides it through its
                    // isnull(isdelete,0)=0 filter.
                    string sql = "update Rts.dbo.Tb_Task set IsDelete=1 where Id='" + dr["Id"].ToString().Replace("'", "''") + "'";
                    new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString).ExecuteSql(sql);
                    strRet = "true";
                    break;
                case "GetRoadManager":
                    strRet = GetRoadManager(Data);
                    break;
            }

            return strRet;
        }

        string GetRoadManager(DataTable Data)
        {
            int totalCount, pageCount;
            // The manager view lists only RoadXh values whose COUNTS is above zero.
            string strWhere = " AND  COUNTS > 0 ";
            DataRow dr = Data.Rows[0];

            // The Columns.Contains check lets callers leave RoadXh out. When it is present, the
            // text is wildcard-escaped, quote-doubled and wrapped in % for a contains match.
            if (dr.Table.Columns.Contains("RoadXh") && !string.IsNullOrEmpty(dr["RoadXh"].ToString()))
            {
                strWhere += " and RoadXh like '%" + AppGlobal.ToWildcard(dr["RoadXh"].ToString()).Replace("'", "''") + "%' ";
            }
            // The "page" and "rows" columns are required and must be numeric, because
            // Convert.ToInt32 throws otherwise.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out totalCount, out pageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "RoadXh", 0, "View_Tb_Sys_ReportRoadSetting_New", "RoadXh");
            string jsonText = JSONHelper.ToEasyUiGrid(ds);
            return jsonText;
        }
        string Del(DataTable Data)
        {

            DataRow dr = Data.Rows[0];
            // InfoId goes to the BLL unchanged, and the method reports "true" unless the delete
            // throws.
            new Bll_Tb_Sys_ReportRoadSetting().Delete(dr["InfoId"].ToString());

            return "true";
        }
        string Save(DataTable Data)
        {

            DataRow dr = Data.Rows[0];
            Tb_Sys_ReportRoadSetting model = new Tb_Sys_ReportRoadSetting();
            if (!string.IsNullOrEmpty(dr["InfoId"].ToString()))
            {
                model.InfoId = dr["InfoId"].ToString();

            }


            // IsDelete is reset to 0 on every save, so an edited row is visible again in List.
            model.IsDelete = 0;
            // The IsMax value is read from the column named "IsMax1".
            model.IsMax = AppGlobal.StrToInt(dr["IsMax1"].ToString());
            model.StartNo = AppGlobal.StrToInt(dr["StartNo"].ToString());
            model.RoadXh = AppGlobal.StrToInt(dr["RoadXh"].ToString());
            model.Remarks = dr["Remarks"].ToString();
            model.Note = dr["Note"].ToString();
            model.EndNo = AppGlobal.StrToInt(dr["EndNo"].ToString());

            // Only OpType "edit" updates, using the row's InfoId. Any other value inserts under a
            // fresh GUID, so an InfoId sent by the client is replaced on add.
            if (dr["OpType"].ToString() == "edit")
            {
                model.InfoId = dr["InfoId"].ToString();

                new Bll_Tb_Sys_ReportRoadSetting().Update(model);
            }
            else
            {
                model.InfoId = Guid.NewGuid().ToString();
                new Bll_Tb_Sys_ReportRoadSetting().Add(model);
            }

            return "true";
        }



        string List(DataTable Data)
        {
            int totalCount, pageCount;
            // Soft-deleted settings are excluded, and the rest are paged by InfoId from the base
            // table on the login connection.
            string strWhere = " and isnull(isdelete,0)=0";
            DataRow dr = Data.Rows[0];

            if (dr.Table.Columns.Contains("RoadXh") && !string.IsNullOrEmpty(dr["RoadXh"].ToString()))
            {
                strWhere += " and RoadXh like '%" + AppGlobal.ToWildcard(dr["RoadXh"].ToString()).Replace("'", "''") + "%' ";
            }
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out totalCount, out pageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "InfoId", 0, "Tb_Sys_ReportRoadSetting", "InfoId");
            string jsonText = JSONHelper.ToEasyUiGrid(ds);
            return jsonText;
        }

        string TaskSearch(DataTable Data)
        {
            int totalCount, pageCount;
            string strWhere = " and isnull(isdelete,0)=0";
            DataRow dr = Data.Rows[0];
            
            if (dr.Table.Columns.Contains("PipeCode") && !string.IsNullOrEmpty(dr["PipeCode"].ToString()))
            {
                // PipeCode must match exactly. UserName and TaskName are contains matches and,
                // unlike RoadXh, are not passed through ToWildcard.
                strWhere += " and PipeCode = '"+dr["PipeCode"].ToString().Replace("'", "''")+"' ";
            }
            if (dr.Table.Columns.Contains("UserName") && !string.IsNullOrEmpty(dr["UserName"].ToString()))
            {
                strWhere += " and UserName like '%" + dr["UserName"].ToString().Replace("'", "''") + "%' ";
            }
            if (dr.Table.Columns.Contains("TaskName") && !string.IsNullOrEmpty(dr["TaskName"].ToString()))
            {
                strWhere += " and TaskName like '%" + dr["TaskName"].ToString().Replace("'", "''") + "%' ";
            }
            if (dr.Table.Columns.Contains("State") && !string.IsNullOrEmpty(dr["State"].ToString()))
            {
                // The three recognised State texts map to Curr ranges: 1 to 98, exactly 0, and 99
                // or 100. Any other State text adds no filter.
                if (dr["State"].ToString()=="统计中")
                    strWhere += " and Curr  > 0 and Curr <99 ";
                else if (dr["State"].ToString()=="未开始")
                    strWhere += " and Curr = 0   ";
                else if (dr["State"].ToString()=="已完成")
                    strWhere += " and Curr in (100,99)   ";
            }

            // Tasks are paged from View_Tb_Task by StartDate, with order flag 1 and key Id.
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLRpConnStr, out totalCount, out pageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "StartDate", 1, "View_Tb_Task", "Id");
            string jsonText = JSONHelper.ToEasyUiGrid(ds);
            return jsonText;
        }
        string DelJob(DataTable Data)
        {

            DataRow dr = Data.Rows[0];

            string strRet = "true";
            string UserCode = dr["UserCode"].ToString();
            string TaskName = dr["TaskName"].ToString();
            // The job name is UserCode and TaskName joined by an underscore. For example, "U001"
            // and "Daily" give exec Proc_Task_StopJob 'U001_Daily'.
            string sql = " exec Proc_Task_StopJob '" + (UserCode + "_" + TaskName).Replace("'", "''") + "'";

            // A failure is caught and its message is returned in place of "true", so callers must
            // compare the result with "true".
            try
            {
                new HM.DBUtility.DbHelperSQLP(Bp.LoginSQLRpConnStr).ExecuteSql(sql);
            }
            catch (Exception e)
            {
                strRet = e.Message;
            }

            return strRet;
        }
        

    }
}
