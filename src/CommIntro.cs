/*
 * Handles two community-introduction operations through Operate. sqgk saves a community info
 * record forced to type sqgk. sqfc inserts, deletes or lists TbHSPRElegantDemeanor records of
 * Bp.LoginCommID. Each handler maps the first row of Data to a model and turns exceptions into
 * "false:" messages.
 */
using DBComTables.HSPR;
using DBUtility;
using System;
using System.Data;

namespace Libraries
{
    /// <summary>
    /// 社区简介模块
    /// </summary>
    public class CommIntro : PubInfo
    {
        /// <summary>
        /// An OpType other than sqfc or sqgk returns an empty string.
        /// </summary>
        public override string Operate(string OpType, DataTable Data)
        {
            string Rtn_Str = string.Empty;
            switch (OpType)
            {
                case "sqfc": Rtn_Str = CommIntro_SQFC(Data); break;
                case "sqgk": Rtn_Str = CommIntro_SQGK(Data); break;
                default: break;
            }
            return Rtn_Str;
        }
        /// <summary>
        /// 社区简介
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CommIntro_SQGK(DataTable Data)
        {
            DataRow DR = Data.Rows[0];

            TbHSPRCommunityInfo t = new TbHSPRCommunityInfo();
            t = BaseModel<TbHSPRCommunityInfo>.ToModel(DR);
            // InfoType is forced to sqgk whatever the row holds. Unlike CommInfo.Insert, no
            // creator, time or organ code is stamped.
            t.InfoType = "sqgk";

            try
            {
                // Only the exact, capitalised "Edit" updates. Any other value, including "edit",
                // inserts a new record.
                if (DR["OpType"] != null && DR["OpType"].ToString() == "Edit")
                {
                    new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommunityInfo_Update(ref t);
                }
                else
                {
                    new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_CommunityInfo_Insert(ref t);

                }

                return ("true");

            }
            catch (Exception E)
            {
                return "false:保存失败, " + E.Message;
            }
        }
        /// <summary>
        /// 社区风采
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string CommIntro_SQFC(DataTable Data)
        {
            DataRow DR = Data.Rows[0];

            TbHSPRElegantDemeanor t = new TbHSPRElegantDemeanor();
            t = BaseModel<TbHSPRElegantDemeanor>.ToModel(DR);
            try
            {
                //'判断操作类型
                //新增
                if (DR["OpType"] != null)
                {
                    if (DR["OpType"].ToString() == "Insert")
                    {
                        // The community always comes from Bp.LoginCommID, not from the row, and
                        // non-numeric text there throws into the catch. The IID read after the
                        // by-ref insert is returned as "IID:" followed by the ID.
                        t.CommID = Convert.ToInt32(Bp.LoginCommID);
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_ElegantDemeanor_Insert(ref t);
                        return "IID:"+t.IID;
                    }
                    //删除
                    if (DR["OpType"].ToString() == "Delete")
                    {
                        var delIID = t.IID;
                        // Before deleting, the IID is looked up within the login community with
                        // single quotes doubled. An IID that does not exist there returns
                        // "false:记录不存在" and nothing is deleted.
                        t.SQLEx = " and commid=" + Bp.LoginCommID + " and IID='" + Convert.ToString(delIID).Replace("'", "''") + "'";
                        DataTable ChkDT = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_ElegantDemeanor_Filter(ref t);
                        if (ChkDT == null || ChkDT.Rows.Count == 0)
                        {
                            return "false:记录不存在";
                        }
                        new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_ElegantDemeanor_Delete(delIID);
                        return ("true");
                    }
                    //列表查询
                    if (DR["OpType"].ToString() == "List")
                    {
                        // Lists only the login community's records and returns plain DataTable
                        // JSON, not the paged EasyUI grid format.
                        t.SQLEx = " and commid=" + Bp.LoginCommID;
                        DataTable DT = new BusinessRule.TWBusinRule(Bp.LoginSQLConnStr).HSPR_ElegantDemeanor_Filter(ref t);
                        return JSONHelper.FromDataTable(DT);
                    }

                }

                // Reached when the row's OpType is none of Insert, Delete or List.
                return "false:未知的操作类型";

            }
            catch (Exception E)
            {
                return "false:保存失败, " + E.Message;
            }
        }
    }
}
