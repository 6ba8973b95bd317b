/*
 * Keeps the list of uploaded note names for one folder, one name per line. Reading returns an
 * empty list when the file is missing and drops blank lines; writing replaces the whole file with
 * the given names. The encoding detected in an existing file is reused on write, so a later read
 * decodes it the same way.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using NetPowerTools.Helpers;
using Helpers;

namespace Notepad.Models
{
    /// <summary>
    /// 我们将已上传的笔记名称记录在所给文件夹下的“uploaded.ini”中
    /// </summary>
    internal static class UploadedLogger
    {
        public static List<string> ReadUploadedInfo(string dirPath)
        {
            var buff = new List<string>();
            string path = dirPath + @"\uploaded.ini";
            if (File.Exists(path))
            {
                var encoding = EncodingType.GetType(path);
                foreach (var item in File.ReadAllLines(path, encoding))
                {
                    if (string.IsNullOrWhiteSpace(item))
                    {
                        continue;
                    }

                    buff.Add(item);
                }
            }

            return buff;
        }

        public static void WriteUploadedInfo(string dirPath, List<string> names)
        {
            // Any failure, such as a folder that cannot be created, is swallowed, so the caller
            // gets no sign that the list was not stored.
            try
            {
                Directory.CreateDirectory(dirPath);
                var path = dirPath + @"\uploaded.ini";
                // A new file falls back to Encoding.Default.
                var encoding = Encoding.Default;
                if (File.Exists(path))
                {
                    encoding = EncodingType.GetType(path);
                }
                File.WriteAllLines(path, names, encoding);
            }
            catch
            {
            }
        }

    }
}
