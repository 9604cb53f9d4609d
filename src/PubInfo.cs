/*
 * Abstract base for request handlers. Each subclass implements Operate for an OpType and a
 * DataTable, using the Bp object made in the constructor for its connection string and login
 * values. ResultMsg builds a small JSON reply. IsCheckTimeStamp compares an entity's LongTimeStamp
 * with the one stored in a view to detect edits made in the meantime.
 */
using System;
using ELBELIA.Model.PublicModel;
using System.Linq;
using System.Reflection;

namespace Libraries
{
    public abstract class PubInfo
    {
        public BasePage Bp { get; set; }

        public PubInfo()
        {
            // Each handler gets its own new BasePage, so Bp is set before any Operate call.
            Bp = new BasePage();
        }

        /// <summary>
        /// 结果信息
        /// </summary>
        public const string _resultMsgTemplate = "{{ \"result\":{0},\"msg\":\"{1}\",\"data\":\"{2}\" }}";

        /// <summary>
        /// 返回结果提示信息
        /// </summary>
        /// <param name="result">结果</param>
        /// <param name="msg">提示信息</param>
        /// <param name="data">数据</param>
        /// <returns>结果提示信息</returns>
        public string ResultMsg(bool result,string msg ="",string data="")
        {
            // On success any given msg is replaced by the fixed success text; on failure an empty
            // msg becomes the fixed failure text.
            if (result)
                msg = "成功!";
            else
                msg = string.IsNullOrEmpty(msg)?"失败!":msg;

            if (!string.IsNullOrEmpty(data))
            {
                // Data containing { is inserted raw as JSON, and anything else is quoted: data 5
                // gives "data":"5", while {"a":1} stays an object.
                if (data.IndexOf('{') == -1)
                    data = "\"" + data + "\"";
            }
            else
                data = string.IsNullOrEmpty(data) ? "\"\"" : data;

            // ToLower turns True into true so the result field is a JSON boolean; empty data was
            // already turned into "" above.
            return "{\"result\":"+result.ToString().ToLower()+",\"msg\":\"" + msg +"\",\"data\":"+ data + "}";
        }

        /// <summary>
        /// 操作数据
        /// </summary>
        /// <param name="OpType">操作类型</param>
        /// <param name="Attribute">Data</param>
        /// <returns>JSON格式字符串</returns>
        public abstract string Operate(string OpType, System.Data.DataTable Attribute);

        #region 操作时间戳判断

        /// <summary>
        /// 时间戳判断
        /// </summary>
        /// <typeparam name="T">实体类的数据类型</typeparam>
        /// <param name="t">实体类的数据</param>
        public void IsCheckTimeStamp<T>(T t, ref ExecResult execResult, string view = "")
        {
            // With no view given, an entity type TbX is checked against View_TbX.
            if (string.IsNullOrWhiteSpace(view))
                view = "View_" + typeof(T).Name;
            // T must have a LongTimeStamp property; otherwise FirstOrDefault returns null and
            // GetValue throws.
            string curLongTimeStamp = t.GetType().GetProperties().FirstOrDefault(x => x.Name == "LongTimeStamp").GetValue(t,null).ToString();
            string _sql = @"SELECT LongTimeStamp FROM " + view + " WHERE LongTimeStamp=" + curLongTimeStamp;

            System.Data.DataTable dt = new ELBELIA.DBUtility.DbHelperSQLP(Bp.LoginSQLConnStr).Query(_sql).Tables[0];
            string lastLongTimeStamp = "";
            // When no row matches, lastLongTimeStamp stays empty, the comparison fails and the
            // empty value is returned as data.
            if (dt.Rows.Count > 0)
            {
                lastLongTimeStamp = dt.Rows[0]["LongTimeStamp"].ToString();
            }
            // The check passes only when the view holds a row with exactly this LongTimeStamp; on
            // failure errType, msg and data are filled so the caller can report that another user
            // changed the data.
            execResult.result = curLongTimeStamp == lastLongTimeStamp;
            if (!execResult.result)
            {
                execResult.errType = ErrType.isCheckTimeStamp;
                execResult.msg = "当前数据已被其他用户修改!";
                execResult.data = lastLongTimeStamp;
            }
        }


        #endregion
    }
}
