/*
 * Keeps the list of names marked top-most for a folder in a topmost.ini file, one name per line.
 * Reading detects the file's encoding with EncodingType, trims each line and drops blank ones, and
 * returns an empty list when the file is absent. Writing creates the folder if needed and
 * overwrites the file.
 */
using Helpers;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace Notepad.Modes
{
    class TopMostHelper
    {
        public static List<string> ReadTopMostInfo(string dirPath)
        {
            List<string> fileNames = new List<string>();
            string topMostFilePath = dirPath + @"\topmost.ini";
            if (File.Exists(topMostFilePath))
            {
                Encoding encoding = EncodingType.GetType(topMostFilePath);
                foreach (string line in File.ReadLines(topMostFilePath, encoding))
                {
                    string text = line.Trim();
                    if (!string.IsNullOrEmpty(text))
                    {
                        fileNames.Add(text);
                    }
                }
            }
            return fileNames;
        }

        public static void WriteTopMostInfo(string dirPath, List<string> names)
        {
            try
            {
                Directory.CreateDirectory(dirPath);
                using (FileStream fs = File.Create(dirPath + @"\topmost.ini"))
                {
                    // new StreamWriter(fs) writes UTF-8 without a byte-order mark, which the UTF-8
                    // scan in EncodingType recognises when the file is read back.
                    using (StreamWriter sw = new StreamWriter(fs))
                    {
                        names.ForEach(name => sw.WriteLine(name));
                        sw.Flush();
                        fs.Flush();
                    }
                }
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                {
                    throw;
                }
            }
        }
    }
}
