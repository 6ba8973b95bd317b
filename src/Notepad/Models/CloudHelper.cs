/*
 * Stores notes as objects in a Qiniu bucket under keys shaped "root/folder/note.xaml", where root
 * is the signed-in user's ID or display name. Uploads sign a token for one key and send the local
 * file. Downloads fetch the public URL and load the bytes into a FlowDocument. Folder and note
 * lists come from listing keys under a prefix, and moves and deletes go through one shared
 * BucketManager. Every key is rebuilt from KeyFormat and RootDirName on each call, so a change of
 * login changes which notes all methods see.
 */
using NetPowerPay;
using NetPowerPay.Models;
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Documents;
using Qiniu.Http;
using Qiniu.Storage;
using Qiniu.Util;
using DataFormats = System.Windows.DataFormats;
using NetPowerTools.Web;

namespace Notepad.Models
{
    /// <summary>
    /// 与存储云交互的帮助类
    /// </summary>
    internal static class CloudHelper
    {
        private static readonly string AccessKey = "YOUR_ACCESS_KEY";
        private static readonly string SecretKey = "YOUR_SECRET_KEY";
        private static readonly string Domain = "http://notes-cloud.example";
        private static readonly string Bucket = "notepad-windows";

        //值1：用户名或订阅账户名
        //值2：笔记所属文件夹名
        //值3：笔记名
        private static readonly string KeyFormat = "{0}/{1}/{2}.xaml";

        /// <summary>
        /// One Mac signs both upload tokens and bucket-manager requests. The config selects the
        /// North China zone with CDN domains.
        /// </summary>
        private static readonly Mac mac = new Mac(AccessKey, SecretKey);
        private static readonly Config config = new Config
        {
            Zone = Zone.ZONE_CN_North,
            UseCdnDomains = true
        };

        private static readonly BucketManager bucketManager = new BucketManager(mac, config);

        /// <summary>
        /// Account logins use UserID as the key root, and any other login way uses DisplayName.
        /// Both are read from PayManager.CurrentUser on every access.
        /// </summary>
        public static string RootDirName
        {
            get
            {
                if (PayManager.CurrentUser.LoginWay == LoginWay.Account)
                {
                    return PayManager.CurrentUser.UserID;
                }

                return PayManager.CurrentUser.DisplayName;
            }
        }

        /// <summary>
        /// 上传xaml文件到云服务器
        /// </summary>
        /// <param name="localFilePath">xaml文件在本地的路径</param>
        public static bool UploadNote(string localFilePath)
        {
            // A missing local file returns false without contacting the cloud.
            if (!File.Exists(localFilePath))
            {
                //文件不存在
                return false;
            }

            var dirName = Path.GetFileName(Path.GetDirectoryName(localFilePath));
            var noteName = Path.GetFileNameWithoutExtension(localFilePath);
            var key = string.Format(KeyFormat, RootDirName, dirName, noteName);
            // A scope of bucket:key ties the upload token to this one key.
            var policy = new PutPolicy
            {
                Scope = Bucket + ":" + key,
                CallbackBodyType = "application/json"
            };
            var token = Auth.CreateUploadToken(mac, policy.ToJsonString());
            var upload = new FormUploader(config);
            HttpResult result = upload.UploadFile(localFilePath, key, token, null);
            // Any HTTP code other than 200 counts as failure.
            return result.Code == 200;
        }

        /// <summary>
        /// 从云服务器下载笔记的文本数据
        /// </summary>
        /// <returns>笔记文档，下载或读取失败时为 null</returns>
        public static FlowDocument DownloadNote(string cloudDirName, string noteName)
        {
            var key = string.Format(KeyFormat, RootDirName, cloudDirName, noteName);
            var url = DownloadManager.CreatePublishUrl(Domain, key);
            // A query holding the current time to the second makes each URL differ, so a response
            // cached for an earlier URL is not reused.
            url += "?" + DateTime.Now.ToString("yyMMddHHmmss");
            var doc = new FlowDocument();
            try
            {
                using (var wc = new HttpWebClient())
                {
                    // The TextRange spans the whole new, empty document, so Load fills it entirely
                    // from the XamlPackage bytes.
                    var tr = new TextRange(doc.ContentStart, doc.ContentEnd);
                    using (var ms = new MemoryStream(wc.DownloadData(url)))
                    {
                        tr.Load(ms, DataFormats.XamlPackage);
                    }
                }
            }
            catch (Exception)
            {
                // Any failure in downloading or parsing yields null rather than a partially filled
                // document.
                doc = null;
            }

            return doc;
        }

