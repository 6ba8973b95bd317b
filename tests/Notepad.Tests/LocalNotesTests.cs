/*
 * Checks how LocalHelper moves notes between notebook folders and the recycle bin, and how it
 * picks the notes root. Each test works in a fresh folder inside the real notes root, named from a
 * new GUID. Dispose deletes that folder afterwards. Files that a test puts in the shared recycle
 * bin are deleted by that test itself.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Notepad.Models;
using Xunit;

namespace Notepad.Tests
{
    public class LocalNotesTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets its own name and never
        /// meets another test's notes or bin entries.
        /// </summary>
        private readonly string folderName = "Test" + Guid.NewGuid().ToString("N");
        private string FolderPath => Path.Combine(LocalHelper.RootDirPath, folderName);

        public void Dispose()
        {
            // The removal test has already deleted the folder, hence the existence check.
            if (Directory.Exists(FolderPath))
                Directory.Delete(FolderPath, true);
        }

        [Fact]
        public void RemovingANotebookMovesItsNotesIntoTheRecycleBin()
        {
            Directory.CreateDirectory(FolderPath);
            File.WriteAllText(Path.Combine(FolderPath, folderName + ".xaml"), "one");
            // Seeds the bin with a note of the same name, so the move has to pick a different one.
            File.WriteAllText(Path.Combine(LocalHelper.RecycleBinDirPath, folderName + ".xaml"), "already in the bin");
            File.WriteAllText(Path.Combine(FolderPath, "topmost.ini"), folderName);

            LocalHelper.RemoveFolder(folderName);

            Assert.False(Directory.Exists(FolderPath));
            // The bin already holds a note of that name, so the moved one is numbered.
            var moved = Path.Combine(LocalHelper.RecycleBinDirPath, folderName + "1.xaml");
            Assert.Equal("one", File.ReadAllText(moved));
            // The bin lies outside FolderPath, so Dispose would leave both of these files behind.
            File.Delete(moved);
            File.Delete(Path.Combine(LocalHelper.RecycleBinDirPath, folderName + ".xaml"));
        }

        [Fact]
        public void RemovedNotesAreNumberedInTheBinAndDeletedFromIt()
        {
            Directory.CreateDirectory(FolderPath);
            // Removed notes are named after the notebook, not after their own file: the first goes
            // in as folderName.xaml and the next two as folderName1.xaml and folderName2.xaml.
            var bin = new[] { "", "1", "2" }.Select(n => Path.Combine(LocalHelper.RecycleBinDirPath, folderName + n + ".xaml")).ToArray();
            foreach (var text in new[] { "a", "b", "c" })
            {
                var path = Path.Combine(FolderPath, text + ".xaml");
                File.WriteAllText(path, text);
                LocalHelper.RemoveNote(path, folderName);
                Assert.False(File.Exists(path));
            }

            Assert.Equal(new[] { "a", "b", "c" }, bin.Select(File.ReadAllText));
            foreach (var path in bin)
                LocalHelper.DeleteNote(path);
            Assert.DoesNotContain(bin, File.Exists);
        }

        [Fact]
        public void TheNotesRootIsWMNodePadOnlyWhileItHoldsEntries()
        {
            var documents = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
            var nodePad = Path.Combine(documents, "WMNodePad");
            // Returns early when WMNodePad already exists, because the finally block would delete
            // it along with everything in it.
            if (Directory.Exists(nodePad))
                return;
            var getRoot = typeof(LocalHelper).GetMethod("GetRootDirPath", BindingFlags.NonPublic | BindingFlags.Static);
            try
            {
                Directory.CreateDirectory(nodePad);
                Assert.Equal(Path.Combine(documents, "WMNotepad"), getRoot.Invoke(null, null));
                File.WriteAllText(Path.Combine(nodePad, "a.xaml"), "a");
                Assert.Equal(nodePad, getRoot.Invoke(null, null));
            }
            finally
            {
                Directory.Delete(nodePad, true);
            }
        }
    }
}
