namespace Libraries
{
    /// <summary>
    /// Json 操作返回值
    /// </summary>
    public class ResultJson
    {
        /// <summary>
        /// Leaves every property at its default, so Code is 0 and IsSuccess is false.
        /// </summary>
        public ResultJson() { }


        /// <summary>
        /// 构造一个正常的返回值
        /// </summary>
        /// <param name="isSuccess">是否成功</param>
        /// <param name="msg">提示信息</param>
        /// <param name="data">Json 数据源</param>
        public ResultJson(bool isSuccess, string msg, object data = null)
        {
            // Code is 200 whenever no exception occurred, even if isSuccess is false; a business
            // failure is signalled only by IsSuccess.
            Code = 200; // 状态码，200 成功
            IsSuccess = isSuccess;
            Message = msg;
            Data = data;
        }


        /// <summary>
        /// 构造一个错误的返回值
        /// </summary>
        public ResultJson(string errMsg)
        {
            // IsSuccess stays false and Data stays null. Message is fixed, and the detail goes to
            // ErrorMessage.
            Code = 500; // 状态码，500 错误
            Message = "程序异常！"; // 错误信息
            ErrorMessage = errMsg; // 完整的异常信息
        }

        /// <summary>
        /// 状态码
        /// </summary>
        public int Code { get; set; }

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// 数据源
        /// </summary>
        public object Data { get; set; }

        /// <summary>
        /// 消息提示
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// 异常信息，完整信息
        /// </summary>
        public string ErrorMessage { get; set; }
    }
}
