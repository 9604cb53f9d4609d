/*
 * Manages community service-phone entries and the phone types that group them. Operate routes
 * List, Save and Del to handlers for entries stored as TbHSPRCommunityInfo rows, and TypeList,
 * SaveType and DelType to handlers for TbCommonCommonInfoType records. Every handler reads
 * Rows[0]. The list handlers page a view through BaseGetData.GetList into grid JSON, and the write
 * handlers call TWBusinRule on Bp.LoginSQLConnStr. On save, the selTypeName column replaces the
 * mapped InfoSource, so each entry carries its type name in that field.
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
using DBComTables.Common;

namespace Libraries
{
    /// <summary>
    /// It has no access modifier, so the class is internal to its assembly.
    /// </summary>
    class ServiceTel : PubInfo
    {
        public override string Operate(string OpType, DataTable Data)
        {
            string result = string.Empty;
            // There are six keys, and any other OpType returns an empty string.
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
                case "TypeList":
                    result = TelTypeList(Data);
                    break;
                case "SaveType":
                    result = SaveType(Data);
                    break;
                case "DelType":
                    result = DelType(Data);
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


            // An empty or DBNull CommID returns "false".
            if (dr_Read["CommID"].ToString().Equals(""))
            {
                return "false";
            }
            else
            {
                // Only CommID filters this list, which is sorted and keyed on InfoID.
                wheresql += " AND CommID=" + AppGlobal.StrToLong(dr_Read["CommID"].ToString());
                int count, recordCount;
                DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out count, out recordCount, wheresql.ToString(), Convert.ToInt32(dr_Read["page"]), Convert.ToInt32(dr_Read["rows"].ToString()), "InfoID", 1, "view_Tb_HSPR_CommunityInfo_filter_CommServiceTel", "InfoID");
                string sData = JSONHelper.ToEasyUiGrid(ds);
                return sData;
            }
        }

        /// <summary>
        /// 获取服务电话类型
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string TelTypeList(DataTable Data)
        {
            DataRow dr_Read = Data.Rows[0];
            string wheresql = "";

            // OrganCode and Type are both required, with no empty or "-1" check, and a missing
            // column throws from the indexer. Type is quoted, while OrganCode is appended as a
            // number.
            wheresql += " AND OrganCode=" + AppGlobal.StrToLong(dr_Read["OrganCode"].ToString());
            wheresql += " AND Type='" + AppGlobal.ChkStr(dr_Read["Type"].ToString()) + "' ";

            int count, recordCount;
            DataSet ds = BaseGetData.GetList(Bp.LoginSQLConnStr, out count, out recordCount, wheresql.ToString(), Convert.ToInt32(dr_Read["page"]), Convert.ToInt32(dr_Read["rows"].ToString()), "TypeCode", 1, "view_Common_CommonInfoType_Filter", "TypeCode");
            return JSONHelper.ToEasyUiGrid(ds);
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
            // Anything other than "edit" or "insert" returns an empty string.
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
            TbHSPRCommunityInfo model = new TbHSPRCommunityInfo();

            model = BaseModel<TbHSPRCommunityInfo>.ToModel(dr_Read);
            // Inside the try, the mapped InfoSource is replaced with selTypeName, so a missing
            // selTypeName column also yields the failure message.
            try
            {
                ////调用规则层方法并传参数
                model.InfoSource = dr_Read["selTypeName"].ToString(); 
                TWBusinRule twRule = new TWBusinRule(Bp.LoginSQLConnStr);
                twRule.HSPR_CommunityInfo_Update(ref model);
                return "true";
            }
            catch (Exception)
            {
                return "false:保存服务电话失败";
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
            TbHSPRCommunityInfo model = new TbHSPRCommunityInfo();

            model = BaseModel<TbHSPRCommunityInfo>.ToModel(dr_Read);
            // Here the override and the insert call run outside any try, so a missing selTypeName
            // or a rule-layer failure reaches the caller as an exception.
            model.InfoSource = dr_Read["selTypeName"].ToString(); 
            TWBusinRule twRule = new TWBusinRule(Bp.LoginSQLConnStr);
            twRule.HSPR_CommunityInfo_Insert(ref model);
                return "true";
        }
        /// <summary>
        /// 新增服务电话类型
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SaveType(DataTable Data)
        {
            DataRow dr_Read = Data.Rows[0];
            TbCommonCommonInfoType TbCommon = new TbCommonCommonInfoType();

            // Types can only be inserted; there is no edit path.
            TbCommon = BaseModel<TbCommonCommonInfoType>.ToModel(dr_Read);
            try
            {
                TWBusinRule twRule = new TWBusinRule(Bp.LoginSQLConnStr);
                // The second argument is passed as false, and failures return the message below.
                twRule.Common_CommonInfoType_Base_Insert(ref TbCommon, false);
                return "true";
            }
            catch (Exception)
            {
                return "false:新增服务电话类型失败";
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
            // Deletes through the same community info rule that CommProperty uses, by InfoID text,
            // with exceptions left to the caller.
            twRule.HSPR_CommunityInfo_Delete(dr_Read["InfoID"].ToString());
            return "true";
        }

        /// <summary>
        /// 删除服务电话分类信息
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string DelType(DataTable Data)
        {
            DataRow dr_Read = Data.Rows[0];
            TWBusinRule twRule = new TWBusinRule(Bp.LoginSQLConnStr);
            // The row must carry Type as well as TypeCode, and a missing column or rule failure
            // throws to the caller.
            twRule.Common_CommonInfoType_Base_Delete(dr_Read["TypeCode"].ToString(), dr_Read["Type"].ToString());
            return "true";
        }
    }
}
