// Stands in for the partner platform's ID-card info service that CustomerSYLABEX.SendCardInfo posts to (appSettings
// FHHMURL + "TPI_SaveIdCardInfo"; web/stubs/IdCard.ashx?op= here): JSON {CompanyID, ChannelID, Package, TimeStamp},
// Package and TimeStamp 3DES-encrypted (CBC, PKCS7, Base64) with FHHKEY and FHHIV, answered
// {CompanyID, Result, Package, RetMsg, TimeStamp} with Package encrypted the same way. It keeps no card: it refuses
// every request, saying also when the operation is not TPI_SaveIdCardInfo or Package does not decrypt.
using System;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Configuration;

namespace Services
{
    public class IdCard : StandIn<IdCard>
    {
        protected override string Answer(Received request, ref int status)
        {
            string msg = request.Query["op"] != "TPI_SaveIdCardInfo" ? "no such operation"
                : Package(request) == null ? "Package does not decrypt" : "refused (ID-card info service stand-in)";
            string time = ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1)).TotalSeconds).ToString();
            return "{\"CompanyID\":\"" + Field(request, "CompanyID") + "\",\"Result\":\"-1\",\"Package\":\""
                + Encrypt("{\"Result\":\"-1\",\"RetMsg\":\"" + msg + "\"}") + "\",\"RetMsg\":\"" + msg + "\",\"TimeStamp\":\"" + Encrypt(time) + "\"}";
        }

        /// <summary>A string field of the request's JSON body as it came (escapes kept), or "".</summary>
        public static string Field(Received request, string name)
        {
            return Regex.Match(request.Body ?? "", "\"" + name + "\"\\s*:\\s*\"((?:[^\"\\\\]|\\\\.)*)\"").Groups[1].Value;
        }

        /// <summary>The request's Package decrypted, or null when it does not decrypt.</summary>
        public static string Package(Received request)
        {
            try { return Decrypt(Field(request, "Package")); }
            catch (FormatException) { return null; }
            catch (CryptographicException) { return null; }
        }

        public static string Encrypt(string text)
        {
            return Convert.ToBase64String(Crypt(true, Encoding.UTF8.GetBytes(text)));
        }

        public static string Decrypt(string base64)
        {
            return Encoding.UTF8.GetString(Crypt(false, Convert.FromBase64String(base64)));
        }

        static byte[] Crypt(bool encrypt, byte[] data)
        {
            using (TripleDES des = TripleDES.Create())
            {
                des.Mode = CipherMode.CBC;
                des.Padding = PaddingMode.PKCS7;
                des.Key = Encoding.UTF8.GetBytes(WebConfigurationManager.AppSettings["FHHKEY"] ?? "");
                des.IV = Encoding.UTF8.GetBytes(WebConfigurationManager.AppSettings["FHHIV"] ?? "");
                using (ICryptoTransform t = encrypt ? des.CreateEncryptor() : des.CreateDecryptor())
                    return t.TransformFinalBlock(data, 0, data.Length);
            }
        }
    }
}
