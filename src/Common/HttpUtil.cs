/*
 * Posts a JSON body and returns the response text, turning network and HTTP errors into an empty
 * string.
 */
using System.IO;
using System.Net;
using System.Text;

namespace Common
{
    /// <summary>
    /// HTTP 请求
    /// </summary>
    public static class HttpUtil
    {
        /// <summary>
        /// POST 一段 JSON (UTF-8), 返回应答正文; 请求失败时为空串
        /// </summary>
        public static string HttpPost(string url, string data)
        {
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(url);
                request.Method = "POST";
                request.ContentType = "application/json; charset=utf-8";
                byte[] body = Encoding.UTF8.GetBytes(data ?? "");
                // The length is set before the body is written to the request stream.
                request.ContentLength = body.Length;
                using (Stream s = request.GetRequestStream())
                    s.Write(body, 0, body.Length);
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                    return reader.ReadToEnd();
            }
            catch (WebException)
            {
                // Non-success status codes also arrive as a WebException, so they return "" too;
                // other exceptions, such as one from a malformed URL, propagate.
                return "";
            }
        }
    }
}
