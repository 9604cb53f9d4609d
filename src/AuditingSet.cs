/*
 * Saves the general auditing settings and the incident-handling flags through TWBusinRule, each
 * handler reading the first row of the DataTable. Save writes the auditing-set entity and then
 * stores the fee-rounding settings in a second call. SaveIncidentDealSet converts two flags to
 * integers and passes them to one business-rule method. Both handlers build a local BasePage for
 * the login connection string, and each returns "true".
 */
using System.Text;
using System.Data;
using BusinessRule;
using DBComTables.Charges;
namespace Libraries
{
    public class AuditingSet : PubInfo
    {
        /// <param name="OpType">操作类型</param>
        /// <param name="Data">操作参数</param>
        /// <returns>操作结果</returns>
        public override string Operate(string OpType, DataTable Data)
        {
            string strJson = "";
            EasyUiTree et = new EasyUiTree();
            DataSet ds = new DataSet();
            DataRow Row = Data.Rows[0];
            StringBuilder strSql = new StringBuilder();

            switch (OpType)
            {
                case "Save":
                    strJson = Save(Data);
                    break;
                case "SaveIncidentDealSet":
                    strJson = SaveIncidentDealSet(Data);
                    break;
                default: break;
            }
            return strJson;
        }
        /// <summary>
        /// 保存
        /// </summary>
        /// <param name="Data">EasyUI保存参数</param>
        /// <returns></returns>
        private string Save(DataTable Data)
        {
            BasePage Bp = new BasePage();
            DataRow Row = Data.Rows[0];
            TbHSPRAuditingSet Model = new TbHSPRAuditingSet();

            #region 方法一：转换为表实体
            Model = BaseModel<TbHSPRAuditingSet>.ToModel(Row);
            #endregion



            // An empty SetID means the settings have not been stored yet, so an insert is made;
            // otherwise the entity is updated.
            if (Row["SetID"].ToString() == "")
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditingSet_Base_Insert(ref Model);
            }
            else
            {
                new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditingSet_Base_Update(ref Model);
            }
            //费用取余设置保存
            TbHSPRFeesSurplusSetting oFeesSurplusSetting = new TbHSPRFeesSurplusSetting();
            // The rounding settings are saved after either branch, so every Save makes two
            // separate writes. If this second call throws, the auditing-set write above has
            // already been made.
            oFeesSurplusSetting.SurplusGame = AppGlobal.StrToInt(Row["SurplusGame"].ToString());
            oFeesSurplusSetting.RoundingNum = AppGlobal.StrToInt(Row["RoundingNum"].ToString());
            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_FeesSurplusSetting_InsUpdate(ref oFeesSurplusSetting);

            return "true";

        }
        /// <summary>
        /// 保存 环保工单保存
        /// </summary>
        /// <param name="Data"></param>
        /// <returns></returns>
        private string SaveIncidentDealSet(DataTable Data)
        {
            BasePage Bp = new BasePage();
            DataRow Row = Data.Rows[0];
            // IsCoordinate and IsDisp are read as text and converted with StrToInt, so both
            // columns must be present in the row.
            string IsCoordinate = Row["IsCoordinate"].ToString();
            string IsDisp = Row["IsDisp"].ToString();
            new TWBusinRule(Bp.LoginSQLConnStr).HSPR_AuditingSet_IncidentDealSet(AppGlobal.StrToInt(IsCoordinate), AppGlobal.StrToInt(IsDisp));
            return "true";
        }
        private BasePage Bp = new BasePage();
    }
}
