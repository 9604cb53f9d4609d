/*
 * Lists, saves and deletes service-person records for a community. Operate dispatches on OpType to
 * private handlers that read only Rows[0]. List requires CommID, adds substring filters on sign,
 * name and phone, and pages view_HSPR_ServPerson_Filter by PersonID into grid JSON. Save chooses
 * Edit or Insert from the row's OpType column; both map the row to TbHSPRServPerson and call
 * TWBusinRule on Bp.LoginSQLConnStr. Del removes a record by PersonID. Replies are "true",
 * "false", a "false:" message, or empty for an unknown operation.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Runtime.Serialization.Json;
using System.Data;
using System.Data.SqlClient;
using Newtonsoft.Json;
using DBComTables.HSPR;
using BusinessRule;
using DBComTables.BasicInfo;

namespace Libraries
{
    /// <summary>
    /// Its only public member is the Operate override; all other handlers are private.
    /// </summary>
    public class ServicePerson : PubInfo
    {
        /// <summary>
        /// 登记入口
        /// </summary>
        /// <param name="OpType">操作类型,List：数据列表/Dele：删除/Save:保存</param>
        /// <param name="Data">操作数据</param>
        /// <returns>result</returns>
        public override string Operate(string OpType, DataTable Data)
        {
            string result = string.Empty;
            // Only "List", "Save" and "Del" are recognised, matched case-sensitively.
            switch (OpType)
            {
                case "List":
                    result = List(Data);
                    break;
                case "Save":
                    result = Save(Data);
                    break;
                case "Del":
                    result = Del(Data);
                    break;
            }
            return result;
        }


        /// <summary>
        /// 信息列表
        /// </summary>
        /// <param name="Data"></param>
        private string List(DataTable Data)
        {
            DataRow dr_Read = Data.Rows[0];
            string wheresql = string.Empty;


            // A missing CommID, either empty or DBNull, returns "false" instead of an empty grid.
            if (dr_Read["CommID"].ToString().Equals(""))
            {
                return "false";
            }
            else
            {
                wheresql += " AND CommID=" + AppGlobal.StrToLong(dr_Read["CommID"].ToString());
                // Each non-empty field adds a like '%value%' condition; for example PersonName
                // "an" and Tel "12" require both substrings to match.
                if (dr_Read["PersonSign"] != null && dr_Read["PersonSign"].ToString() != "" )
                {
                    wheresql += " AND PersonSign like '%" + AppGlobal.ChkStr(dr_Read["PersonSign"].ToString()) + "%'";
                }
                if (dr_Read["PersonName"] != null && dr_Read["PersonName"].ToString() != "")
                {
                    wheresql += " AND PersonName like '%" + AppGlobal.ChkStr(dr_Read["PersonName"].ToString()) + "%'";
                }
                if (dr_Read["Tel"] != null && dr_Read["Tel"].ToString() != "")
                {
                    wheresql += " AND Tel like '%" + AppGlobal.ChkStr(dr_Read["Tel"].ToString()) + "%'";
                }
                int count, recordCount;
                // page and rows must be integers, or Convert.ToInt32 throws.
                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out count, out recordCount, wheresql.ToString(), Convert.ToInt32(dr_Read["page"]), Convert.ToInt32(dr_Read["rows"].ToString()), "PersonID", 1, "view_HSPR_ServPerson_Filter", "PersonID");
                string sData = JSONHelper.ToEasyUiGrid(ds);
                return sData;
            }
        }

        /// <summary>
        /// 信息保存
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Save(DataTable Data)
        {
            DataRow dr_Read = Data.Rows[0];
            string bResult = string.Empty;
            // Anything but "edit" or "insert" leaves the result empty, and a missing column throws
            // from the indexer.
            if (dr_Read["OpType"] != null)
            {
                string OpType = dr_Read["OpType"].ToString();
                switch (OpType)
                {
                    case "edit":
                        bResult = Edit(Data);
                        break;
                    case "insert":
                        bResult = Insert(Data);
                        break;
                }
            }
            return bResult;
        }
        /// <summary>
        /// 编辑信息&保存
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Edit(DataTable Data)
        {
            DataRow dr_Read = Data.Rows[0];
            TbHSPRServPerson model = new TbHSPRServPerson();

            // Mapping comes before the try, so mapping failures are not caught here.
            model = BaseModel<TbHSPRServPerson>.ToModel(dr_Read);
            try
            {
                ////调用规则层方法并传参数
                TWBusinRule twRule = new TWBusinRule(Bp.LoginSQLConnStr);
                // Failures in the rule layer return the message below instead of throwing.
                twRule.HSPR_ServPerson_Base_Update(ref model);
                return "true";
            }
            catch (Exception)
            {
                return "false:保存服务人员信息失败";
            }
        }

        /// <summary>
        /// 新增信息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Insert(DataTable Data)
        {
            DataRow dr_Read = Data.Rows[0];
            TbHSPRServPerson model = new TbHSPRServPerson();

            model = BaseModel<TbHSPRServPerson>.ToModel(dr_Read);
            try
            {
                TWBusinRule twRule = new TWBusinRule(Bp.LoginSQLConnStr);
                // Same pattern as Edit, using the insert rule.
                twRule.HSPR_ServPerson_Base_Insert(ref model);
                return "true";
            }
            catch (Exception)
            {
                return "false:新增服务人员信息失败";
            }
        }
        /// <summary>
        /// 删除信息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string Del(DataTable Data)
        {
            DataRow dr_Read = Data.Rows[0];
            TWBusinRule twRule = new TWBusinRule(Bp.LoginSQLConnStr);
            // PersonID is converted from its string form, so an empty or DBNull value throws
            // FormatException. Nothing here catches that or rule-layer errors.
            twRule.HSPR_ServPerson_Base_Delete(Convert.ToInt64(dr_Read["PersonID"].ToString()));
            return "true";
        }
    }
}
