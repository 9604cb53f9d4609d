/*
 * Encrypts and decrypts strings with Triple DES. Both directions build the algorithm through
 * Create, so the mode and padding are the same each way.
 */
using System;
using System.Security.Cryptography;
using System.Text;

namespace Common
{
    /// <summary>
    /// 3DES (CBC, PKCS7) 加解密: 密钥与向量为 UTF-8 字符串, 密文为 Base64
    /// </summary>
    public static class BGYDES3
    {
        public static string EncryptDES(string data, string key, string iv)
        {
            // Null data is treated as empty; with PKCS7 padding that still yields one 8-byte
            // block, which is 12 Base64 characters.
            byte[] input = Encoding.UTF8.GetBytes(data ?? "");
            using (TripleDES des = Create(key, iv))
            using (ICryptoTransform t = des.CreateEncryptor())
                return Convert.ToBase64String(t.TransformFinalBlock(input, 0, input.Length));
        }

        public static string DecryptDES(string data, string key, string iv)
        {
            byte[] input = Convert.FromBase64String(data ?? "");
            using (TripleDES des = Create(key, iv))
            using (ICryptoTransform t = des.CreateDecryptor())
                return Encoding.UTF8.GetString(t.TransformFinalBlock(input, 0, input.Length));
        }

        private static TripleDES Create(string key, string iv)
        {
            TripleDES des = TripleDES.Create();
            des.Mode = CipherMode.CBC;
            des.Padding = PaddingMode.PKCS7;
            // The UTF-8 key must come to 16 or 24 bytes and the IV to 8 bytes, or these setters
            // throw; note that a Chinese character takes 3 bytes in UTF-8.
            des.Key = Encoding.UTF8.GetBytes(key ?? "");
            des.IV = Encoding.UTF8.GetBytes(iv ?? "");
            return des;
        }
    }
}
