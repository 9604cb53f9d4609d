/*
 * Operation result returned to the front end, serialized to JSON by ToJson.
 */
using Newtonsoft.Json;

namespace ELBELIA.Model.PublicModel
{
    /// <summary>错误类型</summary>
    public enum ErrType
    {
        none = 0,
        /// <summary>时间戳不符：数据已被他人修改</summary>
        isCheckTimeStamp = 1
    }

    /// <summary>操作结果（返回前端的 JSON）</summary>
    public class ExecResult
    {
        public bool result { get; set; }
        public ErrType errType { get; set; }
        public string msg { get; set; }
        public string data { get; set; }

        /// <summary>
        /// This uses Newtonsoft defaults, so errType is written as its number, e.g. 1, and the keys
        /// keep the lowercase property names as declared.
        /// </summary>
        public string ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }
    }
}
