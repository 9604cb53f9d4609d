// Stand-in for the Aliyun OSS .NET SDK (namespace Aliyun.OpenServices.OpenStorageService), which NuGet
// does not serve. Only the members the project calls. Objects are kept as files under the folder named by
// the appSettings key "OssLocalFolder" (<folder>/<bucket>/<key>); a presigned URI is the file's URI.
using System;
using System.Configuration;
using System.IO;

namespace Aliyun.OpenServices.OpenStorageService
{
    public enum SignHttpMethod { Get, Put }

    public class PutObjectResult
    {
        public string ETag { get; internal set; }
    }

    public class GeneratePresignedUriRequest
    {
        public GeneratePresignedUriRequest(string bucketName, string key, SignHttpMethod method)
        {
            BucketName = bucketName;
            Key = key;
            Method = method;
        }

        public string BucketName { get; }
        public string Key { get; }
        public SignHttpMethod Method { get; }
    }

    public class OssClient
    {
        /// <summary>endpoint, accessId and accessKey are kept only: the objects are local files.</summary>
        public OssClient(string endpoint, string accessId, string accessKey)
        {
            Endpoint = endpoint;
        }

        public string Endpoint { get; }

        public PutObjectResult PutObject(string bucketName, string key, Stream content)
        {
            string path = PathOf(bucketName, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            using (FileStream file = File.Create(path))
                content.CopyTo(file);
            using (FileStream file = File.OpenRead(path))
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                return new PutObjectResult { ETag = BitConverter.ToString(md5.ComputeHash(file)).Replace("-", "") };
        }

        public Uri GeneratePresignedUri(GeneratePresignedUriRequest request)
        {
            return new Uri(PathOf(request.BucketName, request.Key));
        }

        private static string PathOf(string bucketName, string key)
        {
            string folder = ConfigurationManager.AppSettings["OssLocalFolder"];
            if (string.IsNullOrEmpty(folder))
                throw new InvalidOperationException("appSettings OssLocalFolder is not set");
            string root = Path.GetFullPath(Path.Combine(folder, bucketName));
            string path = Path.GetFullPath(Path.Combine(root, key.TrimStart('/', '\\')));
            if (!path.StartsWith(root + Path.DirectorySeparatorChar, StringComparison.Ordinal))
                throw new ArgumentException("object key leaves the bucket: " + key);
            return path;
        }
    }
}
