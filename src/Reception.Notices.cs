/*
 * Sends the notices tied to incident tasks. TaskMessage writes an in-app message whose title links
 * to the message page and whose content links to the task. MsgSend_1 and MsgSend only choose the
 * title and parse the message type. SmsSend looks up the user's mobile number and queues a text
 * message. Each sender does nothing when UserCode is null or empty.
 */
using System;
using System.Data;
using BusinessRule;
using DBComTables.Sys;

namespace Libraries
{
    // 报事接待: 系统消息与短信通知 (同 Distribution 的发送方式)
    public partial class Reception
    {
        // 给用户发一条链接到任务的系统消息
        private void TaskMessage(string TaskCode, string UserCode, string SendTime, string Title, int MsgType)
        {
            if (string.IsNullOrEmpty(UserCode))
                return;
            // The same new GUID is the message key and the MessageCode in the read link, so the
            // link opens this message.
            string MessageCode = Guid.NewGuid().ToString();
            TbSysMessage tyl = new TbSysMessage();
            tyl.MessageCode = MessageCode;
            tyl.UserCode = UserCode;
            // The title is HTML showing the sender's name, the title text and the send time.
            tyl.MsgTitle = "<a href=\"/HM/M_Main/sys/MessageRead.aspx?Page=1&from=MessageBrowse.aspx&MessageCode=" + MessageCode + "\">【"
                + Bp.LoginUserName + "】" + Title + "(" + SendTime + ")</a>";
            // The task code is URL-encoded so that characters such as & or # still reach the task
            // page.
            tyl.Content = "<a href=\"/HM/M_Main/incidentNew/ProcessingManage.aspx?TaskCode=" + System.Web.HttpUtility.UrlEncode(TaskCode) + "\">点击查看详情</a>";
            tyl.SendTime = SendTime;
            tyl.SendMan = Bp.LoginUserName;
            tyl.MsgType = MsgType;
            // Every message is stored with MsgState 1.
            tyl.MsgState = 1;
            // Passed by ref, so the insert may write back into the object.
            new TWBusinRule(Bp.LoginSQLConnStr).Sys_Message_Base_Insert(ref tyl);
        }

        /// <summary>
        /// 诉讼通知的系统消息
        /// </summary>
        private void MsgSend_1(string TaskCode, string UserCode, string SendTime, string MsgType)
        {
            // MsgType arrives as text and is parsed to a number.
            TaskMessage(TaskCode, UserCode, SendTime, "发出诉讼通知信息", AppGlobal.StrToInt(MsgType));
        }

        /// <summary>
        /// 协商升级的系统消息 (协商人 MsgType "1"; IsCC 为 "1" 时是抄送)
        /// </summary>
        private void MsgSend(string TaskCode, string UserCode, string SendTime, string MsgType, string IsCC)
        {
            // IsCC must be exactly "1" for the copy title; any other value gives the title for the
            // negotiator.
            TaskMessage(TaskCode, UserCode, SendTime, IsCC == "1" ? "抄送协商升级信息" : "发出协商升级信息", AppGlobal.StrToInt(MsgType));
        }

        /// <summary>
        /// 短信: 用户有 11 位手机号时排入短信发送表
        /// </summary>
        private void SmsSend(string Msg, string UserCode)
        {
            if (string.IsNullOrEmpty(UserCode))
                return;
            TbSysUser tbUser = new TbSysUser();
            tbUser.UserCode = UserCode;
            DataTable dtUser = new TWBusinRule(Bp.LoginSQLConnStr).Sys_User_Base_Filter(ref tbUser);
            // No message is queued for an unknown user or when the result has no MobileTel column.
            if (dtUser.Rows.Count == 0 || !dtUser.Columns.Contains("MobileTel"))
                return;
            string MobileTel = dtUser.Rows[0]["MobileTel"].ToString();
            // Only a number of exactly 11 characters is used. For example, a 10-character or empty
            // value queues nothing.
            if (MobileTel.Length != 11)
                return;
            // The code joins a date-based code from BulidAutoDateCode(3), the login user code and
            // the fixed suffix "000001".
            string SmsCode = new TWBusinRule().BulidAutoDateCode(3) + Bp.LoginUserCode + "000001";
            new TWBusinRule(Bp.LoginSQLConnStr).Sms_Send_Insert(Bp.LoginOrganCode, AppGlobal.StrToInt(Bp.LoginCommID), MobileTel, Msg, UserCode, "", SmsCode);
        }
    }
}
