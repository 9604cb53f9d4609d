/*
 * Serves bank account records for one operation code, which picks the branch. It first reads the
 * optional BID, CommpanyName and BankName values from the first row of the incoming table. GetList
 * builds a filter fragment and returns one page as EasyUI grid JSON. deletes removes a record by
 * BID, and getselect runs a joined query whose rows feed a dropdown. Each branch catches its own
 * exceptions. An unknown operation code returns an empty string.
 */
using DBUtility;
using System;
using System.Data;
using System.Linq;
using System.Text;

using DBComTables.HSPR;
using HM.BLL.HSPR;

namespace Libraries
{
    public class BankAccountInfoSet : PubInfo
    {
        /**0 操作 **/
        public override string Operate(string OpType, DataTable Data)
        {
            string sRow = "";

            // Data needs at least one row, because Rows[0] throws before any branch runs.
            DataRow dr = Data.Rows[0];

            DataSet ds = new DataSet();
            string sBID = string.Empty;
            string sCommpanyName = string.Empty;
            string sBankName = string.Empty;

            StringBuilder strWhereSql = new StringBuilder();


            // A missing column leaves the value empty, so the matching filter below is skipped.
            if (Data.Columns.Contains("BID"))
            {
                sBID = dr["BID"].ToString();
            }
            if (Data.Columns.Contains("CommpanyName"))
            {
                sCommpanyName = dr["CommpanyName"].ToString();
            }
            if (Data.Columns.Contains("BankName"))
            {
                sBankName = dr["BankName"].ToString();
            }

            switch (OpType)
            {
                case "GetList":
                    try
                    {
                        //在此设置查询条件
                        strWhereSql.Append(" and isnull(IsDelete,0)!=1");
                        // When LoginCommID is "0", no CommID condition is added and every
                        // community's rows are listed.
                        if (Bp.LoginCommID != "0") //非集团登陆 0
                        {
                            strWhereSql.Append(" and CommID = " + AppGlobal.StrToInt(Bp.LoginCommID) + "");
                        }
                        // An organisation code of "01" adds no OrganCode condition, so all
                        // organisations are listed.
                        if (Bp.LoginOrganCode != "01") //非集团登陆
                        {
                            strWhereSql.Append(" and OrganCode = '" + Bp.LoginOrganCode + "'");
                        }
                        if (!string.IsNullOrEmpty(sCommpanyName))
                        {
                            // Single quotes are doubled, so O'Neil becomes O''Neil inside the SQL
                            // literal.
                            strWhereSql.Append(" and CommpanyName like '%" + sCommpanyName.Replace("'", "''") + "%'");
                        }
                        if (!string.IsNullOrEmpty(sBankName))
                        {
                            strWhereSql.Append(" and BankName like '%" + sBankName.Replace("'", "''") + "%'");
                        }


                        int recordCount = 0, pageCount = 0;
                        // The row must carry numeric page and rows values, and results are sorted
                        // by BID.
                        ds = new Bll_Tb_HSPR_BankAccountInfoSet().GetList(ref recordCount, ref pageCount, strWhereSql.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "BID", 1);
                        Bp.LoginExcelSQL = strWhereSql.ToString();
                        sRow = JSONHelper.ToEasyUiGrid(ds);
                    }
                    catch (Exception e)
                    {
                        // The request row needs a path column for logging. On failure sRow stays
                        // empty, so the caller gets "" rather than "false".
                        AppGlobal.LogError(e, dr["path"].ToString());
                    }
                    break;
                case "deletes":
                    try
                    {
                        // Without a BID column an empty string is passed. Any exception turns the
                        // reply into "false".
                        new Bll_Tb_HSPR_BankAccountInfoSet().Delete(sBID);
                        sRow = "true";
                    }
                    catch (Exception)
                    {
                        sRow = "false";
                    }
                    break;
                /*动态加载下拉框*/
                case "getselect":
                    try
                    {
                        // WHERE 1=1 lets every later condition be appended with a leading and.
                        string sql_getselect = @"SELECT A.BankName,A.BankAccount,B.CommName FROM Tb_HSPR_BankAccountInfoSet A
                                        left join Tb_HSPR_Community B on A.CommID = B.CommID WHERE 1=1 and ISNULL(A.IsDelete,0)<>1 ";
                        //代开发商
                        if (Data.Columns.Contains("hiSearchOrganCode") && dr["hiSearchOrganCode"] != null)
                        {
                            // The test compares against null, not DBNull, so a present column with
                            // a DBNull value still takes this branch.
                            sql_getselect += " and A.OrganCode like '" + dr["hiSearchOrganCode"].ToString().Replace("'", "''") + "%'";
                        }
                        else//菜单查询
                        {
                            // Otherwise the row must contain SelOrganCode. The SQL left(...,2)
                            // keeps its first two characters, so "0102" matches OrganCode "01".
                            if (!string.IsNullOrEmpty(dr["SelOrganCode"].ToString()))
                            {
                                sql_getselect += " and A.OrganCode = left('" + dr["SelOrganCode"].ToString().Replace("'", "''") + "',2)";
                            }
                        }

                        if (!string.IsNullOrEmpty(sBankName))
                        {
                            sql_getselect += " and BankName like '%" + sBankName.Replace("'", "''") + "%'";
                        }

                        // Only a positive community ID narrows the list, so "0" adds no condition.
                        if (AppGlobal.StrToInt(Bp.LoginCommID)>0)
                        {
                            sql_getselect += " and A.Commid = '" + Bp.LoginCommID + "'";
                        }


                        DataSet ds_getselect = new HM.DBUtility.DbHelperSQLP(HM.DBUtility.PubConstant.PrivateConnectionString).Query(sql_getselect.ToString());
                        sRow = JSONHelper.DataTableToEasyUiJson(ds_getselect.Tables[0]);
                        Bp.LoginExcelSQL = strWhereSql.ToString();
                    }
                    catch (Exception)
                    {
                        // Errors here return "false" and are not logged.
                        sRow = "false";
                    }
                    break;
            }
            return sRow;
        }

    }
}
