/*
 * Builds and sends one signed POST. HttpPost copies the caller's headers, chooses a raw body or a
 * form body, and adds key, timestamp and nonce headers. It then signs a canonical string with
 * HMAC-SHA256 and copies every header onto an HttpWebRequest. MessageDigestUtil computes the
 * Base64 MD5 that a caller can place in Content-MD5 beforehand; when present, that header's value
 * enters the signed string. The returned response is open, and disposing it is left to the caller.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace BusinessRule.CallTL
{
    /// <summary>
    /// 银行接口网关的客户端：带 AppKey 签名的 HTTP POST。
    /// 签名：X-Ca-Key、X-Ca-Timestamp、X-Ca-Nonce（、X-Ca-Stage）等头参与签名，
    /// 待签串 = "POST\n" + Accept + "\n" + Content-MD5 + "\n" + Content-Type + "\n" + Date + "\n"
    /// + 每个参与签名的头 "名:值\n"（按名排序）+ 路径（有表单参数时加 "?" 与排序后的 名=值&...），
    /// 以 AppSecret 做 HMAC-SHA256 后 Base64，放在 X-Ca-Signature；参与签名的头名列在 X-Ca-Signature-Headers。
    /// </summary>
    public static class HttpUtilYJT
    {
        /// <summary>
        /// These standard headers enter the signed string by value only, in this fixed order. They
        /// are kept out of the list of signed header names.
        /// </summary>
        private static readonly string[] Plain = { "Accept", "Content-MD5", "Content-Type", "Date" };

        /// <summary>
        /// POST 到 host + path。bodyParams 中键为空串的值作为原样的请求体，否则 formParams 作为表单提交；
        /// excludeHeaders 中的头照发但不参与签名。服务端答错误状态时也返回其应答（不抛出）。
        /// </summary>
        public static HttpWebResponse HttpPost(string host, string path, string appStage, string appKey, string appSecret, int timeout,
            Dictionary<string, string> headerParams, Dictionary<string, string> formParams, Dictionary<string, string> bodyParams, List<string> excludeHeaders)
        {
            // The dictionary is case-insensitive, so a caller's "content-type" is replaced by the
            // form branch rather than duplicated.
            var headers = new Dictionary<string, string>(headerParams ?? new Dictionary<string, string>(), StringComparer.OrdinalIgnoreCase);
            // The ordinal sort by key fixes the pair order used both in the form body and in the
            // signed query string.
            var form = (formParams ?? new Dictionary<string, string>()).OrderBy(p => p.Key, StringComparer.Ordinal).ToList();
            string body;
            // An entry under the empty key means a raw body. The form pairs are then dropped, so
            // they enter neither the body nor the signature, and Content-Type stays whatever the
            // caller set.
            if (bodyParams != null && bodyParams.TryGetValue("", out body))
                form.Clear();
            else
            {
                // The sent body escapes keys and values, while the signed query string built below
                // uses them unescaped.
                body = string.Join("&", form.Select(p => Uri.EscapeDataString(p.Key) + "=" + Uri.EscapeDataString(p.Value ?? "")));
                headers["Content-Type"] = "application/x-www-form-urlencoded; charset=utf-8";
            }

            headers["X-Ca-Key"] = appKey;
            // Milliseconds since the Unix epoch in UTC. For example, 1.5 seconds after the epoch
            // gives "1500".
            headers["X-Ca-Timestamp"] = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalMilliseconds).ToString();
            // A fresh GUID on each call makes every signed string distinct, even for identical
            // requests.
            headers["X-Ca-Nonce"] = Guid.NewGuid().ToString();
            if (!string.IsNullOrEmpty(appStage))
                headers["X-Ca-Stage"] = appStage;

            // Every header except the four plain ones and the excluded names is signed, including
            // X-Ca-Key, X-Ca-Timestamp, X-Ca-Nonce and any X-Ca-Stage. excludeHeaders is matched
            // case-sensitively here.
            List<string> signed = headers.Keys
                .Where(k => !Plain.Contains(k, StringComparer.OrdinalIgnoreCase) && (excludeHeaders == null || !excludeHeaders.Contains(k)))
                .OrderBy(k => k, StringComparer.Ordinal).ToList();
            // The path plus the sorted form pairs. For example, form {b=2, a=1} on "/transaction"
            // gives "/transaction?a=1&b=2". The query part only enters the signature; the request
            // URL below uses the path alone.
            string url = path + (form.Count == 0 ? "" : "?" + string.Join("&", form.Select(p => p.Key + "=" + p.Value)));
            // A missing plain header contributes an empty line, so "POST\n" is always followed by
            // four newline-ended slots before the signed headers.
            string toSign = "POST\n" + string.Concat(Plain.Select(h => (headers.ContainsKey(h) ? headers[h] : "") + "\n"))
                + string.Concat(signed.Select(k => k + ":" + headers[k] + "\n")) + url;
            // The signature is computed before X-Ca-Signature and X-Ca-Signature-Headers exist, so
            // neither of them is ever part of the signed set.
            using (var hmac = new HMACSHA256(Encoding.UTF8.GetBytes(appSecret ?? "")))
                headers["X-Ca-Signature"] = Convert.ToBase64String(hmac.ComputeHash(Encoding.UTF8.GetBytes(toSign)));
            headers["X-Ca-Signature-Headers"] = string.Join(",", signed);

            // A host given without a scheme is sent over plain http.
            string baseUrl = host.Contains("://") ? host : "http://" + host;
            // TrimEnd stops a trailing slash on the host from doubling with a leading slash on the
            // path.
            var req = (HttpWebRequest)WebRequest.Create(baseUrl.TrimEnd('/') + path);
            req.Method = "POST";
            req.Timeout = timeout;
            foreach (KeyValuePair<string, string> h in headers)
            {
                // HttpWebRequest rejects Content-Type, Accept and Date through its Headers
                // collection, so these three go through their own properties. Date is parsed from
                // the caller's text with DateTime.Parse.
                if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) req.ContentType = h.Value;
                else if (h.Key.Equals("Accept", StringComparison.OrdinalIgnoreCase)) req.Accept = h.Value;
                else if (h.Key.Equals("Date", StringComparison.OrdinalIgnoreCase)) req.Date = DateTime.Parse(h.Value);
                else req.Headers[h.Key] = h.Value;
            }
            byte[] data = Encoding.UTF8.GetBytes(body ?? "");
            // ContentLength is the UTF-8 byte count rather than the character count, so multibyte
            // characters are measured correctly.
            req.ContentLength = data.Length;
            using (Stream s = req.GetRequestStream())
                s.Write(data, 0, data.Length);
            // An error status raises a WebException that carries a response, and that response is
            // returned so the caller can read its status and body. Timeouts and connection
            // failures carry no HttpWebResponse and still throw.
            try
            {
                return (HttpWebResponse)req.GetResponse();
            }
            catch (WebException e) when (e.Response is HttpWebResponse)
            {
                return (HttpWebResponse)e.Response;
            }
        }
    }

    /// <summary>摘要</summary>
    public static class MessageDigestUtil
    {
        /// <summary>MD5 摘要的 Base64（Content-MD5 头的值）</summary>
        public static string Base64AndMD5(byte[] bytes)
        {
            // A null array is hashed as an empty one instead of throwing.
            using (MD5 md5 = MD5.Create())
                return Convert.ToBase64String(md5.ComputeHash(bytes ?? new byte[0]));
        }
    }
}
