/*
 * Keeps notes on disk under a root folder in the user's Documents folder, with hidden encryption
 * and recycle-bin subfolders beside the note folders. The static constructor resolves and creates
 * these folders before any member is first used, so later methods can rely on the three paths
 * existing at that point. Each note is a ".xaml" file that holds a FlowDocument in XamlPackage
 * format, read and written through a TextRange spanning the whole document. Removing a note or
 * folder moves the note files into the recycle bin through MoveNoteFile, which adds a number to
 * the name when needed to avoid collisions. The Create methods build numbered names from the
 * application's "Folder" and "Note" resources.
 */
using NetPowerTools.Helpers;
using System;
using System.IO;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;

namespace Notepad.Models
{
    internal static class LocalHelper
    {
        public const string EncryptionDirName = ".Encryption";
        public const string RecycleBinDirName = ".RecycleBin";
        /// <summary>
        /// Set once by the static constructor; the other two paths are subfolders of this root.
        /// </summary>
        public static readonly string RootDirPath;
        public static readonly string EncryptionDirPath;
        public static readonly string RecycleBinDirPath;

        static LocalHelper()
        {
            RootDirPath = GetRootDirPath();
            EncryptionDirPath = Path.Combine(RootDirPath, EncryptionDirName);
            RecycleBinDirPath = Path.Combine(RootDirPath, RecycleBinDirName);
            // CreateDirectory does nothing for a folder that already exists, so these calls can
            // run on every start.
            Directory.CreateDirectory(RootDirPath);
            Directory.CreateDirectory(EncryptionDirPath);
            Directory.CreateDirectory(RecycleBinDirPath);
            // Hidden is OR-ed into the current attributes, so any flags already set on the folders
            // are kept.
            File.SetAttributes(EncryptionDirPath, File.GetAttributes(EncryptionDirPath) | FileAttributes.Hidden);
            File.SetAttributes(RecycleBinDirPath, File.GetAttributes(RecycleBinDirPath) | FileAttributes.Hidden);
        }

        /// <summary>
        /// The older WMNodePad folder is used only when it exists and holds at least one entry.
        /// Otherwise the WMNotepad folder is created if needed and returned.
        /// </summary>
        private static string GetRootDirPath()
        {

            const string olderDirName = "WMNodePad";
            const string dirName = "WMNotepad";

            var docPath = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var path = Path.Combine(docPath, olderDirName);
            if (Directory.Exists(path) && Directory.GetFileSystemEntries(path).Length > 0) return path;
            path = Path.Combine(docPath, dirName);
            Directory.CreateDirectory(path);
            return path;
        }

        public static FlowDocument LoadXamlDocument(string filePath)
        {
            // These settings give a new note its default look; for an existing file, Load fills
            // this same document.
            var document = new FlowDocument
            {
                LineHeight = 1,
                FontSize = 18,
                Foreground = Brushes.Black,
                Background = Brushes.Transparent,
                FontFamily = new FontFamily(System.Drawing.SystemFonts.DefaultFont.Name)
            };

            if (!File.Exists(filePath))
            {
                // A missing file is written out at once as an empty note, so the path exists on
                // disk from then on.
                SaveXamlDocument(document, filePath);
                return document;
            }

            // A load failure returns null, so that no caller takes the unread note for an empty
            // one and saves over the file.
            try
            {
                // The range spans the whole empty document, so Load places the file's content into
                // it.
                var textRange = new TextRange(document.ContentStart, document.ContentEnd);
                using (var fileStream = File.OpenRead(filePath))
                {
                    textRange.Load(fileStream, DataFormats.XamlPackage);
                    fileStream.Flush();
                    fileStream.Close();
                }
            }
            catch
            {
                return null;
            }


            return document;
        }

        public static void SaveXamlDocument(FlowDocument document, string filePath)
        {
            // A note whose document could not be loaded has nothing to write.
            if (document == null) return;
            // Creating the parent folder lets a note be saved into a folder that does not exist
            // yet; File.Create replaces any existing file.
            Directory.CreateDirectory(Path.GetDirectoryName(filePath));
            using (var fileStream = File.Create(filePath))
            {
                var textRange = new TextRange(document.ContentStart, document.ContentEnd);
                textRange.Save(fileStream, DataFormats.XamlPackage);
                fileStream.Flush();
                fileStream.Close();
            }
        }

        public static void RemoveFolder(string dirName)
        {
            // Each .xaml note goes to the recycle bin under its own name, numbered if that name is
            // taken; anything else left in the folder is deleted along with it.
            var dirPath = Path.Combine(RootDirPath, dirName);
            if (!Directory.Exists(dirPath)) return;
            foreach (var notePath in Directory.GetFiles(dirPath, "*.xaml"))
                MoveNoteFile(notePath, RecycleBinDirPath, Path.GetFileNameWithoutExtension(notePath));
            Directory.Delete(dirPath, true);
        }

        public static void RemoveNote(string oldPath, string noteName)
        {
            MoveNoteFile(oldPath, RecycleBinDirPath, noteName);
        }

        /// <summary>
        /// Unlike RemoveNote, this erases the file rather than moving it to the recycle bin.
        /// </summary>
        public static void DeleteNote(string filePath)
        {
            File.Delete(filePath);
        }

        public static void MoveNoteFile(string srcPath, string destDirPath, string newNoteName)
        {
            // Example: newNoteName "a" with a.xaml and a1.xaml present; i=0 tries a.xaml, i=1
            // a1.xaml, i=2 a2.xaml, which is free and becomes the target.
            var i = 0;
            string newPath;
            do
            {
                newPath = Path.Combine(destDirPath, newNoteName);
                if (i > 0)
                    newPath += i;
                newPath += ".xaml";
                i++;
            }
            while (File.Exists(newPath));

            // The destination is created before the move, so a recycle bin deleted while the
            // program runs comes back.
            Directory.CreateDirectory(destDirPath);
            File.Move(srcPath, newPath);
        }

        public static string CreateNewFolderPath()
        {
            // Numbering starts at 1; if the resource text is "Folder" and Folder1 exists, Folder2
            // is created and returned.
            int i = 1;
            string dirPath;
            var folderName = System.Windows.Application.Current.FindResource("Folder") as string;
            do
            {
                dirPath = Path.Combine(RootDirPath, folderName);
                dirPath += i;
                i++;
            }
            while (Directory.Exists(dirPath));
            Directory.CreateDirectory(dirPath);
            return dirPath;
        }

        public static string CreateNewNotePath(string dirName)
        {
            // Only existing files are checked and no file is created here; the note reaches disk
            // when it is first loaded or saved.
            int i = 1;
            string notePath;
            var noteName = System.Windows.Application.Current.FindResource("Note") as string;
            do
            {
                notePath = Path.Combine(RootDirPath, dirName, noteName);
                notePath += i;
                notePath += ".xaml";
                i++;
            }
            while (File.Exists(notePath));
            return notePath;
        }
    }
}
