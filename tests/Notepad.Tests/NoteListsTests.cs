using System;
using System.Collections.Generic;
using System.IO;
using Notepad.Models;
using Notepad.ViewModels;
using Xunit;

namespace Notepad.Tests
{
    /// <summary>
    /// The pinned and uploaded lists kept beside the notes, and the upload prompt's setting.
    /// </summary>
    [Collection("config.xml")]
    public class NoteListsTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "notes" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            foreach (var name in new[] { "topmost.ini", "uploaded.ini" })
                File.Delete(dir + @"\" + name);
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        [Fact]
        public void PinnedNamesAreReadBackWithoutBlankLines()
        {
            Assert.Empty(TopMostLogger.ReadTopMostInfo(dir));

            TopMostLogger.WriteTopMostInfo(dir, new List<string> { "Note1", "", "  ", "Note 3" });

            Assert.Equal(new[] { "Note1", "Note 3" }, TopMostLogger.ReadTopMostInfo(dir));
        }

        [Fact]
        public void UploadedNamesKeepTheEncodingOfTheExistingFile()
        {
            Directory.CreateDirectory(dir);
            File.WriteAllText(dir + @"\uploaded.ini", "Старое\n", System.Text.Encoding.Unicode);

            UploadedLogger.WriteUploadedInfo(dir, new List<string> { "Заметка", "笔记1" });

            Assert.Equal(new[] { "Заметка", "笔记1" }, UploadedLogger.ReadUploadedInfo(dir));
            Assert.Equal(System.Text.Encoding.Unicode, Helpers.EncodingType.GetType(dir + @"\uploaded.ini"));
        }

        [Fact]
        public void TheUploadPromptCanBeToldNotToAskAgain()
        {
            var before = Modes.ConfigHelper.NotPromptUpload;
            try
            {
                new UploadPromptViewModel { NotPromptUpload = true };
                Assert.True(new UploadPromptViewModel().NotPromptUpload);
                new UploadPromptViewModel { NotPromptUpload = false };
                Assert.False(Modes.ConfigHelper.NotPromptUpload);
            }
            finally
            {
                Modes.ConfigHelper.NotPromptUpload = before;
            }
        }
    }
}
