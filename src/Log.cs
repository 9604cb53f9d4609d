/*
 * Returns one page of the system log as grid JSON, filtered by the search fields in the first row
 * of the request.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using ELBELIA.DBUtility;
using ELBELIA.BLL;


namespace Libraries
{
    /// <summary>
    /// 功能描述：日志模块
    /// 创建时间： 2016/03/16
    /// </summary>
    public class Log : PubInfo
    {
        #region 构造函数

        #endregion

        private BasePage Bp = new BasePage();

        #region AJAX调用入口

        public override string Operate(string OpType, DataTable Data)
        {
            string jsonResult = "";
            EasyUiTree tree = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow dr = Data.Rows[0];
            var sb = new System.Text.StringBuilder();

            switch (OpType)
            {
                case "LogList":
                    jsonResult = LogList(Data);
                    break;
            }
            return jsonResult;

        }

        private string LogList(DataTable Data)
        {
            DataRow dr = Data.Rows[0];
            string strWhere = "";
            // Each pair names a request column and the kind tag BaseFun.ConvertSearchSql receives
            // for it: mindate for the start time, maxdate for the end time and string for the
            // others.
            string[,] Information = 
                                { 
                                   {"StartLogTime","mindate"},
                                   {"EndLogTime","maxdate"},
                                   {"LocationIP","string"},
                                   {"CommName","string"},
                                   {"OperateName","string"},
                                   {"Memo","string"},
                                   {"DepName","string"},
                                   {"UserName","string"}
                                };
            strWhere = BaseFun.ConvertSearchSql(dr, Information);

            // A role name filter keeps the log entries whose ManagerCode belongs to a user holding
            // a role whose name contains the text, with quotes doubled.
            if (dr["RoleName"].ToString() != "")
            {
                strWhere = strWhere + " AND ManagerCode IN(SELECT UserCode FROM View_Sys_UserRole_Filter WHERE RoleName LIKE '%" + dr["RoleName"].ToString().Replace("'", "''") + "%')";
            }
            int noPageCount = 0, PageCount = 0;
            // The page and rows values in the request choose which page of view_Sys_Log_Filter is
            // returned.
            DataSet ds = BaseGetData.GetList(this.Bp.LoginSQLConnStr, out noPageCount, out PageCount, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "LogTime", 1, "view_Sys_Log_Filter", "LogCode");
            string jsonResult = JSONHelper.ToEasyUiGrid(ds);
            return jsonResult;

        }
        #endregion
    }
}
