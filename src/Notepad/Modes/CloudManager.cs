/*
 * Prepares a Qiniu storage client: each instance builds its request-signing credentials and a
 * Singapore-zone config that uses CDN domains and HTTPS. UploadNote returns false for a path that
 * doesn't exist.
 */
using Qiniu.Storage;
using Qiniu.Util;
using System.IO;

namespace Notepad.Modes
{
    class CloudManager
    {
        private static readonly string AccessKey = "";
        private static readonly string SecretKey = "";
        private static readonly string Bucket = "notepad-windows";

        private readonly Mac mac;
        private readonly Config config;

        public string RootDirName { get; set; }

        public CloudManager()
        {
            mac = new Mac(AccessKey, SecretKey);
            config = new Config
            {
                Zone = Zone.ZONE_AS_Singapore,
                UseCdnDomains = true,
                UseHttps = true
            };
        }

        public bool UploadNote(string filePath)
        {
            if (!File.Exists(filePath))
            {
                return false;
            }
            string fileName = Path.GetFileName(filePath);
            // For C:\Notes\Work\a.xaml, fileName is a.xaml and dirName is Work, the name of the
            // note's parent folder.
            string dirName = Path.GetFileName(Path.GetDirectoryName(filePath));
            PutPolicy putPolicy = new PutPolicy();
            return false;
        }
    }
}