        /// <summary>
        /// 从云服务器加载用户下所有文件夹名称
        /// </summary>
        public static List<string> LoadFolderNames()
        {
            var folderNames = new List<string>();
            var prefix = RootDirName + "/";
            string delimiter = "";
            int limit = 1000;
            string startMarker = "";
            // Only one page of at most 1000 keys is read, and with an empty delimiter every object
            // under the root is returned.
            var list = bucketManager.ListFiles(Bucket, prefix, delimiter, limit, startMarker);
            // A non-200 reply or a null result leaves the list empty.
            if (list.Code == 200)
            {
                if (list.Result != null)
                {
                    foreach (var item in list.Result.Items)
                    {
                        var left = item.Key.Substring(prefix.Length);
                        var folder = left.Substring(0, left.IndexOf("/"));
                        // Many notes share a folder, so repeats are skipped and folders keep the
                        // order of first appearance.
                        if (!folderNames.Contains(folder))
                        {
                            folderNames.Add(folder);
                        }
                    }
                }
            }

            return folderNames;
        }

        /// <summary>
        /// 加载某文件夹下的所有笔记的文件名
        /// </summary>
        public static List<string> LoadNoteNames(string dirName)
        {
            var noteNames = new List<string>();
            var prefix = RootDirName + "/" + dirName + "/";
            string delimiter = "";
            int limit = 1000;
            string startMarker = "";
            var list = bucketManager.ListFiles(Bucket, prefix, delimiter, limit, startMarker);
            if (list.Code == 200)
            {
                if (list.Result != null)
                {
                    foreach (var item in list.Result.Items)
                    {
                        noteNames.Add(Path.GetFileNameWithoutExtension(item.Key));
                    }
                }
            }

            return noteNames;
        }

        /// <summary>
        /// 将笔记从某文件夹移动到另 一文件夹
        /// </summary>
        /// <param name="srcDirName">当前文件夹名称</param>
        /// <param name="srcNoteName">当前笔记名称</param>
        /// <param name="destDirName">目标文件夹名称</param>
        /// <param name="destNoteName">目标笔记名称</param>
        public static bool MoveNote(string srcDirName, string srcNoteName, string destDirName, string destNoteName)
        {
            var oldKey = string.Format(KeyFormat, RootDirName, srcDirName, srcNoteName);
            var newKey = string.Format(KeyFormat, RootDirName, destDirName, destNoteName);
            // With overwrite off, moving onto an existing key fails and the method returns false.
            bool overwrite = false;
            var ret = bucketManager.Move(Bucket, oldKey, Bucket, newKey, overwrite);
            return ret.Code == 200;
        }

        /// <summary>
        /// 将笔记从某文件夹移动到另一文件夹
        /// </summary>
        /// <param name="srcDirName">当前文件夹名称</param>
        /// <param name="destDirName">目标文件夹名称</param>
        /// <param name="noteNames">目标笔记名称</param>
        public static void MoveNotes(string srcDirName, string destDirName,
            List<string> noteNames)
        {
            // All moves go out in one batch request. Each note keeps its name, and the batch
            // result is not returned to the caller.
            var operations = new List<string>();
            foreach (var noteName in noteNames)
            {
                var oldKey = string.Format(KeyFormat, RootDirName, srcDirName, noteName);
                var newKey = string.Format(KeyFormat, RootDirName, destDirName, noteName);
                bool overwrite = false;
                string op = bucketManager.MoveOp(Bucket, oldKey, Bucket, newKey, overwrite);
                operations.Add(op);
            }

            bucketManager.Batch(operations);
        }

        /// <summary>
        /// 从云端删除某文件
        /// </summary>
        public static bool DeleteNote(string cloudDirName, string noteName)
        {
            var targetKey = string.Format(KeyFormat, RootDirName, cloudDirName, noteName);
            var ret = bucketManager.Delete(Bucket, targetKey);
            // Only a 200 reply counts as a successful delete.
            return ret.Code == 200;
        }
    }
}
