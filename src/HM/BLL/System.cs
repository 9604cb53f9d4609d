/*
 * Binds the company app push-setting table, keyed on IID, to its row class through BllTable<T>.
 */
using HM.Model.System;

namespace HM.BLL.System
{
    /// <summary>公司 APP 消息推送设置</summary>
    public class Bll_Tb_System_CorpAppPushSet : BllTable<Tb_System_CorpAppPushSet>
    {
        public Bll_Tb_System_CorpAppPushSet() : base("Tb_System_CorpAppPushSet", "IID") { }
    }
}
