/*
 * Saves the logged-in company's app push-message settings from a posted data row. Operate takes
 * the table's first row and, for the "Save" operation, passes it to Save. Save first checks the
 * company record for app service. It then either inserts a new settings record under a fresh GUID
 * or updates the record named by the row's IID. It returns a message prefixed "true|" or "false|"
 * for the caller to split.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.UI.MobileControls;
using DBComTables;
using DBComTables.Sys;
using DBComTables.Corp;
using DBUtility;
using DapperExtensions;
using System.Text;
using HM.BLL.System;
using Newtonsoft.Json;
using HM.Model.System;
using Common;
using BusinessRule;

namespace Libraries
{
    /// <summary>
    /// 描述：APP消息推送操作请求业务处理类
    //*****************************************************************
    /// 功能说明：APP消息推送操作请求操作
    /// </summary>
    public class AppPushSetup : PubInfo
    {


        /// <summary>
        /// Supplies LoginCorpID, the company whose settings Save looks up and writes; the posted
        /// row never chooses the company.
        /// </summary>
        BasePage Bp = new BasePage();

        /// <summary>
        /// 处理操作请求
        /// </summary>
        /// <param name="OpType">操作类型 e.g. Save</param>
        /// <param name="Data">操作数据</param>
        /// <returns>返回操作信息</returns>
        /// <seealso cref="/"/>
        public override string Operate(string OpType, DataTable Data)
        {
            string strResInfo = "";
            EasyUiTree ztree = new EasyUiTree();
            DataSet dsZ = new DataSet();

            //操作数据集中的行
            DataRow Row = Data.Rows[0];

            //SQL
            StringBuilder strSql = new StringBuilder();
            // Only "Save" is handled; any other OpType returns the empty string. Data must hold at
            // least one row, because Rows[0] is read before the switch.
            switch (OpType)
            {
                //保存操作
                case "Save":

                    strResInfo = Save(Row);

                    break;
            }
            return strResInfo;
        }


        public string Save(DataRow Row)
        {
            #region 判断是否开通物业APP，中央APP功能
            TbSystemCorp Tbcorp = new TbSystemCorp();
            // The login company ID goes through StrToInt before it is concatenated into the
            // filter, so the lookup targets that single company.
            Tbcorp.SQLEx = " and CorpID = " + AppGlobal.StrToInt(Bp.LoginCorpID) + " ";
            DataTable Datacorp = new TWBusinRule().System_Corp_Base_Filter(ref Tbcorp);
            if (Datacorp.Rows.Count > 0)
            {
                DataRow Rowcorp = Datacorp.Rows[0];
                int MobileSnum = AppGlobal.StrToInt(Rowcorp["MobileSnum"].ToString());
                // A company whose MobileSnum is 0 or less is refused with a "false|" message, and
                // nothing is written.
                if (MobileSnum > 0)
                {
                    HM.Model.System.Tb_System_CorpAppPushSet model = BaseModel<HM.Model.System.Tb_System_CorpAppPushSet>.ToModel(Row);

                    #region 定义实体和实例化
                    HM.BLL.System.Bll_Tb_System_CorpAppPushSet bllMain = new HM.BLL.System.Bll_Tb_System_CorpAppPushSet();
                    HM.Model.System.Tb_System_CorpAppPushSet modelMain = new HM.Model.System.Tb_System_CorpAppPushSet();
                    #endregion
                    // 赋值
                    modelMain.CorpID = AppGlobal.StrToInt(Bp.LoginCorpID);
                    modelMain.IsAppPushMsg = AppGlobal.StrToInt(Row["IsAppPushMsg"].ToString());
                    // Each key and secret is copied only when the row holds a non-blank value; a
                    // blank field leaves that model property at its default.
                    if (Row["PropertyAppKey"] != null && Row["PropertyAppKey"].ToString().Trim()!="")
                    {
                        modelMain.PropertyAppKey = Row["PropertyAppKey"].ToString();
                    }
                    if (Row["PropertyAppSecret"] != null && Row["PropertyAppSecret"].ToString().Trim() != "")
                    {
                        modelMain.PropertyAppSecret = Row["PropertyAppSecret"].ToString();
                    }
                    if (Row["CustAppKey"] != null && Row["CustAppKey"].ToString().Trim() != "")
                    {
                        modelMain.CustAppKey = Row["CustAppKey"].ToString();
                    }
                    if (Row["CustAppSecret"] != null && Row["CustAppSecret"].ToString().Trim() != "")
                    {
                        modelMain.CustAppSecret = Row["CustAppSecret"].ToString();
                    }      
                    

                    // An empty IID means no settings record exists yet, so a new GUID becomes its
                    // key and the record is added. Otherwise the given IID selects the record to
                    // update.
                    if (Row["IID"].ToString() == "")
                    {
                        modelMain.IID = Guid.NewGuid().ToString();
                        // 增加主体
                        bllMain.Add(modelMain);
                    }
                    else
                     {
                        modelMain.IID = Row["IID"].ToString();
                        // 修改主体
                        bllMain.Update(modelMain);
                     }

                    // The message reports the saved state: any IsAppPushMsg above 0 counts as
                    // enabled.
                    if (modelMain.IsAppPushMsg > 0)
                    {
                        return "true|消息推送服务启用成功";
                    }
                    else
                    {
                        return "true|消息推送服务关闭成功";
                    }
                    
                }
                else
                {
                    return "false|保存失败，公司未开通物业APP服务，不能启用消息推送";
                }
            }
            else
            {
                // Reached when no company row matches the login company ID.
                return "false|保存失败";
            }
            #endregion
            
        }

       
    }
}
