// Stand-in for the Qiniu cloud storage SDK, which no registry here serves: a small object store
// in a local folder. The folder is named by the environment variable QINIU_STORE_DIR, else it is
// QiniuStore under the user's local application data. An object is the file {folder}/{bucket}/{key};
// the codes are the service's: 200 done, 401 bad token, 612 no such object, 614 target exists.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Qiniu.Http;
using Qiniu.Util;

namespace Qiniu.Util
{
    public class Mac
    {
        public Mac(string accessKey, string secretKey)
        {
            AccessKey = accessKey;
            SecretKey = secretKey;
        }

        public string AccessKey { get; }
        public string SecretKey { get; }
    }

    public static class Auth
    {
        /// <summary>accessKey:sign:encodedPolicy, the sign an HMAC-SHA1 of the encoded policy.</summary>
        public static string CreateUploadToken(Mac mac, string putPolicy)
        {
            var encodedPolicy = Base64.UrlSafeEncode(Encoding.UTF8.GetBytes(putPolicy));
            using (var hmac = new HMACSHA1(Encoding.UTF8.GetBytes(mac.SecretKey ?? string.Empty)))
            {
                var sign = Base64.UrlSafeEncode(hmac.ComputeHash(Encoding.UTF8.GetBytes(encodedPolicy)));
                return $"{mac.AccessKey}:{sign}:{encodedPolicy}";
            }
        }
    }

    internal static class Base64
    {
        public static string UrlSafeEncode(byte[] data) => Convert.ToBase64String(data).Replace('+', '-').Replace('/', '_');

        public static string UrlSafeDecode(string text) => Encoding.UTF8.GetString(Convert.FromBase64String(text.Replace('-', '+').Replace('_', '/')));
    }
}

namespace Qiniu.Http
{
    public class HttpResult
    {
        public int Code { get; set; }
        public string Text { get; set; }
    }
}

namespace Qiniu.Storage
{
    public class Zone
    {
        /// <summary>
        /// These zones hold no data here, whereas the SDK's zones carry the service's host
        /// addresses.
        /// </summary>
        public static readonly Zone ZONE_CN_North = new Zone();
        public static readonly Zone ZONE_AS_Singapore = new Zone();
    }

    public class Config
    {
        public Zone Zone { get; set; }
        public bool UseCdnDomains { get; set; }
        public bool UseHttps { get; set; }
    }

    public class PutPolicy
    {
        public string Scope { get; set; }
        public string CallbackBodyType { get; set; }

        public string ToJsonString() => JsonConvert.SerializeObject(new JObject
        {
            ["scope"] = Scope,
            ["callbackBodyType"] = CallbackBodyType,
            ["deadline"] = DateTimeOffset.UtcNow.AddHours(1).ToUnixTimeSeconds(),
        });
    }

