/*
 * Serves notice and community-convention requests by choosing a branch from OpType and reading
 * only the first row of Data. Search turns the date and heading columns into a WHERE fragment and
 * pages Tb_Service_Affiche into EasyUI grid JSON. GetCommIntro reads one organisation's Intro
 * text, and SetCommIntro replaces it by deleting and then inserting. Several branches set the
 * shared static DbHelperSQL.ConnectionString to the login connection. GetList sets that static to
 * the public connection while the paging procedure runs, then sets it back to the login
 * connection, so anything that reads the static afterwards depends on that order.
 */
using System;
using System.Data;
using HM.DBUtility;
using System.Data.SqlClient;
using System.Linq.Expressions;
using System.Web.Security;
using System.Web.UI;
using System.Web;
using BusinessRule;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Newtonsoft.Json;
using DbHelperSQL = HM.DBUtility.DbHelperSQL;

namespace Libraries
{
    public class Affiche : PubInfo
    {
        #region 重载接口
        public override string Operate(string OpType, DataTable Data)
        {
            string _ret = "";
            DataSet _ds = new DataSet();
            // An empty Data table throws here, before any branch runs. An OpType that matches no
            // case returns an empty string.
            DataRow dr = Data.Rows[0];
            switch (OpType)
            {
                case "Search":

                    #region 单位信息栏

                    int PageCount, Counts;
                    // Each pair maps a request column to the filter kind that
                    // BaseFun.ConvertSearchSql applies to it: mindate, maxdate or string.
                    string[,] _ParaFlds
                             = { { "BeginDate", "mindate" },
                           { "EndDate", "maxdate" },
                            { "Heading", "string" }
                             };
                    string strWhere = BaseFun.ConvertSearchSql(dr, _ParaFlds);
                    // Sorts on BeginDate with flag 1 and uses InfoID as the key. The page and rows
                    // values come from the grid request, so a missing or non-numeric value throws
                    // here.
                    _ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, strWhere.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "BeginDate", 1, "Tb_Service_Affiche", "InfoID");
                    _ret = JSONHelper.ToEasyUiGrid(_ds);
                    // Leaves the shared static connection pointing at the login database for later
                    // code that uses it.
                    DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
                    #endregion
                    break;
                case "GetCommIntro":
                    #region 小区公约获取
                    DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
                    // Doubling each single quote keeps the organisation code inside its SQL
                    // literal. The query asks for page 1 of 10 rows, ordered by Id.
                    _ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out PageCount, out Counts, " and OrganCode='" + dr["OrganCode"].ToString().Replace("'", "''") + "' ", 1, 10, "Id", 1, "Tb_hspr_commIntro", "Id");
                    _ret = "";
                    // With no row the result stays empty. When several rows match, only the first
                    // row's Intro is returned.
                    if (_ds.Tables[0].Rows.Count > 0)
                        _ret = _ds.Tables[0].Rows[0]["Intro"].ToString();
                    break;
                    #endregion

                    #region 小区公约保存

                case "SetCommIntro":
                    DbHelperSQL.ConnectionString = Bp.LoginSQLConnStr.ToString();
                    // Running the delete before the insert makes the save an overwrite: when both
                    // succeed, the organisation is left with just the row written here.
                    string strDelete = @" delete Tb_hspr_commIntro where organcode='" + dr["OrganCode"].ToString().Replace("'", "''") + @"'";
                    new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString).ExecuteSql(strDelete);

                    // Both values get the same quote doubling. For example, It's is written as
                    // It''s in the statement and stored as It's.
                    string strInsert = @"insert into Tb_hspr_commIntro(OrganCode,Intro) values('" + dr["OrganCode"].ToString().Replace("'", "''") + @"','" + dr["Intro"].ToString().Replace("'", "''") + @"')";
                    new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString).ExecuteSql(strInsert);
                    // Returns true whenever neither ExecuteSql call throws. An exception
                    // propagates out of Operate.
                    _ret = "true";
                    break;
                    #endregion
                default:
                    break;

            }
            return _ret;
        }
        #endregion 重载接口

        #region 私有方法
        #region Ph06获取取数据方法 GetList(6)
        /// <summary>
        /// 获得数据列表 分页
        /// </summary>
        public DataSet GetList(string LoginSQLConnStr, out int PageCount, out int Counts, string StrCondition, int PageIndex, int PageSize, string SortField, int Sort, string SQLView, string SQLParaKey)
        {
            // The static connection points at the public database for the duration of the call and
            // is set to LoginSQLConnStr before the method returns, while the procedure itself runs
            // on PrivateConnectionString.
            DbHelperSQL.ConnectionString = PubConstant.PublicConnectionString.ToString();
            SqlParameter[] parameters = {
					        new SqlParameter("@FldName", SqlDbType.VarChar, 255),
					        new SqlParameter("@PageSize", SqlDbType.Int),
					        new SqlParameter("@PageIndex", SqlDbType.Int),
					        new SqlParameter("@FldSort", SqlDbType.VarChar, 1000),
					        new SqlParameter("@Sort", SqlDbType.Int),
					        new SqlParameter("@StrCondition", SqlDbType.VarChar, 8000),
					        new SqlParameter("@Id", SqlDbType.VarChar, 50),
					        new SqlParameter("@PageCount", SqlDbType.Int, 4, ParameterDirection.Output, false, 0, 0,
						        string.Empty, DataRowVersion.Default, null),
					        new SqlParameter("@Counts", SqlDbType.Int, 4, ParameterDirection.Output, false, 0, 0,
						        string.Empty, DataRowVersion.Default, null)};
            parameters[0].Value = "*";
            parameters[1].Value = PageSize;
            parameters[2].Value = PageIndex;
            parameters[3].Value = SortField;
            parameters[4].Value = Sort;
            // StrCondition is appended after WHERE 1=1, so it must be empty or begin with AND. For
            // example, view Tb_X with condition " and A=1" gives SELECT * FROM Tb_X WHERE 1=1  and
            // A=1.
            parameters[5].Value = "SELECT * FROM " + SQLView + " WHERE 1=1 " + StrCondition.ToString() + "";
            parameters[6].Value = SQLParaKey;
            DataSet ds = new DbHelperSQLP(PubConstant.PrivateConnectionString).RunProcedure("Proc_System_TurnPage", parameters, "RetDataSet");
            // The output parameters are only read after RunProcedure returns.
            PageCount = Convert.ToInt32(parameters[7].Value);
            Counts = Convert.ToInt32(parameters[8].Value);
            DbHelperSQL.ConnectionString = LoginSQLConnStr;
            return ds;
        }
        #endregion
        #endregion 私有方法
    }
}
