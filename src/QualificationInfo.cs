/*
 * Manages qualification records for an organisation or community: Operate dispatches save, list
 * and delete requests, and public helpers fetch a single model or a page of rows. The organisation
 * code comes from the request when the column exists and from the login otherwise, and it is the
 * only filter the list uses. GetModel and GetModelByQualificationId each build a full SELECT
 * starting with "WHERE 1=1" so that every extra condition can begin with "and". Single quotes in
 * string values are doubled before they are placed in SQL.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Text;
using ELBELIA.BLL.HSPR;
using Newtonsoft.Json.Linq;

namespace Libraries
{
    /// <summary>
    /// 资质信息
    /// </summary>
    public class QualificationInfo : PubInfo
    {
        public override String Operate(String OpType, DataTable Data)
        {
            String es = "";
            int intPage, intCount;
            // Only the first row is read; an empty table throws.
            DataRow dr = Data.Rows[0];

            DataSet ds = new DataSet();

            string QualificationID = string.Empty;
            string OrganCode = string.Empty;

            if (Data.Columns.Contains("QualificationID"))
                QualificationID = dr["QualificationID"].ToString();

            // An OrganCode column that is present but blank stays empty, and then the list has no
            // organisation condition.
            if (Data.Columns.Contains("OrganCode"))
                OrganCode = dr["OrganCode"].ToString();
            else
                OrganCode = Bp.LoginOrganCode;

            StringBuilder strb = new StringBuilder();

            switch (OpType)
            {
                //保存
                case "Insert":
                    // Insert returns the business layer's Add or Update result, so only a positive
                    // value reports success.
                    if (Insert(dr) > 0)
                        es = "true|保存成功";
                    else
                        es = "false|保存失败";
                    break;

                //添加检索功能
                case "GetList":
                    // Doubling single quotes keeps the code inside its SQL string literal; no
                    // deleted-flag condition is applied here.
                    if (!string.IsNullOrEmpty(OrganCode))
                    {
                        strb.Append(" and OrganCode = '" + OrganCode.Replace("'", "''") + "' ");
                    }

                    // Goes through this class's own GetList wrapper and sorts on QualificationID.
                    ds = GetList(out intPage, out intCount, strb.ToString(), Convert.ToInt32(dr["page"]), Convert.ToInt32(dr["rows"].ToString()), "QualificationID", 1);

                    es = JSONHelper.ToEasyUiGrid(ds);

                    break;
                // The operation name is "Delete" here, not the lowercase "deletes" used by the
                // sibling handlers.
                case "Delete":
                    try
                    {
                        new Bll_Tb_HSPR_QualificationInfo().Delete(QualificationID);
                        es = "true";
                    }
                    catch (Exception)
                    {
                        es = "false";
                    }
                    break;
                    
            }

            return es;
        }

        int Insert(DataRow Row)
        {
            int i = 0;
            var ls = new ELBELIA.Model.HSPR.Tb_HSPR_QualificationInfo(); 
            ls = BaseModel<ELBELIA.Model.HSPR.Tb_HSPR_QualificationInfo>.ToModel(Row); 

            // A new record gets a GUID and either an organisation or a community: OrganCode when
            // the login's community converts to 0, otherwise CommID, never both.
            if (string.IsNullOrEmpty(ls.QualificationID))
            {
                ls.QualificationID = System.Guid.NewGuid().ToString();
                if (AppGlobal.StrToInt(Bp.LoginCommID) == 0)
                {
                    ls.OrganCode = Bp.LoginOrganCode;
                }
                else
                {
                    ls.CommID = AppGlobal.StrToInt(Bp.LoginCommID);
                }
                try
                {
                    i = new Bll_Tb_HSPR_QualificationInfo().Add(ls);
                }
                catch (Exception)
                {
                    i = 0;
                }
            }
            else
            {
                try
                {
                    i = new Bll_Tb_HSPR_QualificationInfo().Update(ls);
                }
                catch (Exception)
                {
                    i = 0;
                }
            }
            return i;
        }


        /// <summary>
        /// 获取实体类
        /// </summary>
        /// <param name="OrganCode"></param>
        /// <returns></returns>
        public ELBELIA.Model.HSPR.Tb_HSPR_QualificationInfo GetModel(string OrganCode)
        {
            // "WHERE 1=1" lets each optional condition below begin with " and".
            StringBuilder strb = new StringBuilder();
            strb.Append("SELECT * FROM Tb_HSPR_QualificationInfo WHERE 1=1");
            
            // Compares the raw string with "0", so only that exact text skips the community
            // condition.
            if (Bp.LoginCommID != "0")
            {
                strb.Append(" and CommID = " + AppGlobal.StrToInt(Bp.LoginCommID));
            }
            if (!string.IsNullOrEmpty(OrganCode))
            {
                strb.Append(" and OrganCode = '" + OrganCode.Replace("'", "''") + "'");
            }
            
            var Model = new ELBELIA.BLL.HSPR.Bll_Tb_HSPR_QualificationInfo().GetModel(strb.ToString());
            return Model;
        }

        /// <summary>
        /// 获取实体
        /// </summary>
        /// <param name="QualificationId"></param>
        /// <returns></returns>
        public ELBELIA.Model.HSPR.Tb_HSPR_QualificationInfo GetModelByQualificationId(string QualificationId)
        {
            StringBuilder strb = new StringBuilder();
            strb.Append("SELECT * FROM Tb_HSPR_QualificationInfo WHERE 1=1");
            // A null ID is treated as an empty string, and single quotes are doubled.
            strb.Append("and QualificationId = '" + (QualificationId ?? "").Replace("'", "''") + "'");

            var Model = new ELBELIA.BLL.HSPR.Bll_Tb_HSPR_QualificationInfo().GetModel(strb.ToString());
            return Model;
        }

        /// <summary>
        /// 根据条件获取列表
        /// </summary>
        /// <param name="PageCount"></param>
        /// <param name="Counts"></param>
        /// <param name="strWhere"></param>
        /// <param name="PageIndex"></param>
        /// <param name="PageSize"></param>
        /// <param name="SortField"></param>
        /// <param name="sort"></param>
        /// <returns></returns>
        public DataSet GetList(out int PageCount, out int Counts, string strWhere, int PageIndex, int PageSize, string SortField, int sort)
        {
            // Passes every argument straight through; PageCount and Counts come back from the
            // business layer.
            DataSet ds = new Bll_Tb_HSPR_QualificationInfo().GetList(out PageCount, out Counts, strWhere, PageIndex, PageSize, SortField, sort);
            return ds;
        }
    }
}
