/*
 * Sends a person record as JSON to an attendance service whose address comes from appSettings, and
 * passes error reports to AppGlobal.LogError.
 */
using System;
using System.Configuration;
using Newtonsoft.Json;

namespace Libraries
{
    /// <summary>
    /// 人员同步到考勤平台 (ZKEco, 另一个程序, 地址取 appSettings 的 ZKEcoUrl) 与错误记录
    /// </summary>
    public partial class CSPerson
    {
        /// <summary>
        /// 把人员(工号、姓名、性别、手机、卡号、考勤部门、状态)发给考勤平台; 没有配置地址时不同步
        /// </summary>
        public static void ERPPerson_SynctoZKEco(string WorkSign, string Name, string Sex, string MobilePhone, string CardNo, string DeptNumber, string State, int IsDelete, string PersonId, string UserCode)
        {
            string url = ConfigurationManager.AppSettings["ZKEcoUrl"];
            if (string.IsNullOrEmpty(url))
                return;
            // The anonymous object serialises with property names equal to the parameter names,
            // e.g. {"WorkSign":...,"IsDelete":0,...}; IsDelete stays a number.
            AppGlobal.SendHttp(url, JsonConvert.SerializeObject(new { WorkSign, Name, Sex, MobilePhone, CardNo, DeptNumber, State, IsDelete, PersonId, UserCode }));
        }

        /// <summary>
        /// 记录错误
        /// </summary>
        public static void ErrorRecord(string Title, string Memo, Exception ex)
        {
            // Title and Memo are joined with a single space to form the log message.
            AppGlobal.LogError(ex, Title + " " + Memo);
        }
    }
}
