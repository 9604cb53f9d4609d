/*
 * Provides object storage and HTTP helpers. OssManager builds one OSS client on first use from
 * three app settings and exposes a fixed bucket name; CommonHelp uploads bytes or a local file
 * under a fresh GUID name and produces presigned GET links for stored names. DownLoad saves a
 * remote file into a configured folder under a GUID name, and SendUploadValues posts form values.
 */
using Aliyun.OpenServices.OpenStorageService;
using DBUtility;
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.IO;
using System.Net;
using System.Text;

namespace Libraries
{
    public static class OssManager
    {
        /// <summary>
        /// Created on the first GetInstance call and then shared by all later callers.
        /// </summary>
        private static OssClient ossClient;
        private static string _accessId = ConfigurationManager.AppSettings["BRATARENOssAccessId"];
        private static string _accessKey = ConfigurationManager.AppSettings["BRATARENOssAccessKey"];
        private static string _http = ConfigurationManager.AppSettings["BRATARENOssHttp"];
        /// <summary>
        /// The same bucket is used by OssFileUpload and OssGetUrl, so names returned by one resolve
        /// with the other.
        /// </summary>
        public static string BucketName
        {
            get { return "brataren-erp-valvira"; }
        }
        public static OssClient GetInstance()
        {
            if (ossClient == null)
            {
                ossClient = new OssClient(_http, _accessId, _accessKey);
            }
            return ossClient;
        }
    }
    /// <summary>
    /// 公共帮助类
    /// </summary>
    public class CommonHelp
    {
        /// <summary>
        /// 发送请求
        /// </summary>
        /// <param name="http">请求地址</param>
        /// <param name="entity">需要传的公共参数</param>
        /// <returns></returns>
        public static Byte[] SendUploadValues(string http, NameValueCollection entity)
        {
            WebClient client = new WebClient();
            client.Encoding = Encoding.UTF8;
            // Form values are sent as a POST in UTF-8 and the raw response bytes are returned to
            // the caller.
            Byte[] result = client.UploadValues(http, "POST", entity);
            return result;
        }

        #region 下载文件

        /// <summary>
        /// 服务器下载函数
        /// </summary>
        /// <returns></returns>
        public static string DownLoad(string url)
        {
            // The configured base path is concatenated directly, so it must end with a path
            // separator; the file is always saved with a .pdf extension whatever its content.
            string commonDic = ConfigurationManager.AppSettings["BRATARENFilesPath"] + @"SYLABEX\"; //储存路径 
            string path = commonDic + Guid.NewGuid().ToString("N") + ".pdf";   //获取文件名和它的相对路径 

            WebClient web = new WebClient();
            //判断文件夹是否存在,如果不存在则创建 
            if (!Directory.Exists(commonDic))
            {
                Directory.CreateDirectory(commonDic);
            }

            web.DownloadFile(url, path);
            return path;
        }
        #endregion

        /// <summary>
        /// 文件上传
        /// </summary>
        /// <param name="paramFileByte">文件byte</param>
        /// <param name="filePath">文件路径</param>
        /// <returns>返回上传后的文件名</returns>
        public static string OssFileUpload(byte[] paramFileByte, string filePath)
        {
            byte[] byteFile = new byte[0];
            string strFileName = Guid.NewGuid().ToString("N");
            // A non-empty filePath takes priority and its file is read from disk with the
            // extension lowercased, e.g. "Scan.JPG" becomes a 32-hex-digit name plus ".jpg";
            // otherwise the given bytes are stored with ".pdf". A null filePath throws here.
            if (filePath.Length > 0)
            {
                strFileName += Path.GetExtension(filePath).ToLower();
                byteFile = File.ReadAllBytes(filePath);
            }
            else
            {
                strFileName += ".pdf";
                byteFile = paramFileByte;
            }

            // 初始化OSSClient

            OssClient client = OssManager.GetInstance();
            MemoryStream fileStream = new MemoryStream(byteFile, 0, byteFile.Length);
            // The object key is the generated name at the bucket root, and that name is what the
            // method returns for later use with OssGetUrl.
            PutObjectResult result = client.PutObject(OssManager.BucketName, strFileName, fileStream); //获取结果
            return strFileName;
        }

        public static string OssGetUrl(string fullName)
        {
            OssClient client = OssManager.GetInstance();

            // Signs a time-limited GET link for the stored object using the shared client's
            // credentials.
            Uri uriResult = client.GeneratePresignedUri(new GeneratePresignedUriRequest(OssManager.BucketName, fullName, SignHttpMethod.Get));
            return uriResult.AbsoluteUri;
        }
    }
}
