using System;
using System.IO;
using Notepad.Models;
using Xunit;

namespace Notepad.Tests
{
    public class LocalNotesTests : IDisposable
    {
        private readonly string folderName = "Test" + Guid.NewGuid().ToString("N");
        private string FolderPath => Path.Combine(LocalHelper.RootDirPath, folderName);

        public void Dispose()
        {
            if (Directory.Exists(FolderPath))
                Directory.Delete(FolderPath, true);
        }

        [Fact]
        public void RemovingANotebookMovesItsNotesIntoTheRecycleBin()
        {
            Directory.CreateDirectory(FolderPath);
            File.WriteAllText(Path.Combine(FolderPath, folderName + ".xaml"), "one");
            File.WriteAllText(Path.Combine(LocalHelper.RecycleBinDirPath, folderName + ".xaml"), "already in the bin");
            File.WriteAllText(Path.Combine(FolderPath, "topmost.ini"), folderName);

            LocalHelper.RemoveFolder(folderName);

            Assert.False(Directory.Exists(FolderPath));
            // The bin already holds a note of that name, so the moved one is numbered.
            var moved = Path.Combine(LocalHelper.RecycleBinDirPath, folderName + "1.xaml");
            Assert.Equal("one", File.ReadAllText(moved));
            File.Delete(moved);
            File.Delete(Path.Combine(LocalHelper.RecycleBinDirPath, folderName + ".xaml"));
        }
    }
}
