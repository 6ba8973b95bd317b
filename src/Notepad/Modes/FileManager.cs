/*
 * Manages the notes folder on disk: it picks the folder's location under My Documents, creates the
 * folder with a welcome note and two hidden folders, and loads and saves notes as XamlPackage data
 * through FlowDocument and TextRange. NoteDirPath is recomputed on each access and can delete an
 * empty legacy folder as a side effect, so later reads may return a different path. Load and Save
 * report failure with null or false, other methods swallow failures, and all of them rethrow only
 * when a debugger is attached.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Windows;
using System.Windows.Documents;

namespace Notepad.Modes
{
    class FileManager
    {
        public const string RecycleBinDirName = ".RecycleBin";
        public const string EncryptionDirName = ".Encryption";

        /// <summary>
        /// 笔记本位置
        /// </summary>
        /// <returns>笔记本位置</returns>
        public static string NoteDirPath
        {
            // The legacy WMNodePad folder is kept and returned while it holds any file or folder.
            // Once it is empty it is deleted and WMNotepad is used instead; if it never existed,
            // WMNotepad is used. If the delete throws, the legacy path is returned.
            get
            {
                string myDocument = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
                // 优先从旧目录读取数据
                string noteDirPath = Path.Combine(myDocument, "WMNodePad");
                try
                {
                    // 存在旧版本应用加载公共文档根目录下的文件夹
                    // 迁移数据时，必须保证用户文件不能删除
                    // 因此只有检查旧目录中无内容的情况下才可以删除
                    if (Directory.Exists(noteDirPath))
                    {
                        if (Directory.GetFileSystemEntries(noteDirPath).Length == 0)
                        {
                            Directory.Delete(noteDirPath);
                            noteDirPath = Path.Combine(myDocument, "WMNotepad");
                        }
                    }
                    else // 不存在旧版本应用加载公共文档根目录下的文件夹
                    {
                        noteDirPath = Path.Combine(myDocument, "WMNotepad");
                    }
                }
                catch (Exception)
                {
                    if (Debugger.IsAttached)
                    {
                        throw;
                    }
                }
                return noteDirPath;
            }
        }

        /// <summary>
        /// 初始化笔记本文件夹
        /// </summary>
        public static void CreateBaseDirectories()
        {
            try
            {
                string noteDirPath = NoteDirPath;
                // CreateDirectory does nothing if the folder already exists.
                Directory.CreateDirectory(noteDirPath);
                // 新用户创建默认文件
                if (Directory.GetDirectories(noteDirPath).Length == 0)
                {
                    // A first run is detected by the root having no subfolders; files lying loose
                    // in the root don't count. This must run before the hidden folders below are
                    // created, or they would stop the check from ever passing.
                    CreateWelcomeFile();
                }
                // 创建加密数据文件夹
                string encryptionDirPath = Path.Combine(noteDirPath, EncryptionDirName);
                // 创建个人回收站
                string recycleBinPath = Path.Combine(noteDirPath, RecycleBinDirName);
                Directory.CreateDirectory(encryptionDirPath);
                Directory.CreateDirectory(recycleBinPath);
                // ORing Hidden into the current attributes keeps any flags already set on the
                // folder.
                File.SetAttributes(encryptionDirPath, File.GetAttributes(encryptionDirPath) | FileAttributes.Hidden);
                File.SetAttributes(recycleBinPath, File.GetAttributes(recycleBinPath) | FileAttributes.Hidden);
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// 创建引导文件
        /// </summary>
        private static void CreateWelcomeFile()
        {
            try
            {
                string noteDirPath = NoteDirPath;
                // FindResource throws if a key is missing from the application resources, and the
                // catch turns that into no welcome note; the three strings give the folder name,
                // the file name and the text.
                string memorandum = Application.Current.FindResource("MemoRandum").ToString();
                string note = Application.Current.FindResource("Note").ToString();
                string welcome = Application.Current.FindResource("Welcome").ToString();
                string memorandumDirPath = Path.Combine(noteDirPath, memorandum);
                Directory.CreateDirectory(memorandumDirPath);
                FlowDocument document = new FlowDocument();
                // The file name is the Note text followed by 1 and .xaml, for example Note1.xaml
                // when that resource is Note.
                string filePath = Path.Combine(memorandumDirPath, $"{note}1.xaml");
                Paragraph paragraph = new Paragraph { TextAlignment = TextAlignment.Center, FontSize = 14 };
                Run run = new Run(welcome);
                paragraph.Inlines.Add(run);
                document.Blocks.Add(paragraph);
                SaveXamlDocument(document, filePath);
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                {
                    throw;
                }
            }
        }

        /// <summary>
        /// 读取Xaml文件
        /// </summary>
        /// <param name="filePath">文件路径</param>
        /// <returns>Xaml文本流对象，读取失败时为 null</returns>
        public static FlowDocument LoadXamlDocument(string filePath)
        {
            FlowDocument document = new FlowDocument { LineHeight = 1 };
            try
            {
                TextRange textRange = new TextRange(document.ContentStart, document.ContentEnd);
                // 不存在则创建新文件
                if (!File.Exists(filePath))
                {
                    // A missing file is first created holding one newline at 18 pt and is then
                    // read back by the block below, so a new note and an existing one take the
                    // same path. File.Create doesn't create folders, so a missing directory ends
                    // in null.
                    using (FileStream stream = File.Create(filePath))
                    {
                        textRange.Text = Environment.NewLine;
                        textRange.ApplyPropertyValue(TextElement.FontSizeProperty, 18d);
                        textRange.Save(stream, DataFormats.XamlPackage);
                        stream.Flush();
                        stream.Close();
                    }
                }
                // 存在则读取原文件
                using (FileStream stream = File.OpenRead(filePath))
                {
                    // Load replaces everything in textRange, which spans the whole document, with
                    // the file's content.
                    textRange.Load(stream, DataFormats.XamlPackage);
                    stream.Flush();
                    stream.Close();
                }
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                {
                    throw;
                }
                return null;
            }
            return document;
        }

        /// <summary>
        /// 保存Xaml文件
        /// </summary>
        /// <param name="document">文本流</param>
        /// <param name="filePath">文件路径</param>
        /// <returns>保存成功返回 true，失败返回 false</returns>
        public static bool SaveXamlDocument(FlowDocument document, string filePath)
        {
            try
            {
                string dirPath = Path.GetDirectoryName(filePath);
                Directory.CreateDirectory(dirPath);
                // File.Create overwrites any existing file; the parent folder is created first so
                // that a path into a new folder still saves.
                using (FileStream stream = File.Create(filePath))
                {
                    TextRange textRange = new TextRange(document.ContentStart, document.ContentEnd);
                    textRange.Save(stream, DataFormats.XamlPackage);
                    stream.Flush();
                }
                return true;
            }
            catch (Exception)
            {
                if (Debugger.IsAttached)
                {
                    throw;
                }
                return false;
            }
        }
    }
}
