/*
 * Lists incident objects for one location as paged EasyUI grid JSON. Only OpType "search" is
 * handled: it filters out rows that any of three delete flags mark as deleted, adds optional name
 * prefixes, and pages a derived table that joins the object view to its object and regional rows.
 */
using System;
using System.Linq;
using System.Web;
using HM.DBUtility;
using Common;
using System.Data;
using System.Data.SqlClient;
using System.Web.SessionState;
using System.DirectoryServices;
using BaseInfo;
using DBComTables;
using Model;
using DBComTables.HSPR;
using System.Text;

namespace Libraries
{
    /// <summary>
    /// 客户设置
    /// </summary>
    public class IncidentObject : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            // This method uses a new BasePage of its own for the connection string and community,
            // where the other handlers use Bp.
            BasePage bp = new BasePage();
            string res = string.Empty;
            EasyUiTree etree = new EasyUiTree();
            DataSet ds = new DataSet();
            // GetList fills the totals, but they are not included in the result.
            int totalRecord; int totalPage;
            DataRow dr = Data.Rows[0];
            StringBuilder strWhere = new StringBuilder();
            #region 变量声明
            string RegionalID = string.Empty;   //区域ID
            string RegionalPlace = string.Empty;   //楼宇名称
            string RegionalName = string.Empty;   //栋座名称
            string ObjectName = string.Empty;   //单元名称
            #endregion
            if (Data.Columns.Contains("RegionalID"))
            {   //区域Id
                RegionalID = dr["RegionalID"].ToString();
            }
            if (Data.Columns.Contains("RegionalPlace"))
            {   //楼宇名称
                RegionalPlace = dr["RegionalPlace"].ToString();
            }
            if (Data.Columns.Contains("RegionalName"))
            {   //栋座名称
                RegionalName = dr["RegionalName"].ToString();
            }
            if (Data.Columns.Contains("ObjectName"))
            {   //单元名称
                ObjectName = dr["ObjectName"].ToString();
            }

            DBComTables.HSPR.TbHSPRIncidentObject tb = new DBComTables.HSPR.TbHSPRIncidentObject();
            tb = BaseInfo.BaseModel<DBComTables.HSPR.TbHSPRIncidentObject>.ToModel(Data.Rows[0]);
            tb.CommID = AppGlobal.StrToInt(bp.LoginCommID);
            switch (OpType)
            {
                case "search":
                    #region 查询
                    // The RegionalID value from the request is matched against LocationID.
                    // Isnull(...,0) = 0 treats a NULL delete flag as not deleted.
                    strWhere.Append(string.Format(" and Isnull(ObjectIsDelete,0) = 0 and Isnull(RegionalIsDelete,0) = 0 and Isnull(LocationIsDelete,0) = 0 And LocationID='{0}'  ", RegionalID.Replace("'", "''")));
                    if (RegionalPlace.Trim() != "")
                    {
                        // These filters are prefix matches with single quotes doubled, so "A"
                        // matches "A1" but not "BA".
                        strWhere.Append(" and RegionalPlace like '" + RegionalPlace.Replace("'", "''") + "%' ");
                    }
                    if (RegionalName.Trim() != "")
                    {
                        strWhere.Append(" and RegionalName like '" + RegionalName.Replace("'", "''") + "%' ");
                    }
                    if (ObjectName.Trim() != "")
                    {
                        strWhere.Append(" and ObjectName like '" + ObjectName.Replace("'", "''") + "%' ");
                    }

                    // The derived table is aliased D and passed in place of a table name. The
                    // joins supply CommID, RegionalIsDelete and RegionalName, which the view
                    // lacks.
                    string viewStr = @" (SELECT E.*, B.CommID, C.IsDelete AS RegionalIsDelete, C.RegionalName FROM view_HSPR_IncidentObject_Filter AS E " +
"  LEFT JOIN Tb_HSPR_IncidentObject AS B ON E.ObjectID = B.ObjectID " +
"  LEFT JOIN dbo.Tb_HSPR_IncidentRegional AS C ON E.RegionalID = C.RegionalID) AS D ";

                    // Rows are sorted and keyed on ObjectID, and the request must carry numeric
                    // page and rows values.
                    ds = BaseGetData.GetList(bp.LoginSQLConnStr, out totalRecord, out totalPage, strWhere.ToString(),
                        Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "ObjectID", 1, viewStr, "ObjectID");
                    res = JSONHelper.ToEasyUiGrid(ds);
                    #endregion
                    break;

            }

            // Any OpType other than "search" returns the empty string.
            return res;
        }



    }
}