    internal static class ObjectStore
    {
        public static string RootPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("QINIU_STORE_DIR");
                return string.IsNullOrEmpty(path)
                    ? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "QiniuStore")
                    : path;
            }
        }

        public static string BucketPath(string bucket) => Path.Combine(RootPath, bucket);

        public static string ObjectPath(string bucket, string key) => Path.Combine(BucketPath(bucket), key.Replace('/', Path.DirectorySeparatorChar));

        public static HttpResult Result(int code, string text = null) => new HttpResult { Code = code, Text = text };
    }

    public class FormUploader
    {
        /// <summary>
        /// The config is ignored, whereas the SDK uses its zone and flags to choose upload hosts.
        /// </summary>
        public FormUploader(Config config)
        {
        }

        /// <summary>Stores the file under the key, in the bucket that the token's policy names.</summary>
        public HttpResult UploadFile(string localFile, string key, string token, object extra)
        {
            // Only the token's format and scope are checked, not its signature, which the service
            // verifies and rejects with 401; extra is ignored.
            var parts = token?.Split(':');
            if (parts == null || parts.Length != 3)
                return ObjectStore.Result(401, "bad token");
            var scope = (string)JObject.Parse(Base64.UrlSafeDecode(parts[2]))["scope"] ?? string.Empty;
            var colon = scope.IndexOf(':');
            var bucket = colon < 0 ? scope : scope.Substring(0, colon);
            if (string.IsNullOrEmpty(bucket) || (colon >= 0 && scope.Substring(colon + 1) != key))
                return ObjectStore.Result(401, "scope does not match the key");
            if (!File.Exists(localFile))
                return ObjectStore.Result(612, "no such file");
            var path = ObjectStore.ObjectPath(bucket, key);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.Copy(localFile, path, true);
            return ObjectStore.Result(200, key);
        }
    }

    public class ListItem
    {
        public string Key { get; set; }
    }

    public class ListInfo
    {
        public List<ListItem> Items { get; set; }
    }

    public class ListResult : HttpResult
    {
        public ListInfo Result { get; set; }
    }

    public class BucketManager
    {
        /// <summary>
        /// Neither mac nor config is used, so no request is signed as the SDK's would be.
        /// </summary>
        public BucketManager(Mac mac, Config config)
        {
        }

        /// <summary>Keys under the prefix in key order, after the marker, at most limit of them.</summary>
        public ListResult ListFiles(string bucket, string prefix, string delimiter, int limit, string marker)
        {
            var bucketPath = ObjectStore.BucketPath(bucket);
            var keys = Directory.Exists(bucketPath)
                ? Directory.GetFiles(bucketPath, "*", SearchOption.AllDirectories)
                    .Select(path => path.Substring(bucketPath.Length + 1).Replace(Path.DirectorySeparatorChar, '/'))
                : Enumerable.Empty<string>();
            // The delimiter is ignored, whereas the SDK would fold keys past it into common
            // prefixes.
            var items = keys.Where(key => key.StartsWith(prefix ?? string.Empty, StringComparison.Ordinal)
                    && (string.IsNullOrEmpty(marker) || string.CompareOrdinal(key, marker) > 0))
                .OrderBy(key => key, StringComparer.Ordinal)
                .Take(limit > 0 ? limit : 1000)
                .Select(key => new ListItem { Key = key })
                .ToList();
            return new ListResult { Code = 200, Result = new ListInfo { Items = items } };
        }

        public HttpResult Move(string srcBucket, string srcKey, string destBucket, string destKey, bool force)
        {
            var srcPath = ObjectStore.ObjectPath(srcBucket, srcKey);
            var destPath = ObjectStore.ObjectPath(destBucket, destKey);
            if (!File.Exists(srcPath))
                return ObjectStore.Result(612, "no such file or directory");
            if (File.Exists(destPath))
            {
                if (!force)
                    return ObjectStore.Result(614, "file exists");
                File.Delete(destPath);
            }
            Directory.CreateDirectory(Path.GetDirectoryName(destPath));
            File.Move(srcPath, destPath);
            return ObjectStore.Result(200);
        }

        public string MoveOp(string srcBucket, string srcKey, string destBucket, string destKey, bool force)
        {
            return string.Format("/move/{0}/{1}/force/{2}",
                Base64.UrlSafeEncode(Encoding.UTF8.GetBytes(srcBucket + ":" + srcKey)),
                Base64.UrlSafeEncode(Encoding.UTF8.GetBytes(destBucket + ":" + destKey)),
                force.ToString().ToLowerInvariant());
        }

        /// <summary>Runs the move operations in order: 200 when all are done, 298 when some fail.</summary>
        public HttpResult Batch(IList<string> ops)
        {
            var codes = new List<int>();
            foreach (var op in ops)
            {
                // Only move operations in MoveOp's form are read; the service also runs other
                // batch operations such as delete or copy.
                var parts = op.Split('/');
                var src = Base64.UrlSafeDecode(parts[2]).Split(new[] { ':' }, 2);
                var dest = Base64.UrlSafeDecode(parts[3]).Split(new[] { ':' }, 2);
                codes.Add(Move(src[0], src[1], dest[0], dest[1], parts[5] == "true").Code);
            }
            return ObjectStore.Result(codes.All(code => code == 200) ? 200 : 298, string.Join(",", codes));
        }

        public HttpResult Delete(string bucket, string key)
        {
            var path = ObjectStore.ObjectPath(bucket, key);
            if (!File.Exists(path))
                return ObjectStore.Result(612, "no such file or directory");
            File.Delete(path);
            return ObjectStore.Result(200);
        }
    }

    public static class DownloadManager
    {
        /// <summary>The file: address of the stored object, in whichever bucket holds the key.</summary>
        public static string CreatePublishUrl(string domain, string key)
        {
            // The domain is ignored, whereas the SDK builds an address from the domain and the
            // key.
            var root = ObjectStore.RootPath;
            var bucket = Directory.Exists(root)
                ? Directory.GetDirectories(root).Select(Path.GetFileName).FirstOrDefault(name => File.Exists(ObjectStore.ObjectPath(name, key)))
                : null;
            return new Uri(ObjectStore.ObjectPath(bucket ?? string.Empty, key)).AbsoluteUri;
        }
    }
}
